/*
 * Extends the contact list with the V3 protocol. Each override falls back to the base behavior
 * when IsV3Protocol is off. It keeps an allow list of URIs: the list is read from the contact-list
 * XML, written back through the extended XML, updated by compact-list notifications and saved to
 * file. Presence subscription is batched. A dictionary maps each URI to a type bitmask, and SUB
 * requests of at most 300 entries go out on one call id with a rising CSeq. Each response triggers
 * the next batch until none remain, and then the caller's operation is completed. Each subscribe
 * response also registers a one-shot timer that fetches info for contacts still lacking it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Zenmevio.Client;
using Zenmevio.Client.Data;
using Zenmevio.Client.Base;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using Zenmevio.Data;
using Zenmevio.Common;

namespace WelreTia
{
    public class ContactListV3 : ContactList
    {
        #region declaration

        /// <summary>
        /// With _subCallId, -1 means no SUB request has been sent yet. After the first request,
        /// both hold that request's call id and CSeq so later batches continue the same call.
        /// </summary>
        private int _subCSeq = -1;
        private long _subCallId = -1;
        /// <summary>
        /// The largest number of entries in one SUB body. It is also passed to GlobalTimer.Register
        /// when the info fetch is scheduled.
        /// </summary>
        private const int MaxSubCount = 300;

        /// <summary>
        /// One entry in the subscription plan: a URI, its type bitmask, and _isSub. _isSub turns
        /// true once the entry has been put into a batch, and it is the only field that changes
        /// after construction.
        /// </summary>
        private class SubInfo
        {
            readonly string _uri;
            readonly byte _type;
            public bool _isSub;
            public SubInfo(string uri, byte type, bool isSub)
            {
                _uri = uri;
                _type = type;
                _isSub = isSub;
            }
            public SubInfo(byte type)
            {
                _uri = string.Empty;
                _type = type;
                _isSub = false;
            }
            public string uri
            {
                get { return _uri; }
            }
            public byte type
            {
                get { return _type; }
            }
        }

        //<allow-list>
        //<contact uri='000'/>
        //</allow-list>
        List<string> _allowList;

        /// <summary>
        /// 保存管理要订阅的列表
        /// 
        /// 客户端维护联系人状态订阅列表，并且要把他和联系人和黑名单allow名单同步。
        /// </summary>
        Dictionary<string, SubInfo> lstSubscribe;

        #endregion

        /// <summary>
        /// Subscribes to the owner's SIP notifications for the lifetime of this list, so compact
        /// and ForceSubscribe events reach this instance.
        /// </summary>
        public ContactListV3(User owner)
            : base(owner)
        {
            _allowList = new List<string>();

            owner.SipNotifyReceived += owner_SipNotifyReceived;
        }

        /// <summary>
        /// The setter replaces the list instance. Every method here reads _allowList at call time,
        /// so they all use the new list.
        /// </summary>
        public List<string> AllowList
        {
            get { return _allowList; }
            set { _allowList = value; }
        }

        /// <summary>
        /// Example: with withVersion true, a Version of "5" and no forced refresh, the contacts
        /// element carries version="5". When the refresh is forced, the attribute is left out
        /// whatever the other values are.
        /// </summary>
        protected override string GenerateGetContactListXmlBody(bool withVersion)
        {
            if (!Owner.Configuration.SystemSetting.IsV3Protocol)
                return base.GenerateGetContactListXmlBody(withVersion);

            StringWriter sw = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(sw, withVersion, delegate(XmlWriter writer, object context)
            {
                bool _withVersion = (bool)context;

                writer.WriteStartElement("contacts");
                if (!Owner.ForceGetIgnoreLocalVersion)
                {
                    if (_withVersion && Version.Length > 0)
                        writer.WriteAttributeString("version", Version);
                }

                writer.WriteStartElement("buddy-lists");
                writer.WriteEndElement();

                writer.WriteStartElement("buddies");
                writer.WriteAttributeString("attributes", "all");
                writer.WriteEndElement();

                writer.WriteStartElement("mobile-buddies");
                writer.WriteAttributeString("attributes", "all");
                writer.WriteEndElement();

                writer.WriteStartElement("chat-friends");
                writer.WriteEndElement();

                writer.WriteStartElement("blacklist");
                writer.WriteEndElement();

                writer.WriteStartElement("allow-list");
                writer.WriteEndElement();

                writer.WriteEndElement();
            });
            string request = sw.ToString();

            return request;
        }

        internal override void ParseContactListXml(XmlNode node)
        {
            // The base parse runs first, then the allow list is rebuilt from the same node.
            base.ParseContactListXml(node);
            ParseAllowList(node);
        }

        private void ParseAllowList(XmlNode node)
        {
            try
            {
                // Clearing first makes the list mirror the latest XML. Entries with an empty uri
                // are skipped, and duplicate entries are not filtered here.
                _allowList.Clear();

                XmlNodeList lstAllowNodes = node.SelectNodes("allow-list/contact");
                foreach (XmlNode child in lstAllowNodes)
                {
                    string uri = XmlHelper.ReadXmlAttributeString(child, "uri");
                    if (!string.IsNullOrEmpty(uri))
                    {
                        _allowList.Add(uri);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure part-way leaves the entries read so far. The error is only logged.
                ClientLogger.WriteException(ex);
            }
        }

        internal override bool AsyncSubscribePresenceBatchAll(bool isSub, AsyncBizOperation op)
        {
            if (!Owner.Configuration.SystemSetting.IsV3Protocol)
                return base.AsyncSubscribePresenceBatchAll(isSub, op);

            // On V3, an unsubscribe request sends nothing and reports success straight away.
            if (!isSub)
            {
                op.FireSuccessedInUiThread(EventArgs.Empty);
                return true;
            }

            AsyncSubscribeContacts(op);
            return true;
        }

        internal override bool AsyncSubscribePresence(bool isSub, Contact contact, AsyncBizOperation op, params string[] subExtendedContent)
        {
            if (!Owner.Configuration.SystemSetting.IsV3Protocol)
                return base.AsyncSubscribePresence(isSub, contact, op, subExtendedContent);

            // On V3, a single-contact subscribe sends no request. It reports success at once.
            op.FireSuccessedInUiThread(EventArgs.Empty);
            return true;
        }

        /// <summary>
        /// 批量订阅联系人在线状态
        /// </summary>
        private void AsyncSubscribeContacts(AsyncBizOperation op)
        {
            // Starts a fresh run: the subscription plan is rebuilt before the first batch.
            AsyncSubscribeContacts(true, op);
        }

        /// <summary>
        /// Sends the next batch of up to 300 not-yet-sent entries and marks them as sent. Example:
        /// with 650 entries, the rounds send 300, 300 and 50. A fourth round finds none left,
        /// completes op if it is set and drops the plan. The follow-up round starts from opTmp's
        /// handlers.
        /// </summary>
        private void AsyncSubscribeContacts(bool init, AsyncBizOperation op)
        {
            if (init)
            {
                lstSubscribe = GetSubscirbeList();
            }

            List<SubInfo> subinfo = new List<SubInfo>();
            foreach (KeyValuePair<string, SubInfo> item in lstSubscribe)
            {
                if (!item.Value._isSub)
                {
                    subinfo.Add(new SubInfo(item.Key, item.Value.type, true));
                    item.Value._isSub = true;
                    if (subinfo.Count >= MaxSubCount)
                        break;
                }
            }

            // Also covers a plan with nothing to send. op is null when the run was started by a
            // ForceSubscribe notification.
            if (subinfo.Count == 0)
            {
                if (op != null)
                {
                    op.FireSuccessedInUiThread(EventArgs.Empty);
                }
                lstSubscribe = null;
                return;
            }

            AsyncBizOperation opTmp = new AsyncBizOperation();
            // After an error, the next batch is sent only while the owner is online. Otherwise the
            // run stops without reaching the final round that completes op.
            opTmp.ZenmevioError += delegate(object sender, ZenmevioErrorEventArgs error_e)
            {
                if (Owner.Status == UserAccountStatus.Online)
                    AsyncSubscribeContacts(false,op);
            };
            // req_FinalResponseReceived completes opTmp for any final response, OK or not, so a
            // rejected batch still moves on to the next one.
            opTmp.Successed += delegate(object sender, EventArgs success_e)
            {
                AsyncSubscribeContacts(false, op);
            };
            AsyncSubscribeContacts(opTmp, subinfo);
        }

        private void AsyncSubscribeContacts(AsyncBizOperation op, IEnumerable<SubInfo> subinfo)
        {
            try
            {
                SipRequest req;
                // The first request opens a new call. Later requests reuse the stored call id with
                // CSeq raised by one, for example CSeq 1, then 2, then 3.
                if (_subCallId == -1)
                    req = CreateSipRequest("SUB");
                else
                    req = CreateSipRequest("SUB", _subCallId, ++_subCSeq);
                req.Message.AddHeader(new SipcEventHeader("compactlist"));
                // Stores the values actually used, so the next batch continues from them.
                _subCallId = req.Message.CallId.CallId; _subCSeq = req.Message.CSeq.Number;

                using (StringWriter sw = new StringWriter())
                {
                    XmlHelper.CreateXmlWriterForSipMessage(sw, null, delegate(XmlWriter writer, object context)
                    {
                        writer.WriteStartElement("subscription");
                        writer.WriteStartElement("contacts");
                        foreach (SubInfo item in subinfo)
                        {
                            //<contact uri='xxx' type='' />
                            writer.WriteStartElement("contact");
                            writer.WriteAttributeString("uri", item.uri);
                            writer.WriteAttributeString("type", item.type.ToString());
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }, "args");
                    req.Message.Body = sw.ToString();
                }
                req.Context = op;
                // Hooks the send-error and timeout handling onto req for this batch's op before
                // the final-response handler is attached and the message is sent.
                ErrorHelper.HandleSendRequestErrorAndTimeout(req, Owner, op, "订阅联系人失败!");
                req.FinalResponseReceived += req_FinalResponseReceived;
                SendSipMessage(req);
            }
            catch (Exception error)
            {
                // Exceptions never leave this method. They are only logged, so a failure here
                // sends no request and no handler fires to continue the batch run.
                if (op == null)
                    ClientLogger.WriteException("op == null", error);
                if (subinfo == null)
                    ClientLogger.WriteException("subinfo == null", error);
                else
                    ClientLogger.WriteException(error);
            }
        }

        void req_FinalResponseReceived(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse resp = e.Response;
            AsyncBizOperation op = e.Response.Request.Context as AsyncBizOperation;

            // Replaced only while the value is 120 or less. The value comes from the Expires
            // header, or is 25200 when the header is absent. Example: after ContactListAction sets
            // 120, a response with Expires 3600 makes it 3600, and later responses leave it alone.
            if (this.SubscribeExpiredSeconds <= 120)
                this.SubscribeExpiredSeconds
                    = (resp.Message.Expires == null ? 25200 : resp.Message.Expires.Seconds);
            if (op != null)
                op.FireSuccessedInUiThread(EventArgs.Empty);

            // Registered after every subscribe response. The handler unregisters itself after its
            // first run.
            GlobalTimer.Register(GetContactsInfo_Needed, MaxSubCount);            

            if (!resp.IsOK)
            {
                LogHelper.LogReceivedSipMessage(resp);
            }
        }

        private void GetContactsInfo_Needed(object sender, EventArgs e)
        {
            ContactCollection need = new ContactCollection();
            lock (Contacts.SyncRoot)
            {
                // Collects contacts that are SMS-offline, or online while their Provision value is
                // still 0. The contact set is locked while it is read.
                foreach (Contact item in Contacts)
                {
                    //1.非premium的，SMS（但是没有权限信息）
                    //2.已经全部登录的联系人，但是权限未获取（仅登录时需要）
                    if (item.Presence.IsSmsOffline
                        || (item.Presence.IsOnline && item.PersonalInfo.Provision == 0))
                    {
                        need.Add(item);
                    }
                }
            }

            // Asks for the same fields as the batch fetch below, plus user-id, and passes a new
            // operation with no caller waiting on it.
            AsyncGetContactsInfo(need, new AsyncBizOperation(), null, false,
                "provisioning", "impresa", "mobile-no", "nickname", "name", "gender", "portrait-crc", "ivr-enabled", "user-id");

            GlobalTimer.Unregister(GetContactsInfo_Needed);
        }

        private Dictionary<string, SubInfo> GetSubscirbeList()
        {
            Dictionary<string, SubInfo> temp = new Dictionary<string, SubInfo>();

            // The owner's own URI is always the first entry, with type 3. If a contact has the
            // same raw URI, Dictionary.Add throws ArgumentException.
            temp.Add(Owner.Uri.Raw, new SubInfo(3));

            //contact
            lock (Contacts.SyncRoot)
            {
                foreach (Contact item in Contacts)
                {
                    if (item.CanSubscribedPresence)
                    {
                        // Starts at 1 for a subscribable contact. Allow-list membership adds 2 and
                        // blacklist membership adds 4. A non-blacklisted IVR contact is set to 3.
                        // Examples: allowed and blacklisted gives 7; blacklisted only gives 5; IVR
                        // in or out of the allow list gives 3.
                        byte _type = 1;
                        if (_allowList.Contains(item.Uri.Raw))
                            _type += 2;
                        if (Owner.BlackList.Contains(item.Uri))
                            _type += 4;
                        else if (item.Type == ContactType.IVR)
                            _type = 3;//IVR是订阅的。

                        temp.Add(item.Uri.Raw, new SubInfo(_type));
                    }
                }
            }
            //黑名单
            foreach (IicUri item in Owner.BlackList)
            {
                // Adds blacklisted URIs that are not contacts. They start at 4, plus 2 if allowed,
                // so the result is 4 or 6.
                if (!temp.ContainsKey(item.Raw))
                {
                    byte _type = 4;
                    if (_allowList.Contains(item.Raw))
                        _type += 2;
                    temp.Add(item.Raw, new SubInfo(_type));
                }
            }
            //只在Allow里面有的联系人，应该不存在的
            foreach (string item in _allowList)
            {
                // Adds URIs found only in the allow list. They start at 2, plus 4 if blacklisted;
                // since the blacklist loop already took those, this is normally 2.
                if (!temp.ContainsKey(item))
                {
                    byte _type = 2;
                    if (Owner.BlackList.Contains(new IicUri(item)))
                        _type += 4;
                    temp.Add(item, new SubInfo(_type));
                }
            }

            return temp;
        }

        internal override bool AsyncGetContactsInfoBatchAll(AsyncBizOperation op)
        {
            if (!Owner.Configuration.SystemSetting.IsV3Protocol)
                return base.AsyncGetContactsInfoBatchAll(op);

            //只能取得版本是unknown状态的信息，1，尚未获取的联系人信息；2，登录后，上下线的联系人
            ContactCollection contacts = new ContactCollection();
            // Selects contacts whose info has not been fetched and whose PersonalInfo version is
            // empty.
            lock (Contacts.SyncRoot)
            {
                foreach (Contact item in Contacts)
                {
                    if (!item.BeenGetContactInfo && string.IsNullOrEmpty(item.PersonalInfo.Version))
                    {
                        contacts.Add(item);
                    }
                }
            }

            return AsyncGetContactsInfoBatchAll(contacts, op,
                "provisioning", "impresa", "mobile-no", "nickname", "name", "gender", "portrait-crc", "ivr-enabled");
        }

        protected override void GenerateExtendContactListXmlString(XmlTextWriter writer)
        {
            if (!Owner.Configuration.SystemSetting.IsV3Protocol)
            {
                base.GenerateExtendContactListXmlString(writer);
                return;
            }

            //<allow-list>
            //<contact uri='000'/>
            //</allow-list>
            writer.WriteStartElement("allow-list");
            // Writes one contact element per allow-list URI, in list order. An empty list still
            // writes an empty allow-list element.
            foreach (string item in _allowList)
            {
                writer.WriteStartElement("contact");
                writer.WriteAttributeString("uri", item);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        void owner_SipNotifyReceived(object sender, SipRequestReceivedEventArgs e)
        {
            SipRequest req = e.Request;

            if (req.Message.Event == null || req.Message.Event.Name == null)
                return;

            // Only compact and ForceSubscribe are handled. ForceSubscribe rebuilds the plan and
            // subscribes again with no caller operation.
            switch (req.Message.Event.Value)
            {
                case "compact":
                    notify_CompactEvent(req);
                    break;
                case "ForceSubscribe":
                    AsyncSubscribeContacts(null);
                    break;
                default:
                    break;
            }
        }

        void notify_CompactEvent(SipRequest req)
        {
            XmlDocument doc = new XmlDocument();
            // A body that is not valid XML throws from LoadXml. There is no catch in this method.
            doc.LoadXml(req.Message.Body);

            string xpath = string.Format(@"{0}/{1}",
                "events", "event");
            XmlNodeList events = doc.SelectNodes(xpath);

            foreach (XmlNode ev in events)
            {
                string type = XmlHelper.ReadXmlAttributeString(ev, "type");
                // Events with zero children, or more than one, are logged and skipped, so
                // HandleCompactListChanged always sees exactly one child.
                if (ev.ChildNodes.Count != 1)
                {
                    Utils.ClientLogger.WriteBizOperation("notify_CompactEvent",
                        "node childcount>1" + ev.ToString());
                    continue;
                }
                switch (type)
                {
                    case "CompactListChanged":
                        HandleCompactListChanged(ev);
                        break;
                    default:
                        break;
                }
            }
        }

        private void HandleCompactListChanged(XmlNode node)
        {
            if (!Owner.Configuration.SystemSetting.IsV3Protocol)
                return;
            try
            {
                const byte _type = 2;//allow-list
                // Bit 2 of each contact's type decides allow-list membership. Example: type "6"
                // gives 6 & 2 = 2, so the URI is added; type "5" gives 0, so it is removed. After
                // the loop, the contact list is saved to file.
                foreach (XmlNode content in node.ChildNodes)//contact node
                {
                    // A missing uri or type attribute, or a type that does not fit a byte, throws
                    // here. The catch logs it and skips the remaining children and the save.
                    string uri = content.Attributes["uri"].Value;
                    byte type = Convert.ToByte(content.Attributes["type"].Value);
                    if ((_type & type) == _type)
                    {
                        if (!string.IsNullOrEmpty(uri) && !_allowList.Contains(uri))
                        {
                            _allowList.Add(uri);
                        }
                    }
                    else if (!string.IsNullOrEmpty(uri) && _allowList.Contains(uri))
                    {
                        _allowList.Remove(uri);
                    }
                }
                //保存文件
                SaveContactListXml();
            }
            catch (Exception error)
            {
                Utils.ClientLogger.WriteException(error);
            }
        }

        /// <summary>
        /// Changes only the in-memory list. No request is sent and no file is saved here, and an
        /// empty or duplicate URI is ignored.
        /// </summary>
        public override void AddToAllowList(Contact contact)
        {
            if (!Owner.Configuration.SystemSetting.IsV3Protocol)
                return;
            if (contact == null)
                return;
            string uri = contact.Uri.Raw;
            if (!string.IsNullOrEmpty(uri) && !_allowList.Contains(uri))
            {
                _allowList.Add(uri);
            }
        }

        /// <summary>
        /// Removes the contact's URI from the in-memory list only. No request is sent and nothing
        /// is saved here.
        /// </summary>
        public override void RemoveFromAllowList(Contact contact)
        {
            if (!Owner.Configuration.SystemSetting.IsV3Protocol)
                return;
            if (contact == null)
                return;
            string uri = contact.Uri.Raw;
            if (!string.IsNullOrEmpty(uri) && _allowList.Contains(uri))
            {
                _allowList.Remove(uri);
            }
        }
    }
}
