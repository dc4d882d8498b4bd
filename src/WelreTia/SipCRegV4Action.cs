/*
 * Runs the first SIP-C registration request of a login and decides from the server's final
 * response whether the login may go on. Execute clears earlier registration state, builds the
 * request with this instance's client nonce and a client header, stores its call id and sequence
 * number on the user, attaches three handlers and then blocks on an auto-reset event. Each handler
 * sets the shared result flag and signals that event, so the blocked Execute returns whatever the
 * handler decided. A 401 challenge counts as success only after its RSA signature checks out
 * against the configured public key. Timing and error entries are written as small XML records to
 * the user's Soldetia manager.
 */
using System;
using System.Text;
using System.Threading;
using System.Xml;
using Zenmevio.Base;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using Zenmevio.Client.Data;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;

namespace WelreTia
{
    public sealed class SipCRegV4Action : LoginAction
    {
        #region Private Fields

        private const string errorMessage = "SipC注册发生错误";
        /// <summary>
        /// Server time taken just before sending; the response handler subtracts it to get the
        /// elapsed milliseconds.
        /// </summary>
        private DateTime reg1RecTime;
        
        /// <summary>
        /// Set from every final response before any other handling, so it holds the status even
        /// when the handling later fails.
        /// </summary>
        private int sipResponseCode;
        public int SipResponseCode
        {
            get { return sipResponseCode; }
        }

        /// <summary>
        /// Created once in the constructor and reused by every Execute on this instance; it is both
        /// sent in a header and part of the string whose signature is checked on 401.
        /// </summary>
        private String cnonce;
        /// <summary>
        /// Written by the handlers and read by Execute after the wait; reset to false at the start
        /// of each run, so a wait with no handler call returns false.
        /// </summary>
        private bool result = false;
        /// <summary>
        /// Replaced at the start of each Execute; every handler path calls Set on it to release the
        /// waiting Execute.
        /// </summary>
        private AutoResetEvent waitRegResult;

        public AutoResetEvent WaitRegResult
        {
            get { return waitRegResult; }
        }

        #endregion

        #region Public Properties

        public override int TimeOut
        {
            // The value goes to WaitOne as milliseconds, so a base of 30000 gives a 60000 ms wait.
            get { return base.TimeOut*2; }
        }

        public override LoginStage LoginStage
        {
            get { return LoginStage.SipcRegister; }
        }

        public override bool LocalCacheHit
        {
            get { return false; }
        }

        #endregion

        #region Constructors

        public SipCRegV4Action(User user, ILoginListner listener)
            : base(user, listener)
        {
            cnonce = ComputeAuthResponseV4.GenNonce();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Sends straight over the given connection; as reg1Only, a wait that runs out raises no
        /// login failure and simply returns false.
        /// </summary>
        public bool Execute(ISipConnection connection)
        {
            return Execute(req_FinalResponseReceived, req_SendMessageFailed, req_WaitResponseTimeout, connection, true);
        }

        /// <summary>
        /// Sends through the user's own sending path, and reports a login failure if no handler
        /// signals in time.
        /// </summary>
        public override bool Execute()
        {
            return Execute(req_FinalResponseReceived, req_SendMessageFailed, req_WaitResponseTimeout,
                                          User.SipConnection, false);
        }

        /// <summary>
        /// Returns true only when the 401 path below accepted the challenge; the handler arguments
        /// let callers substitute their own response handling.
        /// </summary>
        public bool Execute(EventHandler<SipResponseReceivedEventArgs> finalResponseReceived,
                            EventHandler<FailedEventArgs> sendMessageFailed,
                            EventHandler waitResponseTimeout, ISipConnection connection, bool reg1Only)
        {
            SipRequest req = null;
            try
            {
                NotifyMessage("开始执行SipC注册");
                // A new event starts unsignaled, so a Set left over from an earlier run cannot
                // release this wait early.
                waitRegResult = new AutoResetEvent(false);
                result = false;

                // Clears the stored REG1 result and registration state before the new request is
                // built.
                Init();

                req = User.CreateSipRequest("R");

                //用于REG2请求中CallId和CSeq两个参数

                User.RegCallId = ((SipcMessage)req.Message).CallId.CallId;
                User.RegCSeq = ((SipcMessage)req.Message).CSeq.Number;

                ((SipcMessage)req.Message).Headers.Add(new SipcCNHeader(cnonce));

                ((SipcMessage)req.Message).Headers.Add(new SipcCLHeader("pc", Configuration.FixedClientSetting.Version));

                // Handlers are attached before the send so a response arriving quickly is not
                // missed.
                req.FinalResponseReceived += finalResponseReceived;
                req.SendMessageFailed += sendMessageFailed;
                req.WaitResponseTimeout += waitResponseTimeout;
                
                reg1RecTime = User.ServerTime;
                
                if (reg1Only)
                {
                    connection.Send(req);
                }
                else
                {
                    User.SendSipMessage(req);
                }

                // WaitOne returns false when the time runs out; result then keeps whatever a
                // handler set, or false if none ran.
                if (!waitRegResult.WaitOne(TimeOut, false) && !reg1Only)
                {
                    NotifyLoginFailed("等待SipC注册事件通知超时",
                        ExceptionType.CommonException, null);
                }

                NotifyMessage("SipC注册完成");

            }
            catch (ThreadAbortException ex)
            {
                NotifyWarning(errorMessage, ex);
                RecordErrorToSoldetia("", "exception", "ThreadAbortException SipC注册完成发生错误");
            }
            catch (Exception ex)
            {
                NotifyLoginFailed(errorMessage, ExceptionType.CommonException, ex);
                RecordErrorToSoldetia("", "exception", "SipC注册完成发生错误");
            }
            finally
            {
                if (req != null)
                {
                    try
                    {
                        // Any exception from clearing the request's events is swallowed so it
                        // cannot escape the finally block or change the returned result.
                        ReflectionHelper.ClearAllEvents(req);
                    }
                    catch
                    { }
                }
            }
            return result;
        }

        private void RecordErrorToSoldetia(string code, string errortype, string summary)
        {
            // Example: code "401" and type "exception" give an RAA element whose a attribute is
            // the current server time and whose b, c and d hold code, type and summary.
            string msg = string.Format(
                "<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), code,
                errortype, summary);
            User.SoldetiaManager.Record(msg);
        }

        private void Init()
        {
            Clear();
        }
     
        #endregion

        #region Event Handlers

        /// <summary>
        /// Records timing first, then maps the status code to a result; both paths end by
        /// signalling waitRegResult.
        /// </summary>
        private void req_FinalResponseReceived(object sender, SipResponseReceivedEventArgs e)
        {
            SipResponse resp = e.Response;
            sipResponseCode = resp.Message.StatusCode;
            int statusCode = 0;

            try
            {
                //记录拿到response的时刻与发送request的时刻的时间差
                statusCode = resp.Message.StatusCode;
                // A response arriving 1.25 s after reg1RecTime gives ms = 1250 in the c attribute.
                System.TimeSpan ts = User.ServerTime - reg1RecTime;
                int ms = (int)ts.TotalMilliseconds;
                string fdXmlStr = string.Format(
                    "<QAA><reg1 a=\"{0}\" b=\"{1}\" c=\"{2}\"/></QAA>",
                    reg1RecTime.ToString("yyyy-MM-dd HH:mm:ss"), statusCode, ms);
                User.SoldetiaManager.Record(fdXmlStr);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }

            // A separate try, so a failed timing record cannot stop the status handling below.
            try
            {
                switch (resp.Message.StatusCode)
                {
                    // The 401 challenge is the only success path.
                    case 401:
                        SipcWWWAuthenticateHeader authenticateHeader = ((SipcMessage) e.Response.Message).WWWAuthenticate;
                        if (authenticateHeader == null)
                        {
                            NotifyLoginFailed(errorMessage, ExceptionType.SipCException,
                                              new SipCException(resp.Message.StatusCode, "Reg返回认证头为空"));
                            result = false;
                            waitRegResult.Set();
                            break;
                        }

                        System.Security.Cryptography.RSACryptoServiceProvider rsa =
                            new System.Security.Cryptography.RSACryptoServiceProvider();

                        rsa.ImportParameters(ComputeAuthResponseV4.ParsePublicKey(FixedClientSetting.Instance.PublicKey));

                        // Verifies an SHA-1 RSA signature, given in hex, over "cnonce:key:nonce"
                        // in UTF-8; it fails unless the signature matches this instance's cnonce
                        // and the configured public key.
                        if (!rsa.VerifyData(System.Text.Encoding.UTF8.GetBytes(string.Format("{0}:{1}:{2}", cnonce, authenticateHeader.Key, authenticateHeader.Nonce)), System.Security.Cryptography.SHA1.Create(), ComputeAuthResponseV4.HexToBinary(authenticateHeader.Signature)))
                        {
                            NotifyLoginFailed(errorMessage, ExceptionType.FunctionException,
                                new FunctionException(resp.Message.StatusCode, "验证服务器失败", ""));
                            result = false;
                            waitRegResult.Set();
                            break;
                        }

                        // Kept on the user for the next registration step.
                        User.Reg1ResultV4.AuthenticateHeader = authenticateHeader;

                        result = true;
                        waitRegResult.Set();

                        break;

                    case 405:
                        NotifyLoginFailed(errorMessage, ExceptionType.FunctionException,
                            new FunctionException(resp.Message.StatusCode,
                                "您已主动申请停用飞信业务或您的帐号有异常行为，您的飞信帐号已被禁用。错误码10052405。如需帮助请访问www.im-service.example/help。",
                                ""));
                        result = false;
                        waitRegResult.Set();
                        break;

                    // 424 and 503 share one handling and message.
                    case 424:
                    case 503:
                        NotifyLoginFailed(errorMessage, ExceptionType.FunctionException,
                            new FunctionException(resp.Message.StatusCode, "登录尝试超过规定次数", string.Empty));
                        result = false;
                        waitRegResult.Set();
                        break;

                    // Drops the user's connection and reports code 904 rather than 404.
                    case 404:
                        User.SipConnection = null;
                        NotifyLoginFailed(errorMessage, ExceptionType.SipCException,
                            new SipCException(904, errorMessage));
                        result = false;
                        waitRegResult.Set();
                        break;

                    // Any other status also drops the connection; a reason text from the body is
                    // preferred over the generic SipC error.
                    default:
                        User.SipConnection = null;
                        string text, referUrl;
                        if (ParseResponseBody(((SipcMessage) resp.Message).Body, out text, out referUrl))
                        {
                            NotifyLoginFailed(errorMessage, ExceptionType.FunctionException,
                                              new FunctionException(resp.Message.StatusCode, text, referUrl));
                        }
                        else
                        {
                            NotifyLoginFailed(errorMessage, ExceptionType.SipCException,
                                              new SipCException(resp.Message.StatusCode, errorMessage));
                        }
                        result = false;
                        waitRegResult.Set();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exceptions while handling, such as a bad key or hex signature, still fail the
                // login and signal, so Execute does not wait out the full timeout.
                NotifyLoginFailed(errorMessage, ExceptionType.CommonException, ex);
                RecordErrorToSoldetia(statusCode.ToString(), "exception", errorMessage);
                result = false;
                waitRegResult.Set();
            }
        }

        private void req_SendMessageFailed(object sender, FailedEventArgs e)
        {
            // Send failure is reported with code 900 and releases the wait at once.
            NotifyLoginFailed(errorMessage, ExceptionType.SipCException, new SipCException(900, errorMessage));
            result = false;
            waitRegResult.Set();
        }

        private void req_WaitResponseTimeout(object sender, EventArgs e)
        {
            // Response timeout is reported with code 901 and releases the wait at once.
            NotifyLoginFailed(errorMessage, ExceptionType.SipCException, new SipCException(901, errorMessage));
            result = false;
            waitRegResult.Set();
        }

        /// <summary>
        /// Returns true only when the body parses as XML and its reason element has a non-empty
        /// text attribute; parse errors are logged and yield false.
        /// </summary>
        private bool ParseResponseBody(string body, out string text, out string referUrl)
        {
            text = string.Empty;
            referUrl = string.Empty;
            try
            {
                // Outs are already empty here, so a missing body returns false with empty text and
                // referUrl.
                if (string.IsNullOrEmpty(body)) return false;
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(body);
                XmlNode node = doc.DocumentElement.SelectSingleNode("reason");
                text = XmlHelper.ReadXmlAttributeString(node, "text");
                referUrl = XmlHelper.ReadXmlAttributeString(node, "refer-url");
                if (!string.IsNullOrEmpty(text))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("Parse REG1 Body", ex.ToString());
            }
            return false;
        }
        #endregion

        public override void Cancel()
        {
            
        }

        public override void Dispose()
        {
            
        }

        /// <summary>
        /// Called through Init at the start of every Execute, so each run begins with no stored
        /// REG1 result or registration state.
        /// </summary>
        public override void Clear()
        {
            User.Reg1ResultV4.Clear();
            User.ClearRegState();
        }
    }
}
