/*
 * Maps MainPresence values to the online test and to the localized text shown for each state;
 * several states share one text.
 */
using Zenmevio.Client.Resource;

namespace Zenmevio.Common
{
    /// <summary>
    /// Reads a main presence: whether it counts as online and the text it shows by.
    /// </summary>
    public static class MainPresenceHelper
    {
        /// <summary>
        /// Online is any value from Away up to 999, as Presence.IsOnline counts it.
        /// </summary>
        public static bool IsOnline(this MainPresence presence)
        {
            // The test relies on the enum's numeric values, not on the cases below, so adding a
            // value between Away and 999 makes it online without any change here.
            return presence >= MainPresence.Away && (int)presence <= 999;
        }

        public static string MainPresence2Str(MainPresence presence)
        {
            // Some cases share a text: Busy and DoNotDisturb both show the busy text, and five
            // away-like states show the away text.
            switch (presence)
            {
                case MainPresence.Online:
                case MainPresence.Inautoreply:
                    return StringTable.Presence.MI_Online;
                case MainPresence.Busy:
                case MainPresence.DoNotDisturb:
                    return StringTable.Presence.MI_Busy;
                case MainPresence.BeRightBack:
                    return StringTable.Presence.MI_BeRightBack;
                case MainPresence.Away:
                case MainPresence.Idle:
                case MainPresence.NA:
                case MainPresence.AWAY:
                case MainPresence.VACATION:
                    return StringTable.Presence.MI_Away;
                case MainPresence.Meeting:
                case MainPresence.IMPORTANTMEETING:
                    return StringTable.Presence.MI_Meeting;
                case MainPresence.OnThePhone:
                    return StringTable.Presence.MI_OnThePhone;
                case MainPresence.OutToLunch:
                    return StringTable.Presence.MI_OutToLunch;
                case MainPresence.Hidden:
                case MainPresence.Invisible:
                    return StringTable.Presence.MI_Invisible;
                case MainPresence.MainPresenceOfflineLogin:
                    return StringTable.Presence.MI_OfflineLogin;
                // This text and the default text come from the FixContactGroup table, not the
                // Presence table.
                case MainPresence.SmsOnline:
                    return StringTable.FixContactGroup.Presence_Sms;
                // Every value not listed above, offline ones included, shows the offline text.
                default:
                    return StringTable.FixContactGroup.Presence_Offline;
            }
        }
    }
}
