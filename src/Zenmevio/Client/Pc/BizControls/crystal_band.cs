/*
 * Paints a rectangle as a two-part gradient band with a dividing line and a one-pixel border,
 * using colours taken from a crystal_band_colors object. crystal_band_colors is a plain mutable
 * holder whose fields start at fixed ARGB values, and each can be replaced through its property.
 * draw_crystal_band reads those colours on every call, so a changed property affects only later
 * paints. Every brush and pen is created and disposed inside the call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Zenmevio.Client.Pc.BizControls
{
    public class crystal_band_colors
    {
        /// <summary>
        /// Each default is built from a packed ARGB value; unchecked lets a constant above
        /// int.MaxValue be cast to the signed int that Color.FromArgb takes.
        /// </summary>
        Color m_clr_border = Color.FromArgb(unchecked((int)0xffb4c6d6));
        Color m_clr_toppart_up = Color.FromArgb(unchecked((int)0xffd7e6f9));
        Color m_clr_toppart_down = Color.FromArgb(unchecked((int)0xffc7dcf8));
        Color m_clr_bottompart_up = Color.FromArgb(unchecked((int)0xffb3d0f5));
        Color m_clr_bottompart_down = Color.FromArgb(unchecked((int)0xffd7e5f7));
        Color m_clr_highlight = Color.FromArgb(unchecked((int)0xffffffff));

        public Color border_color
        {
            get { return m_clr_border; }
            set { m_clr_border = value;}
        }
        public Color toppart_up_color
        {
            get { return m_clr_toppart_up; }
            set { m_clr_toppart_up = value;}
        }
        public Color toppart_down_color
        {
            get { return m_clr_toppart_down; }
            set { m_clr_toppart_down = value;}
        }
        public Color bottompart_up_color
        {
            get { return m_clr_bottompart_up; }
            set { m_clr_bottompart_up = value;}
        }
        public Color bottompart_down_color
        {
            get { return m_clr_bottompart_down; }
            set { m_clr_bottompart_down = value;}
        }
        public Color highlight_color
        {
            get { return m_clr_highlight; }
            set { m_clr_highlight = value;}
        }
    }

    public static class crystal_band_tools
    {
        /// <summary>
        /// fVertical picks the split axis: true splits left to right along the width, false splits
        /// top to bottom along the height. The first third gets the toppart colours and the rest
        /// gets the bottompart colours.
        /// </summary>
        public static void draw_crystal_band(
            Graphics g,
            Rectangle rect,
            crystal_band_colors colors,
            bool fVertical
            )
        {
            // An empty or inverted rectangle draws nothing, not even the border.
            if (rect.Top >= rect.Bottom || rect.Left >= rect.Right)
                return;
            if (fVertical)
            {
                // The first part spans a third of the width, rounded down; for rect.Left 0 and
                // Width 10 it covers x 0 up to 3, and the second part covers x 3 up to 10.
                Rectangle rect_toppart = Rectangle.FromLTRB(
                    rect.Left,
                    rect.Top,
                    rect.Left + rect.Width/3,
                    rect.Bottom
                    );
                // A part can be empty, as when Width is 2 and Width/3 is 0; it is skipped because
                // a LinearGradientBrush can't be built over a zero-size rectangle.
                if (rect_toppart.Left < rect_toppart.Right && rect_toppart.Top < rect_toppart.Bottom)
                    using (LinearGradientBrush brush = new LinearGradientBrush(rect_toppart, colors.toppart_up_color, colors.toppart_down_color, LinearGradientMode.Horizontal))
                        g.FillRectangle(brush, rect_toppart);

                // The same variable is reused for the second part, which starts where the first
                // part ends.
                rect_toppart = Rectangle.FromLTRB(
                    rect_toppart.Right,
                    rect_toppart.Top,
                    rect.Right,
                    rect.Bottom
                    );
                if (rect_toppart.Left < rect_toppart.Right && rect_toppart.Top < rect_toppart.Bottom)
                    using (LinearGradientBrush brush = new LinearGradientBrush(rect_toppart, colors.bottompart_up_color, colors.bottompart_down_color, LinearGradientMode.Horizontal))
                        g.FillRectangle(brush, rect_toppart);
                // The divider is drawn at the second part's left edge even when the first part was
                // empty and skipped.
                using (Pen pen = new Pen(colors.toppart_down_color))
                    g.DrawLine(pen, rect_toppart.Left, rect_toppart.Top, rect_toppart.Left, rect_toppart.Bottom);
            }
            else
            {
                // The horizontal case mirrors the vertical one on the other axis: for Top 0 and
                // Height 9 the top part covers rows 0 up to 3 and the rest covers rows 3 up to 9,
                // each with a top-to-bottom gradient.
                Rectangle rect_toppart = Rectangle.FromLTRB(
                    rect.Left,
                    rect.Top,
                    rect.Right,
                    rect.Top + rect.Height/3
                    );
                if (rect_toppart.Left < rect_toppart.Right && rect_toppart.Top < rect_toppart.Bottom)
                    using (LinearGradientBrush brush = new LinearGradientBrush(rect_toppart, colors.toppart_up_color, colors.toppart_down_color, LinearGradientMode.Vertical))
                        g.FillRectangle(brush, rect_toppart);

                rect_toppart = Rectangle.FromLTRB(
                    rect.Left,
                    rect_toppart.Bottom,
                    rect.Right,
                    rect.Bottom
                    );
                if (rect_toppart.Left < rect_toppart.Right && rect_toppart.Top < rect_toppart.Bottom)
                    using (LinearGradientBrush brush = new LinearGradientBrush(rect_toppart, colors.bottompart_up_color, colors.bottompart_down_color, LinearGradientMode.Vertical))
                        g.FillRectangle(brush, rect_toppart);

                using (Pen pen = new Pen(colors.toppart_down_color))
                    g.DrawLine(pen, rect_toppart.Left, rect_toppart.Top, rect_toppart.Right, rect_toppart.Top);
            }

            // The border is drawn last so it sits on top of both gradients and the divider.
            using (Pen pen_border = new Pen(colors.border_color))
            {
                g.DrawLine(pen_border, rect.Left, rect.Top, rect.Right, rect.Top);
                g.DrawLine(pen_border, rect.Right, rect.Top, rect.Right, rect.Bottom);
                g.DrawLine(pen_border, rect.Right, rect.Bottom, rect.Left, rect.Bottom);
                g.DrawLine(pen_border, rect.Left, rect.Bottom, rect.Left, rect.Top);
            }
        }
    }
}
