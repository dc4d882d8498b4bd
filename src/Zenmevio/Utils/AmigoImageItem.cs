using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Zenmevio.Utils
{
    /// <summary>
    /// Plays an AmigoImage: steps through the frames of an animated GIF by their delays and
    /// hands out the current frame. A still picture has one frame.
    /// </summary>
    public class AmigoImageItem : IDisposable
    {
        private const int FrameDelayProperty = 0x5100;
        private const int DefaultDelay = 100;

        private AmigoImage _image;
        private int _frameCount = 1;
        private int[] _delays = new int[] { DefaultDelay };
        private int _frame;
        private int _elapsed;

        public AmigoImageItem(AmigoImage image)
        {
            _image = image;
            Image img = image == null ? null : image.Image;
            if (img != null && Array.IndexOf(img.FrameDimensionsList, FrameDimension.Time.Guid) >= 0)
            {
                _frameCount = Math.Max(1, img.GetFrameCount(FrameDimension.Time));
                _delays = new int[_frameCount];
                byte[] raw = null;
                if (Array.IndexOf(img.PropertyIdList, FrameDelayProperty) >= 0)
                {
                    raw = img.GetPropertyItem(FrameDelayProperty).Value;
                }
                for (int i = 0; i < _frameCount; i++)
                {
                    // The GIF delay is in hundredths of a second, four bytes a frame.
                    int delay = raw != null && raw.Length >= (i + 1) * 4 ? BitConverter.ToInt32(raw, i * 4) * 10 : 0;
                    _delays[i] = delay > 0 ? delay : DefaultDelay;
                }
            }
        }

        /// <summary>
        /// Moves the animation on by the given milliseconds.
        /// </summary>
        public void NextFrame(int milliseconds)
        {
            if (_frameCount < 2)
            {
                return;
            }
            _elapsed += milliseconds;
            while (_elapsed >= _delays[_frame])
            {
                _elapsed -= _delays[_frame];
                _frame = (_frame + 1) % _frameCount;
            }
        }

        /// <summary>
        /// A copy of the current frame; the caller disposes it.
        /// </summary>
        public Bitmap GetCurrentBitmap()
        {
            Image img = _image.Image;
            lock (img)
            {
                if (_frameCount > 1)
                {
                    img.SelectActiveFrame(FrameDimension.Time, _frame);
                }
                return new Bitmap(img);
            }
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
