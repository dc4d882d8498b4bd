using System;

namespace WelreTia.Caps
{
    /// <summary>
    /// The extended capability bits, under the names CapabilityList reads them by. Each value is that of UserExtendedCapabilities.
    /// </summary>
    [Flags]
    public enum ExtendedCaps
    {
        FRIEND_MATCHING = UserExtendedCapabilities.FriendMatching,
        DIRECT_SMS = UserExtendedCapabilities.DirectSms,
        FETION_QQ = UserExtendedCapabilities.FetionQQ,
        FETION_POPO = UserExtendedCapabilities.FetionPopo,
        ADDRESS_BOOK = UserExtendedCapabilities.AddressBook,
        MOBILE_ADDRESS_BOOK = UserExtendedCapabilities.MobileAddressBook,
        VIP = UserExtendedCapabilities.Vip,
        VIP_SID = UserExtendedCapabilities.VipSid,
        ROBOT = UserExtendedCapabilities.Robot,
        MOBILE_EMAIL = UserExtendedCapabilities.Email,
        GROUP_SPACE = UserExtendedCapabilities.GroupSpace,
        FETION_SHOW = UserExtendedCapabilities.FetionShow,
        INFORM = UserExtendedCapabilities.Inform
    }
}
