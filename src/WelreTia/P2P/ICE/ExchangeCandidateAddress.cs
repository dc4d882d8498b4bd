namespace WelreTia.P2P.ICE
{
    /// <summary>
    /// 交换本地IP和映射IP
    /// </summary>
    /// <param name="localAddressInfo">本地IP+端口+公网IP+公网端口</param>
    /// <returns>对方提供而的IP和Port</returns>
    public delegate string ExchangeCandidateAddress(string localAddressInfo);
}
