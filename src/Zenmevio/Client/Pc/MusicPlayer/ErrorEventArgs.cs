/*
 * Event argument that carries one error message, fixed at construction and exposed read-only; the
 * string is stored as given, so it may be null.
 */
using System;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    /// <summary>
    /// 发生错误事件参数
    /// </summary>
    public class ErrorEventArgs : EventArgs
    {
        private string _ErrorMessage;

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorMessage
        {
            get { return _ErrorMessage; }
        }

        public ErrorEventArgs(string errMsg)
        {
            _ErrorMessage = errMsg;
        }
    }
}
