/*
 * Fetches the client's system configuration from the navigator server as the first login step, or
 * decides that it can be served from local cache. The constructor starts a background DNS lookup
 * of the navigator host, which may switch navUri to a fallback address, and DoExecute waits on
 * mreDNSDetect before posting. LocalCacheHit loads the stored configuration, throws it away when
 * the navigator URI or client version has changed, and caches its answer. DoExecute posts an XML
 * request built by GetReqStr, records timing and errors through the user's SoldetiaManager,
 * updates the server time from the Date header and hands the response to the configuration.
 */
using System;
using Zenmevio.Common;
using System.Text;
using System.IO;
using System.Net;
using System.Xml;
using System.Threading;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;

namespace WelreTia
{
    public sealed class NavAction : LoginAction
    {
        /// <summary>
        /// 获取系统配置的错误提示信息
        /// </summary>
        const string errorMessage = "获取系统配置发生错误";

        /// <summary>
        /// 导航Uri
        /// </summary>
        string navUri;

        public override LoginStage LoginStage
        {
            get
            {
                return LoginStage.RetriveSystemConfig;
            }
        }
        /// <summary>
        /// Throws when no navigator URI is configured. The DNS check is queued to the thread pool,
        /// so the constructor returns at once, and navUri may change on another thread before
        /// DoExecute reads it.
        /// </summary>
        public NavAction(User user, ILoginListner listener)
            : base(user, listener)
        {
            // Initialize the navigation server uri
            navUri = Configuration.FixedClientSetting.NavigatorServerUri;
            if (string.IsNullOrEmpty(navUri))
            {
                throw new ArgumentNullException("navigator uri should not be null!");
            }
            mreDNSDetect = new ManualResetEvent(false);
            //执行DNS特征的检测。
            ThreadPool.QueueUserWorkItem(new WaitCallback(DNSDetect));
        }

        private void DNSDetect(object obj)
        {
            string pattern = @"//[^/]{0,}";
            try
            {
                Match match = Regex.Match(navUri, pattern);

                if (match.Success)
                {
                    string host = match.Value.ToString().Substring(2).Split(':')[0];
                    System.Net.IPAddress[] ipAdd = System.Net.Dns.GetHostAddresses(host);  //获取域名的IP地址

                    // An empty address list, or any lookup failure, swaps in the configured
                    // candidate IP URI.
                    if (ipAdd.Length <= 0)
                    {
                        navUri = Configuration.FixedClientSetting.NavigatorServerUriCandidateIP;
                    }
                }
            }
            catch (Exception ex)
            {
                navUri = Configuration.FixedClientSetting.NavigatorServerUriCandidateIP;
                ClientLogger.WriteGeneral("DNS解析错误", ex.Message);
            }
            finally
            {
                // Set in finally, so a failed lookup still releases DoExecute. The event is never
                // reset, so later attempts pass straight through.
                mreDNSDetect.Set();
            }
        }

        /// <summary>
        /// 是否存在本地缓存
        /// </summary>
        bool? localCacheHit;

        /// <summary>
        /// DNS特征检查
        /// </summary>
        private ManualResetEvent mreDNSDetect;       

        /// <summary>
        /// Whether local cache is hit
        /// </summary>
        public override bool LocalCacheHit
        {
            get
            {
                // The answer is computed once and stored, except on the offline and
                // version-changed paths, which return without storing it, so later reads repeat
                // the load.
                if (localCacheHit == null)
                {
                    try
                    {
                        NotifyMessage("开始加载系统配置本地缓存");
                        long sid = User.Sid;
                        // A missing SID is looked up from the mobile number and written back to
                        // User.Sid.
                        if (sid <= 0)
                        {
                            sid = UserAccounts.GetMappedSid(User.MobileNo);
                            User.Sid = sid;
                        }

                        User.InternalId = UserAccounts.GetMappedInternalID(sid.ToString());

                        User.Configuration.LoadSysCfg();
                        // Offline, whatever was loaded counts as a hit.
                        if (GetCurrentLoginPresence() == MainPresence.Offline)
                        {
                            return true;
                        }

                        // A navigator URI that differs from the one saved with the configuration
                        // means the cache came from another server. The system config, the user's
                        // stored config, info, contacts and permissions, and the URI are all
                        // cleared before the cache check.
                        if (!Configuration.FixedClientSetting.NavigatorServerUri.Equals(
                            User.Configuration.SystemSetting.NavigatorServerUri,
                            StringComparison.CurrentCultureIgnoreCase))
                        {
                            NotifyMessage("导航地址发生变化，清除本地相关缓存");
                            User.Configuration.ClearSysCfg();

                            string userID = User.PersistentManager.UserId;

                            User.PersistentManager.DelUserCfgById(userID);
                            User.PersistentManager.DelUserInfoById(userID);
                            User.PersistentManager.DelContactsInfoById(userID);
                            User.PersistentManager.DelPermissionById(userID);

                            ClearUri();
                        }
                        else if (!User.Configuration.SystemSetting.ClientVersion.Equals(
                                    Configuration.FixedClientSetting.Version))
                        {
                            // A changed client version forces a fresh fetch: the flag is set, the
                            // stored config is cleared and a miss is returned.
                            User.ForceGetIgnoreLocalVersion = true;
                            User.Configuration.ClearSysCfg();
                            return false;
                        }

                        NotifyMessage("系统配置本地缓存加载完成");
                        localCacheHit = CheckLocalCache();
                    }
                    catch (Exception ex)
                    {
                        // Any failure is stored as a miss, so the step will be executed.
                        localCacheHit = false;
                        NotifyException("系统配置本地缓存加载过程中出现错误", ex);
                    }
                }

                return (bool)localCacheHit;
            }
        }
        /// <summary>
        /// 检查本地数据是否可用
        /// </summary>
        /// <returns></returns>
        private bool CheckLocalCache()
        {
            // The cache is usable only with a server URI version above zero and both a SipC proxy
            // and an HTTP tunnel URI present; e.g. version 0 is a miss even when both URIs are
            // set.
            bool isOk = false;
            ServerUriSetting uriSetting = User.Configuration.SystemSetting.ServerUriSetting;
            if (User.Configuration.SystemSetting.SvrUriVerion > 0
                && !string.IsNullOrEmpty(uriSetting.SipcProxy)
                && !string.IsNullOrEmpty(uriSetting.UriHttpTunnel))
            {
                isOk = true;
            }
            return isOk;
        }

        /// <summary>
        /// Execute the action.
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            // Repeats DoExecute while it reports the attempt as incomplete, which only the
            // retryable WebException path does, and returns the result of the last attempt.
            bool completed = false;
            bool result = false;
            while (!completed)
            {
                result = DoExecute(ref completed);
            }
            return result;
        }
        public bool DoExecute(ref bool isCompleted)
        {
            bool result = false;
            // Completion is assumed up front, so every path other than a retryable web error ends
            // the loop in Execute.
            isCompleted = true;
            try
            {
                //等待DNS检测结果，DNS异常等待30s，正常则不等待
                mreDNSDetect.WaitOne(30000, true);
                string request = GetReqStr();

                byte[] reqBuffer = Encoding.UTF8.GetBytes(request);

                string response = string.Empty;
                NotifyMessage("开始获取系统配置，导航Url：" + navUri);
                HttpWebRequest wReq = ConnectionFactory.CreateHttpWebRequest(navUri, User, true, false);
                ClientLogger.WriteLogin("获取系统配置的参数:", 0, string.Format("Url:{0}, Post body:{1}", navUri, request), 2);
                wReq.KeepAlive = false;

                //记录请求时间
                DateTime reqTime = User.ServerTime;
                // reqTime is taken just before the body is written, so the interval below covers
                // the upload and the server's reply.
                using (Stream stream = wReq.GetRequestStream())
                {
                    stream.Write(reqBuffer, 0, reqBuffer.Length);
                }

                using (HttpWebResponse wRsp = (HttpWebResponse)wReq.GetResponse())
                {
                    int statusCode = (int)wRsp.StatusCode;

                    //记录程序收到回复的时间
                    TimeSpan tsInterval = User.ServerTime - reqTime;
                    // Elapsed time in whole milliseconds, measured on User.ServerTime; e.g. a gap
                    // of 250.7 ms records 250.
                    int interval = (int)tsInterval.TotalMilliseconds;


                    ///////////////////////////////////////////////////////////////
                    // soldetia 统一请求响应数据格式
                    // soldetia6
                    // ex: <QAA><gsc a="2011-6-13 12:38:23" b="200" c="2088"/></QAA>
                    // QAA 表示 Query all action, 表示此行为是查询所有操作
                    // gsc 表示 Get system config, 表示此操作是获取系统配置
                    // a 表示发送查询的北京时间
                    // b 表示此次查询的响应编号
                    // c 表示查询此次操作所耗费的时间, 以毫秒为单位
                    string soldeTiaItem = string.Format(@"<QAA><gsc a=""{0}"" b=""{1}"" c=""{2}""/></QAA>",
                                        reqTime.ToString("yyyy-MM-dd HH:mm:ss"),
                                        statusCode, interval);
                    ////////////////////////////////////////////////////////////////
                    User.SoldetiaManager.Record(soldeTiaItem); ;

                    //解析服务器时间
                    try
                    {
                        // The HTTP Date header becomes the user's server time. A parse failure is
                        // only reported and does not fail the step.
                        string serverTime = wRsp.Headers["Date"];
                        if (!string.IsNullOrEmpty(serverTime))
                        {
                            User.ServerTime = DateTime.Parse(serverTime);
                        }
                    }
                    catch (Exception ex)
                    {
                        NotifyException("解析服务器时间的时候发生错误", ex);
                    }
                    using (Stream stream = wRsp.GetResponseStream())
                    {
                        using (StreamReader sReader = new StreamReader(stream))
                        {
                            response = sReader.ReadToEnd();
                        }
                    }
                }

                ClientLogger.WriteLogin("获取系统配置的服务器响应信息:", 0, response, 2);
                // The raw XML response goes to the configuration; XML or XPath errors thrown while
                // parsing it end the step as a login failure.
                User.Configuration.InitSysSetting(response);

                result = true;
                NotifyMessage("获取系统配置完成");
            }
            catch (WebException wEx)
            {
                // Retries only while the inherited tryTimes counter, decremented on each web
                // error, was above zero and the error counts as retryable. Otherwise the failure
                // is reported and the step ends.
                if ((tryTimes--) > 0 && ExceptionHandler.IsRetryNeeded(wEx))
                {
                    NotifyException(errorMessage, wEx);

                    isCompleted = false;
                }
                else
                {
                    NotifyLoginFailed(errorMessage, ExceptionType.WebException, wEx);
                }
                // Every web failure, retried or not, is also recorded as an error item.
                RecordErrorToSoldetia("", "WebException  获取系统配置发生错误");
            }
            catch (XmlException xEx)
            {
                NotifyLoginFailed(errorMessage, ExceptionType.XmlException, xEx);
                RecordErrorToSoldetia("", "XmlException  获取系统配置发生错误");
            }
            catch (XPathException xpEx)
            {
                NotifyLoginFailed(errorMessage, ExceptionType.XPathException, xpEx);
                RecordErrorToSoldetia("", "XPathException  获取系统配置发生错误");
            }
            catch (ThreadAbortException tEx)
            {
                // A thread abort is only a warning here; the runtime raises it again after the
                // catch block, so it still reaches LoginFramework.Login.
                NotifyWarning(errorMessage, tEx);
                RecordErrorToSoldetia("", "ThreadAbortException  获取系统配置发生错误");
            }
            catch (Exception ex)
            {
                NotifyLoginFailed(errorMessage, ExceptionType.CommonException, ex);
                RecordErrorToSoldetia("", errorMessage);
            }
            return result;
        }
        private void RecordErrorToSoldetia(string code, string summary)
        {
            // The item carries the current server time, an error code, a fixed problem type and a
            // short summary.
            string soldeTiaItem = string.Format(@"<RAA a=""{0}"" b=""{1}"" c=""{2}"" d=""{3}""/>",
                User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"),
                code,
                "exception", //问题类型
                summary);
            User.SoldetiaManager.Record(soldeTiaItem);
        }
        /// <summary>
        /// 拼映请求字符串
        /// </summary>
        /// <returns></returns>
        private string GetReqStr()
        {
            string request = string.Empty;
            using (StringWriter sw = new StringWriter())
            {
                using (XmlTextWriter writer = new XmlTextWriter(sw))
                {
                    writer.WriteStartElement("config");
                    writer.WriteStartElement("user");
                    // The user element carries the account ID as sid or mobile-no, depending on
                    // account type. Any other type throws, and DoExecute reports that as a common
                    // login failure.
                    if (User.CurrentAccount.AccountType == UserAccounts.AccountType.SID)
                    {
                        writer.WriteAttributeString("sid", User.CurrentAccount.Id);
                    }
                    else if (User.CurrentAccount.AccountType == UserAccounts.AccountType.MobileNo)
                    {
                        writer.WriteAttributeString("mobile-no", User.CurrentAccount.Id);
                    }
                    else
                    {
                        throw new Exception("帐号类型未知：" + User.CurrentAccount.AccountType);
                    }

                    writer.WriteEndElement();

                    // The remaining elements report the client's identity and the version of each
                    // locally held configuration section, read from the current system settings.
                    writer.WriteStartElement("client");
                    writer.WriteAttributeString("type", "PC");
                    writer.WriteAttributeString("version", Configuration.FixedClientSetting.Version);
                    writer.WriteAttributeString("platform", EnvHelper.GetOsString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("servers");
                    writer.WriteAttributeString("version",
                        User.Configuration.SystemSetting.SvrUriVerion.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("service-no");
                    writer.WriteAttributeString("version",
                        User.Configuration.SystemSetting.SvcNoVerion.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("parameters");
                    writer.WriteAttributeString("version",
                        User.Configuration.SystemSetting.ParamsVerion.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("hints");
                    writer.WriteAttributeString("version",
                        User.Configuration.SystemSetting.HintsVerion.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("http-applications");
                    writer.WriteAttributeString("version",
                        User.Configuration.SystemSetting.HttpAppUriVerion.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("client-config");
                    writer.WriteAttributeString("version",
                        User.Configuration.SystemSetting.SysClientConfigVersion.ToString());
                    writer.WriteEndElement();

                    writer.WriteStartElement("services");
                    writer.WriteAttributeString("version",
                        User.Configuration.SystemSetting.SysClientConfigVersion.ToString());
                    writer.WriteEndElement();

                    writer.WriteEndElement();
                }
                request = sw.ToString();
            }

            return request;
        }
        public override void Cancel()
        {
        }
        public override void Dispose()
        {
        }
        /// <summary>
        /// LoginFramework calls this on each new instance while rebuilding its steps, so the system
        /// configuration is cleared every time the list is built, before LocalCacheHit loads it
        /// again.
        /// </summary>
        public override void Clear()
        {
            User.Configuration.ClearSysCfg();
        }
    }
}
