using System;


namespace WelreTia.Caps
{
    /// <summary>
    /// 客户端能力
    /// </summary>
    [Flags]
    public enum ClientCapabilityEnum : int
    {
        /// <summary>
        /// 普通IM
        /// </summary>
        simple_im = 0x0001,
        /// <summary>
        /// 会话IM
        /// </summary>
        im_session = 0x0002,
        /// <summary>
        /// 临时群聊
        /// </summary>
        temp_group = 0x0004,
        /// <summary>
        /// 粉丝通道
        /// </summary>
        poc = 0x0008,
        /// <summary>
        /// 固定群
        /// </summary>
        personal_group = 0x0010,
        /// <summary>
        /// 二倍会话
        /// </summary>
        xeno_im = 0x0020,
        /// <summary>
        /// 直通短信
        /// </summary>
        direct_sms = 0x0040,
        /// <summary>
        /// SMS2FETION
        /// </summary>
        sms2fetion = 0x0080,
        /// <summary>
        /// IMSERVER中转的会话
        /// </summary>
        im_relay = 0x0100,
        /// <summary>
        /// 远程控制 协助功能
        /// </summary>
        rtm = 0x0200,
    }
}
