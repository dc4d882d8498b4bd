/*
 * Event argument wrapping one MusicItem, held by reference from the constructor and exposed
 * read-only.
 */
using System;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    public class SeekOutEventArgs: EventArgs
    {
        private MusicItem _MusicItem;
        /// <summary>
        /// 搜索结果
        /// </summary>
        public MusicItem MusicItem
        {
            get { return _MusicItem; }
        }

        public SeekOutEventArgs(MusicItem musicItem)
        {
            _MusicItem = musicItem;
        }
    }
}
