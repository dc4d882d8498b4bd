/*
 * Draws a three-part gauge from a header, middle and end image, with a percentage bar laid over
 * the tiled middle section. When IsHorz is false the images run left to right; when it is true
 * each image is rotated a quarter turn and the parts are stacked bottom to top. GetLessWidth and
 * GetLessHeight give the smallest box the gauge fits in, and Draw refuses to paint into anything
 * smaller or for a percent outside 0..100. A Draw that passes these checks stores its rectangle in
 * Bound. CalLimitRect centres a strip of minimum thickness inside that rectangle, and HitTest
 * tests points against the same strip.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls
{
    public class grouptree_hotctrl
    {
        /// <summary>
        /// Border colours fill the 3-pixel value bar; line colours paint the one-pixel line drawn
        /// inside it.
        /// </summary>
        private Color m_crBorderBegin = Color.FromArgb(247, 155, 100);
        private Color m_crBorderEnd = Color.FromArgb(195, 45, 56);
        private Color m_crLineBegin = Color.FromArgb(254, 218, 12);
        private Color m_crLineEnd = Color.FromArgb(249, 53, 73);

        public grouptree_hotctrl()
        {
        }

        /// <summary>
        /// Stores the image references as given; Draw disposes only the rotated copies it makes,
        /// never these images.
        /// </summary>
        public grouptree_hotctrl(Image imgHeader, Image imgMiddle, Image imgEnd, bool bHorz)
        {
            m_imgHeader = imgHeader;
            m_imgMiddle = imgMiddle;
            m_imgEnd = imgEnd;
            m_bHorz = bHorz;
        }

        private Image m_imgHeader;
        public Image ImageHeader
        {
            get { return m_imgHeader; }
            set { m_imgHeader = value; }
        }

        private Image m_imgMiddle;
        public Image ImageMiddle
        {
            get { return m_imgMiddle; }
            set { m_imgMiddle = value; }
        }

        private Image m_imgEnd;
        public Image ImageEnd
        {
            get { return m_imgEnd; }
            set { m_imgEnd = value; }
        }

        private bool m_bHorz = false;
        public bool IsHorz
        {
            get { return m_bHorz; }
            set { m_bHorz = value; }
        }

        /// <summary>
        /// When m_bHorz is set the images are rotated, so the thickness is the header height;
        /// otherwise it is the three widths plus 10. Example: header 20x15, middle 30 wide, end 10
        /// wide gives 70 when not horizontal. Returns -1 if any image is missing.
        /// </summary>
        public int GetLessWidth()
        {
            if(m_imgHeader == null || m_imgMiddle == null || m_imgEnd == null)
            {
                return -1;
            }
            if(m_bHorz)
            {
                return m_imgHeader.Height;
            }
            else
            {
                return (m_imgHeader.Width + m_imgMiddle.Width + m_imgEnd.Width + 10);
            }
        }
        
        /// <summary>
        /// Mirror of GetLessWidth: the summed length applies vertically when m_bHorz is set,
        /// otherwise the header height.
        /// </summary>
        public int GetLessHeight()
        {
            if (m_imgHeader == null || m_imgMiddle == null || m_imgEnd == null)
            {
                return -1;
            }
            if (m_bHorz)
            {
                return (m_imgHeader.Width + m_imgMiddle.Width + m_imgEnd.Width + 10);
            }
            else
            {
                return m_imgHeader.Height;
            }
        }

        /// <summary>
        /// Holds the last rectangle given to a Draw call that passed its size and percent checks;
        /// Draw(g) and HitTest read it.
        /// </summary>
        private Rectangle m_CurRect = Rectangle.Empty;
        public Rectangle Bound
        {
            get { return m_CurRect; }
            set { m_CurRect = value; }
        }
        
        /// <summary>
        /// The setter does not check the range; Draw returns false for values outside 0..100.
        /// </summary>
        private int m_nPercent = 0;
        public int Percent
        {
            get { return m_nPercent; }
            set { m_nPercent = value; }
        }

        public bool Draw(Graphics g)
        {
            return Draw(g, m_CurRect, m_nPercent, m_bHorz);
        }

        /// <summary>
        /// Only reports whether the point lies on the gauge strip; no state changes.
        /// </summary>
        public bool OnMouseClick(Point pt)
        {
            return HitTest(pt);
        }

        /// <summary>
        /// CalLimitRect reads IsHorz, which every Draw(g, rc, ...) call overwrites, so hits follow
        /// the orientation of the last draw.
        /// </summary>
        public bool HitTest(Point pt)
        {
            Rectangle rc = CalLimitRect(m_CurRect);
            return rc.Contains(pt);
        }

        public bool Draw(Graphics g, Rectangle rc, int nPercent, bool bHorz)
        {
            // IsHorz is set before the checks so the minimums are computed for the requested
            // orientation; it stays set even when drawing is refused.
            this.IsHorz = bHorz;
            // With a missing image both minimums are -1, so that case is rejected explicitly before
            // the size check.
            if(GetLessWidth() < 0 || GetLessWidth() > rc.Width || GetLessHeight() > rc.Height)
            {
                // draw nothing
                return false;
            }
            if(nPercent < 0 || nPercent > 100)
            {
                return false;
            }
            // Bound is updated only after both checks pass, so a refused draw keeps the previous
            // hit area.
            m_CurRect = rc;
            Rectangle rcDraw = CalLimitRect(rc);
            if (bHorz)
            {
                // Each rotation makes a new bitmap; all three are disposed after the middle
                // section is painted.
                Bitmap imgNewHeader = RotateImage270(m_imgHeader);
                Bitmap imgNewMiddle = RotateImage270(m_imgMiddle);
                Bitmap imgNewEnd = RotateImage270(m_imgEnd);
                
                // Header sits at the bottom and end at the top; the rotated heights are the
                // original image widths, and the middle fills the gap between them.
                Rectangle rcButton = Rectangle.FromLTRB(rcDraw.Left, rcDraw.Bottom - imgNewHeader.Height,
                    rcDraw.Right, rcDraw.Bottom);
                
                Rectangle rcValLess = Rectangle.FromLTRB(rcDraw.Left, rcDraw.Top, rcDraw.Right, rcDraw.Top + imgNewEnd.Height);
                
                Rectangle rcValLessBk = Rectangle.FromLTRB(rcDraw.Left, rcValLess.Bottom, rcDraw.Right, rcButton.Top);
                

                g.DrawImage(imgNewHeader, rcButton);
                g.DrawImage(imgNewEnd, rcValLess);

                
                // The whole middle image is the tile; TileFlipY mirrors every other tile
                // vertically.
                Rectangle rcMidSrc = new Rectangle(0, 0, imgNewMiddle.Width, imgNewMiddle.Height);
                // The middle is built in an off-screen bitmap the size of its slot, so the tick
                // marks are drawn in local coordinates before one blit.
                using (Bitmap bmpMiddle = new Bitmap(rcValLessBk.Width, rcValLessBk.Height))
                {
                    using (Graphics gNew = Graphics.FromImage(bmpMiddle))
                    {
                        gNew.Clear(Color.Transparent);
                        Rectangle rcNew = new Rectangle(0, 0, rcValLessBk.Width, rcValLessBk.Height);
                        using (TextureBrush tbScroll = new TextureBrush(imgNewMiddle, WrapMode.TileFlipY, rcMidSrc))
                        {
                            gNew.FillRectangle(tbScroll, rcNew);
                        }

                        //draw line that like small stair
                        float fSpace = (rcNew.Height + 3) / 7f;
                        // Ticks appear only when spacing exceeds 2 px, i.e. a section taller than
                        // 11 px. For height 39 the spacing is 6 and the eight ticks sit at y = 43,
                        // 37, ... 1, counted up from the bottom.
                        if (fSpace > 2)
                        {
                            using (Pen pen = new Pen(Color.LightGray))
                            {
                                for (int i = 0; i <= 7; i++)
                                {
                                    float fY = rcNew.Height - i * fSpace + 4;
                                    gNew.DrawLine(pen, rcNew.Left + 6, fY, rcNew.Left + 8, fY);
                                }
                            }
                        }
                    }

                    g.DrawImage(bmpMiddle, rcValLessBk);
                }

                // Only the rotated copies are disposed here; the stored images are left alone.
                imgNewHeader.Dispose();
                imgNewMiddle.Dispose();
                imgNewEnd.Dispose();

                //fill value
                int nHeight = rcValLessBk.Height + 3;//adjust location of single line
                // Example: a middle section 97 px tall gives nHeight 100, so 40 percent fills 40
                // px; nothing is drawn unless more than 1 px results.
                int nDraw = (int)((float)nHeight * nPercent / 100);
                if (nDraw > 1)
                {
                    // The middle rectangle is reused as the bar: 3 px wide, 6 px in from the left,
                    // with its bottom moved 3 px below the middle section so that 100 percent
                    // spans the extra 3 px added to nHeight.
                    rcValLessBk.Width = 3;
                    rcValLessBk.Location = new Point(rcValLessBk.Left + 6, rcValLessBk.Bottom - nDraw + 3);
                    rcValLessBk.Height = nDraw;
                    // Angle 270 runs the gradient along the bar's vertical axis.
                    using (LinearGradientBrush gbrush = new LinearGradientBrush(rcValLessBk, m_crBorderBegin,
                        m_crBorderEnd, 270))
                    {
                        g.FillRectangle(gbrush, rcValLessBk);
                    }
                    using (LinearGradientBrush gbrush = new LinearGradientBrush(rcValLessBk, m_crLineBegin,
                        m_crLineEnd, 270))
                    {
                        using (Pen PenNew = new Pen(gbrush))
                        {
                            // One-pixel line down the bar, one pixel in from its left edge.
                            g.DrawLine(PenNew, rcValLessBk.Left + 1, rcValLessBk.Top + 1, rcValLessBk.Left + 1, rcValLessBk.Bottom);
                        }
                    }
                }
            }
            else
            {
                // Header at the left, end at the right, middle between them; all take the full
                // height of the centred strip, which is the header height.
                Rectangle rcButton = Rectangle.FromLTRB(rcDraw.Left, rcDraw.Top,
                    rcDraw.Left + m_imgHeader.Width, rcDraw.Bottom);

                Rectangle rcValLess = Rectangle.FromLTRB(rcDraw.Right - m_imgEnd.Width, rcDraw.Top, rcDraw.Right, rcDraw.Bottom);

                Rectangle rcValLessBk = Rectangle.FromLTRB(rcButton.Right, rcDraw.Top, rcValLess.Left, rcDraw.Bottom);


                g.DrawImage(m_imgHeader, rcButton);
                g.DrawImage(m_imgEnd, rcValLess);


                Rectangle rcMidSrc = new Rectangle(0, 0, m_imgMiddle.Width, m_imgMiddle.Height);
                using (Bitmap bmpMiddle = new Bitmap(rcValLessBk.Width, rcValLessBk.Height))
                {
                    using (Graphics gNew = Graphics.FromImage(bmpMiddle))
                    {
                        gNew.Clear(Color.Transparent);

                        Rectangle rcNew = new Rectangle(0, 0, rcValLessBk.Width, rcValLessBk.Height);
                        // Plain tiling here, unlike the flipped tiling used for the rotated case.
                        using (TextureBrush tbScroll = new TextureBrush(m_imgMiddle, WrapMode.Tile, rcMidSrc))
                        {
                            gNew.FillRectangle(tbScroll, rcNew);
                        }

                        //draw line that like small stair
                        float fSpace = (rcNew.Width + 3) / 7f;
                        // Same tick rule measured on width; for width 39 the ticks fall at x = -4,
                        // 2, ... 38.
                        if (fSpace > 2)
                        {
                            using (Pen pen = new Pen(Color.LightGray))
                            {
                                for (int i = 0; i <= 7; i++)
                                {
                                    float fX = i * fSpace - 4;
                                    gNew.DrawLine(pen, fX, rcNew.Top + 6, fX, rcNew.Top + 8);
                                }
                            }
                        }
                    }

                    g.DrawImage(bmpMiddle, rcValLessBk);
                }

                // Example: a middle section 57 px wide gives nTotal 60, so 50 percent draws a 30
                // px bar.
                int nTotal = rcValLessBk.Width + 3;//adjust location of single line
                int nDraw = (int)((float)nTotal * nPercent / 100);
                if (nDraw > 1)
                {
                    // Bar is 3 px high and 6 px below the top, starting 3 px left of the middle
                    // section so it overlaps the header.
                    rcValLessBk.Height = 3;
                    rcValLessBk.Location = new Point(rcValLessBk.Left - 3, rcValLessBk.Top + 6);
                    rcValLessBk.Width = nDraw;
                    // The 20-degree angle tilts the border gradient slightly; the inner line uses
                    // a straight horizontal gradient.
                    using (LinearGradientBrush gbrush = new LinearGradientBrush(rcValLessBk, m_crBorderBegin,
                        m_crBorderEnd, 20))
                    {
                        g.FillRectangle(gbrush, rcValLessBk);
                    }
                    using (LinearGradientBrush gbrush = new LinearGradientBrush(rcValLessBk, m_crLineBegin,
                        m_crLineEnd, 0f))
                    {
                        using (Pen PenNew = new Pen(gbrush))
                        {
                            g.DrawLine(PenNew, rcValLessBk.Left, rcValLessBk.Top + 1, rcValLessBk.Right - 1, rcValLessBk.Top + 1);
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Keeps the full length along the gauge axis and centres a strip of minimum thickness
        /// across it. Example: rc 100x40, not horizontal, minimum height 15 gives a 100x15 strip
        /// starting 12 px down. With a missing image the thickness is -1.
        /// </summary>
        private Rectangle CalLimitRect(Rectangle rc)
        {
            Rectangle rcDraw = new Rectangle();
            
            if(IsHorz)
            {
                rcDraw.Width = GetLessWidth();
                rcDraw.Height = rc.Height;
            }
            else
            {
                rcDraw.Width = rc.Width;
                rcDraw.Height = GetLessHeight();
            }
            rcDraw.Location = new Point(rc.Left + (rc.Width - rcDraw.Width) / 2, rc.Top + (rc.Height - rcDraw.Height) / 2);
            return rcDraw;
        }

        /// <summary>
        /// Draws through three destination points, so the original top edge becomes the left edge,
        /// running upward, and width and height swap. The caller owns and must dispose the returned
        /// bitmap.
        /// </summary>
        private Bitmap RotateImage270(Image image)
        {
            int nWidth = image.Width;
            int nHeight = image.Height;
            int nNewWidth = nHeight;
            int nNewHeight = nWidth;
            Bitmap bmpNew = new Bitmap(nNewWidth, nNewHeight);
            using (Graphics graphics = Graphics.FromImage(bmpNew))
            {
                 Point[] points = {
                new Point(0, nNewHeight), // destination for upper-left point of original
                new Point(0, 0), // destination for upper-right point of original
                new Point(nNewWidth, nNewHeight), // destination for lower-left point of original
            };

                graphics.DrawImage(image, points);
            }
            return bmpNew;
        }
    }
}
