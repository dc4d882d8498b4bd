namespace Zenmevio.Common.Permission
{
    /// <summary>
    /// The plain answer of a permission point: 0 denies, 1 allows (other values ask).
    /// </summary>
    public enum PermissionValue
    {
        Deny = 0,
        Allow = 1
    }
}
