/*
 * Tests the sign-in cryptography, stored settings and the User object. The ComputeAuthResponseV4
 * tests play the server with RSACryptoServiceProvider: the server signs and the client verifies
 * with a key rebuilt from hex, then the client encrypts a reply that the server decrypts and
 * splits into nonce, digest and AES key. Other tests cover the older digest, RandomEncryptor, XML
 * round trips of network and system settings, registration reply parsing, password hashing,
 * credential lookup, status events, and SIP traffic over FakeConnection, where Answer injects a
 * server reply through reflection. MemoryPersistentManager holds each saved section as an
 * XmlDocument so a load sees what the matching save wrote.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using WelreTia;
using Xunit;
using Zenmevio.Client;
using Zenmevio.Common;

namespace Zenmevio.Tests
{
    public class RegistrationAndSettingsTests
    {
        // the server's key as FixedClientSetting.PublicKey and the 401's key hold it: hex modulus + "010001"
        internal static string HexKey(RSAParameters p)
        {
            // For a 1024-bit key the modulus is 128 bytes, or 256 hex characters, followed by the
            // 6 exponent characters: 262 in all.
            return ComputeAuthResponseV4.BinaryToHex(p.Modulus) + ComputeAuthResponseV4.BinaryToHex(p.Exponent);
        }

        [Fact]
        public void Reg1_accepts_the_servers_signature_of_cnonce_key_and_nonce()
        {
            using (RSACryptoServiceProvider server = new RSACryptoServiceProvider(1024))
            {
                string publicKey = HexKey(server.ExportParameters(false));
                string cnonce = ComputeAuthResponseV4.GenNonce();
                // The signed text joins cnonce, key and nonce with colons in that order.
                byte[] signed = Encoding.UTF8.GetBytes(cnonce + ":KEY:NONCE");
                // SignData with SHA1 produces a PKCS#1 v1.5 signature over the UTF-8 bytes, sent
                // as hex.
                string signature = ComputeAuthResponseV4.BinaryToHex(server.SignData(signed, SHA1.Create()));

                using (RSACryptoServiceProvider client = new RSACryptoServiceProvider())
                {
                    // The client has only the hex string, so verification depends on
                    // ParsePublicKey rebuilding the same modulus and exponent.
                    client.ImportParameters(ComputeAuthResponseV4.ParsePublicKey(publicKey));
                    Assert.True(client.VerifyData(signed, SHA1.Create(), ComputeAuthResponseV4.HexToBinary(signature)));
                    // Changing only the last field breaks verification, so the signature covers
                    // all three parts.
                    Assert.False(client.VerifyData(Encoding.UTF8.GetBytes(cnonce + ":KEY:OTHER"), SHA1.Create(), ComputeAuthResponseV4.HexToBinary(signature)));
                }
            }
        }

        [Fact]
        public void Reg2_response_decrypts_to_nonce_digest_and_aes_key()
        {
            using (RSACryptoServiceProvider session = new RSACryptoServiceProvider(1024))
            {
                // A 40-hex-character password is taken as an existing 20-byte SHA-1 digest and is
                // placed in the reply unchanged.
                string digest = "0123456789ABCDEF0123456789ABCDEF01234567";
                string aesKey = ComputeAuthResponseV4.GenerateKey();
                string response = ComputeAuthResponseV4.ComputeResponse(HexKey(session.ExportParameters(false)), digest, "N0NCE", aesKey);

                // Passing false selects PKCS#1 v1.5 padding, so this decrypts only if the response
                // was encrypted the same way.
                byte[] plain = session.Decrypt(ComputeAuthResponseV4.HexToBinary(response), false);
                // The plaintext layout is nonce bytes, then the 20-byte digest, then the 32-byte
                // key: "N0NCE" fills bytes 0-4, the digest 5-24 and the key 25-56, 57 bytes in
                // all.
                Assert.Equal("N0NCE", Encoding.UTF8.GetString(plain, 0, 5));
                Assert.Equal(digest, ComputeAuthResponseV4.BinaryToHex(SubArray(plain, 5, 20)));
                Assert.Equal(aesKey, ComputeAuthResponseV4.BinaryToHex(SubArray(plain, 25, 32)));
            }
        }

        [Fact]
        public void Reg2_response_hashes_a_password_that_is_not_a_digest()
        {
            using (RSACryptoServiceProvider session = new RSACryptoServiceProvider(1024))
            {
                // "secret" is not 40 hex characters, so it is SHA-1 hashed first, and the one-byte
                // nonce "N" puts the digest at offset 1.
                string response = ComputeAuthResponseV4.ComputeResponse(HexKey(session.ExportParameters(false)), "secret", "N", ComputeAuthResponseV4.GenerateKey());
                byte[] plain = session.Decrypt(ComputeAuthResponseV4.HexToBinary(response), false);
                byte[] expected = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes("secret"));
                Assert.Equal(expected, SubArray(plain, 1, 20));
            }
        }

        [Fact]
        public void Keys_and_nonces_are_fresh_hex_and_a_short_key_is_refused()
        {
            Assert.NotEqual(ComputeAuthResponseV4.GenNonce(), ComputeAuthResponseV4.GenNonce());
            // 64 hex characters is the 32-byte AES key seen in the reply layout.
            Assert.Equal(64, ComputeAuthResponseV4.GenerateKey().Length);
            // "010001" holds only an exponent and no modulus, so it is refused.
            Assert.Throws<ArgumentException>(() => ComputeAuthResponseV4.ParsePublicKey("010001"));
            // An odd number of hex digits cannot form whole bytes.
            Assert.Throws<FormatException>(() => ComputeAuthResponseV4.HexToBinary("ABC"));
        }

        [Fact]
        public void Old_registration_digest_depends_on_password_and_algorithm()
        {
            // The last argument picks SHA-1 (true, 40 hex characters for 20 bytes) or MD5 (false,
            // 32 for 16 bytes).
            ComputeAuthResponse sha = new ComputeAuthResponse("123", "pw", "im.example", "n", true);
            ComputeAuthResponse md5 = new ComputeAuthResponse("123", "pw", "im.example", "n", false);
            Assert.Equal(40, sha.ComputeResponse().Length);
            Assert.Equal(32, md5.ComputeResponse().Length);
            // Repeated calls on one instance match, so its cnonce stays fixed for that instance.
            Assert.Equal(sha.ComputeResponse(), sha.ComputeResponse());
            // Each instance draws its own cnonce.
            Assert.NotEqual(sha.GetCNonce(), md5.GetCNonce());
        }

        [Fact]
        public void Saved_password_is_kept_encrypted_and_only_its_encryptor_reads_it()
        {
            // One instance both encrypts and decrypts, since the key belongs to the instance.
            RandomEncryptor enc = new RandomEncryptor();
            string cipher = enc.Encrypt("my password");
            Assert.NotEqual("my password", cipher);
            Assert.Equal("my password", enc.Decrypt(cipher));
            // An empty string is passed through instead of being encrypted.
            Assert.Equal(string.Empty, enc.Encrypt(string.Empty));
            // another encryptor's key does not read it back: mostly its padding is refused, but about
            // one wrong key in 256 leaves valid padding over other bytes
            string other = null;
            try
            {
                // A fresh instance has a different key, so this either throws and leaves other
                // null, or returns wrong text.
                other = new RandomEncryptor().Decrypt(cipher);
            }
            catch (CryptographicException)
            {
            }
            Assert.NotEqual("my password", other);
        }

        [Fact]
        public void Network_setting_survives_the_window_settings_file()
        {
            // NetworkSetting.Instance is shared across the process, so this test ends by setting
            // its flags again.
            NetworkSetting ns = NetworkSetting.Instance;
            ns.UseDirect = false;
            ns.UseHttpProxy = true;
            ns.UseIeProxy = false;
            ns.HttpProxy.ServerUri = "proxy.local";
            ns.HttpProxy.ServerPort = 8080;
            XmlDocument doc = new XmlDocument();
            // The XML snapshot is taken before the values are disturbed, so LoadXml must bring
            // back the proxy settings.
            doc.LoadXml(ns.ToWndXml());

            int changes = 0;
            EventHandler counter = delegate { changes++; };
            ns.Changed += counter;
            try
            {
                ns.UseDirect = true;
                ns.HttpProxy.ServerPort = 1;
                ns.LoadXml(doc.DocumentElement);
            }
            finally
            {
                // Removing the handler in finally keeps the shared instance from holding this
                // test's delegate.
                ns.Changed -= counter;
            }
            Assert.True(changes > 0);
            Assert.False(ns.UseDirect);
            Assert.True(ns.UseHttpProxy);
            Assert.False(ns.UseIeProxy);
            Assert.Equal("proxy.local", ns.HttpProxy.ServerUri);
            Assert.Equal(8080, ns.HttpProxy.ServerPort);
            // The shared instance is left with direct connection and IE proxy on rather than this
            // test's proxy settings.
            ns.UseDirect = true;
            ns.UseHttpProxy = false;
            ns.UseIeProxy = true;
        }

        [Fact]
        public void Server_addresses_with_an_ampersand_survive_the_system_settings_file()
        {
            User user = new User(new MemoryPersistentManager());
            XmlDocument config = new XmlDocument();
            // The &amp; escapes are read as plain "&", so the round trip shows that saving escapes
            // them again and the file still parses.
            config.LoadXml("<config><servers version=\"1\"><portal>http://portal.example/?a=1&amp;b=2</portal></servers>"
                + "<http-applications version=\"1\"><weather-info-url>http://weather.example/?c=1&amp;d=2</weather-info-url></http-applications></config>");
            user.Configuration.LoadSysSetting(config.DocumentElement);
            user.Configuration.SaveSysCfg();
            // The values are cleared before reloading, so the assertions can only pass through the
            // saved section.
            user.Configuration.ClearSysCfg();
            user.Configuration.LoadSysCfg();
            Assert.Equal("http://portal.example/?a=1&b=2", user.Configuration.SystemSetting.ServerUriSetting.UriPortal);
            Assert.Equal("http://weather.example/?c=1&d=2", user.Configuration.SystemSetting.UriGetWeatherReport);
        }

        /// <summary>
        /// Copies count bytes from offset; Buffer.BlockCopy throws if the range runs past the
        /// array.
        /// </summary>
        private static byte[] SubArray(byte[] data, int offset, int count)
        {
            byte[] r = new byte[count];
            Buffer.BlockCopy(data, offset, r, 0, count);
            return r;
        }

        [Fact]
        public void Registration_reply_gives_versions_presence_result_and_offline_messages()
        {
            XmlDocument doc = new XmlDocument();
            // An empty permission-version reads as INVALID_VALUE, and presence result "204" counts
            // as presence set.
            doc.LoadXml("<results><user-info personal-info-version=\"3\" contact-version=\"7\" permission-version=\"\"/>"
                + "<presence result=\"204\"/></results>");
            Reg2Result r = new Reg2Result();
            r.LoadFromXml(doc);
            Assert.Equal("3", r.PersonalInfoVer);
            Assert.Equal("7", r.ContactVer);
            Assert.Equal(Reg2Result.INVALID_VALUE, r.PermissionVer);
            Assert.True(r.IsSetPresenceOK);
            Assert.True(r.HasOfflineMessage); // no has-offline-message: fetch anyway

            // The same Reg2Result is reused: contact-version is missing this time and reads
            // INVALID_VALUE, so values from the earlier load are not kept, and presence result
            // "ok" is not success.
            doc.LoadXml("<results><user-info has-offline-message=\"0\"/><presence result=\"ok\"/></results>");
            r.LoadFromXml(doc);
            Assert.False(r.HasOfflineMessage);
            Assert.False(r.IsSetPresenceOK);
            Assert.Equal(Reg2Result.INVALID_VALUE, r.ContactVer);
        }

        /// <summary>
        /// Upper-case hex with no separators, for example { 0xAB, 0x01 } gives "AB01".
        /// </summary>
        private static string Hex(byte[] b) { return BitConverter.ToString(b).Replace("-", string.Empty); }

        [Fact]
        public void V4_password_digest_is_salted_with_the_user_id_and_can_be_finished_later()
        {
            User user = new User(null);
            byte[] pw = Encoding.UTF8.GetBytes("secret");
            // With an empty user id the result is just the upper-case hex SHA-1 of the password
            // bytes.
            string first = user.HashPasswordV4(string.Empty, pw);
            Assert.Equal(Hex(SHA1.Create().ComputeHash(pw)), first);
            string salted = user.HashPasswordV4("12345", pw);
            Assert.NotEqual(first, salted);
            Assert.NotEqual(salted, user.HashPasswordV4("54321", pw));
            // DoHashPasswordV4 salts an unsalted hex digest with the id, giving the same value as
            // hashing from the raw password, so only the digest needs keeping until the id is
            // known.
            Assert.Equal(salted, user.DoHashPasswordV4("12345", first));
            // An empty id leaves the digest unchanged.
            Assert.Equal(first, user.DoHashPasswordV4(string.Empty, first));
        }

        [Fact]
        public void Credential_of_a_url_or_uri_is_that_of_its_domain()
        {
            User user = new User(null);
            user.Credentials["im.example"] = "IM";
            user.Credentials["portal.im.example"] = "PORTAL";
            user.SsiCredential = "SSIC";
            // A sip URI is matched by the domain after "@".
            Assert.Equal("IM", user.GetCredential("sip:123@im.example", true));
            Assert.Equal("PORTAL", user.GetCredential("http://www.portal.im.example/page"));
            Assert.Equal("SSIC", user.GetCredential("http://other.example/", true));    // held: no new SSI sign-in
            // A domain with no entry falls back to SsiCredential whether or not the second
            // argument is given.
            Assert.Equal("SSIC", user.GetCredential("http://other.example/"));
        }

        [Fact]
        public void Status_change_is_told_at_once_and_login_time_is_kept()
        {
            User user = new User(null);
            UserSatusChangedEventArgs seen = null;
            user.RealtimeStatusChanged += delegate(object s, UserSatusChangedEventArgs e) { seen = e; };
            // The event fires synchronously inside the setter, so seen is already set at the next
            // line.
            user.Status = Zenmevio.Client.UserAccountStatus.Login;
            Assert.NotNull(seen);
            Assert.Equal(Zenmevio.Client.UserAccountStatus.Login, seen.NewStatus);
            Assert.True(user.AsLogon);
            Assert.NotEqual(DateTime.MinValue, user.LoginTime);
        }

        [Fact]
        public void Requests_without_a_connection_fail_at_once()
        {
            User user = new User(null);
            // Sid becomes the From value of new requests, and the request URI is
            // User.DefaultDomain.
            user.Sid = 123;
            Zenmevio.Client.Base.SipRequest req = user.CreateSipRequest("S");
            Assert.Equal("123", req.Message.From.Value);
            Assert.Equal(User.DefaultDomain, req.Message.Uri);
            bool failed = false;
            req.SendMessageFailed += delegate { failed = true; };
            // No SipConnection is set, so SendMessageFailed is raised before SendSipMessage
            // returns.
            user.SendSipMessage(req);
            Assert.True(failed);
        }

        private class FakeConnection : Zenmevio.Client.Base.ISipConnection
        {
            public readonly System.Collections.Generic.List<Zenmevio.Client.Base.SipMessageBase> Sent = new System.Collections.Generic.List<Zenmevio.Client.Base.SipMessageBase>();
            /// <summary>
            /// One counter serves both NextCallId and Receive, so call ids never repeat within one
            /// fake.
            /// </summary>
            private long _callId;
            public object Context { get { return null; } }
            public long CurrentAdapterSpeed { get { return 0; } }
            public System.Net.IPEndPoint LocalEndPoint { get { return null; } }
            public System.Net.IPEndPoint RemoteEndPoint { get { return null; } }
            public Zenmevio.Client.Base.ConnectionState State { get { return Zenmevio.Client.Base.ConnectionState.Connected; } }
            public void ReConnect() { }
            public void Connect(string host, int port) { }
            public void Close() { }
            public void Dispose() { }
            public void Send(Zenmevio.Client.Base.SipMessageBase msg) { Sent.Add(msg); }
            public long NextCallId() { return ++_callId; }
            public event EventHandler<Zenmevio.Client.Base.SipRequestReceivedEventArgs> RequestReceived;
            public event EventHandler<Zenmevio.Client.Base.SipValidateEventArgs> Validate { add { } remove { } }
            public event EventHandler<Zenmevio.Client.Base.SendFailedEventArgs> SendFailed { add { } remove { } }
            public event EventHandler<Zenmevio.Client.Base.FailedEventArgs> ConnectFailed { add { } remove { } }
            public event EventHandler<Zenmevio.Client.Base.StateChangedEventArgs> StateChanged { add { } remove { } }
            public Zenmevio.Client.SipConnectionType ConnectionType { get { return Zenmevio.Client.SipConnectionType.Tcp; } }
            public bool IsForConversationConnection { get; set; }
            /// <summary>
            /// Builds a minimal SIPC request (call id, CSeq 1, Event "Test") and hands it to the
            /// user as if it came from the server.
            /// </summary>
            public void Receive(string method)
            {
                Zenmevio.Base.Sipc.SipcRequest r = new Zenmevio.Base.Sipc.SipcRequest(method, "im.example");
                r.AddHeader(new Zenmevio.Base.Sipc.SipcCallIdHeader(++_callId));
                r.AddHeader(new Zenmevio.Base.Sipc.SipcCSeqHeader(1, method));
                r.AddHeader(new Zenmevio.Base.Sipc.SipcEventHeader("Test"));
                if (RequestReceived != null) RequestReceived(this, new Zenmevio.Client.Base.SipRequestReceivedEventArgs(new Zenmevio.Client.Base.SipRequest(r)));
            }
        }

        [Fact]
        public void Incoming_notifies_and_requests_reach_their_own_listeners()
        {
            User user = new User(null);
            FakeConnection conn = new FakeConnection();
            // Assigning the connection is what hooks the user to RequestReceived.
            user.SipConnection = conn;
            System.Collections.Generic.List<string> notifies = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<string> requests = new System.Collections.Generic.List<string>();
            user.SipNotifyReceived += delegate(object s, Zenmevio.Client.Base.SipRequestReceivedEventArgs e) { notifies.Add(e.Request.Message.Method); };
            user.SipRequestReceived += delegate(object s, Zenmevio.Client.Base.SipRequestReceivedEventArgs e) { requests.Add(e.Request.Message.Method); };
            conn.Receive("BN");
            conn.Receive("N");
            conn.Receive("M");
            conn.Receive("I");
            Assert.Equal(new[] { "BN", "N" }, notifies.ToArray());
            Assert.Equal(new[] { "M", "I" }, requests.ToArray());

            user.SendSipMessage(user.CreateSipRequest("S"));
            Assert.Single(conn.Sent);
            // Clearing SipConnection unhooks the user, so the later M is not counted and requests
            // stays at 2.
            user.SipConnection = null;
            conn.Receive("M");
            Assert.Equal(2, requests.Count);
        }

        /// <summary>
        /// Simulates the server's final reply: it builds a response with the given code, reason
        /// "OK" whatever the code, and body, then calls the request's private
        /// RaiseFinalResponseReceived on the calling thread.
        /// </summary>
        private static void Answer(Zenmevio.Client.Base.SipMessageBase sent, int code, string body)
        {
            Zenmevio.Client.Base.SipRequest req = (Zenmevio.Client.Base.SipRequest)sent;
            Zenmevio.Client.Base.SipResponse rsp = new Zenmevio.Client.Base.SipResponse(code, "OK", req);
            rsp.Message.Body = body;
            // If the method is renamed, GetMethod returns null and the call fails with
            // NullReferenceException.
            typeof(Zenmevio.Client.Base.SipRequest).GetMethod("RaiseFinalResponseReceived",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(req, new object[] { new Zenmevio.Client.Base.SipResponseReceivedEventArgs(rsp) });
        }

        [Fact]
        public void Registration_answered_401_ends_the_sign_in_step()
        {
            User user = new User(null);
            FakeConnection conn = new FakeConnection();
            user.SipConnection = conn;
            using (RSACryptoServiceProvider session = new RSACryptoServiceProvider(1024))
            {
                // The session key is needed only as a hex string in the challenge header, so it is
                // disposed right away.
                user.Reg1ResultV4.AuthenticateHeader = new Zenmevio.Base.Sipc.SipcWWWAuthenticateHeader(
                    "Digest algorithm=\"SHA1-sess-v4\",nonce=\"N1\",key=\"" + HexKey(session.ExportParameters(false)) + "\",signature=\"S1\"");
            }
            // A 40-hex-character password is taken as a ready digest, as in the reply-layout test.
            user.Password = "0123456789ABCDEF0123456789ABCDEF01234567";
            // Execute blocks until a reply comes, so it runs on a worker thread while this thread
            // plays the server.
            System.Threading.Tasks.Task<bool> step = System.Threading.Tasks.Task.Run(() => new SipcAuthV4Action(user, null).Execute());
            // The wait lasts up to 5 seconds for the registration to be sent before a reply is
            // injected.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => conn.Sent.Count > 0, 5000), "no registration sent");
            // A 401 reply makes Execute return false instead of waiting on.
            Answer(conn.Sent[0], 401, string.Empty);
            Assert.True(step.Wait(5000), "the step still waits");
            Assert.False(step.Result);
        }

        [Fact]
        public void Setting_a_default_ring_back_tone_reports_the_services_code_with_the_tone()
        {
            User user = new User(null);
            FakeConnection conn = new FakeConnection();
            user.SipConnection = conn;
            CrbtToBuddy tone = new CrbtToBuddy();
            tone.ToneCode = "600902000006889432";
            ZenmevioErrorEventArgs err = null;
            bool ok = false;
            // One operation object serves all three calls, so its handlers stay attached
            // throughout.
            AsyncBizOperation op = new AsyncBizOperation();
            op.ZenmevioError += delegate(object s, ZenmevioErrorEventArgs e) { err = e; };
            op.Successed += delegate { ok = true; };

            user.Presence.AsyncSetDefaultCrbtToBuddy(tone, op);
            // The request is sent synchronously, so it is already in Sent.
            Zenmevio.Client.Base.SipRequest sent = (Zenmevio.Client.Base.SipRequest)conn.Sent[0];
            Assert.Contains("tone-code=\"600902000006889432\"", sent.Message.Body);
            // The status is 200, but the body code 506 maps to Crbt_SetCrbtToBuddy_NotOwn,
            // Successed is not raised, and the tone is passed as the error context.
            Answer(sent, 200, "<results code=\"506\"/>");
            Assert.False(ok);
            Assert.Equal(ZenmevioErrorCode.Crbt_SetCrbtToBuddy_NotOwn, err.ErrorType);
            Assert.Same(tone, err.Context);

            // err is reset so the next assertion shows that the second call reported no error.
            err = null;
            user.Presence.AsyncSetDefaultCrbtToBuddy(tone, op);
            // A 200 with an empty body counts as success.
            Answer(conn.Sent[1], 200, string.Empty);
            Assert.True(ok);
            Assert.Null(err);

            // A tone with no ToneCode is rejected before sending: Sent stays at 2 and NoCrbt is
            // reported at once.
            user.Presence.AsyncSetDefaultCrbtToBuddy(new CrbtToBuddy(), op);
            Assert.Equal(2, conn.Sent.Count);
            Assert.Equal(ZenmevioErrorCode.Crbt_SetCrbtToBuddy_NoCrbt, err.ErrorType);
        }

        [Fact]
        public void Registration_reply_fills_profile_contacts_score_services_and_credentials()
        {
            User user = new User(new MemoryPersistentManager());
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<results><user-info>"
                + "<personal version=\"5\" nickname=\"Nick\" impresa=\"hello\" user-id=\"77\"/>"
                + "<contact-list version=\"3\"><buddy-lists><buddy-list id=\"1\" name=\"Friends\"/></buddy-lists>"
                + "<buddies><b i=\"88\" u=\"sip:888@im.example\" n=\"Bob\" l=\"1\" p=\"\" r=\"1\" o=\"1\" f=\"0\"/></buddies></contact-list>"
                + "<score value=\"120\" level=\"2\" level-score=\"100\"/>"
                + "<services version=\"2\"><service id=\"sms\" name=\"SMS\" desc=\"\" subscribed=\"1\"/></services>"
                + "</user-info><credentials><credential domain=\"portal.im.example\" c=\"TOKEN\"/></credentials></results>");
            // The loaded reply must be parsed by the private ParseUserInfoNode, called here with
            // true, before the profile, contacts, score, services and credentials are filled.
            user.Reg2ResultV4.LoadReg2ResultV4(doc.FirstChild);
            typeof(User).GetMethod("ParseUserInfoNode", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(user, new object[] { true });

            Assert.Equal("Nick", user.PersonalInfo.Nickname.Value);
            Assert.Equal("hello", user.PersonalInfo.MoodPhrase.Value);
            Assert.Equal("5", user.PersonalInfo.Version);
            // Buddies use short attribute names and are found by their u URI.
            Contact bob = user.ContactList.FindContact("sip:888@im.example");
            Assert.NotNull(bob);
            Assert.Equal("Bob", bob.DisplayName);
            Assert.Equal(120, user.ScoreInfo.ScoreValue);
            Assert.Equal(2, user.ScoreInfo.ScoreLevel);
            Assert.True(user.SubscribedServices["sms"].Subscribed);
            Assert.Equal("2", user.ServiceVersion);
            // The credential comes from the credentials element, not from the Credentials
            // dictionary set by hand.
            Assert.Equal("TOKEN", user.GetCredential("http://portal.im.example/x", true));
        }

        /// <summary>
        /// Calls a non-public instance method by name; an overloaded name would make GetMethod
        /// throw AmbiguousMatchException.
        /// </summary>
        private static object CallInternal(PersonalGroupManager target, string name, params object[] args)
        {
            return typeof(PersonalGroupManager).GetMethod(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(target, args);
        }

        [Fact]
        public void Group_list_cache_keeps_group_details_and_member_roles()
        {
            MemoryPersistentManager pm = new MemoryPersistentManager();
            User user = new User(pm);
            user.Sid = 1;
            PersonalGroupManager mgr = user.PersonalGroupManager;
            // PersonalGroup has a non-public constructor, so it is created through Activator with
            // instance binding flags.
            PersonalGroup group = (PersonalGroup)Activator.CreateInstance(typeof(PersonalGroup),
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null,
                new object[] { user, "sip:PG1@im.example" }, null);
            XmlDocument g = new XmlDocument();
            // The assertions below expect valid-type 3 to read back as NeedValidate.
            g.LoadXml("<group uri=\"sip:PG1@im.example\" name=\"Team\" category=\"3\" valid-type=\"3\" enable-searched=\"1\" attributes-version=\"9\" member-count=\"2\"/>");
            CallInternal(mgr, "LoadGroupInfoFromXmlNode", group, g.DocumentElement);
            user.PersonalGroups.Add(group);
            PersonalGroupMember member = new PersonalGroupMember(user, "sip:7@im.example", group);
            XmlDocument m = new XmlDocument();
            // The assertions below expect identity 2 to read back as Manager.
            m.LoadXml("<member uri=\"sip:7@im.example\" nickname=\"Inner\" iicnickname=\"Nick\" identity=\"2\" user-id=\"77\"/>");
            CallInternal(mgr, "LoadMemberInfoFromXmlNode", m.DocumentElement, member);
            group.Members.Add(member);

            // Saving writes the "SavePersonalGroups" section in memory, and clearing the list
            // first means the load must rebuild the groups from that section.
            CallInternal(mgr, "SavePersonalGroupsToLocal");
            user.PersonalGroups.Clear();
            CallInternal(mgr, "LoadPersonalGroupsFromLocal");

            PersonalGroup cached = user.PersonalGroups["sip:PG1@im.example"];
            Assert.Equal("Team", (string)cached.GroupInfo.Name);
            Assert.Equal(PersonalGroupValidateType.NeedValidate, cached.GroupInfo.ValidateType.Value);
            Assert.Single(cached.Members);
            Assert.Equal(UserIdentity.Manager, cached.Members["sip:7@im.example"].GroupMemeberInfo.GroupUserIdentity.Value);
        }
    }

    /// <summary>IPersistentManager keeping each section in memory (load reads what save wrote).</summary>
    internal class MemoryPersistentManager : IPersistentManager
    {
        /// <summary>
        /// Every directory property returns this one fixed temp path, and the class itself writes
        /// nothing there.
        /// </summary>
        private readonly string _dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "memory-pm");
        /// <summary>
        /// Each key is the name of a Save method, and each Load method uses its matching Save name,
        /// so both share one document.
        /// </summary>
        public readonly Dictionary<string, XmlDocument> Docs = new Dictionary<string, XmlDocument>();
        /// <summary>
        /// On first use of a key this creates an empty &lt;section/&gt; document, then passes its
        /// root element to the delegate, which writes or reads it in place.
        /// </summary>
        private void Run(string key, PersistentDelegate d)
        {
            XmlDocument doc;
            if (!Docs.TryGetValue(key, out doc)) { doc = new XmlDocument(); doc.LoadXml("<section/>"); Docs[key] = doc; }
            d(doc.DocumentElement);
        }
        public string TempDir { get { return _dir; }  }
        public string BaseDirForPortrait { get { return _dir; }  }
        public string BaseDirForMyUsedPortrait { get { return _dir; }  }
        public string BaseDirForGroupPortrait { get { return _dir; }  }
        public string BaseDirForHistory { get { return _dir; } set { } }
        public string BaseDirForZenmevio { get { return _dir; }  }
        public string BaseDirForWindows { get { return _dir; }  }
        public string UserId { get { return _dir; }  }
        public string BaseDirForCurrentPortrait { get { return _dir; }  }
        public void TransferToInternalID(long sid, string internalID) { }
        public void LoadById(string userId) { }
        public void DelById(string userId) { }
        public void DelPermissionById(string userId) { }
        public void DelUserInfoById(string userId) { }
        public void DelUserCfgById(string userId) { }
        public void DelContactsInfoById(string userId) { }
        public void DelChatHistoryById(string userId) { }
        public void DelPortraitsById(string userId) { }
        public void DelPluginsCfgById(string userId) { }
        public void SaveSystemConfig(PersistentDelegate save) { Run("SaveSystemConfig", save); }
        public void LoadSystemConfig(PersistentDelegate load) { Run("SaveSystemConfig", load); }
        public void LoadAccountsData(PersistentDelegate load) { Run("SaveAccountsData", load); }
        public void SaveLocalAccountsData(PersistentDelegate save) { Run("SaveLocalAccountsData", save); }
        public void LoadWindowsUserCfg(PersistentDelegate load) { Run("SaveWindowsUserCfg", load); }
        public void SaveWindowsUserCfg(PersistentDelegate save) { Run("SaveWindowsUserCfg", save); }
        public void SaveZenmevioUserConfig(PersistentDelegate save) { Run("SaveZenmevioUserConfig", save); }
        public void LoadZenmevioUserConfig(PersistentDelegate load) { Run("SaveZenmevioUserConfig", load); }
        public void SaveUserInfo(PersistentDelegate save) { Run("SaveUserInfo", save); }
        public void LoadUserInfo(PersistentDelegate load) { Run("SaveUserInfo", load); }
        public void SaveContacts(PersistentDelegate save) { Run("SaveContacts", save); }
        public void LoadContacts(PersistentDelegate load) { Run("SaveContacts", load); }
        public void SaveRecentBuddies(PersistentDelegate save) { Run("SaveRecentBuddies", save); }
        public void LoadRecentBuddies(PersistentDelegate load) { Run("SaveRecentBuddies", load); }
        public void LoadPermissions(PersistentDelegate load) { Run("SavePermissions", load); }
        public void SavePermissions(PersistentDelegate save) { Run("SavePermissions", save); }
        public void SaveScheduleSmses(PersistentDelegate save) { Run("SaveScheduleSmses", save); }
        public void LoadScheduleSmses(PersistentDelegate load) { Run("SaveScheduleSmses", load); }
        public void SaveAddressBookData(PersistentDelegate save) { Run("SaveAddressBookData", save); }
        public void LoadAddressBookData(PersistentDelegate load) { Run("SaveAddressBookData", load); }
        public void LoadSubscribedServiceInfos(PersistentDelegate load) { Run("SaveSubscribedServiceInfos", load); }
        public void SavePhonebookData(PersistentDelegate save) { Run("SavePhonebookData", save); }
        public void LoadPhonebookData(PersistentDelegate load) { Run("SavePhonebookData", load); }
        public void SaveSubscribedServiceInfos(PersistentDelegate save) { Run("SaveSubscribedServiceInfos", save); }
        /// <summary>
        /// The plugin name is not part of the key, so all plugins share one section.
        /// </summary>
        public void SavePluginData(string pluginName, PersistentDelegate save) { Run("SavePluginData", save); }
        public void LoadPluginData(string pluginName, PersistentDelegate load) { Run("SavePluginData", load); }
        /// <summary>
        /// Portraits are never stored: saving returns false and loading returns null with crc 0.
        /// </summary>
        public bool SavePortrait(IicUri uri, Image portrait, int crc) { return false; }
        public Image LoadPortrait(IicUri uri, out int crc) { crc = 0; return null; }
        public Image LoadPortrait(string internalID, out int crc) { crc = 0; return null; }
        public void LoadPersonalGroupCategorys(PersistentDelegate load) { Run("SavePersonalGroupCategorys", load); }
        public void SavePersonalGroupCategorys(PersistentDelegate save) { Run("SavePersonalGroupCategorys", save); }
        public void LoadPersonalGroups(PersistentDelegate load) { Run("SavePersonalGroups", load); }
        public void SavePersonalGroups(PersistentDelegate save) { Run("SavePersonalGroups", save); }
        public void SaveSoldetiaData(string info, string filePath) { }
    }
}
