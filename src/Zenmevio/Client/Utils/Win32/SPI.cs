using System;

namespace Zenmevio.Client.Utils.Win32
{
	/// <summary>
	/// Specifies a system-wide parameter to be retrieved or set.
	/// </summary>
	public static class SPI
	{
		/// <summary>
		/// Determines whether the warning beeper is on. The pvParam parameter must
		/// point to a BOOL variable that receives TRUE if the beeper is on, or FALSE if
		/// it is off.
		/// </summary>
		public const UInt32 GETBEEP = 0x0001;

		/// <summary>
		/// Turns the warning beeper on or off. The uiParam parameter specifies TRUE
		/// for on, or FALSE for off.
		/// </summary>
		public const UInt32 SETBEEP = 0x0002;

		/// <summary>
		/// Retrieves the two mouse threshold values and the mouse speed.
		/// </summary>
		public const UInt32 GETMOUSE = 0x0003;

		/// <summary>
		/// Sets the two mouse threshold values and the mouse speed.
		/// </summary>
		public const UInt32 SETMOUSE = 0x0004;

		/// <summary>
		/// Retrieves the border multiplier factor that determines the width of a
		/// window's sizing border. The pvParam parameter must point to an integer
		/// variable that receives this value.
		/// </summary>
		public const UInt32 GETBORDER = 0x0005;

		/// <summary>
		/// Sets the border multiplier factor that determines the width of a window's
		/// sizing border. The uiParam parameter specifies the new value.
		/// </summary>
		public const UInt32 SETBORDER = 0x0006;

		/// <summary>
		/// Retrieves the keyboard repeat-speed setting, which is a value in the range
		/// from 0 (approximately 2.5 repetitions per second) through 31
		/// (approximately 30 repetitions per second). The actual repeat rates are
		/// hardware-dependent and may vary from a linear scale by as much as 20%. The
		/// pvParam parameter must point to a DWORD variable that receives the
		/// setting
		/// </summary>
		public const UInt32 GETKEYBOARDSPEED = 0x000A;

		/// <summary>
		/// Sets the keyboard repeat-speed setting. The uiParam parameter must specify
		/// a value in the range from 0 (approximately 2.5 repetitions per second)
		/// through 31 (approximately 30 repetitions per second).
		/// Version 4.0: Not supported
		/// </summary>
		public const UInt32 SETKEYBOARDSPEED = 0x000B;
		/// <summary>
		/// Not implemented.
		/// </summary>
		public const UInt32 LANGDRIVER = 0x000C;
		/// <summary>
		/// Sets the horizontal spacing of icons in Large Icon view. The uiParam
		/// parameter contains the spacing, in pixels. The number must be greater
		/// than or equal to the SM_CXICON system metric, or 32 if no value has been
		/// set.
		/// </summary>
		public const UInt32 ICONHORIZONTALSPACING = 0x000D;
		/// <summary>
		/// Retrieves the screen saver time-out value, in seconds. The pvParam
		/// parameter must point to an integer variable that receives the value.
		/// 
		/// Windows 95: Not supported. Use GetPrivateProfileInt.
		/// </summary>
		public const UInt32 GETSCREENSAVETIMEOUT = 0x000E;
		/// <summary>
		/// Sets the screen saver time-out value to the value of the uiParam
		/// parameter. This value is the amount of time, in seconds, that the system
		/// must be idle before the screen saver activates.
		/// </summary>
		public const UInt32 SETSCREENSAVETIMEOUT = 0x000F;
		/// <summary>
		/// Determines whether screen saving is enabled. The pvParam parameter must
		/// point to a BOOL variable that receives TRUE if screen saving is enabled,
		/// or FALSE otherwise.
		/// </summary>
		public const UInt32 GETSCREENSAVEACTIVE = 0x0010;
		/// <summary>
		/// Sets the state of the screen saver. The uiParam parameter specifies TRUE
		/// to activate screen saving, or FALSE to deactivate it.
		/// </summary>
		public const UInt32 SETSCREENSAVEACTIVE = 0x0011;
		/// <summary>
		/// Retrieves the grid granularity for window placement. This is the value by
		/// which the least significant byte of the x-coordinate of an upper left
		/// corner of a window must be divisible for a window to be moved. Therefore,
		/// the granularity will be 2 raised to the power of the retrieved value. The
		/// pvParam parameter must point to an integer variable that receives the
		/// granularity value.
		/// </summary>
		public const UInt32 GETGRIDGRANULARITY = 0x0012;
		/// <summary>
		/// Sets the grid granularity for window placement. The uiParam parameter
		/// contains the new value. The new value will be rounded up to the nearest
		/// value that the least significant byte of the x-coordinate of the upper
		/// left corner of a window must be divisible by. The uiParam parameter cannot
		/// specify 0.
		/// </summary>
		public const UInt32 SETGRIDGRANULARITY = 0x0013;
		/// <summary>
		/// Sets the desktop wallpaper. The pvParam parameter points to a string holding the bitmap
		/// file path.
		/// </summary>
		public const UInt32 SETDESKWALLPAPER = 0x0014;
		/// <summary>
		/// Sets the current desktop pattern by causing Windows to read the Pattern=
		/// setting from the WIN.INI file.
		/// </summary>
		public const UInt32 SETDESKPATTERN = 0x0015;
		/// <summary>
		/// Retrieves the keyboard repeat-delay setting, which ranges from 0
		/// (approximately 250 ms delay) through 3 (approximately 1 second delay). The
		/// actual delay associated with each value may vary depending on the
		/// hardware. The pvParam parameter must point to an integer variable that
		/// receives the setting.
		/// </summary>
		public const UInt32 GETKEYBOARDDELAY = 0x0016;
		/// <summary>
		/// Sets the keyboard repeat-delay setting. The uiParam parameter must specify
		/// 0, 1, 2, or 3, where zero sets the shortest delay (approximately 250 ms)
		/// and 3 sets the longest delay (approximately 1 second). The actual delay
		/// associated with each value may vary depending on the hardware.
		/// 
		/// Version 4.0: Not supported
		/// </summary>
		public const UInt32 SETKEYBOARDDELAY = 0x0017;
		/// <summary>
		/// Sets the vertical spacing of icons in Large Icon view. The uiParam
		/// parameter contains the spacing, in pixels. The number must be greater than
		/// or equal to the SM_CYICON system metric, or 32 if no value has been set
		/// </summary>
		public const UInt32 ICONVERTICALSPACING = 0x0018;
		/// <summary>
		/// Retrieves the icon-title wrapping setting for icon spacing. The pvParam
		/// parameter must point to a BOOL variable that receives TRUE if icon-title
		/// wrapping is on, or FALSE if it is off.
		/// </summary>
		public const UInt32 GETICONTITLEWRAP = 0x0019;
		/// <summary>
		/// Sets the icon-title spacing setting for icon spacing. The uiParam
		/// parameter specifies TRUE for on, or FALSE for off.
		/// </summary>
		public const UInt32 SETICONTITLEWRAP = 0x001A;
		/// <summary>
		/// Determines whether pop-up menus are right-aligned or left-aligned relative to the menu
		/// bar item. The pvParam parameter points to a BOOL that receives TRUE if right-aligned.
		/// </summary>
		public const UInt32 GETMENUDROPALIGNMENT = 0x001B;
		/// <summary>
		/// Sets the alignment of drop-down menus. The uiParam parameter specifies TRUE for right
		/// alignment, or FALSE for left alignment.
		/// </summary>
		public const UInt32 SETMENUDROPALIGNMENT = 0x001C;
		/// <summary>
		/// Sets the width, in pixels, of the rectangle within which two successive
		/// mouse clicks must fall to generate a double-click. The uiParam parameter
		/// contains the new width.
		/// 
		/// Version 4.0: This has been replaced by SM_CXDOUBLECLK.
		/// </summary>
		public const UInt32 SETDOUBLECLKWIDTH = 0x001D;
		/// <summary>
		/// Sets the height, in pixels, of the rectangle within which two successive
		/// mouse clicks must fall to generate a double-click. The uiParam parameter
		/// contains the new height.
		/// 
		/// Version 4.0: This has been replaced by SM_CYDOUBLECLK.
		/// </summary>
		public const UInt32 SETDOUBLECLKHEIGHT = 0x001E;
		/// <summary>
		/// This flag is obsolete. Previous versions of the system use this flag to
		/// retrieve the LOGFONT structure of the font used for icon-title captions.
		/// This version of the system ignores this flag.
		/// </summary>
		public const UInt32 GETICONTITLELOGFONT = 0x001F;
		/// <summary>
		/// Sets the width, in milliseconds, of the double-click time. The double-click
		/// time is the maximum number of milliseconds that may occur between the first
		/// and second click of a double-click. The uiParam parameter contains the new
		/// double-click time. If the uiParam parameter is 0, the double-click time is
		/// not changed. The maximum double-click time is 5000 milliseconds. The
		/// minimum double-click time is 50 milliseconds.
		/// </summary>
		public const UInt32 SETDOUBLECLICKTIME = 0x0020;
		/// <summary>
		/// Swaps or restores the meaning of the left and right mouse buttons. The
		/// uiParam parameter specifies TRUE to swap the meanings of the buttons, or
		/// FALSE to restore their original meanings.
		/// </summary>
		public const UInt32 SETMOUSEBUTTONSWAP = 0x0021;
		/// <summary>
		/// Sets the font used for icon-title captions to the logical font specified
		/// by the LOGFONT structure pointed to by the pvParam parameter.
		/// </summary>
		public const UInt32 SETICONTITLELOGFONT = 0x0022;
		/// <summary>
		/// This flag is obsolete. Previous versions of the system used this flag to
		/// determine whether fast task switching (alt+tab) was enabled. This version
		/// of the system ignores this flag.
		/// </summary>
		public const UInt32 GETFASTTASKSWITCH = 0x0023;
		/// <summary>
		/// This flag is obsolete. Previous versions of the system used this flag to
		/// enable or disable fast task switching (alt+tab). This version of the system
		/// ignores attempts to enable or disable fast task switching.
		/// </summary>
		public const UInt32 SETFASTTASKSWITCH = 0x0024;
		/// <summary>
		/// Sets dragging of full windows either on or off. The uiParam parameter
		/// specifies TRUE for on, or FALSE for off.
		/// </summary>
		public const UInt32 SETDRAGFULLWINDOWS = 0x0025;
		/// <summary>
		/// Determines whether dragging of full windows is enabled. The pvParam
		/// parameter must point to a BOOL variable that receives TRUE if enabled, or
		/// FALSE otherwise.
		/// </summary>
		public const UInt32 GETDRAGFULLWINDOWS = 0x0026;
		/// <summary>
		/// Retrieves the metrics of the nonclient area of nonminimized windows. The pvParam
		/// parameter points to a NONCLIENTMETRICS structure whose cbSize member must be set before
		/// the call.
		/// </summary>
		public const UInt32 GETNONCLIENTMETRICS = 0x0029;
		/// <summary>
		/// Sets the nonclient metrics from the NONCLIENTMETRICS structure pointed to by pvParam;
		/// cbSize must be set first.
		/// </summary>
		public const UInt32 SETNONCLIENTMETRICS = 0x002A;
		/// <summary>
		/// Retrieves minimized-window metrics into a MINIMIZEDMETRICS structure whose cbSize member
		/// must be set before the call.
		/// </summary>
		public const UInt32 GETMINIMIZEDMETRICS = 0x002B;
		public const UInt32 SETMINIMIZEDMETRICS = 0x002C;
		/// <summary>
		/// Retrieves icon metrics into an ICONMETRICS structure whose cbSize member must be set
		/// before the call.
		/// </summary>
		public const UInt32 GETICONMETRICS = 0x002D;
		public const UInt32 SETICONMETRICS = 0x002E;
		/// <summary>
		/// Sets the work area from the RECT structure pointed to by pvParam, in virtual screen
		/// coordinates.
		/// </summary>
		public const UInt32 SETWORKAREA = 0x002F;
		/// <summary>
		/// Retrieves the work area of the primary display into the RECT structure pointed to by
		/// pvParam. The work area excludes the taskbar and application desktop toolbars.
		/// </summary>
		public const UInt32 GETWORKAREA = 0x0030;
		public const UInt32 SETPENWINDOWS = 0x0031;
		/// <summary>
		/// Retrieves high-contrast settings into a HIGHCONTRAST structure; both uiParam and its
		/// cbSize member carry the structure size.
		/// </summary>
		public const UInt32 GETHIGHCONTRAST = 0x0042;
		public const UInt32 SETHIGHCONTRAST = 0x0043;
		public const UInt32 GETKEYBOARDPREF = 0x0044;
		public const UInt32 SETKEYBOARDPREF = 0x0045;
		public const UInt32 GETSCREENREADER = 0x0046;
		public const UInt32 SETSCREENREADER = 0x0047;
		public const UInt32 GETANIMATION = 0x0048;
		public const UInt32 SETANIMATION = 0x0049;
		/// <summary>
		/// Determines whether font smoothing is enabled. The pvParam parameter points to a BOOL
		/// that receives the state.
		/// </summary>
		public const UInt32 GETFONTSMOOTHING = 0x004A;
		/// <summary>
		/// Enables or disables font smoothing through the uiParam parameter.
		/// </summary>
		public const UInt32 SETFONTSMOOTHING = 0x004B;
		public const UInt32 SETDRAGWIDTH = 0x004C;
		public const UInt32 SETDRAGHEIGHT = 0x004D;
		public const UInt32 SETHANDHELD = 0x004E;
		public const UInt32 GETLOWPOWERTIMEOUT = 0x004F;
		public const UInt32 GETPOWEROFFTIMEOUT = 0x0050;
		public const UInt32 SETLOWPOWERTIMEOUT = 0x0051;
		public const UInt32 SETPOWEROFFTIMEOUT = 0x0052;
		public const UInt32 GETLOWPOWERACTIVE = 0x0053;
		public const UInt32 GETPOWEROFFACTIVE = 0x0054;
		public const UInt32 SETLOWPOWERACTIVE = 0x0055;
		public const UInt32 SETPOWEROFFACTIVE = 0x0056;
		public const UInt32 SETCURSORS = 0x0057;
		public const UInt32 SETICONS = 0x0058;
		/// <summary>
		/// Retrieves the input locale identifier of the default input language into the variable
		/// pointed to by pvParam.
		/// </summary>
		public const UInt32 GETDEFAULTINPUTLANG = 0x0059;
		public const UInt32 SETDEFAULTINPUTLANG = 0x005A;
		public const UInt32 SETLANGTOGGLE = 0x005B;
		public const UInt32 GETWINDOWSEXTENSION = 0x005C;
		/// <summary>
		/// Enables or sets mouse trails. A uiParam value above 1 gives the number of cursors drawn;
		/// 0 or 1 turns trails off.
		/// </summary>
		public const UInt32 SETMOUSETRAILS = 0x005D;
		public const UInt32 GETMOUSETRAILS = 0x005E;
		/// <summary>
		/// Tells the system whether a screen saver is running; uiParam specifies TRUE or FALSE.
		/// </summary>
		public const UInt32 SETSCREENSAVERRUNNING = 0x0061;
		/// <summary>
		/// Same as SPI_SETSCREENSAVERRUNNING.
		/// </summary>
		public const UInt32 SCREENSAVERRUNNING = SETSCREENSAVERRUNNING;
		/// <summary>
		/// Codes from here on sit in the 0x1000 range, where each even code gets a BOOL flag and
		/// the next odd code sets it.
		/// </summary>
		public const UInt32 GETACTIVEWINDOWTRACKING = 0x1000;
		public const UInt32 SETACTIVEWINDOWTRACKING = 0x1001;
		/// <summary>
		/// Determines whether menu animation is enabled. The pvParam parameter must
		/// point to a BOOL variable that receives TRUE if animation is enabled, or
		/// FALSE otherwise.
		/// </summary>
		public const UInt32 GETMENUANIMATION = 0x1002;
		/// <summary>
		/// Enables or disables menu animation. The uiParam parameter specifies TRUE
		/// to enable animation, or FALSE to disable animation.
		/// </summary>
		public const UInt32 SETMENUANIMATION = 0x1003;
		/// <summary>
		/// Determines whether the slide-open effect for combo boxes is enabled. The
		/// pvParam parameter must point to a BOOL variable that receives TRUE if the
		/// effect is enabled, or FALSE otherwise.
		/// </summary>
		public const UInt32 GETCOMBOBOXANIMATION = 0x1004;
		/// <summary>
		/// Enables or disables the slide-open effect for combo boxes. The pvParam
		/// parameter specifies TRUE to enable it, or FALSE to disable it.
		/// </summary>
		public const UInt32 SETCOMBOBOXANIMATION = 0x1005;

		/// <summary>
		/// Determines whether smooth scrolling is enabled for list boxes.
		/// </summary>
		public const UInt32 GETLISTBOXSMOOTHSCROLLING = 0x1006;

		public const UInt32 SETLISTBOXSMOOTHSCROLLING = 0x1007;

		/// <summary>
		/// Determines whether window captions are drawn with a gradient.
		/// </summary>
		public const UInt32 GETGRADIENTCAPTIONS = 0x1008;

		public const UInt32 SETGRADIENTCAPTIONS = 0x1009;

		/// <summary>
		/// Determines whether menu access keys are always underlined. GETMENUUNDERLINES and
		/// SETMENUUNDERLINES share these codes.
		/// </summary>
		public const UInt32 GETKEYBOARDCUES = 0x100A;

		public const UInt32 SETKEYBOARDCUES = 0x100B;

		/// <summary>
		/// Same as SPI_GETKEYBOARDCUES.
		/// </summary>
		public const UInt32 GETMENUUNDERLINES = GETKEYBOARDCUES;

		/// <summary>
		/// Same as SPI_SETKEYBOARDCUES.
		/// </summary>
		public const UInt32 SETMENUUNDERLINES = SETKEYBOARDCUES;

		/// <summary>
		/// Determines whether windows activated by window tracking are brought to the top.
		/// </summary>
		public const UInt32 GETACTIVEWNDTRKZORDER = 0x100C;

		public const UInt32 SETACTIVEWNDTRKZORDER = 0x100D;

		/// <summary>
		/// Determines whether hot tracking of user-interface elements is enabled.
		/// </summary>
		public const UInt32 GETHOTTRACKING = 0x100E;

		public const UInt32 SETHOTTRACKING = 0x100F;

		/// <summary>
		/// Determines whether menu fade animation is enabled. It takes effect only while menu
		/// animation is enabled.
		/// </summary>
		public const UInt32 GETMENUFADE = 0x1012;

		public const UInt32 SETMENUFADE = 0x1013;

		public const UInt32 GETSELECTIONFADE = 0x1014;

		public const UInt32 SETSELECTIONFADE = 0x1015;

		/// <summary>
		/// Determines whether tooltip animation is enabled; GETTOOLTIPFADE then picks fade or
		/// slide.
		/// </summary>
		public const UInt32 GETTOOLTIPANIMATION = 0x1016;

		public const UInt32 SETTOOLTIPANIMATION = 0x1017;

		public const UInt32 GETTOOLTIPFADE = 0x1018;

		public const UInt32 SETTOOLTIPFADE = 0x1019;

		/// <summary>
		/// Determines whether the cursor has a shadow.
		/// </summary>
		public const UInt32 GETCURSORSHADOW = 0x101A;

		public const UInt32 SETCURSORSHADOW = 0x101B;

		public const UInt32 GETMOUSESONAR = 0x101C;

		public const UInt32 SETMOUSESONAR = 0x101D;

		/// <summary>
		/// Determines whether ClickLock is enabled; SETMOUSECLICKLOCKTIME sets its delay.
		/// </summary>
		public const UInt32 GETMOUSECLICKLOCK = 0x101E;

		public const UInt32 SETMOUSECLICKLOCK = 0x101F;

		public const UInt32 GETMOUSEVANISH = 0x1020;

		public const UInt32 SETMOUSEVANISH = 0x1021;

		/// <summary>
		/// Determines whether native menus use the flat appearance.
		/// </summary>
		public const UInt32 GETFLATMENU = 0x1022;

		public const UInt32 SETFLATMENU = 0x1023;

		public const UInt32 GETDROPSHADOW = 0x1024;

		public const UInt32 SETDROPSHADOW = 0x1025;

		/// <summary>
		/// Determines whether all user-interface effects are enabled. Turning them off disables the
		/// individual effects above as a group.
		/// </summary>
		public const UInt32 GETUIEFFECTS = 0x103E;

		public const UInt32 SETUIEFFECTS = 0x103F;

		/// <summary>
		/// Codes in the 0x2000 range carry a DWORD value rather than a BOOL. This one gets the time
		/// in milliseconds after user input during which the system keeps applications from taking
		/// the foreground.
		/// </summary>
		public const UInt32 GETFOREGROUNDLOCKTIMEOUT = 0x2000;

		public const UInt32 SETFOREGROUNDLOCKTIMEOUT = 0x2001;

		public const UInt32 GETACTIVEWNDTRKTIMEOUT = 0x2002;

		public const UInt32 SETACTIVEWNDTRKTIMEOUT = 0x2003;

		/// <summary>
		/// Retrieves how many times a window's taskbar button flashes when foreground switching is
		/// refused.
		/// </summary>
		public const UInt32 GETFOREGROUNDFLASHCOUNT = 0x2004;

		public const UInt32 SETFOREGROUNDFLASHCOUNT = 0x2005;

		/// <summary>
		/// Retrieves the caret width in pixels.
		/// </summary>
		public const UInt32 GETCARETWIDTH = 0x2006;

		public const UInt32 SETCARETWIDTH = 0x2007;

		public const UInt32 GETMOUSECLICKLOCKTIME = 0x2008;

		public const UInt32 SETMOUSECLICKLOCKTIME = 0x2009;

		/// <summary>
		/// Retrieves the font smoothing type, standard or ClearType.
		/// </summary>
		public const UInt32 GETFONTSMOOTHINGTYPE = 0x200A;

		public const UInt32 SETFONTSMOOTHINGTYPE = 0x200B;

		/// <summary>
		/// Retrieves the ClearType contrast value. Windows accepts values from 1000 to 2200 when
		/// setting it.
		/// </summary>
		public const UInt32 GETFONTSMOOTHINGCONTRAST = 0x200C;

		public const UInt32 SETFONTSMOOTHINGCONTRAST = 0x200D;

		/// <summary>
		/// Retrieves the focus rectangle border width in pixels.
		/// </summary>
		public const UInt32 GETFOCUSBORDERWIDTH = 0x200E;

		public const UInt32 SETFOCUSBORDERWIDTH = 0x200F;

		public const UInt32 GETFOCUSBORDERHEIGHT = 0x2010;

		public const UInt32 SETFOCUSBORDERHEIGHT = 0x2011;

		#region more SPI params
		/// <summary>
		/// These codes fill the gaps in the numbering above, so code order here does not follow
		/// numeric order. Most accessibility codes take a structure whose size must be passed in
		/// uiParam or cbSize.
		/// </summary>
		public const UInt32 GETFILTERKEYS = 0x0032;
		public const UInt32 SETFILTERKEYS = 0x0033;
		public const UInt32 GETTOGGLEKEYS = 0x0034;
		public const UInt32 SETTOGGLEKEYS = 0x0035;
		public const UInt32 GETMOUSEKEYS = 0x0036;
		public const UInt32 SETMOUSEKEYS = 0x0037;
		public const UInt32 GETSHOWSOUNDS = 0x0038;
		public const UInt32 SETSHOWSOUNDS = 0x0039;
		public const UInt32 GETSTICKYKEYS = 0x003A;
		public const UInt32 SETSTICKYKEYS = 0x003B;
		public const UInt32 GETACCESSTIMEOUT = 0x003C;
		public const UInt32 SETACCESSTIMEOUT = 0x003D;
		public const UInt32 GETSERIALKEYS = 0x003E;
		public const UInt32 SETSERIALKEYS = 0x003F;
		public const UInt32 GETSOUNDSENTRY = 0x0040;
		public const UInt32 SETSOUNDSENTRY = 0x0041;
		public const UInt32 GETSNAPTODEFBUTTON = 0x005F;
		public const UInt32 SETSNAPTODEFBUTTON = 0x0060;
		/// <summary>
		/// Retrieves the width in pixels of the rectangle the mouse must stay in for a hover
		/// message.
		/// </summary>
		public const UInt32 GETMOUSEHOVERWIDTH = 0x0062;
		public const UInt32 SETMOUSEHOVERWIDTH = 0x0063;
		public const UInt32 GETMOUSEHOVERHEIGHT = 0x0064;
		public const UInt32 SETMOUSEHOVERHEIGHT = 0x0065;
		/// <summary>
		/// Retrieves the hover time in milliseconds.
		/// </summary>
		public const UInt32 GETMOUSEHOVERTIME = 0x0066;
		public const UInt32 SETMOUSEHOVERTIME = 0x0067;
		/// <summary>
		/// Retrieves the number of lines scrolled per wheel notch; WHEEL_PAGESCROLL means a full
		/// page.
		/// </summary>
		public const UInt32 GETWHEELSCROLLLINES = 0x0068;
		public const UInt32 SETWHEELSCROLLLINES = 0x0069;
		public const UInt32 GETMENUSHOWDELAY = 0x006A;
		public const UInt32 SETMENUSHOWDELAY = 0x006B;
		public const UInt32 GETSHOWIMEUI = 0x006E;
		public const UInt32 SETSHOWIMEUI = 0x006F;
		/// <summary>
		/// Retrieves the mouse speed, from 1 (slowest) to 20 (fastest).
		/// </summary>
		public const UInt32 GETMOUSESPEED = 0x0070;
		public const UInt32 SETMOUSESPEED = 0x0071;
		/// <summary>
		/// Determines whether a screen saver is running. This code differs from
		/// SETSCREENSAVERRUNNING.
		/// </summary>
		public const UInt32 GETSCREENSAVERRUNNING = 0x0072;
		/// <summary>
		/// Retrieves the wallpaper path; uiParam gives the buffer size in characters.
		/// </summary>
		public const UInt32 GETDESKWALLPAPER = 0x0073;
		#endregion
	}
}
