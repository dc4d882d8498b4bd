// ZenmevioServer: the requests of the import jobs. A batch add-buddy request (the buddy import
// sends every chosen person in one AddBuddyV4) and the address book's SetAddressListV4 (the
// address-book import adds its entries twenty at a time), which Session.Contacts.cs serves.
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Zenmevio.Base.Sipc;

namespace ZenmevioServer
{
    public partial class Session
    {
        /// <summary>
        /// Adds each buddy of the request as AddBuddy adds one (relation 0 until the peer accepts,
        /// the peer asked) and answers one result per buddy, in the request's order: 404 for a
        /// number or id that is no account here (or is the asker), 521 for a buddy of both sides.
        /// </summary>
        private void BatchAddBuddy(SipcRequest req, XmlDocument doc)
        {
            StringBuilder sb = new StringBuilder();
            List<Account> asked = new List<Account>();
            List<Account> friends = new List<Account>();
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
                    if (b != null && b.Relation == 1 && peer.FindBuddy(Account) != null)
                    {
                        // already buddies both ways: 521, as AddBuddy answers
                        _server.Log(string.Format("add-buddy {0} -> {1}: 521 already a buddy", Account.Sid, peer.Sid));
                        sb.AppendFormat("<buddy status-code=\"521\" uri=\"{0}\" local-name=\"{1}\"/>", Esc(uri), Esc(Attr(node, "local-name")));
                        continue;
                    }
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
                    else if (b.Relation == 1)
                    {
                        friends.Add(peer);
                    }
                    _server.Log(string.Format("add-buddy {0} -> {1} ({2}, local-name \"{3}\", desc \"{4}\"): 200, relation {5}",
                        Account.Sid, uri, peer.Sid, b.LocalName, Attr(node, "desc"), b.Relation));
                    sb.Append(BuddyXml(b));
                }
                Account.ContactsVersion++;
            }
            Reply(req, 200, "OK", "<results><contacts version=\"" + Account.ContactsVersion + "\"><buddies>" + sb + "</buddies></contacts></results>");
            if (friends.Count > 0)
            {
                // buddies already (the peer kept this user): their presence shows at once
                SendPresence(friends);
            }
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
    }
}
