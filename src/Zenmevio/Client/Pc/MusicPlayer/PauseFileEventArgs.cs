/*
 * Empty event argument for a pause notification, carrying no data.
 */
using System;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    /// <summary>
    /// 暂停文件事件参数
    /// </summary>
    public class PauseFileEventArgs : EventArgs
    {
        public PauseFileEventArgs()
        {

        }
    }
}
