/*
 * Reports a processing failure with a message and an exception.
 */
using System;

namespace WelreTia
{
    public class MessageIEErrorEventArgs : EventArgs
    {

        private Exception _innerException;

        private string _message;

        public MessageIEErrorEventArgs(Exception ex, string message)
        {
            _message = message;
            // A null exception is replaced by a new Exception carrying a fixed text, so
            // InnerException is never null and handlers need no null check.
            if (ex == null)
            {
                _innerException = new Exception("处理过程中失败");
            }
            else
            {
                _innerException = ex;
            }
        }

        public string Message
        {
            get { return _message; }
        }

        /// <summary>
        /// 内部异常
        /// </summary>
        public Exception InnerException
        {
            get { return _innerException; }
        }
    }
}
