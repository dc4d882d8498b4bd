namespace Zenmevio.Common.Permission
{
    /// <summary>
    /// The value of LetMeAddYou_Because_Buddy: what happens when a buddy adds the user.
    /// 0 and 1 are the plain Deny and Allow of PermissionValue; 2 asks.
    /// </summary>
    public enum PermissionValueOnlyBuddy
    {
        RejectWhenBuddyToMe = PermissionValue.Deny,
        AllowToBuddyToMe = PermissionValue.Allow,
        NeedApplyWhenBuddyToMe = 2
    }
}
