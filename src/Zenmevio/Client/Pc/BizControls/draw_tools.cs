/*
 * Draws small glyphs (arrows, a check mark and a radio dot) into a caller's Graphics, mostly one
 * pixel at a time with 1×1 FillRectangle calls. The arrow methods build a triangle from lines that
 * shrink by two pixels per step and shift one pixel toward the tip, so the tip is centred on the
 * base. draw_scroll2end_arrow reuses the downward triangle and adds a bar under it. The check and
 * radio glyphs are centred in a given rectangle.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Zenmevio.Client.Pc.BizControls
{
    public class draw_tools
    {
        public enum arrow_type
        {
            left = 1,
            top = 2,
            right = 3,
            bottom = 4,
        };

        /// <summary>
        /// nLeft and nTop give the first pixel of the base line, and nWidth gives its length. For
        /// left, nWidth 5 draws columns of 5, 3 and 1 pixels at nLeft, nLeft-1 and nLeft-2, each
        /// starting one row lower. An even width ends on a two-pixel tip: 4 gives lines of 4 and 2,
        /// then stops.
        /// </summary>
        public static void draw_simple_arrow(
            Graphics g,
            int nLeft,
            int nTop,
            int nWidth,
            Color color,
            arrow_type direction
            )
        {
            // A zero or negative width draws nothing.
            if (0 >= nWidth)
                return;
            using (Brush brush = new SolidBrush(color))
            {
                switch (direction)
                {
                     case arrow_type.left:
                        while (nWidth > 0)
                        {
                            int x0 = nLeft;
                            for (int j = nTop; j < nTop + nWidth; ++ j)
                                g.FillRectangle(brush, x0, j, 1, 1);
                            nWidth -= 2;
                            -- nLeft;
                            ++ nTop;
                        }
                        break;
                    case arrow_type.top:
                        while (nWidth > 0)
                        {
                            int x0 = nLeft;
                            int y0 = nTop;
                            for (; x0 < nLeft + nWidth; ++x0 )
                                g.FillRectangle(brush, x0, y0, 1, 1);
                            nWidth -= 2;
                            ++nLeft;
                            --nTop;
                        }
                        break;
                    case arrow_type.right:
                        while (nWidth > 0)
                        {
                            int x0 = nLeft;
                            for (int j = nTop; j < nTop + nWidth; ++j)
                                g.FillRectangle(brush, x0, j, 1, 1);
                            nWidth -= 2;
                            ++nLeft;
                            ++nTop;
                        }
                        break;
                    case arrow_type.bottom:
                        while (nWidth > 0)
                        {
                            int x0 = nLeft;
                            int y0 = nTop;
                            for (; x0 < nLeft + nWidth; ++x0)
                                g.FillRectangle(brush, x0, y0, 1, 1);
                            nWidth -= 2;
                            ++nLeft;
                            ++nTop;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Draws a downward triangle whose base row is at nTop, then a bar as wide as the base on
        /// the first row below the tip. For nWidth 5 the triangle rows are nTop to nTop+2, and the
        /// bar runs 5 pixels from nLeft at nTop+3.
        /// </summary>
        public static void draw_scroll2end_arrow(
            Graphics g,
            int nLeft,
            int nTop,
            int nWidth,
            Color color
            ) 
        {
            if (0 >= nWidth)
                return;
            // The starting x and width are saved here because the loop below changes nLeft and
            // nWidth.
            int xleft = nLeft, xbottom = nWidth;
            using (Brush brush = new SolidBrush(color))
            {
                while (nWidth > 0)
                {
                    int x0 = nLeft;
                    int y0 = nTop;
                    for (; x0 < nLeft + nWidth; ++x0)
                        g.FillRectangle(brush, x0, y0, 1, 1);
                    nWidth -= 2;
                    ++nLeft;
                    ++nTop;
                }
                // After the loop nTop already points at the row below the tip, so the bar needs no
                // offset.
                int xx0 = xleft, yy0 = nTop;
                for (; xx0 < xleft + xbottom; ++xx0)
                    g.FillRectangle(brush, xx0, yy0, 1, 1);
            }
        }

        /// <summary>
        /// Draws the check mark in an 8×8 cell centred in rect; a rect smaller than 8 makes the
        /// cell start above or left of rect. Each column of the mark is three pixels tall.
        /// </summary>
        public static void draw_check_flag(
            Graphics g,
            Rectangle rect,
            Color color
            )
        {
            int x0 = rect.Left + (rect.Width - 8) / 2;
            int y0 = rect.Top + (rect.Height - 8) / 2;
            using (Brush brush = new SolidBrush(color))
            {
                // The short stroke: columns x0, x0+1 and x0+2 start at rows y0+3, y0+4 and y0+5,
                // so it falls toward the bottom of the cell as x grows.
                for (int i = 0; i < 3; ++i)
                {
                        g.FillRectangle(brush, x0 + 2 - i, y0 + 7 - i - 2, 1, 1);
                        g.FillRectangle(brush, x0 + 2 - i, y0 + 7 - i - 1, 1, 1);
                        g.FillRectangle(brush, x0 + 2 - i, y0 + 7 - i, 1, 1);
                }
                // The long stroke: column x0+3 starts at row y0+4, and each next column starts one
                // row higher, up to x0+7 at row y0.
                for (int i = 3; i < 8; ++i)
                {
                        g.FillRectangle(brush, x0 + i, y0 + 7 - i, 1, 1);
                        g.FillRectangle(brush, x0 + i, y0 + 7 - i + 1, 1, 1);
                        g.FillRectangle(brush, x0 + i, y0 + 7 - i + 2, 1, 1);
                }
            }
        }

        /// <summary>
        /// The dot is filled and then outlined in the same colour, inside a 7×7 box centred in rect
        /// the same way as the check mark.
        /// </summary>
        public static void draw_radio_flag(
            Graphics g,
            Rectangle rect,
            Color color
            )
        {
            int x0 = rect.Left + (rect.Width - 7) / 2;
            int y0 = rect.Top + (rect.Height - 7) / 2;
            using (Brush brush = new SolidBrush(color))
                g.FillEllipse(brush, x0, y0, 7, 7);
            using (Pen pen = new Pen(color))
                g.DrawEllipse(pen, x0, y0, 7, 7);
        }
    }
}
