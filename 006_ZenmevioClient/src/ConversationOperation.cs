namespace Zenmevio.Client
{
    public enum ConversationOperation
    {
        /// <summary>
        /// Values follow declaration order from 0, so reordering changes their numbers.
        /// </summary>
        ImChat,
        SmsChat,//isms
        MmsChat,
        SendFile
    }
}
