using System;

namespace Zenmevio.Client.CommLayer
{
    /// <summary>
    /// A failure of a connection to open, send or read. Status tells the caller whether trying
    /// again can help.
    /// </summary>
    [Serializable]
    public class SipConnectionException : Exception
    {
        private SipStatus _status = SipStatus.None;

        public SipConnectionException(string message)
            : base(message)
        {
        }

        public SipConnectionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public SipStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }
    }
}
