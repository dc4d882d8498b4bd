/*
 * Draws a label that has no window handle of its own. Plain Text goes to TextRenderer with flags
 * built from TextAlign and AutoEllipsis. When Items is not empty, Text is ignored: each item is
 * measured with MeasureItem and drawn left to right, from its start x to the right edge.
 * PreferredClientSize uses the same MeasureItem, so the measured width and the painted advance
 * agree. Setting TextAlign or AutoEllipsis invalidates the label, so the next paint uses the new
 * flags.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.WndlessControls
{
    /// <summary>
    /// Windowless label. It draws Text, or, when Items holds any, the items one after another,
    /// each in its own colour and font where it has one. It sizes itself to its text unless
    /// AutoSize is turned off (as WndlessGroupLabel does).
    /// </summary>
    public class WndlessLabel : WndlessControl
    {
        private LabelExItemCollection _items;
        private ContentAlignment _textAlign = ContentAlignment.TopLeft;
        private bool _autoEllipsis;

        public WndlessLabel()
        {
            // _items is created once here and never replaced, so Items is never null.
            _items = new LabelExItemCollection(this);
            AutoSize = true;
        }

        public LabelExItemCollection Items
        {
            get { return _items; }
        }

        /// <summary>
        /// Ends text that does not fit with an ellipsis.
        /// </summary>
        public bool AutoEllipsis
        {
            get { return _autoEllipsis; }
            set { _autoEllipsis = value; Invalidate(); }
        }

        public ContentAlignment TextAlign
        {
            get { return _textAlign; }
            set { _textAlign = value; Invalidate(); }
        }

        /// <summary>
        /// The TextRenderer flags for TextAlign and AutoEllipsis, on one line.
        /// </summary>
        protected TextFormatFlags TextFormat
        {
            get
            {
                // SingleLine keeps the text on one line, and NoPrefix draws "&" literally instead
                // of reading it as a mnemonic marker.
                TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.NoPrefix;
                if (_autoEllipsis)
                    flags |= TextFormatFlags.EndEllipsis;
                // TopLeft has no case: no alignment flag is added for it, and TextRenderer reads
                // that as top and left.
                switch (_textAlign)
                {
                    case ContentAlignment.TopCenter: flags |= TextFormatFlags.HorizontalCenter; break;
                    case ContentAlignment.TopRight: flags |= TextFormatFlags.Right; break;
                    case ContentAlignment.MiddleLeft: flags |= TextFormatFlags.VerticalCenter; break;
                    case ContentAlignment.MiddleCenter: flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter; break;
                    case ContentAlignment.MiddleRight: flags |= TextFormatFlags.VerticalCenter | TextFormatFlags.Right; break;
                    case ContentAlignment.BottomLeft: flags |= TextFormatFlags.Bottom; break;
                    case ContentAlignment.BottomCenter: flags |= TextFormatFlags.Bottom | TextFormatFlags.HorizontalCenter; break;
                    case ContentAlignment.BottomRight: flags |= TextFormatFlags.Bottom | TextFormatFlags.Right; break;
                }
                return flags;
            }
        }

        public override Size PreferredClientSize
        {
            get
            {
                // With no items the size comes from the base class. Otherwise the widths add up
                // and the height is the tallest item's: items of 40x15 and 25x18 give 65x18.
                if (_items.Count == 0)
                    return base.PreferredClientSize;
                int cx = 0, cy = 0;
                foreach (LabelExItem item in _items)
                {
                    Size sz = MeasureItem(item);
                    cx += sz.Width;
                    if (sz.Height > cy)
                        cy = sz.Height;
                }
                return new Size(cx, cy);
            }
        }

        private Size MeasureItem(LabelExItem item)
        {
            // Null or empty text measures as 0x0, so such an item takes no width and does not
            // raise the height.
            if (string.IsNullOrEmpty(item.Text))
                return Size.Empty;
            // The unbounded proposed size keeps the measurement from wrapping. NoPadding matches
            // the flags OnPaint draws items with, and an item with no font falls back to the
            // label's Font.
            return TextRenderer.MeasureText(item.Text, item.Font ?? Font, new Size(int.MaxValue, int.MaxValue),
                TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rc = ClientRectangle;
            if (_items.Count == 0)
            {
                // Empty Text draws nothing at all.
                if (Text.Length > 0)
                {
                    // A disabled label is drawn by ControlPaint in the disabled style against
                    // BackColor, with the same format flags.
                    if (Enabled)
                        TextRenderer.DrawText(e.Graphics, Text, Font, rc, ForeColor, TextFormat);
                    else
                        ControlPaint.DrawStringDisabled(e.Graphics, Text, Font, BackColor, rc, TextFormat);
                }
                return;
            }
            int x = rc.Left;
            foreach (LabelExItem item in _items)
            {
                Size sz = MeasureItem(item);
                // Once x reaches the right edge no room is left, so the remaining items are not
                // drawn.
                if (x >= rc.Right)
                    break;
                // A disabled label draws every item in GrayText. An item whose ForeColor is
                // Transparent or empty takes the label's ForeColor.
                Color clr = !Enabled ? SystemColors.GrayText
                    : item.ForeColor == Color.Transparent || item.ForeColor.IsEmpty ? ForeColor : item.ForeColor;
                // Each item gets the space from its start to the right edge, so the last visible
                // item is cut with an ellipsis. Items ignore TextAlign and sit at the top of the
                // client area.
                Rectangle rcItem = new Rectangle(x, rc.Top, rc.Right - x, rc.Height);
                TextRenderer.DrawText(e.Graphics, item.Text, item.Font ?? Font, rcItem, clr,
                    TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
                // The advance is the measured width, so the next item starts where this one ends
                // untruncated.
                x += sz.Width;
            }
        }
    }
}
