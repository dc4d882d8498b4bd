/*
 * Reads the current user's proxy settings from the registry and extracts the HTTP proxy's host and
 * optional port; any failure reads as no proxy.
 */
using System;
using Microsoft.Win32;

namespace Zenmevio.Utils
{
    /// <summary>
    /// The browser's proxy settings, from the current user's Internet Settings.
    /// </summary>
    public static class IeConfig
    {
        private const string InternetSettingsKey = @"Software\Microsoft\Windows\CurrentVersion\Internet Settings";

        /// <summary>
        /// Reads the HTTP proxy when one is switched on. ProxyServer is "host:port" for all
        /// protocols or "http=host:port;https=..." per protocol; port is null when not given.
        /// </summary>
        public static bool ReadIeHttpProxySetting(out string host, out int? port)
        {
            host = null;
            port = null;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(InternetSettingsKey))
                {
                    // A ProxyEnable that is 0 or missing means proxies are off, whatever
                    // ProxyServer holds.
                    if (key == null || Convert.ToInt32(key.GetValue("ProxyEnable", 0)) == 0)
                    {
                        return false;
                    }
                    string server = key.GetValue("ProxyServer") as string;
                    if (string.IsNullOrEmpty(server))
                    {
                        return false;
                    }
                    string address = null;
                    // An http= entry wins over any other; otherwise the first entry without a
                    // protocol is used. For example, "http=proxy:8080;https=sec:443" gives
                    // "proxy:8080", while "ftp=f:21" alone gives nothing.
                    foreach (string part in server.Split(';'))
                    {
                        string item = part.Trim();
                        int eq = item.IndexOf('=');
                        if (eq < 0)
                        {
                            address = address ?? item;
                        }
                        else if (item.Substring(0, eq).Trim().Equals("http", StringComparison.OrdinalIgnoreCase))
                        {
                            address = item.Substring(eq + 1).Trim();
                        }
                    }
                    if (string.IsNullOrEmpty(address))
                    {
                        return false;
                    }
                    int colon = address.LastIndexOf(':');
                    int value;
                    // The port is whatever follows the last colon, if it parses as an int:
                    // "proxy:8080" gives host "proxy" and port 8080, while "proxy" or "proxy:x"
                    // keeps the whole text as the host with no port.
                    if (colon > 0 && int.TryParse(address.Substring(colon + 1), out value))
                    {
                        host = address.Substring(0, colon);
                        port = value;
                    }
                    else
                    {
                        host = address;
                    }
                    return true;
                }
            }
            catch (Exception)
            {
                // An unreadable key, or a ProxyEnable that cannot be converted, ends here with
                // both outputs null.
                return false;
            }
        }
    }
}
