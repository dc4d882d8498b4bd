/*
 * Participant activity in a conversation: none (0) or typing (1).
 */
namespace WelreTia
{
	public enum ParticipantState
	{
		None = 0,
		Typing = 1,
	}
}
