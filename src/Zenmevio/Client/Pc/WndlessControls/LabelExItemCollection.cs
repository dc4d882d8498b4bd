/*
 * Keeps a WndlessLabel's text runs in an ordered list and exposes them as an ICollection. Every
 * Add overload ends in Add(LabelExItem), which appends the item and then asks the owning label to
 * re-run its auto-size. The other collection members pass straight through to the list.
 * HasMultiFont lets the label ask whether any run carries a font of its own.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;

namespace Zenmevio.Client.Pc.WndlessControls
{
    public class LabelExItemCollection : ICollection<LabelExItem>, IEnumerable<LabelExItem>, IEnumerable
    {
        private List<LabelExItem> _col;
        /// <summary>
        /// Label that is told to re-measure itself whenever an item is appended.
        /// </summary>
        private WndlessLabel _owner;
        public LabelExItemCollection(WndlessLabel owner)
        {
            _owner = owner;
            _col = new List<LabelExItem>();
        }

        public LabelExItem this[int index]
        {
            get
            {
                return _col[index];
            }
        }

        /// <summary>
        /// With no colour or font given, the item gets Color.Transparent and a null font.
        /// </summary>
        public LabelExItem Add(string text)
        {
            return Add(text, Color.Transparent, null);
        }
        public LabelExItem Add(string text, Color foreColor)
        {
            return Add(text, foreColor, null);
        }

        public LabelExItem Add(string text, Color foreColor, Font font)
        {
            LabelExItem item = new LabelExItem(text, foreColor, font);
            Add(item);
            return item;
        }

        /// <summary>
        /// True as soon as one item has a non-null Font; an empty collection gives false.
        /// </summary>
        internal bool HasMultiFont()
        {
            foreach (LabelExItem item in _col)
            {
                if (item.Font != null)
                    return true;
            }
            return false;
        }

        #region ICollection<LabelExItem> 成员

        /// <summary>
        /// The owner is resized after the append, so the new run is already part of the measured
        /// content.
        /// </summary>
        public void Add(LabelExItem item)
        {
            _col.Add(item);
            _owner.InnerDoAutoSize(true);
        }

        public void Clear()
        {
            _col.Clear();
        }

        public bool Contains(LabelExItem item)
        {
            return _col.Contains(item);
        }

        void ICollection<LabelExItem>.CopyTo(LabelExItem[] array, int arrayIndex)
        {
            _col.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _col.Count; }
        }

        /// <summary>
        /// Reports the inner list's flag, which is false for a List, so callers see a writable
        /// collection.
        /// </summary>
        bool ICollection<LabelExItem>.IsReadOnly
        {
            get
            {
                return ((ICollection<LabelExItem>)_col).IsReadOnly;
            }
        }

        public bool Remove(LabelExItem item)
        {
            return _col.Remove(item);
        }

        #endregion

        #region IEnumerable<LabelExItem> 成员

        /// <summary>
        /// Boxes the list's struct enumerator into the generic interface; enumeration order is
        /// insertion order.
        /// </summary>
        public IEnumerator<LabelExItem> GetEnumerator()
        {
            return (IEnumerator<LabelExItem>)_col.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable)_col).GetEnumerator();
        }

        #endregion
    }
}
