/*
 * Holds the appearance settings of a form, read from one XML element: size limits, a title height,
 * a transparent key colour and ten bitmaps. SetStyle on the base class calls LoadStyle here.
 * LoadStyle chains to the base loader and then fills every field from the attribute of the same
 * name, so the fields only hold values after a style has been set. Dispose releases the loaded
 * bitmaps and resets the numeric limits.
 */
using System.Xml;
using System.Drawing;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    public class EFormStyle : EStyleBase
    {
        public System.Drawing.Bitmap _backgroundT;
        public System.Drawing.Bitmap _backgroundTL;
        public System.Drawing.Bitmap _backgroundTR;

        public System.Drawing.Bitmap _backgroundL;
        public System.Drawing.Bitmap _backgroundR;
        public System.Drawing.Bitmap _backgroundC;

        public System.Drawing.Bitmap _backgroundB;
        public System.Drawing.Bitmap _backgroundBL;
        public System.Drawing.Bitmap _backgroundBR;

        public System.Drawing.Bitmap _resize;

        /// <summary>
        /// Null when the transColor attribute is absent, because GetRGBAttribute returns null in
        /// that case.
        /// </summary>
        RGB _transParentColor;

        /// <summary>
        /// These limits and _titleHeight come from integer attributes, so a missing or unparsable
        /// attribute yields 0.
        /// </summary>
        public int _minWidth;
        public int _minHeight;
        public int _maxWidth;
        public int _maxHeight;
        public int _titleHeight;

        internal RGB TransParentColor
        {
            get { return _transParentColor; }
            set { _transParentColor = value; }
        }

        protected override void LoadStyle(XmlElement elem)
        {
            base.LoadStyle(elem);
            _minWidth = 0;
            _minHeight = 0;
            _maxWidth = 4096;
            _maxHeight = 4096;
            _minWidth = GetIntegerAttribute(elem, "minWidth");
            _minHeight = GetIntegerAttribute(elem, "minHeight");
            _maxWidth = GetIntegerAttribute(elem, "maxWidth");
            _maxHeight = GetIntegerAttribute(elem, "maxHeight");
            _titleHeight = GetIntegerAttribute(elem, "titleHeight");
            TransParentColor = GetRGBAttribute(elem, "transColor");
            // Each GetImageAttribute call returns null for an absent attribute and throws if the
            // image cannot be loaded. A throw leaves the fields loaded before it set and the later
            // ones unchanged.
            _backgroundT = GetImageAttribute(elem, "backgroundT");
            _backgroundTL = GetImageAttribute(elem, "backgroundTL");
            _backgroundTR = GetImageAttribute(elem, "backgroundTR");

            _backgroundL = GetImageAttribute(elem, "backgroundL");
            _backgroundR = GetImageAttribute(elem, "backgroundR");
            _backgroundC = GetImageAttribute(elem, "backgroundC");

            _backgroundBL = GetImageAttribute(elem, "backgroundBL");
            _backgroundBR = GetImageAttribute(elem, "backgroundBR");
            _backgroundB = GetImageAttribute(elem, "backgroundB");

            _resize = GetImageAttribute(elem, "resize");
        }

        /// <summary>
        /// Calls the base first, then disposes each non-null bitmap and nulls its field, so a
        /// second call finds nothing left to dispose.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            if (_backgroundT != null)
                _backgroundT.Dispose();
            _backgroundT = null;
            if (_backgroundTL != null)
                _backgroundTL.Dispose();
            _backgroundTL = null;
            if (_backgroundTR != null)
                _backgroundTR.Dispose();
            _backgroundTR = null;

            if (_backgroundL != null)
                _backgroundL.Dispose();
            _backgroundL = null;
            if (_backgroundR != null)
                _backgroundR.Dispose();
            _backgroundR = null;
            if (_backgroundC != null)
                _backgroundC.Dispose();
            _backgroundC = null;

            if (_backgroundB != null)
                _backgroundB.Dispose();
            _backgroundB = null;
            if (_backgroundBL != null)
                _backgroundBL.Dispose();
            _backgroundBL = null;
            if (_backgroundBR != null)
                _backgroundBR.Dispose();
            _backgroundBR = null;

            _resize = null;

            _transParentColor = null;
            _minWidth = 0;
            _minHeight = 0;
            _maxWidth = 0;
            _maxHeight = 0;
        }

        /// <summary>
        /// Adds nothing of its own; the base raises ColorChanged so subscribers can repaint.
        /// </summary>
        public override void ChangeColor(int hue, double sat, double lum)
        {
            base.ChangeColor(hue, sat, lum);
        }
    }
}
