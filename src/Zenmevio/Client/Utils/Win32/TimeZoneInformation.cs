/*
 * Describes a time zone for native calls: a base bias, then standard and daylight names, dates and
 * biases, laid out sequentially with Unicode strings.
 */
using System.Runtime.InteropServices;

namespace Zenmevio.Client.Utils.Win32
{
	[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
	public struct TimeZoneInformation
	{
		public int bias;

		/// <summary>
		/// Marshalled as a fixed 32-character inline buffer rather than a pointer.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=32)]
		public string standardName;

		public SystemTime standardDate;

		public int standardBias;

		[MarshalAs(UnmanagedType.ByValTStr, SizeConst=32)]
		public string daylightName;

		public SystemTime daylightDate;

		public int daylightBias;
	};
}
