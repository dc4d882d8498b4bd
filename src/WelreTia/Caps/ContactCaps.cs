/*
 * Gives contact capability flags under upper-case names. Each member takes the value of its
 * UserContactCaps counterpart, so a cast between the two enums through their integer value keeps
 * every bit.
 */
using System;

namespace WelreTia.Caps
{
    /// <summary>
    /// The contact capability bits, under the names CapabilityList reads them by. Each value is that of UserContactCaps.
    /// </summary>
    [Flags]
    public enum ContactCaps
    {
        /// <summary>
        /// Because every value comes from UserContactCaps, changing a value there changes it here
        /// too. A combined value, such as IM | SEND_MAIL, keeps the same bits when read back as
        /// UserContactCaps.
        /// </summary>
        ROUTE_SMS = UserContactCaps.RouteSms,
        FORCE_SMS = UserContactCaps.ForceSms,
        SCHEDULE_SMS = UserContactCaps.ScheduleSms,
        ADD_BUDDY = UserContactCaps.AddBuddy,
        ADD_MOBILE_BUDDY = UserContactCaps.AddMobileBuddy,
        IVR = UserContactCaps.Ivr,
        SEND_MMS = UserContactCaps.SendMMS,
        WAPPUSH = UserContactCaps.Wapush,
        QUERY_CRBT = UserContactCaps.QueryCrbt,
        SUBSCRIBE_CRBT = UserContactCaps.SubscribeCrbt,
        SUBSCRIBE_SMS = UserContactCaps.SubscribeSms,
        SUBSCRIBE_MOBILE = UserContactCaps.SubscribeMobile,
        IM = UserContactCaps.IM,
        MULTI_IM = UserContactCaps.MultiIM,
        SHARE_TEXT_TO_PC = UserContactCaps.ShareContentToPC,
        SHARE_TEXT_TO_MOBILE = UserContactCaps.ShareContentToMobile,
        SHARE_PIC_TO_PC = UserContactCaps.SharePicToPC,
        SHARE_PIC_TO_MOBILE = UserContactCaps.SharePicToMobile,
        SHARE_MUTIIM_TO_PC = UserContactCaps.MultiIMShareToPC,
        SHARE_MUTIIM_TO_MOBILE = UserContactCaps.MultiIMShareToMobile,
        SEND_GROUP_SMS = UserContactCaps.SendGroupSms,
        CONTACT_SPACE = UserContactCaps.Space,
        SEND_MAIL = UserContactCaps.SendMail,
        /// <summary>
        /// The Flags attribute allows combinations, and a value with no matching member prints as
        /// its number.
        /// </summary>
        INVITE_JOIN_GROUP = UserContactCaps.InviteJoinGroup
    }
}
