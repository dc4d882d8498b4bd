/*
 * Handles server-pushed personal-group notifications, plus the final response to an
 * approve-invite-join request. SIP NOTIFY requests whose event is PGGroup or PGPresence have their
 * body parsed as XML, and the first child of the root element goes to DoReceiveNotify, which
 * dispatches on its type attribute to one handler per notification kind. Most handlers look up the
 * affected group in Owner.PersonalGroups by URI and update group or member state. They then raise
 * one of the manager's events, and many persist the groups through SavePersonalGroupsToLocal. Some
 * handlers also start follow-up async work such as fetching group info, starting the group
 * conversation, subscribing or setting presence. finalResponseReceived_ApproveInviteJoin turns a
 * SIP response into a success or error callback on the AsyncBizOperation carried in the request
 * context.
 */
using System.Collections.Generic;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using Zenmevio.Client.Data;
using Zenmevio.Common;
using System;

using Zenmevio.Client.Utils;


namespace WelreTia
{
    public partial class PersonalGroupManager : UserItemBase
    {
        #region Server Event
        /// <summary>
        /// Events raised by the notify handlers below through their matching On... methods, such as
        /// OnMemberExited for this one.
        /// </summary>
        public event EventHandler<PersonalGroupMemberEventArgs> MemberExited;
        public event EventHandler<PersonalGroupMemberEventArgs> MemberJoined;
        public event EventHandler<GroupMembersInfoChangedEventArgs> MembersInfoChanged;
        public event EventHandler<PersonalGroupReplyResultEventArgs> ReplyResult;
        public event EventHandler<PersonalGroupEventArgs> GroupDeleted;
        public event EventHandler<PersonalGroupEventArgs> GroupRemoved;
        public event EventHandler<PersonalGroupEventArgs> GroupAdded;
        public event EventHandler<GroupMemberDeletedEventArgs> MemberDeleted;
        public event EventHandler<ApplyJoinGroupEventArgs> ApplyJoinGroup;
        public event EventHandler<MemberDestroyedEventArgs> MemberDestroyed;
        public event EventHandler<PersonalGroupMemberEventArgs> MemberRelive;
        public event EventHandler<PersonalGroupEventArgs> GroupInfoChanged;
       
        /// <summary>
        /// Raised when a member-deleted notification names the current user. This happens both when
        /// the group is held locally and when only a placeholder group is built from the
        /// notification.
        /// </summary>
        public event EventHandler<PersonalGroupEventArgs> MeBeDeleted;
        #endregion


        
       
        
        /// <summary>
        /// Final-response callback for an approve-invite-join request. The request's Context must
        /// be the AsyncBizOperation that started it, and that operation's ContextForBiz is expected
        /// to be the target PersonalGroup.
        /// </summary>
        void finalResponseReceived_ApproveInviteJoin(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse response = e.Response;
            AsyncBizOperation operation = response.Request.Context as AsyncBizOperation;
            // The group is only read in the default branch below, so ContextForBiz must be a
            // PersonalGroup whenever an unlisted status code can arrive.
            PersonalGroup group = operation.ContextForBiz as PersonalGroup;
            if (!response.IsOK)
            {
                // Only failed responses are logged here; an OK response goes straight to the
                // success callback.
                LogHelper.LogReceivedSipMessage(response);
                string errorInfo = string.Empty;
                // Each listed status code maps to its own fixed message. Any other code falls to
                // the default, which builds a message naming the group by its display name and URI
                // id.
                switch (response.Message.StatusCode)
                {

                    case 436:
                        errorInfo = "群成员数量已达上限";
                        break;
                    case 435:
                        errorInfo = "邀请者的身份不合法";
                        break;
                    case 434:
                        errorInfo = "该群验证方式是群成员不能邀请好友加入群";
                        break;
                    case 433:
                        errorInfo = "发起者不是群成员";
                        break;
                    case 404:
                        errorInfo = "该群不存在";
                        break;
                    case 400:
                        errorInfo = "请求格式错误";
                        break;
                    case 500:
                        errorInfo = "服务器内部错误";
                        break;
                    case 437:
                        errorInfo = "此申请已被处理";
                        break;
                    case 439:
                        errorInfo = "您已经不是该群超管或管理员，没有审批申请的权限";
                        break;
                    default:
                        errorInfo = string.Format("邀请加入群{0}（{1}）发送失败。"
                                                  , group.GroupInfo.Name.Value
                                                  , group.Uri.Id);
                        break;
                }
                // The return keeps the success callback from also firing after an error has been
                // reported.
                operation.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(errorInfo));
                return;
            }
            operation.FireSuccessedInUiThread(EventArgs.Empty);
        }

        /// <summary>
        /// Entry point for incoming SIP NOTIFY requests. A request with no Event header or no event
        /// name is ignored, and only the PGGroup and PGPresence event values are parsed; everything
        /// else is dropped without effect.
        /// </summary>
        void owner_SipNotifyReceived(object sender, SipRequestReceivedEventArgs e)
        {
            if (e.Request.Message.Event == null || e.Request.Message.Event.Name == null)
            {
                return;
            }
            if (e.Request.Message.Event.Value == "PGGroup"
                || e.Request.Message.Event.Value == "PGPresence")
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // The body is trimmed before parsing because LoadXml rejects whitespace ahead of
                // an XML declaration. Nothing here catches an XmlException from a malformed body.
                doc.LoadXml(e.Request.Message.Body.Trim());
                // Only the first child of the root element is dispatched; any further sibling
                // elements in the same notify are not read.
                System.Xml.XmlNode bodyNode = doc.DocumentElement.ChildNodes[0];
                DoReceiveNotify(bodyNode);
            }
        }

        /// <summary>
        /// Dispatches one notify element by its type attribute. The attribute must be present,
        /// otherwise reading Value on the null indexer result throws. A type that matches no case
        /// passes through the switch with no effect. The method is virtual so a subclass can
        /// override dispatch.
        /// </summary>
        protected virtual void DoReceiveNotify(System.Xml.XmlNode node)
        {
            switch (node.Attributes["type"].Value)
            {
                // Notifications of this type are accepted and do nothing. Member presence changes
                // arrive under a separate type, handled further down by DoReceivePresenceChanged.
                case XmppConst.PGPRESENCECHANGED_ATTRIBUTE:
                    {
                        break;
                    }
                case XmppConst.PGINVITEJOINGROUP_ATTRIBUTE:
                    {
                        DoReceiveInviteJoinGroup(node);
                        break;
                    }
                case XmppConst.INVITEJOINRESULT_ATTRIBUTE:
                    {
                        DoReceiveInviteJoinResult(node);
                        break;
                    }
                case XmppConst.PGMEMBERURICHANGED_ATTRIBUTE:
                    {
                        DoReceiveMemberUriChanged(node);
                        break;
                    }
                case XmppConst.PGMEMBEREXITEDGROUP_ATTRIBUTE:
                    {
                        DoReceiveMemberExitedNotify(node);
                        break;
                    }
                case XmppConst.PGJOINGROUPRESULT_ATTRIBUTE:
                    {
                        DoReceiveApproveResultNotify(node);
                        break;
                    }
                case XmppConst.PGGROUPDELETED_ATTRIBUTE:
                    {
                        DoReceiveGroupDeletedNotify(node);
                        break;
                    }
                case XmppConst.PGMEMBERDELETED_ATTRIBUTE:
                    {
                        DoReceiveGroupMemberDeletedNotify(node);
                        break;
                    }
                case XmppConst.PGAPPLYGROUP_ATTRIBUTE:
                    {
                        DoReceiveApplyJoinGroupNotify(node);
                        break;
                    }
                case XmppConst.PGMEMBERJOINGROUP_ATTRIBUTE:
                    {
                        DoReceiveMemberJoinedNotify(node);
                        break;
                    }

                case XmppConst.PGMEMBERDESTROY_ATTRIBUTE:
                    {
                        DoReceiveMemberDestroyedNotify(node);
                        break;
                    }
                case XmppConst.PGMEMBERRELIVE_ATTRIBUTE:
                    {
                        DoReceiveMemberReliveNotify(node);
                        break;
                    }
                case XmppConst.PGMEMBERINFOCHANGE_PRESENCECHANGED:
                    {
                        DoReceivePresenceChanged(node);
                        break;
                    }
                case XmppConst.PGMEMBERINFOCHANGE_IDENTITYCHANGED:
                    {
                        DoReceiveMemberIdentifyChanged(node);
                        break;
                    }
                case XmppConst.PGGETGROUPINFO_ATTRIBUTE:
                    {
                        DoReceivePGGetGroupInfoNotify(node);
                        break;
                    }
                case XmppConst.PGGETSUBSCRIPTION_ATTRIBUTE:
                    {
                        DoReceivePGSubscriptionNotify(node);
                        break;
                    }
                case XmppConst.PGFORCESUBSCIRBERGROUP_ATTRIBUTE:
                    {
                        DoReceivePGForceSubscribeNotify(node);
                        break;
                    }
                case XmppConst.PGGROUP_TOPIC:
                    {
                        DoReceiveGroupTopic(node);
                        break;
                    }
                case XmppConst.PGGROUP_APPROVEINVITEJOIN:
                    {
                        DoReceiveApproveInviteJoin(node);
                        break;
                    }
                case XmppConst.PGGROUP_APPROVEINVITEJOINRESULT:
                    {
                        DoReceiveApproveInviteJoinResult(node);
                        break;
                    }


            }

        }
        /// <summary>
        /// The server asks the client to subscribe to the groups listed as child elements. A child
        /// whose uri names a group held locally gets its conversation started, a subscribe call
        /// with the third argument true (the join paths pass false), and a presence update. Unknown
        /// group URIs are skipped.
        /// </summary>
        private void DoReceivePGForceSubscribeNotify(System.Xml.XmlNode node)
        {
            foreach (System.Xml.XmlNode xmlNode in node.ChildNodes)
            {
                string groupUri = xmlNode.Attributes["uri"].Value;
                if (Owner.PersonalGroups[groupUri] != null)
                {
                    PersonalGroup group = Owner.PersonalGroups[groupUri];
                    AsyncStartGroupConversation(group);
                    AsyncSubscribeGroup(group, new AsyncBizOperation(), true);
                    AsyncSetPresence(group,new AsyncBizOperation() );
                }
            }

        }
        /// <summary>
        /// Another member left a group. All five attributes are read from the first child before
        /// the group lookup, so each is required even when the group is not held locally.
        /// </summary>
        private void DoReceiveMemberExitedNotify(System.Xml.XmlNode node)
        {
            string groupUri = node.FirstChild.Attributes["uri"].Value;
            string memberUri = node.FirstChild.Attributes["exit-member-uri"].Value;
            string majorVersion = node.FirstChild.Attributes["member-list-major-version"].Value;

            string memberIndentity = node.FirstChild.Attributes["exit-member-identity"].Value;
            string nickName = node.FirstChild.Attributes["exit-member-nickname"].Value;
            PersonalGroup group = Owner.PersonalGroups[groupUri];
            if (group == null)
            {
                return;
            }
            // A listed member is removed, and that same object goes into the event. Otherwise a
            // detached member is built from the notified identity and nickname, so listeners still
            // get a name and a role; it is never added to the list.
            PersonalGroupMember departMember = group.Members[memberUri];
            if (departMember != null)
            {
                group.Members.Remove(departMember);
            }
            else
            {
                departMember = new PersonalGroupMember(Owner, memberUri, group);
                // The identity text is parsed as an int and cast to UserIdentity as is, with no
                // check that the value is defined.
                departMember.GroupMemeberInfo.GroupUserIdentity = new ProposedData<UserIdentity>((UserIdentity)Convert.ToInt32(memberIndentity));
                departMember.GroupMemeberInfo.GroupNickName = new ProposedData<string>(nickName);
            }
            OnMemberExited(new PersonalGroupMemberEventArgs(departMember));
            // The member-list version is stored after the event. The save then writes it to the
            // local copy together with the shortened member list.
            group.Members.MainVersion = majorVersion;
            SavePersonalGroupsToLocal();
        }

        /// <summary>
        /// Result of the current user's application to join a group. An XPath starting with //
        /// searches the whole owner document rather than only this node's subtree.
        /// </summary>
        private void DoReceiveApproveResultNotify(System.Xml.XmlNode node)
        {
            System.Xml.XmlNode approveResultNode = node.SelectSingleNode("//authorize");
            string groupUri = approveResultNode.Attributes["group-uri"].Value;
            int result = int.Parse(approveResultNode.Attributes["approve-result"].Value);
            string approverUri = approveResultNode.Attributes["approver-uri"].Value;
            string approverName = approveResultNode.Attributes["approver-nickname"].Value;
            string applyUri = approveResultNode.Attributes["applicant-uri"].Value;
            string applyName = approveResultNode.Attributes["applicant-nickname"].Value;
            string approveNote = string.Empty;
            // approve-note is optional and defaults to empty. All the other attributes read above
            // are required.
            if (approveResultNode.Attributes["approve-note"] != null)
            {
                approveNote = approveResultNode.Attributes["approve-note"].Value;
            }
            PersonalGroup group = Owner.PersonalGroups[groupUri];
            if (group == null)
            {
                return;
            }
            // A result of 1 takes the approval path; any other value marks the user's identity in
            // the group as Rejct.
            if (result == 1)
            {
                // On approval the user becomes a Member. Group info is fetched, presence is set
                // for all groups, the conversation is started, and under the V3 protocol the group
                // is also subscribed with the third argument false.
                group.UserInfo.GroupUserIdentity = new ProposedData<UserIdentity>(UserIdentity.Member);
                AsyncGetGroupInfo(group, new AsyncBizOperation());
                AsyncSetAllGroupPresence(new AsyncBizOperation());
                AsyncStartGroupConversation(group);
                if (Owner.Configuration.SystemSetting.IsV3Protocol)
                {
                    AsyncSubscribeGroup(group, new AsyncBizOperation(), false);
                }
            }
            else
            {
                group.UserInfo.GroupUserIdentity = new ProposedData<UserIdentity>(UserIdentity.Rejct);
            }
            // ReplyResult fires in both branches, carrying the approver nickname and the note.
            // Groups not held locally return earlier and never reach it, and this handler saves
            // nothing.
            OnReplyResult(new PersonalGroupReplyResultEventArgs(group, approveNote, approverName));
        }

        /// <summary>
        /// The server reports that a whole group was deleted.
        /// </summary>
        private void DoReceiveGroupDeletedNotify(System.Xml.XmlNode node)
        {
            System.Xml.XmlNode groupNode = node.SelectSingleNode("//group");
            string groupUri = groupNode.Attributes["uri"].Value;
            // A URI already in _deletedGroups is ignored without raising any event. When
            // _deletedGroups is null, no URI is skipped.
            if (_deletedGroups != null)
            {
                if (_deletedGroups.Contains(groupUri))
                {
                    return;
                }
            }
            // For an unknown group, a placeholder is built from the URI and the optional name so
            // GroupDeleted can still show it. A known group is removed from PersonalGroups, and
            // DoAfterDeleteGroup runs before the event.
            PersonalGroup group = Owner.PersonalGroups[groupUri];
            if (group == null)
            {
                group = new PersonalGroup(Owner, groupUri);
                if (groupNode.Attributes["name"] != null)
                {
                    group.GroupInfo.Name = new ProposedData<string>(groupNode.Attributes["name"].Value);
                }
               
            }
            else
            {
                Owner.PersonalGroups.Remove(group);
                DoAfterDeleteGroup(group);
            }
            OnGroupDeleted(new PersonalGroupEventArgs(group));
        }

        /// <summary>
        /// An admin removed a member from a group. Both the unknown-group and known-group paths
        /// compare the removed member with Owner.Uri.Raw to catch the current user's own removal.
        /// </summary>
        private void DoReceiveGroupMemberDeletedNotify(System.Xml.XmlNode node)
        {
            System.Xml.XmlNode memberNode = node.SelectSingleNode("//member");
            string groupUri = memberNode.Attributes["group-uri"].Value;
            string memberUri = memberNode.Attributes["uri"].Value;
            string adminUri = memberNode.Attributes["admin-uri"].Value;
            string adminName = memberNode.Attributes["admin-name"].Value;
            string version = memberNode.Attributes["member-list-major-version"].Value;
            PersonalGroup group = Owner.PersonalGroups[groupUri];
            if (group == null)
            {
                // For a group not held locally, only the self case matters: a placeholder group is
                // built from group-uri and the optional group-name, and MeBeDeleted fires.
                // Removals of other members from unknown groups are ignored.
                if (memberUri == Owner.Uri.Raw)
                {
                    group = new PersonalGroup(Owner, groupUri);
                    if (memberNode.Attributes["group-name"] != null)
                    {
                        group.GroupInfo.Name = new ProposedData<string>(memberNode.Attributes["group-name"].Value);
                    }
                    OnMeBeDeleted(new PersonalGroupEventArgs(group));
                }
                return;
            }
            // The version is stored before the self check, even though in the self case the group
            // is removed right after.
            group.Members.MainVersion = version;
            if (memberUri == Owner.Uri.Raw)
            {
                // Self removal drops the group and raises MeBeDeleted before DoAfterDeleteGroup
                // runs. No save happens on this path.
                Owner.PersonalGroups.Remove(group);
                OnMeBeDeleted(new PersonalGroupEventArgs(group));
                DoAfterDeleteGroup(group);
                return;
            }
            // A member who is not listed is ignored. Otherwise the member is removed,
            // MemberDeleted carries the admin's name, and the groups are saved.
            PersonalGroupMember groupMember = group.Members[memberUri];
            if (groupMember == null)
            {
                return;
            }
            group.Members.Remove(groupMember);
            OnMemberDeleted(new GroupMemberDeletedEventArgs(adminName, groupMember));
            SavePersonalGroupsToLocal();
        }

        /// <summary>
        /// Someone applied to join a locally held group. The user element is read relative to the
        /// group element found by //group, and its note attribute is optional. Applications for
        /// groups not held locally are dropped.
        /// </summary>
        private void DoReceiveApplyJoinGroupNotify(System.Xml.XmlNode node)
        {
            System.Xml.XmlNode groupNode = node.SelectSingleNode("//group");
            string groupUri = groupNode.Attributes["uri"].Value;
            groupNode = groupNode.SelectSingleNode("user");
            string userUri = groupNode.Attributes["uri"].Value;
            string userName = groupNode.Attributes["nickname"].Value;
            string note = string.Empty;
            if (groupNode.Attributes["note"] != null)
            {
                note = groupNode.Attributes["note"].Value;
            }
            PersonalGroup group = Owner.PersonalGroups[groupUri];
            if (group == null)
            {
                return;
            }
            OnApplyJoinGroup(new ApplyJoinGroupEventArgs(userUri, userName, note, group));
        }

        /// <summary>
        /// Handles the current user joining a group; only DoReceiveMemberJoinedNotify calls it. A
        /// group not yet held is created with the notified name, its personal info is requested,
        /// its version fields are cleared, and it is added and announced through GroupAdded. A
        /// group already held skips all of that.
        /// </summary>
        private void DoReceiveMeJoinedNotify(string groupUri, string groupName, UserIdentity indentity)
        {
            PersonalGroup group = Owner.PersonalGroups[groupUri];

            // The single operation op is shared by the personal-info request, the group-info
            // request and the final subscribe.
            AsyncBizOperation op = new AsyncBizOperation();
            bool firstSubscribe = true;
            if (group == null)
            {
                group = new PersonalGroup(Owner, groupUri);
                group.GroupInfo.Name = new ProposedData<string>(groupName);
                AsyncGetPersonalInfo(group, op);
                group.AttributeVersion = string.Empty;
                group.GroupInfo.PortraitCrc = string.Empty;
                Owner.PersonalGroups.Add(group);
                OnGroupAdded(new PersonalGroupEventArgs(group));
            }
            else
            {
                firstSubscribe = false;
            }
            group.UserInfo.GroupUserIdentity = new ProposedData<UserIdentity>(indentity);
            AsyncGetGroupInfo(group, op);
            // Member, Manager and SuperManager get the full join: conversation started, presence
            // set, and a ReplyResult attributed to System. WaitingApprove only raises the web-join
            // event. Any other identity just has its group info fetched and the groups saved.
            if (indentity == UserIdentity.Member || indentity == UserIdentity.SuperManager || indentity == UserIdentity.Manager)
            {
                AsyncStartGroupConversation(group);

                // Under the V3 protocol a full member always subscribes, even to a group that
                // already existed. Without V3, an existing group is not resubscribed here.
                if (Owner.Configuration.SystemSetting.IsV3Protocol)
                {
                    firstSubscribe = true;
                }
                AsyncSetPresence(group, new AsyncBizOperation());
                OnReplyResult(new PersonalGroupReplyResultEventArgs(group, "", "System", false));
            }
            else if (indentity == UserIdentity.WaitingApprove)
            {
                OnWebJoinGroup(new PersonalGroupEventArgs(group));
            }
            SavePersonalGroupsToLocal();

            // The subscribe runs last, after the local save. For example, an existing group joined
            // as Member without V3 leaves firstSubscribe false, so there is no subscribe; the same
            // case with V3 sets it true.
            if (firstSubscribe)
            {
                AsyncSubscribeGroup(group, op, false);
            }

        }

        /// <summary>
        /// A member joined a group. A notification about the current user goes to
        /// DoReceiveMeJoinedNotify. Anyone else is added only if the group is held, the identity is
        /// neither pending nor rejected, and the member is not already listed.
        /// </summary>
        private void DoReceiveMemberJoinedNotify(System.Xml.XmlNode node)
        {
            System.Xml.XmlNode groupNode = node.SelectSingleNode("//group");
            string groupUri = groupNode.Attributes["uri"].Value;
            string memberUri = groupNode.Attributes["member-uri"].Value;
            string memberNickName = groupNode.Attributes["member-nickname"].Value;
            string majorVersion = groupNode.Attributes["member-list-major-version"].Value;
            string groupName = String.Empty;
            if (groupNode.Attributes["name"] != null)
            {
                groupName = groupNode.Attributes["name"].Value;
            }
            // identity is optional; without it the joiner is treated as a Member.
            UserIdentity indentity = UserIdentity.Member;

            if (groupNode.Attributes["identity"] != null)
            {
                indentity = (UserIdentity)Convert.ToInt32(groupNode.Attributes["identity"].Value);
            }
            if (Owner.Uri.Raw == memberUri)
            {
                DoReceiveMeJoinedNotify(groupUri, groupName, indentity);
                return;
            }
            // Pending or rejected joiners are never added to the member list.
            if (indentity == UserIdentity.WaitingApprove || indentity == UserIdentity.Rejct)
            {
                return;
            }
            PersonalGroup group = Owner.PersonalGroups[groupUri];
            // 没有自己所在的群组
            if (group == null)
            {
                return;
            }
            // 已经存在对应成员
            if (group.Members[memberUri] != null)
            {
                return;
            }

            // Unlike the detached members built elsewhere in this file, this one uses the
            // four-argument constructor with true. Its group nickname is computed from the client
            // nickname, an empty group-inner nickname and the identity.
            PersonalGroupMember member = new PersonalGroupMember(Owner, memberUri, group, true);
            member.GroupMemeberInfo.IicNickName = memberNickName;
            

            member.GroupMemeberInfo.GroupInnerNickName = string.Empty;
            member.GroupMemeberInfo.GroupUserIdentity = new ProposedData<UserIdentity>(indentity);
            member.GroupMemeberInfo.ComputeGroupNickName();

            // The version is stored, the member added and the event raised, in that order, and the
            // groups are saved last.
            group.Members.MainVersion = majorVersion;
            group.Members.Add(member);
            OnMemberJoined(new PersonalGroupMemberEventArgs(member));
            SavePersonalGroupsToLocal();
        }

        /// <summary>
        /// A member was marked destroyed in a group. A notification about the current user is
        /// ignored. Both times default to the local clock until parsed.
        /// </summary>
        private void DoReceiveMemberDestroyedNotify(System.Xml.XmlNode node)
        {
            System.Xml.XmlNode groupNode = node.SelectSingleNode("//group");
            string groupUri = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(groupNode, "uri");
            string memberUri = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(groupNode, "member-uri");
            string reason = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(groupNode, "reason");
            string nickname = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(groupNode, "nickname");
            DateTime beginTime = DateTime.Now;
            DateTime destroyTime = DateTime.Now;
            if (memberUri == Owner.Uri.Raw)
                return;
            // begin-time and destroy-time are optional. A missing begin-time throws before
            // destroy-time is read, and the catch leaves both times at Now. A present but
            // unparsable value makes TryParse set DateTime.MinValue, not Now.
            try
            {
                DateTime.TryParse(groupNode.Attributes["begin-time"].Value, out beginTime);
                DateTime.TryParse(groupNode.Attributes["destroy-time"].Value, out destroyTime);
            }
            catch { }
            PersonalGroup group = Owner.PersonalGroups[groupUri];
            if (group == null)
            {
                return;
            }
            // An unlisted member gets a detached object, built from the optional nickname and
            // identity, so the event has a member to carry; it is not added to the list.
            PersonalGroupMember member = group.Members[memberUri];
            if (member == null)
            {
                member = new PersonalGroupMember(Owner, memberUri, group);
                if (groupNode.Attributes["nickname"] != null)
                {
                    member.DisplayName = groupNode.Attributes["nickname"].Value;
                }
                if (groupNode.Attributes["identity"] != null)
                {
                    member.GroupMemeberInfo.GroupUserIdentity =
                     new ProposedData<UserIdentity>((UserIdentity)Convert.ToInt32(groupNode.Attributes["identity"].Value));
                }
            }
            else
                if (member.GroupMemeberInfo.GroupUserIdentity.Value == UserIdentity.SuperManager
                    && FuncLimitedSetting.Server0630Limited                  
                    )
                {
                    // A listed SuperManager is removed and reported as deleted by the current
                    // user, but only while FuncLimitedSetting.Server0630Limited is set. Any other
                    // listed member stays in the list.
                    group.Members.Remove(member);
                    OnMemberDeleted(new GroupMemberDeletedEventArgs(Owner.Nickname, member));
                }
            // The group's DestroyTime takes the notified destroy time whichever branch ran, and it
            // is set before MemberDestroyed fires.
            group.GroupInfo.DestroyTime = destroyTime;
            OnMemberDestroyed(new MemberDestroyedEventArgs(member, groupUri, memberUri, beginTime, destroyTime, reason, nickname));
            SavePersonalGroupsToLocal();
        }

        /// <summary>
        /// A destroyed member became active again. Notifications about the current user and about
        /// unknown groups are ignored. An unlisted member gets a detached object whose identity is
        /// parsed from the identity attribute as an int.
        /// </summary>
        private void DoReceiveMemberReliveNotify(System.Xml.XmlNode node)
        {
            System.Xml.XmlNode groupNode = node.SelectSingleNode("//group");
            string groupUri = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(groupNode, "uri");
            string memberUri = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(groupNode, "member-uri");
            string memberIndentity = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(groupNode, "identity");
            if (memberUri == Owner.Uri.Raw)
                return;
            PersonalGroup group = Owner.PersonalGroups[groupUri];
            if (group == null)
                return;

            PersonalGroupMember member = group.Members[memberUri];
            if (member == null)
            {
                member = new PersonalGroupMember(Owner, memberUri, group);
                member.GroupMemeberInfo.GroupUserIdentity =
                     new ProposedData<UserIdentity>((UserIdentity)Convert.ToInt32(memberIndentity));

            }
            // Clearing DestroyTime reverses what the destroyed notification set. The revived
            // member is not added to the member list here.
            group.GroupInfo.DestroyTime = null;
            OnMemberRelive(new PersonalGroupMemberEventArgs(member));
            SavePersonalGroupsToLocal();
        }

        /// <summary>
        /// Group info pushed by the server. The groups element, found anywhere in the document, is
        /// handed to LoadGroupsInfoFromXmlNode; without one, nothing happens and nothing is saved.
        /// </summary>
        private void DoReceivePGGetGroupInfoNotify(System.Xml.XmlNode node)
        {
            System.Xml.XmlNode childGroupsNode = node.SelectSingleNode("//groups");
            if (childGroupsNode != null)
            {
                LoadGroupsInfoFromXmlNode(childGroupsNode);
            }
        }

        /// <summary>
        /// Works like the group-info case, except that the groups are saved even when no groups
        /// element is present.
        /// </summary>
        void DoReceivePGSubscriptionNotify(System.Xml.XmlNode node)
        {
            System.Xml.XmlNode childGroupsNode = node.SelectSingleNode("//groups");
            if (childGroupsNode != null)
            {
                LoadSubscribeFromXmlNode(childGroupsNode);
            }
            SavePersonalGroupsToLocal();
        }

        /// <summary>
        /// The whole notify element is passed to the loader, and the save runs whether or not node
        /// is null.
        /// </summary>
        private void DoReceivePresenceChanged(System.Xml.XmlNode node)
        {
            if (node != null)
            {
                LoadGroupsPresenceChangedXmlNode(node);
            }
            SavePersonalGroupsToLocal();
        }

        /// <summary>
        /// Same shape as DoReceivePresenceChanged: the loader receives the whole notify element,
        /// and the save always runs.
        /// </summary>
        private void DoReceiveMemberIdentifyChanged(System.Xml.XmlNode node)
        {
            if (node != null)
            {
                LoadMemberIdentifyChangedXmlNode(node);
            }
            SavePersonalGroupsToLocal();
        }

        /// <summary>
        /// Another user invited the current user into a group. Invites from blocked contacts are
        /// dropped before anything else, and a temporary contact takes the inviter nickname from
        /// the notification.
        /// </summary>
        private void DoReceiveInviteJoinGroup(System.Xml.XmlNode node)
        {
            if (node == null)
            {
                return;
            }
            string uri = node.FirstChild.Attributes["inviter-uri"].Value;
            string nickname = node.FirstChild.Attributes["inviter-nickname"].Value;
            // The inviter is resolved before the group-uri check, so this lookup runs even for
            // invites that are dropped below.
            Contact inviter = Owner.ContactList.FindOrCreateContact(uri, new AsyncBizOperation());
            if (inviter.IsBlocked)//不接受黑名单中的用户邀请加群
            {
                return;
            }
            if (inviter.Type == ContactType.Temporary)
            {
                inviter.DisplayName = nickname;
            }

            string groupUri = node.FirstChild.Attributes["group-uri"].Value;
            if (string.IsNullOrEmpty(groupUri))
            {
                return;
            }
            // A group that is not held is built from the invite element's attributes but not added
            // to PersonalGroups; the event receives that detached group.
            PersonalGroup group = Owner.PersonalGroups[groupUri];
            if (group == null)
            {
                group = new PersonalGroup(Owner, groupUri);
                LoadInviteGroupInfoFromXmlNode(group, node.FirstChild, false);
            }
            OnInviteJoinGroup(new InviteJoinGroupEventArgs(inviter, group));

            //存储日志
            IMessage msg = new InstantMessage();
            // After the event, the invite is also recorded as an InviteJoinGroup message from the
            // inviter to the current user. It is stamped with server time, carries the group id in
            // Extend, and is saved only when a history manager exists.
            msg.ID = Guid.NewGuid().ToString();
            msg.Sender = new Player(inviter.InternalId, nickname, PlayerType.Contact);
            msg.Receivers.Add(new Player(Owner.InternalId, Owner.PersonalInfo.DisplayName, PlayerType.User));
            msg.Time = User.ServerTime;
            msg.Type = MessageType.InviteJoinGroup;
            msg.Body = "邀请加入群！";
            msg.Extend = group.Uri.Id;

            if (Owner.HistoryManager != null)
            {
                Owner.HistoryManager.SaveMessage(msg);
            }
        }

        private void DoReceiveMemberUriChanged(System.Xml.XmlNode node)
        { }

        /// <summary>
        /// Group topic updates. max-count defaults to -1 and is applied to both the recommended and
        /// the latest topic lists of every referenced group held locally. Any exception, including
        /// a bad number or date, is logged and ends processing of all remaining groups.
        /// </summary>
        private void DoReceiveGroupTopic(System.Xml.XmlNode node)
        {
            try
            {
                if (node == null)
                {
                    return;
                };
                int maxCount = -1;
                if (node.Attributes["max-count"] != null)
                {
                    maxCount = Convert.ToInt32(node.Attributes["max-count"].Value);
                }
                // recommendType is declared outside both loops and is only overwritten when a
                // topic carries recommend-type. A topic without that attribute therefore keeps the
                // previous topic's value, even across groups. isDel, by contrast, is reset after
                // every topic.
                string recommendType = string.Empty;
                bool isDel = false;
                foreach (System.Xml.XmlNode childNode in node.ChildNodes)
                {
                    if (childNode.Attributes["uri"] != null)
                    {
                        string stURI = childNode.Attributes["uri"].Value;
                        PersonalGroup pGroup = Owner.PersonalGroups[stURI];
                        if (pGroup != null)
                        {
                            pGroup.RecommendGroupTopics.MaxCount = maxCount;
                            pGroup.LatestGroupTopics.MaxCount = maxCount;

                            foreach (System.Xml.XmlNode topicChildNode in childNode.ChildNodes)
                            {
                                //保存群话题到本地
                                GroupTopicInfo groupTopic = new GroupTopicInfo();
                                if (topicChildNode.Attributes["title"] != null)
                                {
                                    // The title passes through StringHelper.DecodString; all the
                                    // other fields are taken verbatim.
                                    groupTopic.Title = Zenmevio.Utils.StringHelper.DecodString(topicChildNode.Attributes["title"].Value);
                                }
                                if (topicChildNode.Attributes["url"] != null)
                                {
                                    groupTopic.URL = topicChildNode.Attributes["url"].Value;
                                }
                                if (topicChildNode.Attributes["member-uri"] != null)
                                {
                                    groupTopic.MemberUri = topicChildNode.Attributes["member-uri"].Value;
                                }
                                if (topicChildNode.Attributes["create-date"] != null)
                                {
                                    groupTopic.CreateDate = Convert.ToDateTime(topicChildNode.Attributes["create-date"].Value);
                                }
                                if (topicChildNode.Attributes["topic-type"] != null)
                                {
                                    groupTopic.TopicType = (GroupTopicInfo.GroupTopicType)Convert.ToInt32(topicChildNode.Attributes["topic-type"].Value);
                                }
                                //是否推荐话题
                                if (topicChildNode.Attributes["recommend-type"] != null)
                                {
                                    recommendType = topicChildNode.Attributes["recommend-type"].Value;
                                }
                                if (topicChildNode.Attributes["id"] != null)
                                {
                                    groupTopic.ID = topicChildNode.Attributes["id"].Value;
                                }
                                //是否删除话题
                                if (topicChildNode.Attributes["del"] != null)
                                {
                                    isDel = (Convert.ToInt32(topicChildNode.Attributes["del"].Value) == 1);
                                }

                                // A recommend-type of 1 routes the topic to the recommended list,
                                // where an existing topic with the same ID and type is updated in
                                // place rather than duplicated. Any other value goes to the latest
                                // list, which adds without any lookup.
                                if (!string.IsNullOrEmpty(recommendType) && recommendType == "1")
                                {
                                    //推荐话题
                                    if (!isDel)//新增或则更新推荐话题
                                    {
                                        GroupTopicInfo existingTopic = pGroup.RecommendGroupTopics.GetGroupTopic(groupTopic.ID, groupTopic.TopicType);
                                        if (existingTopic != null)
                                        {
                                            existingTopic.Title = groupTopic.Title;
                                            existingTopic.URL = groupTopic.URL;
                                            existingTopic.CreateDate = groupTopic.CreateDate;
                                            existingTopic.MemberUri = groupTopic.MemberUri;
                                        }
                                        else
                                        {
                                            pGroup.RecommendGroupTopics.Add(groupTopic);
                                        }
                                    }
                                    else
                                    {
                                        // Removal is given the newly parsed topic object, not one
                                        // looked up from the list.
                                        pGroup.RecommendGroupTopics.Remove(groupTopic);
                                    }
                                }
                                else
                                {
                                    //最新话题
                                    if (!isDel)
                                    {
                                        pGroup.LatestGroupTopics.Add(groupTopic);
                                    }
                                    else
                                    {
                                        pGroup.LatestGroupTopics.Remove(groupTopic);
                                    }
                                }
                                isDel = false;
                            }
                            // One topic event is raised per processed group, after all of its
                            // topics are applied.
                            OnGetGroupTopic(new PersonalGroupEventArgs(pGroup));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }

        /// <summary>
        /// An approval result for an invitation. A missing attribute throws and is caught and
        /// logged. The event gets the inviter-uri value and the raw approve-result string; groups
        /// not held locally are ignored.
        /// </summary>
        private void DoReceiveApproveInviteJoinResult(System.Xml.XmlNode node)
        {
            if (node == null)
            {
                return;
            }
            try
            {
                string result = node.FirstChild.Attributes["approve-result"].Value;
                string groupUri = node.FirstChild.Attributes["group-uri"].Value;
                string invitee = node.FirstChild.Attributes["inviter-uri"].Value;
                PersonalGroup group = Owner.PersonalGroups[groupUri];
                if (group == null)
                {
                    return;
                }
                OnApproveInviteJoinResult(new ApproveInviteJoinResultEventArgs(invitee, result, group));

            }
            catch (Exception ex)
            {

                ClientLogger.WriteException(ex);
            }

        }

        /// <summary>
        /// Invite-join result for a held group. The invitee contact is resolved, blocked invitees
        /// are dropped, and a temporary invitee takes the notified nickname before InviteJoinResult
        /// is raised.
        /// </summary>
        private void DoReceiveInviteJoinResult(System.Xml.XmlNode node)
        {
            if (node == null)
            {
                return;
            }
            try
            {
                string groupUri = node.FirstChild.Attributes["group-uri"].Value;
                string inviteeUri = node.FirstChild.Attributes["invitee-uri"].Value;
                PersonalGroup group = Owner.PersonalGroups[groupUri];
                if (group == null)
                {
                    return;
                }
                Contact invitee = Owner.ContactList.FindOrCreateContact(inviteeUri, new AsyncBizOperation());
                if (invitee.IsBlocked)
                {
                    return;
                }
                if (invitee.Type == ContactType.Temporary)
                {
                    // invitee-nickname is read only for temporary contacts, so the attribute is
                    // required only in that case.
                    invitee.DisplayName = node.FirstChild.Attributes["invitee-nickname"].Value;

                }
                OnInviteJoinResult(new InviteJoinResultEventArgs(invitee, group));
            }
            catch (Exception ex)
            {

                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// A request to approve a member's invitations. It requires the group to be held and the
        /// inviter not blocked. Each child of the first element is an invitee whose nickname
        /// overwrites the contact's display name even for non-temporary contacts, unlike the
        /// inviter.
        /// </summary>
        private void DoReceiveApproveInviteJoin(System.Xml.XmlNode node)
        {
            if (node == null)
            {
                return;
            }
            try
            {
                string groupUri = node.FirstChild.Attributes["uri"].Value;
                string inviteMessage = node.FirstChild.Attributes["inviter-remark"].Value;
                string inviter = node.FirstChild.Attributes["inviter-uri"].Value;
                string inviterName = node.FirstChild.Attributes["inviter-nickname"].Value;
                List<Contact> invitees = new List<Contact>();

                PersonalGroup group = Owner.PersonalGroups[groupUri];
                if (group == null)
                {
                    return;
                }
                Contact inviterContact = Owner.ContactList.FindOrCreateContact(inviter, new AsyncBizOperation());
                if (inviterContact.IsBlocked)
                {
                    return;
                }
                if (inviterContact.Type == ContactType.Temporary)
                {
                    inviterContact.DisplayName = inviterName;
                }
                System.Xml.XmlNode memberNode = node.FirstChild;
                foreach (System.Xml.XmlNode item in memberNode.ChildNodes)
                {
                    Contact contact = Owner.ContactList.FindOrCreateContact(item.Attributes["uri"].Value, new AsyncBizOperation());
                    contact.DisplayName = item.Attributes["nickname"].Value;
                    invitees.Add(contact);
                }
                // With no invitee elements, no event is raised.
                if (invitees.Count == 0)
                {
                    return;
                }
                OnBuddyInviteJoinGroup(new BuddyInviteJoinGroupEventArgs(inviterContact, group, invitees, inviteMessage));
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
    }

}
