/*
 * Predicate that accepts or rejects a data channel protocol header.
 */
namespace WelreTia.ShareContentV2
{
    public delegate bool CheckDataChannelProtocolHeaderDelegate(DataChannelProtocolHeader header);
}
