/*
 * Shared base for the file sender and receiver running over an asynchronous UDT session. The
 * constructors bind the session, subscribe to its exceptions, set a 32 KiB send buffer, and build
 * or adopt the TransportingFile being moved. Both sides use its token helpers: UTF-8 conversion
 * between strings and buffers, the fixed handshake and shutdown command lengths, and SendACK,
 * which echoes a token with the remote peer's token appended. It raises the progress, completion
 * and failure events, limiting progress to whole-percent steps and completion to a single
 * notification. AsyncStart must run before any transfer and before GetTransportRate.
 */
using System;
using System.Text;
using NCindy.Session.AIO;
using NCindy;
using WelreTia.P2P.ICE;
using NCindy.Util.Logging;
using WelreTia.P2P.FileTransportor;
using NCindy.Buffer;
using System.Threading;
using System.Reflection;
using System.Diagnostics;
using NCindy.Protocol.UDT;
using System.Net.Sockets;
using WelreTia.P2P.BlockingTransportor;
using System.Net.NetworkInformation;

namespace WelreTia.P2P.FileTransportor
{
    /// <summary>
    /// 文件DataGram Transportor
    /// </summary>
    public abstract class FileTransportorBase
    {
        public event EventHandler<IntEventArgs> BlockTransported;

        public event EventHandler TransportCompleted;

        public event EventHandler TransportFailed;

        static readonly ILogger log = LogFactory.CreateLogger(MethodBase.GetCurrentMethod().ReflectedType);

        public const string HandshakeHeader = "HANDSHAKE:";

        public const string ShutdownHeader = "SHUTDOWN:";

        protected readonly TransportingFile fileInfo;

        public static readonly int ShutdownCmdLenght;

        public static readonly int HandshakeCmdLenght;

        protected AsyncUDTSession tranSession;

        /// <summary>
        /// Counts calls to FireTransportCompleted that passed the size check. Only the first raises
        /// the event.
        /// </summary>
        private int completedTimes;
        private long transportedSize;
        /// <summary>
        /// Last percentage computed by FireBlockTransported. Progress events are suppressed until
        /// the percent rises by at least one.
        /// </summary>
        private int transportedPrecent;
        /// <summary>
        /// Serializes Send calls made by SendACK and by the sender's handshake and data paths.
        /// </summary>
        protected readonly object sendSyncRoot = new object();

        private Stopwatch transportTime;
        protected readonly Peer remotePeer;

        readonly object BlockTransportedSyncRoot = new object();

        /// <summary>
        /// Set by AsyncCancel. The sender checks it after each completed send.
        /// </summary>
        protected bool canceled;

        protected abstract void Start(object obj);

        protected abstract void OnObjectReceived(object sender, SessionEventArgs e);

        protected void SendACK(string initOffer)
        {
            // The received token plus the remote peer's token lets the other side check that the
            // ack matches its own token and comes from its intended peer.
            IBuffer buff = String2Buffer(initOffer + remotePeer.PeerToken);

            lock (this.sendSyncRoot)
                tranSession.Send(buff);
        }

        static FileTransportorBase()
        {
            // A default-format GUID string is 36 characters, giving 45 for shutdown commands and
            // 46 for handshake commands.
            int GuidLength = Guid.NewGuid().ToString().Length;
            ShutdownCmdLenght = ShutdownHeader.Length + GuidLength;
            HandshakeCmdLenght = HandshakeHeader.Length + GuidLength;
        }

        #region Protected

        protected static IBuffer String2Buffer(string token)
        {
            // Capacity is two bytes per character. Limit is then set to the UTF-8 bytes actually
            // written, which for ASCII tokens is one byte per character.
            IBuffer buff = BufferFactory.GetBuffer(token.Length * 2);
            int tokensize = Encoding.UTF8.GetBytes(token, 0, token.Length, buff.GetInnerByteArray(), 0);
            buff.Limit = tokensize;
            return buff;
        }

        protected static string Buffer2String(IBuffer buffer)
        {
            // Decodes only the first Limit bytes and ignores the rest of the backing array.
            return Encoding.UTF8.GetString(buffer.GetInnerByteArray(), 0, buffer.Limit);
        }

        protected void FireTransportFailed()
        {
            var tmp = TransportFailed;
            if (tmp != null)
            {
                try
                {
                    // Handler exceptions are swallowed, so a failing subscriber does not propagate
                    // into the session callback that raised the event.
                    tmp(this, EventArgs.Empty);
                }
                catch { }
            }
        }

        protected void FireTransportCompleted()
        {
            // Completion is reported only when the file is full. The interlocked counter makes
            // every later call, from either protocol path, return without raising the event again.
            if (fileInfo.CompletedSize >= fileInfo.FileSize)
            {
                if (Interlocked.Increment(ref completedTimes) > 1)
                {
                    return;
                }

                var tmp = TransportCompleted;
                if (tmp != null)
                {
                    try
                    {
                        // The file info is disposed after the handlers run, and only when at least
                        // one handler is attached.
                        using (fileInfo)
                        {
                            tmp(this, EventArgs.Empty);
                        }
                    }
                    catch { }
                }
            }

        }


        protected void FireBlockTransported(long completedSize)
        {
            var tmp = BlockTransported;
            var precent = 0;
            try
            {
                // Stores the latest size for GetTransportRate.
                Interlocked.Exchange(ref transportedSize, completedSize);
                if (fileInfo.IsCompleted)
                {
                    precent = 100;
                }
                else
                {
                    // Whole-number percent: 1,000,000 of 3,000,000 bytes gives 33.
                    precent = (int)(100L * completedSize / this.fileInfo.FileSize);
                }

                lock (BlockTransportedSyncRoot)
                {
                    // Fires when the percent has risen by at least one since the previous call, or
                    // on every call at 100. With a 2,000,000-byte file and 512-byte chunks, about
                    // 39 chunks pass between events.
                    if ((precent - transportedPrecent >= 1) || (precent == 100))
                    {
                        if (tmp != null)
                        {
                            tmp(this, new IntEventArgs(precent));
                        }
                    }
                }
            }
            catch { }
            finally
            {
                // The new percent is stored even when no event fired.
                transportedPrecent = precent;
            }

        }
        #endregion


        /// <summary>
        /// Bytes per second since lastComplete, measured over the whole time since AsyncStart. For
        /// example, 3,000,000 transferred with lastComplete 1,000,000 after 4,000 ms gives 500,000.
        /// Returns 0 when lastComplete is ahead of the current size.
        /// </summary>
        public float GetTransportRate(long lastComplete)
        {
            if (transportedSize >= lastComplete)
                return 1000L * (transportedSize - lastComplete) / transportTime.ElapsedMilliseconds;
            return 0;
        }

        public FileTransportorBase(ISession session, Peer remotePeer, TransportingFile targetFile)
            : this(session, remotePeer)
        {
            this.fileInfo = targetFile;
        }

        public FileTransportorBase(ISession session, Peer remotePeer, string localFilePath, long fileSize, string sourceFileName, long completedSize, string first100MMd5)
            : this(session, remotePeer)
        {
            this.fileInfo = new TransportingFile(localFilePath, fileSize, sourceFileName, completedSize, first100MMd5, remotePeer);
        }

        protected FileTransportorBase(ISession session, Peer remotePeer)
        {
            this.remotePeer = remotePeer;

            // The session must be an AsyncUDTSession, or the cast throws.
            this.tranSession = (AsyncUDTSession)session;
            this.tranSession.ExceptionCaught += OnExceptionCaught;
            this.tranSession.InnerSocket.SetSocketOption(SocketOptionLevel.Socket, UDTSocketOptionName.SNDBUF, 32 * 1024);

        }

        void OnExceptionCaught(object sender, ExceptionEventArgs e)
        {
            log.Error(string.Format("Session form {0} to {1} has exception.", P2PManager.Instace.LocalPeer.Sid, remotePeer.Sid), e.Cause);

            // Only socket errors end the transfer, by closing the session and raising
            // TransportFailed. Other exceptions are only logged.
            if (e.Cause is System.Net.Sockets.SocketException)
            {
                tranSession.Close();
                FireTransportFailed();
            }
        }


        public FileTransportorBase(ISession session, Peer remotePeer, string localFilePath, long completedSize)
            : this(session, remotePeer)
        {
            this.fileInfo = new TransportingFile(localFilePath, completedSize);
        }

        public void AsyncStart()
        {
            // transportTime is created only here, so GetTransportRate depends on this having run.
            transportTime = Stopwatch.StartNew();
            this.Start(tranSession);
        }

        public void AsyncClose()
        {
            AsyncCancel();
        }

        public void AsyncCancel()
        {
            try
            {
                // Leaving the using blocks disposes the file info and then the session, after
                // canceled is set. Any exception raised there is swallowed.
                using (tranSession)
                {
                    using (fileInfo)
                    {
                        if (log.IsInfoEnabled)
                        {
                            log.Info("Async cancel by: " + new System.Diagnostics.StackTrace());
                        }

                        this.canceled = true;
                    }
                }
            }
            catch
            {
            }
        }
    }
}
