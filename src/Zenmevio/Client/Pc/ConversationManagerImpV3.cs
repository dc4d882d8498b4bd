/*
 * Routes conversation requests for the V3 protocol and otherwise defers to the base manager.
 * StartConversation turns the requested URIs into contacts, leaving out the current user. It then
 * narrows a group to contacts that allow multi-party IM. It opens or reuses a conversation and its
 * window, and then applies the send-file and SMS options of the requested operation. Contacts that
 * are not friends may be sent to HandleStrangerOrChartFriend, which offers to open the add-buddy
 * window. With V3 enabled, FindWindowByCallId always returns null.
 */
namespace Zenmevio.Client.Pc
{
    using WelreTia;
    using Zenmevio.Client.Utils;
    using Zenmevio.Client.Utils.Win32;
    using Zenmevio.Common;
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    public class ConversationManagerImpV3 : ConversationManagerImp
    {
        /// <summary>
        /// Win32 ShowWindow command that restores a minimized window to its normal size and
        /// position.
        /// </summary>
        private const int SW_RESTORE = 9;

        public ConversationManagerImpV3(IFrameworkWindow framework)
            : base(framework)
        {
        }

        protected override void StartConversation(IWin32Window owner, ConversationOperation operation, object context, bool allowStranger, string source, string nickname, params string[] contactUris)
        {
            // When V3 is off, the whole request goes to the base implementation, which takes no
            // source or nickname.
            if (!CurrentUser.Configuration.SystemSetting.IsV3Protocol)
            {
                base.StartConversation(owner, operation, context, allowStranger, contactUris);
            }
            else
            {
                // While the user is not online, the request is dropped without any notice.
                if (CurrentUser.Status != UserAccountStatus.Online)
                {
                    return;
                }
                if (operation == ConversationOperation.MmsChat)
                {
                    throw new NotSupportedException("Not support MmsChat now");
                }
                // A request that names only the current user opens the options page rather than a
                // conversation.
                if ((contactUris.Length == 1) && (contactUris[0] == CurrentUser.Uri.Raw))
                {
                    _frameworkWnd.ShowOptions("PsGeneral");
                }
                else
                {
                    List<Contact> contactList = new List<Contact>();
                    for (int i = 0; i < contactUris.Length; i++)
                    {
                        // The current user's URI is skipped, and any URI for which
                        // FindOrCreateContact returns null is dropped.
                        if (contactUris[i] != CurrentUser.Uri.Raw)
                        {
                            Contact item = (CurrentUser.ContactList as ContactList).FindOrCreateContact(contactUris[i], new AsyncBizOperation());
                            if (item != null)
                            {
                                contactList.Add(item);
                            }
                        }
                    }
                    // MultiSMS with two or more contacts goes to StartMultiSMS. A single contact
                    // falls through and gets the SMS flag set on its window later.
                    if ((operation == ConversationOperation.MultiSMS) && (contactList.Count > 1))
                    {
                        this.StartMultiSMS(owner, contactList);
                    }
                    else
                    {
                        if (contactList.Count > 1)
                        {
                            // Walks backwards so that removals do not shift indices still to be
                            // visited, and stops once one contact is left. For example, with [A,
                            // B, C] where B and C lack EnableMultiIM, C and then B are removed and
                            // the result is [A]. With [A, B] where neither allows it, only B is
                            // removed, so A stays.
                            for (int j = contactList.Count - 1; j >= 0; j--)
                            {
                                if (contactList.Count == 1)
                                {
                                    break;
                                }
                                if (!contactList[j].EnableMultiIM)
                                {
                                    contactList.Remove(contactList[j]);
                                }
                            }
                        }
                        // An empty list, such as one holding only self or unresolved URIs, does
                        // nothing.
                        if (contactList.Count != 0)
                        {
                            Conversation conversation = null;
                            ConversationWindow convForm = null;
                            string uri = null;
                            if (contactList.Count == 1)
                            {
                                uri = contactList[0].Uri.Raw;
                                conversation = CurrentUser.ConversationManager.FindConversationByUri(uri);
                                convForm = this.FindConversationWindow(contactList[0], conversation);
                                Contact c = contactList[0];
                                // Chat friends, and strangers or non-friends when allowStranger is
                                // set, get a conversation opened if none exists. Any other contact
                                // keeps whatever conversation was found, which may be null.
                                if ((c is ChatFriend) || (allowStranger && ((c.RelationStatus != 1) || (c is Stranger))))
                                {
                                    if (conversation == null)
                                    {
                                        conversation = CurrentUser.ConversationManager.OpenConversation(uri, contactList);
                                    }
                                    // Source and nickname are applied only when no window exists
                                    // yet for the conversation.
                                    if ((conversation.CurrentDialog is DialogXeno) && (convForm == null))
                                    {
                                        (conversation.CurrentDialog as DialogXeno).Source = source;
                                        (conversation.CurrentDialog as DialogXeno).MyNickname = nickname;
                                    }
                                }
                                else if (!allowStranger && ((c.RelationStatus != 1) || (c is Stranger)))
                                {
                                    // A non-friend without allowStranger gets a confirmation
                                    // prompt instead of a window.
                                    this.HandleStrangerOrChartFriend(c);
                                    return;
                                }
                            }
                            if ((conversation == null) && (contactList.Count > 1))
                            {
                                // For a group, uri is still null here, so the conversation is
                                // opened from the contact list alone.
                                conversation = CurrentUser.ConversationManager.OpenConversation(uri, contactList);
                            }
                            if (convForm == null)
                            {
                                convForm = this.CreateConversationWindow(conversation);
                                // A window created without a conversation is given the single
                                // contact directly.
                                if (conversation == null)
                                {
                                    convForm.InitContactInfo(contactList[0]);
                                }
                                convForm.Show();
                                convForm.InitSMSInfo();
                            }
                            else
                            {
                                // An existing window that has no conversation attached takes the
                                // one just found or opened, then is restored and brought forward.
                                if (convForm.CurrentConversation == null)
                                {
                                    convForm.CurrentConversation = conversation;
                                }
                                NativeMethods.ShowWindow(convForm.Handle, SW_RESTORE);
                                convForm.Activate();
                            }
                            if (operation == ConversationOperation.SendFile)
                            {
                                this.SendFile(context, convForm);
                            }
                            if ((operation == ConversationOperation.MultiSMS) && (contactList.Count == 1))
                            {
                                convForm.SendSMS = true;
                            }
                            // A plain IM request clears a leftover SMS flag, but only for one
                            // contact that is not a MobileBuddy.
                            if (((operation == ConversationOperation.IM) && convForm.SendSMS) && ((contactList.Count == 1) && !(contactList[0] is MobileBuddy)))
                            {
                                convForm.SendSMS = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null context opens the window's own file selection, a string array sends each path in
        /// order, and any other context type is ignored.
        /// </summary>
        private void SendFile(object context, ConversationWindow convForm)
        {
            if (context == null)
            {
                convForm.SendFile();
            }
            else if (context is string[])
            {
                foreach (string fileName in context as string[])
                {
                    convForm.SendFile(fileName);
                }
            }
        }

        private void HandleStrangerOrChartFriend(Contact c)
        {
            string text;
            // Relation status 0 or 2 gets a prompt asking whether to send the friend request
            // again. Every other status gets a prompt asking whether to add the contact as a
            // friend.
            if ((c.RelationStatus == 0) || (c.RelationStatus == 2))
            {
                text = "由于对方尚未同意成为您的好友，所以您不能给对方发消息，\r\n\r\n是否再次发送添加好友申请?";
            }
            else
            {
                text = "由于对方不是您的好友，所以您不能给对方发送消息，\r\n\r\n是否添加对方为好友?";
            }
            if (_frameworkWnd.UnifiedMessageBox.ShowConfirmation(_frameworkWnd.MainWindow, text) == DialogResult.Yes)
            {
                // Falls back to the user-set mobile number when the contact's own mobile number is
                // null or empty.
                string mobileNo = string.IsNullOrEmpty(c.PersonalInfo.MobileNo) ? c.PersonalInfo.MobileNoUserSet : c.PersonalInfo.MobileNo;
                int? groupId = null;
                // Only the first group the contact belongs to is preselected; with no groups,
                // groupId stays null.
                if (c.BelongToGroups.Count > 0)
                {
                    groupId = c.BelongToGroups[0];
                }
                _frameworkWnd.ContactManager.ShowAddBuddyWindow(_frameworkWnd.MainWindow, mobileNo, c.Uri.Sid, string.Empty, groupId, ContactType.SMS | ContactType.MMS | ContactType.FetionExt | ContactType.FetionShow | ContactType.FetionPhone);
            }
        }

        protected override ConversationWindow FindWindowByCallId(long callId)
        {
            // Under V3 no window is matched by call ID.
            if (CurrentUser.Configuration.SystemSetting.IsV3Protocol)
            {
                return null;
            }
            return base.FindWindowByCallId(callId);
        }
    }
}
