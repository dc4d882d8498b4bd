using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;

namespace Zenmevio.Client
{
    /// <summary>
    /// The images, icons, sounds and data files the program ships, named by their resource path
    /// with dots ("Icons.info_16.png", "Portraits.default.jpg", "Enum.ZENMEVIOEnumDictionary.xml").
    /// A name is looked up first among the assembly's embedded resources (a manifest name ending in
    /// "." + name), then as a file under ResourcesDir ("Resources\Icons\info_16.png", or the name
    /// as it stands). An image or icon that is found nowhere is a blank, transparent placeholder of
    /// the size the name gives (a "_16" or "16x16" in it), 16 by 16 otherwise.
    /// </summary>
    public static class ZenmevioResources
    {
        private const int DefaultPlaceholderSize = 16;

        private static string _resourcesDir;

        /// <summary>
        /// The "Resources" folder beside the program.
        /// </summary>
        public static string ResourcesDir
        {
            get
            {
                if (_resourcesDir == null)
                {
                    _resourcesDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources");
                }
                return _resourcesDir;
            }
            set { _resourcesDir = value; }
        }

        /// <summary>
        /// The named resource's bytes, or null when the program ships no such resource.
        /// </summary>
        public static Stream GetResourceStream(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            Assembly assembly = typeof(ZenmevioResources).Assembly;
            string suffix = "." + name;
            foreach (string manifestName in assembly.GetManifestResourceNames())
            {
                if (manifestName.Equals(name, StringComparison.OrdinalIgnoreCase)
                    || manifestName.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
                {
                    return assembly.GetManifestResourceStream(manifestName);
                }
            }
            string path = FindFile(name);
            if (path != null)
            {
                return new MemoryStream(File.ReadAllBytes(path));
            }
            return null;
        }

        private static string FindFile(string name)
        {
            string dir = ResourcesDir;
            // "Icons.info_16.png" → Icons\info_16.png, "A.B.c.png" → A\B\c.png, then the name as is.
            string ext = Path.GetExtension(name);
            string stem = name.Substring(0, name.Length - ext.Length);
            string[] candidates = new string[]
            {
                Path.Combine(dir, stem.Replace('.', Path.DirectorySeparatorChar) + ext),
                Path.Combine(dir, name.IndexOf('.') > 0 && name.IndexOf('.') < stem.Length
                    ? name.Substring(0, name.IndexOf('.')) + Path.DirectorySeparatorChar + name.Substring(name.IndexOf('.') + 1)
                    : name),
                Path.Combine(dir, name),
            };
            foreach (string candidate in candidates)
            {
                if (File.Exists(candidate))
                {
                    return candidate;
                }
            }
            return null;
        }

        /// <summary>
        /// The named image; a blank placeholder when the program ships none by that name or it
        /// cannot be read. Each call gives a new Image, which the caller may keep or dispose.
        /// </summary>
        public static Image GetImage(string name)
        {
            try
            {
                using (Stream stream = GetResourceStream(name))
                {
                    if (stream != null)
                    {
                        return ReadImage(stream);
                    }
                }
            }
            catch (ArgumentException)
            {
            }
            catch (IOException)
            {
            }
            return CreatePlaceholder(name);
        }

        /// <summary>
        /// The named .ico; a blank placeholder icon when the program ships none.
        /// </summary>
        public static Icon GetIcon(string name)
        {
            try
            {
                using (Stream stream = GetResourceStream(name))
                {
                    if (stream != null)
                    {
                        return new Icon(stream);
                    }
                }
            }
            catch (ArgumentException)
            {
            }
            catch (IOException)
            {
            }
            using (Bitmap blank = CreatePlaceholder(name))
            {
                return IconFromBitmap(blank);
            }
        }

        /// <summary>
        /// The named image made into an icon of the same size.
        /// </summary>
        public static Icon GetIconFromImage(string name)
        {
            using (Image image = GetImage(name))
            using (Bitmap bitmap = new Bitmap(image))
            {
                return IconFromBitmap(bitmap);
            }
        }

        /// <summary>
        /// An image file from disk, read whole so the file stays free; null when it cannot be read
        /// as an image.
        /// </summary>
        public static Image LoadImage(string path)
        {
            try
            {
                using (Stream stream = new MemoryStream(File.ReadAllBytes(path)))
                {
                    return ReadImage(stream);
                }
            }
            catch (ArgumentException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        /// <summary>
        /// Copies the picture out so that it no longer needs the stream; animated GIFs keep their
        /// frames by staying on a copy of the bytes.
        /// </summary>
        private static Image ReadImage(Stream stream)
        {
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            Image image = Image.FromStream(copy);
            if (image.RawFormat.Equals(ImageFormat.Gif))
            {
                return image;
            }
            using (image)
            {
                return new Bitmap(image);
            }
        }

        private static Bitmap CreatePlaceholder(string name)
        {
            Size size = SizeFromName(name);
            Bitmap bitmap = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.Transparent);
            }
            return bitmap;
        }

        /// <summary>
        /// "info_16.png" → 16×16, "bg_32x20.png" → 32×20; any other name 16×16.
        /// </summary>
        internal static Size SizeFromName(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                string stem = Path.GetFileNameWithoutExtension(name);
                System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(
                    stem, @"(?:^|[_\-.])(\d{1,3})(?:[xX](\d{1,3}))?$");
                if (m.Success)
                {
                    int w = int.Parse(m.Groups[1].Value);
                    int h = m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : w;
                    if (w > 0 && h > 0 && w <= 256 && h <= 256)
                    {
                        return new Size(w, h);
                    }
                }
            }
            return new Size(DefaultPlaceholderSize, DefaultPlaceholderSize);
        }

        /// <summary>
        /// Writes the bitmap as a one-image 32-bit .ico and reads it back as an Icon.
        /// </summary>
        private static Icon IconFromBitmap(Bitmap source)
        {
            int w = Math.Min(source.Width, 256);
            int h = Math.Min(source.Height, 256);
            int maskStride = ((w + 31) / 32) * 4;
            int imageSize = 40 + w * h * 4 + maskStride * h;
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);
            // ICONDIR
            bw.Write((short)0);
            bw.Write((short)1);
            bw.Write((short)1);
            // ICONDIRENTRY
            bw.Write((byte)(w == 256 ? 0 : w));
            bw.Write((byte)(h == 256 ? 0 : h));
            bw.Write((byte)0);
            bw.Write((byte)0);
            bw.Write((short)1);
            bw.Write((short)32);
            bw.Write(imageSize);
            bw.Write(6 + 16);
            // BITMAPINFOHEADER (height counts the XOR and AND images)
            bw.Write(40);
            bw.Write(w);
            bw.Write(h * 2);
            bw.Write((short)1);
            bw.Write((short)32);
            bw.Write(0);
            bw.Write(w * h * 4 + maskStride * h);
            bw.Write(0);
            bw.Write(0);
            bw.Write(0);
            bw.Write(0);
            // pixels, bottom row first, BGRA
            for (int y = h - 1; y >= 0; y--)
            {
                for (int x = 0; x < w; x++)
                {
                    Color c = source.GetPixel(x, y);
                    bw.Write(c.B);
                    bw.Write(c.G);
                    bw.Write(c.R);
                    bw.Write(c.A);
                }
            }
            // AND mask: all zero, the alpha channel decides
            bw.Write(new byte[maskStride * h]);
            bw.Flush();
            ms.Position = 0;
            return new Icon(ms);
        }
    }
}
