using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Tool strip of the chat windows, drawn by IMToolBarRenderer with no border. ClickThrough
    /// lets the first click on an inactive window reach the button; ShowBackGroundImage draws the
    /// background image over the strip; TopRim draws a light line along the top edge.
    /// </summary>
    public class IMToolstrip : ToolStrip
    {
        private const int WM_MOUSEACTIVATE = 0x0021;
        private const int MA_ACTIVATE = 1;
        private const int MA_ACTIVATEANDEAT = 2;

        private bool _clickThrough;
        private bool _showBackGroundImage = true;
        private bool _topRim;

        public IMToolstrip()
        {
            this.Renderer = new IMToolBarRenderer(this);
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
            if (_showBackGroundImage && BackgroundImage != null)
                e.Graphics.DrawImage(BackgroundImage, ClientRectangle);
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
