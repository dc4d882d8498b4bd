/*
 * Keeps a TCP listening socket open while at least one share content is waiting for a peer
 * connection. Entries are added and removed under a lock on the dictionary. The socket opens with
 * the first entry and closes when the last one is removed. When the detector reports an accepted
 * peer, its token selects the matching entry, which receives the connected socket and is then
 * dropped from the waiting set.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

using NCindy.Util.Logging;

using Zenmevio.Client.Utils;
using WelreTia.P2P.ICE;

namespace WelreTia.P2P.BlockingTransportor
{
    public class Listener
    {
        private static readonly ILogger log = LogFactory.CreateLogger(MethodBase.GetCurrentMethod().ReflectedType);

        const int DefaultBacklog = 10;
        readonly Dictionary<Guid, ShareContent> openingShareContent = new Dictionary<Guid, ShareContent>();
        Socket tcpListener;
        TcpPeerDetector tcpDetector;

        /// <summary>
        /// Returns 0 when no socket is bound, so callers can tell "not listening" apart from a real
        /// port.
        /// </summary>
        public int TcpListenPort
        {
            get
            {
                if (tcpListener != null && tcpListener.IsBound)
                {
                    return ((IPEndPoint)tcpListener.LocalEndPoint).Port;
                }
                return 0;
            }
        }

        /// <summary>
        /// The unlocked check skips the lock for ids that are already present. It is repeated
        /// inside the lock because another thread may add the same id in between. Duplicate ids are
        /// ignored.
        /// </summary>
        public void AddShareContent(Guid id, ShareContent sc)
        {
            if (!openingShareContent.ContainsKey(id))
            {
                lock (openingShareContent)
                {
                    if (!openingShareContent.ContainsKey(id))
                    {
                        openingShareContent.Add(id, sc);
                        // Count is at least one at this point, so each new entry calls
                        // TcpListenStart, which returns early if a socket already exists.
                        if (openingShareContent.Count > 0)
                        {
                            TcpListenStart();
                        }
                    }
                }
            }
        }

        public void RemoveShareContent(Guid id)
        {
            if (openingShareContent.ContainsKey(id))
            {
                lock (openingShareContent)
                {
                    if (openingShareContent.ContainsKey(id))
                    {
                        // When this is the last waiting entry, the listener is closed before the
                        // entry is removed.
                        if (openingShareContent.Count == 1)
                        {
                            TcpListenStop();
                        }
                        openingShareContent.Remove(id);
                    }
                }
            }
        }

        private void OnPeerAccepted(object sender, PeerAcceptedEventArgs e)
        {
            try
            {
                // The token from the connecting peer selects the share content that the socket
                // belongs to. Unknown tokens are ignored.
                Guid id = e.Token;
                if (openingShareContent.ContainsKey(id))
                {
                    ShareContent sc = openingShareContent[id];
                    sc.TcpP2PSocket = e.TranSocket;
                    // Each entry is served once, so a later connection with the same token finds
                    // nothing.
                    RemoveShareContent(id);
                }
            }
            catch
            {
            }
        }


        private void TcpListenStart()
        {
            try
            {
                if (tcpListener != null)
                {
                    return;
                }
                tcpListener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                try
                {
                    // Port 443 is tried first. If that bind throws, port 0 lets the system pick a
                    // free port, and TcpListenPort reports whichever was bound.
                    tcpListener.Bind(new IPEndPoint(IPAddress.Any, 443));
                }
                catch
                {
                    tcpListener.Bind(new IPEndPoint(IPAddress.Any, 0));
                }
                tcpListener.Listen(DefaultBacklog);
                tcpDetector = new TcpPeerDetector(tcpListener);
                tcpDetector.PeerAccepted += OnPeerAccepted;
                tcpDetector.Register();
                ClientLogger.WriteGeneral("P2P", string.Format("开启TCP端口侦听：{0}", TcpListenPort));
            }
            catch
            {
            }
        }

        public void Stop()
        {
            TcpListenStop();
        }

        private void TcpListenStop()
        {
            try
            {
                // The detector is unregistered before the socket closes. TcpListenStart builds a
                // new detector the next time listening starts.
                if (tcpDetector != null)
                {
                    tcpDetector.Unregister();
                }
                if (tcpListener != null)
                {
                    tcpListener.Close();
                    tcpListener = null;
                }
                ClientLogger.WriteGeneral("P2P", "结束TCP端口侦听");
            }
            catch
            {
            }
        }
    }
}
