/*
 * Proxy route for a connection. Socks and Http are aliases with the same values as SocksProxy and
 * HttpProxy.
 */
namespace Zenmevio.Client.Base
{
    public enum ConnectionType
    {
        Direct,
        SocksProxy,
        HttpProxy,
        Socks = SocksProxy,
        Http = HttpProxy
    }
}
