using System;
using System.Globalization;

namespace Zenmevio.Common
{
    /// <summary>
    /// The Chinese zodiac animal and the sign of the zodiac of a birthday, as the profile pages
    /// show them. The texts are those of the LunarAnimal and Horoscope display dictionary, so
    /// ZENMEVIOEnums can turn them back into the enums.
    /// </summary>
    public class ChineseCalendar
    {
        private static readonly ChineseLunisolarCalendar _calendar = new ChineseLunisolarCalendar();

        /// <summary>Rat to Pig, the order of the earthly branches.</summary>
        private static readonly string[] _animals = { "鼠", "牛", "虎", "兔", "龙", "蛇", "马", "羊", "猴", "鸡", "狗", "猪" };

        /// <summary>Aries to Pisces, the order of Horoscope from 1.</summary>
        private static readonly string[] _horoscopes =
            { "白羊座", "金牛座", "双子座", "巨蟹座", "狮子座", "处女座", "天秤座", "天蝎座", "射手座", "摩羯座", "水瓶座", "双鱼座" };

        /// <summary>The first day of the sign that begins in each month, January first.</summary>
        private static readonly int[] _signStartDay = { 20, 19, 21, 20, 21, 22, 23, 23, 23, 24, 23, 22 };

        private readonly DateTime _date;

        public ChineseCalendar(DateTime date)
        {
            _date = date;
        }

        public DateTime MinSupportedDateTime
        {
            get { return _calendar.MinSupportedDateTime; }
        }

        public DateTime MaxSupportedDateTime
        {
            get { return _calendar.MaxSupportedDateTime; }
        }

        /// <summary>
        /// The animal of the lunar year the date falls in (a date before the lunar new year
        /// belongs to the year before); empty outside the supported dates.
        /// </summary>
        public string LunarAnimal
        {
            get
            {
                if (_date < MinSupportedDateTime || _date > MaxSupportedDateTime)
                {
                    return string.Empty;
                }
                int sexagenaryYear = _calendar.GetSexagenaryYear(_date);
                return _animals[_calendar.GetTerrestrialBranch(sexagenaryYear) - 1];
            }
        }

        /// <summary>
        /// The sign of the zodiac of the date: its number as in Horoscope (1 Aries to 12 Pisces)
        /// and, in horoscope, its name.
        /// </summary>
        public int FormatHoroscope(out string horoscope)
        {
            int month = _date.Month;
            if (_date.Day < _signStartDay[month - 1])
            {
                month = month == 1 ? 12 : month - 1;
            }
            int index = (month - 3 + 12) % 12 + 1;
            horoscope = _horoscopes[index - 1];
            return index;
        }
    }
}
