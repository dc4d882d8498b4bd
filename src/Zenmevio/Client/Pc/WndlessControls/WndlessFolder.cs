/*
 * Windowless control that paints a background image with two arrow triangles and splits itself
 * into an upper and a lower half. A left click in the upper half toggles the Down flag, and one in
 * the lower half toggles the Right flag; each flag flips the direction of one arrow. Hovering over
 * a half raises that half's arrow by one pixel. The background comes from the shared MiscStyle
 * theme when it has one, otherwise from an image loaded from the assembly at construction. Theme
 * style and colour events resize and repaint the control, and Dispose detaches those handlers.
 * State also carries layout bits that are stored with the arrow bits but are not drawn.
 */
using System;
using System.Drawing;
using System.Reflection;
using Zenmevio.Client.Utils;
using System.Drawing.Imaging;
using Zenmevio.Client.Pc.Theme;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.WndlessControls
{
    /// <summary>
    /// 无窗口、展开折叠控件
    /// 箭头形状：目前用代码画，以后可以优化为图片。
    /// </summary>
    public class WndlessFolder : WndlessControl
    {
        /// <summary>
        /// WndlessFolder的按下状态
        /// </summary>
        [Flags]
        public enum FolderState
        {
            /// <summary>
            /// 朝右
            /// </summary>
            Right = 0x0001,
            /// <summary>
            /// 朝下
            /// </summary>
            Down = 0x0002,
            /// <summary>
            /// The chat window's layout bits kept with the folder's state (its WindowState
            /// setting): the tool strip hidden, the right panel shown, the panels' alignment.
            /// </summary>
            NavigatorTool = 0x0004,
            ChatPanel = 0x0008,
            HAlignLeft = 0x0010,
            VAlignTop = 0x0020,
        }

        /// <summary>
        /// 控件上下点击位置
        /// </summary>
        public enum FolderClickPosition
        {
            /// <summary>
            /// 点的是上边
            /// </summary>
            Top = 0x0001,
            /// <summary>
            /// 点的是下边
            /// </summary>
            Bottom = 0x0002,
            /// <summary>
            /// The folder's symbol itself
            /// </summary>
            Symbol = 0x0004,
        }

        #region Fields

        private Color _clrFolder;
        private FolderState _state;
        /// <summary>
        /// Set only by a left click that lands in one of the halves; before any such click it holds
        /// 0, which matches no named member.
        /// </summary>
        private FolderClickPosition _clickPosition;        
        private Size _triangleSize;

        private Image _img;

        /// <summary>
        /// Hover flags for the lower half (sideways arrow) and the upper half (up/down arrow);
        /// SetHoverState repaints only when one of them changes.
        /// </summary>
        private bool _hoverHor;
        private bool _hoverVer;

        #endregion

        #region Public Properties

        /// <summary>
        /// WndlessFolder的背景图片
        /// </summary>
        public Image FolderImage
        {
            get
            {
                return _img;
            }
            set
            {
                if (_img == value)
                {
                    return;
                }
                _img = value;
                // The control takes the image's pixel size, so assigning an image also resizes it.
                Size = _img.Size;
            }
        }

        /// <summary>
        /// 箭头的颜色
        /// 根据换肤类型 取值不同
        /// </summary>
        public Color FolderColor
        {
            get
            {
                return _clrFolder;
            }
            set 
            {
                _clrFolder = value;
            }
        }

        /// <summary>
        /// 箭头Size
        /// </summary>
        public Size TriangleSize
        {
            get
            {
                return _triangleSize;
            }
            set
            {
                _triangleSize = value;
            }
        }

        /// <summary>
        /// 右上角三角矩形
        /// </summary>
        public Rectangle VerticalTriangleRect
        {
            get
            {
                // The triangle is centred horizontally plus one pixel. With Left 0, Right 20, Top
                // 0, Bottom 20 and a 6×4 triangle, left = (20 − 6)/2 + 1 = 8 and y = (20 + (0 −
                // 4)·2)/4 = 3, which puts the arrow in the upper half.
                int left = (this.Left + this.Right - this.TriangleSize.Width) / 2 + 1;
                int y = (this.Top + this.Bottom + (this.Top - this.TriangleSize.Height) * 2) / 4;
                return new Rectangle(left, y, this.TriangleSize.Width, this.TriangleSize.Height);
            }
        }

        /// <summary>
        /// 右下角三角矩形
        /// </summary>
        public Rectangle HorizontalTriangleRect
        {
            get
            {
                int left = (this.Left + this.Right - this.TriangleSize.Width) / 2 + 1;
                // With the same 20×20 bounds and 6×4 triangle, y = (20 + (20 − 6)·2)/4 = 12, in
                // the lower half; width and height are swapped to 4×6 so that a sideways arrow
                // uses the same triangle dimensions.
                int y = (this.Top + this.Bottom + (this.Bottom - this.TriangleSize.Width) * 2) / 4;
                return new Rectangle(left, y, this.TriangleSize.Height, this.TriangleSize.Width);
            }
        } 

        /// <summary>
        /// WndlessFolder按下状态
        /// </summary>
        public FolderState State
        {
            get
            {
                return _state;
            }
            set
            {
                // Assigning State does not request a repaint, unlike the click handler, which
                // invalidates after toggling.
                _state = value;
            }
        }

        /// <summary>
        /// WndlessFolder当前点击的位置
        /// </summary>
        public FolderClickPosition ClickPosition
        {
            get
            {
                return _clickPosition;
            }
        }
        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public WndlessFolder()
        {
            // Any failure is swallowed. The theme subscriptions come after the image load, so a
            // failed load also leaves them unregistered.
            try
            {
                Assembly asm = Assembly.GetAssembly(typeof(WndlessFolder));
                FolderImage = ResourceHelper.GetResImage(asm, "Zenmevio.Client.Pc.Resource.FolderBg.png");

                MiscStyle.Instance.StyleChanged += this.Instance_StyleChanged;
                MiscStyle.Instance.ColorChanged += Instance_ColorChanged;
            }
            catch
            {
            }
        }

        void Instance_StyleChanged(object sender, EventArgs e)
        {
            // The theme image takes precedence over the built-in one, and the control is resized
            // to whichever one is used.
            Image img = MiscStyle.Instance.FolderBg;
            if (img == null)
            {
                img = _img;
            }
            if (img != null)
            {
                this.Size = img.Size;
            }
            this.Invalidate();
        }


        void Instance_ColorChanged(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        #region Mouse Event
        /// <summary>
        /// 鼠标离开
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            // Leaving clears both hover flags, so neither arrow stays raised.
            this.SetHoverState(false, false);
        }

        /// <summary>
        /// 鼠标移动
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point pt = e.Location;
            Rectangle rc = this.Bounds;
            
            // The upper half is tested first. The lower half is the same rectangle shifted down by
            // its height, so with an odd height the bottom pixel row belongs to neither half; a
            // height of 21 gives two halves of 10 rows each.
            rc.Height = rc.Height / 2;           

            bool hoverVer = rc.Contains(pt);
            rc.Offset(0, rc.Height);
            bool hoverHor = !hoverVer && rc.Contains(pt);

            SetHoverState(hoverVer, hoverHor);
        }

        /// <summary>
        /// 鼠标点击
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Point pt = e.Location;
                Rectangle rc = this.Bounds;

                rc.Height = rc.Height / 2;
                if (rc.Contains(pt))
                {
                    // XOR flips only the Down bit and leaves Right and the layout bits untouched;
                    // two clicks restore the original state.
                    _state ^= FolderState.Down;
                    Invalidate();
                    _clickPosition = FolderClickPosition.Top;
                }
                else
                {
                    rc.Offset(0, rc.Height);
                    if (rc.Contains(pt))
                    {
                        _state ^= FolderState.Right;
                        Invalidate();
                        _clickPosition = FolderClickPosition.Bottom;
                    }

                }

                // The base handler runs only for left clicks, and only after State and
                // ClickPosition have been updated.
                base.OnMouseClick(e);
            }
        }
        #endregion

        private void SetHoverState(bool hoverVer, bool hoverHor)
        {
            if (hoverHor != _hoverHor || hoverVer != _hoverVer)
            {
                _hoverVer = hoverVer;
                _hoverHor = hoverHor;

                Invalidate();
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            // The MiscStyle instance holds these handlers, and through them a reference to this
            // control, until they are removed.
            MiscStyle.Instance.StyleChanged -= Instance_StyleChanged;
            MiscStyle.Instance.ColorChanged -= Instance_ColorChanged;
        }

        #region render
        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                Image img = MiscStyle.Instance.FolderBg;
                if (img == null)
                {
                    img = _img;
                }
                if (img != null)
                {
                    // When the theme has a transparent colour, that exact colour is keyed out (the
                    // low and high keys are equal), and the theme colour matrix is also applied
                    // when it is enabled; otherwise the image is stretched into Bounds unchanged.
                    if (MiscStyle.Instance.TransParentColor != null)
                    { 
                        using (ImageAttributes attrib = new ImageAttributes())
                        {
                                attrib.SetColorKey(
                                MiscStyle.Instance.TransParentColor.Color, MiscStyle.Instance.TransParentColor.Color);
                            
                                if (ThemeManager.IsColorMatrix)
                                {
                                    attrib.SetColorMatrix(
                                        ThemeManager.ChangedColorMatrix
                                        );
                                }

                                e.Graphics.DrawImage(img, this.Bounds,
                                        0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attrib);
                        }
                    }
                    else
                    {
                        e.Graphics.DrawImage(img, this.Bounds, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
                    }
                }

                {
                    // The Right bit points the lower arrow right, otherwise left; the Down bit
                    // points the upper arrow down, otherwise up.
                    Direction left = (_state & FolderState.Right) == FolderState.Right
                          ? Direction.Right : Direction.Left;
                    Direction top = (_state & FolderState.Down) == FolderState.Down
                        ? Direction.Down : Direction.Up;
                    // rcVertical first holds the lower arrow's rectangle and is then reused for
                    // the upper arrow.
                    Rectangle rcVertical = this.HorizontalTriangleRect;
                    if (_hoverHor)
                    {
                        // A hovered arrow is drawn one pixel higher.
                        rcVertical.Offset(0, -1);
                    }
                    //CT-24339 上下方向反了
                    Zenmevio.Client.Utils.DrawHelper.DrawTriangle(e.Graphics, rcVertical, left, FolderColor);
                    rcVertical = this.VerticalTriangleRect;
                    if (_hoverVer)
                    {
                        rcVertical.Offset(0, -1);
                    }
                    //CT-24339 上下方向反了
                    Zenmevio.Client.Utils.DrawHelper.DrawTriangle(e.Graphics, rcVertical, top, FolderColor);
                }
            }
            catch (Exception ex)
            {
                // Paint errors are logged rather than rethrown, so one failure does not break the
                // host's paint pass.
                ClientLogger.WriteException(ex);
            }
        }

       
        #endregion
    }
}
