using System.Net;

namespace WelreTia.P2P.BlockingTransportor
{
    /// <summary>
    /// A connected byte stream between the two peers of a blocking transfer, over TCP or over UDT.
    /// </summary>
    public interface ILogicSocket
    {
        void Bind(IPEndPoint localEndPoint);

        void Connect(IPEndPoint remoteEndPoint);

        /// <summary>True when Receive will not block, within microSeconds.</summary>
        bool Poll(int microSeconds);

        int Send(byte[] buffer, int offset, int size);

        /// <summary>Returns 0 once the other side has closed.</summary>
        int Receive(byte[] buffer, int offset, int size);

        void Close();
    }
}
