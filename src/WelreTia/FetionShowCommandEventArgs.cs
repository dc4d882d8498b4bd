/*
 * Carries one string message as event data, fixed when the object is built, so handlers can read
 * it through the read-only Message property.
 */
using System;

namespace WelreTia
{
    /// <summary>
    /// 飞信秀的命令的EventArg类。
    /// </summary>
    public class FetionShowCommandEventArgs : EventArgs
    {
        /// <summary>
        /// 构造飞信秀命令EventArgs。
        /// </summary>
        /// <param name="message">实际携带的字符串消息。</param>
        public FetionShowCommandEventArgs(string message)
        {
            // No null check is made, so a null message is stored and later returned as null.
            this.message = message;
        }

        private readonly String message;
        /// <summary>
        /// 获取实际携带的字符串消息。
        /// </summary>
        public String Message
        {
            get { return this.message; }
        }
    }
}
