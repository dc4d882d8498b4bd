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
        SendFile,
        /// <summary>
        /// Other names the callers use for the same operations; None and Unknown open a
        /// conversation without choosing one.
        /// </summary>
        IM = ImChat,
        Chat = ImChat,
        InstanceChat = ImChat,
        InitiateChat = ImChat,
        StartIm = ImChat,
        SendMessage = ImChat,
        SMS = SmsChat,
        StartImSms = SmsChat,
        SendSms = SmsChat,
        MultiSMS = SmsChat,
        File = SendFile,
        Unknown = -1,
        None = Unknown
    }
}
