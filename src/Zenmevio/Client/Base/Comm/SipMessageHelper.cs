/*
 * Raises SIP message events on threads other than the caller's. Most Raise methods wrap a
 * message's internal raise method in a RaiseMethodWrapper and queue it. A single background thread
 * runs the queue in first-in, first-out order, so those handlers run one at a time in the order
 * they were queued. After queuing, the caller blocks on the shared SyncEvent for up to 1000 ms;
 * the wrapper sets that event when its handler finishes. Send failures take a different path: they
 * go straight to the .NET ThreadPool without that wait or ordering. Handler exceptions are written
 * to Trace and swallowed.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Zenmevio.Client.Base.Comm
{
    /// <summary>
    /// Signature of the internal raise methods: it takes only the event args, because each raise
    /// method passes its own instance as the sender.
    /// </summary>
    public delegate void RaiseEventDelegate<TEventArgs>(TEventArgs e)
        where TEventArgs : EventArgs;

    public static class SipMessageHelper
    {
        /// <summary>
        /// Auto-reset event that RaiseMethodWrapper.WaitProc sets after every handler and
        /// RaiseEventInThreadPool waits on. It is not tied to one queued item, so a Set releases
        /// whichever caller is waiting. If nobody is waiting, the event stays signalled until the
        /// next WaitOne.
        /// </summary>
        static AutoResetEvent _evtSync;
        /// <summary>
        /// Wakes the executing thread. One Set after several enqueues is enough, because the thread
        /// drains the whole queue before it waits again.
        /// </summary>
        static AutoResetEvent _executingEvent;
        static Thread _executingThread;
        /// <summary>
        /// Pending callbacks. The queue also serves as its own lock, held only around Enqueue and
        /// Dequeue.
        /// </summary>
        static Queue<WaitCallbackQueueItem> _queue;
        /// <summary>
        /// Item whose callback is running right now; null between items.
        /// </summary>
        static WaitCallbackQueueItem _executingItem;

        internal static AutoResetEvent SyncEvent { get { return _evtSync; } }

        /// <summary>
        /// Runs once, at type initialization, so the executing thread starts before any Raise call
        /// can queue work. IsBackground keeps that thread from holding the process open at exit.
        /// </summary>
        static SipMessageHelper()
        {
            _evtSync = new AutoResetEvent(false);
            _executingEvent = new AutoResetEvent(false);
            _queue = new Queue<WaitCallbackQueueItem>();
            _executingThread = new Thread(ExecutingThreadProc);
            _executingThread.Name = "Raise Event Thread in SipMessageHelper";
            _executingThread.IsBackground = true;
            _executingThread.Start();
        }

        private class WaitCallbackQueueItem
        {
            public WaitCallback Callback;
            public EventArgs Argument;
        }

        static void ExecutingThreadProc()
        {
            WaitCallbackQueueItem item = null;
            while (true)
            {
                _executingEvent.WaitOne();

                // Drains until the queue is empty, so items queued while a callback runs are
                // handled in the same pass. A Set that arrives after the empty check leaves the
                // event signalled, so the outer WaitOne returns at once and that item is not
                // stranded.
                while (true)
                {
                    lock (_queue)
                    {
                        if (_queue.Count < 1)
                        {
                            break;
                        }
                        item = _queue.Dequeue();
                    }
                    // The callback runs outside the lock, so producers can keep enqueuing while a
                    // slow handler runs.
                    _executingItem = item;
                    try
                    {
                        item.Callback(item.Argument);
                    }
                    catch (Exception ex)
                    {
                        // The exception is logged and the loop goes on, so one throwing callback
                        // cannot stop the thread or the items queued behind it.
                        System.Diagnostics.Trace.WriteLine(ex.ToString());
                    }
                    _executingItem = null;
                }
            }
        }
        /// <summary>
        /// Queues onto the single executing thread described above, not the .NET ThreadPool. The
        /// raiser's WaitProc receives e as its state object.
        /// </summary>
        public static void RaiseEventInThreadPool<TEventArgs>(RaiseMethodWrapper<TEventArgs> raiser, TEventArgs e)
            where TEventArgs : EventArgs
        {
            WaitCallbackQueueItem item = new WaitCallbackQueueItem();
            item.Callback = raiser.WaitProc;
            item.Argument = e;

            lock(_queue)
            {
                _queue.Enqueue(item);
            }
            // After the wake-up signal, the caller waits up to one second for a handler to finish.
            // A handler that runs longer lets the caller continue while it is still running.
            _executingEvent.Set();

            // Without leaving a synchronization context (there is none here): on Mono, exiting one
            // from the finalizer thread (a connection closed by its finalizer) throws and ends the process.
            SyncEvent.WaitOne(1000);
        }

        /// <summary>
        /// Null is rejected before anything is queued; the Sent handlers receive EventArgs.Empty.
        /// </summary>
        public static void RaiseSent(SipMessageBase msg)
        {
            if (null == msg)
            {
                throw new ArgumentNullException("msg");
            }

            RaiseEventInThreadPool<EventArgs>(new RaiseMethodWrapper<EventArgs>(msg.RaiseSent), EventArgs.Empty);
        }

        /// <summary>
        /// Queued on the ThreadPool directly. The caller neither waits on SyncEvent nor keeps order
        /// with events on the executing thread.
        /// </summary>
        public static void RaiseSendMessageFailed(SipMessageBase msg, Exception exFailed, string explanation, RaiseEventDelegate<SendFailedEventArgs> connRaiseMethod)
        {
            if (null == msg)
            {
                throw new ArgumentNullException("msg");
            }
            SendMessageFailedWrapper wrapper = new SendMessageFailedWrapper(msg, exFailed, explanation, connRaiseMethod);

            ThreadPool.QueueUserWorkItem(wrapper.WaitProc);
        }

        /// <summary>
        /// Queues two items that share one args object: ResponseReceived first, then
        /// FinalResponseReceived. The FIFO queue keeps that order, and each enqueue waits up to
        /// 1000 ms.
        /// </summary>
        public static void RaiseFinalResponseReceived(SipRequest req, SipResponse respReceived)
        {
            if (null == req)
            {
                throw new ArgumentNullException("req");
            }
            if (null == respReceived)
            {
                throw new ArgumentNullException("respReceived");
            }

            SipResponseReceivedEventArgs e = new SipResponseReceivedEventArgs(respReceived);
            RaiseEventInThreadPool<SipResponseReceivedEventArgs>(new RaiseMethodWrapper<SipResponseReceivedEventArgs>(req.RaiseResponseReceived), e);
            RaiseEventInThreadPool<SipResponseReceivedEventArgs>(new RaiseMethodWrapper<SipResponseReceivedEventArgs>(req.RaiseFinalResponseReceived), e);
        }

        /// <summary>
        /// Raises only ResponseReceived, for a response that is not final.
        /// </summary>
        public static void RaiseResponseReceived(SipRequest req, SipResponse respReceived)
        {
            if (null == req)
            {
                throw new ArgumentNullException("req");
            }
            if (null == respReceived)
            {
                throw new ArgumentNullException("respReceived");
            }

            RaiseEventInThreadPool<SipResponseReceivedEventArgs>(new RaiseMethodWrapper<SipResponseReceivedEventArgs>(req.RaiseResponseReceived),
                new SipResponseReceivedEventArgs(respReceived));
        }

        /// <summary>
        /// Raises WaitResponseTimeout on the request with EventArgs.Empty.
        /// </summary>
        public static void RaiseWaitResponseTimeout(SipRequest req)
        {
            if (null == req)
            {
                throw new ArgumentNullException("req");
            }
            RaiseEventInThreadPool<EventArgs>(new RaiseMethodWrapper<EventArgs>(req.RaiseWaitResponseTimeout),
                EventArgs.Empty);
        }

        /// <summary>
        /// Both arguments are required. The ACK is wrapped in SipAckReceivedEventArgs and raised on
        /// the INVITE response.
        /// </summary>
        public static void RaiseAckReceived(SipInviteResponse resp, SipAckRequest ack)
        {
            if (null == resp)
            {
                throw new ArgumentNullException("resp");
            }
            if (null == ack)
            {
                throw new ArgumentNullException("ack");
            }

            RaiseEventInThreadPool<SipAckReceivedEventArgs>(new RaiseMethodWrapper<SipAckReceivedEventArgs>(resp.RaiseAckReceived),
                new SipAckReceivedEventArgs(ack));
        }

        /// <summary>
        /// Raises WaitAckTimeout on the INVITE response with EventArgs.Empty.
        /// </summary>
        public static void RaiseWaitAckTimeout(SipInviteResponse resp)
        {
            if (null == resp)
            {
                throw new ArgumentNullException("resp");
            }
            RaiseEventInThreadPool<EventArgs>(new RaiseMethodWrapper<EventArgs>(resp.RaiseWaitAckTimeout),
                EventArgs.Empty);
        }

    }

    /// <summary>
    /// Adapts a typed raise method to the WaitCallback shape, which takes an object state, so it
    /// can sit in SipMessageHelper's queue.
    /// </summary>
    public class RaiseMethodWrapper<TEventArgs> 
        where TEventArgs : EventArgs
    {
        RaiseEventDelegate<TEventArgs> _target;
        public RaiseMethodWrapper(RaiseEventDelegate<TEventArgs> target)
        {
            if (null == target)
            {
                throw new ArgumentNullException("target");
            }
            _target = target;
        }

        /// <summary>
        /// The handler runs only when state is a TEventArgs. For example, RaiseSent passes
        /// EventArgs.Empty with TEventArgs = EventArgs, which passes the check. Whether or not the
        /// handler runs, the finally block still sets SyncEvent so the waiting caller is released.
        /// </summary>
        public void WaitProc(object state)
        {
            try
            {
                RaiseEventDelegate<TEventArgs> handler = _target;
                if (null != handler && state is TEventArgs)
                {
                    try
                    {
                        // A thread's Name can be set only once, so the check keeps an already
                        // named thread, such as the helper's executing thread, from throwing.
                        if (Thread.CurrentThread.Name == null)
                        {
                            Thread.CurrentThread.Name = "Zenmevio.Client.Pc BizOp";
                        }
                        handler((TEventArgs)state);
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.ToString());
                    }
                }
            }
            finally
            {
                // Sets SyncEvent even when the handler throws or is skipped, so
                // RaiseEventInThreadPool never has to wait out its full timeout because of this
                // wrapper.
                SipMessageHelper.SyncEvent.Set();
            }
        }
    }

    /// <summary>
    /// Chooses who hears a send failure. If the message has SendMessageFailed subscribers, only
    /// they are called, with FailedEventArgs. Otherwise the connection's raise method gets
    /// SendFailedEventArgs carrying the message. With neither, nothing is raised.
    /// </summary>
    class SendMessageFailedWrapper
    {
        public SipMessageBase Msg;
        public Exception ExFailed;
        public string Explanation;
        public RaiseEventDelegate<SendFailedEventArgs> ConnectionRaiseMethod;
        public SendMessageFailedWrapper(SipMessageBase msg, Exception exFailed, string explanation, RaiseEventDelegate<SendFailedEventArgs> connRaiseMethod)
        {
            this.Msg = msg;
            this.ExFailed = exFailed;
            this.Explanation = explanation;
            ConnectionRaiseMethod = connRaiseMethod;
        }

        public void WaitProc(object state)
        {
            // The subscriber list is read when the pool thread runs, not when the work was queued.
            // A handler added in between still counts.
            EventHandler<FailedEventArgs> handler = Msg.InnerSendMessageFailed;
            try
            {
                if (null == handler)
                {
                    if (null != ConnectionRaiseMethod)
                    {
                        SendFailedEventArgs e = new SendFailedEventArgs(Msg, ExFailed, Explanation);
                        ConnectionRaiseMethod(e);
                    }
                }
                else
                {
                    handler(Msg, new FailedEventArgs(ExFailed, Explanation));
                }
            }
            catch (Exception ex)
            {
                // Exceptions from either path are logged and swallowed, so they never escape onto
                // the ThreadPool thread.
                System.Diagnostics.Trace.WriteLine(ex.ToString());
            }
        }
    }
}
