// Stand-in for NCindy (see Core.cs): a reliable, ordered message channel over UDP between two
// end points, as the UDT sessions of the P2P transports need. Each Send is one message; every
// message is numbered, acknowledged by the other side and sent again until it is; messages are
// handed out in order. Close sends FIN; silence of 30 s on an unacknowledged message ends the link.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace NCindy.Protocol.UDT
{
    public enum UDTSocketOptionName
    {
        SNDBUF,
        RCVBUF
    }

    public class UDTSocket : IDisposable
    {
        private const byte DataType = 0;
        private const byte AckType = 1;
        private const byte FinType = 2;
        private const int HeaderSize = 5;
        private const int RetransmitMs = 200;
        private const int LinkTimeoutMs = 30000;
        private const int MaxMessage = 65000;

        private readonly Socket udp;
        private readonly object sync = new object();
        private readonly Dictionary<uint, byte[]> unacked = new Dictionary<uint, byte[]>();
        private readonly Dictionary<uint, long> firstSent = new Dictionary<uint, long>();
        private readonly Dictionary<uint, long> lastSent = new Dictionary<uint, long>();
        private readonly Dictionary<uint, byte[]> early = new Dictionary<uint, byte[]>();
        private readonly Queue<byte[]> received = new Queue<byte[]>();
        private IPEndPoint remote;
        private uint nextSendSeq;
        private uint nextRecvSeq;
        private int window = 32;
        private bool closed;
        private bool remoteClosed;
        private SocketException failure;
        private Thread recvThread;
        private Thread timerThread;

        public UDTSocket()
        {
            udp = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            udp.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
        }

        public IPEndPoint LocalEndPoint { get { return (IPEndPoint)udp.LocalEndPoint; } }

        public IPEndPoint RemoteEndPoint { get { return remote; } }

        public bool Connected { get { lock (sync) return remote != null && !closed && !remoteClosed && failure == null; } }

        public void Bind(IPEndPoint localEndPoint)
        {
            udp.Bind(localEndPoint);
        }

        /// <summary>Rendezvous connect: both ends bind and connect to each other; no handshake is needed.</summary>
        public void Connect(IPEndPoint remoteEndPoint)
        {
            if (!udp.IsBound) udp.Bind(new IPEndPoint(IPAddress.Any, 0));
            remote = remoteEndPoint;
            recvThread = new Thread(ReceiveLoop);
            recvThread.IsBackground = true;
            recvThread.Start();
            timerThread = new Thread(TimerLoop);
            timerThread.IsBackground = true;
            timerThread.Start();
        }

        /// <summary>SNDBUF sets how many bytes may wait unacknowledged (in 1 KB messages, at least 4).</summary>
        public void SetSocketOption(SocketOptionLevel level, UDTSocketOptionName name, int value)
        {
            if (name == UDTSocketOptionName.SNDBUF)
            {
                lock (sync) window = Math.Max(4, value / 1024);
            }
        }

        /// <summary>Sends one message; blocks while the window is full.</summary>
        public void Send(byte[] data, int offset, int count)
        {
            if (count > MaxMessage) throw new ArgumentOutOfRangeException("count");
            byte[] dg = new byte[HeaderSize + count];
            dg[0] = DataType;
            System.Buffer.BlockCopy(data, offset, dg, HeaderSize, count);
            lock (sync)
            {
                while (unacked.Count >= window && !closed && failure == null && !remoteClosed)
                {
                    Monitor.Wait(sync, 100);
                }
                ThrowIfDown();
                uint seq = nextSendSeq++;
                PutSeq(dg, seq);
                long now = Environment.TickCount;
                unacked[seq] = dg;
                firstSent[seq] = now;
                lastSent[seq] = now;
            }
            SendRaw(dg);
        }

        /// <summary>
        /// Waits up to timeoutMs for the next message. False on timeout; true with a null message
        /// once the other side has closed (or the link failed) and every message was handed out.
        /// </summary>
        public bool TryReceive(int timeoutMs, out byte[] message)
        {
            message = null;
            lock (sync)
            {
                long end = Environment.TickCount + timeoutMs;
                while (received.Count == 0)
                {
                    if (closed || remoteClosed || failure != null) return true;
                    int left = (int)(end - Environment.TickCount);
                    if (timeoutMs >= 0 && left <= 0) return false;
                    Monitor.Wait(sync, timeoutMs < 0 ? 100 : Math.Min(left, 100));
                }
                message = received.Dequeue();
                return true;
            }
        }

        /// <summary>Waits up to 3 s for the sent messages to be acknowledged, then sends FIN and closes.</summary>
        public void Close()
        {
            lock (sync)
            {
                if (closed) return;
                long end = Environment.TickCount + 3000;
                while (unacked.Count > 0 && failure == null && !remoteClosed && Environment.TickCount < end)
                {
                    Monitor.Wait(sync, 50);
                }
                closed = true;
                Monitor.PulseAll(sync);
            }
            if (remote != null)
            {
                for (int i = 0; i < 3; i++) SendRaw(new byte[] { FinType, 0, 0, 0, 0 });
            }
            udp.Close();
        }

        public void Dispose()
        {
            Close();
        }

        private void ThrowIfDown()
        {
            if (failure != null) throw failure;
            if (closed || remoteClosed) throw new SocketException((int)SocketError.NotConnected);
        }

        private void SendRaw(byte[] dg)
        {
            try
            {
                udp.SendTo(dg, remote);
            }
            catch (SocketException)
            {
                // a lost datagram is sent again by the timer
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void ReceiveLoop()
        {
            byte[] buf = new byte[MaxMessage + HeaderSize];
            while (true)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int n;
                try
                {
                    n = udp.ReceiveFrom(buf, ref from);
                }
                catch (SocketException)
                {
                    if (closed) return;
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                if (n < HeaderSize || !from.Equals(remote)) continue;
                uint seq = GetSeq(buf);
                switch (buf[0])
                {
                    case DataType:
                        byte[] msg = new byte[n - HeaderSize];
                        System.Buffer.BlockCopy(buf, HeaderSize, msg, 0, msg.Length);
                        uint ack;
                        lock (sync)
                        {
                            if (seq == nextRecvSeq)
                            {
                                received.Enqueue(msg);
                                nextRecvSeq++;
                                byte[] next;
                                while (early.TryGetValue(nextRecvSeq, out next))
                                {
                                    early.Remove(nextRecvSeq);
                                    received.Enqueue(next);
                                    nextRecvSeq++;
                                }
                                Monitor.PulseAll(sync);
                            }
                            else if (seq > nextRecvSeq && seq - nextRecvSeq < 4096)
                            {
                                early[seq] = msg;
                            }
                            ack = nextRecvSeq;
                        }
                        byte[] ackDg = new byte[HeaderSize];
                        ackDg[0] = AckType;
                        PutSeq(ackDg, ack);
                        SendRaw(ackDg);
                        break;
                    case AckType:
                        lock (sync)
                        {
                            List<uint> done = new List<uint>();
                            foreach (uint s in unacked.Keys) if (s < seq) done.Add(s);
                            foreach (uint s in done)
                            {
                                unacked.Remove(s);
                                firstSent.Remove(s);
                                lastSent.Remove(s);
                            }
                            Monitor.PulseAll(sync);
                        }
                        break;
                    case FinType:
                        lock (sync)
                        {
                            remoteClosed = true;
                            Monitor.PulseAll(sync);
                        }
                        break;
                }
            }
        }

        private void TimerLoop()
        {
            while (true)
            {
                Thread.Sleep(50);
                List<byte[]> resend = new List<byte[]>();
                lock (sync)
                {
                    if (closed || failure != null) return;
                    long now = Environment.TickCount;
                    foreach (KeyValuePair<uint, byte[]> p in unacked)
                    {
                        if (now - firstSent[p.Key] > LinkTimeoutMs)
                        {
                            failure = new SocketException((int)SocketError.TimedOut);
                            Monitor.PulseAll(sync);
                            return;
                        }
                        if (now - lastSent[p.Key] >= RetransmitMs)
                        {
                            resend.Add(p.Value);
                        }
                    }
                    foreach (byte[] dg in resend) lastSent[GetSeq(dg)] = now;
                }
                foreach (byte[] dg in resend) SendRaw(dg);
            }
        }

        private static void PutSeq(byte[] dg, uint seq)
        {
            dg[1] = (byte)(seq >> 24);
            dg[2] = (byte)(seq >> 16);
            dg[3] = (byte)(seq >> 8);
            dg[4] = (byte)seq;
        }

        private static uint GetSeq(byte[] dg)
        {
            return ((uint)dg[1] << 24) | ((uint)dg[2] << 16) | ((uint)dg[3] << 8) | dg[4];
        }
    }
}
