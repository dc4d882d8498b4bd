/*
 * Saves and restores the conversation window's layout and input settings, exposes the window's
 * state and permission properties, and connects the window to the conversation, dialog and
 * file-transfer objects it shows. Setting CurrentConversation disposes and detaches the old
 * conversation, then hooks the new one's current dialog through InitCurrentDialog. That dialog's
 * handlers append messages, participants and transfer notices to the history editor. The Enable*
 * properties combine the user's capabilities, whether the dialog has more than one participant,
 * and the single contact's flags; SendSMS, InitSMSInfo and the status handler read them to set
 * control states. Transfer link buttons are kept in a key-to-content map so that a click,
 * completion, cancel or failure can find and disable them.
 */
namespace Zenmevio.Client.Pc
{
	using System;
	using System.Drawing;
	using System.Resources;
	using System.Windows.Forms;

	using Zenmevio.Client;
	using WelreTia;
	using Zenmevio.Client.Pc.BizControls;
	using Zenmevio.Client.Pc.WndlessControls;
	using Zenmevio.Client.Pc.BizControls.Conversation;
	using Zenmevio.Client.Utils;
	using Zenmevio.Utils;
	using System.ComponentModel;
	using System.Data;
    using Zenmevio.Client.Resource;
    using System.Collections.Generic;
    using System.IO;
    using WelreTia.CustomEmotion;
    using Zenmevio.Common;

	public partial class ConversationWindow : BaseConversationWindow
	{
        #region ConversationSeting
        /// <summary>
        /// Copies the window's current state into UserConversationSetting. Size, splitter and
        /// position are written only while the window is not maximized, so a maximized window never
        /// overwrites the normal bounds that LoadWindowSetting restores. If any step throws, the
        /// exception is logged and the remaining settings are not written.
        /// </summary>
        private void SaveWindowSetting()
        {
            try
            {
                UserConversationSetting.SendMessageByEnterKey.Value = tsSendEnter.Checked;

                if (this.WindowState != FormWindowState.Maximized)
                {
                    if (this.Height > 0)
                    {
                        // BaseHeight is what gets stored; reading Height only decides whether to
                        // store it, so a zero or negative Height leaves the saved value unchanged.
                        UserConversationSetting.LastHeight = BaseHeight;
                    }
                    UserConversationSetting.LastInputAreaHeight = this.scMain.SplitterDistance;
                    if (this.Width > 0)
                    {
                        UserConversationSetting.LastWidth = BaseWidth;
                    }
                    // Coordinates of zero or less are not stored. A window at the screen's left or
                    // top edge, or at negative coordinates, keeps its earlier saved position, and
                    // LoadWindowSetting also treats zero as unset.
                    if (this.Left > 0)
                    {
                        UserConversationSetting.LastX = this.Left;
                    }
                    if (this.Top > 0)
                    {
                        UserConversationSetting.LastY = this.Top;
                    }
                }

                // A null SelectionFont leaves the stored font as it was, while the color is always
                // written.
                if (_inputChatManager.SelectionFont != null)
                {
                    UserConversationSetting.Font = _inputChatManager.SelectionFont;
                }
                UserConversationSetting.Color = _inputChatManager.ForeColor;

                // The capture mode is stored as 1 when tsCaptureScreenMinFormITB is checked and 0
                // otherwise; LoadWindowSetting treats any non-zero value as that option.
                if (tsCaptureScreenMinFormITB.Checked)
                {
                    UserConversationSetting.PrintScreenType = 1;
                }
                else
                {
                    UserConversationSetting.PrintScreenType = 0;
                }

                UserConversationSetting.SetUnifiedFont = tsSetUnifiedFont.Checked;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        /// <summary>
        /// Applies UserConversationSetting to the window, the reverse of SaveWindowSetting. Most
        /// values are applied only when they differ from zero, so unsaved settings leave the
        /// controls as they are. Only the non-default side of each pair of options is set here; the
        /// other state stays as the controls already have it. If any step throws, the rest are
        /// skipped and the exception is logged.
        /// </summary>
        internal void LoadWindowSetting()
        {
            try
            {
                if (!UserConversationSetting.SendMessageByEnterKey)
                {
                    tsSendCtrlEnter.Checked = true;
                    tsSendEnter.Checked = false;
                }

                // Width and height are applied together and only when both are non-zero. For
                // example, LastWidth 600 with LastHeight 0 leaves the size unchanged.
                if (UserConversationSetting.LastHeight != 0 && UserConversationSetting.LastWidth != 0)
                {
                    BaseWidth = UserConversationSetting.LastWidth;
                    BaseHeight = UserConversationSetting.LastHeight;
                }

                // Both coordinates must be non-zero, so a saved position with X or Y exactly 0 is
                // ignored as a whole.
                if (UserConversationSetting.LastX != 0 && UserConversationSetting.LastY != 0)
                {
                    this.Left = UserConversationSetting.LastX;
                    this.Top = UserConversationSetting.LastY;
                }

                // The splitter is only moved once scMain has a height. An exception from
                // SplitterDistance here would be caught below and would also skip the font, color
                // and capture settings that follow.
                if (UserConversationSetting.LastInputAreaHeight != 0 && this.scMain.Height > 0)
                {
                    this.scMain.SplitterDistance = UserConversationSetting.LastInputAreaHeight;
                }

                // Font and color are applied without the zero checks used for the layout values.
                _inputChatManager.SelectionFont = UserConversationSetting.Font;
                _inputChatManager.ForeColor = UserConversationSetting.Color;

                if (UserConversationSetting.PrintScreenType != 0)
                {
                    tsCaptureScreenMinFormITB.Checked = true;
                    tsCaptureScreenDirectITB.Checked = false;
                }

                tsSetUnifiedFont.Checked = UserConversationSetting.SetUnifiedFont;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        #endregion

		#region 属性


		/// <summary>
		/// Set to true by ConversationWindow_Activated; nothing in this part sets it back to false.
		/// </summary>
		public bool BeActivated
		{
			set { this._activated = value; }
			get { return this._activated; }
		}

       

        /// <summary>
        /// Never returns null: an unset _uri reads as an empty string, which CurrentContact treats
        /// as no contact. The setter stores null as given, and InitCurrentConversation checks the
        /// field, not this property, when it decides whether to close.
        /// </summary>
        internal string Uri
        {
            get
            {
                if (_uri != null)
                {
                    return _uri;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                _uri = value;
            }
        }

        internal string MobileNo
        {
            get { return this._moibleNo; }
            set { this._moibleNo = value; }
        }

		/// <summary>
		/// Swaps the conversation the window shows. Exceptions from the swap go to HandleException
		/// instead of reaching the caller.
		/// </summary>
		internal Conversation CurrentConversation
		{
            get { return this._curConversation; }
			set
			{
				try
				{
					// The incoming conversation is marked as owned by a window before the equality
					// check, so assigning the same instance again still sets the flag.
					if (value != null)
					{
						value.OwnerFormCreated = true;
					}
					if (this._curConversation == value)
					{
						return;
					}
					// Replacing a conversation disposes the previous one and detaches the window
					// from its current dialog. The handlers on the conversation itself are removed
					// by RemoveConversationEvent when it closes, not here.
					if (this._curConversation != null)
					{
						this._curConversation.Dispose();
						if (this._curConversation.CurrentDialog != null)
						{
							RemoveDialogEvent(_curConversation.CurrentDialog);
						}
					}
					// Setting null clears the field but does not close the window.
					if (value == null)
					{
						this._curConversation = null;
						return;
					}
					this._curConversation = value;
					// InitCurrentConversation may set _curConversation back to null and close the
					// window if the new conversation has no dialog.
					InitCurrentConversation();
				}
				catch (Exception e)
				{
					HandleException(e);
				}
			}
		}

		/// <summary>
		/// Wires the conversation just stored: passes it the window's _op, subscribes to its
		/// new-dialog and closed events, and hooks its current dialog. A conversation without a
		/// dialog is reported through HandleException and dropped. The window then closes only when
		/// _uri was never set; a window that has a uri stays open with no conversation.
		/// </summary>
		private void InitCurrentConversation()
		{
			if (this._curConversation == null)
			{
				return;
			}
            
            this._curConversation.BizOperation = this._op;
            this._curConversation.AddDialog += new EventHandler<DialogEventArgs>(Dialogs_AddDialog);
            this._curConversation.Closed += new EventHandler(_curConversation_Closed);
            if (_curConversation.CurrentDialog != null)
            {
                InitCurrentDialog(_curConversation.CurrentDialog);
                _curConversation.OwnerFormCreated = true;
            }
            else
            {
                HandleException(new ArgumentNullException("会话初始化的的时候 没有Dialog！" + _curConversation.CallId));
                _curConversation = null;
                if (_uri == null)
                {
                    this.Close();
                }
            }
		}

       

        /// <summary>
        /// 会话关闭方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		void _curConversation_Closed(object sender, EventArgs e)
		{
			// Closed events from a conversation the window has already replaced are ignored; the
			// comparison is by reference.
			if (sender as Conversation == _curConversation)
			{
				RemoveConversationEvent(_curConversation);
			}
		}

		/// <summary>
		/// Unsubscribes the window from the conversation and from every dialog it holds. The
		/// finally block clears _curConversation even when unsubscribing throws. Removing with a
		/// new delegate instance works because C# delegate removal matches on target and method,
		/// not on the instance.
		/// </summary>
		private void RemoveConversationEvent(Conversation conv)
		{
			try
			{
                conv.AddDialog -= new EventHandler<DialogEventArgs>(Dialogs_AddDialog);
				conv.Closed -= new EventHandler(_curConversation_Closed);
				foreach (Dialog d in conv.Dialogs)
				{
					RemoveDialogEvent(d);
				}
			}
			catch(Exception ex)
			{
				HandleException(ex);
			}
			finally
			{
_curConversation = null;
			}
			
		}

        /// <summary>
        /// Looks up the single contact on every read by calling FindOrCreateContact with the stored
        /// uri. It is null for a dialog with more than one participant, when no uri is set, or when
        /// the lookup throws. Callers that read it several times in a row repeat the lookup each
        /// time.
        /// </summary>
        public Contact CurrentContact
        {
            get
            {
                try
                {
                    if (!IsMultiConversation && !string.IsNullOrEmpty(Uri))
                    {
                        return CurrentUser.ContactList.FindOrCreateContact(Uri,_op);
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
                return null;
            }
        }

        /// <summary>
        /// The user capability decides first. Past it, a group chat always allows inviting and a
        /// one-to-one chat follows the contact's EnableMultiIM flag; an unknown contact gives
        /// false.
        /// </summary>
        public bool EnableInvite
        {
            get
            {
                try
                {
                    if (CurrentUser.Capability.C_MultiIM == false)
                    {
                        return false;
                    }
                    else
                    {
                        return IsMultiConversation || (CurrentContact != null && CurrentContact.EnableMultiIM == true);
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
                return false;
            }
        }


        /// <summary>
        /// Same structure as EnableInvite, using C_Ivr and the contact's EnableIvr flag.
        /// </summary>
        public bool EnableIvr
        {
            get
            {
                try
                {
                    if (CurrentUser.Capability.C_Ivr == false)
                    {
                        return false;
                    }
                    else
                    {
                        return IsMultiConversation || (CurrentContact != null && CurrentContact.EnableIvr == true);
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
                return false;
            }
        }
        /// <summary>
        /// Sharing to PC must be allowed at all. A group chat then depends only on
        /// C_MultiIMShareToPC, and a one-to-one chat only on the contact's EnableSendFile.
        /// </summary>
        public bool EnableSendFile
        {
            get
            {
                try
                {
                    if (CurrentUser.Capability.C_ShareContentToPC == false)
                    {
                        return false;
                    }
                    if (IsMultiConversation)
                    {
                        return CurrentUser.Capability.C_MultiIMShareToPC;
                    }
                    else
                    {
                        return CurrentContact != null && CurrentContact.EnableSendFile == true;
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
                return false;
            }
        }

        /// <summary>
        /// All three user capabilities must be true. For example, with C_Wapush false the result is
        /// false even when the contact allows files to mobile. After that, the group or contact
        /// rule applies as in EnableSendFile.
        /// </summary>
        public bool EnableSendFileToMobile
        {
            get
            {
                try
                {
                    if (CurrentUser.Capability.C_ShareContentToMobile == false 
                        || CurrentUser.Capability.C_ForceSms == false
                        || CurrentUser.Capability.C_Wapush == false
                        )
                    {
                        return false;
                    }
                    if (IsMultiConversation)
                    {
                        return CurrentUser.Capability.C_MultiIMShareToMobile;
                    }
                    else
                    {
                        return CurrentContact != null && CurrentContact.EnableSendFileToMobile == true;
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
                return false;
            }
        }
        /// <summary>
        /// C_ForceSms false disables SMS everywhere. A group chat then allows it unless the user is
        /// a lite user or has no carrier; a one-to-one chat follows the contact's EnableSMS.
        /// </summary>
        public bool EnableSendSms
        {
            get
            {
                try
                {
                    if (CurrentUser.Capability.C_ForceSms == false )
                    {
                        return false;
                    }
                    if (IsMultiConversation)
                    {
                        if (CurrentUser.IsLiteUser || CurrentUser.CarrierStatus == CarrierStatus.NotAvailable)
                        {
                            return false;
                        }
                        return true;
                    }
                    else
                    {
                        return CurrentContact != null && CurrentContact.EnableSMS == true;
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Only C_SendMMS is checked for group chats; one-to-one chats also need the contact's
        /// EnableMMS.
        /// </summary>
        public bool EnableSendMms
        {
            get
            {
                try
                {
                    if (CurrentUser.Capability.C_SendMMS == false)
                    {
                        return false;
                    }
                    return IsMultiConversation || (CurrentContact != null && CurrentContact.EnableMMS == true);
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Decides whether rtfInput can be typed in. The checks run in order and the first one that
        /// fails returns false. Group chats pass once the user-level and stranger-group checks are
        /// done; one-to-one chats are then checked against the contact's blocked, temporary,
        /// presence, provision, carrier and robot state. An exception is logged and also returns
        /// false.
        /// </summary>
        public bool EnableInput
        {
            get
            {
                try
                {
                    if (CurrentUser.Status != UserAccountStatus.Online)
                    {
                        return false;
                    }
                    if (CurrentUser.IsLiteUser || CurrentUser.CarrierStatus == CarrierStatus.NotAvailable)
                    {
                        // A lite or no-carrier user is blocked only while tsSendSMS is checked and
                        // no free SMS are left, so switching back to messages unblocks the same
                        // user.
                        if (tsSendSMS.Checked && GetRemainningFreeSms() <= 0)
                        {
                            return false;
                        }
                    }
                    // This stranger-group check runs before the group-chat early return, so it
                    // also applies to stranger dialogs with several participants.
                    if (CurrentConversation != null && CurrentConversation.CurrentDialog != null
                        && CurrentConversation.CurrentDialog is DialogXeno)
                    {
                        var g = (CurrentConversation.CurrentDialog as DialogXeno).SourceGroup;
                        if (g != null && !g.UserInfo.GroupClientSetting.EnableXenoConversation)
                        {
                            return false;
                        }
                    }
                    if (IsMultiConversation)
                    {
                        return true;
                    }
                    Contact c = CurrentContact;
                    if (c != null && c.IsBlocked)
                    {
                        return false;
                    }
                    // A temporary contact can be typed to only while an invitation from us is
                    // pending (relation status 0, waiting).
                    if (c != null && c.Type == ContactType.Temporary)
                    {
                        if (c.RelationStatus.Value != 0)
                        {
                            return false;
                        }
                    }
                    // Directory group members can only be written to while they are online.
                    if (c != null && c.Type == ContactType.DirectoryGrpMemb && !c.Presence.IsOnline)
                    {
                        return false;
                    }
                    // A provision of 0 blocks every contact type except Pstn; Pstn contacts are
                    // checked against their carrier on the next test instead.
                    if (c != null && c.PersonalInfo.Provision == 0 && c.Type != ContactType.Pstn)
                    {
                        return false;
                    }
                    if (c != null && c.Type == ContactType.Pstn && c.CarrierStatus == CarrierStatus.NotAvailable)
                    {
                        return false;
                    }
                    if (c != null && c.Type == ContactType.RobotContact)
                    {
                        if (c.Uri.IsRobotUri)
                        {
                            return false;
                        }
                        if (c.Type == ContactType.Temporary)
                        {
                            return false;
                        }
                    }
                    // Reached when no rule blocks input, including when CurrentContact is null
                    // because no uri is set.
                    return true;
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Pictures need their own PC capability on top of everything EnableSendFile requires.
        /// </summary>
        public bool EnableSendImage
        {
            get
            {
                if (!CurrentUser.Capability.C_SharePicToPC)
                {
                    return false;
                }
                return EnableSendFile;
            }
        }

        /// <summary>
        /// Screen capture follows picture sending exactly.
        /// </summary>
        public bool EnableCaptureScreen
        {
            get
            {
                return EnableSendImage;
            }
        }

        /// <summary>
        /// Stranger chat windows never allow a nudge. Otherwise only a known contact who is offline
        /// blocks it, so a group chat, which has no CurrentContact, allows it.
        /// </summary>
        public bool EnableNudge
        {
            get
            {
                try
                {
                    if (IsXenoConversationWindow)
                    {
                        return false;
                    }
                    if (CurrentContact != null && !CurrentContact.Presence.IsOnline)
                    {
                        return false;
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
                return false;
            }
        }

        public bool EnableShareBackground
        {
            get 
            {
                return true; 
            }
        }

        /// <summary>
        /// Only one-to-one chats offer reporting.
        /// </summary>
        public bool EnableReport
        {
            get
            {
                return !IsMultiConversation;
            }
        }

        

		/// <summary>
		/// True when the editor can paste its own formats or when the clipboard holds files; the
		/// Ctrl+V handler sends files in the second case.
		/// </summary>
		public bool CanPaste
		{
            get { return this._inputChatManager.CanPaste || CanPasteFile; }
		}
        /// <summary>
        /// Reads the clipboard on each call, and Windows Forms clipboard access requires a
        /// single-threaded apartment thread such as the UI thread.
        /// </summary>
        public bool CanPasteFile
        {
            get
            {
                object fileNames = System.Windows.Forms.Clipboard.GetData(System.Windows.Forms.DataFormats.FileDrop);
                return fileNames != null;
            }
        }
        
		/// <summary>
		/// Counts the participants of the current dialog: two or more means a group chat. With no
		/// conversation or no dialog, the window counts as one-to-one.
		/// </summary>
		internal bool IsMultiConversation
		{
			get
			{
				return CurrentConversation != null && CurrentConversation.CurrentDialog != null
                    && CurrentConversation.CurrentDialog.Participants.Count > 1;
			}
		}

		/// <summary>
		/// In a one-to-one chat, switching SMS mode updates the radio items, the input limit, the
		/// tooltip and the free SMS notice. In a group chat the value is ignored: the message item
		/// stays selected and SendMultiSMS runs instead. Both paths then refresh the SMS controls
		/// and whether input is enabled, since EnableInput reads tsSendSMS.
		/// </summary>
		internal bool SendSMS
		{
			get
			{
				return tsSendSMS.Checked;
			}
			set
			{
				if (!IsMultiConversation)
				{
					tsSendSMS.Checked = value;
					tsOperationSendMessage.Radioed = !value;
					tsOperationSendSMS.Radioed = value;
					// InitInputBoxMaxLength reads tsSendSMS, so it has to run after the check box
					// is set.
					InitInputBoxMaxLength(CurrentContact);
					InitTooltipInfo();
					if (tsSendSMS.Checked)
					{
						AppendFreeSmsInfo();
					}
				}
				else
				{
					tsOperationSendMessage.Radioed = true;
					SendMultiSMS();
				}
                InitSMSInfo();
				rtfInput.Enabled = EnableInput;
			}
		}

        /// <summary>
        /// Zero when there is no conversation or no dialog.
        /// </summary>
        internal int ShareContentsCount
        {
            get
            {
                if (CurrentConversation != null && CurrentConversation.CurrentDialog != null)
                {
                    return CurrentConversation.CurrentDialog.ShareContents.Count;
                }
                return 0;
            }
        }

		/// <summary>
		/// Built on first read, together with the drawer, the panel around the list and its drag,
		/// click and resize handlers. Until something reads this property, _lstContacts and
		/// _buddy_list_drawer stay null and CalculateMultiLstHeight skips its sizing.
		/// </summary>
		private listbox_widget_t<buddylistbox_item<string>> lstContacts
		{
			get
			{
				if (_lstContacts == null)
				{
					_buddy_list_drawer = new buddylist_drawer<string>();
                    _buddy_list_drawer.border_color = Color.FromArgb(164,170,220);
					this._lstContacts = new listbox_widget_t<buddylistbox_item<string>>();
					this._lstContacts.FormattingEnabled = true;
					this._lstContacts.Location = new System.Drawing.Point(0, this.scMain.Top);
					this._lstContacts.Name = "lstContacts";
					this._lstContacts.Size = new System.Drawing.Size(115, 160);
					this._lstContacts.TabIndex = 2;
					this._lstContacts.drawer = this._buddy_list_drawer;
					this._lstContacts.AllowDrop = true;
					this._lstContacts.DragEnter += (sender, e) => { DoContactDragEnter(e); };
					this._lstContacts.DragDrop += (sender, e) => { DoContactDragDrop(e); };
                    this._lstContacts.Cursor = Cursors.Hand;

					this._lstContacts.BorderStyle = BorderStyle.None;
					this._lstContacts.Dock = DockStyle.Fill;
					// The panel's background uses the drawer's border color, and its one-pixel
					// padding lets that color show around the borderless list.
					Panel pnlListContacts = new Panel();
					pnlListContacts.BackColor = Color.FromArgb(164,170,220);
					pnlListContacts.Controls.Add(this._lstContacts);
					pnlListContacts.Location = new System.Drawing.Point(0, 0);
					pnlListContacts.Name = "pnlListContacts";
					pnlListContacts.Padding = new Padding(1, 1, 1, 1);
					pnlListContacts.Size = new System.Drawing.Size(115, 160);
					pnlListContacts.Dock = System.Windows.Forms.DockStyle.Top;
					pnlListContacts.TabIndex = 1;
					pnlListContacts.Controls.Add(this._lstContacts);
					this.pnlRight.Controls.Add(pnlListContacts);
                    // Added once, because the list itself is built once; after that the panel
                    // height is recalculated on every window size change.
                    this.SizeChanged += (a, b) => { CalculateMultiLstHeight(); };
                    _lstContacts.ContextMenuStrip = menuContctOperate;

                    this._lstContacts.MouseClick += new MouseEventHandler(_lstContacts_MouseClick);
				}
				return this._lstContacts;
			}
		}

        /// <summary>
        /// A left click shows the info of the selected contact; right clicks open the context menu
        /// set above.
        /// </summary>
        private void _lstContacts_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    Contact doContact = GetListSelectedContact();
                    if (doContact != null)
                    {
                        ShowContactInfo(doContact.Uri.Raw);
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Sizes the list panel to fit its items, up to the space left in scMain after the owner
        /// picture (or _userFetionShow while it is visible) and one extra row. When the items do
        /// not fit, the height is rounded up to whole rows. Example: scMain 400, picture 100 and
        /// row height 30 give maxHeight 270. Twelve items need 360, so realheight is 268 with
        /// padding 1+1, ceil(268/30) is 9 rows, and the panel becomes 9*30+2 = 272. If maxHeight is
        /// zero or less, the height is not changed.
        /// </summary>
        private void CalculateMultiLstHeight()
        {
            if (_lstContacts != null && _buddy_list_drawer != null)
            {
                int maxHeight;
                if (_userFetionShow != null && _userFetionShow.Visible)
                {
                    maxHeight = scMain.Height -
                        _userFetionShow.Height - _buddy_list_drawer.itemheight;
                }
                else
                {
                    maxHeight = scMain.Height -
                        picOwner.Height - _buddy_list_drawer.itemheight;
                }
                if (maxHeight > 0)
                {
                    if (_lstContacts.Items.Count * _buddy_list_drawer.itemheight > maxHeight)
                    {
                        if (_buddy_list_drawer.itemheight != 0)
                        {
                            int realheight = maxHeight - (
                                _lstContacts.Parent.Padding.Top + _lstContacts.Parent.Padding.Bottom);
                            int visibleItems = (int)(Math.Ceiling(
                                (double)(realheight) / (double)_buddy_list_drawer.itemheight));
                            _lstContacts.Parent.Height =
                                visibleItems * _buddy_list_drawer.itemheight
                                + _lstContacts.Parent.Padding.Top + _lstContacts.Parent.Padding.Bottom;
                        }
                        else
                        {
                            _lstContacts.Parent.Height = maxHeight;
                        }
                    }
                    else
                    {
                        // When the items fit, the height is rows times row height plus padding;
                        // for example, 3 items of height 30 with padding 1+1 give 92.
                        _lstContacts.Parent.Height = _lstContacts.Items.Count * _buddy_list_drawer.itemheight
                            + _lstContacts.Parent.Padding.Top + _lstContacts.Parent.Padding.Bottom;
                    }
                }

            }
            this.Invalidate(this._lstContacts.Parent.ClientRectangle);
        }

		#endregion
		#region 初始化
		/// <summary>
		/// Creates the two chat editor managers, a read-only history over rtfHistory with URL
		/// processing and an editable one over rtfInput. It then subscribes their events and sets
		/// their fonts, menus and emoticon sources. Both editors are registered with GlobalTimer
		/// for image updates and mouse tracking. LoadWindowSetting and SaveWindowSetting use
		/// _inputChatManager, so they depend on this having run. RemoveChatManagerEvent undoes the
		/// named subscriptions made here.
		/// </summary>
		private void InitChatControl()
		{
			try
			{
				_historyChatManager = new ChatEditCtrlManager(rtfHistory, true, CurrentUser);
				_historyChatManager.ReadOnly = true;
				_historyChatManager.ProcessURL = true;
                
				_historyChatManager.LinkClick += new ChatEditClickEventHandler(historyChat_LinkClick);
				_historyChatManager.LinkButtonClick += new ChatEditClickEventHandler(historyChatManager_LinkButtonClick);
				_historyChatManager.BeforeContextMenuShow += new BeforeContextMenuShowHandler(_historyChatManager_BeforeContextMenuShow);
				_historyChatManager.DoubleClick += new ChatEditClickEventHandler(_historyChatManager_DoubleClick);
				_historyChatManager.DragDrop += new ChatEditDropHandler(_historyChatManager_DragDrop);


				_inputChatManager = new ChatEditCtrlManager(rtfInput, false, CurrentUser);

                _inputChatManager.LinkClick += new ChatEditClickEventHandler(_inputChatManager_LinkClick);
                _inputChatManager.AllowDrop = true;
                _inputChatManager.DoubleClick += new ChatEditClickEventHandler(_inputChatManager_DoubleClick);
                _inputChatManager.BeforeContextMenuShow += new BeforeContextMenuShowHandler(_inputChatManager_BeforeContextMenuShow);
                _inputChatManager.KeyDown += new KeyEventHandler(_inputChatManager_KeyDown);
                _inputChatManager.DragDrop += new ChatEditDropHandler(_inputChatManager_DragDrop);
                _inputChatManager.InsertImageFailed += new EventHandler<InsertImageFailedEventArgs>(_inputChatManager_InsertImageFailed);

                // Both editors share the user's default text font, while the history's selection
                // font comes from the system setting and its color is the system control-text
                // color.
                _historyChatManager.DefaultTextFont = UserConversationSetting.DefaultFont;
                _historyChatManager.SelectionFont = SysConversationSetting.HistoryFont;
				_historyChatManager.ForeColor = SystemColors.ControlText;
                _historyChatManager.ContextMenuStrip = menuHistoryChat;
                _inputChatManager.ContextMenuStrip = menuInputChat;

                _inputChatManager.DefaultTextFont = UserConversationSetting.DefaultFont;

                
				rtfHistory.DragOver += new DragEventHandler(rtfHistory_DragOver);
				rtfInput.DragOver += new DragEventHandler(rtfInput_DragOver);
                // The input starts at the one-message limit; InitInputBoxMaxLength switches it to
                // the SMS limit while SMS mode is on.
                rtfInput.MaxLength = SysConversationSetting.MaxLengthOneMessage;

                // Each timer tick runs GlobalTimer_Tick, which updates the images in both editors;
                // the history editor also gets its mouse-tracking callback.
                GlobalTimer.Register(new EventHandler(this.GlobalTimer_Tick), this, 1 * 1);
                GlobalTimer.Register(new EventHandler(_historyChatManager.OnTrackMouse), 1 * 1);

                this.Activated += ConversationWindow_Activated;
                this.Shown += ConversationWindow_Shown;
                //关联指令串接收                
                _inputChatManager.ConvertString = new DelegateConvert(EncodeString);
                _historyChatManager.ConvertString = new DelegateConvert(EncodeString);

                //customer EmotionManager
                _emoticonRepository = new EmoticonRepository(UserCustomEmotionManager);
                _historyChatManager.OuterCachedEmoticons = _emoticonRepository;
                _inputChatManager.OuterCachedEmoticons = _emoticonRepository;

                _historyChatManager.SetCustomEmotionManager(UserCustomEmotionManager);
                _inputChatManager.SetCustomEmotionManager(UserCustomEmotionManager);

                this.setFetionEmotionEnable();
                this.setCustomEmotionEnable();

                // Every text change disables the send button for an empty input and refreshes the
                // SMS characters-left line.
                rtfInput.TextChanged += (a, b) =>
                    {
                        btnSend.Disabled = rtfInput.TextLength == 0;
                        InitSMSInputInfo();
                    };

                _historyChatManager.SympolSize = SystemEmoticons.EmoticonSize;
                _inputChatManager.SympolSize = SystemEmoticons.EmoticonSize;
                _historyChatManager.CanInsertImage = true;
                _inputChatManager.CanInsertImage = true;
			}
			catch (Exception ex)
			{
				HandleException(ex);
			}
		}

        /// <summary>
        /// Only a dropped contact is handled, by trying to add it to the chat; other drop types are
        /// ignored. Like the other editor handlers here, it always returns 1.
        /// </summary>
        int _historyChatManager_DragDrop(object sender, ChatEditDropEventArgs e)
        {
            if (e.EventType == ChatEditDropType.SendContact && e.Contact != null)
            {
                TryAddContact(e.Contact);
            }
            return 1;
        }

        /// <summary>
        /// Enter or Ctrl+Enter sends, depending on which send-key option is checked.
        /// SuppressKeyPress keeps the newline out of the input. Ctrl+V falls back to pasting files
        /// when the editor has nothing it can paste. Ctrl+E, Ctrl+R and Ctrl+L are marked handled.
        /// Ctrl+F sends a file, except to directory group members.
        /// </summary>
        private void _inputChatManager_KeyDown(object sender, KeyEventArgs e)
        {
            if ((tsSendEnter.Checked && e.KeyCode == Keys.Return && !e.Control)
                || (tsSendCtrlEnter.Checked && e.Control && e.KeyCode == Keys.Return))
			{
                e.SuppressKeyPress = true;
				this.SendMessage();
			}
            if (e.Control)
            {
                if (e.KeyCode == Keys.V)
                {
                    if (!_inputChatManager.CanPaste)
                    {
                        DoPasteFile();
                        e.Handled = true;
                        return;
                    }
                    // When the editor can paste, the key goes on to the paste as usual; the SMS
                    // count is refreshed now, and TextChanged refreshes it again once the text
                    // arrives.
                    this.InitSMSInputInfo();
                }
                else if (e.KeyCode == Keys.E || e.KeyCode == Keys.R || e.KeyCode == Keys.L)
                {
                    // Marking these keys handled stops any default action for them in the input.
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.F)
                {
                    if (CurrentContact != null && CurrentContact.Type == ContactType.DirectoryGrpMemb)
                    {
                        e.Handled = true;
                        return;
                    }
                    SendFile();
                }
            }
        }

        #region Remove Event

        /// <summary>
        /// Reverses InitChatControl's named subscriptions, together with the tooltip,
        /// SelectionChanged and EnabledChanged handlers. Each removal uses a new delegate instance,
        /// which C# matches by target and method. Any exception is passed to HandleException.
        /// </summary>
        private void RemoveChatManagerEvent()
        {
            try
            {
                lblTooltip.LinkButtonClick -= new ChatEditClickEventHandler(lblTooltip_LinkButtonClick);
                lblTooltip.LinkClick -= new ChatEditClickEventHandler(lblTooltip_LinkClick);
                _historyChatManager.LinkClick -= new ChatEditClickEventHandler(historyChat_LinkClick);
                _historyChatManager.LinkButtonClick -= new ChatEditClickEventHandler(historyChatManager_LinkButtonClick);
                _historyChatManager.BeforeContextMenuShow -= new BeforeContextMenuShowHandler(_historyChatManager_BeforeContextMenuShow);
                _historyChatManager.DoubleClick -= new ChatEditClickEventHandler(_historyChatManager_DoubleClick);
                _historyChatManager.DragDrop -= new ChatEditDropHandler(_historyChatManager_DragDrop);


                _inputChatManager.LinkClick -= new ChatEditClickEventHandler(_inputChatManager_LinkClick);
                _inputChatManager.AllowDrop = true;
                _inputChatManager.DoubleClick -= new ChatEditClickEventHandler(_inputChatManager_DoubleClick);
                _inputChatManager.BeforeContextMenuShow -= new BeforeContextMenuShowHandler(_inputChatManager_BeforeContextMenuShow);
                _inputChatManager.KeyDown -= new KeyEventHandler(_inputChatManager_KeyDown);
                _inputChatManager.DragDrop -= new ChatEditDropHandler(_inputChatManager_DragDrop);
                _inputChatManager.InsertImageFailed -= new EventHandler<InsertImageFailedEventArgs>(_inputChatManager_InsertImageFailed);
                rtfHistory.DragOver -= new DragEventHandler(rtfHistory_DragOver);
                rtfInput.DragOver -= new DragEventHandler(rtfInput_DragOver);
                rtfInput.SelectionChanged -= new EventHandler(rtfInput_SelectionChanged);
                this.rtfInput.EnabledChanged -= new EventHandler(rtfInput_EnabledChanged);
                GlobalTimer.Unregister(new EventHandler(this.GlobalTimer_Tick));
                GlobalTimer.Unregister(new EventHandler(_historyChatManager.OnTrackMouse));
                this.Activated -= ConversationWindow_Activated;
                this.Shown -= ConversationWindow_Shown;
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        #endregion

        /// <summary>
        /// When the caret is at the end of the input with nothing selected, applies the font of the
        /// last character to the caret so new text continues in that font, keeping the manager's
        /// color. The handler unsubscribes itself first and subscribes again in finally, because
        /// its own Select and SelectionStart calls raise SelectionChanged again.
        /// </summary>
        private void rtfInput_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                rtfInput.SelectionChanged -= new EventHandler(rtfInput_SelectionChanged);
                if (rtfInput.SelectionStart == rtfInput.TextLength && string.IsNullOrEmpty(rtfInput.SelectedText))
                {
                    try
                    {
                        rtfInput.HideFocusSelection(true, false);
                        int iSelBegin = rtfInput.SelectionStart;
                        Font curfont = null;
                        // Selects the one character before the caret to read its font; for
                        // example, caret 12 selects character 11. The caret is put back at
                        // iSelBegin right after, and any exception here is caught by the empty
                        // catch.
                        rtfInput.Select(iSelBegin - 1, 1);
                        curfont = rtfInput.SelectionFont;
                        // The color is saved before the caret moves and written back after the
                        // font is applied.
                        Color forecolor = _inputChatManager.ForeColor; ;
                        rtfInput.SelectionStart = iSelBegin;
                        rtfInput.SelectionFont = curfont;
                        _inputChatManager.ForeColor = forecolor;
                    }
                    catch
                    { }
                    finally
                    {
                        rtfInput.HideFocusSelection(false, false);
                    }
                }           
            }
            finally
            {
                rtfInput.SelectionChanged += new EventHandler(rtfInput_SelectionChanged);
            }
        }

        /// <summary>
        /// Refreshes the images in both editors on each timer tick.
        /// </summary>
        private void GlobalTimer_Tick(object sender, EventArgs e)
        {
            _historyChatManager.UpdateImage();
            _inputChatManager.UpdateImage();
        }


        /// <summary>
        /// Every activation updates the minimum size unless the window is minimized. It then moves
        /// focus to the input, with SetFetionShowEnable turned off around the Focus call and back
        /// on afterwards.
        /// </summary>
        private void ConversationWindow_Activated(object sender, EventArgs e)
        {
            _firstActivate = true;
            BeActivated = true;
            if (this.WindowState != FormWindowState.Minimized)
            {
                initFormMinimumSize();
            }
            SetFetionShowEnable(false);
            this._inputChatManager.Focus();
            SetFetionShowEnable(true);
        }

        /// <summary>
        /// Uses the same focus step as activation, when the window is first shown.
        /// </summary>
        private void ConversationWindow_Shown(object sender, EventArgs e)
        {
            SetFetionShowEnable(false);
            this._inputChatManager.Focus();
            SetFetionShowEnable(true);
        }
		#endregion       

        #region 会话、联系人和输入信息

        /// <summary>
        /// Hooks the dialog's message, participant, nudge, background and show events (and a
        /// stranger chat's verification, error and detail events), and lists the participants it
        /// already has. RemoveDialogEvent unhooks the same handlers.
        /// </summary>
        private void InitCurrentDialog(Dialog dialog)
        {
            dialog.MessageRecieved += new EventHandler<MessageEventArgs>(dialog_MessageRecieved);
            dialog.SendMessageFailed += new EventHandler<MessageSendFailedEventArgs>(dialog_SendMessageFailed);
            dialog.AddParticipant += new EventHandler<ParticipantEventArgs>(dialog_AddParticipant);
            dialog.RemoveParticipant += new EventHandler<ParticipantEventArgs>(dialog_RemoveParticipant);
            dialog.ReceiveNudgeRequest += new EventHandler<ParticipantEventArgs>(dialog_ReceiveNudgeRequest);
            dialog.ShareBackgroundAction += new EventHandler<ShareBackgroundEventArgs>(dialog_ShareBackgroundAction);
            dialog.FetionShowCommandReceived += new EventHandler<FetionShowCommandEventArgs>(DialogFetionShowCommandReceived);
            // The multi-conversation change and the stranger chat's info changes go to the same
            // handler.
            dialog.IsMultiConversationChanged += new EventHandler(ConversationWindow_DialogInfoChanged);
            dialog.AddShareContent += new EventHandler<ShareContentEventArgs>(dialog_AddShareContent);
            DialogXeno xeno = dialog as DialogXeno;
            if (xeno != null)
            {
                // A chat with a stranger may ask for a verification code, report an error that
                // ends it, or change its details.
                xeno.VerificationEvent += new EventHandler(ConversationWindow_VerificationEvent);
                xeno.ErrorEvent += new EventHandler<ZenmevioErrorEventArgs>(ConversationWindow_ErrorEvent);
                xeno.DialogInfoChanged += new EventHandler(ConversationWindow_DialogInfoChanged);
            }
            // Participants already in the dialog are added directly, since they raised no event
            // through the handlers just hooked; entries without a Contact are skipped.
            foreach (ConversationParticipant participant in dialog.Participants)
            {
                if (participant.Contact != null)
                {
                    AddParticipant(participant.Contact);
                }
            }
        }

        /// <summary>
        /// Mirrors InitCurrentDialog, including the stranger chat events. Participants already
        /// listed in the window stay in the list.
        /// </summary>
        private void RemoveDialogEvent(Dialog dialog)
        {
            dialog.MessageRecieved -= new EventHandler<MessageEventArgs>(dialog_MessageRecieved);
            dialog.SendMessageFailed -= new EventHandler<MessageSendFailedEventArgs>(dialog_SendMessageFailed);
            dialog.AddParticipant -= new EventHandler<ParticipantEventArgs>(dialog_AddParticipant);
            dialog.RemoveParticipant -= new EventHandler<ParticipantEventArgs>(dialog_RemoveParticipant);
            dialog.ReceiveNudgeRequest -= new EventHandler<ParticipantEventArgs>(dialog_ReceiveNudgeRequest);
            dialog.ShareBackgroundAction -= new EventHandler<ShareBackgroundEventArgs>(dialog_ShareBackgroundAction);
            dialog.FetionShowCommandReceived -= new EventHandler<FetionShowCommandEventArgs>(DialogFetionShowCommandReceived);
            dialog.IsMultiConversationChanged -= new EventHandler(ConversationWindow_DialogInfoChanged);
            dialog.AddShareContent -= new EventHandler<ShareContentEventArgs>(dialog_AddShareContent);
            DialogXeno xeno = dialog as DialogXeno;
            if (xeno != null)
            {
                xeno.VerificationEvent -= new EventHandler(ConversationWindow_VerificationEvent);
                xeno.ErrorEvent -= new EventHandler<ZenmevioErrorEventArgs>(ConversationWindow_ErrorEvent);
                xeno.DialogInfoChanged -= new EventHandler(ConversationWindow_DialogInfoChanged);
            }
        }

        /// <summary>
        /// A conversation that moves on to a new dialog (a chat becoming a group chat) brings the
        /// window along to it.
        /// </summary>
        private void Dialogs_AddDialog(object sender, DialogEventArgs e)
        {
            // The setter leaves this handler on a replaced conversation, so events from any
            // conversation other than the current one are ignored, as are events after disposal.
            if (IsDisposed || sender as Conversation != _curConversation)
            {
                return;
            }
            try
            {
                // Hooks the new dialog, then recomputes control states and the caption, since
                // IsMultiConversation and CurrentContact depend on the current dialog.
                InitCurrentDialog(e.Dialog);
                InitControlEnable(CurrentContact);
                InitFormCaptionAndText();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void dialog_MessageRecieved(object sender, MessageEventArgs e)
        {
            // Dialog events can still arrive after the window is disposed, so each handler checks
            // IsDisposed before touching controls.
            if (IsDisposed)
            {
                return;
            }
            AppendMessage(e.Message);
        }

        private void dialog_SendMessageFailed(object sender, MessageSendFailedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            // A failure with no message still shows the error, with empty message text.
            AppendSendMessageError(e.Message == null ? string.Empty : e.Message.Content, e.Error);
        }

        private void dialog_AddParticipant(object sender, ParticipantEventArgs e)
        {
            if (IsDisposed || e.Participant == null || e.Participant.Contact == null)
            {
                return;
            }
            // A second participant turns the chat multi-person: the first one, shown as the
            // single contact until then, goes into the participant list too.
            ConversationParticipant first = CurrentConversation.CurrentDialog.Participants[0];
            // Example: a chat with A gets B, so Participants is [A, B]. A differs from B and the
            // count is 2, so A is added if it is not listed yet, then B.
            // HasContactAddToMultiConversation keeps A from being added again when a third person
            // joins.
            if (first != null && first.Contact != e.Participant.Contact && CurrentConversation.CurrentDialog.Participants.Count > 1 && !HasContactAddToMultiConversation(first.Contact))
            {
                AddParticipant(first.Contact);
            }
            AddParticipant(e.Participant.Contact);
        }

        private void dialog_RemoveParticipant(object sender, ParticipantEventArgs e)
        {
            if (IsDisposed || e.Participant == null || e.Participant.Contact == null)
            {
                return;
            }
            RemoveContact(e.Participant.Contact);
        }

        /// <summary>
        /// "消息发送失败:【reason】message" in red at the end of the history.
        /// </summary>
        private void AppendSendMessageError(string message, string error)
        {
            using (new Scroll2End(this._historyChatManager, this.historyVScrollBar))
            {
                AppendInfo(string.Format(StringTable.Conversation.MsgMessageSendFailed, error, message));
            }
        }

        /// <summary>
        /// Shows the one-to-one contact in the window: uri, number, caption and VIP mark, menus,
        /// block state and tooltip, and follows the contact's changes from now on.
        /// </summary>
        internal void InitContactInfo(Contact contact)
        {
            // A null contact leaves the uri and mobile number as they were.
            if (contact == null)
            {
                return;
            }
            // The Uri property, and CurrentContact through it, read _uri, so it is stored before
            // the Init calls below.
            _uri = contact.Uri.Raw;
            _moibleNo = contact.PersonalInfo.MobileNo;
            AddContactEvent(contact);
            InitPicContactInfo(contact);
            InitControls(contact);
            InitBlockControl(contact);
            InitInputBoxMaxLength(contact);
            InitTooltipInfo();
            initContactVIPImage(contact);
        }

        /// <summary>
        /// Enables the send controls for the current state and shows the SMS count line only while
        /// SMS mode is on.
        /// </summary>
        internal void InitSMSInfo()
        {
            // A disabled SMS option is unchecked before EnableInput is read, because EnableInput
            // looks at tsSendSMS for lite and no-carrier users.
            tsSendSMS.Enabled = EnableSendSms;
            if (!tsSendSMS.Enabled)
            {
                tsSendSMS.Checked = false;
            }
            rtfInput.Enabled = EnableInput;
            lblSMSSendInfo.Visible = tsSendSMS.Checked;
            InitSMSInputInfo();
        }

        /// <summary>
        /// "还可输入[n]个字符": what is left of the input limit while SMS mode is on.
        /// </summary>
        private void InitSMSInputInfo()
        {
            try
            {
                if (!tsSendSMS.Checked)
                {
                    return;
                }
                // Example: MaxLength 70 with 25 characters typed shows 45. Math.Max keeps the
                // number at 0 instead of going negative.
                int left = Math.Max(0, rtfInput.MaxLength - rtfInput.TextLength);
                lblSMSSendInfo.Text = string.Format(StringTable.Conversation.MsgSMSInputInfo, left);
            }
            catch (Exception ex)
            {
                // A failure while counting clears the line rather than leaving stale numbers.
                ClientLogger.WriteException(ex);
                lblSMSSendInfo.Text = string.Empty;
            }
        }

        /// <summary>
        /// An SMS is held to the online SMS length, a message to the one-message length.
        /// </summary>
        private void InitInputBoxMaxLength(Contact contact)
        {
            // After the limit changes, the characters-left line is refreshed.
            rtfInput.MaxLength = tsSendSMS.Checked ? SysSmsSetting.MaxMsgLenSmsOnline : SysConversationSetting.MaxLengthOneMessage;
            InitSMSInputInfo();
        }

        /// <summary>
        /// The caption, and the card's VIP mark for a contact shown as VIP: the VIP icon of his
        /// presence.
        /// </summary>
        private void initContactVIPImage(Contact contact)
        {
            InitFormCaptionAndText();
            // A contact that is not shown as VIP gets a null image, which clears any earlier VIP
            // mark.
            picContact.VIPImage = VipHelper.IsUIVip(contact) ? ZenmevioPresenceIconsEx.Instance.GetVIPImage(contact.Presence.MainPresence, ClientTypeHelper.String2ClientTypeCategory(contact.Presence.ClientType)) : null;
        }

        /// <summary>
        /// SMS while tsSendSMS is checked, IM otherwise.
        /// </summary>
        private MessageType CurrentMessageType
        {
            get { return tsSendSMS.Checked ? MessageType.Sms : MessageType.Im; }
        }

        /// <summary>
        /// Coming online re-enables the toolbar and recomputes control states. Leaving online
        /// disables input through DoUserNotLogon. A change between two statuses that are not online
        /// only refreshes the tooltip. The tooltip is refreshed in every case except when the
        /// window closes.
        /// </summary>
        private void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            if (IsDisposed)
            {
                return;
            }
            try
            {
                if (e.NewStatus == UserAccountStatus.Online)
                {
                    // Back online under another account, the window closes instead of coming
                    // back to life.
                    if (CurrentUser.Uri.Raw != _myUri)
                    {
                        this.Close();
                        return;
                    }
                    tsMain.Enabled = true;
                    InitControlEnable(CurrentContact);
                    rtfInput.Enabled = EnableInput;
                }
                else if (e.OldStatus == UserAccountStatus.Online)
                {
                    DoUserNotLogon();
                }
                InitTooltipInfo();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Offline: nothing can be typed or sent until the user is back.
        /// </summary>
        private void DoUserNotLogon()
        {
            // When the user is back online, CurrentUser_StatusChanged re-enables tsMain, calls
            // InitControlEnable and recomputes rtfInput.Enabled.
            rtfInput.Enabled = false;
            btnSend.Enabled = false;
            tsSendMessage.Enabled = false;
            tsMain.Enabled = false;
        }

        #endregion

        #region 聊天框事件

        /// <summary>
        /// Only picture links are handled, by opening the clicked text as a file through
        /// ConversationManagerImp; other link types do nothing.
        /// </summary>
        private int historyChat_LinkClick(object sender, ChatEditClickEventArgs e)
        {
            try
            {
                if (e.EventType == ChatEditEventType.Picture)
                {
                    ConversationManagerImp.ExecuteFile(this, e.Text);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return 1;
        }

        private int historyChatManager_LinkButtonClick(object sender, ChatEditClickEventArgs e)
        {
            try
            {
                // Link buttons do nothing while the user is offline, and other event types are
                // ignored.
                if (CurrentUser.Status != UserAccountStatus.Online || e.EventType != ChatEditEventType.LinkButton)
                {
                    return 1;
                }
                // Links that answer a shared background or resend a failed picture carry their
                // own object.
                if (e.Key != null && _mapLinkButton2ShareBackground.ContainsKey(e.Key))
                {
                    OnShareBackgroundLinkClick(e.Key, e.Command);
                    return 1;
                }
                ShareContent sc;
                if (e.Key != null && _dicLinkButtonShareContent.TryGetValue(e.Key, out sc))
                {
                    OnShareContentLinkClick(sc, e.Command);
                    return 1;
                }
                // Buttons without a known key are matched by command: SETHISTORY passes "SsHis" to
                // ShowOptions, MOREMESSAGE shows the message history, and any other command is
                // ignored.
                switch (e.Command)
                {
                    case "SETHISTORY":
                        _frameworkWnd.ShowOptions("SsHis");
                        break;
                    case "MOREMESSAGE":
                        ShowMessageHistory();
                        break;
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return 1;
        }

        private int _historyChatManager_BeforeContextMenuShow(object sender, ChatEditEventArgs e)
        {
            try
            {
                tsHistoryChatSelectAll.Enabled = rtfHistory.Text != string.Empty;
                // Copy is disabled when the menu opens on link text, even if something is
                // selected.
                tsHistoryChatCopy.Enabled = _historyChatManager.CanCopy && !(e.EventType == ChatEditEventType.LinkText);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return 1;
        }

        /// <summary>
        /// A double click on a custom emotion in the history offers to add it to the user's own.
        /// </summary>
        private int _historyChatManager_DoubleClick(object sender, ChatEditClickEventArgs e)
        {
            try
            {
                // Only a CustomEmotion under the double click is handled; any other selected
                // object does nothing.
                if (_historyChatManager.SelectedObject is CustomEmotion)
                {
                    HistoryAddToCustomEmotion(_historyChatManager.SelectedObject as CustomEmotion);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return 1;
        }

        private int _inputChatManager_LinkClick(object sender, ChatEditClickEventArgs e)
        {
            // Links in the input behave exactly like links in the history.
            return historyChat_LinkClick(sender, e);
        }

        private int _inputChatManager_DoubleClick(object sender, ChatEditClickEventArgs e)
        {
            // Double clicks in the input do nothing.
            return 1;
        }

        private int _inputChatManager_BeforeContextMenuShow(object sender, ChatEditEventArgs e)
        {
            InitEditMenu();
            return 1;
        }

        /// <summary>
        /// A contact dropped on the input joins the chat; dropped files are sent.
        /// </summary>
        private int _inputChatManager_DragDrop(object sender, ChatEditDropEventArgs e)
        {
            return _historyChatManager_DragDrop(sender, e);
        }

        private void rtfHistory_DragOver(object sender, DragEventArgs e)
        {
            // Files can be dragged onto either editor only while sending files is allowed;
            // anything else gets no drop effect.
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) && EnableSendFile ? DragDropEffects.Copy : DragDropEffects.None;
        }

        private void rtfInput_DragOver(object sender, DragEventArgs e)
        {
            rtfHistory_DragOver(sender, e);
        }

        /// <summary>
        /// Files on the clipboard are sent as files, one by one.
        /// </summary>
        private void DoPasteFile()
        {
            // Does nothing when the clipboard has no file list or file sending is not allowed.
            // Otherwise each path is sent in clipboard order.
            if (!Clipboard.ContainsFileDropList() || !EnableSendFile)
            {
                return;
            }
            foreach (string path in Clipboard.GetFileDropList())
            {
                SendFile(path);
            }
        }

        internal void ExecuteFile(string fileName)
        {
            ConversationManagerImp.ExecuteFile(this, fileName);
        }

        /// <summary>
        /// Appends a link button to the history and gives back its key.
        /// </summary>
        private OleKey InsertLinkButton(string command, string text, Keys hotkey)
        {
            // A space is appended first, and the link is inserted at its position, the last
            // character of the history. The new OleKey identifies the button, so click handlers
            // can look it up in their maps.
            OleKey key = OleKeyManager.NewKey();
            _historyChatManager.AppentString(" ");
            _historyChatManager.InsertLink(_historyChatManager.Length - 1, key, text, command, null, hotkey, null);
            return key;
        }

        private void InsertShareContentLinkButton(string command, string text, Keys hotkey, ShareContent sc)
        {
            // Registers the button so that historyChatManager_LinkButtonClick passes its clicks to
            // OnShareContentLinkClick with this content.
            _dicLinkButtonShareContent.Add(InsertLinkButton(command, text, hotkey), sc);
        }

        /// <summary>
        /// The link buttons of a transfer stop working once it is retried or over.
        /// </summary>
        private void FindShareContentLinkAndCancel(ShareContent sc)
        {
            // Keys are collected first and removed afterwards because a Dictionary cannot be
            // changed while it is being enumerated.
            List<OleKey> keys = new List<OleKey>();
            foreach (KeyValuePair<OleKey, ShareContent> pair in _dicLinkButtonShareContent)
            {
                if (pair.Value == sc)
                {
                    keys.Add(pair.Key);
                }
            }
            foreach (OleKey key in keys)
            {
                _historyChatManager.CancelLink(key);
                _dicLinkButtonShareContent.Remove(key);
            }
        }

        #region 文件传输

        /// <summary>
        /// A file offered in the chat: an incoming one gets accept, save-as and refuse links, an
        /// outgoing one a cancel link. Pictures sent in the text travel on their own.
        /// </summary>
        private void dialog_AddShareContent(object sender, ShareContentEventArgs e)
        {
            ShareContent sc = e.ShareContent;
            // DirectSendImage contents are skipped and get no handlers or links here.
            if (IsDisposed || sc == null || sc.FileType == ShareContentFileType.DirectSendImage)
            {
                return;
            }
            try
            {
                // The complete, cancel and failure handlers each disable the link buttons that
                // this method adds.
                sc.ShareContentComplete += new EventHandler(sc_ShareContentComplete);
                sc.ShareContentCancel += new EventHandler(sc_ShareContentCancel);
                sc.ShareContentFailed += new EventHandler<ShareContentFailedEventArgs>(sc_ShareContentFailed);
                using (new Scroll2End(this._historyChatManager, this.historyVScrollBar))
                {
                    DownLoadShareContent download = sc as DownLoadShareContent;
                    if (download != null)
                    {
                        // A download with no sender shows an empty name.
                        string from = download.From == null ? string.Empty : download.From.DisplayName;
                        AppendInfo(string.Format(StringTable.Conversation.MsgReceiveShareContent, from, sc.FileName)
                            + string.Format(" ({0})", Zenmevio.Utils.StringHelper.GetFileSize(sc.FileSize)), true, false, false);
                        InsertShareContentLinkButton("Accept", "接收", Keys.None, sc);
                        InsertShareContentLinkButton("SaveAs", "另存为", Keys.None, sc);
                        InsertShareContentLinkButton("Refuse", "拒绝", Keys.None, sc);
                    }
                    else
                    {
                        AppendInfo(string.Format(StringTable.Conversation.MsgSendShareContent, sc.FileName), true, false, false);
                        InsertShareContentLinkButton("Cancel", "取消", Keys.None, sc);
                    }
                    _historyChatManager.AppendCRLF();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// Accept saves into the default folder for received files, SaveAs where the user says;
        /// Refuse and Cancel end the transfer. The links of the file stop working either way.
        /// </summary>
        private void OnShareContentLinkClick(ShareContent sc, string command)
        {
            // ReSend goes to ReSendImage; an unknown command does nothing.
            switch (command)
            {
                case "ReSend":
                    ReSendImage(sc);
                    return;
                case "Accept":
                case "SaveAs":
                    DownLoadShareContent download = sc as DownLoadShareContent;
                    if (download == null)
                    {
                        return;
                    }
                    string folder = UserConversationSetting.DefaultShareContentSavePath;
                    // The file lands in the saved folder, or in the Personal folder when no folder
                    // is set. Path.GetFileName drops any folder part sent with the name; for
                    // example, an empty setting and dir\a.png give Personal\a.png.
                    string path = Path.Combine(string.IsNullOrEmpty(folder) ? Environment.GetFolderPath(Environment.SpecialFolder.Personal) : folder, Path.GetFileName(sc.FileName));
                    if (command == "SaveAs")
                    {
                        using (SaveFileDialog dlg = new SaveFileDialog())
                        {
                            dlg.FileName = Path.GetFileName(sc.FileName);
                            dlg.InitialDirectory = Path.GetDirectoryName(path);
                            // Cancelling the save dialog returns with the links still active, so
                            // the user can choose again.
                            if (dlg.ShowDialog(this) != DialogResult.OK)
                            {
                                return;
                            }
                            path = dlg.FileName;
                        }
                    }
                    // CreateDirectory does nothing when the folder already exists.
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    // The links are disabled before the download starts, so the buttons cannot
                    // start it a second time.
                    FindShareContentLinkAndCancel(sc);
                    download.FilePath = path;
                    download.DownloadFile();
                    AppendInfo(string.Format(StringTable.Conversation.MsgAcceptShareContent, sc.FileName));
                    return;
                case "Refuse":
                case "Cancel":
                    FindShareContentLinkAndCancel(sc);
                    // The links go first, then the transfer is cancelled. If that raises
                    // ShareContentCancel, its handler finds no entries left for this content in
                    // the map.
                    sc.CancelShareContent();
                    return;
            }
        }

        private void sc_ShareContentComplete(object sender, EventArgs e)
        {
            ShareContent sc = sender as ShareContent;
            if (IsDisposed || sc == null)
            {
                return;
            }
            // The links go first; then the completion text is added.
            FindShareContentLinkAndCancel(sc);
            using (new Scroll2End(this._historyChatManager, this.historyVScrollBar))
            {
                AppendInfo(string.Format(StringTable.Conversation.MsgShareContentComplete, sc.FileName));
                // Only a finished download with a file path gets the open-folder link; an upload
                // gets just the completion text.
                if (sc is DownLoadShareContent && !string.IsNullOrEmpty(sc.FilePath))
                {
                    OleKey keyPath = OleKeyManager.NewKey();
                    // The link's tag holds an explorer command that opens the folder with the file
                    // selected, as the received-file messages do.
                    keyPath.Tag = "explorer arg:/select,\"" + sc.FilePath + "\"";
                    _historyChatManager.AppentString("  ");
                    _historyChatManager.InsertLink(_historyChatManager.Length - 1, keyPath, "打开文件所在目录", "SYSTEM");
                    _historyChatManager.AppendCRLF();
                }
            }
        }

        private void sc_ShareContentCancel(object sender, EventArgs e)
        {
            ShareContent sc = sender as ShareContent;
            if (IsDisposed || sc == null)
            {
                return;
            }
            // The links are disabled before the cancel notice is added to the history.
            FindShareContentLinkAndCancel(sc);
            AppendInfo(string.Format(StringTable.Conversation.MsgShareContentCancel, sc.FileName));
        }

        private void sc_ShareContentFailed(object sender, ShareContentFailedEventArgs e)
        {
            ShareContent sc = sender as ShareContent;
            if (IsDisposed || sc == null)
            {
                return;
            }
            FindShareContentLinkAndCancel(sc);
            // The file name is wrapped in 《》 and the reason argument is left empty.
            AppendInfo(string.Format(StringTable.Conversation.MsgShareContentFailed, string.Format("《{0}》", sc.FileName), string.Empty));
        }

        #endregion

        #endregion
	}
}
