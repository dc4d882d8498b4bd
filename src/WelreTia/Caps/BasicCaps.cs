using System;

namespace WelreTia.Caps
{
    /// <summary>
    /// The basic capability bits of a user, under the names CapabilityList reads them by. Each value is that of UserBasicCaps.
    /// </summary>
    [Flags]
    public enum BasicCaps
    {
        PROTOCOL_PC = UserBasicCaps.PCClient,
        PROTOCOL_WEB = UserBasicCaps.WebClient,
        PROTOCOL_WAP = UserBasicCaps.WapClient,
        PROTOCOL_MOBILE = UserBasicCaps.MobileClient,
        PROTOCOL_SMS = UserBasicCaps.SmsClient,
        RECIVE_SMS = UserBasicCaps.ReceiveSms,
        PERSONALGROUP = UserBasicCaps.PersonalGroup,
        SCHEDULESMS = UserBasicCaps.ScheduleSms,
        WHEATHER = UserBasicCaps.Wheather,
        MINISITE = UserBasicCaps.Minisite,
        SOLDETIA = UserBasicCaps.Soldetia,
        TAB = UserBasicCaps.Tab,
        SCORE = UserBasicCaps.Score,
        BATCH_SEND_SMS = UserBasicCaps.BatchSendSms,
        BATCH_SEND_MMS = UserBasicCaps.BatchSendMMS,
        BATCH_SEND_GSMS = UserBasicCaps.BatchSendGroupSms
    }
}
