/*
 * Sends a file to a peer over the logic socket that TranBase holds, after NAT punching has given
 * both endpoints. The constructor binds and connects. InternalTransport then resumes at the offset
 * the receiver asks for, streams the remaining bytes while honouring pause and stop, and waits for
 * a one-byte confirmation before reporting completion.
 */
using System;
using System.IO;

using WelreTia.P2P.ICE;
using WelreTia.P2P.FileTransportor;

namespace WelreTia.P2P.BlockingTransportor
{
    /// <summary>
    /// Sends a file over a blocking socket: it reads the receiver's resume offset (8 bytes), sends
    /// the rest of the file, and completes when the receiver confirms with one byte.
    /// </summary>
    public class Sender : TranBase
    {
        public Sender(PunchingResult result, TransportingFile file)
            : base(file, result)
        {
            // Binds to the local punched endpoint when one is known; otherwise null is passed to
            // Init.
            Init(result.Local == null ? null : result.Local.FirstEndPoint);
            socket.Connect(result.Remote.FirstEndPoint);
        }

        protected override void InternalTransport()
        {
            try
            {
                // ReadExactly returning null means the 8 bytes did not arrive.
                byte[] head = ReadExactly(8);
                if (head == null)
                {
                    throw new IOException("The receiver sent no start offset.");
                }
                // BitConverter reads in the machine's byte order, so both ends must agree on it.
                long offset = BitConverter.ToInt64(head, 0);
                // For a 1000-byte file with offset 600, reading starts at byte 600, and only 400
                // bytes are sent.
                targetFile.InnerFileStream.Position = offset;
                targetFile.CompletedSize = offset;

                byte[] buffer = new byte[BufferSize];
                // The loop stops when stoped is set or when every byte has been sent.
                while (!stoped && targetFile.CompletedSize < targetFile.FileSize)
                {
                    // Blocks here while the transfer is paused.
                    pauseEvent.WaitOne();
                    // Reads at most the remaining bytes, so the file is never sent past FileSize.
                    // The result of Min never exceeds the buffer length, so the cast to int is
                    // safe.
                    int n = targetFile.InnerFileStream.Read(buffer, 0, (int)Math.Min(buffer.Length, targetFile.FileSize - targetFile.CompletedSize));
                    if (n <= 0)
                    {
                        throw new IOException("The file ended before its size.");
                    }
                    // Send loops until all n bytes are written, which keeps CompletedSize equal to
                    // the bytes actually sent.
                    socket.Send(buffer, 0, n);
                    targetFile.CompletedSize += n;
                    transportedBytes = targetFile.CompletedSize;
                    FireBlockTransported(new BlockTranEventArgs(targetFile.CompletedSize, targetFile.FileSize, elapsedTime.ElapsedMilliseconds));
                }
                if (stoped)
                {
                    // A stop ends the transfer silently: neither the completed nor the failed
                    // event fires.
                    return;
                }
                if (ReadExactly(1) == null)
                {
                    throw new IOException("The receiver did not confirm the file.");
                }
                state = TransportState.Transported;
                FireTransportCompleted();
            }
            catch (Exception ex)
            {
                // Errors raised by closing the socket during a stop are not reported as failures.
                if (!stoped)
                {
                    FireTransportFailed(new TranFailedEventArgs(ex));
                }
            }
        }
    }
}
