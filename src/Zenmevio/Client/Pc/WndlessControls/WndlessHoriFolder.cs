/*
 * A windowless folder toggle that paints a background image with a left- or right-pointing
 * triangle centred on it. The background comes from the current theme's FolderBg when present,
 * otherwise from an image embedded in the assembly. The constructor subscribes to the theme
 * singleton's style and colour events, and Dispose removes those handlers. A left click inside the
 * bounds flips State between its default value and Right. Mouse movement tracks a hover flag that
 * lifts the triangle by one pixel. Paint errors are logged rather than thrown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.Theme;
using Zenmevio.Client.Resource;
using System.Drawing.Imaging;


namespace Zenmevio.Client.Pc.WndlessControls
{
    /// <summary>
    /// WndlessFolder的横向共用版
    /// </summary>
    public class WndlessHoriFolder : WndlessControl
    {
        /// <summary>
        /// The default value 0 is the other direction; only the Right bit is tested and toggled.
        /// </summary>
        public enum FolderState
        {
            Right=1
        }

        /// <summary>
        /// 默认是Left
        /// </summary>
        private FolderState _state;
        /// <summary>
        /// Width and height of the arrow; OnlyHorizontalTriangleRect centres a box of this size in
        /// the bounds.
        /// </summary>
        private Size _triangleSize;
        private System.Drawing.Color _clrFolder;

        private System.Drawing.Image _img;

        public System.Drawing.Image FolderImage
        {
            get { return _img; }
            set
            {
                if (_img == value)
                {
                    return;
                }
                _img = value;

                Size = _img.Size;
            }
        }

        public Color FolderColor
        {
            get { return _clrFolder; }
            set { _clrFolder = value; }
        }

        public Size TriangleSize
        {
            get { return _triangleSize; }
            set { _triangleSize = value; }
        }

        public FolderState State
        {
            get { return _state; }
            set { _state = value;}
        }

        public WndlessHoriFolder()
            : base()
        {
            try
            {
                // Looks up the resource through the assembly that contains WndlessFolder. Any
                // exception is swallowed, so a failed load also skips the two event subscriptions
                // that follow.
                System.Reflection.Assembly a = System.Reflection.Assembly.GetAssembly(typeof(WndlessFolder));
                FolderImage = ResourceHelper.GetResImage(a, "Zenmevio.Client.Pc.Resource.FolderBg.png");
                // The handlers are attached to a shared singleton, which is why Dispose has to
                // detach them.
                MiscStyle.Instance.StyleChanged += new EventHandler(Instance_StyleChanged);
                MiscStyle.Instance.ColorChanged += new EventHandler(Instance_ColorChanged);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resizes to the theme image, or falls back to the embedded image, so the control's size
        /// matches the background painted in OnPaint.
        /// </summary>
        private void Instance_StyleChanged(object sender, EventArgs e)
        {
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

        private void Instance_ColorChanged(object sender, EventArgs e)
        {
            this.Invalidate();
        }

        private bool _hoverHor;
        private bool onlyDisplayHor;
        protected override void OnMouseLeave(EventArgs e)
        {
            SetHoverState(false);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            Point pt = e.Location;
            Rectangle rcHor = this.Bounds;
            // The mouse location is tested against Bounds, so it is expected in the same
            // coordinate space as the control's bounds.
            bool hoverHor = rcHor.Contains(pt);
            SetHoverState(hoverHor);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                Point pt = e.Location;
                if (this.Bounds.Contains(pt))
                {
                    // XOR with Right toggles the bit: 0 becomes Right, and Right becomes 0.
                    _state = _state ^ FolderState.Right;
                    Invalidate();
                }
                base.OnMouseClick(e);
            }
        }

        private void SetHoverState(bool hoverHor)
        {
            // Repaints only when the hover flag actually changes, not on every mouse move.
            if (hoverHor != _hoverHor)
            {
                _hoverHor = hoverHor;
                Invalidate();
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // Without this the singleton would keep calling into a disposed control on later theme
            // changes.
            MiscStyle.Instance.StyleChanged -= Instance_StyleChanged;
            MiscStyle.Instance.ColorChanged -= Instance_ColorChanged;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            try
            {
                // The same theme-first, embedded-second choice of image as in
                // Instance_StyleChanged.
                Image img = MiscStyle.Instance.FolderBg;
                if (img == null)
                {
                    img = _img;
                }
                if (img != null)
                {
                    // With a theme transparent colour, pixels of exactly that colour are keyed
                    // out. The theme's colour matrix is also applied when ThemeManager enables it.
                    if (MiscStyle.Instance.TransParentColor != null)
                    {
                        using (ImageAttributes ia = new ImageAttributes())
                        {
                            ia.SetColorKey(MiscStyle.Instance.TransParentColor.Color, MiscStyle.Instance.TransParentColor.Color);
                            if (ThemeManager.IsColorMatrix)
                            {
                                ia.SetColorMatrix(ThemeManager.ChangedColorMatrix);
                            }
                            e.Graphics.DrawImage(img, Bounds, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel,
                                ia);
                        }
                    }
                    else
                    {
                        e.Graphics.DrawImage(img, Bounds, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);
                    }
                }
                // The arrow points right only when the Right bit is set; otherwise it points left.
                Zenmevio.Client.Utils.Direction dir = ((_state & FolderState.Right) == FolderState.Right ) ? Zenmevio.Client.Utils.Direction.Right
                    : Zenmevio.Client.Utils.Direction.Left;
                Rectangle recHor = this.OnlyHorizontalTriangleRect;
                if (_hoverHor)
                {
                    // Hovering raises the arrow by one pixel as visual feedback.
                    recHor.Offset(0, -1);
                }
                Zenmevio.Client.Utils.DrawHelper.DrawTriangle(e.Graphics, recHor, dir, this.FolderColor);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        /// <summary>
        /// 是否只是左右的箭头，无论水平垂直
        /// </summary>
        public bool OnlyDisplayHor
        {
            get
            {
                return onlyDisplayHor;
            }
            set
            {
                this.onlyDisplayHor = value;
            }
        }
        /// <summary>
        /// 仅显示水平左右的三角形
        /// </summary>
        public Rectangle OnlyHorizontalTriangleRect
        {
            get
            {
                // Centres the triangle, e.g. Left 10, Right 30, width 6 gives (40-6)/2 = 17, a box
                // from 17 to 23 centred on 20.
                int left = (this.Left + this.Right - this.TriangleSize.Width) / 2;
                int top = (this.Top + this.Bottom - this.TriangleSize.Height) / 2;
                return new Rectangle(left, top, TriangleSize.Width, TriangleSize.Height);
            }
        }
    }
}
