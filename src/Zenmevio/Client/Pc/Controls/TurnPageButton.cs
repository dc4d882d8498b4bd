/*
 * A capsule-shaped Windows Forms button that fills a rounded background in a colour chosen by the
 * pointer state, then draws a caller-supplied arrow image centred on it. The mouse enter, leave,
 * down and up handlers record the state and invalidate, so OnPaint picks the matching colour on
 * the next repaint. Each resize rebuilds a triangular region pointing in the direction chosen at
 * construction. Disposal releases that region and the arrow image.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// 分页按钮.
    /// </summary>
    public class TurnPageButton : BCSameWithControl
    {
        /// <summary>
        /// A null image draws no arrow. The control disposes this image in Dispose, so an image
        /// still used elsewhere should not be assigned here.
        /// </summary>
        private System.Drawing.Image _arrowImage = null;

        public System.Drawing.Image ArrowImage
        {
            get { return _arrowImage; }
            set { _arrowImage = value;}
        }

        public enum ArrowWay { LEFT = 0, RIGHT = 1, UP = 2, DOWN = 3 };
        /// <summary>
        /// Set only by the constructors, so the direction cannot change after creation.
        /// </summary>
        private ArrowWay arrowWay;
        /// <summary>
        /// Null until the first size change, then rebuilt on every resize.
        /// </summary>
        private System.Drawing.Region triangleRegion;

        //增加四个背景颜色
        private System.Drawing.Color _bkclrNormal = System.Drawing.Color.Transparent;
        /// <summary>
        /// 正常状态下背景颜色
        /// </summary>
        public System.Drawing.Color BkClrNormal
        {
            get { return _bkclrNormal; }
            set { _bkclrNormal = value; }
        }

        /// <summary>
        /// Hover and pressed default to two fixed light shades, while normal and disabled default
        /// to transparent, so with the defaults a background only shows during pointer interaction.
        /// </summary>
        private System.Drawing.Color _bkclrHover = System.Drawing.Color.FromArgb(224, 231, 237);
        private System.Drawing.Color _bkclrDown = System.Drawing.Color.FromArgb(168, 181, 192);
        private System.Drawing.Color _bkclrDisable = System.Drawing.Color.Transparent;
        /// <summary>
        /// 鼠标经过按钮状态的控件背景颜色
        /// </summary>
        public System.Drawing.Color BkClrHover
        {
            get { return _bkclrHover; }
            set { _bkclrHover = value; }
        }

        /// <summary>
        /// 按钮按下时空间的背景颜色
        /// </summary>
        public System.Drawing.Color BkClrDown
        {
            get { return _bkclrDown; }
            set { _bkclrDown = value; }
        }

        /// <summary>
        /// 控件不可用时背景颜色
        /// </summary>
        public System.Drawing.Color BkClrDisable
        {
            get { return _bkclrDisable; }
            set { _bkclrDisable = value; }
        }

        /// <summary>
        /// Each mouse handler overwrites this and invalidates, and OnPaint maps it to one of the
        /// colour properties.
        /// </summary>
        private MouseState mouseState;
        private enum MouseState { MOUSELEAVE, MOUSEENTER, MOUSEDOWN, MOUSEUP };

        public TurnPageButton()
            : base()
        {
            this.arrowWay = ArrowWay.RIGHT;
            this.triangleRegion = null;
            this.mouseState = MouseState.MOUSELEAVE;
        }

        public TurnPageButton(ArrowWay way)
            : base()
        {
            this.arrowWay = way;
            this.triangleRegion = null;
            this.mouseState = MouseState.MOUSELEAVE;
        }

        ~TurnPageButton()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // A disabled button paints only what the base class draws, with no background fill and
            // no arrow image.
            if(!this.Enabled)
            {
                return;
            }

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            Color c = Color.Transparent;
            // MOUSEUP falls to the default branch, so after a click the fill stays transparent
            // until the pointer leaves or re-enters.
            switch (mouseState)
            {
                case MouseState.MOUSELEAVE:
                    c = _bkclrNormal;
                    break;
                case MouseState.MOUSEENTER:
                    c = _bkclrHover;
                    break;
                case MouseState.MOUSEDOWN:
                    c = _bkclrDown;
                    break;
                default:
                    c = Color.Transparent;
                    break;
            }

            if(!this.Enabled)
            {
                c = _bkclrDisable;
            }

            System.Drawing.Brush b = new SolidBrush(c);
            try
            {
                // Width-1 serves as the circle diameter, giving a vertical capsule of a top
                // circle, a bottom circle and a joining rectangle. At 13x30 the top circle spans y
                // 0 to 12, the bottom one starts at 30-13-1=16, and the rectangle starts at y 6
                // and is 17 pixels tall.
                e.Graphics.FillEllipse(b, ClientRectangle.Left, ClientRectangle.Top, ClientRectangle.Width - 1, ClientRectangle.Width - 1);
                e.Graphics.FillEllipse(b, ClientRectangle.Left, ClientRectangle.Bottom - ClientRectangle.Width - 1, ClientRectangle.Width - 1, ClientRectangle.Width - 1);
                e.Graphics.FillRectangle(b, ClientRectangle.Left, ClientRectangle.Top + ClientRectangle.Width / 2, ClientRectangle.Width - 1, ClientRectangle.Bottom - ClientRectangle.Width);
            }
            finally
            {
                // The brush is released in finally so its GDI handle is freed even when a fill
                // throws.
                if (b != null)
                {
                    b.Dispose();
                }
            }

            DrawArrowImage(e.Graphics, this._arrowImage);

        }

        private void DrawArrowImage(Graphics g, Image image)
        {
            if (image == null)
            {
                return;
            }

            // Centres the image and shifts it down one pixel; for a 13x30 control and a 7x9 image
            // the destination is x (13-7)/2=3, y (30-9)/2+1=11.
            System.Drawing.Rectangle rectDest = new System.Drawing.Rectangle((this.Width - image.Width) / 2, (this.Height - image.Height) / 2 + 1, image.Width, image.Height);
            System.Drawing.Rectangle rectSrc = new System.Drawing.Rectangle(0, 0, image.Width, image.Height);

            // Source and destination rectangles are the same size, so the image is drawn unscaled.
            g.DrawImage(image, rectDest, rectSrc, GraphicsUnit.Pixel);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            this.mouseState = MouseState.MOUSEENTER;
            // Invalidate only schedules a repaint; the new colour appears when OnPaint next runs.
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.mouseState = MouseState.MOUSELEAVE;
            this.Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.mouseState = MouseState.MOUSEDOWN;
            this.Invalidate();

        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.mouseState = MouseState.MOUSEUP;
            this.Invalidate();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The previous region is disposed first so repeated resizing does not keep old GDI
            // regions alive.
            if (this.triangleRegion != null)
            {
                this.triangleRegion.Dispose();
                this.triangleRegion = null;
            }
            // Corners sit on the thirds of the client area, using integer division before the
            // float cast. For RIGHT at 13x30 the points are (4,10) and (4,20), with the tip at
            // (8,15), since 2*13/3=8 and the tip lies halfway between the two Y values.
            PointF[] ptfs = new PointF[3];
            switch (this.arrowWay)
            {
                case ArrowWay.RIGHT:
                    ptfs[0].X = (float)(ClientRectangle.Left + ClientRectangle.Width / 3);
                    ptfs[0].Y = (float)(ClientRectangle.Top + ClientRectangle.Height / 3);
                    ptfs[1].X = ptfs[0].X;
                    ptfs[1].Y = (float)(ClientRectangle.Top + 2 * ClientRectangle.Height / 3);
                    ptfs[2].X = (float)(ClientRectangle.Left + 2 * ClientRectangle.Width / 3);
                    ptfs[2].Y = (ptfs[0].Y + ptfs[1].Y) / 2f;
                    break;
                case ArrowWay.LEFT:
                    ptfs[0].X = (float)(ClientRectangle.Left + 2 * ClientRectangle.Width / 3);
                    ptfs[0].Y = (float)(ClientRectangle.Top + ClientRectangle.Height / 3);
                    ptfs[1].X = ptfs[0].X;
                    ptfs[1].Y = (float)(ClientRectangle.Top + 2 * ClientRectangle.Height / 3);
                    ptfs[2].X = (float)(ClientRectangle.Left + ClientRectangle.Width / 3);
                    ptfs[2].Y = (ptfs[0].Y + ptfs[1].Y) / 2f;
                    break;
                case ArrowWay.UP:
                    ptfs[0].X = (float)(ClientRectangle.Left + ClientRectangle.Width / 3);
                    ptfs[0].Y = (float)(ClientRectangle.Top + 2 * ClientRectangle.Height / 3);
                    ptfs[1].X = (float)(ClientRectangle.Left + 2 * ClientRectangle.Width / 3);
                    ptfs[1].Y = ptfs[0].Y;
                    ptfs[2].X = (ptfs[0].X + ptfs[1].X) / 2f;
                    ptfs[2].Y = (float)(ClientRectangle.Top + ClientRectangle.Height / 3);
                    break;
                case ArrowWay.DOWN:
                    ptfs[0].X = (float)(ClientRectangle.Left + ClientRectangle.Width / 3);
                    ptfs[0].Y = (float)(ClientRectangle.Top + ClientRectangle.Height / 3);
                    ptfs[1].X = (float)(ClientRectangle.Left + 2 * ClientRectangle.Width / 3);
                    ptfs[1].Y = ptfs[0].Y;
                    ptfs[2].X = (ptfs[0].X + ptfs[1].X) / 2f;
                    ptfs[2].Y = (float)(ClientRectangle.Top + 2 * ClientRectangle.Height / 3);
                    break;
            }
            // The three points form a closed polygon that is turned into the Region kept in
            // triangleRegion.
            GraphicsPath triangleGP = new GraphicsPath(FillMode.Winding);
            triangleGP.AddPolygon(ptfs);
            this.triangleRegion = new Region(triangleGP);
        }

        protected override void Dispose(bool disposing)
        {
            // Both resources are released whatever the disposing flag is. The region field is then
            // cleared so a second Dispose skips it.
            if (_arrowImage != null)
            {
                _arrowImage.Dispose();
            }
            if (triangleRegion != null)
            {
                triangleRegion.Dispose();
            }
            this.triangleRegion = null;
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TurnPageButton
            // 
            this.Name = "TurnPageButton";
            this.Size = new System.Drawing.Size(13, 30);
            this.ResumeLayout(false);

        }

    }
}
