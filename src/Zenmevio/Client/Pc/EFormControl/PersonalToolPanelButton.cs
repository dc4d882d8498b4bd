/*
 * Draws one toolbar button with a background that depends on its state, an optional icon and a
 * text label, and sizes itself from its style. A style change or a panel relayout calls Reset,
 * which measures the label and sets _size, then calls InitImages to build the background for each
 * state. With text, the style's hover and down images are stretched to the button size by Strech,
 * through the scratch bitmap _tpImage and its Graphics _tpG. Without text, the style's plain state
 * images are used as they are. OnPaint picks the background and text color from _state, and paints
 * only while both Visible and VisibleEx are true.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.EFormControl
{
    public class PersonalToolPanelButton : ElementButton
    {
        #region == protected field

        /// <summary>
        /// Label drawn by OnPaint. Whether it is empty decides both the sizing rule in Reset and
        /// which set of backgrounds InitImages builds.
        /// </summary>
        private string _textEx;

        /// <summary>
        /// OnPaint picks one of these backgrounds from _state. InitImages fills them either with
        /// new stretched bitmaps or with the style's own images.
        /// </summary>
        private Image _backgrdHover;
        private Image _backgrdDown;
        private Image _backgrdNormal;
        private Image _icon;

        //三态背景生成
        Image _tpImage;
        /// <summary>
        /// InitImages creates _tpImage and _tpG, and only Strech uses them, as a scratch surface
        /// for tiling edge strips. _tpG is disposed at the end of InitImages, so Strech can only
        /// run between those two points.
        /// </summary>
        Graphics _tpG;
        #endregion

        #region == public property

        public string TextEx
        {
            get { return _textEx; }
            // Raises TextExChanged on every assignment, even when the value is unchanged. The size
            // is not recomputed here, so a listener or a later Reset must do that.
            set { _textEx = value; OnTextExChanged(); }
        }
        public override bool Visible
        {
            get { return _visible; }
            set
            {
                // Raises VisibleChanged only on a real change, so assigning the same value twice
                // does not start a second relayout in listeners.
                if (_visible != value)
                {
                    _visible = value;
                    OnVisibleChanged();
                }
            }
        }

        /// <summary>
        /// Second visibility flag, set by the owning panel's layout. Unlike Visible it raises no
        /// event. OnPaint draws nothing unless both flags are true.
        /// </summary>
        public bool VisibleEx
        {
            get { return _visibleEx; }
            set { _visibleEx = value; }
        }
        private bool _visibleEx = true;
        /// <summary>
        /// 本地化动态资源样式
        /// </summary>
        public PersonalToolPanelButtonStyle Style
        {
            get { return (PersonalToolPanelButtonStyle)_style; }
        }
        #endregion

        #region == event
        /// <summary>
        /// Visible改变事件
        /// </summary>
        public event EventHandler VisibleChanged; 
        /// <summary>
        /// 文字改变事件
        /// </summary>
        public event EventHandler TextExChanged;
        #endregion

        #region == constructors
        /// <summary>
        /// The style is created empty and subscribed to here, so any StyleChanged it raises later
        /// leads to a Reset of size and backgrounds.
        /// </summary>
        public PersonalToolPanelButton()
        {
            _font = Control.DefaultFont;
            _style = new PersonalToolPanelButtonStyle();
            _style.StyleChanged += style_StyleChanged;
            _tooltip = String.Empty;
        }
        #endregion

        #region == paint

        /// <summary>
        /// Any exception thrown while drawing is swallowed by the catch below. A failure leaves the
        /// button partly drawn, and nothing propagates to the caller.
        /// </summary>
        public override void  OnPaint(PaintEventArgs e)
        {
            if (!Visible || !VisibleEx)
                return;
            try
            {
                Image backGrd;
                // White remains only for a state outside the three listed. A style color of
                // Color.Empty falls back to _font_color below.
                Color preColor=Color.White;            
                _icon = Style._iconEx;

                switch (_state)
                {
                    case ButtonState.STATE_NORMAL:
                        backGrd = _backgrdNormal;
                        preColor = Style._fontNormalColor;
                        break;
                    case ButtonState.STATE_HOVER:
                        backGrd = _backgrdHover;
                        preColor = Style._fontHoverColor;
                        break;
                    case ButtonState.STATE_DOWN:
                        backGrd = _backgrdDown;
                        preColor = Style._fontDownColor;
                        break;
                    // An unknown state draws no background but still draws the icon and text.
                    default:
                        backGrd = null;
                        break;
                }
                //如果样式内没有定义字体颜色，则为PersonalToolPanelButton的字体颜色
                if (preColor == Color.Empty)
                {
                    preColor = _font_color;
                }

                //绘制背景
                Graphics g = e.Graphics;
                // The background is drawn at its own pixel size, left-aligned and centered
                // vertically. For _size.Height 26 and a 20-pixel-high image it starts 3 pixels
                // below _location.Y.
                if (backGrd != null)
                {
                    if (Style.TransParentColor != null)
                    {
                        ImageAttributes imageAttr = new ImageAttributes();
                        // SetColorKey with the same low and high color makes exactly that one
                        // color transparent in the drawn background.
                        imageAttr.SetColorKey(Style.TransParentColor.Color, Style.TransParentColor.Color);
                        g.DrawImage(backGrd,
                                  new Rectangle(_location.X, _location.Y + (_size.Height - backGrd.Height) / 2, backGrd.Width, backGrd.Height),
                                  0, 0, backGrd.Width, backGrd.Height, GraphicsUnit.Pixel, imageAttr);
                    }
                    else
                    {
                        g.DrawImage(backGrd, new Rectangle(_location.X, _location.Y + (_size.Height - backGrd.Height) / 2, backGrd.Width, backGrd.Height),
                                   0, 0, backGrd.Width, backGrd.Height, GraphicsUnit.Pixel);
                    }
                }

                //绘制icon 如果有
                if (_icon != null)
                {
                    // The icon sits 2 pixels in from the left edge and is centered vertically,
                    // shifted 1 pixel down.
                    Rectangle markR = new Rectangle(_location.X + 2, _location.Y + (_size.Height - _icon.Height) / 2 + 1
                           , _icon.Width, _icon.Height);
                    g.DrawImage(_icon, markR);
                }

                //如果_textEx不为空 则绘制文字
                if (!string.IsNullOrEmpty(_textEx))
                {
                    //绘制文字
                    Rectangle rect = Rectangle;
                    // A zero-width or zero-height Rectangle skips the text, so an unsized button
                    // draws no label.
                    if (!(rect.Width == 0) && !(Rectangle.Height == 0))
                        using (Brush br = new SolidBrush(preColor))
                        {
                            StringFormat format = new StringFormat();
                            format.Alignment = StringAlignment.Center;
                            format.LineAlignment = StringAlignment.Center;
                            int iconWidth = 0;
                            // The text offset takes the last non-null of these three widths. The
                            // icon wins over the style's normal image, which wins over the normal
                            // background.
                            if (_backgrdNormal != null) iconWidth = _backgrdNormal.Width;
                            if (Style._normal_image != null) iconWidth = Style._normal_image.Width;
                            if (_icon != null) iconWidth = _icon.Width;
                            // Text starts iconWidth plus _paddingLeft from the left edge. It is
                            // centered vertically using the font's line height: height 26 and font
                            // height 15 give (26 - 15 + 1) / 2 = 6.
                            g.DrawString(TextEx, _font, br, new PointF(_location.X + iconWidth + Style._paddingLeft, _location.Y + (_size.Height - (int)_font.GetHeight() + 1) / 2));
                        }
                }
            }
            catch(Exception)
            {
            }
        }
        protected override void style_StyleChanged(object sender, EventArgs e)
        {
            base.style_StyleChanged(sender, e);
            // A style change resizes the button and rebuilds its backgrounds. The temporary
            // Graphics from the host is used only to measure the label.
            using (Graphics g = _host.CreateGraphics()) Reset(g);
        }
        /// <summary>
        /// Sets _size from the style and label, then rebuilds the backgrounds. If the image the
        /// current mode needs is missing, it returns early and leaves size and images as they were.
        /// </summary>
        public void Reset(Graphics g)
        {
            int iconWidth = 0;
            // Without text, the width is the style's normal image plus _paddingLeft on both sides,
            // e.g. 24 + 2 * 4 = 32.
            if (string.IsNullOrEmpty(_textEx))
            {
                if (Style._normal_image == null) return;
                iconWidth = Style._normal_image.Width;
                // Height is the larger of the style height and the font size, plus _paddingTop
                // above and below, e.g. max(20, 12) + 2 * 3 = 26.
                _size.Height = Math.Max(Style._size.Height, Style._fontSize);
                _size.Height += Style._paddingTop * 2;
                _size.Width = iconWidth + 2 * Style._paddingLeft;
            }
            else
            {
                if (Style._iconEx == null) return;
                iconWidth = Style._iconEx.Width;
                SizeF sizef = g.MeasureString(_textEx, _font);
                _size.Height = Math.Max(Style._size.Height, Style._fontSize);
                _size.Height += Style._paddingTop * 2;
                // With text, the width is the icon width plus the measured text width truncated to
                // int plus both paddings. A measured width of 40.6 gives 16 + 40 + 2 * 4 = 64.
                _size.Width = iconWidth + (int)sizef.Width + 2 * Style._paddingLeft;
            }
            // The backgrounds depend on the new _size, so InitImages must run after the size
            // update.
            InitImages();
        }
        /// <summary>
        /// Nine-slice stretch. The vertices-by-vertices corners of srcImage are copied unscaled
        /// into the corners of desImage, the four edge strips are tiled along the matching edges,
        /// and the middle is tiled over the remaining center. For a 20x20 source, vertices 4 and a
        /// 100x30 target, the top strip (source x 4 to 16) is tiled across target x 4 to 96, and
        /// the 12x12 middle fills the 92x22 center.
        /// </summary>
        protected void Strech(Image srcImage, Image desImage, int vertices)
        {
            // Null images are rejected before any drawing. A vertices value below 1 is raised to
            // 1, so every slice is at least one pixel.
            if (srcImage == null || desImage == null) throw (new ArgumentNullException("源Image或目标Image为空"));
            if (vertices < 1) vertices = 1;
            
            using (Graphics desG = Graphics.FromImage(desImage))
            {
                //4个顶点
                desG.DrawImage(srcImage,
                    new Rectangle(0, 0, vertices, vertices),
                    new Rectangle(0, 0, vertices, vertices), GraphicsUnit.Pixel);
                desG.DrawImage(srcImage,
                    new Rectangle(desImage.Width - vertices, 0, vertices, vertices),
                    new Rectangle(srcImage.Width - vertices, 0, vertices, vertices), GraphicsUnit.Pixel);
                desG.DrawImage(srcImage,
                    new Rectangle(desImage.Width - vertices, desImage.Height - vertices, vertices, vertices),
                    new Rectangle(srcImage.Width - vertices, srcImage.Height - vertices, vertices, vertices), GraphicsUnit.Pixel);
                desG.DrawImage(srcImage,
                    new Rectangle(0, desImage.Height - vertices, vertices, vertices),
                    new Rectangle(0, srcImage.Height - vertices, vertices, vertices), GraphicsUnit.Pixel);

                //上边
                _tpG.Clear(Color.Transparent);
                // Each edge is first tiled over the whole cleared scratch image with a brush cut
                // from the source strip. Then the needed strip of the scratch image is copied into
                // place, so the tiling starts at the strip's own origin.
                using (Brush brush = new TextureBrush(srcImage, new Rectangle(vertices, 0, srcImage.Width - 2 * vertices, vertices)))
                {

                    _tpG.FillRectangle(brush, new Rectangle(0, 0, desImage.Width, desImage.Height));

                    desG.DrawImage(_tpImage, new Rectangle(vertices, 0, desImage.Width - 2 * vertices, vertices),
                        new Rectangle(0, 0, desImage.Width - 2 * vertices, vertices), GraphicsUnit.Pixel);
                }
                //右边
                _tpG.Clear(Color.Transparent);
                using (TextureBrush brush = new TextureBrush(srcImage, new Rectangle(srcImage.Width - vertices, vertices, vertices, srcImage.Height - 2 * vertices)))
                {
                    _tpG.FillRectangle(brush, new Rectangle(0, 0, desImage.Width, desImage.Height));

                    desG.DrawImage(_tpImage, new Rectangle(desImage.Width - vertices, vertices, vertices, desImage.Height - 2 * vertices),
                        new Rectangle(0, 0, vertices, desImage.Height - 2 * vertices), GraphicsUnit.Pixel);
                }
                //下边
                _tpG.Clear(Color.Transparent);
                using (Brush brush = new TextureBrush(srcImage, new Rectangle(vertices, srcImage.Height - vertices, srcImage.Width - 2 * vertices, vertices)))
                {

                    _tpG.FillRectangle(brush, new Rectangle(0, 0, desImage.Width, desImage.Height));

                    desG.DrawImage(_tpImage, new Rectangle(vertices, desImage.Height - vertices, desImage.Width - 2 * vertices, vertices),
                        new Rectangle(0, 0, desImage.Width - 2 * vertices, vertices), GraphicsUnit.Pixel);
                }
                //左边
                _tpG.Clear(Color.Transparent);
                using (Brush brush = new TextureBrush(srcImage, new Rectangle(0, vertices, vertices, srcImage.Height - 2 * vertices)))
                {
                    _tpG.FillRectangle(brush, new Rectangle(0, 0, desImage.Width, desImage.Height));

                    desG.DrawImage(_tpImage, new Rectangle(0, vertices, vertices, desImage.Height - 2 * vertices),
                        new Rectangle(0, 0, vertices, desImage.Height - 2 * vertices), GraphicsUnit.Pixel);
                }
                //正中
                _tpG.Clear(Color.Transparent);
                using (Brush brush = new TextureBrush(srcImage, new Rectangle(vertices, vertices, srcImage.Width - 2 * vertices, srcImage.Height - 2 * vertices)))
                {
                    // The center is tiled straight into the destination, without the scratch
                    // image.
                    desG.FillRectangle(brush, new Rectangle(vertices, vertices, desImage.Width - 2 * vertices, desImage.Height - 2 * vertices));
                }
            }
        }
        /// <summary>
        /// 初始化图像
        /// </summary>
        protected void InitImages()
        {
            //如果自身size为0 则不生成图像
            if (_size.Width == 0 || _size.Height == 0) return;

            //如果文字不为空
            if (!string.IsNullOrEmpty(_textEx))
            {
                //初始化 tp，g图像
                _tpImage = new Bitmap(_size.Width, _size.Height, PixelFormat.Format32bppArgb);
                // Scratch surface sized like the button for Strech. Its Graphics is disposed once
                // the hover and down states are built.
                _tpG = Graphics.FromImage(_tpImage);

                // With text, the normal state gets no background, and OnPaint draws only the icon
                // and text for it.
                _backgrdNormal = null;
                // A null style image leaves the bitmap already in that state's field unchanged.
                if (Style._backImageHover != null)
                {
                    _backgrdHover = new Bitmap(_size.Width, _size.Height, PixelFormat.Format32bppArgb);
                    Strech(Style._backImageHover, _backgrdHover, Style._vertices);
                }
                if (Style._backImageDown != null)
                {
                    _backgrdDown = new Bitmap(_size.Width, _size.Height, PixelFormat.Format32bppArgb);
                    Strech(Style._backImageDown, _backgrdDown, Style._vertices);
                }
                _tpG.Dispose();
            }
            else
            {
                // Without text, the style's own state images are used unscaled, which matches
                // Reset sizing the button from _normal_image.
                _backgrdNormal = Style._normal_image;
                _backgrdHover = Style._hover_image;
                _backgrdDown = Style._down_image;
            }
        }
        #endregion

        #region == event
        #region OnVisibleChanged 方法
        /// <summary>
        /// 调用VisibleChanged
        /// </summary>
        private void OnVisibleChanged()
        {
            // Raised with a null sender and null arguments, so handlers cannot tell which button
            // changed.
            if (VisibleChanged != null)
                VisibleChanged(null, null);
        }
        #endregion
        #region OnTextExChanged 方法
        /// <summary>
        /// 引发 TextExChanged 事件。
        /// </summary>
        private void OnTextExChanged()
        {
            // Uses the same null sender and arguments as VisibleChanged.
            if (TextExChanged != null)
                TextExChanged(null, null);
        }
        #endregion
        #endregion

    }
}
