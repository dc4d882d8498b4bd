/*
 * Read-only connection settings passed to ConnectionFactory.TestConnection: host, port and
 * credentials for an HTTP proxy and a SOCKS proxy. The flags UseDirect, UseHttpProxy, UseIeProxy
 * and UseSocksProxy say which route to use.
 */
namespace Zenmevio.Client.Base
{
    /// <summary>
    /// 连接配置信息，包含代理和Ggis信息
    /// </summary>
    public interface IConnectionConfigation
    {
        #region Http proxy
        string HttpProxyUserName { get; }
        string HttpProxyPassword { get; }
        string HttpProxyHost { get; }
        /// <summary>
        /// Port number paired with HttpProxyHost.
        /// </summary>
        int HttpProxyPort { get; }
        bool UseHttpProxy { get; }
        bool UseIeProxy { get; }
        #endregion
        #region socks proxy
        string SocksProxyHost { get; }
        int SocksProxyPort { get; }
        string SocksProxyUserName { get; }
        string SocksProxyPassword { get; }
        bool UseSocksProxy { get; }
        #endregion

        bool UseDirect { get; }
    }
}
