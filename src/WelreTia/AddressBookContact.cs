/*
 * Models a phone-book entry that may be bound to an IM contact, and derives its display text,
 * icons, search matching, sort order and send permissions from that bound contact when one is set.
 * Otherwise these come from the entry's own three mobile slots and the owner's account state. The
 * field properties such as Name, Mobile1..Mobile3 and Email read and write the PersonalInfo
 * inherited from the base contact, so the entry keeps no second copy of them. Assigning Contact
 * also sets IsChangedBindRelation, while OriginalContact is a separate field left for callers to
 * maintain. The permission properties combine checks on the mobile numbers (through MobileNo,
 * MobileNoList and IsSelmelinMobileNo) with the owner's lite-user and paused carrier status.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

using Zenmevio.Utils;
using Zenmevio.Common;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Client;

namespace WelreTia
{
    /// <summary>
    /// Phone-book entry, optionally bound to an IM contact; most actions and icons defer to that
    /// bound contact when it is set.
    /// </summary>
    public class AddressBookContact:Contact,IComparable
    {
        /// <summary>
        /// 直发短信的电话串.
        /// </summary>
        public string DirectSmsNo = null;
        /// <summary>
        /// 绑定的联系人
        /// </summary>
        Contact _Contact = null;
        /// <summary>
        /// 指定Owner
        /// </summary>
        /// <param name="Owner">联系人所有人</param>
        /// <param name="Id">ID</param>
        public AddressBookContact(User Owner, string id)
            : base(Owner, null, false)
        {
            // The id goes into the local _id field through the property; nothing else here touches
            // PersonalInfo, so all contact fields start as the base constructor leaves them.
            this.Id = id;
        }
        /// <summary>
        /// ID
        /// </summary>
        string _id = null;
        /// <summary>
        /// Plain read/write property over _id; it is not linked to Uri, which SetDirectSMS changes
        /// on its own.
        /// </summary>
        public string Id
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }
        /// <summary>
        /// 手机号码
        /// </summary>
        public string MobileNo
        {
            // Returns the first of Mobile1..Mobile3 that passes IsSelmelinMobileNo, so a valid
            // number in slot 2 wins over an invalid one in slot 1; null when none qualifies.
            get
            {
                // Example: Mobile1 empty, Mobile2 failing IsSelmelinMobileNo, Mobile3 passing; the
                // first two tests fail and Mobile3 is returned.
                if (!string.IsNullOrEmpty(Mobile1) && ZenmevioHelper.IsSelmelinMobileNo(Mobile1))
                {
                    return Mobile1;
                }
                if (!string.IsNullOrEmpty(Mobile2) && ZenmevioHelper.IsSelmelinMobileNo(Mobile2))
                {
                    return Mobile2;
                }
                if (!string.IsNullOrEmpty(Mobile3) && ZenmevioHelper.IsSelmelinMobileNo(Mobile3))
                {
                    return Mobile3;
                }
                return null;
            }
        }

        public void SetDirectSMS(string mobileNo)
        {
            // Only a number already stored on this entry is accepted; any other value leaves Uri
            // unchanged.
            if (mobileNo == Mobile1 || mobileNo == Mobile2 || mobileNo == Mobile3)
            {
                // The tel URI is built from the argument passed in; the stored slot value itself
                // is not modified.
                this.Uri = IicUri.CreateTelUri(mobileNo);
            }
        }

        /// <summary>
        /// 名字
        /// </summary>
        public ContactInfoItem<string> Name
        {
            get
            {
                // Name lives in PersonalInfo, so DisplayName and the unbound branch of CompareTo
                // read the same value that the setter writes.
                return PersonalInfo.Name;
            }
            internal set
            {
                PersonalInfo.Name = value;
            }
        }
        /// <summary>
        /// 绑定的联系人
        /// </summary>
        public Contact Contact
        {
            get
            {
                return _Contact;
            }
            set
            {
                // OriginalContact is not touched by this setter, so it keeps whatever value
                // callers gave it, independent of this assignment.
                _Contact = value;
                // Any assignment, including the same contact or null, marks the binding as
                // changed.
                IsChangedBindRelation = true;
            }
        }
        /// <summary>
        /// 绑定关系是否已改变
        /// </summary>
        public bool IsChangedBindRelation = false;
        /// <summary>
        /// 绑定的原始联系人
        /// </summary>
        public Contact OriginalContact = null;
        /// <summary>
        /// 手机1
        /// </summary>
        public ContactInfoItem<string> Mobile1
        {
            get
            {
                // The three slots are read in the order 1, 2, 3 by MobileNo, DisplayNo,
                // MatchSearch and MobileNoList. Their setters are internal, so outside code can
                // only read them.
                return PersonalInfo.Mobile1;
            }
            internal set
            {
                PersonalInfo.Mobile1 = value;
            }
        }
        /// <summary>
        /// 手机2
        /// </summary>
        public ContactInfoItem<string> Mobile2
        {
            get
            {
                return PersonalInfo.Mobile2;
            }
            internal set
            {
                PersonalInfo.Mobile2 = value;
            }
        }
        /// <summary>
        /// 手机3
        /// </summary>
        public ContactInfoItem<string> Mobile3
        {
            get
            {
                return PersonalInfo.Mobile3;
            }
            internal set
            {
                PersonalInfo.Mobile3 = value;
            }
        }
        /// <summary>
        /// 职位
        /// </summary>
        public ContactInfoItem<string> JobTitle
        {
            get
            {
                return PersonalInfo.JobTitle;
            }
            internal set
            {
                PersonalInfo.JobTitle = value;
            }
        }
        /// <summary>
        /// 公司
        /// </summary>
        public ContactInfoItem<string> Company
        {
            get
            {
                return PersonalInfo.Company;
            }
            internal set
            {
                PersonalInfo.Company = value;
            }
        }

        /// <summary>
        /// 公司地址
        /// </summary>
        public ContactInfoItem<string> CompanyAddress
        {
            get
            {
                return PersonalInfo.CompanyAddress;
            }
            internal set
            {
                PersonalInfo.CompanyAddress = value;
            }
        }
        /// <summary>
        /// 家庭住址
        /// </summary>
        public ContactInfoItem<string> HomeAddress
        {
            get
            {
                return PersonalInfo.HomeAddress;
            }
            internal set
            {
                PersonalInfo.HomeAddress = value;
            }
        }
        /// <summary>
        /// 家庭电话
        /// </summary>
        public ContactInfoItem<string> HomePhone
        {
            get
            {
                return PersonalInfo.HomePhone;
            }
            internal set
            {
                PersonalInfo.HomePhone = value;
            }
        }
        /// <summary>
        /// 公司电话
        /// </summary>
        public ContactInfoItem<string> WorkPhone
        {
            get
            {
                return PersonalInfo.WorkPhone;
            }
            internal set
            {
                PersonalInfo.WorkPhone = value;
            }
        }
        /// <summary>
        /// 电子邮件
        /// </summary>
        public ContactInfoItem<string> Email
        {
            get
            {
                // Backed by PersonalEmail; EmailToSend filters this value before EnableSendEmail
                // relies on it.
                return PersonalInfo.PersonalEmail;
            }
            internal set
            {
                PersonalInfo.PersonalEmail = value;
            }
        }
        public System.Drawing.Image PortraitSmaller
        {
            get
            {
                // A bound contact's portrait takes precedence over the entry's own.
                if (Contact != null)
                {
                    return Contact.PersonalInfo.PortraitSmaller;
                }
                else
                {
                    return PersonalInfo.PortraitSmaller;
                }
            }
        }
        public System.Drawing.Image PortraitSmall
        {
            get
            {
                // An unbound entry gets a stock icon chosen by IsMobileAddressBook. A bound entry
                // returns the contact's PresenceIcon rather than a portrait.
                if (Contact == null)
                {
                    if (IsMobileAddressBook)
                    {
                        return ZenmevioPortrait.GetAddressMobileDefaultIcon1();
                    }
                    else
                    {
                        return ZenmevioPortrait.GetAddressBookDefaultIcon1();
                    }
                }
                else
                {
                    return Contact.PresenceIcon;
                }
            }
        }
        public System.Drawing.Image PortraitSmallMedium
        {
            get
            {
                // Same pattern as PortraitSmall, but with the second-size stock icons; a bound
                // entry yields the contact's PortraitSmallMedium instead of its presence icon.
                if (Contact == null)
                {
                    if (IsMobileAddressBook)
                    {
                        return ZenmevioPortrait.GetAddressMobileDefaultIcon2();
                    }
                    else
                    {
                        return ZenmevioPortrait.GetAddressBookDefaultIcon2();
                    }
                }
                else
                {
                    return Contact.PersonalInfo.PortraitSmallMedium;
                }
            }
        }

        public override Image PresenceIcon
        {
            get
            {
                // Unlike PortraitSmall, this ignores any bound contact and always returns one of
                // the two stock icons selected by IsMobileAddressBook.
                if (IsMobileAddressBook)
                {
                    return ZenmevioPortrait.GetAddressMobileDefaultIcon1();
                }
                else
                {
                    return ZenmevioPortrait.GetAddressBookDefaultIcon1();
                }
            }
        }

        public override string DisplayName
        {
            get
            {
                // Falls back to the first valid mobile number, so the result can be null when
                // there is no name and no valid number.
                if (!string.IsNullOrEmpty(Name))
                {
                    // Name is used as a string here; within one sort group, CompareTo orders bound
                    // entries by this DisplayName value.
                    return Name;
                }
                else
                {
                    return MobileNo ;
                }
            }
            // Assignments are ignored; the value is always derived from Name or MobileNo.
            internal set
            {

            }
        }


        public string DisplayNo
        {
            get
            {
                // Unlike MobileNo, this takes the first non-empty slot without validating it, and
                // returns an empty string rather than null.
                if (!string.IsNullOrEmpty(Mobile1))
                {
                    return Mobile1;
                }
                else if (!string.IsNullOrEmpty(Mobile2))
                {
                    return Mobile2;
                }
                else if (!string.IsNullOrEmpty(Mobile3))
                {
                    return Mobile3;
                }
                else
                {
                    return string.Empty;
                }
            }
            // The setter body is empty, so any assignment to DisplayNo has no effect.
            internal set
            {

            }
        }
        /// <summary>
        /// Intentionally writes nothing for phone-book entries.
        /// </summary>
        internal override void WriteContactSetInfoXml(XmlTextWriter writer)
        {
        }

        /// <summary>
        /// The type is fixed for every instance, regardless of binding or IsMobileAddressBook.
        /// </summary>
        public override ContactType Type
        {
            get { return 
                ContactType.Header_NotContact_TigoCardAddressBookContact;  }
        }
        /// <summary>
        /// Checks, in order, the bound contact, the base data and the three mobile slots, returning
        /// true at the first hit. A bound contact that does not match still lets the entry match on
        /// its own data.
        /// </summary>
        public override bool MatchSearch(string keyWord)
        {
            if (this.Contact != null)
            {
                if (this.Contact.MatchSearch(keyWord))
                {
                    return true;
                }
            }

            if (base.MatchSearch(keyWord))
            {
                return true;
            }

            // The keyword is not lowered here, so an upper-case keyword only matches if the caller
            // lowered it first.
            if (Mobile1.Value.ToLower().Contains(keyWord))
            {
                return true;
            }

            if (Mobile2.Value.ToLower().Contains(keyWord))
            {
                return true;
            }

            if (Mobile3.Value.ToLower().Contains(keyWord))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Set by callers; it selects the stock icons in the portrait properties and the value
        /// GetContactType returns.
        /// </summary>
        bool _isMobileAddressBook = false;
        public bool IsMobileAddressBook
        {
            get
            {
                return _isMobileAddressBook;
            }
            set
            {
                this._isMobileAddressBook = value;
            }
        }

        /// <summary>
        /// "1" for an ordinary phone-book entry, "2" for a mobile phone-book entry.
        /// </summary>
        public string GetContactType()
        {
            if (!this.IsMobileAddressBook)
            {
                return "1";
            }
            else
            {
                return "2";
            }
 
        }

        /// <summary>
        /// The entry itself never counts as VIP; CompareTo reads IsVip on the bound contact
        /// instead.
        /// </summary>
        public override bool IsVip
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Always false for phone-book entries, whether bound or not.
        /// </summary>
        public override bool CanSaveAndUseMyPortrait
        {
            get
            {
                return false;
            }
        }
        
        /// <summary>
        /// 在树型分显示用的比较。
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>
        /// 小于零这前面。
        /// 等于零前后没区别。
        /// 大于零后面。
        /// </returns>
        public int CompareTo(object obj)
        {

            if (obj == null)
            {
                // Null and non-AddressBookContact objects always sort after this entry.
                return -1;
            }

            // The cast uses as, so an object of another type yields null and takes the same -1
            // path as a null argument.
            AddressBookContact otherObj = obj as AddressBookContact;

            if (otherObj == null)
            {
                return -1;
            }

            // Four cases by binding: both bound gives the group ranking; only this one bound gives
            // -1; only the other bound gives 1; neither bound gives a name comparison.
            if (this.Contact != null)
            {
                if (otherObj.Contact != null)
                {
                    // Int32.MaxValue marks "not yet grouped"; every branch below overwrites it, so
                    // it never reaches the subtraction.
                    int myGroup = Int32.MaxValue;
                    int otherGroup = Int32.MaxValue;
                    // Group 19 is overwritten by the relation-status branches below, so it only
                    // survives if none of them assigns.
                    if (this.Contact.PersonalInfo.Provision == ContactInfoProvision.PersionalInfo && this.Contact.Type != ContactType.Friend_Single_VMS)
                    {
                        // 去掉名片版之后，不属于 2 和 3 类，归类到 19
                        myGroup = 19;
                    }
                    // Mutual-friend groups: offline is 5 for VIP, otherwise 8 (or 9 for
                    // Friend_Single_VMS); online on PC is 1/2, on Handset 4/7, on another client
                    // 3/6; any other presence is 10/11. In each pair the VIP takes the lower
                    // number.
                    if (this.Contact.RelationStatus == (int)ContactRelationStatus.MutualFriend)
                    {
                        if (this.Contact.Presence.MainPresence == MainPresence.Offline)
                        {
                            if (this.Contact.IsVip)
                            {
                                myGroup = 5;
                            }
                            else
                            {
                                myGroup = (this.Contact.Type == ContactType.Friend_Single_VMS ? 9 : 8);
                            }
                        }
                        else if (this.Contact.Presence.IsOnline)
                        {
                            if (this.Contact.Presence.ClientTypeType == ClientType.PC)
                            {
                                myGroup = (this.Contact.IsVip ? 1 : 2);
                            }
                            else if (this.Contact.Presence.ClientTypeType == ClientType.Handset)
                            {
                                myGroup = (this.Contact.IsVip ? 4 : 7);
                            }
                            else
                            {
                                myGroup = (this.Contact.IsVip ? 3 : 6);
                            }
                        }
                        else
                        {
                            myGroup = (this.Contact.IsVip ? 10 : 11);
                        }
                    }
                    else if (this.Contact.RelationStatus == (int)ContactRelationStatus.RequestingYou)
                    {
                        // Pending requests rank after friends: a request to you gets 12-14, your
                        // own request 15-17 (the last of each range for Friend_Single_VMS), and
                        // any other relation 18.
                        if (this.Contact.Type == ContactType.Friend_Single_VMS)
                        {
                            myGroup = 14;
                        }
                        else
                        {
                            myGroup = this.Contact.IsVip ? 12 : 13;
                        }
                    }
                    else if (this.Contact.RelationStatus == (int)ContactRelationStatus.IRequesting)
                    {
                        if (this.Contact.Type == ContactType.Friend_Single_VMS)
                        {
                            myGroup = 17;
                        }
                        else
                        {
                            myGroup = this.Contact.IsVip ? 15 : 16;
                        }
                    }
                    else
                    {
                        myGroup = 18;
                    }

                    // This tests this.Contact, not otherObj.Contact, and is later overwritten by
                    // the relation-status branches anyway.
                    if (this.Contact.PersonalInfo.Provision == ContactInfoProvision.PersionalInfo)
                    {
                        otherGroup = 19;
                    }

                    // The same classification is applied to the other entry's contact, so both
                    // numbers come from one scale and can be subtracted.
                    if (otherObj.Contact.RelationStatus == (int)ContactRelationStatus.MutualFriend)
                    {
                        if (otherObj.Contact.Presence.MainPresence == MainPresence.Offline)
                        {
                            if (otherObj.Contact.IsVip)
                            {
                                otherGroup = 5;
                            }
                            else
                            {
                                otherGroup = (otherObj.Contact.Type == ContactType.Friend_Single_VMS ? 9 : 8);
                            }
                        }
                        else if (otherObj.Contact.Presence.IsOnline)
                        {
                            if (otherObj.Contact.Presence.ClientTypeType == ClientType.PC)
                            {
                                otherGroup = (otherObj.Contact.IsVip ? 1 : 2);
                            }
                            else if (otherObj.Contact.Presence.ClientTypeType == ClientType.Handset)
                            {
                                otherGroup = (otherObj.Contact.IsVip ? 4 : 7);
                            }
                            else
                            {
                                otherGroup = (otherObj.Contact.IsVip ? 3 : 6);
                            }
                        }
                        else
                        {
                            otherGroup = (otherObj.Contact.IsVip ? 10 : 11);
                        }
                    }
                    else if (otherObj.Contact.RelationStatus == (int)ContactRelationStatus.RequestingYou)
                    {
                        if (otherObj.Contact.Type == ContactType.Friend_Single_VMS)
                        {
                            otherGroup = 14;
                        }
                        else
                        {
                            otherGroup = otherObj.Contact.IsVip ? 12 : 13;
                        }
                    }
                    else if (otherObj.Contact.RelationStatus == (int)ContactRelationStatus.IRequesting)
                    {
                        if (otherObj.Contact.Type == ContactType.Friend_Single_VMS)
                        {
                            otherGroup = 17;
                        }
                        else
                        {
                            otherGroup = otherObj.Contact.IsVip ? 15 : 16;
                        }
                    }
                    else
                    {
                        otherGroup = 18;
                    }

                    // Two strangers are regrouped by presence and VIP so they interleave with
                    // online or offline friends instead of staying in group 18.
                    if (myGroup == 18 && otherGroup == 18)
                    {
                        // 陌生人，vip分
                        if (this.Contact.Presence.MainPresence == MainPresence.Online)
                        {
                            // Example: both contacts are strangers, this one online and VIP, the
                            // other offline and not VIP; myGroup becomes 1 and otherGroup 11, so 1
                            // - 11 = -10 and this entry sorts first.
                            myGroup = this.Contact.IsVip ? 1 : 2;
                        }
                        else
                        {
                            myGroup = this.Contact.IsVip ? 10 : 11;
                        }

                        if (otherObj.Contact.Presence.MainPresence == MainPresence.Online)
                        {
                            otherGroup = otherObj.Contact.IsVip ? 1 : 2;
                        }
                        else
                        {
                            otherGroup = otherObj.Contact.IsVip ? 10 : 11;
                        }
                    }

                    // 去掉名片版分组，不在此处
                    // 统一 FAvPC 跟 VFAV
                    if (myGroup == 1 || myGroup == 3 || myGroup == 4)
                    {
                        // After merging, online PC, handset and other-client friends share group 1
                        // (VIP) or 2 (non-VIP). So a VIP handset friend (4) and a VIP PC friend
                        // (1) end up ordered by name only.
                        myGroup = 1;
                    }
                    // 统一 FAvPC 跟 VFAV
                    if (myGroup == 2 || myGroup == 6 || myGroup == 7)
                    {
                        myGroup = 2;
                    }

                    // 统一 FAvPC 跟 VFAV
                    if (otherGroup == 1 || otherGroup == 3 || otherGroup == 4)
                    {
                        otherGroup = 1;
                    }
                    // 统一 FAvPC 跟 VFAV
                    if (otherGroup == 2 || otherGroup == 6 || otherGroup == 7)
                    {
                        otherGroup = 2;
                    }

                    if (myGroup == otherGroup)
                    {

#pragma warning disable
                        // Within a group, order is by culture-sensitive string.Compare of
                        // DisplayName, which can be null for an entry with no name and no valid
                        // number; string.Compare places null first.
                        int compareResult = string.Compare(this.DisplayName, otherObj.DisplayName);
#pragma warning restore

                        if (compareResult == 0)
                        {
                           
#pragma warning disable
                            // A tie on name falls back to the contact Uri, compared against the
                            // other contact's Raw form, so entries with equal names are still
                            // separated by their URIs.
                            return this.Contact.Uri.CompareTo(otherObj.Contact.Uri.Raw);
#pragma warning restore

                        }
                        else
                        {
                            return compareResult;
                        }
                    }
                    else
                    {
                        // Group numbers are in the range 1..19, so this subtraction cannot
                        // overflow; a negative result means this entry sorts first.
                        return myGroup - otherGroup;
                    }
                }
                else
                {
                    // A bound entry always sorts before an unbound one.
                    return -1;
                }
            }
            else
            {
                if (otherObj.Contact != null)
                {
                    // An unbound entry sorts after any bound one, mirroring the -1 returned when
                    // only this entry is bound.
                    return 1;
                }
                else
                {
                    // With neither entry bound, only names are compared, with no Uri tiebreak as
                    // for bound entries.
                    return string.Compare(this.Name, otherObj.Name);
                }
            }

        }

        public override bool EnableIM
        {
            get
            {
                // Only a bound contact can be reached over IM, and its own EnableIM decides.
                return (this.Contact == null ? false : this.Contact.EnableIM);
            }
        }

        /// <summary>
        /// 允许SMS.
        /// </summary>
        public override bool EnableSMS
        {
            get
            {
                // When the bound contact is reachable over IM, its own rule decides; offline-SMS
                // or blacklisted contacts use the phone-number checks below.
                if (this.Contact != null)
                {
                    //处于离线状态时，取绑定的手机按钮控制的策略
                    if (this.Contact.Presence.IsSmsOffline || this.Owner.BlackList.Contains(Contact.Uri))
                    {
                        //已经绑定到联系人上，则判断手机号码是否是中国移动用户
                        if (this.MobileNoList.Count == 0)
                        {
                            if (string.IsNullOrEmpty(Contact.PersonalInfo.MobileNo))
                            {
                                return false;

                            }
                            if (!ZenmevioHelper.IsSelmelinMobileNo(Contact.PersonalInfo.MobileNo))
                            {
                                return false;
                            }
                            if (Contact.IsLiteUser)
                            {
                                return false;
                            }
                            //当前登录用户 不是中国移动用户，则不允许在离线状态下 发送短信
                            if (this.CurrentUserIsLiteUser)
                            {
                                return false;
                            }
                            //当前登录用户还在自动暂停模式中
                            if (this.CurrentUserStatusIsPaused)
                            {
                                return false;
                            }
                        }

                    }
                    else
                    {
                        // When the contact is reachable, its own EnableSMS result is returned as
                        // is, without the owner checks used in the offline branch.
                        return this.Contact.EnableSMS;
                    }


                }
                else
                {
                    //未绑定到联系人上，则判断手机号码是否是中国移动用户
                    if (this.MobileNoList.Count == 0)
                    {
                        // Unbound: no numbers means no SMS. Exactly one number must pass
                        // IsSelmelinMobileNo, and the owner must be neither lite nor paused.
                        return false;
                    }
                    else if (this.MobileNoList.Count == 1)
                    {
                        if (this.CurrentUserIsLiteUser
                            || this.CurrentUserStatusIsPaused || !ZenmevioHelper.IsSelmelinMobileNo(this.MobileNoList[0]))
                        {
                            return false;
                        }
                    }

                }
                // Reached when no check above refused. For example, an unbound entry with two
                // numbers skips the single-number test and returns true, as does a blacklisted
                // bound contact whose MobileNoList is not empty.
                return true;
            }
        }

        public override bool EnableMMS
        {
            get
            {
                // Needs a bound contact that allows MMS and an owner who is neither lite nor
                // paused; an unbound entry never allows MMS.
                return (this.Contact == null ? false : (this.Contact.EnableMMS && !CurrentUserIsLiteUser && !CurrentUserStatusIsPaused));
            }
        }

        /// <summary>
        /// 允许直发短信
        /// </summary>
        public bool EnableSendDirectSMS
        {
            // Also requires the owner's E_DirectSms capability, the same flag MobileNoList checks
            // before offering slot numbers.
            get
            {
                // Uses MobileNo, so only a valid carrier number enables direct SMS.
                return (!string.IsNullOrEmpty(this.MobileNo) && this.Owner.Capability.E_DirectSms);
            }
        }
        public string NoTOSendDirectSMS
        {
            get
            {
                // Always empty, whatever numbers the entry holds.
                return string.Empty;
            }
        }
        /// <summary>
        /// 允许发送邮件
        /// </summary>
        public bool EnableSendEmail
        {
            get
            {
                // True exactly when EmailToSend produced a non-empty address, so the ASCII and
                // format checks apply here too.
                return (!string.IsNullOrEmpty(this.EmailToSend));
            }
        }
        /// <summary>
        /// 允许删除
        /// </summary>
        public bool EnableDelete
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// 允许修改
        /// </summary>
        public bool EnableEdit
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// 允许打开联系人的公开身份
        /// 添加了非手机用户的判断
        /// </summary>
        public bool EnableOpenIdentity
        {
            get
            {
                if (this.Contact == null)
                {
                    return false;
                }

                if (CurrentUserIsLiteUser)
                {
                    return false;
                }

                // Only Normal_Single contacts qualify; other bound contact types are refused even
                // for a full user.
                if (this.Contact.Type != ContactType.Normal_Single)
                {
                    return false;
                }
                return true;
            }
        }
        /// <summary>
        /// 允许加好友
        /// </summary>
        public bool EnableAddbuddy
        {
            get
            {
                // Offered only for unbound entries. MobileNo already returns only numbers that
                // pass IsSelmelinMobileNo, so the later checks act on that filtered value.
                if (this.Contact != null)
                {
                    return false;
                }
                if (string.IsNullOrEmpty(this.MobileNo))
                {
                    return false;
                }

                if (!ZenmevioHelper.IsSelmelinMobileNo(this.MobileNo))
                {
                    return false;
                }

                return true;
            }
        }

        public bool EnableSendSMS(string MobileNo)
        {
            // Checks only that a number was given and that the owner is not lite. The number
            // itself is not validated, and paused status is not consulted.
            if (string.IsNullOrEmpty(MobileNo))
            {
                return false;
            }
            //当前登录用户 不是中国移动用户，则不允许在离线状态下 发送短信
            if (this.CurrentUserIsLiteUser)
            {
                return false;
            }
            return true;
        }

        public bool EnableSendSMS(Contact contact)
        {
            // Refuses, in order: null, personal-info-only contacts other than Friend_Single_VMS, a
            // paused contact or owner, and a lite contact. Remaining mutual friends are then
            // accepted by type.
            if (contact == null)
            {
                return false;
            }

            if (contact.PersonalInfo.Provision == ContactInfoProvision.PersionalInfo && contact.Type != ContactType.Friend_Single_VMS)
            {
                return false;
            }

            if (contact.CarrierStatus == CarrierStatus.Paused)
            {
                return false;
            }

            if (contact.Owner.CarrierStatus == CarrierStatus.Paused)
            {
                return false;
            }
            if (contact.IsLiteUser)
            {
                return false;
            }

            // A MobileBuddy that is a mutual friend is accepted here, before the type exclusions
            // below are checked.
            if (contact is MobileBuddy && contact.RelationStatus == (int)ContactRelationStatus.MutualFriend)
            {
                return true;
            }
            // Mutual friends that are neither chat friends nor strangers may receive SMS; every
            // other case is refused.
            if (!(contact is ChatFriend) && !(contact is Stranger) && contact.RelationStatus == (int)ContactRelationStatus.MutualFriend)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 允许打开联系人
        /// </summary>
        public bool IsOpenIdentity
        {
            get
            {
                // Uses the bound contact's IsOpenIdentity, further gated on the owner not being
                // lite; an unbound entry gives false.
                return (this.Contact == null ? false : (this.Contact.IsOpenIdentity && !CurrentUserIsLiteUser));
            }
        }

        public string EmailToSend
        {
            get
            {
                // Only a non-empty ASCII address that passes IsEmail is returned; otherwise an
                // empty string, never null.
                if (!string.IsNullOrEmpty(this.Email.Value)
                    && StringHelper.IsAscii(this.Email.Value) && StringHelper.IsEmail(this.Email.Value))
                {
                    return this.Email.Value;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        //多次调用此属性，得到的有效的手机号码集合，不唯一
        public List<string> MobileNoList
        {
            get
            {
                // A new list is built on every read, so callers cannot edit the entry through it.
                List<string> list = new List<string>();
                // The bound contact's number is added first, so it heads the list whenever it is
                // set.
                if (Contact != null)
                {
                    if (!string.IsNullOrEmpty(Contact.PersonalInfo.MobileNo))
                    {
                        if (!list.Contains(Contact.PersonalInfo.MobileNo))
                        {
                            list.Add(Contact.PersonalInfo.MobileNo);
                        }
                    }

                }

                // Without direct SMS capability only the bound contact's number is offered.
                if (!this.Owner.Capability.E_DirectSms)
                {
                    return list;
                }

                // Each slot is compared with what is already in the list, so a slot equal to the
                // bound contact's number or to an earlier slot is not added twice. Example:
                // contact number A, Mobile1 A and Mobile2 B give [A, B].
                if (!string.IsNullOrEmpty(Mobile1.Value) && !list.Contains(Mobile1))
                {
                    list.Add(Mobile1.Value);
                }
                if (!string.IsNullOrEmpty(Mobile2.Value) && !list.Contains(Mobile2))
                {
                    list.Add(Mobile2.Value);
                }
                if (!string.IsNullOrEmpty(Mobile3.Value) && !list.Contains(Mobile3))
                {
                    list.Add(Mobile3.Value);
                }
                return list;
            }
        }

        /// <summary>
        /// Both helpers read the owner's state on every access, so the permission properties
        /// reflect the current lite and paused status without caching.
        /// </summary>
        private bool CurrentUserIsLiteUser
        {
            get
            {
                return (this.Owner.IsLiteUser);
            }
        }

        private bool CurrentUserStatusIsPaused
        {
            get
            {
                return this.Owner.CarrierStatus == CarrierStatus.Paused;
            }
        }

        
    }
}
