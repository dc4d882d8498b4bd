namespace WelreTia.P2P.ICE
{
    /// <summary>
    /// Values act as a rank, with higher meaning easier to reach; UdpBlocked is 0.
    /// </summary>
    public enum StunNetType
    {
        /// <summary>
        /// UDP阻断
        /// </summary>
        UdpBlocked = 0,
        /// <summary>
        /// 开放式UDP互联网
        /// </summary>
        OpenInternet = 900,
        /// <summary>
        /// 对称式UDP防火墙
        /// </summary>
        SymmetricUdpFirewall = 850,
        /// <summary>
        /// 全锥形NAT
        /// </summary>
        FullCone = 800,
        /// <summary>
        /// 受限制的锥形NAT
        /// </summary>
        RestrictedCone = 700,
        /// <summary>
        /// 端口受限的锥形NAT
        /// </summary>
        PortRestrictedCone = 600,
        /// <summary>
        /// 对称型NAT
        /// </summary>
        Symmetric = 300,
    }
}
