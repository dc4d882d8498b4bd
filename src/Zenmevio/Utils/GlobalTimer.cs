using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;

namespace Zenmevio.Utils
{
    /// <summary>
    /// One timer for the whole program. It ticks every 100 ms; a registered handler runs every
    /// "interval" ticks until it is unregistered. Handlers are told apart by delegate equality,
    /// so registering one again only changes its interval, and a new delegate for the same
    /// target and method unregisters it. A handler registered with an owner runs on the owner's
    /// thread and is dropped once the owner is disposed; one registered on a thread with a
    /// synchronization context (the UI thread) runs there; any other runs on the timer thread.
    /// A handler still running when it is due again is skipped for that tick.
    /// </summary>
    public static class GlobalTimer
    {
        /// <summary>
        /// The length of one tick in milliseconds.
        /// </summary>
        public const int TickMilliseconds = 100;

        private class Entry
        {
            public EventHandler Handler;
            public ISynchronizeInvoke Owner;
            public object Sender;
            public SynchronizationContext Context;
            public int Interval;
            public int Remaining;
            public TimerHandlerPriority Priority;
            public long Order;
            public int Running;
        }

        private static readonly object _sync = new object();
        private static readonly List<Entry> _entries = new List<Entry>();
        private static Timer _timer;
        private static long _order;

        public static void Register(EventHandler handler)
        {
            Register(handler, null, 1, TimerHandlerPriority.Normal);
        }

        public static void Register(EventHandler handler, int interval)
        {
            Register(handler, null, interval, TimerHandlerPriority.Normal);
        }

        public static void Register(EventHandler handler, int interval, TimerHandlerPriority priority)
        {
            Register(handler, null, interval, priority);
        }

        public static void Register(EventHandler handler, object owner, int interval)
        {
            Register(handler, owner, interval, TimerHandlerPriority.Normal);
        }

        /// <summary>
        /// Runs handler every interval ticks (at least 1) from now on.
        /// </summary>
        public static void Register(EventHandler handler, object owner, int interval, TimerHandlerPriority priority)
        {
            if (handler == null)
            {
                throw new ArgumentNullException("handler");
            }
            if (interval < 1)
            {
                interval = 1;
            }
            lock (_sync)
            {
                Entry entry = Find(handler);
                if (entry == null)
                {
                    entry = new Entry();
                    entry.Handler = handler;
                    entry.Order = _order++;
                    _entries.Add(entry);
                }
                entry.Owner = owner as ISynchronizeInvoke;
                entry.Sender = owner;
                entry.Context = entry.Owner == null ? SynchronizationContext.Current : null;
                entry.Interval = interval;
                entry.Remaining = interval;
                entry.Priority = priority;
                if (owner is IComponent)
                {
                    ((IComponent)owner).Disposed -= Owner_Disposed;
                    ((IComponent)owner).Disposed += Owner_Disposed;
                }
                if (_timer == null)
                {
                    _timer = new Timer(OnTick, null, TickMilliseconds, TickMilliseconds);
                }
            }
        }

        public static void Unregister(EventHandler handler)
        {
            lock (_sync)
            {
                Entry entry = Find(handler);
                if (entry != null)
                {
                    _entries.Remove(entry);
                }
                StopWhenIdle();
            }
        }

        public static bool IsHandlerRegistered(EventHandler handler)
        {
            lock (_sync)
            {
                return Find(handler) != null;
            }
        }

        private static Entry Find(EventHandler handler)
        {
            foreach (Entry entry in _entries)
            {
                if (entry.Handler.Equals(handler))
                {
                    return entry;
                }
            }
            return null;
        }

        private static void StopWhenIdle()
        {
            if (_entries.Count == 0 && _timer != null)
            {
                _timer.Dispose();
                _timer = null;
            }
        }

        private static void Owner_Disposed(object sender, EventArgs e)
        {
            lock (_sync)
            {
                _entries.RemoveAll(delegate(Entry entry) { return entry.Sender == sender; });
                StopWhenIdle();
            }
        }

        private static void OnTick(object state)
        {
            List<Entry> due = new List<Entry>();
            lock (_sync)
            {
                foreach (Entry entry in _entries)
                {
                    if (--entry.Remaining <= 0)
                    {
                        entry.Remaining = entry.Interval;
                        due.Add(entry);
                    }
                }
            }
            due.Sort(delegate(Entry a, Entry b)
            {
                int byPriority = b.Priority.CompareTo(a.Priority);
                return byPriority != 0 ? byPriority : a.Order.CompareTo(b.Order);
            });
            foreach (Entry entry in due)
            {
                if (Interlocked.CompareExchange(ref entry.Running, 1, 0) != 0)
                {
                    continue;
                }
                try
                {
                    System.Windows.Forms.Control control = entry.Owner as System.Windows.Forms.Control;
                    if (control != null && (control.IsDisposed || !control.IsHandleCreated))
                    {
                        // No window to run on (yet or any more): the tick is lost.
                        entry.Running = 0;
                    }
                    else if (entry.Owner != null)
                    {
                        if (entry.Owner.InvokeRequired)
                        {
                            entry.Owner.BeginInvoke(new WaitCallback(Run), new object[] { entry });
                        }
                        else
                        {
                            Run(entry);
                        }
                    }
                    else if (entry.Context != null)
                    {
                        entry.Context.Post(Run, entry);
                    }
                    else
                    {
                        Run(entry);
                    }
                }
                catch (Exception)
                {
                    // The owner has no window (yet or any more): the tick is lost.
                    entry.Running = 0;
                }
            }
        }

        private static void Run(object state)
        {
            Entry entry = (Entry)state;
            try
            {
                // Unregistered after it was found due: it does not run.
                if (IsRegistered(entry))
                {
                    entry.Handler(entry.Sender, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteException("GlobalTimer", ex);
            }
            finally
            {
                entry.Running = 0;
            }
        }

        private static bool IsRegistered(Entry entry)
        {
            lock (_sync)
            {
                return _entries.Contains(entry);
            }
        }
    }
}
