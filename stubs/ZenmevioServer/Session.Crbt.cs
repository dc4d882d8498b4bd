// ZenmevioServer: ring-back tones. A user's tone (Personal's ring-back-tone, or the one set for a
// buddy alone) goes in the presence the buddy gets, as the ring-back-tone element that
// ContactListV4 hands to Presence.LoadCrbtXmlNode; DownloadCrbt buys the tone a buddy plays into
// the user's own tones (Personal's ring-back-tones), SetCrbtToBuddy sets one of those for all
// callers or for one buddy. Results are the Crbt codes UserPresence reads (results@code).
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using Zenmevio.Base.Sipc;

namespace ZenmevioServer
{
    public partial class Session
    {
        private const int CrbtSuccess = 500, CrbtNoCrbt = 502, CrbtExisted = 504, CrbtInvalidTarget = 505, CrbtNotOwn = 506;

        /// <summary>The ring-back-tone element of a's presence for this session's user (CrbtToBuddy.TryLoadXmlNode).</summary>
        private string RingBackToneXml(Account a)
        {
            Tone t = a == Account ? null : Store.ToneFor(a, Account);
            if (t == null)
            {
                return string.Empty;
            }
            return string.Format(
                "<ring-back-tone><tone><tone-name>{0}</tone-name><singer>{1}</singer><prelisten-url>http://127.0.0.1:{2}/crbt/prelisten/{3}.wma</prelisten-url>"
                + "<sp-name>{4}</sp-name><region>{5}</region><tone-code>{3}</tone-code><price>{6}</price><tone-valid>0</tone-valid></tone></ring-back-tone>",
                Esc(t.Name), Esc(t.Singer), _server.Port, Esc(t.Code), Esc(t.ServiceProvider), Esc(t.Region), Esc(t.Price));
        }

        private void CrbtResult(SipcRequest req, int code)
        {
            Reply(req, 200, "OK", "<results code=\"" + code.ToString(CultureInfo.InvariantCulture) + "\"/>");
        }

        /// <summary>
        /// Buys the tone the buddy (tone@uri) plays to this user, if tone@tone-code is that one:
        /// 502 when it is not, 504 when the user owns it already.
        /// </summary>
        private void DownloadCrbt(SipcRequest req, XmlDocument doc)
        {
            XmlNode node = doc.SelectSingleNode("//tone");
            string code = Attr(node, "tone-code");
            Account peer = Store.ByUri(Attr(node, "uri"));
            Tone t = peer == null ? null : Store.ToneFor(peer, Account);
            int result;
            lock (Account)
            {
                List<string> owned = Account.OwnedTones();
                if (t == null || t.Code != code)
                {
                    result = CrbtNoCrbt;
                }
                else if (owned.Contains(code))
                {
                    result = CrbtExisted;
                }
                else
                {
                    owned.Add(code);
                    Account.Personal["ring-back-tones"] = string.Join(";", owned.ToArray());
                    Account.PersonalVersion++;
                    result = CrbtSuccess;
                }
            }
            _server.Log(Account.Sid + " buys ring-back tone " + code + " of " + (peer != null ? peer.Sid : "?") + ": " + result);
            CrbtResult(req, result);
        }

        /// <summary>
        /// Each setting sets an owned tone (506 otherwise) for all callers (target-type 0) or for
        /// the buddy setting@target (target-type 1; 505 for no buddy or another type). The buddies
        /// then get the user's presence with the tone each hears.
        /// </summary>
        private void SetCrbtToBuddy(SipcRequest req, XmlDocument doc)
        {
            int result = CrbtSuccess;
            lock (Account)
            {
                foreach (XmlNode s in doc.SelectNodes("//settings/setting"))
                {
                    string code = Attr(s, "tone-code");
                    if (Store.ToneByCode(code) == null || !Account.OwnedTones().Contains(code))
                    {
                        result = CrbtNotOwn;
                        break;
                    }
                    string type = Attr(s, "target-type");
                    Buddy b = type == "1" ? Account.FindBuddy(Store.ByUri(Attr(s, "target"))) : null;
                    if (type == "0")
                    {
                        Account.Personal["ring-back-tone"] = code;
                        Account.PersonalVersion++;
                    }
                    else if (b != null)
                    {
                        b.Tone = code;
                    }
                    else
                    {
                        result = CrbtInvalidTarget;
                        break;
                    }
                    _server.Log(Account.Sid + " sets ring-back tone " + code + " for " + (type == "0" ? "all callers" : b.Peer.Sid));
                }
            }
            CrbtResult(req, result);
            if (result == CrbtSuccess)
            {
                _server.PushPresenceToWatchers(Account);
            }
        }
    }
}
