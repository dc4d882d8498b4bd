using System.Drawing;

namespace WelreTia
{
    /// <summary>
    /// Conversation limits and emotion-picture addresses from the system configuration
    /// (parameters and http-applications of the navigator reply).
    /// </summary>
    public class SysConversationSetting
    {
        /// <summary>
        /// Characters of one message when the server gives no max-msg-length.
        /// </summary>
        private const int DefaultMaxMessageLength = 180;

        SystemSetting _systemSetting;
        internal SysConversationSetting(SystemSetting systemSetting)
        {
            _systemSetting = systemSetting;
        }

        /// <summary>
        /// Largest custom emotion picture in bytes.
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public int MaxEmotionPicSize
        {
            get { return _systemSetting.GetPropertyValue<int>(PropertyKey.SystemSetting.MaxEmotionPicSize, 0); }
        }

        /// <summary>
        /// Largest custom emotion picture as "width*height".
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public string MaxEmotionPicRect
        {
            get
            {
                string rect = _systemSetting.GetPropertyValue<string>(PropertyKey.SystemSetting.MaxEmotionPicRect, string.Empty);
                return string.IsNullOrEmpty(rect) ? "0*0" : rect;
            }
        }

        /// <summary>
        /// Seconds a conversation with a stranger stays open without messages.
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public int XenoImLifeTime
        {
            get { return _systemSetting.GetPropertyValue<int>(PropertyKey.SystemSetting.XenoImLifeTime, 0); }
        }

        /// <summary>
        /// Most people in one multi-person chat, the user included.
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public int MaxParticipations
        {
            get { return _systemSetting.GetPropertyValue<int>("max-participants", 32); }
        }

        /// <summary>
        /// Characters the user may type into one message.
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public int MaxLengthOneMessage
        {
            get
            {
                int len = _systemSetting.GetPropertyValue<int>(PropertyKey.SystemSetting.MaxMsgLenOnline, 0);
                return len > 0 ? len : DefaultMaxMessageLength;
            }
        }

        /// <summary>
        /// Length of one message once its formatting markup is added: the text limit with room for
        /// the markup of every character.
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public int MaxLengthOneMessageWithHtmlTag
        {
            get { return MaxLengthOneMessage * 10; }
        }

        /// <summary>
        /// Font of the history pane of conversation windows.
        /// </summary>
        public Font HistoryFont
        {
            get { return SystemFonts.MessageBoxFont; }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string UriCheckEmotion
        {
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SystemSetting.UriCheckEmotion, string.Empty); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string UriSetEmotion
        {
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SystemSetting.UriSetEmotion, string.Empty); }
        }

        [ConfigCategory(ConfigCategory.System)]
        public string UriGetEmotion
        {
            get { return _systemSetting.GetPropertyValue<string>(PropertyKey.SystemSetting.UriGetEmotion, string.Empty); }
        }
    }
}
