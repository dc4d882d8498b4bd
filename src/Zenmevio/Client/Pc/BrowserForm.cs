using System;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// A web page in a resizable dialog frame, opened by the channel extension for the MMS library
    /// and for pages that a channel asks to open in its own window. The opener sets the title,
    /// the size, the scripting object and the address through WebContainer.
    /// </summary>
    public class BrowserForm : XIMDialog
    {
        private const int DefaultWidth = 800;
        private const int DefaultHeight = 600;

        private readonly IFrameworkWindow _frameworkWnd;
        private readonly WebBrowserContainer _webContainer;

        public BrowserForm(IFrameworkWindow frameworkWnd)
        {
            _frameworkWnd = frameworkWnd;
            this.MinimizeBox = true;
            this.MaximizeBox = true;
            this.ShowInTaskbar = true;
            this.FormBorderStyle = FormBorderStyle.Sizable;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Size = new Size(DefaultWidth, DefaultHeight);
            _webContainer = new WebBrowserContainer();
            _webContainer.Dock = DockStyle.Fill;
            Controls.Add(_webContainer);
        }

        public WebBrowserContainer WebContainer
        {
            get { return _webContainer; }
        }

        public IFrameworkWindow FrameworkWnd
        {
            get { return _frameworkWnd; }
        }
    }
}
