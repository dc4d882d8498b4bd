using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using WelreTia.P2P.ICE;

namespace WelreTia.ShareContentV2
{
    internal static class ScV2Helper
    {
        /// <summary>The IPv4 addresses of this machine's interfaces, loopback left out.</summary>
        public static List<IPAddress> GetLocalIPAddresses()
        {
            List<IPAddress> ips = new List<IPAddress>();
            foreach (IPEndPoint ep in P2PSessionFinder.GetLocalNetworkInterfaceEndpoints(0))
            {
                if (!ips.Contains(ep.Address))
                {
                    ips.Add(ep.Address);
                }
            }
            return ips;
        }

        /// <summary>
        /// Asks the STUN server ("host:port") from a UDP port (port, or any free one when 0) what
        /// public end point it sees. port and localPort come back as the port used, which the UDP
        /// channel then opens again so that the NAT mapping holds.
        /// </summary>
        public static NetworkType CheckStunType(string stunServer, ref int port, out IPEndPoint outerEP, out int localPort)
        {
            outerEP = null;
            localPort = 0;
            string[] hostPort = stunServer.Split(':');
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                socket.Bind(new IPEndPoint(IPAddress.Any, port));
                localPort = ((IPEndPoint)socket.LocalEndPoint).Port;
                port = localPort;
                outerEP = StunClient.GetPublicEndpoint(socket, hostPort[0], int.Parse(hostPort[1]));
            }
            if (outerEP == null)
            {
                return NetworkType.UdpNotAvailable;
            }
            return GetLocalIPAddresses().Contains(outerEP.Address) ? NetworkType.OpenInternet : NetworkType.BehindNat;
        }
    }
}
