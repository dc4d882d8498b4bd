using System;

namespace WelreTia.Caps
{
    /// <summary>
    /// Extended capabilities; each is one bit, None is 0, and they combine with OR.
    /// </summary>
    [Flags]
    public enum UserExtendedCapabilities
    {
        /// <summary>
        /// The bit layout differs from EnumServices numbering, so do not convert between them by
        /// value.
        /// </summary>
        None                = 0,
        /// <summary>
        /// 友友匹配
        /// </summary>
        FriendMatching      = 0x0000001,
        /// <summary>
        /// 直通短信
        /// </summary>
        DirectSms           = 0x0000002,
        /// <summary>
        /// 飞信QQ
        /// </summary>
        FetionQQ            = 0x0000004,
        /// <summary>
        /// 飞信Popo
        /// </summary>
        FetionPopo          = 0x0000008,
        /// <summary>
        /// 通讯录好友
        /// </summary>
        AddressBook         = 0x0000010,
        /// <summary>
        /// 手机通讯录好友
        /// </summary>
        MobileAddressBook   = 0x0000020,
        /// <summary>
        /// VIP
        /// </summary>
        Vip                 = 0x0000040,
        /// <summary>
        /// VIPSid
        /// </summary>
        VipSid              = 0x0000080,
        /// <summary>
        /// 机器人
        /// </summary>
        Robot               = 0x0000100,
        /// <summary>
        /// 邮箱
        /// </summary>
        Email               = 0x0000200,
        /// <summary>
        /// 收齐详情
        /// </summary>
        GroupSpace          = 0x0000400,
        /// <summary>
        /// 飞聊
        /// </summary>
        FetionShow          = 0x0000800,
        /// <summary>
        /// Inform功能
        /// </summary>
        Inform              = 0x0001000
    }
}
