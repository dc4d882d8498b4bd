/*
 * Drives the conversation window's contact context menu, toolbar buttons, nudge handling and panel
 * toggles. Menu actions find their target through GetCurrentContact. In a multi-person
 * conversation that is the selected list entry; otherwise it is the dialog's first participant, or
 * the portrait control's contact. SendNudge may wait until the current dialog leaves the Opening
 * state, limits sends to one per 20 seconds through _lastSendNudgeTime, and writes a formatted
 * notice into the history view. The block and refuse items start an AsyncBizOperation and refresh
 * tooltips and control states in its Successed handler; the report and verification windows are
 * kept as single instances that are cleared on FormClosed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Windows.Forms;

using Zenmevio.Common;
using Zenmevio.Common.Permission;
using WelreTia;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc;
using Zenmevio.Client.Pc.WndlessControls;
using Zenmevio.Client.Pc.Properties;


namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// 执行用户与联系人交流的对话窗口
    /// </summary>
    public partial class ConversationWindow : BaseConversationWindow
    {
        #region ContactOperateMenu事件
        /// <summary>
        /// ContactOperateMenu事件
        /// </summary>     
        private void menuContctOperate_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                // The opening handler sets visibility, enabled and checked states separately for
                // one-to-one and multi-person windows. The lite-user override at the end runs
                // after both branches, so it wins over anything set earlier.
                Contact contact = null;

                // One-to-one window: the target is the portrait control's contact, and the
                // multi-person-only items are hidden.
                if (IsMultiConversation == false)
                {
                    tsStartTwoConversation.Visible = false;
                    tsAddToFriend.Visible = false;

                    contact = picContact.Contact;

                    if (contact == null)
                    {
                        // With no contact there is nothing to act on, so the menu is not shown at
                        // all.
                        e.Cancel = true;
                        return;
                    }

                    // For a Temp contact, the identity item is shown checked but locked, and the
                    // invite items are offered. For Buddy, PhoneFriend, or any relation status
                    // other than 1, the item reflects IsOpenIdentity but stays disabled.
                    if (contact.Type == ContactType.Temp)
                    {
                        tsOpenMobileToContact.Checked = true;
                        tsOpenMobileToContact.Enabled = false;

                        tsInviteOperater.Visible = true;
                        tsInviteContactOpenFetion.Visible = true;
                    }
                    else if (contact.Type == ContactType.Buddy
                        || contact.Type == ContactType.PhoneFriend
                        || contact.RelationStatus != 1)
                    {
                        tsOpenMobileToContact.Enabled = false;
                        tsOpenMobileToContact.Checked = contact.IsOpenIdentity;

                        tsInviteOperater.Visible = false;
                        tsInviteContactOpenFetion.Visible = false;
                    }
                    else
                    {
                        tsOpenMobileToContact.Checked = (contact.IsOpenIdentity);

                        tsInviteOperater.Visible = false;
                        tsInviteContactOpenFetion.Visible = false;
                    }

                    // Portrait items follow the contact's own permission first. The check below
                    // may then turn them off again when the show area is visible.
                    tsSaveContactPortrait.Enabled = contact.CanSaveAndUseMyPortrait;
                    tsUserContactPortrait.Enabled = contact.CanSaveAndUseMyPortrait;

                    // 如果飞信展示区域可见 则禁止保存和设置头像
                    if ((IsMultiConversation == false) && (_contactFetionShow != null) && (_contactFetionShow.Visible))
                    {
                        tsSaveContactPortrait.Enabled = false;
                        tsUserContactPortrait.Enabled = false;
                    }
                    tsBlockContact.Checked = contact.IsInBlackList;
                }
                else
                {
                    // Multi-person window: the target is the contact selected in the participant
                    // list; if nothing is selected, the menu is cancelled.
                    contact = GetListSelectedContact();

                    if (contact == null)
                    {
                        e.Cancel = true;
                        return;
                    }

                    tsInviteOperater.Visible = true;
                    tsStartTwoConversation.Visible = true;
                    tsAddToFriend.Visible = true;
                    tsInviteContactOpenFetion.Visible = false;

                    tsStartTwoConversation.Enabled = contact.EnableIM;
                    // Adding as a friend is allowed when the relation status is not 1, or the
                    // contact is a ChatFriend or Stranger. Changing the identity setting is
                    // allowed only for a Buddy.
                    tsAddToFriend.Enabled = (contact.RelationStatus != 1 || contact is ChatFriend || contact is Stranger);
                    tsOpenMobileToContact.Enabled = (contact is Buddy);
                    tsOpenMobileToContact.Checked = contact.IsOpenIdentity;
                    tsBlockContact.Checked = contact.IsInBlackList;
                    tsSaveContactPortrait.Enabled = contact.CanSaveAndUseMyPortrait;
                    tsUserContactPortrait.Enabled = contact.CanSaveAndUseMyPortrait;
                }

                if (CurrentUser.IsLiteUser)
                {
                    tsOpenMobileToContact.Enabled = false;
                    tsOpenMobileToContact.Checked = false;
                }
            }
            catch (Exception exp)
            {
                // Any failure is only logged, so the menu still opens with whatever states were
                // set before the exception.
                ClientLogger.WriteException(exp);
            }
        }

        /// <summary>
        /// 从对联联系人列表中获取选定联系人
        /// </summary>
        /// <returns></returns>
        private Contact GetListSelectedContact()
        {
            try
            {
                // Each list item carries the contact's URI string in its context field. That
                // string is resolved through FindOrCreateContact, so a URI missing from the
                // contact list still yields a Contact object.
                if (_lstContacts == null)
                {
                    return null;
                }

                if (_lstContacts.SelectedItem != null)
                {
                    BizControls.buddylistbox_item<string> item;

                    item = _lstContacts.SelectedItem as BizControls.buddylistbox_item<string>;

                    string uriStr = item.context;

                    return CurrentUser.ContactList.FindOrCreateContact(uriStr, new AsyncBizOperation());
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                // Any exception gives null, including an item of another type: the as cast makes
                // item null and reading context throws. Callers treat null as "no selection".
                return null;
            }
        }

        /// <summary>
        /// 获取对袧窗口当前联系人。（普通对话窗口返回生成窗口生成时参数指定的联系人。群组对话窗口返回选中的联系人）
        /// </summary>
        /// <returns></returns>
        private Contact GetCurrentContact()
        {
            if (IsMultiConversation)
            {
                return GetListSelectedContact();
            }
            else
            {
                // A one-to-one window prefers the live dialog's first participant. It falls back
                // to the portrait control's contact when no dialog or participant exists yet.
                if (CurrentConversation != null
                    && CurrentConversation.CurrentDialog != null
                    && CurrentConversation.CurrentDialog.Participants.Count > 0)
                {
                    return CurrentConversation.CurrentDialog.Participants[0].Contact;
                }

                return picContact.Contact;
            }
        }
        #region 保存联系人头像
        /// <summary>
        /// 保存联系人头像
        /// </summary>
        private void tsSaveContactPortrait_Click(object sender, EventArgs e)
        {
            try
            {
                PortraitExHelper.SaveContactPortrait(saveFileDialog, GetCurrentContact(), this);
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
        }
        #endregion
        #region 设置联系人头像
        /// <summary>
        /// 设置联系人头像
        /// </summary>
        private void tsUserContactPortrait_Click(object sender, EventArgs e)
        {
            try
            {
                PortraitExHelper.UseContactPortrait(CurrentUser, GetCurrentContact(), _frameworkWnd, this);
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
        }
        #endregion
        #region 开通或关闭联系人隐私身份
        /// <summary>
        /// 开通或关闭联系人隐私身份
        /// </summary>
        private void tsOpenMobileToContact_Click(object sender, EventArgs e)
        {
            try
            {
                // Toggles the identity setting by requesting the opposite of the contact's current
                // IsOpenIdentity value. The new state arrives asynchronously and is not reflected
                // here.
                GetCurrentContact().AsyncChangePermissionIdentity(!GetCurrentContact().IsOpenIdentity);
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
        }
        #endregion
        #region 屏蔽发言或解除屏蔽发言
        /// <summary>
        /// 屏蔽发言或解除屏蔽发言
        /// </summary>
        private void tsBlockContact_Click(object sender, EventArgs e)
        {
            try
            {
                BlockContact(GetCurrentContact());
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
        }
        #endregion
        #region 查看联系人详细信息
        /// <summary>
        /// 查看联系人详细信息
        /// </summary>
        private void tsViewContactDetail_Click(object sender, EventArgs e)
        {
            try
            {
                ShowContactInfo(GetCurrentContact().Uri.Raw);
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
        }
        #endregion
        #region 邀请当前联系人使用飞信
        /// <summary>
        /// 邀请当前联系人使用飞信
        /// </summary>
        private void tsInviteContactOpenFetion_Click(object sender, EventArgs e)
        {
            try
            {
                // The invite is addressed by the contact's mobile number rather than its raw URI.
                ContactManager.ShowInviteIICWindow(GetCurrentContact().Uri.MobileNo, this);
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
        }

        #endregion
        #region 向当前联系人发起临时对袧
        /// <summary>
        /// 向当前联系人发起临时对袧
        /// </summary>
        private void tsStartTwoConversation_Click(object sender, EventArgs e)
        {
            try
            {
                // Starts a separate one-to-one stranger conversation with the selected
                // participant, identified by raw URI.
                ConversationManager.StartStrangerConversation(this, GetCurrentContact().Uri.Raw);
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
        }
        #endregion
        #region 添加联系人到好友组
        /// <summary>
        /// 添加联系人到好友组
        /// </summary>
        private void tsAddToFriend_Click(object sender, EventArgs e)
        {
            try
            {
                AddToFriend(GetCurrentContact().Uri.Raw);
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
        }
        #endregion
        #endregion

        #region 工具条事件

        #region 震动窗口        
        /// <summary>
        /// 震动窗口        
        /// </summary>
        private void tsSendNudge_Click(object sender, EventArgs e)
        {
            // The toolbar click and the deferred status-change handler both enter through
            // SendNudge, so every send goes through the same checks.
            SendNudge();
        }

        private void SendNudge()
        {
            try
            {
                // The toolbar button's Enabled state doubles as a gate: a disabled button also
                // blocks nudges retried from _dialog_StatusChange_Nudge.
                if (tsSendNudge.Enabled == false)
                {
                    return;
                }
                // When the conversation forbids nudges, the local window still shakes and shows
                // the cannot-send notice, but nothing is sent.
                if (!EnableNudge)
                {
                    //会话限制了发送Nudge
                    AppendNudgeMessage(StringTable.Conversation.MsgNudgeCanNotSend);
                    NudgeWindow();
                }
                else
                {
                    if (CurrentConversation == null
                        || CurrentConversation.CurrentDialog == null)
                    {
                        // Creates the conversation on demand so a nudge can be the first thing
                        // sent in a new window.
                        initConversation();
                    }

                    CheckConversaiton();

                    // While the dialog is still opening, the send is deferred.
                    // _dialog_StatusChange_Nudge calls SendNudge again once the status changes,
                    // and all checks below are then re-run.
                    if (CurrentConversation.CurrentDialog.Status == DialogStatus.Opening)
                    {
                        //如果Dialog正在打开，需要等Dialog打开之后再发送Nudge
                        CurrentConversation.CurrentDialog.StatusChange += _dialog_StatusChange_Nudge;
                        return;
                    }
                    else if (CurrentConversation.CurrentDialog.Status == DialogStatus.Closed)
                    {
                        AppendNudgeMessage(StringTable.Conversation.MsgNudgeCanNotSend);
                        NudgeWindow();
                    }
                    else if (!CurrentConversation.CurrentDialog.OtherSupportNudge)
                    {
                        AppendNudgeMessage(StringTable.Conversation.MsgNudgeOtherCanNotReceive);
                        NudgeWindow();
                    }
                    else
                    {
                        // Throttles to one nudge every 20 seconds. For example, a nudge sent 15
                        // seconds ago gives 15 < 20, so only the frequency notice is shown.
                        // _lastSendNudgeTime is not reset, so the wait still counts from the
                        // earlier send.
                        if (_lastSendNudgeTime != null)
                        {
                            if (DateTime.Now.Subtract(_lastSendNudgeTime.Value).TotalSeconds < 20)
                            {
                                this.AppendNudgeMessage(StringTable.Conversation.MsgNudgeFrequency);
                                return;
                            }
                        }

                        // The timestamp is recorded before the asynchronous send. A rapid second
                        // click is therefore throttled even if the first send has not completed.
                        _lastSendNudgeTime = DateTime.Now;

                        CurrentConversation.CurrentDialog.AsyncSendNudge();

                        AppendNudgeMessage(StringTable.Conversation.MsgNudgeSend);
                        NudgeWindow();
                    }
                }
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }

        void _dialog_StatusChange_Nudge(object sender, DialogStatusChangeEventArgs e)
        {
            try
            {
                // Acts on the first status other than Opening. The handler is removed before
                // calling SendNudge so that the retry does not leave a second subscription behind.
                if ((sender as Dialog).Status != DialogStatus.Opening)
                {
                    CurrentConversation.CurrentDialog.StatusChange -= _dialog_StatusChange_Nudge;
                    SendNudge();
                }
            }
            catch (Exception exp)
            {
                this.HandleException(exp);
            }
        }

        /// <summary>
        /// 对话有了Nudge请求事件。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void dialog_ReceiveNudgeRequest(object sender, ParticipantEventArgs e)
        {
            try
            {
                // Incoming nudge notices carry the sender's URI, so the history view can show the
                // sender's portrait next to them.
                AppendNudgeMessage(String.Format(StringTable.Conversation.MsgNudgeReceive, (e.Participant.Contact.DisplayName)), e.Participant.Contact.Uri.Raw);

                if (BeActivated == false)
                {
                    // Flashes the taskbar entry only when the window is not active, so the user is
                    // drawn to it.
                    ControlHelper.FlashWindow(this);
                }

                // A minimized window is not shaken; only the sound plays.
                if (this.WindowState != FormWindowState.Minimized)
                {
                    NudgeWindow();
                }
                else
                {
                    PlayNudgeSound();
                }
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }

        /// <summary>
        /// 在历史聊天消息窗口中加入Nudge
        /// </summary>
        /// <param name="content"></param>
        /// <param name="senderUri"></param>
        private void AppendNudgeMessage(string content, string senderUri)
        {
            // The appends are wrapped in a Scroll2End scope over the history manager and its
            // scroll bar, which is disposed when the block ends.
            using (Scroll2End s = new Scroll2End(_historyChatManager, historyVScrollBar))
            {
                _historyChatManager.AppendCRLF();

                // This overload adds the sender's portrait when portraits are enabled. The
                // overload below omits it and is used for local notices that have no sender.
                if (this.ShowMessageSenderPortrait)
                {
                    AppendMessageSenderPortrait(senderUri);
                }

                // The colour is passed with its own quote characters so that it ends up quoted
                // inside the font tag attribute.
                AppendNudgeMessage(EncodeString(content), "\"5, 86, 168\"", "宋体", "10.5");
                
                this.AppendSeparateImage();

                _historyChatManager.AppendCRLF();
            }
        }

        private void AppendNudgeMessage(string content)
        {
            using (Scroll2End s = new Scroll2End(_historyChatManager, historyVScrollBar))
            {
                _historyChatManager.AppendCRLF();

                AppendNudgeMessage(EncodeString(content), "\"5, 86, 168\"", "宋体", "10.5");

                this.AppendSeparateImage();

                _historyChatManager.AppendCRLF();
            }
        }

        private void AppendNudgeMessage(string content, string color, string face, string size)
        {
            if (!String.IsNullOrEmpty(color))
            {
                // Wraps the text in a font tag. For example, size "10.5", face 宋体 and colour "\"5,
                // 86, 168\"" around "hi" give <font size=10.5 face=宋体 color="5, 86,
                // 168">hi</font>. An empty or null colour leaves the content unwrapped.
                content = String.Format(@"<font size={0} face={1} color={2}>{3}</font>", size, face, color, content);                
            }

            // Nudge notices are built with a null dialog, unlike AppendContentMessage, which ties
            // its message to the current dialog.
            EnableSystemEmotionMessage message = new EnableSystemEmotionMessage(null, content);

            this.AppendMessage(message);
        }

        /// <summary>
        /// 对话历史消息窗口中加入一条对话内容。
        /// </summary>
        private void AppendContentMessage(string content, string color, string face, string size)
        {
            if (!String.IsNullOrEmpty(color))
            {
                content = String.Format(@"<font size={0} face={1} color={2}>{3}</font>", size, face, color, content);
            }

            // Needs CurrentConversation and its CurrentDialog to be non-null, because both are
            // dereferenced here.
            this.AppendMessage(new CommonMessage(CurrentConversation.CurrentDialog, content));
        }

        /// <summary>
        /// 震动客户端窗口
        /// </summary>
        private void NudgeWindow()
        {
            try
            {
                // Shakes the window and then plays the sound. PlayNudgeSound applies its own
                // user-setting checks, so the sound may stay silent.
                ControlHelper.NudgeWindow(this);
                PlayNudgeSound();
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
        }

        private void PlayNudgeSound()
        {
            // 根据用户设置播放震动声音
            if (UserSetting.SoundSetting.NudgeEnabled.Value
                && !CurrentUser.Presence.IsBusy
                && File.Exists(UserSetting.SoundSetting.NudgeNotify))
            {
                using (System.Media.SoundPlayer player = new System.Media.SoundPlayer(UserSetting.SoundSetting.NudgeNotify))
                {
                    player.Play();
                }
            }
        }
        #endregion

        #region 设置字体
        /// <summary>
        /// 设置字体
        /// </summary>
        private void tsFont_ButtonClick(object sender, EventArgs e)
        {
            try
            {
                // The dialog is seeded with the input box's current selection font and colour,
                // restricted to sizes 6 to 128, and excludes vector and vertical fonts. The choice
                // is applied back only when the user confirms with OK.
                fontDialog.Font = _inputChatManager.SelectionFont;
                fontDialog.Color = _inputChatManager.ForeColor;
                fontDialog.AllowVectorFonts = false;
                fontDialog.AllowVerticalFonts = false;
                fontDialog.MinSize = 6;
                fontDialog.MaxSize = 128;
                
                if (fontDialog.ShowDialog(this) == DialogResult.OK)
                {
                    _inputChatManager.SelectionFont = fontDialog.Font;
                    _inputChatManager.ForeColor = fontDialog.Color;
                }
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
            
        }
        #endregion

        #region 设置统一输入字体
        /// <summary>
        /// 设置统一输入字体
        /// </summary>
        private void tsSetUnifiedFont_Click(object sender, EventArgs e)
        {
            // Only flips the check mark; no font is changed in this handler.
            tsSetUnifiedFont.Checked = !tsSetUnifiedFont.Checked;
        }
        #endregion

        #region 广告条控件
        /// <summary>
        /// 获取广告条控件
        /// </summary>
        public IAdBar AdBar
        {
            get
            {
                // Created lazily on first access and docked at the bottom. Later reads return the
                // same instance.
                if (_adBar == null)
                {
                    //创建广告条控件
                    _adBar = new AdBarImp(_frameworkWnd);

                    _adBar.Bar.Dock = DockStyle.Bottom;
                }

                return _adBar;
            }        
        }        
        #endregion

        #region Boss键
        /// <summary>
        /// Boss键
        /// </summary>
        protected override void HandleBossKey()
        {
            base.HandleBossKey();

            //为了防止出现“突出显示对话窗口打开了一个Windows对话框的情况”，需要把线程相关的windows对话框destroy掉。
            if (bkForm != null)
            {
                // The window returned by base.HandleBossKey's companion form is hidden before any
                // dialogs are destroyed.
                bkForm.Hide();
            }

            try
            {
                // Enumerates the top-level windows of every thread in the current process and
                // hands each one to DestroyOpenFileDialogProc. Failures while walking the thread
                // list are logged and do not propagate.
                foreach (ProcessThread thread in System.Diagnostics.Process.GetCurrentProcess().Threads)
                {
                    EnumThreadWindows(thread.Id, DestroyOpenFileDialogProc, IntPtr.Zero);
                }
            }
            catch(Exception ex)
            {
                ClientLogger.WriteException("ConversationWindow HandleBossKey Exception:", ex);
            }
        }

        private static bool DestroyOpenFileDialogProc(IntPtr hWnd, IntPtr lParam)
        {
            // GetClassName returns 0 on failure; in that case the window is left alone.
            const int capacity = 256;
            StringBuilder tmpClassName = new StringBuilder(capacity);

            if (GetClassName(hWnd, tmpClassName, capacity) != 0)
            {
                //任何Windows对话框都去掉，通过类名判断
                if (tmpClassName.ToString() == "#32770")
                {
                    DestroyWindow(hWnd);
                }
            }

            // Returning true keeps EnumThreadWindows going, so every window of the thread is
            // examined.
            return true;
        }                        
        #endregion

        #region mms
        /// <summary>
        /// 发送彩信
        /// </summary>
        private void tsSendMMS_Click(object sender, EventArgs e)
        {
            SendMMSByWebPage();            
        }
        /// <summary>
        /// 发送彩信
        /// </summary>
        private void SendMMSByWebPage()
        {
            try
            {
                if (IsMultiConversation == false)
                {
                    // A one-to-one window sends to this window's own URI as the single recipient.
                    _frameworkWnd.ConversationManager.StartMms(_frameworkWnd.MainWindow, false, string.Empty, new string[] { this.Uri });
                }
                else
                {
                    // A multi-person window collects the raw URI of each participant in the
                    // current dialog, in participant order, as the recipient list.
                    List<Contact> uriList = null;
                    if (CurrentConversation != null)
                    {
                        uriList = new List<Contact>();
                        for (int i = 0; i < CurrentConversation.CurrentDialog.Participants.Count; i++)
                        {
                            uriList.Add(CurrentConversation.CurrentDialog.Participants[i].Contact);
                        }
                    }

                    String[] receivedList = new String[uriList.Count];
                    for (int i = 0; i < uriList.Count; i++)
                    {
                        receivedList[i] = uriList[i].Uri.Raw;
                    }
                    _frameworkWnd.ConversationManager.StartMms(_frameworkWnd.MainWindow, false, string.Empty, receivedList);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        #endregion

        #region 举报工具条点击事件
        /// <summary>
        /// 显示快捷菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsReport_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 工具条举报按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsReport_ButtonClick(object sender, EventArgs e)
        {

            // The button's main part performs the same report action as the menu item.
            MenuReportContact_Click(sender, e);
        }

        /// <summary>
        /// 举报最近10n条信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuReportContact_Click(object sender, EventArgs e)
        {
            // Loads up to idleCount recent messages with the current contact and passes them to
            // the report form.
            getLastMessage(idleCount);
        }

        /// <summary>
        /// 获取联系人消息记录
        /// </summary>
        /// <param name="count"></param>
        private void getLastMessage(int count)
        {
            try 
            {
                IList<InstantMessage> list = MessageHistoryManager.LoadRecentMessages<InstantMessage>(CurrentContact, count);
                showReportFrm(list);
            }
            catch(Exception ex)
            {
                HandleException(ex);
            }
            
        }

        /// <summary>
        /// 显示举报窗口
        /// </summary>
        /// <param name="lastTenMessages"></param>
        public void showReportFrm(IList<InstantMessage> lastTenMessages)
        {
            // Keeps one report form per window. An open form is reused and brought to the front; a
            // closed one is rebuilt, because FormClosed resets frm to null.
            if (frm == null || frm.IsDisposed) {
            	// When the current dialog is a DialogXeno, its Source is passed to the report
            	// form; otherwise an empty string is passed.
            	if(CurrentConversation != null && CurrentConversation.CurrentDialog != null && CurrentConversation.CurrentDialog is DialogXeno)
        		{
            		 DialogXeno dialog = CurrentConversation.CurrentDialog as WelreTia.DialogXeno;

					frm = new ReportFrm(lastTenMessages, this._frameworkWnd, CurrentContact, dialog.Source);       
        		}else{        		
            		frm = new ReportFrm(lastTenMessages, this._frameworkWnd, CurrentContact , "");       
        		}                
		        frm.FormClosed += new FormClosedEventHandler(delegate
		        {
		        	frm = null; 
		        });
			}
			frm.Show();
			frm.Activate();
        }

        private void ReportBadUrl_Click(object sender, EventArgs e)
        {
            // The URL report form is also a single instance, created centred on the parent only
            // when it is missing or disposed. Show and Activate then bring it forward either way.
            if (frmReportUrl == null || frmReportUrl.IsDisposed) {
                frmReportUrl = new UrlReportfrm(_frameworkWnd, CurrentContact, "", true);
                frmReportUrl.StartPosition = FormStartPosition.CenterParent;
                frmReportUrl.Show();
            }
            frmReportUrl.Show();
            frmReportUrl.Activate();
        }
        #endregion

        #region 截屏按钮点击事件
        private void tsCaptureScreenTB_Click(object sender, EventArgs e)
        {
            DoCaptureScreen();
        }
        #endregion

        #region 发送图片按钮点击事件
        private void tsSdPicture_Click(object sender, EventArgs e)
        {
            SendImage();
        }
        #endregion

        #region 截屏菜单事件

        #region ITB
        /// <summary>
        /// 直接截图
        /// </summary>        
        private void tsCaptureScreenDirectITB_Click(object sender, EventArgs e)
        {
            // The two capture-mode items act as a radio pair: checking one always unchecks the
            // other.
            tsCaptureScreenMinFormITB.Checked = false;
            tsCaptureScreenDirectITB.Checked = true;
        }

        /// <summary>
        /// 隐藏当前窗口后再截屏
        /// </summary>
        private void tsCaptureScreenMinFormITB_Click(object sender, EventArgs e)
        {
            tsCaptureScreenMinFormITB.Checked = true;
            tsCaptureScreenDirectITB.Checked = false;
        }

        private void tsCaptureScreenITB_ButtonClick(object sender, EventArgs e)
        {
            DoCaptureScreen();
        }
        #endregion
        #endregion

        #region Xeno对称验证异常处理
        private void ConversationWindow_VerificationEvent(object sender, EventArgs e)
        {
            OpenVerificationWindow();
        }

        private void OpenVerificationWindow()
        {
            try
            {
                // Verification applies only to a DialogXeno, because its VerificationManager
                // drives the form.
                if (CurrentConversation == null || CurrentConversation.CurrentDialog == null || !(CurrentConversation.CurrentDialog is DialogXeno))
                {
                    return;
                }

                DialogXeno dialog = CurrentConversation.CurrentDialog as DialogXeno;

                // If a verification form already exists, a second request is ignored. The field is
                // cleared again in the FormClosed handler.
                if (_verificationForm != null)
                {
                    return;
                }

                if (_verificationForm == null || _verificationForm.IsDisposed)
                {
                    _verificationForm = new DirectSmsVerification(_frameworkWnd, dialog.VerificationManager, DirectSmsVerification.VerificationType.XenoConversation, "提示");
                    _verificationForm.FormClosed += new FormClosedEventHandler(delegate
                    {
                        _verificationForm = null;
                    });
                }

                // Shows the form modally, centred on this window, and continues only when the user
                // confirms.
                DialogResult result = ControlHelper.ShowDialogCenterOnParent(_verificationForm, this);

                if (result == DialogResult.OK)
                {
                    if (CurrentConversation != null && CurrentConversation.CurrentDialog != null && CurrentConversation.CurrentDialog is DialogXeno)
                    {
                        AsyncBizOperation op = new AsyncBizOperation();
                        // Sends the authorization. If it fails, the error handler opens the
                        // verification window again, so the user is asked to retry until the send
                        // succeeds or they cancel.
                        dialog.AsyncSendAuthorize(op);
                        op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(delegate(object sender, ZenmevioErrorEventArgs e)
                        {
                            OpenVerificationWindow();
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        #endregion

        #region Xeno错误异常处理
        private void ConversationWindow_ErrorEvent(object sender, ZenmevioErrorEventArgs e)
        {
            try
            {
                // The error summary is shown first, then the whole conversation window is closed.
                _frameworkWnd.UnifiedMessageBox.ShowError(this, e.Summary);

                this.Close();
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }
        #endregion

        #region xeno会话切换
        /// <summary>
        /// dialog信息更新
        /// </summary>
        private void ConversationWindow_DialogInfoChanged(object sender, EventArgs e)
        {
            try
            {
                // Re-derives control states, tooltips and caption from the changed dialog.
                // Exceptions are swallowed, so a failed refresh leaves the previous UI in place.
                InitControlEnable(CurrentContact);
                InitTooltipInfo();
                InitFormCaptionAndText();
            }
            catch { }
        }

        /// <summary> 
        /// 是否为xeno会话窗口
        /// </summary>
        private bool IsXenoConversationWindow
        {
            get
            {
                // A multi-person window never counts as a xeno window, and the cached field is
                // updated to false.
                if (this.IsMultiConversation)
                {
                    return _isXenoConversationWindow = false;
                }

                Contact contact = CurrentUser.ContactList.FindContact(Uri);

                // A contact found with a relation status other than 1, or of type Stranger,
                // ChatFriend or PersonalGroupMember, marks the window as xeno. A contact found
                // with status 1 and none of those types clears the flag. If the contact is not
                // found, the previously cached value is returned unchanged.
                if (contact != null && (contact.RelationStatus != 1 || contact is Stranger || contact is ChatFriend || contact is PersonalGroupMember))
                {
                    _isXenoConversationWindow = true;
                }
                else if (contact != null && contact.RelationStatus == 1)
                {
                    _isXenoConversationWindow = false;
                }

                return _isXenoConversationWindow;
            }
        }

        /// <summary>
        /// 是否用xeno会话
        /// </summary>
        private bool UseXenoConversation
        {
            get
            {
                // True exactly when the current dialog is a DialogXeno; false when there is no
                // conversation or dialog.
                if (CurrentConversation != null && CurrentConversation.CurrentDialog != null && CurrentConversation.CurrentDialog is DialogXeno)
                {
                    return true;
                }

                return false;
            }
        }

        private bool EnableGroupXenoConversation
        {
            get
            {
                // Allowed unless a xeno dialog with a source group has that group's
                // EnableXenoConversation set to false. For example, with no conversation, a
                // non-xeno dialog, or a dialog without a group, the result is true.
                return CurrentConversation == null
                       || CurrentConversation.CurrentDialog == null
                       || !(CurrentConversation.CurrentDialog is DialogXeno)
                       || (CurrentConversation.CurrentDialog as DialogXeno).SourceGroup == null
                       || (CurrentConversation.CurrentDialog as DialogXeno).SourceGroup.UserInfo.GroupClientSetting.EnableXenoConversation == true;
            }
        }
        #endregion

        #region 拒收临时消息、屏蔽发言
        /// <summary>
        /// 菜单打开
        /// </summary>
        private void menuAddBlock_Opening(object sender, CancelEventArgs e)
        {
            Contact contact = CurrentUser.ContactList.FindContact(Uri);

            // The block item reflects whether the window's URI is in the blacklist. The refuse
            // item is checked when the contact's contact permission point has a FinalValue of 2.
            tsMenuAddBlock.Checked = (CurrentUser.BlackList.Contains(new IicUri(Uri)));
            tsMenuRefuseBlock.Checked = (contact != null
                                         && contact.Permissions != null
                                         && contact.Permissions.PermissionPointContact != null
                                         && contact.Permissions.PermissionPointContact.FinalValue == 2);

            if (CurrentConversation != null
                && CurrentConversation.CurrentDialog != null
                && CurrentConversation.CurrentDialog is DialogXeno)
            {
                // The group-refuse item applies only to a xeno dialog that came from a group, and
                // only while temporary messages are not already refused. It is shown checked when
                // the group setting disallows xeno conversations.
                if ((CurrentConversation.CurrentDialog as DialogXeno).SourceGroup != null
                    && tsMenuRefuseBlock.Checked == false)
                {
                    tsMenuRefuseGroupBlock.Enabled = true;

                    tsMenuRefuseGroupBlock.Checked = ((CurrentConversation.CurrentDialog as DialogXeno).SourceGroup.UserInfo.GroupClientSetting.EnableXenoConversation == false);
                }
                else
                {
                    tsMenuRefuseGroupBlock.Enabled = false;
                    tsMenuRefuseGroupBlock.Checked = false;
                }
            }
            else
            {
                tsMenuRefuseGroupBlock.Enabled = false;
                tsMenuRefuseGroupBlock.Checked = false;
            }
        }

        /// <summary>
        /// 拒绝群组xeno会话
        /// </summary>
        private void tsMenuRefuseGroupBlock_Click(object sender, EventArgs e)
        {
            PersonalGroup group = null;

            if (CurrentConversation != null
                && CurrentConversation.CurrentDialog != null
                && CurrentConversation.CurrentDialog is DialogXeno)
            {
                group = (CurrentConversation.CurrentDialog as DialogXeno).SourceGroup;
            }

            if (group == null)
            {
                return;
            }

            // The group setting is flipped locally before the asynchronous update is sent. The
            // menu check and dependent controls are only refreshed once the update succeeds.
            group.UserInfo.GroupClientSetting.EnableXenoConversation = !group.UserInfo.GroupClientSetting.EnableXenoConversation;
            AsyncBizOperation op = new AsyncBizOperation();
            CurrentUser.PersonalGroupManager.AsyncUpdatePersonalInfo(group, op);
            op.Successed += delegate
            {
                tsMenuRefuseGroupBlock.Checked = !group.UserInfo.GroupClientSetting.EnableXenoConversation;
                InitTooltipInfo();
                InitControlEnable(picContact.Contact);
            };
        }

        /// <summary>
        /// 拒收临时信息
        /// </summary>
        private void tsMenuRefuseBlock_Click(object sender, EventArgs e)
        {
            // Toggles the global Stranger permission. Any non-zero value proposes 0 and 0 proposes
            // 1; for example, 2 becomes 0. The proposed value takes effect through CommitChanges.
            if (CurrentUser.GlobalPermission[PermissionPointName.Stranger].Value.Value != 0)
            {
                CurrentUser.GlobalPermission[PermissionPointName.Stranger].Value.ProposedValue = 0;
            }
            else
            {
                CurrentUser.GlobalPermission[PermissionPointName.Stranger].Value.ProposedValue = 1;
            }

            AsyncBizOperation op = new AsyncBizOperation();
            // Marks errors as handled for this operation before committing. The refresh runs only
            // in the Successed handler.
            op.IsZenmevioErrorHandled = true;
            CurrentUser.PersonalInfo.CommitChanges(op);
            op.Successed += delegate
            {
                InitTooltipInfo();
                InitControlEnable(picContact.Contact);
            };
        }

        /// <summary>
        /// 屏蔽发言
        /// </summary>
        private void tsMenuAddBlock_Click(object sender, EventArgs e)
        {            
            AsyncBizOperation op = new AsyncBizOperation();            

            // Removal uses the contact's InternalId, while adding uses the window's URI. The menu
            // check is flipped only after the server reports success.
            if (CurrentContact.IsInBlackList)
            {               
                CurrentUser.ContactList.AsyncRemoveFromBlackListV4(CurrentContact.InternalId, op);
            }
            else
            {
                CurrentUser.ContactList.AsyncAddToBlackList(new IicUri(Uri), op);
            }

            op.Successed += delegate
            {
                tsMenuAddBlock.Checked = !tsMenuAddBlock.Checked;
                InitTooltipInfo();
                InitControlEnable(picContact.Contact);
            };
        }

        /// <summary>
        /// 会话切换
        /// </summary> 
        private void ChangeConversation()
        {
            // Disposes the current conversation when it runs on a xeno dialog but the window no
            // longer qualifies as a xeno window, for example after the contact's relation status
            // becomes 1.
            if (UseXenoConversation == true)
            {
                if (IsXenoConversationWindow == false)
                {
                    CurrentConversation.Dispose();
                }
            }
        }
        #endregion
        /// <summary>
        /// 联系人添加到好友
        /// </summary>
        private void tsAddFriend_Click(object sender, EventArgs e)
        {
            try
            {
                // Follows the same path as tsAddToFriend_Click: the current contact's raw URI is
                // passed to AddToFriend.
                AddToFriend(GetCurrentContact().Uri.Raw);
            }
            catch (Exception exp)
            {
                HandleException(exp);
            }
        }
        /// <summary>
        /// 联系人屏蔽
        /// </summary>
        private void menuAddBlock_Click(object sender, EventArgs e)
        {

        }

        #region 隐藏显示工具条
        /// <summary>
        /// 点击事件
        /// </summary>
        private void pictShowToolStrip_Click(object sender, EventArgs e)
        {
            // Records whether the history was scrolled to the bottom before the layout changes, so
            // that position can be restored after the re-layout.
            isScroll2End = historyVScrollBar.AlreadyScroll2End;
            // XOR flips only the NavigatorTool bit and leaves the other folder state flags
            // unchanged. The result is saved into the user's conversation setting as an int.
            this._folderNavigator.State = this._folderNavigator.State ^ WndlessFolder.FolderState.NavigatorTool;
            this.UserConversationSetting.WindowState = (int)this._folderNavigator.State;
            this.InitNavigaorSetup();
            this.InitSendTypePanelVisible();
            this.InitControlVisible();
            if (isScroll2End)
            {
                this.historyVScrollBar.Scroll2End();
            }
            // The toolbar is treated as shown when the NavigatorTool bit is clear. The chat panel
            // in pictShowRight_Click is treated as shown when its bit is set.
            bool isShow = (this._folderNavigator.State & WndlessFolder.FolderState.NavigatorTool) != WndlessFolder.FolderState.NavigatorTool;
            if (isShow)
            {
                if (this.IsMultiConversation)
                {
                    this.CalculateMultiLstHeight();
                }
            }
            AlphaBackgroundImage();
        }

        /// <summary>
        /// 鼠标进入
        /// </summary>
        private void pictShowToolStrip_MouseEnter(object sender, EventArgs e)
        {
            pictShowToolStrip.BackgroundImage = Zenmevio.Client.Pc.Properties.Resources.横向分割线_触摸状态;
            // The arrow shows what a click would do: up while the top panel is visible, to hide
            // it, and down while it is hidden.
            if (pnlTop.Visible == true)
            {
                pictShowToolStrip.Image = Zenmevio.Client.Pc.Properties.Resources.箭头_向上;
            }
            else
            {
                pictShowToolStrip.Image = Zenmevio.Client.Pc.Properties.Resources.箭头_向下;
            }
        }

        /// <summary>
        /// 鼠标离开
        /// </summary>
        private void pictShowToolStrip_MouseLeave(object sender, EventArgs e)
        {
            pictShowToolStrip.BackgroundImage = Zenmevio.Client.Pc.Properties.Resources.横向分割线_默认状态;
            pictShowToolStrip.Image = null;
        }

        /// <summary>
        /// 显示右侧菜单
        /// </summary>
        private void pictShowRight_Click(object sender, EventArgs e)
        {
            isScroll2End = historyVScrollBar.AlreadyScroll2End;
            // Same sequence as the toolbar toggle, but it flips the ChatPanel bit and recomputes
            // the participant list height when the panel becomes shown.
            this._folderNavigator.State = this._folderNavigator.State ^ WndlessFolder.FolderState.ChatPanel;
            this.UserConversationSetting.WindowState = (int)this._folderNavigator.State;
            this.InitNavigaorSetup();
            this.InitSendTypePanelVisible();
            this.InitControlVisible();
            if (isScroll2End)
            {
                this.historyVScrollBar.Scroll2End();
            }
            bool isShow = (this._folderNavigator.State & WndlessFolder.FolderState.ChatPanel) == WndlessFolder.FolderState.ChatPanel;
            if (isShow)
            {
                if(this.IsMultiConversation)
                {
                    this.CalculateMultiLstHeight();
                }
            }
            AlphaBackgroundImage();
        }

        /// <summary>
        /// 鼠标进入
        /// </summary>
        private void pictShowRight_MouseEnter(object sender, EventArgs e)
        {
            pictShowRight.BackgroundImage = Zenmevio.Client.Pc.Properties.Resources.纵向分割线_触摸状态;
            // Points right while the right panel is visible, meaning a click collapses it, and
            // left while it is hidden.
            if (pnlRight.Visible == true)
            {
                pictShowRight.Image = Zenmevio.Client.Pc.Properties.Resources.箭头_向右;
            }
            else
            {
                
                pictShowRight.Image = Zenmevio.Client.Pc.Properties.Resources.箭头_向左;
            }
        }

        /// <summary>
        /// 鼠标离开 
        /// </summary>
        private void pictShowRight_MouseLeave(object sender, EventArgs e)
        {
            // Unlike the toolbar splitter, which returns to its default background, this splitter
            // is left with no background image.
            pictShowRight.BackgroundImage = null;
            pictShowRight.Image = null;
        }

        /// <summary>
        /// 显示提示
        /// </summary>
        private void pictShowToolStrip_MouseHover(object sender, EventArgs e)
        {
            // The tooltip text is chosen on each hover from the top panel's current visibility, so
            // it stays in step with the toggle.
            if (pnlTop.Visible == true)
            {
                ttShowTool.SetToolTip(pictShowToolStrip, StringTable.Conversation.pictShowToolHide);
            }
            else
            {
                ttShowTool.SetToolTip(pictShowToolStrip, StringTable.Conversation.pictShowToolShow);
            }
        }

        private void pictShowRight_MouseHover(object sender, EventArgs e)
        {
            ttShowTool.SetToolTip(pictShowRight, pnlRight.Visible ? StringTable.Conversation.pictShowRightHide : StringTable.Conversation.pictShowRightShow);
        }

        /// <summary>
        /// The block button itself blocks (or unblocks) the one-to-one contact, as its menu item does.
        /// </summary>
        private void tsbBlock_ButtonClick(object sender, EventArgs e)
        {
            tsBlock_Click(sender, e);
        }

        private void picOwner_PortraitMouseMove(object sender, EventArgs e)
        {
            // The owner portrait toolbar appears on mouse movement over the portrait and hides on
            // leave, if it has been created.
            if (pnlOwnerPortraitToolBar != null)
            {
                pnlOwnerPortraitToolBar.Visible = true;
            }
        }

        private void picOwner_PortraitMouseLeave(object sender, EventArgs e)
        {
            if (pnlOwnerPortraitToolBar != null)
            {
                pnlOwnerPortraitToolBar.Visible = false;
            }
        }
        #endregion
        #endregion
    }
}
