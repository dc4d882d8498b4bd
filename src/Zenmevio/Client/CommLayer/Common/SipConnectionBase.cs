/*
 * Sends and receives Sip messages for a subclass that supplies the transport: the subclass
 * implements Connect, Send and the byte-level SendMessage, and feeds received bytes to
 * ParseMessage. Outgoing messages are serialised and written with retries. Sent requests and
 * invite responses are kept in PairUpMessageList until a matching reply arrives. A one-second
 * timer, started when State becomes Connected, resends or times out entries that wait too long.
 * Parsed incoming messages are matched against that table and turned into the helper's response,
 * ACK and timeout events, or into RequestReceived. Sending and receiving are serialised by
 * _syncObjSendReceive, and the table is guarded by its own lock.
 */
namespace Zenmevio.Client.CommLayer.Common
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading;

    using Zenmevio.Base.Sipc;
    using Zenmevio.Client.Base;
    using Zenmevio.Client.Base.Comm;
    using static Zenmevio.Client.Resource.StringTable;
    using Zenmevio.Client.Utils;

    /// <summary>
    ///  Sip 连接全局基类。
    /// </summary>
    internal abstract class SipConnectionBase : ISipConnection, IDisposable
    {
        #region [ SendCtrl 定义 ]
        /// <summary>
        /// SendCtrl 计数间隔周期。
        /// </summary>
        protected const int SendCtrlPeriod = 60 * 1000;

        /// <summary>
        /// SendCtrl 在计数周期内，最大允许发送的消息量。
        /// </summary>
        protected const int SendCtrlMaxMessage = 100;

        /// <summary>
        /// Chooses the "CS" tag in log lines and IsCS, and sets IsFromConversationConnection on
        /// requests raised through RequestReceived.
        /// </summary>
        private bool _isForConversationConnection = false;

        #endregion [ SendCtrl 定义 ]

        #region [ callid 定义 ]

        /// <summary>
        /// Starts at 0, so the first NextCallId call returns 1.
        /// </summary>
        private long _NextCallId;

        #endregion [ callid 定义 ]

        #region [ CheckMessageTimeOut 定义 ]

        /// <summary>
        /// Created each time State changes to Connected and disposed in Close.
        /// </summary>
        private System.Threading.Timer CheckMessageTimeOutTimer;

        #endregion [ CheckMessageTimeOut 定义 ]

        #region [ 构造函数 ]

        /// <summary>
        /// 构造一个 Sip 连接。
        /// </summary>
        /// <param name="context">上下文对象</param>
        public SipConnectionBase(object context)
        {
            // Context can only be set here, because its setter is private.
            Context = context;

            // Parser is created by its field initializer, which runs before this constructor body,
            // so it is never null here.
            Parser.MessageParsingFailed += new EventHandler(Parser_MessageParsingFailed);
            Parser.RequestReceived += new SipcRequestReceivedEventHandler(Parser_RequestReceived);
            Parser.ResponseReceived += new SipcResponseReceivedEventHandler(Parser_ResponseReceived);
        }

        /// <summary>
        /// Dispose calls GC.SuppressFinalize, so this only runs for connections that were never
        /// disposed.
        /// </summary>
        ~SipConnectionBase()
        {
            if (State == ConnectionState.Connected)
            {
                Close();
            }
        }

        #endregion [ 构造函数 ]

        #region [ Private 字段 ]

        /// <summary>
        /// Holds the value passed to the constructor; it can be null.
        /// </summary>
        private object _context;
        /// <summary>
        /// Guards the compare-and-set in the State setter, so only one thread sees a given
        /// transition.
        /// </summary>
        private readonly object stateSyncRoot = new object();
        /// <summary>
        /// volatile lets the State getter read the latest value without taking stateSyncRoot.
        /// </summary>
        private volatile ConnectionState _state = ConnectionState.Closed;
        private EventHandler<SipRequestReceivedEventArgs> _requestReceived;
        private EventHandler<SendFailedEventArgs> _sendFailed;
        private EventHandler<FailedEventArgs> _connectFailed;
        private EventHandler<StateChangedEventArgs> _stateChanged;
        private EventHandler<SipValidateEventArgs> _validate;

        /// <summary>
        /// Exposed as Option; the timeout check reads Timeout and the send retries read
        /// SendFaildDelay from it.
        /// </summary>
        private SipConnectionOption _option;
        /// <summary>
        /// Maps a MessageKey built from a sent message to its MessageValue, which holds the
        /// message, its remaining retries, its wait counter and any partial body. Every access
        /// locks the table itself.
        /// </summary>
        private Hashtable PairUpMessageList = new Hashtable();
        /// <summary>
        /// Held for a whole send, including its retry sleeps, and for the whole handling of a
        /// received message, so the two never interleave on one connection.
        /// </summary>
        private object _syncObjSendReceive = new object();
        /// <summary>
        /// Turns raw bytes into SipcRequest and SipcResponse objects and reports them through the
        /// events wired in the constructor.
        /// </summary>
        private SipcParser Parser = new SipcParser();

        #endregion [ Private 字段 ]

        #region [ 公开属性 ]

        /// <summary>
        /// The base returns 0 and ignores sets; subclasses may override it.
        /// </summary>
        public virtual int NextInterval
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public virtual int TryCounter
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        public abstract SipConnectionType ConnectionType
        {
            get;
        }

        /// <summary>
        /// 客户端 IP 和端口。
        /// </summary>
        public abstract IPEndPoint LocalEndPoint
        {
            get;
        }

        /// <summary>
        /// 服务器 IP 和端口。
        /// </summary>
        public abstract IPEndPoint RemoteEndPoint
        {
            get;
        }

        public bool IsForConversationConnection
        {
            get
            {
                return _isForConversationConnection;
            }
            set
            {
                _isForConversationConnection = value;
            }
        }
        #endregion [ 公开属性 ]

        public abstract void Connect(string host, int port);

        public abstract void Send(SipMessageBase msg);

        protected abstract void SendMessage(byte[] buffer);

        #region [ callid ]

        /// <summary>
        /// Interlocked keeps IDs unique across threads; past long.MaxValue the value wraps to
        /// negative numbers without an exception.
        /// </summary>
        public long NextCallId()
        {
            return Interlocked.Add(ref _NextCallId, 1);
        }

        #endregion [ callid ]

        /// <summary>
        /// 重写ToString，用于返回连接状态
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return Tools.GetConnectionStateString(State);
        }

        /// <summary>
        /// 该连接所携带的引用对象。
        /// </summary>
        /// <remarks>
        /// 可为 null。
        /// </remarks>
        public object Context
        {
            get
            {
                return _context;
            }
            private set
            {
                _context = value;
            }
        }

        /// <summary>
        /// 该连接当前状态。
        /// </summary>
        public ConnectionState State
        {
            get
            {
                return _state;
            }
            protected set
            {
                // Stays null when the new value equals the current one, so a no-op assignment
                // raises no event.
                StateChangedEventArgs e = null;

                lock (this.stateSyncRoot)
                {
                    // 只有当状态真的有改变时，才采取动作。
                    if (_state != value)
                    {
                        ConnectionState oldState = _state;
                        _state = value;

                        // Runs while stateSyncRoot is still held, so the subclass sees the
                        // transition before any other thread can change State again.
                        AfterStateFieldUpdated(oldState, value);

                        if (_state == ConnectionState.Connected)
                        {
                            // Due time 0 makes the first check run at once, and later checks run
                            // every 1000 ms.
                            CheckMessageTimeOutTimer = new Timer(CheckMessageTimeOut, null, 0, 1000);
                        }

                        e = new StateChangedEventArgs(oldState, value);
                    }
                }

                if (e != null)
                {
                    // Raised outside the lock, so handlers may read or set State without
                    // deadlocking on stateSyncRoot.
                    RaiseStateChanged(e);
                }
            }
        }

        /// <summary>
        /// Hook for subclasses; the base does nothing.
        /// </summary>
        protected virtual void AfterStateFieldUpdated(ConnectionState oldState, ConnectionState newState)
        { }

        public void ReConnect()
        {
        }

        /// <summary>
        /// 关闭该连接。
        /// </summary>
        public virtual void Close()
        {
            // The timer is null if the connection never reached Connected.
            if (CheckMessageTimeOutTimer != null)
            {
                CheckMessageTimeOutTimer.Dispose();
            }

            // Must run before _sendFailed is cleared below, because each pending message is
            // reported through RaiseSendFailed.
            RaiseAllPairUpMessageSendFailed();
            ClearPairUpMessage();

            // Only these three handler lists are cleared; StateChanged and Validate subscribers
            // stay attached. Close itself does not change State.
            _requestReceived = null;
            _sendFailed = null;
            _connectFailed = null;
        }

        /// <summary>
        /// 收到请求时。
        /// </summary>
        public event EventHandler<SipRequestReceivedEventArgs> RequestReceived
        {
            add
            {
                _requestReceived += value;
            }
            remove
            {
                _requestReceived -= value;
            }
        }

        /// <summary>
        /// Copies the delegate into a local first, so an unsubscribe on another thread between the
        /// null check and the call cannot leave a null delegate to invoke.
        /// </summary>
        private void RaiseRequestReceived(SipRequestReceivedEventArgs argument)
        {
            EventHandler<SipRequestReceivedEventArgs> e = _requestReceived;
            if (e != null)
            {
                e(this, argument);
            }
        }

        /// <summary>
        /// 发送消息失败时。
        /// </summary>
        public virtual event EventHandler<SendFailedEventArgs> SendFailed
        {
            add
            {
                _sendFailed += value;
            }
            remove
            {
                _sendFailed -= value;
            }
        }

        protected void RaiseSendFailed(SendFailedEventArgs argument)
        {
            EventHandler<SendFailedEventArgs> e = _sendFailed;
            if (e != null)
            {
                e(this, argument);
            }
        }

        /// <summary>
        /// 连接失败时。
        /// </summary>
        public virtual event EventHandler<FailedEventArgs> ConnectFailed
        {
            add
            {
                _connectFailed += value;
            }
            remove
            {
                _connectFailed -= value;
            }
        }

        protected void RaiseConnectFailed(FailedEventArgs argument)
        {
            EventHandler<FailedEventArgs> e = _connectFailed;
            if (e != null)
            {
                e(this, argument);
            }
        }

        /// <summary>
        /// 连接状态改变时。
        /// </summary>
        public event EventHandler<StateChangedEventArgs> StateChanged
        {
            add
            {
                _stateChanged += value;
            }
            remove
            {
                _stateChanged -= value;
            }
        }

        protected void RaiseStateChanged(StateChangedEventArgs argument)
        {
            EventHandler<StateChangedEventArgs> e = _stateChanged;
            if (e != null)
            {
                e(this, argument);
            }
        }

        /// <summary>
        /// 验证请求。
        /// </summary>
        public event EventHandler<SipValidateEventArgs> Validate
        {
            add
            {
                _validate += value;
            }
            remove
            {
                _validate -= value;
            }
        }

        /// <summary>
        /// Returns true only when a handler exists and runs without throwing. A false result makes
        /// ReceiveMessage fall back to raising the final response itself.
        /// </summary>
        private bool RaiseValidate(SipValidateEventArgs argument)
        {
            EventHandler<SipValidateEventArgs> e = _validate;
            if (e != null)
            {
                try
                {
                    e(this, argument);
                    return true;
                }
                catch (Exception exception)
                {
                    // The exception is logged and swallowed; control falls through to return
                    // false.
                    ClientLogger.WriteConnection("Validate Exception" + this.IsCS, 20, argument.Response.Message.ToString() + "\r\n\r\n" + exception.ToString(), 1);
                }
            }
            return false;
        }

        /// <summary>
        /// 实现 IDisposable。
        /// </summary>
        public virtual void Dispose()
        {
            // Close runs only for a live connection; GC.SuppressFinalize then stops the finalizer
            // from repeating that check.
            if (State == ConnectionState.Connected)
            {
                Close();
            }

            GC.SuppressFinalize(this);
        }

        protected void LogError(Exception ex)
        {
            // SocketException gets its ErrorCode, SocketErrorCode and NativeErrorCode logged; any
            // other exception is logged through ToString only.
            if (ex is SocketException)
            {
                SocketException sockEx = ex as SocketException;
                ClientLogger.WriteConnectionFailed("通信层异常" + this.IsCS, string.Format("ErrorCode:{0}, SocketErrorCode:{1}, NativeErrorCode:{2}, Message:{3} \r\n{4} ",
                    sockEx.ErrorCode, sockEx.SocketErrorCode, sockEx.NativeErrorCode, sockEx.Message, sockEx));
            }
            else
            {
                ClientLogger.WriteConnectionFailed("通信层异常" + this.IsCS, ex.ToString());
            }
        }

        /// <summary>
        /// 当前Adapter速度
        /// </summary>
        public virtual long CurrentAdapterSpeed
        {
            // Subclasses may override it; the base has no adapter to report.
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// 当前Adapter网卡物理地址
        /// </summary>
        public string CurrentAdapterCardAddress
        {
            get
            {
                return string.Empty;
            }
        }


        #region [ PairUp 相关 ]

        private MessageValue FindPairUpMessage(SipcMessage msg)
        {
            return FindPairUpMessageValue(msg);
        }

        /// <summary>
        /// Returns null for a null message or a message with no entry. The key is built from the
        /// message each time, so lookups rely on MessageKey's equality, not on object identity.
        /// </summary>
        private MessageValue FindPairUpMessageValue(SipcMessage msg)
        {
            if (msg == null)
            {
                return null;
            }

            MessageValue messageValue = null;
            // The sending and timer threads both call this; the lock keeps the lookup consistent
            // with concurrent adds and removes.
            lock (PairUpMessageList)
            {
                MessageKey key = new MessageKey(msg);
                if (PairUpMessageList.ContainsKey(key))
                {
                    messageValue = (MessageValue)PairUpMessageList[key];
                }
            }

            return messageValue;
        }

        private MessageValue FindPairUpMessageValue(SipMessageBase msg)
        {
            return FindPairUpMessageValue(msg.Message);
        }

        /// <summary>
        /// Outgoing side: requests wait for a response and invite responses wait for a request, so
        /// only these two kinds enter the table.
        /// </summary>
        private bool IsPairUpMessage(SipMessageBase msg)
        {
            if (msg == null)
            {
                return false;
            }

            return (msg is SipRequest) ||
                (msg is SipInviteResponse);
        }

        /// <summary>
        /// Incoming side: every response is matched against the table, and so are requests with
        /// Method "A". ReceiveMessage pairs an "A" request with a sent SipInviteResponse and wraps
        /// it as a SipAckRequest.
        /// </summary>
        private bool IsPairUpMessage(SipcMessage msg)
        {
            if (msg == null)
            {
                return false;
            }

            if (msg is SipcResponse)
            {
                return true;
            }
            return (msg is SipcRequest) && ((msg as SipcRequest).Method == "A");
        }

        /// <summary>
        /// Adds an entry only once per key. A second send of the same message keeps the first
        /// entry, together with its retry count and body parts.
        /// </summary>
        private void AppendPairUpMessage(SipMessageBase msg)
        {
            if (!IsPairUpMessage(msg))
            {
                return;
            }

            try
            {
                MessageValue messageValue;
                MessageKey key;
                lock (PairUpMessageList)
                {
                    // FindPairUpMessage takes the same lock again; C# lock is re-entrant on the
                    // same thread, so this does not deadlock.
                    messageValue = FindPairUpMessage(msg.Message);
                    if (messageValue != null)
                    {
                        return;
                    }

                    messageValue = new MessageValue(msg);

                    key = new MessageKey(msg);

                    // The earlier lookup under the same lock keeps Hashtable.Add from throwing on
                    // a duplicate key in normal flow. Any exception that does occur is logged
                    // below and the message stays untracked.
                    PairUpMessageList.Add(key, messageValue);
                }
            }
            catch (Exception exception)
            {
                ClientLogger.WriteConnection("PairUp Exception" + this.IsCS, 20, msg.ToString() + "\r\n\r\n" + exception.ToString(), 1);
            }
        }

        /// <summary>
        /// A message with no entry is ignored, so calling this twice for the same message is
        /// harmless.
        /// </summary>
        private void RemovePairUpMessage(SipMessageBase msg)
        {
            if (msg == null)
            {
                return;
            }

            MessageKey key;
            lock (PairUpMessageList)
            {
                key = new MessageKey(msg);

                if (PairUpMessageList.ContainsKey(key))
                {
                    PairUpMessageList.Remove(key);
                }
            }
        }

        private void ClearPairUpMessage()
        {
            lock (PairUpMessageList)
            {
                PairUpMessageList.Clear();
            }
        }

        //<summary>
        // 对消息列表中的消息 一起发送失败事件
        //</summary>
        private void RaiseAllPairUpMessageSendFailed()
        {
            // Holds the table lock while SendFailed handlers run, so a handler that touches the
            // table from another thread waits until reporting ends.
            lock (PairUpMessageList)
            {
                foreach (MessageValue value in PairUpMessageList.Values)
                {
                    SipMessageHelper.RaiseSendMessageFailed(value.Message, null, ClientCommLayerString.DefaultSendFaildText, RaiseSendFailed);
                }
            }
        }

        /// <summary>
        /// Any response with StatusCode below 200 counts as temporary. For example, 100 or 188
        /// returns true and 200 returns false; requests and null return false.
        /// </summary>
        private bool IsTempResponse(SipcMessage msg)
        {
            if (msg == null)
            {
                return false;
            }
            if (!(msg is SipcResponse))
            {
                return false;
            }
            return (msg as SipcResponse).StatusCode < 200;
        }


        //<summary>
        // 监视配对消息，看是不是超时
        //</summary>
        private void CheckMessageTimeOut(object state)
        {
            // Runs on a timer thread once per second. Each tick calls GrowTimerCounter on every
            // pending entry and compares the result with Option.Timeout.
            List<MessageValue> messageList = null;
            lock (PairUpMessageList)
            {
                // Returns at once on an empty table, so an idle connection costs one lock per
                // tick.
                if (PairUpMessageList.Count == 0)
                {
                    return;
                }
                messageList = null;

                foreach (MessageValue message in PairUpMessageList.Values)
                {
                    // Due entries are first collected into a separate list, because the entries
                    // are removed below and a Hashtable must not change while its Values are being
                    // enumerated.
                    if (message.GrowTimerCounter() >= Option.Timeout)
                    {
                        if (messageList == null)
                        {
                            messageList = new List<MessageValue>(3);
                        }
                        messageList.Add(message);
                    }
                }

                if (messageList != null)
                {
                    foreach (MessageValue mv in messageList)
                    {
                        // An entry with retries left is resent; RetrySendMessage resets its
                        // counter on success, so it waits a full Timeout again.
                        if (mv.RetryTimes > 0)
                        {
                            RetrySendMessage(mv);
                        }
                        else
                        {
                            RemovePairUpMessage((SipMessageBase)mv);
                            // Removed before the event is raised, so a late reply no longer
                            // matches it and no second timeout fires for it.
                            RaiseWaitTimeoutEvent((SipMessageBase)mv);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The entry's RetryTimes is the remaining resend budget. _SendMessage also uses it as its
        /// own retry limit, because GetMaxRetryTimes finds the entry.
        /// </summary>
        private void RetrySendMessage(MessageValue mv)
        {
            SipMessageBase msg = mv.Message;

            if (mv.RetryTimes <= 0)
            {
                return;
            }

            try
            {
                int rt = _SendMessage(msg);
                // Subtracts the attempts actually made. For example, with RetryTimes 3 and a
                // first-try success, rt is 1 and RetryTimes becomes 2; with a success on the
                // second try, rt is 2 and RetryTimes becomes 1.
                mv.RetryTimes = mv.RetryTimes - rt;
            }
            catch (Exception ex)
            {
                // A failed resend takes the entry out of the table, as a failed first send never
                // enters it, so SendFailed is its one report and no wait timeout follows.
                RemovePairUpMessage(msg);
                SipMessageHelper.RaiseSendMessageFailed(msg, ex, ClientCommLayerString.DefaultSendFaildText, RaiseSendFailed);
                LogError(ex);
            }
        }

        /// <summary>
        /// Invite responses waited for an ACK, and other requests waited for a response. Any other
        /// message type raises nothing.
        /// </summary>
        private void RaiseWaitTimeoutEvent(SipMessageBase message)
        {
            if (message is SipInviteResponse)
            {
                SipMessageHelper.RaiseWaitAckTimeout(message as SipInviteResponse);
            }
            else if (message is SipRequest)
            {
                SipMessageHelper.RaiseWaitResponseTimeout(message as SipRequest);
            }
        }
        #endregion PairUp 相关

        #region [ SendFormat ]

        /// <summary>
        /// 发送消息（单条）
        /// </summary>
        protected void SendMessage(SipMessageBase msg)
        {
            #region 消息合法性检查

            // CheckMessage has already logged the rejected message, so no SendFailed is raised for
            // it.
            if (!CheckMessage(msg))
            {
                // 属于直接丢弃的错误报文
                return;
            }
            #endregion 消息合法性检查

            #region 消息发送
            lock (_syncObjSendReceive)  //发送和接收互斥。
            {
                try
                {
                    // The message is registered only after _SendMessage returns. A message whose
                    // every attempt throws is never tracked and is reported through SendFailed
                    // only.
                    _SendMessage(msg);

                    // Registering under _syncObjSendReceive means a reply cannot be processed
                    // before its entry exists.
                    AppendPairUpMessage(msg);
                    SipMessageHelper.RaiseSent(msg);
                }
                catch (SipConnectionException exception)
                {
                    SipMessageHelper.RaiseSendMessageFailed(msg, exception, exception.Message, RaiseSendFailed);
                    LogError(exception);
                }
                catch (SocketException sex)
                {
                    LogError(sex);
                    if (sex.SocketErrorCode == SocketError.WouldBlock)
                    {
                        // WouldBlock is passed back to the caller without a SendFailed event;
                        // every other socket error is reported as a send failure.
                        throw;
                    }
                    else
                    {
                        SipMessageHelper.RaiseSendMessageFailed(msg, sex, ClientCommLayerString.DefaultSendFaildText, RaiseSendFailed);
                    }
                }
                catch (Exception e)
                {
                    SipMessageHelper.RaiseSendMessageFailed(msg, e, ClientCommLayerString.DefaultSendFaildText, RaiseSendFailed);
                    LogError(e);
                }
            }
            #endregion 消息发送
        }

        #region [ Get ]

        /// <summary>
        /// Prefers the tracked entry's remaining RetryTimes over the message's own value, so a
        /// resend cannot exceed what is left of the budget.
        /// </summary>
        private int GetMaxRetryTimes(SipMessageBase msg)
        {
            MessageValue mv = FindPairUpMessageValue(msg);
            if (mv != null)
            {
                return mv.RetryTimes;
            }

            return msg.RetryTimes;
        }

        #endregion [ Get ]

        #region [ 单一发送 ]

        /// <summary>
        /// Returns the number of attempts made. For example, with maxRetryTimes 2, a success on the
        /// first try returns 1. If attempts at i = 0, 1 and 2 all throw, the third exception is
        /// rethrown, so the message gets at most maxRetryTimes + 1 attempts.
        /// </summary>
        private int _SendMessage(SipMessageBase msg)
        {
            int i;

            int maxRetryTimes = GetMaxRetryTimes(msg);

            // Serialised once, and the same bytes are written on every attempt.
            byte[] buffer = msg.Message.ToBinary();

            i = 0;
            while (true)
            {
                try
                {
                    SendMessage(buffer);
                    // On a resend the entry exists and its wait counter restarts. On a first send
                    // there is no entry yet, so nothing is reset.
                    MessageValue mv = FindPairUpMessageValue(msg);
                    if (mv != null)
                    {
                        mv.ResetTimerCounter();
                    }
                    OnSendSuccessed(msg);
                    break;
                }
                catch (Exception)
                {
                    if (i >= maxRetryTimes)
                    {
                        throw;
                    }

                    // SendFaildDelay is in seconds. For example, 2 sleeps 2000 ms, and
                    // _syncObjSendReceive stays held while it sleeps.
                    Thread.Sleep(Option.SendFaildDelay * 1000);
                }
                i++;
            }
            // Only successful sends are logged here; failures reach LogError through the callers.
            ClientLogger.WriteSipc(string.Format("Send:{0}", IsForConversationConnection ? "CS" : ""), msg.Message);
            return i + 1;
        }

        #endregion [ 单一发送 ]

        #region [ 批量发送 ]

        /// <summary>
        /// 批量发送，提高发送速度
        /// </summary>
        protected void SendMessage(SipMessageBase[] msgs)
        {
            // An empty array returns without touching the lock; a single message goes through the
            // single-message path and its exception handling.
            if (msgs.Length == 0)
            {
                return;
            }

            if (msgs.Length == 1)
            {
                SendMessage(msgs[0]);
                return;
            }


            lock (_syncObjSendReceive)
            {
                List<MessageTimesPair> list = new List<MessageTimesPair>();
                // Messages failing CheckMessage are dropped from the batch with only
                // CheckMessage's log entry. Each remaining message gets RetryTimes + 1 attempts.
                foreach (SipMessageBase msg in msgs)
                {
                    if (CheckMessage(msg))
                    {
                        list.Add(new MessageTimesPair(msg, msg.RetryTimes + 1));
                    }
                }

                int i = 0;

                while (true)
                {
                    // A fresh stream is built each round, so a retry carries only the messages
                    // still in list.
                    MemoryStream stream = new MemoryStream();
                    try
                    {
                        if (list.Count == 0)
                        {
                            break;
                        }

                        List<MessageTimesPair> reductionList = new List<MessageTimesPair>();


                        foreach (MessageTimesPair messageTimes in list)
                        {
                            SipMessageBase msg = messageTimes.Message;
                            // Decrements first, then checks. For example, A with RetryTimes 0
                            // starts at TryTimes 1 and drops to 0 in round 0, which marks it as
                            // last-chance. B with RetryTimes 1 drops to 1 and is marked in round
                            // 1.
                            if ((messageTimes.TryTimes = messageTimes.TryTimes - 1) <= 0)
                            {
                                reductionList.Add(messageTimes);
                            }
                            byte[] buffer = msg.Message.ToBinary();
                            stream.Write(buffer, 0, buffer.Length);
                        }

                        try
                        {
                            // All surviving messages go in one write, so they succeed or fail
                            // together.
                            SendMessage(stream.ToArray());
                            foreach (MessageTimesPair messageTimes in list)
                            {
                                try
                                {
                                    SipMessageBase msg = messageTimes.Message;
                                    ClientLogger.WriteSipc(string.Format("Send:{0}", IsForConversationConnection ? "CS" : ""), msg.Message);
                                    // Only messages already in the table have an entry here; their
                                    // RetryTimes is reduced by i, the number of failed rounds
                                    // before this write.
                                    MessageValue mv = FindPairUpMessageValue(msg);
                                    if (mv != null)
                                    {
                                        mv.RetryTimes -= i;
                                        mv.ResetTimerCounter();
                                    }
                                    // Registered after the entry check above, so a newly added
                                    // message starts with its own RetryTimes and no deduction.
                                    AppendPairUpMessage(msg);
                                    OnSendSuccessed(msg);
                                    SipMessageHelper.RaiseSent(msg);
                                }
                                catch (Exception e)
                                {
                                    LogError(e);
                                }
                            }
                            break;
                        }
                        catch (Exception e)
                        {
                            // Only messages whose attempts ran out this round are reported as
                            // failed and dropped; the rest are sent again in the next round, after
                            // the delay.
                            foreach (MessageTimesPair messageTimes in reductionList)
                            {
                                SipMessageBase msg = messageTimes.Message;

                                list.Remove(messageTimes);

                                SipMessageHelper.RaiseSendMessageFailed(msg, e, ClientCommLayerString.DefaultSendFaildText, RaiseSendFailed);
                            }

                            LogError(e);

                            // Ends when nothing is left to send, so no sleep follows the last
                            // failure.
                            if (list.Count == 0)
                            {
                                break;
                            }
                            else
                            {
                                Thread.Sleep(Option.SendFaildDelay * 1000);
                            }
                        }
                    }
                    finally
                    {
                        if (stream != null)
                        {
                            stream.Dispose();
                        }
                    }
                    // Counts failed rounds; the success path uses it to reduce the RetryTimes of
                    // tracked messages.
                    i++;
                }
            }
        }
        #endregion [ 批量发送 ]

        /// <summary>
        /// Hook for subclasses, called after each message is written successfully.
        /// </summary>
        protected virtual void OnSendSuccessed(SipMessageBase message)
        {
        }

        #endregion

        #region 消息合法性检查

        private bool CheckMessage(SipMessageBase msg)
        {
            // A message without a CallId is rejected and logged at level 20, and neither send path
            // raises SendFailed for it.
            if (msg.Message.CallId == null)
            {
                ClientLogger.WriteGeneral("消息符合规范，缺少CallId消息头", msg.Message.ToString(), 20);
                return false;
            }
            return true;
        }
        #endregion

        /// <summary>
        /// 解析接收的字节流并分发到不同的消息队列。
        /// </summary>
        /// <param name="buffer">缓存</param>
        /// <param name="begin">起始位置</param>
        /// <param name="count">缓存数据大小</param>
        protected void ParseMessage(byte[] buffer, int begin, int count)
        {
            // Parsing runs on the caller's thread; matched messages are handled through the parser
            // events before Parse returns, unless the parser queues them.
            Parser.Parse(buffer, begin, count);
        }

        protected void ParseMessage(byte[] buffer)
        {
            Parser.Parse(buffer, 0, buffer.Length);
        }

        #region [ 解析事件 ]

        // 解析响应
        private void Parser_ResponseReceived(object sender, SipcResponse response)
        {
            ReceiveMessage(response);
        }

        // 解析请求
        private void Parser_RequestReceived(object sender, SipcRequest request)
        {
            ReceiveMessage(request);
        }

        // 解析出错
        private void Parser_MessageParsingFailed(object sender, EventArgs e)
        {
            // Runs on a thread-pool thread, so the Parse call that raised this event returns
            // without waiting for the log, the hook and Close.
            ThreadPool.QueueUserWorkItem(new WaitCallback((o) =>
                {
                    ClientLogger.WriteGeneral("解析接收数据时发生错误", Parser.GetUnderlyContent(), 30);
                    OnMessageParsingFailed();
                    Close();
                }));
        }

        /// <summary>
        /// Hook for subclasses, called before Close after a parse failure.
        /// </summary>
        protected virtual void OnMessageParsingFailed()
        {
        }
        #endregion [ 解析事件 ]

        /// <summary>
        /// 接收到解析后的消息对象后，根据规则匹配消息。
        /// </summary>
        /// <param name="msg"></param>
        private void ReceiveMessage(SipcMessage msg)
        {
            try
            {
                // Waits for any send in progress, including its retry sleeps, before the message
                // is handled.
                lock (_syncObjSendReceive)
                {
                    //显示当前log信息
                    ClientLogger.WriteSipc(string.Format("Receive:{0}", IsForConversationConnection ? "CS" : ""), msg);
                    // Every incoming response, and every request with Method "A", is matched
                    // against the table. Other requests skip it and go straight to
                    // RequestReceived.
                    if (IsPairUpMessage(msg))
                    {
                        MessageValue mv = FindPairUpMessage(msg);
                        SipMessageBase sentMsg = (SipMessageBase)mv;
                        if (sentMsg != null)
                        {
                            bool isTempResponse = IsTempResponse(msg);
                            // A tracked ACK request is released by its first final reply;
                            // temporary replies leave it pending.
                            if (sentMsg is SipAckRequest)
                            {
                                if (!isTempResponse)
                                {
                                    RemovePairUpMessage(sentMsg);
                                }
                            }
                            else if (sentMsg is SipInviteResponse)
                            {
                                // Only a request can answer an invite response; a response matched
                                // to it is ignored.
                                if (msg is SipcRequest)
                                {
                                    if (!isTempResponse)
                                    {
                                        RemovePairUpMessage(sentMsg);
                                    }

                                    // The ACK event is raised for every matching request, but only
                                    // a non-temporary one releases the entry.
                                    SipMessageHelper.RaiseAckReceived(sentMsg as SipInviteResponse, new SipAckRequest(msg as SipcRequest, sentMsg as SipInviteResponse));
                                }
                            }
                            else if (sentMsg is SipResponse)
                            {
                                // SipInviteResponse is tested before this branch because it is
                                // itself a SipResponse, as the assignment in the request branch
                                // shows; in the reverse order, invite responses would be handled
                                // here.
                                if (!isTempResponse)
                                {
                                    RemovePairUpMessage(sentMsg);
                                }
                            }
                            else if (sentMsg is SipRequest)
                            {
                                SipRequest request = (SipRequest)sentMsg;
                                if (msg is SipcResponse)
                                {
                                    SipcResponse response = (SipcResponse)msg;

                                    // Requests with Method "I" get a SipInviteResponse, and all
                                    // other requests get a plain SipResponse.
                                    SipResponse sr = request.Message.Method == "I" ? new SipInviteResponse(response, request) : new SipResponse(response, request);

                                    // Statuses 420 and 421 with a WWWAuthenticate header, or 494
                                    // for any method except "R", end the wait and go to Validate
                                    // first.
                                    if (((response.StatusCode == 420 || response.StatusCode == 421)
                                        && response.WWWAuthenticate != null) || (response.StatusCode == 494 && request.Message.Method != "R"))
                                    {
                                        //有资源方验证
                                        RemovePairUpMessage(request);

                                        // The final response is raised here only when Validate has
                                        // no handler or its handler throws.
                                        if (!RaiseValidate(new SipValidateEventArgs(sr)))
                                        {
                                            sr.Message.Body = mv.GetFullBody(response);
                                            SipMessageHelper.RaiseFinalResponseReceived(request, sr);
                                        }
                                    }
                                    else if (isTempResponse)
                                    {
                                        // Body parts from status 188 replies are kept on the
                                        // entry. GetFullBody later joins them with the final
                                        // response's body.
                                        if (response.StatusCode == 188)
                                        {
                                            mv.AppendBodyPart(response);
                                        }
                                        SipMessageHelper.RaiseResponseReceived(request, sr);
                                    }
                                    else
                                    {
                                        // The full body is set before the entry is removed, and
                                        // the event follows, so handlers see a complete, untracked
                                        // response.
                                        sr.Message.Body = mv.GetFullBody(response);
                                        RemovePairUpMessage(request);
                                        SipMessageHelper.RaiseFinalResponseReceived(request, sr);
                                    }
                                }
                            }

                            // Any temporary reply to a tracked message restarts its wait counter,
                            // so provisional replies delay the timeout.
                            if (isTempResponse)
                            {
                                mv.ResetTimerCounter();
                            }
                        }
                        else
                        {
                            ClientLogger.WriteConnection("接收消息匹配失败", 20, msg.ToString(), 1);
                        }
                    }
                    else
                    {
                        // All responses take the matching path above, so only requests reach this
                        // branch.
                        if (msg is SipcRequest)
                        {
                            SipRequest request = new SipRequest(msg as SipcRequest);
                            request.IsFromConversationConnection = IsForConversationConnection;
                            RaiseRequestReceived(new SipRequestReceivedEventArgs(request));
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {

            }
            catch (Exception e)
            {
                // Errors from handlers or casts are logged and swallowed, so one bad message does
                // not stop later ones. ThreadAbortException is caught separately and not logged.
                ClientLogger.WriteException(e);
            }
        }

        /// <summary>
        /// Subclasses must set this before sending or reaching Connected, because sending and the
        /// timer callback dereference it.
        /// </summary>
        public SipConnectionOption Option
        {
            get
            {
                return this._option;
            }
            protected set
            {
                this._option = value;
            }
        }

        /// <summary>
        /// Appended to log categories so that the two connection kinds can be told apart.
        /// </summary>
        public string IsCS
        {
            get
            {
                if (!IsForConversationConnection)
                {
                    return "";
                }
                return " (CS)";
            }
        }

        /// <summary>
        /// Batch-send bookkeeping that pairs a message with its remaining attempts and lives only
        /// for one SendMessage(SipMessageBase[]) call.
        /// </summary>
        class MessageTimesPair
        {
            public MessageTimesPair(SipMessageBase message, int tryTimes)
            {
                Message = message;
                // Starts at RetryTimes + 1 and is decremented once per round before the write.
                TryTimes = tryTimes;
            }

            private SipMessageBase _Message;
            public SipMessageBase Message
            {
                get
                {
                    return _Message;
                }
                set
                {
                    _Message = value;
                }
            }

            private int _TryTimes;
            public int TryTimes
            {
                get
                {
                    return _TryTimes;
                }
                set
                {
                    _TryTimes = value;
                }
            }
        }
    }
}
