/*
 * Panel style that adds normal, down and hover images read from XML. PersonalToolPanel copies the
 * down and hover images into each button it adds.
 */
using System.Drawing;
using System.Xml;

namespace Zenmevio.Client.Pc.EFormControl
{
    /// <summary>
    /// PersonalToolPanel的样式表
    /// </summary>
    public class PersonalToolPanelStyle : ElementPanelStyle
    {
        public Image _normal_image;
        public Image _down_image;
        public Image _hover_image;

        protected override void LoadStyle(XmlElement elem)
        {
            base.LoadStyle(elem);
            _normal_image = GetImageAttribute(elem, "normalImage");
            _down_image = GetImageAttribute(elem, "downImage");
            _hover_image = GetImageAttribute(elem, "hoverImage");
        }
     
        public override void Dispose()
        {
            // After the base cleanup, the three image references are dropped.
            base.Dispose();
            _hover_image = null;
            _down_image = null;
            _normal_image = null;
        }
    }
}
