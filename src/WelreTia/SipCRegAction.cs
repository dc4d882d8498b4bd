/*
 * Performs SIP-C registration for a User and blocks until the outcome arrives through request
 * callbacks. Execute builds an "R" request with an XML body from InnerBuidRegBody, stores its call
 * ID and CSeq on the User, sends it and waits on waitRegResult for up to TimeOut. A 401 response
 * makes SipcAuth send a second request on the same call ID with the next CSeq and an Authorization
 * header. A 200 loads expiry, server results, settings and presence into the User; other codes,
 * send failures and timeouts report a login failure. Each terminal callback sets result and
 * signals waitRegResult, and Execute returns result.
 */
using System;
using System.Xml;
using System.IO;
using System.Threading;
using Zenmevio.Client.Base;
using Zenmevio.Utils;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Data;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
using Zenmevio.Client;

namespace WelreTia
{
    /// <summary>
    /// SipC注册过程
    /// </summary>
    public sealed class SipCRegAction : LoginAction
    {
        const string errorMessage = "SipC注册过程中发生错误";

        #region properties

        //注册完成对象
        private AutoResetEvent waitRegResult;
        /// <summary>
        /// Signalled by each terminal outcome: a 200, any other final code except 401, a timeout, a
        /// send failure or an error while authenticating.
        /// </summary>
        public AutoResetEvent WaitRegResult
        {
            get { return waitRegResult; }
        }

        //注册结束的返回结果
        private bool result;

        /// <summary>
        /// Server-time stamps taken just before sending the first request and the authenticated
        /// request; the response handler subtracts them to get round-trip milliseconds.
        /// </summary>
        private DateTime reg1RecTime;
        private DateTime reg2RecTime;

        private int regStep = 1;

        /// <summary>
        /// Status code of the latest final response, read through SipResponseCode; it keeps its old
        /// value until a new response arrives.
        /// </summary>
        private int sipResponseCode;
        public int SipResponseCode { get { return sipResponseCode; } }

        /// <summary>
        /// Server-side presence chosen while the body is built; the 200 handler gives it to the
        /// user when the server reports the presence was set.
        /// </summary>
        private MainPresence curPresence;

        #endregion

        #region Constructors
        public SipCRegAction(User user, ILoginListner listener)
            : base(user, listener)
        {
        }
        #endregion Constructors

        #region Public Method

        /// <summary>
        /// Twice the base timeout, because the single wait in Execute has to cover the first
        /// request and the authenticated follow-up.
        /// </summary>
        public override int TimeOut
        {
            get
            {
                //为超时设置较大的容错时间
                return base.TimeOut * 2;
            }
        }

        public override LoginStage LoginStage
        {
            get { return LoginStage.SipcRegister; }
        }

        public override bool LocalCacheHit
        {
            //不用管这个
            get { return false; }
        }


        /// <summary>
        /// reg1Only variant: sends directly on the given connection instead of through
        /// User.SendSipMessage, and an expired wait is not reported as a login failure.
        /// </summary>
        public bool Execute(ISipConnection connection)
        {
            return Execute(
                     new EventHandler<SipResponseReceivedEventArgs>(req_FinalResponseReceived),
                         new EventHandler<FailedEventArgs>(req_SendMessageFailed),
                    new EventHandler(req_WaitResponseTimeout),
                    connection, true
                );
        }

        /// <summary>
        /// 注册执行
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            // Normal path over User.SipConnection; if no terminal outcome arrives within TimeOut,
            // a login failure is reported.
            return Execute(
                    new EventHandler<SipResponseReceivedEventArgs>(req_FinalResponseReceived),
                        new EventHandler<FailedEventArgs>(req_SendMessageFailed),
                   new EventHandler(req_WaitResponseTimeout),
                   User.SipConnection, false
               );
        }

        /// <summary>
        /// 注册执行
        /// </summary>
        /// <returns></returns>
        public bool Execute(EventHandler<SipResponseReceivedEventArgs> finalResponseReceived,
            EventHandler<FailedEventArgs> sendMessageFailed,
            EventHandler waitResponseTimeout, ISipConnection connection, bool reg1Only)
        {
            // Declared outside the try so the finally block can detach handlers from whatever
            // request was created.
            SipRequest request = null;
            try
            {
                // 初始化注册wait
                waitRegResult = new AutoResetEvent(false);

                NotifyMessage("开始SipC注册");

                //reg1&reg2模式下的初始化
                result = false;
                // Init runs Clear, which resets the User's registration state before a new request
                // is created.
                Init();

                request = User.CreateSipRequest("R");

                #region V4组装Body
                // Call ID and CSeq are kept on the User because SipcAuth reuses the call ID and
                // increments the CSeq for the challenged request.
                User.RegCallId = ((SipcMessage)request.Message).CallId.CallId;
                User.RegCSeq = ((SipcMessage)request.Message).CSeq.Number;
                using (StringWriter writer = new StringWriter())
                {
                    // InnerBuidRegBody writes the body and also sets curPresence as it does so.
                    XmlHelper.CreateXmlWriterForSipRequest(writer, User, InnerBuidRegBody);
                    ((SipcMessage)request.Message).Body = writer.ToString();
                }
                #endregion

                // Attached before the send, so the response, failure and timeout callbacks are in
                // place when the request goes out.
                request.FinalResponseReceived += finalResponseReceived;
                ((SipMessageBase)request).SendMessageFailed += sendMessageFailed;
                request.WaitResponseTimeout += waitResponseTimeout;

                // Start of the reg1 round-trip measurement.
                reg1RecTime = User.ServerTime;
                if (reg1Only) connection.Send((SipMessageBase)request);
                else User.SendSipMessage(request);

                //reg1only模式下连接成功就可以结束登录了
                if (!waitRegResult.WaitOne(TimeOut, false) && !reg1Only)
                {
                    // In reg1Only mode an expired wait falls through, and the method returns
                    // result, which stays false unless a callback set it.
                    NotifyLoginFailed("等待SipC注册事件通知超时", ExceptionType.CommonException, null);
                }

                NotifyMessage("SipC注册完成");
            }
            catch (ThreadAbortException ex)
            {
                NotifyWarning(errorMessage, ex);
                RecordErrorToSoldetia("", "开始SipC注册失败，因线程终止");
            }
            catch (Exception ex)
            {
                NotifyLoginFailed(errorMessage, ExceptionType.CommonException, ex);
                RecordErrorToSoldetia("", "开始SipC注册发生错误");
            }
            finally
            {
                if (request != null)
                {
                    try
                    {
                        // Detaches the callbacks from this request; errors here are swallowed so
                        // they cannot change the returned result.
                        ReflectionHelper.ClearAllEvents(request);
                    }
                    catch { }
                }
            }

            // True only if a 200 response was handled before this point; every other outcome
            // leaves it false.
            return result;
        }

        #endregion Public Method

        #region Private Method

        private void Init()
        {
            Clear();
        }


        private void req_WaitResponseTimeout(object sender, EventArgs e)
        {
            // Code 901 marks a response timeout here, and 900 in the send-failure handler marks a
            // failed send.
            NotifyLoginFailed(errorMessage, ExceptionType.SipCException, new SipCException(901, errorMessage));
            result = false;
            waitRegResult.Set();
        }


        /// <summary>
        /// 消息发送失败处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void req_SendMessageFailed(object sender, FailedEventArgs e)
        {
            NotifyLoginFailed(errorMessage, ExceptionType.SipCException, new SipCException(900, errorMessage));
            result = false;
            waitRegResult.Set();
        }

        private void req_FinalResponseReceived(object sender, SipResponseReceivedEventArgs e)
        {

            SipResponse response = e.Response;
            // Stored before any handling, so SipResponseCode reflects this response even if
            // processing throws.
            sipResponseCode = response.Message.StatusCode;

            int statusCode = 0;

            //对registration和reregistration报文交换的时间进行测量
            try
            {
                // regStep alternates 1 then 2 so the first response times reg1 and the next times
                // reg2; it is never reset per run, so a run that ends after one response leaves
                // the next run measuring against reg2.
                if (regStep == 1)
                {
                    statusCode = response.Message.StatusCode;
                    // Example: sent at server time 10:00:00.000 and answered at 10:00:00.250 gives
                    // elapse 250, recorded with the send time and status code.
                    TimeSpan roundTrip = User.ServerTime - reg1RecTime;
                    int elapse = (int)roundTrip.TotalMilliseconds;
                    string record = string.Format("<QAA><reg1 a=\"{0}\" b=\"{1}\" c=\"{2}\"/></QAA>", reg1RecTime.ToString("yyyy-MM-dd HH:mm:ss"), statusCode, elapse);
                    User.SoldetiaManager.Record(record);
                    regStep = 2;
                }

                else if (regStep == 2)
                {
                    statusCode = response.Message.StatusCode;
                    TimeSpan roundTrip = User.ServerTime - reg2RecTime;
                    int elapse = (int)roundTrip.TotalMilliseconds;
                    string record = string.Format("<QAA><reg2 a=\"{0}\" b=\"{1}\" c=\"{2}\"/></QAA>", reg2RecTime.ToString("yyyy-MM-dd HH:mm:ss"), statusCode, elapse);
                    User.SoldetiaManager.Record(record);
                    regStep = 1;
                }
            }
            catch (Exception ex)
            {
                // Timing errors are only logged, so the status handling below still runs.
                ClientLogger.WriteException(ex);
            }

            #region 正常响应逻辑
            try
            {
                switch (response.Message.StatusCode)
                {
                    case 200:    //认证通过
                        #region
                        //02.1:重新注册需要的间隔
                        SipcExpiresHeader expires = ((SipcMessage)e.Response.Message).Expires;
                        // Without an Expires header, the re-registration interval defaults to 600
                        // seconds.
                        if (expires != null)
                        {
                            User.ExpiredSeconds = expires.Seconds;
                        }
                        else
                        {
                            User.ExpiredSeconds = 600;
                        }

                        #region （reg2）这一段处理XML系统和客户端相关信息
                        try
                        {
                            XmlDocument doc = new XmlDocument();
                            // The 200 body carries the server's results and a client element with
                            // user settings; a parse failure is reported, but the registration
                            // still counts as successful.
                            doc.LoadXml(((SipcMessage)response.Message).Body);

                            this.User.Reg2Result.LoadFromXml(doc);
                            ClientLogger.WriteGeneral("Reg2 Result", User.Reg2Result.ToString());

                            XmlNode node = doc.DocumentElement.SelectSingleNode("client");
                            this.User.Configuration.LoadUserSetting(node);
                            // The user takes curPresence only when the server reports the presence
                            // was set; with no previous presence a new UserLastPresence is
                            // created.
                            if (this.User.Reg2Result.IsSetPresenceOK)
                            {
                                this.User.Presence.RealValue = (int)curPresence;
                                if (this.User._lastPresence != null)
                                {
                                    this.User.Presence.PreviousPresencePriority = this.User._lastPresence._priority;
                                }
                                else
                                {
                                    this.User._lastPresence = new UserLastPresence(User);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            NotifyException("加载用户配置过程中出现错误", ex);
                        }
                        #endregion

                        result = true;
                        waitRegResult.Set();
                        #endregion
                        break;

                    case 401:
                        // SipcAuth sends the authenticated request and does not signal on success,
                        // so Execute keeps waiting for that request's response in this same
                        // handler.
                        SipcAuth(e.Response);

                        break;

                    case 404:
                        // Drops the connection; for 404 the stored URI is also cleared.
                        User.SipConnection = null;
                        ClearUri();
                        NotifyLoginFailed(errorMessage, ExceptionType.SipCException, new SipCException(response.Message.StatusCode, errorMessage));
                        result = false;
                        waitRegResult.Set();
                        break;

                    default:
                        User.SipConnection = null;
                        NotifyLoginFailed(errorMessage, ExceptionType.SipCException, new SipCException(response.Message.StatusCode, errorMessage));
                        result = false;
                        waitRegResult.Set();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception during status handling ends the wait as a failure; statusCode is 0
                // unless the timing block recorded it.
                NotifyLoginFailed("Sip认证过程中出现错误", ExceptionType.CommonException, ex);
                RecordErrorToSoldetia(statusCode.ToString(), "SipC认证过程中出现错误");
                result = false;
                waitRegResult.Set();
            }
            #endregion
        }

        private void RecordErrorToSoldetia(string code, string summary)
        {
            // Error record holding the current server time, the given code, the fixed kind
            // "exception" and the summary.
            string record = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), code, "exception", summary);
            User.SoldetiaManager.Record(record);
        }

        private void SipcAuth(SipResponse sipResponse)
        {
            try
            {
                NotifyMessage("开始SipC认证");
                SipcWWWAuthenticateHeader wwwAuthenticate = ((SipcMessage)sipResponse.Message).WWWAuthenticate;

                // A 401 without a WWW-Authenticate header cannot be answered, so registration ends
                // as failed at once.
                if (wwwAuthenticate == null)
                {
                    result = false;
                    waitRegResult.Set();
                    return;
                }

                // Same call ID as the first request, with the CSeq on the User incremented in
                // place, so each further challenge increments it again.
                SipRequest request = User.CreateSipRequest("R", User.RegCallId, ++User.RegCSeq);
                // The challenge nonce and the user's SID, password and domain go into the digest;
                // the last argument follows the SSIEncryptLoginLimited switch.
                ComputeAuthResponse calc = new ComputeAuthResponse(User.Sid.ToString(), User.Password,
                    User.Domain, wwwAuthenticate.Nonce, !FuncLimitedSetting.SSIEncryptLoginLimited);

                string cNonce = calc.GetCNonce();
                string response = calc.ComputeResponse();
                // With the limit off, a SHA1-sess header also carries up to the first 8 password
                // characters and a domain credential; with it on, an MD5-sess header carries only
                // the response and cnonce.
                if (!FuncLimitedSetting.SSIEncryptLoginLimited)
                {
                    ((SipcMessage)request.Message).AddHeader(
                        new SipcAuthorizationHeader("Digest", "SHA1-sess", response, cNonce,
                            User.Password.Substring(0, Math.Min(8, User.Password.Length)), User.GetDomainCredential("fetion.com.cn")));
                }
                else
                {
                    ((SipcMessage)request.Message).AddHeader(
                        new SipcAuthorizationHeader("Digest", "MD5-sess", response, cNonce));
                }

                using (StringWriter writer = new StringWriter())
                {
                    // The body is rebuilt, so curPresence is computed again for the authenticated
                    // request.
                    XmlHelper.CreateXmlWriterForSipRequest(writer, User, InnerBuidRegBody);
                    ((SipcMessage)request.Message).Body = writer.ToString();
                }

                // The second request always goes to these private handlers, whatever callbacks the
                // caller passed to Execute.
                request.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(req_FinalResponseReceived);
                request.WaitResponseTimeout += new EventHandler(req_WaitResponseTimeout);
                ((SipMessageBase)request).SendMessageFailed += new EventHandler<FailedEventArgs>(req_SendMessageFailed);

                // Start of the reg2 round-trip measurement.
                reg2RecTime = User.ServerTime;
                User.SendSipMessage(request);
            }
            catch (Exception ex)
            {
                NotifyLoginFailed("SipC认证过程中出现错误", ExceptionType.CommonException, ex);
                RecordErrorToSoldetia("", "SipC认证过程中出现错误");
                result = false;
                waitRegResult.Set();
            }
        }

        /// <summary>
        /// 创建SipC注册REG的体
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="context"></param>
        private void InnerBuidRegBody(XmlWriter writer, object context)
        {
            // The device version is read from context, while the caps choice reads the User
            // property directly.
            User user = context as User;

            writer.WriteStartElement("device");
            writer.WriteAttributeString("type", "PC");
            writer.WriteAttributeString("version", user.Configuration.UserSetting.CustomerCfgVersion.ToString());
            //特别注意,这里使用的是客户端的版本号
            writer.WriteAttributeString("client-version", Configuration.FixedClientSetting.Version);
            writer.WriteEndElement();

            writer.WriteStartElement("caps");
            // The caps list gains im-relay only for a non-HTTP connection on the V3 protocol; with
            // no connection, or otherwise, the shorter list is sent.
            if (User.SipConnection == null)
            {
                writer.WriteAttributeString("value", "simple-im;im-session;temp-group;personal-group;xeno-im;direct-sms;sms2fetion");
            }
            else if (User.SipConnection.ConnectionType == SipConnectionType.Http || !User.Configuration.SystemSetting.IsV3Protocol)
            {
                writer.WriteAttributeString("value", "simple-im;im-session;temp-group;personal-group;xeno-im;direct-sms;sms2fetion");
            }
            else
            {
                writer.WriteAttributeString("value", "simple-im;im-session;temp-group;personal-group;im-relay;xeno-im;direct-sms;sms2fetion");
            }
            writer.WriteEndElement();

            writer.WriteStartElement("events");
            writer.WriteAttributeString("value", "contact;permission;system-message;personal-group;compact");
            writer.WriteEndElement();

            // The oem-tag element is written only when an OEM tag is configured.
            string oemTag = OemSetting.Instance.OemTag;
            if (!string.IsNullOrEmpty(oemTag))
            {
                writer.WriteStartElement("oem-tag");
                writer.WriteAttributeString("value", oemTag);
                writer.WriteEndElement();
            }
            writer.WriteStartElement("user-info");
            writer.WriteAttributeString("attributes", "all");
            writer.WriteEndElement();

            writer.WriteStartElement("presence");
            // The locally chosen presence is mapped to its server value and kept in curPresence
            // for the 200 handler.
            curPresence = this.GetCurrentLoginPresence();
            int serverPresence = Presence.GetServerPresence((int)curPresence);
            curPresence = (MainPresence)serverPresence;
            writer.WriteStartElement("basic");
            writer.WriteAttributeString("value", serverPresence.ToString());
            writer.WriteAttributeString("desc", string.Empty);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }



        #endregion

        #region Public Method

        public override void Cancel()
        {
        }

        public override void Dispose()
        {
        }

        /// <summary>
        /// Resets registration state on the User; every Execute also runs this through Init.
        /// </summary>
        public override void Clear()
        {
            this.User.ClearRegState();
        }
        #endregion

    }
}
