/*
 * Describes a contact's move between groups: the contact, the group it was added to and the group
 * it was removed from, both given as strings. Every property has a public setter, so handlers can
 * rewrite these values for the handlers that run after them.
 */
using System;

namespace WelreTia
{
    public class ContactGroupAssociateChangedEventArgs : EventArgs
    {
        private Contact _contact;
        private string _addTo;
        private string _removeFrom;

        public ContactGroupAssociateChangedEventArgs(Contact contact, string addTo, string removeFrom)
        {
            _contact = contact;
            _addTo = addTo;
            _removeFrom = removeFrom;
        }

        public Contact Contact
        {
            get { return _contact; }
            set { _contact = value; }
        }

        public string AddTo
        {
            get { return _addTo; }
            set { _addTo = value; }
        }

        public string RemoveFrom
        {
            get { return _removeFrom; }
            set { _removeFrom = value; }
        }
    }
}
