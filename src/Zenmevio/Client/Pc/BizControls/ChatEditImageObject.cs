/*
 * Holds the image behind one chat-editor object, together with what it came from, and plays
 * animated images frame by frame. SetImage, called from the constructors and UpdateImage, resets
 * the playback state, counts the time frames, reads their delays and copies frame 0 into a
 * separate Bitmap. NextFrame then advances a clock by the caller's interval and copies a new frame
 * only when the frame index changes. Every access to the shared source Image is made under a lock
 * on that Image.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using Zenmevio.Utils;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// An image in a chat editor: an emoticon, a custom emoticon, a picture sent directly, or a
    /// shown image. An animated image plays frame by frame through NextFrame.
    /// </summary>
    public class ChatEditImageObject : ChatEditOleObject
    {
        private AmigoImage _image;
        /// <summary>
        /// SystemEmotion unless a constructor with an image type says otherwise; the
        /// DirectSendImage and CustomEmotion constructors set their own types.
        /// </summary>
        private ChatEditEventType _imageType = ChatEditEventType.SystemEmotion;
        private WelreTia.CustomEmotion.CustomEmotion _customEmotion;
        private WelreTia.DirectSendImage _directSendImage;
        private int _frameCount = 1;
        /// <summary>
        /// _frame is the index shown now and _elapsed the milliseconds already spent on it; _delays
        /// holds one delay per frame once the image has more than one.
        /// </summary>
        private int _frame;
        private int _elapsed;
        private int[] _delays = new int[0];
        private Bitmap _currentImage;

        public ChatEditImageObject(OleKey key, int index, string text, AmigoImage image)
            : base(key, index, text)
        {
            SetImage(image);
        }

        public ChatEditImageObject(OleKey key, int index, string text, AmigoImage image, ChatEditEventType imageType)
            : this(key, index, text, image)
        {
            _imageType = imageType;
        }

        public ChatEditImageObject(OleKey key, int index, string text, WelreTia.DirectSendImage directSendImage, AmigoImage image)
            : this(key, index, text, image, ChatEditEventType.DirectSendImage)
        {
            _directSendImage = directSendImage;
        }

        public ChatEditImageObject(OleKey key, int index, string text, AmigoImage image, WelreTia.CustomEmotion.CustomEmotion customEmotion)
            : this(key, index, text, image, ChatEditEventType.CustomEmotion)
        {
            _customEmotion = customEmotion;
        }

        public ChatEditEventType ImageType
        {
            get { return _imageType; }
        }

        public WelreTia.CustomEmotion.CustomEmotion CustomEmotion
        {
            get { return _customEmotion; }
        }

        public WelreTia.DirectSendImage DirectSendImage
        {
            get { return _directSendImage; }
        }

        /// <summary>The frame shown now.</summary>
        public Bitmap CurrentImage
        {
            get { return _currentImage; }
        }

        public Size ImageSize
        {
            get { return _image == null ? Size.Empty : _image.Size; }
        }

        /// <summary>The image has more than one frame.</summary>
        public bool CanPlay
        {
            get { return _frameCount > 1; }
        }

        /// <summary>Shows another image in this object, from its first frame.</summary>
        public void UpdateImage(AmigoImage image)
        {
            SetImage(image);
        }

        private void SetImage(AmigoImage image)
        {
            _image = image;
            _frame = 0;
            _elapsed = 0;
            _frameCount = 1;
            _delays = new int[0];
            // A null AmigoImage, or one without an Image, leaves a single frame and no current
            // image.
            Image source = image == null ? null : image.Image;
            if (source == null)
            {
                _currentImage = null;
                return;
            }
            // Locking the source Image serializes frame selection here with NextFrame and with any
            // other code that locks the same Image.
            lock (source)
            {
                try
                {
                    // Images that cannot report time frames, or report zero, count as a single
                    // still frame.
                    _frameCount = Math.Max(1, source.GetFrameCount(FrameDimension.Time));
                }
                catch (Exception)
                {
                    _frameCount = 1;
                }
                if (_frameCount > 1)
                    _delays = ReadDelays(source, _frameCount);
                // The frame is copied so that later SelectActiveFrame calls on the source do not
                // change the bitmap handed out.
                _currentImage = CopyFrame(source, 0);
            }
        }

        /// <summary>
        /// Frame delays in milliseconds from the GIF delay property (hundredths of a second, 4
        /// bytes a frame); a missing or zero delay counts as 100 ms.
        /// </summary>
        private static int[] ReadDelays(Image image, int frames)
        {
            int[] delays = new int[frames];
            byte[] value = null;
            try
            {
                PropertyItem item = image.GetPropertyItem(0x5100);
                value = item == null ? null : item.Value;
            }
            catch (Exception)
            {
            }
            for (int i = 0; i < frames; i++)
            {
                // Each frame takes 4 bytes of the property value; a short or missing value gives 0
                // for the frames it does not cover. Example: a stored 5 gives 50 ms, and a stored
                // 0 gives 100 ms.
                int delay = value != null && value.Length >= (i + 1) * 4 ? BitConverter.ToInt32(value, i * 4) * 10 : 0;
                delays[i] = delay > 0 ? delay : 100;
            }
            return delays;
        }

        private static Bitmap CopyFrame(Image image, int frame)
        {
            if (frame > 0)
                image.SelectActiveFrame(FrameDimension.Time, frame);
            // The copy has the source's size and is drawn at 0,0, so it is a plain bitmap of the
            // active frame.
            Bitmap copy = new Bitmap(image.Width, image.Height);
            using (Graphics g = Graphics.FromImage(copy))
                g.DrawImage(image, 0, 0, image.Width, image.Height);
            return copy;
        }

        /// <summary>
        /// Lets interval milliseconds pass and returns the frame shown after them.
        /// </summary>
        public Bitmap NextFrame(int interval)
        {
            if (!CanPlay || _image == null || _image.Image == null)
                return _currentImage;
            // Example: delays of 100 and 200 ms, frame 0 and nothing elapsed. NextFrame(250)
            // passes frame 0 with 150 left, then stops on frame 1 because 150 < 200; it shows
            // frame 1 and carries 150 ms. The loop always ends because every delay is at least
            // 100.
            _elapsed += interval;
            int frame = _frame;
            while (_elapsed >= _delays[frame])
            {
                _elapsed -= _delays[frame];
                frame = (frame + 1) % _frameCount;
            }
            // A new bitmap is made only when the frame changed; otherwise the same bitmap is
            // returned.
            if (frame != _frame)
            {
                _frame = frame;
                lock (_image.Image)
                {
                    _currentImage = CopyFrame(_image.Image, frame);
                }
            }
            return _currentImage;
        }
    }
}
