using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Zenmevio.Client.Pc.XControlStyle;

namespace Zenmevio.Client.Pc.Theme
{
    /// <summary>
    /// The skins: each one is a folder under Themes beside the program, holding theme.xml and the
    /// images it names. The styles registered by name get their element of theme.xml on
    /// ApplyTheme, and the theme colour and opacity set here reach every control that reads them.
    /// </summary>
    public static class ThemeManager
    {
        public const string DefaultThemeName = "default";
        public const string ConfigFileName = "theme.xml";

        private static string _themeName = DefaultThemeName;
        private static readonly List<KeyValuePair<string, StyleBase>> _styles = new List<KeyValuePair<string, StyleBase>>();
        private static XmlDocument _config;

        /// <summary>
        /// True while ChangedColorMatrix is to be applied to the themed images.
        /// </summary>
        public static bool IsColorMatrix = false;

        /// <summary>
        /// The colour change of the theme, for ImageAttributes.SetColorMatrix.
        /// </summary>
        public static ColorMatrix ChangedColorMatrix = new ColorMatrix();

        /// <summary>
        /// Opacity the windows take, from 0 to 1.
        /// </summary>
        public static double UsedOpacity = 1d;

        /// <summary>
        /// Raised after ChangeThemeColor has reached the registered styles.
        /// </summary>
        public static event EventHandler<ColorChangeEventArgs> ThemeColorChanged;

        /// <summary>
        /// Folder that holds one sub-folder per theme.
        /// </summary>
        public static string ThemesDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Themes");

        /// <summary>
        /// The theme applied last.
        /// </summary>
        public static string ThemeName
        {
            get { return _themeName; }
        }

        /// <summary>
        /// Display name to folder name of every installed theme; the default theme comes first.
        /// The display name is the "name" attribute of the root of theme.xml, else the folder name.
        /// </summary>
        public static Dictionary<string, string> Themes
        {
            get
            {
                Dictionary<string, string> themes = new Dictionary<string, string>();
                List<string> names = new List<string>();
                if (Directory.Exists(ThemesDirectory))
                {
                    foreach (string dir in Directory.GetDirectories(ThemesDirectory))
                    {
                        string name = Path.GetFileName(dir);
                        if (File.Exists(GetCfgFullPath(name)))
                            names.Add(name);
                    }
                }
                names.Sort(StringComparer.OrdinalIgnoreCase);
                int def = names.FindIndex(n => string.Equals(n, DefaultThemeName, StringComparison.OrdinalIgnoreCase));
                if (def > 0)
                {
                    string d = names[def];
                    names.RemoveAt(def);
                    names.Insert(0, d);
                }
                foreach (string name in names)
                {
                    string display = name;
                    try
                    {
                        XmlDocument doc = LoadConfig(name);
                        if (doc.DocumentElement.HasAttribute("name"))
                            display = doc.DocumentElement.GetAttribute("name");
                    }
                    catch { }
                    if (themes.ContainsKey(display))
                        display = name;
                    themes[display] = name;
                }
                return themes;
            }
        }

        /// <summary>
        /// The installed theme of that name, or the default theme when it is not installed.
        /// </summary>
        public static string GetThemeName(string themeName)
        {
            if (!string.IsNullOrEmpty(themeName) && File.Exists(GetCfgFullPath(themeName)))
                return themeName;
            return DefaultThemeName;
        }

        public static string GetCfgFullPath(string themeName)
        {
            return Path.Combine(Path.Combine(ThemesDirectory, themeName), ConfigFileName);
        }

        /// <summary>
        /// Path of an image file of the current theme.
        /// </summary>
        public static string GetImagePath(string fileName)
        {
            return Path.Combine(Path.Combine(ThemesDirectory, _themeName), fileName);
        }

        /// <summary>
        /// An image of the current theme, or null when the theme has no such file. The file is
        /// read into memory so that it stays free.
        /// </summary>
        public static Image GetImage(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return null;
            return LoadImage(GetImagePath(fileName));
        }

        /// <summary>
        /// The preview picture of a theme (preview.png in its folder), or null.
        /// </summary>
        public static Image GetPreviewImage(string themeName)
        {
            return LoadImage(Path.Combine(Path.Combine(ThemesDirectory, themeName), "preview.png"));
        }

        /// <summary>
        /// The small picture of a theme for the theme list (button.png in its folder), or null.
        /// </summary>
        public static Image GetButtonImage(string themeName)
        {
            return LoadImage(Path.Combine(Path.Combine(ThemesDirectory, themeName), "button.png"));
        }

        private static Image LoadImage(string path)
        {
            if (!File.Exists(path))
                return null;
            return Image.FromStream(new MemoryStream(File.ReadAllBytes(path)));
        }

        /// <summary>
        /// A colour written as "r,g,b", "a,r,g,b", "#rrggbb" or a colour name; Color.Empty when
        /// the text is empty or not a colour.
        /// </summary>
        public static Color GetColor(string text)
        {
            if (string.IsNullOrEmpty(text))
                return Color.Empty;
            string[] parts = text.Split(',');
            try
            {
                if (parts.Length == 3)
                    return Color.FromArgb(int.Parse(parts[0].Trim()), int.Parse(parts[1].Trim()), int.Parse(parts[2].Trim()));
                if (parts.Length == 4)
                    return Color.FromArgb(int.Parse(parts[0].Trim()), int.Parse(parts[1].Trim()), int.Parse(parts[2].Trim()), int.Parse(parts[3].Trim()));
                return ColorTranslator.FromHtml(text.Trim());
            }
            catch (Exception)
            {
                return Color.Empty;
            }
        }

        /// <summary>
        /// Cuts a strip of columns x rows equal frames, row by row, into an image list. With
        /// changeColor set the frames are drawn in the theme colour.
        /// </summary>
        public static ImageList GetImageList(Image image, int columns, int rows, bool changeColor)
        {
            ImageList list = new ImageList();
            list.ColorDepth = ColorDepth.Depth32Bit;
            if (image == null || columns <= 0 || rows <= 0)
                return list;
            int w = image.Width / columns;
            int h = image.Height / rows;
            if (w <= 0 || h <= 0)
                return list;
            list.ImageSize = new Size(Math.Min(w, 256), Math.Min(h, 256));
            for (int r = 0; r < rows; r++)
            {
                for (int c = 0; c < columns; c++)
                {
                    Bitmap frame = new Bitmap(w, h);
                    using (Graphics g = Graphics.FromImage(frame))
                    using (ImageAttributes attr = new ImageAttributes())
                    {
                        if (changeColor && IsColorMatrix)
                            attr.SetColorMatrix(ChangedColorMatrix);
                        g.DrawImage(image, new Rectangle(0, 0, w, h), c * w, r * h, w, h, GraphicsUnit.Pixel, attr);
                    }
                    list.Images.Add(frame);
                }
            }
            return list;
        }

        /// <summary>
        /// Registers a style under the name of its element in theme.xml. It gets that element
        /// now when a theme is loaded, and again on every ApplyTheme.
        /// </summary>
        public static void RegisterThemeName(string name, StyleBase style)
        {
            lock (_styles)
            {
                _styles.Add(new KeyValuePair<string, StyleBase>(name, style));
            }
            if (_config != null)
                ApplyStyle(name, style);
        }

        /// <summary>
        /// Loads theme.xml of the theme and hands each registered style its element; a style
        /// whose element is missing goes back to its defaults. A missing or malformed file
        /// throws, and the current theme stays as it was.
        /// </summary>
        public static void ApplyTheme(string themeName)
        {
            XmlDocument doc = LoadConfig(themeName);
            _config = doc;
            _themeName = themeName;
            KeyValuePair<string, StyleBase>[] styles;
            lock (_styles)
            {
                styles = _styles.ToArray();
            }
            foreach (KeyValuePair<string, StyleBase> entry in styles)
                ApplyStyle(entry.Key, entry.Value);
        }

        private static XmlDocument LoadConfig(string themeName)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(GetCfgFullPath(themeName));
            return doc;
        }

        private static void ApplyStyle(string name, StyleBase style)
        {
            XmlElement elem = null;
            foreach (XmlNode node in _config.DocumentElement.ChildNodes)
            {
                XmlElement e = node as XmlElement;
                if (e != null && e.Name == name)
                {
                    elem = e;
                    break;
                }
            }
            if (elem != null)
                style.SetStyle(elem);
            else
                style.SetDefaultStyle();
        }

        /// <summary>
        /// Hands the theme colour (hue in degrees, saturation and luminance change) to every
        /// registered style, then tells the controls.
        /// </summary>
        public static void ChangeThemeColor(int hue, double sat, double lum)
        {
            KeyValuePair<string, StyleBase>[] styles;
            lock (_styles)
            {
                styles = _styles.ToArray();
            }
            foreach (KeyValuePair<string, StyleBase> entry in styles)
                entry.Value.ChangeColor(hue, sat, lum);
            EventHandler<ColorChangeEventArgs> handler = ThemeColorChanged;
            if (handler != null)
                handler(null, new ColorChangeEventArgs(hue, (float)sat, (float)lum));
        }
    }
}
