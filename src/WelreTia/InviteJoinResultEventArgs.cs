/*
 * Pairs the invitee contact with the personal group for an invitation result; the constructor sets
 * both, and they have getters only, so handlers cannot change them.
 */
using System;

namespace WelreTia
{
    /// <summary>
    /// 邀请好友群的反馈
    /// </summary>
    public class InviteJoinResultEventArgs:EventArgs
    {
        private PersonalGroup _group;
        private Contact _invitee;

        public InviteJoinResultEventArgs(Contact invitee, PersonalGroup group)
        {
            _group = group;
            _invitee = invitee;
        }

        public PersonalGroup Group
        {
            get { return _group; }
        }

        /// <summary>
        /// 被邀请者
        /// </summary>
        public Contact Invitee
        {
            get { return _invitee; }
        }
    }
}
