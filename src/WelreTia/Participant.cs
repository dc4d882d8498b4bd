/*
 * Tracks the members of a dialog. ConversationParticipant links a contact to its dialog, follows
 * the contact when it is replaced by a new instance of another type, and reports state changes to
 * the dialog. ParticipantCollection holds these participants in a synchronized list that is unique
 * by contact and raises add and remove events on the dialog. When a participant's contact is
 * swapped for one that is online while the dialog has no status yet, the dialog moves to Inviting
 * and an invite is sent. Subscriptions made in the participant constructor are undone when the
 * dialog closes.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Common;
using System.Collections;

namespace WelreTia
{
    public class ConversationParticipant
    {
        private Dialog _dialog;
        private Contact _contact;
        private ParticipantState _state;
        private DateTime _stateTime;


        public ConversationParticipant(Contact contact, Dialog dialog)
        {
            _contact = contact;
            _dialog = dialog;
            // Events are hooked only for a non-null contact; a participant built without one holds
            // no subscriptions and is not detached on close.
            if (contact != null)
            {
                _contact.TypeChanged += new EventHandler<ContactTypeChangedEventArgs>(_contact_TypeChanged);
                dialog.Closed += new EventHandler(dialog_Closed);
            }
        }

        /// <summary>
        /// Unsubscribes from whichever contact is current at close time; after a swap, that is the
        /// replacement instance subscribed in changeContact.
        /// </summary>
        void dialog_Closed(object sender, EventArgs e)
        {
            _contact.TypeChanged -= new EventHandler<ContactTypeChangedEventArgs>(_contact_TypeChanged);
            _dialog.Closed -= new EventHandler(dialog_Closed);
            _contact.TypeChanged -= new EventHandler<ContactTypeChangedEventArgs>(_contact_TypeChanged);
        }

        void _contact_TypeChanged(object sender, ContactTypeChangedEventArgs e)
        {
            changeContact(e.NewContactInstance);
        }

        /// <summary>
        /// Moves the TypeChanged subscription from the old contact to the new one, so only the
        /// current instance triggers further swaps; passing the same instance does nothing.
        /// </summary>
        private void changeContact(Contact contact)
        {
            if (_contact == contact)
            {
                return;
            }
            if (_contact != null)
            {
                _contact.TypeChanged -= new EventHandler<ContactTypeChangedEventArgs>(_contact_TypeChanged);
            }
            _contact = contact;
            _contact.TypeChanged += new EventHandler<ContactTypeChangedEventArgs>(_contact_TypeChanged);
            // The status is set to Inviting before AsyncSendInvite, so a second swap that arrives
            // while the invite is being sent sees a status other than None and does not invite
            // again.
            if (MainPresenceHelper.IsOnline(_contact.Presence.MainPresence) && _dialog.Status == DialogStatus.None)
            {
                _dialog.Status = DialogStatus.Inviting;
                _dialog.AsyncSendInvite();
            }
        }

        public Dialog OwnerDialog
        {
            get { return _dialog; }
            internal set { _dialog = value; }
        }

        public Contact Contact
        {
            get { return _contact; }
            set { changeContact(value); }
        }

      
        public DateTime StateTime
        {
            get { return _stateTime; }
        }

        public ParticipantState State
        {
            get { return _state; }
            set
            {
                // The dialog is notified only when the value actually changes, but the timestamp
                // is refreshed on every set; UpdateContactState relies on that timestamp to expire
                // states.
                ParticipantState p = _state;
                _state = value;
                if (p != _state)
                {
                    _dialog.RaiseParticipantStateChange(new ParticipantEventArgs(this));
                }
                _stateTime = DateTime.Now;
            }
        }
    }

    public class ParticipantCollection : System.Collections.Generic.ICollection<ConversationParticipant>, System.Collections.Generic.IEnumerable<ConversationParticipant>
    {
        private Dialog _dialog;
        private IList _col;

        internal ParticipantCollection(Dialog dialog)
        {
            // ArrayList.Synchronized makes each single call thread-safe; the multi-step walks
            // below also lock SyncRoot so the list stays stable while they iterate.
            _col = ArrayList.Synchronized(new ArrayList());
            _dialog = dialog;
        }

        public object SyncRoot
        {
            get { return _col.SyncRoot; }
        }

        #region IList<CoversationParticipant> Members

        public int Count
        {
            get { return _col.Count; }
        }

        #endregion

        #region ICollection<CoversationParticipant> Members

        public bool IsReadOnly
        {
            get { return _col.IsReadOnly; }
        }

        #endregion

        public Dialog CurrentDialog
        {
            get { return _dialog; }
            set { _dialog = value; }
        }


        public ConversationParticipant this[int index]
        {
            get
            {
                // An index past the end yields null instead of throwing; a negative index still
                // reaches the list and throws.
                if (_col.Count > index)
                {
                    return _col[index] as ConversationParticipant;
                }
                return null;
            }
        }

        public void Add(ConversationParticipant item)
        {
            // Duplicates are judged by Contact reference, so a second participant for the same
            // contact is ignored and no event is raised.
            if (!Contains(item.Contact))
            {
                _col.Add(item);
                _dialog.RaiseAddParticipant(new ParticipantEventArgs(item));
            }
        }

        public bool Remove(ConversationParticipant item)
        {
            if (_col.Contains(item))
            {
                _col.Remove(item);
                // The remove event fires only after the item has left the list.
                _dialog.RaiseRemoveParticipant(new ParticipantEventArgs(item));
                return true;
            }
            return false;
        }

        public bool Remove(Contact contact)
        {
            lock (_col.SyncRoot)
            {
                // The lock stays held while Remove raises its event, and returning at once means
                // the walk never continues over a list it has just changed.
                foreach (ConversationParticipant participant in _col)
                {
                    if (participant.Contact == contact)
                    {
                        return Remove(participant);
                    }
                }
            }
            return false;
        }

        public void Clear()
        {
            lock (_col.SyncRoot)
            {
                // Walks backwards under the lock so removals do not shift indices still to be
                // visited; each removal raises its own remove event.
                for (int i = _col.Count - 1; i >= 0; i--)
                {
                    Remove(_col[i] as ConversationParticipant);
                }
            }
        }

        public bool Contains(ConversationParticipant item)
        {
            return _col.Contains(item);
        }

        public bool Contains(Contact contact)
        {
            lock (_col.SyncRoot)
            {
                foreach (ConversationParticipant participant in _col)
                {
                    if (participant.Contact == contact)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void CopyTo(ConversationParticipant[] array, int arrayIndex)
        {
            _col.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// Resets to None any participant state set more than five seconds ago, so a state set at
        /// 10:00:00 is cleared on the first call after 10:00:05. Setting None through the property
        /// raises the change event.
        /// </summary>
        private void UpdateContactState(object sender, EventArgs e)
        {
            foreach (ConversationParticipant participant in this)
            {
                if (participant.State != ParticipantState.None)
                {
                    if (DateTime.Now.Subtract(participant.StateTime).TotalSeconds > 5)
                    {
                        participant.State = ParticipantState.None;
                    }
                }
            }
        }

        #region IEnumerable<CoversationParticipant> Members

        /// <summary>
        /// Walks by index and re-reads Count on each step instead of using the list's enumerator,
        /// so changes during iteration do not throw. An item removed between the Count check and
        /// the read comes back as null.
        /// </summary>
        public IEnumerator<ConversationParticipant> GetEnumerator()
        {
            int counter = 0;
            while (counter < Count)
            {
                yield return this[counter++];
            }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// The non-generic path uses the ArrayList enumerator directly, which throws if the list
        /// changes during iteration.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _col.GetEnumerator();
        }

        #endregion
    }
}
