// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// Conversations: S StartChat opens one on the conversation server (a second listener on
// 127.0.0.1), whose address and credential the client connects to (DialogTcpV3); InviteBuddy there
// sends each invitee an I on its main connection with the same address, and the server relays
// what a member sends in the conversation (M, IN, O) to the other members that joined it.
// A client that keeps its chats on the main connection (DialogHttpV3: every sign-in but TCP and
// TCPHTS) is a member there, under the Call-ID of its dialog: its I opens a conversation, its
// answer to an invitation with an SDP joins one (the server ACKs it), and M, IN, O, S InviteBuddy
// and B on that Call-ID act in the conversation as they do on the conversation server.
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
        /// inviter, with what he offers (K: a dialog on the main connection takes its features from
        /// here, Dialog.DoReceiveInvite), the conversation server's address, and a=user lines naming
        /// everyone in it. It is kept until this user answers it (ChatInviteAnswered).
        /// </summary>
        internal void SendChatInvite(Chat chat, ChatMember inviter, List<Account> users)
        {
            long callId = _server.NextCallId();
            SipcRequest inv = new SipcRequest("I", Account.Sid);
            inv.AddHeader(new SipcFromHeader(inviter.Account.Uri(Domain)));
            inv.AddHeader(new SipcCallIdHeader(callId));
            inv.AddHeader(new SipcCSeqHeader(1, "I"));
            inv.AddHeader(new SipcAuthorizationHeader(_server.Chats.Address(chat)));
            inv.AddHeader(new SipcMessageIDHeader(chat.Id + "-" + Account.Sid));
            inviter.Supported.ForEach(k => inv.AddHeader(new SipcSupportedHeader(k)));
            StringBuilder sdp = new StringBuilder("m=message\r\n");
            foreach (Account u in users)
            {
                sdp.Append("a=user:").Append(u.Uri(Domain)).Append("\r\n");
            }
            inv.Body = sdp.ToString();
            lock (_chatInvites)
            {
                _chatInvites[callId] = chat;
            }
            Send(inv);
        }

        /// <summary>This user's conversations on his main connection, by the Call-ID of his dialog there.</summary>
        private readonly Dictionary<long, ChatMember> _mainChats = new Dictionary<long, ChatMember>();
        /// <summary>The invitations to conversations sent to this user and not answered yet, by their Call-ID.</summary>
        private readonly Dictionary<long, Chat> _chatInvites = new Dictionary<long, Chat>();

        /// <summary>
        /// I (not a voice chat's) on the main connection, from a dialog that keeps its chat there
        /// (DialogHttpV3: a sign-in that is neither TCP nor TCPHTS): a conversation with the user its
        /// To names. The inviter is in it at once, under the invitation's Call-ID; the 200 offers
        /// what he offers (K), and he learns UserEntered once the peer joins, which his dialog waits
        /// for (DialogV3.invite_req_FinalResponseReceived). 480 while the peer is signed out.
        /// </summary>
        private void OpenMainChat(SipcRequest req)
        {
            Account peer = req.To != null ? Store.ByUri(req.To.Value) : null;
            bool unknown = peer == null || peer == Account;
            if (unknown || _server.OnlineSession(peer) == null)
            {
                Reply(req, unknown ? 404 : 480, unknown ? "Not Found" : "Temporarily Unavailable", null);
                return;
            }
            // an invitation again on the Call-ID of a conversation (Dialog.AsyncSendInvite) leaves that one
            LeaveMainChat(req.CallId.CallId);
            Chat chat = _server.Chats.Open(Account);
            _server.Log("chat " + chat.Id + " started by " + Account.Sid + " on the main connection");
            ChatMember me = JoinMainChat(chat, req.CallId.CallId, req);
            SipcResponse ok = new SipcResponse(200, "OK", req);
            me.Supported.ForEach(k => ok.AddHeader(new SipcSupportedHeader(k)));
            Send(ok);
            chat.Invite(me, new List<Account> { peer });
        }

        /// <summary>
        /// This user's answer to an invitation to a conversation. A dialog that keeps its chat on
        /// the main connection answers 200 with an SDP and waits for the ACK (Dialog.DoReceiveInvite):
        /// the server sends it, and the user is in the conversation under the invitation's Call-ID.
        /// A dialog with a conversation-server connection answers a bare 200 and registers there
        /// (DialogTcpV3). False for an answer to anything else.
        /// </summary>
        private bool ChatInviteAnswered(SipcResponse rsp)
        {
            Chat chat;
            long callId = rsp.CallId != null ? rsp.CallId.CallId : 0;
            lock (_chatInvites)
            {
                if (!_chatInvites.TryGetValue(callId, out chat))
                {
                    return false;
                }
                if (rsp.StatusCode >= 200)
                {
                    _chatInvites.Remove(callId);
                }
            }
            if (rsp.StatusCode == 200 && rsp.Body != null && rsp.Body.IndexOf("m=message", StringComparison.Ordinal) >= 0)
            {
                Send(new SipcRequestData { Method = "A", From = rsp.From != null ? rsp.From.Value : null, CallId = callId, CSeq = rsp.CSeq.Number }.Build(_server, Account));
                JoinMainChat(chat, callId, rsp);
            }
            return true;
        }

        /// <summary>
        /// This user joins the conversation on his main connection, under the Call-ID of his dialog,
        /// with the features his message offers; everyone in it learns who is there (UserEntered).
        /// Null when he was not asked in.
        /// </summary>
        private ChatMember JoinMainChat(Chat chat, long callId, SipcMessage offer)
        {
            ChatMember me = new ChatMember { Account = Account, Chat = chat, Session = this, CallId = callId };
            me.Offers(offer);
            List<Account> others = chat.Add(me);
            if (others == null)
            {
                return null;
            }
            lock (_mainChats)
            {
                _mainChats[callId] = me;
            }
            _server.Log("chat " + chat.Id + ": " + Account.Sid + " joined on the main connection");
            chat.Entered(me, others);
            return me;
        }

        /// <summary>
        /// A request on the Call-ID of one of this user's conversations on the main connection:
        /// M, IN and O go to the other members, S InviteBuddy asks more users in, B leaves, as on
        /// the conversation server. False for any other request.
        /// </summary>
        private bool MainChatRequest(SipcRequest req, string ev)
        {
            ChatMember me;
            lock (_mainChats)
            {
                if (req.CallId == null || !_mainChats.TryGetValue(req.CallId.CallId, out me))
                {
                    return false;
                }
            }
            switch (req.Method)
            {
                case "M":
                case "IN":
                case "O":
                    me.Chat.Relay(me, req);
                    return true;
                case "S":
                    if (ev != "InviteBuddy")
                    {
                        return false;
                    }
                    Reply(req, 200, "OK", null);
                    me.Chat.Invite(me, me.Chat.Contacts(req.Body));
                    return true;
                case "B":
                    Reply(req, 200, "OK", null);
                    LeaveMainChat(req.CallId.CallId);
                    return true;
            }
            return false;
        }

        private void LeaveMainChat(long callId)
        {
            ChatMember me;
            lock (_mainChats)
            {
                if (!_mainChats.TryGetValue(callId, out me))
                {
                    return;
                }
                _mainChats.Remove(callId);
            }
            me.Chat.Leave(me);
        }

        /// <summary>Signed out: this user leaves the conversations he had on the main connection.</summary>
        internal void LeaveChats()
        {
            List<long> callIds;
            lock (_mainChats)
            {
                callIds = new List<long>(_mainChats.Keys);
            }
            callIds.ForEach(LeaveMainChat);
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
    /// A member of a conversation, as the server reaches him: on his connection to the conversation
    /// server, or on his main connection under the Call-ID of his dialog there.
    /// </summary>
    public class ChatMember
    {
        public Account Account;
        public Chat Chat;
        public ChatConnection Connection;
        public Session Session;
        public long CallId;
        /// <summary>The features the member's client offers (its K headers).</summary>
        public readonly List<string> Supported = new List<string>();
        private int _cseq;

        internal void Offers(SipcMessage msg)
        {
            foreach (SipcHeader k in msg.GetHeaders(SipcHeaderNames.Supported))
            {
                Supported.Add(k.Value);
            }
        }

        internal void Send(SipcMessage msg)
        {
            if (Connection != null)
            {
                Connection.Send(msg);
            }
            else
            {
                Session.Send(msg);
            }
        }

        /// <summary>
        /// A request of the conversation as this member gets it: on the conversation server with a
        /// Call-ID of its own; on the main connection on the member's Call-ID, and, in a
        /// conversation of more than two, with the sender in the Source header and the member's own
        /// uri in From (his dialog's To is empty there, DialogV3.To, and
        /// Dialog.Owner_SipRequestReceived takes a From of its To or of the user himself).
        /// </summary>
        internal SipcRequest Request(SipcRequestData data, Server server, int members)
        {
            data.CSeq = Interlocked.Increment(ref _cseq);
            if (Session != null)
            {
                data.CallId = CallId;
                if (data.From != null && members > 2)
                {
                    data.Source = data.From;
                    data.From = Account.Uri(server.Store.Domain);
                }
            }
            return data.Build(server, Account);
        }
    }

    /// <summary>
    /// One conversation: who is in it (once they registered on the conversation server or
    /// answered on their main connection) and who was asked to join.
    /// </summary>
    public class Chat
    {
        public string Id;
        public string Credential;
        public readonly List<Account> Invited = new List<Account>();
        public readonly Dictionary<Account, ChatMember> Joined = new Dictionary<Account, ChatMember>();
        internal Server Server;

        private string Domain
        {
            get { return Server.Store.Domain; }
        }

        /// <summary>The member joins; the others already in it, or null when he was not asked in.</summary>
        internal List<Account> Add(ChatMember member)
        {
            lock (this)
            {
                if (!Invited.Contains(member.Account))
                {
                    return null;
                }
                List<Account> others = new List<Account>(Joined.Keys);
                others.Remove(member.Account);
                Joined[member.Account] = member;
                return others;
            }
        }

        /// <summary>Everyone in the conversation learns who is there (UserEntered).</summary>
        internal void Entered(ChatMember member, List<Account> others)
        {
            if (others.Count > 0)
            {
                SendEvent(member, "UserEntered", others);
                Notify(member, "UserEntered", new List<Account> { member.Account });
            }
        }

        /// <summary>The users an InviteBuddy body names (contacts/contact uri).</summary>
        internal List<Account> Contacts(string body)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(body);
            List<Account> found = new List<Account>();
            foreach (XmlNode node in doc.SelectNodes("//contact"))
            {
                XmlAttribute uri = node.Attributes["uri"];
                Account peer = uri != null ? Server.Store.ByUri(uri.Value) : null;
                if (peer != null)
                {
                    found.Add(peer);
                }
            }
            return found;
        }

        /// <summary>
        /// The inviter asks users in: each one signed in gets an I on his main connection
        /// (Session.SendChatInvite); the others are reported to the inviter as UserFailed.
        /// </summary>
        internal void Invite(ChatMember inviter, List<Account> peers)
        {
            List<Account> asked = new List<Account>();
            List<Account> failed = new List<Account>();
            foreach (Account peer in peers)
            {
                if (peer != inviter.Account)
                {
                    (Server.OnlineSession(peer) != null ? asked : failed).Add(peer);
                }
            }
            List<Account> users;
            lock (this)
            {
                foreach (Account peer in asked)
                {
                    if (!Invited.Contains(peer))
                    {
                        Invited.Add(peer);
                    }
                }
                users = new List<Account>(Joined.Keys);
            }
            foreach (Account peer in asked)
            {
                List<Account> all = new List<Account>(users);
                all.Add(peer);
                Session s = Server.OnlineSession(peer);
                if (s != null)
                {
                    s.SendChatInvite(this, inviter, all);
                    Server.Log("chat " + Id + ": " + peer.Sid + " invited by " + inviter.Account.Sid);
                }
            }
            if (failed.Count > 0)
            {
                SendEvent(inviter, "UserFailed", failed);
            }
        }

        /// <summary>
        /// What a member sends goes to every other member, from the sender (its T, when it has
        /// one, to that member only), with its K headers; the sender gets 200 at once. The relay
        /// keeps the files offered to a member (Server.RelayInfo).
        /// </summary>
        internal void Relay(ChatMember from, SipcRequest req)
        {
            SipcResponse rsp = new SipcResponse(200, "OK", req);
            string messageId = null;
            if (req.Method == "M")
            {
                messageId = Server.NextMessageId();
                rsp.AddHeader(new SipcDateHeader(DateTime.UtcNow.ToString("r")));
                rsp.AddHeader(new SipcMessageIDHeader(messageId));
            }
            from.Send(rsp);
            // a dialog on the main connection names its To in a multi-person chat as empty
            string to = req.To != null && req.To.Value.Length > 0 ? req.To.Value : null;
            List<KeyValuePair<Account, ChatMember>> members = Members();
            if (req.Method == "IN")
            {
                Server.RelayInfo(from.Account, members.Find(m => m.Key != from.Account && (to == null || m.Key.Uri(Domain) == to)).Key, req.Body);
            }
            foreach (KeyValuePair<Account, ChatMember> m in members)
            {
                if (m.Key == from.Account || (to != null && m.Key.Uri(Domain) != to))
                {
                    continue;
                }
                SipcRequestData data = new SipcRequestData
                {
                    Method = req.Method,
                    From = from.Account.Uri(Domain),
                    ContentType = req.ContentType != null ? req.ContentType.Value : null,
                    Event = req.Event != null ? req.Event.Value : null,
                    Nickname = req.Method == "M" ? from.Account.Nickname : null,
                    Body = req.Body,
                    MessageId = messageId
                };
                SipcRequest fwd = m.Value.Request(data, Server, members.Count);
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
                Server.Log("chat " + Id + ": message from " + from.Account.Sid + ": " + req.Body);
            }
        }

        private List<KeyValuePair<Account, ChatMember>> Members()
        {
            lock (this)
            {
                return new List<KeyValuePair<Account, ChatMember>>(Joined);
            }
        }

        /// <summary>The member leaves: the others learn it (UserLeft).</summary>
        internal void Leave(ChatMember member)
        {
            lock (this)
            {
                ChatMember m;
                if (!Joined.TryGetValue(member.Account, out m) || m != member)
                {
                    return;
                }
                Joined.Remove(member.Account);
                Invited.Remove(member.Account);
            }
            Server.Log("chat " + Id + ": " + member.Account.Sid + " left");
            Notify(member, "UserLeft", new List<Account> { member.Account });
        }

        /// <summary>BN conversation to this member: the event about the given users.</summary>
        private void SendEvent(ChatMember to, string type, List<Account> users)
        {
            StringBuilder sb = new StringBuilder("<events><event type=\"").Append(type).Append("\">");
            foreach (Account u in users)
            {
                sb.Append("<member uri=\"").Append(u.Uri(Domain)).Append("\"/>");
            }
            sb.Append("</event></events>");
            to.Send(to.Request(new SipcRequestData { Method = "BN", Event = "conversation", Body = sb.ToString() }, Server, 0));
        }

        /// <summary>The same event to every other member.</summary>
        private void Notify(ChatMember member, string type, List<Account> users)
        {
            foreach (KeyValuePair<Account, ChatMember> m in Members())
            {
                if (m.Value != member)
                {
                    SendEvent(m.Value, type, users);
                }
            }
        }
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
            chat.Server = _server;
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
        private ChatMember _member;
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
            if (_chat != null)
            {
                _chat.Leave(_member);
            }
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
                    Send(new SipcResponse(200, "OK", req));
                    _chat.Invite(_member, _chat.Contacts(req.Body));
                }
                else if (req.Method == "B")
                {
                    Send(new SipcResponse(200, "OK", req));
                    _chat.Leave(_member);
                }
                else if (req.Method == "M" || req.Method == "IN" || req.Method == "O")
                {
                    _chat.Relay(_member, req);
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
            ChatMember member = new ChatMember { Account = account, Chat = chat, Connection = this };
            member.Offers(req);
            List<Account> others = chat != null && account != null ? chat.Add(member) : null;
            if (others == null)
            {
                Send(new SipcResponse(403, "Forbidden", req));
                return;
            }
            _chat = chat;
            _member = member;
            SipcResponse rsp = new SipcResponse(200, "OK", req);
            member.Supported.ForEach(k => rsp.AddHeader(new SipcSupportedHeader(k)));
            rsp.AddHeader(new SipcExpiresHeader(300));
            Send(rsp);
            chat.Entered(member, others);
        }
    }
}
