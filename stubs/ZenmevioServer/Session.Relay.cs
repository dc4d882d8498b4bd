// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// Files to the user's own phone: a file offered (IN share-content) in the conversation with
// oneself (ConversationManagerImp.SendFileToSelf) goes to one's phone through the relay. The phone
// cannot answer, so the server accepts it for it; the client then uploads the file to the relay
// (HttpFront.Relay.cs), and its complete IN has the phone told by a WAP push.
using System.IO;
using System.Xml;
using Zenmevio.Base.Sipc;

namespace ZenmevioServer
{
    public partial class Session
    {
        /// <summary>
        /// IN on the main connection: 200. An offer (action type="share-content" with its file)
        /// to this user's own uri is kept by the relay, and the phone's side accepts it in the
        /// same conversation (share-content action="accept" with the offered url and id, as
        /// Dialog.DoReceiveShareContentAcceptInfo reads it); a complete or cancel about such a
        /// file ends it.
        /// </summary>
        private void Info(SipcRequest req)
        {
            Reply(req, 200, "OK", null);
            string self = Account.Uri(Domain);
            if (req.To == null || req.To.Value != self || string.IsNullOrEmpty(req.Body) || req.Body.IndexOf("share-content") < 0)
            {
                return;
            }
            XmlElement root = Load(req.Body).DocumentElement;
            XmlElement file = root.SelectSingleNode("file") as XmlElement;
            if (file == null)
            {
                return;
            }
            if (root.Name == "share-content")
            {
                _server.EndRelay(Account, file.GetAttribute("id"), root.GetAttribute("action"));
                return;
            }
            long size;
            long.TryParse(file.GetAttribute("size"), out size);
            RelayFile relay = new RelayFile
            {
                Owner = Account,
                Id = file.GetAttribute("id"),
                Name = file.GetAttribute("name"),
                Size = size,
                Md5 = file.GetAttribute("md5"),
                Url = file.GetAttribute("url"),
                Path = Path.Combine(_server.RelayDir, Path.GetFileName(file.GetAttribute("id") + "-" + file.GetAttribute("name")))
            };
            lock (_server.RelayFiles)
            {
                _server.RelayFiles[relay.Id] = relay;
            }
            _server.Log("relay: " + Account.Sid + " sends " + relay.Name + " (" + size + " bytes) to his phone " + Account.MobileNo);
            string accept = "<share-content action=\"accept\"><file url=\"" + Esc(relay.Url) + "\" id=\"" + Esc(relay.Id) + "\"/></share-content>";
            Send(new SipcRequestData { Method = "IN", From = self, CallId = req.CallId.CallId, Body = accept }.Build(_server, Account));
        }
    }
}
