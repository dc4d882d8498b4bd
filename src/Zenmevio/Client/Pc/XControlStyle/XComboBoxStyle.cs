/*
 * Holds the combo-box theme values: a border colour and an ImageList of drop-down button frames.
 * The constructor registers the instance with ThemeManager under "XComboBox". LoadStyle reads the
 * element's attributes, and SetDefaultValue puts both values back to their defaults.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Zenmevio.Client.Pc.Theme;

namespace Zenmevio.Client.Pc.XControlStyle
{
    /// <summary>
    /// Theme style of the combo boxes, element "XComboBox" of theme.xml: the border colour and
    /// the drop-down button, a strip of square frames (normal, hover, pressed, disabled).
    /// </summary>
    public class XComboBoxStyle : StyleBase
    {
        private static readonly Color DefaultBorderColor = Color.FromArgb(127, 157, 185);
        private Color _borderColor = DefaultBorderColor;
        private ImageList _drawDownImages = new ImageList();

        public XComboBoxStyle()
        {
            ThemeManager.RegisterThemeName("XComboBox", this);
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; }
        }

        public ImageList DrawDownImages
        {
            get { return _drawDownImages; }
        }

        protected override void LoadStyle(XmlElement elem)
        {
            // Without the attribute, the current colour stays.
            if (elem.HasAttribute("BorderColor"))
                _borderColor = ThemeManager.GetColor(elem.GetAttribute("BorderColor"));
            Bitmap img = GetImageAttribute(elem, "DropDownImage");
            // A missing or zero-height image leaves the previous frame list in place.
            if (img != null && img.Height > 0)
            {
                int frames = GetIntegerAttribute(elem, "DropDownImageCount");
                // A count of zero or less takes the frames to be square: a 64x16 strip gives 4
                // frames, and a strip narrower than it is tall gives 1.
                if (frames <= 0)
                    frames = System.Math.Max(1, img.Width / img.Height);
                _drawDownImages = ThemeManager.GetImageList(img, frames, 1, true);
            }
        }

        protected override void SetDefaultValue()
        {
            _borderColor = DefaultBorderColor;
            // Defaults mean an empty frame list, not a built-in image.
            _drawDownImages = new ImageList();
        }
    }
}
