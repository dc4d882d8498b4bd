/*
 * Reads login details (public IP, current and last login place, last login time and last login IP)
 * from the attributes of one XML element and exposes them as read-only strings.
 */
using System.Xml;
using Zenmevio.Utils;

namespace WelreTia
{
    public class ClientInfo
    {
        public ClientInfo()
        {
        }
        /// <summary>
        /// All five fields stay null until LoadClientXmlNode runs; after that, GetAttribute yields
        /// empty text, not null, for a missing attribute.
        /// </summary>
        private string _lastLoginIP;
        public string LastLoginIp
        {
            get
            {
                return _lastLoginIP;
            }
        }
        private string _lastLoginTime;
        public string LastLoginTime
        {
            get
            {
                return _lastLoginTime;
            }
        }
        private string _lastLoginPlace;
        public string LastLoginPlace
        {
            get
            {
                return _lastLoginPlace;
            }
        }
        private string _publicIP;
        public string PublicIp
        {
            get
            {
                return _publicIP;
            }
        }
        private string _loginPlace;
        public string LoginPlace
        {
            get
            {
                return _loginPlace;
            }
        }
        public void LoadClientXmlNode(XmlNode clientNode)
        {
            try
            {
                if (clientNode == null)
                {
                    // A null node leaves any values from an earlier load in place.
                    return;
                }
                // A node that is not an XmlElement makes cEle null; the first GetAttribute call
                // then throws, the empty catch swallows it, and all fields keep their earlier
                // values.
                XmlElement cEle = clientNode as XmlElement;
                _publicIP = cEle.GetAttribute("public-ip");
                _lastLoginIP = cEle.GetAttribute("last-login-ip");
                _lastLoginTime = cEle.GetAttribute("last-login-time");
                _loginPlace = cEle.GetAttribute("login-place");
                _lastLoginPlace = cEle.GetAttribute("last-login-place");
            }
            catch { }
        }
    }
}
