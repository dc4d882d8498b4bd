/*
 * Keeps the text-box border colour from the theme. The constructor registers the instance with
 * ThemeManager as "XTextBox", LoadStyle takes BorderColor when the element has it, and
 * SetDefaultValue restores the default.
 */
using System.Drawing;
using System.Xml;
using Zenmevio.Client.Pc.Theme;

namespace Zenmevio.Client.Pc.XControlStyle
{
    /// <summary>
    /// Theme style of the text boxes, element "XTextBox" of theme.xml: the border colour.
    /// </summary>
    public class XTextBoxStyle : StyleBase
    {
        private static readonly Color DefaultBorderColor = Color.FromArgb(127, 157, 185);
        private Color _borderColor = DefaultBorderColor;

        public XTextBoxStyle()
        {
            ThemeManager.RegisterThemeName("XTextBox", this);
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; }
        }

        protected override void LoadStyle(XmlElement elem)
        {
            // A missing attribute leaves the current value, so a theme without it keeps whatever
            // SetDefaultValue or an earlier load set.
            if (elem.HasAttribute("BorderColor"))
                _borderColor = ThemeManager.GetColor(elem.GetAttribute("BorderColor"));
        }

        protected override void SetDefaultValue()
        {
            _borderColor = DefaultBorderColor;
        }
    }
}
