namespace WelreTia
{
    /// <summary>
    /// 蓝色①大一②大二③大三④客服专员⑤客服经理⑥客户总监
    /// 金色①大一②大二③大三④客服专员⑤客服经理⑥客户总监
    /// 银色①大一②大二③大三④客服专员⑤客服经理⑥客户总监
    /// 临时
    /// </summary>
    public enum VipLevel
    {
        /// <summary>
        /// 临时
        /// </summary>
        freshman = 0,
        /// <summary>
        /// 大一
        /// </summary>
        sophomore = 1,
        /// <summary>
        /// 大二
        /// </summary>
        junior = 2,
        /// <summary>
        /// 大三
        /// </summary>
        senior = 3,
        /// <summary>
        /// Not a VIP: the level of a user with no VIP service (freshman).
        /// </summary>
        none = freshman,
        /// <summary>
        /// Names the profile pages use: None and VipLevel0 for no VIP, VipLevel1 to VipLevel3 for
        /// the three VIP levels.
        /// </summary>
        None = freshman,
        VipLevel0 = freshman,
        VipLevel1 = sophomore,
        VipLevel2 = junior,
        VipLevel3 = senior
    }
}
