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

	public partial class ConversationWindow : BaseConversationWindow
	{
        #region ConversationSeting
        /// <summary>
        /// Persists layout and input options when the window closes. Any exception is only logged,
        /// so a failed save never blocks closing.
        /// </summary>
        private void SaveWindowSetting()
        {
            try
            {
                UserConversationSetting.SendMessageByEnterKey.Value = tsSendEnter.Checked;

                // A maximized window's size and position describe the screen, not the user's
                // chosen layout. Skipping them keeps the last normal size for the next restore.
                if (this.WindowState != FormWindowState.Maximized)
                {
                    // Only positive sizes are stored, because LoadWindowSetting treats zero as
                    // "never saved".
                    if (this.Height > 0)
                    {
                        UserConversationSetting.LastHeight = BaseHeight;
                    }
                    UserConversationSetting.LastInputAreaHeight = this.scMain.SplitterDistance;
                    if (this.Width > 0)
                    {
                        UserConversationSetting.LastWidth = BaseWidth;
                    }
                    // Left and Top are saved only when positive. A window at or beyond the left or
                    // top screen edge keeps the previously stored coordinate.
                    if (this.Left > 0)
                    {
                        UserConversationSetting.LastX = this.Left;
                    }
                    if (this.Top > 0)
                    {
                        UserConversationSetting.LastY = this.Top;
                    }
                }

                // A mixed-font selection can give a null SelectionFont. In that case the
                // previously saved font is kept rather than being overwritten with null.
                if (_inputChatManager.SelectionFont != null)
                {
                    UserConversationSetting.Font = _inputChatManager.SelectionFont;
                }
                UserConversationSetting.Color = _inputChatManager.ForeColor;

                // 1 means "minimize this window before capturing the screen"; 0 means capture
                // directly. LoadWindowSetting checks for any non-zero value, not for 1 exactly.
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
        /// Applies the saved settings. Every saved number uses 0 as "unset", so a value that really
        /// is zero cannot be restored.
        /// </summary>
        internal void LoadWindowSetting()
        {
            try
            {
                // The menu defaults to send-on-Enter, so only the Ctrl+Enter case needs to flip
                // the two items.
                if (!UserConversationSetting.SendMessageByEnterKey)
                {
                    tsSendCtrlEnter.Checked = true;
                    tsSendEnter.Checked = false;
                }

                // Width and height are applied only together, so a half-saved size never produces
                // a degenerate window.
                if (UserConversationSetting.LastHeight != 0 && UserConversationSetting.LastWidth != 0)
                {
                    BaseWidth = UserConversationSetting.LastWidth;
                    BaseHeight = UserConversationSetting.LastHeight;
                }

                // Both coordinates must be non-zero. A window saved at X=0 or Y=0 opens at its
                // default position instead.
                if (UserConversationSetting.LastX != 0 && UserConversationSetting.LastY != 0)
                {
                    this.Left = UserConversationSetting.LastX;
                    this.Top = UserConversationSetting.LastY;
                }

                // SplitterDistance is set only once the split container has a real height. Setting
                // it on a zero-height container can throw.
                if (UserConversationSetting.LastInputAreaHeight != 0 && this.scMain.Height > 0)
                {
                    this.scMain.SplitterDistance = UserConversationSetting.LastInputAreaHeight;
                }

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


		public bool BeActivated
		{
			set { this._activated = value; }
			get { return this._activated; }
		}

       

        /// <summary>
        /// Never returns null: an unset URI reads as an empty string. Code that needs to know
        /// whether a URI was assigned checks _uri directly.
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
		/// Assigning the same conversation again only re-marks OwnerFormCreated and returns early.
		/// A different conversation disposes the previous one and detaches its dialog handlers
		/// before the new one is initialized.
		/// </summary>
		internal Conversation CurrentConversation
		{
            get { return this._curConversation; }
			set
			{
				try
				{
					// Set before the equality check so the flag is raised even when the same
					// conversation is assigned twice.
					if (value != null)
					{
						value.OwnerFormCreated = true;
					}
					if (this._curConversation == value)
					{
						return;
					}
					if (this._curConversation != null)
					{
						this._curConversation.Dispose();
						if (this._curConversation.CurrentDialog != null)
						{
							RemoveDialogEvent(_curConversation.CurrentDialog);
						}
					}
					// Assigning null disposes the old conversation and stops there, without
					// initializing anything new.
					if (value == null)
					{
						return;
					}
					this._curConversation = value;
					InitCurrentConversation();
				}
				catch (Exception e)
				{
					HandleException(e);
				}
			}
		}

		/// <summary>
		/// Wires the conversation to this window. A conversation without a current dialog is
		/// reported and dropped.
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
                // When the conversation has no dialog, the window closes only if no URI was ever
                // assigned. A window opened for a specific contact stays open without a
                // conversation.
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
			// Ignores Closed events from any conversation other than the current one, such as one
			// already replaced.
			if (sender as Conversation == _curConversation)
			{
				RemoveConversationEvent(_curConversation);
			}
		}

		/// <summary>
		/// Detaches this window from the conversation and its dialogs.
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
// Runs in finally so the reference is cleared even if detaching a handler throws. After this,
// CurrentConversation reads as null.
_curConversation = null;
			}
			
		}

        /// <summary>
        /// Only a one-to-one chat with a known URI has a contact. Group chats and errors yield
        /// null. FindOrCreateContact can add a contact to the list as a side effect of reading this
        /// property.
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
        /// The account capability is checked first. When it is off, neither a group chat nor a
        /// contact setting enables the feature. EnableIvr and EnableSendMms follow the same
        /// pattern.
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
        /// Group chats depend on a separate account capability. One-to-one chats depend on the
        /// contact's own flag.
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

        public bool EnableSendFileToMobile
        {
            get
            {
                try
                {
                    // All three account capabilities must be on before the contact or group flags
                    // are consulted.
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
                    // In a group chat, SMS is allowed unless the user is a lite user or has no
                    // carrier service. There is no per-contact check.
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
        /// The checks run in order and the first failing one decides. Group chats skip every
        /// per-contact rule after the Xeno group check. Any exception disables input.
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
                        // Lite or carrier-less users in SMS mode lose input once their free SMS
                        // count reaches zero.
                        if (tsSendSMS.Checked && GetRemainningFreeSms() <= 0)
                        {
                            return false;
                        }
                    }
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
                    // pending.
                    if (c != null && c.Uri.Type == UriType.Temporary)
                    {
                        if (c.RelationStatus.Value != RelationState.PendingInvitationSent)
                        {
                            return false;
                        }
                    }
                    if (c != null && c.Type == ContactType.DirectoryGrpMemb && !c.Presence.IsOnline)
                    {
                        return false;
                    }
                    // A contact with Provision 0 cannot receive input unless it is a PSTN contact.
                    // PSTN contacts are instead gated on their carrier status below.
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
                        if (c.Uri.Type == UriType.Temporary)
                        {
                            return false;
                        }
                    }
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
        /// Needs the picture capability in addition to every file-sending condition. Screen capture
        /// uses the same rule.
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

        public bool EnableCaptureScreen
        {
            get
            {
                return EnableSendImage;
            }
        }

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
                    // An unknown contact (null) does not block a nudge; only a contact known to be
                    // offline does.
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

        public bool EnableReport
        {
            get
            {
                return !IsMultiConversation;
            }
        }

        

		public bool CanPaste
		{
            get { return this._inputChatManager.CanPaste || CanPasteFile; }
		}
        /// <summary>
        /// Reads the clipboard on every call. Clipboard access is valid only on an STA thread, such
        /// as the UI thread.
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
		/// A conversation counts as a group chat only when its current dialog has more than one
		/// participant.
		/// </summary>
		internal bool IsMultiConversation
		{
			get
			{
				return CurrentConversation != null && CurrentConversation.CurrentDialog != null
                    && CurrentConversation.CurrentDialog.Participants.Count > 1;
			}
		}

		internal bool SendSMS
		{
			get
			{
				return tsSendSMS.Checked;
			}
			// The SMS toggle exists only in one-to-one chats. In a group chat the radio stays on
			// normal messaging and SendMultiSMS is used instead. The input box is re-enabled
			// afterwards because EnableInput depends on tsSendSMS.
			set
			{
				if (!IsMultiConversation)
				{
					tsSendSMS.Checked = value;
					tsOperationSendMessage.Radioed = !value;
					tsOperationSendSMS.Radioed = value;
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
		/// Built lazily on first access, together with its bordered panel and its resize hook.
		/// Until then, CalculateMultiLstHeight has nothing to size.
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
					Panel pnlListContacts = new Panel();
					// The panel's 1-pixel padding, drawn in this background colour, acts as the
					// list border.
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
                    this.SizeChanged += (a, b) => { CalculateMultiLstHeight(); };
                    _lstContacts.ContextMenuStrip = menuContctOperate;

                    this._lstContacts.MouseClick += new MouseEventHandler(_lstContacts_MouseClick);
				}
				return this._lstContacts;
			}
		}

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
        /// Fits the participant panel to whole items, bounded by the split height minus the owner
        /// picture (or the show panel when visible) minus one item. Example: split height 400,
        /// picture 100, item 20 gives a maximum of 280. With 20 items (400 &gt; 280): (280-2)/20
        /// rounds up to 14, so the height is 14*20+2 = 282. With 5 items the height is 5*20+2 =
        /// 102.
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
                // A non-positive maximum leaves the panel height unchanged.
                if (maxHeight > 0)
                {
                    if (_lstContacts.Items.Count * _buddy_list_drawer.itemheight > maxHeight)
                    {
                        if (_buddy_list_drawer.itemheight != 0)
                        {
                            int realheight = maxHeight - (
                                _lstContacts.Parent.Padding.Top + _lstContacts.Parent.Padding.Bottom);
                            int ihight = (int)(Math.Ceiling(
                                (double)(realheight) / (double)_buddy_list_drawer.itemheight));
                            _lstContacts.Parent.Height =
                                ihight * _buddy_list_drawer.itemheight
                                + _lstContacts.Parent.Padding.Top + _lstContacts.Parent.Padding.Bottom;
                        }
                        else
                        {
                            _lstContacts.Parent.Height = maxHeight;
                        }
                    }
                    else
                    {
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
		/// Creates the history and input editors and subscribes their handlers. Each subscription
		/// here has a matching removal in RemoveChatManagerEvent.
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

                _historyChatManager.DefaultTextFont = UserConversationSetting.DefaultFont;
                _historyChatManager.SelectionFont = SysConversationSetting.HistoryFont;
				_historyChatManager.ForeColor = SystemColors.ControlText;
                _historyChatManager.ContextMenuStrip = menuHistoryChat;
                _inputChatManager.ContextMenuStrip = menuInputChat;

                _inputChatManager.DefaultTextFont = UserConversationSetting.DefaultFont;

                
				rtfHistory.DragOver += new DragEventHandler(rtfHistory_DragOver);
				rtfInput.DragOver += new DragEventHandler(rtfInput_DragOver);
                rtfInput.MaxLength = SysConversationSetting.MaxLengthOneMessage;

                // Both timers drive image and emoticon animation. They are unregistered in
                // RemoveChatManagerEvent so the timer stops calling into a closed window.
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

                rtfInput.TextChanged += (a, b) =>
                    {
                        // The send button tracks whether the input box is empty, and the SMS
                        // length info is refreshed on every edit.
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

        int _historyChatManager_DragDrop(object sender, ChatEditDropEventArgs e)
        {
            if (e.EventType == ChatEditDropType.SendContact && e.Contact != null)
            {
                TryAddContact(e.Contact);
            }
            // Returns 1 for every drop. Only a dropped contact has an effect: it is added to the
            // conversation.
            return 1;
        }

        /// <summary>
        /// With send-on-Enter, plain Enter sends and Ctrl+Enter falls through to the editor. With
        /// send-on-Ctrl+Enter, the reverse applies. SuppressKeyPress keeps the newline out of the
        /// input box.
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
                    // When the editor cannot paste the clipboard content, it is tried as dropped
                    // files and the key is swallowed.
                    if (!_inputChatManager.CanPaste)
                    {
                        DoPasteFile();
                        e.Handled = true;
                        return;
                    }
                    this.InitSMSInputInfo();
                }
                else if (e.KeyCode == Keys.E || e.KeyCode == Keys.R || e.KeyCode == Keys.L)
                {
                    e.Handled = true;
                }
                else if (e.KeyCode == Keys.F)
                {
                    // Ctrl+F sends a file, except to directory group members, where the key is
                    // swallowed.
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
        /// At the end of the text with no selection, the caret takes the font of the last character
        /// so new typing continues in that style. The handler unsubscribes itself first because
        /// Select raises SelectionChanged again, and it resubscribes in finally.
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
                        // Hides the selection highlight while the last character is briefly
                        // selected, so the temporary selection does not flash.
                        rtfInput.HideFocusSelection(true, false);
                        int iSelBegin = rtfInput.SelectionStart;
                        Font curfont = null;
                        // With the caret at 0 the start becomes -1. Any exception from that is
                        // swallowed by the empty catch.
                        rtfInput.Select(iSelBegin - 1, 1);
                        curfont = rtfInput.SelectionFont;
                        // Keeps the manager's colour so re-applying the sampled font does not
                        // replace the user's chosen colour.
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

        private void GlobalTimer_Tick(object sender, EventArgs e)
        {
            _historyChatManager.UpdateImage();
            _inputChatManager.UpdateImage();
        }


        private void ConversationWindow_Activated(object sender, EventArgs e)
        {
            // The minimum size is recalculated only when the window is not minimized, because a
            // minimized form has no meaningful size.
            _firstActivate = true;
            BeActivated = true;
            if (this.WindowState != FormWindowState.Minimized)
            {
                initFormMinimumSize();
            }
            // The show panel is turned off while focus moves to the input box, then turned back
            // on. Shown uses the same sequence.
            SetFetionShowEnable(false);
            this._inputChatManager.Focus();
            SetFetionShowEnable(true);
        }

        private void ConversationWindow_Shown(object sender, EventArgs e)
        {
            SetFetionShowEnable(false);
            this._inputChatManager.Focus();
            SetFetionShowEnable(true);
        }
		#endregion       
	}
}
