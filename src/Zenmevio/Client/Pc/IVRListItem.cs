/*
 * Holds the display state of one row in an IVR list box, including its image, name, mood phrase,
 * description with icon, cancel button flag, disabled flag and an arbitrary Context object. Most
 * setters store the value and then invalidate only the matching rectangle on the owning list box,
 * which limits repainting to the changed part of the row. The rectangles are assigned through
 * internal properties and stay Rectangle.Empty until set. MoodePhrase and Context do not trigger a
 * repaint, so callers invalidate the list box themselves after changing them.
 */
using System.Drawing;
using Zenmevio.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Base list box item
    /// </summary>
    public class IVRListItem
    {
        /// <summary>
        /// Must be non-null before any invalidating setter runs; otherwise those setters throw
        /// NullReferenceException.
        /// </summary>
        private IVRListBox _ownerListBox;
        private Image _image;
        private string _name;
        private string _moodePhrase;
        private string _description;
        private Image descriptionIcon;
        private bool _showCancelButton;
        private bool _disable;
        private Rectangle _imageRec;
        private Rectangle _cancelButtonRec;
        private Rectangle _nameRec;
        private Rectangle _rect;
        private Rectangle _descriptionRec;
        /// <summary>
        /// Defaults to black until DescriptColor is assigned.
        /// </summary>
        private Color _descriptColor = Color.Black;
        /// <summary>
        /// Carries caller data for the row; SetContactInfoForItem reads it as an IVR to choose
        /// between a colour and a grayscale portrait.
        /// </summary>
        private object _context;

        public IVRListItem(IVRListBox ownerListBox)
        {
            _ownerListBox = ownerListBox;
        }

        public IVRListBox OwnerListBox
        {
            get { return _ownerListBox; }
            set { _ownerListBox = value; }
        }

        public Color DescriptColor
        {
            get { return _descriptColor; }
            set
            {
                _descriptColor = value;
                _ownerListBox.Invalidate(_descriptionRec);
            }
        }

        public object Context
        {
            get { return _context; }
            set { _context = value; }
        }

        public Image Image
        {
            get { return _image; }
            set
            {
                _image = value;
                _ownerListBox.Invalidate(_imageRec);
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                _ownerListBox.Invalidate(_nameRec);
            }
        }

        public string MoodePhrase
        {
            get { return _moodePhrase; }
            // Unlike the other text setters, this one does not invalidate, so a change is not
            // shown until the list box repaints.
            set { _moodePhrase = value; }
        }

        public string Description
        {
            get { return _description; }
            set
            {
                _description = value;
                _ownerListBox.Invalidate(_descriptionRec);
            }
        }

        public Image DescriptionIcon
        {
            get { return descriptionIcon; }
            set
            {
                descriptionIcon = value;
                _ownerListBox.Invalidate(_descriptionRec);
            }
        }

        public bool ShowCancelButton
        {
            get { return _showCancelButton; }
            set
            {
                _showCancelButton = value;
                _ownerListBox.Invalidate(_cancelButtonRec);
            }
        }

        public bool Disable
        {
            get { return _disable; }
            set
            {
                _disable = value;
                // A disabled state affects the whole row, so the full row rectangle is
                // invalidated.
                _ownerListBox.Invalidate(_rect);
            }
        }

        internal Rectangle DescriptionRec
        {
            get { return _descriptionRec; }
            set { _descriptionRec = value; }
        }

        internal Rectangle ImageRec
        {
            get { return _imageRec; }
            set { _imageRec = value; }
        }

        internal Rectangle CancelButtonRec
        {
            get { return _cancelButtonRec; }
            set { _cancelButtonRec = value; }
        }

        internal Rectangle NameRec
        {
            get { return _nameRec; }
            set { _nameRec = value; }
        }

        internal Rectangle Rect
        {
            get { return _rect; }
            set { _rect = value; }
        }
    }
}
