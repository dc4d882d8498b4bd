/*
 * Accepts TCP connections on a caller-supplied listening socket in a background thread and
 * completes a small handshake on each. The connecting side sends a 16-byte Guid, which is echoed
 * back before PeerAccepted hands the socket and the Guid to subscribers. Register starts the
 * thread once under a lock, and Unregister sets the stop flag and waits briefly for the thread.
 */
using Zenmevio.Client.Utils;
using System;
using System.Diagnostics;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;

namespace WelreTia.P2P.ICE
{
    public class TcpPeerDetector : IDisposable
    {


        #region ICRegisterInfo 成员
        private volatile bool stop;
        private Thread detectThread;
       
        /// <summary>
        /// Supplied by the caller and must already be bound and listening; this class never closes
        /// it.
        /// </summary>
        private readonly Socket tcpListener;
        public TcpPeerDetector(Socket listener)
        {
            this.tcpListener = listener;
            stop = false;
         
        }



        /// <summary>
        /// 取消服务
        /// </summary>
        public void Unregister()
        {
            // Accept blocks, so the stop flag is seen only after the next connection returns; Join
            // gives the thread one second, and then detectThread is cleared regardless. Without a
            // prior Register, detectThread is null and the resulting exception is swallowed.
            try
            {
                stop = true;
                detectThread.Join(1000);
            }
            catch (Exception)
            {
               
            } finally
            {
                detectThread = null;
            }
        }
        object detectThreadLock = new object();
        /// <summary>
        /// 注册服务
        /// 在后台线程中监听端口，等待其他客户端连接
        /// </summary>
        public void Register()
        {
            // The lock and the null check make repeated Register calls start only one thread.
            lock (detectThreadLock)
            {
                if (detectThread == null)
                {
                    detectThread = new Thread((x) => ((TcpPeerDetector)x).DetectProc());
                    detectThread.IsBackground = true;
                    detectThread.Start(this);
                }
            }
          

            
        }
        /// <summary>
        /// Accepts connections one after another until stopped; an exception from one connection is
        /// logged and the loop continues.
        /// </summary>
        private void DetectProc()
        {
            while (!stop)
            {
                try
                {
                    DoAccept();
                }
                catch (Exception e)
                {

                    ClientLogger.WriteGeneral("P2P", "TCPDetectProc出错\r\n" + e.ToString(), 10);
                }
            }

        }

        #endregion

        public void Dispose()
        {
            Unregister();
        }

        void DoAccept()
        {
            Socket socket = null;
            try
            {
                socket = tcpListener.Accept();
                ClientLogger.WriteGeneral("P2P", string.Format(
                    "DoAccept Success: LocalEndPoint({0})  RemoteEndPoint({1})", 
                    socket.LocalEndPoint.ToString(),
                    socket.RemoteEndPoint.ToString()), 0);

                Stopwatch stw=Stopwatch.StartNew();
                byte[] b = new byte[GuidLength];

                int readed = 0;
                while (stw.ElapsedMilliseconds < 1000)
                {
                    if (socket.Poll(10000, SelectMode.SelectRead))
                    {
                        // Partial reads accumulate until 16 bytes arrive or one second passes.
                        readed += socket.Receive(b,readed,b.Length-readed,SocketFlags.None);
                        if (readed == GuidLength)
                        {
                            // Echoing the Guid back tells the connecting side its token arrived;
                            // Send may write less than asked for, so it loops until all 16 bytes
                            // are sent.
                            int writed = 0;
                            while (writed < b.Length)
                            {
                                writed += socket.Send(b, writed, b.Length - writed, SocketFlags.None);
                            }
                            Guid g = new Guid(b);
                            // From here the socket belongs to the PeerAccepted handlers and is not
                            // closed by this method.
                            FirePeerAccepted(new PeerAcceptedEventArgs(socket, g));
                            ClientLogger.WriteGeneral("P2P", string.Format("DoAccept Success.{0}\r\n{1}", socket.RemoteEndPoint, g), 0);
                            stw.Stop();
                            return;
                        }

                       
                    }
                  
                }
                stw.Stop();
            }
            catch (Exception e)
            {
                ClientLogger.WriteGeneral("P2P", "DoAccept failed.\r\n" + e.ToString(), 10);
            }

            // Reached only on timeout or error, so a connection that did not complete the
            // handshake is closed.
            try
            {
                if (socket != null) socket.Close();
            }
            catch { }
        }

        private const int GuidLength = 16;
        private const int SelectTimeout = 2000000;
              /// <summary>
        /// 接受了对端连接
        /// </summary>
        public event EventHandler<PeerAcceptedEventArgs> PeerAccepted;

        /// <summary>
        /// Handlers run on the accept thread, and their exceptions are swallowed, so a throwing
        /// handler neither reaches DoAccept nor closes the socket.
        /// </summary>
        private void FirePeerAccepted(PeerAcceptedEventArgs e)
        {
            EventHandler<PeerAcceptedEventArgs> handler = PeerAccepted;
            if (handler != null)
            {
                try
                {
                    handler(this, e);
                }
                catch
                {

                }
            }

        }
    }
}
