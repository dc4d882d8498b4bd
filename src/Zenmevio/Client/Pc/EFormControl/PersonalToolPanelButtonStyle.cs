/*
 * Style for the toolbar button. It adds a stretch corner size, hover and down background images, a
 * small icon and text padding, all read from XML attributes on top of the base button style.
 */
using System.Drawing;
using System.Xml;

namespace Zenmevio.Client.Pc.EFormControl
{
    public class PersonalToolPanelButtonStyle : ElementButtonStyle
    {
        /// <summary>
        /// 按钮顶点
        /// </summary>
        public int _vertices = 1;
        /// <summary>
        /// 多态背景图
        /// </summary>
        public Image _backImageHover;
        public Image _backImageDown;
        /// <summary>
        /// 小图标
        /// </summary>
        public Image _iconEx;
        /// <summary>
        /// 文字距离上部距离
        /// </summary>
        public int _paddingTop;
        /// <summary>
        /// 文字距离左侧距离
        /// </summary>
        public int _paddingLeft;

        #region == protected method

        protected override void LoadStyle(XmlElement elem)
        {
            base.LoadStyle(elem);
            _vertices = GetIntegerAttribute(elem, "vertices");
            // Kept at 1 or more so that Strech's corner slices are never empty.
            if (_vertices < 1) _vertices = 1;

           _iconEx =  GetImageAttribute(elem, "iconEx");
           _backImageHover = GetImageAttribute(elem, "backImageHover");
           _backImageDown = GetImageAttribute(elem, "backImageDown");

           _paddingLeft = GetIntegerAttribute(elem, "paddingLeft");
           _paddingTop = GetIntegerAttribute(elem, "paddingTop");
        }
        #endregion
        public override void Dispose()
        {
            base.Dispose();
            // Dispose sets this to 0 and clears the images and padding; if Strech is still called,
            // it raises 0 back to 1.
            _vertices = 0;
            _backImageDown = null;
            _backImageHover = null;
            _iconEx = null;
            _paddingLeft = 0;
            _paddingTop = 0;
        }
    }
}
