/*
 * Holds the look of the notify window as read from a theme element: several bitmaps, a transparent
 * color, the close button, caption and client area positions and sizes, and separate background
 * and client sizes for the Feike and Score variants. The single instance is built on first use of
 * Instance, and its constructor registers it under the "NotifyWindow" name. LoadStyle fills every
 * property from the element's attributes through GetImageAttribute and GetIntegerAttribute, then
 * hands the element to the base class. Each bitmap property disposes the image it replaces, so the
 * style owns its bitmaps and a reload frees the earlier ones.
 */
using System.Xml;
using System.Drawing;
using Zenmevio.Client.Pc.XControlStyle;
using Zenmevio.Client.Pc.Theme;

using Zenmevio.Client.Pc.BizControls.NotifyWindows;


namespace Zenmevio.Client.Pc.BizControls.NotifyWindows
{
    public class NotifyWindowStyle : StyleBase
    {
        /// <summary>
        /// Created lazily by Instance; every later access returns this same object.
        /// </summary>
        private static NotifyWindowStyle _instance;

        // Registered under its theme.xml element, as the other styles are, so the theme gives it
        // its images and sizes.
        private NotifyWindowStyle()
        {
            ThemeManager.RegisterThemeName("NotifyWindow", this);
        }

        /// <summary>
        /// 飞客客户端宽度
        /// </summary>
        private int _feikeClientWidth;

        /// <summary>
        /// 飞客客户端高度
        /// </summary>
        private int _feikeClientHeight;

        /// <summary>
        /// 背景样式
        /// </summary>
        private Bitmap _feikeBackgroundImage;

        /// <summary>
        /// 飞牛客户端宽度
        /// </summary>
        private int _scoreClientWidth;

        /// <summary>
        /// 飞牛客户端高度
        /// </summary>
        private int _scoreClientHeight;

        /// <summary>
        /// 背景样式
        /// </summary>
        private Bitmap _scoreBackgroundImage;

        /// <summary>
        /// Owned by this style: the BackgroundImage setter disposes it whenever another value,
        /// including null, is assigned.
        /// </summary>
        private Bitmap _backgroundImage;

        private Bitmap _captionImage;

        private Bitmap _iconImage;

        private Bitmap _closeImage;

        /// <summary>
        /// Composed from three separate attribute values in LoadStyle; it holds default(Color)
        /// until LoadStyle runs.
        /// </summary>
        private Color _transParentColor;

        /// <summary>
        /// 关闭按钮的基点坐标
        /// </summary>
        private int _closeX;

        private int _closeY;

        private int _captionX;

        private int _captionY;

        /// <summary>
        /// Client area origin and size, read from ClientX, ClientY, ClientWidth and ClientHeight;
        /// each is 0 when its attribute is missing or not a whole number.
        /// </summary>
        private int _clientX;

        private int _clientY;

        private int _clientWidth;

        private int _clientHeight;


        public static NotifyWindowStyle Instance
        {
            get
            {
                // The first call builds the style, which also runs the theme registration in the
                // constructor; later calls skip both.
                if (_instance == null)
                {
                    _instance = new NotifyWindowStyle();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Adds nothing of its own; hue, saturation and luminance go straight to the base class.
        /// </summary>
        public override void ChangeColor(int hue, double sat, double lum)
        {
            base.ChangeColor(hue, sat, lum);
            
        }

        protected override void LoadStyle(XmlElement elem)
        {

            // Images load first. A missing attribute yields null, and assigning null still
            // disposes and clears any image an earlier load left.
            BackgroundImage = GetImageAttribute(elem, "BackgroundImage");
            
            IconImage = GetImageAttribute(elem, "IconImage");

            CloseImage = GetImageAttribute(elem, "CloseImage");

            CaptionImage = GetImageAttribute(elem, "CaptionImage");

            int colorRed = GetIntegerAttribute(elem, "TransParentRedValue");

            int colorGreen = GetIntegerAttribute(elem, "TransParentGreenValue");

            int colorBlue = GetIntegerAttribute(elem, "TransParentBlueValue");

            // The three-argument Color.FromArgb gives an opaque color and throws if any component
            // is outside 0 to 255; with all three attributes absent the result is opaque 0, 0, 0.
            TransParentColor = Color.FromArgb(colorRed, colorGreen, colorBlue);

            //关闭图片位置
            CloseX = GetIntegerAttribute(elem, "CloseX");

            CloseY = GetIntegerAttribute(elem, "CloseY");


            // Coordinates are taken as they stand, with no range check, so negative or oversized
            // values reach the properties unchanged.
            CaptionX = GetIntegerAttribute(elem, "CaptionX");

            CaptionY = GetIntegerAttribute(elem, "CaptionY");

            //客户端位置
            ClientX = GetIntegerAttribute(elem, "ClientX");

            ClientY = GetIntegerAttribute(elem, "ClientY");

            //客户端大小
            ClientWidth = GetIntegerAttribute(elem, "ClientWidth");

            ClientHeight = GetIntegerAttribute(elem, "ClientHeight");

            //加载飞牛提示
            ScoreBackgroundImage = GetImageAttribute(elem, "ScoreBackgroundImage");

            // The Score and Feike variants each get their own background and client size but share
            // the positions read above.
            ScoreClientWidth = GetIntegerAttribute(elem, "ScoreClientWidth");

            ScoreClientHeight = GetIntegerAttribute(elem, "ScoreClientHeight");

            //加载飞客提示
            FeikeBackgroundImage = GetImageAttribute(elem, "FeikeBackgroundImage");

            FeikeClientWidth = GetIntegerAttribute(elem, "FeikeClientWidth");

            FeikeClientHeight = GetIntegerAttribute(elem, "FeikeClientHeight");

            //调用父类方法
            base.LoadStyle(elem);

        }

        /// <summary>
        /// 飞客客户端宽度
        /// </summary>
        public int FeikeClientWidth
        {
            get
            {
                return _feikeClientWidth;
            }
            set
            {
                _feikeClientWidth = value;
            }
        }

        /// <summary>
        /// 飞客客户端高度
        /// </summary>
        public int FeikeClientHeight
        {
            get
            {
                return _feikeClientHeight;
            }
            set
            {
                _feikeClientHeight = value;
            }
        }

        /// <summary>
        /// 背景样式
        /// </summary>
        internal Bitmap FeikeBackgroundImage
        {
            get
            {
                return _feikeBackgroundImage;
            }
            set
            {
                // Disposing before replacing means a theme reload does not keep the old bitmap's
                // resources; any caller still holding the old bitmap is left with a disposed
                // object.
                if (_feikeBackgroundImage != null)
                {
                    _feikeBackgroundImage.Dispose();
                }
                _feikeBackgroundImage = value;
            }
        }

        /// <summary>
        /// 飞牛客户端宽度
        /// </summary>
        public int ScoreClientWidth
        {
            get
            {
                return _scoreClientWidth;
            }
            set
            {
                _scoreClientWidth = value;
            }
        }

        /// <summary>
        /// 飞牛客户端高度
        /// </summary>
        public int ScoreClientHeight
        {
            get
            {
                return _scoreClientHeight;
            }
            set
            {
                _scoreClientHeight = value;
            }
        }

        /// <summary>
        /// 背景样式
        /// </summary>
        internal Bitmap ScoreBackgroundImage
        {
            get
            {
                return _scoreBackgroundImage;
            }
            set
            {
                if (_scoreBackgroundImage != null)
                {
                    _scoreBackgroundImage.Dispose();
                }
                _scoreBackgroundImage = value;
            }
        }

        /// <summary>
        /// Resolves the attribute's text to a file through ThemeManager.GetImagePath and loads it
        /// as a new Bitmap, which the receiving property then owns. Returns null when the attribute
        /// is absent; a file the Bitmap constructor cannot load throws, so LoadStyle stops at that
        /// image and the properties after it keep their old values.
        /// </summary>
        private Bitmap GetImageAttribute(XmlElement elem, string attrName)
        {
            Bitmap image = null;
            if (elem.HasAttribute(attrName))
            {
                image = new Bitmap(ThemeManager.GetImagePath(elem.GetAttribute(attrName)));
            }

            return image;

        }

        /// <summary>
        /// Returns 0 both when the attribute is absent and when its text is not an int: "12" gives
        /// 12, while "12px" gives 0 because int.TryParse sets result to 0 on failure.
        /// </summary>
        private int GetIntegerAttribute(XmlElement elem, string attrName)
        {
            int result=0;
            if (elem.HasAttribute(attrName))
            {
                int.TryParse(elem.GetAttribute(attrName),out result);
            }
            else
            {
                result = 0;
            }

            return result;

       }

        /// <summary>
        /// Client area values are plain stored integers; the only assignment made in this class
        /// comes from LoadStyle.
        /// </summary>
        internal int ClientHeight
        {
            get
            {
                return _clientHeight;
            }
            set
            {
                _clientHeight = value;
            }
        }

        internal int ClientWidth
        {
            get
            {
                return _clientWidth;
            }
            set
            {
                _clientWidth = value;
            }
        }

        internal int ClientY
        {
            get
            {
                return _clientY;
            }
            set
            {
                _clientY = value;
            }
        }

        internal int ClientX
        {
            get
            {
                return _clientX;
            }
            set
            {
                _clientX = value;
            }
        }

        /// <summary>
        /// Position read from the CaptionX attribute; 0 when it is absent or unparsable, like every
        /// integer here.
        /// </summary>
        public int CaptionX
        {
            get
            {
                return _captionX;
            }

            set
            {
                _captionX = value;
            }
        }

        public int CaptionY
        {
            get
            {
                return _captionY;
            }

            set
            {
                _captionY = value;
            }
        }

        internal int CloseX
        {
            get
            {
                return _closeX;
            }
            set
            {
                _closeX = value;
            }
        }

        internal int CloseY
        {
            get
            {
                return _closeY;
            }
            set
            {
                _closeY = value;
            }
        }

        /// <summary>
        /// Returns the color LoadStyle composes from the TransParentRedValue, TransParentGreenValue
        /// and TransParentBlueValue attributes.
        /// </summary>
        internal Color TransParentColor
        {
            get
            {
                return _transParentColor;
            }
            set
            {
                _transParentColor = value;
            }
        }

        /// <summary>
        /// Same ownership rule as the other bitmap properties: assigning disposes the previous
        /// image before storing the new one.
        /// </summary>
        internal Bitmap BackgroundImage
        {
            get
            {
                return _backgroundImage;
            }
            set
            {
                if (_backgroundImage != null)
                {
                    _backgroundImage.Dispose();
                }
                _backgroundImage = value;
            }
        }

        internal Bitmap CaptionImage
        {
            get
            {
                return _captionImage;
            }
            set
            {
                if (_captionImage != null)
                {
                    _captionImage.Dispose();
                }
                _captionImage = value;
            }
        }

        internal Bitmap IconImage
        {
            get
            {
                return _iconImage;
            }
            set
            {
                if (_iconImage != null)
                {
                    _iconImage.Dispose();
                }
                _iconImage = value;
            }
        }

        internal Bitmap CloseImage
        {
            get
            {
                return _closeImage;
            }
            set
            {
                if (_closeImage != null)
                {
                    _closeImage.Dispose();
                }
                _closeImage = value;
            }
        }
    }
}
