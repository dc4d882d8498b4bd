/*
 * Gathers readable facts about the machine for the client: the OS version, time zone, UI language,
 * whether desktop composition is on, the installed .NET Framework versions, the input layouts and
 * the default browser command. SystemInfo, InputLanguageInfo and BrowseInfo each hand out one
 * shared instance, and SystemInfo also holds one TimeZoneInfoItem and one LanguageInfoItem. Every
 * property reads the system again on each get, so values follow changes made while the client
 * runs. Members that touch the registry or native code catch all exceptions and return false, the
 * running runtime's version or an empty string instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Zenmevio.Client.Utils.Information.Software
{
    public class TimeZoneInfoItem
    {
        /// <summary>
        /// The local time zone's name and its offset from UTC.
        /// </summary>
        public string TimeZoneString
        {
            get
            {
                TimeZoneInfo zone = TimeZoneInfo.Local;
                // StandardName and BaseUtcOffset ignore daylight saving, so a zone at UTC+8 gives
                // its standard name followed by "(08:00:00)" all year, and one at UTC-5 gives
                // "(-05:00:00)".
                return string.Format("{0} ({1})", zone.StandardName, zone.BaseUtcOffset);
            }
        }
    }

    public class LanguageInfoItem
    {
        /// <summary>
        /// The user interface culture, as "zh-CN".
        /// </summary>
        public string LanguageString
        {
            // CurrentUICulture belongs to the calling thread, so threads with different UI
            // cultures can get different names.
            get { return CultureInfo.CurrentUICulture.Name; }
        }
    }

    public class SystemInfo
    {
        private static readonly SystemInfo _instance = new SystemInfo();
        private readonly TimeZoneInfoItem _timeZone = new TimeZoneInfoItem();
        private readonly LanguageInfoItem _language = new LanguageInfoItem();

        public static SystemInfo Instance
        {
            get { return _instance; }
        }

        public string VersionString
        {
            get { return Environment.OSVersion.VersionString; }
        }

        public TimeZoneInfoItem TimeZone
        {
            get { return _timeZone; }
        }

        public LanguageInfoItem Language
        {
            get { return _language; }
        }

        /// <summary>
        /// Whether desktop composition (Aero) is on; never before Windows Vista or off Windows.
        /// </summary>
        public bool IsAeroEnable
        {
            get
            {
                // Major version 6 is Windows Vista, the first version with dwmapi.dll, so this
                // check keeps the native call from being tried on older systems or on other
                // platforms.
                if (Environment.OSVersion.Platform != PlatformID.Win32NT || Environment.OSVersion.Version.Major < 6)
                {
                    return false;
                }
                try
                {
                    bool enabled;
                    // The native call returns an HRESULT, and the out value has meaning only when
                    // that is 0 (S_OK), so a failed call counts as off.
                    return DwmIsCompositionEnabled(out enabled) == 0 && enabled;
                }
                catch (Exception)
                {
                    // Covers a dwmapi.dll or entry point that cannot be found at run time.
                    return false;
                }
            }
        }

        [System.Runtime.InteropServices.DllImport("dwmapi.dll")]
        private static extern int DwmIsCompositionEnabled(out bool enabled);

        /// <summary>
        /// The .NET Framework versions installed (from the registry's NDP key), separated by ";";
        /// the running runtime's version when the key is missing.
        /// </summary>
        public string NetFrameworksString
        {
            get
            {
                List<string> versions = new List<string>();
                try
                {
                    using (RegistryKey ndp = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP"))
                    {
                        if (ndp != null)
                        {
                            foreach (string name in ndp.GetSubKeyNames())
                            {
                                // Only subkeys named like "v2.0.50727" or "v4" are taken as
                                // versions, and other entries under NDP are skipped; the order is
                                // the one the registry returns.
                                if (name.StartsWith("v", StringComparison.OrdinalIgnoreCase))
                                {
                                    versions.Add(name);
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // No registry to read: the running version below.
                }
                // A missing key and an unreadable registry both reach this point with an empty
                // list; for example, runtime 4.0.30319.42000 gives "v4.0.30319.42000".
                if (versions.Count == 0)
                {
                    versions.Add("v" + Environment.Version);
                }
                // Example: subkeys v2.0.50727, v3.5 and v4 give "v2.0.50727;v3.5;v4".
                return string.Join(";", versions.ToArray());
            }
        }
    }

    public class InputLanguageInfo
    {
        private static readonly InputLanguageInfo _instance = new InputLanguageInfo();

        public static InputLanguageInfo Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The installed input languages' layouts, separated by ";".
        /// </summary>
        public string InputLanguatesString
        {
            get
            {
                List<string> names = new List<string>();
                foreach (InputLanguage language in InputLanguage.InstalledInputLanguages)
                {
                    names.Add(language.LayoutName);
                }
                // Gives an empty string when no input language is installed.
                return string.Join(";", names.ToArray());
            }
        }
    }

    public class BrowseInfo
    {
        private static readonly BrowseInfo _instance = new BrowseInfo();

        public static BrowseInfo Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The default web browser's command, from the http protocol's registered handler;
        /// empty when none is registered.
        /// </summary>
        public string BrowseString
        {
            get
            {
                try
                {
                    // Registry.ClassesRoot merges the per-user registrations with the machine-wide
                    // ones.
                    using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"http\shell\open\command"))
                    {
                        // The command is in the unnamed default value, returned as stored; a
                        // missing key, a missing value or a non-string value each give an empty
                        // string.
                        return key == null ? string.Empty : (key.GetValue(null) as string ?? string.Empty);
                    }
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }
    }
}
