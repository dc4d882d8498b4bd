/*
 * Runs the SOCKS4 exchange for a proxy check. SOCKS4 has no separate login step, so Authenticate
 * sends the connect request for the destination host and port and parses the proxy's reply. The
 * other steps keep the base class's defaults, which succeed without sending anything.
 */
using Zenmevio.Client.CommLayer.SocksSipConnection;

namespace Zenmevio.Client.CommLayer.NetworkDetect
{
    sealed class Socks4ProxyDetectProcedure : SocksProxyDetectProcedure
    {
        public Socks4ProxyDetectProcedure(string proxyUrl,
            int proxyPort,
            string userName,
            string passWord,
            string dstUrl,
            int dstPort):base(proxyUrl,proxyPort,userName,passWord,dstUrl,dstPort)
        { }
        #region override operation
        public override bool Authenticate(out SocksMessage Msg)
        {
            try
            {
                ConnectToServerSocks4Message smsg = new ConnectToServerSocks4Message(_dstUrl, _dstPort);
                client.Send(smsg.ToBinary());
                // A zero-byte receive means the proxy closed the connection, so the step fails
                // with no message; any exception, including a reply parse failure, also yields
                // false.
                int i = client.Receive(buffer);
                if (i == 0)
                {
                    Msg = null;
                    return false;
                }
                Msg = ReplyRequirmentSocks4Message.Parse(buffer);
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
