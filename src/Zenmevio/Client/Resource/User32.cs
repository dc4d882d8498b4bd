/*
 * Imports the Win32 DestroyIcon call for releasing native icon handles.
 */
using System;
using System.Runtime.InteropServices;

namespace Zenmevio.Client.Resource
{
    public class User32
    {
        [DllImport("User32.dll", EntryPoint = "DestroyIcon")]
        public static extern int DestroyIcon(IntPtr hIcon);
    }
}
