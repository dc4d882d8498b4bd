using System;

namespace WelreTia.Caps
{
    /// <summary>
    /// 组合能力
    /// </summary>
    [Flags]
    public enum UserContactCaps
    {
        /// <summary>
        /// Flags up to 0x800000; each value must be a single, distinct bit.
        /// </summary>
        None                        = 0,

        /// <summary>
        /// 路由短信
        /// </summary>
        RouteSms                    = 0x0001,
        /// <summary>
        /// 强制短信
        /// </summary>
        ForceSms                    = 0x0002,
        /// <summary>
        /// 定时短信
        /// </summary>
        ScheduleSms                 = 0x0004,
        /// <summary>
        /// 发起加为好友
        /// </summary>
        AddBuddy                    = 0x0008,
        /// <summary>
        /// 通过手机号加为好友
        /// </summary>
        AddMobileBuddy              = 0x0010,
        /// <summary>
        /// Ivr
        /// </summary>
        Ivr                         = 0x0020,
        /// <summary>
        /// 发送彩信
        /// </summary>
        SendMMS                     = 0x0040,
        /// <summary>
        /// Wapush
        /// </summary>
        Wapush                      = 0x0080,
        /// <summary>
        /// 查询彩铃
        /// </summary>
        QueryCrbt                   = 0x0100,
        /// <summary>
        /// 订阅彩铃
        /// </summary>
        SubscribeCrbt               = 0x0200,
        /// <summary>
        /// 订阅短信
        /// </summary>
        SubscribeSms                = 0x0400,
        /// <summary>
        /// 订阅手机上线
        /// </summary>
        SubscribeMobile             = 0x0800,
        /// <summary>
        /// 发起IM
        /// </summary>
        IM                          = 0x1000,
        /// <summary>
        /// 发起多人IM
        /// </summary>
        MultiIM                     = 0x2000,
        /// <summary>
        /// 分享文件给PC客户端
        /// </summary>
        ShareContentToPC            = 0x4000,
        /// <summary>
        /// 分享文件给手机
        /// </summary>
        ShareContentToMobile        = 0x8000,
        /// <summary>
        /// 分享图片给Ucs PC客户端
        /// </summary>
        SharePicToPC                = 0x10000,
        /// <summary>
        /// 分享图片给Ucs Mobile
        /// </summary>
        SharePicToMobile            = 0x20000,
        /// <summary>
        /// 多人分享文件给PC客户端
        /// </summary>
        MultiIMShareToPC            = 0x40000,
        /// <summary>
        /// 多人分享文件给手机客户端
        /// </summary>
        MultiIMShareToMobile        = 0x80000,
        /// <summary>
        /// 发群组短信
        /// </summary>
        SendGroupSms                = 0x100000,
        /// <summary>
        /// 收齐详情
        /// </summary>
        Space                       = 0x200000,
        /// <summary>
        /// 发送邮箱邮件
        /// </summary>
        SendMail                    = 0x400000,
        /// <summary>
        /// 邀请加入私有群
        /// </summary>
        InviteJoinGroup             = 0x800000
    }
}
