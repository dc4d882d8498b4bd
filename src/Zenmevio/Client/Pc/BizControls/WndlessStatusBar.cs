/*
 * Draws a clickable status line in the client area: an optional logo at the left edge, then rich
 * text, red with a 9-point font by default. Painting records how wide the text came out, and that
 * width fixes the clickable region. Mouse moves over the region set the parent form's cursor to
 * Cursor, and a mouse down there raises Click. Link only stores a value.
 */
using System;
using System.Windows.Forms;
using Drawing = System.Drawing;

namespace Zenmevio.Client.Pc.BizControls
{
    public class WndlessStatusBar:XFormWndlessLabel
    {
        private string _link;
        private Cursor _cursor = Cursors.Hand;
        private Drawing.Image _logo;
        /// <summary>
        /// Width of the last painted text in pixels. It is 0 until the first paint, so before then
        /// only a thin strip near Left counts as the item.
        /// </summary>
        int _textLength;
        public WndlessStatusBar(string text)
            : base(text)
        {
            ForeColor = Drawing.Color.Red;
            TextFont = new Drawing.Font("宋体", 9);
        }
        public string Link
        {
            get
            {
                return _link;
            }
            set
            {
                _link = value;
            }
        }
        public Cursor Cursor
        {
            get
            {
                return _cursor;
            }
            set
            {
                _cursor = value;
            }
        }
        public Drawing.Image Logo
        {
            get
            {
                return _logo;
            }
            set
            {
                _logo = value;
            }
        }
        public override void OnPaint(Drawing.Graphics g, Drawing.Rectangle clipRectangle)
        {
            if (!Visible)
                return;
            if (NonClientArea)
                return;
            Drawing.Rectangle rect = Rectangle;
            if (clipRectangle.IntersectsWith(rect))
            {
                if (_logo != null)
                {
                    // The logo is drawn square, Height by Height, 3 pixels in from the left. For
                    // example, with X = 10 and Height = 16, the logo covers 13 to 29 and the text
                    // starts at 32.
                    g.DrawImage(_logo, Location.X + 3, Location.Y, Height, Height);
                    rect.X = Location.X + 6 + Height ;
                    // Narrows the text rectangle so its right edge stays where the control ends.
                    rect.Width = Rectangle.Right - rect.Left;
                }

                Drawing.Size size = PaintText(g, rect);
                _textLength = size.Width;
            }
        }
        public override bool OnMouseMove(MouseEventArgs e)
        {
            if (!Visible)
                return false;
            if (isItem(e.Location))
            {
                _parent.Cursor = _cursor;
            }
            else
            {
                _parent.Cursor = Cursors.Default;
            }
            return true;
        }

        /// <summary>
        /// Tests only the X coordinate. For example, Left 10, Padding.Left 2 and a text width of 80
        /// make 12 to 92 clickable.
        /// </summary>
        bool isItem(Drawing.Point pt)
        {
            int right = Left + _textLength;
            if (pt.X >= (Left + Padding.Left))
            {
                if (pt.X <= (right + Padding.Left))
                {
                    return true;
                }
            }
            if (_logo != null)
            {
                // With a logo, the strip from Left to Left + Height is clickable as well.
                if (pt.X >= Left && pt.X <= Left + Height)
                {
                    return true;
                }
            }
            return false;
        }

        public override bool OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            if (!Visible)
                return false;
            if (isItem(e.Location))
            {
                this.RaiseClick(_parent, e);
                return true;
            }
            return false;
        }
        public override void OnMouseLeave(EventArgs e)
        {
            // Restores the form's default cursor, whatever the move handler set.
            _parent.Cursor = Cursors.Default;
        }
    }
}
