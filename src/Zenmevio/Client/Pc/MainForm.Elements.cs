/*
 * Builds and switches the main window's two views, the sign-in entry point and the logged-in
 * contact view, out of drawn elements, and keeps the tray icon and a suspend cycle in step with
 * the user's presence. InitAllElement creates the elements and wires their handlers once.
 * ShowEntryPoint and ShowUserInfo then clear the window and re-add the element set for their view.
 * ShowUserInfo routes the contact list through the PanelControl setter, which also attaches the
 * matching toolbar and the SOLDETIA panel. Suspend handling shares the _suspended flag and the
 * m_sens_lock_proc subscription: ProcessPowerWinMessage sets the flag and starts a standby logout,
 * subscribes again on resume, and on_sens_lock clears the flag when a logon or unlock arrives.
 */
namespace Zenmevio.Client.Pc
{
    using Zenmevio.Client;
    using WelreTia;
    using Zenmevio.Client.Pc.EFormControl;
    using Zenmevio.Client.Pc.SOLDETIA;
    using Zenmevio.Client.Pc.UIContactList;
    using Zenmevio.Client.Resource;
    using Zenmevio.Client.Utils;
    using Zenmevio.Client.Utils.sensmon;
    using Zenmevio.Client.Utils.Win32;
    using Zenmevio.Common;
    using Zenmevio.Utils;
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Linq;
    using System.Resources;
    using System.Runtime.CompilerServices;
    using System.Security;
    using System.Threading;
    using System.Windows.Forms;

    public partial class MainForm : EForm, IFrameworkWindow
    {
        private void SetTrayIconTextAfterLogon()
        {
            // Wraps the presence text, passed to the helper with a limit of 7, in parentheses; the
            // same string is used in the tray text and again for the status text at the end of the
            // method.
            string presencePart = string.Format("({0})", StringHelper.GetPaddingStringEndEllipsis(AccountManager.CurrentUser.Presence.Text, 7));
            // Subtract the presence part from the budget. For example, if presencePart is "(Online)" (8
            // characters), roomLeft is 37 - 8 = 29.
            int roomLeft = 0x25 - presencePart.Length;
            // Subtract the client name and 1 more for the "-" separator. With a 4-character client
            // name and roomLeft = 29, nicknameRoom is 29 - 4 - 1 = 24 characters for the nickname.
            int nicknameRoom = (roomLeft - AppDictionary.CurrentClientName.Length) - 1;
            string nickname = StringHelper.GetPaddingStringEndEllipsis(AccountManager.CurrentUser.PersonalInfo.Nickname, nicknameRoom);
            // The tray text is laid out as client name, dash, nickname, then the parenthesised
            // presence, so the budgets above size the three parts against a total of 37
            // characters.
            this.SetTrayIconText(AppDictionary.CurrentClientName + "-" + nickname + presencePart);
            this.UpdateUserStatusText(presencePart);
        }

        private void SetTrayIconOnPending()
        {
            // Compares the current icon by reference with the offline icon. Offline becomes
            // online, and any other icon, online included, becomes offline, so repeated calls
            // during a pending state make the tray icon alternate between the two.
            if (this.trayIcon.Icon == ZenmevioTrayIcons.OffLine)
            {
                this.trayIcon.Icon = ZenmevioTrayIcons.Online;
            }
            else
            {
                this.trayIcon.Icon = ZenmevioTrayIcons.OffLine;
            }
        }

        private void SetTrayIconAfterLogon()
        {
            // Groups the presence values onto four icons; any value not listed falls to the
            // default and shows the offline icon.
            switch (AccountManager.CurrentUser.Presence.MainPresence)
            {
                case MainPresence.Away:
                case MainPresence.OutToLunch:
                case MainPresence.BeRightBack:
                    this.trayIcon.Icon = ZenmevioTrayIcons.Away;
                    return;

                case MainPresence.Invisible:
                case MainPresence.Hidden:
                    this.trayIcon.Icon = ZenmevioTrayIcons.Invisible;
                    return;

                case MainPresence.MobileOnline:
                case MainPresence.Online:
                    this.trayIcon.Icon = ZenmevioTrayIcons.Online;
                    return;

                case MainPresence.OnThePhone:
                case MainPresence.Busy:
                case MainPresence.DoNotDisturb:
                case MainPresence.Meeting:
                    this.trayIcon.Icon = ZenmevioTrayIcons.Busy;
                    return;

                default:
                    this.trayIcon.Icon = ZenmevioTrayIcons.OffLine;
                    return;
            }
        }

        private void RegisterTaskbarCreatedMessage()
        {
            // RegisterWindowMessage returns the same id for the same string in every process of
            // the session, so the id kept here can be matched against messages the window
            // receives; it is only known at run time, which is why it is stored in a field.
            WM_TASKBARCREATED = (int)NativeMethods.RegisterWindowMessage("TaskbarCreated");
        }

        private bool ProcessPowerWinMessage(ref System.Windows.Forms.Message m)
        {
            int wParam = (int)m.WParam;
            // Logs every message passed in, with the user status and the suspended flag, before
            // any filtering.
            ClientLogger.WriteGeneral("Power", string.Format("Msg:0x{0:x}, WParam=0x{1:x}; UserStatus:{2}; Suspended:{3}", new object[] { m.Msg, wParam, CurrentUser.Status, this._suspended }));
            // Only message 0x218 is acted on, and every path through the method returns true
            // whatever the message.
            if (m.Msg == 0x218)
            {
                // While suspended, wParam 7, 6 or 0x12 subscribes to the logon-or-unlock
                // notification again, which on_sens_lock needs to clear the suspended state;
                // InitLogonHook does nothing if a subscription is already held.
                if (this._suspended && (((wParam == 7) || (wParam == 6)) || (wParam == 0x12)))
                {
                    this.InitLogonHook();
                }
                // Reaches the suspend steps only when not yet suspended, wParam is 4 and the user
                // is Online. For example, a second wParam 4 after the flag is set, or wParam 4
                // while the user is not Online, returns here without another logout.
                if (!(!this._suspended && ((wParam == 4) && (CurrentUser.Status == UserAccountStatus.Online))))
                {
                    return true;
                }
                if (this.BeginSuspend != null)
                {
                    // BeginSuspend is raised through the dispatcher on the UI thread, with this
                    // form as sender, before the flag changes.
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, this.BeginSuspend, System.EventArgs.Empty);
                }
                // Setting the flag here is what later lets the resume branch above and
                // on_sens_lock act.
                this._suspended = true;
                if (this.m_sens_lock_proc != null)
                {
                    // Copies the field so the lock is taken on a non-null object. The field is
                    // tested again inside the lock because it may have been cleared between the
                    // outer test and taking the lock.
                    sensmon.sens_simple_notify_proc_type m_sens_lock_proc = this.m_sens_lock_proc;
                    lock (m_sens_lock_proc)
                    {
                        if (this.m_sens_lock_proc != null)
                        {
                            // Unsubscribes the same delegate instance that was subscribed and
                            // clears the field, so InitLogonHook creates and subscribes a new one
                            // on resume.
                            sensmon.simple_unsubscribe(sensmon.event_id.LogonOrUnlock, this.m_sens_lock_proc);
                            this.m_sens_lock_proc = null;
                        }
                    }
                }
                // A new event is made for each suspend and handed to the asynchronous standby
                // logout. WaitOne blocks this thread until the event is set or 0x2710 (10000)
                // milliseconds pass. Its result is ignored, so processing continues either way.
                this.SuspendAre = new AutoResetEvent(false);
                CurrentUser.AsyncLogout(SignoutMode.Standby, this.SuspendAre);
                this.SuspendAre.WaitOne(0x2710, false);
            }
            return true;
        }

        /// <summary>
        /// Callback for the logon-or-unlock subscription. Only a LogonOrUnlock event that arrives
        /// while suspended ends the suspend: SuspendRestored is raised on the UI thread with a null
        /// sender, and the flag is cleared. Any other event, or one that arrives while not
        /// suspended, is only logged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void on_sens_lock(sensmon.event_id id, IntPtr context)
        {
            ClientLogger.WriteGeneral("on_sens_lock", string.Format("event_id:{0} ; Suspended:{1}", id, this._suspended));
            if ((sensmon.event_id.LogonOrUnlock == id) && this._suspended)
            {
                if (this.SuspendRestored != null)
                {
                    FuncDispatcher.InvokeEventHandlerInUiThread(null, this.SuspendRestored, System.EventArgs.Empty);
                }
                this._suspended = false;
            }
        }

        /// <summary>
        /// Subscribes on_sens_lock for logon-or-unlock events at most once. The field is tested
        /// before and again inside the lock on _syncObjSensor, so two callers of this method cannot
        /// both subscribe, and the stored delegate is the one ProcessPowerWinMessage later
        /// unsubscribes.
        /// </summary>
        private void InitLogonHook()
        {
            try
            {
                if (this.m_sens_lock_proc == null)
                {
                    lock (this._syncObjSensor)
                    {
                        if (this.m_sens_lock_proc == null)
                        {
                            this.m_sens_lock_proc = new sensmon.sens_simple_notify_proc_type(this.on_sens_lock);
                            sensmon.simple_subscribe(sensmon.event_id.LogonOrUnlock, this.m_sens_lock_proc, IntPtr.Zero);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Subscription failures are logged and swallowed, so the caller continues without
                // the unlock notification.
                ClientLogger.WriteException("Failed to subscribing unlock event", exception);
            }
        }

        /// <summary>
        /// Raised on the UI thread just before the standby logout when a suspend notice is handled.
        /// </summary>
        public event System.EventHandler BeginSuspend;

        /// <summary>
        /// Raised on the UI thread, with a null sender, when a logon or unlock arrives after a
        /// suspend.
        /// </summary>
        public event System.EventHandler SuspendRestored;

        private void HideOrShow()
        {
            // Flips the BossKey hidden state and shows the tray icon exactly when not hidden, so
            // two calls restore the original state.
            BossKey.Hidden = !BossKey.Hidden;
            this.trayIcon.Visible = !BossKey.Hidden;
        }

        /// <summary>
        /// Subscribed in InitAllElement by the UI manager button, the group, back and channel
        /// panels, and the group, contact and address book push buttons, each through its
        /// OnPositionChanged handler.
        /// </summary>
        public event PositionEventHandler HideAdvChanel;

        private void InitSOLDETIAPanel()
        {
            // Does nothing when the feature is disabled for the current user.
            if (AccountManager.CurrentUser.SoldetiaManager.SoldetiaEnabled)
            {
                // The panel and its three handler hookups are created once per form. Later calls
                // reuse the same instance, so the settings-changed handler is not attached twice.
                if (this._soldetiaPanel == null)
                {
                    this._soldetiaPanel = new SOLDETIAControl();
                    this._soldetiaPanel.LinkClickEventHandler = new System.EventHandler(this.SOLDETIALinkCLickHandler);
                    this._soldetiaPanel.CloseFiepLink += new System.EventHandler(this.SoldetiaPanel_CloseFiepLink);
                    AccountManager.CurrentUser.SoldetiaManager.UserSoldetiaSettingChanged += new System.EventHandler(this._soldetiaPanel.UserSoldetiaSettingChangedEventHandler);
                }
                // The PanelControl setter clears panel1 whenever the main control changes, so an
                // existing panel is added back if it was removed.
                if (!this.panel1.Controls.Contains(this._soldetiaPanel))
                {
                    this.panel1.Controls.Add(this._soldetiaPanel);
                }
                this._soldetiaPanel.Dock = DockStyle.Top;
                // Each call leaves the panel docked to the top but hidden.
                this._soldetiaPanel.Visible = false;
            }
        }

        private void SoldetiaPanel_CloseFiepLink(object sender, System.EventArgs e)
        {
            // Closing the link stores User_NotOpen as the user's setting on the manager; the panel
            // subscribed to that manager's setting-changed event when it was created.
            AccountManager.CurrentUser.SoldetiaManager.UserSOLDETIASetting = SOLDETIASetting.User_NotOpen;
        }

        private void SOLDETIALinkCLickHandler(object sender, System.EventArgs e)
        {
            try
            {
                // The dialog is shown modally and centred on the main window. Only an OK result
                // hides and undocks the panel; any other result leaves it as it was.
                SOLDETIAIntroduction form = new SOLDETIAIntroduction(this, AccountManager.CurrentUser.SoldetiaManager);
                form.FormClosed += (closedSender, closedArgs) => form = null;
                if (ControlHelper.ShowDialogCenterOnParent(form, this.MainWindow) == DialogResult.OK)
                {
                    this._soldetiaPanel.Visible = false;
                    this._soldetiaPanel.Dock = DockStyle.None;
                }
            }
            catch (Exception exception)
            {
                // Any exception from building or showing the dialog goes to the UI error helper
                // instead of escaping the click handler.
                UiErrorHelper.HandExceptionSafely(this, exception);
            }
        }

        /// <summary>
        /// Write-only property that swaps the main control in panel1 together with its toolbar.
        /// </summary>
        private Control PanelControl
        {
            set
            {
                if (this.panel1.Controls.Count > 0)
                {
                    Control control = this.panel1.Controls[0];
                    // The main control is the first one this setter adds, so it sits at index 0.
                    // Assigning the control already shown returns before anything is cleared or
                    // refocused.
                    if (control == value)
                    {
                        return;
                    }
                    // Clears everything in panel1, including the old toolbar and the SOLDETIA panel.
                    this.panel1.Controls.Clear();
                }
                // Assigning null leaves panel1 empty once it has been cleared.
                if (value != null)
                {
                    this.panel1.Controls.Add(value);
                    value.Dock = DockStyle.Fill;
                    // Each known list type brings its own manager's toolbar, added after the list;
                    // a control of any other type gets no toolbar.
                    if (value is PersonalGroupEntryListControl)
                    {
                        this.panel1.Controls.Add(this._main_form.PersonalGroupManager.ToolbarControl);
                    }
                    else if (value is ContactListControl)
                    {
                        // The SOLDETIA panel goes only with the contact list, and it is added before
                        // that list's toolbar.
                        this.InitSOLDETIAPanel();
                        this.panel1.Controls.Add(this._main_form.ContactManager.ToolbarControl);
                    }
                    else if (value is AddressBookListControl)
                    {
                        this.panel1.Controls.Add(this._main_form.AddressBookManager.ToolbarControl);
                    }
                    // Focus moves to the new control after its toolbar is in place.
                    value.Focus();
                }
            }
        }

        /// <summary>
        /// Rebuilds the window as the sign-in view. The first layout block empties the form and its
        /// element manager and repaints; the second adds the entry-point elements and the account
        /// manager's entry control.
        /// </summary>
        public void ShowEntryPoint()
        {
            if (this.menuMain != null)
            {
                this.menuMain.Close();
            }
            this.LoadDefaultSkin();
            // 0x10f by 350 is 271 by 350 pixels.
            this.MinimumSize = new Size(0x10f, 350);
            this.SuspendLayout();
            this.Controls.Clear();
            this.ElementMgr.Controls.Clear();
            // Checks that clearing the element manager left nothing behind. It only logs if
            // something remains, and the method continues either way.
            if (this.ElementMgr.Controls.Count != 0)
            {
                ClientLogger.WriteException("ShowEntryPoint中ElementMgr.Controls.Clear()失败", null);
            }
            // The dynamic elements stay hidden on this view; ShowUserInfo makes them visible
            // again.
            this.DynamicElementsMgr.Visible = false;
            this.ResumeLayout();
            this.Invalidate();
            this.SuspendLayout();
            this.AddEntryPointElements();
            this._log_panel.Visible = true;
            this._help_button.Visible = true;
            // Growing and then shrinking the width by one leaves the size unchanged but puts the
            // form through two size changes.
            this.Width++;
            this.Width--;
            // Padding is 4 on the left and right, 0x1b (27) at the top and 0x2b (43) at the
            // bottom.
            base.Padding = new Padding(4, 0x1b, 4, 0x2b);
            this.Controls.Add(this._main_form.AccountManager.EntryPointControl);
            this._main_form.AccountManager.EntryPointControl.Focus();
            // The cast requires the account manager's entry control to be an EntryPointControl and
            // throws InvalidCastException otherwise; SetAcceptButton is given this form.
            EntryPointControl control = (EntryPointControl)this._main_form.AccountManager.EntryPointControl;
            control.SetAcceptButton(this);
            this.ResumeLayout();
        }

        /// <summary>
        /// Rebuilds the window as the logged-in view using the same two layout blocks as
        /// ShowEntryPoint. It clears and repaints first, then adds the logged-in elements, skin and
        /// child controls.
        /// </summary>
        public void ShowUserInfo()
        {
            this.SuspendLayout();
            this.Controls.Clear();
            this.ElementMgr.Controls.Clear();
            this.DynamicElementsMgr.Visible = true;
            this.ResumeLayout();
            this.Invalidate();
            this.SuspendLayout();
            // The channel strip is reset to hold the friend button alone, which InitAllElement
            // also registered as the first channel.
            this._chanel_panel.ClearChanels();
            this._chanel_panel.AddChanel(this._friend_button);
            this.ActiveFriendTab();
            this._chanel_panel.ScrollDownButton = this._scrolldown_button;
            this._chanel_panel.ScrollUpButton = this._scrollup_button;
            this.AddUserInfoElements();
            this.LoadSkin();
            this._log_panel.Visible = false;
            this._help_button.Visible = false;
            // panel1 is added to the form before PanelControl fills it below.
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.ctlMoodPhrase);
            this.Controls.Add(this.ctlNickname);
            // Marks the contact tab as pressed to match the contact list placed in panel1 below.
            this._contact_push_button.Down = true;
            this._group_push_button.Down = false;
            this._addressBook_push_button.Down = false;
            this._friend_button.Down = true;
            // Through the PanelControl setter, passing the contact list also runs
            // InitSOLDETIAPanel and adds the contact toolbar.
            this.PanelControl = this._main_form.ContactManager.ContactListControl;
            // Applies the user's saved hidden-tab and hidden-banner settings.
            this.HideChanelAndAdvertisement(this._main_form.CurrentUser.Configuration.UserSetting.HiddenTab, this._main_form.CurrentUser.Configuration.UserSetting.HiddenBanner);
            this._main_form.ContactManager.ContactListControl.Focus();
            this.ResumeLayout();
            this.InitMailButtons();
            // Clears the form's accept button, so pressing Enter does not click a button on this
            // view.
            base.AcceptButton = null;
            this.UpdateWeatherImage();
        }

        /// <summary>
        /// Registers only the elements the sign-in view needs: log panel, help, close, minimize,
        /// status link and title caption.
        /// </summary>
        private void AddEntryPointElements()
        {
            base.AddElement(this._log_panel);
            base.AddElement(this._help_button);
            base.AddElement(this._close_button);
            base.AddElement(this._minimize_button);
            base.AddElement(this._status_link);
            base.AddElement(this._title_caption);
        }

        /// <summary>
        /// Called at the end of InitAllElement, so a freshly built form starts with the logged-in
        /// element set.
        /// </summary>
        private void AddInitElement()
        {
            this.AddUserInfoElements();
        }

        /// <summary>
        /// Registers the logged-in element set with the base form; ShowUserInfo calls it after
        /// clearing, and AddInitElement calls it on the first build.
        /// </summary>
        private void AddUserInfoElements()
        {
            base.AddElement(this._log_panel);
            base.AddElement(this._help_button);
            base.AddElement(this._back_panel);
            base.AddElement(this._adv_panel);
            base.AddElement(this._regist_mail_button);
            base.AddElement(this._close_button);
            base.AddElement(this._minimize_button);
            base.AddElement(this._title_menu_button);
            base.AddElement(this._chg_color_button);
            base.AddElement(this._portrait_button);
            base.AddElement(this._portrait_dropdown_buttons);
            base.AddElement(this._group_panel);
            base.AddElement(this._chanel_tab_name);
            base.AddElement(this._group_push_button);
            base.AddElement(this._contact_push_button);
            base.AddElement(this._addressBook_push_button);
            base.AddElement(this._friend_button);
            base.AddElement(this._scrollup_button);
            base.AddElement(this._scrolldown_button);
            base.AddElement(this._chanel_panel);
            base.AddElement(this._UI_mgr_button);
            base.AddElement(this._add_button);
            base.AddElement(this._direct_sms_button);
            base.AddElement(this._option_button);
            base.AddElement(this._message_button);
            base.AddElement(this.mScheduleSmsWizardButton);
            base.AddElement(this._chat_button);
            base.AddElement(this._sms_button);
            base.AddElement(this._mms_button);
            base.AddElement(this._game_button);
            base.AddElement(this._phone_chat_button);
            base.AddElement(this._vipMember_button);
            base.AddElement(this._menu_button);
            base.AddElement(this._mail_button);
            base.AddElement(this._game_button);
            base.AddElement(this._weather_button);
            base.AddElement(this._feikeBtn);
            base.AddElement(this._minipageBtn);
            base.AddElement(this._vip_button);
            base.AddElement(this._chg_sip_no);
            base.AddElement(this._personalToolPanel);
        }

        /// <summary>
        /// Creates each element instance and sets its NameID, tooltip and handlers, and hooks the
        /// layout-related ones to HideAdvChanel. It must run before either view is shown, because
        /// both Show methods only re-add these existing instances.
        /// </summary>
        private void InitAllElement()
        {
            this._status_link = new ElementButton();
            this._status_link.NameID = "statusLink";
            this._status_link.Icon = ZenmevioResources.GetImage("Images.carrier_24X24.png");
            // The status link shows the carrier AdWord text, placed at (12, 0x22) = (12, 34) in an
            // 80 by 0x1a (26) box, with the text indented 0x19 (25) pixels from its left edge.
            this._status_link.Text = CarrierSetting.Instance.AdWord;
            this._status_link.Click += new System.EventHandler(this.status_link_Click);
            this._status_link._font = this.Font;
            this._status_link._font_color = Color.White;
            this._status_link.Style.Cursor = Cursors.Hand;
            this._status_link.Style._location = new Point(12, 0x22);
            this._status_link.Style._size = new Size(80, 0x1a);
            this._status_link.Style._yAlignment = EAlignment.center;
            this._status_link.Style._fontPaddingLeft = 0x19;
            this._status_link.Style._fontFamily = "宋体";
            this._title_caption = new ElementStatic();
            this._title_caption.NameID = "titleCaption";
            this._title_caption.Style._location = new Point(8, 6);
            this._title_caption.Style.Image = (Bitmap)ZenmevioResources.GetImage("Images.fetion2009.png");
            this._log_panel = new ElementPanel();
            this._log_panel.NameID = "LogBack";
            this._help_button = new ElementButton();
            this._help_button.NameID = "HelpButton";
            this._help_button._tooltip = "帮助";
            this._help_button.Click += new System.EventHandler(this.menu_click);
            this._adv_panel = new AdvPanel(this.panel2);
            this._adv_panel.NameID = "AdvPanel";
            this._mail_button = new PersonalToolPanelButton();
            this._mail_button.NameID = "MailButton";
            this._mail_button.Click += new System.EventHandler(this.mail_click);
            this._game_button = new PersonalToolPanelButton();
            this._game_button.NameID = "GameButton";
            this._game_button._tooltip = StringTable.User.TipGame;
            this._game_button.Click += new System.EventHandler(this._game_button_Click);
            // The game button is visible only when the system client setting enables the game
            // toolbar.
            this._game_button.Visible = CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_EnableGameToolbar;
            this._regist_mail_button = new PersonalToolPanelButton();
            this._regist_mail_button.NameID = "RegistMail";
            this._regist_mail_button._tooltip = "开通139邮箱";
            this._regist_mail_button.Click += new System.EventHandler(this.regist_mail_button_Click);
            this._UI_mgr_button = new ElementButton();
            this._UI_mgr_button.NameID = "UIMgrButton";
            this._UI_mgr_button._tooltip = "面板管理器";
            this._UI_mgr_button.Click += new System.EventHandler(this._UI_mgr_button_Click);
            // Each element hooked to HideAdvChanel repositions through its OnPositionChanged
            // handler when the event is raised.
            this.HideAdvChanel += new PositionEventHandler(this._UI_mgr_button.OnPositionChanged);
            this._close_button = new ElementButton();
            this._close_button.NameID = "CloseButton";
            this._close_button._tooltip = "关闭";
            this._close_button.Click += new System.EventHandler(this.close_click);
            this._minimize_button = new ElementButton();
            this._minimize_button.NameID = "MinButton";
            this._minimize_button._tooltip = "最小化";
            this._minimize_button.Click += new System.EventHandler(this.minimize_click);
            this._title_menu_button = new ElementButton();
            this._title_menu_button.NameID = "TitleMenuButton";
            this._title_menu_button._tooltip = "菜单";
            this._title_menu_button.Click += new System.EventHandler(this.menu_click);
            this._portrait_button = new ElementButton();
            this._portrait_button.NameID = "PortraitButton";
            this._portrait_button._tooltip = StringTable.User.TipPortrait;
            this._portrait_button.Click += new System.EventHandler(this.portrait_click);
            this._portrait_button.Enter += new System.EventHandler(this._portrait_button_EnterOrLeave);
            this._portrait_button.Leave += new System.EventHandler(this._portrait_button_EnterOrLeave);
            this._portrait_dropdown_buttons = new ElementSwitchButton();
            this._portrait_dropdown_buttons.NameID = "PortraitDropDown";
            this._portrait_dropdown_buttons._tooltip = "头像下拉菜单";
            this._portrait_dropdown_buttons.SwitchOn += new System.EventHandler(this._portrait_dropdown_buttons_SwitchOn);
            this._portrait_dropdown_buttons.SwitchOff += new System.EventHandler(this._portrait_dropdown_buttons_SwitchOff);
            this._group_panel = new GroupPanel(this.panel1);
            this._group_panel.NameID = "GroupPanel";
            this.HideAdvChanel += new PositionEventHandler(this._group_panel.OnPositionChanged);
            this._chanel_tab_name = new ElementPushButton();
            this._chanel_tab_name.NameID = "ChanelNameTab";
            this._chanel_tab_name._font = this.Font;
            // The channel name tab starts disabled and hidden.
            this._chanel_tab_name.State = ElementButton.ButtonState.STATE_DISABLE;
            this._chanel_tab_name.Visible = false;
            this._back_panel = new ElementPanel();
            this._back_panel.NameID = "BackPanel";
            this.HideAdvChanel += new PositionEventHandler(this._back_panel.OnPositionChanged);
            this._group_push_button = new ElementPushButton();
            this._group_push_button.NameID = "GroupButton";
            this._group_push_button._tooltip = "飞信群";
            this._group_push_button.Click += new System.EventHandler(this.group_click);
            this.HideAdvChanel += new PositionEventHandler(this._group_push_button.OnPositionChanged);
            this._group_push_button.Text = "飞信群";
            this._group_push_button._font = this.Font;
            this._contact_push_button = new ElementPushButton();
            this._contact_push_button.NameID = "ContactButton";
            this._contact_push_button._tooltip = "联系人";
            this._contact_push_button.Click += new System.EventHandler(this.contact_click);
            this.HideAdvChanel += new PositionEventHandler(this._contact_push_button.OnPositionChanged);
            this._contact_push_button.Text = "联系人";
            this._contact_push_button._font = this.Font;
            this._addressBook_push_button = new ElementPushButton();
            this._addressBook_push_button.NameID = "AddressButton";
            this._addressBook_push_button._tooltip = "通讯录";
            this._addressBook_push_button.Text = "通讯录";
            this._addressBook_push_button.Click += new System.EventHandler(this.addressBook_click);
            this.HideAdvChanel += new PositionEventHandler(this._addressBook_push_button.OnPositionChanged);
            this._addressBook_push_button._font = this.Font;
            this._friend_button = new ElementPushButton();
            this._friend_button.NameID = "FriendButton";
            this._friend_button._tooltip = "好友列表";
            // The friend button has button id 0 and becomes the first channel in the channel panel
            // below.
            this._friend_button._buttonID = 0;
            this._friend_button.ButtonDown += new System.EventHandler(this.Chanel_ButtonDown);
            this._friend_button.Click += new System.EventHandler(this.friend_click);
            this._scrollup_button = new ElementButton();
            this._scrollup_button.NameID = "ChanelScrollUp";
            this._scrollup_button.Visible = false;
            this._scrolldown_button = new ElementButton();
            this._scrolldown_button.NameID = "ChanelScrollDown";
            this._scrolldown_button.Visible = false;
            this._chanel_panel = new ChanelPanel(this);
            this._chanel_panel.NameID = "ChanelPanel";
            this._chanel_panel.AddChanel(this._friend_button);
            // The channel panel gets its own context menu, and the two scroll buttons are wired to
            // its ScrollUp and ScrollDown.
            this._chanel_panel.ContextMenuStrip = this.BuildChannelPanelMenu();
            this._scrollup_button.Click += new System.EventHandler(this._chanel_panel.ScrollUp);
            this._scrolldown_button.Click += new System.EventHandler(this._chanel_panel.ScrollDown);
            this.HideAdvChanel += new PositionEventHandler(this._chanel_panel.OnPositionChanged);
            this._add_button = new ElementButton();
            this._add_button.NameID = "AddButton";
            this._add_button._tooltip = "添加好友";
            // The add and history buttons call ContactManager methods directly, so the form's
            // contact manager must be a ContactManager; any other type makes these casts throw
            // InvalidCastException while the elements are built.
            this._add_button.Click += new System.EventHandler(((ContactManager)this._main_form.ContactManager).miAddContact_Click);
            this._direct_sms_button = new ElementButton();
            this._direct_sms_button.NameID = "DirectSMSButton";
            this._direct_sms_button._tooltip = "直接短信";
            this._direct_sms_button.Click += new System.EventHandler(this._direct_sms_button_Click);
            this._option_button = new ElementButton();
            this._option_button.NameID = "OptionButton";
            this._option_button._tooltip = "系统设置";
            this._option_button.Click += new System.EventHandler(this.miToolOption_Click);
            this._message_button = new ElementButton();
            this._message_button.NameID = "MessageButton";
            this._message_button._tooltip = "历史记录管理器";
            this._message_button.Click += new System.EventHandler(((ContactManager)this._main_form.ContactManager).mi_History_Click);
            this.mScheduleSmsWizardButton = new ElementButton();
            this.mScheduleSmsWizardButton.NameID = "ScheduleSmsWizardButton";
            this.mScheduleSmsWizardButton._tooltip = "定时短信";
            this.mScheduleSmsWizardButton.Click += new System.EventHandler(this.mScheduleSmsWizardButton_Click);
            this._vipMember_button = new ElementButton();
            this._vipMember_button.NameID = "VIPButton";
            this._vipMember_button._tooltip = "立即开通会员";
            this._vipMember_button.Click += new System.EventHandler(this._vipMember_Click);
            this._chat_button = new ElementButton();
            this._chat_button.NameID = "ChatButton";
            this._chat_button._tooltip = StringTable.User.TipToolIm;
            this._chat_button.Click += new System.EventHandler(this.toolIm_Click);
            this._sms_button = new ElementButton();
            this._sms_button.NameID = "SmsButton";
            this._sms_button._tooltip = StringTable.User.TipToolSms;
            this._sms_button.Click += new System.EventHandler(this.toolSms_Click);
            this._mms_button = new ElementButton();
            this._mms_button.NameID = "MmsButton";
            this._mms_button._tooltip = StringTable.User.TipToolMms;
            this._mms_button.Click += new System.EventHandler(this._mms_button_Click);
            this._phone_chat_button = new ElementButton();
            this._phone_chat_button.NameID = "PhonechatButton";
            this._phone_chat_button._tooltip = StringTable.User.TipToolIvr;
            this._phone_chat_button.Click += new System.EventHandler(this.toolIVR_Click);
            this._menu_button = new ElementButton();
            this._menu_button.NameID = "MenuButton";
            this._menu_button._tooltip = "主菜单";
            this._menu_button.Text = "菜单";
            this._menu_button._font = this.Font;
            this._menu_button.Click += new System.EventHandler(this.menu_click);
            this._weather_button = new ElementButton();
            this._weather_button.Icon = null;
            this._weather_button.Visible = false;
            this._weather_button.NameID = "Weather";
            this._weather_button._tooltip = "显示天气预报";
            this._weather_button.Click += new System.EventHandler(this.weather_Click);
            this._weather_button.Enter += new System.EventHandler(this.weather_MouseEnter);
            this._weather_button.Leave += new System.EventHandler(this.weather_MouseLeave);
            this._feikeBtn = new PersonalToolPanelButton();
            this._feikeBtn.NameID = "Feike";
            this._feikeBtn.Click += new System.EventHandler(this._feikeBtn_Click);
            this._minipageBtn = new PersonalToolPanelButton();
            this._minipageBtn.NameID = "MiniPage";
            this._minipageBtn.Click += new System.EventHandler(this._minipageBtn_Click);
            this._chg_color_button = new ElementButton();
            this._chg_color_button.NameID = "ChangeColorButton";
            this._chg_color_button._tooltip = "换色";
            this._chg_color_button.Click += new System.EventHandler(this.changecolor_click);
            this._vip_button = new PersonalToolPanelButton();
            this._vip_button.NameID = "Vip";
            this._vip_button.Click += new System.EventHandler(this._vip_button_Click);
            this._chg_sip_no = new PersonalToolPanelButton();
            this._chg_sip_no.NameID = "SipNo";
            this._chg_sip_no.Click += new System.EventHandler(this._chg_sip_no_Click);
            // Tooltips for the personal tool panel buttons are set together here, after all of
            // them exist.
            this._feikeBtn._tooltip = "空间";
            this._mail_button._tooltip = "139邮箱";
            this._minipageBtn._tooltip = "迷你首页";
            this._vip_button._tooltip = "立即开通会员";
            this._chg_sip_no._tooltip = "靓号";
            this._personalToolPanel = new PersonalToolPanel(this);
            this._personalToolPanel.NameID = "PersonalToolPanel";
            this._scrollLeftBtn = new ElementButton();
            this._scrollLeftBtn.NameID = "ToolPanelScrollLeft";
            // The left and right scroll buttons drive the personal tool panel rather than the
            // channel panel.
            this._scrollLeftBtn.Click += new System.EventHandler(this._personalToolPanel.ScrollLeft);
            this._scrollLeftBtn._tooltip = "向左滚动";
            this._scrollRightBtn = new ElementButton();
            this._scrollRightBtn.NameID = "ToolPanelScrollRight";
            this._scrollRightBtn.Click += new System.EventHandler(this._personalToolPanel.ScrollRight);
            this._scrollRightBtn._tooltip = "向右滚动";
            // The tool panel receives its buttons in the order of these calls.
            this._personalToolPanel.AddScrollBtns(this._feikeBtn);
            this._personalToolPanel.AddScrollBtns(this._vip_button);
            this._personalToolPanel.AddScrollBtns(this._chg_sip_no);
            this._personalToolPanel.AddScrollBtns(this._minipageBtn);
            this._personalToolPanel.AddScrollBtns(this._regist_mail_button);
            this._personalToolPanel.AddScrollBtns(this._mail_button);
            this._personalToolPanel.AddScrollBtns(this._game_button);
            // Registers the logged-in element set once all instances exist.
            this.AddInitElement();
        }

        private void _game_button_Click(object sender, System.EventArgs e)
        {
            // Any exception from starting the game is logged and not shown to the user.
            try
            {
                FetionGame.Instance.StartGame(this.CurrentUser);
            }
            catch (Exception exception)
            {
                ClientLogger.WriteException(exception);
            }
        }

        private void _chg_sip_no_Click(object sender, System.EventArgs e)
        {
            // Starts WebFunction.User_Buy_SipNo with an empty argument string; failures are only
            // logged.
            try
            {
                FunctionHelper.StartFunc(WebFunction.User_Buy_SipNo, string.Empty);
            }
            catch (Exception exception)
            {
                ClientLogger.WriteException(exception);
            }
        }

        /// <summary>
        /// Forwards to the account manager's handler with the same sender and arguments. Unlike the
        /// neighbouring handlers there is no catch, and the cast requires a UserAccountManager.
        /// </summary>
        private void _vip_button_Click(object sender, System.EventArgs e)
        {
            ((UserAccountManager)this._main_form.AccountManager).miVipArea_Click(sender, e);
        }

        private void _mms_button_Click(object sender, System.EventArgs e)
        {
            // The work runs inside HandEventSafely with the framework window as owner. The MMS
            // conversation is started on that window's MainWindow, with false, an empty string and
            // null for its remaining arguments.
            UiErrorHelper.HandEventSafely(((UserAccountManager)this._main_form.AccountManager).FrameworkWnd, (SimpleEventHandler) (() => ((UserAccountManager)this._main_form.AccountManager).FrameworkWnd.ConversationManager.StartMms(((UserAccountManager)this._main_form.AccountManager).FrameworkWnd.MainWindow, false, string.Empty, null)));
        }

        private void _direct_sms_button_Click(object sender, System.EventArgs e)
        {
            // Same pattern as the MMS button, starting a direct SMS conversation on the framework
            // window's MainWindow.
            UiErrorHelper.HandEventSafely(((UserAccountManager)this._main_form.AccountManager).FrameworkWnd, (SimpleEventHandler) (() => ((UserAccountManager)this._main_form.AccountManager).FrameworkWnd.ConversationManager.StartDirectSms(((UserAccountManager)this._main_form.AccountManager).FrameworkWnd.MainWindow)));
        }
    }
}
