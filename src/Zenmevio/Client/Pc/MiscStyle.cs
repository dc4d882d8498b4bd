using System.Drawing;
using System.Xml;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The skin's "Misc" control: the contact tip's title images and the folder background,
    /// with the colour keyed out as transparent. Like the button styles, it passes a colour
    /// change on only when it has a transparent colour.
    /// </summary>
    public class MiscStyle : EStyleBase
    {
        private static readonly MiscStyle _instance = new MiscStyle();

        private RGB _transParentColor;
        private Image _contactTipTitle;
        private Image _contactTipTitleFore;
        private Image _folderBg;

        public static MiscStyle Instance
        {
            get { return _instance; }
        }

        public RGB TransParentColor
        {
            get { return _transParentColor; }
        }

        public Image ContactTipTitle
        {
            get { return _contactTipTitle; }
        }

        public Image ContactTipTitleFore
        {
            get { return _contactTipTitleFore; }
        }

        public Image FolderBg
        {
            get { return _folderBg; }
        }

        protected override void LoadStyle(XmlElement elem)
        {
            base.LoadStyle(elem);
            _transParentColor = GetRGBAttribute(elem, "transColor");
            _contactTipTitle = GetImageAttribute(elem, "contactTipTitle");
            _contactTipTitleFore = GetImageAttribute(elem, "contactTipTitleFore");
            _folderBg = GetImageAttribute(elem, "folderBg");
        }

        public override void ChangeColor(int hue, double sat, double lum)
        {
            if (_transParentColor == null)
            {
                return;
            }
            base.ChangeColor(hue, sat, lum);
        }
    }
}
