namespace Zenmevio.Client.Pc
{
    using WelreTia;
    using Zenmevio.Client.Pc.ScheduleSmsUI;
    using Zenmevio.Client.Utils;
    using Zenmevio.Client.Utils.Win32;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Media;
    using System.Windows.Forms;

    /// <summary>
    /// The client's conversation manager: opens the chat windows for outgoing chats and for the
    /// conversations the user's ConversationManager asks a window for, keeps the open chat, direct
    /// SMS and send-to-self windows, and opens the SMS, schedule SMS and custom emotion dialogs.
    /// ConversationManagerImpV3 takes over the start of a chat under the V3 protocol.
    /// </summary>
    public class ConversationManagerImp : IConversationManager
    {
        private const int SW_RESTORE = 9;

        protected IFrameworkWindow _frameworkWnd;

        private readonly List<ConversationWindow> _conversationWindows = new List<ConversationWindow>();
        private readonly List<DirectSmsForm> _directSmsForms = new List<DirectSmsForm>();
        private readonly List<SendFileToSelfForm> _sendFileForms = new List<SendFileToSelfForm>();
        private CustomEmotionManagerForm _customEmotionManagerForm;
        private WizardForm _scheduleSmsWizard;
        private ScheduleSmsListForm _scheduleSmsListForm;
        private User _subscribedUser;

        public ConversationManagerImp(IFrameworkWindow framework)
        {
            _frameworkWnd = framework;
            SubscribeUser();
        }

        protected User CurrentUser
        {
            get { return _frameworkWnd.AccountManager.CurrentUser; }
        }

        /// <summary>The open chat windows, in the order they were opened.</summary>
        public List<ConversationWindow> AllConversatonWindows
        {
            get { return _conversationWindows; }
        }

        /// <summary>The open send-to-self windows; each removes itself when it closes.</summary>
        public List<SendFileToSelfForm> AllSendFileForms
        {
            get { return _sendFileForms; }
        }

        /// <summary>
        /// Opens a file or a web address with the program the system has for it. Failures are
        /// left to the caller.
        /// </summary>
        public static void ExecuteFile(IWin32Window owner, string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }
            Process.Start(fileName);
        }

        /// <summary>
        /// Hooks the window lookup of the current user's conversations once, so incoming chats
        /// find or get their window.
        /// </summary>
        private void SubscribeUser()
        {
            User user = CurrentUser;
            if (user == null || user == _subscribedUser)
            {
                return;
            }
            if (_subscribedUser != null)
            {
                _subscribedUser.ConversationManager.FindConversationForm -= new EventHandler<FindConversationFormEventArgs>(ConversationManager_FindConversationForm);
            }
            _subscribedUser = user;
            user.ConversationManager.FindConversationForm += new EventHandler<FindConversationFormEventArgs>(ConversationManager_FindConversationForm);
        }

        /// <summary>
        /// Runs on the UI thread for a conversation that needs its window. A new window opens
        /// minimized without taking the focus, unless the conversation asked for none; the
        /// receiving thread is released in every case. A personal group's conversation opens in the
        /// group's own window.
        /// </summary>
        private void ConversationManager_FindConversationForm(object sender, FindConversationFormEventArgs e)
        {
            try
            {
                PersonalGroupDialog groupDialog = e.Conversation == null ? null : e.Conversation.CurrentDialog as PersonalGroupDialog;
                if (groupDialog != null)
                {
                    _frameworkWnd.PersonalGroupManager.StartGroupConversation(null, groupDialog.Group, ConversationOperation.ImChat);
                    return;
                }
                ConversationWindow wnd = FindConversationWindow(e.Contact, e.Conversation);
                if (wnd != null)
                {
                    if (wnd.CurrentConversation != e.Conversation)
                    {
                        wnd.CurrentConversation = e.Conversation;
                    }
                }
                else if (e.CreateNewForm)
                {
                    wnd = CreateConversationWindow(e.Conversation);
                    wnd.ShowInTaskbar = true;
                    wnd.WindowState = FormWindowState.Minimized;
                    wnd.Show();
                    wnd.InitSMSInfo();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
            finally
            {
                e.AutoEvent.Set();
            }
        }

        #region 查找和创建会话窗口

        /// <summary>
        /// The window that shows conversation, else the one-to-one window of contact.
        /// </summary>
        protected ConversationWindow FindConversationWindow(Contact contact, Conversation conversation)
        {
            if (conversation != null)
            {
                foreach (ConversationWindow wnd in _conversationWindows)
                {
                    if (wnd.CurrentConversation == conversation)
                    {
                        return wnd;
                    }
                }
                if (conversation.CallId != 0)
                {
                    ConversationWindow byCallId = FindWindowByCallId(conversation.CallId);
                    if (byCallId != null)
                    {
                        return byCallId;
                    }
                }
            }
            if (contact != null)
            {
                foreach (ConversationWindow wnd in _conversationWindows)
                {
                    if (!wnd.IsMultiConversation && wnd.Uri == contact.Uri.Raw)
                    {
                        return wnd;
                    }
                }
            }
            return null;
        }

        protected virtual ConversationWindow FindWindowByCallId(long callId)
        {
            foreach (ConversationWindow wnd in _conversationWindows)
            {
                if (wnd.CurrentConversation != null && wnd.CurrentConversation.CallId == callId)
                {
                    return wnd;
                }
            }
            return null;
        }

        /// <summary>
        /// A new chat window for conversation with the user's saved chat settings (send key,
        /// font, unified font, size and place), kept until it closes.
        /// </summary>
        protected ConversationWindow CreateConversationWindow(Conversation conversation)
        {
            ConversationWindow wnd = new ConversationWindow(_frameworkWnd, conversation);
            wnd.LoadWindowSetting();
            _conversationWindows.Add(wnd);
            wnd.FormClosed += delegate(object sender, FormClosedEventArgs e)
            {
                _conversationWindows.Remove(wnd);
            };
            return wnd;
        }

        /// <summary>
        /// Closes every chat window; force closes them without asking about running transfers.
        /// </summary>
        public void CloseAllConversationWindow(bool force)
        {
            foreach (ConversationWindow wnd in _conversationWindows.ToArray())
            {
                if (force)
                {
                    wnd.ForceToCloseWindow = true;
                }
                wnd.Close();
            }
        }

        public void CloseAllDirectSMSWindow()
        {
            foreach (DirectSmsForm form in _directSmsForms.ToArray())
            {
                form.Close();
            }
        }

        /// <summary>
        /// Turns the picture update timer of every chat window on or off, as during a screen
        /// capture.
        /// </summary>
        public void RegisterUpdateTimer(bool register)
        {
            foreach (ConversationWindow wnd in _conversationWindows)
            {
                wnd.RegisterUpdateOleTimer(register);
            }
        }

        #endregion

        #region 开始会话

        /// <summary>
        /// Without contacts (as from the main menu) the user picks them first. An SMS to the
        /// user's own uri (Tools › send SMS to my phone) goes to the batch SMS window with "myself"
        /// picked.
        /// </summary>
        public void StartConversation(IWin32Window owner, ConversationOperation operation, params string[] contactUris)
        {
            StartConversation(owner, operation, contactUris == null || contactUris.Length == 0, contactUris);
        }

        public void StartConversation(IWin32Window owner, ConversationOperation operation, bool showSelectContactsForm, params string[] contactUris)
        {
            bool toSelf = contactUris != null && contactUris.Length == 1 && contactUris[0] == CurrentUser.Uri.Raw;
            if (showSelectContactsForm || (toSelf && operation == ConversationOperation.MultiSMS))
            {
                if (operation == ConversationOperation.MultiSMS)
                {
                    // The batch SMS window has its own contact picker.
                    StartMultiSMS(owner, SelectedContacts(contactUris));
                    return;
                }
                contactUris = SelectContacts(owner, operation, contactUris);
                if (contactUris == null)
                {
                    return;
                }
            }
            StartConversation(owner, operation, null, false, null, null, contactUris);
        }

        private List<Contact> SelectedContacts(string[] contactUris)
        {
            List<Contact> contacts = new List<Contact>();
            if (contactUris != null)
            {
                foreach (string uri in contactUris)
                {
                    // the user's own contact is made as the pickers make it (InviteControl's "myself")
                    Contact c = uri == CurrentUser.Uri.Raw ? CurrentUser.ContactList.FindOrCreateContact(uri, new AsyncBizOperation()) : CurrentUser.ContactList.FindContact(uri);
                    if (c != null)
                    {
                        contacts.Add(c);
                    }
                }
            }
            return contacts;
        }

        /// <summary>
        /// The contacts the user picks for a chat (up to the participant limit) or for a file (one);
        /// null when the picker is cancelled or nobody is picked.
        /// </summary>
        private string[] SelectContacts(IWin32Window owner, ConversationOperation operation, string[] contactUris)
        {
            if (CurrentUser.Status != UserAccountStatus.Online)
            {
                return null;
            }
            int maxCount = operation == ConversationOperation.SendFile ? 1 : CurrentUser.Configuration.SystemSetting.SysConversationSetting.MaxParticipations - 1;
            using (InviteForm form = new InviteForm(_frameworkWnd,
                string.Format(Zenmevio.Client.Resource.StringTable.Conversation.MsgConversationInvite, maxCount),
                maxCount, true, false, SelectedContacts(contactUris), null, false, true, false, false))
            {
                form.Text = Zenmevio.Client.Resource.StringTable.Conversation.MsgSelectContacts;
                form.SelectType = Zenmevio.Client.SelectContactsType.MultiConversation;
                if (form.ShowDialog(owner) != DialogResult.OK || form.SelectedContacts.Count == 0)
                {
                    return null;
                }
                List<string> uris = new List<string>();
                foreach (Contact c in form.SelectedContacts)
                {
                    uris.Add(c.Uri.Raw);
                }
                return uris.ToArray();
            }
        }

        public void StartStrangerConversation(IWin32Window owner, string uri)
        {
            StartConversation(owner, ConversationOperation.ImChat, null, true, null, null, uri);
        }

        public void StartStrangerConversation(IWin32Window owner, string uri, string source, string nickname)
        {
            StartConversation(owner, ConversationOperation.ImChat, null, true, source, nickname, uri);
        }

        public void SendFile(IWin32Window owner, string contactUri, params string[] filePaths)
        {
            StartConversation(owner, ConversationOperation.SendFile, filePaths, false, null, null, contactUri);
        }

        protected virtual void StartConversation(IWin32Window owner, ConversationOperation operation, object context, bool allowStranger, string source, string nickname, params string[] contactUris)
        {
            StartConversation(owner, operation, context, allowStranger, contactUris);
        }

        /// <summary>
        /// Opens (or brings up) the chat with the contacts; nothing happens unless the user is
        /// online. The user's own uri opens the general options page. Several recipients of an SMS
        /// go to the batch SMS window.
        /// </summary>
        protected void StartConversation(IWin32Window owner, ConversationOperation operation, object context, bool allowStranger, params string[] contactUris)
        {
            SubscribeUser();
            if (CurrentUser.Status != UserAccountStatus.Online || contactUris == null || contactUris.Length == 0)
            {
                return;
            }
            if (operation == ConversationOperation.MmsChat)
            {
                throw new NotSupportedException("Not support MmsChat now");
            }
            if (contactUris.Length == 1 && contactUris[0] == CurrentUser.Uri.Raw)
            {
                _frameworkWnd.ShowOptions("PsGeneral");
                return;
            }
            List<Contact> contacts = new List<Contact>();
            foreach (string uri in contactUris)
            {
                if (string.IsNullOrEmpty(uri) || uri == CurrentUser.Uri.Raw)
                {
                    continue;
                }
                Contact c = CurrentUser.ContactList.FindOrCreateContact(uri, new AsyncBizOperation());
                if (c != null && (allowStranger || !(c is Stranger)))
                {
                    contacts.Add(c);
                }
            }
            if (contacts.Count == 0)
            {
                return;
            }
            if (operation == ConversationOperation.MultiSMS && contacts.Count > 1)
            {
                StartMultiSMS(owner, contacts);
                return;
            }

            Conversation conversation = null;
            ConversationWindow wnd = null;
            if (contacts.Count == 1)
            {
                conversation = CurrentUser.ConversationManager.FindConversationByUri(contacts[0].Uri.Raw);
                wnd = FindConversationWindow(contacts[0], conversation);
            }
            if (wnd == null)
            {
                if (conversation == null)
                {
                    conversation = CurrentUser.ConversationManager.OpenConversation(contacts.Count == 1 ? contacts[0].Uri.Raw : null, contacts);
                }
                wnd = CreateConversationWindow(conversation);
                wnd.Show();
                wnd.InitSMSInfo();
            }
            else
            {
                if (wnd.CurrentConversation == null)
                {
                    wnd.CurrentConversation = conversation;
                }
                NativeMethods.ShowWindow(wnd.Handle, SW_RESTORE);
                wnd.Activate();
            }
            if (operation == ConversationOperation.SendFile)
            {
                if (context is string[])
                {
                    foreach (string path in (string[])context)
                    {
                        wnd.SendFile(path);
                    }
                }
                else
                {
                    wnd.SendFile();
                }
            }
            if (operation == ConversationOperation.MultiSMS)
            {
                wnd.SendSMS = true;
            }
        }

        /// <summary>The batch SMS window for several recipients.</summary>
        protected void StartMultiSMS(IWin32Window owner, List<Contact> contacts)
        {
            GroupSMSForm form = new GroupSMSForm(_frameworkWnd, contacts);
            ControlHelper.ShowFormCenterOnParent(form, owner as Form);
        }

        /// <summary>
        /// This client has no MMS editor: an MMS is written on the web MMS page (WebFunction.Mms),
        /// opened with the channel page's parameters (picture and music); the page takes no
        /// receivers from the client.
        /// </summary>
        public void StartMms(IWin32Window owner, bool fromTab, string urlParameters, params string[] contactUris)
        {
            FunctionHelper.StartFunc(WebFunction.Mms, urlParameters);
        }

        #endregion

        #region 直接短信

        public void StartDirectSms(IWin32Window owner)
        {
            ShowDirectSmsForm(owner, new DirectSmsForm(_frameworkWnd));
        }

        public void StartDirectSms(IWin32Window owner, Contact contact, string mobileNo)
        {
            Dictionary<Contact, string> sendees = new Dictionary<Contact, string>();
            sendees[contact] = mobileNo;
            StartDirectSms(owner, sendees);
        }

        public void StartDirectSms(IWin32Window owner, Dictionary<Contact, string> sendees)
        {
            ShowDirectSmsForm(owner, new DirectSmsForm(_frameworkWnd, sendees));
        }

        private void ShowDirectSmsForm(IWin32Window owner, DirectSmsForm form)
        {
            if (CurrentUser.Status != UserAccountStatus.Online)
            {
                form.Dispose();
                return;
            }
            _directSmsForms.Add(form);
            form.FormClosed += delegate(object sender, FormClosedEventArgs e)
            {
                _directSmsForms.Remove(form);
            };
            ControlHelper.ShowFormCenterOnParent(form, owner as Form);
        }

        #endregion

        #region 文件、定时短信和表情

        /// <summary>
        /// Sends a file the user picks to the user's own phone, with its progress in a window of
        /// its own.
        /// </summary>
        public void SendFileToSelf(IWin32Window owner)
        {
            if (CurrentUser.Status != UserAccountStatus.Online)
            {
                return;
            }
            string filePath;
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Multiselect = false;
                if (dlg.ShowDialog(owner) != DialogResult.OK)
                {
                    return;
                }
                filePath = dlg.FileName;
            }
            // the user's own contact, made as the pickers make it: a dialog with no contact breaks
            // every later lookup of a conversation by uri (DialogV3.To)
            Contact self = CurrentUser.ContactList.FindOrCreateContact(CurrentUser.Uri.Raw, new AsyncBizOperation());
            Conversation conversation = CurrentUser.ConversationManager.OpenConversation(CurrentUser.Uri.Raw, self);
            UploadShareContent sc = new UploadShareContent(filePath, conversation.CurrentDialog, true);
            SendFileToSelfForm form = new SendFileToSelfForm(sc, _frameworkWnd);
            _sendFileForms.Add(form);
            ControlHelper.ShowFormCenterOnParent(form, owner as Form);
            conversation.CurrentDialog.ShareContents.Add(sc, true);
            sc.SendFile();
        }

        /// <summary>
        /// The list of scheduled SMS (ScheduleSmsListForm), one at a time.
        /// </summary>
        public void ShowScheduleSmsForm(IWin32Window owner)
        {
            if (_scheduleSmsListForm != null && !_scheduleSmsListForm.IsDisposed)
            {
                NativeMethods.ShowWindow(_scheduleSmsListForm.Handle, SW_RESTORE);
                _scheduleSmsListForm.Activate();
                return;
            }
            _scheduleSmsListForm = new ScheduleSmsListForm(_frameworkWnd);
            ControlHelper.ShowFormCenterOnParent(_scheduleSmsListForm, owner as Form);
        }

        public void ShowScheduleSmsWizard(IWin32Window owner)
        {
            ShowScheduleSmsWizard(owner, new string[0]);
        }

        /// <summary>
        /// One wizard at a time: an open one is brought up, otherwise a new one starts with the
        /// given receivers.
        /// </summary>
        public void ShowScheduleSmsWizard(IWin32Window owner, params string[] contactUris)
        {
            if (_scheduleSmsWizard != null && !_scheduleSmsWizard.IsDisposed)
            {
                NativeMethods.ShowWindow(_scheduleSmsWizard.Handle, SW_RESTORE);
                _scheduleSmsWizard.Activate();
                return;
            }
            List<Contact> receivers = null;
            if (contactUris != null && contactUris.Length > 0)
            {
                receivers = new List<Contact>();
                foreach (string uri in contactUris)
                {
                    Contact c = CurrentUser.ContactList.FindContact(uri);
                    if (c != null)
                    {
                        receivers.Add(c);
                    }
                }
            }
            _scheduleSmsWizard = new WizardForm(_frameworkWnd, receivers);
            ControlHelper.ShowFormCenterOnParent(_scheduleSmsWizard, owner as Form);
        }

        public void ShowCustomEmotionManageForm(IWin32Window owner)
        {
            if (_customEmotionManagerForm != null && !_customEmotionManagerForm.IsDisposed)
            {
                NativeMethods.ShowWindow(_customEmotionManagerForm.Handle, SW_RESTORE);
                _customEmotionManagerForm.Activate();
                return;
            }
            _customEmotionManagerForm = new CustomEmotionManagerForm(_frameworkWnd);
            ControlHelper.ShowFormCenterOnParent(_customEmotionManagerForm, owner as Form);
        }

        /// <summary>
        /// Opens the add-emotion dialog filled with the picture (and the shortcut and name, if
        /// any) taken from a chat.
        /// </summary>
        public void AddToOwnerEmotion(IWin32Window owner, string shortCut, string name, string filePath)
        {
            CustomEmotionAddForm form = new CustomEmotionAddForm(CustomEmotionAddForm.OperateTypeEnum.Add, _frameworkWnd);
            form.SetEmotion(shortCut, name, filePath);
            ControlHelper.ShowFormCenterOnParent(form, owner as Form);
        }

        #endregion

        #region 声音和背景

        /// <summary>
        /// Plays the new-message sound the user chose, when sounds and the message sound are on.
        /// </summary>
        public void PlayMessageReceiveSource()
        {
            try
            {
                SoundSetting setting = CurrentUser.Configuration.UserSetting.SoundSetting;
                string filePath = setting.MsgNotify;
                if (setting.SoundEnabled && setting.MsgEnabled && File.Exists(filePath))
                {
                    using (SoundPlayer player = new SoundPlayer(filePath))
                    {
                        player.Play();
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// The new default background reaches the open windows only when it is also for every
        /// conversation; the others keep their own.
        /// </summary>
        public void ChangeAllConversationWindowBackground(string background, bool updateBackgroundForAll)
        {
            if (updateBackgroundForAll)
            {
                ChangeAllOpenConversationWindowBackground(background);
            }
        }

        public void ChangeAllOpenConversationWindowBackground(string background)
        {
            foreach (ConversationWindow wnd in _conversationWindows)
            {
                wnd.SetBackgroundAndSaveConfig(background);
            }
        }

        #endregion
    }
}
