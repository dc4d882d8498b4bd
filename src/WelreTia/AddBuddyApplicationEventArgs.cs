/*
 * Carries the details of an incoming add-buddy application: the sender's Uri, whether it came by
 * mobile number, its time, a description and an optional invite phrase. The constructor sets every
 * value, and the internal setters mean only library code can change them afterwards.
 */
using System;

namespace WelreTia
{
    /// <summary>
    /// 收到对方添加好友申请事件参数
    /// </summary>
    public class AddBuddyApplicationEventArgs:EventArgs
    {
      
        private string _uri;

        private bool _isByMobileNo;

        private DateTime _time;

        private string _desc;

        /// <summary>
        /// Nullable, so a handler can tell an absent phrase (null) apart from a value of 0.
        /// </summary>
        private int? _invitePhrase;

        public AddBuddyApplicationEventArgs(string uri, bool isByMobileNo, DateTime time, string desc, int? invitePhrase)
        {
            _uri = uri;
            _isByMobileNo = isByMobileNo;
            _time = time;
            _desc = desc;
            _invitePhrase = invitePhrase;
        }

        public string Uri
        {
            get { return _uri; }
            internal set { _uri = value; }
        }

        public bool IsByMobileNo
        {
            get { return _isByMobileNo; }
            internal set { _isByMobileNo = value; }
        }

        public DateTime Time
        {
            get { return _time; }
            internal set { _time = value; }
        }



        public string Desc
        {
            get { return _desc; }
            internal set { _desc = value; }
        }

        public int? invitePhrase
        {
            get { return _invitePhrase; }
            internal set { _invitePhrase = value; }
        }
    }
}
