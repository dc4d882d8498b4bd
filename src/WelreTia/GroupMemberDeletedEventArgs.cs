/*
 * Records a member's removal from a personal group together with the name of the admin who removed
 * it.
 */
using System;

namespace WelreTia
{
    public class GroupMemberDeletedEventArgs:EventArgs
    {
        private string _adminName;

        private PersonalGroupMember _member;

        public GroupMemberDeletedEventArgs(string adminName, PersonalGroupMember member)
        {
            _adminName = adminName;
            // Assigns through the internal DeletedMember setter, which stores into the same field
            // that a direct assignment would.
            DeletedMember = member;
        }

        public string AdminName
        {
            get { return _adminName; }
            internal set { _adminName = value; }
        }

        public PersonalGroupMember DeletedMember
        {
            get { return _member; }
            internal set { _member = value; }
        }
        

    }
}
