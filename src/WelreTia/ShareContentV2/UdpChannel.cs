/*
 * Carries one transfer's bytes over a UDT socket bound to the local port that punching used and
 * connected to the peer it found. Send cuts data into messages of at most 16384 bytes. On the read
 * side Poll fetches one whole message into a pending buffer, and the Receive overloads hand it out
 * piece by piece, so every read goes through that buffer.
 */
using System;
using System.Net;
using System.Net.Sockets;
using NCindy.Protocol.UDT;
using Zenmevio.Client;

namespace WelreTia.ShareContentV2
{
    /// <summary>
    /// A data channel over a UDT link on the punched UDP port: a reliable byte stream sent as
    /// messages of at most 16 KB.
    /// </summary>
    internal class UdpChannel : IDataChannel
    {
        private const int MaxMessage = 16384;

        private readonly UDTSocket _socket = new UDTSocket();
        private readonly IPEndPoint _remote;
        private ChannelReceiver _receiver;
        private byte[] _pending;
        private int _pendingOffset;

        public UdpChannel(int localPort, IPEndPoint remote)
        {
            _remote = remote;
            _socket.Bind(new IPEndPoint(IPAddress.Any, localPort));
            _socket.Connect(remote);
        }

        public string ChannelInfo
        {
            get { return _remote.ToString(); }
        }

        public ShareContentType ChannelType
        {
            get { return ShareContentType.Udp; }
        }

        public CheckDataChannelProtocolHeaderDelegate NeedToDiscardDataPackage { get; set; }

        public int Receive(byte[] buffer)
        {
            return Receive(buffer, 0, buffer.Length);
        }

        public int Receive(byte[] buffer, int size)
        {
            return Receive(buffer, 0, size);
        }

        public int Receive(byte[] buffer, int offset, int size)
        {
            while (_pending == null)
            {
                Poll(100000, SelectMode.SelectRead);
            }
            // Copies what fits: a 20000-byte message read with size 8192 gives 8192, 8192 and
            // 3616, and only the last read frees the buffer.
            int n = Math.Min(size, _pending.Length - _pendingOffset);
            Buffer.BlockCopy(_pending, _pendingOffset, buffer, offset, n);
            _pendingOffset += n;
            // An empty pending message is never cleared, so once the link has ended every later
            // Receive returns 0 at once.
            if (_pendingOffset >= _pending.Length && _pending.Length > 0)
            {
                _pending = null;
            }
            return n;
        }

        public int ReceiveSessionData(Guid session, byte[] buffer, int offset, int size)
        {
            lock (this)
            {
                if (_receiver == null)
                {
                    _receiver = new ChannelReceiver(this);
                }
            }
            // One receiver is made per channel under the lock and then shared by all later calls.
            return _receiver.Read(session, buffer, offset, size);
        }

        public int Send(byte[] buffer)
        {
            return Send(buffer, 0, buffer.Length);
        }

        public int Send(byte[] buffer, int size)
        {
            return Send(buffer, 0, size);
        }

        public int Send(byte[] buffer, int offset, int size)
        {
            // 40000 bytes go out as messages of 16384, 16384 and 7232 bytes; the return is always
            // the full size.
            for (int sent = 0; sent < size; sent += MaxMessage)
            {
                _socket.Send(buffer, offset + sent, Math.Min(MaxMessage, size - sent));
            }
            return size;
        }

        public bool Poll(int microSeconds, SelectMode mode)
        {
            if (mode != SelectMode.SelectRead)
            {
                // Write and error checks only report whether the UDT socket is still connected,
                // without waiting.
                return _socket.Connected;
            }
            if (_pending != null)
            {
                return true;
            }
            byte[] message;
            // The timeout is turned from microseconds into milliseconds, so waits under 1000 µs
            // become 0 ms.
            if (!_socket.TryReceive(microSeconds / 1000, out message))
            {
                return false;
            }
            // a null message (the link ended) makes Receive return 0
            _pending = message ?? new byte[0];
            _pendingOffset = 0;
            return true;
        }

        public void Abort()
        {
            Close();
        }

        public void Close()
        {
            _socket.Close();
        }

        public void Dispose()
        {
            Close();
        }
    }
}
