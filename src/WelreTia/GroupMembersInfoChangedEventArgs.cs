/*
 * Carries the list of personal-group members whose info changed; the list is kept by reference,
 * and the public Members setter can replace it.
 */
using System;
using System.Collections.Generic;

namespace WelreTia
{
    public class GroupMembersInfoChangedEventArgs:EventArgs
    {
        private List<PersonalGroupMember> _members;

        public GroupMembersInfoChangedEventArgs(List<PersonalGroupMember> members)
        {
            Members = members;
        }

        public List<PersonalGroupMember> Members
        {
            get { return _members; }
            set { _members = value; }
        }
    }
}
