/*
 * Names user provisioning states, each pinned to an explicit integer.
 */
namespace Zenmevio.Client
{
	public enum UserProvisionStatus{
		Normal = 101,
		Paused = 100,
		Closed =99,
		Removed = 98,
		/// <summary>
		/// Unknown lies well outside the 98 to 101 range.
		/// </summary>
		Unknown = 10000
	}

}
