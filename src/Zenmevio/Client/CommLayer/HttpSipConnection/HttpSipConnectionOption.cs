/*
 * Connection options for the HTTP transport: the tunnel URL every request is sent to, and a length
 * value appended to send requests when nonzero.
 */
using System;
using Zenmevio.Client.CommLayer.Common;

namespace Zenmevio.Client.CommLayer.HttpSipConnection
{
    [Serializable]
    sealed class HttpSipConnectionOption : SipConnectionOption
    {
        private string _httpTurnal = String.Empty;
        /// <summary>
        /// 0 means no l= parameter is added to send URLs.
        /// </summary>
        private int _acceptedMaxLength = 0;

        public HttpSipConnectionOption()
        {
        }

        /// <summary>
        /// 服务端转发地址
        /// </summary>
        public string HttpTurnal
        {
            get { return this._httpTurnal; }
            set { this._httpTurnal = value; }
        }

        public int AcceptedMaxLength
        {
            get
            {
                return _acceptedMaxLength;
            }
            set
            {
                _acceptedMaxLength = value;
            }
        }
    }
}
