using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Zenmevio.Client.Pc.Theme;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// Button drawn from state images: BackgroundImage when normal, BackgroundImageHover under
    /// the mouse, BackgroundImageDown while pressed and BackgroundImageDisable when disabled.
    /// A state without an image falls back to BackgroundImage; with no images at all the button
    /// paints as a plain Button. With ChangeSkin set the images follow the theme colour.
    /// </summary>
    public class XButton : Button
    {
        private Image _backgroundImageHover;
        private Image _backgroundImageDown;
        private Image _backgroundImageDisable;
        private bool _autoSizeToImage;
        private bool _autoArrangementX;
        private bool _changeSkin = true;
        private bool _hover;
        private bool _down;
        private int _designWidth = -1;

        public XButton()
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
            ThemeManager.ThemeColorChanged += ThemeManager_ThemeColorChanged;
        }

        protected override void Dispose(bool disposing)
        {
            // The event is static, so it must let go of this button.
            ThemeManager.ThemeColorChanged -= ThemeManager_ThemeColorChanged;
            base.Dispose(disposing);
        }

        private void ThemeManager_ThemeColorChanged(object sender, EventArgs e)
        {
            if (_changeSkin)
                Invalidate();
        }

        [DefaultValue(null)]
        public Image BackgroundImageHover
        {
            get { return _backgroundImageHover; }
            set { _backgroundImageHover = value; Invalidate(); }
        }

        [DefaultValue(null)]
        public Image BackgroundImageDown
        {
            get { return _backgroundImageDown; }
            set { _backgroundImageDown = value; Invalidate(); }
        }

        [DefaultValue(null)]
        public Image BackgroundImageDisable
        {
            get { return _backgroundImageDisable; }
            set { _backgroundImageDisable = value; Invalidate(); }
        }

        /// <summary>
        /// When set, the button takes the size of BackgroundImage, now and whenever it changes.
        /// </summary>
        [DefaultValue(false)]
        public bool AutoSizeToImage
        {
            get { return _autoSizeToImage; }
            set
            {
                _autoSizeToImage = value;
                if (value && BackgroundImage != null)
                    Size = BackgroundImage.Size;
            }
        }

        /// <summary>
        /// When set, the button widens along X so that its text fits; it never gets narrower than
        /// the width it was given.
        /// </summary>
        [DefaultValue(false)]
        public bool AutoArrangementX
        {
            get { return _autoArrangementX; }
            set { _autoArrangementX = value; ArrangeX(); }
        }

        /// <summary>
        /// When set, the state images are drawn in the theme colour (ThemeManager.ChangedColorMatrix).
        /// </summary>
        [DefaultValue(true)]
        public bool ChangeSkin
        {
            get { return _changeSkin; }
            set { _changeSkin = value; Invalidate(); }
        }

        private Image CurrentImage
        {
            get
            {
                Image img = null;
                if (!Enabled)
                    img = _backgroundImageDisable;
                else if (_down)
                    img = _backgroundImageDown;
                else if (_hover || Focused && IsDefault)
                    img = _backgroundImageHover;
                return img ?? BackgroundImage;
            }
        }

        private void ArrangeX()
        {
            if (!_autoArrangementX || string.IsNullOrEmpty(Text))
                return;
            if (_designWidth < 0)
                _designWidth = Width;
            int need = TextRenderer.MeasureText(Text, Font).Width + Padding.Horizontal + 12;
            Width = Math.Max(_designWidth, need);
        }

        protected override void OnBackgroundImageChanged(EventArgs e)
        {
            base.OnBackgroundImageChanged(e);
            if (_autoSizeToImage && BackgroundImage != null)
                Size = BackgroundImage.Size;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (!_autoArrangementX || _designWidth < 0 || Width < _designWidth)
                _designWidth = Width;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            ArrangeX();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            ArrangeX();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            _hover = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            _hover = false;
            _down = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnMouseDown(MouseEventArgs mevent)
        {
            if (mevent.Button == MouseButtons.Left)
            {
                _down = true;
                Invalidate();
            }
            base.OnMouseDown(mevent);
        }

        protected override void OnMouseUp(MouseEventArgs mevent)
        {
            if (mevent.Button == MouseButtons.Left)
            {
                _down = false;
                _hover = ClientRectangle.Contains(mevent.Location);
                Invalidate();
            }
            base.OnMouseUp(mevent);
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            _down = false;
            base.OnEnabledChanged(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs pevent)
        {
            Image img = CurrentImage;
            if (img == null)
            {
                base.OnPaint(pevent);
                return;
            }
            Graphics g = pevent.Graphics;
            // The parent shows through a transparent button; BackgroundImage itself is not tiled.
            if (BackColor.A < 255 && Parent != null)
            {
                System.Drawing.Drawing2D.GraphicsState state = g.Save();
                g.TranslateTransform(-Left, -Top);
                InvokePaintBackground(Parent, new PaintEventArgs(g, new Rectangle(Location, Size)));
                g.Restore(state);
            }
            else
            {
                g.Clear(BackColor);
            }
            Rectangle rc = ClientRectangle;
            if (_changeSkin && ThemeManager.IsColorMatrix)
            {
                using (ImageAttributes attr = new ImageAttributes())
                {
                    attr.SetColorMatrix(ThemeManager.ChangedColorMatrix);
                    g.DrawImage(img, rc, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attr);
                }
            }
            else
            {
                g.DrawImage(img, rc, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
            }
            Color fore = Enabled ? ForeColor : SystemColors.GrayText;
            Rectangle textRect = rc;
            if (_down)
                textRect.Offset(1, 1);
            TextRenderer.DrawText(g, Text, Font, textRect, fore,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
