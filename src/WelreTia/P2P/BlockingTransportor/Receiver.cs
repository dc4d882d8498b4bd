/*
 * Binds the inherited socket to the first local endpoint, or to none when Local is null, and
 * connects to the remote peer's first endpoint. The transfer then reports the resume offset, loops
 * over poll, receive and write with a progress event per chunk, and finally confirms completion.
 * The loop blocks on pauseEvent, and the stoped flag ends it.
 */
using System;
using System.IO;

using WelreTia.P2P.ICE;
using WelreTia.P2P.FileTransportor;

namespace WelreTia.P2P.BlockingTransportor
{
    /// <summary>
    /// Receives a file over a blocking socket: it sends the size it already has (8 bytes), writes
    /// what arrives after it, and confirms the whole file with one byte.
    /// </summary>
    public class Receiver : TranBase
    {
        public Receiver(PunchingResult result, TransportingFile file)
            : base(file, result)
        {
            Init(result.Local == null ? null : result.Local.FirstEndPoint);
            socket.Connect(result.Remote.FirstEndPoint);
        }

        protected override void InternalTransport()
        {
            try
            {
                // The offset is CompletedSize, so the sender can resume from the bytes already
                // written.
                socket.Send(BitConverter.GetBytes(targetFile.CompletedSize), 0, 8);

                byte[] buffer = new byte[BufferSize];
                long waited = 0;
                while (!stoped && targetFile.CompletedSize < targetFile.FileSize)
                {
                    pauseEvent.WaitOne();
                    if (!socket.Poll(SelectTimeout))
                    {
                        // Only consecutive silent polls count toward FailTimeMicroSec, because any
                        // data resets waited to zero.
                        waited += SelectTimeout;
                        if (waited >= FailTimeMicroSec)
                        {
                            throw new IOException("The sender sent nothing in time.");
                        }
                        continue;
                    }
                    waited = 0;
                    // The read is capped at the remaining size. For example, with FileSize 1000
                    // and CompletedSize 900, at most 100 bytes are read.
                    int n = socket.Receive(buffer, 0, (int)Math.Min(buffer.Length, targetFile.FileSize - targetFile.CompletedSize));
                    if (n <= 0)
                    {
                        throw new IOException("The sender closed before the whole file came.");
                    }
                    targetFile.WriteToFile(targetFile.CompletedSize, buffer, n);
                    transportedBytes = targetFile.CompletedSize;
                    FireBlockTransported(new BlockTranEventArgs(targetFile.CompletedSize, targetFile.FileSize, elapsedTime.ElapsedMilliseconds));
                }
                // A stopped transfer sends no confirmation byte and raises no completion event.
                if (stoped)
                {
                    return;
                }
                socket.Send(new byte[] { 1 }, 0, 1);
                state = TransportState.Transported;
                FireTransportCompleted();
            }
            catch (Exception ex)
            {
                // Errors that happen after a stop are not reported.
                if (!stoped)
                {
                    FireTransportFailed(new TranFailedEventArgs(ex));
                }
            }
        }
    }
}
