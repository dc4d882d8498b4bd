using System;

namespace WelreTia.Caps
{
    /// <summary>
    /// 基本能力
    /// </summary>
    [Flags]
    public enum UserBasicCaps
    {
        /// <summary>
        /// Flags: a client may report several kinds at once, and None (0) means no capability.
        /// </summary>
        None = 0,
        /// <summary>
        /// 新能力，标示是否是PC客户端
        /// </summary>
        PCClient = 0x0001,
        /// <summary>
        /// Web飞信，已经转移到PC客户端上了
        /// </summary>
        WebClient = 0x0002,
        /// <summary>
        /// Wap飞信
        /// </summary>
        WapClient = 0x0004,
        /// <summary>
        /// 手机飞信
        /// </summary>
        MobileClient = 0x0008,
        /// <summary>
        /// SMS-only client.
        /// </summary>
        SmsClient = 0x0010,
        /// <summary>
        /// 接收短信
        /// </summary>
        ReceiveSms = 0x0020,
        /// <summary>
        /// 固定群
        /// </summary>
        PersonalGroup = 0x0040,
        /// <summary>
        /// 定时短信
        /// </summary>
        ScheduleSms = 0x0080,
        /// <summary>
        /// Weather capability; the name keeps its own spelling.
        /// </summary>
        Wheather = 0x0100,
        /// <summary>
        /// The single bits below stop at 0x8000; any new capability takes the next free bit.
        /// </summary>
        Minisite = 0x0200,
        /// <summary>
        /// 飞信图钉
        /// </summary>
        Soldetia = 0x0400,
        /// <summary>
        /// Tab capability.
        /// </summary>
        Tab = 0x0800,
        /// <summary>
        /// 签到得分
        /// </summary>
        Score = 0x1000,
        /// <summary>
        /// The three batch send bits for SMS, MMS and group SMS are independent, so a client can
        /// hold any mix of them.
        /// </summary>
        BatchSendSms = 0x2000,
        BatchSendMMS = 0x4000,
        BatchSendGroupSms = 0x8000,

    }
}
