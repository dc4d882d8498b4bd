/*
 * Owner-draws the rows of a listbox_widget whose entries are headicon items or
 * listbox_widget.separator headers, and supplies their heights, row text and tooltips. A row is
 * split into a square icon cell, item_height pixels wide, on the left and a text area filling the
 * rest; stretch_textarea lets the text area start at the left edge instead. Each row is rendered
 * into an offscreen bitmap and then copied to the host, and draw_background paints only the part
 * of the client area below the last row. Every property setter ignores a repeated value and
 * otherwise calls invalidate_hosts so the hosts repaint.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.BizControls
{
    public class headiconlist_drawer: listbox_drawer_base
    {
        bool m_show_focus = true;
        public bool show_focus
        {
            get { return m_show_focus; }
            set 
            {
                if (value == m_show_focus)
                    return;
                m_show_focus = value;
                invalidate_hosts();
            }
        }
        SolidBrush m_background_brush;
        SolidBrush m_selected_brush;
        bool m_stretch_textarea = false;
        public bool stretch_textarea
        {
            get { return m_stretch_textarea; }
            set
            {
                if (value == m_stretch_textarea)
                    return;
                m_stretch_textarea = value;
                invalidate_hosts();
            }
        }
        /// <summary>
        /// The default row height is 26; it is also the width of the icon cell and the text indent.
        /// </summary>
        int m_item_height = 18 + 8;
        public int item_height
        {
            get { return m_item_height; }
            set
            {
                if (value == m_item_height)
                    return;
                // Zero or negative heights are ignored and the old height stays.
                if (0 >= value)
                    return;
                m_item_height = value;
                invalidate_hosts();
            }
        }
        StringAlignment m_stringNoIconAlignment = StringAlignment.Center;
        public StringAlignment noicon_string_alignment
        {
            get { return m_stringNoIconAlignment; }
            set
            {
                if (value == m_stringNoIconAlignment)
                    return;
                m_stringNoIconAlignment = value;
                invalidate_hosts();
            }
        }

        /// <summary>
        /// Unselected rows and the icon cell use the white brush; selected text areas use the
        /// second brush.
        /// </summary>
        public headiconlist_drawer()
        {
            m_background_brush = new SolidBrush(Color.White);
            m_selected_brush = new SolidBrush(Color.FromArgb(unchecked((int)0xffbcedfd)));
        }

        protected void draw_item_rectangle(
            Graphics g,
            Rectangle rect,
            headicon head,
            DrawItemState state
            )
        {
            // The icon cell is painted white only when it is shown, that is, when not stretching
            // and the item has an image.
            if (!m_stretch_textarea && null != head.icon)
                g.FillRectangle(m_background_brush, Rectangle.FromLTRB(rect.Left, rect.Top, rect.Left + m_item_height, rect.Bottom));

            // Here the text area starts at the left edge when stretching is on or there is no
            // image, so the selection highlight covers the whole row in those cases.
            Rectangle rect_text = Rectangle.FromLTRB(
                rect.Left + ((m_stretch_textarea || null == head.icon) ? 0 : m_item_height),
                rect.Top,
                rect.Right,
                rect.Bottom
                );
            // A selected row gets only the highlight; it returns before the white fill.
            if ((DrawItemState.Selected & state) == DrawItemState.Selected)
            {
                g.FillRectangle(m_selected_brush, rect_text);
                return;
            }

            g.FillRectangle(m_background_brush, rect_text);
        }

        protected void draw_item_content(
            Graphics g,
            Rectangle rect,
            headicon head,
            DrawItemState state
            )
        {
            if (null == head)
                return;
            // The image is inset by one pixel from the top, left and bottom. With item_height 26
            // and a row at x 0 it spans x 1 up to 24, leaving two pixels before the text indent.
            if (null != head.icon)
            {
                g.DrawImage(
                    head.icon,
                    Rectangle.FromLTRB(
                        rect.Left + 1,
                        rect.Top + 1,
                        rect.Left + m_item_height - 2,
                        rect.Bottom - 1
                        ));
            }

            // Here text starts at the left edge only when stretching is on and there is no image;
            // in every other case it is indented by item_height.
            Rectangle rect_text = Rectangle.FromLTRB(
                rect.Left + ((m_stretch_textarea && null == head.icon) ? 0 : m_item_height),
                rect.Top,
                rect.Right,
                rect.Bottom
                );

            // Without stretching, text is left-aligned; with stretching, its horizontal alignment
            // comes from noicon_string_alignment. Both keep it on one vertically centred line, cut
            // with an ellipsis, and print '&' as a literal character.
            if (!m_stretch_textarea)
            {
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = StringAlignment.Near;
                    format.LineAlignment = StringAlignment.Center;
                    format.HotkeyPrefix = HotkeyPrefix.None;
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    format.FormatFlags = StringFormatFlags.NoWrap;

                    g.DrawString(
                        head.text,
                        font,
                        new SolidBrush(((DrawItemState.Selected & state) == DrawItemState.Selected) ? Color.Black : Color.Black),
                        rect_text,
                        format
                        );
                }
            }
            else
            {
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = m_stringNoIconAlignment;
                    format.LineAlignment = StringAlignment.Center;
                    format.HotkeyPrefix = HotkeyPrefix.None;
                    format.Trimming = StringTrimming.EllipsisCharacter;
                    format.FormatFlags = StringFormatFlags.NoWrap;

                    g.DrawString(
                        head.text,
                        font,
                        new SolidBrush(((DrawItemState.Selected & state) == DrawItemState.Selected) ? Color.Black : Color.Black),
                        rect_text,
                        format
                        );
                }
            }

            // The focus rectangle is drawn around the text area, not the whole row, and only while
            // show_focus is true.
            if ((DrawItemState.Focus & state) == DrawItemState.Focus && m_show_focus)
                ControlPaint.DrawFocusRectangle(
                g,
                rect_text,
                Color.White,
                Color.Blue
                );
        }
        /// <summary>
        /// A separator is a bold centred name over a white row, with a one-pixel line on the second
        /// row from the bottom, inset five pixels at each side and fading from black to white.
        /// HotkeyPrefix.Show makes an '&amp;' in the name underline the next character.
        /// </summary>
        protected void draw_separator(
            Graphics g,
            Rectangle rect,
            listbox_widget.separator sept
            )
        {
            if (null == sept)
                return;
            g.FillRectangle(m_background_brush, rect);
            using (StringFormat format = new StringFormat())
            {
                format.Alignment = StringAlignment.Center;
                format.LineAlignment = StringAlignment.Center;
                format.HotkeyPrefix = HotkeyPrefix.Show;
                format.Trimming = StringTrimming.EllipsisCharacter;
                format.FormatFlags = StringFormatFlags.NoWrap;
                using (Font font = new Font(this.font, FontStyle.Bold))
                    g.DrawString(
                        sept.name,
                        font,
                        Brushes.Black,
                        rect,
                        format
                        );
                Rectangle rect_ind = Rectangle.FromLTRB(
                    rect.Left + 5,
                    rect.Bottom - 2,
                    rect.Right - 5,
                    rect.Bottom - 1
                    );
                using (LinearGradientBrush brush = new LinearGradientBrush(rect_ind, Color.Black, Color.White, LinearGradientMode.Horizontal))
                    g.FillRectangle(brush, rect_ind);
            }
        }

        public override void draw_host_item(
            listbox_widget host,
            DrawItemEventArgs e
            )
        {
            // The row is drawn at origin 0,0 into a bitmap of the row's size and then copied to
            // the row rectangle in one DrawImage call. An item that is neither a separator nor a
            // headicon leaves the bitmap blank.
            Rectangle rect = host.GetItemRectangle(e.Index);
            using (Bitmap bmp_back = new Bitmap(rect.Width, rect.Height))
            {
                using (Graphics g_back = Graphics.FromImage(bmp_back))
                {
                    object ob_item = host.Items[e.Index];
                    if (ob_item is listbox_widget.separator)
                        draw_separator(g_back, Rectangle.FromLTRB(0, 0, rect.Width, rect.Height), (listbox_widget.separator)ob_item);
                    else if (ob_item is headicon)
                    {
                        draw_item_rectangle(g_back, Rectangle.FromLTRB(0, 0, rect.Width, rect.Height), (headicon)ob_item, e.State);
                        draw_item_content(g_back, Rectangle.FromLTRB(0, 0, rect.Width, rect.Height), (headicon)ob_item, e.State);
                    }
                }
                e.Graphics.DrawImage(bmp_back, rect);
            }
        }
        /// <summary>
        /// Separators are sized from the font, for example 12 + 10 = 22 pixels for a 12-pixel-high
        /// font; every other item uses item_height.
        /// </summary>
        public override void measure_host_item(
            listbox_widget host,
            MeasureItemEventArgs e
            )
        {
            object ob_item = host.Items[e.Index];
            if (ob_item is listbox_widget.separator)
            {
                e.ItemHeight = font.Height + 10;
                return;
            }
            e.ItemHeight = m_item_height;
        }
        /// <summary>
        /// Paints white only where no row is drawn.
        /// </summary>
        public override void draw_background(
            listbox_widget host,
            Graphics g
            )
        {
            if (0 >= host.ClientRectangle.Width || 0 >= host.ClientRectangle.Height)
                return;
            // If the last row reaches the client bottom, there is nothing left to paint. Otherwise
            // g is clipped to the strip from the last row's bottom to the client bottom, so the
            // full-size fill below lands only in that strip; the clip is left on g after return.
            // With no items, the whole client area is filled.
            if (0 < host.Items.Count)
            {
                Rectangle rect = host.GetItemRectangle(host.Items.Count - 1);
                if (rect.Bottom >= host.ClientRectangle.Bottom)
                    return;
                {
                    Rectangle rectx = host.ClientRectangle;
                    g.SetClip(Rectangle.FromLTRB(rectx.Left, rect.Bottom, host.ClientRectangle.Right, host.ClientRectangle.Bottom));
                }
            }
            {
                Rectangle rectx = host.ClientRectangle;
                using (Bitmap bmp_back = new Bitmap(rectx.Width, host.ClientRectangle.Height))
                {
                    using (Graphics g_back = Graphics.FromImage(bmp_back))
                        g_back.FillRectangle(m_background_brush, 0, 0, bmp_back.Width, bmp_back.Height);
                    g.DrawImage(bmp_back, host.ClientRectangle.Location);
                }
            }
        }
        /// <summary>
        /// Only headicon entries have text; any other entry returns false with null.
        /// </summary>
        public override bool get_item_text(
            listbox_widget host,
            int index,
            out string text
            )
        {
            object ob_item = host.Items[index];
            if (!(ob_item is headicon))
            {
                text = null;
                return false;
            }
            headicon head = (headicon)ob_item;
            text = head.text;
            return true;
        }
        /// <summary>
        /// The prompt wins when it is non-empty. Otherwise the text becomes the tooltip only when
        /// its measured width exceeds the client width minus item_height, for example wider than
        /// 174 pixels in a 200-pixel list with item_height 26. The subtraction is made whether or
        /// not the item has an image.
        /// </summary>
        public override bool get_item_tooltip(listbox_widget host, int index, out string tooltip)
        {
            object ob_item = host.Items[index];
            if (!(ob_item is headicon))
            {
                tooltip = null;
                return false;
            }
            headicon head = (headicon)ob_item;
            if (null != head.prompt && 0 < head.prompt.Length)
            {
                tooltip = head.prompt;
                return true;
            }
            if (null != head.text && TextRenderer.MeasureText(head.text, font).Width > host.ClientRectangle.Width - m_item_height)
            {
                tooltip = head.text;
                return true;
            }
            tooltip = null;
            return false;
        }
    }
}
