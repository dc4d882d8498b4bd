using System;
using System.Net.Sockets;
using Zenmevio.Client;

namespace WelreTia.ShareContentV2
{
    /// <summary>
    /// A connection that carries shared files between two clients (TCP, UDP hole-punched, or TCP
    /// relay). Files travel in frames (DataChannelProtocolHeader + data) so that several
    /// transfers can share it; ReceiveSessionData reads the data of one transfer.
    /// </summary>
    public interface IDataChannel : IDisposable
    {
        string ChannelInfo { get; }

        ShareContentType ChannelType { get; }

        /// <summary>Asked for frames of another transfer: true drops the frame, false keeps it for its reader.</summary>
        CheckDataChannelProtocolHeaderDelegate NeedToDiscardDataPackage { get; set; }

        int Receive(byte[] buffer);
        int Receive(byte[] buffer, int size);
        int Receive(byte[] buffer, int offset, int size);

        /// <summary>Reads data of the given transfer; 0 once the channel has closed.</summary>
        int ReceiveSessionData(Guid session, byte[] buffer, int offset, int size);

        int Send(byte[] buffer);
        int Send(byte[] buffer, int size);
        int Send(byte[] buffer, int offset, int size);

        bool Poll(int microSeconds, SelectMode mode);

        void Abort();

        void Close();
    }
}
