/*
 * Runs the tools, web and account features against a test server, which each test instance builds
 * and starts after setting its update folder and weather file. Several tests register a
 * ConnectionManagerImp for their own User in the static ConnectionFactory. Dispose stops the
 * server, clears that registration so no later test sees it, and deletes the update folder.
 * Helpers read the navigator config, build internal types through reflection, and wait for one
 * static event with its handler removed afterwards. Other tests reach private members the same
 * way.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using WelreTia;
using Xunit;
using Zenmevio.Client.Base;
using Zenmevio.Client.CommLayer;
using ZenmevioServer;

namespace Zenmevio.Tests
{
    /// <summary>
    /// The tools, web services and account services jobs, each through the
    /// program's own code as the program joins it, against the stand-in server where they ask it.
    /// </summary>
    public class ToolsJobTests : IDisposable
    {
        /// <summary>
        /// A fresh server per test instance, disposed in Dispose.
        /// </summary>
        readonly Server _server;
        /// <summary>
        /// A unique temp folder per instance, so packages written by one test never show up in
        /// another; it exists only once a test creates it.
        /// </summary>
        readonly string _updates;

        public ToolsJobTests()
        {
            // weather.xml is looked for beside the server's assembly. It and the update folder are
            // set before Start.
            string dir = Path.GetDirectoryName(typeof(Server).Assembly.Location);
            _server = StandIn.NewServer();
            _updates = Path.Combine(Path.GetTempPath(), "updates-" + Guid.NewGuid().ToString("N"));
            _server.UpdatesDir = _updates;
            _server.WeatherFile = Path.Combine(dir, "weather.xml");
            _server.Start();
        }

        public void Dispose()
        {
            _server.Dispose();
            ConnectionFactory.RegisterConnectionManager(null);
            if (Directory.Exists(_updates)) Directory.Delete(_updates, true);
        }

        /// <summary>
        /// The loopback address of this instance's server; the addresses the navigator hands out
        /// are compared against it below.
        /// </summary>
        string Http { get { return "http://127.0.0.1:" + _server.Port; } }

        /// <summary>
        /// Posts the PC client's config request as version 0.0.0000 and returns the reply, whose
        /// "config" node LoadSysSetting reads.
        /// </summary>
        XmlDocument Navigator()
        {
            WebClient wc = new WebClient();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(wc.UploadString(Http + "/nav/getsystemconfig.aspx", "<config><client type=\"PC\" version=\"0.0.0000\"/></config>"));
            return doc;
        }

        /// <summary>
        /// UpdateInfo is not public in the client assembly, so its Stream constructor is reached by
        /// reflection with NonPublic binding.
        /// </summary>
        static object NewUpdateInfo(Stream s)
        {
            Type t = typeof(Zenmevio.Client.Pc.MainForm).Assembly.GetType("Zenmevio.Client.Pc.UpdateInfo");
            return Activator.CreateInstance(t, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { s }, null);
        }

        static string Prop(object o, string name)
        {
            // Reads a public property by name as text; an unknown name makes GetProperty return
            // null and the call throws.
            return Convert.ToString(o.GetType().GetProperty(name).GetValue(o, null));
        }

        [Fact]
        public void Online_upgrade_finds_no_newer_version_then_downloads_the_newer_package()
        {
            // the address LiveUpdate reads from the navigator, and its request (GetUpdateInfo)
            string live = Navigator().SelectSingleNode("config/client/pc-live-update").Attributes["value"].Value;
            string ask = live + "UpdateInfo.ashx?Version=0.0.0000&Switch=&Branch=Default&MobileNum=13900000001";
            object none;
            using (Stream s = new WebClient().OpenRead(ask)) none = NewUpdateInfo(s);
            // With no packages on the server, the target is the client's own version and the
            // download address is empty.
            Assert.Equal("0.0.0000", Prop(none, "TargetVersion"));
            Assert.Equal(string.Empty, Prop(none, "DownloadURL"));

            Directory.CreateDirectory(_updates);
            File.WriteAllBytes(Path.Combine(_updates, "3.9.0.0.exe"), new byte[] { 1 });
            File.WriteAllBytes(Path.Combine(_updates, "4.0.0.0.exe"), new byte[] { 77, 90, 0, 200, 255 });
            File.WriteAllLines(Path.Combine(_updates, "4.0.0.0.txt"), new[] { "New look", "Faster sign-in" });
            object newer;
            using (Stream s = new WebClient().OpenRead(ask)) newer = NewUpdateInfo(s);
            Assert.Equal("4.0.0.0", Prop(newer, "TargetVersion"));
            // a client at that version (major.minor.build, as FixedClientSetting sends it) has it already
            using (Stream s = new WebClient().OpenRead(ask.Replace("0.0.0000", "4.0.0000"))) none = NewUpdateInfo(s);
            Assert.Equal(string.Empty, Prop(none, "DownloadURL"));
            Assert.Equal(new[] { "New look", "Faster sign-in" }, (string[])newer.GetType().GetProperty("Details").GetValue(newer, null));
            // LiveUpdate.Download resolves the package against the update address; CheckHashValid
            byte[] package = new WebClient().DownloadData(new Uri(new Uri(live), Prop(newer, "DownloadURL")));
            Assert.Equal(5, package.Length);
            // HashCode must be the lowercase MD5 hex of the package with no dashes: BitConverter
            // gives "AB-CD-…", which becomes "abcd…".
            Assert.Equal(Prop(newer, "HashCode"), BitConverter.ToString(MD5.Create().ComputeHash(package)).Replace("-", "").ToLowerInvariant());
        }

        [Fact]
        public void A_resumed_package_download_that_the_server_answers_whole_keeps_only_the_package()
        {
            // the stand-in answers the package whole (200) whatever Range asks, as a server that
            // ignores ranges does; the part kept from an earlier try must not stay in front of it
            Directory.CreateDirectory(_updates);
            byte[] package = { 77, 90, 0, 200, 255 };
            File.WriteAllBytes(Path.Combine(_updates, "4.0.0.0.exe"), package);
            string path = Path.Combine(_updates, "got", "4.0.0.0.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The 3-byte partial file from an earlier try. If the whole 5-byte answer were
            // appended to it, the result would be 8 bytes (77,90,0,77,90,0,200,255) and the
            // equality below fails.
            File.WriteAllBytes(path + ".Downloading", new byte[] { 77, 90, 0 });
            ConnectionFactory.RegisterConnectionManager(new ConnectionManagerImp(new User(null)));
            // Downloader is internal, so Activator is asked for its non-public constructor.
            object downloader = Activator.CreateInstance(typeof(Zenmevio.Client.Pc.MainForm).Assembly.GetType("Zenmevio.Client.Pc.Downloader"), true);
            downloader.GetType().GetMethod("Download").Invoke(downloader, new object[] { Http + "/liveupdate/download/4.0.0.0.exe", path });
            Assert.Equal(package, File.ReadAllBytes(path));
        }

        [Fact]
        public void Weather_of_the_chosen_city_comes_from_the_server_and_an_unknown_city_is_not_found()
        {
            User user = new User(null);
            ConnectionFactory.RegisterConnectionManager(new ConnectionManagerImp(user));
            user.Configuration.LoadSysSetting(Navigator().SelectSingleNode("config"));
            // Custom weather is switched on with region CN.sh.20., so HttpGetWeatherReport asks
            // for that region and the three days come from weather.xml.
            user.Configuration.UserSetting.CustomWeatherSetting = new ProposedData<int>(1);
            user.Configuration.UserSetting.WeatherRegionSetting = new ProposedData<string>("CN.sh.20.");
            user.WeatherReportManager.HttpGetWeatherReport();
            Assert.Equal("小雨", user.WeatherReportManager.TodayWeatherInfo.Description);
            Assert.Equal("阴", user.WeatherReportManager.TomorrowWeatherInfo.Description);
            Assert.Equal("8℃/15℃", user.WeatherReportManager.AftertomorrowWeatherInfo.Temperature);

            // A region the server does not know: the 404 comes back as a WebException that still
            // carries the response, whose status is checked.
            HttpWebRequest req = ConnectionFactory.CreateHttpWebRequest(user.Configuration.SystemSetting.UriGetWeatherReport + "GetWeatherInfo.aspx?Region=CN.xx.99.", user, false, true);
            WebException ex = Assert.Throws<WebException>(() => req.GetResponse());
            Assert.Equal(HttpStatusCode.NotFound, ((HttpWebResponse)ex.Response).StatusCode);
        }
        [Fact]
        public void A_sign_in_that_cannot_connect_offers_the_network_check_whose_stages_report_once()
        {
            // User.DoLoginFailed hands the code on: MainForm.CurrentUser_ZenmevioError opens
            // LoginFailedForm (then NetworkDetectForm) for codes outside its UserError list
            User user = new User(null);
            ZenmevioErrorEventArgs seen = null;
            user.ZenmevioError += (s, e) => seen = e;
            // A connection failure inside a LoginException. DoLoginFailed is private and is called
            // by reflection; the error it raises carries code 1602.
            LoginException failed = new LoginException("nav", new WebException("refused", WebExceptionStatus.ConnectFailure));
            typeof(User).GetMethod("DoLoginFailed", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(user, new object[] { failed });
            Assert.Equal(1602, seen.ErrorCode);

            Zenmevio.Client.CommLayer.NetworkDetect.OfflineDetecAction offline = new Zenmevio.Client.CommLayer.NetworkDetect.OfflineDetecAction();
            int finished = 0;
            // Interlocked, since the finish event is raised on a pool thread.
            offline.OnDetectFinished += (s, e) => System.Threading.Interlocked.Increment(ref finished);
            offline.BeginDetectAction();
            // the check runs on a pool thread: once it has reported, a second second shows no other report
            for (int i = 0; i < 100 && finished == 0; i++) System.Threading.Thread.Sleep(100);
            System.Threading.Thread.Sleep(1000);
            Assert.Equal(1, finished);
        }
        [Fact]
        public void The_network_check_counts_no_loopback_or_link_local_address_as_usable()
        {
            // the IP stage lists this machine's addresses; ::1 and fe80:: stand for no network
            Zenmevio.Client.CommLayer.NetworkDetect.IPDetectAction ip = new Zenmevio.Client.CommLayer.NetworkDetect.IPDetectAction();
            Zenmevio.Client.CommLayer.NetworkDetect.DetectEventArgs result = null;
            ip.OnDetectFinished += (s, e) => result = e;
            // Waits up to 10 s for the IP stage. Each detail's text is parsed as an address, so
            // every detail must be a plain IP address.
            ip.BeginDetectAction();
            for (int i = 0; i < 100 && result == null; i++) System.Threading.Thread.Sleep(100);
            foreach (Zenmevio.Client.CommLayer.NetworkDetect.DetectResult detail in result.Details)
            {
                IPAddress address = IPAddress.Parse(detail.Desscription);
                Assert.False(IPAddress.IsLoopback(address) || address.IsIPv6LinkLocal, detail.Desscription);
            }
        }
        [Fact]
        public void Help_forum_and_feedback_go_through_the_redirect_page_the_navigator_names()
        {
            User user = new User(null);
            user.Configuration.LoadSysSetting(Navigator().SelectSingleNode("config"));
            // FunctionHelper.CurrentUser is static, so it is reset in finally for the tests that
            // run later.
            Zenmevio.Client.Utils.FunctionHelper.CurrentUser = user;
            try
            {
                // Help is key 1001 with its extra query appended after "&". Forum is key 1004, and
                // an empty extra adds nothing.
                Assert.Equal(Http + "/web/redirect.aspx?key=1001&k=120", Zenmevio.Client.Utils.FunctionHelper.RedirectUrl(Zenmevio.Client.Utils.WebFunction.Help, "k=120"));
                Assert.Equal(Http + "/web/redirect.aspx?key=1004", Zenmevio.Client.Utils.FunctionHelper.RedirectUrl(Zenmevio.Client.Utils.WebFunction.Forum, string.Empty));
            }
            finally
            {
                Zenmevio.Client.Utils.FunctionHelper.CurrentUser = null;
            }
        }

        [Fact]
        public void A_signed_chat_link_is_taken_and_a_tampered_one_refused()
        {
            // the link's scheme and check as CallMe.ParseCallMeParams reads them
            Assembly pc = typeof(Zenmevio.Client.Pc.MainForm).Assembly;
            // The link scheme is the value of the first field of the nested Protocol class.
            string scheme = (string)pc.GetType("Zenmevio.Client.Pc.CallMeKeyword+Protocol").GetFields()[0].GetValue(null);
            string link = scheme + ":chat?From=700001&To=700002&FromUri=sip:900001@im.example&ToUri=sip:900002@im.example&Source=web&Nickname=Bob";
            // The signed text is the scheme with its first letter raised, then "Cmd(", the link
            // and ")"; for a scheme "ab" it starts "AbCmd(ab:chat?". Its MD5, over the system
            // default encoding, in base64 is the v value.
            string check = char.ToUpper(scheme[0]) + scheme.Substring(1) + "Cmd(" + link + ")";
            string v = Convert.ToBase64String(MD5.Create().ComputeHash(Encoding.Default.GetBytes(check)));
            // v with its first character cut gives 2, and the exact v gives 0, which the test
            // takes as the link being accepted.
            Assert.Equal(2, Zenmevio.Client.Pc.CallMe.ParseCallMeParams(link + "&v=" + v.Substring(1)));
            Assert.Equal(0, Zenmevio.Client.Pc.CallMe.ParseCallMeParams(link + "&v=" + v));
        }
        [Fact]
        public void The_mobile_mailbox_is_bound_for_the_signed_in_user_and_reads_back_bound()
        {
            User user = new User(null);
            ConnectionFactory.RegisterConnectionManager(new ConnectionManagerImp(user));
            user.Configuration.LoadSysSetting(Navigator().SelectSingleNode("config"));
            // The SSI sign-in takes the password's SHA-1 as uppercase hex without dashes; the
            // "ssic" cookie of the reply becomes the user's credential.
            string digest = BitConverter.ToString(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes("alice-pw"))).Replace("-", "");
            HttpWebRequest signIn = (HttpWebRequest)WebRequest.Create(Http + "/ssi/signin?mobileno=13900000001&v4digest-type=1&v4digest=" + digest);
            signIn.CookieContainer = new CookieContainer();
            using (HttpWebResponse rsp = (HttpWebResponse)signIn.GetResponse()) user.SsiCredential = rsp.Cookies["ssic"].Value;

            Assert.True(MobileMailCommandHelper.GetMobileMailBoxBindInfo(user));
            // Status 0 before binding; after the bind reply reports success, the same query reads
            // 1.
            Assert.Equal(0, user.MobileMailInfo.Binding_Status);
            using (System.Threading.ManualResetEvent done = new System.Threading.ManualResetEvent(false))
            {
                MobileEmailOperateEventArgs result = null;
                user.MobileMailInfo.OperateReturn += (s, e) => { result = e; done.Set(); };
                MobileMailCommandHelper.SendBindRequestAsync(user);
                Assert.True(done.WaitOne(5000));
                Assert.True(result.Result);
            }
            Assert.True(MobileMailCommandHelper.GetMobileMailBoxBindInfo(user));
            Assert.Equal(1, user.MobileMailInfo.Binding_Status);
        }
        /// <summary>
        /// Adds a handler, runs start and waits up to 5 s for one event. The handler is removed in
        /// finally because the Provisioning and ModifyPassword events are static, so a left-over
        /// handler would also fire in later steps and tests.
        /// </summary>
        static T Await<T>(Action<EventHandler<T>> add, Action<EventHandler<T>> remove, Action start) where T : EventArgs
        {
            T got = null;
            using (System.Threading.ManualResetEvent done = new System.Threading.ManualResetEvent(false))
            {
                EventHandler<T> h = (s, e) => { got = e; done.Set(); };
                add(h);
                try { start(); Assert.True(done.WaitOne(5000)); }
                finally { remove(h); }
            }
            return got;
        }

        [Fact]
        public void The_sign_up_wizard_requests_create_an_account_that_signs_in()
        {
            ProvsionData data = new ProvsionData();
            data.CurrentUser = new User(null);
            ConnectionFactory.RegisterConnectionManager(new ConnectionManagerImp(data.CurrentUser));
            // Only the config address is set by hand. The picture, SMS and subscribe addresses are
            // then taken from the config reply.
            data.ProvsionUrl.UriGetSysCfg = Http + "/nav/getsystemconfig.aspx";
            SysCfgEventArgs cfg = Await<SysCfgEventArgs>(h => Provisioning.OnSysCfgRecived += h, h => Provisioning.OnSysCfgRecived -= h, () => Provisioning.GetSysCfg(data));
            data.CurrentUser.Configuration.InitSysSetting(cfg.ResponseBody);
            ServerUriSetting uris = data.CurrentUser.Configuration.SystemSetting.ServerUriSetting;
            data.ProvsionUrl.UriGetPic = uris.UriGetPicCode;    // as ProvisionWizard.InitSvrUrl
            data.ProvsionUrl.UriGetSms = uris.UriApplySubSvc;
            data.ProvsionUrl.UriSubSvc = uris.UriSubSvc;

            CertPicEventArgs pic = Await<CertPicEventArgs>(h => Provisioning.OnCertPicRecived += h, h => Provisioning.OnCertPicRecived -= h, () => Provisioning.GetCertPic(data));
            Assert.NotNull(pic.CertPic);
            data.MobileNo = "13900000009";
            data.PicCertSessionId = pic.SessionID;
            // A wrong picture code makes the SMS request answer 400.
            data.CertPicCode = "wrong";
            CertSmsEventArgs sms = Await<CertSmsEventArgs>(h => Provisioning.OnSmsCertCodeRequestSended += h, h => Provisioning.OnSmsCertCodeRequestSended -= h, () => Provisioning.GetSmsCertCode(data));
            Assert.Equal(400, sms.HttpStautsCode);

            pic = Await<CertPicEventArgs>(h => Provisioning.OnCertPicRecived += h, h => Provisioning.OnCertPicRecived -= h, () => Provisioning.GetCertPic(data));
            data.PicCertSessionId = pic.SessionID;
            // the characters the picture shows, as the server keeps them
            data.CertPicCode = ((System.Collections.Generic.Dictionary<string, string>)typeof(Server).GetField("_picCodes", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_server))[pic.SessionID];
            sms = Await<CertSmsEventArgs>(h => Provisioning.OnSmsCertCodeRequestSended += h, h => Provisioning.OnSmsCertCodeRequestSended -= h, () => Provisioning.GetSmsCertCode(data));
            Assert.True(string.IsNullOrEmpty(sms.ErrorMessage), sms.ErrorMessage);

            data.Password = "new-pw1";
            // The last SMS the server recorded carries the code sent to the new number.
            data.SmsValiCode = _server.SentSms[_server.SentSms.Count - 1].Text;
            SubscribeEventArgs sub = Await<SubscribeEventArgs>(h => Provisioning.OnSubscribe += h, h => Provisioning.OnSubscribe -= h, () => Provisioning.Subscribe(data));
            Assert.Equal("900004", sub.Sid);
            // The server keeps the new password as its SHA-1 uppercase hex, the same form as the
            // sign-in digest above.
            Assert.True(_server.Store.ByMobile("13900000009").Matches(BitConverter.ToString(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes("new-pw1"))).Replace("-", "")));
            // PasswordPage: the new account signs in to SSI for its credential, which the finish page uses
            data.CurrentUser.CurrentAccount = new UserAccounts.AccountData(data.CurrentUser.MobileNo, data.CurrentUser.Password, true);
            Assert.NotEmpty(data.CurrentUser.GetCredential(sub.Uri, true));
            Assert.Equal(900004, data.CurrentUser.Sid);
        }
        /// <summary>A server on this machine that answers one request with 200 and the body.</summary>
        static string AnswerOnce(string body)
        {
            // A free port is found by binding to port 0 and letting it go again before
            // HttpListener takes it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port + "/";
            free.Stop();
            HttpListener web = new HttpListener();
            web.Prefixes.Add(url);
            web.Start();
            // Answers the first request with 200 and the body, then closes the listener, so each
            // returned address serves exactly one request.
            web.BeginGetContext(r =>
            {
                HttpListenerContext c = web.EndGetContext(r);
                c.Response.Close(Encoding.UTF8.GetBytes(body), true);
                web.Close();
            }, null);
            // Any path under the prefix is served, so the sms.aspx name is only for show.
            return url + "sms.aspx";
        }

        [Fact]
        public void An_sms_code_answer_is_an_error_only_when_its_body_names_one()
        {
            ConnectionFactory.RegisterConnectionManager(new ConnectionManagerImp(new User(null)));
            foreach (string body in new[] { "<results status-code=\"200\"/>", "<results><error code=\"-104\"/></results>" })
            {
                // A body is a failure case exactly when it contains "error": the -104 body is, and
                // the status-code="200" body is not. Both SMS steps must give an error message
                // only for the failing one.
                bool failed = body.Contains("error");
                // the sign-up wizard's SMS step
                ProvsionData sign = new ProvsionData();
                sign.ProvsionUrl.UriGetSms = AnswerOnce(body);
                CertSmsEventArgs sms = Await<CertSmsEventArgs>(h => Provisioning.OnSmsCertCodeRequestSended += h, h => Provisioning.OnSmsCertCodeRequestSended -= h, () => Provisioning.GetSmsCertCode(sign));
                Assert.Equal(failed, !string.IsNullOrEmpty(sms.ErrorMessage));
                // the password change's SMS step
                WelreTia.Password.PasswordData change = new WelreTia.Password.PasswordData();
                change.UriGetSms = AnswerOnce(body);
                sms = Await<CertSmsEventArgs>(h => WelreTia.Password.ModifyPassword.OnSmsCertCodeRequestSended += h, h => WelreTia.Password.ModifyPassword.OnSmsCertCodeRequestSended -= h, () => WelreTia.Password.ModifyPassword.GetSmsCertCode(change));
                Assert.Equal(failed, !string.IsNullOrEmpty(sms.ErrorMessage));
            }
        }

        [Fact]
        public void A_first_sign_in_keeps_the_remembered_password_for_the_offline_sign_in()
        {
            User user = new User(null);
            ConnectionFactory.RegisterConnectionManager(new ConnectionManagerImp(user));
            user.Configuration.LoadSysSetting(Navigator().SelectSingleNode("config"));
            byte[] typed = Encoding.UTF8.GetBytes("alice-pw");
            // EntryPointControl.CheckInput for an account with no internal id kept yet
            user.Initialize(13900000001, user.HashPasswordV4(string.Empty, typed), null, Zenmevio.Client.PasswordTypeEnum.PlainNotPreserved);
            user.CurrentAccount = new UserAccounts.AccountData("13900000001", user.Password, true);
            // The remembered account starts with an empty password and no internal id.
            UserAccounts.LastestAccount = new UserAccounts.AccountData("13900000001", string.Empty, true);
            user.Configuration.UserSetting.SaveMyPassword = true;
            try
            {
                Assert.True(new SSIAuthAction(user, null).Execute());
                // what the password box gives once the id is known, as the offline sign-in compares it
                Assert.Equal(user.HashPasswordV4("700001", typed), UserAccounts.LastestAccount.Password);
            }
            finally
            {
                // LastestAccount is static and is cleared for the tests that run later.
                UserAccounts.LastestAccount = null;
            }
        }

        [Fact]
        public void The_mini_home_page_the_navigator_names_shows_the_signed_in_user()
        {
            User user = new User(null);
            ConnectionFactory.RegisterConnectionManager(new ConnectionManagerImp(user));
            user.Configuration.LoadSysSetting(Navigator().SelectSingleNode("config"));
            // The navigator switches the mini page on with a value above 0.
            Assert.True(int.Parse(user.Configuration.SystemSetting.SysClientSetting.NN_MiniPageEnable) > 0);
            string digest = BitConverter.ToString(SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes("alice-pw"))).Replace("-", "");
            HttpWebRequest signIn = (HttpWebRequest)WebRequest.Create(Http + "/ssi/signin?mobileno=13900000001&v4digest-type=1&v4digest=" + digest);
            signIn.CookieContainer = new CookieContainer();
            using (HttpWebResponse rsp = (HttpWebResponse)signIn.GetResponse()) user.SsiCredential = rsp.Cookies["ssic"].Value;
            // MiniPageManager.navigate: the address with the client version
            string url = user.Configuration.SystemSetting.SysClientSetting.NN_MiniPageUrl + "&v=0.0.0000";
            // The request is built for the signed-in user, so the SSI credential gained above goes
            // with it, and the page shows Alice's own name and her buddy Bob.
            HttpWebRequest page = ConnectionFactory.CreateHttpWebRequest(url, user, false, true);
            using (HttpWebResponse rsp = (HttpWebResponse)page.GetResponse())
            using (StreamReader r = new StreamReader(rsp.GetResponseStream()))
            {
                string html = r.ReadToEnd();
                Assert.Contains("Alice", html);
                Assert.Contains("Bob", html);
            }
        }
        [Fact]
        public void The_password_and_service_pages_are_the_server_addresses_the_navigator_gives()
        {
            // No sign-in is needed: both addresses come straight from the navigator config.
            User user = new User(null);
            user.Configuration.LoadSysSetting(Navigator().SelectSingleNode("config"));
            ServerUriSetting uris = user.Configuration.SystemSetting.ServerUriSetting;
            Assert.Equal(Http + "/web/updatepwd.aspx", uris.UrlUpdatePwd);    // PsPassControl's change-password link
            Assert.Equal(Http + "/web/service.aspx", uris.UrlWebCMService);   // ExServiceMananger's subscribe page
        }
    }
}
