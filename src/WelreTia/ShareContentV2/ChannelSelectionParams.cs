using System.Collections.Generic;
using System.Net;
using Zenmevio.Client;

namespace WelreTia.ShareContentV2
{
    /// <summary>
    /// The channel types this side may offer and play, the selection state, and the network
    /// details of both sides that the accept messages exchange.
    /// </summary>
    internal class ChannelSelectionParams
    {
        private ShareContentType _type;
        private SelectionStatus _status = SelectionStatus.None;
        private readonly NetInfo _mineNetInfo = new NetInfo();
        private readonly NetInfo _buddyNetInfo = new NetInfo();

        /// <summary>The configured share content types; only the channel (V2) bits are kept.</summary>
        public ChannelSelectionParams(ShareContentType configured)
        {
            _type = configured & ShareContentType.All
                & (ShareContentType.TcpClient | ShareContentType.TcpServer | ShareContentType.Udp | ShareContentType.TcpRelay);
        }

        public ShareContentType Type
        {
            get { return _type; }
        }

        public SelectionStatus Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public bool PlayAsTcpClient { get { return 0 != (_type & ShareContentType.TcpClient); } }
        public bool PlayAsTcpServer { get { return 0 != (_type & ShareContentType.TcpServer); } }
        public bool PlayAsUdp { get { return 0 != (_type & ShareContentType.Udp); } }
        public bool PlayAsTcpRelay { get { return 0 != (_type & ShareContentType.TcpRelay); } }

        public NetInfo MineNetInfo { get { return _mineNetInfo; } }
        public NetInfo BuddyNetInfo { get { return _buddyNetInfo; } }

        /// <summary>Stops offering channel types that failed.</summary>
        public void RemoveTypes(ShareContentType types)
        {
            lock (this)
            {
                _type &= ~types;
            }
        }

        internal class NetInfo
        {
            private List<IPAddress> _innerIPs = new List<IPAddress>();

            public List<IPAddress> InnerIPs
            {
                get { return _innerIPs; }
                set { _innerIPs = value ?? new List<IPAddress>(); }
            }

            public int TcpPort { get; set; }
            public int InnerUdpPort { get; set; }
            public IPEndPoint OutterUdpEP { get; set; }
            public NetworkType NetType { get; set; }

            public bool IsTcpAvailable
            {
                get { return TcpPort > 0 && _innerIPs.Count > 0; }
            }

            public bool IsUdpAvailable
            {
                get { return GetAllUdpEPs().Count > 0; }
            }

            /// <summary>The public UDP end point first, then the inner addresses at the inner UDP port.</summary>
            public IList<IPEndPoint> GetAllUdpEPs()
            {
                List<IPEndPoint> eps = new List<IPEndPoint>();
                if (OutterUdpEP != null)
                {
                    eps.Add(OutterUdpEP);
                }
                if (InnerUdpPort > 0)
                {
                    foreach (IPAddress ip in _innerIPs)
                    {
                        IPEndPoint ep = new IPEndPoint(ip, InnerUdpPort);
                        if (!eps.Contains(ep))
                        {
                            eps.Add(ep);
                        }
                    }
                }
                return eps;
            }
        }
    }
}
