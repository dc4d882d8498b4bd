namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Marks whether an update must be installed or may be skipped.
    /// </summary>
    public enum UpdateType
    {
        force,
        optional,
        // The name the live update checks; the server's text "force" parses to the same value.
        Forced = force
    }
}
