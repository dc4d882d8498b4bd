namespace WelreTia
{
    /// <summary>
    /// Object that can hold a proposed value pending commit; HasProposedValue guards reading
    /// ProposedValue.
    /// </summary>
    public interface IDataCanProposed
    {
        /// <summary>
        /// 是否有临时值
        /// </summary>
        bool HasProposedValue { get; }

        /// <summary>
        /// 移除临时值
        /// </summary>
        void RemoveProposedValue();

        /// <summary>
        /// 获取临时值
        /// </summary>
        object ProposedValue { get; }
    }
}
