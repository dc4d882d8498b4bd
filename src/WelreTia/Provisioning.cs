/*
 * Runs the client's provisioning calls over HTTP: it fetches the system configuration, gets a
 * picture verification code and then an SMS code, subscribes the basic service, reads and saves
 * the personal profile, and fetches the fee text and service agreement. Each public method only
 * queues its Inner worker on the thread pool and returns at once, so callers learn the outcome
 * from the matching static event. A worker fills its event args from a request to a URL held in
 * the ProvsionData argument. It reads the body on success and, on HTTP errors, from the
 * WebException response, takes fields or an error code out of the XML body where it parses one,
 * and hands the args to FuncDispatcher.InvokeEventHandlerInUiThread. The subscribe and
 * profile-retrieval workers also write into args.CurrentUser, so overlapping calls that share one
 * ProvsionData touch the same user object from pool threads.
 */
using Client = Zenmevio.Client;
using Zenmevio.Client;
namespace WelreTia
{
    using System;
    using System.Net;
    using System.Text;
    using System.Threading;
    using System.IO;
    using System.Xml;
    using Zenmevio.Client.Utils;
    using Zenmevio.Base;
    using Zenmevio.Common;
    using Zenmevio.Client.Base;

    using Zenmevio.Client.Resource;
    using Zenmevio.Utils;


    /// <summary>
    /// Stateless apart from the static events below. Every request URL, user value and user object
    /// comes in through the ProvsionData passed to each call.
    /// </summary>
    public static class Provisioning
    {
        /// <summary>
        /// Sent as the mobile-no attribute of the configuration request when the caller's MobileNo
        /// is empty.
        /// </summary>
        private const string NoExisitMobileNo = "13910000000";
        /// <summary>
        /// Sent unchanged as the RequestSource form field of the subscribe request.
        /// </summary>
        private const string RequestSource = "Client.Pc.RichClient.";
        /// <summary>
        /// Sent unchanged as the ExternalOrderFlag form field of the subscribe request.
        /// </summary>
        private const string externalOrderFlag = "0";
        /// <summary>
        /// Sent as the SendSuccessNotifySms form field; string.Format renders it as "1".
        /// </summary>
        private const int SendSuccssNotify = 1;
        /// <summary>
        /// Passed as the p1 query value of the fee-information request.
        /// </summary>
        private const string BasicServiceEnum = "Zenmevio";
        #region 资费开通协议
        /// <summary>
        /// Passed as the T query value when the general-info URL is asked for the service
        /// agreement.
        /// </summary>
        private const string SvcAgreement = "SvcAgreement";
        /// <summary>
        /// Passed as the T query value when the general-info URL is asked for the fee text.
        /// </summary>
        private const string FeeText = "FeeText";
        /// <summary>
        /// Passed as the p2 query value of both general-info requests, fee and agreement.
        /// </summary>
        private const string SizeValue = "L";
        #endregion

        #region 生成事件
        /// <summary>
        /// Raised by InnerGetSysCfg. Like every event here it is static, so a subscriber stays
        /// referenced until it unsubscribes.
        /// </summary>
        public static event EventHandler<SysCfgEventArgs> OnSysCfgRecived;

        /// <summary>
        /// Raised by InnerSubscribe with the sid, uri and flags parsed from the user node, or with
        /// an error message.
        /// </summary>
        public static event EventHandler<SubscribeEventArgs> OnSubscribe;

        /// <summary>
        /// Raised by InnerGetCertPic with the picture and its session id, or with an error.
        /// </summary>
        public static event EventHandler<CertPicEventArgs> OnCertPicRecived;

        /// <summary>
        /// Raised by InnerGetSmsCertCode after the SMS code request has been answered or has
        /// failed.
        /// </summary>
        public static event EventHandler<CertSmsEventArgs> OnSmsCertCodeRequestSended;

        /// <summary>
        /// Raised by InnerSetProfile, including when there was nothing to save and no request was
        /// sent.
        /// </summary>
        public static event EventHandler<HttpAppEventArgs> OnPorfileUpdated;

        /// <summary>
        /// Raised by InnerGetAgreement only when its argument is a ProvsionData with a non-empty
        /// general-info URL.
        /// </summary>
        public static event EventHandler<AgreementEventArgs> OnAgreementRecived;

        /// <summary>
        /// Raised by InnerGetFeeInformation only when its argument is a ProvsionData with a
        /// non-empty general-info URL.
        /// </summary>
        public static event EventHandler<FeeInfoEventArgs> OnFeeInformationRecived;

        /// <summary>
        /// Raised by InnerRetriveProfile. Its args carry only the status code and exception; the
        /// profile itself is written into CurrentUser.PersonalInfo.
        /// </summary>
        public static event EventHandler<ProfileRetrivedEventArgs> OnProfileRetrived;

        #endregion
        /// <summary>
        /// 获得客户端登录需要使用的系统配置项
        /// </summary>
        /// <param name="args"></param>
        public static void GetSysCfg(ProvsionData args)
        {
            // Queues the work on a pool thread so the caller does not block on the network; the
            // result arrives through OnSysCfgRecived.
            ThreadPool.QueueUserWorkItem(InnerGetSysCfg, args);
        }

        /// <summary>
        /// Posts an XML description of the user and client to UriGetSysCfg and passes the raw
        /// status code and body to OnSysCfgRecived without parsing them. The event is raised even
        /// when the argument is not a ProvsionData or the URL is empty; in that case the args carry
        /// nothing set here.
        /// </summary>
        internal static void InnerGetSysCfg(object args)
        {
            // A thread's name can be set only once, and pool threads are reused across work items,
            // so the name is assigned only when the thread has none yet. A pool thread that
            // earlier ran another worker keeps that worker's name.
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name)) Thread.CurrentThread.Name = "[Provsion]--[GetSysCfg]";
            ProvsionData data = args as ProvsionData;
            SysCfgEventArgs sysCfgArgs = new SysCfgEventArgs();
            if ((data != null) && (string.IsNullOrEmpty(data.ProvsionUrl.UriGetSysCfg) == false))
            {
                int respStatusCode = 0;
                string respBody = string.Empty;
                // Falls back to the fixed number when MobileNo is empty. MobileNo must not be
                // null, because Length is read on it.
                string mobile = NoExisitMobileNo;
                if (data.MobileNo.Length > 0)
                {
                    mobile = data.MobileNo;
                }
                try
                {
                    // Opens the POST; the request stream is written next and must be closed before
                    // GetResponse is called.
                    HttpWebRequest request = Zenmevio.Client.Base.ConnectionFactory.CreateHttpWebRequest(data.ProvsionUrl.UriGetSysCfg, null, true, false);

                    using (Stream stream = request.GetRequestStream())
                    {
                        // The writer sits inside the stream's using block, so disposing it flushes
                        // the XML into the request stream before that stream closes. The body is
                        // <config> holding user (mobile-no), client (type PC, the
                        // FixedClientSetting version, platform W5.1), and servers, client-config
                        // and http-applications, each with version "0".
                        using (XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8))
                        {
                            writer.WriteStartElement("config");
                            writer.WriteStartElement("user");
                            writer.WriteAttributeString("mobile-no", mobile);
                            writer.WriteEndElement();
                            writer.WriteStartElement("client");
                            writer.WriteAttributeString("type", "PC");
                            writer.WriteAttributeString("version", FixedClientSetting.Instance.Version);
                            writer.WriteAttributeString("platform", "W5.1");
                            writer.WriteEndElement();
                            writer.WriteStartElement("servers");
                            writer.WriteAttributeString("version", "0");
                            writer.WriteEndElement();
                            writer.WriteStartElement("client-config");
                            writer.WriteAttributeString("version", "0");
                            writer.WriteEndElement();
                            writer.WriteStartElement("http-applications");
                            writer.WriteAttributeString("version", "0");
                            writer.WriteEndElement();
                            // Closes the root config element, so the body is a single element with
                            // five empty children and no XML declaration.
                            writer.WriteEndElement();
                        }
                    }
                    // Runs only for success codes; HttpWebRequest turns error statuses into a
                    // WebException, which is handled below.
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        respStatusCode = Convert.ToInt32(response.StatusCode);
                        using (Stream stream = response.GetResponseStream())
                        {
                            using (StreamReader reader = new StreamReader(stream))
                            {
                                respBody = reader.ReadToEnd();
                            }
                        }
                    }

                }
                catch (WebException we)
                {
                    // An HTTP error such as 500 still carries a response, so its status and body
                    // are kept and no error message is set, leaving the subscriber to judge by
                    // status and body. A null response means no HTTP reply came back at all, and
                    // only then is the cannot-connect message set.
                    using (HttpWebResponse response = we.Response as HttpWebResponse)
                    {
                        if (response != null)
                        {
                            respStatusCode = Convert.ToInt32(response.StatusCode);
                            using (Stream stream = response.GetResponseStream())
                            {
                                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                                {
                                    respBody = reader.ReadToEnd();
                                }
                            }
                        }
                        else
                        {
                            //不能连接服务器
                            sysCfgArgs.ErrorMessage = "无法连接服务器，请检查您电脑的网络环境！";
                        }
                    }
                    // Kept on the args in both branches so the subscriber can inspect the
                    // underlying failure.
                    sysCfgArgs.WebException = we;
                    ClientLogger.WriteBizOperation("开通服务——获取系统配置", we.ToString(), LogCategory.Error);
                }
                catch (Exception ex)
                {
                    // Any non-web failure, such as an error while writing the XML, reaches the
                    // subscriber only as the generic unknown-error message.
                    ClientLogger.WriteBizOperation("开通服务——获取系统配置", ex.ToString(), LogCategory.Error);
                    sysCfgArgs.ErrorMessage = "未知错误！";
                }
                finally
                {
                    // Runs on every path, so a failure before any response leaves the status at 0
                    // and the body empty.
                    sysCfgArgs.HttpStautsCode = respStatusCode;
                    sysCfgArgs.ResponseBody = respBody;
                }
            }
            // Runs on every path through the method, including when the guard above failed.
            FuncDispatcher.InvokeEventHandlerInUiThread(null, OnSysCfgRecived, sysCfgArgs);
        }
        /// <summary>
        /// 订购基础服务，提交一系列的帐户信息
        /// </summary>
        public static void Subscribe(ProvsionData args)
        {
            // Queues the subscription on a pool thread; the result arrives through OnSubscribe.
            ThreadPool.QueueUserWorkItem(InnerSubscribe, args);
        }

        /// <summary>
        /// Posts the mobile number, password and SMS code as a form and parses the reply. A user
        /// node gives the sid, uri and flags and rewrites the current user's stored credentials. An
        /// error node gives a code and a message. The event is raised even when the argument is not
        /// a ProvsionData or UriSubSvc is empty.
        /// </summary>
        internal static void InnerSubscribe(object data)
        {
            // Set once per pool thread, as in InnerGetSysCfg, because a thread name cannot be
            // changed after it is set.
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name)) Thread.CurrentThread.Name = "[Provsion]--[Subscribe]";
            ProvsionData args = data as ProvsionData;
            SubscribeEventArgs subScribeArg = new SubscribeEventArgs();
            if (args != null)
            {
                int respStatusCode = 0;
                string respBody = string.Empty;
                // UriSubSvc must be non-null here, because Length is read on it.
                if ((args != null) && (args.ProvsionUrl.UriSubSvc.Length > 0))
                {
                    // Builds a form body such as
                    // MobileNo=…&Password=…&ValidateCode=…&RequestSource=Client.Pc.RichClient.&ExternalOrderFlag=0&SendSuccessNotifySms=1&OemTag=….
                    // Only the password is passed through UrlEncode; the other values go in as
                    // they are.
                    string content = string.Format("MobileNo={0}&Password={1}&ValidateCode={2}&RequestSource={3}&ExternalOrderFlag={4}&SendSuccessNotifySms={5}&OemTag={6}",
                        args.MobileNo, HttpWebRequestHelper.UrlEncode(args.Password), args.SmsValiCode, RequestSource, externalOrderFlag, SendSuccssNotify, Configuration.FixedClientSetting.OemSetting.OemTag);
                    // Encoded once so that ContentLength below matches the exact byte count
                    // written to the stream.
                    byte[] body = Encoding.UTF8.GetBytes(content);
                    try
                    {
                        string url = args.ProvsionUrl.UriSubSvc ;
                        
                        // The content type declares UTF-8 form data, which matches the
                        // Encoding.UTF8 bytes built above.
                        HttpWebRequest request = Zenmevio.Client.Base.ConnectionFactory.CreateHttpWebRequest(url, null, true, false);
                        request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
                        request.ContentLength = body.Length;

                        // Taken before the body is written, so the measured span covers upload,
                        // server processing and the response headers.
                        DateTime beforeUTC = User.ServerTime;
                        using (Stream stream = request.GetRequestStream())
                        {
                            stream.Write(body, 0, body.Length);
                        }
                        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                        {
                            respStatusCode = Convert.ToInt32(response.StatusCode);
                            DateTime afterUTC = User.ServerTime;

                            // The cast to int drops fractions: a span of 1250.7 ms is recorded as
                            // 1250.
                            TimeSpan span =  afterUTC - beforeUTC;
                            int timespan = (int)span.TotalMilliseconds;                           
                            // Builds one record with a = the start time formatted yyyy-MM-dd
                            // HH:mm:ss, b = the status code and c = the elapsed milliseconds; a
                            // 200 reply after 1250 ms gives b="200" c="1250". This is recorded
                            // only when GetResponse succeeds, never from the WebException path.
                            string feipinfo = string.Format("<QAJ a=\"{0}\" b=\"{1}\" c=\"{2}\" />", beforeUTC.ToString("yyyy-MM-dd HH:mm:ss"), respStatusCode, timespan);
                            // Assumes CurrentUser and its SoldetiaManager are set. An exception
                            // here lands in the generic catch below, which logs it and sets no
                            // error message.
                            args.CurrentUser.SoldetiaManager.Record(feipinfo);
                           
                            using (Stream stream = response.GetResponseStream())
                            {
                                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                                {
                                    respBody = reader.ReadToEnd();
                                }
                            }
                        }
                    }
                    catch (WebException webEx)
                    {
                        // As in InnerGetSysCfg, an HTTP error reply keeps its status and body, so
                        // an XML error node in that body is still parsed below.
                        using (HttpWebResponse response = webEx.Response as HttpWebResponse)
                        {
                            if (response != null)
                            {
                                respStatusCode = Convert.ToInt32(response.StatusCode);
                                using (Stream stream = response.GetResponseStream())
                                {
                                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                                    {
                                        respBody = reader.ReadToEnd();
                                    }
                                }
                            }
                        }
                        // Every WebException gets this numbered message, whether or not a response
                        // came back. A later error node in the body can overwrite the message.
                        subScribeArg.ErrorMessage = string.Format("开通服务过程中发生错误（错误码：{0}）！",
                            ProvisionBizCode.GetErrorCode(1105, webEx));
                        subScribeArg.WebException = webEx;
                        ClientLogger.WriteBizOperation("开通服务——开通基础服务", webEx.ToString(), LogCategory.Error);
                    }
                    catch (Exception ex)
                    {
                        // A non-web failure only logs. If no body was read, the subscriber gets
                        // args with no error message and no sid.
                        ClientLogger.WriteBizOperation("开通服务——开通基础服务", ex.ToString(), LogCategory.Error);
                    }
                    finally
                    {
                        // Copied on every path, so the status stays 0 when no HTTP reply was
                        // received.
                        subScribeArg.HttpStautsCode = respStatusCode;
                    }
                    // Parsing runs for success and error replies alike, whenever any body text
                    // came back.
                    if (respBody.Length > 0)
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        try
                        {
                            xmlDoc.LoadXml(respBody);
                            // Both nodes are looked up as direct children of the root. If both
                            // exist, the user fields are filled and the error branch then also
                            // runs.
                            XmlNode subscribeNode = xmlDoc.DocumentElement.SelectSingleNode("user");
                            XmlNode errorNode = xmlDoc.DocumentElement.SelectSingleNode("error");
                            if (subscribeNode != null)
                            {
                                // sid, uri, is-fresh-user, is-free-user and free-end-month must
                                // all be present. A missing attribute throws
                                // NullReferenceException, which the catch below turns into the
                                // generic retry message after the fields set so far are kept.
                                subScribeArg.Sid = subscribeNode.Attributes["sid"].Value;
                                subScribeArg.Uri = subscribeNode.Attributes["uri"].Value;
                                bool isFreshUser = false;
                                // TryParse leaves false for anything other than "true" or "false"
                                // in any letter case, so a value such as "1" yields false.
                                bool.TryParse(subscribeNode.Attributes["is-fresh-user"].Value, out isFreshUser);
                                subScribeArg.IsFreshUser = isFreshUser;

                                bool isFreeUser = false;
                                bool.TryParse(subscribeNode.Attributes["is-free-user"].Value, out isFreeUser);
                                subScribeArg.IsFreeUser = isFreeUser;

                                //设置本地保存的数据
                                args.CurrentUser.PersonalInfo.MobileNo = args.MobileNo;
                                // Stores the password hashed from its UTF-8 bytes with an empty
                                // first argument. Together with the lines above and below, this
                                // changes the current user before free-end-month is read, so a
                                // reply missing only free-end-month still leaves the user updated.
                                args.CurrentUser.Password = args.CurrentUser.HashPasswordV4(string.Empty,Encoding.UTF8.GetBytes(args.Password));
                                args.CurrentUser.PasswordType = PasswordTypeEnum.Clrtxt;
                                args.CurrentUser.InternalId = "";

                                // Credential state is cleared right after the password is
                                // replaced.
                                args.CurrentUser.LastSsiCredential = "";
                                args.CurrentUser.ClearSsiCredential();

                                // Read last; it is the only user attribute read after CurrentUser
                                // has been modified.
                                subScribeArg.FreeEndMonth = subscribeNode.Attributes["free-end-month"].Value;

                            }
                            // An error node overrides any message set by the WebException catch
                            // with one chosen by its code.
                            if (errorNode != null)
                            {
                                int provisionErrorCode = 0;
                                int.TryParse(errorNode.Attributes["code"].Value, out provisionErrorCode);
                                subScribeArg.ProvisionErrorCode = provisionErrorCode;
                                // An unparsable code stays 0 and falls to the else branch. Only
                                // -104 sets SMSError, together with a fixed message asking for a
                                // new SMS code; -106 gets a fixed message describing the password
                                // rules.
                                if (provisionErrorCode == -104)
                                {
                                    subScribeArg.ErrorMessage = "短信验证码输入错误！\r\n原有短信验证码已失效，请点击“获取验证码”\r\n按钮，获取新的验证码并重新输入。\r\n\r\n注意:短信可能由于网络等原因有一些延迟，请稍后......";
                                    subScribeArg.SMSError = true;
                                   
                                }
                                else if (provisionErrorCode == -106)
                                {
                                    subScribeArg.ErrorMessage = "您设置的密码过于简单，请使用6-16个数字、字母和符号组合的混合密码，且必须同时包含字母和数字。";
                                }
                                else
                                {
                                    // Any other code shows the server's own user-msg text. If that
                                    // attribute is missing, the exception is caught below and the
                                    // generic message is used.
                                    subScribeArg.ErrorMessage = errorNode.Attributes["user-msg"].Value;
                                   
                                }
                    
                            }
                        }
                        catch (Exception orException)
                        {
                            // Covers malformed XML, a missing root and missing attributes alike,
                            // replacing any earlier message.
                            subScribeArg.ErrorMessage = "开通服务过程中出现未知错误，请重试！";
                            ClientLogger.WriteBizOperation("开通服务——开通基础服务", orException.ToString(), LogCategory.Error);
                        }

                    }
                }
            }
            // Raised on every path, including when the argument was not a ProvsionData.
            FuncDispatcher.InvokeEventHandlerInUiThread(null, OnSubscribe, subScribeArg);

        }

        /// <summary>
        /// 获取图片验证码
        /// </summary>
        public static void GetCertPic(ProvsionData args)
        {
            // Queues the picture request on a pool thread; the result arrives through
            // OnCertPicRecived.
            ThreadPool.QueueUserWorkItem(InnerGetCertPic, args);
        }

        /// <summary>
        /// GETs a picture verification code and turns the base64 pic attribute into an image paired
        /// with its id. That id becomes CertPicEventArgs.SessionID, the session the SMS request
        /// identifies through PicCertSessionId. The event is raised even when the guard fails.
        /// </summary>
        internal static void InnerGetCertPic(object args)
        {
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name)) Thread.CurrentThread.Name = "[Provsion]--[GetCertPic]";
            ProvsionData data = args as ProvsionData;
            CertPicEventArgs certPicArgs = new CertPicEventArgs();
            // UriGetPic must be non-null, because Length is read on it.
            if ((data != null) && (data.ProvsionUrl.UriGetPic.Length > 0))
            {
                int respStatusCode = 0;
                string respBody = string.Empty;
                try
                {
                    string url = data.ProvsionUrl.UriGetPic;

                    // Always true once the guard has passed; the query is appended with an empty
                    // algorithm value.
                    if (!string.IsNullOrEmpty(url))
                    {
                        if (url.IndexOf('?') > 0)
                        {
                            url += "&algorithm=";
                        }
                        else
                        {
                            url += "?algorithm=";
                        }
                    }
                    // A GET with no body, so the response is requested straight away.
                    HttpWebRequest request = Zenmevio.Client.Base.ConnectionFactory.CreateHttpWebRequest(url,null,false,false);
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        respStatusCode = Convert.ToInt32(response.StatusCode);
                        using (Stream stream = response.GetResponseStream())
                        {
                            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                            {
                                respBody = reader.ReadToEnd();
                            }
                        }
                    }
                }
                catch (WebException we)
                {
                    // An HTTP error reply keeps its status and body for parsing below. Only a
                    // missing reply sets the cannot-connect message.
                    using (HttpWebResponse response = we.Response as HttpWebResponse)
                    {
                        if (response != null)
                        {
                            respStatusCode = (int)response.StatusCode;
                            using (Stream stream = response.GetResponseStream())
                            {
                                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                                {
                                    respBody = reader.ReadToEnd();
                                }
                            }
                        }
                        else
                        {
                            //不能连接服务器
                            certPicArgs.ErrorMessage = "无法连接服务器，请检查您电脑的网络环境！";
                        }
                    }
                    // Recorded for both kinds of web failure so the subscriber can tell a network
                    // error from a server error.
                    certPicArgs.WebException = we;
                    ClientLogger.WriteBizOperation("开通服务——获取图片验证码", we.ToString(), LogCategory.Error);
                }
                catch (Exception ex)
                {
                    certPicArgs.ErrorMessage = "未知错误！";
                    ClientLogger.WriteBizOperation("开通服务——获取图片验证码", ex.ToString(), LogCategory.Error);
                }
                finally
                {
                    certPicArgs.HttpStautsCode = respStatusCode;
                    certPicArgs.ResponseBody = respBody;
                }

                // Parsing runs for any body text, even one read from an error reply.
                if (respBody.Length > 0)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    try
                    {
                        xmlDoc.LoadXml(respBody);
                        // Both nodes are direct children of the document root.
                        XmlNode picNode = xmlDoc.DocumentElement.SelectSingleNode("pic-certificate");
                        XmlNode errorNode = xmlDoc.DocumentElement.SelectSingleNode("error");
                        // Needs both id and pic attributes; a missing one throws and ends in the
                        // unknown-error message. A pic value that is not valid base64 most likely
                        // fails inside ImageHelper and lands there too.
                        if (picNode != null)
                        {
                            certPicArgs.SessionID = picNode.Attributes["id"].Value;
                            certPicArgs.CertPic = ImageHelper.Base64ToImage(picNode.Attributes["pic"].Value);
                        }
                        // An error node wins over a picture node in the same reply, because it
                        // clears CertPic after the picture branch ran.
                        if (errorNode != null)
                        {
                            int provisionErrorCode = 0;
                            int.TryParse(errorNode.Attributes["code"].Value, out provisionErrorCode);
                            certPicArgs.ProvisionErrorCode = provisionErrorCode;
                            certPicArgs.ErrorMessage = "获取图片验证码失败！";
                            // A subscriber can test CertPic for null to see whether a usable
                            // picture arrived.
                            certPicArgs.CertPic = null;
                        }
                    }
                    catch (Exception orEx)
                    {
                        certPicArgs.ErrorMessage = "未知错误！";
                        ClientLogger.WriteBizOperation("开通服务——获取图片验证码", orEx.ToString(), LogCategory.Error);
                    }

                }
            }
            // Raised on every path, with whatever fields were filled.
            FuncDispatcher.InvokeEventHandlerInUiThread(null, OnCertPicRecived, certPicArgs);
        }

        /// <summary>
        /// 获取验证码短信
        /// </summary>
        public static void GetSmsCertCode(ProvsionData args)
        {
            // Queues the SMS code request on a pool thread; the result arrives through
            // OnSmsCertCodeRequestSended.
            ThreadPool.QueueUserWorkItem(InnerGetSmsCertCode, args);
        }

        /// <summary>
        /// Posts the picture session id, the typed picture code and the mobile number, asking the
        /// server to send the SMS code. The status code, raw body, any error code and a message are
        /// reported through OnSmsCertCodeRequestSended. The event is raised even when the guard
        /// fails.
        /// </summary>
        internal static void InnerGetSmsCertCode(object args)
        {
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name)) Thread.CurrentThread.Name = "[Provsion]--[Get SMS]";
            ProvsionData data = args as ProvsionData;
            CertSmsEventArgs certSmsArgs = new CertSmsEventArgs();
            // UriGetSms must be non-null, because Length is read on it.
            if ((data != null) && (data.ProvsionUrl.UriGetSms.Length > 0))
            {
                string respBody = string.Empty;
                
                // Values go into the form without URL encoding, so they are expected to contain no
                // '&' or '='.
                string content = string.Format("PicCertSessionId={0}&PicCertCode={1}&MobileNo={2}",
                    data.PicCertSessionId, data.CertPicCode, data.MobileNo);
                byte[] body = Encoding.UTF8.GetBytes(content);
                try
                {
                    HttpWebRequest request = Zenmevio.Client.Base.ConnectionFactory.CreateHttpWebRequest(data.ProvsionUrl.UriGetSms, null, true, false);
                    request.ContentType = "application/x-www-form-urlencoded; charset=utf-8";
                    request.ContentLength = body.Length;

                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }

                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        // Set before the body is read, so a failure while reading still leaves the
                        // success status on the args.
                        certSmsArgs.HttpStautsCode = Convert.ToInt32(response.StatusCode);

                        using (Stream stream = response.GetResponseStream())
                        {
                            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                            {
                                respBody = reader.ReadToEnd();
                            }
                        }
                    }
                }
                catch (WebException webEx)
                {
                    // A reply attached to the exception updates the status and body. Without a
                    // reply the status stays at its initial value and the switch below takes the
                    // default case.
                    using (HttpWebResponse response = webEx.Response as HttpWebResponse)
                    {
                        if (response != null)
                        {
                            certSmsArgs.HttpStautsCode = Convert.ToInt32(response.StatusCode);
                            using (Stream stream = response.GetResponseStream())
                            {
                                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                                {
                                    respBody = reader.ReadToEnd();
                                }
                            }
                        }
                    }
                    certSmsArgs.WebException = webEx;
                    string tipText = string.Empty;
                    // Only the wording differs: 400 gives a message saying the entered code is
                    // wrong, while 423 and every other status, including no reply, share one
                    // general message.
                    switch (certSmsArgs.HttpStautsCode)
                    {
                        case 400:  //如果验证码不对查看返回代码
                            tipText = "您输入的验证码有误，请重新输入。错误码：{0}";
                            break;
                        case 423: //不能执行操作

                            tipText = "获取短信验证码过程中出现错误，错误码：{0}";
                            break;
                        default:
                            tipText = "获取短信验证码过程中出现错误，错误码：{0}";
                            break;
                    }
                    // The {0} in each message is filled with the code from
                    // ProvisionBizCode.GetErrorCode(1103, webEx).
                    certSmsArgs.ErrorMessage = string.Format(tipText, ProvisionBizCode.GetErrorCode(1103, webEx));
                    ClientLogger.WriteBizOperation("开通服务——获取短信验证码", webEx.ToString(), LogCategory.Error);
                }
                catch (Exception ex)
                {
                    // A non-web failure only logs; the message stays empty unless the body check
                    // below sets one.
                    ClientLogger.WriteBizOperation("开通服务——获取短信验证码", ex.ToString(), LogCategory.Error);
                }
                finally
                {
                    // Copied on every path, so the subscriber always sees whatever body text was
                    // read, possibly none.
                    certSmsArgs.ResponseBody = respBody;
                }
                // A body is optional; an empty reply on success leaves the args with just the
                // status code.
                if (!string.IsNullOrEmpty(respBody))
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    try
                    {
                        xmlDoc.LoadXml(respBody);
                        // Only the error node is read. Its code is kept and a user-msg attribute
                        // is ignored.
                        XmlNode errorNode = xmlDoc.DocumentElement.SelectSingleNode("error");
                        if (errorNode != null)
                        {
                            int provisionErrorCode = 0;
                            int.TryParse(errorNode.Attributes["code"].Value, out provisionErrorCode);
                            certSmsArgs.ProvisionErrorCode = provisionErrorCode;
                        }

                    }
                    catch (Exception orEx)
                    {

                        ClientLogger.WriteBizOperation("开通服务——获取短信验证码", orEx.ToString(), LogCategory.Error);
                    }
                    // A body with an error code sets an error message unless one is already set;
                    // a successful send may return a body or none.
                    if (string.IsNullOrEmpty(certSmsArgs.ErrorMessage) && certSmsArgs.ProvisionErrorCode != 0)
                    {
                        certSmsArgs.ErrorMessage = "获取短信验证码过程中出现错误，请重试！";
                    }
                }
            }
            // Raised on every path, with whatever fields were filled.
            FuncDispatcher.InvokeEventHandlerInUiThread(null, OnSmsCertCodeRequestSended, certSmsArgs);
        }


        /// <summary>
        /// 设置个人资料
        /// </summary>
        public static void SetProfile(ProvsionData args)
        {
            // Queues the profile save on a pool thread; the result arrives through
            // OnPorfileUpdated.
            ThreadPool.QueueUserWorkItem(InnerSetProfile, args);
        }


        /// <summary>
        /// Saves the user's proposed profile changes as XML to UriSetProfile. The save counts as
        /// successful only when the reply body is non-empty and parses as XML; its content is not
        /// examined further. The event is raised on every path, with args left untouched when there
        /// was nothing to send.
        /// </summary>
        internal static void InnerSetProfile(object args)
        {
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name)) Thread.CurrentThread.Name = "[Provsion]--[SetProfile]";
            ProvsionData data = args as ProvsionData;
            HttpAppEventArgs profileUpdateArg = new HttpAppEventArgs();
            // UriSetProfile must be non-null, because Length is read on it.
            if (data != null && data.ProvsionUrl.UriSetProfile.Length>0)
            {
                // Sends only when the data is flagged modified or the nickname or gender has a
                // proposed value. Otherwise no request is made and the event carries no error.
                if (data.IsModified || data.CurrentUser.PersonalInfo.Nickname.HasProposedValue || data.CurrentUser.PersonalInfo.Gender.HasProposedValue)
                {
                    string respBody = string.Empty;

                    // The XML body comes from CommitProposedStringV3 on the personal info and is
                    // encoded as UTF-8 to match the declared charset.
                    string content = data.CurrentUser.PersonalInfo.CommitProposedStringV3();
                    byte[] body = Encoding.UTF8.GetBytes(content);

                    string profileUri = data.ProvsionUrl.UriSetProfile;
                    Uri realUri = new Uri(profileUri);
                    string host = realUri.Host;
                    try
                    {
                        // The text/xml content type set next must agree with the UTF-8 XML body
                        // built above.
                        HttpWebRequest request = Zenmevio.Client.Base.ConnectionFactory.CreateHttpWebRequest(data.ProvsionUrl.UriSetProfile, null, true, true);


                        request.ContentType = "text/xml; charset=utf-8";
                        request.ContentLength = body.Length;

                        using (Stream stream = request.GetRequestStream())
                        {
                            stream.Write(body, 0, body.Length);
                        }
                        // The status code is not stored on success; HttpStautsCode is set only
                        // from a WebException reply.
                        using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                        {
                            Convert.ToInt32(response.StatusCode);
                            using (Stream stream = response.GetResponseStream())
                            {
                                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                                {
                                    respBody = reader.ReadToEnd();
                                }
                            }
                        }
                    }
                    catch (WebException webEx)
                    {
                        // Only an error reply sets HttpStautsCode, so success and a missing reply
                        // both leave it unset.
                        using (HttpWebResponse response = webEx.Response as HttpWebResponse)
                        {
                            if (response != null)
                            {
                                profileUpdateArg.HttpStautsCode = Convert.ToInt32(response.StatusCode);
                                using (Stream stream = response.GetResponseStream())
                                {
                                    using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                                    {
                                        respBody = reader.ReadToEnd();
                                    }
                                }
                            }
                        }
                        profileUpdateArg.WebException = webEx;
                        // Every WebException gets this numbered message, which offers retry or
                        // skip. Because it is set first, the generic messages below do not replace
                        // it.
                        profileUpdateArg.ErrorMessage = string.Format("保存您的个人资料的时候发生错误（错误码：{0}）。\r\n您可以选择继续重试，或者跳过此步骤。",
                            ProvisionBizCode.GetErrorCode(1109, webEx));
                        ClientLogger.WriteBizOperation("开通服务——设置个人信息", webEx.ToString(), LogCategory.Error);
                    }
                    catch (Exception ex)
                    {
                        // A non-web failure only logs. If no body was read, the empty-body branch
                        // below still supplies the generic message.
                        ClientLogger.WriteBizOperation("开通服务——设置个人信息", ex.ToString(), LogCategory.Error);
                    }
                    finally
                    {
                        // Copied on every path before the body is checked.
                        profileUpdateArg.ResponseBody = respBody;
                    }

                    
                    // An empty body counts as failure even when the HTTP call itself succeeded.
                    if (respBody.Length > 0)
                    {
                        try
                        {
                            // The parsed document is discarded; loading it only checks that the
                            // reply is well-formed XML.
                            XmlDocument xmlDoc = new XmlDocument();
                            xmlDoc.LoadXml(respBody);

                        }
                        catch (Exception ex )
                        {
                            if (string.IsNullOrEmpty(profileUpdateArg.ErrorMessage))
                            {
                                profileUpdateArg.ErrorMessage = "保存您的个人资料的时候发生错误。\r\n您可以选择继续重试，或者跳过此步骤。！";
                            }
                            ClientLogger.WriteBizOperation("开通服务——设置个人信息", ex.ToString(), LogCategory.Error);
                        } 

                    }
                    else
                    {
                        // Keeps a more specific message already set by the WebException catch.
                        if (string.IsNullOrEmpty(profileUpdateArg.ErrorMessage))
                        {
                            profileUpdateArg.ErrorMessage = "保存您的个人资料的时候发生错误。\r\n您可以选择继续重试，或者跳过此步骤。！";
                        }
                    }
                }
            }
            // Raised on every path through the method.
            FuncDispatcher.InvokeEventHandlerInUiThread(null, OnPorfileUpdated, profileUpdateArg);
        }

        #region 请求 资费信息
        /// <summary>
        /// 获取资费信息 
        /// </summary>
        public static void GetFeeInformation(ProvsionData args)
        {
            // Queues the fee lookup on a pool thread; the result arrives through
            // OnFeeInformationRecived.
            ThreadPool.QueueUserWorkItem(InnerGetFeeInformation, args);
        }


        /// <summary>
        /// GETs the fee text from the general-info URL and copies the optional version, text and
        /// second-text attributes of the fee node into the args. Unlike the earlier workers, it
        /// raises its event inside the guard, so an argument that is not a ProvsionData, or an
        /// empty UriGetGeneralInfo, produces no event.
        /// </summary>
        internal static void InnerGetFeeInformation(object args)
        {
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name)) Thread.CurrentThread.Name = "[Provsion]--[GetFeeInformation]";
            ProvsionData data = args as ProvsionData;
            FeeInfoEventArgs feeInfo = new FeeInfoEventArgs();
            // UriGetGeneralInfo must be non-null, because Length is read on it.
            if (data != null && data.ProvsionUrl.UriGetGeneralInfo.Length > 0)
            {
                string respBody = string.Empty;
                try
                {
                    // With Carrier "X" this gives "{base}?T=FeeText&p1=Zenmevio&p2=L&p3=X"; the
                    // values are inserted without encoding.
                    string uri = string.Format("{0}?T={1}&p1={2}&p2={3}&p3={4}"
                        , data.ProvsionUrl.UriGetGeneralInfo, Provisioning.FeeText, BasicServiceEnum, Provisioning.SizeValue, data.Carrier);
                    // A GET, so no body is written; the status code is stored only when a
                    // WebException carries a reply.
                    HttpWebRequest request = Zenmevio.Client.Base.ConnectionFactory.CreateHttpWebRequest(uri,null,false,false);
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        using (Stream stream = response.GetResponseStream())
                        {
                            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                            {
                                respBody = reader.ReadToEnd();
                            }
                        }
                    }

                }
                catch (WebException webEx)
                {
                    using (HttpWebResponse response = webEx.Response as HttpWebResponse)
                    {
                        if (response != null)
                        {
                            feeInfo.HttpStautsCode = Convert.ToInt32(response.StatusCode);
                            using (Stream stream = response.GetResponseStream())
                            {
                                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                                {
                                    respBody = reader.ReadToEnd();
                                }
                            }
                        }
                        else
                        {
                            feeInfo.ErrorMessage = "无法连接服务器，请检查您电脑的网络环境！";
                        }
                    }
                    feeInfo.WebException = webEx;
                    ClientLogger.WriteBizOperation("开通服务——获取资费信息", webEx.ToString(), LogCategory.Error);
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteBizOperation("开通服务——获取资费信息", ex.ToString(), LogCategory.Error);
                }


                // The body may come from a success or an error reply. With an empty body the args
                // carry only what the catches set.
                if (respBody.Length > 0)
                {
                    try
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(respBody);

                        XmlNode feeNode = xmlDoc.DocumentElement.SelectSingleNode("fee");
                        XmlNode errorNode = xmlDoc.DocumentElement.SelectSingleNode("error");

                        // Each attribute is optional and read only if present, so a partial fee
                        // node fills only the fields it has.
                        if (feeNode != null)
                        {
                            // An unparsable version leaves 0 on the args.
                            if (feeNode.Attributes["version"] != null)
                            {
                                int version = 0;
                                int.TryParse(feeNode.Attributes["version"].Value, out version);
                                feeInfo.Version = version;
                            }
                            if (feeNode.Attributes["text"] != null)
                            {
                                feeInfo.Text = feeNode.Attributes["text"].Value;
                            }
                            if (feeNode.Attributes["second-text"] != null)
                            {
                                feeInfo.Secondtext = feeNode.Attributes["second-text"].Value;
                            }
                        }
                        // An error node sets a fixed failure message even when a fee node was also
                        // read.
                        if (errorNode != null)
                        {
                            int provisionErrorCode = 0;
                            int.TryParse(errorNode.Attributes["code"].Value, out provisionErrorCode);
                            feeInfo.ProvisionErrorCode = provisionErrorCode;
                            feeInfo.ErrorMessage = "获取资费信息失败！";
                        }
                    }
                    catch(XmlException orXmlEx)
                    {
                        // Only the malformed-XML path copies the raw body onto the args, where the
                        // subscriber can inspect it.
                        feeInfo.ResponseBody = respBody;
                        feeInfo.ErrorMessage = "未知错误，请重试！";
                        ClientLogger.WriteBizOperation("开通服务——获取资费信息", orXmlEx.ToString(), LogCategory.Error);
                    }
                    catch (Exception orEx)
                    {
                        // Covers other parse failures, such as an error node without a code
                        // attribute, or a missing document element.
                        feeInfo.ErrorMessage = "未知错误！";
                        ClientLogger.WriteBizOperation("开通服务——获取资费信息", orEx.ToString(), LogCategory.Error);                       
                    }

                }
                // Raised only inside the guard, after any parsing.
                FuncDispatcher.InvokeEventHandlerInUiThread(null, OnFeeInformationRecived, feeInfo);
            }
        }
        #endregion


        #region 请求 服务协议
        /// <summary>
        /// 获取服务协议
        /// </summary>
        public static void GetAgreement(ProvsionData args)
        {
            // Queues the agreement lookup on a pool thread; the result arrives through
            // OnAgreementRecived.
            ThreadPool.QueueUserWorkItem(InnerGetAgreement, args);
        }


        /// <summary>
        /// GETs the named service agreement from the general-info URL and returns the agreement
        /// node's full inner text. It follows the same pattern as InnerGetFeeInformation, including
        /// raising its event only when the guard passes.
        /// </summary>
        internal static void InnerGetAgreement(object args)
        {
            if (string.IsNullOrEmpty(Thread.CurrentThread.Name)) Thread.CurrentThread.Name = "[Provsion]--[GetAgreement]";
            ProvsionData data = args as ProvsionData;
            AgreementEventArgs agreementArgs = new AgreementEventArgs();
            // UriGetGeneralInfo must be non-null, because Length is read on it.
            if (data != null && data.ProvsionUrl.UriGetGeneralInfo.Length > 0)
            {
                string respBody = string.Empty;
                try
                {
                    // The same query shape as the fee request, with T=SvcAgreement and p1 set to
                    // data.AgreementName instead of the service name; values are not encoded.
                    string uri = string.Format("{0}?T={1}&p1={2}&p2={3}&p3={4}"
                        , data.ProvsionUrl.UriGetGeneralInfo, Provisioning.SvcAgreement, data.AgreementName, Provisioning.SizeValue, data.Carrier);
                    HttpWebRequest request = Zenmevio.Client.Base.ConnectionFactory.CreateHttpWebRequest(uri, null,false,false);
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        using (Stream stream = response.GetResponseStream())
                        {
                            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                            {
                                respBody = reader.ReadToEnd();
                            }
                        }
                    }

                }
                catch (WebException webEx)
                {
                    using (HttpWebResponse response = webEx.Response as HttpWebResponse)
                    {
                        if (response != null)
                        {
                            agreementArgs.HttpStautsCode = Convert.ToInt32(response.StatusCode);
                            using (Stream stream = response.GetResponseStream())
                            {
                                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                                {
                                    respBody = reader.ReadToEnd();
                                }
                            }
                        }
                        else
                        {
                            agreementArgs.ErrorMessage = "无法连接服务器，请检查您电脑的网络环境！";
                        }
                    }
                    // Kept for both reply and no-reply web failures; only a missing reply also
                    // sets the cannot-connect message.
                    agreementArgs.WebException = webEx;                   
                    ClientLogger.WriteBizOperation("开通服务——获取服务协议", webEx.ToString(), LogCategory.Error);
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteBizOperation("开通服务——获取服务协议", ex.ToString(), LogCategory.Error);
                }

                // Parses any body text read on either path; an empty body leaves the args with
                // only what the catches set.
                if (respBody.Length > 0)
                {
                    try
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(respBody);

                        // Despite the variable name, this is the agreement node; only its text is
                        // used, not its attributes.
                        XmlNode feeNode = xmlDoc.DocumentElement.SelectSingleNode("agreement");
                        XmlNode errorNode = xmlDoc.DocumentElement.SelectSingleNode("error");

                        if (feeNode != null)
                        {
                            // InnerText joins the text of all descendants, so markup nested inside
                            // the agreement is flattened to plain text.
                            agreementArgs.Agreement = feeNode.InnerText;
                        }
                        if (errorNode != null)
                        {
                            int provisionErrorCode = 0;
                            int.TryParse(errorNode.Attributes["code"].Value, out provisionErrorCode);
                            agreementArgs.ProvisionErrorCode = provisionErrorCode;
                            agreementArgs.ErrorMessage = "获取服务协议失败！";
                        }
                    }
                    catch (XmlException orXmlEx)
                    {
                        // As in the fee lookup, only malformed XML copies the raw body onto the
                        // args.
                        agreementArgs.ResponseBody = respBody;
                        agreementArgs.ErrorMessage = "未知错误，请重试！";
                        ClientLogger.WriteBizOperation("开通服务——获取服务协议", orXmlEx.ToString(), LogCategory.Error);
                    }
                    catch (Exception orEx)
                    {
                        agreementArgs.ErrorMessage = "未知错误！";
                        ClientLogger.WriteBizOperation("开通服务——获取服务协议", orEx.ToString(), LogCategory.Error);
                    }

                }
                // Raised only inside the guard.
                FuncDispatcher.InvokeEventHandlerInUiThread(null, OnAgreementRecived, agreementArgs);
            }
        }
        #endregion

        #region 加载个人资料

        public static void RetriveProfile(ProvsionData args)
        {
            // Queues the profile fetch on a pool thread; the result arrives through
            // OnProfileRetrived.
            ThreadPool.QueueUserWorkItem(InnerRetriveProfile, args);
        }

        /// <summary>
        /// Posts an attribute list to UriGetProfile and loads the returned personal node straight
        /// into CurrentUser.PersonalInfo. When the reply parses, it then sets the user's portrait.
        /// Unlike the other workers it does not name its pool thread.
        /// </summary>
        private static void InnerRetriveProfile(object args)
        {
            ProfileRetrivedEventArgs profileArg = new ProfileRetrivedEventArgs();

            ProvsionData data = args as ProvsionData;
            // UriGetProfile must be non-null, because Length is read on it.
            if (data != null && data.ProvsionUrl.UriGetProfile.Length > 0)
            {
                string respBody = string.Empty;
                
                // The request body is whatever GetAttributeListString returns, sent as UTF-8 under
                // a text/xml content type.
                string content = data.GetAttributeListString();
                
                byte[] body = Encoding.UTF8.GetBytes(content);

                string profileUri = data.ProvsionUrl.UriGetProfile;
                Uri realUri = new Uri(profileUri);
                string host = realUri.Host;
                try
                {
                    // The profile URL was already parsed into a Uri above, so an invalid URL
                    // throws there, before any request is made.
                    HttpWebRequest request = Zenmevio.Client.Base.ConnectionFactory.CreateHttpWebRequest(profileUri, null, true, true);

                    request.ContentType = "text/xml";
                    request.ContentLength = body.Length;

                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                    using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                    {
                        using (Stream stream = response.GetResponseStream())
                        {
                            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                            {
                                respBody = reader.ReadToEnd();
                            }
                        }
                    }
                }
                catch (WebException webEx)
                {
                    using (HttpWebResponse response = webEx.Response as HttpWebResponse)
                    {
                        if (response != null)
                        {
                            profileArg.HttpStautsCode = Convert.ToInt32(response.StatusCode);
                            using (Stream stream = response.GetResponseStream())
                            {
                                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                                {
                                    respBody = reader.ReadToEnd();
                                }
                            }
                        }
                    }
                    // Only the status and exception reach the subscriber; no message text is set
                    // on this path.
                    profileArg.WebException = webEx;

                    ClientLogger.WriteBizOperation("开通服务——获取个人资料", webEx.ToString(), LogCategory.Error);
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteBizOperation("开通服务——获取个人资料", ex.ToString(), LogCategory.Error);
                }

                // The body may come from a success or an error reply. On a successful parse
                // respBody stays non-empty, which turns on the portrait step below.
                if (respBody.Length > 0)
                {
                    try
                    {
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(respBody);

                        // The personal node must be a direct child of the document root.
                        XmlNode personalNode = xmlDoc.DocumentElement.SelectSingleNode("personal");

                        if (personalNode != null)
                        {
                            // The user's profile is overwritten in place from the node, and
                            // Carrier is set to the fixed value only when the node exists.
                            data.CurrentUser.PersonalInfo.LoadPersonalXmlNodeV3(personalNode);
                            data.CurrentUser.Carrier = "SELMELIN";
                        }

                    }
                    catch (XmlException orxmlEx)
                    {
                        ClientLogger.WriteBizOperation("开通服务——获取个人资料", orxmlEx.ToString(), LogCategory.Error);
                        // Clearing the body is what stops the portrait step below after any parse
                        // failure.
                        respBody = string.Empty;
                    }
                    catch (Exception orEx)
                    {
                        ClientLogger.WriteBizOperation("开通服务——获取个人资料", orEx.ToString(), LogCategory.Error);
                        respBody = string.Empty;
                    }
                }

                // Also runs when the reply parsed but had no personal node, so an error body that
                // is valid XML still triggers a portrait lookup.
                if (respBody.Length > 0)
                {
                    // Resolves the portrait from the current personal info and stores it with an
                    // empty second argument.
                    PortraitHelper ph = new PortraitHelper(data.CurrentUser);
                    data.CurrentUser.PersonalInfo.SetPortrait(ph.GetPortrait(data.CurrentUser.PersonalInfo), string.Empty);
                }
            }
            // Raised on every path, including when the guard failed.
            FuncDispatcher.InvokeEventHandlerInUiThread(null, OnProfileRetrived, profileArg);

        }

        /// <summary>
        /// Copies the attributes of a personal XML node into the event args by name. Names it does
        /// not list are ignored, and attributes missing from the node leave their fields untouched.
        /// </summary>
        private static void LoadPersonalXmlNode(XmlNode personalNode, ProfileRetrivedEventArgs pea)
        {
            // Attribute order does not matter, and XML does not allow two attributes with the same
            // name, so each field is set at most once per node.
            foreach (XmlAttribute attr in personalNode.Attributes)
            {
                switch (attr.Name)
                {
                    case "nickname":
                        pea.Nickname = attr.Value;
                        break;
                    case "name":
                        pea.Name = attr.Value;
                        break;
                    case "portrait-crc":
                        pea.PortraitCrc = attr.Value;
                        break;
                    case "gender":
                        pea.Gender = EnumHelper.IntStrToEnum<Gender>(attr.Value);
                        break;
                    case "birthday-valid":
                        // Only the exact string "1" counts as valid; "true", "01" or an empty
                        // value give false.
                        pea.BirthDateValid = (attr.Value == "1");
                        break;
                    case "birth-date":
                        DateTime birthDate;
                        try
                        {
                            // TryParse uses the current culture. Any value it cannot read becomes
                            // 1900-01-01, so BirthDate is always set once the attribute is
                            // present.
                            if (!DateTime.TryParse(attr.Value, out birthDate))
                            {
                                birthDate = new DateTime(1900, 1, 1);
                            }
                        }
                        catch
                        {
                            birthDate = new DateTime(1900, 1, 1);
                        }
                        pea.BirthDate = birthDate;
                        break;
                    case "profile":
                        pea.Notes = attr.Value;
                        break;
                    case "blood-type":
                        pea.BloodType = EnumHelper.IntStrToEnum<BloodType>(attr.Value);
                        break;
                    case "job-title":
                        pea.JobTitle = attr.Value;
                        break;

                    case "home-phone":
                        pea.HomePhone = attr.Value;
                        break;
                    case "work-phone":
                        pea.WorkPhone = attr.Value;
                        break;
                    case "other-phone":
                        pea.OtherPhone = attr.Value;
                        break;

                    case "work-email":
                        pea.WorkEmail = attr.Value;
                        break;
                    case "personal-email":
                        pea.PersonalEmail = attr.Value;
                        break;
                    case "other-email":
                        pea.OtherEmail = attr.Value;
                        break;
                    case "primary-email":
                        // Normalises the value first: an unparsable "abc" becomes 0 and is passed
                        // on as "0", while "2" passes on as "2".
                        int primaryEmail = 0;
                        int.TryParse(attr.Value, out primaryEmail);
                        pea.PrimaryEmail = EnumHelper.IntStrToEnum<EmailUseType>(primaryEmail.ToString());
                        break;

                    case "company":
                        pea.Company = attr.Value;
                        break;
                    case "company-website":
                        pea.CompanyWebsite = attr.Value;
                        break;

                    // Unknown attribute names are skipped, so new attributes from the server do
                    // not break loading.
                    default:
                        break;
                }
            }
        }

        #endregion
    }
}
