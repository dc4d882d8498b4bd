namespace WelreTia
{
    /// <summary>
    /// Unknown (0) is the default for unset values.
    /// </summary>
    public enum ShareContentFileType
    {
        Unknown = 0,
        DirectSendImage = 1,
        // Names the conversation window uses: a plain file, and a picture sent straight into the
        // conversation.
        None = Unknown,
        Image = DirectSendImage,
        Picture = DirectSendImage
    }
}
