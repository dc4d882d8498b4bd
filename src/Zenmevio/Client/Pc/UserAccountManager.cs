/*
 * Manages the signed-in user for the PC client. It owns one User object, hooks the framework
 * window's load and closing events, and turns login, logout and presence requests into calls on
 * that User. Logout and presence changes first raise a cancelable event, then pass through
 * InnerContinueAfterZenmevioCancel, which uses the handlers' reasons, questions and callbacks to
 * decide whether to go on, asking the user when needed. Most of the class builds WinForms menus
 * (status, services, VIP, operations and tray) and refreshes them in their Opening or
 * DropDownOpening handlers from the user's status, presence and SMS setting. Several refresh
 * handlers find items by fixed positions, so the build methods and the indices in those handlers
 * must change together.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.BizControls.NotifyWindows;
using Zenmevio.Client.Pc.Provsion2;
using Zenmevio.Client.Pc.Sensor;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
using Zenmevio.Utils;
using Core = WelreTia;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// 用户账户管理类。
    /// </summary>
    public class UserAccountManager : IUserAccountManager, IInitializable
    {
        /// <summary>
        /// Maximum length passed to StringHelper.GetPaddingStringEndEllipsis for buddy and custom
        /// presence labels. DoPresenceMenuItemsOpening also uses it as the 30-day upper bound for
        /// the SMS tooltip.
        /// </summary>
        private const int MenuTextLength = 30;

        private IFrameworkWindow _frameworkWnd;

        /// <summary>
        /// The single User this manager works on. It is created in the constructor and never
        /// reassigned in this class, although CurrentUserStatus still guards against null.
        /// </summary>
        private User _currentUser;

        /// <summary>
        /// The login UI. Login, FillUserIdAndPassword, Register and the tray sign-in path all go
        /// through it.
        /// </summary>
        private EntryPointControl _entryControl;

        /// <summary>
        /// Reused by miNotBySms_Click while the form is alive. It is set back to null after every
        /// use, so the next click builds a new form.
        /// </summary>
        private OfflineMsgSettingForm _offlineMsgForm;
        /// <summary>
        /// Kept so that Register shows the existing wizard instead of creating a second one. Its
        /// FormClosed handler clears it.
        /// </summary>
        private ProvisionWizard _provsionWizard;

        /// <summary>
        /// Set only when the mouse/keyboard sensor is created without an exception in
        /// _frameworkWnd_Loaded; otherwise it stays null.
        /// </summary>
        private MouseKeyboardSensor _sensorMouseKey;

        /// <summary>
        /// 用户登录状态将要改变事件。
        /// </summary>
        public event EventHandler<BeforeMainPresenceChangeEventArgs> BeforeUserMainPresenceChange;
        /// <summary>
        /// 用户登出事件。
        /// </summary>
        public event EventHandler<ZenmevioCancelEventArgs> BeforeUserLogOut;

        /// <summary>
        /// True while InnerContinueAfterZenmevioCancel is inside its dialog block. A call that
        /// finds it set returns false without showing another box.
        /// </summary>
        private bool _msgBoxPending = false;

        /// <summary>
        /// 构造函数。
        /// </summary>
        /// <param name="framework">FrameworkWindow实例。</param>
        public UserAccountManager(IFrameworkWindow framework)
        {
            _frameworkWnd = framework;
            // The User is created and its registration notices hooked before the entry control
            // exists, so every later piece, including FunctionHelper, shares this one instance.
            _currentUser = new User(framework.PersistentManager);
            _currentUser.RegistrationNotifyReceived += _currentUser_RegistrationNotifyReceived;

            _entryControl = new EntryPointControl(this);

            // Closing sends every close of the main window through the logout logic in
            // _frameworkWnd_Closing. MainWindowLoaded delays sensor setup until the main window
            // has loaded.
            _frameworkWnd.MainWindow.Closing += _frameworkWnd_Closing;
            _frameworkWnd.MainWindowLoaded += _frameworkWnd_Loaded;
            // Publishes the same User to the static FunctionHelper, which the web-function menu
            // handlers below start through.
            FunctionHelper.CurrentUser = _currentUser;
        }

        /// <summary>
        /// Once the main window has loaded, creates the presence sensors, gives each a distinct
        /// Priority from 1 to 5 (boss key, system lock, full screen, screen saver, mouse/keyboard)
        /// and registers them together with the user's presence. The outer catch swallows anything
        /// not caught per sensor.
        /// </summary>
        void _frameworkWnd_Loaded(object sender, EventArgs e)
        {
            // In debug mode no sensors are prepared or registered.
            if (Configuration.FixedClientSetting.DuringDebug)
            {
                return;
            }
            try
            {

                // Prepares the environment for the lock sensor before any sensor is built. The
                // lock sensor itself is created second.
                SysLockSensor.PrepareEnvironment();

                // The capacity of 4 is only the initial size; the list grows to hold all five
                // sensors.
                List<IPresenceSensor> sensors = new List<IPresenceSensor>(4);
                // Each sensor has its own try block, so a failing constructor is logged and
                // skipped while the others still get registered.
                try
                {
                    BossKeySensor boss = BossKeySensor.GetInstance(_frameworkWnd);
                    boss.Priority = 1;
                    boss.Name = "BossKeySensor";
                    sensors.Add(boss);
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException("Initialize Sensor", ex);
                }
                try
                {
                    SysLockSensor lockSensor = SysLockSensor.GetInstance(_frameworkWnd);
                    lockSensor.Priority = 2;
                    lockSensor.Name = "SysLockSensor";
                    sensors.Add(lockSensor);
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException("Initialize Sensor", ex);
                }
                try
                {
                    FullScreenSensor fs = new FullScreenSensor(_frameworkWnd);
                    fs.Priority = 3;
                    fs.Name = "FullScreenSensor";
                    sensors.Add(fs);
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException("Initialize Sensor", ex);
                }

                try
                {
                    ScreenSaverSensor ss = new ScreenSaverSensor(_frameworkWnd);
                    ss.Priority = 4;
                    ss.Name = "ScreenSaverSensor";
                    sensors.Add(ss);
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException("Initialize Sensor", ex);
                }

                try
                {
                    MouseKeyboardSensor mk = new MouseKeyboardSensor(_frameworkWnd);
                    mk.Priority = 5;
                    mk.Name = "MouseKeyboardSensor";
                    // The field is the only reference to the mouse/keyboard sensor kept outside
                    // the array handed to RegisterSensors.
                    _sensorMouseKey = mk;
                    sensors.Add(mk);
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException("Initialize Sensor", ex);
                }

                // If every sensor failed, RegisterSensors is not called at all.
                if (sensors.Count > 0)
                {
                    CurrentUser.Presence.RegisterSensors(sensors.ToArray());
                }
            }
            catch { }
        }

        /// <summary>
        /// Shows a registration notice from the User as a system notification with the largest
        /// possible stay time. A null or empty title falls back to the client name, a click brings
        /// the main window forward, and any failure is shown as an error box with the exception
        /// text.
        /// </summary>
        private void _currentUser_RegistrationNotifyReceived(object sender, ZenmevioNotifyEventArgs e)
        {
            try
            {
                string title = e.Title ?? string.Empty;
                // Example: a null Title becomes an empty string on the line above and is then
                // replaced by AppDictionary.CurrentClientName.
                if (title.Length <= 0)
                {
                    title = AppDictionary.CurrentClientName;
                }
                SystemInfoNotify notify = new SystemInfoNotify(title, e.Text);
                // Emotion drawing in the notice follows the user's conversation setting. The value
                // is cast to bool, so the setting must hold a boolean.
                notify.IsDrawEmotion = (bool)_currentUser.Configuration.UserSetting.ConversationSetting.FetionEmotionEnabled;
                notify.TimeToStay = int.MaxValue;
                notify.Click += new EventHandler(notifyWnd_Click);
                NotifyWindowManager.Add(notify);
            }
            catch (Exception ex)
            {
                _frameworkWnd.UnifiedMessageBox.ShowError(ex.ToString());
            }
        }

        /// <summary>
        /// Brings the main window to the front when a registration notice is clicked. Any exception
        /// is swallowed.
        /// </summary>
        private void notifyWnd_Click(object sender, EventArgs e)
        {
            try
            {
                SystemInfoNotify notify = (SystemInfoNotify)sender;
                _frameworkWnd.ActiveMainWindow();
            }
            catch { }
        }

        internal IFrameworkWindow FrameworkWnd
        {
            get { return _frameworkWnd; }
        }

        /// <summary>
        /// 获取当前用户。
        /// </summary>
        public User CurrentUser
        {
            get
            {
                return _currentUser;
            }
        }



        /// <summary>
        /// True only in the Online state. LogoutTransfer and the transitional states count as not
        /// logged on.
        /// </summary>
        internal bool IsLogon
        {
            get
            {
                return CurrentUserStatus == UserAccountStatus.Online;
            }
        }

        /// <summary>
        /// Stores credentials on CurrentUser, records the account data and then starts an
        /// asynchronous login. Initialize runs first, so the id and passwords are in place before
        /// AsyncLogin starts. The auto flag goes both into AccountData and into AsyncLogin.
        /// </summary>
        internal void LoginAs(long id, string pass, string tempPass, PasswordTypeEnum passwordtype, MainPresence mp, bool auto)
        {
            this.CurrentUser.Initialize(id, pass, tempPass, passwordtype);
            // The numeric id is stored in its decimal string form; for example, 12345 becomes
            // "12345".
            CurrentUser.CurrentAccount = new Core.UserAccounts.AccountData(id.ToString(), pass, auto, mp);
            CurrentUser.AsyncLogin(mp, auto);
        }

        /// <summary>
        /// A full exit (isExit set on the MainForm, as ExitInstance does) calls InnerLogout with
        /// isExit true. A plain close goes through Logout. If the logout is refused, e.Cancel keeps
        /// the window open. An exception lands in the empty catch, and the close then goes ahead.
        /// </summary>
        private void _frameworkWnd_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                bool cancel = false;
                // The sender is cast to MainForm, so this handler expects the framework's own main
                // form to raise Closing.
                if (((MainForm)sender).isExit)
                {
                    InnerLogout(ref cancel, false, true);
                }
                else
                {
                    Logout(ref cancel);
                }
                if (cancel)
                {
                    e.Cancel = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// 获取登录界面控件。
        /// </summary>
        public Control EntryPointControl
        {
            get
            {
                return _entryControl;
            }
        }

        /// <summary>
        /// 获取用户信息界面控件。
        /// </summary>
        public Control UserInfoControl
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// 获取当前用户状态。
        /// </summary>
        public UserAccountStatus CurrentUserStatus
        {
            get
            {
                // Generic is returned when no User exists.
                if (_currentUser != null)
                {
                    return _currentUser.Status;
                }
                return UserAccountStatus.Generic;
            }
        }

        /// <summary>
        /// 填写用户名和密码，并根据参数指定是否自动登录。
        /// </summary>
        /// <param name="id">用户名。</param>
        /// <param name="pass">密码。</param>
        /// <param name="autoLogin">是否自动登录。</param>
        public void FillUserIdAndPassword(string id, string pass, bool autoLogin)
        {
            // Fills the id and password first, so that any auto-login that follows uses these
            // values.
            _entryControl.FillUserIdAndPassword(id, pass);
            if (autoLogin)
            {
                // Invoke runs DoLogin on the thread that owns the entry control and blocks until
                // it returns, so auto-login can be requested from any thread.
                _entryControl.Invoke(new SimpleEventHandler(DoLogin));
            }
        }

        /// <summary>
        /// 执行登录操作。
        /// </summary>
        public void DoLogin()
        {
            Login();
        }

        /// <summary>
        /// 用户登录或者注销操作
        /// </summary>
        /// <returns>操作结果。成功为 true， 失败为 false</returns>
        public bool LoginOrLogout()
        {
            try
            {
                // Online and LogoutTransfer lead to logout. LoggingIn and LoggingOut are ignored
                // and return false. Every other status, including unknown ones, leads to login.
                // Example: pressing sign-in during LoggingIn returns false and starts nothing.
                switch (CurrentUserStatus)
                {
                    case UserAccountStatus.Online:
                    case UserAccountStatus.LogoutTransfer:
                        {
                            bool cancel = false;
                            return Logout(ref cancel);
                        }

                    case UserAccountStatus.LoggingIn:
                    case UserAccountStatus.LoggingOut:
                        return false;

                    case UserAccountStatus.Offline:
                    case UserAccountStatus.Generic:
                    case UserAccountStatus.LoginTransfer:
                    default:
                        return Login();
                }
            }
            catch (Exception ex)
            {
                // An exception is shown to the user, and the method then falls through to return
                // false.
                _frameworkWnd.UnifiedMessageBox.ShowException(ex);
            }
            return false;
        }

        /// <summary>
        /// 用户登录。
        /// </summary>
        /// <returns>操作结果。成功为 true， 失败为 false</returns>
        public bool Login()
        {
            // The result is whatever the entry control's DoLogin reports.
            return _entryControl.DoLogin();
        }

        /// <summary>
        /// Logs out without asking. force true runs every cancel callback with false and skips all
        /// dialogs, and isExit true is passed to the BeforeUserLogOut handlers. miPresence_Click
        /// uses this for the offline-login switch.
        /// </summary>
        public void LogoutForcibly()
        {
            bool cancel = false;
            InnerLogout(ref cancel, true, true);
        }

        public void VipManager()
        {
            try
            {
                FunctionHelper.StartFunc(WebFunction.VIPManager, string.Empty);
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, ex);
            }
        }

        /// <summary>
        /// 用户注销。
        /// </summary>
        /// <param name="cancel">引用参数，是否中断。</param>
        /// <returns>操作结果。成功为 true， 失败为 false</returns>
        public bool Logout(ref bool cancel)
        {
            // A user-initiated logout. Handlers may refuse it or ask a question, and the client
            // keeps running afterwards.
            return InnerLogout(ref cancel, false, false);
        }

        /// <summary>
        /// 用户注销。
        /// </summary>
        /// <param name="cancel">引用参数，是否中断。</param>
        /// <param name="force">指示不询问用户，直接登出。</param>
        /// <param name="isExit">指示是否退出整个客户端。</param>
        /// <returns>操作结果。成功为 true， 失败为 false</returns>
        private bool InnerLogout(ref bool cancel, bool force, bool isExit)
        {
            // Raises BeforeUserLogOut with IsExit set. On a positive outcome it clears
            // notifications and starts the asynchronous logout; otherwise it reports cancel
            // through the ref parameter. The return value and cancel always disagree.
            ZenmevioCancelEventArgs ea = new ZenmevioCancelEventArgs();
            ea.IsExit = isExit;
            // Handlers may set Cancel and add reasons, questions or callbacks.
            // InnerContinueAfterZenmevioCancel then settles the outcome.
            FuncDispatcher.OnEventHandler<ZenmevioCancelEventArgs>(this, BeforeUserLogOut, ea);
            bool result = InnerContinueAfterZenmevioCancel(ea, force);
            if (result)
            {
                // Notifications are cleared only on the path that logs out; a refused logout
                // leaves them as they were.
                NotifyWindowManager.Clear();
                CurrentUser.AsyncLogout();
            }
            else
            {
                // This is the only place cancel is written. Callers pass it in as false and read
                // it afterwards, as _frameworkWnd_Closing does.
                cancel = true;
            }
            return result;
        }

        /// <summary>
        /// Settles a cancelable event for logout and presence changes. When no handler set Cancel,
        /// the answer is true at once. Otherwise four checks decide, in this order: the force flag,
        /// the pending-dialog flag, the collected reasons and the collected questions.
        /// </summary>
        private bool InnerContinueAfterZenmevioCancel(ZenmevioCancelEventArgs e, bool force)
        {
            if (e.Cancel)
            {
                try
                {
                    if (force)
                    {
                        // Forced path: each registered callback is told false (not canceled), and
                        // the operation proceeds without any dialog.
                        foreach (ZenmevioCancelOperationDelegate d in e.CancelOperations)
                        {
                            d(false);
                        }
                        return true;
                    }
                    // The main window is brought forward before any box may be shown, even when
                    // the call then returns because of the pending flag.
                    _frameworkWnd.ActiveMainWindow();
                    // A nested call, made while a dialog from this method is up, refuses the
                    // operation instead of opening a second box.
                    if (_msgBoxPending)
                    {
                        return false;
                    }
                    _msgBoxPending = true;

                    // Reasons take precedence over questions. If any reason exists, the user only
                    // sees the reasons, the callbacks are not run, and the result is false.
                    // Example: reasons "A" and "B" appear as "A\r\nB" in one information box.
                    if (e.CancelReasons.Count > 0)
                    {
                        StringBuilder result = new StringBuilder();
                        foreach (string reason in e.CancelReasons)
                        {
                            if (result.Length > 0)
                            {
                                result.Append("\r\n");
                            }
                            result.Append(reason);
                        }
                        _frameworkWnd.UnifiedMessageBox.ShowInfo((IWin32Window)_frameworkWnd, result.ToString());
                        return false;
                    }
                    else if (e.CancelQuestions.Count > 0)
                    {
                        // Questions are joined the same way and asked as one Yes/No confirmation.
                        StringBuilder result = new StringBuilder();
                        foreach (string question in e.CancelQuestions)
                        {
                            if (result.Length > 0)
                            {
                                result.Append("\r\n");
                            }
                            result.Append(question);
                        }
                        DialogResult r = _frameworkWnd.UnifiedMessageBox.ShowConfirmation(_frameworkWnd.MainWindow, result.ToString());
                        // Any answer other than Yes counts as cancel.
                        bool cancel = r != DialogResult.Yes;

                        // Callbacks run only here and on the forced path. Each one learns the
                        // final decision: true means canceled.
                        foreach (ZenmevioCancelOperationDelegate d in e.CancelOperations)
                        {
                            d(cancel);
                        }

                        if (cancel)
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Canceled by a handler with no reason and no question: refused without
                        // any dialog.
                        return false;
                    }
                }
                finally
                {
                    // Cleared on every exit from the try block, including exceptions from the
                    // message box or the callbacks.
                    _msgBoxPending = false;
                }
            }
            return true;
        }

        /// <summary>
        /// Shows the provisioning wizard, creating it only when there is none or the previous one
        /// was disposed. A new wizard starts with the id currently typed in the entry control as
        /// its mobile number. An existing wizard keeps its earlier number.
        /// </summary>
        public void Register()
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                {
                    if (_provsionWizard == null || _provsionWizard.IsDisposed)
                    {
                        _provsionWizard = new ProvisionWizard(FrameworkWnd);
                        _provsionWizard.FormClosed += new FormClosedEventHandler(_provsionWizard_FormClosed);
                        _provsionWizard.CurrentMobileNo = _entryControl.CurrentId;
                    }
                    _provsionWizard.ShowWizard(_frameworkWnd.MainWindow);
                }
                       ));
        }


        /// <summary>
        /// Dropping the reference makes the next Register build a fresh wizard.
        /// </summary>
        void _provsionWizard_FormClosed(object sender, FormClosedEventArgs e)
        {
            _provsionWizard = null;
        }

        public void Unregister()
        {
        }

        public void Initialize(IFrameworkWindow framework, XmlNode section)
        {
        }

        /// <summary>
        /// Builds one menu_radioitem per recent buddy, in reverse list order. With buddies [A, B,
        /// C], i runs 2, 1, 0, so C lands at index 0, B at 1 and A at 2. An empty buddy list yields
        /// an empty array.
        /// </summary>
        internal ToolStripItem[] GetRecentBuddiesMenuItems()
        {
            ToolStripItem[] items = new ToolStripItem[CurrentUser.ContactList.RecentBuddies.Count];
            ToolStripMenuItem item;
            for (int i = items.Length - 1; i >= 0; i--)
            {
                Contact buddy = CurrentUser.ContactList.RecentBuddies[i];
                // Labels are cut to MenuTextLength, and "&" is doubled so WinForms draws it
                // literally instead of taking it as a mnemonic marker.
                item = new menu_radioitem(StringHelper.GetPaddingStringEndEllipsis(buddy.DisplayName, MenuTextLength).Replace("&", "&&"));
                // The Uri in Tag is what miRecentBuddies_Click reads to start the conversation.
                item.Tag = buddy.Uri;
                item.Image = buddy.PresenceIcon;
                item.Click += new EventHandler(miRecentBuddies_Click);
                items[items.Length - i - 1] = item;
            }
            return items;
        }

        void miRecentBuddies_Click(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                    {
                        ToolStripMenuItem item = (ToolStripMenuItem)sender;
                        // Only items tagged with an IicUri start a conversation. The Uri's string
                        // form is the single recipient, and the message-sending operation is
                        // requested.
                        if (item.Tag is IicUri)
                        {
                            _frameworkWnd.ConversationManager.StartConversation(_frameworkWnd.MainWindow, ConversationOperation.SendMessage, new string[] { ((IicUri)item.Tag).ToString() });
                        }
                    }));
        }


        /// <summary>
        /// Builds six entries in order: the four basic presences, a separator and the offline-login
        /// item. All are created with handleClickSelf false, so this method attaches no click
        /// handler. The separator and offline-login item are kept in fields so
        /// MIOfflineLoginVisible can show or hide them; calling this again replaces those
        /// references.
        /// </summary>
        internal ToolStripItem[] GetBasicPresenceMenuItems()
        {
            MainPresence[] eitems = new MainPresence[] { 
                            MainPresence.MainPresenceAvailable, 
                            MainPresence.MainPresenceBusy, 
                            MainPresence.MainPresenceAway,
                            MainPresence.MainPresenceHidden};
            string[] items = new string[]{StringTable.Presence.MI_Online,
                    StringTable.Presence.MI_Busy,
                    StringTable.Presence.MI_Away,
                    StringTable.Presence.MI_Invisible};

            ToolStripItem[] newMenuItems = new ToolStripItem[eitems.Length + 2];
            for (int i = 0; i < eitems.Length; i++)
            {
                newMenuItems[i] = CreatePresenceMenuItem(new CustomPresence(String.Empty, eitems[i]), items[i], false);
            }
            _miOfflineSeparator = new ToolStripSeparator();
            newMenuItems[eitems.Length] = _miOfflineSeparator;
            _miOfflineLogin = CreatePresenceMenuItem(new CustomPresence(String.Empty, MainPresence.MainPresenceOfflineLogin), StringTable.Presence.MI_OfflineLogin, false);
            newMenuItems[eitems.Length + 1] = _miOfflineLogin;
            return newMenuItems;
        }

        /// <summary>
        /// Whether the offline-login choice is offered. MIOfflineLoginVisible applies it at once to
        /// the stored items, and both Opening handlers apply it again to every OfflineLogin
        /// presence item they walk.
        /// </summary>
        private bool _loginOnPC = true;
        internal void MIOfflineLoginVisible(bool value)
        {
            _loginOnPC = value;
            if (_miOfflineLogin != null)
                _miOfflineLogin.Visible = value;
            if (_miOfflineSeparator != null)
                _miOfflineSeparator.Visible = value;
        }

        /// <summary>
        /// Assigned only by GetPresenceMenuItems when noExit is false. DoPresenceMenuItemsOpening
        /// renames it on every call, so a menu with the sign-out item must have been built first.
        /// </summary>
        private ToolStripMenuItem _miLogout = null;
        private ToolStripSeparator _miOfflineSeparator = null;
        private ToolStripMenuItem _miOfflineLogin = null;

        internal ToolStripItem[] GetPresenceMenuItems(bool noSms, bool noExit)
        {
            // Defaults: no personal-info section, basic presences included.
            return GetPresenceMenuItems(noSms, noExit, false, true);
        }

        /// <summary>
        /// Builds a status menu from optional sections in a fixed order: five basic presence items
        /// plus a separator; a separator and personal info; a separator and the two SMS items; a
        /// separator with sign-out and exit. DoPresenceMenuItemsOpening walks this layout by
        /// position. Example: (false, true, false, true) gives five presence items, a separator, a
        /// separator, by-SMS and not-by-SMS, nine entries in all.
        /// </summary>
        internal ToolStripItem[] GetPresenceMenuItems(bool noSms, bool noExit, bool hasUserInfo, bool withBasicPresence)
        {

            List<ToolStripItem> list = new List<ToolStripItem>();
            ToolStripMenuItem item;
            ToolStripSeparator separator;

            if (withBasicPresence)
            {
                MainPresence[] eitems = new MainPresence[] { 
                            MainPresence.MainPresenceAvailable, 
                            MainPresence.MainPresenceBusy, 
                            MainPresence.MainPresenceAway,
                            MainPresence.MainPresenceHidden,
                            MainPresence.MainPresenceOfflineLogin};
                string[] items = new string[]{StringTable.Presence.MI_Online,
                    StringTable.Presence.MI_Busy,
                    StringTable.Presence.MI_Away,
                    StringTable.Presence.MI_Invisible,
                    StringTable.Presence.MI_OfflineLogin};
                UserPresence presence = CurrentUser.Presence;
                for (int i = 0; i < eitems.Length; i++)
                {
                    item = CreatePresenceMenuItem(new CustomPresence(String.Empty, eitems[i]), items[i], true);
                    // An item starts checked only when both the main presence and the presence
                    // text equal this item's values. The Opening handlers recompute the check
                    // later anyway.
                    if (presence.MainPresence == eitems[i] && presence.Text == items[i])
                    {
                        ((menu_radioitem)item).Radioed = true;
                    }
                    list.Add(item);
                }

                separator = new ToolStripSeparator();
                separator.Enabled = false;
                list.Add(separator);
            }

            if (hasUserInfo)
            {
                ToolStripSeparator separator2 = new ToolStripSeparator();
                separator2.Enabled = false;
                list.Add(separator2);

                item = new ToolStripMenuItem(StringTable.Framework.MI_PersonalInfo);
                item.Click += new EventHandler(miPsOptions_Click);
                list.Add(item);
            }

            if (!noSms)
            {
                separator = new ToolStripSeparator();
                separator.Enabled = false;
                list.Add(separator);
                // The SMS items are menu_radioitem because DoPresenceMenuItemsOpening casts them
                // to set Radioed.
                item = new menu_radioitem(StringTable.Presence.MI_MessageBySms);
                item.Click += new EventHandler(miBySms_Click);
                list.Add(item);
                item = new menu_radioitem(StringTable.Presence.MI_MessageNotBySms);
                item.Click += new EventHandler(miNotBySms_Click);
                list.Add(item);
            }

            if (!noExit)
            {
                ToolStripSeparator separator2 = new ToolStripSeparator();
                separator2.Enabled = false;
                list.Add(separator2);

                item = new ToolStripMenuItem(StringTable.Framework.MI_SignOut);
                // Remembered so DoPresenceMenuItemsOpening can switch its label between sign-out
                // and the LogoutTransfer text.
                _miLogout = item;
                item.Click += new EventHandler(miSignOut_Click);
                list.Add(item);

                item = new ToolStripMenuItem(string.Format(StringTable.Framework.MI_Exit, AppDictionary.ShortLocalName));
                item.Click += new EventHandler(miExit_Click);
                list.Add(item);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Creates a presence item tagged with its CustomPresence and showing the icon for its
        /// basic presence. Clicking changes presence through miPresence_Click only when
        /// handleClickSelf is set.
        /// </summary>
        private menu_radioitem CreatePresenceMenuItem(CustomPresence cp, string desc, bool handleClickSelf)
        {
            menu_radioitem item = new menu_radioitem(desc);
            item.Tag = cp;
            item.Image = ZenmevioPresenceIcons.UserPresenceIcons[cp.BasicPresence];
            if (handleClickSelf)
            {
                item.Click += new EventHandler(miPresence_Click);
            }
            return item;
        }

        internal void DoPresenceMenuItemsOpening(ToolStripItemCollection presenceItems)
        {
            // Defaults: no personal-info section, basic presences kept.
            DoPresenceMenuItemsOpening(presenceItems, false, true);
        }

        /// <summary>
        /// Refreshes a presence menu in place before it opens. It updates the checks on the leading
        /// basic presence items, deletes the custom presence items inserted last time, inserts up
        /// to five fresh ones and the customize item, and then steps over separators to set the
        /// enabled state, check and tooltip of the two SMS items. The index steps assume the layout
        /// from GetPresenceMenuItems. With withPersonalInfo, one more separator and the
        /// personal-info item are stepped over.
        /// </summary>
        internal void DoPresenceMenuItemsOpening(ToolStripItemCollection presenceItems, bool withPersonalInfo, bool withBasicPresence)
        {
            _miLogout.Text = CurrentUser.Status == UserAccountStatus.LogoutTransfer ? StringTable.Framework.MI_TranUser : StringTable.Framework.MI_SignOut;

            UserPresence userPresence = CurrentUser.Presence;
            // When true, the by-SMS item is checked and not-by-SMS is unchecked (Online, full
            // users only).
            bool switchSmsStatus = CurrentUser.Presence.TransmitBySmsAfterSingout;
            ToolStripItem item;

            int index = 0;
            // Walks the leading run of menu_radioitem entries; index ends one past the first item
            // that is not one. Example: five presence items and then a separator makes the loop
            // read items 0 to 5 and leave index at 6.
            while ((item = presenceItems[index++]) is menu_radioitem)
            {
                CustomPresence cp = item.Tag as CustomPresence;
                if (cp != null)
                {
                    // The offline-login item follows _loginOnPC. A basic item is checked only when
                    // its presence matches and no custom presence text is active.
                    if (cp.BasicPresence == MainPresence.MainPresenceOfflineLogin)
                    {
                        item.Visible = this._loginOnPC;
                    }
                    ((menu_radioitem)item).Radioed =
                        userPresence.MainPresence == cp.BasicPresence
                        && !userPresence.IsCustomizedPresence;
                }
            }

            if (withBasicPresence)
            {
                // Removes everything up to the next separator, which is what the previous opening
                // inserted: the custom presences and the customize item. On the first opening the
                // item at index is already a separator, so nothing is removed.
                while (index < presenceItems.Count && !(presenceItems[index] is ToolStripSeparator))
                {
                    presenceItems.RemoveAt(index);
                }
            }
            else
            {
                // Without basic presences the whole collection is cleared and rebuilt from index
                // 0. The SMS items built with the menu are then gone, and the method returns right
                // after inserting the customize item.
                presenceItems.Clear();
                index = 0;
            }

            // The user's own custom presences come first, followed by four built-in ones. Only the
            // first five entries of the combined list are used.
            List<CustomPresence> items = new List<CustomPresence>();
            items.AddRange(CurrentUser.Configuration.UserSetting.CustomPresences);
            items.Add(new CustomPresence(StringTable.Presence.MI_BeRightBack, MainPresence.MainPresenceAway));
            items.Add(new CustomPresence(StringTable.Presence.MI_Meeting, MainPresence.MainPresenceBusy));
            items.Add(new CustomPresence(StringTable.Presence.MI_OnThePhone, MainPresence.MainPresenceBusy));
            items.Add(new CustomPresence(StringTable.Presence.MI_OutToLunch, MainPresence.MainPresenceAway));

            int count = items.Count;
            // Example: three user presences plus the four built-in ones make seven. count becomes
            // 5, so the menu shows the user's three, BeRightBack and Meeting.
            if (count > 5)
            {
                count = 5;
            }
            for (int i = 0; i < count; i++)
            {
                CustomPresence cp = items[i];
                // An entry with an empty description is skipped but still uses one of the five
                // slots.
                if (!String.IsNullOrEmpty(cp.Desccription))
                {
                    item = CreatePresenceMenuItem(cp, StringHelper.GetPaddingStringEndEllipsis(cp.Desccription, MenuTextLength).Replace("&", "&&"), true);
                    // Custom presences can be chosen only while Online.
                    item.Enabled = CurrentUser.Status == UserAccountStatus.Online;
                    presenceItems.Insert(index++, item);
                    // A custom item is checked when the user's custom presence text equals its
                    // description.
                    if (userPresence.IsCustomizedPresence && userPresence.Text == cp.Desccription)
                    {
                        ((menu_radioitem)item).Radioed = true;
                    }
                }
            }

            item = new ToolStripMenuItem(StringTable.Presence.MI_SetCustomizePresence);
            item.Click += new EventHandler(miPresenceCustomize_Click);
            presenceItems.Insert(index++, item);
            // The customize entry is likewise enabled only while Online.
            item.Enabled = CurrentUser.Status == UserAccountStatus.Online;
            // Nothing after the customize item means the menu has no SMS section.
            if (index >= presenceItems.Count)
            {
                return;
            }
            // Skips the separator after the inserted items. The next item is by-SMS, or personal
            // info when withPersonalInfo is set.
            index++;
            item = presenceItems[index++];
            if (withPersonalInfo)
            {
                // Skips the SMS separator that follows personal info, so item becomes by-SMS.
                index++;
                item = presenceItems[index++];
            }

            // By-SMS item: if Online with carrier service and not a lite user, it is enabled and
            // checked by switchSmsStatus. A lite user, no carrier, or LogoutTransfer makes it
            // disabled and unchecked. Any other status disables it and leaves its check as it was.
            if (CurrentUser.Status == UserAccountStatus.Online)
            {
                if (CurrentUser.IsLiteUser || CurrentUser.CarrierStatus == CarrierStatus.NoCarrier)
                {
                    item.Enabled = false;
                    ((menu_radioitem)item).Radioed = false;
                }
                else
                {
                    item.Enabled = true;
                    ((menu_radioitem)item).Radioed = switchSmsStatus;
                }
            }
            else if (CurrentUser.Status == UserAccountStatus.LogoutTransfer)
            {
                item.Enabled = false;
                ((menu_radioitem)item).Radioed = false;
            }
            else
            {
                item.Enabled = false;
            }

            // Assumes the not-by-SMS item directly follows by-SMS. It follows the same rules with
            // the check inverted. In statuses other than Online and LogoutTransfer the method
            // returns here, leaving the tooltip untouched.
            item = presenceItems[index];
            if (CurrentUser.Status == UserAccountStatus.Online)
            {
                if (CurrentUser.IsLiteUser || CurrentUser.CarrierStatus == CarrierStatus.NoCarrier)
                {
                    item.Enabled = false;
                    ((menu_radioitem)item).Radioed = false;
                }
                else
                {
                    item.Enabled = true;
                    ((menu_radioitem)item).Radioed = !switchSmsStatus;
                }
            }
            else if (CurrentUser.Status == UserAccountStatus.LogoutTransfer)
            {
                item.Enabled = false;
                ((menu_radioitem)item).Radioed = false;
            }
            else
            {
                item.Enabled = false;
                return;
            }

            // A tooltip appears only when not-by-SMS is in effect, the remaining span is positive,
            // and it is under 30 days. Days and hours are shown; minutes only when both are zero.
            // Example: 1 day 5 h 20 min gives "1天5小时" plus the suffix, 45 min gives "45分钟" plus
            // the suffix, and 30 s gives no part and an empty tooltip.
            TimeSpan expireTime = CurrentUser.Presence.SmsStatus.OriginalValue;
            if (!switchSmsStatus && expireTime > TimeSpan.Zero && expireTime.Days < MenuTextLength)
            {
                StringBuilder tooltip = new StringBuilder();
                if (expireTime.Days > 0)
                {
                    tooltip.Append(expireTime.Days);
                    tooltip.Append("天");
                }
                if (expireTime.Hours > 0)
                {
                    tooltip.Append(expireTime.Hours);
                    tooltip.Append("小时");
                }
                if (tooltip.Length == 0 && expireTime.Minutes > 0)
                {
                    tooltip.Append(expireTime.Minutes);
                    tooltip.Append("分钟");
                }
                if (tooltip.Length > 0)
                {
                    tooltip.Append("后将自动恢复为“通过短信接收”");
                    item.ToolTipText = tooltip.ToString();
                }
                else
                {
                    item.ToolTipText = String.Empty;
                }
            }
            else
            {
                item.ToolTipText = String.Empty;
            }
        }

        /// <summary>
        /// Opens the options dialog on the "SsPresence" page.
        /// </summary>
        void miPresenceCustomize_Click(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                    {
                        _frameworkWnd.ShowOptions("SsPresence");
                    }));
        }

        /// <summary>
        /// Choosing by-SMS commits a zero span.
        /// </summary>
        public void miBySms_Click(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                    {
                        InnerChangeSmsStatus(TimeSpan.Zero);
                    }));
        }

        /// <summary>
        /// Shows OfflineMsgSettingForm preloaded with the current span in whole hours; TotalHours
        /// is truncated, so 36.5 h becomes 36. OK commits the chosen hours. If the form is already
        /// visible, it is only brought to the front.
        /// </summary>
        public void miNotBySms_Click(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                {
                    if (_offlineMsgForm == null || _offlineMsgForm.IsDisposed)
                    {
                        _offlineMsgForm = new OfflineMsgSettingForm();
                    }
                    OfflineMsgSettingForm form = _offlineMsgForm;
                    form.HoursNotBySms = (int)CurrentUser.Presence.SmsStatus.OriginalValue.TotalHours;
                    if (form.Visible)
                    {
                        form.BringToFront();
                        form.Activate();
                    }
                    else
                    {
                        // The using block disposes the form after the modal dialog. HoursNotBySms
                        // is read inside the block, before disposal.
                        using (form)
                        {
                            DialogResult dr = form.ShowDialogCenterOnParent(_frameworkWnd.MainWindow);
                            if (dr == DialogResult.OK)
                            {
                                InnerChangeSmsStatus(new TimeSpan(_offlineMsgForm.HoursNotBySms, 0, 0));
                            }
                        }
                    }
                    // Cleared on both paths, so the next click always starts from a new form.
                    _offlineMsgForm = null;
                }));
        }

        /// <summary>
        /// Stages the span as the SMS status ProposedValue and commits PersonalInfo asynchronously,
        /// with IsZenmevioErrorHandled set on the operation. A zero span is what by-SMS sends.
        /// </summary>
        private void InnerChangeSmsStatus(TimeSpan ts)
        {
            CurrentUser.Presence.SmsStatus.ProposedValue = ts;
            AsyncBizOperation op = new AsyncBizOperation();
            op.IsZenmevioErrorHandled = true;
            CurrentUser.PersonalInfo.CommitChanges(op);
        }

        private void _offlineMsgForm_FormClosed(object sender, FormClosedEventArgs e)
        {
        }

        /// <summary>
        /// Counts the requests from miPresence_Click to hook UserStatusChangedOnlineOfflineSwitch.
        /// Only the increment that reaches 1 subscribes the handler.
        /// </summary>
        private int statusChangedEventCount = 0;
        /// <summary>
        /// Presence used for the new login after the forced logout.
        /// </summary>
        private MainPresence _switchTarget;
        /// <summary>
        /// Password saved before the forced logout and restored before logging in again.
        /// </summary>
        private string switchPassword;

        /// <summary>
        /// Completes a switch into or out of offline login. On the first Offline status it unhooks
        /// itself, resets the counter, restores the saved password and logs in asynchronously with
        /// _switchTarget and auto set to false. Every other status is ignored.
        /// </summary>
        private void UserStatusChangedOnlineOfflineSwitch(object sender, UserSatusChangedEventArgs e)
        {
            if (e.NewStatus == UserAccountStatus.Offline)
            {
                do
                {
                    // Removes the handler once per counted request, until the decremented count
                    // reaches zero. With a count of 1, the body runs once.
                    CurrentUser.StatusChanged -= UserStatusChangedOnlineOfflineSwitch;
                } while (Interlocked.Decrement(ref statusChangedEventCount) > 0);
                // Reset, so the next switch subscribes again.
                statusChangedEventCount = 0;

                CurrentUser.Password = switchPassword;
                CurrentUser.AsyncLogin(_switchTarget, false);
            }
        }

        /// <summary>
        /// Changes presence from a menu item, unless the user already has the same main presence
        /// and text. A move between OfflineLogin and any other presence needs a new session: the
        /// status handler is hooked, the password saved, a forced logout run and the target stored
        /// for the new login. Any other change goes through ChangePresence.
        /// </summary>
        private void miPresence_Click(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                {
                    ToolStripMenuItem item = (ToolStripMenuItem)sender;
                    if (item.Tag is CustomPresence)
                    {
                        CustomPresence cp = (CustomPresence)item.Tag;
                        if (CurrentUser.Presence.MainPresence != cp.BasicPresence || CurrentUser.Presence.Text != cp.Desccription)
                        {
                            MainPresence newBasic = cp.BasicPresence;
                            // Example: Available to OfflineLogin, or OfflineLogin to Busy, takes
                            // the new-session path; Available to Busy does not.
                            if ((CurrentUser.Presence.MainPresence == MainPresence.MainPresenceOfflineLogin && newBasic != MainPresence.MainPresenceOfflineLogin)
                                || (CurrentUser.Presence.MainPresence != MainPresence.MainPresenceOfflineLogin && newBasic == MainPresence.MainPresenceOfflineLogin))
                            {
                                if (Interlocked.Increment(ref statusChangedEventCount) == 1)
                                {
                                    CurrentUser.StatusChanged += UserStatusChangedOnlineOfflineSwitch;
                                }
                                switchPassword = CurrentUser.Password;
                                LogoutForcibly();
                                _switchTarget = newBasic;
                            }
                            else
                            {
                                ChangePresence(cp.BasicPresence, cp.Desccription);
                            }
                        }
                    }
                }));
        }

        /// <summary>
        /// Raises BeforeUserMainPresenceChange for the target presence. The change is applied
        /// asynchronously only if InnerContinueAfterZenmevioCancel allows it, never in forced mode.
        /// The event args are passed on as ZenmevioCancelEventArgs, the type they derive from.
        /// </summary>
        private void ChangePresence(MainPresence presence, string desc)
        {
            BeforeMainPresenceChangeEventArgs e = new BeforeMainPresenceChangeEventArgs(presence);
            FuncDispatcher.OnEventHandler(this, BeforeUserMainPresenceChange, e);

            if (InnerContinueAfterZenmevioCancel(e, false))
            {
                CurrentUser.Presence.AsyncChangeMainPresence(presence, desc);
            }
        }


        /// <summary>
        /// Built once, on the first read of OperationMenuItems, and reused from then on.
        /// </summary>
        private ToolStripItem[] _menuItemsOperation = null;

        public ToolStripItem[] OperationMenuItems
        {
            get
            {
                BuildOperationMenuItems();
                return _menuItemsOperation;
            }
        }

        void IUserAccountManager.OnOperationMenuItemsOpening(ToolStripMenuItem operationMenuItem)
        {
            // Message history is enabled only when Online or in LogoutTransfer. This needs
            // OperationMenuItems to have been read first, since that read builds the array.
            _menuItemsOperation[0].Enabled =
                CurrentUser.Status == UserAccountStatus.Online
                || CurrentUser.Status == UserAccountStatus.LogoutTransfer;
        }

        private void BuildOperationMenuItems()
        {
            if (_menuItemsOperation == null)
            {
                _menuItemsOperation = new ToolStripItem[1];

                int index = 0;

                _menuItemsOperation[index] = new ToolStripMenuItem(StringTable.Framework.MI_MsgHistory);
                _menuItemsOperation[index].Click += new EventHandler(miMsgHistory_Click);
            }
        }

        void miMsgHistory_Click(object sender, EventArgs e)
        {
            try
            {
                // Opens message history for the current user's internal id. Any exception is
                // swallowed.
                _frameworkWnd.MessageHistoryManager.ShowMessageHistory(_frameworkWnd.MainWindow, _frameworkWnd.AccountManager.CurrentUser.InternalId, true);
            }
            catch { }
        }

        private ToolStripMenuItem _menuUserService;
        public ToolStripItem UserServiceMenuItem
        {
            get
            {
                BuildServiceMenuItem();
                return _menuUserService;
            }
        }
        /// <summary>
        /// Builds a new My Service menu on every read. For each subscribed-service key it adds
        /// three items: bind mobile, change SID, and a subscribe or unsubscribe entry chosen by
        /// Subscribed. Example: two services produce six items.
        /// </summary>
        private void BuildServiceMenuItem()
        {
            _menuUserService = new ToolStripMenuItem(StringTable.Framework.MI_MyService);
            _menuUserService.DropDown = new menu_widget(_frameworkWnd.ComponentContainer);
            ZenmevioService service;
            foreach (string key in CurrentUser.SubscribedServices.Keys)
            {
                service = CurrentUser.SubscribedServices[key];
                // The service key goes to the tagged item, so
                // SubscribeOrUnSubscribeServiceEventHandler can look up the same service again.
                _menuUserService.DropDownItems.Add(new TagedToolStripMenuItem(key, StringTable.Framework.MI_UserMobilebind, null, LiteUserBindMobileNo));
                _menuUserService.DropDownItems.Add(StringTable.Framework.MI_UserChangeSID, null, miChangeSID_Click);
                if (service.Subscribed)
                {
                    _menuUserService.DropDownItems.Add(new TagedToolStripMenuItem(key, StringTable.Framework.MI_UserUnsubscribe, null, SubscribeOrUnSubscribeServiceEventHandler));
                }
                else
                {
                    // A service that is not subscribed gets a label built from its Name.
                    _menuUserService.DropDownItems.Add(new TagedToolStripMenuItem(key, string.Format("开通{0}...", service.Name), null, SubscribeOrUnSubscribeServiceEventHandler));
                }
            }
            // Visibility and enabled state are set each time the menu opens, not here.
            _menuUserService.DropDownOpening += new EventHandler(miMyServic_DropDownOpening);
        }

        private ToolStripMenuItem _menuUserStatus;
        public ToolStripItem UserStatusMenuItem
        {
            get
            {
                BuildStatusMenuItem();
                return _menuUserStatus;
            }
        }
        /// <summary>
        /// Builds a new My Status menu on every read: basic presence items, a separator and the SMS
        /// section, without sign-out or exit. Its opening handler rebuilds the custom presence
        /// part.
        /// </summary>
        private void BuildStatusMenuItem()
        {
            _menuUserStatus = new ToolStripMenuItem(StringTable.Framework.MI_MyStatus);
            _menuUserStatus.DropDown = new menu_widget(_frameworkWnd.ComponentContainer);
            _menuUserStatus.DropDownItems.AddRange(GetPresenceMenuItems(false, true));
            _menuUserStatus.DropDownOpening += new EventHandler(miMyStatus_DropDownOpening);
        }

        private ToolStripMenuItem _menuVip;
        public ToolStripItem VipMenuItem
        {
            get
            {
                BuildVipMenuItems();
                return _menuVip;
            }
        }
        private ToolStripItem[] _menuItemsVip;
        /// <summary>
        /// The outer VIP menu is recreated on every read. Its three child items (manage or
        /// subscribe, area, and the capability submenu) are built once and reused.
        /// </summary>
        private void BuildVipMenuItems()
        {
            _menuVip = new ToolStripMenuItem(StringTable.Vip.MI_VipMembers, ZenmevioIcons.VipMenu);
            _menuVip.DropDown = new menu_widget(_frameworkWnd.ComponentContainer);
            _menuVip.DropDownOpening += new EventHandler(_menuVip_DropDownOpening);

            if (_menuItemsVip == null)
            {
                List<ToolStripItem> list = new List<ToolStripItem>(3);
                ToolStripMenuItem item;

                item = new ToolStripMenuItem(StringTable.Vip.MI_VipSub);
                item.Click += new EventHandler(miVipManager_Click);
                list.Add(item);

                item = new ToolStripMenuItem(StringTable.Vip.MI_VipArea);
                item.Click += new EventHandler(miVipArea_Click);
                list.Add(item);

                item = new ToolStripMenuItem(StringTable.Vip.MI_VipCapable);
                item.DropDown = new menu_widget(_frameworkWnd.ComponentContainer);
                item.DropDown.Items.AddRange(GetVipCapableMenuItems());
                list.Add(item);

                _menuItemsVip = list.ToArray();
            }
            _menuVip.DropDownItems.AddRange(_menuItemsVip);
        }

        void _menuVip_DropDownOpening(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
            new SimpleEventHandler(() =>
            {
                // Only the first item's label depends on IsVip. Its click handler calls VipManager
                // in both cases.
                _menuItemsVip[0].Text = CurrentUser.IsVip ? StringTable.Vip.MI_VipManager : StringTable.Vip.MI_VipSub;
            }));
        }

        /// <summary>
        /// Builds eight items, each starting its own web function when clicked. The capacity of 10
        /// is only an initial size.
        /// </summary>
        internal ToolStripItem[] GetVipCapableMenuItems()
        {
            List<ToolStripItem> list = new List<ToolStripItem>(10);

            ToolStripMenuItem item;

            item = new ToolStripMenuItem(StringTable.Vip.MI_VipTicket);
            item.Click += new EventHandler(miVipTicket_Click);
            list.Add(item);

            item = new ToolStripMenuItem(StringTable.Vip.MI_VipInFront);
            item.Click += new EventHandler(miVipInFront_Click);
            list.Add(item);

            item = new ToolStripMenuItem(StringTable.Vip.MI_VipMoreBuddy);
            item.Click += new EventHandler(miVipMoreBuddy_Click);
            list.Add(item);

            item = new ToolStripMenuItem(StringTable.Vip.MI_VipScoreAccelerate);
            item.Click += new EventHandler(miVipScoreAccelerate_Click);
            list.Add(item);

            item = new ToolStripMenuItem(StringTable.Vip.MI_VipCreateGroup);
            item.Click += new EventHandler(miVipCreateGroup_Click);
            list.Add(item);

            item = new ToolStripMenuItem(StringTable.Vip.MI_VipJoinGroups);
            item.Click += new EventHandler(miVipJoinGroups_Click);
            list.Add(item);

            item = new ToolStripMenuItem(StringTable.Vip.MI_VipSipNo);
            item.Click += new EventHandler(miVipSipNo_Click);
            list.Add(item);

            item = new ToolStripMenuItem(StringTable.Vip.MI_VipContent);
            item.Click += new EventHandler(miVipContent_Click);
            list.Add(item);
            return list.ToArray();
        }

        public void LiteUserBindMobileNo(object sender, EventArgs e)
        {
            // Opens the bind-mobile URL from the server settings with the user's credentials.
            ShellHelper.StartUrl(CurrentUser.Configuration.SystemSetting.ServerUriSetting.UrlBindMobile, CurrentUser.Credentials);
        }

        /// <summary>
        /// Looks up the service by the clicked item's key. A subscribed service is unsubscribed,
        /// otherwise it is subscribed. A sender that is not a TagedToolStripMenuItem, or an unknown
        /// key, does nothing.
        /// </summary>
        public void SubscribeOrUnSubscribeServiceEventHandler(object sender, EventArgs e)
        {
            TagedToolStripMenuItem item = sender as TagedToolStripMenuItem;
            if (item != null)
            {
                if (CurrentUser.SubscribedServices.ContainsKey(item.Tag))
                {
                    if (CurrentUser.SubscribedServices[item.Tag].Subscribed)
                    {
                        ExServiceMananger.GetTagService(CurrentUser, item.Tag).UnSubscribe(_frameworkWnd);
                    }
                    else
                    {
                        ExServiceMananger.GetTagService(CurrentUser, item.Tag).Subscribe(_frameworkWnd);
                    }
                }
            }
        }

        internal void miChangeSID_Click(object sender, EventArgs e)
        {
            try
            {
                FunctionHelper.StartFunc(WebFunction.ChangeSid, string.Empty);
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, ex);
            }
        }

        private void miExit_Click(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                    {
                        ExitInstance();
                    }));
        }

        /// <summary>
        /// isExit is set before Close, so _frameworkWnd_Closing takes the full-exit logout path. If
        /// that logout is refused, the close is canceled and isExit stays true.
        /// </summary>
        public void ExitInstance()
        {
            ((MainForm)_frameworkWnd).isExit = true;
            ((Form)_frameworkWnd).Close();
        }

        private void MsgWarningWhenExit_FormClosed(object sender, FormClosedEventArgs e)
        {
            ((MainForm)_frameworkWnd.MainWindow).MsgWarningWhenExit.FormClosed -= new FormClosedEventHandler(MsgWarningWhenExit_FormClosed);
            if (((MainForm)_frameworkWnd).MsgWarningWhenExit.DialogResult == DialogResult.Yes)
            {
                ((Form)_frameworkWnd).Close();
            }
        }

        /// <summary>
        /// Refreshes a whole tool strip laid out with both personal info and basic presences.
        /// </summary>
        internal void OnStatusMenuOpening(object sender, CancelEventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                    {
                        DoPresenceMenuItemsOpening(((ToolStrip)sender).Items, true, true);
                    }));
        }

        /// <summary>
        /// My Status uses the default layout: basic presences, no personal info.
        /// </summary>
        private void miMyStatus_DropDownOpening(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                {
                    DoPresenceMenuItemsOpening(((ToolStripMenuItem)sender).DropDownItems);
                }));
        }

        /// <summary>
        /// The tray's custom-status submenu has no basic presences, so each opening clears it and
        /// rebuilds it from the custom presences.
        /// </summary>
        private void miTrayIconMyStatus_DropDownOpening(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                {
                    DoPresenceMenuItemsOpening(((ToolStripMenuItem)sender).DropDownItems, false, false);
                }));
        }

        /// <summary>
        /// Hides every service item during LogoutTransfer and shows them otherwise. For lite users
        /// or users with no carrier, it disables items whose text occurs in the unsubscribe label
        /// and enables the rest. Other users' enabled state is left untouched.
        /// </summary>
        private void miMyServic_DropDownOpening(object sender, EventArgs e)
        {
            ToolStripMenuItem item = sender as ToolStripMenuItem;
            if (item == null) return;

            foreach (ToolStripItem i in item.DropDownItems)
            {
                i.Visible = CurrentUser.Status != UserAccountStatus.LogoutTransfer;

                if (CurrentUser.IsLiteUser || CurrentUser.CarrierStatus == CarrierStatus.NoCarrier)
                {
                    // This is a substring test in the reverse direction: the item's text must be
                    // found inside MI_UserUnsubscribe.
                    if (StringTable.Framework.MI_UserUnsubscribe.Contains(i.Text))
                    {
                        i.Enabled = false;
                    }
                    else
                    {
                        i.Enabled = true;
                    }
                }
            }
        }

        private void miRecentBuddies_DropDownOpening(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                {
                    DoPresenceMenuItemsOpening((((ToolStripMenuItem)sender).DropDownItems));
                }));
        }

        public void miInfo_Click(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                {
                    // Opens the options dialog on the "PsGeneral" page.
                    _frameworkWnd.ShowOptions("PsGeneral");
                }));
        }
        public void miVipArea_Click(object sender, EventArgs e)
        {
            try
            {
                // Starts the VIP area web function. Errors go to
                // UiErrorHelper.HandExceptionSafely, like the other VIP handlers.
                FunctionHelper.StartFunc(WebFunction.VipArea, string.Empty);
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, ex);
            }
        }

        private void miVipManager_Click(object sender, EventArgs e)
        {
            VipManager();
        }

        private void miVipSenior_Click(object sender, EventArgs e)
        {
            try
            {
                FunctionHelper.StartFunc(WebFunction.VipSenior, string.Empty);
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, ex);
            }
        }
        private void miVipJunior_Click(object sender, EventArgs e)
        {
            try
            {
                FunctionHelper.StartFunc(WebFunction.VipJunior, string.Empty);
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, ex);
            }
        }
        private void miVipSophomore_Click(object sender, EventArgs e)
        {
            try
            {
                FunctionHelper.StartFunc(WebFunction.VipSophomore, string.Empty);
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, ex);
            }
        }

        /// <summary>
        /// Each VIP capability item starts its own web function, with an empty string argument.
        /// Exceptions are passed to HandExceptionSafely with the framework window.
        /// </summary>
        private void miVipTicket_Click(object sender, EventArgs e)
        {
            try
            {
                FunctionHelper.StartFunc(WebFunction.VipTicket, string.Empty);
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, ex);
            }
        }

        private void miVipInFront_Click(object sender, EventArgs e)
        {
            try
            {
                FunctionHelper.StartFunc(WebFunction.VipInFront, string.Empty);
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, ex);
            }
        }
        private void miVipMoreBuddy_Click(object sender, EventArgs e)
        {
            try
            {
                FunctionHelper.StartFunc(WebFunction.VipMoreBuddy, string.Empty);
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, ex);
            }
        }
        private void miVipScoreAccelerate_Click(object sender, EventArgs e)
        {
            try
            {
                FunctionHelper.StartFunc(WebFunction.VipScoreAccelerate, string.Empty);
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, ex);
            }
        }
        private void miVipCreateGroup_Click(object sender, EventArgs e)
        {
            try
            {
                FunctionHelper.StartFunc(WebFunction.VipCreateGroup, string.Empty);
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, ex);
            }
        }
        private void miVipJoinGroups_Click(object sender, EventArgs e)
        {
            try
            {
                FunctionHelper.StartFunc(WebFunction.VipJoinGroups, string.Empty);
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, ex);
            }
        }
        private void miVipSipNo_Click(object sender, EventArgs e)
        {
            try
            {
                FunctionHelper.StartFunc(WebFunction.VipSipNo, string.Empty);
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, ex);
            }
        }
        private void miVipContent_Click(object sender, EventArgs e)
        {
            try
            {
                FunctionHelper.StartFunc(WebFunction.VipContent, string.Empty);
            }
            catch (Exception ex)
            {
                UiErrorHelper.HandExceptionSafely(_frameworkWnd, ex);
            }
        }

        /// <summary>
        /// Runs an ordinary logout. The cancel result is not used here.
        /// </summary>
        private void miSignOut_Click(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                    {
                        bool cancel = false;
                        Logout(ref cancel);
                    }));
        }


        #region Tray Icon

        /// <summary>
        /// Each read of TrayIconMenu builds a new strip around the cached items.
        /// </summary>
        private ContextMenuStrip _miTrayIcon = null;
        public ContextMenuStrip TrayIconMenu
        {
            get
            {
                BuildTrayIconMenu();
                return _miTrayIcon;
            }
        }

        /// <summary>
        /// Fixed layout of 14 slots, built once: 0 options, 1 personal info, 2 separator, 3 to 7
        /// the five presence items, 8 custom status, 9 recent buddies, 10 separator, 11 show main,
        /// 12 sign in/out, 13 exit. _miTrayIcon_Opening addresses these slots by number.
        /// </summary>
        private ToolStripItem[] _menuItemsTrayIcon = null;

        /// <summary>
        /// Creates a new strip, hooks its Opening and adds the cached items. The separators made at
        /// the top are only used on the first build.
        /// </summary>
        private void BuildTrayIconMenu()
        {
            _miTrayIcon = new menu_widget(_frameworkWnd.ComponentContainer);
            _miTrayIcon.Opening += new CancelEventHandler(_miTrayIcon_Opening);

            ToolStripSeparator miTopSeparator = new ToolStripSeparator();
            miTopSeparator.Enabled = false;
            ToolStripSeparator miBottomSeparator = new ToolStripSeparator();
            miBottomSeparator.Enabled = false;
            if (_menuItemsTrayIcon == null)
            {
                _menuItemsTrayIcon = new ToolStripItem[14];

                int index = 0;

                _menuItemsTrayIcon[index] = new ToolStripMenuItem(StringTable.Options.SystemSetting);
                _menuItemsTrayIcon[index].Click += new EventHandler(miToolsOptions_Click);

                _menuItemsTrayIcon[++index] = new ToolStripMenuItem(StringTable.Framework.MI_PersonalInfo);
                _menuItemsTrayIcon[index].Click += new EventHandler(miPsOptions_Click);

                _menuItemsTrayIcon[++index] = miTopSeparator;

                #region basic presence

                MainPresence[] eitems = new MainPresence[] { 
                            MainPresence.MainPresenceAvailable, 
                            MainPresence.MainPresenceBusy, 
                            MainPresence.MainPresenceAway,
                            MainPresence.MainPresenceHidden,
                            MainPresence.MainPresenceOfflineLogin};
                string[] items = new string[]{StringTable.Presence.MI_Online,
                    StringTable.Presence.MI_Busy,
                    StringTable.Presence.MI_Away,
                    StringTable.Presence.MI_Invisible,
                    StringTable.Presence.MI_OfflineLogin};
                UserPresence presence = CurrentUser.Presence;
                for (int i = 0; i < eitems.Length; i++)
                {
                    ToolStripMenuItem item = CreatePresenceMenuItem(new CustomPresence(String.Empty, eitems[i]), items[i], true);
                    if (presence.MainPresence == eitems[i] && presence.Text == items[i])
                    {
                        ((menu_radioitem)item).Radioed = true;
                    }

                    _menuItemsTrayIcon[++index] = item;
                }

                #endregion

                // The custom-status submenu starts with just the SMS section (no basic presences,
                // no exit). Its opening handler clears it and inserts the custom presences.
                _menuItemsTrayIcon[++index] = new ToolStripMenuItem("自定义状态");
                ((ToolStripMenuItem)_menuItemsTrayIcon[index]).DropDown = new menu_widget(_frameworkWnd.ComponentContainer);
                ((menu_widget)((ToolStripMenuItem)_menuItemsTrayIcon[index]).DropDown).ShowCheckMargin = false;
                ((ToolStripMenuItem)_menuItemsTrayIcon[index]).DropDownItems.AddRange(
                    GetPresenceMenuItems(false, true, false, false));
                ((ToolStripMenuItem)_menuItemsTrayIcon[index]).DropDownOpening
                    += new EventHandler(miTrayIconMyStatus_DropDownOpening);

                // Recent buddies have no fixed items; the submenu is filled each time it opens.
                _menuItemsTrayIcon[++index] = new ToolStripMenuItem(StringTable.Framework.MI_RecentBuddies);
                ((ToolStripMenuItem)_menuItemsTrayIcon[index]).DropDown = new menu_widget(_frameworkWnd.ComponentContainer);
                ((menu_widget)((ToolStripMenuItem)_menuItemsTrayIcon[index]).DropDown).ShowCheckMargin = false;
                ((ToolStripMenuItem)_menuItemsTrayIcon[index]).DropDownOpening += new EventHandler(RecentBuddies_DropDownOpening);

                _menuItemsTrayIcon[++index] = miBottomSeparator;

                _menuItemsTrayIcon[++index] = new ToolStripMenuItem(StringTable.Framework.MI_ShowMain);
                _menuItemsTrayIcon[index].Click += new EventHandler(miShowMain_Click);

                // Starts as sign-in. The Opening handler sets its label and enabled state from the
                // current status.
                _menuItemsTrayIcon[++index] = new ToolStripMenuItem(StringTable.Framework.MI_SignIn);
                _menuItemsTrayIcon[index].Click += new EventHandler(miSignInOrSignOut_Click);

                _menuItemsTrayIcon[++index] = new ToolStripMenuItem(string.Format(StringTable.Framework.MI_Exit, AppDictionary.ShortLocalName));
                _menuItemsTrayIcon[index].Click += new EventHandler(miExit_Click);
            }

            _miTrayIcon.Items.AddRange(_menuItemsTrayIcon);
        }

        /// <summary>
        /// Before the tray menu opens, slot 12 gets its label from the status: sign-out when
        /// Online, sign-in when Offline, Generic or LoginTransfer, the transfer text in
        /// LogoutTransfer, and disabled in any other state. Presence items are enabled, and can be
        /// checked, only when AsLogon. Slots 8 and 9 are enabled only when Online, and slot 9 is
        /// refilled then. Slot 0 is enabled when Generic, Offline or AsLogon; slot 1 only when
        /// AsLogon.
        /// </summary>
        void _miTrayIcon_Opening(object sender, CancelEventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                {
                    UserAccountStatus s = CurrentUser.Status;
                    switch (s)
                    {
                        case UserAccountStatus.Online:
                            _menuItemsTrayIcon[12].Text = StringTable.Framework.MI_SignOut;
                            _menuItemsTrayIcon[12].Enabled = true;
                            break;
                        case UserAccountStatus.Offline:
                        case UserAccountStatus.Generic:
                        case UserAccountStatus.LoginTransfer:
                            _menuItemsTrayIcon[12].Text = StringTable.Framework.MI_SignIn;
                            _menuItemsTrayIcon[12].Enabled = true;
                            break;
                        case UserAccountStatus.LogoutTransfer:
                            _menuItemsTrayIcon[12].Text = StringTable.Framework.MI_TranUser;
                            _menuItemsTrayIcon[12].Enabled = true;
                            break;
                        default:
                            _menuItemsTrayIcon[12].Enabled = false;
                            break;
                    }

                    ToolStripItem item;
                    int i = 3;
                    // Starts at the first presence slot and stops at slot 8, the first item that
                    // is not a menu_radioitem.
                    while ((item = _menuItemsTrayIcon[i++]) is menu_radioitem)
                    {
                        CustomPresence cp = item.Tag as CustomPresence;
                        if (cp != null)
                        {
                            if (cp.BasicPresence == MainPresence.MainPresenceOfflineLogin)
                            {
                                item.Visible = this._loginOnPC;
                            }
                            ((menu_radioitem)item).Radioed =
                                CurrentUser.AsLogon
                                && (CurrentUser.Presence.MainPresence == cp.BasicPresence
                                && !CurrentUser.Presence.IsCustomizedPresence);

                            item.Enabled = CurrentUser.AsLogon;
                        }
                    }

                    _menuItemsTrayIcon[8].Enabled = s == UserAccountStatus.Online;
                    _menuItemsTrayIcon[9].Enabled = s == UserAccountStatus.Online;
                    if (s == UserAccountStatus.Online)
                    {
                        ((ToolStripMenuItem)_menuItemsTrayIcon[9]).DropDownItems.Clear();
                        ((ToolStripMenuItem)_menuItemsTrayIcon[9]).DropDownItems.AddRange(GetRecentBuddiesMenuItems());
                    }

                    _menuItemsTrayIcon[0].Enabled = s == UserAccountStatus.Generic || CurrentUser.AsLogon || s == UserAccountStatus.Offline;
                    _menuItemsTrayIcon[1].Enabled = CurrentUser.AsLogon;
                }));
        }

        /// <summary>
        /// Clears and refills the recent-buddies submenu from the current list on every opening.
        /// Errors are swallowed.
        /// </summary>
        private void RecentBuddies_DropDownOpening(object sender, EventArgs e)
        {
            try
            {
                ((ToolStripMenuItem)sender).DropDownItems.Clear();
                ((ToolStripMenuItem)sender).DropDownItems.AddRange(GetRecentBuddiesMenuItems());
            }
            catch { }
        }

        /// <summary>
        /// Brings the main window to the front.
        /// </summary>
        private void miShowMain_Click(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                {
                    _frameworkWnd.ActiveMainWindow();
                }));
        }

        private void miToolsOptions_Click(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                {
                    // Opens the options dialog on the "SsGeneral" page.
                    _frameworkWnd.ShowOptions("SsGeneral");
                }));
        }

        private void miPsOptions_Click(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                {
                    // Opens the options dialog on the personal "PsGeneral" page.
                    _frameworkWnd.ShowOptions("PsGeneral");
                }));
        }

        /// <summary>
        /// Toggles the session through LoginOrLogout. If that fails while the user is neither
        /// Online nor in LogoutTransfer, and the main form is not focused, the main window is
        /// brought up and the entry control's CheckInput is run. Its out values are not used.
        /// </summary>
        private void miSignInOrSignOut_Click(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                {
                    bool result = LoginOrLogout();
                    if (!result
                        && CurrentUser.Status != UserAccountStatus.Online
                        && CurrentUser.Status != UserAccountStatus.LogoutTransfer
                        && ((Form)_frameworkWnd).Focused == false)
                    {
                        _frameworkWnd.ActiveMainWindow();

                        long id;
                        string pass;
                        PasswordTypeEnum pt;
                        _entryControl.CheckInput(out id, out pass, out pt);
                    }
                }));
        }

        private void miHelpAbout_Click(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_frameworkWnd,
                new SimpleEventHandler(() =>
                {
                    _frameworkWnd.ShowAbout(_frameworkWnd.MainWindow);
                }));
        }

        #endregion

    }
}
