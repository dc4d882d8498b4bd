/*
 * Holds a calendar date and time as eight 16-bit fields, kept in declaration order.
 */
namespace Zenmevio.Client.Utils.Win32
{
	public struct SystemTime
	{

		public short year;

		public short month;

		public short dayOfWeek;

		public short day;

		public short hour;

		public short minute;

		public short second;

		public short milliseconds;
	}

}
