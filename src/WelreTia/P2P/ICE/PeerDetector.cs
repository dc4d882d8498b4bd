/*
 * Discovers peers on local networks by listening for UDP multicast datagrams on every adapter that
 * is up, multicast-capable and IPv4-enabled, using each of its addresses in a private range.
 * Register builds one socket per such address, each paired with a packet holding an 8-byte sid and
 * the DES-encrypted IP and port. It subscribes to address changes, which rebuild the sockets, and
 * starts a background thread. That thread selects over the sockets, decrypts each datagram into a
 * Peer and raises PeerFound. The socket dictionary is the shared state and is guarded by locking
 * on itself; Unregister stops the loop, disposes the encryptor and closes the sockets.
 */
using Zenmevio.Client.Utils;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace WelreTia.P2P.ICE
{
    /// <summary>
    /// Nothing is received until Register has run, and Dispose only calls Unregister.
    /// </summary>
    public class PeerDetector : IDisposable
    {
        /// <summary>
        /// 发现对端
        /// </summary>
        public event EventHandler<PeerFoundEventArgs> PeerFound;

        /// <summary>
        /// 接受了对端连接
        /// </summary>
        public event EventHandler<PeerAcceptedEventArgs> PeerAccepted;

        /// <summary>
        /// Copying the delegate to a local first keeps a concurrent unsubscribe from nulling it
        /// between the check and the call; any exception a handler throws is swallowed and never
        /// reaches the accepting code.
        /// </summary>
        private void FirePeerAccepted(PeerAcceptedEventArgs e)
        {
            EventHandler<PeerAcceptedEventArgs> handler = PeerAccepted;
            if (handler != null)
            {
                try
                {
                    handler(this, e);
                }
                catch
                {

                }
            }

        }

        /// <summary>
        /// The event is raised only when the peer's first endpoint has a positive port, so a
        /// decrypted packet carrying port 0 is dropped silently; handler exceptions are swallowed
        /// and do not stop the receive loop.
        /// </summary>
        private void FirePeerFound(PeerFoundEventArgs e)
        {
            EventHandler<PeerFoundEventArgs> handler = PeerFound;
            if (handler != null)
            {
                try
                {
                    if (e.RemotePeer.FirstEndPoint.Port > 0)
                    {

                        handler(this, e);
                    }
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// 是否局域网地址
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        private static bool IsLanAddress(IPAddress address)
        {
            //10.0.0.0/8 - 172.16.0.0/12 - 192.168.0.0/16
            byte[] bs = address.GetAddressBytes();
            // Only the first two address bytes are tested against the three private IPv4 ranges;
            // for example 172.20.x.x has bs[1] = 20, inside 16..31, so it counts, while 172.32.x.x
            // does not.
            if (bs[0] == 10) return true;
            else if (bs[0] == 172 && bs[1] >= 16 && bs[1] <= 31) return true;
            else if (bs[0] == 192 && bs[1] == 168) return true;

            return false;
        }

        /// <summary>
        /// Initialised from mcastAddress and mcastPort, which are compile-time constants and so
        /// already have their values when this static field is set.
        /// </summary>
        static readonly IPEndPoint mcastEndPoint = new IPEndPoint(IPAddress.Parse(mcastAddress), mcastPort);
        /// <summary>
        /// 计算用于认证的报文的方式为：
        /// 以sid为种子生成密钥，然后加密 ip+port，然后将用于解密的
        ///      sid 连接到密文头部。
        /// </summary>
        /// <param name="address"></param>
        /// <param name="port"></param>
        /// <returns></returns>
        private byte[] ComputeRegData(IPAddress address, int port)
        {
            // Builds the registration packet: 8 sid bytes in clear, then the encryption of the 4
            // IPv4 bytes followed by the 4-byte port in machine byte order. With DES's 8-byte
            // block and the default PKCS7 padding, the 8-byte plaintext becomes 16 bytes of
            // ciphertext, so the packet is 24 bytes, which Decrypt reverses.
            byte[] sidArray = BitConverter.GetBytes(sid);
            byte[] ipArray = address.GetAddressBytes();
            byte[] portArray = BitConverter.GetBytes(port);
            byte[] plainIpAndPort = new byte[ipArray.Length + portArray.Length];
            Buffer.BlockCopy(ipArray, 0, plainIpAndPort, 0, ipArray.Length);
            Buffer.BlockCopy(portArray, 0, plainIpAndPort, ipArray.Length, portArray.Length);
            byte[] encryptedData = this.encryptor.TransformFinalBlock(plainIpAndPort, 0, plainIpAndPort.Length);
            byte[] authPacket = new byte[encryptedData.Length + sidArray.Length];
            Buffer.BlockCopy(sidArray, 0, authPacket, 0, sidArray.Length);
            Buffer.BlockCopy(encryptedData, 0, authPacket, sidArray.Length, encryptedData.Length);
            return authPacket;
        }

        /// <summary>
        /// 初始化多播接接收
        /// </summary>
        private void InitMcastSockets()
        {
            // Closing and clearing first means a rebuild after an address change never keeps
            // sockets for addresses that have gone away.
            CloseAllMCastSockets();
            this.mcastEelements.Clear();
            foreach (NetworkInterface adapter in NetworkInterface.GetAllNetworkInterfaces())
            {
                // Only private-range addresses on qualifying adapters get a socket, so an adapter
                // with two such addresses gets two sockets.
                if (adapter.NetworkInterfaceType != NetworkInterfaceType.Loopback &&
                    adapter.OperationalStatus == OperationalStatus.Up &&
                    adapter.SupportsMulticast &&
                    adapter.Supports(NetworkInterfaceComponent.IPv4))
                {
                    IPInterfaceProperties prop = adapter.GetIPProperties();
                    foreach (var unicastAddress in prop.UnicastAddresses)
                    {
                        if (IsLanAddress(unicastAddress.Address))
                        {
                            try
                            {
                                Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                                // ReuseAddress lets several sockets, including those of other
                                // processes, bind the same multicast port.
                                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                                //加入多播组
                                socket.Bind(new IPEndPoint(unicastAddress.Address, mcastPort));
                                // Joins the group on the interface that owns this address, so the
                                // bind address and the membership interface always match.
                                MulticastOption mcastOption = new MulticastOption(mcastEndPoint.Address, unicastAddress.Address);
                                socket.SetSocketOption(
                                    SocketOptionLevel.IP,
                                    SocketOptionName.AddMembership, mcastOption);
                                // Turning loopback off stops this host from receiving copies of
                                // multicast it sends itself.
                                socket.MulticastLoopback = false;
                                // Each socket is stored with the packet advertising its own
                                // address and tcpPort, computed once here rather than for every
                                // send.
                                this.mcastEelements.Add(socket, ComputeRegData(unicastAddress.Address, tcpPort));
                            }
                            catch (Exception ex)
                            {
                                // A failing address is logged and skipped, so the other addresses
                                // still get sockets.
                                ClientLogger.WriteGeneral("加入多播组失败", ex.ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ip + sid,
        /// </summary>
        private void SendRegMessage()
        {
        }

        private readonly Stopwatch lastSendTime = new Stopwatch();
        /// <summary>
        /// This is a Socket.Select timeout in microseconds, so 2,000,000 is two seconds per wait in
        /// DetectProc.
        /// </summary>
        private const int SelectTimeout = 2000000;
        private const string mcastAddress = "225.102.116.110";
        private const int mcastPort = 11000;
        private const int LongTypeSize = sizeof(long);

        /// <summary>
        /// 初始含有用于加解密的sid的发报文用于认证
        /// initDataLen: sizeof(int)+ipv4=8
        /// </summary>
        private const int Int32TypeSize = sizeof(Int32);
        private const int IPAddressTypeSize = 4;// IPAddress.GetAddressBytes: 4
        /// <summary>
        /// Milliseconds; DetectProc sleeps this long, 30 seconds, after each failed pass before
        /// retrying.
        /// </summary>
        public const int SendRegMessageInterval = 30000;
        /// <summary>
        /// Volatile so the detection thread sees the write from Unregister without locking.
        /// </summary>
        private volatile bool stop = false;
        private readonly Thread detectThread;
        /// <summary>
        /// Index into the 16-byte MD5 hash at which the key bytes start.
        /// </summary>
        private const int KeyOffset = 1;
        /// <summary>
        /// Receive buffer for one multicast datagram; the 24-byte registration packet fits with
        /// room to spare.
        /// </summary>
        private const int BufferSize = 256;
        /// <summary>
        /// Byte length of a Guid, the handshake token read from an accepted TCP connection.
        /// </summary>
        private const int GuidLength = 16;
        /// <summary>
        /// The DES IV is the 8-byte sid and the key is derived from the same bytes, so this
        /// decryptor matches the encryptor built from that sid.
        /// </summary>
        private static ICryptoTransform CreateDecryptor(Byte[] sidArray)
        {
            using (SymmetricAlgorithm crypter = DES.Create())
            {
                Byte[] iv = sidArray;

                crypter.IV = iv;
                GenerateKey(crypter, iv);

                return crypter.CreateDecryptor();
            }
        }
        /// <summary>
        /// The same sid always gives the same IV and key, which is what lets a receiver decrypt
        /// using only the sid sent in clear.
        /// </summary>
        private static ICryptoTransform CreateEncryptor(Byte[] sidArray)
        {
            using (SymmetricAlgorithm sa = DES.Create())
            {
                Byte[] iv = sidArray;
                sa.IV = iv;

                GenerateKey(sa, iv);

                return sa.CreateEncryptor();
            }
        }

        /// <summary>
        /// 由种子生成密钥
        /// </summary>
        /// <param name="sa"></param>
        /// <param name="seed"></param>
        private static void GenerateKey(SymmetricAlgorithm sa, Byte[] seed)
        {
            // MD5 hashes the seed to 16 bytes, of which sa.Key.Length bytes are copied starting at
            // byte 1; for DES that is 8 bytes, hash bytes 1 through 8.
            using (MD5 md5 = MD5.Create())
            {
                Byte[] key = md5.ComputeHash(seed);
                Byte[] keyKta = new Byte[sa.Key.Length];
                Buffer.BlockCopy(key, KeyOffset, keyKta, 0, keyKta.Length);
                sa.Key = keyKta;
            }
        }

        /// <summary>
        /// Reverses ComputeRegData for a received datagram of length bytes. It reads the clear
        /// 8-byte sid, derives the decryptor from it and decrypts the rest, returning a P2PV3 Peer
        /// with that sid and the recovered endpoint. A datagram that is too short or fails to
        /// decrypt throws, which ProcessReadySockets catches and logs.
        /// </summary>
        private static Peer Decrypt(byte[] msg, int length)
        {
            const int SidSize = sizeof(Int64);
            // Sid_Ip_Port，前8个字节为明文Sid，其后为加密的Ip和Port
            Byte[] sidArray = new Byte[SidSize];
            Buffer.BlockCopy(msg, 0, sidArray, 0, sidArray.Length);

            Byte[] plains = null;
            using (ICryptoTransform transform = CreateDecryptor(sidArray))
            {
                plains = transform.TransformFinalBlock(msg, sidArray.Length, length - sidArray.Length);
            }
            // A first decrypted byte of 0 rejects the packet; no address in the private ranges
            // advertised by InitMcastSockets starts with 0.
            if (plains == null || plains[0] == 0) return null;

            Byte[] ipArray = new Byte[4];
            Buffer.BlockCopy(plains, 0, ipArray, 0, ipArray.Length);

            // The sid is read again straight from the first 8 bytes of the message, the same value
            // used as the key seed.
            Peer peer = new Peer(BitConverter.ToInt64(msg, 0), "");

            // Plaintext bytes 0-3 are the IPv4 address and bytes 4-7 the port, read back in the
            // same machine byte order used when sending.
            peer.AddUsableEndPoint(new IPEndPoint(new IPAddress(ipArray), BitConverter.ToInt32(plains, 4)));
            peer.Mode = TransportMode.P2PV3;

            return peer;

        }

        #region ICRegisterInfo 成员

        /// <summary>
        /// Maps each multicast socket to its precomputed registration packet; it is rebuilt on
        /// every network address change and locked whenever it is read or rebuilt across threads.
        /// </summary>
        private readonly Dictionary<Socket, byte[]> mcastEelements;
        private readonly long sid;
        private readonly int tcpPort;
        private readonly ICryptoTransform encryptor;
        private readonly Socket tcpListener;
        /// <summary>
        /// Only prepares state: no socket is opened and the thread does not run until Register.
        /// </summary>
        public PeerDetector(long sid)
        {
            tcpListener = null;
            stop = false;
            this.mcastEelements = new Dictionary<Socket, byte[]>();
            detectThread = new Thread(DetectProc);
            long tempID = sid;
            this.sid = sid;
            byte[] sidArray = BitConverter.GetBytes(tempID);
            encryptor = CreateEncryptor(sidArray);
        }

        /// <summary>
        /// 取消服务
        /// </summary>
        public void Unregister()
        {
            try
            {
                // Dropping all PeerFound handlers first means any datagram still processed during
                // shutdown raises nothing.
                PeerFound = null;
                stop = true;
                NetworkChange.NetworkAddressChanged -= new NetworkAddressChangedEventHandler(OnNetworkAddressChanged);

                encryptor.Dispose();
                // Waits for the detection loop to see stop before its sockets are closed; the loop
                // may be in a two-second Select or a 30-second error back-off.
                detectThread.Join(SelectTimeout * 2);
                CloseAllMCastSockets();

            }
            catch(Exception e)
            {
                ClientLogger.WriteGeneral("Unregister failed.", e.ToString(),10);
            }
        }

        /// <summary>
        /// Every socket is closed under the dictionary's lock, and close errors are ignored so one
        /// bad socket does not keep the rest open.
        /// </summary>
        private void CloseAllMCastSockets()
        {
            lock (mcastEelements)
            {
                foreach (Socket socket in mcastEelements.Keys)
                {
                    try
                    {
                        socket.Close();
                    }
                    catch { }
                }
                this.mcastEelements.Clear();
            }
        }

        /// <summary>
        /// 注册服务
        /// 初始化多播接收，并启动检测线程
        /// </summary>
        public void Register()
        {


            // The sockets must exist before the thread starts, because DetectProc takes its first
            // socket list from the dictionary immediately.
            this.InitMcastSockets();

            SendRegMessage();
            // From here on, every address change rebuilds the sockets on whichever thread raises
            // NetworkAddressChanged.
            NetworkChange.NetworkAddressChanged += new NetworkAddressChangedEventHandler(OnNetworkAddressChanged);
            //定期组检测报告，

            detectThread.IsBackground = true;
            // A Thread can be started only once, so Register works once per instance; as a
            // background thread it does not keep the process alive.
            detectThread.Start();
        }

        /// <summary>
        /// InitMcastSockets runs under the dictionary lock, so DetectProc never copies the key set
        /// mid-rebuild; the nested lock in CloseAllMCastSockets is re-entrant on the same thread.
        /// </summary>
        private void OnNetworkAddressChanged(object sender, EventArgs e)
        {
            try
            {
                lock (mcastEelements)
                {
                    this.InitMcastSockets();
                }
            }
            catch(Exception ex)
            {
                ClientLogger.WriteException("网络地址变化时重新初始化多播失败", ex);
            }
        }

        /// <summary>
        /// Receive loop for the background thread. It waits on a private copy of the socket list,
        /// because Socket.Select removes every socket that is not readable. The copy is refilled
        /// from the dictionary on each pass, so sockets rebuilt after an address change are picked
        /// up.
        /// </summary>
        private void DetectProc()
        {
            int continuedErrors = 0;

            byte[] buffer = new byte[BufferSize];

            List<Socket> reads;

            lock (mcastEelements)
            {
                reads = new List<Socket>(this.mcastEelements.Keys);
            }

            while (!stop)
            {
                try
                {
                    // With no sockets, for example when no private-range adapter exists, a pass
                    // only sleeps and reloads the list.
                    if (reads.Count > 0)
                    {
                        // Blocks for up to two seconds; on return, reads holds only the sockets
                        // with data waiting.
                        Socket.Select(reads, null, null, SelectTimeout);
                        ProcessReadySockets(buffer, reads);
                        continuedErrors = 0;
                    }
                    reads.Clear();
                    lock (mcastEelements)
                    {
                        reads.AddRange(mcastEelements.Keys);
                    }

                    // The 100 ms pause limits how often an idle or empty socket set is polled.
                    Thread.Sleep(100);
                }
                catch (Exception)
                {
                    // A failure, such as selecting on a socket closed by a rebuild, backs off 30
                    // seconds, reloads the list and counts the error. Five failures in a row end
                    // the thread for good, while one successful pass resets the count.
                    Thread.Sleep(SendRegMessageInterval);
                    reads.Clear();
                    lock (mcastEelements)
                    {
                        reads.AddRange(mcastEelements.Keys);
                    }
                    continuedErrors++;
                    if (continuedErrors >= 5)
                    {
                        break;
                    }
                }
            }


        }

        /// <summary>
        /// Reads one datagram from each ready socket and raises PeerFound with the decrypted peer
        /// and the local address that received it. Errors are logged per socket, so one bad
        /// datagram does not stop the others.
        /// </summary>
        private void ProcessReadySockets(byte[] buffer, IEnumerable<Socket> reads)
        {

            foreach (var socket in reads)
            {
                try
                {
                    int len = socket.Receive(buffer);

                    Peer peer=Decrypt(buffer, len);
                    if (peer == null) continue;
                    FirePeerFound(new PeerFoundEventArgs(peer, ((IPEndPoint)socket.LocalEndPoint).Address));
                }
                catch (Exception e)
                {
                    ClientLogger.WriteGeneral("ProcessReadySockets failed.", e.ToString(),10);
                }

            }
        }
        #endregion

        public void Dispose()
        {
            Unregister();
        }

        /// <summary>
        /// Accepts one TCP connection, then tries to read exactly 16 bytes within one second,
        /// polling in 10 ms slices. On a full Guid it raises PeerAccepted and leaves the socket
        /// open for the handler; on timeout or error the socket is closed here.
        /// </summary>
        void DoAccept()
        {
            Socket socket = null;
            try
            {
                socket = tcpListener.Accept();
                Stopwatch stw = Stopwatch.StartNew();
                byte[] b = new byte[GuidLength];

                int readed = 0;
                while (stw.ElapsedMilliseconds < 1000)
                {
                    if (socket.Poll(10000, SelectMode.SelectRead))
                    {
                        // Receive may return fewer bytes than asked for, so readed accumulates
                        // until all 16 have arrived.
                        readed += socket.Receive(b, readed, b.Length - readed, SocketFlags.None);
                        if (readed == GuidLength)
                        {
                            FirePeerAccepted(new PeerAcceptedEventArgs(socket, new Guid(b)));
                            return;
                        }

                    }
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteGeneral("DoAccept failed.", e.ToString(),10);
            }

            try
            {
                if (socket != null) socket.Close();
            }
            catch { }
        }

    }
}
