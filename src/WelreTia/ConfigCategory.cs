/*
 * Configuration categories, each with a fixed numeric code from 1 to 20.
 */
namespace WelreTia
{
    public enum ConfigCategory
    {
        System = 0x1,
        User = 0x5,
        LocalFixed = 0x0A,
        LocalWindowsAccount = 0x0F,
        LocalUser = 0x14
    }

}
