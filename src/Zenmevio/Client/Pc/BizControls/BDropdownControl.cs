using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// A text area with a drop-down button on its right that opens DropDownMenu under the
    /// control. Subclasses measure (MeasureTextWidth), fit (AdjustTextSize) and draw (PaintText)
    /// their text; the control takes the width of the text and the button, up to the width it
    /// was given (preferredSize). Hover and press show their own border, back colour and image.
    /// </summary>
    public abstract class BDropdownControl : Control
    {
        protected int totalWidth;
        protected Size preferredSize;
        protected int dropDownButtonWidth = 12;

        private Image _dropDownButtonImage;
        private ContextMenuStrip _dropDownMenu;
        private bool _enableDropdownButton = true;
        private Color _mouseOverBackColor = Color.Empty;
        private Color _mouseOverBorderColor = Color.Empty;
        private Image _mouseOverBackgroundImage;
        private Color _mouseDownBackColor = Color.Empty;
        private Color _mouseDownBorderColor = Color.Empty;
        private Image _mouseDownBackgroundImage;
        private string _toolTipText = string.Empty;
        private readonly ToolTip _toolTip = new ToolTip();
        private bool _mouseOver;
        private bool _mouseDown;

        protected BDropdownControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
        }

        #region Properties

        public Image DropDownButtonImage
        {
            get { return _dropDownButtonImage; }
            set
            {
                _dropDownButtonImage = value;
                if (value != null)
                    dropDownButtonWidth = value.Width;
                Invalidate();
            }
        }

        public ContextMenuStrip DropDownMenu
        {
            get { return _dropDownMenu; }
            set { _dropDownMenu = value; }
        }

        [DefaultValue(true)]
        public bool EnableDropdownButton
        {
            get { return _enableDropdownButton; }
            set { _enableDropdownButton = value; Invalidate(); }
        }

        public Color MouseOverBackColor
        {
            get { return _mouseOverBackColor; }
            set { _mouseOverBackColor = value; }
        }

        public Color MouseOverBorderColor
        {
            get { return _mouseOverBorderColor; }
            set { _mouseOverBorderColor = value; }
        }

        public Image MouseOverBackgroundImage
        {
            get { return _mouseOverBackgroundImage; }
            set { _mouseOverBackgroundImage = value; }
        }

        public Color MouseDownBackColor
        {
            get { return _mouseDownBackColor; }
            set { _mouseDownBackColor = value; }
        }

        public Color MouseDownBorderColor
        {
            get { return _mouseDownBorderColor; }
            set { _mouseDownBorderColor = value; }
        }

        public Image MouseDownBackgroundImage
        {
            get { return _mouseDownBackgroundImage; }
            set { _mouseDownBackgroundImage = value; }
        }

        public string ToolTipText
        {
            get { return _toolTipText; }
            set
            {
                _toolTipText = value ?? string.Empty;
                _toolTip.SetToolTip(this, _toolTipText);
            }
        }

        #endregion

        #region Text of the subclass

        /// <summary>Width the text wants, without the button.</summary>
        protected abstract int MeasureTextWidth(Graphics g);

        /// <summary>Fits the text into totalWidth and places it.</summary>
        protected abstract void AdjustTextSize(Graphics g);

        protected abstract void PaintText(Graphics g);

        /// <summary>
        /// The control takes the width of its text and button; false keeps the width it is given.
        /// </summary>
        protected virtual bool AutoFitWidth
        {
            get { return true; }
        }

        /// <summary>
        /// A left press on the text (not on the button); true when the subclass handled it, else
        /// the drop-down menu opens.
        /// </summary>
        protected virtual bool OnTextAreaMouseDown(MouseEventArgs e)
        {
            return false;
        }

        /// <summary>Where the drop-down button is drawn.</summary>
        protected Rectangle DropDownButtonBounds
        {
            get { return new Rectangle(Width - dropDownButtonWidth - 2, 0, dropDownButtonWidth, Height); }
        }

        #endregion

        /// <summary>
        /// The width the control may grow to: the width of its parent's area right of it, or its
        /// own width without a parent.
        /// </summary>
        private Size AvailableSize()
        {
            if (!AutoFitWidth || Parent == null)
                return Size;
            return new Size(Math.Max(dropDownButtonWidth, Parent.ClientSize.Width - Left), Height);
        }

        /// <summary>
        /// Measures the text, fits it and sizes the control to text plus button.
        /// </summary>
        private void LayoutText(Graphics g)
        {
            preferredSize = AvailableSize();
            totalWidth = MeasureTextWidth(g) + (_enableDropdownButton ? dropDownButtonWidth + 4 : 0);
            AdjustTextSize(g);
            if (AutoFitWidth && totalWidth > 0 && Width != totalWidth)
                Width = totalWidth;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            LayoutText(g);
            Rectangle bounds = new Rectangle(0, 0, Width - 1, Height - 1);
            Color back = _mouseDown ? _mouseDownBackColor : (_mouseOver ? _mouseOverBackColor : Color.Empty);
            Image backImage = _mouseDown ? _mouseDownBackgroundImage : (_mouseOver ? _mouseOverBackgroundImage : null);
            Color border = _mouseDown ? _mouseDownBorderColor : (_mouseOver ? _mouseOverBorderColor : Color.Empty);
            if (Enabled && !back.IsEmpty)
            {
                using (Brush brush = new SolidBrush(back))
                    g.FillRectangle(brush, bounds);
            }
            if (Enabled && backImage != null)
                g.DrawImage(backImage, bounds);
            PaintText(g);
            if (_enableDropdownButton)
                PaintDropDownButton(g, DropDownButtonBounds);
            if (Enabled && !border.IsEmpty)
            {
                using (Pen pen = new Pen(border))
                    g.DrawRectangle(pen, bounds);
            }
        }

        private void PaintDropDownButton(Graphics g, Rectangle rect)
        {
            if (_dropDownButtonImage != null)
            {
                g.DrawImage(_dropDownButtonImage, rect.Left + (rect.Width - _dropDownButtonImage.Width) / 2,
                    rect.Top + (rect.Height - _dropDownButtonImage.Height) / 2,
                    _dropDownButtonImage.Width, _dropDownButtonImage.Height);
                return;
            }
            int cx = rect.Left + rect.Width / 2, cy = rect.Top + rect.Height / 2;
            Point[] arrow = { new Point(cx - 3, cy - 1), new Point(cx + 4, cy - 1), new Point(cx, cy + 3) };
            using (Brush brush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
                g.FillPolygon(brush, arrow);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _mouseOver = true;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _mouseOver = false;
            _mouseDown = false;
            Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            _mouseDown = true;
            Invalidate();
            bool onButton = _enableDropdownButton && DropDownButtonBounds.Contains(e.Location);
            if (!onButton && OnTextAreaMouseDown(e))
                return;
            if (_dropDownMenu != null && _enableDropdownButton)
                _dropDownMenu.Show(this, new Point(0, Height));
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _mouseDown = false;
            Invalidate();
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }
    }
}
