// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// One TCP port on 127.0.0.1 takes both HTTP (the first line ends in HTTP/1.x) and SIPC (the
// client's TCP transport), one thread a connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using WelreTia;

namespace ZenmevioServer
{
    /// <summary>
    /// An SMS the server took (it sends none).
    /// </summary>
    public class SmsRecord
    {
        public string FromSid;
        public string To;
        public string Event;
        public string Text;
    }

    public partial class Server : IDisposable
    {
        public readonly AccountStore Store;
        public int Port { get; private set; }
        public TextWriter LogWriter = Console.Out;
        public readonly List<SmsRecord> SentSms = new List<SmsRecord>();

        private readonly RSACryptoServiceProvider _signKey;
        private readonly RSACryptoServiceProvider _sessionKey;
        private readonly string _sessionKeyHex;
        private TcpListener _listener;
        private readonly List<Session> _sessions = new List<Session>();
        private readonly Dictionary<Account, Session> _online = new Dictionary<Account, Session>();
        private readonly Dictionary<Account, List<SipcRequestData>> _offline = new Dictionary<Account, List<SipcRequestData>>();
        private int _callId = 100000;
        // message ids go on from the clock, so a restarted server repeats none the clients keep
        // (their history stores a message id once)
        private long _messageId = DateTime.UtcNow.Ticks;

        /// <summary>
        /// keyXml: the RSA private key (RSAKeyValue XML) whose public half is the client's PublicKey.
        /// </summary>
        public Server(AccountStore store, string keyXml, int port)
        {
            Store = store;
            Port = port;
            _signKey = new RSACryptoServiceProvider();
            _signKey.FromXmlString(keyXml.Substring(keyXml.IndexOf("<RSAKeyValue", StringComparison.Ordinal)));
            _sessionKey = new RSACryptoServiceProvider(1024);
            RSAParameters p = _sessionKey.ExportParameters(false);
            _sessionKeyHex = ComputeAuthResponseV4.BinaryToHex(p.Modulus) + ComputeAuthResponseV4.BinaryToHex(p.Exponent).PadLeft(6, '0');
        }

        /// <summary>
        /// Listens on 127.0.0.1; a port of 0 takes a free one, then Port tells which.
        /// </summary>
        public void Start()
        {
            _listener = new TcpListener(IPAddress.Loopback, Port);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            Thread t = new Thread(AcceptLoop);
            t.IsBackground = true;
            t.Start();
        }

        public void Dispose()
        {
            if (_listener != null)
            {
                _listener.Stop();
            }
            lock (_sessions)
            {
                foreach (Session s in _sessions.ToArray())
                {
                    s.Close();
                }
            }
        }

        internal void Log(string text)
        {
            TextWriter w = LogWriter;
            if (w != null)
            {
                lock (w)
                {
                    w.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + text);
                }
            }
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                Thread t = new Thread(() => Serve(client));
                t.IsBackground = true;
                t.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                MemoryStream first = new MemoryStream();
                byte[] chunk = new byte[8192];
                string line = null;
                while (line == null)
                {
                    int n = stream.Read(chunk, 0, chunk.Length);
                    if (n <= 0)
                    {
                        client.Close();
                        return;
                    }
                    first.Write(chunk, 0, n);
                    string text = Encoding.ASCII.GetString(first.GetBuffer(), 0, (int)first.Length).TrimStart('\r', '\n');
                    int eol = text.IndexOf("\r\n", StringComparison.Ordinal);
                    if (eol >= 0)
                    {
                        line = text.Substring(0, eol);
                    }
                }
                if (line.EndsWith(" HTTP/1.1", StringComparison.Ordinal) || line.EndsWith(" HTTP/1.0", StringComparison.Ordinal))
                {
                    using (client)
                    {
                        ServeHttp(stream, first);
                    }
                    return;
                }
                Session session = new Session(this, stream);
                lock (_sessions)
                {
                    _sessions.Add(session);
                }
                session.Run(first.ToArray());
            }
            catch (Exception ex)
            {
                Log("connection ended: " + ex.Message);
                client.Close();
            }
        }

        internal void SessionClosed(Session session)
        {
            lock (_sessions)
            {
                _sessions.Remove(session);
            }
            Account account = session.Account;
            if (account != null && session.Registered)
            {
                session.LeaveChats();
                lock (_online)
                {
                    Session current;
                    if (!_online.TryGetValue(account, out current) || current != session)
                    {
                        return;
                    }
                    _online.Remove(account);
                }
                account.Presence = 0;
                Log(account.Sid + " signed out");
                PushPresenceToWatchers(account);
            }
        }

        internal Session OnlineSession(Account account)
        {
            lock (_online)
            {
                Session s;
                return _online.TryGetValue(account, out s) ? s : null;
            }
        }

        internal long NextCallId()
        {
            return Interlocked.Increment(ref _callId);
        }

        private readonly Dictionary<string, long[]> _pairs = new Dictionary<string, long[]>();

        /// <summary>
        /// The Call-ID and next CSeq for messages from one user to another: one Call-ID a pair, so
        /// the receiver's client puts them all in the conversation the first one opened.
        /// </summary>
        internal long[] PairCallId(Account from, Account to)
        {
            lock (_pairs)
            {
                long[] pair;
                if (!_pairs.TryGetValue(from.Sid + ">" + to.Sid, out pair))
                {
                    _pairs[from.Sid + ">" + to.Sid] = pair = new long[] { NextCallId(), 0 };
                }
                pair[1]++;
                return new long[] { pair[0], pair[1] };
            }
        }

        internal string NextMessageId()
        {
            return Interlocked.Increment(ref _messageId).ToString();
        }

        /// <summary>
        /// REG1 proof: RSA-SHA1 of "cnonce:key:nonce" with the server key, in hex.
        /// </summary>
        internal string Sign(string cnonce, string nonce)
        {
            byte[] data = Encoding.UTF8.GetBytes(cnonce + ":" + _sessionKeyHex + ":" + nonce);
            return ComputeAuthResponseV4.BinaryToHex(_signKey.SignData(data, new SHA1CryptoServiceProvider()));
        }

        internal string SessionKeyHex
        {
            get { return _sessionKeyHex; }
        }

        /// <summary>
        /// Undoes ComputeAuthResponseV4.ComputeResponse; null when it can't be decrypted.
        /// </summary>
        internal byte[] DecryptResponse(string response)
        {
            try
            {
                lock (_sessionKey)
                {
                    return _sessionKey.Decrypt(ComputeAuthResponseV4.HexToBinary(response), false);
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        internal void SetOnline(Account account, Session session)
        {
            Session old;
            lock (_online)
            {
                _online.TryGetValue(account, out old);
                _online[account] = session;
            }
            if (old != null && old != session)
            {
                old.Close();
            }
        }

        /// <summary>
        /// Hands a message to the user now, or keeps it until they sign in.
        /// </summary>
        internal void Deliver(Account to, SipcRequestData message)
        {
            Session s = OnlineSession(to);
            if (s != null)
            {
                s.Send(message.Build(this, to));
                return;
            }
            lock (_offline)
            {
                List<SipcRequestData> list;
                if (!_offline.TryGetValue(to, out list))
                {
                    _offline[to] = list = new List<SipcRequestData>();
                }
                list.Add(message);
            }
            Log("kept for " + to.Sid + " (offline)");
            // a signed-out user who has not paused it gets the message on the phone by SMS
            string pause;
            TimeSpan span;
            if (to.Personal.TryGetValue("sms-online-status", out pause) && TimeSpan.TryParse(pause, out span) && span <= TimeSpan.Zero)
            {
                RecordSms(new SmsRecord { FromSid = message.From, To = to.MobileNo, Event = "after-sign-out", Text = message.Body });
            }
        }

        internal bool HasOffline(Account account)
        {
            lock (_offline)
            {
                return _offline.ContainsKey(account);
            }
        }

        internal void DeliverOffline(Account account, Session session)
        {
            List<SipcRequestData> list;
            lock (_offline)
            {
                if (!_offline.TryGetValue(account, out list))
                {
                    return;
                }
                _offline.Remove(account);
            }
            foreach (SipcRequestData m in list)
            {
                session.Send(m.Build(this, account));
            }
        }

        /// <summary>
        /// Tells every signed-in user who has this account as a buddy its presence.
        /// </summary>
        internal void PushPresenceToWatchers(Account account)
        {
            List<KeyValuePair<Account, Session>> online;
            lock (_online)
            {
                online = new List<KeyValuePair<Account, Session>>(_online);
            }
            foreach (KeyValuePair<Account, Session> kv in online)
            {
                if (kv.Key != account && kv.Key.FindBuddy(account) != null)
                {
                    kv.Value.SendPresence(new Account[] { account });
                }
            }
            PushGroupPresence(account);
        }

        /// <summary>
        /// The account's new presence goes to the other signed-in members of each of its personal
        /// groups as a PGMemberPresenceChanged notice (LoadGroupsPresenceChangedXmlNode reads it).
        /// </summary>
        internal void PushGroupPresence(Account account)
        {
            List<KeyValuePair<Account, Session>> online;
            lock (_online)
            {
                online = new List<KeyValuePair<Account, Session>>(_online);
            }
            List<PersonalGroup> groups;
            lock (Store.Groups)
            {
                groups = Store.Groups.FindAll(g => g.Members.Contains(account));
            }
            foreach (PersonalGroup g in groups)
            {
                string body = string.Format("<events><event type=\"PGMemberPresenceChanged\"><group uri=\"{0}\"><member uri=\"{1}\" state=\"{2}\"/></group></event></events>",
                    g.Uri(Store.Domain), account.Uri(Store.Domain), account.Presence);
                foreach (KeyValuePair<Account, Session> kv in online)
                {
                    if (kv.Key != account && g.Members.Contains(kv.Key))
                    {
                        Deliver(kv.Key, new SipcRequestData { Method = "BN", Event = "PGGroup", Body = body });
                    }
                }
            }
        }

        internal void RecordSms(SmsRecord sms)
        {
            lock (SentSms)
            {
                SentSms.Add(sms);
            }
            Log("SMS " + sms.Event + " from " + sms.FromSid + " to " + sms.To + ": " + sms.Text);
        }
    }

    /// <summary>
    /// A server request waiting to be sent, made for its receiver when it goes out.
    /// </summary>
    public class SipcRequestData
    {
        public string Method = "M";
        public string From;
        public string ContentType;
        public string Event;
        public string Source;
        public string Nickname;
        public string Body;
        public long CallId;
        public int CSeq = 1;
        public string Date = DateTime.UtcNow.ToString("r");
        public string MessageId;

        internal Zenmevio.Base.Sipc.SipcRequest Build(Server server, Account to)
        {
            Zenmevio.Base.Sipc.SipcRequest req = new Zenmevio.Base.Sipc.SipcRequest(Method, to.Sid);
            if (From != null)
            {
                req.AddHeader(new Zenmevio.Base.Sipc.SipcFromHeader(From));
            }
            req.AddHeader(new Zenmevio.Base.Sipc.SipcCallIdHeader(CallId != 0 ? CallId : server.NextCallId()));
            req.AddHeader(new Zenmevio.Base.Sipc.SipcCSeqHeader(CSeq, Method));
            if (Event != null)
            {
                req.AddHeader(new Zenmevio.Base.Sipc.SipcEventHeader(Event));
            }
            if (ContentType != null)
            {
                req.AddHeader(new Zenmevio.Base.Sipc.SipcContentTypeHeader(ContentType));
            }
            if (Source != null)
            {
                req.AddHeader(new Zenmevio.Base.Sipc.SipcSourceHeader(Source));
            }
            if (Method == "M")
            {
                req.AddHeader(new Zenmevio.Base.Sipc.SipcDateHeader(Date));
                req.AddHeader(new Zenmevio.Base.Sipc.SipcMessageIDHeader(MessageId ?? server.NextMessageId()));
            }
            if (Nickname != null)
            {
                req.AddHeader(new Zenmevio.Base.Sipc.SipcSNHeader(Uri.EscapeDataString(Nickname)));
            }
            req.Body = Body;
            return req;
        }
    }
}
