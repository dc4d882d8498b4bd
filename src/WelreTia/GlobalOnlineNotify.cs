/*
 * Three notification choices: all yes (0), all no (1), or per contact (2).
 */
namespace WelreTia
{
	public enum GlobalOnlineNotify
	{
		AllYes = 0,
		AllNo = 1,
		ByContact = 2,
	}
}
