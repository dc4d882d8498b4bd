/*
 * Opens the capture form as a modal dialog and keeps the cropped result in the static
 * CapturedImage, which CaptureForm fills on Save, Send, Enter or a double-click. CaptureImage
 * clears that field, shows the form, and returns true only on OK, so callers read CapturedImage
 * afterwards. Both AbsNormalizeRect overloads pass the rectangle to RectTracker.NormalizeRect and
 * then clip it to the primary screen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc
{
    public class CaptureFormHelper
    {
        public static System.Drawing.Image CapturedImage;
        /// <summary>
        /// Set while the dialog is open, so a nested call to CaptureImage returns false instead of
        /// opening a second capture form.
        /// </summary>
        private static bool bCalling = false;

        private static void InitializeVariable()
        {
            CapturedImage = null;
        }

        /// <summary>
        /// Clipping trims the size as well as moving the origin. For example, x = −20 with width
        /// 100 becomes x = 0 with width 80, and on a 1920-wide screen x = 1900 with width 50
        /// becomes width 20.
        /// </summary>
        public static void AbsNormalizeRect(ref int x, ref int y, ref int width, ref int height)
        {
            RectTracker.NormalizeRect(ref x, ref y, ref width, ref height);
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
                width = Screen.PrimaryScreen.Bounds.Right - x;
            if (y + height > Screen.PrimaryScreen.Bounds.Bottom)
                height = Screen.PrimaryScreen.Bounds.Bottom - y;

        }

        public static void AbsNormalizeRect(ref Rectangle rect)
        {
            RectTracker.NormalizeRect(ref rect);
            if (rect.X < 0)
            {
                rect.Width -= Math.Abs(rect.X);
                rect.X = 0;
            }
            if (rect.Y < 0)
            {
                rect.Height -= Math.Abs(rect.Y);
                rect.Y = 0;
            }
            if (rect.Right > Screen.PrimaryScreen.Bounds.Right)
                rect.Width = Screen.PrimaryScreen.Bounds.Right - rect.Left;
            if (rect.Bottom > Screen.PrimaryScreen.Bounds.Bottom)
                rect.Height = Screen.PrimaryScreen.Bounds.Bottom - rect.Top;
        }

        /// <summary>
        /// ShowDialog blocks until the form sets its DialogResult, and bCalling is cleared before
        /// the result is returned.
        /// </summary>
        public static bool CaptureImage()
        {
            DialogResult dlgResult;

            if (bCalling == false)
            {
                bCalling = true;
                InitializeVariable();
                using (CaptureForm captureForm = new CaptureForm())
                {
                    dlgResult = captureForm.ShowDialog();
                    bCalling = false;
                    return dlgResult == DialogResult.OK;
                }
            }
            return false;
        }

    }
}
