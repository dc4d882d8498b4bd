/*
 * Group heading label that spans its host's width: it is anchored to the top, left and right, with
 * auto-size off. It draws an etched separator, a dark line with a light line just below it, at
 * mid-height from the end of its text to its right edge. The base label then draws the text over
 * it.
 */
using System.Windows.Forms;
using System.Drawing;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.Theme;

namespace Zenmevio.Client.Pc.WndlessControls
{
    /// <summary>
    /// 分组名称
    /// </summary>
    public class WndlessGroupLabel : WndlessLabel
    {
        public WndlessGroupLabel()
        {
            Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            AutoSize = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            int y = this.Top + this.Height / 2;
            // When the measured text is as wide as the label or wider, x1 reaches x2 and no line
            // is drawn.
            Size sz = Size.Ceiling(e.Graphics.MeasureString(Text, Font));
            int x1 = this.Left + sz.Width;
            int x2 = this.Right;
            if (x1 < x2)
            {
                using (Pen clr1 = new Pen(Color.FromKnownColor(KnownColor.ControlDarkDark)))
                {
                    using (Pen clr2 = new Pen(Color.FromKnownColor(KnownColor.ControlLightLight)))
                    {
                        e.Graphics.DrawLine(clr1, x1, y, x2, y);
                        y++;
                        e.Graphics.DrawLine(clr2, x1, y, x2, y);
                    }
                }
            }

            base.OnPaint(e);
        }
    }
}
