namespace WelreTia
{
    /// <summary>
    /// Registration steps; the gaps between values are part of the numbering.
    /// </summary>
    public enum ProvsionStage
    {
        SelectRegType = 0,
        License = 1,
        Registered = 3,
        Password = 5,
        Resume = 7,
        CompactProfile = 10,
        ChangeSID = 13
    }
}
