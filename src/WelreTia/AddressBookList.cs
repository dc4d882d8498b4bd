/*
 * Keeps one user's address book in memory keyed by entry id, keeps it in step with the server
 * through SIP requests, mirrors it to local XML and maintains the user's contact groups. A fetch
 * sends the current version, and a reply carrying a different version is merged by
 * ParseGetAddressBookXml, which also drops entries the server no longer lists. Add, update and
 * delete calls are cut into batches of twenty; each batch is written, sent, and its per-entry
 * reply applied by ParseSetAddressBookXml, whose result events start the next batch. Contact
 * changes are queued and raised together as one ContactsChanged event whenever updates are not
 * suspended.
 */
using Zenmevio.Base;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Zenmevio.Client;

namespace WelreTia
{
    /// <summary>
    /// 用户通讯录类
    /// </summary>
    public class AddressBookList : UserItemBase, ISuspendable
    {
        #region member variable and constructor

        /// <summary>
        /// Entries keyed by the id the server assigned. Only Clear, ParseGetAddressBookXml and
        /// ParseSetAddressBookXml change this dictionary; every lookup and the Contacts property
        /// read it.
        /// </summary>
        private Dictionary<string, AddressBookContact> _contacts = new Dictionary<string, AddressBookContact>();
        /// <summary>
        /// Batch size used by AsyncSetAddressListStep: at most this many contacts go into one
        /// SetAddressListV4 request. Max_Sub_Count exposes the same number.
        /// </summary>
        private const int MaxSubCount = 20;
        /// <summary>
        /// Raw version string; read it through Version, which turns null or empty into "0".
        /// </summary>
        private string _version;
        private User _user;
        /// <summary>
        /// Holds the "mobilegroup" attribute read from the local file, so in practice "true",
        /// "false" or null when nothing was loaded. Only the Visible branch of the status handler
        /// consults it.
        /// </summary>
        private string _isOrderMobile = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="user">user</param>
        public AddressBookList(User user)
            : base(user)
        {
            //所属的用户
            _user = user;

            // The queue field is declared without an initializer, so it is created here;
            // InnerOnContactChanged, InnerOnContactChangeds and Clear all lock or clear it and
            // need it non-null.
            if (_contactChangedEventArgsCol == null)
                _contactChangedEventArgsCol = new List<ContactChangedEventArgs>();

            // Groups start empty and are filled only when the user's status turns Online or
            // Visible.
            _groups = new ContactGroupCollection();
            // The subscription is made once per instance and never removed in the code shown, so
            // group maintenance follows every later status change.
            _user.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(_user_StatusChanged);
        }

        /// <summary>
        /// Online or Visible adds group 1 and, under extra conditions, group 2, then raises
        /// GroupsChanged and subscribes to service changes. Any other status empties Groups and
        /// unsubscribes.
        /// </summary>
        private void _user_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            try
            {
                if (e.NewStatus == UserAccountStatus.Online || e.NewStatus == UserAccountStatus.Visible)
                {
                    // Group 1 is added only when Groups.Contains reports no equal group, so going
                    // from Online to Visible or back does not call Add a second time for it.
                    ContactGroup fetionGroup = new ContactGroup(_user, 1, StringTable.AdrsBook.FetionBuddy);
                    if (!Groups.Contains(fetionGroup))
                    {
                        Groups.Add(fetionGroup);
                    }

                    if (e.NewStatus == UserAccountStatus.Online)
                    {
                        // In Online status the mobile group needs the PhoneBook sub-service, a
                        // non-lite user and CarrierStatus.None; all three must hold.
                        if (_user.ValueAddedService.HasSubServices(EnumServices.PhoneBook)
                            && !_user.IsLiteUser && _user.CarrierStatus == CarrierStatus.None)
                        {
                            ContactGroup mobileGroup = new ContactGroup(_user, 2, StringTable.AdrsBook.MobileBuddy);
                            if (!Groups.Contains(mobileGroup))
                            {
                                Groups.Add(mobileGroup);
                            }
                        }
                    }
                    else if (e.NewStatus == UserAccountStatus.Visible)
                    {
                        // In Visible status the service check is replaced by OrderMobile, which is
                        // only set by a local load and must be exactly "true"; null or "false"
                        // leaves group 2 out.
                        if ("true".Equals(OrderMobile) && !_user.IsLiteUser && _user.CarrierStatus == CarrierStatus.None)
                        {
                            ContactGroup mobileGroup = new ContactGroup(_user, 2, StringTable.AdrsBook.MobileBuddy);
                            if (!Groups.Contains(mobileGroup))
                            {
                                Groups.Add(mobileGroup);
                            }
                        }
                    }

                    // Raised through FuncDispatcher so subscribers run on the UI thread; nothing
                    // is raised when no one is subscribed.
                    if (GroupsChanged != null)
                    {
                        FuncDispatcher.InvokeEventHandlerInUiThread(this, GroupsChanged, EventArgs.Empty);
                    }

                    // Each Online or Visible event adds this handler again, and the else branch
                    // removes one copy; removal with a new delegate works because .NET delegates
                    // compare equal when target and method match.
                    _user.ValueAddedService.ValueAddedServiceChanged += new EventHandler(ValueAddedService_ValueAddedServiceChanged);
                }
                else
                {
                    // Any status other than Online or Visible drops all groups without raising
                    // GroupsChanged.
                    Groups.Clear();

                    _user.ValueAddedService.ValueAddedServiceChanged -= new EventHandler(ValueAddedService_ValueAddedServiceChanged);
                }
            }
            catch (Exception ex)
            {
                // Failures are only logged, so an exception midway leaves Groups as far as it got
                // and GroupsChanged may not be raised.
                ClientLogger.WriteGeneral(string.Format("AddressBookList _user_StatusChanged:{0}", ex));
            }

        }

        /// <summary>
        /// Re-evaluates the mobile group when the value-added services change: adds it if PhoneBook
        /// is present and the user is not lite, otherwise removes it. Unlike the status handler,
        /// CarrierStatus is not looked at here.
        /// </summary>
        private void ValueAddedService_ValueAddedServiceChanged(object sender, EventArgs e)
        {
            if (_user.ValueAddedService.HasSubServices(EnumServices.PhoneBook) && !_user.IsLiteUser)
            {
                ContactGroup mobileGroup = new ContactGroup(_user, 2, StringTable.AdrsBook.MobileBuddy);
                // Presence is detected by group name, not by Groups.Contains as in the status
                // handler.
                foreach (ContactGroupBase i in this.Groups)
                {
                    //如果已经开通了手机名单和飞信好友，则结束循环
                    if (i.Name == StringTable.AdrsBook.MobileBuddy)
                    {
                        // Returning here also skips GroupsChanged, which is right since nothing
                        // changed.
                        return;
                    }
                }
                //没有开通手机名单
                this.Groups.Add(mobileGroup);
            }
            else
            {
                // Removes by the number 2, the same value the mobile group is built with above and
                // in the status handler.
                this.Groups.Remove(2);

            }
            //用户分组有变化，发送事件，通知订阅者
            if (GroupsChanged != null)
            {
                // Reached after an add or a remove; subscribers run on the UI thread.
                FuncDispatcher.InvokeEventHandlerInUiThread(this, GroupsChanged, EventArgs.Empty);
            }
        }

        #endregion

        #region public

        /// <summary>
        /// 用户分组有变化
        /// </summary>
        public event EventHandler GroupsChanged;

        /// <summary>
        /// 联系人集合（包括两部分：飞信好友和手机名单）
        /// </summary>
        public ICollection<AddressBookContact> Contacts
        {
            // Dictionary.Values is a live view, not a copy: enumerating it while a parse adds or
            // removes entries throws InvalidOperationException. PCcontacts, ListAddressBook and
            // ListContact return copies instead.
            get { return _contacts.Values; }
        }

        /// <summary>
        /// 每个分组允许包含的最大联系人个数
        /// </summary>
        public int Max_Sub_Count
        {
            get { return MaxSubCount; }
        }

        /// <summary>
        /// Set only from the local address-book file; holds the text of its "mobilegroup"
        /// attribute.
        /// </summary>
        public string OrderMobile
        {
            get { return _isOrderMobile; }

            internal set { _isOrderMobile = value; }
        }

        /// <summary>
        /// 属性，通讯录中PC端的联系人列表
        /// </summary>
        public ICollection<AddressBookContact> PCcontacts
        {
            get
            {
                // Builds a new list on every read, keeping only entries whose IsMobileAddressBook
                // is false; callers get a snapshot that later parses do not change.
                List<AddressBookContact> PCContactlist = new List<AddressBookContact>();
                foreach (AddressBookContact contact in Contacts)
                {
                    if (!contact.IsMobileAddressBook)
                        PCContactlist.Add(contact);

                }
                return PCContactlist;
            }
        }

        public List<AddressBookContact> ListAddressBook
        {
            get
            {
                // Snapshot of all entries in dictionary order; a fresh list on each read.
                List<AddressBookContact> list = new List<AddressBookContact>();
                foreach (AddressBookContact adrBookContact in Contacts)
                {
                    list.Add(adrBookContact);
                }
                return list;
            }
        }

        public List<Contact> ListContact
        {
            get
            {
                // Same snapshot typed as Contact; adding each entry to a List<Contact> compiles
                // only because AddressBookContact is assignable to Contact.
                List<Contact> list = new List<Contact>();
                foreach (AddressBookContact adrBookContact in Contacts)
                {
                    list.Add(adrBookContact);
                }
                return list;
            }
        }

        /// <summary>
        /// 匿名好友的分组集合
        /// </summary>
        public ContactGroupCollection Groups
        {
            get { return _groups; }
        }

        /// <summary>
        /// 清空
        /// </summary>
        internal void Clear()
        {
            // Empties the entries and drops queued change events without raising ContactsChanged,
            // so listeners are not told about this clear.
            _contacts.Clear();

            _contactChangedEventArgsCol.Clear();

            // Resetting to "0" makes the next AsyncGetAddressBookList send version "0", and any
            // reply whose version is not "0" is then parsed in full.
            this.Version = "0";

        }

 
        internal string Version
        {
            get
            {
                // Example: _version null or "" reads as "0"; _version "15" reads as "15".
                return !string.IsNullOrEmpty(_version) ? _version : "0";
            }
            set
            {
                _version = value;
            }
        }
        #region Persistent
        /// <summary>
        /// 保存通讯录到本地
        /// </summary>
        internal void SaveAddressBookToLocal()
        {
            // PersistentManager hands in the node to fill; it receives two sibling elements,
            // addressGroups and contacts, the shape ParseGetAddressBookXml reads back with isLocal
            // true.
            _user.PersistentManager.SaveAddressBookData(xmlNode =>
            {
                using (StringWriter textWriter = new StringWriter())
                {
                    using (XmlTextWriter xmlWriter = new XmlTextWriter(textWriter))
                    {
                        xmlWriter.WriteStartElement("addressGroups");
                        // This class only ever adds group 1 and group 2, so more than one group
                        // means the mobile group is present. Example: Online with PhoneBook gives
                        // 2 groups and "true"; after going offline Groups is empty and "false" is
                        // written.
                        if (this.Groups.Count > 1)
                        {
                            xmlWriter.WriteAttributeString("mobilegroup", "true");
                        }
                        else
                        {
                            xmlWriter.WriteAttributeString("mobilegroup", "false");
                        }
                        xmlWriter.WriteEndElement();

                        // The contacts element and its attributes use the same names as the server
                        // reply, so one parser handles both sources.
                        xmlWriter.WriteStartElement("contacts");
                        xmlWriter.WriteAttributeString("version", this.Version);
                        foreach (AddressBookContact contact in this.Contacts)
                        {
                            xmlWriter.WriteStartElement("contact");
                            xmlWriter.WriteAttributeString("type", contact.GetContactType());
                            xmlWriter.WriteAttributeString("id", contact.Id);
                            // The bound user is stored by InternalId and resolved again on load
                            // through FindContactByInternalID; an unbound entry writes an empty
                            // user-id.
                            if (contact.Contact != null)
                            {
                                xmlWriter.WriteAttributeString("user-id", contact.Contact.InternalId);
                            }
                            else
                            {
                                xmlWriter.WriteAttributeString("user-id", string.Empty);
                            }
                            xmlWriter.WriteAttributeString("name", (String)contact.Name);
                            xmlWriter.WriteAttributeString("mobile1", contact.Mobile1.Value);
                            xmlWriter.WriteAttributeString("mobile2", contact.Mobile2.Value);
                            xmlWriter.WriteAttributeString("mobile3", contact.Mobile3.Value);
                            xmlWriter.WriteAttributeString("telbusiness", contact.WorkPhone.Value);
                            xmlWriter.WriteAttributeString("telhome", contact.HomePhone.Value);
                            xmlWriter.WriteAttributeString("email", contact.Email.Value);
                            xmlWriter.WriteAttributeString("job-title", contact.JobTitle.Value);
                            xmlWriter.WriteAttributeString("company", contact.Company.Value);
                            xmlWriter.WriteAttributeString("companyaddress", contact.CompanyAddress.Value);
                            xmlWriter.WriteAttributeString("homeaddress", contact.HomeAddress.Value);
                            xmlWriter.WriteEndElement();
                        }
                        xmlWriter.WriteEndElement();
                    }

                    // The text written above replaces the node's children; nothing is saved if any
                    // write throws, since InnerXml is set only after both elements are complete.
                    xmlNode.InnerXml = textWriter.ToString();
                }
            });
        }

        /// <summary>
        /// Reads the stored node back and merges it in local mode, which adds and updates but never
        /// deletes; a null node means nothing was stored and is skipped.
        /// </summary>
        internal void LoadAddressBookToLocal()
        {
            _user.PersistentManager.LoadAddressBookData(Node =>
            {
                if (Node != null)
                {
                    ParseGetAddressBookXml(Node, true);
                }
            });
        }

        #endregion

        /// <summary>
        /// 在通讯录中根据手机号找到已经绑定了该手机号的联系人
        /// </summary>
        /// <param name="mobileNo"></param>
        /// <returns></returns>
        public AddressBookContact FindContactByMobileNo(string mobileNo)
        {
            // A null or empty number returns null at once. Otherwise the first entry in dictionary
            // order matches, either by one of its three mobile fields or by the mobile number in
            // its bound user's Uri.
            if (!string.IsNullOrEmpty(mobileNo))
            {
                foreach (AddressBookContact item in Contacts)
                {
                    if ((String)item.Mobile1 == mobileNo || (String)item.Mobile2 == mobileNo
                        || (String)item.Mobile3 == mobileNo)
                    {
                        return item;
                    }
                    else if (item.Contact != null && item.Contact.Uri.MobileNo == mobileNo)
                    {
                        return item;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Unlike FindContactByMobileNo, only the three mobile fields are checked, not the bound
        /// user, and there is no guard on an empty number.
        /// </summary>
        public List<AddressBookContact> FindContactListByMobileNo(string mobileNo)
        {
            List<AddressBookContact> list = new List<AddressBookContact>();
            foreach (AddressBookContact item in Contacts)
            {
                if ((String)item.Mobile1 == mobileNo || (String)item.Mobile2 == mobileNo
                    || (String)item.Mobile3 == mobileNo)
                {
                    list.Add(item);
                }
            }
            // Callers get null, not an empty list, when nothing matched.
            if (list.Count == 0)
                return null;
            return list;
        }


        /// <summary>
        /// 查找通讯录中与给定联系人信息完全相同的联系人（同为PC或手机通讯录，各项信息都相同）
        /// </summary>
        public AddressBookContact ExistSameContact(AddressBookContact contact)
        {
            // Compares IsMobileAddressBook and all eleven text fields with ordinal string
            // equality; Id and the bound user are not compared, so an entry always matches itself.
            // Returns the first match in dictionary order.
            foreach (AddressBookContact item in Contacts)
            {
                if (item.IsMobileAddressBook == contact.IsMobileAddressBook
                    && item.Name.Value == contact.Name.Value && item.Mobile1.Value == contact.Mobile1.Value
                    && item.Mobile2.Value == contact.Mobile2.Value && item.Mobile3.Value == contact.Mobile3.Value
                    && item.WorkPhone.Value == contact.WorkPhone.Value && item.HomePhone.Value == contact.HomePhone.Value
                    && item.Email.Value == contact.Email.Value && item.JobTitle.Value == contact.JobTitle.Value
                    && item.Company.Value == contact.Company.Value && item.CompanyAddress.Value == contact.CompanyAddress.Value
                    && item.HomeAddress.Value == contact.HomeAddress.Value)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        /// 清空新属性事件
        /// </summary>
        /// <param name="item"></param>
        public void InnerResetProposedProperties(AddressBookContact item)
        {
            // Null is ignored; otherwise the entry's pending property edits are discarded.
            if (item != null)
            {
                item.PersonalInfo.InnerResetProposedProperties();
            }
        }

        /// <summary>
        /// True when any number in fromMobile.MobileNoList equals one of item's three mobiles.
        /// Equals is called on each list entry, so the list must not contain null.
        /// </summary>
        private bool MobileNoIsSame(AddressBookContact fromMobile, AddressBookContact item)
        {
            foreach (string mobileNo in fromMobile.MobileNoList)
            {
                if (mobileNo.Equals((String)item.Mobile1) 
                    || mobileNo.Equals((String)item.Mobile2)
                    || mobileNo.Equals((String)item.Mobile3))
                {//如果有任一个手机相同，则认为是已经关联过了
                    return true;
                }
            }
           return false;
        }

        /// <summary>
        /// 查找需要绑定地址簿联系人
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public Contact FindContactToBind(AddressBookContact value)
        {
            // Tries Mobile1, then Mobile2, then Mobile3, and keeps the first user whose
            // RelationStatus is 1. Example: Mobile1 finds a user with status 0 and Mobile2 finds
            // none, so Mobile3 is tried; if it also finds none the result is null.
            Contact contact = _user.ContactList.FindContactByMsisdnEx((String)value.Mobile1);
            if (contact == null || contact.RelationStatus != 1)
            {
                contact = _user.ContactList.FindContactByMsisdnEx((String)value.Mobile2);
            }
            if (contact == null || contact.RelationStatus != 1)
            {
                contact = _user.ContactList.FindContactByMsisdnEx((String)value.Mobile3);
            }
            if (contact == null || contact.RelationStatus != 1)
            {
                return null;
            }
            return contact;
        }

        /// <summary>
        /// 在通讯录中根据”飞信用户“找到与该用户对应的通讯录联系人
        /// </summary>
        /// <param name="contact"></param>
        /// <returns></returns>
        public AddressBookContact FindContact(Contact contact)
        {
            // Searches only the PC entries (a fresh PCcontacts list each call) by reference; a
            // null argument never matches because contact != null is part of the test.
            foreach (AddressBookContact item in PCcontacts)
            {
                if (item.Contact == contact && contact != null)
                {
                    return item;
                }
            }
            return null;
        }

        /// <summary>
        ///通讯录中的ID等于给定的参数则返回该通讯录联系人
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public AddressBookContact FindContact(string id)
        {
            // Dictionary.ContainsKey throws ArgumentNullException for a null id, so callers must
            // pass a non-null id; an unknown id returns null.
            if (_contacts.ContainsKey(id))
            {
                return _contacts[id];
            }
            return null;
        }

        /// <summary>
        /// 查找是否前通讯录中是否已存在该PC联系人
        /// 根据给定的手机号查找与该手机号绑定的PC联系人，若该联系人不是手机通讯录，且该联系人没有与之绑定的飞信用户
        /// 则认为该PC联系人已经存在，否则认为不存在
        /// </summary>
        /// <param name="MobileNo">手机号码</param>
        /// <returns></returns>
        public AddressBookContact FindPCContactByMobileNo(string MobileNo)
        {
            // Only a PC entry with no bound user can match; a null or empty number makes every
            // iteration fail the test and the result is null.
            foreach (AddressBookContact item in Contacts)
            {
                if (!string.IsNullOrEmpty(MobileNo) && !item.IsMobileAddressBook && item.Contact == null)
                {
                    if ((String)item.Mobile1 == MobileNo || (String)item.Mobile2 == MobileNo || (String)item.Mobile3 == MobileNo)
                    {
                        return item;
                    }
                }
            }
            return null;
        }

        #endregion

        #region 异步消息处理：以异步的方式发送并处理服务器响应

        /// <summary>
        /// 异步获取通讯录
        /// </summary>
        internal void AsyncGetAddressBookList(AsyncBizOperation op)
        {
            // Sends whatever Version currently holds, "0" after Clear or before any version was
            // stored.
            AsyncGetAddressBookList(op, Version);
        }

        /// <summary>
        /// 异步获取通讯录
        /// </summary>
        /// <param name="op">异步任务执行结果</param>
        /// <param name="version"></param>
        private void AsyncGetAddressBookList(AsyncBizOperation op, string version)
        {
            SipRequest req = CreateSipRequest("S");

            // The event header names the operation; the reply goes to
            // finalResponseReceived_AsyncGetAddressBook.
            req.Message.AddHeader(new SipcEventHeader("GetAddressListV4"));

            if (op == null)
                op = new AsyncBizOperation();

            StringWriter sw = new StringWriter();
            // The body is a contacts element carrying only the version the client already has.
            XmlHelper.CreateXmlWriterForSipRequest(sw, version,
                (writer, context) =>
                {
                    writer.WriteStartElement("contacts");
                    writer.WriteAttributeString("version", version);
                    writer.WriteEndElement();
                });

            req.Message.Body = sw.ToString();
            // Error and timeout handling is registered before the request leaves.
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);

            // The reply handler is attached before SendSipMessage so it is in place whenever the
            // reply arrives.
            req.FinalResponseReceived +=finalResponseReceived_AsyncGetAddressBook;

            SendSipMessage(req);

        }
        /// <summary>
        /// Membership test by reference: returns the same object if it is one of the stored
        /// entries, otherwise null.
        /// </summary>
        public AddressBookContact FindAddressContact(AddressBookContact o)
        {
            foreach (AddressBookContact item in this.Contacts)
            {
                if (item == o)
                    return item;
            }
            return null;
        }
        //非异步,如果onlylist里面没有count不能，不发通知移除提交服务器
        private void AsyncSetAddressListStep(AsyncBizOperation op, ICollection<AddressBookContact> contacts,
            AddressBookList.ActionType type)
        {
            // Null or empty input ends the chain without raising anything on op; this is also how
            // the last recursive call stops once leftcontacts is empty.
            if (contacts == null || contacts.Count == 0)
                return;
            // op is dereferenced here, so callers must pass a non-null op. Checked at the start of
            // every batch, so setting StopSubmitToServer stops the remaining batches.
            if (op.StopSubmitToServer)
                return;
            // Example with 45 contacts: this call sends entries 0 to 19 and leftcontacts holds 25;
            // the next call sends 20 and leaves 5; the third sends 5 and leaves an empty array,
            // which the next call ignores.
            int totalCount = contacts.Count;
            int dealIndex = 0;
            AddressBookContact[] allContactWillDeal = new AddressBookContact[totalCount];
            List<AddressBookContact> onlyList = new List<AddressBookContact>();
            // A new operation per batch; its events drive the next batch, while op is the caller's
            // and stays the same across all batches.
            AsyncBizOperation subOp = new AsyncBizOperation();
            List<AsyncBizOperation> allop = new List<AsyncBizOperation>();
            contacts.CopyTo(allContactWillDeal, 0);
            for (; dealIndex < AddressBookList.MaxSubCount && dealIndex < totalCount; dealIndex++)
            {
                onlyList.Add(allContactWillDeal[dealIndex]);
            }
            AddressBookContact[] leftcontacts = new AddressBookContact[totalCount - dealIndex];
            for (int i = 0; i < leftcontacts.Length && dealIndex < totalCount; i++, dealIndex++)
            {
                leftcontacts[i] = allContactWillDeal[dealIndex];
            }

            // Order matters: AsyncSetAddressList and the reply handlers read index 0 as the
            // caller's op and index 1 as this batch's subOp.
            allop.Add(op);
            allop.Add(subOp);

            // The next batch is sent only when this batch's result is raised through subOp's
            // ZenmevioError or InviteErrorList events, and only while the user is still Online. The
            // recursion passes the caller's op on, so StopSubmitToServer can end the chain between
            // batches.
            subOp.ZenmevioError += (t, si) =>
            {
                if (_user.Status == UserAccountStatus.Online)
                {
                    this.AsyncSetAddressListStep(op, leftcontacts, type);
                }
            };

            subOp.InviteErrorList += (t, si) =>
            {
                if (_user.Status == UserAccountStatus.Online)
                {
                    this.AsyncSetAddressListStep(op, leftcontacts, type);
                }
            };
            // If this batch writes no contact, AsyncSetAddressList returns without sending,
            // nothing raises subOp, and later batches are not sent.
            AsyncSetAddressList(allop, onlyList, type);

        }



        #region AddressBook

        //server get address book step 1

        /// <summary>
        /// 添加了对返回值错误的处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void finalResponseReceived_AsyncGetAddressBook(object sender, SipResponseReceivedEventArgs e)
        {
            // Only OK replies are handled; any other reply is ignored here and left to the error
            // and timeout handling set up when sending.
            SipResponse resp = e.Response;
            if (resp.IsOK)
            {
                try
                {
                    // An OK reply with a status other than 200 is logged and leaves the address
                    // book as it was.
                    if (resp.Message.StatusCode != 200)
                    {
                        ClientLogger.WriteGeneral("获取通讯录列表失败");
                        return; 
                    }
                    // Read before parsing because ParseGetAddressBookXml overwrites Version.
                    string curVersion = Version;

                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(e.Response.Message.Body.Trim());

                    // The server wraps the contacts element in a root element; this contacts node
                    // is what the parser takes in server mode.
                    XmlNode contactsNode = doc.DocumentElement.SelectSingleNode("contacts");

                    string newVersion = XmlHelper.ReadXmlAttributeString(contactsNode, "version");

                    // Same version means no change: the parse is skipped. Example: local version
                    // "12" and reply version "12" leave the entries untouched.
                    if (newVersion != curVersion)
                    {
                        ParseGetAddressBookXml(contactsNode, false);
                    }
                    ClientLogger.WriteGeneral("解析通讯录列表完成", Contacts.Count.ToString());
                    // Saves even when nothing was parsed; after a parse the data is saved twice,
                    // since the server-mode parse saves as well.
                    SaveAddressBookToLocal();
                }
                catch (Exception ex)
                {

                    // Malformed XML or a missing element ends here: the error is logged and memory
                    // stays as it was before the exception.
                    ClientLogger.WriteException(ex);

                }
            }

        }

        /// <summary>
        /// 解析通讯录
        /// </summary>
        /// <param name="node"></param>
        /// <param name="isLocal"></param>
        private void ParseGetAddressBookXml(XmlNode node, bool isLocal)
        {
            // Local mode gets the wrapper node holding addressGroups and contacts; server mode
            // gets the contacts element itself.
            if (node == null)
                return;
            string newVersion = string.Empty;
            XmlNodeList contactList;
            if (isLocal)
            {
                // In local mode the contacts child must exist, because SelectNodes is called on it
                // without a null check.
                XmlNode contactsNode = node.SelectSingleNode("contacts");
                newVersion = XmlHelper.ReadXmlAttributeString(contactsNode, "version");
                contactList = contactsNode.SelectNodes("contact");
                XmlNode addressgroupsNode = node.SelectSingleNode("addressGroups");
                if (addressgroupsNode != null)
                {
                    // Only a local load sets this flag; a server fetch never changes it.
                    this._isOrderMobile = XmlHelper.ReadXmlAttributeString(addressgroupsNode, "mobilegroup");
                }
            }
            else
            {
                newVersion = XmlHelper.ReadXmlAttributeString(node, "version");
                contactList = node.SelectNodes("contact");
            }

            // An empty version or no contact list leaves entries and Version untouched.
            if (newVersion.Length == 0 || contactList == null)
                return;   //非法版本，直接退出

            // Starts as a copy of every current entry; each id seen in the XML is taken out, and
            // what remains is deleted in server mode.
            Dictionary<string, AddressBookContact> idListToDelete = new Dictionary<string, AddressBookContact>(_contacts);

            using (new Suspender(this))//因为在添加或删除一个联系人时都会触发联系人变化的事件，当数据量很大时，会出现很多的消息提示，此属性是将事件进行合并
            {
                foreach (XmlNode contactItem in contactList)
                {
                    //id                    
                    String id = XmlHelper.ReadXmlAttributeString(contactItem, "id");
                    String name = XmlHelper.ReadXmlAttributeString(contactItem, "name");
                    String type = XmlHelper.ReadXmlAttributeString(contactItem, "type");
                    String userId = XmlHelper.ReadXmlAttributeString(contactItem, "user-id");
                    String mobile1 = XmlHelper.ReadXmlAttributeString(contactItem, "mobile1");
                    String mobile2 = XmlHelper.ReadXmlAttributeString(contactItem, "mobile2");
                    String mobile3 = XmlHelper.ReadXmlAttributeString(contactItem, "mobile3");
                    string telbusiness1 = XmlHelper.ReadXmlAttributeString(contactItem, "telbusiness");
                    string telhome1 = XmlHelper.ReadXmlAttributeString(contactItem, "telhome");
                    String email = XmlHelper.ReadXmlAttributeString(contactItem, "email");
                    String jobTitle = XmlHelper.ReadXmlAttributeString(contactItem, "job-title");
                    String company = XmlHelper.ReadXmlAttributeString(contactItem, "company");
                    String companyaddress = XmlHelper.ReadXmlAttributeString(contactItem, "companyaddress");
                    String homeaddress = XmlHelper.ReadXmlAttributeString(contactItem, "homeaddress");
                    // An id not yet stored is built as a new entry with every field taken from the
                    // XML.
                    if (!_contacts.ContainsKey(id))
                    {    //add
                        AddressBookContact contact = new AddressBookContact(_user, id);
                        contact.Name = contact.Name.CloneWithUserSetValue(name);
                        contact.Mobile1 = contact.Mobile1.CloneWithUserSetValue(mobile1);
                        contact.Mobile2 = contact.Mobile2.CloneWithUserSetValue(mobile2);
                        contact.Mobile3 = contact.Mobile3.CloneWithUserSetValue(mobile3);
                        contact.WorkPhone = contact.WorkPhone.CloneWithUserSetValue(telbusiness1);
                        contact.HomePhone = contact.HomePhone.CloneWithUserSetValue(telhome1);
                        contact.Email = contact.Email.CloneWithUserSetValue(email);
                        contact.JobTitle = contact.JobTitle.CloneWithUserSetValue(jobTitle);
                        contact.Company = contact.Company.CloneWithUserSetValue(company);
                        contact.CompanyAddress = contact.CompanyAddress.CloneWithUserSetValue(companyaddress);
                        contact.HomeAddress = contact.HomeAddress.CloneWithUserSetValue(homeaddress);
                        contact.Contact = _user.ContactList.FindContactByInternalID(userId);
                        // The binding came from stored data, not from a user edit, so there is no
                        // pending bind change to undo. The type that follows maps "1" to a PC
                        // entry and every other value to a mobile one; a missing type would make
                        // Equals throw.
                        contact.IsChangedBindRelation = false;
                        //0 force addressbook  1 addressbook
                        contact.IsMobileAddressBook = type.Equals("1") ? false : true;

                        _contacts.Add(id, contact);

                        InnerOnContactChanged(new ContactChangedEventArgs(contact, ContactEventType.Added));
                    }
                    else
                    {    //更新
                        // The stored object is updated in place, so references held elsewhere stay
                        // valid; IsMobileAddressBook is not re-read from type on this path.
                        AddressBookContact contact = _contacts[id];
                        // Seen in the XML, so it is no longer a deletion candidate.
                        idListToDelete.Remove(id);

                        contact.Name = contact.Name.CloneWithUserSetValue(name);
                        contact.Mobile1 = contact.Mobile1.CloneWithUserSetValue(mobile1);
                        contact.Mobile2 = contact.Mobile2.CloneWithUserSetValue(mobile2);
                        contact.Mobile3 = contact.Mobile3.CloneWithUserSetValue(mobile3);
                        contact.WorkPhone = contact.WorkPhone.CloneWithUserSetValue(telbusiness1);
                        contact.HomePhone = contact.HomePhone.CloneWithUserSetValue(telhome1);
                        contact.Email = contact.Email.CloneWithUserSetValue(email);
                        contact.JobTitle = contact.JobTitle.CloneWithUserSetValue(jobTitle);
                        contact.Company = contact.Company.CloneWithUserSetValue(company);
                        contact.CompanyAddress = contact.CompanyAddress.CloneWithUserSetValue(companyaddress);
                        contact.HomeAddress = contact.HomeAddress.CloneWithUserSetValue(homeaddress);

                        contact.Contact = _user.ContactList.FindContactByInternalID(userId);

                        contact.IsChangedBindRelation = false;

                        // PropertiesChanged is queued for every id present in the XML, whether or
                        // not any value differs.
                        InnerOnContactChanged(new ContactChangedEventArgs(contact, ContactEventType.PropertiesChanged));
                    }


                }

                // Only a server list is complete enough to delete from; a local load keeps ids
                // missing from the file and does not save.
                if (!isLocal)
                {
                    foreach (KeyValuePair<String, AddressBookContact> idPairItem in idListToDelete)
                    {
                        // The ContainsKey check guards the removal, and Deleted is raised only for
                        // entries actually removed.
                        if (_contacts.ContainsKey(idPairItem.Key))
                        {
                            _contacts.Remove(idPairItem.Key);
                            InnerOnContactChanged(new ContactChangedEventArgs(idPairItem.Value, ContactEventType.Deleted));
                        }
                    }
                    SaveAddressBookToLocal();
                }
            }
            // Set after the Suspender block ends, for both local and server data, and only when
            // the version was non-empty.
            Version = newVersion;
        }

        // //AddressBook end

        #region 通讯录管理

        #region AsyncUpdateContact



        /// <summary>
        /// 异步进行通讯录联系人信息增加、删除、更新操作
        /// </summary>
        /// <param name="op">异步操作控制</param>
        /// <param name="a"></param>
        public void AsyncAddContact(AsyncBizOperation op, AddressBookContact a)
        {
            // A nameless contact is dropped without a request and without raising anything on op.
            if (string.IsNullOrEmpty(a.Name.Value))
                return;
            List<AddressBookContact> contacts = new List<AddressBookContact>(1);
            contacts.Add(a);
            AsyncSetAddressListStep(op, contacts, ActionType.add);
        }
        /// <summary>
        /// No filtering here; unnamed contacts are skipped later, when the request body is written.
        /// </summary>
        public void AsyncAddContacts(AsyncBizOperation op, ICollection<AddressBookContact> contacts)
        {
            AsyncSetAddressListStep(op, contacts, ActionType.add);
        }

        public void AsyncDeleteContact(AsyncBizOperation op, AddressBookContact a)
        {
            // An entry without an id was never stored by the server, so nothing is sent.
            if (string.IsNullOrEmpty(a.Id))
            {   //新增加的名字，没有id,删除时无需通知服务器
                return;
            }
            List<AddressBookContact> contacts = new List<AddressBookContact>(1);
            contacts.Add(a);
            AsyncSetAddressListStep(op, contacts, ActionType.delete);
        }

        public void AsyncDeleteContacts(AsyncBizOperation op, List<AddressBookContact> list)
        {
            if (list == null || list.Count == 0)
            {   //新增加的名字，没有id,删除时无需通知服务器
                return;
            }
            // One entry without an id drops the whole list. Example: of three entries, the third
            // has an empty Id, so none of the three is sent.
            foreach (AddressBookContact c in list)
            {
                if (string.IsNullOrEmpty(c.Id))
                {   //新增加的名字，没有id,删除时无需通知服务器
                    return;
                }
            }

            AsyncSetAddressListStep(op, list, ActionType.delete);
        }

        public void AsyncUpdateContact(AsyncBizOperation op, AddressBookContact a)
        {

            // Only entries the server already knows by id can be updated.
            if (string.IsNullOrEmpty(a.Id))
            {
                return;
            }

            List<AddressBookContact> contacts = new List<AddressBookContact>(1);
            contacts.Add(a);
            AsyncSetAddressListStep(op, contacts, ActionType.update);
        }

        public void AsyncUpdateContacts(AsyncBizOperation op, List<AddressBookContact> list)
        {
            if (list == null || list.Count == 0)
            {
                return;
            }

            // As with deletes, a single entry without an id cancels the whole batch.
            foreach (AddressBookContact c in list)
            {
                if (string.IsNullOrEmpty(c.Id))
                {
                    return;
                }
            }

            AsyncSetAddressListStep(op, list, ActionType.update);
        }

        #endregion
        /// <summary>
        /// The write delegate defined here runs later, inside CreateXmlWriterForSipRequest, and as
        /// it writes it counts contacts and fills sentContacts; everything after depends on that
        /// order.
        /// </summary>
        private void AsyncSetAddressList(List<AsyncBizOperation> oplist,
            ICollection<AddressBookContact> contacts, AddressBookList.ActionType type)
        {
            int count = 0;
            List<AddressBookContact> sentContacts = new List<AddressBookContact>();
            XmlHelper.WriteXmlContentDelegate writeXmlAction = (writer, context) =>
            {
                writer.WriteStartElement("contacts");
                // The action attribute is the enum's number: add 1, update 2, delete 3.
                writer.WriteAttributeString("action", ((int)type).ToString());
                foreach (AddressBookContact contact in contacts)
                {
                    switch (type)
                    {
                        case AddressBookList.ActionType.add:
                            // An add needs a name and sends every field without an id, since the
                            // server assigns it.
                            if (!string.IsNullOrEmpty(contact.Name.Value))
                            {
                                count++;
                                sentContacts.Add(contact);
                                //网管代理返回Accepted情况，通知editcontact
                                writer.WriteStartElement("contact");
                                writer.WriteAttributeString("type", contact.GetContactType());
                                if (contact.Contact != null)
                                {
                                    writer.WriteAttributeString("user-id", contact.Contact.InternalId);
                                }
                                else
                                {
                                    writer.WriteAttributeString("user-id", string.Empty);
                                }
                                writer.WriteAttributeString("name", contact.Name.Value);
                                writer.WriteAttributeString("mobile1", contact.Mobile1.Value);
                                writer.WriteAttributeString("mobile2", contact.Mobile2.Value);
                                writer.WriteAttributeString("mobile3", contact.Mobile3.Value);
                                writer.WriteAttributeString("telbusiness", contact.WorkPhone.Value);
                                writer.WriteAttributeString("telhome", contact.HomePhone.Value);
                                writer.WriteAttributeString("email", contact.Email.Value);
                                writer.WriteAttributeString("job-title", contact.JobTitle.Value);
                                writer.WriteAttributeString("company", contact.Company.Value);
                                writer.WriteAttributeString("companyaddress", contact.CompanyAddress.Value);
                                writer.WriteAttributeString("homeaddress", contact.HomeAddress.Value);
                                writer.WriteEndElement();
                            }
                            break;

                        case AddressBookList.ActionType.delete:
                            // A delete needs both id and type and sends only those two attributes.
                            if (!string.IsNullOrEmpty(contact.Id) && !string.IsNullOrEmpty(contact.GetContactType()))
                            {
                                count++;
                                sentContacts.Add(contact);
                                writer.WriteStartElement("contact");
                                writer.WriteAttributeString("type", contact.GetContactType());
                                writer.WriteAttributeString("id", contact.Id);
                                writer.WriteEndElement();
                            }
                            break;

                        case AddressBookList.ActionType.update:
                            // An update needs id and type and sends every field, the same set as
                            // an add plus the id.
                            if (!string.IsNullOrEmpty(contact.Id) && !string.IsNullOrEmpty(contact.GetContactType()))
                            {
                                count++;
                                sentContacts.Add(contact);
                                writer.WriteStartElement("contact");
                                writer.WriteAttributeString("type", contact.GetContactType());
                                writer.WriteAttributeString("id", contact.Id);
                                if (contact.Contact != null)
                                {
                                    writer.WriteAttributeString("user-id", contact.Contact.InternalId);
                                }
                                else
                                {
                                    writer.WriteAttributeString("user-id", string.Empty);
                                }
                                writer.WriteAttributeString("name", contact.Name.Value);
                                writer.WriteAttributeString("mobile1", contact.Mobile1.Value);
                                writer.WriteAttributeString("mobile2", contact.Mobile2.Value);
                                writer.WriteAttributeString("mobile3", contact.Mobile3.Value);
                                writer.WriteAttributeString("telbusiness", contact.WorkPhone.Value);
                                writer.WriteAttributeString("telhome", contact.HomePhone.Value);
                                writer.WriteAttributeString("email", contact.Email.Value);
                                writer.WriteAttributeString("job-title", contact.JobTitle.Value);
                                writer.WriteAttributeString("company", contact.Company.Value);
                                writer.WriteAttributeString("companyaddress", contact.CompanyAddress.Value);
                                writer.WriteAttributeString("homeaddress", contact.HomeAddress.Value);
                                writer.WriteEndElement();
                            }
                            break;
                    }
                }
                writer.WriteEndElement();
            };
            // Nothing to send; returns before any request is built and without raising either
            // operation.
            if (contacts == null || contacts.Count == 0)
            {   //送的成员都没有昵称
                return;
            }


            SipRequest req = CreateSipRequest("S");

            req.Message.AddHeader(new SipcEventHeader("SetAddressListV4"));

            if (oplist[0] == null)
                oplist[0] = new AsyncBizOperation();
            if (oplist[1] == null)
                oplist[1] = new AsyncBizOperation();

            // Only the contacts actually written into the request are kept, in request order,
            // so the response handler can match entries to them by position.
            var op = new OperateParam(sentContacts, type);
            // Stored on the caller's op, so each batch replaces the previous batch's parameters;
            // the reply handler reads them from op, which holds because the next batch is only
            // sent after this one's result is raised.
            oplist[0].ContextForBiz = op;
            // The reply handler recovers op and subOp from the request context by position.
            req.Context = oplist;
            // Reset so that count reflects only the run of the delegate that follows.
            count = 0;
            StringWriter sw = new StringWriter();

            XmlHelper.CreateXmlWriterForSipRequest(sw, null, writeXmlAction);

            // Every contact was skipped, for example all adds without a name, so the request is
            // not sent and neither operation is raised.
            if (count == 0)
            {
                return;
            }
            req.Message.Body = sw.ToString();
            // A batch not answered (or not sent) fails as a refused one does: the caller's op hears it.
            ErrorHelper.HandleSendRequestErrorAndTimeout(req, _user, oplist[0], StringTable.MsgWaitResponseTimeout);

            // Per-entry results come back in finalResponseReceived_AsyncSetAddressList.
            req.FinalResponseReceived += finalResponseReceived_AsyncSetAddressList;
            SendSipMessage(req);

        }

        /// <summary>
        /// Pairs the contacts written into one request, in request order, with the action they were
        /// sent for.
        /// </summary>
        private class OperateParam
        {
            private IList<AddressBookContact> _ic;
            private AddressBookList.ActionType _type;

            public OperateParam(IList<AddressBookContact> ic, AddressBookList.ActionType type)
            {
                _ic = ic;
                _type = type;
            }

            public IList<AddressBookContact> Contacts
            {
                get
                {
                    return _ic;
                }
            }

            public AddressBookList.ActionType Type
            {
                get
                {
                    return _type;
                }
            }
        }

        /// <summary>
        /// 异步更新Contact，添加，删除风格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void finalResponseReceived_AsyncSetAddressList(object sender, SipResponseReceivedEventArgs e)
        {
            // An OK reply is applied entry by entry and saved; any other reply raises one error on
            // op and rolls back pending edits of the batch.
            SipResponse resp = e.Response;

            List<AsyncBizOperation> oplist = resp.Request.Context as List<AsyncBizOperation>;
            AsyncBizOperation op = oplist[0];
            AsyncBizOperation subOp = oplist[1];
            if (resp.IsOK)
            {
                try
                {
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(e.Response.Message.Body.Trim());
                    XmlNode contactsNode = doc.DocumentElement.SelectSingleNode("contacts");
                    // Without parameters nothing is parsed or saved and neither operation is
                    // raised.
                    OperateParam param = op.ContextForBiz as OperateParam;
                    if (param != null)
                    {
                        ParseSetAddressBookXml(contactsNode, param, oplist);
                        SaveAddressBookToLocal();
                    }
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                }
            }
            else
            {
                // Maps the whole-request status to a message: 400 bad request, 500 internal server
                // error, 404 not found, 520 address-book limit, anything else unknown error. Only
                // op is raised, not subOp, so the chain in AsyncSetAddressListStep stops here.
                switch (resp.Message.StatusCode)
                {
                    case 400:
                        op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgBadRequest));
                        break;
                    case 500:
                        op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgSipRespInternalServerError));

                        break;
                    case 404:
                        op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgContactNotFound));
                        break;
                    case 520:
                        op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgAddressBookLimit));
                        break;
                    default:    //error
                        op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgUnknownError));
                        break;
                }

                OperateParam param = op.ContextForBiz as OperateParam;
                if (param != null)
                {
                    // Deletes change no local state before the reply, so only adds and updates are
                    // rolled back.
                    if (param.Type == ActionType.update || param.Type == ActionType.add)
                    {
                        foreach (AddressBookContact bookContact in param.Contacts)
                        {
                            bookContact.PersonalInfo.InnerResetProposedProperties();
                            // Undoes a bind change made before sending: a now-bound entry is
                            // unbound, an unbound one gets OriginalContact back. Example: a user
                            // bound before the request is set to null, and the flag is cleared.
                            if (bookContact.IsChangedBindRelation)
                            {
                                if (bookContact.Contact != null)
                                {
                                    bookContact.Contact = null;
                                }
                                else
                                {
                                    bookContact.Contact = bookContact.OriginalContact;
                                }
                                bookContact.IsChangedBindRelation = false;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 解析通讯录，包括新建、删除和修改
        /// </summary>
        /// <param name="node"></param>
        /// <param name="operate"></param>
        /// <param name="oplist"></param>
        private void ParseSetAddressBookXml(XmlNode node, AddressBookList.OperateParam operate, List<AsyncBizOperation> oplist)
        {
            // A null node, an empty version or an empty list returns without raising either
            // operation, which also stops further batches.
            if (node == null)
                return;

            try
            {
                String newVersion = XmlHelper.ReadXmlAttributeString(node, "version");
                if (newVersion.Length == 0)
                    return;   //非法版本，直接退出

                XmlNodeList contactList = node.SelectNodes("contact");

                if (contactList == null)
                    return;

                // Position into operate.Contacts, advanced once per reply entry.
                int index = 0;

                if (contactList.Count == 0)     //NULL
                    return;

                List<ZenmevioErrorEventArgs> listError = new List<ZenmevioErrorEventArgs>();

                AsyncBizOperation op = oplist[0];
                AsyncBizOperation subOp = oplist[1];
                List<ContactChangedEventArgs> cces = new List<ContactChangedEventArgs>();
                foreach (XmlNode contactItem in contactList)
                {
                    String id = XmlHelper.ReadXmlAttributeString(contactItem, "id");
                    // Read as nullable; an entry without status-code goes to the failure branch.
                    int? nullstatuscode = XmlHelper.ReadXmlAttributeInt32(contactItem, "status-code");
                    // This matches response entries to the request by position, so the server must
                    // return one entry per sent contact, in request order. Contacts skipped while
                    // writing the request (an add with no name, or a delete or update with no id
                    // or type) are not sent and are not in operate.Contacts either.
                    AddressBookContact queryparam = operate.Contacts[index];  //取出对应的请求数据

                    if (nullstatuscode == 200 && nullstatuscode != null)
                    {
                        switch (operate.Type)
                        {
                            case AddressBookList.ActionType.add:
                                // On an add, id "-1" skips the entry with nothing stored and
                                // nothing added to listError, so listError can end up shorter than
                                // the batch.
                                if (id == "-1")
                                {
                                    index++;
                                    continue;
                                }
                                queryparam.IsChangedBindRelation = false;

                                queryparam.Name = queryparam.Name.CloneWithUserSetValue(queryparam.Name.Value);
                                queryparam.Mobile1 = queryparam.Mobile1.CloneWithUserSetValue(queryparam.Mobile1.Value);
                                queryparam.Mobile2 = queryparam.Mobile2.CloneWithUserSetValue(queryparam.Mobile2.Value);
                                queryparam.Mobile3 = queryparam.Mobile3.CloneWithUserSetValue(queryparam.Mobile3.Value);
                                queryparam.WorkPhone = queryparam.WorkPhone.CloneWithUserSetValue(queryparam.WorkPhone.Value);
                                queryparam.HomePhone = queryparam.HomePhone.CloneWithUserSetValue(queryparam.HomePhone.Value);
                                queryparam.Email = queryparam.Email.CloneWithUserSetValue(queryparam.Email.Value);
                                queryparam.JobTitle = queryparam.JobTitle.CloneWithUserSetValue(queryparam.JobTitle.Value);
                                queryparam.Company = queryparam.Company.CloneWithUserSetValue(queryparam.Company.Value);
                                queryparam.CompanyAddress = queryparam.CompanyAddress.CloneWithUserSetValue(queryparam.CompanyAddress.Value);
                                queryparam.HomeAddress = queryparam.HomeAddress.CloneWithUserSetValue(queryparam.HomeAddress.Value);
                                // The server-assigned id becomes the key; Dictionary.Add throws on
                                // a duplicate id, and the outer catch then logs it, dropping the
                                // rest of the reply and both event lists.
                                queryparam.Id = id;
                                _contacts.Add(id, queryparam);

                                cces.Add(new ContactChangedEventArgs(queryparam, ContactEventType.Added));

                                // An empty message marks this entry as a success in the list
                                // passed to both operations.
                                listError.Add(new ZenmevioErrorEventArgs(string.Empty));

                                break;

                            case AddressBookList.ActionType.update:
                                // The stored entry is looked up by the reply's id and receives the
                                // values from the sent object, which may be a different instance;
                                // an unknown id adds nothing to listError.
                                AddressBookContact storedContact = FindContact(id);
                                if (storedContact == null)
                                    break;
                                storedContact.IsChangedBindRelation = false;
                                storedContact.Name = storedContact.Name.CloneWithUserSetValue(queryparam.Name.Value);
                                storedContact.Mobile1 = storedContact.Mobile1.CloneWithUserSetValue(queryparam.Mobile1.Value);
                                storedContact.Mobile2 = storedContact.Mobile2.CloneWithUserSetValue(queryparam.Mobile2.Value);
                                storedContact.Mobile3 = storedContact.Mobile3.CloneWithUserSetValue(queryparam.Mobile3.Value);
                                storedContact.WorkPhone = storedContact.WorkPhone.CloneWithUserSetValue(queryparam.WorkPhone.Value);
                                storedContact.HomePhone = storedContact.HomePhone.CloneWithUserSetValue(queryparam.HomePhone.Value);
                                storedContact.Email = storedContact.Email.CloneWithUserSetValue(queryparam.Email.Value);
                                storedContact.JobTitle = storedContact.JobTitle.CloneWithUserSetValue(queryparam.JobTitle.Value);
                                storedContact.Company = storedContact.Company.CloneWithUserSetValue(queryparam.Company.Value);
                                storedContact.CompanyAddress = storedContact.CompanyAddress.CloneWithUserSetValue(queryparam.CompanyAddress.Value);
                                storedContact.HomeAddress = storedContact.HomeAddress.CloneWithUserSetValue(queryparam.HomeAddress.Value);

                                cces.Add(new ContactChangedEventArgs(storedContact, ContactEventType.PropertiesChanged));
                                listError.Add(new ZenmevioErrorEventArgs(string.Empty));
                                break;

                            case AddressBookList.ActionType.delete:
                                // Removed only if still stored; a missing entry adds nothing to
                                // listError.
                                storedContact = FindContact(id);
                                if (storedContact == null)
                                    break;

                                _contacts.Remove(id);

                                cces.Add(new ContactChangedEventArgs(storedContact, ContactEventType.Deleted));

                                listError.Add(new ZenmevioErrorEventArgs(string.Empty));

                                break;


                            default:
                                break;
                        }

                    }
                    else
                    {
                        string errorString = string.Empty;
                        int? statusCode = XmlHelper.ReadXmlAttributeInt32(contactItem, "status-code");
                        // A throwaway entry carrying the sent name and first mobile, attached to
                        // the error so the receiver can tell which contact failed.
                        AddressBookContact contact = new AddressBookContact(_user, string.Empty);

                        contact.Name = contact.Name.CloneWithUserSetValue(queryparam.Name.Value);
                        contact.Mobile1 = contact.Mobile1.CloneWithUserSetValue(queryparam.Mobile1.Value);

                        // A missing status-code reaches the default case, where statusCode.Value
                        // throws; the outer catch logs it and neither operation is raised.
                        switch (statusCode)
                        {
                            case 400:
                                errorString = StringTable.MsgBadRequest;
                                listError.Add(new ZenmevioErrorEventArgs(StringTable.MsgBadRequest, string.Empty, null, statusCode.Value, contact));
                                break;
                            case 500:
                                errorString = StringTable.MsgSipRespInternalServerError;
                                listError.Add(new ZenmevioErrorEventArgs(StringTable.MsgSipRespInternalServerError, string.Empty, null, statusCode.Value, contact));
                                break;
                            case 404:
                                // A 404 means the server no longer has the entry, so it is removed
                                // locally and reported as a success with an empty message,
                                // whatever the action was.
                                AddressBookContact storedContact = FindContact(id);
                                if (storedContact == null)
                                {
                                    break;
                                }

                                _contacts.Remove(id);

                                cces.Add(new ContactChangedEventArgs(storedContact, ContactEventType.Deleted));

                                listError.Add(new ZenmevioErrorEventArgs(string.Empty));

                                break;
                            case 520:
                                errorString = StringTable.MsgAddressBookLimit;
                                listError.Add(new ZenmevioErrorEventArgs(StringTable.MsgAddressBookLimit, string.Empty, null, statusCode.Value, contact));
                                break;
                            default:    //error
                                errorString = StringTable.MsgUnknownError;
                                listError.Add(new ZenmevioErrorEventArgs(StringTable.MsgUnknownError, string.Empty, null, statusCode.Value, contact));
                                break;
                        }

                        if (operate != null) //清除新属性
                        {
                            // The same rollback as for a refused request: pending edits are
                            // discarded and a bind change is undone.
                            if (operate.Type == ActionType.update || operate.Type == ActionType.add)
                            {
                                if (queryparam != null)
                                {
                                    queryparam.PersonalInfo.InnerResetProposedProperties();
                                    if (queryparam.IsChangedBindRelation)
                                    {
                                        if (queryparam.Contact != null)
                                        {
                                            queryparam.Contact = null;
                                        }
                                        else
                                        {
                                            queryparam.Contact = queryparam.OriginalContact;
                                        }
                                        queryparam.IsChangedBindRelation = false;
                                    }
                                }
                            }
                        }
                    }
                    // If the reply has more entries than were sent, operate.Contacts[index]
                    // throws, the outer catch logs it, and no events are raised.
                    index++;
                }
                // Version advances only after every entry was handled without an exception.
                this.Version = newVersion;
                if (cces != null && cces.Count > 0)
                {
                    // All changes of this reply are queued in one call, so listeners get one
                    // ContactsChanged unless updates are suspended.
                    InnerOnContactChangeds(cces);
                }
                // Both get the same list; subOp is the batch-local operation
                // AsyncSetAddressListStep listens to before sending the next batch.
                op.FireZenmevioErrorListInUiThread(listError);
                subOp.FireZenmevioErrorListInUiThread(listError);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Contact改变的处理
        /// </summary>
        public event EventHandler<ContactsChangedEventArgs> ContactsChanged;

        /// <summary>
        /// Queues e, skipping null, then, if updates are not suspended, moves the whole queue into
        /// one ContactsChangedEventArgs and raises it on the UI thread. A null argument therefore
        /// only flushes.
        /// </summary>
        internal void InnerOnContactChanged(ContactChangedEventArgs e)
        {
            if (e != null)
            {
                lock (_contactChangedEventArgsCol)
                {
                    _contactChangedEventArgsCol.Add(e);
                }
            }

            // _suspendCount is read without the lock; the queue itself is guarded by locking the
            // list.
            if (_suspendCount <= 0)
            {
                ContactsChangedEventArgs ce = new ContactsChangedEventArgs();
                lock (_contactChangedEventArgsCol)
                {
                    // Nothing queued means no event, for example a ResumeUpdate with no pending
                    // changes.
                    if (_contactChangedEventArgsCol.Count <= 0)
                        return;
                    ce.ContactChangedEventArgsCollection.AddRange(_contactChangedEventArgsCol);
                    _contactChangedEventArgsCol.Clear();

                }
                // Raised after the lock is released, so handlers cannot hold up other threads
                // queueing events.
                FuncDispatcher.InvokeEventHandlerInUiThread(this, ContactsChanged, ce);
            }

        }

        /// <summary>
        /// List form of InnerOnContactChanged: all given events are queued under one lock and, when
        /// not suspended, flushed as one ContactsChanged event.
        /// </summary>
        internal void InnerOnContactChangeds(List<ContactChangedEventArgs> list)
        {


            if (list != null)
            {
                lock (_contactChangedEventArgsCol)
                {
                    foreach (ContactChangedEventArgs o in list)
                    {
                        _contactChangedEventArgsCol.Add(o);
                    }
                }

            }

            if (_suspendCount <= 0)
            {
                ContactsChangedEventArgs ce = new ContactsChangedEventArgs();
                lock (_contactChangedEventArgsCol)
                {
                    if (_contactChangedEventArgsCol.Count <= 0)
                        return;
                    ce.ContactChangedEventArgsCollection.AddRange(_contactChangedEventArgsCol);
                    _contactChangedEventArgsCol.Clear();

                }
                FuncDispatcher.InvokeEventHandlerInUiThread(this, ContactsChanged, ce);
            }

        }
        #region 操作类型

        /// <summary>
        /// The numeric values are sent as the action attribute of SetAddressListV4 requests.
        /// </summary>
        public enum ActionType
        {
            /// <summary>
            /// 添加
            /// </summary>
            add = 1,
            /// <summary>
            /// 修改
            /// </summary>
            update = 2,
            /// <summary>
            /// 删除
            /// </summary>
            delete = 3
        }

        #endregion


        #region 停止提醒

        /// <summary>
        /// Calls nest: two SuspendUpdate calls need two ResumeUpdate calls. Example: suspend,
        /// suspend, resume leaves 1 and events stay queued; one more resume reaches 0 and flushes
        /// them.
        /// </summary>
        public void SuspendUpdate()
        {
            _suspendCount++;
        }

        public void ResumeUpdate()
        {
            // Extra resumes push the count below zero; the flush test is count <= 0, so events are
            // still raised.
            _suspendCount--;
            InnerOnContactChanged(null);
        }

        /// <summary>
        /// Ends every level of suspension at once and flushes; a ResumeUpdate still owed by an
        /// outer caller then drives the count negative.
        /// </summary>
        public void ForceUpdate()
        {
            _suspendCount = 0;
            this.InnerOnContactChanged(null);

        }
        #endregion
        /// <summary>
        /// Change events waiting to be raised together; always accessed under a lock on the list
        /// itself.
        /// </summary>
        private List<ContactChangedEventArgs> _contactChangedEventArgsCol;

        #endregion
        /// <summary>
        /// Suspension depth; events are raised only while it is zero or less.
        /// </summary>
        private int _suspendCount;

        #region private
        /// <summary>
        /// Created empty in the constructor and filled by the status and service handlers.
        /// </summary>
        private ContactGroupCollection _groups;
        #endregion
    }
}
