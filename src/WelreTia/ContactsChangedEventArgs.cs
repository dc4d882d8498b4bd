/*
 * Gathers many single-contact change records into one event; the list starts empty, is never null,
 * and callers add to it through the get-only property.
 */
using System;
using System.Collections.Generic;

namespace WelreTia
{
    public class ContactsChangedEventArgs : EventArgs
    {
        List<ContactChangedEventArgs> _col;

        public ContactsChangedEventArgs()
        {
            this._col = new List<ContactChangedEventArgs>();
        }

        public List<ContactChangedEventArgs> ContactChangedEventArgsCollection
        {
            get { return _col; }
        }
    }
}
