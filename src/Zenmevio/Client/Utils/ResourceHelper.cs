using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Zenmevio.Client.Utils
{
    /// <summary>
    /// Loads the pictures, icons and cursors embedded in an assembly by their manifest names
    /// (e.g. "Zenmevio.Client.Pc.Resource.CaptureScreen.save_normal.png"). A resource the
    /// assembly lacks gives a blank placeholder: a transparent 16x16 picture or icon, or the
    /// default cursor.
    /// </summary>
    public static class ResourceHelper
    {
        private const int PlaceholderSize = 16;

        public static Image GetResImage(Assembly assembly, string name)
        {
            using (Stream stream = OpenResource(assembly, name))
            {
                if (stream != null)
                {
                    // The picture is copied so it does not depend on the stream.
                    using (Image image = Image.FromStream(stream))
                    {
                        return new Bitmap(image);
                    }
                }
            }
            return new Bitmap(PlaceholderSize, PlaceholderSize);
        }

        public static Icon GetResIcon(Assembly assembly, string name)
        {
            using (Stream stream = OpenResource(assembly, name))
            {
                if (stream != null)
                {
                    return new Icon(stream);
                }
            }
            using (Bitmap blank = new Bitmap(PlaceholderSize, PlaceholderSize))
            {
                return Icon.FromHandle(blank.GetHicon());
            }
        }

        public static Cursor GetResCursor(Assembly assembly, string name)
        {
            using (Stream stream = OpenResource(assembly, name))
            {
                if (stream != null)
                {
                    return new Cursor(stream);
                }
            }
            return Cursors.Default;
        }

        private static Stream OpenResource(Assembly assembly, string name)
        {
            if (assembly == null || string.IsNullOrEmpty(name))
            {
                return null;
            }
            return assembly.GetManifestResourceStream(name);
        }
    }
}
