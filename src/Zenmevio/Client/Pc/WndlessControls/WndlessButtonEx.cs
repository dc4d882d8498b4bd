/*
 * A windowless button that paints an optional image and an optional caption in the same client
 * area. PreferredClientSize sizes the button as if the image and text sat side by side. Changing
 * Image re-runs auto-size when AutoSize is on and then repaints. When IsHoverDownDraw is set,
 * OnPaint first draws an inset border while the mouse is down or an outset border while hovered,
 * using the two border colours. Disabled state swaps in a greyed image and a fixed light-grey
 * caption.
 */
using System.Windows.Forms;
using System.Drawing;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.WndlessControls
{
    /// <summary>
    /// 为了支持可以与文字同时显示，在普通按钮基础上改造
    /// </summary>
    public class WndlessButtonEx : WndlessControl
    {
        private Image _image;
        /// <summary>
        /// Enables the pressed/hover borders drawn at the top of OnPaint; it starts on.
        /// </summary>
        private bool _boolHoverDownDraw = true;
        private Color _clrBorderLight;
        public System.Drawing.Image Image
        {
            get { return _image; }
            set
            {
                // A reference check, so assigning the same Image object causes no resize or
                // repaint.
                if (_image == value)
                {
                    return;
                }
                _image = value;
                if (AutoSize)
                {
                    DoAutoSize(false);
                }
                Invalidate();
            }
        }

        public Color BorderColorLight
        {
            get { return _clrBorderLight; }
            set { _clrBorderLight = value; }
        }

        public bool IsHoverDownDraw
        {
            get { return _boolHoverDownDraw; }
            set { _boolHoverDownDraw = value; }
        }

        public override System.Drawing.Size PreferredClientSize
        {
            get
            {
                // A null image or empty text counts as zero size, so either part can be missing.
                Size imageSize = (Image != null) ? Image.Size : Size.Empty;
                Size textSize = string.IsNullOrEmpty(Text) ? Size.Empty : TextRenderer.MeasureText(Text, Font);
                // Widths add and the height is the larger of the two, e.g. a 16x16 image with
                // 40x13 text gives 56x16.
                int width = imageSize.Width + textSize.Width;
                int height = imageSize.Height;
                if (height < textSize.Height)
                {
                    height = textSize.Height;
                }
                return new Size(width, height);
            }
        }

        /// <summary>
        /// Always true; OnPaint draws a hover border, so the painted output depends on the hover
        /// state.
        /// </summary>
        protected override bool DoInvalidateWhenHover
        {
            get
            {
                return true;
            }
        }

        public WndlessButtonEx()
            : base()
        {
            Margin=new Padding(2);
            // Both border colours use alpha 200, so the border blends a little with what is behind
            // it.
            BorderColor = Color.FromArgb(200,32,32,32);
            BorderColorLight = Color.FromArgb(200,186,186,186);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle rcClient = ClientRectangle;
            int left = rcClient.Left;
            int top = rcClient.Top;
            // Pressed takes priority over hover; with neither, no border is drawn.
            if (IsHoverDownDraw)
            {
                if (MouseDown)
                {
                    DrawHelper.DrawBorder(e.Graphics, this.Bounds, BorderColor, BorderColorLight, ButtonBorderStyle.Inset);
                }
                else if (MouseHovered )
                {
                    DrawHelper.DrawBorder(e.Graphics, this.Bounds, BorderColor, BorderColorLight, ButtonBorderStyle.Outset);
                }
            }
            if (Image != null)
            {
                if (Enabled)
                {
                    // The image is stretched to the whole client rectangle rather than kept at its
                    // own size.
                    e.Graphics.DrawImage(Image, rcClient);
                }
                else
                {
                    // The disabled image is drawn at its own size from the client's top-left
                    // corner.
                    ControlPaint.DrawImageDisabled(e.Graphics, Image, left, top, BackColor);
                }
            }
            // The caption is centred over the same rectangle as the image and cut off with an
            // ellipsis if it does not fit.
            if (Text.Length > 0)
            {
                TextFormatFlags fmt = TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                if (this.Enabled)
                {
                    TextRenderer.DrawText(e.Graphics, Text, Font, rcClient, ForeColor, fmt);
                }
                else
                {
                    // Disabled text uses a fixed light grey instead of ForeColor.
                    TextRenderer.DrawText(e.Graphics, Text, Font, rcClient, Color.FromArgb(200, 200, 200), fmt);
                }
            }
        }
    }
}
