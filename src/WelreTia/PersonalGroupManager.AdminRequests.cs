/*
 * Builds and sends administrator requests for personal groups as SIP messages: updating group
 * info, setting a member's permission, deciding a join application, deleting a member, deleting
 * the group, inviting friends and approving an invitation. A portrait upload goes over HTTP
 * instead. Each SIP method writes an XML body through XmlHelper, puts the target object in
 * op.ContextForBiz and the AsyncBizOperation in req.Context, attaches a final-response handler and
 * then sends. The handler gets both objects back from response.Request.Context. Handlers map
 * status codes to user-facing messages and report through FireZenmevioErrorInUiThread or
 * FireSuccessedInUiThread, and change membership or group lists only after a successful reply. The
 * portrait upload runs on a thread-pool thread, and groupDeleteTime is state shared by the group
 * deletion request and its response handler.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using System.Xml;
using System.Threading;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using Zenmevio.Client.Data;

namespace WelreTia
{
    /// <summary>
    /// 个人群组
    /// </summary>
    public partial class PersonalGroupManager : UserItemBase
    {

        /// <summary>
        /// Sends a group-info update built from the group's proposed values;
        /// finalResponseReceived_AsyncUpdateGroupInfo reaches the same group through
        /// op.ContextForBiz and reloads it from the reply.
        /// </summary>
        public void AsyncUpdateGroupInfo(PersonalGroup group, AsyncBizOperation op)
        {
            SipRequest req = this.Owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("PGUpdateGroupInfo"));

            // The response handler can find the group and the operation only through the request
            // context, so both assignments must happen before the request is sent.
            op.ContextForBiz = group;
            req.Context = op;
            
            StringWriter bodyString = new StringWriter();
            // WriteGroupInfoXml receives the group as its context object, and the text it writes
            // becomes the SIP body below.
            XmlHelper.CreateXmlWriterForSipRequest(bodyString, group, this.WriteGroupInfoXml);

            req.Message.Body = bodyString.ToString();
            bodyString.Dispose();

            // Attached before the send call, so the final response for this request is routed to
            // this handler.
            req.FinalResponseReceived += this.finalResponseReceived_AsyncUpdateGroupInfo;
			ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            this.Owner.SendSipMessage(req);
            // Runs after the body string has been built, so clearing the proposed values does not
            // change what was sent; the local values are then refreshed from the server's reply.
            group.GroupInfo.InnerResetProposedProperties();
        }

        /// <summary>
        /// Writes a single group element. Name, introduce and bulletin are included only when their
        /// proposed value is non-null, and category only when its proposed value is non-empty,
        /// while enable-searched, valid-type and enable-member-invited are always written. The
        /// context must be a PersonalGroup, or group is null and the first access throws.
        /// </summary>
        private void WriteGroupInfoXml(XmlWriter writer, object context)
        {
            var group = context as PersonalGroup;
            writer.WriteStartElement("group");
            writer.WriteAttributeString("uri", group.Uri.Raw);
            // A proposed empty string passes this null check and is written as an empty attribute,
            // unlike category below.
            if (group.GroupInfo.Name.ProposedValue != null)
            {
                writer.WriteAttributeString("name", group.GroupInfo.Name.ToString());
            }

            // IsNullOrEmpty is used here, so an empty proposed category is left out rather than
            // sent as a blank value.
            if (!string.IsNullOrEmpty(group.GroupInfo.Category.ProposedValue))
            {
                writer.WriteAttributeString("category", group.GroupInfo.Category.ToString());
            }

            if (group.GroupInfo.Introduce.ProposedValue != null)
            {
                writer.WriteAttributeString("introduce", group.GroupInfo.Introduce.ToString());
            }

            if (group.GroupInfo.Bulletin.ProposedValue != null)
            {
                writer.WriteAttributeString("bulletin", group.GroupInfo.Bulletin.ToString());
            }

            // The boolean is sent as "1" when true and "2" when false.
            writer.WriteAttributeString("enable-searched", group.GroupInfo.EnableSearched ? "1" : "2");

            // Enum values are sent as their underlying integer in decimal, so a member whose value
            // is 3 is written as "3".
            writer.WriteAttributeString("valid-type", ((Int32)group.GroupInfo.ValidateType.Value).ToString());

            writer.WriteAttributeString("enable-member-invited", ((Int32)group.GroupInfo.EnableMemberInvited.Value).ToString());

            writer.WriteEndElement();
        }

        /// <summary>
        /// Handles the update reply. On failure it maps the status code to a message. On success it
        /// fires success, then parses the body and reloads group info from the first child of the
        /// document element.
        /// </summary>
        private void finalResponseReceived_AsyncUpdateGroupInfo(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse response = e.Response;
            AsyncBizOperation op = ((AsyncBizOperation)(response.Request.Context));

            PersonalGroup group = op.ContextForBiz as PersonalGroup;
            if (!response.IsOK)
            {
                
                LogHelper.LogReceivedSipMessage(response);
                string errorDesc = string.Empty;

                // Codes 400 and 401 share the same input-error message; any code not listed gets
                // the generic update-failed text.
                switch (response.Message.StatusCode)
                {
                    case 403:
                        errorDesc = "用户非超级管理员且群状态为禁用！";
                        break;
                    case 461:
                        errorDesc = "用户不是管理员或超级管理员！";
                        break;
                    case 400:
                        errorDesc = "输入有误，请重新输入。";
                        break;
                    case 401:
                        errorDesc = "输入有误，请重新输入。";
                        break;
                    default:
                        errorDesc = "更新群信息失败！";
                        break;
                }
                
                op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(errorDesc));
                return;
            }
            // Success is raised before the reply is parsed, and the group's fields are reloaded
            // only afterwards.
            op.FireSuccessedInUiThread(EventArgs.Empty);

            XmlDocument doc = new XmlDocument();
            // The body is trimmed because LoadXml rejects whitespace that appears before an XML
            // declaration.
            doc.LoadXml(response.Message.Body.Trim());
            XmlNode root = doc.DocumentElement;

            // Only the first child of the document element is read, as the node carrying the
            // updated group attributes.
            this.LoadGroupInfoFromXmlNode(group, root.ChildNodes[0]);
        }

        /// <summary>
        /// Sends the member's requested identity as a permission code. The member object travels in
        /// op.ContextForBiz to the handler, which discards the proposed identity on failure and
        /// keeps it on success.
        /// </summary>
        public void AsyncSetMemberPermission(PersonalGroupMember member, AsyncBizOperation op)
        {
            SipRequest req = this.Owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("PGSetMemberPermission"));

            op.ContextForBiz = member;
            req.Context = op;

            StringWriter bodyString = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(bodyString, member, (XmlWriter writer, object context) =>
            {
                PersonalGroupMember tmpMember = context as PersonalGroupMember;
                writer.WriteStartElement("group");
                writer.WriteAttributeString("uri", tmpMember.OwnerGroup.Uri.Raw);
                writer.WriteStartElement("member");
                writer.WriteAttributeString("uri", tmpMember.Uri.Raw);
                // The identity's Value is sent as its integer code; on success the handler builds
                // a new ProposedData from this same Value.
                writer.WriteAttributeString("permission", ((Int32)tmpMember.GroupMemeberInfo.GroupUserIdentity.Value).ToString());//参数传给会话服务器设置的权限
                writer.WriteEndElement();
            });

            req.Message.Body = bodyString.ToString();
            bodyString.Dispose();

            req.FinalResponseReceived += this.finalResponseReceived_AsyncSetMemberPermission;
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            this.Owner.SendSipMessage(req);
        }

        /// <summary>
        /// Handles the permission reply. Status 438 is reported with an empty description and the
        /// second value "vip", while other codes map to texts. On success the new identity is kept
        /// and a members-changed event is raised for this one member.
        /// </summary>
        private void finalResponseReceived_AsyncSetMemberPermission(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse response = e.Response;
            AsyncBizOperation op = ((AsyncBizOperation)(response.Request.Context));

            PersonalGroupMember member = op.ContextForBiz as PersonalGroupMember;
            if (!response.IsOK)
            {
                // Removing the proposed identity before any branching means every failure path,
                // including 438, rolls the member back to the previous role.
                member.GroupMemeberInfo.GroupUserIdentity.RemoveProposedValue();
                LogHelper.LogReceivedSipMessage(response);
                // Checked ahead of the switch because this case returns a differently shaped error
                // argument rather than a message.
                if (response.Message.StatusCode == 438)
                {
                    op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(string.Empty, "vip"));
                    return;
                }

                string errorDesc = string.Empty;
                switch (response.Message.StatusCode)
                {
                    case 403:
                        errorDesc = "群状态为禁止！";
                        break;
                    case 404:
                        errorDesc = "群不存在！";
                        break;
                    case 433:
                        errorDesc = "执行者权限不足！";
                        break;
                    case 434:
                        errorDesc = "被指定者不是群成员！";
                        break;
                    case 435:
                        errorDesc = "该成员已经是指定角色！";
                        break;
                    case 436:
                        errorDesc = "由于您指定的用户创建的群个数已经达到上限，无法再指定，请重新选择其他成员指定。";
                        break;
                    case 437:
                        errorDesc = " 管理员人数达到系统上限！";
                        break;
                    case 440:
                        errorDesc = "对不起，您目前无法转让给该用户。\r\n 您指定的用户不具有成为超级管理员的权限，请重新选择要转让的用户。";
                        break;
                    case 441:
                        errorDesc = "对方已经关闭服务，设定权限失败。";
                        break;
                    default:
                        errorDesc = "设定权限失败！";
                        break;
                }
                op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(errorDesc));
                return;
            }
            op.FireSuccessedInUiThread(EventArgs.Empty);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(response.Message.Body.Trim());
            XmlNode root = doc.SelectSingleNode("//member");

            // Builds a new ProposedData from the current Value in place of the old object, before
            // listeners are notified.
            member.GroupMemeberInfo.GroupUserIdentity = new ProposedData<UserIdentity>(member.GroupMemeberInfo.GroupUserIdentity.Value);
            // The members-changed event takes a list, so the single member is wrapped in a
            // one-item list.
            List<PersonalGroupMember> members = new List<PersonalGroupMember>();
            members.Add(member);
            this.OnMembersInfoChanged(new GroupMembersInfoChangedEventArgs(members));
        }

        /// <summary>
        /// Sends a decision on a join application. Member supplies the group and applicant URIs,
        /// and approveAdvice and note are written as attributes exactly as given. The lambda
        /// captures these values directly, which is why null is passed as the writer context.
        /// </summary>
        public void AsyncHandleGroupJoin(PersonalGroupMember member, string approveAdvice,string note, AsyncBizOperation op)
        {
            SipRequest req = this.Owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("PGHandleApplication"));

            op.ContextForBiz = member;
            req.Context = op;


            StringWriter bodyString = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(bodyString, null, (XmlWriter writer, object context) =>
            {
                writer.WriteStartElement("authorizes");
                writer.WriteStartElement("authorize");
                writer.WriteAttributeString("group-uri", member.OwnerGroup.Uri.Raw);
                writer.WriteAttributeString("apply-user-uri", member.Uri.Raw);
                writer.WriteAttributeString("approve-advice", approveAdvice);
                writer.WriteAttributeString("note", note);
                writer.WriteEndElement();
            });

            req.Message.Body = bodyString.ToString();
            bodyString.Dispose();

            req.FinalResponseReceived += this.finalResponseReceived_AsyncHandleGroupJoin;
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            this.Owner.SendSipMessage(req);
        }

        /// <summary>
        /// The outcome is read from the status-code attribute of the authorize element in the reply
        /// body, not only from the SIP status.
        /// </summary>
        private void finalResponseReceived_AsyncHandleGroupJoin(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse response = e.Response;
            AsyncBizOperation op = ((AsyncBizOperation)(response.Request.Context));

            PersonalGroupMember member = op.ContextForBiz as PersonalGroupMember;
            if (!response.IsOK)
            {
                                
                LogHelper.LogReceivedSipMessage(response);
                return;
            }

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(response.Message.Body.Trim());
            XmlNode root = doc.SelectSingleNode("//authorize");
            // Defaults to 200, so a reply without a status-code attribute counts as success. For
            // example, status-code="432" gives the already-approved message, while no attribute
            // leads to success.
            int statuscode = 200;

            if (root.Attributes["status-code"] != null)
            {
                statuscode = int.Parse(root.Attributes["status-code"].Value);
                // The parsed code is stored as a string on the owning group's info whenever the
                // attribute is present, including when it is 200.
                member.OwnerGroup.GroupInfo.StatusCode = statuscode.ToString();
            }

            if (statuscode!=200)
            {
                string errorDesc = string.Empty;
                ZenmevioErrorEventArgs zenmevioErrorEventargs;                
                switch (statuscode)
                {                         
                    case 403:
                        errorDesc = "群被禁用！";
                        break;
                    case 404:
                        errorDesc = "此用户可能已经退出了该群！";
                        break;
                    case 409:
                        errorDesc = "群成员数量达到上限！";
                        break;
                    case 410:
                        errorDesc = "申请用户关闭服务或销户！";
                        break;
                    case 431:
                        errorDesc = "审批者不是管理员或超级管理员！";
                        break;
                    case 432:
                        errorDesc = "申请已经被审批。";
                        break;
                    default:
                        errorDesc = "审批用户申请失败！";
                        break;
                }
                zenmevioErrorEventargs = new ZenmevioErrorEventArgs(errorDesc);
                // ErrorCode carries the numeric code, such as 432, so callers can tell the cases
                // apart without matching message text.
                zenmevioErrorEventargs.ErrorCode = statuscode;  

                op.FireZenmevioErrorInUiThread(zenmevioErrorEventargs);
                return;
            }
            op.FireSuccessedInUiThread(EventArgs.Empty);
        }       

        /// <summary>
        /// Removes a member; the body names the group URI and the member URI. The handler checks
        /// both the SIP status and a per-member status-code, and only when both succeed does it
        /// remove the member from group.Members and raise OnMemberDeleted.
        /// </summary>
        public void AsyncDeleteGroupMember(PersonalGroupMember member, AsyncBizOperation op)
        {
            SipRequest req = this.Owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("PGDeleteGroupMember"));

            op.ContextForBiz = member;
            req.Context = op;

            StringWriter bodyString = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(bodyString, member, (XmlWriter writer, object context) =>
            {
                PersonalGroupMember tmpMember = context as PersonalGroupMember;
                writer.WriteStartElement("group");
                writer.WriteAttributeString("uri", tmpMember.OwnerGroup.Uri.Raw);
                writer.WriteStartElement("member");
                writer.WriteAttributeString("uri", tmpMember.Uri.Raw);
                writer.WriteEndElement();
                writer.WriteEndElement();
            });

            req.Message.Body = bodyString.ToString();
            bodyString.Dispose();

            req.FinalResponseReceived += this.finalResponseReceived_AsyncDeleteGroupMember;
			ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            this.Owner.SendSipMessage(req);
        }

        private void finalResponseReceived_AsyncDeleteGroupMember(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse response = e.Response;
            AsyncBizOperation op = ((AsyncBizOperation)(response.Request.Context));

            PersonalGroupMember member = op.ContextForBiz as PersonalGroupMember;
            // The group is taken before the response is checked so it is available for the removal
            // at the end.
            PersonalGroup group = member.OwnerGroup;
            if (!response.IsOK)
            {
                LogHelper.LogReceivedSipMessage(response);
                string errorDesc = string.Empty;
                // The switch has only a default case, so every non-OK SIP status gives the same
                // message.
                switch (response.Message.StatusCode)
                {
                    default:
                        errorDesc = "删除群成员失败！";
                        break;
                }

                op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(errorDesc));
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(response.Message.Body.Trim());
            XmlNode root = doc.SelectSingleNode("//member");
            // A member element without a status-code attribute is treated as 200. For example,
            // status-code="433" gives the insufficient-rights message, and a missing attribute
            // goes on to the removal.
            int statusCode = 200;

            if (root.Attributes["status-code"] != null)
            {
                statusCode = int.Parse(root.Attributes["status-code"].Value);
            }

            if (statusCode != 200)
            {
                LogHelper.LogReceivedSipMessage(response);
                string errorDesc = string.Empty;
                switch (statusCode)
                {
                    case 403:
                        errorDesc = "群被禁用！";
                        break;
                    case 404:
                        errorDesc = "群不存在！";
                        break;
                    case 433:
                        errorDesc = "执行者权限不足！";
                        break;
                    default:
                        errorDesc = "删除群成员失败！";
                        break;
                }
                
                op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(errorDesc));
                
                return;
            }
            op.FireSuccessedInUiThread(EventArgs.Empty);
            // The local list changes only after both checks pass; on every failure path the member
            // stays in group.Members.
            group.Members.Remove(member);
            // An empty string is passed as the first argument alongside the removed member.
            this.OnMemberDeleted(new GroupMemberDeletedEventArgs("", member));
        }

        /// <summary>
        /// 异步上传群形象
        /// </summary>
        /// <param name="group"></param>
        /// <param name="op"></param>
        public void AsyncUploadGroupPortrait(PersonalGroup group, AsyncBizOperation op)
        {
            // The group travels in op.ContextForBiz, so it is set before queuing; the upload makes
            // blocking HTTP calls and so runs on a thread-pool thread.
            op.ContextForBiz = group;
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.UploadPortraitInThread), op);
        }
        /// <summary>
        /// Checks that an upload address and a portrait image exist, then encodes the image as JPEG
        /// into memory and rejects results over the size limit. It posts the bytes to
        /// SetGroupPortraitHds with the group URI as a query parameter and stores the response text
        /// as PortraitCrc. Finally it starts a portrait download and fires success.
        /// </summary>
        private void UploadPortraitInThread(object data)
        {
            AsyncBizOperation op = data as AsyncBizOperation;
            PersonalGroup item = op.ContextForBiz as PersonalGroup;

            try
            {
                // Both precondition checks report failure and return early; the finally block
                // still clears the proposed portrait.
                if (string.IsNullOrEmpty(item.GroupInfo.SetGroupPortraitHds))
                {
                    if (op != null)
                    {
                        ClientLogger.WriteGeneral(string.Format("上传群形象的地址不存在{0}", item.Uri.Raw));
                        op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs("更新群形象失败！"));
                    }
                    return;
                }

                if (item.GroupInfo.Portrait.Value == null)
                {
                    if (op != null)
                    {
                        ClientLogger.WriteGeneral(string.Format("群形象为空,{0}", item.Uri.Raw));
                        op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs("更新群形象失败！"));
                    }
                    return;
                }

                HttpWebRequest req = null;
                using (MemoryStream ms = new MemoryStream())
                {
                    try
                    {
                        // The image is encoded into ms; a zero-length stream means no bytes were
                        // produced, and the method returns at that point.
                        ImageHelper.TryGetHighQualifiedJpegStream(ms,item.GroupInfo.Portrait.Value,120);
                       
                        if (ms.Length == 0)
                        {
                            return; 
                        }
                        // The limit is 200 * 1024 = 204800 bytes, so a 204800-byte image is sent
                        // and a 204801-byte one is rejected with the too-big message.
                        if (ms.Length > 200 * 1024)
                        {
                            op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.Portrait.MsgTooBig, 111));
                            ms.Dispose();
                            return;
                        }
                        
                        // The group URI is URL-encoded so that reserved characters in it do not
                        // break the query string.
                        string url = item.GroupInfo.SetGroupPortraitHds + "?group-uri=" + HttpWebRequestHelper.UrlEncode(item.Uri.Raw);
                        req = ConnectionFactory.CreateHttpWebRequest(url, this.Owner, true, true);
                        req.ContentType = "image/jpeg";
                        using (Stream reqStream = req.GetRequestStream())
                        {
                            // GetBuffer returns the whole internal array, which can be longer than
                            // the data, so only ms.Length bytes are written; for example, a
                            // 256-byte buffer holding 200 bytes writes 200.
                            byte[] buff = ms.GetBuffer();
                            reqStream.Write(buff, 0, (int)ms.Length);
                        }                        
                    }
                    catch (System.Exception ex)
                    {
                        // Failures while encoding, creating the request or writing the body end up
                        // here, and the method returns before any response is read.
                        Zenmevio.Client.Utils.ClientLogger.WriteException(ex);
                        op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs("更新群形象失败！"));
                        return;
                    }
                }

                try
                {
                    // The whole response body is read as text and stored as the portrait's
                    // PortraitCrc.
                    using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                    {
                        string crc;
                        using (var strm = resp.GetResponseStream())
                        {
                            var r = new StreamReader(strm);
                            crc = r.ReadToEnd();
                            r.Close();
                        }
                        item.GroupInfo.PortraitCrc = crc;
                        resp.Close();
                    }
                    // The download of the group portrait is started only after PortraitCrc has
                    // been updated, and success is fired after that.
                    this.AsyncDownLoadGroupPortrait(item);
                    op.FireSuccessedInUiThread(EventArgs.Empty);
                }
                catch (WebException webEx)
                {
                    // For error statuses the WebException carries the HTTP response. Code 401 maps
                    // to the credential-expired text, 400 and 415 to the file-format text, and
                    // anything else to the generic failure. With no response at all, errorDesc
                    // stays null and falls back to the generic text below.
                    Zenmevio.Client.Utils.ClientLogger.WriteGeneral("上传群形象", webEx.ToString(), 20);
                    string errorDesc = null;
                    HttpWebResponse resp = webEx.Response as HttpWebResponse;
                    if (resp != null)
                    {
                        switch ((int)resp.StatusCode)
                        {
                            default:
                                errorDesc = "更新群形象失败！";
                                break;
                            case 401:
                                errorDesc = StringTable.User.SsiCredentialExpired;
                                break;
                            case 400:
                            case 415:
                                errorDesc = "群形象文件有误，请检查文件格式是否正确！";
                                break;
                        }
                        resp.Close();
                    }
                    if (string.IsNullOrEmpty(errorDesc))
                        errorDesc = "更新群形象失败！";
                    op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(errorDesc));
                }
                catch (System.Exception ex)
                {
                    op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.Portrait.UploadFailed));
                    Zenmevio.Client.Utils.ClientLogger.WriteGeneral("上传群形象", ex.ToString(), 20);
                    return;
                }
            }
            catch (System.Exception ex)
            {
                
                // Exceptions thrown outside the inner handlers are logged here and also recorded
                // through RecordErrorToSoldetia.
                Zenmevio.Client.Utils.ClientLogger.WriteException(ex);
                this.RecordErrorToSoldetia("", "http", "管理员上传群形象发生错误");
                
            }
            finally//成功不成功都清
            {
                item.GroupInfo.Portrait.ProposedValue = null;
            }
        }

        /// <summary>
        /// Sends the group deletion and records the send time in groupDeleteTime for the handler's
        /// report. It returns true once the request has been handed to SendSipMessage, and the
        /// group is removed locally only after an OK reply.
        /// </summary>
        public bool AsyncDeletePersonalGroup(PersonalGroup group, AsyncBizOperation op)
        {
            SipRequest req = this.Owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("PGDeleteGroup"));

            op.ContextForBiz = group;
            req.Context = op;

            StringWriter bodyString = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(bodyString, group, (XmlWriter writer, object context) =>
            {
                writer.WriteStartElement("group");
                writer.WriteAttributeString("uri", (context as PersonalGroup).Uri.Raw);
                writer.WriteEndElement();
            });

            req.Message.Body = bodyString.ToString();
            bodyString.Dispose();

            req.FinalResponseReceived += this.finalResponseReceived_AsyncDeletePersonalGroup;
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);

            // Taken before sending and read by the handler when the final response arrives;
            // because it is a single field, a second deletion sent before the first reply
            // overwrites it.
            this.groupDeleteTime = User.ServerTime;

            this.Owner.SendSipMessage(req);
            return true;
        }

        /// <summary>
        /// Records the send time and the status code through SoldetiaManager for every final
        /// response, success or not, before handling the outcome.
        /// </summary>
        private void finalResponseReceived_AsyncDeletePersonalGroup(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse response = e.Response;
            int statusCode = response.Message.StatusCode;

            // The time is formatted as year-month-day and hour:minute:second on a 24-hour clock,
            // and the status is written as its number, for example 404.
            string xml = string.Format(@"<QAI a=""{0}"" b=""{1}"" />", this.groupDeleteTime.ToString("yyyy-MM-dd HH:mm:ss"), statusCode);
            this.Owner.SoldetiaManager.Record(xml);

            AsyncBizOperation op = ((AsyncBizOperation)(response.Request.Context));

            PersonalGroup group = op.ContextForBiz as PersonalGroup;
            if (!response.IsOK)
            {
                LogHelper.LogReceivedSipMessage(response);
                string errorDesc = string.Empty;

                switch (response.Message.StatusCode)
                {
                    case 404:
                        errorDesc = "您要删除的群不存在！";
                        break; 
                    case 409:
                        errorDesc = "您不是超级管理员，没有权限删除该群！";
                        break;
                    default:
                        errorDesc = "删除群失败！";
                        break;
                }
                
                op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(errorDesc));
                return;
            }
            // After success the group is removed from PersonalGroups and its raw URI is added to
            // _deletedGroups before OnGroupRemoved runs, so listeners already see the updated
            // list; DoAfterDeleteGroup runs last.
            op.FireSuccessedInUiThread(EventArgs.Empty);
            this.Owner.PersonalGroups.Remove(group);
            this._deletedGroups.Add(group.Uri.Raw);
            this.OnGroupRemoved(new PersonalGroupEventArgs(group));
            this.DoAfterDeleteGroup(group);
        }

        /// <summary>
        /// 邀请好友加入群
        /// </summary>
        /// <param name="inviteList"></param>
        /// <param name="group"></param>
        /// <param name="op"></param>
        public void AsyncInviteFriends(List<Contact> inviteList, PersonalGroup group, AsyncBizOperation op)
        {
            this.AsyncInviteFriends(inviteList, group, "", op);
        }

        /// <summary>
        /// Returns with no callback for an empty list, a null group or a null op, and reports an
        /// error when the user's group role does not allow inviting. Otherwise it sends the
        /// invitation and at once saves a local history message describing it, without waiting for
        /// the reply.
        /// </summary>
        public void AsyncInviteFriends(List<Contact> inviteList, PersonalGroup group, string inviterRemark, AsyncBizOperation op)
        {
            if (inviteList == null || inviteList.Count <= 0)
                return;
            if (group == null)
                return;
            if (op == null)
                return;
            // This is the only guard that fires an error; the guards above return silently.
            if (!group.UserInfo.EnableInviteFriends)
            {
                op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs("您没有权限邀好友请加入群"));
                return;
            }

            SipRequest req = this.Owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("PGInviteJoinGroup"));

            op.ContextForBiz = group;
            req.Context = op;

            StringWriter bodyString = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(bodyString, inviteList, (XmlWriter writer, object context) =>
            {
                List<Contact> tmpInviteList = context as List<Contact>;
                writer.WriteStartElement("group");
                writer.WriteAttributeString("uri", group.Uri.Raw);
                writer.WriteAttributeString("inviter-nickname", this.Owner.Nickname);
                // The remark is written only when the inviter's identity in the group is Member.
                if (group.UserInfo.GroupUserIdentity.Value == UserIdentity.Member)
                {
                    writer.WriteAttributeString("inviter-remark", inviterRemark);
                }
                foreach (Contact contact in tmpInviteList)
                {
                    writer.WriteStartElement("user");
                    writer.WriteAttributeString("uri", contact.Uri.Raw);
                    // Falls back to DisplayName when the contact's nickname is null or empty.
                    writer.WriteAttributeString("nickname", string.IsNullOrEmpty(contact.PersonalInfo.Nickname) ? contact.DisplayName : contact.PersonalInfo.Nickname);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            });

            req.Message.Body = bodyString.ToString();
            bodyString.Dispose();

            req.FinalResponseReceived += this.finalResponseReceived_AsyncInviteFriends;
            // Besides the shared error and timeout handling, this request also subscribes
            // req_WaitResponseTimeout.
            req.WaitResponseTimeout += this.req_WaitResponseTimeout;
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            this.Owner.SendSipMessage(req);

            // The history entry is built right after sending, so it is saved whether or not the
            // server later accepts the invitation.
            IMessage msg = new InstantMessage();
            msg.Type = MessageType.InviteJoinGroup;
            msg.Sender = new Player(this.Owner.InternalId, this.Owner.PersonalInfo.DisplayName,PlayerType.User);
            msg.Extend = group.Uri.Id;
            msg.Time = User.ServerTime;
            msg.ID = Guid.NewGuid().ToString();
            StringBuilder sbDes = new StringBuilder();
            sbDes.Append("邀请");
            foreach (Contact contact in inviteList)
            {
                msg.Receivers.Add(new Player(contact.InternalId, contact.DisplayName,PlayerType.Contact));
                // Each invitee adds its display name with the Sid in full-width parentheses,
                // followed by 、; with contacts A and B the text becomes 邀请A（sidA）、B（sidB） before
                // the group part is appended.
                sbDes.Append(contact.DisplayName + "（" + contact.Uri.Sid + "）");
                sbDes.Append("、");
            }
            // The guard above keeps the list non-empty, so the text ends with 、 here and the last
            // one is removed.
            if (sbDes[sbDes.Length - 1].Equals('、'))
                sbDes.Remove(sbDes.Length - 1, 1);
            string groupname = group.GroupInfo.Name.Value + "（" + group.GroupInfo.Id + "）";
            sbDes.Append("加入群");
            sbDes.Append(groupname);
            sbDes.Append("。");
            msg.Body = sbDes.ToString();
            this.Owner.HistoryManager.SaveMessage(msg);
        }

        /// <summary>
        /// Handles the invite reply. Non-OK codes map to texts, and the default text names the
        /// group and its id. On OK it collects the nicknames of known contacts whose entry has
        /// status-code 441 and reports them as an error, or fires success if there are none.
        /// </summary>
        private void finalResponseReceived_AsyncInviteFriends(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse response = e.Response;
            AsyncBizOperation op = ((AsyncBizOperation)(response.Request.Context));

            PersonalGroup group = op.ContextForBiz as PersonalGroup;
            if (!response.IsOK)
            {
                LogHelper.LogReceivedSipMessage(response);
                string errorDesc = string.Empty;
                switch (response.Message.StatusCode)
                {
                    case 522:
                        errorDesc = "您今天邀请好友加入群的次数超过了上限！";
                        break;
                    case 436:
                        errorDesc = "群成员数量已达上限！";
                        break;
                    case 404:
                        errorDesc = "群不存在！";
                        break;
                    case 434:
                        errorDesc = "该群中成员不能邀请自己的好友加入群！";
                        break;
                    case 500:
                        errorDesc = "服务器内部错误！";
                        break;
                    case 400:
                        errorDesc = "请求格式错误！";
                        break;
                    case 435:
                        errorDesc = "邀请者的身份不合法！";
                        break;
                    case 433:
                        errorDesc = "发起者不是群成员！";
                        break;
                    default:
                        errorDesc = string.Format("邀请加入群{0}（{1}）发送失败。", group.GroupInfo.Name.Value, group.Uri.Id);
                        break;
                }

                op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(errorDesc));
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(response.Message.Body.Trim());
            XmlNode root = doc.DocumentElement.SelectSingleNode("group");
            Contact cc = null;
            string contactNickNames = string.Empty;
            foreach (XmlNode node in root.ChildNodes)
            {
                // The status is compared as text with "441"; each child of the group element is
                // expected to carry a status-code attribute.
                if (node.Attributes["status-code"].Value == Convert.ToString(441))
                {
                    String uri = node.Attributes["uri"].Value;
                    cc = Owner.ContactList.FindContact(uri);
                    // URIs that are not in the local contact list are skipped and do not appear in
                    // the message.
                    if (cc!= null)
                    {
                        contactNickNames += cc.PersonalInfo.Nickname + "、";
                    }
                }
            }
            if (!string.IsNullOrEmpty(contactNickNames))
            {
                // Drops the trailing 、 added after the last nickname before the explanation and
                // group name are appended.
                contactNickNames = contactNickNames.Substring(0, contactNickNames.Length - 1);
                contactNickNames = contactNickNames + "需要管理员邀请或主动申请，才能加入群" + group.GroupInfo.Name + "（" + group.GroupInfo.Id + "）";
                op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(contactNickNames));
                return;
            }
            op.FireSuccessedInUiThread(EventArgs.Empty);
        }

        /// <summary>
        /// 管理员同意加群邀请
        /// </summary>
        /// <param name="group"></param>
        /// <param name="op"></param>
        public void AsyncApproveInviteJoin(List<Contact> inviteList, PersonalGroup group, Contact inviter, string inviterRemark, string approveAdvice, AsyncBizOperation op)
        {
            if (inviteList == null || inviteList.Count <= 0)
                return;
            if (group == null)
                return;
            if (op == null)
                return;

            SipRequest req = this.Owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("PGApproveInviteJoin"));

            op.ContextForBiz = group;
            req.Context = op;

            StringWriter bodyString = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(bodyString, inviteList, (XmlWriter writer, object context) =>
            {
                List<Contact> tmpInviteList = context as List<Contact>;
                writer.WriteStartElement("authorize");
                writer.WriteAttributeString("approve-advice", approveAdvice);
                writer.WriteEndElement();
                writer.WriteStartElement("group");
                writer.WriteAttributeString("uri", group.Uri.Raw);
                writer.WriteAttributeString("inviter-uri", inviter.Uri.Raw);
                writer.WriteAttributeString("inviter-nickname", this.Owner.Nickname);
                writer.WriteAttributeString("inviter-remark", inviterRemark);
                foreach (Contact contact in tmpInviteList)
                {
                    writer.WriteStartElement("user");
                    writer.WriteAttributeString("uri", contact.Uri.Raw);
                    // Unlike the invite request, the nickname here is always the contact's
                    // DisplayName.
                    writer.WriteAttributeString("nickname", contact.DisplayName);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            });

            req.Message.Body = bodyString.ToString();
            bodyString.Dispose();

            req.FinalResponseReceived += this.finalResponseReceived_ApproveInviteJoin;
            req.WaitResponseTimeout += this.req_WaitResponseTimeout;
			ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            this.Owner.SendSipMessage(req);
        }
    }
}
