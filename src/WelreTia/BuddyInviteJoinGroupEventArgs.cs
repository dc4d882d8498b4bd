/*
 * Bundles a buddy's invitation for others to join a personal group: the inviting contact, the
 * group, the invitee list and a description. The constructor sets all four, and they are get-only.
 */
using System;
using System.Collections.Generic;

namespace WelreTia
{
    public class BuddyInviteJoinGroupEventArgs : EventArgs
    {
        private Contact _inviter;
        private PersonalGroup _group;
        private List<Contact> _invitees;
        private string _inviteDes;

        /// <summary>
        /// The invitee list is stored as given, not copied, so later changes to the caller's list
        /// show through Invitees.
        /// </summary>
        public BuddyInviteJoinGroupEventArgs(Contact contact, PersonalGroup group, List<Contact> invitees, string inviteDes)
        {
            _inviter = contact;
            _group = group;
            _invitees = invitees;
            _inviteDes = inviteDes;
        }

        public Contact Inviter
        {
            get { return _inviter; }
        }

        public PersonalGroup Group
        {
            get { return _group; }
        }

        public List<Contact> Invitees
        {
            get { return _invitees; }
        }

        public string InviteDes
        {
            get { return _inviteDes; }
        }
    }
}
