/*
 * Receives a file over a UDT session, writing each incoming chunk at the file's current completed
 * offset and reporting progress. OnObjectReceived, serialized by recvSyncRoot, sorts every decoded
 * buffer into one of three cases. A buffer of handshake length that arrives before any handshake
 * is treated as an offer and echoed back with the remote peer's token. Once the file is full,
 * buffers are compared against the expected shutdown reply, and a match raises TransportCompleted.
 * Every other buffer is written as file data. Start, called through AsyncStart, must run first,
 * because it installs the codec and the handler.
 */
using System;
using WelreTia.P2P.ICE;
using NCindy.Session.AIO;
using NCindy;
using NCindy.Util.Logging;
using System.Reflection;

namespace WelreTia.P2P.FileTransportor
{
    public class FileReceiver : FileTransportorBase
    {
        private static readonly ILogger log = LogFactory.CreateLogger(MethodBase.GetCurrentMethod().ReflectedType);

        private readonly String shutdownToken;

        /// <summary>
        /// Set by the first valid handshake. After that, a buffer whose length happens to equal
        /// HandshakeCmdLenght is handled as data or shutdown traffic.
        /// </summary>
        private bool handShakeReceived;

        private readonly Object recvSyncRoot = new Object();

        public FileReceiver(ISession session, Peer remotePeer, TransportingFile file)
            : base(session, remotePeer, file)
        {
            // Header plus a fresh GUID string gives 9 + 36 = 45 characters, matching the
            // ShutdownCmdLenght the sender checks before replying.
            this.shutdownToken = ShutdownHeader + Guid.NewGuid();

        }
        public FileReceiver(ISession session, Peer remotePeer, string localFilePath, long fileSize, long completedSize, string sourceFileName, string first100MMd5)
            : base(session, remotePeer, localFilePath, fileSize, sourceFileName, completedSize, first100MMd5)
        {
            this.shutdownToken = ShutdownHeader + Guid.NewGuid();
        }

        protected override void Start(object obj)
        {
            AsyncUDTSession session = (AsyncUDTSession)obj;
            // Replaces the session set in the base constructor with the one passed in. AsyncStart
            // passes that same session.
            tranSession = session;
            tranSession.ObjectReceived += OnObjectReceived;

            FileDataCodec codec = new FileDataCodec();
            tranSession.PacketDecoder = codec;
            tranSession.PacketEncoder = codec;
        }

        protected override void OnObjectReceived(object sender, SessionEventArgs e)
        {
            lock (recvSyncRoot)
            {
                var buffer = (NCindy.IBuffer)e.Obj;

                // Offers are recognised by length alone: 10 header characters plus a 36-character
                // GUID give 46 bytes, because both parts are ASCII and encode as one byte per
                // character.
                if ((handShakeReceived == false) && buffer.Limit == HandshakeCmdLenght)
                {
                    string initOffer = Buffer2String(buffer);
                    if (initOffer.StartsWith(HandshakeHeader))
                    {
                        try
                        {
                            // Parsed only to validate the suffix. A malformed GUID throws
                            // FormatException, so the offer is logged and ignored and
                            // handShakeReceived stays false.
                            new Guid(initOffer.Substring(HandshakeHeader.Length));
                            this.handShakeReceived = true;
                            // The reply is the offer followed by the remote peer's token, which
                            // the sender compares with its own token plus its local peer token.
                            SendACK(initOffer);
                        }
                        catch (FormatException ex)
                        {
                            if (log.IsWarnEnabled)
                            {
                                log.Warn("Received invalid handshake.", ex);
                            }
                        }
                        return;
                    }
                    
                }
                else if (this.fileInfo.CompletedSize == this.fileInfo.FileSize)
                {
                    string message = Buffer2String(buffer);
                    // The sender acknowledges by appending the token of its remote peer, which is
                    // this receiver, so the expected reply is the shutdown token plus the local
                    // peer token.
                    string expectedMessage = shutdownToken + P2PManager.Instace.LocalPeer.PeerToken;

                    if ((message == expectedMessage) && (this.fileInfo.CompletedSize == this.fileInfo.FileSize))
                    {
                        // FireTransportCompleted raises the event at most once and disposes the
                        // file info afterwards.
                        this.FireTransportCompleted();
                    }
                }
                else
                {
                    ProcessFileData(e);
                }
            }
        }


        private void SendShutdown()
        {
            if (log.IsInfoEnabled)
            {
                log.Info("Send shutdown.");
            }

            tranSession.Send(String2Buffer(this.shutdownToken));
        }


        private void ProcessFileData(SessionEventArgs e)
        {
            if (log.IsInfoEnabled)
            {
                log.Info("File receiver received an object.");
            }

            NCindy.IBuffer data = null;
            try
            {
                data = e.Obj as NCindy.IBuffer;
                if (data == null)
                {
                    if (log.IsInfoEnabled)
                    {
                        log.Info("File receiver received an object, but it's not a data chunk.");
                    }
                    return;
                }

                long completedSize;
                // The offset is read and the chunk written inside the same lock, so writes that
                // also lock InnerFileStream cannot interleave.
                lock (this.fileInfo.InnerFileStream)
                {
                    completedSize = fileInfo.CompletedSize;
                    this.fileInfo.WriteToFile(completedSize, data.GetInnerByteArray(), data.Limit);
                }

                // Progress uses the size after the write. BlockTransported only fires when the
                // whole-number percent has moved.
                FireBlockTransported(this.fileInfo.CompletedSize);

                // Reaching the full size sends the shutdown token. Later buffers then go to the
                // completion branch of OnObjectReceived.
                if (this.fileInfo.CompletedSize == this.fileInfo.FileSize)
                {
                    SendShutdown();
                }
            }
            catch (Exception ex)
            {
                if (log.IsWarnEnabled)
                {
                    log.Warn("Receiver OnObjectReceived failed.", ex);
                }
            }
            finally
            {
                // Released in every outcome, including a failed write.
                if (data != null)
                {
                    data.Release();
                }
            }
        }
    }
}
