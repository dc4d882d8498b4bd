/*
 * Shows the parent form's icon as a clickable image that opens a menu strip. OnPaint draws only
 * when the element is outside the non-client area, and OnNcPaint draws only when it is inside.
 * Both build the image from the form's icon on the first paint. A left mouse-down in the
 * non-client area shows _menustrip at the element's left edge at the top of the parent, and a
 * click shows it just below the element. Double-clicks raise the parent's double-click without the
 * visibility check that WndlessImage makes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;


namespace Zenmevio.Client.Pc.BizControls
{
    public class formCaptionIcon : WndlessImage
    {
        public formCaptionIcon()
        {

        }

        public override void OnPaint(Graphics g, Rectangle clipRectangle)
        {
            if (!this.Visible || this.NonClientArea)
            {
                return;
            }
            if (this._image == null)
            {
                Form form = this._parent as Form;
                // Writes the field directly, bypassing the Image setter's clone. The bitmap is
                // then owned by this element and disposed by WndlessImage.Dispose.
                this._image = Bitmap.FromHicon(form.Icon.Handle);
            }
            base.OnPaint(g, clipRectangle);
        }

        public override void OnNcPaint(Graphics g, Rectangle clipRectangle)
        {
            if (!this.Visible || !this.NonClientArea)
            {
                return;
            }
            if (this._image == null)
            {
                Form form = this._parent as Form;
                this._image = Bitmap.FromHicon(form.Icon.Handle);
            }

            // Calls WndlessImage.OnPaint, because this class's own OnPaint returns early for an
            // element in the non-client area.
            base.OnPaint(g, clipRectangle);
        }

        public override bool OnNcMouseDown(Graphics g, Point pt, MouseButtons button)
        {
            if (button == MouseButtons.Left)
            {
                if (_menustrip != null)
                {
                    _menustrip.Show(_parent, new Point(this.Left, 0));
                }
            }
            return true;
        }

        public override bool NcMouseDblClick(Graphics g, Point pt)
        {
            EventArgs e = EventArgs.Empty;
            return this.RaiseDoubleClick(_parent, e);
        }

        public override bool MouseClick(EventArgs e)
        {
            if (_menustrip != null)
            {
                if (this.Visible)
                {
                    _menustrip.Show(this._parent, new Point(this.Left, this.Bottom));
                }
            }
            return true;
        }
    }
}
