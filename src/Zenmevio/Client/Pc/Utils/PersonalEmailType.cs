namespace Zenmevio.Client.Pc.Utils
{
    /// <summary>
    /// Which of the profile's addresses is the primary one (PersonalInfo.PrimaryEmail): the
    /// personal, the work or the other address.
    /// </summary>
    public enum PersonalEmailType
    {
        Home = 1,
        Work = 2,
        Other = 3
    }
}
