/*
 * Builds a window region from a bitmap by scanning it row by row, adding a one-pixel-high
 * rectangle for each run of kept pixels and then turning the combined path into a Region. Which
 * pixels are kept depends on the mode: with ColorKeyTransparent, the default, those that do not
 * match the key colour; with ColorKeyOpaque, only those that match it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Zenmevio.Utils
{
    /// <summary>
    /// Shapes a window after its picture: the region of the pixels that are not (or, with
    /// ColorKeyOpaque, that are) of the key colour.
    /// </summary>
    public static class BitmapToRegion
    {
        public static Region Convert(Bitmap bitmap, Color keyColor)
        {
            return Convert(bitmap, keyColor, TransparencyMode.ColorKeyTransparent);
        }

        public static Region Convert(Bitmap bitmap, Color keyColor, TransparencyMode mode)
        {
            if (bitmap == null)
            {
                throw new ArgumentNullException("bitmap");
            }
            // Only red, green and blue are compared, because alpha is masked off on both sides, so
            // a half-transparent pixel of the key colour still matches.
            int key = keyColor.ToArgb() & 0xFFFFFF;
            bool keepKey = mode == TransparencyMode.ColorKeyOpaque;
            int width = bitmap.Width;
            int height = bitmap.Height;
            // Asking for 32bppArgb makes every pixel one int, whatever the bitmap's own format.
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                using (GraphicsPath path = new GraphicsPath())
                {
                    int[] row = new int[width];
                    for (int y = 0; y < height; y++)
                    {
                        // Rows are Stride bytes apart, which need not equal width times 4, so each
                        // row's address is computed from Scan0.
                        Marshal.Copy(new IntPtr(data.Scan0.ToInt64() + (long)y * data.Stride), row, 0, width);
                        int x = 0;
                        while (x < width)
                        {
                            // This loop skips the pixels that are not kept, and the next loop
                            // takes the run of kept pixels. Example in transparent mode, width 5,
                            // key colour at x 0-1 and other colours at x 2-4: start is 2, x stops
                            // at 5, and the rectangle (2, y, 3, 1) is added.
                            while (x < width && ((row[x] & 0xFFFFFF) == key) != keepKey)
                            {
                                x++;
                            }
                            int start = x;
                            while (x < width && ((row[x] & 0xFFFFFF) == key) == keepKey)
                            {
                                x++;
                            }
                            if (x > start)
                            {
                                path.AddRectangle(new Rectangle(start, y, x - start, 1));
                            }
                        }
                    }
                    return new Region(path);
                }
            }
            finally
            {
                // Runs even when the scan throws, so the bitmap is never left locked.
                bitmap.UnlockBits(data);
            }
        }
    }
}
