/*
 * Exposes the client-config items of the system configuration as typed read-only properties, each
 * a lookup in the shared SystemSetting with a fallback value. ToString writes the items back as
 * XML in the order of Keys, so that list must hold every key that should survive a save and
 * reload.
 */
namespace WelreTia
{
    /// <summary>
    /// The client-config items of the system configuration (&lt;item key value/&gt;), read by the key
    /// names of PropertyKey.SysClientSetting. Absent items read as empty, or "0" for the numeric
    /// switches.
    /// </summary>
    public class SysClientConfig
    {
        /// <summary>
        /// Every property reads through this store on each access, so values follow later changes
        /// to it and nothing is cached here.
        /// </summary>
        SystemSetting _systemSetting;
        internal SysClientConfig(SystemSetting systemSetting)
        {
            _systemSetting = systemSetting;
        }

        /// <summary>The keys of the items the navigator gave (SystemSetting.InitSysClientConfig).</summary>
        internal readonly System.Collections.Generic.List<string> Keys = new System.Collections.Generic.List<string>();

        /// <summary>
        /// The items as the navigator gives them, for the local copy of the system configuration
        /// (SystemSetting.ToString), which Configuration.LoadSysSetting reads back.
        /// </summary>
        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The version is the client-config-version property read as an int.
            sb.AppendFormat("<client-config version=\"{0}\">", _systemSetting.GetPropertyValue<int>("client-config-version"));
            // Keys are written in list order, and a key listed twice is written twice.
            foreach (string key in Keys)
            {
                // Key and value are escaped with SecurityElement.Escape, so a value a&b is written
                // as a&amp;b, and a key with no value gets value="".
                sb.AppendFormat("<item key=\"{0}\" value=\"{1}\"/>", System.Security.SecurityElement.Escape(key),
                    System.Security.SecurityElement.Escape(_systemSetting.GetPropertyValue<string>(key, string.Empty)));
            }
            return sb.Append("</client-config>").ToString();
        }

        [ConfigCategory(ConfigCategory.System)]
        public string NN_FreeChargeDescUrl
        {
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SysClientSetting.NN_FreeChargeDescUrl, string.Empty); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string NN_InfoRedirectUrl
        {
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SysClientSetting.NN_InfoRedirectUrl, string.Empty); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string NN_IvrChargeDesc
        {
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SysClientSetting.NN_IvrChargeDesc, string.Empty); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string NN_IvrChargeUrl
        {
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SysClientSetting.NN_IvrChargeUrl, string.Empty); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string NN_DirectsmsFeedescUrl
        {
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SysClientSetting.NN_Directsms_FeedescUrl, string.Empty); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string NN_ResponsibilityDeclUrl
        {
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SysClientSetting.NN_ResponsibilityDeclUrl, string.Empty); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string NN_ScoreFaqUrl
        {
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SysClientSetting.NN_ScoreFaqUrl, string.Empty); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string NN_MiniPageEnable
        {
            // Numeric switches fall back to "0" and are returned as text; nothing here parses
            // them.
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SysClientSetting.NN_MiniPageEnable, "0"); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string NN_MiniPageAutoOpenTime
        {
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SysClientSetting.NN_MiniPageAutoOpenTime, "0"); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string NN_GroupScoreRuleUrl
        {
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SysClientSetting.NN_GroupScoreRuleUrl, string.Empty); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string NN_EnableMyLocation
        {
            // Same "0" fallback as the other switches.
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SysClientSetting.NN_EnableMyLocation, "0"); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string NN_MyLocationUrl
        {
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SysClientSetting.NN_MyLocationUrl, string.Empty); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string NN_MiniPageUrl
        {
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SysClientSetting.NN_MiniPageUrl, string.Empty); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string NN_GroupSearchAdUrl
        {
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SysClientSetting.NN_GroupSearchAdUrl, string.Empty); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string NN_SwitchPwdCacheUrl
        {
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SysClientSetting.NN_SwitchPwdCacheUrl, string.Empty); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string AddressListHelpUrl
        {
            // The property name has no NN_ prefix, unlike the key it reads.
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SysClientSetting.NN_AddressListHelpUrl, string.Empty); }
        }

        /// <summary>
        /// Shows the game toolbar when the item is "1" or "true".
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public bool NN_EnableGameToolbar
        {
            get
            {
                string v = _systemSetting.GetPropertyValue<string>(PropertyKey.SysClientSetting.NN_EnableGameToolbar, string.Empty);
                // "1" and "true" in any letter case give true; "0", "yes", "true " with a trailing
                // space, or a missing item give false.
                return v == "1" || string.Equals(v, "true", System.StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// The password strength rule; it comes with the parameters, not with the client-config items.
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public string NN_PasswordStrength
        {
            // Read with a key from PropertyKey.SystemSetting, not SysClientSetting, so ToString
            // writes it only when that key is also in Keys.
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SystemSetting.PasswordStrength, string.Empty); }
        }
    }
}
