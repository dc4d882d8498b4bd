/*
 * Pairs a tel Uri with a SIP Uri for a successful SMS invitation; both have public setters, so
 * handlers can change them for later handlers.
 */
using System;

namespace WelreTia
{
    public class SmsInviteSucceededEventArgs:EventArgs
    {
        string _telUri;
        
        string _sipUri;

        public SmsInviteSucceededEventArgs(string telUri, string sipUri)
        {
            _telUri = telUri;
            _sipUri = sipUri;
        }

        public string TelUri
        {
            get { return _telUri; }
            set { _telUri = value; }
        }

        public string SipUri
        {
            get { return _sipUri; }
            set { _sipUri = value; }
        }
    }
}
