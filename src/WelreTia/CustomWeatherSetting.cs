namespace WelreTia
{
    /// <summary>
    /// UserSetting.CustomWeatherSetting: 0 shows the weather of the profile's city, any other
    /// value the city chosen in WeatherReportSetting.
    /// </summary>
    public enum CustomWeatherSetting
    {
        Default = 0
    }
}
