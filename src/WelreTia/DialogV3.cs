/*
 * Drives one conversation dialog over the newer protocol: it sends chat messages and typing state,
 * reads the peer's capability headers, invites more buddies, and reacts to conversation notifies
 * about users who enter, leave, fail or say bye. The Participants collection is the shared state
 * behind most of it: it decides IsMultiConversation and To, and notify handling adds to it,
 * removes from it and closes the dialog when it empties. UserFailedCount is compared against
 * InviteContacts to decide when starting a chat has failed. The conversation manager resets that
 * counter before each invite it sends. Status moves between None, Inviting and Invited.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Client.Base;
using System.Xml;
using Zenmevio.Client.Utils;
using System.IO;
using Zenmevio.Common;
using Zenmevio.Utils.TagParser;
using System.Timers;
using Zenmevio.Base.Sipc;
using System.Net;
using Zenmevio.Utils;

namespace WelreTia
{
    /// <summary>
    /// Dialog for the newer protocol: sending messages, typing state, buddy invites and
    /// conversation notifies.
    /// </summary>
    public class DialogV3 : Dialog
    {
        #region Interface

        #region internal int UserFailedCount { get; set; }
        /// <summary>
        /// Counts failed invitees reported by UserFailed notifies. It accumulates across notifies
        /// until something resets it, so two notifies that each name one failed user give a count
        /// of 2.
        /// </summary>
        private int userFailedCount = 0;

        internal int UserFailedCount
        {
            get { return userFailedCount; }
            set { userFailedCount = value; }
        }
        #endregion

        #region internal override bool NeedKeepAlive
        /// <summary>
        /// Keep-alive is switched off for this dialog type through this override.
        /// </summary>
        internal override bool NeedKeepAlive
        {
            get { return false; }
        }
        #endregion

        #region public override bool IsMultiConversation
        /// <summary>
        /// 判断当前Conversation是否进行的是多人对话。
        /// </summary>
        public override bool IsMultiConversation
        {
            get
            {
                // More than one participant means a multi-party chat. The setter does not affect
                // this getter.
                return Participants.Count > 1;
            }
            internal set
            {
                base.IsMultiConversation = value;
            }
        }
        #endregion

        #region To

        public override string To
        {
            get
            {
                // Multi-party dialogs have no single target, so To is empty. The Count > 1 branch
                // below is therefore never reached while IsMultiConversation uses this getter.
                if (this.IsMultiConversation)
                    return string.Empty;

                // With no participants there is no target. This happens, for example, after every
                // participant has left.
                if (Participants.Count == 0)
                {
                    return string.Empty;
                }
                else if (Participants.Count == 1)
                {
                    // With exactly one participant, that participant's URI is returned, and any
                    // value stored through the setter is ignored.
                    return Participants[0].Contact.Uri.Raw;
                }
                else
                {
                    if (!string.IsNullOrEmpty(base.To))
                    {
                        return base.To;
                    }
                    else
                    {
                        return string.Empty;
                    }
                }
            }
            // The assigned value is kept on the base class. The getter above only reads it back in
            // its multi-participant branch.
            internal set
            {
                base.To = value;
            }
        }

        #endregion

        #endregion

        public DialogV3(Conversation conv) : base(conv) { }

        #region protected override void AsyncSendMessage(Message msg)
        protected override void AsyncSendMessage(Message msg, bool autoReplay, long callID)
        {
            // MsgType is set before the status check, so it is also set when the base path does
            // the sending.
            this.MsgType = "general";

            // A dialog in None status (not established) sends through the base path.
            if (Status == DialogStatus.None)
            {
                base.AsyncSendMessage(msg,autoReplay,callID);
                return;
            }

            //Send Message

            SipRequest req = InnerCreateSipRequest("M", callID, NextCSeq);

            // The content type string sent here follows ContentType, which AnalyseSupportHeader
            // may have changed to match the peer.
            req.Message.AddHeader(new SipcContentTypeHeader(this.ContentTypeString));
            req.Message.AddHeader(new SipcSupportedHeader("SaveHistory"));

            //不是在受邀状态下，且短信设置为发送短信的时候才发送
            if (Status != DialogStatus.Invited && (LongSMSSetting)Owner.Configuration.UserSetting.LongSmsSetting == LongSMSSetting.Enable)
            {
                // CatMsg is added only when the dialog is not in Invited status and the user's
                // long-SMS setting is Enable. Both conditions must hold.
                req.Message.AddHeader(new SipcEventHeader("CatMsg"));
            }

            if (this.ContentType == MessageContentType.TextPlain)
            {
                // Plain-text messages send the Text of the parsed content, not the raw content.
                // Other content types send Content.ToString() unchanged.
                req.Message.Body = TagParser.Create(msg.Content, true).Text;
            }
            else
            {
                req.Message.Body = msg.Content.ToString();
            }

            //消息标志
            req.Context = msg;

            // The final-response, failure and timeout handlers are attached before SendSipMessage,
            // so they are already in place when the request completes.
            req.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(sendMessage_req_FinalResponseReceived);
            req.SendMessageFailed += new EventHandler<FailedEventArgs>(req_SendMessageFailed);
            req.WaitResponseTimeout += new EventHandler(req_WaitResponseTimeout);

            // Auto replies are marked with an extra auto-reply Event header.
            if (autoReplay)
                req.Message.Headers.Add(new SipcEventHeader("auto-reply"));

            // The send time is taken from the server clock, not the local clock.
            this.ConverRecSendTime = User.ServerTime;
            SendSipMessage(req);
            // Counted after sending. The count makes Close wait until responses arrive.
            ++WaitingMessageResponseCount;

            // This bookkeeping runs after the send has been queued, whatever the final response
            // turns out to be.
            this.AddChatFriends();
            this.UpdateRecentBuddies();
            this.UpdateContactFrequency(true, false);//会话中发消息
        }
        #endregion

        protected override void AnalyseSupportHeader(SipMessageBase req)
        {
            // Only the "K" headers carry capabilities. With none present, the previous capability
            // flags are left unchanged.
            SipcHeader[] supports = req.Message.GetHeaders("K");
            if (supports.Length == 0)
            {
                return;
            }

            // Every flag starts false, so a capability missing from the current K headers is
            // turned off. For example, headers "text/plain" and "nudge" give ContentType TextPlain
            // and OtherSupportNudge true, with multiparty, share-background and show support all
            // false.
            bool supportHtmlFragment = false;
            bool supportPlainText = false;
            bool supportNudge = false;
            bool supportMultiparty = false;
            bool supportShareBackground = false;
            bool supportFetionShow = false;

            foreach (SipcHeader support in supports)
            {
                // Values must match exactly, and case matters. Values that are not recognised are
                // ignored.
                switch (support.Value)
                {
                    case "text/html-fragment":
                        supportHtmlFragment = true;
                        break;
                    case "text/plain":
                        supportPlainText = true;
                        break;
                    case "nudge":
                        supportNudge = true;
                        break;
                    case "multiparty":
                        supportMultiparty = true;
                        break;
                    case "share-background":
                        supportShareBackground = true;
                        break;
                    case "fetion-show":
                        supportFetionShow = true;
                        break;
                }
            }

            // HTML fragment wins when both content types are offered. With neither, ContentType is
            // left as it was.
            if (supportHtmlFragment || supportPlainText)
            {
                if (supportHtmlFragment)
                    ContentType = MessageContentType.HtmlFragment;
                else
                    ContentType = MessageContentType.TextPlain;
            }

            this.OtherSupportNudge = supportNudge;
            this._allowMultiparty = supportMultiparty;
            this._supportShareBackground = supportShareBackground;
            this.SupportFetionShow = supportFetionShow;
        }

        #region protected override void invite_req_FinalResponseReceived(object sender, SipResponseReceivedEventArgs e)
        /// <summary>
        /// Error responses go to the base handler. An OK response is used here only to read the
        /// peer's capabilities from its headers.
        /// </summary>
        protected override void invite_req_FinalResponseReceived(object sender, SipResponseReceivedEventArgs e)
        {
            if (!e.Response.IsOK)
            {
                base.invite_req_FinalResponseReceived(sender, e);
                return;
            }

            AnalyseSupportHeader(e.Response);
        }
        #endregion

        #region Receive BeNotify
        /// <summary>
        /// A notify without an Event header is dropped. The event name is lowercased, so
        /// "Conversation" and "conversation" are handled the same way.
        /// </summary>
        internal override void DoReceiveBeNotify(SipRequest req)
        {
            if (req.Message.Event != null)
            {
                string eventValue = req.Message.Event.Value.ToLower();
                switch (eventValue)
                {
                    // A conversation notify that has both an Authorization and a message-ID header
                    // goes to the base handling. Any other conversation notify is parsed by
                    // DoReciveConversationNotify.
                    case "conversation":
                        //解决V3出现陌生人问题，以及新版服务器状态下收到的陌生人Notify
                        if (req.Message.Authorization != null
                            && req.Message.MessageIDHeader != null)
                        {
                            base.DoReceiveBeNotify(req);
                            return;
                        }
                        else
                            DoReciveConversationNotify(req);
                        break;
                    default:
                        base.DoReceiveBeNotify(req);
                        break;
                }
            }
        }

        //退出或者被踢都是这里
        private void DoReciveConversationNotify(SipRequest req)
        {
            // The body must be XML with event elements under an events root. A malformed body
            // throws from LoadXml, and nothing in this method catches it.
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(req.Message.Body);
            foreach (XmlNode node in xml.SelectNodes("events/event"))
            {
                if (node.Attributes["type"] != null)
                {
                    switch (node.Attributes["type"].Value)
                    {
                        // Each child node with a uri attribute is resolved to a contact and
                        // removed from Participants. For example, with three participants and one
                        // leaving, two remain and the dialog stays open.
                        case "UserLeft":
                            bool isRemoved = false;
                            foreach (XmlNode subNode in node.ChildNodes)
                            {
                                if (subNode.Attributes["uri"] != null)
                                {
                                    string uri = subNode.Attributes["uri"].Value;
                                    Contact contact = this.Owner.ContactList.FindOrCreateContact(uri, new AsyncBizOperation());
                                    // isRemoved only reflects the last uri in the node.
                                    isRemoved = Participants.Remove(contact);
                                }
                            }

                            // 如果没有参与者则直接退出
                            if (Participants.Count == 0)
                            {
                                this.Close();
                            }

                            // 如果是已被删人退出不带自己不做退出处理
                            if (isRemoved == false && Participants.Count == 1)
                            {
                                // This close applies when one participant remains and the last uri
                                // in the notify was not removed from Participants.
                                this.Close();
                            }
                            break;
                        // Entering users are added only if they are not already participants, so a
                        // repeated UserEntered does not duplicate them. Children with an empty uri
                        // are skipped.
                        case "UserEntered":
                            foreach (XmlNode subNode in node.ChildNodes)
                            {
                                if (subNode.Attributes["uri"] != null)
                                {
                                    string uri = subNode.Attributes["uri"].Value;
                                    if (!string.IsNullOrEmpty(uri))
                                    {
                                        Contact contact = this.Owner.ContactList.FindOrCreateContact(uri, new AsyncBizOperation());
                                        if (!Participants.Contains(contact))
                                            Participants.Add(new ConversationParticipant(contact, this));
                                    }

                                }
                            }
                            // A dialog with at least one participant after this event is treated
                            // as established and marked Invited.
                            if (Status != DialogStatus.Invited && Participants.Count > 0)
                                this.Status = DialogStatus.Invited;
                            break;
                        // Bye disposes the dialog at once, without going through the participant
                        // checks.
                        case "Bye":
                            this.Dispose();
                            break;
                        case "UserFailed":
                            //已经建立会话再收到此内容忽略之。参考模拟器 A_Z_InviteBuddy_Succ_Notify_Bye_InOne_New.xml
                            if (this.Status == DialogStatus.Invited)
                                break;

                            foreach (XmlNode subNode in node.ChildNodes)
                            {
                                if (subNode.Attributes["uri"] != null)
                                {
                                    string uri = subNode.Attributes["uri"].Value;
                                    if (!string.IsNullOrEmpty(uri))
                                    {
                                        // Each non-empty uri in the notify counts as one failed
                                        // invitee.
                                        UserFailedCount++;
                                    }
                                }
                            }
                            // Chat start fails once the failure count reaches the number of
                            // invitees, for example 2 failures for 2 invited contacts.
                            if (UserFailedCount >= InviteContacts.Count)
                                StartChatFailed();
                            break;
                    }
                }
            }
        }
        #endregion

        #region InviteBuddy
        /// <summary>
        /// A null or empty list sends nothing and leaves the status unchanged.
        /// </summary>
        protected void InviteBuddy(List<Contact> contacts)
        {
            if (contacts == null || contacts.Count == 0)
            {
                return;
            }

            // Sends an InviteBuddy service request listing each contact URI under "contacts".
            SipRequest req = CreateSipRequest("S", CallId, NextCSeq);
            req.Message.AddHeader(new SipcEventHeader("InviteBuddy"));

            StringWriter writer = new StringWriter();

            // The contact list is passed as the writer context and written as one contact element
            // per URI inside a contacts element, for example two contacts give two contact
            // entries.
            XmlHelper.CreateXmlWriterForSipMessage(writer, contacts, delegate(System.Xml.XmlWriter xmlWriter, object context)
            {
                List<Contact> contacts1 = context as List<Contact>;

                xmlWriter.WriteStartElement("contacts");
                foreach (Contact contact in contacts1)
                {
                    xmlWriter.WriteStartElement("contact");
                    xmlWriter.WriteAttributeString("uri", contact.Uri.Raw);
                    xmlWriter.WriteEndElement();
                }
                xmlWriter.WriteEndElement();

            }, "args");
            req.Message.Body = writer.ToString();

            // Each failure handler calls StartChatFailed only when Participants is empty, so a
            // chat that already has members is not reset by a failed invite.
            req.FinalResponseReceived += delegate(object sender, Zenmevio.Client.Base.SipResponseReceivedEventArgs e)
            {
                if (!e.Response.IsOK)
                {
                    ClientLogger.WriteGeneral("InviteBuddy Response error:" + e.Response.Message.StatusCode);
                    // An error only fails the chat when nobody has joined yet. Otherwise the
                    // existing chat continues.
                    if (Participants.Count == 0)
                    {
                        StartChatFailed();
                    }
                }
            };
            req.SendMessageFailed += delegate(object sender, Zenmevio.Client.Base.FailedEventArgs e)
            {
                ClientLogger.WriteGeneral("invitebuddy send message error");
                if (Participants.Count == 0)
                {
                    StartChatFailed();
                }
            };
            req.WaitResponseTimeout += delegate(object sender, EventArgs e)
            {
                ClientLogger.WriteGeneral("invitebuddy send message timeout");
                if (Participants.Count == 0)
                {
                    StartChatFailed();
                }
            };
            // The shared error and timeout handling is registered before sending, next to the
            // handlers attached above.
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            SendSipMessage(req);
        }
        #endregion

        #region public override void AsyncInviteParticipants(List<Contact> contacts)
        /// <summary>
        /// Adding participants mid-dialog goes through the InviteBuddy service request, not through
        /// a new invite.
        /// </summary>
        public override void AsyncInviteParticipants(List<Contact> contacts)
        {
            this.InviteBuddy(contacts);
        }
        #endregion

        #region GetMessageContact
        /// <summary>
        /// Chooses the sender's URI in this order: the dialog's To as fallback, then a non-empty
        /// From, then the Source header unless the event is XenoIM. For example, a request with
        /// From set and a Source header under a different event resolves to the Source URI.
        /// </summary>
        protected override Contact GetMessageContact(SipRequest req)
        {
            //来自V3手机版的From里面包含'S'为0的情况
            string uri = this.To;
            if (!string.IsNullOrEmpty(req.Message.From.Value))
            {
                uri = req.Message.From.Value;
            }

            if (req.Message.SourceHeader != null)
            {
                // A Source header overrides the sender unless the event is XenoIM.
                if (req.Message.Event == null || req.Message.Event.Value != "XenoIM")
                {
                    uri = req.Message.SourceHeader.RawValue;
                }
            }
            if (string.IsNullOrEmpty(uri))
            {
                // An empty result from all three sources throws instead of creating a contact with
                // no URI.
                throw new ArgumentException("GetMessageContact--->uri==null");
            }
            return Owner.ContactList.FindOrCreateContact(uri, this.BizOperation);
        } 
        #endregion

        /// <summary>
        /// Without a target uri, no To header is added, so the state is sent for the dialog as a
        /// whole.
        /// </summary>
        public override void AsyncSendUserState(string state)
        {
            AsyncSendUserState(state, null);
        }

        /// <summary>
        /// Sends typing state. An empty state sends nothing. An optional uri targets one
        /// participant and must parse as valid, or an exception is thrown.
        /// </summary>
        public override void AsyncSendUserState(string state, string uri)
        {
            if (string.IsNullOrEmpty(state))
                return;

            // The typing request reuses the dialog's CallId and takes the next CSeq.
            SipRequest req = InnerCreateSipRequest("IN", CallId, NextCSeq);

            if (!string.IsNullOrEmpty(uri))
            {
                IicUri iicUri = new IicUri(uri);
                if (!iicUri.IsValid)
                {
                    throw new ArgumentException("非法的Uri：" + uri);
                }
                req.Message.AddHeader(new SipcToHeader(uri));
            }

            StringWriter writer = new StringWriter();

            // The state string is passed as the writer context and written as a single state
            // element, with "is-composing" passed as the last argument.
            XmlHelper.CreateXmlWriterForSipMessage(writer, state, delegate(XmlWriter xmlWriter, object context)
            {
                xmlWriter.WriteElementString("state", context as string);
            }, "is-composing");
            req.Message.Body = writer.ToString();

            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            SendSipMessage(req);
        }

        /// <summary>
        /// 判断是否关闭时要剔除此Dialog
        /// </summary>
        internal virtual bool DisposeWhenClose
        {
            // Subclasses can override this to keep the dialog when it closes. This class always
            // answers true.
            get { return true; }
        }

        /// <summary>
        /// Returns the dialog to None; the assignment is skipped when it is already None.
        /// </summary>
        public virtual void StartChatFailed()
        {
            // Failing only resets Status to None. Participants and counters are left as they are.
            if (Status != DialogStatus.None)
                Status = DialogStatus.None;
        }

        /// <summary>
        /// 定时发送Keep Alive请求
        /// </summary>
        protected void AsyncSendKeepAlive(object sender, EventArgs e)
        {
            // The check reads the base class's NeedKeepAlive, not the override above that returns
            // false.
            if (base.NeedKeepAlive)
                AsyncKeepAlive();
        }
    }
}
