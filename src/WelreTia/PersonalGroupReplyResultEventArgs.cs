using System;

namespace WelreTia
{
    /// <summary>
    /// Reports a reply to a personal-group request with the group, a note, the approver's nickname
    /// and whether a manager made the reply.
    /// </summary>
    public class PersonalGroupReplyResultEventArgs:EventArgs
    {
        private string _note;

        private string _approverNickname;

        private PersonalGroup _group;

        private bool _replyByManager;

        /// <summary>
        /// This three-argument form always sets IsReplyByManager to true; use the four-argument
        /// form to pass false.
        /// </summary>
        public PersonalGroupReplyResultEventArgs(PersonalGroup group, string note,string approverNickname)
        {
            this.Group = group;
            this.Note = note;
            _approverNickname = approverNickname;
            _replyByManager = true;
        }

        /// <summary>
        /// Matches the shorter form except that the last argument sets IsReplyByManager, which has
        /// no setter and so keeps the value given here.
        /// </summary>
        public PersonalGroupReplyResultEventArgs(PersonalGroup group, string note, string approverNickname,bool replyFlag)
        {
            this.Group = group;
            this.Note = note;
            _approverNickname = approverNickname;
            _replyByManager = replyFlag;
        }

        public PersonalGroup Group
        {
            get { return _group; }
            internal set { _group = value; }
        }

        public string Note
        {
            get { return _note; }
            internal set { _note = value; }
        }

        public string ApproverNickname
        {
            get { return _approverNickname; }
            internal set { _approverNickname = value; }
        }


        public bool IsReplyByManager
        {
            get { return _replyByManager; }
        }

    }
}
