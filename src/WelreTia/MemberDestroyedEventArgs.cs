/*
 * Describes the removal of a personal-group member with the member object, the group and member
 * Uris, a begin and end date, a reason and the member's nickname. The Uris and nickname are stored
 * apart from the member object, so handlers can read them whatever Member holds. Member has a
 * public setter; the other properties can be set only inside the assembly.
 */
using System;

namespace WelreTia
{
    public class MemberDestroyedEventArgs:EventArgs
    {
        private PersonalGroupMember _member;
        private DateTime _beginDate;
        private DateTime _endDate;
        private string _reason;
        private string _memberNickname;
        private string _groupUri;
        private string _memberUri;

        /// <summary>
        /// Arguments run member, groupUri, memberUri, begin, end, reason, nickname, which differs
        /// from the order of the properties; each value goes through its property setter without
        /// any check.
        /// </summary>
        public MemberDestroyedEventArgs(PersonalGroupMember member, string groupUri, string memberUri, DateTime beginDate, 
            DateTime endDate, string reason, string memberNickname)
        {
            Member = member;
            BeginDate = beginDate;
            EndDate = endDate;
            Reason = reason;
            MemberNickname = memberNickname;
            GroupUri = groupUri;
            MemberUri = memberUri;
        }

        public PersonalGroupMember Member
        {
            get { return _member; }
            set { _member = value; }
        }

        public DateTime BeginDate
        {
            get { return _beginDate; }
            internal set { _beginDate = value; }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
            internal set { _endDate = value; }
        }

        public string Reason
        {
            get { return _reason; }
            internal set { _reason = value; }
        }

        public string MemberNickname
        {
            get { return _memberNickname; }
            internal set { _memberNickname = value; }
        }

        public string GroupUri
        {
            get { return _groupUri; }
            internal set { _groupUri = value; }
        }

        public string MemberUri
        {
            get { return _memberUri; }
            internal set { _memberUri = value; }
        }
    }
}
