/*
 * Adds items and separators to a window's system menu through user32 calls. FromForm fetches the
 * menu handle of a form with GetSystemMenu and stores it in m_SysMenu. The instance methods then
 * pass that stored handle to InsertMenuW or AppendMenuW, so an instance must come from FromForm,
 * because the public constructor leaves the handle zero. ResetSystemMenu calls GetSystemMenu with
 * the reset flag, which brings the window back to its default system menu. VerifyItemID accepts
 * command IDs from 1 to 0xEFFF.
 */
using System.Runtime.InteropServices;

namespace Zenmevio.Client.Pc.BizControls
{
    public class SystemMenu
    {
        /// <summary>
        /// The entry points are bound by their exact exported names through ExactSpelling, so the
        /// wide-character functions are called directly.
        /// </summary>
        [DllImport("USER32", EntryPoint = "GetSystemMenu", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true)]
        private static extern System.IntPtr apiGetSystemMenu(System.IntPtr WindowHandle, int bReset);
        [DllImport("USER32", EntryPoint = "AppendMenuW", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true)]
        private static extern int apiAppendMenu(System.IntPtr MenuHandle, int Flags, int NewID, string Item);
        [DllImport("USER32", EntryPoint = "InsertMenuW", SetLastError = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, ExactSpelling = true)]
        private static extern int apiInsertMenu(System.IntPtr hMenu, int Position, int Flags, int NewId, string Item);
        internal const uint MIIM_FTYPE = 0x00000100;
        internal const uint MF_STRING = 0x00000000;
        internal const uint MF_OWNERDRAW = 0x00000100;
        [DllImport("user32.dll")]
        public static extern bool GetMenuItemInfo(System.IntPtr hMenu, uint uItem, bool fByPosition, ref SystemMenu.MENUITEMINFO lpmii);
        /// <summary>
        /// Managed layout of the Win32 MENUITEMINFO structure. The field order must match the
        /// native layout, because the struct is passed by ref to GetMenuItemInfo and its cbSize
        /// comes from Marshal.SizeOf of this type.
        /// </summary>
        public struct MENUITEMINFO
        {
            public uint cbSize;
            public uint fMask;
            public uint fType;
            public uint fState;
            public uint wID;
            public System.IntPtr hSubMenu;
            public System.IntPtr hbmpChecked;
            public System.IntPtr hbmpUnchecked;
            public string dwTypeData;
            public System.IntPtr dwItemData;
            public uint cch;
            public System.IntPtr hbmpItem;
        }
        /// <summary>
        /// Handle of the form's system menu. It stays zero until FromForm sets it.
        /// </summary>
        private System.IntPtr m_SysMenu = System.IntPtr.Zero;
        public SystemMenu()
        {
        }
        public bool InsertSeparator(int Pos)
        {
            // A separator needs no command ID or text, so it gets 0 and an empty string.
            // mfByPosition makes Pos a zero-based index rather than a command ID.
            return this.InsertMenu(Pos, ItemFlags.mfSeparator | ItemFlags.mfByPosition, 0, "");
        }
        public bool InsertMenu(int Pos, int ID, string Item)
        {
            return this.InsertMenu(Pos, ItemFlags.mfByPosition, ID, Item);
        }
        public bool InsertMenu(int Pos, ItemFlags Flags, int ID, string Item)
        {
            // The ItemFlags value is cast to int for the native flags argument.
            return SystemMenu.apiInsertMenu(this.m_SysMenu, Pos, (int)Flags, ID, Item) == 0;
        }
        public bool AppendSeparator()
        {
            return this.AppendMenu(0, "", ItemFlags.mfSeparator);
        }
        public bool AppendMenu(int ID, string Item)
        {
            return this.AppendMenu(ID, Item, ItemFlags.mfUnchecked);
        }
        public bool AppendMenu(int ID, string Item, ItemFlags Flags)
        {
            return SystemMenu.apiAppendMenu(this.m_SysMenu, (int)Flags, ID, Item) == 0;
        }
        public void GetMenuItem()
        {
            SystemMenu.MENUITEMINFO iteminfo;
            // The native call reads cbSize to learn which structure version it was given, so it
            // must hold the marshalled size of this struct.
            int cb = Marshal.SizeOf(typeof(SystemMenu.MENUITEMINFO));
            iteminfo = new SystemMenu.MENUITEMINFO();
            (iteminfo).cbSize = (System.UInt32)cb;
            (iteminfo).cch = 256;
            (iteminfo).fMask = MIIM_FTYPE;
            (iteminfo).fType = MF_STRING;
            (iteminfo).dwTypeData = new string(' ', 256);
            // Queries the item at index 4, counted by position because fByPosition is true. The
            // 256-character dwTypeData buffer matches cch = 256.
            GetMenuItemInfo(m_SysMenu, 4, true, ref iteminfo);
        }
        public static SystemMenu FromForm(System.Windows.Forms.Form Frm)
        {
            SystemMenu SysMenu = new SystemMenu();
            SysMenu.m_SysMenu = SystemMenu.apiGetSystemMenu(Frm.Handle, 0);
            // A zero handle means the window has no system menu, so an exception is thrown instead
            // of returning a wrapper around a null handle.
            if (SysMenu.m_SysMenu.Equals((System.IntPtr)0))
            {
                throw new NoSystemMenuException();
            }
            return SysMenu;
        }
        public static void ResetSystemMenu(System.Windows.Forms.Form Frm)
        {
            // Passing 1 as bReset restores the default system menu. The returned handle is not
            // needed, so it is dropped.
            SystemMenu.apiGetSystemMenu(Frm.Handle, 1);
        }
        public static bool VerifyItemID(int ID)
        {
            // Both bounds are exclusive. For example, 0xEFFF passes, while 0 and 0xF000 fail.
            // Values from 0xF000 up are the range Windows uses for its own system commands.
            return (ID < 0xF000 && ID > 0);
        }
    }
}
