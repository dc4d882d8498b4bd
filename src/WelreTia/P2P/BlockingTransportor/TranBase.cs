/*
 * Base for transfers that run on their own thread over a blocking logic socket. Init creates the
 * socket from the punching result and resets the state, and Start runs InternalTransport on a
 * background thread. Stop raises the stoped flag that ReadExactly checks, waits briefly for the
 * thread, then closes the file and the socket. Init must run before Start so the socket exists.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;

using WelreTia.P2P.ICE;
using WelreTia.P2P.FileTransportor;

namespace WelreTia.P2P.BlockingTransportor
{
    public abstract class TranBase : AbstractFileTransportor
    {
        protected const int SelectTimeout = 100000;
        /// <summary>
        /// Each empty poll adds SelectTimeout to the wait, so a read gives up after 600000000 /
        /// 100000 = 6000 empty polls in a row.
        /// </summary>
        protected const int FailTimeMicroSec = 600000000;

        protected ILogicSocket socket;
        protected Thread tranThread;
        protected readonly int BufferSize = 1024;
        protected bool stoped;
        protected PunchingResult result;

        protected abstract void InternalTransport();

        public TranBase(TransportingFile file, PunchingResult pr)
        {
            this.result = pr;
            this.targetFile = file;
            if (result is TcpConnectingResult)
            {
                // TCP connections use 16384-byte buffers and other results keep 1024. The readonly
                // field can still be assigned because this is the constructor.
                BufferSize = 16384;
            }
        }

        public virtual long TranFileSize
        {
            get { return targetFile.FileSize; }
        }

        public override void Stop()
        {
            stoped = true;

            try
            {
                if (tranThread != null)
                {
                    // Waits at most one second. If the thread is still running, Stop goes on and
                    // closes the file and socket anyway.
                    tranThread.Join(1000);
                }
                if (targetFile != null)
                {
                    targetFile.Close();
                }
            }
            catch
            {
            }

            finally
            {
                if (socket != null)
                {
                    try
                    {
                        socket.Close();
                    }
                    catch
                    {
                    }
                }
            }

            base.Stop();
        }

        public virtual void Init(IPEndPoint ep)
        {
            // Resetting to Init lets the base Start move to Transporting again with the new
            // socket.
            state = TransportState.Init;
            socket = result.CreateSocket(ep);
            if (result is TcpConnectingResult)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteGeneral("P2P", "使用Tcp方式进行文件传输");
            }
            else
            {
                Zenmevio.Client.Utils.ClientLogger.WriteGeneral("P2P", "使用Udp方式进行文件传输");
            }
        }

        /// <summary>
        /// Reads count bytes; null when stopped, when the other side closed, or after
        /// FailTimeMicroSec with nothing to read.
        /// </summary>
        protected byte[] ReadExactly(int count)
        {
            byte[] data = new byte[count];
            int read = 0;
            long waited = 0;
            while (read < count && !stoped)
            {
                if (!socket.Poll(SelectTimeout))
                {
                    waited += SelectTimeout;
                    if (waited >= FailTimeMicroSec)
                    {
                        return null;
                    }
                    continue;
                }
                int n = socket.Receive(data, read, count - read);
                if (n <= 0)
                {
                    return null;
                }
                read += n;
                // The wait resets after each successful receive, so the limit applies to silence
                // between chunks rather than to the whole read. For example, with count 4,
                // receives of 3 bytes and then 1 byte return the full array.
                waited = 0;
            }
            return read == count ? data : null;
        }

        public override void Start()
        {
            tranThread = new Thread(InternalTransport);
            tranThread.IsBackground = true;
            tranThread.Start();
            base.Start();
        }
    }
}
