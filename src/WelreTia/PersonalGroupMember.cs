/*
 * Represents one member of a personal group as a Contact whose abilities mostly defer to the
 * user's own contact-list entry for the same raw URI. OwnerContact finds that entry lazily, caches
 * it and subscribes to its display-name and type changes, which recompute the group nickname and
 * notify the group manager; Dispose removes those subscriptions. Names fall back from group
 * nickname to SID, and CompareTo orders members by presence, group identity, VIP status and then
 * name.
 */
using Zenmevio.Common;
using System;
using System.Xml;
using Common = Zenmevio.Common;

namespace WelreTia
{
    /// <summary>
    /// 群组成员
    /// </summary>
    public class PersonalGroupMember : Contact, IComparable<PersonalGroupMember>
    {
        #region fileds
        private readonly PersonalGroupMemberInfo _memberInfo;
        /// <summary>
        /// Cached contact-list entry for this member; filled by OwnerContact and cleared on a type
        /// change away from Personal or on deletion.
        /// </summary>
        private Contact _ownerContact;
        private readonly PersonalGroup _ownerGroup;
        #endregion

        #region constructors
        public PersonalGroupMember(User owner, string uri, PersonalGroup ownerGroup)
            : this(owner, uri, ownerGroup, false)
        {
        }
        public PersonalGroupMember(User owner, string uri, PersonalGroup ownerGroup, bool getInfo)
            : base(owner, uri, false)
        {

            _ownerGroup = ownerGroup;
            _memberInfo = new PersonalGroupMemberInfo(this);

            // With getInfo set and the server flag off, InternalId is copied from the entry found
            // or created for the URI, and copied again once the async operation succeeds, so an id
            // filled in by that operation also reaches the member.
            if (getInfo && !FuncLimitedSetting.Server0630Limited)
            {
                var op = new AsyncBizOperation();
                var contact = Owner.ContactList.FindOrCreateContact(uri, op);
                this.InternalId = contact.InternalId;
                op.Successed += (a, b) => { this.InternalId = contact.InternalId; };
            }
        }
        #endregion

        #region properties

        /// <summary>
        /// 群组成员所在的群组
        /// </summary>
        public PersonalGroup OwnerGroup
        {
            get
            {
                return _ownerGroup;
            }
        }

        /// <summary>
        /// 群组成员的联系人引用
        /// </summary>
        public Contact OwnerContact
        {
            get
            {
                if (_ownerContact == null)
                {
                    _ownerContact = Owner.ContactList.FindContact(this.Uri.Raw, false);

                    // A ChatFriend or Stranger is not kept in _ownerContact and null is returned.
                    // Later reads repeat the lookup.
                    if (_ownerContact is ChatFriend || _ownerContact is Stranger)
                    {
                        _ownerContact = null;
                        return null;
                    }
                    
                    // Handlers are attached only on the read that fills the cache, so later
                    // changes to that entry's display name or type flow back into this member.
                    if (_ownerContact != null)
                    {
                        _ownerContact.PersonalInfo.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(PersonalInfo_PropertiesChanged);
                        _ownerContact.TypeChanged += new EventHandler<ContactTypeChangedEventArgs>(_ownerContact_TypeChanged);
                    }
                }

                return _ownerContact;
            }
        }

        /// <summary>
        /// 群成员的基本信息
        /// </summary>
        public PersonalGroupMemberInfo GroupMemeberInfo { get { return _memberInfo; } }


        public override bool CanSaveAndUseMyPortrait
        {
            get { return false; }

        }

        public override Common.ContactType Type
        {
            get { return ContactType.MemberInPersonalGroup; }
        }

        /// <summary>
        /// 显示名称，依次取出"群昵称" "Sid"
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // Example: with an empty group nickname and a SID of 12345, the name shown is
                // "12345".
                if (string.IsNullOrEmpty(GroupMemeberInfo.GroupNickName.Value))
                {
                    return Uri.Sid.ToString();
                }
                return (string)GroupMemeberInfo.GroupNickName;
            }
            internal set
            {
                this.GroupMemeberInfo.GroupNickName.Value = value;
            }
        }

        /// <summary>
        /// 显示富文本名称
        /// </summary>
        public override rich_string RichDisplayName
        {
            get
            {
                // An empty rich nickname takes DisplayName as its plain text, so the first read
                // writes into the member info and later reads return that same object.
                if(string.IsNullOrEmpty(GroupMemeberInfo.RichGroupNickName.plane_text))
                    GroupMemeberInfo.RichGroupNickName.plane_text = DisplayName;
                return GroupMemeberInfo.RichGroupNickName;
            }
        }

        /// <summary>
        /// 个人群组中的 联系人 不存在 手机号和个人签名
        /// </summary>
        internal override void WriteContactSetInfoXml(XmlTextWriter writer)
        {
        }

        public override bool EnableIM
        {
            get
            {
                // IM depends on the group's client setting, not on whether a contact-list entry
                // exists.
                return this.OwnerGroup.UserInfo.GroupClientSetting.EnableXenoConversation;
            }
        }

        public override bool EnableIvr
        {
            get
            {
                // With no contact-list entry, IVR, multi-person chat, file sending and SMS are all
                // off.
                return OwnerContact != null && OwnerContact.EnableIvr;
            }
        }

        public override bool EnableMultiIM
        {
            get
            {
                return OwnerContact != null && OwnerContact.EnableMultiIM;
            }
        }

        public override bool EnableInvite
        {
            get
            {
                if (this.OwnerContact != null)
                    return OwnerContact.EnableInvite;
                else
                {
                    // Among the entry-based checks, invite alone has a fallback without an entry:
                    // it is allowed only while the member's main presence is mobile-online.
                    return Presence.MainPresence == MainPresence.MobileOnline;
                }
            }
        }


        public override bool EnableSendFile
        {
            get
            {
                return OwnerContact != null && OwnerContact.EnableSendFile;
            }
        }

        public override bool EnableSMS
        {
            get
            {
                return this.OwnerContact != null && this.OwnerContact.EnableSMS;
            }
        }

        public override bool EnableEditUserSetProfile
        {
            get
            {
                // Only the member whose raw URI equals the owning user's may edit its profile.
                if (this.Uri.Raw == this.Owner.Uri.Raw)
                {
                    return true;
                }
                return false;
            }
        }

        public override bool IsVip
        {
            get
            {
                return this.ValueAddedService.IsVip;
            }
        }

        #endregion

        #region method

        /// <summary>
        /// For changes whose contact has this member's raw URI, a block change is forwarded, a type
        /// change replaces the cached entry and a deletion clears it; other event types are
        /// ignored.
        /// </summary>
        private void ContactList_ContactsChanged(object sender, ContactsChangedEventArgs e)
        {
            foreach (ContactChangedEventArgs item in e.ContactChangedEventArgsCollection)
            {
                if (item.Contact.Uri.Raw == Uri.Raw)
                {
                    if (item.ContactEventType == ContactEventType.BlockChanged)
                    {
                        this.InnerOnContactIsBlockChanged(new BlockEventArgs(item.Contact.IsBlocked));
                    }
                    else if (item.ContactEventType == ContactEventType.TypeChanged)
                    {
                        this._ownerContact = item.Contact;
                    }else if(item.ContactEventType==ContactEventType.Deleted){
                        this._ownerContact=null;
                    }
                }
            }
        }

        private void PersonalInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            // Property changes without DisplayName are ignored; a display-name change recomputes
            // the group nickname and tells the group manager.
            if (e.ContainsProperty("DisplayName"))
            {
                this.GroupMemeberInfo.ComputeGroupNickName();
                Owner.PersonalGroupManager.RaiseMemberInfoChanged(this);
            }
        }

        private void _ownerContact_TypeChanged(object sender, ContactTypeChangedEventArgs e)
        {
            // A new type other than Personal drops the cached entry so the next OwnerContact read
            // looks again; the nickname is recomputed and the manager notified either way.
            if (e.NewContactInstance.Type != ContactType.Personal)
            {
                _ownerContact = null;
            } 
            this.GroupMemeberInfo.ComputeGroupNickName(); 
            Owner.PersonalGroupManager.RaiseMemberInfoChanged(this);
        }


        public override void Dispose()
        {
            // Reading OwnerContact may itself look up and subscribe when the cache is empty; the
            // lines after it remove those handlers. Any exception is swallowed, which skips the
            // remaining steps, such as disposing the member info.
            try
            {
                base.Dispose();
                if (OwnerContact != null)
                {
                    _ownerContact.PersonalInfo.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(PersonalInfo_PropertiesChanged);
                    _ownerContact.TypeChanged -= new EventHandler<ContactTypeChangedEventArgs>(_ownerContact_TypeChanged);
                }
                GroupMemeberInfo.Dispose();
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region IComparable<PersonalGroupMember> 成员

        public int CompareTo(PersonalGroupMember other)
        {
            // A null other counts as smaller, so null sorts before members.
            if (other == null)
                return 1;

            // Ties on presence fall through to group identity, then VIP before non-VIP, then
            // culture-sensitive string.Compare on DisplayName.
            if (this.GroupMemeberInfo.Owner.Presence.RealValue == other.GroupMemeberInfo.Owner.Presence.RealValue)
            {
                if (this.GroupMemeberInfo.GroupUserIdentity.Value == other.GroupMemeberInfo.GroupUserIdentity.Value)
                {
                    if (this.IsVip == other.IsVip)
                    {
                        return string.Compare(this.DisplayName, other.DisplayName);
                    }
                    else if (!this.IsVip)
                    {
                        return 1;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    // Identities are subtracted, so the lower value sorts first; e.g. 1 against 3
                    // gives -2.
                    return (int)this.GroupMemeberInfo.GroupUserIdentity.Value - (int)other.GroupMemeberInfo.GroupUserIdentity.Value;
                }
            }
            else
            {
                // Presence is negated so the higher value sorts first; e.g. 400 against 100 gives
                // -300.
                return -(this.GroupMemeberInfo.Owner.Presence.RealValue - other.GroupMemeberInfo.Owner.Presence.RealValue);
            }
        }

        #endregion

        /// <summary>
        /// Changes only the member's presence value, which is the first key CompareTo uses to place
        /// this member.
        /// </summary>
        public void setMemeberOffline()
        {
            Presence.RealValue = (int)MainPresence.Offline;
        }

    }
}
