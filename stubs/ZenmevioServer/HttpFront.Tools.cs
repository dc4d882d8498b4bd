// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// The HTTP side of the tools: the online upgrade (update description and package, from the
// update folder), the weather report (from weather.xml) and the mobile mailbox binding, plus the
// navigator addresses the client reads for them and for the web pages.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Xml;

namespace ZenmevioServer
{
    public partial class Server
    {
        /// <summary>
        /// The update packages: one file a version, named by it (4.0.0.0.exe), with an optional
        /// text file beside it (4.0.0.0.txt), one release note a line.
        /// </summary>
        public string UpdatesDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "updates");

        /// <summary>
        /// The weather forecasts, a city (weather city code) with its days.
        /// </summary>
        public string WeatherFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "weather.xml");

        /// <summary>
        /// The navigator's client element: where the online upgrade asks (LiveUpdate reads
        /// config/client/pc-live-update/@value).
        /// </summary>
        private static string ToolsClient(string http)
        {
            return "<client><pc-live-update value=\"" + http + "/liveupdate/\"/></client>";
        }

        /// <summary>
        /// The navigator's http-applications of the tools and account pages (SystemSetting reads
        /// each by its name).
        /// </summary>
        private static string ToolsHttpApplications(string http)
        {
            return "<weather-info-url>" + http + "/weather/</weather-info-url><email-adapter>" + http + "/mail/</email-adapter>"
                + "<update-pwd-url>" + http + "/web/updatepwd.aspx</update-pwd-url><set-pwd-question-url>" + http + "/web/setpwdquestion.aspx</set-pwd-question-url>"
                + "<query-pwd-question-url>" + http + "/web/querypwdquestion.aspx</query-pwd-question-url><web-cm-service-url>" + http + "/web/service.aspx</web-cm-service-url><bind-mobile-url>" + http + "/web/bindmobile.aspx</bind-mobile-url>";
        }

        /// <summary>
        /// The navigator's client-config items: the web pages before sign-in (MainForm.GetUrlBeforeLoginInThread)
        /// and the redirect page of the web functions (FunctionHelper.RedirectUrl).
        /// </summary>
        private static string ToolsClientConfig(string http)
        {
            return "<item key=\"get-pwd-url\" value=\"" + http + "/web/getpassword\"/>"
                + "<item key=\"lite-user-register-url\" value=\"" + http + "/web/register\"/>"
                + "<item key=\"info-redirect-url\" value=\"" + http + "/web/redirect.aspx?key=\"/>"
                + "<item key=\"enable-minipage\" value=\"1\"/><item key=\"minipage-autoopen-time\" value=\"3\"/>"
                + "<item key=\"minipage-url\" value=\"" + http + "/web/minipage.aspx?from=pc\"/>";
        }

        /// <summary>
        /// The mobile mailbox each account has bound (MobileMailCommandHelper), by the SSI cookie.
        /// </summary>
        private readonly HashSet<Account> _mailBound = new HashSet<Account>();

        private HttpAnswer Tools(string path, NameValueCollection query, string cookie)
        {
            if (path.Equals("/web/minipage.aspx", StringComparison.OrdinalIgnoreCase))
            {
                return MiniPage(cookie);
            }
            if (path.Equals("/web/redirect.aspx", StringComparison.OrdinalIgnoreCase) && query["key"] == "3331")
            {
                return ToneLibrary(query, cookie);
            }
            if (path.StartsWith("/mail/pc/", StringComparison.OrdinalIgnoreCase))
            {
                return MailBox(path.Substring("/mail/pc/".Length), cookie);
            }
            if (path.Equals("/liveupdate/UpdateInfo.ashx", StringComparison.OrdinalIgnoreCase))
            {
                return UpdateInfo(query["Version"] ?? string.Empty);
            }
            if (path.StartsWith("/liveupdate/download/", StringComparison.OrdinalIgnoreCase))
            {
                string file = Path.Combine(UpdatesDir, Path.GetFileName(path));
                if (!File.Exists(file))
                {
                    return new HttpAnswer(404, "Not Found", string.Empty);
                }
                HttpAnswer package = new HttpAnswer(200, "OK", string.Empty);
                package.Data = File.ReadAllBytes(file);
                return package;
            }
            if (path.Equals("/weather/GetWeatherInfo.aspx", StringComparison.OrdinalIgnoreCase))
            {
                return Weather(query["Region"], query["CityCode"]);
            }
            return new HttpAnswer(404, "Not Found", string.Empty);
        }

        /// <summary>
        /// The mini home page of the signed-in user: nickname, mood phrase and buddies.
        /// </summary>
        private HttpAnswer MiniPage(string cookie)
        {
            Account account;
            lock (_ssicTokens)
            {
                _ssicTokens.TryGetValue(cookie ?? string.Empty, out account);
            }
            if (account == null)
            {
                return new HttpAnswer(401, "Unauthorized", "<html><body>Please sign in.</body></html>");
            }
            StringBuilder sb = new StringBuilder("<html><body><h3>");
            sb.Append(SecurityElement.Escape(account.Nickname)).Append("</h3><p>").Append(SecurityElement.Escape(account.Impresa)).Append("</p><ul>");
            foreach (Buddy b in account.Buddies)
            {
                sb.Append("<li>").Append(SecurityElement.Escape(b.Peer.Nickname)).Append("</li>");
            }
            sb.Append("</ul></body></html>");
            return new HttpAnswer(200, "OK", sb.ToString());
        }

        /// <summary>
        /// The bind state (binding_status 1 bound, 0 not), binding and unbinding of the signed-in
        /// user's mobile mailbox.
        /// </summary>
        private HttpAnswer MailBox(string page, string cookie)
        {
            Account account;
            lock (_ssicTokens)
            {
                _ssicTokens.TryGetValue(cookie ?? string.Empty, out account);
            }
            if (account == null)
            {
                return Results(401, "Unauthorized");
            }
            lock (_mailBound)
            {
                if (page.Equals("SendBingRequest.aspx", StringComparison.OrdinalIgnoreCase))
                {
                    _mailBound.Add(account);
                }
                else if (page.Equals("SendCancelBingRequest.aspx", StringComparison.OrdinalIgnoreCase))
                {
                    _mailBound.Remove(account);
                }
                else if (!page.Equals("MobileMailBoxBindInfo.aspx", StringComparison.OrdinalIgnoreCase))
                {
                    return new HttpAnswer(404, "Not Found", string.Empty);
                }
                // the personal info tells the client the same (UserInfo reads email-binding-status)
                string bound = _mailBound.Contains(account) ? "1" : "0", was;
                if (!account.Personal.TryGetValue("email-binding-status", out was) || was != bound)
                {
                    account.Personal["email-binding-status"] = bound;
                    account.PersonalVersion++;
                }
                Log("mailbox of " + account.Sid + ": " + (bound == "1" ? "bound" : "not bound"));
                return new HttpAnswer(200, "OK", "<results><result binding_status=\"" + bound + "\"/></results>");
            }
        }

        /// <summary>
        /// The newest package above the client's version, or, when there is none, the client's
        /// own version with no download (the client then needs no update).
        /// </summary>
        private HttpAnswer UpdateInfo(string clientVersion)
        {
            Version current;
            if (!System.Version.TryParse(clientVersion, out current))
            {
                return new HttpAnswer(400, "Bad Request", string.Empty);
            }
            // the client sends major.minor.build (no revision): a package of the same three parts is not newer
            Version best = new Version(current.Major, current.Minor, Math.Max(current.Build, 0), 0);
            string bestFile = null;
            if (Directory.Exists(UpdatesDir))
            {
                foreach (string file in Directory.GetFiles(UpdatesDir, "*.exe"))
                {
                    Version v;
                    if (System.Version.TryParse(Path.GetFileNameWithoutExtension(file), out v) && v > best)
                    {
                        best = v;
                        bestFile = file;
                    }
                }
            }
            StringBuilder sb = new StringBuilder("<LiveUpdate><Type>optional</Type>");
            if (bestFile == null)
            {
                sb.Append("<BuildTime></BuildTime><TargetVersion>").Append(HttpUtility.UrlEncode(clientVersion, Encoding.UTF8));
                sb.Append("</TargetVersion><DownloadURL></DownloadURL><Size>0</Size><HashCode></HashCode><Details/></LiveUpdate>");
                return new HttpAnswer(200, "OK", sb.ToString());
            }
            byte[] data = File.ReadAllBytes(bestFile);
            string hash;
            using (MD5 md5 = MD5.Create())
            {
                hash = Account.Hex(md5.ComputeHash(data)).ToLowerInvariant();
            }
            sb.Append("<BuildTime>").Append(File.GetLastWriteTime(bestFile).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)).Append("</BuildTime>");
            sb.Append("<TargetVersion>").Append(best).Append("</TargetVersion>");
            sb.Append("<DownloadURL>download/").Append(Path.GetFileName(bestFile)).Append("</DownloadURL>");
            sb.Append("<Size>").Append(data.Length).Append("</Size><HashCode>").Append(hash).Append("</HashCode><Details>");
            string notes = Path.ChangeExtension(bestFile, ".txt");
            if (File.Exists(notes))
            {
                foreach (string line in File.ReadAllLines(notes))
                {
                    sb.Append("<Detail>").Append(SecurityElement.Escape(line)).Append("</Detail>");
                }
            }
            sb.Append("</Details></LiveUpdate>");
            return new HttpAnswer(200, "OK", sb.ToString());
        }

        /// <summary>
        /// The forecast of a city: Region is nationality.province.city. (WeatherReportManager's
        /// V4 request), CityCode the city code alone; the days are dated from today. An unknown
        /// city is 404, as the client's retry reads it.
        /// </summary>
        private HttpAnswer Weather(string region, string cityCode)
        {
            string code = cityCode;
            if (region != null)
            {
                string[] parts = region.Split('.');
                code = parts.Length > 2 ? parts[2] : null;
            }
            XmlElement city = null;
            if (!string.IsNullOrEmpty(code) && File.Exists(WeatherFile))
            {
                XmlDocument data = new XmlDocument();
                data.Load(WeatherFile);
                foreach (XmlElement c in data.DocumentElement.SelectNodes("city"))
                {
                    if (c.GetAttribute("code") == code)
                    {
                        city = c;
                    }
                }
            }
            if (city == null)
            {
                return new HttpAnswer(404, "Not Found", string.Empty);
            }
            DateTime today = DateTime.Now;
            StringBuilder sb = new StringBuilder("<weather-info><display><time>");
            sb.Append(today.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)).Append("</time></display>");
            int day = 0;
            foreach (XmlElement d in city.SelectNodes("day"))
            {
                sb.Append("<weather><date>").Append(today.AddDays(day++).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)).Append("</date>");
                foreach (string name in new string[] { "code", "description", "temperature", "wind-direction", "wind-power" })
                {
                    sb.Append('<').Append(name).Append('>').Append(SecurityElement.Escape(d.GetAttribute(name))).Append("</").Append(name).Append('>');
                }
                sb.Append("</weather>");
            }
            sb.Append("</weather-info>");
            return new HttpAnswer(200, "OK", sb.ToString());
        }
    }
}
