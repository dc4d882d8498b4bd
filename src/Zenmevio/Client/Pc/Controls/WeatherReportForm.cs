/*
 * A floating weather dialog that shows today's conditions and two forecast days, drawn as
 * windowless labels and pictures on a single panel. The constructor builds every control once in
 * InitWndLessCtrl and subscribes to the current user's weather report manager. Each
 * UpdateWeatherReport event, and each DisplayWithActive call, runs UpdateWeather, which rebuilds
 * three cached WeatherUIInfo objects from that manager and copies their text and images into the
 * controls. UpdateCtrls decides which controls are visible and, when the third day is missing,
 * moves the second day's group to the middle. DisplayWithActive places the dialog beside the main
 * window, kept inside the primary screen, before showing it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Zenmevio.Client.Pc.WndlessControls;
using WelreTia;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Utils.Win32;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// 天气预报窗体
    /// </summary>
    public class WeatherReportForm : XIMDialog
    {
        #region 成员变量

        #region 系统变量
        /// <summary>
        /// Supplies the account manager, the main window used for positioning and ownership, the
        /// options page and the message box; it must be assigned before anything reads CurrentUser.
        /// </summary>
        private IFrameworkWindow _frameworkWin;
        /// <summary>
        /// Resolved through the account manager on every access rather than stored, so updates,
        /// clicks and Dispose all read whichever user is current at that moment.
        /// </summary>
        public User CurrentUser
        {
            get { return _frameworkWin.AccountManager.CurrentUser; }
        }
        /// <summary>
        /// Holds every windowless control and draws them on panel1; a control that is not added
        /// here is never shown.
        /// </summary>
        private WndlessControlCollection _wndlessCtls;
        /// <summary>
        /// Both fonts are shared by several labels and owned by this form, which disposes them in
        /// Dispose.
        /// </summary>
        private Font _LargeFont = new Font("黑体", 16, FontStyle.Bold);
        private Font _SmallFont = new Font("宋体", 9, FontStyle.Regular);
        #endregion

        #region 图片
        /// <summary>
        /// Each day has one plain box plus a First/Second pair; UpdateWeather shows the plain box
        /// when the day has one image, and the pair when a second image is present.
        /// </summary>
        private WndlessPictureBox _wndpicToday;
        private WndlessPictureBox _wndpicTodayFirst;
        private WndlessPictureBox _wndpicTodaySecond;
        private WndlessPictureBox _wndpicTomorrow;
        private WndlessPictureBox _wndpicTomorrowFirst;
        private WndlessPictureBox _wndpicTomorrowSecond;
        private WndlessPictureBox _wndpicAfterTomorrow;
        private WndlessPictureBox _wndpicAfterTomorrowFirst;
        private WndlessPictureBox _wndpicAfterTomorrowSecond;
        /// <summary>
        /// Both arrow boxes share the single _imgArrow instance, which Dispose releases once.
        /// </summary>
        private WndlessPictureBox _wndpicArrow1;
        private WndlessPictureBox _wndpicArrow2;        
        #endregion

        #region 标签，链接
        private WndlessLinkLabel _wndllbSetting;
        private WndlessLinkLabel _wndllbAround;
        private WndlessLabel _wndlbTodayDesc;
        private WndlessLabel _wndlbTodayTemp;
        private WndlessLabel _wndlbTodayWind;
        private WndlessLabel _wndlbTodayWindLvl;
        private WndlessLabel _wndlbTomorrow;
        private WndlessLabel _wndlbTomorrowTemp;
        private WndlessLabel _wndlbAfterTomorrow;
        private WndlessLabel _wndlbAfterTomorrowTemp;
        /// <summary>
        /// Shown only when UpdateCtrls is called with false, meaning today's or tomorrow's info
        /// could not be built; it stays hidden otherwise.
        /// </summary>
        private WndlessLabel _wndlbToFailed;
        #endregion

        #region 数据缓存
        /// <summary>
        /// Owned by the form: each one is disposed before it is replaced in UpdateWeather and again
        /// in Dispose. A null value means that day's info could not be built.
        /// </summary>
        private WeatherUIInfo _todayWeather;
        private WeatherUIInfo _tomorrowWeather;
        private WeatherUIInfo _aftertomorrowWeather;
        private Image _imgArrow;
        #endregion
        #endregion

        #region 公共函数
        public WeatherReportForm(IFrameworkWindow frameworkWin)
        {
            // Loaded before InitWndLessCtrl runs, because both arrow boxes take this image while
            // they are being created.
            this._imgArrow = ThemeManager.GetImage("rightdown.png");
            // Creates panel1, which the double-buffering call and the windowless collection below
            // depend on.
            InitializeComponent();
            this.DoubleBuffered = true;
            ControlHelper.SetDoubleBuffered(this.panel1);
            // Must be set before InitWndLessCtrl and the subscription, since CurrentUser goes
            // through this field.
            this._frameworkWin = frameworkWin;
            this.HemlineStyle = HemlineStyle.None;
            this.InitWndLessCtrl();
            // From here on the handler can run at any time, even before the dialog is first shown;
            // Dispose removes it.
            this.CurrentUser.WeatherReportManager.UpdateWeatherReport += this.OnUpdateWeatherReport;
        }

        private void InitWndLessCtrl()
        {
            // Binds the collection to panel1, so every bound below is in panel coordinates (240 by
            // 190).
            this._wndlessCtls = new WndlessControlCollection(this.panel1);
            #region 周边
            this._wndllbSetting = new WndlessLinkLabel();
            this._wndllbSetting.LinkBehavior = LinkBehavior.HoverUnderline;
            this._wndllbSetting.Text = "天气设置";
            // The footer row starts at y 172 and is 16 high, ending at 188, inside the bottom band
            // that panel1_Paint fills (y 163 to 190).
            this._wndllbSetting.SetBounds(22, 172, 60, 16, BoundsSpecified.All);
            this._wndllbSetting.Click += this.OnWndllbSettingClick;

            this._wndllbAround = new WndlessLinkLabel();
            this._wndllbAround.LinkBehavior = LinkBehavior.HoverUnderline;
            this._wndllbAround.Text = "我的周边";
            this._wndllbAround.SetBounds(180, 172, 60, 16, BoundsSpecified.All);
            this._wndllbAround.Click += this.OnWndllbAroundClick;

            // Each arrow sits 10 pixels left of its link: x 12 for the link at 22 and x 170 for
            // the link at 180.
            this._wndpicArrow1 = new WndlessPictureBox();
            this._wndpicArrow1.Image = this._imgArrow;
            this._wndpicArrow1.SizeMode = PictureBoxSizeMode.Normal;
            this._wndpicArrow1.SetBounds(12, 172, 16, 16, BoundsSpecified.All);

            this._wndpicArrow2 = new WndlessPictureBox();
            this._wndpicArrow2.Image = this._imgArrow;
            this._wndpicArrow2.SizeMode = PictureBoxSizeMode.Normal;
            this._wndpicArrow2.SetBounds(170, 172, 16, 16, BoundsSpecified.All);

            // The nearby link and its arrow are added here, but whether they show is decided later
            // by UpdateCtrls.
            this._wndlessCtls.Add(this._wndllbSetting);
            this._wndlessCtls.Add(this._wndllbAround);
            this._wndlessCtls.Add(this._wndpicArrow1);
            this._wndlessCtls.Add(this._wndpicArrow2);
            #endregion

            #region 今天
            // The text column starts at x 96, just right of today's 96-pixel-wide picture.
            this._wndlbTodayTemp = new WndlessLabel();
            this._wndlbTodayTemp.Text = "℃";
            this._wndlbTodayTemp.Font = this._LargeFont;
            this._wndlbTodayTemp.ForeColor = Color.RoyalBlue;
            this._wndlbTodayTemp.SetBounds(96, 10, 110, 26, BoundsSpecified.All);

            this._wndlbTodayDesc = new WndlessLabel();
            // Fixed at 140 wide with an ellipsis; UpdateWeather adds a tooltip carrying the full
            // text only when the text is wider than this.
            this._wndlbTodayDesc.AutoEllipsis = true;
            this._wndlbTodayDesc.AutoSize = false;
            this._wndlbTodayDesc.TooltipShowAlways = true;
            this._wndlbTodayDesc.Text = "";
            this._wndlbTodayDesc.Font = this._SmallFont;
            this._wndlbTodayDesc.ForeColor = Color.RoyalBlue;
            this._wndlbTodayDesc.SetBounds(96, 38, 140, 18, BoundsSpecified.All);

            this._wndlbTodayWind = new WndlessLabel();
            this._wndlbTodayWind.Text = "";
            this._wndlbTodayWind.Font = this._SmallFont;
            this._wndlbTodayWind.ForeColor = Color.Black;
            this._wndlbTodayWind.SetBounds(96, 56, 110, 18, BoundsSpecified.All);

            this._wndlbTodayWindLvl = new WndlessLabel();
            this._wndlbTodayWindLvl.Text = "";
            this._wndlbTodayWindLvl.Font = this._SmallFont;
            this._wndlbTodayWindLvl.ForeColor = Color.Black;
            this._wndlbTodayWindLvl.SetBounds(96, 74, 110, 18, BoundsSpecified.All);


            // Fills the 96 by 96 top-left block; CenterImage draws the image unscaled in the
            // middle.
            this._wndpicToday = new WndlessPictureBox();
            this._wndpicToday.Image = null;
            this._wndpicToday.SizeMode = PictureBoxSizeMode.CenterImage;
            this._wndpicToday.SetBounds(0, 0, 96, 96, BoundsSpecified.All);
            // The pair splits the same 96-pixel width into two zoomed 48 by 48 halves (x 0 and 48,
            // y 24 to 72), hidden until an update needs two images.
            this._wndpicTodayFirst = new WndlessPictureBox();
            this._wndpicTodayFirst.Image = null;
            this._wndpicTodayFirst.SizeMode = PictureBoxSizeMode.Zoom;
            this._wndpicTodayFirst.SetBounds(0, 24, 48, 48, BoundsSpecified.All);
            this._wndpicTodayFirst.Visible = false;
            this._wndpicTodaySecond = new WndlessPictureBox();
            this._wndpicTodaySecond.Image = null;
            this._wndpicTodaySecond.SizeMode = PictureBoxSizeMode.Zoom;
            this._wndpicTodaySecond.SetBounds(48, 24, 48, 48, BoundsSpecified.All);
            this._wndpicTodaySecond.Visible = false;

            this._wndlessCtls.Add(this._wndlbTodayDesc);
            this._wndlessCtls.Add(this._wndlbTodayTemp);
            this._wndlessCtls.Add(this._wndlbTodayWind);
            this._wndlessCtls.Add(this._wndlbTodayWindLvl);
            this._wndlessCtls.Add(this._wndpicToday);
            this._wndlessCtls.Add(this._wndpicTodayFirst);
            this._wndlessCtls.Add(this._wndpicTodaySecond);
            #endregion

            #region 明天
            // Default positions for the second day: the row starts at y 96, directly below today's
            // block; the plain box covers x 0 to 53 and the pair halves are 26 wide at x 0 and 27.
            // UpdateCtrls moves this group and later restores these values.
            this._wndpicTomorrow = new WndlessPictureBox();
            this._wndpicTomorrow.Image = null;
            this._wndpicTomorrow.SizeMode = PictureBoxSizeMode.CenterImage;
            this._wndpicTomorrow.SetBounds(0, 96, 53, 66, BoundsSpecified.All);
            this._wndpicTomorrowFirst = new WndlessPictureBox();
            this._wndpicTomorrowFirst.Image = null;
            this._wndpicTomorrowFirst.SizeMode = PictureBoxSizeMode.Zoom;
            this._wndpicTomorrowFirst.SetBounds(0, 96, 26, 66, BoundsSpecified.All);
            this._wndpicTomorrowSecond = new WndlessPictureBox();
            this._wndpicTomorrowSecond.Image = null;
            this._wndpicTomorrowSecond.SizeMode = PictureBoxSizeMode.Zoom;
            this._wndpicTomorrowSecond.SetBounds(27, 96, 26, 66, BoundsSpecified.All);


            // The caption and temperature labels share x 48 and are stacked at y 116 and 136.
            this._wndlbTomorrow = new WndlessLabel();
            this._wndlbTomorrow.Anchor = AnchorStyles.Right;
            this._wndlbTomorrow.Text = "48小时";
            this._wndlbTomorrow.Font = this._SmallFont;
            this._wndlbTomorrow.ForeColor = Color.Gray;
            this._wndlbTomorrow.SetBounds(48, 116, 67, 18, BoundsSpecified.All);
            this._wndlbTomorrowTemp = new WndlessLabel();
            this._wndlbTomorrowTemp.Anchor = AnchorStyles.Right;
            this._wndlbTomorrowTemp.Text = "";
            this._wndlbTomorrowTemp.Font = this._SmallFont;
            this._wndlbTomorrowTemp.ForeColor = Color.RoyalBlue;
            this._wndlbTomorrowTemp.SetBounds(48, 136, 67, 18, BoundsSpecified.All);

            this._wndlessCtls.Add(this._wndpicTomorrow);
            this._wndlessCtls.Add(this._wndpicTomorrowFirst);
            this._wndlessCtls.Add(this._wndpicTomorrowSecond);
            this._wndlessCtls.Add(this._wndlbTomorrow);
            this._wndlessCtls.Add(this._wndlbTomorrowTemp);
            #endregion

            #region 后天
            // The third day starts at x 120; its pair halves are 27 wide at x 120 and 147.
            this._wndpicAfterTomorrow = new WndlessPictureBox();
            this._wndpicAfterTomorrow.Image = null;
            this._wndpicAfterTomorrow.SizeMode = PictureBoxSizeMode.CenterImage;
            this._wndpicAfterTomorrow.SetBounds(120, 96, 53, 66, BoundsSpecified.All);
            this._wndpicAfterTomorrowFirst = new WndlessPictureBox();
            this._wndpicAfterTomorrowFirst.Image = null;
            this._wndpicAfterTomorrowFirst.SizeMode = PictureBoxSizeMode.Zoom;
            this._wndpicAfterTomorrowFirst.SetBounds(120, 96, 27, 66, BoundsSpecified.All);
            this._wndpicAfterTomorrowSecond = new WndlessPictureBox();
            this._wndpicAfterTomorrowSecond.Image = null;
            this._wndpicAfterTomorrowSecond.SizeMode = PictureBoxSizeMode.Zoom;
            this._wndpicAfterTomorrowSecond.SetBounds(147, 96, 27, 66, BoundsSpecified.All);

            this._wndlbAfterTomorrow = new WndlessLabel();
            this._wndlbAfterTomorrow.Text = "72小时";
            this._wndlbAfterTomorrow.Anchor = AnchorStyles.Right;
            this._wndlbAfterTomorrow.Font = this._SmallFont;
            this._wndlbAfterTomorrow.ForeColor = Color.Gray;
            this._wndlbAfterTomorrow.SetBounds(168, 116, 67, 18, BoundsSpecified.All);
            this._wndlbAfterTomorrowTemp = new WndlessLabel();
            this._wndlbAfterTomorrowTemp.Text = "";
            this._wndlbAfterTomorrowTemp.Anchor = AnchorStyles.Right;
            this._wndlbAfterTomorrowTemp.Font = this._SmallFont;
            this._wndlbAfterTomorrowTemp.ForeColor = Color.RoyalBlue;
            this._wndlbAfterTomorrowTemp.SetBounds(168, 136, 67, 18, BoundsSpecified.All);
            this._wndlessCtls.Add(this._wndpicAfterTomorrowFirst);
            this._wndlessCtls.Add(this._wndpicAfterTomorrow);
            this._wndlessCtls.Add(this._wndpicAfterTomorrowSecond);
            this._wndlessCtls.Add(this._wndlbAfterTomorrow);
            this._wndlessCtls.Add(this._wndlbAfterTomorrowTemp);
            #endregion

            #region 获取天气信息失败的时候
            // Starts hidden; UpdateCtrls makes it the only weather-area control shown when info is
            // missing.
            this._wndlbToFailed = new WndlessLabel();
            this._wndlbToFailed.Text = "正在获取天气信息...";
            this._wndlbToFailed.Font = this._SmallFont;
            this._wndlbToFailed.ForeColor = Color.Blue;
            this._wndlbToFailed.SetBounds(60, 80, 20, 160, BoundsSpecified.All);
            this._wndlbToFailed.Visible = false;
            this._wndlessCtls.Add(this._wndlbToFailed);
            #endregion
        }

        /// <summary>
        /// 更新天气信息
        /// </summary>
        private void UpdateWeather()
        {
            // Any exception thrown during the update, including one from int.Parse in UpdateCtrls,
            // is caught and ignored, so the controls keep whatever state they had reached.
            try
            {
                // The previous info is disposed before the new one is assigned, so one refresh
                // never leaves two live copies in this field.
                if (this._todayWeather != null)
                {
                    this._todayWeather.Dispose();
                }
                // Only today's info is built with the manager's Date and the extra true argument;
                // the two forecast days use their info alone.
                this._todayWeather = WeatherHelper.GetTodayUIInfo(this.CurrentUser.WeatherReportManager.TodayWeatherInfo, this.CurrentUser.WeatherReportManager.Date, true);

                if (this._tomorrowWeather != null)
                {
                    this._tomorrowWeather.Dispose();
                }
                this._tomorrowWeather = WeatherHelper.GetTomorrowUIInfo(this.CurrentUser.WeatherReportManager.TomorrowWeatherInfo);

                if (this._aftertomorrowWeather != null)
                {
                    this._aftertomorrowWeather.Dispose();
                }
                this._aftertomorrowWeather = WeatherHelper.GetAftertomorrowUIInfo(this.CurrentUser.WeatherReportManager.AftertomorrowWeatherInfo);
                // Today and tomorrow are both required; a missing third day alone does not count
                // as a failure and only switches on the compact layout.
                if (this._todayWeather == null || this._tomorrowWeather == null)
                {
                    this.UpdateCtrls(false, false);
                    return;
                }
                // UpdateCtrls must run before the picture branches below, because it makes every
                // picture box visible and those branches then hide the unused plain box or pair
                // for each day.
                this.UpdateCtrls(true, this._aftertomorrowWeather == null);
                this._wndlbTodayTemp.Text = this._todayWeather.DisplayTemp;
                this._wndlbTodayDesc.Text = this._todayWeather.DisplayDesc;
                // Tracks whether a tooltip was set, so the label's tooltip can be cleared
                // otherwise.
                bool show = false;
                //判断是否需要tooltip
                if (this._wndlbTodayDesc.Text.Length > 1)
                {
                    // A 1 by 1 bitmap only supplies a Graphics object for measuring text; nothing
                    // is drawn on it.
                    using (Bitmap bm = new Bitmap(1, 1))
                    {
                        using (Graphics g = Graphics.FromImage(bm))
                        {
                            // For example, a description that measures 170 pixels in the small
                            // font is wider than the 140-pixel label, so the label shows an
                            // ellipsis and the tooltip carries the full text.
                            if (g.MeasureString(this._wndlbTodayDesc.Text, this._wndlbTodayDesc.Font).Width > this._wndlbTodayDesc.Width)
                            {
                                this._wndlbTodayDesc.ToolTipText = this._wndlbTodayDesc.Text;
                                show = true;
                            }
                        }
                    }
                }
                // Clearing here stops a tooltip from an earlier, longer description from staying
                // on a short one.
                if (!show)
                {
                    this._wndlbTodayDesc.ToolTipText = "";
                }
                this._wndlbTodayWind.Text = this._todayWeather.DisplayWindDirection;
                this._wndlbTodayWindLvl.Text = this._todayWeather.DisplayWindPower;
                // No second image means one picture centred in the 96-pixel block; otherwise the
                // two halves show side by side and the plain box is hidden and emptied.
                if (this._todayWeather.DisplayDescSecondImg == null)
                {
                    this._wndpicTodayFirst.Image = null;
                    this._wndpicTodaySecond.Image = null;

                    this._wndpicTodayFirst.Visible = false;
                    this._wndpicTodaySecond.Visible = false;
                    this._wndpicToday.Image = this._todayWeather.DisplayDescFirstImg;
                    this._wndpicToday.Visible = true;
                }
                else
                {
                    this._wndpicToday.Image = null;
                    this._wndpicToday.Visible = false;
                    this._wndpicTodayFirst.Image = this._todayWeather.DisplayDescFirstImg;
                    this._wndpicTodaySecond.Image = this._todayWeather.DisplayDescSecondImg;
                    this._wndpicTodayFirst.Visible = true;
                    this._wndpicTodaySecond.Visible = true;
                }
                // Same single-or-pair rule as today; the description goes into the tooltip of all
                // three boxes, because this day has no description label.
                if (this._tomorrowWeather != null)
                {
                    if (this._tomorrowWeather.DisplayDescSecondImg == null)
                    {
                        this._wndpicTomorrow.Image = this._tomorrowWeather.DisplayDescFirstImg;
                        this._wndpicTomorrowFirst.Image = null;
                        this._wndpicTomorrowSecond.Image = null;
                        this._wndpicTomorrow.Visible = true;
                        this._wndpicTomorrowFirst.Visible = false;
                        this._wndpicTomorrowSecond.Visible = false;
                    }
                    else
                    {
                        this._wndpicTomorrow.Image = null;
                        this._wndpicTomorrowFirst.Image = this._tomorrowWeather.DisplayDescFirstImg;
                        this._wndpicTomorrowSecond.Image = this._tomorrowWeather.DisplayDescSecondImg;
                        this._wndpicTomorrow.Visible = false;
                        this._wndpicTomorrowFirst.Visible = true;
                        this._wndpicTomorrowSecond.Visible = true;
                    }
                    this._wndlbTomorrowTemp.Text = this._tomorrowWeather.DisplayTemp;
                    this._wndpicTomorrow.ToolTipText = this._tomorrowWeather.DisplayDesc;
                    this._wndpicTomorrowFirst.ToolTipText = this._tomorrowWeather.DisplayDesc;
                    this._wndpicTomorrowSecond.ToolTipText = this._tomorrowWeather.DisplayDesc;
                }
                else
                {
                    this._wndlbTomorrowTemp.Text = "";
                    this._wndpicTomorrow.Image = null;
                    this._wndpicTomorrowFirst.Image = null;
                    this._wndpicTomorrowSecond.Image = null;
                    this._wndpicTomorrow.ToolTipText = "";
                }
                // Same rule for the third day; when its info is null the texts and images are
                // cleared, and UpdateCtrls has already centred the second day's group and hidden
                // this day's captions.
                if (this._aftertomorrowWeather != null)
                {
                    if (this._aftertomorrowWeather.DisplayDescSecondImg == null)
                    {
                        this._wndpicAfterTomorrow.Image = this._aftertomorrowWeather.DisplayDescFirstImg;
                        this._wndpicAfterTomorrowFirst.Image = null;
                        this._wndpicAfterTomorrowSecond.Image = null;
                        this._wndpicAfterTomorrow.Visible = true;
                        this._wndpicAfterTomorrowFirst.Visible = false;
                        this._wndpicAfterTomorrowSecond.Visible = false;
                    }
                    else
                    {
                        this._wndpicAfterTomorrow.Image = null;
                        this._wndpicAfterTomorrowFirst.Image = this._aftertomorrowWeather.DisplayDescFirstImg;
                        this._wndpicAfterTomorrowSecond.Image = this._aftertomorrowWeather.DisplayDescSecondImg;
                        this._wndpicAfterTomorrow.Visible = false;
                        this._wndpicAfterTomorrowFirst.Visible = true;
                        this._wndpicAfterTomorrowSecond.Visible = true;
                    }
                    this._wndlbAfterTomorrowTemp.Text = this._aftertomorrowWeather.DisplayTemp;
                    this._wndpicAfterTomorrow.ToolTipText = this._aftertomorrowWeather.DisplayDesc;
                    this._wndpicAfterTomorrowFirst.ToolTipText = this._aftertomorrowWeather.DisplayDesc;
                    this._wndpicAfterTomorrowSecond.ToolTipText = this._aftertomorrowWeather.DisplayDesc;
                }
                else
                {
                    this._wndlbAfterTomorrowTemp.Text = "";
                    this._wndpicAfterTomorrow.Image = null;
                    this._wndpicAfterTomorrowFirst.Image = null;
                    this._wndpicAfterTomorrowSecond.Image = null;                    
                    this._wndpicAfterTomorrow.ToolTipText = "";
                }
                // The title uses City when WeatherRegion is empty and WeatherRegionCity otherwise,
                // then the date and the weekday, joined by two spaces.
                this.Text = WeatherHelper.GetDisplayCityName(this.CurrentUser.WeatherReportManager.WeatherRegion == string.Empty ? this.CurrentUser.WeatherReportManager.City : this.CurrentUser.WeatherReportManager.WeatherRegionCity)
                    + "  " + WeatherHelper.GetDisplayDate(this.CurrentUser.WeatherReportManager.Date)
                    + "  " + WeatherHelper.GetDisplayWeek(this.CurrentUser.WeatherReportManager.Date);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 获取取天气信息成功&注册地连获取成功的情况下 使用此方法来设置控件的排布数据
        /// </summary>
        /// <param name="bGetWeatherInfoSucess"></param>
        private void UpdateCtrls(bool bGetWeatherInfoSucess, bool bAfterTomorrowInfoEmpty)
        {
            // The setting is a number held as a string; any value above 0 enables the nearby link,
            // and a non-numeric value makes int.Parse throw.
            string result = this.CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_EnableMyLocation;
            bool wx = int.Parse(result) > 0;
            string url = this.CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_MyLocationUrl;
            // The link and its arrow need both the flag and a non-empty URL; failing either hides
            // both.
            if (!wx || string.IsNullOrEmpty(url))
            {
                this._wndllbAround.Visible = false;
                this._wndpicArrow2.Visible = false;
            }
            else
            {
                this._wndllbAround.Visible = true;
                this._wndpicArrow2.Visible = true;
            }
            // One flag drives every weather label and picture, and the status label is given the
            // opposite value.
            this._wndlbTodayDesc.Visible = bGetWeatherInfoSucess;
            this._wndlbTodayTemp.Visible = bGetWeatherInfoSucess;
            this._wndlbTodayWind.Visible = bGetWeatherInfoSucess;
            this._wndlbTodayWindLvl.Visible = bGetWeatherInfoSucess;
            this._wndlbTomorrow.Visible = bGetWeatherInfoSucess;
            this._wndlbTomorrowTemp.Visible = bGetWeatherInfoSucess;
            this._wndlbAfterTomorrow.Visible = bGetWeatherInfoSucess;
            this._wndlbAfterTomorrowTemp.Visible = bGetWeatherInfoSucess;
            this._wndpicToday.Visible = bGetWeatherInfoSucess;
            this._wndpicTodayFirst.Visible = bGetWeatherInfoSucess;
            this._wndpicTodaySecond.Visible = bGetWeatherInfoSucess;
            this._wndpicTomorrow.Visible = bGetWeatherInfoSucess;
            this._wndpicTomorrowFirst.Visible = bGetWeatherInfoSucess;
            this._wndpicTomorrowSecond.Visible = bGetWeatherInfoSucess;
            this._wndpicAfterTomorrow.Visible = bGetWeatherInfoSucess;
            this._wndpicAfterTomorrowFirst.Visible = bGetWeatherInfoSucess;
            this._wndpicAfterTomorrowSecond.Visible = bGetWeatherInfoSucess;            
            this._wndlbToFailed.Visible = !bGetWeatherInfoSucess;
            // On failure the title falls back to a generic caption, since no city or date is
            // available.
            if (!bGetWeatherInfoSucess)
            {
                this.Text = "天气预报";
            }
            if (bGetWeatherInfoSucess)
            {
                // Compact layout shifts the second day's group 60 pixels right to centre it: the
                // plain box goes from x 0 to 60, the halves from 0 and 27 to 60 and 87, and the
                // labels from 48 to 108. The return skips the default reset below.
                if (bAfterTomorrowInfoEmpty)
                {
                    this._wndpicTomorrow.SetBounds(60, 96, 53, 66, BoundsSpecified.All);
                    this._wndpicTomorrowFirst.SetBounds(60, 96, 26, 66, BoundsSpecified.All);
                    this._wndpicTomorrowSecond.SetBounds(87, 96, 26, 66, BoundsSpecified.All);
                    this._wndlbTomorrow.SetBounds(108, 116, 67, 18, BoundsSpecified.All);
                    this._wndlbTomorrowTemp.SetBounds(108, 136, 67, 18, BoundsSpecified.All);
                    this._wndpicTomorrow.UpdateAll();
                    this._wndlbTomorrowTemp.UpdateAll();
                    this._wndlbAfterTomorrow.Visible = false;
                    this._wndlbAfterTomorrowTemp.Visible = false;
                    return;
                }
            }
            // Restores the default positions, so a later update that has all three days undoes an
            // earlier compact layout. This also runs on failure, when the group is hidden anyway.
            this._wndpicTomorrow.SetBounds(0, 96, 53, 66, BoundsSpecified.All);
            this._wndlbTomorrow.SetBounds(48, 116, 67, 18, BoundsSpecified.All);
            this._wndlbTomorrow.UpdateAll();
            this._wndlbTomorrowTemp.SetBounds(48, 136, 67, 18, BoundsSpecified.All);
            this._wndpicTomorrowFirst.SetBounds(0, 96, 26, 66, BoundsSpecified.All);
            this._wndpicTomorrowSecond.SetBounds(27, 96, 26, 66, BoundsSpecified.All);
            this._wndlbTomorrowTemp.UpdateAll();
        }

        public event EventHandler OnAroundClick;

        /// <summary>
        /// Opens the options page with the key PsExtend; HandEventSafely wraps the call for error
        /// handling.
        /// </summary>
        private void OnWndllbSettingClick(object Sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(this._frameworkWin, delegate()
            {
                this._frameworkWin.ShowOptions("PsExtend");
            });
        }

        /// <summary>
        /// The URL is read again at click time, so a changed setting applies without rebuilding the
        /// dialog.
        /// </summary>
        private void OnWndllbAroundClick(object Sender, EventArgs e)
        {
            string url = this.CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_MyLocationUrl;

            DialogResult ShowResult = this._frameworkWin.UnifiedMessageBox.Show(this, "周边查询服务的部分功能需要付费后方可使用。",
                null, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1);
            // Only OK opens the URL, passing the user's credentials; Cancel or closing the box
            // does nothing.
            if (ShowResult == DialogResult.OK)
                ShellHelper.StartUrl(url, this.CurrentUser.Credentials);
        }

        /// <summary>
        /// Called from the manager's event; Invalidate makes the form repaint after the controls
        /// change.
        /// </summary>
        private void OnUpdateWeatherReport(object Sender, EventArgs e)
        {
            this.UpdateWeather();
            this.Invalidate();
        }

        /// <summary>
        /// Uses panel1.Bounds, which is in form coordinates: the panel sits at (0, 1) and is 240 by
        /// 190, so the band spans y 164 to 191 and the separator sits at y 97, one pixel lower than
        /// the same drawing in panel1_Paint.
        /// </summary>
        private void WeatherReportForm_Paint(object sender, PaintEventArgs e)
        {
            Rectangle rcClient = this.panel1.Bounds;
            int bottom = rcClient.Bottom - 27;
            Rectangle rcBack = new Rectangle(rcClient.Left, bottom, rcClient.Width, 27);
            using (Brush backGroundBrush = new SolidBrush(Color.FromArgb(223, 238, 243))) 
            {
                e.Graphics.FillRectangle(backGroundBrush, rcBack);
            }
            using (Pen p = new Pen(Color.LightGray))
            {
                e.Graphics.DrawLine(p, rcClient.Left + 4, rcClient.Top + 96, rcClient.Right - 4, rcClient.Top + 96);
            }
        }

        /// <summary>
        /// 显示
        /// </summary>
        public void DisplayWithActive()
        {
            // Content is refreshed before the size and position are worked out, so the dialog
            // never appears with stale text.
            this.UpdateWeather();
            int left = this._frameworkWin.MainWindow.Bounds.Right;
            int top = this._frameworkWin.MainWindow.Bounds.Top;

            Rectangle rcScreen = Screen.PrimaryScreen.Bounds;

            // The size is the panel's 240 by 190 plus the dialog's borders and title bar.
            int width = this._leftBorderWidth + this._rightBorderWidth + 240;
            int height = this.TitleHeight + this._bottomBorderHeight + 190;

            // Example: with the main window's right edge at 1900, a screen edge at 1920 and a
            // width of 250, 2150 overflows, so the dialog moves to the main window's left side
            // instead.
            if (left + width > rcScreen.Right)
            {
                left = this._frameworkWin.MainWindow.Bounds.Left - width;
            }
            if (top + height > rcScreen.Bottom)
            {
                top = this._frameworkWin.MainWindow.Bounds.Bottom - height;
            }

            // After the flip, the result is still clamped to the screen on each axis, so a main
            // window close to both edges cannot push the dialog off-screen.
            if (left < rcScreen.Left)
            {
                left = rcScreen.Left;
            }
            else if (left + width > rcScreen.Right)
            {
                left = rcScreen.Right - width;
            }

            if (top < rcScreen.Top)
            {
                top = rcScreen.Top;
            }
            else if (top + height > rcScreen.Bottom)
            {
                top = rcScreen.Bottom - height;
            }

            this.DisplayLocation = new Point(left, top);
            this.Location = new Point(left, top);
            // While the boss key hides windows, the position is still stored but the dialog is not
            // shown.
            if (BossKey.Hidden)
                return;
            // An already visible dialog is only brought forward and activated rather than shown a
            // second time.
            if (this.Visible)
            {
                BringToFront();
                Activate();
                return;
            }
            // Shown with the main window as owner.
            this.Show(this._frameworkWin.MainWindow);
            BringToFront();
            Activate();
        }
        /// <summary>
        /// Does nothing while the boss key hides windows; otherwise it first matches Opacity to the
        /// theme, then shows the window either activated or without taking focus.
        /// </summary>
        protected void ShowWindow(bool active)
        {
            if (BossKey.Hidden)
                return;
            if (ThemeManager.UsedOpacity != this.Opacity)
            {
                this.Opacity = ThemeManager.UsedOpacity;
            }
            if (active)
            {
                NativeMethods.ShowWindow(Handle, (int)NativeMethods.WindowShowStyle.Show);
            }
            else
            {
                NativeMethods.ShowWindow(Handle, (int)NativeMethods.WindowShowStyle.ShowNormalNoActivate);
            }
        }
        /// <summary>
        /// 重绘
        /// </summary>
        private void panel1_Paint(object sender, PaintEventArgs e)
        {
            // In panel coordinates the bottom is 190, so the band spans y 163 to 190 behind the
            // footer links at y 172, and the separator at y 96 divides today's 96-pixel block from
            // the forecast row that starts there.
            Rectangle rcClient = this.panel1.ClientRectangle;
            int bottom = rcClient.Bottom - 27;
            Rectangle rcBack = new Rectangle(rcClient.Left, bottom, rcClient.Width, 27);
            using (Brush backGroundBrush = new SolidBrush(Color.FromArgb(223, 238, 243)))
            {
                e.Graphics.FillRectangle(backGroundBrush, rcBack);
            }
            using (Pen p = new Pen(Color.LightGray))
            {
                e.Graphics.DrawLine(p, rcClient.Left + 4, rcClient.Top + 96, rcClient.Right - 4, rcClient.Top + 96);
            }
        }
        /// <summary>
        /// 释放资源
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only when disposing is true; the fonts, image
            // and cached info below are released on every call.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            this._LargeFont.Dispose();
            this._SmallFont.Dispose();
            // Empties the windowless collection so that it no longer refers to these controls.
            this._wndlessCtls.Clear();
            if (this._imgArrow != null)
            {
                this._imgArrow.Dispose();
            }
            if (this._todayWeather != null)
            {
                this._todayWeather.Dispose();
            }
            if (this._tomorrowWeather != null)
            {
                this._tomorrowWeather.Dispose();
            }
            if (this._aftertomorrowWeather != null)
            {
                this._aftertomorrowWeather.Dispose();
            }
            // Removes the handler added in the constructor; this goes through CurrentUser, so the
            // account manager must still have a current user here.
            this.CurrentUser.WeatherReportManager.UpdateWeatherReport -= this.OnUpdateWeatherReport;
            base.Dispose(disposing);
        }
        #endregion

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// Designer container, disposed in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The 240 by 190 drawing surface for all the windowless controls and for panel1_Paint.
        /// </summary>
        private Panel panel1;
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            //  
            // panel1  
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Location = new System.Drawing.Point(0, 1);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(240, 190);
            this.panel1.TabIndex = 0;
            this.panel1.Paint += new System.Windows.Forms.PaintEventHandler(this.panel1_Paint);
            // 
            // WeatherReportForm  
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.BaseHeight = 432;
            this.BaseWidth = 285;
            this.ClientSize = new System.Drawing.Size(285, 432);
            this.Controls.Add(this.panel1);
            this.DisplayLocation = new System.Drawing.Point(15, 15);
            this.DisplaySize = new System.Drawing.Size(285, 432);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MinimizeBox = false;
            this.Name = "WeatherReportForm";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 47);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.Text = "WeatherReportForm";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.WeatherReportForm_Paint);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
