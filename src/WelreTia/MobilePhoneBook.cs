/*
 * Holds the user's phone-book entries in an ordered list and persists them as XML through the
 * user's PersistentManager. SavePhoneBookToLocal serialises the version and each entry's name and
 * three numbers. LoadPhoneBookToLocal reads the same layout back and appends entries through
 * user.MobilePhoneBook.Add, so loading onto a non-empty book adds to what is already there.
 * Version is the change marker: setting it to a different value dispatches MobilePhoneBookChangeed
 * to the UI thread, while the loader writes the backing field directly and raises nothing.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Client;
using Zenmevio.Client.Resource;
using System.Xml;
using System.IO;

namespace WelreTia
{
    /// <summary>
    /// 手机通讯录数据
    /// </summary>
    public class MobilePhoneBook : System.Collections.Generic.ICollection<MobilePhoneBookInfo>, System.Collections.Generic.IEnumerable<MobilePhoneBookInfo>
    {
        /// <summary>
        /// Backing store for every collection member. Because it is a List, duplicates are allowed
        /// and enumeration follows insertion order.
        /// </summary>
        private readonly List<MobilePhoneBookInfo> PhoneBookCollection;

        private string _version;

        private readonly User user;

        /// <summary>
        /// Dispatched by the Version setter whenever the version string actually changes.
        /// </summary>
        public event EventHandler MobilePhoneBookChangeed;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="Owner"></param>
        public MobilePhoneBook(User Owner)
        {
            this.PhoneBookCollection = new List<MobilePhoneBookInfo>();
            this.user = Owner;
            // _version is null before this line, so the setter treats the change to "0" as real
            // and passes the still-unsubscribed event to FuncDispatcher once during construction.
            this.Version = "0";
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="name"></param>
        /// <param name="mobileNo"></param>
        /// <param name="mbn_home"></param>
        /// <param name="mbn_biz"></param>
        public void Add(string name, string mobileNo, string mbn_home, string mbn_biz)
        {
            // Wraps the raw strings in a MobilePhoneBookInfo owned by this book's user; that
            // constructor builds the contact's tel URI from mobileNo.
            MobilePhoneBookInfo info = new MobilePhoneBookInfo(this.user, name, mobileNo, mbn_home, mbn_biz);
            this.Add(info);
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="info"></param>
        public void Add(MobilePhoneBookInfo info)
        {
            // No duplicate check, so adding the same number twice stores two entries.
            this.PhoneBookCollection.Add(info);
        }

        public string Version
        {
            get { return this._version; }
            internal set
            {
                // Strings are compared by value, so assigning the current version again is a no-op
                // and raises no event.
                if (value != _version)
                {
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, this.MobilePhoneBookChangeed, EventArgs.Empty);
                    this._version = value;
                }
            }
        }

        internal void SavePhoneBookToLocal()
        {
            // PersistentManager supplies the node to fill, and the delegate replaces its InnerXml
            // with one element, e.g. <MobilePhoneBook version="3"><contacts><contact name="A"
            // mobile-no="1" mobile-no-home="2"
            // mobile-no-business="3"/></contacts></MobilePhoneBook>, the same layout
            // LoadPhoneBookToLocal reads.
            user.PersistentManager.SavePhonebookData(delegate(XmlNode xmlNode)
            {
                using (StringWriter output = new StringWriter())
                {
                    using (XmlTextWriter writer = new XmlTextWriter(output))
                    {
                        writer.WriteStartElement("MobilePhoneBook");
                        writer.WriteAttributeString("version", this.user.MobilePhoneBook.Version);//记录版本信息
                        writer.WriteStartElement("contacts");
                        foreach (MobilePhoneBookInfo contactInfo in this.user.MobilePhoneBook)
                        {
                            writer.WriteStartElement("contact");
                            writer.WriteAttributeString("name", contactInfo.Name);
                            writer.WriteAttributeString("mobile-no", contactInfo.MobileNo);
                            writer.WriteAttributeString("mobile-no-home", contactInfo.MobileNo_Home);
                            writer.WriteAttributeString("mobile-no-business", contactInfo.MobileNo_Business);
                            writer.WriteEndElement();
                        }
                        // The two end calls close contacts and then MobilePhoneBook, mirroring the
                        // two start calls above.
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                    // Read only after the inner using has closed the XmlTextWriter, so all
                    // buffered output has reached the StringWriter.
                    xmlNode.InnerXml = output.ToString();
                }
            });
        }

        internal void LoadPhoneBookToLocal()
        {
            this.user.PersistentManager.LoadPhonebookData(delegate(XmlNode Node)
            {
                // A null node means no saved phone book exists, and the book is left unchanged.
                if (Node == null)
                {
                    return;
                }
                XmlNode phoneBookNode = Node.SelectSingleNode("MobilePhoneBook");
                string version = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(phoneBookNode, "version");
                // An empty version attribute keeps the current version. The field is set directly,
                // bypassing the setter, so loading never raises MobilePhoneBookChangeed.
                if (version.Length > 0)
                {
                    _version = version;
                }
                XmlNodeList nodeList = phoneBookNode.SelectNodes("contacts/contact");
                if (nodeList != null)
                {
                    string name;
                    string mobileNo;
                    string mobileNo_Home;
                    string mobileNo_Business;
                    foreach (XmlNode node in nodeList)
                    {
                        name = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(node, "name");
                        mobileNo = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(node, "mobile-no");
                        mobileNo_Home = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(node, "mobile-no-home");
                        mobileNo_Business = Zenmevio.Utils.XmlHelper.ReadXmlAttributeString(node, "mobile-no-business");
                        // Appends without checking for existing entries, so loading twice into the
                        // same book duplicates every contact.
                        user.MobilePhoneBook.Add(name, mobileNo, mobileNo_Home, mobileNo_Business);
                    }
                }
            });

        }

        #region ICollection<MobilePhoneBookInfo> 成员

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            // Leaves Version unchanged and raises no event.
            this.PhoneBookCollection.Clear();
        }

        /// <summary>
        /// 是否包含
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Contains(MobilePhoneBookInfo item)
        {
            // Delegates to List.Contains, which matches using the item's Equals.
            return this.PhoneBookCollection.Contains(item);
        }

        /// <summary>
        /// 复制到数组
        /// </summary>
        /// <param name="array"></param>
        /// <param name="arrayIndex"></param>
        public void CopyTo(MobilePhoneBookInfo[] array, int arrayIndex)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// 数量
        /// </summary>
        public int Count
        {
            get { return this.PhoneBookCollection.Count; }
        }

        /// <summary>
        /// 是否只读
        /// </summary>
        public bool IsReadOnly
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// 移除
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public bool Remove(MobilePhoneBookInfo item)
        {
            // Removes only the first matching entry and returns false when none matches.
            return this.PhoneBookCollection.Remove(item);
        }

        #endregion

        #region IEnumerable<MobilePhoneBookInfo> 成员
        /// <summary>
        /// 枚举
        /// </summary>
        /// <returns></returns>
        public IEnumerator<MobilePhoneBookInfo> GetEnumerator()
        {
            // Returns the List enumerator, so adding or removing entries during a foreach makes
            // the enumerator throw InvalidOperationException.
            return this.PhoneBookCollection.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        /// <summary>
        /// The non-generic enumerator forwards to the generic one.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion
    }
}
