using System;
using System.Drawing;
using System.Globalization;
using WelreTia;
using Zenmevio.Client.Pc.Theme;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// What the weather form and the main window's weather button show of one day's forecast.
    /// It owns its images.
    /// </summary>
    public class WeatherUIInfo : IDisposable
    {
        public string DisplayTemp { get; set; }
        public string DisplayDesc { get; set; }
        public string DisplayWindDirection { get; set; }
        public string DisplayWindPower { get; set; }
        public Image DisplayDescFirstImg { get; set; }
        public Image DisplayDescSecondImg { get; set; }

        public void Dispose()
        {
            if (DisplayDescFirstImg != null)
                DisplayDescFirstImg.Dispose();
            if (DisplayDescSecondImg != null)
                DisplayDescSecondImg.Dispose();
            DisplayDescFirstImg = null;
            DisplayDescSecondImg = null;
        }
    }

    /// <summary>
    /// Turns the forecasts of WeatherReportManager into display texts and icons. The icon of
    /// weather code n is Weather\n.png of the theme; the small one (16x16) is that image scaled.
    /// </summary>
    public static class WeatherHelper
    {
        public const string IconFolder = "Weather";
        public static readonly Size SmallIconSize = new Size(16, 16);

        /// <summary>
        /// Today's forecast, or null when there is none (no forecast, or no date from the
        /// server yet). largeIcons gives the form's icons, else the button's small ones.
        /// </summary>
        public static WeatherUIInfo GetTodayUIInfo(WeatherInfo info, DateTime date, bool largeIcons)
        {
            if (date == DateTime.MinValue)
                return null;
            return GetUIInfo(info, largeIcons);
        }

        public static WeatherUIInfo GetTomorrowUIInfo(WeatherInfo info)
        {
            return GetUIInfo(info, true);
        }

        public static WeatherUIInfo GetAftertomorrowUIInfo(WeatherInfo info)
        {
            return GetUIInfo(info, true);
        }

        private static WeatherUIInfo GetUIInfo(WeatherInfo info, bool largeIcons)
        {
            if (info == null)
                return null;
            WeatherUIInfo ui = new WeatherUIInfo();
            ui.DisplayTemp = info.Temperature;
            ui.DisplayDesc = info.Description;
            ui.DisplayWindDirection = info.WindDirection;
            ui.DisplayWindPower = info.WindPower;
            ui.DisplayDescFirstImg = GetIcon(info.FirstIcon, largeIcons);
            ui.DisplayDescSecondImg = GetIcon(info.SecondIcon, largeIcons);
            // A second icon alone is shown as the only one.
            if (ui.DisplayDescFirstImg == null)
            {
                ui.DisplayDescFirstImg = ui.DisplayDescSecondImg;
                ui.DisplayDescSecondImg = null;
            }
            return ui;
        }

        /// <summary>
        /// The icon of a weather code, or null when there is no code or no such image.
        /// </summary>
        public static Image GetIcon(int? code, bool large)
        {
            if (code == null)
                return null;
            Image img = ThemeManager.GetImage(System.IO.Path.Combine(IconFolder, code.Value.ToString(CultureInfo.InvariantCulture) + ".png"));
            if (img == null || large)
                return img;
            Image small = new Bitmap(img, SmallIconSize);
            img.Dispose();
            return small;
        }

        public static string GetDisplayCityName(string city)
        {
            return city ?? string.Empty;
        }

        /// <summary>
        /// For example 3月5日.
        /// </summary>
        public static string GetDisplayDate(DateTime date)
        {
            return string.Format("{0}月{1}日", date.Month, date.Day);
        }

        /// <summary>
        /// For example 星期三.
        /// </summary>
        public static string GetDisplayWeek(DateTime date)
        {
            return "星期" + "日一二三四五六"[(int)date.DayOfWeek];
        }
    }
}
