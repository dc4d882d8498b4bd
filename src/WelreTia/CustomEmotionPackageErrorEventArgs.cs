/*
 * Reports a failure while processing a custom-emotion package with the source file, a message and
 * an exception.
 */
using System;

namespace WelreTia
{
    public class CustomEmotionPackageErrorEventArgs : EventArgs
    {
        private string _srcFile;

        private Exception _innerException;

        private string _message;

        public CustomEmotionPackageErrorEventArgs(string srcFile, Exception ex, string message)
        {
            _srcFile = srcFile;
            _message = message;
            // A null exception is replaced by a new Exception with a fixed text, so InnerException
            // is never null and handlers can read it without a check.
            if (ex == null)
            {
                _innerException = new Exception("未知");
            }
            else
            {
                _innerException = ex;
            }
        }

        /// <summary>
        /// 报错的来源
        /// </summary>
        public string SrcFile
        {
            get { return _srcFile; }
        }

        /// <summary>
        /// 报错信息
        /// </summary>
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
