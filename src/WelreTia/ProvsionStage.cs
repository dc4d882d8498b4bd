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
        ChangeSID = 13,
        // Names the sign-up wizard pages use: the page each stage shows, and SelectNext for a page
        // that has not chosen its next stage yet.
        Init = SelectRegType,
        GetPicCode = License,
        GetSmsPwd = Password,
        SetProfileAndPwd = CompactProfile,
        SaveProperties = Registered,
        FinishPage = ChangeSID,
        SelectNext = -1
    }
}
