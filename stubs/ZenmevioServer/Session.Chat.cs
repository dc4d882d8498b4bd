// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// Conversations: S StartChat opens one on the conversation server (a second listener on
// 127.0.0.1), whose address and credential the client connects to (DialogTcpV3); InviteBuddy there
// sends each invitee an I on its main connection with the same address, and the server relays
// what a member sends in the conversation (M, IN, O) to the other members that joined it.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using Zenmevio.Base.Sipc;

namespace ZenmevioServer
{
    public partial class Session
    {
        /// <summary>
        /// The REG2 reply's capability-list (User.LoadCapabilityNode). Basic: PC client 0x1,
        /// receive SMS 0x20, schedule SMS 0x80, batch SMS 0x2000, batch MMS 0x4000, batch group SMS
        /// 0x8000. Contact: route/force SMS 0x3, add buddy 0x8, voice chat 0x20, IM 0x1000,
        /// multi-person IM 0x2000, files and pictures to PC and phone, one-to-one and in
        /// multi-person chats 0xFC000, the SMS ones Session.Sms.cs names, and inviting into a personal group 0x800000 (0x9FF07F in all). Extended: direct SMS 0x2, the animated show 0x800.
        /// </summary>
        private static string CapabilityListXml()
        {
            return "<capability-list basic-caps=\"e0a1\" contact-caps=\"9ff07f\" extended-caps=\"802\"/>";
        }

        /// <summary>A buddy's carrier, carrier status and services for the presence push (ContactListV4 reads c, cs, svc).</summary>
        private static string PersonalValue(Account a, string name)
        {
            string value;
            return a.Personal.TryGetValue(name, out value) ? value : string.Empty;
        }

        /// <summary>
        /// S StartChat: a new conversation with this user in it; the A header tells the client
        /// where the conversation server listens and the credential to register there with.
        /// </summary>
        private void StartChat(SipcRequest req)
        {
            Chat chat = _server.Chats.Open(Account);
            SipcResponse rsp = new SipcResponse(200, "OK", req);
            rsp.AddHeader(new SipcAuthorizationHeader(_server.Chats.Address(chat)));
            Send(rsp);
            _server.Log("chat " + chat.Id + " started by " + Account.Sid);
        }

        /// <summary>
        /// S AddChatFriend: the one chatted with outside the buddy list becomes this user's chat
        /// friend (kept while the server runs); the reply names it with the new contacts version.
        /// </summary>
        private void AddChatFriend(SipcRequest req, XmlDocument doc)
        {
            XmlElement node = doc.SelectSingleNode("//chat-friend") as XmlElement;
            Account peer = node != null ? Store.ByUri(node.GetAttribute("uri")) : null;
            if (peer == null || peer == Account)
            {
                Reply(req, 400, "Bad Request", null);
                return;
            }
            lock (Account)
            {
                if (!_server.ChatFriends(Account).Contains(peer))
                {
                    _server.ChatFriends(Account).Add(peer);
                    Account.ContactsVersion++;
                }
            }
            Reply(req, 200, "OK", string.Format(
                "<results><contacts version=\"{0}\"><chat-friends><chat-friend uri=\"{1}\" user-id=\"{2}\"/></chat-friends></contacts></results>",
                Account.ContactsVersion, peer.Uri(Domain), peer.UserId));
        }

        /// <summary>
        /// S StartVoiceChat: the server dials the caller and each user who accepted (users/user
        /// sid) on their mobile numbers; this stand-in places no call and logs whom it would ring.
        /// </summary>
        private void StartVoiceChat(SipcRequest req, XmlDocument doc)
        {
            List<string> numbers = new List<string> { Account.MobileNo };
            foreach (XmlElement u in doc.SelectNodes("//users/user"))
            {
                Account a = Store.BySid(u.GetAttribute("sid"));
                if (a == null)
                {
                    Reply(req, 404, "Not Found", null);
                    return;
                }
                numbers.Add(a.MobileNo);
            }
            Reply(req, 200, "OK", null);
            _server.Log("voice chat of " + Account.Sid + ": dialling " + string.Join(", ", numbers.ToArray()));
        }

        /// <summary>
        /// S ReportToService: a report of a user (report@uri, types, the last messages and the
        /// supplement) or of a link (url-report/url); the server keeps it and logs it.
        /// </summary>
        private void ReportToService(SipcRequest req, XmlDocument doc)
        {
            XmlElement report = doc.SelectSingleNode("//report") as XmlElement;
            XmlNode url = doc.SelectSingleNode("//url-report/url");
            if (report != null && Store.ByUri(report.GetAttribute("uri")) == null)
            {
                Reply(req, 404, "Not Found", null);
                return;
            }
            if (report == null && (url == null || url.InnerText.Length == 0))
            {
                Reply(req, 400, "Bad Request", null);
                return;
            }
            string text = report != null
                ? report.GetAttribute("uri") + " (" + report.GetAttribute("types") + "): " + report.InnerText
                : "link " + url.InnerText;
            lock (_server.Reports)
            {
                _server.Reports.Add(Account.Sid + " reports " + text);
            }
            Reply(req, 200, "OK", null);
            _server.Log("report from " + Account.Sid + ": " + text);
        }

        /// <summary>
        /// The invitation to a conversation, on this (the invitee's) main connection: from the
        /// inviter, with the conversation server's address, and a=user lines naming everyone in it.
        /// </summary>
        internal void SendChatInvite(Chat chat, Account inviter, List<Account> users)
        {
            SipcRequest inv = new SipcRequest("I", Account.Sid);
            inv.AddHeader(new SipcFromHeader(inviter.Uri(Domain)));
            inv.AddHeader(new SipcCallIdHeader(_server.NextCallId()));
            inv.AddHeader(new SipcCSeqHeader(1, "I"));
            inv.AddHeader(new SipcAuthorizationHeader(_server.Chats.Address(chat)));
            inv.AddHeader(new SipcMessageIDHeader(chat.Id + "-" + Account.Sid));
            StringBuilder sdp = new StringBuilder("m=message\r\n");
            foreach (Account u in users)
            {
                sdp.Append("a=user:").Append(u.Uri(Domain)).Append("\r\n");
            }
            inv.Body = sdp.ToString();
            Send(inv);
        }
    }

    public partial class Server
    {
        private ChatServer _chats;
        /// <summary>The reports of users and links the server took (S ReportToService).</summary>
        internal readonly List<string> Reports = new List<string>();
        private readonly Dictionary<Account, List<Account>> _chatFriends = new Dictionary<Account, List<Account>>();

        /// <summary>Whom the user chatted with outside the buddy list (S AddChatFriend).</summary>
        internal List<Account> ChatFriends(Account account)
        {
            lock (_chatFriends)
            {
                List<Account> list;
                if (!_chatFriends.TryGetValue(account, out list))
                {
                    _chatFriends[account] = list = new List<Account>();
                }
                return list;
            }
        }

        /// <summary>The conversation server, listening from the first StartChat on.</summary>
        internal ChatServer Chats
        {
            get
            {
                lock (_pairs)
                {
                    if (_chats == null)
                    {
                        _chats = new ChatServer(this);
                    }
                    return _chats;
                }
            }
        }
    }

    /// <summary>
    /// One conversation: who is in it (Connection set once they registered on the conversation
    /// server) and who was asked to join.
    /// </summary>
    public class Chat
    {
        public string Id;
        public string Credential;
        public readonly List<Account> Invited = new List<Account>();
        public readonly Dictionary<Account, ChatConnection> Joined = new Dictionary<Account, ChatConnection>();
    }

    public class ChatServer
    {
        private readonly Server _server;
        private readonly TcpListener _listener;
        private readonly Dictionary<string, Chat> _chats = new Dictionary<string, Chat>();
        private int _nextId;

        internal ChatServer(Server server)
        {
            _server = server;
            _listener = new TcpListener(IPAddress.Loopback, 0);
            _listener.Start();
            Thread t = new Thread(AcceptLoop);
            t.IsBackground = true;
            t.Start();
        }

        internal Server Server
        {
            get { return _server; }
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        internal string Address(Chat chat)
        {
            return string.Format("CS address=\"127.0.0.1:{0}\",credential=\"{1}\"", Port, chat.Credential);
        }

        internal Chat Open(Account owner)
        {
            Chat chat = new Chat();
            chat.Id = "C" + Interlocked.Increment(ref _nextId);
            chat.Credential = Guid.NewGuid().ToString("N");
            chat.Invited.Add(owner);
            lock (_chats)
            {
                _chats[chat.Credential] = chat;
            }
            return chat;
        }

        internal Chat Find(string credential)
        {
            lock (_chats)
            {
                Chat chat;
                return credential != null && _chats.TryGetValue(credential, out chat) ? chat : null;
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
                ChatConnection c = new ChatConnection(this, client);
                Thread t = new Thread(c.Run);
                t.IsBackground = true;
                t.Start();
            }
        }
    }

    /// <summary>
    /// A client's connection to the conversation server: R with the credential joins the
    /// conversation, S InviteBuddy asks more users in, B leaves it, and M, IN and O go to the
    /// other members as from this one.
    /// </summary>
    public class ChatConnection
    {
        private readonly ChatServer _cs;
        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly SipcParser _parser = new SipcParser();
        private readonly object _sendLock = new object();
        private Chat _chat;
        private Account _account;
        private int _cseq;
        private bool _closed;

        internal ChatConnection(ChatServer cs, TcpClient client)
        {
            _cs = cs;
            _client = client;
            _stream = client.GetStream();
            _parser.RequestReceived += (s, req) => Handle(req);
            _parser.MessageParsingFailed += (s, e) => Close();
        }

        private Server Server
        {
            get { return _cs.Server; }
        }

        private string Domain
        {
            get { return Server.Store.Domain; }
        }

        internal void Run()
        {
            byte[] buf = new byte[8192];
            try
            {
                while (!_closed)
                {
                    int n = _stream.Read(buf, 0, buf.Length);
                    if (n <= 0)
                    {
                        break;
                    }
                    _parser.Parse(buf, 0, n);
                }
            }
            catch (Exception)
            {
            }
            Close();
        }

        private void Close()
        {
            if (_closed)
            {
                return;
            }
            _closed = true;
            _client.Close();
            Leave();
        }

        internal void Send(SipcMessage msg)
        {
            byte[] data = msg.ToBinary();
            lock (_sendLock)
            {
                try
                {
                    _stream.Write(data, 0, data.Length);
                }
                catch (Exception ex)
                {
                    Server.Log("CS send failed: " + ex.Message);
                }
            }
        }

        private void Handle(SipcRequest req)
        {
            string ev = req.Event != null ? req.Event.Value : string.Empty;
            Server.Log("CS " + req.Method + (ev.Length > 0 ? " " + ev : string.Empty) + " from " + (req.From != null ? req.From.Value : "?")
                + (_chat != null ? " in " + _chat.Id : string.Empty));
            try
            {
                if (req.Method == "R")
                {
                    Register(req);
                }
                else if (_chat == null)
                {
                    Send(new SipcResponse(401, "Unauthorized", req));
                }
                else if (req.Method == "S" && ev == "InviteBuddy")
                {
                    Invite(req);
                }
                else if (req.Method == "B")
                {
                    Send(new SipcResponse(200, "OK", req));
                    Leave();
                }
                else if (req.Method == "M" || req.Method == "IN" || req.Method == "O")
                {
                    Relay(req);
                }
                else
                {
                    Send(new SipcResponse(200, "OK", req));
                }
            }
            catch (Exception ex)
            {
                Server.Log("CS failed: " + ex);
                Send(new SipcResponse(500, "Server Error", req));
            }
        }

        /// <summary>
        /// R with A: TICKS auth="credential" from one asked into that conversation: 200 with the
        /// features the client offers (K), then everyone in it learns who is there (UserEntered).
        /// </summary>
        private void Register(SipcRequest req)
        {
            string credential = null;
            SipcAuthorizationHeader auth = req.Authorization;
            if (auth != null)
            {
                int i = auth.Value.IndexOf("auth=\"", StringComparison.Ordinal);
                int j = i >= 0 ? auth.Value.IndexOf('"', i + 6) : -1;
                credential = j > i ? auth.Value.Substring(i + 6, j - i - 6) : null;
            }
            Chat chat = _cs.Find(credential);
            Account account = req.From != null ? Server.Store.BySid(req.From.Value) : null;
            if (chat == null || account == null)
            {
                Send(new SipcResponse(403, "Forbidden", req));
                return;
            }
            List<Account> others;
            lock (chat)
            {
                if (!chat.Invited.Contains(account))
                {
                    Send(new SipcResponse(403, "Forbidden", req));
                    return;
                }
                _chat = chat;
                _account = account;
                others = new List<Account>(chat.Joined.Keys);
                chat.Joined[account] = this;
            }
            SipcResponse rsp = new SipcResponse(200, "OK", req);
            foreach (SipcHeader k in req.GetHeaders(SipcHeaderNames.Supported))
            {
                rsp.AddHeader(new SipcSupportedHeader(k.Value));
            }
            rsp.AddHeader(new SipcExpiresHeader(300));
            Send(rsp);
            if (others.Count > 0)
            {
                SendEvent("UserEntered", others);
                Notify("UserEntered", new List<Account> { account });
            }
        }

        /// <summary>
        /// S InviteBuddy: each contact in the body signed in is asked in (an I on its main
        /// connection); the others are reported to the inviter as UserFailed.
        /// </summary>
        private void Invite(SipcRequest req)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(req.Body);
            List<Account> asked = new List<Account>();
            List<Account> failed = new List<Account>();
            foreach (XmlNode node in doc.SelectNodes("//contact"))
            {
                XmlAttribute uri = node.Attributes["uri"];
                Account peer = uri != null ? Server.Store.ByUri(uri.Value) : null;
                if (peer == null || peer == _account)
                {
                    continue;
                }
                (Server.OnlineSession(peer) != null ? asked : failed).Add(peer);
            }
            List<Account> users;
            lock (_chat)
            {
                foreach (Account peer in asked)
                {
                    if (!_chat.Invited.Contains(peer))
                    {
                        _chat.Invited.Add(peer);
                    }
                }
                users = new List<Account>(_chat.Joined.Keys);
            }
            Send(new SipcResponse(200, "OK", req));
            foreach (Account peer in asked)
            {
                List<Account> all = new List<Account>(users);
                all.Add(peer);
                Session s = Server.OnlineSession(peer);
                if (s != null)
                {
                    s.SendChatInvite(_chat, _account, all);
                    Server.Log("chat " + _chat.Id + ": " + peer.Sid + " invited by " + _account.Sid);
                }
            }
            if (failed.Count > 0)
            {
                SendEvent("UserFailed", failed);
            }
        }

        /// <summary>
        /// What a member sends goes to every other member, from the sender (its T, when it has
        /// one, to that member only), with its K headers; the sender gets 200 at once. The relay
        /// keeps the files offered to a member (Server.RelayInfo).
        /// </summary>
        private void Relay(SipcRequest req)
        {
            SipcResponse rsp = new SipcResponse(200, "OK", req);
            string messageId = null;
            if (req.Method == "M")
            {
                messageId = Server.NextMessageId();
                rsp.AddHeader(new SipcDateHeader(DateTime.UtcNow.ToString("r")));
                rsp.AddHeader(new SipcMessageIDHeader(messageId));
            }
            Send(rsp);
            string to = req.To != null ? req.To.Value : null;
            List<KeyValuePair<Account, ChatConnection>> members = Members();
            if (req.Method == "IN")
            {
                Server.RelayInfo(_account, members.Find(m => m.Key != _account && (to == null || m.Key.Uri(Domain) == to)).Key, req.Body);
            }
            foreach (KeyValuePair<Account, ChatConnection> m in members)
            {
                if (m.Key == _account || (to != null && m.Key.Uri(Domain) != to))
                {
                    continue;
                }
                SipcRequestData data = new SipcRequestData
                {
                    Method = req.Method,
                    From = _account.Uri(Domain),
                    ContentType = req.ContentType != null ? req.ContentType.Value : null,
                    Event = req.Event != null ? req.Event.Value : null,
                    Nickname = req.Method == "M" ? _account.Nickname : null,
                    Body = req.Body,
                    CallId = Server.NextCallId(),
                    CSeq = m.Value.NextCSeq(),
                    MessageId = messageId
                };
                SipcRequest fwd = data.Build(Server, m.Key);
                foreach (SipcHeader h in req.GetHeaders(SipcHeaderNames.Require))
                {
                    fwd.AddHeader(new SipcRequireHeader(h.Value));
                }
                foreach (SipcHeader h in req.GetHeaders(SipcHeaderNames.Supported))
                {
                    fwd.AddHeader(new SipcSupportedHeader(h.Value));
                }
                m.Value.Send(fwd);
            }
            if (req.Method == "M")
            {
                Server.Log("chat " + _chat.Id + ": message from " + _account.Sid + ": " + req.Body);
            }
        }

        internal int NextCSeq()
        {
            return Interlocked.Increment(ref _cseq);
        }

        private List<KeyValuePair<Account, ChatConnection>> Members()
        {
            lock (_chat)
            {
                return new List<KeyValuePair<Account, ChatConnection>>(_chat.Joined);
            }
        }

        /// <summary>Leaving: the others learn it (UserLeft).</summary>
        private void Leave()
        {
            Chat chat = _chat;
            if (chat == null)
            {
                return;
            }
            lock (chat)
            {
                ChatConnection c;
                if (!chat.Joined.TryGetValue(_account, out c) || c != this)
                {
                    return;
                }
                chat.Joined.Remove(_account);
                chat.Invited.Remove(_account);
            }
            Server.Log("chat " + chat.Id + ": " + _account.Sid + " left");
            Notify("UserLeft", new List<Account> { _account });
        }

        /// <summary>BN conversation to this member: the event about the given users.</summary>
        private void SendEvent(string type, List<Account> users)
        {
            StringBuilder sb = new StringBuilder("<events><event type=\"").Append(type).Append("\">");
            foreach (Account u in users)
            {
                sb.Append("<member uri=\"").Append(u.Uri(Domain)).Append("\"/>");
            }
            sb.Append("</event></events>");
            Send(new SipcRequestData { Method = "BN", Event = "conversation", Body = sb.ToString(), CSeq = NextCSeq() }.Build(Server, _account));
        }

        /// <summary>The same event to every other member.</summary>
        private void Notify(string type, List<Account> users)
        {
            foreach (KeyValuePair<Account, ChatConnection> m in Members())
            {
                if (m.Value != this)
                {
                    m.Value.SendEvent(type, users);
                }
            }
        }
    }
}
