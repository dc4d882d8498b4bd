/*
 * Event argument naming the playlist entry being removed; the MusicItem reference is set at
 * construction and only read afterwards.
 */
using System;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    /// <summary>
    /// 移除音乐选项卡对应参数
    /// </summary>
    public class RemoveMusicItemEventArgs : EventArgs
    {
        private MusicItem _MusicItem;

        /// <summary>
        /// 移除的音乐选项卡
        /// </summary>
        public MusicItem MusicItem
        {
            get { return _MusicItem; }
        }



        public RemoveMusicItemEventArgs(MusicItem item)
        {
            _MusicItem = item;
        }
    }
}
