namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Which numbered features this release shows. The one caller asks for 0x53, the address book;
    /// this release holds every feature its code has, so none is hidden.
    /// </summary>
    public static class ReleaseInfo
    {
        public static bool IsFeatureVisible(int featureId)
        {
            return true;
        }
    }
}
