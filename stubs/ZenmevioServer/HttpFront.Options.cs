// ZenmevioServer: the HTTP side of the options. The connection test fetches tc.htm beside the
// HTTP tunnel and beside the SSI sign-in (ConnectionManagerImp QueryTestPage); any answer with a
// success status passes. The main window's channel tabs (ChannelManagerImp.GetChannels, shown and
// ordered by the panel manager) come from channels.xml through the navigator's get-tab-info.
using System;
using System.IO;
using System.Xml;

namespace ZenmevioServer
{
    public partial class Server
    {
        /// <summary>
        /// The channel tabs: a root element holding tabs/tab, each with id, text, uri and ordinal.
        /// </summary>
        public string ChannelsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "channels.xml");

        private static bool IsTestPage(string path)
        {
            return path.Equals("/ht/tc.htm", System.StringComparison.OrdinalIgnoreCase)
                || path.Equals("/ssi/tc.htm", System.StringComparison.OrdinalIgnoreCase);
        }

        private static string OptionsHttpApplications(string http)
        {
            return "<get-tab-info>" + http + "/tabs/gettabinfo.aspx</get-tab-info>";
        }

        /// <summary>
        /// The tabs of channels.xml whose client-type is empty or the one asked for.
        /// </summary>
        private HttpAnswer Tabs(string clientType)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(ChannelsFile);
            foreach (XmlElement tab in doc.SelectNodes("//tabs/tab"))
            {
                string type = tab.GetAttribute("client-type");
                if (type.Length > 0 && !type.Equals(clientType ?? string.Empty, StringComparison.OrdinalIgnoreCase))
                {
                    tab.ParentNode.RemoveChild(tab);
                }
            }
            Log("HTTP tabs for " + clientType + ": " + doc.SelectNodes("//tabs/tab").Count);
            return new HttpAnswer(200, "OK", doc.DocumentElement.OuterXml);
        }
    }
}
