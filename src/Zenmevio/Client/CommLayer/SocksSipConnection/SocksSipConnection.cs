/*
 * Defines the options and the connection object for reaching a SIP server through a SOCKS proxy.
 * SocksSipConnectionOption holds the proxy host, port, credentials, SOCKS version and a timeout,
 * and SocksSipConnection reads them through its Option property. Connect sets the state to
 * Connecting and hands the target to a Socks5 or Socks4 client. That client's Connected event
 * records the endpoints and switches the state to Connected, while its Failed event leads to
 * ConnectFailed. Sending, polling and receiving are forwarded to the current SOCKS client, and
 * Close waits for the client's DisConnected event before disposing it.
 */
using System;
using System.Net.Sockets;
using System.Net;

using Zenmevio.Client.Base;
using Zenmevio.Client.CommLayer.Common;
using Zenmevio.Client.Utils;
using static Zenmevio.Client.Resource.StringTable;
namespace Zenmevio.Client.CommLayer.SocksSipConnection
{
	[Serializable]
	internal sealed class SocksSipConnectionOption : SipConnectionOption
	{
		#region 属性
		private int _proxyPort;
		/// <summary>
		/// Null means no version was chosen, which makes Connect try SOCKS5 first and fall back to
		/// SOCKS4.
		/// </summary>
		private SocksVer? _ver = null;
		private string _proxyHost = string.Empty;
		private string _userName = string.Empty;
		private string _password = string.Empty;
		private int _requireTimeout = 10;
		public SocksVer? Ver
		{
			get
			{
				return _ver;
			}
			set
			{
				_ver = value;
			}
		}

		public string ProxyHost
		{
			get { return _proxyHost; }
			set
			{
                if (value == null)
                    throw new ArgumentNullException("ProxyHost");
				_proxyHost = value; 
			}
		}

		public int ProxyPort
		{
			get { return _proxyPort; }
			set { _proxyPort = value; }
		}

		public string UserName
		{
			get { return _userName; }
			set
			{
                if (value == null)
                    throw new ArgumentNullException("UserName");
				_userName = value; 
			}
		}

		public string Password
		{
			get { return _password; }
			set
			{
                if (value == null)
                    throw new ArgumentNullException("Password");
				// Unlike UserName, the password is trimmed before it is stored, so " pw " is kept
				// as "pw".
				_password = value.Trim(); 
			}
		}

		public int RequireTimeout
		{
			get{return _requireTimeout;}
			set{_requireTimeout=value;}
		}
		#endregion

		public SocksSipConnectionOption()
			: base()
		{
            // 1080 is the standard SOCKS port; the four-argument constructor sets the port
            // explicitly instead.
            ProxyPort = 1080;
        }

        public SocksSipConnectionOption(string proxyHost, int proxyPort, string username, string password)
			: base()
		{
			// Goes through the property setters, so a null host, user name or password throws
			// ArgumentNullException and the password is trimmed.
			ProxyHost = proxyHost;
			ProxyPort = proxyPort;
			UserName = username;
			Password = password;
		}
	}
	internal sealed class SocksSipConnection : ThreadSipConnectionBase
	{
		/// <summary>
		/// Replaced by every TryConnectSocks5 or TryConnectSocks4 call, so it refers to the latest
		/// attempt; it stays null until Connect runs, and the forwarding members below need it set.
		/// </summary>
		private SocksBase Client;
        private IPEndPoint _LocalEndPoint = null;
        private IPEndPoint _RemoteEndPoint = null;

		public SocksSipConnection(object context, SocksSipConnectionOption option)
			: base(context)
		{
            base.Option = option;
		}

		protected override void SendMessage(byte[] buffer)
		{
			Client.SendMessage(buffer);
		}

		protected override bool Poll(int microSeconds, SelectMode mode)
		{
			return Client.Poll(microSeconds, mode);
		}

		protected override void RegisterReceivingWaitHandle(System.Threading.AutoResetEvent waitHandle)
		{
			WatchReadable(Client.Socket, waitHandle);
		}

		protected override int ReceiveMessage(byte[] buffer)
		{
			return Client.ReceiveMessage(buffer);
		}

		public override IPEndPoint LocalEndPoint
		{
			get
			{
                // The endpoints are kept after a disconnect, so this check hides stale values once
                // the state leaves Connected.
                if (State != ConnectionState.Connected) return null;
				return _LocalEndPoint;
			}
		}

		public override IPEndPoint RemoteEndPoint
		{
			get
			{
                if (State != ConnectionState.Connected) return null;
				return _RemoteEndPoint;
			}
		}

		public override void Connect(string host, int port)
		{
            WriteConnectionLog();
            State = ConnectionState.Connecting;

			SocksVer? ver = Option.Ver;

			// An explicit Socks5 or Socks4 choice makes a single attempt whose failure goes
			// straight to DoConnectionFailed.
			if (ver == SocksVer.Socks5 && ver != null)
			{
                TryConnectSocks5(host, port, delegate(Exception ex)
                {
                    DoConnectionFailed(ex);
                });
			}
			else if (ver == SocksVer.Socks4 && ver != null)
			{
                TryConnectSocks4(host, port, delegate(Exception ex)
                {
                    DoConnectionFailed(ex);
                });
			}
			else 
            {
                // With no version set, SOCKS5 is tried first. A SocketException with NetworkDown
                // fails at once, and any other failure starts a SOCKS4 attempt, whose error is
                // then the one reported.
                TryConnectSocks5(host, port, delegate(Exception ex)
                {
                    if (ex is SocketException && (ex as SocketException).SocketErrorCode == SocketError.NetworkDown)
                    {
                        DoConnectionFailed(ex);
                    }
                    else
                    {
                        TryConnectSocks4(host, port, delegate(Exception socks4Error)
                        {
                            DoConnectionFailed(socks4Error);
                        });
                    }
                });
			}
		}
        private void WriteConnectionLog()
        {
            string logText = "ProxyHost:" + Option.ProxyHost + " ProxyPort:" + Option.ProxyPort;
            string fullText = "<ProxyHost>" + Option.ProxyHost + "</ProxyHost>\r\n"
                                   + "<ProxyPort>" + Option.ProxyPort + "</ProxyPort>";
            ClientLogger.WriteConnection("HttpSipConnection", 0, logText, fullText);
        }
        private void DoConnectionFailed(Exception ex)
        {
            // The state is reset before ConnectFailed fires, so handlers already see Disconnected.
            State = ConnectionState.Disconnected;
            RaiseConnectFailed(new FailedEventArgs(ex,ex.Message));
        }
		private void TryConnectSocks5(string host, int port, SocksErrorCallBack callBack)
		{
			Client = new Socks5(Option);
			// Handlers are attached before Client.Connect so that an event raised during that call
			// is not missed.
			Client.Connected += delegate(object sender, SocksConnectedEventArgs argu)
			{
                _LocalEndPoint = argu.LocalEndPoint;
                _RemoteEndPoint = argu.RemoteEndPoint;
                State = ConnectionState.Connected;
			};
			Client.Failed += delegate(object sender, SocksErrorArgs argu)
			{
                LogError(argu.Exception);
                if (callBack != null)
				    callBack(argu.Exception);
			};
			// Error is only logged and leaves the state unchanged, unlike Failed, which also runs
			// the callback.
			Client.Error += delegate(object sender, SocksErrorArgs argu)
			{
                LogError(argu.Exception);
			};
			Client.Connect(host,port);
		}
        private void TryConnectSocks4(string host, int port, SocksErrorCallBack callBack)
		{
			Client = new Socks4(Option);
			Client.Connected += delegate(object sender, SocksConnectedEventArgs argu)
			{
                _LocalEndPoint = argu.LocalEndPoint;
                _RemoteEndPoint = argu.RemoteEndPoint;
                State = ConnectionState.Connected;
			};
			Client.Failed += delegate(object sender, SocksErrorArgs argu)
			{
                LogError(argu.Exception);
                if (callBack != null)
                    callBack(argu.Exception);
			};
			Client.Error += delegate(object sender, SocksErrorArgs argu)
			{
                LogError(argu.Exception);
			};
			Client.Connect(host,port);
		}
        public override event EventHandler<FailedEventArgs> ConnectFailed;
        /// <summary>
        /// Copying the delegate to a local means an unsubscribe between the null check and the call
        /// cannot lead to invoking null.
        /// </summary>
        private void RaiseConnectFailed(FailedEventArgs argument)
        {
            EventHandler<FailedEventArgs> handler = this.ConnectFailed;
            if (handler != null)
            {
                handler(this, argument);
            }
        }

        public override void Close()
		{
            // Only a Connected connection is closed; in any other state the call does nothing.
            if (State != ConnectionState.Connected) return;
			base.Close();
            State = ConnectionState.DisConnecting;
			// Subscribing before Client.Close ensures the DisConnected event is caught even if it
			// is raised during the call; that handler moves the state to Disconnected and disposes
			// the client.
			Client.DisConnected += new EventHandler(Client_DisConnected);
			Client.Close();
		}

		void Client_DisConnected(object sender, EventArgs e)
		{
			State = ConnectionState.Disconnected;
			Client.Dispose();
		}

		//根据实际的渠道设置获取实际建立的渠道信息
		public SocksSipConnectionOption Option
		{
			// Yields null if the base option is not a SocksSipConnectionOption.
			get { return base.Option as SocksSipConnectionOption; }
		}

		public override string ToString()
		{
			if (Client == null)
				return ClientCommLayerString.SocksProxy + " - 未连接";
			else
				return Client.ToString() + " － " + Tools.GetConnectionStateString(State);
		}

		public override SipConnectionType ConnectionType
		{
			get { return SipConnectionType.SocksSipConnection; }
		}

		private delegate void SocksErrorCallBack(Exception ex);
	}
}
