/*
 * Keeps a user's block list as an in-memory list of contacts, each an immutable set of user id,
 * URI and local name. BlackList wraps a List<BlackListContact> behind ICollection. Add and both
 * Remove overloads lock SyncRoot and raise Changed through
 * FuncDispatcher.InvokeEventHandlerInUiThread after a change. Two entries count as the same when
 * their URIs are equal under EqualsSmartly or their UserId strings are equal. The IicUri overloads
 * compare URIs only.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Client.Utils;
using Zenmevio.Common;

namespace WelreTia
{
    /// <summary>
    /// 黑名单联系人
    /// </summary>
    public class BlackListContact
    {
        /// <summary>
        /// Set once by the constructor and exposed without setters, so a contact's identity cannot
        /// change while it sits in a BlackList.
        /// </summary>
        private string _userid;
        private IicUri _uri;
        private string _localname;

        public BlackListContact(string userid, IicUri uri, string name)
        {
            _userid = userid;
            _uri = uri;
            _localname = name;
        }

        /// <summary>
        /// 联系人UserId
        /// </summary>
        public string UserId
        {
            get { return _userid; }
        }

        /// <summary>
        /// 联系人URI
        /// </summary>
        public IicUri Uri
        {
            get { return _uri; }
        }

        /// <summary>
        /// 本地名称
        /// </summary>
        public string LocalName
        {
            get { return _localname; }
        }
    }

    /// <summary>
    /// 黑名单
    /// </summary>
    public class BlackList : ICollection<BlackListContact>
    {
        /// <summary>
        /// Backing store is a List, so insertion order is kept, duplicates are allowed and
        /// IsReadOnly reports false.
        /// </summary>
        private ICollection<BlackListContact> _col;
        private User _owner;
        /// <summary>
        /// Private lock object handed out by SyncRoot, so code outside the class can lock the same
        /// object that Add and Remove take.
        /// </summary>
        private object _syncObj = new object();

        public BlackList(User owner)
        {
            _col = new List<BlackListContact>();
            _owner = owner;
        }

        /// <summary>
        /// 变更事件
        /// </summary>
        public event EventHandler Changed;

        /// <summary>
        /// 获取用于同步的对象
        /// </summary>
        public object SyncRoot
        {
            get { return _syncObj; }
        }

        /// <summary>
        /// 获取拥有者（当前登录用户）
        /// </summary>
        public User Owner
        {
            get { return _owner; }
        }

        #region ICollection 成员

        /// <summary>
        /// 添加项
        /// </summary>
        public void Add(BlackListContact item)
        {
            // Add does not check Contains first, so adding a contact already present stores a
            // second entry. Changed is raised while the lock is still held.
            lock (SyncRoot)
            {
                _col.Add(item);
                FuncDispatcher.InvokeEventHandlerInUiThread(this, Changed, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 清除
        /// </summary>
        public void Clear()
        {
            _col.Clear();
        }

        /// <summary>
        /// 是否包含
        /// </summary>
        public bool Contains(BlackListContact item)
        {
            // Matches by URI or by UserId. A contact with a different URI but the same UserId
            // still counts as contained.
            foreach (BlackListContact contact in _col)
            {
                if (contact.Uri.EqualsSmartly(item.Uri) || contact.UserId == item.UserId)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Looks up by URI alone, so the argument carries no UserId.
        /// </summary>
        public bool Contains(IicUri item)
        {
            foreach (BlackListContact contact in _col)
            {
                if (contact.Uri.EqualsSmartly(item))
                    return true;
            }
            return false;
        }

        public void CopyTo(BlackListContact[] array, int arrayIndex)
        {
            _col.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// 元素个数
        /// </summary>
        public int Count
        {
            get { return _col.Count; }
        }

        /// <summary>
        /// 是否只读
        /// </summary>
        public bool IsReadOnly
        {
            get { return _col.IsReadOnly; }
        }

        /// <summary>
        /// 删除项
        /// </summary>
        public bool Remove(BlackListContact item)
        {
            lock (SyncRoot)
            {
                // Removes only the first stored entry that matched, not the argument object
                // itself. Returning right after the removal keeps the foreach enumerator from
                // advancing over the changed list.
                foreach (BlackListContact contact in _col)
                {
                    if (contact.Uri.EqualsSmartly(item.Uri) || contact.UserId == item.UserId)
                    {
                        if (_col.Remove(contact))
                        {
                            FuncDispatcher.InvokeEventHandlerInUiThread(this, Changed, EventArgs.Empty);
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// URI-only counterpart of Remove(BlackListContact). Changed is raised as soon as a
        /// matching entry is removed.
        /// </summary>
        public bool Remove(IicUri item)
        {
            lock (SyncRoot)
            {
                foreach (BlackListContact contact in _col)
                {
                    if (contact.Uri.EqualsSmartly(item))
                    {
                        _col.Remove(contact);
                        FuncDispatcher.InvokeEventHandlerInUiThread(this, Changed, EventArgs.Empty);
                        return true;
                    }
                }
                
                return false;
            }
        }

        #endregion

        #region IEnumerable<BlackListContact> 成员

        /// <summary>
        /// Returns the List's own enumerator without locking. A List enumerator throws on MoveNext
        /// once the list has changed, so loops that may run alongside Add or Remove need to hold
        /// SyncRoot.
        /// </summary>
        public IEnumerator<BlackListContact> GetEnumerator()
        {
            return _col.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
