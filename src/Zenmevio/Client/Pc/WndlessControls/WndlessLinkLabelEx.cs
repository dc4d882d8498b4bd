/*
 * A link label that can paint a mixed row of text pieces and images taken from DrawItems. While
 * that list is empty it behaves as the base link label. Otherwise OnPaint lays the pieces out from
 * left to right with the link font and ForeColor, sets the control's width to the total, and
 * underlines the row in white while hovered. Mouse enter and leave force a repaint so the
 * underline follows the hover state.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.WndlessControls
{
    public class WndlessLinkLabelEx : WndlessLinkLabel
    {
        List<object> _OutputList = null;

        public WndlessLinkLabelEx():base()
        {
            _OutputList = new List<object>();
        }

        /// <summary>
        /// Only paints text.
        /// </summary>
        public void OnlyPaintText(Graphics g,Font font,Brush brush,RectangleF layoutRectangle,StringFormat format)
        {
            // With no items, the given font, brush, rectangle and format are used for a plain
            // DrawString. With items, those arguments are not used, and the pieces are drawn at
            // the control's Left/Top.
            if (_OutputList.Count < 1)
            {
                g.DrawString(Text, font, brush, layoutRectangle, format);
                return;
            }

            TextFormatFlags textFlags = this.TextFormat;
            // Drawing starts one pixel left of the control's Left, and each piece advances the pen
            // by its measured width.
            int left = -1;
            foreach (object part in _OutputList)
            {
                if (part is string)
                {
                    string text = part as string;
                    Size sizeText = TextRenderer.MeasureText(text, this._linkFont);
                    // Each text piece is measured with the link font and drawn at the current x on
                    // the control's top edge.
                    TextRenderer.DrawText(g, text, this._linkFont, new Point(left + this.Left, this.Top), this.ForeColor, textFlags);
                    left += sizeText.Width;
                }
                else if (part is Image)
                {
                    Image img = part as Image;
                    g.DrawImage(img, new Point(left + this.Left, this.Top));
                    left += img.Width;
                }
            }

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (_OutputList.Count < 1)
            {
                base.OnPaint(e);
                return;
            }

            TextFormatFlags format = this.TextFormat;
            // Example: a text piece 20 wide followed by a 16-pixel image puts the text at Left-1
            // and the image at Left+19, and ends with left = 35. Items that are neither strings
            // nor Images are skipped.
            int left = -1;
            foreach (object part in _OutputList)
            {
                if (part is string)
                {
                    string text = part as string;
                    Size sizeText = TextRenderer.MeasureText(text, this._linkFont);
                    TextRenderer.DrawText(e.Graphics, text, this._linkFont, new Rectangle(new Point(left + this.Left, this.Top), this.Size),
                        this.ForeColor, format);
                    left += sizeText.Width;
                }
                else if (part is Image)
                {
                    Image img = part as Image;
                    e.Graphics.DrawImage(img, new Point(left + this.Left, this.Top));
                    left += img.Width;
                }
            }
            // The control's width is set to the total advance during painting, so adding items
            // changes the control's size the next time it paints.
            this.Width = left;
            if (this.MouseHovered)
            {
                // The underline runs along the bottom pixel row from Left to the end of the last
                // piece.
                e.Graphics.DrawLine(new Pen(Color.White, 1), new Point(this.Left, this.Bottom - 1), new Point(left + this.Left, this.Bottom - 1));            
            }
          
        }
        /// <summary>
        /// The live list itself is returned; callers fill it with strings and Images and then
        /// invalidate to see them.
        /// </summary>
        public List<object> DrawItems
        {
            get
            {
                return _OutputList;
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            // Repaints on enter and leave without depending on DoInvalidateWhenHover, so the hover
            // underline appears and disappears.
            this.Invalidate();
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            this.Invalidate();
        }


    }
}
