/*
 * Transfer lifecycle states, implicitly numbered from Init 0 to Stoped 5.
 */
namespace WelreTia
{
	public enum TransportState
	{
		Init,
		Transporting,
		Paused,
		Transported,
		Failed,
		Stoped
	}
}
