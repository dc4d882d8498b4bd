/*
 * Holds the layout of one emoticon cell: a set of nested rectangles computed from a top-left point
 * and the image size, plus selection state, a custom flag and an ID that callers set. It does no
 * drawing. Every field is exposed through a plain get/set property, so any rectangle can be
 * replaced after construction.
 */
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Resource;
namespace Zenmevio.Client.Pc.BizControls
{
public class EmoticonRegion
    {
        private Rectangle rectEmoticon;
        private Rectangle rectEmoticonOutside;
        private Rectangle rectEmoticonMiddle;
        private Rectangle rectEmoticonInside;
        private Rectangle rectEmoticonImage;
        private bool isSelected;
        private bool isCustomEmoticon;
        private Emoticon emoticon;
        private string _id;

        /// <summary>
        /// Leaves every rectangle empty, the emoticon null and both flags false, for callers in the
        /// same assembly that fill in the properties themselves.
        /// </summary>
        internal EmoticonRegion()
        {
        }

        /// <summary>
        /// Each rectangle is inset one more pixel on every side, and the image sits 6 pixels in
        /// from the cell edge. Example: start 10,20 with a 24 by 24 image gives cell 10,20,36,36,
        /// outside 11,21,34,34, middle 12,22,32,32, inside 13,23,30,30 and image 16,26,24,24.
        /// </summary>
        public EmoticonRegion(Point startPoint, Size emoticonImageSize, Emoticon emoticon)
        {
            rectEmoticon = new Rectangle(startPoint.X, startPoint.Y, emoticonImageSize.Width + 12, emoticonImageSize.Height + 12);

            rectEmoticonOutside = new Rectangle(startPoint.X + 1, startPoint.Y + 1, emoticonImageSize.Width + 10, emoticonImageSize.Height + 10);

            rectEmoticonMiddle = new Rectangle(startPoint.X + 2, startPoint.Y + 2, emoticonImageSize.Width + 8, emoticonImageSize.Height + 8);

            rectEmoticonInside = new Rectangle(startPoint.X + 3, startPoint.Y + 3, emoticonImageSize.Width + 6, emoticonImageSize.Height + 6);

            RectEmoticonImage = new Rectangle(startPoint.X + 6, startPoint.Y + 6, emoticonImageSize.Width, emoticonImageSize.Height);

            // IsCustomEmoticon, IsSelected and ID are not derived here. They stay false, false and
            // null until set.
            this.emoticon = emoticon;
        }

        #region Properties
        public Rectangle RectEmoticon
        {
            get
            {
                return rectEmoticon;
            }
            set
            {
                rectEmoticon = value;
            }
        }

        public Rectangle RectEmoticonOutside
        {
            get
            {
                return rectEmoticonOutside;
            }
            set
            {
                rectEmoticonOutside = value;
            }
        }

        public Rectangle RectEmoticonMiddle
        {
            get
            {
                return rectEmoticonMiddle;
            }
            set
            {
                rectEmoticonMiddle = value;
            }
        }

        public Rectangle RectEmoticonInside
        {
            get
            {
                return rectEmoticonInside;
            }
            set
            {
                rectEmoticonInside = value;
            }
        }

        public Rectangle RectEmoticonImage
        {
            get
            {
                return rectEmoticonImage;
            }
            set
            {
                rectEmoticonImage = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                isSelected = value;
            }
        }

        /// <summary>
        /// A stored flag, unlike EmoticonEventArgs.IsCustomEmoticon, which checks the emoticon's
        /// type. Changing Emoticon does not update it.
        /// </summary>
        public bool IsCustomEmoticon
        {
            get
            {
                return isCustomEmoticon;
            }
            set
            {
                isCustomEmoticon = value;
            }
        }

        public Emoticon Emoticon
        {
            get { return emoticon; }
            set { emoticon = value; }
        }

        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }
        #endregion
    }
}
