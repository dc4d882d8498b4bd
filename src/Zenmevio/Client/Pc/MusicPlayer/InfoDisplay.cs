/*
 * Shows a one-line track label of fixed size: title and author are rendered together into an
 * off-screen bitmap, and a duration string is drawn at the right edge. Setting Title or Author
 * flags the bitmap for re-rendering, which OnPaint carries out on the next paint. When the
 * rendered text is wider than the space left beside the duration, a 250 ms timer slides the
 * visible window across the bitmap one pixel per tick, reversing at either end.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    public class InfoDisplay : UserControl
    {
        private string _Title;
        private string _Author;
        private string _Duration;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Title
        {
            set
            {
                _Title = value;
                _NeedRedrawBmp = true;
                this.Invalidate();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Author
        {
            set
            {
                // A null or empty author adds nothing; otherwise " - " joins it to the title, so
                // "Song" and "Band" render as "Song - Band".
                _Author = string.IsNullOrEmpty(value) ? "" : " - " + value;
                _NeedRedrawBmp = true;
                this.Invalidate();
            }
        }
        
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Duration
        {
            set
            {
                // The duration is drawn straight onto the control on every paint, so no bitmap
                // re-render is flagged.
                _Duration = value;
                this.Invalidate();
            }
        }

        private Color _TitleColor = Color.White;
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Color TitleColor
        {
            set
            {
                // No repaint or re-render is triggered, so the new colour shows only once Title or
                // Author next changes.
                _TitleColor = value;
            }
        }

        /// <summary>
        /// This colour paints the duration text; the author part is drawn in the title colour
        /// inside the shared bitmap.
        /// </summary>
        private Color _AuthorColor = Color.FromArgb(168, 215, 39);
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Color AuthorColor
        {
            set
            {
                _AuthorColor = value;
            }
        }

        /// <summary>
        /// Starting bitmap size; text measured larger than this gets a bitmap sized to the text
        /// instead.
        /// </summary>
        private Size _CanvasSize = new Size(500, 18);

        private Bitmap _Canvas;
        private Graphics _CanvasG;

        private Timer _Timer = new System.Windows.Forms.Timer();
        private Rectangle _DesRect = new Rectangle(0, 0, 40, 18);
        private Size _BmpSize;
        private bool _AniDir = true;
        /// <summary>
        /// _Index is the left pixel column of the bitmap copied into _DesRect, and _AniDir is true
        /// while it moves right.
        /// </summary>
        private int _Index;

        private bool _NeedRedrawBmp = true;

        private System.ComponentModel.IContainer components;

        public InfoDisplay()
        {
            InitializeComponent();

            this.DoubleBuffered = true;

            // One pixel of scroll per tick, so each pixel of overflow adds a quarter second to
            // each pass.
            _Timer.Interval = 250;
            _Timer.Tick += new EventHandler(_Timer_Tick);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (_NeedRedrawBmp)
            {
                RedrawBmp(_Title + _Author);
                _NeedRedrawBmp = false;
                _Timer.Enabled = _DesRect.Width < _BmpSize.Width;
            }
			
			SizeF measureSize;
			Rectangle measureRect = new Rectangle(0, 0, 0, 0);
            // A missing duration or "00:00" leaves measureRect zero-width, giving the whole width
            // to the scrolling text.
            if (!string.IsNullOrEmpty(_Duration) && _Duration != "00:00")
            {
                measureSize = e.Graphics.MeasureString(_Duration, this.Font);
                measureRect = new Rectangle(this.Width - (int)measureSize.Width - 2, (int)((this.Height - measureSize.Height) / 2.0f), (int)(measureSize.Width + 1), (int)measureSize.Height);
                using (Brush br = new SolidBrush(_AuthorColor))
                {
                    e.Graphics.DrawString(_Duration, this.Font, br, measureRect);
                }
            }
			
			
            // A 206 px wide control with a duration measuring 30 px gets measureRect width 31, so
            // the text area is 206 - 31 - 4 = 171 px starting at x=1.
            _DesRect = new Rectangle(1, (this.Height - _BmpSize.Height) / 2 - 1, this.Width - measureRect.Width - 4, _BmpSize.Height);
            // Recomputed on every paint, so scrolling starts or stops as the duration width
            // changes.
            _Timer.Enabled = _DesRect.Width < _BmpSize.Width;
            if (_Canvas != null)
            {
                e.Graphics.DrawImage(_Canvas, _DesRect, new Rectangle(_Index, 0, _DesRect.Width, _DesRect.Height), GraphicsUnit.Pixel);
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Because these messages never reach the base procedure, the background is not erased
            // before painting and window-text queries report nothing.
            if (m.Msg == 0x000E || m.Msg == 0x000D || m.Msg == 0x0014)
            {
                //WM_GETTEXTLENGTH WM_GETTEXT WM_ERASEBKGND
                m.Result = IntPtr.Zero;
                return;
            }
            base.WndProc(ref m);
        }

        private void _Timer_Tick(object sender, EventArgs e)
        {
            if (_DesRect.Width >= _BmpSize.Width)
                return;
            _Index += _AniDir ? 1 : -1;
            // With a 250 px bitmap and a 171 px area, _Index climbs from 0 to 79, where 79 + 171
            // reaches 250 and the direction flips, then falls back to 0 and flips again.
            if (_Index + _DesRect.Width >= _BmpSize.Width)
                _AniDir = false;
            if (_Index <= 0)
                _AniDir = true;
            this.Invalidate();
        }

        private void RedrawBmp(string txt)
        {
            // The 500x18 bitmap and its Graphics are created on first render and reused
            // afterwards.
            if (_Canvas == null)
            {
                _Canvas = new Bitmap(_CanvasSize.Width, _CanvasSize.Height, PixelFormat.Format32bppArgb);
                _CanvasG = Graphics.FromImage(_Canvas);
            }
            SizeF measureSize = _CanvasG.MeasureString(txt, this.Font);
            _BmpSize = new Size((int)measureSize.Width + 1, (int)measureSize.Height + 1);
            // The check is against the 500x18 starting size, not the current bitmap, so larger
            // text gets a fresh bitmap of its measured size while smaller text reuses whatever
            // bitmap exists.
            if ((int)measureSize.Width > _CanvasSize.Width || (int)measureSize.Height > _CanvasSize.Height)
            {
                _CanvasG.Dispose();
                _Canvas.Dispose();
                _Canvas = new Bitmap(_BmpSize.Width, _BmpSize.Height, PixelFormat.Format32bppArgb);
                _CanvasG = Graphics.FromImage(_Canvas);
            }
            using (Brush br = new SolidBrush(_TitleColor))
            {
                // Clearing to transparent removes the previous text, since a reused bitmap can be
                // larger than the new string.
                _CanvasG.Clear(Color.Transparent);
                _CanvasG.DrawString(txt, this.Font, br, new RectangleF(0, 0, measureSize.Width + 1, measureSize.Height + 1));
            }
            // Each new text restarts the scroll from its left edge, moving right.
            _AniDir = true;
            _Index = 0;
        }

        protected override void Dispose(bool disposing)
        {
            // The Graphics is released before the bitmap it draws on, and both are nulled so a
            // second Dispose call skips them.
            _Timer.Tick -= new EventHandler(_Timer_Tick);
            if (_CanvasG != null)
            {
                _CanvasG.Dispose();
                _CanvasG = null;
            }
            if (_Canvas != null)
            {
                _Canvas.Dispose();
                _Canvas = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // InfoDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.MaximumSize = new System.Drawing.Size(206, 24);
            this.MinimumSize = new System.Drawing.Size(206, 24);
            this.Name = "InfoDisplay";
            this.Size = new System.Drawing.Size(206, 24);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
