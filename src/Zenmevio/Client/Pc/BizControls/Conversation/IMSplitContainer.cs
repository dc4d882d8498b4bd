/*
 * Paints a custom splitter bar over the standard SplitContainer drawing, repainting whenever
 * either appearance property changes. OnPaint reads SplitterRectangle each time, so the lines and
 * grip follow the bar as it moves.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls.Conversation
{
    /// <summary>
    /// The splitter between the history and the input box of a chat window: a line in
    /// BorderColor along each edge of the splitter, and SpliteImage (the grip) in its middle.
    /// </summary>
    public class IMSplitContainer : SplitContainer
    {
        private Color _borderColor = SystemColors.ControlDark;
        private Image _spliteImage;

        public IMSplitContainer()
        {
            // Buffered painting limits flicker while dragging, and ResizeRedraw repaints
            // everything on resize so the centred grip is redrawn in its new place.
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Invalidate(); }
        }

        public Image SpliteImage
        {
            get { return _spliteImage; }
            set { _spliteImage = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle bar = SplitterRectangle;
            // A collapsed or hidden splitter has an empty rectangle, so nothing is drawn.
            if (bar.Width <= 0 || bar.Height <= 0)
                return;
            using (Pen pen = new Pen(_borderColor))
            {
                if (Orientation == Orientation.Horizontal)
                {
                    e.Graphics.DrawLine(pen, bar.Left, bar.Top, bar.Right, bar.Top);
                    // Rectangle.Bottom lies one pixel past the bar, so subtracting one keeps the
                    // second line inside it.
                    e.Graphics.DrawLine(pen, bar.Left, bar.Bottom - 1, bar.Right, bar.Bottom - 1);
                }
                else
                {
                    e.Graphics.DrawLine(pen, bar.Left, bar.Top, bar.Left, bar.Bottom);
                    e.Graphics.DrawLine(pen, bar.Right - 1, bar.Top, bar.Right - 1, bar.Bottom);
                }
            }
            if (_spliteImage != null)
            {
                // Centring example: a 400-pixel-wide bar and a 16-pixel image give an offset of
                // 192; an image larger than the bar gets a negative offset and overhangs evenly.
                e.Graphics.DrawImage(_spliteImage,
                    bar.Left + (bar.Width - _spliteImage.Width) / 2,
                    bar.Top + (bar.Height - _spliteImage.Height) / 2,
                    _spliteImage.Width, _spliteImage.Height);
            }
        }
    }
}
