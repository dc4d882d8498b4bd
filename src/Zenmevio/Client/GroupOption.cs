namespace Zenmevio.Client
{
    /// <summary>
    /// 只允许对群组成员进行这些命令操作
    /// </summary>
    public enum GroupOption
    { 
        /// <summary>
        /// Values follow declaration order from 0, so reordering changes their numbers.
        /// </summary>
        Normal,
        Expand,
        MessageSetting,
        MemberList,
        // Other names the callers use: View opens the normal page, Manage the member list.
        View = Normal,
        Manage = MemberList,
    }
}
