/*
 * Shows a bordered preview of an animated image. UpdateImage wraps the image in an AmigoImageItem
 * and repaints. A timer started by BeginAnimate advances the frame by its interval on each tick
 * and repaints. OnPaint draws the current frame centered, scaled down when it reaches the inner
 * area. Exceptions from ticking and painting are logged rather than thrown, and EndAnimate stops
 * the timer.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Utils;
using Zenmevio.Client.Utils;
namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// 显示表情预览
    /// </summary>
    class DisplayPreviewEmotion : UserControl
    {
        AmigoImageItem _animate = null;
        Timer _timer = new Timer();

        void HandleException(Exception ex)
        {
            ClientLogger.WriteException(ex);
        }

        /// <summary>
        /// 更新图像
        /// </summary>
        /// <param name="image"></param>
        public void UpdateImage(AmigoImage image,bool disposeOld)
        {
            // A null image is ignored and the current animation is kept.
            if (image == null)
            {
                return;
            }
            // When disposeOld is false, the previous item is replaced without being disposed.
            if (disposeOld && _animate!=null)
            {
                _animate.Dispose();
            }
            _animate = new AmigoImageItem(image);            
            Invalidate();
        }
        public DisplayPreviewEmotion() : base()
        {
            _timer.Tick += new EventHandler(_timer_Tick);
            this.DoubleBuffered = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (_timer != null)
            {
                // The handler is detached before the timer is disposed, and _timer is then set to
                // null, which EndAnimate checks for.
                _timer.Tick -= new EventHandler(_timer_Tick);
                _timer.Dispose();
                _timer = null;
            }
            _animate = null;
            base.Dispose(disposing);
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (_animate != null)
                {
                    // The timer's interval is passed as the elapsed time, so animation speed
                    // follows the tick rate.
                    _animate.NextFrame(_timer.Interval);
                    this.Invalidate();
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
           
            try
            {

                // Draws a one-pixel light grey border around the control.
                using (Pen p = new Pen(Color.FromArgb(222, 222, 222)))
                {
                    e.Graphics.DrawRectangle(p, 0, 0, Width - 1, Height - 1);
                }
                if (_animate != null)
                {
                    using (Bitmap b = _animate.GetCurrentBitmap())
                    {
                        int w = b.Width, h = b.Height;
                        // Scaling happens only when either side reaches the inner area, which is
                        // the control size minus 2 for the border. Smaller frames are drawn at
                        // their own size.
                        if (w >= Width - 2 || h >= Height - 2)
                        {
                            // The longer side is fitted and the other keeps the aspect ratio. For
                            // example, a 200x100 frame in a 102x102 control gives r = 0.5, w =
                            // 100, h = 50.
                            if (w > h)
                            {
                                //如果图片的宽度大于picEmotion的宽度，就让图片的宽度等于picEmotion的宽度，使对图片进行等比例伸缩
                                float r = (float)h / w;
                                w = Width - 2;
                                h = (int)(r * w);
                            }
                            else if (w<=h)
                            {
                                //否则，让图片的高度等于picEmotion的高度，使对图片进行等比例伸缩
                                float r = (float)w / h;
                                h = Height - 2;
                                w = (int)(r * h);
                            }
                        }
                        // Centers the frame, scaled or not, within the control.
                        e.Graphics.DrawImage(b, (Width - w) / 2, (Height - h) / 2, w, h);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// 开始动画
        /// </summary>
        public void BeginAnimate()
        {
            // Frames advance only while the timer runs, so the preview stays on its first frame
            // until this is called.
            _timer.Start();
        }

        /// <summary>
        /// 结束动画
        /// </summary>
        public void EndAnimate()
        {
            if (_timer != null)
            {
                _timer.Stop();
            }
        }

    }
}
