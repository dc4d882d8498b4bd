/*
 * Provides static GDI+ helpers for the painted trees. Each call creates its own brush, pen or
 * scaled bitmap and disposes it before returning.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Drawing primitives of the painted trees. A missing image or an empty rectangle draws
    /// nothing.
    /// </summary>
    public static class TreeDrawHelper
    {
        /// <param name="disabled">Draws the image greyed.</param>
        public static void DrawImage(Graphics g, Rectangle rect, Image image, bool disabled)
        {
            if (image == null || rect.Width <= 0 || rect.Height <= 0)
                return;
            // ControlPaint.DrawImageDisabled takes only a position and draws at the image's own
            // size. The image is therefore first scaled to the rectangle, and that copy is
            // disposed after drawing.
            if (disabled)
            {
                using (Image scaled = new Bitmap(image, rect.Size))
                {
                    ControlPaint.DrawImageDisabled(g, scaled, rect.X, rect.Y, Color.Transparent);
                }
                return;
            }
            g.DrawImage(image, rect);
        }

        public static void DrawString(Graphics g, Font font, Color color, Rectangle rect, string text, StringFormat format)
        {
            // A brush is created and disposed on every call, even when the text turns out to be
            // empty and nothing is drawn.
            using (Brush brush = new SolidBrush(color))
            {
                DrawString(g, font, brush, rect, text, format);
            }
        }

        public static void DrawString(Graphics g, Font font, Brush brush, Rectangle rect, string text, StringFormat format)
        {
            // Empty or null text, or a null font, returns without drawing.
            if (string.IsNullOrEmpty(text) || font == null)
                return;
            g.DrawString(text, font, brush, rect, format);
        }

        public static void FillRectangle(Graphics g, Rectangle rect, Color color)
        {
            using (Brush brush = new SolidBrush(color))
            {
                g.FillRectangle(brush, rect);
            }
        }

        public static void DrawRectangle(Graphics g, Rectangle rect, Color color)
        {
            // With a one-pixel pen, GDI+ draws the outline through X+Width and Y+Height. The
            // outline is therefore one pixel wider and taller than the same rectangle filled.
            using (Pen pen = new Pen(color))
            {
                g.DrawRectangle(pen, rect);
            }
        }
    }
}
