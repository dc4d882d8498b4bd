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
        none = freshman
    }
}
