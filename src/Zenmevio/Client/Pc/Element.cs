/*
 * Provides painted elements that are not controls themselves: each keeps a reference to a host
 * Control and a rectangle on it, and exposes virtual paint, resize and mouse methods for a caller
 * to invoke. The base class turns the click, hover and leave calls into its Click, Enter and Leave
 * events, and leaves painting and layout to subclasses. ElementPanel takes its layout from its
 * style: OnSizeChanged converts the currently selected style rectangle into host coordinates, and
 * OnPositionChanged picks which named rectangle is current before running that conversion again.
 * Its paint draws a nine-part skin from the style's bitmaps, tiling each edge and the centre into
 * the gap left between the corners.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Location, size, host and style are public fields that outside code sets directly. The
    /// Rectangle built from _location and _size is the area used both for invalidation and for
    /// painting, so both fields must be in host coordinates.
    /// </summary>
    public abstract class Element : IDisposable
    {
        /// <summary>
        /// May stay null, in which case RaiseInvalidate does nothing and changes such as Visible
        /// cause no repaint.
        /// </summary>
        public Control _host;
        /// <summary>
        /// Typed as the base style, but subclasses cast it on access. For example,
        /// ElementPanel.Style casts it to ElementPanelStyle, so assigning any other style type
        /// makes that property throw InvalidCastException.
        /// </summary>
        public EStyleBase _style;
        public Point _location ;
        public Size _size;
        protected string _id;
        public event EventHandler Click;
        public event EventHandler Enter;
        public event EventHandler Leave;
        /// <summary>
        /// Neither OnPaint in this class nor ElementPanel.OnPaint reads this flag. A hidden element
        /// is therefore only skipped if whoever calls OnPaint checks Visible first.
        /// </summary>
        protected bool _visible = true;
        /// <summary>
        /// Only stored here; ElementPanel turns it off in its constructor.
        /// </summary>
        protected bool _handleMouse = true;
        /// <summary>
        /// 获取或设置该Element是否显示
        /// </summary>
        public virtual bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                // Setting the value it already has skips the invalidate, so repeated sets cause no
                // repaint.
                if (_visible != value)
                {
                    _visible = value;
                    // Only the element's own rectangle is invalidated, and not repainted at once.
                    this.RaiseInvalidate(false);
                }
            }
        }

        /// <summary>
        /// 获取或设置该Element是否触发Mouse事件
        /// </summary>
        public bool HandleMouse
        { 
            get { return _handleMouse; }
            set { _handleMouse = value; }
        }

        /// <summary>
        /// 获取或设置名称ID
        /// </summary>
        public string NameID
        {
            get
            {
                return _id;
            }
            set
            {
                _id = value;
            }
        }

        /// <summary>
        /// 获取该Element的区域
        /// </summary>
        public Rectangle Rectangle
        {
            get
            {
                // Built anew on every call, so it always follows the current fields. For example,
                // location (10,20) and size (100,50) give right 110 and bottom 70.
                return new Rectangle(_location,_size);
            }
        }

        public virtual void OnPaint(PaintEventArgs e)
        {
            
        }

        public virtual void OnSizeChanged(int w,int h)
        {
        }

        /// <summary>
        /// The mouse arguments are passed on as the event's EventArgs. An override that does not
        /// call this base method suppresses Click.
        /// </summary>
        public virtual void OnMouseClick(MouseEventArgs e)
        {
            if (Click != null)
            {
                Click(this, e);
            }
        }

        /// <summary>
        /// Raises Leave, the partner of Enter, which is raised from OnMouseHover.
        /// </summary>
        public virtual void OnMouseLeave(MouseEventArgs e)
        {
            if (Leave != null)
            {
                Leave(this, e);
            }
        }

        /// <summary>
        /// A hover raises the Enter event rather than an event with its own name.
        /// </summary>
        public virtual void OnMouseHover(MouseEventArgs e)
        {
            if (Enter != null)
            {
                Enter(this, e);
            }
        }

        public virtual void OnMouseDown(MouseEventArgs e)
        {
        }

        public virtual void OnMouseUp(MouseEventArgs e)
        {
        }

        /// <summary>
        /// 触发重绘事件
        /// </summary>
        /// <param name="forceRedraw"></param>
        protected void RaiseInvalidate(bool forceRedraw)
        {
            if (_host != null)
            {
                // The rectangle is read as it is at call time. If the element moves, the area it
                // leaves is only invalidated when this runs before the move as well as after.
                Rectangle rect = this.Rectangle;
                _host.Invalidate(rect);
                if (forceRedraw)
                {
                    _host.Update();
                }
            }
        }

        /// <summary>
        /// The base does nothing and ElementPanel does not override it, so the style bitmaps are
        /// not released through this call.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }

    /// <summary>
    /// A panel that does not handle mouse input by default and paints a skinned background. Its
    /// rectangle is recomputed from style data whenever the host size or the named position
    /// changes.
    /// </summary>
    public class ElementPanel : Element
    {
        /// <summary>
        /// Casts on every access; valid as long as _style still holds the ElementPanelStyle created
        /// in the constructor.
        /// </summary>
        public ElementPanelStyle Style 
        {
            get
            {
                return (ElementPanelStyle)_style;
            }
        }

        public Rectangle CurrentRect 
        {
            get 
            {
                // "default" means the style's own location and size; any other key is looked up in
                // Style.Positions.
                if (_current == "default")
                {
                    return new Rectangle(Style._location, Style._size);
                }
                else
                {
                    try
                    {
                        return Style.Positions[_current];
                    }
                    catch
                    {
                        // An unknown key falls back to "default" and retries once, which cannot
                        // recurse further because "default" never hits the lookup.
                        _current = "default";
                        return this.CurrentRect;
                    }
                    
                }
            }
        }

        /// <summary>
        /// Key of the active layout rectangle. "default" is reserved for the style's own location
        /// and size, and any other value must exist in Style.Positions.
        /// </summary>
        private string _current = "default";
        /// <summary>
        /// A fresh style is created here, so Style is non-null unless _style is replaced later.
        /// </summary>
        public ElementPanel()
        {
            this._style =new ElementPanelStyle();
            _handleMouse = false;
        }

        /// <summary>
        /// 内容的X坐标
        /// </summary>
        public int InnerX
        {
            get
            {
                // Content starts inside the left padding, e.g. X 10 with paddingLeft 5 gives 15.
                return _location.X+Style._paddingLeft;
            }
        }

        /// <summary>
        /// 内容的Y坐标
        /// </summary>
        public int InnerY
        {
            get
            {
                return _location.Y+Style._paddingTop;
            }
        }

        /// <summary>
        /// 内容的宽度
        /// </summary>
        public int InnerWidth
        {
            get
            {
                // For example, width 200 with paddings 5 and 8 gives 187. The result goes negative
                // when the paddings exceed the width.
                return _size.Width - Style._paddingLeft - this.Style._paddingRight;
            }
        }

        /// <summary>
        /// 内容的高度
        /// </summary>
        public int InnerHeight 
        { 
            get
            {
                return _size.Height - Style._paddingTop - this.Style._paddingBottom;
            }
        }

        public override void OnPaint(PaintEventArgs e)
        {
            // Only the background is drawn. The empty base OnPaint is not called.
            this.DrawBackground(e.Graphics);
        }

        public override void OnSizeChanged(int w, int h)
        {
            // The style rectangle is converted to host coordinates for the given window size, so
            // this must run on every resize or position change.
            Rectangle rect = EStyleBase.StyleRectToWindowRect(CurrentRect, Style._xAlignment,
                Style._yAlignment, Style._horAlignment, Style._verAlignment, new Size(w, h));
            // Both fields are overwritten, so any location or size set directly on them is
            // replaced at the next resize or position change.
            this._location = rect.Location;
            this._size = rect.Size;

        }

        /// <summary>
        /// Has the shape of an event handler so it can be subscribed to a position event. The event
        /// name selects which style rectangle becomes current, then the layout is recomputed for
        /// the sender's current width and height.
        /// </summary>
        public void OnPositionChanged(object sender,PositionEventArgs e)
        {
            EForm f = sender as EForm;
            try
            {
                // Only events whose name is a known position switch the layout; anything else
                // resets it to default.
                if (Style.Positions.ContainsKey(e.EventName))
                {
                    Rectangle r = Style.Positions[e.EventName];
                    _current = e.EventName;
                }
                else
                {
                    _current = "default";
                }
            }
            catch
            {
                // A lookup that throws, for example on an unusable event name, also falls back to
                // the default layout instead of propagating.
                _current = "default";
            }
            // This assumes sender is an EForm; any other sender gives a null f here.
            this.OnSizeChanged(f.Width, f.Height);
        }

        /// <summary>
        /// Nine-part skin: corners drawn at natural size, edges and centre tiled into the gaps
        /// between them. Edges and centre are drawn before the bottom pieces, so bottom corners and
        /// bottom edge paint over them where they overlap.
        /// </summary>
        void DrawBackground(Graphics g)
        {
            // 设置透明画刷，照顾带alpha叠加的皮肤
            using (System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes())
            {
                // The colour key and theme colour matrix apply to corners only when a transparent
                // colour is set; without one the corners are drawn plain even if a colour matrix
                // is active.
                if (this.Style.TransParentColor != null)
                {
                    // Passing the same colour as both low and high makes exactly that one colour
                    // transparent.
                    imageAttributes.SetColorKey(this.Style.TransParentColor.Color, this.Style.TransParentColor.Color);
                }
                if (Theme.ThemeManager.IsColorMatrix)
                {
                    imageAttributes.SetColorMatrix(Zenmevio.Client.Pc.Theme.ThemeManager.ChangedColorMatrix);
                }
                if (this.Style._backgroundTL != null)
                {
                    if (this.Style.TransParentColor != null)
                    {
                        // The corner is drawn at its natural size at the panel's top-left. This
                        // overload with a source rectangle is needed to pass imageAttributes; the
                        // plain overload in the else branch takes none.
                        g.DrawImage(this.Style._backgroundTL, new Rectangle(this._location.X, this._location.Y, this.Style._backgroundTL.Width, this.Style._backgroundTL.Height),
                            0, 0, this.Style._backgroundTL.Width, this.Style._backgroundTL.Height, GraphicsUnit.Pixel, imageAttributes);
                    }
                    else
                    {
                        g.DrawImage(this.Style._backgroundTL, this._location.X, this._location.Y, this.Style._backgroundTL.Width, this.Style._backgroundTL.Height);
                    }
                }

                if (this.Style._backgroundTR != null)
                {
                    if (this.Style.TransParentColor != null)
                    {
                        // The right corner's left edge is at the panel's right border minus the
                        // corner width, e.g. X 10, width 200 and a 12-pixel corner give 198.
                        g.DrawImage(this.Style._backgroundTR, new Rectangle(this._location.X + this._size.Width - this.Style._backgroundTR.Width,
                            this._location.Y, this.Style._backgroundTR.Width, this.Style._backgroundTR.Height),
                            0, 0, this.Style._backgroundTR.Width, this.Style._backgroundTR.Height, GraphicsUnit.Pixel, imageAttributes);
                    }
                    else
                    {
                        g.DrawImage(this.Style._backgroundTR, this._location.X + this._size.Width - this.Style._backgroundTR.Width,
                            this._location.Y, this.Style._backgroundTR.Width, this.Style._backgroundTR.Height);
                    }
                }

                // Top edge, side edges and centre are drawn after the top corners and before the
                // bottom corners and bottom edge.
                if (this.Style._backgroundT != null)
                {
                    DrawBackgroundTop(g);
                }
                if (this.Style._backgroundL != null)
                {
                    DrawBackgroundLeft(g);
                }
                if (this.Style._backgroundR != null)
                {
                    DrawBackgroundRight(g);
                }
                if (this.Style._backgroundC != null)
                {
                    DrawBackgroundCenter(g);
                }

                if (this.Style._backgroundBL != null)
                {
                    if (this.Style.TransParentColor != null)
                    {
                        g.DrawImage(this.Style._backgroundBL, new Rectangle(this._location.X, this._location.Y + this._size.Height - this.Style._backgroundBL.Height,
                            this.Style._backgroundBL.Width, this.Style._backgroundBL.Height),
                            0, 0, this.Style._backgroundBL.Width, this.Style._backgroundBL.Height, GraphicsUnit.Pixel, imageAttributes);
                    }
                    else
                    {
                        // Bottom corners sit with their bottom on the panel's bottom border, e.g.
                        // Y 20, height 100 and a 15-pixel corner give 105.
                        g.DrawImage(this.Style._backgroundBL, this._location.X, this._location.Y + this._size.Height - this.Style._backgroundBL.Height,
                            this.Style._backgroundBL.Width, this.Style._backgroundBL.Height);
                    }
                }

                if (this.Style._backgroundBR != null)
                {
                    if (this.Style.TransParentColor != null)
                    {
                        g.DrawImage(this.Style._backgroundBR, new Rectangle(this._location.X + this._size.Width - this.Style._backgroundBR.Width,
                            this._location.Y + this._size.Height - this.Style._backgroundBR.Height, this.Style._backgroundBR.Width, this.Style._backgroundBR.Height),
                            0, 0, this.Style._backgroundBR.Width, this.Style._backgroundBR.Height, GraphicsUnit.Pixel, imageAttributes);
                    }
                    else
                    {
                        g.DrawImage(this.Style._backgroundBR, this._location.X + this._size.Width - this.Style._backgroundBR.Width,
                            this._location.Y + this._size.Height - this.Style._backgroundBR.Height, this.Style._backgroundBR.Width, this.Style._backgroundBR.Height);
                    }
                }

                if (this.Style._backgroundB != null)
                {
                    DrawBackgroundBottom(g);
                }
            }
        }

        void DrawBackgroundTop(Graphics g)
        {
            // A missing corner counts as zero width, so the edge then starts at the panel border.
            int leftWidth = this.Style._backgroundTL != null ? this.Style._backgroundTL.Width : 0;
            int rightWidth = this.Style._backgroundTR != null ? this.Style._backgroundTR.Width : 0;
            // The top edge fills the width between the two top corners, e.g. width 200 with
            // 10-pixel corners gives 180.
            int w = this._size.Width - leftWidth - rightWidth;
            // Height comes from the edge bitmap itself, so only the horizontal extent is filled by
            // tiling.
            int h = this.Style._backgroundT.Height;

            int x = leftWidth;
            int y = 0;

            this.DrawStretchBitmap(g, this.Style._backgroundT, this._location.X + x, this._location.Y + y, w, h);
        }

        void DrawBackgroundLeft(Graphics g)
        {
            int topHeight = this.Style._backgroundTL != null ? this.Style._backgroundTL.Height : 0;
            int bottomHeight = this.Style._backgroundBL != null ? this.Style._backgroundBL.Height : 0;

            int w = this.Style._backgroundL.Width;
            // The left edge spans between the left corners, e.g. height 100 with corners 10 and 15
            // high gives 75, starting 10 pixels down.
            int h = this._size.Height - topHeight - bottomHeight;

            int x = 0;
            int y = topHeight;

            this.DrawStretchBitmap(g, this.Style._backgroundL, this._location.X + x, this._location.Y + y, w, h);
        }

        void DrawBackgroundRight(Graphics g)
        {
            int topHeight = this.Style._backgroundTR != null ? this.Style._backgroundTR.Height : 0;
            int bottomHeight = this.Style._backgroundBR != null ? this.Style._backgroundBR.Height : 0;

            int w = this.Style._backgroundR.Width;
            int h = this._size.Height - topHeight - bottomHeight;

            // Aligned to the panel's right border by the edge's own width, not by the corner
            // widths.
            int x = this._size.Width - this.Style._backgroundR.Width;
            int y = topHeight;

            this.DrawStretchBitmap(g, this.Style._backgroundR, this._location.X + x, this._location.Y + y, w, h);
        }

        void DrawBackgroundBottom(Graphics g)
        {
            int leftWidth = this.Style._backgroundBL != null ? this.Style._backgroundBL.Width : 0;
            int rightWidth = this.Style._backgroundBR != null ? this.Style._backgroundBR.Width : 0;
            int w = this._size.Width - leftWidth - rightWidth;
            int h = this.Style._backgroundB.Height;


            int x = leftWidth;
            // The bottom edge's bottom sits on the panel's bottom border, using the edge bitmap's
            // height.
            int y = this._size.Height - this.Style._backgroundB.Height;

            this.DrawStretchBitmap(g, this.Style._backgroundB, this._location.X + x, this._location.Y + y, w, h);
        }

        void DrawBackgroundCenter(Graphics g)
        {
            int leftWidth = this.Style._backgroundL != null ? this.Style._backgroundL.Width : 0;
            int rightWidth = this.Style._backgroundR != null ? this.Style._backgroundR.Width : 0;

            // The centre's insets use the edge pieces, not the corners, so missing edges let the
            // centre run to the panel border.
            int topHeight = this.Style._backgroundT != null ? this.Style._backgroundT.Height : 0;
            int bottomHeight = this.Style._backgroundB != null ? this.Style._backgroundB.Height : 0;

            // For example, 200×100 with 8-pixel side edges and 10-pixel top and bottom edges
            // leaves a 184×80 centre at offset (8,10).
            int w = this._size.Width - leftWidth - rightWidth;
            int h = this._size.Height - topHeight - bottomHeight;

            int x = leftWidth;
            int y = topHeight;

            this.DrawStretchBitmap(g, this.Style._backgroundC, this._location.X + x, this._location.Y + y, w, h);
        }

        /// <summary>
        /// Despite its name, this fills the w×h area at (x,y) by repeating bmp at its natural size;
        /// the bitmap is never scaled.
        /// </summary>
        void DrawStretchBitmap(Graphics g, Bitmap bmp, int x, int y, int w, int h)
        {
            if (bmp == null)
            {
                return;
            }

            // Gaps of zero or negative size, when corners are wider than the panel, are skipped
            // instead of passed to new Bitmap, which would throw.
            if (w <= 0 || h <= 0)
            {
                return;
            }

            // The source is first copied through the colour key and matrix into a texture, so the
            // tiled brush carries the transparency and theme colours.
            using (Bitmap imgTexture = new Bitmap(bmp.Width, bmp.Height))
            {
                using (Graphics gt = Graphics.FromImage(imgTexture))
                {
                    // Without a transparent colour, the copy is made plain and the theme colour
                    // matrix is not applied either, matching how the corners are treated.
                    if (this.Style.TransParentColor != null)
                    {
                        using (System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes())
                        {
                            imageAttributes.SetColorKey(this.Style.TransParentColor.Color, this.Style.TransParentColor.Color);
                            if (Theme.ThemeManager.IsColorMatrix)
                            {
                                imageAttributes.SetColorMatrix(Zenmevio.Client.Pc.Theme.ThemeManager.ChangedColorMatrix);
                            }
                            gt.DrawImage(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, bmp.Width, bmp.Height,
                                GraphicsUnit.Pixel, imageAttributes);
                        }
                    }
                    else
                    {
                        gt.DrawImage(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height), 0, 0, bmp.Width, bmp.Height,
                            GraphicsUnit.Pixel);
                    }
                    
                }

                // Tiling goes into an off-screen bitmap at origin 0,0 so the pattern starts at the
                // piece's top-left, not at the Graphics origin.
                using (Bitmap imgBg = new Bitmap(w, h))
                {
                    // Tile wrap repeats the whole texture across the fill, e.g. a 16-pixel-wide
                    // texture across 180 pixels is drawn 11 full times plus a 4-pixel slice.
                    using (Brush br = new TextureBrush(imgTexture, System.Drawing.Drawing2D.WrapMode.Tile,
                        new Rectangle(0, 0, imgTexture.Width, imgTexture.Height)))
                    {
                        using (Graphics gb = Graphics.FromImage(imgBg))
                        {
                            gb.FillRectangle(br, 0, 0, w, h);
                        }
                        // The finished piece is drawn onto the host graphics only once, at its
                        // target position.
                        g.DrawImage(imgBg, x, y);
                    }
                }
            }
        }

    }
    
}
