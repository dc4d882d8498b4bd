using System.Runtime.InteropServices;

namespace Zenmevio.Client.Pc.Win32
{
    /// <summary>
    /// The user32 calls the Pc controls make through Win32.NativeMethods.
    /// </summary>
    public static class NativeMethods
    {
        [DllImport("user32.dll")]
        public static extern short GetKeyState(int nVirtKey);
    }

    /// <summary>
    /// GetSystemMetrics indexes.
    /// </summary>
    public static class NativeMethod
    {
        public const int SM_CXVSCROLL = 2;
    }
}
