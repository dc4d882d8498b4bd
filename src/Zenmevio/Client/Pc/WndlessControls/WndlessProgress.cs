/*
 * A windowless progress bar that paints a rounded track and a narrower rounded fill scaled by Pos
 * within RangeMin..RangeMax. Each part is filled from a tiled image when one is set, otherwise
 * with a three-stop vertical gradient from its colour properties. Every setter ignores unchanged
 * values and repaints. The colour setters repaint only when no image overrides those colours.
 * Images given to the control are disposed in Dispose, so the control owns them after assignment.
 */
using System.Windows.Forms;
using System.Drawing;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.WndlessControls
{
    internal class WndlessProgress : WndlessControl
    {
        /// <summary>
        /// The range defaults to 0..100, with Pos at 0, so a new bar shows an empty track.
        /// </summary>
        private int m_nRangeMax=100;
        private int m_nRangeMin;
        private int m_nPos;
        private Image m_BkgImg;
        private Image m_ForeImg;
        private Color m_BkgColor1 = Color.FromArgb(103, 122, 136);
        private Color m_BkgColor2 = Color.FromArgb(137, 158, 173);
        private Color m_BkgColor3 = Color.FromArgb(119, 118, 153);

        private Color m_ForeColor1 = Color.FromArgb(204, 255, 200);
        private Color m_ForeColor2 = Color.FromArgb(134, 195, 1);
        private Color m_ForeColor3 = Color.FromArgb(189, 255, 61);

        public WndlessProgress()
            : base()
        {
            TooltipShowAlways = true;
        }
        /// <summary>
        /// Disposes whichever of the two images were set.
        /// </summary>
        public override void Dispose()
        {
            if (m_BkgImg != null)
            {
                m_BkgImg.Dispose();
            }
            if (m_ForeImg != null)
            {
                m_ForeImg.Dispose();
            }
        }
        #region Property

        public int RangeMax
        {
            get { return m_nRangeMax; }
            set
            {
                if (m_nRangeMax == value)
                {
                    return;
                }
                m_nRangeMax = value;
                Invalidate();
            }
        }

        public int RangeMin
        {
            get { return m_nRangeMin; }
            set
            {
                if (m_nRangeMin == value)
                {
                    return;
                }
                m_nRangeMin = value;
                Invalidate();
            }
        }

        public int Pos
        {
            get { return m_nPos; }
            set
            {
                if (m_nPos == value)
                {
                    return;
                }
                m_nPos = value;
                Invalidate();
            }
        }

        public Image BkgImage
        {
            get { return m_BkgImg; }
            set
            {
                if (m_BkgImg == value)
                {
                    return;
                }
                m_BkgImg = value;
                Invalidate();
            }
        }

        public Image ForeImage
        {
            get { return m_ForeImg; }
            set
            {
                if (m_ForeImg == value)
                {
                    return;
                }
                m_ForeImg = value;
                Invalidate();
            }
        }

        public Color BkgColor1
        {
            get { return m_BkgColor1; }
            set
            {
                if (m_BkgColor1 == value)
                {
                    return;
                }
                m_BkgColor1 = value;
                // Background colours are used only when there is no background image, so a change
                // needs a repaint only in that case; the other five colour setters follow the same
                // rule.
                if (m_BkgImg == null)
                {
                    Invalidate();
                }
            }
        }

        public Color BkgColor2
        {
            get { return m_BkgColor2; }
            set
            {
                if (m_BkgColor2 == value)
                {
                    return;
                }
                m_BkgColor2 = value;
                if (m_BkgImg == null)
                {
                    Invalidate();
                }
            }
        }

        public Color BkgColor3
        {
            get { return m_BkgColor3; }
            set
            {
                if (m_BkgColor3 == value)
                {
                    return;
                }
                m_BkgColor3 = value;
                if (m_BkgImg == null)
                {
                    Invalidate();
                }
            }
        }

        public Color ForeColor1
        {
            get { return m_ForeColor1; }
            set
            {
                if (m_ForeColor1 == value)
                {
                    return;
                }
                m_ForeColor1 = value;
                if (m_ForeImg == null)
                {
                    Invalidate();
                }
            }
        }

        public Color ForeColor2
        {
            get { return m_ForeColor2; }
            set
            {
                if (m_ForeColor2 == value)
                {
                    return;
                }
                m_ForeColor2 = value;
                if (m_ForeImg == null)
                {
                    Invalidate();
                }
            }
        }

        public Color ForeColor3
        {
            get { return m_ForeColor3; }
            set
            {
                if (m_ForeColor3 == value)
                {
                    return;
                }
                m_ForeColor3 = value;
                if (m_ForeImg == null)
                {
                    Invalidate();
                }
            }
        }
        #endregion

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics gp = e.Graphics;
            System.Drawing.Drawing2D.SmoothingMode smoothingMode = gp.SmoothingMode;
            // The caller's smoothing mode is saved here and restored at the end, so the
            // antialiasing used for the rounded paths does not carry over to later painting.
            gp.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            Rectangle bkgR = this.ClientRectangle;
         
            // Track outline over the whole client area with corner radius 8.
            System.Drawing.Drawing2D.GraphicsPath path = DrawHelper.CreateRoundRectPath(bkgR, 8);

            if (BkgImage != null)
            {
                // The image is tiled into a bitmap the size of the track, and that bitmap becomes
                // the texture for filling the rounded path.
                using (Bitmap bkgImg = new Bitmap(bkgR.Width, bkgR.Height))
                {
                    using (Graphics bkgGp = Graphics.FromImage(bkgImg))
                    {
                        using (TextureBrush bkgBr = new TextureBrush(BkgImage))
                        {
                            bkgGp.FillRectangle(bkgBr, new Rectangle(0, 0, bkgR.Width, bkgR.Height));
                        }
                    }
                    using (TextureBrush br = new TextureBrush(bkgImg))
                    {
                        gp.FillPath(br, path);
                    }
                }
            }
            else
            {
                // Angle 90 makes the gradient run top to bottom, with colour stops at 0, 0.6 and 1
                // of the height.
                using (System.Drawing.Drawing2D.LinearGradientBrush br = new System.Drawing.Drawing2D.LinearGradientBrush(bkgR, BkgColor1, BkgColor2, 90))
                {
                    System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend();
                    blend.Colors = new Color[] { BkgColor1, BkgColor2, BkgColor3 };
                    blend.Positions = new float[] { 0, 0.6f, 1.0f };
                    br.InterpolationColors = blend;
                    gp.FillPath(br, path);
                }
            }
            // Fill width is proportional to the position, e.g. width 200, range 0..100, Pos 25
            // gives 200*25/100 = 50.
            bkgR.Width = (int) (bkgR.Width*(float)(m_nPos-m_nRangeMin)/(float)(m_nRangeMax-m_nRangeMin));
            // Shrinks the fill by 2 pixels on every side so the track shows around it; the
            // 50-pixel example becomes 46 wide, starting 2 pixels in.
            bkgR.Inflate(-2, -2);
            // Any progress above RangeMin is shown at least 2 pixels wide so it stays visible. At
            // Pos equal to RangeMin the width goes negative and nothing is filled.
            if (m_nPos - m_nRangeMin > 0 && bkgR.Width < 2)
            {
                bkgR.Width = 2;
            }
            path.Reset();
            path = DrawHelper.CreateRoundRectPath(bkgR, 4);
            // Only a fill at least 2 pixels wide is painted, with corner radius 4 and gradient
            // stops at 0, 0.5 and 1.
            if (bkgR.Width >= 2)
            {
                if (ForeImage != null)
                {
                    using (Bitmap bkgImg = new Bitmap(bkgR.Width, bkgR.Height))
                    {
                        using (Graphics bkgGp = Graphics.FromImage(bkgImg))
                        {
                            using (TextureBrush bkgBr = new TextureBrush(ForeImage))
                            {
                                bkgGp.FillRectangle(bkgBr, new Rectangle(0, 0, bkgR.Width, bkgR.Height));
                            }
                        }
                        using (TextureBrush br = new TextureBrush(bkgImg))
                        {
                            gp.FillPath(br, path);
                        }
                    }
                }
                else
                {
                    using (System.Drawing.Drawing2D.LinearGradientBrush br = new System.Drawing.Drawing2D.LinearGradientBrush(bkgR, ForeColor1, ForeColor2, 90))
                    {
                        System.Drawing.Drawing2D.ColorBlend blend = new System.Drawing.Drawing2D.ColorBlend();
                        blend.Colors = new Color[] { ForeColor1, ForeColor2, ForeColor3 };
                        blend.Positions = new float[] { 0, 0.5f, 1.0f };
                        br.InterpolationColors = blend;
                        gp.FillPath(br, path);
                    }
                }
            }
            // The saved smoothing mode is put back before the path is released.
            gp.SmoothingMode = smoothingMode;
            path.Dispose();
        }
    }
}
