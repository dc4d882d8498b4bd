/*
 * Layout hangs on ImageRect, the PortraitSize square centred in the padded bounds; painting, the
 * drop-down arrow's place and all mouse hit tests derive from it. The PortraitSize and Padding
 * setters call EnsureSize before repainting, so the control grows to fit but never shrinks.
 * _overPortrait records whether the last mouse move was inside the square, so PortraitMouseLeave
 * is raised once when the pointer leaves the square or the control. Left clicks inside the square
 * raise PortraitClicked; left clicks right of it open DropDown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.WndlessControls
{
    /// <summary>
    /// Windowless portrait: BackgroundImage fills the control, the portrait is drawn as a
    /// PortraitSize square (ImageRect) centred inside Padding, with a frame and the VIP icon at
    /// its bottom-right corner. Mouse moves, leaves and clicks on the portrait itself raise the
    /// Portrait* events.
    /// </summary>
    public class WndlessPortrait : WndlessPictureBox
    {
        /// <summary>
        /// Frame of the portrait: a grey line with a white one inside, or the grey line alone.
        /// </summary>
        public enum PortraitStyle
        {
            RectBorder,
            RectBorderSingle
        }

        private const int DropDownArrowWidth = 7;
        private PortraitStyle _style = PortraitStyle.RectBorder;
        private ContextMenuStrip _dropDown;
        /// <summary>
        /// Matches the constructor's initial 96 by 96 size, which is exactly what EnsureSize
        /// requires while Padding is empty.
        /// </summary>
        private int _portraitSize = 96;
        private Padding _padding = Padding.Empty;
        private Image _vipIcon;
        private Image _backgroundImage;
        private Cursor _portraitCursor = Cursors.Default;
        private bool _showSecondBorder;
        private bool _overPortrait;

        public event EventHandler PortraitClicked;
        public event EventHandler PortraitMouseMove;
        public event EventHandler PortraitMouseLeave;

        public WndlessPortrait()
        {
            SizeMode = PictureBoxSizeMode.StretchImage;
            Size = new Size(_portraitSize, _portraitSize);
        }

        public Image Portrait
        {
            get { return Image; }
            set { Image = value; }
        }

        /// <summary>
        /// Side of the portrait square; the control grows to hold it and the padding.
        /// </summary>
        public int PortraitSize
        {
            get { return _portraitSize; }
            // For example, PortraitSize 96 with a padding of 4 on each side needs 104 by 104; a
            // larger control is left as it is.
            set { _portraitSize = value; EnsureSize(); Invalidate(); }
        }

        public Padding Padding
        {
            get { return _padding; }
            set { _padding = value; EnsureSize(); Invalidate(); }
        }

        public PortraitStyle Style
        {
            get { return _style; }
            set { _style = value; Invalidate(); }
        }

        /// <summary>
        /// Menu opened from the arrow drawn right of the portrait; null draws no arrow.
        /// </summary>
        public ContextMenuStrip DropDown
        {
            get { return _dropDown; }
            set { _dropDown = value; Invalidate(); }
        }

        /// <summary>
        /// The arrow's place, right of the portrait at mid height, in host coordinates.
        /// </summary>
        private Rectangle DropDownRect
        {
            get
            {
                Rectangle rc = ImageRect;
                // With ImageRect at (10,10,96,96) the arrow box is at x 109, y 10 + (96 - 7) / 2 =
                // 54, 7 by 7.
                return new Rectangle(rc.Right + 3, rc.Top + (rc.Height - DropDownArrowWidth) / 2, DropDownArrowWidth, DropDownArrowWidth);
            }
        }

        public Image VIPIcon
        {
            get { return _vipIcon; }
            set { _vipIcon = value; Invalidate(); }
        }

        public Image BackgroundImage
        {
            get { return _backgroundImage; }
            set { _backgroundImage = value; Invalidate(); }
        }

        /// <summary>
        /// Cursor while the mouse is on the control.
        /// </summary>
        public Cursor PortraitCursor
        {
            get { return _portraitCursor; }
            // Null falls back to the default cursor, and the control's Cursor is updated at once.
            set { _portraitCursor = value ?? Cursors.Default; Cursor = _portraitCursor; }
        }

        /// <summary>
        /// Draws a second, light frame just outside the portrait's frame.
        /// </summary>
        public bool ShowSecondBorder
        {
            get { return _showSecondBorder; }
            set { _showSecondBorder = value; Invalidate(); }
        }

        /// <summary>
        /// Where the portrait is drawn, in host coordinates.
        /// </summary>
        public Rectangle ImageRect
        {
            get
            {
                // Area is clamped to zero size when the padding exceeds the control; the square
                // still keeps PortraitSize and then extends past the area.
                Rectangle area = new Rectangle(Left + _padding.Left, Top + _padding.Top,
                    Math.Max(0, Width - _padding.Horizontal), Math.Max(0, Height - _padding.Vertical));
                // For example, Width 120 with padding 4 and 4 gives an area 112 wide, so the
                // square starts (112 - 96) / 2 = 8 pixels into it.
                return new Rectangle(area.Left + (area.Width - _portraitSize) / 2, area.Top + (area.Height - _portraitSize) / 2,
                    _portraitSize, _portraitSize);
            }
        }

        private void EnsureSize()
        {
            Size need = new Size(_portraitSize + _padding.Horizontal, _portraitSize + _padding.Vertical);
            // Each dimension grows only if it is short; a dimension that is already large enough
            // is kept.
            if (Width < need.Width || Height < need.Height)
                Size = new Size(Math.Max(Width, need.Width), Math.Max(Height, need.Height));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            if (_backgroundImage != null)
                g.DrawImage(_backgroundImage, Bounds);
            Rectangle rc = ImageRect;
            if (Image != null)
            {
                if (Enabled)
                    g.DrawImage(Image, rc);
                else
                    ControlPaint.DrawImageDisabled(g, new Bitmap(Image, rc.Size), rc.X, rc.Y, Color.Transparent);
            }
            // DrawRectangle covers width + 1 pixels, so this frame runs from rc.X - 1 to rc.Right,
            // one pixel outside the portrait.
            Rectangle frame = new Rectangle(rc.X - 1, rc.Y - 1, rc.Width + 1, rc.Height + 1);
            // An empty BorderColor falls back to mid grey.
            using (Pen p = new Pen(BorderColor.IsEmpty ? Color.FromArgb(160, 160, 160) : BorderColor))
                g.DrawRectangle(p, frame);
            if (_style == PortraitStyle.RectBorder)
            {
                // Covers the portrait's outermost pixels, so the half-transparent white line sits
                // just inside the grey frame.
                Rectangle inner = new Rectangle(rc.X, rc.Y, rc.Width - 1, rc.Height - 1);
                using (Pen p = new Pen(Color.FromArgb(128, Color.White)))
                    g.DrawRectangle(p, inner);
            }
            if (_dropDown != null)
            {
                Rectangle a = DropDownRect;
                // Downward triangle whose flat top is 2 pixels below the box top; with width 7 the
                // tip is at (Left + 3, Top + 5).
                Point[] arrow = { new Point(a.Left, a.Top + 2), new Point(a.Right, a.Top + 2), new Point(a.Left + a.Width / 2, a.Top + 2 + a.Width / 2) };
                using (SolidBrush b = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
                    g.FillPolygon(b, arrow);
            }
            if (_showSecondBorder)
            {
                // Frame is inflated after the grey line is drawn, so this white line wraps it one
                // pixel further out.
                frame.Inflate(1, 1);
                using (Pen p = new Pen(Color.White))
                    g.DrawRectangle(p, frame);
            }
            // Drawn last at its own size, aligned to the portrait's bottom-right corner so it
            // overlaps the image and frames.
            if (_vipIcon != null)
                g.DrawImage(_vipIcon, rc.Right - _vipIcon.Width, rc.Bottom - _vipIcon.Height, _vipIcon.Width, _vipIcon.Height);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // PortraitMouseMove fires on every move inside the square, and the flag lets the exit
            // be reported only once.
            bool over = ImageRect.Contains(e.Location);
            if (over)
            {
                _overPortrait = true;
                if (PortraitMouseMove != null)
                    PortraitMouseMove(this, EventArgs.Empty);
            }
            else if (_overPortrait)
            {
                LeavePortrait();
            }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Leaving the control straight from the square still raises PortraitMouseLeave.
            if (_overPortrait)
                LeavePortrait();
        }

        private void LeavePortrait()
        {
            _overPortrait = false;
            if (PortraitMouseLeave != null)
                PortraitMouseLeave(this, EventArgs.Empty);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Base handling runs for every button; only left clicks reach the portrait logic.
            base.OnMouseClick(e);
            if (e.Button != MouseButtons.Left)
                return;
            if (ImageRect.Contains(e.Location))
            {
                if (PortraitClicked != null)
                    PortraitClicked(this, EventArgs.Empty);
            }
            else if (_dropDown != null && Parent != null && e.X >= ImageRect.Right)
            {
                // Any click right of the portrait's right edge, at any height, opens the menu
                // below the portrait's bottom-left corner, relative to Parent.
                _dropDown.Show(Parent, new Point(ImageRect.Left, ImageRect.Bottom));
            }
        }
    }
}
