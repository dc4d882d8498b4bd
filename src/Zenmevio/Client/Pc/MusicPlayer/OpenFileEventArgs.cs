/*
 * Event argument carrying the name of the file to open, set once in the constructor and read-only
 * afterwards.
 */
using System;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    /// <summary>
    /// 打开文件事件参数
    /// </summary>
    public class OpenFileEventArgs : EventArgs
    {
        private string _FileName;
        public string FileName
        {
            get { return _FileName; }
        }
        public OpenFileEventArgs(string fileName)
        {
            _FileName = fileName;
        }
    }
}
