using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Zenmevio.Client.Resource
{
    /// <summary>
    /// P/Invoke declarations for SHGetFileInfo. The SHGFI values are bit flags combined with |.
    /// </summary>
    public class Shell32
    {

        public const uint SHGFI_ATTRIBUTES = 0x000000800;    // get attributes
        public const uint SHGFI_DISPLAYNAME = 0x000000200; // get display name
        public const uint SHGFI_EXETYPE = 0x000002000;// return exe type
        public const uint SHGFI_ICON = 0x000000100;  // get icon
        public const uint SHGFI_ICONLOCATION = 0x000001000;// get icon location
        /// <summary>
        /// This is zero, so a large icon is what you get whenever SHGFI_SMALLICON is absent. OR-ing
        /// this value in changes nothing.
        /// </summary>
        public const uint SHGFI_LARGEICON = 0x000000000;// get large icon
        public const uint SHGFI_LINKOVERLAY = 0x000008000;// put a link overlay on icon
        public const uint SHGFI_OPENICON = 0x000000002;  // get open icon
        public const uint SHGFI_OVERLAYINDEX = 0x000000040;// get the index of the overlay										   // in the upper 8 bits of the iIcon
        public const uint SHGFI_PIDL = 0x000000008;      // pszPath is a pidl
        public const uint SHGFI_SELECTED = 0x000010000;// show icon in selected state
        public const uint SHGFI_SHELLICONSIZE = 0x000000004;// get shell size icon
        public const uint SHGFI_SMALLICON = 0x000000001;// get small icon
        public const uint SHGFI_SYSICONINDEX = 0x000004000;// get system icon index
        public const uint SHGFI_TYPENAME = 0x000000400;  // get type name
        public const uint SHGFI_USEFILEATTRIBUTES = 0x000000010;// use passed dwFileAttribute
        /// <summary>
        /// Marshaled by field position, so the order and sizes must match the structure the native
        /// call fills.
        /// </summary>
        public struct SHFILEINFO
        {
            public const int MAX_PATH = 260;
            public const int NAMESIZE = 80;
            /// <summary>
            /// 得到文件缩略图句柄
            /// </summary>
            public IntPtr hIcon;
            /// <summary>
            /// 得到文件缩略图的索引
            /// </summary>
            public int iIcon;
            public uint dwAttributes;
            /// <summary>
            /// With no CharSet given, both this struct and the import use ANSI. Changing one
            /// without the other breaks the layout the call writes into.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = NAMESIZE)]
            public string szTypeName;
        }
        /// <summary>
        /// 调用方式:
        ///  SHFILEINFO fileinfo = new SHFILEINFO();
        ///  Shell32.SHGetFileInfo(@"E:\test.html", 0, ref fileinfo, (uint)Marshal.SizeOf(fileinfo), Shell32.SHGFI_DISPLAYNAME | Shell32.SHGFI_TYPENAME);
        ///  return fileinfo.szTypeName;//得到文件类型：网页文件。
        /// </summary>
        /// <param name="pszPath"></param>
        /// <param name="dwFileAttributes"></param>
        /// <param name="psfi"></param>
        /// <param name="cbFileInfo"></param>
        /// <param name="uFlags"></param>
        /// <returns></returns>
        [DllImport("Shell32.dll", EntryPoint = "SHGetFileInfo")]
        public static extern IntPtr SHGetFileInfo(
            string pszPath,
            uint dwFileAttributes,
            ref SHFILEINFO psfi,
            uint cbFileInfo,
            uint uFlags
        );
    }
}
