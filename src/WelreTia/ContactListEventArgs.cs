/*
 * Wraps one ContactListEvent value, fixed by the constructor, that tells handlers which
 * contact-list event occurred.
 */
using System;

namespace WelreTia
{
    public class ContactListEventArgs:EventArgs
    {
        ContactListEvent _event;

        public ContactListEventArgs(ContactListEvent what)
        {
            _event = what;
        }

        public ContactListEvent Event
        {
            get { return _event; }
        }
    }
}
