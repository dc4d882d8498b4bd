namespace Zenmevio.Client
{
    /// <summary>
    /// Solution的Server节点加密类型
    /// </summary>
    public enum PasswordTypeEnum
    {
        /// <summary>
        /// The numbers are explicit: V3 is 0, V4Temp is 1 and V4 is 2. The declared order differs
        /// from the numeric order.
        /// </summary>
        V4 = 2,
        V4Temp = 1,
        V3 = 0
    }
}
