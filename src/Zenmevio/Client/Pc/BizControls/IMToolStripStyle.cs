/*
 * Style whose LoadStyle reads an optional BackgroundImage attribute from a theme XML element and
 * resolves it through ThemeManager.GetImage into the BackgroundImage property; without the
 * attribute the image keeps its previous value.
 */
using System.Xml;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Pc.XControlStyle;
using System.Drawing;
namespace Zenmevio.Client.Pc.BizControls
{
    public class IMToolStripStyle : StyleBase
    {
        private Image _backgroundImage;

        protected override void LoadStyle(XmlElement elem)
        {
            if (elem.HasAttribute("BackgroundImage"))
            {
                this.BackgroundImage = ThemeManager.GetImage(elem.GetAttribute("BackgroundImage"));
            }
        }

        public Image BackgroundImage
        {
            get
            {
                return this._backgroundImage;
            }

            set
            {
                this._backgroundImage = value;
            }
        }
    }
}
