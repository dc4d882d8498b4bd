/*
 * Routes conversation opening, incoming invites and lookups for a user either to the base manager
 * or to V3 dialogs. Each path first falls back to the base class when the V3 protocol setting is
 * off or the peer URI starts with SIP:TG. Opening also falls back on a TCPSG connection, or for a
 * single invited contact who is not a related friend. Otherwise OpenConversation builds a
 * ConversationV3 with a dialog type chosen by connection type, adds it to the shared
 * _conversations list, and may start an invite. DoReceiveInvite reuses that path with lookup
 * turned off and hands the request to the new dialog.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
using Zenmevio.Client;

namespace WelreTia
{
    public class ConversationManagerV3 : ConversationManager
    {
        public ConversationManagerV3(User owner)
            : base(owner)
        {
        }

        #region internal override Conversation OpenConversation(string to, long? callId, bool invite, List<Contact> contacts)
        internal override Conversation OpenConversation(string to, long? callId
            , bool invite, List<Contact> contacts)
        {
            // Passes findConversation as true, so opening a URI that already has a matching
            // conversation returns that conversation instead of creating another.
            return OpenConversation(to, callId, invite, contacts, true);
        }

        internal Conversation OpenConversation(string to, long? callId
            , bool invite, List<Contact> contacts,bool findConversation)
        {
            // NOTE 此方法涉及对 _conversations 的修改，调用者需要确保线程安全

            if (!Owner.Configuration.SystemSetting.IsV3Protocol)
            {
                return base.OpenConversation(to, callId, invite, contacts);
            }

            // The upper-cased comparison makes the SIP:TG prefix test ignore case.
            if (!string.IsNullOrEmpty(to) && to.ToUpper().StartsWith("SIP:TG"))
            {
                return base.OpenConversation(to, callId, invite, contacts);
            }

            if (Owner.SipConnection.ConnectionType == SipConnectionType.TCPSG)
            {
                return base.OpenConversation(to, callId, invite, contacts);
            }

            // Past the fallbacks at least one contact is required, because contacts[0] becomes the
            // first participant below; null or empty input throws here.
            if (contacts == null || contacts.Count == 0)
            {
                throw new ArgumentNullException("contacts");
            }

            // A single-contact invite only goes through V3 when RelationStatus is exactly 1 and
            // the contact is neither a ChatFriend nor a Stranger; any other case, including a null
            // status, uses the base path.
            if (invite && contacts.Count == 1)
            {
                if (contacts[0].RelationStatus != 1 ||
                    !contacts[0].RelationStatus.HasValue ||
                    contacts[0] is ChatFriend || contacts[0] is Stranger)
                    return base.OpenConversation(to, callId, invite, contacts);
            }


            Conversation conv = null;
            DialogV3 dlg = null;


            //做查找
            if (findConversation && !string.IsNullOrEmpty(to))
            {

                // Matches on the current dialog's To value; a hit returns at once, with no new
                // dialog and no invite.
                conv = FindConversationByUri(to);
                if (conv != null)
                {
                    return conv;
                }

            }


            // TCP and TCPHTS open their own connection to the conversation server; the HTTP
            // tunnel keeps the dialog on the main connection.
            if (Owner.SipConnection.ConnectionType == SipConnectionType.TCP)
            {
                conv = new ConversationV3(Owner, callId);
                dlg = new DialogTcpV3(conv);
            }
            else if (Owner.SipConnection.ConnectionType == SipConnectionType.TCPHTS)
            {
                conv = new ConversationV3(Owner, callId);
                dlg = new DialogHTSV3(conv);
            }
            else
            {
                // Any connection type other than TCP and TCPHTS ends up here, since TCPSG already
                // went to the base above.
                conv = new ConversationV3(Owner, callId);
                dlg = new DialogHttpV3(conv);
            }

            // The conversation enters the shared list before its dialog is attached at the end of
            // the method.
            _conversations.Add(conv);
            dlg.To = to;

            // Only the first contact becomes a participant here; the others are reached through
            // InviteContacts below.
            dlg.InnerAddParticipants(new Contact[] { contacts[0] });

            if (invite)
            {
                //去掉不能加人入会话的联系人
                if (contacts.Count > 1)
                {
                    // Walks backwards so a removal does not shift indexes still to be visited, and
                    // it changes the caller's own list. Example: with A, B, C where only B lacks
                    // EnableMultiIM, the loop keeps C, removes B, then keeps A.
                    for (int i = contacts.Count - 1; i >= 0; i--)
                    {
                        if (!contacts[i].EnableMultiIM)
                        {
                            contacts.Remove(contacts[i]);
                        }
                    }
                }

                // If every contact was filtered out, no invite is sent and the dialog's status is
                // not set here.
                if (contacts.Count != 0)
                {
                    dlg.InviteContacts = contacts;
                    dlg.UserFailedCount = 0;
                    dlg.Status = DialogStatus.Inviting;

                    // With one contact left, the target switches from the to argument to that
                    // contact's raw URI. A contact without EnableInvite leaves the dialog at
                    // DialogStatus.None, and nothing is sent.
                    if (contacts.Count == 1)
                    {
                        dlg.To = contacts[0].Uri.Raw;
                        if (contacts[0].EnableInvite)
                        {
                            dlg.AsyncSendInvite();
                        }
                        else
                        {
                            dlg.Status = DialogStatus.None;
                        }
                    }
                    else
                    {
                        dlg.AsyncSendInvite();
                    }
                }
            }

            // The dialog is attached last; a conversation returned by the lookup above is not
            // touched.
            conv.Dialogs.Add(dlg);

            return conv;
        } 
        #endregion

        #region internal override void DoReceiveInvite(SipRequest req)
        internal override void DoReceiveInvite(SipRequest req)
        {
            // Non-V3 requests, SIP:TG senders and requests without an Authorization header go to
            // the base handler. A body with no m=message line is dropped without a reply.
            if (!Owner.Configuration.SystemSetting.IsV3Protocol)
            {
                base.DoReceiveInvite(req);
                return;
            }

            string fromUri = req.Message.From.Value;

            if (fromUri.ToUpper().StartsWith("SIP:TG"))
            {
                base.DoReceiveInvite(req);
                return;
            }

            string mime = req.Message.Body;
            if (mime.IndexOf("m=message") == -1)
            {
                return;
            }

            if (req.Message.Authorization == null)
            {
                base.DoReceiveInvite(req);
                return;
            }

            // A Message-ID equal to an existing dialog's DialogId means this invite was already
            // handled, so it is ignored.
            if (req.Message.MessageIDHeader != null)
            {
	            string id = req.Message.MessageIDHeader.Value;
	            if (!string.IsNullOrEmpty(id))
	            {
	                if (FindConversationByDialogId(id) != null)
	                {
	                    //重复处理已经处理过的diall
	                    return;
	                }
	            }
            }

            List<string> uris = getInvitedContacts(mime);

            bool findForm = true;

            // Counts the a=user: entries in the body. More than two marks a multi-party invite,
            // and FindForm is then set false on the new conversation; for example, three entries
            // give false.
            if (uris.Count > 2)
            {
                ClientLogger.WriteGeneral("多人会话的请求，不找窗口");
                findForm = false;
            }

            ClientLogger.WriteGeneral("是否找窗口？" + findForm);


            //把对好友发起的将在邀请其他人的对话中也包含的提前关闭
            Conversation conv = this.FindConversationByUri(fromUri);
            if (conv != null)
            {
                ClientLogger.WriteGeneral("收到了V3的Invite，但是已经存在于此好友的Conversation！CurrentDialog.Status = " + conv.CurrentDialog.Status);

                // An existing conversation with this sender is disposed only if its dialog is idle
                // or a DialogXeno. An active one stays open, and a new conversation is still
                // created next.
                if (conv.CurrentDialog.Status == DialogStatus.None || conv.CurrentDialog is DialogXeno)
                {
                    conv.Dispose();
                    
                }
            }
            else
            {
                ClientLogger.WriteGeneral("没有找到Conversation。");
            }


            Contact contact = null;
            if (!string.IsNullOrEmpty(fromUri))
            {
                //from 为空时，为群的对话邀请
                contact = Owner.ContactList.FindOrCreateContact(req.Message.From.Value, new AsyncBizOperation());
            }
            
            List<Contact> lst = new List<Contact>();
            lst.Add(contact);

            // invite is false, so no outgoing invite is sent and the relation check is skipped.
            // findConversation is false, so no existing conversation is reused.
            conv = OpenConversation(fromUri, (req.Message.CallId.CallId), false, lst,false);

            conv.FindForm = findForm;

            if (conv == null || conv.Dialogs.Count == 0)
            {
                return;
            }
            Dialog dlg = conv.Dialogs[0];

            // Set to Invited
            dlg.IsBeInvite=true;
            // The first dialog of the new conversation is marked as invited before it receives the
            // request.
            dlg.DoReceiveInvite(req);
        }

        private List<string> getInvitedContacts(string messageContent)
        {
            // Collects the text after each a=user: up to the next CRLF, or to the end of the body
            // when none follows. Example: "a=user:x\r\na=user:y" yields x and y. Each search
            // restarts one character past the previous match.
            List<string> ret = new List<string>();

            string srh = "a=user:";
            int start = 0;
            int index = messageContent.IndexOf(srh, start);
            while (index >= 0)
            {
                int endIndex = messageContent.IndexOf("\r\n", index);
                string uri = null;
                if (endIndex > 0)
                {
                    uri = messageContent.Substring(index + srh.Length, endIndex - index - srh.Length);
                }
                else
                {
                    uri = messageContent.Substring(index + srh.Length);
                }

                ret.Add(uri);

                start = index + 1;
                index = messageContent.IndexOf(srh, start);
            }

            return ret;
        }
        #endregion

        //为v3应用
        public override Conversation FindConversationByUri(string uri)
        {
            // A null or empty URI returns null; non-V3 settings and SIP:TG URIs use the base
            // lookup.
            if (string.IsNullOrEmpty(uri))
            {
                return null;
            }

            if (!Owner.Configuration.SystemSetting.IsV3Protocol)
            {
                return base.FindConversationByUri(uri);
            }

            if (uri.ToUpper().StartsWith("SIP:TG"))
            {
                return base.FindConversationByUri(uri);
            }
            try
            {
                foreach (Conversation conv in _conversations)
                {
                    if (conv.CurrentDialog != null &&
                        !string.IsNullOrEmpty(conv.CurrentDialog.To) &&
                        conv.CurrentDialog.To == uri)
                    {
                        // A stranger dialog whose URI now belongs to a contact with RelationStatus
                        // 1 is disposed, and null is returned so the caller builds a friend
                        // conversation. The break leaves the loop right after Dispose, which
                        // removes the conversation from _conversations.
                        if (conv.CurrentDialog is DialogXeno)
                        {
                            Contact contact = Owner.ContactList.FindContact(uri);
                            if (contact != null && contact.RelationStatus == 1)
                            {
                                conv.Dispose();
                                ClientLogger.WriteGeneral("Xeno", "陌生人会话已存在，但此时已经是好友，转换成好友会话。");
                                break;
                            }
                        }
                        return conv;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception during the scan is logged, and the method then returns null.
                ClientLogger.WriteException(ex);
            }
            return null;
        }

        /// <summary>
        /// Matches on the current dialog's DialogId; DoReceiveInvite uses it to spot repeated
        /// invites.
        /// </summary>
        private Conversation FindConversationByDialogId(string id)
        {
            try
            {
                foreach (Conversation conv in _conversations)
                {
                    if (conv.CurrentDialog != null && !string.IsNullOrEmpty(conv.CurrentDialog.DialogId) && conv.CurrentDialog.DialogId == id)
                    {
                        return conv;
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
            return null;
        }

        protected override void CloseAllConversation()
        {
            try
            {
                if (_conversations.Count == 0)
                {
                    return;
                }
                // Disposes from a copy, because each Dispose calls RemoveConversation and changes
                // _conversations; the base implementation runs afterwards.
                Conversation[] items = new Conversation[_conversations.Count];
                _conversations.CopyTo(items);

                for (int i = items.Length - 1; i >= 0; i--)
                {
                    if (items[i] != null )
                    {
                        items[i].Dispose();
                    }
                }

                base.CloseAllConversation();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
    }
}
