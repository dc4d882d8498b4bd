/*
 * A skinned button whose background image is a horizontal strip of three equal frames: normal,
 * hover and pressed. Mouse events set hover and pressed flags and call Invalidate, and OnPaint
 * then chooses a frame from those flags or from DownState. OnPaint also clips the control to the
 * frame's non-transparent pixels through GetImageRegion. It then re-centres and resizes the
 * control to one frame before drawing it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms.Design;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    /// <summary>
    /// 按背景图及播放状态改变背景图
    /// </summary>
    public class ButtonEx : UserControl
    {
        /// <summary>
        /// One tooltip per button; OnMouseEnter sets its text and OnMouseLeave hides it.
        /// </summary>
        private ToolTip _ToolTip = new ToolTip();

        /// <summary>
        /// Set between mouse down and mouse up; while set, it takes priority over hover when a
        /// frame is chosen.
        /// </summary>
        private bool _MouseDown;
        private bool _MouseHover;

        private string _Tip;
        private string _Text;

        private bool _SetRegionByImage = true;

        /// <summary>
        /// The strip's width is divided by three, so it should be a multiple of three; setting it
        /// triggers a repaint.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image Image
        {
            get
            {
                return _Image;
            }
            set
            {
                _Image = value;

                this.Invalidate();
            }
        }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string Tip
        {
            get
            {
                return _Tip;
            }
            set
            {
                _Tip = value;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                _Text = value;
            }
        }

        /// <summary>
        /// 是否按图取区域（消除透明区域）
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool SetRegionByImage
        {
            set
            {
                _SetRegionByImage = value;
            }
        }

        Image _Image;

        /// <summary>
        /// When true, OnPaint always shows the pressed frame whatever the mouse state, so a toggle
        /// such as a play state can stay visibly pressed.
        /// </summary>
        bool _DownState;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DownState
        {
            get
            {
                return _DownState;
            }
            set
            {
                _DownState = value;
            }
        }

        public ButtonEx()
        {
            // Avoids flicker, since every mouse enter, leave, down and up repaints the control.
            DoubleBuffered = true;
        }

        /// <summary>
        /// Picks the frame from the mouse flags; for a 150-pixel-wide strip the frames start at x
        /// 0, 50 and 100 for normal, hover and pressed.
        /// </summary>
        Rectangle GetImageRactangle()
        {
            int iWidth = _Image.Width / 3;
            if (_MouseDown)
            {
                return new Rectangle(2 * iWidth, 0, iWidth, _Image.Height);
            }
            else if (_MouseHover)
            {
                return new Rectangle(iWidth, 0, iWidth, _Image.Height);
            }
            return new Rectangle(0, 0, iWidth, _Image.Height);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // In the designer the red outline shows the control's bounds even when no image is
            // set.
            if (DesignMode)
            {
                e.Graphics.DrawRectangle(new Pen(Color.Red), new Rectangle(0, 0, this.Size.Width - 1, this.Size.Height - 1));
            }

            if (_Image == null)
            {
                return;
            }

            try
            {
                Rectangle rt;
                if (_DownState)
                {
                    rt = new Rectangle(2 * _Image.Width / 3, 0, _Image.Width / 3, _Image.Height);
                }
                else
                {
                    rt = GetImageRactangle();
                }

                // The key colour is fully transparent white, so only pixels exactly equal to it
                // are cut out of the clipping region; offsetting by -rt.X moves the chosen frame's
                // shape to the control's left edge.
                Region = GetImageRegion(_Image as Bitmap, Color.FromArgb(0, 255, 255, 255), rt, -rt.X, 0);

                // Keeps the control centred on its old bounds; a 100-wide control with a 150-wide
                // strip shifts right by (100 - 50) / 2 = 25. Once the size below matches one
                // frame, later paints shift by zero.
                this.Location = new Point(this.Location.X + (this.Width - _Image.Width / 3) / 2, this.Location.Y + (this.Height - _Image.Height) / 2);
                this.Size = new Size(_Image.Width / 3,_Image.Height);

                // Copies only the selected frame into the control's top-left corner at its pixel
                // size.
                e.Graphics.DrawImage(_Image, new Rectangle(0,0,_Image.Width/3,_Image.Height), rt, GraphicsUnit.Pixel);
            }
            catch
            {
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // An empty or null tip leaves any earlier tooltip text unchanged.
            if (!string.IsNullOrEmpty(_Tip))
            {
                _ToolTip.SetToolTip(this, _Tip);
            }
            _MouseHover = true;
            this.Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _ToolTip.Hide(this);
            _MouseHover = false;
            this.Invalidate();
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _MouseDown = true;
            this.Invalidate();
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _MouseDown = false;
            this.Invalidate();
        }

        /// <summary>
        /// 获取图片不透明区域
        /// </summary>
        /// <param name="bitmap"></param>
        /// <param name="transparencyKey"></param>
        /// <param name="rect"></param>
        /// <param name="origeX"></param>
        /// <param name="origeY"></param>
        /// <returns></returns>
        static unsafe Region GetImageRegion(Bitmap bitmap, Color transparencyKey, Rectangle rect, int origeX, int origeY)
        {
            // Returns null for a missing bitmap or when any step throws; assigning that null to
            // Region removes the clipping.
            if (bitmap == null)
            {
                return null;
            }
            try
            {
                GraphicsUnit unit = GraphicsUnit.Pixel;
                RectangleF bounds = bitmap.GetBounds(ref unit);
                // Locks the whole bitmap as 32-bit ARGB, so each pixel reads as one uint in
                // 0xAARRGGBB order, the same layout as keyColor.
                Rectangle lockRect = new Rectangle((int)bounds.Left, (int)bounds.Top, (int)bounds.Width, (int)bounds.Height);
                uint keyColor = (((uint)transparencyKey.A) << 24) | (((uint)transparencyKey.R) << 16) | (((uint)transparencyKey.G) << 8) | ((uint)transparencyKey.B);
                System.Drawing.Imaging.BitmapData data = bitmap.LockBits(lockRect, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                uint* pixel = (uint*)data.Scan0.ToPointer();
                System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
                // Scans rows from the top of the bitmap, rect.Height rows deep, adding one
                // 1-pixel-high rectangle for each run of non-key pixels.
                for (int y = 0; y < rect.Height; y++)
                {
                    // The row start is kept so the next row can be reached by Stride, which may
                    // include padding beyond the pixel data.
                    byte* rowStart = (byte*)pixel;
                    pixel += rect.X;
                    for (int x = 0; x < rect.Width; x++, pixel++)
                    {
                        if (pixel[0] == keyColor)
                        {
                            continue;
                        }
                        int start = x;
                        // Extends the run until a key pixel or the frame's right edge; the outer
                        // loop's increment then skips that stopping pixel.
                        while (x < rect.Width && pixel[0] != keyColor)
                        {
                            x++;
                            pixel++;
                        }
                        path.AddRectangle(new Rectangle(rect.X + start + origeX, rect.Y + y + origeY, x - start, 1));
                    }
                    pixel = (uint*)(rowStart + data.Stride);
                }
                // The path is disposed and the bits unlocked only after the Region has been built
                // from the path.
                Region region = new Region(path);
                path.Dispose();
                bitmap.UnlockBits(data);
                return region;
            }
            catch
            {
                return null;
            }
        }
    }
}
