/*
 * Carries a received direct SMS as the sender's Uri, the content and a type string; all are stored
 * as given, read-only after construction, and the type is neither parsed nor checked.
 */
using System;

namespace WelreTia
{
    public class ReceiveDirectSMSEventArgs : EventArgs
    {
        private string _uri;
        private string _content;
        private string _smsType;

        public ReceiveDirectSMSEventArgs(string uri, string content, string smsType)
        {
            _uri = uri;
            _content = content;
            _smsType = smsType;
        }

        public string Uri
        {
            get { return _uri; }
        }

        public string Content
        {
            get { return _content; }
        }

        public string Smstype
        {
            get { return _smsType; }
        }
    }
}
