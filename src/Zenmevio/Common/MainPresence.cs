namespace Zenmevio.Common
{
    /// <summary>
    /// The main presence value as the server sends it (&lt;pr b="..."/&gt;). 0 is offline, 400 is
    /// online, 899 is hidden (sent to groups as 0), and any value from Away up to 999 counts as
    /// online. Values the server never sends (SMS-online, black list, the local states) lie below
    /// Away, so they read as not online. Several names stand for one value where the callers name
    /// one state in different ways; names that share a switch keep values of their own. The
    /// sign-in screen's offline item (read there as Invalid) is Offline, for which LoginFramework
    /// signs in from the local cache.
    /// </summary>
    public enum MainPresence
    {
        InValid = -1,
        Unknown = -2,
        Unset = -3,
        Unchecked = -4,

        Offline = 0,
        PresenceOffline = Offline,
        PRESENCESTATUS_OFFLINE = Offline,
        MainPresenceOfflineLogin = Offline,
        Invalid = Offline,

        SmsOnline = 1,
        MO = SmsOnline,
        SMS = SmsOnline,
        SMSOnline = SmsOnline,
        OnlineSms = SmsOnline,
        MobileOnline = SmsOnline,
        ZENMEVIO_CommOnlineMobOnline = SmsOnline,

        InBlackList = 2,
        Sleep = 4,

        Away = 100,
        AW = Away,
        LEAVE = Away,
        MainPresenceAway = Away,
        PRESENCESTATUS_AWAY = Away,
        Idle = 101,
        NA = 102,
        AWAY = 103,
        VACATION = 104,

        OnThePhone = 150,
        OTP = OnThePhone,
        PHONING = OnThePhone,

        BeRightBack = 300,
        BRB = BeRightBack,

        Online = 400,
        MP = Online,
        ONLINE = Online,
        Available = Online,
        MainPresenceAvailable = Online,
        BSClientOnline = Online,
        Inautoreply = 401,

        OutToLunch = 500,
        NS = OutToLunch,

        Busy = 600,
        MB = Busy,
        BUSY = Busy,
        MainPresenceBusy = Busy,

        DoNotDisturb = 800,
        DND = DoNotDisturb,
        NotDisturb = DoNotDisturb,

        Meeting = 850,
        MEETING = Meeting,
        UAS = Meeting,
        IMPORTANTMEETING = 851,

        Invisible = 898,
        Hidden = 899,
        MainPresenceHidden = Hidden,
        PresenceInvisible = Hidden,
        InvisableEx = Hidden,
    }
}
