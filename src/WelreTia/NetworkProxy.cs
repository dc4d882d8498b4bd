/*
 * Holds a proxy server's address, port and credentials and renders them as XML elements. Each
 * setter stores its value and then calls FireChangeEvent on the NetworkSetting held by the
 * instance, so that setting is told after every single field change, even when the new value
 * equals the old one.
 */
using System.Net.Sockets;
using System.Windows.Forms;

namespace WelreTia
{
    public class NetworkProxy
    {
        private string _serverUri;
        private int _serverPort;
        private string _userName;
        private string _password;
        private NetworkSetting _ns;

        /// <summary>
        /// Starts from empty strings and port 0 through the full constructor, then keeps the
        /// NetworkSetting that the setters notify.
        /// </summary>
        public NetworkProxy(NetworkSetting ns)
            : this(string.Empty, 0, string.Empty, string.Empty)
        {
            _ns = ns;
        }

        public NetworkProxy(string serverUri, int serverPort, string userName, string password)
        {
            _serverUri = serverUri;
            _serverPort = serverPort;
            _userName = userName;
            _password = password;
        }

        public string ServerUri
        {
            get { return _serverUri; }
            set
            {
                _serverUri = value;
                _ns.FireChangeEvent();
            }
        }

        public int ServerPort
        {
            get { return _serverPort; }
            set
            {
                _serverPort = value;
                _ns.FireChangeEvent();
            }
        }

        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                _ns.FireChangeEvent();
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                _ns.FireChangeEvent();
            }
        }

        /// <summary>
        /// 返回字符串格式为 <ServerUri><![CDATA[...]]></ServerUri> 的一个字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Each value goes inside CDATA and the four elements are concatenated with no root
            // element; for example port 8080 adds <ServerPort><![CDATA[8080]]></ServerPort>.
            string xml = string.Format("<ServerUri><![CDATA[{0}]]></ServerUri>", ServerUri);
            xml += string.Format("<ServerPort><![CDATA[{0}]]></ServerPort>", ServerPort);
            xml += string.Format("<UserName><![CDATA[{0}]]></UserName>", UserName);
            xml += string.Format("<Password><![CDATA[{0}]]></Password>", Password);

            return xml;
        }


    }


}
