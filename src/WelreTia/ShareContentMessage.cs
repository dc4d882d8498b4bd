
/*
 * A dialog message for shared content. It carries the shared item in Context, plus
 * download-complete and failed flags that only this assembly can set; the sender name and URI come
 * from the caller.
 */
namespace WelreTia
{
    public class ShareContentMessage : Message
    {
        bool _isFailed;
        bool _isDownloadComplete;

        private ShareContent _context;

        public ShareContent Context
        {
            get { return _context; }
            set { _context = value; }
        }
        public bool IsDownloadComplete
        {
            get { return _isDownloadComplete; }
            internal set { _isDownloadComplete = value; }
        }

        public bool IsFailed
        {
            get { return _isFailed; }
            internal set { _isFailed = value; }
        }

        public ShareContentMessage(Dialog dialog, string content, string from, string fromUri, bool isReceive)
            : base(dialog, content, isReceive)
        {
            From = from;
            FromUri = fromUri;
        }
    }

}
