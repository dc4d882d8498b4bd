/*
 * Numbers the web destinations the client can open, giving each member an explicit integer code.
 * The trailing block adds alias names that share an earlier member's value.
 */
using WelreTia;
using Zenmevio.Client.Pc;
using Zenmevio.Common;

namespace Zenmevio.Client.Utils
{
  public enum WebFunction
  {
    /// <summary>
    /// Codes are explicit rather than positional, so members can appear in any order. For example,
    /// Score_StartUrl (1015) is declared after EmailBind (3003), and a new entry needs its own
    /// unused number.
    /// </summary>
    Website =   1002 ,
    Help =  1001 ,
    Charge =   1003,
    Forum =   1004 ,
    Feedback =   1005,
    NavigateToFeike = 1006,
    PersonalGroup = 1009,
    ScoreLogin = 1010,
    ChangeSID = 1011,
    SoldetiaIntroduction = 1012,
    MiniPage = 1013,
    GoodSIDList = 1014,

    /// <summary>
    /// 彩铃
    /// </summary>
    ColorRing            = 3331,
    Mms                  = 3320 ,
    /// <summary>
    /// VIP首页
    /// </summary>
    Vip_Area             = 1020,
    Vip_Senior           = 1021,
    Vip_Junior           = 1022,
    Vip_Sophomore        = 1023,
    Vip_Ticket           = 1024,
    Vip_Infront          = 1025,
    Vip_MoreBuddy        = 1026,
    Vip_ScoreAccele      = 1027,
    Vip_CreateGroup      = 1028,
    Vip_JoinGroup        = 1029,
    Vip_Manager          = 1030,
    Vip_SipNo            = 1031,
    Vip_Content          = 1032,

    /// <summary>
    /// 手机邮箱
    /// </summary>
    MobilEmailApply = 3001,
    /// <summary>
    /// 进入手机邮箱
    /// </summary>
    EnterMobileMailBox = 3005,
    /// <summary>
    /// 发送邮件给指定好友
    /// </summary>
    MobileEmailSendMail = 3004,

    /// <summary>
    /// 批量发邮件给好友
    /// </summary>
    SendMailToContact  = 3002,

    /// <summary>
    /// 绑定邮箱
    /// </summary>
    EmailBind = 3003,
    Score_StartUrl = 1015,
    my_more = 1016,
    VipGuide = 1033,
    VipMiddle = 1034,
    CS_COM_COUPLE_HOW_COME = 3340,
    CS_COM_COUPLE_CARD_VIP_WEB = 3341,
    CS_COM_COUPLE_NET_VIP_WEB = 3342,
    CS_COM_COUPLE_NONE_VIP_WEB = 3343,

    /// <summary>
    /// The names below are other callers' names for the functions above.
    /// </summary>
    HomePage = Website,
    ChangeSid = ChangeSID,
    Feike = NavigateToFeike,
    FeikeSite = NavigateToFeike,
    ViewFeiKe = NavigateToFeike,
    Score = ScoreLogin,
    User_Buy_SipNo = GoodSIDList,
    SetColorRing = ColorRing,
    MoblieMailNew = MobilEmailApply,
    CarrierMail = EnterMobileMailBox,
    VipArea = Vip_Area,
    VipMain = Vip_Area,
    VipSenior = Vip_Senior,
    VipJunior = Vip_Junior,
    VipSophomore = Vip_Sophomore,
    VipTicket = Vip_Ticket,
    VipInFront = Vip_Infront,
    VipMoreBuddy = Vip_MoreBuddy,
    VipScoreAccelerate = Vip_ScoreAccele,
    VipCreateGroup = Vip_CreateGroup,
    VipJoinGroups = Vip_JoinGroup,
    VIPManager = Vip_Manager,
    VipSipNo = Vip_SipNo,
    VipContent = Vip_Content,

  }
}
