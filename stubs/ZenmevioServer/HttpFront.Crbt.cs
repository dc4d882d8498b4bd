// ZenmevioServer: the ring-back tone library page (the music library window, ColorRingManager),
// which the client opens as the redirect page of WebFunction.SetColorRing (key 3331) with the
// library owner's number in tosid.
using System.Collections.Specialized;
using System.Security;
using System.Text;

namespace ZenmevioServer
{
    public partial class Server
    {
        /// <summary>
        /// The tones the owner has, his default one and the one he plays to the signed-in viewer
        /// (c, or the ssic cookie) marked.
        /// </summary>
        private HttpAnswer ToneLibrary(NameValueCollection query, string cookie)
        {
            Account viewer;
            lock (_ssicTokens)
            {
                _ssicTokens.TryGetValue(query["c"] ?? cookie ?? string.Empty, out viewer);
            }
            Account owner = Store.BySid(query["tosid"] ?? string.Empty);
            if (viewer == null || owner == null)
            {
                return new HttpAnswer(viewer == null ? 401 : 404, viewer == null ? "Unauthorized" : "Not Found", "<html><body>No such library.</body></html>");
            }
            string def;
            owner.Personal.TryGetValue("ring-back-tone", out def);
            Tone heard = Store.ToneFor(owner, viewer);
            StringBuilder sb = new StringBuilder("<html><body><h3>");
            sb.Append(SecurityElement.Escape(owner.Nickname)).Append("</h3><ul>");
            foreach (string code in owner.OwnedTones())
            {
                Tone t = Store.ToneByCode(code);
                if (t == null)
                {
                    continue;
                }
                sb.Append("<li>").Append(SecurityElement.Escape(t.Name)).Append(" - ").Append(SecurityElement.Escape(t.Singer))
                    .Append(" (").Append(SecurityElement.Escape(t.Price)).Append(')');
                if (code == def)
                {
                    sb.Append(" [default]");
                }
                if (heard == t && owner != viewer)
                {
                    sb.Append(" [plays to you]");
                }
                sb.Append("</li>");
            }
            sb.Append("</ul></body></html>");
            return new HttpAnswer(200, "OK", sb.ToString());
        }
    }
}
