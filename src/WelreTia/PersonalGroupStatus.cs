/*
 * Natural (0) is the default value; Prohibit is 1.
 */
namespace WelreTia
{
    public enum PersonalGroupStatus
    {
        Natural = 0,
        Prohibit = 1    
    }    
}
