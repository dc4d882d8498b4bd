/*
 * Participant states for a call, each tagged with a Description that holds a resource key for its
 * display text. The aliases below share their state's value and key.
 */
using System.ComponentModel;
using Zenmevio.Client.Resource;
namespace WelreTia
{
	public enum IVRParticipantStatus
	{
		[Description("Zenmevio.Client.Resource.StringTable.IVR.Inviting")]
		Inviting = 0,
		[Description("Zenmevio.Client.Resource.StringTable.IVR.CancelInvite")]
		Cancel = 1,
		[Description("Zenmevio.Client.Resource.StringTable.IVR.DeclineInvite")]
		Decline = 2,
		[Description("Zenmevio.Client.Resource.StringTable.IVR.Accept")]
		Accept = 3,
		[Description("Zenmevio.Client.Resource.StringTable.IVR.OverTime")]
		OverTime = 4,
		/// <summary>
		/// InsufficientBalance has its own value, 5, but the decline key, so it displays the same
		/// text as Decline.
		/// </summary>
		[Description("Zenmevio.Client.Resource.StringTable.IVR.DeclineInvite")]
		InsufficientBalance = 5,
		// Other names the callers use for the same states. A participant starts in Inviting,
		// which IVR.Status reads as Wait.
		[Description("Zenmevio.Client.Resource.StringTable.IVR.Inviting")]
		Wait = Inviting,
		/// <summary>
		/// Each alias repeats its state's key because Enum.ToString may return any name that shares
		/// a value, so a lookup by name finds the same text.
		/// </summary>
		[Description("Zenmevio.Client.Resource.StringTable.IVR.CancelInvite")]
		Cancelled = Cancel,
		[Description("Zenmevio.Client.Resource.StringTable.IVR.DeclineInvite")]
		Reject = Decline,
		[Description("Zenmevio.Client.Resource.StringTable.IVR.DeclineInvite")]
		Rejected = Decline,
		[Description("Zenmevio.Client.Resource.StringTable.IVR.Accept")]
		Accepted = Accept,
		[Description("Zenmevio.Client.Resource.StringTable.IVR.OverTime")]
		Overtime = OverTime,
		[Description("Zenmevio.Client.Resource.StringTable.IVR.OverTime")]
		Timeout = OverTime
	}
}
