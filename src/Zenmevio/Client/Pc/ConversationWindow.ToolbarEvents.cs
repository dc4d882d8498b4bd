/*
 * Wires the conversation window's toolbar, menus, keyboard shortcuts and some raw window messages
 * to actions that other members of the class carry out. The Init methods set control visibility,
 * create per-window state and subscribe handlers, and the EnabledChanged subscriptions keep the
 * operation menu items in step with their toolbar buttons. Screen capture is split in two:
 * CaptureScreen sets _duringCapture, pauses the conversation manager's update timer and hooks
 * Application.Idle. Application_Idle then waits idleCount idle events, runs CaptureScreenAfterIdle
 * to save and insert the image, and restores the timer and flag. Shortcuts are split between the
 * OnKeyDown override and ConversationWindow_KeyDown, and WndProc redraws the chat panes on the
 * first restore and the first paint.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Zenmevio.Client;
using WelreTia;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Common;
using System.Diagnostics;
using Zenmevio.Client.Utils.Win32;
using System.Collections.Concurrent;
using System.Linq;

namespace Zenmevio.Client.Pc
{
	/// <summary>
	/// 对话窗口
	/// </summary>
    public partial class ConversationWindow : BaseConversationWindow
    {
        /// <summary>
        /// Uses the same rule as InitSendTypePanelVisible: the send controls are hidden only when
        /// both the top and the right panel are hidden.
        /// </summary>
        private void InitControlVisible()
        {
            //普通对话窗口,则"发送"按钮与"发送消息"菜单也要隐藏
            if (!pnlTop.Visible && !pnlRight.Visible)
            {
                tsSendMessage.Visible = false;
                btnSend.Visible = false;
            }
            else
            {
                tsSendMessage.Visible = true;
                btnSend.Visible = true;
            }
        }


        /// <summary>
        /// Builds per-window state. _op is reused by the FindOrCreateContact calls in tsBlock_Click
        /// and AddToFriend, and it has IsZenmevioErrorHandled set before either can run.
        /// </summary>
        private void InitFields()
        {
            _op = new AsyncBizOperation();
            _op.IsZenmevioErrorHandled = true;
            _dicShareContent = new Dictionary<OleKey, ShareContent>();
            _dicLinkButtonShareContent = new Dictionary<OleKey, ShareContent>();
            _hasEventContacts = new List<Contact>();
            // Caches the current user's raw URI string for later comparisons.
            _myUri = CurrentUser.Uri.Raw;
        }

        private void InitCommonControls()
        {
            // The Edit menu shows the same menuInputChat items, so the tsInputChat* handlers check
            // which rich-text box has focus to decide which pane to act on.
            miEdit.DropDown = menuInputChat;

            btnSend.Disabled = true;


            btnSend.ToolTipText = StringTable.Conversation.MsgSendMessageTip;

            this.StatusBarBox = true;

            miTools.Visible = false;

            // The tooltip label can contain links and link buttons; both handlers below return 1
            // whatever happens.
            lblTooltip.LinkButtonClick += new ChatEditClickEventHandler(lblTooltip_LinkButtonClick);
            lblTooltip.LinkClick += new ChatEditClickEventHandler(lblTooltip_LinkClick);

            lblSMSSendInfo.ShowBackgroundImage = true;

            pnlTop.Paint += new PaintEventHandler(pnlTop_Paint);

            // The portrait control needs the framework window before its drop-down menu is used.
            picContact.Framwork = _frameworkWnd;
            // the portrait's menu (save or use the contact's portrait, ...), as the show's
            picContact.DropDown = menuContctOperate;
            myToolTip.Tag = CurrentUser.Nickname;
        }

        /// <summary>
        /// In a plain window the send-type icon is always hidden. Otherwise it is shown unless the
        /// user setting HiddenMsgType is true.
        /// </summary>
        private void InitSendTypePanelVisible()
        {
            if (!pnlTop.Visible && !pnlRight.Visible)
            {
                pnlSendTypeImage.Visible = false;
            }
            else
            {
                pnlSendTypeImage.Visible = !UserSetting.HiddenMsgType;
            }


        }

        /// <summary>
        /// Draws a one-pixel dotted separator two pixels above the bottom edge of pnlTop, inset two
        /// pixels at each end.
        /// </summary>
        private void pnlTop_Paint(object sender, PaintEventArgs e)
        {
            Color color = Color.FromArgb(164, 170, 220);
            using (Pen pen = new Pen(color, 1))
            {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                e.Graphics.DrawLine(pen, new Point(pnlTop.Left + 2, pnlTop.Height - 2), new Point(pnlTop.Right - 2, pnlTop.Height - 2));
            }
        }

        /// <summary>
        /// Lets a contact be dropped onto the portrait. Both drag events are forwarded unchanged to
        /// DoContactDragEnter and DoContactDragDrop.
        /// </summary>
        private void InitDragDropEvent()
        {
            picContact.AllowDrop = true;
            picContact.DragEnter += delegate(object sender, DragEventArgs e)
            {
                DoContactDragEnter(e);
            };
            picContact.DragDrop += delegate(object sender, DragEventArgs e)
            {
                DoContactDragDrop(e);
            };
        }

        private void InitEnableChangeEvent()
        {
            // Unlike the other mirrors, this one does not copy tsSendFile.Enabled. It recomputes
            // three items from the EnableSendFile, EnableCaptureScreen and EnableSendImage
            // properties.
            tsSendFile.EnabledChanged += delegate(object a, EventArgs c) { tsOperationSendFile.Enabled = EnableSendFile; tsCaptureScreenITB.Enabled = EnableCaptureScreen; tsSdPicture.Enabled = EnableSendImage; };
            tsIVR.EnabledChanged += delegate(object a, EventArgs c) { tsOperationIVR.Enabled = tsIVR.Enabled; };
            // One SMS toggle drives both the "send SMS" and "send message" operation items, so the
            // mode-switch menu entries are enabled or disabled together.
            tsSendSMS.EnabledChanged += delegate(object a, EventArgs c) { tsOperationSendSMS.Enabled = tsSendSMS.Enabled; tsOperationSendMessage.Enabled = tsSendSMS.Enabled; };
            tsInvite.EnabledChanged += delegate(object a, EventArgs c) { tsOperationInvite.Enabled = tsInvite.Enabled; };
            tsHistory.EnabledChanged += delegate(object a, EventArgs c) { tsOperationMessageHistory.Enabled = tsHistory.Enabled; };
            tsBlock.EnabledChanged += delegate(object a, EventArgs c) { tsOperationBlock.Enabled = tsBlock.Enabled; };
          
            // Every change to the input box's enabled state re-runs initInputControls, which keeps
            // the send controls and send-type icon consistent with it.
            rtfInput.EnabledChanged += rtfInput_EnabledChanged;
        }

        private void rtfInput_EnabledChanged(object sender, EventArgs e)
        {
            initInputControls();
        }

        /// <summary>
        /// Keeps the send controls and the send-type icon in line with rtfInput.Enabled. The icon
        /// comes from two inputs, SMS or any other message type and enabled or not, giving four
        /// images. For example, SMS with the input disabled shows Con_SMS_Disable on a
        /// SystemColors.Control background.
        /// </summary>
        private void initInputControls()
        {
            if (rtfInput.Enabled) //支持窗口变灰
            {
                // Focus is taken only when the window is active, so enabling input in a background
                // window does not steal focus.
                if (BeActivated)
                {
                    rtfInput.Focus();
                }
                rtfInput.Parent.BackColor = Color.Transparent;
            }
            else
            {
                rtfInput.Parent.BackColor = SystemColors.Control;
            }
            
            tsSendMessage.Enabled = rtfInput.Enabled;
            btnSend.Enabled = rtfInput.Enabled;

            if (CurrentMessageType == MessageType.Sms)
            {
                if (rtfInput.Enabled)
                {
                    picSendTypeImage.Image = Properties.Resources.Con_SMS;
                    pnlSendTypeImage.BackColor = Color.Transparent;
                }
                else
                {
                    picSendTypeImage.Image = Properties.Resources.Con_SMS_Disable;
                    pnlSendTypeImage.BackColor = SystemColors.Control;
                }
            }
            else
            {
                if (rtfInput.Enabled)
                {
                    picSendTypeImage.Image = Properties.Resources.Con_Msg;
                    pnlSendTypeImage.BackColor = Color.Transparent;
                }
                else
                {
                    picSendTypeImage.Image = Properties.Resources.Con_Msg_Disable;
                    pnlSendTypeImage.BackColor = SystemColors.Control;
                }
            }
        }




		#region Event Handlers

		private void tsInvite_Click(object sender, EventArgs e)
		{

            InviteContact();

            
		}

		/// <summary>
		/// In a one-to-one chat, SendSMS is set to the opposite of the button's current Checked
		/// state. If FindContact returns a MobileBuddy, the handler returns without change; a null
		/// result is not a MobileBuddy, so it still toggles. In a multi-person chat, the button is
		/// unchecked and SendMultiSMS handles the send.
		/// </summary>
		private void tsSendSMS_Click(object sender, EventArgs e)
		{
			try
			{
                    
                    if (!IsMultiConversation)
                    {
                        Contact ct = this.CurrentUser.ContactList.Contacts.FindContact(this.Uri);
                        if (ct is MobileBuddy)
                        {
                            return;
                        }

                        SendSMS = !tsSendSMS.Checked;
                    }
                    else
                    {
                        tsSendSMS.Checked = false;
                        SendMultiSMS();
                    }

			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

        /// <summary>
        /// Starts the game hall for the signed-in user.
        /// </summary>
        private void tsGameHall_Click(object sender, EventArgs e)
        {
            FetionGame.Instance.StartGame(CurrentUser);
        }

		private void menuSendFileDirect_Click(object sender, EventArgs e)
		{
			SendFile(false, null);
		}

        private void tsSendFile_ButtonClick(object sender, EventArgs e)
		{
            SendFile(false, null);
		}

        /// <summary>
        /// This is the only send-file handler that passes true as the first argument; the
        /// direct-send handlers pass false.
        /// </summary>
        private void menuSendFileToMobile_Click(object sender, EventArgs e)
		{
			SendFile(true, null);
		}

		private void tsIVR_Click(object sender, EventArgs e)
		{
			StartIVR();
		}

        /// <summary>
        /// If history saving is off, the confirmation is queued with BeginInvoke so it appears
        /// after this click handler returns. Answering Yes opens the options window at the "SsHis"
        /// page.
        /// </summary>
        private void tsHistory_Click(object sender, EventArgs e)
		{
            if (!UserConversationSetting.SaveMessages)
            {
                SimpleEventHandler handler = new SimpleEventHandler(delegate
                {
                    DialogResult result = UnifiedMessageBox.ShowConfirmation(this,
                     "您没有设置保存历史记录,现在需要去设置保存历史记录吗?");
                    if (result == DialogResult.Yes)
                    {
                        this._frameworkWnd.ShowOptions(this, "SsHis");
                    }
                });
                BeginInvoke(handler);
            }
            else
            {
                ShowMessageHistory();
            }
		}

		/// <summary>
		/// Toggles saving history for the current dialog, but only while HasSetEnableSaveMessage is
		/// false. It does nothing without a conversation or dialog.
		/// </summary>
		private void tsStopHistory_Click(object sender, EventArgs e)
		{
			try
			{
				if (CurrentConversation != null && CurrentConversation.CurrentDialog != null)
				{
					Dialog dialog = CurrentConversation.CurrentDialog;
                    if (!dialog.HasSetEnableSaveMessage)
                    {
                        if (dialog.EnableSaveHistory)
                        {
                            dialog.SetDisableSaveHistory();
                        }
                        else
                        {
                            dialog.SetEnableSaveHistory();
                        }
                    }
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// With a conversation, only a one-to-one chat is handled: the block menu is cleared and
		/// the first participant is blocked, and a multi-person chat does nothing. Without a
		/// conversation, the window's Uri is resolved, creating the contact through _op and loading
		/// its info if it is not yet in the list, and then blocked.
		/// </summary>
		private void tsBlock_Click(object sender, EventArgs e)
		{
			try
			{
				if (CurrentConversation != null)
				{
					if (!IsMultiConversation)
					{
						menuBlockUsers.Items.Clear();
						if (CurrentConversation.CurrentDialog != null && CurrentConversation.CurrentDialog.Participants.Count>0)
						{
							BlockContact(CurrentConversation.CurrentDialog.Participants[0].Contact);
						}
					}
				}
				else if (Uri != null)
				{
					Contact ct = CurrentUser.ContactList.FindContact(Uri);
					if (ct == null)
					{
						ct = CurrentUser.ContactList.FindOrCreateContact(Uri, _op);
						if (ct != null)
						{
							InitContactInfo(ct);
						}
					}

					if (ct != null)
					{
						BlockContact(ct);
					}
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

        private void tsCaptureScreen_ButtonClick(object sender, EventArgs e)
		{
			DoCaptureScreen();
		}

		/// <summary>
		/// The "minimize window while capturing" check item decides whether the window is hidden
		/// before the capture is scheduled.
		/// </summary>
		public void DoCaptureScreen()
		{
			if (tsCaptureScreenMinFormITB.Checked)
			{
				CaptureScreeAfterMinForm();
			}
			else
			{
				CaptureScreen();
			}
		}

        /// <summary>
        /// The caption is removed and the window minimized before CaptureScreen schedules the
        /// capture, so the window is out of the way when the idle handler runs. Restoring happens
        /// later in Application_Idle.
        /// </summary>
        private void CaptureScreeAfterMinForm()
        {
            RemoveCaption();
            WindowState = FormWindowState.Minimized;
            CaptureScreen();
        }

		/// <summary>
		/// Adds or removes GlobalTimer_Tick on the GlobalTimer, depending on bRegister.
		/// </summary>
		public void RegisterUpdateOleTimer(bool bRegister)
		{
			if (bRegister)
			{
				GlobalTimer.Register(new EventHandler(GlobalTimer_Tick), this, 1);
			}
			else
			{
				GlobalTimer.Unregister(new EventHandler(GlobalTimer_Tick));
			}
		}

		/// <summary>
		/// Only schedules the capture. _duringCapture blocks a second request until
		/// Application_Idle's finally block clears it, and the paused update timer is resumed there
		/// as well.
		/// </summary>
		private void CaptureScreen()
		{
			if (_duringCapture)
			{
				return;
			}

			_duringCapture = true;

			((ConversationManagerImp)ConversationManager).RegisterUpdateTimer(false);

			Application.Idle += new EventHandler(Application_Idle);
			
		}



		/// <summary>
		/// Skips the first idleCount idle events so that pending work, such as minimizing, can
		/// finish first. For example, with idleCount 3 and idleIndex starting at 0, calls one to
		/// three raise idleIndex to 3 and return, and the fourth call captures.
		/// </summary>
		private void Application_Idle(object sender, System.EventArgs e)
		{
			if (idleIndex < idleCount)
			{
				idleIndex++;

				return;
			}

			try
			{
				// The handler is unhooked before capturing, so later idle events do not start
				// another capture.
				Application.Idle -= new EventHandler(Application_Idle);

				CaptureScreenAfterIdle();

				if (IsDisposed)
				{
					return;
				}

				if (WindowState == FormWindowState.Minimized)
				{
                   NativeMethods.ShowWindow(this.Handle, 9); // SW_RESTORE
				}
			}
			finally
			{
				// The counter, update timer, capture flag and opacity are reset only while the
				// form is still alive. If it was disposed during the capture, none of them are
				// touched.
				if (!IsDisposed)
				{
					idleIndex = 0;

					((ConversationManagerImp)ConversationManager).RegisterUpdateTimer(true);

					_duringCapture = false;

					if (Opacity == 0)
					{
						Opacity = 1;
					}
				}
			}
		}

		/// <summary>
		/// Returns quietly when CaptureImage reports false or the window has been disposed. A
		/// captured image is put on the clipboard, and the helper's reference is cleared while a
		/// local reference is kept.
		/// </summary>
		private void CaptureScreenAfterIdle()
		{
			try
			{
				bool bResult = CaptureFormHelper.CaptureImage();

				if (!bResult || IsDisposed)
				{
					return;
				}

                Image newcaireImage = CaptureFormHelper.CapturedImage;

				Clipboard.SetImage(CaptureFormHelper.CapturedImage);
				CaptureFormHelper.CapturedImage = null;
                if (newcaireImage == null)
                {
                    return;
                }

				// The name is "pic_" plus ten digits of month, day, hour, minute and second. Two
				// captures in the same second map to one path, so the older file is deleted and
				// replaced.
				string fileName = string.Format("pic_{0}.png", DateTime.Now.ToString("MMddHHmmss"));

				//图片保存到了设置路径下
				string savePath = UserConversationSetting.DefaultShareContentSavePath;
				// Captures go into a CaptureScreen subfolder of the share-content save path, which
				// is created if it does not exist.
				string newPath = Path.Combine(savePath, "CaptureScreen");

                if (!Directory.Exists(newPath))
                {
                    Directory.CreateDirectory(newPath);
                }

				string filePath = Path.Combine(newPath, fileName);
				if (File.Exists(filePath))
				{
					File.Delete(filePath);
				}
                newcaireImage.Save(filePath, ImageFormat.Png);

				if (WindowState == FormWindowState.Minimized)
				{
                    NativeMethods.ShowWindow(this.Handle, 9); // SW_RESTORE
				}

                // If checkBeforeSendImage rejects the file, the image stays saved and on the
                // clipboard but is not inserted into the input box.
                if (!checkBeforeSendImage(filePath))
                {
                    return;
                }
				_inputChatManager.InsertDirectSendImage(newcaireImage);
			}
			catch (IOException ioex)
			{
				// File-system errors get a specific message and a log entry; any other error goes
				// to HandleException.
				UnifiedMessageBox.ShowError(this, "保存截屏文件失败。");
				ClientLogger.WriteException("保存截屏失败", ioex);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Escape closes the window only when the input text is empty or whitespace, and is
		/// otherwise swallowed. When the user is not online, every other key is swallowed. Alt+N
		/// and Alt+H are handled here and not passed on; any other key reaches the base class.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				if (string.IsNullOrEmpty(_inputChatManager.Text.Trim()))
				{
					Close();
				}
			}
            else if (CurrentUser.Status != UserAccountStatus.Online)   //离线下所有快捷键都不起作用
			{
                return;
			}
            else if (e.Alt)
            {
                if (e.KeyCode == Keys.N)
                {
                    if (EnableNudge)
                    {
                        SendNudge();
                    }
                }
                else if (e.KeyCode == Keys.H)
                {
                    if (tsHistory.Enabled)
                    {
                        ShowMessageHistory();
                    }
                }
                else
                {
                    base.OnKeyDown(e);
                }
            }
			else
			{
			    base.OnKeyDown(e);
			}

		}

		/// <summary>
		/// Alt+S sends only when the send button is enabled, and SuppressKeyPress stops the "s"
		/// from also reaching the input. F6 and F8 do nothing in a Xeno window. Click handlers are
		/// called with null arguments, which they do not read. Keys not matched are passed to the
		/// history pane's manager.
		/// </summary>
		private void ConversationWindow_KeyDown(object sender, KeyEventArgs e)
		{
            if (e.Alt && e.KeyCode == Keys.S)
			{
				if (btnSend.Enabled)
				{
					e.SuppressKeyPress = true;
					SendMessage();
				}
			}
			else if (e.KeyCode == Keys.F6)
			{
                if (IsXenoConversationWindow)
                {
                    return;
                }
				if (tsInvite.Enabled)
				{
					tsInvite_Click(null, null);
				}
			}
			else if (e.KeyCode == Keys.F7)
			{
				if (tsIVR.Enabled)
				{
                    tsIVR_Click(null, null);
				}
			}
			else if (e.KeyCode == Keys.F8)
			{
                if (IsXenoConversationWindow)
                {
                    return;
                }
				if (tsSendSMS.Enabled)
				{
					tsSendSMS_Click(null, null);
				}
			}
			else if (e.Control && e.Alt && e.KeyCode == Keys.Space)
			{
				// Ctrl+Alt+Space sets _showFileType and activates the hidden emoticons.
				_showFileType = true;
				SystemEmoticons.ActiveHiddenEmotions();
			}
			else
			{
				_historyChatManager.SendKeys(e.KeyCode, e.Modifiers);
			}
		}

		#endregion

		#region More Events

		private void tsOperationAddContact_Click(object sender, EventArgs e)
		{
			InviteContact();
		}

		/// <summary>
		/// Returns to instant-message mode, in one-to-one chats only; the SMS item below sets SMS
		/// mode unconditionally.
		/// </summary>
		private void tsOperationSendMessage_Click(object sender, EventArgs e)
		{
			if (!IsMultiConversation)
			{
				SendSMS = false;
			}
		}

		private void tsOperationSendSMS_Click(object sender, EventArgs e)
		{
			SendSMS = true;
		}

		private void tsOperationIVR_Click(object sender, EventArgs e)
		{
			StartIVR();
		}

		private void tsOperationSendFile_Click(object sender, EventArgs e)
		{
            SendFile();
		}

		/// <summary>
		/// With no conversation, the window's own Uri is shown. In a one-to-one chat, the first
		/// participant's raw URI is used. A multi-person chat shows nothing.
		/// </summary>
		private void tsOperationContactInfo_Click(object sender, EventArgs e)
		{
			try
			{
                // 没有创建会话
                if (CurrentConversation == null)
                {
                    ShowContactInfo(Uri);
                }
                else if (!IsMultiConversation)   //单聊
                {
                    ShowContactInfo(CurrentConversation.CurrentDialog.Participants[0].Contact.Uri.Raw);
                }
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		private void tsOperationBlock_Click(object sender, EventArgs e)
		{
			tsBlock_Click(sender, e);
		}

		private void tsOperationClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void miEdit_DropDownOpening(object sender, EventArgs e)
		{
			InitEditMenu();
		}
		#endregion

		private void tsHistoryChatSelectAll_Click(object sender, EventArgs e)
		{
			rtfHistory.SelectAll();
		}

		private void tsHistoryChatCopy_Click(object sender, EventArgs e)
		{
			_historyChatManager.DoCopy();
		}

		/// <summary>
		/// Sends the selected history text as an SMS to the user's own URI. Text longer than
		/// MaxMsgLenSmsOnline is refused, and the selection is saved before and restored after the
		/// warning so the user can adjust it.
		/// </summary>
		private void tsHistoryChatSendToMe_Click(object sender, EventArgs e)
		{
			try
			{
				if (_historyChatManager.SelectionLength > SysSmsSetting.MaxMsgLenSmsOnline)
				{
					int iSelectionStart = _historyChatManager.SelectionStart;
					int iSelectionLength = _historyChatManager.SelectionLength;					
					UnifiedMessageBox.ShowWarning(this, string.Format("您要发送的内容超过{0}个字符，请重新选择！", SysSmsSetting.MaxMsgLenSmsOnline));
					_historyChatManager.SelectionStart = iSelectionStart;
					_historyChatManager.SelectionLength = iSelectionLength;
				}
				else
				{
					AsyncBizOperation op = new AsyncBizOperation();
					SMSManager.AsyncSendSMS(CurrentUser, CurrentUser.Uri.Raw, _historyChatManager.GetText(_historyChatManager.SelectionStart, _historyChatManager.SelectionLength), op);
					// The outcome is reported in the history pane by smsOp_Successed or
					// smsOp_ZenmevioError.
					op.Successed += new EventHandler(smsOp_Successed);
					op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(smsOp_ZenmevioError);
				}
			}
			catch (Exception ex)
			{
				ClientLogger.WriteException(ex);
			}
		}

		private void smsOp_Successed(object sender, EventArgs e)
		{
			try
			{
				string text = "<font size=9.5 color=95,161,1>【系统提示】:短信发送完毕！</font>";
				_historyChatManager.AppentString(text , false, false);
				_historyChatManager.AppendCRLF();
			}
			catch (Exception ex)
			{
				ClientLogger.WriteException(ex);
			}
		}

		private void smsOp_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
		{
			try
			{
				// The error summary is passed through StringHelper.EncodString before it goes into
				// the markup string, while the success message is a fixed literal.
				_historyChatManager.AppentString("<font size=9.5 color=#a31515>【系统提示】: " + StringHelper.EncodString(e.Summary) + "</font>", false, false);
				_historyChatManager.AppendCRLF();
			}
			catch (Exception ex)
			{
				ClientLogger.WriteException(ex);
			}
		}

		private void tsInputChatCancel_Click(object sender, EventArgs e)
		{
			if (rtfInput.Focused)
			{
				_inputChatManager.DoUndo();
			}
		}

		/// <summary>
		/// Copy and Select All fall back to the history pane when the input box lacks focus. Cut,
		/// delete, undo and paste act only on a focused input box.
		/// </summary>
		private void tsInputChatCopy_Click(object sender, EventArgs e)
		{
            if (rtfInput.Focused)
            {
                _inputChatManager.DoCopy();
            }
            else
            {
                _historyChatManager.DoCopy();
            }
		}

		private void tsInputChatPaste_Click(object sender, EventArgs e)
		{
            if (rtfInput.Focused)
            {
                // DoPaste returns true when it handled the clipboard. Otherwise DoPasteFile tries
                // the clipboard as files.
                if (_inputChatManager.DoPaste())
                {
                    return;
                }

                DoPasteFile();
            }
		}

		private void tsInputChatCut_Click(object sender, EventArgs e)
		{
            if (rtfInput.Focused)
            {
                _inputChatManager.DoCut();
            }
		}

		private void tsInputChatDelete_Click(object sender, EventArgs e)
		{
            if (rtfInput.Focused)
		    {
		        rtfInput.SelectedText = string.Empty;
		    }
		}

		private void tsInputChatSelectALl_Click(object sender, EventArgs e)
		{
			if (rtfInput.Focused)
			{
				rtfInput.SelectAll();
			}
			else
			{
				rtfHistory.SelectAll();
			}
		}



		/// <summary>
		/// TopMost is set from the inverted check state, and then the check is flipped, so the two
		/// stay equal after each click.
		/// </summary>
		private void tsToolsFront_Click(object sender, EventArgs e)
		{
			TopMost = !tsToolsFront.Checked;
			tsToolsFront.Checked = !tsToolsFront.Checked;
		}

		private void tsToolsOptions_Click(object sender, EventArgs e)
		{
			_frameworkWnd.ShowOptions(this, "PsGeneral");
		}

		private void tsMainHelpTopic_Click(object sender, EventArgs e)
		{
			try
			{
				ZenmevioHelp.LoadHelp(ZenmevioHelpSrc.Basic);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		private void tsMainHelpAbout_Click(object sender, EventArgs e)
		{
			try
			{
				_frameworkWnd.ShowAbout(this);
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Refocuses the input only in an active window, and scrolls the history to the end only if
		/// it was at the end before the splitter moved. Any exception here is ignored.
		/// </summary>
		private void scMain_SplitterMoved(object sender, SplitterEventArgs e)
		{
			try
			{
                if (rtfInput != null && BeActivated)
				{
					rtfInput.Focus();
				}

				rtfHistory.Refresh();

				if (_historyChatManager != null && isScroll2EndBeforeSplitterMoving)
				{
					_historyChatManager.ScrollToEnd();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// A ProposedData is built from the setting's OriginalValue and given the new Value before
		/// being assigned back. True means Enter sends; the handler below stores false for
		/// Ctrl+Enter.
		/// </summary>
		private void tsSendEnter_Click(object sender, EventArgs e)
		{
            ProposedData<bool> sendByEnter = new ProposedData<bool>(UserConversationSetting.SendMessageByEnterKey.OriginalValue);
            sendByEnter.Value = true;
            UserConversationSetting.SendMessageByEnterKey = sendByEnter;
		}

		private void tsSendCtrlEnter_Click(object sender, EventArgs e)
		{
            ProposedData<bool> sendByEnter = new ProposedData<bool>(UserConversationSetting.SendMessageByEnterKey.OriginalValue);
            sendByEnter.Value = false;
            UserConversationSetting.SendMessageByEnterKey = sendByEnter;
		}

		private void picContact_Click(object sender, MouseEventArgs e)
		{
			try
			{
				// The contact URI is read from the sender's Tag; if Tag is not a string, nothing
				// happens.
				string uri = ((ContactInfoControl)sender).Tag as string;
				if (uri == null)
				{
					return;
				}

				ShowContactInfo(uri);
			}
			catch (Exception ex)
			{
				ClientLogger.WriteException(ex);
			}
		}

		private void picCurrentUser_Click(object sender, EventArgs e)
		{
			try
			{
				_frameworkWnd.ShowOptions(this, "PsGeneral");
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

		/// <summary>
		/// Only links of type Unsafe are acted on, by passing their text to ExecuteFile.
		/// </summary>
		int lblTooltip_LinkClick(object sender, ChatEditClickEventArgs e)
		{
			try
			{
				if (e.EventType == ChatEditEventType.Unsafe)
				{
					ExecuteFile(((ChatEditEventArgs)e).Text);
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}

			return 1;
		}

		/// <summary>
		/// OnClick holds "name" or "name:tag" and is split at the first colon. For example,
		/// "AddToFriend:x:y" gives the name AddToFriend and the tag "x:y", while a value without a
		/// colon leaves tag empty. Names not in the switch are ignored.
		/// </summary>
		int lblTooltip_LinkButtonClick(object sender, ChatEditClickEventArgs e)
		{
			try
			{
				if (e.OnClick != null && e.OnClick != string.Empty)
				{
					string   tag =  String.Empty;
					string   name;
					if (e.OnClick.Contains(":"))
					{
						 name = e.OnClick.Substring(0, e.OnClick.IndexOf(":"));
						 tag = e.OnClick.Substring(e.OnClick.IndexOf(":") + 1);
					}else
					{
						name = e.OnClick;
					}
					switch (name)
					{
						case "AddToFriend":
							{
								AddToFriend(tag);
								break;
							}
						case "ShowOptionForm":
							{
								showOptionForm();
								break;
							}
						case "GroupXenoSetting":
							{
								tsMenuRefuseGroupBlock_Click(tsMenuRefuseGroupBlock, EventArgs.Empty);
								break;
							}
						case "GlobalXenoSettiong":
							{
								tsMenuRefuseBlock_Click(tsMenuRefuseBlock, EventArgs.Empty);
								break;
							}
						case "RemoveFromBlock":
							{
								// The unblock request is sent only if CurrentContact is still in
								// the black list, and it uses a fresh operation with no handlers
								// attached.
								if (CurrentContact.IsInBlackList)
								{
									AsyncBizOperation op = new AsyncBizOperation();
									CurrentUser.ContactList.AsyncRemoveFromBlackListV4(CurrentContact.InternalId, op);
								}
								break;
							}
					}
				}
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
			return 1;
		}

		private void showOptionForm()
		{
			try
			{
				_frameworkWnd.ShowOptions(this, "PsPass");
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

        /// <summary>
        /// Accepts only URIs that parse as contacts. A URI of type ImUtmsSip supplies a sid, and
        /// any other supplies a mobile number, so exactly one of them is filled.
        /// </summary>
        private void AddToFriend(string uri)
        {
            try
            {
                IicUri iicUri = new IicUri(uri);
                if (!iicUri.IsContact)
                {
                    return;
                }

                Contact ct = CurrentUser.ContactList.FindOrCreateContact(uri,_op);
                if (ct != null)
                {
                    long? sid = null;
                    string mobile = string.Empty;
                    if (iicUri.Belongs(IicUriType.ImUtmsSip))
                    {
                        sid = iicUri.Sid;
                    }
                    else
                    {
                        mobile = iicUri.MobileNo;
                    }
                    // When IsVodafoneUri is true on the contact's URI, the add-buddy window offers
                    // only ImMt. Otherwise it offers six contact types.
                    if (!ct.Uri.IsVodafoneUri)
                    {                     
                        ContactManager.ShowAddBuddyWindow(this, mobile, sid, string.Empty, null,
                        ContactType.ImUtm|ContactType.ImUtms|ContactType.ImMc|ContactType.ImMt|ContactType.NebulaUtm|ContactType.NebulaUtms);
                    }
                    else
                    {
                        ContactManager.ShowAddBuddyWindow(this, mobile, sid, string.Empty, null,
                            ContactType.ImMt);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void btnSend_ButtonClick(object sender, EventArgs e)
		{
			SendMessage();
		}




        protected override void OnCreateControl()
        {
            base.OnCreateControl();
        }

        private void ConversationWindow_ResizeEnd(object sender, EventArgs e)
        {
        }

        private void ConversationWindow_Resize(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 0x7E (WM_DISPLAYCHANGE) repositions the form and returns without calling the base
        /// handler. 0x5 (WM_SIZE) with wParam 0 (SIZE_RESTORED) performs the first-show work once:
        /// background, scroll to end with errors ignored, then invalidate. It also reapplies the
        /// background if changeBkgndImageOnMinimized was set.
        /// </summary>
        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            if (m.Msg == 0x7E)
            {
                ControlHelper.RepositionFormOnScreenSizeChanged(this);
                return;
            }
            else if (m.Msg == 0x5)
            {
                if (m.WParam.ToInt32() == 0)
                {
                    if (firstShow)
                    {
                        try
                        {
                            AlphaBackgroundImage();
                            historyVScrollBar.Scroll2End();
                        }
                        catch (Exception)
                        {

                        }
                        this.firstShow = false;
                        rtfHistory.Invalidate();
                        rtfInput.Invalidate();
                        Trace.WriteLine("ConversationWindow_WndProc_firstShow");
                    }

                    if (changeBkgndImageOnMinimized)
                    {
                        changeBkgndImageOnMinimized = false;
                        AlphaBackgroundImage();
                        Trace.WriteLine("ConversationWindow_WndProc_changeBkgndImageOnMinimized");
                    }
                }
            }
            else if (m.Msg == 0xF)
            {
                // On the first WM_PAINT only, both chat panes are invalidated and the history is
                // scrolled to the end. Every message except WM_DISPLAYCHANGE continues to the base
                // WndProc.
                if (firstWMPaint)
                {
                    firstWMPaint = false;
                    rtfHistory.Invalidate();
                    rtfInput.Invalidate();
                    historyVScrollBar.Scroll2End();
                    Trace.WriteLine("ConversationWindow_WM.PAINT");
                }
            }

            base.WndProc(ref m);
        }
    }
}
