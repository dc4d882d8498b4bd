using System;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// A panel holding one BWebBrowser that fills it: channel pages, the mini home page and the
    /// ring-back tone shop are shown in one. BBrowserNavigating passes on the browser's
    /// Navigating event.
    /// </summary>
    public class WebBrowserContainer : UserControl
    {
        private readonly BWebBrowser _webBrowser;
        private WebBrowserNavigatingEventHandler _navigating;

        public WebBrowserContainer()
        {
            _webBrowser = new BWebBrowser();
            _webBrowser.Dock = DockStyle.Fill;
            _webBrowser.ScriptErrorsSuppressed = true;
            _webBrowser.Navigating += new WebBrowserNavigatingEventHandler(webBrowser_Navigating);
            Controls.Add(_webBrowser);
        }

        public BWebBrowser WebBrowser
        {
            get { return _webBrowser; }
        }

        /// <summary>The object the page's script reaches as window.external.</summary>
        public object ObjectForScripting
        {
            get { return _webBrowser.ObjectForScripting; }
            set { _webBrowser.ObjectForScripting = value; }
        }

        public event WebBrowserNavigatingEventHandler BBrowserNavigating
        {
            add { _navigating += value; }
            remove { _navigating -= value; }
        }

        /// <summary>Someone listens to BBrowserNavigating.</summary>
        public bool HasNavigatingEvent
        {
            get { return _navigating != null; }
        }

        public void Navigate(string url)
        {
            _webBrowser.Navigate(url);
        }

        private void webBrowser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (_navigating != null)
                _navigating(this, e);
        }
    }
}
