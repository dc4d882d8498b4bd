/*
 * Shows a borderless window skinned from bitmaps in an EFormStyle and hosts two lists of drawn
 * elements. Each resize draws the window background into a back-buffer bitmap, shapes the window
 * from that buffer when the style has a transparent colour, and lays out both element managers.
 * OnPaint then copies the buffer and paints the dynamic elements, then the main elements, then a
 * dark title overlay while the window is inactive. WndProc answers hit tests so the title strip
 * drags and the edges and corner resize, while points over elements stay client. SetTheme builds
 * or restyles elements from XML.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml;
using Zenmevio.Utils;

namespace Zenmevio.Client.Pc
{
    public class EForm : Form
    {
        #region member variable
        #region public
        /// <summary>
        /// Main elements: they receive the mouse events forwarded from the form, decide which
        /// points stay client during hit testing, and are painted on top.
        /// </summary>
        private ElementsManager _elementmgr;
        /// <summary>
        /// Theme panels and statics: they are laid out and painted beneath the main elements, but
        /// this form never passes them mouse events.
        /// </summary>
        private ElementsManager _dynamicElements;
        #endregion  // public

        #region private data
        private EFormStyle _style;
        /// <summary>
        /// Owned by the form and replaced on every resize through BackBufferBitmap, which disposes
        /// the previous bitmap.
        /// </summary>
        private Bitmap _backbuffer_bitmap;
        public ToolTip toolTip;
        #endregion  // private data
        #endregion  // member variable

        #region Property
        public ElementsManager ElementMgr
        {
            get { return _elementmgr; }
        }

        public ElementsManager DynamicElementsMgr
        {
            get { return _dynamicElements; }
        }

        /// <summary>
        /// 设置样式
        /// </summary>
        public EFormStyle Style
        {
            get { return _style; }
            set { _style = value; }
        }

        /// <summary>
        /// 获得窗口右下角的区域
        /// </summary>
        private Rectangle ResizeCorner
        {
            // Example: a 400x300 form with a 16x16 resize image gives the rectangle (384, 284, 16,
            // 16). With no resize image, an empty rectangle at the origin is returned.
            get
            {
                if (Style._resize != null)
                {
                    int width = Style._resize.Width;
                    int height = Style._resize.Height;
                    return new Rectangle(Width - width, Height - height, width, height);
                }
                return new Rectangle(0, 0, 0, 0);
            }
        }      

        /// <summary>
        /// 作为绘制缓冲区的Bitmap，使用者不需要负责释放内存
        /// </summary>
        public Bitmap BackBufferBitmap
        {
            set
            {
                // 释放原来的BackBufferBitmap
                if (BackBufferBitmap != null)
                {
                    // The previous buffer is disposed before the new one is stored, so no caller
                    // should keep drawing with a bitmap obtained earlier.
                    BackBufferBitmap.Dispose();
                }
                this._backbuffer_bitmap = value;
            }
            get
            {
                return _backbuffer_bitmap;
            }
        }

        /// <summary>
        /// 设置窗口异形
        /// </summary>
        public Region WndRegion
        {
            get
            {
                return this.Region;
            }
            set
            {
                if (WndRegion != null)
                {
                    // The current Region is disposed before the new one is assigned, so a Region
                    // passed to this setter becomes owned by the form.
                    WndRegion.Dispose();
                }
                this.Region = value;
            }
        }
        #endregion  // Property

        #region Event Handler
        /// <summary>
        /// 继承Form的SizeChanged事件的处理
        /// </summary>
        private void EForm_SizeChanged(object sender, System.EventArgs e)
        {
            // Hooked to SizeChanged in InitializeComponent and skipped in the designer. The steps
            // run in this order: create a 24-bit buffer the size of the window, draw the
            // background into it, derive the window shape from it, then lay out elements and
            // repaint everything.
            if (this.DesignMode)
            {
                return;
            }

            // 生成BackBufferBitmap
            BackBufferBitmap = new Bitmap(Width, Height, PixelFormat.Format24bppRgb);
            // 绘制BackBufferBitmap
            Graphics graphics = Graphics.FromImage(BackBufferBitmap);
            DrawBackground(graphics);

            // 改变异形
            if (Style.TransParentColor != null)
            {
                // The freshly drawn buffer and the transparent colour go to
                // BitmapToRegion.Convert, and WndRegion installs the result after disposing the
                // old region.
                WndRegion = BitmapToRegion.Convert(BackBufferBitmap, Style.TransParentColor.Color,
                    TransparencyMode.ELEMENT_COLOR, 0, 0);
            }

            // 绘制前调整所有元素位置
            ElementMgr.OnSizeChanged(Width, Height);
            // Both managers are laid out for the new size before Invalidate, so the repaint uses
            // the new positions.
            _dynamicElements.OnSizeChanged(Width, Height);

            // 刷新
            Invalidate();
        }

        /// <summary>
        /// 继承Form的绘制事件的处理
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Paint order sets the stacking: the buffer as backdrop, dynamic elements above it,
            // main elements above those, and the inactive-title overlay over everything.
            if (this.DesignMode)
                return;

            base.OnPaint(e);

            // 使用BackBufferBitmap作为背景
            Graphics g = e.Graphics;
            g.DrawImage(BackBufferBitmap, 0, 0);

            // 遍历动态子元素
            _dynamicElements.OnPaint(e);

            // 遍历子元素
            ElementMgr.OnPaint(e);

            // 绘制非激活状态
            PaintDeactive(g);
        }

        /// <summary>
        /// 处理Form的WndProc消息,实现拖动和按钮指示
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // WM_NCHITTEST starts with the answer 1 (HTCLIENT), which stays whenever the point is
            // over a main element. The point is unpacked from the low and high words of LParam as
            // screen x and y, then converted to client coordinates. It is passed to the main
            // elements as a synthetic mouse move, because a point answered as non-client produces
            // no ordinary client mouse move.
            if (m.Msg == WM_NCHITTEST)
            {
                // 默认为客户区
                m.Result = new IntPtr(1);

                // 获得当前的鼠标位置
                Point p = this.PointToClient(new Point(unchecked((int)m.LParam.ToInt64())));

                // 判断鼠标是否在某个元素上,是则退出
                if (ElementMgr.MouseOnElement(p))
                    return;

                // 模拟鼠标消息
                ElementMgr.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));

                // The first matching check wins, in this order: resize corner, top 4 pixels, title
                // strip, bottom 4 pixels, left 4, right 4. Example on a 400x300 form with a
                // 30-pixel title: (200, 2) gives HTTOP, (200, 20) and even (2, 20) give HTCAPTION
                // because the title test comes before the left edge, (398, 150) gives HTRIGHT, and
                // (200, 150) stays client.
                if (ElementsManager.PointInRect(p, ResizeCorner))
                {
                    // 右下角改变窗口大小
                    m.Result = new IntPtr(HTBOTTOMRIGHT);
                    return;
                }
                else
                {
                    int x = p.X;
                    int y = p.Y;

                    if (y < 4)
                    {
                        // 顶部拉伸窗口
                        m.Result = new IntPtr(HTTOP);
                        return;
                    }
                    else if (y < Style._titleHeight)
                    {
                        // 在顶部, 应该是标题, 所以说可以拖动
                        m.Result = new IntPtr(HTCAPTION);
                        return;
                    }
                    else if (y > (Height - 4))
                    {
                        // 底部拉伸窗口
                        m.Result = new IntPtr(HTBOTTOM);
                        return;
                    }
                    else if (x < 4)
                    {
                        // 左侧拉伸窗口
                        m.Result = new IntPtr(HTLEFT);
                        return;
                    }
                    else if (x > Width - 4)
                    {
                        // 右侧拉伸窗口
                        m.Result = new IntPtr(HTRIGHT);
                        return;
                    }
                }
            }
            else if (m.Msg == WM_NCLBUTTONDBLCLK)
            {
                // Non-client double-clicks are swallowed, so double-clicking the caption area does
                // not maximise or restore the window.
                return;
            }
            // 其他消息按照正常流程走
            base.WndProc(ref m);
        }
        #endregion  // Event Handler

        #region Constructor
        public EForm()
        {
            // InitializeComponent runs first, creating the tooltip and hooking SizeChanged; the
            // style, its StyleChanged hook and both managers are created after it.
            InitializeComponent();

            // 设置双缓冲
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // ResizeRedraw is off because EForm_SizeChanged invalidates explicitly after
            // rebuilding the buffer; user painting with double buffering avoids flicker when the
            // buffer is copied.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, false);
            SetStyle(ControlStyles.UserPaint, true);

            _style = new EFormStyle();
            _style.StyleChanged += new EventHandler(style_StyleChanged);

            _elementmgr = new ElementsManager(this);
            _dynamicElements = new ElementsManager(this);

        }

        /// <summary>
        /// 样式改变事件，用于重绘form
        /// </summary>
        private void style_StyleChanged(object sender, EventArgs e)
        {
            // Runs on every StyleChanged: it applies the style's size limits, redraws the
            // background into the existing buffer and repaints. The window shape and element
            // layout stay as they are until the next resize. The buffer must already exist, which
            // means a resize has happened.
            MinimumSize = new Size(Style._minWidth, Style._minHeight);
            MaximumSize = new Size(Style._maxWidth, Style._maxHeight);
            // 重新生成背景图片
            Graphics g = Graphics.FromImage(BackBufferBitmap);
            DrawBackground(g);
            // 刷新窗口
            Invalidate();
        }

        #endregion  // Constructor

        #region child element
        /// <summary>
        /// 以样式为背景绘图
        /// </summary>
        private void DrawBackground(Graphics g)
        {
            // top-left
            if (_style._backgroundTL != null)
            {
                // Layers are drawn in this order, each over the previous: top corners, top edge,
                // side edges, centre, bottom corners, bottom edge, then the resize grip. Corners
                // keep their natural size while edges and centre are tiled between them, and any
                // null image is skipped.
                g.DrawImage(_style._backgroundTL,
                    0, 0,
                    _style._backgroundTL.Width, _style._backgroundTL.Height);
            }

            // top-right
            if (_style._backgroundTR != null)
            {
                // Right-hand pieces are anchored to the current width, so they follow the window's
                // right side on resize.
                g.DrawImage(_style._backgroundTR,
                    Width - _style._backgroundTR.Width, 0,
                    _style._backgroundTR.Width, _style._backgroundTR.Height);
            }

            // top-border
            if (_style._backgroundT != null)
            {
                DrawBackgroundTop(g);
            }

            // left-border
            if (_style._backgroundL != null)
            {
                DrawBackgroundLeft(g);
            }

            // right-border
            if (_style._backgroundR != null)
            {
                DrawBackgroundRight(g);
            }

            // center
            if (_style._backgroundC != null)
            {
                DrawBackgroundCenter(g);
            }

            // bottom-left
            if (_style._backgroundBL != null)
            {
                g.DrawImage(_style._backgroundBL,
                    0, Height - _style._backgroundBL.Height,
                    _style._backgroundBL.Width, _style._backgroundBL.Height);
            }

            // bottom-right
            if (_style._backgroundBR != null)
            {
                g.DrawImage(_style._backgroundBR,
                    Width - _style._backgroundBR.Width,
                    Height - _style._backgroundBR.Height,
                    _style._backgroundBR.Width, _style._backgroundBR.Height);
            }

            // bottom-border
            if (_style._backgroundB != null)
            {
                DrawBackgroundBottom(g);
            }

            if (Style._resize != null)
            {
                DrawResize(g, Style._resize);
            }
        }

        /// <summary>
        /// 绘制背景顶部边框
        /// </summary>
        private void DrawBackgroundTop(Graphics g)
        {
            // 背景
            int left = Style._backgroundTL != null ? Style._backgroundTL.Width : 0;
            // Example: a 400-pixel-wide form with 10-pixel top-left and 12-pixel top-right corners
            // gets a 378-pixel top edge starting at x = 10. If the corners are wider than the
            // form, w is not positive and nothing is drawn.
            int right = Style._backgroundTR != null ? Style._backgroundTR.Width : 0;
            int w = Width - left - right;
            int h = _style._backgroundT.Height;
            int x = left;
            int y = 0;

            DrawStretchBitmap(g,
                _style._backgroundT,
                x, y, w, h);
        }

        /// <summary>
        /// 绘制左侧边框
        /// </summary>
        private void DrawBackgroundLeft(Graphics g)
        {
            // 背景
            int top = Style._backgroundTL != null ? Style._backgroundTL.Height : 0;
            // The left edge fills the height between the top-left and bottom-left corners, using
            // only the corners on its own side.
            int bottom = Style._backgroundBL != null ? Style._backgroundBL.Height : 0;
            int w = _style._backgroundL.Width;
            int h = Height - top - bottom;
            int x = 0;
            int y = top;

            DrawStretchBitmap(g,                
                _style._backgroundL,
                x, y, w, h);
        }

        /// <summary>
        /// 绘制右侧边框
        /// </summary>
        private void DrawBackgroundRight(Graphics g)
        {
            // 背景
            int top = Style._backgroundTR != null ? Style._backgroundTR.Height : 0;
            int bottom = Style._backgroundBR != null ? Style._backgroundBR.Height : 0;
            int w = _style._backgroundR.Width;
            int h = Height - top - bottom;
            // The right edge's outer side lines up with the window's right side.
            int x = Width - _style._backgroundR.Width;
            int y = top;
            
            DrawStretchBitmap(g,
                _style._backgroundR,
                x, y, w, h);
        }

        /// <summary>
        /// 绘制底部边框
        /// </summary>
        private void DrawBackgroundBottom(Graphics g)
        {
            // 背景
            int left = Style._backgroundBL != null ? Style._backgroundBL.Width : 0;
            int right = Style._backgroundBR != null ? Style._backgroundBR.Width : 0;
            int w = Width - left - right;
            int h = _style._backgroundB.Height;
            int x = left;
            // The bottom edge's lower side lines up with the window bottom, between the two bottom
            // corners.
            int y = Height - _style._backgroundB.Height;

            DrawStretchBitmap(g,
                _style._backgroundB,
                x, y, w, h);
        }

        /// <summary>
        /// 绘制中间区域
        /// </summary>
        private void DrawBackgroundCenter(Graphics g)
        {
            // 背景
            int left = Style._backgroundL != null ? Style._backgroundL.Width : 0;
            // The centre is inset by the edge thicknesses, not the corner sizes. For a 400x300
            // form with 5-pixel side edges, a 30-pixel top edge and a 6-pixel bottom edge, it
            // fills 390x264 starting at (5, 30).
            int right = Style._backgroundR != null ? Style._backgroundR.Width : 0;
            int top = Style._backgroundT != null ? Style._backgroundT.Height : 0;
            int bottom = Style._backgroundB != null ? Style._backgroundB.Height : 0;
            int w = Width - left - right;
            int h = Height - top - bottom;
            int x = left;
            int y = top;

            DrawStretchBitmap(g,
                _style._backgroundC,
                x, y, w, h);
        }

        /// <summary>
        /// Tiles rather than scales: a TextureBrush with WrapMode.Tile fills a temporary w by h
        /// bitmap from its origin, so tiling restarts at the target's top-left, and that bitmap is
        /// then drawn at x, y. Null images and non-positive areas draw nothing.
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

            using (TextureBrush texture =  
                new TextureBrush(bmp,
                WrapMode.Tile,
                new Rectangle(0, 0, bmp.Width, bmp.Height)))
            using (Bitmap bitmapBackup = new Bitmap(w, h))  // 相当于后台缓存
            using (Graphics gBackup = Graphics.FromImage(bitmapBackup))
            {
                gBackup.FillRectangle(texture, 0, 0, w, h);
                g.DrawImage(bitmapBackup, x, y);
            }
        }

        private void DrawResize(Graphics g, Bitmap bmp)
        {
            // 如果透明色是个空，则无需进行透明色处理
            if (Style.TransParentColor != null)  
            {
                // With a transparent colour set, SetColorKey on that single colour skips those
                // grip pixels, so the background already in the buffer shows through them. The
                // grip is anchored bottom-right, matching ResizeCorner.
                ImageAttributes image_attr = new ImageAttributes();
                image_attr.SetColorKey(Style.TransParentColor.Color, Style.TransParentColor.Color);
                g.DrawImage(bmp,
                    new Rectangle(Width - bmp.Width, Height - bmp.Height, bmp.Width, bmp.Height),
                    0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, image_attr);
            }
            else
            {
                g.DrawImage(bmp,
                    new Rectangle(Width - bmp.Width, Height - bmp.Height, bmp.Width, bmp.Height),
                    0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel);
            }
        }

        /// <summary>
        /// 在非活动窗口的标题栏上绘制半透明遮罩
        /// </summary>
        private void PaintDeactive(Graphics g)
        {
            // When the window is inactive, a black strip as wide as the window and as tall as the
            // title is drawn over the title. Its colour matrix keeps RGB and scales alpha to 0.2,
            // which darkens the title by about a fifth. It is drawn straight onto the paint
            // Graphics on each paint, not into the buffer.
            if (!bActived)
            {
                using (Bitmap bitmap = new Bitmap(Width, Style._titleHeight))
                {
                    Graphics bitmap_g = Graphics.FromImage(bitmap);
                    bitmap_g.FillRectangle(new SolidBrush(Color.Black), 0, 0, bitmap.Width, bitmap.Height);

                    ImageAttributes image_attr = new ImageAttributes();
                    ColorMatrix color_matrix = new ColorMatrix();
                    color_matrix.Matrix00 = 1.0f;
                    color_matrix.Matrix11 = 1.0f;
                    color_matrix.Matrix22 = 1.0f;
                    color_matrix.Matrix33 = 0.2f;
                    color_matrix.Matrix44 = 1.0f;
                    image_attr.SetColorMatrix(color_matrix);

                    Rectangle rect = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
                    g.DrawImage(bitmap, rect, 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, image_attr);
                }
            }
        }

        #endregion

        #region Zenmevio

        #region 成员变量
        //Windows消息
        private const int HTBOTTOMRIGHT = 17;
        /// <summary>
        /// Standard Win32 hit-test codes returned for WM_NCHITTEST, plus the two message numbers
        /// WndProc handles.
        /// </summary>
        private const int HTBOTTOM = 15;
        private const int HTLEFT = 10;
        private const int HTRIGHT = 11;
        private const int HTTOP = 12;
        private const int HTCAPTION = 2;
        private const int WM_NCHITTEST = 0x84;
        private const int WM_NCLBUTTONDBLCLK = 0xA3;
        private IContainer components;
        /// <summary>
        /// Starts true; OnActivated and OnDeactivate toggle it and invalidate the window, so
        /// PaintDeactive runs with the new state.
        /// </summary>
        private bool bActived = true;
        #endregion

        #region 初始化与释放
        /// <summary>
        /// 初始化
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new ToolTip(components);
            this.SuspendLayout();
            // 
            // EForm
            // 
            this.BackgroundImageLayout = ImageLayout.None;
            this.DoubleBuffered = true;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "EForm";
            this.SizeChanged += new System.EventHandler(this.EForm_SizeChanged);
            this.ResumeLayout(false);
        }
        #endregion

        #region 鼠标消息的处理
        /// <summary>
        /// 处理鼠标的移动消息
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Base runs first, so the form's own MouseMove handlers fire before the main elements
            // see the event; down and up follow the same order.
            base.OnMouseMove(e);

            // 传递鼠标事件
            ElementMgr.OnMouseMove(e);
        }

        /// <summary>
        /// 处理鼠标按下的消息
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            // 传递鼠标事件
            ElementMgr.OnMouseDown(e);
        }

        /// <summary>
        /// 处理鼠标起来的消息
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);

            // 传递鼠标事件
            ElementMgr.OnMouseUp(e);
        }

        /// <summary>
        /// 处理鼠标点击的消息
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            // 如果鼠标在某个控件上,则忽略消息
            if (ElementMgr.MouseOnElement(new Point(e.X, e.Y)))
                return;

            // The form's MouseClick event fires only when the click misses every main element, and
            // this override passes no click on to the elements.
            base.OnMouseClick(e);
        }
        #endregion

        #region 建立窗体
        /// <summary>
        /// 判断是否处于活动状态,改变透明度
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            bActived = true;
            this.Invalidate();
            base.OnActivated(e);
        }

        /// <summary>
        /// 判断是否处于活动状态,改变透明度
        /// </summary>
        protected override void OnDeactivate(EventArgs e)
        {
            bActived = false;
            this.Invalidate();
            base.OnDeactivate(e);
        }
        #endregion

        #region 新增功能
        private void EForm_Invalidate(object sender, InvalidateEventArgs e)
        {
            // Handles an element's Invalidate event, so sender must be an Element. Only that
            // element's current rectangle is invalidated, and ForceRedraw calls Update to paint it
            // before returning.
            Element element = (Element)sender;

            // 重绘元素所在区域
            this.Invalidate(element.Rectangle);

            // 是否重绘
            if (e.ForceRedraw)
                this.Update();
        }

        /// <summary>
        /// 增加一个元素
        /// </summary>
        public void AddElement(Element element)
        {
            // The Invalidate hook is attached before the element joins the main manager. Elements
            // that SetTheme puts straight into the dynamic manager get no such hook.
            element.Invalidate += new InvalidateEventHandler(EForm_Invalidate);
            ElementMgr.Controls.Add(element);
        }

        /// <summary>
        /// 设置窗体的 xml 格式风格
        /// </summary>
        protected virtual void SetStyle(XmlElement elem)
        {

        }

        /// <summary>
        /// 将一个xml的基本主题设置定义到 form 上
        /// </summary>
        public virtual void SetTheme(XmlElement elem)
        {
            
            // Each child element of elem is handled by its name; text, comments and other
            // non-element nodes are skipped.
            XmlNodeList nodes = elem.ChildNodes;
            foreach (XmlNode node in nodes)
            {
                XmlElement theme_elem = node as XmlElement;
                if (theme_elem == null)
				{
					continue;
				}
                else if (theme_elem.Name == "Form")
                {
                    // A Form entry applies to this window's own EFormStyle.
                    this.Style.SetStyle(theme_elem);
                }
                else if (theme_elem.Name == "Button")
                {
                    string id = theme_elem.GetAttribute("id");
                    // An existing id restyles the element in place. An unknown id adds a new
                    // button with the Invalidate hook.
                    Element element = this.ElementMgr.Controls.Search(id);
                    if (element != null)
                    {
                        element._style.SetStyle(theme_elem);
                    }
                    else
                    {
                        ElementButton button = new ElementButton();
                        button.Style.SetStyle(theme_elem);
                        this.AddElement(button);
                    }
                }
                else if (theme_elem.Name == "Panel")
                {
                    string id = theme_elem.GetAttribute("id");
                    // Panels are matched by id in the main manager first, then in the dynamic one.
                    // An unmatched id creates a new ElementPanel at the head of the dynamic list,
                    // without the Invalidate hook.
                    Element element = this.ElementMgr.Controls.Search(id) ?? this._dynamicElements.Controls.Search(id);
                    if (element != null)
                    {
                        element._style.SetStyle(theme_elem);
                    }
                    else
                    {
                        ElementPanel panel = new ElementPanel();
                        panel.Style.SetStyle(theme_elem);
                        this._dynamicElements.Controls.AddHead(panel);
                    }
                }
                else if (theme_elem.Name == "Static")
                {
                    // Static entries are never matched by id: each one adds a new ElementStatic at
                    // the head of the dynamic list.
                    ElementStatic _static = new ElementStatic();
                    _static.Style.SetStyle(theme_elem);
                    this._dynamicElements.Controls.AddHead(_static);
                }
                else
                {
                    // Any other name goes to the virtual SetStyle(XmlElement) hook, which does
                    // nothing in this class.
                    this.SetStyle(theme_elem);
                }
            }
        }


        public virtual void ChangeThemeColor(int hue, double sat, double lum)
        {
            // Applies the same hue, saturation and luminance change to the form style and to every
            // element in both managers; this method does not itself repaint or rebuild the buffer.
            Style.ChangeColor(hue, sat, lum);
            foreach (Element element in this.ElementMgr.Controls)
            {
                element._style.ChangeColor(hue, sat, lum);
            }
            foreach (Element element in this.DynamicElementsMgr.Controls)
            {
                element._style.ChangeColor(hue, sat, lum);
            }
        }
        #endregion
        #endregion
    }
}
