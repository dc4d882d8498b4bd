/*
 * Event data pairing a transfer socket with its Guid token.
 */
#region

using System;
using System.Net.Sockets;

#endregion

namespace WelreTia.P2P.ICE
{
    public class PeerAcceptedEventArgs : EventArgs
    {
        public readonly Socket TranSocket;
        public readonly Guid Token;

        public PeerAcceptedEventArgs(Socket tranSock, Guid token)
        {
            TranSocket = tranSock;
            Token = token;
        }
    }
}
