/*
 * Holds what a notify window shows: a replaceable list of elements, a background image and a
 * rectangle. Only the list starts non-null; the image and rectangle keep their defaults until they
 * are set.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Zenmevio.Client.Pc.BizControls.NotifyWindows
{
    public class NotifyWindowContent
    {
        /// <summary>
        /// Starts as an empty list; the setter accepts any list, null included, and replaces it as
        /// is.
        /// </summary>
        protected List<INotifyWindowElement> elements = new List<INotifyWindowElement>();

        public List<INotifyWindowElement> Elements
        {
            get { return elements; }
            set { elements = value; }
        }

        protected Image backgroundImage;

        public Image BackgroundImage
        {
            get { return backgroundImage; }
            set { backgroundImage = value; }
        }

        protected Rectangle _rect;

        public Rectangle Rectangle
        {
            get { return _rect; }
            set { _rect = value; }
        }

    }
}
