/*
 * Carries the failure of a SOCKS handshake as a SipConnectionException with an added
 * SocksConnectionErrorCode, which both constructors require and ErrorCode exposes read-only. The
 * second constructor also keeps the underlying exception as the inner one.
 */
using System;

namespace Zenmevio.Client.CommLayer.SocksSipConnection
{
    /// <summary>
    /// A SOCKS handshake that failed, with the step that failed.
    /// </summary>
    [Serializable]
    class SocksConnectionException : SipConnectionException
    {
        private SocksConnectionErrorCode _errorCode;

        public SocksConnectionException(string message, SocksConnectionErrorCode errorCode)
            : base(message)
        {
            _errorCode = errorCode;
        }

        public SocksConnectionException(string message, Exception innerException, SocksConnectionErrorCode errorCode)
            : base(message, innerException)
        {
            _errorCode = errorCode;
        }

        public SocksConnectionErrorCode ErrorCode
        {
            get { return _errorCode; }
        }
    }
}
