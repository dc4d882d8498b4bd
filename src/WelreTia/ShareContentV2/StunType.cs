/*
 * NAT types numbered 0 to 8 in sequence; Unknown is 0, the default of an unset field.
 */
namespace WelreTia.ShareContentV2
{
    /// <summary>
    /// NAT表中NAT的类型
    /// </summary>
    public enum StunType
    {
        Unknown = 0,
        StunTypeOpen = 1,
        StunTypeConeNat = 2,
        StunTypeRestrictedNat = 3,
        StunTypePortRestrictedNat = 4,
        StunTypeSymNat = 5,
        StunTypeSymFirewall = 6,
        StunTypeBlocked = 7,
        Others = 8,
    }
}
