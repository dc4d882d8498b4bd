/*
 * Handles the signature, recipient and toolbar logic of a window that sends SMS text directly to a
 * set of mobile numbers. The sendee dictionary maps each chosen contact to the number used for it.
 * It is filled by the add-sendees dialog and then read by the toolbar checks, the add-buddy,
 * address-book, invite and block actions, and the permission request. The sign combo box and the
 * input box share messageMaxLength: choosing a signature lowers the input's MaxLength so that
 * signature, separator and text together stay within that limit. InitSMSInputInfo turns the
 * current text into a character and message-count label. Setup methods wire up the owner portrait,
 * chat editors and scroll bars, and the GlobalTimer tick refreshes images in both editors.
 */
namespace Zenmevio.Client.Pc
{
    using Zenmevio.Client;
    using WelreTia;
    using Zenmevio.Client.Pc.BizControls;
    using Zenmevio.Client.Pc.Utils;
    using Zenmevio.Client.Pc.WndlessControls;
    using Zenmevio.Client.Resource;
    using Zenmevio.Client.Utils;
    using Zenmevio.Common;
    using Zenmevio.Utils;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Text;
    using System.Windows.Forms;

    public partial class DirectSmsForm : BaseConversationWindow
    {
        private void ModifyUserSign()
        {
            // An empty signature text falls back to the first list entry, so a signature is always
            // shown while the check box is ticked.
            if (string.IsNullOrEmpty(this.comboBoxSign.Text))
            {
                this.comboBoxSign.SelectedIndex = 0;
            }
            else if ((this.rtfInput.TextLength + this.comboBoxSign.Text.Length) + 1 > this.messageMaxLength)
            {
                ZenmevioMessageBox box = new ZenmevioMessageBox(this, "使用签名后，您的直接短信字数超过上限", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                box.Text = "直接短信录入提示";
                ControlHelper.ShowDialogCenterOnParent(box, this);
                // Turning the signature off gives the input back the full limit, because no
                // separator or signature is added any more.
                this.chkSign.Checked = false;
                this.comboBoxSign.Enabled = false;
                this.rtfInput.MaxLength = this.messageMaxLength;
                this.comboBoxSign.SelectedIndex = 0;
            }
            else
            {
                // Reserves room for the signature and its separator. With a limit of 180 and a
                // 10-character signature, the input may hold 180 - 10 - 1 = 169 characters.
                this.rtfInput.MaxLength = (this.messageMaxLength - this.comboBoxSign.Text.Length) - 1;
                this.ChangeSign(this.comboBoxSign.Text);
                this.InitSMSInputInfo();
            }
        }

        /// <summary>
        /// Keeps signList as a most-recently-used list with the given sign at index 0. An existing
        /// entry is moved to the front. A new one is inserted at the front, and once maxSignNo
        /// entries exist the last is dropped. For example, [A,B,C] with C gives [C,A,B]. With D and
        /// room it gives [D,A,B,C]. With D and maxSignNo of 3 it gives [D,A,B].
        /// </summary>
        private void ChangeSign(string sign)
        {
            int index = 0;
            while (index < this.signList.Count)
            {
                if (sign == this.signList[index])
                {
                    // Shifts the entries in front of the match down by one, overwriting the
                    // match's old slot, so no entry is duplicated.
                    for (int i = index; i > 0; i--)
                    {
                        this.signList[i] = this.signList[i - 1];
                    }
                    this.signList[0] = sign;
                    break;
                }
                index++;
            }
            // index reaches Count only when the loop ended without a break, meaning the sign was
            // not found. This also covers an empty list.
            if (index == this.signList.Count)
            {
                if (this.signList.Count < this.maxSignNo)
                {
                    // Add grows the list by one slot, and the shift that follows moves every older
                    // entry down into it.
                    this.signList.Add(sign);
                    for (int j = this.signList.Count - 1; j > 0; j--)
                    {
                        this.signList[j] = this.signList[j - 1];
                    }
                    this.signList[0] = sign;
                }
                else
                {
                    // Shifting from maxSignNo - 1 overwrites the oldest entry kept, so the list
                    // does not grow past maxSignNo.
                    for (int k = this.maxSignNo - 1; k > 0; k--)
                    {
                        this.signList[k] = this.signList[k - 1];
                    }
                    this.signList[0] = sign;
                }
            }
            // The combo box items are rebuilt in list order, so the newest signature is at the
            // top.
            this.comboBoxSign.Items.Clear();
            foreach (string storedSign in this.signList)
            {
                this.comboBoxSign.Items.Add(storedSign);
            }
            this.comboBoxSign.Text = this.signList[0];
            // Stores the reordered list in the user setting so the order is kept for later.
            base.UserSetting.DirectSMSSign = this.signList;
        }

        /// <summary>
        /// Sets the toolbar buttons from the current sendees. With no sendees, the add-buddy,
        /// address-book and invite buttons are disabled, and tsAddSendees is left unchanged.
        /// </summary>
        private void initToolBarButton()
        {
            if ((this._sendees == null) || (this._sendees.Count == 0))
            {
                this.tsAddBuddy.Enabled = false;
                this.tsAddToAddressBook.Enabled = false;
                this.tsInviteSubscribeFetion.Enabled = false;
            }
            else
            {
                // Adding more sendees is disabled only when the count exactly equals the system
                // batch-receiver limit.
                this.tsAddSendees.Enabled = this._sendees.Count != base.CurrentUser.Configuration.SystemSetting.SysSmsSetting.MaxDirectSmsBatchReceivers;
                this.tsAddToAddressBook.Enabled = true;
                this.tsInviteSubscribeFetion.Enabled = true;
                // The final enabled state of these three buttons comes from the checks below. A
                // button stays enabled while at least one sendee still qualifies for that action.
                this.tsAddBuddy.Enabled = !this.AllSendeesAreMyBuddy();
                this.tsAddToAddressBook.Enabled = !this.AddSendessAreAddressContact();
                this.tsInviteSubscribeFetion.Enabled = !this.AllSendeesHaveSubscribedZenmevio();
            }
        }

        /// <summary>
        /// Creates the collection on first use, so callers never get null.
        /// </summary>
        private ContactCollection QueryContact
        {
            get
            {
                if (this._queryContact == null)
                {
                    this._queryContact = new ContactCollection();
                }
                return this._queryContact;
            }
        }

        private void GetQueryContact()
        {
        }

        /// <summary>
        /// dateTime holds DateTime.Now whenever false is returned, and the selected time only on
        /// success. Both checks compare against server time, not local time.
        /// </summary>
        private bool GetSendTime(out DateTime dateTime)
        {
            dateTime = DateTime.Now;
            if (this.timeSelector.SelectedTime <= User.ServerTime)
            {
                BalloonHelper.ShowBallon(this.timeSelector, "您不能设置比当前更早的时间发送定时短信,请重新设定！");
                return false;
            }
            // The time must be more than 10 minutes and less than one year after server time. With
            // server time 12:00, 12:05 is rejected and 12:11 is accepted.
            if ((this.timeSelector.SelectedTime <= User.ServerTime.AddMinutes(10.0)) || (this.timeSelector.SelectedTime >= User.ServerTime.AddYears(1)))
            {
                BalloonHelper.ShowBallon(this.timeSelector, "您设置的定时短信不在规定时间范围之内,请重新设定！");
                return false;
            }
            dateTime = this.timeSelector.SelectedTime;
            return true;
        }
        /// <summary>
        /// Handles replies to contact-info queries. Each reply for "Provision" adds one flag to
        /// _addBuddyEnable and one to _subZenmevioEnable. The buttons are decided only once every
        /// queried contact has answered.
        /// </summary>
        private void PersonalInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            // While no signature is in use, the sign combo box is reloaded on each property
            // change.
            if (!this.chkSign.Checked)
            {
                this.InitComboBoxSign();
            }
            if (e.ContainsProperty("Provision"))
            {
                string internalID = ((ContactInfo)sender).Owner.InternalId;
                Contact contact = base.CurrentUser.ContactList.FindContactByInternalID(internalID);
                if (contact != null)
                {
                    // A contact found by internal id that is not a mobile buddy needs no add-buddy
                    // action. A mobile buddy, or a contact not in the list, is recorded as a
                    // stranger that can be added.
                    if (contact.Type != ContactType.MobileBuddy)
                    {
                        this._addBuddyEnable.Add(false);
                    }
                    else
                    {
                        this._addBuddyEnable.Add(true);
                        this.EnableAddBuddy.Add(base.CurrentUser.ContactList.FindOrCreateStranger(((ContactInfo)sender).Owner.Uri.MobileNo));
                    }
                }
                else
                {
                    this._addBuddyEnable.Add(true);
                    Stranger stranger = base.CurrentUser.ContactList.FindOrCreateStranger(((ContactInfo)sender).Owner.Uri.MobileNo);
                    this.EnableAddBuddy.Add(stranger);
                }
                // allFalseInList is true only after every queried contact has replied, so the
                // button is disabled only when no reply at all allows adding.
                if (this.reCheckAddBuddy && this.allFalseInList(this._addBuddyEnable))
                {
                    this.tsAddBuddy.Enabled = false;
                }
                // Any provision state other than unknown (-1) is taken to mean the number already uses
                // the service, so no invitation is offered for it.
                bool hasProvision = ((ContactInfo)sender).Owner.PersonalInfo.Provision != -1;
                if (hasProvision)
                {
                    this._subZenmevioEnable.Add(false);
                }
                else
                {
                    this._subZenmevioEnable.Add(true);
                    Stranger stranger = base.CurrentUser.ContactList.FindOrCreateStranger(((ContactInfo)sender).Owner.Uri.MobileNo);
                    this.EnableSubscribeZenmevio.Add(stranger);
                }
                if (this.reCheckSubZenmevio && this.allFalseInList(this._subZenmevioEnable))
                {
                    this.tsInviteSubscribeFetion.Enabled = false;
                }
                // The two flag lists grow together, so one count is enough to tell that every
                // queried contact has replied.
                if (this._addBuddyEnable.Count == this.QueryContact.Count)
                {
                    this.InitTooltipInfo();
                }
            }
        }

        /// <summary>
        /// Returns true only when the list has exactly one entry per queried contact and every
        /// entry is false. A partly filled list returns false, even when all its entries are false.
        /// </summary>
        private bool allFalseInList(List<bool> list)
        {
            if (list.Count == this.QueryContact.Count)
            {
                foreach (bool entry in list)
                {
                    if (entry)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// A sendee counts as covered when its number is the current user's own number or belongs
        /// to a buddy. A null sendee dictionary returns true.
        /// </summary>
        private bool AllSendeesHaveSubscribedZenmevio()
        {
            if (this._sendees != null)
            {
                string mobileNo = string.Empty;
                foreach (Contact contact in this._sendees.Keys)
                {
                    mobileNo = this._sendees[contact];
                    // Returns on the first number that is neither the user's own nor a buddy.
                    if ((mobileNo != base.CurrentUser.MobileNo) && (base.CurrentUser.ContactList.FindBuddyByMobileNo(mobileNo) == null))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Created on first use; collects strangers that may be invited, filled by
        /// PersonalInfo_PropertiesChanged.
        /// </summary>
        private List<Contact> EnableSubscribeZenmevio
        {
            get
            {
                if (this._enableSubscribeZenmevio == null)
                {
                    this._enableSubscribeZenmevio = new List<Contact>();
                }
                return this._enableSubscribeZenmevio;
            }
        }

        /// <summary>
        /// Created on first use; collects strangers that may be added as buddies, filled by
        /// PersonalInfo_PropertiesChanged.
        /// </summary>
        private List<Contact> EnableAddBuddy
        {
            get
            {
                if (this._enableAddBuddy == null)
                {
                    this._enableAddBuddy = new List<Contact>();
                }
                return this._enableAddBuddy;
            }
        }

        /// <summary>
        /// Like AllSendeesHaveSubscribedZenmevio, but a number is also covered when it belongs to a
        /// mobile buddy.
        /// </summary>
        private bool AllSendeesAreMyBuddy()
        {
            if (this._sendees != null)
            {
                string mobileNo = string.Empty;
                foreach (Contact contact in this._sendees.Keys)
                {
                    mobileNo = this._sendees[contact];
                    if (((mobileNo != base.CurrentUser.MobileNo) && (base.CurrentUser.ContactList.FindBuddyByMobileNo(mobileNo) == null)) && (base.CurrentUser.ContactList.FindMobileBuddyByMobileNo(mobileNo) == null))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true only when every sendee number is found in the address book. A null or empty
        /// dictionary also returns true.
        /// </summary>
        private bool AddSendessAreAddressContact()
        {
            if (this._sendees != null)
            {
                foreach (Contact contact in this._sendees.Keys)
                {
                    AddressBookContact addressContact = base.CurrentUser.AddressBookList.FindContactByMobileNo(this._sendees[contact]);
                    if (addressContact == null)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private void InitSysConfigFields()
        {
        }

        /// <summary>
        /// Returns the live dictionary. It is null until tsAddSendees_Click first creates it.
        /// </summary>
        public Dictionary<Contact, string> Sendees
        {
            get
            {
                return this._sendees;
            }
        }

        /// <summary>
        /// Builds the owner portrait and score picture as windowless controls drawn inside
        /// pnlImageOwner, then loads the score.
        /// </summary>
        private void InitPicOwner()
        {
            ControlHelper.SetDoubleBuffered(this.pnlImageOwner);
            WndlessControlCollection wndlessControlCollection = new WndlessControlCollection(this.pnlImageOwner);
            this.picOwner = new WndlessPortrait();
            this.picOwner.Portrait = this.CurrentUser.PersonalInfo.Portrait;
            // The mouse-move and mouse-leave handlers draw and erase a hint icon on the portrait.
            this.picOwner.PortraitMouseMove += new EventHandler(this.picOwner_PortraitMouseMove);
            this.picOwner.PortraitMouseLeave += new EventHandler(this.picOwner_PortraitMouseLeave);
            if (VipHelper.IsUIVip(this.CurrentUser))
            {
                this.picOwner.VIPIcon = ZenmevioIcons.VipIcon;
            }
            else
            {
                this.picOwner.VIPIcon = null;
            }
            this.picOwner.Location = new Point(0, 0);
            this.picOwner.PortraitSize = 120;
            this.picOwner.Padding = new Padding(4, 4, 4, 20);
            this.picOwner.ToolTipText = this.CurrentUser.Nickname;
            this.picOwner.BackgroundImage = (Bitmap) ZenmevioResources.GetImage("Images.PortraitBackgroundOwner.png");
            this.picOwner.PortraitClicked += new EventHandler(this.picCurrentUser_Click);
            this.picOwner.PortraitCursor = Cursors.Hand;
            this._scoreBox = new WndlessScorePictureBox();
            this._scoreBox.Location = new Point(4, 0x80);
            this._scoreBox.ToolTipText = string.Empty;
            // The score box is added before the portrait in the same collection.
            wndlessControlCollection.Add(this._scoreBox);
            wndlessControlCollection.Add(this.picOwner);
            this.InitOwnerScore();
        }

        /// <summary>
        /// Any failure while reading the score is logged and swallowed, so setting up the portrait
        /// does not stop there.
        /// </summary>
        private void InitOwnerScore()
        {
            try
            {
                this._scoreBox.ScoreLevel = this.CurrentUser.ScoreInfo.ScoreLevel;
                this._scoreBox.ToolTipText = string.Empty;
            }
            catch (Exception exception)
            {
                ClientLogger.WriteException(exception);
            }
        }

        /// <summary>
        /// Creates two editor managers. The read-only history editor is bound to the current user;
        /// the input editor is given null. They share one emoticon repository and one custom
        /// emotion manager. Any failure goes to HandleException, which leaves the remaining setup
        /// undone.
        /// </summary>
        private void InitChatControl()
        {
            try
            {
                this._historyChatManager = new ChatEditCtrlManager(this.rtfHistory, true, base.CurrentUser);
                this._historyChatManager.ReadOnly = true;
                this._historyChatManager.LinkClick += new ChatEditClickEventHandler(this.historyChat_LinkClick);
                this._historyChatManager.LinkButtonClick += new ChatEditClickEventHandler(this.historyChatManager_LinkButtonClick);
                this._historyChatManager.BeforeContextMenuShow += new BeforeContextMenuShowHandler(this._historyChatManager_BeforeContextMenuShow);
                this._inputChatManager = new ChatEditCtrlManager(this.rtfInput, false, null);
                this._inputChatManager.LinkClick += new ChatEditClickEventHandler(this._inputChatManager_LinkClick);
                this._inputChatManager.AllowDrop = true;
                this._inputChatManager.BeforeContextMenuShow += new BeforeContextMenuShowHandler(this._inputChatManager_BeforeContextMenuShow);
                this._inputChatManager.KeyDown += new KeyEventHandler(this._inputChatManager_KeyDown);
                this._historyChatManager.DefaultTextFont = base.UserConversationSetting.DefaultFont;
                this._historyChatManager.SelectionFont = base.SysConversationSetting.HistoryFont;
                this._historyChatManager.ForeColor = SystemColors.ControlText;
                this._historyChatManager.ContextMenuStrip = this.menuHistoryChat;
                this._inputChatManager.ContextMenuStrip = this.menuInputChat;
                this._inputChatManager.DefaultTextFont = base.UserConversationSetting.DefaultFont;
                // MaxLength and messageMaxLength start equal. messageMaxLength stays the ceiling
                // that ModifyUserSign subtracts the signature from.
                this.rtfInput.MaxLength = base.SysSmsSetting.MaxMsgLenSmsOnline;
                this.messageMaxLength = base.SysSmsSetting.MaxMsgLenSmsOnline;
                // The timer drives GlobalTimer_Tick, which refreshes images in both editors.
                GlobalTimer.Register(new EventHandler(this.GlobalTimer_Tick), this, 1);
                base.Activated += new EventHandler(this.This_ActivatedOrShown);
                base.Shown += new EventHandler(this.This_ActivatedOrShown);
                this._inputChatManager.ConvertString = new DelegateConvert(BaseConversationWindow.EncodeString);
                this._historyChatManager.ConvertString = new DelegateConvert(BaseConversationWindow.EncodeString);
                this._emoticonRepository = new EmoticonRepository(base.UserCustomEmotionManager);
                this._historyChatManager.OuterCachedEmoticons = this._emoticonRepository;
                this._inputChatManager.OuterCachedEmoticons = this._emoticonRepository;
                this._historyChatManager.SetCustomEmotionManager(base.UserCustomEmotionManager);
                this._inputChatManager.SetCustomEmotionManager(base.UserCustomEmotionManager);
                this._historyChatManager.AutoParseCustomEmotion = false;
                this._inputChatManager.AutoParseCustomEmotion = false;
                // On every edit, the send button is disabled while the input is empty, and the
                // count label is rebuilt.
                this.rtfInput.TextChanged += new EventHandler((senders, args) =>
                  {
                      this.btnSend.Disabled = this.rtfInput.TextLength == 0;
                      this.InitSMSInputInfo();
                  });

                this._historyChatManager.SympolSize = SystemEmoticons.EmoticonSize;
                this._inputChatManager.SympolSize = SystemEmoticons.EmoticonSize;
                this._historyChatManager.ConvertSymbol = false;
                this._inputChatManager.ConvertSymbol = false;
            }
            catch (Exception exception)
            {
                this.HandleException(exception);
            }
        }

        /// <summary>
        /// Returns how many messages the text needs. Empty text gives 0. Text up to 159 single-byte
        /// characters, or up to 70 other characters, gives 1. Longer text uses integer ceiling
        /// division, whose divisors depend on the long-SMS setting.
        /// </summary>
        private int GetMessageCount(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                return 0;
            }
            int length = msg.Length;
            if (base.CurrentUser.Configuration.UserSetting.LongSmsSetting == LongSMSSetting.SMS157)
            {
                if (this.IsAsciiString(msg))
                {
                    if (length > 0x9f)
                    {
                        // (length + 153) / 154 rounds length / 154 up. For example, 200 characters
                        // give 353 / 154 = 2.
                        return ((length + 0x99) / 0x9a);
                    }
                    return 1;
                }
                if (length > 70)
                {
                    // (length + 66) / 67 rounds up. For example, 100 characters give 166 / 67 = 2.
                    return ((length + 0x42) / 0x43);
                }
                return 1;
            }
            if (this.IsAsciiString(msg))
            {
                if (length > 0x9f)
                {
                    // (length + 152) / 153 rounds up. For example, 200 characters give 352 / 153 =
                    // 2.
                    return ((length + 0x98) / 0x99);
                }
                return 1;
            }
            if (length > 70)
            {
                // (length + 64) / 65 rounds up. For example, 100 characters give 164 / 65 = 2.
                return ((length + 0x40) / 0x41);
            }
            return 1;
        }

        private bool IsAsciiString(string str)
        {
            // True when each character takes exactly one byte in Encoding.Default. A single
            // multi-byte character makes the byte count larger and returns false.
            return (str.Length == Encoding.Default.GetByteCount(str));
        }

        private void InitSMSInputInfo()
        {
            try
            {
                // With a signature, the count covers the full "signature:text" string, and the
                // shown length adds 1 for the colon. For example, a 4-character signature with 10
                // typed characters shows 15.
                if (this.chkSign.Checked)
                {
                    string msg = this.comboBoxSign.Text + ":" + this.rtfInput.Text;
                    int messageCount = this.GetMessageCount(msg);
                    this.lblSMSSendInfo.Text = string.Format(StringTable.Conversation.DirectSmsInputInfo, this.messageMaxLength, (this.rtfInput.TextLength + this.comboBoxSign.Text.Length) + 1, messageCount);
                }
                else
                {
                    int messageCount = 0;
                    // Skips the count for an empty input. GetMessageCount would also return 0 for
                    // it.
                    if (this.rtfInput.TextLength > 0)
                    {
                        messageCount = this.GetMessageCount(this.rtfInput.Text);
                    }
                    this.lblSMSSendInfo.Text = string.Format(StringTable.Conversation.DirectSmsInputInfo, this.messageMaxLength, this.rtfInput.TextLength, messageCount);
                }
            }
            catch (Exception exception)
            {
                ClientLogger.WriteException(exception);
                // On failure, the label is cleared rather than left showing stale figures.
                this.lblSMSSendInfo.Text = string.Empty;
            }
        }

        /// <summary>
        /// Links each rich text box with its custom scroll bar in both directions. Only the history
        /// bar shows the scroll-to-end arrow, and its AlreadyScroll2End is read while the splitter
        /// moves.
        /// </summary>
        private void InitRichTextBoxVScrollBar()
        {
            this.rtfHistory.VscrollBar = this.historyVScrollBar;
            this.historyVScrollBar.host = this.rtfHistory;
            this.historyVScrollBar.hook_host = true;
            this.historyVScrollBar.cover_host = true;
            this.historyVScrollBar.sensitive = true;
            this.historyVScrollBar.ShowScroll2endArrow = true;
            this.rtfInput.VscrollBar = this.inputVScrollBar;
            this.inputVScrollBar.host = this.rtfInput;
            this.inputVScrollBar.hook_host = true;
            this.inputVScrollBar.cover_host = true;
            this.inputVScrollBar.sensitive = true;
            this.inputVScrollBar.ShowScroll2endArrow = false;
        }

        private void tsAddSendees_Click(object sender, EventArgs e)
        {
            // The dictionary is created here on first use, so later handlers can enumerate it.
            if (this._sendees == null)
            {
                this._sendees = new Dictionary<Contact, string>();
            }
            // The dialog gets a copy of the current contact keys. The dictionary is replaced only
            // when the dialog returns OK.
            using (AddDirectSMSSendee box = new AddDirectSMSSendee(this._frameworkWnd, new List<Contact>(this._sendees.Keys)))
            {
                if (ControlHelper.ShowDialogCenterOnParent(box, this) == DialogResult.OK)
                {
                    this._sendees.Clear();
                    string mobileNo = null;
                    foreach (Contact contact in box.Sendees)
                    {
                        if (contact is AddressBookContact)
                        {
                            // Address-book entries use their own MobileNo. Other contacts use the
                            // number from their Uri, or the personal-info number when that is
                            // empty.
                            this._sendees.Add(contact, ((AddressBookContact) contact).MobileNo);
                        }
                        else
                        {
                            mobileNo = contact.Uri.MobileNo;
                            if (string.IsNullOrEmpty(mobileNo))
                            {
                                mobileNo = contact.PersonalInfo.MobileNo;
                            }
                            this._sendees.Add(contact, mobileNo);
                        }
                    }
                    this.initToolBarButton();
                    this.InitTooltipInfo();
                }
            }

            // Runs whether or not the dialog was confirmed, so the toolbar and portraits always
            // match the dictionary.
            this.initToolBarButton();
            this.InitSendeePortrait();
        }

        private void tsAddBuddy_Click(object sender, EventArgs e)
        {
            this.AddBuddy();
        }

        /// <summary>
        /// Only the first entry in enumeration order decides the result. It is true only when that
        /// entry's number equals mobileNo and it is an address-book contact linked to a Contact.
        /// </summary>
        private bool ExistBuddyInSeedees(string mobileNo)
        {
            foreach (Contact contact in this._sendees.Keys)
            {
                string sendeeNo = this._sendees[contact];
                if (string.IsNullOrEmpty(sendeeNo) || (mobileNo != sendeeNo))
                {
                    return false;
                }
                AddressBookContact addressContact = contact as AddressBookContact;
                if (addressContact == null)
                {
                    return false;
                }
                return (addressContact.Contact != null);
            }
            return false;
        }

        /// <summary>
        /// One sendee opens the add-buddy window for that number directly. With several, only
        /// numbers that are not empty, not the user's own and not already a buddy or mobile buddy
        /// are kept. One such number opens the window, more than one go to bulk import, and none
        /// does nothing.
        /// </summary>
        private void AddBuddy()
        {
            try
            {
                if (this._sendees != null)
                {
                    if (this._sendees.Count == 1)
                    {
                        foreach (Contact contact in this._sendees.Keys)
                        {
                            this._frameworkWnd.ContactManager.ShowAddBuddyWindow(null, this._sendees[contact], null, string.Empty, null, Zenmevio.Common.ContactType.All);
                        }
                    }
                    else
                    {
                        string key = null;
                        string mobileNo = null;
                        Dictionary<Contact, string> dictionary = new Dictionary<Contact, string>();
                        foreach (Contact contact in this._sendees.Keys)
                        {
                            key = this._sendees[contact];
                            if (((!string.IsNullOrEmpty(key) && (key != base.CurrentUser.MobileNo)) && (base.CurrentUser.ContactList.FindBuddyByMobileNo(key) == null)) && (base.CurrentUser.ContactList.FindMobileBuddyByMobileNo(key) == null))
                            {
                                dictionary.Add(contact, key);
                                mobileNo = key;
                            }
                        }
                        if ((dictionary.Count == 1) && !string.IsNullOrEmpty(mobileNo))
                        {
                            this._frameworkWnd.ContactManager.ShowAddBuddyWindow(null, mobileNo, null, string.Empty, null, Zenmevio.Common.ContactType.All);
                        }
                        else if (dictionary.Count > 1)
                        {
                            this._frameworkWnd.ImportExportManager.Import(dictionary);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                this.HandleException(exception);
            }
        }

        private void tsAddToAddressBook_Click(object sender, EventArgs e)
        {
            // Looks for a single sendee that is not already in the address book. A second such
            // sendee stops the search and leads to the multi-import form.
            string mobileNo = null;
            bool onlyOneNumber = true;
            foreach (Contact contact in this._sendees.Keys)
            {
                if (!(contact is AddressBookContact))
                {
                    if (string.IsNullOrEmpty(mobileNo))
                    {
                        mobileNo = this._sendees[contact];
                    }
                    else
                    {
                        onlyOneNumber = false;
                        break;
                    }
                }
            }
            // Zero or several non-address-book sendees both fall through to MultiImport, which
            // receives every sendee.
            if (onlyOneNumber && !string.IsNullOrEmpty(mobileNo))
            {
                AddAddressBookForm box = new AddAddressBookForm(this._frameworkWnd, mobileNo);
                ControlHelper.ShowFormCenterOnParent(box, null);
            }
            else
            {
                MultiImport import = new MultiImport(this._frameworkWnd, new List<Contact>(this.Sendees.Keys));
                ControlHelper.ShowFormCenterOnParent(import, null);
            }
            // The button is disabled only when every sendee is now found in the address book.
            if (this.AddSendessAreAddressContact())
            {
                this.tsAddToAddressBook.Enabled = false;
            }
        }

        private void tsInviteSubscribeFetion_Click(object sender, EventArgs e)
        {
            this.InviteIIC();
        }

        /// <summary>
        /// Requests identity permission for each sendee's contact. The handler unsubscribes itself
        /// after the first result. A failure is logged and also recorded in the soldetia record.
        /// </summary>
        private void OpenMolibeNo()
        {
            try
            {
                foreach (Contact contact in this._sendees.Keys)
                {
                    Contact contactByMsisdnEx = base.CurrentUser.ContactList.FindContactByMsisdnEx(this._sendees[contact], true);
                    if (contactByMsisdnEx != null)
                    {
                        // Each contact subscribes before the request starts.
                        // contact_FinalPremissionChanged removes the subscription on its first
                        // call for that contact.
                        contactByMsisdnEx.FinalPremissionChanged += new EventHandler(this.contact_FinalPremissionChanged);
                        contactByMsisdnEx.AsyncChangePermissionIdentity(true);
                    }
                }
            }
            catch (Exception exception)
            {
                this.HandleException(exception);
                // Builds a single RAA element holding the server time in yyyy-MM-dd HH:mm:ss form,
                // an empty value and two fixed texts, and passes it to the record manager.
                string soldetia_InvalidXml = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", new object[] { User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "sipc", "改变个人身份授权发生错误" });
                base.CurrentUser.SoldetiaManager.Record(soldetia_InvalidXml);
            }
        }

        private void contact_FinalPremissionChanged(object sender, EventArgs e)
        {
            Contact contact = (Contact) sender;
            // Unsubscribing first means each request from OpenMolibeNo triggers this handler at
            // most once per contact.
            contact.FinalPremissionChanged -= new EventHandler(this.contact_FinalPremissionChanged);
            // The tooltip is refreshed only for a contact of this type with an agreed relation
            // whose final identity permission is Allow.
            if ((((contact != null) && (contact.Type == ContactType.FetionUserContact)) && contact.RelationStatusIsAgree) && (contact.Permissions.PermissionPointIdentity.FinalValue == (int)Zenmevio.Common.Permission.PermissionValue.Allow))
            {
                this.InitTooltipInfo();
            }
        }

        /// <summary>
        /// Shows the invitation form again while one is still open. Otherwise one sendee is invited
        /// directly. With several, only numbers that are not empty, not the user's own and not a
        /// buddy are kept: one opens the single invite window and more than one open the
        /// multi-invite form.
        /// </summary>
        private void InviteIIC()
        {
            try
            {
                if ((this._OpenZENMEVIOServiceForm != null) && !this._OpenZENMEVIOServiceForm.IsDisposed)
                {
                    ControlHelper.ShowFormCenterOnParent(this._OpenZENMEVIOServiceForm, null);
                }
                else if ((this._sendees != null) && (this._sendees.Count == 1))
                {
                    foreach (Contact contact in this._sendees.Keys)
                    {
                        this._frameworkWnd.ContactManager.ShowInviteIICWindow(this._sendees[contact], null);
                    }
                }
                else if ((this._sendees != null) && (this._sendees.Count > 1))
                {
                    string mobileNo = string.Empty;
                    string inviteeNo = string.Empty;
                    Dictionary<Contact, string> dictionary = new Dictionary<Contact, string>();
                    foreach (Contact contact in this._sendees.Keys)
                    {
                        mobileNo = this._sendees[contact];
                        if ((!string.IsNullOrEmpty(mobileNo) && (mobileNo != base.CurrentUser.MobileNo)) && (base.CurrentUser.ContactList.FindBuddyByMobileNo(mobileNo) == null))
                        {
                            dictionary.Add(contact, mobileNo);
                            inviteeNo = mobileNo;
                        }
                    }
                    if ((dictionary.Count == 1) && !string.IsNullOrEmpty(inviteeNo))
                    {
                        this._frameworkWnd.ContactManager.ShowInviteIICWindow(inviteeNo, null);
                    }
                    else if (dictionary.Count > 1)
                    {
                        // The form is kept in a field so a later click brings it back while it is
                        // not disposed.
                        this._OpenZENMEVIOServiceForm = new OpenZENMEVIOService(this._frameworkWnd, dictionary);
                        ControlHelper.ShowFormCenterOnParent(this._OpenZENMEVIOServiceForm, null);
                    }
                }
            }
            catch (Exception exception)
            {
                this.HandleException(exception);
            }
        }

        private void tsSmsManager_Click(object sender, EventArgs e)
        {
            this._frameworkWnd.ConversationManager.ShowScheduleSmsForm(this);
        }

        private void tsHistory_Click(object sender, EventArgs e)
        {
            if (!base.UserConversationSetting.SaveMessages)
            {
                // BeginInvoke shows the confirmation after the click handler returns, not inside
                // it.
                base.BeginInvoke(new SimpleEventHandler(() =>
                   {
                       if (this.UnifiedMessageBox.ShowConfirmation(this, "您没有设置保存历史记录,现在需要去设置保存历史记录吗?") == DialogResult.Yes)
                       {
                           this._frameworkWnd.ShowOptions(this, "SsHis");
                       }
                   }));
            }
            else
            {
                this.ShowMessageHistory();
            }
        }

        private void tsAddToBlack_Click(object sender, EventArgs e)
        {
            foreach (Contact contact in this._sendees.Keys)
            {
                Contact toBlock = null;
                // Blocks the contact found by number when one exists, and otherwise the sendee
                // object itself.
                toBlock = base.CurrentUser.ContactList.FindContactByMsisdnEx(this._sendees[contact], true);
                if (toBlock == null)
                {
                    toBlock = contact;
                }
                this.BlockContact(toBlock);
            }
        }

        private void btnSend_ButtonClick(object sender, EventArgs e)
        {
            this.SendMessage();
        }

        /// <summary>
        /// Returns focus to the input, repaints the history, and scrolls back to the end only if
        /// the history was at the end before the drag. Any failure here is swallowed.
        /// </summary>
        private void scMain_SplitterMoved(object sender, SplitterEventArgs e)
        {
            try
            {
                if (this.rtfInput != null)
                {
                    this.rtfInput.Focus();
                }
                this.rtfHistory.Refresh();
                if ((this._historyChatManager != null) && this.isScroll2EndBeforeSplitterMoving)
                {
                    this._historyChatManager.ScrollToEnd();
                }
            }
            catch
            {
            }
        }

        private void scMain_SplitterMoving(object sender, SplitterCancelEventArgs e)
        {
            // Recorded during the drag so SplitterMoved can restore the scroll-to-end position
            // after the resize.
            this.isScroll2EndBeforeSplitterMoving = this.historyVScrollBar.AlreadyScroll2End;
        }

        private void picOwner_PortraitMouseLeave(object sender, EventArgs e)
        {
            // Invalidating the image rectangle lets normal painting erase the icon drawn by the
            // mouse-move handler.
            this.pnlImageOwner.Invalidate(this.picOwner.ImageRect);
        }

        private void picOwner_PortraitMouseMove(object sender, EventArgs e)
        {
            // Draws the hint icon straight onto the panel, aligned to the bottom-right corner of
            // the portrait image, outside the normal paint cycle.
            using (Graphics graphics = Graphics.FromHwnd(this.pnlImageOwner.Handle))
            {
                graphics.DrawImage(ZenmevioIcons.PortraitTip, this.picOwner.ImageRect.Right - ZenmevioIcons.PortraitTip.Width, this.picOwner.ImageRect.Bottom - ZenmevioIcons.PortraitTip.Height);
            }
        }

        private void picCurrentUser_Click(object sender, EventArgs e)
        {
            try
            {
                this._frameworkWnd.ShowOptions(this, "PsGeneral");
            }
            catch (Exception exception)
            {
                this.HandleException(exception);
            }
        }

        /// <summary>
        /// Refreshes images in both editors on each tick of the timer registered in
        /// InitChatControl.
        /// </summary>
        private void GlobalTimer_Tick(object sender, EventArgs e)
        {
            this._historyChatManager.UpdateImage();
            this._inputChatManager.UpdateImage();
        }
    }
}
