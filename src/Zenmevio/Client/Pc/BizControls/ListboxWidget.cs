/*
 * Extends ListBox so that item painting, item height and the empty-area background are handed to a
 * pluggable drawer, and so that a selection change can be vetoed through SelectedIndexChanging
 * before SelectedIndexChanged reaches listeners. Items can be ordinary objects, separator headers,
 * or buddylistbox_item rows whose setters repaint their own row. Sorting uses compare_func when
 * one is set. Attaching a drawer through the drawer setter registers the list, which switches it
 * to the drawer's owner-draw mode.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
namespace Zenmevio.Client.Pc.BizControls
{
    public class listbox_widget : ListBox
    {
        public class item_type
        {
            /// <summary>
            /// Set to the list that holds the item. buddylistbox_item needs it to repaint its row
            /// and does nothing while it is null.
            /// </summary>
            internal listbox_widget owner;
        }
        public class cancel_select_event_args : CancelEventArgs
        {
            public int new_selected_index
            {
                get
                {
                    return m_new_selected_index;
                }
            }
            public int old_selected_index
            {
                get
                {
                    return m_old_selected_index;
                }
            }
            internal int m_new_selected_index = -1;
            internal int m_old_selected_index = -1;
        }
        public delegate void cancel_select_event_handler(object sender, cancel_select_event_args args);

        public event cancel_select_event_handler SelectedIndexChanging;

        /// <summary>
        /// True only while pre_select restores a vetoed selection, so the nested change
        /// notification is ignored.
        /// </summary>
        private bool m_selected_index_guarded = false;

        public class separator
        {
            private string m_name;
            public string name
            {
                get
                {
                    return m_name;
                }
                set
                {
                    m_name = value;
                }
            }
            public separator(string name)
            {
                m_name = name;
            }
        }
        /// <summary>
        /// Returns true when e1 must come before e2.
        /// </summary>
        public delegate bool compare_func_type(object e1, object e2);
        private compare_func_type m_compare_func = null;
        public compare_func_type compare_func
        {
            set
            {
                m_compare_func = value;
                // Setting a comparer re-sorts at once when Sorted is on. Setting null does not
                // re-sort.
                if (m_compare_func != null)
                {
                    if (this.Sorted)
                    {
                        this.Sort();
                    }
                }
            }
        }

        private listbox_drawer_base m_drawer;
        public listbox_drawer_base drawer
        {
            get
            {
                // A default headiconlist_drawer is created on the first read and stored, without
                // going through register.
                if (null == m_drawer)
                {
                    m_drawer = new headiconlist_drawer();
                }
                return m_drawer;
            }
            set
            {
                // The old drawer forgets this list first, so a drawer shared by several lists
                // repaints only those still attached. If the new drawer refuses to register, the
                // field is cleared.
                if (m_drawer != null)
                {
                    m_drawer.unregister(this);
                }
                m_drawer = value;
                if (m_drawer != null)
                {
                    if (!m_drawer.register(this))
                    {
                        m_drawer = null;
                    }
                }
            }
        }

        public listbox_widget()
        {
        }
        /// <summary>
        /// The index last accepted by pre_select. It is compared with SelectedIndex to detect a
        /// real change, and it is restored when a change is vetoed.
        /// </summary>
        int m_current_selected_index = -1;
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            // Reads the field, not the drawer getter, so painting never creates the default
            // drawer. An index outside the item range is skipped.
            if (null == m_drawer)
                return;
            if (0 > e.Index || this.Items.Count <= e.Index)
                return;
            m_drawer.draw_host_item(this, e);
        }
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            if (m_drawer != null)
            {
                m_drawer.measure_host_item(this, e);
            }
        }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A right click selects the item under the pointer, or clears the selection over empty
            // space. The change still passes through pre_select and can be vetoed.
            if (MouseButtons.Right == e.Button)
            {
                bool bNoneItemAtPosition = true;
                for (int i = 0; i < this.Items.Count; ++i)
                {
                    if (GetItemRectangle(i).Contains(e.Location))
                    {
                        this.SelectedIndex = i;
                        bNoneItemAtPosition = false;
                        break;
                    }
                }
                if (bNoneItemAtPosition)
                {
                    this.SelectedIndex = -1;
                }
            }
            base.OnMouseDown(e);
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            this.Invalidate();
            base.OnSizeChanged(e);
        }
        protected override void WndProc(ref Message m)
        {
            if (null != m_drawer)
            {
                // For message 0x14, the base handler runs first. The result is then set to 1, and
                // the drawer paints the background on the device context passed in WParam.
                // Returning here skips the base call at the end.
                if (0x14 == m.Msg)
                {
                    base.WndProc(ref m);
                    m.Result = new IntPtr(0x1);
                    using (Graphics g = Graphics.FromHdc(m.WParam))
                    {
                        m_drawer.draw_background(this, g);
                    }
                    return;
                }
                else if (0x201 == m.Msg)
                {
                    if (0 < this.Items.Count)
                    {
                        Rectangle rect = this.GetItemRectangle(this.Items.Count - 1);
                        // The upper 16 bits of LParam are compared with the bottom of the last
                        // item. A press below it clears the selection, and the message is not
                        // passed to base.
                        int hpos = (int)(m.LParam) >> 16;
                        if (hpos > rect.Bottom)
                        {
                            this.SelectedIndex = -1;
                            return;
                        }
                    }
                }
            }

            base.WndProc(ref m);
        }
        protected override void Dispose(bool disposing)
        {
            // Going through the setter unregisters the list from its drawer before disposal.
            this.drawer = null;
            m_current_selected_index = -1;
            base.Dispose(disposing);
        }

        protected override void Sort()
        {
            if (null != m_compare_func)
            {
                // Bubble sort from the end, repeated until a pass makes no swap. Example with e1 <
                // e2 on 3,1,2: pass one gives 1,3,2, pass two gives 1,2,3, and pass three swaps
                // nothing and stops. compare_func must return false for equal items, or they swap
                // on every pass and the loop never ends.
                if (1 < this.Items.Count)
                {
                    bool swapped = false;
                    do
                    {
                        int i = this.Items.Count - 1;
                        swapped = false;
                        for (; i - 1 >= 0; --i)
                        {
                            if (m_compare_func(this.Items[i], this.Items[i - 1]))
                            {
                                object tmp = this.Items[i];
                                this.Items[i] = this.Items[i - 1];
                                this.Items[i - 1] = tmp;
                                swapped = true;
                            }
                        }
                    } while (swapped);
                }
            }
            else
            {
                base.Sort();
            }
        }
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // Listeners of SelectedIndexChanged see only changes that pre_select accepted.
            if (this.pre_select())
            {
                base.OnSelectedIndexChanged(e);
            }
        }
        private void on_pre_select(cancel_select_event_args args)
        {
            cancel_select_event_handler target = this.SelectedIndexChanging;
            if (null != target)
            {
                target(this, args);
            }
        }

        /// <summary>
        /// Returns false for the nested call made while restoring, for an index equal to the last
        /// accepted one, and for a vetoed change. Example: with 2 accepted and the user picking 5,
        /// a handler that sets Cancel makes the list select 2 again under the guard. Neither call
        /// raises SelectedIndexChanged, and 2 stays accepted.
        /// </summary>
        private bool pre_select()
        {
            if (m_selected_index_guarded)
            {
                return false;
            }
            if (m_current_selected_index == this.SelectedIndex)
            {
                return false;
            }

            cancel_select_event_args args = new cancel_select_event_args();
            args.Cancel = false;
            args.m_new_selected_index = this.SelectedIndex;
            args.m_old_selected_index = m_current_selected_index;
            on_pre_select(args);
            if (args.Cancel)
            {
                m_selected_index_guarded = true;
                try
                {
                    this.SelectedIndex = m_current_selected_index;
                }
                finally
                {
                    m_selected_index_guarded = false;
                }
                return false;
            }
            m_current_selected_index = this.SelectedIndex;
            return true;
        }

        /// <summary>
        /// Separators are plain items. The drawer decides how they look and how tall they are.
        /// </summary>
        public void insert_separator(int index, string name)
        {
            this.Items.Insert(index, new separator(name));
        }
        public int add_separator(string name)
        {
            return this.Items.Add(new separator(name));
        }
    }
    public class buddylistbox_item<t_context> : listbox_widget.item_type
    {
        private string m_name;
        private string m_personal_message;
        private string m_prompt;
        private object m_image;
        private t_context m_context;
        /// <summary>
        /// Finds this item's row by a linear search with Equals and repaints only that row's
        /// rectangle. The setters call it after storing the new value.
        /// </summary>
        protected virtual void on_property_changed()
        {
            if (null == this.owner)
            {
                return;
            }
            int i = 0;
            foreach (object item in owner.Items)
            {
                if (item.Equals(this))
                {
                    IntPtr l = owner.Handle;
                    if (!owner.IsDisposed && owner.IsHandleCreated)
                    {
                        owner.Invalidate(owner.GetItemRectangle(i));
                    }
                    break;
                }
                ++i;
            }
        }
        public string name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
                on_property_changed();
            }
        }
        public string personal_message
        {
            get
            {
                return m_personal_message;
            }
            set
            {
                m_personal_message = value;
                on_property_changed();
            }
        }
        /// <summary>
        /// Unlike the other properties, changing prompt does not repaint the row.
        /// </summary>
        public string prompt
        {
            get
            {
                return m_prompt;
            }
            set
            {
                m_prompt = value;
            }
        }
        /// <summary>
        /// Typed as object. The buddy drawer draws it only when it is an Image or an Icon.
        /// </summary>
        public object image
        {
            get
            {
                return m_image;
            }
            set
            {
                m_image = value;
                on_property_changed();
            }
        }
        public t_context context
        {
            get
            {
                return m_context;
            }
            set
            {
                m_context = value;
                on_property_changed();
            }
        }
        public buddylistbox_item(
            string name, string personal_message, object image, t_context context)
        {
            m_name = name;
            m_personal_message = personal_message;
            m_context = context;
            m_image = image;
        }
    }
}
