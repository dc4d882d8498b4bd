/*
 * Declares user32 interop for the contact tree: sending a tree-view item message, reading the
 * cursor position and reading scroll-bar state. Structs are laid out sequentially so that they
 * marshal field by field in the order the native API expects.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// The tree-view and scroll-bar calls of the contact tree.
    /// </summary>
    public static class Win32
    {
        /// <summary>
        /// These values are the fnBar argument of GetScrollInfo.
        /// </summary>
        public enum ScrollInfoBars
        {
            SB_HORZ = 0,
            SB_VERT = 1,
            SB_CTL = 2,
            SB_BOTH = 3
        }

        /// <summary>
        /// Before GetScrollInfo is called, cbSize must hold the struct size and fMask must select
        /// the fields to fill. Field order must not change.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct tagSCROLLINFO
        {
            public int cbSize;
            public int fMask;
            public int nMin;
            public int nMax;
            public int nPage;
            public int nPos;
            public int nTrackPos;
        }

        /// <summary>
        /// Mirrors the native TVITEMEX. mask selects which fields the control reads or writes.
        /// pszText and cchTextMax describe a caller-owned text buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct tagTVITEMEX
        {
            public int mask;
            public IntPtr hItem;
            public int state;
            public int stateMask;
            public IntPtr pszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int cChildren;
            public IntPtr lParam;
            public int iIntegral;
        }

        /// <summary>
        /// The item is passed by reference, so a tree-view get message can write its results back
        /// into the struct.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, ref tagTVITEMEX lParam);

        /// <summary>
        /// Fills lpPoint with the cursor position in screen coordinates and returns false on
        /// failure.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(ref Point lpPoint);

        [DllImport("user32.dll")]
        public static extern bool GetScrollInfo(IntPtr hwnd, int fnBar, ref tagSCROLLINFO lpsi);
    }
}
