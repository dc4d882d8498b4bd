/*
 * Empty event argument for a play notification, carrying no data.
 */
using System;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    /// <summary>
    /// 播放文件事件参数
    /// </summary>
    public class PlayFileEventArgs : EventArgs
    {
        public PlayFileEventArgs()
        {

        }
    }
}
