/*
 * Performs the three SOCKS5 request steps over the socket opened by the base class: offering
 * authentication methods, sending a user name and password, and asking the proxy to connect to the
 * destination. Each step sends one message, reads one reply into the shared 256-byte buffer and
 * parses it into a message for the caller. A closed connection or any exception makes the step
 * return false with a null message.
 */
using Zenmevio.Client.CommLayer.SocksSipConnection;

namespace Zenmevio.Client.CommLayer.NetworkDetect
{
    sealed class Socks5ProxyDetectProcedure : SocksProxyDetectProcedure
    {
        public Socks5ProxyDetectProcedure(string proxyUrl,
            int proxyPort,
            string userName,
            string passWord,
            string dstUrl,
            int dstPort)
            : base(proxyUrl, proxyPort, userName, passWord, dstUrl, dstPort)
        { }
        #region override operation
        public override bool QueryAuthMethod(out SocksMessage Msg)
        {
            QueryMethodSocks5Message qmsg;
            int i;
            try
            {
                qmsg = null;
                // Password authentication is offered only when a user name was given; otherwise
                // only the no-authentication method is listed.
                if (_userName.Length > 0)
                {
                    qmsg = new QueryMethodSocks5Message(new SocksMethod[] { SocksMethod.None, SocksMethod.Password });
                }
                else
                {
                    qmsg = new QueryMethodSocks5Message(new SocksMethod[] { SocksMethod.None });
                }
                client.Send(qmsg.ToBinary());
                i = client.Receive(buffer);
                if (i == 0)
                {
                    Msg = null;
                    return false;
                }
                Msg = ReplyQueryMethodSocks5Message.Parse(buffer);
                return true;
            }
            catch
            {
                Msg = null;
                return false;
            }
        }

        public override bool Authenticate(out SocksMessage Msg)
        {
            try
            {
                // In SOCKS5 this sub-negotiation follows the proxy choosing the password method in
                // its reply to QueryAuthMethod.
                PasswordMethodSocks5Message pmsg = new PasswordMethodSocks5Message(_userName, _passWord);
                client.Send(pmsg.ToBinary());
                int i = client.Receive(buffer);
                if (i == 0)
                {
                    Msg = null;
                    return false;
                }
                Msg = ReplyPasswordMethodSocks5Message.Parse(buffer);
                return true;
            }
            catch
            {
                Msg = null;
                return false;
            }
        }

        public override bool BindToServer(out SocksMessage Msg)
        {
            try
            {
                // The connect request names the destination given to the constructor, not the
                // proxy endpoint.
                ConnectToServerSocks5Message smsg = new ConnectToServerSocks5Message(_dstUrl, _dstPort);
                client.Send(smsg.ToBinary());
                int i = client.Receive(buffer);
                if (i == 0)
                {
                    Msg = null;
                    return false;
                }
                Msg = ReplyRequirmentSocks5Message.Parse(buffer);
                return true;
            }
            catch
            {
                Msg = null;
                return false;
            }
        }
        #endregion override operation

    }
}
