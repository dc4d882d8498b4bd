/*
 * Sends a file over a UDT session in chunks of at most 512 bytes, driven by the session's
 * send-completion events. Start installs the codec and handlers and sends a handshake token. Until
 * the receiver echoes that token with this side's peer token, each completed send schedules
 * another handshake two seconds later. After the echo, DoSend reads and sends a chunk, and each
 * ObjectSent callback releases the sent buffer and starts the next one. When the receiver's
 * shutdown token arrives, it is acknowledged; once that acknowledgement has been sent, the sender
 * waits up to five seconds for the session to leave the Active state and then raises
 * TransportCompleted.
 */
using System;
using System.Threading;
using WelreTia.P2P.ICE;
using NCindy.Session.AIO;
using NCindy;
using NCindy.Buffer;
using NCindy.Util.Logging;
using System.Reflection;

namespace WelreTia.P2P.FileTransportor
{
    public class FileSender : FileTransportorBase
    {
        /// <summary>
        /// Bytes read per DoSend call. A 1300-byte file goes out as 512, 512 and 276 bytes.
        /// </summary>
        private const int MTU = 512;

        private static readonly ILogger log = LogFactory.CreateLogger(MethodBase.GetCurrentMethod().ReflectedType);

        private readonly string handshakeToken;

        /// <summary>
        /// Running total advanced with Interlocked.Add alongside fileInfo.CompletedSize.
        /// ProcessFileData compares it with FileSize to decide whether to send more.
        /// </summary>
        private long completedSize;
        /// <summary>
        /// Set by OnStateChanged once the session leaves Active after shutdown. OnObjectSent waits
        /// on it before raising completion.
        /// </summary>
        private readonly ManualResetEvent shutdownEvent = new ManualResetEvent(false);
        private bool handshakedAcked;

        private bool shutdownReceived;

        /// <summary>
        /// Guards handshakedAcked between the ack handler and the handshake retry in OnObjectSent.
        /// </summary>
        private readonly object beginSendLock = new object();


        public FileSender(ISession session, Peer remotePeer, TransportingFile file)
            : base(session, remotePeer, file)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Init completed size: " + file.CompletedSize);
            }
            this.handshakeToken = HandshakeHeader + Guid.NewGuid();
            this.completedSize = file.CompletedSize;
        }

        public FileSender(ISession session, Peer remotePeer, string localFilePath, long completedSize)
            : base(session, remotePeer, localFilePath, completedSize)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Init completed size: " + completedSize);
            }
            this.handshakeToken = HandshakeHeader + Guid.NewGuid();
            this.completedSize = completedSize;
        }

        public FileSender(ISession session, Peer remotePeer, string localFilePath)
            : this(session, remotePeer, localFilePath, 0)
        {

        }

        private void SendHandShake()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Send HandShake.");
            }

            // Once the ack has arrived, a retry that reaches this point sends nothing.
            if (!this.handshakedAcked)
            {
                lock (sendSyncRoot)
                    tranSession.Send(String2Buffer(this.handshakeToken));
            }
        }

        protected override void Start(object obj)
        {
            AsyncUDTSession session = (AsyncUDTSession)obj;
            tranSession = session;
            // Takes the resume offset from the file info, so a partly sent file continues from its
            // recorded completed size.
            this.completedSize = fileInfo.CompletedSize;

            tranSession.ObjectReceived += this.OnObjectReceived;
            tranSession.ObjectSent += this.OnObjectSent;
            tranSession.StateChanged += OnStateChanged;


            FileDataCodec codec = new FileDataCodec();
            tranSession.PacketDecoder = codec;
            tranSession.PacketEncoder = codec;


            SendHandShake();
        }

        private void DoSend()
        {
            IBuffer body = BufferFactory.GetBuffer(MTU);
            int datasize;
            lock (this.fileInfo)
            {
                // The stream position should equal the completed size. A mismatch is only logged,
                // and the read proceeds from the actual position.
                if (fileInfo.InnerFileStream.Position != this.fileInfo.CompletedSize)
                {
                    log.Error("Position error.");
                }
                datasize = fileInfo.InnerFileStream.Read(body.GetInnerByteArray(), 0, MTU);
                // Both counters advance by the bytes actually read, which can be fewer than MTU,
                // as on the last chunk.
                fileInfo.CompletedSize += datasize;
                FireBlockTransported(Interlocked.Add(ref completedSize, datasize));
                if (log.IsInfoEnabled)
                {
                    // The percentage is computed with integer division before formatting, so 1536
                    // of 4096 bytes logs 37.00%.
                    log.Info(string.Format("Completed size:{0}, total size:{1}, completed precent:{2:F2}%", completedSize, fileInfo.FileSize, 100 * completedSize / fileInfo.FileSize));

                }

                body.Limit = datasize;
                lock (this.sendSyncRoot)
                    tranSession.Send(body);
            }
        }

        private void ProcessFileData(SessionEventArgs e)
        {
            // e.Obj is the buffer whose send just completed. Its size is read before it is
            // released.
            var datasize = ((NCindy.IBuffer)e.Obj).Limit;
            try
            {
                ((NCindy.IBuffer)e.Obj).Release();
            }
            catch { }

            if (log.IsInfoEnabled)
            {
                log.Info("Sent size: " + datasize);
            }

            // Cancellation is noticed here, after the previous chunk has gone out, by closing the
            // session and the file instead of sending more.
            if (canceled)
            {
                this.tranSession.Close();
                fileInfo.Close();
            }
            else if (completedSize == fileInfo.FileSize)
            {
                if (log.IsInfoEnabled)
                {
                    log.Info("Data transport completed.");
                }
            }
            else
            {
                DoSend();
            }
        }

        private void OnObjectSent(object sender, SessionEventArgs e)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Enter OnObjectSent. Object: " + e.Obj);
            }
            // This matches the send completion of the shutdown acknowledgement. The session gets
            // up to five seconds to change state before completion is raised.
            if (this.handshakedAcked == true && this.shutdownReceived == true
                && fileInfo.FileSize == fileInfo.CompletedSize)
            {
                this.shutdownEvent.WaitOne(5 * 1000, true); //  wait for ack of terminator message sent
                this.FireTransportCompleted();
            }

            if (this.handshakedAcked == false)
            {
                // Handshake retry: each completed send while unacknowledged waits two seconds,
                // rechecks the flag under beginSendLock, and sends the token again.
                Thread.Sleep(2 * 1000);
                lock (beginSendLock)
                {
                    if (handshakedAcked == false)
                    {
                        SendHandShake();
                    }
                }
                return;
            }

            // After shutdown has been received, completed sends no longer trigger another chunk.
            if (this.shutdownReceived == false)
            {
                ProcessFileData(e);
            }
        }

        private void OnStateChanged(object sender, SessionEventArgs e)
        {
            if (e.Session.State != SessionState.Active
                && shutdownReceived == true && fileInfo.FileSize == fileInfo.CompletedSize)
            {
                shutdownEvent.Set();
            }
        }

        protected override void OnObjectReceived(object sender, SessionEventArgs e)
        {
            IBuffer buff = e.Obj as IBuffer;
            if (buff == null)
            {
                return;
            }

            string result = Buffer2String(buff);
            if (String.IsNullOrEmpty(result))
            {
                return;
            }

            // The receiver echoes the handshake token followed by the token of its remote peer,
            // this sender, so expectedAck must match exactly. Other text that starts with the
            // token is ignored.
            if (result.StartsWith(this.handshakeToken))
            {
                string expectedAck = handshakeToken + P2PManager.Instace.LocalPeer.PeerToken;

                if (result == expectedAck)
                {
                    // The flag is set and the lock held for two seconds, so a retry already
                    // waiting on beginSendLock sees the flag and does not resend.
                    lock (beginSendLock)
                    {
                        handshakedAcked = true;
                        Thread.Sleep(2 * 1000);
                    }

                    this.DoSend();
                }
            }
            else if ((shutdownReceived == false) &&
                (buff.Limit == ShutdownCmdLenght)
                && result.StartsWith(ShutdownHeader))
            {
                // A shutdown command is 45 characters, header plus GUID. It is echoed back with
                // the remote peer's token so the receiver can confirm completion.
                this.shutdownReceived = true;
                SendACK(result);
            }
        }
    }
}
