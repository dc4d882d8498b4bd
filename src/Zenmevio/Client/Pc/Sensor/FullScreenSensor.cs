using System;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Utils.Win32;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc.Sensor
{
    /// <summary>
    /// Reports Busy while another application covers a whole screen (a game, a film, a slide show),
    /// when the user setting BusyOnFullScreen asks for it.
    /// </summary>
    public class FullScreenSensor : PresenceSensorBase
    {
        public FullScreenSensor(IFrameworkWindow frameworkWnd) : base(frameworkWnd) { }

        public override bool Poll()
        {
            try
            {
                if (!(bool)ZenmevioConfig.UserSetting.SensorSetting.BusyOnFullScreen)
                {
                    PresenseValue = MainPresence.PRESENCESTATUS_OFFLINE;
                    return false;
                }
                PresenseValue = IsFullScreen(MainForm.Handle) ? MainPresence.Busy : MainPresence.PRESENCESTATUS_OFFLINE;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                return false;
            }
            return PresenseValue != MainPresence.PRESENCESTATUS_OFFLINE;
        }

        /// <summary>
        /// True when the foreground window is another application's (not ownHandle, not the desktop)
        /// and covers the whole screen it is on.
        /// </summary>
        public static bool IsFullScreen(IntPtr ownHandle)
        {
            try
            {
                IntPtr fg = NativeMethods.GetForegroundWindow();
                if (fg == IntPtr.Zero || fg == ownHandle || fg == NativeMethods.GetDesktopWindow())
                {
                    return false;
                }
                RECT rc;
                if (!NativeMethods.GetWindowRect(fg, out rc))
                {
                    return false;
                }
                Rectangle wnd = Rectangle.FromLTRB(rc.Left, rc.Top, rc.Right, rc.Bottom);
                return CoversScreen(wnd, Screen.FromRectangle(wnd).Bounds);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool CoversScreen(Rectangle window, Rectangle screen)
        {
            return !screen.IsEmpty && window.Contains(screen);
        }
    }
}
