/*
 * Event data for a discovered remote peer and the local address involved. It is stamped with local
 * time when the args object is created.
 */
#region

using System;
using System.Net;

#endregion

namespace WelreTia.P2P.ICE
{
    public class PeerFoundEventArgs : EventArgs
    {
        private readonly Peer remotePeer;

        private readonly IPAddress localAddress;
        public readonly DateTime PeerFoundTime = DateTime.Now;

        public Peer RemotePeer
        {
            get { return remotePeer; }
        }

        public IPAddress LocalAddress
        {
            get { return localAddress; }
        }

        public PeerFoundEventArgs(Peer peer, IPAddress localAddress)
        {
            remotePeer = peer;
            this.localAddress = localAddress;
        }
    }
}
