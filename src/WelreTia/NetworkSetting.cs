/*
 * Holds one process-wide set of network choices: flags for a direct connection, an HTTP proxy
 * (Internet Explorer's or a custom one) and a SOCKS proxy, plus two NetworkProxy objects for the
 * proxy details. Every flag setter stores its value and then raises Changed through
 * FireChangeEvent. LoadXml fills the fields from child elements matched by name, and ToWndXml
 * writes them back out as one XML string.
 */
using System;
using System.Xml;

namespace WelreTia
{
    /// <summary>
    /// How this machine reaches the servers: directly and/or through an HTTP proxy (the one of
    /// Internet Explorer or the one given here), and whether the SIPC connection goes through a
    /// SOCKS proxy. One instance for the process; it is kept in the
    /// per-machine window settings (element NetworkSetting) and raises Changed on every change so
    /// the connection manager can reset.
    /// </summary>
    public class NetworkSetting
    {
        /// <summary>
        /// The constructor is private, so this static field holds the only instance, created once
        /// when the type initializes.
        /// </summary>
        private static readonly NetworkSetting _instance = new NetworkSetting();

        /// <summary>
        /// Defaults before any load: direct connection on, IE proxy chosen, and the HTTP and SOCKS
        /// proxies off.
        /// </summary>
        private bool _useDirect = true;
        private bool _useHttpProxy;
        private bool _useIeProxy = true;
        private bool _useSocksProxy;
        private readonly NetworkProxy _httpProxy;
        private readonly NetworkProxy _socksProxy;

        private NetworkSetting()
        {
            _httpProxy = new NetworkProxy(this);
            _socksProxy = new NetworkProxy(this);
        }

        public static NetworkSetting Instance
        {
            get { return _instance; }
        }

        public event EventHandler Changed;

        public bool UseDirect
        {
            get { return _useDirect; }
            set
            {
                // Changed is raised on every assignment, even when the new value equals the old
                // one.
                _useDirect = value;
                FireChangeEvent();
            }
        }

        public bool UseHttpProxy
        {
            get { return _useHttpProxy; }
            set
            {
                _useHttpProxy = value;
                FireChangeEvent();
            }
        }

        /// <summary>
        /// With the HTTP proxy on: true takes Internet Explorer's proxy, false the one in HttpProxy.
        /// </summary>
        public bool UseIeProxy
        {
            get { return _useIeProxy; }
            set
            {
                _useIeProxy = value;
                FireChangeEvent();
            }
        }

        public NetworkProxy HttpProxy
        {
            get { return _httpProxy; }
        }

        public bool UseSocksProxy
        {
            get { return _useSocksProxy; }
            set
            {
                _useSocksProxy = value;
                FireChangeEvent();
            }
        }

        public NetworkProxy SocksProxy
        {
            get { return _socksProxy; }
        }

        internal void FireChangeEvent()
        {
            // The delegate is copied to a local first, so a handler that unsubscribes between the
            // null check and the call cannot cause a null invocation.
            EventHandler h = Changed;
            if (h != null)
            {
                h(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Reads what ToWndXml wrote; missing or unreadable values keep their current value.
        /// </summary>
        public void LoadXml(XmlNode node)
        {
            if (node == null)
            {
                return;
            }
            bool b;
            int i;
            foreach (XmlNode child in node.ChildNodes)
            {
                // Unknown element names are ignored. If an element name repeats, the last one read
                // wins.
                switch (child.Name)
                {
                    case "UseDirect":
                        // Fields are set directly rather than through the setters, so loading
                        // raises no per-value events; a single event follows at the end.
                        if (bool.TryParse(child.InnerText, out b)) _useDirect = b;
                        break;
                    case "UseHttpProxy":
                        if (bool.TryParse(child.InnerText, out b)) _useHttpProxy = b;
                        break;
                    case "UseIeProxy":
                        if (bool.TryParse(child.InnerText, out b)) _useIeProxy = b;
                        break;
                    case "UseSocksProxy":
                        if (bool.TryParse(child.InnerText, out b)) _useSocksProxy = b;
                        break;
                    case "HttpProxy":
                    case "SocksProxy":
                        // Both proxy elements share one parser. For example,
                        // <ServerPort>8080</ServerPort> sets port 8080, and
                        // <ServerPort>x</ServerPort> leaves the port as it was.
                        NetworkProxy proxy = child.Name == "HttpProxy" ? _httpProxy : _socksProxy;
                        foreach (XmlNode p in child.ChildNodes)
                        {
                            switch (p.Name)
                            {
                                case "ServerUri":
                                    // Text values are copied without any checks, so an empty
                                    // element sets an empty string.
                                    proxy.ServerUri = p.InnerText;
                                    break;
                                case "ServerPort":
                                    if (int.TryParse(p.InnerText, out i)) proxy.ServerPort = i;
                                    break;
                                case "UserName":
                                    proxy.UserName = p.InnerText;
                                    break;
                                case "Password":
                                    proxy.Password = p.InnerText;
                                    break;
                            }
                        }
                        break;
                }
            }
            // Raised once after the whole node is read, even when no child was recognised.
            FireChangeEvent();
        }

        public string ToWndXml()
        {
            // Booleans format as "True" or "False", which bool.TryParse in LoadXml reads back.
            // LoadXml matches elements by name, so their order here does not matter. Each proxy
            // section is the text from that proxy's ToString, inserted as-is.
            return string.Format("<{0}><UseDirect>{1}</UseDirect><UseHttpProxy>{2}</UseHttpProxy><UseIeProxy>{3}</UseIeProxy><HttpProxy>{4}</HttpProxy><UseSocksProxy>{5}</UseSocksProxy><SocksProxy>{6}</SocksProxy></{0}>",
                PropertyKey.NetworkSetting.NN_Root, _useDirect, _useHttpProxy, _useIeProxy, _httpProxy.ToString(), _useSocksProxy, _socksProxy.ToString());
        }
    }
}
