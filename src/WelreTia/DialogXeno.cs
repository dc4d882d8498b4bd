/*
 * Runs a conversation with a stranger, carried by requests tagged with the event value "XenoIM".
 * The Source value names where the contact came from; a source with the "sip:pg" prefix is
 * resolved to a PersonalGroup, whose manager events are then watched so group changes raise
 * DialogInfoChanged. Initial sends an opening "O" request, and its final response sets the status,
 * flags verification or raises ErrorEvent. While the dialog is not Invited, sending an IM raises
 * VerificationEvent, and AsyncSendAuthorize then submits the verification answer. Incoming
 * messages are filtered by event header, blocking and group setting before the base handler sees
 * them.
 */
using System;
using Zenmevio.Client.Base;
using Zenmevio.Utils;
using Zenmevio.Utils.TagParser;
using Zenmevio.Base.Sipc;

namespace WelreTia
{
    /// <summary>
    /// 陌生人消息会话
    /// </summary>
    public class DialogXeno : DialogV3
    {
        /// <summary>
        /// Raw source as last assigned; the Source getter returns the group URI instead while a
        /// group is resolved.
        /// </summary>
        private string _source;
        /// <summary>
        /// Cache written by the DisplaySource getter and cleared when a non-group source is
        /// assigned.
        /// </summary>
        private string _displaySource;
        /// <summary>
        /// Group resolved from a "sip:pg" source; going from null to non-null is what subscribes
        /// the group manager events.
        /// </summary>
        private PersonalGroup _sourceGroup;
        private string _sourceNickname;
        private string _myNickname;

        /// <summary>
        /// 表示本会话是由Invite服务器发起的，已经收到了对方的第一条消息，处于就绪（Ready）状态
        /// </summary>
        private bool _initialed;

        /// <summary>
        /// 当出现Error 代码时，触发的事件通知上层应用程序。如果上层应用程序不处理，则不进行任何操作，
        /// 这可能会导致程序出现错误
        /// </summary>
        public event EventHandler<ZenmevioErrorEventArgs> ErrorEvent;

        /// <summary>
        /// 激发Error事件
        /// </summary>
        /// <param name="e">参数</param>
        public void RaiseErrorEvent(ZenmevioErrorEventArgs e)
        {
            // Handlers are invoked through the UI-thread dispatcher, not on the calling thread.
            if (ErrorEvent != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, ErrorEvent, e);
            }
        }
        /// <summary>
        /// Created lazily by the property and reset to null in Close, so the next access builds a
        /// fresh manager for Owner.
        /// </summary>
        private VerificationManager _verificationManager;
        public VerificationManager VerificationManager
        {
            get
            {
                if (_verificationManager == null)
                {
                    _verificationManager = new VerificationManager(Owner);
                }
                return _verificationManager;
            }
        }

        /// <summary>
        /// Set when the opening request gets a 202 response.
        /// </summary>
        private bool _needVerification;

        /// <summary>
        /// Conversation lifetime in seconds, seeded from configuration and replaced by the Expires
        /// value of a successful response; paired with _startTime.
        /// </summary>
        private int _expireTime;

        /// <summary>
        /// Three removal-style events share one handler; called only from the SourceGroup setter on
        /// the null to non-null change.
        /// </summary>
        private void AddGroupEvent()
        {
            Owner.PersonalGroupManager.GroupInfoChanged += _sourceGroup_GroupInfoChanged;
            Owner.PersonalGroupManager.MeBeDeleted += _sourceGroupRemoved;
            Owner.PersonalGroupManager.GroupRemoved += _sourceGroupRemoved;
            Owner.PersonalGroupManager.GroupDeleted += _sourceGroupRemoved;
        }

        /// <summary>
        /// Called from Close only while a group is still held.
        /// </summary>
        private void RemoveGroupEvent()
        {
            Owner.PersonalGroupManager.GroupInfoChanged -= _sourceGroup_GroupInfoChanged;
            Owner.PersonalGroupManager.MeBeDeleted -= _sourceGroupRemoved;
            Owner.PersonalGroupManager.GroupRemoved -= _sourceGroupRemoved;
            Owner.PersonalGroupManager.GroupDeleted -= _sourceGroupRemoved;
        }

        private void _sourceGroup_GroupInfoChanged(object sender, PersonalGroupEventArgs e)
        {
            // The manager raises these events for every group, so only the current source group is
            // acted on, by reference.
            if (e.PersonalGroup != _sourceGroup)
                return;
            RaiseDialogInfoChanged(EventArgs.Empty);
        }

        private void _sourceGroupRemoved(object sender, PersonalGroupEventArgs e)
        {
            if (e.PersonalGroup != _sourceGroup)
                return;
            // With the group cleared, Source falls back to _source, DisplaySource to its cached
            // text and MyNickname to _myNickname.
            _sourceGroup = null;
            RaiseDialogInfoChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Set at construction and reset whenever the lifetime is changed, so it marks the start of
        /// the current lifetime period.
        /// </summary>
        private DateTime _startTime = User.ServerTime;
        /// <summary>
        /// 从其他应用程序发起的陌生人会话
        /// </summary>
        /// <param name="conv">会话管理器</param>
        public DialogXeno(Conversation conv)
            : this(conv, string.Empty)
        {
        }

        #region 合并自ImpsXenoDialog

        /// <summary>
        /// 初始化一个陌生人会话实例
        /// </summary>
        /// <param name="conv">会话管理器</param>
        /// <param name="src">来源uri</param>
        public DialogXeno(Conversation conv, string src)
            : base(conv)
        {
            // Goes through the Source setter; with the empty-string overload, _source starts as
            // null, so the setter runs and takes the non-group branch.
            this.Source = src;
            // Default lifetime, later overwritten if a successful response carries Expires.
            _expireTime = Owner.Configuration.SystemSetting.SysConversationSetting.XenoImLifeTime;
            ContentType = MessageContentType.TextPlain;
        }

        /// <summary>
        /// 陌生人会话来源
        /// </summary>
        public string Source
        {
            get
            {
                // A resolved group wins, e.g. a source that matched a group returns that group's
                // raw URI rather than the stored text.
                if (_sourceGroup != null)
                    return _sourceGroup.Uri.Raw;
                return _source;
            }
            set
            {
                // Assigning the same string again skips the group lookup.
                if (_source == value)
                    return;
                _source = value;
                // Prefix test is case-insensitive through ToLower; the group is looked up by the
                // full raw source, and the result goes through SourceGroup so events get
                // subscribed.
                if (!string.IsNullOrEmpty(_source) && _source.ToLower().StartsWith("sip:pg"))
                {
                    SourceGroup = Owner.PersonalGroups[_source];
                }
                else
                {
                    _sourceGroup = null;
                    _displaySource = string.Empty;
                }
            }
        }

        public string DisplaySource
        {
            get
            {
                // Priority order: group name with a suffix, then fixed text for sources starting
                // with "http", then any cached text; the first two also refresh the cache.
                if (_sourceGroup != null)
                {
                    return _displaySource = string.Format("{0}群", _sourceGroup.GroupInfo.Name);
                }
                if (!string.IsNullOrEmpty(_source) && _source.ToLower().StartsWith("http"))
                {
                    return _displaySource = string.Format("网站");
                }
                if (!string.IsNullOrEmpty(_displaySource))
                    return _displaySource;
                return string.Empty;
            }
        }

        public PersonalGroup SourceGroup
        {
            get { return _sourceGroup; }
            // Switching from one group to another keeps the existing subscriptions, because the
            // handlers compare against whatever group is current.
            internal set
            {
                if (ReferenceEquals(_sourceGroup, value))
                    return;
                if (_sourceGroup == null && value != null)
                    AddGroupEvent();
                _sourceGroup = value;
            }
        }

        public string SourceNickname
        {
            get
            {
                // A non-empty stored nickname wins; otherwise the group member matching To
                // supplies it and it is cached, so assigning an empty string re-enables the
                // lookup.
                if (!string.IsNullOrEmpty(_sourceNickname))
                    return _sourceNickname;
                if (_sourceGroup != null)
                {
                    PersonalGroupMember member = _sourceGroup.Members[To];
                    if (member != null)
                        return _sourceNickname = member.GroupMemeberInfo.GroupNickName.Value;
                }
                return string.Empty;
            }
            set
            {
                _sourceNickname = value;
            }
        }

        public string MyNickname
        {
            get
            {
                // While a group is held its own nickname overrides any value assigned to
                // MyNickname.
                if (SourceGroup != null)
                {
                    return SourceGroup.UserInfo.GroupNickName.Value;
                }
                return _myNickname;
            }
            set
            {
                _myNickname = value;
            }
        }

        /// <summary>
        /// 主动发送陌生人消息请求
        /// </summary>
        public override void AsyncSendInvite()
        {
            //不需要实现
        }

        /// <summary>
        /// 关闭会话
        /// </summary>
        protected override void AsyncSendBye()
        {
            //不需要实现，对方会在未读消息完毕时自动关闭
        }


        /// <summary>
        /// 初始化会话
        /// </summary>
        public void Initial()
        {
            // Skips if already initialized or Invited; the Inviting state is not checked here.
            if (_initialed || Status == DialogStatus.Invited)
                return;

            // Headers: target, event "XenoIM", then Source and the URL-encoded nickname only when
            // non-empty.
            SipRequest req = InnerCreateSipRequest("O", CallId, NextCSeq);
            req.Message.AddHeader(new SipcToHeader(To));
            req.Message.AddHeader(new SipcEventHeader("XenoIM"));
            if (!string.IsNullOrEmpty(Source))
                req.Message.AddHeader(new SipcSourceHeader(Source));
            if (!string.IsNullOrEmpty(MyNickname))
                req.Message.AddHeader(new SipcSNHeader(HttpWebRequestHelper.UrlEncode(MyNickname)));
            // The handler is attached before sending so the final response cannot be missed;
            // status becomes Inviting after the send.
            req.FinalResponseReceived += finalResponseReceived_Initial;
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            SendSipMessage(req);
            Status = DialogStatus.Inviting;
        }

        private void finalResponseReceived_Initial(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse resp = e.Response;
            if (resp == null)
                return;
            string errorText = string.Empty;
            switch (resp.Message.StatusCode)
            {
                case 200:
                    Status = DialogStatus.Invited;
                    if(resp.Message.Expires!=null)
                    {
                        // int.TryParse writes 0 into _expireTime when the value does not parse;
                        // e.g. "600" gives a 600-second lifetime restarted from now.
                        int.TryParse(resp.Message.Expires.Value, out _expireTime);
                        _startTime = User.ServerTime;
                    }
                    _initialed = true;
                    break;
                // 201, 501, 502 and unknown codes change nothing, leaving the status at Inviting.
                case 201://创建IM链接成功
                    break;
                case 202://发送好友验证
                    // Verification is flagged but the status is left as is, so a later AsyncSendIm
                    // raises VerificationEvent.
                    _needVerification = true;
                    _initialed = true;
                    break;
                case 404://404没有找到用户
                    errorText = "对方已经销号或者关闭飞信服务，发起陌生人会话失败！";
                    Status = DialogStatus.None;
                    break;
                case 420://420 未知扩展版本
                    errorText = "对方版本过旧，您无法向其发起陌生人消息。";
                    Status = DialogStatus.None;
                    break;
                case 500://500 服务器错误
                case 504://IP无效
                    errorText = "发起陌生人会话失败！";
                    Status = DialogStatus.None;
                    break;
                case 423://频率过高
                case 503://频率过高
                    errorText = "您发起的陌生人会话过于频繁！";
                    Status = DialogStatus.None;
                    break;
                case 501://501 不合法的目标
                case 502://502 不合法的源
                default:
                    break;
            }
            // Only the codes that set errorText reach the application; the others end silently.
            if (!string.IsNullOrEmpty(errorText))
            {
                RaiseErrorEvent(new ZenmevioErrorEventArgs(errorText));
            }
        }

        protected override void DoReceiveOptions(SipRequest req)
        {
            //不需要添加处理
        }

        internal override void Close(bool bye)
        {
            // Base close runs first, then local state is dropped and group subscriptions are
            // removed.
            base.Close(bye);
            _verificationManager = null;
            if (_sourceGroup != null)
            {
                RemoveGroupEvent();
                _sourceGroup = null;
            }
        }

        /// <summary>
        /// 需要输入验证码的通知事件
        /// </summary>
        public event EventHandler VerificationEvent;

        public void RaiseVerificationEvent(EventArgs e)
        {
            if (VerificationEvent != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, VerificationEvent, e);
            }
        }

        /// <summary>
        /// 对应干系人发生变化的通知事件
        /// </summary>
        public event EventHandler DialogInfoChanged;

        public void RaiseDialogInfoChanged(EventArgs e)
        {
            if (DialogInfoChanged != null)
            {
                FuncDispatcher.InvokeEventHandlerInUiThread(this, DialogInfoChanged, e);
            }
        }

        /// <summary>
        /// 发送验证码(异步方式)
        /// </summary>
        public void AsyncSendAuthorize(AsyncBizOperation op)
        {
            // Already invited means no verification answer is needed.
            if (Status == DialogStatus.Invited)
            {
                return;
            }

            SipRequest req = InnerCreateSipRequest("O", CallId, NextCSeq);
            // For example, Id "abc" and Value "1234" give XenoIM
            // algorithm="picc",chid="abc",response="1234".
            string authorization = string.Format(
                "XenoIM algorithm=\"picc\",chid=\"{0}\",response=\"{1}\"",
                VerificationManager.Verification.Id, VerificationManager.Verification.Value);
            req.Message.AddHeader(new SipcHeader("A", authorization));
            req.Message.AddHeader(new SipcToHeader(To));
            req.Message.AddHeader(new SipcEventHeader("XenoIM"));
            if (!string.IsNullOrEmpty(Source))
                req.Message.AddHeader(new SipcSourceHeader(Source));
            if (!string.IsNullOrEmpty(MyNickname))
                req.Message.AddHeader(new SipcSNHeader(HttpWebRequestHelper.UrlEncode(MyNickname)));
            // The operation rides in Context so the response handler can report back to the
            // caller.
            req.Context = op;
            req.FinalResponseReceived += finalResponse_AsyncSendAuthorize;
            ErrorHelper.HandleSendRequestErrorAndTimeout(req);
            SendSipMessage(req);
        }

        private void finalResponse_AsyncSendAuthorize(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse resp = e.Response;
            if (resp == null)
                return;
            // If the dialog became Invited meanwhile, or Context holds no operation, the operation
            // gets no callback at all.
            if (Status == DialogStatus.Invited)
            {
                return;
            }

            AsyncBizOperation op = resp.Request.Context as AsyncBizOperation;
            if (op == null)
                return;
            if (resp.IsOK)
            {
                Status = DialogStatus.Invited;
                // Here Expires is read through Seconds, and _startTime is reset even when no
                // Expires header came back.
                if (resp.Message.Expires != null)
                    _expireTime = resp.Message.Expires.Seconds;
                _startTime = User.ServerTime;
                op.FireSuccessedInUiThread(EventArgs.Empty);
            }
            else
            {
                string errorText;
                switch (resp.Message.StatusCode)
                {
                    case 500:
                        errorText = "服务器内部错误！";
                        break;
                    default:
                        errorText = "验证码错误，请重新输入！";
                        break;
                }
                // Marks that the next verification prompt is a retry after a rejected answer.
                VerificationManager.ValidateAgain = true;
                op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(errorText));
            }
        }

        /// <summary>
        /// 设置或获取会话的有效时间（秒）
        /// </summary>
        public int ExpireTime
        {
            get
            {
                return _expireTime;
            }
            set
            {
                // Changing the lifetime restarts it from the current server time.
                _expireTime = value;
                _startTime = User.ServerTime;
            }
        }

        /// <summary>
        /// 发送IM消息
        /// </summary>
        /// <param name="content">消息内容</param>
        public override Message AsyncSendIm(string content)
        {
            // Raises the verification prompt as a first attempt, but the message is still handed
            // to the base send.
            if (Status != DialogStatus.Invited)
            {
                VerificationManager.ValidateAgain = false;
                RaiseVerificationEvent(EventArgs.Empty);
            }
            return base.AsyncSendIm(content);
        }

        /// <summary>
        /// 发送IM消息
        /// </summary>
        /// <param name="msg">消息实体</param>
        /// <param name="autoReplay">是否是自动回复消息</param>
        /// <param name="callID">会话ID</param>
        protected override void AsyncSendMessage(Message msg, bool autoReplay, long callID)
        {
            // After a failed opening request the status is None and outgoing messages are dropped
            // silently.
            if (Status == DialogStatus.None)
                return;

            // Uses the given callID rather than CallId; plain text is run through TagParser, other
            // content types use ToString.
            SipRequest req = InnerCreateSipRequest("M", callID, NextCSeq);
            req.Message.AddHeader(new SipcContentTypeHeader(ContentTypeString));
            req.Message.AddHeader(new SipcSupportedHeader("SaveHistory"));
            req.Message.AddHeader(new SipcToHeader(To));
            //不带SOURCE头必须在陌生人socket能处理。。。
            req.Message.AddHeader(new SipcEventHeader("XenoIM"));
            if (!string.IsNullOrEmpty(Source))
                req.Message.AddHeader(new SipcSourceHeader(Source));
            if (!string.IsNullOrEmpty(MyNickname))
                req.Message.AddHeader(new SipcSNHeader(HttpWebRequestHelper.UrlEncode(MyNickname)));
            if (ContentType == MessageContentType.TextPlain)
            {
                req.Message.Body = TagParser.Create(msg.Content, true).Text;
            }
            else
            {
                req.Message.Body = msg.Content.ToString();
            }

            // The message is kept in Context so DoSendMessageResponse can resend it on a 202.
            req.Context = msg;
            req.FinalResponseReceived += sendMessage_req_FinalResponseReceived;
            req.SendMessageFailed += req_SendMessageFailed;
            req.WaitResponseTimeout += req_WaitResponseTimeout;
            if (autoReplay)
            {
                // An auto-reply carries a second event header next to "XenoIM".
                req.Message.Headers.Add(new SipcEventHeader("auto-reply"));
            }

            ConverRecSendTime = User.ServerTime;//未读消息
            SendSipMessage(req);
            // Counted after the send so each outstanding message expects one response.
            WaitingMessageResponseCount++;//记录应该收到几个响应
            AddChatFriends();
            UpdateRecentBuddies();
        }

        internal override void DoReceiveMessage(SipRequest req)
        {
            // Every rejected message below still gets a response but never reaches the base
            // handler.
            if (req == null)
            {
                return;
            }
            //XenoIM的socket连接上才能响应
            if (req.Message.Event == null || req.Message.Event.Value != "XenoIM")
            {
                AsyncSendResponse(req);
                return;
            }

            //如果对方在黑名单，则不予接受消息
            if (Participants.Count == 1 && Participants[0].Contact.IsBlocked)
            {
                AsyncSendResponse(req);
                return;
            }

            bool infoChanged = false;
            string source = string.Empty;
            string nick = string.Empty;
            if (req.Message.SourceHeader != null)
                source = req.Message.SourceHeader.RawValue;
            if (req.Message.SNHeader != null)
                nick = HttpWebRequestHelper.UrlDecode(req.Message.SNHeader.RawValue);
            // A new source is adopted only if it is not a group that has stranger conversations
            // disabled; e.g. an empty source followed by a group URI resolves the group through
            // the Source setter.
            if (Source != source)
            {
                //如果我是群成员，对方却是从群外发来的陌生人消息，则对方昵称及来源都与群成员信息不符
                //这种情况下不应该更新昵称和来源
                if (!string.IsNullOrEmpty(source) && source.ToLower().StartsWith("sip:pg"))
                {
                    PersonalGroup group = Owner.PersonalGroups[source];
                    if (group != null && !group.UserInfo.GroupClientSetting.EnableXenoConversation)
                    {
                        AsyncSendResponse(req);
                        return;
                    }
                }
                Source = source;
                // Cleared so the nickname comes from the new group, or stays empty.
                MyNickname = string.Empty;
                infoChanged = true;
            }
            else if (SourceGroup != null && !SourceGroup.UserInfo.GroupClientSetting.EnableXenoConversation)
            {
                AsyncSendResponse(req);
                return;
            }
            // One DialogInfoChanged is raised even if both the source and the nickname changed.
            if (nick != SourceNickname)
            {
                SourceNickname = nick;
                infoChanged = true;
            }
            if (infoChanged)
            {
                RaiseDialogInfoChanged(EventArgs.Empty);
            }
            base.DoReceiveMessage(req);
            // A dialog that was initialized, including through the 202 path, becomes Invited once
            // a message from the other side arrives.
            if (_initialed)
            {
                Status = DialogStatus.Invited;
            }
        }

        protected override Contact GetMessageContact(SipRequest req)
        {
            // The contact always comes from To, whatever the request says.
            string key = To;
            return Owner.ContactList.FindOrCreateContact(key, BizOperation);
        }

        protected override void DoSendMessageResponse(SipResponseReceivedEventArgs e, SipRequest request)
        {
            // A 202 on a message means verification is required: status drops to Inviting and the
            // content is resent through AsyncSendIm, which raises VerificationEvent; Context must
            // hold the Message set in AsyncSendMessage.
            if (e.Response.Message.StatusCode == 202)
            {
                Status = DialogStatus.Inviting;
                Message msg = request.Context as Message;
                AsyncSendIm(msg.Content);
            }
            else
            {
                base.DoSendMessageResponse(e, request);
            }
        }

        //不支持对干系人的修改了。
        public override bool IsMultiConversation
        {
            // Always a single-party conversation.
            get { return false; }
        }

        /// <summary>
        /// 如果是主动结束，可以销毁会话，否则等待对方Close再销毁
        /// </summary>
        internal override bool DisposeWhenClose
        {
            get
            {
                // A dialog that never reached Invited is disposed on close; an Invited one waits
                // for the other side to close.
                return Status != DialogStatus.Invited;
            }
        }
        #endregion
    }
}
