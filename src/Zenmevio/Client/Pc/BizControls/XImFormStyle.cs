/*
 * Holds the skin of a custom-drawn chat window: frame, title bar, border fade and hemline bitmaps,
 * window button images, a transparency key colour, a back colour and pixel positions for the icon,
 * caption and buttons. LoadStyle fills all of it from the attributes of one theme XML element.
 * Each image is assigned through a property setter that takes ownership of the bitmap and disposes
 * whatever it replaces. When the tint changes, ChangeColor records hue, saturation and luminance,
 * then has ChangeImageColor redraw each recolourable image from its untinted source.
 * GetDefaultColor samples the untinted title bar to report the theme's base colour.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

using Win = System.Windows.Forms;
using Zenmevio.Client.Pc.XControlStyle;
using Zenmevio.Client.Pc.Theme;

using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Skin for custom-drawn chat windows. Each recolourable frame image is kept twice: the bitmap
    /// handed to the setter is stored as the untinted "Buffer" source, and a clone of it is the
    /// image that is drawn and exposed by the getter. ChangeColor always repaints the clone from
    /// the source, so repeated theme changes never compound on an already tinted image.
    /// </summary>
    public class XImFormStyle : StyleBase
    {

        #region Fields

        /// <summary>
        /// Set by every constructor call, so it refers to the most recently created style object.
        /// </summary>
        private static XImFormStyle _instance;

        /// <summary>
        /// Starts at 1.0 so that hue 0, saturation 1.0, luminance 0.0 counts as "no tint" in
        /// ChangeImageColor before ChangeColor is first called.
        /// </summary>
        private double _sat = 1.0;
        /// <summary>
        /// Along with _sat and _lum, this holds the last values passed to ChangeColor.
        /// ChangeImageColor only compares it with 0 to choose the plain-copy path. No colour
        /// transform is built from it in this class.
        /// </summary>
        private int _hue;
        /// <summary>
        /// Defaults to 0.0. With _hue at 0 and _sat at 1.0, this means a newly created style is
        /// treated as untinted until ChangeColor supplies other values.
        /// </summary>
        private double _lum;

        #region control box location
        /// <summary>
        /// These are pixel positions that LoadStyle writes through the public properties below. The
        /// class only stores them. Nothing here checks them against image sizes or window bounds.
        /// </summary>
        private int _iconX;
        private int _iconY;
        private int _captionY;
        private int _controlBoxX;
        private int _controlBoxY;
        /// <summary>
        /// _minX and _minX1 are filled from separate attributes, MinX and MinX1, and nothing in
        /// this class links one value to the other.
        /// </summary>
        private int _minX;
        private int _minX1;
        private int _minY;
        private int _maxX;
        private int _maxY;
        private int _closeX;
        private int _closeY;
        #endregion

        #region border
        /// <summary>
        /// _leftBorderImage is the drawn copy that the getter hands out. _leftBorderImageBuffer is
        /// the bitmap the caller assigned, kept unchanged as the source for every later recolour.
        /// Each Buffer field below pairs with the field of the same stem in the same way.
        /// </summary>
        private Bitmap _leftBorderImage;
        private Bitmap _leftBorderImageBuffer;
        private Bitmap _rightBorderImage;
        private Bitmap _rightBorderImageBuffer;
        private Bitmap _topBorderImage;
        private Bitmap _topBorderImageBuffer;
        private Bitmap _bottomBorderImage;
        private Bitmap _bottomBorderImageBuffer;
        #endregion

        #region Corner
        /// <summary>
        /// The corner pieces use the same source and drawn pairing, and ChangeColor repaints all
        /// four pairs.
        /// </summary>
        private Bitmap _topleftImage;
        private Bitmap _topleftImageBuffer;
        private Bitmap _toprightImage;
        private Bitmap _toprightImageBuffer;
        private Bitmap _bottomleftImage;
        private Bitmap _bottomleftImageBuffer;
        private Bitmap _bottomrightImage;
        private Bitmap _bottomrightImageBuffer;
        #endregion

        #region borderline
        /// <summary>
        /// Each fade strip is loaded from a matching attribute, for example _left_topfadeImage from
        /// Left_TopFadeImage, and ChangeColor repaints each of the eight pairs.
        /// </summary>
        private Bitmap _left_topfadeImage;
        private Bitmap _left_topfadeImageBuffer;
        private Bitmap _left_bottomfadeImage;
        private Bitmap _left_bottomfadeImageBuffer;
        private Bitmap _right_topfadeImage;
        private Bitmap _right_topfadeImageBuffer;
        private Bitmap _right_bottomfadeImage;
        private Bitmap _right_bottomfadeImageBuffer;
        private Bitmap _top_leftfadeImage;
        private Bitmap _top_leftfadeImageBuffer;
        private Bitmap _top_rightfadeImage;
        private Bitmap _top_rightfadeImageBuffer;
        private Bitmap _bottom_leftfadeImage;
        private Bitmap _bottom_leftfadeImageBuffer;
        private Bitmap _bottom_rightfadeImage;
        private Bitmap _bottom_rightfadeImageBuffer;
        #endregion

        #region title
        /// <summary>
        /// There are two title bar sets of three parts each, and the _2 set is read from attributes
        /// ending in _2. GetDefaultColor turns to _titlebar_Image_2Buffer only when
        /// _titlebar_ImageBuffer is null.
        /// </summary>
        private Bitmap _title_leftImage;
        private Bitmap _title_leftImageBuffer;
        private Bitmap _titlebar_Image;
        private Bitmap _titlebar_ImageBuffer;
        private Bitmap _title_rightImage;
        private Bitmap _title_rightImageBuffer;
        private Bitmap _title_leftImage_2;
        private Bitmap _title_leftImage_2Buffer;
        private Bitmap _titlebar_Image_2;
        private Bitmap _titlebar_Image_2Buffer;
        private Bitmap _title_rightImage_2;
        private Bitmap _title_rightImage_2Buffer;
        #endregion

        # region TitleImage Deactive
        /// <summary>
        /// These variants are read from the _Deactive attributes. ChangeColor repaints them in the
        /// same pass as the active title images, so both window states carry the same tint.
        /// </summary>
        private Bitmap _title_leftImage_Deactive;
        private Bitmap _title_leftImage_DeactiveBuffer;
        private Bitmap _titlebar_Image_Deactive;
        private Bitmap _titlebar_Image_DeactiveBuffer;
        private Bitmap _title_rightImage_Deactive;
        private Bitmap _title_rightImage_DeactiveBuffer;
        private Bitmap _title_leftImage_2_Deactive;
        private Bitmap _title_leftImage_2_DeactiveBuffer;
        private Bitmap _titlebar_Image_2_Deactive;
        private Bitmap _titlebar_Image_2_DeactiveBuffer;
        private Bitmap _title_rightImage_2_Deactive;
        private Bitmap _title_rightImage_2_DeactiveBuffer;
        #endregion

        /// <summary>
        /// Unlike the frame images, this bitmap has no source copy. ChangeColor cannot repaint it,
        /// so it keeps the colours it was loaded with.
        /// </summary>
        private Bitmap  _resizer_img;

        #region control buttons
        /// <summary>
        /// Each button image is a single field with no source copy, and none of them is passed to
        /// ChangeImageColor.
        /// </summary>
        private Bitmap _minButtonImage;
        private Bitmap _maxButtonImage;
        private Bitmap _closeButtonImage;
        private Bitmap _closeButtonImage1;
        private Bitmap _restoreButtonImage;
        #endregion

        #region hemline

        /// <summary>
        /// The hemline pieces pair with the Buffer fields declared just below them.
        /// _hemline_barImage is exposed through the property named HemlineImage.
        /// </summary>
        private Bitmap _left_HemlineImage;
        private Bitmap _right_HemlineImage;
        private Bitmap _hemline_barImage;

        private Bitmap _left_HemlineImageBuffer;
        private Bitmap _right_HemlineImageBuffer;
        private Bitmap _hemline_barImageBuffer;
        #endregion
        #region border fade
        /// <summary>
        /// These are filled from the Back_TopFadeImage and Back_BottomFadeImage attributes. Their
        /// setters dispose both halves of a pair on reassignment, just as the frame image setters
        /// do.
        /// </summary>
        private Bitmap _back_topfadeImageBuffer;
        private Bitmap _back_bottomfadeImageBuffer;
        private Bitmap _back_topfadeImage;
        private Bitmap _back_bottomfadeImage;
        #endregion
        /// <summary>
        /// Unlike the other pairs, the drawn image differs from its source even before any tint,
        /// because its TransParentColor pixels have been made transparent.
        /// </summary>
        private Bitmap _controlBox_Image;
        private Bitmap _controlBox_ImageBuffer;


        #region border 2
        /// <summary>
        /// This is a second bottom edge set, read from attributes ending in 2. ChangeColor repaints
        /// it after the hemline and before the control box.
        /// </summary>
        private Bitmap _bottomleftImage2;
        private Bitmap _bottomleftImage2Buffer;
        private Bitmap _bottomrightImage2;
        private Bitmap _bottomrightImage2Buffer;
        private Bitmap _bottomBorderImage2;
        private Bitmap _bottomBorderImage2Buffer;
        private Bitmap _bottom_leftfadeImage2;
        private Bitmap _bottom_leftfadeImage2Buffer;
        private Bitmap _bottom_rightfadeImage2;
        private Bitmap _bottom_rightfadeImage2Buffer;
        #endregion

 

 
        #region tans
        /// <summary>
        /// Within this class, only LoadStyle writes this field, through TransParentColor.
        /// ChangeImageColor and the control box code read it.
        /// </summary>
        private Color _transParentColor;
        /// <summary>
        /// Stored and returned by BackColor. No other member of this class reads it.
        /// </summary>
        private Color _backColor;
        #endregion

        #endregion

        #region Ctor

        /// <summary>
        /// No images are loaded here. Every bitmap field stays null until its property is assigned,
        /// for example by LoadStyle.
        /// </summary>
        public XImFormStyle()
        {
            // Any later construction replaces the instance returned by Instance.
            _instance = this;           
        }
        #endregion
        #region Props

        /// <summary>
        /// Null until an XImFormStyle has been constructed.
        /// </summary>
        public static XImFormStyle Instance
        {
            get
            {
                return _instance;
            }
        }

        #region control box location

        /// <summary>
        /// The setters are public, so code outside LoadStyle can move the icon, caption and
        /// buttons. The next LoadStyle assigns every one of these values again and overwrites such
        /// changes.
        /// </summary>
        public int IconX { get { return _iconX; } set { _iconX = value; } }

        public int IconY { get { return _iconY; } set { _iconY = value; } }

        public int CaptionY { get { return _captionY; } set { _captionY = value; } }

        public int ControlBoxX { get { return _controlBoxX; } set { _controlBoxX = value; } }

        public int ControlBoxY { get { return _controlBoxY; } set { _controlBoxY = value; } }

        /// <summary>
        /// MinX1 is a separate value with its own attribute. Setting MinX does not change it.
        /// </summary>
        public int MinX { get { return _minX; } set { _minX = value; } }

        public int MinX1 { get { return _minX1; } set { _minX1 = value; } }

        public int MinY { get { return _minY; } set { _minY = value; } }

        public int MaxX { get { return _maxX; } set { _maxX = value; } }

        public int MaxY { get { return _maxY; } set { _maxY = value; } }

        public int CloseX { get { return _closeX; } set { _closeX = value; } }

        public int CloseY { get { return _closeY; } set { _closeY = value; } }

        #endregion

        #region border
        /// <summary>
        /// The setter takes ownership of the bitmap passed in. It disposes the previous source and
        /// drawn image, keeps the new bitmap as the source, and exposes a clone. Callers must not
        /// dispose the bitmap after assigning it. Assigning null clears both, and ChangeColor then
        /// skips this image. The other recolourable image properties below follow the same pattern.
        /// </summary>
        internal Bitmap LeftBorderImage
        {
            // Returns the drawn clone, not the bitmap the caller assigned. ChangeColor repaints
            // this same object in place, so a reference held by a caller shows the new tint
            // without being fetched again.
            get { return _leftBorderImage; }
            set
            {
                // The old source is owned by this style. It is disposed before the field is
                // overwritten, because nothing else here refers to it afterwards.
                if (_leftBorderImageBuffer != null) this._leftBorderImageBuffer.Dispose();
                // The caller's bitmap itself becomes the untinted source that ChangeImageColor
                // reads on every recolour.
                _leftBorderImageBuffer = value;
                // The old drawn clone is disposed as well. Any reference to it obtained from the
                // getter before this assignment must not be used afterwards.
                if (_leftBorderImage != null)
                    _leftBorderImage.Dispose();
                // The clone makes the drawn image independent of the source, so repainting it
                // never alters the pixels ChangeColor reads from.
                if (value != null)
                    _leftBorderImage = (Bitmap)value.Clone();
                else
                    _leftBorderImage = null;
            }
        }

        internal Bitmap RightBorderImage
        {
            // Read by the getter only. LoadStyle fills it from the RightBorderImage attribute, and
            // ChangeColor repaints it in the border group.
            get { return _rightBorderImage; }
            set
            {
                if (_rightBorderImageBuffer != null) this._rightBorderImageBuffer.Dispose();
                _rightBorderImageBuffer = value;
                if (_rightBorderImage != null)
                    _rightBorderImage.Dispose();
                if (value != null)
                    _rightBorderImage = (Bitmap)value.Clone();
                else
                    _rightBorderImage = null;
            }
        }

        internal Bitmap TopBorderImage
        {
            // LoadStyle assigns this from the TopBorderImage attribute. The object returned here
            // is repainted in place on each ChangeColor.
            get { return _topBorderImage; }
            set
            {
                if (_topBorderImageBuffer != null) this._topBorderImageBuffer.Dispose();
                _topBorderImageBuffer = value;
                if (_topBorderImage != null)
                    _topBorderImage.Dispose();
                if (value != null)
                    _topBorderImage = (Bitmap)value.Clone();
                else
                    _topBorderImage = null;
            }
        }

        internal Bitmap BottomBorderImage
        {
            // Filled from BottomBorderImage. It is distinct from BottomBorderImage2, which has its
            // own source and clone.
            get { return _bottomBorderImage; }
            set
            {
                if (_bottomBorderImageBuffer != null) this._bottomBorderImageBuffer.Dispose();
                _bottomBorderImageBuffer = value;
                if (_bottomBorderImage != null)
                    _bottomBorderImage.Dispose();
                if (value != null)
                    _bottomBorderImage = (Bitmap)value.Clone();
                else
                    _bottomBorderImage = null;
            }
        }
        #endregion

        #region Corner
        internal Bitmap TopleftImage
        {
            // LoadStyle reads this from the TopLeftImage attribute, whose casing differs from the
            // property name.
            get { return _topleftImage; }
            set
            {
                if (_topleftImageBuffer != null) this._topleftImageBuffer.Dispose();
                _topleftImageBuffer = value;
                if (_topleftImage != null)
                    _topleftImage.Dispose();
                if (value != null)
                    _topleftImage = (Bitmap)value.Clone();
                else
                    _topleftImage = null;
            }
        }

        internal Bitmap ToprightImage
        {
            get { return _toprightImage; }
            set
            {
                if (_toprightImageBuffer != null) this._toprightImageBuffer.Dispose();
                _toprightImageBuffer = value;
                if (_toprightImage != null)
                    _toprightImage.Dispose();
                if (value != null)
                    _toprightImage = (Bitmap)value.Clone();
                else
                    _toprightImage = null;
            }
        }

        internal Bitmap BottomleftImage
        {
            // Filled from the BottomLeftImage attribute. The second bottom set has its own
            // BottomleftImage2 pair.
            get { return _bottomleftImage; }
            set
            {
                if (_bottomleftImageBuffer != null) this._bottomleftImageBuffer.Dispose();
                _bottomleftImageBuffer = value;
                if (_bottomleftImage != null)
                    _bottomleftImage.Dispose();
                if (value != null)
                    _bottomleftImage = (Bitmap)value.Clone();
                else
                    _bottomleftImage = null;
            }
        }

        internal Bitmap BottomrightImage
        {
            get { return _bottomrightImage; }
            set
            {
                if (_bottomrightImageBuffer != null) this._bottomrightImageBuffer.Dispose();
                _bottomrightImageBuffer = value;
                if (_bottomrightImage != null)
                    _bottomrightImage.Dispose();
                if (value != null)
                    _bottomrightImage = (Bitmap)value.Clone();
                else
                    _bottomrightImage = null;
            }
        }

        #endregion

        #region borderline
        internal Bitmap Left_topfadeImage
        {
            // Returns the clone that ChangeColor repaints. The attribute is Left_TopFadeImage.
            get { return _left_topfadeImage; }
            set
            {
                if (_left_topfadeImageBuffer != null) this._left_topfadeImageBuffer.Dispose();
                _left_topfadeImageBuffer = value;
                if (_left_topfadeImage != null)
                    _left_topfadeImage.Dispose();
                if (value != null)
                    _left_topfadeImage = (Bitmap)value.Clone();
                else
                    _left_topfadeImage = null;
            }
        }

        internal Bitmap Left_bottomfadeImage
        {
            get { return _left_bottomfadeImage; }
            set
            {
                if (_left_bottomfadeImageBuffer != null) this._left_bottomfadeImageBuffer.Dispose();
                _left_bottomfadeImageBuffer = value;
                if (_left_bottomfadeImage != null)
                    _left_bottomfadeImage.Dispose();
                if (value != null)
                    _left_bottomfadeImage = (Bitmap)value.Clone();
                else
                    _left_bottomfadeImage = null;
            }
        }

        internal Bitmap Right_topfadeImage
        {
            // Loaded from Right_TopFadeImage and repainted in the borderline group of ChangeColor.
            get { return _right_topfadeImage; }
            set
            {
                if (_right_topfadeImageBuffer != null) this._right_topfadeImageBuffer.Dispose();
                _right_topfadeImageBuffer = value;
                if (_right_topfadeImage != null)
                    _right_topfadeImage.Dispose();
                if (value != null)
                    _right_topfadeImage = (Bitmap)value.Clone();
                else
                    _right_topfadeImage = null;
            }
        }
        internal Bitmap Right_bottomfadeImage
        {
            get { return _right_bottomfadeImage; }
            set
            {
                if (_right_bottomfadeImageBuffer != null) this._right_bottomfadeImageBuffer.Dispose();
                _right_bottomfadeImageBuffer = value;
                if (_right_bottomfadeImage != null)
                    _right_bottomfadeImage.Dispose();
                if (value != null)
                    _right_bottomfadeImage = (Bitmap)value.Clone();
                else
                    _right_bottomfadeImage = null;
            }
        }
        internal Bitmap Top_leftfadeImage
        {
            // Loaded from Top_LeftFadeImage. Assigning null leaves both fields null, and
            // ChangeImageColor then returns without drawing.
            get { return _top_leftfadeImage; }
            set
            {
                if (_top_leftfadeImageBuffer != null) this._top_leftfadeImageBuffer.Dispose();
                _top_leftfadeImageBuffer = value;
                if (_top_leftfadeImage != null)
                    _top_leftfadeImage.Dispose();
                if (value != null)
                    _top_leftfadeImage = (Bitmap)value.Clone();
                else
                    _top_leftfadeImage = null;
            }
        }
        internal Bitmap Top_rightfadeImage
        {
            get { return _top_rightfadeImage; }
            set
            {
                if (_top_rightfadeImageBuffer != null) this._top_rightfadeImageBuffer.Dispose();
                _top_rightfadeImageBuffer = value;
                if (_top_rightfadeImage != null)
                    _top_rightfadeImage.Dispose();
                if (value != null)
                    _top_rightfadeImage = (Bitmap)value.Clone();
                else
                    _top_rightfadeImage = null;
            }
        }
        internal Bitmap Bottom_leftfadeImage
        {
            // Loaded from Bottom_LeftFadeImage. Bottom_leftfadeImage2 is a separate pair loaded
            // from Bottom_LeftFadeImage2.
            get { return _bottom_leftfadeImage; }
            set
            {
                if (_bottom_leftfadeImageBuffer != null) this._bottom_leftfadeImageBuffer.Dispose();
                _bottom_leftfadeImageBuffer = value;
                if (_bottom_leftfadeImage != null)
                    _bottom_leftfadeImage.Dispose();
                if (value != null)
                    _bottom_leftfadeImage = (Bitmap)value.Clone();
                else
                    _bottom_leftfadeImage = null;
            }
        }
        internal Bitmap Bottom_rightfadeImage
        {
            get { return _bottom_rightfadeImage; }
            set
            {
                if (_bottom_rightfadeImageBuffer != null) this._bottom_rightfadeImageBuffer.Dispose();
                _bottom_rightfadeImageBuffer = value;
                if (_bottom_rightfadeImage != null)
                    _bottom_rightfadeImage.Dispose();
                if (value != null)
                    _bottom_rightfadeImage = (Bitmap)value.Clone();
                else
                    _bottom_rightfadeImage = null;
            }
        }

        #endregion

        #region title
        internal Bitmap Title_leftImage
        {
            // Loaded from Left_TitleImage and repainted together with its deactivated variant.
            get { return _title_leftImage; }
            set
            {
                if (_title_leftImageBuffer != null) this._title_leftImageBuffer.Dispose();
                _title_leftImageBuffer = value;
                if (_title_leftImage != null)
                    _title_leftImage.Dispose();
                if (value != null)
                    _title_leftImage = (Bitmap)value.Clone();
                else
                    _title_leftImage = null;
            }
        }
        /// <summary>
        /// Its source, _titlebar_ImageBuffer, is what GetDefaultColor samples. Assigning null here
        /// makes GetDefaultColor fall back to the TitleImage_2 source.
        /// </summary>
        internal Bitmap Titlebar_Image
        {
            get { return _titlebar_Image; }
            set
            {
                if (_titlebar_ImageBuffer != null) this._titlebar_ImageBuffer.Dispose();
                _titlebar_ImageBuffer = value;
                if (_titlebar_Image != null)
                    _titlebar_Image.Dispose();
                if (value != null)
                    _titlebar_Image = (Bitmap)value.Clone();
                else
                    _titlebar_Image = null;
            }
        }
        internal Bitmap Title_rightImage
        {
            get { return _title_rightImage; }
            set
            {
                if (_title_rightImageBuffer != null) this._title_rightImageBuffer.Dispose();
                _title_rightImageBuffer = value;
                if (_title_rightImage != null)
                    _title_rightImage.Dispose();
                if (value != null)
                    _title_rightImage = (Bitmap)value.Clone();
                else
                    _title_rightImage = null;
            }
        }
        internal Bitmap Title_leftImage_2
        {
            // Loaded from Left_TitleImage_2. The second title set is handled exactly like the
            // first.
            get { return _title_leftImage_2; }
            set
            {
                if (_title_leftImage_2Buffer != null) this._title_leftImage_2Buffer.Dispose();
                _title_leftImage_2Buffer = value;
                if (_title_leftImage_2 != null)
                    _title_leftImage_2.Dispose();
                if (value != null)
                    _title_leftImage_2 = (Bitmap)value.Clone();
                else
                    _title_leftImage_2 = null;
            }
        }
        /// <summary>
        /// GetDefaultColor reads this pair's source only when the primary title bar source is null.
        /// </summary>
        internal Bitmap Titlebar_Image_2
        {
            get { return _titlebar_Image_2; }
            set
            {
                if (_titlebar_Image_2Buffer != null) this._titlebar_Image_2Buffer.Dispose();
                _titlebar_Image_2Buffer = value;
                if (_titlebar_Image_2 != null)
                    _titlebar_Image_2.Dispose();
                if (value != null)
                    _titlebar_Image_2 = (Bitmap)value.Clone();
                else
                    _titlebar_Image_2 = null;
            }
        }
        internal Bitmap Title_rightImage_2
        {
            get { return _title_rightImage_2; }
            set
            {
                if (_title_rightImage_2Buffer != null) this._title_rightImage_2Buffer.Dispose();
                _title_rightImage_2Buffer = value;
                if (_title_rightImage_2 != null)
                    _title_rightImage_2.Dispose();
                if (value != null)
                    _title_rightImage_2 = (Bitmap)value.Clone();
                else
                    _title_rightImage_2 = null;
            }
        }

        #endregion

        #region Title Deactive
        internal Bitmap Title_leftImage_Deactive
        {
            // Loaded from Left_TitleImage_Deactive. It is repainted in the same ChangeColor pass
            // as Title_leftImage.
            get { return _title_leftImage_Deactive; }
            set
            {
                if (_title_leftImage_DeactiveBuffer != null) this._title_leftImage_DeactiveBuffer.Dispose();
                _title_leftImage_DeactiveBuffer = value;
                if (_title_leftImage_Deactive != null)
                    _title_leftImage_Deactive.Dispose();
                if (value != null)
                    _title_leftImage_Deactive = (Bitmap)value.Clone();
                else
                    _title_leftImage_Deactive = null;
            }
        }
        internal Bitmap Titlebar_Image_Deactive
        {
            // Loaded from TitleImage_Deactive. GetDefaultColor never samples the deactivated title
            // bar.
            get { return _titlebar_Image_Deactive; }
            set
            {
                if (_titlebar_Image_DeactiveBuffer != null) this._titlebar_Image_DeactiveBuffer.Dispose();
                _titlebar_Image_DeactiveBuffer = value;
                if (_titlebar_Image_Deactive != null)
                    _titlebar_Image_Deactive.Dispose();
                if (value != null)
                    _titlebar_Image_Deactive = (Bitmap)value.Clone();
                else
                    _titlebar_Image_Deactive = null;
            }
        }
        internal Bitmap Title_rightImage_Deactive
        {
            get { return _title_rightImage_Deactive; }
            set
            {
                if (_title_rightImage_DeactiveBuffer != null) this._title_rightImage_DeactiveBuffer.Dispose();
                _title_rightImage_DeactiveBuffer = value;
                if (_title_rightImage_Deactive != null)
                    _title_rightImage_Deactive.Dispose();
                if (value != null)
                    _title_rightImage_Deactive = (Bitmap)value.Clone();
                else
                    _title_rightImage_Deactive = null;
            }
        }
        internal Bitmap Title_leftImage_2_Deactive
        {
            get { return _title_leftImage_2_Deactive; }
            set
            {
                if (_title_leftImage_2_DeactiveBuffer != null) this._title_leftImage_2_DeactiveBuffer.Dispose();
                _title_leftImage_2_DeactiveBuffer = value;
                if (_title_leftImage_2_Deactive != null)
                    _title_leftImage_2_Deactive.Dispose();
                if (value != null)
                    _title_leftImage_2_Deactive = (Bitmap)value.Clone();
                else
                    _title_leftImage_2_Deactive = null;
            }
        }
        internal Bitmap Titlebar_Image_2_Deactive
        {
            // Loaded from TitleImage_2_Deactive and repainted after the active second title set.
            get { return _titlebar_Image_2_Deactive; }
            set
            {
                if (_titlebar_Image_2_DeactiveBuffer != null) this._titlebar_Image_2_DeactiveBuffer.Dispose();
                _titlebar_Image_2_DeactiveBuffer = value;
                if (_titlebar_Image_2_Deactive != null)
                    _titlebar_Image_2_Deactive.Dispose();
                if (value != null)
                    _titlebar_Image_2_Deactive = (Bitmap)value.Clone();
                else
                    _titlebar_Image_2_Deactive = null;
            }
        }
        internal Bitmap Title_rightImage_2_Deactive
        {
            get { return _title_rightImage_2_Deactive; }
            set
            {
                if (_title_rightImage_2_DeactiveBuffer != null) this._title_rightImage_2_DeactiveBuffer.Dispose();
                _title_rightImage_2_DeactiveBuffer = value;
                if (_title_rightImage_2_Deactive != null)
                    _title_rightImage_2_Deactive.Dispose();
                if (value != null)
                    _title_rightImage_2_Deactive = (Bitmap)value.Clone();
                else
                    _title_rightImage_2_Deactive = null;
            }
        }
        #endregion

        #region Resizer
        /// <summary>
        /// Not buffered and not recoloured by ChangeColor. The setter disposes the previous bitmap
        /// and keeps the one passed in without cloning it.
        /// </summary>
        internal Bitmap Resizer_img
        {
            // Returns the bitmap exactly as it was assigned, because no clone is made.
            get { return _resizer_img; }
            set {
                // The previous resizer bitmap is disposed on each reassignment, including the one
                // made by every LoadStyle.
                if (_resizer_img != null)
                    _resizer_img.Dispose();
                _resizer_img = value;
            }
        }
        #endregion

        #region control buttons
        /// <summary>
        /// The window button images have no untinted source and are never recoloured. Each setter
        /// disposes the bitmap it replaces and stores the new one as given.
        /// </summary>
        internal Bitmap MinButtonImage
        {
            get { return _minButtonImage; }
            set
            {
                if (_minButtonImage != null)
                    _minButtonImage.Dispose();
                // Stored without cloning, so the caller's bitmap is the one that is drawn and that
                // this class later disposes.
                _minButtonImage = value;
            }
        }

        internal Bitmap MaxButtonImage
        {
            // Loaded from Button_MaxImage. It is not touched by ChangeColor.
            get { return _maxButtonImage; }
            set
            {
                if (_maxButtonImage != null)
                    _maxButtonImage.Dispose();
                _maxButtonImage = value;
            }
        }

        /// <summary>
        /// Public, unlike the other button images. Ownership works the same way: the old image is
        /// disposed when a new one is assigned.
        /// </summary>
        public Bitmap CloseButtonImage
        {
            // The getter is public, so code outside this assembly can hold this bitmap. That
            // bitmap is disposed on the next assignment, for example a theme reload.
            get { return _closeButtonImage; }
            set
            {
                if (_closeButtonImage != null)
                    _closeButtonImage.Dispose();
                _closeButtonImage = value;
            }
        }
        /// <summary>
        /// Loaded from Button_CloseImage1. It is an independent field handled exactly like
        /// CloseButtonImage.
        /// </summary>
        public Bitmap CloseButtonImage1
        {
            get { return _closeButtonImage1; }
            set
            {
                if (_closeButtonImage1 != null)
                    _closeButtonImage1.Dispose();
                _closeButtonImage1 = value;
            }
        }
        internal Bitmap RestoreButtonImage
        {
            // Loaded from Button_RestoreImage and stored as given, with no clone.
            get { return _restoreButtonImage; }
            set
            {
                if (_restoreButtonImage != null)
                    _restoreButtonImage.Dispose();
                _restoreButtonImage = value;
            }
        }
        #endregion

        #region hemline
        internal Bitmap Left_HemlineImage
        {
            // Loaded from Left_HemlineImage and repainted with the other two hemline pairs.
            get { return _left_HemlineImage; }
            set
            {
                if (_left_HemlineImageBuffer != null) this._left_HemlineImageBuffer.Dispose();
                _left_HemlineImageBuffer = value;
                if (_left_HemlineImage != null)
                    _left_HemlineImage.Dispose();
                if (value != null)
                    _left_HemlineImage = (Bitmap)value.Clone();
                else
                    _left_HemlineImage = null;
            }
        }

        /// <summary>
        /// Despite its name, this property backs _hemline_barImage and _hemline_barImageBuffer.
        /// LoadStyle fills it from the HemlineImage attribute.
        /// </summary>
        internal Bitmap HemlineImage
        {
            get { return _hemline_barImage; }
            set
            {
                if (_hemline_barImageBuffer != null) this._hemline_barImageBuffer.Dispose();
                _hemline_barImageBuffer = value;
                if (_hemline_barImage != null)
                    _hemline_barImage.Dispose();
                if (value != null)
                    _hemline_barImage = (Bitmap)value.Clone();
                else
                    _hemline_barImage = null;
            }
        }

        internal Bitmap Right_HemlineImage
        {
            get { return _right_HemlineImage; }
            set
            {
                if (_right_HemlineImageBuffer != null) this._right_HemlineImageBuffer.Dispose();
                _right_HemlineImageBuffer = value;
                if (_right_HemlineImage != null)
                    _right_HemlineImage.Dispose();
                if (value != null)
                    _right_HemlineImage = (Bitmap)value.Clone();
                else
                    _right_HemlineImage = null;
            }
        }
        #endregion

        #region

        /// <summary>
        /// Buffered like the frame images, but ChangeColor does not repaint this image or
        /// Back_BottomFadeImage, so they keep their loaded colours.
        /// </summary>
        internal Bitmap Back_TopFadeImage
        {
            // ChangeColor leaves this pair alone, so the returned clone stays an untinted copy of
            // its source.
            get { return _back_topfadeImage; }
            set
            {
                if (_back_topfadeImageBuffer != null) this._back_topfadeImageBuffer.Dispose();
                _back_topfadeImageBuffer = value;
                if (_back_topfadeImage != null)
                    _back_topfadeImage.Dispose();
                if (value != null)
                    _back_topfadeImage = (Bitmap)value.Clone();
                else
                    _back_topfadeImage = null;
            }
        }

        internal Bitmap Back_BottomFadeImage
        {
            get { return _back_bottomfadeImage; }
            set
            {
                if (_back_bottomfadeImageBuffer != null) this._back_bottomfadeImageBuffer.Dispose();
                _back_bottomfadeImageBuffer = value;
                if (_back_bottomfadeImage != null)
                    _back_bottomfadeImage.Dispose();
                if (value != null)
                    _back_bottomfadeImage = (Bitmap)value.Clone();
                else
                    _back_bottomfadeImage = null;
            }
        }

        #endregion

        /// <summary>
        /// Pixels matching TransParentColor are made transparent on the drawn clone only. The
        /// untinted source keeps them, so a later recolour starts from the full image.
        /// TransParentColor must already be set when this is assigned, which LoadStyle ensures by
        /// loading the colour first.
        /// </summary>
        internal Bitmap ControlBox_Image
        {
            // The returned image already has its key pixels transparent, both after assignment and
            // after each ChangeColor.
            get { return _controlBox_Image; }
            set
            {
                if (_controlBox_ImageBuffer != null) this._controlBox_ImageBuffer.Dispose();
                _controlBox_ImageBuffer = value;
                if (_controlBox_Image != null)
                    _controlBox_Image.Dispose();
                if (value != null)
                {
                    _controlBox_Image = (Bitmap)value.Clone();
                    // Repeated in ChangeColor, because redrawing the clone from its source brings
                    // the key colour back.
                    _controlBox_Image.MakeTransparent(TransParentColor);
                }
                else
                    _controlBox_Image = null;
            }
        }

        #region border 2
        internal Bitmap BottomleftImage2
        {
            // Loaded from the BottomleftImage2 attribute and repainted only when its source is not
            // null.
            get { return _bottomleftImage2; }
            set
            {
                if (_bottomleftImage2Buffer != null) this._bottomleftImage2Buffer.Dispose();
                _bottomleftImage2Buffer = value;
                if (_bottomleftImage2 != null)
                    _bottomleftImage2.Dispose();
                if (value != null)
                    _bottomleftImage2 = (Bitmap)value.Clone();
                else
                    _bottomleftImage2 = null;
            }
        }

        internal Bitmap BottomrightImage2
        {
            get { return _bottomrightImage2; }
            set
            {
                if (_bottomrightImage2Buffer != null) this._bottomrightImage2Buffer.Dispose();
                _bottomrightImage2Buffer = value;
                if (_bottomrightImage2 != null)
                    _bottomrightImage2.Dispose();
                if (value != null)
                    _bottomrightImage2 = (Bitmap)value.Clone();
                else
                    _bottomrightImage2 = null;
            }
        }

        internal Bitmap BottomBorderImage2
        {
            // Loaded from BottomBorderImage2. ChangeColor passes it to ChangeImageColor without an
            // outer null check.
            get { return _bottomBorderImage2; }
            set
            {
                if (_bottomBorderImage2Buffer != null) this._bottomBorderImage2Buffer.Dispose();
                _bottomBorderImage2Buffer = value;
                if (_bottomBorderImage2 != null)
                    _bottomBorderImage2.Dispose();
                if (value != null)
                    _bottomBorderImage2 = (Bitmap)value.Clone();
                else
                    _bottomBorderImage2 = null;
            }
        }

        internal Bitmap Bottom_leftfadeImage2
        {
            get { return _bottom_leftfadeImage2; }
            set
            {
                if (_bottom_leftfadeImage2Buffer != null) this._bottom_leftfadeImage2Buffer.Dispose();
                _bottom_leftfadeImage2Buffer = value;
                if (_bottom_leftfadeImage2 != null)
                    _bottom_leftfadeImage2.Dispose();
                if (value != null)
                    _bottom_leftfadeImage2 = (Bitmap)value.Clone();
                else
                    _bottom_leftfadeImage2 = null;
            }
        }
        internal Bitmap Bottom_rightfadeImage2
        {
            // Loaded from Bottom_RightFadeImage2 and repainted last in the border 2 group.
            get { return _bottom_rightfadeImage2; }
            set
            {
                if (_bottom_rightfadeImage2Buffer != null) this._bottom_rightfadeImage2Buffer.Dispose();
                _bottom_rightfadeImage2Buffer = value;
                if (_bottom_rightfadeImage2 != null)
                    _bottom_rightfadeImage2.Dispose();
                if (value != null)
                    _bottom_rightfadeImage2 = (Bitmap)value.Clone();
                else
                    _bottom_rightfadeImage2 = null;
            }
        }
        #endregion

        #region trans color
        /// <summary>
        /// Reads the centre pixel of the untinted title bar image. For example, a 200x30 image is
        /// sampled at (100, 15). The primary title bar is used first, and TitleImage_2 only if the
        /// primary one is absent. If neither is loaded, the method returns false and leaves the ref
        /// argument unchanged.
        /// </summary>
        public bool GetDefaultColor(ref Color _defaultColor)
        {
            // The int cast truncates. An odd width such as 201 gives x = 100, and a height of 31
            // gives y = 15. Any image of at least 1x1 is sampled inside its bounds.
            if (_titlebar_ImageBuffer != null)
            {
                // Sampling the source rather than the drawn clone gives the theme's original
                // colour, whatever tint is currently applied.
                _defaultColor = _titlebar_ImageBuffer.GetPixel((int)(_titlebar_ImageBuffer.Width/2.0), (int)(_titlebar_ImageBuffer.Height/2.0));
                // Returning here means a loaded primary title bar always wins, even when
                // TitleImage_2 is also loaded.
                return true;
            }
            else if (_titlebar_Image_2Buffer != null)
            {
                _defaultColor = _titlebar_Image_2Buffer.GetPixel((int)(_titlebar_Image_2Buffer.Width / 2.0), (int)(_titlebar_Image_2Buffer.Height / 2.0));
                return true;
            }
            // On this path the caller's colour is untouched, so it should already hold a usable
            // value before the call.
            return false;
        }
        /// <summary>
        /// The colour key used by ChangeImageColor and by the control box transparency. It is
        /// rebuilt from the three TransParent*Value attributes on every LoadStyle.
        /// </summary>
        internal Color TransParentColor
        {
            // Returns the colour most recently set, normally the one built by LoadStyle from the
            // three TransParent attributes.
            get { return _transParentColor; }
            set { _transParentColor = value; }
        }
        /// <summary>
        /// Only assigned when the theme element has a BackColor attribute, so otherwise the
        /// previous value survives a reload.
        /// </summary>
        internal Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }
        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// Repaints tag (the drawn clone) from src (the untinted source), scaled to tag's size.
        /// Both come from the same bitmap, so their sizes normally match and the draw is 1:1. If
        /// either is null, nothing is drawn.
        /// </summary>
        private void ChangeImageColor(ref Bitmap src, ref Bitmap tag)
        {
            // A field is null when null was assigned to its property. Returning here lets
            // ChangeColor call this for every pair without checking first.
            if (src == null || tag == null) return;

            // Drawing goes into tag itself, so the bitmap the getter returns is updated in place
            // and no new bitmap is allocated. Graphics.FromImage throws for bitmaps with an
            // indexed pixel format, and such an exception reaches ChangeColor's catch.
            using (Graphics g = Graphics.FromImage(tag))
            {
                // Clearing first is needed because DrawImage blends onto existing pixels. Without
                // it, pixels that are semi-transparent in the source or dropped by the colour key
                // would keep traces of the previous tint.
                g.Clear(Color.Transparent);
                // With the neutral hue, saturation and luminance, a plain copy restores the
                // original colours. No colour key is applied in this case.
                if (_hue == 0 && _sat == 1.0 && _lum == 0.0)
                {
                    // The destination is tag's full size and the source is src's full size. For
                    // equal sizes, for example 4x30 into 4x30, this is a pixel-for-pixel copy. For
                    // example, ChangeColor(0, 1.0, 0.0) takes this path, while ChangeColor(0, 1.0,
                    // 0.1) goes to the matrix branch.
                    g.DrawImage(src, new Rectangle(0, 0, tag.Width, tag.Height),
                        0, 0, src.Width, src.Height, GraphicsUnit.Pixel);
                }
                else
                {
                    // The attributes object is released by the using block once the single draw is
                    // done.
                    using (ImageAttributes ia = new ImageAttributes())
                    {
                        // The tint itself comes from ThemeManager's shared matrix, not from the
                        // stored hue, saturation and luminance values. When IsColorMatrix is
                        // false, only the colour key is applied.
                        if (ThemeManager.IsColorMatrix)
                        {
                            // Every image in one ChangeColor pass uses this same matrix, so
                            // ThemeManager has to hold the intended matrix before ChangeColor
                            // runs.
                            ia.SetColorMatrix(ThemeManager.ChangedColorMatrix);
                        }
                        // Read once into a local so that the same value is passed as both ends of
                        // the key range.
                        Color transparentColor = TransParentColor;
                        // A key range of a single colour, so source pixels exactly equal to
                        // TransParentColor are left out of the draw.
                        ia.SetColorKey(transparentColor, transparentColor);
                        // Same rectangles as the plain copy, but drawn through the attributes, so
                        // the matrix, if set, and the colour key both apply.
                        g.DrawImage(src, new Rectangle(0, 0, tag.Width, tag.Height), 0, 0, src.Width, src.Height, GraphicsUnit.Pixel, ia);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the new tint first, because ChangeImageColor reads these fields to decide between
        /// a plain copy and a matrix draw. Every buffered frame image is then repainted from its
        /// source.
        /// </summary>
        public override void ChangeColor(int hue, double sat, double lum)
        {
            _hue = hue;
            _sat = sat;
            _lum = lum;
            // An exception stops the remaining repaints partway, so some images may keep the old
            // tint. It is logged rather than rethrown, so that base.ChangeColor still runs.
            try
            {
                #region border
                // Each call passes a source and its own drawn clone, in that order. Swapping the
                // arguments would paint over the untinted source, and later tints would then
                // compound.
                ChangeImageColor(ref _leftBorderImageBuffer, ref _leftBorderImage);
                ChangeImageColor(ref _rightBorderImageBuffer, ref _rightBorderImage);
                ChangeImageColor(ref _topBorderImageBuffer, ref _topBorderImage);
                ChangeImageColor(ref _bottomBorderImageBuffer, ref _bottomBorderImage);
                #endregion

                #region Corner
                // The corners follow the edges. The pairs are independent, so their order matters
                // only in deciding which ones stay untouched if a draw throws.
                ChangeImageColor(ref _topleftImageBuffer, ref _topleftImage);
                ChangeImageColor(ref _toprightImageBuffer, ref _toprightImage);
                ChangeImageColor(ref _bottomleftImageBuffer, ref _bottomleftImage);
                ChangeImageColor(ref _bottomrightImageBuffer, ref _bottomrightImage);
                #endregion

                #region borderline
                // Each edge has two fade strips, one at each end, and all eight are repainted
                // here.
                ChangeImageColor(ref _left_topfadeImageBuffer, ref _left_topfadeImage);
                ChangeImageColor(ref _left_bottomfadeImageBuffer, ref _left_bottomfadeImage);
                ChangeImageColor(ref _right_topfadeImageBuffer, ref _right_topfadeImage);
                ChangeImageColor(ref _right_bottomfadeImageBuffer, ref _right_bottomfadeImage);
                ChangeImageColor(ref _top_leftfadeImageBuffer, ref _top_leftfadeImage);
                ChangeImageColor(ref _top_rightfadeImageBuffer, ref _top_rightfadeImage);
                ChangeImageColor(ref _bottom_leftfadeImageBuffer, ref _bottom_leftfadeImage);
                ChangeImageColor(ref _bottom_rightfadeImageBuffer, ref _bottom_rightfadeImage);
                #endregion

                #region title
                // Active and deactivated title images are repainted together, so switching window
                // activation never shows a title with a different tint.
                ChangeImageColor(ref _title_leftImageBuffer, ref _title_leftImage);
                ChangeImageColor(ref _titlebar_ImageBuffer, ref _titlebar_Image);
                ChangeImageColor(ref _title_rightImageBuffer, ref _title_rightImage);
                ChangeImageColor(ref _title_leftImage_DeactiveBuffer, ref _title_leftImage_Deactive);
                ChangeImageColor(ref _titlebar_Image_DeactiveBuffer, ref _titlebar_Image_Deactive);
                ChangeImageColor(ref _title_rightImage_DeactiveBuffer, ref _title_rightImage_Deactive);

                // The second title set is repainted even when it is not loaded, because
                // ChangeImageColor returns at once for null fields.
                ChangeImageColor(ref _title_leftImage_2Buffer, ref _title_leftImage_2);
                ChangeImageColor(ref _titlebar_Image_2Buffer, ref _titlebar_Image_2);
                ChangeImageColor(ref _title_rightImage_2Buffer, ref _title_rightImage_2);
                ChangeImageColor(ref _title_leftImage_2_DeactiveBuffer, ref _title_leftImage_2_Deactive);
                ChangeImageColor(ref _titlebar_Image_2_DeactiveBuffer, ref _titlebar_Image_2_Deactive);
                ChangeImageColor(ref _title_rightImage_2_DeactiveBuffer, ref _title_rightImage_2_Deactive);
                #endregion


                #region  hemline
                // The three hemline pairs are repainted here. Back_TopFadeImage and
                // Back_BottomFadeImage are not part of this method.
                ChangeImageColor(ref _hemline_barImageBuffer, ref _hemline_barImage);
                ChangeImageColor(ref _left_HemlineImageBuffer, ref _left_HemlineImage);
                ChangeImageColor(ref _right_HemlineImageBuffer, ref _right_HemlineImage);
                #endregion

                #region
                // The two corner pieces of the second bottom set are checked for a null source
                // before the call.
                if (this._bottomleftImage2Buffer != null)
                    ChangeImageColor(ref _bottomleftImage2Buffer, ref _bottomleftImage2);
                if (_bottomrightImage2Buffer != null)
                    ChangeImageColor(ref _bottomrightImage2Buffer, ref _bottomrightImage2);
                // The second bottom edge and its fades have no outer check and rely on
                // ChangeImageColor's own null guard.
                ChangeImageColor(ref _bottomBorderImage2Buffer, ref _bottomBorderImage2);
                ChangeImageColor(ref _bottom_leftfadeImage2Buffer, ref _bottom_leftfadeImage2);
                ChangeImageColor(ref _bottom_rightfadeImage2Buffer, ref _bottom_rightfadeImage2);
                #endregion

                #region control box
                // The repaint restores the key colour pixels, so transparency is applied again
                // afterwards.
                ChangeImageColor(ref _controlBox_ImageBuffer, ref _controlBox_Image);
                if (_controlBox_Image != null)
                    _controlBox_Image.MakeTransparent(TransParentColor);
                #endregion
            }
            catch(Exception e)
            {
                // Only the exception is logged. The style keeps the new hue, saturation and
                // luminance, which were stored before the try block, even if some images were not
                // repainted.
                ClientLogger.WriteException(e);
            }
            // Runs even when repainting failed, so the base class always sees the new values.
            base.ChangeColor(hue, sat, lum);
        }
        #endregion

        #region LoadStyle

        /// <summary>
        /// Reads every skin value from the attributes of one theme element. Each image setter
        /// disposes the image it replaces, so reloading a theme releases the previous bitmaps,
        /// except the resizer and button images, whose old bitmaps are disposed by their own
        /// setters.
        /// </summary>
        protected override void LoadStyle(XmlElement elem)
        {
            #region border
            // Every image attribute is read and assigned on each call. An image that was in the
            // previous theme but is missing from this element is replaced by whatever
            // GetImageAttribute returns for it.
            LeftBorderImage = GetImageAttribute(elem, "LeftBorderImage");
            RightBorderImage = GetImageAttribute(elem, "RightBorderImage");
            TopBorderImage = GetImageAttribute(elem, "TopBorderImage");
            BottomBorderImage = GetImageAttribute(elem, "BottomBorderImage");
            #endregion

            #region Corner
            // The quoted key is what the theme file must contain. Here it is TopLeftImage with a
            // capital L, unlike the property name.
            TopleftImage = GetImageAttribute(elem, "TopLeftImage");
            ToprightImage = GetImageAttribute(elem, "TopRightImage");
            BottomleftImage = GetImageAttribute(elem, "BottomLeftImage");
            BottomrightImage = GetImageAttribute(elem, "BottomRightImage");
            #endregion

            #region borderfade
            // These keys use the Edge_EndFadeImage form, for example Left_TopFadeImage, while the
            // properties use lower-case ends.
            Left_topfadeImage = GetImageAttribute(elem, "Left_TopFadeImage");
            Left_bottomfadeImage = GetImageAttribute(elem, "Left_BottomFadeImage");
            Right_topfadeImage = GetImageAttribute(elem, "Right_TopFadeImage");
            Right_bottomfadeImage = GetImageAttribute(elem, "Right_BottomFadeImage");
            Top_leftfadeImage = GetImageAttribute(elem, "Top_LeftFadeImage");
            Top_rightfadeImage = GetImageAttribute(elem, "Top_RightFadeImage");
            Bottom_leftfadeImage = GetImageAttribute(elem, "Bottom_LeftFadeImage");
            Bottom_rightfadeImage = GetImageAttribute(elem, "Bottom_RightFadeImage");
            #endregion

            #region title
            // Two title bar sets, each with active and deactivated variants. GetDefaultColor
            // prefers TitleImage over TitleImage_2.
            Title_leftImage = GetImageAttribute(elem, "Left_TitleImage");
            // This title bar image is also the first choice for GetDefaultColor once it is loaded.
            Titlebar_Image = GetImageAttribute(elem, "TitleImage");
            Title_rightImage = GetImageAttribute(elem, "Right_TitleImage");
            Title_leftImage_Deactive = GetImageAttribute(elem, "Left_TitleImage_Deactive");
            Titlebar_Image_Deactive = GetImageAttribute(elem, "TitleImage_Deactive");
            Title_rightImage_Deactive = GetImageAttribute(elem, "Right_TitleImage_Deactive");

            Title_leftImage_2 = GetImageAttribute(elem, "Left_TitleImage_2");
            Titlebar_Image_2 = GetImageAttribute(elem, "TitleImage_2");
            Title_rightImage_2 = GetImageAttribute(elem, "Right_TitleImage_2");
            Title_leftImage_2_Deactive = GetImageAttribute(elem, "Left_TitleImage_2_Deactive");
            Titlebar_Image_2_Deactive = GetImageAttribute(elem, "TitleImage_2_Deactive");
            Title_rightImage_2_Deactive = GetImageAttribute(elem, "Right_TitleImage_2_Deactive");
            #endregion

            #region Resizer
            // Resizer_img disposes the previous resizer bitmap and keeps this one without cloning
            // it.
            Resizer_img = GetImageAttribute(elem, "Resizer_Image");
            #endregion

            #region control buttons
            // The button images are stored as returned, so the bitmaps from GetImageAttribute are
            // owned, and later disposed, by this style.
            MinButtonImage = GetImageAttribute(elem, "Button_MinImage");
            MaxButtonImage = GetImageAttribute(elem, "Button_MaxImage");
            CloseButtonImage = GetImageAttribute(elem, "Button_CloseImage");
            CloseButtonImage1 = GetImageAttribute(elem, "Button_CloseImage1");
            RestoreButtonImage = GetImageAttribute(elem, "Button_RestoreImage");
            #endregion


            #region trans color
            // Loaded before ControlBox_Image further down, because that setter applies the colour
            // key as soon as the image is assigned. Moving this after it would key the image with
            // the old or default colour.
            int redAttribute = GetIntegerAttribute(elem, "TransParentRedValue");
            // The three components are read independently. For example, 255, 0, 255 gives an
            // opaque key of red 255, green 0, blue 255, and only source pixels of exactly that
            // colour are keyed out.
            int greenAttribute = GetIntegerAttribute(elem, "TransParentGreenValue");
            int blueAttribute = GetIntegerAttribute(elem, "TransParentBlueValue");
            // Color.FromArgb throws ArgumentException for any component outside 0..255. The alpha
            // is always opaque.
            TransParentColor = Color.FromArgb(redAttribute, greenAttribute, blueAttribute);
            // ThemeManager.GetColor converts the attribute text into a Color, and it alone decides
            // how unusual text is handled.
            if (elem.HasAttribute("BackColor"))
                BackColor = ThemeManager.GetColor(elem.GetAttribute("BackColor"));
            #endregion

            #region hemline

            // These are loaded after the trans colour, but their setters do not read it, so their
            // position in this method has no effect.
            HemlineImage = GetImageAttribute(elem, "HemlineImage");
            Left_HemlineImage = GetImageAttribute(elem, "Left_HemlineImage");
            Right_HemlineImage = GetImageAttribute(elem, "Right_HemlineImage");

            #endregion

            #region top fade
            // As with the hemline images, moving these two assignments elsewhere in the method
            // would not change any other value.
            Back_TopFadeImage = GetImageAttribute(elem, "Back_TopFadeImage");
            Back_BottomFadeImage = GetImageAttribute(elem, "Back_BottomFadeImage");
            #endregion

            #region border2
            // The attribute name's casing differs from the other "BottomLeft" keys, so theme files
            // must spell it exactly as written here.
            BottomleftImage2 = GetImageAttribute(elem, "BottomleftImage2");
            // This key uses a capital R, like BottomRightImage, unlike the BottomleftImage2 key
            // just above.
            BottomrightImage2 = GetImageAttribute(elem, "BottomRightImage2");
            BottomBorderImage2 = GetImageAttribute(elem, "BottomBorderImage2");
            Bottom_leftfadeImage2 = GetImageAttribute(elem, "Bottom_LeftFadeImage2");
            Bottom_rightfadeImage2 = GetImageAttribute(elem, "Bottom_RightFadeImage2");
            #endregion

            #region control box
            // The setter makes key-coloured pixels transparent straight away, so the image is
            // ready to draw even if ChangeColor never runs.
            ControlBox_Image = GetImageAttribute(elem, "ControlBox_Image");
            #endregion

            #region control box location
            // These are plain pixel positions taken from the theme. No range checks are made here.
            ControlBoxX = GetIntegerAttribute(elem, "ControlBoxX");
            ControlBoxY = GetIntegerAttribute(elem, "ControlBoxY");
            MinX = GetIntegerAttribute(elem, "MinX");
            MinX1 = GetIntegerAttribute(elem, "MinX1");
            MinY = GetIntegerAttribute(elem, "MinY");
            MaxX = GetIntegerAttribute(elem, "MaxX");
            MaxY = GetIntegerAttribute(elem, "MaxY");
            CloseX = GetIntegerAttribute(elem, "CloseX");
            CloseY = GetIntegerAttribute(elem, "CloseY");

            // The icon and caption positions are read last. Like the button positions, they
            // overwrite any values set through the public properties.
            IconX = GetIntegerAttribute(elem, "IconX");
            IconY = GetIntegerAttribute(elem, "IconY");
            CaptionY = GetIntegerAttribute(elem, "CaptionY");

            #endregion
        }
        /// <summary>
        /// Assigns the field directly rather than through Resizer_img, so no Dispose call happens
        /// at this point.
        /// </summary>
        protected override void SetDefaultValue()
        {
            // The base class applies its defaults first, and only then is the resizer reference
            // dropped.
            base.SetDefaultValue();
            // This override touches no other field, so the frame, title and button images stay as
            // last assigned.
            _resizer_img = null;
        }

        #endregion
    }
}
