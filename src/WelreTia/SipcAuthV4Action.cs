/*
 * Performs the SIPC authorization step of login. It builds a register request carrying a digest
 * computed from the server's challenge and the password, sends it, and blocks until one of three
 * request events answers. Execute creates the AutoResetEvent and calls SipcAuth; then the
 * final-response, send-failed or timeout handler sets result and signals the event, and SipcAuth's
 * own failure paths signal it too. A 200 response loads the returned XML into the user, sets
 * presence from the value chosen while the body was written, and takes the re-register interval;
 * other status codes become login failures of different exception types. The timing and outcome of
 * attempts are recorded through the user's SoldetiaManager.
 */
using System;
using System.IO;
using System.Xml;
using System.Threading;
using Zenmevio.Client.Base;
using Zenmevio.Utils;
using Zenmevio.Common;
using Zenmevio.Client.Utils;
using Zenmevio.Base.Sipc;
using Zenmevio.Client;

namespace WelreTia
{
    public sealed class SipcAuthV4Action : LoginAction
    {
        /// <summary>
        /// Also used as the title of every failure notice raised here.
        /// </summary>
        private const string errorMessage = "SipC认证发生错误";
        /// <summary>
        /// Server time stamped just before sending; the response handler subtracts it to get the
        /// response time.
        /// </summary>
        private DateTime regRecTime;

        /// <summary>
        /// Last final status code seen; it stays 0 until a final response arrives.
        /// </summary>
        private int sipResponseCode;
        public int SipResponseCode
        {
            get
            {
                return sipResponseCode;
            }
        }

        /// <summary>
        /// What Execute returns; each handler writes it before setting the event, so the value read
        /// after WaitOne is the final one.
        /// </summary>
        private bool result = false;

        AutoResetEvent waitRegResult;
        public AutoResetEvent WaitRegResult
        {
            get
            {
                return waitRegResult;
            }
        }

        /// <summary>
        /// Presence sent in the request body, already mapped to the server's value; a 200 response
        /// stores it as the user's real presence.
        /// </summary>
        private MainPresence curPresence;

        public override int TimeOut
        {
            get
            {
                // Twice the base action's timeout, e.g. 30 seconds when the base gives 15.
                return base.TimeOut * 2;
            }
        }

        public override LoginStage LoginStage
        {
            get { return LoginStage.SipcAuth; }
        }

        public override bool LocalCacheHit
        {
            get
            {
                return false;
            }
        }

        public SipcAuthV4Action(User user, ILoginListner listener)
            : base(user, listener)
        {
        }

        public override bool Execute()
        {
            try
            {
                Init();
                NotifyMessage("开始执行SipC认证");
                waitRegResult = new AutoResetEvent(false);
                result = false;
                SipcAuth();
                // Waits with no limit, so every path out of SipcAuth and every request event must
                // call Set or Execute never returns.
                waitRegResult.WaitOne();
                NotifyMessage("SipC认证完成");
            }
            catch (ThreadAbortException excp)
            {
                // A thread abort is only warned about and recorded; result keeps whatever value it
                // had, false unless a 200 was handled first.
                NotifyWarning(errorMessage, excp);
                this.RecordErrorToSoldetia("", "ThreadAbortException SipC Reg2、3中发生错误");
            }
            catch (Exception ex)
            {
                NotifyLoginFailed(errorMessage, ExceptionType.CommonException, ex);
            }
            return result;
        }

        #region 初始化

        private void Init()
        {
            this.Clear();
        }

        #endregion

        #region req的回调函数

        private void req_FinalResponseReceived(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse response = e.Response;
            // Stored before any parsing so SipResponseCode is right even when handling fails.
            sipResponseCode = response.Message.StatusCode;

            //在feip上报的信息
            int contactList = 0;
            int responseCode = 0;
            // ServerTime minus the stamp taken in SipcAuth, e.g. 850 ms when the reply arrives
            // 0.85 s after sending.
            TimeSpan ts = User.ServerTime - regRecTime;
            int resTime = (int)ts.TotalMilliseconds;

            try
            {
                switch (response.Message.StatusCode)
                {
                    case 200:
                        try
                        {
                            XmlDocument xmlDoc = new XmlDocument();
                            xmlDoc.LoadXml(response.Message.Body);
                            // The body's first child is loaded into Reg2ResultV4 and then parsed
                            // into user info; the finally below clears the loaded result whichever
                            // way this ends.
                            this.User.Reg2ResultV4.LoadReg2ResultV4(xmlDoc.FirstChild);
                            this.User.ParseUserInfoNode(false);
                            // curPresence was set while the request body was written, so the body
                            // must be built before this response is handled.
                            User.Presence.RealValue = ((int)this.curPresence);
                            // An existing last presence passes its priority on as the previous
                            // one; with none, a new one is created.
                            if (User._lastPresence != null)
                            {
                                User.Presence.PreviousPresencePriority = User._lastPresence._priority;
                            }
                            else
                            {
                                User._lastPresence = new UserLastPresence(User);
                            }
                            contactList = User.ContactList.Contacts.Count;//飞信联系人
                        }
                        catch (Exception ex)
                        {
                            NotifyLoginFailed(errorMessage, ExceptionType.CommonException, new SipCException(response.Message.StatusCode, "解析认证返回包体失败", ex));
                            result = false;
                            waitRegResult.Set();
                            // A parse failure leaves the switch early, but the attempt is still
                            // recorded below with the contact count still 0.
                            break;
                        }
                        finally
                        {
                            User.Reg2ResultV4.Clear();
                        }
                        SipcExpiresHeader expires = e.Response.Message.Expires;
                        if (expires != null)
                        {
                            User.ExpiredSeconds = expires.Seconds;
                        }
                        else
                        {
                            // No Expires header means a default of 500 seconds.
                            User.ExpiredSeconds = 500;
                        }

                        result = true;
                        waitRegResult.Set();
                        break;
                    case 401:
                        NotifyLoginFailed(errorMessage, ExceptionType.SSIAuthException, new SSIAuthException(errorMessage, null));
                        result = false;
                        waitRegResult.Set();
                        break;
                    case 420:
                    case 421:
                        // Marked as cancelled by the user; here the event is set before the
                        // notice, and the return skips the attempt record written for the other
                        // codes.
                        User.LoginCancelled = true;
                        result = false;
                        waitRegResult.Set();
                        NotifyLoginFailed(errorMessage, ExceptionType.FunctionException, new FunctionException(response.Message.StatusCode, "用户取消", ""));
                        return;
                    case 424:
                    case 503:
                        NotifyLoginFailed(errorMessage, ExceptionType.FunctionException, new FunctionException(response.Message.StatusCode, "登录尝试超过规定次数", ""));
                        result = false;
                        waitRegResult.Set();
                        break;
                    case 430:
                        NotifyLoginFailed(errorMessage, ExceptionType.SipCException, new SipCException(response.Message.StatusCode, errorMessage));
                        result = false;
                        waitRegResult.Set();
                        break;
                    case 405:
                        NotifyLoginFailed(errorMessage, ExceptionType.FunctionException,
                            new FunctionException(response.Message.StatusCode, "您已主动申请停用飞信业务或您的帐号有异常行为，您的飞信帐号已被禁用。错误码10052405。如需帮助请访问www.im-service.example/help。", ""));
                        result = false;
                        waitRegResult.Set();
                        break;
                    default:
                        // Any other code drops the SIP connection; a reason text in the body, when
                        // present, becomes the message, shown with its refer URL.
                        this.User.SipConnection = null;
                        String text;
                        String referUrl;
                        if (ParseResponseBody(response.Message.Body, out text, out referUrl))
                        {
                            NotifyLoginFailed(errorMessage, ExceptionType.FunctionException, new FunctionException(response.Message.StatusCode, text, referUrl));
                        }
                        else
                        {
                            NotifyLoginFailed(errorMessage, ExceptionType.SipCException, new SipCException(response.Message.StatusCode, errorMessage));
                        }
                        result = false;
                        waitRegResult.Set();
                        break;
                }

                responseCode = response.Message.StatusCode;
                // Attributes are send time, status code, response time in ms and contact count,
                // e.g. b="200" c="850" d="120" for a 200 that came after 850 ms with 120 contacts.
                string xml = string.Format("<QAA><reg2 a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/></QAA>", regRecTime.ToString("yyyy-MM-dd HH:mm:ss"), responseCode, resTime, contactList.ToString());
                User.SoldetiaManager.Record(xml);
            }
            catch (Exception ex)
            {
                // Any failure in the handling or the recording still signals the event so Execute
                // returns false.
                NotifyLoginFailed(errorMessage, ExceptionType.CommonException, ex);
                // responseCode is still 0 here unless the failure came after it was set, during
                // the recording.
                this.RecordErrorToSoldetia(responseCode.ToString(), errorMessage);
                result = false;
                waitRegResult.Set();
            }
        }

        private void RecordErrorToSoldetia(string code,string summary)
        {
            string ts = User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss");
            // The third attribute is always the word exception; the code may be empty.
            string xml = String.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", ts, code, "exception", summary);
            this.User.SoldetiaManager.Record(xml);
        }

        private void req_SendMessageFailed(object sender, FailedEventArgs e)
        {
            // 900 stands in the status code place for a send failure, as no response exists.
            NotifyLoginFailed(errorMessage, ExceptionType.SipCException, new SipCException(900, errorMessage));
            result = false;
            waitRegResult.Set();
        }

        private void req_WaitResponseTimeout(object sender, EventArgs e)
        {
            // 901 marks a response timeout the same way.
            NotifyLoginFailed(errorMessage, ExceptionType.SipCException, new SipCException(901, errorMessage));
            result = false;
            waitRegResult.Set();
        }

        #endregion

        #region SipC认证

        private void SipcAuth()
        {
            SipcAuth(null);
        }

        private void SipcAuth(SipcAuthorizationHeader verifyAuth)
        {
            try
            {
                SipcWWWAuthenticateHeader wwwAth = this.User.Reg1ResultV4.AuthenticateHeader;
                // Without the challenge from Reg1ResultV4 no digest can be computed; the step ends
                // as failed with no failure notice.
                if (wwwAth == null)
                {
                    result = false;
                    waitRegResult.Set();
                    return;
                }

                // Reuses the register Call-ID and advances RegCSeq in place, so each attempt
                // carries a higher sequence number.
                SipRequest req = User.CreateSipRequest("R", User.RegCallId, ++User.RegCSeq);
                // A new AES key is made unless this is an auto-login that still has one, which
                // then keeps its stored key.
                if (User.AutoLogin == false || string.IsNullOrEmpty(User.AesKey))
                {
                    User.AesKey = ComputeAuthResponseV4.GenerateKey();
                }
                // The digest combines the challenge key and nonce with the password and the AES
                // key chosen just above.
                string userResponse = ComputeAuthResponseV4.ComputeResponse(wwwAth.Key, User.Password, wwwAth.Nonce, User.AesKey);
                // A Verify header from the caller wins; otherwise one is built from the stored
                // verification when it has an ID, and with neither none is added.
                if (verifyAuth != null)
                {
                    req.Message.AddHeader(verifyAuth);
                }
                else if (!string.IsNullOrEmpty(User.VerificationManager.Verification.Id))//带账号的证书
                {
                    SipcAuthorizationHeader auth;
                    auth = new SipcAuthorizationHeader("Verify", User.VerificationManager.CertificateOperate, User.VerificationManager.Verification.Value);
                    auth.Type = User.VerificationManager.CertificateType;
                    auth.ChID = User.VerificationManager.Verification.Id;

                    req.Message.AddHeader(auth);
                }

                // The Digest header always follows any Verify header.
                req.Message.AddHeader(new SipcAuthorizationHeader("Digest", "SHA1-sess-v4", userResponse));

                req.Message.AddHeader(new SipcAKHeader("ak-value"));

                using (StringWriter sw = new StringWriter())
                {
                    // The body is written by InnerBuidRegBody, with the user passed as its
                    // context.
                    XmlHelper.CreateXmlWriterForSipRequest(sw, User, new XmlHelper.WriteXmlContentDelegate(InnerBuidRegBody));
                    req.Message.Body = sw.ToString();
                }

                // Handlers are attached before sending so a quick reply or failure cannot be
                // missed.
                req.FinalResponseReceived += new EventHandler<SipResponseReceivedEventArgs>(req_FinalResponseReceived);
                req.WaitResponseTimeout += new EventHandler(req_WaitResponseTimeout);
                req.SendMessageFailed += new EventHandler<FailedEventArgs>(req_SendMessageFailed);
                // Stamped right before the send so the measured time runs from sending to the
                // response.
                regRecTime = User.ServerTime;
                this.User.SendSipMessage(req);
            }
            catch (Exception ex)
            {
                NotifyLoginFailed(errorMessage, ExceptionType.CommonException, ex);
                this.RecordErrorToSoldetia("", errorMessage);
                result = false;
                waitRegResult.Set();
            }
        }

        private void InnerBuidRegBody(XmlWriter writer, object context)
        {
            // The context is the user passed in SipcAuth; some attributes below read the User
            // property instead.
            User user = context as User;

            //device
            {
                writer.WriteStartElement("device");
                if (!string.IsNullOrEmpty(User.AcceptLanguage))
                {
                    writer.WriteAttributeString("accept-language", User.AcceptLanguage);
                }

                writer.WriteAttributeString("machine-code", user.MachineCode);

                if (OemSetting.Instance != null && !string.IsNullOrEmpty(OemSetting.Instance.OemTag))
                {
                    writer.WriteAttributeString("oem-tag", OemSetting.Instance.OemTag);
                }
                writer.WriteEndElement();
            }

            #region 能力描述v3
            // Base caps are 255; when the branch below adds 256 the value becomes 511, written in
            // hex as 1ff instead of ff.
            int caps = Convert.ToInt32("000011111111", 2);

            {
                //启用220的sipc连接，但不是http协议再通知v3版本
                if (User.SipConnection.ConnectionType != SipConnectionType.HTTP && User.Configuration.SystemSetting.IsV3Protocol)
                {
                    // The extra bit is added only for a non-HTTP connection with the V3 protocol
                    // setting on.
                    caps |= Convert.ToInt32("100000000",2);
                }
            }
            writer.WriteStartElement("caps");
            writer.WriteAttributeString("value", Convert.ToString(caps, 16));
            writer.WriteEndElement();
            #endregion

            #region 事件值「EvtV4」描述
            // 127, written in hex as 7f.
            int evtV4 = Convert.ToInt32("01111111", 2);

            writer.WriteStartElement("events");
            writer.WriteAttributeString("value", Convert.ToString(evtV4, 16));
            writer.WriteEndElement();
            #endregion

            //user-info
            writer.WriteStartElement("user-info");
            // mobile-no and user-id are written only when set, so a user known by one of them gets
            // only that attribute.
            if (!string.IsNullOrEmpty(user.MobileNo))
            {
                writer.WriteAttributeString("mobile-no", user.MobileNo);
            }
            if (!string.IsNullOrEmpty(user.InternalId))
            {
                writer.WriteAttributeString("user-id", user.InternalId);
            }

            //personal
            {
                writer.WriteStartElement("personal");
                writer.WriteAttributeString("version", User.PersonalInfo.LoadUserInfoVersion());
                writer.WriteAttributeString("attributes", "v4default");
                writer.WriteEndElement();
            }

            //custom-config
            {
                writer.WriteStartElement("custom-config");
                writer.WriteAttributeString("version", User.Configuration.UserSetting.CustomerCfgVersion.ToString());
                writer.WriteEndElement();
            }

            //contact-list
            {
                writer.WriteStartElement("contact-list");
                writer.WriteAttributeString("version", User.ContactList.LoadLocalContactListVersion());//后台通讯录版本号
                // The old writer let the name's two leading spaces through as whitespace between the
                // attributes; XmlWriter refuses them, so the name goes without.
                writer.WriteAttributeString("buddy-attributes", "v4default");
                writer.WriteEndElement();
            }

            // Closes user-info, which holds personal, custom-config and contact-list.
            writer.WriteEndElement();

            //credentials
            {
                writer.WriteStartElement("credentials");
                writer.WriteAttributeString("domains", "im-service.example;portal-one.example;www.kids-portal.example;games.im-service.example");
                writer.WriteEndElement();
            }

            //presence
            {
                writer.WriteStartElement("presence");
                // The login presence is mapped to the server's value and kept in curPresence for
                // the 200 handler.
                this.curPresence = GetCurrentLoginPresence();
                int presenceState = Presence.GetServerPresence((int)this.curPresence);
                this.curPresence = (MainPresence)presenceState;
                writer.WriteStartElement("basic");
                writer.WriteAttributeString("value", presenceState.ToString());
                writer.WriteAttributeString("desc", string.Empty);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// True only when the body is XML with a reason element whose text attribute is not empty;
        /// in every other case it returns false, and the outs keep whatever was read.
        /// </summary>
        private bool ParseResponseBody(string body, out string text, out string referUrl)
        {
            text = string.Empty;
            referUrl = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(body))
                {
                    return false;
                }
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(body);
                XmlNode reasonNode = doc.DocumentElement.SelectSingleNode("reason");
                text = XmlHelper.ReadXmlAttributeString(reasonNode, "text");
                referUrl = XmlHelper.ReadXmlAttributeString(reasonNode, "refer-url");
                if (!string.IsNullOrEmpty(text))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                // Parse errors are logged, not thrown, so the caller falls back to the generic
                // SipC failure.
                ClientLogger.WriteGeneral("Parse REG2 Error Body", ex.ToString());
            }
            return false;
        }

        #endregion

        #region 取消登录，Dispose和Clear方法

        public override void Cancel()
        {
            
        }

        public override void Dispose()
        {

        }

        public override void Clear()
        {
            // Also run by Init at the start of each Execute, so results from an earlier attempt
            // are gone.
            this.User.Reg2ResultV4.Clear();
        }

        #endregion
    }
}
