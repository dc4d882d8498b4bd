/*
 * Keeps an ordered list of dialogs that can be counted, indexed and enumerated. Adding a dialog
 * also raises an add-dialog event on that dialog's current conversation. Removing or clearing only
 * drops entries from the list and raises no event.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace WelreTia
{
    public class DialogCollection : System.Collections.Generic.IEnumerable<Dialog>
    {
        List<Dialog> _col;

        public DialogCollection()
        {
            _col = new List<Dialog>();
        }

        public int Count
        {
            get { return _col.Count; }
        }

        public bool Contains(Dialog item)
        {
            return _col.Contains(item);
        }

        public void Add(Dialog item)
        {
            _col.Add(item);
            // Raised after the insert, so handlers already find the dialog in this collection.
            item.CurrentConversation.RaiseAddDialog(new DialogEventArgs(item));
        }

        public void Remove(Dialog item)
        {
            if (_col.Contains(item))
            {
                _col.Remove(item);
            }
        }

        public void Clear()
        {
            // Walks backwards so each removal does not shift the indices still to be visited.
            for (int i = _col.Count - 1; i >= 0; i--)
            {
                Remove(_col[i]);
            }
        }

        public Dialog this[int index]
        {
            get { return _col[index]; }
        }

        #region IEnumerable<Dialog> Members

        public IEnumerator<Dialog> GetEnumerator()
        {
            return _col.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _col.GetEnumerator();
        }

        #endregion
    }
}
