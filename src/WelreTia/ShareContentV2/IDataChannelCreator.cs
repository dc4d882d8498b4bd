namespace WelreTia.ShareContentV2
{
    /// <summary>
    /// 如何创建IDataChannel
    /// </summary>
    public interface IDataChannelCreator
    {
        /// <summary>
        /// 终止当前已经选定的线程
        /// </summary>
        /// <param name="selectedChannel"></param>
        void Abort(IDataChannel selectedChannel);
    }
}
