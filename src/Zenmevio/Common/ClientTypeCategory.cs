namespace Zenmevio.Common
{
    /// <summary>
    /// The kind of device a contact is signed in from (the presence's device-type, read through
    /// ClientTypeHelper.String2ClientTypeCategory). It picks the presence icon.
    /// </summary>
    public enum ClientTypeCategory
    {
        Undefined = 0,
        PC = 1,
        SMS = 2,
        SMS_2 = SMS,
        WC = 3,
        WAP = 4,
        Smartphone = 5,
        Email = 6,
    }
}
