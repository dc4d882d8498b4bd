/*
 * Keeps the members of one personal group in a list, with lookups by raw URI or internal id and
 * two stored version strings. Lookups, Add, Remove and Clear take the lock exposed as SyncObject,
 * while Contains, Count, CopyTo and enumeration read the list without it. Remove disposes the
 * member it takes out; Clear drops members without disposing them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Zenmevio.Common;

namespace WelreTia
{
    /// <summary>
    /// 个人群组成员集合
    /// </summary>
    public class PersonalGroupMemberCollection : UserItemBase, System.Collections.Generic.ICollection<PersonalGroupMember>
    {
        #region fields
        /// <summary>
        /// Version strings are stored and returned as given; nothing in this class reads them.
        /// </summary>
        private string _mainVersion;
        private string _secondVersion;
        private List<PersonalGroupMember> _col = new List<PersonalGroupMember>();
        private object _syncObj = new object();
        #endregion

        #region constructor
        internal PersonalGroupMemberCollection(User owner)
            : base(owner)
        {
        }
        #endregion

        #region properties

        internal string MainVersion
        {
            get { return _mainVersion; }
            set { _mainVersion = value; }
        }

        internal string SecondVersion
        {
            get { return _secondVersion; }
            set { _secondVersion = value; }
        }

        public object SyncObject
        {
            get { return _syncObj; }
        }

        /// <summary>
        /// 根据 Uri（Raw Uri），可以获取一个存在在群组中的 PersonalGroupMember 实例，如果没找到，返回 null
        /// </summary>
        public PersonalGroupMember this[string uri]
        {
            // Linear scan on raw URI; with duplicates the earliest added wins, and null means no
            // match.
            get
            {
                lock (_syncObj)
                {
                    foreach (PersonalGroupMember item in _col)
                        if (item.Uri.Raw == uri)
                            return item;
                }

                return null;
            }
        }

        /// <summary>
        /// 根据用户ID寻找个人群成员。找不到则返回null
        /// </summary>
        /// <param name="uId"></param>
        /// <returns></returns>
        public PersonalGroupMember FindMemberByUID(string uId)
        {
            // Same scan as the URI indexer but on InternalId, returning null when nothing matches.
            lock (_syncObj)
            {
                foreach (PersonalGroupMember item in _col)
                    if (item.InternalId == uId)
                        return item;
            }

            return null;
        }

        #endregion

        #region method

        internal void LoadGroupsXMLNode(XmlNode node)
        {

        }
        #endregion

        #region ICollection<PersonalGroupMember> 成员

        public bool Contains(PersonalGroupMember item)
        {
            return _col.Contains(item);
        }
        /// <summary>
        /// No duplicate check, so adding a member twice stores it twice.
        /// </summary>
        public void Add(PersonalGroupMember item)
        {
            lock (_syncObj)
            {
                _col.Add(item);
            }
        }

        public bool Remove(PersonalGroupMember item)
        {
            lock (_syncObj)
            {
                // The member is disposed after removal, so it must not be used once Remove returns
                // true; List.Remove drops only the first occurrence.
                if (Contains(item))
                {
                    _col.Remove(item);
                    item.Dispose();
                    return true;
                }
                else
                    return false;
            }
        }

        public void Clear()
        {
            lock (_syncObj)
            {
                _col.Clear();
            }
        }

        void System.Collections.Generic.ICollection<PersonalGroupMember>.CopyTo(PersonalGroupMember[] array, int arrayIndex)
        {
            _col.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _col.Count; }
        }

        bool System.Collections.Generic.ICollection<PersonalGroupMember>.IsReadOnly
        {
            get { return ((ICollection<PersonalGroupMember>)_col).IsReadOnly; }
        }

        #endregion

        #region IEnumerable<PersonalGroupMember> 成员
        public System.Collections.Generic.IEnumerator<PersonalGroupMember> GetEnumerator()
        {
            // The List enumerator runs without the lock; changing the list during iteration makes
            // it throw, so iterate under SyncObject when others may write.
            return (IEnumerator<PersonalGroupMember>)_col.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

    }
}
