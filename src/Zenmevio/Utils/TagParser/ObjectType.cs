namespace Zenmevio.Utils.TagParser {
    /// <summary>
    /// Embedded object's type,
    /// Emotion:            Standard emotion(e.g. :)
    /// CustomizedEmotion:  Customized emotion(e.g. [meng])
    /// Image:              Image object
    /// Other:              Other object type
    /// </summary>
    public enum ObjectType {
        /// <summary>
        /// Later members take consecutive values 1, 2 and 3, so inserting a member renumbers the
        /// ones after it.
        /// </summary>
        Emotion = 0,
        CustomizedEmotion,
        Image,
        Other,
        /// <summary>
        /// The names the chat editor uses: an OBJECT of TYPE "CE" is a customized emotion, one of
        /// TYPE "IMG" an image sent directly.
        /// </summary>
        CustomEmotion = CustomizedEmotion,
        DirectSendImage = Image
    }
}
