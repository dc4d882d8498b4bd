/*
 * Draws one image over a copy of another at a fixed rectangle and returns the result as a new
 * IImage. ImpOverlayTranform clones the input and its bitmap, draws the overlay into the cloned
 * bitmap, and on failure disposes the partial clone and rethrows. ImpOverlayTranformEx first
 * checks whether the rectangle stays inside the image; if so it defers to the base, otherwise it
 * draws onto a canvas enlarged to hold both, and returns null on failure.
 */
using System;
using System.Drawing;

namespace Zenmevio.Utils
{
    public class ImpOverlayTranform : IImageTransform
    {
        private Image _overlapImage;
        private int _x;
        private int _y;
        private int _width;
        private int _height;

        /// <summary>
        /// Every constructor funnels into the five-argument one, which only stores the values; no
        /// size or null check is made.
        /// </summary>
        public ImpOverlayTranform(Image overlapImage, Rectangle destRectangle) : this(overlapImage, destRectangle.X, destRectangle.Y, destRectangle.Size) { }

        public ImpOverlayTranform(Image overlapImage, Point postion, Size size) : this(overlapImage, postion, size.Width, size.Height) { }

        public ImpOverlayTranform(Image overlapImage, int x, int y, Size size) : this(overlapImage, x, y, size.Width, size.Height) { }

        public ImpOverlayTranform(Image overlapImage, Point postion, int width, int height) : this(overlapImage, postion.X, postion.Y, width, height){}

        public ImpOverlayTranform(Image overlapImage, int x, int y, int width, int height)
        {
            _overlapImage = overlapImage;
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        /// <summary>
        /// Get/Set the overlaped image
        /// </summary>
        public Image OverlapImage
        {
            get
            {
                return _overlapImage;
            }
            set { _overlapImage = value; }
        }

        /// <summary>
        /// Gets and sets the x coordinate at which to draw.
        /// </summary>
        public int X
        {
            get { return _x; }
            set { _x = value; }
        }

        /// <summary>
        /// Gets and sets the y coordinate at which to draw.
        /// </summary>
        public int Y
        {
            get { return _y; }
            set { _y = value; }
        }

        /// <summary>
        /// Gets and sets the width to draw to.
        /// </summary>
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// Gets and sets the height to draw to.
        /// </summary>
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Transform the image
        /// </summary>
        /// <param name="image"></param>
        /// <returns></returns>
        public virtual IImage Transform(IImage image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            IImage returnImpImage = null;

            //To calculate the size of overlaped destination rectangle
            RectangleF destRect = new RectangleF(_x, _y, _width, _height);

            try
            {
                // The input's bitmap is cloned before drawing so the input IImage is not drawn on;
                // the overlay is scaled to fill destRect.
                returnImpImage = (IImage)image.Clone();
                Image img = (Bitmap)image.Image.Clone();
                //To overlap an image
                using (Graphics g = Graphics.FromImage(img))
                {
                    g.DrawImage(OverlapImage, destRect);
                    returnImpImage.Image = img;
                }
                return returnImpImage;

            }
            catch (Exception e)
            {
                // A failure after cloning disposes the clone so it is not left behind, then passes
                // the exception up.
                if (returnImpImage != null)
                {
                    returnImpImage.Dispose();
                }

                throw e;
            }
        }//end api
    }//end class

    public sealed class ImpOverlayTranformEx : ImpOverlayTranform
    {
        public ImpOverlayTranformEx(System.Drawing.Image overlapImage, System.Drawing.Rectangle destRectangle) : this(overlapImage, destRectangle.X, destRectangle.Y, destRectangle.Size) { }

        public ImpOverlayTranformEx(System.Drawing.Image overlapImage, System.Drawing.Point postion, System.Drawing.Size size) : this(overlapImage, postion, size.Width, size.Height) { }

        public ImpOverlayTranformEx(System.Drawing.Image overlapImage, int x, int y, System.Drawing.Size size) : this(overlapImage, x, y, size.Width, size.Height) { }

        public ImpOverlayTranformEx(System.Drawing.Image overlapImage, System.Drawing.Point postion, int width, int height) : this(overlapImage, postion.X, postion.Y, width, height) { }

        public ImpOverlayTranformEx(System.Drawing.Image overlapImage, int x, int y, int width, int height) : base(overlapImage, x, y, width, height) { }


        public override IImage Transform(IImage image)
        {
            if (image == null)
                throw new ArgumentNullException("image");

            IImage returnImpImage = null;

            int teX = this.X + this.Width;
            int teY = this.Y + this.Height;

            // Comparisons are strict, so an overlay ending exactly on an edge also takes the
            // canvas path below, which then keeps the original size.
            if (teX < image.Width && teY < image.Height)
                return base.Transform(image);//使用基类的API.

            // Each canvas side is the larger of the overlay's far edge and the image size: a
            // 100×80 image with an overlay at x 90, width 20, ending at y 50 gets a 110×80 canvas.
            int callWidth = teX > image.Width ? teX : image.Width;
            int callHeight = teY > image.Height ? teY : image.Height;

            try
            {
                returnImpImage = (IImage)image.Clone();
                using (Image imgSource = image.Image)
                {
                    using (Image img = new Bitmap(callWidth, callHeight, imgSource.PixelFormat))
                    {
                        using (Graphics g = Graphics.FromImage(img))
                        {
                            // The source is drawn at the origin at its own size and the overlay on
                            // top, so enlarged areas not covered by either keep the new bitmap's
                            // initial contents.
                            g.DrawImage(imgSource, 0,0, imgSource.Width, imgSource.Height);
                            g.DrawImage(this.OverlapImage, this.X, this.Y, this.Width, this.Height);
                        }
                        returnImpImage.Image = img;
                    }
                }

                return returnImpImage;
            }
            catch (Exception)
            {
                // Unlike the base, failures are not rethrown: the clone is disposed and null is
                // returned, so callers must check for null.
                if (returnImpImage != null)
                {
                    returnImpImage.Dispose();
                }//end if

                return null;
            }//end try..catch
        }
    }//end class ImpOverlayTranformEx
}
