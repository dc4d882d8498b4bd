using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// The mini home page window: a web page in a dialog frame. The home page opens at the
    /// bottom-right corner of the working area; a detail page (IsLookDetail) is sized by its
    /// opener (SetWindowSize) and placed where the opener says.
    /// </summary>
    public class MiniPageForm : XIMDialog
    {
        private const int DefaultPageWidth = 400;
        private const int DefaultPageHeight = 300;

        private readonly IFrameworkWindow _frameworkWnd;
        private readonly WebBrowserContainer _webContainer;
        private bool _isLookDetail;

        public MiniPageForm(IFrameworkWindow frameworkWnd)
        {
            _frameworkWnd = frameworkWnd;
            this.MinimizeBox = true;
            this.ShowInTaskbar = true;
            this.HemlineStyle = HemlineStyle.None;
            _webContainer = new WebBrowserContainer();
            _webContainer.Dock = DockStyle.Fill;
            _webContainer.WebBrowser.ScrollBarsEnabled = false;
            Controls.Add(_webContainer);
            SetWindowSize(DefaultPageWidth, DefaultPageHeight);
        }

        public WebBrowserContainer WebContainer
        {
            get { return _webContainer; }
        }

        public IFrameworkWindow FrameworkWnd
        {
            get { return _frameworkWnd; }
        }

        /// <summary>A page opened from a link of the home page, not the home page itself.</summary>
        public bool IsLookDetail
        {
            get { return _isLookDetail; }
            set { _isLookDetail = value; }
        }

        /// <summary>Sizes the window so that the page area is width by height.</summary>
        public void SetWindowSize(int width, int height)
        {
            this.Size = new Size(width + _leftBorderWidth + _rightBorderWidth, height + TitleHeight + HemlineHeight);
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!_isLookDetail)
            {
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                this.StartPosition = FormStartPosition.Manual;
                this.Location = new Point(area.Right - Width, area.Bottom - Height);
            }
            base.OnLoad(e);
        }
    }
}
