using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Xml;
using WelreTia;
using Xunit;
using Zenmevio.Base.Sipc;
using Zenmevio.Client;
using Zenmevio.Client.Base;
using ZenmevioServer;

namespace Zenmevio.Tests
{
    /// <summary>
    /// The local stand-in server (stubs/ZenmevioServer) on a free loopback port, driven with the
    /// program's own SIPC classes and ComputeAuthResponseV4, and through the comm layer's
    /// SocksSipConnection (TcpSipConnection, ConnectionManagerImp and the login actions are not in
    /// the build yet).
    /// </summary>
    public class ServerTests : IDisposable
    {
        readonly Server _server;
        readonly string _dir;
        readonly List<SipcClient> _clients = new List<SipcClient>();

        public ServerTests()
        {
            _dir = Path.GetDirectoryName(typeof(Server).Assembly.Location);
            // xUnit builds a new instance per test, so each test gets its own freshly started
            // server.
            _server = StandIn.NewServer();
            _server.Start();
        }

        public void Dispose()
        {
            // Clients are closed before the server is disposed.
            foreach (SipcClient c in _clients) c.Dispose();
            _server.Dispose();
        }

        /// <summary>
        /// The password digest is the hex SHA-1 of the UTF-8 password, used both as v4digest and as
        /// input to ComputeResponse.
        /// </summary>
        static string Sha1Hex(string text)
        {
            using (SHA1 sha = SHA1.Create())
                return ComputeAuthResponseV4.BinaryToHex(sha.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }

        string PublicKeyOfClientConfig()
        {
            // the template beside the server's sources (not copied here: it would become these tests' settings)
            string dir = _dir;
            while (!File.Exists(Path.Combine(dir, "stubs/ZenmevioServer/Client.config"))) dir = Path.GetDirectoryName(dir);
            XmlDocument doc = new XmlDocument();
            doc.Load(Path.Combine(dir, "stubs/ZenmevioServer/Client.config"));
            return ((XmlElement)doc.SelectSingleNode("//AppSettings/add[@key='PublicKey']")).GetAttribute("value");
        }

        HttpWebResponse Get(string url, string method = "GET", string body = null)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
            req.Method = method;
            // Without a CookieContainer the response's Cookies collection stays empty and
            // Cookies["ssic"] would be null.
            req.CookieContainer = new CookieContainer();
            if (body != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(body);
                using (Stream s = req.GetRequestStream()) s.Write(data, 0, data.Length);
            }
            // Error statuses throw WebException; its Response is returned so the 401 body can be
            // read.
            try { return (HttpWebResponse)req.GetResponse(); }
            catch (WebException ex) { return (HttpWebResponse)ex.Response; }
        }

        static XmlDocument ReadXml(HttpWebResponse rsp)
        {
            XmlDocument doc = new XmlDocument();
            using (rsp) using (Stream s = rsp.GetResponseStream()) doc.Load(s);
            return doc;
        }

        [Fact]
        public void NavigatorPointsAtItselfAndSignInChecksThePassword()
        {
            string http = "http://127.0.0.1:" + _server.Port;
            XmlDocument config = ReadXml(Get(http + "/nav/getsystemconfig.aspx", "POST",
                "<config><user mobile-no=\"13900000001\"/><client type=\"PC\" version=\"4.0.2510\" platform=\"W5.1\"/><servers version=\"0\"/></config>"));
            Assert.Equal("127.0.0.1:" + _server.Port, config.SelectSingleNode("config/servers/sipc-proxy").InnerText);
            string ssi = config.SelectSingleNode("config/servers/ssi-app-sign-in-v2").InnerText;
            Assert.Equal("4.0.2510", config.SelectSingleNode("config/ClientVersion").InnerText);

            // %3b is an encoded ';' that separates two domains. v4digest is the hex SHA-1 of the
            // password.
            HttpWebResponse ok = Get(ssi + "?mobileno=13900000001&domains=im.example%3bmail.example&v4digest-type=1&v4digest=" + Sha1Hex("alice-pw"));
            Assert.Equal(HttpStatusCode.OK, ok.StatusCode);
            Assert.False(string.IsNullOrEmpty(ok.Cookies["ssic"].Value));
            XmlDocument results = ReadXml(ok);
            Assert.Equal("200", results.SelectSingleNode("results/@status-code").Value);
            Assert.Equal("sip:900001@im.example", results.SelectSingleNode("results/user/@uri").Value);
            Assert.Equal("700001", results.SelectSingleNode("results/user/@user-id").Value);
            Assert.NotNull(results.SelectSingleNode("results/user/credentials/credential[@domain='im.example']/@c"));

            HttpWebResponse bad = Get(ssi + "?mobileno=13900000001&v4digest-type=1&v4digest=" + Sha1Hex("wrong"));
            Assert.Equal(401, (int)bad.StatusCode);
            Assert.Equal("401", ReadXml(bad).SelectSingleNode("results/@status-code").Value);
        }

        [Fact]
        public void RegistrationProvesTheServerAndReturnsTheContactList()
        {
            SipcClient alice = Connect();
            string cnonce = ComputeAuthResponseV4.GenNonce();
            SipcRequest reg1 = alice.Request("R", "900001", 1);
            reg1.AddHeader(new SipcCNHeader(cnonce));
            SipcResponse challenge = alice.Send(reg1);
            Assert.Equal(401, challenge.StatusCode);
            SipcWWWAuthenticateHeader w = challenge.WWWAuthenticate;
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(ComputeAuthResponseV4.ParsePublicKey(PublicKeyOfClientConfig()));
                // cnonce:key:nonce must verify against the public key in the client config, with
                // SHA-1. A reply not signed by the matching private key fails here.
                Assert.True(rsa.VerifyData(Encoding.UTF8.GetBytes(cnonce + ":" + w.Key + ":" + w.Nonce), new SHA1CryptoServiceProvider(), ComputeAuthResponseV4.HexToBinary(w.Signature)));
            }

            // A wrong password on REG2 gets 403, not another challenge.
            SipcRequest wrong = alice.Request("R", "900001", 2);
            wrong.AddHeader(new SipcAuthorizationHeader("Digest", "SHA1-sess-v4", ComputeAuthResponseV4.ComputeResponse(w.Key, Sha1Hex("wrong"), w.Nonce, ComputeAuthResponseV4.GenerateKey())));
            Assert.Equal(403, alice.Send(wrong).StatusCode);

            // A fresh REG1/REG2 on the same connection still succeeds after the refused attempt.
            XmlDocument list = SignIn(alice, "900001", "alice-pw");
            XmlNode contacts = list.SelectSingleNode("results/user-info/contact-list");
            Assert.Equal("1", contacts.Attributes["version"].Value);
            Assert.Equal(2, contacts.SelectNodes("buddy-lists/buddy-list").Count);
            Assert.Equal("sip:900002@im.example", contacts.SelectSingleNode("buddies/b[@i='700002']/@u").Value);
            Assert.Equal("Bob", contacts.SelectSingleNode("buddies/b[@i='700002']/@n").Value);
            Assert.Equal("Alice", list.SelectSingleNode("results/user-info/personal/@nickname").Value);
        }

        [Fact]
        public void MessagesAreRelayedPresencePushedAndKeptForTheOffline()
        {
            SipcClient alice = Connect();
            SignIn(alice, "900001", "alice-pw");
            SipcClient bob = Connect();
            SignIn(bob, "900002", "bob-pw");

            SipcRequest presence = alice.NextRequest("BN");
            Assert.Equal("PresenceV4", presence.Event.Value);
            XmlDocument events = new XmlDocument();
            events.LoadXml(presence.Body);
            // 400 is the basic presence value SignIn sends for Bob.
            Assert.Equal("400", events.SelectSingleNode("events/event/contacts/c[@id='700002']/pr/@b").Value);

            SipcRequest im = alice.Request("M", "900001", 1);
            im.AddHeader(new SipcToHeader("sip:900002@im.example"));
            im.AddHeader(new SipcContentTypeHeader("text/plain"));
            im.Body = "hello Bob";
            SipcResponse sent = alice.Send(im);
            Assert.Equal(200, sent.StatusCode);
            // The reply echoes To, which SipcClient.Send also matches on.
            Assert.Equal("sip:900002@im.example", sent.To.Value);
            SipcRequest got = bob.NextRequest("M");
            Assert.Equal("sip:900001@im.example", got.From.Value);
            Assert.Equal("hello Bob", got.Body);

            // Carol is not connected yet. The message is still accepted with 200 and kept, her
            // sign-in reports has-offline-message="1", and the test reads it after her SUB.
            SipcRequest toCarol = alice.Request("M", "900001", 1);
            toCarol.AddHeader(new SipcToHeader("sip:900003@im.example"));
            toCarol.Body = "see you, Carol";
            Assert.Equal(200, alice.Send(toCarol).StatusCode);
            SipcClient carol = Connect();
            XmlDocument reg = SignIn(carol, "900003", "carol-pw");
            Assert.Equal("1", reg.SelectSingleNode("results/user-info/@has-offline-message").Value);
            SipcRequest sub = carol.Request("SUB", "900003", 1);
            sub.AddHeader(new SipcEventHeader("PresenceV4"));
            sub.Body = "<args><subscription self=\"v4default;mail-count\" buddy=\"v4default\" version=\"0\"/></args>";
            Assert.Equal(200, carol.Send(sub).StatusCode);
            Assert.Equal("see you, Carol", carol.NextRequest("M").Body);

            SipcRequest sms = alice.Request("M", "900001", 1);
            sms.AddHeader(new SipcToHeader("sip:900002@im.example"));
            // An M carrying Event SendSMS is recorded in SentSms with the sender's sid.
            sms.AddHeader(new SipcEventHeader("SendSMS"));
            sms.Body = "by SMS";
            Assert.Equal(200, alice.Send(sms).StatusCode);
            Assert.Contains(_server.SentSms, s => s.FromSid == "900001" && s.Text == "by SMS");
        }

        [Fact]
        public void CommLayerConnectionRegistersAndGetsItsMessage()
        {
            // a SOCKS 5 hop in front of the server, as the client's SOCKS transport needs one
            TcpListener proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            new Thread(() => Relay(proxy.AcceptTcpClient())) { IsBackground = true }.Start();
            var asm = typeof(ISipConnection).Assembly;
            Type optionType = asm.GetType("Zenmevio.Client.CommLayer.SocksSipConnection.SocksSipConnectionOption");
            object option = Activator.CreateInstance(optionType, new object[] { "127.0.0.1", ((IPEndPoint)proxy.LocalEndpoint).Port, "u", "p" });
            // The relay speaks SOCKS 5 only.
            optionType.GetProperty("Ver").SetValue(option, Enum.ToObject(asm.GetType("Zenmevio.Client.CommLayer.SocksSipConnection.SocksVer"), 5));
            ISipConnection conn = (ISipConnection)Activator.CreateInstance(asm.GetType("Zenmevio.Client.CommLayer.SocksSipConnection.SocksSipConnection"), new object[] { null, option });
            try
            {
                var opened = new ManualResetEvent(false);
                var got = new BlockingCollection<SipRequest>();
                // Handlers are attached before Connect so the Connected transition cannot be
                // missed.
                conn.StateChanged += (s, e) => { if (e.NewState == ConnectionState.Connected) opened.Set(); };
                conn.RequestReceived += (s, e) => got.Add(e.Request);
                conn.Connect("127.0.0.1", _server.Port);
                Assert.True(opened.WaitOne(5000), "the connection did not open");

                // Both REG requests share one call id, with CSeq 1 then 2.
                long regCallId = conn.NextCallId();
                SipRequest reg1 = BobRequest(conn, "R", regCallId, 1);
                reg1.Message.AddHeader(new SipcCNHeader(ComputeAuthResponseV4.GenNonce()));
                SipResponse challenge = SendAndWait(conn, reg1);
                Assert.Equal(401, challenge.Message.StatusCode);
                SipcWWWAuthenticateHeader w = challenge.Message.WWWAuthenticate;
                SipRequest reg2 = BobRequest(conn, "R", regCallId, 2);
                reg2.Message.AddHeader(new SipcAuthorizationHeader("Digest", "SHA1-sess-v4", ComputeAuthResponseV4.ComputeResponse(w.Key, Sha1Hex("bob-pw"), w.Nonce, ComputeAuthResponseV4.GenerateKey())));
                SipResponse ok = SendAndWait(conn, reg2);
                Assert.Equal(200, ok.Message.StatusCode);
                Assert.Contains("u=\"sip:900001@im.example\"", ok.Message.Body);

                SipcClient alice = Connect();
                SignIn(alice, "900001", "alice-pw");
                SipcRequest im = alice.Request("M", "900001", 1);
                im.AddHeader(new SipcToHeader("sip:900002@im.example"));
                im.Body = "through the comm layer";
                Assert.Equal(200, alice.Send(im).StatusCode);
                SipRequest m;
                // Other requests, such as BN pushes, are skipped. If no M comes within 10 seconds,
                // m is null and the next line throws.
                while (got.TryTake(out m, 10000) && m.Message.Method != "M") { }
                Assert.Equal("through the comm layer", m.Message.Body);
                Assert.Equal("sip:900001@im.example", m.Message.From.Value);
            }
            finally
            {
                conn.Close();
                proxy.Stop();
            }
        }

        static SipRequest BobRequest(ISipConnection conn, string method, long callId, int cseq)
        {
            SipRequest req = new SipRequest(method, "im.example");
            req.Message.AddHeader(new SipcFromHeader("900002"));
            req.Message.AddHeader(new SipcCallIdHeader(callId));
            req.Message.AddHeader(new SipcCSeqHeader(cseq, method));
            return req;
        }

        static SipResponse SendAndWait(ISipConnection conn, SipRequest req)
        {
            var done = new ManualResetEvent(false);
            SipResponse final = null;
            // The handler is attached before Send so a fast reply is not lost.
            req.FinalResponseReceived += (s, e) => { final = e.Response; done.Set(); };
            conn.Send(req);
            Assert.True(done.WaitOne(10000), "no final reply to " + req.Message.Method);
            return final;
        }

        /// <summary>
        /// Answers a SOCKS 5 handshake (user and password) and then joins the two sockets.
        /// </summary>
        static void Relay(TcpClient client)
        {
            NetworkStream s = client.GetStream();
            byte[] b = new byte[512];
            // The greeting is version, method count, then the methods. Answering 5, 2 selects
            // user/password authentication.
            Read(s, b, 2); Read(s, b, b[1]);
            s.Write(new byte[] { 5, 2 }, 0, 2);
            // The sub-negotiation is version, user length, user, password length, password. Any
            // user and password are accepted, and 1, 0 reports success.
            Read(s, b, 2); Read(s, b, b[1]); Read(s, b, 1); Read(s, b, b[0]);
            s.Write(new byte[] { 1, 0 }, 0, 2);
            // The header read is VER, CMD, RSV, ATYP and the first address byte. With ATYP 1
            // (IPv4) three address bytes remain; otherwise that first byte is the name length.
            // Either way hl+2 more bytes are read, and b[hl], b[hl+1] end up as the port. The
            // requested host is ignored.
            Read(s, b, 5); int hl = b[3] == 1 ? 3 : b[4]; Read(s, b, hl + 2);   // IPv4 or name
            TcpClient server = new TcpClient();
            // The port is big-endian: bytes 0x1F, 0x90 give 8080. The relay always connects to
            // loopback.
            server.Connect(IPAddress.Loopback, b[hl] << 8 | b[hl + 1]);
            byte[] reply = { 5, 0, 0, 1, 127, 0, 0, 1, b[hl], b[hl + 1] };
            s.Write(reply, 0, reply.Length);
            // When one direction ends, Pump closes the other stream, which ends the opposite pump
            // too.
            new Thread(() => Pump(server.GetStream(), s)) { IsBackground = true }.Start();
            Pump(s, server.GetStream());
        }

        static void Read(NetworkStream s, byte[] b, int count)
        {
            for (int off = 0; off < count;)
            {
                int n = s.Read(b, off, count - off);
                // Read returns 0 once the peer closes. Throwing here keeps the loop from spinning
                // forever.
                if (n == 0) throw new IOException("closed");
                off += n;
            }
        }

        static void Pump(NetworkStream from, NetworkStream to)
        {
            byte[] buf = new byte[8192];
            try
            {
                int n;
                while ((n = from.Read(buf, 0, buf.Length)) > 0) to.Write(buf, 0, n);
            }
            catch (Exception) { }
            to.Close();
        }

        SipcClient Connect()
        {
            SipcClient c = new SipcClient(_server.Port);
            _clients.Add(c);
            return c;
        }

        /// <summary>
        /// REG1 and REG2 as SipCRegV4Action and SipcAuthV4Action send them; the REG2 reply's body.
        /// </summary>
        static XmlDocument SignIn(SipcClient c, string sid, string password)
        {
            SipcRequest reg1 = c.Request("R", sid, 1);
            reg1.AddHeader(new SipcCNHeader(ComputeAuthResponseV4.GenNonce()));
            SipcWWWAuthenticateHeader w = c.Send(reg1).WWWAuthenticate;
            SipcRequest reg2 = c.Request("R", sid, 2);
            reg2.AddHeader(new SipcAuthorizationHeader("Digest", "SHA1-sess-v4", ComputeAuthResponseV4.ComputeResponse(w.Key, Sha1Hex(password), w.Nonce, ComputeAuthResponseV4.GenerateKey())));
            reg2.Body = "<args><device machine-code=\"X\"/><caps value=\"1FF\"/><events value=\"7f\"/><user-info><personal version=\"0\" attributes=\"v4default\"/>"
                + "<custom-config version=\"0\"/><contact-list version=\"0\"  buddy-attributes=\"v4default\"/></user-info><presence><basic value=\"400\" desc=\"\"/></presence></args>";
            SipcResponse ok = c.Send(reg2);
            Assert.Equal(200, ok.StatusCode);
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(ok.Body);
            return doc;
        }

        /// <summary>
        /// A raw SIPC connection: a response is the one with its request's I, Q and T.
        /// </summary>
        class SipcClient : IDisposable
        {
            readonly TcpClient _tcp = new TcpClient();
            readonly SipcParser _parser = new SipcParser();
            readonly BlockingCollection<SipcResponse> _responses = new BlockingCollection<SipcResponse>();
            readonly BlockingCollection<SipcRequest> _requests = new BlockingCollection<SipcRequest>();
            long _callId;

            public SipcClient(int port)
            {
                _tcp.Connect(IPAddress.Loopback, port);
                // Separate queues let Send wait only for responses and NextRequest only for
                // requests.
                _parser.ResponseReceived += (s, r) => _responses.Add(r);
                _parser.RequestReceived += (s, r) => _requests.Add(r);
                new Thread(Read) { IsBackground = true }.Start();
            }

            void Read()
            {
                byte[] buf = new byte[8192];
                try
                {
                    int n;
                    while ((n = _tcp.GetStream().Read(buf, 0, buf.Length)) > 0) _parser.Parse(buf, 0, n);
                }
                catch (Exception) { }
            }

            public SipcRequest Request(string method, string sid, int cseq)
            {
                SipcRequest req = new SipcRequest(method, "im.example");
                req.AddHeader(new SipcFromHeader(sid));
                // R requests always use call id 1, so REG1 and REG2 share it. Other methods get 2,
                // 3, … because Interlocked.Increment returns 1 first and 1 is added.
                req.AddHeader(new SipcCallIdHeader(method == "R" ? 1 : Interlocked.Increment(ref _callId) + 1));
                req.AddHeader(new SipcCSeqHeader(cseq, method));
                return req;
            }

            public SipcResponse Send(SipcRequest req)
            {
                byte[] data = req.ToBinary();
                _tcp.GetStream().Write(data, 0, data.Length);
                SipcResponse rsp;
                while (_responses.TryTake(out rsp, 10000))
                {
                    // A reply must match call id, CSeq and To. Any response taken that does not
                    // match is discarded, not requeued.
                    if (rsp.CallId.CallId == req.CallId.CallId && rsp.CSeq.Value == req.CSeq.Value
                        && (rsp.To == null ? req.To == null : req.To != null && rsp.To.Value == req.To.Value)) return rsp;
                }
                throw new TimeoutException("no response to " + req.Method);
            }

            public SipcRequest NextRequest(string method)
            {
                SipcRequest req;
                // Requests of other methods are consumed and dropped while waiting.
                while (_requests.TryTake(out req, 10000))
                {
                    if (req.Method == method) return req;
                }
                throw new TimeoutException("no " + method + " came");
            }

            public void Dispose()
            {
                _tcp.Close();
            }
        }
    }
}
