/*
 * Wraps a TCP socket that is already connected in the ILogicSocket interface used by the blocking
 * transporters. Bind and Connect do nothing, Send writes the whole buffer, and Receive, Poll and
 * Close go straight to the socket.
 */
using System.Net;
using System.Net.Sockets;

namespace WelreTia.P2P.BlockingTransportor
{
    /// <summary>
    /// A TCP socket that is already connected (by P2PManager.TryTcpConnect or the listener).
    /// </summary>
    public class TcpLogicSocket : ILogicSocket
    {
        private readonly Socket socket;

        public TcpLogicSocket(Socket connectedSocket)
        {
            this.socket = connectedSocket;
        }

        /// <summary>
        /// The socket is already connected, so callers that bind or connect through ILogicSocket
        /// change nothing.
        /// </summary>
        public void Bind(IPEndPoint localEndPoint)
        {
        }

        public void Connect(IPEndPoint remoteEndPoint)
        {
        }

        public bool Poll(int microSeconds)
        {
            return socket.Poll(microSeconds, SelectMode.SelectRead);
        }

        public int Send(byte[] buffer, int offset, int size)
        {
            int sent = 0;
            // Socket.Send can write fewer bytes than asked, so the loop continues until all size
            // bytes are sent; the result is always size.
            while (sent < size)
            {
                sent += socket.Send(buffer, offset + sent, size - sent, SocketFlags.None);
            }
            return sent;
        }

        public int Receive(byte[] buffer, int offset, int size)
        {
            // Can return fewer bytes than asked, and returns 0 once the peer has closed the
            // connection.
            return socket.Receive(buffer, offset, size, SocketFlags.None);
        }

        public void Close()
        {
            socket.Close();
        }
    }
}
