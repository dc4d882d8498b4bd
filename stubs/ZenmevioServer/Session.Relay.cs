// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// Shared files on the main connection. A file offered (IN share-content) in the conversation with
// oneself (ConversationManagerImp.SendFileToSelf) goes to one's phone through the relay. The phone
// cannot answer, so the server accepts it for it; the client then uploads the file to the relay
// (HttpFront.Relay.cs), and its complete IN has the phone told by a WAP push. An IN or O to a
// buddy (a chat that has no conversation server) goes on to him, and the relay keeps what it
// offers, as a conversation does (Chat.Relay).
using Zenmevio.Base.Sipc;

namespace ZenmevioServer
{
    public partial class Session
    {
        /// <summary>
        /// IN or O on the main connection: 200. To another user, it goes on to him, on the call of
        /// the two (as M does). An offer (action type="share-content" with its file) is kept by the
        /// relay; to this user's own uri the phone's side accepts it in the same conversation
        /// (share-content action="accept" with the offered url and id, as
        /// Dialog.DoReceiveShareContentAcceptInfo reads it); a complete or cancel about such a
        /// file ends it.
        /// </summary>
        private void Info(SipcRequest req)
        {
            Reply(req, 200, "OK", null);
            Account peer = req.To != null ? Store.ByUri(req.To.Value) : null;
            RelayFile relay = req.Method == "IN" && peer != null ? _server.RelayInfo(Account, peer, req.Body) : null;
            if (peer != null && peer != Account && _server.OnlineSession(peer) != null)
            {
                long[] pair = _server.PairCallId(Account, peer);
                SipcRequest fwd = new SipcRequestData { Method = req.Method, From = Account.Uri(Domain), CallId = pair[0], CSeq = (int)pair[1], Body = req.Body }.Build(_server, peer);
                foreach (SipcHeader k in req.GetHeaders(SipcHeaderNames.Supported))
                {
                    fwd.AddHeader(new SipcSupportedHeader(k.Value));
                }
                _server.OnlineSession(peer).Send(fwd);
            }
            if (relay == null || relay.To != null)
            {
                return;
            }
            string accept = "<share-content action=\"accept\"><file url=\"" + Esc(relay.Url) + "\" id=\"" + Esc(relay.Id) + "\"/></share-content>";
            Send(new SipcRequestData { Method = "IN", From = Account.Uri(Domain), CallId = req.CallId.CallId, Body = accept }.Build(_server, Account));
        }
    }
}
