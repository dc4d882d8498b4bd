using System;
using Microsoft.Win32;

namespace Zenmevio.Client.Utils
{
    /// <summary>
    /// Facts about the machine the client runs on.
    /// </summary>
    public static class EnvHelper
    {
        /// <summary>
        /// The class id of the AvatarX control (AxAvatarLib.AxAvatarX).
        /// </summary>
        private const string AvatarXClsid = "{1c2281fb-5dc5-4d8c-8883-72ea0571a512}";

        /// <summary>
        /// Whether the control that animates GIF pictures inside the chat text is registered.
        /// The program ships no such control, so it never is: emoticons then stay text and file
        /// sharing offers no inline modes, as the callers provide.
        /// </summary>
        public static bool DynamicGifCtlRegistered
        {
            get { return false; }
        }

        /// <summary>
        /// Whether the AvatarX control is registered with COM on this machine.
        /// </summary>
        public static bool AvatarxCtlRegistered
        {
            get { return IsComClassRegistered(AvatarXClsid); }
        }

        /// <summary>
        /// The operating system and its version, as the platform the client reports to the
        /// servers.
        /// </summary>
        public static string GetOsString()
        {
            return Environment.OSVersion.ToString();
        }

        private static bool IsComClassRegistered(string clsid)
        {
            try
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey("CLSID\\" + clsid))
                {
                    return key != null;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
