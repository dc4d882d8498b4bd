namespace Zenmevio.Common
{
    /// <summary>
    /// The relation code a contact carries (Contact.RelationStatus): 0 while the other side has
    /// not answered, 1 once both are friends, 2 when the request was declined.
    /// </summary>
    public enum UserGroupRelationStatus
    {
        Pending = 0,
        Allowed = 1,
        Declined = 2
    }
}
