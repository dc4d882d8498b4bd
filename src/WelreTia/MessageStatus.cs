/*
 * Unknow is 0, so it is the default of any unset field.
 */
namespace WelreTia
{
    public enum MessageStatus
    {
        Unknow = 0,
        Successed = 1,
        Failed = 2,
        Deleted = 3
    }
}
