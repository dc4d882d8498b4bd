/*
 * Receiving side of the asynchronous UDT transfer. The constructor opens a session with the
 * initiating flag cleared and throws if it does not open. The file receiver is built only in
 * Start, just before the shared start logic subscribes to it.
 */
using NCindy.Session;
using NCindy.Session.AIO;


using WelreTia.P2P.ICE;

using WelreTia.P2P.FileTransportor;

namespace WelreTia.P2P.AsyncTransportor
{
    public class Receiver : TranBase
    {
        public Receiver(PunchingResult result, TransportingFile file)
            : base(result, result.Remote, file)
        {
            this.session = new AsyncUDTSession(result.Local.FirstEndPoint, result.Remote.FirstEndPoint, false);
            if (!this.session.Open().Complete())
            {
                throw new FileTransportException("Open inner session failed.");
            }
        }

        public override void Start()
        {
            this.tranportor = new FileReceiver(session, remotePeer, targetFile);
            base.Start();
        }
    }
}
