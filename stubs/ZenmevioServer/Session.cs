// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// One SIPC connection: the two-step registration, then the requests of the signed-in user. The
// wire format is the program's own (Zenmevio.Base.Sipc); replies are what the client's parsers read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;
using System.Xml;
using WelreTia;
using Zenmevio.Base.Sipc;

namespace ZenmevioServer
{
    public partial class Session
    {
        private readonly Server _server;
        /// <summary>The connection's bytes: the TCP stream, or the HTTP tunnel's (HttpFront.Tunnel.cs).</summary>
        private readonly Stream _stream;
        private readonly SipcParser _parser = new SipcParser();
        private readonly object _sendLock = new object();
        private string _nonce;
        private bool _closed;
        /// <summary>The Call-ID of each personal group's conversation, from the PGPresence SUB.</summary>
        private readonly Dictionary<PersonalGroup, long> _groupCallIds = new Dictionary<PersonalGroup, long>();

        public Account Account { get; private set; }
        public bool Registered { get; private set; }

        private AccountStore Store
        {
            get { return _server.Store; }
        }

        private string Domain
        {
            get { return _server.Store.Domain; }
        }

        internal Session(Server server, Stream stream)
        {
            _server = server;
            _stream = stream;
            _parser.RequestReceived += (s, req) => Handle(req);
            _parser.ResponseReceived += (s, rsp) => VoiceAnswer(rsp);
            _parser.MessageParsingFailed += (s, e) => { _server.Log("not SIPC, closing: " + _parser.GetUnderlyContent()); Close(); };
        }

        internal void Run(byte[] first)
        {
            byte[] buf = new byte[8192];
            try
            {
                _parser.Parse(first, 0, first.Length);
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
            catch (Exception ex)
            {
                if (!_closed)
                {
                    _server.Log("SIPC connection ended: " + ex.Message);
                }
            }
            Close();
        }

        internal void Close()
        {
            if (_closed)
            {
                return;
            }
            _closed = true;
            _stream.Close();
            _server.SessionClosed(this);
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
                    _server.Log("send failed: " + ex.Message);
                }
            }
        }

        private void Reply(SipcRequest req, int code, string reason, string body)
        {
            SipcResponse rsp = new SipcResponse(code, reason, req);
            if (body != null)
            {
                rsp.Body = body;
            }
            Send(rsp);
        }

        private void Handle(SipcRequest req)
        {
            string ev = req.Event != null ? req.Event.Value : string.Empty;
            _server.Log("SIPC " + req.Method + (ev.Length > 0 ? " " + ev : string.Empty) + " from " + (req.From != null ? req.From.Value : "?"));
            try
            {
                if (req.Method == "R")
                {
                    Register(req);
                    return;
                }
                if (!Registered)
                {
                    Reply(req, 401, "Unauthorized", null);
                    return;
                }
                if (MainChatRequest(req, ev))
                {
                    return;
                }
                switch (req.Method)
                {
                    case "S":
                        Service(req, ev);
                        break;
                    case "SUB":
                        Subscribe(req, ev);
                        break;
                    case "M":
                        Message(req, ev);
                        break;
                    case "I":
                        if (req.Body != null && req.Body.IndexOf("s=VoiceChat") >= 0)
                        {
                            VoiceInvite(req);
                            break;
                        }
                        OpenMainChat(req);
                        break;
                    case "A":
                        break;
                    case "IN":
                    case "O":
                        Info(req);
                        break;
                    default:
                        if (req.Method != "C" || !VoiceCancel(req))
                        {
                            Reply(req, 200, "OK", null);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _server.Log("failed: " + ex);
                Reply(req, 500, "Server Error", null);
            }
        }

        private static XmlDocument Load(string body)
        {
            XmlDocument doc = new XmlDocument();
            if (!string.IsNullOrEmpty(body))
            {
                doc.LoadXml(body);
            }
            return doc;
        }

        private static string Attr(XmlNode node, string name)
        {
            XmlElement e = node as XmlElement;
            return e != null && e.HasAttribute(name) ? e.GetAttribute(name) : null;
        }

        private static string Esc(string text)
        {
            return SecurityElement.Escape(text ?? string.Empty);
        }

        #region registration

        private void Register(SipcRequest req)
        {
            SipcAuthorizationHeader auth = null;
            foreach (SipcHeader h in req.GetHeaders(SipcHeaderNames.Authorization))
            {
                SipcAuthorizationHeader a = h as SipcAuthorizationHeader;
                if (a != null && a.Method == "Digest")
                {
                    auth = a;
                }
            }
            if (auth == null && Registered && req.GetHeaders(SipcHeaderNames.CN).Length == 0)
            {
                // a refresh of a live registration
                SipcResponse rsp = new SipcResponse(200, "OK", req);
                rsp.AddHeader(new SipcExpiresHeader(600));
                Send(rsp);
            }
            else if (auth == null)
            {
                RegisterStep1(req);
            }
            else
            {
                RegisterStep2(req, auth);
            }
        }

        /// <summary>
        /// REG1: 401 with the nonce, the session key and the signature the client checks with
        /// its PublicKey.
        /// </summary>
        private void RegisterStep1(SipcRequest req)
        {
            Account account = req.From != null ? Store.BySid(req.From.Value) : null;
            SipcHeader[] cn = req.GetHeaders(SipcHeaderNames.CN);
            if (account == null || cn.Length == 0)
            {
                Reply(req, 404, "Not Found", null);
                return;
            }
            Account = account;
            _nonce = ComputeAuthResponseV4.GenNonce();
            SipcResponse rsp = new SipcResponse(401, "Unauthorized", req);
            rsp.AddHeader(new SipcWWWAuthenticateHeader(string.Format(
                "Digest algorithm=\"SHA1-sess-v4\",nonce=\"{0}\",key=\"{1}\",signature=\"{2}\"",
                _nonce, _server.SessionKeyHex, _server.Sign(cn[0].Value, _nonce))));
            Send(rsp);
        }

        /// <summary>
        /// REG2: the response must decrypt to the nonce of REG1, the account's password digest and
        /// a 32-byte AES key. A wrong one is 403 with a reason (never 401: the client waits forever).
        /// </summary>
        private void RegisterStep2(SipcRequest req, SipcAuthorizationHeader auth)
        {
            Account account = Account;
            if (account == null || _nonce == null || req.From == null || req.From.Value != account.Sid)
            {
                Reply(req, 400, "Bad Request", "<results><reason text=\"register first\"/></results>");
                return;
            }
            byte[] plain = _server.DecryptResponse(auth.Response);
            byte[] nonce = Encoding.UTF8.GetBytes(_nonce);
            bool ok = plain != null && plain.Length == nonce.Length + 20 + 32;
            for (int i = 0; ok && i < nonce.Length; i++)
            {
                ok = plain[i] == nonce[i];
            }
            if (ok)
            {
                byte[] digest = new byte[20];
                Buffer.BlockCopy(plain, nonce.Length, digest, 0, 20);
                string hex = Account.Hex(digest);
                ok = hex == account.Digest(true) || hex == account.Digest(false);
            }
            _nonce = null;
            if (!ok)
            {
                Reply(req, 403, "Forbidden", "<results><reason text=\"The password is wrong.\"/></results>");
                return;
            }
            XmlDocument doc = Load(req.Body);
            XmlNode args = doc.DocumentElement;
            string presence = args != null ? Attr(args.SelectSingleNode("presence/basic"), "value") : null;
            account.Presence = presence != null ? int.Parse(presence, CultureInfo.InvariantCulture) : 400;
            string personalVersion = args != null ? Attr(args.SelectSingleNode("user-info/personal"), "version") : null;
            string contactsVersion = args != null ? Attr(args.SelectSingleNode("user-info/contact-list"), "version") : null;
            string customVersion = args != null ? Attr(args.SelectSingleNode("user-info/custom-config"), "version") : null;

            StringBuilder sb = new StringBuilder();
            sb.Append("<results><user-info has-offline-message=\"").Append(_server.HasOffline(account) ? "1" : "0").Append("\">");
            sb.Append(PersonalXml(account, personalVersion));
            sb.Append(ContactListXml(account, contactsVersion));
            sb.Append(SmsUserInfoXml(account));
            sb.Append(ServicesXml(account));
            sb.Append(SettingsXml(account, customVersion));
            sb.Append("</user-info>");
            // the credentials of the domains the client asks for, and of this server's own address
            // (its HTTP services), which a sign-in from the local cache has from here alone
            string ssic = _server.IssueSsic(account);
            sb.Append("<credentials>");
            XmlNode wanted = args != null ? args.SelectSingleNode("credentials") : null;
            foreach (string domain in ((Attr(wanted, "domains") ?? string.Empty) + ";127.0.0.1").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                sb.Append("<credential domain=\"").Append(Esc(domain)).Append("\" c=\"").Append(ssic).Append("\"/>");
            }
            sb.Append("</credentials></results>");
            Registered = true;
            _server.SetOnline(account, this);
            SipcResponse rsp = new SipcResponse(200, "OK", req);
            rsp.AddHeader(new SipcExpiresHeader(600));
            rsp.Body = sb.ToString();
            Send(rsp);
            _server.Log(account.Sid + " signed in");
            _server.PushPresenceToWatchers(account);
        }

        /// <summary>The user's settings: configs, and custom-config when the client's version differs.</summary>
        private static string SettingsXml(Account a, string localVersion)
        {
            string version = a.CustomConfigVersion.ToString(CultureInfo.InvariantCulture);
            if (a.CustomConfigVersion == 0 || localVersion == version)
            {
                return a.Configs;
            }
            return a.Configs + "<custom-config version=\"" + version + "\" type=\"PC\">" + Esc(a.CustomConfig) + "</custom-config>";
        }

        private string PersonalXml(Account a, string localVersion)
        {
            string version = a.PersonalVersion.ToString(CultureInfo.InvariantCulture);
            if (localVersion == version)
            {
                return "<personal version=\"" + version + "\"/>";
            }
            StringBuilder more = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in a.Personal)
            {
                more.Append(' ').Append(kv.Key).Append("=\"").Append(Esc(kv.Value)).Append('"');
            }
            return string.Format(
                "<personal version=\"{0}\" user-id=\"{1}\" sid=\"{2}\" mobile-no=\"{3}\" nickname=\"{4}\" impresa=\"{5}\"{6}/>",
                version, a.UserId, a.Sid, a.MobileNo, Esc(a.Nickname), Esc(a.Impresa), more);
        }

        /// <summary>
        /// The contact list in the short form ContactList.ParseContactListXml reads; only the
        /// version when the client's copy is current.
        /// </summary>
        private string ContactListXml(Account a, string localVersion)
        {
            string version = a.ContactsVersion.ToString(CultureInfo.InvariantCulture);
            if (localVersion == version)
            {
                return "<contact-list version=\"" + version + "\"/>";
            }
            StringBuilder sb = new StringBuilder();
            sb.Append("<contact-list version=\"").Append(version).Append("\"><buddy-lists>");
            foreach (KeyValuePair<int, string> l in a.BuddyLists)
            {
                sb.AppendFormat("<buddy-list id=\"{0}\" name=\"{1}\"/>", l.Key, Esc(l.Value));
            }
            sb.Append("</buddy-lists><buddies>");
            foreach (Buddy b in a.Buddies)
            {
                sb.AppendFormat("<b i=\"{0}\" u=\"{1}\" n=\"{2}\" l=\"{3}\" r=\"{4}\" o=\"1\" f=\"0\" p=\"{5}\"/>",
                    b.Peer.UserId, b.Peer.Uri(Domain), Esc(b.LocalName), Esc(b.Lists), b.Relation, Esc(b.Permission));
            }
            sb.Append("</buddies><chat-friends/>").Append(BlacklistXml(a)).Append("</contact-list>");
            return sb.ToString();
        }

        #endregion

        #region presence

        /// <summary>
        /// BN PresenceV4 with the profile, ring-back tone and presence of the given accounts.
        /// </summary>
        internal void SendPresence(IEnumerable<Account> accounts)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<events><event type=\"PresenceChanged\"><contacts>");
            foreach (Account a in accounts)
            {
                sb.AppendFormat("<c id=\"{0}\"><p v=\"{1}\" n=\"{2}\" i=\"{3}\" m=\"{4}\" sid=\"{5}\" su=\"{6}\" c=\"{7}\" cs=\"{8}\" s=\"1\" p=\"{9}\" svc=\"{10}\"/>",
                    a.UserId, a.PersonalVersion, Esc(a.Nickname), Esc(a.Impresa), a.MobileNo, a.Sid, a.Uri(Domain), Esc(PersonalValue(a, "carrier")), Esc(PersonalValue(a, "carrier-status") == string.Empty ? "0" : PersonalValue(a, "carrier-status")), Esc(PersonalValue(a, "portrait-crc")), Esc(PersonalValue(a, "services")));
                sb.Append(RingBackToneXml(a));
                // an invisible (hidden, 899) user shows as offline to the others, and to those on his blacklist
                sb.AppendFormat("<pr b=\"{0}\" d=\"{1}\" dt=\"PC\" dc=\"1FF\" di=\"\"/></c>", a != Account && (a.Presence == 899 || a.Blacklist.Contains(Account)) ? 0 : a.Presence, Esc(a.PresenceDesc));
            }
            sb.Append("</contacts></event></events>");
            Send(new SipcRequestData { Method = "BN", Event = "PresenceV4", Body = sb.ToString() }.Build(_server, Account));
        }

        private void Subscribe(SipcRequest req, string ev)
        {
            if (ev == "PresenceV4")
            {
                Reply(req, 200, "OK", null);
                List<Account> buddies = Account.Buddies.ConvertAll(b => b.Peer);
                if (buddies.Count > 0)
                {
                    SendPresence(buddies);
                }
                // the client subscribes once its login is done: the messages kept for it go now
                _server.DeliverOffline(Account, this);
            }
            else if (ev == "PGPresence")
            {
                SubscribeGroups(req);
            }
            else
            {
                Reply(req, 200, "OK", null);
            }
        }

        private void SetPresence(SipcRequest req)
        {
            XmlNode basic = Load(req.Body).SelectSingleNode("//basic");
            string value = Attr(basic, "value");
            if (value != null)
            {
                Account.Presence = int.Parse(value, CultureInfo.InvariantCulture);
            }
            Account.PresenceDesc = Attr(basic, "desc") ?? Account.PresenceDesc;
            Reply(req, 200, "OK", null);
            _server.PushPresenceToWatchers(Account);
        }

        #endregion

        #region messages and SMS

        private void Message(SipcRequest req, string ev)
        {
            string to = req.To != null ? req.To.Value : null;
            if (ev.EndsWith("SMS", StringComparison.Ordinal))
            {
                SendSms(req, ev, to);
                return;
            }
            PersonalGroup group = Store.GroupByUri(to);
            if (group != null)
            {
                GroupMessage(req, group);
                return;
            }
            Account peer = Store.ByUri(to);
            if (peer == null)
            {
                Reply(req, 404, "Not Found", null);
                return;
            }
            long[] pair = _server.PairCallId(Account, peer);
            SipcRequestData m = new SipcRequestData
            {
                From = Account.Uri(Domain),
                CallId = pair[0],
                CSeq = (int)pair[1],
                ContentType = req.ContentType != null ? req.ContentType.Value : "text/plain",
                Nickname = Account.Nickname,
                Body = req.Body,
                MessageId = _server.NextMessageId()
            };
            SipcResponse rsp = new SipcResponse(200, "OK", req);
            rsp.AddHeader(new SipcDateHeader(m.Date));
            rsp.AddHeader(new SipcMessageIDHeader(m.MessageId));
            Send(rsp);
            _server.Deliver(peer, m);
        }

        #endregion

        #region S requests

        private void Service(SipcRequest req, string ev)
        {
            XmlDocument doc = Load(req.Body);
            switch (ev)
            {
                case "SetPresenceV4":
                    SetPresence(req);
                    break;
                case "StartChat":
                    StartChat(req);
                    break;
                case "AddChatFriend":
                    AddChatFriend(req, doc);
                    break;
                case "StartVoiceChat":
                    StartVoiceChat(req, doc);
                    break;
                case "ReportToService":
                    ReportToService(req, doc);
                    break;
                case "GetContactInfoV4":
                    ContactInfo(req, doc);
                    break;
                case "GetAddressListV4":
                    GetAddressList(req, doc);
                    break;
                case "InviteUserV4":
                    InviteUser(req, doc);
                    break;
                case "SetAddressListV4":
                    SetAddressList(req, doc);
                    break;
                case "GetOfflineMessages":
                    Reply(req, 200, "OK", null);
                    _server.DeliverOffline(Account, this);
                    break;
                case "CCToSms":
                    XmlNode msg = doc.SelectSingleNode("//msg");
                    _server.RecordSms(new SmsRecord { FromSid = Account.Sid, To = Account.MobileNo, Event = ev, Text = msg != null ? msg.InnerText : string.Empty });
                    Reply(req, 200, "OK", null);
                    break;
                case "SSGetScheduleSmsList":
                case "SSGetScheduleSms":
                case "SSSetScheduleSms":
                case "SSSetScheduleCatSms":
                case "SSDeleteScheduleSms":
                case "SSQueryScheduleSmsQuota":
                    ScheduleSms(req, doc, ev);
                    break;
                case "AddBuddyV4":
                    if (doc.SelectNodes("//buddies/buddy").Count > 1) { BatchAddBuddy(req, doc); break; }
                    AddBuddy(req, doc);
                    break;
                case "HandleContactRequestV4":
                    HandleContactRequest(req, doc);
                    break;
                case "DeleteBuddyV4":
                    DeleteBuddy(req, doc);
                    break;
                case "CreateBuddyList":
                case "DeleteBuddyList":
                case "SetBuddyListInfo":
                    BuddyList(req, doc, ev);
                    break;
                case "AddToBlacklist":
                    AddToBlacklist(req, doc);
                    break;
                case "RemoveFromBlacklistV4":
                    RemoveFromBlacklist(req, doc);
                    break;
                case "SetContactInfoV4":
                    SetContactInfo(req, doc);
                    break;
                case "SetUserInfoV4":
                case "GetPersonalInfo":
                    PersonalInfo(req, doc, ev == "SetUserInfoV4");
                    break;
                case "PGGetGroupList":
                    GroupList(req);
                    break;
                case "PGGetGroupInfo":
                    GroupInfo(req, doc);
                    break;
                case "PGGetGroupMembers":
                    GroupMembers(req, doc);
                    break;
                case "PGSearchGroup":
                    SearchGroups(req, doc);
                    break;
                case "PGCreateGroup":
                    CreateGroup(req, doc);
                    break;
                case "PGApplyGroup":
                    ApplyGroup(req, doc);
                    break;
                case "PGCancelApplication":
                    CancelApplication(req, doc);
                    break;
                case "PGHandleApplication":
                    HandleApplication(req, doc);
                    break;
                case "PGInviteJoinGroup":
                    InviteJoinGroup(req, doc);
                    break;
                case "PGHandleInviteJoinGroup":
                    HandleInviteJoinGroup(req, doc);
                    break;
                case "PGUpdateGroupInfo":
                    UpdateGroupInfo(req, doc);
                    break;
                case "PGGetPersonalInfo":
                case "PGUpdatePersonalInfo":
                    GroupPersonalInfo(req, doc, ev == "PGUpdatePersonalInfo");
                    break;
                case "PGSetMemberPermission":
                    SetMemberPermission(req, doc);
                    break;
                case "PGDeleteGroupMember":
                    DeleteGroupMember(req, doc);
                    break;
                case "PGQuitGroup":
                    QuitGroup(req, doc);
                    break;
                case "PGDeleteGroup":
                    DeleteGroup(req, doc);
                    break;
                case "DownloadCrbt":
                    DownloadCrbt(req, doc);
                    break;
                case "SetCrbtToBuddy":
                    SetCrbtToBuddy(req, doc);
                    break;
                case "SubscribeService":
                case "UnsubscribeService":
                    SubscribeService(req, doc, ev == "SubscribeService");
                    break;
                case "PGSetPresence":
                    // passed on as a presence change is (a member who joined in the session)
                    Reply(req, 200, "OK", null);
                    _server.PushGroupPresence(Account);
                    break;
                case "PGKeepAlive":
                    Reply(req, 200, "OK", null);
                    break;
                default:
                    _server.Log("not done by this stand-in: S " + ev);
                    Reply(req, 501, "Not Implemented", null);
                    break;
            }
        }

        private void ContactInfo(SipcRequest req, XmlDocument doc)
        {
            XmlNode c = doc.SelectSingleNode("//contact");
            string userId = Attr(c, "user-id");
            Account a = userId != null ? Store.ByUserId(userId) : Store.ByUri(Attr(c, "uri"));
            if (a == null)
            {
                Reply(req, 404, "Not Found", null);
                return;
            }
            Reply(req, 200, "OK", string.Format(
                "<results><contact user-id=\"{0}\" uri=\"{1}\" sid=\"{2}\" mobile-no=\"{3}\" nickname=\"{4}\" impresa=\"{5}\" version=\"{6}\" portrait-crc=\"{7}\"/></results>",
                a.UserId, a.Uri(Domain), a.Sid, a.MobileNo, Esc(a.Nickname), Esc(a.Impresa), a.PersonalVersion, Esc(PersonalValue(a, "portrait-crc"))));
        }

        private string BuddyXml(Buddy b)
        {
            return string.Format(
                "<buddy status-code=\"200\" uri=\"{0}\" user-id=\"{1}\" local-name=\"{2}\" buddy-lists=\"{3}\" relation-status=\"{4}\" online-notify=\"1\" permission-values=\"\"/>",
                b.Peer.Uri(Domain), b.Peer.UserId, Esc(b.LocalName), Esc(b.Lists), b.Relation);
        }

        /// <summary>
        /// Answers an add-buddy request whose buddy is not added: the buddy carries the status code.
        /// </summary>
        private void RefuseBuddy(SipcRequest req, string uri, int code, string logged)
        {
            _server.Log("add-buddy " + Account.Sid + " -> " + logged);
            Reply(req, 200, "OK", string.Format(
                "<results><contacts version=\"{0}\"><buddies><buddy status-code=\"{1}\" uri=\"{2}\"/></buddies></contacts></results>",
                Account.ContactsVersion, code, Esc(uri)));
        }

        /// <summary>
        /// Adds the buddy (relation 0 until the peer accepts) and asks the peer; buddies both ways get 521.
        /// </summary>
        private void AddBuddy(SipcRequest req, XmlDocument doc)
        {
            XmlNode node = doc.SelectSingleNode("//buddy");
            string uri = Attr(node, "uri");
            Account peer = Store.ByUri(uri);
            if (peer == null || peer == Account)
            {
                RefuseBuddy(req, uri, 404, uri + ": 404 no such account");
                return;
            }
            Buddy b;
            // the relation this request leaves: the peer's answer, taken on his session's thread
            // once the reply is out, may change b before the notifications below are sent
            int relation;
            lock (Account)
            {
                b = Account.FindBuddy(peer);
                if (b != null && b.Relation == 1 && peer.FindBuddy(Account) != null)
                {
                    // already buddies both ways: 521, which the client reads as "already a buddy"
                    RefuseBuddy(req, uri, 521, peer.Sid + ": 521 already a buddy");
                    return;
                }
                if (b == null)
                {
                    b = new Buddy { Peer = peer, Relation = peer.FindBuddy(Account) != null ? 1 : 0 };
                    Account.Buddies.Add(b);
                }
                else if (b.Relation != 1)
                {
                    // asked again after a refusal: waiting once more
                    b.Relation = 0;
                }
                b.Lists = Attr(node, "buddy-lists") ?? b.Lists;
                b.LocalName = Attr(node, "local-name") ?? b.LocalName;
                // the peer's buddy verification (security page): 0 refuses every request, 1
                // agrees to every one, 2 (or none kept) has the peer asked
                string verify = peer.PermissionPoint("LetMeAddYou_Because_Buddy");
                if (b.Relation == 0 && (verify == "0" || verify == "1"))
                {
                    b.Relation = verify == "1" ? 1 : 2;
                    _server.Log(Account.Sid + " adds " + peer.Sid + ": " + (verify == "1" ? "agreed" : "refused") + " by " + peer.Sid + "'s verification setting");
                }
                Account.ContactsVersion++;
                relation = b.Relation;
            }
            Reply(req, 200, "OK", "<results><contacts version=\"" + Account.ContactsVersion + "\"><buddies>" + BuddyXml(b) + "</buddies></contacts></results>");
            if (relation == 1 && peer.FindBuddy(Account) == null)
            {
                Buddy mine = new Buddy { Peer = Account, Lists = peer.BuddyLists.Count > 0 ? new List<int>(peer.BuddyLists.Keys)[0].ToString(CultureInfo.InvariantCulture) : string.Empty };
                peer.Buddies.Add(mine);
                peer.ContactsVersion++;
                SyncBuddy(peer, mine, "add");
                SendPresence(new Account[] { peer });
                Session s = _server.OnlineSession(peer);
                if (s != null)
                {
                    s.SendPresence(new Account[] { Account });
                }
            }
            else if (relation == 1)
            {
                // the peer kept this user as a buddy: his presence shows at once
                SendPresence(new Account[] { peer });
            }
            if (relation == 0)
            {
                _server.Deliver(peer, new SipcRequestData
                {
                    Method = "BN",
                    Event = "contact",
                    Body = string.Format(
                        "<events><event type=\"AddBuddyApplication\"><application uri=\"{0}\" user-id=\"{1}\" desc=\"{2}\" type=\"0\" time=\"{3}\"/></event></events>",
                        Account.Uri(Domain), Account.UserId, Esc(Attr(node, "desc") ?? Account.Nickname), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
                });
            }
        }

        /// <summary>
        /// The peer's answer to an add-buddy request: result 1 makes both friends.
        /// </summary>
        private void HandleContactRequest(SipcRequest req, XmlDocument doc)
        {
            XmlNode node = doc.SelectSingleNode("//buddy");
            Account asker = Store.ByUserId(Attr(node, "user-id") ?? string.Empty) ?? Store.ByUri(Attr(node, "uri"));
            if (asker == null)
            {
                Reply(req, 404, "Not Found", null);
                return;
            }
            Buddy mine = null;
            // the asker's entry: 1 agreed, 2 refused; a signed-in asker hears of it at once
            Buddy theirs = asker.FindBuddy(Account);
            if (theirs != null)
            {
                theirs.Relation = Attr(node, "result") == "1" ? 1 : 2;
                asker.ContactsVersion++;
                SyncBuddy(asker, theirs, "update");
            }
            if (Attr(node, "result") == "1")
            {
                mine = Account.FindBuddy(asker);
                if (mine == null)
                {
                    mine = new Buddy { Peer = asker, Lists = Attr(node, "buddy-lists") ?? "1", LocalName = Attr(node, "local-name") };
                    Account.Buddies.Add(mine);
                }
                mine.Relation = 1;
                Account.ContactsVersion++;
            }
            Reply(req, 200, "OK", "<results><contacts version=\"" + Account.ContactsVersion + "\"><buddies>"
                + (mine != null ? BuddyXml(mine) : string.Empty) + "</buddies></contacts></results>");
            if (mine != null)
            {
                SendPresence(new Account[] { asker });
                Session s = _server.OnlineSession(asker);
                if (s != null)
                {
                    s.SendPresence(new Account[] { Account });
                }
            }
        }

        private void DeleteBuddy(SipcRequest req, XmlDocument doc)
        {
            StringBuilder sb = new StringBuilder();
            foreach (XmlNode node in doc.SelectNodes("//buddy"))
            {
                string userId = Attr(node, "user-id");
                Account.Buddies.RemoveAll(b => b.Peer.UserId == userId);
                sb.AppendFormat("<buddy user-id=\"{0}\"/>", Esc(userId));
            }
            Account.ContactsVersion++;
            Reply(req, 200, "OK", "<results><contacts version=\"" + Account.ContactsVersion + "\"><buddies>" + sb + "</buddies></contacts></results>");
        }

        private void BuddyList(SipcRequest req, XmlDocument doc, string ev)
        {
            XmlNode node = doc.SelectSingleNode("//buddy-list");
            string name = Attr(node, "name");
            int id;
            if (ev == "CreateBuddyList")
            {
                id = 1;
                while (Account.BuddyLists.ContainsKey(id))
                {
                    id++;
                }
                Account.BuddyLists[id] = name ?? string.Empty;
            }
            else if (!int.TryParse(Attr(node, "id"), out id) || !Account.BuddyLists.ContainsKey(id))
            {
                Reply(req, 404, "Not Found", null);
                return;
            }
            else if (ev == "DeleteBuddyList")
            {
                Account.BuddyLists.Remove(id);
            }
            else if (name != null)
            {
                Account.BuddyLists[id] = name;
            }
            Account.ContactsVersion++;
            Reply(req, 200, "OK", string.Format(
                "<results><contacts version=\"{0}\"><buddy-lists><buddy-list id=\"{1}\" name=\"{2}\"/></buddy-lists></contacts></results>",
                Account.ContactsVersion, id, Esc(Account.BuddyLists.ContainsKey(id) ? Account.BuddyLists[id] : name)));
        }

        private void SetContactInfo(SipcRequest req, XmlDocument doc)
        {
            XmlNode node = doc.SelectSingleNode("//contact");
            Account peer = Store.ByUserId(Attr(node, "user-id") ?? string.Empty);
            Buddy b = peer != null ? Account.FindBuddy(peer) : null;
            if (b == null)
            {
                Reply(req, 404, "Not Found", null);
                return;
            }
            b.LocalName = Attr(node, "local-name") ?? b.LocalName;
            b.Lists = Attr(node, "buddy-lists") ?? b.Lists;
            b.Permission = Attr(node, "permission") ?? b.Permission;
            Account.ContactsVersion++;
            // ContactInfo's reply handler reads contact-list-version
            Reply(req, 200, "OK", "<results><contacts version=\"" + Account.ContactsVersion + "\" contact-list-version=\"" + Account.ContactsVersion + "\"><contact user-id=\"" + peer.UserId
                + "\" local-name=\"" + Esc(b.LocalName) + "\" buddy-lists=\"" + Esc(b.Lists) + "\" permission=\"" + Esc(b.Permission) + "\"/></contacts></results>");
        }

        /// <summary>
        /// SetUserInfoV4 takes nickname and impresa; both answer with the profile (UserInfo's
        /// parseUserInfodoc reads userinfo/personal).
        /// </summary>
        private void PersonalInfo(SipcRequest req, XmlDocument doc, bool set)
        {
            if (set)
            {
                XmlNode p = doc.SelectSingleNode("//personal");
                string nickname = Attr(p, "nickname");
                string impresa = Attr(p, "impresa");
                bool changed = nickname != null || impresa != null;
                Account.Nickname = nickname ?? Account.Nickname;
                Account.Impresa = impresa ?? Account.Impresa;
                // the other attributes (sms-online-status, gender, ...) are kept as the client
                // sends them; the global permission point by point
                for (int i = 0; p != null && i < p.Attributes.Count; i++)
                {
                    XmlAttribute attr = p.Attributes[i];
                    if (attr.Name == "global-permission")
                    {
                        Account.MergePermission(attr.Value);
                        _server.Log(Account.Sid + " sets global permission " + attr.Value);
                        changed = true;
                    }
                    else if (Array.IndexOf(new string[] { "nickname", "impresa", "version", "user-id", "sid", "mobile-no" }, attr.Name) < 0)
                    {
                        Account.Personal[attr.Name] = attr.Value;
                        changed = true;
                    }
                }
                if (changed)
                {
                    Account.PersonalVersion++;
                }
            }
            if (set)
            {
                // the settings the client sends are dropped on its side once sent; they come back
                // in the answer (UserInfo.parseUserInfodoc) and at the next sign-in
                XmlNode configs = doc.SelectSingleNode("//userinfo/configs");
                XmlNode custom = doc.SelectSingleNode("//userinfo/custom-config");
                if (configs != null)
                {
                    Account.Configs = configs.OuterXml;
                }
                int sent;
                // a custom-config made from the version the server holds replaces it; one made from
                // an older version (a second commit that follows the first) is stale and left out
                if (custom != null && int.TryParse(Attr(custom, "version"), out sent)
                    && (Account.CustomConfigVersion == 0 || sent == Account.CustomConfigVersion))
                {
                    Account.CustomConfig = custom.InnerText;
                    Account.CustomConfigVersion = sent + 1;
                }
            }
            Reply(req, 200, "OK", "<results><userinfo>" + PersonalXml(Account, null) + SettingsXml(Account, null) + "</userinfo></results>");
            if (set)
            {
                _server.PushPresenceToWatchers(Account);
            }
        }

        #endregion

        #region personal groups

        private void GroupList(SipcRequest req)
        {
            StringBuilder sb = new StringBuilder("<results><group-list version=\"1\">");
            foreach (PersonalGroup g in Store.Groups)
            {
                int i = Identity(g, Account);
                if (i > 0)
                {
                    // identity: 1 = the group's owner, 2 = a manager, 3 = a member, 4 = applied
                    sb.AppendFormat("<group uri=\"{0}\" identity=\"{1}\" name=\"{2}\"/>", g.Uri(Domain), i, Esc(g.Name));
                }
            }
            Reply(req, 200, "OK", sb.Append("</group-list></results>").ToString());
        }

        private void GroupInfo(SipcRequest req, XmlDocument doc)
        {
            StringBuilder sb = new StringBuilder("<results><groups>");
            foreach (XmlNode node in doc.SelectNodes("//group"))
            {
                PersonalGroup g = Store.GroupByUri(Attr(node, "uri"));
                if (g != null && g.Members.Contains(Account))
                {
                    sb.AppendFormat("<group {0} status-code=\"200\" creator=\"{1}\"/>", GroupAttributes(g), g.Members[0].Uri(Domain));
                }
            }
            Reply(req, 200, "OK", sb.Append("</groups></results>").ToString());
        }

        /// <summary>
        /// S PGSearchGroup: &lt;search group-id=".."/&gt; finds that group, else &lt;search keyword=".."
        /// category=".."/&gt; the groups whose name holds the keyword, in that category or one of its
        /// sub-categories (none or -1: any); a group whose owner turned off enable-searched is not
        /// found. page-no/page-size cut the page, total-count counts all found.
        /// </summary>
        private void SearchGroups(SipcRequest req, XmlDocument doc)
        {
            XmlNode s = doc.SelectSingleNode("//search");
            string id = Attr(s, "group-id");
            string keyword = Attr(s, "keyword") ?? string.Empty;
            string category = Attr(s, "category");
            int pageNo, pageSize;
            if (!int.TryParse(Attr(s, "page-no"), out pageNo) || pageNo < 0) pageNo = 0;
            if (!int.TryParse(Attr(s, "page-size"), out pageSize) || pageSize <= 0) pageSize = 20;
            List<PersonalGroup> found = Store.Groups.FindAll(g => Data(g).EnableSearched && (!string.IsNullOrEmpty(id)
                ? g.Id == id
                : (g.Name ?? string.Empty).IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0 && InCategory(Data(g).Category, category)));
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<results><groups total-count=\"{0}\" page-size=\"{1}\">", found.Count, pageSize);
            for (int i = pageNo * pageSize; i < found.Count && i < (pageNo + 1) * pageSize; i++)
            {
                PersonalGroup g = found[i];
                sb.Append("<group ").Append(GroupAttributes(g)).Append("/>");
            }
            Reply(req, 200, "OK", sb.Append("</groups></results>").ToString());
        }

        private static bool InCategory(string groupCategory, string wanted)
        {
            if (string.IsNullOrEmpty(wanted) || wanted == "-1" || wanted == groupCategory)
            {
                return true;
            }
            XmlDocument tree = new XmlDocument();
            tree.LoadXml(Server.GroupCategories);
            foreach (XmlNode sub in tree.SelectNodes("/categories/category/category"))
            {
                if (Attr(sub, "id") == groupCategory)
                {
                    return Attr(sub.ParentNode, "id") == wanted;
                }
            }
            return false;
        }

        private void GroupMembers(SipcRequest req, XmlDocument doc)
        {
            StringBuilder sb = new StringBuilder("<results><groups>");
            foreach (XmlNode node in doc.SelectNodes("//group"))
            {
                PersonalGroup g = Store.GroupByUri(Attr(node, "uri"));
                if (g == null || !g.Members.Contains(Account))
                {
                    sb.AppendFormat("<group uri=\"{0}\" status-code=\"404\" member-list-major-version=\"0\" member-list-minor-version=\"0\"/>", Esc(Attr(node, "uri")));
                    continue;
                }
                sb.AppendFormat("<group uri=\"{0}\" status-code=\"200\" member-list-major-version=\"{1}\" member-list-minor-version=\"{1}\">", g.Uri(Domain), g.Version);
                for (int i = 0; i < g.Members.Count; i++)
                {
                    Account m = g.Members[i];
                    sb.AppendFormat("<member uri=\"{0}\" user-id=\"{1}\" iicnickname=\"{2}\" nickname=\"{3}\" identity=\"{4}\"/>", m.Uri(Domain), m.UserId, Esc(m.Nickname), Esc(GroupNickname(g, m)), Identity(g, m));
                }
                sb.Append("</group>");
            }
            Reply(req, 200, "OK", sb.Append("</groups></results>").ToString());
        }

        /// <summary>
        /// SUB PGPresence: keeps each group's conversation Call-ID (messages to the group come
        /// back on it) and answers with the groups and their members' presence.
        /// </summary>
        private void SubscribeGroups(SipcRequest req)
        {
            XmlDocument doc = Load(req.Body);
            StringBuilder sb = new StringBuilder("<results><groups>");
            foreach (XmlNode node in doc.SelectNodes("//group"))
            {
                PersonalGroup g = Store.GroupByUri(Attr(node, "uri"));
                if (g == null || !g.Members.Contains(Account))
                {
                    continue;
                }
                long callId;
                if (long.TryParse(Attr(node, "call-id"), out callId))
                {
                    lock (_groupCallIds)
                    {
                        _groupCallIds[g] = callId;
                    }
                }
                sb.AppendFormat("<group uri=\"{0}\">", g.Uri(Domain));
                foreach (Account m in g.Members)
                {
                    sb.AppendFormat("<member uri=\"{0}\" state=\"{1}\"/>", m.Uri(Domain), m.Presence);
                }
                sb.Append("</group>");
            }
            SipcResponse rsp = new SipcResponse(200, "OK", req);
            rsp.AddHeader(new SipcExpiresHeader(18000));
            rsp.Body = sb.Append("</groups></results>").ToString();
            Send(rsp);
        }

        /// <summary>
        /// A message to a group goes to its other signed-in members, from the group's uri, on
        /// their group conversation's Call-ID, with the sender in the source header and his group
        /// card's name (else his nickname) in the SN header; it counts
        /// toward the group's heat (Session.Groups.cs Rank).
        /// </summary>
        private void GroupMessage(SipcRequest req, PersonalGroup group)
        {
            if (!group.Members.Contains(Account))
            {
                Reply(req, 403, "Forbidden", null);
                return;
            }
            Reply(req, 200, "OK", null);
            GroupData d = Data(group);
            lock (d.MessageTimes)
            {
                d.MessageTimes.Add(DateTime.UtcNow);
            }
            foreach (Account m in group.Members)
            {
                Session s = m == Account ? null : _server.OnlineSession(m);
                if (s == null)
                {
                    continue;
                }
                long callId;
                lock (s._groupCallIds)
                {
                    s._groupCallIds.TryGetValue(group, out callId);
                }
                s.Send(new SipcRequestData
                {
                    From = group.Uri(Domain),
                    CallId = callId,
                    CSeq = s.NextGroupCSeq(group),
                    Source = Account.Uri(Domain),
                    ContentType = req.ContentType != null ? req.ContentType.Value : "text/plain",
                    Nickname = GroupNickname(group, Account) ?? Account.Nickname,
                    Body = req.Body
                }.Build(_server, m));
            }
        }

        #endregion
    }
}
