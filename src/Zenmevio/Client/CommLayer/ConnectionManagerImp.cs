/*
 * Builds the client's outbound network access. It covers HTTP requests sent through a proxy that
 * is picked on first use, SIP connection objects that carry an ordered list of transport types to
 * try, and a connection test for direct, SOCKS and HTTP-proxy setups. FixWebProxy picks the proxy
 * by probing a test URL directly and then through the configured or system proxy. The result is
 * cached until a NetworkSetting change clears the flag. Each test first posts XML to a navigator
 * service to learn the SIP server host, port, tunnel and sign-in URLs, then tries to reach them
 * and reports progress through a callback. A DNS check on a pool thread can switch the navigator
 * and test URLs to candidate-IP values held in fields shared by later calls.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Diagnostics;
using Zenmevio.Client.Base;
using Zenmevio.Client.CommLayer.TcpSipConnection;
using Zenmevio.Client.CommLayer.HttpSipConnection;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
using System.Text.RegularExpressions;
using Zenmevio.Client.CommLayer.SocksSipConnection;
using System.Threading;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using StringTable = Zenmevio.Client.Resource.StringTable;
using Configuration = WelreTia.Configuration;
using System.Xml;

namespace Zenmevio.Client.CommLayer
{
    /// <summary>
    /// Keeps per-user state (user agent, cached proxy) plus fields shared between a navigator query
    /// and its DNS worker, and between a TCP test and its event handlers.
    /// </summary>
    public class ConnectionManagerImp : IConnectionManager
    {
        /// <summary>
        /// Sent as the mobile-no attribute of the navigator request, so the query does not depend
        /// on the signed-in account.
        /// </summary>
        private const string NoExistMobileNo = "13910000000";
        /// <summary>
        /// One to fifteen letters, digits or hyphens with no dots, e.g. "proxy-01" matches but
        /// "proxy.lan" does not.
        /// </summary>
        private const string NETBIOS_REGEX = "^[a-zA-Z0-9\\-]{1,15}$";
        /// <summary>
        /// Needs at least one dot: each label starts and ends alphanumeric, and the last label is
        /// two to six letters. "proxy.corp.local" matches, while "proxy" alone or a name ending in
        /// a seven-letter label does not.
        /// </summary>
        private const string HOST_REGEX_STRING = @"^([a-zA-Z0-9]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.)+[a-zA-Z]{2,6}$";
        private const int MAX_NETBIOS_NAME_LENGTH = 15;
        
        private string _userAgent;
        private User _User;
        private IWebProxy _webProxy;

        /// <summary>
        /// Volatile so the unlocked first check in WebProxy sees a write made by another thread;
        /// Reset clears it to force a new probe.
        /// </summary>
        private volatile bool IsHttpConnectionInitialized = false;

        /// <summary>
        /// The user is required because every request and connection option built here reads its
        /// credentials or configuration.
        /// </summary>
        public ConnectionManagerImp(User user)
        {
            if (user == null)
            {
                throw new ArgumentNullException("user");
            }
            _User = user;
            // The singleton's event now refers to this instance, and every later network setting
            // change clears its cached proxy.
            NetworkSetting.Instance.Changed += new EventHandler(Instance_Changed);
            // This callback is process-wide on ServicePointManager, so it governs certificate
            // checks for all HttpWebRequest HTTPS traffic, not just this manager's.
            ServicePointManager.ServerCertificateValidationCallback =
            new RemoteCertificateValidationCallback(ValidateSSLCert);
            _userAgent = string.Format("IIC2.0/PC {0}",Configuration.FixedClientSetting.Version);
        }
        
        /// <summary>
        /// Only invalidates the cached proxy; the probe itself is delayed until the next WebProxy
        /// read.
        /// </summary>
        public void Instance_Changed(object sender, EventArgs e)
        {
            Reset();
        }
        /// <summary>
        /// The URL is rewritten by ShellHelper with the user's credentials before the request is
        /// created, and the cookie value is looked up for that rewritten URL. Reading WebProxy here
        /// can run the full proxy probe on the first call, so this may block on test requests.
        /// </summary>
        public HttpWebRequest CreateHttpWebRequest(string url, object context, bool doPost, bool withCookie)
        {
            url = ShellHelper.ParseUrl(url, _User.Credentials);
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.UserAgent = _userAgent;
            if (doPost)
            {
                request.Method = "POST";
            }
            request.Proxy = WebProxy;

            if (withCookie)
            {
                CookieCollection cookieCol = new CookieCollection();
                Cookie cookie = new Cookie("ssic", _User.GetCredential(url));
                cookieCol.Add(cookie);
                request.CookieContainer = new CookieContainer();
                // The cookie is bound to the request's own URI so the container sends it to that
                // host.
                request.CookieContainer.Add(request.RequestUri, cookieCol);
            }
            // ServicePoint is shared by all requests to the same host, so this setting applies to
            // them too.
            request.ServicePoint.Expect100Continue = false;
            
            return request;
        }

        /// <summary>
        /// Returns whether the HT connection type was registered, so callers log it only then.
        /// HTMode "off" (any case) never registers. "nav" registers only when a SIPC SSL proxy
        /// address is configured, and any other mode value always registers.
        /// </summary>
        private bool RegHTSipConnection(SipConnectionImp myImp, TcpSipConnectionOption tcpOption)
        {
            if (string.Compare(FixedClientSetting.Instance.HTMode, "off", true) == 0)
            {
                return false;
            }
            if (string.Compare(FixedClientSetting.Instance.HTMode, "nav", true) == 0)
            {
                if (string.IsNullOrEmpty(_User.Configuration.SystemSetting.ServerUriSetting.SipcSslProxy))
                {
                    return false;
                }
            }
            myImp.RegisterConnectionType(typeof(Zenmevio.Client.CommLayer.HTSipConnection.HTSipConnection), tcpOption);
            return true;
        }

        /// <summary>
        /// Gives a TCP-only conversation connection, or null when a debug mode forces HTTP/HTTPS or
        /// the settings do not allow direct access.
        /// </summary>
        public ISipConnection CreateTcpSipConnection(object context) 
        {
            if (FixedClientSetting.Instance.Debug_ConnectionType == "http" ||
                FixedClientSetting.Instance.Debug_ConnectionType == "https")
            {
                return null;
            }
            NetworkSetting networkSetting = NetworkSetting.Instance;
            if (!(networkSetting.UseDirect))
            {
                return null;
            }
            TcpSipConnectionOption tcpOption = new TcpSipConnectionOption(_User.Configuration.SystemSetting.ServerUriSetting);
            SipConnectionImp sipOpen = new SipConnectionImp(context);
            sipOpen.IsForConversationConnection = true;
            sipOpen.RegisterConnectionType(typeof(TcpSipConnection.TcpSipConnection), tcpOption);
            return sipOpen;
        }

        /// <summary>
        /// Unlike CreateTcpSipConnection, this registers the HTS type without checking debug mode
        /// or network settings.
        /// </summary>
        public ISipConnection CreateHTSSipConnection(object context)
        {
            TcpSipConnectionOption tcpOption = new TcpSipConnectionOption(_User.Configuration.SystemSetting.ServerUriSetting);
            SipConnectionImp sipOpen = new SipConnectionImp(context);
            sipOpen.IsForConversationConnection = true;
            sipOpen.RegisterConnectionType(typeof(Zenmevio.Client.CommLayer.HTSipcConnectionCS.HTSipcConnectionCS), tcpOption);
            return sipOpen;
        }

        /// <summary>
        /// Connection types are registered in order, and that order is the fallback order. With
        /// direct access and no proxy host, TCP comes first. With a proxy host, TCP goes after
        /// HTTP, as the comment further down explains. A SOCKS proxy that is set goes before all.
        /// </summary>
        public ISipConnection CreateSipConnection(object context)
        {
            // Collects one line per registered type; the whole list is written to the connection
            // log just before each return.
            string connListInfo = string.Empty;
            NetworkSetting networkSetting = NetworkSetting.Instance;

            //使用上下文来创建SipConnection。
            SipConnectionImp sipOpen = new SipConnectionImp(context);

            // Debug "http" mode registers only the HTTP tunnel and skips all network-setting
            // checks.
            if (FixedClientSetting.Instance.Debug_ConnectionType == "http")
            {
                HttpSipConnectionOption httpOption = new HttpSipConnectionOption();
                httpOption.HttpTurnal = _User.Configuration.SystemSetting.ServerUriSetting.UriHttpTunnel;
                sipOpen.RegisterConnectionType(typeof(HttpSipConnection.HttpSipConnection), httpOption);
                connListInfo += "HttpSipConnection: HttpTunnel=" + httpOption.HttpTurnal + " (No Proxy) \r\n";
                ClientLogger.WriteConnection("ConnectionList", 0, connListInfo, 0);
                return sipOpen;
            }
            // Debug "https" mode tries HT first when HTMode allows it, then the HTTP tunnel; TCP
            // and SOCKS are never added.
            if (FixedClientSetting.Instance.Debug_ConnectionType == "https")
            {
                TcpSipConnectionOption tcpOption = new TcpSipConnectionOption(_User.Configuration.SystemSetting.ServerUriSetting);
                if (RegHTSipConnection(sipOpen, tcpOption))
                {
                    connListInfo += "HTSipConnection: (No Parameters) \r\n";
                }
                HttpSipConnectionOption httpOption = new HttpSipConnectionOption();
                httpOption.HttpTurnal = _User.Configuration.SystemSetting.ServerUriSetting.UriHttpTunnel;
                sipOpen.RegisterConnectionType(typeof(HttpSipConnection.HttpSipConnection), httpOption);
                connListInfo += "HttpSipConnection: HttpTunnel=" + httpOption.HttpTurnal + " (No Proxy) \r\n";
                ClientLogger.WriteConnection("ConnectionList", 0, connListInfo, 0);
                return sipOpen;
            }

            TcpSipConnectionOption tcpOption2 = new TcpSipConnectionOption(_User.Configuration.SystemSetting.ServerUriSetting);
            // Taken from ConnectionFactory.WebProxy and used only to decide where TCP sits in the
            // order. The HTTP log line below reads this class's own WebProxy property instead.
            string proxyHost = CommHelper.GetProxyHost(ConnectionFactory.WebProxy);
            if (networkSetting.UseSocksProxy)
            {
                NetworkProxy socks = networkSetting.SocksProxy;
                sipOpen.RegisterConnectionType(typeof(SocksSipConnection.SocksSipConnection), new SocksSipConnectionOption(socks.ServerUri, socks.ServerPort, socks.UserName, socks.Password));
                connListInfo += "SocksSipConnection: ProxyHost=" + socks.ServerUri + " ProxyPort=" + socks.ServerPort + " \r\n";
            }
            //如果代理不使用或者使用代理但不设置地址，则直连
            if (networkSetting.UseDirect && proxyHost == string.Empty)
            {
                sipOpen.RegisterConnectionType(typeof(TcpSipConnection.TcpSipConnection), tcpOption2);
                connListInfo += "TcpSipConnection: (No Parameters) \r\n";
            }
            // 注册高传通用TCP连接
            if (RegHTSipConnection(sipOpen, tcpOption2))
            {
                connListInfo += "HTSipConnection: (No Parameters) \r\n";
            }
            // The HTTP tunnel is always registered in the normal path, so every connection built
            // here has at least one type.
            HttpSipConnectionOption httpOption2 = new HttpSipConnectionOption();
            httpOption2.HttpTurnal = _User.Configuration.SystemSetting.ServerUriSetting.UriHttpTunnel;
            sipOpen.RegisterConnectionType(typeof(HttpSipConnection.HttpSipConnection), httpOption2);
            connListInfo += "HttpSipConnection: HttpTunnel=" + httpOption2.HttpTurnal
                                                + " ProxyHost=" + CommHelper.GetProxyHost(WebProxy)
                                                + " ProxyPort=" + CommHelper.GetProxyPort(WebProxy) + " \r\n";
            
            //如果使用代理则将tcp直连注册到最后,让tcp连接不成功时退回到http
            if (networkSetting.UseDirect && proxyHost != string.Empty)
            {
                sipOpen.RegisterConnectionType(typeof(TcpSipConnection.TcpSipConnection), tcpOption2);
                connListInfo += "TcpSipConnection: (No Parameters) \r\n";
            }
            ClientLogger.WriteConnection("ConnectionList", 0, connListInfo, 0);
            return sipOpen;
        }

        /// <summary>
        /// Leaves _webProxy in place; it is replaced only when the next WebProxy read runs the
        /// probe again.
        /// </summary>
        public void Reset()
        {
            if (IsHttpConnectionInitialized)
            {
                IsHttpConnectionInitialized = false;
            }
        }

        public event HttpConnectionModeChangedDelegate ConnectionModeChanged;

        /// <summary>
        /// Double-checked lock: only the first reader after construction or Reset runs FixWebProxy
        /// while holding the lock, and others wait for it. A null result means requests go without
        /// a proxy. That happens when direct access works or when every proxy attempt fails.
        /// </summary>
        public IWebProxy WebProxy
        {
            get
            {
                if (!IsHttpConnectionInitialized)
                {
                    lock (this)
                    {
                        if (!IsHttpConnectionInitialized)
                        {
                            _webProxy = FixWebProxy();
                            LogProxyInfo();
                            IsHttpConnectionInitialized = true;
                        }
                    }
                }
               
                return _webProxy;
            }
        }

        /// <summary>
        /// Failures are swallowed because logging must never break proxy selection. GetProxy with
        /// the test URL shows the address actually used, which also covers the system (IE) proxy.
        /// </summary>
        private void LogProxyInfo()
        {
            try
            {
                if (_webProxy == null)
                {
                    return;
                }
                // _testConnectionUrl may already hold the candidate-IP URL if DNS detection
                // switched it.
                Uri proxy = _webProxy.GetProxy(new Uri(_testConnectionUrl));
                ClientLogger.WriteGeneral("Http proxy setting", 
                    string.Format("Proxy address - {0}:{1}\r\nUser name - [{2}]", proxy.Host, proxy.Port, NetworkSetting.Instance.HttpProxy.UserName));
            }
            catch { }

        }

        /// <summary>
        /// Reads the HTTP proxy values from the saved NetworkSetting; the test code calls the
        /// overload below with values from the dialog instead.
        /// </summary>
        private static IWebProxy FixWebProxy()
        {
            NetworkSetting network = NetworkSetting.Instance;
            return FixWebProxy(network.HttpProxy.ServerUri, network.HttpProxy.ServerPort,
                network.HttpProxy.UserName, network.HttpProxy.Password,
                network.UseDirect, network.UseHttpProxy, network.UseIeProxy);
        }

        /// <summary>
        /// With useDirect set, null (no proxy) is returned when useHttpProxy is off or a direct
        /// test request succeeds. Otherwise the method falls through to the HTTP proxy branch.
        /// </summary>
        private static IWebProxy FixWebProxy(string proxyHost, int proxyPort, string username, string password, bool useDirect, bool useHttpProxy, bool useIeProxy)
        {
            Trace.WriteLine(string.Format("[{0:HH-mm-ss.ffff}]FixWebProxy - useDirect={1}, useHttpProxy={2}, useIeProxy={3}",DateTime.Now, useDirect, useHttpProxy, useIeProxy));
            
            // Example: useDirect and useHttpProxy both on and the direct probe fails, so control
            // falls through and tries the proxy. useDirect on with useHttpProxy off returns null
            // without any request.
            if (useDirect)
            {
                if (!useHttpProxy || TestWebProxy(null))
                {
                    return null;
                }
            }
            if (useHttpProxy)
            {
                // Without a host, a proxy can only come from the system setting; with neither,
                // there is nothing to test.
                if (string.IsNullOrEmpty(proxyHost) && !useIeProxy)
                {
                    return null;
                }
                IWebProxy result = useIeProxy
                           ? WebRequest.DefaultWebProxy
                           : new WebProxy(proxyHost, proxyPort);

                if (!string.IsNullOrEmpty(username))
                {
                    int index = username.IndexOf('\\');
                    if (index >= 0)
                    {
                        // When useIeProxy is set, result is the shared WebRequest.DefaultWebProxy
                        // object, so these credentials are set on that process-wide instance.
                        result.Credentials = new NetworkCredential(username.Substring(index + 1), password, username.Substring(0, index));
                    }
                    else
                    {
                        result.Credentials = new NetworkCredential(username, password);
                    }
                }
                else
                {
                    // An empty user name falls back to the logged-on Windows user's credentials.
                    result.Credentials = CredentialCache.DefaultNetworkCredentials;
                }
                
                // The proxy is returned only after a request through it succeeds; a proxy that
                // fails its test gives null, the same as no proxy.
                if (TestWebProxy(result))
                {
                    return result;
                }
            }
            return null;
        }

        /// <summary>
        /// Sends a GET to the configured TestConnectionUrl, not to the _testConnectionUrl field, so
        /// a DNS switch to a candidate IP does not affect it. GetResponse throws on error statuses,
        /// so only a successful response counts. Every exception maps to false.
        /// </summary>
        private static bool TestWebProxy(IWebProxy webProxy)
        {
            try
            {
                Trace.WriteLine(string.Format("[{0:HH-mm-ss.ffff}]TestWebProxy - " + FixedClientSetting.Instance.TestConnectionUrl,DateTime.Now));
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(FixedClientSetting.Instance.TestConnectionUrl);
                if (webProxy == null)
                {
                    // The 8000 ms limit applies only to the direct probe; a proxied probe keeps
                    // the HttpWebRequest default timeout of 100 seconds.
                    request.Timeout = 8000;
                }
                request.Method = "GET";
                request.Proxy = webProxy;
                request.KeepAlive = false;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // Closing the response releases the pooled connection, which KeepAlive false then
                // drops.
                response.Close();
                LogTestHttpProxy(webProxy, true);
                return true;
            }
            catch (Exception)
            {
                LogTestHttpProxy(webProxy, false);
                return false;
            }
        }

        /// <summary>
        /// Labels the proxy for the log: the system proxy gets a fixed message, a WebProxy gets its
        /// address, and null or any other IWebProxy type keeps "(No Proxy)".
        /// </summary>
        private static void LogTestHttpProxy(IWebProxy webProxy, bool successed)
        {

            string proxyInfo = "(No Proxy)";
            if (webProxy != null)
            {
                if (webProxy == WebRequest.DefaultWebProxy)
                {
                    proxyInfo = "使用浏览器默认代理";
                }
                else if (webProxy is WebProxy)
                {
                    WebProxy wp = (WebProxy)webProxy;
                    proxyInfo = wp.Address.ToString();
                }
            }
            if (successed)
            {
                ClientLogger.WriteGeneral("测试Http代理成功 : ", proxyInfo);
            }
            else
            {
                ClientLogger.WriteGeneral("测试Http代理失败 : ", proxyInfo);
            }
        }

        /// <summary>
        /// Convenience overload that throws away the tunnel and sign-in URLs.
        /// </summary>
        private bool QueryNavigator(out string serverHost, out int serverPort, IWebProxy webProxy)
        {
            string httpTurnal, ssiUrl;
            return QueryNavigator(out serverHost, out serverPort, out httpTurnal, out ssiUrl, webProxy);
        }

        /// <summary>
        /// The outputs are reset first so a failed query leaves empty strings and port 0. Values
        /// parsed before an exception are kept, though, even when false is returned. True means the
        /// exchange completed, not that any expected element was present.
        /// </summary>
        private bool QueryNavigator(out string serverHost, out int serverPort, out string httpTurnal, out string ssiUrl, IWebProxy webProxy)
        {
            serverHost = string.Empty;
            serverPort = 0;
            httpTurnal = string.Empty;
            ssiUrl = string.Empty;
            string oldSSiUrl = string.Empty;
            HttpWebRequest request;
            XmlTextWriter xmltw;
            XmlReader xmlr;
            string[] servers;
            try
            {
                _navUri = FixedClientSetting.Instance.NavigatorServerUri;
                // A new event per call pairs this query with its own DNS worker.
                _mreDNSDetect = new ManualResetEvent(false);
                ThreadPool.QueueUserWorkItem(DNSDetect);
                // Waits at most 30 seconds; after a timeout the request goes to whatever _navUri
                // holds, and the worker may still change both URL fields later.
                _mreDNSDetect.WaitOne(30 * 1000, true);
                // CreateHttpWebRequest assigns the cached WebProxy (running the probe if needed),
                // but the proxy passed in replaces it on the next line.
                request = CreateHttpWebRequest(_navUri, null, true, false);
                request.Proxy = webProxy;
                using (Stream rstream = request.GetRequestStream())
                {
                    // Body is <config><user mobile-no/><client type version platform/><servers
                    // version="0"/></config>, UTF-8, with no XML declaration since
                    // WriteStartDocument is not called.
                    xmltw = new XmlTextWriter(rstream, Encoding.UTF8);
                    xmltw.WriteStartElement("config");

                    xmltw.WriteStartElement("user");
                    xmltw.WriteAttributeString("mobile-no", NoExistMobileNo);
                    xmltw.WriteEndElement();

                    xmltw.WriteStartElement("client");
                    // type
                    xmltw.WriteAttributeString("type", "PC");
                    // version
                    xmltw.WriteAttributeString("version", Configuration.FixedClientSetting.Version);
                    // platform
                    xmltw.WriteAttributeString("platform", EnvHelper.GetOsString());
                    xmltw.WriteEndElement();

                    xmltw.WriteStartElement("servers");
                    xmltw.WriteAttributeString("version", "0");
                    xmltw.WriteEndElement();

                    xmltw.WriteEndElement();
                    // The writer is never disposed, so this Flush is what pushes the buffered XML
                    // into the request stream before it closes.
                    xmltw.Flush();
                }

                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    using (var rs = response.GetResponseStream())
                    {
                        xmlr = XmlReader.Create(rs);
                        // Reading continues past the end of servers to the end of the document, so
                        // a matching element name found later also counts. If a name repeats, the
                        // last value wins.
                        xmlr.ReadToFollowing("servers");

                        while (xmlr.Read())
                        {
                            if (xmlr.NodeType == XmlNodeType.Element)
                            {
                                switch (xmlr.Name)
                                {
                                    case "http-tunnel":
                                        httpTurnal = xmlr.ReadString();
                                        break;
                                    case "sipc-proxy":
                                        servers = xmlr.ReadString().Split(':');
                                        serverHost = servers[0];
                                        serverPort = int.Parse(servers[1]);
                                        break;
                                    case "ssi-app-sign-in-v2":
                                        ssiUrl = xmlr.ReadString();
                                        break;
                                    case "ssi-app-sign-in":
                                        oldSSiUrl = xmlr.ReadString();
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
                // The v2 sign-in URL is preferred; the older element is used only when v2 is
                // missing or empty.
                if (string.IsNullOrEmpty(ssiUrl))
                {
                    ssiUrl = oldSSiUrl;
                }
                return true;
            }
            catch
            {
                return false;
            }
        }
        
        private void DNSDetect(object obj)
        {
            string pattern = @"//[^/]{0,}";
            try
            {
                Match m = Regex.Match(_navUri, pattern);
                if (m.Success)
                {
                    string s = m.Value.ToString().Substring(2);
                    string host = s.Split(':')[0];
                    IPAddress[] addresses = Dns.GetHostAddresses(host);
                    // An empty result or any resolution exception switches both the navigator and
                    // test URLs to their candidate-IP forms. _testConnectionUrl is static, so the
                    // switch affects every instance afterwards.
                    if (addresses.Length <= 0)
                    {
                        _navUri = FixedClientSetting.Instance.NavigatorServerUriCandidateIP;
                        _testConnectionUrl = FixedClientSetting.Instance.TestConnectionUrlCandidateIP;
                    }
                }
            }
            catch (Exception)
            {
                _navUri = FixedClientSetting.Instance.NavigatorServerUriCandidateIP;
                _testConnectionUrl = FixedClientSetting.Instance.TestConnectionUrlCandidateIP;
            }
            finally
            {
                // Set in finally so the waiting QueryNavigator resumes early on every path,
                // including failure.
                _mreDNSDetect.Set();
            }
        }

        /// <summary>
        /// Like TestWebProxy but targets the _testConnectionUrl field (possibly the candidate IP),
        /// uses the default timeout, and writes no log entry.
        /// </summary>
        private static bool TestHttps(IWebProxy webProxy)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_testConnectionUrl);
                request.Method = "GET";
                request.KeepAlive = false;
                request.Proxy = webProxy;

                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                response.Close();

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Read and written from outside the class as well; TestDirect resets it to false before
        /// the TCP test and reads it after the wait.
        /// </summary>
        public bool DoTcpTestSuccessed
        {
            get { return _doTcpTestSuccessed; }
            set { _doTcpTestSuccessed = value; }
        }

        /// <summary>
        /// Null until TestDirect has run once, since the event is created there.
        /// </summary>
        public ManualResetEvent TcpTestWaitEvent
        {
            get { return _tcpTestWaitEvent; }
        }
        
        /// <summary>
        /// Checks direct access in three steps: navigator query, HTTPS reachability, then a TCP
        /// connection to the returned SIP host and port. When TCP does not succeed, the result
        /// reported comes from a plain direct HTTP GET.
        /// </summary>
        private void TestDirect(TestConnectionCallBack callback, IConnectionConfigation configation)
        { 
            DoCallBack(callback, TestConnectionStatus.Progress, StringTable.NetworkSettingOption.QueryNavigator);
            string serverHost;
            int serverPort;
            IWebProxy webProxy = null;

            if (QueryNavigator(out serverHost, out serverPort, webProxy))
            {
                DoCallBack(callback, TestConnectionStatus.Success, StringTable.NetworkSettingOption.QueryNavigatorSuccessed);
            } 
            else
            {
                DoCallBack(callback, TestConnectionStatus.Failed, StringTable.NetworkSettingOption.QueryNatigatorFailed);
                return;
            }

            DoCallBack(callback, TestConnectionStatus.Progress, StringTable.NetworkSettingOption.TestConnectServer);
            // A default option is enough because the server address is passed to Connect directly.
            TcpSipConnectionOption tcpSipTestOption = new TcpSipConnectionOption();
            TcpSipConnection.TcpSipConnection connection = new TcpSipConnection.TcpSipConnection(null, tcpSipTestOption);
            _tcpTestWaitEvent = new ManualResetEvent(false);
            _doTcpTestSuccessed = false;
            // The user's URI is replaced with a fixed test identity for the duration of the test
            // and put back on both exit paths after the connect attempt.
            IicUri currentUri = _User.Uri;
            _User.Uri = new IicUri("sip:13910000000@im-service.example");
            // Opening only starts the higher-level check; the tester is given this manager and the
            // callback and reports through them.
            connection.StateChanged += new EventHandler<StateChangedEventArgs>((sender, e) =>
            {
                if (e.NewState == ConnectionState.Opened)
                {
                    TcpConnectivityTester client = new TcpConnectivityTester(_User, connection, this, callback);
                    client.DoTest();
                }
            });
            // A failed connect ends the wait immediately with the flag false.
            connection.ConnectFailed += new EventHandler<FailedEventArgs>((sender, e) =>
            {
                _doTcpTestSuccessed = false;
                _tcpTestWaitEvent.Set();
            });

            // HTTPS must work first; otherwise no TCP attempt is made and failure is reported at
            // once.
            if (TestHttps(webProxy))
            {
                connection.Connect(serverHost, serverPort);
            }
            else
            {
                _User.Uri = currentUri;
                DoCallBack(callback, TestConnectionStatus.Failed, StringTable.NetworkSettingOption.TestConnectionFailed);
                return;
            }
            // Waits up to 600000 ms (ten minutes). Execution goes on after a timeout too, and
            // _doTcpTestSuccessed decides what follows.
            _tcpTestWaitEvent.WaitOne(1000 * 60 * 10, true);

            _User.Uri = currentUri; // 因为此方法使用的是设置中的登录账号。现在需要把原先SipUser中的记录还原掉

            // On TCP success no further callback is sent here.
            if (_doTcpTestSuccessed)
            {
                return;
            }

            // Always direct (Proxy null) and against the possibly switched test URL. Success here
            // reports both success messages even though TCP did not succeed.
            try
            {
                    HttpWebRequest request = (HttpWebRequest)WebRequest.Create(_testConnectionUrl);
                    request.Proxy = null;
                    request.KeepAlive = false;
                    HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                    response.Close();
                    DoCallBack(callback, TestConnectionStatus.Success, StringTable.NetworkSettingOption.TestConnectionSuccessed);
                    DoCallBack(callback, TestConnectionStatus.Success, StringTable.NetworkSettingOption.TestConnectionAllSuccessed);
            }
            catch
            {
                DoCallBack(callback, TestConnectionStatus.Failed, StringTable.NetworkSettingOption.TestConnectionFailed);
            }
        }

        /// <summary>
        /// Needs HTTP proxy or direct access because the navigator and HTTPS checks run over HTTP
        /// before the SOCKS step. The proxy is built from the dialog values, not from saved
        /// settings.
        /// </summary>
        private void TestSocksProxy(TestConnectionCallBack callback, IConnectionConfigation configaion)
        {
            if (!configaion.UseHttpProxy && !configaion.UseDirect)
            {
                DoCallBack(callback, TestConnectionStatus.Failed, StringTable.ClientCommLayerString.OnSelectSocksConnectionTypeError);
                return;
            }
                DoCallBack(callback, TestConnectionStatus.Progress, StringTable.NetworkSettingOption.QueryNavigator);
                string proxyServerHost;
                int proxyServerPort;
                IWebProxy proxy = FixWebProxy(configaion.HttpProxyHost, configaion.HttpProxyPort, configaion.HttpProxyUserName, configaion.HttpProxyPassword, configaion.UseDirect, configaion.UseHttpProxy, configaion.UseIeProxy);
                if (QueryNavigator(out proxyServerHost, out proxyServerPort, proxy))
                {
                    DoCallBack(callback, TestConnectionStatus.Success, StringTable.NetworkSettingOption.QueryNavigatorSuccessed);
                } else
                {
                    DoCallBack(callback, TestConnectionStatus.Failed, StringTable.NetworkSettingOption.QueryNatigatorFailed);
                    return;
                }
                // A null proxy means direct HTTP works (or no proxy passed its test), so the extra
                // HTTPS check runs only through a real proxy.
                if (proxy != null)
                {
                    if (!TestHttps(proxy))
                    {
                        DoCallBack(callback, TestConnectionStatus.Failed, StringTable.NetworkSettingOption.TestConnectionFailed);
                        return;
                    }
                }
                // The SOCKS connection targets the SIP host and port from the navigator reply,
                // going through the SOCKS server from the configuration.
                SocksSipConnectionOption option = new SocksSipConnectionOption(configaion.SocksProxyHost, configaion.SocksProxyPort, configaion.SocksProxyUserName, configaion.SocksProxyPassword);
                SocksSipConnection.SocksSipConnection connection = new SocksSipConnection.SocksSipConnection(null, option);
                DoCallBack(callback, TestConnectionStatus.Progress, StringTable.NetworkSettingOption.TestConnectServer);

                ManualResetEvent mre = new ManualResetEvent(false);
                connection.StateChanged += new EventHandler<StateChangedEventArgs>((sender, e) =>
                {
                    // Checks the connection's current State rather than the event's NewState, then
                    // closes the test connection once open.
                    if (connection.State == ConnectionState.Opened)
                    {
                        DoCallBack(callback, TestConnectionStatus.Success, StringTable.NetworkSettingOption.TestConnectionSuccessed);
                        DoCallBack(callback, TestConnectionStatus.Success, StringTable.NetworkSettingOption.TestConnectionAllSuccessed);
                        connection.Close();
                        mre.Set();
                    }
                });
                connection.ConnectFailed += new EventHandler<FailedEventArgs>((sender, e) =>
                {
                    DoCallBack(callback, TestConnectionStatus.Failed, StringTable.NetworkSettingOption.TestConnectionFailed);
                    mre.Set();
                });
                connection.Connect(proxyServerHost, proxyServerPort);
                // Waits up to ten minutes; on timeout the method returns without sending a final
                // callback.
                mre.WaitOne(1000 * 60 * 10, true);
        }

        private static bool QueryTestPage(string orgUrl, IWebProxy webProxy, bool hasTestPage)
        {
            if (string.IsNullOrEmpty(orgUrl))
            {
                throw new ArgumentNullException("orgUrl");
            }
            string url = orgUrl;
            if (hasTestPage)
            {
                // A URL with no '/' gives LastIndexOf -1, so the URL is just "tc.htm"; Create then
                // throws inside the try, giving false.
                string host = orgUrl.Substring(0, orgUrl.LastIndexOf('/') + 1);
                url = host + "tc.htm";
            }
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Proxy = webProxy;
                request.KeepAlive = false;
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                response.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Passes useDirect false so only the proxy path is probed; a null proxy means no proxy
        /// worked and stops the test at the navigator step.
        /// </summary>
        private void TestHttpProxy(TestConnectionCallBack callback, IConnectionConfigation configation)
        {
                DoCallBack(callback, TestConnectionStatus.Progress, StringTable.NetworkSettingOption.QueryNavigator);
                string proxyHost;
                int proxyPort;
                string httpTurnal;
                string ssiurl;
                IWebProxy webProxy = FixWebProxy(configation.HttpProxyHost, configation.HttpProxyPort, configation.HttpProxyUserName, configation.HttpProxyPassword, false, configation.UseHttpProxy, configation.UseIeProxy);

                if (webProxy == null)
                {
                    DoCallBack(callback, TestConnectionStatus.Failed, StringTable.NetworkSettingOption.QueryNatigatorFailed);
                    return;
                }
                if (!QueryNavigator(out proxyHost, out proxyPort, out httpTurnal, out ssiurl, webProxy))
                {
                    DoCallBack(callback, TestConnectionStatus.Failed, StringTable.NetworkSettingOption.QueryNatigatorFailed);
                    return;
                }
                DoCallBack(callback, TestConnectionStatus.Success, StringTable.NetworkSettingOption.QueryNavigatorSuccessed);
                DoCallBack(callback, TestConnectionStatus.Progress, StringTable.NetworkSettingOption.TestConnectServer);


                try
                {
                    // Both the tunnel and the sign-in hosts must serve their test page through the
                    // proxy; either one missing from the navigator reply throws and lands in the
                    // catch.
                    if (QueryTestPage(httpTurnal, webProxy, true) && QueryTestPage(ssiurl, webProxy, true))
                    {
                        DoCallBack(callback, TestConnectionStatus.Success, StringTable.NetworkSettingOption.TestConnectionSuccessed);
                        DoCallBack(callback, TestConnectionStatus.Success, StringTable.NetworkSettingOption.TestConnectionAllSuccessed);
                    } else
                    {
                        DoCallBack(callback, TestConnectionStatus.Failed, StringTable.NetworkSettingOption.TestConnectionFailed);
                    }
                }
                catch (Exception ex)
                {
                    if (ex is WebException && (int)((WebException)ex).Status == (int)HttpStatusCode.BadGateway)
                    {
                        DoCallBack(callback, TestConnectionStatus.Progress, StringTable.NetworkSettingOption.TestConnectionHttpsNotSupported);
                    }
                    DoCallBack(callback, TestConnectionStatus.Failed, StringTable.NetworkSettingOption.TestConnectionFailed);
                }
        }
        /// <summary>
        /// Null-safe so every test can run without a listener; internal static so other types in
        /// the assembly can report the same way.
        /// </summary>
        internal static void DoCallBack(TestConnectionCallBack callback, TestConnectionStatus status, string desc)
        {
            if (callback == null)
            {
                return;
            }
            callback(status, desc);
        }

        /// <summary>
        /// Empty or null gives false. char.IsNumber also accepts Unicode numeric characters beyond
        /// 0–9, so "12345" and "١٢٣" both count as all numbers.
        /// </summary>
        public static bool AreAllCharsNumber(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return false;
            }

            foreach (char c in s)
            {
                if (!char.IsNumber(c))
                {
                    return false;
                }
            }
            return true;
        }

        public static bool VerfiyProxyHost(string host)
        {
            try
            {
                if (string.IsNullOrEmpty(host))
                {
                    return false;
                }

                Regex netBiosRegex = new Regex(NETBIOS_REGEX);
                if (netBiosRegex.IsMatch(host))
                {
                    if (!AreAllCharsNumber(host))
                    {
                        return true;
                    }
                }

                IPAddress address;
                // Requiring a dot stops TryParse from accepting bare numbers such as "12345" as an
                // address; it also rejects IPv6 forms such as "::1".
                if (host.IndexOf('.') > 0 && IPAddress.TryParse(host, out address))
                {
                    return true;
                }

                Regex slashRegex = new Regex(HOST_REGEX_STRING);
                if (slashRegex.IsMatch(host))
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Dispatches by type. Any exception from a test becomes a generic failure callback, and a
        /// second try guards against the callback itself throwing. An unknown type gives no
        /// callback at all.
        /// </summary>
        public void TestConnection(TestConnectionCallBack callBack, IConnectionConfigation configation, ConnectionType connectionType)
        {
            try
            {
                switch (connectionType)
                {
                    case ConnectionType.Direct:
                        TestDirect(callBack, configation);
                        break;
                    case ConnectionType.Socks:
                        if (VerfiyProxyHost(configation.SocksProxyHost))
                        {
                            TestSocksProxy(callBack, configation);
                        } else
                        {
                            DoCallBack(callBack, TestConnectionStatus.Failed, StringTable.NetworkSettingOption.SocksProxyHostError);
                        }
                        break;
                    case ConnectionType.Http:
                        // With the system proxy in use, the host field is not checked because it
                        // is not used.
                        if (configation.UseIeProxy || VerfiyProxyHost(configation.HttpProxyHost))
                        {
                            TestHttpProxy(callBack, configation);
                        } else
                        {
                            DoCallBack(callBack, TestConnectionStatus.Failed, "HTTP 代理服务器地址不正确！");
                        }
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                try
                {
                    DoCallBack(callBack, TestConnectionStatus.Failed, "未知原因导致连接测试失败！");
                }
                catch { }
            }
        }

        /// <summary>
        /// Accepts a server certificate only when no SSL policy errors were reported.
        /// </summary>
        private static bool ValidateSSLCert(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
        /// <summary>
        /// Replaced on every navigator query and set by DNSDetect when it finishes.
        /// </summary>
        private ManualResetEvent _mreDNSDetect;
        /// <summary>
        /// Set from settings at the start of each query and possibly switched to the candidate-IP
        /// form by DNSDetect.
        /// </summary>
        private string _navUri;
        private bool _doTcpTestSuccessed; // 此字段用来在后面追加一个是否已经测试通道的选项
        private ManualResetEvent _tcpTestWaitEvent;
        /// <summary>
        /// Static and set once from settings; DNSDetect may switch it, and TestHttps, LogProxyInfo
        /// and TestDirect's fallback all read it.
        /// </summary>
        private static string _testConnectionUrl = FixedClientSetting.Instance.TestConnectionUrl;
    }
}
