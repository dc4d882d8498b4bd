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
        Other
    }
}
