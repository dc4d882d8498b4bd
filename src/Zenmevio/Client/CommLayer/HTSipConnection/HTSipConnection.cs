/*
 * Opens a SIP connection through an HTTPS-style tunnel: either through a configured web proxy with
 * an HTTP CONNECT request, or directly to a host and port picked by the tunnel mode. The mode is
 * read from client settings in the constructor. With a proxy, Connect starts an asynchronous
 * connect to the proxy, and SocketEndConnect then sends CONNECT, reads the reply within a polling
 * limit and sets Opened only on status 200. While opened, each idle timeout of the worker loop
 * writes a CRLF heartbeat.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Net;

using Zenmevio.Client.Base;
using Zenmevio.Client.CommLayer;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using System.Runtime.CompilerServices;
using Zenmevio.Client.CommLayer.Common;
using Zenmevio.Client.Base.Comm;
using WelreTia;
using Zenmevio.Client.CommLayer.TcpSipConnection;
using Zenmevio.Utils;
using System.Net.Security;
using System.IO;
using System.Text.RegularExpressions;

namespace Zenmevio.Client.CommLayer.HTSipConnection
{
    class HTSipConnection : TcpSipConnection.TcpSipConnection
    {
        #region internal class
        /// <summary>
        /// Nav goes through the SSL proxy from the URI settings, Buildin uses port 443 of the
        /// target host, and Off uses the given host and port.
        /// </summary>
        internal enum HttpsTunnelMode
        {
            Nav,
            Buildin,
            Off
        }

        private class ProxyAuthManager
        {
            private HTSipConnection _conn;

            public ProxyAuthManager(HTSipConnection conn)
            {
                _conn = conn;
            }

            public bool DoAuth(string userName, string password, WebHeaderCollection http407Response)
            {
                string user;
                string domain;
                if (userName.IndexOf("\\") > 0)
                {
                    string[] parts = userName.Split('\\');
                    domain = parts[0];
                    user = parts[1];
                }
                else
                {
                    user = userName;
                    domain = string.Empty;
                }
                NetworkCredential credential = new NetworkCredential(user, password, domain);
                NegotiateStream negotiateStream = new NegotiateStream(null, false);
                negotiateStream.AuthenticateAsClient(credential, string.Empty);
                return false;
            }
        }
        #endregion
        /// <summary>
        /// Matches a three-digit code between spaces in the status line, such as 407 in "HTTP/1.1
        /// 407 Proxy Authentication Required".
        /// </summary>
        const string StatusCodeGroup = " +(?'StatusCode'\\d{3}) +";
        const string StatusCode = "StatusCode";

        const int BufferSize = 8192;

        #region Constructor

        public HTSipConnection(object context, TcpSipConnectionOption option)
            : base(context, option)
        {
            // Parsed without regard to case; a value that names no HttpsTunnelMode member makes
            // Enum.Parse throw, so the constructor fails.
            mode = (HttpsTunnelMode)Enum.Parse(typeof(HttpsTunnelMode), FixedClientSetting.Instance.HTMode,true);
        }

        #endregion

        string remoteHost;
        int remotePort;

        protected HttpsTunnelMode mode;
        #region Method

        ProxyAuthManager authManager;
        /// <summary>
        /// Writes CRLF when the worker's wait times out; write errors are swallowed so they do not
        /// reach the worker loop's catch and end the thread.
        /// </summary>
        protected override void OnSendingMessageListEventTimeout()
        {
            try
            {
                if (State == ConnectionState.Opened)
                {
                    base.SendMessage(physicalHeartbeat);
                }
            }
            catch
            {
            }
        }

        public override void Connect(string host, int port)
        {
            ClientLogger.WriteConnection("HTSipConnection", LogLevel.Debug, "");
            authManager = new ProxyAuthManager(this);
            remoteHost = host;
            remotePort = port;
            // An empty proxy, or one that fails verification, falls back to a direct connection
            // picked by mode.
            string proxy = CommHelper.GetProxyHost(ConnectionFactory.WebProxy);
            if (string.IsNullOrEmpty(proxy) || !ConnectionManagerImp.VerfiyProxyHost(proxy))
            {
                ConnectWithoutProxy(host, port);
            }
            else
            {
                IPAddress address;
                // A host name is resolved with DNS and its first address is used.
                if (!IPAddress.TryParse(proxy, out address))
                {
                    var list = Dns.GetHostEntry(proxy).AddressList;
                    if (list != null && list.Length > 0)
                    {
                        address = list[0];
                    }
                }
                int proxyPort = CommHelper.GetProxyPort(ConnectionFactory.WebProxy);
                CreateClientSocket();
                // When the connect completes, SocketEndConnect runs as the callback and builds the
                // tunnel.
                _clientSocket.BeginConnect(address, proxyPort, SocketEndConnect, null);
            }
        }

        protected virtual void ConnectWithoutProxy(string host, int port)
        {
            switch (mode)
            {
                case HttpsTunnelMode.Nav:
                    // SipcSslProxy is expected as host:port. Example: "proxyhost:8443" connects to
                    // proxyhost on 8443, "proxyhost:abc" uses 443, and a value without exactly one
                    // colon connects straight to host and port.
                    string[] proxy = Option.UriSetting.SipcSslProxy.Split(':');
                    if (proxy.Length != 2)
                    {
                        base.Connect(host, port);
                        return;
                    }
                    string proxyHost = proxy[0];
                    int proxyPort;
                    if (!int.TryParse(proxy[1], out proxyPort))
                    {
                        proxyPort = 443;
                    }
                    base.Connect(proxyHost, proxyPort);
                    break;
                case HttpsTunnelMode.Buildin:
                    // The given port is ignored in this mode.
                    base.Connect(host, 443);
                    break;
                case HttpsTunnelMode.Off:
                    base.Connect(host, port);
                    break;
            }

        }

        /// <summary>
        /// The request target depends on mode. Example: Off with remoteHost h and remotePort 8080
        /// gives "CONNECT h:8080 HTTP/1.1"; Nav sends the configured proxy string as is.
        /// </summary>
        private string BuildConnectRequest()
        {
            StringBuilder sb = new StringBuilder();
            switch (mode)
            {
                case HttpsTunnelMode.Buildin:
                    sb.AppendFormat("CONNECT {0}:443 HTTP/1.1\r\n", remoteHost);
                    break;
                case HttpsTunnelMode.Nav:
                    sb.AppendFormat("CONNECT {0} HTTP/1.1\r\n", Option.UriSetting.SipcSslProxy);
                    break;
                case HttpsTunnelMode.Off:
                    sb.AppendFormat("CONNECT {0}:{1} HTTP/1.1\r\n", remoteHost, remotePort);
                    break;
            }
            WebHeaderCollection headers = new WebHeaderCollection();
            headers.Add(HttpRequestHeader.Accept, "*/*");
            headers.Add(HttpRequestHeader.ContentType, "text/html");
            headers.Add("Proxy-Connection", "Keep-Alive");
            headers.Add(HttpRequestHeader.ContentLength, "0");
            // The header text is followed by a CRLF to end the request head.
            sb.Append(headers.ToString()).Append("\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// Runs on the connected proxy socket before the state becomes Opened; a 200 reply lets the
        /// connection go on over the tunnel.
        /// </summary>
        private void InitHttpsTunnel(string userName, string password)
        {
            byte[] buffer = new byte[BufferSize];
            SendConnectRequest(buffer);

            int amt = ReceiveConnectResponse(buffer);

            // No bytes within the polling limit, or an immediate peer close, closes the socket and
            // fails the connect.
            if (amt <= 0)
            {
                if (_clientSocket != null)
                {
                    _clientSocket.Close();
                    _clientSocket = null;
                }
                throw new SipConnectionException("CONNECT method timeout.");
            }
            string respString = Encoding.UTF8.GetString(buffer, 0, amt);
            WebHeaderCollection headers = new WebHeaderCollection();
            int code = -1;
            using (StringReader sr = new StringReader(respString))
            {
                string status = sr.ReadLine();
                Regex r = new Regex(StatusCodeGroup);
                Match m = r.Match(status);
                if (m.Success)
                {
                    string c = m.Groups[StatusCode].Value;
                    if (!int.TryParse(c,out code))
                    {
                        code = -1;
                    }
                }
                while(true){
                    string line = sr.ReadLine();
                    // Header parsing stops at the first blank or missing line.
                    if(line == null || string.IsNullOrEmpty(line.Trim())){
                        break;
                    }
                    headers.Add(line);
                }

            }
            // code stays -1 when the status line has no match, which falls to the default case and
            // throws.
            switch (code)
            {
                case 200:
                    return;
                case 407:
                    if (!authManager.DoAuth(userName, password, headers))
                    {
                        throw new SipConnectionException("Proxy authentication failed.");
                    }
                    break;
                default:
                    throw new SipConnectionException("Proxy dose not support \"CONNECT\" method.");
            }
        }

        /// <summary>
        /// GetBytes throws if the encoded request does not fit the 8192-byte buffer; Send may
        /// accept fewer bytes than asked, so it loops until all amt bytes are written.
        /// </summary>
        private void SendConnectRequest(byte[] buffer)
        {
            string requestString = BuildConnectRequest();
            int amt = System.Text.Encoding.UTF8.GetBytes(requestString, 0, requestString.Length, buffer, 0);
            int written = 0;
            do
            {
                written += _clientSocket.Send(buffer, written, amt - written, SocketFlags.None);
            }
            while (written < amt);
        }

        /// <summary>
        /// Polls in 100 ms slices and counts only empty polls, so it returns after 50 polls without
        /// data (about 5 s of silence in total, not in a row), on a peer close, or when a full
        /// buffer makes Receive return 0. Example: a reply that arrives at once is still returned
        /// only after 50 later empty polls.
        /// </summary>
        private int ReceiveConnectResponse(byte[] buffer)
        {
            int total = 0;
            int timeout = 0;
            int maxTry = 50;
            while (timeout < maxTry)
            {
                if (_clientSocket.Poll(100000, SelectMode.SelectRead))
                {
                    int amt = _clientSocket.Receive(buffer, total, buffer.Length - total, SocketFlags.None);
                    if (amt == 0)
                    {
                        break;
                    }
                    total += amt;
                }
                else
                {
                    timeout++;
                }
            }
            return total;
        }

        public override string ToString()
        {
            return "Https Tunnel方式 － " + Tools.GetConnectionStateString(this.State);
        }

        #region SocketAsyncCallback
        /// <summary>
        /// A failure in the connect, keep-alive setup or tunnel setup clears the socket field, sets
        /// Closed and raises ConnectFailed with text from GetErrorString.
        /// </summary>
        void SocketEndConnect(IAsyncResult asyncResult)
        {
            try
            {
                _clientSocket.EndConnect(asyncResult);
                SetKeepAlive();
                // The proxy credentials are used only when the proxy answers 407.
                InitHttpsTunnel(NetworkSetting.Instance.HttpProxy.UserName, NetworkSetting.Instance.HttpProxy.Password);
                State = ConnectionState.Opened;
            }
            catch (Exception ex)
            {
                _clientSocket = null;
                State = ConnectionState.Closed;
                RaiseConnectFailed(new FailedEventArgs(ex, GetErrorString(ex)));
            }
        }

        #endregion

        #endregion


        public override SipConnectionType ConnectionType
        {
            get { return SipConnectionType.Https; }
        }
    }
}
