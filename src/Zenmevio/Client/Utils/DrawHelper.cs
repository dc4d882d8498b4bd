/*
 * Static GDI+ routines for painting code: rounded-rectangle paths, images drawn in several
 * layouts, with a colour key or from ImageList entries, borders, fading shadows, text, triangles,
 * and an alpha edit of bitmap regions. The image routines draw nothing for a null image. The
 * ImageList overloads draw nothing for a null list or an index out of range. Pens, brushes,
 * formats and attributes live only within each call. The path from CreateRoundRectPath and the
 * bitmap from AlphaRegionOfImage belong to the caller.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Zenmevio.Client.Utils
{
    /// <summary>
    /// The way a triangle (of a folder button) points.
    /// </summary>
    public enum Direction
    {
        Left,
        Right,
        Up,
        /// <summary>
        /// DrawTriangle also draws Down for any value outside the first three.
        /// </summary>
        Down
    }

    /// <summary>
    /// Drawing of the client's own controls: pictures in a layout, borders, rounded shapes,
    /// shadows and arrows.
    /// </summary>
    public static class DrawHelper
    {
        public const int WM_PAINT = 0x000F;

        /// <summary>
        /// A rectangle with corners rounded by radius.
        /// </summary>
        public static GraphicsPath CreateRoundRectPath(Rectangle rect, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            // The diameter is capped at the shorter side: radius 10 on a 30x12 rectangle gives 12,
            // so the ends become half circles. A radius of zero or less, or an empty rectangle,
            // gives a plain rectangle.
            int diameter = Math.Min(radius * 2, Math.Min(rect.Width, rect.Height));
            if (diameter <= 0)
            {
                path.AddRectangle(rect);
                return path;
            }
            // The arcs go clockwise from the top-left corner. GraphicsPath joins each arc to the
            // next with a straight edge, and CloseFigure adds the last edge.
            path.AddArc(rect.Left, rect.Top, diameter, diameter, 180, 90);
            path.AddArc(rect.Right - diameter, rect.Top, diameter, diameter, 270, 90);
            path.AddArc(rect.Right - diameter, rect.Bottom - diameter, diameter, diameter, 0, 90);
            path.AddArc(rect.Left, rect.Bottom - diameter, diameter, diameter, 90, 90);
            path.CloseFigure();
            return path;
        }

        public static void DrawImage(Graphics g, Image image, Rectangle rect)
        {
            if (image != null)
            {
                g.DrawImage(image, rect);
            }
        }

        public static void DrawStrechImage(Graphics g, Image image, Rectangle rect)
        {
            if (image != null)
            {
                // The whole image, measured in pixels, is the source, scaled into rect.
                g.DrawImage(image, rect, new Rectangle(0, 0, image.Width, image.Height), GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// Draws image into rect the way a control lays out its background image.
        /// </summary>
        public static void DrawImage(Graphics g, Rectangle rect, Image image, ImageLayout layout)
        {
            if (image == null || rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }
            switch (layout)
            {
                case ImageLayout.Tile:
                    // The brush is moved to rect's corner so the tiles start there and not at the
                    // Graphics origin.
                    using (TextureBrush brush = new TextureBrush(image, WrapMode.Tile))
                    {
                        brush.TranslateTransform(rect.Left, rect.Top);
                        g.FillRectangle(brush, rect);
                    }
                    break;
                case ImageLayout.Center:
                    // Center does not clip: an image larger than rect spills past its edges.
                    g.DrawImage(image, rect.Left + (rect.Width - image.Width) / 2, rect.Top + (rect.Height - image.Height) / 2, image.Width, image.Height);
                    break;
                case ImageLayout.Stretch:
                    DrawStrechImage(g, image, rect);
                    break;
                case ImageLayout.Zoom:
                    // A 300x150 image in a 100x100 rect gets scale 1/3 and is drawn at 100x50, 25
                    // pixels down.
                    float scale = Math.Min((float)rect.Width / image.Width, (float)rect.Height / image.Height);
                    int width = (int)(image.Width * scale);
                    int height = (int)(image.Height * scale);
                    g.DrawImage(image, rect.Left + (rect.Width - width) / 2, rect.Top + (rect.Height - height) / 2, width, height);
                    break;
                default:
                    // This covers None: the image at its own size at the top-left corner, not
                    // clipped.
                    g.DrawImage(image, rect.Left, rect.Top, image.Width, image.Height);
                    break;
            }
        }

        /// <summary>
        /// Draws image into rect with the pixels of transColor left out.
        /// </summary>
        public static void DrawChangeColorImage(Graphics g, Image image, Rectangle rect, Color transColor)
        {
            if (image == null)
            {
                return;
            }
            using (ImageAttributes attributes = new ImageAttributes())
            {
                // The low and high ends of the key range are the same, so only that exact colour
                // becomes transparent.
                attributes.SetColorKey(transColor, transColor);
                g.DrawImage(image, rect, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
        }

        public static void DrawImageList(Graphics g, ImageList imageList, int index, Point location)
        {
            if (imageList != null && index >= 0 && index < imageList.Images.Count)
            {
                // ImageList.Draw draws the image at the list's ImageSize.
                imageList.Draw(g, location, index);
            }
        }

        /// <summary>
        /// As DrawImageList, with the pixels of transColor left out.
        /// </summary>
        public static void DrawImageList(Graphics g, ImageList imageList, int index, Point location, Color transColor)
        {
            if (imageList != null && index >= 0 && index < imageList.Images.Count)
            {
                using (Image image = imageList.Images[index])
                {
                    // The image is drawn at its own size at location.
                    DrawChangeColorImage(g, image, new Rectangle(location, image.Size), transColor);
                }
            }
        }

        /// <summary>
        /// As DrawImageList, the image stretched to rect.
        /// </summary>
        public static void DrawImageList(Graphics g, ImageList imageList, int index, Rectangle rect)
        {
            if (imageList != null && index >= 0 && index < imageList.Images.Count)
            {
                using (Image image = imageList.Images[index])
                {
                    g.DrawImage(image, rect);
                }
            }
        }

        public static void DrawImageList(Graphics g, ImageList imageList, int index, Rectangle rect, Color transColor)
        {
            if (imageList != null && index >= 0 && index < imageList.Images.Count)
            {
                using (Image image = imageList.Images[index])
                {
                    DrawChangeColorImage(g, image, rect, transColor);
                }
            }
        }

        public static void DrawRect(Graphics g, Rectangle rect, Color color)
        {
            using (Pen pen = new Pen(color))
            {
                // A one-pixel pen covers one pixel more than the width and height it is given, so
                // subtracting 1 keeps the outline inside rect.
                g.DrawRectangle(pen, rect.Left, rect.Top, rect.Width - 1, rect.Height - 1);
            }
        }

        /// <summary>
        /// A 3D border of two colors: Inset has the dark color top and left, the light one
        /// bottom and right; Outset the other way round; any other style a plain dark border.
        /// </summary>
        public static void DrawBorder(Graphics g, Rectangle rect, Color dark, Color light, ButtonBorderStyle style)
        {
            Color topLeft = dark;
            Color bottomRight = dark;
            if (style == ButtonBorderStyle.Inset)
            {
                bottomRight = light;
            }
            else if (style == ButtonBorderStyle.Outset)
            {
                topLeft = light;
            }
            // These are the last pixel column and row inside rect.
            int right = rect.Right - 1;
            int bottom = rect.Bottom - 1;
            using (Pen pen = new Pen(topLeft))
            {
                // The top and left lines go first. The second pen then paints over the shared
                // corners at top-right and bottom-left.
                g.DrawLine(pen, rect.Left, rect.Top, right, rect.Top);
                g.DrawLine(pen, rect.Left, rect.Top, rect.Left, bottom);
            }
            using (Pen pen = new Pen(bottomRight))
            {
                g.DrawLine(pen, rect.Left, bottom, right, bottom);
                g.DrawLine(pen, right, rect.Top, right, bottom);
            }
        }

        /// <summary>
        /// A soft shadow of radius pixels around frame: outlines of edge color fading outwards.
        /// </summary>
        public static void DrawRectangleShadow(Graphics g, Rectangle frame, int radius, Color edge)
        {
            for (int i = 1; i <= radius; i++)
            {
                // Alpha is half the edge's alpha and fades outwards. With A 255 and radius 3, the
                // rings get 95, 63 and 31. A radius of zero or less draws no ring.
                int alpha = edge.A * (radius - i + 1) / (radius + 1) / 2;
                using (Pen pen = new Pen(Color.FromArgb(alpha, edge)))
                {
                    Rectangle rect = frame;
                    // Each ring lies one pixel further out than the one before.
                    rect.Inflate(i, i);
                    g.DrawRectangle(pen, rect);
                }
            }
        }

        /// <summary>
        /// Draws text in rect, vertically centred, aligned as alignment; with singleLine the
        /// text does not wrap and ends with an ellipsis when too long.
        /// </summary>
        public static void DrawString(Graphics g, string text, Rectangle rect, Font font, Brush brush, StringAlignment alignment, bool singleLine)
        {
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = alignment;
                format.LineAlignment = StringAlignment.Center;
                if (singleLine)
                {
                    // NoWrap keeps the text on one line, and EllipsisCharacter ends what does not
                    // fit with an ellipsis.
                    format.FormatFlags |= StringFormatFlags.NoWrap;
                    format.Trimming = StringTrimming.EllipsisCharacter;
                }
                g.DrawString(text, font, brush, rect, format);
            }
        }

        /// <summary>
        /// A filled triangle centred in rect, pointing in direction.
        /// </summary>
        public static void DrawTriangle(Graphics g, Rectangle rect, Direction direction, Color color)
        {
            // The triangle's size is half the shorter side, at least 1. In a 16x10 rect the size
            // is 5 and half is 2, so a Down triangle is 10 wide and 4 tall.
            int size = Math.Max(1, Math.Min(rect.Width, rect.Height) / 2);
            int cx = rect.Left + rect.Width / 2;
            int cy = rect.Top + rect.Height / 2;
            int half = size / 2;
            Point[] points;
            switch (direction)
            {
                case Direction.Left:
                    points = new Point[] { new Point(cx - half, cy), new Point(cx + half, cy - size), new Point(cx + half, cy + size) };
                    break;
                case Direction.Right:
                    points = new Point[] { new Point(cx + half, cy), new Point(cx - half, cy - size), new Point(cx - half, cy + size) };
                    break;
                case Direction.Up:
                    points = new Point[] { new Point(cx, cy - half), new Point(cx - size, cy + half), new Point(cx + size, cy + half) };
                    break;
                default:
                    points = new Point[] { new Point(cx, cy + half), new Point(cx - size, cy - half), new Point(cx + size, cy - half) };
                    break;
            }
            using (SolidBrush brush = new SolidBrush(color))
            {
                g.FillPolygon(brush, points);
            }
        }

        /// <summary>
        /// Sets the alpha of the image's pixels inside the rectangles to alpha (other pixels
        /// keep theirs) and returns the image, now with an alpha channel.
        /// </summary>
        public static Bitmap AlphaRegionOfImage(Bitmap image, Rectangle[] rects, byte alpha)
        {
            Bitmap result = image;
            // An image that is not 32bpp ARGB is redrawn into a new ARGB bitmap and the input is
            // disposed, so the caller must use the return value from then on. An ARGB input is
            // changed in place and returned.
            if (image.PixelFormat != PixelFormat.Format32bppArgb)
            {
                result = new Bitmap(image.Width, image.Height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(result))
                {
                    g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height));
                }
                image.Dispose();
            }
            Rectangle bounds = new Rectangle(0, 0, result.Width, result.Height);
            foreach (Rectangle r in rects)
            {
                // Each rectangle is cut to the bitmap. One wholly outside is skipped, so LockBits
                // only ever gets an area inside the image.
                Rectangle area = Rectangle.Intersect(bounds, r);
                if (area.Width <= 0 || area.Height <= 0)
                {
                    continue;
                }
                BitmapData data = result.LockBits(area, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                try
                {
                    // One row buffer holds 4 bytes a pixel. In 32bpp ARGB memory the order is
                    // blue, green, red, alpha, so every fourth byte from index 3 is alpha.
                    byte[] row = new byte[area.Width * 4];
                    for (int y = 0; y < area.Height; y++)
                    {
                        // Rows are addressed by Stride from Scan0. The 64-bit arithmetic keeps the
                        // offset from overflowing on large bitmaps.
                        IntPtr line = new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride);
                        System.Runtime.InteropServices.Marshal.Copy(line, row, 0, row.Length);
                        for (int x = 3; x < row.Length; x += 4)
                        {
                            row[x] = alpha;
                        }
                        System.Runtime.InteropServices.Marshal.Copy(row, 0, line, row.Length);
                    }
                }
                finally
                {
                    // The bits are unlocked even if a copy throws.
                    result.UnlockBits(data);
                }
            }
            return result;
        }
    }
}
