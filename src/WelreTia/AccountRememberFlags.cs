/*
 * Bit flags for which account details to remember; powers of two combine.
 */
namespace WelreTia
{
    public enum AccountRememberFlags
    {
		None = 0,
		UserID = 1,
		Password = 2,
		LoginPresence = 4
	}
}
