/*
 * Holds an invitation to join a personal group: the inviting contact and the group, both set once
 * by the constructor and read-only afterwards.
 */
using System;

namespace WelreTia
{
    public class InviteJoinGroupEventArgs : EventArgs
    {
        private Contact _inviter;
        private PersonalGroup _group;

        public InviteJoinGroupEventArgs(Contact contact,PersonalGroup group)
        {
            _inviter = contact;
            _group = group;
        }

        public Contact Inviter
        {
            get { return _inviter; }
        }

        public PersonalGroup Group
        {
            get { return _group; }
        }
    
    }
}
