/*
 * Models group topics and a collection that keeps them newest first. GroupTopicInfo orders by
 * CreateDate descending, then by Title, and GroupTopicCollection.Add re-sorts the list after each
 * insert using that order. Topics are looked up by ID and type in GetGroupTopic but matched by ID
 * alone in Contains and Remove. GetGroupTopic, Add and Remove lock _syncObj; the other members
 * read or change the list without it.
 */
using System;
using System.Collections.Generic;

namespace WelreTia
{
    public class GroupTopicInfo : IComparable<GroupTopicInfo>
    {
        public enum GroupTopicType
        {
           Normal=1,
           Vote=2,
           Activity=3 
        }
        /// <summary>
        /// Title, URL and MemberUri start as empty strings rather than null, so CompareTo's Title
        /// comparison works on a topic whose title was never set.
        /// </summary>
        private string _title = "";
        public string Title
        {
            get { return _title; }
            internal set { _title = value; }
        }

        private string _url = "";
        public string URL
        {
            get { return _url; }
            internal set { _url = value; }
        }

        private string _memberUri = "";
        public string MemberUri
        {
            get { return _memberUri; }
            internal set { _memberUri = value; }
        }

        /// <summary>
        /// A topic whose CreateDate is never set keeps the time it was constructed.
        /// </summary>
        private DateTime _createDate = DateTime.Now;
        public DateTime CreateDate
        {
            get { return _createDate; }
            internal set { _createDate = value; }
        }

        private GroupTopicType _topicType;
        public GroupTopicType TopicType
        {
            get { return _topicType; }
            internal set { _topicType = value; }
        }

        private String _id;
        public String ID
        {
            get { return _id; }
            internal set { _id = value; }
        }



        #region IComparable<GroupTopicInfo> 成员

        public int CompareTo(GroupTopicInfo other)
        {
            // A later CreateDate sorts first, giving newest-first order; equal dates fall back to
            // culture-sensitive Title order. A null other throws NullReferenceException.
            if (this.CreateDate != other.CreateDate)
            {
                if (this.CreateDate > other.CreateDate)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                return this.Title.CompareTo(other.Title);
            }
        }

        #endregion
    }


    /// <summary>
    /// 群主题集合
    /// </summary>
    public class GroupTopicCollection : ICollection<GroupTopicInfo>
    {
        private object _syncObj = new object();
        private List<GroupTopicInfo> _topics = new List<GroupTopicInfo>();
        /// <summary>
        /// -1 is the starting value, while Clear sets MaxCount to 0.
        /// </summary>
        private int _maxCount = -1; //未知,暂时不考虑
        private String _version;
        public int MaxCount
        {
            get { return _maxCount; }
            set { _maxCount = value; }
        }

        public String Version
        {
            get { return _version; }
            set
            {
                if (_version != value)
                {
                    _version = value;
                }
            }
        }


        public GroupTopicInfo GetGroupTopic(String id, GroupTopicInfo.GroupTopicType type)
        {
            lock (_syncObj)
            {
                foreach (GroupTopicInfo info in _topics)
                {
                    if (info.ID == id && info.TopicType == type)
                    {
                        return info;
                    }
                }
                return null;
            }

        }

        #region ICollection<GroupTopicInfo> 成员

        public void Add(GroupTopicInfo item)
        {
            lock (_syncObj)
            {
                // lock is re-entrant, so GetGroupTopic can take _syncObj again on this thread.
                // Contains(null) is false, so the item is added unless a topic with the same ID
                // and TopicType exists; the same ID with another type is added.
                GroupTopicInfo existing = this.GetGroupTopic(item.ID, item.TopicType);
                if(this.Contains(existing))
                {
                    return;
                }
                _topics.Add(item);
                // Sorting after each add keeps the list in CompareTo order, so enumeration yields
                // the newest topic first.
                _topics.Sort();
            }
        }

        public void Clear()
        {
            // Clear also resets Version to an empty string and MaxCount to 0.
            _topics.Clear();
            _version = string.Empty;
            _maxCount = 0;
        }

        public bool Contains(GroupTopicInfo item)
        {
            if (_topics != null && item != null)
            {
                foreach (GroupTopicInfo info in _topics)
                {
                    // Only ID is compared; TopicType is not considered here.
                    if (info.ID == item.ID)
                    {
                        return true;
                    }
                }

            }
            return false;
        }

        public void CopyTo(GroupTopicInfo[] array, int arrayIndex)
        {
            _topics.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _topics.Count; }
        }

        public bool IsReadOnly
        {
            get { return (_topics as ICollection<GroupTopicInfo>).IsReadOnly; }
        }

        public bool Remove(GroupTopicInfo item)
        {
            lock (_syncObj)
            {
                foreach (GroupTopicInfo info in _topics)
                {
                    if (info.ID == item.ID)
                    {
                        // The return right after Remove means the enumerator never advances over
                        // the changed list; only the first topic with a matching ID is removed.
                        _topics.Remove(info);
                        return true;
                    }

                }
                return false;
            }

        }

        #endregion

        #region IEnumerable<GroupTopicInfo> 成员

        public IEnumerator<GroupTopicInfo> GetEnumerator()
        {
            // The enumerator comes straight from the inner list, so an Add or Remove during
            // enumeration makes the next MoveNext throw InvalidOperationException.
            return (_topics as IEnumerable<GroupTopicInfo>).GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator() as System.Collections.IEnumerator;
        }

        #endregion


    }
}
