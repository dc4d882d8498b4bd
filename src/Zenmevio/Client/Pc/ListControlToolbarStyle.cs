/*
 * Holds the list tool bar skin values as one shared instance. LoadStyle fills it from the skin's
 * XML element after the base class has read its own part. Numbers and colours keep their built-in
 * defaults when an attribute is absent, while the transparent colour and every image are
 * overwritten with whatever the reader returns.
 */
using System.Drawing;
using System.Xml;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The skin's "ListControlToolbar" control: the images and colours of the list tool bars
    /// (buddy list, groups, address book) and their height. An image the skin leaves out is
    /// null, and the tool bars fall back to their own. Like MiscStyle, it passes a colour change
    /// on only when it has a transparent colour.
    /// </summary>
    public class ListControlToolbarStyle : EStyleBase
    {
        /// <summary>
        /// Created once with the type; every tool bar reads the same values, so a later LoadStyle
        /// changes what all of them draw.
        /// </summary>
        private static readonly ListControlToolbarStyle _instance = new ListControlToolbarStyle();

        /// <summary>
        /// Tool bar height; only replaced when the element has a height attribute, so a skin
        /// without one gets 26.
        /// </summary>
        public int _height = 26;
        private RGB _transParentColor;
        private Color _thumbPenColor = Color.FromArgb(133, 165, 199);
        private Color _groupButtonTextColor = Color.Black;
        private Image _backgoundImage;
        private Image _contactTrackerImage;
        private Image _trackerMenuImage;
        private Image _magnifierImage;
        private Image _clearImage;
        private Image _menuImage;
        private Image _groupCreateImage;
        private Image _groupSearchImage;
        private Image _addToAddressBook;
        private Image _addToSuccessful;

        public static ListControlToolbarStyle Instance
        {
            get { return _instance; }
        }

        public RGB TransParentColor { get { return _transParentColor; } }
        public Color ThumbPenColor { get { return _thumbPenColor; } }
        public Color GroupButtonTextColor { get { return _groupButtonTextColor; } }
        public Image BackgoundImage { get { return _backgoundImage; } }
        public Image ContactTrackerImage { get { return _contactTrackerImage; } }
        public Image TrackerMenuImage { get { return _trackerMenuImage; } }
        public Image MagnifierImage { get { return _magnifierImage; } }
        public Image ClearImage { get { return _clearImage; } }
        public Image MenuImage { get { return _menuImage; } }
        public Image GroupCreateImage { get { return _groupCreateImage; } }
        public Image GroupSearchImage { get { return _groupSearchImage; } }
        public Image AddToAddressBook { get { return _addToAddressBook; } }
        public Image AddToSuccessful { get { return _addToSuccessful; } }

        protected override void LoadStyle(XmlElement elem)
        {
            base.LoadStyle(elem);
            if (elem.HasAttribute("height"))
            {
                _height = GetIntegerAttribute(elem, "height");
            }
            // Read without a HasAttribute check, so a skin that drops transColor resets this to
            // whatever the reader returns for a missing attribute; ChangeColor then tests it for
            // null.
            _transParentColor = GetRGBAttribute(elem, "transColor");
            if (elem.HasAttribute("thumbPenColor"))
            {
                _thumbPenColor = GetColorAttribute(elem, "thumbPenColor");
            }
            if (elem.HasAttribute("groupButtonTextColor"))
            {
                _groupButtonTextColor = GetColorAttribute(elem, "groupButtonTextColor");
            }
            // Assigned unconditionally, so loading another skin also clears images the new skin
            // does not name instead of keeping the old ones.
            _backgoundImage = GetImageAttribute(elem, "background");
            _contactTrackerImage = GetImageAttribute(elem, "contactTracker");
            _trackerMenuImage = GetImageAttribute(elem, "trackerMenu");
            _magnifierImage = GetImageAttribute(elem, "magnifier");
            _clearImage = GetImageAttribute(elem, "clear");
            _menuImage = GetImageAttribute(elem, "menu");
            _groupCreateImage = GetImageAttribute(elem, "groupCreate");
            _groupSearchImage = GetImageAttribute(elem, "groupSearch");
            _addToAddressBook = GetImageAttribute(elem, "addToAddressBook");
            _addToSuccessful = GetImageAttribute(elem, "addToSuccessful");
        }

        public override void ChangeColor(int hue, double sat, double lum)
        {
            // Without a transparent colour the base recolouring is skipped entirely, so hue,
            // saturation and luminance changes leave this style untouched.
            if (_transParentColor == null)
            {
                return;
            }
            base.ChangeColor(hue, sat, lum);
        }
    }
}
