/*
 * Draws a vertical stack of clickable item headers, each with an optional image and a bold name,
 * and shows the Control tied to the selected item in the space the headers leave free. Items live
 * in m_slider_items. calculate_item_window_rect works out where the selected window goes, and
 * browse_item_by_pos walks the same layout either to paint each item through on_paint_helper and
 * on_draw_item or to hit-test the mouse. Mouse and keyboard handlers track the hot, focused and
 * pressed indices, then call select_slider, which raises the cancellable changing event, swaps
 * window visibility and raises the changed event. Painting goes through an off-screen bitmap with
 * the selected window's area clipped out, and property setters make sure the window handle exists
 * before they repaint.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Items either stack from the bottom edge upward (m_items_dock_bottom true, with item 0
    /// lowest) or from the top edge downward. In the animated layout the selected window sits right
    /// after the selected item, and later items are pushed past it. In the other layout the window
    /// takes the whole free area on the side away from the items.
    /// </summary>
    public class slider_pane : Control
    {
        /// <summary>
        /// Backing delegates for the two events below; select_slider checks each for null and then
        /// invokes it directly.
        /// </summary>
        private selected_index_changed_handler m_selected_index_changed_handler;
        private selected_index_changing_handler m_selected_index_changing_handler;

        public event selected_index_changed_handler selected_index_changed
        {
            add
            {
                m_selected_index_changed_handler += value;
            }
            remove
            {
                m_selected_index_changed_handler -= value;
            }
        }

        public event selected_index_changing_handler selected_index_changing
        {
            add
            {
                m_selected_index_changing_handler += value;
            }
            remove
            {
                m_selected_index_changing_handler -= value;
            }
        }

        /// <summary>
        /// Holds one item's header data and its window; each setter asks the host to repaint so a
        /// change shows at once. The public constructors leave m_host null, so changes made before
        /// the item is added to a pane invalidate nothing.
        /// </summary>
        public sealed class slider_item
        {
            private string m_name = string.Empty;
            private string m_prompt = string.Empty;
            private object m_image;
            private Control m_window;
            private object m_data;
            /// <summary>
            /// -1 means no pane height is set. Only a positive value smaller than the free height
            /// takes effect, and only in the animated layout with is_qqstyle on.
            /// </summary>
            private int m_pane_height = -1;

            /// <summary>
            /// Assigned by add_slider, insert_slider and addrange of the owning pane; on_changed
            /// reads it to find the control to invalidate.
            /// </summary>
            internal slider_pane m_host;

            /// <summary>
            /// The argument is never read; every setter ends up only invalidating the host.
            /// </summary>
            void on_changed(object property)
            {
                if (null == this.m_host)
                    return;

                this.m_host.Invalidate();
            }

            public string name
            {
                get { return this.m_name; }
                set { this.m_name = value; on_changed(this.m_name); }
            }
            public string prompt
            {
                get { return this.m_prompt; }
                set { this.m_prompt = value; on_changed(this.m_prompt); }
            }
            public object image
            {
                get { return this.m_image; }
                set { this.m_image = value; on_changed(this.m_image); }
            }
            public Control window
            {
                get { return this.m_window; }
                set { this.m_window = value; on_changed(this.m_window); }
            }
            public object data
            {
                get { return this.m_data; }
                set { this.m_data = value; on_changed(this.m_window); }
            }

            public int pane_height
            {
                get { return this.m_pane_height; }
                set { this.m_pane_height = value; on_changed(this.m_window); }
            }

            /// <summary>
            /// Attaches to the host at once, so later setters invalidate it; name and prompt start
            /// empty and pane_height at -1.
            /// </summary>
            internal slider_item(slider_pane host)
            {
                this.m_host = host;
            }

            /// <summary>
            /// pane_height starts at -1, so in qq style the window keeps the full free height.
            /// </summary>
            public slider_item(string name, string prompt, object img, Control window)
            {
                this.m_name = name;
                this.m_prompt = prompt;
                this.m_window = window;
                this.m_image = img;
                this.m_pane_height = -1;
            }

            /// <summary>
            /// Same as the constructor above, but stores the given pane_height, which only the
            /// animated qq-style layout reads.
            /// </summary>
            public slider_item(string name, string prompt, object img, Control window, int pane_height)
            {
                this.m_name = name;
                this.m_prompt = prompt;
                this.m_window = window;
                this.m_image = img;
                this.m_pane_height = pane_height;
            }
        };

        public slider_pane()
        {
            this.m_slider_items = new List<slider_item>();
        }

        /// <summary>
        /// All four indices use no_match (-1) for none. Selected is the item whose window is shown;
        /// focus is the keyboard cursor; hot is the item under the mouse; toggled is the item held
        /// down by the left button or by Enter/Space until release.
        /// </summary>
        protected int m_selected_index = no_match;
        protected int m_focus_index = no_match;
        protected int m_hot_index = no_match;
        protected int m_toggled_index = no_match;

        /// <summary>
        /// Bounds for the selected item's window, offset by this control's Location, so they are in
        /// the coordinates of this control's parent. calculate_item_window_rect fills it; the
        /// animated walk reads its height for the gap, and do_paint reads it for the clip.
        /// </summary>
        Rectangle m_item_window_rect = new Rectangle(0, 0, 0, 0);

        /// <summary>
        /// Each top/bottom pair forms a vertical gradient that on_draw_item picks according to the
        /// item's state.
        /// </summary>
        Color m_clr_item_top = Color.FromArgb(255, 255, 255, 255);
        Color m_clr_item_bottom = Color.FromArgb(255, 255, 255, 255);
        Color m_clr_selecteditem_top = Color.FromArgb(255, 224, 234, 244);
        Color m_clr_selecteditem_bottom = Color.FromArgb(255, 255, 255, 255);
        Color m_clr_hotitem_top = Color.FromArgb(255, 224, 234, 244);
        Color m_clr_hotitem_bottom = Color.FromArgb(255, 255, 255, 255);
        Color m_clr_toggleditem_top = Color.FromArgb(255, 232, 127, 8);
        Color m_clr_toggleditem_bottom = Color.FromArgb(255, 247, 218, 124);
        Color m_clr_frame = Color.FromArgb(255, 195, 207, 221);
        Color m_clr_background = Color.White;
        Color m_clr_text = Color.Black;
        Color m_clr_selectedtext = Color.Black;
        Color m_clr_hottext = Color.Black;

        /// <summary>
        /// Inset in pixels around the item image and text inside each header.
        /// </summary>
        int m_item_padding = 2;

        bool m_items_dock_bottom = true;

        public Color item_top_color
        {
            get
            {
                return this.m_clr_item_top;
            }
            set
            {
                this.m_clr_item_top = value;
                // Reading Handle creates the window handle if it does not exist yet, because
                // do_paint builds its Graphics from it; the returned number is thrown away.
                Handle.ToInt32();
                this.do_paint();
            }
        }

        public Color item_bottom_color
        {
            get
            {
                return this.m_clr_item_bottom;
            }
            set
            {
                this.m_clr_item_bottom = value;
                Handle.ToInt32();
                this.do_paint();
            }
        }

        public Color selecteditem_top_color
        {
            get
            {
                return this.m_clr_selecteditem_top;
            }
            set
            {
                this.m_clr_selecteditem_top = value;
                Handle.ToInt32();
                this.do_paint();
            }
        }

        public Color selecteditem_bottom_color
        {
            get
            {
                return this.m_clr_selecteditem_bottom;
            }
            set
            {
                this.m_clr_selecteditem_bottom = value;
                Handle.ToInt32();
                this.do_paint();
            }
        }

        public Color hotitem_top_color
        {
            get
            {
                return this.m_clr_hotitem_top;
            }
            set
            {
                this.m_clr_hotitem_top = value;
                Handle.ToInt32();
                this.do_paint();
            }
        }

        public Color hotitem_bottom_color
        {
            get
            {
                return this.m_clr_hotitem_bottom;
            }
            set
            {
                this.m_clr_hotitem_bottom = value;
                Handle.ToInt32();
                this.do_paint();
            }
        }

        public Color toggleditem_top_color
        {
            get
            {
                return this.m_clr_toggleditem_top;
            }
            set
            {
                this.m_clr_toggleditem_top = value;
                Handle.ToInt32();
                this.do_paint();
            }
        }

        public Color toggleditem_bottom_color
        {
            get
            {
                return this.m_clr_toggleditem_bottom;
            }
            set
            {
                this.m_clr_toggleditem_bottom = value;
                Handle.ToInt32();
                this.do_paint();
            }
        }

        public Color frame_color
        {
            get
            {
                return this.m_clr_frame;
            }
            set
            {
                this.m_clr_frame = value;
                Handle.ToInt32();
                this.do_paint();
            }
        }

        public Color background_color
        {
            get
            {
                return this.m_clr_background;
            }
            set
            {
                this.m_clr_background = value;
                Handle.ToInt32();
                this.do_paint();
            }
        }

        public Color text_color
        {
            get
            {
                return this.m_clr_text;
            }
            set
            {
                this.m_clr_text = value;
                Handle.ToInt32();
                this.do_paint();
            }
        }

        public Color selectedtext_color
        {
            get
            {
                return this.m_clr_selectedtext;
            }
            set
            {
                this.m_clr_selectedtext = value;
                Handle.ToInt32();
                this.do_paint();
            }
        }

        public Color hottext_color
        {
            get
            {
                return this.m_clr_hottext;
            }
            set
            {
                this.m_clr_hottext = value;
                Handle.ToInt32();
                this.do_paint();
            }
        }

        public int item_padding
        {
            get
            {
                return this.m_item_padding;
            }
            set
            {
                // Besides repainting, the setter recalculates the window bounds, which also moves
                // the selected window.
                this.m_item_padding = value;
                Handle.ToInt32();
                this.calculate_item_window_rect();
                this.do_paint();
            }
        }

        /// <summary>
        /// Called once per item by the browse methods with that item's rectangle; the handler may
        /// set hitted and cancel on the argument, and the walk reads both back.
        /// </summary>
        protected delegate void browse_item_handler(browse_item_helper_arg e);

        /// <summary>
        /// true stacks items from the bottom edge upward; false stacks them from the top down.
        /// Changing it moves the selected window, so the bounds are recomputed before the repaint.
        /// </summary>
        public bool items_dock_pos
        {
            get
            {
                return m_items_dock_bottom;
            }
            set
            {
                m_items_dock_bottom = value;
                Handle.ToInt32();
                this.calculate_item_window_rect();
                this.do_paint();
            }
        }

        /// <summary>
        /// Both calculate_item_window_rect and browse_item_by_pos read this flag, so window
        /// placement and item hit-testing switch layouts together.
        /// </summary>
        bool m_slider_style = true;

        /// <summary>
        /// Switches between the animated layout, where the window follows the selected item, and
        /// the fixed layout, where it sits beside all items.
        /// </summary>
        public bool animated_slider
        {
            get
            {
                return m_slider_style;
            }
            set
            {
                m_slider_style = value;
                Handle.ToInt32();
                this.calculate_item_window_rect();
                this.do_paint();
            }
        }

        /// <summary>
        /// Index order is the order used by every layout, walk and selection index; item 0 sits at
        /// the docked edge.
        /// </summary>
        protected List<slider_item> m_slider_items;

        public int item_count
        {
            get
            {
                return this.m_slider_items.Count;
            }
        }

        /// <summary>
        /// Appends and selects the new item, which shows its window and hides the previously
        /// selected one unless a selected_index_changing handler cancels. Returns the index the
        /// item got; for example, it returns 3 when three items were already present.
        /// </summary>
        public int add_slider(string name, string prompt, object img, Control window)
        {
            slider_item item = new slider_item(name, prompt, img, window);
            item.m_host = this;
            int index = this.m_slider_items.Count;
            this.m_slider_items.Add(item);
            select_slider(index);
            return index;
        }

        /// <summary>
        /// Same as the overload above, but also stores pane_height for the qq-style layout.
        /// </summary>
        public int add_slider(string name, string prompt, object img, Control window, int pane_height)
        {
            slider_item item = new slider_item(name, prompt, img, window, pane_height);
            item.m_host = this;
            int index = this.m_slider_items.Count;
            this.m_slider_items.Add(item);
            select_slider(index);
            return index;
        }

        /// <summary>
        /// The windows of the added items are hidden first, because select_slider only hides the
        /// previously selected window and shows the new one. The last item in the list is then
        /// selected. An empty array on an empty pane gives index -1, which select_slider ignores.
        /// </summary>
        public void addrange(slider_item[] array)
        {
            foreach (slider_item item in array)
            {
                item.m_host = this;
                this.m_slider_items.Add(item);
                if (null != item.window)
                    item.window.Visible = false;
            }
            select_slider(this.m_slider_items.Count - 1);
        }

        /// <summary>
        /// An index may equal Count to append; anything outside 0..Count is ignored. The new item
        /// is selected, and m_selected_index is first shifted for items moved down by the insert.
        /// </summary>
        public void insert_slider(int index, string name, string prompt, object img, Control window)
        {
            if (0 > index || index > this.m_slider_items.Count)
                return;

            slider_item item = new slider_item(name, prompt, img, window);
            item.m_host = this;
            // Example: with selection 2, an insert at 1 moves the selected index to 3, so it still
            // points at the same item and select_slider hides that item's window.
            if (0 <= m_selected_index && index <= m_selected_index)
                ++m_selected_index;
            this.m_slider_items.Insert(index, item);
            select_slider(index);
        }

        /// <summary>
        /// Same rules as the overload above, and it also stores pane_height.
        /// </summary>
        public void insert_slider(int index, string name, string prompt, object img, Control window, int pane_height)
        {
            if (0 > index || index > this.m_slider_items.Count)
                return;

            slider_item item = new slider_item(name, prompt, img, window, pane_height);
            item.m_host = this;
            if (0 <= m_selected_index && index <= m_selected_index)
                ++m_selected_index;
            this.m_slider_items.Insert(index, item);
            select_slider(index);
        }

        /// <summary>
        /// Setting goes through select_slider, so out-of-range values are ignored and a changing
        /// handler may refuse the change.
        /// </summary>
        public int selected_index
        {
            get
            {
                return this.m_selected_index;
            }
            set
            {
                select_slider(value);
            }
        }

        /// <summary>
        /// Passed to selected_index_changing, where setting Cancel keeps the current selection;
        /// old_selected_index is no_match when nothing was selected yet.
        /// </summary>
        public class cancel_select_event_args : CancelEventArgs
        {
            public int new_selected_index { get { return m_new_selected_index; } }
            public int old_selected_index { get { return m_old_selected_index; } }

            internal int m_new_selected_index = no_match;
            internal int m_old_selected_index = no_match;
        };

        public delegate void selected_index_changed_handler(object sender, EventArgs args);
        public delegate void selected_index_changing_handler(object sender, cancel_select_event_args args);

        /// <summary>
        /// Any out-of-range index, no_match included, does nothing. The changing event fires even
        /// when index equals the current selection, but the window swap and the changed event
        /// happen only for a different index.
        /// </summary>
        public void select_slider(int index)
        {
            if (0 > index || index >= this.m_slider_items.Count)
                return;
            int old_index = m_selected_index;

            if (null != m_selected_index_changing_handler)
            {
                cancel_select_event_args args = new cancel_select_event_args();
                args.m_new_selected_index = index;
                args.m_old_selected_index = m_selected_index;
                args.Cancel = false;

                // fire event m_selected_index_changing_handler
                m_selected_index_changing_handler(this, args);

                if (args.Cancel)
                    return;
            }

            // Focus follows the selection, so arrow-key navigation continues from the chosen item.
            m_selected_index = index;
            m_focus_index = index;
            this.Handle.ToInt32();
            this.do_paint();

            // Reselecting the current item stops here after the repaint: its window stays as it is
            // and no changed event fires.
            if (index == old_index)
                return;

            if (0 <= old_index && this.m_slider_items.Count > old_index)
            {
                Control old_win = this.m_slider_items[old_index].window;
                if (null != old_win)
                    old_win.Visible = false;
            }

            // The bounds depend on m_selected_index, so they are computed only after that field is
            // set. calculate_item_window_rect also moves and sizes the window through
            // update_item_window_pos. When the new item has no window, the old one has still been
            // hidden.
            Control check_control = this.m_slider_items[index].window;
            if (null != check_control)
            {
                this.calculate_item_window_rect();
                check_control.Visible = true;
                check_control.BringToFront();
                check_control.Invalidate();
                this.do_paint();
            }

            if (null != m_selected_index_changed_handler)
            {
                // fire event m_selected_index_changed_handler
                m_selected_index_changed_handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The selected window is hidden and the selection reset to no_match; the focus and hot
        /// indices keep their values, and the range checks at each use skip the stale values.
        /// </summary>
        public void clear_slider()
        {
            // The window has to be hidden before Clear drops the items, since afterwards this
            // control holds no reference to it; no recalculation or repaint is requested here.
            if (0 <= m_selected_index && this.m_slider_items.Count > m_selected_index &&
                null != this.m_slider_items[m_selected_index].window)
                this.m_slider_items[m_selected_index].window.Visible = false;
            m_selected_index = no_match;
            this.m_slider_items.Clear();
        }

        /// <summary>
        /// Limits the selected window to its item's pane_height in the animated layout; the
        /// fixed-layout calculation never reads it.
        /// </summary>
        private bool m_is_qqstyle;

        public bool is_qqstyle
        {
            get { return m_is_qqstyle; }
            set
            {
                m_is_qqstyle = value;
                Handle.ToInt32();
                this.calculate_item_window_rect();
                this.do_paint();
            }
        }

        /// <summary>
        /// Paints one item into e.Bounds: a gradient chosen by state, then a square image at the
        /// left, the bold name, a frame and, when focused, a focus rectangle. Selected together
        /// with HotLight uses the toggled colors, which covers both a pressed item, because
        /// on_paint_helper sets both flags for it, and the mouse resting over the selected item.
        /// </summary>
        protected virtual void on_draw_item(DrawItemEventArgs e)
        {
            if ((DrawItemState.Selected == (e.State & DrawItemState.Selected)))
            {
                if (DrawItemState.HotLight == (e.State & DrawItemState.HotLight))
                {
                    using (LinearGradientBrush back = new LinearGradientBrush(e.Bounds, m_clr_toggleditem_top, m_clr_toggleditem_bottom, LinearGradientMode.Vertical))
                    {
                        e.Graphics.FillRectangle(back, e.Bounds);
                    }
                }
                else
                {
                    using (LinearGradientBrush back = new LinearGradientBrush(e.Bounds, m_clr_selecteditem_top, m_clr_selecteditem_bottom, LinearGradientMode.Vertical))
                    {
                        e.Graphics.FillRectangle(back, e.Bounds);
                    }
                }
            }
            else
            {
                if (DrawItemState.HotLight == (e.State & DrawItemState.HotLight))
                {
                    using (LinearGradientBrush back = new LinearGradientBrush(e.Bounds, m_clr_hotitem_top, m_clr_hotitem_bottom, LinearGradientMode.Vertical))
                    {
                        e.Graphics.FillRectangle(back, e.Bounds);
                    }
                }
                else
                {
                    using (LinearGradientBrush back = new LinearGradientBrush(e.Bounds, m_clr_item_top, m_clr_item_bottom, LinearGradientMode.Vertical))
                    {
                        e.Graphics.FillRectangle(back, e.Bounds);
                    }
                }
            }

            // The image slot is a square whose side is the item height minus both paddings; for
            // example, a 26-pixel item with padding 2 gets a 22x22 slot at Left+2, Top+2.
            Rectangle image_rect = new Rectangle(
                e.Bounds.Left + m_item_padding,
                e.Bounds.Top + m_item_padding,
                e.Bounds.Height - m_item_padding*2,
                e.Bounds.Height - m_item_padding*2);

            slider_item item = m_slider_items[e.Index];

            // Only Image and Icon values are drawn. An image of another type leaves the slot blank
            // but still shifts the text, because the text offset tests only for null.
            if (null != item.image)
            {
                if (item.image is Image)
                {
                    e.Graphics.DrawImage((Image)item.image, image_rect);
                }
                else if (item.image is Icon)
                {
                    e.Graphics.DrawIcon((Icon)item.image, image_rect);
                }
            }

            // Continuing the example, the text starts at Left+2+22+2 = Left+26, or at Left+2 when
            // there is no image.
            int left = (null == item.image) ? e.Bounds.Left + m_item_padding : image_rect.Right + m_item_padding;

            Rectangle text_rect = Rectangle.FromLTRB(
                left,
                image_rect.Top,
                e.Bounds.Right - m_item_padding,
                image_rect.Bottom);

            // The name is centred vertically on a single line and trimmed with an ellipsis at a
            // word boundary, and an ampersand underlines the following letter instead of being
            // shown.
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Near;
                sf.LineAlignment = StringAlignment.Center;
                sf.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
                sf.Trimming = StringTrimming.EllipsisWord;
                sf.FormatFlags = StringFormatFlags.NoWrap;

                // The name is drawn in a bold copy of the control font; the prompt is not drawn
                // here.
                using (Font new_font = new Font(this.Font, FontStyle.Bold))
                {
                    using (SolidBrush textBrush = new SolidBrush(m_clr_text))
                    {
                        e.Graphics.DrawString(
                            item.name,
                            new_font,
                            textBrush,
                            text_rect,
                            sf);
                    }
                }

                using (Pen clr_frame = new Pen(m_clr_frame))
                {
                    e.Graphics.DrawRectangle(clr_frame, e.Bounds);
                }

                // The focus rectangle sits 2 pixels inside the item's top-left corner.
                if ((DrawItemState.Focus == (e.State & DrawItemState.Focus)))
                {
                    ControlPaint.DrawFocusRectangle(e.Graphics, new Rectangle(
                        e.Bounds.Left + 2,
                        e.Bounds.Top + 2,
                        e.Bounds.Width - 3,
                        e.Bounds.Height - 3));
                }
            }
        }
        /// <summary>
        /// Left empty, so every item keeps default_item_height (26). A subclass can override it to
        /// set ItemHeight per index; the layout calculations call it with a null Graphics, and
        /// mouse walks do too.
        /// </summary>
        protected virtual void on_measure_item(MeasureItemEventArgs e)
        {
        }

        /// <summary>
        /// Renders into a bitmap the size of the client area and copies it onto g in one step,
        /// which avoids partial redraws. A zero or negative width or height returns early, because
        /// a bitmap of that size cannot be created.
        /// </summary>
        protected void do_paint(Graphics g)
        {
            if (0 >= this.ClientRectangle.Height || 0 >= this.ClientRectangle.Width)
            {
                return;
            }

            Rectangle rect = this.ClientRectangle;
            using (Bitmap img = new Bitmap(rect.Width, this.ClientRectangle.Height))
            {
                Region ctrl_region = null;
                bool own_region = false;

                using (Graphics pg = Graphics.FromImage(img))
                {
                    using (Brush backbrush = new SolidBrush(this.m_clr_background))
                    {
                        pg.FillRectangle(backbrush, 0, 0, img.Width, img.Height);
                    }

                    // The bitmap's Graphics is passed both as the handler context and as the
                    // measuring Graphics; on_paint_helper casts the context back to Graphics to
                    // draw.
                    this.browse_item_by_pos(new browse_item_handler(on_paint_helper), pg, pg);

                    using (Pen clr_frame = new Pen(this.m_clr_frame))
                    {
                        // Width-1 and Height-1 keep the frame's right and bottom lines inside the
                        // bitmap.
                        pg.DrawRectangle(clr_frame, 0, 0, img.Width - 1, img.Height - 1);
                    }

                    // Excludes the selected window's area from g's clip so the bitmap does not
                    // paint over it. When the window has no Region, m_item_window_rect is moved
                    // back from parent to client coordinates by subtracting this control's
                    // Location; a Region the window has is used as it is.
                    if (0 <= this.m_selected_index && this.m_slider_items.Count > this.m_selected_index)
                    {
                        Control item = this.m_slider_items[this.m_selected_index].window;
                        if (null != item)
                        {
                            ctrl_region = item.Region;
                            if (null == ctrl_region)
                            {
                                Rectangle clip = m_item_window_rect;
                                Point parent_pos = this.Location;
                                clip.Offset(- parent_pos.X, - this.Location.Y);
                                ctrl_region = new Region(clip);
                                own_region = true;
                                g.ExcludeClip(ctrl_region);
                            }
                            else
                            {
                                g.ExcludeClip(ctrl_region);
                            }
                        }
                    }
                }

                // After the copy, the excluded area is united back into the clip. The Region is
                // disposed only when it was created here, since a window's own Region still
                // belongs to that window.
                g.DrawImage(img, this.ClientRectangle);
                if (null != ctrl_region)
                {
                    g.SetClip(ctrl_region, CombineMode.Union);
                    if (own_region)
                        ctrl_region.Dispose();
                }
            }
        }

        /// <summary>
        /// Paints at once on a Graphics made from this control's handle, outside any paint message;
        /// setters and input handlers use it for immediate feedback.
        /// </summary>
        protected void do_paint()
        {
            using (Graphics g = Graphics.FromHwndInternal(this.Handle))
            {
                do_paint(g);
            }
        }

        /// <summary>
        /// Moves and sizes the selected item's window to m_item_window_rect. A height of zero or
        /// less, which happens when the headers fill the client area, hides the window instead;
        /// otherwise it is made visible.
        /// </summary>
        protected void update_item_window_pos()
        {
            if (0 <= this.m_selected_index &&
                this.m_slider_items.Count > this.m_selected_index)
            {
                Control item = this.m_slider_items[this.m_selected_index].window;
                if (null != item)
                {
                    item.Location = m_item_window_rect.Location;
                    item.Size = m_item_window_rect.Size;
                    if (0 >= item.Size.Height)
                    {
                        item.Visible = false;
                        return;
                    }
                    if (!item.Visible)
                        item.Visible = true;
                }
            }
        }

        /// <summary>
        /// Adds up every item height and, separately, the heights of items 0 through the selected
        /// one. The window goes right after the selected item, and its height is what the headers
        /// leave minus 2 pixels of frame, or 0 if they leave nothing. With no selection,
        /// height_for_windows stays 0.
        /// </summary>
        protected void calculate_animated_item_window_rect()
        {
            int i = 0;
            if (this.m_items_dock_bottom)
            {
                int height = 0;
                int height_for_windows = 0;
                Rectangle r = new Rectangle(
                    0,
                    this.ClientRectangle.Height - 1,
                    this.ClientRectangle.Width - 1,
                    this.ClientRectangle.Height - 1);

                foreach (slider_item item in this.m_slider_items)
                {
                    MeasureItemEventArgs measure = new MeasureItemEventArgs(null, i, default_item_height);
                    this.on_measure_item(measure);

                    if (i <= m_selected_index)
                        height_for_windows += measure.ItemHeight;
                    height += measure.ItemHeight;

                    r.Height = measure.ItemHeight;
                    r.Offset(0, -r.Height);
                    ++i;
                }

                // Example: three 26-pixel items, selection 1, a 200x300 client, docked at the
                // bottom. height is 78 and height_for_windows is 52, so the window top is
                // Location.Y+1+26 and its size is 198x220, just above items 0 and 1.
                m_item_window_rect.Location = new Point(
                    this.Location.X + ClientRectangle.Left + 1,
                    this.Location.Y + 1 + (height - height_for_windows));
                m_item_window_rect.Size = new Size(
                    ClientRectangle.Width - 2,
                    height < ClientRectangle.Height - 2 ?
                    ClientRectangle.Height - 2 - height : 0);

                // Example: a free height of 220 with pane_height 100 moves the top down by 120 and
                // sets the height to 100, so the window keeps its bottom edge against the selected
                // item.
                if (0 <= m_selected_index &&
                    this.m_slider_items.Count > this.m_selected_index &&
                    m_is_qqstyle &&
                    0 < this.m_slider_items[this.m_selected_index].pane_height &&
                    this.m_slider_items[this.m_selected_index].pane_height < m_item_window_rect.Height)
                {
                    m_item_window_rect.Y += m_item_window_rect.Height
                        - this.m_slider_items[this.m_selected_index].pane_height;
                    m_item_window_rect.Height = this.m_slider_items[this.m_selected_index].pane_height;
                }
            }
            else // if (this.m_items_dock_bottom)
            {
                int height = 0, height_for_windows = 0;
                Rectangle r = new Rectangle(0, 0, this.ClientRectangle.Width - 1, 0);

                foreach (slider_item item in this.m_slider_items)
                {
                    MeasureItemEventArgs measure = new MeasureItemEventArgs(null, i, default_item_height);
                    this.on_measure_item(measure);

                    if (i <= m_selected_index)
                        height_for_windows += measure.ItemHeight;

                    height += measure.ItemHeight;

                    r.Height = measure.ItemHeight;
                    r.Offset(0, r.Height);
                    ++i;
                }

                // Docked at the top, the window starts right below the selected item; with the
                // example above, that is at Location.Y+1+52.
                m_item_window_rect.Location = new Point(
                    this.Location.X + ClientRectangle.Left + 1,
                    this.Location.Y + ClientRectangle.Top + 1 + height_for_windows);
                m_item_window_rect.Size = new Size(
                    ClientRectangle.Width - 2,
                    height < ClientRectangle.Height - 2 ?
                    ClientRectangle.Height - 2 - height : 0);

                // Here the window keeps its top edge under the selected item, and only its height
                // shrinks to pane_height.
                if (0 <= m_selected_index &&
                    this.m_slider_items.Count > this.m_selected_index &&
                    m_is_qqstyle &&
                    0 < m_slider_items[m_selected_index].pane_height &&
                    this.m_slider_items[m_selected_index].pane_height < m_item_window_rect.Height)
                {
                    m_item_window_rect.Height = m_slider_items[m_selected_index].pane_height;
                }
            }

            update_item_window_pos();
        }

        /// <summary>
        /// Hands off to the animated calculation when m_slider_style is set. Otherwise the window
        /// takes all the space the headers leave: above them when they dock at the bottom, below
        /// them when they dock at the top. Either way update_item_window_pos then applies the
        /// bounds.
        /// </summary>
        public void calculate_item_window_rect()
        {
            if (m_slider_style)
            {
                calculate_animated_item_window_rect();
                return;
            }

            int i = 0;
            if (this.m_items_dock_bottom)
            {
                int height = 0;
                Rectangle r = new Rectangle(
                    0,
                    this.ClientRectangle.Height - 1,
                    this.ClientRectangle.Width - 1,
                    this.ClientRectangle.Height - 1);

                foreach (slider_item item in this.m_slider_items)
                {
                    MeasureItemEventArgs measure = new MeasureItemEventArgs(null, i, default_item_height);
                    this.on_measure_item(measure);

                    height += measure.ItemHeight;

                    r.Height = measure.ItemHeight;
                    r.Offset(0, -r.Height);
                    ++i;
                }

                // Example: three 26-pixel items in a 200x300 client place the window at Location
                // plus (1, 1) with size 198x220.
                m_item_window_rect.Location = new Point(
                    this.Location.X + ClientRectangle.Left + 1,
                    this.Location.Y + ClientRectangle.Top + 1);
                m_item_window_rect.Size = new Size(
                    ClientRectangle.Width - 2,
                    height < ClientRectangle.Height - 2 ?
                    ClientRectangle.Height - 2 - height : 0);
            }
            else // if (this.m_items_dock_bottom)
            {
                int height = 0;
                Rectangle r = new Rectangle(0, 0, this.ClientRectangle.Width - 1, 0);

                foreach (slider_item item in this.m_slider_items)
                {
                    MeasureItemEventArgs measure = new MeasureItemEventArgs(null, i, default_item_height);
                    this.on_measure_item(measure);

                    height += measure.ItemHeight;

                    r.Height = measure.ItemHeight;
                    r.Offset(0, r.Height);
                    ++i;
                }

                // The window sits below all the headers; with the same example, that is at
                // Location.Y+1+78.
                m_item_window_rect.Location = new Point(
                    this.Location.X + ClientRectangle.Left + 1,
                    this.Location.Y + ClientRectangle.Top + 1 + height);
                m_item_window_rect.Size = new Size(
                    ClientRectangle.Width - 2,
                    height < ClientRectangle.Height - 2 ?
                    ClientRectangle.Height - 2 - height : 0);
            }

            update_item_window_pos();
        }

        /// <summary>
        /// Walks the items in screen order, gives each its rectangle and calls handler. Returns the
        /// last item whose handler set hitted, or the item where a top-docked walk was cancelled,
        /// else no_match. After the selected item, the rectangle jumps by the window height plus 2,
        /// leaving the gap the window fills.
        /// </summary>
        protected int browse_animated_item_by_pos(browse_item_handler handler, object context, Graphics g)
        {
            int index = no_match;
            int i = 0;

            if (this.m_items_dock_bottom)
            {
                // Starts on the bottom line; each item first takes its measured height and then
                // moves up by it, so item 0 ends on the outer frame's bottom line.
                Rectangle r = new Rectangle(
                    0,
                    this.ClientRectangle.Height - 1,
                    this.ClientRectangle.Width - 1,
                    this.ClientRectangle.Height - 1);

                foreach (slider_item item in this.m_slider_items)
                {
                    MeasureItemEventArgs measure = new MeasureItemEventArgs(g, i, default_item_height);
                    this.on_measure_item(measure);

                    r.Height = measure.ItemHeight;
                    r.Offset(0, -r.Height);

                    browse_item_helper_arg e = new browse_item_helper_arg();
                    e.cancel = false;
                    e.context = context;
                    e.item_rect = r;
                    e.index = i;
                    e.hitted = false;
                    handler(e);

                    if (i == m_selected_index)
                        r.Offset(0, -m_item_window_rect.Height - 2);

                    if (e.hitted)
                        index = i;

                    // Unlike the top-docked branch, a cancel here does not set index by itself;
                    // the mouse helpers set hitted before they cancel, so their result is the
                    // same.
                    if (e.cancel)
                        break;

                    ++i;
                }
            }
            else // if (this.m_items_dock_bottom)
            {
                // Docked at the top, the rectangle is handed out first and moved down afterwards,
                // so item 0 starts at y 0.
                Rectangle r = new Rectangle(0, 0, this.ClientRectangle.Width - 1, 0);
                foreach (slider_item item in this.m_slider_items)
                {
                    MeasureItemEventArgs measure = new MeasureItemEventArgs(g, i, default_item_height);
                    this.on_measure_item(measure);

                    r.Height = measure.ItemHeight;

                    browse_item_helper_arg e = new browse_item_helper_arg();
                    e.cancel = false;
                    e.context = context;
                    e.item_rect = r;
                    e.index = i;
                    e.hitted = false;

                    handler(e);

                    if (i == m_selected_index)
                        r.Offset(0, m_item_window_rect.Height + 2);

                    if (e.hitted)
                        index = i;

                    if (e.cancel)
                    {
                        index = i;
                        break;
                    }

                    r.Offset(0, r.Height);
                    ++i;
                }
            }

            return index;
        }

        /// <summary>
        /// Dispatches to the animated walk when m_slider_style is set; otherwise items follow one
        /// another with no gap. Painting and mouse handling both use these walks, so hit rectangles
        /// match the drawn ones.
        /// </summary>
        protected int browse_item_by_pos(browse_item_handler handler, object context, Graphics g)
        {
            if (m_slider_style)
            {
                return browse_animated_item_by_pos(handler, context, g);
            }

            int index = no_match;
            int i = 0;

            if (this.m_items_dock_bottom)
            {
                Rectangle r = new Rectangle(
                    0,
                    this.ClientRectangle.Height - 1,
                    this.ClientRectangle.Width - 1,
                    this.ClientRectangle.Height - 1);

                foreach (slider_item item in this.m_slider_items)
                {
                    MeasureItemEventArgs measure = new MeasureItemEventArgs(g, i, default_item_height);
                    this.on_measure_item(measure);

                    r.Height = measure.ItemHeight;
                    r.Offset(0, -r.Height);

                    browse_item_helper_arg e = new browse_item_helper_arg();
                    e.cancel = false;
                    e.context = context;
                    e.item_rect = r;
                    e.index = i;
                    e.hitted = false;
                    handler(e);

                    if (e.hitted)
                        index = i;

                    if (e.cancel)
                        break;

                    ++i;
                }
            }
            else // if (this.m_items_dock_bottom)
            {
                Rectangle r = new Rectangle(0, 0, this.ClientRectangle.Width - 1, 0);
                foreach (slider_item item in this.m_slider_items)
                {
                    MeasureItemEventArgs measure = new MeasureItemEventArgs(g, i, default_item_height);
                    this.on_measure_item(measure);

                    r.Height = measure.ItemHeight;

                    browse_item_helper_arg e = new browse_item_helper_arg();
                    e.cancel = false;
                    e.context = context;
                    e.item_rect = r;
                    e.index = i;
                    e.hitted = false;

                    handler(e);

                    if (e.hitted)
                        index = i;

                    if (e.cancel)
                    {
                        index = i;
                        break;
                    }

                    r.Offset(0, r.Height);
                    ++i;
                }
            }

            return index;
        }

        /// <summary>
        /// Per-item state shared between a walk and its handler: hitted and cancel are read back
        /// after each call, and context carries the MouseEventArgs or the painting Graphics.
        /// </summary>
        public class browse_item_helper_arg : EventArgs
        {
            public bool hitted;
            public bool cancel;
            public object context;
            public Rectangle item_rect;
            public int index;

            public browse_item_helper_arg() { }
        };

        /// <summary>
        /// Marks the item under the cursor as hit; only when the hot item changes does it repaint
        /// and stop the walk. When the cursor stays on the same hot item, the walk runs on, but the
        /// hit still gives OnMouseMove a valid index, so the hot state is kept.
        /// </summary>
        protected void on_mouse_move_helper(browse_item_helper_arg e)
        {
            MouseEventArgs args = (MouseEventArgs)e.context;
            if (e.item_rect.Contains(args.Location))
            {
                e.hitted = true;

                if (m_hot_index != e.index)
                {
                    m_hot_index = e.index;
                    do_paint();
                    e.cancel = true;
                }
            }
        }

        /// <summary>
        /// A press of any button over an item stops the walk; only the left button marks the item
        /// as pressed and moves the keyboard focus to it.
        /// </summary>
        protected void on_mouse_down_helper(browse_item_helper_arg e)
        {
            MouseEventArgs args = (MouseEventArgs)e.context;
            if (e.item_rect.Contains(args.Location))
            {
                e.hitted = true;

                if (MouseButtons.Left == args.Button)
                {
                    m_toggled_index = e.index;
                    m_focus_index = e.index;
                    do_paint();
                }

                e.cancel = true;
            }
        }

        /// <summary>
        /// Selects only when the left button is released over the same item it went down on. The
        /// toggled index is cleared first, so the selection repaint does not draw the pressed look.
        /// </summary>
        protected void on_mouse_up_helper(browse_item_helper_arg e)
        {
            MouseEventArgs args = (MouseEventArgs)e.context;
            if (e.item_rect.Contains(args.Location))
            {
                e.hitted = true;

                if (e.index == m_toggled_index &&
                    MouseButtons.Left == args.Button)
                {
                    m_toggled_index = no_match;
                    select_slider(e.index);
                }

                e.cancel = true;
            }
        }

        /// <summary>
        /// Maps the indices to DrawItemState flags. Toggled sets both Selected and HotLight, which
        /// on_draw_item draws with the toggled colors, and the focus rectangle also needs the
        /// control itself to have focus.
        /// </summary>
        protected void on_paint_helper(browse_item_helper_arg e)
        {
            DrawItemState state = DrawItemState.None;

            state |= DrawItemState.Default;

            if (e.index == m_selected_index)
                state |= DrawItemState.Selected;

            if (e.index == m_hot_index)
                state |= DrawItemState.HotLight;

            if (e.index == m_focus_index && this.Focused)
                state |= DrawItemState.Focus;

            if (e.index == m_toggled_index)
                state |= DrawItemState.HotLight | DrawItemState.Selected;

            DrawItemEventArgs draw = new DrawItemEventArgs((Graphics)e.context, this.Font, e.item_rect, e.index, state);
            this.on_draw_item(draw);
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            do_paint(pe.Graphics);
        }

        /// <summary>
        /// Hover tracking pauses while an item is pressed, so the pressed look is not replaced.
        /// When the cursor is over no item, the hot index is cleared and the pane repainted once.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (no_match == m_toggled_index)
            {
                int index = this.browse_item_by_pos(
                    new browse_item_handler(on_mouse_move_helper), e, null);

                if (no_match == index && no_match != m_hot_index)
                {
                    m_hot_index = no_match;
                    this.do_paint();
                }
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Clears the hover state when the cursor leaves, since no further move event will arrive
        /// to do it.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            if (no_match != m_hot_index)
            {
                m_hot_index = no_match;
                this.do_paint();
            }

            base.OnMouseLeave(e);
        }

        /// <summary>
        /// Taking focus first makes the focus rectangle appear on the clicked item.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            this.Focus();

            this.browse_item_by_pos(
                    new browse_item_handler(on_mouse_down_helper), e, null);

            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            this.browse_item_by_pos(
                    new browse_item_handler(on_mouse_up_helper), e, null);

            // The pressed state is cleared after every release, including one outside all items,
            // so dragging off an item abandons the click.
            m_toggled_index = no_match;

            base.OnMouseUp(e);
        }

        /// <summary>
        /// Losing focus drops the pressed state and repaints to remove the focus rectangle.
        /// </summary>
        protected override void OnLostFocus(EventArgs e)
        {
            m_toggled_index = no_match;

            this.do_paint();
            base.OnLostFocus(e);
        }

        /// <summary>
        /// Repaints so the focus rectangle appears on the focused item.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            this.do_paint();
            base.OnGotFocus(e);
        }

        /// <summary>
        /// Answers WM_GETDLGCODE so a dialog passes arrow keys and characters to this control
        /// instead of using them for navigation. Up and Down move only the focus index, wrapping at
        /// the ends, and repaint; Enter or Space then makes the selection through OnKeyDown and
        /// OnKeyUp. All other messages go to the base class.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_GETDLGCODE = 0x0087;
            const int WM_KEYDOWN = 0x0100;
            const int VK_UP = 38;
            const int VK_DOWN = 40;
            const int DLGC_WANTARROWS = 0x0001;
            const int DLGC_WANTCHARS = 0x0080;

            if (WM_GETDLGCODE == m.Msg)
            {
                m.Result = new IntPtr(DLGC_WANTCHARS | DLGC_WANTARROWS);
                return;
            }
            else if (WM_KEYDOWN == m.Msg)
            {
                if (new IntPtr(VK_UP) == m.WParam)
                {
                    m.Result = IntPtr.Zero;
                    // Docked at the bottom, item 0 is lowest, so Up raises the index; for example,
                    // with three items, focus 2 wraps to 0.
                    if (true == this.m_items_dock_bottom)
                    {
                        if (this.m_slider_items.Count - 1 == m_focus_index)
                            m_focus_index = 0;
                        else
                            ++m_focus_index;

                        this.do_paint();
                    }
                    else
                    {
                        // Docked at the top, Up lowers the index, and 0 wraps to Count-1.
                        if (m_focus_index == 0)
                            m_focus_index = this.m_slider_items.Count - 1;
                        else
                            --m_focus_index;

                        this.do_paint();
                    }
                    return;
                }
                else if (new IntPtr(VK_DOWN) == m.WParam)
                {
                    m.Result = IntPtr.Zero;
                    // Down mirrors Up: it lowers the index when docked at the bottom, and 0 wraps
                    // to Count-1.
                    if (true == this.m_items_dock_bottom)
                    {
                        if (m_focus_index == 0)
                            m_focus_index = this.m_slider_items.Count - 1;
                        else
                            --m_focus_index;

                        this.do_paint();
                    }
                    else
                    {
                        if (this.m_slider_items.Count - 1 == m_focus_index)
                            m_focus_index = 0;
                        else
                            ++m_focus_index;

                        this.do_paint();
                    }
                    return;
                }
            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Releasing Enter or Space selects the focused item; select_slider ignores a focus index
        /// of no_match.
        /// </summary>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            if ((Keys.Return == e.KeyCode) || (Keys.Space == e.KeyCode))
            {
                m_toggled_index = no_match;
                select_slider(m_focus_index);
            }
            base.OnKeyUp(e);
        }

        /// <summary>
        /// Pressing Enter or Space gives the focused item the pressed look until the key is
        /// released.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if ((Keys.Return == e.KeyCode) || (Keys.Space == e.KeyCode))
            {
                if (no_match != m_focus_index)
                {
                    m_toggled_index = m_focus_index;
                    this.do_paint();
                }
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Paints the full image here as well as in OnPaint, before the base background paint runs.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            do_paint(pevent.Graphics);
            base.OnPaintBackground(pevent);
        }

        /// <summary>
        /// The window bounds depend on the client size, so they are recomputed, moving the window,
        /// on every resize before the repaint.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            calculate_item_window_rect();
            do_paint();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Stands for none in every index field and is also what the browse methods return when
        /// nothing was hit.
        /// </summary>
        public const int no_match = -1;
        /// <summary>
        /// Passed as the starting height to each MeasureItemEventArgs; on_measure_item leaves it
        /// unchanged.
        /// </summary>
        public const int default_item_height = 26;
        /// <summary>
        /// Equal to the initial values of m_items_dock_bottom and m_slider_style.
        /// </summary>
        public const bool default_dock_pos = true;
        public const bool default_style = true;

    }
}
