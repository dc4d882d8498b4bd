/*
 * Tests sign-in, sign-out and account jobs for a User against the in-process server in _server,
 * whose connections are kept in _conns, along with checks that need no server. Most tests sign in
 * through StandIn.SignIn or a RawSipc, change something on the User, and then poll or wait on an
 * event until the server's answer shows up. Some state is process-wide: NetworkSetting.Instance,
 * ClientLogger.Logger, FixedClientSetting's dictionary, the registered connection manager and
 * UserAccounts.LastestAccount. A test that changes any of these puts it back in finally, so later
 * tests see the old values.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using WelreTia;
using Xunit;
using Zenmevio.Base.Sipc;
using Zenmevio.Client;
using Zenmevio.Client.Base;
using Zenmevio.Client.CommLayer;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
using Zenmevio.Common.Permission;
using ZenmevioServer;

namespace Zenmevio.Tests
{
    /// <summary>
    /// Sign-in and account jobs and the security options on a User whose connection is the comm layer's
    /// TcpSipConnection, registered with the stand-in server.
    /// </summary>
    public class AccountJobTests : StandInTests
    {

        [Fact]
        public void A_connection_the_server_drops_starts_the_reconnect()
        {
            // The status is set to Login so that the test watches a signed-in user. The handler
            // then reacts only when the status moves to WaitForLosting.
            User alice = StandIn.SignIn(_server, _conns, "900001", "alice-pw");
            alice.Status = UserAccountStatus.Login;
            var lost = new ManualResetEvent(false);
            alice.RealtimeStatusChanged += (s, e) => { if (e.NewStatus == UserAccountStatus.WaitForLosting) lost.Set(); };
            // Disposing the server drops alice's connection from its side. Nothing on the client
            // is told to close.
            _server.Dispose();
            // WaitOne gives up after 10000 ms and returns false, which fails the assertion with
            // this message.
            Assert.True(lost.WaitOne(10000), "the lost connection was not noticed");
        }

        [Fact]
        public void With_only_an_HTTP_proxy_set_the_sign_in_goes_through_the_servers_HTTP_tunnel()
        {
            // The proxy flags, address and port are copied first because NetworkSetting.Instance
            // is shared by every test. The finally block writes them back.
            NetworkSetting network = NetworkSetting.Instance;
            bool direct = network.UseDirect, http = network.UseHttpProxy, ie = network.UseIeProxy;
            string proxyUri = network.HttpProxy.ServerUri;
            int proxyPort = network.HttpProxy.ServerPort;
            IZenmevioLogger logger = ClientLogger.Logger;
            // Reads the private "_dic" dictionary behind FixedClientSetting through the Field
            // helper, so that a "PublicKey" entry can be added here and removed in finally.
            var settings = OptionsJobTests.Field<Dictionary<string, string>>(FixedClientSetting.Instance, "_dic");
            User user = new User(new MemoryPersistentManager());
            // Connections for this user go through a ConnectionManagerImp made for it. Registering
            // null in finally clears it for other tests.
            ConnectionFactory.RegisterConnectionManager(new ConnectionManagerImp(user));
            try
            {
                // the program's start sets the logger (MainForm.InitLogger), which the tunnel asks before each POST,
                // and Client.config the server's public key, which checks REG1's signature
                ClientLogger.Logger = new ClientLoggerTests.RecordingLogger();
                settings["PublicKey"] = PublicKeyOfServer();
                // Options › 网络设置: 使用 HTTP 代理 alone, with an address of its own
                network.UseDirect = false;
                network.UseHttpProxy = true;
                network.UseIeProxy = false;
                network.HttpProxy.ServerUri = "127.0.0.1";
                network.HttpProxy.ServerPort = 3128;
                XmlDocument nav = new XmlDocument();
                // A plain HTTP POST to the server's getsystemconfig.aspx returns the system
                // config. Its config node is loaded into the user's Configuration before any
                // sign-in step runs.
                nav.LoadXml(new System.Net.WebClient().UploadString("http://127.0.0.1:" + _server.Port + "/nav/getsystemconfig.aspx", "<config><client type=\"PC\" version=\"0.0.0000\"/></config>"));
                user.Configuration.LoadSysSetting(nav.SelectSingleNode("config"));
                // The password is hashed with HashPasswordV4 over an empty string and the UTF-8
                // bytes of "alice-pw". PlainNotPreserved is passed as its type.
                user.Initialize(13900000001, user.HashPasswordV4(string.Empty, System.Text.Encoding.UTF8.GetBytes("alice-pw")), null, PasswordTypeEnum.PlainNotPreserved);
                user.CurrentAccount = new UserAccounts.AccountData("13900000001", user.Password, true);
                // the sign-in's steps as LoginFramework runs them (a lost reply would hold them for minutes)
                Func<Func<bool>, bool> inTime = step => { var run = System.Threading.Tasks.Task.Run(step); return run.Wait(20000) && run.Result; };
                // SSI authentication runs first and without the timeout. The tunnel and SIPC steps
                // after it run inside inTime.
                Assert.True(new SSIAuthAction(user, null).Execute());
                Assert.True(inTime(new SipCTunnelAction(user, null).Execute));
                // The tunnel's connection is added to _conns along with the test class's other
                // connections.
                _conns.Add(user.SipConnection);
                // Because only the HTTP proxy is on, the connection the tunnel action makes must
                // be of the Http type, not TCP.
                Assert.Equal(SipConnectionType.Http, user.SipConnection.ConnectionType);
                Assert.True(inTime(new SipcAuthV4Action(user, null).Execute));
                // The server's stored account for sid 900001 shows whether the sign-in took
                // effect; its Presence must read 400 after authentication.
                Account alice = _server.Store.BySid("900001");
                Assert.Equal(400, alice.Presence);
                user.SipConnection.Close();
                // SpinUntil polls for up to 10000 ms until closing the tunnel brings the
                // server-side presence back to 0.
                Assert.True(SpinWait.SpinUntil(() => alice.Presence == 0, 10000), "the tunnel's close did not sign her out");

                // a password that no longer matches: the same refusal as on TCP (RegisterStep2's 403)
                user.Password = user.HashPasswordV4(string.Empty, System.Text.Encoding.UTF8.GetBytes("wrong-pw"));
                Assert.True(inTime(new SipCTunnelAction(user, null).Execute));
                _conns.Add(user.SipConnection);
                SipcAuthV4Action refused = new SipcAuthV4Action(user, null);
                // The refused action returns false, and its SipResponseCode keeps the server's
                // 403.
                Assert.False(inTime(refused.Execute));
                Assert.Equal(403, refused.SipResponseCode);
            }
            finally
            {
                network.UseDirect = direct;
                network.UseHttpProxy = http;
                network.UseIeProxy = ie;
                network.HttpProxy.ServerUri = proxyUri;
                network.HttpProxy.ServerPort = proxyPort;
                ClientLogger.Logger = logger;
                settings.Remove("PublicKey");
                ConnectionFactory.RegisterConnectionManager(null);
            }
        }

        /// <summary>
        /// Reads server-key.xml from the folder of the Server assembly and cuts away anything
        /// before the RSAKeyValue element so FromXmlString accepts it. ExportParameters(false) then
        /// takes the public part only, which HexKey turns into the form stored under "PublicKey".
        /// </summary>
        static string PublicKeyOfServer()
        {
            using (var rsa = new System.Security.Cryptography.RSACryptoServiceProvider())
            {
                string xml = System.IO.File.ReadAllText(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(Server).Assembly.Location), "server-key.xml"));
                rsa.FromXmlString(xml.Substring(xml.IndexOf("<RSAKeyValue", StringComparison.Ordinal)));
                return RegistrationAndSettingsTests.HexKey(rsa.ExportParameters(false));
            }
        }

        [Fact]
        public void Sign_out_ends_when_a_status_handler_throws_as_the_closed_main_window_does()
        {
            User alice = StandIn.SignIn(_server, _conns, "900001", "alice-pw");
            // Every StatusChanged handler call throws. The sign-out must still reach Offline and
            // set done.
            alice.StatusChanged += (s, e) => { throw new ObjectDisposedException("MainForm"); };
            var done = new ManualResetEvent(false);
            // AsyncLogout signals the done event once the sign-out ends. WaitOne then allows it
            // 10000 ms.
            alice.AsyncLogout(SignoutMode.Normal, done);
            Assert.True(done.WaitOne(10000), "the sign-out did not end");
            Assert.Equal(UserAccountStatus.Offline, alice.Status);
        }

        [Fact]
        public void A_presence_with_its_custom_text_reaches_a_signed_in_buddy()
        {
            User alice = StandIn.SignIn(_server, _conns, "900001", "alice-pw");
            // bob is a raw SIPC client on the server's port, so the test reads the server's BN
            // notifications as they arrive.
            using (RawSipc bob = new RawSipc(_server.Port))
            {
                bob.SignIn("900002", "bob-pw");
                alice.Presence.AsyncChangeMainPresence(MainPresence.Busy, "Gardening");
                XmlDocument events = new XmlDocument();
                XmlNode pr;
                // BN messages are read one at a time until one holds alice's contact entry c id
                // 700001 with a pr whose d attribute is "Gardening". Earlier notifications, such
                // as those sent at bob's sign-in, are skipped.
                do
                {
                    events.LoadXml(bob.Next("BN").Body);
                    pr = events.SelectSingleNode("events/event/contacts/c[@id='700001']/pr");
                } while (pr == null || pr.Attributes["d"] == null || pr.Attributes["d"].Value != "Gardening");
                // The b attribute carries the main presence as its integer value, here that of
                // MainPresence.Busy.
                Assert.Equal(((int)MainPresence.Busy).ToString(), pr.Attributes["b"].Value);
            }
        }

        [Fact]
        public void A_mood_phrase_and_nickname_committed_from_the_profile_reach_a_buddy()
        {
            // The MemoryPersistentManager passed here gives the User a persistent manager.
            User alice = StandIn.SignIn(_server, _conns, "900001", "alice-pw", null, new MemoryPersistentManager());
            using (RawSipc bob = new RawSipc(_server.Port))
            {
                bob.SignIn("900002", "bob-pw");
                // Both values are only proposed until CommitChanges sends them. After that, bob
                // must see them in one notification.
                alice.Presence.MoodPhrase.ProposedValue = "Tea at six";
                alice.PersonalInfo.Nickname.ProposedValue = "Alice K";
                alice.PersonalInfo.CommitChanges(new AsyncBizOperation());
                XmlNode p;
                // Reads BN notifications until alice's p node has the mood phrase in its i
                // attribute. The nickname is then checked in the n attribute of that same node.
                do
                {
                    XmlDocument events = new XmlDocument();
                    events.LoadXml(bob.Next("BN").Body);
                    p = events.SelectSingleNode("events/event/contacts/c[@id='700001']/p");
                } while (p == null || p.Attributes["i"].Value != "Tea at six");
                Assert.Equal("Alice K", p.Attributes["n"].Value);
            }
        }

        [Fact]
        public void A_pause_of_sms_after_sign_out_is_kept_by_the_server_and_lifted_again()
        {
            User bob = StandIn.SignIn(_server, _conns, "900002", "bob-pw", null, new MemoryPersistentManager());
            // Two rounds: a three-hour pause and then TimeSpan.Zero. Each round commits the value
            // and waits until the server's answer has made it the OriginalValue.
            foreach (TimeSpan pause in new[] { TimeSpan.FromHours(3), TimeSpan.Zero })
            {
                bob.Presence.SmsStatus.ProposedValue = pause;
                bob.PersonalInfo.CommitChanges(new AsyncBizOperation());
                Assert.True(SpinWait.SpinUntil(() => bob.Presence.SmsStatus.OriginalValue == pause, 10000), "the server did not answer");
                // TransmitBySmsAfterSingout must follow the pause. With 3 hours it is false, and
                // with TimeSpan.Zero it is true.
                Assert.Equal(pause == TimeSpan.Zero, bob.Presence.TransmitBySmsAfterSingout);
            }
        }

        [Fact]
        public void The_inter_carrier_service_is_subscribed_then_unsubscribed_on_the_server()
        {
            User alice = StandIn.SignIn(_server, _conns, "900001", "alice-pw");
            // The service entry is created locally, with false passed as its last argument. The
            // test then checks that the Subscribed flag turns true only after the server answers.
            alice.SubscribedServices["VodafoneFederation"] = new ZenmevioService("VodafoneFederation", "Inter-carrier", "", false);
            Zenmevio.Client.Pc.ExServiceMananger.TagService service = Zenmevio.Client.Pc.ExServiceMananger.GetTagService(alice, "VodafoneFederation");
            // SendServiceRequest with true subscribes. The service must then be both flagged in
            // SubscribedServices and listed in ValueAddedService.Services.
            service.SendServiceRequest(null, true);
            Assert.True(SpinWait.SpinUntil(() => alice.SubscribedServices["VodafoneFederation"].Subscribed, 5000), "not subscribed");
            Assert.True(alice.ValueAddedService.Services.ContainsKey("VodafoneFederation"));
            // Sending false unsubscribes. The test waits for the flag to clear, then checks that
            // the service has left ValueAddedService.Services.
            service.SendServiceRequest(null, false);
            Assert.True(SpinWait.SpinUntil(() => !alice.SubscribedServices["VodafoneFederation"].Subscribed, 5000), "not unsubscribed");
            Assert.False(alice.ValueAddedService.Services.ContainsKey("VodafoneFederation"));
        }

        [Fact]
        public void Buddy_verification_from_the_security_page_is_kept_and_refuses_an_add_request()
        {
            User carol = StandIn.SignIn(_server, _conns, "900003", "carol-pw", null, new MemoryPersistentManager());
            // The global permission string is parsed into carol's dictionary first, so the
            // LetMeAddYou_Because_Buddy point exists before its value is proposed.
            carol.GlobalPermission.Parse("LetMeAddYou_Because_Buddy=2", carol.PermissionManager);
            carol.GlobalPermission[PermissionPointName.LetMeAddYou_Because_Buddy].Value.ProposedValue = (int)PermissionValueOnlyBuddy.RejectWhenBuddyToMe;
            var answered = new ManualResetEvent(false);
            // The answered event is set by the first UserGlobalPermissionChanged after the commit.
            // The test reads it as the server's reply carrying the permissions.
            carol.PermissionManager.UserGlobalPermissionChanged += (s, e) => answered.Set();
            carol.PersonalInfo.CommitChanges(new AsyncBizOperation());
            Assert.True(answered.WaitOne(10000), "the server did not answer with the permissions");

            using (RawSipc bob = new RawSipc(_server.Port))
            {
                bob.SignIn("900002", "bob-pw");
                // bob asks to add carol as a buddy. The test requires relation-status="2" in the
                // reply body.
                string added = bob.Service("AddBuddyV4", "<args><contacts><buddies><buddy uri=\"sip:900003@im.example\" buddy-lists=\"1\"/></buddies></contacts></args>").Body;
                Assert.Contains("relation-status=\"2\"", added);
            }
            // A second raw sign-in as carol reads what the server kept. The global-permission
            // attribute in the REG2 reply is parsed into a fresh PermissionDict.
            using (RawSipc again = new RawSipc(_server.Port))
            {
                again.SignIn("900003", "carol-pw");
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(again.Reg2Body);
                PermissionDict kept = new PermissionDict();
                kept.Parse(doc.SelectSingleNode("//personal/@global-permission").Value, carol.PermissionManager);
                Assert.Equal(0, kept[PermissionPointName.LetMeAddYou_Because_Buddy].Value.Value);
                Assert.Equal(1, kept[PermissionPointName.Identity].Value.Value);
            }
        }

        [Fact]
        public void Another_account_signs_in_without_the_previous_accounts_credential()
        {
            // A User without a persistent manager is enough here, since only Initialize and
            // LastSsiCredential are used.
            User user = new User(null);
            user.Initialize(13900000001, "alice-pw", null, PasswordTypeEnum.Plain);
            user.LastSsiCredential = "ssic-of-alice";
            // Initializing again with the same number keeps the SSI credential.
            user.Initialize(13900000001, "alice-pw", null, PasswordTypeEnum.Plain);
            Assert.Equal("ssic-of-alice", user.LastSsiCredential);
            // A different number clears LastSsiCredential to an empty string.
            user.Initialize(13900000003, "carol-pw", null, PasswordTypeEnum.Plain);
            Assert.Equal(string.Empty, user.LastSsiCredential);
        }

        [Fact]
        public void A_password_no_longer_to_be_saved_leaves_the_accounts_file()
        {
            MemoryPersistentManager pm = new MemoryPersistentManager();
            // The User is built but not kept. The assertions then read the accounts document that
            // ends up in pm under "SaveLocalAccountsData".
            new User(pm);
            UserAccounts.LastestAccount = new UserAccounts.AccountData("13900000001", "alice-pw", false);
            try
            {
                // With LastestAccount set, TrySaveLastestAccount(true) writes the encrypted
                // password attribute into the saved accounts document.
                UserAccounts.TrySaveLastestAccount(true);
                Assert.Contains(UserAccounts.AN_EncryptPasswordV4, pm.Docs["SaveLocalAccountsData"].OuterXml);
                // the sign-in screen's save-password box unticked (EntryPointControl)
                UserAccounts.EraseAccountPassword("13900000001");
                UserAccounts.SaveToLocal();
                Assert.DoesNotContain(UserAccounts.AN_EncryptPasswordV4, pm.Docs["SaveLocalAccountsData"].OuterXml);
            }
            finally
            {
                // LastestAccount is static, so it is reset to null even when an assertion fails.
                UserAccounts.LastestAccount = null;
            }
        }

        [Fact]
        public void The_offline_item_signs_in_from_the_local_cache()
        {
            CachePm pm = new CachePm();
            pm.Docs["SaveContacts"] = new System.Xml.XmlDocument();
            pm.Docs["SaveContacts"].LoadXml("<section><contact-list version=\"3\"><buddy-lists><buddy-list id=\"1\" name=\"Friends\"/></buddy-lists>"
                + "<buddies><b i=\"88\" u=\"sip:888@im.example\" n=\"Bob\" l=\"1\" p=\"\" r=\"1\" o=\"1\" f=\"0\"/></buddies></contact-list></section>");
            User user = new User(pm);
            user.CurrentAccount = new UserAccounts.AccountData("900001");
            var done = new ManualResetEvent(false);
            user.RealtimeStatusChanged += (s, e) => { if (e.NewStatus == UserAccountStatus.OfflineWithLogin) done.Set(); };
            // An offline-mode sign-in needs no server. Its success shows as the status
            // OfflineWithLogin, which sets done.
            user.AsyncLogin(MainPresence.MainPresenceOfflineLogin, false);
            Assert.True(done.WaitOne(10000), "no sign-in from the local cache");
            // The buddy must come from the cached SaveContacts document. The main presence must
            // stay Offline, while AsLogon is still true.
            Assert.NotNull(user.ContactList.FindContact("sip:888@im.example"));
            Assert.Equal(MainPresence.Offline, user.Presence.MainPresence);
            Assert.True(user.AsLogon, "the tray's presence items are off in offline mode");
        }

        /// <summary>
        /// The sign-in's cached-password switch that cannot reach the server fails after its
        /// retries (it recursed until a stack overflow).
        /// </summary>
        [Fact]
        public void An_unreachable_password_switch_fails_after_its_retries()
        {
            User user = new User(null);
            ConnectionFactory.RegisterConnectionManager(new ConnectionManagerImp(user));
            XmlDocument config = new XmlDocument();
            config.LoadXml("<config><client-config version=\"1\"><item key=\"switch-pwd-cache-url\" value=\"http://127.0.0.1:1/ssi/switchpwd\"/></client-config></config>");
            user.Configuration.LoadSysSetting(config.DocumentElement);
            user.CurrentAccount = new UserAccounts.AccountData("900001");
            user.Password = "alice-pw";
            user.PasswordType = PasswordTypeEnum.Plain;

            Assert.False(new SwitchPwdCacheAction(user, null).Execute());
        }

        /// <summary>The cached profile as the program stores it: the personal node under the user's uri.</summary>
        class CachePm : MemoryPersistentManager, IPersistentManager
        {
            /// <summary>
            /// The class both hides LoadUserInfo with new and lists IPersistentManager again. Calls
            /// made through that interface therefore reach this method, and it hands the load
            /// delegate the personal node under UserInfo.
            /// </summary>
            public new void LoadUserInfo(PersistentDelegate load)
            {
                var doc = new System.Xml.XmlDocument();
                doc.LoadXml("<UserInfo uri=\"sip:900001@im.example\"><personal version=\"1\" nickname=\"Alice\"/></UserInfo>");
                load(doc.DocumentElement.FirstChild);
            }
        }
    }
}
