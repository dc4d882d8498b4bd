using System.Collections.Generic;
using System.Xml;

namespace Zenmevio.Client.Resource
{
    /// <summary>
    /// The countries of the world with their provinces and cities, for the region a user gives in
    /// the profile, read from the resource "AdminArea.World.xml":
    /// <code>
    /// &lt;World&gt;
    ///   &lt;Country Code="CN" Name="..."&gt;
    ///     &lt;Province Code="..." Name="..."&gt;&lt;City Code="..." Name="..."/&gt;&lt;/Province&gt;
    ///     &lt;Province Code="..." Name="..." Special="true"/&gt;
    ///   &lt;/Country&gt;
    /// &lt;/World&gt;
    /// </code>
    /// Cities of a country without provinces stand under the province "&lt;country code&gt;NullProvince".
    /// A province marked Special is an area with no province/city split of its own (it is stored
    /// as a nationality); SpecialArea lists those nodes by their country's code. The weather tree
    /// is China's, from ChinaAdminAreaDataProvider.
    /// </summary>
    public class WorldAdminAreaDataProvider : IAdminAreaDataProvider
    {
        private const string _resourceName = "AdminArea.World.xml";
        private const string NullProvinceSuffix = "NullProvince";

        private static readonly Dictionary<string, List<XmlNode>> _specialArea = new Dictionary<string, List<XmlNode>>();
        private static readonly AdministrativeAreaTree _tree = new AdministrativeAreaTree();

        /// <summary>
        /// Must stay below the two tables it fills.
        /// </summary>
        private static readonly WorldAdminAreaDataProvider _provider = new WorldAdminAreaDataProvider();

        private WorldAdminAreaDataProvider()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(ZenmevioResources.GetResourceStream(_resourceName));
                foreach (XmlNode countryNode in doc.DocumentElement.SelectNodes("Country"))
                {
                    AdministrativeArea country = CreateArea(null, countryNode);
                    if (country == null || _tree.ContainsKey(country.Key))
                    {
                        continue;
                    }
                    _tree.Add(country.Key, country);
                    foreach (XmlNode provinceNode in countryNode.SelectNodes("Province"))
                    {
                        AdministrativeArea province = CreateArea(country, provinceNode);
                        if (province == null || country.ContainsKey(province.Key))
                        {
                            continue;
                        }
                        country.Add(province.Key, province);
                        XmlAttribute special = provinceNode.Attributes["Special"];
                        if (special != null && (special.Value == "true" || special.Value == "1"))
                        {
                            List<XmlNode> nodes;
                            if (!_specialArea.TryGetValue(country.Key, out nodes))
                            {
                                nodes = new List<XmlNode>();
                                _specialArea.Add(country.Key, nodes);
                            }
                            nodes.Add(provinceNode);
                        }
                        AddCities(province, provinceNode);
                    }
                    if (countryNode.SelectSingleNode("City") != null)
                    {
                        AdministrativeArea nullProvince = new AdministrativeArea(country, country.Key + NullProvinceSuffix, country.Name);
                        country.Add(nullProvince.Key, nullProvince);
                        AddCities(nullProvince, countryNode);
                    }
                }
            }
            catch (System.Exception)
            {
                // Without the resource the lists stay empty; the profile page then offers no
                // region to pick.
            }
        }

        private static void AddCities(AdministrativeArea parent, XmlNode parentNode)
        {
            foreach (XmlNode cityNode in parentNode.SelectNodes("City"))
            {
                AdministrativeArea city = CreateArea(parent, cityNode);
                if (city != null && !parent.ContainsKey(city.Key))
                {
                    parent.Add(city.Key, city);
                }
            }
        }

        private static AdministrativeArea CreateArea(AdministrativeArea parent, XmlNode node)
        {
            XmlAttribute code = node.Attributes["Code"];
            if (code == null || code.Value.Length == 0)
            {
                return null;
            }
            XmlAttribute name = node.Attributes["Name"];
            return new AdministrativeArea(parent, code.Value, name == null ? code.Value : name.Value);
        }

        public static IAdminAreaDataProvider Instance
        {
            get { return _provider; }
        }

        /// <summary>
        /// The areas without a province/city split, by the code of the country they belong to;
        /// each node carries the area's Code and Name.
        /// </summary>
        public static Dictionary<string, List<XmlNode>> SpecialArea
        {
            get { return _specialArea; }
        }

        public AdministrativeAreaTree Tree
        {
            get { return _tree; }
        }

        public AdministrativeAreaTree ChinaWeatherTree
        {
            get { return ChinaAdminAreaDataProvider.Instance.ChinaWeatherTree; }
        }
    }
}
