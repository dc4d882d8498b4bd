using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// SplitContainer whose splitter bar is drawn flat: a thin line in SplitterLineColor across
    /// the middle of the bar, and no focus cue on it.
    /// </summary>
    public class XSplitContainer : SplitContainer
    {
        private Color _splitterLineColor = Color.FromArgb(203, 212, 222);

        public XSplitContainer()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            TabStop = false;
        }

        public Color SplitterLineColor
        {
            get { return _splitterLineColor; }
            set { _splitterLineColor = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle bar = SplitterRectangle;
            using (SolidBrush b = new SolidBrush(BackColor.A == 0 ? SystemColors.Control : BackColor))
                e.Graphics.FillRectangle(b, bar);
            using (Pen p = new Pen(_splitterLineColor))
            {
                if (Orientation == Orientation.Vertical)
                    e.Graphics.DrawLine(p, bar.Left + bar.Width / 2, bar.Top, bar.Left + bar.Width / 2, bar.Bottom);
                else
                    e.Graphics.DrawLine(p, bar.Left, bar.Top + bar.Height / 2, bar.Right, bar.Top + bar.Height / 2);
            }
        }
    }
}
