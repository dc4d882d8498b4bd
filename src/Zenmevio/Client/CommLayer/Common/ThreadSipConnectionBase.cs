/*
 * Runs one background thread per opened connection that both sends queued SIP messages and reads
 * incoming bytes. Send only puts the message into one of two priority queues and signals an event;
 * the thread wakes on that event or on a receive event registered by the derived class, drains the
 * queues under a rate window, then polls and parses everything readable. AfterStateFieldUpdated
 * starts the thread on Opened and wakes it on Closing so it sees the state and exits, and Close
 * reports each message still queued as failed. Derived classes supply the socket side through
 * ReceiveMessage, RegisterReceivingWaitHandle and Poll.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Net.Sockets;

using Zenmevio.Client.Base;
using System.Runtime.CompilerServices;
using Zenmevio.Client.Base.Comm;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.CommLayer.Common
{
    abstract class ThreadSipConnectionBase : SipConnectionBase
    {
        public ThreadSipConnectionBase(object context)
            : base(context)
        {
        }

        /// <summary>
        /// A new thread is created on each change to Opened; the Closing branch only signals and
        /// relies on the loop's state check to end the thread.
        /// </summary>
        protected override void AfterStateFieldUpdated(ConnectionState oldState, ConnectionState newState)
        {
            if (newState == ConnectionState.Opened)
            {
                Start();
            }
            else if (newState == ConnectionState.Closing)
            {
                Stop();
            }
        }
        void Start()
        {
            // The thread runs the merged send and receive loop.
            _sendingReceivingMessageThread = new Thread(SendingReceivingMessageProcess);
            _sendingReceivingMessageThread.Name = "Zenmevio.Client.Pc.SendingReceivingMessaggeThread";
            _sendingReceivingMessageThread.IsBackground = true;
            _sendingReceivingMessageThread.Start();
        }
        /// <summary>
        /// Setting the send event wakes a thread blocked in WaitAny, so it reads State again and
        /// leaves the loop when the state is neither Opened nor Connecting.
        /// </summary>
        void Stop()
        {
            SendingMessageListEvent.Set();
        }

        /// <summary>
        /// Index 0 holds responses and ACK requests, index 1 everything else; the array itself is
        /// the lock object for both queues.
        /// </summary>
        private Queue<SipMessageBase>[] SendingMessageList = new Queue<SipMessageBase>[]{
            new Queue<SipMessageBase>(),
            new Queue<SipMessageBase>()
        };
        /// <summary>
        /// Auto-reset: one Set releases one wait and then clears, so several Send calls before the
        /// thread wakes end in a single wake-up that drains every queued message.
        /// </summary>
        AutoResetEvent SendingMessageListEvent = new AutoResetEvent(false);

        private Thread SendingMessageThread;
        private Thread ReceivingMessageThread;

        void AppendMessageItem(SipMessageBase msg)
        {
            lock (SendingMessageList)
            {
                if (msg is SipResponse || msg is SipAckRequest)
                {
                    SendingMessageList[0].Enqueue(msg);
                }
                else
                {
                    SendingMessageList[1].Enqueue(msg);
                }
            }
        }
        void ClearMessageItems()
        {
            lock (SendingMessageList)
            {
                foreach (var item in SendingMessageList)
                {
                    item.Clear();
                }
            }
        }
        /// <summary>
        /// Empties queue 0 before touching queue 1. Example: a request queued first and a response
        /// queued after it come out response first. Returns null when both queues are empty.
        /// </summary>
        protected SipMessageBase ReadMessageItem()
        {
            lock (SendingMessageList)
            {
                foreach (var item in SendingMessageList)
                {
                    if (item.Count > 0)
                    {
                        return item.Dequeue();
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Each drained message is reported through RaiseSendFailed with the default send-failure
        /// text.
        /// </summary>
        void RaiseAllMessageSendFaild()
        {
            SipMessageBase msg;
            while ((msg = ReadMessageItem()) != null)
            {
                var reason = StringTable.ClientCommLayerString.DefaultSendFaildText;
                SipMessageHelper.RaiseSendMessageFailed(msg, new ApplicationException(reason), reason, RaiseSendFailed);

            }
        }
        /// <summary>
        /// Sealed so derived classes cannot skip the queue; the message is written later by the
        /// worker thread.
        /// </summary>
        public sealed override void Send(SipMessageBase msg)
        {
            AppendMessageItem(msg);
            SendingMessageListEvent.Set();
        }


        /// <summary>
        /// Order matters: base.Close runs first, then queued messages are reported as failed, then
        /// the queues are cleared of anything added in between.
        /// </summary>
        public override void Close()
        {
            base.Close();
            RaiseAllMessageSendFaild();
            ClearMessageItems();
        }

        /// <summary>
        /// After base disposal, Stop wakes the worker so it checks State again.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Stop();
        }

        /// <summary>
        /// Synchronized applies to the event's add and remove accessors, so subscribing locks on
        /// the instance.
        /// </summary>
        [method: MethodImpl(MethodImplOptions.Synchronized)]
        public sealed override event EventHandler<SendFailedEventArgs> SendFailed;
        /// <summary>
        /// Milliseconds the loop waits for work when no rate-limited send is being timed; a timeout
        /// then calls OnSendingMessageListEventTimeout.
        /// </summary>
        protected const int SendingMessageListEventTimeOut = 30000;

        /// <summary>
        /// Hook for idle work, called on the worker thread; the base version does nothing.
        /// </summary>
        protected virtual void OnSendingMessageListEventTimeout()
        {
        }

        void SendingMessageProcess()
        {
            try
            {
                SendWindow window = new SendWindow(SendCtrlPeriod, 100);

                while (true)
                {
                    bool signaled = SendingMessageListEvent.WaitOne(SendingMessageListEventTimeOut, true);
                    if (State != ConnectionState.Opened && State != ConnectionState.Connecting)
                    {
                        break;
                    }
                    if (!signaled)
                    {
                        OnSendingMessageListEventTimeout();
                        continue;
                    }
                    SipMessageBase msg;
                    while ((msg = ReadMessageItem()) != null)
                    {
                        window.SendRateControl();
                        SendMessage(msg);
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            finally
            {
                SendingMessageThreadDownEvent.Set();
            }
        }

        ManualResetEvent SendingMessageThreadDownEvent = new ManualResetEvent(true);

        private void SendMessage(SipMessageBase msg)
        {
            base.SendMessage(msg);
        }
        private void SendMessage(SipMessageBase[] msgs)
        {
            base.SendMessage(msgs);
        }

        void ReceivingMessageProcess()
        {
            byte[] readBuffer = new byte[4096];
            int readCount;
            while (State == ConnectionState.Opened)
            {
                try
                {
                    readCount = ReceiveMessage(readBuffer);
                    if(readCount == 0){
                        ClientLogger.WriteConnection("接收数据", LogLevel.Error, "收到 0 字节数据！",0);
                        break;
                    }
                    ParseMessage(readBuffer, 0, readCount);
                }
                catch (ThreadAbortException)
                {
                }
                catch (Exception ex)
                {
                    LogError(ex);
                    break;
                }
            }
            if (State == ConnectionState.Opened)
            {
                ThreadPool.QueueUserWorkItem((e) => { this.Close(); });
            }
        }



        protected abstract int ReceiveMessage(byte[] buffer);

        protected sealed override void OnMessageParsingFailed()
        {
            base.OnMessageParsingFailed();
        }

        /// <summary>
        /// CRLF bytes that derived classes can write as a keep-alive between SIP messages.
        /// </summary>
        protected static readonly byte[] physicalHeartbeat = Encoding.UTF8.GetBytes("\r\n");

        #region Merge SendingReceivingMessageProcess

        Thread _sendingReceivingMessageThread;

        private void SendingReceivingMessageProcess()
        {
            // Starts nonzero so the do-while condition holds until a receive really returns 0
            // bytes.
            int recvCount = Int32.MaxValue;
            byte[] buffer = new byte[4096];
            SendWindow window = new SendWindow(SendCtrlPeriod, 100);
            // True while the rate window is closed and sending waits for window.NextSendingTime.
            bool Sending = false;
            // A message read from the queue but not yet written because the socket would block; it
            // is retried before any new message is read.
            SipMessageBase pendingSend = null;

            AutoResetEvent socketAsyncEvent = new AutoResetEvent(false);
            try
            {
                // The derived class sets this event when the socket becomes readable; it is index
                // 1 in waitHandles.
                RegisterReceivingWaitHandle(socketAsyncEvent); //Creat Socket Event (For Recv)
                WaitHandle[] waitHandles = new WaitHandle[] { SendingMessageListEvent, socketAsyncEvent };
                bool scheduling = false;
                do
                {
                    int waitTimeout = SendingMessageListEventTimeOut;
                    if (Sending)
                    {
                        // Waits only until the window opens again. Example: NextSendingTime 250 ms
                        // ahead gives a 250 ms wait; if that time has already passed the result is
                        // 0 or less and 1000 ms is used instead.
                        waitTimeout = (int)(window.NextSendingTime - DateTime.Now).TotalMilliseconds;
                        if (waitTimeout <= 0)
                        {
                            waitTimeout = 1000;
                        }

                    }
                    // Returns 0 for the send event, 1 for the receive event, or WaitTimeout.
                    var waitResult = WaitHandle.WaitAny(waitHandles, waitTimeout,true);
                    if (State != ConnectionState.Opened && State != ConnectionState.Connecting) //Connection Closed.
                    {
                        break;
                    }
                    // The idle callback fires only when no deferred send is being timed.
                    if (!Sending && waitResult == WaitHandle.WaitTimeout)
                    {
                        OnSendingMessageListEventTimeout();
                    }
                    // A signal on the send event schedules sending by itself; a held message or an
                    // elapsed rate window below also forces it.
                    scheduling = waitResult == 0;


                    if (pendingSend != null)
                    {
                        scheduling = true;
                    }
                    else if (Sending)
                    {
                        if (DateTime.Now > window.NextSendingTime)
                        {
                            Sending = false; //Start sending
                            scheduling = true;
                        }
                        else
                        {
                            scheduling = false; //Do not start sending now.
                        }
                    }
                    // Sends until the window closes, the socket would block or the queues are
                    // empty; pendingSend keeps an unsent message across these exits.
                    if (scheduling) //Start sending
                    {
                        while (true)
                        {
                            //Send Message
                            if (!window.CanSendNow())
                            {
                                Sending = true;
                                break;
                            }

                            if (pendingSend == null)
                            {
                                pendingSend = ReadMessageItem(); //Current Message is Null, try read one.
                            }
                            else
                            {
                                // A held message is retried only when a zero-timeout write poll
                                // says the socket can take data.
                                var fd_write = Poll(0, SelectMode.SelectWrite);  //Poll Socket is Write Available 
                                if (!fd_write)
                                {
                                    break; //Send is Blocked. Buffer is full.
                                }
                                else
                                {
                                    ClientLogger.WriteConnection("Resume after fd_write selected" + IsCS, LogLevel.Debug, "");
                                }
                            }
                            
                            if (pendingSend == null)
                            {   //We Have no Message to Send, Go Recv.
                                break;
                            }
                            try
                            {
                                SendMessage(pendingSend);
                                // Cleared only after a successful write, so an exception leaves
                                // the message to be retried.
                                pendingSend = null;

                            }
                            catch (SocketException ex)
                            {                                
                                // WouldBlock keeps pendingSend for the next pass; any other socket
                                // error ends the thread through the outer catch.
                                if (ex.SocketErrorCode == SocketError.WouldBlock)
                                {
                                    break;   //Send would blocked, Go Recv.
                                }
                                else
                                {
                                    throw;
                                }
                            }
                        }
                    }


                    //Recv Message
                    while (Poll(0, SelectMode.SelectRead))
                    {
                        // Runs only after a read poll succeeded, so it does not block; a 0-byte
                        // result means the peer closed.
                        recvCount = ReceiveMessage(buffer);
                        if (recvCount == 0)
                        {
                            break;
                        }
                        ParseMessage(buffer, 0, recvCount);
                    }


                    // A peer close logs an error and ends the thread; the finally block then
                    // closes the connection.
                    if (recvCount == 0)
                    {
                        ClientLogger.WriteConnection("接收数据" + IsCS, LogLevel.Error, "收到 0 字节数据！", 0);
                        break;
                    }
                } while (recvCount != 0);
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception ex)
            {
                LogError(ex);
            }
            finally
            {
                // Close runs on a pool thread rather than this worker, and only while the state is
                // still Opened, so a close already under way is not started again.
                if (State == ConnectionState.Opened)
                {
                    ThreadPool.QueueUserWorkItem((x) => { this.Close(); });
                }
            }
        }
        /// <summary>
        /// The worker calls this once before its loop to tie the socket's readability to
        /// waitHandle; the base version throws.
        /// </summary>
        protected virtual void RegisterReceivingWaitHandle(AutoResetEvent waitHandle)
        {
            throw new NotImplementedException("This Method MUST be Implemented in Derived Classes.");
        }
        /// <summary>
        /// The worker uses this with a zero timeout for both write and read checks; the base
        /// version throws.
        /// </summary>
        protected virtual bool Poll(int microSeconds, SelectMode mode)
        {
            throw new NotImplementedException("This Method MUST be Implemented in Derived Classes.");
        }

        /// <summary>
        /// Sets waitHandle from a background thread while the socket has data or has been closed
        /// by the peer, until the socket is disposed. The socket stays in blocking mode.
        /// </summary>
        protected static void WatchReadable(Socket socket, AutoResetEvent waitHandle)
        {
            Thread watcher = new Thread(delegate()
            {
                try
                {
                    while (true)
                    {
                        // Polls in 200 ms slices (200000 µs); after signaling it sleeps 20 ms so
                        // unread data does not set the event in a tight loop.
                        if (socket.Poll(200000, SelectMode.SelectRead))
                        {
                            waitHandle.Set();
                            Thread.Sleep(20);
                        }
                    }
                }
                catch (ObjectDisposedException)
                {
                }
                catch (SocketException)
                {
                }
            });
            watcher.IsBackground = true;
            watcher.Start();
        }
        #endregion
    }
}
