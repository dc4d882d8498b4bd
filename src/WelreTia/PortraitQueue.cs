/*
 * Keeps portrait download tasks in a list that is re-sorted after every Enqueue, so that index 0
 * holds the highest priority and Dequeue takes from the front. Enqueue merges tasks whose URIs
 * match by EqualsSmartly: it keeps the existing item and raises its priority. Enqueue, Dequeue,
 * both Remove overloads and the URI indexer lock SyncObj. The list-style members do not lock, so
 * callers such as PortraitHelper take SyncObj around them.
 */
using System;
using System.Collections.Generic;

using Zenmevio.Client.Base;
using Zenmevio.Utils;
using Zenmevio.Common;

namespace WelreTia
{
    internal class PortraitQueue
    {
        public PortraitQueue()
        {
            _list = new List<PortraitQueueItem>();

            _comparer = new PortraitQueueItemCompare();
        }

        /// <summary>
        /// 将头像下载任务添加到队列中
        /// </summary>
        /// <param name="personalInfo">UserInfo或ContactInfo</param>
        /// <param name="priority">优先度</param>
        public void Enqueue(PersonalInfoBase personalInfo, int priority)
        {
            // A null person is ignored rather than queued.
            if (personalInfo == null)
            {
                return;
            }

            PortraitQueueItem item = new PortraitQueueItem(personalInfo, priority);
            this.Enqueue(item);
        }

        /// <summary>
        /// 将头像下载任务添加到队列中
        /// </summary>
        /// <param name="item"></param>
        public void Enqueue(PortraitQueueItem item)
        {
            if (item == null)
            {
                return;
            }

            lock (SyncObj)
            {
                foreach (PortraitQueueItem portraitQueueItem in _list)
                {
                    // For a duplicate, the new item is discarded, including its PersonalInfo, and
                    // only its priority counts. An existing 0 with a new 100 becomes 100 and sorts
                    // to the front, while a new lower priority leaves the item unchanged.
                    if (item.Uri.EqualsSmartly(portraitQueueItem.Uri))
                    {
                        int priority = portraitQueueItem.Priority;
                        if (item.Priority > priority)
                        {
                            portraitQueueItem.Priority = item.Priority;
                        }

                        this.InnerDoSort();

                        return;
                    }
                }

                _list.Add(item);

                // List.Sort is not stable, so items of equal priority may not leave in the order
                // they arrived.
                this.InnerDoSort();
            }
        }

        /// <summary>
        /// 从头像下载任务队列中弹出一个任务项
        /// </summary>
        /// <returns>若头像队列不为空，则返回队列头部的任务项，否则返回null</returns>
        public PortraitQueueItem Dequeue()
        {
            lock (SyncObj)
            {
                if (this.Count > 0)
                {
                    PortraitQueueItem o = this[0];
                    this.RemoveAt(0);
                    return o;
                }

                return null;
            }
        }

        /// <summary>
        /// 根据Uri，移除头像下载任务
        /// </summary>
        /// <param name="uri">用户或联系人的标识</param>
        /// <returns>是否成功移除</returns>
        public bool Remove(IicUri uri)
        {
            lock (SyncObj)
            {
                foreach (PortraitQueueItem item in _list)
                {
                    if (item.Uri.EqualsSmartly(uri))
                    {
                        // Returning straight after Remove stops the enumeration over the list that
                        // just changed; only the first match is removed.
                        return _list.Remove(item);
                    }
                }
                
                return false;
            }
        }

        /// <summary>
        /// 根据PortraitQueueItem，移除头像下载任务
        /// </summary>
        /// <param name="item"></param>
        /// <returns>是否成功移除</returns>
        public bool Remove(PortraitQueueItem item)
        {
            if (item == null)
            {
                return false;
            }

            lock (SyncObj)
            {
                // IndexOf matches by Equals, which PortraitQueueItem does not override, so only
                // the same instance is found.
                int index = _list.IndexOf(item);
                if (index >= 0)
                {
                    _list.RemoveAt(index);
                    return true;
                }

                return false;
            }
        }

        public bool Contains(PortraitQueueItem item)
        {
            // This method and the list-style members below read the list without taking SyncObj.
            return _list.Contains(item);
        }

        #region 成员变量及属性

        public object SyncObj
        {
            get { return _syncObj; }
            set { _syncObj = value; }
        }

        internal IComparer<PortraitQueueItem> SortComparer
        {
            get { return _comparer; }
            set
            {
                this._comparer = value;
                // Changing the comparer re-sorts at once, so Dequeue follows the new order.
                this.InnerDoSort();
            }
        }

        #endregion

        /// <summary>
        /// 排序
        /// </summary>
        private void InnerDoSort()
        {
            // A null comparer falls back to the default comparer for PortraitQueueItem.
            if (_comparer != null)
            {
                _list.Sort(_comparer);
            }
            else
            {
                _list.Sort();
            }
        }

        #region IList<PortraitQueueItem> 成员

        public int IndexOf(PortraitQueueItem item)
        {
            return _list.IndexOf(item);
        }

        public void Insert(int index, PortraitQueueItem item)
        {
            // Insert and the index setter place items without re-sorting, so their position holds
            // only until the next Enqueue.
            _list.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            _list.RemoveAt(index);
        }

        public PortraitQueueItem this[int index]
        {
            get { return _list[index]; }
            set { _list[index] = value; }
        }
        #endregion

        #region ICollection<PortraitQueueItem> 成员

        /// <summary>
        /// 根据Uri，返回PortraitQueueItem对象
        /// </summary>
        public PortraitQueueItem this[IicUri uri]
        {
            get
            {
                lock (SyncObj)
                {
                    foreach (PortraitQueueItem item in _list)
                    {
                        // Returns the first item whose URI matches, or null when none does.
                        if (item.Uri.EqualsSmartly(uri))
                        {
                            return item;
                        }
                    }
                }

                return null;
            }
        }

        public void Clear()
        {
            // Clear takes no lock of its own; StopDownload wraps it in SyncObj.
            _list.Clear();
        }

        public void CopyTo(PortraitQueueItem[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _list.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        #endregion

        #region IEnumerable<PortraitQueueItem> 成员

        public IEnumerator<PortraitQueueItem> GetEnumerator()
        {
            // Enqueuing while this enumerator is in use invalidates it, because a List enumerator
            // rejects changes to its list.
            return _list.GetEnumerator();
        }
        #endregion

        #region 内部变量
        /// <summary>
        /// 用于头像队列中添加、删除、获取操作时的同步锁对象
        /// </summary>
        private object _syncObj = new object();

        private List<PortraitQueueItem> _list;

        private IComparer<PortraitQueueItem> _comparer;
        
        #endregion
    }
}
