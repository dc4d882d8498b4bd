/*
 * Builds a dialog message from the given text, always flagged as received.
 */
namespace WelreTia
{
    public class EnableSaveHistoryMessage : Message
    {
        public EnableSaveHistoryMessage(Dialog dialog, string content)
            : base(dialog, content, true)
        {

        }
    }
}
