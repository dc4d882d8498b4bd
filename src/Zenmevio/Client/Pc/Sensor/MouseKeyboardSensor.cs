using System;
using WelreTia;
using System.Runtime.InteropServices;
using Zenmevio.Client.Utils;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc.Sensor
{
    /// <summary>
    /// Watches the time since the last mouse or keyboard input: after AwayOnIdleMinutes the user
    /// shows Away, when the AwayOnIdle setting is on.
    /// </summary>
    public class MouseKeyboardSensor : PresenceSensorBase
    {
        [StructLayout(LayoutKind.Sequential)]
        private struct LASTINPUTINFO
        {
            public uint cbSize;
            public uint dwTime;
        }

        [DllImport("user32.dll")]
        private static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        public MouseKeyboardSensor(IFrameworkWindow frameworkWnd) : base(frameworkWnd) { }

        public override bool Poll()
        {
            try
            {
                SensorSetting setting = ZenmevioConfig.UserSetting.SensorSetting;
                PresenseValue = PresenceForIdle(GetIdleTime(), (bool)setting.AwayOnIdle, (int)setting.AwayOnIdleMinutes);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                return false;
            }
            return PresenseValue != MainPresence.PRESENCESTATUS_OFFLINE;
        }

        /// <summary>
        /// The presence that the idle time calls for; PRESENCESTATUS_OFFLINE means none (the sensor
        /// has nothing to report).
        /// </summary>
        public static MainPresence PresenceForIdle(TimeSpan idle, bool awayOnIdle, int awayMinutes)
        {
            if (awayOnIdle && awayMinutes > 0 && idle >= TimeSpan.FromMinutes(awayMinutes))
            {
                return MainPresence.Away;
            }
            return MainPresence.PRESENCESTATUS_OFFLINE;
        }

        private static TimeSpan GetIdleTime()
        {
            LASTINPUTINFO info = new LASTINPUTINFO();
            info.cbSize = (uint)Marshal.SizeOf(typeof(LASTINPUTINFO));
            if (!GetLastInputInfo(ref info))
            {
                return TimeSpan.Zero;
            }
            return TimeSpan.FromMilliseconds(unchecked((uint)Environment.TickCount - info.dwTime));
        }
    }
}
