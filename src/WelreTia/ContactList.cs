/*
 * Keeps the signed-in user's contact list in memory, split into groups, typed contact collections,
 * strangers and recent buddies, and keeps it in step with the server through request and notify
 * messages. Each Async method checks its input, writes an XML body with XmlHelper, attaches a
 * final-response handler and sends. The handler parses the reply, updates the collections, sets
 * Version and calls SaveContactListXml. Server notifications arrive through the SipNotifyReceived
 * subscription made in the constructor. Change events pass through InnerOnContactChanged, which
 * buffers them while SuspendUpdate calls are open and then raises one ContactsChanged on the UI
 * thread.
 */
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using Zenmevio.Client.Data;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
using Zenmevio.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Xml;
using Zenmevio.Client;

namespace WelreTia
{
    /// <summary>
    /// ISuspendable is met by SuspendUpdate and ResumeUpdate further down; the Suspender blocks in
    /// the parsers call them around each batch of changes. Clear returns an instance to its empty
    /// state, so one object can serve one login after another. Most methods reach the owning user
    /// through Owner for sending, error reporting, the blacklist and persistence.
    /// </summary>
    public class ContactList : UserItemBase, ISuspendable
    {
        /// <summary>
        /// RECENTBUDDIES_MAXCOUNT limits the recent list. The two FREQUENCY_GROW values are the
        /// weights added per sent and received message.
        /// </summary>
        private const int SUBCOUNT = 100;
        private const int GETCONTACTSINFO_COUNT = 20;
        private const int RECENTBUDDIES_MAXCOUNT = 3;
        private const int FREQUENCY_GROW_SENDMSG = 15;
        private const int FREQUENCY_GROW_RECVMSG = 10;

        private long _notifyCallId;
        private string _notifyCSeq;
        private DateTime addBuddyTime;
        /// <summary>
        /// AsyncBatchAddBuddy raises this flag just before its request goes out. Whichever of the
        /// timeout handler, the send-failure handler or the final-response handler runs lowers it
        /// again. It is protected, so derived classes can read it while a batch add is outstanding.
        /// </summary>
        protected bool IsImportBuddyProcessing;
        /// <summary>
        /// Starts empty and is reset to empty by Clear. Successful server replies and notifications
        /// assign it through Version. generateContactListXmlString writes it twice: as the
        /// contact-list-version attribute and as the version of the verify-contact element.
        /// </summary>
        private string _version = string.Empty;
        /// <summary>
        /// Changed only through the PresenceVersion setter, which never lowers it, and reset to 0
        /// by Clear. generateContactListXmlString stores it as the presenceversion attribute of
        /// contact-list.
        /// </summary>
        private long _presenceVersion = 0;
        /// <summary>
        /// Backing store for Groups; every read of Groups sets Sorted to true before handing it
        /// out. Group id -1 is the chat-friend group, which is created on demand and left out when
        /// the list is saved.
        /// </summary>
        private ContactGroupCollection _groups;
        /// <summary>
        /// Holds every contact that belongs to the list, whatever its type. Buddies, MobileBuddies,
        /// ChatFriends and Robots hold subsets of the same objects. AddContact and RemoveContact
        /// keep all of them in step, so code that edits one collection directly must edit the
        /// matching others too.
        /// </summary>
        private ContactCollection _contacts;
        /// <summary>
        /// Users that are known but not on the list. FindOrCreateContact adds to it, RemoveContact
        /// turns a removed contact into one, and AddContact takes the matching entry out when that
        /// user joins the list.
        /// </summary>
        private ContactCollection _strangers;
        private ContactCollection _buddies;
        private ContactCollection _mobileBuddies;
        private ContactCollection _chatFriends;
        private ContactCollection _robots;
        private ContactCollection _newContactsAddByMobileNo;
        /// <summary>
        /// Created on first read of RecentBuddies. UpdateRecentBuddies keeps it at most
        /// RECENTBUDDIES_MAXCOUNT long with the newest contact last, and loadRecentBuddiesLocal
        /// appends the entries found in the local store.
        /// </summary>
        private List<Contact> _recentBuddies;
        /// <summary>
        /// Nesting depth of SuspendUpdate calls. InnerOnContactChanged only buffers while it is
        /// above zero; ResumeUpdate lowers it by one, while ForceUpdate and Clear set it straight
        /// back to 0.
        /// </summary>
        private int _suspendCount;
        /// <summary>
        /// Created on first read of PenddingAddBuddyRequestUri and set back to null by Clear.
        /// finalResponseReceived_AddBuddyRequest takes a uri off it when the reply for that uri
        /// arrives, whatever the reply says.
        /// </summary>
        private List<IicUri> _penddingAddBuddyRequestUri;     //[Ticket 2817]
        /// <summary>
        /// Set by ParseVerifyNode from the contacts-count attribute of the cached verify-contact
        /// element; stays 0 when that attribute is missing or not a number.
        /// </summary>
        private int _contactsCountFromLocal;
        /// <summary>
        /// Three states: null after Clear, false after loadRecentBuddiesLocal fails, and otherwise
        /// whatever was last assigned.
        /// </summary>
        private bool? _hasLoadLocalStroage;
        /// <summary>
        /// Buffer of change events waiting for the next flush in InnerOnContactChanged. Every add,
        /// copy and clear locks on the list itself, and Clear empties it between sessions.
        /// </summary>
        private List<ContactChangedEventArgs> _contactChangedEventArgsCol;

        /// <summary>
        /// Every parameter is ignored, because the body is a single throw. A caller gets an
        /// exception and never a return value, and no request is built or sent.
        /// </summary>
        public bool AsyncAddBuddy(string picID, string picValue, bool isByMobileNo, string id, string domain,
            int? targetGroupId, string localName, AddBuddyExtraData extraData, bool sendRequestAgain, bool copyWhenExist, bool? invite, int? invitePraseID, AsyncBizOperation op)
        {
            // This overload always throws; callers must use AsyncAddBuddyV4.
            throw new Exception("v4不再支持此协议，请使用AsyncAddBuddyV4");
        }

        /// <summary>
        /// 异步批量添加好友
        /// </summary>
        /// <param name="picID">验证码ID</param>
        /// <param name="picValue">验证码值</param>
        /// <param name="buddies">添加好友的参数列表</param>
        /// <param name="op">操作上下文</param>
        /// <returns></returns>
        public bool AsyncBatchAddBuddy(string picID, string picValue, ICollection<AddBuddyInfo> buddies, AsyncBizOperation op)
        {
            // An empty batch fires an error and returns false without sending anything.
            if (buddies.Count == 0)
            {
                // Errors are routed through Owner together with op. The false return tells the
                // caller that nothing was sent, so no response handler will run for this call and
                // the import flag stays as it was.
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactList.AddBuddyNumberIsZero), op);
                return false;
            }

            // Each entry is checked and given its Uri in this loop. The loop stops at the first
            // bad entry, so entries checked before it keep the Uri just assigned even though the
            // whole batch is then rejected.
            foreach (AddBuddyInfo info in buddies)
            {
                // The protocol needs at least one of mobile number and sid. When both are given,
                // the mobile number wins and becomes a tel uri.
                if (String.IsNullOrEmpty(info.MobileNo) && String.IsNullOrEmpty(info.Sid))  //信令要求手机号和sid至少要有一个不为空。
                {
                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactList.BothMobileNoAndSidAreNull), op);
                    return false;
                }

                if (!string.IsNullOrEmpty(info.MobileNo))
                {
                    // For a mobile number the Sid field is not read at all, so an entry that has
                    // both a number and an unusable sid still passes this step.
                    info.Uri = IicUri.CreateTelUri(info.MobileNo);
                }
                else
                {
                    // A sid that is not numeric is reported as invalid.
                    long sid;
                    // For example, a Sid of "123456" parses and becomes a sid uri, while "12ab"
                    // fails here, raises MobileNoOrSidIsInvalid with both fields in the text, and
                    // ends the method.
                    if (!long.TryParse(info.Sid, out sid))
                    {
                        string sidError = string.Format(Zenmevio.Client.Resource.StringTable.ContactList.MobileNoOrSidIsInvalid, info.MobileNo, info.Sid);
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(sidError), op);
                        return false;
                    }
                    // The uri is built from the parsed number, not the text; for example, "007"
                    // becomes sid 7.
                    info.Uri = IicUri.CreateSidUri(sid);
                }

                // One invalid entry rejects the whole batch before anything is sent.
                if (!info.Uri.IsValid)
                {
                    // IsValid is checked after both branches, so a number that CreateTelUri
                    // accepts but marks as invalid is caught here with the same message as a bad
                    // sid.
                    string error = string.Format(Zenmevio.Client.Resource.StringTable.ContactList.MobileNoOrSidIsInvalid, info.MobileNo, info.Sid);
                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(error), op);
                    return false;
                }
            }

            // The request is built only after every entry has passed, so a rejected batch leaves
            // no half-built request and no handlers attached.
            SipRequest req = CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("AddBuddyV4"));
            // The captcha header is added only when both the id and the answer are present.
            if (!string.IsNullOrEmpty(picValue) && !string.IsNullOrEmpty(picID))
            {
                // For example, picID "c1" and picValue "ab" give the header value Verify
                // algorithm="picc",chid="c1",response="ab". When either value is empty, no captcha
                // header is sent at all.
                string pic = string.Format("Verify algorithm=\"picc\",chid=\"{0}\",response=\"{1}\"", picID, picValue);

                req.Message.AddHeader(new SipcAuthorizationHeader(pic));
            }
            // finalResponseReceived_BatchAddBuddyRequest reads op back from Context, so it must be
            // set before sending; the two inline failure handlers use the captured op instead.
            req.Context = op;

            StringWriter sw = new StringWriter();
            // Writes one contacts/buddies element with a buddy child per entry, in the order the
            // collection enumerates. Only uri is written for every entry; each optional attribute
            // appears only when its value is set.
            XmlHelper.CreateXmlWriterForSipRequest(sw, null, delegate(XmlWriter writer, object context)
            {
                writer.WriteStartElement("contacts");
                writer.WriteStartElement("buddies");
                foreach (AddBuddyInfo info in buddies)
                {
                    writer.WriteStartElement("buddy");

                    writer.WriteAttributeString("uri", info.Uri.Raw);
                    if (!string.IsNullOrEmpty(info.DisplayName))
                    {
                        writer.WriteAttributeString("local-name", info.DisplayName);
                    }
                    if (!string.IsNullOrEmpty(info.BuddyLists))
                    {
                        writer.WriteAttributeString("buddy-lists", info.BuddyLists);
                    }
                    if (!string.IsNullOrEmpty(info.Desc))
                    {
                        writer.WriteAttributeString("desc", info.Desc);
                    }
                    // The expose attributes depend only on whether a mobile number was given, not
                    // on how the Uri was built.
                    if (!string.IsNullOrEmpty(info.MobileNo))
                    {
                        // Adding by mobile number always exposes both the mobile number and the
                        // name to the other side.
                        writer.WriteAttributeString("expose-mobile-no", "1");
                        writer.WriteAttributeString("expose-name", "1");
                    }
                    if (info.OnlineNotify != null)
                    {
                        writer.WriteAttributeString("online-notify", info.OnlineNotify.ToString());
                    }
                    if (info.PhraseID != null)
                    {
                        writer.WriteAttributeString("addbuddy-phrase-id", info.PhraseID.ToString());
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteEndElement();
            });
            // The body is fixed here, before any handler is attached; none of the handlers below
            // reads it again.
            req.Message.Body = sw.ToString();
            // Set before sending. It is cleared by the timeout handler, by the send-failure
            // handler, or in the finally block of the final-response handler.
            IsImportBuddyProcessing = true;
            // The shared timeout and send-error handling is attached first. The two delegates
            // below hook the same timeout and send-failure events to report on op and lower the
            // import flag.
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);

            // Both failure paths raise an error with empty text on op itself, so the caller sees a
            // failure without a message, and the import flag drops back to false.
            req.WaitResponseTimeout += delegate(object sender, EventArgs e)
            {
                op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(string.Empty));
                IsImportBuddyProcessing = false;
            };
            req.SendMessageFailed += delegate(object sender, FailedEventArgs e)
            {
                op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(string.Empty));
                IsImportBuddyProcessing = false;
            };
            // Only the final response decides the outcome; that handler also lowers the import
            // flag in its finally block.
            req.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponseReceived_BatchAddBuddyRequest);
            SendSipMessage(req);

            // True means only that the request was sent; the result arrives later through op, with
            // the per-buddy results in op.ContextForBiz on success.
            return true;
        }

        #region add buddy api

        /// <summary>
        /// Extra caller data for an add. Only WhoAmI is carried, and the 522 retry fills it from
        /// the desc attribute.
        /// </summary>
        public class AddBuddyExtraData
        {
            private string _whoAmI;

            public string WhoAmI
            {
                get { return _whoAmI; }
                set { _whoAmI = value; }
            }

        }

        /// <summary>
        /// Its only caller in this class is the 522 retry in finalResponseReceived_AddBuddyRequest,
        /// whose catch logs the exception and reports a generic add failure on the operation.
        /// </summary>
        private bool AsyncAddMobileBuddy(string picID, string picValue, string mobileNo, string localName, string targetGroupIdArr, bool invite, int? invitePhraseID, AddBuddyExtraData extraData, AsyncBizOperation op)
        {
            // Always throws, so every caller takes the exception path.
            throw new Exception("v4不再支持此协议，请使用AsyncAddBuddyV4");
        }

        #endregion

        #region add friend group

        /// <summary>
        /// Checks run in a fixed order: empty, too long, reserved name, duplicate. Each failure
        /// raises an error on op and returns false; true only means the CreateBuddyList request was
        /// sent. A null name throws at Trim before any check.
        /// </summary>
        public bool AsyncAddGroup(string name, AsyncBizOperation op)
        {
            // The name is trimmed before every check, so the 64-character limit and the duplicate
            // test apply to the trimmed text.
            name = name.Trim();         //[Ticket 10356]去掉首尾空格
            if (name.Length == 0)
            {
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactGroup.MsgAddGroupNameEmpty), op);
                return false;
            }
            // The limit counts UTF-16 characters of the trimmed name: a 64-character name passes
            // and a 65-character one fails.
            if (name.Length > 64)
            {
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactGroup.MsgAddGroupNameTooLong), op);
                return false;
            }
            // The chat-friend and ungrouped names are reserved for the fixed groups.
            if (name == Zenmevio.Client.Resource.StringTable.ContactGroup.ChatFriendGroup
                || name == Zenmevio.Client.Resource.StringTable.ContactGroup.UnGrouped)
            {
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactGroup.NotAllowFixedGroupName), op);
                return false;
            }
            // Duplicate names are checked against local groups only; the server may still refuse.
            lock (Owner.ContactList.Groups.SyncRoot)
            {
                foreach (ContactGroup group in Owner.ContactList.Groups)
                {
                    if (group.Name == name)
                    {
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactGroup.NotAllowSameName), op);
                        return false;
                    }
                }
            }

            // The CreateBuddyList request carries one buddy-list element whose name is the trimmed
            // text.
            SipRequest req = Owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("CreateBuddyList"));
            // The finalResponseReceived_AsyncAddGroup handler reads the trimmed name back from
            // here as the new group's name.
            op.ContextForBiz = name;
            req.Context = op;

            StringWriter sw = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(sw, null, delegate(XmlWriter writer, object context)
            {
                writer.WriteStartElement("contacts");
                writer.WriteStartElement("buddy-lists");
                writer.WriteStartElement("buddy-list");
                writer.WriteAttributeString("name", name);
                writer.WriteEndElement();
                writer.WriteEndElement();

                writer.WriteEndElement();
            });
            req.Message.Body = sw.ToString();

            // The writer is disposed only after the body string has been taken from it.
            sw.Dispose();

            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            // Attached after the shared timeout handling, so a reply of any status reaches
            // finalResponseReceived_AsyncAddGroup.
            req.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponseReceived_AsyncAddGroup);

            SendSipMessage(req);
            return true;
        }

        /// <summary>
        /// Runs on the final response to AsyncAddGroup. op and the group name come back from the
        /// request's Context and ContextForBiz, which AsyncAddGroup set. Each parse failure logs
        /// the message, raises MsgAddGroupFailed on op and returns without adding a group.
        /// </summary>
        private void finalResponseReceived_AsyncAddGroup(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse resp = e.Response;

            AsyncBizOperation op = (AsyncBizOperation)resp.Request.Context;

            string contextStr = (string)op.ContextForBiz;

            if (!resp.IsOK)
            {
                LogHelper.LogReceivedSipMessage(resp);

                // Only 520 gets its own message, for the group limit; 400, 500 and any other
                // status share the generic failure text.
                switch (resp.Message.StatusCode)
                {
                    case 400:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactGroup.MsgAddGroupFailed), op);
                        break;
                    case 500:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactGroup.MsgAddGroupFailed), op);
                        break;
                    case 520:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactGroup.MsgAddGroupFailed_ReachLimit), op);
                        break;
                    default:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactGroup.MsgAddGroupFailed), op);
                        break;
                }

                return;
            }

            // Success is fired before the body is checked. A malformed body then also fires an
            // error on the same operation.
            op.FireSuccessedInUiThread(EventArgs.Empty);

            XmlDocument xmlBody = new XmlDocument();
            // With XmlResolver set to null, no external entities or DTDs from server XML are
            // resolved. Every parser in this class does the same.
            xmlBody.XmlResolver = null;
            // The body is trimmed before loading, so surrounding whitespace from the server does
            // not break the parse; most other handlers in this class load the body as it is.
            xmlBody.LoadXml(resp.Message.Body.Trim());

            // contacts is looked up as a child of the document element, not as the root itself.
            XmlNode nodeContacts = xmlBody.DocumentElement.SelectSingleNode("contacts");
            if (nodeContacts == null)
            {
                LogHelper.LogFatalError("AsyncAddGroup,返回Contacts节点过多");
                LogHelper.LogReceivedSipMessage(resp);

                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactGroup.MsgAddGroupFailed), op);

                return;
            }

            XmlNode nodeBuddyLists = nodeContacts.SelectSingleNode("buddy-lists");
            if (nodeBuddyLists == null)
            {
                LogHelper.LogFatalError("AsyncAddGroup,返回NN_Buddy_Lists错误");
                LogHelper.LogReceivedSipMessage(resp);

                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactGroup.MsgAddGroupFailed), op);

                return;
            }

            XmlNode nodeBuddyList = nodeBuddyLists.SelectSingleNode("buddy-list");
            if (nodeBuddyList == null)
            {
                LogHelper.LogFatalError("AsyncAddGroup,返回NN_Buddy_List错误");
                LogHelper.LogReceivedSipMessage(resp);

                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactGroup.MsgAddGroupFailed), op);

                return;
            }

            // A missing id reads as the default 0.
            int id = XmlHelper.ReadXmlAttributeInt32(nodeBuddyList, "id", 0);
            if (id.ToString().Length == 0)
            {
                LogHelper.LogFatalError("AsyncAddGroup,返回id不合法");
                LogHelper.LogReceivedSipMessage(resp);

                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactGroup.MsgAddGroupFailed), op);

                return;
            }

            // Only an id that does not already exist locally is accepted.
            if (Groups.FindContactGroup(id) != null)
            {
                LogHelper.LogFatalError("AsyncAddGroup,返回的组ID已经存在");
                LogHelper.LogReceivedSipMessage(resp);

                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactGroup.MsgAddGroupFailed), op);

                return;
            }

            // The version is read again from the same contacts child of the root that nodeContacts
            // already holds.
            string version = XmlHelper.ReadXmlAttributeString(xmlBody.DocumentElement.SelectSingleNode("contacts"), "version");
            if (version.Length == 0)
            {
                LogHelper.LogFatalError("AsyncAddGroup,返回的version非法");
                LogHelper.LogReceivedSipMessage(resp);

                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactGroup.MsgAddGroupFailed), op);

                return;
            }

            // The group is added and Version updated only after every check passes. Nothing is
            // saved to the local cache here.
            ContactGroup newContactGroup = new ContactGroup(Owner, id, contextStr);
            Groups.Add(newContactGroup);

            //更新版本
            Version = version;
        }

        #endregion

        #region blacklist api

        /// <summary>
        /// 把一个指定[Uri]的联系人加入黑名单,方法为异步.
        /// </summary>
        /// <param name="uri">需要加入黑名单的联系人。</param>
        /// <param name="op">操作上下文。</param>
        public void AsyncAddToBlackList(IicUri uri, AsyncBizOperation op)
        {
            // Wraps the single raw uri in a one-element array, so both overloads share one request
            // path and one response handler.
            AsyncAddToBlackList(new string[] { uri.Raw }, op);
        }

        /// <summary>
        /// 把多个指定[Uri]的联系人加入黑名单,方法为异步.
        /// </summary>
        /// <param name="uriArray">需要加入黑名单的多个联系人。</param>
        /// <param name="op">操作上下文。</param>
        public void AsyncAddToBlackList(string[] uriArray, AsyncBizOperation op)
        {
            // An empty array sends nothing and never calls back on the operation.
            if (uriArray.Length == 0)
            {
                return;
            }
            // There is no local check for uris already on the blacklist; the reply decides what is
            // added locally.
            SipRequest req = Owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("AddToBlacklist"));
            req.Context = op;

            StringWriter sw = new StringWriter();
            // Builds contacts/blacklist with one blocked element per uri, in array order; a uri
            // that appears twice in the array is written twice.
            XmlHelper.CreateXmlWriterForSipRequest(sw, null, delegate(XmlWriter writer, object context)
            {
                writer.WriteStartElement("contacts");
                writer.WriteStartElement("blacklist");
                foreach (string uri in uriArray)
                {
                    writer.WriteStartElement("blocked");
                    writer.WriteAttributeString("uri", uri);
                    // The local name is included only for contacts already known, strangers among
                    // them.
                    Contact contact = FindContact(uri, true);
                    if (contact != null)
                    {
                        writer.WriteAttributeString("local-name", contact.DisplayName);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();

                writer.WriteEndElement();
            });
            req.Message.Body = sw.ToString();
            sw.Dispose();

            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            // finalResponseReceived_AddToBlackList does the local update; nothing changes locally
            // before the reply.
            req.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponseReceived_AddToBlackList);

            Owner.SendSipMessage(req);
        }

        /// <summary>
        /// Runs on the final response to AsyncAddToBlackList. On success the reply lists the
        /// blocked users; each one with a user-id is added to Owner.BlackList and, when a contact
        /// object exists or is created, told it is now blocked. The list is then saved.
        /// </summary>
        private void finalResponseReceived_AddToBlackList(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse resp = e.Response;

            AsyncBizOperation op = (AsyncBizOperation)resp.Request.Context;

            if (!resp.IsOK)
            {
                LogHelper.LogReceivedSipMessage(resp);

                // All four branches raise the same Msg_AddToFailed text; the status itself only
                // reaches the log written above.
                switch (resp.Message.StatusCode)
                {
                    case 400:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.BlackList.Msg_AddToFailed), op);
                        break;
                    case 404:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.BlackList.Msg_AddToFailed), op);
                        break;
                    case 500:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.BlackList.Msg_AddToFailed), op);
                        break;
                    default:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.BlackList.Msg_AddToFailed), op);
                        break;
                }

                return;
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // The body is loaded without trimming, unlike the add-group handler.
            xmlDoc.LoadXml(resp.Message.Body);

            // With no contacts element the method returns without raising success or error, and
            // nothing is saved.
            XmlNode nodeContacts = xmlDoc.DocumentElement.SelectSingleNode("contacts");
            if (nodeContacts == null)
            {
                return;
            }

            string version = XmlHelper.ReadXmlAttributeString(nodeContacts, "version");
            // A negative version is treated as a failed add. int.Parse throws on a version that is
            // not numeric.
            if (version.Length == 0 || int.Parse(version) < 0)
            {
                LogHelper.LogReceivedSipMessage(resp);
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.BlackList.Msg_AddToFailed), op);
                return;
            }

            // The path is relative to contacts, so blocked elements elsewhere in the body are
            // ignored.
            XmlNodeList nodes = nodeContacts.SelectNodes("blacklist/blocked");

            foreach (XmlNode nodeBlocked in nodes)
            {
                // Entries without a user-id are skipped entirely, even when they carry a uri.
                string userID = XmlHelper.ReadXmlAttributeString(nodeBlocked, "user-id");

                if (!string.IsNullOrEmpty(userID))
                {
                    string uri = XmlHelper.ReadXmlAttributeString(nodeBlocked, "uri");
                    // The lookup goes by user id. An unknown user with a uri is created as a
                    // stranger, so the block state can be raised on it.
                    Contact contact = FindContactByInternalID(userID);
                    if (contact == null)
                    {
                        if (!string.IsNullOrEmpty(uri))
                        {
                            // FindOrCreateContact returns an existing contact or stranger, or
                            // creates a stranger and adds it to Strangers, so the blocked user
                            // stays findable by uri afterwards.
                            Contact c = Owner.ContactList.FindOrCreateContact(uri, null);
                            Owner.BlackList.Add(new BlackListContact(userID, c.Uri, c.DisplayName));
                            c.InnerOnContactIsBlockChanged(new BlockEventArgs(true));
                        }
                    }
                    else
                    {
                        // Known contacts already on the blacklist are skipped, which avoids
                        // duplicate entries and repeated block events.
                        if (!Owner.BlackList.Contains(contact.Uri))
                        {
                            Owner.BlackList.Add(new BlackListContact(userID, contact.Uri, contact.DisplayName));
                            contact.InnerOnContactIsBlockChanged(new BlockEventArgs(true));
                        }
                    }
                }
            }

            // Saved on every successful parse, even when no entry changed anything. This handler
            // raises no success event on op.
            SaveContactListXml();
        }

        #endregion

        #region logout

        /// <summary>
        /// Builds no request of its own; op is handed to Owner.TryCallReceiveMessageOnOp as it is.
        /// </summary>
        internal void AsyncDoLogout(AsyncBizOperation op)
        {
            Owner.TryCallReceiveMessageOnOp(op);
        }

        #endregion

        #region add chat friend

        /// <summary>
        /// True means the AddChatFriend request was sent. finalResponseReceived_AddChatFriend and
        /// parseAddChatFriend then add the friend locally when the server agrees.
        /// </summary>
        internal bool AsyncAddChatFriend(IicUri uri, AsyncBizOperation op)
        {
            // Every rejection returns false without touching the operation, so the caller must
            // handle false itself. Rejected are: blacklisted uris, uris that are invalid or not
            // SIP users, Vodafone uris, existing contacts, and the user's own sid.
            if (Owner.BlackList.Contains(uri))
            {
                return false;
            }

            if (!uri.IsValid || !uri.Belongs(IicUriType.SIP_USER) || uri.IsVodafoneUri)
            {
                return false;
            }

            // Contacts is indexed by the uri object here; a stranger with this uri is not in
            // Contacts and so passes this check.
            if (Contacts[uri] != null)
            {
                return false;
            }

            // Compared by sid, so the user's own account is refused even when the uri is written
            // differently.
            if (uri.Sid == Owner.Uri.Sid)
            {
                return false;
            }


            // The body names only the uri; no display name or group is sent for chat friends.
            SipRequest req = CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("AddChatFriend"));
            req.Context = op;
            StringWriter sw = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(sw, null, delegate(XmlWriter writer, object context)
            {
                writer.WriteStartElement("contacts");
                writer.WriteStartElement("chat-friends");
                writer.WriteStartElement("chat-friend");
                writer.WriteAttributeString("uri", uri.Raw);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            });

            req.Message.Body = sw.ToString();
            sw.Dispose();

            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            req.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponseReceived_AddChatFriend);

            SendSipMessage(req);

            return true;
        }

        /// <summary>
        /// Runs on the final response to AsyncAddChatFriend. A null response returns at once; a 200
        /// that has a contacts node goes on to parseAddChatFriend with the request's op.
        /// </summary>
        private void finalResponseReceived_AddChatFriend(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse resp = e.Response;

            if (resp == null)
            {
                return;
            }

            AsyncBizOperation op = (AsyncBizOperation)resp.Request.Context;

            if (resp.IsOK)
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(resp.Message.Body);

                XmlNode nodeContacts = xmlDoc.DocumentElement.SelectSingleNode("contacts");
                if (nodeContacts == null)
                {
                    LogHelper.LogReceivedSipMessage(resp);
                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ChatFriend.AddFailed), op);
                    return;
                }

                // parseAddChatFriend does its own version and node checks and raises its errors on
                // the same op.
                parseAddChatFriend(nodeContacts, op, resp);
            }
            else
            {
                LogHelper.LogReceivedSipMessage(resp);

                // Every status raises the same AddFailed text.
                switch (resp.Message.StatusCode)
                {
                    case 400:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ChatFriend.AddFailed), op);
                        break;
                    case 500:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ChatFriend.AddFailed), op);
                        break;
                    default:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ChatFriend.AddFailed), op);
                        break;
                }
            }
        }

        /// <summary>
        /// A null operation is replaced so that errors from notify-driven calls have a target.
        /// </summary>
        private void parseAddChatFriend(XmlNode nodeContact, AsyncBizOperation op, SipMessageBase sipMsg)
        {
            if (op == null)
            {
                op = new AsyncBizOperation();
            }

            // The version is read from the node passed in, so both callers must hand over the
            // contacts element itself, not its parent.
            string version = XmlHelper.ReadXmlAttributeString(nodeContact, "version");

            if (version.Length == 0)
            {
                LogHelper.LogReceivedSipMessage(sipMsg);
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ChatFriend.AddFailed), op);
                return;
            }

            string nn = "chat-friends/chat-friend";
            // Only the first chat-friend element is used; further ones in the same node are
            // ignored.
            XmlNode nodeBuddy = nodeContact.SelectSingleNode(nn);
            if (nodeBuddy == null)
            {
                LogHelper.LogReceivedSipMessage(sipMsg);
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ChatFriend.AddFailed), op);
                return;
            }

            string uriStr = XmlHelper.ReadXmlAttributeString(nodeBuddy, "uri");
            string userIDStr = XmlHelper.ReadXmlAttributeString(nodeBuddy, "user-id");

            // An entry is rejected only when both are empty; for example, a user-id with no uri
            // still goes on.
            if (uriStr.Length == 0 && userIDStr.Length == 0)
            {
                LogHelper.LogReceivedSipMessage(sipMsg);
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ChatFriend.AddFailed), op);
                return;
            }

            // An already known uri is ignored silently. In that case the version is not updated
            // and nothing is saved.
            Contact c = Contacts.FindContact(uriStr);
            if (c != null)
            {
                return;
            }

            // Chat friends live in the group with the fixed id -1, which is created here on first
            // use.
            ContactGroup chatFriendGroup = Groups[-1] as ContactGroup;
            if (chatFriendGroup == null)
            {
                chatFriendGroup = new ContactGroup(Owner, -1, Zenmevio.Client.Resource.StringTable.ContactGroup.ChatFriendGroup);
                Groups.Add(chatFriendGroup);
            }

            // The friend is built from uriStr, and the internal id is set only when the server
            // sent one.
            ChatFriend friend = new ChatFriend(Owner, uriStr);
            if (!string.IsNullOrEmpty(userIDStr))
            {
                friend.InternalId = userIDStr;
            }
            // AddContact puts the friend into Contacts and, unless a buddy already has the uri,
            // into ChatFriends; it also puts it into group -1 and retires a stranger with the same
            // uri.
            AddContact(friend);
            chatFriendGroup.Contacts.Add(friend);

            // Goes through the change buffer, so inside a Suspender block the event waits for the
            // flush.
            InnerOnContactChanged(new ContactChangedEventArgs(friend, ContactEventType.Added));

            // Version is set and the list saved only on this path; every earlier return leaves
            // both alone.
            Version = version;

            SaveContactListXml();
        }

        #endregion

        #region get contact info

        /// <summary>
        /// Asks the server for user-set info of the given contacts, naming which attributes to
        /// return. An empty collection returns without sending and without touching op.
        /// </summary>
        public void AsyncGetUserSetContactsInfo(ContactCollection contacts, bool getWithVersion, AsyncBizOperation op, params string[] attr)
        {
            if (contacts.Count == 0)
            {
                return;
            }

            // Vodafone buddies are left out, and duplicate uris are sent only once.
            ContactCollection noRepeatContacts = new ContactCollection();
            foreach (Contact c in contacts)
            {
                if (c.Type == ContactType.VodafoneBuddy)
                {
                    continue;
                }

                // Duplicates are found by raw uri text; for example, [A, B, A] sends A and B once
                // each. If every contact is filtered out, a request with no contact elements is
                // still sent.
                if (noRepeatContacts.FindContact(c.Uri.Raw) != null)
                {
                    continue;
                }

                noRepeatContacts.Add(c);
            }

            SipRequest req = Owner.CreateSipRequest("S");
            // Both overloads use the GetLocalContactsInfo event and the same response handler;
            // they differ only in the attributes value they send.
            req.Message.AddHeader(new SipcEventHeader("GetLocalContactsInfo"));
            req.Context = op;

            string strAttr = string.Empty;
            // The attribute names are joined with semicolons. For example, {"a","b"} becomes
            // "a;b", and no names give an empty attribute.
            foreach (string str in attr)
            {
                if (strAttr.Length > 0)
                {
                    strAttr += ";";
                }

                strAttr += str;
            }

            // The body is built by the static helper below from the filtered contacts and the
            // joined attribute list.
            req.Message.Body = generateGetUserSetContactsInfoString(noRepeatContacts, getWithVersion, strAttr);

            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            req.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponseReceived_GetUserSetContactsInfo);

            Owner.SendSipMessage(req);
        }

        /// <summary>
        /// Builds the request body: a contacts element carrying the attributes value and one
        /// contact element per entry. It is static and uses only its arguments, so the caller
        /// decides which contacts go in.
        /// </summary>
        private static string generateGetUserSetContactsInfoString(ContactCollection contacts, bool getWithVersion, string attrs)
        {
            StringWriter sw = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(sw, null, delegate(XmlWriter writer, object context)
            {
                writer.WriteStartElement("contacts");
                writer.WriteAttributeString("attributes", attrs);

                foreach (Contact c in contacts)
                {
                    writer.WriteStartElement("contact");
                    writer.WriteAttributeString("uri", c.Uri.Raw);

                    // A version is sent only when it is known and not "0". This lets the server
                    // compare it for this contact, and a missing or "0" version asks for
                    // everything.
                    if (getWithVersion && !string.IsNullOrEmpty(c.PersonalInfo.UserSetVersion) && c.PersonalInfo.UserSetVersion != "0")
                    {
                        writer.WriteAttributeString("version", c.PersonalInfo.UserSetVersion);
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            });

            string body = sw.ToString();
            sw.Dispose();

            return body;
        }

        /// <summary>
        /// Same request as the overload above, but it always asks for all attributes and builds the
        /// body inline instead of through generateGetUserSetContactsInfoString.
        /// </summary>
        public void AsyncGetUserSetContactsInfo(ContactCollection contacts, bool getWithVersion, AsyncBizOperation op)
        {
            if (contacts.Count == 0)
            {
                return;
            }

            ContactCollection noRepeatContacts = new ContactCollection();
            foreach (Contact c in contacts)
            {
                if (c.Type == ContactType.VodafoneBuddy)
                {
                    continue;
                }

                if (noRepeatContacts.FindContact(c.Uri.Raw) != null)
                {
                    continue;
                }

                noRepeatContacts.Add(c);
            }

            SipRequest req = Owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("GetLocalContactsInfo"));
            req.Context = op;

            StringWriter sw = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(sw, null, delegate(XmlWriter writer, object context)
            {
                writer.WriteStartElement("contacts");
                writer.WriteAttributeString("attributes", "all");

                foreach (Contact c in noRepeatContacts)
                {
                    writer.WriteStartElement("contact");
                    writer.WriteAttributeString("uri", c.Uri.Raw);

                    if (getWithVersion && !string.IsNullOrEmpty(c.PersonalInfo.UserSetVersion) && c.PersonalInfo.UserSetVersion != "0")
                    {
                        writer.WriteAttributeString("version", c.PersonalInfo.UserSetVersion);
                    }

                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            });

            req.Message.Body = sw.ToString();
            sw.Dispose();

            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            req.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponseReceived_GetUserSetContactsInfo);

            Owner.SendSipMessage(req);
        }

        /// <summary>
        /// Runs on the final response to both AsyncGetUserSetContactsInfo overloads. On success
        /// each returned contact's user-set info and version are stored inside one suspended block,
        /// and the list is saved at the end.
        /// </summary>
        private void finalResponseReceived_GetUserSetContactsInfo(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse resp = e.Response;

            if (resp == null)
            {
                return;
            }

            AsyncBizOperation op = (AsyncBizOperation)resp.Request.Context;

            if (!resp.IsOK)
            {
                LogHelper.LogReceivedSipMessage(resp);
                // After a kick-out, failures are logged but not shown.
                if (Owner.Status == UserAccountStatus.Kickout)
                {
                    return;
                }

                // Every status shares the GetUserSetContactInfoFailed text.
                switch (resp.Message.StatusCode)
                {
                    case 400:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactProfile.GetUserSetContactInfoFailed), op);
                        break;
                    case 404:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactProfile.GetUserSetContactInfoFailed), op);
                        break;
                    case 500:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactProfile.GetUserSetContactInfoFailed), op);
                        break;
                    default:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactProfile.GetUserSetContactInfoFailed), op);
                        break;
                }

                return;
            }

            XmlDocument xmlBody = new XmlDocument();
            xmlBody.XmlResolver = null;
            xmlBody.LoadXml(resp.Message.Body);

            XmlNode nodeContacts = xmlBody.DocumentElement.SelectSingleNode("contacts");
            if (nodeContacts == null)
            {
                LogHelper.LogReceivedSipMessage(resp);
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactProfile.GetUserSetContactInfoFailed), op);
                return;
            }

            XmlNodeList nodeContactsLists = nodeContacts.SelectNodes("contact");
            if (nodeContactsLists == null)
            {
                LogHelper.LogReceivedSipMessage(resp);
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactProfile.UpdateProfileFailed), op);
                return;
            }

            // The Suspender holds this list suspended for the loop, so changes raised while
            // loading are buffered and flushed together when the block ends, early returns
            // included.
            using (new Suspender(this))
            {
                foreach (XmlNode nodeContact in nodeContactsLists)
                {
                    string version = XmlHelper.ReadXmlAttributeString(nodeContact, "version");

                    // A missing version or uri aborts the rest of the response. Contacts already
                    // handled keep their update, but the list is not saved.
                    if (version.Length <= 0)
                    {
                        LogHelper.LogReceivedSipMessage(resp);
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactProfile.GetUserSetContactInfoFailed), op);
                        return;
                    }

                    string uriStr = XmlHelper.ReadXmlAttributeString(nodeContact, "uri");
                    if (uriStr.Length == 0)
                    {
                        LogHelper.LogReceivedSipMessage(resp);
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactProfile.UpdateProfileFailed), op);
                        return;
                    }

                    // Only contacts on the list are updated; entries for strangers or unknown uris
                    // are passed over without an error.
                    Contact c = Contacts[uriStr];
                    if (c != null)
                    {
                        c.PersonalInfo.LoadUserSetXmlNode(nodeContact);
                        // The version is stored after the data, so a throw in LoadUserSetXmlNode
                        // leaves the old version in place.
                        c.PersonalInfo.UserSetVersion = version;
                    }
                }
            }

            // Reached only when every entry had both a version and a uri.
            SaveContactListXml();
        }

        #endregion

        #region GetAddBuddyHistory

        /// <summary>
        /// 拉取添加历史
        /// </summary>
        /// <param name="startTime">开始时间</param>
        /// <param name="endTime">结束时间</param>
        /// <param name="op">异步操作上下文</param>
        /// <returns>发送是否成功</returns>
        public bool AsyncGetAddBuddyHistory(DateTime startTime, DateTime endTime, AsyncBizOperation op)
        {
            // Asks for the add-buddy history between two dates. The handler writes each returned
            // added-time onto a matching list contact; it raises no success callback and saves
            // nothing, so the times live only in memory. The method returns true once the request
            // is sent.
            SipRequest req = Owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("GetAddBuddyHistory"));
            req.Context = op;

            StringWriter sw = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(sw, null, delegate(XmlWriter writer, object context)
                {
                    writer.WriteStartElement("history");
                    // ToLongDateString follows the current culture and drops the time of day, so
                    // the range covers whole days.
                    writer.WriteAttributeString("start-time", startTime.ToLongDateString());
                    writer.WriteAttributeString("end-time", endTime.ToLongDateString());
                    writer.WriteEndElement();
                });

            req.Message.Body = sw.ToString();
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);


            // The handler is an inline delegate that reads its operation back from the request
            // Context with a safe cast, so a context of another type gives a null operation
            // instead of an exception.
            req.FinalResponseReceived += delegate(object sender, SipResponseReceivedEventArgs e)
            {
                if (e.Response == null)
                {
                    return;
                }
                SipResponse resp = e.Response;
                AsyncBizOperation ctx = resp.Request.Context as AsyncBizOperation;
                if (resp.IsOK)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    xmlDoc.LoadXml(resp.Message.Body);

                    //buddies
                    string xpath = string.Format(@"{0}/{1}",
                        "history",
                        "buddies");
                    // The path history/buddies selects the buddies elements themselves, and uri
                    // and added-time are read from those elements.
                    XmlNodeList l = xmlDoc.DocumentElement.SelectNodes(xpath);
                    if (l != null)
                    {
                    foreach (XmlNode n in l)
                    {
                        string uri = XmlHelper.ReadXmlAttributeString(n, "uri");
                            if (uri.Length == 0)
                            continue;

                        // Only contacts on the list are updated; strangers and unknown uris are
                        // skipped.
                        Contact c = Owner.ContactList.Contacts[uri];
                        if (c == null)
                            continue;

                        c.AddedTime = XmlHelper.ReadXmlAttributeDateTime(n, "added-time");
                    }
                    }
                    //mobile-buddies
                    xpath = string.Format(@"{0}/{1}",
                        "history",
                        "mobile-buddies");
                    // Mobile buddies are handled the same way, through their own mobile-buddies
                    // elements.
                    l = xmlDoc.DocumentElement.SelectNodes(xpath);
                    if (l != null)
                    {
                    foreach (XmlNode n in l)
                    {
                        string uri = XmlHelper.ReadXmlAttributeString(n, "uri");
                            if (uri.Length == 0)
                            continue;

                        Contact c = Owner.ContactList.Contacts[uri];
                        if (c == null)
                            continue;

                        c.AddedTime = XmlHelper.ReadXmlAttributeDateTime(n, "added-time");
                    }
                    }


                    return;
                }

                // Only the failure path logs the message; every status gets the same
                // GetAddBuddyHistoryFailed text.
                LogHelper.LogReceivedSipMessage(resp);

                switch (resp.Message.StatusCode)
                {
                    case 400:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.GetAddBuddyHistoryFailed), ctx);
                        break;
                    case 404:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.GetAddBuddyHistoryFailed), ctx);
                        break;
                    case 500:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.GetAddBuddyHistoryFailed), ctx);
                        break;
                    default:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.GetAddBuddyHistoryFailed), ctx);
                        break;
                }
                return;
            };

            Owner.SendSipMessage(req);

            return true;
        }
        #endregion

        #region add buddy

        /// <summary>
        /// Tells updateContact which message the buddy data came from, which decides history
        /// records and result events.
        /// </summary>
        protected enum ParseBuddyType
        {
            /// <summary>
            /// Passed by notify_EventContact_AddBuddy; a new contact made from it raises no
            /// AddBuddyResult.
            /// </summary>
            AddBuddyNotify,
            /// <summary>
            /// Passed by notify_EventContact_UpdateBuddy; for an existing friend it records the
            /// other side's answer in the history.
            /// </summary>
            UpdateBuddyNotify,
            /// <summary>
            /// Passed for replies to the user's own add requests, single and batch; these write a
            /// sent-application history record before the contact is updated.
            /// </summary>
            AddBuddyResponse,
            /// <summary>
            /// Passed by notify_EventContact_AddMobileBuddy; like AddBuddyNotify, a new contact
            /// made from it raises no AddBuddyResult.
            /// </summary>
            AddMobileBuddyNotify,
            /// <summary>
            /// Treated like AddBuddyResponse for the sent-application history record.
            /// </summary>
            AddMobileBuddyResponse,
            /// <summary>
            /// Used for the user's own reply to an incoming request, to feed the new-friends list.
            /// </summary>
            AddBuddyReply,          //回复添加好友，Notify，用于新朋友的列表
            /// <summary>
            /// Passed by notify_EventContact_UpdateMobileBuddy and handled like UpdateBuddyNotify.
            /// </summary>
            UpdateMobileBuddyNotify
        }

        //AddBuddy---开始
        private void finalResponseReceived_HandleAddBuddyRequest(object sender, SipResponseReceivedEventArgs e)
        {
            // Final-response handler for the user's reply to an incoming add request. A 200 parses
            // the contacts node as AddBuddyReply, which adds the new friend on agreement or only
            // records the reply in the history; any other status raises a message picked by code.
            SipResponse resp = e.Response;

            AsyncBizOperation op = (AsyncBizOperation)resp.Request.Context;

            if (resp.IsOK)
            {
                XmlDocument xmlBody = new XmlDocument();
                xmlBody.XmlResolver = null;
                xmlBody.LoadXml(resp.Message.Body);

                XmlNode nodeContacts = xmlBody.DocumentElement.SelectSingleNode("contacts");
                // With AddBuddyReply, updateContact reads op.ContextForBiz as the requester's uri
                // text when it is a string, for the history record.
                parseAddBuddyResponseOrNotifyNode_UpdateBuddy(nodeContacts, ParseBuddyType.AddBuddyReply, op);

                return;
            }

            LogHelper.LogReceivedSipMessage(resp);

            switch (resp.Message.StatusCode)
            {
                case 400:
                    //格式错误
                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgBadRequest), op);
                    break;
                case 404:
                    //好友不存在
                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgContactNotExist), op);
                    break;
                case 403:
                    //加好友太快、禁止加好友
                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgAddBuddy403), op);
                    break;
                case 500:
                    //服务器内部错误
                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgSipRespInternalServerError), op);
                    break;
                case 522:
                    //非手机用户
                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgAddBuddy522), op);
                    break;
                case 520:
                    //添加号码过多
                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgAddMobileBuddyLimitExceeded), op);
                    break;
                // 521 is ignored without showing any message.
                case 521:
                    break;
                default:
                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgUnknownError), op);
                    break;
            }

            return;
        }

        /// <summary>
        /// Applies server contact info to known contacts, matched by user-id first and uri second,
        /// strangers included. requestedProperties is handed to each contact's ParseInfoNode
        /// unchanged; unknown entries are skipped and one failing entry does not stop the rest.
        /// </summary>
        internal void ParseContactInfoNode(XmlNode node, string requestedProperties)
        {
            if (node == null)
            {
                return;
            }

            using (new Suspender(this))
            {
                // Only direct contact children of node are read.
                XmlNodeList nl = node.SelectNodes("contact");

                foreach (XmlNode n in nl)
                {
                    try
                    {
                        string uri = XmlHelper.ReadXmlAttributeString(n, "uri");
                        string userID = XmlHelper.ReadXmlAttributeString(n, "user-id");

                        if (userID.Length == 0 && uri.Length == 0)
                        {
                            continue;
                        }

                        // A match on user id is preferred, with the uri as fallback. Errors on one
                        // entry are logged and the loop goes on.
                        Contact contact = FindContactByInternalID(userID) ?? FindContact(uri);

                        if (contact == null)
                        {
                            continue;
                        }

                        // A mobile buddy's number is taken from its tel uri before its info node
                        // is parsed.
                        if (contact.Type == ContactType.MobileBuddy)
                        {
                            contact.PersonalInfo.MobileNo = contact.Uri.MobileNo;
                        }

                        // Portraits found in the info are fetched at normal priority.
                        contact.ParseInfoNode(n, DownloadPortraitPriority.Normal, requestedProperties);
                    }
                    catch (Exception e)
                    {
                        ClientLogger.WriteException("ParseContactInfoNode", e);
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as ParseUserSetContactInfoNode but loads through LoadUserSetXmlNode_Need.
        /// Matching is by uri only and against Contacts only, so strangers are never touched; an
        /// error on one entry is swallowed and the loop goes on.
        /// </summary>
        internal void ParseUserSetContactInfoNode_Need(XmlNode node)
        {
            if (node == null)
            {
                return;
            }

            using (new Suspender(this))
            {
                XmlNodeList nl = node.SelectNodes("contact");

                foreach (XmlNode n in nl)
                {
                    try
                    {
                        string uri = XmlHelper.ReadXmlAttributeString(n, "uri");

                        if (uri.Length == 0)
                        {
                            continue;
                        }

                        string version = XmlHelper.ReadXmlAttributeString(n, "version");

                        // A missing version is stored as "0", which
                        // generateGetUserSetContactsInfoString treats as unknown.
                        if (version.Length == 0)
                        {
                            version = "0";
                        }

                        Contact contact = Contacts[uri];

                        if (contact == null)
                        {
                            continue;
                        }

                        contact.PersonalInfo.LoadUserSetXmlNode_Need(n);
                        contact.PersonalInfo.UserSetVersion = version;
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Reads the verify-contact element written by generateContactListXmlString. The version
        /// attribute only gates the read; its value is not kept.
        /// </summary>
        internal void ParseVerifyNode(XmlNode node)
        {
            if (node == null)
            {
                return;
            }

            using (new Suspender(this))
            {
                try
                {
                    string version = XmlHelper.ReadXmlAttributeString(node, "version");
                    if (version.Length == 0)
                    {
                        return;
                    }
                    // For example, contacts-count="42" sets _contactsCountFromLocal to 42.
                    string strContactsCount = XmlHelper.ReadXmlAttributeString(node, "contacts-count");
                    // A count that does not parse leaves _contactsCountFromLocal at 0.
                    Int32.TryParse(strContactsCount, out _contactsCountFromLocal);
                }
                catch { }
            }
        }

        /// <summary>
        /// Loads full user-set info for each listed contact found in Contacts, storing "0" as the
        /// version when none is given; errors on one entry are swallowed and the loop goes on.
        /// </summary>
        internal void ParseUserSetContactInfoNode(XmlNode node)
        {
            if (node == null)
            {
                return;
            }

            using (new Suspender(this))
            {
                XmlNodeList nl = node.SelectNodes("contact");

                foreach (XmlNode n in nl)
                {
                    try
                    {
                        string uri = XmlHelper.ReadXmlAttributeString(n, "uri");

                        if (uri.Length == 0)
                        {
                            continue;
                        }

                        string version = XmlHelper.ReadXmlAttributeString(n, "version");

                        if (version.Length == 0)
                        {
                            version = "0";
                        }

                        Contact contact = Contacts[uri];

                        if (contact == null)
                        {
                            continue;
                        }

                        contact.PersonalInfo.LoadUserSetXmlNode(n);
                        contact.PersonalInfo.UserSetVersion = version;
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Restores locally kept data per contact: a ContactFrequency child goes to
        /// ParseFrequencyNode and a shared child to ParseSharedNode. Contacts are matched by
        /// user-id, then uri, strangers included; unmatched entries and errors are skipped.
        /// </summary>
        internal void ParseContactLocalInfoNode(XmlNode node)
        {
            if (node == null)
            {
                return;
            }

            using (new Suspender(this))
            {
                XmlNodeList nl = node.SelectNodes("contact");

                foreach (XmlNode n in nl)
                {
                    try
                    {
                        string uri = XmlHelper.ReadXmlAttributeString(n, "uri");
                        string userID = XmlHelper.ReadXmlAttributeString(n, "user-id");

                        if (userID.Length == 0 && uri.Length == 0)
                        {
                            continue;
                        }

                        Contact contact = FindContactByInternalID(userID) ?? FindContact(uri);

                        if (contact == null)
                        {
                            continue;
                        }

                        XmlNode nnFrequency = n.SelectSingleNode("ContactFrequency");

                        if (nnFrequency != null)
                        {
                            contact.ParseFrequencyNode(nnFrequency);
                        }

                        XmlNode nnBackgroundImage = n.SelectSingleNode("shared");
                        if (nnBackgroundImage != null)
                        {
                            contact.ParseSharedNode(nnBackgroundImage);
                        }
                    }
                    catch
                    {

                    }
                }
            }
        }

        /// <summary>
        /// Compared as long values; the setter returns early when the value equals the current one.
        /// </summary>
        public long PresenceVersion
        {
            get
            {
                return _presenceVersion;
            }
            internal set
            {
                if (value == _presenceVersion)
                {
                    return;
                }

                // Keeps the larger of the two values, so the presence version never moves
                // backwards. For example, with 40 stored, setting 35 leaves 40 and setting 52
                // stores 52.
                _presenceVersion = Math.Max(value, _presenceVersion);
            }
        }

        #endregion
        /// <summary>
        /// Serializes the whole list into an XML fragment with several top-level elements:
        /// contact-list (groups, buddies, chat friends, blacklist), then contacts, usersetinfo,
        /// contacts-local and verify-contact. SaveContactListXml puts the string inside the stored
        /// node.
        /// </summary>
        private string generateContactListXmlString()
        {
            StringWriter wr = new StringWriter();

            using (XmlTextWriter w = new XmlTextWriter(wr))
            {
                // No indentation, so the stored text stays compact.
                w.Formatting = Formatting.None;

                w.WriteStartElement("contact-list");

                // The list version is stored here under contact-list-version; ParseContactListXml
                // reads a version attribute only for server data, not for the local cache.
                w.WriteAttributeString("contact-list-version", _version);
                w.WriteAttributeString("presenceversion", PresenceVersion.ToString());

                w.WriteStartElement("buddy-lists");
                // Each section locks a collection's SyncRoot while walking it.
                lock (Groups.SyncRoot)
                {
                    foreach (ContactGroup g in Groups)
                    {
                        // The chat-friend group (id -1) is never persisted. On load it is rebuilt
                        // from the chat-friends section by AddContact and
                        // ParseContactListXmlPartially.
                        if (g.Id != -1)
                        {
                            g.WriteRecordXml(w);
                        }
                    }
                }
                w.WriteEndElement();

                w.WriteStartElement("buddies");
                // The loop locks Buddies while it walks Contacts, and writes only buddies, robots
                // and mobile buddies. Chat friends are written in their own section below.
                lock (Buddies.SyncRoot)
                {
                    foreach (Contact c in Contacts)
                    {
                        // Any type other than these three is left out of this section.
                        if (c.Type == ContactType.Buddy)
                        {
                            ((Buddy)c).WriterContactListInfoXml(w);
                            continue;
                        }

                        if (c.Type == ContactType.Robot)
                        {
                            ((Robot)c).WriterContactListInfoXml(w);
                            continue;
                        }
                        
                        if (c.Type == ContactType.MobileBuddy)
                        {
                            ((MobileBuddy)c).WriteContactListInfoXml(w);
                        }
                    }
                }
                w.WriteEndElement();

                w.WriteStartElement("chat-friends");
                lock (ChatFriends.SyncRoot)
                {
                    // The loop casts each item to ChatFriend; AddContact only puts
                    // ChatFriend-typed contacts into this collection.
                    foreach (ChatFriend c in ChatFriends)
                    {
                        c.WriteContactListInfoXml(w);
                    }
                }
                w.WriteEndElement();

                w.WriteStartElement("blacklist");
                // The blacklist is written without taking a lock.
                foreach (BlackListContact contact in Owner.BlackList)
                {
                    // The short names i, u and n are the ones ParseContactListXml reads back for
                    // the blacklist. Renaming one side without the other loses the blacklist on
                    // the next load.
                    w.WriteStartElement("k");
                    w.WriteAttributeString("i", contact.UserId);
                    w.WriteAttributeString("u", contact.Uri.Raw);
                    w.WriteAttributeString("n", contact.LocalName);
                    w.WriteEndElement();
                }
                w.WriteEndElement();

                // Closes contact-list. The sections that follow are siblings of it inside the node
                // that the persistent manager hands to SaveContactListXml.
                w.WriteEndElement();

                //个人属性
                w.WriteStartElement("contacts");
                // The contacts, usersetinfo and contacts-local sections each walk Contacts, so
                // strangers' data is not stored.
                lock (Contacts.SyncRoot)
                {
                    foreach (Contact c in Contacts)
                    {
                        c.WriteContactSetInfoXml(w);
                    }
                }
                w.WriteEndElement();

                //usersetinfo
                w.WriteStartElement("usersetinfo");
                lock (Contacts.SyncRoot)
                {
                    foreach (Contact c in Contacts)
                    {
                        c.WriteUserSetContactInfoXml(w);
                    }
                }
                w.WriteEndElement();

                w.WriteStartElement("contacts-local");
                lock (Contacts.SyncRoot)
                {
                    foreach (Contact c in Contacts)
                    {
                        c.WriteLocalSaveInfoXml(w);
                    }
                }
                w.WriteEndElement();

                // ParseVerifyNode reads this element back into _contactsCountFromLocal, using the
                // same version and contacts-count attribute names.
                w.WriteStartElement("verify-contact");
                // The version and the contact count at save time; on the next load ParseVerifyNode
                // reads the count back.
                w.WriteAttributeString("version", Version);
                w.WriteAttributeString("contacts-count", Contacts.Count.ToString());
                w.WriteEndElement();

                // The string is read inside the using block, before the XmlTextWriter is disposed.
                return wr.ToString();
            }
        }

        /// <summary>
        /// Applies a full contact list: server data when IsLoaclCache is false, the locally stored
        /// copy when true. Groups are diffed against the list, then buddies and chat friends, and
        /// the blacklist is rebuilt from scratch, all in one suspended block so change events go
        /// out together.
        /// </summary>
        internal virtual void ParseContactListXml(XmlNode node, bool IsLoaclCache)
        {
            if (node == null)
            {
                return;
            }

            //只有在线验证的时候，才会传入version参数
            if (IsLoaclCache == false)
            {
                // Server data without a version is ignored entirely; for the local cache Version
                // is left as it is.
                string version = XmlHelper.ReadXmlAttributeString(node, "version");
                if (version.Length == 0)
                {
                    return;
                }

                Version = version;
            }

            using (new Suspender(this))
            {
                string nn = "buddy-lists/buddy-list";
                XmlNodeList nlGroups = node.SelectNodes(nn);

                //查找需要删除的Group
                List<int> groupsToDelete = new List<int>(Groups.Count);
                List<KeyValuePair<int, string>> updateGroups = new List<KeyValuePair<int, string>>(nlGroups.Count);
                foreach (ContactGroupBase g in Groups)
                {
                    groupsToDelete.Add(g.Id);
                }

                //查找需要修改的Group
                foreach (XmlNode nodeGroup in nlGroups)
                {
                    // A group without an id reads as 0.
                    string name = XmlHelper.ReadXmlAttributeString(nodeGroup, "name");
                    int id = XmlHelper.ReadXmlAttributeInt32(nodeGroup, "id", 0);

                    // The server list never controls group -1, so the local chat-friend group is
                    // left to the chat-friend handling.
                    if (id == -1)
                    {
                        continue;
                    }

                    KeyValuePair<int, string> updateGroup = new KeyValuePair<int, string>(id, name);

                    updateGroups.Add(updateGroup);
                }

                CollectionHelper.RefreshResult<int, string> grpResult = CollectionHelper.RefreshCollection(groupsToDelete.ToArray(), updateGroups.ToArray(), true);

                //Delete
                foreach (int key in grpResult.ToDelete)
                {
                    // Deletions run before renames and additions, so a renamed group keeps its
                    // object and its contacts.
                    Groups.Remove(key);
                }

                //Modify
                foreach (KeyValuePair<int, string> uGroup in grpResult.ToUpdate)
                {
                    int id = uGroup.Key;
                    ContactGroupBase fg = Groups[id];
                    if (fg != null)
                    {
                        fg.Name = uGroup.Value;
                    }
                }

                //Add
                foreach (KeyValuePair<int, string> newGroup in grpResult.ToAdd)
                {
                    Groups.Add(new ContactGroup(Owner, newGroup.Key, newGroup.Value));
                }

                //修改buddy
                ParseContactListXmlPartially(node, ContactType.Buddy);

                //修改chatfriend
                ParseContactListXmlPartially(node, ContactType.ChatFriend);

                //修改blacklist
                Owner.BlackList.Clear();
                // The two partial refreshes above run buddies first, so AddContact already sees a
                // buddy with the same uri and keeps that chat friend out of ChatFriends. The
                // blacklist is then cleared and rebuilt from k elements.
                nn = "blacklist/k";
                XmlNodeList nlblacklist = node.SelectNodes(nn);
                foreach (XmlNode xn in nlblacklist)
                {
                    string strUserID = XmlHelper.ReadXmlAttributeString(xn, "i");
                    string strUri = XmlHelper.ReadXmlAttributeString(xn, "u");
                    // An entry needs both i and u; for example, one with i but no u is skipped,
                    // and one for the user's own sid is dropped below.
                    if (strUri.Length > 0 && strUserID.Length > 0)
                    {
                        IicUri uri = new IicUri(strUri);

                        if (uri.Sid != Owner.Uri.Sid)//去掉自己的黑名单
                        {
                            string strLocalName = XmlHelper.ReadXmlAttributeString(xn, "n");
                            Owner.BlackList.Add(new BlackListContact(strUserID, uri, strLocalName));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes one contact type from a list: buddies from buddies/b, chat friends from
        /// chat-friends/c; any other type returns at once. Contacts of that type missing from the
        /// XML are removed, present ones are updated from the short attributes, and new ones are
        /// created and added.
        /// </summary>
        protected void ParseContactListXmlPartially(XmlNode node, ContactType contactType)
        {
            // May be null here. The chat-friend group is then created on the first chat friend
            // that is updated below.
            ContactGroupBase chatFriendGroup = Groups[-1];
            ContactCollection collection;
            string nn;
            if (contactType == ContactType.Buddy)
            {
                nn = "buddies/b";
                collection = Buddies;
            }
            else if (contactType == ContactType.ChatFriend)
            {
                nn = "chat-friends/c";
                collection = ChatFriends;
            }
            else
            {
                return;
            }

            // Each b or c element carries short attributes: u uri, i user id, n name, r relation,
            // l group ids, p permissions, o online notify, and f for new buddies.
            XmlNodeList nlContacts = node.SelectNodes(nn);

            // The same delete/update/add diff as for groups, keyed by uri. Contacts in this
            // collection that are missing from the XML get removed.
            List<IicUri> contactsToDelete = new List<IicUri>(collection.Count);
            List<KeyValuePair<IicUri, XmlNode>> contactsToUpdate = new List<KeyValuePair<IicUri, XmlNode>>(nlContacts.Count);

            foreach (Contact c in collection)
            {
                contactsToDelete.Add(c.Uri);
            }

            foreach (XmlNode n in nlContacts)
            {
                string uriStr = XmlHelper.ReadXmlAttributeString(n, "u");
                KeyValuePair<IicUri, XmlNode> kvp = new KeyValuePair<IicUri, XmlNode>(new IicUri(uriStr), n);
                contactsToUpdate.Add(kvp);
            }

            // Keys are the parsed uris, so matching depends on how IicUri compares values.
            CollectionHelper.RefreshResult<IicUri, XmlNode> contactResult = CollectionHelper.RefreshCollection(contactsToDelete.ToArray(), contactsToUpdate.ToArray(), true);

            foreach (IicUri iicUri in contactResult.ToDelete)
            {
                if (contactType == ContactType.ChatFriend)
                {
                    Contact contact = ChatFriends[iicUri];
                    if (contact == null)
                    {
                        RemoveContact(iicUri);
                    }
                    RemoveContact(contact);
                }
                else
                {
                    RemoveContact(iicUri);
                }
            }

            //Modify
            foreach (KeyValuePair<IicUri, XmlNode> kvp in contactResult.ToUpdate)
            {
                IicUri uri = kvp.Key;
                XmlNode contactNode = kvp.Value;

                // Only contacts already in Contacts are updated; a key reported for update but
                // missing there is skipped.
                Contact c = Contacts[uri];

                if (c != null)
                {
                    // An empty i leaves the current internal id alone.
                    string contactID = XmlHelper.ReadXmlAttributeString(contactNode, "i");
                    if (!string.IsNullOrEmpty(contactID))
                    {
                        c.InternalId = contactID;
                    }
                    if (contactType == ContactType.ChatFriend)
                    {
                        if (chatFriendGroup == null)
                        {
                            chatFriendGroup = new ContactGroup(Owner, -1, Zenmevio.Client.Resource.StringTable.ContactGroup.ChatFriendGroup);
                            Groups.Add(chatFriendGroup);
                        }
                        // Chat friends only get their id and group -1 here; name, relation and
                        // groups come from the buddy path alone.
                        chatFriendGroup.Contacts.Add(c);
                    }
                    else
                    {
                        // Defaults when attributes are missing: online notify is true and relation
                        // status is 1.
                        ProposedData<bool> onlineNotify = new ProposedData<bool>(XmlHelper.ReadXmlAttributeBoolean(contactNode, "o", true));
                        c.OnlineNotify = onlineNotify;

                        // The name is trimmed; a missing n gives an empty display name,
                        // overwriting any earlier one.
                        string dn = XmlHelper.ReadXmlAttributeString(contactNode, "n").Trim();

                        int relationStatus = XmlHelper.ReadXmlAttributeInt32(contactNode, "r", 1);

                        string buddyLists = XmlHelper.ReadXmlAttributeString(contactNode, "l");

                        string permissionValues = XmlHelper.ReadXmlAttributeString(contactNode, "p");

                        //备注名、在线关注、手机运营商
                        c.DisplayName = dn;

                        c.RelationStatus = relationStatus;
                        // updateBelongToGroups moves the contact between existing groups to match
                        // l.
                        updateBelongToGroups(c, buddyLists);

                        c.Permissions.UpdateValues(permissionValues, Owner.PermissionManager);
                    }
                }
            }

            //Add
            foreach (KeyValuePair<IicUri, XmlNode> kvp in contactResult.ToAdd)
            {
                IicUri uri = kvp.Key;
                XmlNode contactNode = kvp.Value;
                // The user's own sid is never added as a contact.
                if (uri.Sid == Owner.Sid)
                {
                    continue;
                }
                else
                {
                    Contact c = null;

                    if (contactType == ContactType.ChatFriend)
                    {
                        // Chat friends are created from the uri alone, without reading n, r, l or
                        // p.
                        c = new ChatFriend(Owner, uri.Raw, false);
                    }
                    else
                    {
                        string dn = XmlHelper.ReadXmlAttributeString(contactNode, "n").Trim();

                        int relationStatus = XmlHelper.ReadXmlAttributeInt32(contactNode, "r", 1);

                        string buddyLists = XmlHelper.ReadXmlAttributeString(contactNode, "l");

                        string permissionValues = XmlHelper.ReadXmlAttributeString(contactNode, "p");
                        // This is reached only for Buddy; ChatFriend is handled above. The uri
                        // type picks the class, and any type other than normal, robot or tel is
                        // skipped.
                        if (contactType != ContactType.Buddy)
                        {
                            continue;
                        }

                        // For example, a tel uri becomes a MobileBuddy and a robot uri a Robot;
                        // any other uri type is skipped without an error.
                        if (uri.Type == IicUriType.NORMAL_USER)
                        {
                            c = new Buddy(Owner, uri.Raw, false);
                        }
                        else if (uri.Type == IicUriType.ROBOT_USER)
                        {
                            c = new Robot(Owner, uri.Raw, false);
                        }
                        else if (uri.Type == IicUriType.TEL_USER)
                        {
                            c = new MobileBuddy(Owner, uri.Raw, false);
                        }
                        else
                        {
                            continue;
                        }

                        ProposedData<bool> onlineNotify = new ProposedData<bool>(XmlHelper.ReadXmlAttributeBoolean(contactNode, "o", true));
                        c.OnlineNotify = onlineNotify;
                        int nProvision = XmlHelper.ReadXmlAttributeInt32(contactNode, "f", 0);
                        // The f attribute defaults to 0 when it is absent.
                        ProposedData<int> feikeReadVersion = new ProposedData<int>(nProvision);
                        c.PersonalInfo.FeikeReadVersion = feikeReadVersion;

                        //备注名、在线关注、手机运营商
                        c.DisplayName = dn;

                        c.RelationStatus = relationStatus;
                        updateBelongToGroups(c, buddyLists);

                        c.Permissions.UpdateValues(permissionValues, Owner.PermissionManager);
                    }

                    string contactID = XmlHelper.ReadXmlAttributeString(contactNode, "i");
                    if (!string.IsNullOrEmpty(contactID))
                    {
                        c.InternalId = contactID;
                    }

                    // AddContact also retires any stranger or chat friend that has the same uri.
                    AddContact(c);
                }
            }
        }

        /// <summary>
        /// Makes a contact's group membership match a semicolon list of group ids. For example,
        /// with BelongToGroups [1, 3] and "3;5", group 1 drops the contact, 3 keeps it, and 5 gains
        /// it if group 5 exists locally. A null or empty list removes it from every group except id
        /// 0.
        /// </summary>
        protected void updateBelongToGroups(Contact contact, string buddyLists)
        {
            if (contact == null)
            {
                return;
            }

            if (buddyLists == null)
            {
                buddyLists = string.Empty;
            }

            // An empty or null list splits into one empty entry. An entry that does not parse as
            // an int becomes 0, so it is compared against group id 0.
            string[] values = buddyLists.Split(';');

            //优化从尾部遍历
            for (int i = contact.BelongToGroups.Count - 1; i >= 0; i--)
            {
                bool bFind = false;
                // The loop runs from the end because the stale-id branch removes entries from
                // BelongToGroups while it iterates.
                int belongToGroupId = contact.BelongToGroups[i];

                foreach (string s in values)
                {
                    int nGroupId = 0;
                    int.TryParse(s, out nGroupId);
                    if (belongToGroupId == nGroupId)
                    {
                        bFind = true;
                        break;
                    }
                }

                if (bFind == false)        //delete
                {
                    // The as cast gives null for a group that is not a ContactGroup, which then
                    // takes the stale-id branch.
                    ContactGroup gp = Groups[belongToGroupId] as ContactGroup;
                    if (gp != null)
                    {
                        gp.Contacts.Remove(contact);
                    }
                    else
                    {
                        // When the group no longer exists, only the stale id is dropped from the
                        // contact.
                        contact.BelongToGroups.Remove(belongToGroupId);
                    }
                }
            }

            foreach (string s in values)
            {
                int nGroupId = 0;
                // Each id is parsed again for the add pass; a value like "x" becomes 0 just as in
                // the removal pass.
                int.TryParse(s, out nGroupId);

                bool bFind = false;
                for (int i = 0; i < contact.BelongToGroups.Count; i++)
                {
                    if (nGroupId == contact.BelongToGroups[i])
                    {
                        bFind = true;
                        break;
                    }
                }

                // The id is added only if the group exists locally; ids of unknown groups are
                // ignored.
                if (bFind == false)     //add
                {
                    ContactGroup gp = Groups[nGroupId] as ContactGroup;
                    if (gp != null)
                    {
                        gp.Contacts.Add(contact);
                    }
                }
            }
        }

        private void finalResponseReceived_AddBuddyRequest(object sender, SipResponseReceivedEventArgs e)
        {
            // The status is read before the try block so the catch can still record it.
            int statusCode = e.Response.Message.StatusCode;

            // 捕获异常信息
            try
            {
                #region 异常处理前的初始化工作
                SipResponse resp = e.Response;

                AsyncBizOperation op = (AsyncBizOperation)resp.Request.Context;
                // ContextForBiz must be a ParamForBiz holding the target uri, the by-mobile flag
                // and the extra values used below; any other type makes this cast throw into the
                // catch.
                ParamForBiz p4b = (ParamForBiz)op.ContextForBiz;
                IicUri uri = p4b.IicUri;
                bool? isMobile = p4b.Bool1;

                // The uri is taken off the pending list whatever the outcome, so the same uri can
                // be requested again.
                if (PenddingAddBuddyRequestUri.Contains(uri))
                {
                    PenddingAddBuddyRequestUri.Remove(uri);
                }

                IicUri iicUri = uri;

                #endregion

                if (resp.IsOK)
                {
                    XmlDocument xmlBody = new XmlDocument();
                    xmlBody.XmlResolver = null;
                    xmlBody.LoadXml(resp.Message.Body);

                    XmlNode nodeContacts = xmlBody.DocumentElement.SelectSingleNode("contacts");

                    // Parsing as AddBuddyResponse updates or creates the contact and writes the
                    // sent-application history, then success is raised on op.
                    parseAddBuddyResponseOrNotifyNode_UpdateBuddy(nodeContacts, ParseBuddyType.AddBuddyResponse, op);
                    op.FireSuccessedInUiThread(EventArgs.Empty);
                }
                else if (resp.Message.StatusCode == 522)
                {
                    // On 522 the original request body is read again to recover what was asked
                    // for. The request is then retried as a mobile buddy add when the target is a
                    // mobile user.
                    string body = resp.Request.Message.Body;
                    if (body.Length == 0)
                    {
                        op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs("添加好友失败。"));
                        return;
                    }
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.LoadXml(body);
                    // The path is absolute from the document root, so the request body is expected
                    // to have args as its root with contacts/buddies/buddy below it.
                    XmlNode node = doc.DocumentElement.SelectSingleNode("/args/contacts/buddies/buddy");
                    if (node == null)
                    {
                        op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(string.Empty));
                        return;
                    }
                    string urimobileString = XmlHelper.ReadXmlAttributeString(node, "uri");
                    if (urimobileString.Length == 0)
                    {
                        op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(string.Empty));
                        return;
                    }

                    IicUri urimobile = new IicUri(urimobileString);
                    // Only a mobile target is retried; any other uri gets a fixed failure message
                    // on op.
                    if (urimobile.Belongs(IicUriType.MOBILE_USER))
                    {
                        string buddyName = XmlHelper.ReadXmlAttributeString(node, "local-name").Trim();
                        string buddy_lists = XmlHelper.ReadXmlAttributeString(node, "buddy-lists");
                        string desc = XmlHelper.ReadXmlAttributeString(node, "desc");

                        AddBuddyExtraData extraData = new AddBuddyExtraData();
                        extraData.WhoAmI = desc;

                        // Int1 becomes the invite phrase id for the retry.
                        int? invitePraseID = p4b.Int1;
                        // The retry goes through AsyncAddMobileBuddy, which always throws. The
                        // exception lands in the catch below.
                        AsyncAddMobileBuddy(p4b.String1, p4b.String2, urimobile.MobileNo, buddyName, buddy_lists, isMobile ?? false, invitePraseID, extraData, op);
                    }
                    else
                    {
                        op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs("添加好友失败，可能原因是对方已经关闭服务。"));
                    }
                }
                else
                {
                    LogHelper.LogReceivedSipMessage(resp);

                    int status = resp.Message.StatusCode;
                    // Each message also carries a numeric code as its second argument; 420 and 421
                    // instead set ErrorCode to the status and go to op directly, so the caller can
                    // tell the two verify cases apart.
                    switch (status)
                    {
                        case 400:
                            Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgBadRequest, 152), op);
                            break;

                        case 404:
                            // For 404 the message depends on the original target: a mobile uri
                            // gets the number-not-found text, any other uri the sid-not-found
                            // text.
                            if (iicUri.Belongs(IicUriType.MOBILE_USER))
                            {
                                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgMoibleNoNotExist, 157), op);
                            }
                            else
                            {
                                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgSidNotExist, 157), op);
                            }
                            break;

                        case 500:
                            Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgSipRespInternalServerError, 153), op);
                            break;

                        case 521:
                            Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgAddBuddyAlreadyExist, 154), op);
                            break;

                        case 520:
                            Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgAddMobileBuddyLimitExceeded, 155), op);
                            break;
                        case 486:
                            Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgAddBuddyOperationToLimit, 156), op);
                            break;
                        case 420:
                            ZenmevioErrorEventArgs verifyFailedArgs = new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactList.ResponseOfVerifyFailed);
                            verifyFailedArgs.ErrorCode = status;
                            op.FireZenmevioErrorInUiThread(verifyFailedArgs);
                            break;
                        case 421:
                            ZenmevioErrorEventArgs needVerifyArgs = new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactList.ResponseOfNeedVerify);
                            needVerifyArgs.ErrorCode = status;
                            op.FireZenmevioErrorInUiThread(needVerifyArgs);
                            break;
                        default:
                            Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgUnknownError, 10), op);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception in the handler, the 522 retry's included, is logged and reported
                // as a generic add failure on the request's operation, found again with a safe
                // cast.
                LogHelper.LogException(ex);
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgAddBuddyFailed), e.Response.Request.Context as AsyncBizOperation);
                // Failures are recorded in the Soldetia log as an RAA element carrying server time,
                // status code, channel and operation name.
                string OperationName = "请求添加好友发生错误";
                // The time comes from User.ServerTime formatted as yyyy-MM-dd HH:mm:ss, and b
                // carries the status read before the try.
                string responseMessage = string.Format(@"<RAA a=""{0}"" b=""{1}"" c=""{2}"" d=""{3}""/>",
                      User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"),
                      statusCode,
                      "sipc",
                      OperationName);
                Owner.SoldetiaManager.Record(responseMessage);
            }
        }

        private void finalResponseReceived_BatchAddBuddyRequest(object sender, SipResponseReceivedEventArgs e)
        {
            // Final-response handler for AsyncBatchAddBuddy. A response with a body is parsed into
            // per-buddy results that become op.ContextForBiz before success is raised; without a
            // body, the status picks an error message.
            SipResponse resp = e.Response;
            AsyncBizOperation op = (AsyncBizOperation)resp.Request.Context;

            try
            {
                // Success is decided by whether the response has a body, not by its status code. A
                // response with a body is parsed as per-buddy results, even if the status is not
                // 200.
                if (resp.Message.ContentLength != null && resp.Message.ContentLength.Length != 0)
                {
                    XmlDocument xmlBody = new XmlDocument();
                    xmlBody.XmlResolver = null;
                    xmlBody.LoadXml(resp.Message.Body);

                    XmlNode nodeContacts = xmlBody.DocumentElement.SelectSingleNode("contacts");

                    // Returns null only when parsing throws, which is reported as a batch failure.
                    IList<AddBuddyInfo> contactsResult = getContactsAndUpdate(nodeContacts, ParseBuddyType.AddBuddyResponse, op);
                    if (contactsResult != null)
                    {
                        // The per-buddy result list replaces ContextForBiz, so success handlers
                        // read each buddy's outcome from there.
                        op.ContextForBiz = contactsResult;
                        op.FireSuccessedInUiThread(EventArgs.Empty);
                        // Changed is raised with Initialized after the success callback.
                        FuncDispatcher.InvokeEventHandlerInUiThread(this, Changed, new ContactListEventArgs(ContactListEvent.Initialized));
                    }
                    else
                    {
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactList.BatchAddBuddyFailed), op);
                    }
                    return;
                }

                LogHelper.LogReceivedSipMessage(resp);

                int status = resp.Message.StatusCode;
                switch (status)
                {
                    case 400:
                        //格式错误
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgBadRequest, 152), op);
                        break;

                    case 404:
                        //用户ID/手机号为空、用户cid为空、用户ID不存在
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgSidOrMoibleNoNotExist, 157), op);
                        break;

                    case 500:
                        //服务器内部错误
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgSipRespInternalServerError, 153), op);
                        break;

                    case 520:
                        //添加号码过多
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgAddMobileBuddyLimitExceeded, 155), op);
                        break;

                    // 405 has no message of its own and uses the unknown-error text.
                    case 405:
                        //非法的操作
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgUnknownError, 10), op);
                        break;

                    // 406 has its own add-buddy message but no numeric code argument.
                    case 406:
                        //非法的操作
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgAddBuddy406), op);
                        break;
                    case 486:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgAddBuddyOperationToLimit, 156), op);
                        break;
                    case 420:
                        ZenmevioErrorEventArgs verifyFailedArgs = new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactList.ResponseOfVerifyFailed);
                        verifyFailedArgs.ErrorCode = status;
                        Owner.FireZenmevioErrorInUiThread(verifyFailedArgs, op);
                        break;
                    case 421:
                        ZenmevioErrorEventArgs needVerifyArgs = new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactList.ResponseOfNeedVerify);
                        needVerifyArgs.ErrorCode = status;
                        Owner.FireZenmevioErrorInUiThread(needVerifyArgs, op);
                        break;
                    default:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgUnknownError, 10), op);
                        break;
                }
            }
            catch (Exception exc)
            {
                LogHelper.LogException(exc);
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.ContactList.BatchAddBuddyFailed), op);
            }
            finally
            {
                // Clears the import flag on every path, including parse exceptions. Without this,
                // the flag set when the request was sent would stay on.
                this.IsImportBuddyProcessing = false;
            }
        }

        /// <summary>
        /// Collects one result per child of buddies and applies only the entries whose status-code
        /// is 200. For example, children with 200 and 404 yield two results, but only the first
        /// updates the list; the version is then stored and the list saved.
        /// </summary>
        private IList<AddBuddyInfo> getContactsAndUpdate(XmlNode nodeContacts, ParseBuddyType type, AsyncBizOperation op)
        {
            try
            {
                List<AddBuddyInfo> addContactResults = new List<AddBuddyInfo>();

                string version = XmlHelper.ReadXmlAttributeString(nodeContacts, "version");

                XmlNode nodeBuddy = nodeContacts.SelectSingleNode("buddies");
                if (nodeBuddy != null
                    && nodeBuddy.HasChildNodes)
                {
                    foreach (XmlNode node in nodeBuddy.ChildNodes)
                    {
                        // A child that cannot be read gives a null result, which is still added to
                        // the list.
                        AddBuddyInfo result = getAddContactResult(node);
                        addContactResults.Add(result);

                        // Only entries with status code 200 change the contact list. Every entry,
                        // failures and nulls included, is still returned to the caller.
                        if (result != null && result.ResultCode != null && result.ResultCode == 200)
                        {
                            updateContact(node, type, op);
                        }
                    }
                }

                // The version is applied and saved even when the buddies element is missing. Any
                // exception instead returns null, which the caller reports as a batch failure.
                Version = version;
                SaveContactListXml();
                return addContactResults;
            }
            catch(Exception e)
            {
                ClientLogger.WriteException(e);
                return null;
            }
        }

        /// <summary>
        /// Reads one buddy element into an AddBuddyInfo. An invalid uri leaves Uri unset, while
        /// IsMoblieBuddy is still worked out from that uri; any exception is logged and gives null.
        /// </summary>
        private AddBuddyInfo getAddContactResult(XmlNode nodeContact)
        {
            try
            {
                AddBuddyInfo result = new AddBuddyInfo();

                // Read without defaults, so a missing status-code, relation-status or
                // online-notify is kept as no value.
                result.ResultCode = XmlHelper.ReadXmlAttributeInt32(nodeContact, "status-code");
                IicUri uri = new IicUri(XmlHelper.ReadXmlAttributeString(nodeContact, "uri"));
                if (uri.IsValid) result.Uri = uri;
                result.DisplayName = XmlHelper.ReadXmlAttributeString(nodeContact, "local-name");
                result.RelationStatus = XmlHelper.ReadXmlAttributeInt32(nodeContact, "relation-status");
                result.OnlineNotify = XmlHelper.ReadXmlAttributeInt32(nodeContact, "online-notify");
                result.IsMoblieBuddy = uri.Belongs(IicUriType.MOBILE_USER);
                return result;
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
            }
            return null;
        }


        /// <summary>
        /// Shared by add-buddy responses, replies and buddy notifications. A missing node or a
        /// version that is empty or "0" raises MsgAddBuddyFailed on op; otherwise every child of
        /// buddies goes to updateContact with no status filter, and the version is stored and the
        /// list saved.
        /// </summary>
        protected void parseAddBuddyResponseOrNotifyNode_UpdateBuddy(XmlNode nodeContacts, ParseBuddyType type, AsyncBizOperation op)
        {
            try
            {
                if (nodeContacts == null)
                {
                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgAddBuddyFailed), op);
                    return;
                }

                string version = XmlHelper.ReadXmlAttributeString(nodeContacts, "version");
                // A missing version or a version of "0" is treated as a failed add, and nothing is
                // changed.
                if (version.Length == 0 || version == "0")
                {
                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgAddBuddyFailed), op);
                    return;
                }

                XmlNode nodeBuddy = nodeContacts.SelectSingleNode("buddies");
                if (nodeBuddy != null && nodeBuddy.HasChildNodes)
                {
                    foreach (XmlNode node in nodeBuddy.ChildNodes)
                    {
                        updateContact(node, type, op);
                    }
                }

                //更新版本和保存数据
                Version = version;
                SaveContactListXml();
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }
        /// <summary>
        /// Applies one buddy element according to type. An existing buddy, mobile buddy or robot is
        /// updated in place; a reply that does not agree only writes history; otherwise a new
        /// contact is created, its class chosen by uri type, added to the list and its groups, and
        /// announced.
        /// </summary>
        private void updateContact( XmlNode nodeContact,ParseBuddyType type, AsyncBizOperation op)
        {
            //对服务器传过来的信息提取并且转换。
            string userID = XmlHelper.ReadXmlAttributeString(nodeContact, "user-id");

            IicUri contactUri = new IicUri(XmlHelper.ReadXmlAttributeString(nodeContact, "uri"));

            // An entry needs at least a user id or a valid uri to be matched or created.
            if (string.IsNullOrEmpty(userID) && !contactUri.IsValid)
            {
                LogHelper.LogFatalError("RequestAddBuddy_FinalResponseReceicved,服务器返回uri/user-id非法");
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgAddBuddyFailed), op);
                return;
            }

            // The attribute node is kept rather than its text, so a missing local-name can be told
            // apart from an empty one and leave the current name alone.
            XmlAttribute buddyNameAttri = nodeContact.Attributes["local-name"];
            string buddy_lists = XmlHelper.ReadXmlAttributeString(nodeContact, "buddy-lists");

            // -1 marks a missing relation-status; the branches below treat it as unknown.
            int relationStatus = XmlHelper.ReadXmlAttributeInt32(nodeContact, "relation-status", -1);

            // A missing online-notify reads as false, and that false is applied to existing and
            // new contacts alike.
            bool onlineNotify = XmlHelper.ReadXmlAttributeBoolean(nodeContact, "online-notify", false);
            string prevUriString = XmlHelper.ReadXmlAttributeString(nodeContact, "prev-uri");

            //手机的服务权限
            string permissionValues = XmlHelper.ReadXmlAttributeString(nodeContact, "permission-values");

            // Nullable, so Provision is only set when the attribute exists.
            int? basicServiceStatus = XmlHelper.ReadXmlAttributeInt32(nodeContact, "basic-service-status");
            IicUri prevUri = null;

            #region prevuri
            // prevUri stays null without a prev-uri attribute, which makes AddContact look up the
            // stranger by the new uri instead.
            if (!string.IsNullOrEmpty(prevUriString))
            {
                prevUri = new IicUri(prevUriString);
            }
            #endregion

            // Lookup goes by user id first, and by uri only when the uri is valid.
            Contact contact = FindContactByInternalID(userID);
            if (contact == null && contactUri.IsValid)
            {
                contact = FindContact(contactUri.Raw);
            }

            //直接从联系人验证其uri类型
            ClientLogger.WriteBizOperation("处理所有的添加好友及反馈!", string.Format("type:{0}\r\nnode:{1}", type, nodeContact.InnerXml));
            ClientLogger.WriteBizOperation("通过服务器来的信令uri查找联系人", string.Format("uri:{0} contact:{1}", contactUri.Raw, (contact==null)? "未找到联系人" : contact.DisplayName));
            bool isByMobileNo = false;
            string mobileNo = string.Empty;
            //存储到添加好友历史记录
            if (type == ParseBuddyType.AddBuddyResponse || type == ParseBuddyType.AddMobileBuddyResponse)
            {
                if (op != null && op.ContextForBiz != null)
                {
                    try
                    {
                        // When Bool1 is null, the cast throws. The catch below then skips the
                        // history record only.
                        if (op.ContextForBiz is ParamForBiz)
                        {
                            ParamForBiz p = (ParamForBiz)op.ContextForBiz;
                            isByMobileNo = (bool)p.Bool1;
                            mobileNo = p.String1;
                        }

                        if (isByMobileNo)
                        {
                            if (contact != null)
                            {
                                contact.PersonalInfo.MobileNo = mobileNo;
                                contact.PersonalInfo.MobileNoUserSet = mobileNo;
                            }
                            else
                            {
                                // This stranger exists only for the history record; it is never
                                // added to Strangers.
                                contact = new Stranger(Owner, contactUri.Raw, false);
                                contact.PersonalInfo.MobileNo = mobileNo;
                                contact.PersonalInfo.MobileNoUserSet = mobileNo;
                            }
                        }
                        else
                        {
                            if (contact == null)
                            {
                                contact = new Stranger(Owner, contactUri.Raw, false);
                            }
                        }

                        if (!string.IsNullOrEmpty(userID))
                        {
                            contact.InternalId = userID;
                        }
                        // SaveAddbuddyMessage stores the record only when the user's settings
                        // allow it.
                        SaveAddbuddyMessage(ContactHistoryMessage.RecordSendAddBuddyApplication(Owner, contact, isByMobileNo));
                    }
                    catch (Exception exc)
                    {
                        ClientLogger.WriteException(exc);
                    }
                }
            }

            // An existing friend is updated in place and the method returns, so no second contact
            // is created.
            if (contact != null && (contact.Type == ContactType.Buddy || contact.Type == ContactType.MobileBuddy || contact.Type == ContactType.Robot))
            {
                //buddy name.do not override anything if nothing provided!!!

                if (null != buddyNameAttri)
                {
                    contact.DisplayName = buddyNameAttri.Value.Trim();
                }

                //set contact's belong to GRoups
                if (buddy_lists.Length != 0)
                {
                    // Groups change only when buddy-lists is non-empty; an empty or missing list
                    // keeps the current groups.
                    parseContactGroupAssociate(contact, buddy_lists);
                }

                contact.OnlineNotify = new ProposedData<bool>(onlineNotify);

                contact.Permissions.UpdateValues(permissionValues, Owner.PermissionManager);

                if (basicServiceStatus != null)
                {
                    contact.PersonalInfo.Provision = basicServiceStatus.Value;
                }

                // The number the request was made with is stored as the user-set number and fills
                // MobileNo only when that is empty.
                if (isByMobileNo && !string.IsNullOrEmpty(mobileNo))
                {
                    contact.PersonalInfo.MobileNoUserSet = mobileNo;

                    if (string.IsNullOrEmpty(contact.PersonalInfo.MobileNo))
                    {
                        contact.PersonalInfo.MobileNo = mobileNo;
                    }
                }

                // Only 1 and 2 are applied and reported. Any other value resets the status to 0,
                // unless it is already 2.
                if ((relationStatus == 1) || (relationStatus == 2))
                {
                    // For example, 1 or 2 is stored and raises AddBuddyResult; a missing value
                    // (-1) resets a status of 1 to 0 but leaves 2.
                    contact.RelationStatus = relationStatus;
                    if (contact.Type == ContactType.Buddy || contact.Type == ContactType.Robot)
                    {
                        FuncDispatcher.InvokeEventHandlerInUiThread(this, AddBuddyResult, new AddBuddyResultEventArgs(contact, isByMobileNo));
                    }
                    else if (contact.Type == ContactType.MobileBuddy)
                    {
                        // Mobile buddies report true for the by-mobile flag.
                        FuncDispatcher.InvokeEventHandlerInUiThread(this, AddBuddyResult, new AddBuddyResultEventArgs(contact, true));
                    }
                }
                else
                {
                    //do not override 2
                    if (contact.RelationStatus != 2)
                    {
                        contact.RelationStatus = 0;
                    }
                }

                //只要是对方发送添加邀请就进行处理
                if (type == ParseBuddyType.UpdateBuddyNotify ||
                    type == ParseBuddyType.UpdateMobileBuddyNotify)
                {
                    // Update notifications record the other side's answer in the history.
                    SaveAddbuddyMessage(ContactHistoryMessage.RecordReceiveAddBuddyResponse(Owner, contact, (ContactRelationStatus)relationStatus));
                }

                return;
            }
			
            // A reply that does not agree only writes a history record, and no contact is created.
            if ((type == ParseBuddyType.AddBuddyReply) && (relationStatus != 1))
			{
			    //获取添加好友的Owner id
				string contextStrUri=string.Empty;
				try {
						if ( ( op != null )
							&& ( op.ContextForBiz != null )
							&& ( op.ContextForBiz is string ) ) {
							contextStrUri = ( string ) op.ContextForBiz ;
						}
					} catch { }
				//不可能出现空的情况[在方法入口处添加过验证]
				 string contextStrName= string.IsNullOrEmpty(contextStrUri)? contactUri.Sid.ToString(): contextStrUri;
                 string  nickname= contextStrName;
				//取得添加好友发起方的名称
			    if ((contact!=null) &&((!string.IsNullOrEmpty(contact.PersonalInfo.DisplayName)) ) )  {
                       nickname=contact.PersonalInfo.DisplayName;
                 }
                 
                 // The event id is the contact's internal id when one is known, and the sid text
                 // otherwise.
                 string eventID =  contactUri.Sid.ToString();
                 if ( ( contact != null ) && ( !string.IsNullOrEmpty( contact.InternalId ) ) )
				 {
                           eventID = contact.InternalId;
                 }
                 
				 // Status 2 records a rejection and 0 a non-response; any other value, such as -1,
				 // records nothing.
				 if (relationStatus == 2)
				 {
 				       SaveAddbuddyMessage(ContactHistoryMessage.RecordSendAddBuddyResponse(Owner,eventID,nickname,contextStrName,ContactRelationStatus.Reject));
                 }
				 else if (relationStatus == 0)
				 {
					   SaveAddbuddyMessage(ContactHistoryMessage.RecordSendAddBuddyResponse(Owner,eventID,nickname,contextStrName,ContactRelationStatus.NoResponse));
				 }

				return;
            }

            // Non-mobile uris become Vodafone buddies, robots or ordinary buddies. Mobile uris go
            // to the block below.
            if (!contactUri.Belongs(IicUriType.MOBILE_USER))
            {
                //添加新联系人
                Contact newContact;
                if (contactUri.Type == IicUriType.VODAFONE_USER || contactUri.Type == IicUriType.VODAFONE_USER_OVERSEAS)
                {
                    newContact = new VodafoneBuddy(Owner, contactUri.Raw);
                }
                else
                {
                    if (contactUri.Type == IicUriType.ROBOT_USER)
                    {
                        newContact = new Robot(Owner, contactUri.Raw);
                    }
                    else
                    {
                        newContact = new Buddy(Owner, contactUri.Raw);
                    }
                    // Only robots and ordinary buddies reset IsLogonPresence; the other branch
                    // keeps the constructor's value.
                    newContact.Presence.IsLogonPresence = false;
                }

                

                if (!string.IsNullOrEmpty(userID))
                {
                    newContact.InternalId = userID;
                }

                newContact.PersonalInfo.Version = string.Empty;
                newContact.OnlineNotify = new ProposedData<bool>(onlineNotify);
                newContact.Permissions.UpdateValues(permissionValues, Owner.PermissionManager);
                if (basicServiceStatus != null)
                {
                    newContact.PersonalInfo.Provision = basicServiceStatus.Value;
                }

                if (buddyNameAttri != null)
                {
                    newContact.DisplayName = buddyNameAttri.Value.Trim();
                }

                // -1 means the relation-status attribute was missing. A new contact then gets 0
                // unless its constructor already set a value.
                if (relationStatus != -1)
                {
                    // A relation-status present in the XML is applied as sent, including 0.
                    newContact.RelationStatus = relationStatus;
                }
                else
                {
                    if (newContact.RelationStatus == null)
                    {
                        newContact.RelationStatus = 0;
                    }
                }


                char[] splitter = { ';' };

                string[] ids = buddy_lists.Split(splitter);
                foreach (string s in ids)
                {
                    if (s.Length == 0)
                    {
                        continue;
                    }

                    // A non-numeric group id throws. Both callers catch and log the exception, so
                    // the contact is not added.
                    int group_id = int.Parse(s.Trim());

                    // Ids of groups that do not exist locally are ignored.
                    ContactGroup g = Groups[group_id] as ContactGroup;
                    if (g != null)
                    {
                        g.Contacts.Add(newContact);
                    }
                }

                if (isByMobileNo && !string.IsNullOrEmpty(mobileNo))
                {
                    newContact.PersonalInfo.MobileNoUserSet = mobileNo;
                    if (string.IsNullOrEmpty(newContact.PersonalInfo.MobileNo))
                    {
                        newContact.PersonalInfo.MobileNo = mobileNo;
                    }
                }

                // Passing prevUri lets AddContact retire the stranger that was known under the
                // earlier uri.
                AddContact(newContact, prevUri);
                // The Added change is raised after AddContact, so listeners find the contact
                // already in every collection.
                InnerOnContactChanged(new ContactChangedEventArgs(newContact, ContactEventType.Added));

                // Notifications and replies never raise AddBuddyResult. Other types raise it only
                // when the relation status is not 0.
                switch (type)
                {
                    case ParseBuddyType.AddBuddyNotify:
                    case ParseBuddyType.AddMobileBuddyNotify:
                        //Do nothing.
                        break;
                    case ParseBuddyType.AddBuddyReply:
                        break;
                    default:
                        // For example, a response with relation-status 0 adds the contact but
                        // raises no AddBuddyResult.
                        if (newContact.RelationStatus != 0)
                        {
                            FuncDispatcher.InvokeEventHandlerInUiThread(this, AddBuddyResult, new AddBuddyResultEventArgs(newContact, isByMobileNo));
                        }
                        break;
                }

                if (type == ParseBuddyType.AddBuddyReply)
                {
                    // Reaching here with AddBuddyReply means status 1, because other reply
                    // statuses returned earlier, so Agree is recorded.
                    SaveAddbuddyMessage(ContactHistoryMessage.RecordSendAddBuddyResponse(Owner, newContact, ContactRelationStatus.Agree));
                }

                // A new contact that is already blacklisted is marked as blocked right away.
                if (Owner.BlackList.Contains(contactUri))
                {
                    newContact.InnerOnContactIsBlockChanged(new BlockEventArgs(true));
                }
                return;
            }

            //即时处理手机好友加入的消息
            {
                // Mobile uris always become MobileBuddy objects, with the same steps as above
                // apart from the mobile-number rule and the by-mobile flag in AddBuddyResult.
                MobileBuddy mobileBuddy = new MobileBuddy(Owner, contactUri.Raw, false);
                mobileBuddy.Presence.IsLogonPresence = false;

                if (!string.IsNullOrEmpty(userID))
                {
                    mobileBuddy.InternalId = userID;
                }

                mobileBuddy.PersonalInfo.Version = string.Empty;
                mobileBuddy.OnlineNotify = new ProposedData<bool>(onlineNotify);
                mobileBuddy.Permissions.UpdateValues(permissionValues, Owner.PermissionManager);
                if (basicServiceStatus != null)
                {
                    mobileBuddy.PersonalInfo.Provision = basicServiceStatus.Value;
                }

                if (buddyNameAttri != null)
                {
                    mobileBuddy.DisplayName = buddyNameAttri.Value.Trim();
                }

                if (relationStatus != -1)
                {
                    mobileBuddy.RelationStatus = relationStatus;
                }
                else
                {
                    if (mobileBuddy.RelationStatus == null)
                    {
                        mobileBuddy.RelationStatus = 0;
                    }
                }


                char[] splitter = { ';' };

                string[] ids = buddy_lists.Split(splitter);
                foreach (string s in ids)
                {
                    if (s.Length == 0)
                    {
                        continue;
                    }

                    // A non-numeric id throws here just as in the branch above.
                    int groupId = int.Parse(s.Trim());

                    ContactGroup g = Groups[groupId] as ContactGroup;
                    if (g != null)
                    {
                        g.Contacts.Add(mobileBuddy);
                    }
                }

                // Unlike the branch above, the mobile number is applied whenever one was captured,
                // whether or not the add was by mobile number.
                if (!string.IsNullOrEmpty(mobileNo))
                {
                    mobileBuddy.PersonalInfo.MobileNoUserSet = mobileNo;

                    if (string.IsNullOrEmpty(mobileBuddy.PersonalInfo.MobileNo))
                    {
                        mobileBuddy.PersonalInfo.MobileNo = mobileNo;
                    }
                }

                AddContact(mobileBuddy, prevUri);
                InnerOnContactChanged(new ContactChangedEventArgs(mobileBuddy, ContactEventType.Added));

                switch (type)
                {
                    case ParseBuddyType.AddBuddyNotify:
                    case ParseBuddyType.AddMobileBuddyNotify:
                        //Do nothing.
                        break;
                    case ParseBuddyType.AddBuddyReply:
                        break;
                    default:
                        if (mobileBuddy.RelationStatus != 0)
                        {
                            // Mobile buddies report true for the by-mobile flag.
                            FuncDispatcher.InvokeEventHandlerInUiThread(this, AddBuddyResult, new AddBuddyResultEventArgs(mobileBuddy, true));
                        }
                        break;
                }

                if (type == ParseBuddyType.AddBuddyReply)
                {
                    SaveAddbuddyMessage(ContactHistoryMessage.RecordSendAddBuddyResponse(Owner, mobileBuddy, ContactRelationStatus.Agree));
                }

                if (Owner.BlackList.Contains(contactUri))
                {
                    mobileBuddy.InnerOnContactIsBlockChanged(new BlockEventArgs(true));
                }
            }
        }

        /// <summary>
        /// Moves a contact to the groups named by a semicolon list. Groups it holds but the list
        /// lacks drop it; every listed group that exists then gets Contacts.Add, including ones it
        /// already held. For example, held [1, 2] and "2;4" remove it from 1 and add it to 2 and 4.
        /// </summary>
        private void parseContactGroupAssociate(Contact contact, string newBuddyLists)
        {
            if (contact == null)
            {
                return;
            }

            // With no current groups and no new list, there is nothing to change.
            if (contact.BelongToGroups.Count == 0 && newBuddyLists.Length == 0)
            {
                return;
            }

            string removeBuddyList = string.Empty;

            //从当前好友所属的分组里面删去分组ID所对应的分组。
            if (contact.BelongToGroups.Count != 0)
            {
                for (int i = contact.BelongToGroups.Count - 1; i >= 0; i--)
                {
                    int groupId = contact.BelongToGroups[i];
                    ContactGroup g = Groups[groupId] as ContactGroup;
                    if (g != null)
                    {
                        bool found = false;
                        // The list is split again for each held group; a non-numeric id throws at
                        // int.Parse.
                        string[] groupIDs = newBuddyLists.Split(';');
                        foreach (string gID in groupIDs)
                        {
                            if (gID.Length == 0)
                            {
                                continue;
                            }

                            int nID = int.Parse(gID.Trim());
                            if (nID == g.Id)
                            {
                                found = true;
                                break;
                            }
                        }

                        if (!found)
                        {
                            g.Contacts.Remove(contact);
                            // removeBuddyList and addbuddyList only record what happened, to
                            // decide whether the change event is raised.
                            removeBuddyList += g.Id + ";";
                        }
                    }
                }
            }

            //将好友添加入更新的分组中。
            string addbuddyList = string.Empty;
            if (newBuddyLists.Length != 0)
            {
                char[] splitter = { ';' };

                string[] ids = newBuddyLists.Split(splitter);
                foreach (string s in ids)
                {
                    if (s.Length == 0)
                    {
                        continue;
                    }

                    int tmpID = int.Parse(s.Trim());

                    ContactGroup g = Groups[tmpID] as ContactGroup;
                    if (g == null)
                    {
                        continue;
                    }

                    g.Contacts.Add(contact);
                    addbuddyList += tmpID + ";";
                }
            }
            // ContactChanged is raised only when at least one group was left or joined.
            if (addbuddyList.Length == 0 && removeBuddyList.Length == 0)
            {
                return;
            }

            // Raised through Owner.ContactList with BelongGroupChanged, so it passes through the
            // same change buffer.
            Owner.ContactList.InnerOnContactChanged(new ContactChangedEventArgs(contact, ContactEventType.BelongGroupChanged));
        }
        //AddBuddy---结束

        #region  邀请 开通手机用户为好友
        public bool AsyncInviteMobileOpenZENMEVIOService(string strDescribe, List<FetionInviteInfo> inviteList, AsyncBizOperation op)
        {
            // Invites several targets in one InviteUserV4 request. The list is copied, but the
            // items are the caller's objects, so blnValidate is changed on them; true means the
            // request was sent, even if every target was invalid.
            List<FetionInviteInfo> TempInviteList = new List<FetionInviteInfo>();

            FetionInviteInfo fetionInviteinfo = new FetionInviteInfo();

            // Invalid mobile numbers fire an error and are flagged. They stay in the list, but
            // WriteXmlContent leaves them out of the request.
            for (int i = 0; i < inviteList.Count; i++)
            {
                fetionInviteinfo = inviteList[i];
                // Only mobile-number targets are checked here; other targets are sent as e-mail
                // without a check.
                if (fetionInviteinfo.TargetType == FetionInviteType.MobileNumber
                    && !ZenmevioHelper.IsSelmelinMobileNo(fetionInviteinfo.strTarget))
                {
                    LogHelper.LogFatalError("手机号不正确");
                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgInvalidMobileNo));
                    fetionInviteinfo.blnValidate = false;
                }
                TempInviteList.Add(fetionInviteinfo);
            }

            SipRequest req = Owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("InviteUserV4"));
            req.Context = op;

            StringWriter sw = new StringWriter();
            // The lambda writes the body through WriteXmlContent with the copied list.
            XmlHelper.CreateXmlWriterForSipRequest(sw, null, (writer, context) =>
            {
                WriteXmlContent(writer, strDescribe, TempInviteList);
            });

            req.Message.Body = sw.ToString();

            // inviteList[0] is read for the failure text, so an empty list throws here.
            ErrorHelper.HandleSendRequestErrorAndTimeout(req, Owner, op, string.Format(Zenmevio.Client.Resource.StringTable.Contact.InviteOpenZENMEVIOServiceFailed, inviteList[0].strTarget));
            req.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponse_AsyncInviteMobileOpenZENMEVIOService);

            Owner.SendSipMessage(req);
            return true;
        }

        /// <summary>
        /// Writes contacts with invite-desc and one contact element per target. For example, a
        /// valid number, an invalid number and an e-mail give two contact elements: one with a tel
        /// uri and one with an email attribute.
        /// </summary>
        private void WriteXmlContent(XmlWriter writer, string strDescribe, List<FetionInviteInfo> inviteList)
        {
            writer.WriteStartElement("contacts");
            writer.WriteAttributeString("invite-desc", strDescribe);
            for (int i = 0; i < inviteList.Count; i++)
            {
                if (inviteList[i].TargetType == FetionInviteType.MobileNumber)
                {
                    //如果是手机号，那么处理
                    if (inviteList[i].blnValidate)
                    {
                        writer.WriteStartElement("contact");
                        // Mobile targets are sent as tel uris. Every other target type is sent as
                        // an e-mail.
                        writer.WriteAttributeString("uri", "tel:" + inviteList[i].strTarget);
                        writer.WriteEndElement();
                    }
                }
                else
                {
                    //如果是邮箱。那么添加email
                    writer.WriteStartElement("contact");
                    writer.WriteAttributeString("email", inviteList[i].strTarget);
                    writer.WriteEndElement();
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Single-number variant using the InviteMobileUser event. An invalid number raises an
        /// error and returns false without sending; the tel uri comes from CreateTelUri and the
        /// description is sent as desc.
        /// </summary>
        public bool AsyncInviteMobileOpenZENMEVIOService(string mobileNo, string description, AsyncBizOperation op)
        {
            if (!ZenmevioHelper.IsSelmelinMobileNo(mobileNo))
            {
                LogHelper.LogFatalError("手机号不正确");
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgInvalidMobileNo));
                return false;
            }

            string uri = IicUri.CreateTelUri(mobileNo).Raw;

            SipRequest req = Owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("InviteMobileUser"));
            req.Context = op;

            StringWriter sw = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(sw, null, delegate(XmlWriter writer, object context)
            {
                writer.WriteStartElement("contacts");
                writer.WriteStartElement("contact");
                writer.WriteAttributeString("uri", uri);
                writer.WriteAttributeString("desc", description);
                writer.WriteEndElement();
                writer.WriteEndElement();
            });

            req.Message.Body = sw.ToString();

            ErrorHelper.HandleSendRequestErrorAndTimeout(req, Owner, op, string.Format(Zenmevio.Client.Resource.StringTable.Contact.InviteOpenZENMEVIOServiceFailed, mobileNo));
            req.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponse_AsyncInviteMobileOpenZENMEVIOService);

            Owner.SendSipMessage(req);
            return true;
        }

        /// <summary>
        /// Handles replies to both invite overloads. On 200 the body is turned into one result per
        /// contact and delivered as a list; other statuses raise a single error whose ErrorCode is
        /// the status, apart from the default case.
        /// </summary>
        private void finalResponse_AsyncInviteMobileOpenZENMEVIOService(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse resp = e.Response;
            
            AsyncBizOperation op = (AsyncBizOperation)resp.Request.Context;
            List<ZenmevioErrorEventArgs> results = null;
            ZenmevioErrorEventArgs errorEventArgs = null;

            // Sensitive-word rejections are reported with code 406, whatever the status code says.
            if (!resp.IsSensitiveWords)
            {
                switch (resp.Message.StatusCode)
                {
                    case 200:
                        results = InviteProtocolProcess(resp, op);
                        // On 200, the per-contact outcomes, successes included, go to the caller
                        // through the error-list callback.
                        op.FireZenmevioErrorListInUiThread(results);
                        break;

                    case 400:
                        errorEventArgs = new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgBadRequest);
                        errorEventArgs.ErrorCode = 400;
                        op.FireZenmevioErrorInUiThread(errorEventArgs);
                        break;

                    case 500:
                        errorEventArgs = new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgSipRespInternalServerError);
                        errorEventArgs.ErrorCode = 500;
                        op.FireZenmevioErrorInUiThread(errorEventArgs);
                        break;

                    case 503:
                        errorEventArgs = new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgAddBuddy503);
                        errorEventArgs.ErrorCode = 503;
                        op.FireZenmevioErrorInUiThread(errorEventArgs);
                        break;

                    case 420:
                        errorEventArgs = new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgAddBuddy420);
                        errorEventArgs.ErrorCode = 420;
                        op.FireZenmevioErrorInUiThread(errorEventArgs);
                        break;

                    case 421:
                        errorEventArgs = new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgAddBuddy421);
                        errorEventArgs.ErrorCode = 421;
                        op.FireZenmevioErrorInUiThread(errorEventArgs);
                        break;

                    default:
                        errorEventArgs = new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgUnknownError);
                        op.FireZenmevioErrorInUiThread(errorEventArgs);
                        break;
                }
            }
            else
            {
                errorEventArgs = new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgSensitiveWordsError);
                errorEventArgs.ErrorCode = 406;
                op.FireZenmevioErrorInUiThread(errorEventArgs);
            }
        }

        /// <summary>
        /// Turns a 200 invite reply into one ZenmevioErrorEventArgs per contact element found
        /// anywhere in the body. A body that fails to load yields a single failure entry; a
        /// non-numeric status-code throws out of this method.
        /// </summary>
        private List<ZenmevioErrorEventArgs> InviteProtocolProcess(SipResponse resp, AsyncBizOperation op)
        {
            List<ZenmevioErrorEventArgs> lstInviteResponse = new List<ZenmevioErrorEventArgs>();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.LoadXml(resp.Message.Body);
            }
            catch (Exception)
            {
                ZenmevioErrorEventArgs errorEventArgs = new ZenmevioErrorEventArgs("邀请开通失败。");
                lstInviteResponse.Add(errorEventArgs);
                return lstInviteResponse;
            }

            XmlElement xmlRoot = xmlDoc.DocumentElement;
            XmlNodeList contactList = xmlRoot.SelectNodes("//contact");

            if (contactList.Count > 0)
            {
                foreach (XmlNode item in contactList)
                {
                    ZenmevioErrorEventArgs eventArgs = null;

                    XmlElement element = (XmlElement)item;
                    string xmlAttributeCode = element.GetAttribute("status-code");
                    string xmlAttributeURI = element.GetAttribute("uri");
                    IicUri uri = null;
                    string xmlAttributeEmail = element.GetAttribute("email");
                    if (!string.IsNullOrEmpty(xmlAttributeURI))
                    {
                        uri = new IicUri(xmlAttributeURI);
                    }

                    int code = -1;
                    // A missing status code counts as 0, which is treated the same as 200.
                    if (string.IsNullOrEmpty(xmlAttributeCode))
                    {
                        code = 0;
                    }
                    else
                    {
                        code = int.Parse(xmlAttributeCode);
                    }

                    switch (code)
                    {
                        case 0:
                        case 200:
                            //格式正确
                            eventArgs = CreateErrorEventArgs(string.Empty, 200, xmlAttributeURI, uri, xmlAttributeEmail);
                            break;

                        case 400:
                            //格式有误
                            eventArgs = CreateErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgBadRequest, 400, xmlAttributeURI, uri, xmlAttributeEmail);
                            break;

                        case 500:
                            //服务错误
                            eventArgs = new ZenmevioErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgSipRespInternalServerError);
                            break;

                        case 460:
                            //已经开通
                            eventArgs = CreateErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgBuddyAlreadyOpenIIC, 460, xmlAttributeURI, uri, xmlAttributeEmail);
                            break;

                        case 503:
                            //好友人数已经达到
                            eventArgs = CreateErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgAddBuddy503, 460, xmlAttributeURI, uri, xmlAttributeEmail);
                            break;

                        case 486:
                            // The error-reason attribute picks a limit message; the five known
                            // reasons keep code 486.
                            string reason = element.GetAttribute("error-reason");
                            switch (reason)
                            {
                                case "hourly-limit":
                                    eventArgs = CreateErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgSendRequestHourlyLimit, 486, xmlAttributeURI, uri, xmlAttributeEmail);
                                    break;
                                case "daily-limit":
                                    eventArgs = CreateErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgSendRequestDailyLimit, 486, xmlAttributeURI, uri, xmlAttributeEmail);
                                    break;
                                case "monthly-limit":
                                    eventArgs = CreateErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgSendRequestMonthlyLimit, 486, xmlAttributeURI, uri, xmlAttributeEmail);
                                    break;
                                case "same-user-daily-limit":
                                    eventArgs = CreateErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgSendRequestSameUserDailyLimit, 486, xmlAttributeURI, uri, xmlAttributeEmail);
                                    break;
                                case "same-user-monthly-limit":
                                    eventArgs = CreateErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgSendRequestSameUserMonthlyLimit, 486, xmlAttributeURI, uri, xmlAttributeEmail);
                                    break;
                                default:
                                    // Unknown limit reasons fall back to the general limit message
                                    // with code 156.
                                    eventArgs = CreateErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgAddBuddyOperationToLimit, 156, xmlAttributeURI, uri, xmlAttributeEmail);
                                    break;
                            }


                            break;
                        default:
                            eventArgs = CreateErrorEventArgs(Zenmevio.Client.Resource.StringTable.MsgUnknownError, -1, xmlAttributeURI, uri, xmlAttributeEmail);
                            break;
                    }
                    lstInviteResponse.Add(eventArgs);
                }
            }

            return lstInviteResponse;
        }

        /// <summary>
        /// strMobileNo holds the raw uri text; when it is set, iicUri was built from it, so the
        /// context is the uri's mobile number, or its sid when there is none. For example, a tel
        /// uri gives its number and a sip uri its sid.
        /// </summary>
        private ZenmevioErrorEventArgs CreateErrorEventArgs(string strSummary, int nSipResponseCode, string strMobileNo, IicUri iicUri, string strEmail)
        {
            ZenmevioErrorEventArgs errorEventArgs = new ZenmevioErrorEventArgs(strSummary);
            errorEventArgs.ErrorCode = nSipResponseCode;
            // The error context is the mobile number or the sid when a uri came back, and
            // otherwise the e-mail.
            if (!string.IsNullOrEmpty(strMobileNo))
            {
                if (!string.IsNullOrEmpty(iicUri.MobileNo))
                {
                    errorEventArgs.Context = iicUri.MobileNo;
                }
                else
                {
                    errorEventArgs.Context = iicUri.Sid;
                }
            }
            else
            {
                errorEventArgs.Context = strEmail;
            }
            return errorEventArgs;
        }

        #endregion

        #region notify

        //SIPC Notify
        private void Owner_SipNotifyReceived(object sender, SipRequestReceivedEventArgs e)
        {
            // Handler for every notify the owner receives, subscribed in the constructor. It
            // records the notify first, then dispatches by event value: contact events, presence
            // changes, and user-info syncs handed to the contact-list section parser.
            SipRequest req = e.Request;
            DateTime recvTime = User.ServerTime;
            string eventName = req.Message.Event.Value;
            string i = req.Message.CallId.Value;
            string q = req.Message.CSeq.Number.ToString();
            string strData = string.Empty;
            string method = req.Message.Method;
            // Only the methods N and BN produce a record line.
            if (string.Compare(method, "N") == 0)
            {
                // Every notify is recorded in the Soldetia log before any dispatch. Methods other than
                // N and BN record an empty string.
                strData = string.Format("<Notify t=\"{0}\" n=\"{1}\" i=\"{2}\" q=\"{3}\" />", recvTime.ToString("yyyy-MM-dd HH:mm:ss"), eventName, i, q);
            }
            else if (string.Compare(method, "BN") == 0)
            {
                strData = string.Format("<BENotify t=\"{0}\" n=\"{1}\" i=\"{2}\" q=\"{3}\" />", recvTime.ToString("yyyy-MM-dd HH:mm:ss"), eventName, i, q);
            }

            Owner.SoldetiaManager.Record(strData);

            if (req.Message.Event == null || req.Message.Event.Name == null)
            {
                return;
            }

            // Event values not listed here are ignored.
            switch (req.Message.Event.Value)
            {
                case "contact":
                    notify_EventContact(req);
                    break;

                case "PresenceV4":
                    notify_EventPresence(req);
                    break;

                // the server's changes to the list (a buddy who answered a request, ...)
                case "SyncUserInfoV4":
                    XmlDocument sync = new XmlDocument();
                    sync.XmlResolver = null;
                    sync.LoadXml(req.Message.Body);
                    ((ContactListV4)this).ParseContactListChanged(sync.SelectSingleNode("events/event/user-info/contact-list"));
                    break;

                default:
                    break;
            }
        }

        private void notify_EventContact(SipRequest req)
        {
            // Parses a contact notify and walks every events/event element; each event is expected
            // to carry one child node.
            XmlDocument xmlBody = new XmlDocument();
            xmlBody.XmlResolver = null;
            xmlBody.LoadXml(req.Message.Body);

            string nn = "events/event";
            XmlNodeList eventNodelist = xmlBody.SelectNodes(nn);

            foreach (XmlNode eventNode in eventNodelist)
            {
                string type = XmlHelper.ReadXmlAttributeString(eventNode, "type");

                // Events that do not have exactly one child node are logged and skipped.
                if (eventNode.ChildNodes.Count != 1)
                {
                    ClientLogger.WriteBizOperation("notify_ContactEvent", @"node childcount>1" + eventNode);
                    continue;
                }

                // Only AddBuddyApplication is handled; other contact event types are ignored here.
                switch (type)
                {
                    case "AddBuddyApplication":
                        notify_EventContact_AddBuddyApplication(eventNode, req);
                        break;

                    default:
                        break;
                    
                }
            }
        }

        /// <summary>
        /// Hands the contacts node to the shared parser as AddBuddyNotify with no op; errors then
        /// go to Owner without an operation.
        /// </summary>
        private void notify_EventContact_AddBuddy(XmlNode xmlNode, SipRequest req)
        {
            XmlNode nodeContacts = xmlNode.SelectSingleNode("contacts");
            parseAddBuddyResponseOrNotifyNode_UpdateBuddy(nodeContacts, ParseBuddyType.AddBuddyNotify,null);
        }

        /// <summary>
        /// Same as the add notify but as UpdateBuddyNotify, which records the other side's answer
        /// for existing friends.
        /// </summary>
        private void notify_EventContact_UpdateBuddy(XmlNode xmlNode, SipRequest req)
        {
            XmlNode nodeContacts = xmlNode.SelectSingleNode("contacts");
            parseAddBuddyResponseOrNotifyNode_UpdateBuddy(nodeContacts, ParseBuddyType.UpdateBuddyNotify, null);
        }

        private void notify_EventContact_DeleteBuddy(XmlNode xmlNode, SipRequest req)
        {
            // Removes every listed buddy with a valid uri that is on the list. A next-uri is
            // passed on so the resulting stranger can still be found under the new uri; the
            // version is then stored and the list saved.
            XmlNode nodeContacts = xmlNode.SelectSingleNode("contacts");

            string version = XmlHelper.ReadXmlAttributeString(nodeContacts, "version");
            if (version.Length == 0)
            {
                LogHelper.LogFatalError("返回ContactList的Version<=0");
                LogHelper.LogReceivedSipMessage(req);
                return;
            }

            string nn = "buddies/buddy";
            XmlNodeList nlContacts = nodeContacts.SelectNodes(nn);
            foreach (XmlNode nodeContact in nlContacts)
            {
                string uriStr = XmlHelper.ReadXmlAttributeString(nodeContact, "uri");

                if (!new IicUri(uriStr).IsValid)
                {
                    LogHelper.LogFatalError("uri不合法");
                    LogHelper.LogReceivedSipMessage(req);
                    continue;
                }

                Contact contact = Contacts.FindContact(uriStr);
                if (contact != null)
                {
                    string nextUriStr = XmlHelper.ReadXmlAttributeString(nodeContact, "next-uri");
                    if (!string.IsNullOrEmpty(nextUriStr))
                    {
                        RemoveContact(contact, new IicUri(nextUriStr));
                    }
                    else
                    {
                        RemoveContact(contact);
                    }
                }
            }

            Version = version;
            SaveContactListXml();
        }

        private void notify_EventContact_AddMobileBuddy(XmlNode xmlNode, SipRequest req)
        {
            // Mobile-buddy add notify, handled as AddMobileBuddyNotify.
            XmlNode nodeContacts = xmlNode.SelectSingleNode("contacts");
            parseAddBuddyResponseOrNotifyNode_UpdateBuddy(nodeContacts, ParseBuddyType.AddMobileBuddyNotify, null);
        }

        private void notify_EventContact_UpdateMobileBuddy(XmlNode xmlNode, SipRequest req)
        {
            // Mobile-buddy update notify, handled as UpdateMobileBuddyNotify.
            XmlNode nodeContacts = xmlNode.SelectSingleNode("contacts");
            parseAddBuddyResponseOrNotifyNode_UpdateBuddy(nodeContacts, ParseBuddyType.UpdateMobileBuddyNotify, null);
        }

        private void notify_EventContact_DeleteMobileBuddy(XmlNode xmlNode, SipRequest req)
        {
            // Like the buddy delete notify, but reads mobile-buddies/mobile-buddy entries.
            XmlNode nodeContacts = xmlNode.SelectSingleNode("contacts");

            string version = XmlHelper.ReadXmlAttributeString(nodeContacts, "version");
            if (version.Length == 0)
            {
                LogHelper.LogFatalError("返回ContactList的Version<=0");
                LogHelper.LogReceivedSipMessage(req);
                return;
            }

            string nn = "mobile-buddies/mobile-buddy";
            XmlNodeList nlContacts = nodeContacts.SelectNodes(nn);
            foreach (XmlNode nodeContact in nlContacts)
            {

                string uriStr = XmlHelper.ReadXmlAttributeString(nodeContact, "uri");

                if (!new IicUri(uriStr).IsValid)
                {
                    LogHelper.LogFatalError("uri不合法");
                    LogHelper.LogReceivedSipMessage(req);
                    continue;
                }

                Contact contact = Contacts.FindContact(uriStr);
                string nextUriStr = XmlHelper.ReadXmlAttributeString(nodeContact, "next-uri");
                if (!string.IsNullOrEmpty(nextUriStr))
                {
                    RemoveContact(contact, new IicUri(nextUriStr));
                }
                else
                {
                    RemoveContact(contact);
                }
            }

            Version = version;
            SaveContactListXml();
        }

        private void notify_EventContact_AddChatFriend(XmlNode node, SipRequest req)
        {
            // The version is checked here and again inside parseAddChatFriend, which gets a null
            // op and so creates its own.
            XmlNode nodeContacts = node.SelectSingleNode("contacts");

            string version = XmlHelper.ReadXmlAttributeString(nodeContacts, "version");
            if (version.Length == 0)
            {
                LogHelper.LogFatalError("返回ContactList的Version<=0");
                LogHelper.LogReceivedSipMessage(req);
                return;
            }

            parseAddChatFriend(nodeContacts, null, req);
        }

        private void notify_EventContact_DeleteChatFriend(XmlNode xmlNode, SipRequest req)
        {
            // Removes listed chat friends found in Contacts; RemoveContact drops group -1 once the
            // last chat friend is gone.
            XmlNode nodeContacts = xmlNode.SelectSingleNode("contacts");

            string version = XmlHelper.ReadXmlAttributeString(nodeContacts, "version");
            if (version.Length == 0)
            {
                LogHelper.LogFatalError("返回ContactList的Version<=0");
                LogHelper.LogReceivedSipMessage(req);
                return;
            }

            string nn = "chat-friends/chat-friend";
            XmlNodeList nlContacts = nodeContacts.SelectNodes(nn);
            foreach (XmlNode nodeContact in nlContacts)
            {
                string uriStr = XmlHelper.ReadXmlAttributeString(nodeContact, "uri");

                if (!new IicUri(uriStr).IsValid)
                {
                    LogHelper.LogFatalError("uri不合法");
                    LogHelper.LogReceivedSipMessage(req);
                    continue;
                }

                Contact contact = Contacts.FindContact(uriStr);
                if (contact != null)
                {
                    RemoveContact(contact);
                }
            }

            Version = version;
            SaveContactListXml();
        }

        private void notify_EventContact_AddBuddyApplication(XmlNode xmlNode, SipRequest req)
        {
            // Handles incoming add requests, one per application element. Each one that passes the
            // checks gets a contact or stranger and raises AddBuddyRequest on the UI thread with
            // the uri, source, time, message and phrase id.
            XmlNodeList nodeApplication = xmlNode.SelectNodes("application");
            foreach (XmlNode application in nodeApplication)
            {
                string uriStr = XmlHelper.ReadXmlAttributeString(application, "uri");
                if (uriStr.Length == 0)
                {
                    LogHelper.LogFatalError("uri不合法");
                    LogHelper.LogReceivedSipMessage(req);
                    continue;
                }

                IicUri uri = new IicUri(uriStr);

                //过滤黑名单
                if (Owner.BlackList.Contains(uri))
                {
                    // Returns instead of continuing, so later applications in the same notify are
                    // not processed either.
                    return;
                }

                //过滤已经存在并且为隐私过滤状态的联系人加你为好友的情况
                Contact c = Owner.ContactList.Contacts[uriStr];
                if (c != null)
                {
                    //等于2时表示是隐私过滤状态允许对方加自己为好友请求
                    if (c.Permissions.PermissionPointContact.FinalValue == 2)
                    {
                        return;
                    }
                }


                string msg = XmlHelper.ReadXmlAttributeString(application, "desc");

                // A missing type reads as 0, which counts as an ordinary application.
                int sourceType = XmlHelper.ReadXmlAttributeInt32(application, "type", 0);

                // Falls back to the local time when the time attribute is missing or does not
                // parse.
                DateTime time = DateTime.Now;
                try
                {
                    // DateTime.Parse uses the current culture; a failure keeps the local time set
                    // above.
                    time = DateTime.Parse(XmlHelper.ReadXmlAttributeString(application, "time"));
                }
                catch
                {
                }

                int? phraseID = XmlHelper.ReadXmlAttributeInt32(application, "addbuddy-phrase-id");

                // Errors from the lookup are marked as handled so that nothing is shown for them.
                AsyncBizOperation op = new AsyncBizOperation();
                op.IsZenmevioErrorHandled = true;
                //验证信息添加到临时好友列表，有可能是来电信息
                
                Contact contact = FindOrCreateContact(uriStr, op);

                if (contact != null)
                {
                    string contactID = XmlHelper.ReadXmlAttributeString(application, "user-id");
                    if (!string.IsNullOrEmpty(contactID))
                    {
                        contact.InternalId = contactID;
                    }
                    // 1 marks an application made by mobile number; any other value is treated as
                    // an ordinary friend application.
                    bool isMobileNoApp = (sourceType == 1);//isMobileNoApp目的是增加识别是手机申请还是好友申请,1为手机2为一般好友
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, AddBuddyRequest, new AddBuddyApplicationEventArgs(uriStr, isMobileNoApp, time, msg, phraseID));
                }
            }
        }

        private void notify_EventContact_SmsInviteSucceeded(XmlNode xmlNode, SipRequest req)
        {
            // Raises SmsInviteSucceeded for each contact element that has a tel-uri, passing its
            // sip-uri as well; entries without a tel-uri are logged and skipped.
            XmlNodeList nodeApplication = xmlNode.SelectNodes("contact");
            foreach (XmlNode application in nodeApplication)
            {
                string uriStr = XmlHelper.ReadXmlAttributeString(application, "tel-uri");
                if (uriStr.Length == 0)
                {
                    LogHelper.LogFatalError("uri不合法");
                    LogHelper.LogReceivedSipMessage(req);
                    continue;
                }

                string sip_uri = XmlHelper.ReadXmlAttributeString(application, "sip-uri");
                FuncDispatcher.InvokeEventHandlerInUiThread(this, SmsInviteSucceeded, new SmsInviteSucceededEventArgs(uriStr, sip_uri));
            }
        }

        private void notify_EventPresence(SipRequest req)
        {
            // Dispatches each events/event of a presence notify by type; only PresenceChanged is
            // acted on.
            XmlDocument body = new XmlDocument();
            body.XmlResolver = null;
            body.LoadXml(req.Message.Body.ToString());

            string nn = "events/event";
            XmlNodeList nodeEvents = body.SelectNodes(nn);

            foreach (XmlNode nodeEvent in nodeEvents)
            {
                string type = XmlHelper.ReadXmlAttributeString(nodeEvent, "type");

                switch (type)
                {
                    case "PresenceChanged":
                        // The whole request is passed on; the handler searches the body again for
                        // the PresenceChanged event.
                        notify_EventPresence_PresenceChanged(req);
                        break;
                    default:
                        break;
                }
            }
        }

        protected virtual void notify_EventPresence_PresenceChanged(SipRequest req)
        {
            // Virtual, so a derived list can replace presence handling. Each presence element
            // updates the user's own presence or a known contact, inside one suspended block.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(req.Message.Body.Trim());

            XmlNode node = doc.SelectSingleNode("//event[@type='PresenceChanged']");
            if (node == null)
            {
                return;
            }

            XmlNodeList l = node.SelectNodes("presence");

            using (new Suspender(this))
            {
                foreach (XmlNode n in l)
                {
                    string uriStr = XmlHelper.ReadXmlAttributeString(n, "uri");

                    IicUri uri = new IicUri(uriStr);

                    if (!uri.IsValid)
                    {
                        LogHelper.LogFatalError("Notify_PresenceChanged,uri不合法");
                        LogHelper.LogReceivedSipMessage(req);
                        continue;
                    }

                    // A presence entry for the user's own uri updates the user's own presence and
                    // is not treated as a contact.
                    if (Owner.Uri.EqualsSmartly(uri))//My presence changes
                    {
                        Owner.Presence.LoadXmlNode(n);
                        continue;
                    }

                    // Only list contacts are found here; presence for strangers is logged and
                    // skipped.
                    Contact contact = Contacts.FindContact(uri);
                    if (contact == null)
                    {
                        LogHelper.LogFatalError("Notify_PresenceChanged,根据uri 找不到联系人");
                        LogHelper.LogReceivedSipMessage(req);
                        continue;
                    }

                    // Updates to personal info are suspended so that the nickname, mood and
                    // portrait changes come out as one update.
                    contact.PersonalInfo.SuspendUpdate();

                    contact.Presence.LoadXmlNode(n);

                    XmlNode nnPresencePersonal = n.SelectSingleNode("personal");
                    if (nnPresencePersonal != null)
                    {
                        XmlAttribute att = nnPresencePersonal.Attributes["nickname"];
                        if (att != null)
                        {
                            // After a nickname change the display name is worked out again.
                            contact.PersonalInfo.Nickname = new ContactInfoItem<string>(att.Value);
                            contact.PersonalInfo.UpdateDisplayName();
                        }

                        att = nnPresencePersonal.Attributes["impresa"];
                        if (att != null)
                        {
                            // Line breaks in the mood phrase are turned into spaces.
                            contact.Presence.MoodPhrase = new ContactInfoItem<string>(StringHelper.ReplaceCrLfToSpace(att.Value));
                        }

                        att = nnPresencePersonal.Attributes["portrait-crc"];
                        if (att != null)
                        {
                            contact.PersonalInfo.PortraitCrc = att.Value;
                            // A portrait download starts whenever the crc attribute is present.
                            Owner.PortraitDownloader.AsyncGetPortrait(contact.PersonalInfo, DownloadPortraitPriority.Normal);
                        }
                    }

                    // Resumed after all three attributes are applied, pairing the SuspendUpdate
                    // above.
                    contact.PersonalInfo.ResumeUpdate();
                }
            }
        }

        private void notify_EventContact_GetContactsInfo(SipRequest req)
        {
            // Reads the results/contacts node of a ServiceResult event, applies it through
            // ParseContactInfoNode with no requested properties, and saves the list.
            XmlDocument body = new XmlDocument();
            body.XmlResolver = null;
            body.LoadXml(req.Message.Body.Trim());

            XmlNode nn = body.SelectSingleNode("//event[@type='ServiceResult']");
            if (nn == null)
            {
                return;
            }

            string nnStr = "results/contacts";
            XmlNode node = nn.SelectSingleNode(nnStr);

            ParseContactInfoNode(node, string.Empty);
            SaveContactListXml();
        }

        internal void notify_EventContact_AddToBlacklist(XmlNode xmlNode, SipRequest req)
        {
            // Applies a blacklist addition pushed by the server. Each valid uri is added once, and
            // a list contact also raises its block event; the version is then stored and the list
            // saved.
            XmlNode nodeContacts = xmlNode.SelectSingleNode("contacts");

            string version = XmlHelper.ReadXmlAttributeString(nodeContacts, "version");
            if (version.Length == 0)
            {
                LogHelper.LogFatalError("返回ContactList的Version<=0");
                LogHelper.LogReceivedSipMessage(req);
                return;
            }

            string nn = "blacklist/blocked";
            XmlNodeList nlContacts = nodeContacts.SelectNodes(nn);
            foreach (XmlNode nodeContact in nlContacts)
            {
                string uriStr = XmlHelper.ReadXmlAttributeString(nodeContact, "uri");
                string userID = XmlHelper.ReadXmlAttributeString(nodeContact, "user-id");

                if (!new IicUri(uriStr).IsValid)
                {
                    LogHelper.LogFatalError("uri不合法");
                    LogHelper.LogReceivedSipMessage(req);
                    continue;
                }


                Contact contact = Contacts.FindContact(uriStr);
                if (contact == null)
                {
                    IicUri uri = new IicUri(uriStr);
                    // Unknown users are blacklisted with an empty local name. No block event is
                    // raised, because there is no contact object.
                    if (!Owner.BlackList.Contains(uri))
                    {
                        Owner.BlackList.Add(new BlackListContact(userID, uri, string.Empty));
                    }
                }
                else
                {
                    if (!Owner.BlackList.Contains(contact.Uri))
                    {
                        Owner.BlackList.Add(new BlackListContact(userID, contact.Uri, contact.DisplayName));
                        contact.InnerOnContactIsBlockChanged(new BlockEventArgs(true));
                    }
                }
            }

            Version = version;
            SaveContactListXml();
        }

        internal void notify_EventContact_RemoveFromBlacklist(XmlNode xmlNode, SipRequest req)
        {
            // Mirror of the add notify: each valid uri is taken off the blacklist, and a list
            // contact gets a block event with false.
            XmlNode nodeContacts = xmlNode.SelectSingleNode("contacts");

            string version = XmlHelper.ReadXmlAttributeString(nodeContacts, "version");
            if (version.Length == 0)
            {
                LogHelper.LogFatalError("返回ContactList的Version<=0");
                LogHelper.LogReceivedSipMessage(req);
                return;
            }

            string nn = "blacklist/blocked";
            XmlNodeList nlContacts = nodeContacts.SelectNodes(nn);
            foreach (XmlNode nodeContact in nlContacts)
            {
                string uriStr = XmlHelper.ReadXmlAttributeString(nodeContact, "uri");

                if (!new IicUri(uriStr).IsValid)
                {
                    LogHelper.LogFatalError("uri不合法");
                    LogHelper.LogReceivedSipMessage(req);
                    continue;
                }

                Contact contact = Contacts.FindContact(uriStr);
                if (contact == null)
                {
                    IicUri uri = new IicUri(uriStr);
                    if (Owner.BlackList.Contains(uri))
                    {
                        Owner.BlackList.Remove(uri);
                    }
                }
                else
                {
                    if (Owner.BlackList.Contains(contact.Uri))
                    {
                        Owner.BlackList.Remove(contact.Uri);
                        contact.InnerOnContactIsBlockChanged(new BlockEventArgs(false));
                    }
                }
            }

            Version = version;
            SaveContactListXml();
        }
        //将添加好友相应信息存储到数据库，可以选择是否存储。
        public void SaveAddbuddyMessage(IMessage msg)
        {
            //个人配置处可以选择是否缓存个人信息
            if (!Owner.Configuration.UserSetting.SaveMyInfo
                || (Owner.Configuration.UserSetting.SaveMyInfo
                && Owner.Configuration.UserSetting.ConversationSetting.SaveMessages))	//user.ConversationSetting.SaveMessages消息缓存  ConversationSetting会话
            {
                // Skipped only when SaveMyInfo is on and SaveMessages is off; with SaveMyInfo off
                // the record is always saved.
                Owner.HistoryManager.SaveMessage(msg);
            }
        }
        #endregion

        /// <summary>
        /// Both are reset to -1 by Clear.
        /// </summary>
        private long _subCallId = -1;
        private int _subCSeq = -1;

        public ContactList(User owner)
            : base(owner)
        {
            // Contacts and Strangers are created without the owner argument that the typed
            // collections get.
            _groups = new ContactGroupCollection(this);
            _buddies = new ContactCollection(this);
            _mobileBuddies = new ContactCollection(this);
            _chatFriends = new ContactCollection(this);
            _robots = new ContactCollection(this);
            _contacts = new ContactCollection();
            _strangers = new ContactCollection();
            _contactChangedEventArgsCol = new List<ContactChangedEventArgs>();

            // Contact and presence notifications are handled only through this subscription.
            owner.SipNotifyReceived += new EventHandler<SipRequestReceivedEventArgs>(Owner_SipNotifyReceived);
        }

        /// <summary>
        /// Created on first read, so callers never see null; Clear drops it and the next read makes
        /// a new list.
        /// </summary>
        internal List<IicUri> PenddingAddBuddyRequestUri
        {
            get
            {
                if (_penddingAddBuddyRequestUri == null)
                {
                    _penddingAddBuddyRequestUri = new List<IicUri>();
                }
                return _penddingAddBuddyRequestUri;
            }
        }

        #region ContactList Properties

        public ContactGroupCollection Groups
        {
            get
            {
                // Sorting is switched on again on every access.
                _groups.Sorted = true;
                return _groups;
            }
        }

        public ContactCollection Contacts
        {
            get
            {
                return _contacts;
            }
        }

        public ContactCollection Strangers
        {
            get
            {
                return _strangers;
            }
        }

        /// <summary>
        /// The setter stores any string as given; it is internal, so only this assembly updates the
        /// version.
        /// </summary>
        public string Version
        {
            get
            {
                return _version;
            }
            internal set
            {
                _version = value;
            }
        }

        public ContactCollection Buddies
        {
            get
            {
                return _buddies;
            }
        }

        public ContactCollection ChatFriends
        {
            get
            {
                return _chatFriends;
            }
        }

        public ContactCollection Robots
        {
            get
            {
                return _robots;
            }
        }
        public ContactCollection MobileBuddies
        {
            get
            {
                return _mobileBuddies;
            }
        }

        /// <summary>
        /// Created on first read, so callers never see null.
        /// </summary>
        public List<Contact> RecentBuddies
        {
            get
            {
                if (_recentBuddies == null)
                {
                    _recentBuddies = new List<Contact>();
                }
                return _recentBuddies;
            }
        }

        #endregion

        #region FindContactMethod

        /// <summary>
        /// Looks in Contacts, then Strangers, and otherwise creates a stranger and adds it to
        /// Strangers.
        /// </summary>
        public Contact FindOrCreateContact(string uri, AsyncBizOperation op)
        {
            Contact c = Contacts[uri];
            if (c != null)
            {
                return c;
            }

            Contact s = Strangers[uri];
            if (s != null)
            {
                // A stranger with no domain takes on the requested uri when the two differ other
                // than in case.
                if (string.IsNullOrEmpty(s.Uri.Domain)
                    && s.Uri.Raw.ToLower() != uri.ToLower())
                {
                    s.Uri = new IicUri(uri);
                }
                return s;
            }

            // A new stranger is created with its flag set to true and is added to Strangers.
            Stranger stran = new Stranger(Owner, uri, true);
            Strangers.Add(stran);

            return stran;
        }

        /// <summary>
        /// Same lookup as the overload above, but with getInfo set it asks an existing contact or
        /// stranger to fetch its info through op, and passes getInfo to a new stranger's
        /// constructor. This overload does not adjust a stranger's uri.
        /// </summary>
        public Contact FindOrCreateContact(string uri, AsyncBizOperation op, bool getInfo)
        {
            Contact c = Contacts[uri];
            if (c != null)
            {
                if (getInfo)
                {
                    c.GetContactInfo(op);
                }
                return c;
            }

            Contact s = Strangers[uri];
            if (s != null)
            {
                if (getInfo)
                {
                    s.GetContactInfo(op);
                }

                return s;
            }

            Stranger stran = new Stranger(Owner, uri, getInfo);
            Strangers.Add(stran);

            return stran;
        }

        /// <summary>
        /// 查找或者添加从添加好友列表。
        /// </summary>
        /// <param name="uri"></param>
        /// <param name="op"></param>
        /// <returns></returns>
        public Contact FindOrCreateContactFromAddBuddy(string uri, AsyncBizOperation op)
        {
            // Nothing is created here: a uri in neither Contacts nor Strangers gives null.
            Contact c = Contacts[uri];
            if (c != null)
            {
                return c;
            }

            return Strangers[uri];
        }

        public Contact FindOrCreateContactByInternalId(string internalID, AsyncBizOperation op)
        {
            // Owner.GetUri runs before the lookup, and its display name is not used.
            string iicUri;
            string displayName;
            Owner.GetUri(internalID, out iicUri, out displayName, true);
            return FindOrCreateContact(iicUri, op);
        }

        public void AsyncGetUri(string userId, AsyncBizOperation op)
        {
            // The user id is stored in ContextForBiz; on success it is replaced by the uri text,
            // so callers read the result from the same field.
            op.ContextForBiz = userId;
            // The lookup runs on the thread pool, and the result comes back on the UI thread
            // through the operation.
            ThreadPool.QueueUserWorkItem(GetUriInThreadByInternalID, op);
        }

        private void GetUriInThreadByInternalID(object context)
        {
            AsyncBizOperation op = context as AsyncBizOperation;
            // op comes from a safe cast; ContextForBiz still holds the user id put there by
            // AsyncGetUri.
            string userId = op.ContextForBiz.ToString();

            try
            {
                string iicUri;
                string displayName;
                Owner.GetUri(userId, out iicUri, out displayName, true);

                if (!string.IsNullOrEmpty(iicUri))
                {
                    op.ContextForBiz = iicUri;
                    op.FireSuccessedInUiThread(EventArgs.Empty);
                }
                else
                {
                    // An empty uri counts as failure with empty text; exceptions are reported with
                    // their full text.
                    op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(string.Empty));
                }
            }
            catch (Exception e)
            {
                op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(e.ToString()));
            }
        }

        public Contact FindContact(string uri)
        {
            return FindContact(uri, true);
        }

        /// <summary>
        /// Contacts first; strangers only when includeStranger is set and no contact matched. For
        /// example, a stranger whose NextUri prints as the given text is returned even if its own
        /// uri differs.
        /// </summary>
        public Contact FindContact(string uri, bool includeStranger)
        {
            Contact c = Contacts[uri];
            if (c == null)
            {
                if (includeStranger)
                {
                    foreach (Stranger s in Strangers)
                    {
                        // A stranger also matches on the uri it moved to (NextUri), which is set
                        // when a contact is removed.
                        if (s.Uri.ToString() == uri || (s.NextUri != null && s.NextUri.ToString() != string.Empty && s.NextUri.ToString() == uri))
                        {
                            return s;
                        }
                    }
                }
            }

            return c;
        }

        /// <summary>
        /// Matches on the buddy's personal mobile number only; an empty number returns null.
        /// </summary>
        public Contact FindBuddyByMobileNo(string mobileNo)
        {
            if (string.IsNullOrEmpty(mobileNo))
            {
                return null;
            }

            foreach (Contact c in this.Buddies)
            {
                if (c.PersonalInfo.MobileNo == mobileNo)
                {
                    return c;
                }
            }

            return null;
        }

        /// <summary>
        /// Scans MobileBuddies for a MobileBuddy with the given personal number; entries of other
        /// classes are skipped.
        /// </summary>
        public Contact FindMobileBuddyByMobileNo(string mobileNo)
        {
            if (string.IsNullOrEmpty(mobileNo))
            {
                return null;
            }

            foreach (Contact c in this.MobileBuddies)
            {
                MobileBuddy mb = c as MobileBuddy;
                if (mb == null)
                {
                    continue;
                }

                if (c.PersonalInfo.MobileNo == mobileNo)
                {
                    return c;
                }
            }

            return null;
        }

        /// <summary>
        /// For each contact the uri's number is tried before the personal number; the first contact
        /// in Contacts order that matches either wins.
        /// </summary>
        public Contact FindContactByMobileNo(string mobileNo)
        {
            if (string.IsNullOrEmpty(mobileNo))
            {
                return null;
            }

            foreach (Contact c in Contacts)
            {
                if (c.Uri.MobileNo == mobileNo)
                {
                    return c;
                }
                if (c.PersonalInfo.MobileNo == mobileNo)
                {
                    return c;
                }
            }

            return null;
        }

        /// <summary>
        /// Sid 0 returns null without scanning; only Contacts is searched.
        /// </summary>
        public Contact FindContactBySid(int sid)
        {
            if (sid == 0)
            {
                return null;
            }

            foreach (Contact contact in Contacts)
            {
                if (contact.Uri.Sid == sid)
                {
                    return contact;
                }
            }

            return null;
        }

        /// <summary>
        /// Contacts first, then Strangers; an empty id returns null.
        /// </summary>
        public Contact FindContactByInternalID(string internalID)
        {
            if (string.IsNullOrEmpty(internalID))
            {
                return null;
            }

            return Contacts.FindContactByUserId(internalID) 
                ?? Strangers.FindContactByUserId(internalID);
        }

        /// <summary>
        /// Scans Strangers only; an empty number returns null.
        /// </summary>
        public Stranger FindStrangerByMobileNo(string mobileNo)
        {
            if (string.IsNullOrEmpty(mobileNo))
            {
                return null;
            }

            foreach (Stranger c in Strangers)
            {
                // Matches on the tel uri, the known mobile number or the number the user set, in
                // that order.
                if (c.Uri.Belongs(IicUriType.MOBILE_USER) && c.Uri.MobileNo == mobileNo)
                {
                    return c;
                }
                if (c.PersonalInfo.MobileNo == mobileNo)
                {
                    return c;
                }
                if (c.PersonalInfo.MobileNoUserSet == mobileNo)
                {
                    return c;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a matching stranger or a new one built from the number. The new one is not kept
        /// anywhere, so two calls with an unknown number give two objects.
        /// </summary>
        public Stranger FindOrCreateStranger(string mobileNo)
        {
            if (string.IsNullOrEmpty(mobileNo))
            {
                return null;
            }

            // A new stranger made here is not added to Strangers.
            Stranger stranger = FindStrangerByMobileNo(mobileNo)
                ?? new Stranger(Owner, mobileNo);

            return stranger;
        }

        /// <summary>
        /// Tries Contacts.FindContactByMsisdn first, then a scan of personal and user-set numbers.
        /// </summary>
        public Contact FindContactByMsisdnEx(string mobileNo)
        {
            if (string.IsNullOrEmpty(mobileNo))
            {
                return null;
            }

            Contact c = Contacts.FindContactByMsisdn(mobileNo);
            if (c != null)
            {
                return c;
            }

            foreach (Contact contact in Contacts)
            {
                if (contact.PersonalInfo.MobileNo == mobileNo || contact.PersonalInfo.MobileNoUserSet == mobileNo)
                {
                    return contact;
                }
            }

            return null;
        }

        /// <summary>
        /// With includAdrBook set, the address book is searched only when the contact list has no
        /// match.
        /// </summary>
        public Contact FindContactByMsisdnEx(string mobileNo, bool includAdrBook)
        {
            if (!includAdrBook)
            {
                return FindContactByMsisdnEx(mobileNo);
            }

            Contact contact = FindContactByMsisdnEx(mobileNo);
            return contact ?? Owner.AddressBookList.FindContactByMobileNo(mobileNo);
        }

        /// <summary>
        /// The text must parse as a long; ZenmevioHelper then decides whether it is a sid or a
        /// mobile number. Sids are passed on as int.
        /// </summary>
        public Contact FindContact(bool includeStranger, string sidOrMobileNo)
        {
            Contact contact = null;
            long nRet = 0;
            // Numeric input is tried first as a sid, then as a mobile number. Input that is not
            // numeric, or matches neither, returns null.
            if (long.TryParse(sidOrMobileNo, out nRet))
            {
                if (ZenmevioHelper.IsSid(nRet))
                {
                    contact = FindContactBySid((int)nRet);

                    if (contact == null)
                    {
                        if (includeStranger)
                        {
                            contact = Strangers.FindContactBySid((int)nRet);
                        }
                    }
                }
                else if (ZenmevioHelper.IsSelmelinMobileNo(nRet))
                {
                    contact = FindContactByMsisdnEx(nRet.ToString());

                    if (contact == null)
                    {
                        if (includeStranger)
                        {
                            contact = Strangers.FindContactByMsisdn(nRet.ToString());
                        }
                    }
                }
            }

            return contact;
        }
        #endregion

        #region Methods

        #region Load && Clear

        /// <summary>
        /// Resets the list for a new session: groups, contacts and strangers, version, presence
        /// version, buffered events and suspend count, subscription ids, and the pending and recent
        /// lists.
        /// </summary>
        internal void Clear()
        {
            Groups.Clear();
            // Clearing resets every piece of session state, so the next login starts from an empty
            // list.
            _hasLoadLocalStroage = null;

            ClearContacts();

            Version = string.Empty;
            _presenceVersion = 0;
            _contactChangedEventArgsCol.Clear();
            _suspendCount = 0;
            _subCallId = -1;
            _subCSeq = -1;
            _newContactsAddByMobileNo = null;
            _penddingAddBuddyRequestUri = null;
            RecentBuddies.Clear();
        }

        /// <summary>
        /// Disposes the contacts on the list, not the strangers, then empties every collection.
        /// </summary>
        internal void ClearContacts()
        {
            try
            {
                // Errors while disposing are ignored, so that the collections are still cleared.
                foreach (Contact c in Contacts)
                {
                    c.Dispose();
                }
            }
            catch
            {
                //No need to log it.
            }

            Contacts.Clear();
            Buddies.Clear();
            MobileBuddies.Clear();
            ChatFriends.Clear();
            Robots.Clear();
            Strangers.Clear();
        }

        /// <summary>
        /// 在CL里面添加联系人
        /// </summary>
        /// <param name="contact">联系人</param>
        internal void AddContact(Contact contact)
        {
            AddContact(contact, null);
        }

        /// <summary>
        /// Adds a contact to Contacts and to the typed collection for its type, marks it shown in
        /// the list, and retires a stranger with the same or earlier uri. A null or stranger
        /// argument returns without change.
        /// </summary>
        internal void AddContact(Contact contact, IicUri prevUri)
        {
            // Strangers are never added to the contact list.
            if (contact == null || contact.Type == ContactType.Stranger)
            {
                return;
            }

            Contacts.Add(contact);
            contact.IsShowInContactList = true;

            if (contact.Type == ContactType.Buddy
                || contact.Type == ContactType.VodafoneBuddy)
            {
                Buddies.Add(contact);
            }
            else if (contact.Type == ContactType.MobileBuddy)
            {
                MobileBuddies.Add(contact);
            }
            else if (contact.Type == ContactType.Robot)
            {
                Robots.Add(contact);
            }
            else if (contact.Type == ContactType.ChatFriend)
            {
                // A chat friend who is already a buddy is not added to ChatFriends, but still
                // joins the chat-friend group.
                if (Buddies.FindContact(contact.Uri) == null)
                {
                    ChatFriends.Add(contact);
                }

                // Group -1 is created on demand and receives every chat friend, including one that
                // is also a buddy.
                ContactGroup chatFriendGroup = Groups[-1] as ContactGroup;
                if (chatFriendGroup == null)
                {
                    chatFriendGroup = new ContactGroup(Owner, -1, StringTable.ContactGroup.ChatFriendGroup);
                    Groups.Add(chatFriendGroup);
                }
                chatFriendGroup.Contacts.Add(contact);
            }

            //Update CRBT info from contact to presence.
            Owner.Presence.update_buddy_crbttobuddy(contact);

            // With prevUri, only the stranger known under that uri is retired. Without it, a chat
            // friend or stranger with the same uri is reported as having changed type, and the
            // stranger is removed.
            if (prevUri != null)
            {
                // prevUri is looked up in Strangers; only that stranger is retired, and chat
                // friends with the new uri are not checked.
                Stranger s = Owner.ContactList.Strangers[prevUri] as Stranger;
                if (s != null)
                {
                    ContactTypeChangedEventArgs e = new ContactTypeChangedEventArgs(contact, s);
                    s.InnerOnContactTypeChanged(e);
                    InnerOnContactTypeChanged(e);
                    Strangers.Remove(s);
                }
            }
            else
            {
                ChatFriend friend = Owner.ContactList.ChatFriends.FindContact(contact.Uri) as ChatFriend;
                if (friend != null && friend != contact)
                {
                    ContactTypeChangedEventArgs eventArgs = new ContactTypeChangedEventArgs(contact, friend);
                    friend.InnerOnContactTypeChanged(eventArgs);
                    InnerOnContactTypeChanged(eventArgs);
                }
                Stranger stranger = Owner.ContactList.Strangers.FindContact(contact.Uri) as Stranger;
                if (stranger != null)
                {
                    ContactTypeChangedEventArgs e = new ContactTypeChangedEventArgs(contact, stranger);
                    stranger.InnerOnContactTypeChanged(e);
                    InnerOnContactTypeChanged(e);
                    Strangers.Remove(stranger);
                }
            }
        }

        /// <summary>
        /// Does nothing when the uri is not in Contacts.
        /// </summary>
        internal void RemoveContact(IicUri uri)
        {
            Contact c = Contacts[uri];
            if (c == null)
            {
                return;
            }

            RemoveContact(c);
        }

        internal void RemoveContact(Contact contact)
        {
            RemoveContact(contact, null);
        }

        /// <summary>
        /// Takes the contact out of Contacts, its typed collection, RecentBuddies and its groups,
        /// raises Deleted, then keeps the user as a stranger and raises ContactTypeChanged. The
        /// contact must be non-null.
        /// </summary>
        internal void RemoveContact(Contact contact, IicUri nextUri)
        {
            Contacts.Remove(contact);
            if (contact.Type == ContactType.Buddy
                || contact.Type == ContactType.VodafoneBuddy)
            {
                Buddies.Remove(contact);
            }
            else if (contact.Type == ContactType.MobileBuddy)
            {
                MobileBuddies.Remove(contact);
            }
            else if (contact.Type == ContactType.Robot)
            {
                Robots.Remove(contact);
            }
            else if (contact.Type == ContactType.ChatFriend)
            {
                ChatFriends.Remove(contact);
            }

            //若删除的是最近联系人，则在最近联系列表中也要删除
            if (RecentBuddies.Contains(contact))
            {
                RecentBuddies.Remove(contact);
            }

            contact.RemoveFromGroups();
            contact.IsShowInContactList = false;
            InnerOnContactChanged(new ContactChangedEventArgs(contact, ContactEventType.Deleted));

            // A removed contact becomes a stranger that keeps its id, carrier, number, name,
            // gender, portrait and presence.
            Stranger stran = Owner.ContactList.Strangers.FindContact(contact.Uri) as Stranger;
            // An existing stranger for the uri keeps its own data; only a new one copies the
            // contact's details.
            if (stran == null)
            {
                stran = new Stranger(Owner, contact.Uri.Raw, false);
                
                //update
                stran.InternalId = contact.InternalId;
                stran.Carrier = contact.Carrier;
                stran.CarrierStatus = contact.CarrierStatus;
                stran.PersonalInfo.MobileNo = contact.PersonalInfo.MobileNo;
                stran.DisplayName = contact.DisplayName;
                stran.PersonalInfo.Gender = contact.PersonalInfo.Gender;
                stran.PersonalInfo.PortraitCrc = contact.PersonalInfo.PortraitCrc;
                stran.Presence.Show = contact.Presence.Show;

                Owner.ContactList.Strangers.Add(stran);
            }

            // NextUri lets FindContact still find the stranger under the uri the contact moved to.
            stran.NextUri = nextUri;

            // The event pairs the stranger with the removed contact and is raised on the contact
            // and on the list.
            ContactTypeChangedEventArgs eventArgs = new ContactTypeChangedEventArgs(stran, contact);
            contact.InnerOnContactTypeChanged(eventArgs);
            InnerOnContactTypeChanged(eventArgs);

            // The chat-friend group is dropped once its last chat friend is removed.
            if (contact.Type == ContactType.ChatFriend
                && Owner.ContactList.ChatFriends.Count == 0
                && Owner.ContactList.Groups[-1] != null)
            {
                Owner.ContactList.Groups.Remove(Owner.ContactList.Groups[-1]);
            }

        }

        /// <summary>
        /// 根据联系人的会话记录，修改他的频率
        /// </summary>
        /// <param name="contact"></param>
        /// <param name="IsSend"></param>
        public void UpdateContactFrequency(Contact contact, bool IsSend)
        {
            if (contact == null)
            {
                return;
            }

            double? frequency = contact.ContactFrequency;
            // A missing frequency counts as 0. For example, null plus one sent message gives 15,
            // and one received message after that gives 25.
            frequency = (frequency != null ? (double)frequency : 0);
            if (IsSend)
            {
                frequency += FREQUENCY_GROW_SENDMSG;
            }
            else
            {
                frequency += FREQUENCY_GROW_RECVMSG;
            }

            UpdateContactFrequency(contact, frequency);
        }

        public void UpdateContactFrequency(Contact contact, double? frequency)
        {
            if (contact == null)
            {
                return;
            }

            contact.ContactFrequency = frequency;

            // A null frequency also clears the last chat time. Any real value stamps it with the
            // local time.
            if (frequency != null)
            {
                contact.LastChatTime = DateTime.Now;
            }
            else
            {
                contact.LastChatTime = null;
            }
        }

        /// <summary>
        /// Saves the whole list; there is no partial save.
        /// </summary>
        public void UpdateContactFrequencyConfig()
        {
            SaveContactListXml();
        }

        public void UpdateContactBackgroundConfig()
        {
            SaveContactListXml();
        }

        /// <summary>
        /// Save contact list xml to persistent manager
        /// </summary>
        internal void SaveContactListXml()
        {
            try
            {
                Owner.PersistentManager.SaveContacts(delegate(XmlNode node)
                {
                    // The stored node is emptied and then rewritten in full from the current
                    // state.
                    if (node.HasChildNodes)
                    {
                        node.RemoveAll();
                    }

                    node.InnerXml = generateContactListXmlString();
                });
            }
            catch (Exception e)
            {
                // Save failures are only logged; the in-memory list is unaffected.
                ClientLogger.WriteException(e);
                return;
            }
        }


        /// <summary>
        /// Writes recent-buddies with one buddy element per entry, oldest first, replacing what was
        /// stored.
        /// </summary>
        private void saveRecentBuddiesLocal()
        {
            try
            {
                Owner.PersistentManager.SaveRecentBuddies(delegate(XmlNode node)
                {
                    if (node.HasChildNodes)
                    {
                        node.RemoveAll();
                    }

                    string strData;
                    using (StringWriter wr = new StringWriter())
                    {
                        using (XmlTextWriter w = new XmlTextWriter(wr))
                        {
                            w.Formatting = Formatting.None;

                            w.WriteStartElement("recent-buddies");
                            for (int i = 0; i < this.RecentBuddies.Count; i++)
                            {
                                w.WriteStartElement("buddy");
                                w.WriteAttributeString("uri", this.RecentBuddies[i].Uri.ToString());
                                w.WriteEndElement();
                            }
                            w.WriteEndElement();

                            strData = wr.ToString();
                        }
                    }
                    node.InnerXml = strData;
                });
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
                return;
            }
        }

        /// <summary>
        /// Reads stored recent buddies and appends those still in Contacts, in stored order. The
        /// list is not cleared first and the count limit is not applied here.
        /// </summary>
        protected void loadRecentBuddiesLocal()
        {
            try
            {
                Owner.PersistentManager.LoadRecentBuddies(delegate(XmlNode node)
                {
                    if (node == null)
                    {
                        return;
                    }

                    XmlNode tmpNode = node.SelectSingleNode("recent-buddies");
                    // A missing recent-buddies element throws and is caught below.
                    XmlNodeList nodeList = tmpNode.SelectNodes("buddy");
                    foreach (XmlNode toNode in nodeList)
                    {
                        string uriStr = XmlHelper.ReadXmlAttributeString(toNode, "uri");
                        Contact contact = Contacts[uriStr];
                        if (contact == null)
                        {
                            continue;
                        }

                        // Uris that are no longer contacts are dropped.
                        RecentBuddies.Add(contact);
                    }
                });
            }
            catch (Exception e)
            {
                // Only a failed load marks the local storage flag as false.
                _hasLoadLocalStroage = false;
                LogHelper.LogException(e);
                return;
            }
        }

        #endregion
        #region Event && OnEvent

        public event EventHandler<ContactListEventArgs> Changed;
        public event EventHandler<AddBuddyApplicationEventArgs> AddBuddyRequest;
        public event EventHandler<AddBuddyResultEventArgs> AddBuddyResult;
        public event EventHandler AddMobileBuddyReply;
        public event EventHandler<ContactsChangedEventArgs> ContactsChanged;
        public event EventHandler<ContactGroupChangedEventArgs> ContactGroupChanged;
        /// <summary>
        /// 短信邀请外网用户开通信息。
        /// </summary>
        public event EventHandler SmsInviteSucceeded;
        public event EventHandler<ContactTypeChangedEventArgs> ContactTypeChanged;

        /// <summary>
        /// For example: SuspendUpdate (count 1), two contacts added and both events buffered;
        /// ResumeUpdate (count 0) then flushes one ContactsChanged holding both.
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

            // While updates are suspended, change events only pile up in the buffer. The first
            // call made with the count at or below zero sends everything buffered as one
            // ContactsChanged event, then empties the buffer.
            if (_suspendCount <= 0)
            {
                ContactsChangedEventArgs eventArgs = new ContactsChangedEventArgs();
                lock (_contactChangedEventArgsCol)
                {
                    // When nothing is buffered, no event is raised, so a flush with a null
                    // argument and nothing pending stays silent.
                    if (_contactChangedEventArgsCol.Count <= 0)
                    {
                        return;
                    }
                    eventArgs.ContactChangedEventArgsCollection.AddRange(_contactChangedEventArgsCol);
                    _contactChangedEventArgsCol.Clear();
                }
                // Raised after the lock is released, on the UI thread.
                FuncDispatcher.InvokeEventHandlerInUiThread(this, ContactsChanged, eventArgs);
            }
        }

        /// <summary>
        /// Passes group changes straight to the UI thread; they are not buffered.
        /// </summary>
        internal void InnerOnContactGroupChanged(ContactGroupChangedEventArgs e)
        {
            FuncDispatcher.InvokeEventHandlerInUiThread(this, ContactGroupChanged, e);
        }

        private void InnerOnContactTypeChanged(ContactTypeChangedEventArgs e)
        {
            // The null check skips the dispatch when no handler is attached.
            if (ContactTypeChanged != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, ContactTypeChanged, e);
            }
        }

        #endregion

        #region RecentBuddies

        internal void UpdateRecentBuddies(Contact contact)
        {
            // Only buddies and robots are tracked as recent; any other contact type is ignored.
            if (contact == null || (contact.Type != ContactType.Buddy && contact.Type != ContactType.Robot))
            {
                return;
            }

            // Keeps the most recent contact at the end of the list and at most
            // RECENTBUDDIES_MAXCOUNT entries. For example, with [A,B,C], adding D gives [B,C,D],
            // and adding B again gives [A,C,B] without dropping anything.
            if (RecentBuddies.Contains(contact))
            {
                RecentBuddies.Remove(contact);
            }
            else if (RecentBuddies.Count >= RECENTBUDDIES_MAXCOUNT)
            {
                RecentBuddies.RemoveAt(0);
            }

            RecentBuddies.Add(contact);

            // Every change is written to the local store straight away, so the list survives to
            // the next session.
            saveRecentBuddiesLocal();
        }

        #endregion

        /// <summary>
        /// Each call must be matched by ResumeUpdate; nesting is allowed.
        /// </summary>
        public void SuspendUpdate()
        {
            _suspendCount++;
        }

        public void ResumeUpdate()
        {
            // Must pair with SuspendUpdate, which the Suspender in the using blocks relies on.
            // After the count drops, passing null flushes whatever was buffered, but only once the
            // count is back at or below zero.
            _suspendCount--;
            InnerOnContactChanged(null);
        }

        public void ForceUpdate()
        {
            // Drops every pending suspension at once and flushes, whatever nesting of
            // SuspendUpdate calls is still open.
            _suspendCount = 0;
            InnerOnContactChanged(null);
        }

        /// <summary>
        /// Both overloads raise AddBuddyResult on the UI thread; the second also carries a reason
        /// text.
        /// </summary>
        protected void InnerFireAddbuddyResult(Contact c, bool isByMobileNo)
        {
            FuncDispatcher.InvokeEventHandlerInUiThread(
                this,
                AddBuddyResult,
                new AddBuddyResultEventArgs(c, isByMobileNo));
        }

        protected void InnerFireAddbuddyResult(Contact c, bool isByMobileNo, string strReason)
        {
            FuncDispatcher.InvokeEventHandlerInUiThread(
                this,
                AddBuddyResult,
                new AddBuddyResultEventArgs(c, isByMobileNo, strReason));
        }

        #endregion

    }
}
