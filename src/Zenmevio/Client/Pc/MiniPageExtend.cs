/*
 * Exposes the current user's details to script in the mini page's web content. The manager sets an
 * instance as the browser's ObjectForScripting, so page script can call its public methods. Each
 * call reads the user afresh through the framework window's account manager. Results go back as
 * strings: the nickname, a "1" or "0" VIP flag, and weather details as an object-literal string.
 * BindMobileMail opens a dialog instead of returning a value.
 */
using System;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// COM visibility lets the browser's scripting host reach the public methods of this class.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class MiniPageExtend
    {
        IFrameworkWindow _iframewin;
        public MiniPageExtend(IFrameworkWindow iframewin)
        {
            _iframewin = iframewin;
        }

        /// <summary>
        /// The user is looked up on every access, so the methods follow whichever account is
        /// current.
        /// </summary>
        WelreTia.User _user
        {
            get
            {
                return _iframewin.AccountManager.CurrentUser;
            }
        }
        public void BindMobileMail()
        {
            // The dialog opens only when Binding_Status is exactly 1; any other value does
            // nothing.
            if (_user.MobileMailInfo.Binding_Status == 1)
            {

                Pc.Options.MobileEmailBindForm _mobileemailbind = new Options.MobileEmailBindForm(_iframewin);
                // The dialog is modal, so the script call returns only after the dialog closes.
                Client.Utils.ControlHelper.ShowDialogCenterOnParent(_mobileemailbind, _iframewin.MainWindow);
            }
        }

        /// <summary>
        /// 得到好友昵称
        /// </summary>
        /// <returns></returns>
        public string GetNickname()
        {
            return _user.Nickname;
        }

        /// <summary>
        /// 判断是否是vip
        /// </summary>
        /// <returns></returns>
        public string IsVip()
        {
            // Returned as a string so script receives "1" or "0" rather than a COM boolean.
            if (!_user.IsVip)
                return "0";
            else
                return "1";
        }

        /// <summary>
        /// 获取天气信息
        /// </summary>
        /// <returns></returns>
        public string Weather()
        {
            try
            {
                string json;
                string weathercode = "";
                // With no weather for today, script gets an empty string.
                if (_user.WeatherReportManager.TodayWeatherInfo == null)
                    return string.Empty;

                // Code is the first icon, plus ";" and the second icon when present. It stays
                // empty when there is no first icon, even if a second one exists.
                if (_user.WeatherReportManager.TodayWeatherInfo.FirstIcon != null)
                {
                    weathercode = _user.WeatherReportManager.TodayWeatherInfo.FirstIcon.ToString();

                    if (_user.WeatherReportManager.TodayWeatherInfo.SecondIcon != null)
                    {
                        weathercode = weathercode + ";" + _user.WeatherReportManager.TodayWeatherInfo.SecondIcon.ToString();
                    }
                }

                // Doubled braces are literal braces in string.Format. Keys and values are wrapped
                // in single quotes, and the date is written as yyyy-MM-dd.
                json = string.Format("{{'CityName':'{0}','WeatherRegion':'{1}','Date':'{2}','Code':'{3}','Description':'{4}','Temperature':'{5}','Wind-Direction':'{6}','Wind-Power':'{7}'}}"
                    , _user.WeatherReportManager.WeatherRegionCity
                    , _user.WeatherReportManager.WeatherRegion
                    , _user.WeatherReportManager.Date.ToString("yyyy-MM-dd")
                    , weathercode
                    , _user.WeatherReportManager.TodayWeatherInfo.Description
                    , _user.WeatherReportManager.TodayWeatherInfo.Temperature
                    , _user.WeatherReportManager.TodayWeatherInfo.WindDirection
                    , _user.WeatherReportManager.TodayWeatherInfo.WindPower
                    );

                return json;
            }
            catch (Exception ex)
            {
                // Any exception is logged, and script receives an empty string.
                Client.Utils.ClientLogger.WriteException(ex);
            }
            return string.Empty;
        }
    }
}
