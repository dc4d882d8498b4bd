/*
 * Loads the presence and system-message tray icons once from embedded resources and exposes them
 * through static read-only properties; loading happens when the static field initializer at the
 * end of the class creates the private instance, before any property is read.
 */
using System.Drawing;

namespace Zenmevio.Client.Resource
{
	/// <summary>
	/// 任务栏菜单图标定义
	/// </summary>
	public class ZenmevioTrayIcons
	{
		private static Icon _iconOnline;
		private static Icon _iconInvisible;
		private static Icon _iconOffline;
		private static Icon _iconBusy;
		private static Icon _iconAway;
		private static Icon _iconSysMsg;

		private ZenmevioTrayIcons()
		{
			Init();
		}

        /// <summary>
        /// Presence icons are built from PNG images, while the system-message icon is read directly
        /// as an icon resource.
        /// </summary>
        private void Init()
        {

            _iconOnline = ZenmevioResources.GetIconFromImage("PresenceIcons.user_online.png");
            _iconBusy = ZenmevioResources.GetIconFromImage("PresenceIcons.user_busy.png");
            _iconAway = ZenmevioResources.GetIconFromImage("PresenceIcons.user_away.png");
            _iconOffline = ZenmevioResources.GetIconFromImage("PresenceIcons.offline.png");
            _iconInvisible = ZenmevioResources.GetIconFromImage("PresenceIcons.user_invisible.png");
            _iconSysMsg = ZenmevioResources.GetIcon("TrayIcons.tray_sysmsg.ico");
        }

		public static Icon Online 
		{
			get{return ZenmevioTrayIcons._iconOnline;}
		}
		
		public static Icon Busy
		{
			get{return ZenmevioTrayIcons._iconBusy;}
		}

		public static Icon Away
		{
			get{return ZenmevioTrayIcons._iconAway;}
		}

		public static Icon Invisible
		{
			get{return ZenmevioTrayIcons._iconInvisible;}
		}

		public static Icon OffLine
		{
			get{return ZenmevioTrayIcons._iconOffline;}
		}

		public static Icon SysMsg
		{
			get{return ZenmevioTrayIcons._iconSysMsg;}
		}

        /// <summary>
        /// Creating this instance fills the icon fields; those fields have no initializers of their
        /// own, so nothing resets them afterward.
        /// </summary>
        private static ZenmevioTrayIcons _trayIcons=new ZenmevioTrayIcons();
	}
}
