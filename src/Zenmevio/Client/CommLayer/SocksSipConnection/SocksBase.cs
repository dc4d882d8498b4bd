/*
 * Opens a TCP path to the server through a SOCKS 4 or SOCKS 5 proxy, reporting the outcome through
 * events. The event argument types carry the two endpoints on success and the exception on
 * failure. The base class owns the socket and the blocking helpers Exchange and Read. Each
 * subclass supplies only the handshake for its version. After Connected, SendMessage,
 * ReceiveMessage and Poll act directly on that same socket, and Close or Dispose ends it.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Zenmevio.Client.CommLayer.SocksSipConnection
{
    /// <summary>
    /// Socks连接成功时的参数
    /// </summary>
    class SocksConnectedEventArgs : EventArgs
    {
        private IPEndPoint _localEndPoint;
        private IPEndPoint _remoteEndPoint;

        public SocksConnectedEventArgs(IPEndPoint localEndPoint, IPEndPoint remoteEndPoint)
        {
            _localEndPoint = localEndPoint;
            _remoteEndPoint = remoteEndPoint;
        }

        public IPEndPoint LocalEndPoint { get { return _localEndPoint; } }
        public IPEndPoint RemoteEndPoint { get { return _remoteEndPoint; } }
    }

    /// <summary>
    /// Socks连接出错时的参数
    /// </summary>
    class SocksErrorArgs : EventArgs
    {
        private Exception _exception;

        public SocksErrorArgs(Exception exception)
        {
            _exception = exception;
        }

        public Exception Exception { get { return _exception; } }
    }

    /// <summary>
    /// A TCP stream to the server through a SOCKS proxy. Connect runs on the thread pool: it
    /// opens the socket to the proxy, runs the version's handshake (each reply waited for at most
    /// RequireTimeout seconds) and raises Connected, or Failed with the reason. Afterwards the
    /// socket carries the SIPC stream as it is.
    /// </summary>
    abstract class SocksBase : IDisposable
    {
        private SocksSipConnectionOption _option;
        private Socket _socket;

        public event EventHandler<SocksConnectedEventArgs> Connected;
        public event EventHandler<SocksErrorArgs> Failed;
        public event EventHandler<SocksErrorArgs> Error;
        public event EventHandler DisConnected;

        protected SocksBase(SocksSipConnectionOption option)
        {
            if (option == null)
            {
                throw new ArgumentNullException("option");
            }
            _option = option;
        }

        protected SocksSipConnectionOption Option
        {
            get { return _option; }
        }

        internal Socket Socket
        {
            get { return _socket; }
        }

        public void Connect(string host, int port)
        {
            // Returns before the socket exists; Socket stays null until the worker creates it, so
            // sending must wait for Connected.
            ThreadPool.QueueUserWorkItem(delegate(object state) { DoConnect(host, port); });
        }

        private void DoConnect(string host, int port)
        {
            try
            {
                _socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // During the handshake each Receive and Send waits at most RequireTimeout seconds,
                // e.g. 10 gives 10000 ms; the proxy connect itself is not bounded by these values.
                _socket.ReceiveTimeout = _option.RequireTimeout * 1000;
                _socket.SendTimeout = _option.RequireTimeout * 1000;
                _socket.Connect(_option.ProxyHost, _option.ProxyPort);
                Handshake(host, port);
                // After the handshake, reads never time out (0 means wait forever), while sends
                // get Timeout seconds.
                _socket.ReceiveTimeout = 0;
                _socket.SendTimeout = _option.Timeout * 1000;
            }
            catch (Exception ex)
            {
                // Any failure, including one from the handshake, closes the socket before Failed
                // is raised; Connected is raised outside the try, so a handler's exception does
                // not turn into Failed.
                CloseSocket();
                EventHandler<SocksErrorArgs> failed = Failed;
                if (failed != null)
                {
                    failed(this, new SocksErrorArgs(ex));
                }
                return;
            }
            EventHandler<SocksConnectedEventArgs> connected = Connected;
            if (connected != null)
            {
                connected(this, new SocksConnectedEventArgs(_socket.LocalEndPoint as IPEndPoint, _socket.RemoteEndPoint as IPEndPoint));
            }
        }

        /// <summary>
        /// Asks the proxy, on the open socket, to connect to host:port; throws when it refuses.
        /// </summary>
        protected abstract void Handshake(string host, int port);

        /// <summary>
        /// Sends a handshake message and reads the first count bytes of the reply.
        /// </summary>
        protected byte[] Exchange(SocksMessage message, int count)
        {
            // Sends the whole message, then blocks until exactly count reply bytes have arrived.
            SendMessage(message.ToBinary());
            return Read(new byte[count], 0, count);
        }

        /// <summary>
        /// Reads exactly count bytes into buffer at offset; the proxy closing first is an error.
        /// </summary>
        protected byte[] Read(byte[] buffer, int offset, int count)
        {
            // Receive may return fewer bytes than asked, so the loop advances offset until count
            // reaches 0; e.g. 8 bytes arriving as 3 and then 5 take two passes.
            while (count > 0)
            {
                int read;
                try
                {
                    read = _socket.Receive(buffer, offset, count, SocketFlags.None);
                }
                catch (SocketException ex)
                {
                    // Only a timeout is wrapped, with the Timeout code; other socket errors
                    // propagate as they are.
                    if (ex.SocketErrorCode == SocketError.TimedOut)
                    {
                        throw new SocksConnectionException("代理服务器应答超时", ex, SocksConnectionErrorCode.Timeout);
                    }
                    throw;
                }
                if (read == 0)
                {
                    throw new SocksConnectionException("代理服务器关闭了连接", SocksConnectionErrorCode.ServerFailure);
                }
                offset += read;
                count -= read;
            }
            return buffer;
        }

        public void SendMessage(byte[] buffer)
        {
            int sent = 0;
            while (sent < buffer.Length)
            {
                // Send may accept only part of the buffer, so it is called again on the remainder.
                sent += _socket.Send(buffer, sent, buffer.Length - sent, SocketFlags.None);
            }
        }

        public int ReceiveMessage(byte[] buffer)
        {
            // A single Receive: it may return fewer bytes than the buffer holds, and 0 once the
            // peer has closed.
            return _socket.Receive(buffer);
        }

        public bool Poll(int microSeconds, SelectMode mode)
        {
            return _socket.Poll(microSeconds, mode);
        }

        public void Close()
        {
            try
            {
                // A Shutdown failure is reported through Error, yet the finally block still closes
                // the socket and raises DisConnected, even when no socket was ever created.
                if (_socket != null)
                {
                    _socket.Shutdown(SocketShutdown.Both);
                }
            }
            catch (Exception ex)
            {
                EventHandler<SocksErrorArgs> error = Error;
                if (error != null)
                {
                    error(this, new SocksErrorArgs(ex));
                }
            }
            finally
            {
                CloseSocket();
                EventHandler handler = DisConnected;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
            }
        }

        private void CloseSocket()
        {
            // Read into a local once, so the check and the Close act on the same socket.
            Socket socket = _socket;
            if (socket != null)
            {
                socket.Close();
            }
        }

        public void Dispose()
        {
            // Unlike Close, this neither shuts the socket down first nor raises DisConnected.
            CloseSocket();
        }

        public override string ToString()
        {
            return string.Format("SOCKS{0} {1}:{2}", this is Socks5 ? 5 : 4, _option.ProxyHost, _option.ProxyPort);
        }
    }

    /// <summary>
    /// SOCKS 4: one connect request carrying the user name as user id.
    /// </summary>
    sealed class Socks4 : SocksBase
    {
        public Socks4(SocksSipConnectionOption option)
            : base(option)
        {
        }

        protected override void Handshake(string host, int port)
        {
            ConnectToServerSocks4Message request = new ConnectToServerSocks4Message(host, port);
            // SOCKS 4 has no password step; only the user name goes out, as the user id.
            request.UserId = Option.UserName;
            // A SOCKS 4 reply always has eight bytes, so exactly that many are read.
            ReplyRequirmentSocks4Message reply = ReplyRequirmentSocks4Message.Parse(Exchange(request, 8));
            if (!reply.Succeeded)
            {
                throw new SocksConnectionException("代理服务器拒绝连接到服务器：" + reply.Rep, SocksConnectionErrorCode.ConnectToServerError);
            }
        }
    }

    /// <summary>
    /// SOCKS 5: method choice, the user name and password step when the proxy asks for it, then
    /// the connect request.
    /// </summary>
    sealed class Socks5 : SocksBase
    {
        public Socks5(SocksSipConnectionOption option)
            : base(option)
        {
        }

        protected override void Handshake(string host, int port)
        {
            // The password method is offered only when a user name is set.
            bool hasUser = Option.UserName.Length > 0;
            SocksMethod[] methods = hasUser ? new SocksMethod[] { SocksMethod.NoAuth, SocksMethod.Password } : new SocksMethod[] { SocksMethod.NoAuth };
            ReplyQueryMethodSocks5Message method = ReplyQueryMethodSocks5Message.Parse(Exchange(new QueryMethodSocks5Message(methods), 2));
            // The password step runs only when the proxy picks it and a user name exists; a
            // Password choice without a user name falls to the next branch and fails with
            // NoAuthNotSupported.
            if (method.Method == SocksMethod.Password && hasUser)
            {
                ReplyPasswordMethodSocks5Message auth = ReplyPasswordMethodSocks5Message.Parse(Exchange(new PasswordMethodSocks5Message(Option.UserName, Option.Password), 2));
                if (!auth.Succeeded)
                {
                    throw new SocksConnectionException("代理服务器用户名或密码错误", SocksConnectionErrorCode.PasswordError);
                }
            }
            else if (method.Method != SocksMethod.NoAuth)
            {
                throw new SocksConnectionException("代理服务器不支持所提供的验证方式",
                    hasUser ? SocksConnectionErrorCode.PasswordAuthNotSupported : SocksConnectionErrorCode.NoAuthNotSupported);
            }

            // Reads five bytes first: enough to learn the address type and, for a host name, its
            // length.
            byte[] head = Exchange(new ConnectToServerSocks5Message(host, port), 5);
            ReplyRequirmentSocks5Message reply = ReplyRequirmentSocks5Message.Parse(head);
            if (!reply.Succeeded)
            {
                throw new SocksConnectionException("代理服务器拒绝连接到服务器：" + reply.Rep, SocksConnectionErrorCode.ConnectToServerError);
            }
            int length = ReplyRequirmentSocks5Message.GetLength(head, head.Length);
            // Reads and discards the rest of the reply, the bound address and port; e.g. a 10-byte
            // IPv4 reply needs 5 more. Otherwise those bytes would be the first ones read as SIPC
            // data.
            Read(new byte[length], 0, length - head.Length);
        }
    }
}
