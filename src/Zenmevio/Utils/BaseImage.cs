using System;
using System.Drawing;

namespace Zenmevio.Utils
{
    /// <summary>
    /// A bitmap as an IImage. The image it holds is its own copy: Image returns a new copy for
    /// the caller to dispose, and setting Image stores a copy, so the transforms may dispose
    /// both the image they read and the one they set.
    /// </summary>
    public class BaseImage : IImage
    {
        private Bitmap _bitmap;

        public BaseImage(Image image)
        {
            _bitmap = new Bitmap(image);
        }

        public int Height
        {
            get { return _bitmap.Height; }
        }

        public int Width
        {
            get { return _bitmap.Width; }
        }

        public Image Image
        {
            get { return new Bitmap(_bitmap); }
            set
            {
                Bitmap old = _bitmap;
                _bitmap = new Bitmap(value);
                if (old != null)
                {
                    old.Dispose();
                }
            }
        }

        public Color GetPixel(int x, int y)
        {
            return _bitmap.GetPixel(x, y);
        }

        public void SetPixel(int x, int y, Color color)
        {
            _bitmap.SetPixel(x, y, color);
        }

        public object Clone()
        {
            return new BaseImage(_bitmap);
        }

        public void Dispose()
        {
            if (_bitmap != null)
            {
                _bitmap.Dispose();
                _bitmap = null;
            }
        }
    }

    /// <summary>
    /// An image and the transform to run on it, for ImageHelper.BatchTransform.
    /// </summary>
    public class TransformTask
    {
        public IImage Image;
        public IImageTransform tf;

        public TransformTask(IImage image, IImageTransform transform)
        {
            Image = image;
            tf = transform;
        }
    }

    public class TransformTaskCollection : System.Collections.Generic.List<TransformTask>
    {
    }

    /// <summary>
    /// Cuts the centred square of the image and scales it to Size by Size.
    /// </summary>
    public class ImpSquareScaleTransform : IImageTransform
    {
        private int _size;

        public ImpSquareScaleTransform(int size)
        {
            _size = size;
        }

        public int Size
        {
            get { return _size; }
            set { _size = value; }
        }

        public IImage Transform(IImage image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            int side = Math.Min(image.Width, image.Height);
            IImage square = new ImpSliceTransform((image.Width - side) / 2, (image.Height - side) / 2, side, side).Transform(image);
            try
            {
                return new ImpScaleTransform(_size, _size).Transform(square);
            }
            finally
            {
                square.Dispose();
            }
        }
    }

    /// <summary>
    /// Cuts the rectangle at X, Y of Width by Height out of the image.
    /// </summary>
    public class ImpSliceTransform : IImageTransform
    {
        private Rectangle _rect;

        public ImpSliceTransform(int x, int y, int width, int height)
        {
            _rect = new Rectangle(x, y, width, height);
        }

        public IImage Transform(IImage image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            IImage result = (IImage)image.Clone();
            using (Image source = image.Image)
            using (Bitmap slice = new Bitmap(_rect.Width, _rect.Height))
            {
                using (Graphics g = Graphics.FromImage(slice))
                {
                    g.DrawImage(source, new Rectangle(0, 0, _rect.Width, _rect.Height), _rect, GraphicsUnit.Pixel);
                }
                result.Image = slice;
            }
            return result;
        }
    }

    /// <summary>
    /// Makes the image translucent: each pixel's alpha is multiplied by Percentage (0..1).
    /// </summary>
    public class ImpAlphaBlendingTransform : IImageTransform
    {
        private float _percentage;

        public ImpAlphaBlendingTransform(float percentage)
        {
            _percentage = percentage;
        }

        public float Percentage
        {
            get { return _percentage; }
            set { _percentage = value; }
        }

        public IImage Transform(IImage image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }
            IImage result = (IImage)image.Clone();
            using (Image source = image.Image)
            using (Bitmap blended = new Bitmap(source.Width, source.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
            {
                using (Graphics g = Graphics.FromImage(blended))
                using (System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes())
                {
                    System.Drawing.Imaging.ColorMatrix matrix = new System.Drawing.Imaging.ColorMatrix();
                    matrix.Matrix33 = _percentage;
                    attributes.SetColorMatrix(matrix);
                    g.DrawImage(source, new Rectangle(0, 0, source.Width, source.Height), 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attributes);
                }
                result.Image = blended;
            }
            return result;
        }
    }
}
