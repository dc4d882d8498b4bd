// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// Personal groups over HTTP: the group categories (the create and settings dialogs' lists), the
// no-responsibility declaration a user agrees to before creating a group, the group portraits
// (PersonalGroupManager UploadPortraitInThread, DownLoadGroupPortraitInThread) and the page of the
// group heat rules (the rank bars' link).
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.IO;

namespace ZenmevioServer
{
    public partial class Server
    {
        /// <summary>
        /// The categories as PersonalGroupManager.LoadGroupCategoryXmlNode reads them: category
        /// (id, name) with its sub-categories.
        /// </summary>
        internal const string GroupCategories =
            "<categories version=\"1\">"
            + "<category id=\"1\" name=\"Hobbies\"><category id=\"11\" name=\"Games\"/><category id=\"12\" name=\"Tea and food\"/></category>"
            + "<category id=\"2\" name=\"Work\"><category id=\"21\" name=\"Colleagues\"/><category id=\"22\" name=\"Trade\"/></category>"
            + "</categories>";

        private const string GroupDeclaration =
            "A group's owner answers for what its members share in it. The service keeps no copy of a group's messages.";

        private static readonly string GroupScoreRule =
            "<html><body><p>A group's heat is the level its messages of the last seven days reach: "
            + string.Join(", ", Session.HeatLevels) + " messages make levels 1 to " + Session.HeatLevels.Length + ".</p></body></html>";

        private HttpAnswer PersonalGroups(string path, NameValueCollection query, string cookie, byte[] body)
        {
            if (path.Equals("/pg/setportrait.aspx", StringComparison.OrdinalIgnoreCase))
            {
                return SetGroupPortrait(query["group-uri"], cookie, body);
            }
            if (path.Equals("/pg/getportrait.aspx", StringComparison.OrdinalIgnoreCase))
            {
                PersonalGroup g = Store.GroupByUri(query["uri"]);
                byte[] portrait = g != null ? Session.Data(g).Portrait : null;
                return portrait != null ? new HttpAnswer(200, "OK", null) { Data = portrait } : new HttpAnswer(404, "Not Found", string.Empty);
            }
            if (path.Equals("/pg/score-rule.aspx", StringComparison.OrdinalIgnoreCase))
            {
                return new HttpAnswer(200, "OK", GroupScoreRule);
            }
            if (path.Equals("/pg/category.aspx", StringComparison.OrdinalIgnoreCase))
            {
                return new HttpAnswer(200, "OK", GroupCategories);
            }
            if (path.Equals("/pg/declaration.aspx", StringComparison.OrdinalIgnoreCase))
            {
                return new HttpAnswer(200, "OK", GroupDeclaration);
            }
            return new HttpAnswer(404, "Not Found", string.Empty);
        }

        /// <summary>
        /// POST of a JPEG for the group named in group-uri by a signed-in member (the ssic cookie):
        /// 401 without one, 404 for no such group, 415 for a body that is no picture; the answer's
        /// body is the portrait's new CRC.
        /// </summary>
        private HttpAnswer SetGroupPortrait(string groupUri, string cookie, byte[] body)
        {
            Account account;
            lock (_ssicTokens)
            {
                _ssicTokens.TryGetValue(cookie ?? string.Empty, out account);
            }
            Session session = account != null ? OnlineSession(account) : null;
            if (session == null)
            {
                return new HttpAnswer(401, "Unauthorized", string.Empty);
            }
            PersonalGroup g = Store.GroupByUri(groupUri);
            if (g == null)
            {
                return new HttpAnswer(404, "Not Found", string.Empty);
            }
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
            string crc;
            int code = session.SetGroupPortrait(g, body, out crc);
            return code == 200 ? new HttpAnswer(200, "OK", crc) : new HttpAnswer(code, "Forbidden", string.Empty);
        }
    }
}
