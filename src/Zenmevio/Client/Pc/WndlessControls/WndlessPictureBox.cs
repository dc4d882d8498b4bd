/*
 * Paints an image in a windowless control. Setting Image or SizeMode invalidates it. Choosing
 * AutoSize mode, or setting an image while in it, turns AutoSize on. PreferredClientSize is the
 * image's own size, or empty without an image. OnPaint works out a destination rectangle for the
 * mode and hands it to DrawImageClipped, which limits drawing to the client area.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.WndlessControls
{
    /// <summary>
    /// Windowless picture box: draws Image inside the margin as SizeMode says, with an optional
    /// border.
    /// </summary>
    public class WndlessPictureBox : WndlessControl
    {
        private Image _image;
        private PictureBoxSizeMode _sizeMode = PictureBoxSizeMode.Normal;

        public Image Image
        {
            get { return _image; }
            set
            {
                // Setting the same instance again causes no repaint.
                if (_image == value)
                    return;
                _image = value;
                if (_sizeMode == PictureBoxSizeMode.AutoSize)
                    AutoSize = true;
                Invalidate();
            }
        }

        public PictureBoxSizeMode SizeMode
        {
            get { return _sizeMode; }
            set
            {
                _sizeMode = value;
                if (value == PictureBoxSizeMode.AutoSize)
                    AutoSize = true;
                Invalidate();
            }
        }

        public override Size PreferredClientSize
        {
            get { return _image == null ? Size.Empty : _image.Size; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rc = ClientRectangle;
            // Nothing is drawn without an image or with an empty client area.
            if (_image != null && rc.Width > 0 && rc.Height > 0)
            {
                Rectangle dest;
                switch (_sizeMode)
                {
                    case PictureBoxSizeMode.StretchImage:
                        dest = rc;
                        break;
                    case PictureBoxSizeMode.CenterImage:
                        // An image larger than the area gets a negative offset and is cut on both
                        // sides: a 100-pixel-wide image in a 60-pixel area starts 20 pixels left
                        // of rc.Left.
                        dest = new Rectangle(rc.Left + (rc.Width - _image.Width) / 2, rc.Top + (rc.Height - _image.Height) / 2, _image.Width, _image.Height);
                        break;
                    case PictureBoxSizeMode.Zoom:
                        // The smaller ratio makes the whole image fit. A 200x100 image in a
                        // 100x100 area gets scale 0.5 and is drawn at 100x50, 25 pixels down.
                        float scale = System.Math.Min((float)rc.Width / _image.Width, (float)rc.Height / _image.Height);
                        int w = (int)(_image.Width * scale), h = (int)(_image.Height * scale);
                        dest = new Rectangle(rc.Left + (rc.Width - w) / 2, rc.Top + (rc.Height - h) / 2, w, h);
                        break;
                    default:
                        // This covers Normal and AutoSize: the image at its own size at the
                        // top-left corner.
                        dest = new Rectangle(rc.Location, _image.Size);
                        break;
                }
                DrawImageClipped(e.Graphics, rc, dest);
            }
        }

        private void DrawImageClipped(Graphics g, Rectangle clip, Rectangle dest)
        {
            // Normal and AutoSize draw at the top-left and are cut at the client area.
            Region old = g.Clip;
            // Intersect keeps any clip already set on the Graphics. The previous clip is put back
            // afterwards, so later drawing on the same Graphics is not limited to this control.
            g.SetClip(clip, System.Drawing.Drawing2D.CombineMode.Intersect);
            if (Enabled)
                g.DrawImage(_image, dest);
            else
                ControlPaint.DrawImageDisabled(g, _image, dest.X, dest.Y, Color.Transparent);
            g.Clip = old;
        }
    }
}
