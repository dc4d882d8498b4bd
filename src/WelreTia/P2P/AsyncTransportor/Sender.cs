/*
 * Sending side of the asynchronous UDT transfer. It opens the session with the initiating flag set
 * and builds the file sender at once, throwing FileTransportException if the session does not
 * open.
 */
using NCindy.Session;
using NCindy.Session.AIO;

using WelreTia.P2P.ICE;

using WelreTia.P2P.FileTransportor;

namespace WelreTia.P2P.AsyncTransportor
{
    public class Sender : TranBase
    {
        public Sender(PunchingResult result, TransportingFile file) :
            base(result, result.Remote, file)
        {
            this.session = new AsyncUDTSession(result.Local.FirstEndPoint, result.Remote.FirstEndPoint, true);
            if (this.session.Open().Complete())
            {
                this.tranportor = new FileSender(this.session, this.remotePeer, this.targetFile);
            }
            else
            {
                throw new FileTransportException("Open inner session failed.");
            }
        }

        /// <summary>
        /// Pause and Resume do nothing here, so these calls never change the sender's state.
        /// </summary>
        public override void Pause()
        {
        }

        public override void Resume()
        {
        }
    }
}
