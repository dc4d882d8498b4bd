// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// Personal groups: create, apply and undo, approve, invite and answer, settings, my group card,
// roles, removal, leaving and deleting. The group's members and their roles, its settings, the
// pending applications and invitations, its portrait and the times of its messages (its heat)
// are kept in memory; the members who must know are told
// with BN PGGroup events as PersonalGroupManager.ServerNotifies.cs reads them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml;
using Zenmevio.Base.Sipc;

namespace ZenmevioServer
{
    /// <summary>
    /// What a group holds besides its members: settings, roles other than the owner's, pending
    /// applications (applicant → note) and invitations (invitee → inviter), each member's card.
    /// </summary>
    internal class GroupData
    {
        public string Category = string.Empty;
        public string Introduce = string.Empty;
        public string Bulletin = string.Empty;
        /// <summary>1 = anyone joins, 2 = nobody, 3 = the owner approves (PersonalGroupValidateType).</summary>
        public int ValidType = 3;
        public int EnableMemberInvited = 1;
        public bool EnableSearched = true;
        public readonly Dictionary<Account, int> Identities = new Dictionary<Account, int>();
        public readonly Dictionary<Account, string> Applications = new Dictionary<Account, string>();
        public readonly Dictionary<Account, Account> Invitations = new Dictionary<Account, Account>();
        public readonly Dictionary<Account, Dictionary<string, string>> Cards = new Dictionary<Account, Dictionary<string, string>>();
        /// <summary>The group's portrait as its owner or a manager uploaded it, and its CRC (empty before any).</summary>
        public byte[] Portrait;
        public string PortraitCrc = string.Empty;
        /// <summary>When each message to the group was sent: the last week's make its heat.</summary>
        public readonly List<DateTime> MessageTimes = new List<DateTime>();
    }

    public partial class Session
    {
        private static readonly ConditionalWeakTable<PersonalGroup, GroupData> _groupData = new ConditionalWeakTable<PersonalGroup, GroupData>();

        /// <summary>The CSeq of the last message sent on each group's conversation.</summary>
        private readonly Dictionary<PersonalGroup, int> _groupCSeqs = new Dictionary<PersonalGroup, int>();

        /// <summary>
        /// The next CSeq on this member's conversation with the group: the client's dialog drops
        /// a message whose CSeq is not above the last one's.
        /// </summary>
        internal int NextGroupCSeq(PersonalGroup g)
        {
            lock (_groupCSeqs)
            {
                int cseq;
                _groupCSeqs.TryGetValue(g, out cseq);
                _groupCSeqs[g] = ++cseq;
                return cseq;
            }
        }

        internal static GroupData Data(PersonalGroup g)
        {
            return _groupData.GetOrCreateValue(g);
        }

        /// <summary>
        /// The name on the member's group card (group-nickname), null while he has none.
        /// </summary>
        internal static string GroupNickname(PersonalGroup g, Account a)
        {
            Dictionary<string, string> card;
            string nickname;
            return Data(g).Cards.TryGetValue(a, out card) && card.TryGetValue("group-nickname", out nickname) && nickname.Length > 0 ? nickname : null;
        }

        /// <summary>
        /// 1 = owner, 2 = manager, 3 = member, 4 = waiting for approval, 0 = none (UserIdentity).
        /// </summary>
        internal static int Identity(PersonalGroup g, Account a)
        {
            int i = g.Members.IndexOf(a);
            if (i == 0)
            {
                return 1;
            }
            GroupData d = Data(g);
            if (i > 0)
            {
                int identity;
                return d.Identities.TryGetValue(a, out identity) ? identity : 3;
            }
            return d.Applications.ContainsKey(a) ? 4 : 0;
        }

        /// <summary>
        /// The messages to the group over the last week that reach each heat level (rank 1 to
        /// max-rank); a group with none has rank 0.
        /// </summary>
        internal static readonly int[] HeatLevels = { 1, 5, 15, 30, 50, 75, 105, 140, 180, 225 };

        /// <summary>
        /// The group's heat: the level its last week's messages reach (GroupAttributes gives that
        /// level's share of the highest as its hot-percent).
        /// </summary>
        internal static int Rank(GroupData d)
        {
            int count;
            lock (d.MessageTimes)
            {
                d.MessageTimes.RemoveAll(t => t < DateTime.UtcNow.AddDays(-7));
                count = d.MessageTimes.Count;
            }
            int rank = 0;
            while (rank < HeatLevels.Length && count >= HeatLevels[rank])
            {
                rank++;
            }
            return rank;
        }

        /// <summary>
        /// The group's attributes as LoadGroupInfoFromXmlNode reads them, with the addresses its
        /// portrait is fetched from and uploaded to (HttpFront.Groups.cs).
        /// </summary>
        internal string GroupAttributes(PersonalGroup g)
        {
            GroupData d = Data(g);
            int rank = Rank(d);
            string pg = "http://127.0.0.1:" + _server.Port + "/pg/";
            return string.Format(CultureInfo.InvariantCulture,
                "uri=\"{0}\" name=\"{1}\" category=\"{2}\" introduce=\"{3}\" bulletin=\"{4}\" valid-type=\"{5}\" enable-member-invited=\"{6}\" enable-searched=\"{7}\" member-count=\"{8}\" limit-member-count=\"100\" attributes-version=\"{9}\""
                + " portrait-crc=\"{10}\" get-group-portrait-hds=\"{11}getportrait.aspx\" set-group-portrait-hds=\"{11}setportrait.aspx\" rank=\"{12}\" max-rank=\"{13}\" hot-percent=\"{14}\"",
                g.Uri(Domain), Esc(g.Name), Esc(d.Category), Esc(d.Introduce), Esc(d.Bulletin), d.ValidType, d.EnableMemberInvited, d.EnableSearched ? 1 : 2, g.Members.Count, g.Version,
                d.PortraitCrc, pg, rank, HeatLevels.Length, rank * 100 / HeatLevels.Length);
        }

        /// <summary>
        /// A new portrait of the group, uploaded over HTTP by this session's user: the owner or a
        /// manager only (403). The other members get the new info, and with its CRC the portrait.
        /// </summary>
        internal int SetGroupPortrait(PersonalGroup g, byte[] jpeg, out string crc)
        {
            crc = null;
            if (!IsManager(Identity(g, Account)))
            {
                return 403;
            }
            GroupData d = Data(g);
            lock (g)
            {
                d.Portrait = jpeg;
                using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                {
                    d.PortraitCrc = crc = Account.Hex(md5.ComputeHash(jpeg));
                }
                g.Version++;
            }
            _server.Log(Account.Sid + " set the portrait of group " + g.Id + " (" + jpeg.Length + " bytes)");
            NotifyMembers(g, Account, "PGGetGroupInfo", "<groups><group " + GroupAttributes(g) + "/></groups>");
            return 200;
        }

        private void Notify(Account to, string type, string inner)
        {
            _server.Deliver(to, new SipcRequestData
            {
                Method = "BN",
                Event = "PGGroup",
                Body = "<events><event type=\"" + type + "\">" + inner + "</event></events>"
            });
        }

        private void NotifyMembers(PersonalGroup g, Account except, string type, string inner)
        {
            foreach (Account m in g.Members.ToArray())
            {
                if (m != except && _server.OnlineSession(m) != null)
                {
                    Notify(m, type, inner);
                }
            }
        }

        private PersonalGroup GroupOf(XmlNode node, string attr)
        {
            return Store.GroupByUri(Attr(node, attr));
        }

        private static bool IsManager(int identity)
        {
            return identity == 1 || identity == 2;
        }

        /// <summary>
        /// A new member: in the list, told to every member (the new one included, which makes
        /// the client take the group in).
        /// </summary>
        private void AddMember(PersonalGroup g, Account a)
        {
            lock (g)
            {
                GroupData d = Data(g);
                d.Applications.Remove(a);
                d.Invitations.Remove(a);
                if (!g.Members.Contains(a))
                {
                    g.Members.Add(a);
                }
                g.Version++;
            }
            _server.Log(a.Sid + " joined " + g.Name);
            NotifyMembers(g, null, "PGMemberJoinGroup", string.Format(
                "<group uri=\"{0}\" member-uri=\"{1}\" member-nickname=\"{2}\" member-list-major-version=\"{3}\" name=\"{4}\" identity=\"3\"/>",
                g.Uri(Domain), a.Uri(Domain), Esc(a.Nickname), g.Version, Esc(g.Name)));
        }

        /// <summary>
        /// S PGCreateGroup: a new group with the next number, its creator the owner.
        /// </summary>
        private void CreateGroup(SipcRequest req, XmlDocument doc)
        {
            XmlNode node = doc.SelectSingleNode("//group");
            string name = (Attr(node, "name") ?? string.Empty).Trim();
            if (name.Length == 0)
            {
                Reply(req, 400, "Bad Request", null);
                return;
            }
            PersonalGroup g;
            lock (Store.Groups)
            {
                long id = 800000;
                foreach (PersonalGroup other in Store.Groups)
                {
                    id = Math.Max(id, long.Parse(other.Id, CultureInfo.InvariantCulture));
                }
                g = new PersonalGroup { Id = (id + 1).ToString(CultureInfo.InvariantCulture), Name = name };
                g.Members.Add(Account);
                Store.Groups.Add(g);
            }
            GroupData d = Data(g);
            d.Category = Attr(node, "category") ?? string.Empty;
            d.Introduce = Attr(node, "introduce") ?? string.Empty;
            d.Bulletin = Attr(node, "bulletin") ?? string.Empty;
            int.TryParse(Attr(node, "valid-type"), out d.ValidType);
            int.TryParse(Attr(node, "enable-member-invited"), out d.EnableMemberInvited);
            d.EnableSearched = Attr(node, "enable-searched") != "2";
            _server.Log(Account.Sid + " created group " + g.Id + " \"" + g.Name + "\"");
            Reply(req, 200, "OK", "<results><group " + GroupAttributes(g) + "/></results>");
        }

        /// <summary>
        /// S PGApplyGroup: joins at once (valid-type 1), is refused (2, code 521) or waits for the
        /// owner and managers (3), who get PGApplyJoinGroup. 202 answers a repeated application.
        /// </summary>
        private void ApplyGroup(SipcRequest req, XmlDocument doc)
        {
            XmlNode node = doc.SelectSingleNode("//group");
            PersonalGroup g = GroupOf(node, "uri");
            if (g == null)
            {
                Reply(req, 404, "Not Found", null);
                return;
            }
            GroupData d = Data(g);
            if (g.Members.Contains(Account))
            {
                Reply(req, 461, "Already Member", null);
                return;
            }
            if (d.ValidType == 2)
            {
                Reply(req, 521, "Rejected", null);
                return;
            }
            bool again = d.Applications.ContainsKey(Account);
            string body = "<results><group uri=\"" + g.Uri(Domain) + "\"/><status-code value=\"" + (d.ValidType == 1 ? 1 : 3) + "\"/></results>";
            if (d.ValidType == 1)
            {
                Reply(req, again ? 202 : 200, "OK", body);
                AddMember(g, Account);
                return;
            }
            string note = Attr(node, "desc") ?? string.Empty;
            lock (g)
            {
                d.Applications[Account] = note;
            }
            Reply(req, again ? 202 : 200, "OK", body);
            _server.Log(Account.Sid + " applies to join " + g.Name + ": " + note);
            string inner = string.Format("<group uri=\"{0}\"><user uri=\"{1}\" nickname=\"{2}\" note=\"{3}\"/></group>",
                g.Uri(Domain), Account.Uri(Domain), Esc(Attr(node, "nickname") ?? Account.Nickname), Esc(note));
            foreach (Account m in g.Members.ToArray())
            {
                if (IsManager(Identity(g, m)))
                {
                    Notify(m, "PGApplyJoinGroup", inner);
                }
            }
        }

        /// <summary>
        /// S PGCancelApplication: withdraws a pending application (404 inside when there is none).
        /// </summary>
        private void CancelApplication(SipcRequest req, XmlDocument doc)
        {
            StringBuilder sb = new StringBuilder("<results><applications>");
            foreach (XmlNode node in doc.SelectNodes("//application"))
            {
                PersonalGroup g = GroupOf(node, "group-uri");
                bool removed = false;
                if (g != null)
                {
                    lock (g)
                    {
                        removed = Data(g).Applications.Remove(Account);
                    }
                }
                if (removed)
                {
                    _server.Log(Account.Sid + " withdrew the application to " + g.Name);
                }
                sb.AppendFormat("<application group-uri=\"{0}\" status-code=\"{1}\"/>", Esc(Attr(node, "group-uri")), removed ? 200 : 404);
            }
            Reply(req, 200, "OK", sb.Append("</applications></results>").ToString());
        }

        /// <summary>
        /// S PGHandleApplication: the owner or a manager lets an applicant in (advice 1) or not;
        /// the applicant gets PGJoinGroupResult.
        /// </summary>
        private void HandleApplication(SipcRequest req, XmlDocument doc)
        {
            XmlNode node = doc.SelectSingleNode("//authorize");
            PersonalGroup g = GroupOf(node, "group-uri");
            Account applicant = Store.ByUri(Attr(node, "apply-user-uri"));
            int code = 200;
            if (g == null)
            {
                code = 404;
            }
            else if (!IsManager(Identity(g, Account)))
            {
                code = 403;
            }
            else if (applicant == null || !Data(g).Applications.ContainsKey(applicant))
            {
                code = 437;
            }
            Reply(req, 200, "OK", string.Format("<results><authorizes><authorize group-uri=\"{0}\" apply-user-uri=\"{1}\" status-code=\"{2}\"/></authorizes></results>",
                Esc(Attr(node, "group-uri")), Esc(Attr(node, "apply-user-uri")), code));
            if (code != 200)
            {
                _server.Log("not handled (" + code + "): " + node.OuterXml);
                return;
            }
            bool agree = Attr(node, "approve-advice") == "1";
            _server.Log(Account.Sid + (agree ? " lets " : " turns away ") + applicant.Sid + " (" + g.Name + ")");
            if (agree)
            {
                AddMember(g, applicant);
            }
            else
            {
                lock (g)
                {
                    Data(g).Applications.Remove(applicant);
                }
            }
            Notify(applicant, "PGJoinGroupResult", string.Format(
                "<authorize group-uri=\"{0}\" approve-result=\"{1}\" approver-uri=\"{2}\" approver-nickname=\"{3}\" applicant-uri=\"{4}\" applicant-nickname=\"{5}\" approve-note=\"{6}\"/>",
                g.Uri(Domain), agree ? 1 : 2, Account.Uri(Domain), Esc(Account.Nickname), applicant.Uri(Domain), Esc(applicant.Nickname), Esc(Attr(node, "note"))));
        }

        /// <summary>
        /// S PGInviteJoinGroup: each user not yet in the group gets PGInviteJoinGroup. A member
        /// may invite only where the group lets members invite (else 434).
        /// </summary>
        private void InviteJoinGroup(SipcRequest req, XmlDocument doc)
        {
            XmlNode node = doc.SelectSingleNode("//group");
            PersonalGroup g = GroupOf(node, "uri");
            if (g == null)
            {
                Reply(req, 404, "Not Found", null);
                return;
            }
            int identity = Identity(g, Account);
            if (identity == 0 || identity > 3)
            {
                Reply(req, 433, "Not A Member", null);
                return;
            }
            if (identity == 3 && Data(g).EnableMemberInvited != 1)
            {
                Reply(req, 434, "Members May Not Invite", null);
                return;
            }
            StringBuilder sb = new StringBuilder("<results><group uri=\"" + g.Uri(Domain) + "\">");
            foreach (XmlNode user in node.SelectNodes("user"))
            {
                Account invitee = Store.ByUri(Attr(user, "uri"));
                int code = invitee == null ? 404 : g.Members.Contains(invitee) ? 434 : 200;
                sb.AppendFormat("<user uri=\"{0}\" status-code=\"{1}\"/>", Esc(Attr(user, "uri")), code);
                if (code != 200)
                {
                    continue;
                }
                lock (g)
                {
                    Data(g).Invitations[invitee] = Account;
                }
                _server.Log(Account.Sid + " invites " + invitee.Sid + " into " + g.Name);
                Notify(invitee, "PGInviteJoinGroup", string.Format(
                    "<group group-uri=\"{0}\" group-name=\"{1}\" inviter-uri=\"{2}\" inviter-nickname=\"{3}\" inviter-remark=\"{4}\" member-count=\"{5}\"/>",
                    g.Uri(Domain), Esc(g.Name), Account.Uri(Domain), Esc(Account.Nickname), Esc(Attr(node, "inviter-remark")), g.Members.Count));
            }
            Reply(req, 200, "OK", sb.Append("</group></results>").ToString());
        }

        /// <summary>
        /// S PGHandleInviteJoinGroup: the invitee takes the invitation (action 1) or turns it
        /// down; the inviter gets PGInviteJoinResult.
        /// </summary>
        private void HandleInviteJoinGroup(SipcRequest req, XmlDocument doc)
        {
            XmlNode node = doc.SelectSingleNode("//handle");
            PersonalGroup g = GroupOf(node, "group-uri");
            if (g == null)
            {
                Reply(req, 404, "Not Found", null);
                return;
            }
            if (g.Members.Contains(Account))
            {
                Reply(req, 434, "Already Member", null);
                return;
            }
            Account inviter;
            lock (g)
            {
                if (!Data(g).Invitations.TryGetValue(Account, out inviter))
                {
                    inviter = null;
                }
            }
            if (inviter == null)
            {
                Reply(req, 438, "Not Invited", null);
                return;
            }
            bool accept = Attr(node, "action") == "1";
            Reply(req, 200, "OK", null);
            _server.Log(Account.Sid + (accept ? " accepts" : " declines") + " the invitation to " + g.Name);
            if (accept)
            {
                AddMember(g, Account);
            }
            else
            {
                lock (g)
                {
                    Data(g).Invitations.Remove(Account);
                }
            }
            Notify(inviter, "PGInviteJoinResult", string.Format("<group group-uri=\"{0}\" invitee-uri=\"{1}\" invitee-nickname=\"{2}\" result=\"{3}\"/>",
                g.Uri(Domain), Account.Uri(Domain), Esc(Account.Nickname), accept ? 1 : 2));
        }

        /// <summary>
        /// S PGUpdateGroupInfo: the owner or a manager changes what was sent; the other members
        /// get the new info (PGGetGroupInfo).
        /// </summary>
        private void UpdateGroupInfo(SipcRequest req, XmlDocument doc)
        {
            XmlNode node = doc.SelectSingleNode("//group");
            PersonalGroup g = GroupOf(node, "uri");
            if (g == null)
            {
                Reply(req, 404, "Not Found", null);
                return;
            }
            if (!IsManager(Identity(g, Account)))
            {
                Reply(req, 461, "Not A Manager", null);
                return;
            }
            string name = Attr(node, "name");
            if (name != null && name.Trim().Length == 0)
            {
                Reply(req, 400, "Bad Request", null);
                return;
            }
            GroupData d = Data(g);
            lock (g)
            {
                g.Name = name ?? g.Name;
                d.Category = Attr(node, "category") ?? d.Category;
                d.Introduce = Attr(node, "introduce") ?? d.Introduce;
                d.Bulletin = Attr(node, "bulletin") ?? d.Bulletin;
                int.TryParse(Attr(node, "valid-type") ?? d.ValidType.ToString(CultureInfo.InvariantCulture), out d.ValidType);
                int.TryParse(Attr(node, "enable-member-invited") ?? d.EnableMemberInvited.ToString(CultureInfo.InvariantCulture), out d.EnableMemberInvited);
                d.EnableSearched = (Attr(node, "enable-searched") ?? (d.EnableSearched ? "1" : "2")) != "2";
                g.Version++;
            }
            _server.Log(Account.Sid + " changed group " + g.Id + ": " + GroupAttributes(g));
            string info = "<group " + GroupAttributes(g) + "/>";
            Reply(req, 200, "OK", "<results>" + info + "</results>");
            NotifyMembers(g, Account, "PGGetGroupInfo", "<groups>" + info + "</groups>");
        }

        /// <summary>
        /// The member's card in a group, as LoadPersonalInfoFromXmlNode reads it.
        /// </summary>
        private string PersonalProperty(PersonalGroup g, string uri)
        {
            int identity = g != null ? Identity(g, Account) : 0;
            if (identity == 0)
            {
                return "<personal-property group-uri=\"" + Esc(uri) + "\" status-code=\"404\"/>";
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<personal-property group-uri=\"{0}\" status-code=\"200\" identity=\"{1}\"", g.Uri(Domain), identity);
            Dictionary<string, string> card;
            if (!Data(g).Cards.TryGetValue(Account, out card))
            {
                card = new Dictionary<string, string>();
            }
            if (!card.ContainsKey("msg-recv-policy"))
            {
                // a new member's messages are shown (PersonalGroupReceiveMessagePolicy.Accept)
                sb.Append(" msg-recv-policy=\"1\"");
            }
            foreach (KeyValuePair<string, string> p in card)
            {
                sb.AppendFormat(" {0}=\"{1}\"", p.Key, Esc(p.Value));
            }
            return sb.Append("/>").ToString();
        }

        /// <summary>
        /// S PGGetPersonalInfo and PGUpdatePersonalInfo: my group card (group nickname, message
        /// and SMS policy, client data), kept per group.
        /// </summary>
        private void GroupPersonalInfo(SipcRequest req, XmlDocument doc, bool update)
        {
            StringBuilder sb = new StringBuilder("<results><personal-properties>");
            foreach (XmlNode node in doc.SelectNodes("//personal-property"))
            {
                PersonalGroup g = GroupOf(node, "group-uri");
                if (update && g != null && Identity(g, Account) != 0)
                {
                    lock (g)
                    {
                        Dictionary<string, string> card;
                        if (!Data(g).Cards.TryGetValue(Account, out card))
                        {
                            Data(g).Cards[Account] = card = new Dictionary<string, string>();
                        }
                        foreach (string key in new string[] { "group-nickname", "msg-recv-policy", "sms-recv-policy", "client-data" })
                        {
                            if (Attr(node, key) != null)
                            {
                                card[key] = Attr(node, key);
                            }
                        }
                    }
                    _server.Log(Account.Sid + " card in " + g.Name + ": " + node.OuterXml);
                }
                sb.Append(PersonalProperty(g, Attr(node, "group-uri")));
            }
            Reply(req, 200, "OK", sb.Append("</personal-properties></results>").ToString());
        }

        /// <summary>
        /// S PGSetMemberPermission: the owner makes a member a manager (2), a manager a member
        /// (3), or hands the group over (1, the owner then is a manager); every member is told.
        /// </summary>
        private void SetMemberPermission(SipcRequest req, XmlDocument doc)
        {
            PersonalGroup g = GroupOf(doc.SelectSingleNode("//group"), "uri");
            XmlNode node = doc.SelectSingleNode("//member");
            Account member = Store.ByUri(Attr(node, "uri"));
            int permission;
            if (g == null || member == null || !g.Members.Contains(member))
            {
                Reply(req, 404, "Not Found", null);
                return;
            }
            if (Identity(g, Account) != 1 || member == Account)
            {
                Reply(req, 461, "Not The Owner", null);
                return;
            }
            if (!int.TryParse(Attr(node, "permission"), out permission) || permission < 1 || permission > 3)
            {
                Reply(req, 400, "Bad Request", null);
                return;
            }
            StringBuilder changed = new StringBuilder();
            lock (g)
            {
                GroupData d = Data(g);
                if (permission == 1)
                {
                    g.Members.Remove(member);
                    g.Members.Insert(0, member);
                    d.Identities.Remove(member);
                    d.Identities[Account] = 2;
                    changed.AppendFormat("<member uri=\"{0}\" identity=\"2\"/>", Account.Uri(Domain));
                }
                else
                {
                    d.Identities[member] = permission;
                }
                changed.AppendFormat("<member uri=\"{0}\" identity=\"{1}\"/>", member.Uri(Domain), permission);
                g.Version++;
            }
            _server.Log(Account.Sid + " sets " + member.Sid + " to identity " + permission + " in " + g.Name);
            Reply(req, 200, "OK", string.Format("<results><group uri=\"{0}\"><member uri=\"{1}\" identity=\"{2}\" status-code=\"200\"/></group></results>",
                g.Uri(Domain), member.Uri(Domain), permission));
            NotifyMembers(g, Account, "PGMemberIdentityChanged", "<group uri=\"" + g.Uri(Domain) + "\">" + changed + "</group>");
        }

        /// <summary>
        /// S PGDeleteGroupMember: the owner or a manager removes a lesser member; the removed and
        /// the others get PGMemberDeleted.
        /// </summary>
        private void DeleteGroupMember(SipcRequest req, XmlDocument doc)
        {
            PersonalGroup g = GroupOf(doc.SelectSingleNode("//group"), "uri");
            XmlNode node = doc.SelectSingleNode("//member");
            Account member = Store.ByUri(Attr(node, "uri"));
            if (g == null || !IsManager(Identity(g, Account)))
            {
                Reply(req, g == null ? 404 : 461, "Not Allowed", null);
                return;
            }
            int code = member == null || !g.Members.Contains(member) ? 404 : Identity(g, member) <= Identity(g, Account) ? 403 : 200;
            Reply(req, 200, "OK", string.Format("<results><group uri=\"{0}\"><member uri=\"{1}\" status-code=\"{2}\"/></group></results>",
                g.Uri(Domain), Esc(Attr(node, "uri")), code));
            if (code != 200)
            {
                return;
            }
            lock (g)
            {
                g.Members.Remove(member);
                Data(g).Identities.Remove(member);
                g.Version++;
            }
            _server.Log(Account.Sid + " removed " + member.Sid + " from " + g.Name);
            string inner = string.Format("<member group-uri=\"{0}\" uri=\"{1}\" admin-uri=\"{2}\" admin-name=\"{3}\" member-list-major-version=\"{4}\" group-name=\"{5}\"/>",
                g.Uri(Domain), member.Uri(Domain), Account.Uri(Domain), Esc(Account.Nickname), g.Version, Esc(g.Name));
            Notify(member, "PGMemberDeleted", inner);
            NotifyMembers(g, Account, "PGMemberDeleted", inner);
        }

        /// <summary>
        /// S PGQuitGroup: a member leaves (the owner cannot: 403); the others get
        /// PGMemberExitedGroup.
        /// </summary>
        private void QuitGroup(SipcRequest req, XmlDocument doc)
        {
            PersonalGroup g = GroupOf(doc.SelectSingleNode("//group"), "uri");
            int identity = g != null ? Identity(g, Account) : 0;
            if (identity == 1 || identity == 0 || identity > 3)
            {
                Reply(req, identity == 1 ? 403 : 409, "Not Allowed", null);
                return;
            }
            lock (g)
            {
                g.Members.Remove(Account);
                Data(g).Identities.Remove(Account);
                g.Version++;
            }
            _server.Log(Account.Sid + " left " + g.Name);
            Reply(req, 200, "OK", "<results><group uri=\"" + g.Uri(Domain) + "\"/></results>");
            NotifyMembers(g, null, "PGMemberExitedGroup", string.Format(
                "<group uri=\"{0}\" exit-member-uri=\"{1}\" member-list-major-version=\"{2}\" exit-member-identity=\"{3}\" exit-member-nickname=\"{4}\"/>",
                g.Uri(Domain), Account.Uri(Domain), g.Version, identity, Esc(Account.Nickname)));
        }

        /// <summary>
        /// S PGDeleteGroup: only the owner; the members get PGGroupDeleted.
        /// </summary>
        private void DeleteGroup(SipcRequest req, XmlDocument doc)
        {
            PersonalGroup g = GroupOf(doc.SelectSingleNode("//group"), "uri");
            if (g == null || Identity(g, Account) != 1)
            {
                Reply(req, g == null ? 404 : 403, "Not Allowed", null);
                return;
            }
            lock (Store.Groups)
            {
                Store.Groups.Remove(g);
            }
            _server.Log(Account.Sid + " deleted group " + g.Id + " \"" + g.Name + "\"");
            Reply(req, 200, "OK", "<results><group uri=\"" + g.Uri(Domain) + "\"/></results>");
            NotifyMembers(g, Account, "PGGroupDeleted", "<group uri=\"" + g.Uri(Domain) + "\" name=\"" + Esc(g.Name) + "\"/>");
        }
    }
}
