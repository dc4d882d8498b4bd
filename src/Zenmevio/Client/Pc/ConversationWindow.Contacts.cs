/*
 * Handles the contact side of a conversation window: it fills the header with the contact's
 * details, switches toolbar and menu commands on or off, and keeps both in step with events raised
 * by contacts. Every event handler here branches on IsMultiConversation. In the single-contact
 * case the whole window is refreshed. In the multi-party case only the participant list entry and
 * the menu items whose Tag holds that contact are updated. AddParticipant and RemoveContact build
 * and tear down those list entries and menu items. They also call AddContactEvent and
 * RemoveContactEvent, which use _hasEventContacts as the record of which contacts currently have
 * handlers attached. Menu items find their contact through Tag, by reference in some places and by
 * Uri.Raw in others, so both the Tag and the Uri.Raw key must stay consistent.
 */
namespace Zenmevio.Client.Pc
{
    using Zenmevio.Client;
    using WelreTia;
    using Zenmevio.Client.Pc;
    using Zenmevio.Client.Pc.BizControls;
    using Zenmevio.Client.Resource;
    using Zenmevio.Client.Utils;
    using Zenmevio.Common;
    using Zenmevio.Common.Utils;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public partial class ConversationWindow : BaseConversationWindow
    {
        /// <summary>
        /// Picks the mobile-number text for the header control by taking the first matching case. A
        /// lite user gets a fixed placeholder. A stored number of "0" or an empty one gets a second
        /// placeholder. A contact whose carrier is suspended gets the number followed by a fixed
        /// suffix, so "123" becomes "123(停机)". Any other contact gets the raw number.
        /// </summary>
        private void InitPicContactInfo(Contact contact)
        {
            // The lite-user test comes first, so the mobile number in PersonalInfo is never read
            // for such a contact.
            if (contact.IsLiteUser)
            {
                this.picContact.MobileNo = "未绑定手机号";
            }
            else if ((((PersonalInfoBase) contact.PersonalInfo).MobileNo == "0") || string.IsNullOrEmpty(((PersonalInfoBase) contact.PersonalInfo).MobileNo))
            {
                this.picContact.MobileNo = "未公开手机号";
            }
            else if (contact.CarrierStatus == CarrierStatus.Suspended)
            {
                this.picContact.MobileNo = ((PersonalInfoBase) contact.PersonalInfo).MobileNo + "(停机)";
            }
            else
            {
                this.picContact.MobileNo = ((PersonalInfoBase) contact.PersonalInfo).MobileNo;
            }
            // Only a URI that belongs to one of the two checked types has a Sid worth showing.
            // Every other contact gets fixed text in place of a number.
            if (contact.Uri.Belongs(IicUriType.Fetion) || contact.Uri.Belongs(IicUriType.Group))
            {
                this.picContact.FetionNo = contact.Uri.Sid.ToString();
            }
            else
            {
                this.picContact.FetionNo = "无";
            }
        }

        /// <summary>
        /// Clears the five per-participant menus that AddParticipant fills, then re-applies the
        /// enable state. AddParticipant later replaces a dropdown with a fresh menu_widget when it
        /// finds it empty, so clearing here also lets those menus be rebuilt.
        /// </summary>
        private void InitControls(Contact contact)
        {
            this.tsHistory.DropDownItems.Clear();
            this.tsOperationMessageHistory.DropDownItems.Clear();
            this.tsOperationContactInfo.DropDownItems.Clear();
            this.tsOperationBlock.DropDownItems.Clear();
            this.menuBlockUsers.Items.Clear();
            this.InitControlEnable(contact);
        }

        /// <summary>
        /// Applies two toolbar layouts: one for a Xeno window and one for a normal conversation.
        /// Nothing changes unless the current user is Online, so while offline the controls keep
        /// whatever state they last had.
        /// </summary>
        private void InitControlEnable(Contact contact)
        {
            if (this.CurrentUser.Status == UserAccountStatus.Online)
            {
                this.setCustomEmotionEnable();
                // The game-hall button and the separator before it follow the same system setting,
                // so they always appear or hide together.
                this.toolStripSeparator12.Visible = this.CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_EnableGameToolbar;
                this.tsGameHall.Visible = this.CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_EnableGameToolbar;
                // A Xeno window shows only add-friend, the tsbBlock button and plain text input.
                // Every send-media, invite, voice and SMS command is hidden.
                if (this.IsXenoConversationWindow)
                {
                    this.tsAddFriend.Visible = true;
                    this.tsbBlock.Visible = true;
                    this.tsIVR.Visible = false;
                    this.tsInvite.Visible = false;
                    this.tsBlock.Visible = false;
                    this.tsSendMMS.Visible = false;
                    this.tsSendSMS.Visible = false;
                    // The SMS toggle is unchecked as well as hidden, so a toggle the user cannot
                    // see cannot leave the window in SMS mode.
                    this.tsSendSMS.Checked = false;
                    this.tsSendFile.Visible = false;
                    this.toolStripSeparator10.Visible = false;
                    this.toolStripSeparator1.Visible = false;
                    this.tsSendNudge.Visible = false;
                    this.tsSdPicture.Visible = false;
                    this.tsCaptureScreenITB.Visible = false;
                    this.rtfInput.Enabled = this.EnableInput;
                    // The send button copies the input box's enabled state, so rtfInput must be
                    // set before this line.
                    this.tsSendMessage.Enabled = this.rtfInput.Enabled;
                }
                else
                {
                    this.tsAddFriend.Visible = false;
                    this.tsbBlock.Visible = false;
                    this.tsInvite.Visible = true;
                    this.tsBlock.Visible = true;
                    this.tsSendMMS.Visible = true;
                    this.tsSendSMS.Visible = true;
                    this.tsSendFile.Visible = true;
                    this.toolStripSeparator10.Visible = true;
                    this.toolStripSeparator1.Visible = true;
                    this.tsSendNudge.Visible = true;
                    this.tsIVR.Visible = true;
                    // Each command here takes its enabled state from the matching Enable* property
                    // of the window. Visibility is fixed by the branch, and availability is
                    // decided elsewhere.
                    this.tsIVR.Enabled = this.EnableIvr;
                    this.tsSendFile.Enabled = this.EnableSendFile;
                    this.rtfInput.Enabled = this.EnableInput;
                    this.tsSendMessage.Enabled = this.rtfInput.Enabled;
                    this.tsInvite.Enabled = this.EnableInvite;
                    this.tsCaptureScreenITB.Enabled = this.EnableCaptureScreen;
                    this.tsSdPicture.Enabled = this.EnableSendImage;
                    // This reads tsSendSMS.Enabled as it was before this call, because HandleSMS
                    // updates it only further down. A toggle that was already disabled but still
                    // checked is cleared here.
                    if (!this.tsSendSMS.Enabled && this.tsSendSMS.Checked)
                    {
                        this.tsSendSMS.Checked = false;
                    }
                    this.tsOperationSendMessage.Enabled = contact.EnableIM;
                    // A robot gets its extra restrictions, and in that case the image and
                    // screen-capture buttons keep whatever visibility they had. For any other
                    // contact those two buttons are shown.
                    if (contact is Robot)
                    {
                        this.InitRobotControls();
                    }
                    else
                    {
                        this.tsSdPicture.Visible = true;
                        this.tsCaptureScreenITB.Visible = true;
                    }
                    // HandleSMS runs last, so the values it sets for the SMS, MMS and
                    // file-to-mobile commands are the ones that remain, for robots too.
                    this.HandleSMS(contact);
                }
            }
        }

        /// <summary>
        /// Sets SMS, MMS and send-file-to-mobile from the window's Enable* properties. When SMS is
        /// not available, the toggle is unchecked and the tooltip is rebuilt, since the tooltip may
        /// describe the send mode.
        /// </summary>
        private void HandleSMS(Contact contact)
        {
            this.tsSendSMS.Enabled = this.EnableSendSms;
            this.menuSendFileToMobile.Enabled = this.EnableSendFileToMobile;
            this.tsSendMMS.Enabled = this.EnableSendMms;
            if (!this.tsSendSMS.Enabled)
            {
                // Unchecking comes before the tooltip refresh so the tooltip is built from the
                // cleared state.
                this.tsSendSMS.Checked = false;
                this.InitTooltipInfo();
            }
        }

        /// <summary>
        /// Detaches handlers from every contact this window has subscribed to. The loop runs from
        /// the end because RemoveContactEvent removes each contact from _hasEventContacts; a
        /// forward loop would skip the element after each removal. An exception stops the loop and
        /// goes to HandleException.
        /// </summary>
        private void RemoveAllContactsEvent()
        {
            try
            {
                for (int i = this._hasEventContacts.Count - 1; i >= 0; i--)
                {
                    this.RemoveContactEvent(this._hasEventContacts[i]);
                }
            }
            catch (Exception exception)
            {
                this.HandleException(exception);
            }
        }

        /// <summary>
        /// Acts only on a contact listed in _hasEventContacts, so calling it twice, or for a
        /// contact never added, does nothing. The five handlers removed here must match those
        /// attached in AddContactEvent exactly, or a stale handler would keep updating this window.
        /// </summary>
        private void RemoveContactEvent(Contact contact)
        {
            if (this._hasEventContacts.Contains(contact))
            {
                this._hasEventContacts.Remove(contact);
                contact.RelationStatusChanged -= new EventHandler(this.contact_RelationStatusChanged);
                contact.PersonalInfo.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(this.contact_PersonalInfo_PropertiesChanged);
                contact.Presence.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(this.contact_Presence_PropertiesChanged);
                contact.TypeChanged -= new EventHandler<ContactTypeChangedEventArgs>(this.contact_TypeChanged);
                contact.IsBlockChanged -= new EventHandler<BlockEventArgs>(this.contact_IsBlockChanged);
            }
        }

        /// <summary>
        /// The Contains check stops a second subscription, which would make every handler run twice
        /// for one event. Any handler added here also needs its removal in RemoveContactEvent.
        /// </summary>
        private void AddContactEvent(Contact contact)
        {
            if (!this._hasEventContacts.Contains(contact))
            {
                this._hasEventContacts.Add(contact);
                contact.RelationStatusChanged += new EventHandler(this.contact_RelationStatusChanged);
                contact.PersonalInfo.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(this.contact_PersonalInfo_PropertiesChanged);
                contact.Presence.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(this.contact_Presence_PropertiesChanged);
                contact.TypeChanged += new EventHandler<ContactTypeChangedEventArgs>(this.contact_TypeChanged);
                contact.IsBlockChanged += new EventHandler<BlockEventArgs>(this.contact_IsBlockChanged);
            }
        }

        /// <summary>
        /// In a multi-party window this only syncs the check marks of the block menus and the
        /// tooltip. In a single-contact window it may close the conversation and then rebuilds the
        /// toolbar, caption and SMS state for the new block status.
        /// </summary>
        private void contact_IsBlockChanged(object sender, BlockEventArgs e)
        {
            Contact contact = sender as Contact;
            if (this.IsMultiConversation)
            {
                foreach (ToolStripMenuItem item in this.menuBlockUsers.Items)
                {
                    // Tags are compared by reference with the contact that raised the event. Items
                    // made by GetBlockMenuItem hold the Contact instance, so an item still tagged
                    // with a replaced instance would not match; contact_TypeChanged rebuilds those
                    // items for that reason.
                    if (item.Tag == contact)
                    {
                        item.Checked = contact.IsInBlackList;
                    }
                }
                foreach (ToolStripMenuItem item in this.tsOperationBlock.DropDown.Items)
                {
                    if (item.Tag == contact)
                    {
                        item.Checked = contact.IsInBlackList;
                    }
                }
                this.InitTooltipInfo();
            }
            else
            {
                // When the contact has just become blocked and a dialog is open, the conversation
                // is disposed unless its dialog is a DialogXeno. A failure while disposing is only
                // logged, so the refresh below always runs.
                if ((contact.IsBlocked && (this.CurrentConversation != null)) && (this.CurrentConversation.CurrentDialog != null))
                {
                    try
                    {
                        if (!(this.CurrentConversation.CurrentDialog is DialogXeno))
                        {
                            this.CurrentConversation.Dispose();
                        }
                    }
                    catch (Exception exception)
                    {
                        ClientLogger.WriteException(exception);
                    }
                }
                // SuspendLayout and ResumeLayout group the button changes in between into a single
                // toolbar layout pass.
                this.tsMain.SuspendLayout();
                this.tsInvite.Enabled = this.EnableInvite;
                this.InitControlEnable(contact);
                this.InitBlockControl(contact);
                this.InitTooltipInfo();
                // For a MobileBuddy the window is switched to SMS sending after the block state
                // changes.
                if (contact is MobileBuddy)
                {
                    this.SendSMS = true;
                }
                this.InitFormCaptionAndText();
                this.tsMain.ResumeLayout();
                this.InitSMSInfo();
                this.initContactVIPImage(contact);
            }
        }

        /// <summary>
        /// Sets the block command's label and image from the blacklist state. The "(&amp;B)" suffix
        /// makes B the mnemonic key in the menu text, while the toolbar button takes the plain
        /// text. The unblock image comes from project resources. The block image is reloaded from
        /// this form's own resources under the key "tsBlock.Image".
        /// </summary>
        private void InitBlockControl(Contact contact)
        {
            if (contact.IsInBlackList)
            {
                this.tsOperationBlock.Text = Zenmevio.Client.Resource.StringTable.Conversation.MsgCancelPreventContact + "(&B)";
                this.tsBlock.Text = Zenmevio.Client.Resource.StringTable.Conversation.MsgCancelPreventContact;
                this.tsBlock.Image = Zenmevio.Client.Pc.Properties.Resources.Unblock;
            }
            else
            {
                this.tsOperationBlock.Text = Zenmevio.Client.Resource.StringTable.Conversation.MsgPreventContact + "(&B)";
                this.tsBlock.Text = Zenmevio.Client.Resource.StringTable.Conversation.MsgPreventContact;
                this.tsBlock.Image = (Image) new ComponentResourceManager(typeof(ConversationWindow)).GetObject("tsBlock.Image");
            }
            // The tooltip copies the label, so it switches between the block and unblock wording
            // with it.
            this.tsBlock.ToolTipText = this.tsBlock.Text;
        }

        /// <summary>
        /// A robot only chats: invite, SMS, MMS, voice and files are off.
        /// </summary>
        private void InitRobotControls()
        {
            // The SMS toggle is unchecked before it is disabled, so a robot window cannot stay in
            // SMS mode with a toggle the user cannot change.
            this.tsSendSMS.Checked = false;
            this.tsSendSMS.Enabled = false;
            this.tsSendMMS.Enabled = false;
            this.tsInvite.Enabled = false;
            this.tsIVR.Enabled = false;
            this.tsSendFile.Enabled = false;
        }

        /// <summary>
        /// Runs when a contact is replaced by a new instance of another contact type, and moves
        /// this window's subscriptions and menu entries to the new instance. The outer finally sets
        /// ev.AutoResetEvent on every path, including the early return and a caught exception, so a
        /// thread waiting on that handle is always released.
        /// </summary>
        private void contact_TypeChanged(object sender, ContactTypeChangedEventArgs ev)
        {
            try
            {
                try
                {
                    // The same instance on both sides means there is nothing to move.
                    if (ev.NewContactInstance == ev.OldContactInstance)
                    {
                        return;
                    }
                    if (this.IsMultiConversation)
                    {
                        this.RemoveContactEvent(ev.OldContactInstance);
                        this.AddContactEvent(ev.NewContactInstance);
                        for (int i = 0; i < this.menuBlockUsers.Items.Count; i++)
                        {
                            // Only the first item tagged with the sender is removed from each
                            // menu. The new items are appended at the end, so this contact's entry
                            // moves to the bottom of both block menus.
                            if (this.menuBlockUsers.Items[i].Tag == sender)
                            {
                                this.menuBlockUsers.Items.Remove(this.menuBlockUsers.Items[i]);
                                break;
                            }
                        }
                        for (int j = 0; j < this.tsOperationBlock.DropDownItems.Count; j++)
                        {
                            if (this.tsOperationBlock.DropDownItems[j].Tag == sender)
                            {
                                this.tsOperationBlock.DropDownItems.Remove(this.tsOperationBlock.DropDownItems[j]);
                                break;
                            }
                        }
                        // Two separate items are built because a ToolStripItem can belong to only
                        // one owner collection; adding one item to both menus would move it out of
                        // the first.
                        this.menuBlockUsers.Items.Add(this.GetBlockMenuItem(ev.NewContactInstance));
                        this.tsOperationBlock.DropDownItems.Add(this.GetBlockMenuItem(ev.NewContactInstance));
                        this.InitTooltipInfo();
                    }
                    else
                    {
                        // In a single-contact window only the old instance is unsubscribed here.
                        // The window is then rebuilt around the new instance.
                        this.RemoveContactEvent(ev.OldContactInstance);
                        this.InitContactInfo(ev.NewContactInstance);
                        this.ChangeConversation();
                    }
                }
                catch (Exception exception)
                {
                    this.HandleException(exception);
                }
            }
            finally
            {
                ev.AutoResetEvent.Set();
            }
        }

        /// <summary>
        /// Reacts to a contact's presence changes. The contact is found through the ContactPresence
        /// owner. Which refresh runs depends on the property names the event carries.
        /// </summary>
        private void contact_Presence_PropertiesChanged(object sender, PropertiesChangedEventArgs ev)
        {
            try
            {
                Contact owner = (sender as ContactPresence).Owner;
                if (this.IsMultiConversation)
                {
                    // In a multi-party window only the tooltip, for "value" or "desc", and the
                    // list entry's mood line, for "MoodPhrase", are refreshed.
                    if (ev.ContainsAnyOfProperties(new string[] { "value", "desc" }))
                    {
                        this.InitTooltipInfo();
                    }
                    if (ev.ContainsAnyOfProperties(new string[] { "MoodPhrase" }))
                    {
                        buddylistbox_item<string> listItemByContact = this.GetListItemByContact(owner);
                        if (listItemByContact != null)
                        {
                            listItemByContact.personal_message = owner.Presence.MoodPhrase;
                        }
                    }
                }
                else
                {
                    try
                    {
                        // The previous icon's handle is destroyed before it is replaced.
                        // Icon.FromHandle does not take ownership of the HICON made by GetHicon,
                        // so without this each presence change would leak a GDI handle.
                        if (this._icon != null)
                        {
                            DestroyIcon(this._icon.Handle);
                            this._icon = null;
                        }
                        this._iconImage.Image = owner.PresenceIcon;
                        // The presence image is copied into a Bitmap to get an HICON for the
                        // window icon. Any failure in this block is only logged, and the control
                        // refresh below still runs.
                        Bitmap bitmap = new Bitmap(owner.PresenceIcon);
                        this._icon = Icon.FromHandle(bitmap.GetHicon());
                        base.Icon = this._icon;
                    }
                    catch (Exception exception)
                    {
                        ClientLogger.WriteException("将用户状态图标转换为Icon异常", exception);
                    }
                    // Control availability is re-evaluated on every presence change, whatever
                    // properties changed.
                    this.InitControlEnable(owner);
                    if (ev.ContainsAnyOfProperties(new string[] { "value", "desc" }))
                    {
                        this.InitTooltipInfo();
                        this.InitInputBoxMaxLength(owner);
                        this.OnShareBackgroundContactPresenceChanged(owner);
                        this.tsIVR.Enabled = this.EnableIvr;
                        // ContainsAllOfProperties with one name asks for "value" itself, so the
                        // invite button is refreshed when "value" changed but not when only "desc"
                        // did.
                        if (ev.ContainsAllOfProperties(new string[] { "value" }))
                        {
                            this.tsInvite.Enabled = this.EnableInvite;
                        }
                        // When the contact comes online and the dialog is still at
                        // DialogStatus.None, the status moves to Initialized before the invite is
                        // sent. A later presence event then finds a status other than None and
                        // does not send a second invite.
                        bool ownerOnline = MainPresenceHelper.IsOnline(owner.Presence.MainPresence);
                        if (((ownerOnline && (this.CurrentConversation != null)) && (this.CurrentConversation.CurrentDialog != null)) && (this.CurrentConversation.CurrentDialog.Status == DialogStatus.None))
                        {
                            this.CurrentConversation.CurrentDialog.Status = DialogStatus.Initialized;
                            this.CurrentConversation.CurrentDialog.AsyncSendInvite();
                        }
                    }
                    // The caption is rebuilt only when the mood phrase changed. The SMS info, VIP
                    // image and show-presence refresh below run on every presence event.
                    if (ev.ContainsAllOfProperties(new string[] { "MoodPhrase" }))
                    {
                        this.InitFormCaptionAndText();
                    }
                    this.InitSMSInfo();
                    this.initContactVIPImage(owner);
                    if (ev.ContainsAllOfProperties(new string[] { "show" }))
                    {
                        this.ContactFetionShowPresenceChanged();
                    }
                    // This call uses CurrentContact, not the owner that raised the event.
                    this.SetContactFetionShowPresence(this.CurrentContact);
                }
            }
            catch (Exception exception)
            {
                this.HandleException(exception);
            }
        }

        /// <summary>
        /// Reacts to changes in a contact's personal info. A single-contact window refreshes the
        /// header, controls and portrait by property name. A multi-party window renames the
        /// contact's list entry and menu items.
        /// </summary>
        private void contact_PersonalInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            try
            {
                Contact owner = (sender as ContactInfo).Owner;
                if (!this.IsMultiConversation)
                {
                    // A change of sid or uri moves the window's own Uri to the owner's raw URI
                    // before the contact info is rebuilt.
                    if (e.ContainsAnyOfProperties(new string[] { "sid", "uri" }))
                    {
                        this.Uri = owner.Uri.Raw;
                        this.InitContactInfo(owner);
                    }
                    this.contactToolTip.Tag = owner.DisplayName;
                    // A "Provision" change runs InitControls, which clears the per-participant
                    // menus and re-applies control enable state.
                    if (e.ContainsProperty("Provision"))
                    {
                        this.InitControls(owner);
                    }
                    if (e.ContainsProperty("Portrait"))
                    {
                        ControlHelper.FadeinImage(this.picContact, owner.PersonalInfo.Portrait);
                    }
                    // The header's number text and the show panel, if one exists, are rebuilt when
                    // the mobile number, sid or "score-level" changes.
                    if (e.ContainsAnyOfProperties(new string[] { "MobileNo", "sid", "score-level" }))
                    {
                        this.InitPicContactInfo(owner);
                        if (this._contactFetionShow != null)
                        {
                            this._contactFetionShow.InitContactInfo(owner);
                        }
                    }
                }
                else
                {
                    // The display name is copied on every personal-info event, without checking
                    // which property changed. The portrait is copied only when "Portrait" is
                    // named.
                    buddylistbox_item<string> listItemByContact = this.GetListItemByContact(owner);
                    if (listItemByContact != null)
                    {
                        listItemByContact.name = owner.DisplayName;
                        if (e.ContainsProperty("Portrait"))
                        {
                            listItemByContact.image = owner.PersonalInfo.Portrait;
                        }
                    }
                    // These loops have no break, so every menu item tagged with this contact is
                    // renamed, not just the first.
                    for (int i = 0; i < this.menuBlockUsers.Items.Count; i++)
                    {
                        if ((this.menuBlockUsers.Items[i].Tag as Contact) == owner)
                        {
                            this.menuBlockUsers.Items[i].Text = owner.DisplayName;
                        }
                    }
                    for (int j = 0; j < this.tsOperationBlock.DropDownItems.Count; j++)
                    {
                        if ((this.tsOperationBlock.DropDownItems[j].Tag as Contact) == owner)
                        {
                            this.tsOperationBlock.DropDownItems[j].Text = owner.DisplayName;
                        }
                    }
                    for (int k = 0; k < this.tsOperationContactInfo.DropDownItems.Count; k++)
                    {
                        if ((this.tsOperationContactInfo.DropDownItems[k].Tag as Contact) == owner)
                        {
                            this.tsOperationContactInfo.DropDownItems[k].Text = owner.DisplayName;
                        }
                    }
                    for (int m = 0; m < this.tsOperationMessageHistory.DropDownItems.Count; m++)
                    {
                        if ((this.tsOperationMessageHistory.DropDownItems[m].Tag as Contact) == owner)
                        {
                            this.tsOperationMessageHistory.DropDownItems[m].Text = owner.DisplayName;
                        }
                    }
                    for (int n = 0; n < this.tsHistory.DropDownItems.Count; n++)
                    {
                        if ((this.tsHistory.DropDownItems[n].Tag as Contact) == owner)
                        {
                            this.tsHistory.DropDownItems[n].Text = owner.DisplayName;
                        }
                    }
                }
                // Both branches end by rebuilding the tooltip and the caption, since either may
                // show the display name.
                this.InitTooltipInfo();
                this.InitFormCaptionAndText();
            }
            catch (Exception exception)
            {
                this.HandleException(exception);
            }
        }

        /// <summary>
        /// A relation change rebuilds the single-contact window around the sender. A multi-party
        /// window ignores it.
        /// </summary>
        private void contact_RelationStatusChanged(object sender, EventArgs e)
        {
            try
            {
                if (!this.IsMultiConversation)
                {
                    this.InitContactInfo(sender as Contact);
                    this.ChangeConversation();
                }
            }
            catch (Exception exception)
            {
                this.HandleException(exception);
            }
        }

        /// <summary>
        /// A GLOBAL_BLOCK_STRANGER permission value of 0 is treated as already set, and only an
        /// information message is shown. Otherwise, after the user confirms, 0 is set as the
        /// proposed value and the user's personal info is committed through an AsyncBizOperation
        /// flagged with IsZenmevioErrorHandled.
        /// </summary>
        private void blockStrangers()
        {
            if (((int) this.CurrentUser.GlobalPermission[Zenmevio.Common.Permission.PermissionPointName.GLOBAL_BLOCK_STRANGER].Value) == 0)
            {
                base._frameworkWnd.UnifiedMessageBox.ShowInfo(this, Zenmevio.Client.Resource.StringTable.Conversation.MsgBlockStrangersAlreadySet);
            }
            else if (base._frameworkWnd.UnifiedMessageBox.ShowConfirmation(this, Zenmevio.Client.Resource.StringTable.Conversation.MsgBlockStrangersConfirm) == DialogResult.Yes)
            {
                this.CurrentUser.GlobalPermission[Zenmevio.Common.Permission.PermissionPointName.GLOBAL_BLOCK_STRANGER].Value.ProposedValue = 0;
                AsyncBizOperation operation = new AsyncBizOperation();
                operation.IsZenmevioErrorHandled = true;
                this.CurrentUser.PersonalInfo.CommitChanges(operation);
            }
        }

        /// <summary>
        /// With exactly one participant the window is shown as a single-contact window. With any
        /// other count it switches to multi-party mode: the single-contact _uri and _moibleNo are
        /// cleared and SMS info and control state are rebuilt.
        /// </summary>
        private void AddParticipant(Contact contact)
        {
            if (this.CurrentConversation.CurrentDialog.Participants.Count == 1)
            {
                this.InitContactInfo(contact);
            }
            else
            {
                this._uri = string.Empty;
                this._moibleNo = string.Empty;
                this.InitSMSInfo();
                this.InitControlEnable(contact);
                // The else branch also covers zero participants; this block runs only when there
                // are two or more.
                if (this.CurrentConversation.CurrentDialog.Participants.Count > 1)
                {
                    this.tsInvite.Enabled = this.EnableInvite;
                    this.tsSendFile.Enabled = this.EnableSendFile;
                    this.tsIVR.Enabled = this.EnableIvr;
                    this.tsSendSMS.Enabled = this.EnableSendSms;
                    this.tsSendMMS.Enabled = this.EnableSendMms;
                    // Both send toggles are unchecked and the menu radio moves from SMS to
                    // message, so a group window always starts in plain message mode.
                    this.tsSendSMS.Checked = false;
                    this.tsSendMMS.Checked = false;
                    this.tsbBlock.Visible = false;
                    this.tsReport.Enabled = this.EnableReport;
                    this.tsOperationSendSMS.Radioed = false;
                    this.rtfInput.Enabled = this.EnableInput;
                    this.tsOperationSendMessage.Radioed = true;
                    this.tsCaptureScreenITB.Enabled = this.EnableCaptureScreen;
                    this.tsSdPicture.Enabled = this.EnableSendImage;
                }
                // Duplicates are detected by Uri.Raw, so a repeated call for the same contact adds
                // no second list entry, menu items or subscription.
                if (!this.HasContactAddToMultiConversation(contact))
                {
                    // A null display name or mood phrase becomes an empty string. The item's
                    // context holds Uri.Raw, which is the key that
                    // HasContactAddToMultiConversation, GetListItemByContact and RemoveContact
                    // search by.
                    buddylistbox_item<string> _item = new buddylistbox_item<string>(contact.DisplayName ?? string.Empty, contact.Presence.MoodPhrase ?? string.Empty, contact.PersonalInfo.Portrait, contact.Uri.Raw);
                    this.lstContacts.add(_item);
                    this.InitContactPortraitVisible();
                    this.InitNavigaorSetup();
                    ToolStripMenuItem historyItem = new ToolStripMenuItem(contact.DisplayName);
                    historyItem.Tag = contact;
                    // The handler reads the contact from the item's Tag when clicked, not from the
                    // captured variable.
                    historyItem.Click += delegate(object sender, EventArgs e) {
                        this.ShowMessageHistory(((sender as ToolStripMenuItem).Tag as Contact).InternalId);
                    };
                    // An empty dropdown is replaced by a new menu_widget created with
                    // this.components before the first item is added.
                    if (this.tsOperationMessageHistory.DropDown.Items.Count == 0)
                    {
                        this.tsOperationMessageHistory.DropDown = new menu_widget(this.components);
                    }
                    this.tsOperationMessageHistory.DropDown.Items.Add(historyItem);
                    ToolStripMenuItem toolbarHistoryItem = new ToolStripMenuItem(contact.DisplayName);
                    toolbarHistoryItem.Tag = contact;
                    toolbarHistoryItem.Click += delegate(object sender, EventArgs e) {
                        this.ShowMessageHistory(((sender as ToolStripMenuItem).Tag as Contact).InternalId);
                    };
                    if (this.tsHistory.DropDown.Items.Count == 0)
                    {
                        this.tsHistory.DropDown = new menu_widget(this.components);
                    }
                    this.tsHistory.DropDown.Items.Add(toolbarHistoryItem);
                    ToolStripMenuItem contactInfoItem = new ToolStripMenuItem(contact.DisplayName);
                    contactInfoItem.Tag = contact;
                    contactInfoItem.Click += delegate(object sender, EventArgs e) {
                        this.ShowContactInfo(((sender as ToolStripMenuItem).Tag as Contact).Uri.Raw);
                    };
                    if (this.tsOperationContactInfo.DropDown.Items.Count == 0)
                    {
                        this.tsOperationContactInfo.DropDown = new menu_widget(this.components);
                    }
                    this.tsOperationContactInfo.DropDown.Items.Add(contactInfoItem);
                    // The context menu and the operation menu each get their own block item from
                    // GetBlockMenuItem, since one ToolStripItem cannot sit in two menus.
                    this.menuBlockUsers.Items.Add(this.GetBlockMenuItem(contact));
                    if (this.tsOperationBlock.DropDown.Items.Count == 0)
                    {
                        this.tsOperationBlock.DropDown = new menu_widget(this.components);
                    }
                    this.tsOperationBlock.DropDownItems.Add(this.GetBlockMenuItem(contact));
                    // Handlers are attached only after the list entry and menu items exist, so the
                    // first event raised already finds items to update.
                    this.AddContactEvent(contact);
                    this.InitTooltipInfo();
                    this.InitFormCaptionAndText();
                    this.CalculateMultiLstHeight();
                }
            }
        }

        /// <summary>
        /// Returns true when any list entry of type buddylistbox_item&lt;string&gt; has a context
        /// equal to the contact's Uri.Raw. Entries of other types are skipped.
        /// </summary>
        private bool HasContactAddToMultiConversation(Contact contact)
        {
            foreach (object listItem in this.lstContacts.Items)
            {
                if ((listItem is buddylistbox_item<string>) && ((listItem as buddylistbox_item<string>).context == contact.Uri.Raw))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first list entry whose context equals the contact's Uri.Raw, or null when
        /// none matches. The callers check for null before using the result.
        /// </summary>
        private buddylistbox_item<string> GetListItemByContact(Contact contact)
        {
            foreach (object listItem in this.lstContacts.Items)
            {
                if ((listItem as buddylistbox_item<string>).context == contact.Uri.Raw)
                {
                    return (listItem as buddylistbox_item<string>);
                }
            }
            return null;
        }

        /// <summary>
        /// The check mark shows the blacklist state when the item is created, and
        /// contact_IsBlockChanged keeps it current. A click passes the Contact stored in Tag to
        /// BlockContact.
        /// </summary>
        private ToolStripMenuItem GetBlockMenuItem(Contact contact)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(contact.DisplayName) { Tag = contact, Checked = contact.IsInBlackList };
            item.Click += delegate (object sender, EventArgs e) {
                this.BlockContact((sender as ToolStripMenuItem).Tag as Contact);
            };
            return item;
        }

        /// <summary>
        /// Does nothing without a dialog that has at least one participant. Otherwise it
        /// unsubscribes the contact, removes its list entry and menu items while others remain, and
        /// then resets the window for the number of participants left.
        /// </summary>
        private void RemoveContact(Contact contact)
        {
            try
            {
                if (((this.CurrentConversation != null) && (this.CurrentConversation.CurrentDialog != null)) && (this.CurrentConversation.CurrentDialog.Participants.Count != 0))
                {
                    this.RemoveContactEvent(contact);
                    Dialog currentDialog = this.CurrentConversation.CurrentDialog;
                    if ((currentDialog != null) && (currentDialog.Participants.Count > 1))
                    {
                        // The list loop runs from the end, so removing an entry does not shift the
                        // entries still to be checked. All entries with a matching Uri.Raw are
                        // removed.
                        for (int i = this.lstContacts.Items.Count - 1; i >= 0; i--)
                        {
                            if ((this.lstContacts.Items[i] as buddylistbox_item<string>).context == contact.Uri.Raw)
                            {
                                this.lstContacts.Items.Remove(this.lstContacts.Items[i]);
                            }
                        }
                        // Menu items are matched by Uri.Raw rather than by reference, so items
                        // still tagged with a replaced Contact instance are removed too. Each loop
                        // stops after the first match.
                        for (int j = 0; j < this.menuBlockUsers.Items.Count; j++)
                        {
                            if ((this.menuBlockUsers.Items[j].Tag as Contact).Uri.Raw == contact.Uri.Raw)
                            {
                                this.menuBlockUsers.Items.RemoveAt(j);
                                break;
                            }
                        }
                        for (int k = 0; k < this.tsOperationBlock.DropDownItems.Count; k++)
                        {
                            if ((this.tsOperationBlock.DropDownItems[k].Tag as Contact).Uri.Raw == contact.Uri.Raw)
                            {
                                this.tsOperationBlock.DropDownItems.RemoveAt(k);
                                break;
                            }
                        }
                        for (int m = 0; m < this.tsOperationMessageHistory.DropDownItems.Count; m++)
                        {
                            if ((this.tsOperationMessageHistory.DropDownItems[m].Tag as Contact).Uri.Raw == contact.Uri.Raw)
                            {
                                this.tsOperationMessageHistory.DropDownItems.RemoveAt(m);
                                break;
                            }
                        }
                        for (int n = 0; n < this.tsHistory.DropDownItems.Count; n++)
                        {
                            if ((this.tsHistory.DropDownItems[n].Tag as Contact).Uri.Raw == contact.Uri.Raw)
                            {
                                this.tsHistory.DropDownItems.RemoveAt(n);
                                break;
                            }
                        }
                        for (int index = 0; index < this.tsOperationContactInfo.DropDownItems.Count; index++)
                        {
                            if ((this.tsOperationContactInfo.DropDownItems[index].Tag as Contact).Uri.Raw == contact.Uri.Raw)
                            {
                                this.tsOperationContactInfo.DropDownItems.RemoveAt(index);
                                break;
                            }
                        }
                        this.InitTooltipInfo();
                    }
                    // With one participant left, the window returns to the single-contact view for
                    // that participant.
                    if ((currentDialog != null) && (currentDialog.Participants.Count == 1))
                    {
                        this.InitContactInfo(currentDialog.Participants[0].Contact);
                        this.InitContactPortraitVisible();
                        this.InitNavigaorSetup();
                    }
                    // With no participants left, _uri is set to the removed contact's URI, so the
                    // window still refers to that contact.
                    if ((currentDialog != null) && (currentDialog.Participants.Count == 0))
                    {
                        this._uri = contact.Uri.Raw;
                    }
                    this.InitFormCaptionAndText();
                    this.CalculateMultiLstHeight();
                }
            }
            catch (Exception exception)
            {
                this.HandleException(exception);
            }
        }

        /// <summary>
        /// Opens the contact detail view for a raw URI through ContactManager. Any exception goes
        /// to HandleException.
        /// </summary>
        internal void ShowContactInfo(string uri)
        {
            try
            {
                this.ContactManager.ShowContactDetail(this, uri);
            }
            catch (Exception exception)
            {
                this.HandleException(exception);
            }
        }

        /// <summary>
        /// Chooses whose history to open. Without a conversation or dialog, the contact is found by
        /// this window's Uri. Otherwise the first participant is used. A dialog with zero
        /// participants leaves the id empty, and nothing is shown.
        /// </summary>
        private void ShowMessageHistory()
        {
            try
            {
                string internalId = string.Empty;
                if ((this.CurrentConversation == null) || (this.CurrentConversation.CurrentDialog == null))
                {
                    internalId = this.CurrentUser.ContactList.FindContact(this.Uri).InternalId;
                }
                else if (this.CurrentConversation.CurrentDialog.Participants.Count >= 1)
                {
                    internalId = this.CurrentConversation.CurrentDialog.Participants[0].Contact.InternalId;
                }
                if (!string.IsNullOrEmpty(internalId))
                {
                    this.ShowMessageHistory(internalId);
                }
            }
            catch (Exception exception)
            {
                this.HandleException(exception);
            }
        }

        /// <summary>
        /// When message saving is off, a confirmation is queued with BeginInvoke. It offers to open
        /// the options page under the key "SsHis" and runs after the current message has been
        /// handled. When saving is on, MessageHistoryManager shows the history for the id.
        /// </summary>
        private void ShowMessageHistory(string internalId)
        {
            if (!base.UserConversationSetting.SaveMessages)
            {
                SimpleEventHandler invoker = null;
                if (invoker == null)
                {
                    invoker = delegate
                    {
                        if (this.UnifiedMessageBox.ShowConfirmation(this, "您没有设置保存历史记录,现在需要去设置保存历史记录吗?") == DialogResult.Yes)
                        {
                            this._frameworkWnd.ShowOptions(this, "SsHis");
                        }
                    };
                }
                base.BeginInvoke(invoker);
            }
            else
            {
                this.MessageHistoryManager.ShowMessageHistory(this, internalId, false);
            }
        }

        /// <summary>
        /// Ensures DefaultImagePath exists, then writes every image to its FilePath, deleting an
        /// existing file first. A failure on one image is logged and the next image is still tried.
        /// Only after every image has been handled does the second loop send each file, including
        /// any whose save failed, in the current SendSMS mode.
        /// </summary>
        internal void SendDirectImages(List<DirectSendImage> directSendImages)
        {
            try
            {
                if (!Directory.Exists(base.UserSetting.ConversationSetting.DefaultImagePath))
                {
                    Directory.CreateDirectory(base.UserSetting.ConversationSetting.DefaultImagePath);
                }
                foreach (DirectSendImage image in directSendImages)
                {
                    try
                    {
                        Image image2 = image.Image;
                        if (File.Exists(image.FilePath))
                        {
                            File.Delete(image.FilePath);
                        }
                        image.Save(image.FilePath);
                    }
                    catch (Exception exception)
                    {
                        ClientLogger.WriteException(exception);
                    }
                }
                foreach (DirectSendImage image in directSendImages)
                {
                    this.SendFile(this.SendSMS, image.FilePath, ShareContentFileType.DirectSendImage);
                }
            }
            catch (Exception exception)
            {
                ClientLogger.WriteException(exception);
            }
        }

        /// <summary>
        /// Creates the image-open dialog with a title and a filter for five picture extensions. An
        /// empty initialImagePath falls back to the user's My Pictures folder, and the dialog then
        /// opens in that directory.
        /// </summary>
        private void initOpenImageFileDialog()
        {
            this.openImageFileDialog = new OpenFileDialog();
            this.openImageFileDialog.Title = "发送图片";
            this.openImageFileDialog.Filter = "图片文件(*.jpg;*.jpeg;*.gif;*.png;*.bmp)|*.jpg;*.jpeg;*.gif;*.png;*.bmp";
            if (initialImagePath == string.Empty)
            {
                initialImagePath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            }
            this.openImageFileDialog.InitialDirectory = initialImagePath;
        }
    }
}
