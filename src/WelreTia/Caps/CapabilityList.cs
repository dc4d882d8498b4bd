/*
 * Turns three hexadecimal capability masks (basic, contact and extended) into individual boolean
 * flags, and keeps per-carrier copies of a contact mask. Each mask setter parses its text into a
 * 64-bit value and, only when that value changes, calls the matching Init method, which recomputes
 * every flag of that group by testing one enum bit each. Flag properties are read-only cached
 * booleans, so they change only through the mask setters. Setting one mask never touches the other
 * groups' flags. SetCarrierCaps and GetCarrierCaps store and look up child CapabilityList objects
 * under a normalized carrier key.
 */
using System;
using System.Collections.Generic;

namespace WelreTia.Caps
{
    public class CapabilityList
    {
        /// <summary>
        /// Raw parsed masks. Zero means no capability, which matches the all-false initial flag
        /// values, so a fresh object is consistent before any mask is set.
        /// </summary>
        private Int64 _basicCapsMask = 0;
        private Int64 _contactCapsMask = 0;
        private Int64 _extendedCapsMask = 0;

        #region basic capability
        /// <summary>
        /// Accepts hex text with or without a leading "0x" and returns lowercase hex with no prefix
        /// and no leading zeros, so the text read back can differ from what was written: setting
        /// "0x00A0" stores 160 and reads back "a0", and an unset or zero mask reads back "0".
        /// </summary>
        public string BasicCapsMask
        {
            set
            {
                Int64 newBasicCapsMask;
                // Null or empty text clears the mask to 0, which turns every basic flag off if any
                // were on.
                if (string.IsNullOrEmpty(value))
                {
                    newBasicCapsMask = 0;
                }
                else
                {
                    string sMask;
                    // Only a lowercase "0x" prefix is detected; text without it gets one added, so
                    // "1a" and "0x1a" both become "0x1a" and parse to 26.
                    if (value.StartsWith("0x"))
                    {
                        sMask = value;
                    }
                    else
                    {
                        sMask = "0x" + value;
                    }
                    // Convert.ToInt64 with base 16 throws FormatException on non-hex characters
                    // and OverflowException on more than 16 digits; because the field is assigned
                    // only after parsing, a throw leaves the previous mask and flags as they were.
                    // Sixteen digits with the top bit set parse as a negative number, e.g.
                    // "ffffffffffffffff" gives -1.
                    newBasicCapsMask = Convert.ToInt64(sMask, 16);
                }
                // Flags are recomputed only on a real change, so writing the same mask again, in
                // any spelling that parses to the same number, does no work.
                if (newBasicCapsMask != _basicCapsMask)
                {
                    _basicCapsMask = newBasicCapsMask;
                    InitBasic();
                }
            }
            get
            {
                return Convert.ToString(_basicCapsMask, 16);
            }
        }

        /// <summary>
        /// Each flag is set from whether ANDing the mask with its BasicCaps value gives a result
        /// greater than zero. For example, if a mask of 0x1f were tested against an enum value of
        /// 0x10, the AND is 0x10 and that flag turns on; with a mask of 0x0f the AND is 0 and it
        /// turns off. Mask bits that match no listed value stay in the mask but produce no flag.
        /// </summary>
        private void InitBasic()
        {
            _bPCClient = ((_basicCapsMask & (Int64)BasicCaps.PROTOCOL_PC) > 0);
            _bWebClient = ((_basicCapsMask & (Int64)BasicCaps.PROTOCOL_WEB) > 0);
            _bWapClient = ((_basicCapsMask & (Int64)BasicCaps.PROTOCOL_WAP) > 0);
            _bMobileClient = ((_basicCapsMask & (Int64)BasicCaps.PROTOCOL_MOBILE) > 0);
            _bSmsClient = ((_basicCapsMask & (Int64)BasicCaps.PROTOCOL_SMS) > 0);
            _bReceiveSms = ((_basicCapsMask & (Int64)BasicCaps.RECIVE_SMS) > 0);
            _bPersonalGroup = ((_basicCapsMask & (Int64)BasicCaps.PERSONALGROUP) > 0);
            _bScheduleSms = ((_basicCapsMask & (Int64)BasicCaps.SCHEDULESMS) > 0);
            _bWheather = ((_basicCapsMask & (Int64)BasicCaps.WHEATHER) > 0);
            _bMinisite = ((_basicCapsMask & (Int64)BasicCaps.MINISITE) > 0);
            _bSoldetia = ((_basicCapsMask & (Int64)BasicCaps.SOLDETIA) > 0);
            _bTab = ((_basicCapsMask & (Int64)BasicCaps.TAB) > 0);
            _bScore = ((_basicCapsMask & (Int64)BasicCaps.SCORE) > 0);
            _bBatchSendSms = ((_basicCapsMask & (Int64)BasicCaps.BATCH_SEND_SMS) > 0);
            _bBatchSendMMS = ((_basicCapsMask & (Int64)BasicCaps.BATCH_SEND_MMS) > 0);
            _bBatchSendGroupSms = ((_basicCapsMask & (Int64)BasicCaps.BATCH_SEND_GSMS) > 0);
        }

        /// <summary>
        /// Each flag below caches one bit test from InitBasic; it starts false and has no setter,
        /// so only BasicCapsMask can change it.
        /// </summary>
        private bool _bPCClient = false;
        public bool B_PCClient
        {
            get
            {
                return _bPCClient;
            }
        }

        private bool _bWebClient = false;
        public bool B_WebClient
        {
            get
            {
                return _bWebClient;
            }
        }

        private bool _bWapClient = false;
        public bool B_WapClient
        {
            get
            {
                return _bWapClient;
            }
        }

        private bool _bMobileClient = false;
        public bool B_MobileClient
        {
            get
            {
                return _bMobileClient;
            }
        }

        private bool _bSmsClient = false;
        public bool B_SmsClient
        {
            get
            {
                return _bSmsClient;
            }
        }

        private bool _bReceiveSms = false;
        public bool B_ReceiveSms
        {
            get
            {
                return _bReceiveSms;
            }
        }
        private bool _bPersonalGroup = false;
        public bool B_PersonalGroup
        {
            get
            {
                return _bPersonalGroup;
            }
        }
        private bool _bScheduleSms = false;
        public bool B_ScheduleSms
        {
            get
            {
                return _bScheduleSms;
            }
        }
        private bool _bWheather = false;
        public bool B_Wheather
        {
            get
            {
                return _bWheather;
            }
        }
        private bool _bMinisite = false;
        public bool B_Minisite
        {
            get
            {
                return _bMinisite;
            }
        }
        private bool _bSoldetia = false;
        public bool B_Soldetia
        {
            get
            {
                return _bSoldetia;
            }
        }
        private bool _bTab = false;
        public bool B_Tab
        {
            get
            {
                return _bTab;
            }
        }
        private bool _bScore = false;
        public bool B_Score
        {
            get
            {
                return _bScore;
            }
        }

        private bool _bBatchSendSms = false;
        public bool B_BatchSendSms
        {
            get
            {
                return _bBatchSendSms;
            }
        }

        private bool _bBatchSendMMS = false;
        public bool B_BatchSendMMS
        {
            get
            {
                return _bBatchSendMMS;
            }
        }

        private bool _bBatchSendGroupSms = false;
        public bool B_BatchSendGroupSms
        {
            get
            {
                return _bBatchSendGroupSms;
            }
        }
        #endregion
        #region contact capability

        /// <summary>
        /// Parses and compares exactly as BasicCapsMask does, but feeds the contact group: a change
        /// calls InitContact, and the getter returns lowercase unprefixed hex.
        /// </summary>
        public string ContactCapsMask
        {
            set
            {
                Int64 newContactCapsMask;
                if (string.IsNullOrEmpty(value))
                {
                    newContactCapsMask = 0;
                }
                else
                {
                    string sMask;
                    if (value.StartsWith("0x"))
                    {
                        sMask = value;
                    }
                    else
                    {
                        sMask = "0x" + value;
                    }
                    newContactCapsMask = Convert.ToInt64(sMask, 16);
                }
                if (newContactCapsMask != _contactCapsMask)
                {
                    _contactCapsMask = newContactCapsMask;
                    InitContact();
                }
            }
            get
            {
                return Convert.ToString(_contactCapsMask, 16);
            }
        }
        /// <summary>
        /// Recomputes all contact flags from _contactCapsMask with the same greater-than-zero bit
        /// test against ContactCaps values; this is also what runs inside each child list built by
        /// SetCarrierCaps.
        /// </summary>
        private void InitContact()
        {
            _cRouteSms = ((_contactCapsMask & (Int64)ContactCaps.ROUTE_SMS) > 0);
            _cForceSms = ((_contactCapsMask & (Int64)ContactCaps.FORCE_SMS) > 0);
            _cScheduleSms = ((_contactCapsMask & (Int64)ContactCaps.SCHEDULE_SMS) > 0);
            _cAddBuddy = ((_contactCapsMask & (Int64)ContactCaps.ADD_BUDDY) > 0);
            _cAddMobileBuddy = ((_contactCapsMask & (Int64)ContactCaps.ADD_MOBILE_BUDDY) > 0);
            _cIvr = ((_contactCapsMask & (Int64)ContactCaps.IVR) > 0);
            _cSendMMS = ((_contactCapsMask & (Int64)ContactCaps.SEND_MMS) > 0);
            _cQueryCrbt = ((_contactCapsMask & (Int64)ContactCaps.QUERY_CRBT) > 0);
            _cWapush = ((_contactCapsMask & (Int64)ContactCaps.WAPPUSH) > 0);
            _cSubscribeCrbt = ((_contactCapsMask & (Int64)ContactCaps.SUBSCRIBE_CRBT) > 0);
            _cSubscribeSms = ((_contactCapsMask & (Int64)ContactCaps.SUBSCRIBE_SMS) > 0);
            _cSubscribeMobile = ((_contactCapsMask & (Int64)ContactCaps.SUBSCRIBE_MOBILE) > 0);
            _cIM = ((_contactCapsMask & (Int64)ContactCaps.IM) > 0);
            _cMultiIM = ((_contactCapsMask & (Int64)ContactCaps.MULTI_IM) > 0);
            _cShareContentToPC = ((_contactCapsMask & (Int64)ContactCaps.SHARE_TEXT_TO_PC) > 0);
            _cShareContentToMobile = ((_contactCapsMask & (Int64)ContactCaps.SHARE_TEXT_TO_MOBILE) > 0);
            _cSharePicToPC = ((_contactCapsMask & (Int64)ContactCaps.SHARE_PIC_TO_PC) > 0);
            _cSharePicToMobile = ((_contactCapsMask & (Int64)ContactCaps.SHARE_PIC_TO_MOBILE) > 0);
            _cMultiIMShareToPC = ((_contactCapsMask & (Int64)ContactCaps.SHARE_MUTIIM_TO_PC) > 0);
            _cMultiIMShareToMobile = ((_contactCapsMask & (Int64)ContactCaps.SHARE_MUTIIM_TO_MOBILE) > 0);
            _cSendGroupSms = ((_contactCapsMask & (Int64)ContactCaps.SEND_GROUP_SMS) > 0);
            _cSpace = ((_contactCapsMask & (Int64)ContactCaps.CONTACT_SPACE) > 0);
            _cSendMail = ((_contactCapsMask & (Int64)ContactCaps.SEND_MAIL) > 0);
            _cInviteJoinGroup = ((_contactCapsMask & (Int64)ContactCaps.INVITE_JOIN_GROUP) > 0);
        }
        /// <summary>
        /// The contact flags below are read-only caches, set only by InitContact, and start false.
        /// </summary>
        private bool _cRouteSms = false;
        public bool C_RouteSms
        {
            get
            {
                return _cRouteSms;
            }
        }
        private bool _cForceSms = false;
        public bool C_ForceSms
        {
            get
            {
                return _cForceSms;
            }
        }
        private bool _cScheduleSms = false;
        public bool C_ScheduleSms
        {
            get
            {
                return _cScheduleSms;
            }
        }
        private bool _cAddBuddy = false;
        public bool C_AddBuddy
        {
            get
            {
                return _cAddBuddy;
            }
        }
        private bool _cAddMobileBuddy = false;
        public bool C_AddMobileBuddy
        {
            get
            {
                return _cAddMobileBuddy;
            }
        }
        private bool _cIvr = false;
        public bool C_Ivr
        {
            get
            {
                return _cIvr;
            }
        }
        private bool _cSendMMS = false;
        public bool C_SendMMS
        {
            get
            {
                return _cSendMMS;
            }
        }
        private bool _cQueryCrbt = false;
        public bool C_QueryCrbt
        {
            get
            {
                return _cQueryCrbt;
            }
        }
        private bool _cWapush = false;
        public bool C_Wapush
        {
            get
            {
                return _cWapush;
            }
        }
        private bool _cSubscribeCrbt = false;
        public bool C_SubscribeCrbt
        {
            get
            {
                return _cSubscribeCrbt;
            }
        }
        private bool _cSubscribeSms = false;
        public bool C_SubscribeSms
        {
            get
            {
                return _cSubscribeSms;
            }
        }
        private bool _cSubscribeMobile = false;
        public bool C_SubscribeMobile
        {
            get
            {
                return _cSubscribeMobile;
            }
        }
        private bool _cIM = false;
        public bool C_IM
        {
            get
            {
                return _cIM;
            }
        }
        private bool _cMultiIM = false;
        public bool C_MultiIM
        {
            get
            {
                return _cMultiIM;
            }
        }

        private bool _cShareContentToPC = false;
        public bool C_ShareContentToPC
        {
            get
            {
                return _cShareContentToPC;
            }
        }

        private bool _cShareContentToMobile = false;
        public bool C_ShareContentToMobile
        {
            get
            {
                return _cShareContentToMobile;
            }
        }

        private bool _cSharePicToPC = false;
        public bool C_SharePicToPC
        {
            get
            {
                return _cSharePicToPC;
            }
        }

        private bool _cSharePicToMobile = false;
        public bool C_SharePicToMobile
        {
            get
            {
                return _cSharePicToMobile;
            }
        }

        private bool _cMultiIMShareToPC = false;
        public bool C_MultiIMShareToPC
        {
            get
            {
                return _cMultiIMShareToPC;
            }
        }

        private bool _cMultiIMShareToMobile = false;
        public bool C_MultiIMShareToMobile
        {
            get
            {
                return _cMultiIMShareToMobile;
            }
        }

        private bool _cSendGroupSms = false;
        public bool C_SendGroupSms
        {
            get
            {
                return _cSendGroupSms;
            }
        }

        private bool _cSpace = false;
        public bool C_Space
        {
            get
            {
                return _cSpace;
            }
        }

        private bool _cSendMail = false;
        public bool C_SendMail
        {
            get
            {
                return _cSendMail;
            }
        }
        private bool _cInviteJoinGroup = false;
        public bool C_InviteJoinGroup
        {
            get
            {
                return _cInviteJoinGroup;
            }
        }

        #endregion
        #region extended capability
        /// <summary>
        /// Same parsing and change check as the other two masks; null or empty text clears the
        /// extended group to 0, and a change calls InitExtended.
        /// </summary>
        public string ExtendedCapsMask
        {
            set
            {
                Int64 newExtendedCapsMask;
                if (string.IsNullOrEmpty(value))
                {
                    newExtendedCapsMask = 0;
                }
                else
                {
                    string sMask;
                    if (value.StartsWith("0x"))
                    {
                        sMask = value;
                    }
                    else
                    {
                        sMask = "0x" + value;
                    }
                    newExtendedCapsMask = Convert.ToInt64(sMask, 16);
                }
                if (newExtendedCapsMask != _extendedCapsMask)
                {
                    _extendedCapsMask = newExtendedCapsMask;
                    InitExtended();
                }
            }
            get
            {
                return Convert.ToString(_extendedCapsMask, 16);
            }
        }

        /// <summary>
        /// Sets each extended flag from whether the AND of _extendedCapsMask with one ExtendedCaps
        /// value is greater than zero, overwriting every flag in the group on each call.
        /// </summary>
        private void InitExtended()
        {
            _eFriendMatching = ((_extendedCapsMask & (Int64)ExtendedCaps.FRIEND_MATCHING) > 0);
            _eDirectSms = ((_extendedCapsMask & (Int64)ExtendedCaps.DIRECT_SMS) > 0);
            _eFetionQQ = ((_extendedCapsMask & (Int64)ExtendedCaps.FETION_QQ) > 0);
            _eFetionPopo = ((_extendedCapsMask & (Int64)ExtendedCaps.FETION_POPO) > 0);
            _eAddressBook = ((_extendedCapsMask & (Int64)ExtendedCaps.ADDRESS_BOOK) > 0);
            _eMobileAddressBook = ((_extendedCapsMask & (Int64)ExtendedCaps.MOBILE_ADDRESS_BOOK) > 0);
            _eVip = ((_extendedCapsMask & (Int64)ExtendedCaps.VIP) > 0);
            _eVipSid = ((_extendedCapsMask & (Int64)ExtendedCaps.VIP_SID) > 0);
            _eRobot = ((_extendedCapsMask & (Int64)ExtendedCaps.ROBOT) > 0);
            _eMobileEmail = ((_extendedCapsMask & (Int64)ExtendedCaps.MOBILE_EMAIL) > 0);
            _eGroupSpace = ((_extendedCapsMask & (Int64)ExtendedCaps.GROUP_SPACE) > 0);
            _eFetionShow = ((_extendedCapsMask & (Int64)ExtendedCaps.FETION_SHOW) > 0);
            _eInform = ((_extendedCapsMask & (Int64)ExtendedCaps.INFORM) > 0);
        }

        /// <summary>
        /// Read-only caches written only by InitExtended; all start false.
        /// </summary>
        private bool _eFriendMatching = false;
        public bool E_FriendMatching
        {
            get
            {
                return _eFriendMatching;
            }
        }
        private bool _eDirectSms = false;
        public bool E_DirectSms
        {
            get
            {
                return _eDirectSms;
            }
        }
        private bool _eFetionQQ = false;
        public bool E_FetionQQ
        {
            get
            {
                return _eFetionQQ;
            }
        }
        private bool _eFetionPopo = false;
        public bool E_FetionPopo
        {
            get
            {
                return _eFetionPopo;
            }
        }
        private bool _eAddressBook = false;
        public bool E_AddressBook
        {
            get
            {
                return _eAddressBook;
            }
        }
        private bool _eMobileAddressBook = false;
        public bool E_MobileAddressBook
        {
            get
            {
                return _eMobileAddressBook;
            }
        }
        private bool _eVip = false;
        public bool E_Vip
        {
            get
            {
                return _eVip;
            }
        }
        private bool _eVipSid = false;
        public bool E_VipSid
        {
            get
            {
                return _eVipSid;
            }
        }
        private bool _eRobot = false;
        public bool E_Robot
        {
            get
            {
                return _eRobot;
            }
        }
        private bool _eMobileEmail = false;
        public bool E_MobileEmail
        {
            get
            {
                return _eMobileEmail;
            }
        }
        private bool _eGroupSpace = false;
        public bool E_GroupSpace
        {
            get
            {
                return _eGroupSpace;
            }
        }
        private bool _eFetionShow = false;
        public bool E_FetionShow
        {
            get
            {
                return _eFetionShow;
            }
        }
        private bool _eInform = false;
        public bool E_Inform
        {
            get
            {
                return _eInform;
            }
        }
        #endregion

        #region carrier extension caps capability

        /// <summary>
        /// Per-carrier capability lists, keyed by the lowercased carrier name or by the fixed key
        /// used for a null or empty name. Each entry is a separate CapabilityList whose own basic
        /// and extended masks stay 0, since SetCarrierCaps sets only its contact mask.
        /// </summary>
        private Dictionary<String, CapabilityList> _carrierCaps = new Dictionary<string, CapabilityList>();

        /// <summary>
        /// Builds a new list from contactCapsMask alone and stores it under the carrier's key,
        /// replacing any earlier entry for the same key, so calls with "Abc" and then "abc" share
        /// one entry and the later mask wins.
        /// </summary>
        public void SetCarrierCaps(string carrier, string contactCapsMask)
        {
            string key;
            // Null and empty carrier names both map to the same fixed key, so they share one
            // entry.
            if (string.IsNullOrEmpty(carrier))
            {
                key = "!cm";
            }
            else
            {
                // ToLower uses the current culture, and GetCarrierCaps normalizes the same way,
                // which makes lookups case-insensitive within one culture.
                key = carrier.ToLower();
            }
            // The child list starts with all masks at 0 and an empty carrier dictionary of its
            // own.
            CapabilityList capability = new CapabilityList();
            // If the mask text does not parse, the setter throws here before the dictionary is
            // touched, so any earlier entry for this carrier survives.
            capability.ContactCapsMask = contactCapsMask;
            _carrierCaps[key] = capability;
        }

        /// <summary>
        /// Looks up a carrier's list with the same key rule as SetCarrierCaps and never returns
        /// null: an unknown carrier gets this object itself.
        /// </summary>
        public CapabilityList GetCarrierCaps(string carrier)
        {
            string key;
            if (string.IsNullOrEmpty(carrier))
            {
                key = "!cm";
            }
            else
            {
                key = carrier.ToLower();
            }
            if (_carrierCaps.ContainsKey(key))
            {
                return _carrierCaps[key];
            }
            // Falling back to the owning list means the caller sees this object's contact flags
            // together with its basic and extended flags, whereas a stored carrier entry carries
            // only contact flags and reports every basic and extended flag as false.
            return this;
        }
        #endregion

    }
}
