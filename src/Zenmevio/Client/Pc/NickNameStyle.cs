using System.Drawing;
using System.Xml;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The skin's "NickName" control: where the nickname and status box sits in the main window
    /// (left/top/width/height with their alignments), its text colours and its drop-down and
    /// background images. An image the skin leaves out stays null, and the main window then
    /// uses its own.
    /// </summary>
    public class NickNameStyle : EStyleBase
    {
        private static readonly NickNameStyle _instance = new NickNameStyle();

        public Point _location;
        public Size _size;
        public EAlignment _xAlignment;
        public EAlignment _yAlignment;
        public EAlignment _horAlignment;
        public EAlignment _verAlignment;
        public Color _displayNameColor;
        public Color _onlineStatusColor;
        public Image _dropDownImage;
        public Image _mouseOverBackgroundImage;
        public Image _mouseDownBackgroundImage;

        public static NickNameStyle Instance
        {
            get { return _instance; }
        }

        protected override void LoadStyle(XmlElement elem)
        {
            base.LoadStyle(elem);
            StyleBox box = StyleBox.Load(elem);
            _location = box.Location;
            _size = box.Size;
            _xAlignment = box.XAlignment;
            _yAlignment = box.YAlignment;
            _horAlignment = box.HorAlignment;
            _verAlignment = box.VerAlignment;
            _displayNameColor = GetColorAttribute(elem, "displayNameColor");
            _onlineStatusColor = GetColorAttribute(elem, "onlineStatusColor");
            _dropDownImage = GetImageAttribute(elem, "dropDownImage");
            _mouseOverBackgroundImage = GetImageAttribute(elem, "mouseOverImage");
            _mouseDownBackgroundImage = GetImageAttribute(elem, "mouseDownImage");
        }

        /// <summary>
        /// The box of a main-window control as the skin gives it; shared by the nickname and mood
        /// phrase styles.
        /// </summary>
        internal struct StyleBox
        {
            public Point Location;
            public Size Size;
            public EAlignment XAlignment;
            public EAlignment YAlignment;
            public EAlignment HorAlignment;
            public EAlignment VerAlignment;

            public static StyleBox Load(XmlElement elem)
            {
                StyleBox box = new StyleBox();
                box.Location = new Point(Int(elem, "left"), Int(elem, "top"));
                box.Size = new Size(Int(elem, "width"), Int(elem, "height"));
                box.XAlignment = AlignmentStringToValue(elem.GetAttribute("xAlignment"), EAlignment.left);
                box.YAlignment = AlignmentStringToValue(elem.GetAttribute("yAlignment"), EAlignment.top);
                box.HorAlignment = AlignmentStringToValue(elem.GetAttribute("horizontalAlignment"), EAlignment.left);
                // Spelled as the theme XML spells it for the other controls.
                box.VerAlignment = AlignmentStringToValue(elem.GetAttribute("virticalAlignment"), EAlignment.top);
                return box;
            }

            private static int Int(XmlElement elem, string name)
            {
                int value;
                return int.TryParse(elem.GetAttribute(name), out value) ? value : 0;
            }
        }
    }
}
