/*
 * Internal to this assembly: an HTTP proxy (1) or a SOCKS proxy (5).
 */
namespace WelreTia
{
    enum ProxyType
    {
        HttpProxy = 1,
        SocksProxy = 5		//SOCKS5
    }
}
