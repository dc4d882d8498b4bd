// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// The accounts it holds: read from accounts.xml beside it, kept in memory while it runs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace ZenmevioServer
{
    public class Buddy
    {
        public Account Peer;
        public string Lists;
        public string LocalName;
        /// <summary>1 = friend, 0 = asked and not yet answered, 2 = refused.</summary>
        public int Relation = 1;
        /// <summary>What the user shows this buddy (permission values, empty = the user's defaults).</summary>
        public string Permission = string.Empty;
        /// <summary>The code of the ring-back tone the user set for this buddy (empty = the user's
        /// default tone, Personal's ring-back-tone).</summary>
        public string Tone = string.Empty;
    }

    /// <summary>A ring-back tone of the tone service (accounts.xml's tone elements).</summary>
    public class Tone
    {
        public string Code;
        public string Name;
        public string Singer;
        public string ServiceProvider;
        public string Region;
        public string Price;
    }

    public class Account
    {
        public string Sid;
        public string UserId;
        public string MobileNo;
        public string Password;
        public string Nickname;
        public string Impresa;
        /// <summary>The other attributes of the user's personal info (global-permission,
        /// sms-online-status, gender, ...), as accounts.xml gives them and the client sets them.</summary>
        public SortedDictionary<string, string> Personal = new SortedDictionary<string, string>();
        /// <summary>The user's settings as the client last sent them: the configs element and the
        /// compressed custom-config text with its version.</summary>
        public string Configs = string.Empty;
        public string CustomConfig = string.Empty;
        public int CustomConfigVersion;
        public int PersonalVersion = 1;
        public int ContactsVersion = 1;
        public SortedDictionary<int, string> BuddyLists = new SortedDictionary<int, string>();
        public List<Buddy> Buddies = new List<Buddy>();
        public List<Account> Blacklist = new List<Account>();
        public AddressBook AddressBook = new AddressBook();
        /// <summary>400 = online, 0 = offline (the presence values of the client).</summary>
        public int Presence;
        public string PresenceDesc = string.Empty;
        /// <summary>The picture the user set (the image as uploaded), null = none; its CRC is
        /// Personal["portrait-crc"].</summary>
        public byte[] Portrait;
        /// <summary>The ids of the services the user subscribed (Session.Services).</summary>
        public HashSet<string> Services = new HashSet<string>();

        public string Uri(string domain)
        {
            return "sip:" + Sid + "@" + domain;
        }

        public Buddy FindBuddy(Account peer)
        {
            return Buddies.Find(b => b.Peer == peer);
        }

        /// <summary>The codes of the ring-back tones the user owns (Personal's ring-back-tones).</summary>
        public List<string> OwnedTones()
        {
            string kept;
            Personal.TryGetValue("ring-back-tones", out kept);
            return new List<string>((kept ?? string.Empty).Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// One point of the user's global permission ("name=value;..." in Personal), or null.
        /// </summary>
        public string PermissionPoint(string name)
        {
            string kept;
            Personal.TryGetValue("global-permission", out kept);
            foreach (string item in (kept ?? string.Empty).Split(';'))
            {
                string[] pair = item.Split('=');
                if (pair.Length == 2 && pair[0].Trim() == name)
                {
                    return pair[1].Trim();
                }
            }
            return null;
        }

        /// <summary>
        /// The client sends only the global-permission points it changed: each replaces its kept
        /// value, a new one is added at the end and the others stay.
        /// </summary>
        public void MergePermission(string sent)
        {
            string kept;
            Personal.TryGetValue("global-permission", out kept);
            List<string> names = new List<string>();
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (string item in ((kept ?? string.Empty) + ";" + sent).Split(';'))
            {
                string[] pair = item.Split('=');
                if (pair.Length != 2)
                {
                    continue;
                }
                string name = pair[0].Trim();
                if (!values.ContainsKey(name))
                {
                    names.Add(name);
                }
                values[name] = pair[1].Trim();
            }
            Personal["global-permission"] = string.Join(";", names.ConvertAll(n => n + "=" + values[n]).ToArray());
        }

        /// <summary>
        /// The password digest the client sends (User.HashPasswordV4): SHA-1 of the UTF-8
        /// password, then, when the user id is known, SHA-1 of the UTF-8 user id followed by that
        /// digest; upper-case hex. User is not in the build yet, so its steps are followed here.
        /// </summary>
        public string Digest(bool withUserId)
        {
            using (SHA1 sha = SHA1.Create())
            {
                byte[] first = sha.ComputeHash(Encoding.UTF8.GetBytes(Password));
                if (!withUserId)
                {
                    return Hex(first);
                }
                byte[] id = Encoding.UTF8.GetBytes(UserId);
                byte[] data = new byte[id.Length + first.Length];
                Buffer.BlockCopy(id, 0, data, 0, id.Length);
                Buffer.BlockCopy(first, 0, data, id.Length, first.Length);
                return Hex(sha.ComputeHash(data));
            }
        }

        /// <summary>
        /// Whether a password value the client sent is this account's: its plain text or one of
        /// the two digests.
        /// </summary>
        public bool Matches(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            return value == Password
                || string.Equals(value, Digest(false), StringComparison.OrdinalIgnoreCase)
                || string.Equals(value, Digest(true), StringComparison.OrdinalIgnoreCase);
        }

        internal static string Hex(byte[] data)
        {
            return BitConverter.ToString(data).Replace("-", string.Empty);
        }
    }

    public class PersonalGroup
    {
        public string Id;
        public string Name;
        public int Version = 1;
        public List<Account> Members = new List<Account>();

        public string Uri(string domain)
        {
            return "sip:PG" + Id + "@" + domain;
        }
    }

    public class AccountStore
    {
        public string Domain = "im.example";
        /// <summary>The navigator's max-ivr-participants (the root's attribute): the most people of a voice chat, the user too.</summary>
        public int MaxIvrParticipants = 8;
        public List<Account> Accounts = new List<Account>();
        public List<PersonalGroup> Groups = new List<PersonalGroup>();
        public List<Tone> Tones = new List<Tone>();

        public static AccountStore Load(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            AccountStore store = new AccountStore();
            XmlElement root = doc.DocumentElement;
            if (root.HasAttribute("domain"))
            {
                store.Domain = root.GetAttribute("domain");
            }
            if (root.HasAttribute("max-ivr-participants"))
            {
                store.MaxIvrParticipants = int.Parse(root.GetAttribute("max-ivr-participants"), CultureInfo.InvariantCulture);
            }
            foreach (XmlElement u in root.SelectNodes("user"))
            {
                Account a = new Account();
                a.Sid = u.GetAttribute("sid");
                a.UserId = u.GetAttribute("user-id");
                a.MobileNo = u.GetAttribute("mobile-no");
                a.Password = u.GetAttribute("password");
                a.Nickname = u.GetAttribute("nickname");
                a.Impresa = u.GetAttribute("impresa");
                foreach (XmlAttribute attr in u.Attributes)
                {
                    if (Array.IndexOf(new string[] { "sid", "user-id", "mobile-no", "password", "nickname", "impresa" }, attr.Name) < 0)
                    {
                        a.Personal[attr.Name] = attr.Value;
                    }
                }
                foreach (XmlElement l in u.SelectNodes("buddy-list"))
                {
                    a.BuddyLists[int.Parse(l.GetAttribute("id"), CultureInfo.InvariantCulture)] = l.GetAttribute("name");
                }
                store.Accounts.Add(a);
            }
            foreach (XmlElement u in root.SelectNodes("user"))
            {
                Account a = store.BySid(u.GetAttribute("sid"));
                foreach (XmlElement b in u.SelectNodes("buddy"))
                {
                    Account peer = store.BySid(b.GetAttribute("sid"));
                    if (peer != null)
                    {
                        a.Buddies.Add(new Buddy { Peer = peer, Lists = b.GetAttribute("lists"), LocalName = b.GetAttribute("local-name"), Tone = b.GetAttribute("ring-back-tone") });
                    }
                }
            }
            foreach (XmlElement t in root.SelectNodes("tone"))
            {
                store.Tones.Add(new Tone
                {
                    Code = t.GetAttribute("code"), Name = t.GetAttribute("name"), Singer = t.GetAttribute("singer"),
                    ServiceProvider = t.GetAttribute("sp-name"), Region = t.GetAttribute("region"), Price = t.GetAttribute("price")
                });
            }
            foreach (XmlElement g in root.SelectNodes("group"))
            {
                PersonalGroup pg = new PersonalGroup { Id = g.GetAttribute("id"), Name = g.GetAttribute("name") };
                foreach (string sid in g.GetAttribute("members").Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    Account m = store.BySid(sid.Trim());
                    if (m != null)
                    {
                        pg.Members.Add(m);
                    }
                }
                store.Groups.Add(pg);
            }
            return store;
        }

        public Tone ToneByCode(string code)
        {
            return Tones.Find(t => t.Code == code);
        }

        /// <summary>The tone the watcher hears when calling a: the one a set for him, else a's default.</summary>
        public Tone ToneFor(Account a, Account watcher)
        {
            Buddy b = a.FindBuddy(watcher);
            string code;
            if (b == null || string.IsNullOrEmpty(code = b.Tone))
            {
                a.Personal.TryGetValue("ring-back-tone", out code);
            }
            return ToneByCode(code);
        }

        public Account BySid(string sid)
        {
            return Accounts.Find(a => a.Sid == sid);
        }

        public Account ByUserId(string userId)
        {
            return Accounts.Find(a => a.UserId == userId);
        }

        public Account ByMobile(string mobile)
        {
            return Accounts.Find(a => a.MobileNo == mobile);
        }

        /// <summary>
        /// sip:900001@im.example, sip:900001, tel:13900000001 or a bare sid.
        /// </summary>
        public Account ByUri(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return null;
            }
            if (uri.StartsWith("tel:", StringComparison.OrdinalIgnoreCase))
            {
                return ByMobile(uri.Substring(4));
            }
            string s = uri.StartsWith("sip:", StringComparison.OrdinalIgnoreCase) ? uri.Substring(4) : uri;
            int at = s.IndexOf('@');
            if (at >= 0)
            {
                s = s.Substring(0, at);
            }
            int semi = s.IndexOf(';');
            if (semi >= 0)
            {
                s = s.Substring(0, semi);
            }
            return BySid(s);
        }

        public PersonalGroup GroupByUri(string uri)
        {
            return Groups.Find(g => string.Equals(g.Uri(Domain), uri, StringComparison.OrdinalIgnoreCase));
        }
    }
}
