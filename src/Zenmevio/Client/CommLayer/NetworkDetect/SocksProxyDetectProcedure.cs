/*
 * Base for SOCKS proxy checks. It stores the proxy and destination endpoints and the credentials,
 * and opens an IPv4 TCP socket at construction. It offers Connect plus three virtual protocol
 * steps that by default succeed without sending anything. Subclasses override the steps they need
 * and share the socket and the 256-byte receive buffer. Dispose closes the socket.
 */
using System;
using Zenmevio.Client.CommLayer.SocksSipConnection;
using System.Net.Sockets;

namespace Zenmevio.Client.CommLayer.NetworkDetect
{
    class SocksProxyDetectProcedure : IDisposable
    {
        protected Socket client;
        protected int _proxyPort;
        protected int _dstPort;
        protected string _proxyUrl = string.Empty;
        protected string _userName = string.Empty;
        protected string _passWord = string.Empty;
        protected string _dstUrl = string.Empty;
        protected byte[] buffer = new byte[Buffer_Size];
        protected const int Buffer_Size = 256;
        public SocksProxyDetectProcedure(string proxyUrl,
            int proxyPort,
            string userName,
            string passWord,
            string dstUrl,
            int dstPort)
        {
            _proxyUrl = proxyUrl;
            _proxyPort = proxyPort;
            _userName = userName;
            _passWord = passWord;
            _dstUrl = dstUrl;
            _dstPort = dstPort;
            // The socket exists from construction on, so Dispose closes it even when Connect was
            // never called.
            client = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        }
        #region operation
        public virtual bool Connect()
        {
            try
            {
                // The proxy may be given as a host name or address text; any failure, such as name
                // resolution or a refused connection, is reported as false.
                client.Connect(_proxyUrl, _proxyPort);
                return true;
            }
            catch
            {
                return false;
            }
        }
        public virtual bool QueryAuthMethod(out SocksMessage Msg)
        {
            Msg = null;
            return true;
        }
        public virtual bool Authenticate(out SocksMessage Msg)
        {
            Msg = null;
            return true;
        }
        public virtual bool BindToServer(out SocksMessage Msg)
        {
            Msg = null;
            return true;
        }
        #endregion operation
        #region IDisposable 成员

        public void Dispose()
        {
            if (client != null)
            {
                client.Close();
            }
        }
        #endregion
    }
}
