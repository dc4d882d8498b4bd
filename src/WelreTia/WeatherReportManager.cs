/*
 * Fetches a weather forecast for the logged-in user over HTTP, caches it by calendar day, and
 * exposes lookups for today, tomorrow and the day after. Login status changes drive a GlobalTimer
 * that fires CycleGetweather, which queues HttpGetWeatherReport onto the thread pool. That method
 * chooses the region request or the city-code request, parses the returned XML into WeatherInfos
 * and raises UpdateWeatherReport. Each parsed, mismatched or failed fetch registers the timer
 * again, so polling continues until the status returns to None and the timer is unregistered. The
 * city and region getters read user settings, and WeatherRegion can also write them back.
 */
using System;
using Zenmevio.Client;
using System.Collections.Generic;
using System.Xml;
using System.Net;
using System.IO;
using System.Threading;
using Zenmevio.Utils;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils; 
using Common = Zenmevio.Common;
using Resource = Zenmevio.Client.Resource;

namespace WelreTia
{
    /// <summary>
    /// 天气预报管理模块
    /// </summary>
    public class WeatherReportManager
    {
        /// <summary>
        /// Raised through FuncDispatcher on the UI thread, and only after a response has been
        /// parsed into WeatherInfos. It is not raised when a response is discarded as mismatched or
        /// when the fetch throws.
        /// </summary>
        public event EventHandler UpdateWeatherReport;
        /// <summary>
        /// Placeholder {0} takes SystemSetting.UriGetWeatherReport and {1} takes the city code
        /// passed to HttpGetWeatherReaport.
        /// </summary>
        const string GetWeatherInfoUrl = "{0}GetWeatherInfo.aspx?CityCode={1}";
        /// <summary>
        /// Same base address as the city-code URL, but {1} takes the weather region string, for
        /// HttpGetWeatherReaportV4.
        /// </summary>
        const string GetWeatherInfoUrlV4 = "{0}GetWeatherInfo.aspx?Region={1}";
        /// <summary>
        /// This is in GlobalTimer units, which are not shown here.
        /// </summary>
        const Int32 RefreshTimeSpan = 72000;
        /// <summary>
        /// The first fetch after a successful login waits this many GlobalTimer units instead of
        /// the full RefreshTimeSpan, so 50 against 72000 makes it near-immediate.
        /// </summary>
        const Int32 DelayGet = 50;
        private readonly User _user;
        /// <summary>
        /// Keyed by calendar date with the time stripped, so each day holds at most one forecast
        /// and later adds replace earlier ones.
        /// </summary>
        private readonly Dictionary<DateTime, WeatherInfo> WeatherInfos;
        /// <summary>
        /// Backing field for Date; it holds default(DateTime) until the first response sets it.
        /// </summary>
        private DateTime _date;

        /// <summary>
        /// Allows only one retry after a 404 per login. It is reset when the status becomes None.
        /// </summary>
        private bool ReGetOnce = false;
        /// <summary>
        /// Used only in log messages to number attempts. It starts at 1, goes up on a 404 retry and
        /// on each exception but not on success, and is reset to 1 when the status becomes None.
        /// </summary>
        private int GetCount = 1;
        /// <summary>
        /// 天气预报管理模块
        /// </summary>
        public WeatherReportManager(User Owner)
        {
            _user = Owner;
            // The initial capacity of 3 matches the three day lookups, but the dictionary grows if
            // the server sends more days.
            WeatherInfos = new Dictionary<DateTime, WeatherInfo>(3);
            // Both handlers stay attached for the manager's lifetime: status changes start and
            // stop polling, and settings changes trigger an out-of-cycle fetch.
            _user.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(_user_StatusChanged);
            _user.Configuration.UserSetting.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(UserSetting_PropertiesChanged);
        }

        /// <summary>
        /// Looks the forecast up by the server-reported Date rather than the local clock. A missing
        /// day yields null instead of throwing.
        /// </summary>
        public WeatherInfo TodayWeatherInfo
        {
            get
            {
                try
                {
                    if (WeatherInfos.Count == 0)
                        return null;
                    // Date.Date strips the time so the lookup matches the keys that Add stores.
                    return WeatherInfos[Date.Date];
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        public WeatherInfo TomorrowWeatherInfo
        {
            get
            {
                try
                {
                    if (WeatherInfos.Count == 0)
                        return null;
                    // Adding a day before stripping the time gives the next calendar day's
                    // midnight key, even when Date carries a late-evening time.
                    return WeatherInfos[Date.AddDays(1.0d).Date];
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }
        public WeatherInfo AftertomorrowWeatherInfo
        {
            get
            {
                try
                {
                    if (WeatherInfos.Count == 0)
                        return null;
                    return WeatherInfos[Date.AddDays(2.0d).Date];
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public string City
        {
            get
            {
                // A new translator is built from ChinaWeatherTree on every read, and the current
                // CityCode result is converted to a city name.
                CodeTraslator CT = new CodeTraslator(Resource.WorldAdminAreaDataProvider.Instance.ChinaWeatherTree); return CT.ToCity(CityCode);
            }
        }

        public string WeatherRegionCity
        {
            get
            {
                CodeTraslator CT = new CodeTraslator(Resource.WorldAdminAreaDataProvider.Instance.ChinaWeatherTree);
                // Reading WeatherRegion here runs that getter, which may rewrite
                // WeatherRegionSetting as a side effect.
                Common.PersonalInfo.UserRegionInfo ur = new Common.PersonalInfo.UserRegionInfo(WeatherRegion);
                CT.CodeToWeatherRegionInfoEx(ur);

                // The region info is passed to CodeToWeatherRegionInfoEx and its City is returned,
                // so the name comes from the translator rather than from CityCode.
                return ur.City;
            }
        }

        public DateTime Date
        {
            get { return _date; }
            // Set only from the fetch methods, from the response's time node or from server time.
            internal set { _date = value; }
        }

        public void Add(DateTime date, WeatherInfo info)
        {
            WeatherInfos[date.Date] = info;
        }

        public String CityCode
        {
            get
            {
                // A lite user outside CN with the default setting always gets "10". Otherwise a
                // custom WeatherReportSetting wins, then the profile city code for non-lite users.
                Common.PersonalInfo.UserRegionInfo ur = new Common.PersonalInfo.UserRegionInfo(_user.PersonalInfo.UserRegion.Value);

                if (ur.UserNationalityCode != "CN" &&  _user.IsLiteUser && _user.Configuration.UserSetting.CustomWeatherSetting == (int)CustomWeatherSetting.Default)
                {
                    return "10";
                }

                if (_user.Configuration.UserSetting.CustomWeatherSetting == (int)CustomWeatherSetting.Default)
                {
                    // ur is built from the profile's UserRegion, so non-lite users fall back to
                    // the profile city code.
                    if (!_user.IsLiteUser)
                        return ur.CityCode.ToString();
                    else
                        return "10";
                }
                else
                {
                    if (!String.IsNullOrEmpty(_user.Configuration.UserSetting.WeatherReportSetting))
                        return _user.Configuration.UserSetting.WeatherReportSetting;
                    if (!_user.IsLiteUser)
                        return ur.CityCode.ToString();
                    else
                        return "10";
                }
            }
        }

        /// <summary>
        /// This getter has side effects: it may overwrite WeatherRegionSetting. The carrier region
        /// overrides the earlier fallback whenever the setting is Default and a carrier region
        /// exists.
        /// </summary>
        public string WeatherRegion
        {
            get
            {
                Common.PersonalInfo.UserRegionInfo ur = new Common.PersonalInfo.UserRegionInfo(_user.Configuration.UserSetting.WeatherRegionSetting);

                // A lite user whose stored region is outside CN and not a special area has the
                // setting replaced with a fixed region before the Default check below runs.
                if (ur.UserNationalityCode != "CN" && _user.IsLiteUser && !CodeTraslator.IsSpecialArea(ur.UserNationalityCode))
                {
                    _user.Configuration.UserSetting.WeatherRegionSetting = new ProposedData<string>(@"CN.bj.10.");
                }

                if (_user.Configuration.UserSetting.CustomWeatherSetting == (int)CustomWeatherSetting.Default && !String.IsNullOrEmpty(_user.PersonalInfo.CarrieUserRegion.Value))
                {
                    _user.Configuration.UserSetting.WeatherRegionSetting = new ProposedData<string>(_user.PersonalInfo.CarrieUserRegion.Value);
                }

                return _user.Configuration.UserSetting.WeatherRegionSetting;
            }
        }

        /// <summary>
        /// The region-based request is preferred. The city-code request is used only when no region
        /// resolves.
        /// </summary>
        public void HttpGetWeatherReport()
        {
            // WeatherRegion is read twice here, and each read repeats the getter's possible writes
            // to WeatherRegionSetting.
            if (!String.IsNullOrEmpty(WeatherRegion))
            {
                HttpGetWeatherReaportV4(WeatherRegion);
                return;
            }

            HttpGetWeatherReaport(CityCode);
        }

        private void HttpGetWeatherReaport(string cityCode)
        {
            ClientLogger.WriteBizOperation(string.Format("开始获取天气预报,第{0}次获取,获取城市区号:{1}.", GetCount, cityCode));
            // An empty code is only logged; the request is still sent with an empty parameter.
            if (String.IsNullOrEmpty(cityCode))
            {
                ClientLogger.WriteBizOperation("city code 为空", string.Format("此时登录状态:{0}", _user.Status));
            }

            string uri = String.Format(GetWeatherInfoUrl, _user.Configuration.SystemSetting.UriGetWeatherReport, cityCode);

            // CityCode is captured before the request and compared again after the response, so a
            // city change made during the request is detected. This value can differ from the
            // cityCode argument on a 404 retry.
            string sendCity = CityCode;

            try
            {
                HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(uri, _user, false, true);
                // A zero ContentLength is set explicitly because the request sends no body.
                request.ContentLength = 0;

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (Stream stream = response.GetResponseStream())
                        {
                            XmlDocument doc = new XmlDocument();
                            // With no resolver, XmlDocument does not fetch external DTDs or
                            // entities while loading.
                            doc.XmlResolver = null;
                            doc.Load(stream);
                            // The expected shape is a weather-info root holding display/time and
                            // weather children. A missing node throws NullReferenceException,
                            // which the catch below handles.
                            XmlNode weatheInfoNode = doc.SelectSingleNode("weather-info");
                            XmlNode displayNode = weatheInfoNode.SelectSingleNode("display");
                            XmlNode timeNode = displayNode.SelectSingleNode("time");
                            DateTime time;
                            // If the time node is unparsable, server time is used so that the
                            // Today/Tomorrow lookups still have a base date.
                            _user.WeatherReportManager.Date = DateTime.TryParse(timeNode.InnerXml, out time) ? time : User.ServerTime;

                            // 检测服务器的天气信息是否与客户端的城市符合，有可能客户端修改了城市，但是服务器上的还是原来的城市的天气信息
                            // 这个时候服务器的天气不进行更新
                            if (!string.IsNullOrEmpty(_user.Configuration.UserSetting.WeatherReportSetting.Value)
                                && sendCity != CityCode)
                            {
                                ClientLogger.WriteBizOperation("服务器返回的天气和本地客户端的城市不一致，不予更新", "获取当前用户所在城市天气");
                                // The cache keeps its previous forecasts on this path, but polling
                                // continues.
                                GlobalTimer.Register(CycleGetweather, RefreshTimeSpan);
                                return;
                            }

                            XmlNodeList weatherNodeList = weatheInfoNode.SelectNodes("weather");
                            // Entries are overwritten only for the days present in the response,
                            // and days already cached but absent from it remain.
                            parseWeatherNodes(weatherNodeList);

                            FuncDispatcher.InvokeEventHandlerInUiThread(this, UpdateWeatherReport, EventArgs.Empty);
                            ClientLogger.WriteBizOperation(string.Format("第{0}次获取获取天气预报成功", GetCount));
                            // Schedules the next CycleGetweather after RefreshTimeSpan, which
                            // keeps periodic polling going.
                            GlobalTimer.Register(CycleGetweather, RefreshTimeSpan);
                        }
                    }
                    else if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        // Stops after a single retry to avoid endless recursion on repeated 404s.
                        // No timer is re-registered on this path.
                        if (ReGetOnce)
                            return;
                        ReGetOnce = true;
                        ClientLogger.WriteBizOperation(string.Format("CityCode:{0}不存在,第{1}次获取.",cityCode,GetCount), "重新获取当前用户所在城市天气");
                        GetCount++;
                        // The retry uses the profile city instead of the setting that produced the
                        // 404.
                        HttpGetWeatherReaport(_user.PersonalInfo.City.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                // A parse failure, such as a missing node, also lands here and re-arms the timer.
                ClientLogger.WriteException(string.Format("第{0}次获取获取天气信息出现异常！", GetCount), e);
                // An error record with an empty code and type "http" is sent on every exception.
                RecordErrorToSoldetia("","http","获取天气信息发生错误");
                GetCount++;
                GlobalTimer.Register(CycleGetweather, RefreshTimeSpan);
            }

        }

        private void HttpGetWeatherReaportV4(string region)
        {
            ClientLogger.WriteBizOperation(string.Format("开始获取天气预报,第{0}次获取,获取城市区号:{1}.", GetCount, region));
            if (String.IsNullOrEmpty(region))
            {
                ClientLogger.WriteBizOperation("city code 为空", string.Format("此时登录状态:{0}", _user.Status));
            }

            string uri = String.Format(GetWeatherInfoUrlV4, _user.Configuration.SystemSetting.UriGetWeatherReport, region);

            // Here the value sent is the region itself, and it is compared afterwards with the
            // current WeatherRegionSetting value rather than with a re-read of the WeatherRegion
            // getter.
            string sendCity = region;

            try
            {
                HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(uri, _user, false, true);
                request.ContentLength = 0;

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        using (Stream stream = response.GetResponseStream())
                        {
                            XmlDocument doc = new XmlDocument();
                            doc.XmlResolver = null;
                            doc.Load(stream);
                            XmlNode weatheInfoNode = doc.SelectSingleNode("weather-info");
                            XmlNode displayNode = weatheInfoNode.SelectSingleNode("display");
                            XmlNode timeNode = displayNode.SelectSingleNode("time");
                            DateTime time;
                            // As in the city-code path, the base date is updated before the
                            // mismatch check.
                            _user.WeatherReportManager.Date = DateTime.TryParse(timeNode.InnerXml, out time) ? time : User.ServerTime;

                            // 检测服务器的天气信息是否与客户端的城市符合，有可能客户端修改了城市，但是服务器上的还是原来的城市的天气信息
                            // 这个时候服务器的天气不进行更新
                            if (!string.IsNullOrEmpty(_user.Configuration.UserSetting.WeatherRegionSetting.Value)
                                && sendCity != _user.Configuration.UserSetting.WeatherRegionSetting.Value)
                            {
                                ClientLogger.WriteBizOperation("服务器返回的天气和本地客户端的城市不一致，不予更新", "获取当前用户所在城市天气");
                                GlobalTimer.Register(CycleGetweather, RefreshTimeSpan);
                                return;
                            }

                            XmlNodeList weatherNodeList = weatheInfoNode.SelectNodes("weather");
                            parseWeatherNodes(weatherNodeList);

                            FuncDispatcher.InvokeEventHandlerInUiThread(this, UpdateWeatherReport, EventArgs.Empty);
                            ClientLogger.WriteBizOperation(string.Format("第{0}次获取获取天气预报成功", GetCount));
                            // Re-arms polling after a successful region fetch, the same as on the
                            // city-code path.
                            GlobalTimer.Register(CycleGetweather, RefreshTimeSpan);
                        }
                    }
                    else if (response.StatusCode == HttpStatusCode.NotFound)
                    {
                        if (ReGetOnce)
                            return;
                        ReGetOnce = true;
                        ClientLogger.WriteBizOperation(string.Format("CityCode:{0}不存在,第{1}次获取.", region, GetCount), "重新获取当前用户所在城市天气");
                        GetCount++;
                        // The retry re-reads WeatherRegion, which may now differ because that
                        // getter can rewrite the setting.
                        HttpGetWeatherReaportV4(WeatherRegion);
                    }
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(string.Format("第{0}次获取获取天气信息出现异常！", GetCount), e);
                RecordErrorToSoldetia("", "http", "获取天气信息发生错误");
                GetCount++;
                GlobalTimer.Register(CycleGetweather, RefreshTimeSpan);
            }

        }

        private void parseWeatherNodes(XmlNodeList weatherNodes)
        {
            // Used with SelectNodes results; a response with no weather nodes adds nothing.
            if (weatherNodes != null)
            {
                foreach (XmlNode weatherNode in weatherNodes)
                {
                    // A weather node with no parsable date is stored under DateTime.MinValue, and
                    // later such nodes overwrite it.
                    DateTime date = default(DateTime);
                    string iconIndex = "", description = "", temperature = "", windDirection = "", windPower = "";
                    // Unrecognised child names are ignored, and if a child name repeats, the last
                    // value wins.
                    foreach (XmlNode subNode in weatherNode.ChildNodes)
                    {
                        switch (subNode.Name)
                        {
                            case "date":
                                DateTime.TryParse(subNode.InnerXml, out date);
                                break;
                            case "code":
                                iconIndex = subNode.InnerXml;
                                break;
                            case "description":
                                description = subNode.InnerXml;
                                break;
                            case "temperature":
                                temperature = subNode.InnerXml;
                                break;
                            case "wind-direction":
                                windDirection = subNode.InnerXml;
                                break;
                            case "wind-power":
                                windPower = subNode.InnerXml;
                                break;
                        }
                    }
                    // Fields absent from the node stay as empty strings rather than null.
                    WeatherInfo weatherInfo = new WeatherInfo(description, temperature, windDirection, windPower, iconIndex);
                    // Goes through the user's WeatherReportManager.Add, which strips the time from
                    // the key.
                    _user.WeatherReportManager.Add(date, weatherInfo);
                }
            }
        }

        #region 事件处理

        private void CycleGetweather(object sender, EventArgs e)
        {
            // The fetch uses a blocking GetResponse, so it is moved off the timer callback onto a
            // pool thread.
            ThreadPool.QueueUserWorkItem(delegate { HttpGetWeatherReport(); });
        }

        private void _user_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            if (e.NewStatus == UserAccountStatus.Success)
            {
                // Schedules a near-immediate fetch on login unless polling is already running with
                // data in hand.
                if (!GlobalTimer.IsHandlerRegistered(CycleGetweather) || WeatherInfos.Count == 0)
                    GlobalTimer.Register(CycleGetweather, DelayGet);
            }
            else if (e.NewStatus == UserAccountStatus.None)
            {
                // A full reset so that the next login starts fresh, with retry state and counts
                // cleared.
                GlobalTimer.Unregister(CycleGetweather);
                ReGetOnce = false;
                GetCount = 1;
                // Clearing the cache makes the day properties return null until the next
                // successful fetch.
                WeatherInfos.Clear();
            }
            else if (e.NewStatus == UserAccountStatus.LoginFailure || e.NewStatus == UserAccountStatus.Logouting)
                WeatherInfos.Clear();
        }

        private void UserSetting_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            //客户端用户切换位置或变动城市设定手工刷新天气。
            if (!e.ContainsProperty("WeatherReportSetting") && !e.ContainsProperty("weather-region"))
            {
                return;
            }
            // Fetches only while logged in. The timer restarts fetching after login.
            if (_user.Status != UserAccountStatus.Success)
            {
                return;
            }
            // This fetch runs immediately on a pool thread outside the timer. If it succeeds it
            // also registers the timer again.
            ThreadPool.QueueUserWorkItem(delegate { HttpGetWeatherReport(); });
        }

        #endregion 

        private void RecordErrorToSoldetia(string code, string errortype, string summary)
        {
            // Attribute a is the server time formatted as year-month-day hours:minutes:seconds, b
            // is the code, c is the error type and d is the summary, all inserted as given.
            string soldetiaXml = String.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), code, errortype,summary);
            _user.SoldetiaManager.Record(soldetiaXml);
        }

    }
}
