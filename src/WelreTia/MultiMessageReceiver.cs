/*
 * Counts incoming messages by key and raises events once every expected key, or every critical
 * key, has arrived. MultiMessageReceiver stores each message's data by key and keeps two
 * countdowns. LightMultiMessageReceiver keeps only a single countdown and an optional context
 * object. Both lock the instance for every change, raise their events while still holding that
 * lock, and need Reset before a new round.
 */
using System;
using System.Collections.Generic;

namespace WelreTia
{
    /// <summary>
    /// 多标识消息同步接收器。
    /// 可以将多个异步操作标记为一类，统一进行后续处理，不需要逐个去判断。
    /// </summary>
    public class MultiMessageReceiver
    {
        public MultiMessageReceiver(string[] allKeys)
        {
            _criticalKeys = new List<string>();
            // With this constructor no key is critical, so ReceiveMessage never raises
            // CriticalMessagesReceived.
            _allKeys = new List<string>(allKeys);

            _contexts = new SortedDictionary<string, object>();
            _allCount = _allKeys.Count;
            _criticalCount = _criticalKeys.Count;
        }

        public MultiMessageReceiver(string[] criticalKeys, string[] otherKeys)
        {
            _criticalKeys = new List<string>(criticalKeys);

            // Critical keys count in both totals: with keys {A, B} and A critical, the critical
            // event fires after A and the all event fires after B.
            _allKeys = new List<string>(criticalKeys);
            foreach (string s in otherKeys)
            {
                _allKeys.Add(s);
            }

            _contexts = new SortedDictionary<string, object>();
            _allCount = _allKeys.Count;
            _criticalCount = _criticalKeys.Count;
        }

        public void Reset()
        {
            lock (this)
            {
                _contexts.Clear();
                _allCount = _allKeys.Count;
                _criticalCount = _criticalKeys.Count;
            }
        }

        public object this[string key]
        {
            get
            {
                lock (this)
                {
                    // Reading a key that has not been received this round throws
                    // KeyNotFoundException.
                    return _contexts[key];
                }
            }
        }

        public void ReceiveMessage(string key, object data)
        {
            lock (this)
            {
                // Add throws on a key already received this round, before either counter moves.
                _contexts.Add(key, data);
                
                // Keys outside both lists still decrement the overall count below, so any message
                // counts toward the total.
                if (_criticalKeys.Contains(key))
                {
                    // The <= test means each further critical message after the count reaches zero
                    // raises the event again.
                    if (--_criticalCount <= 0)
                    {
                        // Handlers run on the receiving thread while the lock is held.
                        OnCriticalMessagesReceived(EventArgs.Empty);
                    }
                }
                if (--_allCount <= 0)
                {
                    OnAllMessagesReceived(EventArgs.Empty);
                }
            }
        }

        public event EventHandler AllMessagesReceived;

        protected void OnAllMessagesReceived(EventArgs e)
        {
            if (AllMessagesReceived != null) AllMessagesReceived(this, e);
        }

        public event EventHandler CriticalMessagesReceived;

        protected void OnCriticalMessagesReceived(EventArgs e)
        {
            if (CriticalMessagesReceived != null) CriticalMessagesReceived(this, e);
        }

        IDictionary<string, object> _contexts;

        IList<string> _criticalKeys;

        IList<string> _allKeys;

        int _criticalCount;

        int _allCount;
    }

    /// <summary>
    /// 供少量多消息同时收的地方使用的消息同步接收器。
    /// </summary>
    /// <remarks>
    /// 这个类不同用于 SipMessage，而且规定所有消息都要收到才会触发通知。
    /// </remarks>
    public class LightMultiMessageReceiver
    {
        /// <summary>
        /// messageCount is the number of ReceiveMessage calls needed before AllMessagesReceived fires.
        /// A messageCount of 0 or less fires on the first call.
        /// </summary>
        public LightMultiMessageReceiver(int messageCount)
        {
            // The initial count is kept so that Reset can restore it.
            _messageCount = messageCount;

            Reset();
        }

        public object Context
        {
            get { return _context; }
        }

        public void Reset()
        {
            Reset(null);
        }

        public void Reset(object context)
        {
            lock (this)
            {
                // Reset restores the countdown and replaces the context; the parameterless
                // overload sets the context to null.
                _counter = _messageCount;
                _context = context;
            }
        }

        public void ReceiveMessage()
        {
            lock (this)
            {
                // With a count of 3, the third call fires the event, and each later call fires it
                // again as the counter keeps falling below zero.
                if (--_counter <= 0)
                {
                    OnAllMessagesReceived(EventArgs.Empty);
                }
            }
        }

        public event EventHandler AllMessagesReceived;

        protected void OnAllMessagesReceived(EventArgs e)
        {
            if (AllMessagesReceived != null) AllMessagesReceived(this, e);
        }

        private int _messageCount;
        private int _counter;
        object _context;
    }
}
