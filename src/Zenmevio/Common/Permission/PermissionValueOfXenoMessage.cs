namespace Zenmevio.Common.Permission
{
    /// <summary>
    /// The user's SaveXenoMessage setting: 0 (the default) keeps messages from strangers for the
    /// next time the user is online, 1 refuses them while offline.
    /// </summary>
    public enum PermissionValueOfXenoMessage
    {
        NextMomentOnline = 0,
        NotReceiveOnline = 1
    }
}
