using System;

namespace WelreTia
{
    /// <summary>
    /// A P2P file transfer failed; Cause is the exception behind it, or null when the transfer
    /// simply stopped working.
    /// </summary>
    public class TranFailedEventArgs : EventArgs
    {
        private readonly Exception _cause;

        public TranFailedEventArgs(Exception cause)
        {
            _cause = cause;
        }

        public Exception Cause
        {
            get { return _cause; }
        }
    }
}
