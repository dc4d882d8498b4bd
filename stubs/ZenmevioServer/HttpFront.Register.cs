// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// The HTTP side of the sign-up wizard (Provisioning): the service agreement and fee text, the
// picture code, the SMS code (logged, as the server sends no SMS) and the subscription, which
// adds the new account to the store.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Security;
using System.Text;
using System.Web;

namespace ZenmevioServer
{
    public partial class Server
    {
        private readonly Dictionary<string, string> _picCodes = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _smsCodes = new Dictionary<string, string>();
        private readonly Random _codeRandom = new Random();

        /// <summary>
        /// The navigator's sign-up addresses (ProvisionWizard.InitSvrUrl reads each by its name).
        /// </summary>
        private static string RegisterHttpApplications(string http)
        {
            return "<get-general-info>" + http + "/reg/generalinfo.aspx</get-general-info>"
                + "<get-pic-code>" + http + "/reg/piccode.aspx</get-pic-code>"
                + "<apply-sub-service>" + http + "/reg/smscode.aspx</apply-sub-service>"
                + "<sub-service>" + http + "/reg/subscribe.aspx</sub-service>";
        }

        private HttpAnswer Register(string path, NameValueCollection query, string body)
        {
            NameValueCollection form = HttpUtility.ParseQueryString(body ?? string.Empty);
            switch (path.Substring("/reg/".Length).ToLowerInvariant())
            {
                case "generalinfo.aspx":
                    if (query["T"] == "SvcAgreement")
                    {
                        return new HttpAnswer(200, "OK", "<results><agreement>" + SecurityElement.Escape(
                            "Zenmevio service agreement (local stand-in): the account is kept by this test server only, with no fee.") + "</agreement></results>");
                    }
                    return new HttpAnswer(200, "OK", "<results><fee version=\"1\" text=\"free\" second-text=\"\"/></results>");
                case "piccode.aspx":
                    return PictureCode();
                case "smscode.aspx":
                    return SmsCode(form["PicCertSessionId"], form["PicCertCode"], form["MobileNo"]);
                case "subscribe.aspx":
                    return Subscribe(form["MobileNo"], form["Password"], form["ValidateCode"]);
            }
            return new HttpAnswer(404, "Not Found", string.Empty);
        }

        /// <summary>
        /// A new four-digit code drawn on a picture, kept under a new session id.
        /// </summary>
        private HttpAnswer PictureCode()
        {
            string id = Guid.NewGuid().ToString("N");
            string code;
            lock (_picCodes)
            {
                code = _codeRandom.Next(1000, 10000).ToString(CultureInfo.InvariantCulture);
                _picCodes[id] = code;
            }
            string png;
            using (Bitmap bmp = new Bitmap(110, 35))
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font(FontFamily.GenericMonospace, 18, FontStyle.Bold))
            using (MemoryStream ms = new MemoryStream())
            {
                g.Clear(Color.White);
                g.DrawString(code, font, Brushes.Black, 8, 3);
                bmp.Save(ms, ImageFormat.Png);
                png = Convert.ToBase64String(ms.ToArray());
            }
            return new HttpAnswer(200, "OK", "<results><pic-certificate id=\"" + id + "\" pic=\"" + png + "\"/></results>");
        }

        /// <summary>
        /// A wrong picture code is 400 (the client asks for a new picture); else a six-digit SMS
        /// code for the number, logged and kept with the SMS the server took, and an empty body.
        /// </summary>
        private HttpAnswer SmsCode(string picId, string picCode, string mobile)
        {
            string expected;
            lock (_picCodes)
            {
                _picCodes.TryGetValue(picId ?? string.Empty, out expected);
                _picCodes.Remove(picId ?? string.Empty);
            }
            if (expected == null || expected != picCode)
            {
                return new HttpAnswer(400, "Bad Request", "<results><error code=\"-101\" user-msg=\"wrong picture code\"/></results>");
            }
            string code;
            lock (_smsCodes)
            {
                code = _codeRandom.Next(100000, 1000000).ToString(CultureInfo.InvariantCulture);
                _smsCodes[mobile] = code;
            }
            lock (SentSms)
            {
                SentSms.Add(new SmsRecord { To = mobile, Event = "register", Text = code });
            }
            Log("SMS to " + mobile + ": sign-up code " + code);
            return new HttpAnswer(200, "OK", string.Empty);
        }

        /// <summary>
        /// The SMS code must match (-104 otherwise); a number that has an account is -312; else the
        /// account is added with the next sid and user id.
        /// </summary>
        private HttpAnswer Subscribe(string mobile, string password, string smsCode)
        {
            string expected;
            lock (_smsCodes)
            {
                _smsCodes.TryGetValue(mobile ?? string.Empty, out expected);
            }
            if (expected == null || expected != smsCode)
            {
                return new HttpAnswer(200, "OK", "<results><error code=\"-104\" user-msg=\"wrong SMS code\"/></results>");
            }
            Account account;
            lock (Store)
            {
                if (Store.ByMobile(mobile) != null)
                {
                    return new HttpAnswer(200, "OK", "<results><error code=\"-312\" user-msg=\"already registered\"/></results>");
                }
                int sid = 900000, userId = 700000;
                foreach (Account a in Store.Accounts)
                {
                    sid = Math.Max(sid, int.Parse(a.Sid, CultureInfo.InvariantCulture));
                    userId = Math.Max(userId, int.Parse(a.UserId, CultureInfo.InvariantCulture));
                }
                account = new Account();
                account.Sid = (sid + 1).ToString(CultureInfo.InvariantCulture);
                account.UserId = (userId + 1).ToString(CultureInfo.InvariantCulture);
                account.MobileNo = mobile;
                account.Password = password;
                account.Nickname = string.Empty;
                account.Impresa = string.Empty;
                account.BuddyLists[1] = "Friends";
                // a new user's defaults, as accounts.xml gives its users: everything shown, buddies
                // asked before they add him, strangers allowed to ask
                account.Personal["global-permission"] = "identity=1;phone=1;email=1;birthday=1;business=1;contact=1;buddy=1;ivr=1;location=1;presence=1;LetMeAddYou_Because_Buddy=2;LetMeAddYou_Because_Stranger=1";
                account.Personal["sms-online-status"] = "0.00:00:00";
                account.Personal["carrier"] = "CARRIER";
                account.Personal["carrier-status"] = "0";
                account.Personal["email-binding-status"] = "0";
                Store.Accounts.Add(account);
            }
            lock (_smsCodes)
            {
                _smsCodes.Remove(mobile);
            }
            Log("registered " + mobile + " as " + account.Sid);
            return new HttpAnswer(200, "OK", "<results><user sid=\"" + account.Sid + "\" uri=\"" + account.Uri(Store.Domain)
                + "\" is-fresh-user=\"true\" is-free-user=\"true\" free-end-month=\"\"/></results>");
        }
    }
}
