// ZenmevioServer: the operator's trigger for a system message. The real server sends system
// messages at its own will; here `GET /admin/sysmsg?to=SID-or-mobile&text=…[&url=…][&style=…]
// [&type=1][&show-once=0]` sends one now to that signed-in user, as an M with N: system-message
// and the <msg> body MainForm.ConversationManager_ReceiveSystemMessage reads.
using System.Collections.Specialized;
using System.Security;

namespace ZenmevioServer
{
    public partial class Server
    {
        private HttpAnswer SendSystemMessage(NameValueCollection query)
        {
            string to = query["to"] ?? string.Empty;
            Account account = Store.BySid(to) ?? Store.ByMobile(to);
            if (account == null || OnlineSession(account) == null || string.IsNullOrEmpty(query["text"]))
            {
                return new HttpAnswer(404, "Not Found", account == null ? "no such user" : "not signed in or no text");
            }
            string id = NextMessageId();
            string body = "<msg id=\"" + id + "\" type=\"" + SecurityElement.Escape(query["type"] ?? "1")
                + "\" show-once=\"" + SecurityElement.Escape(query["show-once"] ?? "0") + "\"><content>"
                + SecurityElement.Escape(query["text"]) + "</content>"
                + (query["url"] == null ? string.Empty : "<url style=\"" + SecurityElement.Escape(query["style"] ?? string.Empty) + "\">" + SecurityElement.Escape(query["url"]) + "</url>")
                + "</msg>";
            Deliver(account, new SipcRequestData { Event = "system-message", ContentType = "text/plain", Body = body });
            Log("system message " + id + " to " + account.Sid + ": " + body);
            return new HttpAnswer(200, "OK", id);
        }
    }
}
