/*
 * ScheduleSms holds one scheduled SMS: message, receivers, send time, id and version state. It
 * reads and writes itself as a "schedule-sms" XML element. Each instance is tied to its owning
 * ScheduleSmsList: setting ReceiverUris registers contacts in the list's shared
 * AllReceiverContacts, and DisplayReceviersName reads names back from there. LoadXml fills every
 * field, sets NewVersion equal to Version and raises InfoChanged. WriteLocalXml writes the same
 * shape back, with the send time in UTC. ScheduleSmsCollection is a list of these that skips
 * duplicates, locks on Add and Remove, and re-sorts after every change while Sorted is on.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Zenmevio.Common;
using Zenmevio.Utils;

using System.Runtime.CompilerServices;

using System.Xml;



namespace WelreTia
{
    /// <summary>
    /// 节省短信
    /// </summary>
    public class ScheduleSms
    {
        private string _id;
        private string _version;
        private string _message = String.Empty;
        private IicUri[] _receiverUris = new IicUri[0];
        private DateTime _sendTime = DateTime.MinValue;
        /// <summary>
        /// ScheduleSmsList.LoadXml sets NewVersion from the list XML and copies it into Version
        /// only for local data. LoadXml here sets the two equal, so they differ between a list
        /// refresh and the loading of this entry's details.
        /// </summary>
        private string _newVersion;
        /// <summary>
        /// Cleared by ScheduleSmsList.LoadXml for each entry it lists.
        /// </summary>
        private bool _beenGetInfo;
        private EventHandler _infoChanged;
        private bool _isDirectSms;
        /// <summary>
        /// The ReceiverUris setter and DisplayReceviersName both dereference the owning list, so
        /// they need an instance built with a list rather than the parameterless constructor.
        /// </summary>
        private ScheduleSmsList _list;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ScheduleSms()
        {
        }

        /// <summary>
        /// Builds an entry known only by id and version, as ScheduleSmsList.LoadXml does; receivers
        /// stay null until details are loaded.
        /// </summary>
        public ScheduleSms(ScheduleSmsList list, string version, string id) :
            this(list, version, DateTime.MinValue, id, null, string.Empty)
        {
        }

        /// <summary>
        /// Builds an entry that has no id or version yet, with both left empty.
        /// </summary>
        public ScheduleSms(ScheduleSmsList list, DateTime sendTime, IicUri[] receiverUris, string message) :
            this(list, string.Empty, sendTime, string.Empty, receiverUris, message)
        {
        }

        /// <summary>
        /// Assigns fields directly instead of going through the ReceiverUris setter, so receivers
        /// passed here are not added to the list's AllReceiverContacts.
        /// </summary>
        public ScheduleSms(ScheduleSmsList list, string version, DateTime sendTime, string id, IicUri[] receiverUris, string message)
        {
            _list = list;
            _version = version;
            _sendTime = sendTime;
            _id = id;
            _receiverUris = receiverUris;
            _message = message;
        }

        /// <summary>
        /// 免费短信还是直接短信
        /// </summary>
        public bool IsDirectSms
        {
            get { return _isDirectSms; }
            set { _isDirectSms = value; }
        }

        /// <summary>
        /// 短信内容
        /// </summary>
        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        /// <summary>
        /// 接收人
        /// </summary>
        public IicUri[] ReceiverUris
        {
            get { return _receiverUris; }
            set
            {
                _receiverUris = value;

                foreach (IicUri iicUri in _receiverUris)
                {
                    // Finds or creates a contact for each URI in the owner's contact list. It is
                    // added to the shared receiver collection only when no entry exists for that
                    // URI, so a receiver shared by several SMSes is stored once.
                    Contact receiverContact = _list.Owner.ContactList.FindOrCreateContact(iicUri.ToString(), null);
                    if (_list.AllReceiverContacts[iicUri] == null)
                    {
                        _list.AllReceiverContacts.Add(receiverContact);
                    }
                }
            }
        }

        /// <summary>
        /// 发送时间
        /// </summary>
        public DateTime SendTime
        {
            get { return _sendTime; }
            set { _sendTime = value; }
        }

        /// <summary>
        /// 节省短信唯一表示符
        /// </summary>
        public string Id
        {
            get { return _id; }
            internal set { _id = value; }
        }

        /// <summary>
        /// 节省短信Version
        /// </summary>
        public string Version
        {
            get { return _version; }
            internal set { _version = value; }
        }

        public string NewVersion
        {
            get { return this._newVersion; }
            internal set { this._newVersion = value; }
        }

        internal bool BeenGetInfo
        {
            get { return _beenGetInfo; }
            set { _beenGetInfo = value; }
        }

        protected ScheduleSmsList ScheduleSmsList
        {
            get { return _list; }
        }

        /// <summary>
        /// 节省短信Info变更事件
        /// </summary>
        public event EventHandler InfoChanged
        {
            // Synchronized on instance accessors locks the instance, so concurrent subscribe and
            // unsubscribe calls do not lose handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _infoChanged += value; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _infoChanged -= value; }
        }

        #region 用来作为界面显示的属性
        /// <summary>
        /// 节省短信收件人details
        /// </summary>
        public string DisplayReceviersName
        {
            // Joins the display names of receivers found in the shared contact collection,
            // skipping URIs with no contact. Example: names "A" and "B" build "A; B; ", and the
            // trailing two characters are cut to give "A; B".
            get
            {
                if (this.ReceiverUris == null)
                {
                    return string.Empty;
                }

                string receiverNames = string.Empty;

                foreach (IicUri iicUri in this.ReceiverUris)
                {
                    Contact contact = this.ScheduleSmsList.AllReceiverContacts[iicUri];
                    if (contact != null)
                    {
                        receiverNames += contact.DisplayName + "; ";
                    }
                }

                if (receiverNames.Length > 0)
                {
                    receiverNames = receiverNames.Substring(0, receiverNames.Length - 2);
                }

                return receiverNames;
            }
        }

        /// <summary>
        /// 节省短信预定发送时间转化为单行字符串形式
        /// </summary>
        public string DisplaySendTime
        {
            get
            {
                // Minute precision, in whatever time the field holds; LoadXml stores local time.
                return this._sendTime.ToString("yyyy-MM-dd HH:mm");
            }
        }


        /// <summary>
        /// 返回节省短信的内容
        /// </summary>
        public string DisplayMessage
        {
            get
            {
                return this._message;
            }
        }

        /// <summary>
        /// 返回节省短信的类型." 免费短信"或是 "直接短信"
        /// </summary>
        public string Description
        {
            get
            {
                // True gives the direct-SMS label, false the free-SMS label.
                return this._isDirectSms ? "直接短信" : "免费短信";
            }
        }
        #endregion

        #region 读写xml
        /// <summary>
        /// A null node, or a missing receivers node or receiver list, returns before any field is
        /// assigned, so the entry keeps its old state and InfoChanged is not raised. A missing type
        /// attribute means false, and a missing send-time means DateTime.MinValue.
        /// </summary>
        internal void LoadXml(XmlNode node)
        {
            if (node == null)
            {
                return;
            }

            string version = XmlHelper.ReadXmlAttributeString(node, "version");
            bool? type = XmlHelper.ReadXmlAttributeBoolean(node, "type");
            DateTime sendTime = XmlHelper.ReadXmlAttributeDateTime(node, "send-time", DateTime.MinValue);

            XmlNode messageNode = node.SelectSingleNode("message");
            string message = messageNode.InnerText;

            XmlNode receiversNode = node.SelectSingleNode("receivers");
            if (receiversNode == null)
            {
                return;
            }

            XmlNodeList receiverNodeList = receiversNode.SelectNodes("receiver");
            if (receiverNodeList == null)
            {
                return;
            }

            ArrayList uris = new ArrayList();
            foreach (XmlNode receiveNode in receiverNodeList)
            {
                string uri = XmlHelper.ReadXmlAttributeString(receiveNode, "uri");
                uris.Add(new IicUri(uri));
            }

            // Fields are assigned only after all parsing is done, so a parse that returns early
            // leaves the object unchanged; assigning ReceiverUris also registers the receivers'
            // contacts.
            this.IsDirectSms = type.HasValue ? type.Value : false;
            this.Version = version;
            // Converted to local time for display; WriteLocalXml converts back to UTC when saving.
            this.SendTime = sendTime.ToLocalTime();
            this.Message = message;
            this.ReceiverUris = (IicUri[])uris.ToArray(typeof(IicUri));

            // Marks the details as current for this version.
            this.NewVersion = this.Version;

            // Subscribers are notified only after every field has been set.
            if (_infoChanged != null)
            {
                this._infoChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Writes the shape LoadXml reads: id, version, send-time and type attributes, then message
        /// and receivers elements.
        /// </summary>
        internal void WriteLocalXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("schedule-sms");
            writer.WriteAttributeString("id", this.Id);
            // An entry with no message and no receivers is saved with an empty version, so when it
            // is reloaded locally it carries no version.
            if (this.Message.Length == 0 && (this.ReceiverUris == null || this.ReceiverUris.Length == 0))
            {
                writer.WriteAttributeString("version", string.Empty);
            }
            else
            {
                writer.WriteAttributeString("version", this.Version);
            }
            // Written in UTC, as the server sends it and as LoadXml reads it back.
            writer.WriteAttributeString("send-time", this.SendTime.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
            // Written as Boolean.ToString text ("True" or "False").
            writer.WriteAttributeString("type", this.IsDirectSms.ToString());

            writer.WriteStartElement("message");
            writer.WriteValue(this.Message);
            writer.WriteEndElement(); // end message

            writer.WriteStartElement("receivers");
            if (this.ReceiverUris != null)
                {
                    foreach (IicUri uri in this.ReceiverUris)
                    {
                        writer.WriteStartElement("receiver");
                        writer.WriteAttributeString("uri", uri.ToString());
                        writer.WriteEndElement(); // end receiver
                    }
                }
            writer.WriteEndElement(); // end receivers

            writer.WriteEndElement(); // end schedule-sms
        }
        #endregion
    }

    /// <summary>
    /// 节省短信集合
    /// </summary>
    public class ScheduleSmsCollection : ICollection<ScheduleSms>
    {
        /// <summary>
        /// The lock object for Add and Remove; Clear, Contains, CopyTo, the indexers and
        /// enumeration do not take it.
        /// </summary>
        public object SyncRoot
        {
            get
            {
                return this._syncObj;
            }
        }
        

        private class ScheduleSmsComparer : IComparer<ScheduleSms>
        {
            /// <summary>
            /// Nulls sort first. Otherwise entries are ordered by ascending send time, with the
            /// message text as the tiebreaker. Example: two entries both at 09:00 with messages
            /// "abc" and "abd" are ordered by the message comparison.
            /// </summary>
            public int Compare(ScheduleSms x, ScheduleSms y)
            {
                if (x == null)
                {
                    if (y == null)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    if (y == null)
                    {
                        return 1;
                    }
                }

                int cmpVal = DateTime.Compare(x.SendTime, y.SendTime);
                if (cmpVal != 0)
                {
                    return cmpVal;
                }

                return string.Compare(x.Message, y.Message);
            }
        }

        private List<ScheduleSms> _col;
        private IComparer<ScheduleSms> _comparer;
        private bool _sorted;
        private Object _syncObj = new object();

        /// <summary>
        /// 构造函数
        /// </summary>
        public ScheduleSmsCollection()
        {
            this._col = new List<ScheduleSms>();
        }

        /// <summary>
        /// Indexer
        /// </summary>
        public ScheduleSms this[string id]
        {
            // A linear scan that returns the first entry whose id matches, or null. New entries
            // all have empty ids, so an empty id returns only the first of them.
            get
            {
                foreach (ScheduleSms schedule in this._col)
                {
                    if (schedule.Id == id)
                    {
                        return schedule;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Indexer
        /// </summary>
        public ScheduleSms this[int index]
        {
            get
            {
                return this._col[index];
            }
        }

        #region Implementation of ICollection<ScheduleSms>
        /// <summary>
        /// 向集合中添加ScheduleSms,已在集合中的项不会重复添加.
        /// </summary>
        public void Add(ScheduleSms item)
        {
            lock (this.SyncRoot)
            {

                // An item already present according to List.Contains is not added again, but the
                // collection is still re-sorted.
                if (!this._col.Contains(item))
                {
                    this._col.Add(item);
                }
                // Re-sorting after each Add means insertion order does not matter while Sorted is
                // on.
                this.InnerDoSort();
            }
        }

        /// <summary>
        /// 清除所有项
        /// </summary>
        public void Clear()
        {
            this._col.Clear();
        }

        /// <summary>
        /// 判断指定的ScheduleSms是否在集合中
        /// </summary>
        public bool Contains(ScheduleSms item)
        {
            return this._col.Contains(item);
        }

        /// <summary>
        /// Copy数组
        /// </summary>
        public void CopyTo(ScheduleSms[] array, int arrayIndex)
        {
            this._col.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// 所有项个数
        /// </summary>
        public int Count
        {
            get
            {
                return this._col.Count;
            }
        }

        /// <summary>
        /// Readonly?
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return ((ICollection<ScheduleSms>)this._col).IsReadOnly;
            }
        }

        /// <summary>
        /// 移除指定的ScheduleSms
        /// </summary>
        public bool Remove(ScheduleSms item)
        {
            // Returns false without changing anything when the item is absent.
            lock (this.SyncRoot)
            {
                if (this._col.Contains(item))
                {
                    return this._col.Remove(item);
                }
                else
                {
                    return false;
                }
            }

        }
        
        /// <summary>
        /// 迭代器
        /// </summary>
        public IEnumerator<ScheduleSms> GetEnumerator()
        {
            return this._col.GetEnumerator();
        }
        #endregion

        #region Implementation of IEnumerable
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion

        #region 排序处理
        /// <summary>
        /// 是否排序
        /// </summary>
        public bool Sorted
        {
            get
            {
                return this._sorted;
            }
            // Turning sorting on installs the send-time comparer if none is set and sorts at once.
            // Turning it off leaves the current order, since InnerDoSort does nothing while
            // unsorted.
            set
            {
                if (this._sorted == value)
                {
                    return;
                }

                this._sorted = value;

                if (this._sorted)
                {
                    if (this._comparer == null)
                    {
                        this._comparer = new ScheduleSmsComparer();
                    }
                }

                this.InnerDoSort();
            }
        }

        /// <summary>
        /// 排序接口
        /// </summary>
        public IComparer<ScheduleSms> SortComparer
        {
            get 
            {
                return this._comparer;
            }
            set
            {
                // Re-sorts at once with the new comparer while Sorted is on. A null comparer makes
                // InnerDoSort fall back to List.Sort with the default comparer.
                this._comparer = value;
                this.InnerDoSort();
            }
        }

        /// <summary>
        /// 进行排序
        /// </summary>
        internal void InnerDoSort()
        {
            if (this._sorted)
            {
                if (this.SortComparer != null)
                {
                    this._col.Sort(this.SortComparer);
                }
                else
                {
                    this._col.Sort();
                }
            }
        }
        #endregion
    }
}
