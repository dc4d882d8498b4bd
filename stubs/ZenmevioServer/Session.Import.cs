// ZenmevioServer: the requests of the import jobs. A batch add-buddy request (the buddy import
// sends every chosen person in one AddBuddyV4) and the address book's SetAddressListV4 (the
// address-book import adds its entries twenty at a time).
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Zenmevio.Base.Sipc;

namespace ZenmevioServer
{
    public partial class Session
    {
        /// <summary>Each account's address book: its version and its entries by id.</summary>
        private class AddressBook
        {
            public int Version = 1;
            public int NextId = 1;
            public SortedDictionary<int, XmlElement> Entries = new SortedDictionary<int, XmlElement>();
        }

        private static readonly Dictionary<Account, AddressBook> AddressBooks = new Dictionary<Account, AddressBook>();

        /// <summary>
        /// Adds each buddy of the request as AddBuddy adds one (relation 0 until the peer accepts,
        /// the peer asked) and answers one result per buddy, in the request's order: 404 for a
        /// number or id that is no account here (or is the asker).
        /// </summary>
        private void BatchAddBuddy(SipcRequest req, XmlDocument doc)
        {
            StringBuilder sb = new StringBuilder();
            List<Account> asked = new List<Account>();
            lock (Account)
            {
                foreach (XmlNode node in doc.SelectNodes("//buddies/buddy"))
                {
                    string uri = Attr(node, "uri");
                    Account peer = Store.ByUri(uri);
                    if (peer == null || peer == Account)
                    {
                        _server.Log(string.Format("add-buddy {0} -> {1}: 404 no such account", Account.Sid, uri));
                        sb.AppendFormat("<buddy status-code=\"404\" uri=\"{0}\" local-name=\"{1}\"/>", Esc(uri), Esc(Attr(node, "local-name")));
                        continue;
                    }
                    Buddy b = Account.FindBuddy(peer);
                    if (b == null)
                    {
                        b = new Buddy { Peer = peer, Relation = peer.FindBuddy(Account) != null ? 1 : 0 };
                        Account.Buddies.Add(b);
                    }
                    b.Lists = Attr(node, "buddy-lists") ?? b.Lists;
                    b.LocalName = Attr(node, "local-name") ?? b.LocalName;
                    if (b.Relation == 0)
                    {
                        asked.Add(peer);
                    }
                    _server.Log(string.Format("add-buddy {0} -> {1} ({2}, local-name \"{3}\", desc \"{4}\"): 200, relation {5}",
                        Account.Sid, uri, peer.Sid, b.LocalName, Attr(node, "desc"), b.Relation));
                    sb.Append(BuddyXml(b));
                }
                Account.ContactsVersion++;
            }
            Reply(req, 200, "OK", "<results><contacts version=\"" + Account.ContactsVersion + "\"><buddies>" + sb + "</buddies></contacts></results>");
            string desc = Attr(doc.SelectSingleNode("//buddies/buddy"), "desc");
            foreach (Account peer in asked)
            {
                _server.Deliver(peer, new SipcRequestData
                {
                    Method = "BN",
                    Event = "contact",
                    Body = string.Format(
                        "<events><event type=\"AddBuddyApplication\"><application uri=\"{0}\" user-id=\"{1}\" desc=\"{2}\" type=\"0\" time=\"{3}\"/></event></events>",
                        Account.Uri(Domain), Account.UserId, Esc(desc ?? Account.Nickname), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
                });
            }
        }

        /// <summary>
        /// SetAddressListV4: action 1 adds, 2 updates, 3 deletes the entries of the account's
        /// address book. The answer has one contact per entry sent, in order, with its id and a
        /// status (404 for an id the book does not hold), and the book's new version.
        /// </summary>
        private void SetAddressList(SipcRequest req, XmlDocument doc)
        {
            XmlElement contacts = doc.SelectSingleNode("//contacts") as XmlElement;
            string action = Attr(contacts, "action");
            StringBuilder sb = new StringBuilder();
            AddressBook book;
            lock (AddressBooks)
            {
                if (!AddressBooks.TryGetValue(Account, out book))
                {
                    book = new AddressBook();
                    AddressBooks[Account] = book;
                }
                foreach (XmlElement c in contacts.SelectNodes("contact"))
                {
                    int id;
                    if (action == "1")
                    {
                        id = book.NextId++;
                        book.Entries[id] = c;
                    }
                    else if (!int.TryParse(c.GetAttribute("id"), out id) || !book.Entries.ContainsKey(id))
                    {
                        sb.AppendFormat("<contact id=\"{0}\" status-code=\"404\"/>", Esc(c.GetAttribute("id")));
                        continue;
                    }
                    else if (action == "3")
                    {
                        book.Entries.Remove(id);
                    }
                    else
                    {
                        book.Entries[id] = c;
                    }
                    c.SetAttribute("id", id.ToString());
                    _server.Log(string.Format("address book of {0}: action {1}, entry {2} \"{3}\" {4}", Account.Sid, action, id, c.GetAttribute("name"), c.GetAttribute("mobile1")));
                    sb.AppendFormat("<contact id=\"{0}\" status-code=\"200\"/>", id);
                }
                book.Version++;
            }
            Reply(req, 200, "OK", "<results><contacts version=\"" + book.Version + "\">" + sb + "</contacts></results>");
        }
    }
}
