/*
 * Runs the direct SMS window, which sends text messages to one or more contacts, each paired with
 * a mobile number in `_sendees`. The constructor builds the controls and wires splitter, paint,
 * maximize/restore and profile events, reading `_sendees` to choose between a single portrait
 * panel and a multi-row contact list. `OnLoad` subscribes to account status and setting changes,
 * then fills the history pane with recent messages and the reject notice. Status and
 * `directsms-rec` changes feed `ResetControlsEnableWhenSettingChanged`, which enables the input
 * controls only while the account is online and direct SMS is not rejected. `OnFormClosed` removes
 * the queried stranger contacts, detaches the `OnLoad` handlers and releases the verification
 * picture.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.BizControls.Conversation;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.ScheduleSmsUI;
using Zenmevio.Client.Pc.WndlessControls;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    public partial class DirectSmsForm : BaseConversationWindow
    {
        #region Member

        private WndlessPortrait picContact;
        /// <summary>
        /// Raw URI of the account that opened the window. `CurrentUser_StatusChanged` compares it
        /// with the URI seen on reconnect and closes the window when they differ.
        /// </summary>
        private string _myUri;
        private bool _activated;
        private bool hasSent;
        private VerificationManager _verificationManager;
        private WndlessPictureBox pictureBox1;
        private List<string> signList;
        private ContactCollection _queryContact;
        private List<bool> _addBuddyEnable;
        private List<bool> _subZenmevioEnable;
        private List<Contact> _enableSubscribeZenmevio;
        private List<Contact> _enableAddBuddy;
        private WndlessPortrait picOwner;
        List<Contact> _receivers = new List<Contact>();
        /// <summary>
        /// 短信发送人
        /// </summary>
        private Dictionary<Contact, string> _sendees;
        private WndlessScorePictureBox _scoreBox;
        private OpenZENMEVIOService _OpenZENMEVIOServiceForm;
        /// <summary>
        /// Holds 5 but is never read here. `signMaxLength` is the value that limits the signature
        /// combo box.
        /// </summary>
        int maxSignNo = 5;
        bool reCheckAddBuddy = true;
        bool reCheckSubZenmevio = true;
        private bool isScroll2EndBeforeSplitterMoving;
        private AsyncBizOperation _SendDirectSmsAction;
        private bool isScroll2EndBeforeWindowStateChanged;
        private bool isShowedVScrollBarBeforeWindowStateChanged;
        private BizControls.listbox_widget_t<BizControls.buddylistbox_item<ItemContactWithNo>> _lstContacts;
        private BizControls.buddylist_drawer<ItemContactWithNo> _buddy_list_drawer;
        private int messageMaxLength;
        /// <summary>
        /// Holds the 65 the field is created with; nothing in this part of the class changes it.
        /// </summary>
        private int oneMessageMaxLength = 65;
        /// <summary>
        /// Starting fee notice text. `OnLoad` overwrites it with `StringTable.DirectSms.FeeInfo`,
        /// formatted with the fee from the account's value-added service settings.
        /// </summary>
        private string chargeOneMessage = "您将发送直接短信至联系人，资费0.1元/条。";
        private WndlessFolder _folderNavigator;
        /// <summary>
        /// Maximum signature length. `InitComboBoxSign` applies it as the combo box `MaxLength`,
        /// and cuts a default name-based signature to the same five characters.
        /// </summary>
        private int signMaxLength = 5;
        private Boolean flag = true;
        private bool isScroll2EndBeforeNavSetup;
        private bool isShowedVScrollBarBeforeNavSetup;
        private Boolean firstWMPaint = true;
        private ToolTip ttShowTool = new ToolTip();

        private System.ComponentModel.IContainer components;
        private Panel pnlContainer;
        private Panel pnlTop;
        private Panel pnlBottom;
        private IMToolstrip tsMain;
        private ToolStripButton tsAddSendees;
        private ToolStripButton tsAddBuddy;
        private ToolStripButton tsAddToAddressBook;
        private ToolStripButton tsInviteSubscribeFetion;
        private ToolStripButton tsSmsManager;
        private ToolStripButton tsAddToBlack;
        private ToolStripButton tsHistory;
        private Panel pnlRight;
        private Panel pnlCenter;
        private IMSplitContainer scMain;
        private XConversationTip lblTooltip;
        private Panel panel1;
        private vscroll_widget2 historyVScrollBar;
        private ChatRichTextBox rtfHistory;
        private Panel pnlImageOwner;
        private RichTextBox txtSendeeMobileNo;
        private RichTextBox txtSendeeName;
        private Panel pnlSend;
        private SendMessageButton btnSend;
        private CheckBox chkTimingSms;
        private Panel pnlPersonalSign;
        private CheckBox chkSign;
        private XComboBox comboBoxSign;
        private Panel pnlInput;
        private vscroll_widget2 inputVScrollBar;
        private Panel pnlSendee;
        private HtmlLabel lblSMSSendInfo;
        private ChatRichTextBox rtfInput;
        private menu_widget menuHistoryChat;
        private ToolStripMenuItem tsHistoryChatCopy;
        private ToolStripMenuItem tsHistoryChatSelectAll;
        private menu_widget menuInputChat;
        private ToolStripMenuItem tsInputChatUndo;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem tsInputChatCut;
        private ToolStripMenuItem tsInputChatCopy;
        private ToolStripMenuItem tsInputChatPaste;
        private ToolStripMenuItem tsInputChatDelete;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem tsInputChatSelectALl;
        private ToolStripSeparator toolStripSeparator9;
        private menu_widget menuSendType;
        private ToolStripMenuItem tsSendEnter;
        private ToolStripMenuItem tsSendCtrlEnter;
        private menu_widget menuSendee;
        private ToolStripMenuItem tsSendeeAddBuddy;
        private ToolStripMenuItem tsSendeeAddToAddressBook;
        private ToolStripMenuItem tsSendeeInviteFetion;
        private ToolStripMenuItem tsSendeeOpenMobileNo;
        private ToolStripMenuItem tsSendeeAddToBlack;
        private FontDialog fontDialog;
        private Panel plShowToolStrip;
        private Panel pnlShowRight;
        private PictureBox pictShowRight;
        private PictureBox pictShowToolStrip;
        private TimeSelector timeSelector;
        #endregion Member

        #region Constructor

        /// <summary>
        /// Opens an empty window with no recipients. `InitSendeePortrait` then hides both the
        /// portrait panel and the contact list.
        /// </summary>
        public DirectSmsForm(IFrameworkWindow framework)
            : this(framework, new Dictionary<Contact, string>())
        { 

        }
        public DirectSmsForm(IFrameworkWindow framework, List<Contact> sendees)
            : this(framework, ToSendeeDictionary(sendees))
        {
        }

        /// <summary>
        /// Maps each contact to its own `Uri.MobileNo`. A contact that appears twice in the list
        /// keeps a single entry, because the indexer assignment overwrites instead of throwing.
        /// </summary>
        private static Dictionary<Contact, string> ToSendeeDictionary(List<Contact> sendees)
        {
            Dictionary<Contact, string> result = new Dictionary<Contact, string>();
            foreach (Contact sendee in sendees)
            {
                result[sendee] = sendee.Uri.MobileNo;
            }
            return result;
        }

        /// <summary>
        /// The main constructor. `InitializeComponent` must run first because every later step
        /// touches designer controls. `_frameworkWnd` and `_currentUser` are set before
        /// `CurrentUser.Uri` is read. `_sendees` is assigned before `InitSendeePortrait` and the
        /// other Init calls that lay out the recipients.
        /// </summary>
        public DirectSmsForm(IFrameworkWindow framework, Dictionary<Contact, string> sendees)
        {
            InitializeComponent();
            // Seeds the timed-send picker with a rounded future time. The picker stays hidden and
            // the timing box unchecked until the user opts in.
            timeSelector.SelectedTime = GetSelectedTime();
            timeSelector.Visible = false;
            chkTimingSms.CheckState = CheckState.Unchecked;
            _OpenZENMEVIOServiceForm = null;

            _frameworkWnd = framework;
            _currentUser = _frameworkWnd.AccountManager.CurrentUser;
            _sendees = sendees;

            _myUri = CurrentUser.Uri.Raw;
            panel1.Padding = new Padding(4, 0, 0, 0);



            // Makes the two sendee rich text boxes transparent through their window handles, so
            // the portrait background drawn behind them shows through.
            ControlHelper.MakeTransparent(true, txtSendeeMobileNo.Handle);
            ControlHelper.MakeTransparent(true, txtSendeeName.Handle);

            
            InitPicOwner();
            InitChatControl();
            InitSysConfigFields();
            InitComboBoxSign();
            InitSendeePortrait();

            InitRichTextBoxVScrollBar();

            InitNavigatorControl();
            this.initToolBarButton();

            initComponentRegion();

            scMain.SplitterMoving += new SplitterCancelEventHandler(scMain_SplitterMoving);
            scMain.SplitterMoved += new SplitterEventHandler(scMain_SplitterMoved);
            pnlSend.Paint += new PaintEventHandler(pnlSend_Paint);
            // The send button starts disabled. It becomes usable later, once there is content or a
            // recipient state change allows it.
            btnSend.Disabled = true;
            MaximizeBegin += new EventHandler(DirectSmsForm_MaximizeBegin);
            MaximizeEnd += new EventHandler(DirectSmsForm_MaximizeEnd);
            RestoreBegin += new EventHandler(DirectSmsForm_RestoreBegin);
            RestoreEnd += new EventHandler(DirectSmsForm_RestoreEnd);
            CurrentUser.PersonalInfo.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(PersonalInfo_PropertiesChanged);
            _inputChatManager.FilterFontInfo = true;
            _inputChatManager.IsDirectSMS = true;
        }

        /// <summary>
        /// Rounds the server time up to the next multiple of five minutes, then adds 30 minutes. At
        /// 10:07, 7 % 5 = 2, so delta = 3 and the result is 10:40. At 10:05 the remainder is 0, so
        /// delta = 5 and the result is again 10:40. The result is always 31 to 35 minutes ahead,
        /// and seconds are kept as they are.
        /// </summary>
        private DateTime GetSelectedTime()
        {
            DateTime serverTime = User.ServerTime;
            int delta = 5 - serverTime.Minute % 5;
            return serverTime.AddMinutes(30 + delta);
        }
        /// <summary>
        /// Hides the shared tip form when the contact list loses focus. It returns quietly if the
        /// builder has no tip form yet.
        /// </summary>
        void _lstContacts_LostFocus(object sender, EventArgs e)
        {
            Tip_Form tf = Tip_Builder.Instance(_frameworkWnd).TipForm;
            if (tf == null)
                return;
            tf.Hide();
        }

        void pnlSend_Paint(object sender, PaintEventArgs e)
        {
            // Draws a 1-pixel gray border. One is subtracted from width and height because
            // `DrawRectangle` covers width + 1 by height + 1 pixels.
            using (Pen pen = new Pen(Color.FromArgb(196, 196, 196), 1))
            {
                e.Graphics.DrawRectangle(pen, 0, 0, pnlSend.Width - 1, pnlSend.Height - 1);
            }
        }

        /// <summary>
        /// Subscriptions are made here and not in the constructor. The setting, status and
        /// user-setting handlers added here are only live while the form is loaded. `OnFormClosed`
        /// removes the conversation-setting and status handlers.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            UserConversationSetting.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(ConversationSetting_PropertiesChanged);
            CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);

            CurrentUser.Configuration.UserSetting.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(UserSetting_PropertiesChanged);

            InitSMSInputInfo();

            lblTooltip.LinkButtonClick += new ChatEditClickEventHandler(lblTooltip_LinkButtonClick);
            lblTooltip.LinkClick += new ChatEditClickEventHandler(lblTooltip_LinkClick);
            InitTooltipInfo();

            // Fills the history pane in order: recent messages or the history-setting link first,
            // then the reject notice if it applies, then saved window settings and control
            // visibility.
            ShowLastMessages(5);
            ShowRejectDirectSMS();
            LoadWindowSetting();
            InitControlVisible();
            comboBoxSign.LostFocus += new EventHandler(comboBoxSign_LostFocus);
            comboBoxSign.KeyDown += new KeyEventHandler(comboBoxSign_KeyDown);

            // init charging info
            chargeOneMessage = string.Format(StringTable.DirectSms.FeeInfo, CurrentUser.Configuration.SystemSetting.ExServicesSetting.ValueAddedService.Services["5"].Fee);
            rtfInput.IsDirectSMS = true;
        }

        /// <summary>
        /// Ignores every property change except `directsms-rec`. Only that setting affects whether
        /// this window may send, so the enabled state and the tooltip are recomputed just for it.
        /// </summary>
        void UserSetting_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            if (!e.ContainsProperty("directsms-rec"))
                return;

            // process the directsms-rec setting changed.
            ResetControlsEnableWhenSettingChanged();
            InitTooltipInfo();
        }

        private void ResetControlsEnableWhenSettingChanged()
        {
            // if user has loginned and setting directsms-rec is not blocked, then can send direct SMS.
            var isEnabled = CurrentUser.Status == UserAccountStatus.Online && UserSetting.DirectSMSRecSetting.Value != (int)RecDirectSmsMode.Reject;
            rtfInput.Enabled = isEnabled;
            btnSend.Enabled = isEnabled;
            chkSign.Enabled = isEnabled;
            timeSelector.Enabled = isEnabled;
            chkTimingSms.Enabled = isEnabled;
            // The signature combo box also needs its check box ticked, so an unchecked signature
            // stays locked even when sending is allowed.
            comboBoxSign.Enabled = isEnabled && chkSign.Checked;
        }

        /// <summary>
        /// When the user has chosen to reject direct SMS, writes an explanation and a settings link
        /// tagged `SETDIRECTSMSREC` into the history pane, then locks the input, send button and
        /// signature box. Any failure is only logged, so form loading continues.
        /// </summary>
        void ShowRejectDirectSMS()
        {
            try
            {
                if (UserSetting.DirectSMSRecSetting == (int)RecDirectSmsMode.Reject)
                {
                    OleKey olekey = OleKeyManager.NewKey();
                    _historyChatManager.AddRichTextString("由于您设置了“拒绝接收”任何来自飞信的直接短信，因不能发起直接短信，", new System.Drawing.Font("宋体", 10.5F, System.Drawing.FontStyle.Regular), System.Drawing.Color.DimGray);
                    _historyChatManager.InsertLink(_historyChatManager.Length, olekey, "请点此处更改设置", "SETDIRECTSMSREC");
                    _historyChatManager.AppendCRLF();
                    rtfInput.Enabled = false;
                    btnSend.Enabled = false;
                    chkSign.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Enables blocking only when `_sendees` exists and holds at most one entry. A null
        /// dictionary or several recipients disable the block button and return. Otherwise it sets
        /// the block texts and an image from the `ConversationWindow` resources, enables input and
        /// sending, and turns off the add-recipient and add-to-address-book buttons.
        /// </summary>
        void InitBlockControl()
        {
            if (_sendees == null || _sendees.Count > 1)
            {
                tsAddToBlack.Enabled = false;
                return;
            }

            tsAddToBlack.Enabled = true;
            tsSendeeAddToBlack.Text = StringTable.Conversation.MsgPreventContact + "(&B)";
            tsAddToBlack.Text = StringTable.Conversation.MsgPreventContact;
            tsAddToBlack.Image = ((System.Drawing.Image)(new System.ComponentModel.ComponentResourceManager(typeof(ConversationWindow)).GetObject("tsBlock.Image")));

            btnSend.Enabled = true;
            rtfInput.Enabled = true;
            chkSign.Enabled = true;

            tsAddSendees.Enabled = false;
            tsAddToAddressBook.Enabled = false;
            tsAddToBlack.ToolTipText = tsAddToBlack.Text;
        }

        /// <summary>
        /// Toggles the contact's black-list state. A listed contact is removed by internal id, and
        /// any other contact is added by URI. The `AsyncBizOperation` is created here and is not
        /// watched afterwards.
        /// </summary>
        void BlockContact(Contact contact)
        {
            AsyncBizOperation operation = new AsyncBizOperation();
            if (contact.IsInBlackList)
            {
                CurrentUser.ContactList.AsyncRemoveFromBlackListV4(contact.InternalId, operation);
            }
            else
            {
                CurrentUser.ContactList.AsyncAddToBlackList(contact.Uri, operation);
            }
        }

        /// <summary>
        /// Returns at once after disposal, because the event can arrive after the window is gone.
        /// </summary>
        void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }

            try
            {
                UserAccountStatus newStat = e.NewStatus;

                if (newStat == UserAccountStatus.Online)
                {
                    // Coming back online under a different account means this window belongs to
                    // the previous user, so it closes instead of re-enabling.
                    if (CurrentUser.Uri.Raw != _myUri)
                    {
                        this.Close();
                        return;
                    }
                    else
                    {
                        tsMain.Enabled = true;
                        pnlRight.Enabled = true;
                        ResetControlsEnableWhenSettingChanged();
                    }
                }
                else if (e.OldStatus == UserAccountStatus.Online)
                {
                    rtfInput.Enabled = false;
                    tsMain.Enabled = false;
                    pnlRight.Enabled = false;
                    btnSend.Enabled = false;
                    timeSelector.Enabled = false;
                    chkTimingSms.Enabled = false;
                    chkSign.Enabled = false;
                    comboBoxSign.Enabled = false;
                }
                InitTooltipInfo();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Removes each queried contact from the strangers collection, so temporary entries
            // created for this window do not outlive it.
            foreach (Contact contact in this.QueryContact)
            {
                CurrentUser.ContactList.Strangers.Remove(contact);
            }

            UserConversationSetting.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(ConversationSetting_PropertiesChanged);
            CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
            SaveWindowSetting();

            // The `VerificationManager` property builds a manager on first access, so this check
            // creates one if none exists yet. The picture is disposed and then set to null, so it
            // is not reused after disposal.
            if (VerificationManager != null && VerificationManager.Verification.Picture != null)
            {
                VerificationManager.Verification.Picture.Dispose();
                VerificationManager.Verification.Picture = null;
            };
            base.OnFormClosed(e);
        }
        #endregion Constructor

        #region Properties

        public bool BeActivated
        {
            get { return _activated; }
            set { _activated = value; }
        }
        /// <summary>
        /// Creates the manager lazily for the current user on first read and returns the same
        /// instance afterwards.
        /// </summary>
        private VerificationManager VerificationManager
        {
            get
            {
                if (_verificationManager == null)
                {
                    _verificationManager = new VerificationManager(CurrentUser);
                }
                return _verificationManager;
            }
        }

        /// <summary>
        /// Lays out the recipient area from `_sendees`. A null or empty dictionary hides both the
        /// portrait panel and the list. One entry gets the large portrait panel. Two or more
        /// entries fill the buddy list box with one row per contact.
        /// </summary>
        void InitSendeePortrait()
        {
            if (_sendees == null || (_sendees != null && _sendees.Count == 0))
            {
                pnlSendee.Visible = false;
                lstContacts.Parent.Visible = false;
                return;
            }

            Image img = ZenmevioPortrait.GetAddressBookPortrait(120, 120);
            WndlessControlCollection controls;
            if (_sendees.Count == 1)
            {
                // The loop only fetches the single key and then breaks. A name is shown only for
                // address book contacts; other contacts show an empty name next to their number.
                foreach (Contact key in _sendees.Keys)
                {
                    txtSendeeName.Text = key is AddressBookContact ? key.DisplayName : "";
                    txtSendeeMobileNo.Text = _sendees[key];
                    break;
                }

                ControlHelper.SetDoubleBuffered(pnlSendee);

                // The windowless controls are hosted in `pnlSendee`. The mobile icon sits at (8,
                // 138), below the 120-pixel portrait and its padding.
                controls = new WndlessControlCollection(pnlSendee);

                // init contact portrait

                picContact = new WndlessPortrait();
                picContact.Portrait = img;
                picContact.PortraitMouseMove += new EventHandler(picContact_PortraitMouseMove);
                picContact.PortraitMouseLeave += new EventHandler(picContact_PortraitMouseLeave);
                picContact.Location = new Point(0, 0);
                picContact.PortraitSize = 120;
                picContact.Padding = new Padding(4, 4, 4, 30);
                picContact.BackgroundImage = (Bitmap)ZenmevioResources.GetImage("Images.directSmsPortraitBack.png");
                picContact.PortraitClicked += new EventHandler(picContact_PortraitClicked);
                picContact.PortraitCursor = Cursors.Hand;

                pictureBox1 = new WndlessPictureBox();
                pictureBox1.Image = Properties.Resources.Con_Mobile;
                pictureBox1.Location = new System.Drawing.Point(8, 138);
                controls.Add(pictureBox1);

                controls.Add(picContact);
                txtSendeeMobileNo.Invalidate();
                txtSendeeName.Invalidate();

                lstContacts.Parent.Visible = false;
                pnlSendee.Visible = true;
            }
            else
            {
                lstContacts.Items.Clear();
                foreach (Contact key in _sendees.Keys)
                {
                    string name = string.Empty;
                    AddressBookContact contact = key as AddressBookContact;
                    if (contact != null)
                    {
                        name = contact.DisplayName;
                    }
                    else
                    {
                        name = "";
                    }
                    // Each row carries the contact's display name (empty unless it is an address
                    // book contact), its mapped number, the shared address book portrait and an
                    // `ItemContactWithNo` pairing the contact with that number.
                    BizControls.buddylistbox_item<ItemContactWithNo> item = new BizControls.buddylistbox_item<ItemContactWithNo>(name, _sendees[key], img, new ItemContactWithNo(key, _sendees[key]));
                    lstContacts.add(item);
                }

                // The list height is recalculated after every item is added, so it matches the
                // final row count.
                CalculateMultiLstHeight();
                pnlSendee.Visible = false;
                lstContacts.Parent.Visible = true;
            }
        }

        /// <summary>
        /// Acts only when there is exactly one recipient. For an address book contact it opens the
        /// edit dialog owned by this form; other contact types are ignored.
        /// </summary>
        private void picContact_PortraitClicked(object sender, EventArgs e)
        {
            if (_sendees.Count != 1)
            {
                return;
            }
            foreach (Contact key in _sendees.Keys)
            {
                if (key is AddressBookContact)
                {
                    _frameworkWnd.AddressBookManager.ShowEditAddressBookContact(key, this);
                }
            }
        }

        /// <summary>
        /// Requests a repaint of the portrait's image rectangle on `pnlImageOwner` and puts the
        /// cursor back to the default.
        /// </summary>
        void picContact_PortraitMouseLeave(object sender, EventArgs e)
        {
            pnlImageOwner.Invalidate(picContact.ImageRect);
            picContact.PortraitCursor = System.Windows.Forms.Cursors.Default;
        }

        void picContact_PortraitMouseMove(object sender, EventArgs e)
        {
            // Draws the tip icon straight onto the panel's window handle at the portrait's
            // bottom-right corner on every mouse move. It bypasses the normal paint cycle, so a
            // later repaint erases it.
            using (Graphics g = Graphics.FromHwnd(pnlSendee.Handle))
            {
                g.DrawImage(ZenmevioIcons.PortraitTip, picContact.ImageRect.Right - ZenmevioIcons.PortraitTip.Width, picContact.ImageRect.Bottom - ZenmevioIcons.PortraitTip.Height);
            }

            if (_sendees.Count != 1)
            {
                return;
            }
            foreach (Contact key in _sendees.Keys)
            {
                // A hand cursor signals that clicking opens the editor, which only happens for
                // address book contacts.
                picContact.PortraitCursor = key is AddressBookContact ? System.Windows.Forms.Cursors.Hand : System.Windows.Forms.Cursors.Default;
            }
        }

        void ShowLastMessages(int count)
        {
            // The history-setting link is offered when the user saves personal info but not
            // messages, prompting them to turn message saving on.
            var needShowSetHistoryLink = UserSetting.SaveMyInfo && !UserConversationSetting.SaveMessages;
            if (!UserConversationSetting.ShowLatestMessages)
            {
                if (needShowSetHistoryLink)
                {
                    AddSetMessageHistoryLink();
                }
                return;
            }
            try
            {
                // Recent history is loaded only for a single conversation partner. Several
                // recipients return early, after any setting link above has been added.
                if (_sendees == null || (_sendees != null && _sendees.Count > 1))
                {
                    return;
                }

                Contact contact = null;
                foreach (Contact key in _sendees.Keys)
                {
                    contact = key;
                    break;
                }

                // Loads up to `count` recent direct messages for the first key. When messages are
                // found, one link goes in first: the history-setting link if saving is off,
                // otherwise the view-history link. An empty result only adds the setting link when
                // it applies.
                IList<InstantMessage> list = MessageHistoryManager.LoadRecentDirectMessages<InstantMessage>(contact, count);
                if (list != null)
                {
                    if (list.Count > 0)
                    {
                        if (needShowSetHistoryLink)
                        {
                            AddSetMessageHistoryLink();
                        }
                        else
                        {
                            AddShowRecent100MessageLink();
                        }
                        ShowRecentMessages(list);
                    }
                    else if (needShowSetHistoryLink)
                    {
                        AddSetMessageHistoryLink();
                    }
                }

                _historyChatManager.ScrollToEnd();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Adds a link tagged `MOREMESSAGE` between blank lines. Errors go to `HandleException`
        /// instead of aborting history display.
        /// </summary>
        private void AddShowRecent100MessageLink()
        {
            try
            {
                _historyChatManager.AppendCRLF();
                OleKey olekey = OleKeyManager.NewKey();
                _historyChatManager.InsertLink(_historyChatManager.Length, olekey, "查看历史记录", "MOREMESSAGE");
                _historyChatManager.AppendCRLF();
                _historyChatManager.AppendCRLF();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Writes each message as a colored header line with the speaker and the time in
        /// `yyyy-MM-dd HH:mm`, followed by the indented body. It ends with a separator image and
        /// two blank lines, then scrolls to the end.
        /// </summary>
        void ShowRecentMessages(IList<InstantMessage> messages)
        {
            try
            {
                if (messages.Count == 0)
                {
                    return;
                }

                // Walks from the last element to the first, so the list's final entry is printed
                // at the top of the pane.
                for (int i = messages.Count - 1; i >= 0; i--)
                {
                    InstantMessage msg = messages[i];
                    _historyChatManager.SelectionIdent = 0;
                    string speakerName = string.Empty;
                    // Internal ids may start with the PC player-type name plus a colon. That
                    // prefix is stripped wherever a number is shown.
                    string playerType = PlayerType.PC.ToString() + ":";
                    //发送者为登陆者
                    if (msg.Sender != null && msg.Sender.InternalID == CurrentUser.InternalId)
                    {
                        speakerName = "发送给 ";
                        if (string.IsNullOrEmpty(msg.Receivers[0].Name))
                        {
                            speakerName += msg.Receivers[0].InternalID.StartsWith(playerType) ? msg.Receivers[0].InternalID.Substring(playerType.Length) : msg.Receivers[0].InternalID;
                        }
                        else
                        {
                            string name = msg.Receivers[0].Name;
                            string number = msg.Receivers[0].InternalID.StartsWith(playerType) ? msg.Receivers[0].InternalID.Substring(playerType.Length) : msg.Receivers[0].InternalID;
                            // When a receiver name ends with its own 11-character number, the last
                            // 12 characters are cut off: the number and the one character before
                            // it. For a 15-character name ending in the number, 3 characters stay,
                            // and the number is added back in angle brackets.
                            if (name.Length > 11 && name.Substring(name.Length - 11, 11) == number)
                            {
                                name = name.Substring(0, name.Length - 12);
                                speakerName += name + "<" + number + ">";
                            }
                            else
                            {
                                speakerName += name;
                            }
                        }
                    }
                    else
                    {
                        speakerName = "来自 ";
                        if (string.IsNullOrEmpty(msg.Sender.Name))
                        {
                            speakerName += msg.Sender.InternalID.StartsWith(playerType) ? msg.Sender.InternalID.Substring(playerType.Length) : msg.Sender.InternalID;
                        }
                        else
                        {
                            speakerName += msg.Sender.Name + "<" + (msg.Sender.InternalID.StartsWith(playerType) ? msg.Sender.InternalID.Substring(playerType.Length) : msg.Sender.InternalID) + ">";
                        }
                        // Incoming messages are labeled by type: `DirectNoteSMS` gets the direct
                        // SMS suffix and every other type gets the other SMS suffix.
                        if (msg.Type == MessageType.DirectNoteSMS)
                        {
                            speakerName += "的直接短信";
                        }
                        else
                        {
                            speakerName += "的飞转短信";
                        }
                    }
                    // Speaker text and body pass through `EncodeString` before being wrapped in a
                    // font tag with the configured history color. The header is written with zero
                    // indent and the body with `_richIdentity`.
                    _historyChatManager.InsertString(rtfHistory.TextLength, string.Format("<font color=\"{0}\">{1}</font>", UserConversationSetting.MsgHistoryColor, EncodeString(speakerName)), SystemEmoticons.EmoticonSize);
                    _historyChatManager.AppendRichTextPlainString("(" + msg.Time.ToString("yyyy-MM-dd HH:mm") + ")");
                    _historyChatManager.AppendCRLF();
                    _historyChatManager.SelectionIdent = _richIdentity;
                    _historyChatManager.InsertString(rtfHistory.TextLength, string.Format("<font color=\"{0}\">{1}</font>", UserConversationSetting.MsgHistoryColor, EncodeString(msg.Body)), SystemEmoticons.EmoticonSize);
                    _historyChatManager.AppendCRLF();
                }
                _historyChatManager.SelectionIdent = 0;
                _historyChatManager.AppendImage(_separateImage, string.Empty, OleKeyManager.NewKey(), _separateImage.Size, ChatEditEventType.OBJECT_SELECTED);
                _historyChatManager.AppendCRLF();
                _historyChatManager.AppendCRLF();
                _historyChatManager.ScrollToEnd();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Fills the signature box from the saved direct SMS signatures. If none are saved, one
        /// default is built from the profile name, or the nickname when the name is empty, and cut
        /// to 5 characters. Either branch adds at least one entry, so `signList[0]` is there when
        /// the text is set.
        /// </summary>
        void InitComboBoxSign()
        {
            signList = new List<string>();
            if (UserSetting.DirectSMSSign != null && UserSetting.DirectSMSSign.Count > 0)
            {
                foreach (string sign in UserSetting.DirectSMSSign)
                {
                    comboBoxSign.Items.Add(sign);
                    signList.Add(sign);
                }
            }
            else
            {
                string sign = "";
                if (!string.IsNullOrEmpty((string)CurrentUser.PersonalInfo.Name))
                {
                    sign = (string)CurrentUser.PersonalInfo.Name;
                }
                else
                {
                    sign = (string)CurrentUser.PersonalInfo.Nickname;
                }
                if (sign.Length > 5)
                {
                    sign = sign.Substring(0, 5);
                }
                comboBoxSign.Items.Add(sign);
                signList.Add(sign);
            }
            comboBoxSign.Text = signList[0];
            comboBoxSign.MaxLength = signMaxLength;
        }
        /// <summary>
        /// `Keys.Enter` and `Keys.Return` are the same enum value, so both tests match one key.
        /// Enter moves focus to the input box with the caret at the end. Escape brings back the
        /// first saved signature.
        /// </summary>
        void comboBoxSign_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Return)
            {
                this.rtfInput.Focus();
                _inputChatManager.SelectionStart = _inputChatManager.Length;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                comboBoxSign.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Stores the edited signature through `ModifyUserSign` only while the signature check box
        /// is ticked. An unticked signature is never saved on focus loss.
        /// </summary>
        void comboBoxSign_LostFocus(object sender, EventArgs e)
        {
            if (chkSign.Checked)
            {
                ModifyUserSign();
            }
        }

        #endregion Properties

    }
}
