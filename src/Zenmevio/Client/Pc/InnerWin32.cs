/*
 * Declares the user32 entry points, struct layouts and message constants that forms and controls
 * call directly. The structs use sequential layout so their fields line up with the native
 * structures passed by reference or in lParam. GetWindowDC and ReleaseDC must be called as a pair
 * by whoever paints a window's whole area.
 */
using System;
using System.Runtime.InteropServices;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The user32 calls, structs and message numbers the client's forms and controls use
    /// directly: window DCs, combo box layout, window moving/sizing and broadcast messages.
    /// </summary>
    public static class InnerWin32
    {
        /// <summary>
        /// The well-known broadcast handle: a message sent or posted to it goes to every top-level
        /// window.
        /// </summary>
        public static readonly IntPtr HWND_BROADCAST = new IntPtr(0xFFFF);

        public const int WM_SIZING = 0x0214;
        public const int WM_MOVING = 0x0216;
        public const int WM_EXITSIZEMOVE = 0x0232;

        // WM_SIZING's wParam: the edge of the window being dragged.
        public const int WMSZ_LEFT = 1;
        public const int WMSZ_RIGHT = 2;
        public const int WMSZ_TOP = 3;
        public const int WMSZ_TOPLEFT = 4;
        public const int WMSZ_TOPRIGHT = 5;
        public const int WMSZ_BOTTOM = 6;
        public const int WMSZ_BOTTOMLEFT = 7;
        public const int WMSZ_BOTTOMRIGHT = 8;

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Before GetComboBoxInfo is called, cbSize must hold Marshal.SizeOf(typeof(ComboBoxInfo)),
        /// or the call fails.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct ComboBoxInfo
        {
            public int cbSize;
            public RECT rcItem;
            public RECT rcButton;
            public int stateButton;
            public IntPtr hwndCombo;
            public IntPtr hwndEdit;
            public IntPtr hwndList;
        }

        /// <summary>
        /// Matches the structure that WM_WINDOWPOSCHANGING and WM_WINDOWPOSCHANGED carry in lParam;
        /// cx and cy are the width and height.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct WINDOWPOS
        {
            public IntPtr hwnd;
            public IntPtr hwndInsertAfter;
            public int x;
            public int y;
            public int cx;
            public int cy;
            public int flags;
        }

        /// <summary>
        /// SendMessage waits until the target window has handled the message; PostMessage below
        /// only queues it and returns at once.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool PostMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("user32.dll")]
        public static extern bool GetComboBoxInfo(IntPtr hWnd, ref ComboBoxInfo pcbi);

        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(int nIndex);
    }
}
