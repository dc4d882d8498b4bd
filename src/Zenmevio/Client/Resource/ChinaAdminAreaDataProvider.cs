/*
 * Loads China's province and city hierarchy from embedded XML resources into two static trees and
 * exposes them through a single shared instance. One tree holds every area, and the other holds
 * only the areas that have weather forecasts. The static initializer builds the instance, and its
 * constructor fills both trees: provinces first, then the cities under each province. Load errors
 * are silently swallowed, so either tree may be empty or only partly filled.
 */
using System.Collections.Generic;
using System.Xml;

namespace Zenmevio.Client.Resource
{
    // <summary>
    // 中国省市行政区域信息
    // </summary>
	public class ChinaAdminAreaDataProvider : IAdminAreaDataProvider
	{
		private static AdministrativeAreaTree _innerTree = null;
        private static AdministrativeAreaTree _innerweatherTree = null;
        /// <summary>
        /// Static initializers run in textual order, so the two null assignments above run before
        /// this constructor fills the trees and never overwrite them.
        /// </summary>
        private static ChinaAdminAreaDataProvider _provider = new ChinaAdminAreaDataProvider();

        private const string _ourDir = "AdminArea";
        private const string _provinces = "Province.xml";//全部省份
        private const string _cities = "City.xml";//全部市
        private const string _weatherprovinces = "WeatherProvince.xml";//有天气预报的省份
		private const string _weathercities = "WeatherCity.xml";//有天汽预报的市

		private ChinaAdminAreaDataProvider()
		{
			_innerTree = new AdministrativeAreaTree();
            _innerweatherTree = new AdministrativeAreaTree();
			Init();
		}

		private void Init()
		{
			XmlDocument province = new XmlDocument();
            XmlDocument city = new XmlDocument();
            XmlDocument weatherprovince = new XmlDocument();
            XmlDocument weathercity = new XmlDocument();
			
            // Provinces must load before cities, because city loading looks up each parent
            // province by key. Any exception here, including one from a duplicate key in Add, ends
            // the whole block, so the weather provinces are then skipped.
            try
            {
                province.Load(ZenmevioResources.GetResourceStream(_ourDir+"."+_provinces));
                foreach (XmlNode p in province.DocumentElement.ChildNodes)
                {
                    _innerTree.SubArea.Add(p.Attributes[0].Value, new AdministrativeArea(
                        p.Attributes[0].Value, p.InnerText
                    ));
                }
                weatherprovince.Load(ZenmevioResources.GetResourceStream(_ourDir + "."+_weatherprovinces));
                foreach (XmlNode p in weatherprovince.DocumentElement.ChildNodes)
                {
                    _innerweatherTree.SubArea.Add(p.Attributes[0].Value, new AdministrativeArea(
                        p.Attributes[0].Value, p.InnerText
                    ));
                }
            }
            catch
{}

            try{
			    city.Load(ZenmevioResources.GetResourceStream(_ourDir + "."+_cities));
			    foreach(XmlNode pro in city.DocumentElement.ChildNodes){
					// If a city group names a province that was not loaded, the lookup throws and
					// all remaining city loading stops, weather cities included.
					AdministrativeArea province0 = _innerTree.SubArea[pro.Attributes[0].Value];
				    Dictionary<string, AdministrativeArea> cities = province0.SubArea;
				    foreach(XmlNode c in pro.ChildNodes){
					    // cities is the province's own SubArea dictionary, so each Add fills the
					    // tree in place and links the city to province0.
					    cities.Add(c.Attributes[0].Value,new AdministrativeArea(
						    province0, c.Attributes[0].Value, c.InnerText
					    ));
				    }
			    }

                weathercity.Load(ZenmevioResources.GetResourceStream(_ourDir + "." + _weathercities));
                foreach (XmlNode pro in weathercity.DocumentElement.ChildNodes)
                {
                    AdministrativeArea province0 = _innerweatherTree.SubArea[pro.Attributes[0].Value];
                    Dictionary<string, AdministrativeArea> cities = province0.SubArea;
                    foreach (XmlNode c in pro.ChildNodes)
                    {
                        cities.Add(c.Attributes[0].Value, new AdministrativeArea(
                            province0, c.Attributes[0].Value, c.InnerText
                        ));
                    }
                }
            }
            catch
{}
		}

	    public static IAdminAreaDataProvider Instance{
			get{
				return _provider;
			}
		}

		public AdministrativeAreaTree Tree
		{
			get
			{
				return _innerTree;
			}
		}
        /// <summary>
        /// Filled from separate files, so its area objects are distinct from those in Tree.
        /// </summary>
        public AdministrativeAreaTree ChinaWeatherTree
        {
            get
            {
                return _innerweatherTree;
            }
        }
	}
}
