/*
 * Draws the user-information header of a contact tip popup and handles mouse input on it. The
 * header shows a contact when one is set and the signed-in user otherwise. Update fills the name,
 * nickname, phone and account texts from that person, and CalPageLines sizes the page from the
 * title background image. paint then draws the background, portrait frame, status icon, name,
 * score level and labeled rows, moving the windowless link controls into place as it goes.
 * OnMouseMove and OnMouseUp hit-test the rectangles that painting stored, plus the link bounds, to
 * show tooltips or to hide the owner and open a page, chat or details view.
 */
using WelreTia;
using Zenmevio.Common;
using Zenmevio.Client.Pc.WndlessControls;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Every branch in the class picks between two sources: the contact when `contact` is non-null,
    /// else `CurrentUser`. Layout rectangles are kept in page coordinates, and the mouse handlers
    /// test them directly against the event location.
    /// </summary>
    class contact_tip_userinfo_page : contact_tip_page
    {
        protected Rectangle m_headicon_bounds = Rectangle.FromLTRB(12, 18, 76, 84);
        /// <summary>
        /// Portrait frame, 60x60 starting at (10,16). paint shifts it by the canvas origin.
        /// OnMouseMove and OnMouseUp test it unshifted.
        /// </summary>
        protected Rectangle m_headicon_rect = Rectangle.FromLTRB(10, 16, 70, 76);
        protected Image m_userIcon;

        /// <summary>
        /// Filled by paint_score_level on each paint. Until the first paint it is empty, so
        /// score-level hit tests fail.
        /// </summary>
        protected Rectangle m_score_level_bounds = Rectangle.Empty;

        /// <summary>
        /// Set during paint to the status icon rectangle so OnMouseMove can show presence text over
        /// it.
        /// </summary>
        protected Rectangle m_Status_bounds = Rectangle.Empty;

        protected Color m_name_color     = Color.FromArgb(245, 245, 245);
        protected Color m_text_color     = Color.FromArgb(245, 245, 245);
        protected Color m_tag_color      = Color.FromArgb(52, 58, 120);
        /// <summary>
        /// Gradient stops for the portrait background. paint_userHeadIcon passes color2 as the
        /// start and color1 as the end at 90 degrees, so the lighter color is at the top and the
        /// darker one at the bottom.
        /// </summary>
        protected Color m_headicon_bkg_color1  = Color.FromArgb(221, 221, 221);
        protected Color m_headicon_bkg_color2  = Color.FromArgb(250, 250, 250);

        /// <summary>
        /// Display name and nickname, set by Update and drawn by paint and paint_tags.
        /// </summary>
        protected rich_string m_name     = new rich_string();
        protected rich_string m_nickname = new rich_string();

        WndlessScorePictureBox m_score_level_control;
        WndlessLinkLabelEx m_link_phonenum;  //改成带有图标显示的超链接
        WndlessLinkLabel m_link_account;
        WndlessLinkLabel m_link_friend_crbtlibs;

        /// <summary>
        /// Holds the four windowless controls created in InitPage. Built against the owner and
        /// cleared in on_disposed.
        /// </summary>
        WndlessControlCollection m_wndlessControls;

        /// <summary>
        /// A set contact takes precedence. CurrentUser is consulted only when there is no contact,
        /// and the result is false when neither is available.
        /// </summary>
        protected bool IsVIP
        {
            get 
            {

                if (contact != null)
                {
                    return VipHelper.IsUIVip(contact);
                }
                else
                    if (CurrentUser != null && contact == null)
                    {
                        return VipHelper.IsUIVip(CurrentUser);
                    }
                    else
                    {
                        return false;
                    }
            }
        }

        protected Image StatusImage
        {
            get
            {
                // Only a contact has a presence icon. For the user's own page this is null and
                // paint draws no status image.
                return contact == null ? null : contact.PresenceIcon;
            }
        }

        protected Image HeadIcon
        {
            get
            {
                if (contact != null)
                {
                    // The contact's medium portrait, or otherwise the signed-in user's.
                    // CurrentUser is not null-checked on the fallback path.
                    return contact.PersonalInfo.PortraitMedium; 
                }
                return CurrentUser.PersonalInfo.PortraitMedium;
            }
        }

        public override Boolean visible
        {
            get { return m_visible; }
            set { m_visible = true; }
        }
        public override Boolean expanded
        {
            get { return m_expanded; }
            set { m_expanded = true; }
        }

        public override Size size
        {
            get
            {
                // Without an owner the base size is used. A hidden page reports 0x0 and also
                // overwrites m_size, so the next CalPageLines has to recompute it.
                if (null == owner)
                {
                    return base.size;
                }

                if (!visible)
                {
                    m_size = new Size(0, 0);
                }

                return m_size;
            }
            set
            {
                m_size = value;
            }
        }

        public contact_tip_userinfo_page(contact_tip_widget _owner)
        {
            // The owner must be assigned before InitPage, because the control collection is built
            // against it.
            owner = _owner;
            visible = true;
            expanded = true;

            InitPage();
        }
        /// <summary>
        /// Creates the link controls and the score picture box, styles them with the text color and
        /// wires the click handlers. The locations set here are only starting points, because
        /// paint_tags moves every link on each paint. All texts stay empty until Update runs.
        /// </summary>
        private void InitPage()
        {
            m_wndlessControls = new WndlessControlCollection(owner);

            m_link_phonenum = new WndlessLinkLabelEx();
            m_link_account = new WndlessLinkLabel();
            m_link_friend_crbtlibs = new WndlessLinkLabel();


            m_link_phonenum.AutoSize = true;
            m_link_phonenum.LinkBehavior = LinkBehavior.HoverUnderline;
            m_link_phonenum.ForeColor = m_text_color;
            m_link_phonenum.Location = new Point(90, 996);
            m_link_phonenum.Text = "";
            // The phone and account links share one handler, so for a contact a click on either of
            // them starts a chat.
            m_link_phonenum.Click += new EventHandler(on_click_link_phonenumOrAccount);

            m_link_account.AutoSize = true;
            m_link_account.LinkBehavior = LinkBehavior.HoverUnderline;
            m_link_account.ForeColor = m_text_color;
            // The account and color-ring links start at the same point. They are separated once
            // paint_tags lays out their rows.
            m_link_account.Location = new Point(90, 918);
            m_link_account.Text = "";
            m_link_account.Click += new EventHandler(on_click_link_phonenumOrAccount);

            m_link_friend_crbtlibs.AutoSize = true;
            m_link_friend_crbtlibs.LinkBehavior = LinkBehavior.HoverUnderline;
            m_link_friend_crbtlibs.ForeColor = m_text_color; 
            m_link_friend_crbtlibs.Location = new Point(90, 918);
            m_link_friend_crbtlibs.Text = "";
            m_link_friend_crbtlibs.Click += new EventHandler(on_click_link_friend_crbtlibs);

            // Added last to the collection. Its bounds and level are assigned by paint_score_level
            // rather than here.
            m_score_level_control = new WndlessScorePictureBox(true, m_text_color);
            m_score_level_control.AutoSize = true;

            m_wndlessControls.Add(m_link_phonenum);
            m_wndlessControls.Add(m_link_account);
            m_wndlessControls.Add(m_link_friend_crbtlibs);
            m_wndlessControls.Add(m_score_level_control);
        }

        private void on_click_link_phonenumOrAccount(object sender, EventArgs e)
        {
            // With no contact the links belong to the signed-in user. A lite user is sent to the
            // bind-mobile page with credentials attached, and every other case opens the same web
            // service page without credentials.
            if (null == contact)//用户自己的接衔
            {
                //未绑定手机或者已经被停机
                if(CurrentUser.IsLiteUser)
                {
                    ShellHelper.StartUrl(CurrentUser.Configuration.SystemSetting.ServerUriSetting.UrlBindMobile, CurrentUser.Credentials);
                }
                else if (CurrentUser.CarrierStatus == CarrierStatus.Suspended)
                {
                    ShellHelper.StartUrl(CurrentUser.Configuration.SystemSetting.ServerUriSetting.UrlWebCMService);//加载网上营业厅
                }
                else
                {
                    ShellHelper.StartUrl(CurrentUser.Configuration.SystemSetting.ServerUriSetting.UrlWebCMService);//加载网上营业厅
                }
                return;
            }
            else
            {
                // start_chat runs its own privacy checks and may show a warning instead of opening
                // a conversation.
                start_chat();//好友的接衔
                return;
            }
        }
        private void on_click_link_friend_crbtlibs(object sender, EventArgs e)
        {
            string strDisplayName = "";
            string strURI = "";
            // The tip is hidden before the color-ring view opens, whichever person is chosen.
            owner.Hide();
            if (null == contact)
            {
                //用户自己的接衔
                strDisplayName = StringTable.ColorRing.OwnerTitle;
                // For the user's own page the title comes from a string table entry, and the
                // identifier is the URI Id rather than the numeric Sid.
                strURI = owner.CurrentUser.Uri.Id;//这里用uri不用sid
            }
            else
            {
                //好友的接衔
                strDisplayName = owner.contact.DisplayName;
                strURI = owner.contact.Uri.Id;
            }
            // The display name and URI Id chosen above are passed to the frame's color-ring view.
            owner.iframe.ShowColorRing(strDisplayName, strURI);
            return;
        }

        /// <summary>
        /// Paints in a fixed order: background, foreground overlay, portrait, status icon, name and
        /// separator, score level, then the tag rows. Later items draw over earlier ones. Any
        /// exception is logged with a page-specific tag and not rethrown, so a failed paint leaves
        /// a partly drawn header.
        /// </summary>
        public override void paint(Graphics g, Rectangle canvas)
        {
            try
            {
                Image back = MiscStyle.Instance.ContactTipTitle;
                if (back != null)
                {
                    // With a transparent color configured, SetColorKey uses the same color as both
                    // the low and high bound, so only pixels of exactly that color are dropped.
                    // The theme's color matrix is applied as well when one is active.
                    if (MiscStyle.Instance.TransParentColor != null)
                    {
                        using (ImageAttributes imgAttr = new ImageAttributes())
                        {
                            imgAttr.SetColorKey(MiscStyle.Instance.TransParentColor.Color, MiscStyle.Instance.TransParentColor.Color);
                            if (Theme.ThemeManager.IsColorMatrix)
                            {
                                imgAttr.SetColorMatrix(Theme.ThemeManager.ChangedColorMatrix);
                            }
                            // The whole source image is scaled to fill the canvas.
                            g.DrawImage(back, canvas, 0, 0, back.Width, back.Height, GraphicsUnit.Pixel, imgAttr);
                        }
                    }
                    else
                    {
                        g.DrawImage(back, canvas);
                    }
                }

                Image front = null;
                // VIP users get a VIP overlay in place of the normal title foreground.
                if (IsVIP)
                {
                    front = ZenmevioIcons.TipVipBkg;
                }
                else
                {
                    front = MiscStyle.Instance.ContactTipTitleFore;
                }

                if (front != null)
                {
                    int width = front.Width <= back.Width ? front.Width : back.Width;
                    int height = front.Height <= back.Height ? front.Height : back.Height;
                    // The overlay is anchored so that its bottom-right corner meets the canvas
                    // size. For a 300x100 canvas and an 80x40 overlay, the rectangle starts at
                    // (220,60). Its size is clipped to the background image's size.
                    Rectangle rec = new Rectangle(canvas.Width - front.Width, canvas.Height - front.Height, width, height);
                    g.DrawImage(front, rec);
                }

                int canvasX = canvas.Left;
                int canvasY = canvas.Top;

                paint_userHeadIcon(g, canvasX, canvasY);

                using (Font nameFont = new Font(owner.Font.Name, owner.Font.Size, FontStyle.Bold))
                {
                    // The same portrait rectangle paint_userHeadIcon uses, offset by the canvas
                    // origin.
                    Rectangle headrect = new Rectangle(m_headicon_rect.Left + canvasX, m_headicon_rect.Top + canvasY, m_headicon_rect.Width, m_headicon_rect.Height);

                    // The status icon sits 9 px to the right of the portrait, aligned to its top.
                    // With the canvas at (0,0), headrect is (10,16,60,60), so the icon starts at
                    // x=79.
                    Rectangle emorect = new Rectangle(headrect.Right + 9, headrect.Top, m_emotion_size.Width, m_emotion_size.Height);
                    // Stored before the null check, so the hover area exists even when no icon is
                    // drawn.
                    m_Status_bounds = emorect;
                    if (StatusImage != null)
                    {
                        g.DrawImage(StatusImage, emorect);
                    }

                    // Only a contact gets a name line and separator here. On the user's own page,
                    // paint_tags starts its rows higher to use that space.
                    if (owner.contact != null)
                    {
                        // The name box width comes from a fixed ten-character sample measured in
                        // the bold font, minus 3 px. It does not depend on the actual name length.
                        SizeF nameSize = g.MeasureString("一二三四五六七八九十零", nameFont);
                        Rectangle namerect = Rectangle.FromLTRB(emorect.Right + 6, emorect.Top, emorect.Right + 6 + (int)nameSize.Width - 3, emorect.Bottom);
                        if (IsVIP)
                        {

                            // VIP names are drawn in red. Everyone else uses m_name_color.
                            m_name.Draw(g, nameFont, Color.Red, namerect);
                        }
                        else
                        {
                            m_name.Draw(g, nameFont, m_name_color, namerect);
                        }

                        using (Pen graypen1 = new Pen(m_name_color))
                        {
                            // The separator line runs from the status icon to the right edge of
                            // the canvas, stopping m_padding.Width short of it.
                            g.DrawLine(graypen1, emorect.Left, emorect.Bottom + 3, canvas.Right - m_padding.Width, emorect.Bottom + 3);
                        }
                    }
                }

                if (m_score_level_control != null)
                {
                    // Positions the score control and sets its level. The false argument is not
                    // read inside paint_score_level.
                    paint_score_level(g, canvas, false);
                }

                // Runs last and outside the bold-font block, because tags use the owner's regular
                // font.
                paint_tags(g, canvas);
            }
            catch (Exception e)
            {
                ClientLogger.WriteGeneral("ContactTip:contact_tip_userinfo_page-paint", e.ToString(), (int)ClientLogLevel.MJ);
            }
        }

        #region 画头像
        /// <summary>
        /// Draws the portrait frame at the m_headicon_rect position offset by the given origin.
        /// Layers, in order: gradient fill, colored outer rounded border, white inner border one
        /// pixel inside it, then the portrait inset by 6 px. Errors are logged under their own tag.
        /// </summary>
        public void paint_userHeadIcon(Graphics g, int nOffsetX, int nOffsetY)
        {

            try
            {
                // Border color used when there is no title background image to sample.
                Color color = Color.FromArgb(224, 224, 240);

                Image backImg = MiscStyle.Instance.ContactTipTitle;

                if (backImg != null)
                {
                    // A Bitmap copy is made so the top-left pixel can be read with GetPixel. The
                    // copy is disposed right after.
                    Bitmap bitmap = new Bitmap(backImg);
                    if (bitmap != null && bitmap.Width > 0 && bitmap.Height > 0)
                    {
                        Graphics imagGraph = Graphics.FromImage(bitmap);
                        if (imagGraph != null)
                        {
                            color = bitmap.GetPixel(0, 0);

                            // Each channel is raised by 30 only while the result stays below 255,
                            // otherwise it is kept. A pixel of (200,210,230) becomes
                            // (230,240,230), because 230+30=260 fails the test.
                            int nR = (color.R + 30) < 0xFF ? (Byte)(color.R + 30) : color.R;
                            int nG = (color.G + 30) < 0xFF ? (Byte)(color.G + 30) : color.G;
                            int nB = (color.B + 30) < 0xFF ? (Byte)(color.B + 30) : color.B;
                            color = Color.FromArgb(nR, nG, nB);

                            imagGraph.Dispose();
                        }
                        bitmap.Dispose();
                    }
                }

                Rectangle headrect = new Rectangle(m_headicon_rect.Left + nOffsetX, m_headicon_rect.Top + nOffsetY, m_headicon_rect.Width, m_headicon_rect.Height);
                Rectangle imgrect = headrect;
                // The image area is 6 px inside the frame on each side. At zero offset,
                // (10,16,60,60) becomes (16,22,48,48).
                imgrect.Inflate(-6, -6);


                using (Brush brush = new LinearGradientBrush(headrect, m_headicon_bkg_color2, m_headicon_bkg_color1, 90))
                {
                    using (Pen outterpen = new Pen(color))
                    {
                        using (Pen innerpen = new Pen(Color.White))
                        {
                            // Both paths are built with radius 3 and disposed once drawn.
                            GraphicsPath outterGraphicsPath = CreateRoundedRectPath(headrect, 3);
                            g.FillPath(brush, outterGraphicsPath);
                            g.DrawPath(outterpen, outterGraphicsPath);

                            // Shrinking by one pixel on each side puts the white border directly
                            // inside the outer one.
                            headrect.Inflate(-1, -1);
                            GraphicsPath innerGraphicsPath = CreateRoundedRectPath(headrect, 3);
                            g.DrawPath(innerpen, innerGraphicsPath);

                            outterGraphicsPath.Dispose();
                            innerGraphicsPath.Dispose();

                            // Drawn last so the portrait covers the gradient inside the borders.
                            if (HeadIcon != null)
                            {
                                g.DrawImage(HeadIcon, imgrect);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteGeneral("ContactTip:contact_tip_userinfo_page-headicon", e.ToString(), (int)ClientLogLevel.MJ);
            }
        }

        #endregion

        /// <summary>
        /// Lays out labeled rows to the right of the portrait: nickname, phone (hidden for
        /// strangers), account, group (contacts only) and a color-ring row pinned to the canvas
        /// bottom. Each row moves down by the previous label's height of 16 plus 3 px. The links
        /// are shown, hidden or moved to match. No exception handling here, so errors go to paint's
        /// catch block, but the StringFormat is still disposed in finally.
        /// </summary>
        public void paint_tags(Graphics g, Rectangle canvas)
        {
            int canvasX = canvas.Left;
            int canvasY = canvas.Top;

            Rectangle headrect = new Rectangle(m_headicon_rect.Left + canvasX, m_headicon_rect.Top + canvasY, m_headicon_rect.Width, m_headicon_rect.Height);

            // A contact counts as a stranger when it is an enterprise contact or the relation is
            // not two-way. The user's own page is never a stranger.
            bool is_contact = null == owner.contact ? false : true;
            bool b_stranger = false;
            if (is_contact)
            {
                bool is_allowed = owner.contact.Type != ContactType.EnterpriseContact && owner.contact.RelationStatus == (int)ContactRelationStatus.Bothway;
                if (!is_allowed)
                {
                    b_stranger = true;
                }
            }

            StringFormat format = new StringFormat();
            try
            {
                format.Alignment = StringAlignment.Near;
                format.LineAlignment = StringAlignment.Center;
                format.FormatFlags |= StringFormatFlags.NoWrap;

                using (Brush tagbrush = new SolidBrush(m_tag_color))
                {
                    using (Brush textbrush = new SolidBrush(m_text_color))
                    {
                        // The label sample width sets the label column. The ten-character sample
                        // sets the nickname width.
                        SizeF tagsize = g.MeasureString("手机号：", owner.Font);
                        SizeF textsize = g.MeasureString("一二三四五六七八九十零", owner.Font);

                        float     itemspace = 3;
                        int nItemsPositionX = headrect.Right + 9;
                        // Contacts start 28 px below the portrait top to leave room for the name
                        // and separator drawn by paint. Without a contact, rows start 5 px down.
                        // With headrect.Top=16, a contact's rows fall at 44, 63 and 82.
                        int nItemsPositionY = headrect.Top + 28;
                        //呼出方式为直接输入手机号码和群组头像接衔，没有遮盖相关信息
                        if (!is_contact)
                        {
                            nItemsPositionY = headrect.Top + 5;
                        }
                        RectangleF tagrect_phonenum = new RectangleF(nItemsPositionX, nItemsPositionY, tagsize.Width, 16);
                        // Width is zero. Only its Y is kept in step with the label row.
                        RectangleF textrect_phonenum = new RectangleF(tagrect_phonenum.Left + tagsize.Width, nItemsPositionY, 0, 16);
                        // Values run from the end of the label to the owner's right client edge.
                        // This rectangle also supplies each link's location.
                        RectangleF textrect_phonenumsplit = RectangleF.FromLTRB(textrect_phonenum.Left, nItemsPositionY, owner.ClientRectangle.Right, textrect_phonenum.Bottom);

                        // Together with NoWrap, long values stay on one line and end in an
                        // ellipsis.
                        format.Trimming = StringTrimming.EllipsisCharacter;

                        // When not logged on, values are painted as plain text and their links are
                        // hidden.
                        bool b_not_logon = CurrentUser.Status != UserAccountStatus.Logon;
                        //显示昵称
                        DrawString_StringAlignmentBoth(g, "昵 称：", Rectangle.Round(tagrect_phonenum), owner.Font, textbrush);
                        RectangleF textrect_nickname = textrect_phonenumsplit;
                        // The nickname box is the ten-character sample width less 6.5 px.
                        textrect_nickname.Width = textsize.Width - 6.5f;
                        m_nickname.Draw(g, owner.Font, m_text_color, textrect_nickname);

                        {
                            // Strangers get no phone row, so the account row moves up. The phone
                            // link is still hidden and moved to the nickname row.
                            if (!b_stranger)
                            {
                                tagrect_phonenum.Y = tagrect_phonenum.Bottom + itemspace;
                                textrect_phonenum.Y = tagrect_phonenum.Y;
                                textrect_phonenumsplit.Y = tagrect_phonenum.Y;
                                DrawString_StringAlignmentBoth(g, "手机号：", Rectangle.Round(tagrect_phonenum), owner.Font, textbrush);
                                if (b_not_logon)
                                {
                                    m_link_phonenum.Visible = false;
                                    m_link_phonenum.Location = Point.Round(textrect_phonenumsplit.Location);
                                    // Draws the link's text without making the link active.
                                    m_link_phonenum.OnlyPaintText(g, owner.Font, textbrush, textrect_phonenumsplit, format);
                                }
                                else
                                {
                                    m_link_phonenum.Visible = true;
                                    m_link_phonenum.Location = Point.Round(textrect_phonenumsplit.Location);
                                }
                            }
                            else
                            {
                                m_link_phonenum.Visible = false;
                                m_link_phonenum.Location = Point.Round(textrect_phonenumsplit.Location);
                            }
                        }

                        //飞信号
                        tagrect_phonenum.Y = tagrect_phonenum.Bottom + itemspace;
                        // The account row is always shown, one row below whichever row came before
                        // it.
                        textrect_phonenum.Y = tagrect_phonenum.Y;
                        textrect_phonenumsplit.Y = tagrect_phonenum.Y;
                        DrawString_StringAlignmentBoth(g, "飞信号：", Rectangle.Round(tagrect_phonenum), owner.Font, textbrush);

                        if (b_not_logon)
                        {
                            m_link_account.Visible = false;
                            // Only the link's text is drawn, so nothing can be clicked while
                            // logged off.
                            g.DrawString(m_link_account.Text, owner.Font, textbrush, textrect_phonenumsplit, format);
                        }
                        else
                        {
                            m_link_account.Visible = true;
                            m_link_account.Location = Point.Round(textrect_phonenumsplit.Location);
                        }

                        //分组
                        if (is_contact)
                        {
                            // The group row exists only for contacts, and it stays blank when the
                            // group name is null or empty.
                            tagrect_phonenum.Y = tagrect_phonenum.Bottom + itemspace;
                            textrect_phonenum.Y = tagrect_phonenum.Y;
                            textrect_phonenumsplit.Y = tagrect_phonenum.Y;
                            DrawString_StringAlignmentBoth(g, "分 组： ", Rectangle.Round(tagrect_phonenum), owner.Font, textbrush);

                            string strGroupName = owner.contact.BelongToGroupsName;
                            if (!string.IsNullOrEmpty(strGroupName))
                            {
                                g.DrawString(strGroupName, owner.Font, textbrush, textrect_phonenumsplit, format);
                            }
                        }

                        //好友彩铃或自己的彩铃
                        
                        bool bIsHideLink = false;
                        // Lite users, whether the signed-in user or a contact, get no color-ring
                        // row.
                        if (contact == null)
                        {
                            if (CurrentUser.IsLiteUser)
                            {
                                bIsHideLink = true;
                            }
                        }
                        else
                        {
                            if (contact.IsLiteUser)
                            {
                                bIsHideLink = true;
                            }
                        }
                        if (b_stranger || bIsHideLink)
                        {
                            m_link_friend_crbtlibs.Visible = false;
                        }
                        else
                        {
                            // Pinned relative to the canvas bottom rather than the previous row:
                            // bottom minus 6 minus the link height minus 2. With canvas.Bottom=100
                            // and a 14 px link, Y=78.
                            tagrect_phonenum.Y = canvas.Bottom - (itemspace * 2) - m_link_friend_crbtlibs.Height - 2;
                            textrect_phonenum.Y = tagrect_phonenum.Y;
                            textrect_phonenumsplit.Y = tagrect_phonenum.Y;
                            //2011-7-27需求调整，彩铃的链接改成图标（没有超链接）2011-07-27
                            {
                                // A music icon is drawn at its natural size at the start of the
                                // value column. The link is placed 3 px to the right of it,
                                // top-aligned.
                                var rectinfo = new Rectangle((int)textrect_phonenumsplit.Left, (int)textrect_phonenumsplit.Top, ZenmevioIcons.MusicTip.Width, ZenmevioIcons.MusicTip.Height);
                                g.DrawImage(ZenmevioIcons.MusicTip, rectinfo, 0, 0, rectinfo.Width, rectinfo.Height, GraphicsUnit.Pixel);
                                m_link_friend_crbtlibs.Visible = true;
                                m_link_friend_crbtlibs.Location = new Point ( rectinfo.Right+(int)itemspace, rectinfo.Top );
                            }
                        }
                        
                    }
                }
            }
            finally
            {
                // Runs even when drawing throws. The exception then continues to paint's catch.
                format.Dispose();
            }
        }
        /// <summary>
        /// 需求：菜单页面的事件接衔左对齐，事件名称垂直对齐，内容垂直对齐。
        /// </summary>
        private void DrawString_StringAlignmentBoth(Graphics g, string str, Rectangle rect, Font fontName, Brush brushName)
        {
            //计算字符串占用的横坐标
            int nHeadLenth = (int)(fontName.Size * 4f / 3f);
            // Each character is drawn in its own fixed-width slot of Size*4/3 truncated to int, so
            // labels with the same character count line up across rows. A 9-pt font gives a 12 px
            // step, so a four-character label spans 48 px. Only rect.Left and rect.Y are used.
            int nCurrentLength = rect.Left;
            foreach (var strTemp in str)
            {
                g.DrawString(strTemp.ToString(), fontName, brushName, nCurrentLength, rect.Y);
                nCurrentLength+=nHeadLenth;
            }
        }

        /// <summary>
        /// Builds a closed rounded rectangle clockwise from the top edge, using four straight edges
        /// and four quarter arcs of the given radius. The arcs start at 270, 0, 90 and 180 degrees
        /// and each sweeps 90. The caller owns the returned path and must dispose it.
        /// </summary>
        public static GraphicsPath CreateRoundedRectPath(Rectangle rect, int radius)
        {
            GraphicsPath path = new GraphicsPath();

            path.AddLine(rect.Left + radius, rect.Top, rect.Right - radius, rect.Top);
            path.AddArc(rect.Right - 2 * radius, rect.Top, radius * 2, radius * 2, 270, 90);
            path.AddLine(rect.Right, rect.Top + radius, rect.Right, rect.Bottom - 10);
            path.AddArc(rect.Right - radius * 2, rect.Bottom - radius * 2, radius * 2, radius * 2, 0, 90);
            path.AddLine(rect.Right - 2 * radius, rect.Bottom, rect.Left + radius, rect.Bottom);
            path.AddArc(rect.Left, rect.Bottom - 2 * radius, 2 * radius, 2 * radius, 90, 90);
            path.AddLine(rect.Left, rect.Bottom - radius, rect.Left, rect.Top + radius);
            path.AddArc(rect.Left, rect.Top, 2 * radius, 2 * radius, 180, 90);

            return path;
        }

        protected void paint_score_level(Graphics g, Rectangle canvas, bool calcmode)
        {
            // Level source differs by person: ScoreInfo.ScoreLevel for the signed-in user,
            // PersonalInfo.ScoreLevel for a contact.
            int scoreLevel = contact == null ? CurrentUser.ScoreInfo.ScoreLevel : contact.PersonalInfo.ScoreLevel;
            if (contact != null)
            {
                // A contact with Provision 0 always shows level -1 under the portrait, whatever
                // the score, and the method returns early.
                if (contact.PersonalInfo.Provision == 0)
                {
                    m_score_level_control.ScoreLevel = -1;
                    m_score_level_bounds.X = m_headicon_rect.Left;
                    m_score_level_bounds.Y = m_headicon_rect.Bottom + m_padding.Height ;
                    m_score_level_bounds.Width = m_headicon_rect.Width;
                    m_score_level_bounds.Height = m_emotion_size.Height * 2 + 2;
                    // The same rectangle is kept in m_score_level_bounds, so hover and click tests
                    // match what is drawn. It is not offset by the canvas origin.
                    m_score_level_control.Bounds = m_score_level_bounds;
                    return;
                }
            }

            // A positive level puts the control under the portrait; zero or below moves it to the
            // left edge of the owner client area shifted by m_padding.Width. Width, height and Y are the
            // same in every branch: portrait width, two status-icon heights plus 2, and m_padding.Height
            // below the portrait.
            if (scoreLevel > 0)
            {
                m_score_level_control.ScoreLevel = scoreLevel;
                m_score_level_bounds.X = m_headicon_rect.Left;
                m_score_level_bounds.Y = m_headicon_rect.Bottom + m_padding.Height;
                m_score_level_bounds.Width = m_headicon_rect.Width;
                m_score_level_bounds.Height = m_emotion_size.Height * 2 + 2;
                m_score_level_control.Bounds = m_score_level_bounds;
            }
            else
            {
                m_score_level_control.ScoreLevel = scoreLevel;
                m_score_level_bounds.X = owner.ClientRectangle.Left + m_padding.Width;
                m_score_level_bounds.Y = m_headicon_rect.Bottom + m_padding.Height;
                m_score_level_bounds.Width = m_headicon_rect.Width;
                m_score_level_bounds.Height = m_emotion_size.Height * 2 + 2;
                m_score_level_control.Bounds = m_score_level_bounds;
            }
        }
   
        /// <summary>
        /// Copies the rule results for line limits, visibility and expansion, then computes the
        /// page size from the title image. The resulting size is returned to the caller.
        /// </summary>
        public override Size CalPageLines(Graphics g, contact_tip_show_rule_params _params, ref contact_tip_show_rule_revals _ruleVals)
        {
            m_minlines = _ruleVals.MinUserInfoLines;
            m_maxlines = _ruleVals.MaxUserInfoLines;
            visible = _ruleVals.UserInfoVisible;
            expanded = _ruleVals.UserInfoExpanded;

            if (owner != null)
            {
                Image image = MiscStyle.Instance.ContactTipTitle;

                // The page is as wide as the owner and as tall as the title image.
                m_size = new Size(owner.Width, image.Height);

                if (owner.contact != null && owner.contact.Type != ContactType.EnterpriseContact)
                {
                    if (owner.contact.RelationStatus == (int)ContactRelationStatus.Bothway)
                    {
                        // Two-way, non-enterprise contacts get 16 px more, matching the extra
                        // phone row that paint_tags draws for non-strangers.
                        m_size.Height += 16;
                    }
                }

                icon = null;
            }

            ResetData();
            return m_size;
        }

        public override bool IsValid()
        {
            // The page counts as valid only when the owner has a contact, so the user's own page
            // reports false.
            return null == owner.contact ? false : true;
        }
        public override bool ResetData()
        {
            return true;
        }
        /// <summary>
        /// Fills the texts, tooltips and levels from the contact or the signed-in user. Exceptions
        /// are logged under the general tag.
        /// </summary>
        public override void Update(bool bPersonInfoChange)
        {
            try
            {
                //先清空一下旧数据
                m_link_phonenum.DrawItems.Clear();
                // Phone draw items are cleared first so that repeated updates do not pile up icons
                // and messages.
                if (contact == null)
                {

                    m_name.plane_text = CurrentUser.PersonalInfo.DisplayName;
                    m_nickname.plane_text = (string)CurrentUser.PersonalInfo.Nickname;

                    //显示电话
                    var PhoneStr = CurrentUser.MobileNo;
                    m_link_phonenum.Text = (PhoneStr);
                    m_link_phonenum.TooltipShowAlways = true;
                    m_link_phonenum.ToolTipText = "点击进入中国移动网上营业厅";
                    //显示手机飞信号
                    m_link_account.Text = CurrentUser.Sid.ToString();

                    // A lite user's phone line is built from draw items, a warning image and a
                    // message, with a fixed placeholder in Text.
                    if (CurrentUser.IsLiteUser)//自己未绑定手机
                    {
                        m_link_phonenum.Text = "非cm用户这里可以的文本不显示";
                        m_link_phonenum.DrawItems.Add(ZenmevioResources.GetImage("Images.Tip_Warn.png"));
                        m_link_phonenum.DrawItems.Add(StringTable.LiteUserMessage.TipMessage);
                        m_link_phonenum.TooltipShowAlways = true;
                        m_link_phonenum.ToolTipText = StringTable.LiteUserMessage.UserPhoneNumMessage;
                    }
                    else
                    {
                        //自己手机已经被停机//
                        if(CurrentUser.CarrierStatus==CarrierStatus.Suspended)
                        {
                            // Draw items are built from the current number: "number(", then a
                            // warning icon, then the suspension message and ")". The suspension
                            // message is also appended to Text.
                            m_link_phonenum.DrawItems.Add(m_link_phonenum.Text + "(");
                            m_link_phonenum.DrawItems.Add(ZenmevioResources.GetImage("Images.Tip_Warn.png"));
                            m_link_phonenum.DrawItems.Add(StringTable.ShutDownUserMessage.ShutDownMess + ")");

                            m_link_phonenum.Text += StringTable.ShutDownUserMessage.ShutDownMess;
                            m_link_phonenum.TooltipShowAlways = true;
                            m_link_phonenum.ToolTipText = StringTable.ShutDownUserMessage.UserShutDownWarning;
                        }
                    }


                    // Uses LevelScore here, but paint_score_level assigns ScoreLevel again from
                    // ScoreInfo.ScoreLevel on each paint.
                    m_score_level_control.ScoreLevel = CurrentUser.ScoreInfo.LevelScore;
                    m_link_friend_crbtlibs.Text = StringTable.ColorRing.MyColorRing;
                }
                else
                {
                    m_name.plane_text = contact.PersonalInfo.DisplayName;
                    m_nickname.plane_text = (string)contact.PersonalInfo.Nickname;

                    //显示电话
                    var PhoneStr = contact.PersonalInfo.MobileNo;

                    // A phone value that is empty or shorter than 11 characters is treated as not
                    // public, with a matching tooltip.
                    if ((string.IsNullOrEmpty(PhoneStr)) || (PhoneStr.Length < 11))//好友未绑定手机 绑定失败
                    {
                        m_link_phonenum.Text = "未公开手机号";
                        m_link_phonenum.TooltipShowAlways = true;
                        m_link_phonenum.ToolTipText = StringTable.ClosedUserMessage.ToolTipPhoneText;
                    }
                    else //好友已绑定
                    {
                        m_link_phonenum.Text = PhoneStr;
                        m_link_phonenum.TooltipShowAlways = false;
                        m_link_phonenum.ToolTipText = string.Empty;
                    }


                    //设置好友隐私属性过的提示(非订阅类型)
                    if ((contact.PersonalInfo.Provision == 0)
                        && (contact.Type != ContactType.System))
                    {
                        m_link_phonenum.Text = StringTable.ClosedUserMessage.TipPhoneText;
                        m_link_phonenum.TooltipShowAlways = true;
                        m_link_phonenum.ToolTipText = StringTable.ClosedUserMessage.CanNotTalk;
                    }
                    //设置好友是未绑定手机 未绑定手机优先级大于手机号被停用优先级
                    else if (contact.IsLiteUser)
                    {
                        //显示非cm用户
                        m_link_phonenum.Text = "非cm用户这里可以的文本不显示";
                        m_link_phonenum.DrawItems.Add(ZenmevioResources.GetImage("Images.Tip_Warn.png"));
                        m_link_phonenum.DrawItems.Add(StringTable.LiteUserMessage.TipMessage);
                        m_link_phonenum.TooltipShowAlways = true;
                        m_link_phonenum.ToolTipText = StringTable.LiteUserMessage.BuddyPhoneNumMessage;
                    }
                    else
                    {

                        //设置好友手机被停机
                        if (contact.CarrierStatus == CarrierStatus.Suspended)
                        {
                            // Records the current text, the number or the not-public placeholder,
                            // before Text is replaced with the placeholder.
                            m_link_phonenum.DrawItems.Add(m_link_phonenum.Text + "(");
                            m_link_phonenum.Text = "非cm用户这里可以的文本不显示";
                            m_link_phonenum.DrawItems.Add(ZenmevioResources.GetImage("Images.Tip_Warn.png"));
                            m_link_phonenum.DrawItems.Add(StringTable.ShutDownUserMessage.ShutDownMess + ")");
                            m_link_phonenum.TooltipShowAlways = true;
                            m_link_phonenum.ToolTipText = StringTable.ShutDownUserMessage.ShutDownWarning;
                        }
                    }
                    
                    // Only a positive Sid is shown. Otherwise a fixed placeholder fills the
                    // account row.
                    if (0 < contact.Uri.Sid)
                    {
                        m_link_account.Text = contact.Uri.Sid.ToString();
                    }
                    else
                    {
                        m_link_account.Text = "无";
                    }
                    m_link_friend_crbtlibs.Text = StringTable.ColorRing.MyFriendColorRing;
                    m_score_level_control.ScoreLevel = contact.PersonalInfo.ScoreLevel;
                   
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteGeneral("ContactTip", e.ToString(), (int)ClientLogLevel.MJ);
            }
        }

        private Point m_Location = Point.Empty;
        /// <summary>
        /// Hit tests, first match wins: score level (unless the user is restricted), then each
        /// visible link, then the portrait, then the status icon. The return value is true when a
        /// redraw is wanted. A status-icon hover sets a tip but returns false.
        /// </summary>
        public override bool OnMouseMove(MouseEventArgs e)
        {
            Boolean redo = false;
            string strTipInfo=string.Empty;
            if (m_score_level_bounds.Contains(e.Location) && CurrentUser.Status!=UserAccountStatus.Restricted)
            {
                redo = true;
                int nLevel = 0;
                if (IsVIP)
                {
                    if (owner.contact!= null)
                    {
                        // Contacts with Provision 0 report level 0 in the tip.
                        if (owner.contact.PersonalInfo.Provision != 0)
                            nLevel = owner.contact.PersonalInfo.ScoreLevel;

                        // VIP tips add the VIP display name and the speed-up factor for that VIP
                        // level. The user's own tip shows experience points rather than a level.
                        strTipInfo = String.Format("等级：{0} {1}{2}倍加速升级中...", nLevel, VipServiceHelper.GetVipDisplayName(owner.contact.ValueAddedService.VipLevel),VipServiceHelper.GetVipScoreAccelerate(owner.contact.ValueAddedService.VipLevel));
                    }
                    else if (CurrentUser != null)
                    {
                        strTipInfo = String.Format("经验值：{0} {1}{2}倍加速升级中...", CurrentUser.ScoreInfo.LevelScore,VipServiceHelper.GetVipDisplayName(CurrentUser.ValueAddedService.VipLevel),VipServiceHelper.GetVipScoreAccelerate(CurrentUser.ValueAddedService.VipLevel));
                    }
                }
                else
                {
                    if (owner.contact != null)
                    {
                        if (owner.contact.PersonalInfo.Provision != 0)
                            nLevel = owner.contact.PersonalInfo.ScoreLevel;

                        strTipInfo = String.Format("等级：{0} ", nLevel);
                    }
                    else if (CurrentUser != null)
                    {
                        strTipInfo = String.Format("经验值：{0}", CurrentUser.ScoreInfo.LevelScore);
                    }
                }

            }

            else if (m_link_phonenum.Bounds.Contains(e.Location) && m_link_phonenum.Visible)
            {
                redo = true;
            }
            else if (m_link_account.Bounds.Contains(e.Location) && m_link_account.Visible)
            {
                redo = true;
            }
            else if (m_link_friend_crbtlibs.Bounds.Contains(e.Location) && m_link_friend_crbtlibs.Visible)
            {
                redo = true;
            }

            else if (m_headicon_rect.Contains(e.Location))
            {
                strTipInfo = (owner.contact == null) ? StringTable.User.TipPortrait : owner.contact.PersonalInfo.DisplayName + "的个人资料...";
                redo = true;

                // The hover badge is drawn straight onto the owner's window in the portrait's
                // bottom-right corner, 6 px in. It is cleared later by invalidating the portrait
                // area whenever the tip text is empty.
                using (Graphics graph = Graphics.FromHwnd(owner.Handle))
                {
                    Rectangle cropRect = Rectangle.Inflate(m_headicon_rect, -6, -6);
                    graph.DrawImage(ZenmevioIcons.PortraitTip, cropRect.Right - ZenmevioIcons.PortraitTip.Width, cropRect.Bottom - ZenmevioIcons.PortraitTip.Height);
                }
            }
            else if (m_Status_bounds.Contains(e.Location))
            {

                if (owner.contact == null)
                {
                    //自己
                    strTipInfo = "";
                }
                else
                {
                    //好友
                    if (owner.contact.RelationStatusIsAgree)
                        strTipInfo = owner.contact.PresenceDesc;
                    else
                        strTipInfo = owner.contact.Postfix;
                }
            }

            if (string.IsNullOrEmpty(strTipInfo))
            {
                // With no tip text, the portrait area is repainted to clear any hover badge, and
                // ShowTip still gets the empty string.
                owner.Invalidate(m_headicon_rect);
            }
            else
            {
                // A mouse position equal to the one that last produced a tip returns true at once,
                // without calling ShowTip again.
                if (e.Location.Equals(m_Location))
                {
                    return true;
                }
                m_Location = e.Location;
            }
            owner.ShowTip(strTipInfo);
            return redo;
        }

        public override bool OnMouseDown(MouseEventArgs e)
        {
            // Presses are never handled here. Clicks act on button release in OnMouseUp.
            return false;
        }

        public override bool OnMouseUp(MouseEventArgs e)
        {
            bool redo = false;
            try
            {

                // Only the left button acts. The score area is tested before the portrait, and
                // true is returned when one of them handled the click.
                if (MouseButtons.Left == e.Button)
                {
                    if (m_score_level_bounds.Contains(e.Location))
                    {
                        on_click_score_level();
                        redo = true;
                    }
                    else if (m_headicon_rect.Contains(e.Location))
                    {
                        on_click_headicon();
                        redo = true;
                        
                    }
                }
            }
            catch (Exception e2)
            {
                ClientLogger.WriteGeneral("ContactTip", e2.ToString(), (int)ClientLogLevel.MJ);
            }

            return redo;
        }

        public override void on_disposed()
        {
            // Clears the name text and the windowless control collection.
            m_name.clear();
            m_wndlessControls.Clear();
        }

        void start_chat()
        {
            try
            {
                // The user's own page has no one to chat with.
                if (contact == null)
                    return;

                // For a private, non-system contact a warning is shown and the tip stays open.
                if ((contact.PersonalInfo.Provision == 0) && (contact.Type != ContactType.System))
                {
                    owner.iframe.UnifiedMessageBox.ShowWarning(StringTable.ClosedUserMessage.CanNotTalk);
                    return;
                }

                // The tip is hidden before the conversation opens, which is parented to the main
                // window.
                owner.Hide();

                owner.iframe.ConversationManager.StartConversation(
                    owner.iframe.MainWindow,//parentWindow
                    ConversationOperation.Chat,
                    contact.Uri.Raw);
            }
            catch (Exception e)
            {
                ClientLogger.WriteGeneral("ContactTip", e.ToString(), (int)ClientLogLevel.MJ);
            }
        }

        private void on_click_score_level()
        {
            try
            {
                // Restricted users get neither the click action nor the score tooltip.
                if (CurrentUser.Status == UserAccountStatus.Restricted)
                    return;

                owner.Hide();

                // Opens the score help page with the user's credentials after hiding the tip.
                // Errors here are logged at the higher level.
                ShellHelper.StartUrl(CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_ScoreFaqUrl, CurrentUser.Credentials);
            }
            catch (Exception e)
            {
                ClientLogger.WriteGeneral("ContactTip", e.ToString(), (int)ClientLogLevel.HIGHT);
            }
        }

        private void on_click_headicon()
        {
            try
            {
                owner.Hide();

                // Own portrait opens the general options page. A contact's portrait opens that
                // contact's detail view.
                if (contact == null)
                {
                    owner.iframe.ShowOptions(owner.iframe.MainWindow, "PsGeneral");
                }
                else
                {
                    owner.iframe.ContactManager.ShowContactDetail(owner.iframe.MainWindow, contact.Uri.Raw);
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteGeneral("ContactTip", e.ToString(), (int)ClientLogLevel.HIGHT);
            }
        }
    }
}
