using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.Theme;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Tool strip of the chat windows, drawn by IMToolBarRenderer with no border. ClickThrough
    /// lets the first click on an inactive window reach the button; ShowBackGroundImage draws the
    /// theme's strip image (or the BackgroundImage) over the strip; TopRim draws a light line along the top edge.
    /// </summary>
    public class IMToolstrip : ToolStrip
    {
        private const int WM_MOUSEACTIVATE = 0x0021;
        private const int MA_ACTIVATE = 1;
        private const int MA_ACTIVATEANDEAT = 2;

        private static readonly IMToolStripStyle _style = CreateStyle();

        private bool _clickThrough;
        private bool _showBackGroundImage = true;
        private bool _topRim;

        public IMToolstrip()
        {
            this.Renderer = new IMToolBarRenderer(this);
        }

        /// <summary>The "IMToolStrip" theme style, shared by every strip and the HtmlLabel.</summary>
        public static IMToolStripStyle Style
        {
            get { return _style; }
        }

        private static IMToolStripStyle CreateStyle()
        {
            IMToolStripStyle style = new IMToolStripStyle();
            ThemeManager.RegisterThemeName("IMToolStrip", style);
            return style;
        }

        public bool ClickThrough
        {
            get { return _clickThrough; }
            set { _clickThrough = value; }
        }

        public bool ShowBackGroundImage
        {
            get { return _showBackGroundImage; }
            set { _showBackGroundImage = value; Invalidate(); }
        }

        public bool TopRim
        {
            get { return _topRim; }
            set { _topRim = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            Image image = _style.BackgroundImage ?? BackgroundImage;
            if (_showBackGroundImage && image != null)
                e.Graphics.DrawImage(image, ClientRectangle);
            if (_topRim)
            {
                using (Pen pen = new Pen(Color.FromArgb(120, Color.White)))
                    e.Graphics.DrawLine(pen, 0, 0, Width, 0);
            }
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (_clickThrough && m.Msg == WM_MOUSEACTIVATE && m.Result == (System.IntPtr)MA_ACTIVATEANDEAT)
                m.Result = (System.IntPtr)MA_ACTIVATE;
        }
    }
}
