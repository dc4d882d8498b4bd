/*
 * Reloads the main window's theme configuration and answers queries about it. ApplyTheme switches
 * the theme through ThemeManager. When a window has been registered through EFormWindow, it then
 * clears that window, lets LoadTheme pass it the MainWindow element of the theme's config XML,
 * resets it and raises ThemeChange. If a theme fails, the default theme is applied once in its
 * place; if the default itself fails, the window is hidden and the application exits.
 * FindElementConfig reads the config file again on every call and looks up a direct child of
 * MainWindow by its id attribute, and CanHideChanel and CanHideAdv use it to inspect the
 * GroupPanel entry.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Resource;
using Util = Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.BizControls;
using System.Xml.Serialization;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using WelreTia;

namespace Zenmevio.Client.Pc
{
    public  class ThemeManagerTemp
    {
        /// <summary>
        /// Static window shared by every member; while it is null, ApplyTheme only switches
        /// ThemeManager's theme and HideChanelAndAdvertisement does nothing.
        /// </summary>
        static EForm _eform_window;

        public static EForm EFormWindow
        {
            get { return ThemeManagerTemp._eform_window; }
            set { ThemeManagerTemp._eform_window = value; }
        }

        public static void LoadTheme()
        {
            // Reads whichever theme ThemeManager.ThemeName names at the time of the call, so the
            // theme must already be switched before this runs.
            string content = ThemeManager.GetCfgFullPath(ThemeManager.ThemeName);
            XmlDocument DocInfo = new XmlDocument();
            // A null resolver keeps the XML load from fetching external DTDs or entities.
            DocInfo.XmlResolver = null;
            DocInfo.Load(content);

            XmlNodeList nodearray = DocInfo.DocumentElement.ChildNodes;
            foreach (XmlNode node in nodearray)
            {
                XmlElement element = node as XmlElement;
                // Only top-level MainWindow elements are applied; if there are several, each is
                // passed to SetTheme in document order.
                if (element != null && element.Name == "MainWindow")
                {
                    EFormWindow.SetTheme(element);

                }
            }
        }
        public delegate void ThemeChangeHandle(string skinname);
        static ThemeChangeHandle _ThemeChange;
        /// <summary>
        /// The synchronized accessors lock while handlers are added or removed; ApplyTheme invokes
        /// the list with the resolved theme name, not the name it was given.
        /// </summary>
        public static event ThemeChangeHandle ThemeChange
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _ThemeChange += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _ThemeChange -= value; }
        }

        public static void ApplyTheme(string themeName)
        {
            // This resolved name is what gets applied, what is compared with the default on
            // failure and what ThemeChange subscribers receive.
            string newTheme = ThemeManager.GetThemeName(themeName);
            


            //此类只修改RGB，提高效率
            ThemeManager.IsColorMatrix = false;
            // The window is cleared before the new config is loaded and reset after it, and
            // subscribers hear of the change only when all of these steps succeed; an exception in
            // any of them lands in the catch below.
            try
            {
                ThemeManager.ApplyTheme(newTheme);
                if (EFormWindow == null)
                {
                    return;
                }
                EFormWindow.Clear();
                LoadTheme();
                EFormWindow.Reset();
                if (_ThemeChange != null)
                {
                    _ThemeChange(newTheme);
                }
            }
            catch (Exception ex)
            {
                // A failing non-default theme is replaced by the default through a recursive call,
                // and the error is then shown with a note that the default skin is used. If the
                // default fails inside that call, the else branch runs there and the application
                // exits, so the recursion goes at most one level deep.
                if (newTheme != ThemeManager.DefaultThemeName)
                {

                    ApplyTheme(ThemeManager.DefaultThemeName);
                    if (EFormWindow != null)
                    {
                        ((MainForm)EFormWindow).ShowExceptionMessage(ex.Message + "\n使用默认皮肤");
                    }

                }
                else
                {
                    //这个错误显示完全程序就会中止，所以不直接调用ShowExceptionMessage
                    //中止前首先隐藏主窗口，这样关闭过程看起来平滑些
                    if (EFormWindow != null)
                    {
                        ((Control)EFormWindow).Hide();
                    }
                    // Shows the message and stack trace in a plain MessageBox, because the themed
                    // window has just been hidden and the program exits right after.
                    MessageBox.Show("默认皮肤异常：" + ex.Message + "\n程序将终止" + ex.StackTrace , "Fetion");
                    Util.ShellHelper.ApplicationExit();
                }
            }
        }
        /// <summary>
        /// 从颜色字符串得到HSL对象
        /// </summary>
        /// <param name="color"></param>
        /// <returns></returns>
        public static Util.HSL GetHSLFromColorString(string color)
        {
            // Each named preset maps to a fixed HSL value; any other string is read as
            // comma-separated hue, saturation and lightness.
            switch (color)
            {
                case "海洋之心":
                    return new Zenmevio.Client.Utils.HSL(-19, 1.6, 0.07);
                case "玫瑰之吻":
                    return new Zenmevio.Client.Utils.HSL(152, 0.91, -0.03);
                case "粉可爱":
                    return new Zenmevio.Client.Utils.HSL(120, 1.16, 0.05);
                case "动感之橙":
                    return new Zenmevio.Client.Utils.HSL(-180, 2.00, 0.12);
                case "紫罗兰":
                    return new Zenmevio.Client.Utils.HSL(62, 0.42, 0.0);
                case "森林探险":
                    return new Zenmevio.Client.Utils.HSL(-103, 1.96, 0.05);
                case "青涩年代":
                    return new Zenmevio.Client.Utils.HSL(-32, 1.84, 0.03);
                case "纯黑本色":
                    return new Zenmevio.Client.Utils.HSL(0, 0, 0);
                default:
                    // Example: "30,1.2,0.1" gives hue 30, saturation 1.2 and lightness 0.1, and a
                    // hue of "30.7" is truncated to 30. A string that does not split into exactly
                    // three parts yields (0, 1, 0), and a part that is not a number makes
                    // Double.Parse throw out of this method.
                    string[] hsls = color.Split(',');
                    if (hsls.Length != 3)
                    {
                        return new Util.HSL(0, 1, 0);
                    }
                    int hue = (int)Double.Parse(hsls[0]);
                    double saturation = Double.Parse(hsls[1]);
                    double lightness = Double.Parse(hsls[2]);
                    return new Util.HSL(hue, saturation, lightness);
            }
        }


        /// <summary>
        /// 查找某皮肤内某个控件的配置。
        /// </summary>
        /// <param name="themName">皮肤名字.</param>
        /// <param name="id">控件id.</param>
        /// <returns></returns>
        public static XmlElement FindElementConfig(string themName, string id)
        {
            // Any failure while loading or searching, such as a missing file or malformed XML, is
            // swallowed and returns null, the same result as an id that is not found.
            try
            {
                string strFile = ThemeManager.GetCfgFullPath(themName);
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(strFile);
                XmlNodeList nodearray = doc.DocumentElement.ChildNodes;
                foreach (XmlNode node in nodearray)
                {
                    XmlElement element = node as XmlElement;
                    if (element != null && element.Name == "MainWindow")
                    {
                        XmlNodeList ChildNodes = element.ChildNodes;
                        XmlElement subElement = null;
                        // Only direct children of MainWindow are searched, and the first element
                        // whose id attribute equals id is returned.
                        foreach (XmlNode cNode in ChildNodes)
                        {
                            subElement = cNode as XmlElement;
                            if (subElement == null)
                            {
                                continue;
                            }
                            string control_id = subElement.GetAttribute("id");
                            if (control_id == id)
                            {
                                return subElement;
                            }
                        }
                    }
                }
            }
            catch { }
            return null;
        }

        /// <summary>
        /// 查找当前选择皮肤内某个控件的配置。
        /// </summary>
        /// <param name="id">控件id.</param>
        /// <returns></returns>
        public static XmlElement FindElementConfig(string id)
        {
            // Uses the theme named by ThemeManager.ThemeName at the time of the call.
            return FindElementConfig(ThemeManager.ThemeName, id);
        }

        /// <summary>
        /// 隐藏频道/小广告
        /// </summary>
        /// <param name="hideChanel"></param>
        /// <param name="hideAdvertisement"></param>
        public static void HideChanelAndAdvertisement(bool hideChanel, bool hideAdvertisement)
        {
            if (EFormWindow != null)
            {
                ((MainForm)EFormWindow).HideChanelAndAdvertisement(hideChanel, hideAdvertisement);
            }
        }

        public static bool CanHideChanel(string themeName)
        { 
            // Returns true when the resolved theme's GroupPanel config has a direct Position child
            // with event set to HideChanel.
            string newTheme = ThemeManager.GetThemeName(themeName);
            ElementPanel el = new ElementPanel();
            el.NameID = "GroupPanel";
            XmlElement subElement = FindElementConfig(newTheme, "GroupPanel");
            if (subElement != null)
            {
                try
                {
                    // foreach over XmlElement casts every child node, so a comment or text child
                    // throws InvalidCastException; the catch turns that into false unless a match
                    // was already returned.
                    foreach (XmlElement xx in subElement)
                    {
                        if (xx.Name == "Position")
                        {
                            if (xx.GetAttribute("event") == "HideChanel")
                            {
                                return true;
                            }
                        }
                    }
                }
                catch { }
            }
            return false ;
        }

        public static bool CanHideAdv(string themeName)
        {
            // Same test as CanHideChanel, except that it looks for event set to HideAdvertisement.
            string newTheme = ThemeManager.GetThemeName(themeName);
            ElementPanel el = new ElementPanel();
            el.NameID = "GroupPanel";
            XmlElement subElement = FindElementConfig(newTheme, "GroupPanel");
            if (subElement != null)
            {
                try
                {
                foreach (XmlElement xx in subElement)
                {
                    if (xx.Name == "Position")
                    {
                        if (xx.GetAttribute("event") == "HideAdvertisement")
                        {
                            return true;
                        }
                    }
                    }
                }
                catch { }
            }
            return false ;
        }
        public static bool CanChangeColor
        {
            get
            {
                // The cast requires EFormWindow to be set and to be a MainForm before this
                // property is read.
                MainForm mf = (MainForm)EFormWindow;
                return mf.CanChangeColor;
            }
        }
    }
}
