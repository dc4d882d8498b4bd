using System;
using Zenmevio.Client.Resource;

namespace WelreTia
{
    /// <summary>
    /// Receives login progress tagged by LoginStage; NotifyLoginFailed carries a LoginException
    /// while the warning and exception calls take a plain Exception.
    /// </summary>
    public interface ILoginListner
    {
        /// <summary>
        /// 通知阶段消息
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="message"></param>
        void NotifyMessage(LoginStage stage, string message);

        /// <summary>
        /// 通知阶段警告
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="message"></param>
        void NotifyWarning(LoginStage stage, string message, Exception ex);

        /// <summary>
        /// 通知阶段异常
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="message"></param>
        void NotifyException(LoginStage stage, string message, Exception ex);

        /// <summary>
        /// 通知阶段失败
        /// </summary>
        /// <param name="stage"></param>
        /// <param name="message"></param>
        /// <param name="lEx"></param>
        void NotifyLoginFailed(LoginStage stage, string message, LoginException lEx);

        /// <summary>
        /// Paired with ResumeNotify; calls between them are suspended rather than forwarded.
        /// </summary>
        void SuspendNotify();

        void ResumeNotify();

        /// <summary>
        /// 登录日志
        /// </summary>
        string LoginLog { get; }

        /// <summary>
        /// Whether this login is a retry, so a listener can tell repeated attempts apart.
        /// </summary>
        bool IsRetrial { get; }

        /// <summary>
        /// Resets listener state, including the accumulated LoginLog.
        /// </summary>
        void Clear();
    }
}
