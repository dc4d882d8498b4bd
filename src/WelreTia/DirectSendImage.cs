using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Zenmevio.Client.Resource;

namespace WelreTia
{
    /// <summary>
    /// A picture sent straight into a chat. In the message it stands as an OBJECT element of type
    /// IMG that carries only its id; the picture itself goes out as a file named by that id, and
    /// is kept in the user's image folder.
    /// </summary>
    public class DirectSendImage
    {
        /// <summary>
        /// Pictures larger than this, once encoded, are not sent inline (the conversation window
        /// offers to send them as a file instead).
        /// </summary>
        public const long MaxImageFileSize = 1024 * 1024;

        private readonly User _user;
        private readonly string _id;
        private Image _image;
        private bool _isFailed;
        private bool _isPlaceHolder;

        /// <summary>
        /// An image known by its id (from a message or a shared file name); its picture is read
        /// later from FilePath or set when it has been downloaded.
        /// </summary>
        public DirectSendImage(User user, string id)
        {
            _user = user;
            _id = Path.GetFileName(id ?? string.Empty);
        }

        /// <summary>
        /// A new image: it gets a new id in upper case (the editor compares ids upper-cased), with
        /// the extension of the format it is saved in.
        /// </summary>
        public DirectSendImage(User user, Image image)
        {
            _user = user;
            _image = image;
            _id = Guid.NewGuid().ToString("N").ToUpperInvariant() + GetExtension(GetFormat(image));
        }

        public string Id
        {
            get { return _id; }
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        /// <summary>Where the picture is kept: the user's image folder, under its id.</summary>
        public string FilePath
        {
            get { return Path.Combine(_user.Configuration.UserSetting.ConversationSetting.DefaultImagePath, _id); }
        }

        /// <summary>The download of the picture failed.</summary>
        public bool IsFailed
        {
            get { return _isFailed; }
            set { _isFailed = value; }
        }

        /// <summary>The picture is not here yet; a loading image stands in for it.</summary>
        public bool IsPlaceHolder
        {
            get { return _isPlaceHolder; }
            set { _isPlaceHolder = value; }
        }

        /// <summary>Writes the picture to path, in the format that the path's extension names.</summary>
        public void Save(string path)
        {
            if (_image == null)
                throw new InvalidOperationException("The image " + _id + " has no picture to save.");
            _image.Save(path, GetFormatOfExtension(Path.GetExtension(path)));
        }

        /// <summary>The element that stands for the picture in a message.</summary>
        public string ToXmlString()
        {
            return string.Format(StringTable.DirectSendImage.ImageXml, _id);
        }

        /// <summary>
        /// True when the picture, encoded as it would be sent, is no larger than MaxImageFileSize.
        /// </summary>
        public static bool CheckImageFileSize(Image image)
        {
            if (image == null)
                throw new ArgumentNullException("image");
            using (MemoryStream stream = new MemoryStream())
            {
                image.Save(stream, GetFormat(image));
                return stream.Length <= MaxImageFileSize;
            }
        }

        /// <summary>GIF pictures keep their format (and animation); all others go as JPEG.</summary>
        private static ImageFormat GetFormat(Image image)
        {
            if (image != null && image.RawFormat.Guid == ImageFormat.Gif.Guid)
                return ImageFormat.Gif;
            return ImageFormat.Jpeg;
        }

        private static string GetExtension(ImageFormat format)
        {
            return format.Guid == ImageFormat.Gif.Guid ? ".GIF" : ".JPG";
        }

        private static ImageFormat GetFormatOfExtension(string extension)
        {
            switch ((extension ?? string.Empty).ToUpperInvariant())
            {
                case ".GIF":
                    return ImageFormat.Gif;
                case ".PNG":
                    return ImageFormat.Png;
                case ".BMP":
                    return ImageFormat.Bmp;
                default:
                    return ImageFormat.Jpeg;
            }
        }
    }
}
