using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;

namespace Zenmevio.Client.Utils.Information.Network
{
    public static class Tracert
    {
        private const int MaxHops = 30;
        private const int TimeoutMilliseconds = 1000;

        /// <summary>
        /// The routers on the way to host, found by echo requests of rising time-to-live, as
        /// their addresses separated by ";" ("*" for a hop that did not answer). Ends at the
        /// host or after 30 hops.
        /// </summary>
        public static string GetRouterString(string host)
        {
            List<string> hops = new List<string>();
            byte[] buffer = new byte[32];
            using (Ping ping = new Ping())
            {
                for (int ttl = 1; ttl <= MaxHops; ttl++)
                {
                    PingReply reply = ping.Send(host, TimeoutMilliseconds, buffer, new PingOptions(ttl, true));
                    if (reply.Status == IPStatus.TtlExpired || reply.Status == IPStatus.Success)
                    {
                        hops.Add(reply.Address.ToString());
                        if (reply.Status == IPStatus.Success)
                        {
                            break;
                        }
                    }
                    else
                    {
                        hops.Add("*");
                    }
                }
            }
            return string.Join(";", hops.ToArray());
        }
    }
}
