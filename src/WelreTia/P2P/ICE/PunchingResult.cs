/*
 * Carries the outcome of a connection attempt between a local and a remote peer, and produces the
 * logic socket used afterwards. The base result creates a new UDT socket bound to the given
 * endpoint. TcpConnectingResult always reports success with mode P2PV3 and wraps a TCP socket it
 * is handed, without binding anything. AllEndPoints pairs one outer endpoint with a list of inner
 * endpoints.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;

using WelreTia.P2P.BlockingTransportor;

namespace WelreTia.P2P.ICE
{
    public class PunchingResult
    {
        public readonly TransportMode Mode;

        public readonly Peer Local;
        public readonly Peer Remote;
        public readonly Boolean Succeed;

        public PunchingResult(Peer local, Peer remote, Boolean isSucceed, TransportMode mode)
        {
            this.Local = local;
            this.Remote = remote;
            this.Succeed = isSucceed;
            this.Mode = mode;
        }

        public virtual ILogicSocket CreateSocket(IPEndPoint ep)
        {
            // Each call makes and binds a fresh socket, so calling it twice with the same endpoint
            // creates two sockets.
            ILogicSocket ret = new UdtLogicSocket();
            ret.Bind(ep);
            return ret;
        }
    }

    public class TcpConnectingResult : PunchingResult
    {
        public readonly System.Net.Sockets.Socket ReadySocket;

        public TcpConnectingResult(Peer local, Peer remote, System.Net.Sockets.Socket socket)
            : base(local, remote, true, TransportMode.P2PV3)
        {
            this.ReadySocket = socket;
        }

        /// <summary>
        /// The endpoint is ignored; every call wraps the same ReadySocket.
        /// </summary>
        public override ILogicSocket CreateSocket(IPEndPoint ep)
        {
            return new TcpLogicSocket(this.ReadySocket);
        }
    }

    public class AllEndPoints
    {
        private IPEndPoint outerEndPoint;
        public IPEndPoint OuterEndPoint
        {
            get { return this.outerEndPoint; }
            set { this.outerEndPoint = value; }
        }

        private List<IPEndPoint> innerEndPoints;
        public List<IPEndPoint> InnerEndPoints
        {
            get { return this.innerEndPoints; }
            set { this.innerEndPoints = value; }
        }
    }
}
