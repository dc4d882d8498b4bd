/*
 * Carries a single personal-group member, fixed by the constructor and exposed read-only as
 * Member, for events that concern one member.
 */
using System;

namespace WelreTia
{
    /// <summary>
    /// PersonalGroupMember相关事件参数
    /// </summary>
    public class PersonalGroupMemberEventArgs:EventArgs
    {
        private PersonalGroupMember _contact;

        public PersonalGroupMemberEventArgs(PersonalGroupMember member)
        {
            _contact = member;
        }

        /// <summary>
        /// PersonalGroupMember
        /// </summary>
        public PersonalGroupMember Member
        {
            get { return _contact; }
        }
    }
}
