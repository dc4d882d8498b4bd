using System.Drawing;
using System.Xml;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The skin's "MoodPhrase" control: where the mood phrase box sits in the main window, its
    /// text colour and its drop-down and background images (null when the skin has none).
    /// </summary>
    public class MoodPhaseStyle : EStyleBase
    {
        private static readonly MoodPhaseStyle _instance = new MoodPhaseStyle();

        public Point _location;
        public Size _size;
        public EAlignment _xAlignment;
        public EAlignment _yAlignment;
        public EAlignment _horAlignment;
        public EAlignment _verAlignment;
        public Color _textColor;
        public Image _dropDownImage;
        public Image _mouseOverBackgroundImage;
        public Image _mouseDownBackgroundImage;

        public static MoodPhaseStyle Instance
        {
            get { return _instance; }
        }

        protected override void LoadStyle(XmlElement elem)
        {
            base.LoadStyle(elem);
            NickNameStyle.StyleBox box = NickNameStyle.StyleBox.Load(elem);
            _location = box.Location;
            _size = box.Size;
            _xAlignment = box.XAlignment;
            _yAlignment = box.YAlignment;
            _horAlignment = box.HorAlignment;
            _verAlignment = box.VerAlignment;
            _textColor = GetColorAttribute(elem, "textColor");
            _dropDownImage = GetImageAttribute(elem, "dropDownImage");
            _mouseOverBackgroundImage = GetImageAttribute(elem, "mouseOverImage");
            _mouseDownBackgroundImage = GetImageAttribute(elem, "mouseDownImage");
        }
    }
}
