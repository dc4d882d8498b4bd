/*
 * Builds an instant-message entry whose received flag, sender name and sender URI come from the
 * caller.
 */
namespace WelreTia
{
    public class IMMessage : Message
    {
        public IMMessage(Dialog dialog, string content, string from, string fromUri, bool isReceive)
            : base(dialog, content, isReceive)
        {
            From = from;
            FromUri = fromUri;
        }
    }
}
