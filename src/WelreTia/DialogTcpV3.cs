/*
 * Runs a chat dialog over its own SIP connection to a chat server. For an outgoing chat,
 * AsyncSendInvite sends a StartChat request; the reply's Authorization header yields server
 * endpoints and a credential, and ConnectToCsServer dials. On Connected the dialog registers with
 * the credential, invites contacts and starts a keep-alive timer. For an incoming chat,
 * DoReceiveInvite reads the same header from the invite and joins the same path. Most failures
 * funnel into StartChatFailed, while Close and Dispose share the _isClosed and _disposed flags to
 * avoid repeating the bye and teardown.
 */
using System;
using System.Net;
using System.Collections.Generic;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using Utils = Zenmevio.Client.Utils;
using Zenmevio.Common;

namespace WelreTia
{
    /// <summary>
    /// 使用TCP作为sip连接的Dialog实现
    /// </summary>
    public class DialogTcpV3 : DialogV3
    {
        #region 字段

        /// <summary>
        /// The dialog's own connection; null until ConnectToCsServer runs, and null again after
        /// StartChatFailed or a lost connection. While it is null, messages, call ids and sequence
        /// numbers fall back to the base dialog.
        /// </summary>
        protected ISipConnection _sipConnection;

        /// <summary>
        /// Server endpoints filled by AnalyseAuthorizationHeader from the StartChat reply or the
        /// received invite; order matters because the first entry is the TCP target and the
        /// fallback for the tunnel.
        /// </summary>
        private List<IPEndPoint> _endPoints = new List<IPEndPoint>();
        /// <summary>
        /// Credential from the same header, sent as the TICKS auth value when registering.
        /// </summary>
        private string _csCredential = string.Empty;
        private bool _disposed = false;
        /// <summary>
        /// Registration lifetime, 300 until a register reply carries an Expires header; the
        /// keep-alive period is derived from it.
        /// </summary>
        private int _expireSecodes = 300;
        /// <summary>
        /// Counter behind CallId; it is incremented atomically, so concurrent reads still get
        /// distinct ids.
        /// </summary>
        private long _NextCallId = 0;
        #endregion
        #region 构造函数
        public DialogTcpV3(Conversation conv)
            : base(conv)
        {
        }
        #endregion
        #region 重载基类的属性
        public ISipConnection SipConnection
        {
            get { return _sipConnection; }
        }

        /// <summary>
        /// With a connection, each read returns a new id (1, 2, 3 ...), so a request's CallId has
        /// to be read once and kept.
        /// </summary>
        public override long CallId
        {
            get
            {
                if (SipConnection == null)
                {
                    return base.CallId;
                }

                return System.Threading.Interlocked.Add(ref _NextCallId, 1);
            }
        }

        /// <summary>
        /// With a connection, every request built here carries sequence number 0; without one the
        /// base numbering applies.
        /// </summary>
        internal override int NextCSeq
        {
            get
            {
                if (SipConnection == null)
                {
                    return base.NextCSeq;
                }

                return 0;
            }
        }
        #endregion

        /// <summary>
        /// First endpoint, or null when the list is empty.
        /// </summary>
        protected IPEndPoint GetTcpEndPoint()
        {
            if (_endPoints.Count == 0)
            {
                return null;
            }

            return _endPoints[0];
        }

        /// <summary>
        /// Prefers an endpoint on port 443: for [a:8080, b:443] it returns b, for [a:8080] it
        /// returns a, and for an empty list it returns null.
        /// </summary>
        protected IPEndPoint GetHTSEndPoint()
        {
            foreach (IPEndPoint endPoint in _endPoints)
            {
                if (endPoint.Port == 443)
                {
                    return endPoint;
                }
            }

            if (_endPoints.Count > 0)
            {
                return _endPoints[0];
            }

            return null;
        }

        #region Invite
        /// <summary>
        /// Starts an outgoing chat: marks the dialog as inviting, makes sure the invite list names
        /// the single participant, then sends StartChat.
        /// </summary>
        public override void AsyncSendInvite()
        {
            Status = DialogStatus.Inviting;
            IsBeInvite = false;

            // With no invite list, the first participant becomes the only invitee; with no
            // participants the list is left as it is.
            if (InviteContacts == null || InviteContacts.Count == 0)
            {
                if (Participants.Count > 0)
                {
                    InviteContacts = new List<Contact>();
                    InviteContacts.Add(Participants[0].Contact);
                }
            }
            // In a one-to-one dialog, the invitee is forced to match the participant, replacing a
            // different contact.
            if (Participants.Count == 1 && InviteContacts.Count == 1 && InviteContacts[0] != Participants[0].Contact)
            {
                InviteContacts[0] = Participants[0].Contact;
            }

            UserFailedCount = 0;
            StartChat();
        }

        protected override void DoSendMessageResponse(SipResponseReceivedEventArgs e, SipRequest request)
        {
            base.DoSendMessageResponse(e, request);
            SipResponse response = e.Response;

            
            // A 404 reply to a sent message ends the whole dialog, after the base handling has
            // run.
            if (response.Message.StatusCode == 404)
            {
                Dispose();
            }
        }
        #endregion

        internal override void SendSipMessage(SipMessageBase msg)
        {
            // && binds tighter than ||. The base path is used when there is no connection, or for
            // a response whose parent request did not arrive on the conversation connection;
            // everything else goes over the dialog connection.
            if (SipConnection == null || msg is SipResponse && msg.Parent != null && !msg.Parent.IsFromConversationConnection)
            {
                base.SendSipMessage(msg);
            }
            else
            {
                SipConnection.Send(msg);
            }
        }

        /// <summary>
        /// Answers an incoming invite: endpoints and credential come from its Authorization header
        /// and the dialog id from its message id header. Any error is logged and recorded, and the
        /// dialog is closed.
        /// </summary>
        internal override void DoReceiveInvite(SipRequest req)
        {
            try
            {
                Status = DialogStatus.Inviting;
                AnalyseAuthorizationHeader(req.Message.Authorization.Value, _endPoints, out _csCredential);
                if (req.Message.MessageIDHeader != null)
                {
                    DialogId = req.Message.MessageIDHeader.Value;
                }
                this.AsyncSendResponse(req);

                // Dialing comes after the response, so the server is reached only once the invite
                // has been answered.
                ConnectToCsServer();
            }
            catch (Exception ex)
            {
                Utils.ClientLogger.WriteException(ex);
                RecordErrorToSoldetia("","接收邀请时发生错误");
                Close();
            }
        }

        /// <summary>
        /// With bye, closing is deferred while message responses are still awaited, with
        /// WaitingClose marking it for later. A bye plus Dispose happens only when DisposeWhenClose
        /// says so or the conversation is already disposed, and _isClosed keeps the bye from going
        /// out twice. Without bye, the dialog is disposed directly.
        /// </summary>
        internal override void Close(bool bye)
        {
            try
            {
                RaiseTempMessagesFailedIfNotLogon();
                if (bye)
                {
                    ShareContents.Clear();
                    if (WaitingMessageResponseCount > 0)
                    {//等待一次请求回应时不应马上发Bye请求
                        WaitingClose = true;
                        return;
                    }
                    if (this.DisposeWhenClose || CurrentConversation.IsDisposed)
                    {
                        if (_isClosed)
                        {
                            return;
                        }
                        _isClosed = true;
                        AsyncSendBye();
                        Dispose();
                    }
                }
                else
                {
                    Dispose();
                }
            }
            catch (Exception ex)
            {
                Utils.ClientLogger.WriteException(ex);
                RecordErrorToSoldetia("","关闭窗口发生错误");
            }
        }

        private void RecordErrorToSoldetia(string code ,string summary)
        {
            // Builds one element: a is the server time as yyyy-MM-dd HH:mm:ss, b the code, c the
            // fixed text exception, and d the summary; for example, an empty code gives b="".
            string xml = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), code, "exception", summary);
            this.Owner.SoldetiaManager.Record(xml);
        }

        /// <summary>
        /// No bye is sent when the dialog was only invited and never answered; otherwise the bye
        /// takes a fresh CallId and the current NextCSeq.
        /// </summary>
        protected override void AsyncSendBye()
        {
            if (Status == DialogStatus.Invited)//只是被邀请后未回复
            {
                return;
            }
            SipRequest req = this.InnerCreateSipRequest("B", CallId, NextCSeq);
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            this.SendSipMessage(req);
        }

        /// <summary>
        /// Options with a From header are handled by the base; one without it is passed only to
        /// AnalyseSupportHeader.
        /// </summary>
        protected override void DoReceiveOptions(SipRequest req)
        {            
            if (req.Message.From != null)
            {
                base.DoReceiveOptions(req);
                return;
            }
            AnalyseSupportHeader(req);
        }

        /// <summary>
        /// Decides whether closing also sends bye and disposes. The answer is yes for a multi-party
        /// or empty dialog, or for a single participant that is a system contact or has quit
        /// status. Otherwise it is no while the invite is still pending, and yes once the invite
        /// has moved past that.
        /// </summary>
        internal override bool DisposeWhenClose
        {
            get
            {
                if (IsMultiConversation)
                {
                    return true;
                }

                if (Participants.Count == 0)
                {
                    return true;
                }

                if (Participants.Count == 1)
                {
                    if (Participants[0].Contact.Type == ContactType.System || Participants[0].Contact.Presence.RealValue == (int)CustomStatusType.Quit)
                    {
                        return true;
                    }
                }

                if (Status == DialogStatus.Invited || Status == DialogStatus.Inviting)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Closes and nulls the dialog connection before the base failure handling, so later sends
        /// fall back to the base path.
        /// </summary>
        public override void StartChatFailed()
        {
            RaiseTempMessagesFailedIfNotLogon();
            if (_sipConnection != null)
            {
                try
                {
                    _sipConnection.Close();
                }
                catch (Exception ex)
                {
                    Utils.ClientLogger.WriteException(ex);
                }
                _sipConnection = null;
            }

            // If nobody has joined yet, the first invitee is added as a participant, so the base
            // failure handling sees that contact.
            if (Participants.Count == 0 && InviteContacts != null && InviteContacts.Count > 0)
            {
                Contact c = InviteContacts[0];
                if (!Participants.Contains(c))
                {
                    Participants.Add(new ConversationParticipant(c, this));
                }
            }

            base.StartChatFailed();
        }

        /// <summary>
        /// Normally goes out on the base path, since the dialog connection is made only after this
        /// reply. Success continues in StartChat_FinalResponseReceived; a send failure or timeout
        /// goes to StartChatFailed.
        /// </summary>
        private void StartChat()
        {
            // Uses the base _cSeq counter directly, not NextCSeq.
            SipRequest req = this.CreateSipRequest("S", CallId, _cSeq++);
            req.Message.AddHeader(new SipcEventHeader("StartChat"));

            req.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(StartChat_FinalResponseReceived);
            req.SendMessageFailed += delegate(object sender, FailedEventArgs e)
            {
                ClientLogger.WriteGeneral("CS-->StartChat Failed" + e.Explain);
                this.StartChatFailed();
            };
            req.WaitResponseTimeout += delegate(object obj, EventArgs args) 
            {
                ClientLogger.WriteGeneral("CS-->StartChat TimeOut");
                this.StartChatFailed();
            };
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            this.SendSipMessage(req);
        }

        /// <summary>
        /// A non-OK reply, or one without Authorization, is turned into an exception so that every
        /// failure takes the same path: log, StartChatFailed, record.
        /// </summary>
        private void StartChat_FinalResponseReceived(object sender, SipResponseReceivedEventArgs e)
        {
            try
            {
                if (!e.Response.IsOK)
                {
                    throw new Exception("CS -->StartChat Response:" + e.Response.Message.StatusCode);
                }
                if (e.Response.Message.Authorization == null)
                {
                    throw new ArgumentNullException("CS-->StartChat Authorization Header Null");
                }
                AnalyseAuthorizationHeader(e.Response.Message.Authorization.Value, _endPoints, out _csCredential);

                ConnectToCsServer();
            }
            catch (Exception ex)
            {
                Utils.ClientLogger.WriteException(ex);
                StartChatFailed();
                RecordErrorToSoldetia("","DialogTcpV3连接Server失败");
            }
        }

        /// <summary>
        /// Creates the TCP connection and attaches its handlers through CheckSipconnection before
        /// connecting, so no state change is missed. It then dials the first endpoint.
        /// </summary>
        protected virtual void ConnectToCsServer()
        {
            _sipConnection = ConnectionFactory.CreateTcpSipConnection(Owner);
            CheckSipconnection();
            ClientLogger.WriteGeneral(string.Format("连接CS:{0},端口号:{1}",GetTcpEndPoint().Address.ToString(),GetTcpEndPoint().Port));
            _sipConnection.Connect(GetTcpEndPoint().Address.ToString(), GetTcpEndPoint().Port);
        }

        /// <summary>
        /// With no connection created, the start fails at once. Otherwise a connect failure is
        /// hooked to StartChatFailed, and state changes drive registration or failure.
        /// </summary>
        protected void CheckSipconnection()
        {
            if (_sipConnection == null)
            {
                ClientLogger.WriteGeneral("CS -->create conversation tcp connection failed,");
                StartChatFailed();
                return;
            }
            _sipConnection.ConnectFailed += delegate(object sender, FailedEventArgs e)
            {
                ClientLogger.WriteGeneral("CS-->tcp connect failed: " + e.Explain);
                StartChatFailed();
            };

            // Registration starts only once the connection reaches Connected. Losing an
            // established connection counts as a start failure, unless the dialog closed it
            // (Dispose), when there is nothing left to fail.
            _sipConnection.StateChanged += delegate(object sender, StateChangedEventArgs e)
            {
                if (e.NewState == ConnectionState.Connected)
                {
                    // Handlers are attached before the register request is sent, so requests from
                    // the server are handled from the start.
                    InitSipConnection();
                    RegisterToCsServer();
                }
                else if (e.OldState == ConnectionState.Connected && !_disposed)
                {
                    // Cleared before StartChatFailed so that method does not try to close it
                    // again.
                    _sipConnection = null;
                    ClientLogger.WriteGeneral("CS-->tcp connection disconnect");
                    StartChatFailed();
                }
            };
        }

        /// <summary>
        /// Registers on the dialog connection with the stored credential and five supported-feature
        /// headers. On OK it analyses the reply's support headers, invites the contacts only when
        /// this side started the chat, takes Expires, then starts the keep-alive. The keep-alive
        /// has to follow Expires because its period is derived from it. A non-OK reply, a send
        /// failure or a timeout fails the start.
        /// </summary>
        private void RegisterToCsServer()
        {
            SipRequest req = this.CreateSipRequest("R", CallId, NextCSeq);
            req.Message.AddHeader(new SipcAuthorizationHeader(string.Format("TICKS auth=\"{0}\"", _csCredential)));
            req.Message.AddHeader(new SipcSupportedHeader("text/html-fragment"));
            req.Message.AddHeader(new SipcSupportedHeader("multiparty"));
            req.Message.AddHeader(new SipcSupportedHeader("nudge"));
            req.Message.AddHeader(new SipcSupportedHeader("share-background"));
            req.Message.AddHeader(new SipcSupportedHeader("fetion-show"));
            req.FinalResponseReceived += delegate(object sender, SipResponseReceivedEventArgs e)
            {
                if (e.Response.IsOK)
                {
                    AnalyseSupportHeader(e.Response);
                    if (!IsBeInvite)
                    {
                        InviteBuddy(InviteContacts);
                    }

                    if (e.Response.Message.Expires != null)
                    {
                        _expireSecodes = e.Response.Message.Expires.Seconds;
                    }

                    RegisterKeepAlive();
                }
                else
                {
                    ClientLogger.WriteGeneral("RegisterToCsServer Response error:" + e.Response.Message.ToString());
                    StartChatFailed();
                }
            };
            req.SendMessageFailed += delegate(object sender, FailedEventArgs e)
            {
                ClientLogger.WriteGeneral("CS--> Register failed:" + e.Explain);
                StartChatFailed();
            };
            req.WaitResponseTimeout += delegate(object a, EventArgs b) 
            {
                ClientLogger.WriteGeneral("CS--> Register timeout");
                StartChatFailed();
            };
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            this.SendSipMessage(req);
        }

        /// <summary>
        /// Runs on each Connected event. It routes requests from the server to
        /// DoReceiveMessageRequest, logs send failures, and adds a handler that closes with bye on
        /// every later state change of the connection.
        /// </summary>
        private void InitSipConnection()
        {
            _sipConnection.RequestReceived += delegate(object sender, SipRequestReceivedEventArgs e)
            {
                try
                {
                    // An error in one request is logged and recorded here instead of being thrown
                    // back to the connection.
                    DoReceiveMessageRequest(e.Request);
                }
                catch (Exception ex)
                {
                    Utils.ClientLogger.WriteException(ex);
                    RecordErrorToSoldetia("", "DialogTcpV3 ReceiveMessageRequest 发生错误");
                }
            };

            _sipConnection.SendFailed += delegate(object sender, SendFailedEventArgs e)
            {
                LogHelper.LogSendSipMessageFailed(e.SipMessage, "CS -->dialog sipconnection send failed", e.FailedException);
            };

            _sipConnection.StateChanged += delegate(object sender, StateChangedEventArgs e)
            {
                Close(true);
            };
        }

        /// <summary>
        /// Tears down in order: keep-alive off, flag set, close if not yet closed, connection
        /// closed, Closed raised, dialog removed from the conversation. _disposed is set before
        /// Close and the connection close, so re-entry from those calls returns early and the state
        /// handler ignores the drop. The finally block disposes the conversation on every call,
        /// including the early return.
        /// </summary>
        public override void Dispose()
        {
            try
            {
                RaiseTempMessagesFailedIfNotLogon();
                // Runs before the _disposed check, so the timer is cleared even on repeated calls.
                UnRegisterKeepAlive();

                if (_disposed)
                {
                    return;
                }
                _disposed = true;

                if (!_isClosed)
                {
                    Close();
                }
                if (SipConnection != null)
                {
                    SipConnection.Close();
                }
                RaiseClosed(EventArgs.Empty);
                if (CurrentConversation.Dialogs.Contains(this))
                {
                    CurrentConversation.Dialogs.Remove(this);
                }
            }
            catch (Exception ex)
            {
                Utils.ClientLogger.WriteException(ex);
                RecordErrorToSoldetia("", "DialogTcpV3 会话结束失败");
            }
            finally
            {
                CurrentConversation.Dispose();
            }
        }

        private void DisposeSipConnectionInThread(object sender)
        {
            System.Threading.Thread.Sleep(1000);
            if (SipConnection != null)
            {
                SipConnection.Close();
            }
        }

        private void DoAfterRecive404()
        {
            Dispose();
        }

        #region 心跳,SIP标准保活消息.
        /// <summary>
        /// The period is expires × 0.7 × 10, with a floor of 300: an expires of 300 gives 2100,
        /// while 30 gives 210, which is raised to 300.
        /// </summary>
        private void RegisterKeepAlive()
        {
            if (!Zenmevio.Utils.GlobalTimer.IsHandlerRegistered(AsyncSendKeepAlive))//防止重新登录
            {
                int sendKeepAlivePeriod = Convert.ToInt32(_expireSecodes * 0.7 * 10);
                if (sendKeepAlivePeriod <= 300)
                {
                    sendKeepAlivePeriod = 300;
                }
                Zenmevio.Utils.GlobalTimer.Register(AsyncSendKeepAlive, sendKeepAlivePeriod, Zenmevio.Utils.TimerHandlerPriority.BelowNormal);
            }
        }

        private void UnRegisterKeepAlive()
        {
            if (Zenmevio.Utils.GlobalTimer.IsHandlerRegistered(AsyncSendKeepAlive))
            {
                Zenmevio.Utils.GlobalTimer.Unregister(AsyncSendKeepAlive);
            }
        }
        #endregion  
    }
}
