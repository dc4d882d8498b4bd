namespace Zenmevio.Common
{
    /// <summary>
    /// The client program a contact signs in with, from the presence's device-type text
    /// (ClientTypeHelper.String2ClientType).
    /// </summary>
    public enum ClientType
    {
        Unknown = 0,
        PC,
        Mobile,
        Handset,
        J,
        MobileApp,
        SymbianS,
        SymbianS60V3R1,
        J2MER1,
        iPhone,
        iPad,
    }
}
