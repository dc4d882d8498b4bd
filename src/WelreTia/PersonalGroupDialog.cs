/*
 * Handles the conversation dialog of a personal group on top of the shared Dialog class.
 * DoReceiveMessage filters incoming messages by sender, by the user's receive policy for the group
 * and by the state of the member list. Messages that arrive while the list is still loading with
 * no members are held and replayed once its load status changes. Base behaviours such as auto
 * reply, SMS copy and recent-buddy updates are overridden to do nothing, and a 481 reply to a sent
 * message triggers a resend through the group's current conversation.
 */
using System;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using System.Threading;
using Zenmevio.Utils.TagParser;
using Zenmevio.Client.Resource;
using Zenmevio.Base.Sipc;
using System.Collections.Generic;
using Utils = Zenmevio.Client.Utils;

namespace WelreTia
{
    //群对话
    public class PersonalGroupDialog : Dialog
    {
        PersonalGroup _group = null;
        List<SipRequest> _receiveMessages = null;

        public PersonalGroupDialog(Conversation conv, PersonalGroup group)
            : base(conv)
        {
            _group = group;
            // Every request from this dialog is addressed to the group's URI rather than to a
            // contact.
            To = group.Uri.Raw;
        }

        public override MessageType MessageType
        {
            get { return MessageType.IM; }
        }

        public PersonalGroup Group
        {
            set { _group = value; }
            get { return _group; }
        }

        internal override string MyDisplayName
        {
            get
            {
                // Falls back to the base display name when the user has set no nickname in this
                // group.
                if (string.IsNullOrEmpty(_group.UserInfo.GroupNickName))
                    return base.MyDisplayName;
                return _group.UserInfo.GroupNickName;
            }
        }

        protected override void DoAutoReplay(SipRequest req)
        {
            //do nothing
        }

        protected override void DoAddChatFriend(Contact contact)
        {
            //do nothing
        }

        protected override bool CanReceiveContactMessage(Contact contact)
        {
            //当contact是成员且成员被拉黑，拒绝接收消息
            if ((contact is PersonalGroupMember) && (contact as PersonalGroupMember).GroupMemeberInfo.IsBlocked.Value)
            {
                return false;
            }

            // A null contact or any non-member is accepted.
            return true;
        }

        internal override void DoReceiveMessage(SipRequest req)
        {
            // Requests whose From is not this group's URI are dropped without any response.
            if (((SipcMessage)req.Message).From.Value != Group.Uri.Raw)
            {
                return;
            }
            
            // Under ReceiveOnly or Reject the message is recorded and acknowledged but goes no
            // further.
            if (Group.UserInfo.GroupReceiveMessagePolicy.Value == PersonalGroupReceiveMessagePolicy.ReceiveOnly)
            {
                RecordQACInfo();
                AsyncSendResponse(req);
                return;
            }

            if (Group.UserInfo.GroupReceiveMessagePolicy.Value == PersonalGroupReceiveMessagePolicy.Reject)
            {
                RecordQACInfo();
                AsyncSendResponse(req);
                return;
            }

            // AcceptButNotShow only raises the unread count while the conversation window has not
            // been created; the message still continues to the checks below.
            if (Group.UserInfo.GroupReceiveMessagePolicy.Value == PersonalGroupReceiveMessagePolicy.AcceptButNotShow
                && this.SaveMessage && this.CanReceiveContactMessage(this.GetMessageContact(req))
                && !this.CurrentConversation.OwnerFormCreated)
                {
                    Group.GroupInfo.NonReadMessageCount++;
                }

            //成员列表加载失败
            if (Group.MemberLoadStatus == PersonalGroupLoadStatus.Failed)
            {
                // With a failed member list the message is recorded, acknowledged and dropped.
                RecordQACInfo();
                AsyncSendResponse(req);
                return;
            }
            //成员列表没加载
            if (Group.MemberLoadStatus == PersonalGroupLoadStatus.Undefined)
            {
                // Starts loading the member list and carries on; the checks below act on whatever
                // status this leaves behind.
                Owner.PersonalGroupManager.GetGroupMemberList(Group, 
                    new AsyncBizOperation());
            }
            //成员列表正在加载中
            if (Group.MemberLoadStatus == PersonalGroupLoadStatus.Loading)
            {
                // A message is held only when no members are known yet; a partly loaded list lets
                // it through to base handling.
                if (Group.Members.Count == 0)
                {
                    // The handler is subscribed together with creating the queue, so all held
                    // messages share one subscription.
                    if (_receiveMessages == null)
                    {
                        _receiveMessages = new List<SipRequest>();
                        Group.MemberLoadStatusChanged += Group_MemberLoadStatusChanged;
                    }
                    // A held message gets no response until it is replayed.
                    _receiveMessages.Add(req);
                    RecordQACInfo();
                    return;
                }
            }

            base.DoReceiveMessage(req);
        }

        private void RecordQACInfo()
        {
            // Built with the current server time; the other attribute values are fixed.
            string qac = string.Format("<QAC a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\" e=\"{4}\" f=\"{5}\" />", User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), -1, "reveive", "", -1, "");
            Owner.SoldetiaManager.Record(qac);
        }


        void Group_MemberLoadStatusChanged(object sender, GroupLoadStatusChangedEventArgs e)
        {
            // Unsubscribes on the first status change, whatever the new status, so the replay
            // happens once.
            Group.MemberLoadStatusChanged -= Group_MemberLoadStatusChanged;
            if (_receiveMessages == null)
                return;
            // Replays on a worker thread through DoReceiveMessage, so each held message passes the
            // sender and policy checks again against the new load status.
            ThreadPool.QueueUserWorkItem(context =>
            {
                foreach (var req in _receiveMessages)
                {
                    DoReceiveMessage(req);
                }
                _receiveMessages.Clear();
                _receiveMessages = null;
            });
        }

        protected override void DoFindConversationWindow(Contact contact, Message msg)
        {
            // Only the Accept policy opens or finds a conversation window; AcceptButNotShow
            // messages stay hidden.
            if (Group.UserInfo.GroupReceiveMessagePolicy.Value == 
                PersonalGroupReceiveMessagePolicy.Accept)
                base.DoFindConversationWindow(contact, msg);
        }

        protected override Contact GetMessageContact(SipRequest req)
        {
            // A message without a source header cannot be tied to a member, so it is logged and
            // gets a null contact.
            if (((SipcMessage)req.Message).SourceHeader == null)
            {
                ClientLogger.WriteGeneral("群收到的消息没有SourceHeader: " + Group.Uri.Raw);
                return null;
            }
            // Members are indexed by the raw source value; a sender not in the list falls back to
            // the base lookup.
            if (Group.Members[((SipcMessage)req.Message).SourceHeader.RawValue] != null)
            {
                return Group.Members[((SipcMessage)req.Message).SourceHeader.RawValue];
            }
            return base.GetMessageContact(req);
        }

        /// <summary>
        /// Empty, so the base recent-buddy update does not run for groups.
        /// </summary>
        protected override void UpdateRecentBuddies()
        {
        }

        protected override void DoCCToSms(SipRequest req, Contact contact)
        {
            //群无短信
        }

        protected override void DoReceiveBye(SipRequest req)
        {
            base.DoReceiveBye(req);
            // Cleared after the base handling so the group no longer points at the ended
            // conversation.
            _group.GroupConversation = null;
        }

        protected override void DoSendMessageResponse(SipResponseReceivedEventArgs e, SipRequest request)
        {
            try
            {
                // SIP 481 means the server no longer knows the dialog or transaction. The dialog
                // is re-invited unless it is already inviting or runs the V3 protocol, and the
                // original content is then resent through the group's current dialog.
                if (e.Response.Message.StatusCode == 481)
                {
                    if (this.Status != DialogStatus.Inviting && !Owner.Configuration.SystemSetting.IsV3Protocol)
                        AsyncSendInvite();
                    _group.GroupConversation.CurrentDialog.AsyncSendIm((request.Context as Message).Content);
                }
                else
                {
                    base.DoSendMessageResponse(e, request);
                }
            }
            catch (Exception ex)
            {
                // Any failure in the resend path is only logged and not rethrown.
                Utils.ClientLogger.WriteException(ex);
            }
        }

        protected override void DoNoneInviteMessage(SipRequest req)
        {
        }

        internal override void Close(bool bye)
        {
            base.Close(bye);
            // Nulled after closing; Group and the overrides that use it must not be called on a
            // closed dialog.
            _group = null;
        }

        public override Message AsyncSendSms(string content, bool saveMessage,AsyncBizOperation op)
        {
            // The returned message keeps the original content, while the text sent is the Text of
            // the TagParser result.
            Message msg = new SMSMessage(this, content, MyDisplayName, Owner.Uri.Raw, false);
            content = TagParser.Create(content, false).Text;
            SMSManager.AsyncSendSMS(Owner, To, content, op);
            UpdateContactFrequency(true, true);
            return msg;
        }
    }
}
