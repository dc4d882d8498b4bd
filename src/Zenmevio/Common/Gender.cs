namespace Zenmevio.Common
{
    /// <summary>
    /// Sent and stored as its number (personal info "gender"): 0 not given or kept secret,
    /// 1 male, 2 female.
    /// </summary>
    public enum Gender
    {
        Unknown = 0,
        Unknow = Unknown,
        UNKNOWN = Unknown,
        Secrecy = Unknown,
        Confidential = Unknown,
        Male = 1,
        male = Male,
        Female = 2,
        FeMale = Female,
        female = Female,
    }
}
