/*
 * Empty event argument for a close-file notification; it carries no data.
 */
using System;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    /// <summary>
    /// 关闭文件事件参数
    /// </summary>
    public class CloseFileEventArgs : EventArgs
    {
        public CloseFileEventArgs()
        {

        }
    }
}
