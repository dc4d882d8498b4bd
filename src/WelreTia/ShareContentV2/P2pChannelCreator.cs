/*
 * Races the ways of opening a direct data channel for one transfer and hands every result, good or
 * bad, to the callback given at construction. TCP channels, accepted or connected, all pass
 * through OnTcpChannel, where each end sends its 16-byte session ID and waits for the same 16
 * bytes back. The UDP path needs OpenUdpChannel before AsyncConnectUdpChannel. A pool thread then
 * sends probes from that socket until a probe of this session comes back, closes the socket and
 * builds a UdpChannel on the same port. Every channel made is kept in a list so Abort can stop all
 * but the chosen one, and once aborted, late results are disposed instead of reported.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Zenmevio.Client;

namespace WelreTia.ShareContentV2
{
    /// <summary>
    /// Makes direct data channels to the buddy for one transfer: a TCP connection as client or as
    /// server, or a UDP channel through the NATs of both sides (hole punching, then a reliable UDT
    /// link). Each result goes to the callback; both ends of a TCP channel first check that they
    /// serve the same transfer (session ID).
    /// </summary>
    internal class P2pChannelCreator : IDataChannelCreator
    {
        /// <summary>
        /// Each Poll wait in the handshake lasts at most 10 seconds (10 × 1000 × 1000 µs), and the
        /// wait starts again after every chunk that arrives.
        /// </summary>
        private const int HandshakeTimeoutMicroSec = 10 * 1000 * 1000;
        /// <summary>
        /// Punching sends a round of probes, then waits up to PunchIntervalMs for a reply, so 10000
        /// / 200 gives about 50 rounds before giving up.
        /// </summary>
        private const int PunchTimeoutMs = 10000;
        private const int PunchIntervalMs = 200;
        /// <summary>
        /// The 4 ASCII bytes that begin every probe; IsProbe rejects any datagram without them.
        /// </summary>
        private static readonly byte[] PunchMark = Encoding.ASCII.GetBytes("SCV2");

        private readonly CreateChannelResultDelegate _callback;
        private readonly Guid _session;
        private readonly bool _isSender;
        private readonly int _maxSendRate;
        private readonly int _maxReceiveRate;
        /// <summary>
        /// Every channel this creator made, guarded by its own lock because the TCP callbacks and
        /// the punch thread add to it on different threads.
        /// </summary>
        private readonly List<IDataChannel> _channels = new List<IDataChannel>();
        private Socket _udpSocket;
        private int _udpPort;
        /// <summary>
        /// Set once by Abort; the punch loop stops on it, and Report then disposes channels instead
        /// of passing them on.
        /// </summary>
        private bool _aborted;

        /// <summary>The two rates are kept for the channels; 0 is unlimited.</summary>
        public P2pChannelCreator(CreateChannelResultDelegate callback, Guid session, bool isSender, int maxSendRate, int maxReceiveRate)
        {
            _callback = callback;
            _session = session;
            _isSender = isSender;
            _maxSendRate = maxSendRate;
            _maxReceiveRate = maxReceiveRate;
        }

        /// <summary>Listens for the buddy; returns the local end point to advertise.</summary>
        public IPEndPoint AsyncCreateTcpServerChannel()
        {
            TcpChannel channel = new TcpChannel(ShareContentType.TcpServer);
            Keep(channel);
            // The channel is listed before listening starts, so an Abort during the wait can still
            // stop it.
            return channel.AsyncListenAccept(OnTcpChannel);
        }

        public void AsyncCreateTcpClientChannel(IPEndPoint remoteEP)
        {
            TcpChannel channel = new TcpChannel(ShareContentType.TcpClient);
            Keep(channel);
            channel.AsyncConnect(remoteEP, OnTcpChannel);
        }

        /// <summary>Opens the UDP port (the one the STUN query used) that the buddy is told of.</summary>
        public void OpenUdpChannel(int port)
        {
            _udpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            _udpSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _udpSocket.Bind(new IPEndPoint(IPAddress.Any, port));
            // Reads the bound port back, so a port of 0 yields the port the system picked;
            // UdpChannel later binds this number.
            _udpPort = ((IPEndPoint)_udpSocket.LocalEndPoint).Port;
        }

        /// <summary>Punches through to the first of the buddy's UDP end points that answers.</summary>
        public void AsyncConnectUdpChannel(IList<IPEndPoint> remoteEPs)
        {
            // Copies the list so the caller may change its own while the pool thread still walks
            // it.
            List<IPEndPoint> eps = new List<IPEndPoint>(remoteEPs);
            ThreadPool.QueueUserWorkItem(delegate { Punch(eps); });
        }

        public void Abort(IDataChannel selectedChannel)
        {
            _aborted = true;
            // After this either the punch loop sees _aborted or its next call on the closed socket
            // throws; both paths end in Report, which drops the result.
            CloseUdpSocket();
            lock (_channels)
            {
                foreach (IDataChannel channel in _channels)
                {
                    // The chosen channel stays open for the transfer; a failing Abort on another
                    // one is ignored so the rest still get stopped.
                    if (!ReferenceEquals(channel, selectedChannel))
                    {
                        try
                        {
                            channel.Abort();
                        }
                        catch
                        {
                        }
                    }
                }
                // From here the selected channel belongs to the caller alone.
                _channels.Clear();
            }
        }

        private void Keep(IDataChannel channel)
        {
            lock (_channels)
            {
                _channels.Add(channel);
            }
        }

        private void OnTcpChannel(ShareContentType channelType, IDataChannel channel, bool successed, Exception failedEx)
        {
            if (successed)
            {
                try
                {
                    // Both ends send first and read second, so neither waits on the other; the 16
                    // bytes are the session GUID.
                    channel.Send(_session.ToByteArray());
                    byte[] id = new byte[16];
                    int read = 0;
                    // Reads until 16 bytes are in; a Poll that times out or a Receive of 0 or less
                    // ends the loop with read short.
                    while (read < id.Length && channel.Poll(HandshakeTimeoutMicroSec, SelectMode.SelectRead))
                    {
                        int n = channel.Receive(id, read, id.Length - read);
                        if (n <= 0)
                        {
                            break;
                        }
                        read += n;
                    }
                    // A short read or another session's ID turns a connected channel into a
                    // failure, reported with the same channel object.
                    if (read < id.Length || new Guid(id) != _session)
                    {
                        successed = false;
                        failedEx = new InvalidOperationException("The peer did not confirm this transfer.");
                    }
                }
                catch (Exception ex)
                {
                    successed = false;
                    failedEx = ex;
                }
            }
            Report(channelType, channel, successed, failedEx);
        }

        private void Report(ShareContentType channelType, IDataChannel channel, bool successed, Exception failedEx)
        {
            // After Abort no result reaches the callback; a channel that arrives late is disposed
            // here so it does not stay open.
            if (_aborted)
            {
                if (channel != null)
                {
                    channel.Dispose();
                }
                return;
            }
            if (_callback != null)
            {
                _callback(channelType, channel, successed, failedEx);
            }
        }

        // probe: "SCV2", the session ID, then 0 (looking for you) or 1 (heard you)
        private byte[] Probe(byte flag)
        {
            // 4 mark bytes + 16 session bytes + 1 flag byte = 21 bytes, with the flag last.
            byte[] probe = new byte[PunchMark.Length + 17];
            Buffer.BlockCopy(PunchMark, 0, probe, 0, PunchMark.Length);
            Buffer.BlockCopy(_session.ToByteArray(), 0, probe, PunchMark.Length, 16);
            probe[probe.Length - 1] = flag;
            return probe;
        }

        private bool IsProbe(byte[] data, int length)
        {
            // Anything but 21 bytes is not a probe; the flag byte is not checked, so probes with
            // flag 0 and flag 1 both count as an answer.
            if (length != PunchMark.Length + 17)
            {
                return false;
            }
            for (int i = 0; i < PunchMark.Length; i++)
            {
                if (data[i] != PunchMark[i])
                {
                    return false;
                }
            }
            byte[] id = new byte[16];
            Buffer.BlockCopy(data, PunchMark.Length, id, 0, 16);
            return new Guid(id) == _session;
        }

        private void Punch(List<IPEndPoint> remoteEPs)
        {
            // Works on a local copy because Abort and CloseUdpSocket set the field to null from
            // other threads.
            Socket socket = _udpSocket;
            IPEndPoint peer = null;
            try
            {
                if (socket == null || remoteEPs.Count == 0)
                {
                    throw new InvalidOperationException("No UDP port or no end point of the buddy.");
                }
                byte[] buffer = new byte[64];
                int end = Environment.TickCount + PunchTimeoutMs;
                // Comparing by subtraction keeps the deadline right when Environment.TickCount
                // wraps past int.MaxValue.
                while (peer == null && !_aborted && Environment.TickCount - end < 0)
                {
                    // Every end point gets a probe each round; the first accepted datagram fixes
                    // the peer as the address it actually came from, which may differ from all
                    // listed end points.
                    foreach (IPEndPoint ep in remoteEPs)
                    {
                        socket.SendTo(Probe(0), ep);
                    }
                    if (socket.Poll(PunchIntervalMs * 1000, SelectMode.SelectRead))
                    {
                        EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                        int n = socket.ReceiveFrom(buffer, ref from);
                        if (IsProbe(buffer, n))
                        {
                            peer = (IPEndPoint)from;
                        }
                    }
                }
                if (peer == null)
                {
                    throw new TimeoutException("UDP hole punching found no way to the buddy.");
                }
                // tell the buddy it was heard, so that it stops on this end point too
                for (int i = 0; i < 5; i++)
                {
                    // Five flag-1 probes 20 ms apart; they pass the buddy's IsProbe, so its loop
                    // ends on this address.
                    socket.SendTo(Probe(1), peer);
                    Thread.Sleep(20);
                }
                // The socket is closed before UdpChannel binds the same port (_udpPort) for the
                // UDT link.
                CloseUdpSocket();

                UdpChannel channel = new UdpChannel(_udpPort, peer);
                Keep(channel);
                Report(ShareContentType.Udp, channel, true, null);
            }
            catch (Exception ex)
            {
                CloseUdpSocket();
                // A missing socket, no end points, the timeout and socket errors all end here as a
                // UDP failure with no channel.
                Report(ShareContentType.Udp, null, false, ex);
            }
        }

        private void CloseUdpSocket()
        {
            Socket socket = _udpSocket;
            // Nulling the field before closing means a later call finds nothing to close.
            _udpSocket = null;
            if (socket != null)
            {
                socket.Close();
            }
        }
    }
}
