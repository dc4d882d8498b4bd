// ZenmevioServer: the services a user can subscribe from the client's service menu. The sign-in
// reply lists them (user-info/services: id, name, desc, subscribed 1/0, as User.LoadServicesNode
// reads); SubscribeService and UnsubscribeService change the user's set and answer each service
// asked for with a status (ValueAddedService.UpdateUserService): 200 changed, 409 already
// subscribed (or not subscribed), 404 no such service.
using System.Text;
using System.Xml;
using Zenmevio.Base.Sipc;

namespace ZenmevioServer
{
    public partial class Session
    {
        /// <summary>The services offered here: id, name, description.</summary>
        private static readonly string[][] OfferedServices =
        {
            new string[] { "VodafoneFederation", "跨运营商互通", "与其他运营商的用户互发消息" },
        };

        private static string ServicesXml(Account a)
        {
            StringBuilder sb = new StringBuilder();
            lock (a)
            {
                sb.Append("<services version=\"").Append(a.Services.Count + 1).Append("\">");
                foreach (string[] s in OfferedServices)
                {
                    sb.AppendFormat("<service id=\"{0}\" name=\"{1}\" desc=\"{2}\" subscribed=\"{3}\"/>",
                        Esc(s[0]), Esc(s[1]), Esc(s[2]), a.Services.Contains(s[0]) ? 1 : 0);
                }
            }
            return sb.Append("</services>").ToString();
        }

        private void SubscribeService(SipcRequest req, XmlDocument doc, bool subscribe)
        {
            StringBuilder sb = new StringBuilder("<results><services>");
            foreach (XmlNode node in doc.SelectNodes("//service"))
            {
                string id = Attr(node, "id") ?? string.Empty;
                int status;
                lock (Account)
                {
                    if (!System.Array.Exists(OfferedServices, s => s[0] == id))
                    {
                        status = 404;
                    }
                    else
                    {
                        status = (subscribe ? Account.Services.Add(id) : Account.Services.Remove(id)) ? 200 : 409;
                    }
                }
                _server.Log(Account.Sid + (subscribe ? " subscribes " : " unsubscribes ") + id + ": " + status);
                sb.Append("<service id=\"").Append(Esc(id)).Append("\" status=\"").Append(status).Append("\"/>");
            }
            Reply(req, 200, "OK", sb.Append("</services></results>").ToString());
        }
    }
}
