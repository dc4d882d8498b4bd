using System;
using System.Drawing;

namespace Zenmevio.Utils
{
    /// <summary>
    /// Scales the image onto a canvas of exactly Width by Height. With KeepRatio, the picture is
    /// fitted inside the canvas and centred, leaving the margins empty.
    /// </summary>
    public class ImpScaleTransform : IImageTransform
    {
        #region Fields
        protected bool _keepRatio;
        protected int _width;
        protected int _height;
        #endregion
        #region Constructor
        /// <summary>
        /// 构造一个缩图的Image(
        /// </summary>
        /// <param name="width">图像的宽</param>
        /// <param name="height">图像高</param>
        public ImpScaleTransform(int width, int height) : this(width, height, false) { }
        public ImpScaleTransform(int width, int height, bool keepRatio)
        {
            _width = width;
            _height = height;
            _keepRatio = keepRatio;
        }
        #endregion

        #region Property

        /// <summary>
        /// Whether the scale keep the ratio
        /// </summary>
        public bool KeepRatio
        {
            get
            {
                return _keepRatio;
            }
            set
            {
                _keepRatio = value;
            }
        }

        /// <summary>
        /// get/set desired width to scale to
        /// </summary>
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        /// <summary>
        /// get/set desired height to scale to
        /// </summary>
        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        #endregion

        #region public methods
        /// <summary>
        /// Transform(scales) the image and returns new copy of the image.
        /// </summary>
        /// <param name="image">object implements
        /// IImage interface which needs to be scaled</param>
        /// <returns>scaled copy of IImage object</returns>
        public virtual IImage Transform(IImage image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            int destWidth = Width;
            int destHeight = Height;

            //for top and left coordinate when keepRatio = true
            int destX = 0;
            int destY = 0;

            IImage returnImpImage = null;

            try
            {
                returnImpImage = (IImage)image.Clone();

                using (Image imgSource = image.Image)
                {
                    // The canvas is always Width by Height, even when KeepRatio shrinks the drawn
                    // area.
                    using (Image imgDest = new Bitmap(Width, Height, imgSource.PixelFormat))
                    {
                        //using Graphics object to draw on it
                        using (Graphics g = Graphics.FromImage(imgDest))
                        {
                            //calculate X, Y, Width, Height for drawing rect.
                            float imageWidth = (float)image.Width;
                            float imageHeight = (float)image.Height;
                            // For example, a 200x100 image into 100x100 gives ratio 2 and
                            // callRatio 1. The scale is 100/200 = 0.5, so the drawn area is 100x50
                            // at X=0, Y=25.
                            float ratio = imageWidth / imageHeight;
                            float callRatio = (float)Width / (float)Height;

                            //if need to keep ratio
                            if (_keepRatio)
                            {
                                float ratioScale;

                                if (ratio < callRatio)
                                {
                                    ratioScale = ((float)Height) / imageHeight;
                                }
                                else
                                {
                                    ratioScale = ((float)Width) / imageWidth;
                                }

                                destHeight = Convert.ToInt32(imageHeight * ratioScale);
                                destWidth = Convert.ToInt32(imageWidth * ratioScale);

                                // Integer division puts any odd leftover pixel on the right or
                                // bottom.
                                destX = (Width - destWidth) / 2;
                                destY = (Height - destHeight) / 2;
                            }

                            // This is the standard GDI+ mode with the smoothest result, used
                            // because the picture may be shrunk or enlarged a lot.
                            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            //actual drawing happen here
                            g.DrawImage(imgSource, new Rectangle(destX, destY, destWidth, destHeight),
                                new Rectangle(0, 0, (int)imageWidth, (int)imageHeight), GraphicsUnit.Pixel);
                        }

                        returnImpImage.Image = imgDest;
                    }//end using(imgDest)

                }//end using(imgSource)

                return returnImpImage;
            }
            catch (Exception e)
            {
                // A zero or negative Width or Height makes the Bitmap constructor throw. The clone
                // is then disposed and the exception passed on.
                if (returnImpImage != null)
                {
                    returnImpImage.Dispose();
                }

                throw e;
            }//end try..catch
        }
        #endregion
    }//end class
}
