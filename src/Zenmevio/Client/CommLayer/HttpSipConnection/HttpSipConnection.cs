using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using Zenmevio.Client.Base.Comm;
using WelreTia;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using Zenmevio.Client.CommLayer;
using Zenmevio.Client.CommLayer.Common;

namespace Zenmevio.Client.CommLayer.HttpSipConnection
{
    sealed class HttpSipConnection : SipConnectionBase
    {
        /// <summary>
        /// Attempts per HTTP request in _SendMessage; with the 2000 ms pause after each failed
        /// attempt, a request that keeps failing waits 4 × 2 s = 8 s on top of its request timeouts
        /// before giving up.
        /// </summary>
        const int MaxTryTimes = 5;
        /// <summary>
        /// Both the lowest polling interval some messages ask for and the pause RunningProc holds
        /// its lock for after each tick.
        /// </summary>
        const int _MinRequestPeriod = 500;
        const int _NormalRequestPeriod = 2000;
        /// <summary>
        /// Upper bound for the polling interval that KeepTimer installs in all the shown calls.
        /// </summary>
        const int _MaxRequestPeriod = 15000;
        /// <summary>
        /// Divisor in UpdateTimer: the interval grows by one tenth of the time since _RefTime.
        /// </summary>
        const int _TimerBufferSize = 10;

        /// <summary>
        /// Terminator written after every request body; the same number of bytes at the end of a
        /// response body is left unread.
        /// </summary>
        private static readonly byte[] _EndOfMessage = Encoding.UTF8.GetBytes("SIPP");
        /// <summary>
        /// Static, so the i= sequence is shared by every instance in the process and keeps
        /// increasing across connections.
        /// </summary>
        private static long _CSeqNumber = 0;


        /// <summary>
        /// Cached remote endpoint, computed once by RemoteEndPoint.
        /// </summary>
        private IPEndPoint _IpEndPoint;
        private string _Pragma;
        /// <summary>
        /// One-shot timer running RunningProc; null before the connection first reaches Connected
        /// and after CloseTimer.
        /// </summary>
        private Timer _Timer;
        //----------------------send Queue----------------------------
        private EventHandler<SendFailedEventArgs> _sendFailed;
        private readonly object _IpEndPointLocker = new object();
        private readonly object _syncLockClose = new object();
        /// <summary>
        /// Index 0 holds responses and ACKs, index 1 everything else, and ReadMessageItem empties
        /// index 0 first. The array object itself is the lock for both queues.
        /// </summary>
        private readonly Queue<SipMessageBase>[] _SendingMessageList = new Queue<SipMessageBase>[2] { 
            new Queue<SipMessageBase>() ,
            new Queue<SipMessageBase>() };
        private readonly object _syncLockPeekedMessageFlag = new object();
        //-------------------------recevived queue---------------------
        private byte[] _Buffer = new byte[1024];
        private IWebProxy _WebProxy;
        private Object _syncLockRunningProc = new object();
        /// <summary>
        /// True once RunningProc has drained the queues since the last kick, so the next Send may
        /// fire the timer at once; false while such a kick is pending.
        /// </summary>
        private volatile bool _peekedMessageFlag = true;
        /// <summary>
        /// RunningProc stops taking queued messages once CanSendNow returns false; the rest wait
        /// for a later tick.
        /// </summary>
        private readonly SendWindow _sendWindow= new SendWindow(60 * 1000,100);
        /// <summary>
        /// _MinPeriod and _MaxPeriod clamp the interval UpdateTimer computes, _RefTime is the start
        /// point of its growth, and _CurTimeSpan is the last interval scheduled, read by KeepTimer.
        /// </summary>
        private int _MinPeriod = _NormalRequestPeriod;
        private int _MaxPeriod = _MaxRequestPeriod;
        private DateTime _RefTime = DateTime.MinValue;
        private volatile int _CurTimeSpan = _NormalRequestPeriod;

        /// <summary>
        /// Stores the option in the base, which the Option property reads back by cast, and
        /// subscribes to StateChanged so that reaching Connected starts polling.
        /// </summary>
        public HttpSipConnection(object context, HttpSipConnectionOption option)
            : base(context)
        {
            base.Option = option;
            this.StateChanged += new System.EventHandler<StateChangedEventArgs>(HttpSipConnection_StateChanged);
        }

        void HttpSipConnection_StateChanged(object sender, StateChangedEventArgs e)
        {
            if (e.NewState == ConnectionState.Connected)
            {
                this.StartTimer();
            }
        }

        /// <summary>
        /// Fixed loopback address; a new object on every read.
        /// </summary>
        public override IPEndPoint LocalEndPoint
        {
            get { return new IPEndPoint(IPAddress.Parse("127.0.0.1"), 8001); }
        }

        /// <summary>
        /// Resolved lazily with double-checked locking and cached for the life of the object, so
        /// later changes to HttpTurnal are not seen. The host of HttpTurnal is looked up by DNS and
        /// its first address taken, with the URL's port (80 for an http URL that names none); an
        /// empty option or any failure gives loopback port 8002.
        /// </summary>
        public override IPEndPoint RemoteEndPoint
        {
            get
            {
                if (_IpEndPoint == null)
                {
                    lock (_IpEndPointLocker)
                    {
                        if (_IpEndPoint == null)
                        {
                            try
                            {
                                if (String.IsNullOrEmpty(Option.HttpTurnal))
                                {
                                    _IpEndPoint = new IPEndPoint(IPAddress.Parse("127.0.0.1"), 8002);
                                }
                                else
                                {
                                    UriBuilder builder = new UriBuilder(Option.HttpTurnal);
                                    _IpEndPoint = new IPEndPoint(Dns.GetHostEntry(builder.Host).AddressList[0], builder.Port);

                                }
                            }
                            catch
                            {
                                _IpEndPoint = new IPEndPoint(IPAddress.Parse("127.0.0.1"), 8002);
                            }
                        }
                    }
                }

                return _IpEndPoint;
            }
        }

        private delegate void AsyncBeginHttpRequest(string uri);

        /// <summary>
        /// Runs the connect on a thread-pool thread through the delegate's BeginInvoke and returns
        /// at once; the outcome arrives as a change to Connected or Disconnected plus
        /// ConnectFailed. Only a missing HttpTurnal fails on the calling thread, through the catch
        /// below.
        /// </summary>
        public override void Connect(string host, int port)
        {
            this.WriteConnectionLog();

            this.State = ConnectionState.Connecting;
            _Pragma = "xz4BBcV" + Guid.NewGuid().ToString();
            try
            {
                if (String.IsNullOrEmpty(Option.HttpTurnal))
                {
                    throw new ArgumentNullException("HttpTurnal");
                }

                // For example, the first request in the process gets ?t=i&i=1 appended to the
                // tunnel URL.
                string uri = Option.HttpTurnal + "?t=i&i=" + GetNextCSeqNumber();
                AsyncBeginHttpRequest action = new AsyncBeginHttpRequest(BeginSendMessage);
                action.BeginInvoke(uri, EndSendMessage, this);
            }
            catch (Exception ex)
            {
                this.State = ConnectionState.Disconnected;
                this.LogError(ex);
                this.RaiseConnectFailed(new FailedEventArgs(ex));
            }
        }

        /// <summary>
        /// Sends the t=i request with no body, only the terminator, with up to five attempts;
        /// setting Connected fires HttpSipConnection_StateChanged, which starts the polling timer.
        /// </summary>
        private void BeginSendMessage(string uri)
        {
            try
            {
                _SendMessage(uri, null, MaxTryTimes);
                this.State = ConnectionState.Connected;
            }
            catch (Exception ex)
            {
                this.State = ConnectionState.Disconnected;
                this.LogError(ex);
                RaiseConnectFailed(new FailedEventArgs(ex));
            }
        }

        private void EndSendMessage(IAsyncResult result)
        {

        }

        /// <summary>
        /// Writes the tunnel URL and the proxy host and port of ConnectionFactory.WebProxy to the
        /// connection log, once as plain text and once as tagged text.
        /// </summary>
        private void WriteConnectionLog()
        {
            string proxyHost = CommHelper.GetProxyHost(ConnectionFactory.WebProxy);
            string proxyPort = CommHelper.GetProxyPort(ConnectionFactory.WebProxy).ToString();

            //Log
            string logText = "HttpTunnel: " + this.Option.HttpTurnal + " ProxyHost:" + proxyHost + " ProxyPort:" + proxyPort;
            string fullText = "<HttpTunnel>" + this.Option.HttpTurnal + "</HttpTunnel>\r\n"
                + "<ProxyHost>" + proxyHost + "</ProxyHost>"
                + "<ProxyPort>" + proxyPort + "</ProxyPort>";

            ClientLogger.WriteConnection("HttpSipConnection", 0, logText, fullText);
        }

        /// <summary>
        /// Acts only from Connected, repeating the check under _syncLockClose. Queued messages are
        /// failed before the queues are cleared; stopping the timer and the t=d request run on a
        /// thread-pool thread, whose errors are swallowed, and the finally block sets Disconnected
        /// whatever happens there.
        /// </summary>
        public override void Close()
        {
            if (this.State != ConnectionState.Connected)
            {
                return;
            }

            lock (_syncLockClose)
            {
                if (this.State != ConnectionState.Connected)
                {
                    return;
                }

                ClientLogger.WriteGeneral("HttpSipConnection Close", DebugHelper.GetCallStackString(1));
                base.Close();
                RaiseAllMessageSendFaild();
                ClearMessageItem();

                WaitCallback waitCallback = delegate(object state)
                {
                    try
                    {
                        this.State = ConnectionState.Closing;


                        CloseTimer();

                        // Tells the tunnel the session ends; with a zero length nothing, not even
                        // the terminator, is written as a body.
                        HttpWebRequest webRequest = CreateHttpWebRequest(Option.HttpTurnal + "?t=d&i=" + GetNextCSeqNumber());
                        webRequest.ContentLength = 0;
                        HttpWebResponse webResponse = (HttpWebResponse)webRequest.GetResponse();
                        webResponse.Close();
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        this.State = ConnectionState.Disconnected;
                    }

                };



                ThreadPool.QueueUserWorkItem(waitCallback);
            }
        }

        /// <summary>
        /// Responses and ACKs go to queue 0, so they leave before any request that was queued
        /// earlier in queue 1.
        /// </summary>
        private void AppendMessageItem(SipMessageBase msg)
        {
            lock (_SendingMessageList)
            {
                // 当资源允许和服务端行为未确定的情况下，错误恢复时待发送的消息、回复、ACK等应当向高优先级发送队列排队。
                if (msg is SipResponse || msg is SipAckRequest)
                {
                    _SendingMessageList[0].Enqueue(msg);
                }
                else
                {
                    _SendingMessageList[1].Enqueue(msg);
                }
            }
        }

        private void ClearMessageItem()
        {
            lock (_SendingMessageList)
            {
                foreach (Queue<SipMessageBase> sendQueue in _SendingMessageList)
                {
                    sendQueue.Clear();
                }
            }
        }

        /// <summary>
        /// Returns the head of the first non-empty queue in array order, or null when both are
        /// empty.
        /// </summary>
        private SipMessageBase ReadMessageItem()
        {
            lock (_SendingMessageList)
            {
                foreach (Queue<SipMessageBase> sendQueue in _SendingMessageList)
                {
                    if (sendQueue.Count > 0)
                    {
                        return sendQueue.Dequeue();
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Drains both queues, raising a send failure with the default text for each message in
        /// priority order.
        /// </summary>
        private void RaiseAllMessageSendFaild()
        {
            SipMessageBase msg;
            while ((msg = ReadMessageItem()) != null)
            {
                string text = StringTable.ClientCommLayerString.DefaultSendFaildText;
                SipMessageHelper.RaiseSendMessageFailed(msg, null, text, RaiseSendFailed);
            }
        }

        /// <summary>
        /// Only queues the message; RunningProc sends it on a timer tick. Holding
        /// _syncLockPeekedMessageFlag makes the queue-and-kick step here exclusive with
        /// RunningProc's drain-and-reset step.
        /// </summary>
        public sealed override void Send(SipMessageBase msg)
        {
            lock (_syncLockPeekedMessageFlag)
            {
                Timer timer = _Timer;
                if (timer == null && this.State != ConnectionState.Connecting && this.State != ConnectionState.Connected)
                {
                    // Closed: no timer reads the queue any more, so the message fails here, as
                    // Close fails those it finds queued.
                    SipMessageHelper.RaiseSendMessageFailed(msg, null, StringTable.ClientCommLayerString.DefaultSendFaildText, RaiseSendFailed);
                    return;
                }
                AppendMessageItem(msg);
                // Kicks the timer only for the first message after a drain; later messages in the
                // same gap go with that pending tick. Change(0, Infinite) runs one tick now and
                // replaces the current schedule, and the tick then reschedules itself.
                if (_peekedMessageFlag == true && timer != null)
                {
                    _peekedMessageFlag = false;
                    // _Timer is null until the connection first reaches Connected; the queued
                    // message then goes out on the first tick after the timer starts.
                    timer.Change(0, Timeout.Infinite);
                }
            }

        }

        /// <summary>
        /// Sends one HTTP request to url with the buffer followed by the terminator, then feeds the
        /// response body to ParseMessage. WebExceptions are retried after 2000 ms until maxTryTimes
        /// attempts are used, HTTP 401, 404 and 405 replies throw at once, and any other exception
        /// is logged and rethrown without a retry.
        /// </summary>
        private void _SendMessage(string url, byte[] buffer, int maxTryTimes)
        {
            int tryTimes = 1;
            while (true)
            {
                MemoryStream requestBufferStream = null;
                SipcLogHelper logHelper = null;
                byte[] lineBreakBuffer = null;
                try
                {
                    HttpWebRequest request = CreateHttpWebRequest(url);
                    // 40 s per attempt.
                    request.Timeout = 40000;
                    // Logging copies of request and response are built only when connection
                    // logging is on; logHelper stays null otherwise, and every later use of it
                    // sits behind the requestBufferStream check.
                    if (ClientLogger.Logger.IsLogConnection)
                    {
                        requestBufferStream = new MemoryStream(2048);
                        lineBreakBuffer = Encoding.UTF8.GetBytes("\r\n");
                        logHelper = new SipcLogHelper();
                    }
                    using (Stream stream = request.GetRequestStream())
                    {
                        // A null buffer sends just the terminator, which is how the connect
                        // request and idle polls are made.
                        if (buffer != null)
                        {
                            stream.Write(buffer, 0, buffer.Length);
                        }
                        stream.Write(_EndOfMessage, 0, _EndOfMessage.Length);
                        if (requestBufferStream != null)
                        {
                            byte[] urlBuffer = Encoding.UTF8.GetBytes(url);
                            requestBufferStream.Write(urlBuffer, 0, urlBuffer.Length);
                            requestBufferStream.Write(lineBreakBuffer, 0, lineBreakBuffer.Length);
                            byte[] headerBuffer = request.Headers.ToByteArray();
                            requestBufferStream.Write(headerBuffer, 0, headerBuffer.Length);
                            requestBufferStream.Write(lineBreakBuffer, 0, lineBreakBuffer.Length);

                            // With a body, the log shows URL and headers, then logHelper's
                            // rendering of the body, then the terminator; without one, the
                            // terminator is written straight into the stream.
                            string fullText = String.Empty;
                            if (buffer != null)
                            {
                                logHelper.Parse(buffer, 0, buffer.Length);
                                fullText = Encoding.UTF8.GetString(requestBufferStream.ToArray());
                                fullText += logHelper.ToString();
                                fullText += Encoding.UTF8.GetString(_EndOfMessage);
                            }
                            else
                            {
                                requestBufferStream.Write(_EndOfMessage, 0, _EndOfMessage.Length);
                                fullText = Encoding.UTF8.GetString(requestBufferStream.ToArray());
                            }
                            {
                                ClientLogger.WriteConnection("Send", 0, fullText, 0);
                            }
                            // Resets the log stream and helper so the same objects capture the
                            // response part.
                            requestBufferStream.Seek(0, SeekOrigin.Begin);
                            requestBufferStream.SetLength(0);
                            logHelper.Clear();
                        }

                    }

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        // Bytes to parse, excluding the trailing terminator: ContentLength 1028
                        // gives 1024. An unknown length (-1) or one of 4 or less gives 0 or below,
                        // and nothing is read.
                        int responseStreamLength = (int)response.ContentLength - _EndOfMessage.Length;
                        if (requestBufferStream != null)
                        {
                            byte[] headerBuffer = response.Headers.ToByteArray();
                            requestBufferStream.Write(headerBuffer, 0, headerBuffer.Length);
                            requestBufferStream.Write(lineBreakBuffer, 0, lineBreakBuffer.Length);
                        }

                        if (responseStreamLength > 0)
                        {
                            using (Stream responseStream = response.GetResponseStream())
                            {
                                int readByteLength;
                                // Each read asks for no more than what remains and no more than
                                // the 1024-byte _Buffer, so each ParseMessage call gets at most
                                // 1024 bytes and the last four bytes are never read. A read may
                                // return fewer bytes; the loop goes on until it returns 0.
                                while ((readByteLength = responseStream.Read(_Buffer, 0, Math.Min(responseStreamLength, _Buffer.Length))) > 0)
                                {
                                    ParseMessage(_Buffer, 0, readByteLength);

                                    responseStreamLength -= readByteLength;
                                    if (requestBufferStream != null)
                                    {

                                        logHelper.Parse(_Buffer, 0, readByteLength);
                                    }

                                }
                            }
                        }

                        if (requestBufferStream != null)
                        {
                            string fullText = Encoding.UTF8.GetString(requestBufferStream.ToArray());

                            fullText += logHelper.ToString();
                            fullText += Encoding.UTF8.GetString(_EndOfMessage);
                            {
                                ClientLogger.WriteConnection("Receive", 0, fullText, 0);
                            }
                        }
                    }
                }
                catch (WebException webException)
                {

                    this.LogError(webException);
                    HttpWebResponse errorResponse = webException.Response as HttpWebResponse;
                    if (errorResponse != null)
                    {
                        // These HTTP statuses end the request at once with a specific message
                        // rather than being retried.
                        switch (errorResponse.StatusCode)
                        {
                            case HttpStatusCode.Unauthorized:
                                throw new SipConnectionException(StringTable.User.SsiCredentialExpired, webException);
                            case HttpStatusCode.NotFound:
                                throw new SipConnectionException(StringTable.MsgLoginServiceClosed, webException);
                            case HttpStatusCode.MethodNotAllowed:
                                throw new SipConnectionException("连接已被重置", webException);
                            default:
                                break;
                        }
                    }

                    // On the last attempt, connection and name-resolution failures are marked
                    // SkipRetry; any other status on the last attempt throws without that mark.
                    if (tryTimes >= maxTryTimes)
                    {
                        if (webException.Status == WebExceptionStatus.ConnectFailure ||
                            webException.Status == WebExceptionStatus.NameResolutionFailure ||
                            webException.Status == WebExceptionStatus.ProxyNameResolutionFailure)
                        {
                            throw new SipConnectionException(String.Empty, webException) { Status = SipStatus.SkipRetry };
                        }
                    }

                    if (tryTimes >= maxTryTimes)
                    {
                        throw new SipConnectionException(String.Empty, webException);
                    }
                    // Blocks this thread before the next attempt; when called from RunningProc,
                    // its lock stays held meanwhile.
                    Thread.Sleep(_NormalRequestPeriod);
                    tryTimes++;
                    continue;
                }
                catch (Exception ex)
                {
                    this.LogError(ex);
                    throw;
                }
                break;
            }
        }

        /// <summary>
        /// Builds a t=s URL, adding &amp;l= when AcceptedMaxLength is not 0, e.g.
        /// ?t=s&amp;i=7&amp;l=4096, and sends with up to five attempts. RunningProc calls it with
        /// null to poll when nothing is queued.
        /// </summary>
        protected override void SendMessage(byte[] buffer)
        {

            string uri = Option.HttpTurnal + "?t=s&i=" + GetNextCSeqNumber();
            if (Option.AcceptedMaxLength != 0)
            {
                uri = uri + "&l=" + Option.AcceptedMaxLength;
            }

            _SendMessage(uri, buffer, MaxTryTimes);
        }

        /// <summary>
        /// Interlocked, so concurrent requests get distinct numbers; the first is 1.
        /// </summary>
        private static long GetNextCSeqNumber()
        {
            return Interlocked.Increment(ref _CSeqNumber);
        }

        private HttpWebRequest CreateHttpWebRequest(string url)
        {
            HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(url, Context, true, true);
            request.Headers.Add("Pragma", _Pragma);
            request.ContentType = "application/oct-stream";
            _WebProxy = request.Proxy;
            return request;
        }

        /// <summary>
        /// Timer callback, serialised by _syncLockRunningProc so that a kick landing during a tick
        /// waits. It schedules the next tick, then under the flag lock takes messages until the
        /// send window refuses or the queues are empty and sets _peekedMessageFlag so the next Send
        /// can kick again. It sends the batch, or an empty poll when nothing was queued; any
        /// failure is logged and closes the connection.
        /// </summary>
        private void RunningProc(Object state)
        {
            lock (this._syncLockRunningProc)
            {
                try
                {
                    // Rescheduling before the send keeps the next tick due while this one blocks
                    // on HTTP.
                    UpdateTimer();
                    if (String.IsNullOrEmpty(System.Threading.Thread.CurrentThread.Name))
                    {
                        System.Threading.Thread.CurrentThread.Name = "Zenmevio.Client.Pc.HttpSipConnection";
                    }
                    List<SipMessageBase> messageList = null;
                    SipMessageBase msg = null;

                    lock (_syncLockPeekedMessageFlag)
                    {
                        while (true)
                        {
                            if (this._sendWindow.CanSendNow() == false)
                            {
                                break;
                            }
                            msg = this.ReadMessageItem();
                            if (msg == null)
                            {
                                break;
                            }

                            if (messageList == null)
                            {
                                messageList = new List<SipMessageBase>();
                            }
                            messageList.Add(msg);
                        }
                        _peekedMessageFlag = true;
                    }
                    if (messageList != null)
                    {
                        SendMessage(messageList.ToArray());
                    }
                    else
                    {
                        SendMessage((byte[])null);
                    }
                }
                catch (Exception e)
                {
                    LogError(e);
                    Close();
                }

                // Held inside the lock, so a waiting tick cannot start sooner than 500 ms after
                // this one finishes.
                Thread.Sleep(_MinRequestPeriod);
            }
        }

        /// <summary>
        /// Replaces any old timer with a new, unscheduled one; KeepTimer then sets the 2000 to
        /// 15000 ms range and schedules the first tick at 2000 ms.
        /// </summary>
        private void StartTimer()
        {
            CloseTimer();
            _Timer = new Timer(RunningProc);
            _CurTimeSpan = _NormalRequestPeriod;
            KeepTimer(_NormalRequestPeriod, _MaxRequestPeriod);
        }

        /// <summary>
        /// Stops, disposes and clears the timer; with the field null, Send fails messages once the
        /// state is neither Connecting nor Connected.
        /// </summary>
        private void CloseTimer()
        {
            if (_Timer != null)
            {
                _Timer.Change(Timeout.Infinite, Timeout.Infinite);
                _Timer.Dispose();
                _Timer = null;
            }
        }

        /// <summary>
        /// Interval = (ms since _RefTime) / 10, clamped to [_MinPeriod, _MaxPeriod], set as a
        /// one-shot due time and stored in _CurTimeSpan. Because KeepTimer backdates _RefTime by
        /// ten times the minimum, this equals min + elapsed/10: with 2000 and 15000 it is 2000 ms
        /// at once, 5000 ms after 30 s and 15000 ms from 130 s on.
        /// </summary>
        private void UpdateTimer()
        {
            if (_Timer == null)
            {
                return;
            }

            TimeSpan sp = DateTime.Now - _RefTime;
            // The cast applies to TotalMilliseconds before the division, which is then integer
            // division.
            int ms = (int)sp.TotalMilliseconds / _TimerBufferSize;
            if (ms < _MinPeriod)
            {
                ms = _MinPeriod;
            }
            if (ms > _MaxPeriod)
            {
                ms = _MaxPeriod;
            }
            _Timer.Change(_CurTimeSpan = ms, Timeout.Infinite);
        }

        /// <summary>
        /// Changes the schedule only when the requested minimum is not above the current interval,
        /// so with 500 ms scheduled a request for 2000 is ignored, while at 5000 ms it resets to
        /// 2000. Negative arguments keep that bound. It restarts the growth from the new minimum
        /// and reschedules at once.
        /// </summary>
        private void KeepTimer(int minPeriod, int maxPeriod)
        {
            // 如果请求间隔小于当前间隔，则不修改。
            // 当满足请求间隔大于当前间隔，且定时器未刷新时间前，
            // 但服务端已有数据发送过来时，仍然会保持原来的定时器；
            // 但是这种情况非常罕见。
            if (minPeriod > _CurTimeSpan)
            {
                return;
            }

            if (minPeriod >= 0)
            {
                _MinPeriod = minPeriod;
            }
            if (maxPeriod >= 0)
            {
                _MaxPeriod = maxPeriod;
            }
            _RefTime = DateTime.Now - new TimeSpan(0, 0, 0, 0, _MinPeriod * _TimerBufferSize);
            UpdateTimer();
        }

        /// <summary>
        /// After a send succeeds, a message that maps to a period resets polling to that minimum;
        /// -1 leaves the schedule as it is.
        /// </summary>
        protected override void OnSendSuccessed(SipMessageBase message)
        {
            base.OnSendSuccessed(message);
            int timespan = GetTimespanForMessage(message.Message);
            if (timespan >= 0)
            {
                KeepTimer(timespan, _MaxRequestPeriod);
            }
        }

        /// <summary>
        /// Requests: R gives 500 ms unless its CSeq number is 5 or more with no Expires (then -1),
        /// S and SUB give 500, A gives -1, any other 2000. Other messages give 2000 only when the
        /// CSeq method is I, otherwise -1.
        /// </summary>
        private int GetTimespanForMessage(SipcMessage msg)
        {
            string method = msg.CSeq.Method;
            if (msg is SipcRequest)
            {
                switch (method)
                {
                    case "R":
                        if (msg.CSeq.Number >= 5 && msg.Expires == null)
                        {
                            return -1;
                        }

                        return _MinRequestPeriod;
                    case "S":
                    case "SUB":
                        return _MinRequestPeriod;
                    case "A":
                        return -1;
                }
                return _NormalRequestPeriod;
            }
            else if (method == "I")
            {
                return _NormalRequestPeriod;
            }

            return -1;
        }

        public override event EventHandler<SendFailedEventArgs> SendFailed
        {
            add { this._sendFailed = (EventHandler<SendFailedEventArgs>)Delegate.Combine(this._sendFailed, value); }
            remove { this._sendFailed = (EventHandler<SendFailedEventArgs>)Delegate.Remove(this._sendFailed, value); }
        }

        private EventHandler<FailedEventArgs> _connectFailed;
        public override event EventHandler<FailedEventArgs> ConnectFailed
        {
            add { this._connectFailed = (EventHandler<FailedEventArgs>)Delegate.Combine(this._connectFailed, value); }
            remove { this._connectFailed = (EventHandler<FailedEventArgs>)Delegate.Remove(this._connectFailed, value); }
        }

        /// <summary>
        /// Casts base.Option; null if the stored option is of another type.
        /// </summary>
        public HttpSipConnectionOption Option
        {
            get { return base.Option as HttpSipConnectionOption; }
        }

        /// <summary>
        /// The timer is stopped after the base has been disposed.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            CloseTimer();
        }

        /// <summary>
        /// Returns a fixed label for the HTTP mode followed by the text for the current state.
        /// </summary>
        public override string ToString()
        {
            return GetWebProxyType();
        }

        private string GetWebProxyType()
        {
            return "HTTP方式 － " + Tools.GetConnectionStateString(this.State);
        }

        public override SipConnectionType ConnectionType
        {
            get { return SipConnectionType.Http; }
        }
    }
}
