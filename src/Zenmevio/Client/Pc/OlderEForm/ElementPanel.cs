/*
 * Panel element that draws a bitmap skin inside its own rectangle and places itself against the
 * window from a style rectangle. That rectangle is either the style's default location and size or
 * a named entry in Style.Positions; OnPositionChanged selects it and CurrentRect reads it.
 * OnSizeChanged turns it into _location and _size using the style's alignment settings. Painting
 * draws corners at their natural size and tiles borders and centre between them, all offset by
 * _location. The Inner properties give the padded content area that subclasses lay out in.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace Zenmevio.Client.Pc
{
    public class ElementPanel : Element
    {
        // 当前布局名称
        private string _current = "default";

        #region Property
        /// <summary>
        /// 获得样式
        /// </summary>
        public ElementPanelStyle Style
        {
            // Assumes _style holds an ElementPanelStyle, as the constructor sets; a subclass that
            // assigns another style type makes this cast throw.
            get { return (ElementPanelStyle)_style; }
        }

        /// <summary>
        /// 获得当前布局的矩形
        /// </summary>
        public Rectangle CurrentRect
        {
            get
            {
                // "default" uses the style's own location and size; any other name is read from
                // Style.Positions. If the lookup or cast throws, the layout falls back to
                // "default", and the recursive call then returns the default rectangle, so it
                // recurses at most once.
                if (_current == "default")
                {
                    return new Rectangle(Style._location, Style._size);
                }
                else
                {
                    try
                    {
                        Rectangle rect = (Rectangle)Style.Positions[_current];
                        return rect;
                    }
                    catch
                    {
                        _current = "default";
                        return CurrentRect;
                    }
                }
            }
        }

        /// <summary>
        /// 获得Panel内部X
        /// </summary>
        public int InnerX
        {
            // Example: location (10, 20), size 200x100 and padding of 5 left, 5 right, 8 top and 4
            // bottom give InnerX 15, InnerY 28, InnerWidth 190 and InnerHeight 88.
            get { return _location.X + Style._paddingLeft; }
        }

        /// <summary>
        /// 获得Panel内部Y
        /// </summary>
        public int InnerY
        {
            get { return _location.Y + Style._paddingTop; }
        }

        /// <summary>
        /// 获得Panel内部宽度
        /// </summary>
        public int InnerWidth
        {
            get { return _size.Width - Style._paddingLeft - Style._paddingRight; }
        }

        /// <summary>
        /// 获得Panel内部高度
        /// </summary>
        public int InnerHeight
        {
            get { return _size.Height - Style._paddingTop - Style._paddingBottom; }
        }
        #endregion  // Property

        #region Constructor
        /// <summary>
		/// 构造
		/// </summary>
		/// <remarks>
		/// 建立样式.
		/// </remarks>
        public ElementPanel()
        {
            // Each panel owns a fresh style, which Style casts back on every access.
            _style = new ElementPanelStyle();
        }
        #endregion  // Constructor

        #region Public Method
        /// <summary>
        /// 继承来的绘制方法
        /// </summary>
        /// <param name="e">Paint 事件</param>
        public override void OnPaint(PaintEventArgs e)
        {
            // Visible is not checked here, so callers or overriding classes decide whether the
            // background is drawn.
            DrawBackground(e.Graphics);
        }

        /// <summary>
        /// 继承来的窗口大小改变事件的处理方法
        /// </summary>
        /// <param name="w">窗口宽度</param>
        /// <param name="h">窗口高度</param>
        public override void OnSizeChanged(int w, int h)
        {
            // w and h are the window size. The current layout rectangle is mapped against it using
            // the style's x, y, horizontal and vertical alignment, and the result replaces both
            // _location and _size.
            Rectangle rect = EStyleBase.StyleRectToWindowRect(CurrentRect,
                Style._xAlignment,
                Style._yAlignment,
                Style._horAlignment,
                Style._verAlignment,
                new Size(w, h));
            _location = rect.Location;
            _size = rect.Size;
        }

        /// <summary>
        /// 处理外部位置设定事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnPositionChanged(object sender, PositionEventArgs e)
        {
            // sender must be an EForm, because its width and height are used for the relayout at
            // the end.
            EForm form = sender as EForm;
            try
            {
                // Switches to the named layout when Style.Positions has that key; otherwise, or on
                // any exception, it returns to "default".
                if (Style.Positions.ContainsKey(e.EventName))
                {
                    Rectangle rc = (Rectangle)Style.Positions[e.EventName];
                    _current = e.EventName;
                }
                else
                {
                    _current = "default";
                }
            }
            catch
            {
                _current = "default";
            }

            // Lays out again at once, so the new layout takes effect without waiting for a window
            // resize.
            OnSizeChanged(form.Width, form.Height);
        }
        #endregion  // Public Method

        #region Child Element 绘制
        /// <summary>
        /// 绘制背景
        /// </summary>
        private void DrawBackground(Graphics g)
        {
            // top-left
            if (Style._backgroundTL != null)
            {
                // Same draw order as the form background, but relative to _location and without a
                // resize grip: corners at natural size, then edges and centre tiled between them,
                // with the bottom corners drawn before the bottom edge.
                g.DrawImage(Style._backgroundTL,
                    _location.X, _location.Y,
                    Style._backgroundTL.Width, Style._backgroundTL.Height);
            }
            // top-right
            if (Style._backgroundTR != null)
            {
                g.DrawImage(Style._backgroundTR,
                    _location.X + _size.Width - Style._backgroundTR.Width, _location.Y,
                    Style._backgroundTR.Width, Style._backgroundTR.Height);
            }
            // top-border
            if (Style._backgroundT != null)
            {
                DrawBackgroundTop(g);
            }
            // left-border
            if (Style._backgroundL != null)
            {
                DrawBackgroundLeft(g);
            }
            // right-border
            if (Style._backgroundR != null)
            {
                DrawBackgroundRight(g);
            }
            // center
            if (Style._backgroundC != null)
            {
                DrawBackgroundCenter(g);
            }
            // bottom-left
            if (Style._backgroundBL != null)
            {
                g.DrawImage(Style._backgroundBL,
                    _location.X, _location.Y + _size.Height - Style._backgroundBL.Height,
                    Style._backgroundBL.Width, Style._backgroundBL.Height);
            }
            // bottom-right
            if (Style._backgroundBR != null)
            {
                g.DrawImage(Style._backgroundBR,
                    _location.X + _size.Width - Style._backgroundBR.Width,
                    _location.Y + _size.Height - Style._backgroundBR.Height,
                    Style._backgroundBR.Width, Style._backgroundBR.Height);
            }
            // bottom
            if (Style._backgroundB != null)
            {
                DrawBackgroundBottom(g);
            }
        }

        /// <summary>
        /// 绘制背景顶部边框
        /// </summary>
        private void DrawBackgroundTop(Graphics g)
        {
            // 背景
            int left = Style._backgroundTL != null ? Style._backgroundTL.Width : 0;
            int right = Style._backgroundTR != null ? Style._backgroundTR.Width : 0;
            // Example: a width of 200 with an 8-pixel top-left and a 10-pixel top-right corner
            // gives a 182-pixel top edge starting 8 pixels in from _location.X.
            int w = _size.Width - left - right;
            int h = Style._backgroundT.Height;
            int x = left;
            int y = 0;

            DrawStretchBitmap(g,
                Style._backgroundT,
                _location.X + x, _location.Y + y, w, h);
        }

        /// <summary>
        /// 绘制左侧边框
        /// </summary>
        private void DrawBackgroundLeft(Graphics g)
        {
            // 背景
            int top = Style._backgroundTL != null ? Style._backgroundTL.Height : 0;
            int bottom = Style._backgroundBL != null ? Style._backgroundBL.Height : 0;
            int w = Style._backgroundL.Width;
            // The left edge spans the height between the top-left and bottom-left corners; with no
            // corners it runs the full height.
            int h = _size.Height - top - bottom;
            int x = 0;
            int y = top;

            DrawStretchBitmap(g,
                Style._backgroundL,
                _location.X + x, _location.Y + y, w, h);
        }

        /// <summary>
        /// 绘制右侧边框
        /// </summary>
        private void DrawBackgroundRight(Graphics g)
        {
            // 背景
            int top = Style._backgroundTR != null ? Style._backgroundTR.Height : 0;
            int bottom = Style._backgroundBR != null ? Style._backgroundBR.Height : 0;
            int w = Style._backgroundR.Width;
            int h = _size.Height - top - bottom;
            // x is relative to the panel, so the right edge's outer side lines up with the panel's
            // right side.
            int x = _size.Width - Style._backgroundR.Width;
            int y = top;

            DrawStretchBitmap(g,
                Style._backgroundR,
                _location.X + x, _location.Y + y, w, h);
        }

        /// <summary>
        /// 绘制底部边框
        /// </summary>
        private void DrawBackgroundBottom(Graphics g)
        {
            // 背景
            int left = Style._backgroundBL != null ? Style._backgroundBL.Width : 0;
            int right = Style._backgroundBR != null ? Style._backgroundBR.Width : 0;
            int w = _size.Width - left - right;
            int h = Style._backgroundB.Height;
            int x = left;
            int y = _size.Height - Style._backgroundB.Height;

            DrawStretchBitmap(g,
                Style._backgroundB,
                _location.X + x, _location.Y + y, w, h);
        }

        /// <summary>
        /// 绘制中间区域
        /// </summary>
        private void DrawBackgroundCenter(Graphics g)
        {
            // 背景
            int left = Style._backgroundL != null ? Style._backgroundL.Width : 0;
            int right = Style._backgroundR != null ? Style._backgroundR.Width : 0;
            int top = Style._backgroundT != null ? Style._backgroundT.Height : 0;
            int bottom = Style._backgroundB != null ? Style._backgroundB.Height : 0;
            // The centre is inset by the edge thicknesses, not the corner sizes, so edges and
            // centre meet even when corners are larger.
            int w = _size.Width - left - right;
            int h = _size.Height - top - bottom;
            int x = left;
            int y = top;

            DrawStretchBitmap(g,
                Style._backgroundC,
                _location.X + x, _location.Y + y, w, h);
        }

        /// <summary>
        /// The bitmap is tiled, not scaled: a TextureBrush with WrapMode.Tile fills a temporary w
        /// by h bitmap from its origin, so tiles always start at the area's top-left, and that
        /// bitmap is then drawn at x, y. Null images and non-positive sizes draw nothing.
        /// </summary>
        private void DrawStretchBitmap(Graphics g, Bitmap bmp, int x, int y, int w, int h)
        {
            if (bmp == null)
            {
                return;
            }

            if (w <= 0 || h <= 0)
            {
                return;
            }

            TextureBrush texture =
                new TextureBrush(bmp,
                WrapMode.Tile,
                new Rectangle(0, 0, bmp.Width, bmp.Height));
            Bitmap bitmapBackup = new Bitmap(w, h);  // 相当于后台缓存

            Graphics gBackup = Graphics.FromImage(bitmapBackup);
            gBackup.FillRectangle(texture, 0, 0, w, h);
            g.DrawImage(bitmapBackup, x, y);
            gBackup.Dispose();
            bitmapBackup.Dispose();
            texture.Dispose();
        }
        #endregion
    }
}
