/*
 * Sends direct SMS from the conversation window and keeps its history pane, context menus and
 * scroll position in step. Pressing the send key or calling SendMessage picks one of three paths:
 * scheduled, single receiver or multiple receivers. Each path disables the input controls once,
 * sets hasSent, fills _receivers and starts an AsyncBizOperation whose success or error handler
 * later re-enables the controls and clears hasSent. The success handlers rebuild the sent text
 * from the input box before clearing it, then append it to the history. The restore and maximize
 * handlers work in Begin/End pairs that share two flags recording the scrollbar state before the
 * window state changes.
 */
namespace Zenmevio.Client.Pc
{
	using System;
	using System.Windows.Forms;
	using System.Collections.Generic;
	using System.Drawing;

	using WelreTia;
	using Zenmevio.Client.Pc.BizControls;
	using Zenmevio.Client.Pc.Controls;
	using SD = System.Drawing;
	using Zenmevio.Client.Resource;
	using Zenmevio.Client.Utils;
	using Zenmevio.Client.Pc.ScheduleSmsUI;
    using Zenmevio.Common;
    
	public partial class DirectSmsForm : BaseConversationWindow
	{
		
		/// <summary>
		/// Whenever the window is activated or first shown, keyboard focus goes back to the input
		/// editor so the user can type at once.
		/// </summary>
		private void This_ActivatedOrShown(object sender, EventArgs e)
		{
			_inputChatManager.Focus();
		}

		/// <summary>
		/// Only picture clicks do anything: the clicked item's text is handed to
		/// ConversationManagerImp.ExecuteFile. The method returns 1 in every case, including after
		/// an exception has been passed to HandleException.
		/// </summary>
		private int historyChat_LinkClick(object sender, ChatEditClickEventArgs e)
		{
			try{
				if (e.EventType == ChatEditEventType.Picture) {
					ConversationManagerImp.ExecuteFile(this, e.Text);
				}
			}catch(Exception fe){
				HandleException(fe);
			}
			return 1; 
		}

		/// <summary>
		/// Link buttons in the history pane do nothing unless the current user is Online.
		/// SETHISTORY and SETDIRECTSMSREC open the options pages keyed "SsHis" and "PsExtend",
		/// MOREMESSAGE opens the message history, and any other command is ignored.
		/// </summary>
		private int historyChatManager_LinkButtonClick(object sender, ChatEditClickEventArgs e)
		{
			try{
				if (CurrentUser.Status != UserAccountStatus.Online) {
					return 1;
				}
				if (e.EventType == ChatEditEventType.LinkButton) {
					switch (e.Command) {
							case "SETHISTORY":
							_frameworkWnd.ShowOptions("SsHis");					
							break;
							case "MOREMESSAGE":
							
							ShowMessageHistory();
							break;
							case "SETDIRECTSMSREC":
							_frameworkWnd.ShowOptions("PsExtend");
							break;
								
					}
				}
			}catch(Exception fe){
				HandleException(fe);
			}
			return 1;
		}
		
		/// <summary>
		/// With exactly one sendee, the history viewer is filtered by "SMS:" plus that contact's
		/// mobile number. With more than one, the unfiltered SMS history call sits inside the loop,
		/// so it runs once for each sendee.
		/// </summary>
		private void ShowMessageHistory(){
			try{
			if (_sendees == null || _sendees.Count == 0) {
				return;
			}			
			string myUri;
			foreach (Contact c in _sendees.Keys) {
				if(_sendees.Count == 1){
					myUri = null;
					// The number is looked up in this order: an address-book contact's MobileNo,
					// otherwise the contact's Uri mobile number, then its PersonalInfo mobile
					// number if the Uri one is null or empty. If all of them are empty, no history
					// window opens.
					AddressBookContact abc = c as AddressBookContact;
					if (abc != null) {
						myUri = abc.MobileNo;
					} else {
						myUri = c.Uri.MobileNo;
						if(string.IsNullOrEmpty(myUri))
							myUri = c.PersonalInfo.MobileNo;
					}
					if (!string.IsNullOrEmpty(myUri)) {
						MessageHistoryManager.ShowMessageHistory(this, PlayerType.SMS+":"+myUri, false);
					}
				}else{
					MessageHistoryManager.ShowMessageHistory(this, PlayerType.SMS.ToString(), false);
				}
			}
			
			}catch(Exception fe){
				HandleException(fe);
			}
		}
		
		/// <summary>
		/// If the global anonymous-chat permission is already 0, the user is only told so.
		/// Otherwise, after a Yes confirmation, the proposed value becomes 0 and is committed
		/// through an operation marked as handling its own errors.
		/// </summary>
		private void blockStrangers()
		{
			if ((int)CurrentUser.GlobalPermission[Zenmevio.Common.Permission.PermissionPointName.CHAT_ROOM_ANONYMOUSE_ALLOWED].Value == 0) {
				_frameworkWnd.UnifiedMessageBox.ShowInfo(this, Zenmevio.Client.Resource.StringTable.Conversation.MsgBlockStrangersAlreadySet);
				return;
			}
			if (_frameworkWnd.UnifiedMessageBox.ShowConfirmation(this, Zenmevio.Client.Resource.StringTable.Conversation.MsgBlockStrangersConfirm) == DialogResult.Yes) {
				CurrentUser.GlobalPermission[Zenmevio.Common.Permission.PermissionPointName.CHAT_ROOM_ANONYMOUSE_ALLOWED].Value.ProposedValue = 0;
				AsyncBizOperation op = new AsyncBizOperation();
				op.IsZenmevioErrorHandled = true;
				CurrentUser.PermissionManager.CommitChanges(op);
			}
		}
				
		/// <summary>
		/// Select all needs some history text. Copy is disabled when the right-click lands on link
		/// text, even if a selection exists.
		/// </summary>
		private int _historyChatManager_BeforeContextMenuShow(object sender, ChatEditEventArgs e)
		{
			try{
				tsHistoryChatSelectAll.Enabled = rtfHistory.Text != string.Empty;
				tsHistoryChatCopy.Enabled = _historyChatManager.CanCopy && !(e.EventType == ChatEditEventType.LinkText);
			}catch(Exception fe){
				HandleException(fe);
			}
			return 1;
		}	

		private int _inputChatManager_LinkClick(object sender, ChatEditClickEventArgs e)
		{
			try{
				if (e.EventType == ChatEditEventType.Picture) {
					ConversationManagerImp.ExecuteFile(this, e.Text);
				}
			}catch(Exception fe){
				HandleException(fe);
			}
			return 1;
		}
		/// <summary>
		/// The input editor's menu is refreshed just before it opens, so the enabled states match
		/// the current focus and selection.
		/// </summary>
		private int _inputChatManager_BeforeContextMenuShow(object sender, ChatEditEventArgs e)
		{
			InitEditMenu();
			return 1;
		}		
			
		/// <summary>
		/// The same menu items serve both panes. When the input has focus they mirror the input
		/// editor's abilities, and Delete uses the CanCut condition. Otherwise only Copy and Select
		/// All can be enabled, and they reflect the history pane.
		/// </summary>
		private void InitEditMenu()
		{
			if (rtfInput.Focused) {
				tsInputChatUndo.Enabled = _inputChatManager.CanUndo;
				tsInputChatPaste.Enabled = _inputChatManager.CanPaste;
				tsInputChatCopy.Enabled = _inputChatManager.CanCopy;
				tsInputChatCut.Enabled = _inputChatManager.CanCut;
				tsInputChatDelete.Enabled = _inputChatManager.CanCut;
				tsInputChatSelectALl.Enabled = rtfInput.Text != string.Empty;
			} else {
				tsInputChatUndo.Enabled = false;
				tsInputChatPaste.Enabled = false;
				tsInputChatCopy.Enabled = _historyChatManager.CanCopy;
				tsInputChatCut.Enabled = false;
				tsInputChatDelete.Enabled = false;
				tsInputChatSelectALl.Enabled = rtfHistory.Text != string.Empty;
			}
		}				
		
		private void _inputChatManager_KeyDown(object sender,KeyEventArgs e)
		{
			// Escape closes the window only while the input is empty, so a half-typed message is
			// never discarded by accident.
			if (e.KeyCode == Keys.Escape && string.IsNullOrEmpty(_inputChatManager.Text)) {
				Close();
				return;
			}
			
			// Which key sends depends on the checked menu item: plain Enter, or Ctrl+Enter.
			// SuppressKeyPress stops the Return from also inserting a line break into the input.
			if ((tsSendEnter.Checked && e.KeyCode == Keys.Return && !e.Control) || (tsSendCtrlEnter.Checked && e.Control && e.KeyCode == Keys.Return)) {
				e.SuppressKeyPress = true;
				
				SendMessage();
			}
			
			// Ctrl+E, Ctrl+R and Ctrl+L are marked handled so the rich text input does not act on
			// these shortcuts.
			if(e.Control)
			{
				if(e.KeyCode==Keys.E||e.KeyCode==Keys.R||e.KeyCode==Keys.L)
				{
					e.Handled=true;
				}
			}
		}		
		
		/// <summary>
		/// A checked timing box takes priority over the receiver count. Exactly one sendee takes
		/// the single path. Zero or several take the multi path, which returns on its own when the
		/// set is empty.
		/// </summary>
		private void SendMessage()
		{
			if (_sendees == null) {
				return;
			}
			if(this.chkTimingSms.CheckState==CheckState.Checked){
				SendScheduledMessage();
				return;
			}
			if (_sendees.Count == 1) {
				SendSingleReceiverDirectSms();
				return;
			} else {
				SendMultiReceiverDirectSms();
				return;
			}
		}
		
		private void SendSingleReceiverDirectSms()
		{
			if (_sendees == null || _sendees.Count == 0) {
				return;
			}
			// _receivers is rebuilt on every send so the success and error handlers see the
			// contacts of this send only.
			_receivers.Clear();
			foreach (WelreTia.Contact c in _sendees.Keys) {
				_receivers.Add(c);
			}
			String msg = this.rtfInput.Text;
			if (this.rtfInput.TextLength == 0 || String.IsNullOrEmpty(this.rtfInput.Text)) {
				return;
			}
			// hasSent makes the disabling happen once until a success or error handler clears it,
			// which blocks a second send while one is pending.
			if (!hasSent) {
				rtfInput.Enabled = false;
				btnSend.Enabled = false;
				chkSign.Enabled = false;
				timeSelector.Enabled = false;
				this.chkTimingSms.Enabled=false;
				hasSent = true;
			}			

			AsyncBizOperation op = new AsyncBizOperation();
			op.Successed += new EventHandler(op_Successed);
			op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);			
			{
				string uri = null;
				if (_sendees.Count == 1) {					
					foreach (WelreTia.Contact c in _sendees.Keys) {
						// The dictionary value for the contact is turned into a tel URI string. An
						// empty result stops the send before any request is made.
						uri = IicUri.CreateTelUri(_sendees[c]).ToString();
						break;
					}
					if (string.IsNullOrEmpty(uri)) {
						return;
					}
					foreach (WelreTia.Contact c in _sendees.Keys) {
						// The signature goes to the send call as a separate argument, and as an
						// empty string when the box is unchecked. It is not prepended to the text
						// here.
						CurrentUser.ConversationManager.AsyncSendDirectSMS(uri, rtfInput.Text, (chkSign.Checked?comboBoxSign.Text:""), op, c);
					}
				}
				
			}			
		}
		
		/// <summary>
		/// The send time is validated first, so an invalid time leaves the controls and hasSent
		/// untouched.
		/// </summary>
		private void SendScheduledMessage(){
			DateTime time;
			if(!GetSendTime(out time)){
				return;
			}
			if (_sendees == null || _sendees.Count == 0) {
				return;
			}			
			if (this.rtfInput.TextLength == 0 || String.IsNullOrEmpty(this.rtfInput.Text)) {
				return;
			}
			
			if (!hasSent) {
				rtfInput.Enabled = false;
				btnSend.Enabled = false;
				chkSign.Enabled = false;
				timeSelector.Enabled = false;
				this.chkTimingSms.Enabled=false;
				hasSent = true;
			}	
			AsyncBizOperation op = new AsyncBizOperation();
			op.Successed += new EventHandler(scheduledOp_Successed);
			op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(scheduledOp_Error);
			string msg=this.rtfInput.Text;
			if (chkSign.Checked) {
				// For scheduled sends, the signature is joined to the text itself: signature "Tom"
				// and text "hi" give "Tom:hi".
				msg = comboBoxSign.Text + ":" + msg;
			}
			_receivers.Clear();
			List<IicUri> lstUri = new List<IicUri>();
			// Receivers are deduplicated by IicUri equality. If two contacts give the same number,
			// one SMS is scheduled and only the first contact is kept in _receivers.
			foreach(Contact c in _sendees.Keys)
			{
				IicUri uri=IicUri.CreateTelUri(_sendees[c]);
				if(!lstUri.Contains(uri))
				{
					lstUri.Add(uri);
					_receivers.Add(c);
				}
				
			}
			CurrentUser.ScheduleSmsMgr.AsyncSetScheduleSms(time, msg, true, lstUri.ToArray(), op);
		}

		/// <summary>
		/// Any scheduling error re-enables the controls and clears hasSent so the user can retry
		/// with the text still in place. Error code 415 shows the weak-password box instead of the
		/// summary. An empty summary shows nothing.
		/// </summary>
		void scheduledOp_Error(object sender, ZenmevioErrorEventArgs e)
		{
			e.Handled = true;
			rtfInput.Enabled = true;
			btnSend.Enabled = true;
			chkSign.Enabled = true;
			timeSelector.Enabled = true;
			this.chkTimingSms.Enabled=true;
			hasSent = false;
			
			if (e.ErrorCode == 415) 
			{ 
				WeakPswWarningMessageBox m = new WeakPswWarningMessageBox(this._frameworkWnd); 
				ControlHelper.ShowDialogCenterOnParent(m, null); 
			} 
			else if (!string.IsNullOrEmpty(e.Summary)) {
				ZenmevioMessageBox m = new ZenmevioMessageBox(this,e.Summary,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				m.Text="定时直接短信提示";
				ControlHelper.ShowDialogCenterOnParent(m,this);
			}
			
			rtfInput.Focus();		
			_inputChatManager.SelectionStart = _inputChatManager.Length;
		}

		void scheduledOp_Successed(object sender, EventArgs e)
		{
			// The message is rebuilt from the input box, which still holds the sent text, so this
			// has to happen before the box is cleared below.
			string msg = this.rtfInput.Text;
			if (chkSign.Checked) {
				msg = comboBoxSign.Text + ":" + msg;
			}
			// Both the manager's Text and the control's TextEx are cleared so the editor and its
			// wrapper agree on an empty input.
			_inputChatManager.Text = string.Empty;
			rtfInput.TextEx = string.Empty;
			this.AppendScheduleMessage(msg, false,"");
			rtfInput.Enabled = true;
			btnSend.Enabled = true;
			chkSign.Enabled = true;
			timeSelector.Enabled = true;
			this.chkTimingSms.Enabled=true;
			hasSent = false;
			// The result dialog appears only while the DirectSMSResult setting is true. On OK, the
			// dialog's choice is written back as the setting's proposed value. The add-buddy item
			// is offered only when some sendee is not yet a buddy.
			if ((bool)UserSetting.DirectSMSResult) {
				bool showAddBuddyMenuItem = !AllSendeesAreMyBuddy();
				SendDirectSMSSuccess sendDirectSMSSuccess = new SendDirectSMSSuccess(_frameworkWnd, EnableAddBuddy, showAddBuddyMenuItem);
				sendDirectSMSSuccess.AddBuddy += new EventHandler(OnAddBuddy);
				if (ControlHelper.ShowDialogCenterOnParent(sendDirectSMSSuccess, this) == DialogResult.OK) {
					UserSetting.DirectSMSResult.ProposedValue = sendDirectSMSSuccess.ShowDirectSMSInfo;
				}
				sendDirectSMSSuccess=null;
			}
			_historyChatManager.ScrollToEnd();
			_inputChatManager.Focus();
			
		}
		private void OnAddBuddy(object sender, EventArgs e)
		{
			AddBuddy();
		}
		
		/// <summary>
		/// Nothing is written once the history control is disposed. The window flashes when it is
		/// inactive or minimized so an appended line is noticed.
		/// </summary>
		public void AppendScheduleMessage(string msg, bool isAccept,string smsType)
		{
			if (rtfHistory.IsDisposed) {
				return;
			}
			
			try {
				if (!BeActivated || this.WindowState == FormWindowState.Minimized) {
					ControlHelper.FlashWindow(this);
				}
			} catch (Exception ce) {
				HandleException(ce);
			}

			Font dateFont=new Font("宋体", 10.5F);
			try {
				// All appends happen inside the Scroll2End scope on the history manager and its
				// scrollbar. If the history pane had focus, focus moves to the input first.
				using (Scroll2End scrollToEnd = new Scroll2End(_historyChatManager,historyVScrollBar)) {
					rtfHistory.HideFocusSelection(true);
					if (rtfHistory.Focused) {
						rtfInput.Focus();
					}

					// The caret is placed at the end before each append so new text lands after
					// existing history, whatever the user had selected.
					_historyChatManager.SelectionStart = _historyChatManager.Length;
					
					_historyChatManager.SelectionIdent = 0;
					string info="";
					// isAccept true writes one grey header naming every receiver, then the
					// message. smsType "DirectSMS" picks one suffix, and any other value picks the
					// other.
					if(isAccept){
						foreach(Contact c in _receivers)
						{
							if( c is AddressBookContact && !String.IsNullOrEmpty( ((AddressBookContact)c).Name ) )
							{
								info+=((AddressBookContact)c).Name+"<"+((AddressBookContact)c).MobileNo+">";
							}
							else
							{
					    		info+=_sendees[c];
				            }
						}
						info="来自 "+info;
						info+=smsType=="DirectSMS"?"的直接短信":"的飞转短信";
					    _historyChatManager.AppendRichTextPlainString(DecodString(info), dateFont, Color.FromArgb(128,128,128));
						_historyChatManager.SelectionStart = _historyChatManager.Length;
						_historyChatManager.AppendRichTextPlainString(string.Format("({0}):", DateTime.Now.ToString("yyyy-MM-dd HH:mm")), dateFont, Color.FromArgb(128,128,128));
						_historyChatManager.AppendCRLF();
						_historyChatManager.SelectionIdent = _richIdentity;
						
						_historyChatManager.InsertString(rtfHistory.TextLength,EncodeString(msg), SystemEmoticons.EmoticonSize, null);
						_historyChatManager.AppendCRLF();
					}
					else{
						// The notice time is read from timeSelector when this runs, not from the
						// value passed to the scheduling call.
						DateTime time=this.timeSelector.SelectedTime;
						foreach(Contact c in _receivers)
						{
							if( c is AddressBookContact && !String.IsNullOrEmpty( ((AddressBookContact)c).Name ) )
							{
								info+=((AddressBookContact)c).Name+"<"+((AddressBookContact)c).MobileNo+">";
							}
							else
							{
					    		info+=_sendees[c];
				            }
						    info="发送给 "+info;
						    _historyChatManager.SelectionIdent = 0;
						    _historyChatManager.AppendRichTextPlainString(info, dateFont, Color.FromArgb(128,128,128));
						    _historyChatManager.SelectionStart = _historyChatManager.Length;
						    _historyChatManager.AppendRichTextPlainString(string.Format("({0}):", DateTime.Now.ToString("yyyy-MM-dd HH:mm")), dateFont, Color.FromArgb(128,128,128));
						    _historyChatManager.AppendCRLF();
						    _historyChatManager.SelectionIdent = _richIdentity;
						
						    _historyChatManager.InsertString(rtfHistory.TextLength,EncodeString(msg), SystemEmoticons.EmoticonSize, null);
						    _historyChatManager.AppendCRLF();
						    _historyChatManager.SelectionIdent = 0;
						    _historyChatManager.AppendRichTextPlainString("--------------------\r\n", new Font("宋体", 9.5F), Color.Black);
						    // Date parts are printed without zero padding, so 09:05 appears as
						    // hour 9 and minute 5.
						    _historyChatManager.AppentString(String.Format("<font size=9.5 color=95,161,1>【系统提示】:将于{0}年{1}月{2}日{3}时{4}分发送给收信人！</font>",time.Year.ToString(),time.Month.ToString(),time.Day.ToString(),time.Hour.ToString(),time.Minute.ToString()));
						    _historyChatManager.AppendCRLF();
							info="";
						}
					}
					if (rtfHistory.Focused) {
						rtfHistory.Focus();
					}
				}
			} catch (Exception ex) {
				HandleException(ex);
			}
			
		}
		
		/// <summary>
		/// This mirrors the scheduled path: the same empty checks, the same once-only disabling and
		/// the same URI deduplication. The deduplicated URI list and the matching _receivers are
		/// passed on. The signature is a separate argument and null when unchecked.
		/// </summary>
		private void SendMultiReceiverDirectSms()
		{
			if (_sendees == null || _sendees.Count == 0) {
				return;
			}
			if (this.rtfInput.TextLength == 0 || String.IsNullOrEmpty(this.rtfInput.Text)) {
				return;
			}
			
			if (!hasSent) {
				rtfInput.Enabled = false;
				btnSend.Enabled = false;
				chkSign.Enabled = false;
				timeSelector.Enabled = false;
				this.chkTimingSms.Enabled=false;
				hasSent = true;
			}				
			AsyncBizOperation op = new AsyncBizOperation();
			op.ZenmevioError += new EventHandler<WelreTia.ZenmevioErrorEventArgs>(opMultiReceiver_ZenmevioError);
			op.Successed += new EventHandler(opMultiReceiver_Successed);
			string msg = this.rtfInput.Text;
			_receivers.Clear();
			List<IicUri> lstUri = new List<IicUri>();
			foreach(Contact c in _sendees.Keys)
			{
				IicUri uri=IicUri.CreateTelUri(_sendees[c]);
				if(!lstUri.Contains(uri))
				{
					lstUri.Add(uri);
					_receivers.Add(c);
				}
				
			}
			CurrentUser.ConversationManager.AsyncMultiReceiverDirectSMS(lstUri, msg, (chkSign.Checked?comboBoxSign.Text:null), op, _receivers);
		}
		
				
		/// <summary>
		/// Recovery is the same as for the other error handlers. Only the dialog caption marks this
		/// as a group send.
		/// </summary>
		private void opMultiReceiver_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
		{
			e.Handled = true;
			rtfInput.Enabled = true;
			btnSend.Enabled = true;
			chkSign.Enabled = true;
			timeSelector.Enabled = true;
			this.chkTimingSms.Enabled=true;
			hasSent = false;
			
			if (e.ErrorCode == 415) 
			{ 
				WeakPswWarningMessageBox m = new WeakPswWarningMessageBox(this._frameworkWnd); 
				ControlHelper.ShowDialogCenterOnParent(m, null); 
			} 
			else if (!string.IsNullOrEmpty(e.Summary)) {
				ZenmevioMessageBox m = new ZenmevioMessageBox(this,e.Summary,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				m.Text="群发直接短信提示";
				ControlHelper.ShowDialogCenterOnParent(m,this);
			}
			
			rtfInput.Focus();		
			_inputChatManager.SelectionStart = _inputChatManager.Length;
		}
		
		/// <summary>
		/// This works like the other success handlers, but the history line is written by
		/// AppendMultiReceiverMessage.
		/// </summary>
		private void opMultiReceiver_Successed(object sender, EventArgs e)
		{
			string msg = this.rtfInput.Text;
			if (chkSign.Checked) {
				msg = comboBoxSign.Text + ":" + msg;
			}
			_inputChatManager.Text = string.Empty;
			rtfInput.TextEx = string.Empty;
			this.AppendMultiReceiverMessage(msg, false,"");
			rtfInput.Enabled = true;
			btnSend.Enabled = true;
			chkSign.Enabled = true;
			timeSelector.Enabled = true;
			this.chkTimingSms.Enabled=true;
			hasSent = false;
			if ((bool)UserSetting.DirectSMSResult) {
				bool showAddBuddyMenuItem = !AllSendeesAreMyBuddy();
				SendDirectSMSSuccess sendDirectSMSSuccess = new SendDirectSMSSuccess(_frameworkWnd, EnableAddBuddy, showAddBuddyMenuItem);
				sendDirectSMSSuccess.AddBuddy += new EventHandler(OnAddBuddy);
				if (ControlHelper.ShowDialogCenterOnParent(sendDirectSMSSuccess, this) == DialogResult.OK) {
					UserSetting.DirectSMSResult.ProposedValue = sendDirectSMSSuccess.ShowDirectSMSInfo;
				}
				sendDirectSMSSuccess=null;
			}
			_historyChatManager.ScrollToEnd();
			_inputChatManager.Focus();
			
		}

		/// <summary>
		/// This is the error handler for the single-receiver send. It restores the controls and
		/// hasSent and reports 415 or the summary as the other handlers do.
		/// </summary>
		private void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
		{
			e.Handled = true;
			rtfInput.Enabled = true;
			btnSend.Enabled = true;
			chkSign.Enabled = true;
			timeSelector.Enabled = true;
			this.chkTimingSms.Enabled=true;
			hasSent = false;
			
			if (e.ErrorCode == 415) 
			{ 
				WeakPswWarningMessageBox m = new WeakPswWarningMessageBox(this._frameworkWnd); 
				ControlHelper.ShowDialogCenterOnParent(m, null); 
			} 
			else if (!string.IsNullOrEmpty(e.Summary)) {
				ZenmevioMessageBox m = new ZenmevioMessageBox(this,e.Summary,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				m.Text="直接短信发送提示";
				ControlHelper.ShowDialogCenterOnParent(m,this);
			}
			
			rtfInput.Focus();		
			_inputChatManager.SelectionStart = _inputChatManager.Length;
		}

		/// <summary>
		/// This is the success handler for the single-receiver send. The rebuilt "signature:text"
		/// string goes to AppendMessage before the result dialog appears.
		/// </summary>
		private void op_Successed(object sender, EventArgs e)
		{
			string msg = this.rtfInput.Text;
			if (chkSign.Checked) {
				msg = comboBoxSign.Text + ":" + msg;
			}
			_inputChatManager.Text = string.Empty;
			rtfInput.TextEx = string.Empty;
			this.AppendMessage(msg, false,"");
			rtfInput.Enabled = true;
			btnSend.Enabled = true;
			chkSign.Enabled = true;
			timeSelector.Enabled = true;
			this.chkTimingSms.Enabled=true;
			hasSent = false;
			if ((bool)UserSetting.DirectSMSResult) {
				bool showAddBuddyMenuItem = !AllSendeesAreMyBuddy();
				SendDirectSMSSuccess sendDirectSMSSuccess = new SendDirectSMSSuccess(_frameworkWnd, EnableAddBuddy, showAddBuddyMenuItem);
				sendDirectSMSSuccess.AddBuddy += new EventHandler(OnAddBuddy);
				if (ControlHelper.ShowDialogCenterOnParent(sendDirectSMSSuccess, this) == DialogResult.OK) {
					UserSetting.DirectSMSResult.ProposedValue = sendDirectSMSSuccess.ShowDirectSMSInfo;
				}
				sendDirectSMSSuccess=null;
			}
			_historyChatManager.ScrollToEnd();
			_inputChatManager.Focus();
			
		}

		private void tsHistoryChatCopy_Click(object sender, EventArgs e)
		{
			_historyChatManager.DoCopy();
		}
		private void tsHistoryChatSelectAll_Click(object sender, EventArgs e)
		{
			rtfHistory.SelectAll();
		}
		/// <summary>
		/// If the scrollbar was hidden before the restore, the history always jumps to the end. If
		/// it was visible, the history jumps only when it was already at the end and the bar is
		/// still visible. A user who had scrolled up keeps their position.
		/// </summary>
		private void DirectSmsForm_RestoreEnd(object sender,EventArgs e)
		{
			rtfHistory.Invalidate();
			if (isShowedVScrollBarBeforeWindowStateChanged) {
				if (isScroll2EndBeforeWindowStateChanged && historyVScrollBar.Visible) {
					this._historyChatManager.ScrollToEnd();
				}
			} else {
				this._historyChatManager.ScrollToEnd();
			}
			
		}

		/// <summary>
		/// This runs before the restore, so the flags record the scroll state of the old window
		/// size for DirectSmsForm_RestoreEnd.
		/// </summary>
		private void DirectSmsForm_RestoreBegin(object sender,EventArgs e)
		{
			isScroll2EndBeforeWindowStateChanged = historyVScrollBar.AlreadyScroll2End;
			isShowedVScrollBarBeforeWindowStateChanged = historyVScrollBar.Visible;
		}

		/// <summary>
		/// Maximizing applies the same scroll rule as restoring, using the flags set in
		/// DirectSmsForm_MaximizeBegin.
		/// </summary>
		private void DirectSmsForm_MaximizeEnd(object sender,EventArgs e)
		{
			rtfHistory.Invalidate();
			if (isShowedVScrollBarBeforeWindowStateChanged) {
				if (isScroll2EndBeforeWindowStateChanged && historyVScrollBar.Visible) {
					this._historyChatManager.ScrollToEnd();
				}
			} else {
				this._historyChatManager.ScrollToEnd();
			}
		}

		/// <summary>
		/// These flags must be captured before the resize, because a resize can change both the
		/// bar's visibility and its at-end state.
		/// </summary>
		private void DirectSmsForm_MaximizeBegin(object sender,EventArgs e)
		{
			isScroll2EndBeforeWindowStateChanged = historyVScrollBar.AlreadyScroll2End;
			isShowedVScrollBarBeforeWindowStateChanged = historyVScrollBar.Visible;
		}
	}
}
