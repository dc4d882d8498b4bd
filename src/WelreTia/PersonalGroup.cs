/*
 * Represents one group the user belongs to, identified by an IicUri parsed from the constructor's
 * string. It holds the group's info, the user's own per-group info, the member list, the member
 * load status, the conversation and two topic collections. Most of these are created lazily on
 * first read, so their getters return non-null even before data is assigned. Member-load changes
 * reach subscribers through a locked custom event, and its raiser dispatches them via
 * FuncDispatcher. Groups sort by the user's identity in each group and then by name. Dispose
 * closes the conversation and drops the held objects.
 */
using System;
using Zenmevio.Common;
using Zenmevio.Client.Utils;

namespace WelreTia
{
    public class PersonalGroup : UserItemBase, IComparable<PersonalGroup>, IDisposable
    {
        #region 群成员信息发生变化

        /// <summary>
        /// Backing delegate for MemberLoadStatusChanged. Adds and removes go through mEventLocker,
        /// so two threads subscribing at once cannot overwrite each other's combined delegate.
        /// </summary>
        private EventHandler<GroupLoadStatusChangedEventArgs> gh;
        private readonly object mEventLocker = new object();
        public event EventHandler<GroupLoadStatusChangedEventArgs> MemberLoadStatusChanged
        {
            add
            {
                lock (this.mEventLocker)
                {
                    this.gh += value;
                }
            }
            remove
            {
                lock (this.mEventLocker)
                {
                    gh -= value;
                }
            }
        }
        private IicUri _uri;
        private PersonalGroupInfo _groupInfo;
        private PersonalGroupUserInfo _userInfo;
        private PersonalGroupMemberCollection _members;
        private string _attributeVersion = string.Empty;
        private PersonalGroupLoadStatus _memberLoadStatus;
        private Conversation _groupConv;
        private GroupTopicCollection _recommendGroupTopics;
        private GroupTopicCollection _latestGroupTopics;
        public IicUri Uri
        {
            get { return _uri; }
        }
        /// <summary>
        /// The uri string is parsed into an IicUri once here, and Uri has no setter, so it stays
        /// fixed for the object's life.
        /// </summary>
        internal PersonalGroup(User owner, string uri)
            : base(owner)
        {
            this._uri = new IicUri(uri);
        }

        public PersonalGroupInfo GroupInfo
        {
            get
            {
                // Lazily built with this group as owner. Reading GroupInfo after Dispose has set
                // it to null yields a fresh, empty instance rather than null.
                if (null == _groupInfo)
                {
                    _groupInfo = new PersonalGroupInfo(this);
                }
                return _groupInfo;
            }
            internal set
            {
                _groupInfo = value;
                // A non-null replacement is re-pointed at this group so its Owner matches. Null is
                // stored as is, and the getter later recreates an instance.
                if (null != _groupInfo)
                {
                    _groupInfo.Owner = this;
                }
            }
        }

        public PersonalGroupUserInfo UserInfo
        {
            get
            {
                if (null == _userInfo)
                {
                    _userInfo = new PersonalGroupUserInfo(this);
                }
                return _userInfo;
            }
            internal set
            {
                _userInfo = value;
            }
        }

        public PersonalGroupMemberCollection Members
        {
            get
            {
                if (null == _members)
                {
                    _members = new PersonalGroupMemberCollection(Owner);
                }
                return _members;
            }
        }
        internal string AttributeVersion
        {
            get { return _attributeVersion; }
            set { _attributeVersion = value; }
        }
        public PersonalGroupLoadStatus MemberLoadStatus
        {
            get { return _memberLoadStatus; }
            internal set { _memberLoadStatus = value; }
        }

        public Conversation GroupConversation
        {
            get { return _groupConv; }
            internal set { _groupConv = value; }
        }

        internal void OnMemberLoadStatusChanged(GroupLoadStatusChangedEventArgs e)
        {
            // Nothing is dispatched when no handler is attached. Otherwise this group is the
            // sender, and the handlers run through FuncDispatcher.InvokeEventHandlerInUiThread.
            if (gh != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, gh, e);
            }
        }

        public PersonalGroupMember SuperManger
        {
            get
            {
                // Holds the collection's SyncObject for the whole scan, and returning from inside
                // the loop still releases it. Gives the first member whose identity is
                // SuperManager, or null when there is none or the list is empty.
                lock (Members.SyncObject)
                {
                    foreach (PersonalGroupMember m in Members)
                    {
                        if (m.GroupMemeberInfo.GroupUserIdentity.Value == UserIdentity.SuperManager)
                            return m;
                    }
                }
                return null;
            }
        }

        public GroupTopicCollection RecommendGroupTopics
        {
            get
            {
                if (_recommendGroupTopics == null)
                {
                    _recommendGroupTopics = new GroupTopicCollection();
                }
                return _recommendGroupTopics;
            }
        }

        public GroupTopicCollection LatestGroupTopics
        {
            get
            {
                if (_latestGroupTopics == null)
                {
                    _latestGroupTopics = new GroupTopicCollection();
                }
                return _latestGroupTopics;
            }
        }

        #region IComparable<PersonalGroup> 成员

        public int CompareTo(PersonalGroup other)
        {
            // A null other makes this group sort after it, with a result of 1. With equal
            // identities, culture-aware string.Compare on the names decides. Otherwise the
            // identity values are subtracted: if this identity casts to 1 and the other to 3, the
            // result is -2 and this group comes first.
            if (other == null) return 1;
            if (this.UserInfo.GroupUserIdentity.Value == other.UserInfo.GroupUserIdentity.Value)
            {
                return string.Compare((string)this.GroupInfo.Name, (string)other.GroupInfo.Name);
            }
            else
            {
                return (int)this.UserInfo.GroupUserIdentity.Value - (int)other.UserInfo.GroupUserIdentity.Value;
            }
        }

        #endregion
        #region IDisposable 成员

        public void Dispose()
        {
            try
            {
                // All steps share one try, so an exception from Close skips the remaining cleanup
                // and is only logged.
                if (null != this.GroupConversation)
                {
                    this.GroupConversation.Close();
                }
                // Reading Members goes through the lazy getter, so a group whose members were
                // never read gets an empty collection created here and then cleared.
                if (null != this.Members)
                {
                    this.Members.Clear();
                }
                if (null != this.gh)
                {
                    this.gh = null;
                }
                // Nulling both lets their getters build fresh empty objects if this group is read
                // again after disposal.
                this.GroupInfo = null;
                this.UserInfo = null;
            }
            catch (Exception _e)
            {
                ClientLogger.WriteException(_e);
            }
        }
        #endregion
        #endregion
    }
}
