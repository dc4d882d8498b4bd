/*
 * Starts with an empty list of deleted contact groups; the raiser fills it through the get-only
 * ContactGroups collection, which is never null.
 */
using System;
using System.Collections.Generic;

namespace WelreTia
{
    public class ContactGroupDeletedEventArgs : EventArgs
    {
        private ICollection<ContactGroupBase> _contactGroup;
        
        public ContactGroupDeletedEventArgs()
        {
            _contactGroup = new List<ContactGroupBase>();
        }

        public ICollection<ContactGroupBase> ContactGroups
        {
            get { return _contactGroup; }
        }
    }
}
