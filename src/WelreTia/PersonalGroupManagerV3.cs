/*
 * Overrides the personal group manager so that subscription, keep-alive, presence, unsubscribe,
 * conversation start and notify handling use the V3 group protocol. Each override except
 * DoReceiveNotify checks Owner.Configuration.SystemSetting.IsV3Protocol and hands the call to the
 * base class when it is false. The V3 paths that send requests build them through
 * Owner.CreateSipRequest, add an event header naming the operation, register ErrorHelper's error
 * and timeout handling and then send through Owner.SendSipMessage. Presence goes out as status "0"
 * when the owner's main presence is Hidden and "400" otherwise.
 */
using System;
using Zenmevio.Common;
using System.Collections.Generic;
using System.Xml;
using System.Timers;

using System.IO;
using Zenmevio.Client.Utils;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using Zenmevio.Utils;

namespace WelreTia
{
    public class PersonalGroupManagerV3 : PersonalGroupManager
    {
        public PersonalGroupManagerV3(User owner)
            : base(owner)
        { }

        /// <summary>
        /// 构建订阅请求中的Body部分
        /// </summary>
        /// <param name="subPresense">是否需要订阅群成员的状态</param>
        /// <param name="writer">用来向Body中的写Xml数据</param>
        /// <param name="groups">需要订阅的群的列表</param>
        protected override void BuildSubScribeXmlBody(bool subPresense, System.Xml.XmlWriter writer, List<PersonalGroup> groups)
        {

            if (!Owner.Configuration.SystemSetting.IsV3Protocol)
            {
                base.BuildSubScribeXmlBody(subPresense, writer, groups);
                return;
            }

            // The body is a subscription element holding a groups element with one group element
            // per entry of groups; the three WriteEndElement calls below close group, groups and
            // subscription in that order.
            writer.WriteStartElement("subscription");
            writer.WriteAttributeString("status", Owner.Presence.MainPresence == MainPresence.Hidden ? "0" : "400");
            writer.WriteAttributeString("client-type", "PC");

            writer.WriteStartElement("groups");
            foreach (PersonalGroup group in groups)
            {
                writer.WriteStartElement("group");
                writer.WriteAttributeString("uri", group.Uri.Raw);
                // Because members also select "1", a group that already lists members is sent as
                // type "1" even when subPresense is false.
                string type = "2";
                if (subPresense || group.Members.Count > 0)
                {
                    type = "1";
                }
                writer.WriteAttributeString("type", type);
                //添加Callid, 用于服务器判断群是否已经创建
                if (group.GroupConversation != null)
                {
                    writer.WriteAttributeString("call-id", group.GroupConversation.CallId.ToString());
                }
                else
                {
                    // A group without a conversation still gets the call-id attribute, with an
                    // empty value.
                    writer.WriteAttributeString("call-id", String.Empty);
                }

                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteEndElement();//subscription
        }


        protected override void AsyncSendKeepAlive(Object sender, EventArgs e)
        {
            if (!Owner.Configuration.SystemSetting.IsV3Protocol)
            {
                base.AsyncSendKeepAlive(sender, e);
                return;
            }
            // This method attaches no FinalResponseReceived handler; failures and timeouts go to
            // the handling ErrorHelper registers.
            SipRequest req = Owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("PGKeepAlive"));

            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            Owner.SendSipMessage(req);//result not handle
        }

        protected override void KeepSubscribe_Tick(object sender, EventArgs e)
        {
            // Under V3 the tick does nothing; the base tick runs only when IsV3Protocol is false.
            if (!Owner.Configuration.SystemSetting.IsV3Protocol)
            {
                base.KeepSubscribe_Tick(sender, e);
            }
        }


       /// <summary>
        /// 用于同步切换所有群的状态
        /// </summary>
       public override void AsyncSetAllGroupPresence(AsyncBizOperation op)
        {
            //没有群则不需要切换
            if(Owner.PersonalGroups.Count == 0)
            {
                // This check comes before the protocol check, so with no groups neither the base
                // version nor a V3 request runs.
                return;
            }

            if (!Owner.Configuration.SystemSetting.IsV3Protocol)
            {
                base.AsyncSetAllGroupPresence(op);
                return;
            }
            SipRequest req = Owner.CreateSipRequest("S");
            req.Message.AddHeader(new SipcEventHeader("PGSetPresence"));

            // Storing op as the request Context keeps it with the request for the final-response
            // handler attached below.
            req.Context = op;

            StringWriter sw = new StringWriter();
            //构建消息体
            XmlHelper.CreateXmlWriterForSipRequest(sw, null,
                    delegate(XmlWriter writer, Object context)
                    {
                        string status = "400";
                        if (Owner.Presence.MainPresence == MainPresence.Hidden)
                        {
                            status = "0";
                        }
                        writer.WriteStartElement("presence");
                        writer.WriteStartElement("basic");
                        writer.WriteAttributeString("value", status);
                        writer.WriteAttributeString("client-type", "PC");
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
            );
            // The body is read only after XmlHelper has written it into sw, and sw is disposed
            // once its text is copied.
            req.Message.Body = sw.ToString();
            sw.Dispose();

            req.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(finalResponseReceived_AsyncSetPresence);

            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            Owner.SendSipMessage(req);
        }

        /// <summary>
        /// 改写退订ALLGroup接口
        /// </summary>
        public override void AsyncUnsubscribeAllGroup()
        { 
            if (!Owner.Configuration.SystemSetting.IsV3Protocol)
            {
                base.AsyncUnsubscribeAllGroup();
                return;
            }
            // The unsubscribe reuses _subscribeCallId with the current _subscribeCesq, then
            // post-increments the counter so the next request on that call id gets a higher
            // sequence number.
            SipRequest req = Owner.CreateSipRequest("SUB", _subscribeCallId, _subscribeCesq++);
            req.Message.AddHeader(new SipcEventHeader("PGPresence"));                         //event=pgpresence
            // An Expires header of 0 marks the request as ending the PGPresence subscription, as
            // with SIP SUBSCRIBE.
            req.Message.AddHeader(new SipcExpiresHeader(0));

            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            Owner.SendSipMessage(req);//result not handle
        }

        /// <summary>
        /// 重写群会话的启动方式
        /// </summary>
        /// <param name="group">已订阅的群</param>
        public override void AsyncStartGroupConversation(PersonalGroup group)
        {
            if (!Owner.Configuration.SystemSetting.IsV3Protocol)
            {
                base.AsyncStartGroupConversation(group);
                return;
            }

            // When group.UserInfo.IsRejctOrWaitingApprove is true, nothing is created or sent.
            if (group.UserInfo.IsRejctOrWaitingApprove)
            {
                return;
            }

            //确保GroupConversation和PersonalGroupDialog对象的存在， 但这两个对象还不与ConversationManager挂钩
            if (group.GroupConversation != null && group.GroupConversation.CurrentDialog != null)
            {
                // With a conversation and dialog already present, only this one group is
                // subscribed again, with the presence flag false.
                AsyncSubscribeGroup(group, new AsyncBizOperation(), false);
                return;
            }

            // Otherwise a new Conversation with a single PersonalGroupDialog is attached to the
            // group; no subscription is sent on this path.
            Conversation conversation = new Conversation(Owner);
            Dialog di = new PersonalGroupDialog(conversation, group);
            conversation.Dialogs.Add(di);

            di.ContentType = MessageContentType.HtmlFragment;
            di.Status = DialogStatus.Invited;
            group.GroupConversation = conversation;
        }

        /// <summary>
        /// 重写处理元信息的方法
        /// </summary>
        /// <param name="node"></param>
        protected override void DoReceiveNotify(XmlNode node)
        {

            // A node without a type attribute makes the indexer return null, and reading Value
            // then throws NullReferenceException.
            string metaInfo = node.Attributes["type"].Value;
            switch (metaInfo)
            {
                // This case runs whatever IsV3Protocol says, resubscribing every group with the
                // presence flag false; all other types go to the base handler.
                case "PGForceSubscribe":                                        //客户端接收到订阅群列表后，可以发起重新订阅。
                    AsyncSubscribeAllGroup(new AsyncBizOperation(), false);
                    return;
                default:
                    base.DoReceiveNotify(node);
                    return;
            }
        }

    }

}
