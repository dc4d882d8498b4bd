using System.ComponentModel;
using Zenmevio.Client.Resource;
namespace WelreTia
{
	/// <summary>
	/// Description values are resource keys for the display text, not the text itself.
	/// </summary>
	public enum IVRParticipantStatus
	{
		/// <summary>
		/// Values are written as int, so keep them stable.
		/// </summary>
		[Description("Zenmevio.Client.Resource.StringTable.IVR.Inviting")]
		Inviting = 0,
		[Description("Zenmevio.Client.Resource.StringTable.IVR.CancelInvite")]
		Cancel = 1,
		[Description("Zenmevio.Client.Resource.StringTable.IVR.DeclineInvite")]
		Decline = 2,
		[Description("Zenmevio.Client.Resource.StringTable.IVR.Accept")]
		Accept = 3,
		[Description("Zenmevio.Client.Resource.StringTable.IVR.OverTime")]
		OverTime = 4
	}
}
