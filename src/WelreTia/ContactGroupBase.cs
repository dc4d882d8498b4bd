/*
 * Base for a user's contact groups: each group owns a ContactCollection constructed with the group
 * itself and declares an abstract Id, DisplayName and Name. Changes are reported to the owner's
 * contact list only when that list finds this group by Id. InnerOnInfoChanged then also raises
 * InfoChanged. A presence change whose properties include "value" is reported as a change in
 * contact count.
 */
using System;
using System.Runtime.CompilerServices;

using Zenmevio.Client;

namespace WelreTia
{
    public abstract class ContactGroupBase : UserItemBase
    {
        private ContactCollection _contacts;

        protected ContactGroupBase(User owner) : base(owner)
        {
            _contacts = new ContactCollection(this);
        }

        public ContactCollection Contacts { get { return _contacts; } }
        #region abstract

        public abstract int Id { get; }
        public abstract string DisplayName { get; }

        public abstract string Name { get; internal set; }

        #endregion

        #region internal

        internal virtual void ContactPresence_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            // Other presence properties are ignored; only a "value" change counts.
            if (e.ContainsProperty("value"))
            {
                InnerContactCountChanged();
            }
        }

        /// <summary>
        /// The add and remove accessors below are marked Synchronized, so they lock on this
        /// instance while changing the delegate.
        /// </summary>
        event EventHandler _infoChanged;

        public event EventHandler InfoChanged
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _infoChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _infoChanged -= value;
            }
        }

        internal void InnerOnInfoChanged()
        {
            // only if it's exists in contacts list
            if (this.Owner.ContactList.Groups[this.Id] != null)
            {
                // Reported as NameChanged to the contact list; InfoChanged subscribers are
                // notified separately below.
                this.Owner.ContactList.InnerOnContactGroupChanged(new ContactGroupChangedEventArgs(this, ContactGroupEventType.NameChanged));
            }

            // Copies the delegate to a local first, so a concurrent unsubscribe cannot leave it
            // null between the check and the call.
            EventHandler handler = _infoChanged;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }


        /// <summary>
        /// Reports nothing for a group that the owner's contact list does not find by Id.
        /// </summary>
        internal void InnerContactCountChanged()
        {
            // only if it's exists in contacts list
            if (this.Owner.ContactList.Groups[this.Id] != null)
            {
                this.Owner.ContactList.InnerOnContactGroupChanged(new ContactGroupChangedEventArgs(this, ContactGroupEventType.ContactCountChanged));
            }
        }
        #endregion

    }
}
