/*
 * Holds one weather reading for display. Missing text falls back to an empty string or the default
 * "未知", wind power gets a "级" suffix, and up to two icon numbers are parsed from a comma- or
 * semicolon-separated list. Every value is set in the constructor and read-only afterwards.
 */
using System;

namespace WelreTia
{
    public class WeatherInfo
    {
        public WeatherInfo(string desc, string temp, string windDirection, string windPower, string iconIndex)
        {
            _desc = desc;
            _temp = temp;
            _windPower = windPower;
            _windDirection = windDirection;

            // Splits on commas only when a comma appears after index 0, otherwise on semicolons.
            // "3,7" and "3;7" both give ["3","7"], and "3" gives ["3"].
            if (iconIndex.IndexOf(",") > 0)
            {
                _iconIndexs = iconIndex.Split(',');
            }
            else
                _iconIndexs = iconIndex.Split(';');
        }

        public string Description
        {
            get
            {
                if (!String.IsNullOrEmpty(_desc))
                {
                    return _desc;
                }
                return string.Empty;
            }
        }
        public string Temperature
        {
            get
            {
                if (!String.IsNullOrEmpty(_temp))
                {
                    return _temp;
                }
                return string.Empty;
            }
        }

        public string WindDirection
        {
            get
            {
                if (!String.IsNullOrEmpty(_windDirection))
                {
                    return _windDirection;
                }
                return _default;
            }
        }

        public string WindPower
        {
            get
            {
                if (!String.IsNullOrEmpty(_windPower))
                {
                    // Wind power "3" becomes "3级". An empty or null value yields "未知" instead.
                    return _windPower + "级";
                }
                return _default;
            }
        }

        public int? FirstIcon
        {
            get
            {
                if (_iconIndexs == null)
                    return null;
                if (_iconIndexs.Length < 1)
                    return null;
                if (String.IsNullOrEmpty(_iconIndexs[0]))
                    return null;
                int icon;
                // TryParse leaves icon at 0 on failure, and 0 is then treated as absent. So "abc",
                // "0" and "" all give null, and "12" gives 12.
                int.TryParse(_iconIndexs[0], out icon);
                if (icon != 0)
                    return icon;
                return null;
            }
        }
        public int? SecondIcon
        {
            get
            {
                if (_iconIndexs == null)
                    return null;
                // A single-entry list such as "5" has no second icon and gives null.
                if (_iconIndexs.Length < 2)
                    return null;
                if (String.IsNullOrEmpty(_iconIndexs[1]))
                    return null;
                int icon;
                int.TryParse(_iconIndexs[1], out icon);
                if (icon != 0)
                    return icon;
                return null;
            }
        }

        private readonly string _default = "未知";
        private readonly string _desc;
        private readonly string _temp;
        private readonly string _windDirection;
        private readonly string _windPower;
        private readonly String[] _iconIndexs;

    }
}
