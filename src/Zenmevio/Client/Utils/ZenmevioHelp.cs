/*
 * Maps each ZenmevioHelpSrc member name to its numeric value once, in the static constructor.
 * LoadHelp turns a key into a "k=<number>" argument. HelpPage and SSIC are only stored and
 * exposed.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Utils
{
    /// <summary>
    /// Opens help pages keyed by ZenmevioHelpSrc through the Help web function.
    /// </summary>
    public class ZenmevioHelp
    {
        private static Dictionary<string, string> _urlDic;
        private static string _HelpPage;
        private static string _SSIC;

        static ZenmevioHelp()
        {
            _urlDic = new Dictionary<string, string>();
            _HelpPage = string.Empty;
            _SSIC = string.Empty;
            Init();
        }

        public static string HelpPage
        {
            get { return _HelpPage; }
            set { _HelpPage = value; }
        }

        public static string SSIC
        {
            get { return _SSIC; }
            set { _SSIC = value; }
        }

        private static void Init()
        {
            // GetValues and GetNames return members in the same order, so index i pairs each name
            // with its own value. The cast to int requires the enum's underlying type to be int.
            Array values = Enum.GetValues(typeof(ZenmevioHelpSrc));
            string[] names = Enum.GetNames(typeof(ZenmevioHelpSrc));
            for (int i = 0; i < values.Length; i++)
            {
                _urlDic.Add(names[i], ((int)values.GetValue(i)).ToString());
            }
        }

        public static void LoadHelp(ZenmevioHelpSrc key)
        {
            string args = string.Empty;
            // None, or a name missing from the map, sends an empty argument string. For example, a
            // member whose value is 7 sends "k=7".
            if (_urlDic.ContainsKey(key.ToString()) && key != ZenmevioHelpSrc.None)
            {
                args = string.Format("k={0}", _urlDic[key.ToString()]);
            }
            FunctionHelper.StartFunc(WebFunction.Help, args);
        }
    }
}
