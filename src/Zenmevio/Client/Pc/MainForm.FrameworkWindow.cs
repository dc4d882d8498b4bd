/*
 * Builds and runs the main window's framework side: it creates the account, contact, conversation,
 * group, channel and other managers, reacts to the current user's status, carrier, error and
 * system-message events, and hands the managers out through properties, many of which create their
 * object on first read. InitUiComponents must run first, because it creates the account manager
 * whose current user every later handler reads. After that, status changes drive SwitchMainWindow,
 * menu rebuilding and hot-key setup, and the _hadLogined flag holds back hot-key and sticker
 * updates until the first sign-in. WndProc sends hot keys, power and session messages, and
 * messages from a second running copy to their handlers; that copy passes its text through named
 * shared memory, read by ReadSharedText. Window size and position are loaded from, and saved to,
 * the user's MainWindowSetting.
 */
namespace Zenmevio.Client.Pc
{
    using Zenmevio.Client;
    using WelreTia;
    using WelreTia.ConversationFilter;
    using Zenmevio.Client.Pc;
    using Zenmevio.Client.Pc.BizControls;
    using Zenmevio.Client.Pc.BizControls.NotifyWindows;
    using Zenmevio.Client.Pc.Controls;
    using Zenmevio.Client.Pc.IMForm;
    using Zenmevio.Client.Pc.MessageHistory2;
    using Zenmevio.Client.Pc.UserAccount;
    using Zenmevio.Client.Resource;
    using Zenmevio.Client.Utils;
    using Zenmevio.Client.Utils.Win32;
    using Zenmevio.Utils;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Drawing.Text;
    using System.IO;
    using System.Net.Sockets;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml;

    public partial class MainForm : EForm, IFrameworkWindow
    {
        /// <summary>
        /// Public event whose handlers are kept in the im field; the synchronized accessors lock
        /// the instance, so two threads subscribing at once cannot lose a handler in the delegate
        /// combine.
        /// </summary>
        public event EventHandler MainWindowLoaded
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.im += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.im -= value;
            }
        }

        /// <summary>
        /// Public event backed by the io field; WndProc raises it when an emoticon pack import
        /// arrives while the user is neither online nor offline, so a subscriber can start a
        /// sign-in first.
        /// </summary>
        public event EventHandler ImportEmoticonPackForceLogin
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.io += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.io -= value;
            }
        }

        /// <summary>
        /// Adds a warning only when HasForm reports some window other than this one open; with only
        /// the main window there is nothing to lose, and logout or exit goes ahead without a
        /// question.
        /// </summary>
        private void _mgrAccount_BeforeUserLogOut(object sender, ZenmevioCancelEventArgs e)
        {
            if (this.HasForm())
            {
                string text = string.Empty;
                // The warning text depends on whether the user is exiting the application or only
                // signing out.
                if (e.IsExit)
                {
                    text = StringTable.Conversation.MsgWarnWhenExit;
                }
                else
                {
                    text = StringTable.Conversation.MsgWarnWhenLogOut;
                }
                e.AddCancelQuestion(text);
                // The callback runs once the question is answered; realCancelled is false when the
                // logout goes ahead, and only then are all conversation, group and direct SMS
                // windows closed.
                e.CancelOperations.Add(delegate (bool realCancelled) {
                    if (!realCancelled)
                    {
                        this.CloseAllFetionWnd();
                    }
                });
            }
        }

        /// <summary>
        /// Handler for exceptions on UI threads: it logs with a fixed label and then shows the
        /// error to the user, so the application keeps running instead of ending.
        /// </summary>
        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            ClientLogger.WriteException("线程 Exception", e.Exception);
            this.UnifiedMessageBox.ShowException(this, e.Exception);
        }

        /// <summary>
        /// Copies a user-selected screen region to the clipboard; _duringCapture stops a second
        /// hot-key press from starting a nested capture while the capture UI is open.
        /// </summary>
        private void CaptureScreen2Clipboard()
        {
            try
            {
                if (!this._duringCapture)
                {
                    this._duringCapture = true;
                    // CaptureImage returns false when the user cancels; the clipboard is set only
                    // when a capture both succeeded and produced an image.
                    if (CaptureFormHelper.CaptureImage() && (CaptureFormHelper.CapturedImage != null))
                    {
                        Clipboard.SetImage(CaptureFormHelper.CapturedImage);
                        // The helper's static image is cleared after copying, so the bitmap is not
                        // kept alive and a later capture cannot pick up this one.
                        CaptureFormHelper.CapturedImage = null;
                    }
                }
            }
            finally
            {
                // The flag is reset in finally so a failed capture does not block every later
                // capture.
                this._duringCapture = false;
            }
        }

        private void CaptureScreen2ConversationWindow(ConversationWindow cw)
        {
            cw.DoCaptureScreen();
        }

        /// <summary>
        /// A suspended carrier account disables the five SMS, MMS, scheduled SMS and phone buttons;
        /// every other status returns them to normal. SwitchMainWindow calls this after setting
        /// visibility, so the state always follows the latest carrier status.
        /// </summary>
        private void CarrierStatusChange()
        {
            if (this.CurrentUser.CarrierStatus == CarrierStatus.Suspended)
            {
                this._sms_button.State = ElementButton.ButtonState.STATE_DISABLE;
                this.mScheduleSmsWizardButton.State = ElementButton.ButtonState.STATE_DISABLE;
                this._phone_chat_button.State = ElementButton.ButtonState.STATE_DISABLE;
                this._mms_button.State = ElementButton.ButtonState.STATE_DISABLE;
                this._direct_sms_button.State = ElementButton.ButtonState.STATE_DISABLE;
            }
            else
            {
                this._sms_button.State = ElementButton.ButtonState.STATE_NORMAL;
                this.mScheduleSmsWizardButton.State = ElementButton.ButtonState.STATE_NORMAL;
                this._phone_chat_button.State = ElementButton.ButtonState.STATE_NORMAL;
                this._mms_button.State = ElementButton.ButtonState.STATE_NORMAL;
                this._direct_sms_button.State = ElementButton.ButtonState.STATE_NORMAL;
            }
        }

        /// <summary>
        /// Closes one-to-one conversation windows, group conversation windows and direct SMS
        /// windows; the casts require both managers to be the concrete types named here.
        /// </summary>
        private void CloseAllFetionWnd()
        {
            ((ConversationManagerImp)this.ConversationManager).CloseAllConversationWindow(true);
            ((PersonalGroupManager)this.PersonalGroupManager).CloseAllGroupConversationWindow();
            ((ConversationManagerImp)this.ConversationManager).CloseAllDirectSMSWindow();
        }

        /// <summary>
        /// Parses a server system message of the form &lt;msg id type show-once&gt; with content
        /// and url children, and shows or stores it by type; the work runs inside HandEventSafely
        /// so a failure does not escape the event.
        /// </summary>
        private void ConversationManager_ReceiveSystemMessage(object sender, ZenmevioNotifyEventArgs e)
        {
            UiErrorHelper.HandEventSafely(this, delegate {
                XmlElement docNode;
                string text = e.Text;
                XmlDocument document = new XmlDocument();
                // Without a resolver, no external DTD or entity is fetched while the server text
                // is loaded.
                document.XmlResolver = null;
                // Text that is not well-formed XML is dropped silently.
                try
                {
                    document.LoadXml(text);
                }
                catch
                {
                    return;
                }
                // Only a root element named msg is handled; any other document is ignored.
                if (((docNode = document.DocumentElement) == null) || (docNode.Name != "msg"))
                {
                    return;
                }
                string id = XmlHelper.ReadXmlAttributeString(docNode, "id");
                // A message without an id is ignored, because the id is the key for show-once
                // checks and local storage.
                if (!string.IsNullOrEmpty(id))
                {
                    string msgType = XmlHelper.ReadXmlAttributeString(docNode, "type");
                    string showOnce = XmlHelper.ReadXmlAttributeString(docNode, "show-once");
                    string content = "";
                    // The path starts with //, so it finds the first content element anywhere in
                    // the document, not only a direct child of msg.
                    XmlNode node = docNode.SelectSingleNode("//content");
                    if (node != null)
                    {
                        content = node.InnerText;
                    }
                    string url = "";
                    string style = "";
                    XmlNode urlNode = docNode.SelectSingleNode("//url");
                    if (urlNode != null)
                    {
                        // The url element's style attribute holds the display options that
                        // GetConfirmValue parses.
                        style = ((XmlElement)urlNode).GetAttribute("style");
                        url = urlNode.InnerText;
                    }
                    // Type 0 messages are skipped for lite users; every other type goes on for all
                    // users.
                    if ((msgType != "0") || !this.CurrentUser.IsLiteUser)
                    {
                        // The message gets the server time, not the local clock, as its timestamp.
                        SystemMessage sysMsg = new SystemMessage(id, content, url, User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"));
                        this.GetConfirmValue(style, sysMsg);
                        // The stored ids are loaded before IsExistLocalSysMsg is asked below, so
                        // the show-once test sees messages from earlier sessions.
                        this._mgrSysMsg.LoadLocalSysMsg();
                        // Type 0 always pops up as its own window, overriding any auto value in
                        // the style, unless the user's ShowMsgWhenTelStop setting is on; type 0
                        // messages are never saved.
                        if (msgType == "0")
                        {
                            if (!this.CurrentUser.Configuration.UserSetting.ShowMsgWhenTelStop)
                            {
                                sysMsg.IsAutoPop = true;
                                SystemInfoWnd infoWnd = new SystemInfoWnd(this, sysMsg);
                                ControlHelper.ShowFormCenterOnParent(infoWnd, null);
                            }
                        }
                        else if (msgType == "1")
                        {
                            // Type 1: show-once 1 shows the message only when its id was never
                            // stored, show-once 0 shows it every time, and any other value never
                            // shows it. Example: show-once 1 with an id already stored is not
                            // shown, yet SaveSystemMessage below still records it.
                            if ((showOnce == "1") && !this._mgrSysMsg.IsExistLocalSysMsg(id))
                            {
                                this.ShowSysMsg(sysMsg);
                            }
                            else if (showOnce == "0")
                            {
                                this.ShowSysMsg(sysMsg);
                            }
                            // The id is recorded once, so a later copy of a show-once message is
                            // suppressed.
                            if (!this._mgrSysMsg.IsExistLocalSysMsg(id))
                            {
                                this._mgrSysMsg.SaveSysMsgToLocal(id);
                            }
                            this._mgrSysMsg.SaveSystemMessage(sysMsg);
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Last-chance handler for the app domain; ExceptionObject need not be an Exception, in
        /// which case the cast gives null and null is logged and shown.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Exception exception = e.ExceptionObject as Exception;
            ClientLogger.WriteException("未捕获的 Exception", exception);
            this.UnifiedMessageBox.ShowException(this, exception);
        }

        private void CurrentUser_CarrierChanged(object sender, EventArgs e)
        {
            this.CarrierStatusChange();
        }

        /// <summary>
        /// Updates the menu item registered under the service id, if there is one; its text is a
        /// fixed prefix chosen by whether the service is now subscribed, followed by the service
        /// name.
        /// </summary>
        private void CurrentUser_ExServicesStatusChanged(object sender, ExServiceEventArgs e)
        {
            if (TagedToolStripMenuItem.Items.ContainsKey(e.ServiceID))
            {
                if (e.Service.Subscribed)
                {
                    ((ToolStripItem)TagedToolStripMenuItem.Items[e.ServiceID]).Text = string.Format("关闭{0}", e.Service.Name);
                }
                else
                {
                    ((ToolStripItem)TagedToolStripMenuItem.Items[e.ServiceID]).Text = string.Format("开通{0}", e.Service.Name);
                }
            }
        }

        private void CurrentUser_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            // Codes listed in UserError get the standard error display; one specific code that
            // carries a FunctionException gets ErrorInfoForm; every other error is treated as a
            // login failure.
            if (Array.IndexOf<int>(UserError, e.ErrorCode) >= 0)
            {
                UiErrorHelper.ShowZenmevioError(this, this, e);
            }
            else if ((e.ErrorCode == 0x12d5) && ((e.ErrorException != null) && (e.ErrorException is FunctionException)))
            {
                ErrorInfoForm form = new ErrorInfoForm(this, e.ErrorException as FunctionException);
                ControlHelper.ShowDialogCenterOnParent(form, this.MainWindow);
            }
            else
            {
                LoginFailedForm loginFailedForm = new LoginFailedForm(e, this.CurrentUser);
                // Choosing OK in the login-failed dialog opens the network detection dialog next.
                if (ControlHelper.ShowDialogCenterOnParent(loginFailedForm, this.MainWindow) == DialogResult.OK)
                {
                    NetworkDetectForm networkDetectForm = new NetworkDetectForm();
                    ControlHelper.ShowDialogCenterOnParent(networkDetectForm, this.MainWindow);
                }
            }
        }

        /// <summary>
        /// Server request for verification: a modal VerificationForm is shown over the main window.
        /// </summary>
        private void CurrentUser_ValidateVerification(object sender, EventArgs e)
        {
            VerificationForm form = new VerificationForm(this);
            ControlHelper.ShowDialogCenterOnParent(form, this.MainWindow);
        }

        /// <summary>
        /// The capture hot key goes to the first conversation window that is both activated and
        /// allows capture; only when there is none does the screen go to the clipboard.
        /// </summary>
        private void DoCaptureScreen()
        {
            foreach (ConversationWindow window in ((ConversationManagerImp)this.ConversationManager).AllConversatonWindows)
            {
                if (window.BeActivated && window.EnableCaptureScreen)
                {
                    this.CaptureScreen2ConversationWindow(window);
                    return;
                }
            }
            if (!this._duringCapture)
            {
                this.CaptureScreen2Clipboard();
            }
        }

        /// <summary>
        /// Parses a semicolon-separated style string. Example: "c:abc;mini:200,100;auto:1" sets SSO
        /// to abc, IsMiniShow true with Width 200 and Height 100, and IsAutoPop true. An empty or
        /// null style leaves the message unchanged.
        /// </summary>
        private void GetConfirmValue(string style, SystemMessage sysMsg)
        {
            if (!string.IsNullOrEmpty(style))
            {
                string[] parts = style.Split(new char[] { ';' });
                for (int i = 0; i < parts.Length; i++)
                {
                    string miniSize;
                    string s;
                    string widthText;
                    // Each part is matched by Contains, and the continue statements stop a part
                    // after its first matching key, in the order c, mini, auto.
                    if (parts[i].Contains("c:"))
                    {
                        sysMsg.SSO = parts[i].Substring("c:".Length).Trim();
                        continue;
                    }
                    if (parts[i].Contains("mini:"))
                    {
                        sysMsg.IsMiniShow = true;
                        miniSize = parts[i].Substring("mini:".Length).Trim();
                        // Width is the text before the comma and height the text after it; an
                        // empty side gives 0, so "mini:,80" gives Width 0 and Height 80.
                        int index = miniSize.IndexOf(',');
                        widthText = miniSize.Substring(0, index);
                        s = miniSize.Substring(index + 1);
                        sysMsg.Width = string.IsNullOrEmpty(widthText) ? 0 : Convert.ToInt32(widthText);
                        sysMsg.Height = string.IsNullOrEmpty(s) ? 0 : Convert.ToInt32(s);
                        continue;
                    }
                    if (parts[i].Contains("auto:"))
                    {
                        s = parts[i].Substring("auto:".Length).Trim();
                        // Only the value 1 turns auto pop-up on; any other value turns it off.
                        if (s == "1")
                        {
                            sysMsg.IsAutoPop = true;
                        }
                        else
                        {
                            sysMsg.IsAutoPop = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tells whether any window other than this one is open. More than one open form always
        /// counts; with exactly one, the answer is whether it is some other form. Example: only the
        /// main window open gives false, and no open forms gives false.
        /// </summary>
        public bool HasForm()
        {
            if (Application.OpenForms.Count > 1)
            {
                return true;
            }
            foreach (Form form in Application.OpenForms)
            {
                return (form != this);
            }
            return false;
        }

        /// <summary>
        /// Creates the managers and wires events. The account manager comes first, because the
        /// subscriptions below go through its current user and the form's CurrentUser.
        /// </summary>
        private void InitUiComponents()
        {
            // Created here at the start, so the null check further down finds it already set.
            this._mgrPersonalGroup = new PersonalGroupManager(this);
            this._mgrPersistent = new PersistentManager(this);
            this._mgrAccount = new UserAccountManager(this);
            // The entry point control fills the form and is added as a child; SwitchMainWindow
            // later tests whether the first control is an EntryPointControl to know which screen
            // is showing.
            this._mgrAccount.EntryPointControl.Dock = DockStyle.Fill;
            this._mgrAccount.BeforeUserLogOut += new EventHandler<ZenmevioCancelEventArgs>(this._mgrAccount_BeforeUserLogOut);
            base.Controls.Add(this.AccountManager.EntryPointControl);
            // Window settings are loaded before subscribing to their change event, so loading does
            // not fire MainWindowSetting_PropertiesChanged.
            this._mgrAccount.CurrentUser.Configuration.LoadWndUserCfg();
            this._mgrAccount.CurrentUser.Configuration.UserSetting.MainWindowSetting.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(this.MainWindowSetting_PropertiesChanged);
            this.CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(this.CurrentUser_StatusChanged);
            this.CurrentUser.CarrierChanged += new EventHandler(this.CurrentUser_CarrierChanged);
            this.CurrentUser.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(this.CurrentUser_ZenmevioError);
            this.CurrentUser.ValidateVerification += new EventHandler<EventArgs>(this.CurrentUser_ValidateVerification);
            this.CurrentUser.VerificationManagerV4.Validate += new EventHandler<ValidateEventArgs>(this.VerificationManagerV4_Validate);
            this._mgrContact = new ContactManager(this);
            this._ListControlToolBar = this.ContactManager.ToolbarControl as BListControlToolbar;
            // The toolbar resize hooks are attached only when the contact manager's toolbar is a
            // BListControlToolbar.
            if (this._ListControlToolBar != null)
            {
                base.ResizeBegin += new EventHandler(this._ListControlToolBar.OnResizeBegin);
                base.ResizeEnd += new EventHandler(this._ListControlToolBar.OnResizeEnd);
            }
            this.CurrentUser.ExServicesStatusChanged += new EventHandler<ExServiceEventArgs>(this.CurrentUser_ExServicesStatusChanged);
            this._mgrSysMsg = new SystemMessageManager(this);
            this.AccountManager.CurrentUser.ConversationManager.ReceiveSystemMessage += new EventHandler<ZenmevioNotifyEventArgs>(this.ConversationManager_ReceiveSystemMessage);
            StickyWindowHelper.CurrentUser = this.AccountManager.CurrentUser;
            // Managers are created only when still null; if one constructor throws, the error is
            // logged and the managers after it stay null. ConversationManager, IVRManager and
            // PersonalGroupManager would then be created on first read, while MiniPageManager
            // would return null.
            try
            {
                if (this._mgrConversation == null)
                {
                    // The startup conversation manager is ConversationManagerImpV3; the lazy
                    // getter would make a plain ConversationManagerImp only if this step never
                    // ran.
                    this._mgrConversation = new ConversationManagerImpV3(this);
                }
                if (this._mgrIVRManager == null)
                {
                    this._mgrIVRManager = new IVRManager(this);
                }
                if (this._mgrPersonalGroup == null)
                {
                    this._mgrPersonalGroup = new PersonalGroupManager(this);
                }
                if (this._miniPageManager == null)
                {
                    this._miniPageManager = new MiniPageManager(this);
                }
                if (this._colorRingManager == null)
                {
                    this._colorRingManager = new ColorRingManager(this);
                }
                // The address book manager exists only when that feature is visible in this
                // release; otherwise AddressBookManager returns null.
                if ((this._mgrAddressBookManager == null) && ReleaseInfo.IsFeatureVisible(0x53))
                {
                    this._mgrAddressBookManager = new AddressBookControlManager(this);
                }
                if (this._filter == null)
                {
                    this._filter = new FilterManager(this.AccountManager.CurrentUser);
                }
                if (this._validateManager == null)
                {
                    this._validateManager = new ValidateManager(this);
                }
            }
            catch (Exception exception)
            {
                ClientLogger.WriteException(exception);
            }
        }

        private void MainForm_SizeChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Shows the named tab as a click on its button would: the buddy list, a channel the server
        /// lists, or the built-in buddy-match channel, loaded with args.
        /// </summary>
        public bool NavigateToTab(string tabName, string args)
        {
            try
            {
                // The buddy list is not a channel; it is activated directly.
                if (tabName == ConstTable.TabName.ContactList)
                {
                    this.ActiveFriendTab();
                    return true;
                }
                // Looks up a channel the server listed under this name; null when there is none.
                ChannelItem ci = this.InnerChannelManager.Items.IndexOf(tabName);
                // Buddy match works even when the server did not list it: a new item is built for
                // the built-in channel type on each call.
                if ((ci == null) && (tabName == ConstTable.TabName.BuddyMatch))
                {
                    ci = new ChannelItem(this.InnerChannelManager, tabName, typeof(Zenmevio.Client.Pc.Channel.BuddyMatchChannel), StringTable.Services.ServiceName_FriendMatching);
                }
                if (ci == null)
                {
                    return false;
                }
                // Args are stored on the item before loading, so the channel receives them below.
                ci.Args = args;
                // Behaves as a click on the channel button, then hides the three list buttons and
                // shows the channel title label.
                this.Chanel_ButtonDown(null, EventArgs.Empty);
                this._group_push_button.Visible = false;
                this._contact_push_button.Visible = false;
                this._addressBook_push_button.Visible = false;
                this._chanel_tab_name.Visible = true;
                // The channel object is created on first use and reused on later visits to the
                // same item.
                if (ci.Channel == null)
                {
                    ci.CreateChannel();
                }
                this.PanelControl = ci.Channel.ChannelControl;
                ci.Channel.Load(ci.StrUri, ci.Args);
                this._chanel_tab_name.Text = ci.Text;
                // Only the title label's rectangle is repainted, since only its text changed.
                this.Invalidate(this._chanel_tab_name.Rectangle);
                return true;
            }
            catch (Exception exception)
            {
                ClientLogger.WriteException(exception);
                return false;
            }
        }

        /// <summary>
        /// Click on a system-message toast: the toast closes; when online, the message opens in a
        /// single shared SystemInfoWnd, a new one if there is none or it was disposed.
        /// </summary>
        private void notifyWnd_ContentClick(object sender, NotifyWindowEventArgs e)
        {
            SystemInfoNotify notify = (SystemInfoNotify)sender;
            notify.Close();
            if (this.CurrentUser.Status == UserAccountStatus.Online)
            {
                SystemMessage msg = notify.SystemMessage;
                if ((this.sysInfoWnd == null) || this.sysInfoWnd.IsDisposed)
                {
                    this.sysInfoWnd = new SystemInfoWnd(this, msg);
                    ControlHelper.ShowFormCenterOnParent(this.sysInfoWnd, null);
                }
                else
                {
                    // An open window is restored and reused rather than a second one opened, then
                    // it shows the new message and takes focus.
                    NativeMethods.ShowWindow(this.sysInfoWnd.Handle, 9);
                    this.sysInfoWnd.ShowMessage(msg);
                    this.sysInfoWnd.Activate();
                }
            }
        }

        /// <summary>
        /// Rebuilds the Tools drop-down: the contact manager's items, a disabled separator whenever
        /// anything is already there, then the account manager's items.
        /// </summary>
        private void ReBuildOperationMenus()
        {
            this.miOperation.DropDownItems.Clear();
            ToolStripItem[] operationMenuItems = this.ContactManager.OperationMenuItems;
            if ((operationMenuItems != null) && (operationMenuItems.Length > 0))
            {
                this.miOperation.DropDownItems.AddRange(operationMenuItems);
            }
            if (this.miOperation.DropDownItems.Count > 0)
            {
                ToolStripSeparator separator = new ToolStripSeparator();
                separator.Enabled = false;
                this.miOperation.DropDownItems.Add(separator);
            }
            operationMenuItems = this.AccountManager.OperationMenuItems;
            if ((operationMenuItems != null) && (operationMenuItems.Length > 0))
            {
                this.miOperation.DropDownItems.AddRange(operationMenuItems);
            }
            // Swaps whatever sits at index 3 of the main menu for the account's user-service item;
            // RearrangeUiElements has put that item at index 3 first, and the menu needs at least
            // four items.
            this.menuMain.Items.Remove(this.menuMain.Items[3]);
            this.menuMain.Items.Insert(3, this.AccountManager.UserServiceMenuItem);
        }

        /// <summary>
        /// Merges the managers' menu items into the main menu inside one layout suspend. The
        /// inserts depend on order: with existing items A to E the result is Contact, Vip, A,
        /// UserService, B, C, Status, D, E.
        /// </summary>
        private void RearrangeUiElements()
        {
            base.SuspendLayout();
            this.menuMain.Items.Insert(0, this.AccountManager.VipMenuItem);
            this.menuMain.Items.Insert(0, (ToolStripItem)this.ContactManager.MenuItem);
            this.menuMain.Items.Insert(3, this.AccountManager.UserServiceMenuItem);
            this.menuMain.Items.Insert(6, this.AccountManager.UserStatusMenuItem);
            this.ReBuildOperationMenus();
            // The tray icon uses the account manager's menu, with a form handler on its Opening
            // event.
            this.trayIcon.ContextMenuStrip = this.AccountManager.TrayIconMenu;
            this.trayIcon.ContextMenuStrip.Opening += new CancelEventHandler(this.trayIcon_MenuOpening);
            base.ResumeLayout();
        }

        /// <summary>
        /// Registers the screen-capture hot key under id 2; any earlier registration is removed
        /// first so a changed key can be registered again, and an invalid key leaves none
        /// registered.
        /// </summary>
        private void RegCaptureScreenHotKey()
        {
            HotKey.Unregister(base.Handle, 2);
            this._hotKeyCapture = this.CurrentUser.Configuration.UserSetting.MainWindowSetting.HotKeyCaptureScreen;
            HotKey key = new HotKey(this._hotKeyCapture);
            if (key.IsValid)
            {
                key.Register(base.Handle, 2);
            }
        }

        /// <summary>
        /// Goes back to the buddy list tab after sign-out or failure, so a channel is not left
        /// showing.
        /// </summary>
        private void ResetChannels()
        {
            this.NavigateToTab("ContactList", string.Empty);
        }

        /// <summary>
        /// Saves the form's bounds only while it is in the normal window state, so minimized or
        /// maximized bounds are never stored. Any failure is ignored.
        /// </summary>
        private void SaveMainFormSetting(Form form)
        {
            try
            {
                if (form.WindowState == FormWindowState.Normal)
                {
                    MainWindowSetting mainWindowSetting = this.CurrentUser.Configuration.UserSetting.MainWindowSetting;
                    // For the main form, Size and Location are used; for another form,
                    // GetWindowRect gives its screen rectangle.
                    if (form == this)
                    {
                        mainWindowSetting.LastHeight = base.Size.Height;
                        mainWindowSetting.LastWidth = base.Size.Width;
                        mainWindowSetting.LastPostionX = base.Location.X;
                        mainWindowSetting.LastPostionY = base.Location.Y;
                    }
                    else
                    {
                        RECT rect;
                        NativeMethods.GetWindowRect(form.Handle, out rect);
                        mainWindowSetting.LastHeight = rect.Height;
                        mainWindowSetting.LastWidth = rect.Width;
                        mainWindowSetting.LastPostionX = rect.Left;
                        mainWindowSetting.LastPostionY = rect.Top;
                    }
                    this.CurrentUser.Configuration.SaveWndUserCfg();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows a system message only while online. Auto pop-up messages open a window at once;
        /// the rest are added to the manager and shown as a toast whose click opens the message.
        /// Offline, the message is not shown here.
        /// </summary>
        private void ShowSysMsg(SystemMessage msg)
        {
            if (this.CurrentUser.Status == UserAccountStatus.Online)
            {
                if (msg.IsAutoPop)
                {
                    SystemInfoWnd infoWnd = new SystemInfoWnd(this, msg);
                    ControlHelper.ShowFormCenterOnParent(infoWnd, null);
                }
                else
                {
                    this._mgrSysMsg.AddSystemMessage(msg);
                    string title = "系统消息";
                    SystemInfoNotify window = new SystemInfoNotify(title, msg);
                    window.IsDrawEmotion = false;
                    NotifyWindowManager.Add(window);
                    window.ContentClick += new NotifyWindowEventHandler(this.notifyWnd_ContentClick);
                }
            }
        }

        /// <summary>
        /// Switches between the signed-in screen and the entry point, keeping the window size. When
        /// minimized, the size is taken from RestoredSize, because Size then reflects the minimized
        /// window.
        /// </summary>
        private void SwitchMainWindow(bool showMain)
        {
            Size restoredSize;
            if (base.WindowState == FormWindowState.Minimized)
            {
                restoredSize = this.RestoredSize;
            }
            else
            {
                restoredSize = base.Size;
            }
            if (showMain)
            {
                // Online full users get every button, direct SMS only with the DirectSms
                // capability; lite users keep only the add button and the mood phrase.
                if (this.CurrentUser.Status == UserAccountStatus.Online)
                {
                    if (!this.CurrentUser.IsLiteUser)
                    {
                        this._sms_button.Visible = true;
                        this._add_button.Visible = true;
                        this._phone_chat_button.Visible = true;
                        this._chat_button.Visible = true;
                        this.ctlMoodPhrase.Enabled = true;
                        this.ctlMoodPhrase.EnableDropdownButton = true;
                        this.mScheduleSmsWizardButton.Visible = true;
                        this._mms_button.Visible = true;
                        this._direct_sms_button.Visible = this.CurrentUser.Capability.E_DirectSms;
                    }
                    else
                    {
                        this._sms_button.Visible = false;
                        this._add_button.Visible = true;
                        this._phone_chat_button.Visible = false;
                        this._chat_button.Visible = false;
                        this.ctlMoodPhrase.Enabled = true;
                        this.ctlMoodPhrase.EnableDropdownButton = true;
                        this.mScheduleSmsWizardButton.Visible = false;
                        this._mms_button.Visible = false;
                        this._direct_sms_button.Visible = false;
                    }
                }
                else if (this.CurrentUser.Status == UserAccountStatus.Hidden)
                {
                    this._sms_button.Visible = false;
                    this._add_button.Visible = false;
                    this._phone_chat_button.Visible = false;
                    this._chat_button.Visible = false;
                    this.ctlMoodPhrase.Enabled = false;
                    this.ctlMoodPhrase.EnableDropdownButton = false;
                    this.mScheduleSmsWizardButton.Visible = false;
                    this._mms_button.Visible = false;
                    this._direct_sms_button.Visible = false;
                }
                // Runs after the visibility settings, so a suspended carrier still disables the
                // buttons just made visible.
                this.CarrierStatusChange();
                // The user info screen is built only while the entry point, or nothing, is
                // showing, so a second Online event does not rebuild it.
                if ((base.Controls.Count <= 0) || (base.Controls[0] is EntryPointControl))
                {
                    this.ShowUserInfo();
                }
            }
            else
            {
                // Already on the entry point: returns at once, so the size is not set again.
                if ((base.Controls.Count > 0) && (base.Controls[0] is EntryPointControl))
                {
                    return;
                }
                this.ShowEntryPoint();
            }
            base.Size = restoredSize;
        }

        /// <summary>
        /// Registers the show-main-window key under id 0 and the boss key under id 1. The key
        /// values are stored in _hotKey and _hotKeyBoss even when invalid; a failed registration is
        /// only logged, and any exception is ignored.
        /// </summary>
        private void TryLoadHotKey()
        {
            try
            {
                MainWindowSetting mainWindowSetting = this.CurrentUser.Configuration.UserSetting.MainWindowSetting;
                HotKey key = new HotKey(mainWindowSetting.HotKeyShowMainwindowFinal);
                this._hotKey = key.LParam;
                if (key.IsValid)
                {
                    ClientLogger.WriteGeneral("注册显示主窗口热键");
                    if (!key.Register(base.Handle, 0))
                    {
                        ClientLogger.WriteGeneral(string.Format(StringTable.Framework.MsgFailedRegisterHotkey, key.ToString()));
                    }
                }
                key = new HotKey(mainWindowSetting.HotKeyHideMainwindow);
                this._hotKeyBoss = key.LParam;
                if (key.IsValid)
                {
                    ClientLogger.WriteGeneral("注册老板热键");
                    if (!key.Register(base.Handle, 1))
                    {
                        ClientLogger.WriteGeneral(string.Format(StringTable.Framework.MsgFailedRegisterHotkey, key.ToString()));
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Applies the saved anchor, topmost flag and bounds to a form. A saved size under the
        /// minimum falls back to 271 by 521, placed 50 pixels from the desktop's right edge and a
        /// quarter of the way down the spare height.
        /// </summary>
        private void TryLoadWindowsSetting(Form form)
        {
            try
            {
                MainWindowSetting mainWindowSetting = this.CurrentUser.Configuration.UserSetting.MainWindowSetting;
                this.UpdateMainFormUseStikerEffect(mainWindowSetting.WindowsAnchor);
                form.TopMost = mainWindowSetting.TopMost;
                int left = 0;
                int top = 0;
                int height = mainWindowSetting.LastHeight;
                int width = mainWindowSetting.LastWidth;
                if ((width < form.MinimumSize.Width) || (height < base.MinimumSize.Height))
                {
                    width = 271;
                    height = 521;
                    IntPtr desktop = NativeMethods.GetDesktopWindow();
                    if (desktop != IntPtr.Zero)
                    {
                        RECT desktopRect;
                        NativeMethods.GetWindowRect(desktop, out desktopRect);
                        // Example: a 1920 by 1080 desktop gives left 1920 - 271 - 50 = 1599 and
                        // top (1080 - 521) / 4 = 139. Without a desktop handle, the window stays
                        // at 0, 0.
                        left = (desktopRect.Width - width) - 50;
                        top = (desktopRect.Height - height) / 4;
                    }
                }
                else
                {
                    left = mainWindowSetting.LastPostionX;
                    top = mainWindowSetting.LastPostionY;
                }
                form.StartPosition = FormStartPosition.Manual;
                RECT rect = new RECT();
                rect.Left = left;
                rect.Top = top;
                rect.Right = left + width;
                rect.Bottom = top + height;
                // The rectangle goes to MakeWindowRectValid by reference before use, so the bounds
                // applied are the ones it returns.
                ControlHelper.MakeWindowRectValid(ref rect);
                if (form == this)
                {
                    base.Location = new Point(rect.Left, rect.Top);
                    base.Width = rect.Width;
                    base.Height = rect.Height;
                }
                else
                {
                    form.SetBounds(rect.Left, rect.Top, rect.Width, rect.Height, BoundsSpecified.All);
                }
                // Auto-hide is set up after the bounds are set, since it works from the window's
                // final position.
                if (base.AutohideShowHlp != null)
                {
                    base.AutohideShowHlp.InitializeAutoHideShowForm(false, false);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Server validation requests go to the ValidateManager that InitUiComponents creates.
        /// </summary>
        private void VerificationManagerV4_Validate(object sender, ValidateEventArgs e)
        {
            this._validateManager.ExecuteValidate(e);
        }

        public Form MainWindow
        {
            get
            {
                return this;
            }
        }

        /// <summary>
        /// Reads the normal-state rectangle from the window placement; this stays the restored size
        /// even while the window is minimized.
        /// </summary>
        private Size RestoredSize
        {
            get
            {
                WINDOWPLACEMENT placement = WINDOWPLACEMENT.Default;
                NativeMethods.GetWindowPlacement(base.Handle, ref placement);
                return new Size(placement.rcNormalPosition.Width, placement.rcNormalPosition.Height);
            }
        }

        /// <summary>
        /// Created on first read and kept for the form's lifetime; the group options and channel
        /// managers below follow the same pattern.
        /// </summary>
        internal IOptionsManager InnerOptionsManager
        {
            get
            {
                if (this._mgrOptions == null)
                {
                    this._mgrOptions = new OptionsManagerImp(this);
                }
                return this._mgrOptions;
            }
        }

        internal GroupOptionsManager InnerGroupOptionsManager
        {
            get
            {
                if (this._mgrGroupOptions == null)
                {
                    this._mgrGroupOptions = new GroupOptionsManager(this);
                }
                return this._mgrGroupOptions;
            }
        }

        internal IChannelManager InnerChannelManager
        {
            get
            {
                if (this._mgrChannel == null)
                {
                    this._mgrChannel = new ChannelManagerImp(this);
                }
                return this._mgrChannel;
            }
        }

        internal MiniPageManager MiniPageManager
        {
            get
            {
                return this._miniPageManager;
            }
        }

        /// <summary>
        /// Built once from the startup folder and a fixed executable name, then cached.
        /// </summary>
        public string MainAppPath
        {
            get
            {
                if (string.IsNullOrEmpty(this._mainAppPath))
                {
                    this._mainAppPath = Path.Combine(ZenmevioPathInfo.StartupPath, "Fetion.exe");
                }
                return this._mainAppPath;
            }
        }

        internal SystemMessageManager SystemMessageManager
        {
            get
            {
                return this._mgrSysMsg;
            }
        }

        public IUserAccountManager AccountManager
        {
            get
            {
                return this._mgrAccount;
            }
        }

        public IContactManager ContactManager
        {
            get
            {
                return this._mgrContact;
            }
        }

        public IAddressBookManager AddressBookManager
        {
            get
            {
                return this._mgrAddressBookManager;
            }
        }

        /// <summary>
        /// Falls back to ConversationManagerImp only when InitUiComponents did not set a manager.
        /// </summary>
        public IConversationManager ConversationManager
        {
            get
            {
                if (this._mgrConversation == null)
                {
                    this._mgrConversation = new ConversationManagerImp(this);
                }
                return this._mgrConversation;
            }
        }

        public IPersonalGroupManager PersonalGroupManager
        {
            get
            {
                if (this._mgrPersonalGroup == null)
                {
                    this._mgrPersonalGroup = new PersonalGroupManager(this);
                }
                return this._mgrPersonalGroup;
            }
        }

        public IMessageHistoryManager MessageHistoryManager
        {
            get
            {
                if (this._mgrMessageHistory == null)
                {
                    this._mgrMessageHistory = new Zenmevio.Client.Pc.MessageHistory2.MessageHistoryManager(this);
                }
                return this._mgrMessageHistory;
            }
        }

        public IUnifiedMessageBox UnifiedMessageBox
        {
            get
            {
                if (this._unifiedMessageBox == null)
                {
                    this._unifiedMessageBox = new Zenmevio.Client.Pc.UnifiedMessageBox(this);
                }
                return this._unifiedMessageBox;
            }
        }

        public IPersistentManager PersistentManager
        {
            get
            {
                return this._mgrPersistent;
            }
        }

        public DialogResult ShowOptions(string name)
        {
            // A null owner is passed on to the two-argument form.
            return this.ShowOptions(null, name);
        }

        /// <summary>
        /// Always returns OK, whatever the user did in the options form.
        /// </summary>
        public DialogResult ShowOptions(IWin32Window owner, string name)
        {
            this.InnerOptionsForm.ShowOptions(owner, name);
            return DialogResult.OK;
        }

        public IIVRManager IVRManager
        {
            get
            {
                if (this._mgrIVRManager == null)
                {
                    this._mgrIVRManager = new IVRManager(this);
                }
                return this._mgrIVRManager;
            }
        }

        public IImportExportManager ImportExportManager
        {
            get
            {
                if (this._mgrImportExportManager == null)
                {
                    this._mgrImportExportManager = new ImportExportManager(this);
                }
                return this._mgrImportExportManager;
            }
        }

        public IContainer ComponentContainer
        {
            get
            {
                return this.components;
            }
        }

        /// <summary>
        /// Backing delegate for MainWindowLoaded; changed only through the synchronized accessors.
        /// </summary>
        private EventHandler im;
        /// <summary>
        /// Backing delegate for ImportEmoticonPackForceLogin, invoked directly in WndProc.
        /// </summary>
        private EventHandler io;

        /// <summary>
        /// The parts a designer file would hold: the container, the tray icon, the list and ad
        /// panels, and the handlers of the form itself.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.trayIcon = new NotifyIcon(this.components);
            this.timerMain = new System.Windows.Forms.Timer(this.components);
            this.panel1 = new Panel();
            this.panel2 = new Panel();
            base.SuspendLayout();
            this.trayIcon.MouseClick += new MouseEventHandler(this.trayIcon_MouseClick);
            // The group and ad panel elements place panel1 (lists) and panel2 (ad bar).
            this.panel1.Name = "panel1";
            this.panel2.Name = "panel2";
            base.KeyPreview = true;
            base.Name = "MainForm";
            base.KeyDown += new KeyEventHandler(this.MainUIForm_KeyDown);
            base.SizeChanged += new EventHandler(this.MainUIForm_SizeChanged);
            base.VisibleChanged += new EventHandler(this.MainForm_VisibleChanged);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// The show's main control, only where the AvatarX control is registered (OnLoad logs when
        /// it is not); its errors are logged, and it is told of the exit when the window closes.
        /// </summary>
        private void CreateFetionShowMain()
        {
            // Returns without a control when the registration check fails, so avatarMain stays
            // null and setAvataMain unset.
            if (!EnvHelper.AvatarxCtlRegistered)
            {
                return;
            }
            // Zero size, so the control takes no visible space on the form.
            this.avatarMain = new AxAvatarLib.AxAvatarX();
            ((ISupportInitialize)(this.avatarMain)).BeginInit();
            this.avatarMain.Enabled = true;
            this.avatarMain.Name = "avatarMain";
            this.avatarMain.Size = new Size(0, 0);
            this.avatarMain.GetLastAvaError += new AxAvatarLib._DAvatarXEvents_GetLastAvaErrorEventHandler(this.avatarMain_GetLastAvaError);
            // It is added to the form between BeginInit and EndInit, so the control is set up as a
            // child of the form.
            base.Controls.Add(this.avatarMain);
            ((ISupportInitialize)(this.avatarMain)).EndInit();
            // Marks the control as usable; avatarMain_GetLastAvaError clears it on the
            // invalid-avatar error.
            this.setAvataMain = true;
        }

        internal BizControls.menu_widget MainMenu
        {
            get { return this.menuMain; }
        }

        /// <summary>
        /// Built on first read and then reused; the portrait menu below works the same way.
        /// </summary>
        internal BizControls.menu_widget HelpMenu
        {
            get
            {
                if (this._helpMenu == null)
                {
                    this._helpMenu = this.BuildHelpMenu(true);
                }
                return this._helpMenu;
            }
        }

        internal BizControls.menu_widget PortraitDropDownMenu
        {
            get
            {
                if (this._portraitDropDownMenu == null)
                {
                    this._portraitDropDownMenu = this.BuildPortraitDropDownMenu();
                }
                return this._portraitDropDownMenu;
            }
        }

        /// <summary>
        /// Opening is subscribed only when the menu is built, so the handler is attached once.
        /// </summary>
        internal BizControls.menu_widget ChangeColorMenu
        {
            get
            {
                if (this._changeColorMenu == null)
                {
                    this._changeColorMenu = this.BuildChangeColorMenu();
                    this._changeColorMenu.Opening += new CancelEventHandler(this.ChangeColorMenu_Opening);
                }
                return this._changeColorMenu;
            }
        }

        /// <summary>
        /// The nickname drop-down: the presences, personal info, the SMS choice and sign out/exit,
        /// refreshed by the account manager each time it opens.
        /// </summary>
        private void InitializeStatueMenu()
        {
            UserAccountManager mgrAccount = (UserAccountManager)this.AccountManager;
            this.cmStatus = new BizControls.menu_widget(this.components);
            // The presence items come from the account manager, whose Opening handler refreshes
            // them.
            this.cmStatus.Items.AddRange(mgrAccount.GetPresenceMenuItems(false, false, true, true));
            this.cmStatus.Opening += new CancelEventHandler(mgrAccount.OnStatusMenuOpening);
            // Left empty here; cmMoodPhrases_Opening fills it each time it opens.
            this.cmMoodPhrases = new BizControls.menu_widget(this.components);
            this.cmMoodPhrases.Opening += new CancelEventHandler(this.cmMoodPhrases_Opening);
        }

        /// <summary>
        /// The mood-phrase drop-down, built as the options page builds it; a click sets the
        /// item's phrase, the erase item's empty one.
        /// </summary>
        private void cmMoodPhrases_Opening(object sender, CancelEventArgs e)
        {
            UiErrorHelper.HandEventSafely(this, delegate()
            {
                // Refilled on every opening, so phrases saved since the last opening appear; the
                // current text and whether it is non-empty are passed along with the click
                // handler.
                Options.PsGeneralControl.FillMoodPhrasesMenu(cmMoodPhrases, this.AccountManager.CurrentUser.Configuration.UserSetting.MoodPhrases,
                    this.ctlMoodPhrase.Text, this.ctlMoodPhrase.Text.Length > 0, new EventHandler(tiMoodPhrase_Click));
            });
        }

        /// <summary>
        /// The phrase is read back from the item's tooltip text.
        /// </summary>
        private void tiMoodPhrase_Click(object sender, EventArgs e)
        {
            TryChangeMoodPhrase(((ToolStripItem)sender).ToolTipText);
        }

        public void ActiveMainWindow()
        {
            // Windows the boss key hid come back with the main window.
            if (BossKey.Hidden)
            {
                // HideOrShow toggles, so it runs only while the boss key has hidden the windows.
                this.HideOrShow();
            }
            // The tray icon is shown again, and a hidden form is shown.
            this.trayIcon.Visible = true;
            if (!base.Visible)
            {
                base.Show();
            }
            if (base.WindowState == FormWindowState.Minimized)
            {
                // A minimized window is restored before Activate, which does not restore it by
                // itself.
                NativeMethods.ShowWindow(base.Handle, NativeMethods.SW_RESTORE);
            }
            base.Activate();
        }

        /// <summary>
        /// A null owner centers the About dialog on the main window.
        /// </summary>
        public void ShowAbout(IWin32Window owner)
        {
            AboutMe about = new AboutMe(this);
            ControlHelper.ShowDialogCenterOnParent(about, owner ?? this, true);
        }

        /// <summary>
        /// Runs inside HandEventSafely and moves the UI with each status; the tray icon and text
        /// are updated after every status, including ones without a case.
        /// </summary>
        private void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            UiErrorHelper.HandEventSafely(this, delegate {
                switch (e.NewStatus)
                {
                    case UserAccountStatus.Online:
                        this.SwitchMainWindow(true);
                        // The Tools items hang on capabilities that come with sign-in (direct SMS).
                        this.ReBuildOperationMenus();
                        this.InnerChannelManager.GetChannelsFromServer();
                        // Only the first sign-in sets the flag and registers the capture key;
                        // later sign-ins skip this.
                        if (!this._hadLogined)
                        {
                            this.HadLogined = true;
                            this.RegCaptureScreenHotKey();
                        }
                        break;
                    case UserAccountStatus.OfflineWithLogin:
                        this.SwitchMainWindow(true);
                        break;
                    case UserAccountStatus.Offline:
                    case UserAccountStatus.Failed:
                    case UserAccountStatus.LostEnded:
                        // Sign-out, failure and lost connection all return to the entry point and
                        // the buddy list tab.
                        this.SwitchMainWindow(false);
                        this.ResetChannels();
                        break;
                }
                this.SetTrayIconAndText();
            });
        }

        /// <summary>
        /// The event argument lists the changed property names; each name is applied from the
        /// current setting.
        /// </summary>
        private void MainWindowSetting_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            MainWindowSetting setting = this.CurrentUser.Configuration.UserSetting.MainWindowSetting;
            foreach (string name in e)
            {
                switch (name)
                {
                    case "TopMost":
                        base.TopMost = setting.TopMost;
                        break;
                    case "WindowsAnchor":
                        // The sticker effect turns on only after the first sign-in, even if the
                        // setting is on.
                        this.UpdateMainFormUseStikerEffect(setting.WindowsAnchor && this._hadLogined);
                        break;
                    case "HotKey":
                    case "HotKeyHide":
                        // Hot keys are registered only after sign-in; both ids are removed first
                        // so TryLoadHotKey can register the new keys.
                        if (this._hadLogined)
                        {
                            HotKey.Unregister(base.Handle, 0);
                            HotKey.Unregister(base.Handle, 1);
                            this.TryLoadHotKey();
                        }
                        break;
                    case "CaptureScreen":
                        if (this._hadLogined)
                        {
                            this.RegCaptureScreenHotKey();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Hot keys (0 shows the main window, 1 is the boss key, 2 captures the screen), the
        /// registered messages of a second copy (started, callme, emoticon pack), the taskbar
        /// coming back, power and session changes, and the taskbar's system menu.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            const int WM_POWERBROADCAST = 0x218;
            const int WM_WTSSESSION_CHANGE = 0x2B1;
            const int WM_HOTKEY = 0x312;
            const int WM_SYSMENU = 0x313;
            // Hot-key messages end here and never reach the base handler; WParam holds the id used
            // at registration, and _disableHotKey ignores them.
            if (m.Msg == WM_HOTKEY)
            {
                if (!this._disableHotKey)
                {
                    switch (m.WParam.ToInt32())
                    {
                        case HotKeyId:
                            this.ActiveMainWindow();
                            break;
                        case HotKeyBossId:
                            this.HideOrShow();
                            break;
                        case HotKeyCapture:
                            this.DoCaptureScreen();
                            break;
                    }
                }
                return;
            }
            if (m.Msg == WM_POWERBROADCAST)
            {
                // Power messages are handled, then also passed to the base handler below.
                this.ProcessPowerWinMessage(ref m);
            }
            else if (m.Msg == WM_WTSSESSION_CHANGE && this._hadLogined)
            {
                Sensor.SysLockSensor sensor = Sensor.SysLockSensor.GetInstance(this);
                sensor.ProccessWndMsg(m, sensor.on_event_simple);
            }
            else if (m.Msg == WM_SYSMENU)
            {
                // The taskbar's system menu is replaced by the form's own menu at the cursor, and
                // the default one is not shown.
                this.CreateSystemMenu().Show(this, base.PointToClient(Cursor.Position));
                return;
            }
            else if (m.Msg != 0 && m.Msg == this.WM_FETIONSTARTED)
            {
                this.ActiveMainWindow();
            }
            else if (m.Msg != 0 && m.Msg == this.WM_TASKBARCREATED)
            {
                // After the taskbar is recreated, hiding and showing the icon adds it back; it
                // stays hidden while the boss key hides the windows.
                this.trayIcon.Visible = false;
                this.trayIcon.Visible = !BossKey.Hidden;
            }
            else if (m.Msg != 0 && m.Msg == CallMeHelper.WM_FETION_CALLME
                && m.WParam.ToInt32() == CallMeHelper.FetionProcessFlag && m.LParam.ToInt32() != base.Handle.ToInt32())
            {
                // The call-me parameters come from shared memory; empty text does nothing, but the
                // message is still consumed.
                string arg = ReadSharedText(CallMeHelper.CallMeShareMemory, CallMeHelper.CallMeShareMemorySize);
                if (!string.IsNullOrEmpty(arg))
                {
                    this.ActiveMainWindow();
                    CallMe.ParseCallMeParams(arg);
                }
                return;
            }
            else if (m.Msg != 0 && m.Msg == ImportPackHelper.WM_Fetion_ImportEmoticonPack
                && m.WParam.ToInt32() == ImportPackHelper.FetionProcessFlag && m.LParam.ToInt32() != base.Handle.ToInt32())
            {
                // The pack path is stored before the window comes forward, so the import reads it.
                string packPath = ReadSharedText(ImportPackHelper.IMPORTEMOTICONPACKSHAREMEMORY, ImportPackHelper.IMPORTEMOTICONPACKSHAREMEMORYSIZE);
                if (!string.IsNullOrEmpty(packPath))
                {
                    ImportPackHelper.PackPath = packPath;
                    this.ActiveMainWindow();
                    // Not online and not plainly offline: subscribers are asked to sign in before
                    // the import runs.
                    if (this.CurrentUser.Status != UserAccountStatus.Online && this.CurrentUser.Status != UserAccountStatus.Offline && this.io != null)
                    {
                        this.io(this, EventArgs.Empty);
                    }
                    // The import starts whether or not a sign-in was requested.
                    ImportPack.GetInstance(this).Import();
                }
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Every avatar error is logged; the invalid-avatar error also marks the control unusable.
        /// </summary>
        private void avatarMain_GetLastAvaError(object sender, AxAvatarLib._DAvatarXEvents_GetLastAvaErrorEvent e)
        {
            ClientLogger.WriteGeneral("Avatar", e.err);
            if (e.err == this.avataInvalid)
            {
                this.setAvataMain = false;
            }
        }

        /// <summary>
        /// Reads what a second copy wrote to the named shared memory: text in the system code
        /// page, ended by the first zero byte.
        /// </summary>
        private static string ReadSharedText(string name, int size)
        {
            try
            {
                // A null result means the shared memory could not be opened and gives empty text;
                // the using block releases it after reading.
                using (ShareMemory sm = ShareMemory.Create(name, size, false))
                {
                    if (sm == null)
                    {
                        return string.Empty;
                    }
                    return System.Text.Encoding.Default.GetString(sm.Read());
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                return string.Empty;
            }
        }
    }
}
