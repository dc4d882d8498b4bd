using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// An empty control that draws a one-pixel frame in BorderColor, to box other controls.
    /// </summary>
    public class XBorderControl : Control
    {
        private Color _borderColor = Color.Silver;

        public XBorderControl()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.Transparent;
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ControlPaint.DrawBorder(e.Graphics, ClientRectangle, _borderColor, ButtonBorderStyle.Solid);
        }
    }
}
