/*
 * Runs a UDP hole-punching handshake with one remote peer and reports the local and remote peers
 * and a transport mode if it succeeds. GetLocalEndpoints must run first: it binds the UDP socket,
 * asks a STUN server for the public mapping and creates innerSession. SendPunchingRequests then
 * attaches PeerTokenCodec and repeatedly sends the local token to the other side's candidate
 * endpoints. OnObjectReceived sets CanStop once the handshake is complete. allRemoteEndpoints is
 * shared between the sending loops and the codec, which adds each endpoint a valid remote token
 * actually arrived from.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using WelreTia.P2P.FileTransportor;
using Zenmevio.Client.Utils;
using NCindy;
using NCindy.Packet;
using NCindy.Session;
using NCindy.Session.AIO;
using NCindy.Util;
using NCindy.Util.Logging;
using static WelreTia.ShareContent;

#endregion

namespace WelreTia.P2P.ICE
{
    public class P2PSessionFinder
    {
        #region log

        private static readonly ILogger log = LogFactory.CreateLogger(MethodInfo.GetCurrentMethod().ReflectedType);

        #endregion

        #region private class PeerTokenCodec

        /// <summary>
        /// Turns the token exchange into bytes and back. Inbound datagrams become the remote Peer,
        /// the local Peer or null. Outbound Peers and strings become UTF-8 packets.
        /// </summary>
        private class PeerTokenCodec : IPacketDecoder, IPacketEncoder
        {
            /// <summary>
            /// Minimum payload size in bytes. A decoded string longer than this is treated as
            /// carrying a "Mode:" prefix.
            /// </summary>
            private const int PeerTokenLength = 32;

            private readonly P2PSessionFinder parent;
            private readonly Peer remotePeer;
            private readonly Peer rawLocalPeer;

            public PeerTokenCodec(P2PSessionFinder parent)
            {
                this.parent = parent;
                remotePeer = parent.RemotePeer;
                rawLocalPeer = parent.LocalPeer;
            }

            #region IPacketDecoder Members

            /// <summary>
            /// Reads the whole remaining payload as UTF-8 and consumes it, so each datagram yields
            /// at most one object. A match on the remote token returns remotePeer. A match on the
            /// local token returns rawLocalPeer, which means our own token was echoed back as an
            /// ack. Anything else returns null.
            /// </summary>
            public object Decode(ISession session, IPacket packet)
            {
                // A payload that is too short returns null without moving the buffer position.
                if (packet.Content.Remaining < PeerTokenLength)
                {
                    return null;
                }
                string msg =
                    Encoding.UTF8.GetString(packet.Content.GetInnerByteArray(), packet.Content.Position,
                                            packet.Content.Remaining);
                if (string.IsNullOrEmpty(msg))
                {
                    return null;
                }

                packet.Content.Position = packet.Content.Limit; // discard the rest data 

                if (log.IsInfoEnabled)
                {
                    log.Info(String.Format("Receive Message: {0}", msg));
                }

                object ret;

                // For example, "P2PV3:<token>" splits into two parts, and remotePeer.Mode becomes
                // P2PV3. A longer string with no colon, or with more than one, or whose prefix
                // does not parse as a TransportMode, returns null.
                if (msg.Length > PeerTokenLength) //if contains Prefix
                {
                    try
                    {
                        var sp = msg.Split(':');
                        if (sp.Length == 2)
                        {
                            remotePeer.Mode = (TransportMode) Enum.Parse(typeof (TransportMode),
                                                                         sp[0]);
                                //get the transport mode according to the prefix..
                        }
                        else
                        {
                            return null;
                        }
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }

                // IndexOf is a substring test, so both the bare token and the prefixed form match.
                lock (remotePeer)
                {
                    // check if the received string match the remoteSid or localSid
                    if (msg.IndexOf(remotePeer.PeerToken) >= 0) // remotePeer
                    {
                        // The real source address becomes a usable endpoint and joins
                        // allRemoteEndpoints. The next punching round then also targets it.
                        remotePeer.AddUsableEndPoint(packet.EndPoint);
                        lock (parent.allRemoteEndpoints)
                        {
                            if (!parent.allRemoteEndpoints.Contains(packet.EndPoint))
                            {
                                parent.allRemoteEndpoints.Add(packet.EndPoint);
                            }
                        }
                        ret = remotePeer;
                    }
                    else if (msg.IndexOf(rawLocalPeer.PeerToken) >= 0) // localPeer
                    {
                        ret = rawLocalPeer;
                    }
                    else
                    {
                        if (log.IsDebugEnabled)
                        {
                            log.Debug("P2P Packet received,but MD5 not match.");
                        }
                        ret = null;
                    }
                }


                return ret;
            }

            #endregion

            #region IPacketEncoder Members

            /// <summary>
            /// Peers are sent as their token, and strings are sent verbatim. Any other object gives
            /// a null packet.
            /// </summary>
            public IPacket Encode(ISession session, object obj)
            {
                if (obj is Peer) // Peer token
                {
                    var peer = (Peer) obj;
                    return new DefaultPacket(Encoding.UTF8.GetBytes(peer.PeerToken));
                }
                else if (obj is string) // ack or response
                {
                    return new DefaultPacket(Encoding.UTF8.GetBytes((string) obj));
                }
                else
                {
                    return null;
                }
            }

            #endregion
        }

        #endregion

        #region Internal members

        /// <summary>
        /// Total send budget for one punching pass, spread over all target endpoints.
        /// </summary>
        private const byte MAX_RETRY_TIMES = 100; // send punching 100 times
        private const int WAIT_TIME = 100; // every 100 ms, send the punching
        private readonly Peer remotePeer; //填充接收到的Sid
        private readonly Peer localPeer;
        private User localUser;

        private readonly string stunServer;
        private readonly int stunPort;
        private bool canStop;

        private readonly StunNetType localNetType; //表示本地的网络类型

        /// <summary>
        /// Both stay null until GetLocalEndpoints runs, and SendPunchingRequests uses innerSession
        /// without checking it.
        /// </summary>
        private Socket innerSocket;
        private AsyncUdpSession innerSession;

        #endregion

        #region ctor

        /// <summary>
        /// The sender must both see the remote token and receive its own token back. The other side
        /// only needs the remote token and then sends the ack.
        /// </summary>
        private readonly bool isSender;

        /// <summary>
        /// Takes the local user and the STUN host and port from P2PManager.Instace.
        /// </summary>
        public P2PSessionFinder(long remoteSid, string internalID, bool isSender)
            : this(
                P2PManager.Instace.LocalUser, new Peer(remoteSid, internalID),
                P2PManager.Instace.StunHost, P2PManager.Instace.StunPort)
        {
            this.isSender = isSender;
        }

        /// <summary>
        /// Lock this list before touching it, because Decode adds to it from receive callbacks
        /// while the sending loops copy it.
        /// </summary>
        private readonly List<IPEndPoint> allRemoteEndpoints = new List<IPEndPoint>();

        protected P2PSessionFinder(User localUser, Peer remotePeer, string stunServer,
                                   int stunPort)
        {
            ClientLogger.WriteGeneral("P2P", String.Format("Stun server - {0}:{1}", stunServer, stunPort));

            this.localUser = localUser;
            this.stunPort = stunPort;
            this.stunServer = stunServer;
            localPeer = new Peer(localUser.Sid, localUser.InternalId);
            // The local side always advertises P2PV3. remotePeer keeps Peer's default mode until a
            // prefixed message sets it.
            localPeer.Mode = TransportMode.P2PV3;

            this.remotePeer = remotePeer;

            localNetType = StunNetType.OpenInternet;
        }

        #endregion

        /// <summary>
        /// Set true by OnObjectReceived and polled by the sending loops to end early.
        /// </summary>
        internal bool CanStop
        {
            get { return canStop; }
            set { canStop = value; }
        }

        #region get network interface ip address

        /// <summary>
        /// Pairs every IPv4 unicast address of each non-loopback interface with localPort.
        /// Interfaces of Unknown type are skipped too. An interface whose properties throw is
        /// skipped silently.
        /// </summary>
        public static List<IPEndPoint> GetLocalNetworkInterfaceEndpoints(int localPort)
        {
            var netiface = NetworkInterface.GetAllNetworkInterfaces();
            var iepList = new List<IPEndPoint>();
            foreach (var ni in netiface)
            {
                if (ni.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                    ni.NetworkInterfaceType != NetworkInterfaceType.Unknown)
                {
                    try
                    {
                        IPInterfaceProperties properties = ni.GetIPProperties();
                        UnicastIPAddressInformationCollection unicast = properties.UnicastAddresses;
                        foreach (UnicastIPAddressInformation uipi in unicast)
                        {
                            if (uipi.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                iepList.Add(new IPEndPoint(uipi.Address, localPort));
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return iepList;
        }

        #endregion

        /// <summary>
        /// Returns a failed result with mode Block in several cases: the config bit is off, the
        /// other side gave no endpoints, no pass sets CanStop, or anything throws. Passes stop as
        /// soon as CanStop is true.
        /// </summary>
        public PunchingResult SendPunchingRequests(OtherSideOption option, IPEndPoint myOuterEndPoint)
        {
            var ret = new PunchingResult(null, null, false, TransportMode.Block);
            try
            {
                // Tests bit 512 of the configured share content type.
                bool udpEnabled = ((int) Configuration.FixedClientSetting.ShareContentType & 512) == 512;
                ClientLogger.WriteGeneral("P2P", string.Format("udpEnabled:{0};", udpEnabled));
                if(!udpEnabled)
                {
                    return ret;
                }
                ClientLogger.WriteGeneral("P2P", "开始UDP打洞");
                AllEndPoints aep = option.EndPorints;
                var codec = new PeerTokenCodec(this);
                // The codec and handler must be attached before anything is sent, so that early
                // replies are decoded and counted.
                innerSession.PacketDecoder = codec;
                innerSession.PacketEncoder = codec;
                innerSession.ObjectReceived += OnObjectReceived;
                if (aep == null || (aep.OuterEndPoint == null && aep.InnerEndPoints == null))
                {
                    return ret;
                }
                else if (aep.OuterEndPoint == null || myOuterEndPoint == null)
                {
                    if (!CanStop)
                    {
                        allRemoteEndpoints.Clear();
                        allRemoteEndpoints.AddRange(aep.InnerEndPoints);
                        DoSendPunchingRequests();
                    }
                }
                else if (!aep.OuterEndPoint.Address.Equals(myOuterEndPoint.Address))
                {
                    if (!CanStop)
                    {
                        allRemoteEndpoints.Clear();
                        allRemoteEndpoints.Add(aep.OuterEndPoint);
                        DoSendPunchingRequests();
                    }
                    if (!CanStop)
                    {
                        allRemoteEndpoints.Clear();
                        allRemoteEndpoints.AddRange(aep.InnerEndPoints);
                        DoSendPunchingRequests();
                    }
                }
                else
                {
                    // Equal public addresses: the inner endpoints go first, and the outer one is
                    // tried only if that pass fails.
                    if (!CanStop) // in the same NAT
                    {
                        allRemoteEndpoints.Clear();
                        allRemoteEndpoints.AddRange(aep.InnerEndPoints);
                        DoSendPunchingRequests();
                    }
                    if (!CanStop)
                    {
                        allRemoteEndpoints.Clear();
                        allRemoteEndpoints.Add(aep.OuterEndPoint);
                        DoSendPunchingRequests();
                    }
                }
                if (CanStop)
                {
                    // Only the non-sender sends the ack. The sender's own stop condition already
                    // required receiving it.
                    if (!isSender)
                    {
                        SendAckResponse();
                    }
                    // The local bound endpoint becomes localPeer's FirstEndPoint, which takes part
                    // in Peer.Equals.
                    localPeer.AddUsableEndPoint(innerSession.LocalEndPoint);
                    innerSession.Close();

                    ClientLogger.WriteGeneral("P2P",
                                              string.Format("UDP打洞：成功 localPeer({0})  remotePeer({1}) ", localPeer, remotePeer),
                                              0);
                    // The result mode is whichever of the two modes has the smaller underlying
                    // enum value.
                    ret = new PunchingResult(localPeer, remotePeer, true,
                                             (TransportMode) (Math.Min((int) remotePeer.Mode, (int) localPeer.Mode)));
                }
                else
                {
                    ClientLogger.WriteGeneral("P2P", "UDP打洞：失败");
                }
                // The socket is released on both success and failure.
                if (innerSocket != null)
                {
                    innerSocket.Close();
                    innerSocket = null;
                }
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Sends the prefixed and the bare local token to each endpoint in turn, sleeping WAIT_TIME
        /// after each. The endpoint list is re-read from allRemoteEndpoints after every round.
        /// </summary>
        private void DoSendPunchingRequests()
        {
            AsyncUdpSession s = innerSession;
            List<IPEndPoint> remoteAeps;
            lock (allRemoteEndpoints)
            {
                remoteAeps = new List<IPEndPoint>(allRemoteEndpoints);
            }
            // With 3 endpoints, times is ceil(100 / 3) = 34 rounds. That is 102 send pairs and
            // roughly ten seconds of sleeping, unless CanStop ends it early.
            int times = (int) Math.Ceiling((double) MAX_RETRY_TIMES/(double) remoteAeps.Count);
            for (int i = 0; i < times; i++)
            {
                foreach (IPEndPoint endpoint in remoteAeps)
                {
                    // isAckRecevied only ends the current round. CanStop ends the whole loop.
                    if (isAckRecevied)
                    {
                        break;
                    }
                    // RemoteEndPoint and the sends must stay paired, because the session has one
                    // current target.
                    lock (innerSession)
                    {
                        s.RemoteEndPoint = endpoint;
                        s.Send("P2PV3:" + localPeer.PeerToken);
                        s.Send(localPeer);
                    }
                    if (log.IsInfoEnabled)
                    {
                        log.Info(String.Format("Send to {0}, size: {1}, content: {2}", endpoint,
                                               localPeer.PeerToken.Length, localPeer.PeerToken));
                    }
                    if (CanStop)
                    {
                        break;
                    }
                    Thread.Sleep(WAIT_TIME);
                }
                if (CanStop)
                {
                    break;
                }
                // Picks up endpoints that Decode recorded from actual replies during this round.
                remoteAeps.Clear();
                lock (allRemoteEndpoints)
                {
                    remoteAeps.AddRange(allRemoteEndpoints);
                }
            }
        }

        /// <summary>
        /// True when the decoded object is remotePeer. Decode returns that same instance, so the
        /// reference check in Peer.Equals succeeds.
        /// </summary>
        private bool CheckReceivedObject(object o)
        {
            if (Equals(remotePeer, o))
            {
                if (log.IsInfoEnabled)
                {
                    log.Info("Enter Send ack stage.");
                }
                return true;
            }
            return false;
        }

        private bool CheckRemotePeerObject(object o)
        {
            return CheckReceivedObject(o);
        }

        /// <summary>
        /// True when the decoded object is localPeer, meaning the other side echoed our token.
        /// </summary>
        private bool CheckACKObject(object o)
        {
            if (Equals(localPeer, o))
            {
                if (log.IsInfoEnabled)
                {
                    log.Info("Enter Send response stage.");
                }
                return true;
            }
            return false;
        }

        private bool isRemotePeerValid;
        private bool isAckRecevied;

        /// <summary>
        /// Runs for every decoded object. When the stop condition holds, it sets CanStop and
        /// unsubscribes, so later packets are ignored.
        /// </summary>
        private void OnObjectReceived(object sender, SessionEventArgs e)
        {
            if (CheckRemotePeerObject(e.Obj))
            {
                isRemotePeerValid = true;
            }
            else if (CheckACKObject(e.Obj))
            {
                isAckRecevied = true;
            }
            if (log.IsInfoEnabled)
            {
                log.Info(String.Format("Receive content: IsRemotePeerValid = {0}, IsAckRecevied = {1}, isSender={2}",
                                       isRemotePeerValid, isAckRecevied, isSender));
            }
            // A non-sender finishes on a valid remote token alone. A sender also needs the ack.
            if ((isRemotePeerValid && !isSender) || (isRemotePeerValid && isAckRecevied))
            {
                if (log.IsInfoEnabled)
                {
                    log.Info("P2P session OK!");
                }
                CanStop = true;
                ClientLogger.WriteGeneral("P2P", "P2P session OK!");
                // remove the event handler..
                e.Session.ObjectReceived -= OnObjectReceived;
            }
        }

        /// <summary>
        /// Sends the ack twice, first as the prefixed string and then as the bare remote token. The
        /// sender matches both as its own token.
        /// </summary>
        private void SendAckResponse()
        {
            SendAckResponse(string.Format("{0}:{1}", "P2PV3", remotePeer.PeerToken));
            SendAckResponse(remotePeer);
        }

        /// <summary>
        /// Sends obj together with both forms of our token to every known endpoint, for 3 rounds,
        /// sleeping WAIT_TIME after each endpoint. A failing endpoint is skipped.
        /// </summary>
        private void SendAckResponse(object obj)
        {
            AsyncUdpSession s = innerSession;
            List<IPEndPoint> remoteAeps;
            lock (allRemoteEndpoints)
            {
                remoteAeps = new List<IPEndPoint>(allRemoteEndpoints);
            }
            for (int i = 0; i < 3; i++)
            {
                foreach (IPEndPoint endpoint in remoteAeps)
                {
                    try
                    {
                        lock (innerSession)
                        {
                            s.RemoteEndPoint = endpoint;
                            // Complete() is called on each send result before the next send.
                            s.Send(obj).Complete(); //consume all packets
                            s.Send("P2PV3:" + localPeer.PeerToken).Complete();
                            s.Send(localPeer).Complete(); //consume all packets
                        }
                        if (log.IsInfoEnabled)
                        {
                            log.Info(String.Format("Send Ack to {0}, content: {1}", endpoint, remotePeer.PeerToken));
                        }
                        Thread.Sleep(WAIT_TIME);
                    }
                    catch
                    {
                    }
                }
                remoteAeps.Clear();
                lock (allRemoteEndpoints)
                {
                    remoteAeps.AddRange(allRemoteEndpoints);
                }
            }
        }

        public event EventHandler<SessionEventArgs> P2PSessionFound;

        public Peer RemotePeer
        {
            get { return remotePeer; }
        }

        public Peer LocalPeer
        {
            get { return localPeer; }
        }

        /// <summary>
        /// Returns null if socket setup throws. A STUN timeout or failure gives a result with a
        /// null OuterEndPoint but still lists the inner endpoints.
        /// </summary>
        public AllEndPoints GetLocalEndpoints()
        {
            try
            {
                innerSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                // Port 0 lets the OS pick a free port. The STUN mapping and all inner endpoints
                // refer to this one socket.
                innerSocket.Bind(new IPEndPoint(IPAddress.Any, 0));
                IPEndPoint mappedEndPoint = null;
                var arevent = new AutoResetEvent(false);
                ThreadPool.QueueUserWorkItem(a =>
                                                 {
                                                     mappedEndPoint = StunClient.GetPublicEndpoint(innerSocket,
                                                                                                   stunServer, stunPort);
                                                     arevent.Set();
                                                 }); //获得公网的Host...
                // Waits at most 8000 ms. After that, mappedEndPoint is whatever the worker has set
                // by then, possibly null.
                arevent.WaitOne(8000, true);
                innerSession = new AsyncUdpSession(innerSocket);
                // Inner candidates reuse the port the session is bound to.
                List<IPEndPoint> localAeps = GetLocalNetworkInterfaceEndpoints(innerSession.LocalPort);
                var allEP = new AllEndPoints();
                if (mappedEndPoint != null)
                {
                    ClientLogger.WriteGeneral("检测NAT映射地址成功");
                }
                else
                {
                    ClientLogger.WriteGeneral("检测NAT映射地址失败");
                }
                allEP.OuterEndPoint = mappedEndPoint;

                allEP.InnerEndPoints = localAeps;
                return allEP;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException("GetLocalEndpoints失败", ex);
            }
            return null;
        }
    }
}
