using System;
using System.Drawing;

namespace Zenmevio.Utils
{
    /// <summary>
    /// A picture shown in the chat (an emoticon, possibly an animated GIF, or a received
    /// image). It owns the image: disposing it disposes the image.
    /// </summary>
    public class AmigoImage : IDisposable
    {
        private Image _image;

        public AmigoImage(Image image)
        {
            _image = image;
        }

        /// <summary>
        /// A picture handed on where an AmigoImage is wanted (an emoticon's original image).
        /// </summary>
        public static implicit operator AmigoImage(Image image)
        {
            return image == null ? null : new AmigoImage(image);
        }

        public Image Image
        {
            get { return _image; }
        }

        /// <summary>
        /// The picture's size; empty once disposed or without a picture.
        /// </summary>
        public Size Size
        {
            get { return _image == null ? Size.Empty : _image.Size; }
        }

        public int Width
        {
            get { return Size.Width; }
        }

        public int Height
        {
            get { return Size.Height; }
        }

        public void Dispose()
        {
            if (_image != null)
            {
                _image.Dispose();
                _image = null;
            }
        }
    }
}
