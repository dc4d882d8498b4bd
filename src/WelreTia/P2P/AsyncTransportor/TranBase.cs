/*
 * Adapts an inner asynchronous file transporter to the AbstractFileTransportor interface. Start
 * wires the inner progress, completion and failure events to the base Fire methods, then starts
 * the inner transfer and the base state machine. Subclasses must set session and tranportor before
 * Start runs. Progress and Rate come from the target file's CompletedSize rather than from bytes
 * counted here.
 */
using System;
using System.Diagnostics;

using NCindy.Session;
using NCindy.Session.AIO;


using WelreTia.P2P.ICE;
using WelreTia.P2P.FileTransportor;

namespace WelreTia.P2P.AsyncTransportor
{
    public class TranBase : AbstractFileTransportor
    {
        private Stopwatch timeUsed;
        protected PunchingResult result;
        protected Peer remotePeer;
        protected AsyncUDTSession session;
        protected FileTransportorBase tranportor;

        public TranBase(PunchingResult result, Peer remotePeer, TransportingFile file)
        {
            this.result = result;
            this.remotePeer = remotePeer;
            this.targetFile = file;
        }

        public override void Start()
        {
            // This clock is separate from the base elapsedTime, so Rate and the progress events
            // count from this call.
            this.timeUsed = Stopwatch.StartNew();
            this.tranportor.BlockTransported += new EventHandler<IntEventArgs>(OnBlockTransported);
            this.tranportor.TransportCompleted += new EventHandler(OnTransportCompleted);
            this.tranportor.TransportFailed += new EventHandler(OnTransportFailed);
            this.tranportor.AsyncStart();
            base.Start();
        }

        private void OnTransportCompleted(object sender, EventArgs e)
        {
            this.FireTransportCompleted();
        }

        private void OnTransportFailed(object sender, EventArgs e)
        {
            // The inner event carries no cause, so the failure is reported with a null argument.
            this.FireTransportFailed(new TranFailedEventArgs(null));
        }

        private void OnBlockTransported(object sender, IntEventArgs e)
        {
            // Copying CompletedSize into transportedBytes keeps the base counter in step with the
            // file.
            this.transportedBytes = this.targetFile.CompletedSize;
            this.FireBlockTransported(new BlockTranEventArgs(this.targetFile.CompletedSize, this.targetFile.FileSize, this.timeUsed.ElapsedMilliseconds));
        }
        public override void Stop()
        {
            // The inner transfer is cancelled before the base state moves to Stoped.
            tranportor.AsyncCancel();
            base.Stop();
        }

        public override int Rate
        {
            get
            {
                if (this.timeUsed.ElapsedMilliseconds == 0)
                {
                    return 0;
                }
                return (int)(1000 * this.targetFile.CompletedSize / this.timeUsed.ElapsedMilliseconds);
            }
        }
    }
}
