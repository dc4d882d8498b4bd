using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using WelreTia;
using Xunit;
using Zenmevio.Base.Sipc;
using Zenmevio.Client;
using Zenmevio.Client.Base;
using Zenmevio.Client.CommLayer;
using Zenmevio.Common;
using ZenmevioServer;

namespace Zenmevio.Tests
{
    /// <summary>
    /// Sign-in and account jobs (A1, A3) on a User whose connection is the comm layer's
    /// TcpSipConnection, registered with the stand-in server.
    /// </summary>
    public class AccountJobTests : IDisposable
    {
        readonly Server _server;
        readonly List<ISipConnection> _conns = new List<ISipConnection>();

        public AccountJobTests()
        {
            string dir = Path.GetDirectoryName(typeof(Server).Assembly.Location);
            _server = new Server(AccountStore.Load(Path.Combine(dir, "accounts.xml")), File.ReadAllText(Path.Combine(dir, "server-key.xml")), 0);
            _server.LogWriter = null;
            _server.Start();
        }

        public void Dispose()
        {
            foreach (ISipConnection c in _conns) c.Close();
            _server.Dispose();
        }

        User SignIn(string sid, string password)
        {
            var asm = typeof(ConnectionManagerImp).Assembly;
            object option = Activator.CreateInstance(asm.GetType("Zenmevio.Client.CommLayer.TcpSipConnection.TcpSipConnectionOption"));
            ISipConnection conn = (ISipConnection)Activator.CreateInstance(asm.GetType("Zenmevio.Client.CommLayer.TcpSipConnection.TcpSipConnection"), new object[] { null, option });
            _conns.Add(conn);
            var opened = new ManualResetEvent(false);
            conn.StateChanged += (s, e) => { if (e.NewState == ConnectionState.Opened) opened.Set(); };
            conn.Connect("127.0.0.1", _server.Port);
            Assert.True(opened.WaitOne(5000), "the connection did not open");
            long callId = conn.NextCallId();
            SipRequest reg1 = Request(sid, callId, 1);
            reg1.Message.AddHeader(new SipcCNHeader(ComputeAuthResponseV4.GenNonce()));
            SipcWWWAuthenticateHeader w = Wait(conn, reg1).Message.WWWAuthenticate;
            string hash;
            using (SHA1 sha = SHA1.Create()) hash = ComputeAuthResponseV4.BinaryToHex(sha.ComputeHash(Encoding.UTF8.GetBytes(password)));
            SipRequest reg2 = Request(sid, callId, 2);
            reg2.Message.AddHeader(new SipcAuthorizationHeader("Digest", "SHA1-sess-v4", ComputeAuthResponseV4.ComputeResponse(w.Key, hash, w.Nonce, ComputeAuthResponseV4.GenerateKey())));
            Assert.Equal(200, Wait(conn, reg2).Message.StatusCode);
            User user = new User(null);
            user.Uri = new IicUri("sip:" + sid + "@im.example");
            user.SipConnection = conn;
            user.Status = UserAccountStatus.Login;
            return user;
        }

        static SipRequest Request(string sid, long callId, int cseq)
        {
            SipRequest req = new SipRequest("R", "im.example");
            req.Message.AddHeader(new SipcFromHeader(sid));
            req.Message.AddHeader(new SipcCallIdHeader(callId));
            req.Message.AddHeader(new SipcCSeqHeader(cseq, "R"));
            return req;
        }

        static SipResponse Wait(ISipConnection conn, SipRequest req)
        {
            var done = new ManualResetEvent(false);
            SipResponse final = null;
            req.FinalResponseReceived += (s, e) => { final = e.Response; done.Set(); };
            conn.Send(req);
            Assert.True(done.WaitOne(10000), "no final reply to " + req.Message.Method);
            return final;
        }

        [Fact]
        public void A1_a_connection_the_server_drops_starts_the_reconnect()
        {
            User alice = SignIn("900001", "alice-pw");
            var lost = new ManualResetEvent(false);
            alice.RealtimeStatusChanged += (s, e) => { if (e.NewStatus == UserAccountStatus.WaitForLosting) lost.Set(); };
            _server.Dispose();
            Assert.True(lost.WaitOne(10000), "the lost connection was not noticed");
        }

        [Fact]
        public void A3_another_account_signs_in_without_the_previous_accounts_credential()
        {
            User user = new User(null);
            user.Initialize(13900000001, "alice-pw", null, PasswordTypeEnum.Plain);
            user.LastSsiCredential = "ssic-of-alice";
            user.Initialize(13900000001, "alice-pw", null, PasswordTypeEnum.Plain);
            Assert.Equal("ssic-of-alice", user.LastSsiCredential);
            user.Initialize(13900000003, "carol-pw", null, PasswordTypeEnum.Plain);
            Assert.Equal(string.Empty, user.LastSsiCredential);
        }
    }
}
