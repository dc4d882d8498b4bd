/*
 * A flat toolbar button that paints an optional image, text and drop-down image side by side,
 * centred as one row, with a framed highlight while hovered or pressed. The mouse handlers only
 * flip two flags and request a repaint, and OnPaint reads those flags to pick the background
 * colour. Entering also attaches the tooltip text when one is set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    /// <summary>
    /// 工具栏按钮
    /// </summary>
    public class ToolBarButton : UserControl
    {
        /// <summary>
        /// Owned by this button; its text is attached on each mouse enter.
        /// </summary>
        System.Windows.Forms.ToolTip _ToolTip = new ToolTip();

        /// <summary>
        /// 构造函数
        /// </summary>
        public ToolBarButton()
        {
            this.DoubleBuffered = true;
        }

        /// <summary>
        /// Independent flags; when both are set, the pressed colour takes precedence in OnPaint.
        /// </summary>
        private bool _MouseDown = false;
        private bool _MouseHover = false;
        private string _Text;
        /// <summary>
        /// 工具文本
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Text
        {
            // Reads and writes go to _Text, which OnPaint measures and draws; this class does not
            // use the base control's own text.
            get { return _Text; }
            set { _Text = value; }
        }
        private Image _Image;
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image Image
        {
            // Write-only; drawn at its pixel size to the left of the text.
            set { _Image = value; }
        }
        private Image _DropImage;
        /// <summary>
        /// 下拉图片
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image DropImage
        {
            // Write-only; drawn last, to the right of the text.
            set { _DropImage = value; }
        }

        private string _Tip;
        /// <summary>
        /// 提示文本
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Tip
        {
            get { return _Tip; }
            set { _Tip = value; }
        }

        /// <summary>
        /// Frame and text share one colour; the pressed background is darker than the hover one.
        /// </summary>
        private Color _FrameColor = Color.FromArgb(72, 83, 103);//边框色彩
        private Color _TextColor = Color.FromArgb(72, 83, 103);//文本色彩
        private Color _HoverBackColor = Color.FromArgb(214, 219, 229);//鼠标指向时的背景色彩
        private Color _DownBackColor = Color.FromArgb(194, 199, 209);//鼠标按下时的背景色彩

        /// <summary>
        /// 重绘时响应
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // At design time a red outline shows the bounds even when nothing else would be drawn.
            if (DesignMode)
            {
                e.Graphics.DrawRectangle(new Pen(Color.Red), new Rectangle(0, 0, this.Size.Width - 1, this.Size.Height - 1));
            }
            // Any exception while drawing the content is swallowed, so a failed paint leaves the
            // button partly drawn instead of propagating.
            try
            {
                #region 绘制背景和内容物
                if (_MouseHover || _MouseDown)
                {//绘制外框  

                    Color color;
                    SolidBrush backColor;

                    if (_MouseDown)
                    {
                        color = _DownBackColor;
                    }
                    else
                    {
                        color = _HoverBackColor;
                    }

                    backColor = new SolidBrush(color);
                    using (backColor)
                    {
                        Pen penFrame;
                        penFrame = new Pen(_FrameColor);
                        using (penFrame)
                        {
                            // The fill covers the whole client area, and the frame is drawn one
                            // pixel smaller so it stays inside.
                            e.Graphics.FillRectangle(backColor, new Rectangle(0, 0, this.Width, this.Height));
                            e.Graphics.DrawRectangle(penFrame, new Rectangle(0, 0, this.Width - 1, this.Height - 1));
                        }
                    }
                }

                #region 求取文本矩形和图片矩形

                // Content width is the sum of the parts present plus one pixel after each; e.g.
                // text 40.3 px, image 16, drop image 8 gives 41+17+9 = 67, so a 100 px button
                // starts content at (100-67)/2 = 16.
                int nWidth = 0;
                SizeF sizeText = new SizeF(0, 0);

                if (string.IsNullOrEmpty(_Text) == false)
                {
                    sizeText = e.Graphics.MeasureString(_Text, this.Font);
                    nWidth += (int)(sizeText.Width + 1);
                }

                if (_Image != null)
                {
                    nWidth += _Image.Width + 1;
                }
                if (_DropImage != null)
                {
                    nWidth += _DropImage.Width + 1;
                }

                // Content wider than the button gives a negative start, so both sides get cut off
                // evenly.
                int nLeft = (this.Width - nWidth) / 2;

                #region 绘制图片

                if (_Image != null)
                {
                    // Drawn at natural size and centred vertically; nLeft then moves past it plus
                    // one pixel.
                    e.Graphics.DrawImage(_Image, new Rectangle(nLeft, (this.Height - _Image.Height) / 2, _Image.Width, _Image.Height), new Rectangle(0, 0, _Image.Width, _Image.Height), GraphicsUnit.Pixel);
                    nLeft += _Image.Width + 1;

                }
                #endregion

                #region 绘制文本

                if (string.IsNullOrEmpty(_Text) == false)
                {
                    
                    // The text box is exactly the measured width and the full height, centred both
                    // ways, with an ellipsis if the text does not fit.
                    StringFormat sf = new StringFormat();
                    sf.LineAlignment = StringAlignment.Center;
                    sf.Alignment = StringAlignment.Center;
                    sf.FormatFlags = StringFormatFlags.LineLimit;
                    sf.Trimming = StringTrimming.EllipsisCharacter;

                    Brush b;
                    b = new SolidBrush(_TextColor);
                    using (b)
                    {
                        e.Graphics.DrawString(_Text, this.Font, b, new Rectangle(nLeft, 0, (int)(sizeText.Width + 1), this.Height), sf);
                    }
                    // Moves past the text so the drop image follows it.
                    nLeft += (int)(sizeText.Width + 1);
                } 
                #endregion

                #region 绘制图片

                if (_DropImage != null)
                {
                    e.Graphics.DrawImage(_DropImage, new Rectangle(nLeft, (this.Height - _DropImage.Height) / 2, _DropImage.Width, _DropImage.Height), new Rectangle(0, 0, _DropImage.Width, _DropImage.Height), GraphicsUnit.Pixel);
                }
                #endregion

                #endregion
                #endregion
            }
            catch
            {
            }
        }

        /// <summary>
        /// 鼠标进入事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            // An empty Tip leaves the tooltip as it was.
            if (string.IsNullOrEmpty(_Tip) == false)
            {
                _ToolTip.SetToolTip(this, _Tip);
            }
            // Hover stays true until the mouse leaves, even while pressed.
            _MouseHover = true;
            this.Invalidate();
        }



        /// <summary>
        /// 鼠标离开事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeave(System.EventArgs e)
        {
            base.OnMouseLeave(e);
            _MouseHover = false;
            this.Invalidate();
        }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // The pressed look is cleared only by mouse up; leaving clears just the hover flag.
            _MouseDown = true;
            this.Invalidate();
        }

        /// <summary>
        /// 鼠标弹起事件
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _MouseDown = false;
            this.Invalidate();
        }
    }
}
