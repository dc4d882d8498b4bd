/*
 * A typed wrapper over listbox_widget. Its add and insert methods give elements that are item_type
 * this list as owner before storing them. Its read methods return default or -1 instead of
 * throwing when an index is out of range or the stored item is not a t_element.
 */
using System;

using System.Windows.Forms;


namespace Zenmevio.Client.Pc.BizControls
{
    public class listbox_widget_t<t_element> : listbox_widget
    {
        public void insert(int index, t_element obj)
        {
            if (null != obj)
            {
                if (obj is item_type)
                {
                    (obj as item_type).owner = this;
                }
            }
            Items.Insert(index, obj);
        }

        public int add(t_element obj)
        {
            if (null != obj)
            {
                if (obj is item_type)
                {
                    (obj as item_type).owner = this;
                }
            }
            return Items.Add(obj);
        }

        /// <summary>
        /// objs must not be null, since foreach over a null array throws; null elements are still
        /// added, just without an owner being set.
        /// </summary>
        public void addrange(t_element[] objs)
        {
            foreach (t_element obj in objs)
            {
                if (null != obj)
                {
                    if (obj is item_type)
                    {
                        (obj as item_type).owner = this;
                    }
                }
                Items.Add(obj);
            }
        }

        /// <summary>
        /// Guards both the index range and the stored type, so a foreign object placed in Items
        /// through the base list yields default rather than an InvalidCastException.
        /// </summary>
        public t_element get_item(int index)
        {
            if (0 > index || index >= Items.Count)
            {
                return default(t_element);
            }
            if (! (Items[index] is t_element))
            {
                return default(t_element);
            }
            return (t_element)Items[index];
        }

        public t_element get_selected_item()
        { return get_item(SelectedIndex); }

        /// <summary>
        /// An out-of-range index is returned unchanged, so -1 for no selection stays -1, while an
        /// in-range item of another type also yields -1.
        /// </summary>
        public int get_selected_index()
        {
            if (0 > SelectedIndex || SelectedIndex >= Items.Count)
            { return SelectedIndex; }
            if (! (Items[SelectedIndex] is t_element))
            { return -1; }
            return SelectedIndex;
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
