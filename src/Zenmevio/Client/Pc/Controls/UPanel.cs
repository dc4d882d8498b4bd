using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// Panel framed by an outer border (BorderWidth in BorderColor) with an inner one
    /// (BorderInsideWidth in BorderInsideColor) just inside it.
    /// </summary>
    public class UPanel : Panel
    {
        private Color _borderColor = Color.Gray;
        private Color _borderInsideColor = Color.White;
        private int _borderWidth;
        private int _borderInsideWidth;

        public UPanel()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Invalidate(); }
        }

        public Color BorderInsideColor
        {
            get { return _borderInsideColor; }
            set { _borderInsideColor = value; Invalidate(); }
        }

        [DefaultValue(0)]
        public int BorderWidth
        {
            get { return _borderWidth; }
            set { _borderWidth = value; Invalidate(); }
        }

        [DefaultValue(0)]
        public int BorderInsideWidth
        {
            get { return _borderInsideWidth; }
            set { _borderInsideWidth = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle rc = ClientRectangle;
            DrawFrame(e.Graphics, ref rc, _borderColor, _borderWidth);
            DrawFrame(e.Graphics, ref rc, _borderInsideColor, _borderInsideWidth);
        }

        /// <summary>
        /// Draws a frame of the given width along the inside of rc and shrinks rc by it.
        /// </summary>
        private static void DrawFrame(Graphics g, ref Rectangle rc, Color color, int width)
        {
            for (int i = 0; i < width && rc.Width > 1 && rc.Height > 1; i++)
            {
                using (Pen p = new Pen(color))
                    g.DrawRectangle(p, rc.X, rc.Y, rc.Width - 1, rc.Height - 1);
                rc.Inflate(-1, -1);
            }
        }
    }
}
