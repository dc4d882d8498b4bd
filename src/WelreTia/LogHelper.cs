/*
 * Formats SIP traffic, timeouts, errors and exceptions into multi-line text and hands each entry
 * to ClientLogger.WriteGeneral with a title and a numeric level. The public Log methods build
 * their body in a StringBuilder through the BuildLogText helpers. Those helpers share
 * InnerBuildLogTextForSipMessage, which prints a message and then its chain of parents. The
 * overloads without a level pick a fixed default, and the plain text methods map to 0, 10, 20 and
 * 30 from LogInfo up to LogFatalError.
 */
using System;
using System.Text;

using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;

namespace WelreTia
{
    /// <summary>
    /// 辅助记录并处理 ZenmevioError 或 Exception 的事件处理程序。
    /// </summary>
    internal static class LogHelper
    {
        //=================================================================
        // SipMessge 相关

        public static void LogSendSipMessageFailed(SipMessageBase sipMsg, string explain, Exception ex)
        {
            // Sending failures default to level 10, the same level LogWarning uses.
            LogSendSipMessageFailed(sipMsg, explain, ex, 10);
        }

        public static void LogSendSipMessageFailed(SipMessageBase sipMsg, string explain, Exception ex, int level)
        {
            // The body is the outgoing message with its parent chain, then two line breaks, then
            // the optional explanation and exception sections.
            StringBuilder content = new StringBuilder();
            BuildLogTextForSent(content, sipMsg);
            content.AppendLine();
            content.AppendLine();

            // A null or empty explanation omits the whole section, heading included, so an entry
            // holds only what was supplied.
            if (explain != null && explain.Length > 0)
            {
                content.AppendLine("Failed Explain:");
                content.AppendLine(explain);
                content.AppendLine();
            }

            if (ex != null)
            {
                content.AppendLine("Failed Exception:");
                // The exception is written through its ToString, which includes type, message and
                // stack trace.
                BuildLogTextForException(content, ex);
            }

            ClientLogger.WriteGeneral("发送 SipMessage 失败", content.ToString(), level);
        }

        public static void LogWaitSipResponseTimeout(SipRequest sipReq)
        {
            // Response timeouts default to level 10, while ack timeouts below default to the
            // higher level 20.
            LogWaitSipResponseTimeout(sipReq, 10);
        }

        public static void LogWaitSipAckTimeout(SipInviteResponse sipInviteResp)
        {
            LogWaitSipAckTimeout(sipInviteResp, 20);
        }

        public static void LogWaitSipResponseTimeout(SipRequest sipReq, int level)
        {
            StringBuilder content = new StringBuilder();
            // Only the request that went unanswered is logged, under the sent heading.
            BuildLogTextForSent(content, sipReq);
            ClientLogger.WriteGeneral("等待 SipResponse 超时", content.ToString(), level);
        }

        public static void LogWaitSipAckTimeout(SipInviteResponse sipInviteResp, int level)
        {
            StringBuilder content = new StringBuilder();
            // The logged message is the sent invite response whose acknowledgement did not arrive.
            BuildLogTextForSent(content, sipInviteResp);
            ClientLogger.WriteGeneral("等待 SipInviteResponse 超时", content.ToString(), level);
        }

        public static void LogReceivedSipMessage(SipMessageBase sipMsg)
        {
            LogReceivedSipMessage(sipMsg, 10);
        }

        public static void LogReceivedSipMessage(SipMessageBase sipMsg, int level)
        {
            StringBuilder sbText = new StringBuilder();
            // The heading names the runtime type of the message, not the declared parameter type
            // SipMessageBase.
            sbText.AppendLine(string.Format("Received {0}:", sipMsg.GetType().Name));
            BuildLogTextForReceived(sbText, sipMsg);
            ClientLogger.WriteGeneral("接收到 SipMessage", sbText.ToString(), level);
        }

        public static void LogZenmevioError(ZenmevioErrorEventArgs e)
        {
            StringBuilder sbText = new StringBuilder();
            BuildLogTextForZenmevioError(sbText, e);
            // ZenmevioError entries always use level 20, and there is no overload to change it.
            ClientLogger.WriteGeneral("ZenmevioError", sbText.ToString(), 20);
        }

        //======================================================
        // 通用方法

        public static void LogLine(string text, int level)
        {
            // Text-only entries pass an empty body, so the title carries the whole message.
            ClientLogger.WriteGeneral(text, string.Empty, level);
        }

        public static void LogInfo(string text)
        {
            ClientLogger.WriteGeneral(text, string.Empty, 0);
        }

        public static void LogWarning(string text)
        {
            ClientLogger.WriteGeneral(text, string.Empty, 10);
        }

        public static void LogError(string text)
        {
            ClientLogger.WriteGeneral(text, string.Empty, 20);
        }

        public static void LogFatalError(string text)
        {
            ClientLogger.WriteGeneral(text, string.Empty, 30);
        }

        public static void LogException(Exception ex)
        {
            // Without a level, exceptions are logged at 20, the same as LogError.
            ClientLogger.WriteGeneral("Exception", ex.ToString(), 20);
        }

        public static void LogException(Exception ex, int level)
        {
            ClientLogger.WriteGeneral("Exception", ex.ToString(), level);
        }

        //======================================================
        // 辅助方法

        private static void InnerBuildLogTextForSipMessage(StringBuilder builder, SipMessageBase sipMsg)
        {
            // Recursion walks Parent links: a message whose parent has a parent yields three
            // message texts, each later one preceded by a blank line and a Parent heading. The
            // chain must end in a null Parent, since each step recurses once more.
            builder.Append(sipMsg.Message.ToString());

            if (sipMsg.Parent != null)
            {
                builder.Append("\r\n\r\nParent:\r\n");
                InnerBuildLogTextForSipMessage(builder, sipMsg.Parent);
            }
        }

        public static void BuildLogTextForSent(StringBuilder builder, SipMessageBase sipMsg)
        {
            // The heading marks direction, so sent and received dumps in the same log can be told
            // apart.
            builder.Append("SipMessage to Send:\r\n");
            InnerBuildLogTextForSipMessage(builder, sipMsg);
        }

        public static void BuildLogTextForReceived(StringBuilder builder, SipMessageBase sipMsg)
        {
            builder.Append("SipMessage Received:\r\n");
            InnerBuildLogTextForSipMessage(builder, sipMsg);
        }

        public static void BuildLogTextForException(StringBuilder builder, Exception ex)
        {
            builder.Append(ex.ToString());
        }

        /// <summary>
        /// 构建用于记录的信息
        /// </summary>
        /// <param name="builder">StringBuilder对象</param>
        /// <param name="e">ZenmevioErroEventArgs对象</param>
        public static void BuildLogTextForZenmevioError(StringBuilder builder, ZenmevioErrorEventArgs e)
        {
            // The sections are appended back to back without line breaks. Description is added
            // only when non-empty, and ErrorException only when non-null, through Append(object),
            // which writes its ToString.
            builder.Append("Summary:");
            builder.Append(e.Summary);
            if (!string.IsNullOrEmpty(e.Description))
            {
                builder.Append("Description:");
                builder.Append(e.Description);
            }
            if (e.ErrorException != null)
            {
                builder.Append("ErrorException:");
                builder.Append(e.ErrorException);
            }
        }
    }
}
