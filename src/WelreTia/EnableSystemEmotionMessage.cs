/*
 * Builds a dialog message that is never flagged as received; the second constructor also records
 * the sender name and URI.
 */
namespace WelreTia
{
    public class EnableSystemEmotionMessage : Message
    {
        public EnableSystemEmotionMessage(Dialog dialog, string content)
            : base(dialog, content, false)
        {

        }
        public EnableSystemEmotionMessage(Dialog dialog, string content, string from, string fromUri)
            : base(dialog, content, false)
        {
            From = from;
            FromUri = fromUri;
        }
    }
}
