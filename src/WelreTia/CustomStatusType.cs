namespace WelreTia
{
    /// <summary>
    /// Presence values outside the main presence set. A contact whose raw presence is Quit has
    /// left the service, so a one-to-one dialog with them is disposed when it closes.
    /// </summary>
    public enum CustomStatusType
    {
        Quit = -1
    }
}
