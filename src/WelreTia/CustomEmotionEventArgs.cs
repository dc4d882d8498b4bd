using System;
using WelreTia.CustomEmotion;

namespace WelreTia
{
    /// <summary>
    /// The namespace WelreTia.CustomEmotion shares its name with the type, hence the
    /// qualified name.
    /// </summary>
    public class CustomEmotionEventArgs : EventArgs
    {
        private CustomEmotion.CustomEmotion _ce;

        public CustomEmotionEventArgs(CustomEmotion.CustomEmotion ce)
        {
            _ce = ce;
        }

        public CustomEmotion.CustomEmotion CustomEmotion
        {
            get { return _ce; }
        }
    }
}
