/*
 * Wraps a List<MusicItem> as an IList that raises events on changes, so a view can stay in step
 * with the playlist. Each mutating method changes the inner list first, then raises a specific
 * event (Inserted, RemovedAt, Added, Removed, InsertedRange or Cleared) along with the general
 * ItemChanged. BeginEdit and EndEdit bracket batch work: while editing, Add raises nothing, and
 * EndEdit raises one ItemChanged for the whole batch. Dispose drops the inner list, so later calls
 * that touch it fail.
 */
using System;
using System.Collections.Generic;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    public class MusicItemCollection : IList<MusicItem>, IDisposable
    {
        /// <summary>
        /// Backing store that every IList member delegates to, so indexes, ordering and range
        /// checks follow List&lt;T&gt; rules.
        /// </summary>
        private List<MusicItem> _MusicItems = new List<MusicItem>();

        /// <summary>
        /// 当行开始编辑时，编辑器将不会触发其事件
        /// </summary>
        private bool _EventTriger = true;

        #region Events

        public event EventHandler Inserted;

        public event EventHandler RemovedAt;

        public event EventHandler Added;

        public event EventHandler Removed;

        public event EventHandler InsertedRange;

        /// <summary>
        /// Raised with null EventArgs, so handlers must not read the argument.
        /// </summary>
        public event EventHandler ItemChanged;

        /// <summary>
        /// Also raised with null EventArgs, and only after ItemChanged has already fired for the
        /// same Clear.
        /// </summary>
        public event EventHandler Cleared;

        #endregion

        #region 操作方法

        public int IndexOf(MusicItem item)
        {
            return _MusicItems.IndexOf(item);
        }

        /// <summary>
        /// 在序号为 index 的位置插入指定的 item
        /// </summary>
        /// <param name="index">位置</param>
        /// <param name="item">插入项</param>
        public void Insert(int index, MusicItem item)
        {
            // Insert ignores edit mode, so both events fire even between BeginEdit and EndEdit. An
            // index outside 0..Count makes List.Insert throw before any event is raised.
            _MusicItems.Insert(index, item);
            OnInserted(index, item);
            OnItemChanged();
        }

        /// <summary>
        /// 移除序号在 index 的项
        /// </summary>
        /// <param name="index">序号</param>
        public void RemoveAt(int index)
        {
            // Events fire only after a successful removal, since an out-of-range index throws
            // first. Handlers get only the index because the removed item is not kept.
            _MusicItems.RemoveAt(index);
            OnRemvedAt(index);
            OnItemChanged();
        }

        /// <summary>
        /// 返回 指定序号 MusicItem 的引用
        /// </summary>
        public MusicItem this[int index]
        {
            get { return _MusicItems[index]; }
            set
            {
                // Replacing an entry raises only ItemChanged, never Inserted or RemovedAt, and it
                // does so even in edit mode.
                _MusicItems[index] = value;
                OnItemChanged();
            }
        }

        #endregion

        #region 添加方法

        /// <summary>
        /// 添加一代表媒体的 MusicItem 文件到 _MusicItems 集合中
        /// </summary>
        public void Add(MusicItem item)
        {
            _MusicItems.Add(item);

            // Only Add consults the edit flag. For example, three Add calls after BeginEdit raise
            // no events, and the following EndEdit raises exactly one ItemChanged.
            if (_EventTriger)
            {
                OnAdded(item);
                OnItemChanged();
            }
        }

        /// <summary>
        /// 清空集合内容
        /// </summary>
        public void Clear()
        {
            _MusicItems.Clear();
            // ItemChanged is raised before Cleared, so both sets of handlers see an empty list,
            // and Cleared handlers run last.
            OnItemChanged();
            OnCleared();
        }

        /// <summary>
        /// 将指定 MusicItem 添加到集合中指定的索引以上
        /// </summary>
        public void InsertRange(int index, List<MusicItem> items)
        {
            // The offset advances only for non-null items, so nulls are skipped without leaving
            // gaps: inserting [a, null, b] at index 2 puts a at 2 and b at 3.
            int i = 0;

            foreach (MusicItem mi in items)
            {
                if (mi != null)
                {
                    _MusicItems.Insert(index + i++, mi);
                }
            }

            // A null list throws in the loop above. An empty list inserts nothing, so
            // OnInsertedRange raises no InsertedRange, though ItemChanged still fires.
            OnInsertedRange(items);
            OnItemChanged();
        }


        #endregion

        #region BeginEidt/EndEdit 模式编辑集合模式
        
        /// <summary>
        /// Suppresses Added and ItemChanged from Add, and ItemChanged from Remove, until EndEdit.
        /// The flag is a single bool, so the first EndEdit ends any nested BeginEdit calls.
        /// </summary>
        public void BeginEdit()
        {
            _EventTriger = false;
        }

        public void EndEdit()
        {
            _EventTriger = true;
            // One ItemChanged covers everything added or removed while editing, and it is raised
            // even if nothing changed.
            OnItemChanged();
        }

        #endregion

        #region 触发 Event 的方法

        /// <summary>
        /// 插入操作 触发的 Event
        /// </summary>
        private void OnInserted(int index, MusicItem item)
        {
            // A null item raises no Inserted event, although it has already been stored and
            // ItemChanged still follows in Insert.
            if (item == null)
            {
                return;
            }
            if (Inserted != null)
            {
                Inserted(this, new MusicItemEventArgs(index, item));
            }
        }

        /// <summary>
        /// 移除指定索引的操作触发的 Event
        /// </summary>
        private void OnRemvedAt(int index)
        {
            if (RemovedAt != null)
            {
                // Uses the index-only arguments, so Item is null for RemovedAt handlers.
                RemovedAt(this, new MusicItemEventArgs(index));
            }
        }

        /// <summary>
        /// 添加操作触发的 Event
        /// </summary>
        private void OnAdded(MusicItem item)
        {
            if (item == null)
            {
                return;
            }

            if (Added != null)
            {
                // Uses the item-only constructor, so Index reads -1 in Added handlers.
                Added(this, new MusicItemEventArgs(item));
            }
        }

        /// <summary>
        /// 移除操作触发的 Event
        /// </summary>
        private void OnRemoved(MusicItem item)
        {
            if (item == null)
            {
                return;
            }

            if (Removed != null)
            {
                Removed(this, new MusicItemEventArgs(item));
            }
        }

        /// <summary>
        /// 插入范围触发的 Event
        /// </summary>
        private void OnInsertedRange(List<MusicItem> items)
        {
            if (items == null || items.Count == 0)
            {
                return;
            }
            if (InsertedRange != null)
            {
                InsertedRange(this, new MusicItemEventArgs(items));
            }
        }

        /// <summary>
        /// 当改变集合项的值时触发的 Event
        /// </summary>
        private void OnItemChanged()
        {
            if (ItemChanged != null)
            {
                ItemChanged(this, null);
            }
        }

        /// <summary>
        /// 清空集合时触发的 Event
        /// </summary>
        private void OnCleared()
        {
            if (Cleared != null)
            {
                Cleared(this, null);
            }
        }

        #endregion

        #region IList<MusicItem> 成员

        /// <summary>
        /// 包含的 MusicItem 的个数
        /// </summary>
        public int Count
        {
            get { return _MusicItems.Count; }
        }

        /// <summary>
        /// 是否只读 MusicItem 实例
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// 移除指定的 MusicItem
        /// </summary>
        /// <param name="item">指定实例</param>
        /// <returns>是否移除成功的标志</returns>
        public bool Remove(MusicItem item)
        {
            // 判断被移除的指定项是否在 _MusicItems 集合中存在
            bool removeSign = _MusicItems.Remove(item);

            OnRemoved(item);

            // ItemChanged needs both a real removal and edit mode off; during an edit, EndEdit
            // reports the change instead.
            if (removeSign && _EventTriger)
            {
                OnItemChanged();
            }

            return removeSign;
        }


        #endregion

        #region IEnumerable<MusicItem> 成员

        public IEnumerator<MusicItem> GetEnumerator()
        {
            // Enumerates the inner list directly, so changing the collection inside a foreach
            // throws InvalidOperationException.
            return _MusicItems.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _MusicItems.GetEnumerator();
        }

        #endregion

        #region 其它关联方法
        /// <summary>
        /// 判断是否包含 item 此 MusicItem 对象
        /// </summary>
        public bool Contains(MusicItem item)
        {
            return _MusicItems.Contains(item);
        }

        /// <summary>
        /// 将 _MusicItems 的值copy至数组 array 的指定索引的空间下
        /// </summary>
        public void CopyTo(MusicItem[] array, int arrayIndex)
        {
            _MusicItems.CopyTo(array, arrayIndex);
        }

        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
            // Clearing here raises no events, and nulling the field makes later members that touch
            // the list throw NullReferenceException.
            _MusicItems.Clear();
            _MusicItems = null;
        }

        #endregion
    }
}
