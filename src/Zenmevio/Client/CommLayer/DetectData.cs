/*
 * Carries state shared across network detection: server DNS names, a string-to-int server map, and
 * the NetworkSetting instance read once when the object is built.
 */
using System.Collections.Generic;
using WelreTia;
using Zenmevio.Client.CommLayer;

namespace Zenmevio.Client.CommLayer
{
    public class DetectData
    {
        private List<string> _ServerDnsName = new List<string>();
        private Dictionary<string, int> _Servers = new Dictionary<string, int>();
        private NetworkSetting _networkSetting = NetworkSetting.Instance;

        /// <summary>
        /// Read-only properties hand out the live collections, so callers fill them in place.
        /// </summary>
        public List<string> ServerDnsName
        {
            get
            {
                return this._ServerDnsName;
            }
        }
        public Dictionary<string, int> Servers
        {
            get
            {
                return this._Servers;
            }
        }
        public NetworkSetting NetworkSetting
        {
            get
            {
                return this._networkSetting;
            }
        }
    }
}
