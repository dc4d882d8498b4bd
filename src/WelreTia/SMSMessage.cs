namespace WelreTia
{
    /// <summary>
    /// A text message with the same sender and direction fields as a chat message.
    /// </summary>
    public class SMSMessage : Message
    {
        public SMSMessage(Dialog dialog, string content, string from, string fromUri, bool isReceive)
            : base(dialog, content, isReceive)
        {
            From = from;
            FromUri = fromUri;
        }
    }
}
