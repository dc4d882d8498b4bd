/*
 * Resolves the host and port of the proxy used for outgoing connections. An explicit WebProxy
 * gives the host and port of its Address. Any other non-null proxy falls back to the Internet
 * Explorer HTTP proxy setting read by IeConfig. When that read fails, or no proxy is given, the
 * host is empty and the port is 80.
 */
using System.Net;
using System.Runtime.CompilerServices;
using Zenmevio.Utils;

namespace Zenmevio.Client.CommLayer
{
    internal static class CommHelper
    {
        public static string GetProxyHost(IWebProxy webProxy)
        {
            if (webProxy == null)
            {
                return string.Empty;
            }

            if (webProxy is WebProxy)
            {
                return (webProxy as WebProxy).Address.Host;
            }

            string proxyHost;
            int? proxyPort;
            if (IeConfig.ReadIeHttpProxySetting(out proxyHost, out proxyPort))
            {
                return proxyHost;
            }

            return string.Empty;
        }

        public static int GetProxyPort(IWebProxy webProxy)
        {
            if (webProxy == null)
            {
                return 80;
            }

            if (webProxy is WebProxy)
            {
                return (webProxy as WebProxy).Address.Port;
            }

            string proxyHost;
            int? proxyPort;
            if (IeConfig.ReadIeHttpProxySetting(out proxyHost, out proxyPort))
            {
                return proxyPort.Value;
            }
            return 80;
        }
    }
}
