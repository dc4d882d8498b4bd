using System;

namespace Zenmevio.Client
{
    [Flags]
    public enum ShareContentType
    {
        None  = 0x00,
        All   = 0x0FFFFFFF,
        //
        TCP = 0x00000100,
        UDP = 0x00000200,
        /// <summary>
        /// P2P is the mask 0xFF00, so it includes TCP (0x100) and UDP (0x200). V2All (0xFF0000)
        /// likewise covers every V2 bit, and All covers both masks.
        /// </summary>
        P2P = 0x0000FF00,
        RelayAndBlock = 0x00000001,
        //
        V2All = 0x00FF0000,
        V2TcpServer = 0x00010000,
        V2TcpClient = 0x00020000,
        V2Udp = 0x00040000,
        V2TcpRelay = 0x00100000,
        V2HttpRelay = 0x00200000,
        /// <summary>
        /// Other names the callers use: Tcp is TCP, the V2 channels without their prefix, Relay
        /// both V2 relays, P2PMask the three V2 direct channels, RTcp the HTTP relay download.
        /// PCLargeFile is the V2 large-file flow.
        /// </summary>
        Tcp = TCP,
        TcpServer = V2TcpServer,
        TcpClient = V2TcpClient,
        Udp = V2Udp,
        TcpRelay = V2TcpRelay,
        Relay = V2TcpRelay | V2HttpRelay,
        P2PMask = V2TcpServer | V2TcpClient | V2Udp,
        RTcp = V2HttpRelay,
        PCLargeFile = 0x00400000
    }
}
