/*
 * Gets the shell icon for a file path as an Icon that does not depend on the native handle. When
 * the shell gives no handle, it falls back to a copy of the generic application icon.
 */
using Zenmevio.Client.Resource;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Zenmevio.Client.Resource
{
    public class ZenmevioFileType
    {
        public static Icon GetIcon(string fileName)
        {
            Shell32.SHFILEINFO shinfo = new Shell32.SHFILEINFO();
            Shell32.SHGetFileInfo(fileName, 0,
                ref  shinfo, (uint)Marshal.SizeOf(shinfo),
              Shell32.SHGFI_ICON);
            if (shinfo.hIcon == System.IntPtr.Zero)
                return (Icon)SystemIcons.Application.Clone();
            // Cloning before DestroyIcon gives the caller an icon that outlives the freed handle.
            Icon icon = (Icon)Icon.FromHandle(shinfo.hIcon).Clone();
            User32.DestroyIcon(shinfo.hIcon);
            return icon;
        }
    }
}
