/*
 * Builds and drives a skinned main window: a header with portrait, nickname and mood phrase, a tab
 * strip that switches between contacts and groups, a scrollable strip of channel buttons, a hosted
 * list panel and an advertisement panel. The constructor creates every drawn element, registers it
 * with the element manager, applies the user's saved skin and colour, and wires events from the
 * owning main form's managers. Clicks on the tab and channel buttons swap which control fills the
 * central panel through PanelControl. HideChanelAndAdvertisement shows or hides the channel and
 * advertisement areas and raises HideAdvChanel so the group and channel panels can move to a
 * matching named position. Closing the window only hides it, and the system menu is rebuilt on
 * every request.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;

using Zenmevio.Client.Resource;
using WelreTia;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource.Application;
using Zenmevio.Client.Base;
using Zenmevio.Client.Pc.UIContactList;

namespace Zenmevio.Client.Pc
{
    public class MainUIForm : EForm
    {
        /// <summary>
        /// Raised by RaiseHideAdvChanel with one of the position names "HideAll", "HideChanel",
        /// "HideAdvertisement" or "default"; the group panel and the channel panel both subscribe
        /// in the constructor.
        /// </summary>
        public event PositionEventHandler HideAdvChanel;
        #region Const Variable
        private const int PORTRAIT_SIZE = 48;
        /// <summary>
        /// Window message used to pop up the window's system menu (for example from a right-click
        /// on the taskbar button); WndProc answers it with a custom menu.
        /// </summary>
        private const int WM_POPUPSYSTEMMENU = 0x313;
        /// <summary>
        /// WM_SYSCOMMAND and SC_CLOSE let WndProc catch close requests and turn them into hiding
        /// the window.
        /// </summary>
        private const int WM_SYSCOMMAND = 0x112;
        private const int SC_CLOSE = 0xF060;
        #endregion

        #region  Element
        /// <summary>
        /// Owning main form; every manager, menu and current-user value this window shows is
        /// reached through it.
        /// </summary>
        MainForm _main_form;

        ElementButton _close_button;
        ElementButton _minimize_button;
        ElementButton _title_menu_button;
        ElementButton _system_icon_button;
        ElementButton _chg_color_button;
        ElementButton _portrait_button;
        ElementButton _menu_button;
        ElementButton _add_button;
        ElementButton _chat_button;
        ElementButton _sms_button;
        ElementButton _phone_chat_button;
        ElementButton _scrollup_button;
        ElementButton _scrolldown_button;

        ElementPushButton _group_push_button;
        ElementPushButton _contact_push_button;
        ElementPushButton _chanel_tab_name;

        ElementSwitchButton _portrait_dropdown_buttons;

        AdvPanel _adv_panel;
        private GroupPanel _group_panel;
        private ChanelPanel _chanel_panel;
        #endregion

        #region Control Variable

        /// <summary>
        /// Channel tab buttons; index 0 is always the friend button created in the constructor, and
        /// the code that returns to the contact or group view relies on that slot.
        /// </summary>
        List<ElementPushButton> _chanel_buttons;
        #endregion

        #region Style Variable
        MoodPhaseStyle _mood_phrase_style;
        NickNameStyle _nick_name_style;
        #endregion

        #region Control
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panel1;
        private Zenmevio.Client.Pc.BizControls.BDisplayNameAndOnlineStatus ctlNickname;
        private Zenmevio.Client.Pc.BizControls.BDisplayPersonalMessage ctlMoodPhrase;
        private Panel panel2;
        #endregion





        /// <summary>
        /// Write-only slot for whatever fills the central panel: the old content is removed, the
        /// new control is docked to fill, and a group or contact list also gets its manager's
        /// toolbar added next to it. Assigning null only empties the panel, which Dispose relies
        /// on.
        /// </summary>
        private Control PanelControl
        {
            set
            {
                // Controls.Clear detaches the previous list or channel control without disposing
                // it, so the managers that own those controls can hand them back later.
                this.panel1.Controls.Clear();
                
                if (value != null)
                {
                    this.panel1.Controls.Add(value);
                    value.Dock = DockStyle.Fill;

                    // Only the group list and the contact list have toolbars; channel controls are
                    // shown alone.
                    if (value is PersonalGroupEntryListControl)
                        this.panel1.Controls.Add(_main_form.PersonalGroupManager.ToolbarControl);
                    else if (value is ContactListControl)
                        this.panel1.Controls.Add(_main_form.ContactManager.ToolbarControl);
                }
            }
        }

        
        public MainUIForm(MainForm mainForm)
        {
            this._main_form = mainForm;
            // The designer panels must exist before the AdvPanel and GroupPanel below wrap them,
            // and the nickname and mood-phrase controls must exist before they are configured near
            // the end of the constructor.
            InitializeComponent();
            InitializeMyComponent();
            
            this.Icon = ZenmevioIcons.Logo;

            // 管理自己的皮肤
            ThemeManagerTemp.MainWindow = this;
            
            // The advertisement element wraps panel2, which later receives the main form's ad bar.
            _adv_panel = new AdvPanel(panel2);
            _adv_panel.NameID = "AdvPanel";
            this.AddElement(_adv_panel);

            // 添加Close按钮
            _close_button = new ElementButton();
            _close_button.NameID = "CloseButton";
            _close_button._tooltip = "关闭";
            _close_button.Click += new EventHandler(close_click);
            this.AddElement(_close_button);

            // 添加Minimize按钮
            _minimize_button = new ElementButton();
            _minimize_button.NameID = "MinButton";
            _minimize_button._tooltip = "最小化";
            _minimize_button.Click += new EventHandler(minimize_click);
            this.AddElement(_minimize_button);

            _title_menu_button = new ElementButton();
            _title_menu_button.NameID = "TitleMenuButton";
            _title_menu_button._tooltip = "菜单";
            _title_menu_button.Click += new EventHandler(menu_click);
            this.AddElement(_title_menu_button);

            _chg_color_button = new ElementButton();
            _chg_color_button.NameID = "ChangeColorButton";
            _chg_color_button._tooltip = "换色";
            _chg_color_button.Click += new EventHandler(changecolor_click);
            this.AddElement(_chg_color_button);

            _portrait_button = new ElementButton();
            _portrait_button.NameID = "PortraitButton";
            _portrait_button._tooltip = StringTable.User.TipPortrait;
            _portrait_button.Click += new EventHandler(portrait_click);
            // The portrait button starts with the current user's small-medium portrait;
            // ActiveUser_PersonalInfoChanged and Reset refresh it later.
            _portrait_button.Icon = _main_form.AccountManager.CurrentUser.PersonalInfo.PortraitSamllMedium; 
            this.AddElement(_portrait_button);

            //portrait下拉按钮
            _portrait_dropdown_buttons = new ElementSwitchButton();
            _portrait_dropdown_buttons.NameID = "PortraitDropDown";
            _portrait_dropdown_buttons._tooltip = "下拉框";
            _portrait_dropdown_buttons.SwitchOn += new EventHandler(_portrait_dropdown_buttons_SwitchOn);
            _portrait_dropdown_buttons.SwitchOff += new EventHandler(_portrait_dropdown_buttons_SwitchOff);
            AddElement(_portrait_dropdown_buttons);

            // The group panel wraps panel1, the host of PanelControl, and follows HideAdvChanel so
            // the list area can change position when other areas are hidden.
            _group_panel = new GroupPanel(panel1);
            _group_panel.NameID = "GroupPanel";

            HideAdvChanel += _group_panel.OnPositionChanged;
            AddElement(_group_panel);

            // Shows the active channel's name in place of the contact and group tabs; it is
            // disabled so it cannot be clicked and stays hidden until chanel_click shows it.
            _chanel_tab_name = new ElementPushButton();
            _chanel_tab_name.NameID = "ChanelNameTab";
            _chanel_tab_name._font = Font;
            _chanel_tab_name.State = ElementButton.ButtonState.STATE_DISABLE;
            _chanel_tab_name.Visible = false;
            AddElement(_chanel_tab_name);

            _group_push_button = new ElementPushButton();
            _group_push_button.NameID = "GroupButton";
            _group_push_button.Click += new EventHandler(group_click);
            _group_push_button.Text = "飞信群";
            _group_push_button._font = this.Font;
            this.AddElement(_group_push_button);

            _contact_push_button = new ElementPushButton();
            _contact_push_button.NameID = "ContactButton";
            _contact_push_button.Click += new EventHandler(contact_click);
            _contact_push_button.Text = "联系人";
            _contact_push_button._font = this.Font;
            this.AddElement(_contact_push_button);

            _chanel_buttons = new List<ElementPushButton>();

            // The friend button is the fixed first channel: pressing it releases the other channel
            // buttons, and clicking it returns to the contact or group list.
            ElementPushButton btn = new ElementPushButton();
            btn.NameID = "FriendButton";
            btn._tooltip = "好友列表";
            btn._buttonID = 0; // always on the first
            btn.ButtonDown += this.Chanel_ButtonDown;
            btn.Click += this.friend_click;
            _chanel_buttons.Add(btn);
            this.AddElement(btn);

            // The scroll buttons start hidden; the channel panel is handed references to them
            // below and they scroll its items when clicked.
            _scrollup_button = new ElementButton();
            _scrollup_button.NameID = "ChanelScrollUp";
            _scrollup_button.Visible = false;
            this.AddElement(_scrollup_button);

            _scrolldown_button = new ElementButton();
            _scrolldown_button.NameID = "ChanelScrollDown";
            _scrolldown_button.Visible = false;
            this.AddElement(_scrolldown_button);

            // The channel panel starts with only the friend button; Event_OnChannelRetrived
            // appends one button per channel later.
            _chanel_panel = new ChanelPanel();
            _chanel_panel.NameID = "ChanelPanel";
            _chanel_panel.Items.Add(_chanel_buttons[0]);
            
            _scrollup_button.Click += new EventHandler(_chanel_panel.ScrollUp);
            _scrolldown_button.Click += new EventHandler(_chanel_panel.ScrollDown);

            HideAdvChanel += _chanel_panel.OnPositionChanged;
            
            _chanel_panel._scrolldown = _scrolldown_button;
            _chanel_panel._scrollup = _scrollup_button;

            this.AddElement(_chanel_panel);

            _add_button = new ElementButton();
            _add_button.NameID = "AddButton";
            _add_button._tooltip = "添加联系人";
            // The add, chat, SMS and phone buttons forward their clicks straight to handlers on
            // the contact manager and the user info control, which requires those managers to be
            // of these concrete types.
            _add_button.Click += new System.EventHandler(((ContactManager)_main_form.ContactManager).miAddContact_Click);
            this.AddElement(_add_button);

            _chat_button = new ElementButton();
            _chat_button.NameID = "ChatButton";
            _chat_button._tooltip = StringTable.User.TipToolIm;
            _chat_button.Click += new System.EventHandler(((BUserInfoControl)_main_form.AccountManager.UserInfoControl).toolIm_Click);
            this.AddElement(_chat_button);

            _sms_button = new ElementButton();
            _sms_button.NameID = "SmsButton";
            _sms_button._tooltip = StringTable.User.TipToolSms;    
            _sms_button.Click += new System.EventHandler(((BUserInfoControl)_main_form.AccountManager.UserInfoControl).toolSms_Click);
            this.AddElement(_sms_button);

            _phone_chat_button = new ElementButton();
            _phone_chat_button.NameID = "PhonechatButton";
            _phone_chat_button._tooltip = StringTable.User.TipToolIvr;
            _phone_chat_button.Click += new System.EventHandler(((BUserInfoControl)_main_form.AccountManager.UserInfoControl).toolIVR_Click);
            this.AddElement(_phone_chat_button);

            _menu_button = new ElementButton();
            _menu_button.NameID = "MenuButton";
            _menu_button._tooltip = "主菜单";
            _menu_button.Text = "菜单";
            _menu_button._font = this.Font;
            _menu_button.Click += new EventHandler(menu_click);
            this.AddElement(_menu_button);

            


            // These subscriptions come before LoadSkin so that style changes raised while the
            // theme is applied already recolour the nickname and mood-phrase controls.
            NickNameStyle.Instance.StyleChanged += NickNameStyle_StyleChanged;
            MoodPhaseStyle.Instance.StyleChanged += MoodPhaseStyle_StyleChanged;
            
            LoadSkin();

            // The saved colour is applied after LoadSkin because the SkinColor setter checks
            // CanChangeColor, which reads the change-colour button's style size and visibility.
            SkinColor = _main_form.CurrentUser.Configuration.UserSetting.ColorSetting;
            _main_form.AccountManager.CurrentUser.PersonalInfo.PropertiesChanged += ActiveUser_PersonalInfoChanged;

            ctlNickname.ToolTipText = StringTable.User.TipNickname;
            ctlNickname.DisplayName = _main_form.AccountManager.CurrentUser.Nickname;

            // The status text is wrapped in parentheses, matching the designer's default form
            // "(…)".
            ctlNickname.OnlineStatusText = "(" + _main_form.AccountManager.EntryPointControl.InitStatusText + ")";
            // This overrides the unlimited MaxLength set in InitializeMyComponent, so a mood
            // phrase typed here is capped at 256 characters.
            ctlMoodPhrase.MaxLength = 256;
            ctlMoodPhrase.ToolTipText = StringTable.User.TipMoodPhrase;
            ctlMoodPhrase.EmptyPersonalMessageText = StringTable.User.UI_MoodPhraseHint;

            this.SetMoodPhrase(_main_form.AccountManager.CurrentUser.Presence.MoodPhrase);

            // The ad bar belongs to the main form; Dispose removes it from panel2 again before the
            // form is torn down.
            this.panel2.Controls.Add(_main_form.AdBar.Bar);
            _main_form.AdBar.Bar.Dock = DockStyle.Fill;
            _main_form.AdBar.Bar.Padding = new Padding(0);

            // Closed puts the drop-down switch back up, and Closing stops the menu from closing
            // itself when the click lands on that switch.
            _main_form.PortraitDropDownMenu.Closed += PortraitDropDownMenu_Closed;
            _main_form.PortraitDropDownMenu.Closing += new ToolStripDropDownClosingEventHandler(PortraitDropDownMenu_Closing);
        }
        
        /// <summary>
        /// Copies the mood-phrase text colour from the shared style whenever the theme changes it.
        /// </summary>
        private void MoodPhaseStyle_StyleChanged(object sender, EventArgs e)
        {
            this.ctlMoodPhrase.ForeColor = MoodPhaseStyle.Instance._textColor;
        }

        /// <summary>
        /// Copies the nickname and status colours and the drop-down image from the shared style;
        /// when the theme supplies no image, the default image from the user info control's
        /// resources is used, so the button never goes without one.
        /// </summary>
        private void NickNameStyle_StyleChanged(object sender, EventArgs e)
        {
            this.ctlNickname.DisplayNameForeColor = NickNameStyle.Instance._displayNameColor;
            this.ctlNickname.OnlineStatusTextForeColor = NickNameStyle.Instance._onlineStatusColor;

            this.ctlNickname.DropDownButtonImage = NickNameStyle.Instance._dropDownImage;
            if (this.ctlNickname.DropDownButtonImage == null)
            {
                ComponentResourceManager resources = new ComponentResourceManager(typeof(BUserInfoControl));
                this.ctlNickname.DropDownButtonImage = ((System.Drawing.Image)(resources.GetObject("ctlNickname.DropDownButtonImage")));
            }
        }

        /// <summary>
        /// Applies the skin named in the current user's settings through the theme manager, which
        /// reaches this form through ThemeManagerTemp.MainWindow.
        /// </summary>
        private void LoadSkin()
        {
            string theme = (string)_main_form.CurrentUser.Configuration.UserSetting.SkinSetting.CurrentSkinName;
            ThemeManagerTemp.ApplyTheme(theme);
        }

        

        /// <summary>
        /// Tells the group and channel panels which named position to use; nothing happens when no
        /// one is subscribed.
        /// </summary>
        private void RaiseHideAdvChanel(string eventName)
        {
            if(HideAdvChanel != null)
                HideAdvChanel(this, new PositionEventArgs(eventName));
        }

        /// <summary>
        /// Converts a colour string to hue, saturation and luminance and recolours both this window
        /// and the global theme. A result of exactly 0, 0, 0 is taken as nothing to apply and
        /// changes nothing.
        /// </summary>
        private void ChangeSkinColor(string color)
        {
            HSL hsl = ThemeManagerTemp.GetHSLFromColorString(color);
            int h = hsl.Hue;
            double s = hsl.Saturation;
            double l = hsl.Luminance;

            if (h == 0 && s == 0 && l == 0) return;
            
            this.ChangeThemeColor(h, s, l);
            ThemeManager.ChangeThemeColor(h, s, l);

        }

        #region WinProc and system menu operation

        private void restoreButton_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Normal;
        }

        /// <summary>
        /// The menu is rebuilt each time so its enabled states match the current window state:
        /// Restore is enabled only while minimized and Minimize only while not minimized, so
        /// exactly one of them is usable. Close always routes to close_click and shows Alt+F4 as
        /// its shortcut.
        /// </summary>
        private ContextMenu CreateSystemMenu()
        {
            ContextMenu systemMenu = new ContextMenu();

            MenuItem restoreMenuItem = new MenuItem(Zenmevio.Client.Resource.StringTable.XFormMenu.Restore, new EventHandler(restoreButton_Click));
            if (this.WindowState == FormWindowState.Minimized)
            {
                restoreMenuItem.Enabled = true;
            }
            else
            {
                restoreMenuItem.Enabled = false;
            }
            systemMenu.MenuItems.Add(restoreMenuItem);

            MenuItem minimizeMenuItem = new MenuItem(Zenmevio.Client.Resource.StringTable.XFormMenu.Minimize, new EventHandler(minimize_click));
            if (this.WindowState != FormWindowState.Minimized)
            {
                minimizeMenuItem.Enabled = true;
            }
            else
            {
                minimizeMenuItem.Enabled = false;
            }
            systemMenu.MenuItems.Add(minimizeMenuItem);

            MenuItem separatorMenuItem = new MenuItem("-");
            systemMenu.MenuItems.Add(separatorMenuItem);

            MenuItem closeMenuItem = new MenuItem(Zenmevio.Client.Resource.StringTable.XFormMenu.Close, new EventHandler(close_click));
            closeMenuItem.Shortcut = Shortcut.AltF4;
            systemMenu.MenuItems.Add(closeMenuItem);

            return systemMenu;
        }

        /// <summary>
        /// Replaces the system's default handling of two messages: the system-menu popup request
        /// shows the custom menu, and close commands hide the window instead of destroying it. All
        /// other messages go to the base handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_POPUPSYSTEMMENU)
            {
                ContextMenu systemMenu = this.CreateSystemMenu();

                // The menu is placed at the mouse position, converted from screen to client
                // coordinates because ContextMenu.Show takes a point relative to the control.
                Point pos = Point.Empty;
                pos = Cursor.Position;
                pos = this.PointToClient(pos);

                if (this.Visible)
                {
                    systemMenu.Show(this, pos);
                }
                // The message is swallowed even when the window is hidden, so no default system
                // menu appears in that case either.
                return;
            }
            else if (m.Msg == WM_SYSCOMMAND)
            {
                // Only a WParam exactly equal to SC_CLOSE is taken over here; any other system
                // command falls through to the base handler.
                if ((m.WParam.ToInt32() == SC_CLOSE))
                {
                    this.close_click(this, EventArgs.Empty);
                    return;
                }
            }
            base.WndProc(ref m);
        }
        #endregion

        /// <summary>
        /// Handles theme XML elements for this form: only elements named "Control" whose id is
        /// NickName, MoodPhrase, ListControlToolbar or Misc are passed to the matching shared style
        /// singleton. Any other element or id is ignored, and the base implementation is not
        /// called.
        /// </summary>
        protected override void SetStyle(XmlElement elem)
        {
            EStyleBase styleBase = null;
            string id = elem.GetAttribute("id");

            if ("Control" == elem.Name)
            {
                if ("NickName" == id)
                {
                    styleBase = NickNameStyle.Instance;
                }
                else if ("MoodPhrase" == id)
                {
                    styleBase = MoodPhaseStyle.Instance;
                }
                else if ("ListControlToolbar" == id)
                {
                    styleBase = ListControlToolbarStyle.Instance;
                }
                else if ("Misc" == id)
                {
                    styleBase = MiscStyle.Instance;
                }

                if (null != styleBase)
                {
                    styleBase.SetStyle(elem);
                }
            }
        }

        /// <summary>
        /// The toolbar and misc styles are recoloured before the base class recolours the form's
        /// own elements.
        /// </summary>
        public override void ChangeThemeColor(int hue, double sat, double lum)
        {
            ListControlToolbarStyle.Instance.ChangeColor(hue, sat, lum);
            MiscStyle.Instance.ChangeColor(hue, sat, lum);
            base.ChangeThemeColor(hue, sat, lum);
        }

        public override void SetTheme(XmlElement elem)
        {
            base.SetTheme(elem);
        }

        private void MainUIForm_LocationChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Places the nickname and mood-phrase controls from their styles' rectangle and alignment
        /// settings, converted to window coordinates for the current form size. It is hooked up in
        /// the Load handler, so it only runs after the form has loaded.
        /// </summary>
        private void MainUIForm_SizeChanged(object sender, EventArgs e)
        {
            Rectangle rc = EStyleBase.StyleRectToWindowRect(
                new Rectangle(NickNameStyle.Instance._location, NickNameStyle.Instance._size),
                NickNameStyle.Instance._xAlignment, NickNameStyle.Instance._yAlignment, 
                NickNameStyle.Instance._horAlignment, NickNameStyle.Instance._verAlignment,
                new Size(this.Width, this.Height));

            this.ctlNickname.Location = rc.Location;
            this.ctlNickname.Size = rc.Size;

            // The tooltip is set again on every resize, so it matches the string table at that
            // moment.
            ctlMoodPhrase.ToolTipText = StringTable.User.TipMoodPhrase;

            rc = EStyleBase.StyleRectToWindowRect(
                new Rectangle(MoodPhaseStyle.Instance._location, MoodPhaseStyle.Instance._size),
                MoodPhaseStyle.Instance._xAlignment, MoodPhaseStyle.Instance._yAlignment,
                MoodPhaseStyle.Instance._horAlignment, MoodPhaseStyle.Instance._verAlignment,
                new Size(this.Width, this.Height));

            this.ctlMoodPhrase.Location = rc.Location;
            this.ctlMoodPhrase.Size = rc.Size;
        }

        /// <summary>
        /// Sets the start-up view, with the contact tab pressed, the friend channel pressed and the
        /// contact list in the central panel, and then applies the user's saved hidden-tab and
        /// hidden-banner settings. Those settings can switch the view again through
        /// HideChanelAndAdvertisement.
        /// </summary>
        private void MainUIForm_Load(object sender, EventArgs e)
        {
            this.SizeChanged += this.MainUIForm_SizeChanged;
            
            this.LocationChanged += this.MainUIForm_LocationChanged;
            this._contact_push_button.Down = true;
            this._chanel_buttons[0].Down = true;
            PanelControl = _main_form.ContactManager.ContactListControl; 

            
            HideChanelAndAdvertisement(_main_form.CurrentUser.Configuration.UserSetting.HiddenTab,
                _main_form.CurrentUser.Configuration.UserSetting.HiddenBanner);
            
        }

        /// <summary>
        /// Hides the window and never closes it; the system menu and WndProc also route close
        /// requests here, so the form and its state stay alive.
        /// </summary>
        public void close_click(object sender, EventArgs e)
        {
            this.Visible = false;
        }

        public void minimize_click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        //
        // Switches to the group view
        //
        public void group_click(object sender, EventArgs e)
        {
            // The two tabs are set as a pair so that exactly one is down; friend_click then reads
            // _group_push_button.Down to pick which list to show.
            _contact_push_button.Down = false;
            _group_push_button.Down = true;
            // Records which element the element manager should rearrange next.
            ElementMgr._rearrange_element = _group_push_button;
            friend_click(this._chanel_buttons[0], EventArgs.Empty);
        }

        //
        // Switches to the contact view
        //
        public void contact_click(object sender, EventArgs e)
        {
            // Mirror of group_click: the contact tab is pressed, the group tab is released, and
            // friend_click then shows the contact list.
            _contact_push_button.Down = true;
            _group_push_button.Down = false;
            ElementMgr._rearrange_element = _contact_push_button;
            friend_click(this._chanel_buttons[0], EventArgs.Empty);
        }

        /// <summary>
        /// Gives the channel buttons radio behaviour: every other entry in _chanel_buttons is
        /// released and the pressed one is left alone. Null entries are skipped; if the sender is
        /// not an ElementPushButton, btn is null and every button is released.
        /// </summary>
        public void Chanel_ButtonDown(object sender, EventArgs e)
        {
            ElementPushButton btn = sender as ElementPushButton;
            for (int i = 0; i < _chanel_buttons.Count; i++)
            {
                if (_chanel_buttons[i]!=null && _chanel_buttons[i] != btn)
                {
                    _chanel_buttons[i].Down = false;
                }
            }
        }

        /// <summary>
        /// Returns from a channel to the list view: the contact and group tabs come back, the
        /// channel name tab is hidden, and the group list or the contact list is shown depending on
        /// whether the group tab is down.
        /// </summary>
        public void friend_click(object sender, EventArgs e)
        {
            _group_push_button.Visible = true;
            _contact_push_button.Visible = true;
            _chanel_tab_name.Visible = false;


            if (_group_push_button.Down)
            {
                PanelControl = _main_form.PersonalGroupManager.PersonalGroupEntryListControl;
            }
            else
            {
                PanelControl = _main_form.ContactManager.ContactListControl;
            }
        }

        /// <summary>
        /// Shows the channel whose ID is the clicked button's NameID. The channel object is created
        /// on first use, its control is placed in the central panel before Load is called with the
        /// channel's URI and arguments, and the name tab shows the channel's text. An unknown ID
        /// changes nothing beyond hiding the tabs, and any exception is passed to the UI error
        /// helper.
        /// </summary>
        public void chanel_click(object sender, EventArgs e)
        {
            _group_push_button.Visible = false;
            _contact_push_button.Visible = false;
            _chanel_tab_name.Visible = true;
            try
            {
                ElementPushButton btn = sender as ElementPushButton;
                string chanelID = btn.NameID;
                ChannelItem chanel = _main_form.InnerChannelManager.Items.IndexOf(chanelID);
                if (chanel != null)
                {
                    if (chanel.Channel == null)
                        chanel.CreateChannel();

                    Control chanelControl = chanel.Channel.ChannelControl;
                    chanelControl.Dock = DockStyle.Fill;

                    PanelControl = chanelControl;
                    chanel.Channel.Load(chanel.StrUri, chanel.Args);
                    _chanel_tab_name.Text = chanel.Text;
                    // Only the name tab's rectangle is redrawn, because the tab is drawn by the
                    // form rather than being a child control.
                    this.Invalidate(_chanel_tab_name.Rectangle);
                }
            }
            catch (Exception error)
            {
                UiErrorHelper.HandExceptionSafely(_main_form, error);
            }
        }

        #region "event handler for portrait dropdown switch button"
        public void _portrait_dropdown_buttons_SwitchOn(object sender, EventArgs e)
        {
            // The menu opens at the portrait button's left edge, just below the bottom of the
            // drop-down switch, converted to screen coordinates for ToolStripDropDown.Show.
            Point pos = this.PointToScreen(new Point(_portrait_button._location.X, _portrait_dropdown_buttons._location.Y + _portrait_dropdown_buttons._size.Height));
            _main_form.PortraitDropDownMenu.Show(pos, ToolStripDropDownDirection.BelowRight);
        }

        public void _portrait_dropdown_buttons_SwitchOff(object sender, EventArgs e)
        {
            _main_form.PortraitDropDownMenu.Close();
        }

        private void PortraitDropDownMenu_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            _portrait_dropdown_buttons.Down = false;
        }

        /// <summary>
        /// Keeps the menu open when it would auto-close because the user clicked the drop-down
        /// switch itself; that click then reaches the switch, whose SwitchOff closes the menu with
        /// CloseCalled. Without this, the menu would close, Closed would release the switch, and
        /// the same click would open it again. Closes asked for in code are never cancelled, and
        /// nothing is done once the form is disposed.
        /// </summary>
        private void PortraitDropDownMenu_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            if (this.IsDisposed)
                return;

            // Cancel menu closing when the menu is closed due to the user clicking the Element
            if (e.CloseReason != ToolStripDropDownCloseReason.CloseCalled)
            {
                Point p = this.PointToClient(Cursor.Position);
                // Both conditions must hold: the cursor is inside the switch's rectangle and the
                // reason is an application click. A click anywhere else, or another reason such as
                // a key press, lets the menu close.
                if (ElementsManager.PointInRect(p, _portrait_dropdown_buttons.Rectangle) 
                    &&  e.CloseReason == ToolStripDropDownCloseReason.AppClicked)
                {
                    e.Cancel = true;
                }
                else
                {
                    e.Cancel = false;
                }
            }
        }
        #endregion
        /// <summary>
        /// Shared by the title-bar menu button and the bottom menu button. The menu opens at the
        /// sender's top-left corner, upward for the bottom button and, for the title button,
        /// downward from its bottom edge. The sender must be an ElementButton.
        /// </summary>
        public void menu_click(object sender, EventArgs e)
        {
            ElementButton btn = sender as ElementButton;
            Point pos = new Point( btn._location.X, btn._location.Y);
            ToolStripDropDownDirection dir = ToolStripDropDownDirection.AboveRight;
            if (btn.NameID == "TitleMenuButton")
            {
                pos.Y += btn._size.Height;
                dir = ToolStripDropDownDirection.BelowRight;
            }

            Point clienPos = this.PointToScreen(pos);
            
            
            _main_form.MainMenu.Show(clienPos, dir);
        }

        /// <summary>
        /// Opens the colour menu just below the change-colour button, aligned to its left edge.
        /// </summary>
        public void changecolor_click(object sender, EventArgs e)
        {
            Point pos = this.PointToScreen(new Point(_chg_color_button._location.X, _chg_color_button._location.Y + _chg_color_button._size.Height));
            _main_form.ChangeColorMenu.Show(pos, ToolStripDropDownDirection.BelowRight);
        }

        public void portrait_click(object sender, EventArgs e)
        {
          _main_form.ShowOptions("PsGeneral");   
        }

        /// <summary>
        /// Called with a ChannelItem as the sender when that channel's logo arrives: the channel
        /// button with the same ID gets the logo and only its rectangle is redrawn. A null logo,
        /// another sender type or a missing button changes nothing.
        /// </summary>
        public void Event_OnChannelLogoUpdated(object sender, EventArgs e)
        {
            try
            {
                ChannelItem chanel = sender as ChannelItem;
                if (chanel != null)
                {
                    if (chanel.Logo != null)
                    {
                        ElementPushButton btn = (ElementPushButton)ElementMgr.Controls.Search(chanel.ID);
                        if (btn != null)
                        {
                            btn.Icon = chanel.Logo;
                            this.Invalidate(btn.Rectangle);
                        }
                    }
                }
            }
            catch (Exception exp)
            {                
                UiErrorHelper.HandExceptionSafely(_main_form, exp);
            }
        }

        /// <summary>
        /// Builds the channel buttons from the main form's channel list: an existing button with
        /// the channel's ID is reused, otherwise a new one is registered with the element manager
        /// and the channel panel. Each button is appended to _chanel_buttons and given its index
        /// there as _buttonID; for example, with only the friend button at index 0, two new
        /// channels get IDs 1 and 2.
        /// </summary>
        public void Event_OnChannelRetrived(object sender, EventArgs e)
        {
            try
            {
                ElementPushButton btn;
                foreach (ChannelItem chanel in _main_form.InnerChannelManager.Items)
                {
                    btn = (ElementPushButton)ElementMgr.Controls.Search(chanel.ID);
                    if (btn == null)
                    {
                        btn = new ElementPushButton();
                        AddElement(btn);
                        _chanel_panel.Items.Add(btn);
                    }
                    btn.NameID = chanel.ID;
                    btn._tooltip = chanel.Tip;
                    btn.ButtonDown += this.Chanel_ButtonDown;
                    btn.Click += this.chanel_click;
                    _chanel_buttons.Add(btn);
                    btn._buttonID = _chanel_buttons.IndexOf(btn);
                    // A theme entry whose key is the channel ID styles the button; otherwise it
                    // copies the friend button's style, so every channel button has some style.
                    XmlElement xe = ThemeManagerTemp.FindElementConfig(chanel.ID);
                    if (xe != null)
                    {
                        btn._style.SetStyle(xe);
                    }
                    else
                    {
                        btn._style.Clone(this._chanel_buttons[0]._style);
                    }
                    // The icon starts empty; Event_OnChannelLogoUpdated fills it in once the logo
                    // arrives.
                    btn.Icon = null;
                    btn.OnSizeChanged(Width, Height);
                }
                // The panel is rearranged and resized once after the loop so that all added
                // buttons are laid out together.
                ElementMgr.RearrangeElement(this._chanel_panel);
                _chanel_panel.OnSizeChanged(Width, Height);
            }
            catch (Exception exp)
            {
                UiErrorHelper.HandExceptionSafely(_main_form, exp);
            }
        }

        #region Personal Info Notification

        /// <summary>
        /// Refreshes only the parts that changed: "nickname" updates the displayed name, "impresa"
        /// the mood phrase and "Portrait" the portrait button, which is then redrawn. The work runs
        /// inside the UI error helper's safe event wrapper.
        /// </summary>
        private void ActiveUser_PersonalInfoChanged(object sender, PropertiesChangedEventArgs e)
        {
            UiErrorHelper.HandEventSafely(this._main_form, delegate()
            {
                if (e.ContainsProperty("nickname"))
                {
                    this.ctlNickname.DisplayName = this._main_form.AccountManager.CurrentUser.Nickname;
                }
                if (e.ContainsProperty("impresa"))
                {
                    this.SetMoodPhrase(this._main_form.AccountManager.CurrentUser.Presence.MoodPhrase);
                }
                if (e.ContainsProperty("Portrait"))
                {
                    this._portrait_button.Icon = _main_form.AccountManager.CurrentUser.PersonalInfo.PortraitSamllMedium;
                    this.Invalidate(_portrait_button.Rectangle);
                }
            });
        }

        /// <summary>
        /// Replaces the status text exactly as given; unlike the constructor, no parentheses are
        /// added here.
        /// </summary>
        internal void UpdateUserStatusText(string text)
        {
            this.ctlNickname.OnlineStatusText = text;
        }

        private void displayPersonalMessage_TextBoxAccepted(object sender, EventArgs e)
        {
            this.TryChangeMoodPhrase(ctlMoodPhrase.Text);
        }

        #endregion

        #region MoodPhrase: Modification & Event Listening

        /// <summary>
        /// Trims the phrase, shows it at once, and then asks the server to change it. If the
        /// request reports an error, or anything here throws (a null phrase fails at Trim),
        /// ChangeMoodPhrase_ZenmevioError puts back the phrase currently held in Presence.
        /// </summary>
        private void TryChangeMoodPhrase(string phrase)
        {
            try
            {
                phrase = phrase.Trim();
                AsyncBizOperation op = new AsyncBizOperation();
                op.ZenmevioError += this.ChangeMoodPhrase_ZenmevioError;
                SetMoodPhrase(phrase);
                _main_form.AccountManager.CurrentUser.Presence.AsyncChangeMoodPhrase(phrase, op);
            }
            catch
            {
                // Passing null event arguments works because the error handler never reads them.
                this.ChangeMoodPhrase_ZenmevioError(this, null);
            }
        }

        private void SetMoodPhrase(string text)
        {
            this.ctlMoodPhrase.Text = text;
        }

        /// <summary>
        /// Restores the mood-phrase control from the presence value, which undoes the text shown by
        /// TryChangeMoodPhrase.
        /// </summary>
        private void ChangeMoodPhrase_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            UiErrorHelper.HandEventSafely(_main_form, delegate
            {
                SetMoodPhrase(_main_form.AccountManager.CurrentUser.Presence.MoodPhrase);
            });
        }
        #endregion

        #region "Property Definition"
        /// <summary>
        /// True when the advertisement area has no size or is hidden. Setting it keeps the current
        /// channel state and calls HideChanelAndAdvertisement.
        /// </summary>
        public bool HideAdv
        {
            get
            {
                return (_adv_panel._size == Size.Empty)
                    || !_adv_panel.Visible;
            }
            set
            {
                HideChanelAndAdvertisement(this.HideChanel, value);
            }
        }

        /// <summary>
        /// True when the channel panel has no size or is hidden. Setting it keeps the current
        /// advertisement state.
        /// </summary>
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

        /// <summary>
        /// True only when both areas are hidden; setting it hides or shows both together.
        /// </summary>
        public bool HdieAll
        {
            get
            {
                return (this.HideAdv && this.HideChanel);
            }
            set
            {
                HideChanelAndAdvertisement(value, value);
            }
        }

        /// <summary>
        /// A hide option is available only if the group panel's style defines the position with the
        /// same name that HideChanelAndAdvertisement raises.
        /// </summary>
        public bool CanHideAdv
        {
            get
            {
                return _group_panel.Style.Positions.ContainsKey("HideAdvertisement");
            }
        }

        public bool CanHideChanel
        {
            get
            {
                return _group_panel.Style.Positions.ContainsKey("HideChanel");
            }
        }

        /// <summary>
        /// The colour can be changed only when the theme gives the change-colour button a size and
        /// it is visible.
        /// </summary>
        public bool CanChangeColor
        {
            get
            {
                return (_chg_color_button.Style._size != Size.Empty) && _chg_color_button.Visible;
            }
        }

        /// <summary>
        /// The getter returns the saved user setting. The setter applies a colour only when
        /// CanChangeColor holds and does not write it back to the settings.
        /// </summary>
        public string SkinColor
        {
            get
            {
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

        #endregion
        #region "public methods"
        /// <summary>
        /// Removes the dynamic elements and disposes the element styles.
        /// </summary>
        public void Clear()
        {
            DynamicElementsMgr.Controls.Clear();

            ElementMgr.StyleDispose();
        }

        /// <summary>
        /// Re-applies the theme to the existing channel buttons and restores their logos and the
        /// portrait, presumably after a theme switch. Unlike Event_OnChannelRetrived, the icon is
        /// set to the channel's logo rather than cleared.
        /// </summary>
        public void Reset()
        {
            ElementPushButton btn=null;
            XmlElement xe = null;

            foreach (ChannelItem chanel in _main_form.InnerChannelManager.Items)
            {
                btn = (ElementPushButton)ElementMgr.Controls.Search(chanel.ID);
                if (btn != null)
                {
                    xe = ThemeManagerTemp.FindElementConfig(chanel.ID);
                    if (xe != null)
                    {
                        btn._style.SetStyle(xe);
                    }
                    else
                    {
                        btn._style.Clone(this._chanel_buttons[0]._style);
                    }
                    btn.Icon = chanel.Logo;
                }
            }


            _portrait_button.Icon = _main_form.AccountManager.CurrentUser.PersonalInfo.PortraitSamllMedium;

            // Growing and shrinking the width by one pixel leaves the size unchanged but raises
            // the size-change handling twice, so the elements and the nickname and mood-phrase
            // controls are laid out again.
            Width += 1;
            Width -= 1;
        }

        /// <summary>
        /// Maps the two flags to one of four states: both hidden gives "HideAll", only channels
        /// hidden gives "HideChanel", only the advertisement hidden gives "HideAdvertisement", and
        /// neither gives "default". Each state sets both panels' visibility and raises that name to
        /// the subscribed panels.
        /// </summary>
        public void HideChanelAndAdvertisement(bool hideChanel, bool hideAdvertisement)
        {
            if (hideChanel && hideAdvertisement)
            {
                _chanel_panel.Visible = false;
                _adv_panel.Visible = false;

                RaiseHideAdvChanel("HideAll");
            }
            else if (hideChanel)
            {
                _chanel_panel.Visible = false;
                _adv_panel.Visible = true;

                RaiseHideAdvChanel("HideChanel");
            }
            else if (hideAdvertisement)
            {
                _chanel_panel.Visible = true;
                _adv_panel.Visible = false;

                RaiseHideAdvChanel("HideAdvertisement");
            }
            else
            {
                _chanel_panel.Visible = true;
                _adv_panel.Visible = true;

                RaiseHideAdvChanel("default");
            }

            // Jump to the first channel
            if (hideChanel)
            {
                _chanel_buttons[0].Down = true;
                this.Chanel_ButtonDown(_chanel_buttons[0], EventArgs.Empty);
                this.friend_click(this._chanel_buttons[0], EventArgs.Empty);
            }

            // The whole form is redrawn because the areas drawn as elements changed.
            this.Invalidate();
        }

        /// <summary>
        /// Shows the message through the main form's shared message box, with this window as its
        /// owner.
        /// </summary>
        public void ShowExceptionMessage(String msg)
        {
            _main_form.UnifiedMessageBox.ShowError(this, msg);
        }
        #endregion

        #region Designer Generate Code

        /// <summary>
        /// The hosted list control and the ad bar belong to the main form's managers, so they are
        /// removed from panel1 and panel2 first; otherwise disposing the form would also dispose
        /// them as child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            this.PanelControl = null;
            this.panel2.Controls.Clear();
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Initial my each component
        /// </summary>
        private void InitializeMyComponent()
        {
            // The images come from the user info control's resource set, the same source
            // NickNameStyle_StyleChanged falls back to.
            ComponentResourceManager resources = new ComponentResourceManager(typeof(BUserInfoControl));
            this.ctlNickname = new BDisplayNameAndOnlineStatus();
            this.ctlMoodPhrase = new BDisplayPersonalMessage();
            this.SuspendLayout();
            // 
            // ctlNickname
            // 
            this.ctlNickname.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ctlNickname.BackColor = System.Drawing.Color.White;
            this.ctlNickname.DisplayName = "游客";
            this.ctlNickname.DisplayNameFont = new System.Drawing.Font("SimSun", 9F, System.Drawing.FontStyle.Bold);
            this.ctlNickname.DisplayNameForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this.ctlNickname.DropDownButtonImage = ((System.Drawing.Image)(resources.GetObject("ctlNickname.DropDownButtonImage")));
            // The nickname and mood-phrase drop-downs reuse the status and mood-phrase menus of
            // the user info control, which must already exist when the form is built.
            this.ctlNickname.DropDownMenu = ((BUserInfoControl)this._main_form.AccountManager.UserInfoControl).StatusMenu;
            // These locations and sizes are only the starting layout; MainUIForm_SizeChanged
            // replaces them from the theme styles.
            this.ctlNickname.Location = new System.Drawing.Point(81, 34);
            this.ctlNickname.MouseDownBackColor = System.Drawing.Color.White;
            this.ctlNickname.MouseDownBackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctlNickname.MouseDownBackgroundImage")));
            this.ctlNickname.MouseDownBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(200)))), ((int)(((byte)(232)))));
            this.ctlNickname.MouseOverBackColor = System.Drawing.Color.White;
            this.ctlNickname.MouseOverBackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctlNickname.MouseOverBackgroundImage")));
            this.ctlNickname.MouseOverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(144)))), ((int)(((byte)(200)))));
            this.ctlNickname.Name = "ctlNickname";
            this.ctlNickname.OnlineStatusText = "(在线)";
            this.ctlNickname.OnlineStatusTextFont = new System.Drawing.Font("SimSun", 9F);
            this.ctlNickname.OnlineStatusTextForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this.ctlNickname.Size = new System.Drawing.Size(157, 22);
            this.ctlNickname.TabIndex = 4;
            this.ctlNickname.ToolTipText = "";

            // 
            // ctlMoodPhrase
            // 
            this.ctlMoodPhrase.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ctlMoodPhrase.BackColor = System.Drawing.Color.White;
            this.ctlMoodPhrase.DropDownButtonImage = ((System.Drawing.Image)(resources.GetObject("ctlMoodPhrase.DropDownButtonImage")));
            this.ctlMoodPhrase.DropdownButtonTootipText = "选择此选项显示您的历史心情短语";
            this.ctlMoodPhrase.DropDownMenu = ((BUserInfoControl)this._main_form.AccountManager.UserInfoControl).MoodPhraseMenu;
            this.ctlMoodPhrase.EmptyPersonalMessageTextForeColor = System.Drawing.Color.Silver;
            this.ctlMoodPhrase.Font = new System.Drawing.Font("Arial", 9F); 
            this.ctlMoodPhrase.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(100)))), ((int)(((byte)(100)))), ((int)(((byte)(100)))));
            this.ctlMoodPhrase.Location = new System.Drawing.Point(81, 56);
            // The constructor later lowers this to 256.
            this.ctlMoodPhrase.MaxLength = 2147483647;
            this.ctlMoodPhrase.MouseDownBackColor = System.Drawing.Color.White;
            this.ctlMoodPhrase.MouseDownBackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctlMoodPhrase.MouseDownBackgroundImage")));
            this.ctlMoodPhrase.MouseDownBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(200)))), ((int)(((byte)(232)))));
            this.ctlMoodPhrase.MouseOverBackColor = System.Drawing.Color.White;
            this.ctlMoodPhrase.MouseOverBackgroundImage = ((System.Drawing.Image)(resources.GetObject("ctlMoodPhrase.MouseOverBackgroundImage")));
            this.ctlMoodPhrase.MouseOverBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(144)))), ((int)(((byte)(200)))));
            this.ctlMoodPhrase.Name = "ctlMoodPhrase";
            this.ctlMoodPhrase.PersonalMessageText = "";
            this.ctlMoodPhrase.Size = new System.Drawing.Size(157, 22);
            this.ctlMoodPhrase.TabIndex = 4;
            this.ctlMoodPhrase.TextboxBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(152)))), ((int)(((byte)(151)))), ((int)(((byte)(139)))));
            // Pressing Enter to accept the text sends the edited phrase through
            // TryChangeMoodPhrase.
            this.ctlMoodPhrase.TextBoxAccepted += new System.EventHandler(this.displayPersonalMessage_TextBoxAccepted);

            this.Controls.Add(this.ctlNickname);
            this.Controls.Add(this.ctlMoodPhrase);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Initial entire window
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Location = new System.Drawing.Point(117, 172);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(98, 52);
            this.panel1.TabIndex = 3;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Location = new System.Drawing.Point(79, 394);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(200, 100);
            this.panel2.TabIndex = 4;
            // 
            // MainUIForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(310, 532);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel1);
            this.MaximizeBox = false;
            this.Name = "MainUIForm";
            this.Text = "Fetion 2008";
            this.Load += new System.EventHandler(this.MainUIForm_Load);
            this.ResumeLayout(false);
        }
        
        #endregion
    }
}
#pragma warning restore 1591
