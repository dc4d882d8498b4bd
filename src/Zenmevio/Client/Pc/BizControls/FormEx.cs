using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.IMForm;
using Zenmevio.Client.Pc.Theme;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Skinned window without a system frame. The title bar (icon, caption, minimize, maximize and
    /// close box), the borders and the hemline under the client area are drawn by the form itself
    /// from the XImFormStyle of its XFormStyle, and its windowless elements are kept by
    /// _wndlessCtrlMgr. Moving by the title bar and sizing by the borders are done here too.
    /// </summary>
    public class FormEx : Form
    {
        private const int DefaultTitleHeight = 28;
        private const int DefaultHemlineHeight = 43;
        private const int DefaultBorder = 4;
        private const int ResizeGrip = 4;

        private static readonly Dictionary<XFormStyle, XImFormStyle> _styles = new Dictionary<XFormStyle, XImFormStyle>();

        protected WndlessControlManager _wndlessCtrlMgr;
        protected formCaptionIcon _iconImage;
        protected XFormWndlessLabel _captionLabel;
        protected WndlessImage _TitleImage;
        protected WndlessBoxButton _minButton;
        protected WndlessBoxButton _maxButton;
        protected WndlessBoxButton _closeButton;
        protected StickyWindowHelper _stickyWindow;

        protected int _leftBorderWidth = DefaultBorder;
        protected int _rightBorderWidth = DefaultBorder;
        protected int _topBorderHeight = DefaultBorder;
        protected int _bottomBorderHeight = DefaultBorder;
        protected bool _ShowResizer;

        private readonly XFormStyle _formStyle;
        private readonly XImFormStyle _style;
        private HemlineStyle _hemlineStyle = HemlineStyle.Normal;
        private bool _supportCaptionLink;
        private bool _statusBarBox;
        private bool _active;
        private bool _regionInited;
        private int _baseWidth;
        private int _baseHeight;
        private Image _background;
        private Size _displaySize;
        private Point _displayLocation;

        // Move or size in progress: what is dragged, and the cursor and bounds when it began.
        private FormDirection _dragging = FormDirection.None;
        private Point _dragStart;
        private Rectangle _dragBounds;

        public event EventHandler MaximizeBegin;
        public event EventHandler MaximizeEnd;
        public event EventHandler RestoreBegin;
        public event EventHandler RestoreEnd;

        public FormEx()
            : this(false, XFormStyle.Dialog)
        {
        }

        /// <param name="sizable">Shows the resizer grip; a form can be sized when this is set or
        /// it has a maximize box.</param>
        /// <param name="formStyle">The skin section the frame is drawn from.</param>
        public FormEx(bool sizable, XFormStyle formStyle)
        {
            _formStyle = formStyle;
            _style = GetStyle(formStyle);
            _ShowResizer = sizable;

            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            this.FormBorderStyle = FormBorderStyle.None;

            _wndlessCtrlMgr = new WndlessControlManager(this);
            _stickyWindow = new StickyWindowHelper(this);
            CreateFrameControls();

            _style.StyleChanged += new EventHandler(style_Changed);
            _style.ColorChanged += new EventHandler(style_Changed);
            BossKey.HiddenEvent += new EventHandler(BossKey_HiddenEvent);
            this.Disposed += new EventHandler(FormEx_Disposed);
        }

        /// <summary>
        /// One style object a skin section, registered with the theme manager under
        /// "XImForm.&lt;section&gt;" (for example XImForm.Dialog) the first time a form of that
        /// section is made.
        /// </summary>
        private static XImFormStyle GetStyle(XFormStyle formStyle)
        {
            XImFormStyle style;
            lock (_styles)
            {
                if (!_styles.TryGetValue(formStyle, out style))
                {
                    style = new XImFormStyle();
                    ThemeManager.RegisterThemeName("XImForm." + formStyle, style);
                    _styles[formStyle] = style;
                }
            }
            return style;
        }

        #region Properties

        [Browsable(false)]
        public XImFormStyle FormStyle
        {
            get { return _style; }
        }

        [Browsable(false)]
        public XFormStyle FormStyleKind
        {
            get { return _formStyle; }
        }

        /// <summary>
        /// Height of the title bar, top border included: the height of the skin's title image,
        /// or 28 without a skin.
        /// </summary>
        protected int TitleHeight
        {
            get
            {
                Bitmap img = _style.Titlebar_Image;
                return img != null ? img.Height : DefaultTitleHeight;
            }
        }

        /// <summary>
        /// Height of the band under the client area, bottom border included. With no hemline it
        /// is only the bottom border.
        /// </summary>
        protected int HemlineHeight
        {
            get
            {
                if (_hemlineStyle == HemlineStyle.None)
                    return _bottomBorderHeight;
                Bitmap img = _style.HemlineImage;
                return img != null ? img.Height : DefaultHemlineHeight;
            }
        }

        [DefaultValue(HemlineStyle.Normal)]
        public HemlineStyle HemlineStyle
        {
            get { return _hemlineStyle; }
            set
            {
                if (_hemlineStyle == value)
                    return;
                _hemlineStyle = value;
                if (_regionInited)
                {
                    SetPadding();
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Width of the window in its normal (not maximized) state. Setting it resizes a normal
        /// window and is kept for the restore of a maximized one.
        /// </summary>
        public int BaseWidth
        {
            get { return _baseWidth; }
            set
            {
                _baseWidth = value;
                if (this.WindowState == FormWindowState.Normal && value > 0)
                    this.Width = value;
            }
        }

        /// <summary>
        /// Height of the window in its normal (not maximized) state.
        /// </summary>
        public int BaseHeight
        {
            get { return _baseHeight; }
            set
            {
                _baseHeight = value;
                if (this.WindowState == FormWindowState.Normal && value > 0)
                    this.Height = value;
            }
        }

        /// <summary>
        /// Image drawn over the client area, inside the frame; null draws none.
        /// </summary>
        public Image Background
        {
            get { return _background; }
            set
            {
                _background = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Size of the designed content area, as the designer shows it.
        /// </summary>
        public Size DisplaySize
        {
            get { return _displaySize; }
            set { _displaySize = value; }
        }

        /// <summary>
        /// Place of the designed content area, as the designer shows it.
        /// </summary>
        public Point DisplayLocation
        {
            get { return _displayLocation; }
            set { _displayLocation = value; }
        }

        /// <summary>
        /// Links in the caption open with Ctrl+click. Takes effect on the next caption text.
        /// </summary>
        public bool SupportCationLink
        {
            get { return _supportCaptionLink; }
            set
            {
                _supportCaptionLink = value;
                string text = _captionLabel.Text;
                XFormWndlessLabel.DrawSpecialCapital drawer = _captionLabel.SpecialCapitalDrawer;
                int index = _captionLabel.Handle;
                _captionLabel = new XFormWndlessLabel(text ?? string.Empty, value);
                _captionLabel.SpecialCapitalDrawer = drawer;
                _captionLabel.HitTestCode = FormDirection.TitleBar;
                _captionLabel.Name = "CaptionLabel";
                _wndlessCtrlMgr.Controls.Replace(index, _captionLabel);
                LayoutFrame();
            }
        }

        /// <summary>
        /// The user name part of the caption, drawn apart from the rest of the title.
        /// </summary>
        public string CaptionUserName
        {
            set
            {
                _captionLabel.CaptionUserName = value;
                InvalidateTitle();
            }
        }

        /// <summary>
        /// Shows the resizer grip in the status bar corner of the hemline.
        /// </summary>
        public bool StatusBarBox
        {
            get { return _statusBarBox; }
            set
            {
                _statusBarBox = value;
                _ShowResizer = _ShowResizer || value;
                Invalidate();
            }
        }

        private bool Sizable
        {
            get { return (_ShowResizer || this.MaximizeBox) && this.WindowState == FormWindowState.Normal; }
        }

        #endregion

        #region Frame controls and layout

        private void CreateFrameControls()
        {
            _iconImage = new formCaptionIcon();
            _iconImage.Name = "CaptionIcon";
            _iconImage.HitTestCode = FormDirection.TitleBar;
            _wndlessCtrlMgr.Controls.Add(_iconImage);

            _captionLabel = new XFormWndlessLabel(string.Empty, _supportCaptionLink);
            _captionLabel.Name = "CaptionLabel";
            _captionLabel.HitTestCode = FormDirection.TitleBar;
            _wndlessCtrlMgr.Controls.Add(_captionLabel);

            _minButton = CreateBoxButton("MinButton", _style.MinButtonImage, minButton_Click);
            _maxButton = CreateBoxButton("MaxButton", _style.MaxButtonImage, maxButton_Click);
            _closeButton = CreateBoxButton("CloseButton", _style.CloseButtonImage, closeButton_Click);
        }

        private WndlessBoxButton CreateBoxButton(string name, Image image, EventHandler click)
        {
            WndlessBoxButton button = new WndlessBoxButton(image ?? BlankButtonImage(), 3, 1);
            button.Name = name;
            button.HitTestCode = FormDirection.NoDragMove;
            button.ClientSize = new Size(button.ImageList != null && button.ImageList.Images.Count > 0
                ? button.ImageList.ImageSize.Width : 26, 20);
            button.Click += click;
            _wndlessCtrlMgr.Controls.Add(button);
            return button;
        }

        /// <summary>
        /// A blank three-frame strip for a box button whose skin image is missing; the glyph is
        /// then drawn by PaintBoxGlyphs.
        /// </summary>
        private static Image BlankButtonImage()
        {
            return new Bitmap(78, 20);
        }

        /// <summary>
        /// Places icon, caption and box buttons on the title bar. Skin positions (IconX, CloseX,
        /// ...) are used when the skin gives them, else the buttons are packed against the right
        /// border and the icon sits at the left, centred in the title height.
        /// </summary>
        protected void LayoutFrame()
        {
            // Size events come already from the Form constructor, before the frame exists.
            if (_closeButton == null)
                return;
            int title = TitleHeight;
            int right = this.Width - _rightBorderWidth;

            _closeButton.Visible = this.ControlBox;
            _maxButton.Visible = this.ControlBox && this.MaximizeBox;
            _minButton.Visible = this.ControlBox && this.MinimizeBox;

            int x = right;
            foreach (WndlessBoxButton button in new WndlessBoxButton[] { _closeButton, _maxButton, _minButton })
            {
                if (!button.Visible)
                    continue;
                x -= button.Width;
                button.Location = new Point(x, Math.Max(0, (title - button.Height) / 2 - 2));
            }
            if (_style.CloseX != 0)
                _closeButton.Location = new Point(right - _style.CloseX, _style.CloseY);
            if (_style.MaxX != 0)
                _maxButton.Location = new Point(right - _style.MaxX, _style.MaxY);
            if (_style.MinX != 0)
                _minButton.Location = new Point(right - (this.MaximizeBox ? _style.MinX : _style.MinX1), _style.MinY);

            int iconX = _style.IconX != 0 ? _style.IconX : _leftBorderWidth + 4;
            int iconY = _style.IconY != 0 ? _style.IconY : (title - 16) / 2;
            _iconImage.Location = new Point(iconX, iconY);
            _iconImage.ClientSize = this.ShowIcon ? new Size(16, 16) : new Size(1, 16);
            _iconImage.Visible = this.ShowIcon && this.WindowState != FormWindowState.Maximized;

            int captionX = this.ShowIcon ? _iconImage.Right + 4 : _leftBorderWidth + 6;
            int captionRight = x - 4;
            int captionY = _style.CaptionY != 0 ? _style.CaptionY : 0;
            _captionLabel.Location = new Point(captionX, captionY);
            _captionLabel.ClientSize = new Size(Math.Max(1, captionRight - captionX), title - captionY);
        }

        /// <summary>
        /// Sets up the frame once the sizes are known: borders, title and hemline become the
        /// padding of the client area, the title controls are placed, and the extension controls
        /// of the current window state are made. Subclasses call it again after changing sizes.
        /// </summary>
        protected virtual void initComponentRegion()
        {
            _regionInited = true;
            if (_style.LeftBorderImage != null)
                _leftBorderWidth = _style.LeftBorderImage.Width;
            if (_style.RightBorderImage != null)
                _rightBorderWidth = _style.RightBorderImage.Width;
            if (_style.TopBorderImage != null)
                _topBorderHeight = _style.TopBorderImage.Height;
            if (_style.BottomBorderImage != null)
                _bottomBorderHeight = _style.BottomBorderImage.Height;

            _captionLabel.Text = this.Text;
            if (_style.BackColor != Color.Empty)
                this.BackColor = _style.BackColor;

            SetPadding();
            LayoutFrame();
            if (this.WindowState == FormWindowState.Maximized)
                CreateMaximizedExtendControl();
            else
                CreateExtendControl();
            Invalidate();
        }

        /// <summary>
        /// The client area starts under the title bar and ends above the hemline.
        /// </summary>
        protected virtual void SetPadding()
        {
            this.Padding = new Padding(_leftBorderWidth, TitleHeight, _rightBorderWidth, HemlineHeight);
        }

        /// <summary>
        /// Extra title bar content of the normal state; none by default.
        /// </summary>
        protected virtual void CreateExtendControl()
        {
        }

        /// <summary>
        /// Extra title bar content of the maximized state; none by default.
        /// </summary>
        protected virtual void CreateMaximizedExtendControl()
        {
        }

        /// <summary>
        /// Reloads the skin dependent parts after a theme or colour change.
        /// </summary>
        protected virtual void UpdateStyle()
        {
            _minButton.UpdateImage(_style.MinButtonImage, 3, 1);
            _maxButton.UpdateImage(this.WindowState == FormWindowState.Maximized && _style.RestoreButtonImage != null
                ? _style.RestoreButtonImage : _style.MaxButtonImage, 3, 1);
            _closeButton.UpdateImage(_style.CloseButtonImage, 3, 1);
            if (_regionInited)
                initComponentRegion();
            else
                Invalidate();
        }

        /// <summary>
        /// Handles the boss key: the window is hidden while the client is hidden.
        /// </summary>
        protected virtual void HandleBossKey()
        {
            BossKey.HandleBossKeyEvent(this);
        }

        /// <summary>
        /// Takes the system caption and border off the window again (a style change, such as an
        /// opacity change, can bring them back), and redraws the drawn frame.
        /// </summary>
        public void RemoveCaption()
        {
            if (this.FormBorderStyle != FormBorderStyle.None)
                this.FormBorderStyle = FormBorderStyle.None;
            Invalidate();
        }

        private void style_Changed(object sender, EventArgs e)
        {
            if (this.IsDisposed)
                return;
            if (this.InvokeRequired)
                this.BeginInvoke(new MethodInvoker(UpdateStyle));
            else
                UpdateStyle();
        }

        private void BossKey_HiddenEvent(object sender, EventArgs e)
        {
            HandleBossKey();
        }

        private void FormEx_Disposed(object sender, EventArgs e)
        {
            _style.StyleChanged -= new EventHandler(style_Changed);
            _style.ColorChanged -= new EventHandler(style_Changed);
            BossKey.HiddenEvent -= new EventHandler(BossKey_HiddenEvent);
            _wndlessCtrlMgr.Dispose();
        }

        #endregion

        #region Box buttons

        private void minButton_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Minimized;
        }

        private void maxButton_Click(object sender, EventArgs e)
        {
            ToggleMaximize();
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Maximizes a normal window and restores a maximized one, raising the Begin event before
        /// and the End event after the change.
        /// </summary>
        protected void ToggleMaximize()
        {
            if (!this.MaximizeBox)
                return;
            if (this.WindowState == FormWindowState.Maximized)
            {
                OnStateEvent(RestoreBegin);
                this.WindowState = FormWindowState.Normal;
                OnStateEvent(RestoreEnd);
            }
            else
            {
                OnStateEvent(MaximizeBegin);
                this.MaximizedBounds = Screen.FromControl(this).WorkingArea;
                this.WindowState = FormWindowState.Maximized;
                OnStateEvent(MaximizeEnd);
            }
        }

        private void OnStateEvent(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion

        #region Form overrides

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            initComponentRegion();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RemoveCaption();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (_captionLabel == null)
                return;
            _captionLabel.Text = this.Text;
            InvalidateTitle();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (this.WindowState == FormWindowState.Normal)
            {
                _baseWidth = this.Width;
                _baseHeight = this.Height;
            }
            LayoutFrame();
        }

        private FormWindowState _lastState = FormWindowState.Normal;

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (_maxButton == null || this.WindowState == _lastState || this.WindowState == FormWindowState.Minimized)
                return;
            _lastState = this.WindowState;
            _maxButton.UpdateImage(this.WindowState == FormWindowState.Maximized && _style.RestoreButtonImage != null
                ? _style.RestoreButtonImage : _style.MaxButtonImage, 3, 1);
            if (!_regionInited)
                return;
            SetPadding();
            LayoutFrame();
            if (this.WindowState == FormWindowState.Maximized)
                CreateMaximizedExtendControl();
            else
                CreateExtendControl();
        }

        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);
            _active = true;
            InvalidateTitle();
        }

        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);
            _active = false;
            InvalidateTitle();
        }

        protected override void WndProc(ref Message m)
        {
            _stickyWindow.StickProc(ref m);
            base.WndProc(ref m);
        }

        private void InvalidateTitle()
        {
            if (this.IsHandleCreated && _style != null)
                Invalidate(new Rectangle(0, 0, this.Width, TitleHeight));
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_closeButton == null)
                return;
            Graphics g = e.Graphics;
            Rectangle bounds = this.ClientRectangle;
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;

            if (_background != null)
                g.DrawImage(_background, Rectangle.FromLTRB(Padding.Left, Padding.Top, bounds.Right - Padding.Right, bounds.Bottom - Padding.Bottom));
            PaintTitle(g, bounds);
            PaintHemline(g, bounds);
            PaintBorder(g, bounds);
            PaintButtons(g, e.ClipRectangle);
            PaintBoxGlyphs(g);
            PaintResizer(g, bounds);
        }

        private void PaintTitle(Graphics g, Rectangle bounds)
        {
            Rectangle title = new Rectangle(0, 0, bounds.Width, TitleHeight);
            Bitmap left = _active || _style.Title_leftImage_Deactive == null ? _style.Title_leftImage : _style.Title_leftImage_Deactive;
            Bitmap bar = _active || _style.Titlebar_Image_Deactive == null ? _style.Titlebar_Image : _style.Titlebar_Image_Deactive;
            Bitmap right = _active || _style.Title_rightImage_Deactive == null ? _style.Title_rightImage : _style.Title_rightImage_Deactive;
            if (bar == null)
            {
                using (Brush brush = new SolidBrush(_active ? SystemColors.ActiveCaption : SystemColors.InactiveCaption))
                {
                    g.FillRectangle(brush, title);
                }
                return;
            }
            int leftWidth = left != null ? left.Width : 0;
            int rightWidth = right != null ? right.Width : 0;
            if (left != null)
                g.DrawImage(left, 0, 0, left.Width, title.Height);
            g.DrawImage(bar, new Rectangle(leftWidth, 0, title.Width - leftWidth - rightWidth, title.Height),
                0, 0, bar.Width, bar.Height, GraphicsUnit.Pixel);
            if (right != null)
                g.DrawImage(right, title.Width - rightWidth, 0, rightWidth, title.Height);
        }

        private void PaintHemline(Graphics g, Rectangle bounds)
        {
            if (_hemlineStyle == HemlineStyle.None)
                return;
            int height = HemlineHeight;
            Rectangle hemline = new Rectangle(0, bounds.Height - height, bounds.Width, height);
            Bitmap bar = _style.HemlineImage;
            if (bar == null)
            {
                Color color = _hemlineStyle == HemlineStyle.Blue ? Color.FromArgb(214, 230, 247) : SystemColors.Control;
                using (Brush brush = new SolidBrush(color))
                {
                    g.FillRectangle(brush, hemline);
                }
                return;
            }
            Bitmap left = _style.Left_HemlineImage;
            int leftWidth = left != null ? left.Width : 0;
            if (left != null)
                g.DrawImage(left, 0, hemline.Top, left.Width, height);
            if (_hemlineStyle == HemlineStyle.Left)
                return;
            Bitmap right = _style.Right_HemlineImage;
            int rightWidth = right != null ? right.Width : 0;
            g.DrawImage(bar, new Rectangle(leftWidth, hemline.Top, hemline.Width - leftWidth - rightWidth, height),
                0, 0, bar.Width, bar.Height, GraphicsUnit.Pixel);
            if (right != null)
                g.DrawImage(right, hemline.Width - rightWidth, hemline.Top, rightWidth, height);
        }

        /// <summary>
        /// Left, right and bottom borders from the skin, or a one pixel line in the caption colour.
        /// </summary>
        protected virtual void PaintBorder(Graphics g, Rectangle bounds)
        {
            int top = TitleHeight;
            int bottom = bounds.Height - _bottomBorderHeight;
            if (_style.LeftBorderImage == null && _style.RightBorderImage == null)
            {
                using (Pen pen = new Pen(BorderColor))
                {
                    g.DrawRectangle(pen, 0, 0, bounds.Width - 1, bounds.Height - 1);
                }
                return;
            }
            if (_style.LeftBorderImage != null)
                g.DrawImage(_style.LeftBorderImage, 0, top, _leftBorderWidth, bottom - top);
            if (_style.RightBorderImage != null)
                g.DrawImage(_style.RightBorderImage, bounds.Width - _rightBorderWidth, top, _rightBorderWidth, bottom - top);
            if (_style.BottomBorderImage != null)
                g.DrawImage(_style.BottomBorderImage, 0, bottom, bounds.Width, _bottomBorderHeight);
        }

        /// <summary>
        /// Colour of the drawn one pixel border when the skin has no border images.
        /// </summary>
        protected virtual Color BorderColor
        {
            get { return SystemColors.ActiveBorder; }
        }

        /// <summary>
        /// Draws the windowless elements (icon, caption, box buttons and the subclass's own).
        /// </summary>
        protected virtual void PaintButtons(Graphics g, Rectangle clipRect)
        {
            _wndlessCtrlMgr.OnPaint(g, clipRect);
        }

        /// <summary>
        /// Without skin images the box buttons are blank strips, so their glyph is written on
        /// them, hover and press shown by a light fill.
        /// </summary>
        private void PaintBoxGlyphs(Graphics g)
        {
            PaintBoxGlyph(g, _minButton, _style.MinButtonImage, "0");
            PaintBoxGlyph(g, _maxButton, _style.MaxButtonImage, this.WindowState == FormWindowState.Maximized ? "2" : "1");
            PaintBoxGlyph(g, _closeButton, _style.CloseButtonImage, "r");
        }

        private void PaintBoxGlyph(Graphics g, WndlessBoxButton button, Image skin, string marlett)
        {
            if (skin != null || !button.Visible)
                return;
            if (button.State != BoxButtonState.Normal)
            {
                using (Brush brush = new SolidBrush(Color.FromArgb(button.Pressed ? 90 : 50, Color.White)))
                {
                    g.FillRectangle(brush, button.Rectangle);
                }
            }
            using (Font font = new Font("Marlett", 9f))
            {
                TextRenderer.DrawText(g, marlett, font, button.Rectangle, SystemColors.ActiveCaptionText,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
            }
        }

        private void PaintResizer(Graphics g, Rectangle bounds)
        {
            if (!_ShowResizer || this.WindowState != FormWindowState.Normal || _style.Resizer_img == null)
                return;
            Bitmap img = _style.Resizer_img;
            g.DrawImage(img, bounds.Width - _rightBorderWidth - img.Width, bounds.Height - _bottomBorderHeight - img.Height, img.Width, img.Height);
        }

        #endregion

        #region Mouse: windowless elements, move and size

        /// <summary>
        /// What the point stands for: an element's own code, a border when the form can be
        /// sized, the title bar, or the client area.
        /// </summary>
        public FormDirection HitTest(Point pt)
        {
            if (Sizable)
            {
                bool left = pt.X < ResizeGrip, right = pt.X >= this.Width - ResizeGrip;
                bool top = pt.Y < ResizeGrip, bottom = pt.Y >= this.Height - ResizeGrip;
                if (top && left) return FormDirection.TopLeft;
                if (top && right) return FormDirection.TopRight;
                if (bottom && left) return FormDirection.BottomLeft;
                if (bottom && right) return FormDirection.BottomRight;
                if (left) return FormDirection.Left;
                if (right) return FormDirection.Right;
                if (top) return FormDirection.Top;
                if (bottom) return FormDirection.Bottom;
            }
            FormDirection code = _wndlessCtrlMgr.GetPoint(pt, false);
            if (code != FormDirection.None)
                return code;
            return pt.Y < TitleHeight ? FormDirection.TitleBar : FormDirection.Normal;
        }

        private static Cursor CursorOf(FormDirection direction)
        {
            switch (direction)
            {
                case FormDirection.Left:
                case FormDirection.Right:
                    return Cursors.SizeWE;
                case FormDirection.Top:
                case FormDirection.Bottom:
                    return Cursors.SizeNS;
                case FormDirection.TopLeft:
                case FormDirection.BottomRight:
                    return Cursors.SizeNWSE;
                case FormDirection.TopRight:
                case FormDirection.BottomLeft:
                    return Cursors.SizeNESW;
            }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (_wndlessCtrlMgr.MouseDown(e))
                return;
            if (e.Button != MouseButtons.Left)
                return;
            FormDirection direction = HitTest(e.Location);
            if (direction == FormDirection.TitleBar && this.WindowState == FormWindowState.Maximized)
                return;
            if (direction == FormDirection.TitleBar || CursorOf(direction) != null)
            {
                _dragging = direction;
                _dragStart = Control.MousePosition;
                _dragBounds = this.Bounds;
                this.Capture = true;
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragging != FormDirection.None)
            {
                DragTo(Control.MousePosition);
                return;
            }
            _wndlessCtrlMgr.MouseMove(e);
            Cursor cursor = CursorOf(HitTest(e.Location));
            if (cursor != null)
                this.Cursor = cursor;
            else if (IsSizeCursor(this.Cursor))
                this.Cursor = Cursors.Default;
        }

        private static bool IsSizeCursor(Cursor cursor)
        {
            return cursor == Cursors.SizeWE || cursor == Cursors.SizeNS
                || cursor == Cursors.SizeNWSE || cursor == Cursors.SizeNESW;
        }

        /// <summary>
        /// Moves the window, or one of its edges, by the cursor's distance from where the drag
        /// began; an edge stops at the minimum size.
        /// </summary>
        private void DragTo(Point cursor)
        {
            int dx = cursor.X - _dragStart.X, dy = cursor.Y - _dragStart.Y;
            Rectangle r = _dragBounds;
            if (_dragging == FormDirection.TitleBar)
            {
                this.Location = new Point(r.X + dx, r.Y + dy);
                return;
            }
            int minWidth = Math.Max(this.MinimumSize.Width, _leftBorderWidth + _rightBorderWidth + 60);
            int minHeight = Math.Max(this.MinimumSize.Height, TitleHeight + HemlineHeight);
            int leftEdge = r.Left, topEdge = r.Top, rightEdge = r.Right, bottomEdge = r.Bottom;
            if (_dragging == FormDirection.Left || _dragging == FormDirection.TopLeft || _dragging == FormDirection.BottomLeft)
                leftEdge = Math.Min(r.Left + dx, r.Right - minWidth);
            if (_dragging == FormDirection.Right || _dragging == FormDirection.TopRight || _dragging == FormDirection.BottomRight)
                rightEdge = Math.Max(r.Right + dx, r.Left + minWidth);
            if (_dragging == FormDirection.Top || _dragging == FormDirection.TopLeft || _dragging == FormDirection.TopRight)
                topEdge = Math.Min(r.Top + dy, r.Bottom - minHeight);
            if (_dragging == FormDirection.Bottom || _dragging == FormDirection.BottomLeft || _dragging == FormDirection.BottomRight)
                bottomEdge = Math.Max(r.Bottom + dy, r.Top + minHeight);
            this.Bounds = Rectangle.FromLTRB(leftEdge, topEdge, rightEdge, bottomEdge);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (_dragging != FormDirection.None)
            {
                FormDirection dragging = _dragging;
                _dragging = FormDirection.None;
                this.Capture = false;
                if (dragging != FormDirection.TitleBar)
                    OnResizeEnd(EventArgs.Empty);
                return;
            }
            _wndlessCtrlMgr.MouseUp(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            _wndlessCtrlMgr.MouseClick(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            if (_wndlessCtrlMgr.MouseDblClick(e) && HitTest(e.Location) != FormDirection.TitleBar)
                return;
            if (e.Button == MouseButtons.Left && HitTest(e.Location) == FormDirection.TitleBar)
                ToggleMaximize();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _wndlessCtrlMgr.MouseLeave(e);
            if (_dragging == FormDirection.None && IsSizeCursor(this.Cursor))
                this.Cursor = Cursors.Default;
        }

        #endregion
    }
}
