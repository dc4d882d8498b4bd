/*
 * Holds the look of a skinned button as read from one XML style element: an offset and size with
 * alignments, four state bitmaps, a color key, a cursor, an optional icon and a text block, plus
 * rectangles keyed by event name. LoadStyle lets the base class read its part first, then reads
 * this element's attributes and walks the Icon, Text and Position children. Clone copies another
 * button style's values into this one, Dispose puts fields back to empty or default values, and
 * ChangeColor forwards to the base only when a color key is set. PositionEventArgs carries a
 * single event name.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using System.Xml;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.Theme;
namespace Zenmevio.Client.Pc
{
    public class ElementButtonStyle : EStyleBase
    {
        /// <summary>
        /// State bitmaps read from normalImage, downImage, hoverImage and disableImage; Clone
        /// copies only those that are non-null on the source.
        /// </summary>
        public System.Drawing.Bitmap _normal_image;
        public System.Drawing.Bitmap _down_image;
        public System.Drawing.Bitmap _hover_image;
        public System.Drawing.Bitmap _disable_image;
        /// <summary>
        /// Offset from left/top, read together with _xAlignment/_yAlignment, which LoadStyle
        /// resolves with left and top as the fallback values.
        /// </summary>
        public System.Drawing.Point _location;
        public System.Drawing.Size _size;
        public EAlignment _xAlignment;
        public EAlignment _yAlignment;
        /// <summary>
        /// Color key from transColor; while it is null ChangeColor does nothing, and Clone shares
        /// the same RGB reference instead of copying it.
        /// </summary>
        RGB _transParentColor;
        /// <summary>
        /// Set only when an Icon child has a non-empty ico attribute; otherwise it keeps whatever
        /// value it had.
        /// </summary>
        public System.Drawing.Image _icon;
        public EAlignment _icon_hor_alignment;
        public EAlignment _icon_ver_alignment;
        public EStretch _icon_stretch;
        private System.Windows.Forms.Cursor _cursor;
        /// <summary>
        /// Caption and font settings, all filled from the Text child; the text alignments fall back
        /// to center rather than left/top.
        /// </summary>
        public string _string;
        public string _fontFamily;
        public int _fontSize;
        public string _fontStyle;
        public int _fontPaddingLeft;
        public int _fontPaddingTop;
        public System.Drawing.Color _fontNormalColor;
        public System.Drawing.Color _fontDownColor;
        public System.Drawing.Color _fontHoverColor;
        public System.Drawing.Color _fontDisableColor;
        public EAlignment _text_hor_alignment;
        public EAlignment _text_ver_alignment;
        /// <summary>
        /// Rectangles keyed by the event attribute of each Position child.
        /// </summary>
        protected Dictionary<string, Rectangle> _positions;
        public Dictionary<string, Rectangle> Positions
        {
            // Created on first read, so callers never get null, even after Dispose has set the
            // field back to null.
            get { if (_positions == null) { _positions = new Dictionary<string, Rectangle>(); } return _positions; }
        }
        public Cursor Cursor
        {
            get { return _cursor; }
            set { _cursor = value; }
        }
        public RGB TransParentColor
        {
            get { return _transParentColor; }
            set { _transParentColor = value; }
        }
        protected override void LoadStyle(System.Xml.XmlElement elem)
        {
            base.LoadStyle(elem);
            this._location.X = this.GetIntegerAttribute(elem, "left");
            this._location.Y = this.GetIntegerAttribute(elem, "top");
            this._size.Width = this.GetIntegerAttribute(elem, "width");
            this._size.Height = this.GetIntegerAttribute(elem, "height");
            this._xAlignment = AlignmentStringToValue(this.GetStringAttribute(elem, "xAlignment"), EAlignment.left);
            this._yAlignment = AlignmentStringToValue(this.GetStringAttribute(elem, "yAlignment"), EAlignment.top);
            this._normal_image = this.GetImageAttribute(elem, "normalImage");
            this._down_image = this.GetImageAttribute(elem, "downImage");
            this._hover_image = this.GetImageAttribute(elem, "hoverImage");
            this._disable_image = this.GetImageAttribute(elem, "disableImage");
            this.TransParentColor = this.GetRGBAttribute(elem, "transColor");
            this.Cursor = NameToCursor(GetStringAttribute(elem, "cursor"));
            // Only element children are handled; comments and text nodes fail the cast and are
            // skipped.
            XmlNodeList _node = elem.ChildNodes;
            foreach (XmlNode node in _node)
            {
                XmlElement node_elem = node as XmlElement;
                if (node_elem == null)
                {
                    continue;
                }
                if (node_elem.Name == "Icon")
                {
                    string file_name = this.GetStringAttribute(node_elem, "ico");
                    if (!string.IsNullOrEmpty(file_name))
                    {
                        // Image.FromFile throws when the resolved path is missing or is not an
                        // image, and that exception leaves LoadStyle.
                        this._icon = System.Drawing.Image.FromFile(ThemeManager.GetImagePath(file_name));
                    }
                    this._icon_hor_alignment = AlignmentStringToValue(this.GetStringAttribute(node_elem, "horizontalAlignment"), EAlignment.left);
                    // The attribute is spelled virticalAlignment, and the style XML must use that
                    // exact spelling to be picked up.
                    this._icon_ver_alignment = AlignmentStringToValue(this.GetStringAttribute(node_elem, "virticalAlignment"), EAlignment.top);
                    this._icon_stretch = StretchStringToValue(this.GetStringAttribute(node_elem, "stretch"), EStretch.none);
                }
                else if (node_elem.Name == "Text")
                {
                    this._string = this.GetStringAttribute(node_elem, "string");
                    this._fontFamily = this.GetStringAttribute(node_elem, "fontFamily");
                    this._fontSize = this.GetIntegerAttribute(node_elem, "fontSize");
                    this._fontStyle = this.GetStringAttribute(node_elem, "fontStyle");
                    this._fontPaddingLeft = this.GetIntegerAttribute(node_elem, "paddingLeft");
                    this._fontPaddingTop = this.GetIntegerAttribute(node_elem, "paddingTop");
                    this._fontNormalColor = this.GetColorAttribute(node_elem, "color");
                    this._fontDownColor = this.GetColorAttribute(node_elem, "downColor");
                    this._fontHoverColor = this.GetColorAttribute(node_elem, "hoverColor");
                    this._fontDisableColor = this.GetColorAttribute(node_elem, "disableColor");
                    this._text_hor_alignment = AlignmentStringToValue(this.GetStringAttribute(node_elem, "horizontalAlignment"), EAlignment.center);
                    this._text_ver_alignment = AlignmentStringToValue(this.GetStringAttribute(node_elem, "virticalAlignment"), EAlignment.center);
                }
                else if (node_elem.Name == "Position")
                {
                    string ename = this.GetStringAttribute(node_elem, "event");
                    System.Drawing.Rectangle pos = new Rectangle(this.GetIntegerAttribute(node_elem, "left"),
                                                                    this.GetIntegerAttribute(node_elem, "top"),
                                                                    this.GetIntegerAttribute(node_elem, "width"),
                                                                    this.GetIntegerAttribute(node_elem, "height"));
                    // Dictionary.Add throws on a repeated key; the empty catch keeps the first
                    // rectangle and goes on loading, so two Position children with the same event
                    // keep only the first one's rectangle.
                    try
                    {
                        this.Positions.Add(ename, pos);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Drops references and returns alignments to the same fallbacks LoadStyle uses (left/top
        /// for placement and icon, center for text).
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            this._positions = null;
            this._normal_image = null;
            this._down_image = null;
            this._hover_image = null;
            this._disable_image = null;
            this._location = Point.Empty;
            this._size = Size.Empty;
            this._xAlignment = EAlignment.left;
            this._yAlignment = EAlignment.top;
            this._transParentColor = null;
            this._icon = null;
            this._icon_hor_alignment = EAlignment.left;
            this._icon_ver_alignment = EAlignment.top;
            this._icon_stretch = EStretch.none;
            this._cursor = null;
            this._fontFamily = null;
            this._fontSize = 0;
            this._fontStyle = null;
            this._fontPaddingLeft = 0;
            this._fontPaddingTop = 0;
            this._fontNormalColor = Color.Empty;
            this._fontDownColor = Color.Empty;
            this._fontHoverColor = Color.Empty;
            this._fontDisableColor = Color.Empty;
            this._text_hor_alignment = EAlignment.center;
            this._text_ver_alignment = EAlignment.center;
        }
        /// <summary>
        /// Styles without a color key are never recolored; the base call is skipped entirely.
        /// </summary>
        public override void ChangeColor(int hue, double sat, double lum)
        {
            if (this.TransParentColor == null)
            {
                return;
            }
            base.ChangeColor(hue, sat, lum);
        }
        /// <summary>
        /// The base part is copied first; if sty is not a button style, only that base part is
        /// copied. Bitmaps and the icon are cloned so each style holds its own images, while the
        /// text fields and Positions are not copied at all.
        /// </summary>
        public override void Clone(EStyleBase sty)
        {
            base.Clone(sty);
            ElementButtonStyle ths_sty = sty as ElementButtonStyle;
            if (ths_sty != null)
            {
                if (ths_sty._normal_image != null)
                {
                    this._normal_image = (System.Drawing.Bitmap)(ths_sty._normal_image.Clone());
                }
                if (ths_sty._down_image != null)
                {
                    this._down_image = (System.Drawing.Bitmap)(ths_sty._down_image.Clone());
                }
                if (ths_sty._hover_image != null)
                {
                    this._hover_image = (System.Drawing.Bitmap)(ths_sty._hover_image.Clone());
                }
                if (ths_sty._disable_image != null)
                {
                    this._disable_image = (System.Drawing.Bitmap)(ths_sty._disable_image.Clone());
                }
                // Point and Size are value types, so this copy is equivalent to plain assignment.
                this._location = new Point(ths_sty._location.X, ths_sty._location.Y);
                this._size = new Size(ths_sty._size.Width, ths_sty._size.Height);
                this._xAlignment = ths_sty._xAlignment;
                this._yAlignment = ths_sty._yAlignment;
                this._transParentColor = ths_sty._transParentColor;
                if (ths_sty._icon != null)
                {
                    this._icon = (System.Drawing.Image)(ths_sty._icon.Clone());
                }
                this._icon_hor_alignment = ths_sty._icon_hor_alignment;
                this._icon_ver_alignment = ths_sty._icon_ver_alignment;
                this._icon_stretch = ths_sty._icon_stretch;
                // The new Cursor wraps the source's handle, so both styles refer to the same
                // native cursor.
                if (null != ths_sty._cursor)
                    this._cursor = new Cursor(ths_sty._cursor.Handle);
            }
        }
    }
    /// <summary>
    /// Event data holding only a name, fixed at construction and read-only afterwards.
    /// </summary>
    public class PositionEventArgs : EventArgs
    {
        private string _eventName;
        public string EventName
        {
            get { return _eventName; }
        }
        public PositionEventArgs(string ename)
        {
            _eventName = ename;
        }
    }
}
