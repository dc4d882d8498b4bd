namespace WelreTia.ShareContentV2
{
    /// <summary>What a STUN query tells of this side's UDP reachability.</summary>
    public enum NetworkType
    {
        Unknown = 0,
        /// <summary>The public address is one of this machine's own.</summary>
        OpenInternet = 1,
        /// <summary>Behind a NAT that maps a public address.</summary>
        BehindNat = 2,
        /// <summary>No STUN answer came: UDP cannot be used.</summary>
        UdpNotAvailable = 7
    }
}
