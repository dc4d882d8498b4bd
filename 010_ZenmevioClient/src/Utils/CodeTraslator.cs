using System;
using System.Resources;
using System.Collections;
using System.Collections.Generic;

namespace Zenmevio.Client.Utils
{
    public static class CodeTraslator
    {
        #region To String
        /// <summary>
        /// 翻译成地市
        /// </summary>
        /// <param name="code">地市编号</param>
        /// <returns></returns>
        public static string ToCity(string code)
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
        private static string ToName(string code)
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
        public static string ToRegionPath(string format, params string[] info)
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
        public static string ToProvince(string code)
        {
            return ToName(code);
        }
        /// <summary>
        /// 翻译成国籍名
        /// </summary>
        /// <param name="code">国籍编号</param>
        /// <returns></returns>
        public static string ToNationality(string code)
        {
            // Nationality codes are not looked up and are returned unchanged.
            return code;
        }        
        /// <summary>
        /// The tree is read once when the type initializes and is shared by every lookup.
        /// </summary>
        private static Resource.AdministrativeAreaTree tree = Resource.ChinaAdminAreaDataProvider.Instance.Tree;
        #endregion
    }
}
