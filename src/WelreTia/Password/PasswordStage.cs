/*
 * Password steps numbered 1, 3 and 5, leaving gaps between them.
 */
namespace WelreTia.Password
{
    public enum PasswordStage
    {
        MobilePhone = 1,
        Password = 3,
        Success = 5,
    }
}
