// ZenmevioServer: the portrait service (the navigator's get-portrait and set-portrait). A signed-in
// user POSTs its picture with its ssic cookie (PortraitHelper.AsyncUploadPortrait) and gets the
// picture's CRC back; the user's personal info (portrait-crc) and the presence its watchers get
// (p) then carry that CRC, and anyone signed in downloads the picture by the user's uri
// (?Uri=…&Size=…&c=<ssic>, PortraitHelper's download), 404 while the user has none.
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Globalization;
using System.IO;

namespace ZenmevioServer
{
    public partial class Server
    {
        private static string PortraitHttpApplications(string http)
        {
            return "<get-portrait>" + http + "/hds/getportrait.aspx</get-portrait><set-portrait>" + http + "/hds/setportrait.aspx</set-portrait>";
        }

        private HttpAnswer Portraits(string path, NameValueCollection query, string cookie, byte[] body)
        {
            Account caller;
            lock (_ssicTokens)
            {
                _ssicTokens.TryGetValue(cookie ?? query["c"] ?? string.Empty, out caller);
            }
            if (caller == null)
            {
                return Results(401, "Unauthorized");
            }
            if (path.Equals("/hds/getportrait.aspx", StringComparison.OrdinalIgnoreCase))
            {
                Account a = Store.ByUri(query["Uri"] ?? string.Empty);
                byte[] picture = a != null ? a.Portrait : null;
                if (picture == null)
                {
                    return new HttpAnswer(404, "Not Found", string.Empty);
                }
                return new HttpAnswer(200, "OK", null) { Data = picture };
            }
            if (!path.Equals("/hds/setportrait.aspx", StringComparison.OrdinalIgnoreCase))
            {
                return new HttpAnswer(404, "Not Found", string.Empty);
            }
            // what does not decode as a picture is refused as the client's error path reads it
            try
            {
                using (Image.FromStream(new MemoryStream(body)))
                {
                }
            }
            catch (ArgumentException)
            {
                return new HttpAnswer(415, "Unsupported Media Type", string.Empty);
            }
            string crc = Crc32(body).ToString("X8", CultureInfo.InvariantCulture);
            lock (caller)
            {
                caller.Portrait = body;
                caller.Personal["portrait-crc"] = crc;
                caller.PersonalVersion++;
            }
            Log("portrait of " + caller.Sid + " set: " + body.Length + " bytes, crc " + crc);
            PushPresenceToWatchers(caller);
            return new HttpAnswer(200, "OK", crc);
        }

        private static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            return ~crc;
        }
    }
}
