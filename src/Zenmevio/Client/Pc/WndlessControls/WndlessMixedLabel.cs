/*
 * Extends the windowless label with a drop-down button at its right end. ButtonRectangle is the
 * one source of the button's place. PreferredClientSize adds the button's size, OnPaint ends the
 * text area at its left edge, and OnMouseClick tests the click point against it to choose which
 * event to raise. OnPaint underlines the text while MouseHovered is true.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.WndlessControls
{
    /// <summary>
    /// Windowless label with a drop-down button at its right end (ButtonRectangle). A click on
    /// the text raises LabelClick, a click on the button DropDownIconClick; both raise Click too.
    /// </summary>
    public class WndlessMixedLabel : WndlessLabel
    {
        /// <summary>
        /// The width of the default arrow button, and the cap on its height, when no DropDownImage
        /// is set.
        /// </summary>
        public const int DefaultButtonWidth = 12;

        private Image _dropDownImage;

        public event EventHandler LabelClick;
        public event EventHandler DropDownIconClick;

        public WndlessMixedLabel()
        {
            Cursor = Cursors.Hand;
            AutoSize = true;
        }

        /// <summary>
        /// The host control, where a label can put a real control over itself.
        /// </summary>
        public Control OwnerControl
        {
            get { return Parent; }
        }

        /// <summary>
        /// Picture of the drop-down button; without one a small arrow is drawn.
        /// </summary>
        public Image DropDownImage
        {
            get { return _dropDownImage; }
            set
            {
                _dropDownImage = value;
                // The button's size follows the image, so DoAutoSize is called before the repaint.
                DoAutoSize(true);
                Invalidate();
            }
        }

        /// <summary>
        /// The drop-down button's place at the right end, in host coordinates.
        /// </summary>
        public Rectangle ButtonRectangle
        {
            get
            {
                // With no image, the button is DefaultButtonWidth wide and at most that tall,
                // centred vertically: a Height of 20 gives a 12x12 button at Top + 4.
                int w = _dropDownImage != null ? _dropDownImage.Width : DefaultButtonWidth;
                int h = _dropDownImage != null ? _dropDownImage.Height : Math.Min(Height, DefaultButtonWidth);
                return new Rectangle(Right - w, Top + (Height - h) / 2, w, h);
            }
        }

        public override Size PreferredClientSize
        {
            get
            {
                // The width grows by the button's width, and the height is at least the button's
                // height. With Height 20 and text of 50x14, the result is 62x14.
                Size sz = base.PreferredClientSize;
                Rectangle br = ButtonRectangle;
                sz.Width += br.Width;
                if (sz.Height < br.Height)
                    sz.Height = br.Height;
                return sz;
            }
        }

        protected override bool DoInvalidateWhenHover
        {
            get { return true; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle br = ButtonRectangle;
            Rectangle rc = ClientRectangle;
            // The text area ends at the button's left edge. Math.Max keeps the width from going
            // negative when the button starts left of the client area.
            rc.Width = Math.Max(0, br.Left - rc.Left);
            if (Text.Length > 0)
            {
                // An underlined font is created only while hovered. The finally block disposes it
                // only when it was made here, never the control's own Font.
                Font font = MouseHovered ? new Font(Font, FontStyle.Underline) : Font;
                try
                {
                    // EndEllipsis and VerticalCenter are added whatever AutoEllipsis and TextAlign
                    // say.
                    TextRenderer.DrawText(e.Graphics, Text, font, rc, Enabled ? ForeColor : SystemColors.GrayText,
                        TextFormat | TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
                }
                finally
                {
                    if (font != Font)
                        font.Dispose();
                }
            }
            if (_dropDownImage != null)
            {
                e.Graphics.DrawImage(_dropDownImage, br.Left, br.Top, br.Width, br.Height);
            }
            else
            {
                // The default arrow is a downward triangle about the button's centre, 7 pixels
                // wide and 4 tall.
                int cx = br.Left + br.Width / 2;
                int cy = br.Top + br.Height / 2;
                Point[] arrow = { new Point(cx - 3, cy - 1), new Point(cx + 4, cy - 1), new Point(cx, cy + 3) };
                using (SolidBrush b = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
                    e.Graphics.FillPolygon(b, arrow);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Only the left button chooses between the two specific events; any other button goes
            // straight to the base handler.
            if (e.Button == MouseButtons.Left)
            {
                // A point inside the button raises DropDownIconClick; every other point raises
                // LabelClick.
                if (ButtonRectangle.Contains(e.Location))
                    OnDropDownIconClick(EventArgs.Empty);
                else
                    OnLabelClick(EventArgs.Empty);
            }
            // The base handler runs for every mouse button, after the specific event.
            base.OnMouseClick(e);
        }

        protected virtual void OnLabelClick(EventArgs e)
        {
            if (LabelClick != null)
                LabelClick(this, e);
        }

        protected virtual void OnDropDownIconClick(EventArgs e)
        {
            if (DropDownIconClick != null)
                DropDownIconClick(this, e);
        }
    }
}
