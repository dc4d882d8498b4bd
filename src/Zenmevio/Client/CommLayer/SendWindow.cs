using System.Collections.Generic;
using System.Threading;

namespace Zenmevio.Client.CommLayer
{
    /// <summary>
    /// Time window for more control on network
    /// </summary>
    sealed class SendWindow
    {
        private readonly int _period;
        private readonly int _maxMessageCount;

        /// <summary>
        /// 长度为_maxMessageCount
        /// </summary>
        private readonly LinkedList<System.DateTime> _sendTimeList;

        /// <summary>
        /// When a send is refused, this holds the time the oldest send leaves the window. Example:
        /// period 1000, oldest send 400 ms ago, so this is now plus 600 ms.
        /// </summary>
        public System.DateTime NextSendingTime = System.DateTime.Now;

        public SendWindow(int period, int maxMessageCount)
        {
            _period = period;
            _maxMessageCount = maxMessageCount;
            _sendTimeList = new LinkedList<System.DateTime>();
        }

        #region public methods
        /// <summary>
        /// 当发送包的时候，检查是否可以发送
        /// </summary>
        /// <returns>
        /// 不能返回false，调用后必须立即发送
        /// 可以返回true
        /// </returns>
        public bool CanSendNow()
        {
            return CanSendNow(false);
        }

        /// <summary>
        /// 等待发送
        /// 如果发送不合适，将自动等待合适的时间
        /// </summary>
        private bool CanSendNow(bool needWait)
        {
            System.DateTime now = System.DateTime.Now;
            LinkedListNode<System.DateTime> added;
            bool refused = false;
            lock (_sendTimeList)
            {
                // The attempt is recorded here and taken out again if it is refused, so refused
                // attempts do not fill the window.
                added = _sendTimeList.AddLast(now);
            }

            // Count is read outside the lock, so concurrent callers can see a stale count.
            if (_sendTimeList.Count > _maxMessageCount)
            {
                try
                {
                    System.TimeSpan span;
                    lock (_sendTimeList)
                    {
                        span = now - _sendTimeList.First.Value;
                    }
                    if (span.TotalMilliseconds < _period)
                    {
                        NextSendingTime = now.AddMilliseconds(_period - (int)span.TotalMilliseconds);
                        if (needWait)
                        {
                            Thread.Sleep(_period - (int)span.TotalMilliseconds);
                        }
                        // After waiting the caller sends, so that attempt keeps its entry.
                        refused = !needWait;
                        return false;
                    }
                }
                catch
                {
                }
                finally
                {
                    lock (_sendTimeList)
                    {
                        // A refused attempt removes its own entry; otherwise the oldest entry is
                        // removed, which keeps the list at about _maxMessageCount entries.
                        if (refused)
                        {
                            _sendTimeList.Remove(added);
                        }
                        else
                        {
                            _sendTimeList.RemoveFirst();
                        }
                    }
                }
            }

            return true;
        }
        #endregion public methods

        #region 类似internet流控的方案 ;2010-05-07
        /// <summary>
        /// 发包速率控制，该方案目前只在登录时会使用此方法
        /// </summary>
        public void SendRateControl()
        {
            // Blocks until the window would allow a send, but does not re-record the send after
            // sleeping.
            CanSendNow(true);
        }
        #endregion 类似internet流控的方案 ;2010-05-07
    }
}
