namespace Zenmevio.Common.Permission
{
    /// <summary>
    /// The value of the voice-chat (ivr) permission point: who may call the user, and whether
    /// the number is shown. The option page stores it from its two lists (buddies, others).
    /// </summary>
    public enum PermissionValue_Ivr
    {
        RejectBuddyIvr_NoShowPhone = 0,
        AllowBuddyIvr_HidePhone = 1,
        AllowBuddyIvr_ShowPhone = 2,
        AllowBuddyIvr_NoShowPhone = 3,
        NeedApplyBuddyIvr_ShowPhone = 4,
        NeedApplyBuddyIvr_NoShowPhone = 5
    }
}
