// ZenmevioServer: the contacts area's requests and notifications (buddy list, blacklist, address book).
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using Zenmevio.Base.Sipc;

namespace ZenmevioServer
{
    public partial class Session
    {
        /// <summary>
        /// BN SyncUserInfoV4 to the owner, if signed in: one changed buddy (action add, update or
        /// remove) under the owner's new contact-list version, as ContactListV4.ParseContactListChanged
        /// reads it.
        /// </summary>
        private void SyncBuddy(Account owner, Buddy b, string action)
        {
            Session s = _server.OnlineSession(owner);
            if (s == null)
            {
                return;
            }
            string body = string.Format(
                "<events><event type=\"SyncUserInfo\"><user-info><contact-list version=\"{0}\"><buddies>"
                + "<buddy action=\"{1}\" user-id=\"{2}\" uri=\"{3}\" buddy-lists=\"{4}\" relation-status=\"{5}\"/>"
                + "</buddies></contact-list></user-info></event></events>",
                owner.ContactsVersion.ToString(CultureInfo.InvariantCulture), action, b.Peer.UserId, b.Peer.Uri(Domain), Esc(b.Lists), b.Relation);
            s.Send(new SipcRequestData { Method = "BN", Event = "SyncUserInfoV4", Body = body }.Build(_server, owner));
        }

        /// <summary>
        /// The blacklist in the short form of the sign-in's contact list (ContactList.ParseContactListXml).
        /// </summary>
        private string BlacklistXml(Account a)
        {
            StringBuilder sb = new StringBuilder("<blacklist>");
            foreach (Account k in a.Blacklist)
            {
                sb.AppendFormat("<k i=\"{0}\" u=\"{1}\" n=\"{2}\"/>", k.UserId, k.Uri(Domain), Esc(BlockedName(a, k)));
            }
            return sb.Append("</blacklist>").ToString();
        }

        private static string BlockedName(Account owner, Account blocked)
        {
            Buddy b = owner.FindBuddy(blocked);
            return b != null && !string.IsNullOrEmpty(b.LocalName) ? b.LocalName : blocked.Nickname;
        }

        /// <summary>
        /// S AddToBlacklist: &lt;blacklist&gt;&lt;blocked uri=".."/&gt; (a sip or tel uri); the reply
        /// gives each with its user-id under the new contact-list version. An unknown user is 404.
        /// </summary>
        private void AddToBlacklist(SipcRequest req, XmlDocument doc)
        {
            StringBuilder sb = new StringBuilder();
            foreach (XmlNode node in doc.SelectNodes("//blocked"))
            {
                Account a = Store.ByUri(Attr(node, "uri"));
                if (a == null || a == Account)
                {
                    Reply(req, 404, "Not Found", null);
                    return;
                }
                if (!Account.Blacklist.Contains(a))
                {
                    Account.Blacklist.Add(a);
                }
                ShowPresenceTo(a);
                sb.AppendFormat("<blocked uri=\"{0}\" user-id=\"{1}\" local-name=\"{2}\"/>", a.Uri(Domain), a.UserId, Esc(BlockedName(Account, a)));
            }
            Account.ContactsVersion++;
            Reply(req, 200, "OK", "<results><contacts version=\"" + Account.ContactsVersion + "\"><blacklist>" + sb + "</blacklist></contacts></results>");
        }

        /// <summary>
        /// The user's presence anew to a signed-in peer who keeps him as a buddy (offline while blocked).
        /// </summary>
        private void ShowPresenceTo(Account peer)
        {
            Session s = peer != null && peer.FindBuddy(Account) != null ? _server.OnlineSession(peer) : null;
            if (s != null)
            {
                s.SendPresence(new Account[] { Account });
            }
        }

        /// <summary>
        /// S RemoveFromBlacklistV4: &lt;blocked user-id=".."/&gt;; the reply names the ones taken off.
        /// </summary>
        private void RemoveFromBlacklist(SipcRequest req, XmlDocument doc)
        {
            StringBuilder sb = new StringBuilder();
            foreach (XmlNode node in doc.SelectNodes("//blocked"))
            {
                string userId = Attr(node, "user-id");
                if (Account.Blacklist.RemoveAll(k => k.UserId == userId) > 0)
                {
                    sb.AppendFormat("<blocked user-id=\"{0}\"/>", Esc(userId));
                    ShowPresenceTo(Store.ByUserId(userId));
                }
            }
            Account.ContactsVersion++;
            Reply(req, 200, "OK", "<results><contacts version=\"" + Account.ContactsVersion + "\"><blacklist>" + sb + "</blacklist></contacts></results>");
        }

        /// <summary>
        /// S GetAddressListV4: the whole address book when the client's version differs, else only
        /// the version (AddressBookList.ParseGetAddressBookXml reads contacts/contact).
        /// </summary>
        private void GetAddressList(SipcRequest req, XmlDocument doc)
        {
            AddressBook book = Account.AddressBook;
            string version = book.Version.ToString(CultureInfo.InvariantCulture);
            StringBuilder sb = new StringBuilder("<results><contacts version=\"" + version + "\">");
            if (Attr(doc.SelectSingleNode("//contacts"), "version") != version)
            {
                foreach (XmlElement e in book.Entries)
                {
                    sb.Append(e.OuterXml);
                }
            }
            Reply(req, 200, "OK", sb.Append("</contacts></results>").ToString());
        }

        /// <summary>
        /// S SetAddressListV4: contacts@action 1 adds (the server gives the id), 2 updates and 3
        /// deletes by id; each contact gets a status-code in request order, 404 for an unknown id
        /// and 400 for an entry without a name.
        /// </summary>
        private void SetAddressList(SipcRequest req, XmlDocument doc)
        {
            AddressBook book = Account.AddressBook;
            string action = Attr(doc.SelectSingleNode("//contacts"), "action");
            StringBuilder sb = new StringBuilder();
            lock (book)
            {
                foreach (XmlElement c in doc.SelectNodes("//contacts/contact"))
                {
                    string id = c.GetAttribute("id");
                    XmlElement old = book.Entries.Find(e => e.GetAttribute("id") == id);
                    int code = 200;
                    if (action == "1")
                    {
                        if (c.GetAttribute("name").Length == 0)
                        {
                            code = 400;
                        }
                        else
                        {
                            id = (++book.LastId).ToString(CultureInfo.InvariantCulture);
                            XmlElement e = (XmlElement)book.Doc.ImportNode(c, false);
                            e.SetAttribute("id", id);
                            book.Entries.Add(e);
                        }
                    }
                    else if (old == null)
                    {
                        code = 404;
                    }
                    else if (action == "3")
                    {
                        book.Entries.Remove(old);
                    }
                    else
                    {
                        XmlElement e = (XmlElement)book.Doc.ImportNode(c, false);
                        book.Entries[book.Entries.IndexOf(old)] = e;
                    }
                    _server.Log(string.Format("address book of {0}: action {1}, entry {2} \"{3}\" {4} -> {5}", Account.Sid, action, id, c.GetAttribute("name"), c.GetAttribute("mobile1"), code));
                    sb.AppendFormat("<contact id=\"{0}\" status-code=\"{1}\"/>", Esc(id), code);
                }
                book.Version++;
            }
            Reply(req, 200, "OK", "<results><contacts version=\"" + book.Version + "\">" + sb + "</contacts></results>");
        }

        /// <summary>
        /// S InviteUserV4: &lt;contacts invite-desc=".."&gt;&lt;contact uri="tel:.."/&gt; or email; a
        /// number that already has an account is 460, any other gets the invitation by SMS (kept
        /// in the server's SMS record) and 200, an e-mail 200.
        /// </summary>
        private void InviteUser(SipcRequest req, XmlDocument doc)
        {
            XmlElement contacts = doc.SelectSingleNode("//contacts") as XmlElement;
            StringBuilder sb = new StringBuilder("<results><contacts>");
            foreach (XmlElement c in doc.SelectNodes("//contacts/contact"))
            {
                string uri = c.GetAttribute("uri");
                int code = 200;
                if (uri.StartsWith("tel:", System.StringComparison.OrdinalIgnoreCase))
                {
                    if (Store.ByUri(uri) != null)
                    {
                        code = 460;
                    }
                    else
                    {
                        _server.RecordSms(new SmsRecord { FromSid = Account.Sid, To = uri.Substring(4), Event = "InviteUserV4", Text = contacts.GetAttribute("invite-desc") });
                    }
                }
                sb.AppendFormat("<contact uri=\"{0}\" email=\"{1}\" status-code=\"{2}\"/>", Esc(uri), Esc(c.GetAttribute("email")), code);
            }
            Reply(req, 200, "OK", sb.Append("</contacts></results>").ToString());
        }
    }

    /// <summary>A user's address book: its entries as the client sends them, with their ids.</summary>
    public class AddressBook
    {
        public int Version = 1;
        public int LastId;
        public readonly XmlDocument Doc = new XmlDocument();
        public readonly List<XmlElement> Entries = new List<XmlElement>();
    }
}
