/*
 * Builds a dialog message from the given text, always flagged as not received.
 */
namespace WelreTia
{
    public class CommonMessage : Message
    {
        public CommonMessage(Dialog dialog, string content)
            : base(dialog, content, false)
        {
        }
    }
}
