/*
 * Paints buddy lists inside listbox_widget hosts. A buddylistbox_item row gets its icon in a left
 * square as wide as the row is tall, its name in the upper half of the remaining width and its
 * personal message in the lower half. A separator item gets a bold centred caption over a fading
 * underline. Each item, and the empty area below the last item, is drawn into an off-screen bitmap
 * and copied to the host in one step. The colour, height and padding setters repaint every
 * registered host. The drawer also decides item heights and which rows get a tooltip.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Resource;
namespace Zenmevio.Client.Pc.BizControls
{
    public class buddylist_drawer<t_item_context> : listbox_drawer_base
    {
        /// <summary>
        /// Fills the icon square, unselected rows, separators and the empty area below the items.
        /// </summary>
        private SolidBrush m_background_brush = new SolidBrush(Color.White);
        public Color background_color
        {
            get
            {
                return m_background_brush.Color;
            }
            set
            {
                m_background_brush.Color = value;
                invalidate_hosts();
            }
        }
        /// <summary>
        /// Fills only the text part of a selected row. The icon square keeps the background colour.
        /// </summary>
        private SolidBrush m_selected_brush = new SolidBrush(Color.FromArgb(255, 49, 106, 197));
        public Color selected_color
        {
            get
            {
                return m_selected_brush.Color;
            }
            set
            {
                m_selected_brush.Color = value;
                invalidate_hosts();
            }
        }


        Color m_clr_name = Color.Black;
        public Color name_color
        {
            get
            {
                return m_clr_name;
            }
            set
            {
                m_clr_name = value;
                invalidate_hosts();
            }
        }
        Color m_clr_selected_name = Color.White;
        public Color selected_name_color
        {
            get
            {
                return m_clr_selected_name;
            }
            set
            {
                m_clr_selected_name = value;
                invalidate_hosts();
            }
        }


        Color m_clr_personal_message = Color.Gray;
        public Color personal_message_color
        {
            get
            {
                return m_clr_personal_message;
            }
            set
            {
                m_clr_personal_message = value;
                invalidate_hosts();
            }
        }
        Color m_clr_selected_personal_message = Color.Gray;
        public Color selected_personal_message_color
        {
            get
            {
                return m_clr_selected_personal_message;
            }
            set
            {
                m_clr_selected_personal_message = value;
                invalidate_hosts();
            }
        }
        /// <summary>
        /// Height of buddy rows, read by measure_host_item. Separators use separatorheight instead.
        /// </summary>
        int m_itemheight = 40;
        public int itemheight
        {
            get
            {
                return m_itemheight;
            }
            set
            {
                m_itemheight = value;
                invalidate_hosts();
            }
        }
        int m_separatorheight = 26;
        public int separatorheight
        {
            get
            {
                return m_separatorheight;
            }
            set
            {
                m_separatorheight = value;
                invalidate_hosts();
            }
        }
        /// <summary>
        /// Inset in pixels of the icon and of the text from the row edges.
        /// </summary>
        int m_padding = 2;
        public int padding
        {
            get
            {
                return m_padding;
            }
            set
            {
                m_padding = value;
                invalidate_hosts();
            }
        }


        /// <summary>
        /// Splits the row at x = Left + Height. The square to the left is always background; the
        /// rest is the selection colour when the state has the Selected flag. A 200 by 40 row
        /// splits at x 40.
        /// </summary>
        protected void draw_item_rectangle(Graphics g, Rectangle rect, DrawItemState state)
        {
            g.FillRectangle(m_background_brush,
                Rectangle.FromLTRB(rect.Left, rect.Top, rect.Left + rect.Height, rect.Bottom));
            if ((DrawItemState.Selected & state) == DrawItemState.Selected)
            {
                g.FillRectangle(m_selected_brush,
                    Rectangle.FromLTRB(rect.Left + rect.Height, rect.Top, rect.Right, rect.Bottom));
            }
            else
            {
                g.FillRectangle(m_background_brush,
                    Rectangle.FromLTRB(rect.Left + rect.Height, rect.Top, rect.Right, rect.Bottom));
            }
        }
        protected void draw_item_image(Graphics g, Rectangle rect,
                                       buddylistbox_item<t_item_context> item, bool fSelected)
        {
            if (null == item)
            {
                return;
            }
            if (null == item.image)
            {
                return;
            }
            // With row height 40 and padding 2, the icon spans 2,2 to 36,38, which is 34 wide and
            // 36 tall, because the right edge subtracts the padding twice.
            Rectangle rectIcon =
                    Rectangle.FromLTRB(rect.Left + m_padding, rect.Top + m_padding,
                            rect.Left + rect.Height - m_padding * 2, rect.Bottom - m_padding);

            // Any other object in image draws nothing.
            if (item.image is Image)
            {
                g.DrawImage(item.image as Image, rectIcon);
            }
            else if (item.image is Icon)
            {
                g.DrawIcon(item.image as Icon, rectIcon);
            }
        }

        /// <summary>
        /// Replaces carriage returns and line feeds with spaces, so the text stays on one line. The
        /// passed builder is changed as well.
        /// </summary>
        private string EllipsisDisplay(System.Text.StringBuilder str)
        {
            str.Replace('\r', ' ');
            str.Replace('\n', ' ');
            return str.ToString();
        }

        protected void draw_item_content(Graphics g, Rectangle rect,
                                         buddylistbox_item<t_item_context> item, DrawItemState state)
        {
            if (null == item)
            {
                return;
            }

            // Upper half of the text column. For a 200 by 40 row at 0,0 with padding 2, this is
            // 40,2 to 198,20. The message box below is the same box moved down by its 18 pixel
            // height, from 40,20 to 198,38.
            Rectangle rect_item_text = Rectangle.FromLTRB(rect.Left + rect.Height, rect.Top + m_padding,
                            rect.Right - m_padding, rect.Top + rect.Height / 2);
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Center;
                sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
                sf.Trimming = StringTrimming.EllipsisWord;
                sf.FormatFlags = StringFormatFlags.NoWrap;
                rich_string rs_name = new rich_string();
                rs_name.support_link = false;
                // A null name is drawn as an empty string. The personal message is passed through
                // unchanged.
                rs_name.plane_text = ((null == item.name) ? ("") : (item.name));

                // The colour switches to the selected variant when the state has the Selected
                // flag. The message line below uses the same pair of name colours.
                rs_name.Draw(g, this.font,
                    (((DrawItemState.Selected & state) == DrawItemState.Selected) ? (m_clr_selected_name) : (m_clr_name)),
                    rect_item_text);
                rs_name.clear();

                rich_string rs = new rich_string();
                Rectangle rect_personal_message = rect_item_text;
                rect_personal_message.Offset(0, rect_personal_message.Height);
                rs.plane_text = item.personal_message;
                rs.Draw(g, this.font,
                    (((DrawItemState.Selected & state) == DrawItemState.Selected) ? (m_clr_selected_name) : (m_clr_name)),
                    rect_personal_message);
                rs.clear();
            }
        }

        protected void draw_separator(Graphics g, Rectangle rect,
                                      listbox_widget.separator sept)
        {
            if (null == sept)
            {
                return;
            }
            // A separator fills its whole row with the background, with no icon square and no
            // selection colour.
            g.FillRectangle(m_background_brush, rect);
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                // Show makes an ampersand in the name underline the next character instead of
                // being drawn.
                sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                sf.Trimming = StringTrimming.EllipsisWord;
                sf.FormatFlags = StringFormatFlags.NoWrap;
                using (Font font_bold = new Font(this.font, FontStyle.Bold))
                {
                    g.DrawString((null == sept) ? "" : sept.name, font_bold, Brushes.Black, rect, sf);
                }

                // A 1 pixel line, 2 pixels above the bottom and inset 5 pixels on each side,
                // fading from black on the left to white on the right.
                Rectangle rect_splitter_line =
                    Rectangle.FromLTRB(rect.Left + 5, rect.Bottom - 2, rect.Right - 5, rect.Bottom - 1);
                using (LinearGradientBrush brush = new LinearGradientBrush(rect_splitter_line,
                    Color.Black, Color.White, LinearGradientMode.Horizontal))
                {
                    g.FillRectangle(brush, rect_splitter_line);
                }
            }
        }
        public override void draw_host_item(listbox_widget host, DrawItemEventArgs e)
        {
            // Uses the host's item rectangle for the index rather than e.Bounds. The item is drawn
            // at the origin of a bitmap of that size, and the bitmap is copied to the rectangle.
            // Items of any other type leave the bitmap empty.
            Rectangle rect = host.GetItemRectangle(e.Index);
            using (Bitmap bmp = new Bitmap(rect.Width, rect.Height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    object item = host.Items[e.Index];
                    Rectangle rect_item = Rectangle.FromLTRB(0, 0, rect.Width, rect.Height);

                    if (item is listbox_widget.separator)
                    {
                        this.draw_separator(g, rect_item, (listbox_widget.separator)item);
                    }
                    else if (item is buddylistbox_item<t_item_context>)
                    {
                        this.draw_item_rectangle(g, rect_item, e.State);
                        this.draw_item_image(g, rect_item, (buddylistbox_item<t_item_context>)item,
                            DrawItemState.Selected == (e.State & DrawItemState.Selected));
                        this.draw_item_content(g, rect_item, (buddylistbox_item<t_item_context>)item, e.State);
                    }
                }
                e.Graphics.DrawImage(bmp, rect);
            }
        }

        public override void measure_host_item(listbox_widget host, MeasureItemEventArgs e)
        {
            // Separators get separatorheight and every other item gets itemheight. The host raises
            // this only in variable-height owner-draw mode.
            object obj = host.Items[e.Index];
            if (obj is listbox_widget.separator)
            {
                e.ItemHeight = m_separatorheight;

            }
            else
            {
                e.ItemHeight = m_itemheight;
            }
        }

        public override void draw_background(listbox_widget host, Graphics g)
        {
            // Nothing to paint for a client area of zero width or height.
            if (0 >= host.ClientRectangle.Width || 0 >= host.ClientRectangle.Height)
            {
                return;
            }
            if (0 < host.Items.Count)
            {
                Rectangle rect = host.GetItemRectangle(host.Items.Count - 1);
                // When the items reach the client bottom, nothing shows below them and drawing
                // stops. Otherwise the clip limits painting to the strip from the last item's
                // bottom down. With no items, the whole client area is filled.
                if (rect.Bottom >= host.ClientRectangle.Bottom)
                {
                    return;
                }
                // The clip is set on the caller's Graphics and stays in effect after this method
                // returns.
                g.SetClip(
                    Rectangle.FromLTRB(host.ClientRectangle.Left, rect.Bottom, host.ClientRectangle.Right,
                        host.ClientRectangle.Bottom));
            }
            using (Bitmap bmp = new Bitmap(host.ClientRectangle.Width, host.ClientRectangle.Height))
            {
                using (Graphics g_bk = Graphics.FromImage(bmp))
                {
                    g_bk.FillRectangle(m_background_brush, 0, 0, bmp.Width, bmp.Height);
                }
                g.DrawImage(bmp, host.ClientRectangle.Location);
            }
        }

        /// <summary>
        /// This drawer supplies no item text: text is null and the result is false.
        /// </summary>
        public override bool get_item_text(listbox_widget host, int index, out string text)
        {
            text = null;
            return false;
        }

        public override bool get_item_tooltip(listbox_widget host, int index, out string tooltip)
        {
            object item = host.Items[index];
            // Only buddy rows get tooltips.
            if (!(item is buddylistbox_item<t_item_context>))
            {
                tooltip = null;
                return false;
            }
            int hright = host.GetItemHeight(index);
            buddylistbox_item<t_item_context> item_t = item as buddylistbox_item<t_item_context>;
            // A non-empty prompt takes precedence over the personal message.
            if (null != item_t.prompt && 0 < item_t.prompt.Length)
            {
                tooltip = item_t.prompt;
                return true;
            }
            else
            {
                bool result = true;
                if (null != item_t.personal_message)
                {
                    Size sz_personal_message = TextRenderer.MeasureText(item_t.personal_message, this.font);
                    // The message becomes the tooltip only when its width in the drawer's font
                    // exceeds the client width minus the row height, which is the space to the
                    // right of the icon square. Example: a client width of 200 with 40 pixel rows
                    // leaves 160, so a message measuring 175 gets a tooltip and one measuring 150
                    // does not.
                    if (sz_personal_message.Width > host.ClientRectangle.Width - hright)
                    {
                        tooltip = item_t.personal_message;
                    }
                    else
                    {
                        tooltip = null;
                        result = false;
                    }
                }
                else
                {
                    // With neither a prompt nor a message, the result stays true while tooltip is
                    // null.
                    tooltip = null;
                }
                return result;
            }
        }
    }
}
