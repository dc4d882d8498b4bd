/*
 * Keeps a list of PriorityThreadQueueItem objects in sorted order so that Dequeue can hand out the
 * front item. Enqueue either adds a new item or, when an equal item is already queued, keeps that
 * item and raises its priority. In both cases it then re-sorts the whole list with SortComparer,
 * or with the items' default ordering if the comparer is null. Enqueue, Dequeue, Remove and Clear
 * serialize on one private lock object. The IList members pass straight to the inner list without
 * taking that lock and without re-sorting.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace WelreTia.Blog
{
    /// <summary>
    /// 优先级队列
    /// </summary>
    internal class PriorityThreadQueue : IList<PriorityThreadQueueItem>
    {
        private object _syncObj = new object();
        /// <summary>
        /// 等待表
        /// </summary>
        private List<PriorityThreadQueueItem> _list;
        public PriorityThreadQueue()
        {
            _list = new List<PriorityThreadQueueItem>();
            _comparer = new PriorityThreadQueueItemCompare();
        }

        /// <summary>
        /// 入队
        /// </summary>
        public void Enqueue(object context, int priority)
        {
            // A null context is ignored rather than queued, so no item is created for it.
            if (context == null)
                return;
            Enqueue(new PriorityThreadQueueItem(context, priority));
        }

        /// <summary>
        /// 入队
        /// </summary>
        public void Enqueue(PriorityThreadQueueItem queueItem)
        {
            if (queueItem == null)
                return;
            lock (_syncObj)
            {
                // Matching uses the item's Equals, so a different object that Equals reports as
                // equal counts as the same queued entry.
                foreach (PriorityThreadQueueItem item in _list)
                {
                    if (item.Equals(queueItem))
                    {
                        // Priority only goes up. If the queued priority is 2, enqueuing an equal
                        // item with 5 sets it to 5, while enqueuing it with 1 leaves it at 2. The
                        // new object itself is not stored.
                        if (queueItem.Priority > item.Priority)
                            item.Priority = queueItem.Priority;
                        //优先级发生变化进行重新排序
                        Sort();
                        return;
                    }
                }
                _list.Add(queueItem);
                Sort();
            }
        }

        /// <summary>
        /// 出对
        /// </summary>
        public PriorityThreadQueueItem Dequeue()
        {
            lock (_syncObj)
            {
                // An empty queue yields null instead of throwing.
                if (Count <= 0)
                    return null;
                
                // Index 0 is the first item after the last sort; which priority lands there
                // depends on the comparer.
                PriorityThreadQueueItem res = this[0];

                RemoveAt(0);

                return res;
            }
        }

        /// <summary>
        /// 删除队列中指定元素
        /// </summary>
        public bool Remove(PriorityThreadQueueItem item)
        {
            if (item == null)
                return false;
            lock (_syncObj)
            {
                // IndexOf matches by Equals, so an equal but different object also removes the
                // queued entry. Removing one element leaves the rest in sorted order, so no
                // re-sort is needed.
                int index = _list.IndexOf(item);
                if (index >= 0)
                {
                    _list.RemoveAt(index);
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// 是否包含指定元素
        /// </summary>
        public bool Contains(PriorityThreadQueueItem item)
        {
            return _list.Contains(item);
        }

        PriorityThreadQueueItemCompare _comparer;
        /// <summary>
        /// 元素比较器
        /// </summary>
        internal PriorityThreadQueueItemCompare SortComparer
        {
            get { return _comparer; }
            set
            {
                // Setting a comparer re-sorts at once, so the next Dequeue follows the new
                // ordering.
                _comparer = value;
                Sort();
            }
        }

        /// <summary>
        /// 对队列按优先级进行排序
        /// </summary>
        private void Sort()
        {
            if (_comparer != null)
                _list.Sort(_comparer);
            else
                _list.Sort();
        }

        #region IList<PriorityThreadQueueItem> 成员

        public int IndexOf(PriorityThreadQueueItem item)
        {
            return _list.IndexOf(item);
        }

        public void Insert(int index, PriorityThreadQueueItem item)
        {
            _list.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            _list.RemoveAt(index);
        }

        public PriorityThreadQueueItem this[int index]
        {
            get
            {
                return _list[index];
            }
            set
            {
                _list[index] = value;
            }
        }

        #endregion

        #region ICollection<PriorityThreadQueueItem> 成员

        /// <summary>
        /// Unlike Enqueue, this appends without merging equal items or sorting, so the item stays
        /// at the end until the next Enqueue or comparer change re-sorts the list.
        /// </summary>
        public void Add(PriorityThreadQueueItem item)
        {
            _list.Add(item);
        }

        public void Clear()
        {
            lock (_syncObj)
            {

                _list.Clear();
            }
        }

        public void CopyTo(PriorityThreadQueueItem[] array, int arrayIndex)
        {
            _list.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// 等待表长度
        /// </summary>
        public int Count
        {
            get { return _list.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        #endregion

        #region IEnumerable<PriorityThreadQueueItem> 成员

        public IEnumerator<PriorityThreadQueueItem> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        IEnumerator IEnumerable.GetEnumerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion
    }

}
