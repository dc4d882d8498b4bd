/*
 * Carries the emoticon chosen in an emoticon event. IsCustomEmoticon is computed from the runtime
 * type of the stored emoticon on every read, and it is false while Emoticon is null.
 */
using System;
using Zenmevio.Client.Resource;
namespace Zenmevio.Client.Pc.BizControls
{
public class EmoticonEventArgs : EventArgs
    {
        private Emoticon emoticon;

        public EmoticonEventArgs()
            : base()
        {
        }

        public Emoticon Emoticon
        {
            get
            {
                return emoticon;
            }
            set
            {
                emoticon = value;
            }
        }

        public bool IsCustomEmoticon
        {
            get
            {
                return (emoticon is CustomEmoticon);
            }
        }
    }
}
