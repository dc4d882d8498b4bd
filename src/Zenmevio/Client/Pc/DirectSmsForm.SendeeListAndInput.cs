/*
 * Builds and drives the recipient list and the text input of a direct-SMS conversation window,
 * along with the hint bar, window settings and the message history. The contact list is created
 * lazily in a bordered panel. Its mouse handlers pick the cursor, show the edit dialog or set up
 * the context menu. A timer callback positions a tip window next to the selected row. Input
 * handlers enforce the SMS length limit, carry the caret font forward and route clipboard commands
 * to the input or history chat managers. AppendMessage writes a grey header and timestamp, then
 * the message body, into the history.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls.Conversation;
using Zenmevio.Client.Pc.BizControls;
using WelreTia;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils.Win32;
using Zenmevio.Client.Pc.WndlessControls;
using Zenmevio.Common;
namespace Zenmevio.Client.Pc
{
	public partial class DirectSmsForm : BaseConversationWindow
	{
        /// <summary>
        /// Built lazily on first read: creates the drawer and the list, wraps the list in a panel
        /// and wires its events. Methods that touch `_lstContacts` directly, such as the mouse
        /// handlers and the tip timer, rely on this getter having run first;
        /// CalculateMultiLstHeight instead checks for null.
        /// </summary>
        private listbox_widget_t<buddylistbox_item<ItemContactWithNo>> lstContacts
        {
            get
            {
                if (_lstContacts == null)
                {
                    // The drawer is created here too, so CalculateMultiLstHeight sees
                    // `_buddy_list_drawer` as non-null only once the list exists.
                    _buddy_list_drawer = new buddylist_drawer<ItemContactWithNo>();
                    _buddy_list_drawer.border_color = Color.FromArgb(164, 170, 220);

                    this._lstContacts = new listbox_widget_t<buddylistbox_item<ItemContactWithNo>>();
                    this._lstContacts.LostFocus += new EventHandler(_lstContacts_LostFocus);

                    this._lstContacts.FormattingEnabled = true;
                    this._lstContacts.Location = new System.Drawing.Point(0, this.scMain.Top);
                    this._lstContacts.Name = "lstContacts";
                    this._lstContacts.Size = new System.Drawing.Size(115, 160);
                    this._lstContacts.TabIndex = 2;
                    this._lstContacts.drawer = _buddy_list_drawer;
                   
                    this._lstContacts.AllowDrop = true;
                    this._lstContacts.Cursor = System.Windows.Forms.Cursors.Hand;
                     
                    this._lstContacts.BorderStyle = System.Windows.Forms.BorderStyle.None;

                   
                    // The list fills its panel, and the panel keeps a 1-pixel padding in the
                    // drawer's border color, so that padding reads as a one-pixel frame around the
                    // list.
                    this._lstContacts.Dock = DockStyle.Fill;

                    Panel pnlContacts = new Panel() { BackColor = Color.FromArgb(164, 170, 220) };
                   
                    pnlContacts.Controls.Add(this._lstContacts);

                    pnlContacts.Location = new System.Drawing.Point(0, 0);
                    pnlContacts.Name = "pnlListContacts";
                    pnlContacts.Padding = new System.Windows.Forms.Padding(1,1,1,1);
                    pnlContacts.Size = new System.Drawing.Size(115, 160);
                    // Docked to the top of pnlRight; its height is not fixed and is recomputed by
                    // CalculateMultiLstHeight from the item count.
                    pnlContacts.Dock = System.Windows.Forms.DockStyle.Top;
                    pnlContacts.TabIndex = 1;
                    pnlContacts.Controls.Add(this._lstContacts);                   
                    this.pnlRight.Controls.Add(pnlContacts);

                    // Every resize of the form recomputes the panel height, so the visible rows
                    // track the splitter area.
                    this.SizeChanged += delegate { CalculateMultiLstHeight(); };

                    this._lstContacts.ContextMenuStrip = this.menuSendee;
                    this._lstContacts.MouseClick += new MouseEventHandler(_lstContacts_MouseClick);
                    this._lstContacts.LostFocus += new EventHandler(_lstContacts_LostFocus);
                    this._lstContacts.MouseLeave += new EventHandler(_lstContacts_MouseLeave);
                    this._lstContacts.MouseMove += new MouseEventHandler(_lstContacts_MouseMove);
                }
                return _lstContacts;
            }
        }

        /// <summary>
        /// Shows the hand cursor only over rows whose contact is an AddressBookContact, which are
        /// the rows a left click opens for editing; empty space and other rows get the default
        /// cursor.
        /// </summary>
        void _lstContacts_MouseMove(object sender, MouseEventArgs e)
        {           
            buddylistbox_item<ItemContactWithNo> mouseHoveredItem = this.GetMouseHoveredItem(e.Location);
            if (mouseHoveredItem != null && mouseHoveredItem.context.ItemContact is AddressBookContact)
            {
                this._lstContacts.Cursor = Cursors.Hand;
            }
            else
                this._lstContacts.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Scans the rows in order and returns the first one whose rectangle contains the point,
        /// given in list client coordinates. It returns null when no row contains it, for example
        /// below the last item.
        /// </summary>
        private buddylistbox_item<ItemContactWithNo> GetMouseHoveredItem(Point pt)
        {
            for (int i = 0; i < this._lstContacts.Items.Count; i++)
            {
                if (this._lstContacts.GetItemRectangle(i).Contains(pt))
                {
                    return this._lstContacts.Items[i] as buddylistbox_item<ItemContactWithNo>;
                }
            }
            return null;
        }

        /// <summary>
        /// Leaving the list hides the shared tip window if one exists; a missing tip form is
        /// ignored.
        /// </summary>
        void _lstContacts_MouseLeave(object sender, EventArgs e)
        {
            Tip_Form form = Tip_Builder.Instance(this._frameworkWnd).TipForm;
            if (form == null) return;
            form.Hide();
        }

        /// <summary>
        /// Sizes the panel around the list: whole rows plus the top and bottom padding, capped near
        /// the space left in scMain after picOwner and one row. Example: scMain 400, picOwner 100,
        /// itemheight 20 gives a limit of 280. With 20 items (400 &gt; 280) the usable height is
        /// 278, Ceiling(278/20)=14 rows, and the panel is 14*20+2=282. With 5 items the panel is
        /// 5*20+2=102. Nothing changes when the limit is zero or negative.
        /// </summary>
        private void CalculateMultiLstHeight()
        {
            if (this._lstContacts != null && this._buddy_list_drawer != null)
            {
                int height = this.scMain.Height - this.picOwner.Height - this._buddy_list_drawer.itemheight;
                if (height > 0)
                {
                    if (this.lstContacts.Items.Count * this._buddy_list_drawer.itemheight > height)
                    {
                        if (this._buddy_list_drawer.itemheight != 0)
                        {
                            int totalheight = height - ( this._lstContacts.Parent.Padding.Top + this._lstContacts.Parent.Padding.Bottom);
                            // Rounds up, so the last row may be partly hidden rather than leaving
                            // a gap below it.
                            int itemscount = (int)Math.Ceiling( (double)totalheight / (double)this._buddy_list_drawer.itemheight);
                            this._lstContacts.Parent.Height = itemscount * this._buddy_list_drawer.itemheight + this._lstContacts.Parent.Padding.Top + this._lstContacts.Parent.Padding.Bottom;
                        }
                        else
                            this._lstContacts.Parent.Height = height;
                    }
                    else
                    {
                        this._lstContacts.Parent.Height = this.lstContacts.Items.Count * this._buddy_list_drawer.itemheight + this._lstContacts.Parent.Padding.Top + this._lstContacts.Parent.Padding.Bottom;
                    }
                }                
            }
        }

        /// <summary>
        /// Acts as a one-shot tick: it unregisters itself before doing anything, so each
        /// registration produces at most one tip check.
        /// </summary>
        void OnTipTimerTick(object sender, EventArgs e)
        {
            Zenmevio.Utils.GlobalTimer.Unregister(OnTipTimerTick);
            if (!this.IsHandleCreated || this.IsDisposed)
                return;
            Tip_Form tipform = Tip_Builder.Instance(this._frameworkWnd).TipForm;
            if (tipform == null)
                return;
            // If the tip is already showing and the cursor is over it, the tip stays and nothing
            // more happens. If the cursor is elsewhere, the tip is hidden and may be shown again
            // below for the current selection.
            if (tipform.Visible)
            {
                if (!tipform.Bounds.Contains(Cursor.Position))
                {
                    tipform.Hide();
                }
                else
                {
                    return;
                }
            }

            // A tip is only shown while this form is the foreground window.
            if (this.Handle != NativeMethods.GetForegroundWindow())
                return;

            if (!tipform.Visible)
            {
                tipform.Font = this.Font;
                buddylistbox_item<ItemContactWithNo> selitem = this._lstContacts.SelectedItem as buddylistbox_item<ItemContactWithNo>;
                if (selitem.context.ItemContact == null)
                    return;
                Rectangle selectGrid = this._lstContacts.GetItemRectangle(this._lstContacts.SelectedIndex);
                // The tip rectangle starts to the right of the list, offset by the list width, the
                // tip's own width and 5 pixels. It is aligned vertically with the selected row's Y
                // and takes the list's width and height.
                Tip_Builder.Instance(this._frameworkWnd).ShowTipForm(this._lstContacts,  new Rectangle(this.lstContacts.Bounds.X + this.lstContacts.Bounds.Width + tipform.Width + 5,
                    selectGrid.Y, this._lstContacts.Bounds.Width, this._lstContacts.Bounds.Height), selitem.context.ItemContact);
            }
        }

        /// <summary>
        /// Left click opens the address-book edit dialog for an AddressBookContact. Right click on
        /// a selected row enables menu items by contact kind and shows the menu. Any exception is
        /// logged, not rethrown.
        /// </summary>
        void _lstContacts_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    buddylistbox_item<ItemContactWithNo> item = _lstContacts.SelectedItem as buddylistbox_item<ItemContactWithNo>;
                    if (item.context.ItemContact is AddressBookContact)
                    {
                        _frameworkWnd.AddressBookManager.ShowEditAddressBookContact(item.context.ItemContact, this);
                    }
                }
                else if (e.Button == MouseButtons.Right)
                {
                    if (this._lstContacts.SelectedItem != null)
                    {
                        buddylistbox_item<ItemContactWithNo> item = _lstContacts.SelectedItem as buddylistbox_item<ItemContactWithNo>;
                        AddressBookContact ctact = item.context.ItemContact as AddressBookContact;
                        // Address-book contacts can only be added as buddies. Any other contact
                        // can instead be added to the address book or opened by mobile number.
                        if (ctact != null)
                        {
                            this.tsSendeeAddBuddy.Enabled = true;

                            this.tsSendeeAddToAddressBook.Enabled = false;
                            this.tsSendeeOpenMobileNo.Enabled = false;
                        }
                        else
                        {
                            this.tsSendeeAddBuddy.Enabled = false;

                            this.tsSendeeAddToAddressBook.Enabled = true;
                            this.tsSendeeOpenMobileNo.Enabled = true;
                        }

                        // Inviting is enabled for every non-address-book contact, and for
                        // address-book contacts only when `EnableInviteZenmevio` is set.
                        if (ctact == null || item.context.ItemContact.EnableInviteZenmevio)
                        {
                            this.tsSendeeInviteFetion.Enabled = true;
                        }
                        else
                            this.tsSendeeInviteFetion.Enabled = false;
                        // The menu is shown at the click's X/Y coordinates, relative to the form's
                        // Parent control.
                        this._lstContacts.ContextMenuStrip.Show(this.Parent, e.X, e.Y);
                        
                    }
                }
            }
            catch (Exception exc)
            {
                ClientLogger.WriteException(exc);
            }
        }

        /// <summary>
        /// Alt+S sends only when the send button is enabled, and otherwise does nothing. The paste
        /// shortcuts are handled only while the input has focus. Every other key goes to the
        /// history chat manager. Paste and Alt+S are therefore never forwarded to the history.
        /// </summary>
        private void DirectSmsForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Alt && e.KeyCode == Keys.S)
            {
                if (this.btnSend.Enabled)
                {
                    e.SuppressKeyPress = true;
                    this.SendMessage();
                }
            }
            else if ((e.Control && e.KeyCode == Keys.V) || (e.Shift && e.KeyCode == Keys.Insert))
            {
                if (this.rtfInput.Focused)
                {
                    // Pasting drops font formatting, and the length info is recomputed at once
                    // because the pasted text changes the count.
                    _inputChatManager.DoPasteWithNoFonts();
                    this.InitSMSInputInfo();//直接短信长度限制
                    e.Handled = true;
                    return;
                }
            }
            else
            {
                _historyChatManager.SendKeys(e.KeyCode, e.Modifiers);
            }
        }
        /// <summary>
        /// `flag` guards against re-entry. When an overlong signature is rejected, `flag` is set
        /// false before the box is unchecked, so the CheckedChanged raised by that unchecking only
        /// resets `flag` to true and skips the rest.
        /// </summary>
        private void chkSign_CheckedChanged(object sender, EventArgs e)
        {
            if (flag)
            {
                if (this.chkSign.Checked)
                {
                    // The signature costs its length plus 1 for the ':' separator. Example: a
                    // 3-character signature on 178 characters of text gives 178+3+1=182; if
                    // MaxLength is 180, the warning appears and the box is unchecked.
                    if (rtfInput.TextLength + comboBoxSign.Text.Length + 1 > rtfInput.MaxLength)
                    {
                        ZenmevioMessageBox msgbox = new ZenmevioMessageBox(this, "使用签名后，您的直接短信字数超过上限", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        msgbox.Text = "直接短信录入提示";
                        ControlHelper.ShowDialogCenterOnParent(msgbox, this);
                        flag = false;
                        this.chkSign.Checked = false;

                        return;
                    }

                    // While signing, the input's limit shrinks by the signature plus separator.
                    // With messageMaxLength 180 and a 3-character signature, MaxLength becomes
                    // 176. The message count is computed on "signature:text", as it would be sent.
                    this.rtfInput.MaxLength = this.messageMaxLength - comboBoxSign.Text.Length - 1;
                    int messagecount = 0;
                    string msg = comboBoxSign.Text + ":" + rtfInput.Text;
                    messagecount = GetMessageCount(msg);
                    this.lblSMSSendInfo.Text = string.Format(StringTable.Conversation.DirectSmsInputInfo, this.messageMaxLength, rtfInput.TextLength + comboBoxSign.Text.Length + 1, messagecount);
                    comboBoxSign.Enabled = true;
                }
                else
                {
                    // Unchecking restores the full limit. The count stays 0 for empty input
                    // instead of calling GetMessageCount.
                    this.rtfInput.MaxLength = this.messageMaxLength;
                    int messagecount = 0;
                    if (rtfInput.TextLength > 0)
                    {
                        messagecount = GetMessageCount(rtfInput.Text);
                    }
                    this.lblSMSSendInfo.Text = string.Format(StringTable.Conversation.DirectSmsInputInfo, this.messageMaxLength, rtfInput.TextLength, messagecount);
                    comboBoxSign.Enabled = false;
                }
            }
            else
                flag = true;
        }

       

        /// <summary>
        /// The handler detaches itself first because Select and SelectionStart below raise
        /// SelectionChanged again; the outer finally always reattaches it.
        /// </summary>
        private void rtfInput_SelectionChanged(object sender, EventArgs e)
        {
            try
            {
                rtfInput.SelectionChanged -= new EventHandler(rtfInput_SelectionChanged);

                // Only when the caret sits at the end with nothing selected: the font of the last
                // character is copied to the caret, so newly typed text keeps the preceding style.
                // ForeColor is saved before the temporary selection and restored afterwards.
                if (rtfInput.SelectionStart == this.rtfInput.TextLength && string.IsNullOrEmpty(this.rtfInput.SelectedText))
                {
                    try
                    {
                        try
                        {
                            rtfInput.HideFocusSelection(true, false);
                            int start = rtfInput.SelectionStart;
                            Font font = null;

                            // At position 0 this selects from -1; any exception in this block is
                            // swallowed by the empty catch, and the focus-selection hiding is
                            // still undone in the finally.
                            rtfInput.Select(start - 1, 1);

                            font = rtfInput.SelectionFont;
                            Color foreColor = _inputChatManager.ForeColor;

                            rtfInput.SelectionStart = start;
                            rtfInput.SelectionFont = font;
                            _inputChatManager.ForeColor = foreColor;                        
                        }
                        catch { }
                    }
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

        private void tsInputChatUndo_Click(object sender, EventArgs e)
        {
            if (this.rtfInput.Focused)
            {
                _inputChatManager.DoUndo();
            }
        }

        private void tsInputChatCut_Click(object sender, EventArgs e)
        {
            if (this.rtfInput.Focused)
            {
                _inputChatManager.DoCut();
            }
        }

        /// <summary>
        /// Copy and Select All fall back to the history pane when the input is not focused. Undo,
        /// cut, paste and delete act only on a focused input.
        /// </summary>
        private void tsInputChatCopy_Click(object sender, EventArgs e)
        {
            if (this.rtfInput.Focused)
            {
                _inputChatManager.DoCopy();
            }
            else
                _historyChatManager.DoCopy();
        }

        private void tsInputChatPaste_Click(object sender, EventArgs e)
        {
            if (this.rtfInput.Focused)
            {
                _inputChatManager.DoPaste();
            }
        }

        private void tsInputChatDelete_Click(object sender, EventArgs e)
        {
            if (this.rtfInput.Focused)
            {
                this.rtfInput.SelectedText = string.Empty;
            }
        }

        private void tsInputChatSelectALl_Click(object sender, EventArgs e)
        {
            if (this.rtfInput.Focused)
            {
                this.rtfInput.SelectAll();
            }
            else
                this.rtfHistory.SelectAll();
        }

        private void tsInputChangeFont_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Seeds the dialog with the input's current font and color and limits sizes to 6–128
        /// points. It applies the choice only on OK. Errors go to HandleException.
        /// </summary>
        private void SelectFont()
        {
            try
            {
               this.fontDialog.Font = _inputChatManager.SelectionFont;
               this.fontDialog.Color = _inputChatManager.ForeColor;
               this.fontDialog.AllowVectorFonts = false;

               this.fontDialog.AllowVerticalFonts = false;
               this.fontDialog.MinSize = 6;
               this.fontDialog.MaxSize = 128;

               if (this.fontDialog.ShowDialog(this) == DialogResult.OK)
               {
                   _inputChatManager.SelectionFont = this.fontDialog.Font;
                   _inputChatManager.ForeColor = this.fontDialog.Color;
               }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// A new ProposedData is built from the setting's OriginalValue with Value set to true,
        /// then assigned back. The menu check marks are updated by
        /// ConversationSetting_PropertiesChanged, not here.
        /// </summary>
        private void tsSendEnter_Click(object sender, EventArgs e)
        {
            ProposedData<bool> value = new ProposedData<bool>(UserConversationSetting.SendMessageByEnterKey.OriginalValue);
            value.Value = true;
            UserConversationSetting.SendMessageByEnterKey = value;            
        }

        private void tsSendCtrlEnter_Click(object sender, EventArgs e)
        {
            ProposedData<bool> value = new ProposedData<bool>(UserConversationSetting.SendMessageByEnterKey.OriginalValue);
            value.Value = false;
            UserConversationSetting.SendMessageByEnterKey = value;
        }

        /// <summary>
        /// Picks one hint for the tooltip bar, checking in order: disconnected, then direct SMS set
        /// to Reject, each of which replaces the charge text. After that come not-all-buddies,
        /// not-all-subscribed and can-open-mobile-number, each appending one link hint to
        /// chargeOneMessage. Only the first matching case applies. An empty result hides the bar.
        /// </summary>
        private void InitTooltipInfo()
        {
            if (this.IsDisposed)
                return;
            string info = this.chargeOneMessage;
            try
            {
                if (CurrentUser.Status != UserAccountStatus.Connected)
                {
                    info = StringTable.DirectSms.MyStatusIsDisconnected;                 
                }
                else if (CurrentUser.Configuration.UserSetting.DirectSMSRecSetting.Value == (int)RecDirectSmsMode.Reject)
                {
                    info = StringTable.DirectSms.ChangeDirectSMSSetting;
                }
                else if (!AllSendeesAreMyBuddy())
                {
                    info += StringTable.DirectSms.AddBuddy;
                }
                else if (!AllSendeesHaveSubscribedZenmevio())
                {
                    info += StringTable.DirectSms.InviteSubscribeZenmevio;
                }
                else if (EnableOpenMobileNo())
                {
                    info += StringTable.DirectSms.OpenMobileNo;
                }

                // Whether history was scrolled to the end is read before the bar changes
                // visibility, because the layout change can move it. The history is then scrolled
                // back to the end if it was there before.
                bool needScroll = this.historyVScrollBar.AlreadyScroll2End;
                lblTooltip.Visible = !string.IsNullOrEmpty(info); 
                if (lblTooltip.Visible)  
                  this.lblTooltip.BackColor = Color.FromArgb(249, 246, 219);
                lblTooltip.HTML = info;

                if (needScroll)
                {
                     rtfHistory.Refresh();
                     this.historyVScrollBar.Scroll2End();
                }
                info = null;
                this.rtfHistory.Invalidate();
            }
            catch (Exception ex)
            {
                bool needScroll = this.historyVScrollBar.AlreadyScroll2End;
                lblTooltip.Visible = false;
                if (needScroll)
                {
                    rtfHistory.Refresh();
                    this.historyVScrollBar.Scroll2End();
                }
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// True only with exactly one sendee whose number resolves, via FindContactByMsisdnEx, to a
        /// Buddy with an agreed relation and identity permission other than Deny. A null or empty
        /// sendee map, or more than one sendee, gives false.
        /// </summary>
        private bool EnableOpenMobileNo()
        {            
            if (this._sendees == null || this._sendees.Count != 1)
                return false;

            Contact _ico = null;
            foreach (Contact ct in this._sendees.Keys)
            {
                if (this._sendees.Count == 1)
                {
                    _ico = this.CurrentUser.ContactList.FindContactByMsisdnEx(this._sendees[ct],true);                 
                }
            }
            if (_ico != null && _ico.Type == ContactType.Buddy
                && _ico.RelationStatusIsAgree
                && _ico.Permissions.PermissionPointIdentity.FinalValue != (int)Zenmevio.Common.Permission.PermissionValue.Deny)
                return true;

            return false;
        }

        /// <summary>
        /// Any sendee whose number resolves to no contact gives false. So does one whose type is
        /// neither Buddy nor 128 and whose relation is not agreed. Otherwise the result is true
        /// only if at least one sendee has type 128 with an agreed relation. A null or empty map
        /// gives false.
        /// </summary>
        private bool SendeesAreBuddyOrMobileBuddy()
        {
            bool result = false;
            if (this._sendees != null)
            {
                foreach (Contact ct in this._sendees.Keys)
                {
                    Contact _ico = this.CurrentUser.ContactList.FindContactByMsisdnEx(this._sendees[ct], true);
                    if (_ico == null)
                        return false;
                    if (_ico.Type != ContactType.Buddy
                        && (int)_ico.Type != 128
                        && !_ico.RelationStatusIsAgree)
                        return false;
                    if ((int)_ico.Type == 128 && _ico.RelationStatusIsAgree)
                        result = true;
                }
            }
            return result;
        }
        
        /// <summary>
        /// OnClick is split at its first ':' into a command and the rest. Example: "OpenMobileNo:x"
        /// gives command "OpenMobileNo" and rest "x". A value with no colon is the whole command.
        /// Unknown commands do nothing. Errors go to HandleException, and 1 is returned in every
        /// case.
        /// </summary>
        private int lblTooltip_LinkButtonClick(object sender, ChatEditClickEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(e.OnClick))
                {
                    string arg = string.Empty;
                    string commond = string.Empty;
                    if (e.OnClick.Contains(":"))
                    {
                        commond = e.OnClick.Substring(0, e.OnClick.IndexOf(":"));
                        arg = e.OnClick.Substring(e.OnClick.IndexOf(":") + 1);
                    }
                    else
                        commond = e.OnClick;
                    switch (commond)
                    {
                        case "AddToFriend":
                            this.AddBuddy();                          
                            break;
                        case "InviteSubscribeZenmevio":
                            this.InviteIIC();
                            break;
                        case "OpenMobileNo":
                            this.OpenMolibeNo();
                            break;
                        case "ChangeDirectSMSSetting":
                            this.ChangeDirectSMSSetting();
                            break;
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            return 1;
        }
        private void ChangeDirectSMSSetting()
        {
            // Opens the options dialog at the "PsExtend" page, where the direct-SMS receive
            // setting that triggers this hint is changed.
            _frameworkWnd.ShowOptions("PsExtend");
        }

        /// <summary>
        /// Only hyperlink events are acted on: the link text is passed to ExecuteFile, and other
        /// event types are ignored.
        /// </summary>
        private int lblTooltip_LinkClick(object sender, ChatEditClickEventArgs e)
        {
            try
            {
                if (e.EventType == ChatEditEventType.hyperlink)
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

        /// <summary>
        /// Keeps the two send-key menu items mutually exclusive whenever the "EnterToSend" property
        /// changes, and ignores changes after the form is disposed.
        /// </summary>
        private void ConversationSetting_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            if (this.IsDisposed)
                return;
            if (e.ContainsProperty("EnterToSend"))
            {
                if (UserConversationSetting.SendMessageByEnterKey)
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
        }

        /// <summary>
        /// Size and position are saved only when not maximized, so a maximized size never becomes
        /// the restore size. Zero or negative values are skipped; a window at Left 0 keeps its
        /// previous LastX. The font is saved only if non-null, while the color is always saved.
        /// </summary>
        private void SaveWindowSetting()
        {
            try
            {
                UserConversationSetting.SendMessageByEnterKey.Value = this.tsSendEnter.Checked;
                if (this.WindowState != FormWindowState.Maximized)
                {
                    if (this.Height > 0)
                    {
                        UserConversationSetting.LastHeight = base.BaseHeight;
                    }
                    UserConversationSetting.LastInputAreaHeight = this.scMain.SplitterDistance;
                    if (this.Width > 0)
                    {
                        UserConversationSetting.LastWidth = base.BaseWidth;
                    }
                    if (this.Left > 0)
                    {
                        UserConversationSetting.LastX = this.Left;
                    }
                    if (this.Top > 0)
                    {
                        UserConversationSetting.LastY = this.Top;
                    }
                }
                if (_inputChatManager.SelectionFont != null)
                    UserConversationSetting.Font = _inputChatManager.SelectionFont;
                UserConversationSetting.Color = _inputChatManager.ForeColor;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Zero stands for "not saved": size is restored only if both height and width are
        /// non-zero, and position only if both X and Y are non-zero. The splitter is restored only
        /// once scMain has a positive height.
        /// </summary>
        internal void LoadWindowSetting()
        {
            try
            {
                if (!UserConversationSetting.SendMessageByEnterKey)
                {
                    this.tsSendCtrlEnter.Checked = true;
                    this.tsSendEnter.Checked= false;
                }
                if ((UserConversationSetting.LastHeight != 0) && (UserConversationSetting.LastWidth != 0))
                {
                    base.BaseWidth = UserConversationSetting.LastWidth; 
                    base.BaseHeight = UserConversationSetting.LastHeight;
                }

                if ((UserConversationSetting.LastX != 0) && (UserConversationSetting.LastY != 0))
                {
                    this.Left = UserConversationSetting.LastX;
                    this.Top = UserConversationSetting.LastY;
                }
                if ((UserConversationSetting.LastInputAreaHeight != 0) && (this.scMain.Height > 0))
                {
                    this.scMain.SplitterDistance = UserConversationSetting.LastInputAreaHeight;
                }
                _inputChatManager.SelectionFont = UserConversationSetting.Font;
                _inputChatManager.ForeColor = UserConversationSetting.Color;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Flashes the window if it is inactive or minimized. It then appends a grey header line
        /// with sender or receiver and a "yyyy-MM-dd HH:mm" timestamp at indent 0, then the encoded
        /// message at `_richIdentity` indent. Everything happens inside a Scroll2End scope over the
        /// history. The temporary font is always disposed.
        /// </summary>
        public void AppendMessage(string msg, bool isAccept, string smsType)
        {
            if (this.rtfHistory.IsDisposed)
                return;

            try
            {
                if (!this.BeActivated || this.WindowState == FormWindowState.Minimized)
                {
                    ControlHelper.FlashWindow(this);
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            Font font = new Font("宋体",10.5f);
            try
            {
                using (Scroll2End scroll = new Scroll2End(this._historyChatManager, this.historyVScrollBar))
                {
                    this.rtfHistory.HideFocusSelection(true, false);

                    // If the history had focus, focus moves to the input during the append and is
                    // given back to the history afterwards.
                    bool historyHadFocus = this.rtfHistory.Focused;
                    if (historyHadFocus)
                    {
                        this.rtfInput.Focus();
                    }
                    _historyChatManager.SelectionStart = this._historyChatManager.Length;
                    _historyChatManager.SelectionIdent = 0;
                    string text = "";
                    if (isAccept)
                    {
                        // For incoming messages every sendee is concatenated with no separator. A
                        // named AddressBookContact appears as Name<MobileNo>; any other contact
                        // appears as its number from `_sendees`. The suffix differs when smsType
                        // is "DirectSMS".
                        foreach (Contact ct in this._sendees.Keys)
                        {
                            if (ct is AddressBookContact && !string.IsNullOrEmpty((string)((AddressBookContact)ct).Name))
                                text += (string)((AddressBookContact)ct).Name + "<" + ((AddressBookContact)ct).MobileNo + ">";
                            else
                                text += this._sendees[ct];
                        }
                        text = "来自 " + text;
                        if (smsType == "DirectSMS")
                            text += "的直接短信";
                        else
                            text += "的飞转短信";
                    }
                    else
                    {
                        // Outgoing messages name only the first receiver, so `_receivers` must
                        // hold at least one contact here.
                        Contact ctact = this._receivers[0];
                        if (ctact is AddressBookContact)
                        {
                            AddressBookContact abc = ctact as AddressBookContact;
                            text = string.Format("发送给 {0}<{1}>",abc.Name, abc.MobileNo);
                        }
                        else
                            text = "发送给 " + ctact;
                    }
                    _historyChatManager.AppendRichTextPlainString(text, font, Color.FromArgb(128, 128, 128));

                    _historyChatManager.SelectionStart = this._historyChatManager.Length;

                    this._historyChatManager.AppendRichTextPlainString(string.Format( "({0}):", DateTime.Now.ToString("yyyy-MM-dd HH:mm")), font, Color.FromArgb(128, 128, 128));
                    this._historyChatManager.AppendCRLF();
                    this._historyChatManager.SelectionIdent = this._richIdentity;
                    
                    // The body is inserted at the history's current text length after
                    // EncodeString, with system emoticon sizing, followed by a line break.
                    this._historyChatManager.InsertString(this.rtfHistory.TextLength,  EncodeString( msg), Zenmevio.Client.Resource.SystemEmoticons.EmoticonSize, null, false, false);
                    this._historyChatManager.AppendCRLF();
                    if (historyHadFocus) { this.rtfHistory.Focus(); }
                }

            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
            finally
            {
                font.Dispose();
                font = null;
            }

        }

	}
}
