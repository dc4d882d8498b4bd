namespace Zenmevio.Common.Permission
{
    /// <summary>The value of LetMeAddYou_Because_Stranger: whether strangers may add the user.</summary>
    public enum PermissionValueOnlyStranger
    {
        RejectStranger = PermissionValue.Deny,
        AllowStranger = PermissionValue.Allow
    }
}
