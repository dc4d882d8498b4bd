/*
 * Static helpers for screen capture. NormalizeRect turns a rectangle given by a start point and a
 * signed drag size into one with a non-negative width and height, and AbsNormalizeRect then clips
 * that rectangle to the primary screen's bounds. CaptureImage sets the shared CapturedImage field
 * to null, shows a CaptureForm as a modal dialog, and returns true only if the dialog closes with
 * OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// Capture screen helper
    /// </summary>
    public class CaptureHelper
    {
        /// <summary>
        /// Captured image
        /// </summary>
        public static Image CapturedImage;
        /// <summary>
        /// Imports the Win32 UpdateWindow function from user32.dll, which makes a window repaint at
        /// once if it has an invalid region.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "UpdateWindow")]
        public static extern Boolean UpdateWindow(IntPtr hwnd);

        /// <summary>
        /// Initialize global variables
        /// </summary>
        private static void InitializeVariable()
        {
            CapturedImage = null;
        }

        /// <summary>
        /// Normalizes a Rectangle structure reference (with original value from two points)
        /// </summary>
        public static void NormalizeRect(ref int x, ref int y, ref int width, ref int height)
        {
            // Wraps the four values in a Rectangle, normalizes it, and writes the results back
            // into the ref parameters.
            Rectangle rect = new Rectangle(x, y, width, height);
            NormalizeRect(ref rect); x = rect.X; y = rect.Y;
            width = rect.Width; height = rect.Height;
        }

        public static void NormalizeRect(ref Rectangle rect)
        {
            // The copy keeps the original Right and Bottom values. For example, X = 100 and Width
            // = -30 give Right = 70, so the result is X = 70 and Width = 30.
            Rectangle t = rect;
            if (rect.Width < 0)
            {
                rect.X = t.Right;
                rect.Width = -t.Width;
            }
            if (rect.Height < 0)
            {
                rect.Y = t.Bottom;
                rect.Height = -t.Height;
            }        
        }
        public static void AbsNormalizeRect(ref int x, ref int y, ref int width, ref int height)
        {
            // The rectangle is normalized first so that the clipping below works on positive
            // sizes. For example, x = -10 and width = 50 become x = 0 and width = 40; on a screen
            // 1920 pixels wide, x = 1900 and width = 50 clip to width = 20.
            NormalizeRect(ref x, ref y, ref width, ref height);
            if (x < 0)
            {
                width = width - Math.Abs(x);
                x = 0;
            }
            if (y < 0)
            {
                height = height - Math.Abs(y);
                y = 0;
            }
            if (x + width > Screen.PrimaryScreen.Bounds.Right)
            {
                width = Screen.PrimaryScreen.Bounds.Right - x;
            }
            if (y + height > Screen.PrimaryScreen.Bounds.Bottom)
            {
                height = Screen.PrimaryScreen.Bounds.Bottom - y;

            }
            
        }
        public static void AbsNormalizeRect( ref Rectangle rect )
        {
            // Applies the same normalize-then-clip rules to a Rectangle; the right and bottom
            // checks use the already-clipped left and top.
            NormalizeRect(ref rect);
            if( rect.X < 0 )
            {
                rect.Width -= Math.Abs( rect.X );
                rect.X = 0;
            }
            if (rect.Y < 0)
            {
                rect.Height -= Math.Abs(rect.Y);
                rect.Y = 0;
            }
            if( rect.Right > Screen.PrimaryScreen.Bounds.Right )
            {
                rect.Width = Screen.PrimaryScreen.Bounds.Right - rect.Left;
            }
            if( rect.Bottom > Screen.PrimaryScreen.Bounds.Bottom )
            {
                rect.Height = Screen.PrimaryScreen.Bounds.Bottom - rect.Top;
            }
        }
        /// <summary>
        /// Capture Image
        /// </summary>
        /// <returns></returns>
        public static bool CaptureImage()
        {
            InitializeVariable();

            // The using block disposes the form as soon as the dialog result has been compared,
            // even though the return happens inside the block.
            using (CaptureForm screenShotCaptureForm = new CaptureForm())
            {
                return (screenShotCaptureForm.ShowDialog() == DialogResult.OK);
            }
        }
    }
}
