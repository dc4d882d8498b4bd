using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.WndlessControls
{
    /// <summary>
    /// A control without a window of its own: it lives in a WndlessControlCollection, which
    /// hands it the host control's paint and mouse events. Bounds and mouse positions are in the
    /// host's client coordinates; ClientRectangle is Bounds less Margin.
    /// </summary>
    public class WndlessControl : IDisposable
    {
        private WndlessControlCollection _owned;
        private Rectangle _bounds = new Rectangle(0, 0, 100, 23);
        private string _text = string.Empty;
        private Font _font;
        private Color _foreColor = SystemColors.ControlText;
        private Color _backColor = Color.Transparent;
        private Color _borderColor = Color.Empty;
        private Cursor _cursor = Cursors.Default;
        private AnchorStyles _anchor = AnchorStyles.Top | AnchorStyles.Left;
        private Padding _margin = Padding.Empty;
        private bool _visible = true;
        private bool _enabled = true;
        private bool _autoSize;
        private bool _mouseDown;
        private bool _mouseHovered;
        private bool _disposed;
        private BorderStyle _borderStyle = BorderStyle.None;
        private string _toolTipText;
        private bool _tooltipShowAlways;
        private static ToolTip s_toolTip;

        public event EventHandler Click;
        public event MouseEventHandler MouseClick;
        public event MouseEventHandler MouseMove;
        public event EventHandler MouseEnter;
        public event EventHandler MouseLeave;
        public event EventHandler MouseHover;
        public event EventHandler Disposed;

        public string Name { get; set; }

        public object Tag { get; set; }

        /// <summary>
        /// The collection that hosts this control; set by WndlessControlCollection.Add.
        /// </summary>
        public WndlessControlCollection OwnedCollection
        {
            get { return _owned; }
            internal set { _owned = value; }
        }

        /// <summary>
        /// The host control, or null before the control is added.
        /// </summary>
        public Control Parent
        {
            get { return _owned == null ? null : _owned.OwnerControl; }
        }

        public virtual string Text
        {
            get { return _text; }
            set
            {
                value = value ?? string.Empty;
                if (_text == value)
                    return;
                _text = value;
                if (_autoSize)
                    DoAutoSize(false);
                Invalidate();
            }
        }

        /// <summary>
        /// The font; the host's font (or the default font) until one is set.
        /// </summary>
        public virtual Font Font
        {
            get
            {
                if (_font != null)
                    return _font;
                return Parent != null ? Parent.Font : Control.DefaultFont;
            }
            set
            {
                _font = value;
                if (_autoSize)
                    DoAutoSize(false);
                Invalidate();
            }
        }

        public virtual Color ForeColor
        {
            get { return _foreColor; }
            set { _foreColor = value; Invalidate(); }
        }

        public virtual Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; Invalidate(); }
        }

        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Invalidate(); }
        }

        /// <summary>
        /// Border drawn on Bounds after the content: FixedSingle in BorderColor (black when empty).
        /// Only a change repaints, as a control's BorderStyle does (painting code sets it too).
        /// </summary>
        public BorderStyle BorderStyle
        {
            get { return _borderStyle; }
            set { if (_borderStyle != value) { _borderStyle = value; Invalidate(); } }
        }

        /// <summary>
        /// Tool tip shown on the host while the mouse rests on the control.
        /// </summary>
        public string ToolTipText
        {
            get { return _toolTipText; }
            set { _toolTipText = value; }
        }

        /// <summary>
        /// Shows the tool tip even when the host's form is not active.
        /// </summary>
        public bool TooltipShowAlways
        {
            get { return _tooltipShowAlways; }
            set { _tooltipShowAlways = value; }
        }

        public Cursor Cursor
        {
            get { return _cursor; }
            set { _cursor = value ?? Cursors.Default; }
        }

        public AnchorStyles Anchor
        {
            get { return _anchor; }
            set { _anchor = value; }
        }

        public Padding Margin
        {
            get { return _margin; }
            set
            {
                _margin = value;
                if (_autoSize)
                    DoAutoSize(false);
                Invalidate();
            }
        }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value)
                    return;
                _visible = value;
                ForceInvalidate();
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                Invalidate();
            }
        }

        /// <summary>
        /// When set, the control takes PreferredClientSize plus its Margin.
        /// </summary>
        public virtual bool AutoSize
        {
            get { return _autoSize; }
            set
            {
                _autoSize = value;
                if (value)
                    DoAutoSize(true);
            }
        }

        public bool IsDisposed
        {
            get { return _disposed; }
        }

        /// <summary>
        /// True while the left button is held down on the control.
        /// </summary>
        public bool MouseDown
        {
            get { return _mouseDown; }
        }

        /// <summary>
        /// True while the mouse is over the control.
        /// </summary>
        public bool MouseHovered
        {
            get { return _mouseHovered; }
        }

        #region bounds
        public Rectangle Bounds
        {
            get { return _bounds; }
            set { SetBounds(value.X, value.Y, value.Width, value.Height, BoundsSpecified.All); }
        }

        public Point Location
        {
            get { return _bounds.Location; }
            set { SetBounds(value.X, value.Y, 0, 0, BoundsSpecified.Location); }
        }

        public Size Size
        {
            get { return _bounds.Size; }
            set { SetBounds(0, 0, value.Width, value.Height, BoundsSpecified.Size); }
        }

        public int Left
        {
            get { return _bounds.Left; }
            set { SetBounds(value, 0, 0, 0, BoundsSpecified.X); }
        }

        public int Top
        {
            get { return _bounds.Top; }
            set { SetBounds(0, value, 0, 0, BoundsSpecified.Y); }
        }

        public int Width
        {
            get { return _bounds.Width; }
            set { SetBounds(0, 0, value, 0, BoundsSpecified.Width); }
        }

        public int Height
        {
            get { return _bounds.Height; }
            set { SetBounds(0, 0, 0, value, BoundsSpecified.Height); }
        }

        public int Right
        {
            get { return _bounds.Right; }
        }

        public int Bottom
        {
            get { return _bounds.Bottom; }
        }

        /// <summary>
        /// The area inside the margin, in host coordinates.
        /// </summary>
        public Rectangle ClientRectangle
        {
            get
            {
                return new Rectangle(_bounds.Left + _margin.Left, _bounds.Top + _margin.Top,
                    Math.Max(0, _bounds.Width - _margin.Horizontal), Math.Max(0, _bounds.Height - _margin.Vertical));
            }
        }

        public void SetBounds(int x, int y, int width, int height)
        {
            SetBounds(x, y, width, height, BoundsSpecified.All);
        }

        public void SetBounds(int x, int y, int width, int height, BoundsSpecified specified)
        {
            Rectangle rc = _bounds;
            if ((specified & BoundsSpecified.X) != 0) rc.X = x;
            if ((specified & BoundsSpecified.Y) != 0) rc.Y = y;
            if ((specified & BoundsSpecified.Width) != 0) rc.Width = width;
            if ((specified & BoundsSpecified.Height) != 0) rc.Height = height;
            if (rc == _bounds)
                return;
            Rectangle old = _bounds;
            _bounds = rc;
            OnBoundsChanged(EventArgs.Empty);
            // Both the old and the new place are repainted.
            if (_owned != null)
            {
                _owned.SuspendInvalidate();
                try
                {
                    if (_visible)
                    {
                        _owned.Invalidate(old);
                        _owned.Invalidate(_bounds);
                    }
                }
                finally
                {
                    _owned.ResumeInvalidate();
                }
            }
        }

        /// <summary>
        /// Called after Bounds changed, before the host repaints.
        /// </summary>
        protected virtual void OnBoundsChanged(EventArgs e)
        {
        }

        /// <summary>
        /// The size the content needs, without the margin.
        /// </summary>
        public virtual Size PreferredClientSize
        {
            get
            {
                if (string.IsNullOrEmpty(Text))
                    return Size.Empty;
                return TextRenderer.MeasureText(Text, Font);
            }
        }

        /// <summary>
        /// Sizes the control to PreferredClientSize plus the margin, when AutoSize is on.
        /// </summary>
        protected void DoAutoSize(bool invalidate)
        {
            if (!_autoSize)
                return;
            Size sz = PreferredClientSize;
            Size = new Size(sz.Width + _margin.Horizontal, sz.Height + _margin.Vertical);
            if (invalidate)
                Invalidate();
        }

        internal void InnerDoAutoSize(bool invalidate)
        {
            DoAutoSize(invalidate);
        }
        #endregion

        #region paint
        /// <summary>
        /// Repaints the control's place in the host.
        /// </summary>
        public void Invalidate()
        {
            if (_visible)
                ForceInvalidate();
        }

        /// <summary>
        /// Repaints a part of the host, given in host coordinates.
        /// </summary>
        public void Invalidate(Rectangle rc)
        {
            if (_visible && _owned != null)
                _owned.Invalidate(rc);
        }

        /// <summary>
        /// Repaints the control's place in the host at once.
        /// </summary>
        public void UpdateAll()
        {
            ForceInvalidate();
            if (Parent != null && Parent.IsHandleCreated)
                Parent.Update();
        }

        private void ForceInvalidate()
        {
            if (_owned != null)
                _owned.Invalidate(_bounds);
        }

        /// <summary>
        /// Whether entering or leaving with the mouse changes the look, so the control must
        /// repaint then.
        /// </summary>
        protected virtual bool DoInvalidateWhenHover
        {
            get { return false; }
        }

        internal void InnerDraw(PaintEventArgs e)
        {
            if (!e.ClipRectangle.IntersectsWith(_bounds))
                return;
            if (_backColor.A > 0)
            {
                using (SolidBrush b = new SolidBrush(_backColor))
                    e.Graphics.FillRectangle(b, _bounds);
            }
            OnPaint(e);
            if (_borderStyle == BorderStyle.FixedSingle)
                ControlPaint.DrawBorder(e.Graphics, _bounds, _borderColor.IsEmpty ? Color.Black : _borderColor, ButtonBorderStyle.Solid);
            else if (_borderStyle == BorderStyle.Fixed3D)
                ControlPaint.DrawBorder3D(e.Graphics, _bounds, Border3DStyle.Sunken);
        }

        protected virtual void OnPaint(PaintEventArgs e)
        {
        }
        #endregion

        #region mouse
        internal bool InnerHitTest(Point pt)
        {
            return HitTest(pt);
        }

        /// <summary>
        /// Whether a host point falls on the control.
        /// </summary>
        protected virtual bool HitTest(Point pt)
        {
            return _bounds.Contains(pt);
        }

        internal void SetIsDown(bool down)
        {
            if (_mouseDown == down)
                return;
            _mouseDown = down;
            if (DoInvalidateWhenHover)
                Invalidate();
        }

        internal void SetIsHover(bool hover)
        {
            if (_mouseHovered == hover)
                return;
            _mouseHovered = hover;
            if (DoInvalidateWhenHover)
                Invalidate();
        }

        internal void InnerDoMouseEnter(EventArgs e) { OnMouseEnter(e); }
        internal void InnerDoMouseLeave(EventArgs e)
        {
            if (s_toolTip != null && Parent != null && !string.IsNullOrEmpty(_toolTipText))
                s_toolTip.SetToolTip(Parent, null);
            OnMouseLeave(e);
        }

        internal void InnerDoMouseHover(EventArgs e)
        {
            if (Parent != null && !string.IsNullOrEmpty(_toolTipText))
            {
                if (s_toolTip == null)
                    s_toolTip = new ToolTip();
                s_toolTip.ShowAlways = _tooltipShowAlways;
                s_toolTip.SetToolTip(Parent, _toolTipText);
            }
            OnMouseHover(e);
        }
        internal void InnerDoMouseMove(MouseEventArgs e) { OnMouseMove(e); }
        internal void InnerDoMouseClick(MouseEventArgs e) { OnMouseClick(e); }

        protected virtual void OnMouseEnter(EventArgs e)
        {
            if (MouseEnter != null) MouseEnter(this, e);
        }

        protected virtual void OnMouseLeave(EventArgs e)
        {
            if (MouseLeave != null) MouseLeave(this, e);
        }

        protected virtual void OnMouseHover(EventArgs e)
        {
            if (MouseHover != null) MouseHover(this, e);
        }

        protected virtual void OnMouseMove(MouseEventArgs e)
        {
            if (MouseMove != null) MouseMove(this, e);
        }

        /// <summary>
        /// Raises MouseClick, and Click for the left button.
        /// </summary>
        protected virtual void OnMouseClick(MouseEventArgs e)
        {
            if (MouseClick != null) MouseClick(this, e);
            if (e.Button == MouseButtons.Left)
                OnClick(e);
        }

        protected virtual void OnClick(EventArgs e)
        {
            if (Click != null) Click(this, e);
        }

        /// <summary>
        /// Raises Click as a left click would.
        /// </summary>
        public void PerformClick()
        {
            if (_enabled && _visible)
                OnClick(EventArgs.Empty);
        }
        #endregion

        public virtual void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            if (Disposed != null)
                Disposed(this, EventArgs.Empty);
        }
    }
}
