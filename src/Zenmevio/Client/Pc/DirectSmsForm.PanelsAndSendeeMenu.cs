/*
 * Builds the direct SMS conversation window's history entries for messages with several
 * recipients, and lays out its panels. It also handles window messages and keys, runs the
 * recipient list's context menu, and detaches handlers on dispose. The panel toggles flip one bit
 * in _folderNavigator.State and save the whole state as an int in
 * UserConversationSetting.WindowState. InitNavigaorSetup then derives panel visibility, minimum
 * size, simple-conversation mode and scroll position from those bits. InitControlVisible hides the
 * send button when both panels are hidden. Every sendee menu handler reads the selected item of
 * _lstContacts and acts on its ItemString mobile number or its ItemContact.
 */
#region Using directives

using System;

using System.Drawing;

using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Security.Policy;

using WelreTia;
using Zenmevio.Client.Pc;
using Zenmevio.Client.Pc.WndlessControls;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Utils;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.ScheduleSmsUI;


using Zenmevio.Client.Pc.Properties;

using Zenmevio.Common;
using Message = System.Windows.Forms.Message;
#endregion

namespace Zenmevio.Client.Pc
{
	/// <summary>
	/// Summary description for DirectSmsForm.
    /// </summary>
    public partial class DirectSmsForm : BaseConversationWindow
    {
        /// <summary>
        /// Appends one history entry for a message with several recipients. When isAccept is true,
        /// the names of all keys in _sendees are joined into a single header above one copy of the
        /// message. Otherwise each contact in _receivers gets its own header and its own copy. Only
        /// an exact smsType of "DirectSMS" picks the first header suffix; null or any other value
        /// picks the second.
        /// </summary>
        public void AppendMultiReceiverMessage(string msg, bool isAccept, string smsType)
        {
            // Returns silently when the history box is already disposed, so a message that arrives
            // after the window closed does nothing.
            if (this.rtfHistory.IsDisposed) return;

            try
            {
                // Flashes the window only when it is inactive or minimized. A failure here goes to
                // HandleException and does not stop the message from being appended.
                if (!this.BeActivated || (this.WindowState == FormWindowState.Minimized))
                {
                    ControlHelper.FlashWindow(this);
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }

            // One font serves every header and timestamp line in this call and is released in the
            // finally block.
            Font f = new Font("宋体", 10.5f);
            try
            {
                // All appends run inside this using block, so Scroll2End's disposal happens after
                // the last line has been written.
                using (new Scroll2End(this._historyChatManager, this.historyVScrollBar))
                {
                    this.rtfHistory.HideFocusSelection(true, false);
                    // Moves focus to the input box while text is appended to the history box.
                    if (this.rtfHistory.Focused)
                    {
                        this.rtfInput.Focus();
                    }

                    //首行不缩进
                    this._historyChatManager.SelectionStart = this._historyChatManager.Length;
                    // The header line starts with zero indent; the body below switches to
                    // _richIdentity.
                    this._historyChatManager.SelectionIdent = 0;
                    string info = "";
                    if (isAccept)  //收到回复，聊天记录写成如下格式：
                    {
                        // Names are concatenated with no separator. With an address-book contact
                        // named A with number N, plus another contact whose _sendees value is B,
                        // info becomes "A<N>B" before the prefix is added.
                        foreach (Contact c in _sendees.Keys)
                        {
                            // An address-book contact with a non-empty Name shows as
                            // Name<MobileNo>. Any other contact falls back to the string stored
                            // for it as its value in _sendees.
                            if (c is AddressBookContact && !string.IsNullOrEmpty(((AddressBookContact)c).Name)) //优先显示通讯录姓名
                            {
                                info +=  ((AddressBookContact)c).Name + "<" + ((AddressBookContact)c).MobileNo + ">";
                            }
                            else
                            {
                                info += this._sendees[c];  //显示手机/姓名/账号
                            }
                        }

                        //第一行样式：来自 张三<手机号>的直接短信
                        info = "来自 " + info;
                        info += smsType == "DirectSMS" ? "的直接短信" : "的飞转短信";

                        // Header text is grey (128,128,128) and plain, with no emoticon parsing,
                        // unlike the message body.
                        this._historyChatManager.AppendRichTextPlainString(info, f, Color.FromArgb(128, 128, 128));

                        this._historyChatManager.SelectionStart = this._historyChatManager.Length;
                        // Timestamp is local time at append, to the minute, in yyyy-MM-dd HH:mm
                        // form, wrapped in parentheses and followed by a colon.
                        this._historyChatManager.AppendRichTextPlainString(string.Format("({0}):", DateTime.Now.ToString("yyyy-MM-dd HH:mm")), f, Color.FromArgb(128, 128, 128));
                        this._historyChatManager.AppendCRLF();

                        //第二行缩进样式
                        this._historyChatManager.SelectionIdent = this._richIdentity;
                        // Inserts the encoded message at the current end of the history text,
                        // using the indent set just above and the system emoticon size.
                        this._historyChatManager.InsertString(this.rtfHistory.TextLength, EncodeString(msg), SystemEmoticons.EmoticonSize, null, false, false);
                        this._historyChatManager.AppendCRLF();
                    }
                    else //没收到回复
                    {
                        // Each receiver gets its own header, timestamp and indented copy of the
                        // message. Three receivers therefore produce three copies of the same
                        // text.
                        foreach (Contact c in _receivers) //我要发给好友列表里联系人
                        {
                            if (c is AddressBookContact && !string.IsNullOrEmpty(((AddressBookContact)c).Name)) //优先显示通讯录姓名
                            {
                                info += ((AddressBookContact)c).Name + "<" + ((AddressBookContact)c).MobileNo + ">";
                            }
                            else
                            {
                                // Falls back to the value stored for this contact in _sendees.
                                info += this._sendees[c];  //显示手机/姓名/账号
                            }

                            // The prefix is added inside the loop; resetting info at the end of
                            // each pass keeps one receiver's header from carrying over into the
                            // next.
                            info = "发送给 " + info;

                            //首行不缩进
                            this._historyChatManager.SelectionIdent = 0;
                            this._historyChatManager.AppendRichTextPlainString(info, f, Color.FromArgb(128, 128, 128));

                            this._historyChatManager.SelectionStart = this._historyChatManager.Length;
                            this._historyChatManager.AppendRichTextPlainString(string.Format("({0}):", DateTime.Now.ToString("yyyy-MM-dd HH:mm")), f, Color.FromArgb(128, 128, 128));
                            this._historyChatManager.AppendCRLF();

                            //缩进
                            this._historyChatManager.SelectionIdent = this._richIdentity;
                            this._historyChatManager.InsertString(this.rtfHistory.TextLength, EncodeString(msg), SystemEmoticons.EmoticonSize, null, false, false);
                            this._historyChatManager.AppendCRLF();
                            //添加完每一条清空info
                            info = "";
                        }
                    }
                    // Checked after all appends: focus is handed back to the history box only if
                    // it holds focus at this point.
                    if (this.rtfHistory.Focused)
                    {
                        this.rtfHistory.Focus();
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
            }
            finally
            {
                // Disposing in finally releases the font even when an append throws.
                f.Dispose();
                f = null;
            }
        }

        /// <summary>
        /// Handles two window messages. A display change repositions the form and skips base
        /// processing entirely. The first paint triggers a one-time refresh of both rich text boxes
        /// and scrolls the history to its end. Every other message, including later paints, reaches
        /// base.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // 在PC客户端更改系统的分辨率后，立刻进行聊天操作，会出现XPander回到左退的问题。
            // 处理WM_DISPLAYCHANGE
            const int WM_DISPLAYCHANGE = 126;
            const int WM_PAINT = 15;

            if (m.Msg == WM_DISPLAYCHANGE)
            {
                ControlHelper.RepositionFormOnScreenSizeChanged(this);

                // Returning here means base.WndProc never sees WM_DISPLAYCHANGE.
                return;
            }
            // firstWMPaint is cleared before invalidating, so paints caused by these Invalidate
            // calls do not enter this branch again.
            if (m.Msg == WM_PAINT && firstWMPaint)
            {
                //通知相关的lable，需要重画，以适应字符集的要求
                firstWMPaint = false;

                this.rtfHistory.Invalidate();
                rtfInput.Invalidate();

                // Scrolling on the first paint shows the latest history entry when the window
                // first appears.
                historyVScrollBar.Scroll2End();

                System.Diagnostics.Trace.WriteLine("ConversationWindow_WM.PAINT");
            }
            // This runs for every message that is not a display change, not only for paints, so
            // both sendee text boxes are invalidated on each one.
            this.txtSendeeMobileNo.Invalidate();
            this.txtSendeeName.Invalidate();

            base.WndProc(ref m);
        }
        /// <summary>
        /// Escape always closes the form, even when logged off. Every other key is dropped while
        /// the user is not logged on. Alt+H opens the message history when the toolbar history item
        /// is enabled; any other key goes to the base class.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            //不捕获其他几个关闭对话框的快捷键，留给基类去处理
            if (e.KeyCode == Keys.Escape)
            {
                this.Close();
                return;
            }
            //未登录时不能进行消息记录和发送消息的操作
            if (this.CurrentUser.Status != UserAccountStatus.Logon)
            {
                // Returning without calling base.OnKeyDown also suppresses the base class's
                // shortcuts while logged off.
                return;
            }

            if (e.Alt)
            {
                switch (e.KeyCode)
                {
                    //显示历史消息
                    case Keys.H:
                        if (this.tsHistory.Enabled == true)
                        {
                            this.ShowMessageHistory();
                        }
                        // Alt+H is consumed even when tsHistory is disabled; it is not passed to
                        // the base class.
                        break;
                    default:
                        base.OnKeyDown(e);
                        break;
                }
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        #region Toolbar相关操作
        /// <summary>
        /// XOR flips only the HAlignLeft bit and leaves the vertical bit alone. For example, a
        /// state holding just HAlignLeft becomes zero, which hides the right panel. The full state
        /// is saved before layout is reapplied.
        /// </summary>
        private void pictShowRight_Click(object sender, System.EventArgs e)
        {
            _folderNavigator.State ^= WndlessFolder.FolderState.HAlignLeft;
            UserConversationSetting.WindowState = (int)this._folderNavigator.State;

            // Layout is recomputed from the bits because panel visibility is not stored anywhere
            // else.
            InitNavigaorSetup();
            InitControlVisible();

            // Repaints the send panel, whose Paint handler draws it, after the layout change.
            this.pnlSend.Invalidate();
        }

        /// <summary>
        /// Shows a right arrow while the right panel is visible, since a click hides it, and a left
        /// arrow while it is hidden.
        /// </summary>
        private void pictShowRight_MouseEnter(object sender, System.EventArgs e)
        {
            this.pictShowRight.BackgroundImage = Resources.纵向分割线_触摸状态;
            if (this.pnlRight.Visible)
            {
                pictShowRight.Image = Resources.箭头_向右;
            }
            else
            {
                pictShowRight.Image = Resources.箭头_向左;
            }
        }

        private void pictShowRight_MouseLeave(object sender, System.EventArgs e)
        {
            // Clearing both images leaves this splitter blank when not hovered, while the
            // horizontal splitter gets a default background back.
            this.pictShowRight.BackgroundImage = null;
            pictShowRight.Image = null;
        }

        private void pictShowRight_MouseHover(object sender, System.EventArgs e)
        {
            // Tooltip text follows the current visibility, so it always describes what the next
            // click will do.
            if (this.pnlRight.Visible)
            {
                this.ttShowTool.SetToolTip(pictShowRight, StringTable.Conversation.pictShowRightHide);
            }
            else
            {
                this.ttShowTool.SetToolTip(pictShowRight, StringTable.Conversation.pictShowRightShow);
            }
        }

        /// <summary>
        /// The right panel is shown when HAlignLeft is set; the top panel is shown when VAlignTop
        /// is clear. Scroll state is captured first so the history view can be put back after the
        /// resize.
        /// </summary>
        private void InitNavigaorSetup()
        {
            // Captured before the panels change, because resizing the history area can change both
            // the scroll position and the scrollbar's visibility.
            this.isScroll2EndBeforeNavSetup = this.historyVScrollBar.AlreadyScroll2End;
            this.isShowedVScrollBarBeforeNavSetup = this.historyVScrollBar.Visible;

            bool pnlRightVisible = ((this._folderNavigator.State & WndlessFolder.FolderState.HAlignLeft) == WndlessFolder.FolderState.HAlignLeft);
            bool pnlTopVisible = !((this._folderNavigator.State & WndlessFolder.FolderState.VAlignTop) == WndlessFolder.FolderState.VAlignTop);

            this.pnlRight.Visible = pnlRightVisible;
            this.pnlTop.Visible = pnlTopVisible;

            // Simple conversation mode is on for both chat managers only when both panels are
            // hidden.
            this._historyChatManager.SimpleConversationMode = (pnlRightVisible || pnlTopVisible) ? false : true;
            this._inputChatManager.SimpleConversationMode = (pnlRightVisible || pnlTopVisible) ? false : true;

            // Minimum sizes: 250x350 when both panels are hidden, 410x500 when only the top panel
            // shows, and 550x500 whenever the right panel shows.
            if (!pnlRightVisible && !pnlTopVisible)
            {
                this.MinimumSize = new Size(250, 350);
            }
            else if (!pnlRightVisible)
                this.MinimumSize = new Size(410, 500);
            else
                this.MinimumSize = new Size(550, 500);

            this.InitControlVisible();

            // Refreshes the history box at its new size before the scroll decision below.
            this.rtfHistory.Refresh();

            // When a scrollbar was showing, the view jumps to the end only if it was already at
            // the end and a scrollbar is still visible, which keeps a position the user scrolled
            // to. When no scrollbar was showing, all text fit, so the view always scrolls to the
            // end.
            if (this.isShowedVScrollBarBeforeNavSetup)
            {
                if (this.isScroll2EndBeforeNavSetup && this.historyVScrollBar.Visible)
                    this._historyChatManager.ScrollToEnd();
            }
            else
                this._historyChatManager.ScrollToEnd();
        }

        /// <summary>
        /// 根据导航栏状态，显示或隐藏发送按钮
        /// </summary>
        private void InitControlVisible()
        {
            // The send button is hidden only when both panels are hidden, the same condition that
            // turns on simple conversation mode.
            if (!this.pnlTop.Visible && !this.pnlRight.Visible)
            {
                this.btnSend.Visible = false;
            }
            else
            {
                this.btnSend.Visible = true;
            }
        }

        /// <summary>
        /// Creates the navigator at the left edge, level with the top of scMain, restores the saved
        /// state from UserConversationSetting.WindowState and applies the layout. Exceptions are
        /// logged, not rethrown, so the window still opens.
        /// </summary>
        private void InitNavigatorControl()
        {
            try
            {
                this._folderNavigator = new WndlessFolder();
                _folderNavigator.Cursor = System.Windows.Forms.Cursors.Hand;
                _folderNavigator.Location = new Point(1, scMain.Top);
                _folderNavigator.FolderColor = Color.White;
                _folderNavigator.TriangleSize = new Size(5, 3);
                // The stored int is the same value written by the two splitter click handlers.
                _folderNavigator.State = (WndlessFolder.FolderState)UserConversationSetting.WindowState;
                InitNavigaorSetup();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        #endregion

        #region 纵向方向状态相关操作
        /// <summary>
        /// Flips only the VAlignTop bit. Because the top panel shows when this bit is clear,
        /// setting the bit hides the panel.
        /// </summary>
        private void pictShowToolStrip_Click(object sender, System.EventArgs e)
        {
            _folderNavigator.State ^= WndlessFolder.FolderState.VAlignTop;

            UserConversationSetting.WindowState = (int)this._folderNavigator.State;
            InitNavigaorSetup();
            InitControlVisible();
        }

        private void pictShowToolStrip_MouseEnter(object sender, System.EventArgs e)
        {
            this.pictShowToolStrip.BackgroundImage = Zenmevio.Client.Pc.Properties.Resources.横向分割线_触摸状态;
            if (this.pnlTop.Visible)
            {
                // Up arrow while the top panel is visible, down arrow while it is hidden.
                pictShowToolStrip.Image = Resources.箭头_向上;
            }
            else
            {
                pictShowToolStrip.Image = Resources.箭头_向下;
            }
        }

        private void pictShowToolStrip_MouseLeave(object sender, System.EventArgs e)
        {
            // Puts the default horizontal splitter background back instead of clearing it.
            this.pictShowToolStrip.BackgroundImage = Zenmevio.Client.Pc.Properties.Resources.横向分割线_默认状态;
            pictShowToolStrip.Image = null;

        }

        private void pictShowToolStrip_MouseHover(object sender, System.EventArgs e)
        {
            if (this.pnlTop.Visible)
            {
                this.ttShowTool.SetToolTip(pictShowToolStrip, StringTable.Conversation.pictShowToolHide);
            }
            else
            {

                this.ttShowTool.SetToolTip(pictShowToolStrip, StringTable.Conversation.pictShowToolShow);
            }
        }
        #endregion

        #region 定时发送相关操作
        private void chkTimingSms_CheckStateChanged(object sender, EventArgs e)
        {
            // The time selector shows only for Checked; Unchecked and Indeterminate both hide it.
            this.timeSelector.Visible = this.chkTimingSms.CheckState == CheckState.Checked;
        }
        #endregion

        #region 接收人相关
        private void tsSendeeAddBuddy_Click(object sender, EventArgs e)
        {
            // Passes the selected item's ItemString as the mobile number to the add-buddy window,
            // with ContactType.All.
            buddylistbox_item<ItemContactWithNo> selectedItem = this._lstContacts.SelectedItem as buddylistbox_item<ItemContactWithNo>;
            string mobileNo = selectedItem.context.ItemString;
            this._frameworkWnd.ContactManager.ShowAddBuddyWindow(this, mobileNo, null, string.Empty, null, Zenmevio.Common.ContactType.All);
        }

        private void tsSendeeAddToAddressBook_Click(object sender, EventArgs e)
        {
            buddylistbox_item<ItemContactWithNo> selectedItem = this._lstContacts.SelectedItem as buddylistbox_item<ItemContactWithNo>;
            // Opens the address-book editor only when the item carries a contact;
            // menuSendee_Opening disables this item for address-book contacts.
            if (selectedItem.context.ItemContact != null)
                this._frameworkWnd.AddressBookManager.ShowEditAddressBookContact(selectedItem.context.ItemContact);
        }

        private void tsSendeeInviteFetiom_Click(object sender, EventArgs e)
        {
            buddylistbox_item<ItemContactWithNo> selectedItem = this._lstContacts.SelectedItem as buddylistbox_item<ItemContactWithNo>;
            // Uses the selected item's mobile number for the invitation window, with this form as
            // owner.
            string mobileNo = selectedItem.context.ItemString;
            this._frameworkWnd.ContactManager.ShowInviteIICWindow(mobileNo, this);
        }

        private void tsSendeeAddToBlack_Click(object sender, EventArgs e)
        {
            buddylistbox_item<ItemContactWithNo> selectedItem = this._lstContacts.SelectedItem as buddylistbox_item<ItemContactWithNo>;
            // When the item is an address-book entry linked to a contact, that linked contact is
            // blocked. Otherwise the item's own contact is blocked, but only if the current user's
            // contact list holds a contact with the same InternalId.
            AddressBookContact addressBookContact = selectedItem.context.ItemContact as AddressBookContact;
            if (addressBookContact != null && addressBookContact.Contact != null)
            {
                this.BlockContact(addressBookContact.Contact);
            }
            else
            {
                if (this.CurrentUser.ContactList.FindContactByInternalID(selectedItem.context.ItemContact.InternalId) != null)
                {
                    this.BlockContact(selectedItem.context.ItemContact);
                }
            }
        }

        /// <summary>
        /// Flips whether the user's identity is open to the buddy with this mobile number. Nothing
        /// happens for an empty number, the user's own number, or a number not in the buddy list.
        /// </summary>
        private void tsSendeeOpenMobileNo_Click(object sender, EventArgs e)
        {
            buddylistbox_item<ItemContactWithNo> selectedItem = this._lstContacts.SelectedItem as buddylistbox_item<ItemContactWithNo>;
            string mobileNo = selectedItem.context.ItemString;

            if (string.IsNullOrEmpty(mobileNo))
            {
                return;
            }

            if (mobileNo == this.CurrentUser.MobileNo)
            {
                return;
            }
            Contact contact = this.CurrentUser.ContactList.FindBuddyByMobileNo(mobileNo);
            if (contact == null)
            {
                return;
            }
            // Subscribes before starting the async change, so contact_FinalPremissionChanged
            // receives the result.
            contact.FinalPremissionChanged += new EventHandler(this.contact_FinalPremissionChanged);
            contact.AsyncChangePermissionIdentity(!contact.IsOpenIdentity);
        }

        /// <summary>
        /// Sets the menu items' enabled state from the selected recipient. Example: a number that
        /// is neither a buddy nor the user's own enables invite, disables open-number, and enables
        /// add-buddy only if no mobile buddy has that number. A buddy's number disables invite and
        /// enables open-number, checked when that buddy's identity is open.
        /// </summary>
        private void menuSendee_Opening(object sender, CancelEventArgs e)
        {
            buddylistbox_item<ItemContactWithNo> selectedItem = this._lstContacts.SelectedItem as buddylistbox_item<ItemContactWithNo>;
            Contact contact = selectedItem.context.ItemContact;
            string mobileNo = selectedItem.context.ItemString;

            if (contact == null)
            {
                // Leaving early keeps whatever states the items had from the previous opening.
                return;
            }
            if (string.IsNullOrEmpty(mobileNo))
            {
                return;
            }

            Contact buddy = this.CurrentUser.ContactList.FindBuddyByMobileNo(mobileNo);
            this.tsSendeeInviteFetion.Enabled = (buddy == null && this.CurrentUser.MobileNo != mobileNo);
            this.tsSendeeOpenMobileNo.Enabled = !this.tsSendeeInviteFetion.Enabled && this.CurrentUser.MobileNo != mobileNo;
            this.tsSendeeOpenMobileNo.Checked = (buddy != null && buddy.IsOpenIdentity);
            this.tsSendeeAddBuddy.Enabled = this.tsSendeeInviteFetion.Enabled && this.CurrentUser.ContactList.FindMobileBuddyByMobileNo(mobileNo) == null && this.CurrentUser.MobileNo != mobileNo;
            this.tsSendeeAddToAddressBook.Enabled = !(contact is AddressBookContact);
            // The block item's label depends on whether the contact is already on the blacklist.
            tsAddToBlack.Text = (contact != null && contact.IsInBlackList) ? "移出黑名单" : "加入黑名单";
        }


        /// <summary>
        /// Returns the first key of _sendees whose number matches. Address-book entries are
        /// compared by MobileNo; other contacts by Uri.MobileNo, then by PersonalInfo.MobileNo.
        /// Returns null for empty input or when nothing matches.
        /// </summary>
        private Contact GetContactByMoblieNo(string mobileNo)
        {
            if (string.IsNullOrEmpty(mobileNo))
            {
                return null;
            }

            AddressBookContact abContact = null;

            foreach (Contact c in _sendees.Keys)
            {
                if (c is AddressBookContact)
                {
                    abContact = c as AddressBookContact;
                    if (abContact.MobileNo == mobileNo)
                    {
                        return abContact;
                    }
                    else
                    {
                        // A non-matching address-book entry skips the Uri and PersonalInfo checks
                        // meant for other contacts.
                        continue;
                    }
                }
                else
                {
                    if (c.Uri.MobileNo == mobileNo)
                    {
                        return c;
                    }

                    if (c.PersonalInfo.MobileNo == mobileNo)
                    {
                        return c;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// True when any entry in the current user's address book has this exact mobile number
        /// string.
        /// </summary>
        private bool IsAddressBookContact(string mobileNo)
        {
            if (string.IsNullOrEmpty(mobileNo))
            {
                return false;
            }

            foreach (AddressBookContact c in _frameworkWnd.AccountManager.CurrentUser.AddressBookList.Contacts)
            {
                if (c.MobileNo == mobileNo)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            // Every handler removal below runs whether or not disposing is true, so these events
            // stop calling into this form. Only the designer components are released
            // conditionally.
            if (this._SendDirectSmsAction != null)
            {
                this._SendDirectSmsAction = null;
            }

            this.scMain.SplitterMoving -= new SplitterCancelEventHandler(scMain_SplitterMoving);
            this.scMain.SplitterMoved -= new SplitterEventHandler(scMain_SplitterMoved);

            this.pnlSend.Paint -= new PaintEventHandler(pnlSend_Paint);

            this.MaximizeBegin -= new EventHandler(DirectSmsForm_MaximizeBegin);
            this.MaximizeEnd -= new EventHandler(DirectSmsForm_MaximizeEnd);
            this.RestoreBegin -= new EventHandler(DirectSmsForm_RestoreBegin);
            this.RestoreEnd -= new EventHandler(DirectSmsForm_RestoreEnd);

            this.CurrentUser.PersonalInfo.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(this.PersonalInfo_PropertiesChanged);
            this.UserConversationSetting.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(ConversationSetting_PropertiesChanged);

            this.CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);

            this.CurrentUser.Configuration.UserSetting.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(UserSetting_PropertiesChanged);

            this.lblTooltip.LinkButtonClick -= new ChatEditClickEventHandler(this.lblTooltip_LinkButtonClick);
            this.lblTooltip.LinkClick -= new ChatEditClickEventHandler(this.lblTooltip_LinkClick);

            // Only picContact is null-checked; every other publisher here is used as is.
            if (this.picContact != null)
            {
                this.picContact.PortraitMouseMove -= new EventHandler(picContact_PortraitMouseMove);
                this.picContact.PortraitMouseLeave -= new EventHandler(picContact_PortraitMouseLeave);
                this.picContact.PortraitClicked -= new EventHandler(picContact_PortraitClicked);
            }

            this.comboBoxSign.LostFocus -= new EventHandler(this.comboBoxSign_LostFocus);
            this.comboBoxSign.KeyDown -= new KeyEventHandler(this.comboBoxSign_KeyDown);

            this.picOwner.PortraitMouseMove -= new EventHandler(picOwner_PortraitMouseMove);
            this.picOwner.PortraitMouseLeave -= new EventHandler(picOwner_PortraitMouseLeave);
            this.picOwner.PortraitClicked -= new EventHandler(picCurrentUser_Click);

            this._historyChatManager.LinkClick -= new ChatEditClickEventHandler(historyChat_LinkClick);
            this._historyChatManager.LinkButtonClick -= new ChatEditClickEventHandler(historyChatManager_LinkButtonClick);           
            this._historyChatManager.BeforeContextMenuShow -= new BeforeContextMenuShowHandler(_historyChatManager_BeforeContextMenuShow);

            this._inputChatManager.LinkClick -= new ChatEditClickEventHandler(_inputChatManager_LinkClick);
            this._inputChatManager.BeforeContextMenuShow -= new BeforeContextMenuShowHandler(_inputChatManager_BeforeContextMenuShow);
            this._inputChatManager.KeyDown -= new KeyEventHandler(_inputChatManager_KeyDown);

            this.Activated -= new EventHandler(This_ActivatedOrShown);
            this.Shown -= new EventHandler(This_ActivatedOrShown);

            this._lstContacts.MouseClick -= new MouseEventHandler(_lstContacts_MouseClick);
            this._lstContacts.LostFocus -= new EventHandler(_lstContacts_LostFocus);
            this._lstContacts.MouseLeave -= new EventHandler(_lstContacts_MouseLeave);
            this._lstContacts.MouseMove -= new MouseEventHandler(_lstContacts_MouseMove);

            // components is disposed only when disposing is true.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // Base cleanup runs last, after all handlers have been detached.
            base.Dispose(disposing);
        }
        #endregion
    }
}
