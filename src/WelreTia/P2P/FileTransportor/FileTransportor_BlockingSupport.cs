/*
 * Provides the process-wide P2PManager singleton and an integer event-args type used for transfer
 * percentages. P2PManager races TCP connections to every known address of a remote peer and keeps
 * the first one whose token exchange succeeds. It picks the STUN server host and port from the
 * user's configuration, a debug setting or a built-in default. It starts or stops a LAN listener
 * as the local user goes online or offline. LocalUser must be assigned before LocalPeer is read,
 * or before the STUN lookup has to read the configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Net;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Threading;
using WelreTia.P2P.ICE;
using WelreTia.P2P.BlockingTransportor;
using Zenmevio.Client;
using Zenmevio.Client.Utils;

namespace WelreTia.P2P.FileTransportor
{
    /// <summary>
    /// Carries one immutable integer. FileTransportorBase uses it for progress percentages from 0
    /// to 100.
    /// </summary>
    public class IntEventArgs : EventArgs
    {
        private readonly int value;

        public int Value
        {
            get
            {
                return this.value;
            }
        }

        public IntEventArgs(int value)
        {
            this.value = value;
        }
    }

    public class P2PManager
    {
        /// <summary>
        /// Milliseconds TryTcpConnect waits for any endpoint to finish connecting and verifying its
        /// token.
        /// </summary>
        private const int TryTcpConnectTimeout = 6000;

        int currentTransportingID;

        /// <summary>
        /// 尝试快速地建立一个TCP连接。当连接建立失败时，返回null。
        /// </summary>
        /// <param name="allRemoteEndPoint">远程的ｉｐ地址集合</param>
        /// <param name="token">建立连接的令牌，用于验证操作正确</param>
        public Socket TryTcpConnect(Peer remote, List<IPEndPoint> allRemoteEndPoint, string port, byte[] token)
        {
            // No endpoints, or an empty or unparseable port, returns null without any attempt.
            // Port 0 is treated the same way.
            if (allRemoteEndPoint == null || allRemoteEndPoint.Count <= 0 || String.IsNullOrEmpty(port))
            {
                return null;
            }

            int remotePort = 0;
            try
            {
                remotePort = int.Parse(port);
            }
            catch { }
            if (remotePort == 0)
            {
                return null;
            }

            ClientLogger.WriteGeneral("P2P", "开始尝试建立对方的TCP连接");

            // Tokens are compared as GUIDs, so both the sent token and the reply must be 16 bytes.
            // A token of any other length makes new Guid throw; the callback's catch absorbs this,
            // and that endpoint never wins.
            int GuidLength = 16;
            Socket fastSocket = null;
            Object socketLock = new object();
            ManualResetEvent mre = new ManualResetEvent(false);

            foreach (IPEndPoint remoteEndPoint in allRemoteEndPoint)
            {
                // Every endpoint is tried in parallel with an IPv4 TCP socket. Only each
                // endpoint's address is used; the port comes from the port argument.
                Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                s.BeginConnect(remoteEndPoint.Address, remotePort, asyncResult =>
                {
                    // 选出最快的连接

                    try
                    {
                        s.EndConnect(asyncResult);
                        if (!s.Connected)
                        {
                            return;
                        }

                        ClientLogger.WriteGeneral("P2P",
                            string.Format("建立的连接 LocalEndPoint({0})  RemoteEndPoint({1}) ", s.LocalEndPoint.ToString(),
                                          s.RemoteEndPoint.ToString()));

                        // 发送对方的token，双方用于确认是否是同一会话
                        byte[] bT = token;
                        int sendsize = 0;
                        // Send may accept fewer bytes than requested, so the loop continues from
                        // the offset until the whole token is written.
                        while (sendsize < bT.Length)
                        {
                            sendsize += s.Send(bT, sendsize, bT.Length - sendsize, SocketFlags.None);
                        }
                        // 接收对方的Token VALUE
                        byte[] buff = new byte[GuidLength];
                        // A single Receive of up to 16 bytes, which are then compared with the
                        // token that was sent.
                        s.Receive(buff);
                        Guid g1 = new Guid(bT);
                        Guid g2 = new Guid(buff);
                        // The peer must echo the same token, which shows both ends belong to the
                        // same connection request.
                        if (g1 == g2)
                        {
                            // 确认收到了对方的token value，连接建立完成
                            lock (socketLock)
                            {
                                // Under socketLock, the first verified socket is kept and releases
                                // the waiting thread. A socket verified later is disconnected and
                                // closed.
                                if (fastSocket == null)
                                {
                                    // 连接建立完成，设置连接结束标志。
                                    fastSocket = s;
                                    mre.Set();
                                }
                                else
                                {
                                    // 当前建立的连接慢了，不需要了
                                    try
                                    {
                                        s.Disconnect(false);
                                        s.Close();
                                    }
                                    catch
                                    {
                                    }
                                }
                            }
                        }
                    }
                    catch { }
                }, null); // s.BeginConnect
            } // foreach

            // 阻塞当前线程，直到最快的连接已经建立完成
            mre.WaitOne(TryTcpConnectTimeout, true);

            // After up to 6,000 ms, the result is whichever socket was chosen by then, or null if
            // none verified in time.
            if (fastSocket != null)
            {
                ClientLogger.WriteGeneral("P2P",
                                          string.Format("建立最快的连接 LocalEndPoint({0})  RemoteEndPoint({1}) ",
                                                        fastSocket.LocalEndPoint.ToString(),
                                                        fastSocket.RemoteEndPoint.ToString()));
            }
            else
            {
                ClientLogger.WriteGeneral("P2P", "TCP连接对方失败");
            }

            return fastSocket;
        } // TryTcpConnect()

        /// <summary>
        /// Returns true when the address equals the address of any endpoint reported for the local
        /// network interfaces.
        /// </summary>
        private bool IsLocalPeer(IPAddress add)
        {
            IList<IPEndPoint> lcoalEndpoints = P2PSessionFinder.GetLocalNetworkInterfaceEndpoints(0);

            foreach (var localep in lcoalEndpoints)
            {
                if (add.Equals(localep.Address))
                {
                    return true;
                }
            }

            return false;
        }

        #region Stun

        /// <summary>
        /// Matches host:port pairs, each optionally followed by ';'. For example,
        /// "hostA:3478;hostB:3479" yields two matches. The host is any run without ':' or ';', and
        /// the port is digits.
        /// </summary>
        private const string StunGroups = "([^:;]+):(\\d+);?";

        /// <summary>
        /// Immutable host and port of a STUN server, with a built-in default and an optional debug
        /// override.
        /// </summary>
        internal class StunUnit
        {
            public const string DefaultHost = "stunserver.org";
            public const int DefaultPort = 3478;
            static readonly StunUnit _default = new StunUnit(DefaultHost, DefaultPort);

            /// <summary>
            /// Computed once when the type is first used, so later changes to the debug setting are
            /// not seen.
            /// </summary>
            static readonly StunUnit _debug = GetDebugStunUnit();

            private readonly string host;
            private readonly int port;

            public static StunUnit Default
            {
                get
                {
                    return _default;
                }
            }

            public static StunUnit Debug
            {
                get
                {
                    return _debug;
                }
            }

            static StunUnit GetDebugStunUnit()
            {
                if (string.IsNullOrEmpty(FixedClientSetting.Instance.Debug_STUNServerUrl))
                {
                    return null;
                }
                // The debug setting must split into exactly two parts on ':'. "host:3478" gives
                // host and 3478, while no colon or extra colons give null. A non-numeric port
                // falls back to DefaultPort.
                var hostAndPort = FixedClientSetting.Instance.Debug_STUNServerUrl.Split(':');
                if (hostAndPort.Length != 2)
                {
                    return null;
                }
                int port;
                if (!int.TryParse(hostAndPort[1], out port))
                {
                    port = DefaultPort;
                }
                return new StunUnit(hostAndPort[0], port);
            }


            public StunUnit(string host, int port)
            {
                this.host = host;
                this.port = port;
            }

            public String Host
            {
                get
                {
                    return host;
                }
            }

            public int Port
            {
                get
                {
                    return port;
                }
            }
        }

        /// <summary>
        /// Raw server list, read from the local user's configuration whenever a lookup finds
        /// stunServers empty.
        /// </summary>
        private string stunUrls;

        readonly Regex stunGroupsRegex;

        private User localUser;


        private void OnApplicationExit(object sender, EventArgs e)
        {
            if (mclistener != null)
            {
                mclistener.Stop();
                mclistener = null;
            }
        }

        /// <summary>
        /// Parsed STUN servers in configuration order. Also the lock for lazy loading.
        /// </summary>
        readonly List<StunUnit> stunServers;

        private P2PManager()
        {
            this.stunServers = new List<StunUnit>();
            this.stunGroupsRegex = new Regex(StunGroups);
            // The LAN listener is stopped when the application exits.
            Application.ApplicationExit += new EventHandler(OnApplicationExit);
        }

        StunUnit FirstStunUnit
        {
            get
            {
                // Fast path without the lock. The check repeats inside the lock so only one caller
                // parses the configuration.
                if (this.stunServers.Count > 0)
                {
                    return this.stunServers[0];
                }
                lock (this.stunServers)
                {
                    if (this.stunServers.Count > 0)
                    {
                        return this.stunServers[0];
                    }
                    // Requires LocalUser to be set. An empty string, or one with no valid pair,
                    // returns null, and the next read tries the configuration again.
                    this.stunUrls = localUser.Configuration.SystemSetting.ServerUriSetting.UriStun;
                    if (string.IsNullOrEmpty(this.stunUrls))
                    {
                        return null;
                    }
                    this.ParseStunUrls();
                    if (this.stunServers.Count > 0)
                    {
                        return this.stunServers[0];
                    }
                }
                return null;
            }
        }

        public string StunHost
        {
            get
            {
                // Priority: the first configured server when no debug URL is set, then a valid
                // debug URL, then the default. A debug URL that is set but malformed leaves Debug
                // null, so the default is used even when configured servers exist.
                if (this.FirstStunUnit != null 
                    && string.IsNullOrEmpty(FixedClientSetting.Instance.Debug_STUNServerUrl))
                {
                    return this.FirstStunUnit.Host;
                }

                if (StunUnit.Debug != null)
                {
                    return StunUnit.Debug.Host;
                }

                return StunUnit.DefaultHost;
            }
        }

        public int StunPort
        {
            get
            {
                // Chosen by the same rules as StunHost.
                if (this.FirstStunUnit != null
                    && string.IsNullOrEmpty(FixedClientSetting.Instance.Debug_STUNServerUrl))
                {
                    return this.FirstStunUnit.Port;
                }

                if (StunUnit.Debug != null)
                {
                    return StunUnit.Debug.Port;
                }

                return StunUnit.DefaultPort;
            }
        }

        private void ParseStunUrls()
        {
            if (string.IsNullOrEmpty(this.stunUrls))
            {
                return;
            }
            MatchCollection matches = this.stunGroupsRegex.Matches(this.stunUrls);
            foreach (Match m in matches)
            {
                try
                {
                    // A port whose digits overflow int makes int.Parse throw, and that pair is
                    // skipped while the others are still added.
                    this.stunServers.Add(new StunUnit(m.Groups[1].Value, int.Parse(m.Groups[2].Value)));
                }
                catch
                {
                }
            }
        }

        #endregion

        private Listener mclistener;

        /// <summary>
        /// Backed by a static initializer, so every caller shares one P2PManager.
        /// </summary>
        public static P2PManager Instace
        {
            get
            {
                return instace;
            }
        }

        public Listener LanPeerListener
        {
            get
            {
                return this.mclistener;
            }
        }

        public User LocalUser
        {
            get
            {
                return this.localUser;
            }
            set
            {
                // Assigning null or an equal user does nothing, so the same user is not subscribed
                // twice.
                if ((value == null) || value.Equals(this.localUser))
                {
                    return;
                }

                // Switching users stops the listener and unsubscribes from the old user, so the
                // previous user's status changes no longer affect it.
                if (localUser != null)
                {
                    if (mclistener != null)
                    {
                        this.mclistener.Stop();
                        mclistener = null;
                    }

                    this.localUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(this.OnLocalUserStatusChanged);
                }//if 

                this.localUser = value;
                // The listener is not started here. It is created on the next status change to
                // Online.
                this.localUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(this.OnLocalUserStatusChanged);
            }
        }

        private void OnLocalUserStatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            // Online creates the listener if none exists. Any other status stops and discards it.
            if (e.NewStatus == UserAccountStatus.Online)
            {
                if (this.mclistener == null)
                {
                    this.mclistener = new Listener();
                }
            }
            else
            {
                if (this.mclistener != null)
                {
                    this.mclistener.Stop();
                    this.mclistener = null;
                }
            }
        }

        public Peer LocalPeer
        {
            get
            {

                // A new Peer is built from the user's Sid and InternalId on every read, so
                // LocalUser must be set first.
                return new Peer(localUser.Sid, localUser.InternalId);
            }
        }
        private static readonly NCindy.Util.Logging.ILogger log = NCindy.Util.Logging.LogFactory.CreateLogger(MethodBase.GetCurrentMethod().ReflectedType);
        private static readonly P2PManager instace = new P2PManager();
    }//** P2P BlockingSupport
}
