using System;
using Microsoft.Win32;

namespace Zenmevio.Client.Utils
{
    public static class RegistryHelper
    {
        /// <summary>
        /// Opens the subkey of root for writing, creating it (and the keys on its path) when
        /// missing.
        /// </summary>
        public static RegistryKey OpenOrCreateSubKey(RegistryKey root, string path)
        {
            return root.OpenSubKey(path, true) ?? root.CreateSubKey(path);
        }
    }
}
