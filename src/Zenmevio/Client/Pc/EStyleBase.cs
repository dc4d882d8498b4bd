/*
 * Base for style objects that read their settings from an XML element and tell listeners when
 * those settings change. SetStyle runs the overridable LoadStyle and then raises StyleChanged, and
 * ChangeColor raises ColorChanged. Subclasses override LoadStyle to pull values through the
 * protected attribute readers, which return an empty string, null, zero or Color.Empty for
 * attributes that are absent. The static helpers turn style coordinates into window coordinates,
 * size and align an image inside a target rectangle, and map the strings used in style XML to
 * stretch modes, alignments and cursors.
 */
using System;
using Zenmevio.Client.Utils;
using System.Windows.Forms;
using System.Xml;

namespace Zenmevio.Client.Pc
{
    public abstract class EStyleBase
    {
        /// <summary>
        /// Raised by SetStyle after LoadStyle finishes, with a null sender, so handlers must not
        /// rely on the sender.
        /// </summary>
        public event EventHandler StyleChanged;

        /// <summary>
        /// Raised by ChangeColor, also with a null sender.
        /// </summary>
        public event EventHandler ColorChanged;

        protected virtual void LoadStyle(XmlElement elem) { }

        /// <summary>
        /// Loading must finish before StyleChanged fires, because handlers read the freshly loaded
        /// fields. With no subscribers the event is skipped.
        /// </summary>
        public virtual void SetStyle(XmlElement elem)
        {
            LoadStyle(elem);
            if (StyleChanged != null)
                StyleChanged(null, EventArgs.Empty);
        }

        public virtual void ChangeColor(int hue, double sat, double lum)
        {
            if (ColorChanged != null)
                ColorChanged(null, EventArgs.Empty);
        }

        public virtual void Clone(EStyleBase style) { }

        public virtual void Dispose() { }

        /// <summary>
        /// Returns an empty string, not null, when the attribute is missing.
        /// </summary>
        protected string GetStringAttribute(XmlElement elem, string attrName)
        {
            string back = string.Empty;
            if (elem.HasAttribute(attrName))
                back = elem.GetAttribute(attrName);
            return back;
        }

        /// <summary>
        /// Returns null for a missing attribute. Otherwise it resolves the value to a path through
        /// ThemeManager.GetImagePath and loads it as a new Bitmap, which the caller then holds and
        /// must dispose.
        /// </summary>
        protected System.Drawing.Bitmap GetImageAttribute(XmlElement elem, string attrName)
        {
            System.Drawing.Bitmap back = null;
            if (elem.HasAttribute(attrName))
            {
                try
                {
                    back = new System.Drawing.Bitmap(Theme.ThemeManager.GetImagePath(elem.GetAttribute(attrName)));
                }
                catch(Exception e)
                {
                    // Rethrows as a plain Exception whose message appends ':', the attribute name,
                    // ' = ' and the raw value, so the failing attribute can be identified. The
                    // original exception is not attached as the inner exception.
                    throw new System.Exception(e.Message+":"+attrName+" = "+elem.GetAttribute(attrName));
                }
            }
            return back;
        }

        protected int GetIntegerAttribute(XmlElement elem, string attrName)
        {
            int back = 0;
            if (elem.HasAttribute(attrName))
            {
                // TryParse writes 0 to back when the text is not a valid integer, so bad values
                // and missing attributes both give 0.
                int.TryParse(elem.GetAttribute(attrName), out back);
            }
            else
            {
                back = 0;
            }
            return back;
        }

        protected System.Drawing.Color GetColorAttribute(XmlElement elem, string attrName)
        {
            System.Drawing.Color back = System.Drawing.Color.Empty;
            if (elem.HasAttribute(attrName))
            {
                // The value is hex text, and Convert.ToInt32 with base 16 throws FormatException
                // on non-hex input. FromArgb(c) takes the alpha from the top byte, but the outer
                // FromArgb forces alpha to 255. So "FF0000" gives opaque red whatever alpha bits
                // the text carries.
                int c = Convert.ToInt32(elem.GetAttribute(attrName), 16);
                back = System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(c));
            }
            return back;
        }

        protected RGB GetRGBAttribute(XmlElement elem, string attrName)
        {
            RGB back = null;
            if (elem.HasAttribute(attrName))
            {
                int c = Convert.ToInt32(elem.GetAttribute(attrName), 16);
                // Uses the same hex parsing and forced opaque alpha as GetColorAttribute, wrapped
                // in an RGB. Returns null rather than an empty colour when the attribute is
                // missing.
                back = new RGB(System.Drawing.Color.FromArgb(255, System.Drawing.Color.FromArgb(c)));
            }
            return back;
        }

        /// <summary>
        /// Keeps dst's top-left corner and picks the width and height by mode: horizontal takes
        /// dst's width, vertical its height, fill both, and none or any other mode keeps src's
        /// size. Scale fits inside dst by the smaller ratio. For example, src 100x50 into dst
        /// 200x200 gives rw 2 and rh 4, so rw is used and the result is 200x100. A src with a zero
        /// side skips scaling and keeps its own size.
        /// </summary>
        public static  System.Drawing.Rectangle GetStretchRectangle(System.Drawing.Size src, System.Drawing.Rectangle dst, EStretch flag)
        {
            int width = src.Width;
            int height = src.Height;
            if (flag == EStretch.horizontal)
                width = dst.Width;
            else if (flag == EStretch.vertical)
                height = dst.Height;
            else if (flag == EStretch.fill)
            {
                width = dst.Width;
                height = dst.Height;
            }
            else if (flag == EStretch.scale)
            {
                if (width != 0 && height != 0)
                {
                    double rw = (double)dst.Width / (double)width;
                    double rh = (double)dst.Height / (double)height;
                    if (rw > rh)
                    {
                        // rh is the smaller ratio here, so scaling both sides by it keeps the
                        // aspect ratio and fits the height exactly.
                        height = (int)Math.Floor(src.Height * rh);
                        width = (int)Math.Floor(src.Width * rh);
                    }
                    else
                    {
                        height = (int)Math.Floor(src.Height * rw);
                        width = (int)Math.Floor(src.Width * rw);
                    }
                }
            }
            return new System.Drawing.Rectangle(dst.Left, dst.Top, width, height);
        }

        /// <summary>
        /// Returns a rectangle of imageSize placed inside drawingTo. Left and top keep drawingTo's
        /// edge, right and bottom push the image to the far edge, and center splits the slack:
        /// width 100 and image 40 give X = Left + 30. Any other alignment, such as stretch, leaves
        /// the corner at drawingTo's edge, and an image larger than drawingTo gives negative
        /// offsets.
        /// </summary>
        public static System.Drawing.Rectangle GetAlignmentRectangle(System.Drawing.Size imageSize, System.Drawing.Rectangle drawingTo, EAlignment horAlign, EAlignment verAlign)
        {
            System.Drawing.Point location = new System.Drawing.Point(drawingTo.Left, drawingTo.Top);
            System.Drawing.Size size = new System.Drawing.Size(imageSize.Width, imageSize.Height);
            if (horAlign == EAlignment.left)
                location.X = drawingTo.Left;
            else if (horAlign == EAlignment.right)
            {
                location.X += drawingTo.Width - imageSize.Width;
            }
            else if (horAlign == EAlignment.center)
            {
                location.X += (drawingTo.Width - imageSize.Width) / 2;
            }
           
            if (verAlign == EAlignment.top)
                location.Y = drawingTo.Top;
            else if (verAlign == EAlignment.bottom)
            {
                location.Y += drawingTo.Height - imageSize.Height;
            }
            else if (verAlign == EAlignment.center)
            {
                location.Y += (drawingTo.Height - imageSize.Height) / 2;
            }

            return new System.Drawing.Rectangle(location, size);
        }

        /// <summary>
        /// A left or top coordinate passes through unchanged, and so does any other alignment
        /// except right or bottom. Right or bottom is measured back from the far edge: X 20 with
        /// right alignment in an 800-wide window gives 780.
        /// </summary>
        public static System.Drawing.Point StyleLocationToWindowLocation(System.Drawing.Point location, EAlignment alignX, EAlignment alignY,System.Drawing.Size windowSize)
        {
            System.Drawing.Point back = new System.Drawing.Point(location.X, location.Y);

            if (alignX == EAlignment.left)
                back.X = location.X;
            else if (alignX == EAlignment.right)
                back.X = windowSize.Width - location.X;

            if (alignY == EAlignment.top)
                back.Y = location.Y;
            else if (alignY == EAlignment.bottom)
                back.Y = windowSize.Height - location.Y;
            return back;
        }

        /// <summary>
        /// Anchors the corner the same way as StyleLocationToWindowLocation, then applies the size
        /// alignments. Center re-centres the corner on the window, replacing the anchored position.
        /// Stretch sets the size from the window size, the anchored corner and the style's own
        /// size: window width 800, X 20 and style width 10 give width 770.
        /// </summary>
        public static System.Drawing.Rectangle StyleRectToWindowRect(System.Drawing.Rectangle rect, EAlignment alignX, EAlignment alignY, EAlignment alignHor, EAlignment alignVer, System.Drawing.Size windowSize)
        {
            System.Drawing.Point location = new System.Drawing.Point(rect.X, rect.Y);
            System.Drawing.Size size = new System.Drawing.Size(rect.Width, rect.Height);

            if (alignX == EAlignment.left)
                location.X = location.X;
            else if (alignX == EAlignment.right)
                location.X = windowSize.Width - location.X;

            if (alignY == EAlignment.top)
                location.Y = location.Y;
            else if (alignY == EAlignment.bottom)
                location.Y = windowSize.Height - location.Y;

            if (alignHor == EAlignment.center)
                location.X = (windowSize.Width - size.Width) / 2;
            else if (alignHor == EAlignment.stretch)
                size.Width = windowSize.Width - location.X - size.Width;

            if (alignVer == EAlignment.center)
                location.Y = (windowSize.Height - rect.Height) / 2;
            else if (alignVer == EAlignment.stretch)
                size.Height = windowSize.Height - location.Y - size.Height;

            return new System.Drawing.Rectangle(location, size);
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so null, unknown or differently cased text returns
        /// def.
        /// </summary>
        public static EStretch StretchStringToValue(string s, EStretch def)
        {
            switch (s)
            {
                case "horizontal":
                    return EStretch.horizontal;
                case "vertical":
                    return EStretch.vertical;
                case "none":
                    return EStretch.none;
                case "fill":
                    return EStretch.fill;
                case "scale":
                    return EStretch.scale;
            }
            return def;
        }

        /// <summary>
        /// Same exact, case-sensitive matching as StretchStringToValue, returning def for anything
        /// else.
        /// </summary>
        public static EAlignment AlignmentStringToValue(string s, EAlignment def)
        {
            switch (s)
            {
                case "left":
                    return EAlignment.left;
                case "top":
                    return EAlignment.top;
                case "right":
                    return EAlignment.right;
                case "bottom":
                    return EAlignment.bottom;
                case "center":
                    return EAlignment.center;
                case "stretch":
                    return EAlignment.stretch;
            }
            return def;
        }

        /// <summary>
        /// Maps the name of a standard Windows Forms cursor to that cursor. Matching is
        /// case-sensitive, and unknown or null names give Cursors.Default.
        /// </summary>
        public static System.Windows.Forms.Cursor NameToCursor(string name)
        {
            switch(name)
            {
                case "AppStarting":
                    return System.Windows.Forms.Cursors.AppStarting;
                case "Arrow":
                   return   System.Windows.Forms.Cursors.Arrow;
                case "Cross":
                     return     System.Windows.Forms.Cursors.Cross;
                case "Default":
                      return    System.Windows.Forms.Cursors.Default;
                case "Hand":
                     return     System.Windows.Forms.Cursors.Hand;
                case "Help":
                    return      System.Windows.Forms.Cursors.Help;
                case "HSplit":
                     return     System.Windows.Forms.Cursors.HSplit;
                case "IBeam":
                    return      System.Windows.Forms.Cursors.IBeam;
                case "No":
                    return      System.Windows.Forms.Cursors.No;
                case "NoMove2D":
                  return    System.Windows.Forms.Cursors.NoMove2D;
                case "NoMoveHoriz":
                 return   System.Windows.Forms.Cursors.NoMoveHoriz;
                case "NoMoveVert":
                 return   System.Windows.Forms.Cursors.NoMoveVert;
                case "PanEast":
                return    System.Windows.Forms.Cursors.PanEast;
                case "PanNE":
                 return   System.Windows.Forms.Cursors.PanNE;
                case "PanNorth":
                  return  System.Windows.Forms.Cursors.PanNorth;
                case "PanNW":
                 return   System.Windows.Forms.Cursors.PanNW;
                case "PanSE":
                 return   System.Windows.Forms.Cursors.PanSE;
                case "PanSouth":
                 return   System.Windows.Forms.Cursors.PanSouth;
                case "PanSW":
                 return   System.Windows.Forms.Cursors.PanSW;
                case "PanWest":
                 return   System.Windows.Forms.Cursors.PanWest;
                case "SizeAll":
                 return   System.Windows.Forms.Cursors.SizeAll;
                case "SizeNESW":
                     return     System.Windows.Forms.Cursors.SizeNESW;
                case "SizeNS":
                    return      System.Windows.Forms.Cursors.SizeNS;
                case "SizeNWSE":
                    return      System.Windows.Forms.Cursors.SizeNWSE;
                case "SizeWE":
                    return      System.Windows.Forms.Cursors.SizeWE;
                case "UpArrow":
                     return     System.Windows.Forms.Cursors.UpArrow;
                case "VSplit":
                     return     System.Windows.Forms.Cursors.VSplit;
                case "WaitCursor":
                  return    System.Windows.Forms.Cursors.WaitCursor;
                default:
                    return System.Windows.Forms.Cursors.Default;
            }
        }
    }
}
