using System.Drawing;

namespace Zenmevio.Client.Resource
{
    /// <summary>
    /// One emoticon: the text that stands for it (its shortcut), the small picture shown in the
    /// chat and the picker (PreviewImage), the full, possibly animated picture (OriginalImage) and
    /// its name. Id tells it apart from the other emoticons of its set.
    /// </summary>
    public class Emoticon
    {
        private readonly string _shortcut;
        private readonly Image _previewImage;
        private readonly Image _originalImage;
        private readonly string _name;
        private readonly int _circles;
        private readonly string _id;

        /// <summary>
        /// A built-in emoticon as emoticons.xml describes it; circles is how many times the
        /// animation plays (0: without end).
        /// </summary>
        public Emoticon(string shortcut, Image previewImage, Image originalImage, string name, int circles)
            : this(shortcut, previewImage, originalImage, name, circles, shortcut)
        {
        }

        protected Emoticon(string shortcut, Image previewImage, Image originalImage, string name, int circles, string id)
        {
            _shortcut = shortcut;
            _previewImage = previewImage;
            _originalImage = originalImage;
            _name = name;
            _circles = circles;
            _id = id;
        }

        public string Id
        {
            get { return _id; }
        }

        public string Shortcut
        {
            get { return _shortcut; }
        }

        public string Name
        {
            get { return _name; }
        }

        public Image PreviewImage
        {
            get { return _previewImage; }
        }

        public Image OriginalImage
        {
            get { return _originalImage ?? _previewImage; }
        }

        public int Circles
        {
            get { return _circles; }
        }

        /// <summary>
        /// The picker's tip: the name, then the shortcut that types it.
        /// </summary>
        public string Tooltip
        {
            get { return string.IsNullOrEmpty(_name) ? _shortcut : _name + " " + _shortcut; }
        }

        public override string ToString()
        {
            return _shortcut;
        }
    }

    /// <summary>
    /// An emoticon of the set the program ships (SystemEmoticons). Its id is the shortcut it is
    /// filed under.
    /// </summary>
    public class SystemEmoticon : Emoticon
    {
        public SystemEmoticon(string shortcut, Image previewImage, string name)
            : base(shortcut, previewImage, null, name, 0, shortcut)
        {
        }

        internal SystemEmoticon(Emoticon source)
            : base(source.Shortcut, source.PreviewImage, source.OriginalImage, source.Name, source.Circles, source.Id)
        {
        }
    }

    /// <summary>
    /// An emoticon the user added; its id is the name of its files in the custom emotion folder.
    /// </summary>
    public class CustomEmoticon : Emoticon
    {
        public CustomEmoticon(string shortcut, Image image, string name, string id)
            : base(shortcut, image, image, name, 0, id)
        {
        }
    }
}
