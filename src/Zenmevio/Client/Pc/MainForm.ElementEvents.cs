/*
 * Event handlers and view logic for the main client window: skin colour and opacity, the carrier
 * mail buttons, the system, main and portrait menus, and the channel strip with its friend
 * sub-tabs. The channel strip is rebuilt in two steps. BuildChanelItemList merges the server's
 * channel list with the order and visibility saved in the user setting, and UpdateDisplayChanel
 * turns that list into push buttons. The friend button always sits at index 0 of the channel
 * panel, and the other channel buttons follow it. Chanel_ButtonDown keeps only one of these
 * buttons pressed. The group, contact and address book sub-tabs all route through friend_click,
 * which chooses the list control shown in the panel from whichever sub-tab is down.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using System.IO.Compression;
using System.Windows.Forms;
using Zenmevio.Client;
using WelreTia;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.EFormControl;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Summary description for MainForm.
    /// </summary>
    public partial class MainForm
        : EForm
        , IFrameworkWindow
    {
        private void ChangeSkinColor(string color)
        {
            // The colour string is parsed into hue, saturation and luminance, and these three
            // values drive both the image colour matrix and the per-control recolouring below.
            HSL hslValue = ThemeManagerTemp.GetHSLFromColorString(color);
            int nHueVlaue = hslValue.Hue;
            double nSatValue = hslValue.Saturation;
            double nLumValue = hslValue.Luminance;
            // Hue 0, saturation 1.0 and luminance 0 mean no change, so the colour matrix is
            // switched off instead of applying an identity transform.
            if (0 == nHueVlaue && 1.0 == nSatValue && 0 == nLumValue)
            {
                ThemeManager.IsColorMatrix = false;
            }
            else
            {
                // Each step is appended to the matrix: first a luminance translation, then
                // saturation scaling, then the hue rotation.
                QColorMatrix changcolor = new QColorMatrix();
                changcolor.TranslateColors((float)nLumValue,
                    System.Drawing.Drawing2D.MatrixOrder.Append);
                changcolor.SetSaturation((float)nSatValue,
                    System.Drawing.Drawing2D.MatrixOrder.Append);
                changcolor.RotateHue(nHueVlaue);

                // The finished matrix is stored on ThemeManager and flagged as active, so themed
                // image drawing can pick it up.
                ThemeManager.ChangedColorMatrix = changcolor.m;
                ThemeManager.IsColorMatrix = true;
            }

            //change the color of the MainForm
            ChangeThemeColor(nHueVlaue, nSatValue, nLumValue);

            //change the color of all controls
            ThemeManager.ChangeThemeColor(nHueVlaue, nSatValue, nLumValue);
        }

        private void ActiveFriendTab()
        {
			// This only acts when the friend button is not already pressed, so calling it
			// repeatedly causes no repeated panel switches.
			if (!_friend_button.Down)
			{
                _friend_button.Down = true;
                // Chanel_ButtonDown releases every other channel button, and friend_click then
                // shows the list control of the current sub-tab.
                Chanel_ButtonDown(this._friend_button, EventArgs.Empty);
                friend_click(this._friend_button, EventArgs.Empty);
			}
        }

        /// <summary>
        /// 更新139邮箱菜单项上的未读邮件数量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MobileMailInfo_UnReadMailChanged(object sender, EventArgs e)
        {
            if (_mail_button != null)
            {
                // A missing unread count is shown as zero, so the button text reads "(0)" rather
                // than "()".
                int? unReadMail = _main_form.AccountManager.CurrentUser.MobileMailInfo.UnReadMailCount;
                if (!unReadMail.HasValue) unReadMail = 0;
                _mail_button.TextEx = string.Format("({0})", unReadMail);
                _mail_button._tooltip = string.Format("您有{0}封未读邮件", unReadMail);
            }
        }

        /// <summary>
        /// 139邮箱绑定信息有改变时，处理菜单显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MobileMailInfo_BindInfoChanged(object sender, EventArgs e)
        {
            // The same initialisation is rerun whenever the binding changes, so the mail and bind
            // buttons swap visibility to match the new state.
            InitMailButtons();
        }

        /// <summary>
        /// 处理点击绑定邮箱按钮，弹出绑定窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void regist_mail_button_Click(object sender, EventArgs e)
        {
            // Lite users first get the mobile binding form and never reach the mail binding form
            // from here.
            if (CurrentUser.IsLiteUser)
            {
                Options.MobileBindForm bindFrom = new Zenmevio.Client.Pc.Options.MobileBindForm(_main_form);
                ControlHelper.ShowDialogCenterOnParent(bindFrom, this._main_form.MainWindow);
                return;
            }
            // A deregistered line cannot bind mail, so only an info message is shown.
            if (CurrentUser.CarrierStatus == CarrierStatus.Deregistration)
            {
                this.UnifiedMessageBox.ShowInfo(this, "您的手机已停机，无法绑定139邮箱。");
                return;
            }
            Options.MobileEmailBindForm mobileEmailForm = new Zenmevio.Client.Pc.Options.MobileEmailBindForm(_main_form);
            ControlHelper.ShowDialogCenterOnParent(mobileEmailForm, this._main_form.MainWindow);
        }

        /// <summary>
        /// 处理点击139邮箱按钮，跳转到139邮箱
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void mail_click(object sender, EventArgs e)
        {
            // No argument is passed; the web function alone decides the mail destination.
            FunctionHelper.StartFunc(WebFunction.CarrierMail, null);
        }

        /// <summary>
        /// 初始化139邮箱菜单
        /// </summary>
        private void InitMailButtons()
        {
            // Both buttons must exist, because the checks below toggle them as a pair.
            if (_mail_button == null || _regist_mail_button == null)
            {
                return;
            }
            // Both buttons start hidden, and each branch below then decides which of them to show.
            _mail_button.Visible = false;
            _regist_mail_button.Visible = false;
            // When the mail function is limited, both buttons are shown together and the binding
            // status is not consulted.
            if (FuncLimitedSetting.MobileEmailFuncLimited)
            {
                _mail_button.Visible = true;
                _regist_mail_button.Visible = true;
                return;
            }
            // A bound account shows the mail button with its unread count. Any other status shows
            // the bind button, reset to its normal state.
            if (this._main_form.AccountManager.CurrentUser.MobileMailInfo.Binding_Status == (int)PubDef.MobileMailBindingStatus.Joined)
            {
                _regist_mail_button.Visible = false;
                _mail_button.Visible = true;
                int? unReadMail = _main_form.AccountManager.CurrentUser.MobileMailInfo.UnReadMailCount;
                if (!unReadMail.HasValue) unReadMail = 0;
                _mail_button._tooltip = string.Format("您有{0}封未读邮件", unReadMail);
                _mail_button.TextEx = string.Format("({0})", unReadMail);

            }
            else
            {
                _mail_button.Visible = false;
                _regist_mail_button.Visible = true;
                _regist_mail_button._tooltip = "绑定139邮箱";
                _regist_mail_button.State = ElementButton.ButtonState.STATE_NORMAL;
            }
        }

        /// <summary>
        /// 还原按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void restoreButton_Click(object sender, EventArgs e)
        {
            // This handler also serves the Restore item of the system menu.
            WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// 创建系统菜单
        /// </summary>
        /// <returns></returns>
        private ContextMenu CreateSystemMenu()
        {
            // Restore is enabled only while the window is minimized and Minimize only while it is
            // not, so exactly one of the two items is active at a time.
            ContextMenu sysMenu = new ContextMenu();
            MenuItem restoreMI = new MenuItem(StringTable.XFormMenu.Restore,
                new EventHandler(restoreButton_Click));
            if (this.WindowState == FormWindowState.Minimized)
            {
                restoreMI.Enabled = true;
            }
            else
            {
                restoreMI.Enabled = false;
            }
            sysMenu.MenuItems.Add(restoreMI);

            MenuItem minMI = new MenuItem(StringTable.XFormMenu.Minimize,
                new EventHandler(this.minimize_click));
            if (this.WindowState != FormWindowState.Minimized)
            {
                minMI.Enabled = true;
            }
            else
            {
                minMI.Enabled = false;
            }
            sysMenu.MenuItems.Add(minMI);

            // A caption of "-" makes this item a separator in WinForms menus.
            MenuItem miSep1 = new MenuItem("-");
            sysMenu.MenuItems.Add(miSep1);

            MenuItem miClose = new MenuItem(StringTable.XFormMenu.Close,
                new EventHandler(this.close_click));
            // Assigning Alt+F4 here only displays the shortcut; the item itself runs close_click.
            miClose.Shortcut = Shortcut.AltF4;
            sysMenu.MenuItems.Add(miClose);
            return sysMenu;
        }

        protected override void SetStyle(System.Xml.XmlElement elem)
        {
            // Only "Control" elements with one of four known ids receive a style. Any other
            // element or id leaves style null and is ignored.
            EStyleBase style = null;
            string strID = elem.GetAttribute("id");
            if (elem.Name == "Control")
            {
                if (strID == "NickName")
                {
                    // Each id maps to a singleton style, so the theme XML configures one shared
                    // instance per kind.
                    style = NickNameStyle.Instance;
                }
                else if (strID == "MoodPhrase")
                {
                    style = MoodPhaseStyle.Instance;
                }
                else if (strID == "ListControlToolbar")
                {
                    style = ListControlToolbarStyle.Instance;
                }
                else if (strID == "Misc")
                {
                    style = MiscStyle.Instance;
                }

                if (style != null)
                    style.SetStyle(elem);
            }
        }

        public override void ChangeThemeColor(int hue, double sat, double lum)
        {
            // The two singleton styles are recoloured before the base class recolours the form
            // itself.
            ListControlToolbarStyle.Instance.ChangeColor(hue, sat, lum);
            MiscStyle.Instance.ChangeColor(hue, sat, lum);
            base.ChangeThemeColor(hue, sat, lum);
        }

        public override void SetTheme(XmlElement elem)
        {
            base.SetTheme(elem);
        }

        public override void Clear()
        {
            // The base class is cleared first; after that the styles of the elements in the
            // channel panel are disposed.
            base.Clear();
            this._chanel_panel.ElementMgr.StyleDispose();
        }

        public override void Reset()
        {
            base.Reset();
            // After a theme reset, each channel button present in the panel gets its style from
            // the theme XML, or a copy of the friend button's style when the theme has no entry
            // for it. Its logo is then reapplied.
            foreach (ChannelItem ci in _main_form.InnerChannelManager.Items)
            {
                ElementPushButton epb
                    = (ElementPushButton)_chanel_panel.Items.Search(ci.ID);
                if (epb != null)
                {
                    XmlElement elConfig = ThemeManagerTemp.FindElementConfig(ci.ID);

                    if (elConfig != null)
                    {
                        epb._style.SetStyle(elConfig);
                    }
                    else
                    {
                        epb._style.Clone(this._friend_button._style);
                    }
                    epb.Icon = ci.Logo;
                }
            }
            try
            {
                // An invalid portrait or weather image would throw here. That exception is
                // swallowed so that the rest of the reset still runs.
                this._portrait_button.Icon = _main_form.AccountManager.CurrentUser.PersonalInfo.PortraitSmallMedium;
                this.UpdateWeatherImage();
            }
            catch (Exception)
            {
                // Ignore invalid image exception
            }

            //在控件size改变时控件的size改变事件处理会被调用。
            this.Width += 1;
            // Growing the width by one pixel and shrinking it back makes the size-change handling
            // run twice, which relays out elements for the new theme without changing the final
            // size.
            this.Width -= 1;
            // The user's saved hidden-tab and hidden-banner choices are applied again, because the
            // reset may have changed which hide positions the theme supports.
            HideChanelAndAdvertisement(_main_form.CurrentUser.Configuration.UserSetting.HiddenTab, _main_form.CurrentUser.Configuration.UserSetting.HiddenBanner);
        }

        #region 事件处理

        private void _UI_mgr_button_Click(object sender, EventArgs e)
        {
            // A new controller is created on every click, shown modally, and disposed once the
            // dialog closes.
            PanelManageController panelManager = null;
            if (panelManager == null)
            {
                panelManager = new PanelManageController(this);
            }
            panelManager.ShowDialog();
            panelManager.Dispose();
        }

        private void status_link_Click(object sender, EventArgs e)
        {
            // An empty status bar link falls back to the carrier portal URL. Launch failures are
            // passed to the UI error helper instead of propagating.
            string url = this.AccountManager.CurrentUser.AdManager.AdStatusBar.Href;
            if (string.IsNullOrEmpty(url))
            {
                url = AppDictionary.CarrierPortal;
            }
            try
            {
                ShellHelper.StartUrl(url, AccountManager.CurrentUser.Credentials);
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(this._main_form, ex);
            }
        }

        public void close_click(object sender, System.EventArgs e)
        {
            // In any state other than logged on or logged off, the close button simply hides the
            // window.
            if (CurrentUser.Status != UserAccountStatus.LoggedOn
                && CurrentUser.Status != UserAccountStatus.LoggedOff)
            {
                this.Visible = false;
                return;
            }
            Options.HideOrExitOnClickX dlg = new Options.HideOrExitOnClickX();
            dlg.StartPosition = FormStartPosition.CenterParent;
            dlg.MinMainWnd = CurrentUser.Configuration.UserSetting.MiniMainWndOnClickX;
            dlg.ExitApp = CurrentUser.Configuration.UserSetting.ExitOnClickX;

            // Exit and minimise follow the user's saved settings. When both are set, exit is
            // called first and the window is then hidden. When neither is set, nothing happens.
            if (CurrentUser.Configuration.UserSetting.ExitOnClickX)
            {
                this.miExit_Click(null, null);
            }
            if (CurrentUser.Configuration.UserSetting.MiniMainWndOnClickX)
            {
                this.Visible = false;
            }
        }

        public void minimize_click(object sender, System.EventArgs e)
        {
            // Minimising only hides the window; WindowState is left unchanged.
            this.Visible = false;
        }

        public void group_click(object sender, System.EventArgs e)
        {
            // Exactly one of the three sub-tabs is marked down, and it becomes the element to
            // rearrange. friend_click then loads its list control.
            this._contact_push_button.Down = false;
            this._group_push_button.Down = true;
            this._addressBook_push_button.Down = false;
            base.ElementMgr._rearrange_element = this._group_push_button;
            this.friend_click(this._friend_button, EventArgs.Empty);
        }

        public void contact_click(object sender, System.EventArgs e)
        {
            this._contact_push_button.Down = true;
            this._group_push_button.Down = false;
            this._addressBook_push_button.Down = false;
            base.ElementMgr._rearrange_element = this._contact_push_button;
            this.friend_click(this._friend_button, EventArgs.Empty);
        }

        public void addressBook_click(object sender, System.EventArgs e)
        {
            this._contact_push_button.Down = false;
            this._group_push_button.Down = false;
            this._addressBook_push_button.Down = true;
            base.ElementMgr._rearrange_element = this._addressBook_push_button;
            this.friend_click(this._friend_button, EventArgs.Empty);
        }

        /// <summary>
        /// Radio-button behaviour: every channel button except the sender is released. Null slots
        /// in the panel are skipped, and a sender that is not a push button releases all of them.
        /// </summary>
        public void Chanel_ButtonDown(object sender, EventArgs e)
        {
            ElementPushButton epb = sender as ElementPushButton;
            for (int i = 0; i < _chanel_panel.Items.Count; ++i)
            {
                if (_chanel_panel.Items[i] != null
                    && _chanel_panel.Items[i] != epb)
                {
                    ((ElementPushButton)_chanel_panel.Items[i]).Down = false;
                }
            }
        }

        public void friend_click(object sender, EventArgs e)
        {
            // The friend view shows the three sub-tab buttons and hides the channel title that
            // chanel_click shows.
            this._group_push_button.Visible = true;
            this._contact_push_button.Visible = true;
            this._addressBook_push_button.Visible = true;
            this._chanel_tab_name.Visible = false;

            // The list control shown is chosen by the sub-tab that is down, checked in order:
            // group, contact, then address book. If none is down, PanelControl stays as it was.
            if (this._group_push_button.Down)
            {
                PanelControl = _main_form.PersonalGroupManager.PersonalGroupEntryListControl;
            }
            else if (this._contact_push_button.Down)
            {
                PanelControl = _main_form.ContactManager.ContactListControl;
            }
            else if (this._addressBook_push_button.Down)
            {
                this.PanelControl = this._main_form.AddressBookManager.AddressBookListControl;
                // The address book tree is shown with a delay through its manager, after its
                // control has been placed in the panel.
                _main_form.AddressBookManager.DelayShowTree(); 
            }
        }

        public void chanel_click(object sender, EventArgs e)
        {
            // Opposite of friend_click: the sub-tab buttons are hidden and the channel title is
            // shown.
            this._group_push_button.Visible = false;
            this._contact_push_button.Visible = false;
            this._addressBook_push_button.Visible = false;
            this._chanel_tab_name.Visible = true;
            try
            {
                ElementPushButton sourceElement = sender as ElementPushButton;
                // The button's NameID is the channel ID. A sender that is not a push button leaves
                // sourceElement null, and the resulting exception is caught below.
                string strChannelID = sourceElement.NameID;

                ChannelItem ci = _main_form.InnerChannelManager.Items.IndexOf(strChannelID);
                if (ci != null)
                {
                    // Channels are created lazily on their first click. Later clicks reuse the
                    // same channel but call Load again with the channel's URI and arguments.
                    if (ci.Channel == null)
                    {
                        ci.CreateChannel();
                    }
                    
                    System.Windows.Forms.Control control = ci.Channel.ChannelControl;
                    control.Dock = System.Windows.Forms.DockStyle.Fill;

                    PanelControl = control;

                    ci.Channel.Load(ci.StrUri, ci.Args);

                    this._chanel_tab_name.Text = ci.Text;
                    // Only the title's rectangle is repainted after the new channel name is set.
                    this.Invalidate(this._chanel_tab_name.Rectangle);
                }
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(this._main_form, ex);
            }
        }

        public void _portrait_dropdown_buttons_SwitchOn(object sender, System.EventArgs e)
        {
            // The menu opens at the portrait button's x position, just below the bottom edge of
            // the drop-down toggle.
            Point pt = this.PointToScreen(new Point(_portrait_button._location.X,
                this._portrait_dropdown_buttons._location.Y + this._portrait_dropdown_buttons._size.Height));

            _main_form.PortraitDropDownMenu.Show(pt, ToolStripDropDownDirection.BelowRight);
        }

        public void _portrait_dropdown_buttons_SwitchOff(object sender, System.EventArgs e)
        {
            // Close() produces the CloseCalled reason, which PortraitDropDownMenu_Closing lets
            // through unchecked.
            _main_form.PortraitDropDownMenu.Close();
        }

        void PortraitDropDownMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // The toggle is released however the menu closes, so its state always matches the
            // menu.
            this._portrait_dropdown_buttons.Down = false;
        }

        void PortraitDropDownMenu_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // After the form is disposed, its coordinates can no longer be used, so the close is
            // allowed without checks.
            if (this.IsDisposed)
            {
                return;
            }

            // A click inside the toggle is not allowed to close the menu here. That click reaches
            // the toggle itself, whose SwitchOff handler closes the menu through Close().
            if (e.CloseReason != ToolStripDropDownCloseReason.CloseCalled)
            {
                Point ptPos = this.PointToClient(Cursor.Position);
                if (ElementsManager.PointInRect(ptPos, this._portrait_dropdown_buttons.Rectangle)
                    && e.CloseReason == ToolStripDropDownCloseReason.AppClicked)
                {
                    e.Cancel = true;
                    return;
                }
                // Any other reason, such as a click elsewhere or focus loss, lets the menu close.
                e.Cancel = false;
            }
        }
        public void menu_click(object sender, EventArgs e)
        {
            ElementButton button = sender as ElementButton;
            Point pt = new Point(button._location.X, button._location.Y);
            // Menus open upward from the button by default. The title menu and help buttons open
            // downward from their bottom edge instead.
            ToolStripDropDownDirection direction = ToolStripDropDownDirection.AboveRight;
            if (button.NameID == "TitleMenuButton" || button.NameID == "HelpButton")
            {
                pt.Y += button._size.Height;
                direction = ToolStripDropDownDirection.BelowRight;
            }
            Point screenPt = this.PointToScreen(pt);
            // A button with an empty rectangle has no usable position, so the menu is anchored 20
            // pixels above the bottom of the main form.
            if (button.Rectangle == new Rectangle(0, 0, 0, 0))
            {
                screenPt.Y = _main_form.Location.Y + _main_form.Size.Height - 20;
            }

            // The help button opens the help menu; every other button opens the main menu.
            if (button.NameID == "HelpButton")
            {
                _main_form.HelpMenu.Show(screenPt, direction);
            }
            else
            {
                _main_form.MainMenu.Show(screenPt, direction);
            }
        }

        public void OnFormChangeColor(object sender, ColorChangeEventArgs e)
        {
            string strHSVValue = "";

            // The slider values are formatted in fixed-point notation, for example hue 30,
            // saturation 0.5 and luminance 0.2 give "30.00,0.50,0.20", and passed to the main
            // form's ChangeColor.
            strHSVValue = string.Format("{0:F},{1:F},{2:F}", e.m_Hue, e.m_Sat, e.m_Lum);

            _main_form.ChangeColor(strHSVValue);
        }

        public void OnFormChangeOpacity(object sender, OpacityChangeEventArgs e)
        {
            // Each opacity change is applied to ThemeManager and saved to the user configuration
            // at once, with no separate confirm step.
            CurrentUser.Configuration.UserSetting.OpacitySetting = e.m_Opacity;
            ThemeManager.UsedOpacity = CurrentUser.Configuration.UserSetting.OpacitySetting;
            CurrentUser.Configuration.SaveUserCfg();
        }

        public void changecolor_click(object sender, EventArgs e)
        {
            try
            {
                // The dialog is created and its handlers attached only once. Later clicks reuse
                // the same instance, so the handlers are never added twice.
                if (_changeColorDialog == null)
                {
                    _changeColorDialog = new ChangeColorForm(((UserAccountManager)_main_form.AccountManager).FrameworkWnd);
                    _changeColorDialog.OnTrackbarColorChange += new
                        EventHandler<ColorChangeEventArgs>(OnFormChangeColor);
                    _changeColorDialog.OnChangeSkin += new EventHandler<EventArgs>(miChange_Click);
                    _changeColorDialog.OnTrackbarOpacityChanged += new
                        EventHandler<OpacityChangeEventArgs>(OnFormChangeOpacity);
                }
                Color Col = Color.DarkBlue;
                // When the form style has no default colour, the default is taken from the centre
                // pixel of the background image. If there is no background image either, it stays
                // DarkBlue.
                if (!XImFormStyle.Instance.GetDefaultColor(ref Col)
                    && this.Style._backgroundT != null)
                    Col = this.Style._backgroundT.GetPixel((int)(this.Style._backgroundT.Width / 2.0f),
                        (int)(this.Style._backgroundT.Height / 2.0f));
                Point pt = new Point(_chg_color_button._location.X,
                    _chg_color_button._location.Y);
                pt = _main_form.PointToScreen(pt);

                _changeColorDialog.DefaultColor = Col;

                // The saved colour setting is reformatted with default number formatting, unlike
                // the fixed-point string produced by OnFormChangeColor.
                HSL hslColor = ThemeManagerTemp.GetHSLFromColorString(_main_form.CurrentUser.Configuration.UserSetting.ColorSetting);
                string strHSLValueDefault = string.Format("{0},{1},{2}", hslColor.Hue, hslColor.Saturation, hslColor.Luminance);
                _changeColorDialog.SavedHSL = strHSLValueDefault;
                _changeColorDialog.SaveOpacity = _main_form.CurrentUser.Configuration.UserSetting.OpacitySetting;

                // The dialog is placed just below the change-colour button, in screen coordinates.
                _changeColorDialog.DisplayWithActive(pt.X, pt.Y + _chg_color_button._size.Height);
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(this._main_form, ex);
            }
        }   
        #endregion event handler

        public void portrait_click(Object sender, EventArgs e)
        {
            // The portrait button opens the options window on the "PsGeneral" page.
            _main_form.ShowOptions("PsGeneral");
        }

        public void Event_OnChannelLogoUpdated(object sender, System.EventArgs e)
        {
            try
            {
                ChannelItem ci = sender as ChannelItem;
                // A null logo is ignored, so an existing icon is never cleared. Only the updated
                // button's rectangle is repainted.
                if (ci != null && ci.Logo != null)
                {
                    ElementPushButton epb = (ElementPushButton)_chanel_panel.Items.Search(ci.ID);
                    if (epb != null)
                    {
                        epb.Icon = ci.Logo;
                        this.Invalidate(epb.Rectangle);
                    }
                }
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(this._main_form, ex);
            }

        }

        public List<ChanelItemSetData> BuildChanelItemList()
        {
            try
            {
                // Every channel the server currently lists is included and marked as existing.
                // Channels found in the saved setting take their saved visibility; new channels
                // keep the defaults set by the ChanelItemSetData constructor.
                List<ChanelItemSetData> itemList = new List<ChanelItemSetData>();
        		List<ChanelItemSetData> oldItemList = ChanelItemSetData.FromStrings(
			        (string)_main_form.CurrentUser.Configuration.UserSetting.ChanelItemSetting.ChanelItemSettingString);
                foreach (ChannelItem ci in _main_form.InnerChannelManager.Items)
                {
                    ChanelItemSetData data = new ChanelItemSetData(ci);
                    data.exist = true;
                    itemList.Add(data);
                    // Saved entries are matched by channel ID, and saved entries with no current
                    // channel are dropped from the result.
                    ChanelItemSetData oldData = oldItemList.Find(delegate(ChanelItemSetData obj) { return ci.ID == obj.id; });
                    if (oldData != null)
                    {
                        data.id = oldData.id;
                        data.visible = oldData.visible;
                        data.ci = ci;
                        data.exist = true;
                    }
                }
                // The saved order comes first (the panel manager and the move items store it);
                // channels the setting does not name yet follow in the server's order.
                List<ChanelItemSetData> orderedList = new List<ChanelItemSetData>();
                foreach (ChanelItemSetData oldData in oldItemList)
                {
                    ChanelItemSetData data = itemList.Find(delegate(ChanelItemSetData obj) { return obj.id == oldData.id; });
                    if (data != null && !orderedList.Contains(data))
                    {
                        orderedList.Add(data);
                    }
                }
                // Example: saved order "b,a" with server channels "a,b,c" yields b, a, c, because
                // the saved IDs are placed first and the unsaved c is appended. The Contains
                // checks keep duplicate saved IDs from adding an item twice.
                orderedList.AddRange(itemList.FindAll(delegate(ChanelItemSetData obj) { return !orderedList.Contains(obj); }));
                return orderedList;
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
            }
            // Any failure is logged and an empty list is returned, which leaves only the friend
            // button once the list is displayed.
            return new List<ChanelItemSetData>();
        }

        public void UpdateDisplayChanel(List<ChanelItemSetData> displayItems)
        {
         
            // 重建频道
            _chanel_panel.ClearChanels();
            
            // The friend button is always re-added first after clearing, so it stays at index 0,
            // and the loop at the end skips it.
            _chanel_panel.AddChanel(_friend_button);

            _chanel_panel.ScrollDownButton = this._scrolldown_button;
            _chanel_panel.ScrollUpButton = this._scrollup_button;
      
            foreach (ChanelItemSetData csd in displayItems)
            {
                ChannelItem ci = csd.ci;
                try
                {
                    // Entries that are missing or hidden by the user get no button.
                    if (!(csd.exist && csd.visible))
                    {
                        continue;
                    }
                    // An existing element with this channel ID is reused instead of creating a new
                    // button.
                    ElementPushButton epb = (ElementPushButton)base.ElementMgr.Controls.Search(ci.ID);
                    bool existControl = epb != null;
                    if (!existControl)
                    {
                        epb = new ElementPushButton();
                    }
                    epb.NameID = ci.ID;
                    epb._tooltip = ci.Tip;
                    // Removing each handler before adding it keeps a reused button from receiving
                    // the same event twice.
                    epb.ButtonDown -= new EventHandler(this.Chanel_ButtonDown);
                    epb.ButtonDown += new EventHandler(this.Chanel_ButtonDown);
                    epb.Click -= new EventHandler(this.chanel_click);
                    epb.Click += new EventHandler(this.chanel_click);

                    // The theme XML entry for the channel styles the button. Without one, the
                    // button copies the friend button's style, as in Reset.
                    XmlElement elConfig = ThemeManagerTemp.FindElementConfig(ci.ID);

                    if (elConfig != null)
                    {
                        epb._style.SetStyle(elConfig);
                    }
                    else
                    {
                        epb._style.Clone(this._friend_button._style);
                    }
                    epb.Icon = ci.Logo;

                    // Only newly created buttons are added to the panel. The business hall channel
                    // is recognised by matching its text against the keyword.
                    if (!existControl)
                    {
                        _chanel_panel.AddChanel(epb);

                        if (ci.Text == this.WebBusinessHallKeyWord)
                        {
                            this._webBusinessChannel = ci;
                        }
                    }

                    epb.OnSizeChanged(this.Width, this.Height);
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                }
            }
            
            // Each channel button after the friend button gets its own context menu. The first and
            // last flags let that menu reflect the button's position at either end of the order.
            for (int i = 1; i < _chanel_panel.Items.Count; i++)
            {
                bool first = (i == 1);
                bool last = (i == _chanel_panel.Items.Count - 1);
                ((ElementPushButton)_chanel_panel.Items[i]).ContextMenuStrip = BuildChannelMenu(first, last);
            }
            _chanel_panel.OnSizeChanged(this.Width, this.Height);
        }

        public void Event_OnChannelRetrived(object sender, System.EventArgs e)
        {
            try
            {
                // The merged list, including hidden entries, is shown and then written back as a
                // proposed setting value, so newly seen channels are recorded in the saved order.
                List<ChanelItemSetData> itemList = BuildChanelItemList();
                UpdateDisplayChanel(itemList);
                _main_form.CurrentUser.Configuration.UserSetting.ChanelItemSetting.ChanelItemSettingString.ProposedValue
                    = ChanelItemSetData.ToStrings(itemList);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                UiErrorHelper.HandExceptionSafely(this._main_form, ex);
            }
        }

        private void ActiveUser_PersonalInfoChanged(object sender, PropertiesChangedEventArgs e)
        {
            // Only the changed properties are refreshed: the nickname, the mood phrase from the
            // "impresa" property, and the portrait, which also repaints its button.
            UiErrorHelper.HandEventSafely(_main_form, delegate
                {
                    if (e.ContainsProperty("nickname"))
                    {
                        ctlNickname.DisplayName = _main_form.AccountManager.CurrentUser.Nickname;
                    }

                    if (e.ContainsProperty("impresa"))
                    {
                        SetMoodPhrase(_main_form.AccountManager.CurrentUser.Presence.MoodPhrase.Value);
                    }

                    if (e.ContainsProperty("Portrait"))
                    {
                        this._portrait_button.Icon = _main_form.AccountManager.CurrentUser.PersonalInfo.PortraitSmallMedium;
                        this.Invalidate(this._portrait_button.Rectangle);
                    }
                });
        }

        internal void UpdateUserStatusText(string text)
        {
            // The status text is shown by the nickname control alongside the display name.
            this.ctlNickname.OnlineStatusText = text;
        }

        private void displayPersonalMessage_TextBoxAccepted(object sender, System.EventArgs e)
        {
            // Accepting the mood text box sends its text as the new mood phrase.
            TryChangeMoodPhrase(this.ctlMoodPhrase.Text);
        }

        /// <summary>
        /// The trimmed phrase is shown at once, before the server answers. If the request fails,
        /// synchronously or through ZenmevioError, the display reverts to the phrase stored on the
        /// presence; a null phrase also lands there through Trim throwing.
        /// </summary>
        private void TryChangeMoodPhrase(string phrase)
        {
            try
            {
                phrase = phrase.Trim();
                AsyncBizOperation ao = new AsyncBizOperation();
                ao.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(ChangeMoodPhrase_ZenmevioError);
                SetMoodPhrase(phrase);
                _main_form.AccountManager.CurrentUser.Presence.AsyncChangeMoodPhrase(phrase, ao);
            }
            catch
            {
                ChangeMoodPhrase_ZenmevioError(this, null);
            }
        }

        private void SetMoodPhrase(string text)
        {
            this.ctlMoodPhrase.Text = text;
        }

        private void ChangeMoodPhrase_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            // The stored presence phrase is put back into the text box, undoing the optimistic
            // display set in TryChangeMoodPhrase.
            UiErrorHelper.HandEventSafely(_main_form, delegate
                { SetMoodPhrase((string)_main_form.AccountManager.CurrentUser.Presence.MoodPhrase); });
        }

        public bool HideAdv
        {
            get
            {
                // A panel counts as hidden when its size is empty or it is not visible.
                return (this._adv_panel._size == Size.Empty) || !this._adv_panel.Visible;
            }
            set
            {
                // The setter changes only the advert state and passes the channel panel's current
                // state through unchanged.
                HideChanelAndAdvertisement(this.HideChanel, value);
            }
        }

        public bool HideChanel
        {
            get
            {
                return (this._chanel_panel._size == Size.Empty) || !this._chanel_panel.Visible;
            }
            set
            {
                HideChanelAndAdvertisement(value, this.HideAdv);
            }
        }

        public bool HdieAll
        {
            get
            {
                return this.HideAdv && this.HideChanel;
            }
            set
            {
                // Setting this property to true hides both panels, and setting it to false shows
                // both. Each half is still subject to the CanHide checks.
                HideChanelAndAdvertisement(value, value);
            }
        }

        public bool CanHideAdv
        {
            get
            {
                // Hiding is allowed only when the group panel's style defines a layout position
                // with this name, the same name that HideChanelAndAdvertisement raises.
                return this._group_panel.Style.Positions.ContainsKey("HideAdvertisement");
            }
        }

        public bool CanHideChanel
        {
            get
            {
                return this._group_panel.Style.Positions.ContainsKey("HideChanel");
            }
        }

        public bool CanChangeColor
        {
            get
            {
                return true;
            }
        }

        public string SkinColor
        {
            get
            {
                // The getter returns the saved colour setting. The setter only applies a colour to
                // the display and does not write it to the setting.
                return _main_form.CurrentUser.Configuration.UserSetting.ColorSetting;
            }
            set
            {
                if (CanChangeColor)
                {
                    ChangeSkinColor(value);
                }
            }
        }
        public void HideChanelAndAdvertisement(bool hideChanel, bool hideAdvertisement)
        {
            // A request the theme cannot lay out is turned into "show". The four combinations map
            // to the position names "HideAll", "HideChanel", "HideAdvertisement" and "default".
            hideChanel = CanHideChanel ? hideChanel : false;
            hideAdvertisement = CanHideAdv ? hideAdvertisement : false;
            if (hideChanel && hideAdvertisement != false)
            {
                this._chanel_panel.Visible = false;
                this._adv_panel.Visible = false;
                RaiseHideAdvChanel("HideAll");
            }
            else if (hideChanel)
            {
                this._chanel_panel.Visible = false;
                this._adv_panel.Visible = true;
                RaiseHideAdvChanel("HideChanel");
            }
            else if (hideAdvertisement)
            {
                this._chanel_panel.Visible = true;
                this._adv_panel.Visible = false;
                RaiseHideAdvChanel("HideAdvertisement");
            }
            else
            {
                this._chanel_panel.Visible = true;
                this._adv_panel.Visible = true;
                RaiseHideAdvChanel("default");
            }
            //Cool模式下隐藏频道栏，激活好友栏
            if (hideChanel || CurrentUser.Configuration.UserSetting.SkinSetting.CurrentSkinName.ProposedValue == "cool")
            {
                // Hiding the channel strip, or using the "cool" skin, forces the friend tab
                // active, so a channel view is not left showing while its strip is hidden.
                ActiveFriendTab();
            }
            Invalidate();
        }

        public void ShowExceptionMessage(string msg)
        {
            // Errors are shown through the main form's unified message box, with this window as
            // owner.
            _main_form.UnifiedMessageBox.ShowError(this, msg);
        }

        bool IsLogonForm
        {
            get
            {
                //登录界面是 EntryPointControl
                return Controls[0] is EntryPointControl;
            }
        }

        protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message m)
        {
			// A system key press with bit 0x80000 of LParam set opens the main menu. Returning
			// true consumes the message so base processing does not see it.
			if (m.Msg == 0x0104) // WM_SYSKEYDOWN
			{
				if (((int)m.LParam & 0x80000) == 0x80000)
				{
					// The menu is opened only when its button is visible, the logon screen is not
					// showing and the menu is not already open.
					if (_menu_button.Visible && !IsLogonForm && !_main_form.MainMenu.Visible)
					{
						_menu_button.OnMouseClick(null);
						return true;
					}
				}
			}

            return base.ProcessKeyPreview(ref m);
        }

		private void MainUIForm_KeyDown(object sender, KeyEventArgs e)
		{
			// Function-key shortcuts work only outside the logon screen and only while the user is
			// logged on.
			if (IsLogonForm)
			{
				return;
			}
            
            if (CurrentUser.Status != UserAccountStatus.LoggedOn)
            {
                return;
            }

			if (e.KeyCode == Keys.F3)
			{
				// F3 focuses the contact search box, and only while the contact sub-tab is down.
				if (_contact_push_button.Down)
				{
					((BListControlToolbar)ContactManager.ToolbarControl).SearchTextBox.Focus();
				}
			}
			else if(e.KeyCode == Keys.F5)
			{
                // F5 opens the main menu, with the same visibility checks as the system key
                // handling above.
                if (_menu_button.Visible
                    && !_main_form.MainMenu.Visible)
                {
                    _menu_button.OnMouseClick(null);
				}
			}
			else if (e.KeyCode == Keys.F6 && !e.Alt && !e.Control)
			{
				// F6, F7 and F8 are ignored when Alt or Control is held. F7 and F8 also require
				// the matching user capability before the button is clicked.
				this._chat_button.OnMouseClick(null);
			}
			else if (e.KeyCode == Keys.F7 && !e.Alt && !e.Control)
			{
				if (!CurrentUser.Capability.C_Ivr)
				{
					return;
				}

				this._phone_chat_button.OnMouseClick(null);
			}
			else if (e.KeyCode == Keys.F8 && !e.Alt && !e.Control)
			{
				if (!CurrentUser.Capability.B_BatchSendSms)
				{
					return;
				}
				this._sms_button.OnMouseClick(null);
			}
		}

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
        }
    }
}
