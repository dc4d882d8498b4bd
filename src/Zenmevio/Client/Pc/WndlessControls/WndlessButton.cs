/*
 * Windowless button that paints an optional image at the left of its client area and its text in
 * the space to the image's right. It draws an inset border while pressed and an outset border
 * while hovered. Changing the image re-runs auto-sizing when AutoSize is on, then repaints. The
 * preferred size is the image and text widths added together, with the taller of the two heights.
 */
using System.Drawing;
using Zenmevio.Client.Utils;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.WndlessControls
{
    /// <summary>
    /// 带图片按钮，按钮画在图片右侧。
    /// </summary>
    public class WndlessButton : WndlessControl
    {
        private Image _image;
        private Color _clrBorderLight;

        public WndlessButton()
        {
            Margin = new Padding(2);
            BorderColor = Color.FromArgb(200, 32, 32, 32);
            BorderColorLight = Color.FromArgb(200, 186, 186, 186);
        }

        public Image Image
        {
            get
            {
                return _image;
            }
            set
            {
                if (_image == value)
                {
                    return;
                }
                _image = value;
                if (AutoSize)
                {
                    // A new image changes PreferredClientSize, so the size is recomputed before
                    // the repaint is requested.
                    DoAutoSize(false);
                }
                Invalidate();
            }
        }

        public Color BorderColorLight
        {
            get
            {
                return _clrBorderLight;
            }
            set
            {
                // The colour is only stored and no repaint is requested, so a change shows at the
                // next paint.
                _clrBorderLight = value;
            }
        }
        
        public override Size PreferredClientSize
        {
            get
            {
                // With a 16×16 image and text measuring 40×14 this gives 56×16; with no image and
                // no text both parts are Size.Empty and the result is 0×0.
                Size szImg = Image == null ? Size.Empty : Image.Size;
                Size szText = string.IsNullOrEmpty(Text) ? Size.Empty :
                    TextRenderer.MeasureText(Text, Font);

                int cx = szImg.Width + szText.Width;
                int cy = szImg.Height;
                if (cy < szText.Height)
                {
                    cy = szText.Height;
                }
                return new Size(cx, cy);
            }
        }

        protected override bool DoInvalidateWhenHover
        {
            get
            {
                // The hover border drawn in OnPaint changes with the hover state, so this reports
                // that hover changes need a repaint.
                return true;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Draw border
            Rectangle rcText = ClientRectangle;
            int x = rcText.Left;
            int y = rcText.Top;
            // Pressed takes precedence over hovered; with neither, no border is drawn at all.
            if (MouseDown)
            {
                DrawHelper.DrawBorder(e.Graphics, Bounds, BorderColor, BorderColorLight, ButtonBorderStyle.Inset);
            }
            else if (MouseHovered)
            {
                DrawHelper.DrawBorder(e.Graphics, Bounds, BorderColor, BorderColorLight, ButtonBorderStyle.Outset);
            }
            // Draw button image
            if (Image != null)
            {
                // Centres the image vertically: a 24-pixel-high client area and a 16-pixel image
                // give y = Top + 4.
                y = (rcText.Height - Image.Height) / 2 + rcText.Top;
                if (Enabled)
                {
                    e.Graphics.DrawImage(Image, x, y, Image.Width, Image.Height);
                }
                else
                {
                    ControlPaint.DrawImageDisabled(e.Graphics, Image, x, y, BackColor);
                }
                // The text area is narrowed to start just after the image, so the text is laid out
                // beside it rather than over it.
                rcText = new Rectangle(rcText.Left + Image.Width, rcText.Top, rcText.Width - Image.Width, rcText.Height);
            }
            // Draw text
            if (Text.Length > 0)
            {
                // EndEllipsis cuts off text too wide for the remaining area with an ellipsis, and
                // VerticalCenter lines it up with the centred image.
                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter;
                if (Enabled)
                {
                    TextRenderer.DrawText(e.Graphics, Text, Font, rcText, ForeColor, flags);
                }
                else
                {
                    TextRenderer.DrawText(e.Graphics, Text, Font, rcText, Color.FromArgb(200, 200, 200), flags);
                }
            }
        }
    }
}
