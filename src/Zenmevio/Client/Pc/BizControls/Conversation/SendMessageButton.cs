/*
 * Paints a split send button itself and turns raw mouse input into either a ButtonClick event or a
 * drop-down menu. OnMouseDown uses ArrowBounds to decide whether a left press opens DropDownMenu
 * or starts a press on the main part. OnMouseUp raises ButtonClick only when that press ends
 * inside the main part and the button does not look disabled. The mouse handlers share _hover and
 * _pressed with OnPaint, which lightens the fill and shifts the text while they are set. Every
 * appearance setter invalidates, so a change shows on the next paint.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls.Conversation
{
    /// <summary>
    /// The send button of a chat window: a split button whose main part raises ButtonClick and
    /// whose arrow part (shown when DropDownMenu is set) opens the send-type menu. Disabled
    /// greys the button out and stops ButtonClick while the menu still opens (the input box is
    /// empty, but the send type can be chosen).
    /// </summary>
    public class SendMessageButton : Control
    {
        /// <summary>
        /// Width in pixels of the arrow strip at the right edge; both ArrowBounds and the text area
        /// in OnPaint depend on it.
        /// </summary>
        private const int ArrowWidth = 16;

        public event EventHandler ButtonClick;

        /// <summary>
        /// Combined with the inherited Enabled in LooksDisabled, so either one greys the button
        /// out.
        /// </summary>
        private bool _disabled;
        private Color _borderColor = SystemColors.ControlDark;
        private Color _disabledBackgroudColor = SystemColors.Control;
        private Color _disabledBorderColor = Color.Gray;
        private Color _disabledForeColor = Color.Gray;
        private Image _disabledBackgroundImage;
        private Image _dropDownButtonImage;
        private Image _disabledDropDownButtonImage;
        private ContextMenuStrip _dropDownMenu;
        private string _toolTipText = string.Empty;
        /// <summary>
        /// One ToolTip per button, bound to this control whenever ToolTipText is assigned.
        /// </summary>
        private readonly ToolTip _toolTip = new ToolTip();
        /// <summary>
        /// Set while the pointer is over the control and cleared on leave; OnPaint reads it for the
        /// lighter hover fill.
        /// </summary>
        private bool _hover;
        /// <summary>
        /// Set only by a left press on the main part, and cleared on every mouse-up and on leave; a
        /// click needs it still set at release.
        /// </summary>
        private bool _pressed;

        public SendMessageButton()
        {
            // UserPaint with double buffering makes OnPaint draw every pixel without flicker, and
            // ResizeRedraw repaints on resize because the arrow position depends on Width.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint
                | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        }

        #region Properties

        /// <summary>Looks disabled and sends nothing; the menu still opens.</summary>
        public bool Disabled
        {
            get { return _disabled; }
            set { _disabled = value; Invalidate(); }
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Invalidate(); }
        }

        public Color DisabledBackgroudColor
        {
            get { return _disabledBackgroudColor; }
            set { _disabledBackgroudColor = value; Invalidate(); }
        }

        public Color DisabledBorderColor
        {
            get { return _disabledBorderColor; }
            set { _disabledBorderColor = value; Invalidate(); }
        }

        public Color DisabledForeColor
        {
            get { return _disabledForeColor; }
            set { _disabledForeColor = value; Invalidate(); }
        }

        public Image DisabledBackgroundImage
        {
            get { return _disabledBackgroundImage; }
            set { _disabledBackgroundImage = value; Invalidate(); }
        }

        public Image DropDownButtonImage
        {
            get { return _dropDownButtonImage; }
            set { _dropDownButtonImage = value; Invalidate(); }
        }

        public Image DisabledDropDownButtonImage
        {
            get { return _disabledDropDownButtonImage; }
            set { _disabledDropDownButtonImage = value; Invalidate(); }
        }

        public ContextMenuStrip DropDownMenu
        {
            get { return _dropDownMenu; }
            set { _dropDownMenu = value; Invalidate(); }
        }

        public string ToolTipText
        {
            get { return _toolTipText; }
            set
            {
                // Null is stored as empty, so the getter never returns null.
                _toolTipText = value ?? string.Empty;
                _toolTip.SetToolTip(this, _toolTipText);
            }
        }

        private bool LooksDisabled
        {
            // Painting and the click check both go by this, not by _disabled alone.
            get { return _disabled || !Enabled; }
        }

        /// <summary>The arrow part; empty without a menu.</summary>
        private Rectangle ArrowBounds
        {
            // For a 60x24 button this gives X 44, width 16 and full height. Rectangle.Empty
            // contains no point, so without a menu the whole button is the main part.
            get { return _dropDownMenu == null ? Rectangle.Empty : new Rectangle(Width - ArrowWidth, 0, ArrowWidth, Height); }
        }

        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            // One pixel narrower and shorter than the client area, because DrawRectangle draws its
            // outline on the right and bottom coordinates inclusively; at full size those edges
            // would fall outside the control.
            Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
            // The disabled image replaces BackgroundImage only when one is set; otherwise the
            // normal image is drawn even while the button looks disabled.
            Image background = LooksDisabled && _disabledBackgroundImage != null ? _disabledBackgroundImage : BackgroundImage;
            if (background != null)
                g.DrawImage(background, new Rectangle(0, 0, Width, Height));
            else
            {
                Color back = LooksDisabled ? _disabledBackgroudColor : BackColor;
                // Hover and press lighten the fill only when the button is enabled and no
                // background image is drawn.
                if (!LooksDisabled && (_hover || _pressed))
                    back = ControlPaint.Light(back);
                using (Brush brush = new SolidBrush(back))
                    g.FillRectangle(brush, bounds);
            }
            using (Pen pen = new Pen(LooksDisabled ? _disabledBorderColor : _borderColor))
                g.DrawRectangle(pen, bounds);

            Rectangle arrow = ArrowBounds;
            // The text is centred in the part left of the arrow; with no menu the arrow width is 0
            // and the text spans the whole button.
            Rectangle textBounds = new Rectangle(0, 0, Width - arrow.Width, Height);
            // A one-pixel shift down and right gives the pressed look.
            if (_pressed && !LooksDisabled)
                textBounds.Offset(1, 1);
            TextRenderer.DrawText(g, Text, Font, textBounds, LooksDisabled ? _disabledForeColor : ForeColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            if (arrow.IsEmpty)
                return;
            using (Pen pen = new Pen(LooksDisabled ? _disabledBorderColor : _borderColor))
                g.DrawLine(pen, arrow.Left, 3, arrow.Left, Height - 4);
            Image glyph = LooksDisabled && _disabledDropDownButtonImage != null ? _disabledDropDownButtonImage : _dropDownButtonImage;
            if (glyph != null)
            {
                // Centres the glyph in the 16-pixel strip; an 8x4 glyph on a 24-pixel-high button
                // lands at arrow.Left + 4, y 10.
                g.DrawImage(glyph, arrow.Left + (arrow.Width - glyph.Width) / 2, (Height - glyph.Height) / 2, glyph.Width, glyph.Height);
                return;
            }
            // Without a glyph, a small downward triangle is filled around the centre of the arrow
            // strip in the text colour.
            int cx = arrow.Left + arrow.Width / 2, cy = Height / 2;
            using (Brush brush = new SolidBrush(LooksDisabled ? _disabledForeColor : ForeColor))
                g.FillPolygon(brush, new Point[] { new Point(cx - 3, cy - 1), new Point(cx + 4, cy - 1), new Point(cx, cy + 3) });
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _hover = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _hover = false;
            // Leaving cancels a pending press, so a release outside the control never clicks.
            _pressed = false;
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            // The arrow opens the menu even when the button looks disabled, because only the click
            // path checks LooksDisabled; a non-empty ArrowBounds guarantees _dropDownMenu is set.
            if (ArrowBounds.Contains(e.Location))
            {
                // The menu is placed at the button's bottom-left corner, given in this control's
                // client coordinates.
                _dropDownMenu.Show(this, new Point(0, Height));
                return;
            }
            _pressed = true;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // A click needs a press that began on the main part and a release that is still inside
            // the control and not on the arrow.
            bool click = _pressed && ClientRectangle.Contains(e.Location) && !ArrowBounds.Contains(e.Location);
            _pressed = false;
            Invalidate();
            // The state is reset before the event is raised, so a handler that throws leaves no
            // pressed state behind.
            if (click && !LooksDisabled && ButtonClick != null)
                ButtonClick(this, EventArgs.Empty);
        }
    }
}
