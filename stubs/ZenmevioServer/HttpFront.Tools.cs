// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// The HTTP side of the tools: the online upgrade (update description and package, from the
// update folder) and the weather report (from weather.xml), plus the navigator addresses the
// client reads for them and for the web pages before sign-in.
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
        /// The navigator's http-applications of the tools (SystemSetting reads each by its name).
        /// </summary>
        private static string ToolsHttpApplications(string http)
        {
            return "<weather-info-url>" + http + "/weather/</weather-info-url>";
        }

        /// <summary>
        /// The navigator's client-config items: the web pages before sign-in (MainForm.GetUrlBeforeLoginInThread)
        /// and the redirect page of the web functions (FunctionHelper.RedirectUrl).
        /// </summary>
        private static string ToolsClientConfig(string http)
        {
            return "<item key=\"get-pwd-url\" value=\"" + http + "/web/getpassword\"/>"
                + "<item key=\"lite-user-register-url\" value=\"" + http + "/web/register\"/>"
                + "<item key=\"info-redirect-url\" value=\"" + http + "/web/redirect.aspx?key=\"/>";
        }

        private HttpAnswer Tools(string path, NameValueCollection query)
        {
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
            Version best = current;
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
