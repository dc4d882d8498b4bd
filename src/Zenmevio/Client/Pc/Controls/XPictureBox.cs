/*
 * Draws a one-colour border over the picture after the base paint, but only when a colour is set
 * and the style is not None; each setter invalidates so a change shows at once.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// PictureBox that can draw a one-colour border, as XLabel does: only when BorderColor is set and
    /// ButtonBorderStyle is not None.
    /// </summary>
    public class XPictureBox : PictureBox
    {
        private Color _borderColor = Color.Empty;
        private ButtonBorderStyle _buttonBorderStyle = ButtonBorderStyle.None;

        [DefaultValue(typeof(Color), "")]
        public Color BorderColor
        {
            get { return _borderColor; }
            set { _borderColor = value; Invalidate(); }
        }

        [DefaultValue(ButtonBorderStyle.None)]
        public ButtonBorderStyle ButtonBorderStyle
        {
            get { return _buttonBorderStyle; }
            set { _buttonBorderStyle = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The base paint runs first so that the border lands on top of the image instead of
            // being painted over.
            base.OnPaint(e);
            if (_borderColor != Color.Empty && _buttonBorderStyle != ButtonBorderStyle.None)
            {
                // The border is drawn inside ClientRectangle, so it covers the picture's outermost
                // pixels.
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, _borderColor, _buttonBorderStyle);
            }
        }
    }
}
