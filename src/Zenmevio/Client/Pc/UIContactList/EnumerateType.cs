// 联系人数TreeView左侧枚举

// 所有名称必须和语言包的资源一致

namespace Zenmevio.Client.Pc.UIContactList
{
    /// <summary>
    /// Member names must match the language-pack resource names, so renaming one breaks its lookup.
    /// </summary>
    internal enum ContactTreeGroupByType {
        Group = 0,
        Terminal = 1,
        Presence = 2,
        ContactFrequency = 3
    }

    /// <summary>
    /// Member names must match the language-pack resources as well.
    /// </summary>
    internal enum ContactTreeShowType {
        Detail = 0,
        DetailMouseOver = 1,
        DetailNone = 2
    }

    /// <summary>
    /// These values line up with ContactTreeGroupByType, which also uses 1, 2 and 3, apart from
    /// Group = 0.
    /// </summary>
    public enum SystemFixContactGroupType
    {
        Terminal = 1,
        Presence = 2,
        Frequency = 3
    }

    /// <summary>
    /// 系统预置联系人分组的终端状态枚举
    /// </summary>
    public enum SystemFixedConactGroup_Terminal
    {
        /// <summary>
        /// 电脑在线
        /// </summary>
        PC = 1,

        /// <summary>
        /// 手机在线
        /// </summary>
        Smart = 2,

        /// <summary>
        /// WAP在线
        /// </summary>
        WAP = 3,

        /// <summary>
        /// 短信在线
        /// </summary>
        SMS = 4,

        /// <summary>
        /// UC终端
        /// </summary>
        MobileBuddy = 5,

        /// <summary>
        /// 机器人
        /// </summary>
        Robot = 6,

        /// <summary>
        /// 手机离线
        /// </summary>
        Offline = 7,

        /// <summary>
        /// 未验证
        /// </summary>
        Unagree = 8

    }

    /// <summary>
    /// 系统预置联系人分组的状态枚举
    /// </summary>
    public enum SystemFixedContactGroup_Presence
    {
        /// <summary>
        /// 在线
        /// </summary>
        Online = 1,

        /// <summary>
        /// 短信在线
        /// </summary>
        SmsOnline = 2,

        /// <summary>
        /// 离线
        /// </summary>
        Offline = 3,

        /// <summary>
        /// 未验证
        /// </summary>
        Unagree = 4

    }

    /// <summary>
    /// UnGroup collects contacts that fall under neither frequency.
    /// </summary>
    public enum SystemFixedContactGroup_Frequency
    {
        /// <summary>
        /// 经常联系人
        /// </summary>
        Often = 1,

        /// <summary>
        /// 偶尔联系人
        /// </summary>
        NotOften = 2,

        /// <summary>
        /// 未分组
        /// </summary>
        UnGroup = 3
    }
}
