/*
 * Empty event argument for a stop notification, carrying no data.
 */
using System;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    /// <summary>
    /// 停止文件事件参数
    /// </summary>
    public class StopFileEventArgs : EventArgs
    {
        public StopFileEventArgs()
        {

        }
    }
}
