/*
 * Keeps an ordered list of contact groups. When it is created for a ContactList, each addition and
 * deletion is reported to that list as a ContactGroupChanged event. Add appends and re-sorts,
 * Remove by id or by item deletes and reports, and Clear reports every group as deleted before
 * emptying the list. Sorting is optional, and switching it on installs a name comparer if none is
 * set.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Zenmevio.Common;

namespace WelreTia
{
	/// <summary>
	/// ContactGroupCollection 的摘要说明。
	/// </summary>
	public class ContactGroupCollection : ICollection<ContactGroupBase>
	{
		/// <summary>
		/// 对象自身锁
		/// </summary>
        private object _syncObj = new object();
		public object SyncRoot
		{
			get
			{
				return _syncObj;
			}
		}

        List<ContactGroupBase> _col;

        private ContactList _contactList;

		#region 构造函数
        /// <summary>
        /// A collection built without a ContactList raises no group events.
        /// </summary>
        internal ContactGroupCollection()
            : this(null)
        {
        }

        internal ContactGroupCollection(ContactList contactList)
		{
            _col = new List<ContactGroupBase>();
            _contactList = contactList;
		}
		#endregion

        /// <summary>
        /// Re-applies the current sort; does nothing unless Sorted is true and a comparer is set.
        /// </summary>
        internal void ForceSort()
        {
            InnerDoSort();
        }

        bool _sorted = false;
        public bool Sorted
        {
            get
            {
                return _sorted;
            }
            set
            {
                if (_sorted == value)
                    return;
                _sorted = value;
                // Turning sorting on without a comparer installs the name comparer, so groups sort
                // by Name. Turning it off keeps the comparer for later.
                if (_sorted && _comparer == null)
                    _comparer = new ContactGroupComparer();
                InnerDoSort();
            }
        }

        IComparer<ContactGroupBase> _comparer = null;
        public IComparer<ContactGroupBase> SortComparer
        {
            get
            {
                return _comparer;
            }
            set
            {
                // A new comparer takes effect at once when sorting is on. With null, InnerDoSort
                // skips sorting entirely.
                _comparer = value;
                InnerDoSort();
            }
        }

        #region 线程安全

        public void Add(ContactGroupBase item)
        {
            lock (SyncRoot)
            {
                _col.Add(item);
                // The list is re-sorted before the Added event, so handlers see the new group in
                // its sorted position.
                InnerDoSort();
                if (_contactList != null)
                    _contactList.InnerOnContactGroupChanged(new ContactGroupChangedEventArgs(item, ContactGroupEventType.Added));
            }
        }

        public void Clear()
        {
            lock (SyncRoot)
            {
                // An empty collection returns early without raising any events.
                if (_col.Count == 0)
                    return;

                if (_contactList != null)
                {
                    // Deleted events fire while the groups are still in the list; the list is
                    // cleared only afterwards.
                    foreach (ContactGroupBase g in _col)
                        _contactList.InnerOnContactGroupChanged(new ContactGroupChangedEventArgs(g, ContactGroupEventType.Deleted));
                }
                _col.Clear();
            }
        }
        #endregion

		#region ICollection<> 成员

		/// <summary>
		/// 需要封锁线程么
		/// </summary>
		/// <param name="item"></param>
        public bool Contains(ContactGroupBase item)
		{
			return _col.Contains(item);
		}

        void ICollection<ContactGroupBase>.CopyTo(ContactGroupBase[] array, int arrayIndex)
		{
			throw new NotSupportedException();
		}

		public int Count
		{
			get { return _col.Count; }
		}

        bool ICollection<ContactGroupBase>.IsReadOnly
		{
            get { return ((ICollection<ContactGroupBase>)_col).IsReadOnly; }
		}

		/// <summary>
		/// 从集合中按Id删除分组,重载方法，查找后可删除
		/// </summary>
		/// <param name="groupId"></param>
		public bool Remove(int groupId)
		{
			lock (SyncRoot)
			{
				// Looks the group up by id through FindContactGroup's linear scan; an unknown id
				// returns false.
				ContactGroupBase cg = this[groupId];
				if (cg != null)
				{
					return Remove(cg);
                }
                else
                    return false;
			}
		}

		/// <summary>
		/// 从集合中删除分组
		/// 不能判断is system，由user管理
		/// </summary>
		/// <param name="item"></param>
		public bool Remove(ContactGroupBase item)
		{
			lock (SyncRoot)
			{
                if (Contains(item))
                {
                    if (_contactList != null)
                    {
                        // With a ContactList, the Deleted event is raised only if the list removal
                        // succeeds. Without one, the removal result is returned as it is.
                        if (_col.Remove(item))
                        {
                            ContactGroupDeletedEventArgs ee = new ContactGroupDeletedEventArgs();
                            ee.ContactGroups.Add(item);
                            _contactList.InnerOnContactGroupChanged(new ContactGroupChangedEventArgs(item, ContactGroupEventType.Deleted));
                            return true;
                        }
                    }
                    else
                    {
                        return _col.Remove(item);
                    }
                }
                return false;
			}
        }
		#endregion

		#region IEnumerator<>实现

        public IEnumerator<ContactGroupBase> GetEnumerator()
		{
			return _col.GetEnumerator();
		}
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
		#endregion

		/// <param name="groupId"></param>
		public ContactGroupBase FindContactGroup(int? groupId)
		{
			if (groupId == null)
				return null;
            // Returns the first group whose Id equals groupId, so with duplicate ids later groups
            // are never found.
            foreach (ContactGroupBase cg in _col)
				if (cg.Id == groupId)
					return cg;
			return null;
		}
		
		public ContactGroupBase this[int? groupId]
		{
			get
			{
				if (groupId == null)
					return null;
				return FindContactGroup(groupId);
			}
		}

		/// <summary>
		/// 返回指定索引处的元素
		/// </summary>
		/// <param name="index"></param>
		public ContactGroupBase GetByIndex(int index)
		{
			// An index outside 0..Count-1 throws from the list.
			return _col[index];
        }

        #region

        private void InnerDoSort()
        {
            if (_sorted && _comparer != null)
                lock (this)
                {
                    _col.Sort(_comparer);
                }
        }

        class ContactGroupComparer : IComparer<ContactGroupBase>
        {
            #region IComparer<ContactGroupBase> 成员

            /// <summary>
            /// Null sorts before any group, and two nulls are equal: Compare(null, g) is -1 and
            /// Compare(g, null) is 1. Non-null groups compare by Name using culture-sensitive
            /// string.Compare.
            /// </summary>
            public int Compare(ContactGroupBase x, ContactGroupBase y)
            {
                if (x == null)
                    if (y != null)
                        return -1;
                    else
                        return 0;
                if (y == null)
                    return 1;

                return string.Compare(x.Name,y.Name);
            }

            #endregion
        }
        #endregion
    }
}
