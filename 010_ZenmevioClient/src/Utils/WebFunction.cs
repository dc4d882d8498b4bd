using WelreTia;
using Zenmevio.Client.Pc;
using Zenmevio.Common;

namespace Zenmevio.Client.Utils
{
  /// <summary>
  /// Ids for web portal functions; each member keeps an explicit value, so inserting or reordering
  /// members leaves existing ids unchanged.
  /// </summary>
  public enum WebFunction
  {
    /// <summary>
    /// Help is 1001 and Website 1002, so declaration order does not follow numeric order.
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
    /// <summary>
    /// Ids in the 3000 range sit apart from the 1000-range portal functions.
    /// </summary>
    Mms                  = 3320 ,
    /// <summary>
    /// VIP首页
    /// </summary>
    Vip_Area             = 1020,
    /// <summary>
    /// VIP ids run one by one from 1020 up to 1032.
    /// </summary>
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

  }
}
