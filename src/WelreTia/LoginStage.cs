/*
 * Login steps as numeric codes; numeric order differs from declaration order (SwitchPwdCache is
 * 4001, and GetScore 1013 follows GetPermission 1015), so don't rely on declaration order.
 */
namespace WelreTia
{
    /// <summary>
    /// 登录阶段
    /// </summary>
    public enum LoginStage
    {
        Unknown = 0,
        RetriveSystemConfig = 1000,
        SwitchPwdCache = 4001,
        LoginToSSIPortal = 1001,
        RetriveUri = 1002,
        ConnectToSipc = 1003,
        SipcRegister = 1004,
        SipcAuth = 1005,
        RetrivePersonalInfo = 1010,
        GetContactsList = 1011,
        GetContactsInfo = 1012,
        GetPermission = 1015,
        GetScore = 1013,
        GetMobilEmailInfo = 1014,
        SubscribePresence = 1020,
        ChangePresence = 1030,
        GetOfflineMessage = 1050,
        GetChannelInfo = 1055,
        DownloadPortrait = 1060,
        GetAddressBook = 1065,
        GetMobilePhoneBook = 1066,
        Retry = 1070
    }
}
