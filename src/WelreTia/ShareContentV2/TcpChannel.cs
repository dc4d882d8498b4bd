/*
 * Provides a TCP transport for share-content transfers, either as a direct connection, a tunnel
 * opened with an HTTP CONNECT through a proxy, or an accepted inbound connection. TcpChannel is
 * itself the socket and reports its outcome through a CreateChannelResultDelegate.
 * TcpRelayChannelCreator uses it to reach a relay server. A sender first obtains relay endpoints
 * and a credential from a StartTransfer SIP exchange; a receiver gets them from an authorization
 * string it is given. Both then connect, exchange a binary authorization packet with the relay,
 * and complete a "ready" handshake over SIP before the single result callback fires.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Sockets;
using System.Net;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using System.Threading;
using System.IO;
using Zenmevio.Client;
namespace WelreTia.ShareContentV2
{
    /// <summary>
    /// A socket that is also an IDataChannel, so callers can use the Socket API or the interface;
    /// it may additionally own a separate listening socket created by AsyncListenAccept.
    /// </summary>
    internal class TcpChannel : Socket, IDataChannel
    {
        /// <summary>
        /// 40960 bytes, used for the kernel send and receive buffers and for the buffer that holds
        /// the proxy's CONNECT reply.
        /// </summary>
        private const int SocketBufferSize = 1024 * 20 * 2;
        private Socket _sListenning;
        private ShareContentType _channelType;
        private ChannelReceiver _receiverStream;
        private CheckDataChannelProtocolHeaderDelegate _dNeedToDiscardDataPackage;
        public TcpChannel(ShareContentType channelType) : base(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp)
        {
            this._channelType = channelType;

            SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveBuffer, SocketBufferSize);
            SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.SendBuffer, SocketBufferSize);
        }
        private string _info = string.Empty;
        /// <summary>
        /// Direct connect; the result arrives later on ConnectCallbackProc, which receives the
        /// caller's delegate through the async state.
        /// </summary>
        public void AsyncConnect(EndPoint remoteEP, CreateChannelResultDelegate callback)
        {
            _info = remoteEP.ToString();
            ClientLogger.WriteGeneral("ScV2", "TcpChannel.AsyncConnect - " + _info);
            this.BeginConnect(remoteEP, new AsyncCallback(ConnectCallbackProc), callback);
        }
        public IPEndPoint AsyncListenAccept(CreateChannelResultDelegate callback)
        {
            // The listening socket is kept in a field so Abort, Dispose and
            // TryCloseListenningSocket can close it after the peer has connected.
            _sListenning = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Port 443 is tried first; if binding fails, for example because it is in use, port 0
            // lets the OS choose a free port, and the real port is read back from LocalEndPoint.
            EndPoint localEP = new IPEndPoint(IPAddress.Any, 443);
            try
            {
                _sListenning.Bind(localEP);
            }
            catch (SocketException)
            {
                localEP = new IPEndPoint(IPAddress.Any, 0);
                _sListenning.Bind(localEP);
            }
            _sListenning.Listen(10);
            IPEndPoint localAddress = (IPEndPoint)_sListenning.LocalEndPoint;
            ClientLogger.WriteGeneral("ScV2", "TcpChannel.AsyncListenAccept - " + localAddress.ToString());
            // Passing this as the accept socket makes the incoming connection land in this
            // TcpChannel instance; the listener and the callback travel together in a two-item
            // state array.
            _sListenning.BeginAccept(this, 0, new AsyncCallback(TcpAcceptCallback), new object[] { _sListenning, callback });
            return localAddress;
        }

        /// <summary>
        /// Converts the outcome of EndConnect into a success flag or exception for the callback;
        /// the outer catch only logs, so an exception thrown by the callback itself never escapes
        /// onto the I/O thread.
        /// </summary>
        void ConnectCallbackProc(IAsyncResult result)
        {
            try
            {
                CreateChannelResultDelegate callback = (CreateChannelResultDelegate)result.AsyncState;
                Exception ex = null;
                bool succssed = false;
                try
                {
                    this.EndConnect(result);
                    succssed = true;
                }
                catch (Exception tryConnectException)
                {
                    ex = tryConnectException;
                }

                if (callback != null)
                {
                    callback(this.ChannelType, this, succssed, ex);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("ScV2", ex.ToString());
            }
        }


        /// <summary>
        /// A state that is not the expected two-item array returns without invoking any callback.
        /// The socket returned by EndAccept is not kept, because the connection already lives in
        /// this instance, which is what the callback receives.
        /// </summary>
        void TcpAcceptCallback(IAsyncResult result)
        {
            object[] objs = result.AsyncState as object[];
            if (objs == null || objs.Length != 2)
            {
                return;
            }
            Socket s = objs[0] as Socket;
            CreateChannelResultDelegate callback = objs[1] as CreateChannelResultDelegate;

            Exception ex = null;
            bool succssed = false;
            try
            {
                s.EndAccept(result);
                succssed = true;
            }
            catch(Exception tryAcceptException)
            {
                ex = tryAcceptException;
            }

            if (callback != null)
            {
                callback(this.ChannelType, this, succssed, ex);
            }
        }


        /// <summary>
        /// Connects through an HTTP proxy. An explicit proxy wins; otherwise the system (IE) proxy
        /// settings are read, and with no proxy at all it falls back to a plain direct connect.
        /// </summary>
        public void AsyncConnect(EndPoint remoteEP, WebProxy proxy, CreateChannelResultDelegate callback)
        {
            try
            {
                string proxyAddress = string.Empty;
                // Used when the proxy setting supplies no port.
                int proxtPort = 80;
                if (proxy != null)
                {
                    proxyAddress = proxy.Address.Host;
                    proxtPort = proxy.Address.Port;
                }
                else
                {
                    //如果App.config没有指定，读取IE的Proxy设置
                    int? port;
                    if (Zenmevio.Utils.IeConfig.ReadIeHttpProxySetting(out proxyAddress, out port))
                    {
                        if (port.HasValue)
                        {
                            proxtPort = port.Value;
                        }
                    }
                }

                // Records the target and proxy for ChannelInfo; the direct-connect fallback below
                // overwrites this with just the endpoint.
                _info = string.Format("{0} (Proxy={1}:{2})", remoteEP, proxyAddress, proxtPort);

                if (string.IsNullOrEmpty(proxyAddress))
                {
                    AsyncConnect(remoteEP, callback);
                }
                else
                {
                    IPAddress ipAddress;
                    if (!IPAddress.TryParse(proxyAddress, out ipAddress))
                    {
                        // A host name is resolved by DNS and only the first address is tried; an
                        // empty result becomes an ArgumentException that the catch below reports.
                        IPAddress[] ipAddresses = Dns.GetHostEntry(proxyAddress).AddressList;
                        if (ipAddresses != null && ipAddresses.Length > 0)
                        {
                            ipAddress = ipAddresses[0];
                        }
                        else
                        {
                            throw new ArgumentException("IPAddress解析失败：" + proxyAddress);
                        }
                    }
                    this.BeginConnect(ipAddress, proxtPort, new AsyncCallback(ConnectProxyCallbackProc), new object[] { remoteEP, callback });
                }
            }
            catch(Exception ex)
            {
                // Failures during proxy lookup or resolution are reported synchronously on the
                // caller's thread with success false.
                callback(this.ChannelType, this, false, ex);
            }
        }

        /// <summary>
        /// Runs after the TCP connection to the proxy; the state array carries the real relay
        /// endpoint and the caller's callback.
        /// </summary>
        void ConnectProxyCallbackProc(IAsyncResult result)
        {

            object[] objs = result.AsyncState as object[];
            if (objs == null || objs.Length != 2)
            {
                return;
            }
            IPEndPoint remoteEP = objs[0] as IPEndPoint;
            CreateChannelResultDelegate callback = objs[1] as CreateChannelResultDelegate;

            try
            {
                this.EndConnect(result);

                // The CONNECT request and the wait for its reply are blocking calls on the
                // callback thread; the relay connection is usable only after the proxy answers
                // with status 200.
                this.Send(Encoding.UTF8.GetBytes(BuildConnectRequest(remoteEP)));

                byte[] buffer = new byte[SocketBufferSize];
                int size = ReceiveConnectResponse(buffer);
                if (size <= 0)
                {
                    throw new TimeoutException("连接到Proxy超时！");
                }
                int code = ParseResponse(Encoding.UTF8.GetString(buffer, 0, size));
                if (code != 200)
                {
                    throw new Exception("Proxy dose not support \"CONNECT\" method.");
                }

                if (callback != null)
                {
                    // Success is reported as TcpRelay rather than the constructor's channel type.
                    callback(ShareContentType.TcpRelay, this, true, null);
                }
            }
            catch (Exception ex)
            {
                if (callback != null)
                {
                    callback(this.ChannelType, this, false, ex);
                }
                // On any failure the callback is told first and then the socket is closed, so the
                // channel handed to the callback is not reusable.
                this.Close();
            }
        }
        /// <summary>
        /// CONNECT 203.0.113.10:80 HTTP/1.1
        /// </summary>
        /// <param name="endpoint"></param>
        /// <returns></returns>
        private string BuildConnectRequest(IPEndPoint endpoint)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("CONNECT {0}:{1} HTTP/1.1\r\n", endpoint.Address.ToString(), endpoint.Port);

            WebHeaderCollection headers = new WebHeaderCollection();
            headers.Add(HttpRequestHeader.Accept, "*/*");
            headers.Add(HttpRequestHeader.ContentType, "text/html");
            headers.Add("Proxy-Connection", "Keep-Alive");
            headers.Add(HttpRequestHeader.ContentLength, "0");

            // WebHeaderCollection.ToString emits each header as "Name: value\r\n" followed by an
            // empty line, which ends the request.
            sb.Append(headers.ToString());

            return sb.ToString();
        }

        /// <summary>
        /// Polls in 100 ms steps and accumulates bytes into buffer from offset 0. Until the first
        /// bytes arrive it allows 50 empty polls (about 5 s); a closed connection ends the loop
        /// early. Returns the total read, 0 meaning nothing came.
        /// </summary>
        private int ReceiveConnectResponse(byte[] buffer)
        {
            int size = 0;
            int timeoutCount = 0;
            int wueue = 50;
            while (timeoutCount < wueue)
            {
                if (this.Poll(100000, SelectMode.SelectRead))
                {
                    int n = this.Receive(buffer, size, buffer.Length - size, SocketFlags.None);
                    if (n == 0)
                    {
                        //对方关闭了连接
                        break;
                    }
                    // On the first data the limit shrinks to 10 more empty polls: e.g. data after
                    // 3 idle polls sets the limit to 13, so about 1 s of silence after that ends
                    // the read.
                    if (wueue == 50)
                    {
                        wueue = timeoutCount + 10;
                    }
                    size += n;
                }
                else
                {
                    timeoutCount += 1;
                }
                continue;
            }
            return size;
        }

        /// <summary>
        /// HTTP/1.1 501 Not Implemented
        /// Server: proxy
        /// Date: Thu, 24 Feb 2011 08:46:57 GMT
        /// </summary>
        private int ParseResponse(string response)
        {
            int code = -1;
            using (StringReader reader = new StringReader(response))
            {
                string line = reader.ReadLine();
                // Only the first line is examined, taking the first three-digit number with spaces
                // on both sides, e.g. "HTTP/1.1 200 Connection established" gives 200; no match
                // leaves -1.
                System.Text.RegularExpressions.Regex regSW= new System.Text.RegularExpressions.Regex(@" +(?'StatusCode'\d{3}) +");
                System.Text.RegularExpressions.Match m = regSW.Match(line);
                if (m.Success)
                {
                    string codeValue = m.Groups["StatusCode"].Value;
                    if (false == int.TryParse(codeValue, out code))
                    {
                        code = -1;
                    }
                }
            }
            return code;
        }

        #region IDataChannel
        public string ChannelInfo
        {
            get { return _info; }
        }

        public ShareContentType ChannelType
        {
            get
            {
                return this._channelType;
            }
        }

        /// <summary>
        /// Creates one ChannelReceiver per channel on first use, under a lock on this instance, so
        /// concurrent callers share the same receiver.
        /// </summary>
        private ChannelReceiver InnerReceiverStream
        {
            get
            {
                lock (this)
                {
                    if (this._receiverStream == null)
                    {
                        this._receiverStream = new ChannelReceiver(this);
                    }
                    return this._receiverStream;
                }
            }
        }

        public int Receive(byte[] buffer, int size)
        {
            return Receive(buffer, 0, size);
        }
        public int Receive(byte[] buffer, int offset, int size)
        {
            return base.Receive(buffer, offset, size, SocketFlags.None);
        }

        /// <summary>
        /// Reads the data of one session through the shared ChannelReceiver instead of reading the
        /// socket directly.
        /// </summary>
        public int ReceiveSessionData(Guid session, byte[] buffer, int offset, int size)
        {
            ChannelReceiver cr = InnerReceiverStream;
            return cr.Read(session, buffer, offset, size);
        }

        public int Send(byte[] buffer, int size)
        {
            return Send(buffer, 0, size);
        }
        public int Send(byte[] buffer, int offset, int size)
        {
            return base.Send(buffer, offset, size, SocketFlags.None);
        }
        /// <summary>
        /// Closes both the listening socket, if any, and this connection.
        /// </summary>
        public void Abort()
        {
            TryCloseListenningSocket();
            this.Close();
        }
        /// <summary>
        /// Disposal also releases the listening socket, which the base Socket does not know about.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            TryCloseListenningSocket();
            base.Dispose(disposing);
        }

        public CheckDataChannelProtocolHeaderDelegate NeedToDiscardDataPackage
        {
            get
            {
                return _dNeedToDiscardDataPackage;
            }
            set
            {
                _dNeedToDiscardDataPackage = value;
            }
        }

        /// <summary>
        /// Reads the field once into a local, ignores errors from Close and clears the field, so
        /// repeated calls do nothing more.
        /// </summary>
        public void TryCloseListenningSocket()
        {
            Socket s = _sListenning;
            if (s != null)
            {
                try
                {
                    s.Close();
                }
                catch { }
                _sListenning = null;
            }
        }
        #endregion
        #region IDataChannel Members

        /// <summary>
        /// The explicit interface members forward to the Socket implementations, making the
        /// interface and the socket behave the same.
        /// </summary>
        int IDataChannel.Receive(byte[] buffer)
        {
            return base.Receive(buffer);
        }

        int IDataChannel.Send(byte[] buffer)
        {
            return base.Send(buffer);
        }

        bool IDataChannel.Poll(int microSeconds, SelectMode mode)
        {
            return this.Poll(microSeconds, mode);
        }

        void IDataChannel.Close()
        {
            this.Close();
        }
        #endregion
    }

    /// <summary>
    /// Builds a relay-server channel for one file transfer on a SIP dialog and reports exactly one
    /// result through the stored callback, unless aborted.
    /// </summary>
    internal class TcpRelayChannelCreator : IDataChannelCreator
    {
        private Dialog _dialog;
        private IDataChannel _channel;
        private CreateChannelResultDelegate _callBack;
        /// <summary>
        /// Once set, every step returns early and DoCallBack stays silent.
        /// </summary>
        private bool _aborted = false;

        /// <summary>
        /// True for the sending side; this decides whether completion waits for the peer's "ready"
        /// or sends our own.
        /// </summary>
        private bool _sender;
        private bool _gzip;
        public bool Gzip
        {
            get
            {
                return _gzip;
            }
            internal set
            {
                _gzip = value;
            }
        }

        /// <summary>
        /// Package and Gzip become bit 7 and bit 0 of byte 2 in the authorization packet.
        /// </summary>
        private bool _package = true;
        public bool Package
        {
            get
            {
                return _package;
            }
            internal set
            {
                _package = value;
            }
        }
        private Guid _fileId;
        private uint _fileLength;
        /// <summary>
        /// Dot-separated pair of unsigned numbers, e.g. "123.456", filled by
        /// AnalyseAuthorizationHeader and written into the last 8 bytes of the authorization
        /// packet.
        /// </summary>
        private string _credential;
        private int _maxRate;

        /// <summary>
        /// Relay endpoints from the authorization header; AsyncConnectRelayServer picks from them
        /// by login connection type.
        /// </summary>
        private List<IPEndPoint> _endPoints = new List<IPEndPoint>();

        private TcpRelayChannelCreator(Dialog dialog)
        {
            this._dialog = dialog;
        }

        public static TcpRelayChannelCreator CreateInstance(Dialog dialog)
        {
            return new TcpRelayChannelCreator(dialog);
        }

        #region Interface Implements
        /// <summary>
        /// Subscribes to dialog share-content events before sending StartTransfer, so a peer
        /// "ready" that comes during setup is still recorded.
        /// </summary>
        public void AsyncCreateSender(Guid fileId, uint fileLength, CreateChannelResultDelegate callback)
        {
            this._sender = true;
            this._callBack = callback;
            this._fileId = fileId;
            this._fileLength = fileLength;
            this._dialog.ShareContentInfoReceived += new EventHandler<ShareContentInfoEventArgs>(_dialog_ShareContentInfoReceived);
            //开始创建通道
            AsyncStartTransfer();
        }

        /// <summary>
        /// The receiver already holds the authorization string, so it skips StartTransfer and
        /// connects at once; parsing or connect-setup errors become a failed callback.
        /// </summary>
        public void AsyncCreateReceiver(Guid fileId, uint fileLength, string auth, CreateChannelResultDelegate callback)
        {
            this._sender = false;
            this._callBack = callback;
            this._fileId = fileId;
            this._fileLength = fileLength;
            try
            {
                this._dialog.AnalyseAuthorizationHeader(auth, this._endPoints, out _credential);
                AsyncConnectRelayServer();
            }
            catch (Exception ex)
            {
                DoCallBack(false, ex);
            }
        }
        #endregion
        /// <summary>
        /// Does nothing when this creator produced the channel that was selected. Otherwise it
        /// drops the callback, unsubscribes and disposes its channel; the object casts compare
        /// references only.
        /// </summary>
        public void Abort(IDataChannel selectedChannel)
        {
            if ((object)_channel != (object)selectedChannel)
            {
                ClientLogger.WriteGeneral("ScV2", "TcpRelayChannelCreator.Abort...");
                this._aborted = true;
                this._callBack = null;
                this._dialog.ShareContentInfoReceived -= new EventHandler<ShareContentInfoEventArgs>(_dialog_ShareContentInfoReceived);
                if (_channel != null)
                {
                    _channel.Dispose();
                    _channel = null;
                }
            }
        }
        /// <summary>
        /// Logs any exception, then invokes the callback at most once by clearing it after use, and
        /// stops listening for dialog events.
        /// </summary>
        private void DoCallBack(bool successed, Exception ex)
        {
            if (ex != null)
            {
                ClientLogger.WriteException(ex);
            }

            if (this._aborted)
            {
                return;
            }
            if (this._callBack != null)
            {
                this._callBack(ShareContentType.TcpRelay, this._channel, successed, ex);
                this._callBack = null;
            }
            this._dialog.ShareContentInfoReceived -= new EventHandler<ShareContentInfoEventArgs>(_dialog_ShareContentInfoReceived);
        }

        /// <summary>
        /// Sends a SIP "S" request carrying a StartTransfer event and the file id; send failure and
        /// response timeout both end in a failed callback.
        /// </summary>
        private void AsyncStartTransfer()
        {
            if (_aborted) return;

            SipRequest request = this._dialog.Owner.CreateSipRequest("S", this._dialog.CallId, this._dialog.NextCSeq);
            request.Message.AddHeader(new Zenmevio.Base.Sipc.SipcEventHeader("StartTransfer"));
            request.Message.AddHeader(new Zenmevio.Base.Sipc.SipcMessageIDHeader(this._fileId.ToString()));

            request.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(AsyncStartTransfer_FinalResponseReceived);
            request.SendMessageFailed += delegate(object sender, FailedEventArgs e)
            {
                DoCallBack(false, new Exception("StartTransfer发送失败"));
            };
            request.WaitResponseTimeout += delegate(object sender, EventArgs e)
            {
                DoCallBack(false, new TimeoutException("StartTransfer超时"));
            };
            WelreTia.ErrorHelper.HandleSendRequestErrorAndTimeout(request);

            this._dialog.SendSipMessage(request);
        }

        /// <summary>
        /// A final response must be OK and carry an Authorization header, from which the endpoints
        /// and credential are parsed before connecting; any exception becomes a failed callback.
        /// </summary>
        void AsyncStartTransfer_FinalResponseReceived(object sender, SipResponseReceivedEventArgs e)
        {
            try
            {
                if (_aborted) return;
                if (!e.Response.IsOK)
                {
                    throw new Exception("StartTransfer发送失败：" + e.Response.Message.StatusCode.ToString());
                }
                if (e.Response.Message.Authorization == null)
                {
                    throw new ArgumentNullException("StartTransfer Response, AuthorizationHeader Null");
                }
                this._dialog.AnalyseAuthorizationHeader(e.Response.Message.Authorization.Value, this._endPoints, out _credential);
                AsyncConnectRelayServer();
            }
            catch (Exception ex)
            {
                DoCallBack(false, ex);
            }
        }

        /// <summary>
        /// With TCP login the first endpoint is used directly. With Https login the first port-443
        /// endpoint is tried through the configured proxy, else the first endpoint directly.
        /// Exceptions thrown here, including an empty endpoint list, reach the callers' catch
        /// blocks.
        /// </summary>
        private void AsyncConnectRelayServer()
        {
            if (_aborted) return;

            TcpChannel selectedChannel = null;
            if (_dialog.Owner.SipConnection.ConnectionType == SipConnectionType.TCP)
            {
                ClientLogger.WriteGeneral(string.Format("TcpRelay:尝试TCP连接{0}:{1}", this._endPoints[0].Address.ToString(), this._endPoints[0].Port));

                //直接使用TCP方式连接
                selectedChannel = new TcpChannel(ShareContentType.TcpRelay);
                selectedChannel.AsyncConnect(this._endPoints[0], this.ConnectCallback);
            }
            else if (_dialog.Owner.SipConnection.ConnectionType == SipConnectionType.Https)
            {
                foreach (IPEndPoint endpoint in this._endPoints)
                {
                    if (endpoint.Port == 443)
                    {
                        //连接
                        ClientLogger.WriteGeneral(string.Format("TcpRelay:尝试Https tunnel连接{0}:{1}", endpoint.Address.ToString(), endpoint.Port));


                        selectedChannel = new TcpChannel(ShareContentType.TcpRelay);
                        // A null or non-WebProxy proxy makes TcpChannel fall back to the system
                        // proxy settings.
                        selectedChannel.AsyncConnect(endpoint, ConnectionFactory.WebProxy as WebProxy, this.ConnectCallback);
                        break;
                    }
                }

                if (selectedChannel == null && this._endPoints.Count > 0)
                {
                    //无法用HTTPS方式HTTPS访问服务器，直接尝试TCP方式直接访问服务器
                    ClientLogger.WriteGeneral(string.Format("TcpRelay:尝试TCP直连{0}:{1}", this._endPoints[0].Address.ToString(), this._endPoints[0].Port));

                    //直接使用TCP方式连接
                    selectedChannel = new TcpChannel(ShareContentType.TcpRelay);
                    selectedChannel.AsyncConnect(new IPEndPoint(this._endPoints[0].Address, this._endPoints[0].Port), this.ConnectCallback);
                    
                }
            }
            else
            {
                throw new Exception("只有TCP或者HTS登录方式可以尝试TCP Relay 文件传输方式");
            }

            // Reached with Https login and no endpoints at all.
            if (selectedChannel == null)
            {
                throw new Exception("TCP Relay 文件传输方式, 没有找到合适的传输方式");
            }
        }

        /// <summary>
        /// Receives the TcpChannel's connect result; on success it authorizes synchronously, then
        /// completes according to role.
        /// </summary>
        private void ConnectCallback(ShareContentType channelType, IDataChannel channel, bool succssed, Exception failedEx)
        {
            try
            {
                if (_aborted) return;

                if (!succssed)
                {
                    DoCallBack(false, failedEx);
                }
                else
                {
                    _channel = channel;
                    // Authorization must finish before _meReady is set, because the peer "ready"
                    // handler treats _meReady as meaning the channel is usable.
                    DoAuthorize(); 
                    _meReady = true;
                    // A sender whose peer is not yet ready finishes later in
                    // _dialog_ShareContentInfoReceived.
                    if (_sender && _remoteReady)
                    {
                        ClientLogger.WriteGeneral("TcpRelay，接收方已经ready， 发送方callback succssed!");
                        DoCallBack(true, null);
                    }
                    else if (!_sender)
                    {
                        AsyncSendFileReady();
                    }
                }
            }
            catch (Exception ex)
            {
                DoCallBack(false, ex);
            }
        }

        /// <summary>
        /// Sends the 36-byte authorization packet and expects a 28-byte reply in a single Receive.
        /// Any other length, a closed connection or a nonzero byte 24 throws, which ConnectCallback
        /// turns into a failed callback.
        /// </summary>
        private void DoAuthorize()
        {
            if (_aborted) return;

            //1.发送Authorization数据包
            byte[] buffer = BuildAuthorizationBuffer();
            this._channel.Send(buffer);

            //2.收取授权结果包
            buffer = new byte[28];
            int n = this._channel.Receive(buffer);
            if (n == 0)
            {
                throw new Exception("Tcp Relay Authorize: 服务器断开了连接！");
            }

            ClientLogger.WriteGeneral("TcpRealy 已经和server建立连接并且验证通过,收到字节数:" + n.ToString());
            byte errorCode = 0;
            if (n == 28)
            {
                errorCode = buffer[24];
            }
            else
            {
                throw new Exception("Relay Server, Credential验证失败,返回了字节数：" + n.ToString());
            }
            if (errorCode != 0)
            {
                throw new Exception("Relay Server, Credential验证失败");
            }

            // Bytes 25 to 27 fill the top three bytes of the rate and the low byte stays 0, e.g.
            // 00 01 00 gives 65536.
            this._maxRate = (buffer[25] << 24) | (buffer[26] << 16) | (buffer[27] << 8);
        }

        /// <summary>
        /// Layout: bytes 0 to 3 fixed header with flags in byte 2, 4 to 7 file length, 8 to 23 file
        /// id, 24 to 27 owner Sid, 28 to 35 the two credential numbers; integers use BitConverter's
        /// machine byte order.
        /// </summary>
        private byte[] BuildAuthorizationBuffer()
        { 
            byte[] buffer = new byte[36];
            buffer[0] = 0x91;
            buffer[1] = 1;
            // e.g. Package true and Gzip false gives 0x80; both true gives 0x81.
            buffer[2] = Convert.ToByte(((this._package ? 1 : 0) << 7) | (this.Gzip ? 1 : 0));
            buffer[3] = 12;
            byte[] segment = BitConverter.GetBytes(this._fileLength);
            Array.Copy(segment, 0, buffer, 4, 4);
            
            segment = this._fileId.ToByteArray();
            Array.Copy(segment, 0, buffer, 8, 16);

            uint sid = (uint)this._dialog.Owner.Sid;
            segment = BitConverter.GetBytes(sid);
            Array.Copy(segment, 0, buffer, 24, 4);

            // A credential without a dot or with non-numeric parts throws here, failing the
            // channel.
            string[] firstLastCredential =  this._credential.Split('.');
            segment = BitConverter.GetBytes(Convert.ToUInt32(firstLastCredential[0]));
            Array.Copy(segment, 0, buffer, 28, 4);

            segment = BitConverter.GetBytes(Convert.ToUInt32(firstLastCredential[1]));
            Array.Copy(segment, 0, buffer, 32, 4);
            return buffer;
        }

        /// <summary>
        /// Receiver side: tells the peer over SIP that the relay channel is ready and reports
        /// success once the peer answers OK.
        /// </summary>
        private void AsyncSendFileReady()
        {
            if (_aborted) return;
            SipRequest reqReady = BuildSendFileRequest("ready");
            reqReady.FinalResponseReceived += 
                delegate(object sender, SipResponseReceivedEventArgs e)
                {
                    if (e.Response.IsOK)
                    {
                        ClientLogger.WriteGeneral("TcpRelay，接收方发送Ready完成， callback succssed!");
                        this._meReady = true;
                        this.DoCallBack(true, null);
                    }
                    else
                    {
                        this.DoCallBack(false, new Exception("发送ready失败:" + e.Response.Message.StatusCode.ToString()));
                    }
                };

            reqReady.SendMessageFailed += delegate(object sender, FailedEventArgs e)
            {
                this.DoCallBack(false, e.FailedException);
            };
            reqReady.WaitResponseTimeout +=
                delegate(object sender, EventArgs e)
                {
                    this.DoCallBack(false, new TimeoutException("Tcp Relay: 发送 ready 超时！"));
                };
            this._dialog.SendSipMessage(reqReady);
        }

        /// <summary>
        /// Builds an "IN" request for this dialog with an optional To header, the file id header
        /// and a body naming the action and the file.
        /// </summary>
        private SipRequest BuildSendFileRequest(string action)
        {
            SipRequest req = this._dialog.Owner.CreateSipRequest("IN", this._dialog.CallId, this._dialog.NextCSeq);
            if (!string.IsNullOrEmpty(this._dialog.To))
            {
                req.Message.AddHeader(new Zenmevio.Base.Sipc.SipcToHeader(this._dialog.To));
            }
            req.Message.AddHeader(new Zenmevio.Base.Sipc.SipcMessageIDHeader(this._fileId.ToString()));
            StringWriter sw = new StringWriter();
            Zenmevio.Utils.XmlHelper.CreateXmlWriterForSipMessage(sw, action, 
                delegate(System.Xml.XmlWriter writer, object context)
                {
                    // The action string arrives as the context argument, i.e. the action passed to
                    // BuildSendFileRequest.
                    writer.WriteAttributeString("action", context as string);
                    writer.WriteStartElement("file");
                    writer.WriteAttributeString("id", this._fileId.ToString());
                    writer.WriteEndElement();
                }
                , "share-content");
            req.Message.Body = sw.ToString();
            return req;
        }

        #region VM -> MI
        /// <summary>
        /// Sender-side readiness flags: _remoteReady is set by the peer's "ready", _meReady after a
        /// successful authorization; success needs both, whichever is set second.
        /// </summary>
        private bool _remoteReady;
        private bool _meReady;

        /// <summary>
        /// Ignores events for other files; the first event for this file unsubscribes the handler
        /// whatever its action.
        /// </summary>
        void _dialog_ShareContentInfoReceived(object sender, ShareContentInfoEventArgs e)
        {
            if (_aborted) return;
            if (e.FileId != this._fileId.ToString())
            {
                return;
            }
            switch (e.Action)
            {
                case "ready":
                    this._remoteReady = true;
                    if (_meReady)
                    {
                        // When our side is already authorized, success is posted to the thread
                        // pool, so the callback does not run on the dialog's event thread.
                        ThreadPool.QueueUserWorkItem(delegate(object o)
                        {
                            ClientLogger.WriteGeneral("TcpRelay，发送方收到了接收方的Ready， callback succssed!");
                            DoCallBack(true, null);
                        });
                    }
                    break;
            }
            this._dialog.ShareContentInfoReceived -= new EventHandler<ShareContentInfoEventArgs>(_dialog_ShareContentInfoReceived);
        }
        #endregion
    }
}
