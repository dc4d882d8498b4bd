/*
 * Keeps one IPv4 TCP socket in step with the connection states. Connect creates the socket and
 * starts an asynchronous connect. The callback sets keep-alive and moves the state to Opened,
 * which makes the base class start its I/O thread. That thread then calls back here to register a
 * receive wait handle, poll, send and receive on the same socket. Close moves the state to Closing
 * and starts an asynchronous disconnect, whose callback disposes the socket and ends at Closed.
 * Each connect failure clears the socket, sets Closed and raises ConnectFailed instead of throwing
 * to the caller.
 */
using System;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Threading;

using Zenmevio.Client.Base;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using System.Runtime.CompilerServices;
using Zenmevio.Client.CommLayer.Common;
using System.Runtime.InteropServices;

using System.IO;

namespace Zenmevio.Client.CommLayer.TcpSipConnection
{
    /// <summary>
    /// Plain TCP connection. It connects asynchronously, sets TCP keep-alive, and ties the socket
    /// to the receive event through WSAEventSelect.
    /// </summary>
    class TcpSipConnection : ThreadSipConnectionBase
    {
        /// <summary>
        /// Winsock call that binds a socket's network events to a wait handle.
        /// RegisterReceivingWaitHandle passes FdAllEvents, so the I/O thread's event is set for any
        /// of them.
        /// </summary>
        [DllImport("ws2_32.dll", SetLastError = true)]
        internal static extern SocketError WSAEventSelect(
            [In] IntPtr socketHandle,
            [In] System.Runtime.InteropServices.SafeHandle eventHandle,
            [In] AsyncEventBits lNetworkEvents
        );

        /// <summary>
        /// TCP keep-alive starts after 60 seconds of idle time and probes every second, in
        /// milliseconds.
        /// </summary>
        const int KeepAliveTime = 60000;

        const int KeepAliveInterval = 1000;

        /// <summary>
        /// Stored first in the 12-byte keep-alive block, where 1 turns keep-alive on.
        /// </summary>
        const int KeepAliveOnOff = 1;

        /// <summary>
        /// Null before Connect and after a failure or disconnect, and Connect refuses to start
        /// while it is set. Derived classes such as HTSipConnection create and use it directly.
        /// </summary>
        protected Socket _clientSocket;


        #region Constructor

        public TcpSipConnection(object context, TcpSipConnectionOption option)
            : base(context)
        {
            // A null option is rejected here because CreateClientSocket reads its Timeout through
            // the Option property.
            if (option == null)
            {
                throw new ArgumentNullException("option");
            }
            base.Option = option;
        }


        #endregion

        #region Properties

        public override IPEndPoint LocalEndPoint
        {
            // Both endpoints read null unless the state is Opened, so callers during Connecting or
            // Closing never touch a socket that may be unconnected or disposed.
            get { return this.State != ConnectionState.Opened ? null : _clientSocket.LocalEndPoint as IPEndPoint; }
        }
        public override IPEndPoint RemoteEndPoint
        {
            get { return this.State != ConnectionState.Opened ? null : _clientSocket.RemoteEndPoint as IPEndPoint; }
        }

        #endregion

        #region Method

        public override void Connect(string host, int port)
        {
            try
            {
                // A second Connect while a socket exists throws here, but the catch below reports
                // it through ConnectFailed instead of letting it reach the caller.
                if (_clientSocket != null)
                {
                    throw new SipConnectionException("试图在已经连接的对象上再次连接！");
                }
                ClientLogger.WriteConnection("TcpSipConnection", LogLevel.Debug, "");
                CreateClientSocket();
                // Connecting is set before BeginConnect so the callback's move to Opened always
                // comes after it. SocketConnected uses the field, not the socket passed as async
                // state.
                State = ConnectionState.Connecting;
                _clientSocket.BeginConnect(host, port, SocketConnected, _clientSocket);
            }
            catch (Exception ex)
            {
                // Clearing the socket and setting Closed leaves the object ready for another
                // Connect.
                _clientSocket = null;
                State = ConnectionState.Closed;
                RaiseConnectFailed(new FailedEventArgs(ex, GetErrorString(ex)));
            }
        }

        protected void CreateClientSocket()
        {
            _clientSocket = new Socket(AddressFamily.InterNetwork,SocketType.Stream,ProtocolType.Tcp);
            // KeepAliveInterval (1000) also serves here to turn the timeout in seconds into
            // milliseconds. For example, 90 gives 90000.
            _clientSocket.SendTimeout = Option.Timeout * KeepAliveInterval;
        }

        /// <summary>
        /// Maps five socket error codes to their own text. Any other code, or an exception that is
        /// not a SocketException, gets the default text.
        /// </summary>
        protected static string GetErrorString(Exception ex)
        {
            if (ex is SocketException)
            {
                switch (((SocketException)ex).SocketErrorCode)
                {
                    case SocketError.ConnectionRefused:
                        return StringTable.ClientCommLayerString.ConnectionRefusedErrorText;
                    case SocketError.NetworkDown:
                        return StringTable.ClientCommLayerString.NetworkDownErrorText;
                    case SocketError.HostDown:
                        return StringTable.ClientCommLayerString.HostDownErrorText;
                    case SocketError.HostNotFound:
                        return StringTable.ClientCommLayerString.HostNotFoundErrorText;
                    case SocketError.HostUnreachable:
                        return StringTable.ClientCommLayerString.HostUnreachableErrorText;
                    default:
                        return StringTable.ClientCommLayerString.DefaultErrorText;
                }
            }
            return StringTable.ClientCommLayerString.DefaultErrorText;
        }
        protected void SetKeepAlive()
        {
            try
            {
                // SIO_KEEPALIVE_VALS layout is three 4-byte integers: on/off, idle time, interval.
                byte[] keepAlive = new byte[12];
                byte[] optionOutValue = new byte[12];
                Buffer.BlockCopy(BitConverter.GetBytes(KeepAliveOnOff), 0, keepAlive, 0, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(KeepAliveTime), 0, keepAlive, 4, 4);
                Buffer.BlockCopy(BitConverter.GetBytes(KeepAliveInterval), 0, keepAlive, 8, 4);
                // A failure here is only logged, and the connection goes on without custom
                // keep-alive.
                _clientSocket.IOControl(IOControlCode.KeepAliveValues, keepAlive, optionOutValue);

            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        /// <summary>
        /// Runs as the BeginConnect callback. Keep-alive is set before Opened because that
        /// transition starts the I/O thread.
        /// </summary>
        void SocketConnected(IAsyncResult ar)
        {
            try
            {
                _clientSocket.EndConnect(ar);
                SetKeepAlive();
                State = ConnectionState.Opened;
            }
            catch (Exception ex)
            {
                _clientSocket = null;
                State = ConnectionState.Closed;
                RaiseConnectFailed(new FailedEventArgs(ex, GetErrorString(ex)));
            }
        }
        protected override void SendMessage(byte[] buffer)
        {
            // One Socket.Send call per buffer. A WouldBlock SocketException from it reaches the
            // I/O loop, which keeps the message pending and retries it once the socket is
            // writable.
            _clientSocket.Send(buffer);
        }

        protected override void RegisterReceivingWaitHandle(AutoResetEvent waitHandle)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                // ws2_32 is Windows only.
                WatchReadable(_clientSocket, waitHandle);
                return;
            }
            // WSAEventSelect also switches the socket to non-blocking mode, which is why sends can
            // throw WouldBlock and why reads are guarded by Poll.
            SocketError error = WSAEventSelect(_clientSocket.Handle, waitHandle.SafeWaitHandle, AsyncEventBits.FdAllEvents);
            // A failure throws inside the I/O thread's try block. The thread logs it and, with the
            // state still Opened, queues Close.
            if (error != SocketError.Success)
            {
                throw new SocketException((int)error);
            }
        }
        protected override bool Poll(int microSeconds, SelectMode mode)
        {
            try
            {
                // Any failure here, such as a disposed or cleared socket during close, is rethrown
                // as ApplicationException. The I/O loop logs it as a general error and ends.
                return _clientSocket.Poll(microSeconds, mode);
            }
            catch (Exception ex)
            { 
                throw new ApplicationException("Socket May Be Closed.",ex);
            }
        }
        protected override int ReceiveMessage(byte[] buffer)
        {
            // Returns 0 once the peer has closed, which the I/O loop treats as the end of the
            // connection.
            return _clientSocket.Receive(buffer);
        }
        /// <summary>
        /// Only an Opened connection is closed. Any other state returns at once, so repeated calls
        /// have no effect.
        /// </summary>
        public override void Close()
        {
            if (State != ConnectionState.Opened)
            {
                return;
            }
            ClientLogger.WriteGeneral("TcpSipConnection Close", DebugHelper.GetCallStackString(1));
            // The base close runs while the state is still Opened, so queued messages are reported
            // as failed before Closing is set.
            base.Close();
            // Closing wakes the I/O thread so it exits before the socket is disposed.
            State = ConnectionState.Closing;

            // Copied to a local because the disconnect callback or a failing path can set the
            // field to null at the same time.
            var socket = _clientSocket;
            if (socket != null)
            {
                try
                {
                    socket.Shutdown(SocketShutdown.Both);
                    // False means the socket is not kept for reuse; the callback disposes it.
                    socket.BeginDisconnect(false, SocketDisConnected, socket);

                }
                catch (Exception ex)
                {
                    // If Shutdown or BeginDisconnect throws, the state goes straight to Closed
                    // without waiting for the callback.
                    State = ConnectionState.Closed;
                    _clientSocket = null;
                    LogError(ex);
                }
            }
        }
        /// <summary>
        /// Whatever happens, the socket reference is cleared and the state ends at Closed.
        /// </summary>
        private void SocketDisConnected(IAsyncResult ar)
        {
            try
            {
                // Reads the field, not the async state. If the field is already null, only the
                // finally block runs.
                var socket = _clientSocket;
                if (socket != null)
                {
                    socket.EndDisconnect(ar);
                    socket.Dispose();
                }

            }
            catch (Exception e)
            {
                LogError(e);
            }
            finally
            {
                _clientSocket = null;
                State = ConnectionState.Closed;
            }
        }

        #endregion

        #region Event

        /// <summary>
        /// Synchronized makes the event's add and remove lock the instance, so handlers can be
        /// attached from several threads.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public override event EventHandler<FailedEventArgs> ConnectFailed;

        void RaiseConnectFailed(FailedEventArgs argument)
        {
            // Copied to a local so that a handler removed between the null check and the call
            // cannot cause a null invocation.
            EventHandler<FailedEventArgs> temp = ConnectFailed;
            if (temp != null)
            {
                temp(this, argument);
            }
        }
        public TcpSipConnectionOption Option
        {
            get
            {
                // The as cast gives null if the base option holds another type; the constructor
                // stores a TcpSipConnectionOption.
                return base.Option as TcpSipConnectionOption;
            }
        }

        #endregion

        #region ToString
        public override string ToString()
        {
            return StringTable.ClientCommLayerString.Tcp+" － "+Tools.GetConnectionStateString(this.State);
        } 
        #endregion

        public override SipConnectionType ConnectionType
        {
            // HTSipConnection overrides this to report Https.
            get { return SipConnectionType.Tcp; }
        }
    }
}
