/*
 * Holds the dialog colors of the theme and registers itself with ThemeManager under the name
 * "XDialog" when constructed. LoadStyle reads the optional RectangleColor and BorderColor
 * attributes through ThemeManager.GetColor. An attribute that is missing leaves the earlier value,
 * which is Color.Empty at first. Only the border color is exposed as a property.
 */
using Zenmevio.Client.Pc.Theme;
using System.Xml;
using Zenmevio.Utils;

namespace Zenmevio.Client.Pc.BizControls
{
    public class XDialogStyle : XControlStyle.StyleBase
    {
        private System.Drawing.Color _borderRectangleColor;
        private System.Drawing.Color _borderColor;
        public XDialogStyle()
        {
            ThemeManager.RegisterThemeName("XDialog", this);
        }
        protected override void LoadStyle(XmlElement elem)
        {
            if (elem.HasAttribute("RectangleColor"))
            {
                _borderRectangleColor = ThemeManager.GetColor(elem.GetAttribute("RectangleColor"));
            }
            if (elem.HasAttribute("BorderColor"))
            {
                _borderColor = ThemeManager.GetColor(elem.GetAttribute("BorderColor"));
            }
        }
        private void RegisterStyleName(string themeName)
        {

        }
        private static void SetTheme(XmlElement elem)
        {
        }

        public System.Drawing.Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; }
        }
    }
}
