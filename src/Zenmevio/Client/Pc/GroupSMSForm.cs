/*
 * The form sends a text message to several contacts, either right away or at a chosen time. The
 * user picks contacts in an embedded InviteControl and types in txtSendContent. An immediate send
 * puts one SendSMSItem per recipient into a queue. StartSend and SendNext then dequeue them one at
 * a time on the shared op, whose success and error handlers call SendNext again until the queue is
 * empty. A scheduled send makes one request through opTriming, whose handlers report back into the
 * history box. The history box, driven by _historyChatManager, shows the echoed text, every system
 * notice, and the link that opens the failed-items form on the pending queue.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
using System.Drawing;
using Zenmevio.Client.Pc.Properties;
using Zenmevio.Utils;
using Zenmevio.Client.Pc.Controls;
using System.Collections;
using Zenmevio.Client.Pc.Utils;

namespace Zenmevio.Client.Pc
{
	/// <summary>
	/// window used to send SMS message, similar to instant message dialog
	/// </summary>
	public class GroupSMSForm : XIMDialog
	{
		/// <summary>
		/// Contact picker built in the constructor and docked into plInviteContacts. Its
		/// SelectedContacts is read at send time and read again when a scheduled send succeeds.
		/// </summary>
		InviteControl inviteControl;

		//Framework window object to communicate with framework window
		IFrameworkWindow _frameworkWin;
        /// <summary>
        /// Raised once for each SendSMS call that gets past the empty-selection check, even when
        /// every selected contact is skipped and nothing is queued.
        /// </summary>
        int _alreadySendCount = 0;
		private bool m_fIsProcessKey;
		// shared instance of chat editor manager
		ChatEditCtrlManager _historyChatManager = null;
		/// <summary>
		/// Set only by op_ZenmevioError for a Description of "486". OnFormClosing reads it to skip
		/// the close confirmation, and the shown code never sets it back to false.
		/// </summary>
		bool _sendFrequent;
        /// <summary>
        /// Created on the first click of the error link and created again only if the user has
        /// disposed it. OnFormClosed closes it.
        /// </summary>
        GroupSMSFailedForm _groupSMSFailedForm;

		/// <summary>
		/// Holds the last parsed schedule time. SendTimingSMS writes it and opTriming_Successed
		/// reads it to build the confirmation text.
		/// </summary>
		DateTime _time;
		/// <summary>
		/// Backs ForceToCloseWindow. When true, OnFormClosing lets the form close without asking.
		/// </summary>
		bool _forceToCloseWindow = false;

        /// <summary>
        /// Operation for immediate sends, created on the first SendSMS call. SendNext reuses it for
        /// every item in the queue.
        /// </summary>
        AsyncBizOperation op;
		/// <summary>
		/// Operation for scheduled sends, created on the first SendTimingSMS call and reused
		/// afterwards.
		/// </summary>
		AsyncBizOperation opTriming;
        /// <summary>
        /// queue of items waiting to be sent
        /// </summary>
        private Queue<SendSMSItem> _stackSMSItems = new Queue<SendSMSItem>();
        /// <summary>
        /// flag shows whether sending is in progress
        /// </summary>
        private bool sending = false;
        /// <summary>
        /// The item last handed to AsyncSendSMS. It keeps that value after the queue empties, and
        /// the link handler reads it to requeue the item whose send failed.
        /// </summary>
        private SendSMSItem _currentSendingItem = null;
        #region UI members
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel plInviteContacts;
        private ChatRichTextBox txtHistory;
        private XTextBox txtSendContent;
        private Panel pnlMain;
        private menu_widget menuSendType;
        private ToolStripMenuItem tsSendEnter;
        private ToolStripMenuItem tsSendCtrlEnter;
        private HtmlLabel lblInputInfo;
        private Panel panel2;
        private Panel panel1;
        private DateTimePicker pickYear;
        private CheckBox chkTimingSMS;
        private NumericUpDown pickHour;
        private Label lblDay;
        private Label lblMonth;
        private Label lblYear;
        private NumericUpDown pickMinute;
        private XButton btnTimingManager;
        private XButton btnSend;
        #endregion UI members
        /// <summary>
        /// default constructor
        /// </summary>
        /// <param name="frameworkWin"></param>
        public GroupSMSForm(IFrameworkWindow frameworkWin)
            : this(frameworkWin, null)
        {
        }
        /// <summary>
        /// The contact list is passed unchanged to InviteControl, and the one-argument constructor
        /// passes null. Setup errors inside the try are only logged. The history manager setup and
        /// getSmsData come after the catch, so they run even if that block fails.
        /// </summary>
        public GroupSMSForm(IFrameworkWindow frameworkWin, List<Contact> list)
        {
            // Must run first, because every control field used below is created inside it.
            InitializeComponent();
            _frameworkWin = frameworkWin;
            try
            {
                HemlineStyle = Pc.BizControls.HemlineStyle.Left;
                // The pickers exist by this point because InitializeComponent has already run.
                InitTimingDate();
                inviteControl = new InviteControl(frameworkWin, list);
                inviteControl.SelectType = SelectContactsType.MultiSelect;
                // The same configuration value bounds the picker, so the user cannot select more
                // contacts than a batch may hold.
                int maxNum = CurrentUser.Configuration.SystemSetting.SysSmsSetting.MaxFriendsNumBatchSms;
                inviteControl.Message = string.Format(StringTable.Conversation.MsgSelectSmsContacts, maxNum);
                inviteControl.AutoResizeMessageLabel = true;
                // The selection limit and the hint text both come from the same server-side
                // setting.
                inviteControl.MaxSelectedCount = maxNum;
                // These flags decide which kinds of entries the picker lists. ShowSelf lets the
                // user pick their own entry, which SendSMS then accepts even without EnableSMS.
                inviteControl.OnlyShowOnline = false;
                inviteControl.ShowSMSOnline = true;
                inviteControl.ShowGroup = true;
                inviteControl.ShowSelf = true;
                inviteControl.ShowMobileBuddy = true;
                inviteControl.ShowSMSOffline = false;
                inviteControl.ShowLiteUser = false;
                inviteControl.Dock = DockStyle.Fill;
                this.plInviteContacts.Controls.Add(inviteControl);
                // Moving the splitter, showing the form and activating it all put focus back in
                // the message box, so typing goes there.
                inviteControl.SplitterMoved += (a, c) =>
                {
                    txtSendContent.Focus();
                };
                this.Shown += (a, c) =>
                {
                    txtSendContent.Focus();
                };
                this.Activated += (a, c) =>
                {
                    txtSendContent.Focus();
                };
                // At first the label shows the full limit. txtSendContent_TextChanged later
                // replaces it with the remaining count.
                lblInputInfo.Text = string.Format(StringTable.Conversation.MsgSMSInputInfo, MaxInputLength.ToString());
                ShowIcon = true;
                // Detached in OnFormClosed. When the connection is lost the handler forces the
                // form to close.
                CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }

            //instantiate chat editor manager
            _historyChatManager = new ChatEditCtrlManager(txtHistory, true);
            // Handles the "frequent" link that op_ZenmevioError writes into the history.
            _historyChatManager.LinkButtonClick += new ChatEditClickEventHandler(_historyChatManager_LinkButtonClick);
            // These fonts apply to text added through the manager. The echoed message text passes
            // its own 9.5-point font instead.
            _historyChatManager.DefaultTextFont = new Font("宋体", 10.5f, FontStyle.Regular);
            _historyChatManager.SelectionFont = new Font("宋体", 10.5f, FontStyle.Regular);
            _historyChatManager.ForeColor = SystemColors.ControlText;
            // When the button resizes, panel2 is moved so it keeps the same gap below the button.
            btnTimingManager.SizeChanged += new EventHandler(btnTimingManager_SizeChanged);
            getSmsData();
        }

        /// <summary>
        /// The local op hides the field of the same name, so these replies never reach
        /// op_Successed. The batch request starts only after the list request succeeds.
        /// </summary>
        private void getSmsData()
        {
            AsyncBizOperation op = new AsyncBizOperation();
            CurrentUser.ScheduleSmsMgr.AsyncGetScheduleSmsList(CurrentUser.ScheduleSmsMgr.ScheduleSmsList.Version, null, op);
            op.Successed += new EventHandler((a, c) =>
            {
                AsyncBizOperation opTriming = new AsyncBizOperation();
                CurrentUser.ScheduleSmsMgr.AsyncGetScheduleSmsBatch(opTriming);
            });
        }

        /// <summary>
        /// Any exception is swallowed. The pickers then keep their designer defaults: hour 12 and
        /// minute 0.
        /// </summary>
        private void InitTimingDate()
        {
            try
            {
                // The default is half an hour past server time. Setting pickMinute fires its
                // rounding handler, e.g. 11:58 gives minute 60, which becomes hour 12, minute 0.
                DateTime now = User.ServerTime.AddMinutes(30);
                // The picker holds a full DateTime, but SendTimingSMS uses only its date part.
                pickYear.Value = now;
                // The hour is set before the minute, because the minute handler may add one to the
                // hour. The reverse order would let this line overwrite that increment.
                pickHour.Value = now.Hour;
                pickMinute.Value = now.Minute;
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Current user
        /// </summary>
        public User CurrentUser
        {
            // Read through the framework window on every access, so it always reflects the account
            // manager's current user.
            get { return _frameworkWin.AccountManager.CurrentUser; }
        }

        /// <summary>
        /// The max count of chars input
        /// </summary>
        public int MaxInputLength
        {
            // Read from configuration on every access. It sets the textbox MaxLength and the label
            // count, and btnAddMyMobileNo_Click checks against it.
            get { return CurrentUser.Configuration.SystemSetting.SysSmsSetting.MaxMsgLenSmsOnline; }
        }

        /// <summary>
        /// Record the times that user have talked to others by SMS
        /// </summary>
        public int AlreadySendCount
        {
            get { return _alreadySendCount; }
        }

        /// <summary>
        /// Callers outside the form can also set this before calling Close to skip the
        /// confirmation.
        /// </summary>
        public bool ForceToCloseWindow
        {
            get { return _forceToCloseWindow; }
            set { _forceToCloseWindow = value; }
        }

        /// <summary>
        /// 当按钮位置变化后，自动调整下面panel的位置。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTimingManager_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Moves panel2 so it sits below the button, with the same gap as between panel1
                // and the button, and keeps panel2's bottom edge fixed. With the designer values:
                // gap 363 - 360 = 3, newTop 384 + 3 = 387, height 473 - 387 = 86.
                int blank = btnTimingManager.Top - panel1.Bottom;
                int newTop = btnTimingManager.Bottom + blank;
                int newHeight = panel2.Bottom - newTop;
                // Only Y and Height are applied, so the zero x and width passed here are ignored.
                panel2.SetBounds(0, newTop, 0, newHeight, BoundsSpecified.Y | BoundsSpecified.Height);
            }
            catch
            { }
        }

        void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            // Sets ForceToCloseWindow so OnFormClosing closes without asking for confirmation.
            if (e.NewStatus == UserAccountStatus.ConnectionLost || e.NewStatus == UserAccountStatus.SignInFailed)
            {
                this.ForceToCloseWindow = true;
                this.Close();  
            }
        }

        /// <summary>
        /// Only an OLE link click whose command is "frequent" acts. That command string must match
        /// the one passed to AppendLink in op_ZenmevioError.
        /// </summary>
        private int _historyChatManager_LinkButtonClick(object sender, ChatEditClickEventArgs e)
        {
            try
            {
                if (e.EventType == ChatEditEventType.OleLinkClicked &&
                    e.Command == "frequent")
                {
                    if (_groupSMSFailedForm == null ||
                        _groupSMSFailedForm.IsDisposed)
                    {
                        // The item that got the "486" reply was already dequeued. Putting it back
                        // at the end hands it to the failed-items form after the ones never tried.
                        // This only happens when a new failed form is created, so a reopened form
                        // gets no duplicate.
                        if (_currentSendingItem != null)
                        {
                            _stackSMSItems.Enqueue(_currentSendingItem);
                        }
                        _groupSMSFailedForm = new GroupSMSFailedForm(_stackSMSItems);
                    }

                    // The failed-items form opens at this form's position and is restored if
                    // minimized. It is shown modeless and brought to the front, and an existing
                    // instance is reused.
                    _groupSMSFailedForm.Location = this.Location;
                    _groupSMSFailedForm.WindowState = FormWindowState.Normal;
                    _groupSMSFailedForm.Show();
                    _groupSMSFailedForm.Activate();

                }
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
            // The value 1 is returned whatever command was clicked.
            return 1;
        }

        /// <summary>
        /// Calls base first. Any exception after that is swallowed without logging.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                // Enforces the length limit on typed input, while the label shows how much is
                // left.
                txtSendContent.MaxLength = MaxInputLength;
                Localize();
                FormatSendInfo();
                // The designer checks tsSendEnter by default, so the menu only needs changing when
                // the saved setting is false.
                if (!CurrentUser.Configuration.UserSetting.ConversationSetting.SendMessageByEnterKey.Value)
                {
                    tsSendCtrlEnter.Checked = true;
                    tsSendEnter.Checked = false;
                }
                inviteControl.SearchTextboxAtTop = true;
                // Keeps the contact search area aligned with the history panel.
                inviteControl.SplitterDistance = panel1.Height + 2;
            }
            catch
            {}
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The confirmation only appears while items are still queued. It is skipped on a
            // forced close and after a "486" error, since sending has stopped at that point.
            if (!ForceToCloseWindow && 
                (_stackSMSItems.Count > 0 && !_sendFrequent))
            {
                  // Any answer other than Yes cancels the close and leaves the form open.
                  if (_frameworkWin.UnifiedMessageBox.ShowConfirmation(this, "如果您现在关闭窗口，将无法看到短信发送的结果，\r\n\r\n是否现在就关闭窗口？") != DialogResult.Yes)
                {
                    e.Cancel = true;
                    return;
                }
            }
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The opTriming handlers stay attached and rely on their IsDisposed checks once the
            // form is gone.
            _historyChatManager = null;

            // Removing a new delegate instance works because delegates compare equal by target and
            // method.
            CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);

            // Closes the failed-items form, which was given this form's queue.
            if (_groupSMSFailedForm != null)
            {
                _groupSMSFailedForm.Close();
            }

            // op stays null if the user never sent an immediate message, hence the check.
            if (op != null)
            {
                op.Successed -= new EventHandler(op_Successed);
                op.ZenmevioError -= new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
            }
            base.OnFormClosed(e);
            // The Enter or Ctrl+Enter choice is saved on close. OnLoad reads it back only to
            // switch to Ctrl+Enter.
            ConversationSetting conversationSetting = CurrentUser.Configuration.UserSetting.ConversationSetting;
            // Saves whichever send-key option is checked when the form closes.
            conversationSetting.SendMessageByEnterKey.Value = tsSendEnter.Checked;
        }

        private void Localize()
        {
            btnSend.Text = StringTable.Conversation.BtnSend;
        }

        /// <summary>
        /// Format the send info
        /// </summary>
        private void FormatSendInfo()
        {
        }


        private void btnSend_Click(object sender, EventArgs e)
        {
            Send();
        }

        /// <summary>
        /// Send the string
        /// </summary>
        private void Send()
        {
            // Exceptions from either send path are logged and also recorded through
            // SoldetiaManager.
            try
            {
                //empty send
                if (txtSendContent.Text == string.Empty)
                {
                    return;
                }
                // The checkbox chooses the path. Both paths read the same text box and the same
                // contact selection.
                if (chkTimingSMS.Checked)
                {
                    SendTimingSMS();
                }
                else
                {
                    SendSMS();
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);

                //记录日志
                string uriData = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "sipc", "发送短信时出现错误");
                // The record carries the server time formatted as yyyy-MM-dd HH:mm:ss, along with
                // fixed values.
                CurrentUser.SoldetiaManager.Record(uriData);
            }
        }

        /// <summary>
        /// Schedules one request that covers every selected contact. Unlike SendSMS, it does not
        /// filter out contacts without EnableSMS.
        /// </summary>
        private void SendTimingSMS()
        {
            List<Contact> lstContact = inviteControl.SelectedContacts;
            if (lstContact.Count == 0)
            {
                // BeginInvoke posts the message box to the UI message loop, so it appears after
                // the current handler returns.
                this.BeginInvoke(new SimpleEventHandler(delegate()
                {
                    _frameworkWin.UnifiedMessageBox.ShowInfo(this, "您至少要选择一个联系人！");
                }));
                return;
            }
            // The custom format writes the date with literal dashes, so only the hour and minute
            // parts vary in form.
            string date = pickYear.Value.ToString("yyyy-MM-dd");
            string strHours = pickHour.Value.ToString();
            string strMinute = pickMinute.Value.ToString();
            // Hour and minute have no leading zero (hour 9, minute 5 gives "9:5"), and parsing
            // uses the current culture. If parsing fails, nothing is sent and no message is shown.
            if (DateTime.TryParse(string.Format("{0} {1}:{2}", date, strHours, strMinute), out _time))
            {
                // Compared against server time rather than the local clock, the same base that
                // InitTimingDate uses.
                if (_time < User.ServerTime)
                {
                    BalloonHelper.ShowInputErrorBallon(pickMinute,"您不能设置比当前更早的时间发送定时短信,请重新设定！");
                    return;
                }

                // Builds one URI array in the same order as the selection, and sends it in a
                // single request.
                Zenmevio.Common.IicUri[] iicUris = new Zenmevio.Common.IicUri[lstContact.Count];
                for (int i = 0; i < lstContact.Count; i++)
                {
                    iicUris[i] = lstContact[i].Uri;
                }
                // Created once and reused so its handlers are attached only once. Every scheduled
                // send reports through the same two handlers.
                if (opTriming == null)
                {
                    opTriming = new AsyncBizOperation();
                    opTriming.Successed += new EventHandler(opTriming_Successed);
                    opTriming.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(opTriming_ZenmevioError);
                }
                // The send time is kept in _time because the success handler formats it. A second
                // schedule sent before the first reply arrives overwrites it.
                CurrentUser.ScheduleSmsMgr.AsyncSetScheduleSms(_time, txtSendContent.Text, false, iicUris, opTriming);


                // The text is echoed and the input cleared right away, before the reply arrives,
                // whatever the outcome.
                _historyChatManager.AppendRichTextPlainString(txtSendContent.Text + "\r\n--------------------\r\n", new Font("宋体", 9.5f), Color.Black);
                _historyChatManager.ScrollToEnd();
                txtSendContent.Text = string.Empty;
            }
        }

        /// <summary>
        /// 定时短信失败
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void opTriming_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            //如果该 Form 已处理并且适合删除，则为 true ；否则为 false 。 
            if (IsDisposed)
            {
                // The reply can arrive after the form has closed, because these handlers are never
                // detached.
                return;
            }
            // If the summary is null or empty, the failure shows nothing in the history.
            if (!string.IsNullOrEmpty(e.Summary))
            {
                try
                {
                    // The summary is encoded before it goes inside the font markup, so its text is
                    // not read as markup.
                    _historyChatManager.AppentString(string.Format("<font size=9.5 color=#a31515>【系统提示】:{0}</font>",
                            StringHelper.EncodString(e.Summary)));
                    _historyChatManager.AppendCRLF();
                    this.txtSendContent.Focus();
                }
                catch (Exception exp)
                {
                    ClientLogger.WriteException(exp);
                }
            }
        }
        /// <summary>
        /// 定时短信成功
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void opTriming_Successed(object sender, EventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            try
            {
                // The names come from the selection at the time the reply arrives, not from the
                // list that was sent.
                List<Contact> lstContact = inviteControl.SelectedContacts;
                // Names are joined with a full-width comma and no trailing separator. For example,
                // three contacts A, B and C give "A，B，C".
                StringBuilder strBuilder = new StringBuilder();
                for (int i = 0; i < lstContact.Count; i++)
                {
                    string strDisplayName = lstContact[i].DisplayName;
                    // The user's own entry is shown by nickname, or by Uri.Id when the nickname is
                    // empty, instead of the contact display name.
                    if (lstContact[i].Uri.Raw == CurrentUser.Uri.Raw)
                    {
                        if (!string.IsNullOrEmpty(CurrentUser.Nickname))
                        {
                            strDisplayName = CurrentUser.Nickname;
                        }
                        else
                        {
                            strDisplayName = CurrentUser.Uri.Id;
                        }
                    }
                    strBuilder.Append(strDisplayName);
                    if (i < lstContact.Count - 1)
                    {
                        strBuilder.Append("，");
                    }
                }
                // The date parts are written as plain integers without padding. For example, 9:05
                // appears as 9 for the hour and 5 for the minute.
                _historyChatManager.AppentString(string.Format("<font size=9.5 color=95,161,1>【系统提示】:将于{0}年{1}月{2}日{3}时{4}分发送给:{5}！</font>",
                          _time.Year, _time.Month, _time.Day, _time.Hour, _time.Minute, Zenmevio.Utils.StringHelper.EncodString(strBuilder.ToString())));
                _historyChatManager.AppendCRLF();
                txtSendContent.Focus();
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }


        private void SendSMS()
        {
            try
            {
                // Same empty-selection guard as SendTimingSMS, with the message deferred through
                // BeginInvoke.
                List<Contact> lst = inviteControl.SelectedContacts;
                if (lst.Count == 0)
                {
                    this.BeginInvoke(new SimpleEventHandler(delegate()
                    {
                        _frameworkWin.UnifiedMessageBox.ShowInfo(this, "您至少要选择一个联系人！");
                    }));
                    return;
                }
    
                string message = txtSendContent.Text;
                // Created once and reused by every send, so op_Successed and op_ZenmevioError are
                // attached a single time. OnFormClosed detaches them.
                if (op == null)
                {
                    op = new AsyncBizOperation();
                    op.Successed += new EventHandler(op_Successed);
                    op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
                }
                foreach (Contact c in lst)
                {
                    // Contacts without SMS enabled are skipped, except the user's own entry.
                    if(c.Uri.Raw != CurrentUser.Uri.Raw && !c.EnableSMS)
                        continue;
                    // Every item carries the same text, captured once before the loop.
                    SendSMSItem item = new SendSMSItem(c, message);
                    _stackSMSItems.Enqueue(item);
                }
                // start sending
                if (_stackSMSItems.Count > 0 && !sending)
                {
                    StartSend();
                }
                // Counts send actions, not recipients.
                _alreadySendCount++;
                FormatSendInfo();

                _historyChatManager.AppendRichTextPlainString(txtSendContent.Text + "\r\n--------------------\r\n", new Font("宋体", 9.5f), Color.Black);
                _historyChatManager.ScrollToEnd();
                txtSendContent.Text = string.Empty;
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }

        /// <summary>
        /// Starts sending the queued items
        /// </summary>
        private void StartSend()
        {
            // The flag is set before the first send, so a SendSMS call made while waiting for a
            // reply only queues its items and does not start a second chain.
            sending = true;
            SendNext();
        }

        /// <summary>
        /// Items go out one at a time: op_Successed and op_ZenmevioError each call back here, so the
        /// queue drains one reply at a time. When it is empty the flag is cleared and a completion
        /// notice is logged, unless the form is already disposed.
        /// </summary>
        void SendNext()
        {
            if (_stackSMSItems.Count > 0)
            {
                // The dequeued item is kept so the error link can return it to the queue if this
                // send fails.
                _currentSendingItem = _stackSMSItems.Dequeue();
                // Set before every send, which marks each message as a group send.
                WelreTia.SMSManager.smsType = "group";
                // Each item goes out on the shared op. Its reply raises op_Successed or
                // op_ZenmevioError, and those continue the chain.
                WelreTia.SMSManager.AsyncSendSMS(CurrentUser, _currentSendingItem.Contact.Uri.Raw, _currentSendingItem.Content, op);
            }
            else
            {
                // The flag is cleared before the notice, so the next SendSMS call starts a new
                // chain.
                this.sending = false;
                if (!IsDisposed)
                {
                    _historyChatManager.AppentString("<font size=9.5 color=95,161,1>【系统提示】:短信发送完毕！</font>");
                    _historyChatManager.AppendCRLF();
                    txtSendContent.Focus();
                }
            }
        }


        void op_Successed(object sender, EventArgs e)
        {
            // Each success moves straight to the next queued item. The completion notice appears
            // once the queue is empty.
            SendNext();
        }

        /// <summary>
        /// Only a Description of "486" stops the chain: SendNext is not called, the queue keeps
        /// every unsent item, the sending flag stays set and input is disabled. Any other error is
        /// skipped so the remaining items still go out.
        /// </summary>
        void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            if (!IsDisposed && e.Description == "486")
            {
                _sendFrequent = true;
                // The link font is set before AppendLink so the link below uses it.
                _historyChatManager.LinkButtonFont = new Font("Microsoft Sans Serif", 9.5f,
                                    FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
                _historyChatManager.AppentString("<font size=9.5 color=#a31515>【系统提示】: " + StringHelper.EncodString(e.Summary) + "</font>");
                // Each error link gets a fresh OLE key, so links appended for different errors
                // stay distinct.
                OleKey oleKey = OleKeyManager.NewKey();
                _historyChatManager.AppendLink(oleKey, "详细内容", "frequent");
                _historyChatManager.AppendCRLF();
                txtSendContent.Enabled = false;
                txtSendContent.Enabled = false;
            }
            else
            {
                SendNext();
            }
        }

        #region UI - event process
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void txtHistory_KeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// The checks run in order: IME key, Ctrl+A, Alt+S, then the Enter mode. Setting
        /// SuppressKeyPress stops the key from also reaching the text box, so sending does not add
        /// a newline.
        /// </summary>
        private void txtSendContent_KeyDown(object sender, KeyEventArgs e)
        {
            // IME processing keys return early so that Enter while composing does not send.
            if (e.KeyCode == Keys.ProcessKey)
            {
                m_fIsProcessKey = true;
                return;
            }

            // shortcut key : Ctrl+A -> Select All
            if ((e.KeyCode == Keys.A && e.Modifiers == Keys.Control))
            {
                txtSendContent.SelectAll();
                return;
            }

            if (e.KeyCode == Keys.S && e.Modifiers == Keys.Alt)
            {
                e.SuppressKeyPress = true;
                Send();
                return;
            }

            // Send by Enter
            if ((tsSendEnter.Checked && e.KeyCode == Keys.Return && !e.Control) ||
                (tsSendCtrlEnter.Checked && e.Control && e.KeyCode == Keys.Return))
            {
                e.SuppressKeyPress = true;
                Send();
            }
        }

        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            txtSendContent.Focus();
        }

        /// <summary>
        /// Adds the user's mobile number to the end of the message, on a new line if text is
        /// already present.
        /// </summary>
        private void btnAddMyMobileNo_Click(object sender, EventArgs e)
        {
            // Reserves a fixed 11 characters for the number and 2 for the "\r\n" separator,
            // whatever the actual length of MobileNo.
            if ((txtSendContent.Text.Length + 11 + 2) > MaxInputLength)
            {
                _frameworkWin.UnifiedMessageBox.ShowInfo(this, string.Format("您一条信息最多只能输入{0}个字符！", MaxInputLength));
                return;
            }

            // The caret is moved to the end, where AppendText also adds its text.
            txtSendContent.SelectionStart = txtSendContent.Text.Length;
            // An empty MobileNo is only logged. The append below still runs.
            if (string.IsNullOrEmpty(CurrentUser.MobileNo))
            {
                ClientLogger.WriteGeneral("群发短信的时候，尝试加入手机号失败，MobileNo属性为空！");
            }
            // The line break is added only when there is text before the number, so an empty box
            // gets just the number.
            if (txtSendContent.Text != string.Empty)
                txtSendContent.AppendText("\r\n" + CurrentUser.MobileNo);
            else
            {
                txtSendContent.AppendText(CurrentUser.MobileNo);
            }
        }

        /// <summary>
        /// The two menu items act as a pair, so exactly one is checked. KeyDown reads the checked
        /// item, and OnFormClosed saves it.
        /// </summary>
        private void tsSendEnter_Click(object sender, EventArgs e)
        {
            tsSendEnter.Checked = true;
            tsSendCtrlEnter.Checked = false;
        }

        private void tsSendCtrlEnter_Click(object sender, EventArgs e)
        {
            tsSendEnter.Checked = false;
            tsSendCtrlEnter.Checked = true;
        }

        private void txtSendContent_TextChanged(object sender, EventArgs e)
        {
            // Deferred so the handler reads the text after the change has been applied. The label
            // shows the remaining count, MaxInputLength minus the current length.
            this.BeginInvoke(new SimpleEventHandler(delegate()
            {
                // Focus and the button state change only when enablement actually flips. For
                // example, typing the first character enables the button, and deleting the last
                // one disables it.
                if (btnSend.Enabled != (txtSendContent.Text != string.Empty))
                {
                    txtSendContent.Focus();
                    btnSend.Enabled = txtSendContent.Text != string.Empty;
                }
                lblInputInfo.Text = string.Format(StringTable.Conversation.MsgSMSInputInfo,
                                                                MaxInputLength - txtSendContent.Text.Length);
            }));
        }

        private void btnTimingManager_Click(object sender, EventArgs e)
        {
            try
            {
                // Passes this form to the schedule manager window.
                _frameworkWin.ConversationManager.ShowScheduleSmsForm(this);

            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }

        private void chkTimingSMS_CheckedChanged(object sender, EventArgs e)
        {
            var bShow = chkTimingSMS.Checked;
            // The date and time pickers and their three labels start hidden in the designer, and
            // all follow the checkbox together.
            pickHour.Visible = pickMinute.Visible = pickYear.Visible = bShow;
            lblDay.Visible = lblMonth.Visible = lblYear.Visible = bShow;
        }

        private void pickMinute_ValueChanged(object sender, EventArgs e)
        {
            // Rounds to the nearest multiple of 5: a remainder of 1 or 2 rounds down, 3 or 4
            // rounds up, e.g. 32 becomes 30 and 33 becomes 35. Setting the rounded value raises
            // this event again, which handles it: 58 rounds to 60, and that call makes it 0 of
            // the next hour.
            try
            {
                int value = Convert.ToInt32(pickMinute.Value);
                //if value is not multiplied by 5
                if (pickMinute.Value % 5 != 0)
                {
                    int minutesOver = Convert.ToInt32(pickMinute.Value % 5);
                    //according to the last datebit ,set to upper or lower value
                    while (value % 5 != 0)
                    {
                        if (minutesOver > 2)
                        {
                            value++;
                        }
                        else
                        {
                            value--;
                        }
                    }
                    pickMinute.Value = value;
                    return;

                }
                //if value more than 55 ,set value to 00,and add 1 of hours
                if (value > 55)
                {
                    pickMinute.Value = 0;
                    //if equals 23,return to 0
                    if (pickHour.Value == 23)
                    {
                        pickHour.Value = 0;
                    }
                    else
                    {
                        pickHour.Value++;
                    }
                }
            }
            catch (Exception)
            { }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            //输入框里的文字全删除后，再按Esc才关闭窗口
            if (e.KeyCode == Keys.Escape)
            {
                if (string.IsNullOrEmpty(txtSendContent.Text.Trim()))
                {
                    this.Close();
                }
            }
            else
            {
                base.OnKeyDown(e);
            }
        }
        #endregion UI - event process

        #region Windows XP Themes

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer's component container, which owns menuSendType, before the
            // base cleanup.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary> 
        /// 设计器支持所需的方法 - 不要使用代码编辑器 
        /// 修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupSMSForm));
            this.plInviteContacts = new System.Windows.Forms.Panel();
            this.txtHistory = new Zenmevio.Client.Pc.BizControls.ChatRichTextBox();
            this.lblInputInfo = new Zenmevio.Client.Pc.BizControls.HtmlLabel();
            this.txtSendContent = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.menuSendType = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
            this.tsSendEnter = new System.Windows.Forms.ToolStripMenuItem();
            this.tsSendCtrlEnter = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlMain = new System.Windows.Forms.Panel();
            this.btnSend = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnTimingManager = new Zenmevio.Client.Pc.Controls.XButton();
            this.pickMinute = new System.Windows.Forms.NumericUpDown();
            this.pickHour = new System.Windows.Forms.NumericUpDown();
            this.lblDay = new System.Windows.Forms.Label();
            this.lblMonth = new System.Windows.Forms.Label();
            this.lblYear = new System.Windows.Forms.Label();
            this.pickYear = new System.Windows.Forms.DateTimePicker();
            this.chkTimingSMS = new System.Windows.Forms.CheckBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.menuSendType.SuspendLayout();
            this.pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pickMinute)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pickHour)).BeginInit();
            this.panel2.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // plInviteContacts
            // 
            this.plInviteContacts.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.plInviteContacts.Location = new System.Drawing.Point(4, 10);
            this.plInviteContacts.Name = "plInviteContacts";
            this.plInviteContacts.Size = new System.Drawing.Size(243, 494);
            this.plInviteContacts.TabIndex = 0;
            // 
            // txtHistory
            // 
            this.txtHistory.BackColor = System.Drawing.Color.White;
            this.txtHistory.BorderColor = System.Drawing.Color.Empty;
            this.txtHistory.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtHistory.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtHistory.Location = new System.Drawing.Point(1, 1);
            this.txtHistory.MinimumSize = new System.Drawing.Size(4, 100);
            this.txtHistory.Name = "txtHistory";
            this.txtHistory.ReadOnly = true;
            this.txtHistory.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtHistory.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.Vertical;
            this.txtHistory.Size = new System.Drawing.Size(361, 347);
            this.txtHistory.SupportDualFont = false;
            this.txtHistory.TabIndex = 4;
            this.txtHistory.TabStop = false;
            this.txtHistory.Text = "";
            this.txtHistory.TextEx = "";
            this.txtHistory.Transparent = false;
            this.txtHistory.VscrollBar = null;
            this.txtHistory.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtHistory_KeyDown);
            // 
            // lblInputInfo
            // 
            this.lblInputInfo.ForeColor = System.Drawing.Color.MediumBlue;
            this.lblInputInfo.LinkColor = System.Drawing.Color.Blue;
            this.lblInputInfo.Location = new System.Drawing.Point(472, 366);
            this.lblInputInfo.Name = "lblInputInfo";
            this.lblInputInfo.ShowBackgroundImage = false;
            this.lblInputInfo.Size = new System.Drawing.Size(139, 18);
            this.lblInputInfo.TabIndex = 8;
            this.lblInputInfo.Text = "123";
            // 
            // txtSendContent
            // 
            this.txtSendContent.BackColor = System.Drawing.Color.White;
            this.txtSendContent.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtSendContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtSendContent.EmptyTextTip = "";
            this.txtSendContent.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.txtSendContent.Location = new System.Drawing.Point(1, 1);
            this.txtSendContent.MinimumSize = new System.Drawing.Size(2, 40);
            this.txtSendContent.Multiline = true;
            this.txtSendContent.Name = "txtSendContent";
            this.txtSendContent.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.txtSendContent.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtSendContent.Size = new System.Drawing.Size(361, 84);
            this.txtSendContent.TabIndex = 8;
            this.txtSendContent.TipText = null;
            this.txtSendContent.TextChanged += new System.EventHandler(this.txtSendContent_TextChanged);
            this.txtSendContent.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtSendContent_KeyDown);
            // 
            // menuSendType
            // 
            this.menuSendType.drop_to_down = true;
            this.menuSendType.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsSendEnter,
            this.tsSendCtrlEnter});
            this.menuSendType.Name = "contextMenuSendMessage";
            this.menuSendType.OwnerObject = null;
            this.menuSendType.Size = new System.Drawing.Size(216, 48);
            this.menuSendType.UseMnemonic = true;
            // 
            // tsSendEnter
            // 
            this.tsSendEnter.Checked = true;
            this.tsSendEnter.CheckState = System.Windows.Forms.CheckState.Checked;
            this.tsSendEnter.Name = "tsSendEnter";
            this.tsSendEnter.Size = new System.Drawing.Size(215, 22);
            this.tsSendEnter.Text = "按 Enter 键发送消息";
            this.tsSendEnter.Click += new System.EventHandler(this.tsSendEnter_Click);
            // 
            // tsSendCtrlEnter
            // 
            this.tsSendCtrlEnter.Name = "tsSendCtrlEnter";
            this.tsSendCtrlEnter.Size = new System.Drawing.Size(215, 22);
            this.tsSendCtrlEnter.Text = "按 Ctrl+Enter 键发送消息";
            this.tsSendCtrlEnter.Click += new System.EventHandler(this.tsSendCtrlEnter_Click);
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.Transparent;
            this.pnlMain.Controls.Add(this.btnSend);
            this.pnlMain.Controls.Add(this.btnTimingManager);
            this.pnlMain.Controls.Add(this.pickMinute);
            this.pnlMain.Controls.Add(this.pickHour);
            this.pnlMain.Controls.Add(this.lblDay);
            this.pnlMain.Controls.Add(this.lblMonth);
            this.pnlMain.Controls.Add(this.lblYear);
            this.pnlMain.Controls.Add(this.pickYear);
            this.pnlMain.Controls.Add(this.chkTimingSMS);
            this.pnlMain.Controls.Add(this.lblInputInfo);
            this.pnlMain.Controls.Add(this.panel2);
            this.pnlMain.Controls.Add(this.panel1);
            this.pnlMain.Controls.Add(this.plInviteContacts);
            this.pnlMain.Location = new System.Drawing.Point(3, 6);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(619, 508);
            this.pnlMain.TabIndex = 6;
            // 
            // btnSend
            // 
            this.btnSend.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSend.AutoArrangementX = true;
            this.btnSend.AutoSizeToImage = false;
            this.btnSend.BackColor = System.Drawing.Color.Transparent;
            this.btnSend.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnSend.BackgroundImage")));
            this.btnSend.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("btnSend.BackgroundImageDisable")));
            this.btnSend.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("btnSend.BackgroundImageDown")));
            this.btnSend.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("btnSend.BackgroundImageHover")));
            this.btnSend.ChangeSkin = false;
            this.btnSend.Enabled = false;
            this.btnSend.Location = new System.Drawing.Point(552, 480);
            this.btnSend.Name = "btnSend";
            this.btnSend.Size = new System.Drawing.Size(58, 21);
            this.btnSend.TabIndex = 13;
            this.btnSend.Text = "发送";
            this.btnSend.UseVisualStyleBackColor = false;
            this.btnSend.Click += new System.EventHandler(this.btnSend_Click);
            // 
            // btnTimingManager
            // 
            this.btnTimingManager.AutoArrangementX = true;
            this.btnTimingManager.AutoSizeToImage = false;
            this.btnTimingManager.BackColor = System.Drawing.Color.Transparent;
            this.btnTimingManager.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnTimingManager.BackgroundImage")));
            this.btnTimingManager.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("btnTimingManager.BackgroundImageDisable")));
            this.btnTimingManager.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("btnTimingManager.BackgroundImageDown")));
            this.btnTimingManager.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("btnTimingManager.BackgroundImageHover")));
            this.btnTimingManager.ChangeSkin = false;
            this.btnTimingManager.Image = global::Zenmevio.Client.Pc.Properties.Resources.GroupSms;
            this.btnTimingManager.ImageAlign = System.Drawing.ContentAlignment.TopLeft;
            this.btnTimingManager.Location = new System.Drawing.Point(253, 363);
            this.btnTimingManager.Name = "btnTimingManager";
            this.btnTimingManager.Size = new System.Drawing.Size(124, 21);
            this.btnTimingManager.TabIndex = 7;
            this.btnTimingManager.Text = "定时短信管理器";
            this.btnTimingManager.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.btnTimingManager.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.btnTimingManager.UseVisualStyleBackColor = false;
            this.btnTimingManager.Click += new System.EventHandler(this.btnTimingManager_Click);
            // 
            // pickMinute
            // 
            this.pickMinute.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pickMinute.Increment = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.pickMinute.Location = new System.Drawing.Point(486, 481);
            this.pickMinute.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.pickMinute.Name = "pickMinute";
            this.pickMinute.ReadOnly = true;
            this.pickMinute.Size = new System.Drawing.Size(41, 20);
            this.pickMinute.TabIndex = 12;
            this.pickMinute.Visible = false;
            this.pickMinute.ValueChanged += new System.EventHandler(this.pickMinute_ValueChanged);
            // 
            // pickHour
            // 
            this.pickHour.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pickHour.Location = new System.Drawing.Point(430, 481);
            this.pickHour.Maximum = new decimal(new int[] {
            23,
            0,
            0,
            0});
            this.pickHour.Name = "pickHour";
            this.pickHour.ReadOnly = true;
            this.pickHour.Size = new System.Drawing.Size(41, 20);
            this.pickHour.TabIndex = 11;
            this.pickHour.Value = new decimal(new int[] {
            12,
            0,
            0,
            0});
            this.pickHour.Visible = false;
            // 
            // lblDay
            // 
            this.lblDay.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblDay.AutoSize = true;
            this.lblDay.Location = new System.Drawing.Point(526, 484);
            this.lblDay.Name = "lblDay";
            this.lblDay.Size = new System.Drawing.Size(19, 13);
            this.lblDay.TabIndex = 11;
            this.lblDay.Text = "分";
            this.lblDay.Visible = false;
            // 
            // lblMonth
            // 
            this.lblMonth.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblMonth.AutoSize = true;
            this.lblMonth.Location = new System.Drawing.Point(470, 484);
            this.lblMonth.Name = "lblMonth";
            this.lblMonth.Size = new System.Drawing.Size(19, 13);
            this.lblMonth.TabIndex = 11;
            this.lblMonth.Text = "时";
            this.lblMonth.Visible = false;
            // 
            // lblYear
            // 
            this.lblYear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblYear.AutoSize = true;
            this.lblYear.Location = new System.Drawing.Point(414, 484);
            this.lblYear.Name = "lblYear";
            this.lblYear.Size = new System.Drawing.Size(19, 13);
            this.lblYear.TabIndex = 11;
            this.lblYear.Text = "日";
            this.lblYear.Visible = false;
            // 
            // pickYear
            // 
            this.pickYear.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.pickYear.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.pickYear.Location = new System.Drawing.Point(332, 481);
            this.pickYear.MinDate = new System.DateTime(2007, 2, 28, 0, 0, 0, 0);
            this.pickYear.Name = "pickYear";
            this.pickYear.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.pickYear.Size = new System.Drawing.Size(83, 20);
            this.pickYear.TabIndex = 10;
            this.pickYear.Visible = false;
            // 
            // chkTimingSMS
            // 
            this.chkTimingSMS.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkTimingSMS.AutoSize = true;
            this.chkTimingSMS.Location = new System.Drawing.Point(252, 483);
            this.chkTimingSMS.Name = "chkTimingSMS";
            this.chkTimingSMS.Size = new System.Drawing.Size(74, 17);
            this.chkTimingSMS.TabIndex = 9;
            this.chkTimingSMS.Text = "定时短信";
            this.chkTimingSMS.UseVisualStyleBackColor = true;
            this.chkTimingSMS.CheckedChanged += new System.EventHandler(this.chkTimingSMS_CheckedChanged);
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(212)))), ((int)(((byte)(222)))));
            this.panel2.Controls.Add(this.txtSendContent);
            this.panel2.Location = new System.Drawing.Point(251, 387);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(1);
            this.panel2.Size = new System.Drawing.Size(363, 86);
            this.panel2.TabIndex = 5;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(202)))), ((int)(((byte)(212)))), ((int)(((byte)(222)))));
            this.panel1.Controls.Add(this.txtHistory);
            this.panel1.Location = new System.Drawing.Point(251, 11);
            this.panel1.Name = "panel1";
            this.panel1.Padding = new System.Windows.Forms.Padding(1);
            this.panel1.Size = new System.Drawing.Size(363, 349);
            this.panel1.TabIndex = 4;
            // 
            // GroupSMSForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 740;
            this.BaseWidth = 673;
            this.ClientSize = new System.Drawing.Size(667, 712);
            this.Controls.Add(this.pnlMain);
            this.DisplayLocation = new System.Drawing.Point(0, -95);
            this.DisplaySize = new System.Drawing.Size(673, 740);
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(520, 460);
            this.Name = "GroupSMSForm";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Text = "群发短信";
            this.menuSendType.ResumeLayout(false);
            this.pnlMain.ResumeLayout(false);
            this.pnlMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pickMinute)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pickHour)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion Windows 窗体设计器生成的代码

        #endregion Windows XP Themes
    }

    /// <summary>
    /// class used for Sending sms
    /// </summary>
    public class SendSMSItem
    {
        /// <summary>
        /// One queued message: the recipient and the text to send to that recipient.
        /// </summary>
        public SendSMSItem(Contact c, string content)
        {
            Contact = c;
            Content = content;
        }
        /// <summary>
        /// SendNext reads Contact.Uri.Raw as the address and Content as the text when it sends this
        /// item.
        /// </summary>
        public Contact Contact;
        public string Content;
    }
}
