/*
 * Builds an options page where the user picks a UI theme, a conversation-window background and
 * which main-window parts to hide. It also holds hue, saturation and lightness sliders, preset
 * color buttons, and an opacity slider with a text box. UpdateData(true) copies the chosen theme,
 * background and hide flags into the current user's configuration and applies them, and
 * UpdateData(false) loads them back into the controls. Color and opacity changes are written to
 * the configuration and applied to the open windows at once, without waiting for UpdateData. Two
 * flags, m_bIsLockedEvent and IgnoreTextChange, let code set slider values and text without them
 * being handled as user edits. Four track-line bitmaps are rebuilt whenever the base color or a
 * slider changes, and they are released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using Zenmevio.Client.Pc.BizControls;
using WelreTia;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Pc.Properties;
using System.Drawing.Drawing2D;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.Controls;
using System.Text.RegularExpressions;

namespace Zenmevio.Client.Pc.Options
{
    /// <summary>
    /// UpdateData is the override through which values move between the controls and the user's
    /// configuration, in either direction. Modified is set by control events and cleared by every
    /// UpdateData call that returns true.
    /// </summary>
    public class SsThemeControl : OptionsControlBase
    {
        /// <summary>
        /// the framework instance
        /// </summary>
        IFrameworkWindow _iFrameworkWnd;

        /// <summary>
        /// Set to true while code assigns several slider values in a row, so that ChangeColor()
        /// returns early. The intermediate values are then not written to ColorSetting or to the
        /// main form. The slider ValueChanged handlers still rebuild their bitmaps while it is set.
        /// </summary>
        private bool m_bIsLockedEvent;

        /// <summary>
        /// The base color that the preset buttons measure against and that the track-line images
        /// are tinted from. It starts as White, and ResetChangeColorCtrl replaces it with the
        /// style's default color when XImFormStyle reports one.
        /// </summary>
        private Color m_defaultColor = System.Drawing.Color.White;
        /// <summary>
        /// The setter also shows the color on btnDefaultColor, but only when that button exists.
        /// </summary>
        public Color DefaultColor
        {
            set
            {
                m_defaultColor = value;
                if (btnDefaultColor != null)
                {
                    btnDefaultColor.ShowColor = this.m_defaultColor;
                }
            }
            get { return this.m_defaultColor; }
        }

        /// <summary>
        /// Window opacity from 0 to 1, where 1 is fully opaque. The text box shows the opposite,
        /// transparency as a whole percent.
        /// </summary>
        private double m_dSaveOpacity = 1.0;
        public double SaveOpacity
        {
            set
            {
                m_dSaveOpacity = value;

                // The slider stores transparency on a 0..255 scale. For example, opacity 0.67
                // gives (int)(0.33 * 255) = 84. The track bar's Maximum of 204 is 80%
                // transparency, so the opacity it can show goes no lower than 0.2.
                trackBarTrans.Value = (int)((1 - this.m_dSaveOpacity) * 255);
                // The opacity is read back from the integer slider value, so it carries the
                // rounding of the cast: 84 gives 171/255, about 0.6706.
                double dNew = ((double)(255 - trackBarTrans.Value)) / 255;

                // Empty text leaves the current value at 0. Otherwise the typed transparency
                // percent is turned back into an opacity percent, so "33" becomes 67.
                double dCurTransValue = 0;
                if (this.textOpacity.Text.Length > 0)
                {
                    dCurTransValue = 100 - int.Parse(this.textOpacity.Text);
                }

                // The box is rewritten only when it is more than one point away from the slider.
                // Typing "33" gives 67 against 67.06, so the user's text stays as typed. This
                // setter is also called from textOpacity_TextChanged, so this check is what keeps
                // typed values from being overwritten by rounding.
                if (Math.Abs(dCurTransValue - (dNew * 100)) > 1)
                {
                    // Keeps the assignment below from re-entering textOpacity_TextChanged.
                    IgnoreTextChange = true;
                    if (dNew == 1)
                    {
                        // Full opacity is shown as an empty box rather than "0".
                        this.textOpacity.Text = "";
                    }
                    else
                    {
                        this.textOpacity.Text = ((int)((1 - dNew) * 100)).ToString();
                    }
                    // Puts the caret after the last character.
                    this.textOpacity.SelectionStart = this.textOpacity.Text.Length;

                    IgnoreTextChange = false;
                }
            }
        }

        /// <summary>
        /// Holds the color as "hue,saturation,lightness". Saturation and lightness are fractions of
        /// the slider values, in the same shape that ChangeColor() writes.
        /// </summary>
        private string m_strSavedHSL = "0,1,0";

        /// <summary>
        /// Saturation and lightness are scaled by 100 into slider units. For example, "30,1.5,0.1"
        /// sets hue 30, saturation 150 and lightness 10. Any string that does not split into
        /// exactly three parts resets the sliders to 0/100/0. That includes the comma-free value
        /// that UpdateData stores when the theme changes.
        /// </summary>
        public string SavedHSL
        {
            set
            {
                m_strSavedHSL = value;

                string[] aHSL = m_strSavedHSL.Split(new char[] { ',' });
                if (aHSL.Length == 3 && trackBarHue != null)
                {
                    // Locked so that the three separate assignments do not each push a color to
                    // the main form.
                    m_bIsLockedEvent = true;
                    trackBarHue.Value = (int)Convert.ToDouble(aHSL[0]);
                    trackBarSat.Value = (int)(Convert.ToDouble(aHSL[1]) * 100);
                    trackBarLam.Value = (int)(Convert.ToDouble(aHSL[2]) * 100);
                    m_bIsLockedEvent = false;
                }
                else
                {
                    m_bIsLockedEvent = true;
                    trackBarHue.Value = 0;
                    trackBarSat.Value = 100;
                    trackBarLam.Value = 0;       
                    m_bIsLockedEvent = false;
                }
            }
        }

        /// <summary>
        /// Read again from the framework's AccountManager on every access, so it always refers to
        /// whoever is the current user at that moment.
        /// </summary>
        private User _user
        {
            get
            {
                return _iFrameworkWnd.AccountManager.CurrentUser;
            }
        }

        /// <summary>
        /// -999 means no slider position is waiting. Otherwise it holds the last position dragged
        /// while the opacity timer was running, and transmode_timer_Tick applies it.
        /// </summary>
        int notUsedTransPos = -999;

        /// <summary>
        /// This control owns these bitmaps. Each one is disposed before it is replaced and again in
        /// Dispose. The hue, saturation and lightness images are one pixel high and as wide as
        /// their track bars.
        /// </summary>
        System.Drawing.Image m_bitmap_hue;
        System.Drawing.Image m_bitmap_sat;
        System.Drawing.Image m_bitmap_lum;
        System.Drawing.Image m_bitmap_trans;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pbPreview;
        private XImageListButton dlThemes;
        private System.Windows.Forms.GroupBox groupBox1;
        private ResourceListControl backgroundImageResListCtl;
        private System.Windows.Forms.CheckBox cbUpdateBackgroundForAll;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox cbHiddenMsgType;
        private System.Windows.Forms.CheckBox cbHiddenBanner;
        private System.Windows.Forms.CheckBox cbHiddenTab;
        private System.Windows.Forms.GroupBox groupBox3;
        private ChangeColorTrackBar trackBarTrans;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label Label_ChangeColor;
        private ChangeColorTrackBar trackBarLam;
        private ChangeColorTrackBar trackBarSat;
        private ChangeColorTrackBar trackBarHue;
        private ChangeColorButton btnBladeColor;
        private ChangeColorButton btnBlackColor;
        private ChangeColorButton btnVioletColor;
        private ChangeColorButton btnGreenColor;
        private ChangeColorButton btnOrangeColor;
        private ChangeColorButton btnPinkColor;
        private ChangeColorButton btnRedColor;
        private ChangeColorButton btnBlueColor;
        private ChangeColorButton btnDefaultColor;
        private System.Windows.Forms.Timer transmode_timer;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private XTextBox textOpacity;


        /// <summary>
        /// The order matters here. InitializeComponent creates the controls and fills the
        /// background list, and InitThemeList then reads the current user's skin name, so frmWnd
        /// must already have a current user. The event subscriptions come after the initial theme
        /// selection, so any SelectedChanged that selection raises reaches no handler and does not
        /// mark the page as modified.
        /// </summary>
        public SsThemeControl(IFrameworkWindow frmWnd)
        {
            this._iFrameworkWnd = frmWnd;

            InitializeComponent();

            this.LoadResource();

            this.InitThemeList();
            this.handleUIEvent();

            this.dlThemes.LeftArrowImage = ZenmevioResources.GetImage("Images.theme_back_up.png");
            this.dlThemes.RightArrowImage = ZenmevioResources.GetImage("Images.theme_next_up.png");

            // A second SelectedChanged handler, separate from uiData_Changed, that refreshes the
            // preview and the enabled state of the hide checkboxes.
            dlThemes.SelectedChanged += new EventHandler(dlThemes_SelectedIndexChanged);
        }

        /// <summary>
        /// ThemeManager.Themes maps an item key to a theme name. The selected theme decides whether
        /// the tab and banner hide options can be used. The method reads the selected item, so
        /// SelectedIndex must point at an existing item.
        /// </summary>
        private void EnableControl()
        {
            cbHiddenTab.Enabled = ThemeManagerTemp.CanHideChanel(ThemeManager.Themes[dlThemes.Items[dlThemes.SelectedIndex].Key]);
            cbHiddenBanner.Enabled = ThemeManagerTemp.CanHideAdv(ThemeManager.Themes[dlThemes.Items[dlThemes.SelectedIndex].Key]);

        }

        /// <summary>
        /// if the UI data is changed, mark the Modified flag to be true.
        /// </summary>
        private void handleUIEvent()
        {
            // Each of these subscriptions only sets Modified. The actual values are read later, in
            // UpdateData(true).
            this.cbUpdateBackgroundForAll.CheckedChanged += new EventHandler(uiData_Changed);
            this.cbHiddenBanner.CheckedChanged += new EventHandler(uiData_Changed);
            this.cbHiddenMsgType.CheckedChanged += new EventHandler(uiData_Changed);
            this.cbHiddenTab.CheckedChanged += new EventHandler(uiData_Changed);
            this.dlThemes.SelectedChanged += new EventHandler(uiData_Changed);
            this.backgroundImageResListCtl.SelectedChanged += new ResourceListControl.SelectChangedEventHandler(uiData_Changed);
        }

        private void uiData_Changed(object sender, EventArgs e)
        {
            // UpdateData clears the flag again after it copies data in either direction.
            UiErrorHelper.HandEventSafely(_iFrameworkWnd, delegate { this.Modified = true; });
        }

        /// <summary>
        /// to load the background image resource.
        /// </summary>
        private void LoadBackgroundImageResource()
        {
            // Called from InitializeComponent, so the list is filled before the constructor goes
            // on. Each entry gets an image from Resources, a path made of this prefix plus the
            // file name, and two text values. The last entry passes null for the path.
            string pathBase = "Zenmevio.Client.Pc.Resources.ConversationBackGround.ResourceImage.";
            ResourceInfo resInfo = null;

            resInfo = new ResourceInfo(Resources.cool, pathBase + "cool.jpg", "cool", "cool");
            backgroundImageResListCtl.AddResourceInfo(resInfo);

            resInfo = new ResourceInfo(Resources.前进, pathBase + "前进.jpg", "前  进", "前进");
            backgroundImageResListCtl.AddResourceInfo(resInfo);

            resInfo = new ResourceInfo(Resources.动感, pathBase + "动感.jpg", "动  感", "动感");
            backgroundImageResListCtl.AddResourceInfo(resInfo);

            resInfo = new ResourceInfo(Resources.奥运, pathBase + "奥运.jpg", "奥  运", "奥运");
            backgroundImageResListCtl.AddResourceInfo(resInfo);

            resInfo = new ResourceInfo(Resources.洒脱, pathBase + "洒脱.jpg", "洒  脱", "洒脱");
            backgroundImageResListCtl.AddResourceInfo(resInfo);

            resInfo = new ResourceInfo(Resources.甜蜜, pathBase + "甜蜜.jpg", "甜  蜜", "甜蜜");
            backgroundImageResListCtl.AddResourceInfo(resInfo);

            resInfo = new ResourceInfo(Resources.祥云, pathBase + "祥云.jpg", "祥  云", "祥云");
            backgroundImageResListCtl.AddResourceInfo(resInfo);

            resInfo = new ResourceInfo(Resources.移动, pathBase + "移动.jpg", "移  动", "移动");
            backgroundImageResListCtl.AddResourceInfo(resInfo);

            resInfo = new ResourceInfo(Resources.童话, pathBase + "童话.jpg", "童  话", "童话");
            backgroundImageResListCtl.AddResourceInfo(resInfo);

            resInfo = new ResourceInfo(Resources.自然, pathBase + "自然.jpg", "自  然", "自然");
            backgroundImageResListCtl.AddResourceInfo(resInfo);

            resInfo = new ResourceInfo(Resources.飘逸, pathBase + "飘逸.jpg", "飘  逸", "飘逸");
            backgroundImageResListCtl.AddResourceInfo(resInfo);

            resInfo = new ResourceInfo(Resources.默认, null, "默  认", "默认");
            backgroundImageResListCtl.AddResourceInfo(resInfo);
        }

        private void LoadResource()
        {
        }

        /// <summary>
        /// init the theme list
        /// </summary>
        private void InitThemeList()
        {
            // Stays -1 unless a theme matching the user's saved skin name is found.
            int index = -1;

            int i = 0;
            // Adds one item for each entry in ThemeManager.Themes. So the item count equals
            // Themes.Count, which UpdateData(false) relies on when it checks the index.
            foreach (KeyValuePair<string, string> entry in ThemeManager.Themes)
            {
                string value = entry.Value;
                XImageListButton.ImageItem item = new XImageListButton.ImageItem();
                item.Key = entry.Key;
                item.Image = ThemeManager.GetButtonImage(value);
                // The theme whose name is exactly "default" (case-sensitive) is moved to the
                // front, and the rest keep the dictionary's order.
                if (entry.Value == "default")
                {
                    dlThemes.Items.Insert(0, item);
                }
                else
                {
                    dlThemes.Items.Add(item);
                }
            }

            // Finds the first item whose theme name matches the saved skin name, ignoring case.
            for (i = 0; i < dlThemes.Items.Count; i++)
            {
                // data stored in config file...

                string currentSetSkinName = _user.Configuration.UserSetting.SkinSetting.CurrentSkinName.Value.ToLower();

                if (ThemeManager.Themes[dlThemes.Items[i].Key].ToLower() == currentSetSkinName.ToLower())
                {
                    index = i;
                    break;
                }
            }

            // With no match, the first item is chosen, which is the "default" theme when one
            // exists.
            if (index == -1)
            {
                index = 0;
            }

            dlThemes.SelectedIndex = index;
            // Init runs after SelectedIndex is set, so the list starts with the chosen item
            // selected.
            dlThemes.Init();

            // Shows the preview directly, because the SelectedChanged handlers are not attached
            // yet.
            this.pbPreview.Image = ThemeManager.GetPreviewImage(ThemeManager.Themes[dlThemes.Items[index].Key]);
        }

        /// <summary>
        /// Shows the newly selected theme's preview and re-checks which hide options that theme
        /// allows.
        /// </summary>
        private void dlThemes_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.pbPreview.Image = ThemeManager.GetPreviewImage(ThemeManager.Themes[dlThemes.Items[dlThemes.SelectedIndex].Key]);
            this.EnableControl();
        }

        /// <summary>
        /// Runs on Load, after the constructor has selected a theme, so EnableControl has a valid
        /// index. The color controls are then loaded from the user's saved color and opacity.
        /// </summary>
        private void SsThemeControl_Load(object sender, EventArgs e)
        {
            EnableControl();
            ResetChangeColorCtrl();
        }


        /// <summary>
        /// The function to dertermine if the user input item is valid.
        /// </summary>
        /// <returns>return true if valid, otherwise return false.</returns>
        public override bool CheckUserInput()
        {
            // There is nothing to validate, so UpdateData(true) never stops at this check.
            return true;
        }

        /// <summary>
        /// Update the user input data to ProposeValue in property config,
        /// or update UI control by the ProposeValue in property config
        /// </summary>
        /// <param name="update"></param>
        /// <returns></returns>
        public override bool UpdateData(bool update)
        {
            // Commit direction. The theme is applied only when it changed. The background and hide
            // flags are written and applied on every commit.
            if (update)  // ui set value to config...
            {
                if (!this.CheckUserInput())
                {
                    return false;
                }

                // The name of the theme that is currently selected in the list.
                string themeName = ThemeManager.Themes[dlThemes.Items[dlThemes.SelectedIndex].Key];

                // Nothing theme-related is done when the selection matches ThemeManager.ThemeName.
                if (themeName != ThemeManager.ThemeName)
                {
                    // A theme switch resets opacity to 1 in the user setting, in ThemeManager and
                    // on the main window before the new theme is applied.
                    _user.Configuration.UserSetting.OpacitySetting = 1;
                    ThemeManager.UsedOpacity = 1;

                    _iFrameworkWnd.MainWindow.Opacity = 1;
                    foreach (Form fm in Application.OpenForms)
                    {
                        try
                        {
                            // A form whose Tag is "TAG_UNOPACITY" keeps its opacity. A Tag that is
                            // not a string makes this cast throw, and the catch then moves on to
                            // the next form.
                            if ((string)(fm.Tag) != "TAG_UNOPACITY")
                            {
                                fm.Opacity = ThemeManager.UsedOpacity;
                            }
                        }
                        catch
                        {
                            continue;
                        }
                    }
                    _user.Configuration.UserSetting.SkinSetting.CurrentSkinName.ProposedValue = themeName;
                    // This value contains no commas. So the SavedHSL assignment in
                    // ResetChangeColorCtrl, a few lines below, resets the sliders to 0/100/0.
                    _user.Configuration.UserSetting.ColorSetting = "默认颜色";
                    ThemeManagerTemp.ApplyTheme(themeName);
                    // Runs after ApplyTheme. It re-reads the style's default color and the
                    // settings written above, and redraws the color tracks.
                    ResetChangeColorCtrl();
                }

                // The selected background is saved and passed on together with the "update all
                // windows" checkbox.
                string backgroundImage = this.backgroundImageResListCtl.GetSelectedResource();
                _user.Configuration.UserSetting.ConversationSetting.ConversationBackgroundImage = backgroundImage;
                _iFrameworkWnd.ConversationManager.ChangeAllConversationWindowBackground
                                    (backgroundImage, this.cbUpdateBackgroundForAll.Checked);

                _user.Configuration.UserSetting.HiddenBanner = this.cbHiddenBanner.Checked;
                _user.Configuration.UserSetting.HiddenMsgType = this.cbHiddenMsgType.Checked;
                _user.Configuration.UserSetting.HiddenTab = this.cbHiddenTab.Checked;

                // Applies the hide flags in the same call that commits them.
                ThemeManagerTemp.HideChanelAndAdvertisement(this.cbHiddenTab.Checked, this.cbHiddenBanner.Checked);
            }
            else // config value to ui..
            {
                // Load direction. An out-of-range index is reset to the first item.
                if (this.dlThemes.SelectedIndex >= ThemeManager.Themes.Count || this.dlThemes.SelectedIndex < 0)
                {
                    this.dlThemes.SelectedIndex = 0;
                }

                this.pbPreview.Image = ThemeManager.GetPreviewImage(ThemeManager.Themes[dlThemes.Items[dlThemes.SelectedIndex].Key]);

                this.backgroundImageResListCtl.SetSelectedRes
                               (_user.Configuration.UserSetting.ConversationSetting.ConversationBackgroundImage);
                this.backgroundImageResListCtl.TurnPage(0);

                 // Setting these checkboxes raises CheckedChanged, which sets Modified. The reset
                 // at the end of the method clears it, so loading alone does not count as an edit.
                 this.cbHiddenBanner.Checked = _user.Configuration.UserSetting.HiddenBanner;
                 this.cbHiddenMsgType.Checked= _user.Configuration.UserSetting.HiddenMsgType;
                 this.cbHiddenTab.Checked = _user.Configuration.UserSetting.HiddenTab;
            }

            // Both directions end with the page unmodified.
            this.Modified = false; // reset the modified flag to be false...
            return true;
        }

        private void groupBox1_Enter(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// True while code writes textOpacity.Text, so that textOpacity_TextChanged ignores those
        /// writes.
        /// </summary>
        private bool IgnoreTextChange
        {
            get { return b_ignore_textchange; }
            set { b_ignore_textchange = value; }
        }

        /// <summary>
        /// 文本框停止输入后立即调整透明度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textOpacity_TextChanged(object sender, EventArgs e)
        {
            // Leaves at once for writes made by this class itself.
            if (IgnoreTextChange)
                return;

            // Any exception in the body is caught, and the settings already written stay as they
            // are.
            try
            {
                // Each character is tested on its own against a one-digit pattern, and only digits
                // are kept. For example, "3a7x9" becomes "379".
                string strRegular = @"[0-9]";
                StringBuilder strBuilder = new StringBuilder();


                string typed = ((Control)sender).Text;

                for (int i = 0; i < typed.Length; i++)
                {
                    try
                    {
                        string s = string.Format("{0}", typed[i]);
                        Match mc = System.Text.RegularExpressions.Regex.Match(s, strRegular);
                        if (mc.Success)
                        {
                            strBuilder.Append(typed[i]);
                        }
                    }
                    catch (Exception)
                    {
                        // If the regex call throws, Char.IsDigit decides instead.
                        if (System.Char.IsDigit(typed[i]))
                        {
                            strBuilder.Append(typed[i]);
                        }
                    }
                }

                string strD = strBuilder.ToString();

                // Only the first two digits are kept, so the transparency entered is at most 99.
                // In the example, "379" becomes "37".
                if (strD.Length > 2)
                {

                    strD = strD.Substring(0, 2);
                }
                // The cleaned text is written back under the ignore flag, so this handler does not
                // run a second time.
                IgnoreTextChange = true;
                ((Control)sender).Text = strD;
                IgnoreTextChange = false;

                // The caret is moved only when the sender's direct base type is named TextBox.
                string TypeName = sender.GetType().BaseType.Name;
                if (TypeName == "TextBox")
                {
                    ((TextBox)sender).SelectionStart = strBuilder.Length;
                }

                // Empty text means fully opaque. "37" gives 1 - 0.37, about 0.63.
                double dNew = 1.0;
                if (((Control)sender).Text != "")
                {
                    dNew = 1.0f - (int.Parse(((Control)sender).Text) / 100.0f);
                }

                // Moves the slider to match. Because of the one-point tolerance in SaveOpacity,
                // the text just typed is left as it is.
                this.SaveOpacity = dNew;

                int subValue = trackBarTrans.Value;
                double eparentForm = this.ParentForm.Opacity;

                // The opacity is stored in the user setting and in ThemeManager, and set on every
                // open form. A form that throws is skipped.
                _user.Configuration.UserSetting.OpacitySetting = dNew;
                ThemeManager.UsedOpacity = _user.Configuration.UserSetting.OpacitySetting;
                foreach (Form fm in Application.OpenForms)
                {
                    try
                    {
                        fm.Opacity = dNew;
                    }
                    catch
                    {

                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reloads the color controls from the style's default color and the user's ColorSetting
        /// and OpacitySetting, then redraws the four track images. The order matters: DefaultColor
        /// and the slider values must be in place first. The hue strip depends only on the default
        /// color, and the saturation strip on that color rotated by the hue slider. The
        /// transparency strip uses the color produced by all three sliders, and the lightness strip
        /// is always gray to white.
        /// </summary>
        private void ResetChangeColorCtrl()
        {
            Color color = Color.DarkBlue;
            // If no default color is reported, the previous DefaultColor stays.
            if (XImFormStyle.Instance.GetDefaultColor(ref color))
            {
                this.DefaultColor = color;
            }

            this.SavedHSL = _user.Configuration.UserSetting.ColorSetting;
            this.SaveOpacity = _user.Configuration.UserSetting.OpacitySetting;

            if (this.m_bitmap_hue != null)
            {
                this.m_bitmap_hue.Dispose();
                m_bitmap_hue = null;
            }
            // One pixel high and as wide as the hue track.
            m_bitmap_hue = new System.Drawing.Bitmap(trackBarHue.Width, 1);
            this.CreateHueImage(this.DefaultColor, ref m_bitmap_hue);
            this.trackBarHue.TrackLineImage = m_bitmap_hue;

            if (this.m_bitmap_sat != null)
            {
                this.m_bitmap_sat.Dispose();
                m_bitmap_sat = null;
            }
            m_bitmap_sat = new System.Drawing.Bitmap(trackBarSat.Width, 1);
            Color defaultColor = this.DefaultColor;
            Color hueColor = this.GetHueColor(defaultColor, this.trackBarHue.Value);
            this.CreateSatImage(hueColor, ref m_bitmap_sat);
            this.trackBarSat.TrackLineImage = m_bitmap_sat;

            if (this.m_bitmap_trans != null)
            {
                this.m_bitmap_trans.Dispose();
                m_bitmap_trans = null;
            }
            // A fixed size, 220 by 6, unlike the other three images.
            m_bitmap_trans = new System.Drawing.Bitmap(220, 6);
            Color destColor;
            destColor = this.GetColor(defaultColor);
            this.CreateTransImage(destColor, ref m_bitmap_trans);
            this.trackBarTrans.TrackLineImage = m_bitmap_trans;

            if (this.m_bitmap_lum != null)
            {
                this.m_bitmap_lum.Dispose();
                m_bitmap_lum = null;
            }
            m_bitmap_lum = new System.Drawing.Bitmap(trackBarLam.Width, 1);
            this.CreateLumImage(ref m_bitmap_lum);
            this.trackBarLam.TrackLineImage = m_bitmap_lum;
        }

        /// <summary>
        /// Used by the preset buttons. The hue always comes from the computed difference between
        /// srcColor and tagColor. A satDefault in 0..200 or a lumDefault in -15..15 overrides the
        /// computed value; the callers pass -999 to take the computed one. The sliders are set
        /// while locked, and the color is then written once.
        /// </summary>
        void ChangeColor(Color srcColor, Color tagColor, int satDefault, int lumDefault)
        {
            float HueValue = -9999;
            float SatValue = -9999;
            float LumValue = -9999;

            this.m_bIsLockedEvent = true;
            // The -9999 starting values are all overwritten here.
            this.GetChangeColorHSL(srcColor, tagColor, ref HueValue, ref SatValue, ref LumValue);
            this.trackBarHue.Value = (int)HueValue;
            if (satDefault >= 0 && satDefault <= 200)
            {
                this.trackBarSat.Value = satDefault;
            }
            else
            {
                this.trackBarSat.Value = (int)SatValue;
            }
            if (lumDefault >= -15 && lumDefault <= 15)
            {
                this.trackBarLam.Value = lumDefault;
            }
            else
            {
                this.trackBarLam.Value = (int)LumValue;
            }
            this.m_bIsLockedEvent = false;

            this.ChangeColor();
        }

        /// <summary>
        /// Writes the sliders' current color to the user's ColorSetting and to the main form's
        /// SkinColor. It does nothing while the lock is set.
        /// </summary>
        private void ChangeColor()
        {
            if (this.m_bIsLockedEvent == true)
            {
                return;
            }

            float fHSL = 0;
            float sHSL = 0;
            float lHSL = 0;

            fHSL = (float)this.trackBarHue.Value;
            sHSL = (float)this.trackBarSat.Value / 100f;
            lHSL = (float)this.trackBarLam.Value / 100f;

            string newColor = "";
            // Hue is kept in degrees, and saturation and lightness are divided by 100 and
            // formatted with two decimals. For example, sliders 30, 150 and -4 give
            // "30.00,1.50,-0.04". SavedHSL parses this back.
            newColor = string.Format("{0:F},{1:F},{2:F}", fHSL, sHSL, lHSL);
            this._user.Configuration.UserSetting.ColorSetting = newColor;
            ((MainForm)_iFrameworkWnd.MainWindow).SkinColor = newColor;
        }

        private void ChangeTrans()
        {
        }

        /// <summary>
        /// Works out slider values that move srcColor toward tagColor. The hue and lightness values
        /// come from the difference between the two colors, and the saturation comes from tagColor
        /// alone.
        /// </summary>
        private void GetChangeColorHSL(Color srcColor, Color tagColor, ref float hue, ref float sat, ref float lum)
        {
            HsvColor srcHSV = HsvColor.FromColor(srcColor);
            HsvColor tagHSV = HsvColor.FromColor(tagColor);
            RGB rgb = new RGB(tagColor);
            HSL hsl = new HSL();
            Zenmevio.Client.Utils.ColorConverter.RGB2HSL(rgb, hsl);

            //Hue
            hue = tagHSV.Hue - 180 - (srcHSV.Hue - 180);
            if (hue < -180)
            {
                hue = Math.Abs(hue);
                hue = 180 - (hue - 180);
                if (hue < 0)
                {
                    hue = hue * -1;
                }
            }
            if (hue > 180)
            {
                hue = hue * -1;
                hue = 180 + (hue + 180);
                if (hue > 0)
                {
                    hue = hue * -1;
                }
            }

            //Sat
            sat = (float)(hsl.Saturation * 100);
            if (sat < 0)
            {
                sat = 0;
            }
            if (sat > 200)
            {
                sat = 200;
            }

            //Lum
            lum = (float)(tagHSV.Value - srcHSV.Value) / (float)100 * 15;
            if (lum < -15)
            {
                lum = -15;
            }
            if (lum > 15)
            {
                lum = 15;
            }
        }

        private void SsThemeControl_VisibleChanged(object sender, EventArgs e)
        {
            var bvisible = this.Visible;
        }

        #region ChangeColor
        /// <summary>
        /// Paints defaultColor into a 1x1 bitmap and draws it through a QColorMatrix set with
        /// SetSaturation(2) and RotateHue(hue). The single pixel that results is returned. It is
        /// used as the end color of the saturation strip.
        /// </summary>
        public Color GetHueColor(Color defaultColor, int hue)
        {
            using (Bitmap iconBmp = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(iconBmp))
                {
                    using (Brush brush = new SolidBrush(defaultColor))
                    {
                        g.FillRectangle(brush, 0, 0, 1, 1);
                    }
                }
                using (Bitmap bmp = new Bitmap(1, 1))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        QColorMatrix m = new QColorMatrix();
                        m.SetSaturation(2, MatrixOrder.Append);
                        m.RotateHue(hue);
                        using (ImageAttributes attributes = new ImageAttributes())
                        {
                            attributes.SetColorMatrix(m.m);
                            g.DrawImage(iconBmp, new Rectangle(0, 0, 1, 1), 0, 0, 1, 1, GraphicsUnit.Pixel, attributes);
                        }

                        return bmp.GetPixel(0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Works the same way as GetHueColor, but uses all three slider values: lightness goes to
        /// TranslateColors, the scaled saturation to SetSaturation, and the hue to RotateHue. The
        /// result is the color the current sliders make from defaultColor, and it tints the
        /// transparency strip.
        /// </summary>
        public Color GetColor(Color defaultColor)
        {
            float fHSL = 0;
            float sHSL = 0;
            float lHSL = 0;

            fHSL = (float)this.trackBarHue.Value;
            sHSL = (float)this.trackBarSat.Value / 100f;
            lHSL = (float)this.trackBarLam.Value / 100f;

            using (Bitmap iconBmp = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(iconBmp))
                {
                    using (Brush brush = new SolidBrush(defaultColor))
                    {
                        g.FillRectangle(brush, 0, 0, 1, 1);
                    }
                }

                using (Bitmap bmp = new Bitmap(1, 1))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        QColorMatrix m = new QColorMatrix();
                        m.TranslateColors(lHSL, MatrixOrder.Append);
                        m.SetSaturation(sHSL, MatrixOrder.Append);
                        m.RotateHue(fHSL);
                        using (ImageAttributes attributes = new ImageAttributes())
                        {
                            attributes.SetColorMatrix(m.m);
                            g.DrawImage(iconBmp, new Rectangle(0, 0, 1, 1), 0, 0, 1, 1, GraphicsUnit.Pixel, attributes);
                        }
                        return bmp.GetPixel(0, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Fills satImg with a horizontal gradient from black to the given color. Value or
        /// saturation below 50 is raised to 60 first, so the bright end stays visible. It always
        /// returns true.
        /// </summary>
        public bool CreateSatImage(Color color, ref Image satImg)
        {
            HsvColor hsv = HsvColor.FromColor(color);
            if (hsv.Value < 50)
            {
                hsv.Value = 60;
                color = hsv.ToColor();
            }
            if (hsv.Saturation < 50)
            {
                hsv.Saturation = 60;
                color = hsv.ToColor();
            }
            using (Graphics g = Graphics.FromImage(satImg))
            {
                Rectangle rect = new Rectangle(0, 0, satImg.Width, satImg.Height);
                using (Brush br = new LinearGradientBrush(rect, Color.Black, color, 0.0f))
                {
                    g.FillRectangle(br, rect);
                }
            }
            return true;
        }

        /// <summary>
        /// Draws a white background with a gray checker made of 2x2 squares, then lays a gradient
        /// from the given color to fully transparent on top of it. The image must be a Bitmap,
        /// because pixels are set directly. It always returns true.
        /// </summary>
        public bool CreateTransImage(Color color, ref Image transImage)
        {
            Rectangle rect = new Rectangle(0, 0, transImage.Width, transImage.Height);
            using (Graphics g = Graphics.FromImage(transImage))
            {
                using (SolidBrush br = new SolidBrush(Color.White))
                {
                    g.FillRectangle(br, rect);
                }

                Color colorNet = Color.FromArgb(192, 192, 192);
                {

                    int nWidth = transImage.Width;
                    int nHeight = transImage.Height;

                    // Rows are handled in pairs. Pairs that start on a multiple of 4 begin at x =
                    // 2, and the others begin at x = 0, so the squares alternate between rows.
                    for (int nY = 0; nY < nHeight; nY += 2)
                    {
                        int nX = 0;
                        if (nY % 4 == 0)
                        {
                            nX = 2;
                        }

                        // The loop runs three pixels past the width. The bounds checks below clip
                        // any square that sits partly outside the image.
                        for (; nX < nWidth + 3; nX += 4)
                        {
                            if ((nX < nWidth) && (nY < nHeight))
                            {
                                ((Bitmap)transImage).SetPixel(nX, nY, colorNet);
                            }

                            if ((nX + 1 < nWidth) && (nY < nHeight))
                            {
                                ((Bitmap)transImage).SetPixel(nX + 1, nY, colorNet);
                            }

                            if ((nX < nWidth) && (nY + 1 < nHeight))
                            {
                                ((Bitmap)transImage).SetPixel(nX, nY + 1, colorNet);
                            }

                            if ((nX + 1 < nWidth) && (nY + 1 < nHeight))
                            {
                                ((Bitmap)transImage).SetPixel(nX + 1, nY + 1, colorNet);
                            }
                        }



                    }

                    // The gradient goes left to right, from the color to transparent, over the
                    // checker.
                    using (Brush brush = new LinearGradientBrush(rect, color, Color.FromArgb(0, 255, 255, 255), 0.0f))
                    {
                        g.FillRectangle(brush, rect);
                    }


                }

            }

            return true;
        }

        /// <summary>
        /// Fills the image with a gray-to-white horizontal gradient, whatever the current color. It
        /// always returns true.
        /// </summary>
        public bool CreateLumImage(ref Image lumImg)
        {
            using (Graphics g = Graphics.FromImage(lumImg))
            {
                Rectangle rect = new Rectangle(0, 0, lumImg.Width, lumImg.Height);
                using (Brush bush = new LinearGradientBrush(rect, Color.Gray, Color.White, 0.0f))
                {
                    g.FillRectangle(bush, rect);
                }
            }

            return true;
        }

        /// <summary>
        /// Draws one vertical line of hue for each column, with the strip centered on the base
        /// color's hue. It returns false for a null image or one with no width. Value is raised to
        /// at least 70 and saturation to at least 50, so the strip is never dark or gray.
        /// </summary>
        public bool CreateHueImage(Color color, ref Image hueImg)
        {
            if (hueImg == null || hueImg.Width <= 0)
            {
                return false;
            }
            HsvColor hsv = HsvColor.FromColor(color);
            if (hsv.Value < 70)
            {
                hsv.Value = 70;
            }
            if (hsv.Saturation < 50)
            {
                hsv.Saturation = 50;
            }
            // The offset shifts the strip so that the middle column shows the base hue. With width
            // 236 and base hue 200, column 0 gets 20, column 118 gets 200 and column 235 gets 378,
            // which wraps to 18.
            int delta = hsv.Hue - 180;
            double size = 360.0 / hueImg.Width;
            using (Graphics g = Graphics.FromImage(hueImg))
            {
                for (int n = 0; n < hueImg.Width; ++n)
                {
                    int tmp = (int)(size * n) + delta;
                    while (tmp < 0)
                    {
                        tmp += 360;
                    }
                    while (tmp > 360)
                    {
                        tmp -= 360;
                    }
                    hsv.Hue = tmp;
                    using (Pen pen = new Pen(hsv.ToColor()))
                    {
                        g.DrawLine(pen, n, 0, n, hueImg.Height);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Sets the neutral values 0/100/0 while locked, then writes the color once.
        /// </summary>
        private void btnDefaultColor_Click(object sender, EventArgs e)
        {
            this.m_bIsLockedEvent = true;
            this.trackBarHue.Value = 0;
            this.trackBarSat.Value = 100;
            this.trackBarLam.Value = 0;
            this.m_bIsLockedEvent = false;

            this.ChangeColor();
        }

        /// <summary>
        /// Each preset uses the base color as the source and the button's ShowColor as the target.
        /// Here the saturation is fixed at 100, and -999 lets the lightness be computed.
        /// </summary>
        private void btnRedColor_Click(object sender, EventArgs e)
        {
            this.ChangeColor(this.m_defaultColor, this.btnRedColor.ShowColor, 100, -999);
        }

        private void btnPinkColor_Click(object sender, EventArgs e)
        {
            this.ChangeColor(this.m_defaultColor, this.btnPinkColor.ShowColor, 130, -999);
        }

        private void btnOrangeColor_Click(object sender, EventArgs e)
        {
            // Both the saturation and the lightness are fixed, so only the hue is computed.
            this.ChangeColor(this.m_defaultColor, this.btnOrangeColor.ShowColor, 200, 12);
        }

        private void btnVioletColor_Click(object sender, EventArgs e)
        {
            // -999 lets the saturation be computed, and the lightness is fixed at -4.
            this.ChangeColor(this.m_defaultColor, this.btnVioletColor.ShowColor, -999, -4);
        }

        private void btnGreenColor_Click(object sender, EventArgs e)
        {
            this.ChangeColor(this.m_defaultColor, this.btnGreenColor.ShowColor, 170, -999);
        }

        private void btnBladeColor_Click(object sender, EventArgs e)
        {
            this.ChangeColor(this.m_defaultColor, this.btnBladeColor.ShowColor, 140, 15);
        }

        private void btnBlackColor_Click(object sender, EventArgs e)
        {
            // A saturation of 0 removes color, and the lightness is fixed at 5.
            this.ChangeColor(this.m_defaultColor, this.btnBlackColor.ShowColor, 0, 5);
        }

        private void btnBlueColor_Click(object sender, EventArgs e)
        {
            this.ChangeColor(this.m_defaultColor, this.btnBlueColor.ShowColor, 180, -999);
        }

        /// <summary>
        /// A hue change affects both the saturation strip and the transparency strip, so both are
        /// rebuilt, and then the color is written. The bitmaps are rebuilt even while the lock is
        /// set; only ChangeColor() checks it.
        /// </summary>
        private void trackBarHue_ValueChanged(object sender, decimal value)
        {
            if (this.m_bitmap_sat != null)
            {
                this.m_bitmap_sat.Dispose();
                m_bitmap_sat = null;
            }
            m_bitmap_sat = new System.Drawing.Bitmap(trackBarSat.Width, 1);
            Color defaultColor = this.DefaultColor;
            Color hueColor = this.GetHueColor(defaultColor, this.trackBarHue.Value);
            this.CreateSatImage(hueColor, ref m_bitmap_sat);
            this.trackBarSat.TrackLineImage = m_bitmap_sat;

            if (this.m_bitmap_trans != null)
            {
                this.m_bitmap_trans.Dispose();
                m_bitmap_trans = null;
            }
            m_bitmap_trans = new System.Drawing.Bitmap(220, 6);
            Color destColor;
            destColor = this.GetColor(defaultColor);
            this.CreateTransImage(destColor, ref m_bitmap_trans);
            this.trackBarTrans.TrackLineImage = m_bitmap_trans;

            this.ChangeColor();
        }

        /// <summary>
        /// Saturation does not affect the hue or saturation strips, so only the transparency strip
        /// is rebuilt.
        /// </summary>
        private void trackBarSat_ValueChanged(object sender, decimal value)
        {
            if (this.m_bitmap_trans != null)
            {
                this.m_bitmap_trans.Dispose();
                m_bitmap_trans = null;
            }
            m_bitmap_trans = new System.Drawing.Bitmap(220, 6);
            Color defaultColor = this.DefaultColor;
            Color destColor;
            destColor = this.GetColor(defaultColor);
            this.CreateTransImage(destColor, ref m_bitmap_trans);
            this.trackBarTrans.TrackLineImage = m_bitmap_trans;
            this.ChangeColor();
        }

        /// <summary>
        /// Like the saturation handler, this rebuilds only the transparency strip before writing
        /// the color.
        /// </summary>
        private void trackBarLam_ValueChanged(object sender, decimal value)
        {
            if (this.m_bitmap_trans != null)
            {
                this.m_bitmap_trans.Dispose();
                m_bitmap_trans = null;
            }
            m_bitmap_trans = new System.Drawing.Bitmap(220, 6);
            Color defaultColor = this.DefaultColor;
            Color destColor;
            destColor = this.GetColor(defaultColor);
            this.CreateTransImage(destColor, ref m_bitmap_trans);
            this.trackBarTrans.TrackLineImage = m_bitmap_trans;
            this.ChangeColor();
        }


        #endregion

        private bool b_ignore_textchange = false;
        /// <summary>
        /// True while the timer started by trackBarTrans_Scroll is running. During that time,
        /// slider moves are only recorded in notUsedTransPos.
        /// </summary>
        private bool bChangeModeing = false;

        /// <summary>
        /// The timer runs once and stops itself. If a position was recorded while it was running,
        /// that last position is applied using the same opacity math. For example, 51 gives 204/255
        /// = 0.8.
        /// </summary>
        private void transmode_timer_Tick(object sender, EventArgs e)
        {
            transmode_timer.Stop();

            this.bChangeModeing = false;
            if (notUsedTransPos != -999)
            {
                trackBarTrans.Value = notUsedTransPos;
                notUsedTransPos = -999;

                double dChange = ((double)(255 - trackBarTrans.Value)) / 255;

                int subValue = trackBarTrans.Value;
                double eparentForm = this.ParentForm.Opacity;

                _user.Configuration.UserSetting.OpacitySetting = dChange;
                ThemeManager.UsedOpacity = _user.Configuration.UserSetting.OpacitySetting;
                foreach (Form fm in Application.OpenForms)
                {
                    try
                    {
                        fm.Opacity = dChange;
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// The slider runs from 0 to 204, and the opacity is (255 - value) / 255. When the form is
        /// fully opaque, the first move is applied at once and starts the timer. Later moves made
        /// while the timer runs are folded into the last position, which the timer then applies.
        /// </summary>
        private void trackBarTrans_Scroll(object sender, EventArgs e)
        {
            double dNew = ((double)(255 - trackBarTrans.Value)) / 255;

            int subValue = trackBarTrans.Value;

            bool blnowtran = (this.ParentForm.Opacity >= 1.0);

            if (bChangeModeing)
            {
                notUsedTransPos = trackBarTrans.Value;
            }
            else
            {
                if (blnowtran)
                {
                    bChangeModeing = true;
                    // The wait grows with the number of open forms. With 3 forms it is 200 + 300 =
                    // 500 ms.
                    transmode_timer.Interval = 200 + Application.OpenForms.Count * 100;
                    transmode_timer.Start();
                }

                IgnoreTextChange = true;
                // The text is updated under the ignore flag, so textOpacity_TextChanged does not
                // run again.
                textOpacity.Text = ((int)((1 - dNew) * 100)).ToString();
                IgnoreTextChange = false;

                _user.Configuration.UserSetting.OpacitySetting = dNew;
                ThemeManager.UsedOpacity = _user.Configuration.UserSetting.OpacitySetting;
                foreach (Form fm in Application.OpenForms)
                {
                    try
                    {
                        fm.Opacity = dNew;
                    }
                    catch
                    {

                    }
                }

            }
        }

        /// <summary>
        /// The component container, which holds the timer, is disposed only when disposing is true.
        /// The listed child controls and the four bitmaps are disposed in both cases. Each field is
        /// set to null, so a second call skips it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (backgroundImageResListCtl != null)
            {
                backgroundImageResListCtl.Dispose();
                backgroundImageResListCtl = null;
            }
            if (cbUpdateBackgroundForAll != null)
            {
                cbUpdateBackgroundForAll.Dispose();
                cbUpdateBackgroundForAll = null;
            }
            if (m_bitmap_sat != null)
            {
                m_bitmap_sat.Dispose();
                m_bitmap_sat = null;
            }
            if (m_bitmap_hue != null)
            {
                m_bitmap_hue.Dispose();
                m_bitmap_hue = null;
            }
            if (m_bitmap_trans != null)
            {
                m_bitmap_trans.Dispose();
                m_bitmap_trans = null;
            }
            if (m_bitmap_lum != null)
            {
                m_bitmap_lum.Dispose();
                m_bitmap_lum = null;
            }
            if (groupBox2 != null)
            {
                groupBox2.Dispose();
                groupBox2 = null;
            }
            base.Dispose(disposing);
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            // Keeps the background list's back color the same as this page's.
            this.backgroundImageResListCtl.BackColor = this.BackColor;
        }

        protected override void OnBackgroundImageChanged(EventArgs e)
        {
            base.OnBackgroundImageChanged(e);
            // Keeps the background list's background image the same as this page's.
            this.backgroundImageResListCtl.BackgroundImage = this.BackgroundImage;
        }

        /// <summary>
        /// Creates and lays out all the child controls and wires their events. It also fills the
        /// background list by calling LoadBackgroundImageResource. The transparency track's Maximum
        /// of 204 is what limits transparency to 80%. The color and opacity controls start with
        /// Visible set to false.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SsThemeControl));
            this.pbPreview = new System.Windows.Forms.PictureBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textOpacity = new XTextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.trackBarTrans = new ChangeColorTrackBar();
            this.backgroundImageResListCtl = new ResourceListControl(1, 5, true, true);
            this.label1 = new System.Windows.Forms.Label();
            this.Label_ChangeColor = new System.Windows.Forms.Label();
            this.trackBarLam = new ChangeColorTrackBar();
            this.trackBarSat = new ChangeColorTrackBar();
            this.trackBarHue = new ChangeColorTrackBar();
            this.btnBladeColor = new ChangeColorButton();
            this.btnBlackColor = new ChangeColorButton();
            this.btnVioletColor = new ChangeColorButton();
            this.btnGreenColor = new ChangeColorButton();
            this.btnOrangeColor = new ChangeColorButton();
            this.btnPinkColor = new ChangeColorButton();
            this.btnRedColor = new ChangeColorButton();
            this.btnBlueColor = new ChangeColorButton();
            this.btnDefaultColor = new ChangeColorButton();
            this.dlThemes = new XImageListButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbUpdateBackgroundForAll = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.cbHiddenMsgType = new System.Windows.Forms.CheckBox();
            this.cbHiddenBanner = new System.Windows.Forms.CheckBox();
            this.cbHiddenTab = new System.Windows.Forms.CheckBox();
            this.transmode_timer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pbPreview)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // pbPreview
            // 
            this.pbPreview.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pbPreview.ErrorImage = null;
            this.pbPreview.InitialImage = null;
            this.pbPreview.Location = new System.Drawing.Point(41, 110);
            this.pbPreview.Name = "pbPreview";
            this.pbPreview.Size = new System.Drawing.Size(333, 110);
            this.pbPreview.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pbPreview.TabIndex = 9;
            this.pbPreview.TabStop = false;
            this.pbPreview.Visible = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.textOpacity);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.trackBarTrans);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.Label_ChangeColor);
            this.groupBox1.Controls.Add(this.trackBarLam);
            this.groupBox1.Controls.Add(this.trackBarSat);
            this.groupBox1.Controls.Add(this.trackBarHue);
            this.groupBox1.Controls.Add(this.btnBladeColor);
            this.groupBox1.Controls.Add(this.btnBlackColor);
            this.groupBox1.Controls.Add(this.btnVioletColor);
            this.groupBox1.Controls.Add(this.btnGreenColor);
            this.groupBox1.Controls.Add(this.btnOrangeColor);
            this.groupBox1.Controls.Add(this.btnPinkColor);
            this.groupBox1.Controls.Add(this.btnRedColor);
            this.groupBox1.Controls.Add(this.btnBlueColor);
            this.groupBox1.Controls.Add(this.btnDefaultColor);
            this.groupBox1.Controls.Add(this.pbPreview);
            this.groupBox1.Controls.Add(this.dlThemes);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(414, 230);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "界面风格";
            this.groupBox1.Enter += new System.EventHandler(this.groupBox1_Enter);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(359, 203);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(11, 12);
            this.label3.TabIndex = 33;
            this.label3.Text = "%";
            this.label3.Visible = false;
            // 
            // textOpacity
            // 
            this.textOpacity.Location = new System.Drawing.Point(319, 198);
            this.textOpacity.Name = "textOpacity";
            this.textOpacity.Size = new System.Drawing.Size(36, 21);
            this.textOpacity.TabIndex = 32;
            this.textOpacity.TipText = "透明度范围0%~80%";
            this.textOpacity.TextChanged += new System.EventHandler(this.textOpacity_TextChanged);
            this.textOpacity.Visible = false;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.BackColor = System.Drawing.Color.Transparent;
            this.label2.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label2.ForeColor = System.Drawing.Color.Gray;
            this.label2.Location = new System.Drawing.Point(30, 140);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 12);
            this.label2.TabIndex = 31;
            this.label2.Text = "自定义:";
            this.label2.Visible = false;
            // 
            // trackBarTrans
            // 
            this.trackBarTrans.BackColor = System.Drawing.Color.Transparent;
            this.trackBarTrans.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.trackBarTrans.BorderStyle = XTrackbarBorderStyle.None;
            this.trackBarTrans.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackBarTrans.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(125)))), ((int)(((byte)(123)))));
            this.trackBarTrans.IndentHeight = 6;
            this.trackBarTrans.IndentWidth = 6;
            this.trackBarTrans.LargeChange = 20;
            this.trackBarTrans.Location = new System.Drawing.Point(77, 196);
            this.trackBarTrans.Maximum = 204;
            this.trackBarTrans.Minimum = 0;
            this.trackBarTrans.Name = "trackBarTrans";
            this.trackBarTrans.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.trackBarTrans.Size = new System.Drawing.Size(236, 24);
            this.trackBarTrans.SmallChange = 10;
            this.trackBarTrans.TabIndex = 30;
            this.trackBarTrans.TextTickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarTrans.TickColor = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(146)))), ((int)(((byte)(148)))));
            this.trackBarTrans.TickFrequency = 5;
            this.trackBarTrans.TickHeight = 1;
            this.trackBarTrans.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarTrans.TipText = "您可以通过拖拽滑杆位置设置界面透明度";
            this.trackBarTrans.TrackerColor = System.Drawing.Color.Silver;
            this.trackBarTrans.TrackerSize = new System.Drawing.Size(6, 12);
            this.trackBarTrans.TrackLineColor = System.Drawing.Color.Silver;
            this.trackBarTrans.TrackLineHeight = 6;
            this.trackBarTrans.TrackLineImage = null;
            this.trackBarTrans.Value = 0;
            this.trackBarTrans.Scroll += new System.EventHandler(this.trackBarTrans_Scroll);
            this.trackBarTrans.Visible = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = System.Drawing.Color.Gray;
            this.label1.Location = new System.Drawing.Point(29, 204);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 12);
            this.label1.TabIndex = 29;
            this.label1.Text = "透明度:";
            this.label1.Visible = false;
            // 
            // Label_ChangeColor
            // 
            this.Label_ChangeColor.AutoSize = true;
            this.Label_ChangeColor.BackColor = System.Drawing.Color.Transparent;
            this.Label_ChangeColor.Font = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Label_ChangeColor.ForeColor = System.Drawing.Color.Gray;
            this.Label_ChangeColor.Location = new System.Drawing.Point(41, 115);
            this.Label_ChangeColor.Name = "Label_ChangeColor";
            this.Label_ChangeColor.Size = new System.Drawing.Size(35, 12);
            this.Label_ChangeColor.TabIndex = 16;
            this.Label_ChangeColor.Text = "换色:";
            this.Label_ChangeColor.Visible = false;
            // 
            // trackBarLam
            // 
            this.trackBarLam.BackColor = System.Drawing.Color.Transparent;
            this.trackBarLam.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.trackBarLam.BorderStyle = XTrackbarBorderStyle.None;
            this.trackBarLam.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackBarLam.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(125)))), ((int)(((byte)(123)))));
            this.trackBarLam.IndentHeight = 6;
            this.trackBarLam.IndentWidth = 6;
            this.trackBarLam.LargeChange = 1;
            this.trackBarLam.Location = new System.Drawing.Point(77, 170);
            this.trackBarLam.Maximum = 15;
            this.trackBarLam.Minimum = -15;
            this.trackBarLam.Name = "trackBarLam";
            this.trackBarLam.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.trackBarLam.Size = new System.Drawing.Size(236, 24);
            this.trackBarLam.SmallChange = 2;
            this.trackBarLam.TabIndex = 28;
            this.trackBarLam.TextTickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarLam.TickColor = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(146)))), ((int)(((byte)(148)))));
            this.trackBarLam.TickFrequency = 100;
            this.trackBarLam.TickHeight = 1;
            this.trackBarLam.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarLam.TipText = "亮度";
            this.trackBarLam.TrackerColor = System.Drawing.Color.Silver;
            this.trackBarLam.TrackerSize = new System.Drawing.Size(6, 12);
            this.trackBarLam.TrackLineColor = System.Drawing.Color.Silver;
            this.trackBarLam.TrackLineHeight = 6;
            this.trackBarLam.TrackLineImage = null;
            this.trackBarLam.Value = 15;
            this.trackBarLam.ValueChanged += new ValueChangedHandler(this.trackBarLam_ValueChanged);
            this.trackBarLam.Visible = false;
            // 
            // trackBarSat
            // 
            this.trackBarSat.BackColor = System.Drawing.Color.Transparent;
            this.trackBarSat.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.trackBarSat.BorderStyle = XTrackbarBorderStyle.None;
            this.trackBarSat.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackBarSat.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(125)))), ((int)(((byte)(123)))));
            this.trackBarSat.IndentHeight = 6;
            this.trackBarSat.IndentWidth = 6;
            this.trackBarSat.LargeChange = 1;
            this.trackBarSat.Location = new System.Drawing.Point(77, 152);
            this.trackBarSat.Maximum = 200;
            this.trackBarSat.Minimum = 0;
            this.trackBarSat.Name = "trackBarSat";
            this.trackBarSat.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.trackBarSat.Size = new System.Drawing.Size(236, 24);
            this.trackBarSat.SmallChange = 2;
            this.trackBarSat.TabIndex = 27;
            this.trackBarSat.TextTickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarSat.TickColor = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(146)))), ((int)(((byte)(148)))));
            this.trackBarSat.TickFrequency = 100;
            this.trackBarSat.TickHeight = 1;
            this.trackBarSat.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarSat.TipText = "饱和度";
            this.trackBarSat.TrackerColor = System.Drawing.Color.Silver;
            this.trackBarSat.TrackerSize = new System.Drawing.Size(6, 12);
            this.trackBarSat.TrackLineColor = System.Drawing.Color.Silver;
            this.trackBarSat.TrackLineHeight = 6;
            this.trackBarSat.TrackLineImage = null;
            this.trackBarSat.Value = 100;
            this.trackBarSat.ValueChanged += new ValueChangedHandler(this.trackBarSat_ValueChanged);
            this.trackBarSat.Visible = false;
            // 
            // trackBarHue
            // 
            this.trackBarHue.BackColor = System.Drawing.Color.Transparent;
            this.trackBarHue.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.trackBarHue.BorderStyle = XTrackbarBorderStyle.None;
            this.trackBarHue.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackBarHue.ForeColor = System.Drawing.Color.LightGray;
            this.trackBarHue.IndentHeight = 6;
            this.trackBarHue.IndentWidth = 6;
            this.trackBarHue.LargeChange = 5;
            this.trackBarHue.Location = new System.Drawing.Point(77, 133);
            this.trackBarHue.Maximum = 180;
            this.trackBarHue.Minimum = -180;
            this.trackBarHue.Name = "trackBarHue";
            this.trackBarHue.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.trackBarHue.Size = new System.Drawing.Size(236, 24);
            this.trackBarHue.SmallChange = 1;
            this.trackBarHue.TabIndex = 26;
            this.trackBarHue.TextTickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarHue.TickColor = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(146)))), ((int)(((byte)(148)))));
            this.trackBarHue.TickFrequency = 100;
            this.trackBarHue.TickHeight = 1;
            this.trackBarHue.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarHue.TipText = "色调";
            this.trackBarHue.TrackerColor = System.Drawing.Color.Silver;
            this.trackBarHue.TrackerSize = new System.Drawing.Size(6, 12);
            this.trackBarHue.TrackLineColor = System.Drawing.Color.Silver;
            this.trackBarHue.TrackLineHeight = 6;
            this.trackBarHue.TrackLineImage = null;
            this.trackBarHue.Value = 0;
            this.trackBarHue.ValueChanged += new ValueChangedHandler(this.trackBarHue_ValueChanged);
            this.trackBarHue.Visible = false;
            // 
            // btnBladeColor
            // 
            this.btnBladeColor.BackColor = System.Drawing.Color.Transparent;
            this.btnBladeColor.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnBladeColor.ButtonImage")));
            this.btnBladeColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBladeColor.HoverColor = System.Drawing.Color.SkyBlue;
            this.btnBladeColor.Location = new System.Drawing.Point(266, 106);
            this.btnBladeColor.Name = "btnBladeColor";
            this.btnBladeColor.NormalColor = System.Drawing.Color.LightGray;
            this.btnBladeColor.PushedColor = System.Drawing.Color.LightSteelBlue;
            this.btnBladeColor.ShowColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(185)))), ((int)(((byte)(172)))));
            this.btnBladeColor.Size = new System.Drawing.Size(26, 26);
            this.btnBladeColor.TabIndex = 24;
            this.btnBladeColor.TipText = "青涩年代";
            this.btnBladeColor.UseVisualStyleBackColor = false;
            this.btnBladeColor.Click += new System.EventHandler(this.btnBladeColor_Click);
            this.btnBladeColor.Visible = false;
            // 
            // btnBlackColor
            // 
            this.btnBlackColor.BackColor = System.Drawing.Color.Transparent;
            this.btnBlackColor.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnBlackColor.ButtonImage")));
            this.btnBlackColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBlackColor.HoverColor = System.Drawing.Color.SkyBlue;
            this.btnBlackColor.Location = new System.Drawing.Point(297, 106);
            this.btnBlackColor.Name = "btnBlackColor";
            this.btnBlackColor.NormalColor = System.Drawing.Color.LightGray;
            this.btnBlackColor.PushedColor = System.Drawing.Color.LightSteelBlue;
            this.btnBlackColor.ShowColor = System.Drawing.Color.Gray;
            this.btnBlackColor.Size = new System.Drawing.Size(26, 26);
            this.btnBlackColor.TabIndex = 25;
            this.btnBlackColor.TipText = "纯黑本色";
            this.btnBlackColor.UseVisualStyleBackColor = false;
            this.btnBlackColor.Click += new System.EventHandler(this.btnBlackColor_Click);
            this.btnBlackColor.Visible = false;
            // 
            // btnVioletColor
            // 
            this.btnVioletColor.BackColor = System.Drawing.Color.Transparent;
            this.btnVioletColor.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnVioletColor.ButtonImage")));
            this.btnVioletColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnVioletColor.HoverColor = System.Drawing.Color.SkyBlue;
            this.btnVioletColor.Location = new System.Drawing.Point(204, 106);
            this.btnVioletColor.Name = "btnVioletColor";
            this.btnVioletColor.NormalColor = System.Drawing.Color.LightGray;
            this.btnVioletColor.PushedColor = System.Drawing.Color.LightSteelBlue;
            this.btnVioletColor.ShowColor = System.Drawing.Color.FromArgb(((int)(((byte)(114)))), ((int)(((byte)(53)))), ((int)(((byte)(201)))));
            this.btnVioletColor.Size = new System.Drawing.Size(26, 26);
            this.btnVioletColor.TabIndex = 22;
            this.btnVioletColor.TipText = "紫罗兰";
            this.btnVioletColor.UseVisualStyleBackColor = false;
            this.btnVioletColor.Click += new System.EventHandler(this.btnVioletColor_Click);
            this.btnVioletColor.Visible = false;
            // 
            // btnGreenColor
            // 
            this.btnGreenColor.BackColor = System.Drawing.Color.Transparent;
            this.btnGreenColor.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnGreenColor.ButtonImage")));
            this.btnGreenColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGreenColor.HoverColor = System.Drawing.Color.SkyBlue;
            this.btnGreenColor.Location = new System.Drawing.Point(235, 106);
            this.btnGreenColor.Name = "btnGreenColor";
            this.btnGreenColor.NormalColor = System.Drawing.Color.LightGray;
            this.btnGreenColor.PushedColor = System.Drawing.Color.LightSteelBlue;
            this.btnGreenColor.ShowColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(51)))));
            this.btnGreenColor.Size = new System.Drawing.Size(26, 26);
            this.btnGreenColor.TabIndex = 23;
            this.btnGreenColor.TipText = "森林探险";
            this.btnGreenColor.UseVisualStyleBackColor = false;
            this.btnGreenColor.Click += new System.EventHandler(this.btnGreenColor_Click);
            this.btnGreenColor.Visible = false;
            // 
            // btnOrangeColor
            // 
            this.btnOrangeColor.BackColor = System.Drawing.Color.Transparent;
            this.btnOrangeColor.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnOrangeColor.ButtonImage")));
            this.btnOrangeColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOrangeColor.ForeColor = System.Drawing.Color.Gray;
            this.btnOrangeColor.HoverColor = System.Drawing.Color.SkyBlue;
            this.btnOrangeColor.Location = new System.Drawing.Point(173, 106);
            this.btnOrangeColor.Name = "btnOrangeColor";
            this.btnOrangeColor.NormalColor = System.Drawing.Color.LightGray;
            this.btnOrangeColor.PushedColor = System.Drawing.Color.LightSteelBlue;
            this.btnOrangeColor.ShowColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(102)))), ((int)(((byte)(0)))));
            this.btnOrangeColor.Size = new System.Drawing.Size(26, 26);
            this.btnOrangeColor.TabIndex = 21;
            this.btnOrangeColor.TipText = "动感之橙";
            this.btnOrangeColor.UseVisualStyleBackColor = false;
            this.btnOrangeColor.Click += new System.EventHandler(this.btnOrangeColor_Click);
            this.btnOrangeColor.Visible = false;
            // 
            // btnPinkColor
            // 
            this.btnPinkColor.BackColor = System.Drawing.Color.Transparent;
            this.btnPinkColor.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnPinkColor.ButtonImage")));
            this.btnPinkColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPinkColor.HoverColor = System.Drawing.Color.SkyBlue;
            this.btnPinkColor.Location = new System.Drawing.Point(142, 106);
            this.btnPinkColor.Name = "btnPinkColor";
            this.btnPinkColor.NormalColor = System.Drawing.Color.LightGray;
            this.btnPinkColor.PushedColor = System.Drawing.Color.LightSteelBlue;
            this.btnPinkColor.ShowColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(144)))), ((int)(((byte)(210)))));
            this.btnPinkColor.Size = new System.Drawing.Size(26, 26);
            this.btnPinkColor.TabIndex = 20;
            this.btnPinkColor.TipText = "粉可爱";
            this.btnPinkColor.UseVisualStyleBackColor = false;
            this.btnPinkColor.Click += new System.EventHandler(this.btnPinkColor_Click);
            this.btnPinkColor.Visible = false;
            // 
            // btnRedColor
            // 
            this.btnRedColor.BackColor = System.Drawing.Color.Transparent;
            this.btnRedColor.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnRedColor.ButtonImage")));
            this.btnRedColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRedColor.HoverColor = System.Drawing.Color.SkyBlue;
            this.btnRedColor.Location = new System.Drawing.Point(111, 106);
            this.btnRedColor.Name = "btnRedColor";
            this.btnRedColor.NormalColor = System.Drawing.Color.LightGray;
            this.btnRedColor.PushedColor = System.Drawing.Color.LightSteelBlue;
            this.btnRedColor.ShowColor = System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(34)))), ((int)(((byte)(43)))));
            this.btnRedColor.Size = new System.Drawing.Size(26, 26);
            this.btnRedColor.TabIndex = 19;
            this.btnRedColor.TipText = "玫瑰之吻";
            this.btnRedColor.UseVisualStyleBackColor = false;
            this.btnRedColor.Click += new System.EventHandler(this.btnRedColor_Click);
            this.btnRedColor.Visible = false;
            // 
            // btnBlueColor
            // 
            this.btnBlueColor.BackColor = System.Drawing.Color.Transparent;
            this.btnBlueColor.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnBlueColor.ButtonImage")));
            this.btnBlueColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBlueColor.HoverColor = System.Drawing.Color.SkyBlue;
            this.btnBlueColor.Location = new System.Drawing.Point(329, 106);
            this.btnBlueColor.Name = "btnBlueColor";
            this.btnBlueColor.NormalColor = System.Drawing.Color.LightGray;
            this.btnBlueColor.PushedColor = System.Drawing.Color.LightSteelBlue;
            this.btnBlueColor.ShowColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(166)))), ((int)(((byte)(199)))));
            this.btnBlueColor.Size = new System.Drawing.Size(26, 26);
            this.btnBlueColor.TabIndex = 17;
            this.btnBlueColor.TipText = "海洋之心";
            this.btnBlueColor.UseVisualStyleBackColor = false;
            this.btnBlueColor.Visible = false;
            this.btnBlueColor.Click += new System.EventHandler(this.btnBlueColor_Click);
            // 
            // btnDefaultColor
            // 
            this.btnDefaultColor.BackColor = System.Drawing.Color.Transparent;
            this.btnDefaultColor.ButtonImage = null;
            this.btnDefaultColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDefaultColor.HoverColor = System.Drawing.Color.SkyBlue;
            this.btnDefaultColor.Location = new System.Drawing.Point(80, 106);
            this.btnDefaultColor.Name = "btnDefaultColor";
            this.btnDefaultColor.NormalColor = System.Drawing.Color.LightGray;
            this.btnDefaultColor.PushedColor = System.Drawing.Color.LightSteelBlue;
            this.btnDefaultColor.ShowColor = System.Drawing.Color.Red;
            this.btnDefaultColor.Size = new System.Drawing.Size(26, 26);
            this.btnDefaultColor.TabIndex = 18;
            this.btnDefaultColor.TipText = "默认颜色";
            this.btnDefaultColor.UseVisualStyleBackColor = false;
            this.btnDefaultColor.Click += new System.EventHandler(this.btnDefaultColor_Click);
            this.btnDefaultColor.Visible = false;
            // 
            // dlThemes
            // 
            this.dlThemes.BackColor = System.Drawing.Color.Transparent;
            this.dlThemes.ImageBackground = ((System.Drawing.Image)(resources.GetObject("dlThemes.ImageBackground")));
            this.dlThemes.LeftArrowImage = null;
            this.dlThemes.Location = new System.Drawing.Point(17, 10);
            this.dlThemes.Name = "dlThemes";
            this.dlThemes.RightArrowImage = null;
            this.dlThemes.SelectedImageBackground = ((System.Drawing.Image)(resources.GetObject("dlThemes.SelectedImageBackground")));
            this.dlThemes.SelectedIndex = -1;
            this.dlThemes.Size = new System.Drawing.Size(383, 66);
            this.dlThemes.SplitWidth = 10;
            this.dlThemes.TabIndex = 0;
            this.dlThemes.TabStop = false;
            // 
            // backgroundImageResListCtl
            // 
            this.backgroundImageResListCtl.Location = new System.Drawing.Point(8, 15);
            this.backgroundImageResListCtl.Name = "backgroundImageResListCtl";
            this.backgroundImageResListCtl.Size = new System.Drawing.Size(398, 83);
            this.backgroundImageResListCtl.TabIndex = 0;
            this.LoadBackgroundImageResource();
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.Color.Transparent;
            this.groupBox2.Controls.Add(this.backgroundImageResListCtl);
            this.groupBox2.Controls.Add(this.cbUpdateBackgroundForAll);
            this.groupBox2.Location = new System.Drawing.Point(3, 237);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(414, 123);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "会话窗口背景";
            // 
            // cbUpdateBackgroundForAll
            // 
            this.cbUpdateBackgroundForAll.AutoSize = true;
            this.cbUpdateBackgroundForAll.BackColor = System.Drawing.Color.Transparent;
            this.cbUpdateBackgroundForAll.Location = new System.Drawing.Point(17, 104);
            this.cbUpdateBackgroundForAll.Name = "cbUpdateBackgroundForAll";
            this.cbUpdateBackgroundForAll.Size = new System.Drawing.Size(144, 16);
            this.cbUpdateBackgroundForAll.TabIndex = 0;
            this.cbUpdateBackgroundForAll.Text = "更新全部会话窗口背景";
            this.cbUpdateBackgroundForAll.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.cbHiddenMsgType);
            this.groupBox3.Controls.Add(this.cbHiddenBanner);
            this.groupBox3.Controls.Add(this.cbHiddenTab);
            this.groupBox3.Location = new System.Drawing.Point(3, 363);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(414, 78);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "其它";
            // 
            // cbHiddenMsgType
            // 
            this.cbHiddenMsgType.AutoSize = true;
            this.cbHiddenMsgType.Location = new System.Drawing.Point(17, 58);
            this.cbHiddenMsgType.Name = "cbHiddenMsgType";
            this.cbHiddenMsgType.Size = new System.Drawing.Size(168, 16);
            this.cbHiddenMsgType.TabIndex = 2;
            this.cbHiddenMsgType.Text = "隐藏会话界面消息类型图标";
            this.cbHiddenMsgType.UseVisualStyleBackColor = true;
            // 
            // cbHiddenBanner
            // 
            this.cbHiddenBanner.AutoSize = true;
            this.cbHiddenBanner.Location = new System.Drawing.Point(17, 38);
            this.cbHiddenBanner.Name = "cbHiddenBanner";
            this.cbHiddenBanner.Size = new System.Drawing.Size(120, 16);
            this.cbHiddenBanner.TabIndex = 1;
            this.cbHiddenBanner.Text = "隐藏主界面广告栏";
            this.cbHiddenBanner.UseVisualStyleBackColor = true;
            // 
            // cbHiddenTab
            // 
            this.cbHiddenTab.AutoSize = true;
            this.cbHiddenTab.Location = new System.Drawing.Point(17, 18);
            this.cbHiddenTab.Name = "cbHiddenTab";
            this.cbHiddenTab.Size = new System.Drawing.Size(144, 16);
            this.cbHiddenTab.TabIndex = 0;
            this.cbHiddenTab.Text = "隐藏主界面左侧标签栏";
            this.cbHiddenTab.UseVisualStyleBackColor = true;
            // 
            // transmode_timer
            // 
            this.transmode_timer.Interval = 300;
            this.transmode_timer.Tick += new System.EventHandler(this.transmode_timer_Tick);
            // 
            // SsThemeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "SsThemeControl";
            this.Size = new System.Drawing.Size(420, 480);
            this.Load += new System.EventHandler(this.SsThemeControl_Load);
            this.VisibleChanged += new System.EventHandler(this.SsThemeControl_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.pbPreview)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
        }


    }
}
