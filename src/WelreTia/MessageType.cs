namespace WelreTia
{
    /// <summary>
    /// 消息类别
    /// </summary>
    public enum MessageType
    {
        /// <summary>
        /// Bit flags. Message (0xF) covers IM through MMS, and DirectMessage covers the 0x0F000000
        /// bits.
        /// </summary>
        IM = 0x00000001,
        RouteSMS = 0x00000002,
        ForceSMS = 0x00000004,
        MMS = 0x00000008,
        DirectNoteSMS = 0x01000000,
        FetionTransmitSMS = 0x02000000,
        ImFile = 0x00000010,
        WapPushFile = 0x00000020,
        AddBuddyRequest = 0x00000100,
        AddBuddyResponse = 0x00000200,
        DeleteBuddy = 0x00000400,
        JoinGroup = 0x00001000,
        ExitGroup = 0x00002000,
        EjectGroup = 0x00004000,
        InviteJoinGroup = 0x00008000,
        System = 0x00010000,
        // The name the history export uses for system messages.
        SystemMessage = System,
        /// <summary>
        /// Mask entries such as Message, File, Buddy and Group are unions of the single flags above
        /// them, used to filter by category.
        /// </summary>
        Message = 0x0000000F,
        DirectMessage = 0x0F000000,
        File = 0x000000F0,
        Buddy = 0x00000F00,
        Group = 0x0000F000,
        /// <summary>
        /// All is 0x7FFFFFFF, which keeps the value positive.
        /// </summary>
        All = 0x7FFFFFFF,
        /// <summary>
        /// NoneGroup is All with the Group nibble 0xF000 cleared.
        /// </summary>
        NoneGroup = 0x7FFF0FFF,

        // Names the history pages use: one name for each kind, and CHAT, FILE, ADDBUDDY, INVITESMS
        // and DirectSMS for the masks of chats, files, buddy requests, group invitations and
        // direct messages; INVALID is no kind at all.
        IM_MSG = IM,
        SMS = ForceSMS,
        SMS_DIRECT_SEND = DirectNoteSMS,
        DIRECTNOTE = DirectNoteSMS,
        SMS_FETION = FetionTransmitSMS,
        SHORTMESSAGE = FetionTransmitSMS,
        IM_FILE = ImFile,
        PICTURE = ImFile,
        WAP_PUSH_FILE = WapPushFile,
        TO_BE_BUDDY = AddBuddyRequest,
        ADD_BUDDY_REQ = AddBuddyRequest,
        ANSWER_TO_BE_BUDDY = AddBuddyResponse,
        ADD_BUDDY_REQ_RESULT = AddBuddyResponse,
        IM_INVITE = InviteJoinGroup,
        SYSTEM = System,
        SYSTEM_MSG = System,
        SystemInfo = System,
        RecievedSystemMessage = System,
        CHAT = Message,
        FILE = File,
        FILETRANSFER = File,
        SendFile = File,
        FileHistory = File,
        SendFileSuccessFul = File,
        ADDBUDDY = Buddy,
        AddFriend = Buddy,
        AddBuddyMessage = Buddy,
        RecieveAddBuddyRequest = Buddy,
        INVITESMS = Group,
        InviteContactJoinGroup = Group,
        InviteJoinGroupRequest = Group,
        DirectSMS = DirectMessage,
        DIRECT_SMS = DirectMessage,
        INVALID = 0
    }
}
