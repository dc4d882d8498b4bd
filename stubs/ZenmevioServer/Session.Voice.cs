// ZenmevioServer: the invitations of a voice chat (I with s=VoiceChat on the main connection).
// The server hands the caller's invitation to the user its To names and gives the caller that
// user's own answers (ringing, accept, refuse, time-out); the caller's cancel (C) reaches him too.
// Who is dialled once they accepted is S StartVoiceChat (Session.Chat.cs).
using System.Collections.Generic;
using Zenmevio.Base.Sipc;

namespace ZenmevioServer
{
    public partial class Session
    {
        private void VoiceInvite(SipcRequest req)
        {
            Account peer = req.To != null ? Store.ByUri(req.To.Value) : null;
            Session s = peer != null ? _server.OnlineSession(peer) : null;
            if (s == null)
            {
                Reply(req, peer == null ? 404 : 480, peer == null ? "Not Found" : "Temporarily Unavailable", null);
                _server.Log("voice chat invitation from " + Account.Sid + " to " + (req.To != null ? req.To.Value : "?") + ": " + (peer == null ? "no such user" : "not signed in"));
                return;
            }
            long id = _server.NextCallId();
            lock (_server.VoiceInvites)
            {
                _server.VoiceInvites[id] = new VoiceInvitation { Caller = this, Request = req, Peer = s };
            }
            s.Send(new SipcRequestData { Method = "I", From = Account.Uri(Domain), CallId = id, Body = req.Body }.Build(_server, peer));
            _server.Log("voice chat invitation from " + Account.Sid + " to " + peer.Sid);
        }

        /// <summary>The caller's C: to the invited user, on the invitation the server sent him.</summary>
        private bool VoiceCancel(SipcRequest req)
        {
            long id = 0;
            VoiceInvitation v = null;
            lock (_server.VoiceInvites)
            {
                foreach (KeyValuePair<long, VoiceInvitation> kv in _server.VoiceInvites)
                {
                    if (kv.Value.Caller == this && kv.Value.Request.CallId.CallId == req.CallId.CallId)
                    {
                        id = kv.Key;
                        v = kv.Value;
                    }
                }
                _server.VoiceInvites.Remove(id);
            }
            if (v == null)
            {
                return false;
            }
            v.Peer.Send(new SipcRequestData { Method = "C", From = Account.Uri(Domain), CallId = id }.Build(_server, v.Peer.Account));
            Reply(req, 200, "OK", null);
            _server.Log("voice chat invitation from " + Account.Sid + " to " + v.Peer.Account.Sid + " cancelled");
            return true;
        }

        /// <summary>The invited user's answer, to the caller's invitation (an answer to a chat's goes to Session.Chat.cs).</summary>
        private void VoiceAnswer(SipcResponse rsp)
        {
            if (ChatInviteAnswered(rsp))
            {
                return;
            }
            VoiceInvitation v;
            lock (_server.VoiceInvites)
            {
                if (rsp.CallId == null || !_server.VoiceInvites.TryGetValue(rsp.CallId.CallId, out v) || v.Peer != this)
                {
                    return;
                }
                if (rsp.StatusCode >= 200)
                {
                    _server.VoiceInvites.Remove(rsp.CallId.CallId);
                }
            }
            SipcResponse answer = new SipcResponse(rsp.StatusCode, rsp.ReasonPhrase, v.Request);
            answer.Body = rsp.Body;
            v.Caller.Send(answer);
            if (rsp.StatusCode >= 200)
            {
                _server.Log("voice chat invitation from " + v.Caller.Account.Sid + ": " + Account.Sid + " answered " + rsp.StatusCode + " " + rsp.ReasonPhrase);
            }
        }
    }

    internal class VoiceInvitation
    {
        public Session Caller;
        public SipcRequest Request;
        public Session Peer;
    }

    public partial class Server
    {
        /// <summary>The voice chat invitations not yet answered, by the Call-ID the server gave them.</summary>
        internal readonly Dictionary<long, VoiceInvitation> VoiceInvites = new Dictionary<long, VoiceInvitation>();
    }
}
