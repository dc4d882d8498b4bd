/*
 * Holds a group's details in two ways. Editable values are wrapped in ProposedData and kept in the
 * inherited property store under string keys. Counts, dates, rank and status are plain fields.
 * Owner links back to the PersonalGroup, and Id, OnLineMembersCount, NonReadMessageCount and
 * CommitChanges all read through it, so it must be set before they are used. CommitChanges and the
 * NonReadMessageCount setter go one step further, through Owner.Owner, to reach the
 * PersonalGroupManager: the first hands the whole group to it for an asynchronous update, and the
 * second raises its group-changed event.
 */
using System;
using Zenmevio.Common;
using System.Drawing;
using Zenmevio.Client.Resource;

namespace WelreTia
{
    /// <summary>
    /// Group details held as named properties. Most values are ProposedData, so edits can be held
    /// until CommitChanges sends them.
    /// </summary>
    public class PersonalGroupInfo : PropertyDictionary, ICommittable
    {
        /// <summary>
        /// Only the owning group is stored here. Every dictionary property starts unset, and the
        /// internal Owner setter can replace the owner later.
        /// </summary>
        public PersonalGroupInfo(PersonalGroup owner)
        {
            _owner = owner;
        }

        public PersonalGroup Owner
        {
            get { return _owner; }
            internal set { _owner = value; }
        }

        /// <summary>
        /// The getter and setter must use the same key string, because the value is stored in the
        /// dictionary under that key and nowhere else.
        /// </summary>
        public ProposedData<String> Name
        {
            // No default is passed, so an unset Name reads whatever InnerGetPropertyValue returns
            // for a missing key, unlike EnableMemberInvited or Portrait.
            get { return InnerGetPropertyValue<ProposedData<String>>("Name"); }
            internal set { InnerSetPropertyValue<ProposedData<String>>("Name", value); }
        }

        
        /// <summary>
        /// Unlike EnableMemberInvited, no fallback value is given here, so callers must cope with
        /// this property being unset.
        /// </summary>
        public ProposedData<Boolean> EnableSearched
        {
            get { return InnerGetPropertyValue<ProposedData<Boolean>>("EnableSearched"); }
            internal set { InnerSetPropertyValue<ProposedData<Boolean>>("EnableSearched", value); }
        }

        public ProposedData<String> Category
        {
            get { return InnerGetPropertyValue<ProposedData<String>>("Category"); }
            internal set { InnerSetPropertyValue<ProposedData<String>>("Category", value); }
        }

        public ProposedData<String> Tags
        {
            get { return InnerGetPropertyValue<ProposedData<String>>("Tags"); }
            internal set { InnerSetPropertyValue<ProposedData<String>>("Tags", value); }
        }

        public ProposedData<String> Introduce
        {
            get { return InnerGetPropertyValue<ProposedData<String>>("Introduce"); }
            internal set { InnerSetPropertyValue<ProposedData<String>>("Introduce", value); }
        }

        public ProposedData<String> Bulletin
        {
            get { return InnerGetPropertyValue<ProposedData<String>>("Bulletin"); }
            internal set { InnerSetPropertyValue<ProposedData<String>>("Bulletin", value); }
        }

        public ProposedData<PersonalGroupValidateType> ValidateType
        {
            get { return InnerGetPropertyValue<ProposedData<PersonalGroupValidateType>>("ValidateType"); }
            internal set { InnerSetPropertyValue<ProposedData<PersonalGroupValidateType>>("ValidateType", value); }
        }

        public ProposedData<PersonalGroupEnableMemberInvited> EnableMemberInvited
        {
            // When unset, invitation by members defaults to Enable.
            get { return InnerGetPropertyValue<ProposedData<PersonalGroupEnableMemberInvited>>("EnableMemberInvited", new ProposedData<PersonalGroupEnableMemberInvited>(PersonalGroupEnableMemberInvited.Enable)); }
            internal set { InnerSetPropertyValue<ProposedData<PersonalGroupEnableMemberInvited>>("EnableMemberInvited", value); }
        }

        public ProposedData<Image> Portrait
        {
            // When unset, the getter returns a new default 96x96 portrait wrapper on each read.
            get { return InnerGetPropertyValue<ProposedData<Image>>("Portrait", new ProposedData<Image>(ZenmevioPortrait.GetDefaultGroupPortrait(96, 96))); }
            internal set { InnerSetPropertyValue<ProposedData<Image>>("Portrait", value); }
        }

        public ProposedData<bool> SuperManagerExit
        {
            get { return InnerGetPropertyValue<ProposedData<bool>>("SuperManagerExit"); }
            internal set {InnerSetPropertyValue<ProposedData<bool>>("SuperManagerExit", value); }
        }

        public ProposedData<String> SetGroupPortraitHds
        {
            get { return InnerGetPropertyValue<ProposedData<String>>("SetGroupPortraitHds"); }
            internal set { InnerSetPropertyValue<ProposedData<String>>("SetGroupPortraitHds", value); }
        }

        public ProposedData<String> GetGroupPortraitHds
        {
            get { return InnerGetPropertyValue<ProposedData<String>>("GetGroupPortraitHds"); }
            internal set { InnerSetPropertyValue<ProposedData<String>>("GetGroupPortraitHds", value); }
        }

       
        /// <summary>
        /// These values are plain fields with public setters rather than dictionary entries, so
        /// they are not wrapped in ProposedData and are not part of what CommitChanges sends
        /// through the property store.
        /// </summary>
        public int GroupRank
        {
            get { return _groupRank; }
            set { _groupRank = value; }
        }

        public int MaxRank
        {
            get { return _maxRank; }
            set { _maxRank = value; }
        }

        public ProposedData<int> GetHotPercent
        {
            // The popularity percentage defaults to 0 when unset.
            get { return InnerGetPropertyValue<ProposedData<int>>("GetHotPercent",new ProposedData<int>(0)); }
            // This setter is public, while the other dictionary-backed setters in this class are
            // internal.
            set { InnerSetPropertyValue<ProposedData<int>>("GetHotPercent", value); }
            
        }
        /// <summary>
        /// The value starts as String.Empty because of the field initializer, so it reads as empty,
        /// not null, before anything is assigned.
        /// </summary>
        internal String PortraitCrc
        {
            get { return _portraitCrc; }
            set { _portraitCrc = value; }
        }


        /// <summary>
        /// 群成员数量
        /// </summary>
        public int MembersCount
        {
            get { return _membersCount; }
            set { _membersCount = value; }
        }

        public int LimitMemberCount
        {
            get { return _imitMemberCount; }
            set { _imitMemberCount = value; }
        }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime ? CreateDate
        {
            get { return _createDate; }
            set { _createDate = value; }
        }

        /// <summary>
        /// The value stays null until something assigns it, which lets callers tell "never set"
        /// apart from any real time.
        /// </summary>
        public DateTime? DestroyTime
        {
            get { return _destroyTime; }
            set { _destroyTime = value; }
        }

       

        internal string GroupActivity
        {
            get { return _groupActivity; }
            set { _groupActivity = value; }
        }
        
        internal string StatusCode
        {
            get { return _statusCode; }
            set { _statusCode = value; }
        }

        /// <summary>
        /// Owner must be set, or this throws.
        /// </summary>
        public String Id
        {
            get{
                // Id is not stored in this object; it is always read from the owning group's Uri
                // on each call.
                return Owner.Uri.Id;
            }
        }

        /// <summary>
        /// Counts only members whose main presence is available, while holding the member list lock
        /// so the collection cannot change during the loop.
        /// </summary>
        public int  OnLineMembersCount
        {
            get
            {
                int count = 0;
                lock (Owner.Members.SyncObject)
                {
                    foreach (PersonalGroupMember member in Owner.Members)
                    {
                        // Only Online counts, so members with any other main presence value, such
                        // as Hidden, are left out of the total.
                        if(member.Presence.MainPresence == MainPresence.Online)
                        { 
                            count ++;
                        }
                    }
                }
                return count;
   
            }
            
        }
        public Int32 NonReadMessageCount
        {
            get { return _nonReadMessageCount; }
            // Every assignment raises the group-changed event, even when the value stays the same.
            set
            {
                // The field is written first, so if Owner or Owner.Owner is null the new count is
                // kept even though the event call then throws.
                _nonReadMessageCount = value;
                Owner.Owner.PersonalGroupManager.OnGroupInfoChanged(new PersonalGroupEventArgs(Owner));
            }
        }

        /// <summary>
        /// Only starts the asynchronous update. True means the request was sent, not that it
        /// succeeded; any exception is swallowed and reported as false.
        /// </summary>
        public bool CommitChanges(AsyncBizOperation op)
        {
            try
            {
                // The owning group and op are passed straight to the manager. A throw from that
                // call, or from a null Owner or Owner.Owner, ends up in the catch below.
                Owner.Owner.PersonalGroupManager.AsyncUpdateGroupInfo(Owner, op);
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The field starts as an empty string rather than null, so PortraitCrc can be compared
        /// without a null check.
        /// </summary>
        private String _portraitCrc = String.Empty;


        //群成员数量
        private int _membersCount;

        //群成员数量限制
        private int _imitMemberCount;

        //上传群头像hds
        private String _setGroupPortraitHds;

        //下载群头像hds
        private String _getGroupPortraitHds;

        //群创建时间
        private DateTime? _createDate;

        //群活动
        private string _groupActivity;

        // 群状态
        private string _statusCode;

        //拥有者
        private PersonalGroup _owner;

        // 群解散时间
        private DateTime? _destroyTime;

        //群内未读消息
        private int _nonReadMessageCount;

        //最大热度值
        private int _maxRank;

        //群热度值
        private int _groupRank;
    }
}
