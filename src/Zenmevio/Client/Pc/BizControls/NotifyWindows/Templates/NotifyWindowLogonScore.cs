/*
 * Shows a notification popup for the signed-in user. It displays last-login time and IP status,
 * level, experience and score widgets, the user's portrait, a greeting title and, for some users,
 * a link to bind a mobile number. The constructor subscribes to the user's StatusChanged event and
 * calls InitContent. InitContent builds the background, caption and close button, then calls
 * CreateContent. CreateContent creates the host panel and adds the windowless controls in a fixed
 * order. The popup closes itself when the user goes hidden, offline, away or locked, and the
 * handler is removed on close and on dispose.
 */
#region

using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.WndlessControls;

#endregion

namespace Zenmevio.Client.Pc.BizControls.NotifyWindows.Templates
{
    public class NotifyWindowLogonScore : NotifyWindowTemplateBase
    {
        #region Fields

        /// <summary>
        /// Vertical offset that pushes the score rows and portrait below the login row at y=6. For
        /// example, the level row sits at 8+15=23, experience at 43 and score at 63.
        /// </summary>
        private int h = 15;

        private User _currentUser;
        private Rectangle _clientRect;

        private WndlessControlCollection _wndlessCtls;
        protected NotifyWindowLabel titleLabel;
        private WndlessLabel _loginlabel;
        private WndlessProgress _SocreProgress;
        private WndlessScorePictureBox _lvlPic;
        private WndlessLabel _lvlLabel;
        private WndlessLabel _scroeLabel;
        private WndlessLabel _scroeButton;
        private WndlessLabel _updateLabel;
        private WndlessPortrait _portait;

        private Panel panel1;
        /// <summary>
        /// The user is subscribed to before InitContent runs, so a status change during
        /// construction can already reach the handler.
        /// </summary>
        public NotifyWindowLogonScore(User _user)
        {
            TimeToStay = 10000;
            _currentUser = _user;
            _currentUser.StatusChanged += _user_StatusChanged;
            InitContent();
        }

        /// <summary>
        /// Removing a handler that is not attached is a no-op with -=, so unsubscribing here again
        /// after a close does no harm.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_currentUser != null)
            {
                _currentUser.StatusChanged -= _user_StatusChanged;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Any exception from the unsubscribe or the close is swallowed, so a status change never
        /// propagates an error from this popup.
        /// </summary>
        private void _user_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            try
            {
                if (e.NewStatus == UserAccountStatus.Hidden
                    || e.NewStatus == UserAccountStatus.Offline
                    || e.NewStatus == UserAccountStatus.Leave
                    || e.NewStatus == UserAccountStatus.AwayLogout
                    || e.NewStatus == UserAccountStatus.Lock)
                {
                    _currentUser.StatusChanged -= _user_StatusChanged;
                    Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Unsubscribes even when the popup is closed by a timeout or the user, not only by a
        /// status change.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _currentUser.StatusChanged -= _user_StatusChanged;
            base.OnFormClosed(e);
        }

        /// <summary>
        /// On repeat calls with a live panel, it only moves and resizes the panel to the current
        /// _clientRect. Otherwise it creates the panel that hosts every windowless control, sized
        /// to the content rectangle.
        /// </summary>
        protected void InitializeComponent()
        {
            if (panel1 != null && !panel1.IsDisposed)
            {
                panel1.Location = new Point(_clientRect.Left, _clientRect.Top);
                panel1.Size = new Size(_clientRect.Width, _clientRect.Height);
                return;
            }
            panel1 = new Panel();
            SuspendLayout();
            panel1.BackColor = Color.Transparent;
            panel1.Location = new Point(_clientRect.Left, _clientRect.Top);
            panel1.Name = "panel1";
            panel1.Size = new Size(_clientRect.Width, _clientRect.Height);
            panel1.TabIndex = 0;
            Zenmevio.Client.Utils.ControlHelper.SetDoubleBuffered(panel1);
            panel1.Dock = DockStyle.None;
            Controls.Add(panel1);
        }

        /// <summary>
        /// Opens the score FAQ URL with the user's credentials. Failures are ignored.
        /// </summary>
        private void _lvlPic_Click(object sender, EventArgs e)
        {
            try
            {
                Zenmevio.Client.Utils.ShellHelper.StartUrl(_currentUser.Configuration.SystemSetting.SysClientSetting.NN_ScoreFaqUrl, _currentUser.Credentials);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts the score web function with no argument. Failures are ignored.
        /// </summary>
        private void _scroeButton_Click(object sender, EventArgs e)
        {
            try
            {
                Zenmevio.Client.Utils.FunctionHelper.StartFunc(Client.Utils.WebFunction.Score_StartUrl, string.Empty);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Opens the same score FAQ URL as the level picture.
        /// </summary>
        private void _SocreProgress_Click(object sender, EventArgs e)
        {
            try
            {
                Zenmevio.Client.Utils.ShellHelper.StartUrl(_currentUser.Configuration.SystemSetting.SysClientSetting.NN_ScoreFaqUrl, _currentUser.Credentials);
            }
            catch
            {
            }

        }

        /// <summary>
        /// Unlike the other click handlers, this one logs failures instead of ignoring them.
        /// </summary>
        private void _bandMobileNo_Click(object sender, EventArgs e)
        {
            try
            {

                Zenmevio.Client.Utils.ShellHelper.StartUrl(_currentUser.Configuration.SystemSetting.ServerUriSetting.UrlBindMobile, _currentUser.Credentials);
            }
            catch (Exception ex)
            {
                Client.Utils.ClientLogger.WriteException(ex);
            }

        }

        /// <summary>
        /// Must run first among the InitWndLessCtrl methods, because it creates _wndlessCtls on
        /// panel1. The null check makes the whole method run only once. The login row is added only
        /// when both the last-login IP and the current public IP are known.
        /// </summary>
        private void InitWndLessCtrl2()
        {
            try
            {
                if (_wndlessCtls != null)
                {
                    return;
                }
                _wndlessCtls = new WndlessControlCollection(panel1);
                if (!string.IsNullOrEmpty(_currentUser.ClientInfo.LastLoginIp) && !string.IsNullOrEmpty(_currentUser.ClientInfo.PublicIp))
                {
                    string lastLoginT;
                    // An empty last-login time falls back to the current time, formatted as
                    // yyyy-MM-dd HH:mm.
                    if (string.IsNullOrEmpty(_currentUser.ClientInfo.LastLoginTime))
                    {
                        lastLoginT = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                    }
                    else
                    {

                        DateTime time = DateTime.Now;
                        DateTime.TryParse(_currentUser.ClientInfo.LastLoginTime,out time);
                        lastLoginT = time.ToString("yyyy-MM-dd HH:mm");
                    }
                    _loginlabel = new WndlessLabel();
                    _loginlabel.Text = "上次登录时间 " + lastLoginT;
                    _loginlabel.Location = new System.Drawing.Point(11, 6);
                    _loginlabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
                    _wndlessCtls.Add(_loginlabel);
                    WndlessLabel loginLabelDetail = new WndlessLabel();
                    // Identical IPs get the plain label; different IPs get red text.
                    if(_currentUser.ClientInfo.LastLoginIp == _currentUser.ClientInfo.PublicIp)
                    {
                        loginLabelDetail.Text = "登录IP相同 ";
                    }
                    else
                    {
                        loginLabelDetail.Text = "登录IP不同 ";
                        loginLabelDetail.ForeColor = Color.Red;
                    }
                    
                    // Placed on the same row, 4 pixels right of the login label's right edge.
                    loginLabelDetail.Location = new System.Drawing.Point(_loginlabel.Right+4, 6);
                    loginLabelDetail.Anchor = System.Windows.Forms.AnchorStyles.Left;
                    _wndlessCtls.Add(loginLabelDetail);
                }
            }
            catch (Exception ex)
            {
                Client.Utils.ClientLogger.WriteException(ex);
            }
        }


        /// <summary>
        /// Builds the level, experience and score rows at x=128, shifted down by h. All six
        /// controls are added to the collection only at the end. Any exception before then is
        /// logged, and none of them are shown.
        /// </summary>
        private void InitWndLessCtrl()
        {
            try
            {
                // 等级
                _lvlLabel = new WndlessLabel();
                _lvlLabel.Text = "等级:";
                _lvlLabel.SetBounds(92, 8 + h, 36, 18, BoundsSpecified.All);
                _lvlLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;

                // 经验值
                _updateLabel = new WndlessLabel();
                _updateLabel.Text = "经验值:";
                _updateLabel.SetBounds(62, 28 + h, 66, 18, BoundsSpecified.All);
                _updateLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;



                // 积分
                _scroeLabel = new WndlessLabel();
                _scroeLabel.Text = " 积分:";
                _scroeLabel.SetBounds(92, 48 + h, 36, 18, BoundsSpecified.All);
                _scroeLabel.Anchor = System.Windows.Forms.AnchorStyles.Right;

                // 等级图片
                _lvlPic = new WndlessScorePictureBox();
                _lvlPic.Location = new System.Drawing.Point(128, 8 + h);
                _lvlPic.TooltipShowAlways = true;
                _lvlPic.Cursor = Cursors.Hand;
                _lvlPic.Click += _lvlPic_Click;

                // Only an OverflowException is handled here. It is logged as invalid score data,
                // and building the rest of the controls continues.
                try
                {
                    _lvlPic.ScoreLevel = _currentUser.ScoreInfo.ScoreLevel;
                    if (_currentUser.IsVip)
                    {
                        // VIP users see their level, the VIP display name and the score
                        // acceleration multiplier for their VIP level.
                        _lvlPic.ToolTipText = string.Format("等级：{0} {1}{2}倍加速升级中", _currentUser.ScoreInfo.ScoreLevel, VipServiceHelper.GetVipDisplayName(_currentUser.ValueAddedService.VipLevel), VipServiceHelper.GetVipScoreAccelerate(_currentUser.ValueAddedService.VipLevel));
                    }
                    else
                    {
                        _lvlPic.ToolTipText = "等级：" + _currentUser.ScoreInfo.ScoreLevel;
                    }
                }
                catch (OverflowException)
                {
                    Client.Utils.ClientLogger.WriteGeneral("收到的积分数据不合法");
                }


                // 积分进度条
                _SocreProgress = new WndlessProgress();
                _SocreProgress.Cursor = Cursors.Hand;
                
                if (_currentUser != null)
                {
                    // The bar spans from the value for the current level to the value for the next
                    // level.
                    _SocreProgress.RangeMin = _currentUser.Configuration.SystemSetting.ScoreConfigSetting.GetLevelValue(_currentUser.ScoreInfo.ScoreLevel);
                    _SocreProgress.RangeMax = _currentUser.Configuration.SystemSetting.ScoreConfigSetting.GetLevelValue(_currentUser.ScoreInfo.ScoreLevel + 1);
                    _SocreProgress.Pos = _currentUser.ScoreInfo.LevelScore;


                    // 等级达到81级及以上时显示满格
                    if (_currentUser.ScoreInfo.ScoreLevel >= 81)
                    {
                        _SocreProgress.RangeMin = _currentUser.Configuration.SystemSetting.ScoreConfigSetting.GetLevelValue(_currentUser.ScoreInfo.ScoreLevel - 1);
                        _SocreProgress.Pos = _SocreProgress.RangeMax;
                    }
                    else if (_currentUser.ScoreInfo.LevelScore > _SocreProgress.RangeMax)
                    {
                        _SocreProgress.Pos = _SocreProgress.RangeMax;
                    }
                    else
                    {
                        _SocreProgress.Pos = _currentUser.ScoreInfo.LevelScore;
                    }
                }
                _SocreProgress.SetBounds(128, 32 + h, 88, 8, BoundsSpecified.All);
                // The remaining amount is RangeMax - Pos, so it shows 0 whenever the bar is full
                // or clamped.
                _SocreProgress.ToolTipText = string.Format("经验值：{0} 您离下次升级还有{1}", _currentUser.ScoreInfo.LevelScore, _SocreProgress.RangeMax - _SocreProgress.Pos);
                _SocreProgress.Click += _SocreProgress_Click;


                // 积分
                _scroeButton = new WndlessLabel();
                _scroeButton.BackColor = Color.Transparent;
                _scroeButton.ForeColor = Color.Blue;
                _scroeButton.Cursor = Cursors.Hand;
                _scroeButton.ToolTipText = "点击查看积分具体使用方法";
                _scroeButton.TooltipShowAlways = true;
                _scroeButton.Click += _scroeButton_Click;
                if (_currentUser != null)
                {
                    _scroeButton.Text = _currentUser.ScoreInfo.ScoreValue.ToString();
                }
                _scroeButton.SetBounds(128, 52 + h, 80, 18, BoundsSpecified.All);


                // Add controls to panel
                _wndlessCtls.Add(_lvlLabel);
                _wndlessCtls.Add(_scroeLabel);
                _wndlessCtls.Add(_updateLabel);
                _wndlessCtls.Add(_lvlPic);
                _wndlessCtls.Add(_scroeButton);
                _wndlessCtls.Add(_SocreProgress);

            }
            catch (Exception)
            {
                Client.Utils.ClientLogger.WriteGeneral("积分气泡数据获取不正常");
            }
        }

        /// <summary>
        /// Adds the bind-mobile link only for lite users whose mobile number is empty or "0". It
        /// relies on _wndlessCtls already existing.
        /// </summary>
        private void InitWndLessCtrl3()
        {
            try
            {
                if (_currentUser.IsLiteUser)
                {
                    //是免费用户
                    if (string.IsNullOrEmpty(_currentUser.MobileNo) || _currentUser.MobileNo == "0")
                    {
                        //手机号为空
                        WndlessLinkLabel lblBandMobile = new WndlessLinkLabel();
                        lblBandMobile.Text = "绑定手机号成为飞信移动用户";
                        lblBandMobile.ForeColor = System.Drawing.Color.Blue;
                        lblBandMobile.LinkBehavior = LinkBehavior.AlwaysUnderline;
                        lblBandMobile.Location = new System.Drawing.Point(100, 85);
                        lblBandMobile.Click += _bandMobileNo_Click;
                        _wndlessCtls.Add(lblBandMobile);
                    }
                }
            }
            catch (Exception ex)
            {
                Client.Utils.ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// _clientRect must be set before InitializeComponent, which sizes panel1 from it. The
        /// three InitWndLessCtrl calls then run in order, because the first one creates the
        /// collection the others add to.
        /// </summary>
        protected override void CreateContent(NotifyWindowContent content)
        {
            _clientRect = content.Rectangle;
            InitializeComponent();
            InitWndLessCtrl2();
            InitWndLessCtrl();
            InitWndLessCtrl3();
            // 头像
            var rect = new Rectangle(content.Rectangle.X + 8, content.Rectangle.Y + 8 + h, 60, 60);
            // The portrait is drawn at 8,8 at 48x48 inside a blank image. That image is placed in
            // a 60x60 area offset by 8 and 8+h from the content origin. The portrait image is
            // disposed once it has been drawn.
            Bitmap imageBlank = (Bitmap)ZenmevioResources.GetImage("Images.48.png");
            using (Graphics g = Graphics.FromImage(imageBlank))
            {
                using (Image img = _currentUser.PersonalInfo.Portrait)
                {
                    g.DrawImage(img, 8, 8, 48, 48);
                }
            }
            var img1 = new NotifyWindowImage(rect, imageBlank);
            content.Elements.Add(img1);
            // The caption element added in InitContent stays in the content, but its image is
            // cleared here, leaving the title label in the caption area.
            _captionImage.Image = null;

            var r = new Rectangle(Style.CaptionX + captionImage.Width + 3, Style.CaptionY - 2, 80, 15);
            titleLabel = new NotifyWindowLabel(title, r);

            var format = new StringFormat();
            format.Alignment = StringAlignment.Center;
            format.LineAlignment = StringAlignment.Center;
            format.Alignment = StringAlignment.Near;
            format.LineAlignment = StringAlignment.Center;
            format.FormatFlags = (StringFormatFlags.FitBlackBox | StringFormatFlags.MeasureTrailingSpaces) | StringFormatFlags.NoWrap;
            format.Trimming = StringTrimming.Character;
            format.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;

            titleLabel.IsReCalSize = false;
            titleLabel.Format = format;
            // This rectangle, 145x20 at the caption origin, replaces the one passed to the
            // constructor.
            titleLabel.Rectangle = new Rectangle(Style.CaptionX, Style.CaptionY - 2, 145, 20);
            titleLabel.TextFont = new Font("宋体", 12, FontStyle.Bold, GraphicsUnit.Pixel);
            titleLabel.TextColor = Color.White;
            titleLabel.HoverTextFont = new Font("宋体", 12, FontStyle.Bold, GraphicsUnit.Pixel);
            titleLabel.HoverTextColor = Color.White;
            titleLabel.Text = string.Format("尊敬的用户: {0}", this._currentUser.Nickname);
            // The title is set here, after InitContent has already assigned Text from it.
            this.title = string.Format("尊敬的用户: {0}", this._currentUser.Nickname);
            content.Elements.Add(titleLabel);

        }

        /// <summary>
        /// Builds the content in order: background and client rectangle, caption image, then the
        /// close button. CreateContent then adds the dynamic elements before the content is applied
        /// with SetContent. Transparency is applied last, once everything is in place.
        /// </summary>
        protected override void InitContent()
        {
            _content = new NotifyWindowContent();
            _content.BackgroundImage = Style.ScoreBackgroundImage;
            _content.Rectangle = new Rectangle(Style.ClientX, Style.ClientY, Style.ScoreClientWidth, Style.ScoreClientHeight);

            captionImage = Style.CaptionImage;
            var captionRect = new Rectangle(Style.CaptionX, Style.CaptionY, captionImage.Width,
                                            captionImage.Height);
            _captionImage = new NotifyWindowImage(captionRect, captionImage);
            _content.Elements.Add(_captionImage);

            #region Add close button

            Bitmap image = Style.CloseImage;
            image.MakeTransparent(Style.TransParentColor);

            // The button is a third of the close image's width and sits CloseX in from the right
            // edge of the background. For example, with a background 300 wide, CloseX 5 and an
            // image 45 wide, the button is 15 wide at x=280.
            var rect = new Rectangle(_content.BackgroundImage.Width - Style.CloseX - image.Width / 3,
                                     Style.CloseY, image.Width / 3, image.Height);
            _closeButton = new NotifyWindowImageButton(image, rect);
            _closeButton.TransColor = Style.TransParentColor;
            _closeButton.Click += closeButton_Click;
            _content.Elements.Add(_closeButton);

            #endregion Add close button

            Text = title;
            CreateContent(_content);
            SetContent(_content);
            MakeTransparent(Style.TransParentColor);
        }

        /// <summary>
        /// Hides the window through the event args rather than calling Close.
        /// </summary>
        private void closeButton_Click(object sender, NotifyWindowEventArgs e)
        {
            e.NotifyWindow.Hide();
        }

        private NotifyWindowContent _content;
        private NotifyWindowImageButton _closeButton;
        #endregion Fields
    }
}
