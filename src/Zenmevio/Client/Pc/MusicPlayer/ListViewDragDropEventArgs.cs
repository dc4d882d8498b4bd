/*
 * Event argument for a drop on a list view, pairing the target position with the dropped strings.
 * Both are set once in the constructor, and the array is kept by reference rather than copied.
 */
using System;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    /// <summary>
    /// 拖拽事件参数
    /// </summary>
    public class ListViewDragDropEventArgs : EventArgs
    {
        private int _Index;
        private string[] _Data;

        /// <summary>
        /// 拖拽位置
        /// </summary>
        public int Index
        {
            get { return _Index; }
        }

        /// <summary>
        /// 被拖拽的数据
        /// </summary>
        public string[] Data
        {
            get { return _Data; }
        }

        public ListViewDragDropEventArgs(int index, string[] data)
        {
            _Index = index;
            _Data = data;
        }
    }
}
