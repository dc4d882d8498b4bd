using System;

namespace WelreTia
{
    /// <summary>
    /// 消息接口
    /// </summary>
    public interface IMessage
    {
        /// <summary>
        /// 消息内容
        /// </summary>
        string Body { get; set; }

        /// <summary>
        /// 消息id //标识消息属于哪个callid（会话）
        /// </summary>
        string ID { get; set; }

        /// <summary>
        /// 消息接收者
        /// </summary>
        PlayerCollection Receivers { get; }

        /// <summary>
        /// 消息时间
        /// </summary>
        DateTime Time { get; set; }

        /// <summary>
        /// 消息发送者
        /// </summary>
        Player Sender { get; set; }

        /// <summary>
        /// 消息类别
        /// </summary>
        MessageType Type { get; set; }

        /// <summary>
        /// 扩展字段
        /// </summary>

        string Extend { get; set; }
    }
}
