/*
 * Paints an image into the element's Rectangle on the Graphics passed to OnPaint. When TransColor
 * has been set, it draws through DrawHelper.DrawChangeColorImage with that color. Painting is
 * skipped when the element is hidden, has no image, or lies outside the clip rectangle, and any
 * exception is logged instead of propagating. Double-clicks are forwarded to the parent through
 * RaiseDoubleClick only while the element is visible. The element owns its image and disposes it
 * in Dispose.
 */
using System;
using System.Drawing;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.BizControls
{
    public class WndlessImage : XFormWndlessControl
    {
        protected Image _image = null;

        public WndlessImage()
        {
          
        }

        public Image Image
        {
            get { return _image; }
            // Stores a clone, so the caller keeps its own image and Dispose releases only this
            // copy; value must not be null, because Clone is called on it.
            set { _image = (Image)value.Clone(); }
        }

        private bool _IsTransColor;

        private Color _transColor;
        public Color TransColor
        {
            get { return _transColor; }
            // Setting any color switches painting to the color-changing path, and nothing in this
            // class switches it back.
            set { _transColor = value; _IsTransColor = true; }
        }

        public override void Dispose()
        {
            if (_image != null)
            {
                _image.Dispose();
            }
        }

        public override void OnPaint(Graphics g, Rectangle clipRectangle)
        {
            try
            {
                if (!Visible)
                {
                    return;
                }

                Rectangle rc = Rectangle;
                if (clipRectangle.IntersectsWith(rc)
                    && _image != null)
                {
                    if (_IsTransColor)
                    {
                        DrawHelper.DrawChangeColorImage(g, _image, rc, TransColor);
                    }
                    else
                    {
                        DrawHelper.DrawImage(g, _image, rc);
                    }
                }
            }
            catch (Exception ex)
            {                
                // Logging here keeps an exception from escaping the caller's paint pass.
                Zenmevio.Client.Utils.ClientLogger.WriteException(ex);
            }
        }

        public override void MouseDblClick(EventArgs e)
        {
            if (!this.Visible)
            {
                return;
            }
            this.RaiseDoubleClick(this._parent, e);
        }
    }
}
