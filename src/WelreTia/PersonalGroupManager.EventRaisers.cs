/*
 * Raises the group manager's notifications to subscribers. These cover groups being added, removed
 * or deleted; members joining, exiting, being deleted, destroyed or relived; info changes; join
 * requests and replies; invitations and their results; and changes to the user's own identity.
 * Each internal On method first checks whether anyone is subscribed. If so, it hands the manager
 * as sender, together with the given args, to FuncDispatcher.InvokeEventHandlerInUiThread. Eight
 * events use explicit add and remove accessors that update a private delegate field under
 * mEventLocker, and their raisers read that field. The rest are raised through event members
 * referenced by name.
 */
using System;
using Zenmevio.Common;
using Zenmevio.Client.Data;

namespace WelreTia
{
    public partial class PersonalGroupManager : UserItemBase
    {
        /// <summary>
        /// Store of the events below that have their own add and remove; the lock guards it.
        /// </summary>
        private readonly object mEventLocker = new object();
        /// <summary>
        /// One private delegate per custom-accessor event. An event with explicit add and remove
        /// cannot be invoked by its own name, so each raiser below reads its field instead.
        /// </summary>
        private EventHandler<GroupMemberIdentifyEventArgs> _meIdentityChanged;
        private EventHandler<InviteJoinGroupEventArgs> _inviteJoinGroup;
        private EventHandler<PersonalGroupEventArgs> _webJoinGroup;
        private EventHandler<PersonalGroupEventArgs> _updateGroupForm;
        private EventHandler<PersonalGroupEventArgs> _getGroupTopic;
        private EventHandler<BuddyInviteJoinGroupEventArgs> _buddyInviteJoinGroup;
        private EventHandler<ApproveInviteJoinResultEventArgs> _approveInviteJoinResult;
        private EventHandler<InviteJoinResultEventArgs> _inviteJoinResult;

        ////////////////////////////////自定义事件////////////////////////////////////

        #region 退出群摧毁事件
        internal void OnMemberExited(PersonalGroupMemberEventArgs e)
        {
            // Like every raiser here, it skips dispatch when the event has no handlers. Otherwise
            // it sends the manager and the caller's args through the dispatcher.
            if (null != this.MemberExited)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this.MemberExited, e);
            }
        }
        #endregion

        #region 群成员发生变化（新增）
        internal void OnMemberJoined(PersonalGroupMemberEventArgs e)
        {
            // Joins share PersonalGroupMemberEventArgs with exits and relives, so a handler can
            // reuse the same code for all three.
            if (null != this.MemberJoined)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this.MemberJoined, e);
            }
        }
        #endregion

        #region 群成员发生变化
        /// <summary>
        /// Group-wide member changes carry GroupMembersInfoChangedEventArgs, unlike the per-member
        /// args used for joins and exits.
        /// </summary>
        internal void OnMembersInfoChanged(GroupMembersInfoChangedEventArgs e)
        {
            if (null != this.MembersInfoChanged)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this.MembersInfoChanged, e);
            }
        }
        #endregion

        #region 同意或拒绝入群回复事件
        /// <summary>
        /// The subscriber check comes first, so no dispatcher call is made with an empty handler
        /// list.
        /// </summary>
        internal void OnReplyResult(PersonalGroupReplyResultEventArgs e)
        {
            if (this.ReplyResult != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this.ReplyResult, e);
            }
        }
        #endregion

        #region 群被删除
        internal void OnGroupDeleted(PersonalGroupEventArgs e)
        {
            // GroupDeleted and GroupRemoved both take PersonalGroupEventArgs but are separate
            // events, so a subscriber to one does not see the other.
            if (null != this.GroupDeleted)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this.GroupDeleted, e);
            }
        }
        #endregion

        #region 群成员被删除
        internal void OnMemberDeleted(GroupMemberDeletedEventArgs e)
        {
            // MemberDeleted carries GroupMemberDeletedEventArgs and is separate from
            // MemberDestroyed, which carries MemberDestroyedEventArgs.
            if (null != this.MemberDeleted)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this.MemberDeleted, e);
            }
        }
        #endregion

        #region 申请加入群(Super manager使用)
        internal void OnApplyJoinGroup(ApplyJoinGroupEventArgs e)
        {
            // Raised with ApplyJoinGroupEventArgs; handlers attach to ApplyJoinGroup directly.
            if (this.ApplyJoinGroup != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this.ApplyJoinGroup, e);
            }
        }
        #endregion

        ////////////////////////////////事件处理方法////////////////////////////////////

        #region 群被删除
        internal void OnGroupRemoved(PersonalGroupEventArgs e)
        {
            // Same args type as OnGroupDeleted, but it raises GroupRemoved.
            if (null != this.GroupRemoved)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this.GroupRemoved, e);
            }
        }
        #endregion

        #region 新加入群事件
        internal void OnGroupAdded(PersonalGroupEventArgs e)
        {
            // GroupAdded receives the same PersonalGroupEventArgs type as the removal events, so
            // handlers tell them apart by which event fired.
            if (null != this.GroupAdded)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this.GroupAdded, e);
            }
        }
        #endregion

        #region 摧毁Member对象（被动）
        internal void OnMemberDestroyed(MemberDestroyedEventArgs e)
        {
            // Destruction is reported separately from deletion, with its own args type.
            if (null != this.MemberDestroyed)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this.MemberDestroyed, e);
            }
        }
        #endregion

        #region 成员复活
        internal void OnMemberRelive(PersonalGroupMemberEventArgs e)
        {
            // Reuses PersonalGroupMemberEventArgs, the same type as joins and exits.
            if (null != this.MemberRelive)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this.MemberRelive, e);
            }
        }
        #endregion

        #region Me的权限发生变化
        public event EventHandler<GroupMemberIdentifyEventArgs> MeIdentityChanged
        {
            add
            {
                // The lock serialises the read, combine and write of the delegate field, so
                // concurrent subscribers are not lost. Adding the same handler twice makes it run
                // twice.
                lock (mEventLocker)
                {
                    _meIdentityChanged += value;
                }
            }
            remove
            {
                lock (mEventLocker)
                {
                    // Removing a handler that was never added leaves the field unchanged. When the
                    // last handler goes, the field becomes null and the raiser dispatches nothing.
                    _meIdentityChanged -= value;
                }
            }
        }
        internal void OnMeIdentityChanged(GroupMemberIdentifyEventArgs e)
        {
            // The raiser does not take mEventLocker; it reads the field as it stands at the moment
            // of the call.
            if (null != this._meIdentityChanged)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, _meIdentityChanged, e);
            }
        }
        #endregion

        #region 邀请群成员
        public event EventHandler<InviteJoinGroupEventArgs> InviteJoinGroup
        {
            add
            {
                // Same locked pattern as MeIdentityChanged, applied to its own field.
                lock (mEventLocker)
                {
                    _inviteJoinGroup += value;
                }
            }
            remove
            {
                lock (mEventLocker)
                {
                    _inviteJoinGroup -= value;
                }
            }
        }
        internal void OnInviteJoinGroup(InviteJoinGroupEventArgs e)
        {
            if (null != this._inviteJoinGroup)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this._inviteJoinGroup, e);
            }
        }
        #endregion
        #region 通知WEB有好友加入群
        /// <summary>
        /// WebJoinGroup, UpdateGroupForm and GetGroupTopic all use PersonalGroupEventArgs, like
        /// GroupAdded and the other group-level events, so the argument type alone does not tell
        /// them apart.
        /// </summary>
        public event EventHandler<PersonalGroupEventArgs> WebJoinGroup
        {
            add
            {
                lock (mEventLocker)
                {
                    _webJoinGroup += value;
                }
            }
            remove
            {
                lock (mEventLocker)
                {
                    _webJoinGroup -= value;
                }
            }
        }
        internal void OnWebJoinGroup(PersonalGroupEventArgs e)
        {
            if (null != _webJoinGroup)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, _webJoinGroup, e);
            }
        }
        #endregion
        #region 修改Group表单
        public event EventHandler<PersonalGroupEventArgs> UpdateGroupForm
        {
            add
            {
                lock (mEventLocker)
                {
                    _updateGroupForm += value;
                }
            }
            remove
            {
                lock (mEventLocker)
                {
                    _updateGroupForm -= value;
                }
            }
        }
        internal void OnUpdateGroupForm(PersonalGroupEventArgs e)
        {
            if (null != _updateGroupForm)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, _updateGroupForm, e);
            }
        }
        #endregion
        #region GetGroupTopic
        public event EventHandler<PersonalGroupEventArgs> GetGroupTopic
        {
            add
            {
                lock (mEventLocker)
                {
                    _getGroupTopic += value;
                }
            }
            remove
            {
                lock (mEventLocker)
                {
                    _getGroupTopic -= value;
                }
            }
        }
        internal void OnGetGroupTopic(PersonalGroupEventArgs e)
        {
            if (null != _getGroupTopic)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, _getGroupTopic, e);
            }
        }
        #endregion Group话题
        #region 群信息发生变化
        internal void OnGroupInfoChanged(PersonalGroupEventArgs e)
        {
            // GroupInfoChanged is reached by name rather than through a locked private field.
            if (this.GroupInfoChanged != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this.GroupInfoChanged, e);
            }
        }
        #endregion

        #region 我（wap群）被从群里移除
        internal void OnMeBeDeleted(PersonalGroupEventArgs e)
        {
            // MeBeDeleted uses the same PersonalGroupEventArgs as the other group-level events.
            if (this.MeBeDeleted != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this.MeBeDeleted, e);
            }
        }
        #endregion

        #region 邀请群好友进入群组通知
        public event EventHandler<BuddyInviteJoinGroupEventArgs> BuddyInviteJoinGroup
        {
            add
            {
                lock (mEventLocker)
                {
                    // Each custom accessor locks the same mEventLocker, so subscriptions to
                    // different events also wait on one another.
                    _buddyInviteJoinGroup += value;
                }
            }
            remove
            {
                lock (mEventLocker)
                {
                    _buddyInviteJoinGroup -= value;
                }
            }
        }

        internal void OnBuddyInviteJoinGroup(BuddyInviteJoinGroupEventArgs e)
        {
            if (this._buddyInviteJoinGroup != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this._buddyInviteJoinGroup, e);
            }
        }
        #endregion

        #region 群组批准加入相应
        public event EventHandler<ApproveInviteJoinResultEventArgs> ApproveInviteJoinResult
        {
            add
            {
                lock (mEventLocker)
                {
                    _approveInviteJoinResult += value;
                }
            }
            remove
            {
                lock (mEventLocker)
                {
                    _approveInviteJoinResult -= value;
                }
            }
        }

        internal void OnApproveInviteJoinResult(ApproveInviteJoinResultEventArgs e)
        {
            if (this._approveInviteJoinResult != null)
            {
                // The field is read directly here, so handlers added while a dispatch is under way
                // are not part of that call.
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this._approveInviteJoinResult, e);
            }
        }
        #endregion

        #region 群组邀请加入相应

        public event EventHandler<InviteJoinResultEventArgs> InviteJoinResult
        {
            add
            {
                lock (mEventLocker)
                {
                    _inviteJoinResult += value;
                }
            }
            remove
            {
                lock (mEventLocker)
                {
                    _inviteJoinResult -= value;
                }
            }
        }

        internal void OnInviteJoinResult(InviteJoinResultEventArgs e)
        {
            if (this._inviteJoinResult != null)
            {
                // Last of the locked-field raisers; it follows the same check-then-dispatch order
                // as the others.
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this._inviteJoinResult, e);
            }
        }
        #endregion

    }
}
