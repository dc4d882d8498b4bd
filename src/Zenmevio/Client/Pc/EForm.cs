using System;
using System.Windows.Forms;
using Zenmevio.Client.Utils.Win32;
using System.Xml;
using System.Runtime.InteropServices;
using Zenmevio.Client.Pc.Theme;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

using Zenmevio.Utils;
using Zenmevio.Client.Pc.IMForm;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Base Form of all user interface. this form is a extend of windows.form. 
    /// </summary>
    /// <para type="overview">概述</para>
    public class EForm : Form
    {
        private const int WM_NCACTIVATE = 0x0086;
        private const int WM_NCLBUTTONDBLCLK = 0x00A3;

        /// <summary>
        /// for auto hide show
        /// </summary>
        private AutoHideShowHelper _autohideShowHlp;
        public AutoHideShowHelper AutohideShowHlp
        {
            get
            {
                return _autohideShowHlp;
            }
        }

        private static bool _stick = true;
        /// <summary>
        /// about window can stick with another window
        /// </summary>
        public static bool Stick
        {
            get
            {
                return EForm._stick;
            }

            set
            {
                EForm._stick = value;
            }
        }

        private StickyWindowHelper _stickyWindow;
        
        /// <summary>
        /// element managers to manage elements. every form has an element
        /// </summary>
        private ElementsManager _elementmgr;
        /// <summary>
        /// dynamic elements
        /// </summary>
        private ElementsManager _dynamicElements;

        /// <summary>
        /// element manager of this form.
        /// all of the elements put on this form will be added to this manger.
        /// this manager will handle formresize event of the form.
        /// </summary>
        public ElementsManager ElementMgr
        {
            get
            {
                return _elementmgr;
            }
        }

        /// <summary>
        /// dynamic element manager for dynamic elements
        /// </summary>
        public ElementsManager DynamicElementsMgr
        {
            get
            {
                return _dynamicElements;
            }
        }

        /// <summary>
        /// form style of this form. form style hold the backgrond of the form ,
        /// also hold color of this form,also hold fonts of this form.
        /// </summary>
        private EFormStyle _style;
        public EFormStyle Style
        {
            get
            {
                return _style;
            }
            set
            {
                _style = value;
            }
        }

        /// <summary>
        /// Resize corner :rect for handling resize corner
        /// </summary>
        private Rectangle ResizeCorner
        {
            get
            {
                // With no resize image the corner is empty, so the resize hit test never matches.
                if (Style._resize != null)
                {
                    int _width = Style._resize.Width;
                    int _height = Style._resize.Height;
                    return new Rectangle(
                        Width - _width,
                        Height - _height,
                        _width, _height);
                }
                return new Rectangle(0, 0, 0, 0);
            }
        }

        /// <summary>
        /// background buffer. it display every element created.
        /// every form has one.
        /// </summary>
        private Bitmap _backbuffer_bitmap;
        public Bitmap BackBufferBitmap
        {
            get
            {
                return _backbuffer_bitmap;
            }
            set
            {
                // The previous bitmap is disposed whenever a new one is assigned, so callers must
                // not keep using the old instance.
                if (BackBufferBitmap != null)
                {
                    BackBufferBitmap.Dispose();
                }
                _backbuffer_bitmap = value;
            }
        }

        /// <summary>
        /// help for ToolTip
        /// </summary>
        public System.Windows.Forms.ToolTip toolTip;
        private System.ComponentModel.IContainer components;

        new public double Opacity
        {
            get
            {
                return base.Opacity;
            }
            set
            {
                base.Opacity = value;
                RemoveCaption();
            }
        }

        new public Region WndRegion
        {
            get
            {
                return Region;
            }
            set
            {
                if (WndRegion != null)
                {
                    WndRegion.Dispose();
                }
                Region = value;

            }
        }

         
        void style_StyleChanged(object sender, EventArgs e)
        {
            MinimumSize = new Size(Style._minWidth, Style._minHeight);
            MaximumSize = new Size(Style._maxWidth, Style._maxHeight);
            
            Graphics g = Graphics.FromImage(BackBufferBitmap);
            DrawBackground(g);
            Invalidate();

        }

        /// <summary>
        /// when color changed, we should redraw the form ,
        /// for some code element changes it's color.
        /// </summary>
        /// <param name="sender">message</param>
        /// <param name="e"> overflow message</param>
        void color_StyleChanged(object sender, EventArgs e)
        {
            System.Drawing.Graphics g = Graphics.FromImage(BackBufferBitmap);
            DrawBackground(g);

            Invalidate();
        }
        
        /// <summary>
        /// constructor. set form properties.
        /// Initial componentes for the form.
        /// initial style and element managers.
        /// </summary>
        public EForm()
        {
            InitializeComponent();

            // Opacity is set only when it differs from 1. The setter removes the caption again,
            // and that needs the handle, which this forces into being.
            if (ThemeManager.UsedOpacity != 1d)
            {
                this.Opacity = ThemeManager.UsedOpacity;
            }

            // All painting goes through OnPaint, which draws the prebuilt back buffer.
            // ResizeRedraw is off because EForm_SizeChanged rebuilds the buffer and invalidates by
            // itself.
            SetStyle(
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer |
                ControlStyles.UserPaint,
                true);
            SetStyle(ControlStyles.ResizeRedraw, false);
           
            _style = new EFormStyle();
            _style.StyleChanged += new EventHandler(style_StyleChanged);
            _style.ColorChanged += new EventHandler(color_StyleChanged);
            _elementmgr = new ElementsManager(this);
            _dynamicElements = new ElementsManager(this); 
            Disposed += new EventHandler(EForm_Disposed);

            // BossKey is static, so this handler keeps the form reachable until the Disposed
            // handler removes it.
            BossKey.HiddenEvent += new EventHandler(BossKey_HiddenEvent);

            #region startup AutoHideShowHelper
            _autohideShowHlp = new AutoHideShowHelper(this);
            #endregion

            _stickyWindow = new StickyWindowHelper(this);
            _stickyWindow.AHSCheckFormStateEvent += new StickyWindowHelper.AutoHideShowCheckFormCustomStateDlgt(_autohideShowHlp.StickSideHandler);
            _stickyWindow.AHSEnableTimerEvent += new StickyWindowHelper.AutoHideShowEnableTimerDlgt(_autohideShowHlp.EnableTimer);
        }

        void BossKey_HiddenEvent(object sender, EventArgs e)
        {
            HandleBossKey();
        }

        void EForm_Disposed(object sender, EventArgs e)
        {
            // Passing a new delegate with the same target and method removes the handler that was
            // added earlier.
            _style.StyleChanged -= new EventHandler(style_StyleChanged);
            _style.ColorChanged -= new EventHandler(color_StyleChanged);

            BossKey.HiddenEvent -= new EventHandler(BossKey_HiddenEvent);
        }

        /// <summary>
        /// handle boss key hotkey
        /// called outside
        /// </summary>
        protected virtual void HandleBossKey()
        {
            BossKey.HandleBossKeyEvent(this);
        }

        #region event handles, OnPaint,OnResize,OnMouseDown ,OnMouseUp,OnMouseClick

        /// <summary>
        /// paint the form's background buffer for the first time.
        /// then draw it with best effect,hight speedness.
        /// </summary>
        /// <param name="e">paint event arg</param>
        protected override void OnPaint(PaintEventArgs e)
        {     
            if (DesignMode)
            {
                return;
            }

            base.OnPaint(e);

            Graphics g = e.Graphics;

            g.DrawImage(BackBufferBitmap, 0, 0);

            if (_dynamicElements.Visible)
            {
                _dynamicElements.OnPaint(e);
            }

            if (ElementMgr.Visible)
            {
                ElementMgr.OnPaint(e);
            }
            PaintDeactive(g);
            // Mono copies its double buffer to the window as soon as the paint returns, before drawing
            // queued on this Graphics has landed; without the flush the window shows none of it.
            g.Flush();
        }

        /// <summary>
        /// Initiate windows form conponets.
        /// 
        /// ignore it.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            this.BackgroundImageLayout = ImageLayout.None;
            // 
            // EForm
            // 
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.DoubleBuffered = true;
            this.Name = "EForm";
            this.SizeChanged += new System.EventHandler(EForm_SizeChanged);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// remove caption and border of the form
        /// </summary>
        protected void RemoveCaption()
        {
            int n = (int)NativeMethods.GetWindowLong(Handle, WindowLongIndex.GWL_STYLE);
            // This clears the title bar and border bits on the live window, because WinForms may
            // have added them when the handle was created.
            n &= ~(NativeMethods.WS_CAPTION | NativeMethods.WS_BORDER); // no titlebar, no border
            NativeMethods.SetWindowLong(Handle, WindowLongIndex.GWL_STYLE, (IntPtr)n);
            if (!_captionRemoved)
            {
                // Windows keeps the window's outer size when its style changes; Mono sizes the
                // window by the frame CreateParams names, so it is sized once more for none.
                _captionRemoved = true;
                Size size = Size;
                Height = size.Height + 1;
                Size = size;
            }
        }

        /// <summary>
        /// when form load
        /// remove caption
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {

            base.OnLoad(e);
            this.RemoveCaption();

        }

        bool _inPosChanged = false;
        // Mono keeps no window style that SetWindowLong could change: it reads CreateParams at
        // every move, resize and show, so after RemoveCaption they leave the frame out as well.
        bool _captionRemoved;
        private bool _useStickerEffect;
        protected override CreateParams CreateParams
        {
            get
            {
                if (_inPosChanged || _captionRemoved)
                {
                    CreateParams cp = base.CreateParams;

                    // The mask 0x00CC0000 clears WS_CAPTION (0x00C00000), WS_THICKFRAME
                    // (0x00040000) and WS_SYSMENU (0x00080000). These styles are stripped
                    // while WM_WINDOWPOSCHANGED is being handled, which stops WinForms from
                    // putting the frame back when it syncs styles during that message, and
                    // once RemoveCaption has taken the frame off.
                    cp.Style = cp.Style & ~0x00CC0000; // no caption, sizing frame or system menu
                    cp.ExStyle = cp.ExStyle & ~0x00000100; // no raised window edge

                    return cp;
                }

                return base.CreateParams;
            }
        }

        public bool UseStikerEffect
        {
            get { return _useStickerEffect; }
            set { _useStickerEffect = value; }
        }


        /// <summary>
        /// windows message handler
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // Auto-hide and sticky handling see every message first, before the handling below,
            // which may swallow it.
            if (UseStikerEffect)
            {
                _autohideShowHlp.AutoHideShowWndProc(ref m);
                _stickyWindow.StickProc(ref m);
            }

            if (m.Msg == NativeMethods.WM_WINDOWPOSCHANGING)
            {
                InnerWin32.WINDOWPOS windowspos = (InnerWin32.WINDOWPOS)Marshal.PtrToStructure(m.LParam, typeof(InnerWin32.WINDOWPOS));

                // SWP_NOSIZE is cleared for positions at or below the top edge with a non-zero
                // size, so the size in the struct is applied. The changed struct is written back
                // into lParam so the system uses it.
                if (windowspos.y >= 0)
                {
                    if (windowspos.cx != 0 && windowspos.cy != 0)
                    {
                        windowspos.flags &= ~NativeMethods.SWP_NOSIZE;
                    }

                    Marshal.StructureToPtr(windowspos, m.LParam, true);
                }
            }

            if (m.Msg == NativeMethods.WM_WINDOWPOSCHANGED)
            {
                // The flag affects only CreateParams reads made inside base.WndProc for this
                // message, and is reset right after.
                _inPosChanged = true;
                base.WndProc(ref m);
                _inPosChanged = false;
                return;
            }

            // With no non-client area calculated, the client area covers the whole window, so the
            // skin draws its own border.
            if (m.Msg == NativeMethods.WM_NCCALCSIZE)
            {
                // Skip border and title bar
                return;
            }
            if (m.Msg == NativeMethods.WM_NCPAINT)
            {
                // Skip border and titlebar painting. Once RemoveCaption has taken them off there
                // are none to paint, and the default handling runs: Mono clears its pending
                // non-client expose there, and queues no repaint of the client area until then.
                if (_captionRemoved)
                {
                    DefWndProc(ref m);
                }
                return;
            }

            if (m.Msg == WM_NCACTIVATE)
            {
                // Returning TRUE lets activation go ahead without Windows repainting a frame. The
                // inactive look comes from PaintDeactive instead.
                m.Result = new IntPtr(1);
                // Skip repainting the frame on activation change.
                return;
            }

            if (m.Msg == NativeMethods.WM_NCHITTEST)
            {    
                // Hit test order: drawn elements first, so they stay clickable; then the resize
                // corner; then a 4-pixel band at the top, bottom, left and right; and Caption for
                // everything else, so the window can be dragged from anywhere.
                m.Result = new IntPtr(1); //mark this window can be dragged form inside anywhere
                // The lParam of WM_NCHITTEST packs screen x and y. The Point(int) constructor
                // splits it into low and high words, then the point is mapped to client
                // coordinates.
                Point pos = PointToClient(new Point(unchecked((int)m.LParam.ToInt64())));

                //為了讓按鈕能夠點擊
                if (ElementMgr.MouseOnElement(pos))
                {
                    return;
                }

                // Hover is fed to the elements here, because a Caption or border result means
                // normal WM_MOUSEMOVE messages are not sent.
                ElementMgr.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, pos.X, pos.Y, 0));
                 if (ElementsManager.PointInRect(pos, ResizeCorner))
                {
                    m.Result = new IntPtr((int)HitTest.BottomRight);
                    return;
                }

                int x = pos.X, y = pos.Y;

                if (y < 4)
                {
                    m.Result = new IntPtr((int)HitTest.Top);
                    return;
                }
                if (y > Height - 4)
                {
                    m.Result = new IntPtr((int)HitTest.Bottom);
                    return;
                }
                if (x < 4)
                {
                    m.Result = new IntPtr((int)HitTest.Left);
                    return;
                }
                if (x > Width - 4)
                {
                    m.Result = new IntPtr((int)HitTest.Right);
                    return;
                }
                
                m.Result = new IntPtr((int)HitTest.Caption);
                return;
            }


            if (m.Msg == NativeMethods.WM_NCRBUTTONDOWN)
            {
                // Right-clicks on the Caption area arrive as non-client messages, so they are
                // forwarded to the elements by hand.
                Point kp = PointToClient(new Point(unchecked((int)m.LParam.ToInt64())));

                OnNCRButtonDown(kp);
            }
            if (m.Msg == WM_NCLBUTTONDBLCLK)
            {
                // suppress double click on the caption
                return;
            }

            base.WndProc(ref m);

            return;

        }

        /// <summary>
        /// when size changed, we resize, and redraw the background 
        /// </summary>
        /// <param name="sender">message</param>
        /// <param name="e">overflow</param>
        void EForm_SizeChanged(object sender, EventArgs e)
        {
            if (DesignMode)
            {
                return;
            }
            if (BackBufferBitmap != null)
            {
                BackBufferBitmap.Dispose();
                BackBufferBitmap = null;
            }
            // The buffer always matches the window size. A 24bpp buffer has no alpha, so
            // transparency comes only from the colour key and from the window region built below.
            BackBufferBitmap = new Bitmap(Width, Height,PixelFormat.Format24bppRgb);
            Graphics g = System.Drawing.Graphics.FromImage(BackBufferBitmap);
            DrawBackground(g);
            g.Dispose();
            if (Style.TransParentColor != null)
            {
                // The pixels in the key colour are cut out of the window region, which gives a
                // shaped window. The old region is disposed by the WndRegion setter.
                WndRegion = BitmapToRegion.Convert(BackBufferBitmap, Style.TransParentColor.Color, TransparencyMode.ColorKeyTransparent);
            }
            // Elements are laid out after the background is redrawn and before invalidation, so
            // the next paint shows the new sizes together.
            ElementMgr.OnSizeChanged(Width, Height);
            _dynamicElements.OnSizeChanged(Width, Height);
            Invalidate();
        }

        private void DrawBackground(System.Drawing.Graphics g)
        {
            using (ImageAttributes ia = new ImageAttributes())
            {
                if (Style.TransParentColor != null)
                {
                    // Setting the same low and high key makes exactly that colour transparent when
                    // each piece is drawn. The area was filled with that colour first, so
                    // uncovered areas also drop out of the region.
                    ia.SetColorKey(Style.TransParentColor.Color, Style.TransParentColor.Color);

                    //To support transparent for form, draw backgroud with transparent color firstly
                    using (Brush br = new SolidBrush(Style.TransParentColor.Color))
                    {
                        g.FillRectangle(br, 0, 0, Width, Height);
                    }

                    // The theme recolouring matrix is applied only on the keyed path. Without a
                    // transparent colour the pieces are drawn unchanged.
                    if (ThemeManager.IsColorMatrix)
                    {
                        ia.SetColorMatrix(ThemeManager.ChangedColorMatrix);
                    }

                }
                //left top draw
                if (_style._backgroundTL != null)
                {
                    if (Style.TransParentColor != null)
                    {
                        g.DrawImage(_style._backgroundTL,
                            new Rectangle(0, 0, _style._backgroundTL.Width, _style._backgroundTL.Height),
                            0, 0, _style._backgroundTL.Width, _style._backgroundTL.Height, GraphicsUnit.Pixel, ia);
                    }
                    else
                    {
                        g.DrawImage(_style._backgroundTL,
                            0, 0, _style._backgroundTL.Width, _style._backgroundTL.Height);
                    }
                }
                //right top draw
                if (_style._backgroundTR != null)
                {
                    if (Style.TransParentColor != null)
                    {
                        g.DrawImage(_style._backgroundTR,
                            new Rectangle(Width - _style._backgroundTR.Width, 0, _style._backgroundTR.Width, _style._backgroundTR.Height),
                            0, 0, _style._backgroundTR.Width, _style._backgroundTR.Height, GraphicsUnit.Pixel, ia);
                    }
                    else
                    {
                        g.DrawImage(_style._backgroundTR,
                            Width - _style._backgroundTR.Width, 0, _style._backgroundTR.Width, _style._backgroundTR.Height);
                    }
                }
                //top
                if (_style._backgroundT != null)
                {
                    DrawBackgroundTop(g);
                }
                //left
                if (_style._backgroundL != null)
                {
                    DrawBackgroundLeft(g);
                }
                //right
                if (_style._backgroundR != null)
                {
                    DrawBackgroundRight(g);
                }
                //center
                if (_style._backgroundC != null)
                {
                    DrawBackgroundCenter(g);
                }
                //Bottom
                //left bottom
                if (_style._backgroundBL != null)
                {
                    if (Style.TransParentColor != null)
                    {
                        g.DrawImage(_style._backgroundBL,
                            new Rectangle(0, Height - _style._backgroundBL.Height, _style._backgroundBL.Width, _style._backgroundBL.Height),
                            0, 0, _style._backgroundBL.Width, _style._backgroundBL.Height, GraphicsUnit.Pixel, ia);
                    }
                    else
                    {
                        g.DrawImage(_style._backgroundBL,
                            0, Height - _style._backgroundBL.Height, _style._backgroundBL.Width, _style._backgroundBL.Height);
                    }
                }
                //right bottom
                if (_style._backgroundBR != null)
                {
                    if (Style.TransParentColor != null)
                    {
                        g.DrawImage(_style._backgroundBR,
                            new Rectangle(Width - _style._backgroundBR.Width, Height - _style._backgroundBR.Height, _style._backgroundBR.Width, _style._backgroundBR.Height),
                            0, 0, _style._backgroundBR.Width, _style._backgroundBR.Height, GraphicsUnit.Pixel, ia);
                    }
                    else
                    {
                        g.DrawImage(_style._backgroundBR,
                            Width - _style._backgroundBR.Width, Height - _style._backgroundBR.Height, _style._backgroundBR.Width, _style._backgroundBR.Height);
                    }
                }
                if (_style._backgroundB != null)
                {
                    DrawBackgroundBottom(g);
                }

                if (Style._resize != null)
                {
                    if (Style.TransParentColor != null)
                    {
                        DrawResize(g, Style._resize);
                    }
                    else
                    {
                        g.DrawImage(Style._resize, new Rectangle(
                        Width - Style._resize.Width,
                        Height - Style._resize.Height,
                        Style._resize.Width, Style._resize.Height), 0, 0, Style._resize.Width, Style._resize.Height, GraphicsUnit.Pixel);
                    }

                }
            }
        }

        private void DrawBackgroundTop(Graphics g)
        {
            // Edges are tiled between the corner pieces. For example, a width of 300 with corners
            // 10 and 12 wide gives a 278-pixel top strip starting at x = 10.
            int _left = _style._backgroundTL != null ? _style._backgroundTL.Width : 0;
            int _right = _style._backgroundTR != null ? _style._backgroundTR.Width : 0;

            int _width = Width - _left - _right;
            int _height = _style._backgroundT.Height;

            int _x = _left;
            int _y = 0;

            DrawStretchBitmap(g, _style._backgroundT, _x, _y, _width, _height);
        }
        private void DrawBackgroundLeft(Graphics g)
        {
            int _top = _style._backgroundTL != null ? _style._backgroundTL.Height : 0;
            int _bottom = _style._backgroundBL != null ? _style._backgroundBL.Height : 0;

            int _width = _style._backgroundL.Width;
            int _height = Height - _top - _bottom;

            int _x = 0;
            int _y = _top;
            DrawStretchBitmap(g, _style._backgroundL, _x, _y, _width, _height);
        }
        private void DrawBackgroundRight(Graphics g)
        {
            int _top = _style._backgroundTR != null ? _style._backgroundTR.Height : 0;
            int _bottom = _style._backgroundBR != null ? _style._backgroundBR.Height : 0;

            int _width = _style._backgroundR.Width;
            int _height = Height - _top - _bottom;

            int _x = Width - _style._backgroundR.Width;
            int _y = _top;
            DrawStretchBitmap(g, _style._backgroundR, _x, _y, _width, _height);
        }
        private void DrawBackgroundBottom(Graphics g)
        {
            int _left = _style._backgroundBL != null ? _style._backgroundBL.Width : 0;
            int _right = _style._backgroundBR != null ? _style._backgroundBR.Width : 0;

            int _width = Width - _left - _right;
            int _height = _style._backgroundB.Height;

            int _x = _left;
            int _y = Height - _style._backgroundB.Height;
            DrawStretchBitmap(g, _style._backgroundB, _x, _y, _width, _height);
        }
        private void DrawBackgroundCenter(Graphics g)
        {
            // The centre fills the area inside the edge strips. It uses the widths of the left and
            // right edges, not the corner sizes.
            int _left = _style._backgroundL != null ? _style._backgroundL.Width : 0;
            int _right = _style._backgroundR != null ? _style._backgroundR.Width : 0;

            int _top = _style._backgroundT != null ? _style._backgroundT.Height : 0;
            int _bottom = _style._backgroundB != null ? _style._backgroundB.Height : 0;

            int _width = this.Width - _left - _right;
            int _height = this.Height - _top - _bottom;

            int _x = _left;
            int _y = _top;
            DrawStretchBitmap(g, _style._backgroundC, _x, _y, _width, _height);
        }

        private void DrawStretchBitmap(Graphics g, Bitmap bmp, int x, int y, int w, int h)
        {
            if (bmp == null)
            {
                return;
            }
            // This covers a window smaller than its corners, where the strip size would be zero or
            // negative.
            if (w <= 0 || h <= 0)
            {
                return;
            }
            // The tile is first drawn into a strip-sized bitmap so the colour key and matrix apply
            // to the whole strip in one DrawImage call.
            using (Brush br = new TextureBrush(bmp, WrapMode.Tile, new Rectangle(0, 0, bmp.Width, bmp.Height)))
            {
                //釋放bitmap是因為bitmap無法dispose，會造成內存用量緩升
                using (Bitmap bmp2 = new Bitmap(w, h))
                {
                    using (Graphics g2 = Graphics.FromImage(bmp2))
                    {
                        g2.FillRectangle(br, 0, 0, w, h);
                    }
                    if (Style.TransParentColor != null)
                    {
                        using (ImageAttributes ia = new ImageAttributes())
                        {
                            ia.SetColorKey(Style.TransParentColor.Color, Style.TransParentColor.Color);
                            if (ThemeManager.IsColorMatrix)
                            {
                                ia.SetColorMatrix(ThemeManager.ChangedColorMatrix);
                            }
                            g.DrawImage(bmp2, new Rectangle(x, y, w, h), 0, 0, w, h, GraphicsUnit.Pixel, ia);
                        }
                    }
                    else
                    {
                        g.DrawImage(bmp2, x, y);
                    }
                }
            }
        }

        private void DrawResize(Graphics g, Bitmap bmp)
        {
            using (ImageAttributes ia = new ImageAttributes())
            {
                ia.SetColorKey(Style.TransParentColor.Color, Style.TransParentColor.Color);
                if (ThemeManager.IsColorMatrix)
                {
                    ia.SetColorMatrix(ThemeManager.ChangedColorMatrix);
                }
                g.DrawImage(bmp, new Rectangle(Width - bmp.Width, Height - bmp.Height, bmp.Width, bmp.Height),
                    0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, ia);
            }
        }

        /// <summary>
        /// current window actived
        /// </summary>
        private bool bActived = true;

        /// <summary>
        /// paint deactive window.
        /// </summary>
        /// <param name="g">graphics to paint on.</param>
        private void PaintDeactive(Graphics g)
        {
            if (!bActived)
            {
                // The inactive overlay covers only the title band, so nothing is drawn when the
                // style has no title height.
                if (Style._titleHeight <= 0)
                {
                    return;
                }
                using (Bitmap bmp = new Bitmap(Width, Style._titleHeight))
                {
                    using (Graphics tmpGraphics = Graphics.FromImage(bmp))
                    using (Brush grayBrush = new SolidBrush(Color.LightGray))
                    {
                        tmpGraphics.FillRectangle(grayBrush, 0, 0, bmp.Width, bmp.Height);
                    }
                    using (ImageAttributes ia = new ImageAttributes())
                    {
                        ColorMatrix _cm = new ColorMatrix();
                        _cm.Matrix00 = 1;
                        _cm.Matrix11 = 1;
                        _cm.Matrix22 = 1;
                        // An alpha scale of 0.2 blends the light gray at 20% over the title, which
                        // dims it while the form is inactive.
                        _cm.Matrix33 = 0.2f;
                        _cm.Matrix44 = 1;
                        ia.SetColorMatrix(_cm);
                        Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);
                        g.DrawImage(bmp, rect, 0, 0, bmp.Width, bmp.Height, GraphicsUnit.Pixel, ia);
                    }
                }

            }
        }
        /// <summary>
        ///  activated window
        /// </summary>
        /// <param name="e">event</param>        
        protected override void OnActivated(EventArgs e)
        {
            bActived = true;
            Invalidate();
            base.OnActivated(e);
        }

        /// <summary>
        /// deactive the window,for de paint.
        /// </summary>
        /// <param name="e">overflow</param>
        protected override void OnDeactivate(EventArgs e)
        {
            bActived = false;
            Invalidate();
            base.OnDeactivate(e);

        }


        /// <summary>
        /// mouse right button down
        /// </summary>
        /// <param name="p">location where button down</param>
        protected void OnNCRButtonDown(Point p)
        {
            ElementMgr.OnNCRButtonDown(new MouseEventArgs(MouseButtons.Right, 0, p.X, p.Y, 0));
        }

        /// <summary>
        /// mouse left
        /// </summary>
        /// <param name="e">overflow</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            ElementMgr.OnMouseLeave(new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
        }

        /// <summary>
        /// make mouse move handled by elementMgr
        /// </summary>
        /// <param name="e">arguments that contain mouse message</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            ElementMgr.OnMouseMove(e);
        }

        /// <summary>
        /// make mouse down handled by elementMgr
        /// </summary>
        /// <param name="e">arguments that contain mouse message</param>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            ElementMgr.OnMouseDown(e);
        }

        /// <summary>
        /// make mouse up handled by elementMgr
        /// </summary>
        /// <param name="e">arguments that contain mouse message</param>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            ElementMgr.OnMouseUp(e);
        }

        /// <summary>
        /// mouse clicked
        /// </summary>
        /// <param name="e">overflow</param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            // Clicks on elements are handled by the element manager, so the form's MouseClick
            // event is raised only for empty areas.
            if (ElementMgr.MouseOnElement(new System.Drawing.Point(e.X, e.Y)))
            {
                return;
            }
            base.OnMouseClick(e);
            
        }



        /// <summary>
        /// add element to form ,it will add to element mgr
        /// </summary>
        /// <param name="element">element to be added</param>
        public void AddElement(Element element)
        {
            ElementMgr.AddElement(element);
        }


        /// <summary>
        /// clear the form , 
        /// 
        /// clear the controls on the form , and clear style

        /// </summary>
        public virtual void Clear()
        {
            // Only dynamic elements are removed. Static elements stay in place, and only their
            // style resources are released.
            DynamicElementsMgr.Controls.Clear();
            ElementMgr.StyleDispose();
        }
        /// <summary>
        /// reset the form，show default value of the form
        /// </summary>
        public virtual void Reset()
        {

        }

        /// <summary>
        /// set theme of the element of the form.
        /// </summary>
        /// <param name="elem">xml node of theme</param>
        protected virtual void SetStyle(XmlElement elem)
        {

        }

     
        public virtual void SetTheme(XmlElement elem)
        {
            // Child tags are matched by name: Form styles the window itself, and Button and Panel
            // restyle an existing element with the same id or create a new one. Static always
            // creates a new one. Any other tag goes to the virtual SetStyle(XmlElement).
            XmlNodeList children = elem.ChildNodes;
            foreach (XmlNode node in children)
            {
                XmlElement element = node as XmlElement;
                if (element != null)
                {
                    if (element.Name == "Form")
                    {
                        Style.SetStyle(element);
                    }
                    else if (element.Name == "Button")
                    {                        
                        string id = element.GetAttribute("id");
                        Element buttonElement = ElementMgr.Controls.Search(id);
                        if (buttonElement != null)
                        {
                            buttonElement._style.SetStyle(element);
                        }
                        else
                        {
                            ElementButton button = new ElementButton();
                            button.Style.SetStyle(element);
                            ElementMgr.Controls.Add(button);
                        }
                    }
                    else if (element.Name == "Panel")
                    {
                        string id = element.GetAttribute("id");
                        Element panelElement = ElementMgr.Controls.Search(id);
                        if (panelElement != null)
                        {
                            panelElement._style.SetStyle(element);
                        }
                        else
                        {
                            ElementPanel panel = new ElementPanel();
                            panel.Style.SetStyle(element);
                            // New panels and statics go to the front of the dynamic list, so their
                            // place depends on which end the manager paints first.
                            _dynamicElements.Controls.AddHead(panel);
                        }
                    }
                    else if (element.Name == "Static")
                    {
                        ElementStatic staticE = new ElementStatic();
                        staticE.Style.SetStyle(element);
                        _dynamicElements.Controls.AddHead(staticE);
                    }
                    else
                    {
                        SetStyle(element);
                    }

                }

            }
        }

        public virtual void ChangeThemeColor(int hue, double sat, double lum)
        {
            // The form style is recoloured first, and its ColorChanged handler redraws the
            // background. Elements in both managers are then recoloured with the same hue,
            // saturation and luminance.
            this.Style.ChangeColor(hue, sat, lum);

            foreach (Element element in ElementMgr.Controls)
            {
                element._style.ChangeColor(hue, sat, lum);
            }
            foreach (Element element in DynamicElementsMgr.Controls)
            {
                element._style.ChangeColor(hue, sat, lum);
            }
        }
        #endregion
    }

}
