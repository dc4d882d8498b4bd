/*
 * Shows the Crbt of the contact on a contact tip card and plays it through a Windows Media Player
 * control. Raising the owner's handle asks a shared creator for the player, and on_player_created
 * wires its events and calls Update, which sets the player's proxy and loads the tone URL into its
 * playlist. CalPageLines takes the line counts and flags from the layout rules. paint draws the
 * header, and when expanded also the name, singer, price and a buy link, recording the hit
 * rectangles that OnMouseMove and OnMouseUp test. Play-state events show or hide the owner's close
 * button and raise IsPlaying.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Res = Zenmevio.Client.ZenmevioResources;
using BIZRES = Zenmevio.Client.Resource.StringTable.InfoOfColorRbt;
using WMPLib;
using AxWMPLib;

using Zenmevio.Client;
using Zenmevio.Client.Base;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.BizControls;

using System.Diagnostics;


namespace Zenmevio.Client.Pc.ContactTreeManager
{
    /// <summary>
    /// One page of the contact tip card. The owner widget supplies width, font, contact and close
    /// button, and lays out, paints and routes mouse input to this page.
    /// </summary>
    class contact_tip_crbt_page : contact_tip_page
    {
        /// <summary>
        /// 初始化变量
        /// </summary>
        private Crbt m_crbt = null;
        /// <summary>
        /// Width is the horizontal margin from the canvas edges, and Height is the vertical padding
        /// that size adds three times.
        /// </summary>
        protected Size     m_inner_space = new Size(9,4);     //空白区域
        protected Color    m_background_color = Color.FromArgb(250, 250, 250);    //详情显示区的底色
        protected Color    m_text_color = Color.FromArgb(64, 64, 64);         //文字颜色
        protected Color    m_crbt_title_order_color = Color.FromArgb(35, 107, 166);    //名称订制区文本颜色
        
        protected Color    m_line_color = Color.FromArgb(224, 224, 224);      //分割线的颜色

        /// <summary>
        /// Stays null until on_player_created assigns it. Until then paint draws a waiting message
        /// where the player would sit.
        /// </summary>
        AxWindowsMediaPlayer m_player = null;                  //彩铃控件
        /// <summary>
        /// Hit rectangle of the expand icon. paint clears it and sets it only while collapsed, and
        /// the mouse handlers compare it with Empty before testing it.
        /// </summary>
        private RectangleF m_rcExpandedButton = Rectangle.Empty;
        /// <summary>
        /// Hit rectangle of the buy text. paint sets it only while expanded, and it stays empty
        /// otherwise.
        /// </summary>
        private RectangleF m_rcOrderButton = Rectangle.Empty;
        /// <summary>
        /// True while the pointer is over the buy link, which makes paint underline it. OnMouseMove
        /// changes it and ResetData clears it.
        /// </summary>
        private bool       m_link_buy_mousehover = false; //链接购买的小手标记
        private bool       m_to_buddy = true;             //是购买为好友的彩铃的标记
        /// <summary>
        /// True while the buy link can be clicked. A left click sets it to false, and only
        /// on_download_crbt_err sets it back to true.
        /// </summary>
        private bool       m_link_buy = true;

        public delegate void IsCrbtplaying(bool isplaying);
        private IsCrbtplaying m_isPlaying;
        /// <summary>
        /// Raised with true from on_play_crbt and with false from on_stopplaying_crbt. The
        /// Synchronized accessors lock on this instance while handlers are added or removed.
        /// </summary>
        public event IsCrbtplaying IsPlaying
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {m_isPlaying += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {m_isPlaying -= value; }
        }

        
        /// <summary>
        /// Only stores the owner. The player is requested later, in on_handlecreated.
        /// </summary>
        public contact_tip_crbt_page(contact_tip_widget _owner)
        {
            owner = _owner;
            InitPage();
            
        }
        /// <summary>
        /// 初始化：完成变量的初始化
        /// </summary>
        void InitPage()
        {

        }

        /// <summary>
        /// Player creation is asynchronous. The control arrives in on_player_created with the owner
        /// as its parent, and no context object is passed.
        /// </summary>
        public override void on_handlecreated(EventArgs e)
        {
            axmediaplayer_creator.instance.create_player(
                owner,
                on_player_created,
                null
                );
        }
        /// <summary>
        /// The handlers are unhooked before Dispose. m_player keeps the disposed instance, so the
        /// other members check IsDisposed as well as null.
        /// </summary>
        public override void on_handledestroyed(EventArgs e)
        {
            if (null != m_player && m_player.IsHandleCreated)
            {
                m_player.PlayStateChange -= new _WMPOCXEvents_PlayStateChangeEventHandler(on_player_playstatechange);
                m_player.ErrorEvent -= new EventHandler(on_player_errorevent);
                m_player.Dispose();
            }
        }
        /// <summary>
        /// Setting false hides an existing player at once. Setting true does not show it, because
        /// paint does that when it next draws the page.
        /// </summary>
        public override bool visible
        {
            get
            {
                return m_visible;
            }
            set
            {
                m_visible = value;
                if (null != m_player && m_player.IsHandleCreated && !m_visible)
                {
                    m_player.Visible = false;
                }
            }
        }

        public override bool expanded
        {
            get
            {
                return m_expanded;
            }
            set
            {
                m_expanded = value;
            }
        }
        
        /// <summary>
        /// Width follows the owner. Height is enough lines for the current state plus top and
        /// bottom padding, plus a 45 pixel strip for the player and one more padding. For example,
        /// with lineheight 18, m_maxlines 4 and padding 4, expanded gives 72 + 8 + 45 + 4 = 129.
        /// </summary>
        public override System.Drawing.Size size
        {
            get
            {
                if (owner == null) return base.size;
                if (!visible)
                    m_size = new Size(0, 0);
                if (expanded)
                    m_size = new Size((int)Math.Ceiling((double)owner.Width), lineheight * m_maxlines + m_inner_space.Height * 2);
                else
                    m_size = new Size((int)Math.Ceiling((double)owner.Width), lineheight * m_minlines + m_inner_space.Height * 2);
                m_size.Height += 45 + m_inner_space.Height;//45:视频播放控件高度 + 4:基空白
                return m_size;
            }
            set
            {
                m_size = value;
            }
        }

        #region 彩铃播放的状态
        /// <summary>
        /// The setter stores any value, but it copies ToneName into m_title only for a non-null,
        /// valid tone. Otherwise the previous title stays.
        /// </summary>
        public Crbt crbt
        {
            get
            {
                return m_crbt;
            }
            set
            {
                m_crbt = value;
                if(null == m_crbt)
                    return;
                if (!m_crbt.IsValid())
                    return;
                m_title = m_crbt.ToneName;
            }
        }

        /// <summary>
        /// Counts paused, buffering, waiting, transitioning and reconnecting as playing, so a
        /// paused tone reads as playing. A missing, disposed or handle-less player, or an exception
        /// while reading playState, gives false; the exception is logged.
        /// </summary>
        public bool is_playing
        {
            get
            {
                if (m_player == null)
                {
                    return false;
                }
                if (m_player.IsDisposed || !m_player.IsHandleCreated)
                {
                    return false;
                }

                bool b_iscrbtplaying = false;
                try
                {
                    switch (m_player.playState)
                    {
                        case WMPPlayState.wmppsPaused:
                        case WMPPlayState.wmppsPlaying:
                        case WMPPlayState.wmppsBuffering:
                        case WMPPlayState.wmppsWaiting:
                        case WMPPlayState.wmppsTransitioning:
                        case WMPPlayState.wmppsReconnecting:
                            {
                                b_iscrbtplaying = true;
                                break;
                            }
                    }
                }
                catch (Exception e)
                {
                    ClientLogger.WriteGeneral("ContactTip", e.ToString(), 10);
                }
                return b_iscrbtplaying;
            }
        }
        #endregion

        public bool is_to_buddy
        {
            get { return m_to_buddy; }
            set { m_to_buddy = value; }
        }

        #region 外界调用的操作
        /// <summary>
        /// Valid whenever the owner currently has a contact, whatever the tone data.
        /// </summary>
        public override bool IsValid()
        {
            return !(null == owner.contact);
        }
        /// <summary>
        /// Stops any active playback and clears the hover state. CalPageLines calls it on every
        /// layout pass, so a relayout stops a playing tone.
        /// </summary>
        public override bool ResetData()
        {
            if ( null != m_player && m_player.IsHandleCreated && !m_player.IsDisposed)
            {
                if (is_playing)
                {
                    m_player.Ctlcontrols.stop();
                }
            }
            m_link_buy_mousehover = false;
            return true;
        }
        
        
        /// <summary>
        /// 更新数据的API
        /// </summary>
        public override void Update(bool bPersonInfoChange)
        {
            //更新彩铃信息【播放、设置等】
            try
            {
                // Without a contact the tone is cleared and the player is left untouched.
                if (owner.contact == null)
                {
                    crbt = null;
                    return;
                }
                // An exception here is logged, and the method still goes on to the player steps
                // with whatever tone is set.
                crbt = contact.Presence.CrbtToMe;
            }
            catch(Exception e)
            {
                ClientLogger.WriteGeneral("ContactTip_crbt", e.ToString(), 20);
            }
            // With no player yet, only the tone is stored. on_player_created calls Update again
            // once the player exists.
            if (m_player != null)
            {
                #region 更新播放中代理的信息
                try
                {
                    IWMPNetwork ipn = m_player.network;
                    // Proxy settings are touched only when a web proxy is configured. The user's
                    // UseHttpProxy and UseIeProxy settings choose among the three setProxySettings
                    // calls.
                    if (ConnectionFactory.WebProxy != null)
                    {
                        if (owner.iframe.AccountManager.CurrentUser.Configuration.UserSetting.NetworkSetting.UseHttpProxy)
                        {
                            if (owner.iframe.AccountManager.CurrentUser.Configuration.UserSetting.NetworkSetting.UseIeProxy)
                            {
                                Debug.WriteLine("Use Ie Proxy");
                                ipn.setProxySettings("HTTP", 1);
                            }
                            else
                            {
                                Debug.WriteLine("Use Config setting Proxy");
                                // An empty URL leaves Update here, so the playlist step below is
                                // skipped and the previous playlist stays. A null crbt throws here
                                // instead, and that exception is logged.
                                string url = crbt.Url;
                                if (string.IsNullOrEmpty(url))
                                {
                                    return;
                                }
                                // Asks the configured proxy which server it uses for this tone
                                // URL, then hands that host and port to the player.
                                Uri uri = ConnectionFactory.WebProxy.GetProxy(new Uri(url));
                                ipn.setProxySettings("HTTP", 2);

                                ipn.setProxyName("HTTP", uri.Host);

                                ipn.setProxyPort("HTTP", uri.Port);
                            }
                        }
                        else
                        {
                            Debug.WriteLine("Use Non Proxy");
                            ipn.setProxySettings("HTTP", 3);
                        }
                    }
                }
                catch (Exception e)
                {
                    ClientLogger.WriteGeneral("ContactTip", e.ToString(), 10);
                }
                #endregion

                #region 更新彩铃播放状态
                try
                {
                    // Clears the playlist before appending, so it holds at most the current tone.
                    // Nothing is started here: playback begins only through Play or the player's
                    // own controls.
                    if (m_player.currentPlaylist.count > 0)
                    {
                        m_player.currentPlaylist.clear();
                    }

                    if (!string.IsNullOrEmpty(crbt.Url))
                    {
                        IWMPMedia media = m_player.newMedia(crbt.Url);
                        m_player.currentPlaylist.appendItem(media);
                    }
                }
                catch (Exception e)
                {
                    ClientLogger.WriteGeneral("ContactTip", e.ToString(), 10);
                }
                #endregion
            }
        }
        /// <summary>
        /// Returns true only while the pointer is over the buy link of an expanded page and a
        /// purchase is not running. The redraw area is the buy rectangle shrunk by one pixel on
        /// each side, and it is invalidated only when the hover flag changes.
        /// </summary>
        public override bool OnMouseMove(MouseEventArgs e)
        {
            Rectangle rcRedraw = Rectangle.Empty;
            rcRedraw = new Rectangle((int)m_rcOrderButton.Left, (int)m_rcOrderButton.Top, (int)m_rcOrderButton.Width, (int)m_rcOrderButton.Height);
            rcRedraw.Inflate(-1, -1);
            // Over the expand icon of a collapsed page, any hover on the buy link is dropped and
            // the move is left unhandled.
            if (!expanded && m_rcExpandedButton != Rectangle.Empty && m_rcExpandedButton.Contains(e.Location))
            {
                if (m_link_buy)
                {
                    if (m_link_buy_mousehover)
                        owner.Invalidate(rcRedraw);
                    m_link_buy_mousehover = false;
                }
                return false;
            }
            if (m_rcOrderButton.Contains(e.Location) && expanded && m_link_buy)
            {
                if (!m_link_buy_mousehover)
                    owner.Invalidate(rcRedraw);
                m_link_buy_mousehover = true;
                return true;
            }
            else
            {
                if (m_link_buy)
                {
                    if (m_link_buy_mousehover)
                        owner.Invalidate(rcRedraw);
                    m_link_buy_mousehover = false;
                }
            }
            return false;
        }
        public override bool OnMouseDown(MouseEventArgs e)
        {
            return false;
        }
        /// <summary>
        /// A click on the expand icon asks the owner to select this page. A left click on the buy
        /// link greys the link and starts an asynchronous download of the contact's tone. Errors
        /// reach on_download_crbt_err.
        /// </summary>
        public override bool OnMouseUp(MouseEventArgs e)
        {
            bool handled = false;
            try
            {
                if (!expanded && m_rcExpandedButton != Rectangle.Empty && m_rcExpandedButton.Contains(e.Location))
                {
                    owner.SetSelectPage(this);
                    handled = true;
                }
                if (m_rcOrderButton.Contains(e.Location) && m_link_buy && expanded)
                {
                    if (MouseButtons.Left == e.Button)
                    {
                        // Cleared before the request, so a second click cannot start another
                        // download while this one runs. paint draws the link with the plain text
                        // brush until the flag is set again.
                        m_link_buy = false;
                        Rectangle rcRedraw = Rectangle.Empty;
                        rcRedraw = new Rectangle((int)m_rcOrderButton.Left, (int)m_rcOrderButton.Top, (int)m_rcOrderButton.Width, (int)m_rcOrderButton.Height);
                        rcRedraw.Inflate(-1, -1);
                        owner.Invalidate(rcRedraw);
                        AsyncBizOperation operation = new AsyncBizOperation(owner.contact);
                        operation.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(on_download_crbt_err);
                        owner.iframe.AccountManager.CurrentUser.Presence.AsyncDownloadBuddyCrbt(contact, operation);
                        // Returns before handled is read, so a click can only be handled by the
                        // buy path or the expand path, not both.
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("ContactTip", ex.ToString(), 10);
            }
            return handled;
        }
        public override void on_disposed()
        {

        }
        /// <summary>
        /// Copies the line counts and the visible and expanded flags from the rule results. It then
        /// takes the computed size, or Size.Empty when hidden or without an owner, and resets
        /// playback before returning that size.
        /// </summary>
        public override Size CalPageLines(Graphics g, contact_tip_show_rule_params _params, ref contact_tip_show_rule_revals _ruleVals)
        {
            //读取计算得到的行数
            m_minlines = _ruleVals.MinCrbtLines;
            m_maxlines = _ruleVals.MaxCrbtLines;
            visible = _ruleVals.CrbtVisible;
            expanded = _ruleVals.CrbtExpanded;
            if (null != owner && visible)
            {
                m_size = size;
            }
            else
            {
                m_size = Size.Empty;
            }
            ResetData();

            return m_size;
        }
        /// <summary>
        /// Draws from the top down: background, separator, icon and header, expand icon or detail
        /// rows, then places the player or a waiting message. All drawing errors are logged, not
        /// thrown.
        /// </summary>
        public override void paint(Graphics g, Rectangle canvas)
        {
            #region 防止没正常设置visible、expanded值，一不小心绘制的情况，在这里做个兜底
            if (!visible)//保证不可见的时候，设置的彩铃控件不可见
            {
                return;
            }
            #endregion
            // Both hit rectangles are cleared on each visible paint, so only the buttons drawn
            // this time can react to the mouse.
            m_rcExpandedButton = RectangleF.Empty;
            m_rcOrderButton = RectangleF.Empty;
            try
            {
                #region background
                using (Brush b = new SolidBrush(m_background_color))
                {
                    g.FillRectangle(b, canvas);
                }
                //白横线
                if (owner.GetFirstPage() != this)
                {
                    using (Pen p = new Pen(m_line_color))
                    {
                        g.DrawLine(p, canvas.Left + m_inner_space.Width, canvas.Top, canvas.Right - m_inner_space.Width, canvas.Top);
                    }
                }
                #endregion

                #region draw text
                using (StringFormat sf = new StringFormat())
                {
                    using (Brush tb = new SolidBrush(m_text_color))
                    {
                        sf.Alignment = StringAlignment.Near;
                        sf.LineAlignment = StringAlignment.Center;
                        sf.FormatFlags = StringFormatFlags.NoWrap;
                        sf.Trimming = StringTrimming.EllipsisCharacter;

                        // rcClient is the canvas inset by the margins. rcText is one icon-high row
                        // 3 pixels below its top, and the detail rows are stacked below it.
                        RectangleF rcClient = RectangleF.FromLTRB(canvas.Left + m_inner_space.Width, canvas.Top + m_inner_space.Height, canvas.Right - m_inner_space.Width, canvas.Bottom-m_inner_space.Width);
                        RectangleF rcText = RectangleF.FromLTRB(rcClient.Left, rcClient.Top + 3, rcClient.Right, rcClient.Top + m_emotion_size.Height+3);

                        Image hyperLink = Res.GetImage("Images.tip_crbt.png");
                        RectangleF linkRect;
                        if (null != hyperLink)
                        {
                            linkRect = new RectangleF();
                            linkRect = rcText;
                            linkRect.Width = m_emotion_size.Width;
                            linkRect.Location = new PointF(linkRect.Location.X, linkRect.Location.Y);
                            // Icons are drawn at their natural size when they fit the icon cell,
                            // and are scaled into it otherwise.
                            if ((hyperLink.Width <= linkRect.Width) && (hyperLink.Height <= linkRect.Height))
                            {
                                g.DrawImage(hyperLink, linkRect.Left, linkRect.Top);
                            }
                            else
                            {
                                g.DrawImage(hyperLink, linkRect);
                            }
                            // The header text starts 2 pixels past the icon cell and loses the
                            // icon's width.
                            rcText.Location = new PointF(rcText.Location.X + linkRect.Width + 2, linkRect.Location.Y);
                            rcText.Width -= m_emotion_size.Width;
                        }


                        //绘画展开按钮
                        if (!expanded)
                        {
                            Image image = Res.GetImage("Images.tip_expand.png");
                            // The expand icon takes the right end of the header row, one icon
                            // width wide, and the header text width shrinks by the same amount.
                            m_rcExpandedButton = RectangleF.FromLTRB(rcText.Right - m_emotion_size.Width, rcText.Top, rcText.Right, rcText.Bottom);
                            if ((image.Width <= m_rcExpandedButton.Width) && (image.Height <= m_rcExpandedButton.Height))
                            {
                                g.DrawImage(image, m_rcExpandedButton.Left, m_rcExpandedButton.Top);
                            }
                            else
                            {
                                g.DrawImage(image, m_rcExpandedButton);
                            }
                            image.Dispose();
                            rcText.Width -= m_rcExpandedButton.Width;
                        }

                        using (Font font = new Font(owner.Font.Name, owner.Font.Size, FontStyle.Bold))
                        {
                            using (Brush s_brush = new SolidBrush(m_text_color))
                            {
                                RectangleF rcOut = rcText;
                                rcOut.Location = new PointF(rcText.Left, rcText.Top + 2);

                                g.DrawString("彩铃", font, tb, rcOut, sf);
                                SizeF sz = g.MeasureString("彩铃", font);
                            }
                        }

                        // This defaults to the first client line. Only the expanded branch moves
                        // it to the price row, so when collapsed the waiting message goes just
                        // below the first line.
                        RectangleF rcFinishOrder = RectangleF.FromLTRB(rcClient.Left, rcClient.Top,
                            rcClient.Right, rcClient.Top + lineheight);
                        if (expanded)
                        {
                            #region 详细页面
                            // Name, singer and price rows each sit one lineheight below the
                            // previous one, at the same left and right edges as the header text.
                            RectangleF rcCrbtTitle = RectangleF.FromLTRB(rcText.Left, rcText.Top + lineheight,
                                rcText.Right, rcText.Bottom + lineheight);
                            using (Brush tob = new SolidBrush(m_crbt_title_order_color))
                            {
                                g.DrawString(crbt.ToneName, owner.Font, tob, rcCrbtTitle, sf);
                            }

                            RectangleF rcSinger = RectangleF.FromLTRB(rcCrbtTitle.Left,
                                rcCrbtTitle.Top + lineheight, rcCrbtTitle.Right, rcCrbtTitle.Bottom + lineheight);
                            String strSingerInfo = String.Format("歌手: {0}", crbt.Singer);
                            g.DrawString(strSingerInfo, owner.Font, tb, rcSinger, sf);

                            rcFinishOrder = RectangleF.FromLTRB(rcSinger.Left,
                                rcSinger.Top + lineheight, rcSinger.Right, rcSinger.Bottom + lineheight);
                            using (Brush orderinfobrush = new SolidBrush(m_crbt_title_order_color))
                            {
                                String strorderText = "购买";
                                SizeF szOrder = g.MeasureString(strorderText, owner.Font);

                                // The buy text is right-aligned, one icon width in from the row's
                                // right edge, and is as wide as its measured text plus one pixel.
                                RectangleF rcOrderInfo = RectangleF.FromLTRB(
                                    rcFinishOrder.Right - (szOrder.Width + 1 + m_emotion_size.Width),
                                    rcFinishOrder.Top,
                                    rcFinishOrder.Right - m_emotion_size.Width,
                                    rcFinishOrder.Bottom);
                                // The buy link is where OnMouseMove and OnMouseUp look for it,
                                // underlined while hovered and grey while a purchase runs.
                                m_rcOrderButton = rcOrderInfo;
                                using (Font orderFont = new Font(owner.Font, m_link_buy_mousehover ? FontStyle.Underline : FontStyle.Regular))
                                {
                                    g.DrawString(strorderText, orderFont, m_link_buy ? orderinfobrush : tb, rcOrderInfo, sf);
                                }

                                // The price text stops short of the buy link.
                                rcFinishOrder.Width -= (m_rcOrderButton.Width + 4 + m_emotion_size.Width);
                                // Only a CrbtToBuddy has a price. Positive prices use the first
                                // format section and negative ones the parenthesised second
                                // section, and every other tone shows an empty string.
                                String strCrbtPrice = m_crbt is CrbtToBuddy ? (m_crbt as CrbtToBuddy).Price.ToString("价格: #,##0.00 元;(#,##0.00 元);") : string.Empty;
                                g.DrawString(strCrbtPrice, owner.Font, tb, rcFinishOrder, sf);
                            }
                            #endregion
                        }
                        #region 调整播放器位置

                        if (null != m_player && m_player.IsHandleCreated)
                        {
                            if (!m_player.Visible)
                            {
                                m_player.Visible = true;
                            }
                            // Fills the 45 pixel strip that size reserves at the bottom of the
                            // owner's client area, with one pixel left free at each side.
                            m_player.Location = new System.Drawing.Point(owner.ClientRectangle.Left + 1, owner.ClientRectangle.Bottom - 45);
                            m_player.Size = new System.Drawing.Size(owner.ClientRectangle.Width - 2, 45);
                        }
                        else
                        {
                            RectangleF rcInfo = RectangleF.FromLTRB(rcFinishOrder.Left, rcFinishOrder.Bottom,
                                rcFinishOrder.Right, rcFinishOrder.Bottom + lineheight);
                            g.DrawString("正在获取彩铃，请稍后...", owner.Font, tb, rcInfo, sf);
                        }
                        #endregion
                    }
                }
                #endregion

            }
            catch (Exception exp)
            {
                ClientLogger.WriteGeneral("ContactTip:contact_tip_userinfo_page-paint", exp.ToString(), 20);
            }
        }
        #endregion
        /// <summary>
        /// Reports a failure of the set-default request only while the current user is online.
        /// </summary>
        void on_set_default_crbttobuddy_err(object sender, ZenmevioErrorEventArgs args)
        {
            try
            {
                if (UserAccountStatus.Online != owner.iframe.AccountManager.CurrentUser.Status)
                {
                    return;
                }
                UiErrorHelper.ShowZenmevioError(owner.iframe, (Tip_Form)owner.Parent, args);
            }
            catch (Exception e)
            {
                ClientLogger.WriteGeneral("ContactTip", e.ToString(), 10);
            }
        }
        /// <summary>
        /// Error types 500 and 504 get a yes/no alert, and Yes asks to set the tone as the default
        /// for the buddy. Other errors are shown as they come. The final step re-enables the buy
        /// link.
        /// </summary>
        void on_download_crbt_err(object sender, ZenmevioErrorEventArgs args)
        {
            if (UserAccountStatus.Online != owner.iframe.AccountManager.CurrentUser.Status)
            {
                // Returning here also skips the re-enable at the end, so when offline the buy link
                // stays grey.
                return;
            }
            try
            {
                if (500 == args.ErrorType ||
                    504 == args.ErrorType)
                {
                    DialogResult dlgRet = UiErrorHelper.ShowZenmevioAlert(owner.iframe,
                        (Tip_Form)owner.Parent, args,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                    if (DialogResult.Yes == dlgRet)
                    {
                        AsyncBizOperation operation = new AsyncBizOperation(args.Context);
                        operation.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(on_set_default_crbttobuddy_err);
                        // The error's Context is cast to CrbtToBuddy, so this path relies on the
                        // download being started with such an object.
                        owner.iframe.AccountManager.CurrentUser.Presence.AsyncSetDefaultCrbtToBuddy((CrbtToBuddy)args.Context, operation);
                    }
                }
                else
                {
                    UiErrorHelper.ShowZenmevioError(owner.iframe, (Tip_Form)owner.Parent, args);
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteGeneral("ContactTip", e.ToString(), 10);
            }
            m_link_buy = true;
        }

        /// <summary>
        /// Callback from the player creator. Inside this method, owner is the parameter of that
        /// name, not the page's field.
        /// </summary>
        void on_player_created(Control owner, AxWindowsMediaPlayer player, object context)
        {
            try
            {
                m_player = player;
                if (null == m_player)
                {
                    return;
                }
                m_player.PlayStateChange += new _WMPOCXEvents_PlayStateChangeEventHandler(on_player_playstatechange);
                m_player.ErrorEvent += new EventHandler(on_player_errorevent);
                if (null != m_player && m_player.IsHandleCreated && !m_player.IsDisposed)
                {
                    // A player that arrives while the page has no contact or is hidden is created
                    // hidden. paint makes it visible later. One that arrives after the card was
                    // filled gets the tone Update could not hand it then.
                    if (IsValid() && visible)
                    {
                        Update(false);
                        // Invalidates the control passed to this callback, so the next paint
                        // places the new player.
                        owner.Invalidate();
                    }
                    else
                    {
                        m_player.Visible = false;
                    }
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteGeneral("ContactTip", e.ToString(), 10);
            }
        }
        /// <summary>
        /// Playing, paused and transitioning show the close button and raise IsPlaying(true).
        /// Undefined, stopped and ready hide it and raise false. Buffering, waiting and the other
        /// states change nothing.
        /// </summary>
        void on_player_playstatechange(object sender, _WMPOCXEvents_PlayStateChangeEvent e)
        {
            try
            {
                Trace.WriteLine(string.Format("Player state: {0}", (WMPPlayState)e.newState));
                switch ((WMPPlayState)e.newState)
                {
                    case WMPPlayState.wmppsPaused:
                    case WMPPlayState.wmppsPlaying:
                    case WMPPlayState.wmppsTransitioning:
                        {
                            on_play_crbt();
                            break;
                        }
                    case WMPPlayState.wmppsUndefined:
                    case WMPPlayState.wmppsStopped:
                    case WMPPlayState.wmppsReady:
                        {
                            on_stopplaying_crbt();
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("ContactTip", ex.ToString(), 10);
            }
        }
        void on_player_errorevent(object sender, EventArgs e)
        {
            try
            {
                // Reads only the first queued error, and the queue is cleared at the end so the
                // next event reads a new one.
                IWMPErrorItem errorItem = this.m_player.Error[0];

                string strSummaryInfo = string.Format(BIZRES.ErrorInfoOfColorRbt.EISummaryOfPlay, m_player.currentMedia.sourceURL);
                string strDetailInfo = string.Format(BIZRES.ErrorInfoOfColorRbt.EIDetailOfPlay, errorItem.errorCode, errorItem.errorDescription);
                string strResolveInfo = string.Format(BIZRES.ErrorInfoOfColorRbt.EIResolveMethod, m_player.currentMedia.sourceURL);

                ClientLogger.WriteBizOperation(strSummaryInfo, strDetailInfo, 20);

                // Every error is logged, but the message box appears only when the player is not
                // already stopped.
                if (WMPPlayState.wmppsStopped != m_player.playState)
                {
                    owner.iframe.UnifiedMessageBox.ShowInfo(strDetailInfo, strResolveInfo);
                }

                m_player.Error.clearErrorQueue();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("ContactTip", ex.ToString(), 10);
            }
        }
        void on_play_crbt()
        {
            //显示停止operator
            if (owner.close_button.state_image != null && IsValid() && owner.Parent is Form)
            {
                // Puts the close button at the top right inside the margins, one quarter of its
                // state image wide and the image's full height.
                owner.close_button.Location = new System.Drawing.Point(owner.ClientRectangle.Right - m_inner_space.Width - owner.close_button.state_image.Width / 4, owner.ClientRectangle.Top + m_inner_space.Height);
                owner.close_button.Size = new System.Drawing.Size(owner.close_button.state_image.Width / 4, owner.close_button.state_image.Height);
                owner.close_button.Visible = true;
            }

            if (m_isPlaying != null)
                this.m_isPlaying(true);
        }
        void on_stopplaying_crbt()
        {
            owner.close_button.Visible = false;
            if (m_isPlaying != null)
                this.m_isPlaying(false);
        }

        #region 外部控制
        /// <summary>
        /// Calls stop only while is_playing is true, which includes the paused state.
        /// </summary>
        public void Stop()
        {
            //暂停播放，参考官方建议，这里使用stop，并不真正的暂停
            if (null != m_player && m_player.IsHandleCreated && !m_player.IsDisposed)
            {
                if (is_playing)
                {
                    m_player.Ctlcontrols.stop();
                }
            }
        }
        /// <summary>
        /// Starts only when is_playing is false. A paused tone counts as playing, so this call does
        /// not resume it.
        /// </summary>
        public void Play()
        {
            //开始播放
            if (null != m_player && m_player.IsHandleCreated && !m_player.IsDisposed)
            {
                if(!is_playing)
                {
                    m_player.Ctlcontrols.play();
                }
            }
        }
        #endregion
    }
}
