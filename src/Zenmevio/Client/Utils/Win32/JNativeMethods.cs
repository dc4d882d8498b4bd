using System;
using System.Runtime.InteropServices;

namespace Zenmevio.Client.Utils.Win32
{
    /// <summary>
    /// Terminal-services session notifications: a registered window receives WM_WTSSESSION_CHANGE
    /// when the session is locked, unlocked or switched.
    /// </summary>
    public static class JNativeMethods
    {
        /// <summary>Only the session the window belongs to is reported.</summary>
        public const int NOTIFY_FOR_THIS_SESSION = 0;

        /// <summary>Every session on the machine is reported.</summary>
        public const int NOTIFY_FOR_ALL_SESSIONS = 1;

        [DllImport("wtsapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool WTSRegisterSessionNotification(HandleRef hWnd, int dwFlags);

        [DllImport("wtsapi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool WTSUnRegisterSessionNotification(HandleRef hWnd);
    }
}
