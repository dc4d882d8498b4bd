/*
 * Models one contact in a signed-in user's contact list as an abstract base class. It holds the
 * contact's URI, relation status, permissions, presence, personal info and chat-frequency data,
 * and derives from them the many Enable* flags that decide which actions are offered for the
 * contact. Most feature flags need the matching capability in both the owner's full capability
 * list and the subset for the contact's carrier, then add provision, relation-status, type and
 * presence rules; several flags are built by chaining others such as EnableIM and EnableSMS.
 * Deletion and user-set info queries go out as SIP requests through the owner and finish in
 * final-response handlers, while blocking sets proposed permission values and hands the contact to
 * the permission manager. Local persistence writes and parses contact XML nodes, and chat
 * frequency is decayed by elapsed days when reloaded; three comparison methods supply the list's
 * sort orders.
 */
namespace WelreTia {
    using Zenmevio.Base;
    using Zenmevio.Base.Sipc;
    using Zenmevio.Client;
    using Zenmevio.Client.Base;
    using WelreTia.Caps;
    using Zenmevio.Client.Data;
    using Zenmevio.Client.Resource;
    using Zenmevio.Client.Utils;
    using Zenmevio.Common;
    using Zenmevio.Common.Permission;
    using Zenmevio.Utils;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Xml;

    /// <summary>
    /// 联系人
    /// </summary>
    public abstract class Contact : UserItemBase, IComparable<Contact>, IDisposable
    {
        /// <summary>
        /// Per-day decay factor used by CalcContactFrequency. A stored frequency is multiplied by
        /// 0.7 once for each whole day since the last chat, so 10.0 after two days becomes 10.0 ×
        /// 0.49 = 4.9.
        /// </summary>
        private const double FREQUENCY_REDUCE = 0.7;

        /// <summary>
        /// Per-contact permission table, built only when needed. Null means no table exists yet,
        /// and that is all HasCustimizedPermissions tests. ClearCustimizedPermissions sets it back
        /// to null so the next Permissions read rebuilds the default.
        /// </summary>
        private PermissionDict _permissionDict;
        private string _InternalId;
        private IicUri _uri;
        private DateTime? _addedTime;
        private DateTime? _lastChatTime;
        private int? _totalChatCount;
        private double? _contactFrequency;
        /// <summary>
        /// Nullable relation state. The code treats 1 as agreed, 0 as waiting and 2 as rejected;
        /// null matches none of these equality checks and takes each fallback branch.
        /// </summary>
        private int? _relationStatus;
        private string _sharedBackgroundImagePath;

        private ProposedData<bool> _onlineNotify = new ProposedData<bool>(false);
        private string _registerEmail = string.Empty;
        private string _carrier = string.Empty;
        private CarrierStatus _carrierstatus = CarrierStatus.Unknown;
        private bool _isShowInContactList = true;

        /// <summary>
        /// Each subclass writes its own contact-setting XML into the given writer.
        /// </summary>
        internal abstract void WriteContactSetInfoXml(XmlTextWriter writer);

        /// <summary>
        /// The owner's complete capability list, independent of this contact's carrier. Feature
        /// flags below test it together with Capability.
        /// </summary>
        protected CapabilityList UserCaps
        {
            get
            {
                return this.Owner.Capability;
            }
        }

        /// <summary>
        /// Capabilities narrowed to this contact's Carrier through the owner's GetCarrierCaps. A
        /// feature is enabled only when both the user's list and the carrier subset allow it. An
        /// empty Carrier is passed through as is.
        /// </summary>
        protected CapabilityList Capability
        {
            get
            {
                return this.Owner.Capability.GetCarrierCaps(this.Carrier);
            }
        }

        protected Contact(User owner, string uri) : this(owner, uri, true)
        {
        }

        /// <summary>
        /// Sets the URI and creates presence, info, group list and value-added service before the
        /// optional info request. This order means the request, which receives this instance, finds
        /// those members in place. With getInfo false no request is made and the info stays as
        /// constructed.
        /// </summary>
        protected Contact(User owner, string uri, bool getInfo) : base(owner)
        {
            this.Uri = new IicUri(uri);
            this._presence = new ContactPresence(this);
            this._info = new ContactInfo(this);
            this._ownedGroups = new List<int>();
            this._vas = new ValueAddedService(this);
            if (getInfo)
            {
                // The operation is flagged as having its errors handled. The constructor keeps no
                // reference to it and does not wait on it.
                AsyncBizOperation op = new AsyncBizOperation();
                op.IsZenmevioErrorHandled = true;
                owner.ContactList.AsyncGetContactInfoV4(this, false, op);
            }
        }

        /// <summary>
        /// Clears personal info, presence and permissions. Permissions is read through its getter,
        /// so a contact with no cached table first gets a default table built, which is then
        /// cleared.
        /// </summary>
        public virtual void Dispose()
        {
            this.PersonalInfo.Clear();
            this.Presence.Clear();
            this.Permissions.Clear();
        }

        /// <summary>
        /// Issues the same info fetch the constructor makes, but with a caller-supplied operation
        /// so the caller can follow the outcome.
        /// </summary>
        public void GetContactInfo(AsyncBizOperation op)
        {
            this.Owner.ContactList.AsyncGetContactInfoV4(this, false, op);
        }

        /// <summary>
        /// The base class has no rich name and returns null; subclasses may override.
        /// </summary>
        public virtual rich_string RichDisplayName
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the user's locally set name only when one exists and is non-empty; otherwise it
        /// returns string.Empty, never null.
        /// </summary>
        internal virtual string InnerLocalName
        {
            get
            {
                if (this.PersonalInfo.Name.HasUserSetData && !string.IsNullOrEmpty(this.PersonalInfo.Name.UserSetData.OriginalValue))
                {
                    return this.PersonalInfo.Name.UserSetData.OriginalValue;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// A contact with a null or empty Carrier counts as lite, and EnableSMS refuses SMS for
        /// such contacts.
        /// </summary>
        public virtual bool IsLiteUser
        {
            get
            {
                return string.IsNullOrEmpty(this._carrier);
            }
        }

        public string RegisterEmail
        {
            get
            {
                return this._registerEmail;
            }
            internal set
            {
                // The address is stored lowercased, so reads are lowercase whatever case was
                // assigned.
                this._registerEmail = value.ToLower();
            }
        }

        public string Carrier
        {
            get
            {
                return this._carrier;
            }
            internal set
            {
                this._carrier = value;
            }
        }

        /// <summary>
        /// The contact's status with its carrier. NeedToOperate disables SMS and both voice-chat
        /// flags below.
        /// </summary>
        public CarrierStatus CarrierStatus
        {
            get
            {
                return this._carrierstatus;
            }
            internal set
            {
                this._carrierstatus = value;
            }
        }

        /// <summary>
        /// 联系人当前状态描述
        /// </summary>
        public virtual string PresenceDesc
        {
            get
            {
                // When provision is Closed and the contact is not a MobileBuddy, a fixed
                // closed-service message replaces the presence text. MobileBuddy contacts always
                // show Presence.Text.
                if (this._info.Provision == ContactInfoProvision.Closed && this.Type != ContactType.MobileBuddy)
                {
                    return "飞信服务已关闭";
                }
                return this.Presence.Text;
            }
        }

        /// <summary>
        /// Supplied by each subclass. ToString returns it, and all three comparers use it to break
        /// ties.
        /// </summary>
        public abstract string DisplayName { get; internal set; }

        /// <summary>
        /// 联系人ID
        /// </summary>
        public string InternalId
        {
            get
            {
                // A null or empty stored id is reported as string.Empty, so callers never see
                // null.
                if (!string.IsNullOrEmpty(this._InternalId))
                {
                    return this._InternalId;
                }
                return string.Empty;
            }
            internal set
            {
                if (this._InternalId != value)
                {
                    this._InternalId = value;
                }
            }
        }

        /// <summary>
        /// URI
        /// </summary>
        public IicUri Uri
        {
            get
            {
                return this._uri;
            }
            internal set
            {
                this._uri = value;
            }
        }

        /// <summary>
        /// OPEN标识
        /// </summary>
        public ProposedData<bool> OnlineNotify
        {
            get
            {
                return this._onlineNotify;
            }
            internal set
            {
                this._onlineNotify = value;
            }
        }

        /// <summary>
        /// Concrete contact kind. Most Enable* flags, the icon choice and all three comparers
        /// branch on it.
        /// </summary>
        public abstract ContactType Type { get; }

        /// <summary>
        /// 申请状态(1为通过，0为正在等待，2为拒绝)
        /// </summary>
        public int? RelationStatus
        {
            get
            {
                return this._relationStatus;
            }
            internal set
            {
                // Raises RelationStatusChanged on the UI thread only on a real change. Both the
                // value and whether one is present are compared, so null to 0 counts as a change
                // even though both read 0 through GetValueOrDefault.
                int? oldStatus = this._relationStatus;
                this._relationStatus = value;
                int? previousStatus = oldStatus;
                int? newStatus = value;
                if ((previousStatus.GetValueOrDefault() != newStatus.GetValueOrDefault()) || (previousStatus.HasValue != newStatus.HasValue))
                {
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, this.RelationStatusChanged, EventArgs.Empty);
                }
                // Presence is refreshed on every assignment, even when the value did not change.
                this.Presence.UpdateValue();
            }
        }

        /// <summary>
        /// Answered by each subclass.
        /// </summary>
        public abstract bool CanSaveAndUseMyPortrait { get; }

        /// <summary>
        /// Answered by each subclass. It gives a contact the better of each paired rank in the
        /// comparers and selects VIP icons in PresenceIcon.
        /// </summary>
        public abstract bool IsVip { get; }

        /// <summary>
        /// Ids of the groups this contact belongs to. It is read through BelongToGroups, which
        /// sorts it.
        /// </summary>
        private List<int> _ownedGroups;
        /// <summary>
        /// 所在的分组ID列表
        /// </summary>
        public IList<int> BelongToGroups
        {
            get
            {
                // Sorts the backing list in place on every read and returns the list itself, not a
                // copy. Callers that modify the result change this contact's membership data
                // directly.
                this._ownedGroups.Sort();
                return this._ownedGroups;
            }
        }

        /// <summary>
        /// 所在分组
        /// </summary>
        public string BelongToGroupsName
        {
            get
            {
                // Walks the owner's groups in their own order and appends each name whose Id is in
                // this contact's list, so names follow the group list's order rather than id
                // order. Example: groups A (Id 1) and B (Id 2) with owned ids {2, 1} give "A; B"
                // once the trailing "; " is cut off. Ids with no matching group are skipped, and
                // an empty list gives an empty string.
                string names = string.Empty;
                if (this._ownedGroups.Count != 0)
                {
                    foreach (ContactGroup group in this.Owner.ContactList.Groups)
                    {
                        foreach (int groupId in this._ownedGroups)
                        {
                            if (groupId == group.Id)
                            {
                                names = names + group.Name + "; ";
                            }
                        }
                    }
                    if (names.Length != 0)
                    {
                        names = names.Substring(0, names.Length - 2);
                    }
                }
                return names;
            }
        }

        /// <summary>
        /// 是否有自定义权限
        /// </summary>
        public bool HasCustimizedPermissions
        {
            get
            {
                // True once any table exists. That includes the default table the Permissions
                // getter caches on first read for contacts other than ChatFriend and Stranger.
                return (this._permissionDict != null);
            }
        }

        internal void ClearCustimizedPermissions()
        {
            this._permissionDict = null;
        }

        /// <summary>
        /// 联系人权限表
        /// </summary>
        public PermissionDict Permissions
        {
            get
            {
                // ChatFriend and Stranger contacts get a default table requested anew on each read
                // and never stored in _permissionDict. Every other type builds the default once
                // and reuses the cached table afterwards.
                if (this.Type == ContactType.ChatFriend || this.Type == ContactType.Stranger)
                {
                    return this.Owner.PermissionManager.GetDefaultContactPermission(this);
                }
                if (this._permissionDict == null)
                {
                    this._permissionDict = this.Owner.PermissionManager.GetDefaultContactPermission(this);
                }
                return this._permissionDict;
            }
        }
        /// <summary>
        /// 遍历permission: 当FinalValue发生变化时，调用SaveContactListXml，通知所有订阅FinalPremissionChanged事件的通知 
        /// </summary>

        internal void SetUpdatePermissionValues(string values, PermissionManager manager)
        {
            // Captures the blocked state and the presence permission before applying the new
            // values, so both can be compared afterwards. Reading them after UpdateValues would
            // hide any change.
            bool isBlocked = this.IsBlocked;
            int permissionValue = this.Permissions.PermissionPointPresence.FinalValue;
            this.Permissions.UpdateValues(values, manager);
            // The contact list XML is saved only when the presence permission's final value
            // changed; other permission changes do not trigger a save here.
            if (this.Permissions.PermissionPointPresence.FinalValue != permissionValue)
            {
                this.Owner.ContactList.SaveContactListXml();
            }
            // FinalPremissionChanged is raised after every update, whether or not any value
            // changed. IsBlockChanged below is raised only when the blocked state flipped.
            FuncDispatcher.InvokeEventHandlerInUiThread(this, this.FinalPremissionChanged, EventArgs.Empty);
            if (isBlocked != this.IsBlocked)
            {
                this.InnerOnContactIsBlockChanged(new BlockEventArgs(this.IsBlocked));
            }
        }

        /// <summary>
        /// 加入时间
        /// </summary>
        public DateTime? AddedTime
        {
            get
            {
                return this._addedTime;
            }
            internal set
            {
                this._addedTime = value;
            }
        }

        /// <summary>
        /// 最后聊天时间
        /// </summary>
        public DateTime? LastChatTime
        {
            get
            {
                return this._lastChatTime;
            }
            internal set
            {
                this._lastChatTime = value;
            }
        }

        /// <summary>
        /// 聊天的总时间长度（秒）
        /// </summary>
        public int? TotalChatCount
        {
            get
            {
                return this._totalChatCount;
            }
            internal set
            {
                this._totalChatCount = value;
            }
        }

        /// <summary>
        /// 联系人频繁度
        /// </summary>
        public double? ContactFrequency
        {
            get
            {
                return this._contactFrequency;
            }
            internal set
            {
                // Stores the value and raises FrequencyChanged through the contact list only on a
                // real change, using the same value-and-presence comparison as RelationStatus.
                // Assigning the current value does nothing.
                double? oldFrequency = this._contactFrequency;
                double? newFrequency = value;
                if (((oldFrequency.GetValueOrDefault() != newFrequency.GetValueOrDefault()) || (oldFrequency.HasValue != newFrequency.HasValue)))
                {
                    this._contactFrequency = value;
                    ContactChangedEventArgs e = new ContactChangedEventArgs(this, ContactEventType.FrequencyChanged);
                    e.Contact = this;
                    this.Owner.ContactList.InnerOnContactChanged(e);
                }
            }
        }

        public void ClearContactFrequency(Contact contact)
        {
            // Acts on the contact argument, not on this instance. That contact's frequency is set
            // to null through the contact list, then the frequency configuration is updated.
            this.Owner.ContactList.UpdateContactFrequency(contact, null);
            this.Owner.ContactList.UpdateContactFrequencyConfig();
        }

        /// <summary>
        /// 是否在黑名单中
        /// </summary>
        public bool IsInBlackList
        {
            get
            {
                // Membership is decided by the black list's Contains, using a probe built from
                // InternalId and Uri with a null third argument.
                return this.Owner.BlackList.Contains(new BlackListContact(this.InternalId, this.Uri, null));
            }
        }

        /// <summary>
        /// 是否允许接收信息
        /// </summary>
        public bool IsAllowContact
        {
            get
            {
                // Returns true for the normal value (1); the value 2 is what IsBlocked treats as
                // blocked.
                return (this.Permissions.PermissionPointContact.FinalValue == 1);
            }
        }

        /// <summary>
        /// 是否公开身份
        /// </summary>
        public bool IsOpenIdentity
        {
            get
            {
                // Identity is open only when the final value is exactly 1.
                // AsyncChangePermissionIdentity proposes 1 or 0 for this point.
                return (this.Permissions.PermissionPointIdentity.FinalValue == 1);
            }
        }
        
        /// <summary>
        /// Whether the contact's presence is subscribed with the contact list; phone-book entries
        /// say no.
        /// </summary>
        internal virtual bool CanSubscribedPresence
        {
            get { return true; }
        }

        /// <summary>
        /// 是否显示在好友列表(主要用于显示企信通联系人,在好友摘要界面和复制粘贴分组到好友界面)
        /// </summary>
        public virtual bool IsShowInContactList
        {
            get
            {
                return this._isShowInContactList;
            }
            internal set
            {
                this._isShowInContactList = value;
            }
        }

        /// <summary>
        /// 是否被拉黑了
        /// </summary>
        public bool IsBlocked
        {
            get
            {
                // Checks in order. A black-listed contact is blocked; the owner's own URI is never
                // blocked otherwise; for any other contact, a contact permission final value of 2
                // means blocked.
                if (this.IsInBlackList)
                {
                    return true;
                }
                // EqualsSmartly is used rather than plain equality. This check comes after the
                // black-list test, so the owner's own URI on the black list still reads as
                // blocked.
                if (this.Owner.Uri.EqualsSmartly(this.Uri))
                {
                    return false;
                }
                try
                {
                    if (((this.Permissions != null) && 
                        (this.Permissions.PermissionPointContact != null)) && 
                        (this.Permissions.PermissionPointContact.FinalValue == 2))
                    {
                        return true;
                    }
                }
                catch (Exception exception)
                {
                    // An exception while reading permissions is logged, and the contact is then
                    // reported as not blocked.
                    LogHelper.LogException(exception);
                }
                return false;
            }
        }

        private ContactPresence _presence;
        /// <summary>
        /// 联系人当前状态
        /// </summary>
        public ContactPresence Presence
        {
            get
            {
                // Recreates the presence object if it is null, so this getter never returns null.
                if (this._presence == null)
                {
                    this._presence = new ContactPresence(this);
                }
                return this._presence;
            }
        }

        private ContactInfo _info;
        /// <summary>
        /// 基本信息
        /// </summary>
        public ContactInfo PersonalInfo
        {
            get
            {
                return this._info;
            }
            internal set
            {
                this._info = value;
            }
        }

        public virtual bool EnableAddBuddyResend
        {
            get
            {
                int? relationStatus = this.RelationStatus;
                // True unless the relation status is exactly 1, so a null or waiting or rejected
                // status all allow resending the request.
                return ((((relationStatus.GetValueOrDefault() != 1) || !relationStatus.HasValue) ? 1 : 0) != 0);
            }
        }

        public virtual bool EnableSetPermission
        {
            get
            {
                // ZenmevioSpecial and ChatFriend contacts cannot have permissions set; every other
                // type can.
                if ((this.Type == ContactType.ZenmevioSpecial) || (this.Type == ContactType.ChatFriend))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 是否允许邀请飞信好友
        /// </summary>
        public virtual bool EnableInviteZenmevio
        {
            get
            {
                // Only a MobileBuddy whose provision is not Opened can be invited.
                if (this.PersonalInfo.Provision == ContactInfoProvision.Opened)
                {
                    return false;
                }
                return (this.Type == ContactType.MobileBuddy);
            }
        }

        /// <summary>
        /// 是否允许邀请加群
        /// </summary>
        public virtual bool EnableInviteJoinGroup
        {
            get
            {
                // Requires both capability levels, a ZenmevioBuddy whose provision is not Closed,
                // a contact not on the black list, and an agreed relation status.
                if (!this.UserCaps.C_InviteJoinGroup)
                {
                    return false;
                }
                if (!this.Capability.C_InviteJoinGroup)
                {
                    return false;
                }
                if (((((this.Type != ContactType.ZenmevioBuddy) || (this.PersonalInfo.Provision == ContactInfoProvision.Closed)) || this.IsInBlackList) || !this.RelationStatusIsAgree))
                {
                    return false;
                }
                return true;
            }
        }

        public virtual bool EnableEditUserSetProfile
        {
            get
            {
                return false;
            }
        }

        public virtual bool EnableScheduleSms
        {
            get
            {
                // Schedule SMS needs its two capabilities plus every rule EnableSMS applies.
                if (!this.UserCaps.C_ScheduleSms)
                {
                    return false;
                }
                if (!this.Capability.C_ScheduleSms)
                {
                    return false;
                }
                return this.EnableSMS;
            }
        }

        public virtual bool EnableSendGroupSms
        {
            get
            {
                // Group SMS needs its capabilities plus every EnableSMS rule.
                return (((this.UserCaps.C_SendGroupSms && this.Capability.C_SendGroupSms) && (this.EnableSMS)));
            }
        }

        public virtual bool EnableQueryCrbt
        {
            get
            {
                return (this.UserCaps.C_QueryCrbt && this.Capability.C_QueryCrbt);
            }
        }

        public virtual bool EnableSpace
        {
            get
            {
                // Space is off for ZenmevioSpecial and MobileBuddy types and while the owner is
                // offline by pause. It is also off for Closed provision, for a waiting status, or
                // when the URI's Sid is not positive. Only after these checks are the two
                // capabilities consulted.
                if ((this.Type == ContactType.ZenmevioSpecial) || (this.Type == ContactType.MobileBuddy) || (this.Owner.Status == UserAccountStatus.OfflineByPaused))
                {
                    return false;
                }
                if (this.PersonalInfo.Provision == ContactInfoProvision.Closed)
                {
                    return false;
                }
                int? relationStatus = this.RelationStatus;
                // A null relation status is not treated as waiting here, so it passes this check.
                if ((((relationStatus.GetValueOrDefault() == 0) && relationStatus.HasValue)) || (this.Uri.Sid <= 0L))
                {
                    return false;
                }
                return (this.UserCaps.C_Space && this.Capability.C_Space);
            }
        }

        public virtual bool EnableSendMail
        {
            get
            {
                return (this.UserCaps.C_SendMail && this.Capability.C_SendMail);
            }
        }

        public virtual bool EnableWapPush
        {
            get
            {
                // Same shape as EnableSMS but without its carrier checks. An agreed MobileBuddy
                // returns true at once, which matters because EnableIM returns false for every
                // MobileBuddy.
                if (!this.UserCaps.C_Wapush)
                {
                    return false;
                }
                if (!this.Capability.C_Wapush)
                {
                    return false;
                }
                if (((this.PersonalInfo.Provision == ContactInfoProvision.Closed) && (this.Type != ContactType.MobileBuddy)))
                {
                    return false;
                }
                if ((((this is MobileBuddy) && (this.RelationStatus != null)) && (this.RelationStatus.Value == 1)))
                {
                    return true;
                }
                // ChatFriend, Stranger, a status other than 1 or an SMS-offline presence each
                // disable the push. The remaining contacts defer to EnableIM.
                if (!((!(this is ChatFriend) && !(this is Stranger)) && this.RelationStatusIsAgree) || this.Presence.IsSmsOffline)
                {
                    return false;
                }
                return this.EnableIM;
            }
        }

        public virtual bool EnableSubscribeCrbt
        {
            get
            {
                return (this.UserCaps.C_SubscribeCrbt && this.Capability.C_SubscribeCrbt);
            }
        }

        public virtual bool EnableSubscribeSms
        {
            get
            {
                return (this.UserCaps.C_SubscribeSms && this.Capability.C_SubscribeSms);
            }
        }

        public virtual bool EnableSubscribeMobile
        {
            get
            {
                return (this.UserCaps.C_SubscribeMobile && this.Capability.C_SubscribeMobile);
            }
        }

        public virtual bool EnableIM
        {
            get
            {
                // After the capabilities, Closed provision disables IM for every type and
                // black-listed contacts are refused. ChatFriend and Stranger are then allowed
                // without any relation status. The rest need status 1 and must not be MobileBuddy,
                // so an agreed MobileBuddy never gets IM from this property.
                if (!this.UserCaps.C_IM)
                {
                    return false;
                }
                if (!this.Capability.C_IM)
                {
                    return false;
                }
                if (((this.PersonalInfo.Provision == ContactInfoProvision.Closed) && (this.Type != ContactType.MobileBuddy)))
                {
                    return false;
                }
                if (this.PersonalInfo.Provision == ContactInfoProvision.Closed)
                {
                    return false;
                }
                if (this.IsInBlackList)
                {
                    return false;
                }
                if (this is ChatFriend)
                {
                    return true;
                }
                if (this is Stranger)
                {
                    return true;
                }
                int? relationStatus = this.RelationStatus;
                if ((((relationStatus.GetValueOrDefault() != 1) || !relationStatus.HasValue)))
                {
                    return false;
                }
                if (this.Type == ContactType.MobileBuddy)
                {
                    return false;
                }
                return true;
            }
        }

        public virtual bool EnableSMS
        {
            get
            {
                // Adds carrier rules on top of the IM rules: a lite contact or a NeedToOperate
                // carrier status disables SMS. An agreed MobileBuddy is allowed before EnableIM is
                // consulted.
                if (!this.UserCaps.C_ForceSms)
                {
                    return false;
                }
                if (!this.Capability.C_ForceSms)
                {
                    return false;
                }
                if ((this.IsLiteUser || (this.CarrierStatus == CarrierStatus.NeedToOperate)))
                {
                    return false;
                }
                if (((this.PersonalInfo.Provision == ContactInfoProvision.Closed) && (this.Type != ContactType.MobileBuddy)))
                {
                    return false;
                }
                if ((((this is MobileBuddy) && (this.RelationStatus != null)) && (this.RelationStatus.Value == 1)))
                {
                    return true;
                }
                // ChatFriend and Stranger are refused here even though EnableIM would accept them,
                // because this check requires a non-chat, agreed contact that is not SMS-offline.
                if (!((!(this is ChatFriend) && !(this is Stranger)) && this.RelationStatusIsAgree) || this.Presence.IsSmsOffline)
                {
                    return false;
                }
                return this.EnableIM;
            }
        }

        public virtual bool EnableMMS
        {
            get
            {
                // MMS needs its capabilities plus every EnableSMS rule.
                return (((this.UserCaps.C_SendMMS && this.Capability.C_SendMMS) && (this.EnableSMS)));
            }
        }

        public virtual bool EnableMultiIM
        {
            get
            {
                // Multi-party IM needs an online presence from a client other than iPhone or iPad.
                // It excludes ZenmevioSpecial, ChatFriend, Stranger and statuses 0 or 2, then
                // defers to EnableIM.
                if (!this.UserCaps.C_MultiIM)
                {
                    return false;
                }
                if (!this.Capability.C_MultiIM)
                {
                    return false;
                }
                if (!this.Presence.IsOnline)
                {
                    return false;
                }
                if (this.Presence.ClientTypeType == ClientType.iPhone)
                {
                    return false;
                }
                if (this.Presence.ClientTypeType == ClientType.iPad)
                {
                    return false;
                }
                if (this.Type == ContactType.ZenmevioSpecial)
                {
                    return false;
                }
                // The nullable comparisons are lifted, so a null status is neither 0 nor 2 and
                // passes this test.
                if ((this.Type == ContactType.ChatFriend) || (this.Type == ContactType.Stranger) || (this.RelationStatus == 0) || (this.RelationStatus == 2))
                {
                    return false; 
                }
                return this.EnableIM;
            }
        }

        /// <summary>
        /// 向欲通飞信PC端发送文件
        /// </summary>
        public virtual bool EnableSendFile
        {
            get
            {
                if (!this.UserCaps.C_ShareContentToPC)
                {
                    return false;
                }
                if (!this.Capability.C_ShareContentToPC)
                {
                    return false;
                }
                if ((this.PersonalInfo.Provision == ContactInfoProvision.Closed) && (this.Type != ContactType.MobileBuddy))
                {
                    return false;
                }
                if (this.Presence.IsOffline)
                {
                    return false;
                }
                // A contact online only by SMS cannot receive files when the owner, not the
                // contact, is a lite user or has a NeedToOperate carrier status.
                if (this.Presence.IsSmsOnline && (this.Owner.IsLiteUser || (this.Owner.CarrierStatus == CarrierStatus.NeedToOperate)))
                {
                    return false;
                }
                if (this.Type == ContactType.ZenmevioSpecial)
                {
                    return false;
                }
                // Waiting and rejected relations block file sending; a null status passes and is
                // left to EnableIM.
                if ((this.Type == ContactType.ChatFriend) || (this.Type == ContactType.Stranger) || (this.RelationStatus == 0) || (this.RelationStatus == 2))
                {
                    return false; 
                }
                return this.EnableIM;
            }
        }

        /// <summary>
        /// 进行手机文件投递(还受WAPPUSH能力控制)
        /// </summary>
        public virtual bool EnableSendFileToMobile
        {
            get
            {
                // Mobile file delivery needs PC file sending, SMS and WAP push all enabled, so any
                // of their rules can switch it off.
                return ((this.UserCaps.C_ShareContentToMobile && this.Capability.C_ShareContentToMobile) && this.EnableSendFile) && this.EnableSMS && this.EnableWapPush;
            }
        }

        /// <summary>
        /// 向欲通飞信PC端发送图片
        /// </summary>
        public virtual bool EnableSendPicture
        {
            get
            {
                // Picture sending to PC is layered on EnableSendFile and inherits all of its
                // presence and relation rules.
                return ((this.UserCaps.C_SharePicToPC && this.Capability.C_SharePicToPC) && this.EnableSendFile);
            }
        }

        /// <summary>
        /// 向欲通飞信手机端发送图片(受图片投递而控制)
        /// </summary>
        public virtual bool EnableSendPictureToMobile
        {
            get
            {
                // Mobile picture sending is layered on EnableSendFileToMobile, so it also inherits
                // the SMS and push rules.
                return ((this.UserCaps.C_SharePicToMobile && this.Capability.C_SharePicToMobile) && this.EnableSendFileToMobile);
            }
        }

        /// <summary>
        /// 向欲通飞信PC端群发文件
        /// </summary>
        public virtual bool EnableMultiSendFile
        {
            get
            {
                // Group file sending to PC needs both EnableSendFile and EnableMultiIM, so the
                // iPhone and iPad exclusions apply here too.
                return ((this.UserCaps.C_MultiIMShareToPC && this.Capability.C_MultiIMShareToPC) && this.EnableSendFile && this.EnableMultiIM);
            }
        }

        /// <summary>
        /// 进行手机文件群发投递
        /// </summary>
        public virtual bool EnableMultiSendFileToMobile
        {
            get
            {
                // Requires both EnableSendFileToMobile and EnableMultiSendFile, and through them
                // EnableMultiIM's online and client-type rules.
                return ((this.UserCaps.C_MultiIMShareToMobile && this.Capability.C_MultiIMShareToMobile) && this.EnableSendFileToMobile && this.EnableMultiSendFile);
            }
        }

        /// <summary>
        /// 是否允许向该联系人发起语音聊天
        /// </summary>
        public virtual bool EnableIvr
        {
            get
            {
                // Voice chat is checked in this order: capabilities, carrier status, EnableIM,
                // provision, the ZenmevioContact type, an agreed relation, the MobileBuddy
                // exclusion, online presence and a URI check. The final answer is the
                // ZenmevioContact's own IvrEnabled flag.
                if (!this.UserCaps.C_Ivr)
                {
                    return false;
                }
                if (!this.Capability.C_Ivr)
                {
                    return false;
                }
                if (this.CarrierStatus == CarrierStatus.NeedToOperate)
                {
                    return false;
                }
                if (!this.EnableIM)
                {
                    return false;
                }
                if ((this.PersonalInfo.Provision == ContactInfoProvision.Closed) && (this.Type != ContactType.MobileBuddy))
                {
                    return false;
                }
                if (!(this is ZenmevioContact))
                {
                    return false;
                }
                if ((this.Type == ContactType.ChatFriend) || (this.Type == ContactType.Stranger) || !this.RelationStatusIsAgree)
                {
                    return false;
                }
                if (this.Type == ContactType.MobileBuddy)
                {
                    return false;
                }
                if (this.Presence.IsOffline)
                {
                    return false;
                }
                if (this.Uri.IsVodafoneUri)
                {
                    return false;
                }
                // Only reached by ZenmevioContact instances, because of the check above, so the cast
                // cannot yield null.
                return (this as ZenmevioContact).IvrEnabled;
            }
        }

        /// <summary>
        /// 是否允许接收语音聊天请求
        /// </summary>
        public virtual bool EnableAcceptIvr
        {
            get
            {
                // Accepting voice chat checks only the carrier-level capability and the carrier
                // status. The owner's capability list, relation status and presence are not
                // consulted.
                if (!this.Capability.C_Ivr)
                {
                    return false;
                }
                if (this.CarrierStatus == CarrierStatus.NeedToOperate)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// 是否允许保存某个人的头像
        /// </summary>
        public bool EnableSavePortrait
        {
            get
            {
                // Only ZenmevioBuddy contacts allow their portrait to be saved.
                if (this.Type == ContactType.ZenmevioBuddy)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// 唤出对方
        /// </summary>
        public virtual bool EnableInvite
        {
            get
            {
                // Calling the contact out requires an online presence, a type other than
                // ZenmevioSpecial, and EnableIM.
                if (!this.Presence.IsOnline)
                {
                    return false;
                }
                if (this.Type == ContactType.ZenmevioSpecial)
                {
                    return false;
                }
                return this.EnableIM;
            }
        }

        /// <summary>
        /// 获取表示该联系人的图标
        /// </summary>
        public virtual Image PresenceIcon
        {
            get
            {
                int? relationStatus;
                // Icon choice is first-match. Black-listed contacts get their type's block icon,
                // and MobileBuddy contacts are decided entirely inside their branch. Then an
                // agreed but Closed contact other than ChatFriend gets the closed icon, and
                // ChatFriend/Stranger, ZenmevioSpecial and Robot each get their own icons. Waiting
                // and rejected states come next, and the presence icon comes last.
                if (this.IsInBlackList)
                {
                    return this.Presence.BlockIcon(this.Type);
                }
                if (this.Type == ContactType.MobileBuddy)
                {
                    relationStatus = this.RelationStatus;
                    if ((((relationStatus.GetValueOrDefault() == 0) && relationStatus.HasValue)))
                    {
                        return ZenmevioPresenceIconsEx.Instance.WaitingMobileBuddyIcon;
                    }
                    relationStatus = this.RelationStatus;
                    if ((((relationStatus.GetValueOrDefault() == 2) && relationStatus.HasValue)))
                    {
                        return ZenmevioPresenceIconsEx.Instance.RejectMobileBuddyIcon;
                    }
                    if (this.Presence.IsOffline)
                    {
                        return ZenmevioPresenceIconsEx.Instance.Offline;
                    }
                    return ZenmevioPresenceIconsEx.Instance.MobileBuddy;
                }
                relationStatus = this.RelationStatus;
                // An agreed Closed contact of any type except ChatFriend gets the closed icon, and
                // this check runs before the ChatFriend/Stranger branch, so an agreed Closed
                // Stranger lands here.
                if ((((relationStatus.GetValueOrDefault() == 1) && relationStatus.HasValue)) && ((this.PersonalInfo.Provision == ContactInfoProvision.Closed) && (this.Type != ContactType.ChatFriend)))
                {
                    return ZenmevioPresenceIconsEx.Instance.IMClosed;
                }
                if ((this.Type == ContactType.ChatFriend) || (this.Type == ContactType.Stranger))
                {
                    if (this.Presence.IsOnline)
                    {
                        return ZenmevioPresenceIconsEx.Instance.ChatFriendIcon_Online;
                    }
                    return ZenmevioPresenceIconsEx.Instance.ChatFriendIcon;
                }
                if (this.Type == ContactType.ZenmevioSpecial)
                {
                    if (this.Presence.IsOffline)
                    {
                        return ZenmevioPresenceIconsEx.Instance.VodafoneOffline;
                    }
                    if (this.Presence.IsBusy)
                    {
                        return ZenmevioPresenceIconsEx.Instance.VodafoneBusy;
                    }
                    return ZenmevioPresenceIconsEx.Instance.VodafoneOnline;
                }
                if (this.Type == ContactType.Robot)
                {
                    // Robots show the waiting icon both while waiting (0) and after rejection (2),
                    // and online or offline robot icons otherwise.
                    relationStatus = this.RelationStatus;
                    if ((relationStatus.GetValueOrDefault() == 0) && relationStatus.HasValue)
                    {
                        return ZenmevioPresenceIconsEx.Instance.WaitingRobotBuddyIcon;
                    }
                    relationStatus = this.RelationStatus;
                    if ((relationStatus.GetValueOrDefault() == 2) && relationStatus.HasValue)
                    {
                        return ZenmevioPresenceIconsEx.Instance.WaitingRobotBuddyIcon;
                    }
                    if (this.Presence.IsOnline)
                    {
                        return ZenmevioPresenceIconsEx.Instance.RobotOnline;
                    }
                    return ZenmevioPresenceIconsEx.Instance.RobotOffline;
                }
                relationStatus = this.RelationStatus;
                if (((relationStatus.GetValueOrDefault() == 0) && relationStatus.HasValue))
                {
                    return ZenmevioPresenceIconsEx.Instance.WaitingBuddyIcon;
                }
                relationStatus = this.RelationStatus;
                if ((((relationStatus.GetValueOrDefault() == 2) && relationStatus.HasValue)))
                {
                    return ZenmevioPresenceIconsEx.Instance.RejectBuddyIcon;
                }
                // VIP contacts use the VIP icon when one exists. A null VIP icon, or a non-VIP
                // contact, falls back to Presence.Icon.
                Image image = null;
                if (this.IsVip)
                {
                    image = this.Presence.VIPIcon;
                }
                if (image == null)
                {
                    image = this.Presence.Icon;
                }
                return image;
            }
        }

        /// <summary>
        /// 联系人后缀说明，如"等待&quot;"
        /// </summary>
        public string Postfix
        {
            get
            {
                // A rejected status (2) gives the reject postfix and a waiting one (0) the waiting
                // postfix. Anything else, including null, gives an empty string.
                int? relationStatus = this.RelationStatus;
                if (((2 == relationStatus.GetValueOrDefault()) && relationStatus.HasValue))
                {
                    return StringTable.Buddy.PostfixReject;
                }
                relationStatus = this.RelationStatus;
                if ((((relationStatus.GetValueOrDefault() == 0) && relationStatus.HasValue)))
                {
                    return StringTable.Buddy.PostfixWaiting;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// 被加好友的人是否同意
        /// </summary>
        public bool RelationStatusIsAgree
        {
            get
            {
                int? relationStatus = this.RelationStatus;
                // True only when the status has a value and that value is 1; null does not count
                // as agreement.
                return ((relationStatus.GetValueOrDefault() == 1) && relationStatus.HasValue);
            }
        }
        /// <summary>
        /// 个人增值服务
        /// </summary>
        public ValueAddedService ValueAddedService
        {
            get
            {
                return this._vas;
            }
            internal set
            {
                this._vas = value;
            }
        }

        public string SharedBackgroundImagePath
        {
            get
            {
                // Null and empty both read as string.Empty. WriteLocalSaveInfoXml relies on this
                // when it tests Length.
                if (string.IsNullOrEmpty(this._sharedBackgroundImagePath))
                {
                    return string.Empty;
                }
                return this._sharedBackgroundImagePath;
            }
            set
            {
                this._sharedBackgroundImagePath = value;
            }
        }

        /// <summary>
        /// 将联系人从所在的分组中移除
        /// </summary>
        internal void RemoveFromGroups()
        {
            // Goes from the last index down, looks each id up in the owner's groups and removes
            // this contact from any group found. Walking backwards keeps the remaining indexes
            // valid if the list shrinks during removal. Each BelongToGroups read re-sorts the
            // list, and any exception is logged and ends the walk.
            try
            {
                if (this.BelongToGroups.Count > 0)
                {
                    for (int i = this.BelongToGroups.Count - 1; i >= 0; i--)
                    {
                        int key = this.BelongToGroups[i];
                        ContactGroup group = this.Owner.ContactList.Groups[key] as ContactGroup;
                        if (group != null)
                        {
                            group.Contacts.Remove(this);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                ClientLogger.WriteException(exception);
            }
        }

        /// <summary>
        /// 查询匹配联系人,根据keyWord进行筛选
        /// </summary>
        /// <param name="keyWord">关键字</param>
        /// <returns>满足关键字的联系人</returns>
        public virtual bool MatchSearch(string keyWord)
        {
            // Mobile number and Sid match as prefixes under invariant culture; names, nicknames
            // and the PYFull and PYAb forms are lowercased and searched for the keyword anywhere.
            // The keyword itself is not lowercased, so it matches those fields only when it has no
            // uppercase letters. The length checks just skip fields shorter than the keyword.
            int length = keyWord.Length;
            if ((!string.IsNullOrEmpty(this.PersonalInfo.MobileNo) && this.PersonalInfo.MobileNo.StartsWith(keyWord, StringComparison.InvariantCulture)))
            {
                return true;
            }
            if ((this.PersonalInfo.Nickname.ContactSetData.Length >= length) && this.PersonalInfo.Nickname.ContactSetData.ToLower().Contains(keyWord))
            {
                return true;
            }
            if ((this.PersonalInfo.Name.ContactSetData.Length >= length) && this.PersonalInfo.Name.ContactSetData.ToLower().Contains(keyWord))
            {
                return true;
            }
            if ((this.PersonalInfo.Name.HasUserSetData && (this.PersonalInfo.Name.UserSetData.OriginalValue.Length >= length)) && this.PersonalInfo.Name.UserSetData.OriginalValue.ToLower().Contains(keyWord))
            {
                return true;
            }
            if (this.PersonalInfo.NicknamePYFull.ToLower().Contains(keyWord))
            {
                return true;
            }
            if (this.PersonalInfo.NamePYFull.ToLower().Contains(keyWord))
            {
                return true;
            }
            if (this.PersonalInfo.NameUserSetPYFull.ToLower().Contains(keyWord))
            {
                return true;
            }
            if (this.PersonalInfo.NicknamePYAb.ToLower().Contains(keyWord))
            {
                return true;
            }
            if (this.PersonalInfo.NamePYAb.ToLower().Contains(keyWord))
            {
                return true;
            }
            if (this.PersonalInfo.NameUserSetPYAb.ToLower().Contains(keyWord))
            {
                return true;
            }
            // Sid prefix matching is tried only for URIs of the Sid type; for example, a Sid of
            // 123456 matches the keyword 123.
            if (this.Uri.Belongs(IicUriType.Sid))
            {
                if (this.Uri.Sid.ToString().StartsWith(keyWord, StringComparison.InvariantCulture))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The result only reports that the request was sent; deletion is applied when the final
        /// response arrives. The op argument is attached to the request as its context, so the
        /// handler can report to it.
        /// </summary>
        public virtual bool AsyncDelete(AsyncBizOperation op)
        {
            // Builds a request with the DeleteBuddyV4 event header. Its body names this contact by
            // InternalId inside contacts/buddies/buddy.
            SipRequest message = this.Owner.CreateSipRequest("S");
            message.Message.AddHeader(new SipcEventHeader("DeleteBuddyV4"));
            message.Context = op;
            StringWriter writer = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(writer, null, delegate(XmlWriter xmlWriter, object context)
            {
                xmlWriter.WriteStartElement("contacts");
                xmlWriter.WriteStartElement("buddies");
                xmlWriter.WriteStartElement("buddy");
                xmlWriter.WriteAttributeString("user-id", this.InternalId);
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            });
            // The body is copied out as a string before the writer is disposed.
            message.Message.Body = writer.ToString();
            writer.Dispose();
            // Error and timeout handling is attached before the final-response handler is
            // subscribed and before the message is sent.
            ErrorHelper.HandleSendRequestErrorAndTimeout(message);
            message.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(this.finalResponse_AsyncDelete);
            this.SendSipMessage(message);
            return true;
        }

        /// <summary>
        /// For non-OK responses, 400 and 500 report specific errors to op, and 404 is taken as the
        /// contact already being gone, so it is removed and saved locally with no error. Any other
        /// code reports an unknown error. An OK response must carry a contacts version and a buddy
        /// user-id; if either is empty the problem is logged and the contact stays in the list.
        /// </summary>
        private void finalResponse_AsyncDelete(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse response = e.Response;
            // The operation comes back from the request context that AsyncDelete set.
            AsyncBizOperation op = (AsyncBizOperation)response.Request.Context;
            if (!response.IsOK)
            {
                LogHelper.LogReceivedSipMessage(response);
                switch (response.Message.StatusCode)
                {
                    case 400:
                        this.Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgBadRequest), op);
                        return;

                    case 500:
                        this.Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgSipRespInternalServerError), op);
                        return;

                    case 404:
                        this.Owner.ContactList.RemoveContact(this);
                        this.Owner.ContactList.SaveContactListXml();
                        return;
                }
                this.Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgUnknownError), op);
            }
            else
            {
                XmlDocument document = new XmlDocument();
                document.LoadXml(response.Message.Body);
                string value = XmlHelper.ReadXmlAttributeString(document.DocumentElement.SelectSingleNode("contacts"), "version");
                if (value.Length == 0)
                {
                    LogHelper.LogFatalError("AsyncDeleteBuddy,服务器返回节点错误");
                    LogHelper.LogReceivedSipMessage(response);
                }
                else
                {
                    string xpath = "contacts" + "/" + "buddies" + "/" + "buddy";
                    string userId = XmlHelper.ReadXmlAttributeString(document.DocumentElement.SelectSingleNode(xpath), "user-id");
                    if (userId.Length == 0)
                    {
                        LogHelper.LogFatalError("AsyncDeleteBuddy,服务器返回userid错误");
                        LogHelper.LogReceivedSipMessage(response);
                    }
                    else
                    {
                        // The server's version is stored after removal and before saving, so the
                        // saved list carries it.
                        this.Owner.ContactList.RemoveContact(this);
                        this.Owner.ContactList.Version = value;
                        this.Owner.ContactList.SaveContactListXml();
                    }
                }
            }
        }

        /// <summary>
        /// 拉黑某人，设置联系人的接受消息权限和出席权限，并要求proposed值，然后提交权限设置
        /// </summary>
        public bool AsyncBlock()
        {
            // An already blocked contact returns true at once without a request. Otherwise
            // presence is proposed as 0 and contact as 2, the value IsBlocked treats as blocked,
            // and the permission manager submits them; the result is that call's return value.
            if (this.IsBlocked)
            {
                return true;
            }
            PermissionDict permissions = this.Permissions;
            permissions.PermissionPointPresence.SetProposedValueSafely(0);
            permissions.PermissionPointContact.SetProposedValueSafely(2);

            AsyncBizOperation op = new AsyncBizOperation();
            op.IsZenmevioErrorHandled = true;
            return this.Owner.PermissionManager.AsyncSetContactPermission(this, op);
        }

        /// <summary>
        /// 不再拉黑某人，设置联系人的接受消息权限和出席权限，并要求proposed值，然后提交权限设置
        /// </summary>
        public bool AsyncUnblock()
        {
            // Returns false when the contact is not blocked, so here false means nothing was sent,
            // unlike AsyncBlock, which returns true in that case. Both contact and presence are
            // proposed as 1 before submitting.
            if (!this.IsBlocked)
            {
                return false;
            }
            PermissionDict permissions = this.Permissions;
            permissions.PermissionPointContact.SetProposedValueSafely(1);
            permissions.PermissionPointPresence.SetProposedValueSafely(1);

            AsyncBizOperation op = new AsyncBizOperation();
            op.IsZenmevioErrorHandled = true;
            return this.Owner.PermissionManager.AsyncSetContactPermission(this, op);
        }

        public override string ToString()
        {
            // Returns DisplayName, which each subclass supplies.
            return this.DisplayName;
        }

        public static void AsyncGetUserSetContactInfo(User user, Contact contact, bool getWithVersion, AsyncBizOperation op)
        {
            // Static request for a contact's user-set info. ZenmevioSpecial contacts are skipped
            // and nothing is sent for them.
            if (contact.Type == ContactType.ZenmevioSpecial)
            {
                return;
            }
            SipRequest message = user.CreateSipRequest("S");
            message.Message.AddHeader(new SipcEventHeader("GetLocalContactsInfo"));

            StringWriter writer = new StringWriter();
            // The body asks for all attributes of the contact's raw URI. It adds the stored
            // UserSetVersion only when getWithVersion is true.
            XmlHelper.CreateXmlWriterForSipRequest(writer, null, delegate(XmlWriter xmlWriter, object context)
            {
                //获取详细的联系人信息
                xmlWriter.WriteStartElement("contacts");
                xmlWriter.WriteAttributeString("attributes", "all");
                xmlWriter.WriteStartElement("contact");
                xmlWriter.WriteAttributeString("uri", contact.Uri.Raw);
                if (getWithVersion)
                {
                    xmlWriter.WriteAttributeString("version", contact.PersonalInfo.UserSetVersion);
                }
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            });
            message.Message.Body = writer.ToString();
            writer.Dispose();
            ErrorHelper.HandleSendRequestErrorAndTimeout(message);
            // The final response is routed to the contact's PersonalInfo handler, not to this
            // class.
            message.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(contact.PersonalInfo.finalResponseReceived_GetLocalContactInfo);
            user.SendSipMessage(message);
        }
        
        #region Permission manager

        /// <summary>
        /// 更改身份
        /// </summary>
        /// <param name="isOpen"></param>
        public void AsyncChangePermissionIdentity(bool isOpen)
        {
            // Returns without a request when the identity already matches the wanted state.
            if (isOpen == this.IsOpenIdentity)
            {
                return;
            }
            if (isOpen)
            {
                this.Permissions[PermissionPointName.Identity].SetProposedValueSafely(1);
            }
            else
            {
                this.Permissions[PermissionPointName.Identity].SetProposedValueSafely(0);
            }
            // The proposed identity value is submitted through PersonalInfo.AsyncSetContactInfo
            // rather than through the permission manager used by AsyncBlock and AsyncUnblock.
            AsyncBizOperation op = new AsyncBizOperation();
            this.PersonalInfo.AsyncSetContactInfo(op);
        }


        #endregion

        #region Events
        /// <summary>
        /// 类型发生改变时触发
        /// </summary>
        public event EventHandler<ContactTypeChangedEventArgs> TypeChanged;
        /// <summary>
        /// 联系人信息发生改变时触发
        /// </summary>
        public event EventHandler InfoChanged;
        /// <summary>
        /// 联系人状态发生改变时触发
        /// </summary>
        public event EventHandler PresenceChanged;
        /// <summary>
        /// 权限发生改变时触发
        /// </summary>
        public event EventHandler FinalPremissionChanged;
        /// <summary>
        /// 黑名单状态发生改变时触发
        /// </summary>
        public event EventHandler<BlockEventArgs> IsBlockChanged;
        /// <summary>
        /// 操作失败时触发
        /// </summary>
        public event EventHandler OperationFailed;
        /// <summary>
        /// 状态改变时触发
        /// </summary>
        public event EventHandler RelationStatusChanged;
        /// <summary>
        /// 触发联系人黑名单状态发生改变时间
        /// </summary>
        /// <param name="e">参数</param>
        internal void InnerOnContactIsBlockChanged(BlockEventArgs e)
        {
            // Raised on the UI thread through the dispatcher. SetUpdatePermissionValues calls this
            // only when the blocked state flipped.
            FuncDispatcher.InvokeEventHandlerInUiThread(this, this.IsBlockChanged, e);
        }
        /// <summary>
        /// 触发联系人类型改变事件
        /// </summary>
        /// <param name="e">参数</param>
        internal void InnerOnContactTypeChanged(ContactTypeChangedEventArgs e)
        {
            // Runs only when someone subscribes. It attaches a fresh AutoResetEvent to the
            // arguments, dispatches to the UI thread, then blocks the calling thread for up to
            // 0x1388 (5000) ms waiting for the event. It continues after the timeout whether or
            // not the event was signalled; with no subscribers it returns immediately.
            if (this.TypeChanged != null)
            {
                e.AutoResetEvent = new AutoResetEvent(false);
                FuncDispatcher.InvokeEventHandlerInUiThread(this, this.TypeChanged, e);
                e.AutoResetEvent.WaitOne(0x1388, true);
            }
        }

        #endregion

        #region Xml Operation
        /// <summary>
        /// 写入联系人可编辑信息XML数据
        /// </summary>
        /// <param name="writer"></param>
        internal void WriteUserSetContactInfoXml(XmlTextWriter writer)
        {
            // Always writes uri, version and mobile-no-userset. Every other attribute appears only
            // when that field has user-set data, so a missing attribute means no local value.
            writer.WriteStartElement("contact");
            writer.WriteAttributeString("uri", this.Uri.Raw);
            writer.WriteAttributeString("version", this.PersonalInfo.UserSetVersion);

            ////保存本地姓名
            if (this.PersonalInfo.Name.HasUserSetData)
            {
                writer.WriteAttributeString("local-name", this.PersonalInfo.Name.UserSetData.OriginalValue);
            }

            ////保存个性签名
            if (this.PersonalInfo.Notes.HasUserSetData)
            {
                writer.WriteAttributeString("profile", this.PersonalInfo.Notes.UserSetData.OriginalValue);
            }

            ////保存生日
            if (this.PersonalInfo.BirthDate.HasUserSetData)
            {
                // ToShortDateString follows the current culture, so the saved date text depends on
                // the machine's regional settings.
                writer.WriteAttributeString("birth-date", this.PersonalInfo.BirthDate.UserSetData.OriginalValue.ToShortDateString());
            }

            ////保存生日有效性
            if (this.PersonalInfo.IsBirthdayValid.HasUserSetData)
            {
                // The validity flag is written as "1" or "0".
                writer.WriteAttributeString("birthday-valid", this.PersonalInfo.IsBirthdayValid.UserSetData.OriginalValue ? "1" : "0");
            }

            ////保存职位
            if (this.PersonalInfo.JobTitle.HasUserSetData)
            {
                // Written through the JobTitle field's own string conversion rather than
                // UserSetData.OriginalValue like the other fields.
                writer.WriteAttributeString("job-title", (string)this.PersonalInfo.JobTitle);
            }

            ////保存血型
            if (this.PersonalInfo.BloodType.HasUserSetData)
            {
                // Blood type is stored as its enum's integer value.
                writer.WriteAttributeString("blood-type", ((int)this.PersonalInfo.BloodType.UserSetData.OriginalValue).ToString());
            }

            ////保存家庭电话
            if (this.PersonalInfo.HomePhone.HasUserSetData)
            {
                writer.WriteAttributeString("home-phone", this.PersonalInfo.HomePhone.UserSetData.OriginalValue);
            }

            ////保存办公电话
            if (this.PersonalInfo.WorkPhone.HasUserSetData)
            {
                writer.WriteAttributeString("work-phone", this.PersonalInfo.WorkPhone.UserSetData.OriginalValue);
            }

            ////保存其他电话
            if (this.PersonalInfo.OtherPhone.HasUserSetData)
            {
                writer.WriteAttributeString("other-phone", this.PersonalInfo.OtherPhone.UserSetData.OriginalValue);
            }

            ////保存个人邮箱
            if (this.PersonalInfo.PersonalEmail.HasUserSetData)
            {
                writer.WriteAttributeString("personal-email", this.PersonalInfo.PersonalEmail.UserSetData.OriginalValue);
            }

            ////保存办公邮箱
            if (this.PersonalInfo.WorkEmail.HasUserSetData)
            {
                writer.WriteAttributeString("work-email", this.PersonalInfo.WorkEmail.UserSetData.OriginalValue);
            }

            ////保存其他邮箱
            if (this.PersonalInfo.OtherEmail.HasUserSetData)
            {
                writer.WriteAttributeString("other-email", this.PersonalInfo.OtherEmail.UserSetData.OriginalValue);
            }

            ////保存首选邮箱
            if (this.PersonalInfo.PrimaryEmail.HasUserSetData)
            {
                writer.WriteAttributeString("primary-email", this.PersonalInfo.PrimaryEmail.UserSetData.OriginalValue.ToString());
            }

            ////保存单位名称
            if (this.PersonalInfo.Company.HasUserSetData)
            {
                writer.WriteAttributeString("company", this.PersonalInfo.Company.UserSetData.OriginalValue);
            }

            ////保存单位网页
            if (this.PersonalInfo.CompanyWebsite.HasUserSetData)
            {
                writer.WriteAttributeString("company-website", this.PersonalInfo.CompanyWebsite.UserSetData.OriginalValue);
            }
            writer.WriteAttributeString("mobile-no-userset", this.PersonalInfo.MobileNoUserSet);

            writer.WriteEndElement();
        }

        /// <summary>
        /// 写入本地保存的信息的XML数据
        /// </summary>
        /// <param name="writer"></param>
        internal void WriteLocalSaveInfoXml(XmlTextWriter writer)
        {
            // Writes nothing unless there is a last chat time or a background image path, which
            // keeps contacts without local data out of the output.
            if (this.LastChatTime != null || this.SharedBackgroundImagePath.Length > 0)
            {
                writer.WriteStartElement("contact");
                writer.WriteAttributeString("uri", this.Uri.Raw);
                // user-id is added only when InternalId is non-empty; uri is always written.
                if (!string.IsNullOrEmpty(this.InternalId))
                {
                    writer.WriteAttributeString("user-id", this.InternalId);
                }
                if (this.LastChatTime != null)
                {
                    writer.WriteStartElement("ContactFrequency");
                    // The last chat time uses a fixed yyyy-MM-dd HH:mm:ss format, so it does not
                    // depend on culture.
                    writer.WriteAttributeString("LastChatTime", this.LastChatTime.Value.ToString("yyyy-MM-dd HH:mm:ss"));
                    if (this.ContactFrequency != null)
                    {
                        writer.WriteAttributeString("ContactFrequency", this.ContactFrequency.Value.ToString());
                    }
                    else
                    {
                        // An empty attribute is written for a null frequency, and
                        // ParseFrequencyNode reads that back as null.
                        writer.WriteAttributeString("ContactFrequency", string.Empty);
                    }
                    writer.WriteEndElement();
                }
                if (this.SharedBackgroundImagePath.Length > 0)
                {
                    writer.WriteStartElement("shared");
                    writer.WriteAttributeString("shared-background-image", this.SharedBackgroundImagePath);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        #endregion

        internal virtual void ParseInfoNode(XmlNode node, DownloadPortraitPriority priority, string requestedProperties)
        {
            // A node with a personal child is read from that child, and an extended sibling is
            // also loaded if present. A node without one goes straight to LoadContactSetXmlNode
            // and no extended child is looked for. A null node does nothing.
            if (node != null)
            {
                XmlNode personalNode = node.SelectSingleNode("personal");
                if (personalNode != null)
                {
                    this.PersonalInfo.LoadContactSetXmlNode(personalNode, priority, requestedProperties);
                    XmlNode extendedNode = node.SelectSingleNode("extended");
                    if (extendedNode != null)
                    {
                        this.PersonalInfo.LoadContactSetXmlNode_Extended(extendedNode);
                    }
                }
                else
                {
                    this.PersonalInfo.LoadContactSetXmlNode(node, priority, requestedProperties);
                }
            }
        }

        internal void ParseFrequencyNode(XmlNode FreqNode)
        {
            if (FreqNode != null)
            {
                // Reads the saved time and frequency, then decays the frequency before assigning
                // it. The ContactFrequency setter therefore raises FrequencyChanged only when the
                // decayed value differs from the current one.
                DateTime? lastChatTime = XmlHelper.ReadXmlAttributeDateTime(FreqNode, "LastChatTime");
                this.LastChatTime = lastChatTime;
                string frequencyText = XmlHelper.ReadXmlAttributeString(FreqNode, "ContactFrequency");
                // A missing or empty attribute gives a null frequency.
                double? frequency = string.IsNullOrEmpty(frequencyText) ? null : new double?(Convert.ToDouble(frequencyText));
                this.ContactFrequency = this.CalcContactFrequency(lastChatTime, frequency);
            }
        }

        internal double? CalcContactFrequency(DateTime? lastChatTime, double? contactFrequency)
        {
            // While the owner is continuously online the stored value is returned unchanged, with
            // no decay.
            if (this.Owner.IsContinuousOnline)
            {
                return contactFrequency;
            }
            double? result = null;
            // Both inputs must be present; otherwise the result is null. The value is multiplied
            // by 0.7 to the power of whole elapsed days.
            if (lastChatTime.HasValue && contactFrequency.HasValue)
            {
                TimeSpan span = DateTime.Now - lastChatTime.Value;
                double? frequency = contactFrequency;
                // TimeSpan.Days truncates, so a chat 1 day 23 hours ago counts as 1 day: 5.0
                // becomes 3.5.
                double factor = Math.Pow(FREQUENCY_REDUCE, span.Days);
                result = frequency.HasValue ? new double?(frequency.GetValueOrDefault() * factor) : null;
            }
            return result;
        }

        internal void ParseSharedNode(XmlNode Node)
        {
            if (Node != null)
            {
                this.SharedBackgroundImagePath = XmlHelper.ReadXmlAttributeString(Node, "shared-background-image");
            }
        }

        /// <summary>
        /// Backing field for ValueAddedService, created in the constructor.
        /// </summary>
        private ValueAddedService _vas;

        #region IComparable<Contact> Members
        /// <summary>
        /// 联系人进行比较
        /// </summary>
        public int CompareTo(Contact other)
        {
            int thisState;
            int state;
            int compareResult;

            // A null other compares as smaller, so nulls sort ahead of contacts.
            if (other == null)
            {
                return 1;
            }

            //如果是消息免打扰模式，在列表里面需要放低处理优先级
            if (this.RelationStatus == 1 && this.Presence.MainPresence == MainPresence.NotDisturb)
            {
                if (this.IsVip)
                {
                    thisState = 7;
                }
                else
                {
                    thisState = this.Type == ContactType.MobileBuddy ? 9 : 8;
                }
            }
            else if (this.RelationStatus == 1)
            {
                if (this.Presence.IsOnline)
                {
                    thisState = this.IsVip ? 1 : 2;
                }
                else
                {
                    thisState = this.IsVip ? 10 : 11;
                }
            }
            else if (this.RelationStatus == 0)
            {
                //等待对方接受
                if (this.Type == ContactType.MobileBuddy)
                {
                    thisState = 16;
                }
                else
                {
                    thisState = this.IsVip ? 14 : 15;
                }
            }
            else if (this.RelationStatus == 2)
            {
                //拒绝对方
                if (this.Type == ContactType.MobileBuddy && this.PersonalInfo.Provision != ContactInfoProvision.Opened)
                {
                    thisState = 19;
                }
                else
                {
                    thisState = this.IsVip ? 17 : 18;
                }
            }
            else
            {
                if (this.Presence.MainPresence == MainPresence.Online)
                {
                    thisState = this.IsVip ? 12 : 13;
                }
                else
                {
                    thisState = this.IsVip ? 23 : 24;
                }
            }
            // Applied after the status ranks, so Closed provision on a non-MobileBuddy always ends
            // at 25, the bottom.
            if (this.PersonalInfo.Provision == ContactInfoProvision.Closed && this.Type != ContactType.MobileBuddy)
            {
                thisState = 25;
            }

            //如果是消息免打扰模式，在列表里面需要放低处理优先级
            if (other.RelationStatus == 1 && other.Presence.MainPresence == MainPresence.NotDisturb)
            {
                if (other.IsVip)
                {
                    state = 7;
                }
                else
                {
                    state = other.Type == ContactType.MobileBuddy ? 9 : 8;
                }
            }
            else if (other.RelationStatus == 1)
            {
                if (other.Presence.IsOnline)
                {
                    state = other.IsVip ? 1 : 2;
                }
                else
                {
                    state = other.IsVip ? 10 : 11;
                }
            }
            else if (other.RelationStatus == 0)
            {
                //等待对方接受
                if (other.Type == ContactType.MobileBuddy)
                {
                    state = 16;
                }
                else
                {
                    state = other.IsVip ? 14 : 15;
                }
            }
            else if (other.RelationStatus == 2)
            {
                //拒绝对方
                if (other.Type == ContactType.MobileBuddy && other.PersonalInfo.Provision != ContactInfoProvision.Opened)
                {
                    state = 19;
                }
                else
                {
                    state = other.IsVip ? 17 : 18;
                }
            }
            else
            {
                if (other.Presence.MainPresence == MainPresence.Online)
                {
                    state = other.IsVip ? 12 : 13;
                }
                else
                {
                    state = other.IsVip ? 23 : 24;
                }
            }

            if (other.PersonalInfo.Provision == ContactInfoProvision.Closed && other.Type != ContactType.MobileBuddy)
            {
                state = 25;
            }

            if (thisState == state)
            {
                // Example: a VIP online agreed contact (1) against a non-VIP online agreed one (2)
                // returns -1 before names are compared. Equal ranks compare by DisplayName, then
                // this URI against the other's raw URI.
                compareResult = string.Compare(this.DisplayName, other.DisplayName);
                return compareResult == 0 ? this.Uri.CompareTo(other.Uri.Raw) : compareResult;
            }
            // Ranks lie between 1 and 25, so the difference is small and its sign gives the order.
            return thisState - state;
        }

        public int CompareStateTo(Contact other)
        {
            // When both are online, ranks by client type and state. VIPs take 1 to 9 and others 10
            // to 18, so every online VIP sorts first; within each group PC comes before other
            // clients, which come before Mobile. Within each client type the order is available,
            // busy, then away. If either contact is offline it falls back to CompareTo.
            if (this.Presence.IsOnline && other.Presence.IsOnline)
            {
                int thisState = 0;
                int state = 0;
                int compareResult;

                if (this.Presence.ClientTypeType == ClientType.PC)
                {
                    if (this.Presence.IsBusy)
                    {
                        thisState = this.IsVip ? 2 : 11;
                    }
                    else if (this.Presence.IsAway)
                    {
                        thisState = this.IsVip ? 3 : 12;
                    }
                    else
                    {
                        thisState = this.IsVip ? 1 : 10;
                    }
                }
                else if (this.Presence.ClientTypeType == ClientType.Mobile)
                {
                    if (this.Presence.IsBusy)
                    {
                        thisState = this.IsVip ? 8 : 17;
                    }
                    else if (this.Presence.IsAway)
                    {
                        thisState = this.IsVip ? 9 : 18;
                    }
                    else
                    {
                        thisState = this.IsVip ? 7 : 16;
                    }
                }
                else
                {
                    if (this.Presence.IsBusy)
                    {
                        thisState = this.IsVip ? 5 : 14;
                    }
                    else if (this.Presence.IsAway)
                    {
                        thisState = this.IsVip ? 6 : 15;
                    }
                    else
                    {
                        thisState = this.IsVip ? 4 : 13;
                    }
                }

                // The same mapping is applied to other.
                if (other.Presence.ClientTypeType == ClientType.PC)
                {
                    if (other.Presence.IsBusy)
                    {
                        state = other.IsVip ? 2 : 11;
                    }
                    else if (other.Presence.IsAway)
                    {
                        state = other.IsVip ? 3 : 12;
                    }
                    else
                    {
                        state = other.IsVip ? 1 : 10;
                    }
                }
                else if (other.Presence.ClientTypeType == ClientType.Mobile)
                {
                    if (other.Presence.IsBusy)
                    {
                        state = other.IsVip ? 8 : 17;
                    }
                    else if (other.Presence.IsAway)
                    {
                        state = other.IsVip ? 9 : 18;
                    }
                    else
                    {
                        state = other.IsVip ? 7 : 16;
                    }
                }
                else
                {
                    if (other.Presence.IsBusy)
                    {
                        state = other.IsVip ? 5 : 14;
                    }
                    else if (other.Presence.IsAway)
                    {
                        state = other.IsVip ? 6 : 15;
                    }
                    else
                    {
                        state = other.IsVip ? 4 : 13;
                    }
                }
                // Example: a non-VIP PC contact that is away (12) against a VIP mobile contact
                // that is busy (8) returns 4, putting the VIP first. Ties compare by DisplayName,
                // then URI.
                if (thisState == state)
                {
                    compareResult = string.Compare(this.DisplayName, other.DisplayName);
                    return compareResult == 0 ? this.Uri.CompareTo(other.Uri.Raw) : compareResult;
                }
                return thisState - state;
            }
            else
            {
                return this.CompareTo(other);
            }
        }

        /// <summary>
        /// 比较联系人频繁度
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareFrequencyTo(Contact other)
        {
            // Orders the most recently and most frequently contacted first. A null other returns
            // 1.
            if (other == null)
            {
                return 1;
            }

            // Two ChatFriend contacts compare by DisplayName alone; a mixed pair goes through the
            // full comparison.
            if (this.Type == ContactType.ChatFriend && other.Type == ContactType.ChatFriend)
            {
                return this.DisplayName.CompareTo(other.DisplayName);
            }

            int compareTime;
            if (this.LastChatTime != null && other.LastChatTime != null)
            {
                // With both times known, the later time wins only if either chat was today;
                // otherwise the times count as a tie and frequency decides. For example, this at
                // 10:00 today against other yesterday gives -1, so this sorts first.
                if ((this.LastChatTime.Value.Date.Equals(DateTime.Today) || other.LastChatTime.Value.Date.Equals(DateTime.Today)) 
                    && (compareTime = other.LastChatTime.Value.CompareTo(this.LastChatTime.Value)) != 0)
                {
                    return compareTime;
                }
            }
            else if (this.LastChatTime == null && other.LastChatTime != null)
            {
                // A contact with a last chat time sorts before one without.
                return 1;
            }
            else if (this.LastChatTime != null && other.LastChatTime == null)
            {
                return -1;
            }

            int compareFrequency;
            if (this.ContactFrequency != null && other.ContactFrequency != null)
            {
                // Higher frequency sorts first because other is compared against this; 4.9 against
                // 3.5 gives -1. A contact with a frequency sorts before one without.
                if ((compareFrequency = other.ContactFrequency.Value.CompareTo(this.ContactFrequency.Value)) != 0)
                {
                    return compareFrequency;
                }
            }
            else if (this.ContactFrequency == null && other.ContactFrequency != null)
            {
                return 1;
            }
            else if (this.ContactFrequency != null && other.ContactFrequency == null)
            {
                return -1;
            }

            // Next comes relation status: agreed sorts before any other status, waiting after
            // agreed but before rejected, and rejected after anything that is not rejected. Pairs
            // not covered here, such as two agreed contacts, go on to type and name.
            if (this.RelationStatus == 1 && other.RelationStatus != 1)
            {
                return -1;
            }
            else if (this.RelationStatus == 0 && other.RelationStatus == 1)
            {
                return 1;
            }
            else if (this.RelationStatus == 0 && other.RelationStatus == 2)
            {
                return -1;
            }
            else if (this.RelationStatus == 2 && other.RelationStatus != 2)
            {
                return 1;
            }

            // Same type compares by DisplayName; different types compare by the ContactType enum
            // order.
            if (this.Type.Equals(other.Type))
            {
                return string.Compare(this.DisplayName, other.DisplayName);
            }
            else
            {
                return this.Type.CompareTo(other.Type);
            }
        }
        #endregion
    }
}
