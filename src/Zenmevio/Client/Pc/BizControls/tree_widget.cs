/*
 * An owner-drawn, scrolling tree control whose items are item_type objects held in a std.tree and
 * addressed through its iterators. do_layout walks the expanded branches into m_visible_items.
 * Painting, hit-testing, arrow-key movement and Shift range selection all read that list. Changes
 * made without a repaint clear the list, and the next paint or hit-test rebuilds it. Mouse and key
 * handlers first update the hover, focus and selection iterators and then forward the event to the
 * item under the pointer, which draws itself and may raise its own events. A press that moves
 * farther than the system drag size starts a drag. A release on the item that was already focused
 * and solely selected starts in-place editing, which ends on Enter, Escape or loss of focus.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using std;

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// Messages the widgets post to themselves.
    /// </summary>
    public enum win32_message : uint
    {
        /// <summary>
        /// 0x0400 is the Win32 WM_USER base, so this message is WM_USER + 0x100; WndProc answers it
        /// by laying out and repainting.
        /// </summary>
        WM_USER_UPDATE_WIDGET = 0x0400 + 0x0100
    }

    /// <summary>
    /// What a posted WM_USER_UPDATE_WIDGET asks the tree to do.
    /// </summary>
    public enum tree_widget_update_type
    {
        tu_repaint = 0,
        tu_relayout = 1
    }

    /// <summary>
    /// How the rows of a tree are placed: every item on its own row (multiline_corrent), or items
    /// with a width of their own set side by side as tiles that wrap (multiline_single).
    /// </summary>
    public enum TreeDisplayMode
    {
        multiline_corrent,
        multiline_single
    }

    /// <summary>
    /// A scrolling, owner-drawn tree of item_type values kept in a std.tree. The tree lays the
    /// visible items out (children of collapsed items are hidden), gives each its bounds, and
    /// passes paint and mouse events on to the item under the pointer; it keeps the hover, focus
    /// and selected items, edits an item's text in place and drags items.
    /// </summary>
    public class tree_widget : ScrollableControl
    {
        /// <summary>Clipboard format of a dragged tree item.</summary>
        public const string DraggingFormat = "{66FFF7D8-C9A4-4a5d-9707-82D22DF3633F}";

        /// <summary>
        /// OnPaint combines these bits for each item. For example, a hovered, selected item is
        /// drawn with state 3.
        /// </summary>
        [Flags]
        public enum item_state
        {
            normal = 0,
            hover = 1,
            selected = 2,
            expanded = 4,
            focused = 8
        }

        /// <summary>
        /// One value of the tree. The tree sets host and bounds; subclasses draw themselves and
        /// react to the mouse.
        /// </summary>
        public class item_type
        {
            public delegate void OnExpandChangedHandler(object sender, bool bExpanded);
            public delegate void OnExpandChangingHandler(object sender, bool fExpanding, CancelEventArgs args);

            public event OnExpandChangedHandler OnExpandChanged;
            public event OnExpandChangingHandler OnExpandChanging;

            private tree_widget m_host;
            private Rectangle m_bounds;
            /// <summary>
            /// Items start expanded, so a newly inserted parent shows its children at once.
            /// </summary>
            private bool m_expand = true;
            private Color m_fore_color = SystemColors.WindowText;

            /// <summary>
            /// text is what the default draw paints and what in-place editing starts from; context
            /// is left to the caller.
            /// </summary>
            public string text = string.Empty;
            public object context;

            public tree_widget host
            {
                get { return m_host; }
                internal set { m_host = value; }
            }

            /// <summary>The item's place in the tree's client coordinates.</summary>
            public virtual Rectangle bounds
            {
                get { return m_bounds; }
                // Set by do_layout. Bounds are in client coordinates, so they go stale when the
                // control scrolls until the next layout.
                internal set { m_bounds = value; }
            }

            /// <summary>Row height; 20 unless a subclass says otherwise.</summary>
            public virtual int height
            {
                get { return 20; }
            }

            /// <summary>Tile width; 0 takes the whole row.</summary>
            public virtual int width
            {
                // Only the multiline_single mode reads this; in the other mode every item spans
                // the full client width.
                get { return 0; }
            }

            public virtual Color ForeColor
            {
                get { return m_fore_color; }
                internal set { m_fore_color = value; }
            }

            /// <summary>
            /// Whether the children are shown. A change can be refused by an OnExpandChanging
            /// handler; the tree is laid out again after it.
            /// </summary>
            public bool expand
            {
                get { return m_expand; }
                set
                {
                    // Assigning the current value returns early: no events fire and no layout
                    // happens.
                    if (m_expand == value)
                        return;
                    // The handler sees the requested value and can set Cancel, in which case
                    // nothing changes and OnExpandChanged does not fire.
                    if (OnExpandChanging != null)
                    {
                        CancelEventArgs args = new CancelEventArgs();
                        OnExpandChanging(this, value, args);
                        if (args.Cancel)
                            return;
                    }
                    m_expand = value;
                    // Layout runs before OnExpandChanged, so handlers already see the new bounds.
                    if (m_host != null)
                        m_host.relayout();
                    if (OnExpandChanged != null)
                        OnExpandChanged(this, value);
                }
            }

            /// <summary>
            /// Called by the tree when the item leaves it, through erase or remove_allitems.
            /// </summary>
            internal virtual void dispose()
            {
            }

            /// <summary>
            /// Default look: the hover or selection band, and the text after the indent.
            /// </summary>
            internal virtual void draw(Graphics g, Rectangle rc, item_state state)
            {
                if (m_host == null)
                    return;
                if ((state & item_state.selected) == item_state.selected && m_host.select_band_colors != null)
                    crystal_band_tools.draw_crystal_band(g, rc, m_host.select_band_colors, false);
                else if ((state & item_state.hover) == item_state.hover && m_host.hover_band_colors != null)
                    crystal_band_tools.draw_crystal_band(g, rc, m_host.hover_band_colors, false);
                // The text begins indent pixels right of the row's left edge, ellipsised at the
                // right.
                Rectangle rcText = Rectangle.FromLTRB(rc.Left + m_host.indent, rc.Top, rc.Right, rc.Bottom);
                TextRenderer.DrawText(g, text, m_host.Font, rcText, ForeColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix);
            }

            internal virtual void on_mousemove(MouseEventArgs args, Rectangle rcItem)
            {
            }

            internal virtual void on_mouseleave()
            {
            }

            internal virtual void on_mousedown(MouseEventArgs args, Rectangle rcItem)
            {
            }

            /// <summary>True when the item handled the click itself.</summary>
            internal virtual bool on_mouseup(MouseEventArgs args, Rectangle rcItem)
            {
                // Returning false lets the tree go on to start in-place editing on a qualifying
                // click.
                return false;
            }

            internal virtual void on_mousedoubleclick(MouseEventArgs args, Rectangle rcItem)
            {
            }

            /// <summary>
            /// Editing started by a click on the focused item: the item places the edit box and
            /// gives the starting text, or cancels.
            /// </summary>
            internal virtual void on_before_edit(Rectangle rcItem, Point ptClick, ref Rectangle rcEdit, ref string strInitText, ref object context, ref bool fCancel)
            {
            }

            /// <summary>Editing started by the program (begin_edit, F2).</summary>
            internal virtual void on_before_edit(object initParam, ref Rectangle rcEdit, ref string strInitText, ref object context, ref bool fCancel)
            {
            }

            /// <summary>The edit was accepted with strNewText.</summary>
            internal virtual void on_after_edit(string strNewText, object context)
            {
            }
        }

        /// <summary>What a drag of tree items carries, under DraggingFormat.</summary>
        public class dragging_data
        {
            /// <summary>
            /// The item that was pressed to start the drag.
            /// </summary>
            public tree<item_type>.iterator dragging_item;
            /// <summary>
            /// The whole selection at drag start if the pressed item was selected, otherwise only
            /// the pressed item.
            /// </summary>
            public List<tree<item_type>.iterator> dragging_items = new List<tree<item_type>.iterator>();
            /// <summary>
            /// The mouse button held when the drag began.
            /// </summary>
            public MouseButtons toggled_button;
            public tree_widget source;
        }

        public delegate void OnHoverItemChangedHandler(object sender);
        public delegate void OnFocusedItemChangedHandler(object sender);
        public delegate void OnSelectedItemsChangedHandler(object sender);
        public delegate void PreAddSelectedItemHandler(object sender, cancel_event_args_t<tree<item_type>.iterator> args);
        public delegate void PreSelectItemsHandler(object sender, cancel_event_args_t<List<tree<item_type>.iterator>> args);
        public delegate void ItemDoubleClickHandler(object sender, item_type item);

        public event OnHoverItemChangedHandler OnHoverItemChanged;
        public event OnFocusedItemChangedHandler OnFocusedItemChanged;
        public event OnSelectedItemsChangedHandler OnSelectedItemsChanged;
        public event PreAddSelectedItemHandler PreAddSelectedItem;
        public event PreSelectItemsHandler PreSelectItems;
        public event ItemDoubleClickHandler ItemDoubleClick;

        /// <summary>
        /// Protected so subclasses can reach the item tree directly.
        /// </summary>
        protected tree<item_type> m_items = new tree<item_type>();
        protected edit_widget m_item_edit;
        protected PictureBox m_item_edit_backGround;

        /// <summary>
        /// Hover and focus use the end iterator to mean "no item".
        /// </summary>
        private tree<item_type>.iterator m_hover_item = new tree<item_type>.iterator(true);
        private tree<item_type>.iterator m_focus_item = new tree<item_type>.iterator(true);
        /// <summary>
        /// Selection and visible lists hold iterators, which are matched with is_equal rather than
        /// by reference.
        /// </summary>
        private readonly List<tree<item_type>.iterator> m_selected_items = new List<tree<item_type>.iterator>();
        /// <summary>
        /// Pre-order list of the laid-out items. It is cleared whenever the structure changes
        /// without a relayout, and rebuilt lazily by item_at and OnPaint.
        /// </summary>
        private readonly List<tree<item_type>.iterator> m_visible_items = new List<tree<item_type>.iterator>();

        private TreeDisplayMode m_display_mode = TreeDisplayMode.multiline_corrent;
        private int m_indent = 17;
        /// <summary>
        /// The last content height given to AutoScrollMinSize; comparing against it avoids
        /// resetting the scroll range when nothing changed.
        /// </summary>
        private int m_content_height;
        private Image m_expand_image;
        private Image m_collapse_image;
        private Cursor m_normal_cursor = Cursors.Default;
        private bool m_editable;
        private bool m_f2_edit;
        private bool m_multi_select;
        private bool m_item_background_visible;
        private crystal_band_colors m_focus_band_colors;
        private crystal_band_colors m_hover_band_colors;
        private crystal_band_colors m_select_band_colors;

        /// <summary>
        /// The item and context of the open edit, kept for end_edit.
        /// </summary>
        private tree<item_type>.iterator m_editing_item;
        private object m_edit_context;
        /// <summary>
        /// Press state recorded by OnMouseDown and read by OnMouseMove to start a drag and by
        /// OnMouseUp to finish a click.
        /// </summary>
        private tree<item_type>.iterator m_mousedown_item;
        private Point m_mousedown_point;
        private MouseButtons m_mousedown_button;
        private bool m_mousedown_was_focused;
        /// <summary>
        /// Set when a Ctrl-press lands on an already selected item; the removal waits for mouse-up
        /// so that a drag can still carry the item.
        /// </summary>
        private bool m_mousedown_deselect;

        public tree_widget()
        {
            // Double buffering with all painting in WM_PAINT keeps redraws from flickering;
            // Selectable lets the control take focus and receive keys.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            this.AutoScroll = true;
            this.BackColor = SystemColors.Window;

            // One edit box is shared by all items and stays hidden until show_edit places it.
            m_item_edit = new edit_widget();
            m_item_edit.Visible = false;
            m_item_edit.BorderStyle = BorderStyle.FixedSingle;
            // Enter commits, Escape cancels, and losing focus commits.
            m_item_edit.KeyDown += new KeyEventHandler(item_edit_KeyDown);
            m_item_edit.LostFocus += new EventHandler(item_edit_LostFocus);
            m_item_edit_backGround = new PictureBox();
            m_item_edit_backGround.Visible = false;
            m_item_edit_backGround.BackColor = SystemColors.Window;
            this.Controls.Add(m_item_edit);
            // show_edit calls BringToFront on the edit box, so it stays above this background when
            // both are shown.
            this.Controls.Add(m_item_edit_backGround);
        }

        #region Properties

        public tree<item_type>.iterator end
        {
            get { return m_items.end; }
        }

        /// <summary>The first top-level item, or end.</summary>
        public tree<item_type>.iterator first_item
        {
            get { return m_items.begin; }
        }

        public tree<item_type>.iterator hover_item
        {
            get { return m_hover_item; }
        }

        public tree<item_type>.iterator focus_item
        {
            get { return m_focus_item; }
        }

        public List<tree<item_type>.iterator> selected_items
        {
            get { return m_selected_items; }
        }

        /// <summary>Number of items at every level.</summary>
        public int item_count
        {
            // Counts collapsed children too, unlike m_visible_items.
            get { return m_items.size; }
        }

        public bool is_editing_item
        {
            // Editing is defined as the edit box being visible.
            get { return m_item_edit.Visible; }
        }

        public bool ItemEditFocused
        {
            get { return m_item_edit.Visible && m_item_edit.Focused; }
        }

        public virtual TreeDisplayMode DisplayMode
        {
            get { return m_display_mode; }
            set
            {
                m_display_mode = value;
                // The setter lays out again even when the value is unchanged.
                relayout();
            }
        }

        /// <summary>Width of one tree level; children are drawn this far right.</summary>
        public int indent
        {
            get { return m_indent; }
            set
            {
                m_indent = value;
                relayout();
            }
        }

        public Image expand_image
        {
            get { return m_expand_image; }
            // Only a repaint: glyphs do not change any item's bounds.
            set { m_expand_image = value; Invalidate(); }
        }

        public Image collapse_image
        {
            get { return m_collapse_image; }
            set { m_collapse_image = value; Invalidate(); }
        }

        /// <summary>The cursor items go back to when the pointer leaves their hot parts.</summary>
        public Cursor NormalCursor
        {
            get { return m_normal_cursor; }
            // Not applied here; it takes effect the next time the pointer moves.
            set { m_normal_cursor = value; }
        }

        /// <summary>Items can be renamed in place.</summary>
        public bool Editable
        {
            get { return m_editable; }
            set { m_editable = value; }
        }

        /// <summary>F2 renames the focused item.</summary>
        public bool F2Edit
        {
            get { return m_f2_edit; }
            set { m_f2_edit = value; }
        }

        public bool multi_select
        {
            get { return m_multi_select; }
            set { m_multi_select = value; }
        }

        /// <summary>A plain background is shown behind the edit box.</summary>
        public bool ItemBackgroundVisible
        {
            get { return m_item_background_visible; }
            set { m_item_background_visible = value; }
        }

        public crystal_band_colors focus_band_colors
        {
            get { return m_focus_band_colors; }
            set { m_focus_band_colors = value; }
        }

        public crystal_band_colors hover_band_colors
        {
            get { return m_hover_band_colors; }
            set { m_hover_band_colors = value; }
        }

        public crystal_band_colors select_band_colors
        {
            get { return m_select_band_colors; }
            set { m_select_band_colors = value; }
        }

        #endregion

        #region Tree operations

        public static bool is_equal(tree<item_type>.iterator a, tree<item_type>.iterator b)
        {
            // Every comparison in this control goes through this call rather than ==.
            return tree<item_type>.iterator.is_equal(a, b);
        }

        public tree<item_type>.iterator parent(tree<item_type>.iterator it)
        {
            return m_items.parent(it);
        }

        public tree<item_type>.iterator first_child(tree<item_type>.iterator it)
        {
            return m_items.first_child(it);
        }

        public tree<item_type>.iterator last_child(tree<item_type>.iterator it)
        {
            return m_items.last_child(it);
        }

        public tree<item_type>.iterator next_sibling(tree<item_type>.iterator it)
        {
            return m_items.next_sibling(it);
        }

        public tree<item_type>.iterator prev_sibling(tree<item_type>.iterator it)
        {
            return m_items.prev_sibling(it);
        }

        /// <summary>Adds an item at the end of the top level.</summary>
        public tree<item_type>.iterator insert(item_type item, bool fRepaint)
        {
            return insert(item, m_items.root, fRepaint);
        }

        /// <summary>Adds an item as the last child of parent.</summary>
        public tree<item_type>.iterator insert(item_type item, tree<item_type>.iterator parent, bool fRepaint)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            // host is set before the append, so the item can reach the tree from the start.
            item.host = this;
            // Appended as the last child of parent; passing the tree root adds the item at the top
            // level.
            tree<item_type>.iterator it = m_items.append_child(parent, item);
            // Without a repaint the visible list is cleared, so hit-testing never returns stale
            // entries; the next paint or item_at rebuilds it.
            if (fRepaint)
                relayout();
            else
                m_visible_items.Clear();
            return it;
        }

        /// <summary>
        /// Removes the item and its children, and returns the item that followed them.
        /// </summary>
        public tree<item_type>.iterator erase(tree<item_type>.iterator it, bool fRepaint)
        {
            // A null or end iterator changes nothing and returns end.
            if (it == null || it.is_end)
                return end;
            // The edit is closed without committing first, because the edited item may be inside
            // the subtree being erased.
            end_edit(false);
            // Runs before the erase, while the children can still be reached through the
            // iterators.
            forget_subtree(it);
            tree<item_type>.iterator next = m_items.erase(it);
            if (fRepaint)
                relayout();
            else
                m_visible_items.Clear();
            return next;
        }

        private void forget_subtree(tree<item_type>.iterator it)
        {
            // Depth-first: children are forgotten before their parent.
            for (tree<item_type>.iterator child = first_child(it); !child.is_end; child = next_sibling(child))
                forget_subtree(child);
            forget(it);
        }

        /// <summary>Drops an erased item from hover, focus and selection.</summary>
        private void forget(tree<item_type>.iterator it)
        {
            if (is_equal(it, m_hover_item))
                m_hover_item = end;
            if (is_equal(it, m_focus_item))
                m_focus_item = end;
            // Removes every matching entry. OnSelectedItemsChanged is not raised here.
            m_selected_items.RemoveAll(delegate(tree<item_type>.iterator s) { return is_equal(s, it); });
            if (it.data != null)
                it.data.dispose();
        }

        public void remove_allitems(bool fRepaint)
        {
            end_edit(false);
            // Disposes each item the iterator passes before the whole tree is cleared.
            for (tree<item_type>.iterator it = m_items.begin; !it.is_end; it++)
            {
                if (it.data != null)
                    it.data.dispose();
            }
            m_items.clear();
            // Hover, focus, selection and layout are all reset to empty, so no handler touches a
            // removed item.
            m_hover_item = end;
            m_focus_item = end;
            m_selected_items.Clear();
            m_visible_items.Clear();
            if (fRepaint)
                relayout();
        }

        public virtual void clear(bool fRepaint)
        {
            remove_allitems(fRepaint);
        }

        /// <summary>Orders the children of it (root: the top level) by cmp.</summary>
        public void sort_children(tree<item_type>.iterator it, IComparer<item_type> cmp, bool fRepaint)
        {
            // A null comparer leaves the order unchanged and does not clear the layout.
            if (cmp == null)
                return;
            m_items.sort_children(it, cmp);
            if (fRepaint)
                relayout();
            else
                m_visible_items.Clear();
        }

        /// <summary>Repaints one item.</summary>
        public void draw_item(tree<item_type>.iterator it)
        {
            if (it == null || it.is_end || it.data == null)
                return;
            // Only the item's last laid-out rectangle is invalidated; null or end iterators are
            // ignored.
            Invalidate(it.data.bounds);
        }

        /// <summary>Lays the items out again and repaints.</summary>
        public void paint()
        {
            relayout();
        }

        public void SetFocus()
        {
            Focus();
        }

        /// <summary>Expands or collapses the item.</summary>
        public void expand_item(tree<item_type>.iterator it, bool fExpand)
        {
            // Goes through the expand setter, so an OnExpandChanging handler can still refuse.
            if (it != null && !it.is_end && it.data != null)
                it.data.expand = fExpand;
        }

        #endregion

        #region Selection

        public bool is_selected(tree<item_type>.iterator it)
        {
            // A linear scan with is_equal, so its cost grows with the size of the selection.
            return m_selected_items.Exists(delegate(tree<item_type>.iterator s) { return is_equal(s, it); });
        }

        /// <summary>
        /// Adds an item to the selection, unless a PreAddSelectedItem handler cancels.
        /// </summary>
        public bool add_selected_item(tree<item_type>.iterator it, bool fRepaint)
        {
            // Returns false for null, end or an already selected item, and raises no event in
            // those cases.
            if (it == null || it.is_end || is_selected(it))
                return false;
            if (PreAddSelectedItem != null)
            {
                // Cancel starts out false; a handler sets it to keep the item out of the
                // selection.
                cancel_event_args_t<tree<item_type>.iterator> args = new cancel_event_args_t<tree<item_type>.iterator>(false, it);
                PreAddSelectedItem(this, args);
                if (args.Cancel)
                    return false;
            }
            m_selected_items.Add(it);
            if (fRepaint)
                draw_item(it);
            // Raised only after the item has been added and, if requested, repainted.
            raise_selected_changed();
            return true;
        }

        public void remove_selected_item(tree<item_type>.iterator it, bool fRepaint)
        {
            int removed = m_selected_items.RemoveAll(delegate(tree<item_type>.iterator s) { return is_equal(s, it); });
            // A count of 0 means the item was not selected, so no repaint and no event follow.
            if (removed == 0)
                return;
            if (fRepaint)
                draw_item(it);
            raise_selected_changed();
        }

        /// <summary>
        /// Makes items the whole selection, unless a PreSelectItems handler cancels.
        /// </summary>
        public bool select_items(List<tree<item_type>.iterator> items, bool fRepaint)
        {
            // The handler sees the proposed list before it replaces the current selection.
            if (PreSelectItems != null)
            {
                cancel_event_args_t<List<tree<item_type>.iterator>> args = new cancel_event_args_t<List<tree<item_type>.iterator>>(false, items);
                PreSelectItems(this, args);
                if (args.Cancel)
                    return false;
            }
            // The old items are invalidated whatever fRepaint is, so their highlight disappears.
            foreach (tree<item_type>.iterator old in m_selected_items)
                draw_item(old);
            m_selected_items.Clear();
            // The iterators are copied in, so later changes to the caller's list do not affect the
            // selection.
            m_selected_items.AddRange(items);
            if (fRepaint)
            {
                foreach (tree<item_type>.iterator it in m_selected_items)
                    draw_item(it);
            }
            raise_selected_changed();
            return true;
        }

        private void raise_selected_changed()
        {
            if (OnSelectedItemsChanged != null)
                OnSelectedItemsChanged(this);
        }

        private void change_focus_item(tree<item_type>.iterator it)
        {
            // Choosing the current focus item again causes no repaint and no event.
            if (is_equal(it, m_focus_item))
                return;
            draw_item(m_focus_item);
            // A null argument is stored as end, keeping focus_item non-null.
            m_focus_item = it ?? end;
            draw_item(m_focus_item);
            if (OnFocusedItemChanged != null)
                OnFocusedItemChanged(this);
        }

        private void change_hover_item(tree<item_type>.iterator it)
        {
            if (is_equal(it, m_hover_item))
                return;
            tree<item_type>.iterator old = m_hover_item;
            m_hover_item = it ?? end;
            // The old item is told the pointer left before it is repainted, so it can reset its
            // own state, such as the cursor.
            if (!old.is_end && old.data != null)
            {
                old.data.on_mouseleave();
                draw_item(old);
            }
            draw_item(m_hover_item);
            if (OnHoverItemChanged != null)
                OnHoverItemChanged(this);
        }

        #endregion

        #region Layout

        /// <summary>Lays the items out again and repaints the whole tree.</summary>
        public void relayout()
        {
            do_layout();
            Invalidate();
        }

        /// <summary>
        /// Places the visible items top to bottom in pre-order (children of collapsed items are
        /// skipped). Items of their own width are set side by side as tiles in the
        /// multiline_single mode. Bounds are in client coordinates, so they follow the scroll.
        /// </summary>
        private void do_layout()
        {
            m_visible_items.Clear();
            // A negative client width is clamped to 0.
            int width = Math.Max(0, this.ClientSize.Width);
            // AutoScrollPosition.Y is zero or negative. When scrolled down 40 pixels, scroll is
            // 40, and an item at content offset 60 gets a bounds top of 20.
            int scroll = -this.AutoScrollPosition.Y;
            int y = 0, x = 0, row_height = 0;
            collect_visible(m_items.root);
            foreach (tree<item_type>.iterator it in m_visible_items)
            {
                item_type item = it.data;
                int item_width = item.width;
                // In tile mode, items with a width of their own are packed side by side.
                if (m_display_mode == TreeDisplayMode.multiline_single && item_width > 0)
                {
                    // Wraps when the tile would pass the right edge, but never at the start of a
                    // row, so a tile wider than the control still gets a row. With width 200 and
                    // 80-pixel tiles, the third tile at x 160 wraps.
                    if (x > 0 && x + item_width > width)
                    {
                        y += row_height;
                        x = 0;
                        row_height = 0;
                    }
                    item.bounds = new Rectangle(x, y - scroll, item_width, item.height);
                    x += item_width;
                    // The tallest tile sets the height of its row.
                    row_height = Math.Max(row_height, item.bounds.Height);
                    continue;
                }
                // A full-width item closes any open tile row before taking its own row.
                if (x > 0)
                {
                    y += row_height;
                    x = 0;
                    row_height = 0;
                }
                item.bounds = new Rectangle(0, y - scroll, width, item.height);
                y += item.bounds.Height;
            }
            // Counts the last tile row if the list ended inside it.
            if (x > 0)
                y += row_height;
            if (m_content_height != y)
            {
                m_content_height = y;
                // a width of one: Mono's ScrollableControl sets the hidden horizontal bar's Maximum to the
                // width less one, and a Maximum of -1 makes its Value = 0 throw at the next resize
                this.AutoScrollMinSize = new Size(1, y);
            }
        }

        private void collect_visible(tree<item_type>.iterator parent)
        {
            for (tree<item_type>.iterator it = m_items.first_child(parent); !it.is_end; it = m_items.next_sibling(it))
            {
                // An entry with null data is skipped together with its whole subtree.
                if (it.data == null)
                    continue;
                // host is reassigned on every layout, so every laid-out item points at this tree.
                it.data.host = this;
                m_visible_items.Add(it);
                // Children of collapsed items are left out of the visible list.
                if (it.data.expand)
                    collect_visible(it);
            }
        }

        /// <summary>The visible item at a client point, or end.</summary>
        public tree<item_type>.iterator item_at(Point pt)
        {
            // Rebuilds a list that an insert, erase or sort without repaint cleared.
            if (m_visible_items.Count == 0 && m_items.size > 0)
                do_layout();
            // Returns the first visible item, in pre-order, whose bounds contain the point.
            foreach (tree<item_type>.iterator it in m_visible_items)
            {
                if (it.data != null && it.data.bounds.Contains(pt))
                    return it;
            }
            return end;
        }

        /// <summary>Scrolls so that the item is in view.</summary>
        public void ensure_visible(tree<item_type>.iterator it)
        {
            if (it == null || it.is_end || it.data == null)
                return;
            Rectangle rc = it.data.bounds;
            int scroll = -this.AutoScrollPosition.Y;
            // An item above the view is scrolled to the top edge; one below is scrolled to the
            // bottom edge. With client height 100, no scroll and bounds 90 to 110, the scroll
            // becomes 10.
            if (rc.Top < 0)
                this.AutoScrollPosition = new Point(0, scroll + rc.Top);
            else if (rc.Bottom > this.ClientSize.Height)
                this.AutoScrollPosition = new Point(0, scroll + rc.Bottom - this.ClientSize.Height);
            // Bounds depend on the scroll offset, so layout runs again after scrolling.
            do_layout();
            Invalidate();
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            // Layout follows resizes, so full-row widths track the client width.
            do_layout();
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            // Scrolling moves every item's client bounds, so they are recomputed before the
            // repaint.
            do_layout();
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            do_layout();
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            relayout();
        }

        protected override void WndProc(ref Message m)
        {
            // The message is handled here without passing it on to the base.
            if (m.Msg == (int)win32_message.WM_USER_UPDATE_WIDGET)
            {
                relayout();
                return;
            }
            base.WndProc(ref m);
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Lazily rebuilds the layout if a change cleared it.
            if (m_visible_items.Count == 0 && m_items.size > 0)
                do_layout();
            Graphics g = e.Graphics;
            // Iterates a copy, so a draw that changes the visible list cannot break the loop.
            foreach (tree<item_type>.iterator it in m_visible_items.ToArray())
            {
                item_type item = it.data;
                // Items with no height or outside the clip rectangle are not drawn.
                if (item == null || item.bounds.Height <= 0 || !item.bounds.IntersectsWith(e.ClipRectangle))
                    continue;
                item_state state = item_state.normal;
                if (is_equal(it, m_hover_item))
                    state |= item_state.hover;
                if (is_selected(it))
                    state |= item_state.selected;
                // The expanded bit is set only for items that have children.
                if (item.expand && !m_items.first_child(it).is_end)
                    state |= item_state.expanded;
                // The focused bit applies only while the control itself has focus; OnGotFocus and
                // OnLostFocus repaint the focus item to match.
                if (is_equal(it, m_focus_item) && Focused)
                    state |= item_state.focused;
                // An exception from one item is logged, and the remaining items are still drawn.
                try
                {
                    item.draw(g, item.bounds, state);
                }
                catch (Exception ex)
                {
                    Zenmevio.Client.Utils.ClientLogger.WriteException(ex);
                }
            }
        }

        #endregion

        #region Mouse and keyboard

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // A drag starts when a button is held and the pointer has moved more than the system
            // drag size from the press point on an item.
            if (m_mousedown_item != null && !m_mousedown_item.is_end && e.Button != MouseButtons.None
                && (Math.Abs(e.X - m_mousedown_point.X) > SystemInformation.DragSize.Width
                    || Math.Abs(e.Y - m_mousedown_point.Y) > SystemInformation.DragSize.Height))
            {
                tree<item_type>.iterator dragging = m_mousedown_item;
                // Cleared before the drag, so one press starts at most one drag.
                m_mousedown_item = null;
                start_drag(dragging, m_mousedown_button);
                return;
            }
            tree<item_type>.iterator it = item_at(e.Location);
            change_hover_item(it);
            // Only the item under the pointer receives the move; over empty space the cursor goes
            // back to NormalCursor.
            if (!it.is_end)
                it.data.on_mousemove(e, it.data.bounds);
            else if (this.Cursor != m_normal_cursor)
                this.Cursor = m_normal_cursor;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            // Clears hover; the previously hovered item gets on_mouseleave.
            change_hover_item(end);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Skipped while the edit box has focus, so a press does not end the edit by taking
            // focus away from it.
            if (!m_item_edit.Focused)
                Focus();
            tree<item_type>.iterator it = item_at(e.Location);
            m_mousedown_item = it;
            m_mousedown_point = e.Location;
            m_mousedown_button = e.Button;
            // True only when the pressed item was already focused and the only selection;
            // OnMouseUp requires it before renaming, so the first click selects and a later one
            // edits.
            m_mousedown_was_focused = !it.is_end && is_equal(it, m_focus_item) && m_selected_items.Count == 1;
            m_mousedown_deselect = false;
            if (it.is_end)
                return;
            if (e.Button == MouseButtons.Left)
            {
                // A Ctrl-press adds an unselected item now, and marks a selected one for removal
                // at mouse-up.
                if (m_multi_select && (ModifierKeys & Keys.Control) == Keys.Control)
                {
                    if (is_selected(it))
                        m_mousedown_deselect = true;
                    else
                        add_selected_item(it, true);
                }
                else if (m_multi_select && (ModifierKeys & Keys.Shift) == Keys.Shift && !m_focus_item.is_end)
                {
                    // A Shift-press selects the visible range from the focused item to the pressed
                    // one.
                    select_items(range(m_focus_item, it), true);
                }
                else if (!is_selected(it))
                {
                    // A plain press on an item that is already selected keeps the multi-selection
                    // for a possible drag; OnMouseUp narrows it if no drag happens.
                    select_items(new List<tree<item_type>.iterator>(new tree<item_type>.iterator[] { it }), true);
                }
            }
            else if (e.Button == MouseButtons.Right && !is_selected(it))
            {
                // A right press on a selected item keeps the selection, so a menu can act on all
                // of it.
                select_items(new List<tree<item_type>.iterator>(new tree<item_type>.iterator[] { it }), true);
            }
            // Focus moves to the pressed item on every press, including Ctrl and Shift presses.
            change_focus_item(it);
            // The item receives the press only after selection and focus are updated.
            it.data.on_mousedown(e, it.data.bounds);
        }

        /// <summary>The visible items from a to b, both included, in screen order.</summary>
        private List<tree<item_type>.iterator> range(tree<item_type>.iterator a, tree<item_type>.iterator b)
        {
            List<tree<item_type>.iterator> result = new List<tree<item_type>.iterator>();
            int ia = m_visible_items.FindIndex(delegate(tree<item_type>.iterator v) { return is_equal(v, a); });
            int ib = m_visible_items.FindIndex(delegate(tree<item_type>.iterator v) { return is_equal(v, b); });
            // If either end is not visible, the range is only b.
            if (ia < 0 || ib < 0)
            {
                result.Add(b);
                return result;
            }
            // With a at index 5 and b at index 2, the result is the items at 2, 3, 4 and 5.
            for (int i = Math.Min(ia, ib); i <= Math.Max(ia, ib); i++)
                result.Add(m_visible_items[i]);
            return result;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            tree<item_type>.iterator down = m_mousedown_item;
            // Cleared so that moves after the release do not start a drag.
            m_mousedown_item = null;
            tree<item_type>.iterator it = item_at(e.Location);
            // A release over empty space ends here, after the press state is cleared.
            if (it.is_end)
                return;
            // A press on one of several selected items keeps them for a drag; released there
            // without one, a Ctrl-press takes that item out, a plain one leaves it alone selected.
            if (m_mousedown_deselect && is_equal(down, it))
                remove_selected_item(it, true);
            else if (e.Button == MouseButtons.Left && ModifierKeys == Keys.None && is_equal(down, it) && m_selected_items.Count > 1)
                select_items(new List<tree<item_type>.iterator>(new tree<item_type>.iterator[] { it }), true);
            // The item sees the release first; returning true prevents in-place editing.
            bool handled = it.data.on_mouseup(e, it.data.bounds);
            // Editing needs the Editable option, a plain left click with no modifiers, and a press
            // and release on the same item that was already the only focused selection.
            if (!handled && e.Button == MouseButtons.Left && m_editable && m_mousedown_was_focused
                && is_equal(down, it) && ModifierKeys == Keys.None)
            {
                Rectangle rcEdit = it.data.bounds;
                string text = it.data.text;
                object context = null;
                bool cancel = false;
                // The item may move the edit rectangle, change the starting text or cancel.
                it.data.on_before_edit(it.data.bounds, e.Location, ref rcEdit, ref text, ref context, ref cancel);
                if (!cancel)
                    show_edit(it, rcEdit, text, context);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            tree<item_type>.iterator it = item_at(e.Location);
            if (it.is_end)
                return;
            // The item sees every double-click, but ItemDoubleClick fires only for the left
            // button.
            it.data.on_mousedoubleclick(e, it.data.bounds);
            if (e.Button == MouseButtons.Left)
                OnItemDoubleClick(this, it.data);
        }

        /// <summary>An item was double-clicked, or Enter/F6 was pressed on the focused item.</summary>
        protected virtual void OnItemDoubleClick(object sender, item_type item)
        {
            if (ItemDoubleClick != null)
                ItemDoubleClick(sender, item);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            // Marks the arrow keys as input keys so they reach OnKeyDown instead of moving focus
            // between controls.
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Keys that are already handled, or that arrive while editing, are ignored.
            if (e.Handled || m_item_edit.Visible)
                return;
            // FindIndex gives -1 when nothing is focused.
            int index = m_visible_items.FindIndex(delegate(tree<item_type>.iterator v) { return is_equal(v, m_focus_item); });
            switch (e.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                    if (m_visible_items.Count == 0)
                        return;
                    // Clamped at both ends. With 3 visible items, Down from index 2 stays at 2;
                    // with no focus (-1), both Up and Down go to index 0.
                    index = e.KeyCode == Keys.Up ? Math.Max(0, index - 1) : Math.Min(m_visible_items.Count - 1, index + 1);
                    // The selection is replaced by the new item, which also becomes focused and is
                    // scrolled into view.
                    tree<item_type>.iterator next = m_visible_items[index];
                    select_items(new List<tree<item_type>.iterator>(new tree<item_type>.iterator[] { next }), true);
                    change_focus_item(next);
                    ensure_visible(next);
                    e.Handled = true;
                    break;
                case Keys.Left:
                case Keys.Right:
                    // Left collapses and Right expands, and only for items with children.
                    if (!m_focus_item.is_end && !m_items.first_child(m_focus_item).is_end)
                        expand_item(m_focus_item, e.KeyCode == Keys.Right);
                    e.Handled = true;
                    break;
                case Keys.Enter:
                    // Enter reports the focused item the same way as a left double-click.
                    if (!m_focus_item.is_end)
                        OnItemDoubleClick(this, m_focus_item.data);
                    e.Handled = true;
                    break;
                case Keys.F2:
                    // F2 needs both F2Edit and Editable.
                    if (m_f2_edit && m_editable && !m_focus_item.is_end)
                        begin_edit(m_focus_item, null);
                    e.Handled = true;
                    break;
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            draw_item(m_focus_item);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            draw_item(m_focus_item);
        }

        #endregion

        #region In-place editing

        /// <summary>
        /// Starts renaming an item: the item places the edit box and gives the text, or cancels.
        /// </summary>
        public bool begin_edit(tree<item_type>.iterator it, object initParam)
        {
            if (it == null || it.is_end || it.data == null)
                return false;
            // Scrolls first, so the bounds used for the edit box are current.
            ensure_visible(it);
            Rectangle rcEdit = it.data.bounds;
            string text = it.data.text;
            object context = null;
            bool cancel = false;
            // initParam is passed through to the item unchanged.
            it.data.on_before_edit(initParam, ref rcEdit, ref text, ref context, ref cancel);
            if (cancel)
                return false;
            show_edit(it, rcEdit, text, context);
            return true;
        }

        private void show_edit(tree<item_type>.iterator it, Rectangle rcEdit, string text, object context)
        {
            m_editing_item = it;
            m_edit_context = context;
            if (m_item_background_visible)
            {
                // The background is one pixel larger on each side than the edit box.
                m_item_edit_backGround.Bounds = Rectangle.Inflate(rcEdit, 1, 1);
                m_item_edit_backGround.Visible = true;
            }
            m_item_edit.Bounds = rcEdit;
            m_item_edit.Text = text ?? string.Empty;
            m_item_edit.Visible = true;
            m_item_edit.BringToFront();
            m_item_edit.Focus();
            // The text is all selected, so typing replaces it.
            m_item_edit.SelectAll();
        }

        /// <summary>Ends renaming; with fCommit the item gets the new text.</summary>
        public void end_edit(bool fCommit)
        {
            // Returns when no edit is open. The state is cleared and the box hidden before
            // committing, so the LostFocus that hiding or Focus() can trigger calls back in and
            // finds nothing to do.
            if (!m_item_edit.Visible)
                return;
            tree<item_type>.iterator it = m_editing_item;
            object context = m_edit_context;
            m_editing_item = null;
            m_edit_context = null;
            m_item_edit.Visible = false;
            m_item_edit_backGround.Visible = false;
            if (fCommit && it != null && !it.is_end && it.data != null)
            {
                // An exception from on_after_edit is logged; the box has already closed.
                try
                {
                    it.data.on_after_edit(m_item_edit.Text, context);
                }
                catch (Exception ex)
                {
                    Zenmevio.Client.Utils.ClientLogger.WriteException(ex);
                }
            }
            // Focus returns to the tree so keyboard navigation continues.
            Focus();
            Invalidate();
        }

        private void item_edit_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                // SuppressKeyPress keeps the Enter or Escape key press from reaching the edit box.
                e.SuppressKeyPress = true;
                end_edit(true);
            }
            else if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
                end_edit(false);
            }
        }

        private void item_edit_LostFocus(object sender, EventArgs e)
        {
            // Clicking elsewhere keeps the typed text by committing it.
            end_edit(true);
        }

        #endregion

        #region Drag and drop

        private void start_drag(tree<item_type>.iterator it, MouseButtons button)
        {
            dragging_data data = new dragging_data();
            data.dragging_item = it;
            data.toggled_button = button;
            data.source = this;
            // A pressed item that is selected drags the whole selection with it; otherwise only
            // the pressed item is dragged.
            data.dragging_items.AddRange(is_selected(it) ? m_selected_items : new List<tree<item_type>.iterator>(new tree<item_type>.iterator[] { it }));
            bool cancel = false;
            // A subclass can refuse the drag before DoDragDrop starts.
            OnPreDragItem(data, ref cancel);
            if (cancel)
                return;
            DataObject obj = new DataObject();
            obj.SetData(DraggingFormat, data);
            // DoDragDrop does not return until the drop or the cancel.
            DoDragDrop(obj, DragDropEffects.Copy | DragDropEffects.Move);
        }

        /// <summary>A drag of data is about to start; set fCancel to refuse it.</summary>
        protected virtual void OnPreDragItem(dragging_data data, ref bool fCancel)
        {
        }

        /// <summary>Tree items are dragged over this tree.</summary>
        protected virtual void OnDragItemOver(DragEventArgs drgevent, dragging_data data)
        {
        }

        /// <summary>Tree items are dragged over this tree onto an item (hover_item).</summary>
        protected virtual void OnDragItemIntoOver(DragEventArgs drgevent, dragging_data data)
        {
        }

        /// <summary>Tree items were dropped on this tree; hover_item is the target.</summary>
        protected virtual void OnDragDropItem(dragging_data data)
        {
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter(drgevent);
            // Entering is handled like moving over, so the effect is set as soon as the pointer
            // arrives.
            OnDragOver(drgevent);
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);
            // Data in any other format is ignored and its effect is left as it is.
            dragging_data data = drgevent.Data.GetData(DraggingFormat) as dragging_data;
            if (data == null)
                return;
            // The effect starts as None; a subclass accepts the drop by setting it in
            // OnDragItemOver or OnDragItemIntoOver.
            drgevent.Effect = DragDropEffects.None;
            // The drop point comes in screen coordinates and is converted to client coordinates.
            // Hover follows the pointer during the drag, so hover_item is the target under it.
            change_hover_item(item_at(PointToClient(new Point(drgevent.X, drgevent.Y))));
            OnDragItemOver(drgevent, data);
            if (!m_hover_item.is_end)
                OnDragItemIntoOver(drgevent, data);
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            dragging_data data = drgevent.Data.GetData(DraggingFormat) as dragging_data;
            if (data == null)
                return;
            // Hover is set to the item under the drop point, so OnDragDropItem reads its target
            // from hover_item.
            change_hover_item(item_at(PointToClient(new Point(drgevent.X, drgevent.Y))));
            OnDragDropItem(data);
        }

        #endregion
    }
}
