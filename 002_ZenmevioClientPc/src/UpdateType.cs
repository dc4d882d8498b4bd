namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Marks whether an update must be installed or may be skipped.
    /// </summary>
    public enum UpdateType
    {
        force,
        optional
    }
}
