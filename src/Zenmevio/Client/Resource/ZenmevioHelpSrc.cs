namespace Zenmevio.Client.Resource
{
    public enum ZenmevioHelpSrc
    {
        Register = 1,
        Login = 5,
        AddBuddy = 10,
        ImportExport = 15,
        InstanceMessage = 20,
        InviteParticipateIn = 25,
        IVR = 30,
        /// <summary>
        /// Breaks the step of five, sitting just after IVR.
        /// </summary>
        IVRFeeInfo = 31,
        SMS = 35,
        CRBT = 40,
        Presence = 45,
        FindBuddy = 50,
        BuddyProfile = 55,
        BuddyPermission = 60,
        SendSMS = 65,
        FileTransfer = 70,
        MoodPharse = 75,
        MessageHistory = 80,
        FeeInfo = 85,
        FeeInfoActive = 90,
        ThreeDaysFeeInfo = 95,
        ReSubscribe = 100,
        Faq = 105,
        SelfService = 110,
        Basic = 115,
        ClientV1 = 120,
        optionsForm = 125,
        /// <summary>
        /// No member is zero, so default(ZenmevioHelpSrc) matches no topic.
        /// </summary>
        Unspcified = 999,
        /// <summary>
        /// The same as Unspcified: help opens with no topic.
        /// </summary>
        None = Unspcified,
    }
}
