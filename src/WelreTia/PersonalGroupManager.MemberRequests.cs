/*
 * Builds and sends the SIPC requests that act on the user's personal groups, and handles each
 * final response. These requests unsubscribe group presence, quit a group, fetch group info, read
 * and update the user's per-group properties, load member lists and push the user's group
 * presence. Each request follows one pattern: create it through Owner, add an event header naming
 * the operation, put the target group in op.ContextForBiz and op in request.Context, write an XML
 * body through XmlHelper, attach a final-response handler, register the shared error and timeout
 * handling, then send. Each handler recovers op and the group from response.Request.Context, so
 * that pairing must be in place before sending. Successful responses update Owner.PersonalGroups,
 * the group or its members, raise events and in some cases save the groups locally; most loops
 * over Owner.PersonalGroups hold its SyncRoot lock.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using Zenmevio.Base;
using Zenmevio.Base.Sipc;
using Zenmevio.Utils;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;

namespace WelreTia
{
    /// <summary>
    /// 个人群管理器，负责管理个人身份名下的群
    /// </summary>
    public partial class PersonalGroupManager : UserItemBase
    {
        #region 订阅 个人的群列表

        /// <summary>
        /// Event handler that issues one subscribe request per group in Owner.PersonalGroups, each
        /// with its own fresh AsyncBizOperation, passing whether that group already holds any
        /// members.
        /// </summary>
        protected virtual void KeepSubscribe_Tick(object sender, EventArgs e)
        {
            ClientLogger.WriteGeneral("订阅群:KeepSubscribe");
            // Holding SyncRoot for the whole loop keeps other code that takes the same lock from
            // changing the list mid-enumeration, which would make foreach throw.
            lock (Owner.PersonalGroups.SyncRoot)
            {
                //订阅所有群的状态
                foreach (PersonalGroup group in Owner.PersonalGroups)
                {
                    AsyncSubscribeGroup(group, new AsyncBizOperation(), group.Members.Count > 0);
                }
            }

        }
        /// <summary>
        /// A null group makes AsyncUnsubscribeGroup list every current group in the body; the fresh
        /// operation object is not returned, so no caller observes its outcome.
        /// </summary>
        public virtual void AsyncUnsubscribeAllGroup() 
        {
            AsyncUnsubscribeGroup(null, new AsyncBizOperation());

        }
        /// <summary>
        /// 异步退订群列表
        /// </summary>
        /// <param name="group">需要退订的群，如果为空则退订所有群的状态</param>
        /// <param name="op">追踪异步操作的状态</param>
        public void AsyncUnsubscribeGroup(PersonalGroup group, AsyncBizOperation op)
        {

            // Unlike the other requests here, this one reuses the _subscribeCallId field and
            // post-increments _subscribeCesq, so the request carries the value from before the
            // increment; unchecked lets the counter wrap at its type's maximum instead of throwing
            // in a checked context.
            SipRequest request = Owner.CreateSipRequest("SUB", _subscribeCallId, unchecked(_subscribeCesq++));

            request.Message.AddHeader(new SipcEventHeader("PGPresence"));
            // An Expires of 0 follows the SIP convention that a subscription with zero lifetime
            // ends it.
            request.Message.AddHeader(new SipcExpiresHeader(0));


            // The group, or null meaning all groups, is kept on the operation so the response side
            // can tell which case was sent.
            op.ContextForBiz = group;

            request.Context = op;

            //创建SUB请求的数据部分
            StringWriter swriter = new StringWriter();
            // group is handed to the delegate as context: non-null gives one group element, null
            // gives one per group, e.g. <subscription><groups><group
            // uri="..."/></groups></subscription>.
            XmlHelper.CreateXmlWriterForSipRequest(swriter, group, delegate(XmlWriter writer, object context)
            {
                writer.WriteStartElement("subscription");
                writer.WriteStartElement("groups");

                //取消订阅指定的群
                if (context != null)
                {
                    writer.WriteStartElement("group");

                    writer.WriteAttributeString("uri", (context as PersonalGroup).Uri.Raw);

                    writer.WriteEndElement();
                }
                //取消订阅所有群
                else
                {
                    lock (Owner.PersonalGroups.SyncRoot)
                    {
                        foreach (PersonalGroup grp in Owner.PersonalGroups)
                        {
                            writer.WriteStartElement("group");

                            writer.WriteAttributeString("uri", grp.Uri.Raw);

                            writer.WriteEndElement();
                        }
                    }
                }

                // Closes groups first, then subscription, matching the two start elements above.
                writer.WriteEndElement();
                writer.WriteEndElement();
            });
            // The text is read out before the writer is disposed.
            request.Message.Body = swriter.ToString();
            swriter.Dispose();

            request.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponseReceived_AsyncUnsubscribeGroup);

            // Registered before SendSipMessage so a send failure or missing response has a handler
            // when it happens.
            ErrorHelper.HandleSendRequestErrorAndTimeout(request);

            Owner.SendSipMessage(request);
        }
        /// <summary>
        /// On a non-OK response the message is logged along with a general failure line; an OK
        /// response needs no action, and op's success or error events are raised in neither case.
        /// </summary>
        private void finalResponseReceived_AsyncUnsubscribeGroup(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse response = e.Response;
            AsyncBizOperation op = (AsyncBizOperation)response.Request.Context;

            string message;
            if (!response.IsOK)
            {
                LogHelper.LogReceivedSipMessage(response);

                message = string.Empty;
                int statusCode = response.Message.StatusCode;
                message = "退订群失败";

                ClientLogger.WriteGeneral("退订群失败");
                return;
            }
        }



        #endregion

        #region 退出群
        /// <summary>
        /// 异步退出群
        /// </summary>
        /// <param name="group">需要退出的群</param>
        /// <param name="op">追踪异步操作的状态</param>
        public void AsyncExitGroup(PersonalGroup group, AsyncBizOperation op)
        {
            // group must be non-null, because the body delegate below dereferences it.
            SipRequest request = Owner.CreateSipRequest("S");

            // The event header names the operation; the body carries only the group's URI.
            request.Message.AddHeader(new SipcEventHeader("PGQuitGroup"));

            op.ContextForBiz = group;

            request.Context = op;




            //创建主体部分
            StringWriter swriter = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(swriter, group, delegate(XmlWriter writer, object context)
            {
                writer.WriteStartElement("group");
                writer.WriteAttributeString("uri", (context as PersonalGroup).Uri.Raw);
                writer.WriteEndElement();

            });
            request.Message.Body = swriter.ToString();
            swriter.Dispose();

            request.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponseReceived_AsyncExitGroup);

            ErrorHelper.HandleSendRequestErrorAndTimeout(request);

            Owner.SendSipMessage(request);
        }
        /// <summary>
        /// On failure only op's error is raised; on success the user's own member entry is
        /// announced as exited, the group-list version is taken from the body, and the group is
        /// removed and announced as removed.
        /// </summary>
        private void finalResponseReceived_AsyncExitGroup(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse response = e.Response;
            AsyncBizOperation op = (AsyncBizOperation)response.Request.Context;
            PersonalGroup group = op.ContextForBiz as PersonalGroup;

            string message;
            if (!response.IsOK)
            {

                LogHelper.LogReceivedSipMessage(response);

                message = string.Empty;

                // Example: a 403 status becomes the super-administrator message and a 409 the
                // not-a-member message; any other code gets the generic quit failure.
                switch (response.Message.StatusCode)
                {
                    case 403:
                        message = "请求用户是超级管理员！";
                        break;
                    case 409:
                        message = "请求用户不是群成员！";
                        break;
                    default:
                        message = "退出群失败！";
                        break;
                }
                op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(message));
                return;
            }

            // Success is reported to op before the local list is changed.
            op.FireSuccessedInUiThread(EventArgs.Empty);

            //错误无所谓
            try
            {
                //获取成员
                PersonalGroupMember member = group.Members[Owner.Uri.Raw];
                //触发：成员退出群事件
                OnMemberExited(new PersonalGroupMemberEventArgs(member));
            }
            catch (Exception ex)
            {
                // A missing own-member entry or a failing OnMemberExited handler is only logged,
                // so removal of the group below still happens.
                ClientLogger.WriteException(ex);
            }
            //获取返回内容，更新groupListVersion
            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, the parser will not fetch external DTDs or entities that the
            // response refers to.
            xmldoc.XmlResolver = null;
            // The body is expected to have a group element directly under its root.
            xmldoc.LoadXml(response.Message.Body.Trim());
            XmlNode groupNode = xmldoc.DocumentElement.SelectSingleNode("group");
            // The stored version changes only when the response carries the group-list-version
            // attribute.
            if (groupNode.Attributes["group-list-version"] != null)
            {
                // Records the list version returned after the quit; the 404 path of the
                // personal-property handler resets this same value to "0" before refetching the
                // group list.
                Owner.PersonalGroups.Version = groupNode.Attributes["group-list-version"].Value;
            }

            //在个人名下的群列表中删除
            Owner.PersonalGroups.Remove(group);

            //触发群被删除的事件
            OnGroupRemoved(new PersonalGroupEventArgs(group));

            // Runs last, after the group is out of the list and the removal event has fired.
            DoAfterDeleteGroup(group);
        }

        #endregion

        #region 获取群信息

        /// <summary>
        /// 异步获取所有群信息
        /// </summary>
        /// <param name="op">追踪异步操作的状态</param>
        public void AsyncGetAllGroupInfo(AsyncBizOperation op)
        {
            // Passing null makes the body list every group currently in Owner.PersonalGroups.
            AsyncGetGroupInfo(null, op);
        }
        /// <summary>
        /// 异步获取群信息
        /// </summary>
        /// <param name="group">需要获取的群</param>
        /// <param name="op">追踪异步操作的状态</param>
        public void AsyncGetGroupInfo(PersonalGroup group, AsyncBizOperation op)
        {
            SipRequest request = Owner.CreateSipRequest("S");

            request.Message.AddHeader(new SipcEventHeader("PGGetGroupInfo"));

            request.Context = op;

            // op.ContextForBiz holds the requested group, or null for all; the response handler
            // does not read it.
            op.ContextForBiz = group;

            StringWriter swriter = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(swriter, group, delegate(XmlWriter writer, object context)
            {
                PersonalGroup grp = context as PersonalGroup;

                writer.WriteStartElement("groups");

                // attributes="all" is sent on the groups element in both the single-group and
                // all-groups cases.
                writer.WriteAttributeString("attributes", "all");

                // Groups are first copied into a local list under the lock, so the XML is written
                // after the lock is released.
                List<PersonalGroup> groups = new List<PersonalGroup>();
                if (grp != null)
                {
                    groups.Add(grp);
                }
                else
                {
                    lock (Owner.PersonalGroups.SyncRoot)
                    {
                        foreach (PersonalGroup g in Owner.PersonalGroups)
                        {
                            groups.Add(g);
                        }
                    }
                }
                foreach (PersonalGroup g in groups)
                {
                    writer.WriteStartElement("group");
                    writer.WriteAttributeString("uri", g.Uri.Raw);
                    // The local attributes-version is added only when
                    // Owner.ForceGetIgnoreLocalVersion is off and the group has a non-empty
                    // version; otherwise the group element carries just its URI.
                    if ((!Owner.ForceGetIgnoreLocalVersion) && (
                        !string.IsNullOrEmpty(g.AttributeVersion)))
                    {
                        writer.WriteAttributeString("attributes-version", g.AttributeVersion);
                    }
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
            });
            request.Message.Body = swriter.ToString();
            swriter.Dispose();

            request.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponseReceived_AsyncGetGroupsInfo);

            ErrorHelper.HandleSendRequestErrorAndTimeout(request);

            Owner.SendSipMessage(request);
        }
        /// <summary>
        /// Neither branch raises op's events: a non-OK response is only logged, an empty or
        /// whitespace body is ignored, and otherwise the parsed groups go to
        /// LoadGroupsInfoFromXmlNode.
        /// </summary>
        private void finalResponseReceived_AsyncGetGroupsInfo(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse response = e.Response;
            if (!response.IsOK)
            {
                LogHelper.LogReceivedSipMessage(response);

                string message = string.Empty;
                int statusCode = response.Message.StatusCode;
                return;
            }
            if (response.Message.Body.Trim() == string.Empty)
            {
                return;
            }
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            xmldoc.LoadXml(response.Message.Body.Trim());
            // Takes the first child of the document element, which is passed to
            // LoadGroupsInfoFromXmlNode as the groups list.
            XmlNode rootNode = xmldoc.DocumentElement.ChildNodes[0];
            LoadGroupsInfoFromXmlNode(rootNode);
        }
        #endregion

        #region 更新群用户个人信息
        /// <summary>
        /// 异步更新群用户个人信息
        /// </summary>
        /// <param name="op">追踪异步操作的状态</param>
        public void AsyncUpdatePersonalInfo(PersonalGroup group, AsyncBizOperation op)
        {
            SipRequest request = Owner.CreateSipRequest("S");

            request.Message.AddHeader(new SipcEventHeader("PGUpdatePersonalInfo"));

            op.ContextForBiz = group;

            request.Context = op;
            StringWriter swriter = new StringWriter();
            // group must be non-null; the delegate reads its URI and UserInfo.
            XmlHelper.CreateXmlWriterForSipRequest(swriter, group, delegate(XmlWriter writer, object context)
            {
                PersonalGroup targetGroup = context as PersonalGroup;

                writer.WriteStartElement("personal-properties");

                writer.WriteStartElement("personal-property");
                writer.WriteAttributeString("group-uri", targetGroup.Uri.Raw);
                // Each attribute is written only when its ProposedValue is set, so untouched
                // properties are left out; the attribute text comes from Value.
                if (targetGroup.UserInfo.GroupNickName.ProposedValue != null)
                    writer.WriteAttributeString("group-nickname", targetGroup.UserInfo.GroupNickName.Value);
                if (targetGroup.UserInfo.GroupReceiveSMSPolicy.ProposedValue != null)
                    writer.WriteAttributeString("sms-recv-policy", targetGroup.UserInfo.GroupReceiveSMSPolicy.Value ? "1" : "2");
                if (targetGroup.UserInfo.GroupReceiveMessagePolicy.ProposedValue != null)
                    writer.WriteAttributeString("msg-recv-policy", ((int)targetGroup.UserInfo.GroupReceiveMessagePolicy.Value).ToString());
                // client-data is written whenever GroupClientSetting exists, whether or not it was
                // changed.
                if (targetGroup.UserInfo.GroupClientSetting != null)
                    writer.WriteAttributeString("client-data", targetGroup.UserInfo.GroupClientSetting.ToString());
                writer.WriteEndElement();

                writer.WriteEndElement();
            });
            request.Message.Body = swriter.ToString();
            swriter.Dispose();

            request.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponseReceived_AsyncUpdatePersonalInfo);

            ErrorHelper.HandleSendRequestErrorAndTimeout(request);

            Owner.SendSipMessage(request);

            // Proposed values are cleared right after sending; the body is already built, so the
            // request keeps the changes, but after a failure the caller must set them again to
            // retry.
            group.UserInfo.InnerResetProposedProperties();
        }
        /// <summary>
        /// Two levels of failure are handled: a non-OK transport response raises op's error
        /// directly, while an OK response can still carry a per-group status-code that is mapped to
        /// its own message.
        /// </summary>
        private void finalResponseReceived_AsyncUpdatePersonalInfo(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse response = e.Response;
            AsyncBizOperation op = (AsyncBizOperation)response.Request.Context;
            PersonalGroup group = op.ContextForBiz as PersonalGroup;

            string message;
            if (!response.IsOK)
            {
                LogHelper.LogReceivedSipMessage(response);

                message = string.Empty;
                int statusCode = response.Message.StatusCode;
                message = "修改群个人属性失败！";
                op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(message));
                return;
            }

            string error = string.Empty;
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            xmldoc.LoadXml(response.Message.Body.Trim());
            // The first child of the first child of the root is the personal-property element for
            // this group.
            XmlNode node = xmldoc.DocumentElement.ChildNodes[0].ChildNodes[0];
            // Defaults to 200, so a response without status-code counts as success.
            int status = 200;

            //更新群状态码
            if (node.Attributes["status-code"] != null)
            {
                // The attribute is expected to be an integer; it is also stored as text on
                // GroupInfo.
                status = int.Parse(node.Attributes["status-code"].Value);
                group.GroupInfo.StatusCode = status.ToString();
            }
            if (status != 200)
            {
                // Example: status-code="401" or "400" gives the input-error message, 404 the
                // not-a-member-or-missing-group message, 403 the disabled-group message.
                switch (status)
                {
                    case 404:
                        error = "用户不是群成员或群不存在！";
                        break;
                    case 403:
                        error = "群状态为禁用！";
                        break;
                    case 400: //不在取值范围
                    case 401:
                        error = "输入有误，请重新输入。";
                        break;
                    default:
                        error = "修改群个人属性失败！";
                        break;
                }
                // Reported through Owner with op attached, unlike the transport failure above,
                // which fires on op directly.
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(error), op);
                return;
            }

            op.FireSuccessedInUiThread(EventArgs.Empty);

            // Success is raised before the returned properties are applied and then saved locally.
            LoadPersonalInfoFromXmlNode(node, group);

            SavePersonalGroupsToLocal();
        }

        #endregion

		#region  快速查询
		/// <summary>
		/// Issues one property request per group, each with an untracked operation, so results only
		/// reach the groups themselves and the log.
		/// </summary>
		private void AsyncGetAllPersonalInfo()
        {
            lock (Owner.PersonalGroups.SyncRoot)
            {
                foreach (PersonalGroup group in Owner.PersonalGroups)
                {
                    AsyncGetPersonalInfo(group, new AsyncBizOperation());
                }
            }
        }
        #endregion

        #region 获取群用户个人属性

        /// <summary>
        /// 异步获取群用户个人属性
        /// </summary>
        /// <param name="group">请求所指群</param>
        /// <param name="op">追踪异步操作的状态</param>
        public void AsyncGetPersonalInfo(PersonalGroup group, AsyncBizOperation op)
        {
            SipRequest request = Owner.CreateSipRequest("S");

            request.Message.AddHeader(new SipcEventHeader("PGGetPersonalInfo"));

            op.ContextForBiz = group;

            request.Context = op;

            StringWriter swriter = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(swriter, group, delegate(XmlWriter writer, object context)
            {
                writer.WriteStartElement("personal-properties");
                // attributes="all" sits on personal-properties, while the group URI goes on the
                // inner personal-property element.
                writer.WriteAttributeString("attributes", "all");

                writer.WriteStartElement("personal-property");
                writer.WriteAttributeString("group-uri", (context as PersonalGroup).Uri.Raw);

                writer.WriteEndElement();

                writer.WriteEndElement();
            });
            request.Message.Body = swriter.ToString();
            swriter.Dispose();

            request.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponseReceived_AsyncGetPersonalProperty);

            ErrorHelper.HandleSendRequestErrorAndTimeout(request);

            Owner.SendSipMessage(request);
        }
        /// <summary>
        /// Failures here are only logged with the group URI; op's error is never raised, and op's
        /// success is raised only when the status is 200.
        /// </summary>
        private void finalResponseReceived_AsyncGetPersonalProperty(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse response = e.Response;
            AsyncBizOperation op = (AsyncBizOperation)response.Request.Context;
            PersonalGroup group = op.ContextForBiz as PersonalGroup;

            string message;
            if (!response.IsOK)
            {

                LogHelper.LogReceivedSipMessage(response);

                message = string.Empty;
                int statusCode = response.Message.StatusCode;
                message = "获取群个人属性失败！";
                ClientLogger.WriteGeneral(message + group.Uri.Raw);
                return;
            }

            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            xmldoc.LoadXml(response.Message.Body.Trim());
            // The XPath finds personal-properties anywhere in the document, and its first child is
            // taken as this group's entry.
            XmlNode node = xmldoc.SelectSingleNode("//personal-properties").ChildNodes[0];
            int status = 200;
            // status stays 200 when the attribute is absent.
            if (node.Attributes["status-code"] != null)
            {
                status = int.Parse(node.Attributes["status-code"].Value);
                //更新群状态码
                group.GroupInfo.StatusCode = status.ToString();

            }
            if (status != 200)
            {
                string error = string.Empty;
                // A 404 resets the list version to "0" and requests the group list again with the
                // same op; other codes are just logged.
                if (status == 404)
                {
                    error = "用户不是群成员或群不存在！";

                    //置版本号为0，默认获取所有群的列表
                    Owner.PersonalGroups.Version = "0";
                    //重新请求个人群列表
                    AsyncGetGroupList(op);
                }
                else
                {
                    error = "获取群个人属性失败！";
                }

                ClientLogger.WriteGeneral(error + group.Uri.Raw);
                return;
            }

            op.FireSuccessedInUiThread(EventArgs.Empty);

            // Applies the returned properties to the group, after success has been raised; nothing
            // is saved locally here.
            LoadPersonalInfoFromXmlNode(node, group);
        }
        #endregion

        #region 获取群成员列表

        /// <summary>
        /// 异步获取群成员列表
        /// </summary>
        /// <param name="group">请求所指的群</param>
        /// <param name="op">追踪异步操作的状态</param>
        public void AsyncGetGroupMemberList(PersonalGroup group, AsyncBizOperation op)
        {
            //发送SIP消息          
            SipRequest request = Owner.CreateSipRequest("S");

            request.Message.AddHeader(new SipcEventHeader("PGGetGroupMembers"));

            op.ContextForBiz = group;

            request.Context = op;
            StringWriter swriter = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(swriter, group, delegate(XmlWriter writer, object context)
            {
                PersonalGroup targetGroup = context as PersonalGroup;

                writer.WriteStartElement("groups");
                // Asks only for these member attributes, separated by semicolons.
                writer.WriteAttributeString("attributes", "member-uri;member-nickname;member-iicnickname;member-identity;member-t6svcid");


                writer.WriteStartElement("group");
                writer.WriteAttributeString("uri", targetGroup.Uri.Raw);
                // Known member versions are sent unless forced; each version is added only when it
                // is non-empty.
                if (!Owner.ForceGetIgnoreLocalVersion)
                {
                    if (!string.IsNullOrEmpty(targetGroup.Members.MainVersion))
                        writer.WriteAttributeString("members-major-version", targetGroup.Members.MainVersion);
                    if (!string.IsNullOrEmpty(targetGroup.Members.SecondVersion))
                        writer.WriteAttributeString("members-minor-version", targetGroup.Members.SecondVersion);
                }



                writer.WriteEndElement();

                writer.WriteEndElement();
            });
            request.Message.Body = swriter.ToString();
            swriter.Dispose();

            request.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponseReceived_AsyncGetGroupMemberList);

            ErrorHelper.HandleSendRequestErrorAndTimeout(request);

            // Send failure and timeout end the load the same way as the response handler's finally
            // block: status Failed, a change event with isRealChange false, then
            // DoAfterGetGroupMemberList.
            request.SendMessageFailed += new EventHandler<FailedEventArgs>((s, ex) =>
            {
                group.MemberLoadStatus = PersonalGroupLoadStatus.Failed;
                group.OnMemberLoadStatusChanged(new GroupLoadStatusChangedEventArgs(PersonalGroupLoadStatus.Failed, false));
                DoAfterGetGroupMemberList(group);
            });
            request.WaitResponseTimeout += new EventHandler((s, es) =>
            {
                group.MemberLoadStatus = PersonalGroupLoadStatus.Failed;
                group.OnMemberLoadStatusChanged(new GroupLoadStatusChangedEventArgs(PersonalGroupLoadStatus.Failed, false));
                DoAfterGetGroupMemberList(group);
            });

            // Start time taken just before sending, used by the response handler to measure
            // round-trip time.
            getGroupListStartTime = User.ServerTime;
            Owner.SendSipMessage(request);
        }
        /// <summary>
        /// isRealChange becomes true only once the member list has been cleared and rebuilt; status
        /// stays Loaded unless the response is non-OK.
        /// </summary>
        private void finalResponseReceived_AsyncGetGroupMemberList(object sender, SipResponseReceivedEventArgs e)
        {
            bool isRealChange = false;
            //成员状态码
            PersonalGroupLoadStatus status = PersonalGroupLoadStatus.Loaded;
            #region 埋点
            int statusCode = e.Response.Message.StatusCode;



            // Example: 350.7 ms elapsed and status 200 yield interval 350, since the cast
            // truncates, and the record <QAM a="350" b="200" />.
            TimeSpan ts = User.ServerTime - getGroupListStartTime;
            int interval = (int)ts.TotalMilliseconds;
            string url = string.Format("<QAM a=\"{0}\" b=\"{1}\" />", interval, statusCode);
            Owner.SoldetiaManager.Record(url);
            #endregion

            SipResponse response = e.Response;
            AsyncBizOperation op = (AsyncBizOperation)response.Request.Context;
            PersonalGroup group = op.ContextForBiz as PersonalGroup;
            try
            {
                if (!response.IsOK)
                {
                    status = PersonalGroupLoadStatus.Failed;
                    LogHelper.LogReceivedSipMessage(response);

                    string message = string.Empty;
                    int statusCode1 = response.Message.StatusCode;
                    message = "获取群个人属性失败！";
                    op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(message));
                    return;
                }

                // Success is raised before the body is parsed, so a later exception also raises an
                // error on the same op through the catch block.
                op.FireSuccessedInUiThread(EventArgs.Empty);

                //没有返回主体部分
                if (string.IsNullOrEmpty(response.Message.Body.Trim()))
                {
                    return;
                }

                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(response.Message.Body.Trim());
                // The first child of the first child of the root is this group's element, whose
                // children are the members.
                XmlNode node = xmldoc.DocumentElement.ChildNodes[0].ChildNodes[0];
                if (node.ChildNodes.Count == 0)
                {
                    return;
                }

                //记住该群原有的成员版本号，以后可以用来判断是否要将Members持久化
                string mainVersion = group.Members.MainVersion;
                string secondVersion = group.Members.SecondVersion;

                if (node.Attributes["status-code"] != null)
                {
                    group.GroupInfo.StatusCode = node.Attributes["status-code"].Value;
                }
                if (node.Attributes["member-list-major-version"].Value != null)
                {
                    group.Members.MainVersion = node.Attributes["member-list-major-version"].Value;
                }
                if (node.Attributes["member-list-minor-version"].Value != null)
                {
                    group.Members.SecondVersion = node.Attributes["member-list-minor-version"].Value;
                }

                // The blocked flag is kept only on the client, and members are rebuilt from
                // scratch, so blocked URIs are collected before Clear.
                List<string> blockedMembers = new List<string>(); //已经被屏蔽的成员
                foreach (PersonalGroupMember member in group.Members)
                {
                    if ((bool)member.GroupMemeberInfo.IsBlocked)
                    {
                        blockedMembers.Add(member.Uri.Raw);
                    }
                }
                group.Members.Clear();
                isRealChange = true;
                foreach (XmlNode itemNode in node.ChildNodes)
                {
                    PersonalGroupMember member = new PersonalGroupMember(Owner, itemNode.Attributes["uri"].Value, group);
                    LoadMemberInfoFromXmlNode(itemNode, member);
                    // Every rebuilt member starts unblocked; the loop below restores the flag by
                    // URI.
                    member.GroupMemeberInfo.IsBlocked = new ProposedData<bool>(false);
                    group.Members.Add(member);
                }
                if (blockedMembers.Count > 0)
                {
                    for (int i = 0; i < blockedMembers.Count; i++)
                    {
                        // Example: A was blocked and the server returns A and B, so A is blocked
                        // again and B is not; a blocked URI missing from the new list finds null
                        // and is skipped.
                        if (group.Members[blockedMembers[i]] != null)
                            group.Members[blockedMembers[i]].GroupMemeberInfo.IsBlocked = new ProposedData<bool>(true);
                    }
                }

                //如果使用强制更新或版本不同，则本地群成员信息发生了更新。则保存到本地，下次启动直接加载。
                if (Owner.ForceGetIgnoreLocalVersion ||
                    mainVersion != group.Members.MainVersion ||
                    secondVersion != group.Members.SecondVersion)
                {
                    // Saves only when forced or either version changed, e.g. stored 5/2 and
                    // received 5/3 means a save.
                    SavePersonalGroupsToLocal();
                }
            }
            catch (Exception ex)
            {

                // Any exception in parsing or rebuilding raises an error with an empty message and
                // is logged.
                op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(string.Empty));
                ClientLogger.WriteException(ex);
            }
            finally
            {
                // The finally block runs on every exit, including the early returns, so listeners
                // always get the final status and DoAfterGetGroupMemberList always runs.
                group.MemberLoadStatus = status;
                group.OnMemberLoadStatusChanged(new GroupLoadStatusChangedEventArgs(status, isRealChange));
                DoAfterGetGroupMemberList(group);
            }
        }

        #endregion

        #region 改变群用户在线状态

        /// <summary>
        /// A null group makes the body cover every group in Owner.PersonalGroups.
        /// </summary>
        public virtual void AsyncSetAllGroupPresence(AsyncBizOperation op)
        {
            AsyncSetPresence(null, op);
        }
        /// <summary>
        /// 异步改变群用户在线状态
        /// </summary>
        /// <param name="group">需要改变的群，为空则改变所有群</param>
        /// <param name="op">追踪异步操作的状态</param>
        public void AsyncSetPresence(PersonalGroup group, AsyncBizOperation op)
        {
            // A null presence makes the body derive the value from Owner's main presence.
            AsyncSetPresence(group, op, null);
        }
        /// <summary>
        /// 异步改变群用户在线状态
        /// </summary>
        /// <param name="group">需要改变的群，为空则改变所有群</param>
        /// <param name="op">追踪异步操作的状态</param>
        protected void AsyncSetPresence(PersonalGroup group, AsyncBizOperation op,string presence)
        {
            op.ContextForBiz = group;

            SipRequest request = Owner.CreateSipRequest("S");

            request.Message.AddHeader(new SipcEventHeader("PGSetPresence"));

            request.Context = op;

            StringWriter swriter = new StringWriter();
            XmlHelper.CreateXmlWriterForSipRequest(swriter, group, delegate(XmlWriter writer, object context)
            {
                // Reads the captured group parameter rather than the context argument; both refer
                // to the same object.
                PersonalGroup grp = group;

                writer.WriteStartElement("groups");
                // When no value is given it becomes "400", or "0" if Owner's main presence is
                // Hidden; the assignment changes the captured parameter.
                if (presence == null)
                {
                    presence = "400";
                    if (Owner.Presence.MainPresence == Zenmevio.Common.MainPresence.Hidden)
                    {
                        presence = "0";
                    }

                }
                // Each group element holds presence/basic with the value and client-type "PC",
                // e.g. <group uri="..."><presence><basic value="400"
                // client-type="PC"/></presence></group>.
                if (grp != null)
                {
                    writer.WriteStartElement("group");

                    writer.WriteAttributeString("uri", grp.Uri.Raw);
                    writer.WriteStartElement("presence");

                    writer.WriteStartElement("basic");
                    writer.WriteAttributeString("value", presence);
                    writer.WriteAttributeString("client-type", "PC");
                    writer.WriteEndElement();

                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
                else
                {
                    lock (Owner.PersonalGroups.SyncRoot)
                    {
                        foreach (PersonalGroup g in Owner.PersonalGroups)
                        {
                            writer.WriteStartElement("group");

                            writer.WriteAttributeString("uri", g.Uri.Raw);
                            writer.WriteStartElement("presence");

                            writer.WriteStartElement("basic");
                            writer.WriteAttributeString("value", presence);
                            writer.WriteAttributeString("client-type", "PC");
                            writer.WriteEndElement();

                            writer.WriteEndElement();

                            writer.WriteEndElement();
                        }
                    }
                }

                writer.WriteEndElement();
            });
            request.Message.Body = swriter.ToString();
            swriter.Dispose();

            request.FinalResponseReceived += finalResponseReceived_AsyncSetPresence;

            ErrorHelper.HandleSendRequestErrorAndTimeout(request);

            Owner.SendSipMessage(request);
        }

        /// <summary>
        /// On success, updates the user's own member entry in the target group, or in every group
        /// when the context is null, and raises one change event per updated group.
        /// </summary>
        protected void finalResponseReceived_AsyncSetPresence(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse response = e.Response;
            AsyncBizOperation op = (AsyncBizOperation)response.Request.Context;

            string message;
            if (!response.IsOK)
            {
                LogHelper.LogReceivedSipMessage(response);

                message = string.Empty;
                int statusCode = response.Message.StatusCode;
                message = "改变在线状态失败！";
                op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(message));
                return;
            }

            op.FireSuccessedInUiThread(EventArgs.Empty);

            //改变每个群的成员状态
            PersonalGroup group = op.ContextForBiz as PersonalGroup;
            List<PersonalGroup> groups = new List<PersonalGroup>();
            if (group != null)
            {
                groups.Add(group);
            }
            else
            {
                foreach (PersonalGroup g in Owner.PersonalGroups)
                {
                    groups.Add(g);
                }
            }
            foreach (PersonalGroup grp in groups)
            {
                // Groups where the user's own entry is not loaded are skipped.
                PersonalGroupMember member = grp.Members[Owner.Uri.Raw];
                if (member != null)
                {

                    // Set from Owner's current presence at response time, 0 when Hidden and 400
                    // otherwise, not from the value that was sent.
                    member.Presence.RealValue = Owner.Presence.MainPresence == Zenmevio.Common.MainPresence.Hidden ? 0 : 400;

                    List<PersonalGroupMember> members = new List<PersonalGroupMember>();
                    members.Add(member);
                    OnMembersInfoChanged(new GroupMembersInfoChangedEventArgs(members));
                }
            }
        }

        #endregion

        /// <summary>
        /// Sends no request: it flips the member's blocked flag, saves the groups locally and
        /// raises a change event for that one member.
        /// </summary>
        public void AsyncBlockMember(PersonalGroupMember member)
        {
            if (!member.GroupMemeberInfo.IsBlocked.Value)
            {
                member.GroupMemeberInfo.IsBlocked = new ProposedData<bool>(true);
            }
            else
            {
                member.GroupMemeberInfo.IsBlocked = new ProposedData<bool>(false);
            }
            SavePersonalGroupsToLocal();
            List<PersonalGroupMember> members = new List<PersonalGroupMember>();
            members.Add(member);
            OnMembersInfoChanged(new GroupMembersInfoChangedEventArgs(members));

        }

    }
}
