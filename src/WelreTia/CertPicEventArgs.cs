/*
 * Carries a session id and an image on top of the shared HTTP result fields. Both setters are
 * internal, so only code in this assembly fills them; other code can only read them.
 */
using System.Drawing;

namespace WelreTia
{
    public class CertPicEventArgs : HttpAppEventArgs
    {

        public CertPicEventArgs()
        {
            // The session id starts empty rather than null, while the image field stays null until
            // CertPic is set.
            _sessionID = string.Empty;
        }

        private string _sessionID;
        /// <summary>
        /// SessionID
        /// </summary>
        public string SessionID
        {
           get
           {
               return _sessionID;
           }
           internal set
           {
               _sessionID = value;
           }
        }
        /// <summary>
        /// 图形验证码
        /// </summary>
        private Image _certPic;
        public Image CertPic
        {
            get
            {
                return _certPic;
            }
            internal set
            {
                _certPic = value;
            }
        }
    }
}
