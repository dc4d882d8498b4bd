/*
 * Shared base for peer-to-peer file transfers. Two static factories choose a sending or receiving
 * implementation from the punching result's mode. The base class keeps a small state machine
 * (Init, Transporting, Paused, Stoped, Failed), a stopwatch, a byte counter and a pause gate.
 * Subclasses call through to Start, Stop, Pause and Resume here, and report progress, failure and
 * completion through the protected Fire methods, which keep handler exceptions away from the
 * transfer.
 */
using System;
using System.Net.Sockets;
using System.Diagnostics;
using System.Threading;
using System.Runtime.CompilerServices;

using NCindy.Session;
using NCindy.Session.AIO;

using WelreTia.P2P.ICE;
using WelreTia.P2P.FileTransportor;
using Zenmevio.Client.Utils;

namespace WelreTia
{
    public abstract class AbstractFileTransportor : IFileTransportor
    {
        /// <summary>
        /// Returns null when the mode is neither P2PV2 nor P2PV3, or when building the sender
        /// throws. The exception is logged, so callers must check for null rather than catch.
        /// </summary>
        public static IFileTransportor CreateSender(PunchingResult result, TransportingFile file)
        {
            try
            {
                switch (result.Mode)
                {
                    case TransportMode.P2PV2:
                        return new WelreTia.P2P.AsyncTransportor.Sender(result, file);
                    case TransportMode.P2PV3:
                        return new WelreTia.P2P.BlockingTransportor.Sender(result, file);
                }
            }
            catch (Exception exp)
            {
                ClientLogger.WriteBizOperation("文件传输异常-CreateSender", exp.ToString(), (byte)ClientPresenceType.FileTranOut);
            }
            return null;
        }

        /// <summary>
        /// Works like CreateSender for the receiving side: the same two modes are accepted, and any
        /// other mode or a constructor exception gives null.
        /// </summary>
        public static IFileTransportor CreateReceiver(PunchingResult result, TransportingFile file)
        {
            try
            {
                switch (result.Mode)
                {
                    case TransportMode.P2PV2:
                        return new WelreTia.P2P.AsyncTransportor.Receiver(result, file);
                    case TransportMode.P2PV3:
                        return new WelreTia.P2P.BlockingTransportor.Receiver(result, file);
                }
                return null;
            }
            catch (Exception exp)
            {
                ClientLogger.WriteBizOperation("文件传输异常-CreateReceiver", exp.ToString(), (byte)ClientPresenceType.FileTranOut);
                return null;
            }
        }

        #region IFileTransportor Members

        /// <summary>
        /// Only the first Start from Init moves to Transporting and starts the clock. Later calls,
        /// or calls after Stop or a failure, do nothing.
        /// </summary>
        public virtual void Start()
        {
            if (state != TransportState.Init)
            {
                return;
            }

            state = TransportState.Transporting;
            elapsedTime.Start();
        }

        /// <summary>
        /// Stopping is allowed only from Transporting or Paused. The stopwatch halts here, so Rate
        /// keeps its final value.
        /// </summary>
        public virtual void Stop()
        {
            if (state != TransportState.Paused && state != TransportState.Transporting)
            {
                return;
            }
            elapsedTime.Stop();
            state = TransportState.Stoped;
        }

        /// <summary>
        /// Average bytes per second since Start. For example, 500000 bytes after 2000 ms gives 1000
        /// * 500000 / 2000 = 250000. It returns 0 before any time has passed, so there is no
        /// division by zero.
        /// </summary>
        public virtual int Rate
        {
            get
            {
                if (elapsedTime.ElapsedMilliseconds > 0)
                {
                    return (int)(1000 * transportedBytes / elapsedTime.ElapsedMilliseconds);
                }
                return 0;
            }
        }

        /// <summary>
        /// Setting pauseEvent releases threads waiting on it. This only acts from Paused.
        /// </summary>
        public virtual void Resume()
        {
            if (state != TransportState.Paused)
            {
                return;
            }
            state = TransportState.Transporting;
            pauseEvent.Set();
        }

        /// <summary>
        /// Resetting pauseEvent makes threads that wait on it block until Resume sets it again.
        /// </summary>
        public virtual void Pause()
        {
            if (state != TransportState.Transporting)
            {
                return;
            }
            state = TransportState.Paused;
            pauseEvent.Reset();
        }
     #endregion
        protected AbstractFileTransportor()
        {

        }
        #region events
        EventHandler<BlockTranEventArgs> blockTransportedHandler;
        /// <summary>
        /// The synchronized accessors lock on the instance, so subscribers can be added or removed
        /// from several threads.
        /// </summary>
        public event EventHandler<BlockTranEventArgs> BlockTransported
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { this.blockTransportedHandler += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { this.blockTransportedHandler -= value; }
        }

        EventHandler<TranFailedEventArgs> transportFailedHandler;
        public event EventHandler<TranFailedEventArgs> TransportFailed
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { this.transportFailedHandler += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { this.transportFailedHandler -= value; }
        }

        EventHandler transportCompletedHandler;
        public event EventHandler TransportCompleted
        {
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            add { this.transportCompletedHandler += value; }
            [MethodImplAttribute(MethodImplOptions.Synchronized)]
            remove { this.transportCompletedHandler -= value; }
        }

        /// <summary>
        /// Handler exceptions are swallowed, so a subscriber that throws cannot break the code that
        /// raises the event.
        /// </summary>
        protected void FireBlockTransported(BlockTranEventArgs e)
        {
            if (this.blockTransportedHandler != null)
            {
                try
                {
                    this.blockTransportedHandler(this, e);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// A failure after Stop is ignored, so a stopped transfer is never reported as failed.
        /// Otherwise the state becomes Failed before handlers run.
        /// </summary>
        protected void FireTransportFailed(TranFailedEventArgs e)
        {
            if (state == TransportState.Stoped)
            {
                return;
            }
           state = TransportState.Failed;
            if (this.transportFailedHandler != null)
            {
                try
                {
                    this.transportFailedHandler(this, e);
                }
                catch
                {
                }
            }
        }

        protected void FireTransportCompleted()
        {
            if (this.transportCompletedHandler != null)
            {
                try
                {
                    this.transportCompletedHandler(this, EventArgs.Empty);
                }
                catch
                {
                }
            }
        }
        #endregion

        #region IFileTransportor Members

        /// <summary>
        /// Starts signaled, so waiters pass through until Pause resets it.
        /// </summary>
        protected readonly ManualResetEvent pauseEvent = new ManualResetEvent(true);
        protected readonly Stopwatch elapsedTime = new Stopwatch();
        
        public virtual TransportingFile TargetFile
        {
            get
            {
                return this.targetFile;
            }
            set
            {
                // The file can be set only once and null is ignored, so an assigned target is
                // never replaced.
                if (this.targetFile != null || value == null)
                {
                    return;
                }
                this.targetFile = value;
            }
        }

        public TransportState State { get { return state; } }
        protected TransportingFile targetFile;
        /// <summary>
        /// Subclasses update this as data moves, and Rate reads it.
        /// </summary>
        protected long transportedBytes = 0;
        protected TransportState state = TransportState.Init;

        #endregion
    }
}
