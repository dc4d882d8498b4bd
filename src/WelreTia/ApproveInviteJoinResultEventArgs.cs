/*
 * Holds a group's reply to an invitation as the inviter's Uri, the reply string and the group;
 * every property is get-only, so the values stay fixed once the constructor runs.
 */
using System;

namespace WelreTia
{
    /// <summary>
    /// Buddy在收到群组的反馈后，如果是accept则回复对方，否则拒绝对方
    /// </summary>
    public class ApproveInviteJoinResultEventArgs : EventArgs
    {
        private PersonalGroup _group;
        private string _inviterUri;
        private string _approveResult;

        /// <summary>
        /// Arguments come in the order inviter, result, group; ApproveResult is kept as a raw
        /// string with no parsing or checks.
        /// </summary>
        public ApproveInviteJoinResultEventArgs(string inviterUri, string approveResult, PersonalGroup group)
        {
            _group = group;
            _inviterUri = inviterUri;
            _approveResult = approveResult;
        }

        public PersonalGroup Group
        {
            get { return _group; }
        }

        /// <summary>
        /// 邀请者
        /// </summary>
        public string InviterUri
        {
            get { return _inviterUri; }
        }

        /// <summary>
        /// 群的反馈
        /// </summary>
        public string ApproveResult
        {
            get { return _approveResult; }
        }
    }

}
