/*
 * Sets up, runs and tears down the chat window. The constructor sizes the form, runs the control
 * initializers and hooks the maximize and restore handlers. OnLoad then finishes setup in a fixed
 * order: localizing, loading the conversation and its last messages, subscribing to account-wide
 * events and choosing a background image. OnFormClosing and OnFormClosed undo this work, and every
 * subscription made in AddGlobalEvent has a matching removal in RemoveGlobalEvent.
 * Background-share offers live in _mapLinkButton2ShareBackground, and each offer is settled by
 * accept, deny or cancel when its link is clicked, when the contact goes offline or invisible, or
 * when the window closes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Zenmevio.Client.Base;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Utils;

using Graph = System.Drawing;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.WndlessControls;


namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// 聊天窗口
    /// </summary>
    public partial class ConversationWindow : BaseConversationWindow
    {
        #region Region：变量声明

        /// <summary>
        /// Several link-button keys can map to one offer, so the values are deduplicated by
        /// ShareKey, and the first one met wins. For example, three buttons over two offers that
        /// share key "A" give two entries. The result is a new list, so the loops below can call
        /// RemoveShareBackgroundLinkButton without enumerating the dictionary itself.
        /// </summary>
        private List<ShareBackground> GetSharingBackgrounds()
        {
            Dictionary<string, ShareBackground> shareBackgrounds = new Dictionary<string, ShareBackground>();
            foreach (ShareBackground shareBackground in _mapLinkButton2ShareBackground.Values)
            {
                if (!shareBackgrounds.ContainsKey(shareBackground.ShareKey))
                {
                    shareBackgrounds.Add(shareBackground.ShareKey, shareBackground);
                }
            }
            return new List<ShareBackground>(shareBackgrounds.Values);
        }

        /// <summary>
        /// Scales the background at resPath to a 100 by 100 thumbnail. Any exception, such as a
        /// missing or unreadable file, gives null, and ShowBackgroundPreviewImage takes null as a
        /// signal to show nothing.
        /// </summary>
        private Image GetBkgndThumbnailImage(string resPath)
        {
            try
            {
                return Zenmevio.Utils.ImageHelper.GetThumbnailImage(GetBackgroundImage(resPath), 100, 100);
            }
            catch
            {
                return null;
            }
        }
        /// <summary>
        /// Appends a preview block to the history: a run of spaces, the thumbnail as an embedded
        /// object under a fresh key, a line break, more spaces, the background name as plain text
        /// and a final line break. A failure partway leaves whatever was already appended, and the
        /// exception is swallowed.
        /// </summary>
        private void ShowBackgroundPreviewImage(ShareBackground shareBackground)
        {
            try
            {
                Image image = GetBkgndThumbnailImage(shareBackground.BackgroundPath);
                if (image == null) return;
                this._historyChatManager.AppentString("                              ");
                this._historyChatManager.AppendImage(image, string.Empty, BizControls.OleKeyManager.NewKey(), image.Size, BizControls.ChatEditEventType.Enum);
                this._historyChatManager.AppendCRLF();
                this._historyChatManager.AppentString("                                  ");
                this._historyChatManager.AppendRichTextPlainString(shareBackground.BackgroundName);
                this._historyChatManager.AppendCRLF();
            }
            catch
            { }
        }
        /// <summary>
        /// Handles a click on a share link in the history, where command is matched against the
        /// ShareBackgroundAction names. If no conversation exists yet, one is started first,
        /// because every reply goes through CurrentConversation.FirstDialog. A missing dialog, or
        /// an oleKey that is not in the map, throws and ends in HandleException. A command that
        /// matches no action does nothing.
        /// </summary>
        private void OnShareBackgroundLinkClick(BizControls.OleKey oleKey, string command)
        {
            try
            {
                if (CurrentConversation == null)
                {
                    initConversation();
                }
                if (CurrentConversation == null || CurrentConversation.CurrentDialog == null)
                {
                    throw new ArgumentNullException("Conversation Or Dialog Null");
                }
                ShareBackground shareBackground = _mapLinkButton2ShareBackground[oleKey];
                Contact contact = GetCurrentContact();
                // The Scroll2End scope wraps every append in all three branches and is disposed
                // once after the chosen branch finishes.
                using (new Scroll2End(this._historyChatManager, this.historyVScrollBar))
                {
                    if (command == ShareBackgroundAction.AcceptShareBackground.ToString())
                    {
                        // Accepting is the only branch that changes this window's own background
                        // and saves it to config, and it does so before the peer is told.
                        SetBackgroundAndSaveConfig(shareBackground.BackgroundPath);
                        CurrentConversation.FirstDialog.AsyncAcceptShareBackgroud(shareBackground);
                        AppendMessage(new EnableSystemEmotionMessage(null, string.Format(StringTable.Conversation.MsgShareBackgroundAccept1, shareBackground.BackgroundName)));
                        RemoveShareBackgroundLinkButton(shareBackground);
                    }
                    else if (command == ShareBackgroundAction.DenyShareBackground.ToString())
                    {
                        CurrentConversation.FirstDialog.AsyncDenyShareBackgroud(shareBackground);
                        AppendMessage(new EnableSystemEmotionMessage(null, string.Format(StringTable.Conversation.MsgShareBackgroundDeny1, shareBackground.BackgroundName)));
                        RemoveShareBackgroundLinkButton(shareBackground);
                    }
                    else if (command == ShareBackgroundAction.CancelShareBackground.ToString())
                    {
                        CurrentConversation.FirstDialog.AsyncCancelShareBackgroud(shareBackground);
                        AppendMessage(new EnableSystemEmotionMessage(null, string.Format(StringTable.Conversation.MsgShareBackgroundCancel1, shareBackground.BackgroundName)));
                        RemoveShareBackgroundLinkButton(shareBackground);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        private void AppendCommonMessage(string message)
        {
            AppendMessage(new CommonMessage(null, message));
        }
        /// <summary>
        /// Runs only when the contact becomes offline or invisible. Offers this user received are
        /// denied to the peer as well as removed. Offers this user sent are only removed, and no
        /// cancel is sent. The status line is posted only while this user is online. A received
        /// offer requires CurrentConversation and its FirstDialog to exist.
        /// </summary>
        private void OnShareBackgroundContactPresenceChanged(Contact contact)
        {
            if (contact.Presence.MainPresence == Common.MainPresence.PresenceOffline || contact.Presence.MainPresence == Common.MainPresence.PresenceInvisible)
            {
                foreach (ShareBackground shareBackground in GetSharingBackgrounds())
                {
                    if (shareBackground.Received)
                    {
                        if (CurrentUser.Status == UserAccountStatus.Online)
                            AppendMessage(new EnableSystemEmotionMessage(null, string.Format(StringTable.Conversation.MsgShareBackgroundDeny1, shareBackground.BackgroundName)));
                        RemoveShareBackgroundLinkButton(shareBackground);
                        CurrentConversation.FirstDialog.AsyncDenyShareBackgroud(shareBackground);
                    }
                    else
                    {
                        if (CurrentUser.Status == UserAccountStatus.Online)
                            AppendMessage(new EnableSystemEmotionMessage(null, string.Format(StringTable.Conversation.MsgShareBackgroundCancel1, shareBackground.BackgroundName)));
                        RemoveShareBackgroundLinkButton(shareBackground);
                    }
                }
            }
        }
        /// <summary>
        /// Settles open offers without posting any messages: received ones are denied and sent ones
        /// are cancelled. OnFormClosing calls this only after it has checked that a conversation
        /// with a current dialog exists.
        /// </summary>
        private void OnShareBackgroundFormClosed()
        {
            try
            {
                foreach (ShareBackground shareBackground in GetSharingBackgrounds())
                {
                    if (shareBackground.Received)
                    {
                        CurrentConversation.FirstDialog.AsyncDenyShareBackgroud(shareBackground);
                    }
                    else
                    {
                        CurrentConversation.FirstDialog.AsyncCancelShareBackgroud(shareBackground);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }
        /// <summary>
        /// A background shared by the contact takes priority over the user's own conversation
        /// background. For example, an empty SharedBackgroundImagePath falls back to
        /// ConversationBackgroundImage. Any exception gives an empty string.
        /// </summary>
        private string LookupBackgroundImagePath(Contact contact)
        {
            try
            {
                if (!string.IsNullOrEmpty(contact.SharedBackgroundImagePath))
                {
                    return contact.SharedBackgroundImagePath;
                }
                else
                {
                    return UserConversationSetting.ConversationBackgroundImage;
                }
            }
            catch
            {
                return string.Empty;
            }
        }
        /// <summary>
        /// InitBackgroundImage picks a one-to-one background only while this is empty, so a path
        /// already set here is not replaced at load.
        /// </summary>
        private string _currBkgndImgFullPath = string.Empty;

        #region WindowState Changed
        private Size sizeBeforeReSize = new Size();
        #endregion
        #region Region: Share Content
        private List<ShareBackground> _shareBackgrounds = new List<ShareBackground>();
        /// <summary>
        /// Keyed by the embedded link-button key shown in the history. OnShareBackgroundLinkClick
        /// looks offers up here, and the contact-presence and closing handlers read it through
        /// GetSharingBackgrounds.
        /// </summary>
        private Dictionary<BizControls.OleKey, ShareBackground> _mapLinkButton2ShareBackground = new Dictionary<BizControls.OleKey, ShareBackground>();

        #endregion Region: Share Content

        #region Tool Tip
        private ToolTip contactToolTip = new ToolTip();
        private ToolTip myToolTip = new ToolTip();

        //任意分享按钮 ToolTip
        private ToolTip ttShowTool = new ToolTip();
        #endregion Tool Tip

        readonly List<int> _freeSmsNumbers = new List<int>();

        bool firstShow = true;
        bool firstWMPaint = true;
        int _SMSMaxLen = 180;
        List<Emoticon> _clickEmoticons = new List<Emoticon>();
        readonly List<string> _fetionShowCommands = new List<string>();
        #endregion 变量声明
        #region Region: 构造函数

        /// <summary>
        /// Conversation Window constructor.
        /// </summary>
        /// <param name="frameworkWnd"></param>
        /// <param name="conv"></param>
        public ConversationWindow(IFrameworkWindow frameworkWnd, Conversation conv)
        {
            // The account user is captured before the toolbar check below, which reads
            // CurrentUser's client settings.
            _frameworkWnd = frameworkWnd;

            _currentUser = frameworkWnd.AccountManager.CurrentUser;

            InitializeComponent();
            // The game separator and button are appended after the items InitializeComponent
            // created, and only when that client setting is on.
            if (CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_EnableGameToolbar)
            {
                this.tsMain.Items.Add(toolStripSeparator12);
                this.tsMain.Items.Add(tsGameHall);
            }
            // The base, client, display and minimum sizes are all 575 by 500, so the window opens
            // at its minimum size and can only grow.
            BaseHeight = 500;
            BaseWidth = 575;
            this.ClientSize = new Size(575, 500);
            this.DisplaySize = new Size(575, 500);
            this.MinimumSize = new Size(575, 500);
            // Takes _uri from the current dialog's To. With a null conversation or dialog, _uri
            // keeps its previous value.
            initCurrentUri(conv);

            rtfInput.Dock = DockStyle.Fill;
            pnlForWhiteBackground.Padding = new Padding(4, 4, 0, 0);

            rtfHistory.Dock = DockStyle.Fill;
            panel1.Padding = new Padding(4, 0, 0, 0);

            this.initOpenImageFileDialog();
            this.SupportCationLink = true;
            _curConversation = conv;

            InitPicOwner();
            InitFields();
            InitChatControl();
            InitRichTextBoxVScrollBar();
            picContact.Visible = false;
            pnlSendTypeImage.Visible = false;
            InitNavigatorControl();
            base.initComponentRegion();
            // InitControlVisible re-runs on each show or hide, in addition to the single call in
            // OnLoad.
            this.VisibleChanged += ConversationWindow_VisibleChanged;
            SetBackgroundTransparent(false);
            this.scMain.SplitterMoving += scMain_SplitterMoving;
            InitFormCaptionAndText();
            // The Begin and End handlers bracket each maximize or restore, so the history scroll
            // position can be restored after the layout changes.
            MaximizeBegin += ConversationForm_MaximizeBegin;
            MaximizeEnd += ConversationForm_MaximizeEnd;
            RestoreBegin += ConversationForm_RestoreBegin;
            RestoreEnd += ConversationForm_RestoreEnd;
        }

        private void initCurrentUri(Conversation conv)
        {
            if (conv != null && conv.CurrentDialog != null)
            {
                _uri = conv.CurrentDialog.To;
            }
        }
        /// <summary>
        /// Records whether the history was at its end and whether its scroll bar showed. It also
        /// detaches scMain_SplitterMoved2 so the splitter shifts during the resize do not run that
        /// handler, and the End handler reattaches it.
        /// </summary>
        void ConversationForm_MaximizeBegin(object sender, EventArgs e)
        {
            this.isScroll2EndBeforeWindowStateChanged = this.historyVScrollBar.AlreadyScroll2End;
            this.isShowedVScrollBarBeforeWindowStateChanged = this.historyVScrollBar.Visible;
            this.scMain.SplitterMoved -= scMain_SplitterMoved2;
        }

        void ConversationForm_MaximizeEnd(object sender, EventArgs e)
        {
            AlphaBackgroundImage();
            this.scMain.SplitterMoved += scMain_SplitterMoved2;
            this.rtfHistory.Invalidate();
            // After the resize, the history scrolls to the end if no scroll bar showed before, or
            // if the bar showed, the view was at the end and the bar is still visible. For
            // example, if the bar was visible and the reader had scrolled up, the view is left
            // where it was.
            if (this.isShowedVScrollBarBeforeWindowStateChanged)
            {
                if (isScroll2EndBeforeWindowStateChanged && this.historyVScrollBar.Visible)
                {
                    _historyChatManager.ScrollToEnd();
                }
            }
            else
            {
                _historyChatManager.ScrollToEnd();
            }
        }

        /// <summary>
        /// Mirrors MaximizeBegin, so the same pair of flags serves both kinds of transition.
        /// </summary>
        void ConversationForm_RestoreBegin(object sender, EventArgs e)
        {
            this.isScroll2EndBeforeWindowStateChanged = this.historyVScrollBar.AlreadyScroll2End;
            this.isShowedVScrollBarBeforeWindowStateChanged = this.historyVScrollBar.Visible;
            this.scMain.SplitterMoved -= scMain_SplitterMoved2;
        }

        void ConversationForm_RestoreEnd(object sender, EventArgs e)
        {
            AlphaBackgroundImage();
            this.scMain.SplitterMoved += scMain_SplitterMoved2;
            this.rtfHistory.Invalidate();
            if (this.isShowedVScrollBarBeforeWindowStateChanged)
            {
                if (isScroll2EndBeforeWindowStateChanged && this.historyVScrollBar.Visible)
                {
                    _historyChatManager.ScrollToEnd();
                }
            }
            else
            {
                _historyChatManager.ScrollToEnd();
            }
        }
        void scMain_SplitterMoving(object sender, SplitterCancelEventArgs e)
        {
            // Captures the at-end state when a splitter drag starts, before the panes change size.
            this.isScroll2EndBeforeSplitterMoving = this.historyVScrollBar.AlreadyScroll2End;
        }
        #endregion

        #region Region: 构造中用到的函数

        /// <summary>
        /// Each rich text box and its custom scroll bar are linked both ways. Only the history bar
        /// shows the scroll-to-end arrow, and the input bar does not.
        /// </summary>
        private void InitRichTextBoxVScrollBar()
        {
            rtfHistory.VscrollBar = historyVScrollBar;
            historyVScrollBar.host = rtfHistory;
            historyVScrollBar.hook_host = true;
            historyVScrollBar.cover_host = true;
            historyVScrollBar.sensitive = true;
            historyVScrollBar.ShowScroll2endArrow = true;
            rtfInput.VscrollBar = inputVScrollBar;
            inputVScrollBar.host = rtfInput;
            inputVScrollBar.hook_host = true;
            inputVScrollBar.cover_host = true;
            inputVScrollBar.sensitive = true;
            inputVScrollBar.ShowScroll2endArrow = false;
        }

        void ConversationWindow_VisibleChanged(object sender, EventArgs e)
        {
            InitControlVisible();
        }

        #endregion

        #region Region: 窗口事件响应
        protected override void OnLoad(EventArgs args)
        {
            // The base load runs first. Events, localization, drag and drop and the common
            // controls are set up next. The conversation is then initialized before the last five
            // messages are shown. Account-wide events are subscribed only after these steps.
            base.OnLoad(args);
            InitEnableChangeEvent();
            Localize();
            InitDragDropEvent();

            InitCommonControls();
            InitCurrentConversation();
            ShowLastMessages(5);
            AddGlobalEvent();
            InitControlVisible();
            ControlHelper.SetDoubleBuffered(pnlNav);
            ControlHelper.SetDoubleBuffered(pnlTop);
            this.RemoveCaption();
            InitBackgroundImage();
            // When the user has not chosen to save their info, the history button stays disabled.
            if (!UserSetting.SaveMyInfo)
            {
                tsHistory.Enabled = false;
            }
            AppendBlockStrangersInfo();

            Contact contact = CurrentUser.ContactList.FindContact(Uri);

            if (contact != null)
            {
                // Phone contacts, and contacts whose Presence.RealValue equals 499, get a
                // conversation started at load. Other contacts wait until a path such as
                // OnShareBackgroundLinkClick calls initConversation.
                if (contact.Type == Zenmevio.Common.ContactType.PhoneContact || contact.Presence.RealValue == 499)
                {
                    initConversation();
                }
            }

            if (!IsMultiConversation)
            {
                // The contact may be null here. The resulting exception inside InitFeikeInfo is
                // logged and not rethrown.
                InitFeikeInfo(contact);
            }

            // A stored height of 0 means no saved value. The distance is restored only when a
            // value was saved and scMain already has a positive height.
            if (this.UserConversationSetting.LastInputAreaHeight != 0 && this.scMain.Height > 0)
            {
                this.scMain.SplitterDistance = this.UserConversationSetting.LastInputAreaHeight;
            }
            InitFetionShowControls();
            InitSendTypePanelVisible();
        }

        /// <summary>
        /// Loads the cached FriendBlog if it is absent. When the cache has been loaded and the blog
        /// exists, it appends a FeiKeData block sized to rtfHistory's width and hides the buddy
        /// flag. When BlogChanged is set, it also starts an async fetch. Any error is written to
        /// the log along with idleCount.
        /// </summary>
        private void InitFeikeInfo(Contact contact)
        {
            try
            {
                if (contact.PersonalInfo.FriendBlog == null)
                {
                    _currentUser.FeikeManager.LoadCacheBlog(contact.PersonalInfo);
                }

                if (_currentUser.FeikeManager.IsLoadCacheBlog && contact.PersonalInfo.FriendBlog != null)
                {
                    ConversationManager.FeiKeData feikeData = new ConversationManager.FeiKeData(contact.PersonalInfo.FriendBlog, contact, this.rtfHistory.Width);
                    _historyChatManager.FeikeInfo(feikeData);
                    this.ContactManager.HideBuddyFlag(contact);
                }
                if (contact.PersonalInfo.BlogChanged)
                {
                    _currentUser.FeikeManager.AsyncGetBlog(contact.PersonalInfo);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("InitFeikeInfo:", ex.ToString(), idleCount);

            }
        }

        /// <summary>
        /// There are three cases. A one-to-one window with participants and no background yet uses
        /// the first participant's shared or own background. A multi-party window always uses the
        /// user's setting. With no conversation or dialog yet, the contact is found by Uri and
        /// nothing happens if the lookup fails.
        /// </summary>
        private void InitBackgroundImage()
        {
            if (CurrentConversation != null && CurrentConversation.CurrentDialog != null)
            {

                if (!IsMultiConversation)
                {
                    if (CurrentConversation.CurrentDialog.Participants.Count > 0 && string.IsNullOrEmpty(_currBkgndImgFullPath))
                    {
                        SetBackgroundImage(LookupBackgroundImagePath(CurrentConversation.CurrentDialog.Participants[0].Contact));
                    }
                }
                else
                {
                    SetBackgroundImage(UserConversationSetting.ConversationBackgroundImage);
                }
            }
            else
            {
                Contact contact = CurrentUser.ContactList.FindContact(Uri);
                if (contact != null)
                {
                    SetBackgroundImage(LookupBackgroundImagePath(contact));
                }
            }
        }

        // BeActivated is set by the Activated handler; a window that loses activation no longer
        // takes the capture hot key's picture or skips the flash for a new message.
        protected override void OnDeactivate(EventArgs e)
        {
            BeActivated = false;
            base.OnDeactivate(e);
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            try
            {
                // Because of the rtfInput.Enabled check, DoUserNotLogon runs on activation only
                // while the input box is still enabled.
                if (CurrentUser.Status != UserAccountStatus.Online && this.rtfInput.Enabled)
                {

                    DoUserNotLogon();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Makes eight subscriptions on long-lived account objects. Each one must have a matching
        /// removal in RemoveGlobalEvent, or those publishers keep the closed window referenced and
        /// keep invoking its handlers.
        /// </summary>
        private void AddGlobalEvent()
        {
            CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
            CurrentUser.PersonalInfo.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(UserInfoPropertiesChange);
            CurrentUser.Presence.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(UserPresencePropertiesChanged);
            this.UserConversationSetting.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(ConversationSetting_PropertiesChanged);
            this._op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(_op_ZenmevioError);
            CurrentUser.ScoreInfo.NewScoreDataArrive += new EventHandler(ScoreInfo_NewScoreDataArrive);
            this.CurrentUser.Configuration.UserSetting.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(UserSetting_PropertiesChanged);
            this.CurrentUser.PermissionManager.UserGlobalPermissionChanged += new EventHandler(PermissionManager_UserGlobalPermissionChanged);
        }

        void PermissionManager_UserGlobalPermissionChanged(object sender, EventArgs e)
        {
            // Account events are raised independently of this window's lifetime, so the handler
            // returns once the window is disposed.
            if (this.IsDisposed) return;
            Contact contact = this.CurrentContact;
            if (contact != null)
            {
                InitContactInfo(contact);
            }
        }

        void UserSetting_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            if (this.IsDisposed) return;
            if (e.ContainsProperty("HiddenMsgType"))
            {
                InitSendTypePanelVisible();
            }
        }

        /// <summary>
        /// Removal with a new delegate works because .NET delegate equality compares the target and
        /// the method, not the instance.
        /// </summary>
        private void RemoveGlobalEvent()
        {
            CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
            CurrentUser.PersonalInfo.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(UserInfoPropertiesChange);
            CurrentUser.Presence.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(UserPresencePropertiesChanged);
            this.UserConversationSetting.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(ConversationSetting_PropertiesChanged);
            this._op.ZenmevioError -= new EventHandler<ZenmevioErrorEventArgs>(_op_ZenmevioError);
            CurrentUser.ScoreInfo.NewScoreDataArrive -= new EventHandler(ScoreInfo_NewScoreDataArrive);
            this.CurrentUser.Configuration.UserSetting.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(UserSetting_PropertiesChanged);
            this.CurrentUser.PermissionManager.UserGlobalPermissionChanged -= new EventHandler(PermissionManager_UserGlobalPermissionChanged);
        }

        private void UserInfoPropertiesChange(object sender, PropertiesChangedEventArgs ev)
        {
            // The portrait fades in only while the user is online, and only when Portrait is among
            // the changed properties. The nickname tooltip is refreshed on every change.
            if (CurrentUser.Status == UserAccountStatus.Online)
            {
                if (ev.ContainsProperty("Portrait"))
                {
                    ControlHelper.FadeinImage(this.picOwner, CurrentUser.PersonalInfo.Portrait);
                }
            }
            myToolTip.Tag = CurrentUser.Nickname;
            picOwner.ToolTipText = CurrentUser.Nickname;
        }

        private void UserPresencePropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            //用户私信状态改变需要更新显示当前用户Nickname
            InitTooltipInfo();
            // The show-changed handler runs only when "show" is among the changed properties,
            // while the tooltip and SetUserFetionShowPresence refresh on every presence change.
            if (e.ContainsAllOfProperties(new string[] { "show" }))
            {
                UserFetionShowPresenceChanged();
            }
            SetUserFetionShowPresence();
        }

        void ConversationSetting_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            if (this.IsDisposed) return;
            // One event can carry several properties, so each one is checked on its own. The two
            // send-key menu items are kept mutually exclusive, following SendMessageByEnterKey.
            if (e.ContainsProperty("EnterToSend"))
            {
                if ((bool)UserConversationSetting.SendMessageByEnterKey)
                {
                    this.tsSendCtrlEnter.Checked = false;
                    this.tsSendEnter.Checked = true;
                }
                else
                {
                    this.tsSendCtrlEnter.Checked = true;
                    this.tsSendEnter.Checked = false;
                }
            }

            if (e.ContainsProperty("FetionEmotionEnabled"))
            {
                setFetionEmotionEnable();
            }

            if (e.ContainsProperty("CustomEmotionEnabled"))
            {
                setCustomEmotionEnable();
            }
        }

        private void setFetionEmotionEnable()
        {
            try
            {
                // The same flag is set on both managers, so history and input convert symbols
                // alike.
                this._historyChatManager.ConvertSymbol = (bool)this.UserConversationSetting.FetionEmotionEnabled;
                this._inputChatManager.ConvertSymbol = (bool)this.UserConversationSetting.FetionEmotionEnabled;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void setCustomEmotionEnable()
        {
            try
            {
                // Custom emotion parsing stays off in an IsXenoConversationWindow window, whatever
                // the setting says.
                this._historyChatManager.AutoParseCustomEmotion = (bool)this.UserConversationSetting.CustomEmotionEnabled && !this.IsXenoConversationWindow;
                this._inputChatManager.AutoParseCustomEmotion = (bool)this.UserConversationSetting.CustomEmotionEnabled && !this.IsXenoConversationWindow;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Accepts two data formats. Tree drag data under the GUID-named format adds the contact
        /// only when the dragged item is a buddy. Otherwise a Contact object under
        /// "Zenmevio.ZenmevioContact" is added if present. Eligibility is decided in
        /// DoContactDragEnter, not here.
        /// </summary>
        private void DoContactDragDrop(DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent("{66FFF7D8-C9A4-4a5d-9707-82D22DF3633F}"))
                {
                    BizControls.tree_widget.dragging_data data =
                            e.Data.GetData("{66FFF7D8-C9A4-4a5d-9707-82D22DF3633F}") as BizControls.tree_widget.dragging_data;

                    if (data.dragging_item.data is BizControls.tree_widget_buddy)
                    {
                        Contact c = (data.dragging_item.data as BizControls.tree_widget_buddy).contact;
                        TryAddContact(c);
                    }
                }
                else
                {
                    Contact c = e.Data.GetData("Zenmevio.ZenmevioContact") as Contact;
                    if (c != null)
                    {
                        TryAddContact(c);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Sets Copy only when every check passes, and any failed check returns with Effect
        /// unchanged. A tree buddy always passes. A plain Contact needs to be non-null, to allow
        /// multi IM, to differ from this window's Uri and to not already be a participant. In a
        /// one-to-one window, the current contact must also allow multi IM. For example, dragging
        /// the contact this window already chats with is rejected.
        /// </summary>
        private void DoContactDragEnter(DragEventArgs e)
        {
            try
            {
                if (e.Data.GetDataPresent("{66FFF7D8-C9A4-4a5d-9707-82D22DF3633F}"))
                {
                    BizControls.tree_widget.dragging_data data =
                            e.Data.GetData("{66FFF7D8-C9A4-4a5d-9707-82D22DF3633F}") as BizControls.tree_widget.dragging_data;

                    if (data.dragging_item.data is BizControls.tree_widget_buddy)
                    {
                        e.Effect = DragDropEffects.Copy;
                    }
                }
                else
                {
                    Contact c = e.Data.GetData("Zenmevio.ZenmevioContact") as Contact;
                    if (c == null)
                        return;

                    if (c.EnableMultiIM == false)
                        return;

                    if (!string.IsNullOrEmpty(this.Uri) && this.Uri == c.Uri.Raw)
                        return;

                    if ((CurrentConversation != null) && (CurrentConversation.CurrentDialog != null))
                    {
                        if (CurrentConversation.CurrentDialog.Participants.Contains(c))
                            return;
                    }

                    if (!IsMultiConversation)
                    {
                        Contact contact = CurrentUser.ContactList.FindContact(Uri);
                        if (contact == null)
                            return;

                        if (contact.EnableMultiIM == false)
                            return;
                    }

                    e.Effect = DragDropEffects.Copy;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            try
            {
                // Unsubscribes from events and unregisters the timer before anything is disposed,
                // so no handler or tick can reach the managers after they are set to null below.
                RemoveGlobalEvent();
                RemoveAllContactsEvent();
                RemoveEmotionEvent();
                if (CurrentConversation != null)
                {
                    RemoveConversationEvent(CurrentConversation);
                }
                GlobalTimer.Unregister(GlobalTimer_Tick);
                SaveWindowSetting();
                RemoveChatManagerEvent();
                _historyChatManager.Dispose();
                _inputChatManager.Dispose();
                _historyChatManager = null;
                _inputChatManager = null;

                _separateImage.Dispose();
                // Each collection is cleared and set to null behind a null check, so a collection
                // that is already null is skipped.
                if (_dicShareContent != null)
                {
                    _dicShareContent.Clear();
                    _dicShareContent = null;
                }
                if (_dicLinkButtonShareContent != null)
                {
                    _dicLinkButtonShareContent.Clear();
                    _dicLinkButtonShareContent = null;
                }
                if (_dicLinkButtonSaveHistory != null)
                {
                    _dicLinkButtonSaveHistory.Clear();
                    _dicLinkButtonSaveHistory = null;
                }
                if (_hasEventContacts != null)
                {
                    _hasEventContacts.Clear();
                    _hasEventContacts = null;
                }
                if (contactToolTip != null)
                {
                    contactToolTip.Dispose();
                }
                if (myToolTip != null)
                {
                    myToolTip.Dispose();
                }

                if (ttShowTool != null)
                {
                    ttShowTool.Dispose();
                }

                if (_displayEmotions != null)
                {
                    _displayEmotions.Close();
                }
                _emoticonRepository.Dispose();

                if (bkForm != null)
                {
                    bkForm.Close();
                    bkForm = null;
                }

                if (frm != null)
                {
                    frm.Close();
                }

                DisposeFetionShow();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            // Runs after the try block, so the base close logic still runs when some cleanup step
            // throws.
            base.OnFormClosed(e);
        }

        /// <summary>
        /// When this is true, OnFormClosing skips both confirmation prompts.
        /// </summary>
        public bool ForceToCloseWindow
        {
            get { return _forceToCloseWindow; }
            set { _forceToCloseWindow = value; }
        }
        public bool FormClosing
        {
            get { return formClosing; }
            set { formClosing = value; }
        }
        /// <summary>
        /// Without a conversation and current dialog, the window simply closes. Otherwise open
        /// share offers are settled first. Unless the close is forced, the user is asked to confirm
        /// when the dialog has more than one participant, and again when any dialog holds share
        /// contents. Answering No to either sets Cancel and returns without calling the base
        /// method.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            try
            {
                if (CurrentConversation == null || CurrentConversation.CurrentDialog == null)
                {
                    base.OnFormClosing(e);
                    return;
                }

                #region Region: Share Background
                OnShareBackgroundFormClosed();
                #endregion Region: Share Background

                if (!ForceToCloseWindow)  //UI主动关闭窗口
                {
                    if (CurrentConversation.CurrentDialog.Participants.Count > 1
                        && UnifiedMessageBox.ShowConfirmation(this, StringTable.Conversation.MsgConfirmCloseForm) != DialogResult.Yes)
                    {
                        e.Cancel = true;
                        return;
                    }

                    bool shouldNotify = false;
                    if (CurrentConversation != null)
                    {
                        foreach (Dialog dialog in CurrentConversation.Dialogs)
                        {
                            if (dialog.ShareContents.Count > 0)
                            {
                                shouldNotify = true;
                                break;
                            }
                        }
                    }
                    if (shouldNotify
                        && UnifiedMessageBox.ShowConfirmation(this, StringTable.Conversation.MsgShareContentConfirmCloseForm) != DialogResult.Yes)
                    {
                        e.Cancel = true;
                        return;
                    }

                }

                if (CurrentConversation != null && CurrentConversation.CurrentDialog != null)
                {
                    // OwnerFormCreated and FormClosing are both set before
                    // CurrentConversation.Close is called.
                    CurrentConversation.OwnerFormCreated = false;
                    this.FormClosing = true;
                    CurrentConversation.Close();
                }
                // The contact frequency config is updated only while the user is online and the
                // SIP connection is in the Connected state.
                if (CurrentUser.Status == UserAccountStatus.Online && CurrentUser.SipConnection.State == ConnectionState.Connected)
                {
                    CurrentUser.ContactList.UpdateContactFrequencyConfig();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            base.OnFormClosing(e);
        }
        #endregion
    }
}
