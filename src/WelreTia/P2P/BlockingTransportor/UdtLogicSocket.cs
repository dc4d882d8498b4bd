using System;
using System.Net;
using NCindy.Protocol.UDT;

namespace WelreTia.P2P.BlockingTransportor
{
    /// <summary>
    /// A byte stream over a UDT socket: both peers bind their punched local end point and connect
    /// to each other's. Sends go out as messages of at most 16 KB; receives read across them.
    /// </summary>
    public class UdtLogicSocket : ILogicSocket
    {
        private const int MaxMessage = 16384;

        private readonly UDTSocket socket = new UDTSocket();
        private byte[] pending;
        private int pendingOffset;

        public void Bind(IPEndPoint localEndPoint)
        {
            socket.Bind(localEndPoint);
        }

        public void Connect(IPEndPoint remoteEndPoint)
        {
            socket.Connect(remoteEndPoint);
        }

        public bool Poll(int microSeconds)
        {
            if (pending != null)
            {
                return true;
            }
            byte[] message;
            if (!socket.TryReceive(microSeconds / 1000, out message))
            {
                return false;
            }
            // a null message (the other side closed) makes the next Receive return 0
            pending = message ?? new byte[0];
            pendingOffset = 0;
            return true;
        }

        public int Send(byte[] buffer, int offset, int size)
        {
            for (int sent = 0; sent < size; sent += MaxMessage)
            {
                socket.Send(buffer, offset + sent, Math.Min(MaxMessage, size - sent));
            }
            return size;
        }

        public int Receive(byte[] buffer, int offset, int size)
        {
            while (pending == null)
            {
                Poll(100000);
            }
            int n = Math.Min(size, pending.Length - pendingOffset);
            Buffer.BlockCopy(pending, pendingOffset, buffer, offset, n);
            pendingOffset += n;
            if (pendingOffset >= pending.Length && pending.Length > 0)
            {
                pending = null;
            }
            return n;
        }

        public void Close()
        {
            socket.Close();
        }
    }
}
