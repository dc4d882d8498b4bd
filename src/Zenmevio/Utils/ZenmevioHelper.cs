using System;
using System.Collections.Generic;
using System.Text;

namespace Zenmevio.Utils
{
    /// <summary>
    /// Account numbers and birthdays. An account is named by its sid (a number of up to ten
    /// digits) or by the carrier's mobile number (eleven digits of one of the carrier's number
    /// segments, MobileNoDist).
    /// </summary>
    public static class ZenmevioHelper
    {
        private const long MaxSid = 9999999999L;
        private const long MinMobileNo = 10000000000L;
        private const long MaxMobileNo = 19999999999L;

        private static string _mobileNoDist = "134,135,136,137,138,139,147,150,151,152,157,158,159,178,182,183,184,187,188";
        private static string[] _segments = Split(_mobileNoDist);

        /// <summary>
        /// The carrier's number segments: the leading digits of its mobile numbers, separated by
        /// commas. The server's client configuration (item "mobile-no-dist") replaces the
        /// default.
        /// </summary>
        public static string MobileNoDist
        {
            get { return _mobileNoDist; }
            set
            {
                string[] segments = Split(value);
                if (segments.Length > 0)
                {
                    _mobileNoDist = value;
                    _segments = segments;
                }
            }
        }

        private static string[] Split(string value)
        {
            List<string> segments = new List<string>();
            foreach (string item in (value ?? string.Empty).Split(new char[] { ',', ';', ' ', '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                long digits;
                if (long.TryParse(item.Trim(), out digits))
                {
                    segments.Add(item.Trim());
                }
            }
            return segments.ToArray();
        }

        public static bool IsSid(long id)
        {
            return id > 0 && id <= MaxSid;
        }

        public static bool IsSid(string id)
        {
            long value;
            return IsDigits(id) && long.TryParse(id, out value) && IsSid(value);
        }

        public static bool IsSelmelinMobileNo(long mobileNo)
        {
            if (mobileNo < MinMobileNo || mobileNo > MaxMobileNo)
            {
                return false;
            }
            string text = mobileNo.ToString();
            foreach (string segment in _segments)
            {
                if (text.StartsWith(segment, StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsSelmelinMobileNo(string mobileNo)
        {
            long value;
            return IsDigits(mobileNo) && long.TryParse(mobileNo, out value) && IsSelmelinMobileNo(value);
        }

        public static bool IsCmccMobileNo(string mobileNo)
        {
            return IsSelmelinMobileNo(mobileNo);
        }

        public static bool IsCmccMobileNo(long mobileNo)
        {
            return IsSelmelinMobileNo(mobileNo);
        }

        /// <summary>
        /// Reads text that is exactly a carrier mobile number; 0 and false otherwise.
        /// </summary>
        public static bool TryParseMobileNo(string text, out long mobileNo)
        {
            mobileNo = 0;
            text = text == null ? null : text.Trim();
            if (!IsSelmelinMobileNo(text))
            {
                return false;
            }
            mobileNo = long.Parse(text);
            return true;
        }

        /// <summary>
        /// As TryParseMobileNo, for phone numbers as address books write them: separators
        /// (spaces, '-', '(', ')', '.') are dropped, and so is the country code ("+86", "0086"
        /// or "86" before eleven digits).
        /// </summary>
        public static bool TryParseMobileNoExtend(string text, out long mobileNo)
        {
            mobileNo = 0;
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char c in text.Trim())
            {
                if (c == ' ' || c == '-' || c == '(' || c == ')' || c == '.')
                {
                    continue;
                }
                sb.Append(c);
            }
            string number = sb.ToString();
            foreach (string prefix in new string[] { "+86", "0086", "86" })
            {
                if (number.StartsWith(prefix, StringComparison.Ordinal) && number.Length == prefix.Length + 11)
                {
                    number = number.Substring(prefix.Length);
                    break;
                }
            }
            return TryParseMobileNo(number, out mobileNo);
        }

        /// <summary>
        /// Reads text that is a sid or a carrier mobile number.
        /// </summary>
        public static bool TryParseSidOrSelmelinMobileNo(string text, out long sidOrMobileNo)
        {
            sidOrMobileNo = 0;
            long value;
            if (!IsDigits(text) || !long.TryParse(text, out value))
            {
                return false;
            }
            if (IsSid(value) || IsSelmelinMobileNo(value))
            {
                sidOrMobileNo = value;
                return true;
            }
            return false;
        }

        private static bool IsDigits(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return false;
            }
            foreach (char c in text)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Whole years from birthday to now.
        /// </summary>
        public static int BirthdayToAge(DateTime birthday, DateTime now)
        {
            int age = now.Year - birthday.Year;
            if (now.Month < birthday.Month || (now.Month == birthday.Month && now.Day < birthday.Day))
            {
                age--;
            }
            return age;
        }

        /// <summary>
        /// The birthday on month/day of someone who is age years old today. A day the month of
        /// that year lacks (29 February) becomes the month's last day.
        /// </summary>
        public static DateTime AgeToBirthday(int age, int month, int day)
        {
            DateTime today = DateTime.Today;
            int year = today.Year - age;
            month = Math.Max(1, Math.Min(12, month));
            day = Math.Max(1, Math.Min(DateTime.DaysInMonth(year, month), day));
            DateTime birthday = new DateTime(year, month, day);
            // Not yet had this year's birthday: born a year earlier.
            if (birthday > today.AddYears(-age))
            {
                birthday = birthday.AddYears(-1);
            }
            return birthday;
        }

        /// <summary>
        /// Whether birthday gives an age from minAge to maxAge at now.
        /// </summary>
        public static bool IsBirthdayValid(DateTime birthday, int minAge, int maxAge, DateTime now)
        {
            if (birthday > now)
            {
                return false;
            }
            int age = BirthdayToAge(birthday, now);
            return age >= minAge && age <= maxAge;
        }
    }
}
