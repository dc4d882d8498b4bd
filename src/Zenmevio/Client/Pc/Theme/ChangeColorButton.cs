/*
 * A Windows Forms button that paints its own face instead of calling the base painting. Mouse
 * handlers record a hover/pushed/normal state and invalidate. OnPaint reads that state, with
 * keyboard focus forcing the pushed look, to draw a translucent tinted background and border. It
 * then draws either ButtonImage or, when there is none, a colour swatch of ShowColor.
 * DrawColorButton shades that swatch with horizontal gradients built from HSL-adjusted variants of
 * the colour.
 */
using System;
using System.Windows.Forms;

using System.Drawing;
using System.Drawing.Drawing2D;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.Theme
{
    public class ChangeColorButton : Button
    {
        public enum State { Normal, Hover, Pushed }

        /// <summary>
        /// Current visual state, written by the mouse handlers and MyState and read only when
        /// painting.
        /// </summary>
        private State _State;
        private Image _ButtonImage;
        /// <summary>
        /// Each colour and image setter stores the value unconditionally but repaints only once the
        /// handle exists and the control is not being disposed; before that, the first paint picks
        /// the value up.
        /// </summary>
        public Image ButtonImage
        {
            get { return _ButtonImage; }
            set
            {
                _ButtonImage = value;
                if (!this.Created || this.Disposing) return;
                this.Invalidate();
            }
        }

        private Color _Color = SystemColors.Control;
        private ToolTip _ToolTip = new ToolTip();
        public Color ShowColor
        {
            get { return _Color; }
            set
            {
                _Color = value;
                if (!this.Created || this.Disposing) return;
                this.Invalidate();
            }
        }

        private Color _HoverColor = Color.SkyBlue;
        public Color HoverColor
        {
            get { return _HoverColor; }
            set
            {
                _HoverColor = value;
                if (!this.Created || this.Disposing) return;
                this.Invalidate();
            }
        }

        private Color _NormalColor = Color.LightGray;
        public Color NormalColor
        {
            get { return _NormalColor; }
            set
            {
                _NormalColor = value;
                if (!this.Created || this.Disposing) return;
                this.Invalidate();
            }
        }

        private Color _PushedColor = Color.LightCoral;
        public Color PushedColor
        {
            get { return _PushedColor; }
            set
            {
                _PushedColor = value;
                if (!this.Created || this.Disposing) return;
                this.Invalidate();
            }
        }

        private string _tipText = null;
        /// <summary>
        /// Setting this does not touch the tooltip directly; OnPaint re-applies it on every
        /// repaint.
        /// </summary>
        public string TipText { get => _tipText; set => _tipText = value; }

        public ChangeColorButton()
        {
            _State = State.Normal;
            // Double buffering avoids flicker because OnPaint layers a background, a translucent
            // fill, a border and gradients on each repaint.
            this.DoubleBuffered = true;
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);

            _ToolTip.SetToolTip(this, TipText);
            // Set up the ToolTip text for the Button
            _ToolTip.ShowAlways = false;
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (_ToolTip != null))
            {
                _ToolTip.Dispose();
                _ToolTip = null;
            }
            base.Dispose(disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Re-applied on each paint so a TipText assigned after construction reaches the
            // tooltip.
            _ToolTip.SetToolTip(this, TipText);
            // Only the background is painted from the base class, so the stock button face never
            // appears under the custom drawing.
            OnPaintBackground(e);

            Graphics g = e.Graphics;

            Color color = System.Drawing.Color.FromArgb(255, ShowColor);
            Color fadedColor = System.Drawing.Color.FromArgb(80, ShowColor);
            Color faintColor = System.Drawing.Color.FromArgb(20, ShowColor);

            using (Pen p = new Pen(_NormalColor))
            using (LinearGradientBrush lgb =
            new LinearGradientBrush(ClientRectangle, color, fadedColor, 270.0f))
            using (Pen p1 = new Pen(_PushedColor))
            using (Pen p2 = new Pen(_HoverColor))
            {

            #region button backgrounds
            int tState = (int)_State;
            // A focused button is drawn as pushed regardless of the mouse state.
            if (this.Focused)
            {
                tState = (int)State.Pushed;
            }
            // Hover fills with PushedColor at alpha 100 and outlines with PushedColor; the Pushed
            // branch below uses HoverColor the same way. Normal draws neither fill nor border.
            if (tState == (int)State.Hover)
            {
                Color c = Color.FromArgb(100, _PushedColor);
                using (System.Drawing.Brush b = new System.Drawing.SolidBrush(c))
                {
                    g.FillRectangle(b, this.ClientRectangle);
                }
                // Width and height are reduced by 1 because DrawRectangle covers one pixel past
                // its size, which would clip the right and bottom edges.
                g.DrawRectangle(p1,
                    new Rectangle(ClientRectangle.Left, ClientRectangle.Top,
                    ClientRectangle.Width - 1, ClientRectangle.Height - 1));
            }
            else if (tState == (int)State.Pushed)
            {
                Color c = Color.FromArgb(100, _HoverColor);
                using (System.Drawing.Brush b = new System.Drawing.SolidBrush(c))
                {
                    g.FillRectangle(b, this.ClientRectangle);
                }
                g.DrawRectangle(p2,
                    new Rectangle(ClientRectangle.Left, ClientRectangle.Top,
                    ClientRectangle.Width - 1, ClientRectangle.Height - 1));
            }
            #endregion

            Rectangle rcTemp = this.ClientRectangle;
            // Content is inset 3 pixels on every side so the state border stays visible; a 30×30
            // client area gives (3,3,24,24).
            rcTemp.Inflate(-3, -3);

            if (ButtonImage != null)
            {
                // The image is stretched to fill the inset rectangle, not drawn at its own size.
                g.DrawImage(ButtonImage, rcTemp);
            }
            else
            {
               color = Color.FromArgb(255, ShowColor);
               DrawColorButton(g, rcTemp, color);
            }

    }
        }
        /// <summary>
        /// Assigning this does not invalidate, so the new state shows only on the next repaint.
        /// </summary>
        public State MyState { get => _State; set => _State = value; }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Pressing the mouse forces Pushed even though the pointer is already hovering.
            _State = State.Pushed;
            Invalidate();
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            _State = State.Hover;
            Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Hides any visible tooltip and returns to Normal when the pointer leaves.
            _ToolTip.Hide(this);
            _State = State.Normal;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // While Pushed, releasing the button leaves the state alone; otherwise the state
            // becomes Hover or Normal depending on whether the release point lies inside the
            // client area.
            if (_State == State.Pushed)
                return;
            if (this.ClientRectangle.Contains(e.X, e.Y))
            {
                _State = State.Hover;
            }
            else
            {
                _State = State.Normal;
            }
            Invalidate();
        }

        /// <summary>
        /// Splits the swatch into a top band and a bottom band, each halved into left and right
        /// parts. Continuing the 24×24 example, rcTemp1 is (3,3,23,23), the top band is (4,4,22,8)
        /// and the bottom band is (4,12,22,13).
        /// </summary>
        public void DrawColorButton(Graphics g, Rectangle rcTemp, Color color)
        {
            Rectangle rcTemp1 = new Rectangle(rcTemp.Left, rcTemp.Top,
                rcTemp.Width - 1, rcTemp.Height - 1);
            using (Pen pen = new Pen(color))
            {
                g.DrawRectangle(pen, rcTemp1);
            }

            Rectangle showTopRc = new Rectangle(rcTemp1.Left + 1, rcTemp1.Top + 1,
                rcTemp1.Width - 1, rcTemp1.Height / 2 - 3);

            Rectangle showButtomRc = new Rectangle(showTopRc.Left, showTopRc.Bottom,
                showTopRc.Width, rcTemp1.Height - 2 - showTopRc.Height);

            // draw line
            Rectangle lineLeftRc = showTopRc;
            // The left half gets the extra pixel: 22/2+1 gives 12, leaving 10 for the right half
            // starting at x=16.
            lineLeftRc.Width /= 2;
            lineLeftRc.Width += 1;

            Rectangle lineRightRc = showTopRc;
            lineRightRc.Location = new
                Point(lineLeftRc.Right, lineLeftRc.Top);
            lineRightRc.Width = showTopRc.Width - lineLeftRc.Width;

            Rectangle leftRect = showButtomRc;
            leftRect.Width /= 2;
            leftRect.Width += 1;

            Rectangle rightRect = showButtomRc;
            rightRect.Location = new Point(leftRect.Right, leftRect.Top);
            rightRect.Width = showButtomRc.Width - leftRect.Width;

            RGB src = new RGB(color);
            var hsl = new HSL();
            Zenmevio.Client.Utils.ColorConverter.RGB2HSL(src, hsl);

            // The saturation boost is a third of the remaining headroom, capped at 0.1. S=0.5
            // gives 0.167, capped to 0.1; S=0.8 gives about 0.067. This keeps saturation from
            // passing 1 when the input is in range.
            double SaturationV = (1 - hsl.Saturation) / 3;
            if (SaturationV > 0.1)
                SaturationV = 0.1;

            var halfHsl = new HSL(hsl.Hue, hsl.Saturation, hsl.Luminance);
            halfHsl.Saturation += SaturationV;

            // Luminance is clamped at 1 rather than being allowed to overflow.
            if (halfHsl.Luminance + 0.1 > 1)
                halfHsl.Luminance = 1;
            else
                halfHsl.Luminance += 0.1;
            // src serves as the output buffer for every conversion, so each derived colour is read
            // straight after its conversion, before the next one overwrites it.
            Zenmevio.Client.Utils.ColorConverter.HSL2RGB(halfHsl, src);
            Color halfLum1 = src.Color;

            // halfLum2 builds on halfLum1's luminance, making it 0.03 brighter still.
            if (halfHsl.Luminance + 0.03 > 1)
                halfHsl.Luminance = 1;
            else
                halfHsl.Luminance += 0.03;
            Zenmevio.Client.Utils.ColorConverter.HSL2RGB(halfHsl, src);
            Color halfLum2 = src.Color;

            // halfLum3 keeps the original luminance and only boosts saturation.
            var halfHsl1 = new HSL(hsl.Hue, hsl.Saturation, hsl.Luminance);
            halfHsl1.Saturation += SaturationV;
            Zenmevio.Client.Utils.ColorConverter.HSL2RGB(halfHsl1, src);
            Color halfLum3 = src.Color;

            // Bottom band runs from the base colour to the lighter halfLum1 at the centre and
            // back, giving a left-right symmetric highlight.
            using (LinearGradientBrush lgb =
                new LinearGradientBrush(leftRect, color, halfLum1, 0f))
            {
                g.FillRectangle(lgb, leftRect);
            }
            using (LinearGradientBrush lgb1 =
                new LinearGradientBrush(rightRect, halfLum1, color, 0f))
            {
                g.FillRectangle(lgb1, rightRect);
            }

            // Top band mirrors the same pattern, going from halfLum3 to the brighter halfLum2 in
            // the middle.
            using (LinearGradientBrush lgb2 =
                new LinearGradientBrush(lineLeftRc, halfLum3, halfLum2, 0f))
            {
                g.FillRectangle(lgb2, lineLeftRc);
            }

            using (LinearGradientBrush lgb = new LinearGradientBrush(lineRightRc,
                halfLum2, halfLum3, 0f))
            {
                g.FillRectangle(lgb, lineRightRc);
            }

            // A one-pixel line just above the swatch's bottom edge fades from the base colour to
            // white at the centre and back out.
            using (LinearGradientBrush lgb2 =
                new LinearGradientBrush(lineLeftRc, color, Color.White, 0f))
            using (Pen p1 = new Pen(lgb2))
            {
                g.DrawLine(p1, lineLeftRc.Left, rcTemp1.Bottom - 1,
                    lineLeftRc.Right, rcTemp1.Bottom - 1);
            }

            using (LinearGradientBrush lgb1 = new LinearGradientBrush(lineRightRc,
                Color.White, color, 0f))
            using (Pen p1 = new Pen(lgb1))
            {
                g.DrawLine(p1, lineRightRc.Left, rcTemp1.Bottom - 1, lineRightRc.Right - 1, rcTemp1.Bottom - 1);
            }
        }
    }
}
