/*
 * Groups string keys into nested static classes by area: group option pages, help pages, option
 * pages and named tabs. Each key is a compile-time constant, so its text is copied into every
 * assembly that uses it, and changing a value means rebuilding those assemblies.
 */
namespace Zenmevio.Client.Pc
{
    public static class ConstTable
    {
        public static class GroupOptionsKey
        {
            public const string BasicInfo = "BasicInfo";
            public const string ExtendInfo = "ExtendInfo";
            public const string MessegeSetting = "MessegeSetting";
        }

        public static class HelpKey
        {
            /// <summary>
            /// The value "Topic" differs from the constant's name; any code that compares keys sees
            /// only the value.
            /// </summary>
            public const string HelpTopic = "Topic";
            public const string HelpWelcome = "Welcome";
            public const string HelpAgreement = "Agreement";
            public const string Options = "Options";
        }

        /// <summary>
        /// Page keys prefixed Ps and Ss share this one class. Several values are shorter than their
        /// names: PsPassword is "PsPass", PsAuthorization is "PsAuth", SsHistory is "SsHis",
        /// SsLongSmsSetting is "SsLongSms" and SsNetwork is "SsNet". In each case the value, not
        /// the name, is the key text.
        /// </summary>
        public static class OptionsKey
        {
            public const string PsGeneral = "PsGeneral";
            public const string PsExInfo = "PsExInfo";
            public const string PsPrivacy = "PsPrivacy";
            public const string PsBlackList = "PsBlackList";
            public const string PsPortrait = "PsPortrait";
            public const string PsPassword = "PsPass";
            public const string PsAuthorization = "PsAuth";
            public const string PsPermission = "PsPermission";
            public const string PsExtend = "PsExtend";
            public const string SsGeneral = "SsGeneral";
            public const string SsApearance = "SsApearance";
            public const string SsBlackList = "SsBlackList";
            public const string SsHotkey = "SsHotkey";
            public const string SsPresence = "SsPresence";
            public const string SsHistory = "SsHis";
            public const string SsLongSmsSetting = "SsLongSms";
            public const string SsSound = "SsSound";
            public const string SsFile = "SsFile";
            public const string SsNetwork = "SsNet";
            public const string SsVoiceVideo = "SsVoiceVideo";
        }

        public static class TabName
        {
            public const string ContactList = "ContactList";
            public const string BuddyMatch = "BuddyMatch";
            public const string ColorRbt = "ColorRbt";
        }
    }
}
