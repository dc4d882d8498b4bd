/*
 * Fetches the weather for a city given as a UserRegionInfo through the client's
 * WeatherReportManager against a local Server, then applies the default theme from the test
 * output's Themes folder and checks that WeatherHelper builds today's display with an image. The
 * Theme collection keeps xUnit from running this in parallel with other tests that change
 * ThemeManager's static folder. Dispose stops the server, clears the connection manager and
 * restores that folder.
 */
using System;
using System.IO;
using System.Xml;
using System.Net;
using WelreTia;
using Xunit;
using Zenmevio.Client.Base;
using Zenmevio.Client.CommLayer;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Common.PersonalInfo;
using ZenmevioServer;

namespace Zenmevio.Tests
{
    /// <summary>
    /// The weather report of the city chosen in the extended settings, through the program's own code against
    /// the stand-in server.
    /// </summary>
    [Collection("Theme")]
    public class WeatherReportTests : IDisposable
    {
        readonly Server _server;
        /// <summary>
        /// Captured at construction so Dispose can restore the static themes folder this test
        /// changes.
        /// </summary>
        readonly string _themes = ThemeManager.ThemesDirectory;

        public WeatherReportTests()
        {
            string dir = Path.GetDirectoryName(typeof(Server).Assembly.Location);
            _server = StandIn.NewServer();
            _server.WeatherFile = Path.Combine(dir, "weather.xml");
            _server.Start();
        }

        public void Dispose()
        {
            _server.Dispose();
            ConnectionFactory.RegisterConnectionManager(null);
            ThemeManager.ThemesDirectory = _themes;
        }

        [Fact]
        public void The_city_chosen_in_extended_settings_gets_its_report_and_the_weather_icon_an_image()
        {
            User user = new User(null);
            ConnectionFactory.RegisterConnectionManager(new ConnectionManagerImp(user));
            XmlDocument nav = new XmlDocument();
            // Posts the same PC client description at version 0.0.0000 that the client sends to
            // the navigator.
            nav.LoadXml(new WebClient().UploadString("http://127.0.0.1:" + _server.Port + "/nav/getsystemconfig.aspx", "<config><client type=\"PC\" version=\"0.0.0000\"/></config>"));
            user.Configuration.LoadSysSetting(nav.SelectSingleNode("config"));
            // what PsExtendControl stores for Beijing, whose day is sunny
            user.Configuration.UserSetting.CustomWeatherSetting = new ProposedData<int>(1);
            // UserRegionInfo.ToString gives the region string stored in the setting.
            user.Configuration.UserSetting.WeatherRegionSetting = new ProposedData<string>(new UserRegionInfo("CN", "bj", "10").ToString());
            user.WeatherReportManager.HttpGetWeatherReport();
            Assert.Equal("-3℃/8℃", user.WeatherReportManager.TodayWeatherInfo.Temperature);

            // the main window shows its weather button only with today's image (UpdateWeatherImage)
            ThemeManager.ThemesDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Themes");
            ThemeManager.ApplyTheme(ThemeManager.DefaultThemeName);
            WeatherUIInfo today = WeatherHelper.GetTodayUIInfo(user.WeatherReportManager.TodayWeatherInfo, user.WeatherReportManager.Date, false);
            // Without today's image the weather button stays hidden, so a null image would fail
            // here.
            Assert.NotNull(today.DisplayDescFirstImg);
            Assert.Equal("晴", today.DisplayDesc);
        }
    }
}
