using System;
using System.Resources;
using System.Collections;
using System.Collections.Generic;

namespace Zenmevio.Client.Utils
{
    /// <summary>
    /// Turns area codes into area names through one area tree: the world's countries, provinces
    /// and cities for a profile region, or China's weather provinces and cities.
    /// </summary>
    public class CodeTraslator
    {
        public CodeTraslator()
            : this(Resource.WorldAdminAreaDataProvider.Instance.Tree)
        {
        }

        public CodeTraslator(Resource.AdministrativeAreaTree tree)
        {
            this.tree = tree ?? new Resource.AdministrativeAreaTree();
        }

        #region To String
        /// <summary>
        /// 翻译成地市
        /// </summary>
        /// <param name="code">地市编号</param>
        /// <returns></returns>
        public string ToCity(string code)
        {
            // 目前下属地市没有2层级关系
            // 可以直接翻译
            return ToName(code);
        }
        /// <summary>
        /// 将地区code转换为地区名
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        private string ToName(string code)
        {
            if (tree.ContainsKey(code))
            {
                return tree[code].Name;
            }
            else
            {
                string name = string.Empty;
                // Depth-first search through each top-level area. The first match in enumeration
                // order wins, and an empty string means no level holds the code.
                foreach (Resource.AdministrativeArea area in tree.Values)
                {
                    name = CodeToName(code, area);
                    if (name.Length > 0)
                    {
                        break;
                    }
                }
                return name;
            }
        }
        /// <summary>
        /// 下层地名转换
        /// </summary>
        /// <param name="code">地名code</param>
        /// <param name="area">区域</param>
        /// <returns>地名</returns>
        private static string CodeToName(string code, IDictionary<string, Resource.AdministrativeArea> area)
        {
            // Each area is also a dictionary of its child areas, so this recursion reaches any
            // depth. A child's name is returned only when it is non-empty.
            if (area.ContainsKey(code))
            {
                return area[code].Name;
            }
            else
            {
                foreach (Resource.AdministrativeArea areaNext in area.Values)
                {
                    string name = CodeToName(code, areaNext);
                    if (name.Length > 0)
                    {
                        return name;
                    }
                }
            }

            return string.Empty;
        }
        /// <summary>
        /// 将code转换为名称
        /// </summary>
        /// <param name="format">名称格式</param>
        /// <param name="info">地区条码顺序</param>
        /// <returns>地区名称路径</returns>
        public string ToRegionPath(string format, params string[] info)
        {
            format = "{0}.";
            string val = string.Empty;
            string temp = string.Empty;
            if (info != null)
            {
                for (int i = 0; i < info.Length; i++)
                {
                    string data = ToName(info[i]);
                    // Only consecutive repeats are dropped. For example, if a province code and a
                    // city code both resolve to "A", the result is "A." rather than "A.A.".
                    // Non-adjacent repeats are still appended.
                    if (data != temp)
                    {
                        temp = data;
                        val += string.Format(format, temp);
                    }
                }
            }
            // Every segment ends with a dot, so a non-empty result always has a trailing dot. A
            // null or empty list gives an empty string.
            return val;
        }
        /// <summary>
        /// 翻译为省名称
        /// </summary>
        /// <param name="code">省编码</param>
        /// <returns></returns>
        public string ToProvince(string code)
        {
            return ToName(code);
        }
        /// <summary>
        /// 翻译成国籍名
        /// </summary>
        /// <param name="code">国籍编号</param>
        /// <returns></returns>
        public string ToNationality(string code)
        {
            // Nationality codes are not looked up and are returned unchanged.
            return code;
        }        
        /// <summary>
        /// The tree given at construction; every lookup reads it.
        /// </summary>
        private readonly Resource.AdministrativeAreaTree tree;
        #endregion

        #region Region info
        /// <summary>
        /// The name of the province (top area of the tree) that holds the code, or empty.
        /// </summary>
        public string BelongToProvince(string code)
        {
            if (string.IsNullOrEmpty(code)) return string.Empty;
            foreach (Resource.AdministrativeArea province in tree.Values)
            {
                if (province.Key == code || CodeToName(code, province).Length > 0)
                {
                    return province.Name;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Fills the names of a profile region (nationality, province, city) from its codes,
        /// walking the tree level by level, and by a search of the whole tree where a level has no
        /// such code (a special area stored as the nationality).
        /// </summary>
        public void CodeToRegionInfo(Common.PersonalInfo.UserRegionInfo info)
        {
            if (info == null) return;
            Resource.AdministrativeArea country = Find(tree, info.UserNationalityCode);
            Resource.AdministrativeArea province = Find(country, info.ProvinceCode);
            Resource.AdministrativeArea city = Find(province, info.CityCode);
            info.UserNationality = country != null ? country.Name : ToName(info.UserNationalityCode);
            info.Province = province != null ? province.Name : ToName(info.ProvinceCode);
            info.City = city != null ? city.Name : ToName(info.CityCode);
        }

        public void CodeToUserRegionInfo(Common.PersonalInfo.UserRegionInfo info)
        {
            CodeToRegionInfo(info);
        }

        /// <summary>
        /// Fills the province and city names of a weather region from a tree of provinces and
        /// their cities; the nationality code is kept as the nationality's name.
        /// </summary>
        public void CodeToWeatherRegionInfo(Common.PersonalInfo.UserRegionInfo info)
        {
            if (info == null) return;
            Resource.AdministrativeArea province = Find(tree, info.ProvinceCode);
            Resource.AdministrativeArea city = Find(province, info.CityCode);
            info.UserNationality = info.UserNationalityCode;
            info.Province = province != null ? province.Name : ToName(info.ProvinceCode);
            info.City = city != null ? city.Name : ToName(info.CityCode);
        }

        /// <summary>
        /// As CodeToWeatherRegionInfo, and a region stored as a special area alone (its code as
        /// the nationality, no province or city) shows that area's name as province and city.
        /// </summary>
        public void CodeToWeatherRegionInfoEx(Common.PersonalInfo.UserRegionInfo info)
        {
            if (info == null) return;
            if (info.ProvinceCode.Length == 0 && info.CityCode.Length == 0 && IsSpecialArea(info.UserNationalityCode))
            {
                string name = ToName(info.UserNationalityCode);
                if (name.Length == 0) name = SpecialAreaName(info.UserNationalityCode);
                info.UserNationality = info.UserNationalityCode;
                info.Province = name;
                info.City = name;
                return;
            }
            CodeToWeatherRegionInfo(info);
        }

        private static Resource.AdministrativeArea Find(IDictionary<string, Resource.AdministrativeArea> areas, string code)
        {
            Resource.AdministrativeArea area;
            if (areas != null && !string.IsNullOrEmpty(code) && areas.TryGetValue(code, out area))
            {
                return area;
            }
            return null;
        }

        /// <summary>
        /// Whether the code names an area that has no province/city split of its own.
        /// </summary>
        public static bool IsSpecialArea(string areaCode)
        {
            return SpecialAreaName(areaCode) != null;
        }

        private static string SpecialAreaName(string areaCode)
        {
            foreach (KeyValuePair<string, List<System.Xml.XmlNode>> pair in Resource.WorldAdminAreaDataProvider.SpecialArea)
            {
                foreach (System.Xml.XmlNode node in pair.Value)
                {
                    System.Xml.XmlAttribute code = node.Attributes["Code"];
                    if (code != null && code.Value == areaCode)
                    {
                        System.Xml.XmlAttribute name = node.Attributes["Name"];
                        return name != null ? name.Value : areaCode;
                    }
                }
            }
            return null;
        }
        #endregion
    }
}
