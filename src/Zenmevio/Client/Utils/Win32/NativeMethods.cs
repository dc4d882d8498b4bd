/*
 * Declares the Win32 structures, enums, constants and user32/kernel32 entry points that the client
 * uses to move, show and inspect windows, run a message loop and query system values. The structs
 * use sequential layout, so their fields line up with the native ones and can be passed by ref or
 * out straight to the imported functions. A caller fills a struct, passes it and reads the result;
 * a WINDOWPLACEMENT should come from Default so that its length is set before GetWindowPlacement.
 * Nothing here keeps state, and memcpy is the only method with a managed body.
 */
using System;
using System.Runtime.InteropServices;

namespace Zenmevio.Client.Utils.Win32
{
    /// <summary>
    /// A window rectangle in screen coordinates, laid out as the native RECT.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct RECT
    {
        /// <summary>
        /// The field order must stay Left, Top, Right, Bottom, because sequential layout maps the
        /// fields one to one onto the native RECT.
        /// </summary>
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;

        /// <summary>
        /// The all-zero rectangle, standing for "no rectangle".
        /// </summary>
        public static readonly RECT Empty = new RECT();

        /// <summary>
        /// Right minus Left, so a window from x=100 to x=400 is 300 wide. Nothing checks the order,
        /// so a reversed rectangle gives a negative size.
        /// </summary>
        public int Width
        {
            get { return Right - Left; }
        }

        public int Height
        {
            get { return Bottom - Top; }
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct POINT
    {
        public int X;
        public int Y;
    }

    /// <summary>
    /// A queued window message, laid out as the native MSG.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct MSG
    {
        /// <summary>
        /// GetMessage or PeekMessage fills this struct, which is then passed by ref to
        /// TranslateMessage and then to DispatchMessage, in that order, in a message loop.
        /// </summary>
        public IntPtr hwnd;
        public int message;
        public IntPtr wParam;
        public IntPtr lParam;
        public int time;
        public POINT pt;
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct WINDOWPLACEMENT
    {
        public int length;
        public int flags;
        public int showCmd;
        public POINT ptMinPosition;
        public POINT ptMaxPosition;
        public RECT rcNormalPosition;

        /// <summary>
        /// An empty placement with its length set, as GetWindowPlacement requires.
        /// </summary>
        public static WINDOWPLACEMENT Default
        {
            get
            {
                WINDOWPLACEMENT placement = new WINDOWPLACEMENT();
                // Marshal.SizeOf measures the unmanaged layout, which is the size the native call
                // sees.
                placement.length = Marshal.SizeOf(typeof(WINDOWPLACEMENT));
                return placement;
            }
        }
    }

    public enum WindowLongIndex
    {
        /// <summary>
        /// The indices are negative and are passed as they are to GetWindowLong and SetWindowLong.
        /// </summary>
        GWL_WNDPROC = -4,
        GWL_STYLE = -16,
        GWL_EXSTYLE = -20
    }

    /// <summary>
    /// SetWindowPos flags.
    /// </summary>
    [Flags]
    public enum WindowPos : uint
    {
        /// <summary>
        /// The flags combine with |, and SetWindowPos takes them as a uint, so a combination is
        /// cast; for example, SWP_NOSIZE | SWP_NOMOVE is 0x0003.
        /// </summary>
        SWP_NOSIZE = 0x0001,
        SWP_NOMOVE = 0x0002,
        SWP_NOZORDER = 0x0004,
        SWP_NOACTIVATE = 0x0010,
        SWP_SHOWWINDOW = 0x0040,
        SWP_HIDEWINDOW = 0x0080
    }

    /// <summary>
    /// The WM_NCHITTEST answers: which part of the window the point is on.
    /// </summary>
    public enum HitTest
    {
        /// <summary>
        /// When a WM_NCHITTEST handler returns one of these, the system treats the point as that
        /// part of the window, so Caption lets a drag move the window and the edge values let a
        /// drag resize it.
        /// </summary>
        Caption = 2,
        Left = 10,
        Right = 11,
        Top = 12,
        Bottom = 15,
        BottomRight = 17
    }

    /// <summary>
    /// ShowWindow commands.
    /// </summary>
    public enum WindowShowStyle
    {
        Hide = 0,
        ShowNormal = 1,
        ShowMinimized = 2,
        ShowMaximized = 3,
        ShowNormalNoActivate = 4,
        Show = 5,
        Minimize = 6,
        ShowMinNoActivate = 7,
        ShowNoActivate = 8,
        Restore = 9
    }

    /// <summary>
    /// The user32 and kernel32 entry points of the client, with their messages and flags.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// ShowWindow commands (the same as Zenmevio.Client.Utils.Win32.WindowShowStyle).
        /// </summary>
        public enum WindowShowStyle
        {
            /// <summary>
            /// Has the same values as the namespace-level WindowShowStyle; either one is cast to
            /// int for ShowWindow's nCmdShow.
            /// </summary>
            Hide = 0,
            ShowNormal = 1,
            ShowMinimized = 2,
            ShowMaximized = 3,
            ShowNormalNoActivate = 4,
            Show = 5,
            Minimize = 6,
            ShowMinNoActivate = 7,
            ShowNoActivate = 8,
            Restore = 9
        }

        public const int WM_WINDOWPOSCHANGING = 0x0046;
        public const int WM_WINDOWPOSCHANGED = 0x0047;
        public const int WM_NCCALCSIZE = 0x0083;
        public const int WM_NCHITTEST = 0x0084;
        public const int WM_NCPAINT = 0x0085;
        public const int WM_NCRBUTTONDOWN = 0x00A4;

        public const int WS_BORDER = 0x00800000;
        public const int WS_CAPTION = 0x00C00000;

        /// <summary>
        /// SW_RESTORE equals WindowShowStyle.Restore, and SWP_NOSIZE repeats WindowPos.SWP_NOSIZE
        /// as an int.
        /// </summary>
        public const int SW_RESTORE = 9;
        public const int SWP_NOSIZE = 0x0001;

        /// <summary>
        /// Values for GetAncestor's gaFlags.
        /// </summary>
        public const uint GA_PARENT = 1;
        public const uint GA_ROOTOWNER = 3;

        public const uint SPI_GETWORKAREA = SPI.GETWORKAREA;

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern bool MoveWindow(IntPtr hWnd, int x, int y, int nWidth, int nHeight, bool bRepaint);

        /// <summary>
        /// hWndInsertAfter is ignored when uFlags contains SWP_NOZORDER.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetWindowPos(IntPtr hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);

        /// <summary>
        /// When this returns false, lpRect does not hold a valid rectangle.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        [DllImport("user32.dll")]
        public static extern bool GetWindowPlacement(IntPtr hWnd, ref WINDOWPLACEMENT lpwndpl);

        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowLong(IntPtr hWnd, WindowLongIndex nIndex);

        [DllImport("user32.dll")]
        public static extern IntPtr SetWindowLong(IntPtr hWnd, WindowLongIndex nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetActiveWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetAncestor(IntPtr hWnd, uint gaFlags);

        /// <summary>
        /// The high bit of the result, which makes it negative, is set while the key is down.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern short GetKeyState(int nVirtKey);

        [DllImport("user32.dll")]
        public static extern bool FlashWindow(int hWnd, int bInvert);

        /// <summary>
        /// Every process that registers the same string gets the same message id; 0 means the call
        /// failed.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern uint RegisterWindowMessage(string lpString);

        [DllImport("user32.dll")]
        public static extern bool PeekMessage(ref MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg);

        [DllImport("user32.dll")]
        public static extern bool GetMessage(ref MSG lpMsg, IntPtr hWnd, uint wMsgFilterMin, uint wMsgFilterMax);

        [DllImport("user32.dll")]
        public static extern bool TranslateMessage(ref MSG lpMsg);

        [DllImport("user32.dll")]
        public static extern IntPtr DispatchMessage(ref MSG lpMsg);

        /// <summary>
        /// There are two overloads: one passes pvParam as a pointer to a buffer the caller owns,
        /// such as a RECT for SPI_GETWORKAREA, and the other passes it as a uint by reference.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, IntPtr pvParam, uint fWinIni);

        [DllImport("user32.dll")]
        public static extern bool SystemParametersInfo(uint uiAction, uint uiParam, ref uint pvParam, uint fWinIni);

        /// <summary>
        /// lpFreeBytesAvailable is the space the calling user may use, and it can be less than
        /// lpTotalNumberOfFreeBytes when disk quotas apply.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern bool GetDiskFreeSpaceEx(string lpDirectoryName, out long lpFreeBytesAvailable, out long lpTotalNumberOfBytes, out long lpTotalNumberOfFreeBytes);

        /// <summary>
        /// Copies count bytes from src to dest (the C runtime's memcpy, done in managed code).
        /// </summary>
        public static unsafe void memcpy(IntPtr dest, IntPtr src, int count)
        {
            // Buffer.MemoryCopy takes the source first and then the destination. Count is passed
            // as both the destination size and the length, so dest must hold at least count bytes.
            Buffer.MemoryCopy(src.ToPointer(), dest.ToPointer(), count, count);
        }
    }
}
