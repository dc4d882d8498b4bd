// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// The HTTP side: the navigator's system configuration, the SSI sign-in, the password-cache switch
// and the connection test (the portraits: HttpFront.Portraits.cs; the SIPC tunnel:
// HttpFront.Tunnel.cs). Plain HTTP/1.1 on the same port as SIPC, one request a connection.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Security;
using System.Text;
using System.Web;
using System.Xml;

namespace ZenmevioServer
{
    public partial class Server
    {
        private readonly Dictionary<string, Account> _ssicTokens = new Dictionary<string, Account>();

        /// <summary>
        /// Reads one HTTP request (head already partly in buffered) and answers it.
        /// </summary>
        private void ServeHttp(NetworkStream stream, MemoryStream buffered)
        {
            byte[] chunk = new byte[4096];
            int headEnd;
            while ((headEnd = IndexOfHeadEnd(buffered)) < 0)
            {
                int n = stream.Read(chunk, 0, chunk.Length);
                if (n <= 0)
                {
                    return;
                }
                buffered.Write(chunk, 0, n);
            }
            byte[] data = buffered.ToArray();
            string head = Encoding.ASCII.GetString(data, 0, headEnd);
            string[] lines = head.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            string[] start = lines[0].Split(' ');
            NameValueCollection headers = new NameValueCollection(StringComparer.OrdinalIgnoreCase);
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                if (colon > 0)
                {
                    headers[lines[i].Substring(0, colon).Trim()] = lines[i].Substring(colon + 1).Trim();
                }
            }
            int length = 0;
            int.TryParse(headers["Content-Length"], out length);
            MemoryStream body = new MemoryStream();
            body.Write(data, headEnd + 4, data.Length - headEnd - 4);
            while (body.Length < length)
            {
                int n = stream.Read(chunk, 0, chunk.Length);
                if (n <= 0)
                {
                    break;
                }
                body.Write(chunk, 0, n);
            }
            string target = start.Length > 1 ? start[1] : "/";
            int q = target.IndexOf('?');
            string path = q < 0 ? target : target.Substring(0, q);
            NameValueCollection query = HttpUtility.ParseQueryString(q < 0 ? string.Empty : target.Substring(q + 1));
            string cookie = ReadCookie(headers["Cookie"], "ssic");

            HttpAnswer answer;
            if (path.StartsWith("/nav/", StringComparison.OrdinalIgnoreCase))
            {
                answer = Navigator(Encoding.UTF8.GetString(body.ToArray()).TrimStart('\uFEFF'));
            }
            else if (path.Equals("/ssi/signin", StringComparison.OrdinalIgnoreCase))
            {
                answer = SignIn(query, cookie);
            }
            else if (path.Equals("/ht/s.aspx", StringComparison.OrdinalIgnoreCase))
            {
                answer = HttpTunnel(query, headers["Pragma"], body.ToArray());
            }
            else if (path.Equals("/ssi/switchpwd", StringComparison.OrdinalIgnoreCase))
            {
                answer = SwitchPassword(query);
            }
            else if (path.StartsWith("/liveupdate/", StringComparison.OrdinalIgnoreCase) || path.StartsWith("/weather/", StringComparison.OrdinalIgnoreCase) || path.StartsWith("/mail/", StringComparison.OrdinalIgnoreCase) || path.StartsWith("/web/", StringComparison.OrdinalIgnoreCase))
            {
                answer = Tools(path, query, cookie);
            }
            else if (path.StartsWith("/reg/", StringComparison.OrdinalIgnoreCase))
            {
                answer = Register(path, query, Encoding.UTF8.GetString(body.ToArray()));
            }
            else if (path.StartsWith("/relay/", StringComparison.OrdinalIgnoreCase))
            {
                answer = start[0] == "GET" ? RelayDownload(query, cookie, headers["Range"]) : RelayUpload(start[0], query, cookie, body.ToArray());
            }
            else if (path.StartsWith("/pg/", StringComparison.OrdinalIgnoreCase))
            {
                answer = PersonalGroups(path, query, cookie, body.ToArray());
            }
            else if (path.StartsWith("/hds/", StringComparison.OrdinalIgnoreCase))
            {
                answer = Portraits(path, query, cookie, body.ToArray());
            }
            else if (path.Equals("/admin/sysmsg", StringComparison.OrdinalIgnoreCase))
            {
                answer = SendSystemMessage(query);
            }
            else if (path.Equals("/tabs/gettabinfo.aspx", StringComparison.OrdinalIgnoreCase))
            {
                answer = Tabs(query["ClientType"]);
            }
            else if (path.Equals("/tc.aspx", StringComparison.OrdinalIgnoreCase) || IsTestPage(path))
            {
                answer = new HttpAnswer(200, "OK", "ok");
            }
            else
            {
                answer = new HttpAnswer(404, "Not Found", string.Empty);
            }
            Log("HTTP " + start[0] + " " + target + " -> " + answer.Code);
            byte[] bodyBytes = answer.Data ?? Encoding.UTF8.GetBytes(answer.Body);
            StringBuilder sb = new StringBuilder();
            sb.Append("HTTP/1.1 ").Append(answer.Code).Append(' ').Append(answer.Reason).Append("\r\n");
            sb.Append("Date: ").Append(DateTime.UtcNow.ToString("r", CultureInfo.InvariantCulture)).Append("\r\n");
            sb.Append("Content-Type: text/xml; charset=utf-8\r\n");
            sb.Append("Content-Length: ").Append(bodyBytes.Length).Append("\r\n");
            if (answer.ContentRange != null)
            {
                sb.Append("Content-Range: ").Append(answer.ContentRange).Append("\r\n");
            }
            if (answer.SetCookie != null)
            {
                sb.Append("Set-Cookie: ssic=").Append(answer.SetCookie).Append("; path=/\r\n");
            }
            sb.Append("Connection: close\r\n\r\n");
            byte[] headBytes = Encoding.ASCII.GetBytes(sb.ToString());
            stream.Write(headBytes, 0, headBytes.Length);
            stream.Write(bodyBytes, 0, bodyBytes.Length);
            stream.Flush();
        }

        private class HttpAnswer
        {
            public int Code;
            public string Reason;
            public string Body;
            public string SetCookie;
            /// <summary>A binary body (a download), sent instead of Body.</summary>
            public byte[] Data;
            /// <summary>The part of the file a 206 sends.</summary>
            public string ContentRange;

            public HttpAnswer(int code, string reason, string body)
            {
                Code = code;
                Reason = reason;
                Body = body;
            }
        }

        /// <summary>
        /// The system configuration: every address points at this server. The client's version
        /// is sent back as ClientVersion so that its cache stays.
        /// </summary>
        private HttpAnswer Navigator(string request)
        {
            string version = string.Empty;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(request.TrimStart('\uFEFF'));
                XmlElement client = doc.DocumentElement.SelectSingleNode("client") as XmlElement;
                if (client != null)
                {
                    version = client.GetAttribute("version");
                }
            }
            catch (XmlException)
            {
                return new HttpAnswer(400, "Bad Request", string.Empty);
            }
            string http = "http://127.0.0.1:" + Port;
            StringBuilder sb = new StringBuilder();
            sb.Append("<config>");
            sb.Append(SmsParameters());
            sb.Append(SmsServices());
            sb.Append("<servers version=\"1\">");
            sb.Append(SmsServerVersion());
            sb.Append("<sipc-proxy>127.0.0.1:").Append(Port).Append("</sipc-proxy>");
            sb.Append("<http-tunnel>").Append(http).Append("/ht/s.aspx</http-tunnel>");
            sb.Append("<ssi-app-sign-in-v2>").Append(http).Append("/ssi/signin</ssi-app-sign-in-v2>");
            sb.Append("<group-category>").Append(http).Append("/pg/category.aspx</group-category>");
            sb.Append("<group-website>").Append(http).Append("/pg/space.aspx?group={0}</group-website>");
            // the buddy-match channel's page (the empty list's link opens it; its page is not served)
            sb.Append("<matching-portal>").Append(http).Append("/match/portal.aspx</matching-portal>");
            sb.Append("</servers>");
            // the score each level starts at (SystemSetting.InitParameters, the profile page's level bar), the custom emoticons' limits and the voice chat's (IvrSetting.MaxNumForIVR)
            sb.Append("<parameters version=\"1\"><score-config>0,5,15,30,50,75,105,140,180,225,275</score-config><max-emotion-pic-size>51200</max-emotion-pic-size><max-emotion-pic-rect>120*120</max-emotion-pic-rect>");
            sb.Append("<max-ivr-participants>").Append(Store.MaxIvrParticipants).Append("</max-ivr-participants></parameters>");
            sb.Append("<http-applications version=\"1\">").Append(PortraitHttpApplications(http)).Append(ToolsHttpApplications(http)).Append(RegisterHttpApplications(http)).Append(OptionsHttpApplications(http)).Append(RelayHttpApplications(http)).Append("</http-applications>");
            sb.Append("<client-config version=\"1\"><item key=\"switch-pwd-cache-url\" value=\"").Append(http).Append("/ssi/switchpwd\"/><item key=\"no-responsibility-declaration-url\" value=\"").Append(http).Append("/pg/declaration.aspx\"/><item key=\"group-score-rule-url\" value=\"").Append(http).Append("/pg/score-rule.aspx\"/>").Append(ToolsClientConfig(http)).Append("</client-config>");
            sb.Append(ToolsClient(http));
            sb.Append("<ClientVersion>").Append(SecurityElement.Escape(version)).Append("</ClientVersion>");
            sb.Append("</config>");
            return new HttpAnswer(200, "OK", sb.ToString());
        }

        /// <summary>
        /// SSI sign-in: mobileno or sid with v4digest; a renewal sends only the last ssic cookie.
        /// A wrong password is 401 with the same status-code in the body, as the client's error
        /// path reads it.
        /// </summary>
        private HttpAnswer SignIn(NameValueCollection query, string cookie)
        {
            Account account;
            string mobile = query["mobileno"];
            string sid = query["sid"];
            if (mobile == null && sid == null)
            {
                lock (_ssicTokens)
                {
                    _ssicTokens.TryGetValue(cookie ?? string.Empty, out account);
                }
                if (account == null)
                {
                    return Results(401, "Unauthorized");
                }
            }
            else
            {
                account = mobile != null ? Store.ByMobile(mobile) : Store.BySid(sid);
                if (account == null)
                {
                    return Results(404, "Not Found");
                }
                if (!account.Matches(query["v4digest"]))
                {
                    return Results(401, "Unauthorized");
                }
            }
            string token = IssueSsic(account);
            string body = string.Format(
                "<results status-code=\"200\"><user uri=\"{0}\" mobile-no=\"{1}\" user-id=\"{2}\"><credentials>"
                + "<credential domain=\"im.example\" c=\"{3}\"/><credential domain=\"mail.example\" c=\"{3}\"/>"
                + "<credential domain=\"media.example\" c=\"{3}\"/></credentials></user></results>",
                account.Uri(Store.Domain), account.MobileNo, account.UserId, token);
            HttpAnswer answer = new HttpAnswer(200, "OK", body);
            answer.SetCookie = token;
            return answer;
        }

        /// <summary>
        /// Swaps a plain password for its digest (the hash the client then keeps).
        /// </summary>
        private HttpAnswer SwitchPassword(NameValueCollection query)
        {
            Account account = Store.BySid(query["sid"] ?? string.Empty);
            if (account == null || !account.Matches(query["digest"]))
            {
                return Results(401, "Unauthorized");
            }
            return new HttpAnswer(200, "OK", "<results status-code=\"200\"><password hash=\"" + account.Digest(false) + "\"/></results>");
        }

        /// <summary>A new SSI credential (the ssic cookie the HTTP services take) for the account.</summary>
        internal string IssueSsic(Account account)
        {
            string token = Account.Hex(Guid.NewGuid().ToByteArray());
            lock (_ssicTokens)
            {
                _ssicTokens[token] = account;
            }
            return token;
        }

        private static HttpAnswer Results(int code, string reason)
        {
            return new HttpAnswer(code, reason, "<results status-code=\"" + code + "\"/>");
        }

        private static string ReadCookie(string header, string name)
        {
            if (header == null)
            {
                return null;
            }
            foreach (string part in header.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && part.Substring(0, eq).Trim() == name)
                {
                    return part.Substring(eq + 1).Trim();
                }
            }
            return null;
        }

        private static int IndexOfHeadEnd(MemoryStream buffered)
        {
            byte[] data = buffered.GetBuffer();
            int length = (int)buffered.Length;
            for (int i = 0; i + 3 < length; i++)
            {
                if (data[i] == 13 && data[i + 1] == 10 && data[i + 2] == 13 && data[i + 3] == 10)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
