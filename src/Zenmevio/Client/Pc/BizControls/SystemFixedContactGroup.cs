/*
 * Keeps a contact group whose membership is decided by a predicate given at construction.
 * UpdateBelong re-tests one contact at a time against that predicate, adding it to or removing it
 * from Contacts. Contacts are looked up by their raw URI. InfoChanged is raised only when
 * membership actually changes, so callers must pass each changed contact through UpdateBelong to
 * keep Contacts current.
 */
using System;
using System.Collections.Generic;
using WelreTia;

namespace Zenmevio.Client.Pc.BizControls
{
    public class SystemFixedContactGroup
    {
        public delegate bool IsBelongDelegete(Contact contact);

        private string _name;
        private int _id;
        private IsBelongDelegete _isBelong;
        private ContactCollection _contacts;
        private int _sortIndex;

        private User _owner;
        public SystemFixedContactGroup(User owner, int id, string name, int sortIndex, IsBelongDelegete isBelongDelegete)
        {
            _owner = owner;
            _isBelong = isBelongDelegete;
            _name = name;
            _id = id;
            _sortIndex = sortIndex;
            _contacts = new ContactCollection();
        }

        public int SortIndex
        {
            get { return _sortIndex; }
        }

        public User Owner
        {
            get { return _owner; }
        }

        public string Name
        {
            get { return _name; }
        }
        public ContactCollection Contacts
        {
            get { return _contacts; }
        }
        public int Id
        {
            get { return _id; }
        }
        /// <summary>
        /// With no predicate supplied, no contact belongs, so UpdateBelong can only remove
        /// contacts.
        /// </summary>
        public bool IsBelong(Contact contact)
        {
            if (_isBelong != null)
            {
                return _isBelong(contact);
            }
            return false;
        }
        public event EventHandler InfoChanged;

        /// <summary>
        /// Returns current membership, not whether anything changed: a contact that is already
        /// present and still matches returns true and raises no event.
        /// </summary>
        public bool UpdateBelong(Contact contact)
        {
            if (IsBelong(contact))
            {
                // The lookup by raw URI keeps a contact from being added twice.
                if (Contacts[contact.Uri.Raw] == null)
                {
                    this.Contacts.Add(contact);
                    if (InfoChanged != null)
                    {
                        this.InfoChanged(this, EventArgs.Empty);
                    }
                }
                return true;
            }
            else
            {
                if (Contacts[contact.Uri.Raw] != null)
                {
                    this.Contacts.Remove(contact);
                    if (InfoChanged != null)
                    {
                        this.InfoChanged(this, EventArgs.Empty);
                    }
                }
                return false;
            }
        } 
    }
}
