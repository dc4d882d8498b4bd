/*
 * Image element of a notify window. Its On* methods set IsMouseOver before they raise the matching
 * event, so handlers already see the new hover state. Draw stretches the whole image into
 * Rectangle. Once TransColor has been set, that colour is drawn as transparent, and the theme's
 * colour matrix is applied when the theme asks for one. CalculateRectangles runs on each draw and
 * keeps RealRectangle equal to the image size clipped to Rectangle.
 */
using System.Windows.Forms;
using System.Drawing;
using Zenmevio.Client.Pc.Theme;
using System.Drawing.Imaging;

namespace Zenmevio.Client.Pc.BizControls.NotifyWindows
{
    public class NotifyWindowImage : INotifyWindowElement
    {
        public NotifyWindowImage(Rectangle rectangle, Image image)
        {
            this.rectangle = rectangle;
            this.image = image;
        }

        /// <summary>
        /// 更新窗体显示位置与图片信息
        /// </summary>
        /// <param name="rectangle"></param>
        /// <param name="image"></param>
        public void UpdateStyle(Rectangle rectangle, Image image)
        {
            this.rectangle = rectangle;
            this.image = image;
        }

        /// <summary>
        /// 指示元素在鼠标是否活动
        /// </summary>
        private bool isMouseOver;
        /// <summary>
        /// 指示元素是否可点击
        /// </summary>
        private bool clickable;

        private Rectangle rectangle;

        private Rectangle realRectangle;

        private Image image;

        /// <summary>
        /// Set by the TransColor setter and never reset, so once a colour has been assigned, every
        /// later draw goes through the colour-key path.
        /// </summary>
        private bool isTransColor;

        private Color _transColor;

        public Color TransColor
        {
            get { return _transColor; }
            set
            {
                _transColor = value;
                isTransColor = true;
            }
        }



        #region INotifyWindowElement 成员
        #region 事件和方法
        public event NotifyWindowEventHandler Click;

        public event NotifyWindowEventHandler MouseOver;

        public event NotifyWindowEventHandler MouseDown;

        public event NotifyWindowEventHandler MouseOut;

        public event NotifyWindowEventHandler MouseUp;

        public void OnClick(NotifyWindowEventArgs e)
        {
            if (Click != null)
            {
                Click(this, e);
            }
        }

        public void OnMouseOver(NotifyWindowEventArgs e)
        {
            IsMouseOver = true;
            if (MouseOver != null)
            {
                MouseOver(this, e);
            }
        }

        public void OnMouseDown(NotifyWindowEventArgs e)
        {
            IsMouseOver = true;
            if (MouseDown != null)
            {
                MouseDown(this, e);
            }
        }

        /// <summary>
        /// MouseOut and MouseUp both clear IsMouseOver, so after a release the element counts as
        /// not hovered even if the pointer is still over it.
        /// </summary>
        public void OnMouseOut(NotifyWindowEventArgs e)
        {
            IsMouseOver = false;
            if (MouseOut != null)
            {
                MouseOut(this, e);
            }
        }

        public void OnMouseUp(NotifyWindowEventArgs e)
        {
            IsMouseOver = false;
            if (MouseUp != null)
            {
                MouseUp(this, e);
            }
        }

        /// <summary>
        /// Empty: the element does not dispose its image.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion
        #endregion

        #region 属性
        public bool IsMouseOver
        {
            get { return isMouseOver; }
            set { isMouseOver = value; }
        }

        public Rectangle Rectangle
        {
            get
            {
                return rectangle;
            }
            set
            {
                rectangle = value;
            }
        }

        public Rectangle RealRectangle
        {
            get { return realRectangle; }
            set { realRectangle = value; }
        }

        public bool Clickable
        {
            get { return clickable; }
            set { clickable = value; }
        }

        public Image Image
        {
            get { return image; }
            set { image = value; }
        }

        #endregion

        /// <summary>
        /// Example: a 64x48 image in a 50x60 Rectangle gives a RealRectangle of 50x48 at
        /// Rectangle's origin; nothing happens while the image is null.
        /// </summary>
        protected void CalculateRectangles()
        {
            if (image != null)
            {
                var width = Image.Width;
                var height = Image.Height;

                if (width > this.Rectangle.Width)
                    width = this.Rectangle.Width;

                if (height > this.Rectangle.Height)
                    height = this.Rectangle.Height;

                this.RealRectangle = new Rectangle(Rectangle.X, Rectangle.Y, width, height);
            }
        }

        #region INotifyWindowElement 成员


        public void Draw(Graphics g)
        {
            if (image != null)
            {
                // Recomputed on every draw so that RealRectangle follows changes made through
                // UpdateStyle or the setters.
                CalculateRectangles();
                if (this.isTransColor)
                {
                    using (ImageAttributes imgAttributes = new ImageAttributes())
                    {
                        // Lower and upper key are the same colour, so only pixels of exactly that
                        // colour become transparent.
                        imgAttributes.SetColorKey(_transColor, this._transColor);
                        if (ThemeManager.IsColorMatrix)
                        {
                            // The theme's colour matrix is applied only on this path; images
                            // without a TransColor are drawn unchanged.
                            imgAttributes.SetColorMatrix(ThemeManager.ChangedColorMatrix);
                        }
                        // The source is the whole image in pixels and the destination is
                        // Rectangle, so the image is scaled to fit, not clipped as RealRectangle
                        // is.
                        g.DrawImage(image, rectangle, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, imgAttributes);
                    }
                    
                }
                else
                {
                    g.DrawImage(Image, this.Rectangle);
                }
            }
        }
        #endregion
    }
}
