/*
 * Paints a variable-height owner-drawn list. OnMeasureItem sets each row's height, OnDrawItem
 * paints it, and DrawIVRItem stores the row's hit rectangles on the item itself while painting.
 * OnMouseMove and OnMouseClick find the row under the pointer through ItemAt and test those stored
 * rectangles. As a result, a row's parts answer the mouse only after the row has been painted, and
 * only where it was last painted.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The multi-party voice-chat window's list of invited people. Each IVRListItem row shows the
    /// portrait, the name and mood phrase, a status line with its icon and, while the invitation is
    /// pending, a cancel link; an IVRSeperatorItem draws a thin line between rows. The rows' parts
    /// are laid out while drawing, and clicks on them raise IVRImageClick, IVRNameClick and
    /// IVRCancelClick.
    /// </summary>
    public class IVRListBox : ListBox
    {
        private const int RowPadding = 6;

        /// <summary>
        /// Height given to IVRListItem rows when measured; the portrait is a square of this height
        /// minus twice RowPadding, so 80 gives 68 by 68.
        /// </summary>
        private int _ivrItemHeight = 80;
        /// <summary>
        /// Height of a separator row and width of its line; anything below 1 is raised to 1 both
        /// when measuring and when drawing.
        /// </summary>
        private int _seperatorHeight = 1;
        private bool _showOneLine;
        private string _cancelDescription = string.Empty;
        private Image _cancelImage;
        private Color _disableColor = SystemColors.GrayText;
        private Color _moodPhraseColor = SystemColors.GrayText;
        private Font _moodPhraseFont;
        private Font _lnkFont;

        public event EventHandler<IVRListItemEventArgs> IVRNameClick;
        public event EventHandler<IVRListItemEventArgs> IVRImageClick;
        public event EventHandler<IVRListItemEventArgs> IVRCancelClick;

        public IVRListBox()
        {
            DrawMode = DrawMode.OwnerDrawVariable;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        /// <summary>
        /// Only OnMeasureItem reads this, and the setter neither re-measures nor repaints, so rows
        /// measured earlier keep their old height.
        /// </summary>
        public int IVRItemHeight
        {
            get { return _ivrItemHeight; }
            set { _ivrItemHeight = value; }
        }

        public int SeperatorHeight
        {
            get { return _seperatorHeight; }
            set { _seperatorHeight = value; }
        }

        /// <summary>
        /// True puts the mood phrase on the name's line instead of a line of its own.
        /// </summary>
        public bool ShowOneLine
        {
            get { return _showOneLine; }
            set { _showOneLine = value; Invalidate(); }
        }

        public string CancelDescription
        {
            get { return _cancelDescription; }
            set { _cancelDescription = value ?? string.Empty; }
        }

        public Image CancelImage
        {
            get { return _cancelImage; }
            set { _cancelImage = value; }
        }

        public Color DisableColor
        {
            get { return _disableColor; }
            set { _disableColor = value; }
        }

        public Color MoodPhraseColor
        {
            get { return _moodPhraseColor; }
            set { _moodPhraseColor = value; }
        }

        public Font MoodPhraseFont
        {
            get { return _moodPhraseFont ?? Font; }
            set { _moodPhraseFont = value; }
        }

        public Font LnkFont
        {
            get { return _lnkFont ?? Font; }
            set { _lnkFont = value; }
        }

        /// <summary>
        /// Runs per item because DrawMode is OwnerDrawVariable; the index check ignores measure
        /// requests for indexes outside the current items.
        /// </summary>
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);
            if (e.Index >= 0 && e.Index < Items.Count)
            {
                e.ItemHeight = Items[e.Index] is IVRListItem ? _ivrItemHeight : Math.Max(1, _seperatorHeight);
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0 || e.Index >= Items.Count)
            {
                return;
            }
            // The whole row is cleared with the back colour, and DrawBackground is never called,
            // so a selected row looks like any other.
            using (SolidBrush back = new SolidBrush(BackColor))
            {
                e.Graphics.FillRectangle(back, e.Bounds);
            }
            IVRListItem item = Items[e.Index] as IVRListItem;
            if (item == null)
            {
                // Any item that isn't an IVRListItem is a separator: a line in the mood phrase
                // colour, inset by RowPadding at each end and centred vertically.
                using (Pen pen = new Pen(_moodPhraseColor, Math.Max(1, _seperatorHeight)))
                {
                    int y = e.Bounds.Top + e.Bounds.Height / 2;
                    e.Graphics.DrawLine(pen, e.Bounds.Left + RowPadding, y, e.Bounds.Right - RowPadding, y);
                }
                return;
            }
            DrawIVRItem(e.Graphics, e.Bounds, item);
        }

        private void DrawIVRItem(Graphics g, Rectangle bounds, IVRListItem item)
        {
            // Rect, ImageRec, CancelButtonRec and NameRec are kept on the item in client
            // coordinates for the mouse handlers and replaced on every paint.
            item.Rect = bounds;
            Color textColor = item.Disable ? _disableColor : ForeColor;
            int imageSize = bounds.Height - 2 * RowPadding;
            item.ImageRec = new Rectangle(bounds.Left + RowPadding, bounds.Top + RowPadding, imageSize, imageSize);
            if (item.Image != null)
            {
                g.DrawImage(item.Image, item.ImageRec);
            }

            // The cancel link sits at the right edge, so the text parts end before it.
            int right = bounds.Right - RowPadding;
            if (item.ShowCancelButton)
            {
                Size linkSize = TextRenderer.MeasureText(g, _cancelDescription, LnkFont);
                int iconWidth = _cancelImage == null ? 0 : _cancelImage.Width + 2;
                // The link is right-aligned and vertically centred; in a 300-pixel row at x 0, a
                // 16-pixel icon (18 with its gap) and 40-pixel text span 236 to 294, and text then
                // ends at 230.
                item.CancelButtonRec = new Rectangle(right - linkSize.Width - iconWidth, bounds.Top + (bounds.Height - linkSize.Height) / 2,
                    linkSize.Width + iconWidth, linkSize.Height);
                if (_cancelImage != null)
                {
                    g.DrawImage(_cancelImage, item.CancelButtonRec.Left, item.CancelButtonRec.Top + (linkSize.Height - _cancelImage.Height) / 2);
                }
                TextRenderer.DrawText(g, _cancelDescription, LnkFont, new Point(item.CancelButtonRec.Left + iconWidth, item.CancelButtonRec.Top), Color.Blue);
                right = item.CancelButtonRec.Left - RowPadding;
            }
            else
            {
                // An empty rectangle contains no point, so a row without the link never raises
                // IVRCancelClick.
                item.CancelButtonRec = Rectangle.Empty;
            }

            // Text starts after the portrait: with RowPadding 6 and an 80-pixel row at x 0, the
            // portrait spans 6 to 74 and text starts at 80.
            int left = item.ImageRec.Right + RowPadding;
            int lineHeight = Font.Height + 2;
            int top = bounds.Top + RowPadding;
            string name = item.Name ?? string.Empty;
            Size nameSize = TextRenderer.MeasureText(g, name, Font);
            // The name's rectangle is only as wide as its text, clipped to the room left and never
            // negative, so clicks right of a short name are not name clicks.
            item.NameRec = new Rectangle(left, top, Math.Min(nameSize.Width, Math.Max(0, right - left)), lineHeight);
            TextRenderer.DrawText(g, name, Font, item.NameRec, textColor, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);

            Rectangle moodRec;
            // In one-line mode the mood phrase fills the rest of the name's line; otherwise it
            // takes the second line and the status line moves to the third.
            if (_showOneLine)
            {
                moodRec = Rectangle.FromLTRB(item.NameRec.Right + RowPadding, top, right, top + lineHeight);
            }
            else
            {
                top += lineHeight;
                moodRec = Rectangle.FromLTRB(left, top, right, top + lineHeight);
            }
            // A name that fills the line leaves a mood rectangle of zero or negative width, and
            // then nothing is drawn.
            if (!string.IsNullOrEmpty(item.MoodePhrase) && moodRec.Width > 0)
            {
                TextRenderer.DrawText(g, item.MoodePhrase, MoodPhraseFont, moodRec, item.Disable ? _disableColor : _moodPhraseColor,
                    TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }

            top += lineHeight;
            // Math.Max keeps the status area from turning negative in a short or narrow row; the
            // status text itself is drawn one line high.
            item.DescriptionRec = Rectangle.FromLTRB(left, top, Math.Max(left, right), Math.Max(top, bounds.Bottom - RowPadding));
            int textLeft = left;
            if (item.DescriptionIcon != null)
            {
                g.DrawImage(item.DescriptionIcon, new Rectangle(left, top, item.DescriptionIcon.Width, item.DescriptionIcon.Height));
                textLeft += item.DescriptionIcon.Width + 2;
            }
            if (!string.IsNullOrEmpty(item.Description))
            {
                TextRenderer.DrawText(g, item.Description, Font, Rectangle.FromLTRB(textLeft, top, Math.Max(textLeft, right), top + lineHeight),
                    item.Disable ? _disableColor : item.DescriptColor, TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            IVRListItem item = ItemAt(e.Location);
            // The hand cursor shows only over the parts that raise events, and only on enabled
            // rows; the status line and separators keep the default cursor.
            bool onLink = item != null && !item.Disable
                && (item.NameRec.Contains(e.Location) || item.ImageRec.Contains(e.Location) || item.CancelButtonRec.Contains(e.Location));
            Cursor = onLink ? Cursors.Hand : Cursors.Default;
        }

        /// <summary>
        /// A disabled row answers no clicks.
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            IVRListItem item = ItemAt(e.Location);
            if (item == null || item.Disable || e.Button != MouseButtons.Left)
            {
                return;
            }
            EventHandler<IVRListItemEventArgs> handler = null;
            // The cancel link is tested first, then the portrait, then the name, so one click
            // raises at most one event.
            if (item.CancelButtonRec.Contains(e.Location))
            {
                handler = IVRCancelClick;
            }
            else if (item.ImageRec.Contains(e.Location))
            {
                handler = IVRImageClick;
            }
            else if (item.NameRec.Contains(e.Location))
            {
                handler = IVRNameClick;
            }
            if (handler != null)
            {
                handler(this, new IVRListItemEventArgs(item));
            }
        }

        private IVRListItem ItemAt(Point pt)
        {
            // IndexFromPoint gives a negative index where no row is hit; for separators the as
            // cast gives null.
            int index = IndexFromPoint(pt);
            if (index < 0 || index >= Items.Count)
            {
                return null;
            }
            return Items[index] as IVRListItem;
        }
    }
}
