/*
 * Drives the client's connection classes over real sockets on loopback. A TcpListener on a free
 * port plays first a SOCKS 5 proxy, answering the handshake step by step in Accept. It then plays
 * the SIPC server, reading the client's requests with a parser and writing raw reply text back.
 * The connection classes are created by name through reflection on the client assembly, so each
 * test can pick SOCKS, plain TCP, the registering connection or the HTTP tunnel. Tests wait on
 * state and response events with timeouts, since the connections report asynchronously. One test
 * checks the send window's timing on its own.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;
using Zenmevio.Base.Sipc;
using Zenmevio.Client;
using Zenmevio.Client.Base;
using Zenmevio.Client.CommLayer;

namespace Zenmevio.Tests
{
    /// <summary>
    /// Runs the connection layer against a listener on this machine that plays a SOCKS 5 proxy
    /// (user name and password) and then the SIPC server behind it.
    /// </summary>
    public class CommLayerTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port; the tests read it back from LocalEndpoint.
        /// </summary>
        readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// What the proxy side read during the handshake, in order, compared as a whole by the
        /// first request test.
        /// </summary>
        readonly List<string> _seen = new List<string>();
        /// <summary>
        /// The connection under test. It is the SOCKS one built in the constructor unless a test
        /// replaces it.
        /// </summary>
        ISipConnection _conn;
        /// <summary>
        /// Server end of the accepted socket; it stays null until a test accepts, hence the check
        /// in Dispose.
        /// </summary>
        TcpClient _server;

        public CommLayerTests()
        {
            _listener.Start();
            var asm = typeof(SipConnectionException).Assembly;
            Type optionType = asm.GetType("Zenmevio.Client.CommLayer.SocksSipConnection.SocksSipConnectionOption");
            // The option carries the proxy's host, the listener's port, and the user name and
            // password that Accept must read back.
            object option = Activator.CreateInstance(optionType, new object[] { "127.0.0.1", ((IPEndPoint)_listener.LocalEndpoint).Port, "alice", "secret" });
            // SOCKS 5 only, so a refusal is not tried again as SOCKS 4.
            optionType.GetProperty("Ver").SetValue(option, Enum.ToObject(asm.GetType("Zenmevio.Client.CommLayer.SocksSipConnection.SocksVer"), 5));
            // Built with a null first argument and the option; it does not connect until a test
            // calls Connect.
            _conn = (ISipConnection)Activator.CreateInstance(asm.GetType("Zenmevio.Client.CommLayer.SocksSipConnection.SocksSipConnection"), new object[] { null, option });
        }

        public void Dispose()
        {
            _conn.Close();
            if (_server != null) _server.Close();
            _listener.Stop();
        }

        /// <summary>
        /// Read may return fewer bytes than asked for, so it loops until count bytes have arrived.
        /// A 0 read means the client closed, and it throws instead of spinning.
        /// </summary>
        static void ReadExactly(NetworkStream s, byte[] b, int count)
        {
            int off = 0;
            while (off < count)
            {
                int n = s.Read(b, off, count - off);
                if (n == 0) throw new Exception("closed");
                off += n;
            }
        }

        /// <summary>
        /// Accepts the client and answers its SOCKS 5 handshake, granting the connect if allow.
        /// </summary>
        void Accept(bool allow)
        {
            // Connect must return before the proxy says anything, because every answer below is
            // written after it on this same thread.
            _conn.Connect("sipc.example", 8080);
            _server = _listener.AcceptTcpClient();
            // Reads time out after 5 s instead of hanging when the client sends less than
            // expected.
            _server.ReceiveTimeout = 5000;
            NetworkStream s = _server.GetStream();
            byte[] b = new byte[512];
            // The greeting is two bytes whose second gives the number of offered methods, followed
            // by that many method bytes; only the count is recorded.
            ReadExactly(s, b, 2); int n = b[1]; ReadExactly(s, b, n);
            _seen.Add("methods:" + n);
            // Chooses user-name-and-password authentication, so the client's credentials must come
            // next.
            s.Write(new byte[] { 5, 2 }, 0, 2);
            // The credentials are a version byte and the user name's length, then the name, then
            // one length byte and the password.
            ReadExactly(s, b, 2); int ul = b[1]; ReadExactly(s, b, ul); string user = Encoding.UTF8.GetString(b, 0, ul);
            ReadExactly(s, b, 1); int pl = b[0]; ReadExactly(s, b, pl);
            _seen.Add(user + "/" + Encoding.UTF8.GetString(b, 0, pl));
            // Accepts the credentials, so the client goes on to its connect request.
            s.Write(new byte[] { 1, 0 }, 0, 2);
            // The connect request is five bytes whose last gives the host name's length, then the
            // name and a two-byte port. Port 8080 arrives high byte first as 31 and 144, and 31 <<
            // 8 | 144 gives 8080, recorded as "sipc.example:8080".
            ReadExactly(s, b, 5); int hl = b[4]; ReadExactly(s, b, hl + 2);
            _seen.Add(Encoding.ASCII.GetString(b, 0, hl) + ":" + (b[hl] << 8 | b[hl + 1]));
            // Only the second byte depends on allow (0 when granted, 5 when not); the remaining
            // bytes stay the same either way.
            byte[] reply = { 5, (byte)(allow ? 0 : 5), 0, 1, 127, 0, 0, 1, 0x1F, 0x90 };
            s.Write(reply, 0, reply.Length);
        }

        void Open()
        {
            var opened = new ManualResetEvent(false);
            // Subscribed before Accept, so the change to Connected cannot be missed.
            _conn.StateChanged += (s, e) => { if (e.NewState == ConnectionState.Connected) opened.Set(); };
            Accept(true);
            Assert.True(opened.WaitOne(5000), "the connection did not open");
        }

        SipcRequest ReadRequest()
        {
            // The parser is local, so anything left over after the request is discarded with it
            // and never leaks into the next call.
            var parser = new SipcParser();
            SipcRequest got = null;
            parser.RequestReceived += (s, r) => got = r;
            var buf = new byte[4096];
            while (got == null)
            {
                int n = _server.GetStream().Read(buf, 0, buf.Length);
                // A 0 read means the client closed before a whole request arrived.
                Assert.True(n > 0, "the client closed");
                parser.Parse(buf, 0, n);
            }
            return got;
        }

        void Write(string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            _server.GetStream().Write(b, 0, b.Length);
            // Pauses 50 ms after each write, so the pieces tend to reach the client as separate
            // reads.
            Thread.Sleep(50);
        }

        [Fact]
        public void Request_goes_out_through_the_proxy_and_its_split_reply_comes_back_to_it()
        {
            Open();
            // The client must offer two methods, send the configured credentials, and ask for the
            // target host and port given to Connect.
            Assert.Equal(new[] { "methods:2", "alice/secret", "sipc.example:8080" }, _seen);

            var req = new SipRequest("S", "im.example");
            req.Message.AddHeader(new SipcFromHeader("100001"));
            // The call id comes from the connection, and the reply must quote the same id.
            req.Message.AddHeader(new SipcCallIdHeader(_conn.NextCallId()));
            req.Message.AddHeader(new SipcCSeqHeader(1, "S"));
            req.Message.AddHeader(new SipcEventHeader("GetContactInfoV4"));
            req.Message.Body = "<args><contact uri=\"sip:2@im.example\"/></args>";
            var done = new ManualResetEvent(false);
            SipResponse final = null;
            req.FinalResponseReceived += (s, e) => { final = e.Response; done.Set(); };
            _conn.Send(req);

            // ReadRequest returns once the whole request has come through the tunnel.
            SipcRequest onWire = ReadRequest();
            Assert.Equal("S", onWire.Method);
            Assert.Equal("GetContactInfoV4", onWire.Event.Value);
            Assert.Equal(req.Message.Body, onWire.Body);

            // The body comes as a 188 part, a heartbeat, then the final 200 split inside its body.
            string ids = "I: " + onWire.CallId.Value + "\r\nQ: 1 S\r\n";
            // L counts body bytes: "<results><conta" is 15 of them, and the CRLF that follows is
            // the heartbeat between the two replies.
            Write("SIPC/4.0 188 Part\r\n" + ids + "L: 15\r\n\r\n<results><conta\r\n");
            // "ct n=\"好\"" is 10 bytes in UTF-8, because 好 takes three, so 12 are still owed;
            // "/></results>" supplies exactly 12, and 10 + 12 = 22.
            Write("SIPC/4.0 200 OK\r\n" + ids + "L: 22\r\n\r\nct n=\"好\"");
            // Waits 300 ms to show that the 200 is held back until its body is complete.
            Assert.False(done.WaitOne(300), "the final reply came before its whole body");
            Write("/></results>");
            Assert.True(done.WaitOne(5000), "no final reply");
            Assert.True(final.IsOK);
            // The final response must point at the very request object that was sent. Its body
            // must join the 188 part and both halves of the 200.
            Assert.Same(req, final.Request);
            Assert.Equal("<results><contact n=\"好\"/></results>", final.Message.Body);
        }

        [Fact]
        public void Request_from_the_server_is_handed_up_and_a_stray_reply_is_dropped()
        {
            Open();
            var got = new ManualResetEvent(false);
            SipRequest incoming = null;
            _conn.RequestReceived += (s, e) => { incoming = e.Request; got.Set(); };

            var bn = new SipcRequest("BN", "100001");
            bn.AddHeader(new SipcCallIdHeader(5));
            bn.AddHeader(new SipcCSeqHeader(1, "BN"));
            bn.AddHeader(new SipcEventHeader("PresenceV4"));
            bn.Body = "<events></events>";
            // A 200 for call id 99, which no request here sent, is followed in the same write by a
            // BN request. The reply must be dropped and the request still parsed out of the same
            // bytes.
            Write("SIPC/4.0 200 OK\r\nI: 99\r\nQ: 1 S\r\n\r\n" + bn.ToString());
            Assert.True(got.WaitOne(5000), "the server's request was not handed up");
            Assert.Equal("BN", incoming.Message.Method);
            Assert.Equal("PresenceV4", incoming.Message.Event.Value);
            Assert.Equal("<events></events>", incoming.Message.Body);
            // The stray reply must not have closed the connection.
            Assert.Equal(ConnectionState.Connected, _conn.State);
        }

        [Fact]
        public void Reply_that_carries_only_the_call_id_reaches_its_request()
        {
            Open();
            var req = new SipRequest("S", "im.example");
            req.Message.AddHeader(new SipcCallIdHeader(7));
            req.Message.AddHeader(new SipcCSeqHeader(1, "S"));
            var done = new ManualResetEvent(false);
            req.FinalResponseReceived += (s, e) => done.Set();
            _conn.Send(req);
            ReadRequest();
            Write("SIPC/4.0 200 OK\r\nI: 7\r\n\r\n");
            Assert.True(done.WaitOne(5000), "the reply without a CSeq was not matched to its request");
        }

        [Fact]
        public void Garbage_from_the_server_closes_the_connection()
        {
            Open();
            var closed = new ManualResetEvent(false);
            _conn.StateChanged += (s, e) => { if (e.NewState == ConnectionState.Disconnected) closed.Set(); };
            // The first line is neither a request line nor a status line, and the connection must
            // go Disconnected.
            Write("HELLO WORLD\r\n\r\n");
            Assert.True(closed.WaitOne(5000), "the connection stayed open");
        }

        [Fact]
        public void Proxy_that_refuses_the_server_fails_the_connect()
        {
            var failed = new ManualResetEvent(false);
            FailedEventArgs why = null;
            // Subscribed before Accept, so a failure raised during the handshake is not missed.
            _conn.ConnectFailed += (s, e) => { why = e; failed.Set(); };
            Accept(false);
            Assert.True(failed.WaitOne(5000), "no failure reported");
            Assert.IsAssignableFrom<SipConnectionException>(why.FailedException);
            // The error code is read through reflection and compared by its name.
            Assert.Equal("ConnectToServerError", why.FailedException.GetType().GetProperty("ErrorCode").GetValue(why.FailedException).ToString());
            Assert.NotEqual(ConnectionState.Connected, _conn.State);
        }
        [Fact]
        public void Tcp_transport_carries_a_request_and_its_reply_and_closes_when_the_server_does()
        {
            var asm = typeof(ConnectionManagerImp).Assembly;
            object option = Activator.CreateInstance(asm.GetType("Zenmevio.Client.CommLayer.TcpSipConnection.TcpSipConnectionOption"));
            // Replaces the SOCKS connection built in the constructor; Dispose closes this one
            // instead.
            _conn = (ISipConnection)Activator.CreateInstance(asm.GetType("Zenmevio.Client.CommLayer.TcpSipConnection.TcpSipConnection"), new object[] { null, option });
            Assert.Equal(SipConnectionType.TCP, _conn.ConnectionType);
            var opened = new ManualResetEvent(false);
            var closed = new ManualResetEvent(false);
            // This transport reports Opened and Closed, not Connected and Disconnected.
            _conn.StateChanged += (s, e) =>
            {
                if (e.NewState == ConnectionState.Opened) opened.Set();
                if (e.NewState == ConnectionState.Closed) closed.Set();
            };
            // Connects straight to the listener, with no proxy handshake to answer.
            _conn.Connect("127.0.0.1", ((IPEndPoint)_listener.LocalEndpoint).Port);
            _server = _listener.AcceptTcpClient();
            _server.ReceiveTimeout = 5000;
            Assert.True(opened.WaitOne(5000), "the connection did not open");

            var req = new SipRequest("R", "im.example");
            req.Message.AddHeader(new SipcCallIdHeader(_conn.NextCallId()));
            req.Message.AddHeader(new SipcCSeqHeader(1, "R"));
            var done = new ManualResetEvent(false);
            SipResponse final = null;
            req.FinalResponseReceived += (s, e) => { final = e.Response; done.Set(); };
            _conn.Send(req);
            SipcRequest onWire = ReadRequest();
            // The 401 is built from the request read off the wire, so its ids match. It must still
            // count as the request's final response.
            Write(new SipcResponse(401, "Unauthoried", onWire).ToString());
            Assert.True(done.WaitOne(5000), "no final reply");
            Assert.Equal(401, final.Message.StatusCode);

            // Closing the server end must move the connection to Closed.
            _server.Close();
            Assert.True(closed.WaitOne(5000), "the connection stayed open after the server closed");
        }

        [Fact]
        public void Transport_that_opens_but_cannot_register_fails_the_connect()
        {
            var asm = typeof(ConnectionManagerImp).Assembly;
            object option = Activator.CreateInstance(asm.GetType("Zenmevio.Client.CommLayer.TcpSipConnection.TcpSipConnectionOption"));
            // no user to register for: the registration step throws once TCP is open
            _conn = (ISipConnection)Activator.CreateInstance(asm.GetType("Zenmevio.Client.CommLayer.SipConnectionImp"), new object[] { null });
            // The TCP transport is registered by type together with its option; Connect then opens
            // TCP and goes on to the registration step.
            _conn.GetType().GetMethod("RegisterConnectionType").Invoke(_conn, new object[] { asm.GetType("Zenmevio.Client.CommLayer.TcpSipConnection.TcpSipConnection"), option });
            var failed = new ManualResetEvent(false);
            _conn.ConnectFailed += (s, e) => failed.Set();
            // Connect runs on a task because it may block until it ends, and the test thread has
            // to stay free to accept the socket.
            var connect = System.Threading.Tasks.Task.Run(() => _conn.Connect("127.0.0.1", ((IPEndPoint)_listener.LocalEndpoint).Port));
            _server = _listener.AcceptTcpClient();
            // The connect must end within 10 s instead of hanging after the failure.
            Assert.True(connect.Wait(10000), "the connect did not end");
            Assert.True(failed.WaitOne(5000), "no failure reported");
            Assert.NotEqual(ConnectionState.Connected, _conn.State);
        }

        [Fact]
        public void Send_window_refusals_do_not_keep_the_window_shut()
        {
            // Two sends in two seconds: the refused tries at 0.5 s must not hold it shut at 2.1 s.
            Type type = typeof(ConnectionManagerImp).Assembly.GetType("Zenmevio.Client.CommLayer.SendWindow");
            object window = Activator.CreateInstance(type, new object[] { 2000, 2 });
            // Type.EmptyTypes picks the parameterless overload of CanSendNow.
            Func<bool> canSend = () => (bool)type.GetMethod("CanSendNow", Type.EmptyTypes).Invoke(window, null);
            // Two sends at once must both fit.
            Assert.True(canSend() && canSend());
            Thread.Sleep(500);
            // Both tries must be refused; || would only stop early if the first one passed.
            Assert.False(canSend() || canSend());
            Thread.Sleep(1600);
            // At 0 s two sends fill the window. At 0.5 s both tries are refused. At about 2.1 s
            // the first two sends are over 2000 ms old, so two more fit and a third is refused.
            Assert.True(canSend() && canSend(), "refused tries kept the window shut");
            Assert.False(canSend());
        }

        [Fact]
        public void Http_tunnel_sends_what_was_given_it_while_opening_and_fails_it_once_closed()
        {
            ZenmevioServer.Server server = StandIn.NewServer();
            server.Start();
            // The current logger is saved so finally can put it back.
            var logger = Zenmevio.Client.Utils.ClientLogger.Logger;
            // A connection manager over a fresh user is registered for the tunnel's lifetime and
            // removed in finally.
            ConnectionFactory.RegisterConnectionManager(new ConnectionManagerImp(new WelreTia.User(new MemoryPersistentManager())));
            try
            {
                // the program's start sets the logger, which the tunnel asks before each POST
                Zenmevio.Client.Utils.ClientLogger.Logger = new ClientLoggerTests.RecordingLogger();
                var asm = typeof(ConnectionManagerImp).Assembly;
                object option = Activator.CreateInstance(asm.GetType("Zenmevio.Client.CommLayer.HttpSipConnection.HttpSipConnectionOption"));
                // The tunnel address points at the test server; the property name is used as it
                // stands.
                option.GetType().GetProperty("HttpTurnal").SetValue(option, "http://127.0.0.1:" + server.Port + "/ht/s.aspx");
                _conn = (ISipConnection)Activator.CreateInstance(asm.GetType("Zenmevio.Client.CommLayer.HttpSipConnection.HttpSipConnection"), new object[] { null, option });
                var opened = new AutoResetEvent(false);
                var closed = new AutoResetEvent(false);
                _conn.StateChanged += (s, e) =>
                {
                    if (e.NewState == ConnectionState.Connected) opened.Set();
                    if (e.NewState == ConnectionState.Disconnected) closed.Set();
                };
                // The request is sent right after Connect, while the tunnel is still opening, so
                // it must be held and sent once the tunnel is open.
                _conn.Connect("sipc.example", 8080);
                var req = new SipRequest("S", "im.example");
                req.Message.AddHeader(new SipcCallIdHeader(_conn.NextCallId()));
                req.Message.AddHeader(new SipcCSeqHeader(1, "S"));
                var done = new ManualResetEvent(false);
                req.FinalResponseReceived += (s, e) => done.Set();
                _conn.Send(req);
                Assert.True(opened.WaitOne(10000), "the tunnel did not open");
                // A final response can only come if the held request went out after the open.
                Assert.True(done.WaitOne(10000), "the request given while opening never went out");

                // After Close, the state must reach Disconnected before the late send.
                _conn.Close();
                Assert.True(closed.WaitOne(10000), "the tunnel did not close");
                // once closed, a send is reported failed rather than left in the queue
                var late = new SipRequest("S", "im.example");
                late.Message.AddHeader(new SipcCallIdHeader(_conn.NextCallId()));
                late.Message.AddHeader(new SipcCSeqHeader(2, "S"));
                var lateFailed = new ManualResetEvent(false);
                late.SendMessageFailed += (s, e) => lateFailed.Set();
                // A send after the close must raise SendMessageFailed rather than sit unsent.
                _conn.Send(late);
                Assert.True(lateFailed.WaitOne(5000), "a send after the close was neither sent nor reported");
            }
            finally
            {
                // Restores the logger and the global manager even when an assertion fails.
                Zenmevio.Client.Utils.ClientLogger.Logger = logger;
                ConnectionFactory.RegisterConnectionManager(null);
                // Closing again here also covers runs that failed before the close above.
                _conn.Close();
                server.Dispose();
            }
        }
    }
}
