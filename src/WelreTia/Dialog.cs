/*
 * Runs one conversation's signalling over the user's SIPC connection. Dialog sends I, M, B, IN, O
 * and S requests for one call id, tracks the invite status and reads the peer's feature tokens
 * from K headers. It also turns received requests into messages, participant changes, file
 * transfers and UI events. Incoming requests reach it through the owner's SipRequestReceived and
 * SipNotifyReceived events, are filtered by call id and From/To, and are dispatched one at a time
 * under recvSyncRoot. Messages written while the invite is pending wait in a queue that is flushed
 * once the status leaves Inviting. A Close with message replies still outstanding is deferred
 * until WaitingMessageResponseCount falls to zero.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using Zenmevio.Utils.TagParser;
using Zenmevio.Utils;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Common;
using System.IO;
using Zenmevio.Client.Data;
using System.Xml.XPath;
using System.Xml;
using WelreTia.ShareContentV2;
using WelreTia.P2P.ICE;
using WelreTia.P2P.FileTransportor;
using Zenmevio.Client;

namespace WelreTia
{
    /// <summary>
    /// 一轮完整的会话信令流程称为一个Dialog
    /// </summary>
    public class Dialog : UserItemBase
    {
        /// <summary>
        /// Target URI written into every To header this dialog sends; requests whose From or To is
        /// neither this value nor the owner's URI are ignored, and a value starting with "SIP:TG"
        /// (any case) makes IsMultiConversation true.
        /// </summary>
        string _to = string.Empty;
        /// <summary>
        /// The first invite reuses the value 1 without incrementing; every later request reads
        /// NextCSeq, which pre-increments, so the sequence after the invite runs 2, 3, 4 and so on.
        /// </summary>
        protected int _cSeq = 1;//为了保证三条好友消息按顺序接收，这个参数最初是1，服务器也需要此参数，所以做了change
        Conversation _conv;
        bool _isMultiConversation;
        /// <summary>
        /// Ids of received share contents already announced; checked and filled under a lock on the
        /// list itself, so AddShareContent and the chat-friend add happen at most once per id even
        /// when an offer is re-sent.
        /// </summary>
        List<string> _shareContentsId = new List<string>();
        ParticipantCollection _participants;
        DialogStatus _status;
        /// <summary>
        /// Created on first use by InnerSendIm; holds messages written while the status is
        /// Inviting, then emptied either by DoDialogStatusChanged (resent) or
        /// RaiseTempMessagesFailedIfNotLogon (reported failed).
        /// </summary>
        List<Message> _temporaryMessages;
        bool _isBeInvite;
        ShareContentCollection _shareContents;
        bool _enableSaveHistory = true;
        protected bool _isClosed;
        MessageManager _msgManager;
        bool _hasSetEnableSaveMessage;
        /// <summary>
        /// Starts signalled, so requests are handled at once; WaitReceiveRequest resets it and
        /// DoReceiveMessageRequest then waits on it for each request.
        /// </summary>
        ManualResetEvent _receiveRequestEvent = new ManualResetEvent(true);
        bool _hasTalked;
        bool _closeByBye;
        /// <summary>
        /// Highest CSeq seen on M requests of this call while Invited; a request that does not
        /// raise it is only logged, never rejected.
        /// </summary>
        int _lastReceiveCesq;
        MessageContentType _contentType;
        protected bool _allowMultiparty;
        List<string> _hasAddCharFrients;
        bool _hasAddRecentBuddys = false;
        bool _waitingClose = false;
        /// <summary>
        /// Count of sent M requests still awaiting a final response, failure or timeout; the
        /// property setter finishes a deferred Close when it reaches zero.
        /// </summary>
        int _waitingMessageResponseCount;
        /// <summary>
        /// Records of files this dialog has sent; a cancel info whose URL matches one with several
        /// receivers is shown as a failure instead of cancelling a local transfer.
        /// </summary>
        readonly List<ShareContentRecord> sentFiles = new List<ShareContentRecord>();
        bool _otherSupportNudge = false;
        string _dialogId;
        bool _supportFetionShow = false;
        /// <summary>
        /// Server time of the most recent M send; each send overwrites it, so the elapsed time
        /// logged for a reply is measured from the latest send.
        /// </summary>
        protected DateTime ConverRecSendTime;
        string ConversationStr;
        object _sentFilesLocker = new object();
        List<Contact> _inviteContacts;
        protected bool _supportShareBackground;
        ShareContentDispatcher _scDispatcher;
        /// <summary>
        /// Caller-set tag copied into the send-result log record and reset to empty after each
        /// final response.
        /// </summary>
        public string MsgType = "";


        public event EventHandler<MessageEventArgs> MessageRecieved;
        public event EventHandler<MessageSendFailedEventArgs> SendMessageFailed;
        public event EventHandler Closed;
        public event EventHandler<DialogStatusChangeEventArgs> StatusChange;
        public event EventHandler<DialogStatusChangeEventArgs> StatusChangeForcibly;
        public event EventHandler<ShareContentEventArgs> AddShareContent;
        public event EventHandler<ShareContentEventArgs> RemoveShareContent;
        public event EventHandler<ParticipantEventArgs> AddParticipant;
        public event EventHandler<ParticipantEventArgs> RemoveParticipant;
        public event EventHandler<ParticipantEventArgs> ParticipantStateChange;
        public event EventHandler<EnableSaveMessageEventArgs> EnableSaveHistoryByContact;
        public event EventHandler EnableSaveHistoryChange;
        public event EventHandler<ParticipantEventArgs> ReceiveNudgeRequest;
        public event EventHandler<ShareBackgroundEventArgs> ShareBackgroundAction;
        public event EventHandler IsMultiConversationChanged;
        /// <summary>
        /// Lock object that makes DoReceiveMessageRequest handle one request at a time.
        /// </summary>
        private readonly object recvSyncRoot = new object();
        internal event EventHandler<ShareContentInfoEventArgs> ShareContentInfoReceived;
        public event EventHandler<FetionShowCommandEventArgs> FetionShowCommandReceived;

        /// <summary>
        /// conv must not be null: its Owner becomes this item's owner and the dialog shares the
        /// conversation's call id and business operation.
        /// </summary>
        public Dialog(Conversation conv)
            : base(conv.Owner)
        {
            _conv = conv;

            _shareContents = new ShareContentCollection(this);
            _participants = new ParticipantCollection(this);
            _msgManager = new MessageManager(this);
            // AddGlobalEvent is virtual and runs from this base constructor, so an override
            // executes before a derived class's constructor body; the subscriptions last until
            // Close removes them.
            AddGlobalEvent();
        }

        protected virtual void AddGlobalEvent()
        {
            // Every live dialog hears every request on the connection; the call-id and From/To
            // filters in the handlers pick out this dialog's ones.
            Owner.SipRequestReceived += Owner_SipRequestReceived;
            Owner.SipNotifyReceived += Owner_SipNotifyReceived;
        }

        public string DialogId
        {
            get { return _dialogId; }
            internal set { _dialogId = value; }
        }

        internal bool WaitingClose
        {
            get => _waitingClose;
            set => _waitingClose = value;
        }

        /// <summary>
        /// Each outcome handler of a sent message decrements this; when a Close was deferred and
        /// the count hits zero, the flag is cleared and Close() runs, but only if no conversation
        /// form exists. Example: Close with 2 pending sets WaitingClose; the first reply leaves 1,
        /// the second leaves 0 and closes.
        /// </summary>
        internal int WaitingMessageResponseCount
        {
            get => _waitingMessageResponseCount;
            set
            {
                _waitingMessageResponseCount = value;
                if (_waitingClose)
                {
                    if (_waitingMessageResponseCount == 0)
                    {
                        _waitingClose = false;
                        if (!CurrentConversation.OwnerFormCreated)
                        {
                            Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Multi-party dialogs always need keep-alive; a one-to-one dialog needs it only while at
        /// least one share content is held; any exception is logged and answered false.
        /// </summary>
        internal virtual bool NeedKeepAlive
        {
            get
            {
                try
                {
                    if (IsMultiConversation)
                    {
                        return true;
                    }
                    else
                    {
                        return ShareContents.Count > 0;
                    }
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                    return false;
                }
            }
        }

        public bool OtherSupportNudge
        {
            get
            {
                // In a multi-party dialog nudges are always treated as supported, whatever the
                // peer advertised.
                if (IsMultiConversation)
                {
                    return true;
                }
                return _otherSupportNudge;
            }
            set { _otherSupportNudge = value; }
        }

        public virtual MessageType MessageType
        {
            get { return MessageType.IM; }
        }

        /// <summary>
        /// Maps ContentType to the value put in the content-type header of outgoing messages; every
        /// value other than HtmlFragment gives "text/plain".
        /// </summary>
        public string ContentTypeString
        {
            get
            {
                if (ContentType == MessageContentType.HtmlFragment)
                {
                    return "text/html-fragment";
                }
                return "text/plain";
            }
        }
        public MessageContentType ContentType
        {
            get
            {
                return _contentType;
            }
            set
            {
                _contentType = value;
            }
        }
        public bool CloseByBye
        {
            get { return _closeByBye; }
        }
        public bool IsClosed
        {
            get
            {
                return _isClosed;
            }
        }
        /// <summary>
        /// 将要发给谁的消息
        /// </summary>
        public Conversation CurrentConversation
        {
            get { return _conv; }
            internal set { _conv = value; }
        }
        public virtual string To
        {
            get { return _to; }
            internal set { _to = value; }
        }

        /// <summary>
        /// Each read consumes a number, so reading it anywhere outside a request build skips a
        /// CSeq.
        /// </summary>
        internal virtual int NextCSeq
        {
            get { return ++_cSeq; }
        }
        public AsyncBizOperation BizOperation
        {
            get { return CurrentConversation.BizOperation; }
        }

        public ParticipantCollection Participants
        {
            get { return _participants; }
        }
        public virtual long CallId
        {
            get { return CurrentConversation.CallId; }
        }
        public DialogStatus Status
        {
            get
            {
                return _status;
            }
            // Only a real change does anything: DoDialogStatusChanged runs first, so messages
            // queued during Inviting are sent before StatusChange listeners hear of the new
            // status.
            set
            {
                DialogStatus old = _status;
                _status = value;
                if (old != _status)
                {
                    DoDialogStatusChanged(old);
                    RaiseStatusChange(new DialogStatusChangeEventArgs(old, _status));
                }
            }
        }

        /// <summary>
        /// The getter checks To before the stored flag, so a "SIP:TG..." target is multi-party even
        /// when the flag is false; the setter compares against the stored flag only and raises
        /// IsMultiConversationChanged on the UI thread when it changes.
        /// </summary>
        public virtual bool IsMultiConversation
        {
            get
            {
                // Example: To "sip:tg5@x" upper-cases to "SIP:TG5@X" and returns true.
                if (To != null && To.ToUpper().StartsWith("SIP:TG"))
                {
                    return true;
                }
                return _isMultiConversation;
            }
            internal set
            {
                bool changed = (_isMultiConversation != value);

                _isMultiConversation = value;
                if (changed && IsMultiConversationChanged != null)
                {
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, IsMultiConversationChanged, EventArgs.Empty);
                }
            }
        }

        public bool IsBeInvite
        {
            get { return _isBeInvite; }
            internal set { _isBeInvite = value; }
        }
        public ShareContentCollection ShareContents
        {
            get { return _shareContents; }
        }

        /// <summary>
        /// Reads the user's conversation setting each time; it is not the per-dialog
        /// EnableSaveHistory flag.
        /// </summary>
        public bool SaveMessage
        {
            get
            {
                return Owner.Configuration.UserSetting.ConversationSetting.SaveMessages;
            }
        }
        public bool EnableSaveHistory
        {
            get { return _enableSaveHistory; }
            // EnableSaveHistoryChange is raised only when the value actually changes.
            set
            {
                if (_enableSaveHistory != value)
                {
                    _enableSaveHistory = value;
                    RaiseEnableSaveHistoryChange(EventArgs.Empty);
                }
            }
        }
        public bool HasSetEnableSaveMessage
        {
            get { return _hasSetEnableSaveMessage; }
        }
        public MessageManager MsgManager
        {
            get { return _msgManager; }
        }

        internal virtual string MyDisplayName
        {
            get { return Owner.Nickname; }
        }

        internal List<ShareContentRecord> SentFiles => sentFiles;

        public bool SupportFetionShow
        {
            // Always false in a multi-party dialog, even after the peer advertised the feature.
            get { return !IsMultiConversation && _supportFetionShow; }
            set { _supportFetionShow = value; }
        }

        /// <summary>
        /// Created on first read, so callers never get null unless the internal setter stores null.
        /// </summary>
        public List<Contact> InviteContacts
        {
            get
            {
                if (_inviteContacts == null)
                {
                    _inviteContacts = new List<Contact>();
                }
                return _inviteContacts;
            }
            internal set { _inviteContacts = value; }
        }

        #region 公共方法

        /// <summary>
        /// 异步发送一个会话请求
        /// </summary>
        public virtual void AsyncSendInvite()
        {
            // Inviting is set before the request is built, so AsyncSendIm calls made until the
            // answer arrives go to the temporary queue.
            Status = DialogStatus.Inviting;
            SipRequest req = InnerCreateSipRequest("I", CallId, _cSeq == 1 ? _cSeq : NextCSeq);
            req.Message.AddHeader(new SipcToHeader(To));
            // Advertises five feature tokens; the peer's answer is read back by
            // AnalyseSupportHeader, and an incoming invite is answered the same way in
            // DoReceiveInvite.
            req.Message.AddHeader(new SipcSupportedHeader("text/html-fragment"));
            req.Message.AddHeader(new SipcSupportedHeader("multiparty"));
            req.Message.AddHeader(new SipcSupportedHeader("nudge"));
            req.Message.AddHeader(new SipcSupportedHeader("share-background"));
            req.Message.AddHeader(new SipcSupportedHeader("fetion-show"));
            req.Message.Body = GetInviteSDP();
            req.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(invite_req_FinalResponseReceived);
            // Send failure or timeout drops the status to None; since the old status is Inviting,
            // DoDialogStatusChanged then resends the queued messages outside the invite.
            req.SendMessageFailed += delegate (object sender, FailedEventArgs e)
            {
                Status = DialogStatus.None;
            };
            req.WaitResponseTimeout += delegate (object sender, EventArgs e)
            {
                Status = DialogStatus.None;
            };
            SendSipMessage(req);
        }

        /// <summary>
        /// Only 200 establishes the dialog; 100 leaves the status untouched, 403 also reports the
        /// contact-not-found text, and every other code returns the status to None.
        /// </summary>
        protected virtual void invite_req_FinalResponseReceived(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse rep = e.Response;
            switch (rep.Message.StatusCode)
            {
                case 200:
                    // Feature tokens are read before the acknowledgement so ContentType and the
                    // support flags are set before queued messages are flushed.
                    AnalyseSupportHeader(rep);
                    SipAckRequest ack = new SipAckRequest(e.Response as SipInviteResponse, Owner.Domain);
                    ack.Message.AddHeader(new SipcToHeader(To));
                    ack.Message.AddHeader(new SipcFromHeader(Owner.Sid.ToString()));
                    SendSipMessage(ack);

                    // Invited is set after the acknowledgement is sent, so the queued messages
                    // flushed by this change follow it.
                    Status = DialogStatus.Invited;
                    break;
                case 403:
                    Status = DialogStatus.None;
                    BizOperation.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.Conversation.MsgAcceptContactNotFound));
                    break;
                case 504:
                    Status = DialogStatus.None;
                    break;
                case 480:
                    Status = DialogStatus.None;
                    break;
                case 100:
                    break;
                default:
                    Status = DialogStatus.None;
                    break;
            }
        }

        /// <summary>
        /// Only switches features on: a token the peer omits leaves an earlier setting in place,
        /// and unknown tokens are ignored.
        /// </summary>
        protected virtual void AnalyseSupportHeader(SipMessageBase rep)
        {
            foreach (SipcHeader header in rep.Message.GetHeaders("K"))
            {
                switch (header.Value)
                {
                    case "text/html-fragment":
                        this.ContentType = MessageContentType.HtmlFragment;
                        break;
                    case "multiparty":
                        this._allowMultiparty = true;
                        break;
                    case "nudge":
                        this.OtherSupportNudge = true;
                        break;
                    case "share-background":
                        this._supportShareBackground = true;
                        break;
                    case "fetion-show":
                        this.SupportFetionShow = true;
                        break;
                }
            }
        }

        protected void AsyncSendMessage(Message msg)
        {
            AsyncSendMessage(msg, false);
        }

        protected void AsyncSendMessage(Message msg, bool autoReplay)
        {
            AsyncSendMessage(msg, autoReplay, CallId);
        }
        protected virtual void AsyncSendMessage(Message msg, bool autoReplay, long callID)
        {
            // Every message takes a fresh CSeq; the call id defaults to the conversation's but may
            // be passed in.
            SipRequest req = InnerCreateSipRequest("M", callID, NextCSeq);
            req.Message.AddHeader(new SipcToHeader(To));
            req.Message.AddHeader(new SipcContentTypeHeader(ContentTypeString));
            // Every message carries SaveHistory as a supported token, whatever EnableSaveHistory
            // says.
            req.Message.AddHeader(new SipcSupportedHeader("SaveHistory"));
            // Adds the CatMsg event outside an established invite when long SMS is enabled.
            DoNoneInviteMessage(req);
            if (this.ContentType == MessageContentType.TextPlain)
            {
                // As plain text the content goes through TagParser (its text without the tags);
                // with HTML fragments negotiated it is sent as its raw string.
                req.Message.Body = TagParser.Create(msg.Content, true).Text;
            }
            else
            {
                req.Message.Body = msg.Content.ToString();
            }
            // The Message travels in Context so the response, failure and timeout handlers can
            // report or save it.
            req.Context = msg;
            req.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(sendMessage_req_FinalResponseReceived);
            req.SendMessageFailed += new EventHandler<FailedEventArgs>(req_SendMessageFailed);
            req.WaitResponseTimeout += new EventHandler(req_WaitResponseTimeout);
            // The auto-reply event marks this as an automatic reply; DoAutoReplay on the receiving
            // side checks it and does not answer, so two away clients cannot reply to each other
            // endlessly.
            if (autoReplay)
            {
                req.Message.Headers.Add(new SipcEventHeader("auto-reply"));
            }
            // Recorded before the send so the final-response handler can log the round-trip time.
            this.ConverRecSendTime = User.ServerTime;
            SendSipMessage(req);
            _hasTalked = true;
            // Paired with exactly one decrement in sendMessage's final response,
            // req_SendMessageFailed or req_WaitResponseTimeout.
            this.WaitingMessageResponseCount++;

            // Runs on every send: strangers among the participants become chat friends, recent
            // buddies update once per dialog, and the send counts toward contact frequency without
            // saving it.
            AddChatFriends();
            UpdateRecentBuddies();
            this.UpdateContactFrequency(true, false);
        }



        /// <summary>
        /// Applies only while the status is not Invited, that is for messages sent without an
        /// established invite.
        /// </summary>
        protected virtual void DoNoneInviteMessage(SipRequest req)
        {
            if (Status != DialogStatus.Invited)
            {
                if ((LongSMSSetting)Owner.Configuration.UserSetting.LongSmsSetting == LongSMSSetting.Enable)
                {
                    req.Message.AddHeader(new SipcEventHeader("CatMsg"));
                }
            }
        }

        /// <summary>
        /// Runs at most once per dialog: the flag is set before the update, so a failure is logged
        /// and not retried. Multi-party and personal-group dialogs are skipped; an empty
        /// participant list throws and is logged.
        /// </summary>
        protected virtual void UpdateRecentBuddies()
        {
            try
            {
                if (_hasAddRecentBuddys)
                {
                    return;
                }
                _hasAddRecentBuddys = true;

                if (!IsMultiConversation && !(this is PersonalGroupDialog))
                {
                    Owner.ContactList.UpdateRecentBuddies(this.Participants[0].Contact);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException("更新最近的联系好友失败", ex);
            }
        }

        /// <summary>
        /// IsSend null skips the counting; counting needs exactly one participant; SaveConfig
        /// writes the frequency data even when nothing was counted. Multi-party and personal-group
        /// dialogs do nothing.
        /// </summary>
        public void UpdateContactFrequency(bool? IsSend, bool SaveConfig)
        {
            try
            {
                if (!IsMultiConversation && !(this is PersonalGroupDialog))
                {
                    if (IsSend.HasValue && this.Participants.Count == 1)
                    {
                        this.Owner.ContactList.UpdateContactFrequency(this.Participants[0].Contact, IsSend.Value);
                    }
                    if (SaveConfig)
                    {
                        this.Owner.ContactList.UpdateContactFrequencyConfig();
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException("更新联系人联系频度失败", ex);
            }
        }

        /// <summary>
        /// Reports the Message kept in Context as failed with the transport exception; if reporting
        /// throws, the error is logged and an RAA event record is written instead.
        /// </summary>
        protected void req_SendMessageFailed(object sender, FailedEventArgs e)
        {
            try
            {
                SipRequest req = sender as SipRequest;
                RaiseSendMessageFailed(new MessageSendFailedEventArgs(req.Context as Message, req, e.FailedException, string.Empty));
                ClientLogger.WriteGeneral("消息发送失败，" + e.Explain, req.Message.ToString());
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                string eventsLog = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                      User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "sipc", "消息发送失败");
                Owner.SoldetiaManager.Record(eventsLog);
            }
            finally
            {
                // The decrement runs whatever happened above, keeping the pending count balanced
                // with AsyncSendMessage.
                WaitingMessageResponseCount--;
            }

        }
        /// <summary>
        /// Same as req_SendMessageFailed but with no exception and the timeout text as the reason.
        /// </summary>
        protected void req_WaitResponseTimeout(object sender, EventArgs e)
        {
            try
            {
                SipRequest req = sender as SipRequest;
                RaiseSendMessageFailed(new MessageSendFailedEventArgs(req.Context as Message, req, null, StringTable.MsgWaitResponseTimeout));
                ClientLogger.WriteGeneral("消息发送超时,没有响应!", req.Message.ToString());
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                string eventsLog = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                     User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "sipc", "消息发送超时,没有响应!");
                Owner.SoldetiaManager.Record(eventsLog);
            }
            finally
            {
                WaitingMessageResponseCount--;
            }
        }

        /// <summary>
        /// Adds at most 20 stranger participants per call, counting only those not already in the
        /// chat-friend list. Example: 25 new strangers give 20 add requests and the loop stops;
        /// strangers already listed do not count.
        /// </summary>
        protected void AddChatFriends()
        {
            int addCount = 0;

            foreach (ConversationParticipant p in Participants)
            {
                if (p.Contact is Stranger)
                {
                    if (addCount >= 20)
                    {
                        break;
                    }
                    if (Owner.ContactList.ChatFriends.FindContact(p.Contact.Uri.Raw) == null)
                    {
                        addCount++;
                        Owner.ContactList.AsyncAddChatFriend(p.Contact.Uri, BizOperation);
                    }
                }
            }
        }

        /// <summary>
        /// Logs one QAC record per reply: send time, status code, "send", MsgType, elapsed
        /// milliseconds and the request's binary size, then hands the reply to
        /// DoSendMessageResponse.
        /// </summary>
        protected void sendMessage_req_FinalResponseReceived(object sender, SipResponseReceivedEventArgs e)
        {
            SipRequest req = sender as SipRequest;
            int Statuscode = e.Response.Message.StatusCode;

            // Size is the length of the request's binary form, taken from the request, not the
            // reply.
            int size = ((SipcMessage)req.Message).ToBinary().Length;
            string Ssize = size.ToString();
            TimeSpan elapsed = User.ServerTime - this.ConverRecSendTime;
            // Example: sent at 10:00:00.000 server time and answered at 10:00:00.350 gives 350.
            int value = (int)elapsed.TotalMilliseconds;
            string eventsLog = string.Format("<QAC a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\" e=\"{4}\" f=\"{5}\" />",
                this.ConverRecSendTime.ToString("yyyy-MM-dd HH:mm:ss"), Statuscode, "send", MsgType, value, Ssize);
            Owner.SoldetiaManager.Record(eventsLog);
            MsgType = string.Empty;
            DoSendMessageResponse(e, req);
        }

        /// <summary>
        /// Codes of 300 and above other than 406 are failures; codes from 200 up to 299 and 406
        /// save the message with the server's time and id; whatever path is taken, the finally
        /// block drops the pending count by one.
        /// </summary>
        protected virtual void DoSendMessageResponse(SipResponseReceivedEventArgs e, SipRequest request)
        {
            try
            {
                Message msg;
                try
                {
                    msg = request.Context as Message;
                    // 406 counts as delivered: it is only logged with a filter note and then saved
                    // like a 200.
                    if (e.Response.Message.StatusCode >= 300 && e.Response.Message.StatusCode != 406)
                    {
                        // In a one-to-one dialog, 481 resends the same content as a new IM through
                        // the contact's conversation and closes this dialog without a B request.
                        if (e.Response.Message.StatusCode == 481 && !IsMultiConversation && !(this is PersonalGroupDialog))
                        {
                            //用户已退出，发送会话消息自动升级为普通消息
                            if (Participants.Count > 0)
                            {
                                Conversation conv = Owner.ConversationManager.OpenConversation(Participants[0].Contact);
                                conv.CurrentDialog.AsyncSendIm((request.Context as Message).Content);
                                // Close(false) sends no B request and clears share contents only
                                // when offline; the return still runs the finally decrement.
                                Close(false);
                                return;
                            }
                        }
                        // The failure text comes from ConversationManager based on the reply and
                        // on whether this is multi-party.
                        string errorDes = ConversationManager.GetSendMessageErrorDes(e, IsMultiConversation, false);
                        RaiseSendMessageFailed(new MessageSendFailedEventArgs(request.Context as Message, request, null, errorDes));
                        ClientLogger.WriteGeneral(string.Format("消息发送失败:{0} {1} 【{2}】", e.Response.Message.StatusCode.ToString(), e.Response.Message.ReasonPhrase, request.Message));
                        return;
                    }
                    // A reply below 200 reaching here saves nothing; only the finally decrement
                    // runs.
                    if (e.Response.Message.StatusCode >= 200)
                    {
                        if (e.Response.Message.StatusCode == 406)
                        {
                            ClientLogger.WriteGeneral("敏感词过滤", request.Message.ToString());
                        }

                        SipResponse rep = e.Response;
                        if (rep.Message.DateHeader != null)
                        {
                            // DateTime.Now is only the out-parameter's start value; msg.Time
                            // changes only when the Date header parses.
                            DateTime time = DateTime.Now;
                            try
                            {
                                if (DateTime.TryParse(rep.Message.DateHeader.Value, out time))
                                {
                                    msg.Time = time;
                                }
                            }
                            catch { }
                        }
                        if (rep.Message.MessageIDHeader != null)
                        {
                            msg.MessageId = rep.Message.MessageIDHeader.Value;
                        }
                        // Saved after the server time and message id are applied, so the stored
                        // copy carries them.
                        msg.SaveMessage();
                    }
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                    string eventsLog = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                       User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "sipc", "消息发送失败");
                    Owner.SoldetiaManager.Record(eventsLog);
                }
            }
            finally
            {
                // Runs for every path, including the 481 resend and the failure return.
                WaitingMessageResponseCount--;
            }
        }

        protected virtual void AsyncSendBye()
        {
            // B request with a fresh CSeq; ErrorHelper attaches the failure and timeout handling,
            // and no reply handler is attached.
            SipRequest req = InnerCreateSipRequest("B", CallId, NextCSeq);
            req.Message.AddHeader(new SipcToHeader(To));
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            SendSipMessage(req);
        }

        private void AsyncSendCancel()
        {
        }

        /// <summary>
        /// Answers req with whatever CreateSipResponse builds by default; used for incoming B,
        /// cancel, M, N and IN requests.
        /// </summary>
        protected void AsyncSendResponse(SipRequest req)
        {
            ClientLogger.WriteGeneral("Dialog.AsyncSendResponse");
            SipResponse rep = CreateSipResponse(req);
            SendSipMessage(rep);
        }
        /// <summary>
        /// Explicit status response with the owner's URI as From; used for the 202 answer to a
        /// SaveHistory requirement.
        /// </summary>
        private void AsyncSendResponse(int statusCode, string reasonPhrase, SipRequest req)
        {
            SipResponse res = new SipResponse(statusCode, reasonPhrase, req);

            res.Message.AddHeader(new SipcFromHeader(Owner.Uri.Raw));
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            SendSipMessage(res);
        }

        /// <summary>
        /// A one-to-one dialog first upgrades to a temporary group and sends nothing here; in a
        /// multi-party dialog each contact gets its own S request with the AddParticipant event,
        /// and 200 replies add participants one by one.
        /// </summary>
        public virtual void AsyncInviteParticipants(List<Contact> contacts)
        {
            if (!IsMultiConversation)
            {
                //先发送一条会话提升的信令
                AsyncUpgradeConversation(contacts);
                return;
            }

            foreach (Contact contact in contacts)
            {
                SipRequest req = InnerCreateSipRequest("S", CallId, NextCSeq);
                req.Message.AddHeader(new SipcToHeader(To));
                req.Message.AddHeader(new SipcEventHeader("AddParticipant"));
                StringWriter writer = new StringWriter();
                // Body shape: a temporary-group element with this dialog's URI holding one
                // participant element with the contact's URI, wrapped by XmlHelper's request
                // envelope.
                XmlHelper.CreateXmlWriterForSipRequest(writer, null, delegate (System.Xml.XmlWriter w, object context)
                {
                    w.WriteStartElement("temporary-group");
                    w.WriteAttributeString("uri", To);
                    w.WriteStartElement("participant");
                    w.WriteAttributeString("uri", contact.Uri.Raw);
                    w.WriteEndElement();
                    w.WriteEndElement();
                });
                req.Message.Body = writer.ToString();
                req.FinalResponseReceived += (s, e) =>
                {
                    SipResponse rep = e.Response;
                    // 520 is reported with the limit-exceeded text to the business operation, or
                    // to the user when that operation has no handler.
                    if (rep.Message.StatusCode == 520)
                    {
                        Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.Conversation.MsgLimitExceeded), BizOperation);
                    }
                    //邀请人加入会话收到returncode200，此时创建participant对象
                    if (rep.Message.StatusCode == 200)
                    {
                        string body = e.Response.Message.Body;
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.LoadXml(body);
                        // The XPath is relative to the document, so it matches only when the
                        // reply's root element is participant; any other body adds nobody.
                        XmlNode node = doc.SelectSingleNode("participant");
                        if (node != null)
                        {
                            var acceptedParticipant = Owner.ContactList.FindOrCreateContact(node.Attributes["uri"].Value, BizOperation);
                            InnerAddParticipants(acceptedParticipant);
                        }
                    }
                };
                ErrorHelper.HandleSendRequestErrorAndTimeout(req);
                SendSipMessage(req);
            }
        }

        /// <summary>
        /// An empty list does nothing. The side that started the dialog creates the temporary group
        /// itself; an invited side sends an IN to the server instead.
        /// </summary>
        private void AsyncUpgradeConversation(List<Contact> contacts)
        {
            if (contacts.Count == 0)
            {
                return;
            }

            if (!IsBeInvite)
            {
                // Adds the current peer to the caller's list, so the group includes both sides;
                // the passed list is changed in place.
                if (Participants.Count > 0 && !contacts.Contains(Participants[0].Contact))
                {
                    contacts.Add(Participants[0].Contact);
                }
                CurrentConversation.AsyncCreateTemporaryGroup(contacts);
            }
            else
            {
                //提成通知发送到服务器，由服务器向originator发送sip refer 信令，再由originator创建新的临时会话，通知所有参与者转移到临时会话
                AsyncReferUpgradeConversation(contacts);
            }
        }

        private void AsyncReferUpgradeConversation(List<Contact> contacts)
        {
            // IN request whose body root is upgrade-session with one participant element per
            // contact; the reply is ignored.
            SipRequest req = InnerCreateSipRequest("IN", CallId, NextCSeq);
            req.Message.AddHeader(new SipcToHeader(To));
            StringWriter writer = new StringWriter();
            XmlHelper.CreateXmlWriterForSipMessage(writer, null, delegate (System.Xml.XmlWriter w, object context)
            {
                w.WriteStartElement("participants");
                foreach (Contact contact in contacts)
                {
                    w.WriteStartElement("participant");
                    w.WriteAttributeString("uri", contact.Uri.Raw);
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }, "upgrade-session");
            req.FinalResponseReceived += (s, e) =>
            {
            };
            req.Message.Body = writer.ToString();
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            SendSipMessage(req);
        }

        /// <summary>
        /// Returns the message whether it was sent, queued for the pending invite, or reported
        /// failed because the connection is not logged in.
        /// </summary>
        public virtual Message AsyncSendIm(string content)
        {
            Message msg = GetSendMessage(content);
            InnerSendIm(msg);
            return msg;
        }

        internal Message GetSendMessage(string content)
        {
            // Outgoing IM with the owner's display name and URI; FromSid is set from the owner's
            // URI.
            Message msg = new IMMessage(this, content, MyDisplayName, Owner.Uri.Raw, false);
            msg.FromSid = Owner.Uri.Sid.ToString();
            return msg;
        }
        /// <summary>
        /// Routes a message by state: Inviting queues it under the queue lock; a connection not
        /// LoggedIn reports failure at once without a request, so the pending count is untouched;
        /// otherwise it is sent.
        /// </summary>
        private void InnerSendIm(Message msg)
        {
            if (Status == DialogStatus.Inviting)
            {
                if (_temporaryMessages == null)
                {
                    _temporaryMessages = new List<Message>();
                }
                lock (_temporaryMessages)
                {
                    _temporaryMessages.Add(msg);
                }
                return;
            }

            if (Owner.SipConnection.State != ConnectionState.LoggedIn)
            {
                RaiseSendMessageFailed(new MessageSendFailedEventArgs(msg, null, null));
            }
            else
            {
                AsyncSendMessage(msg);
            }
        }

        public virtual void AsyncSendUserState(string state)
        {
            AsyncSendUserState(state, To);
        }
        /// <summary>
        /// A null or empty state is ignored; an invalid uri throws ArgumentException before
        /// anything is sent. The body is an is-composing root with one state element holding the
        /// text.
        /// </summary>
        public virtual void AsyncSendUserState(string state, string uri)
        {
            if (string.IsNullOrEmpty(state))
            {
                return;
            }

            IicUri u = new IicUri(uri);
            if (!u.IsValid)
            {
                // Thrown to the caller, so AsyncSendShareBackgroundAction with a bad contact URI
                // surfaces here.
                throw new ArgumentException("非法的Uri：" + uri);
            }
            SipRequest req = InnerCreateSipRequest("IN", CallId, NextCSeq);
            req.Message.AddHeader(new SipcToHeader(uri));
            StringWriter writer = new StringWriter();
            XmlHelper.CreateXmlWriterForSipMessage(writer, state, delegate (XmlWriter w, object context)
            {
                w.WriteElementString("state", context as string);
            }, "is-composing");
            req.Message.Body = writer.ToString();
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            SendSipMessage(req);
        }

        public Message AsyncSendSms(string content, AsyncBizOperation op)
        {
            return AsyncSendSms(content, true, op);
        }
        /// <summary>
        /// Sends the tag-stripped text as one SMS per participant through SMSManager; the returned
        /// message keeps the original content and the call also saves contact frequency.
        /// </summary>
        public virtual Message AsyncSendSms(string content, bool saveMessage, AsyncBizOperation op)
        {
            Message msg = new SMSMessage(this, content, MyDisplayName, Owner.Uri.Raw, false);
            content = TagParser.Create(content, false).Text;
            foreach (ConversationParticipant p in Participants)
            {
                SMSManager.AsyncSendSMS(Owner, p.Contact.Uri.Raw, content, op);
            }
            this._hasTalked = true;
            this.UpdateContactFrequency(true, true);
            return msg;
        }

        public void SetDisableSaveHistory()
        {
            AsyncEnableOrDisableSaveHistory("DisableSaveHistory");
        }
        public void SetEnableSaveHistory()
        {
            AsyncEnableOrDisableSaveHistory("SaveHistory");
        }
        /// <summary>
        /// The pending flag is set before sending; only a 200, a send failure or a timeout clears
        /// it, so 201, 202, 421 and unmatched codes leave it set until the peer's answer arrives
        /// through DoReceiveSaveHistoryResponse.
        /// </summary>
        private void AsyncEnableOrDisableSaveHistory(string method)
        {
            _hasSetEnableSaveMessage = true;
            SipRequest req = InnerCreateSipRequest("O", CallId, NextCSeq);
            req.Message.AddHeader(new SipcRequireHeader(method));
            req.Message.AddHeader(new SipcToHeader(To));
            req.Context = method;
            req.FinalResponseReceived += delegate (object sender, SipResponseReceivedEventArgs e)
            {
                int code = e.Response.Message.StatusCode;
                switch (code)
                {
                    case 200:
                        // Context holds the method string set above, so the reply decides the new
                        // value from what was asked, not from the reply's headers.
                        switch (((SipRequest)sender).Context.ToString())
                        {
                            case "SaveHistory":
                                EnableSaveHistory = true;
                                break;
                            case "DisableSaveHistory":
                                EnableSaveHistory = false;
                                break;
                        }
                        _hasSetEnableSaveMessage = false;
                        break;
                    case 201:
                        break;
                    case 202:
                        break;
                    case 421:
                        break;
                }
            };
            req.SendMessageFailed += delegate (object sender, FailedEventArgs e)
            {
                _hasSetEnableSaveMessage = false;
            };
            req.WaitResponseTimeout += delegate (object sender, EventArgs e)
            {
                _hasSetEnableSaveMessage = false;
            };
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            SendSipMessage(req);
        }

        public void AcceptEnableSaveHistory()
        {
            AsyncSendAcceptOrRefuseSaveHistory("SaveHistory");
        }
        public void RefuseEnableSaveHistory()
        {
            AsyncSendAcceptOrRefuseSaveHistory("DisableSaveHistory");
        }
        /// <summary>
        /// O request carrying the choice as a supported token; the peer handles it in
        /// DoReceiveOptions through DoReceiveSaveHistoryResponse.
        /// </summary>
        private void AsyncSendAcceptOrRefuseSaveHistory(string method)
        {
            SipRequest req = InnerCreateSipRequest("O", CallId, NextCSeq);
            req.Message.AddHeader(new SipcToHeader(To));
            req.Message.AddHeader(new SipcSupportedHeader(method));
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            SendSipMessage(req);
        }

        internal void AsyncKeepAlive()
        {
            // Keep-alive is sent as an is-composing state with the text "keep-alive"; the
            // receiver's DoReceiveStateInfo ignores it.
            AsyncSendUserState("keep-alive");
        }

        /// <summary>
        /// Does nothing unless the invite is established; the nudge also makes stranger
        /// participants chat friends.
        /// </summary>
        public void AsyncSendNudge()
        {
            if (Status != DialogStatus.Invited)
            {
                return;
            }
            AsyncSendUserState("nudge");
            AddChatFriends();
        }

        public void AsyncSendFetionShowCommand(string message)
        {
            // Requires an established invite and SupportFetionShow, which is false for multi-party
            // dialogs.
            if (Status != DialogStatus.Invited || !SupportFetionShow)
            {
                return;
            }
            ClientLogger.WriteGeneral("飞信秀", "发送飞信秀命令");
            // The receiver takes everything after the first ':' as the command text.
            AsyncSendUserState("fetion-show:" + message);
        }

        /// <summary>
        /// Marks this side as invited, then answers with each recognised feature token echoed and
        /// switched on; an acknowledgement sets Invited, while a missing acknowledgement or a send
        /// failure sets None.
        /// </summary>
        internal virtual void DoReceiveInvite(SipRequest req)
        {
            IsBeInvite = true;
            SipInviteResponse res = new SipInviteResponse(req);
            res.Message.AddHeader(new SipcFromHeader(To));
            foreach (SipcHeader header in req.Message.GetHeaders("K"))
            {
                switch (header.Value)
                {
                    case "text/html-fragment":
                        this.ContentType = MessageContentType.HtmlFragment;
                        res.Message.AddHeader(new SipcSupportedHeader("text/html-fragment"));
                        break;
                    // Echoed without changing ContentType, so a peer offering only text/plain
                    // keeps the current content type.
                    case "text/plain":
                        res.Message.AddHeader(new SipcSupportedHeader("text/plain"));
                        break;
                    case "multiparty":
                        this._allowMultiparty = true;
                        res.Message.AddHeader(new SipcSupportedHeader("multiparty"));
                        break;
                    case "nudge":
                        this.OtherSupportNudge = true;
                        res.Message.AddHeader(new SipcSupportedHeader("nudge"));
                        break;
                    case "share-background":
                        this._supportShareBackground = true;
                        res.Message.AddHeader(new SipcSupportedHeader("share-background"));
                        break;
                    case "fetion-show":
                        this.SupportFetionShow = true;
                        res.Message.AddHeader(new SipcSupportedHeader("fetion-show"));
                        break;

                }
            }
            // The answer carries this side's own session description, built like the one in
            // AsyncSendInvite.
            res.Message.Body = GetInviteSDP();
            res.AckReceived += (s, e) =>
            {
                Status = DialogStatus.Invited;
            };
            res.WaitAckTimeout += (s, e) =>
            {
                Status = DialogStatus.None;
            };
            res.SendMessageFailed += (s, e) =>
            {
                Status = DialogStatus.None;
            };
            SendSipMessage(res);
        }
        /// <summary>
        /// Answers first, then closes without sending B back; CloseByBye lets listeners tell a
        /// remote hang-up from a local one.
        /// </summary>
        protected virtual void DoReceiveBye(SipRequest req)
        {
            AsyncSendResponse(req);
            this._closeByBye = true;
            Close(false);
        }
        /// <summary>
        /// Closes only a dialog not yet established; a cancel for an Invited dialog is answered and
        /// ignored.
        /// </summary>
        private void DoReceiveCancel(SipRequest req)
        {
            AsyncSendResponse(req);
            if (Status != DialogStatus.Invited)
            {
                Close(false);
            }
        }
        /// <summary>
        /// Handles one incoming M: logs a receive record, tracks CSeq, drops it when not connected,
        /// answers, resolves and checks the sender, then shows, auto-replies to, saves and forwards
        /// the message.
        /// </summary>
        internal virtual void DoReceiveMessage(SipRequest req)
        {
            ClientLogger.WriteGeneral("Dialog.DoReceiveMessage");
            // The receive record has -1 in the code and elapsed fields and an empty type and size.
            string eventsLog = string.Format("<QAC a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\" e=\"{4}\" f=\"{5}\" />",
                 User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), -1, "reveive", "", -1, "");
            Owner.SoldetiaManager.Record(eventsLog);
            // Order tracking applies only once Invited and for this call id; a non-increasing CSeq
            // is logged with the request and processing continues.
            if (Status == DialogStatus.Invited && (req.Message.CallId.CallId == CallId))
            {
                if (req.Message.CSeq.Number > _lastReceiveCesq)
                {
                    _lastReceiveCesq = req.Message.CSeq.Number;
                }
                else
                {
                    ClientLogger.WriteGeneral("会话中收到消息的Cesq小于之前的Cesq", req.Message.ToString(), 20);
                }
            }
            if (Owner.Status != UserAccountStatus.InternetConnected)//为防止对方发来消息过多，而掉线再上线后，依然收到部分离线状态下，产生的消息
            {
                // Returning here also skips the response, so such a message is never answered.
                return;
            }
            AsyncSendResponse(req);
            this._hasTalked = true;
            var fromValue = req.Message.From.Value;
            IicUri iicUri = new IicUri(fromValue);
            // The sender is first looked up by the mobile number in its From URI;
            // GetMessageContact is the fallback, and no contact drops the message after it was
            // answered.
            var contact = Owner.ContactList.FindContactByMsisdnEx(iicUri.MobileNo);

            if (contact == null)
            {
                contact = GetMessageContact(req);
                if (contact == null)
                {
                    return;
                }
            }

            if (!CanReceiveContactMessage(contact))
            {
                return;
            }




            // The form request comes before raising because RaiseMessageReceived delivers only
            // while the conversation's form exists.
            Message msg = GetReceiveMsg(req, contact);
            DoFindConversationWindow(contact, msg);
            RaiseMessageReceived(new MessageEventArgs(msg));
            // Auto-reply runs after the received message is shown, so the reply appears after it.
            DoAutoReplay(req);
            DoSaveMessage(msg);
            DoAddChatFriend(contact);
            UpdateRecentBuddies();
            this.UpdateContactFrequency(false, false);
            DoCCToSms(req, contact);
        }

        /// <summary>
        /// Copies a received message to SMS only for a one-to-one dialog while the user is Away but
        /// not offline, the sender is not a mobile or carrier-message contact, and MessageToSMS is
        /// on; HTML bodies are stripped to text first.
        /// </summary>
        protected virtual void DoCCToSms(SipRequest req, Contact contact)
        {
            try
            {
                if (IsMultiConversation)
                {
                    return;
                }
                if (Owner.Presence.MainPresence != MainPresence.Away)
                {
                    return;
                }
                if (Owner.Presence.IsOffline)
                {
                    return;
                }
                if (contact.Type == ContactType.MobileContact || (int)contact.Type == (int)ContactType.CarrierMessage)
                {
                    return;
                }
                if (Owner.Configuration.UserSetting.ConversationSetting.MessageToSMS.Value == false)
                {
                    return;
                }
                string body = req.Message.Body;
                if (req.Message.ContentType.Value == "text/html-fragment")
                {
                    body = TagParser.Create(body, true).Text;
                }
                AsyncCCToSms(contact, body);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        /// <summary>
        /// Uses a new call id from the connection instead of the dialog's, with the dialog's next
        /// CSeq; errors are logged and recorded, never thrown.
        /// </summary>
        internal void AsyncCCToSms(Contact contact, string content)
        {
            try
            {
                long callId = Owner.SipConnection.NextCallId();
                SipRequest sipRequest = InnerCreateSipRequest("S", callId, NextCSeq);
                sipRequest.Message.AddHeader(new SipcEventHeader("CCToSms"));
                StringWriter sipMsgWriter = new StringWriter();
                XmlHelper.CreateXmlWriterForSipMessage(sipMsgWriter, null, delegate (System.Xml.XmlWriter writer, object context)
                {
                    writer.WriteStartElement("from");
                    writer.WriteAttributeString("sid", contact.Uri.Sid.ToString());
                    // The mobile-no attribute is written only when the contact has a number and
                    // its URI's mobile number is not "0".
                    if (!string.IsNullOrEmpty(contact.PersonalInfo.MobileNo) && contact.Uri.MobileNo != "0")
                    {
                        writer.WriteAttributeString("mobile-no", contact.PersonalInfo.MobileNo);
                    }

                    writer.WriteAttributeString("nickname", contact.DisplayName);
                    writer.WriteEndElement();

                    writer.WriteStartElement("msg");
                    // is-cat-sms is "1" exactly when long SMS is enabled in the user's settings.
                    writer.WriteAttributeString("is-cat-sms", ((LongSMSSetting)Owner.Configuration.UserSetting.LongSmsSetting == LongSMSSetting.Enable) ? "1" : "0");
                    writer.WriteString(content);
                    writer.WriteEndElement();
                }, "args");
                sipRequest.Message.Body = sipMsgWriter.ToString();
                sipMsgWriter.Dispose();
                ErrorHelper.HandleSendRequestErrorAndTimeout(sipRequest);
                Owner.SendSipMessage(sipRequest);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);

                string eventsLog = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                       User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "sipc", "AsyncCCToSms发送失败");
                Owner.SoldetiaManager.Record(eventsLog);
            }
        }

        /// <summary>
        /// Non-HTML bodies are normalised and passed through StringHelper.EncodString; HTML
        /// fragments are kept as received. The sender name comes from a URL-decoded SN header, else
        /// the contact's display name.
        /// </summary>
        private Message GetReceiveMsg(SipRequest req, Contact contact)
        {
            string content = req.Message.Body;
            if (req.Message.ContentType == null || req.Message.ContentType.Value != "text/html-fragment")
            {
                if (contact.Type == ContactType.OTTMobileContact)
                {
                    // Example: "ok :>" and "ok :->" both become "ok :D".
                    content = content.Replace(":>", ":D").Replace(":->", ":D");
                }
                // Tags are stripped only when no content type was sent and the sender's client
                // type is MobileApp.
                if (req.Message.ContentType == null && contact.Presence.ClientTypeType == ClientType.MobileApp)
                {
                    content = TagParser.Create(content, true).Text;
                }
                content = StringHelper.EncodString(content);
            }

            String nickName = contact.DisplayName;
            if (req.Message.SNHeader != null)
            {
                nickName = HttpWebRequestHelper.UrlDecode(req.Message.SNHeader.RawValue);

            }

            Message msg = new IMMessage(this, content, nickName, contact.Uri.Raw, true);
            msg.FromSid = contact.Uri.Sid.ToString();
            // DateTime.Now is only the out-parameter's start value; an unparsable Date leaves the
            // message's own time.
            if (req.Message.DateHeader != null)
            {
                DateTime time = DateTime.Now;
                try
                {
                    if (DateTime.TryParse(req.Message.DateHeader.Value, out time))
                    {
                        msg.Time = time;
                    }
                }
                catch { }
            }

            if (req.Message.MessageIDHeader != null)
            {
                msg.MessageId = req.Message.MessageIDHeader.Value;
            }
            return msg;
        }

        protected virtual void DoSaveMessage(Message msg)
        {
            msg.SaveMessage();
        }
        /// <summary>
        /// Blocking applies only with at most one participant; in a larger dialog a blocked
        /// contact's messages are still accepted.
        /// </summary>
        protected virtual bool CanReceiveContactMessage(Contact contact)
        {
            if (Participants.Count <= 1)
            {
                if (contact.IsBlocked)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Only when no form exists: asks the manager to find or create one with a preview. The
        /// format fills its first slot with the literal text {0}, giving "{0}:" then a line break
        /// and the tag-stripped content.
        /// </summary>
        protected virtual void DoFindConversationWindow(Contact contact, Message msg)
        {
            if (!CurrentConversation.OwnerFormCreated)
            {
                Owner.ConversationManager.RaiseFindConversationForm(_conv, contact, TagParser.Create(string.Format("{0}:\r\n{1}", "{0}", msg.Content), false).Text);
                // A pending deferred close is dropped here, so the WaitingMessageResponseCount
                // setter will not close a dialog that has just received something.
                if (_waitingClose)
                {
                    _waitingClose = false;
                }
            }
        }
        protected virtual void DoAddChatFriend(Contact contact)
        {
            if (contact is Stranger)
            {
                Owner.ContactList.AsyncAddChatFriend(contact.Uri, BizOperation);
            }
        }
        /// <summary>
        /// Sends the configured auto-reply when the user is Away with auto-reply on, the dialog is
        /// one-to-one and the incoming message is not itself an auto-reply.
        /// </summary>
        protected virtual void DoAutoReplay(SipRequest req)
        {
            bool isAutoReplay = false;
            if (req.Message.Event != null)
            {
                if (req.Message.Event.Value == "auto-reply")
                {
                    isAutoReplay = true;
                }
                else
                {
                    // N headers are inspected only when an Event header exists with another value;
                    // without any Event header the message counts as not automatic.
                    SipcHeader[] ns = req.Message.GetHeaders("N");
                    foreach (var n in ns)
                    {
                        if (n.Value == "auto-reply")
                        {
                            isAutoReplay = true;
                            break;
                        }
                    }
                }
            }


            if (Owner.Presence.MainPresence == MainPresence.Away && (bool)Owner.Configuration.UserSetting.ConversationSetting.AutoReplyEnabled)
            {
                if (Participants.Count <= 1)
                {
                    if (!isAutoReplay)
                    {
                        //自动回复
                        string[] replies = Owner.Configuration.UserSetting.AutoReplies;
                        int index = (int)Owner.Configuration.UserSetting.ConversationSetting.AutoReplyIndex;
                        // Example: three replies and index 1 sends the second; index 3 sends
                        // nothing.
                        if (replies.Length > index)
                        {
                            Message msg = GetSendMessage(StringHelper.EncodString(replies[index]));
                            // Sent with the auto-reply marker and then shown locally as if
                            // received, so the user sees what was answered.
                            this.AsyncSendMessage(msg, true);
                            RaiseMessageReceived(new MessageEventArgs(msg));
                        }

                    }
                }

            }
        }

        /// <summary>
        /// N requests are answered before handling; BN requests reach DoReceiveBeNotify directly
        /// and get no answer from this dialog.
        /// </summary>
        private void DoReceiveNotify(SipRequest req)
        {
            AsyncSendResponse(req);
            DoReceiveBeNotify(req);
        }
        /// <summary>
        /// Writes a Notify or BENotify record with time, event, call id and CSeq, then dispatches
        /// on the lower-cased Event value: group changes participants, conversation and
        /// starttransfer go to DoReceiveStartTransfer.
        /// </summary>
        internal virtual void DoReceiveBeNotify(SipRequest req)
        {
            //进行消息的记录
            DateTime dt = User.ServerTime;

            // The Event header is required here; a request without one throws on this line.
            string strNotifyType = req.Message.Event.Value;

            string strCallId = req.Message.CallId.Value;

            string strRequestNum = req.Message.CSeq.Value;
            string strLog = string.Empty;
            string strMethod = req.Message.Method;


            // For any method other than N or BN the record stays empty and an empty string is
            // recorded.
            if (string.Compare(strMethod, "N") == 0)
            {
                strLog = string.Format("<Notify t=\"{0}\" n=\"{1}\" i=\"{2}\" q=\"{3}\" />",
                   dt.ToString("yyyy-MM-dd HH:mm:ss"), strNotifyType, strCallId, strRequestNum);
            }
            else if (string.Compare(strMethod, "BN") == 0)
            {
                strLog = string.Format("<BENotify t=\"{0}\" n=\"{1}\" i=\"{2}\" q=\"{3}\" />",
                   dt.ToString("yyyy-MM-dd HH:mm:ss"), strNotifyType, strCallId, strRequestNum);
            }
            Owner.SoldetiaManager.Record(strLog);

            if (req.Message.Event != null)
            {
                switch (req.Message.Event.Value.ToLower())
                {
                    case "group":
                        DoReceiveTempGroupNotify(req);
                        break;
                    case "conversation":
                    case "starttransfer":
                        DoReceiveStartTransfer(req);
                        break;
                }
            }
        }

        /// <summary>
        /// Needs both an Authorization and a MessageID header; only the Authorization value is
        /// passed on, to the share-content dispatcher.
        /// </summary>
        private void DoReceiveStartTransfer(SipRequest req)
        {
            if (req.Message.Authorization != null && req.Message.MessageIDHeader != null)
            {
                string credential = req.Message.Authorization.Value;//userconfig="tfsip:....." userid="tel:...." credential="...." p2p-supported="1"
                ScV2Dispatcher.OnTcpRelayAuthReceived(credential);

            }
        }

        private void CreateChannelCallback(IDataChannel channel, bool successed, Exception failedEx)
        {
        }

        /// <summary>
        /// Same call-id and From/To filter as Owner_SipRequestReceived, but the request goes
        /// straight to DoReceiveBeNotify, outside the receive lock and without an answer.
        /// </summary>
        private void Owner_SipNotifyReceived(object sender, SipRequestReceivedEventArgs e)
        {
            if (e.Request.Message.CallId.CallId != CallId)
            {
                return;
            }
            if (e.Request.Message.From != null)
            {
                if (e.Request.Message.From.Value != To &&
                    e.Request.Message.From.Value != Owner.Uri.Raw)
                {
                    return;
                }
            }

            if (e.Request.Message.To != null)
            {
                if (e.Request.Message.To.Value != To &&
                      e.Request.Message.To.Value != Owner.Uri.Raw)
                {
                    return;
                }
            }

            DoReceiveBeNotify(e.Request);
        }

        /// <summary>
        /// Each child of the root is a group node with a type attribute; each of its children names
        /// a contact by its first attribute. Type "UserEntered" adds the contact as a participant,
        /// any other type removes it.
        /// </summary>
        private void DoReceiveTempGroupNotify(SipRequest req)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(req.Message.Body);

            foreach (XmlNode root in doc.DocumentElement.ChildNodes)
            {
                foreach (XmlNode node in root.ChildNodes)
                {
                    string uri = node.Attributes[0].Value;
                    var contact = Owner.ContactList.FindOrCreateContact(uri, new AsyncBizOperation());
                    if (contact != null)
                    {
                        if (root.Attributes["type"].Value == "UserEntered")
                        {
                            InnerAddParticipants(contact);
                        }
                        else
                        {
                            Participants.Remove(contact);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The body's root element name picks the handler; the answer is sent in finally, even
        /// after an exception, unless the share-content handler passed the request to the
        /// dispatcher.
        /// </summary>
        private void DoReceiveInfo(SipRequest req)
        {
            bool sendResponse = true;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(req.Message.Body);
                // Resolved once for every kind of info; is-composing handling drops null contacts
                // itself.
                Contact contact = GetMessageContact(req);
                switch (doc.DocumentElement.Name)
                {
                    case "is-composing":
                        DoReceiveStateInfo(doc, contact);
                        break;
                    case "upgrade-session":
                        DoReceiveReferInfo(doc, contact);
                        break;
                    case "action":
                        DoReceiveActionInfo(doc, contact);
                        break;
                    case "share-content":
                        sendResponse = DoReceiveShareContentInfo(doc, contact, req);
                        break;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                string eventsLog = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                       User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "sipc", "接收信息(DoReceiveInfo)发生错误");
                Owner.SoldetiaManager.Record(eventsLog);
            }
            finally
            {
                if (sendResponse)
                {
                    AsyncSendResponse(req);
                }
            }


        }


        /// <summary>
        /// Only action type share-content is handled; other types are answered and ignored.
        /// </summary>
        private void DoReceiveActionInfo(XmlDocument doc, Contact contact)
        {
            if (doc.DocumentElement.Attributes["type"].Value == "share-content")
            {
                DoReceiveShareContent(doc, contact);
            }
            else
            {
                return;
            }

        }

        /// <summary>
        /// url, id and reason come from the root's first child, the action from the root. Only
        /// accept can return false; an unknown action is answered and ignored.
        /// </summary>
        private bool DoReceiveShareContentInfo(XmlDocument doc, Contact contact, SipRequest req)
        {
            string url = XmlHelper.ReadXmlAttributeString(doc.DocumentElement.FirstChild, "url");
            string id = string.Empty;
            if (doc.DocumentElement.FirstChild.Attributes["id"] != null)
            {
                id = doc.DocumentElement.FirstChild.Attributes["id"].Value;
            }
            string reason = string.Empty;
            if (doc.DocumentElement.FirstChild.Attributes["reason"] != null)
            {
                reason = doc.DocumentElement.FirstChild.Attributes["reason"].Value;
            }

            string action = doc.DocumentElement.Attributes["action"].Value;
            switch (action)
            {

                case "cancel":
                    DoReceiveShareContentCancelInfo(url, id, reason, contact);
                    break;
                case "accept":
                    long complete = 0;
                    if (doc.DocumentElement.FirstChild.Attributes["completesize"] != null)
                    {
                        // A completesize that is not a number throws; DoReceiveInfo logs it and
                        // still answers.
                        complete = Int64.Parse(doc.DocumentElement.FirstChild.Attributes["completesize"].Value);
                    }
                    return DoReceiveShareContentAcceptInfo(url, id, complete, req);
                case "reconnect":
                    string operate = XmlHelper.ReadXmlAttributeString(doc.DocumentElement.FirstChild, "operate");
                    DoReceiveShareContentReConnectInfo(url, id, operate);
                    break;
                case "complete":
                    DoReceiveShareContentCompleteInfo(url, id);
                    break;
                case "ready":
                case "start":
                    // ready and start need an id on the first child; a missing one throws and is
                    // logged by DoReceiveInfo.
                    string shareContentId = doc.DocumentElement.FirstChild.Attributes["id"].Value;
                    ShareContentInfoEventArgs e = new ShareContentInfoEventArgs(contact, shareContentId, action);
                    RaiseShareContentInfoReceived(e);
                    break;
            }
            return true;
        }

        /// <summary>
        /// The transfer is looked up by id, else by URL. A matching sent file with several
        /// receivers takes precedence: direct-send images are ignored, others show a failure
        /// message. Otherwise the transfer is cancelled, with failure raised when reason is
        /// "failed".
        /// </summary>
        private void DoReceiveShareContentCancelInfo(string url, string id, string reason, Contact contact)
        {
            ShareContent sc = null;
            if (!string.IsNullOrEmpty(id))
            {
                sc = FindShareContentByID(id);
            }
            else if (!string.IsNullOrEmpty(url))
            {
                sc = FindShareContentByUrl(url);
            }

            ShareContentRecord sentFile = null;
            foreach (var s in sentFiles)
            {
                if (s.DownloadUrl == url && s.HasMultiReceivers)
                {
                    sentFile = s;
                    break;
                }
            }
            if (sentFile != null)
            {
                if (sentFile.FileType == ShareContentFileType.DirectSendImage)
                {
                    return;
                }

                //防止误杀主动发送的文件
                DoReceiveShareContentFailed(url, reason, contact, sentFile);
                return;
            }
            if (sc != null)
            {
                sc.IsCancelledByOther = true;
                sc.ReasonOfCancel = reason;
                if (reason == "failed")
                {
                    sc.CancelAndRaiseFailed(string.Empty);
                }
                else
                {
                    sc.CancelShareContent(ShareContentCancelReason.Cancel);
                }
            }

        }
        /// <summary>
        /// Only an upload with operate "p2ptorelay" (spaces trimmed) reacts: it leaves the
        /// dispatcher and switches to relay; everything else is ignored.
        /// </summary>
        private void DoReceiveShareContentReConnectInfo(string url, string id, string operate)
        {
            ShareContent sc = null;
            if (!string.IsNullOrEmpty(id))
            {
                sc = FindShareContentByID(id);
            }
            else if (!string.IsNullOrEmpty(url))
            {
                sc = FindShareContentByUrl(url);
            }
            if (sc != null && sc is UploadShareContent
                && operate != null && operate.Trim() == "p2ptorelay")
            {
                this.ScV2Dispatcher.RemoveShareContent(sc, true);
                ((UploadShareContent)sc).ConvertP2pToRelay();
            }
        }

        /// <summary>
        /// Only uploads are marked complete; a matching download is left alone.
        /// </summary>
        private void DoReceiveShareContentCompleteInfo(string url, string id)
        {
            ShareContent sc = null;
            if (!string.IsNullOrEmpty(id))
            {
                sc = FindShareContentByID(id);
            }
            else if (!string.IsNullOrEmpty(url))
            {
                sc = FindShareContentByUrl(url);
            }
            if (sc != null && sc is UploadShareContent)
            {
                sc.IsCompleted = true;
                sc.RaiseShareContentComplete();
            }
        }

        /// <summary>
        /// Shows a failed share-content message only with a known contact, a non-empty reason and
        /// an existing form; since the form must exist, DoFindConversationWindow does nothing here.
        /// Reason "cancel" picks the cancelled text, any other reason the failed text.
        /// </summary>
        private void DoReceiveShareContentFailed(string url, string reason, Contact contact, ShareContentRecord sentFile)
        {
            if (contact == null || string.IsNullOrEmpty(reason) || !CurrentConversation.OwnerFormCreated)
            {
                return;
            }
            string content;
            if (reason == "cancel")
            {

                content = string.Format(StringTable.Conversation.MsgReceiveFileCancelled, StringHelper.EncodString(contact.DisplayName), sentFile.FileName);
            }
            else
            {

                content = string.Format(StringTable.Conversation.MsgReceiveFileFailed, StringHelper.EncodString(contact.DisplayName), sentFile.FileName);
            }

            ShareContentMessage msg = new ShareContentMessage(this, content, contact.DisplayName, url, true);
            msg.IsFailed = true;
            DoFindConversationWindow(contact, msg);
            RaiseMessageReceived(new MessageEventArgs(msg));

        }

        /// <summary>
        /// 处理收到的文件接受信息,
        /// 交由ScV2调度处理时返回false（不直接回复响应），否则返回true
        /// </summary>
        /// <param name="url"></param>
        /// <param name="id"></param>
        /// <param name="complete"></param>
        /// <param name="req"></param>
        /// <returns></returns>
        private bool DoReceiveShareContentAcceptInfo(string url, string id, long complete, SipRequest req)
        {
            // Unlike the other info handlers this looks up by URL first and by id only without a
            // URL; only uploads are matched.
            UploadShareContent sc = null;
            if (!string.IsNullOrEmpty(url))
            {
                sc = FindShareContentByUrl(url) as UploadShareContent;
            }
            else if (!string.IsNullOrEmpty(id))
            {
                sc = FindShareContentByID(id) as UploadShareContent;
            }
            if (sc != null)
            {
                sc.LastTimeCompleteSize = complete;

                // In dispatcher mode the dispatcher owns the request and its answer, hence false,
                // which stops DoReceiveInfo from answering.
                if (sc.PlayInScV2Mode)
                {
                    ScV2Dispatcher.StartAsSender(sc, req);
                    return false;
                }
                sc.StartTransfer();
            }
            return true;
        }

        /// <summary>
        /// Only a one-to-one dialog reacts: URIs from the first child's children become contacts,
        /// and AsyncInviteParticipants, seeing a one-to-one dialog, upgrades to a temporary group.
        /// </summary>
        private void DoReceiveReferInfo(XmlDocument doc, Contact contact)
        {
            if (!IsMultiConversation)
            {
                XmlNodeList nodes = doc.DocumentElement.ChildNodes[0].ChildNodes;
                if (nodes.Count > 0)
                {
                    List<Contact> contacts = new List<Contact>();
                    for (int i = 0; i < nodes.Count; i++)
                    {
                        Contact c = Owner.ContactList.FindOrCreateContact(nodes[i].Attributes[0].Value, BizOperation);
                        contacts.Add(c);
                    }
                    AsyncInviteParticipants(contacts);
                }
            }
        }

        /// <summary>
        /// Drops states from unknown or blocked senders. "nudge" must match exactly; fetion-show
        /// and share-background are prefixes; any other text, such as keep-alive, is ignored.
        /// </summary>
        private void DoReceiveStateInfo(XmlDocument doc, Contact contact)
        {
            try
            {
                if (contact == null)
                {
                    return;
                }
                if (!CanReceiveContactMessage(contact))
                {
                    return;
                }

                XmlNode node = doc.SelectSingleNode("//state");
                if (node == null)
                {
                    return;
                }

                string info = node.InnerText;
                if (string.IsNullOrEmpty(info))
                {
                    return;
                }

                if (info.Equals("nudge"))
                {
                    DoReciveNudgeInfo(contact);
                }
                else if (info.StartsWith("fetion-show"))
                {
                    DoReceiveFetionShowCommand(contact, info);
                }
                else if (info.StartsWith("share-background"))
                {
                    DoReceiveShareBackground(contact, info);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Requests a form with the nudge text when none exists, raises ReceiveNudgeRequest with a
        /// new participant object for the sender, and makes a stranger a chat friend.
        /// </summary>
        private void DoReciveNudgeInfo(Contact contact)
        {
            try
            {
                if (!CurrentConversation.OwnerFormCreated)
                {
                    Owner.ConversationManager.RaiseFindConversationForm(_conv, contact, string.Format(StringTable.Conversation.MsgNudgeReceive, contact.DisplayName));
                }

                RaiseReceiveNudgeRequest(new ParticipantEventArgs(new ConversationParticipant(contact, this)));
                DoAddChatFriend(contact);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                string eventsLog = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                    User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "sipc", "添加聊友发生错误");
                Owner.SoldetiaManager.Record(eventsLog);
            }
        }

        /// <summary>
        /// First pass: the first K token ShareContent, SaveHistory or DisableSaveHistory picks its
        /// handler and ends processing. Otherwise content-type tokens are negotiated; with none, a
        /// SaveHistory or DisableSaveHistory requirement is handled, and anything else gets 420 Bad
        /// Extension.
        /// </summary>
        protected virtual void DoReceiveOptions(SipRequest req)
        {
            foreach (SipcHeader header in req.Message.GetHeaders("K"))
            {
                switch (header.Value)
                {
                    case "ShareContent":
                        DoReceiveShareContentOption(req);
                        return;
                    case "SaveHistory":
                    case "DisableSaveHistory":
                        DoReceiveSaveHistoryResponse(req);
                        return;
                }
            }

            // 处理Supported信息
            {
                bool supportsHtml = false, supportsPlain = false;

                foreach (SipcHeader header in req.Message.GetHeaders("K"))
                {
                    switch (header.Value)
                    {
                        case "text/html-fragment":
                            supportsHtml = true;
                            break;
                        case "text/plain":
                            supportsPlain = true;
                            break;
                    }
                }

                // HTML wins when both are offered. Example: only text/plain sets TextPlain and
                // echoes text/plain; both set HtmlFragment and echo both tokens.
                if (supportsHtml || supportsPlain)
                {
                    SipResponse resp = CreateSipResponse(req);
                    if (supportsHtml)
                    {
                        this.ContentType = MessageContentType.HtmlFragment;
                        resp.Message.AddHeader(new SipcSupportedHeader("text/html-fragment"));
                    }
                    else
                    {
                        this.ContentType = MessageContentType.TextPlain;
                    }

                    if (supportsPlain)
                    {
                        resp.Message.AddHeader(new SipcSupportedHeader("text/plain"));
                    }
                    SendSipMessage(resp);
                }
                else
                {
                    // 处理Require信息
                    foreach (SipcHeader header in req.Message.GetHeaders("RQ"))
                    {
                        switch (header.Value)
                        {
                            case "SaveHistory":
                            case "DisableSaveHistory":
                                DoReceiveSaveHistoryOption(req);
                                return;
                        }
                    }

                    {
                        SipResponse resp = Owner.CreateSipResponse(req, 420, "Bad Extension");
                        SendSipMessage(resp);
                    }
                }
            }
        }

        private void DoReceiveSupportHtmlRequire(SipRequest req)
        {
            ContentType = MessageContentType.HtmlFragment;

            SipResponse resp = CreateSipResponse(req);
            resp.Message.AddHeader(new SipcSupportedHeader("text/html-fragment"));
            SendSipMessage(resp);
        }


        /// <summary>
        /// The peer's answer to this side's save-history request; ignored without a sender contact.
        /// It clears the pending flag, and DisableSaveHistory also shows a stop-saving notice.
        /// </summary>
        private void DoReceiveSaveHistoryResponse(SipRequest req)
        {
            Contact c = GetMessageContact(req);
            if (c == null)
            {
                return;
            }
            _hasSetEnableSaveMessage = false;
            if (req.Message.SupportedHeader.Value == "DisableSaveHistory")
            {
                EnableSaveHistory = false;
                string msgContent = string.Format(StringTable.Conversation.MsgContactStopSaveMessage, c.DisplayName);

                Message msg = new EnableSaveHistoryMessage(this, msgContent);
                RaiseMessageReceived(new MessageEventArgs(msg));
            }
            else if (req.Message.SupportedHeader.Value == "SaveHistory")
            {
                EnableSaveHistory = true;
            }
        }
        /// <summary>
        /// A DisableSaveHistory requirement is granted at once and echoed. A SaveHistory
        /// requirement gets 202 in one-to-one dialogs and goes to the UI, whose choice returns
        /// through AcceptEnableSaveHistory or RefuseEnableSaveHistory.
        /// </summary>
        private void DoReceiveSaveHistoryOption(SipRequest req)
        {
            Contact c = GetMessageContact(req);
            if (c == null)
            {
                return;
            }
            if (req.Message.RequireHeader.Value == "DisableSaveHistory")
            {
                SipResponse res = CreateSipResponse(req);
                res.Message.Headers.Add(new SipcSupportedHeader("DisableSaveHistory"));
                EnableSaveHistory = false;
                SendSipMessage(res);

            }
            else if (req.Message.RequireHeader.Value == "SaveHistory")
            {
                if (!IsMultiConversation)
                {
                    AsyncSendResponse(202, "Accepted", req);
                }
                RaiseEnableSaveHistoryByContact(new EnableSaveMessageEventArgs(c));
            }
        }
        /// <summary>
        /// Reads the other side's share-content option: root id, caps modes and max-size, and
        /// client outer-ip, inner-ip and port. Empty bodies and any parse error give null.
        /// </summary>
        internal ShareContent.OtherSideOption ParserEndPoints(string body)
        {
            try
            {
                if (string.IsNullOrEmpty(body))
                {
                    return null;
                }

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(body);
                XmlNode shareProp = doc.DocumentElement;
                XmlNode caps = shareProp.SelectSingleNode("caps");
                XmlNode client = shareProp.SelectSingleNode("client");
                var opt = new ShareContent.OtherSideOption();
                if (shareProp.Attributes["id"] != null)
                {
                    opt.Id = shareProp.Attributes["id"].Value;
                }
                if (caps != null)
                {
                    opt.Modes = caps.Attributes["modes"].Value;
                    try
                    {
                        // max-size is in KB. Example: "2048" gives 2097152 bytes; "3000000" would
                        // be 3072000000, overflows and becomes int.MaxValue.
                        opt.MaxSize = checked(int.Parse(caps.Attributes["max-size"].Value) * 1024);
                    }
                    catch (OverflowException)
                    {
                        opt.MaxSize = int.MaxValue;
                    }
                }

                if (client != null)
                {
                    var sOuterIP = XmlHelper.ReadXmlAttributeString(client, "outer-ip");
                    var sInnerIP = XmlHelper.ReadXmlAttributeString(client, "inner-ip");
                    opt.Port = XmlHelper.ReadXmlAttributeString(client, "port");
                    AllEndPoints endPoints = new AllEndPoints();
                    // outer-ip must be ip:port; without a colon the outer endpoint stays unset.
                    if (sOuterIP.IndexOf(":") > -1)
                    {
                        endPoints.OuterEndPoint = new System.Net.IPEndPoint(System.Net.IPAddress.Parse(sOuterIP.Split(':')[0]),
                            Convert.ToInt32(sOuterIP.Split(':')[1]));
                    }
                    // inner-ip is read only if it contains ';'. Example: "ip:port;" yields one
                    // endpoint, "ip:port" alone yields none; WriteDownloadOptionXmlContent always
                    // ends each entry with ';'.
                    if (sInnerIP.IndexOf(";") > -1)
                    {
                        var arrsInnerIP = sInnerIP.Split(';');
                        endPoints.InnerEndPoints = new List<System.Net.IPEndPoint>();
                        foreach (var ip in arrsInnerIP)
                        {
                            if (!string.IsNullOrEmpty(ip.Trim()) && ip.IndexOf(":") > -1)
                            {
                                endPoints.InnerEndPoints.Add(new System.Net.IPEndPoint(System.Net.IPAddress.Parse(ip.Split(':')[0]),
                              Convert.ToInt32(ip.Split(':')[1])));
                            }
                        }
                    }
                    opt.EndPorints = endPoints;
                }
                return opt;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                return null;
            }
        }
        /// <summary>
        /// Answers a file offer: picks a transfer mode both sides support, creates the download,
        /// reads any fileinfo child, and responds with this side's option. Requires at least one
        /// participant, since the first one is the peer.
        /// </summary>
        private void DoReceiveShareContentOption(SipRequest req)
        {
            if (req == null)
            {
                return;
            }

            DownLoadShareContent download = null;
            ShareContentType type = Configuration.FixedClientSetting.ShareContentType;
            var otherOption = ParserEndPoints(req.Message.Body);
            P2PSessionFinder finder = new P2PSessionFinder(Participants[0].Contact.Uri.Sid, Participants[0].Contact.InternalId, false);

            if (otherOption != null)
            {
                // P2P v2 or PC-flow v2 is preferred when both sides allow it and creates a
                // download bound to the P2P finder; relay v2 is the fallback; with neither, no
                // download is created.
                if (otherOption.SupportP2PV2 && ((type & ShareContentType.P2PMask) != ShareContentType.None)
                     || otherOption.SupportPcFlowV2 && ((type & ShareContentType.PCLargeFile) != ShareContentType.None))
                {
                    download = new DownLoadShareContent(this, Participants[0].Contact, otherOption.Id, finder, otherOption, finder.RemotePeer);
                    ShareContents.Add(download, false);
                }
                else if (otherOption.SupportRelayV2 && ((type & ShareContentType.Relay) != ShareContentType.None))
                {
                    download = new DownLoadShareContent(this, Participants[0].Contact, otherOption.Id, otherOption);
                    ShareContents.Add(download, false);
                }
                // A blocked peer's download is removed and the offer gets no response.
                if (this.Participants[0].Contact.IsBlocked)
                {
                    this.ShareContents.Remove(download);
                    return;
                }

                if (download != null)
                {
                    download.HasMultiReceivers = IsMultiConversation;
                    download.OriginalTo = To;
                }
                #region SupportPcFlowV2

                try
                {
                    if (!string.IsNullOrEmpty(req.Message.Body))
                    {
                        string uri = To;
                        Contact c = Owner.ContactList.FindOrCreateContact(uri, BizOperation);
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.LoadXml(req.Message.Body);
                        XmlNode root = doc.DocumentElement;
                        XmlNode node = root.SelectSingleNode("fileinfo");
                        if (node != null && download != null)
                        {
                            // The document is reloaded with only the fileinfo element, so
                            // DoReceiveShareContent sees fileinfo as its root.
                            doc.LoadXml(node.OuterXml);
                            DoReceiveShareContent(doc, c);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                }
                #endregion
                #region 拒绝服务设计的危险
                // The PC-flow path answers at once on this thread and then stores local endpoints
                // and marks the response; all other offers are answered from the thread pool.
                if (otherOption.SupportPcFlowV2 && ((type & ShareContentType.PCLargeFile) != ShareContentType.None))
                {
                    SipResponse response = CreateSipResponse(req);

                    StringWriter bodyWriter = new StringWriter();
                    XmlHelper.CreateXmlWriterForSipMessage(bodyWriter, download,
                        (w, context) => WriteDownloadOptionXmlContent(w, context), "share-content");
                    response.Message.Body = bodyWriter.ToString();
                    SendSipMessage(response);

                    if (download != null)
                    {
                        download.MyEndPoints = finder.GetLocalEndpoints();
                        download.SetHadResponse();
                    }
                }
                else
                {
                    // Endpoint gathering, the TCP attempt, the answer and the one-second pause run
                    // on a pool thread, off the thread holding the receive lock.
                    ThreadPool.QueueUserWorkItem(delegate
                    {
                        if (otherOption != null && download != null && otherOption.SupportP2PV2 &&
                                    ((type & ShareContentType.P2PMask) != ShareContentType.None))
                        {
                            var local = finder.GetLocalEndpoints();

                            if (local != null)
                            {
                                download.MyEndPoints = local;

                                download.TryTcpConnect();
                            }
                        }

                        SipResponse response = CreateSipResponse(req);

                        StringWriter bodyWriter = new StringWriter();
                        XmlHelper.CreateXmlWriterForSipMessage(bodyWriter, download,
                            (w, context) => WriteDownloadOptionXmlContent(w, context), "share-content");
                        response.Message.Body = bodyWriter.ToString();
                        SendSipMessage(response);
                        // SetHadResponse is called only a second after the answer was sent.
                        System.Threading.Thread.Sleep(1000);
                        if (download != null)
                        {
                            download.SetHadResponse();
                        }
                    });
                }
                #endregion
            }
        }
        /// <summary>
        /// Needs a positive numeric port and parsed endpoints; each inner address and, when
        /// present, the outer address are paired with that one port and added as TCP candidates of
        /// the remote peer.
        /// </summary>
        private static void ProcessTcpOption(ShareContent.OtherSideOption option, P2PSessionFinder finder)
        {
            int port;
            if (!int.TryParse(option.Port, out port) || port <= 0)
            {
                return;
            }

            if (option.EndPorints == null)
            {
                return;
            }

            if (option.EndPorints.InnerEndPoints != null)
            {
                foreach (var inner in option.EndPorints.InnerEndPoints)
                {
                    finder.RemotePeer.CandidateTcpEndPoints.Add(new System.Net.IPEndPoint(inner.Address, port));
                }
            }
            if (option.EndPorints.OuterEndPoint.Address == null)
            {
                return;
            }
            finder.RemotePeer.CandidateTcpEndPoints.Add(new System.Net.IPEndPoint(option.EndPorints.OuterEndPoint.Address, port));
        }
        /// <summary>
        /// Writes this side's option in the form ParserEndPoints reads: id when known, caps with
        /// modes and max-size in KB, and client with outer-ip, ';'-terminated inner-ip entries and
        /// the LAN listener's port.
        /// </summary>
        private void WriteDownloadOptionXmlContent(System.Xml.XmlWriter writer, object context)
        {
            DownLoadShareContent download = context as DownLoadShareContent;

            ShareContent.OtherSideOption option = null;
            AllEndPoints local = null;
            if (download != null)
            {
                option = download.OtherSideSharedContentOption;
                local = download.MyEndPoints;
            }
            if (option != null)
            {
                writer.WriteAttributeString("id", option.Id);
            }
            writer.WriteStartElement("caps");
            if (EnvHelper.DynamicGifCtlRegistered)
            {
                // modes is filled only when DynamicGifCtlRegistered is true; otherwise it is
                // written empty.
                writer.WriteAttributeString("modes", ConversationManager.GetShareContentOptionString());
            }
            else
            {
                writer.WriteAttributeString("modes", string.Empty);
            }

            // Example: a MaxRelaySize of 10485760 bytes is written as "10240", which the other
            // side multiplies back by 1024.
            writer.WriteAttributeString("max-size", (Owner.Configuration.SystemSetting.FileShareSetting.MaxRelaySize / 1024).ToString());
            writer.WriteEndElement();

            writer.WriteStartElement("client");
            StringBuilder inner = new StringBuilder();
            if (local != null)
            {
                foreach (var ip in local.InnerEndPoints)
                {
                    inner.Append(EndPointToString(ip) + ";");
                }
            }
            writer.WriteAttributeString("outer-ip", local == null ? string.Empty : EndPointToString(local.OuterEndPoint));
            writer.WriteAttributeString("inner-ip", local == null ? string.Empty : inner.ToString());
            writer.WriteAttributeString("port", P2PManager.Instace.LanPeerListener.TcpListenPort.ToString());

            writer.WriteEndElement();
        }

        /// <summary>
        /// Gives "address:port", or an empty string for null or on any exception.
        /// </summary>
        internal string EndPointToString(System.Net.IPEndPoint point)
        {
            try
            {
                if (point == null)
                {
                    return string.Empty;
                }
                return point.Address + ":" + point.Port;
            }
            catch
            {
                return string.Empty;
            }
        }


        /// <summary>
        /// Expects the root's first child to carry the transmit type and the second the file's
        /// size, url and name (id, md5, file-type and p2ptorelay optional), with an optional third
        /// child holding a base64 preview. It ends by sending accept info for every offer that
        /// passes the checks.
        /// </summary>
        private void DoReceiveShareContent(XmlDocument doc, Contact contact)
        {
            if (contact.IsBlocked && !IsMultiConversation)
            {
                return;
            }
            XmlNode root = doc.DocumentElement;
            // Enum.Parse ignores case; an unknown type name throws, which the callers' catch
            // blocks log.
            ShareContentTransmitType type = (ShareContentTransmitType)Enum.Parse(typeof(ShareContentTransmitType), root.ChildNodes[0].Attributes["type"].Value, true);
            string md5 = string.Empty;
            string id = string.Empty;
            string base64String = string.Empty;
            bool isP2PToRelay = false;
            // A size above int.MaxValue throws OverflowException, logged by the callers.
            int size = int.Parse(root.ChildNodes[1].Attributes["size"].Value);
            string url = root.ChildNodes[1].Attributes["url"].Value;
            string name = root.ChildNodes[1].Attributes["name"].Value;
            if (root.ChildNodes[1].Attributes["id"] != null)
            {
                id = root.ChildNodes[1].Attributes["id"].Value;
            }
            if (root.ChildNodes[1].Attributes["md5"] != null)
            {
                md5 = root.ChildNodes[1].Attributes["md5"].Value;
            }
            ShareContentFileType fileType = ShareContentFileType.Unknown;
            if (root.ChildNodes[1].Attributes["file-type"] != null)
            {
                string fileTypeName = root.ChildNodes[1].Attributes["file-type"].Value;
                if (fileTypeName == "direct-send-image")
                {
                    fileType = ShareContentFileType.DirectSendImage;
                }
            }
            if (root.ChildNodes[1].Attributes["p2ptorelay"] != null)
            {
                isP2PToRelay = root.ChildNodes[1].Attributes["p2ptorelay"].Value == "1";
            }
            // XmlNodeList's indexer gives null past the end, so a missing third child leaves the
            // preview empty.
            if (root.ChildNodes[2] != null)
            {
                base64String = root.ChildNodes[2].InnerText;
            }

            if (!string.IsNullOrEmpty(name))
            {
                try
                {
                    var forbiddenTypes = Owner.Configuration.SystemSetting.FileShareSetting.ForbiddenShareContentType;
                    forbiddenTypes += ",lnk";
                    // Example: a setting "exe;bat" becomes "exe;bat,lnk" and splits into exe, bat
                    // and lnk, so "a.LNK" is refused.
                    var arr = forbiddenTypes.ToLower().Split(new[] { ',', ';' });
                    if (Array.IndexOf(arr, Path.GetExtension(name).Replace(".", string.Empty).ToLower()) >= 0)
                    {
                        ClientLogger.WriteGeneral("接收到不符合格式的文件");
                        var sc = FindShareContentByID(id);
                        if (sc is DownLoadShareContent)
                        {
                            sc.CancelShareContent();
                        }
                        return;
                    }
                }
                catch
                {

                }
            }
            if (fileType == ShareContentFileType.DirectSendImage)
            {
                // A direct-send image whose file name already exists in the default image folder
                // is cancelled as ImageExist; only a download already known by id is cancelled.
                if (foundLocalImage(name))
                {
                    DownLoadShareContent download = FindShareContentByID(id) as DownLoadShareContent;
                    if (download != null)
                    {
                        download.FileType = fileType;
                        download.ReasonOfCancel = "image-exist";
                        download.CancelShareContent(ShareContentCancelReason.ImageExist);
                    }

                    return;
                }
            }

            // Without a form, direct-send images are cancelled outright; other files request a
            // form with a receive notice.
            if (!CurrentConversation.OwnerFormCreated)
            {
                if (fileType == ShareContentFileType.DirectSendImage)
                {
                    ShareContent sc = FindShareContentByID(id);
                    sc.CancelShareContent();

                    return;
                }
                Owner.ConversationManager.RaiseFindConversationForm(_conv, contact, string.Format(StringTable.Conversation.MsgReceiveShareContent, "{0}", name));
            }
            DownLoadShareContent fileShare = null;
            if (!string.IsNullOrEmpty(id))
            {
                ShareContent sc = FindShareContentByID(id);
                if (sc is DownLoadShareContent)
                {
                    fileShare = sc as DownLoadShareContent;
                    if (isP2PToRelay)
                    {//此处对应收发双方P2P失败后的处理。移除上次P2P产生的传输对象，
                        //接收传输模式改为relay，等待接收Relay的传输进度信息;发送方发Accept出错 code 1005,
                        this.ScV2Dispatcher.RemoveShareContent(sc, true);

                        fileShare.CloseP2PTransport();
                    }
                    fileShare.FileName = name;
                    fileShare.FileSize = size;
                    fileShare.DownLoadUrl = url;
                    fileShare.Transmittype = type;
                    fileShare.PreviewImageBase64String = base64String;
                    GenerateaShareContentInfo(md5, size, name, fileShare);
                    fileShare.FileType = fileType;

                    // Only the first offer per id is announced, under the id list lock;
                    // direct-send images then start downloading automatically.
                    if (!isP2PToRelay)
                    {
                        lock (_shareContentsId)
                        {
                            if (!_shareContentsId.Contains(id))
                            {
                                RaiseAddShareContent(new ShareContentEventArgs(sc));
                                DoAddChatFriend(contact);
                                this._shareContentsId.Add(id);
                                if (fileType == ShareContentFileType.DirectSendImage)
                                {
                                    AutoReceiveFile(name, sc as DownLoadShareContent);
                                }
                            }
                        }
                    }
                    else
                    {
                        fileShare.P2pFailedToRelay = true;
                        ClientLogger.WriteGeneral("P2P", "发送方P2P失败  尝试用Relay方式重新下载文件-" + fileShare.FileName, 10);
                    }
                }
            }

            // No id, or an id not yet held, creates a new download; without an id a GUID stands
            // in.
            if (fileShare == null)
            {
                if (string.IsNullOrEmpty(id))
                {
                    id = Guid.NewGuid().ToString();
                }
                fileShare = new DownLoadShareContent(this, contact, id, url, name, size, type);
                GenerateaShareContentInfo(md5, size, name, fileShare);
                fileShare.PreviewImageBase64String = base64String;
                fileShare.HasMultiReceivers = IsMultiConversation;
                fileShare.FileType = fileType;
                // Added with true, so ShareContentCollection raises no AddShareContent for it.
                this.ShareContents.Add(fileShare, true);
                if (fileType == ShareContentFileType.DirectSendImage)
                {
                    AutoReceiveFile(name, fileShare);
                }
            }

            // Registers ids of newly created and relay-switched downloads, adding the sender as
            // chat friend once per id.
            lock (_shareContentsId)
            {
                if (!_shareContentsId.Contains(id))
                {
                    DoAddChatFriend(contact);
                    _shareContentsId.Add(id);
                }
            }

            fileShare.SendAcceptInfo();

        }

        /// <summary>
        /// 接收直接发送的闪传文件
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="download"></param>
        private void AutoReceiveFile(string fileName, DownLoadShareContent download)
        {
            download.LastTimeCompleteSize = 0;
            string savePath = Owner.Configuration.UserSetting.ConversationSetting.DefaultImagePath;
            if (!Directory.Exists(savePath))
            {
                Directory.CreateDirectory(savePath);
            }
            download.FilePath = GetLocalImagePath(savePath, fileName);
            download.DownloadFile();
        }

        private bool foundLocalImage(string fileName)
        {
            string localImagePath = GetLocalImagePath(Owner.Configuration.UserSetting.ConversationSetting.DefaultImagePath, fileName);
            return File.Exists(localImagePath);
        }

        /// <summary>
        /// Path.GetFileName drops any directory part of the offered name. Example: "..\\x.png" or
        /// "d/x.png" both become x.png inside the folder.
        /// </summary>
        private static string GetLocalImagePath(string folder, string fileName)
        {
            return Path.Combine(folder, Path.GetFileName(fileName));
        }

        /// <summary>
        /// Only when the offer's option is known and supports relay v2, P2P v2 or v3, or PC-flow
        /// v2: builds a transfer record to read resume data (completed size, first-100M digest,
        /// local path when none is set) and closes it again. An IOException cancels the download as
        /// failed.
        /// </summary>
        private void GenerateaShareContentInfo(string md5, int size, string fileName, DownLoadShareContent download)
        {
            try
            {
                if (download.OtherSideSharedContentOption == null)
                {
                    return;
                }
                if (download.OtherSideSharedContentOption.SupportRelayV2
                    || download.OtherSideSharedContentOption.SupportP2PV2
                    || download.OtherSideSharedContentOption.SupportP2PV3
                    || download.OtherSideSharedContentOption.SupportPcFlowV2)
                {
                    Peer peer = download.RemotePeer;
                    if (peer == null)
                    {
                        // Without a remote peer on the download, one is built from the first
                        // participant.
                        peer = new Peer(Participants[0].Contact.Uri.Sid, Participants[0].Contact.InternalId);
                    }
                    download.TransportingFileOld = new TransportingFile(string.Empty, size, fileName, 0, md5, peer, false);
                    download.LastTimeCompleteSize = download.TransportingFileOld.CompletedSize;
                    download.First100MMd5 = download.TransportingFileOld.First100MMd5;
                    if (string.IsNullOrEmpty(download.FilePath))
                    {
                        download.FilePath = download.TransportingFileOld.LocalFilePath;
                    }
                    download.CloseTransportingFileOld();//及时关闭文件句柄
                }
            }
            catch (IOException ex)
            {
                ClientLogger.WriteException("接收文件时发生异常，取消文件传输。", ex);
                download.CancelAndRaiseFailed(string.Empty);
            }
        }

        /// <summary>
        /// The command is the text after the first ':'. Example: "fetion-show:abc" gives "abc".
        /// </summary>
        private void DoReceiveFetionShowCommand(Contact contact, string info)
        {
            string msg = info.Substring(info.IndexOf(":") + 1);
            // Commands starting with this prefix are dropped while the user is busy, as the log
            // line says.
            if (msg.StartsWith("囧0x0004") && Owner.Presence.IsBusy)
            {
                ClientLogger.WriteGeneral("收到道具，用户设置为忙碌状态，不予播放。");
                return;
            }
            if (!CurrentConversation.OwnerFormCreated)
            {
                Owner.ConversationManager.RaiseFindConversationForm(_conv, contact, string.Empty, false);
            }

            // Checked again after the request, so the command is raised only if a form now exists;
            // otherwise it is logged and dropped.
            if (CurrentConversation.OwnerFormCreated)
            {
                RaiseFetionShowCommandReceived(new FetionShowCommandEventArgs(msg));
            }
            else
            {
                ClientLogger.WriteGeneral("会话窗口未建立，丢弃飞信秀命令");
            }
        }
        /// <summary>
        /// Defaults to this dialog's target; a Source header replaces it except when the Event is
        /// XenoIM. The contact is found or created in the contact list.
        /// </summary>
        protected virtual Contact GetMessageContact(SipRequest req)
        {
            string uri = To;
            if (req.Message.SourceHeader != null)
            {
                if (req.Message.Event == null || req.Message.Event.Value != "XenoIM")//对方在线状态为自动应答时，Src为h5,并非对方Uri
                {
                    uri = req.Message.SourceHeader.RawValue;
                }
            }

            return Owner.ContactList.FindOrCreateContact(uri, BizOperation);
        }

        /// <summary>
        /// Wraps each contact in a new participant bound to this dialog; duplicates are handled by
        /// ParticipantCollection, not here.
        /// </summary>
        internal void InnerAddParticipants(params Contact[] contacts)
        {
            foreach (Contact contact in contacts)
            {
                this.Participants.Add(new ConversationParticipant(contact, this));
            }
        }

        /// <summary>
        /// Session description with the connection's local address and port; without a local
        /// endpoint both are empty in the lines.
        /// </summary>
        private string GetInviteSDP()
        {
            string ip = string.Empty;
            string port = string.Empty;
            if (Owner.SipConnection.LocalEndPoint != null)
            {
                ip = Owner.SipConnection.LocalEndPoint.Address.ToString();
                port = Owner.SipConnection.LocalEndPoint.Port.ToString();
            }
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("v=0");
            builder.AppendLine("o=-0 0 IN " + ip);
            builder.AppendLine("s=session");
            builder.AppendLine("c=IN IP4 " + ip);
            builder.AppendLine("t=0 0");
            builder.AppendLine("m=message " + port + " sip " + Owner.Uri.Raw);

            return builder.ToString();
        }

        /// <summary>
        /// Builds a request on the owner's domain with the owner's sid as From, the given call id
        /// and a CSeq header pairing the number with the method; callers supply the number, usually
        /// from NextCSeq.
        /// </summary>
        internal SipRequest InnerCreateSipRequest(string method, long callId, int cSeq)
        {
            SipcRequest req = new SipcRequest(method, this.Owner.Domain);
            req.AddHeader(new SipcFromHeader(this.Owner.Sid.ToString()));
            req.AddHeader(new SipcCallIdHeader(callId));
            req.AddHeader(new SipcCSeqHeader(cSeq, method));

            return new SipRequest(req);
        }

        /// <summary>
        /// Handles one request at a time and only while open. Methods other than B, C, M, N, BN, IN
        /// and O are dropped without an answer.
        /// </summary>
        internal virtual void DoReceiveMessageRequest(SipRequest req)
        {
            lock (recvSyncRoot)//有些SIP消息需要顺序处理，如果MSJ与ack不能确保顺序处理，那么提示对方客户端不支持的消息有可能先发生。
            {
                if (IsClosed)
                {
                    return;
                }
                // The wait's result is ignored: after 5 seconds the request is handled even if
                // ResumeReceiveRequest was never called.
                _receiveRequestEvent.WaitOne(5000, true);
                switch (req.Message.Method)
                {
                    case "B":
                        DoReceiveBye(req);
                        break;
                    case "C":
                        DoReceiveCancel(req);
                        break;
                    case "M":
                        DoReceiveMessage(req);
                        break;
                    case "N":
                        DoReceiveNotify(req);
                        break;
                    case "BN":
                        DoReceiveBeNotify(req);
                        break;
                    case "IN":
                        DoReceiveInfo(req);
                        break;
                    case "O":
                        DoReceiveOptions(req);
                        break;
                }
            }
        }

        /// <summary>
        /// Runs only when leaving Inviting: each queued message goes back through InnerSendIm under
        /// the queue lock and the queue is then emptied.
        /// </summary>
        private void DoDialogStatusChanged(DialogStatus old)
        {
            if (old == DialogStatus.Inviting)
            {
                if (_temporaryMessages != null)
                {
                    lock (_temporaryMessages)
                    {
                        foreach (var item in _temporaryMessages)
                        {
                            InnerSendIm(item);
                        }
                        _temporaryMessages.Clear();
                    }
                }
            }
        }
        /// <summary>
        /// Passes on a request only when its call id is this dialog's and its From and To, when
        /// present, are this dialog's target or the owner's URI; exceptions are logged with an RAA
        /// record.
        /// </summary>
        private void Owner_SipRequestReceived(object sender, SipRequestReceivedEventArgs e)
        {
            try
            {

                if (e.Request.Message.CallId.CallId != CallId)
                {
                    return;
                }

                if (e.Request.Message.From != null)
                {
                    if (e.Request.Message.From.Value != To &&
                        e.Request.Message.From.Value != Owner.Uri.Raw)
                    {
                        return;
                    }
                }

                if (e.Request.Message.To != null)
                {
                    if (e.Request.Message.To.Value != To &&
                        e.Request.Message.To.Value != Owner.Uri.Raw)
                    {
                        return;
                    }
                }
                DoReceiveMessageRequest(e.Request);
            }
            catch (Exception ex)
            {
                LogHelper.LogException(ex);
                string eventsLog = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                  User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "sipc", "接收消息请求发生错误");
                Owner.SoldetiaManager.Record(eventsLog);
            }
        }

        /// <summary>
        /// Returns the first share content with this id, or null when none matches.
        /// </summary>
        public ShareContent FindShareContentByID(string id)
        {

            foreach (ShareContent sc in ShareContents)
            {
                if (sc.Id == id)
                {
                    return sc;
                }
            }

            return null;
        }
        /// <summary>
        /// Returns the first share content whose download URL equals url, or null.
        /// </summary>
        public ShareContent FindShareContentByUrl(string url)
        {
            foreach (ShareContent sc in ShareContents)
            {
                if (sc.DownLoadUrl == url)
                {
                    return sc;
                }
            }

            return null;
        }

        /// <summary>
        /// Matches participants by comparing their Contact with ==; null when none matches.
        /// </summary>
        public ConversationParticipant FindParticipantByContact(Contact contact)
        {
            foreach (ConversationParticipant p in Participants)
            {
                if (p.Contact == contact)
                {
                    return p;
                }
            }
            return null;
        }
        /// <summary>
        /// Closing from outside always sends B when Invited, and may be deferred while replies are
        /// pending.
        /// </summary>
        public void Close()
        {
            Close(true);
        }

        /// <summary>
        /// Reports queued messages as failed when offline, defers when bye is true and replies are
        /// pending, and otherwise runs once: stops the dispatcher, clears transfers, sends B when
        /// Invited, unsubscribes, raises Closed and leaves the conversation.
        /// </summary>
        internal virtual void Close(bool bye)
        {
            try
            {
                RaiseTempMessagesFailedIfNotLogon();
                // Example: two replies pending gives WaitingClose = true and a return; the last
                // reply's decrement calls Close() again.
                if (bye && this._waitingMessageResponseCount > 0)
                {
                    this._waitingClose = true;
                    return;
                }

                // The flag is tested and set under the lock, so a second Close returns here and
                // nothing below runs twice.
                lock (this)
                {
                    if (_isClosed)
                    {
                        return;
                    }
                    _isClosed = true;
                }
                if (this._scDispatcher != null)
                {
                    this._scDispatcher.Close();
                    _scDispatcher = null;
                }
                // Transfers are cancelled when closing by choice or when offline; a remote B while
                // connected leaves them running.
                if (bye || Owner.Status != UserAccountStatus.InternetConnected)
                {
                    ShareContents.Clear();
                }

                if (bye)
                {
                    if (Status == DialogStatus.Invited)
                    {
                        // B is sent 100 ms after closing starts.
                        System.Threading.Thread.Sleep(100);
                        AsyncSendBye();
                    }
                    if (Status == DialogStatus.Inviting)
                    {
                        AsyncSendCancel();
                    }
                }

                Owner.SipRequestReceived -= Owner_SipRequestReceived;
                Owner.SipNotifyReceived -= Owner_SipNotifyReceived;

                RaiseClosed(EventArgs.Empty);

                CurrentConversation.Dialogs.Remove(this);

                // A multi-party dialog closes the whole conversation even when other dialogs
                // remain.
                if (CurrentConversation.Dialogs.Count == 0 || IsMultiConversation)
                {
                    CurrentConversation.Close();
                }
                _hasTalked = false;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);

                string eventsLog = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                 User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "sipc", "关闭Dialog发生错误");
                Owner.SoldetiaManager.Record(eventsLog);
            }
        }
        public virtual void Dispose()
        {
            Close();
        }


        /// <summary>
        /// When there is no connection or it is not LoggedIn, every queued message is reported
        /// failed and the queue cleared; errors are only logged.
        /// </summary>
        protected void RaiseTempMessagesFailedIfNotLogon()
        {
            try
            {
                if (Owner.SipConnection == null || Owner.SipConnection.State != ConnectionState.LoggedIn)
                {
                    if (_temporaryMessages != null && _temporaryMessages.Count > 0)
                    {

                        ClientLogger.WriteGeneral("RaiseTempMessagesFailedIfNotLogon, _temporaryMessages.Count=" + _temporaryMessages.Count);
                        lock (_temporaryMessages)
                        {
                            foreach (var item in _temporaryMessages)
                            {
                                RaiseSendMessageFailed(new MessageSendFailedEventArgs(item, null, null, string.Empty));
                            }
                            _temporaryMessages.Clear();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }

        }

        /// <summary>
        /// Lets DoReceiveMessageRequest go on at once after a WaitReceiveRequest.
        /// </summary>
        internal void ResumeReceiveRequest()
        {
            // 通知可以处理Request了
            _receiveRequestEvent.Set();
        }
        /// <summary>
        /// Each request received afterwards waits up to 5 seconds in DoReceiveMessageRequest unless
        /// ResumeReceiveRequest is called.
        /// </summary>
        internal void WaitReceiveRequest()
        {
            // 等待可以处理Request
            _receiveRequestEvent.Reset();
        }
        #endregion


        #region Event

        /// <summary>
        /// Asks for a form with no contact when none exists, then raises the failure on the UI
        /// thread.
        /// </summary>
        internal void RaiseSendMessageFailed(MessageSendFailedEventArgs e)
        {
            if (!CurrentConversation.OwnerFormCreated)
            {
                Owner.ConversationManager.RaiseFindConversationForm(_conv, null, string.Empty);
            }

            if (SendMessageFailed != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, SendMessageFailed, e);
            }
        }

        /// <summary>
        /// Delivered only while the form exists; with a form but no handler the message is logged
        /// as lost.
        /// </summary>
        internal void RaiseMessageReceived(MessageEventArgs e)
        {
            if (CurrentConversation.OwnerFormCreated)
            {
                if (MessageRecieved != null)
                {
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, MessageRecieved, e);
                }
                else
                {
                    ClientLogger.WriteGeneral("丢消息", string.Format("收到了消息，但是没有找到匹配的MessageRecieved Event！CallID {0} MessageContent:{1}", CallId, e.Message.Content));
                }
            }
        }

        /// <summary>
        /// Cancelled or closed transfers are never announced, and nothing is raised without a form.
        /// </summary>
        internal void RaiseAddShareContent(ShareContentEventArgs e)
        {
            if (e.ShareContent.IsCancel || e.ShareContent.IsClosed)
            {
                return;
            }
            if (CurrentConversation.OwnerFormCreated)
            {
                if (AddShareContent != null)
                {
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, AddShareContent, e);
                }
            }
        }
        internal void RaiseRemoveShareContent(ShareContentEventArgs e)
        {
            if (CurrentConversation.OwnerFormCreated)
            {
                if (RemoveShareContent != null)
                {
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, RemoveShareContent, e);
                }
            }
        }

        /// <summary>
        /// In a multi-party dialog a join message follows the event, except when the contact is the
        /// peer of the conversation's first dialog and that dialog is one-to-one.
        /// </summary>
        internal void RaiseAddParticipant(ParticipantEventArgs e)
        {
            if (CurrentConversation.OwnerFormCreated)
            {
                Contact c = e.Participant.Contact;
                if (AddParticipant != null)
                {
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, AddParticipant, e);
                }
                if (!IsMultiConversation)
                {
                    return;
                }
                if (CurrentConversation.Dialogs.Count > 1)
                {
                    if (!CurrentConversation.Dialogs[0].IsMultiConversation)
                    {
                        if (CurrentConversation.Dialogs[0].Participants.Count > 0)
                        {

                            if (CurrentConversation.Dialogs[0].Participants[0].Contact == c)
                            {
                                return;
                            }
                        }
                    }
                }
                Message msg = new ParticipantJoinAndLeftMessage(this, c.DisplayName, c.Uri.Raw, false);
                RaiseMessageReceived(new MessageEventArgs(msg));
            }
        }
        /// <summary>
        /// A leave message follows the event unless no participants remain.
        /// </summary>
        internal void RaiseRemoveParticipant(ParticipantEventArgs e)
        {
            if (CurrentConversation.OwnerFormCreated)
            {
                if (RemoveParticipant != null)
                {
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, RemoveParticipant, e);
                }
                if (Participants.Count == 0)
                {
                    return;
                }
                Message msg = new ParticipantJoinAndLeftMessage(this, e.Participant.Contact.DisplayName, e.Participant.Contact.Uri.Raw, true);
                RaiseMessageReceived(new MessageEventArgs(msg));
            }

        }
        internal void RaiseParticipantStateChange(ParticipantEventArgs e)
        {
            if (CurrentConversation.OwnerFormCreated)
            {
                if (ParticipantStateChange != null)
                {
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, ParticipantStateChange, e);
                }
            }

        }
        /// <summary>
        /// Raised whether or not a form exists.
        /// </summary>
        internal void RaiseClosed(EventArgs e)
        {
            if (Closed != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, Closed, e);
            }
        }

        /// <summary>
        /// StatusChange needs a form; StatusChangeForcibly is always raised.
        /// </summary>
        internal void RaiseStatusChange(DialogStatusChangeEventArgs e)
        {
            if (CurrentConversation.OwnerFormCreated)
            {
                if (StatusChange != null)
                {
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, StatusChange, e);
                }
            }
            if (StatusChangeForcibly != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, StatusChangeForcibly, e);
            }
        }
        internal void RaiseEnableSaveHistoryByContact(EnableSaveMessageEventArgs e)
        {
            if (CurrentConversation.OwnerFormCreated)
            {
                if (EnableSaveHistoryByContact != null)
                {
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, EnableSaveHistoryByContact, e);
                }
            }
        }
        internal void RaiseEnableSaveHistoryChange(EventArgs e)
        {
            if (CurrentConversation.OwnerFormCreated)
            {
                if (EnableSaveHistoryChange != null)
                {
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, EnableSaveHistoryChange, e);
                }
            }
        }
        internal void RaiseReceiveNudgeRequest(ParticipantEventArgs e)
        {
            if (CurrentConversation.OwnerFormCreated)
            {
                if (ReceiveNudgeRequest != null)
                {
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, ReceiveNudgeRequest, e);
                }
            }
        }

        /// <summary>
        /// 给UI层的电子名片共享事件(可忽略)
        /// </summary>
        /// <param name="e"></param>
        internal void RaiseShareBackgroundAction(ShareBackgroundEventArgs e)
        {
            if (CurrentConversation.OwnerFormCreated)
            {
                if (ShareBackgroundAction != null)
                {
                    FuncDispatcher.InvokeEventHandlerInUiThread(this, ShareBackgroundAction, e);
                }
            }
        }

        /// <summary>
        /// 与UI层交互的FileProgressForm的事件
        /// </summary>
        /// <param name="e"></param>
        internal void RaiseShareContentInfoReceived(ShareContentInfoEventArgs e)
        {
            // Not gated on the form.
            if (this.ShareContentInfoReceived != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, ShareContentInfoReceived, e);
            }
        }

        /// <summary>
        /// Not gated on the form; DoReceiveFetionShowCommand checks for it before calling.
        /// </summary>
        internal void RaiseFetionShowCommandReceived(FetionShowCommandEventArgs e)
        {
            if (FetionShowCommandReceived != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, FetionShowCommandReceived, e);
            }
        }
        #endregion

        #region ShareBackground

        public bool SupportShareBackground
        {
            get { return _supportShareBackground; }
            set { _supportShareBackground = value; }
        }

        public void AsyncSendShareBackground(ShareBackground sharebk)
        {
            AsyncSendShareBackgroundAction("share", sharebk);
        }

        public void AsyncCancelShareBackgroud(ShareBackground sharebk)
        {
            AsyncSendShareBackgroundAction("cancel", sharebk);
        }

        public void AsyncAcceptShareBackgroud(ShareBackground sharebk)
        {
            AsyncSendShareBackgroundAction("accept", sharebk);
        }

        public void AsyncDenyShareBackgroud(ShareBackground sharebk)
        {
            AsyncSendShareBackgroundAction("deny", sharebk);
        }

        /// <summary>
        /// Sent to the shared background's contact URI, not to this dialog's target.
        /// </summary>
        public void AsyncSendShareBackgroundAction(string action, ShareBackground sharebk)
        {
            string bkState = BuildBackgroundState(action, sharebk);

            AsyncSendUserState(bkState, sharebk.Contact.Uri.Raw);
        }

        /// <summary>
        /// 构造电子名牌字符串如："share-background:share:jhfdih3h3y38dyey:don.jpg"
        /// </summary>
        /// <param name="action"></param>
        /// <param name="sharebk"></param>
        /// <returns></returns>
        private string BuildBackgroundState(string action, ShareBackground sharebk)
        {
            // The receiver splits on ':' and reads the key from the third part and the path from
            // the fourth, so a path containing ':' arrives cut at that colon.
            return string.Format("{0}:{1}:{2}:{3}", "share-background", action,
                                 sharebk.ShareKey, sharebk.BackgroundPath);
        }

        /// <summary>
        /// Rebuilds the shared background from the key and path parts. Without a form it asks for
        /// one with a text matching the action; the action event is always raised, and "share" also
        /// adds the sender as chat friend. Fewer than four parts throw and are logged.
        /// </summary>
        private void DoReceiveShareBackground(Contact contact, string shareBackgroudState)
        {
            try
            {
                string[] words = shareBackgroudState.Split(':');
                ShareBackground sharebk = new ShareBackground(words[2], words[3], true, contact);

                if (!CurrentConversation.OwnerFormCreated)
                {
                    string message = string.Empty;
                    switch (words[1])
                    {
                        case "share":
                            message = string.Format(StringTable.Conversation.MsgShareBackgroundShare,
                                                        StringHelper.EncodString(contact.DisplayName));
                            break;
                        case "accept":
                            message = string.Format(StringTable.Conversation.MsgShareBackgroundAccept, StringHelper.EncodString(contact.DisplayName),
                                                        sharebk.BackgroundName);
                            break;
                        case "cancel":
                            message = string.Format(StringTable.Conversation.MsgShareBackgroundCancel, StringHelper.EncodString(contact.DisplayName),
                                                        sharebk.BackgroundName);
                            break;
                        case "deny":
                            message = string.Format(StringTable.Conversation.MsgShareBackgroundDeny, StringHelper.EncodString(contact.DisplayName),
                                                        sharebk.BackgroundName);
                            break;
                    }

                    Owner.ConversationManager.RaiseFindConversationForm(_conv, contact, message);
                }
                if (words[1] == "share")
                {
                    RaiseShareBackgroundAction(new ShareBackgroundEventArgs(contact, words[1], sharebk));
                    DoAddChatFriend(contact);
                }
                else
                {
                    RaiseShareBackgroundAction(new ShareBackgroundEventArgs(contact, words[1], sharebk));
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                string eventsLog = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                       User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "exception", "ShareBackground发生错误");
                Owner.SoldetiaManager.Record(eventsLog);
            }
        }

        #endregion
        /// <summary>
        /// Created on first use; Close disposes and clears it, so a later read builds a new one.
        /// </summary>
        internal ShareContentDispatcher ScV2Dispatcher
        {
            get
            {
                if (_scDispatcher == null)
                {
                    _scDispatcher = new ShareContentDispatcher(this);
                }
                return _scDispatcher;
            }
        }



        /// <summary>
        /// 解析Authorization的客户端地址与端口
        /// </summary>
        /// <param name="auth">SIP Authorization字符串</param>
        internal void AnalyseAuthorizationHeader(string auth, List<System.Net.IPEndPoint> endpoints, out string credential)
        {
            // Lazy groups, case-insensitive, Singleline, so the text between address and
            // credential may span lines.
            string reg = "address=\\\"(?<address>.*?)\\\",.*?credential=\\\"(?<credential>.*?)\\\"";
            var match = System.Text.RegularExpressions.Regex.Match(auth, reg, System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            if (match.Success)
            {
                endpoints.Clear();
                var endpointsString = match.Groups["address"].Value;
                string[] arrs = endpointsString.Split(';');
                foreach (var item in arrs)
                {
                    // Entries without ':' are skipped silently. Example: "a:1;b" keeps only the
                    // first if a parses as an IP address; an entry with two colons throws.
                    if (item.IndexOf(":") != -1)
                    {
                        string[] endpointArrs = item.Split(':');
                        if (endpointArrs.Length != 2)
                        {
                            throw new ArgumentException("Authorization Header address Error:" + item);
                        }
                        string ip = endpointArrs[0];
                        int port;
                        if (!int.TryParse(endpointArrs[1], out port))
                        {
                            throw new ArgumentException("Authorization Header address  Port Error:" + endpointArrs[1]);
                        }
                        System.Net.IPAddress addresss;
                        if (System.Net.IPAddress.TryParse(ip, out addresss))
                        {
                            endpoints.Add(new System.Net.IPEndPoint(addresss, port));
                        }
                    }
                }
                if (endpoints.Count == 0)
                {
                    throw new ArgumentException("Authorization Header Match Error: No Address");
                }
                credential = match.Groups["credential"].Value;
                return;
            }
            throw new ArgumentException("Authorization Header Match Error:" + auth);
        }

    }
}
