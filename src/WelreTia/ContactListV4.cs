/*
 * Keeps a user's contact list in step with the server through SIP requests that carry XML bodies,
 * and persists it through SaveContactListXml after each accepted change. At startup,
 * LoadLocalContactListVersion reads the stored list version. ParseContactListXmlV4 then takes
 * either the server's list or the stored copy and merges the stored contact details into it.
 * Later, ParseContactListChanged applies incremental group, buddy, chat-friend and blacklist
 * changes, and presence NOTIFY handling updates per-contact attributes and PresenceVersion, which
 * AsyncSubscribeContactsV4 sends back to the server. The add-buddy, handle-request, get-info and
 * blacklist-removal calls each build a request, hook a final-response handler, and report results
 * through the AsyncBizOperation stored as the request context.
 */
namespace WelreTia
{
    using Zenmevio.Base.Sipc;
    using Zenmevio.Client;
    using Zenmevio.Client.Base;
    using Zenmevio.Client.Data;
    using Zenmevio.Client.Resource;
    using Zenmevio.Client.Utils;
    using Zenmevio.Common;
    using Zenmevio.Utils;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// Version, PresenceVersion, Groups, Contacts and the typed contact collections used below are
    /// inherited from ContactList, and every handler here reads and writes them directly.
    /// </summary>
    public class ContactListV4 : ContactList
    {
        /// <summary>
        /// Receives the SIP call id of the most recent add-buddy request;
        /// finalResponseReceived_AddBuddyRequestV4 writes it into its timing record. Each
        /// AsyncAddBuddyV4 call overwrites it.
        /// </summary>
        private long _i;

        /// <summary>
        /// Receives the CSeq value of that same add-buddy request, for the same timing record.
        /// </summary>
        private string _q;
        /// <summary>
        /// Server time at which the last add-buddy request was sent; the response handler subtracts
        /// it from the current server time to get the elapsed milliseconds.
        /// </summary>
        private DateTime _addBuddyTime;
       
        /// <summary>
        /// Nothing is added beyond the base setup; owner goes straight to ContactList.
        /// </summary>
        public ContactListV4(User owner) : base(owner)
        {
        }

		/// <summary>
		/// Returns the contact-list version to report to the server, falling back to "0" whenever
		/// the stored copy must not or cannot be used. As a side effect it loads Version and
		/// PresenceVersion from the stored contact-list node.
		/// </summary>
		internal string LoadLocalContactListVersion()
		{
		    try
		    {
                // The forced path returns "0" without touching Version or PresenceVersion, so both
                // keep whatever values they held before.
                if (Owner.ForceGetIgnoreLocalVersion)
                {
                    return "0";
                }
                // The callback receives the stored root node, and its contact-list child supplies
                // both version attributes.
                Owner.PersistentManager.LoadContacts(node =>
                {
                    var contactListNode = node.SelectSingleNode("contact-list");
                    this.Version = contactListNode.ReadXmlAttributeString("contact-list-version");
                    // A missing presenceversion attribute leaves PresenceVersion at 0, so the next
                    // presence subscription sends version 0.
                    this.PresenceVersion = contactListNode.ReadXmlAttributeInt64("presenceversion") ?? 0;
                });
               
		    }
            catch(Exception e)
            {
		        // Any failure while loading or reading the stored node resets Version to "0" and
		        // returns it, so a damaged local copy falls back to a version-0 request.
		        LogHelper.LogException(e);
                Version = "0"; 
                return Version;            
            }
            // An empty stored attribute is also treated as version "0". Example:
            // contact-list-version="" yields "0", while contact-list-version="57" yields "57".
            if (Version.Length == 0)
            {
                Version = "0";
            }
            return Version;
		}

        /// <summary>
        /// Builds the in-memory list at login, either from the server's contact-list node or, when
        /// the server reports no change, from the stored copy. It then merges the stored
        /// per-contact details and loads recent buddies.
        /// </summary>
        internal void ParseContactListXmlV4(XmlNode contactListnode)
        {
			{
                bool useLocalCache = false;
				// The server copy is skipped when there is none, or when its version equals the
				// current Version and it has no child nodes. Example: Version "12" with
				// <contact-list version="12"/> selects the local cache, while version "13", or any
				// child node, makes the server node be parsed.
				if (contactListnode == null || (contactListnode.ReadXmlAttributeString("version") == Version && contactListnode.ChildNodes.Count == 0))
				{
					useLocalCache = true;
				}
				if (!useLocalCache)
				{
					// This call passes false and the stored-copy call below passes true; that flag
					// is the only difference between the two parse calls.
					base.ParseContactListXml(contactListnode, false);
					ClientLogger.WriteGeneral("解析Reg2联系人列表完成", Contacts.Count.ToString());
				}
				else
				{
                    //  contactlist 与 contacts 分开存储。
					Owner.PersistentManager.LoadContacts(node =>
					{
						// With no stored data the list stays as it is, and nothing else is loaded
						// from this callback.
						if (node == null)
						{
							return;
						}
						if (useLocalCache)
						{
							var cl = node.SelectSingleNode("contact-list");
							// The stored contact-list node goes through the same base parser,
							// flagged true.
							base.ParseContactListXml(cl, true);
							ClientLogger.WriteGeneral("解析ContactList本地存储完成", Contacts.Count.ToString());
						}
					});
				}
                // 解析contactinfo
                Owner.PersistentManager.LoadContacts(node =>
                {
                    // Contact details are stored in nodes separate from the list itself, so they
                    // are merged whichever source supplied the list.
                    if (node == null)
                    {
                        return;
                    }
                    var contacts = node.SelectSingleNode("contacts");
                    // The stored nodes are merged in this order: contacts, then usersetinfo, then
                    // contacts-local when it exists.
                    this.ParseContactInfoNode(contacts, "all");
                    var usersetinfo = node.SelectSingleNode("usersetinfo");
                    this.ParseUserSetContactInfoNode(usersetinfo);
                    var contactsLocal = node.SelectSingleNode("contacts-local");
                    if (contactsLocal != null)
                    {
                        ParseContactLocalInfoNode(contactsLocal);
                    }
                });
                // Only a list taken from the server is written back; a list read from storage is
                // not saved again.
                if (!useLocalCache)
				{
					SaveContactListXml();
				}
			}
            // Runs on both the server and the local-cache path, after all contact parsing is done.
            this.loadRecentBuddiesLocal();
        }

		
        #region 添加联系人
        /// <summary>
        /// 添加好友入口。
        /// 提交添加好友请求。
        /// 添加的好友的号码只能用同一运营商的手机号，或是飞信号。
        /// </summary>
        /// <param name="id">有效的手机号或飞信号</param>
        /// <param name="localName">加这个参数可减少uri url中的编码个数。对方看不到这个localname。</param>
        public bool AsyncAddBuddyV4(
            bool isByMobileNo,
            string id,
            string localName,
            Int32? targetGroupId,
            string whoAmI,
            Int32? addbuddyPraseID,
            AsyncBizOperation op,
            bool sendRequestAgain)
        {
            // Returns false when the group id is unknown or a mobile number fails ZenmevioHelper's
            // check, after firing an error through Owner with op. Otherwise it sends the request
            // and returns true, and the outcome arrives later through op.
            String uri;
            // Names longer than 64 characters are cut to their first 64 before they go into the
            // request.
            if (localName.Length > 64)
                localName = localName.Substring(0, 64);
            // A null targetGroupId skips this check and is later written as an empty buddy-lists
            // attribute.
            if (targetGroupId != null && this.Groups.FindContactGroup(targetGroupId) == null)
            {
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.ContactGroup.MsgNotExist), op);
                return false;
            }
            // Mobile numbers become tel: uris and every other id becomes a sip: uri. Example: id
            // "12345" with isByMobileNo false gives "sip:12345".
            if (isByMobileNo)
            {
                if (!ZenmevioHelper.IsCmccMobileNo(id))
                {
                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.Contact.InvalidMobileNo), op);
                    return false;
                }
                uri = "tel:" + id;
            }
            else
            {
                uri = "sip:" + id;
            }

            #region 打包SipRequest

            // The request carries the AddBuddyV4 event header; its XML body is built below.
            SipRequest req = CreateSipRequest("S");

            req.Message.AddHeader(new SipcEventHeader(ConstTable.SipCommand.AddBuddyV4));

            // Bool1 and String1 travel with op to the response handler, which picks its 404
            // message from Bool1.
            ParamForBiz pp = new ParamForBiz();
            pp.Bool1 = isByMobileNo;
            pp.String1 = id;

            op.ContextForBiz = pp;
            // The response handler reads op back from req.Context, so both assignments must happen
            // before sending.
            req.Context = op;

            StringWriter w = new StringWriter();

            // The body is contacts/buddies/buddy, and all request data goes into attributes of
            // that single buddy element.
            XmlHelper.CreateXmlWriterForSipRequest(w, null, writer =>
            {
                writer.WriteStartElement("contacts");
                writer.WriteStartElement("buddies");
                writer.WriteStartElement("buddy");

                writer.WriteAttributeString("uri", uri);
                if (!String.IsNullOrEmpty(localName))
                    writer.WriteAttributeString("local-name", localName);

                // Nullable ToString returns an empty string when there is no value, so buddy-lists
                // is always present even when no group was chosen.
                writer.WriteAttributeString("buddy-lists", targetGroupId != null ? targetGroupId.ToString() : String.Empty);

                if (!String.IsNullOrEmpty(whoAmI))
                {
                    writer.WriteAttributeString("desc", whoAmI);
                }
                // An add by mobile number also sets expose-mobile-no and expose-name to "1"; a sip
                // add sends neither attribute.
                if (isByMobileNo)
                {
                    writer.WriteAttributeString("expose-mobile-no", "1");
                    writer.WriteAttributeString("expose-name", "1");
                }
                if (addbuddyPraseID != null)
                {
                    writer.WriteAttributeString("addbuddy-phrase-id", addbuddyPraseID.Value.ToString());
                }                

                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndElement();
            });

            req.Message.Body = w.ToString();
            #endregion

            // The shared error and timeout handling is attached first. The two handlers below then
            // also fire op-level errors with empty messages for the same events.
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);


            req.WaitResponseTimeout += (a, b) => //处理超时
                                           {
                                               op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(string.Empty));
                                           };

            req.SendMessageFailed += (a, b) => //处理发送出现错误
                                          {
                                              op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(string.Empty));
                                          };

            // Status codes and the buddy result inside the body are interpreted in
            // finalResponseReceived_AddBuddyRequestV4.
            req.FinalResponseReceived += finalResponseReceived_AddBuddyRequestV4;

            // Call id, CSeq and send time are captured just before sending so the response handler
            // can build its timing record. These fields are shared by every add request on this
            // list.
            _i = req.Message.CallId.CallId;
            _q = req.Message.CSeq.Value;
            _addBuddyTime = User.ServerTime;

            SendSipMessage(req);
            return true;
        }

        /// <summary>
        /// Turns the add-buddy response into success or a specific error on op, then writes a
        /// timing record through Owner.SoldetiaManager. An OK SIP response can still carry a
        /// failure in the buddy element's status-code, so both levels are checked. Any exception is
        /// caught, recorded with the SIP status read so far (0 if none), and logged, and op then
        /// gets no callback.
        /// </summary>
        private void finalResponseReceived_AddBuddyRequestV4(object sender, SipResponseReceivedEventArgs e)
        {
            int responseStatusCode = 0;
            try
            {
                //记录feip

                SipResponse resp = e.Response;
                responseStatusCode = resp.Message.StatusCode;

                // Elapsed time is measured on server time. Example: sent at 10:00:00.000 and
                // answered at 10:00:01.250 gives intSpan 1250.
                TimeSpan timeSpan = User.ServerTime - _addBuddyTime;
                int intSpan = (int)timeSpan.TotalMilliseconds;
                // The record holds the send time, the SIP status code, the elapsed milliseconds,
                // and the call id and CSeq captured when the request was sent.
                string strSoldetia = string.Format("<QAG a=\"{0}\" b=\"{1}\" c=\"{2}\" i=\"{3}\" q=\"{4}\" />", _addBuddyTime.ToString("yyyy-MM-dd HH:mm:ss"), responseStatusCode, intSpan, _i, _q);


                var op = (AsyncBizOperation)resp.Request.Context;
                ParamForBiz pp = (ParamForBiz)op.ContextForBiz;

                // An OK SIP status only means the server answered; the per-buddy result is in the
                // body.
                if (resp.IsOK)
                {
                    var doc = new XmlDocument();
                    doc.LoadXml(resp.Message.Body);
                    if (doc.DocumentElement != null)
                    {
                        // The //buddy path searches the whole document and takes the first buddy
                        // element found.
                        var xmlNode = doc.DocumentElement.SelectSingleNode("//buddy");
                        var buddyNode = (XmlElement)xmlNode;
                        var statusCode = "";
                        if (xmlNode != null)
                        {
                            statusCode = buddyNode.GetAttribute("status-code").Trim();
                        }

                        // A status-code of "200", or a missing or empty one, counts as success.
                        if (statusCode == "200" || string.IsNullOrEmpty(statusCode))
                        {
                            // The contacts child of the root goes to the shared add-response
                            // parser before success fires, so listeners already see the updated
                            // contact.
                            var parseNode = doc.DocumentElement.SelectSingleNode("contacts");
                            this.parseAddBuddyResponseOrNotifyNode_UpdateBuddy(parseNode, ParseBuddyType.AddBuddyResponse, op);
                            op.FireSuccessedInUiThread(EventArgs.Empty);
                        }
                        else
                        {
                            // A non-numeric status-code makes int.Parse throw, which lands in the
                            // outer catch.
                            int subStatusCode = int.Parse(statusCode);

                            switch (subStatusCode)
                            {
                                // 406 and the other plain codes fire through Owner with op. The
                                // limit cases under 486 and 495 fire on op directly with ErrorCode
                                // set, so callers can branch on the code.
                                case 406:
                                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgAddBuddy406), op);
                                    break;
                                case 486:
                                    #region 486 errorCode

                                    // For 486 the error-reason attribute picks the message, and
                                    // every known reason fires on op with ErrorCode 486. An
                                    // unknown reason falls back to the generic add-failure message
                                    // through Owner.
                                    var errorReason = buddyNode.GetAttribute("error-reason");
                                    switch (errorReason)
                                    {
                                        case "daily-limit":
                                            var er = new ZenmevioErrorEventArgs(StringTable.Buddy.AddBuddyDailyLimit);
                                            er.ErrorCode = 486;
                                            op.FireZenmevioErrorInUiThread(er);
                                            break;
                                        case "monthly-limit":
                                            var er1 = new ZenmevioErrorEventArgs(StringTable.Buddy.AddBuddyMonthlyLimit);
                                            er1.ErrorCode = 486;
                                            op.FireZenmevioErrorInUiThread(er1);
                                            break;
                                        case "frequently-limit":
                                            var er2 = new ZenmevioErrorEventArgs(StringTable.Buddy.AddBuddyFrequentlyLimit);
                                            er2.ErrorCode = 486;
                                            op.FireZenmevioErrorInUiThread(er2);
                                            break;
                                        case "same-user-daily-limit":
                                            var er3 = new ZenmevioErrorEventArgs(StringTable.Buddy.SameUserDailyLimit);
                                            er3.ErrorCode = 486;
                                            op.FireZenmevioErrorInUiThread(er3);
                                            break;
                                        case "same-user-monthly-limit":
                                            var er4 = new ZenmevioErrorEventArgs(StringTable.Buddy.SameUserMonthlyLimit);
                                            er4.ErrorCode = 486;
                                            op.FireZenmevioErrorInUiThread(er4);
                                            break;
                                        case "monthly-sms-confirm":
                                            var er5 = new ZenmevioErrorEventArgs(StringTable.Buddy.AddBuddyMonthlyLimitToSMS);
                                            er5.ErrorCode = 486;
                                            op.FireZenmevioErrorInUiThread(er5);
                                            break;
                                        default:
                                            Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.Buddy.AddBuddyFail), op);
                                            break;
                                    }
                                    #endregion
                                    break;
                                // 495 fires an empty-message error with ErrorCode 495 only for
                                // forbidden-addmobilebuddy; any other reason gets the generic add
                                // failure.
                                case 495:
                                    var forbiddenReason = buddyNode.GetAttribute("error-reason");
                                    if (forbiddenReason == "forbidden-addmobilebuddy")
                                    {
                                        var er6 = new ZenmevioErrorEventArgs(string.Empty);
                                        er6.ErrorCode = 495;
                                        op.FireZenmevioErrorInUiThread(er6);
                                    }
                                    else
                                    {
                                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.Buddy.AddBuddyFail), op);
                                    }
                                    break;
                                case 400:
                                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgAddBuddyFailed, ErrorCode.AddBuddyUnknow), op);
                                    break;
                                // 404 picks the mobile-number or sid message from the Bool1 set in
                                // AsyncAddBuddyV4; both messages use ErrorCode.AddBuddyNotExist.
                                case 404:
                                    if (pp.Bool1 == true)
                                    {
                                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgMoibleNoNotExist, ErrorCode.AddBuddyNotExist), op);
                                    }
                                    else
                                    {
                                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgSidNotExist, ErrorCode.AddBuddyNotExist), op);
                                    }
                                    break;
                                // 520 and 521 map to the mobile-buddy limit error and the
                                // already-exists error, each with its own ErrorCode.
                                case 520:
                                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgAddMobileBuddyLimitExceeded, ErrorCode.AddBuddyExceedMobileBuddyLimit), op);
                                    break;
                                case 521:
                                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgAddBuddyAlreadyExist, ErrorCode.AddBuddyExists), op);
                                    break;
                                default:
                                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgAddBuddyFailed, ErrorCode.AddBuddyUnknow), op);
                                    break;
                            }
                        }

                    }
                }
                else
                {
                    // SIP-level failures are logged in full before the status code is mapped.
                    LogHelper.LogReceivedSipMessage(resp);

                    switch (resp.Message.StatusCode)
                    {
                        case 400:
                            Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgBadRequest, ErrorCode.AddBuddyUnknow), op);
                            break;
                        case 406:
                            Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgAddBuddy406), op);
                            break;
                        case 500:
                            Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgSipRespInternalServerError, ErrorCode.AddBuddyInternalServerError), op);
                            break;
                        case 421://一分钟内往这个手机号（uri）发起验证短信次数超过3，提示信息：发送频率过高
                        case 420://向这个手机号（uri）发起验证短信请求过快
                            // 420 and 421 share one branch: an empty message with the SIP status
                            // itself as ErrorCode, fired on op.
                            var error = new ZenmevioErrorEventArgs("");
                            error.ErrorCode = resp.Message.StatusCode;
                            op.FireZenmevioErrorInUiThread(error);
                            break;
                        default:
                            Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgUnknownError, ErrorCode.Unknown), op);
                            break;
                    }

                }
                #region 记录Feip
                // The timing record is written only when nothing above threw. A failure in the
                // record call is logged and does not change what op already received.
                try
                {
                    Owner.SoldetiaManager.Record(strSoldetia);
                }
                catch (Exception soldetiaEx)
                {
                    ClientLogger.WriteException(soldetiaEx);
                }
                #endregion

            }
            catch (Exception ex)
            {
                // responseStatusCode is still 0 here if the exception came before the status was
                // read.
                RecordErrorToSoldetia(responseStatusCode.ToString(), "sipc", "添加好友，响应消息发生异常");
                LogHelper.LogException(ex);
            }
        }
        #endregion

        #region 联系人订阅

        /// <summary>
        /// Subscribes to contact presence and sends the current PresenceVersion. The reply is
        /// handled by finalResponseReceived_AsyncSubscribeContactsV4.
        /// </summary>
        internal void AsyncSubscribeContactsV4(AsyncBizOperation op)
        {
            var req = CreateSipRequest("SUB");
            req.Message.AddHeader(new SipcEventHeader(ConstTable.SipCommand.PresenceV4));
            req.Context = op;

            using (var w = new StringWriter())
            {
                // The subscription element is written with "args" passed to the writer helper as
                // its last argument.
                XmlHelper.CreateXmlWriterForSipMessage(w, null, writer =>
                {
                    {
                        writer.WriteStartElement("subscription");
                        // 添加自己的owner 账户，用于提示绑定邮箱。
                        writer.WriteAttributeString("self", "v4default;mail-count");// 这是个非标准值
                        writer.WriteAttributeString("buddy", "v4default");
                        // PresenceVersion is loaded from storage at startup and replaced by the v
                        // attribute of presence notifications.
                        writer.WriteAttributeString("version", Convert.ToString(this.PresenceVersion));
                    }
                }, "args");
                req.Message.Body = w.ToString();
            }

            // Send-failure and timeout handling, with its message, is attached before the response
            // handler and before sending.
            req.HandleSendRequestErrorAndTimeout(Owner, op, "订阅联系人状态失败!");
            req.FinalResponseReceived += finalResponseReceived_AsyncSubscribeContactsV4;

            SendSipMessage(req);
        }

        /// <summary>
        /// Static because it needs no list state: op comes from the request context. Success fires
        /// for every final response, OK or not, and a non-OK response is only logged.
        /// </summary>
        private static void finalResponseReceived_AsyncSubscribeContactsV4(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse resp = e.Response;

            var op = resp.Request.Context as AsyncBizOperation;
            if (op != null)
                op.FireSuccessedInUiThread(EventArgs.Empty);
            else
                LogHelper.LogWarning("订阅参数op为null！");

            if (!resp.IsOK)
            {
                LogHelper.LogReceivedSipMessage(e.Response);
            }
        }
        #endregion

        #region NOTIFY事件处理

        /// <summary>
        /// Presence NOTIFYs for this list go through the V4 parser.
        /// </summary>
        protected override void notify_EventPresence_PresenceChanged(SipRequest req)
        {
            notify_EventPresence_PresenceChangedV4(req);
        }

        /// <summary>
        /// Applies a PresenceChanged NOTIFY. Each c element updates either the owner's presence or
        /// one contact, which may first be replaced when its uri type changed, and the list is
        /// saved afterwards. A missing event, contacts or c node list returns early without saving.
        /// </summary>
        private void notify_EventPresence_PresenceChangedV4(SipRequest req)
        {
            var doc = new XmlDocument();
            doc.LoadXml(req.Message.Body.Trim());

            var eventNode = doc.SelectSingleNode("//event[@type='PresenceChanged']");
            if (eventNode == null)
                return;

            var contactsNode = eventNode.SelectSingleNode("contacts");
            if (contactsNode == null)
                return;

            var lstContactNode = contactsNode.SelectNodes("c");
            if (lstContactNode == null)
                return;
            // The Suspender is held across every contact in the notify and disposed when the loop
            // ends.
            using (new Suspender(this))
            {
                foreach (XmlNode contactNode in lstContactNode)
                {
                    var id = contactNode.ReadXmlAttributeString("id");
                    // An entry with the owner's own internal id updates Owner.Presence instead of
                    // a contact.
                    if (Owner.InternalId == id)
                        Owner.Presence.LoadXmlNode(contactNode);
                    else
                    {
                        Contact contact = FindContactByInternalID(id);
                        // Unknown ids are logged together with the whole message and skipped.
                        if (contact == null)
                        {
                            LogHelper.LogFatalError("Notify_PresenceChanged,根据id 找不到联系人");
                            LogHelper.LogReceivedSipMessage(req);
                            continue;
                        }

                        //需要检查su,若和uri不同，是uri在owner端发生了变更，则此处需要先执行转换。
                        var node = contactNode.SelectSingleNode("p");
                        // When su holds a uri of a different type than the contact's, the contact
                        // is replaced by a new one of the su type. The attributes below are then
                        // applied to the replacement.
                        if (node != null)
                        {
                            var su = node.Attributes["su"];
                            if (su != null)
                            {
                                var suiicUri = new IicUri(su.Value);
                                // An invalid su skips this entry completely, including the
                                // attribute and presence updates below.
                                if (!suiicUri.IsValid) continue;
                                if (contact.Uri.Type != suiicUri.Type)
                                {
                                    var oldIicUri = contact.Uri;
                                    // CreateNewContact returns null for uri types other than
                                    // robot, mobile and the type it maps to Buddy.
                                    var newContact = this.CreateNewContact(suiicUri);

                                    //分组中更新
                                    foreach (Int32 gid in contact.BelongToGroups)
                                    {
                                        // Groups are read from the old contact before
                                        // RemoveContact runs, so the new contact joins the same
                                        // groups.
                                        ContactGroup group = Groups[gid] as ContactGroup;
                                        if (group != null)
                                        {
                                            group.Contacts.Add(newContact);
                                        }
                                    }

                                    RemoveContact(contact, suiicUri);

                                    if (newContact != null)
                                    {
                                        // Internal id, notify flag, relation, carrier, mobile
                                        // number, permissions and portrait crc are copied so the
                                        // replacement carries the old contact's state. AddContact
                                        // is then given the old uri.
                                        newContact.InternalId = id;
                                        newContact.OnlineNotify = contact.OnlineNotify;
                                        newContact.RelationStatus = contact.RelationStatus;
                                        newContact.Carrier = contact.Carrier;
                                        newContact.CarrierStatus = contact.CarrierStatus;
                                        newContact.PersonalInfo.MobileNo = contact.PersonalInfo.MobileNo;
                                        newContact.Permissions.UpdateValues(contact.Permissions.ToString(),
                                                                            Owner.PermissionManager);

                                        newContact.PersonalInfo.PortraitCrc = contact.PersonalInfo.PortraitCrc;

                                        AddContact(newContact, oldIicUri);
                                        InnerOnContactChanged(new ContactChangedEventArgs(newContact, ContactEventType.Added));

                                        //最后一句
                                        contact = newContact;
                                    }
                                }
                            }
                        }

                        // PersonalInfo updates are suspended while the attributes are applied and
                        // resumed after the presence nodes are loaded.
                        contact.PersonalInfo.SuspendUpdate();
                        if (node != null)
                        {
                            // Every attribute of p is optional and changes its field only when
                            // present.
                            var attribute = node.Attributes["m"];
                            if (attribute != null)
                                contact.PersonalInfo.MobileNo = attribute.Value;
                            attribute = node.Attributes["c"];
                            if (attribute != null)
                                contact.Carrier = attribute.Value;
                            attribute = node.Attributes["cs"];
                            if (attribute != null)
                                contact.CarrierStatus = EnumHelper.IntStrToEnum<CarrierStatus>(attribute.Value);
                            attribute = node.Attributes["s"];
                            // s and l go through Convert.ToInt32, so only numeric values are
                            // accepted there.
                            if (attribute != null)
                                contact.PersonalInfo.Provision = Convert.ToInt32(attribute.Value);
                            attribute = node.Attributes["svc"];
                            if (attribute != null)
                                contact.ValueAddedService.LoadServiceString(attribute.Value);
                            attribute = node.Attributes["l"];
                            if (attribute != null)
                                contact.PersonalInfo.ScoreLevel = Convert.ToInt32(attribute.Value);
                            // After a nickname change the display name is recomputed.
                            attribute = node.Attributes["n"];
                            if (attribute != null)
                            {
                                contact.PersonalInfo.Nickname = (ContactInfoItem<string>) (attribute.Value);
                                contact.PersonalInfo.UpdateDisplayName();
                            }

                            //发送pager页面信息给客户端，原来是在登录时通过查询状态得到，通过notify通知后为了兼容以前状态可能会有问题，故保留原有发送方式
                            attribute = node.Attributes["sid"];
                            // A sid that differs from the uri's id moves the contact through
                            // UpdateSid.
                            if (attribute != null && attribute.Value != contact.Uri.Id)
                            {
                                UpdateSid(contact, attribute.Value);
                            }

                            // CR and LF in the mood phrase are replaced by spaces.
                            attribute = node.Attributes["i"];
                            if (attribute != null)
                                contact.Presence.MoodPhrase =
                                    (ContactInfoItem<string>)StringHelper.ReplaceCrLfToSpace(attribute.Value);
                            // A new portrait crc starts a normal-priority portrait download
                            // through Owner.PortraitDownloader.
                            attribute = node.Attributes["p"];
                            if (attribute != null)
                            {
                                contact.PersonalInfo.PortraitCrc = attribute.Value;
                                Owner.PortraitDownloader.AsyncGetPortrait(contact.PersonalInfo,
                                                                          DownloadPortraitPriority.Normal);
                            }
                            //新版飞⼩信boss诊断数据
                            attribute = node.Attributes["sms"];
                            TimeSpan tmpSmsTimeSpan;
                            // sms is stored only when it parses as a TimeSpan; otherwise SmsStatus
                            // keeps its value.
                            if (attribute != null && TimeSpan.TryParse(attribute.Value, out tmpSmsTimeSpan))
                                contact.Presence.SmsStatus = new ProposedData<TimeSpan>(tmpSmsTimeSpan);
                            attribute = node.Attributes["sp"];
                            if (attribute != null)
                            {
                                int tmpVersion = 0;
                                // An unparsable sp becomes version 0.
                                int.TryParse(attribute.Value, out tmpVersion);
                                contact.Presence.FeikeVersion = new ProposedData<int>(tmpVersion);
                            }
                            attribute = node.Attributes["sh"];
                            // sh is true only for "1" after trimming; any other present value is
                            // false.
                            if (attribute != null)
                                contact.Presence.Show = new ProposedData<bool>(attribute.Value.Trim() == "1" ? true : false);
                            // v sets the contact's info version and also the list-wide
                            // PresenceVersion, so the last contact in the notify that carries v
                            // decides it. Example: v="105" then v="103" leaves PresenceVersion at
                            // 103, and an unparsable v sets it to 0.
                            attribute = node.Attributes["v"];
                            if (attribute != null)
                            {
                                contact.PersonalInfo.Version = attribute.Value;
                                long presenceVer;
                                long.TryParse(attribute.Value, out presenceVer);
                                this.PresenceVersion = presenceVer;
                            }
                        }
                        // The ring-back-tone and pr nodes sit beside p, directly under c, and are
                        // read even when p is absent.
                        var ringbackNode = contactNode.SelectSingleNode("ring-back-tone");
                        if (ringbackNode != null)
                        {
                            contact.Presence.LoadCrbtXmlNode(ringbackNode);
                        }
                        var prNode = contactNode.SelectSingleNode("pr");
                        if (prNode != null)
                            contact.Presence.LoadXmlNode(prNode); // 可断网工能的在线状态
                        contact.PersonalInfo.ResumeUpdate();
                    }
                }
            }
            // The list is saved once per notify, even if every entry was skipped.
            SaveContactListXml();
        }

        /// <summary>
        /// Moves a contact to a new sid, but only when its uri is of the type CreateNewContact maps
        /// to Buddy and its id differs. The contact leaves Contacts and its typed list and a
        /// Deleted event fires under the old sid. Then the uri is updated, property changes for uri
        /// and sid fire, and the contact is re-added with an Added event. Subscribe contacts get no
        /// events.
        /// </summary>
        internal void UpdateSid(Contact contact, string sid)
        {
            if (contact.Uri.Id == sid) return;
            if (contact.Uri.Type != IicUriType.Fetion) return;

            this.Contacts.Remove(contact);
            // Only Buddy, MobileBuddy, ChatFriend and Robot have their own typed list; other types
            // live in Contacts alone.
            if (contact.Type == ContactType.Buddy)
            {
                this.Buddies.Remove(contact);
            }
            else if (contact.Type == ContactType.MobileBuddy)
            {
                this.MobileBuddies.Remove(contact);
            }
            else if (contact.Type == ContactType.ChatFriend)
            {
                this.ChatFriends.Remove(contact);
            }
            else if (contact.Type == ContactType.Robot)
            {
                this.Robots.Remove(contact);
            }
            if (contact.Type != ContactType.Subscribe)
                InnerOnContactChanged(new ContactChangedEventArgs(contact, ContactEventType.Deleted));
            //处理sid
            contact.Uri.UpdateSid(sid);
            // Both properties are raised with null values, after the uri already holds the new
            // sid.
            PropertiesChangedEventArgs e = new PropertiesChangedEventArgs();
            e.AddChangedProperty<string>("uri", null);
            e.AddChangedProperty<string>("sid", null);
            contact.PersonalInfo.InnerFirePropertiesChanged(e);

            // Re-adding mirrors the removal above, list for list.
            this.Contacts.Add(contact);
            if (contact.Type == ContactType.Buddy)
            {
                this.Buddies.Add(contact);
            }
            else if (contact.Type == ContactType.MobileBuddy)
            {
                this.MobileBuddies.Add(contact);
            }
            else if (contact.Type == ContactType.ChatFriend)
            {
                this.ChatFriends.Add(contact);
            }
            else if (contact.Type == ContactType.Robot)
            {
                this.Robots.Add(contact);
            }
            if (contact.Type != ContactType.Subscribe)
                InnerOnContactChanged(new ContactChangedEventArgs(contact, ContactEventType.Added));
        }

        /// <summary>
        /// Maps a uri type to a new contact: robot to Robot, the buddy type to Buddy and mobile to
        /// MobileBuddy. Any other type yields null.
        /// </summary>
        private Contact CreateNewContact(IicUri newUri)
        {
            Contact temp = null;
            if (newUri.Type == IicUriType.Robot)
            {
                temp = new Robot(Owner, newUri.Raw, true);
            }
            else if (newUri.Type == IicUriType.Fetion)
            {
                temp = new Buddy(Owner, newUri.Raw, true);
            }
            else if (newUri.Type == IicUriType.Mobile)
            {
                temp = new MobileBuddy(Owner, newUri.Raw, true);
            }

            return temp;
        }

        #endregion

        #region 获取联系人信息

        /// <summary>
        /// 向服务器请求得到联系人资料列表
        /// </summary>
        /// <param name="contact">要获取的联系人</param>
        /// <param name="withVersion">是不是在请求中加联系人结点上的version属性</param>
        /// <param name="op">业务操作的上下文</param>
        public void AsyncGetContactInfoV4(Contact contact, bool withVersion, AsyncBizOperation op)
        {
            // A null contact returns without any callback. A null op is replaced, so the response
            // path always has one.
            if (contact == null)
                return;

            if (op == null)
                op = new AsyncBizOperation();

            // CreateSipRequestEx ties op to the request; the response handler reads it back as
            // SipRequestEx.AsyncBizOp to fire errors.
            var req = Owner.CreateSipRequestEx("S", op);

            req.Message.AddHeader(new SipcEventHeader(ConstTable.SipCommand.GetContactInfoV4));

            req.Context = op;

            StringWriter w = new StringWriter();

            XmlHelper.CreateXmlWriterForSipRequest(w, null, writer =>
                {
                    writer.WriteStartElement("contact");

                    // The internal id is preferred, and the uri is sent only when no id is known.
                    if (!String.IsNullOrEmpty(contact.InternalId))
                        writer.WriteAttributeString("user-id", contact.InternalId);
                    else
                        writer.WriteAttributeString("uri", contact.Uri.Raw);

                    // The version attribute is added only when withVersion is set and the contact
                    // already has a non-empty info version.
                    if (withVersion && !String.IsNullOrEmpty(contact.PersonalInfo.Version))
                    {
                        writer.WriteAttributeString("version", contact.PersonalInfo.Version);
                    }

                    writer.WriteEndElement();
                });

            req.Message.Body = w.ToString();

            // The writer is disposed by hand once its text is in the body.
            w.Dispose();

            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            req.FinalResponseReceived += finalResponseReceived_AsyncGetContactInfoV4;

            Owner.SendSipMessage(req);
        }

        /// <summary>
        /// A non-OK response maps its status to a message fired on the request's AsyncBizOp,
        /// without an ErrorCode. An OK response must contain results/contact. That node is parsed
        /// onto the matching contact, success fires on the context op, and the list is saved.
        /// </summary>
        private void finalResponseReceived_AsyncGetContactInfoV4(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse resp = e.Response;

            var aop = e.Response.Request.Context as AsyncBizOperation;

            if (!resp.IsOK)
            {
                LogHelper.LogReceivedSipMessage(resp);
                switch (resp.Message.StatusCode)
                {
                    case 400:
                        ((SipRequestEx)resp.Request).AsyncBizOp.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgBadRequest));
                        break;
                    case 404:
                        ((SipRequestEx)resp.Request).AsyncBizOp.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgContactNotFound));
                        break;
                    case 500:
                        ((SipRequestEx)resp.Request).AsyncBizOp.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgSipRespInternalServerError));
                        break;
                    default:
                        ((SipRequestEx)resp.Request).AsyncBizOp.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgUnknownError));
                        break;
                }
                return;
            }

            var doc = new XmlDocument();
            doc.LoadXml(resp.Message.Body);

            // The path is relative to the document node, so the root element must be results.
            var xpath = "results/" + "contact";
            var node = doc.SelectSingleNode(xpath);
            if (node == null)
            {
                LogHelper.LogReceivedSipMessage(resp);
                ((SipRequestEx)resp.Request).AsyncBizOp.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgUnknownError));
                return;
            }

            // Passing true selects the bool overload below, which matches the contact by uri or
            // user id.
            this.ParseContactInfoNode(node, true);

            if (aop != null)
                aop.FireSuccessedInUiThread(EventArgs.Empty);

            SaveContactListXml();
        }

        /// <summary>
        /// Finds the contact for a details node and lets that contact parse it. Matching tries the
        /// uri first and falls back to user-id, and no match returns quietly. Exceptions are
        /// logged, not rethrown.
        /// </summary>
        private void ParseContactInfoNode(XmlNode node, bool isSip)
        {
            if (node == null)
                return;

           using( new Suspender(this))
            try
            {
                String userId = node.ReadXmlAttributeString("user-id");
                String uri = node.ReadXmlAttributeString("uri");

                var c = (Contact)null; //匹配联系人时尽量使用uri，因为id可能已经更改
                if (uri.Length != 0)
                    c = this.FindContact(uri);

                if (c == null)
                {
                    c = this.FindContactByInternalID(userId);
                    if (c == null)
                        return;
                }

                // Mobile buddies take their mobile number from the uri before the details are
                // parsed.
                if (c.Type == ContactType.MobileBuddy)
                {
                    c.PersonalInfo.MobileNo = c.Uri.MobileNo;
                }

                c.ParseInfoNode(node, DownloadPortraitPriority.Normal, null);


            }
            catch (Exception ex)
            {
                ClientLogger.WriteException("ParseContactInfoNode", ex);
            }
        }

        #endregion

        #region 处理请求交换联系人信息请求
        /// <summary>
        /// 提交“处理好友请求”请求给服务器
        /// </summary>
        /// <param name="c">要处理的好友或陌生人</param>
        /// <param name="result">处理的结果</param>
        /// <param name="isBlock">是否设置为拒收消息</param>
        /// <param name="requestByMobile">try不再使用，add时要传true</param>
        /// <param name="localName">设定本端显示的昵称</param>
        /// <param name="op">业务操作的上下文</param>
        /// <returns>是否开出了异步操作</returns>
        public bool AsyncHandleContactRequestV4(Contact c, int result, bool? isBlock, Int32? targetGroupId, Boolean requestByMobile, 
                                            String localName, AsyncBizOperation op)
        {
            // Returns false without sending in three cases. If the contact is already two-way,
            // success fires on op. If it has no internal id, or result is not Agree, Reject or
            // NoResponse, the problem is logged and op gets no callback.
            localName = localName.Trim();
            var actContact = this.FindContactByInternalID(c.InternalId);
            if (actContact != null && actContact.RelationStatus.HasValue && actContact.RelationStatus.Value == (int)ContactRelationStatus.Bothway)
            {
                op.FireSuccessedInUiThread(EventArgs.Empty);//已经是好友了
                return false;
            }
            if (string.IsNullOrEmpty(c.InternalId))
            {
                LogHelper.LogFatalError("user-id不合法");
                return false;
            }
            // Only the three relation values Agree, Reject and NoResponse are accepted as answers.
            if (result != (int)ContactRelationStatus.Agree && result != (int)ContactRelationStatus.Reject && result != (int)ContactRelationStatus.NoResponse) //处理请求
            {
                LogHelper.LogFatalError("result参数不合法");
                return false;
            }

            // A Reject without isBlock is treated as not blocking.
            if (result == (int)ContactRelationStatus.Reject && isBlock == null)//拒绝时又没有指定
            {
                isBlock = false;
            }


            var req = Owner.CreateSipRequest("S");

            req.Message.AddHeader(new SipcEventHeader(ConstTable.SipCommand.HandleContactRequestV4));

            req.Context = op;

            using (var w = new StringWriter())
            {
                XmlHelper.CreateXmlWriterForSipRequest(w, null, writer =>
                    {
                        writer.WriteStartElement("contacts");
                        writer.WriteStartElement("buddies");
                        writer.WriteStartElement("buddy");

                        writer.WriteAttributeString("user-id", c.InternalId);
                        writer.WriteAttributeString("uri", c.Uri.Raw);

                        writer.WriteAttributeString("result", result.ToString());//处理结果


                        // Agree sends the target group (empty when targetGroupId is null), the two
                        // expose flags from requestByMobile, and local-name when the trimmed name
                        // is non-empty.
                        if (result == (int)ContactRelationStatus.Agree)
                        {
                            writer.WriteAttributeString("buddy-lists", targetGroupId.ToString());

                            writer.WriteAttributeString("expose-mobile-no", requestByMobile ? "1" : "0");
                            writer.WriteAttributeString("expose-name", requestByMobile ? "1" : "0");

                            if (localName.Length > 0)
                                writer.WriteAttributeString("local-name", localName);

                        }
                        else if (result == (int)ContactRelationStatus.Reject)
                        {
                            // A blocking Reject switches off instant messages and basic presence
                            // for that user. A plain Reject and NoResponse send only user-id, uri
                            // and result.
                            if (isBlock == true)//设为拒收
                            {
                                writer.WriteAttributeString("accept-instant-message", "0");
                                writer.WriteAttributeString("expose-basic-presence", "0");
                            }
                        }

                        writer.WriteEndElement();
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    });

                req.Message.Body = w.ToString();
            }
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            req.FinalResponseReceived += finalResponseReceived_HandleAddBuddyRequestV4;

            SendSipMessage(req);
            return true;
        }

        /// <summary>
        /// An OK response has its contacts node parsed as an AddBuddyReply, then success fires.
        /// Most failures fire success on op and report the error separately through Owner without
        /// op, so the caller's operation still completes. 520 instead fires an error with ErrorCode
        /// 520 tied to op, and 521 fires nothing at all.
        /// </summary>
        private void finalResponseReceived_HandleAddBuddyRequestV4(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse resp = e.Response;

            var op = (AsyncBizOperation)resp.Request.Context;
            if (resp.IsOK)
            {
                var doc = new XmlDocument();
                doc.LoadXml(resp.Message.Body);
                if (doc.DocumentElement != null)
                {
                    var parseNode = doc.DocumentElement.SelectSingleNode("contacts");
                    this.parseAddBuddyResponseOrNotifyNode_UpdateBuddy(parseNode, ParseBuddyType.AddBuddyReply, op);
                }
                op.FireSuccessedInUiThread(EventArgs.Empty);
            }
            else
            {
                LogHelper.LogReceivedSipMessage(resp);
                
                switch (resp.Message.StatusCode)
                {
                    case 400:
                        op.FireSuccessedInUiThread(EventArgs.Empty);
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgBadRequest));
                        break;
                    case 404:
                        op.FireSuccessedInUiThread(EventArgs.Empty);
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgContactNotExist));
                        break;
                    case 403:
                        op.FireSuccessedInUiThread(EventArgs.Empty);
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgAddBuddy403));
                        break;
                    case 500:
                        op.FireSuccessedInUiThread(EventArgs.Empty);
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgSipRespInternalServerError));
                        break;
                    case 522://添加手机号为好友时一个月内添加某个手机号为好友超过1次
                        op.FireSuccessedInUiThread(EventArgs.Empty);
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgAddBuddy522));
                        break;
                    case 520:
                        var limitError = new ZenmevioErrorEventArgs(StringTable.MsgAddMobileBuddyLimitExceeded);
                        limitError.ErrorCode = 520;
                        Owner.FireZenmevioErrorInUiThread(limitError, op);
                        break;
                    case 521:
                        break;
                    default:
                        op.FireSuccessedInUiThread(EventArgs.Empty);
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.MsgUnknownError));
                        break;
                }

            }
        }
        #endregion

        #region 处理黑名单操作

        /// <summary>
        /// 把联系人从黑名单移出
        /// </summary>
        /// <param name="userID">要移出的联系人</param>
        /// <param name="op">业务操作的上下文</param>
        public void AsyncRemoveFromBlackListV4(String userID, AsyncBizOperation op)
        {
            // A null or empty id does nothing.
            if (String.IsNullOrEmpty(userID))
                return;
            AsyncRemoveFromBlackListV4(new String[] { userID }, op);
        }

        /// <summary>
        /// 把联系人从黑名单移出
        /// </summary>
        /// <param name="userIDs">要移出黑名单的用户列表</param>
        /// <param name="op">业务操作的上下文</param>
        public void AsyncRemoveFromBlackListV4(String[] userIDs, AsyncBizOperation op)
        {
            // An empty array sends nothing and fires no callback.
            if (userIDs.Length == 0)
                return;

            var req = Owner.CreateSipRequest("S");

            req.Message.AddHeader(new SipcEventHeader(ConstTable.SipCommand.RemoveFromBlacklistV4));

            req.Context = op;

            using (var w = new StringWriter())
            {
                XmlHelper.CreateXmlWriterForSipRequest(w, null, writer =>
                    {
                        // The body holds one blocked element per id under contacts/blacklist.
                        writer.WriteStartElement("contacts");
                        writer.WriteStartElement("blacklist");
                        foreach (var userID in userIDs)
                        {
                            writer.WriteStartElement("blocked");
                            writer.WriteAttributeString("user-id", userID);
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    });
                req.Message.Body = w.ToString();
            }
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            req.FinalResponseReceived += finalResponseReceived_RemoveFromBlackListV4;

            Owner.SendSipMessage(req);
        }

        /// <summary>
        /// Every failure status fires the same remove-failed message. On OK the contacts node must
        /// carry a version. Each blocked user-id found in Owner.BlackList is removed, the matching
        /// contact or stranger is told it is unblocked, and the list is saved.
        /// </summary>
        private void finalResponseReceived_RemoveFromBlackListV4(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse resp = e.Response;

            var op = (AsyncBizOperation)resp.Request.Context;

            if (!resp.IsOK)
            {
                LogHelper.LogReceivedSipMessage(resp);
                switch (resp.Message.StatusCode)
                {
                    case 400:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.BlackList.Msg_RemoveFromFailed), op);
                        break;
                    case 500:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.BlackList.Msg_RemoveFromFailed), op);
                        break;
                    default:
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.BlackList.Msg_RemoveFromFailed), op);
                        break;
                }
                return;
            }



            var doc = new XmlDocument();
            doc.LoadXml(resp.Message.Body);
            if (doc.DocumentElement != null)
            {
                var xptchange = doc.DocumentElement.SelectSingleNode("contacts");
                var version = xptchange.ReadXmlAttributeString("version");
                // A missing version is reported with StringTable.BlackList.Msg_AddToFailed,
                // nothing is removed, and the list is not saved.
                if (version.Length == 0)
                {
                    LogHelper.LogReceivedSipMessage(resp);
                    Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.BlackList.Msg_AddToFailed), op);
                    return;
                }



                var blackListChangeNodes = xptchange.SelectNodes("blacklist/blocked");
                if (blackListChangeNodes != null)
                    foreach (XmlNode childNode in blackListChangeNodes)
                    {
                        var userID = childNode.ReadXmlAttributeString("user-id");
                        if (userID.Length != 0)
                        {
                            //删除成功后，更改内存中的黑名单
                            var waitForRemovecontact = new BlackListContact(userID, null, null);
                            // A BlackListContact built from the user id alone, with null uri and
                            // name, is the lookup key for Contains and Remove.
                            if (Owner.BlackList.Contains(waitForRemovecontact))
                            {
                                Owner.BlackList.Remove(waitForRemovecontact);
                                // Contacts are searched first, and strangers only when the id is
                                // not in the contact list.
                                var changedContact = Owner.ContactList.FindContactByInternalID(userID);
                                if (changedContact != null)
                                {
                                    changedContact.InnerOnContactIsBlockChanged(new BlockEventArgs(false));
                                }
                                else
                                {
                                    var stranger = Owner.ContactList.Strangers.FindContactByUserId(userID) as Stranger;
                                    if (stranger != null)
                                    {
                                        stranger.InnerOnContactIsBlockChanged(new BlockEventArgs(false));
                                    }
                                }

                            }
                        }
                    }
            }
            // Saved only after an OK response that carried a version.
            SaveContactListXml();
        }


        #endregion
        /// <summary>
        /// 记录异常到FEIP
        /// </summary>
        /// <param name="code">未知异常，返回错误代码300，已知异常，返回服务器返回给客户端的错误代码</param>
        /// <param name="errortype">异常类型</param>
        /// <param name="summary">异常摘要</param>


        private void RecordErrorToSoldetia(string code, string errortype, string summary)
        {
            //记录异常到FEIP
            string strSoldetia = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), code, errortype, summary);
            // The record holds the current server time, the code, the error type and the summary
            // as attributes.
            Owner.SoldetiaManager.Record(strSoldetia);
        }


        #region 解析branch changed

        /// <summary>
        /// Applies an incremental contact-list change from the server, then adopts its version and
        /// saves.
        /// </summary>
        internal void ParseContactListChanged(XmlNode ContactListChanged)
        {
            if (ContactListChanged == null)
                return;

            var newVersion = ContactListChanged.ReadXmlAttributeString("version");
            // An empty version, or the same version with no child nodes, is ignored without
            // saving. Example: Version "20" with a childless node of version "20" returns here,
            // while version "21" with no children still moves Version to "21" and saves.
            if ((newVersion.Length == 0)
                || (newVersion == this.Version && ContactListChanged.ChildNodes.Count == 0))
            {
                return;
            }

            using (new Suspender(this))
            {
                // Group changes go first because SyncUserInfoToAdd and SyncUserInfoToUpdate look
                // groups up by id. Buddies in the same message can therefore join groups that this
                // message creates.
                var buddyListsChanged = ContactListChanged.SelectSingleNode("buddy-lists");
                if (buddyListsChanged != null)
                    this.parseBuddyListsChanged(buddyListsChanged);

                var buddiesChanged = ContactListChanged.SelectSingleNode("buddies");
                if (buddiesChanged != null)
                    this.parseBuddiesChanged(buddiesChanged);


                var chatFriendsChanged = ContactListChanged.SelectSingleNode("chat-friends");
                if (chatFriendsChanged != null)
                    this.parseChatFriendsChanged(chatFriendsChanged);

                var blackListChanged = ContactListChanged.SelectSingleNode("blacklist");
                if (blackListChanged != null)
                    this.parseBlackListChanged(blackListChanged);
            }

            //list 里为空，也相当于更新版本
            this.Version = newVersion;

            // Saved after any applied change, including a bump of the version alone.
            this.SaveContactListXml();
        }

        /// <summary>
        /// Applies add, remove and update actions to groups by id; other action values are ignored.
        /// </summary>
        private void parseBuddyListsChanged(XmlNode buddylistsXml)
        {
            if (buddylistsXml == null)
                return;
            var buddyListNodes = buddylistsXml.SelectNodes("buddy-list");
            if ((buddyListNodes == null) || (buddyListNodes.Count == 0))
                return;

            foreach (XmlNode buddyListNode in buddyListNodes)
            {
                var action = buddyListNode.ReadXmlAttributeString("action");

                var tmpGroupId = buddyListNode.ReadXmlAttributeInt32("id");
                var groupName = buddyListNode.ReadXmlAttributeString("name");
                // Entries without an id, or with an id below -1, are skipped; -1 and above are
                // accepted.
                if (!tmpGroupId.HasValue || tmpGroupId.Value < -1)
                    continue;

                switch (action)
                {
                    case "add":
                        var group = new ContactGroup(Owner, tmpGroupId.Value, groupName);
                        Groups.Add(group);
                        break;

                    case "remove":
                        Groups.Remove(tmpGroupId.Value);//group是DefaultGroup时，会直接返回false
                        break;

                    case "update":
                        // An update for an unknown group does nothing.
                        var group2 = Groups.FindContactGroup(tmpGroupId.Value) as ContactGroup;
                        if (group2 == null)
                            break;
                        group2.Name = groupName;
                        break;
                }
            }
        }

        /// <summary>
        /// Applies buddy add, remove and update entries; entries without a user-id are skipped.
        /// </summary>
        private void parseBuddiesChanged(XmlNode buddiesXml)
        {
            if (buddiesXml == null)
                return;

            var buddyNodes = buddiesXml.SelectNodes("buddy");
            if ((buddyNodes == null) || (buddyNodes.Count == 0))
                return;

            foreach (XmlNode buddyNode in buddyNodes)
            {
                var action = buddyNode.ReadXmlAttributeString("action");
                var reason = buddyNode.ReadXmlAttributeString("reason");

                var userId = buddyNode.ReadXmlAttributeString("user-id");
                var uri = buddyNode.ReadXmlAttributeString("uri");
                var iicUri = new IicUri(uri);

                var xaName = buddyNode.Attributes["local-name"];

                var tmpBuddyList = buddyNode.ReadXmlAttributeString("buddy-lists");

                // Defaults when absent: feike-read-version 0, relation-status Bothway,
                // online-notify false.
                var readVer = buddyNode.ReadXmlAttributeInt32("feike-read-version", 0);

                var relationValue = buddyNode.ReadXmlAttributeInt32("relation-status",
                                                                    (int)ContactRelationStatus.Bothway);
                var onlineNotify = buddyNode.ReadXmlAttributeBoolean("online-notify", false);
                var permission = buddyNode.ReadXmlAttributeString("permission-values");

                if (!string.IsNullOrEmpty(userId))
                {
                    switch (action)
                    {
                        case "add":
                            SyncUserInfoToAdd(uri, userId, iicUri, onlineNotify, xaName, relationValue,
                                              tmpBuddyList, readVer, permission, reason);
                            break;

                        case "remove":
                            // The lookup tries the user id first, then the uri; remove skips
                            // entries that match nothing.
                            var removeContact = (Contacts.FindContactByUserId(userId) ?? Contacts.FindContact(uri));
                            if (removeContact == null)
                                continue;
                            RemoveContact(removeContact);
                            break;

                        case "update":
                            // An update for an unknown contact is treated as an add only while
                            // IsImportBuddyProcessing is set; otherwise it is dropped.
                            var updateContact = (Contacts.FindContactByUserId(userId) ?? Contacts.FindContact(uri));
                            if (updateContact != null)
                            {
                                SyncUserInfoToUpdate(userId, iicUri, onlineNotify, xaName, relationValue,
                                                     tmpBuddyList, readVer, permission, updateContact);
                            }
                            else if (this.IsImportBuddyProcessing)//查不到并且正处于导入状态时，为添加
                            {
                                SyncUserInfoToAdd(uri, userId, iicUri, onlineNotify, xaName, relationValue,
                                     tmpBuddyList, readVer, permission, reason);
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Applies a buddy update to c. If the server uri is valid and of a different type, c is
        /// first replaced by a new contact of that type. The replacement keeps the id, relation,
        /// carrier, mobile number, permissions, portrait, score level and any user-set name, and
        /// the rest of the update is applied to it.
        /// </summary>
        private void SyncUserInfoToUpdate(string userid, IicUri iicUri, bool onlinenotify, XmlAttribute xaName, Int32 relationstatus, String buddylists, Int32 feikereadversion, string permission, Contact c)
        {
            // uri可以更换类型
            if (iicUri.IsValid && c.Uri.Type != iicUri.Type)
            {
                //以前是mobilebuddy 现在变成了飞信好友，或 以前是飞信好友，现在手机号的uri 。
                var oldIicUri = c.Uri;

                Contact newContact = this.CreateNewContact(iicUri);
                if (newContact != null)
                {
                    newContact.InternalId = userid;
                    newContact.OnlineNotify = c.OnlineNotify;
                    newContact.RelationStatus = c.RelationStatus;
                    newContact.Carrier = c.Carrier;
                    newContact.CarrierStatus = c.CarrierStatus;
                    newContact.PersonalInfo.MobileNo = c.PersonalInfo.MobileNo;
                    newContact.Permissions.UpdateValues(c.Permissions.ToString(), Owner.PermissionManager);
                    newContact.PersonalInfo.PortraitCrc = c.PersonalInfo.PortraitCrc;
                    newContact.PersonalInfo.ScoreLevel = c.PersonalInfo.ScoreLevel;
                    if (c.PersonalInfo.Name.HasUserSetData)
                    {
                        newContact.DisplayName = c.PersonalInfo.Name.UserSetData.OriginalValue;
                    }
                    //来自服务器的新的belong to groups
                    if (!string.IsNullOrEmpty(buddylists))
                    {
                        // Group membership comes from the server's buddy-lists when given,
                        // otherwise from the old contact's groups.
                        this.updateBelongToGroups(newContact, buddylists);
                    }
                    else//来自客户端
                    {
                        foreach (var groupid in c.BelongToGroups)
                        {
                            ContactGroup group2 = Groups[groupid] as ContactGroup;
                            if (group2 != null)
                            {
                                group2.Contacts.Add(newContact);
                            }
                        }
                    }

                    // The old contact is removed before the new one is added, and Added fires for
                    // the replacement only.
                    RemoveContact(c, iicUri);
                    AddContact(newContact, oldIicUri);
                    InnerOnContactChanged(new ContactChangedEventArgs(newContact, ContactEventType.Added));

                    c = newContact;
                }
            }

            // Online notification always takes the value from this update, which is false when the
            // attribute was absent.
            c.OnlineNotify = new ProposedData<bool>(onlinenotify);
            if (xaName != null)
            {
                c.DisplayName = xaName.Value.Trim();
            }

            // A value of -1 leaves the relation unchanged, or sets Unconfirmed when none is set.
            // Any other value is stored, and a non-zero one also fires the add-buddy result and
            // saves a history message for the received reply.
            if (relationstatus != -1)
            {
                c.RelationStatus = relationstatus;
                if (c.RelationStatus != 0 || c.RelationStatus == null)
                {
                    InnerFireAddbuddyResult(c, !string.IsNullOrEmpty(c.PersonalInfo.MobileNo));
                    //增加好友以后通知我方添加好友的成功事件
                    SaveAddbuddyMessage(
                        ContactHistoryMessage.RecordReceiveAddBuddyResponse(
                            Owner,c,(ContactRelationStatus)c.RelationStatus.Value));
                }
            }
            else if (!c.RelationStatus.HasValue)
            {
                c.RelationStatus = (int)ContactRelationStatus.Unconfirmed;
            }

            // Read version and permissions change only when the update carries a positive version
            // or a non-empty permission string.
            if (feikereadversion > 0)
            {
                c.PersonalInfo.FeikeReadVersion = new ProposedData<Int32>(feikereadversion);
            }

            if (!string.IsNullOrEmpty(permission))
            {
                c.Permissions.UpdateValues(permission, Owner.PermissionManager);
            }
        }

        /// <summary>
        /// Creates a contact for a buddy add entry: MobileBuddy for uris that belong to
        /// AnyDetectMobile, otherwise Robot or Buddy by uri type. Invalid uris are ignored. The
        /// contact gets its id, an empty info version, flags, name, relation and groups, is added
        /// and fires Added, and a non-empty reason also fires the add-buddy result with it.
        /// </summary>
        private void SyncUserInfoToAdd(string uri, string userid, IicUri iicUri, bool onlinenotify, XmlAttribute xaName, Int32 relationstatus, String buddylists, Int32 feikereadversion, string permission, string reason)
        {
            if (!iicUri.IsValid) return;

            if (iicUri.Belongs(IicUriType.AnyDetectMobile))
            {
                var mbuddy = new MobileBuddy(Owner, uri, false);
                mbuddy.InternalId = userid;
                mbuddy.PersonalInfo.Version = string.Empty;
                mbuddy.OnlineNotify = new ProposedData<bool>(onlinenotify);
                if (xaName != null)
                {
                    mbuddy.DisplayName = xaName.Value.Trim();
                }
                if (relationstatus != -1)
                {
                    mbuddy.RelationStatus = relationstatus;
                }
                else if (!mbuddy.RelationStatus.HasValue)
                {
                    mbuddy.RelationStatus = (int)ContactRelationStatus.Unconfirmed;
                }
                //处理mbuddy在哪些组
                foreach (string groupid in buddylists.Split(';'))
                {
                    // buddy-lists is a semicolon-separated list of group ids, and empty pieces and
                    // unknown groups are skipped. Example: "3;5;" adds the contact to groups 3 and
                    // 5.
                    if (groupid.Length > 0)
                    {
                        int groupidint = int.Parse(groupid.Trim());
                        ContactGroup group = Groups[groupidint] as ContactGroup;
                        if (group != null)
                        {
                            group.Contacts.Add(mbuddy);
                        }
                    }

                }
                // Unlike updates, read version and permissions are set here even when they are 0
                // or empty.
                mbuddy.PersonalInfo.FeikeReadVersion = new ProposedData<Int32>(feikereadversion);
                mbuddy.Permissions.UpdateValues(permission, Owner.PermissionManager);

                AddContact(mbuddy);
                InnerOnContactChanged(new ContactChangedEventArgs(mbuddy, ContactEventType.Added));
                if (!string.IsNullOrEmpty(reason))
                {
                    InnerFireAddbuddyResult(mbuddy, string.IsNullOrEmpty(mbuddy.Uri.MobileNo), reason);
                }
            }
            else
            {
                Contact contact;
                if (iicUri.Type == IicUriType.Robot)
                {
                    contact = new Robot(Owner, iicUri.Raw);
                }
                else
                {
                    contact = new Buddy(Owner, iicUri.Raw);
                }
                    // Non-mobile contacts start with IsLogonPresence false.
                    contact.Presence.IsLogonPresence = false;
                    contact.InternalId = userid;
                    contact.PersonalInfo.Version = string.Empty;
                    contact.OnlineNotify = new ProposedData<bool>(onlinenotify);
                    if (xaName != null)
                    {
                        contact.DisplayName = xaName.Value.Trim();
                    }
                    if (relationstatus != -1)
                    {
                        contact.RelationStatus = relationstatus;
                    }
                    else if (!contact.RelationStatus.HasValue)
                    {
                        contact.RelationStatus = (int)ContactRelationStatus.Unconfirmed;
                    }
                    // Same group handling as the mobile branch above.
                    foreach (string groupid in buddylists.Split(';'))
                    {
                        if (groupid.Length > 0)
                        {
                            int groupidint = int.Parse(groupid.Trim());
                            ContactGroup group = Groups[groupidint] as ContactGroup;
                            if (group != null)
                            {
                                group.Contacts.Add(contact);
                            }
                        }
                    }
                    contact.PersonalInfo.FeikeReadVersion = new ProposedData<Int32>(feikereadversion);
                    contact.Permissions.UpdateValues(permission, Owner.PermissionManager);


                    AddContact(contact);
                    InnerOnContactChanged(new ContactChangedEventArgs(contact, ContactEventType.Added));
                    if (!string.IsNullOrEmpty(reason))
                    {
                        InnerFireAddbuddyResult(contact, string.IsNullOrEmpty(contact.Uri.MobileNo), reason);
                    }

            }

        }

        /// <summary>
        /// Applies chat-friend changes, looking entries up in ChatFriends by user id and then by
        /// uri; entries with neither are skipped.
        /// </summary>
        private void parseChatFriendsChanged(XmlNode chatfriendsXml)
        {
            if (chatfriendsXml == null)
                return;
            var chatFriendNodes = chatfriendsXml.SelectNodes("chat-friend");
            if ((chatFriendNodes == null) || (chatFriendNodes.Count == 0))
                return;

            foreach (XmlNode chatFriendNode in chatFriendNodes)
            {
                var action = chatFriendNode.ReadXmlAttributeString("action");
                var userId = chatFriendNode.ReadXmlAttributeString("user-id");
                var uri = chatFriendNode.ReadXmlAttributeString("uri");
                if (!string.IsNullOrEmpty(userId) || !string.IsNullOrEmpty(uri))
                {
                    var c = ChatFriends.FindContactByUserId(userId) ?? ChatFriends.FindContact(uri);

                    switch (action)
                    {
                        case "add":
                            // add reuses an existing entry and only creates a ChatFriend when none
                            // is found. AddContact runs either way, and no Added event fires here.
                            if (c == null)
                            {
                                c = new ChatFriend(Owner, uri);
                            }
                            AddContact(c);
                            break;

                        case "remove":
                            // remove acts only on contacts of type ChatFriend.
                            if (c == null || c.Type != ContactType.ChatFriend)
                                continue;
                            RemoveContact(c);
                            break;

                        case "update":
                            if (c != null && !string.IsNullOrEmpty(uri) && c.Type == ContactType.ChatFriend)
                            {
                                var iicUri = new IicUri(uri);
                                // update matters only when the uri changes type. The old entry is
                                // then replaced by a new ChatFriend with the same user id, and
                                // Added fires.
                                if (iicUri.IsValid && c.Uri.Type != iicUri.Type) //uri可以更改类型
                                {
                                    var oriIicUri = c.Uri;
                                    RemoveContact(c, iicUri);

                                    var newContact = new ChatFriend(Owner, uri);
                                    newContact.InternalId = userId;
                                    AddContact(newContact, oriIicUri);
                                    InnerOnContactChanged(new ContactChangedEventArgs(newContact, ContactEventType.Added));
                                }
                            }
                            //用户ID不做处理。
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Applies blacklist changes from the buddy-list children. add and remove change
        /// Owner.BlackList and tell the matching contact its new block state, while update does
        /// nothing. Each entry needs a user id or a valid uri.
        /// </summary>
        private void parseBlackListChanged(XmlNode blacklistXml)
        {
            if (blacklistXml == null)
                return;
            var blackListNodes = blacklistXml.SelectNodes("buddy-list");
            if ((blackListNodes == null) || (blackListNodes.Count == 0))
                return;

            foreach (XmlNode blackListNode in blackListNodes)
            {
                var action = blackListNode.ReadXmlAttributeString("action");
                var userId = blackListNode.ReadXmlAttributeString("user-id");
                var uri = new IicUri(blackListNode.ReadXmlAttributeString("uri"));
                var localName = blackListNode.ReadXmlAttributeString("local-name");

                if (!string.IsNullOrEmpty(userId) || uri.IsValid)
                {
                    // The contact is looked up in Contacts by user id and then by uri; the
                    // blacklist itself changes even when no contact matches.
                    var c = Contacts.FindContactByUserId(userId) ?? Contacts.FindContact(uri);

                    switch (action)
                    {
                        case "update":
                            break;
                        case "add":
                            Owner.BlackList.Add(new BlackListContact(userId, uri, localName));
                            if (c != null)
                            {
                                c.InnerOnContactIsBlockChanged(new BlockEventArgs(true));
                            }
                            break;

                        case "remove":
                            Owner.BlackList.Remove(new BlackListContact(userId, uri, localName));
                            if (c != null)
                            {
                                c.InnerOnContactIsBlockChanged(new BlockEventArgs(false));
                            }
                            break;
                    }
                }
            }
        }

        #endregion
    }
}
