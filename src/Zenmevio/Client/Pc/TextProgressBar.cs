/*
 * Extends the standard progress bar to paint its Text centered over the bar, in a settable font
 * and color. Each time the base control finishes handling a paint message, DrawPercent draws the
 * text on top with a new Graphics object. The constructor turns on double buffering.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

namespace Zenmevio.Client.Pc
{
    #region TextProgressBar
    public class TextProgressBar : ProgressBar
    {
        #region 重新绘制控件
        /// <summary>
        /// Message id that WndProc compares incoming messages against to know when to redraw the
        /// text.
        /// </summary>
        private const int WM_PAINT = 0xF; //重新绘制消息
        #endregion

        #region 字体设置
        [RefreshProperties(RefreshProperties.All)]
        [Category("外观")]
        [Description("控件上百分比的字体")]
        public Font TextFont
        {
            get { return font; }
            set { font = value; }
        }
        /// <summary>
        /// Font used until TextFont is assigned.
        /// </summary>
        Font font = new Font("宋体", 10);

        [RefreshProperties(RefreshProperties.All)]
        [Description("百分比字体的颜色")]
        [Category("外观")]
        public Color TextColor
        {
            get { return textColor; }
            set { textColor = value; }
        }
        Color textColor = Color.Black;
        #endregion

        /// <summary>
        /// 进度条文本进度
        /// </summary>
        public TextProgressBar()
        {
            //双缓冲,不闪烁
            this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// 重载Wndproc消息
        /// </summary>
        /// <param name="m"></param>
        protected override void WndProc(ref Message m)
        {
            // Base handling runs first so the bar is already painted and the text lands on top
            // rather than being covered.
            base.WndProc(ref m);
            switch (m.Msg)
            {
                case WM_PAINT: //重新绘制消息
                    DrawPercent();
                    break;
            }
        }

        /// <summary>
        /// 文本呈现
        /// </summary>
        private void DrawPercent()
        {
            using (Graphics g = this.CreateGraphics())
            {
                // we need to draw the text in the middle of the control, horizontally and vertically
                Rectangle rect = this.ClientRectangle;
                // The measured size is used only to center the text in the client area.
                SizeF textSize = g.MeasureString(this.Text, this.TextFont);

                // work out where the string is to be drawn
                float centerOfDrawArea = (rect.Width - textSize.Width) / 2 + .5f;
                // For example, a 200x20 client area with 50x14 text gives x = (200 - 50) / 2 + 0.5
                // = 75.5 and y = (20 - 14) / 2 + 0.5 = 3.5.
                float drawHeight = (rect.Height - textSize.Height) / 2 + .5f;
                using (SolidBrush brush = new SolidBrush(TextColor))
                {
                    // The text is not kept between paints, so every paint message draws it again.
                    g.DrawString(Text, TextFont, brush, new PointF(centerOfDrawArea, drawHeight));
                }
            }
        }
    }
    #endregion
}
