using System;
using System.Collections.Generic;
using System.Threading;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
using WelreTia.Blog;
using Zenmevio.Client;
using Zenmevio.Utils;

namespace WelreTia
{
    /// <summary>
    /// 会话管理器。Keeps the user's conversations, opens them for outgoing chats, turns incoming
    /// invites and unsolicited messages into conversations, and asks the UI to find or create the
    /// window of a conversation. ConversationManagerV3 overrides the open and invite paths for the
    /// newer protocol.
    /// </summary>
    public class ConversationManager : UserItemBase
    {
        /// <summary>
        /// Every open conversation. Callers that change it lock it first.
        /// </summary>
        protected readonly List<Conversation> _conversations = new List<Conversation>();

        /// <summary>
        /// How long a receiving thread waits for the UI to find or create the window.
        /// </summary>
        private const int FindFormTimeout = 5000;

        /// <summary>
        /// Raised on the UI thread when a conversation needs its window. The handler must call
        /// e.AutoEvent.Set() once the window exists, so the receiving thread goes on.
        /// </summary>
        public event EventHandler<FindConversationFormEventArgs> FindConversationForm;

        /// <summary>
        /// Raised with the XML text (root "msg") of a system message the server pushed.
        /// </summary>
        public event EventHandler<ZenmevioNotifyEventArgs> ReceiveSystemMessage;

        public ConversationManager(User owner)
            : base(owner)
        {
            owner.SipRequestReceived += new EventHandler<SipRequestReceivedEventArgs>(Owner_SipRequestReceived);
            owner.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(Owner_StatusChanged);
        }

        #region 打开会话

        public Conversation OpenConversation(Contact contact)
        {
            return OpenConversation(contact.Uri.Raw, contact);
        }

        public Conversation OpenConversation(string to, Contact contact)
        {
            List<Contact> contacts = new List<Contact>();
            contacts.Add(contact);
            return OpenConversation(to, contacts);
        }

        /// <summary>
        /// Several contacts start a multi-party chat; to may then be null.
        /// </summary>
        public Conversation OpenConversation(string to, List<Contact> contacts)
        {
            lock (_conversations)
            {
                return OpenConversation(to, null, contacts.Count > 1, contacts);
            }
        }

        /// <summary>
        /// Without a call id, an open conversation with the same uri is returned. A stranger or a
        /// contact who is not a friend on both sides gets a stranger dialog, every other contact a
        /// plain dialog.
        /// </summary>
        internal virtual Conversation OpenConversation(string to, long? callId, bool invite, List<Contact> contacts)
        {
            if (!callId.HasValue && !string.IsNullOrEmpty(to))
            {
                Conversation found = FindConversationByUri(to);
                if (found != null)
                {
                    return found;
                }
            }

            Conversation conv = new Conversation(Owner, callId);
            Dialog dlg;
            if (contacts != null && contacts.Count == 1 && contacts[0] != null
                && (contacts[0] is Stranger || contacts[0] is ChatFriend || contacts[0].RelationStatus != 1))
            {
                dlg = new DialogXeno(conv);
            }
            else
            {
                dlg = new Dialog(conv);
            }
            _conversations.Add(conv);
            dlg.To = to;

            if (contacts != null && contacts.Count > 0 && contacts[0] != null)
            {
                dlg.InnerAddParticipants(contacts.ToArray());
            }
            if (invite && contacts != null && contacts.Count > 0)
            {
                dlg.InviteContacts = contacts;
                dlg.Status = DialogStatus.Inviting;
                dlg.AsyncSendInvite();
            }
            conv.Dialogs.Add(dlg);
            return conv;
        }

        #endregion

        #region 查找和关闭

        /// <summary>
        /// Finds the one-to-one conversation whose current dialog talks to uri.
        /// </summary>
        public virtual Conversation FindConversationByUri(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return null;
            }
            lock (_conversations)
            {
                foreach (Conversation conv in _conversations)
                {
                    Dialog dlg = conv.CurrentDialog;
                    if (dlg != null && !dlg.IsMultiConversation && dlg.To == uri)
                    {
                        return conv;
                    }
                }
            }
            return null;
        }

        public Conversation FindConversationByCallId(long callId)
        {
            lock (_conversations)
            {
                foreach (Conversation conv in _conversations)
                {
                    if (conv.CallId == callId)
                    {
                        return conv;
                    }
                }
            }
            return null;
        }

        public List<Conversation> FindAllConversation()
        {
            lock (_conversations)
            {
                return new List<Conversation>(_conversations);
            }
        }

        internal void RemoveConversation(Conversation conv)
        {
            lock (_conversations)
            {
                _conversations.Remove(conv);
            }
        }

        /// <summary>
        /// Called when the user goes offline. Each conversation removes itself as it closes.
        /// </summary>
        protected virtual void CloseAllConversation()
        {
            foreach (Conversation conv in FindAllConversation())
            {
                try
                {
                    conv.Close();
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                }
            }
            lock (_conversations)
            {
                _conversations.Clear();
            }
        }

        private void Owner_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            if (e.NewStatus == UserAccountStatus.Offline)
            {
                CloseAllConversation();
            }
        }

        #endregion

        #region 接收

        private void Owner_SipRequestReceived(object sender, SipRequestReceivedEventArgs e)
        {
            try
            {
                SipRequest req = e.Request;
                switch (req.Message.Method)
                {
                    case "I":
                        // Voice-chat invites belong to the IVR manager.
                        if (req.Message.Body == null || req.Message.Body.IndexOf("s=VoiceChat") < 0)
                        {
                            DoReceiveInvite(req);
                        }
                        break;
                    case "M":
                        DoReceiveUnsolicitedMessage(req);
                        break;
                }
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
            }
        }

        /// <summary>
        /// Opens a conversation with the inviter under the invite's call id and lets its dialog
        /// answer the invite.
        /// </summary>
        internal virtual void DoReceiveInvite(SipRequest req)
        {
            if (req.Message.From == null || FindConversationByCallId(req.Message.CallId.CallId) != null)
            {
                return;
            }
            string fromUri = req.Message.From.Value;
            Contact contact = Owner.ContactList.FindOrCreateContact(fromUri, new AsyncBizOperation());
            List<Contact> contacts = new List<Contact>();
            contacts.Add(contact);

            Conversation conv;
            lock (_conversations)
            {
                conv = OpenConversation(fromUri, req.Message.CallId.CallId, false, contacts);
            }
            if (conv == null || conv.CurrentDialog == null)
            {
                return;
            }
            conv.CurrentDialog.IsBeInvite = true;
            conv.CurrentDialog.DoReceiveInvite(req);
        }

        /// <summary>
        /// A message whose call id no conversation knows: a system message goes to
        /// ReceiveSystemMessage, anything else opens a conversation with its sender.
        /// </summary>
        private void DoReceiveUnsolicitedMessage(SipRequest req)
        {
            if (FindConversationByCallId(req.Message.CallId.CallId) != null)
            {
                return;
            }
            if (req.Message.Event != null && req.Message.Event.Value == ConstTable.SipCommand.SystemMessage)
            {
                SendSipMessage(CreateSipResponse(req));
                if (ReceiveSystemMessage != null)
                {
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, ReceiveSystemMessage, new ZenmevioNotifyEventArgs(req.Message.Body));
                }
                return;
            }
            if (req.Message.From == null)
            {
                return;
            }
            IicUri from = new IicUri(req.Message.From.Value);
            // Group messages arrive on the group's own dialog.
            if (!from.IsValid || from.Type == IicUriType.PGroup)
            {
                return;
            }

            Contact contact = Owner.ContactList.FindOrCreateContact(from.Raw, new AsyncBizOperation());
            List<Contact> contacts = new List<Contact>();
            contacts.Add(contact);
            Conversation conv;
            lock (_conversations)
            {
                conv = OpenConversation(from.Raw, req.Message.CallId.CallId, false, contacts);
            }
            if (conv != null && conv.CurrentDialog != null)
            {
                // The new dialog subscribed after this request was raised, so it is handed on.
                conv.CurrentDialog.DoReceiveMessageRequest(req);
            }
        }

        internal void RaiseFindConversationForm(Conversation conv, Contact contact, string message)
        {
            RaiseFindConversationForm(conv, contact, message, true);
        }

        /// <summary>
        /// Asks the UI for the window of conv and waits until the handler has it, so the messages
        /// raised next reach that window.
        /// </summary>
        internal void RaiseFindConversationForm(Conversation conv, Contact contact, string message, bool createNewForm)
        {
            if (FindConversationForm == null)
            {
                return;
            }
            // Not disposed here: a handler that answers after the timeout still sets it.
            AutoResetEvent auto = new AutoResetEvent(false);
            FindConversationFormEventArgs e = new FindConversationFormEventArgs(conv, auto, contact, message, createNewForm);
            FuncDispatcher.InvokeEventHandlerInUiThread(this, FindConversationForm, e);
            auto.WaitOne(FindFormTimeout, false);
        }

        #endregion

        #region 直接短信

        /// <summary>
        /// Sends a direct (paid) SMS to a mobile number given as a tel uri. A signature is put in
        /// front of the text as "signature:text".
        /// </summary>
        public void AsyncSendDirectSMS(string uri, string content, string sign, AsyncBizOperation op, Contact receiver)
        {
            List<IicUri> uris = new List<IicUri>();
            uris.Add(new IicUri(uri));
            AsyncMultiReceiverDirectSMS(uris, content, sign, op, null);
        }

        /// <summary>
        /// One request per receiver. op succeeds once every receiver succeeded and fails at the
        /// first failure.
        /// </summary>
        public void AsyncMultiReceiverDirectSMS(List<IicUri> uris, string content, string sign, AsyncBizOperation op, List<Contact> receivers)
        {
            if (uris == null || uris.Count == 0)
            {
                return;
            }
            string body = string.IsNullOrEmpty(sign) ? content : sign + ":" + content;
            string eventName = Owner.Configuration.UserSetting.LongSmsSetting == LongSMSSetting.Enable
                ? ConstTable.SipCommand.SendDirectCatSMS : ConstTable.SipCommand.SendDirectSMS;
            int pending = uris.Count;
            bool failed = false;
            object sync = new object();

            foreach (IicUri uri in uris)
            {
                SipRequest req = CreateSipRequest("M", Owner.SipConnection.NextCallId(), 1);
                req.Message.AddHeader(new SipcToHeader(uri.Raw));
                req.Message.AddHeader(new SipcEventHeader(eventName));
                req.Message.Body = StringHelper.EncodString(body);
                req.FinalResponseReceived += delegate(object sender, SipResponseReceivedEventArgs e)
                {
                    int code = e.Response.Message.StatusCode;
                    if (code < 200)
                    {
                        return;
                    }
                    lock (sync)
                    {
                        if (failed)
                        {
                            return;
                        }
                        if (code >= 300 && code != 406)
                        {
                            failed = true;
                            ZenmevioErrorEventArgs args = new ZenmevioErrorEventArgs(GetSendMessageErrorDes(e, false, false), code.ToString());
                            args.ErrorCode = code;
                            op.FireZenmevioErrorInUiThread(args);
                            return;
                        }
                        if (--pending == 0)
                        {
                            op.FireSuccessedInUiThread(EventArgs.Empty);
                        }
                    }
                };
                EventHandler<FailedEventArgs> onFailed = delegate(object sender, FailedEventArgs e)
                {
                    lock (sync)
                    {
                        if (failed)
                        {
                            return;
                        }
                        failed = true;
                    }
                    op.FireZenmevioErrorInUiThread(null);
                };
                req.SendMessageFailed += onFailed;
                req.WaitResponseTimeout += delegate(object sender, EventArgs e)
                {
                    onFailed(sender, null);
                };
                ErrorHelper.HandleSendRequestErrorAndTimeout(req);
                SendSipMessage(req);
            }
        }

        #endregion

        #region 举报

        /// <summary>
        /// Reports a chat to the service. types is the comma list of reasons (1 harassment, 2
        /// fraud, 3 other) and chat the text of the reported messages.
        /// </summary>
        public void AsyncReportToService(AsyncBizOperation op, string senderUri, string chat, string types, string messageFrom, string supplement)
        {
            AsyncSendReport(op, delegate(System.Xml.XmlWriter writer)
            {
                writer.WriteStartElement("report");
                writer.WriteAttributeString("uri", senderUri ?? string.Empty);
                writer.WriteAttributeString("types", types ?? string.Empty);
                writer.WriteAttributeString("from", messageFrom ?? string.Empty);
                writer.WriteElementString("messages", chat ?? string.Empty);
                writer.WriteElementString("supplement", supplement ?? string.Empty);
                writer.WriteEndElement();
            });
        }

        /// <summary>
        /// Reports a harmful link that contact sent.
        /// </summary>
        public void AsyncReportBadNessURL(AsyncBizOperation op, string credential, Contact contact, string memo, string url)
        {
            AsyncSendReport(op, delegate(System.Xml.XmlWriter writer)
            {
                writer.WriteStartElement("url-report");
                writer.WriteAttributeString("uri", contact == null ? string.Empty : contact.Uri.Raw);
                writer.WriteAttributeString("credential", credential ?? string.Empty);
                writer.WriteElementString("url", url ?? string.Empty);
                writer.WriteElementString("memo", memo ?? string.Empty);
                writer.WriteEndElement();
            });
        }

        private void AsyncSendReport(AsyncBizOperation op, Action<System.Xml.XmlWriter> write)
        {
            SipRequest req = CreateSipRequest("S", Owner.SipConnection.NextCallId(), 1);
            req.Message.AddHeader(new SipcEventHeader("ReportToService"));
            using (System.IO.StringWriter sw = new System.IO.StringWriter())
            {
                XmlHelper.CreateXmlWriterForSipRequest(sw, null, delegate(System.Xml.XmlWriter writer, object context)
                {
                    write(writer);
                });
                req.Message.Body = sw.ToString();
            }
            req.FinalResponseReceived += delegate(object sender, SipResponseReceivedEventArgs e)
            {
                if (e.Response.Message.StatusCode == 200)
                {
                    op.FireSuccessedInUiThread(EventArgs.Empty);
                }
                else if (e.Response.Message.StatusCode >= 300)
                {
                    op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(e.Response.Message.ReasonPhrase, e.Response.Message.StatusCode.ToString()));
                }
            };
            req.SendMessageFailed += delegate(object sender, FailedEventArgs e)
            {
                op.FireZenmevioErrorInUiThread(null);
            };
            req.WaitResponseTimeout += delegate(object sender, EventArgs e)
            {
                op.FireZenmevioErrorInUiThread(null);
            };
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            SendSipMessage(req);
        }

        #endregion

        #region 静态方法

        /// <summary>
        /// Why a message or SMS was refused, for the failure line of the chat window.
        /// </summary>
        public static string GetSendMessageErrorDes(SipResponseReceivedEventArgs e, bool isMultiConversation, bool isPersonalGroup)
        {
            int code = e.Response.Message.StatusCode;
            switch (code)
            {
                case ConstTable.SipResponseCode.SC_NotFound:
                    return StringTable.Conversation.MsgContactNotProvision;
                case ConstTable.SipResponseCode.SC_LimitExceeded:
                    return StringTable.Conversation.MsgLimitExceeded;
                case 486:
                    return StringTable.Conversation.MsgReject;
            }
            return string.Format("{0} {1}", code, e.Response.Message.ReasonPhrase);
        }

        public static string GetSendMMSErrorDesc(SipResponseReceivedEventArgs e)
        {
            return GetSendMessageErrorDes(e, false, false);
        }

        /// <summary>
        /// The file-sharing modes this client handles, in the form of the "modes" attribute:
        /// the three transmit types, then the later versions of relay, P2P and the flow control.
        /// </summary>
        public static string GetShareContentOptionString()
        {
            return string.Join(";", new string[]
            {
                ShareContent.GetTransmitType(ShareContentTransmitType.Block),
                ShareContent.GetTransmitType(ShareContentTransmitType.Relay),
                ShareContent.GetTransmitType(ShareContentTransmitType.P2P),
                "relayv2", "p2pv2", "p2pv3", "scv2"
            });
        }

        public static ShareContent.ShareContentCaps GetLocalShareContentCaps()
        {
            return new ShareContent.ShareContentCaps(GetShareContentOptionString());
        }

        #endregion

        /// <summary>
        /// A friend's latest blog or photo update, shown at the top of a new chat.
        /// </summary>
        public class FeiKeData
        {
            private readonly FriendBlog _blog;
            private readonly Contact _contact;
            private readonly int _width;

            public FeiKeData(FriendBlog blog, Contact contact, int width)
            {
                _blog = blog;
                _contact = contact;
                _width = width;
            }

            public FriendBlog Contact_FeiKe
            {
                get { return _blog; }
            }

            public Contact Contact
            {
                get { return _contact; }
            }

            public int Width
            {
                get { return _width; }
            }
        }
    }
}
