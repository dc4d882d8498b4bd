/*
 * Event argument for playlist changes that carries an index, a single item or a copied list,
 * depending on which constructor is used. Any field a constructor does not set keeps its default:
 * Index reads -1, and Item or Items reads null.
 */
using System;
using System.Collections.Generic;

namespace Zenmevio.Client.Pc.MusicPlayer
{
    /// <summary>
    /// 音乐播放列表长度发生变化的事件
    /// </summary>
    public class MusicItemEventArgs : EventArgs
    {
        private MusicItem _Item;
        private List<MusicItem> _Items;

        public MusicItem Item
        {
            get { return _Item; }
        }

        public List<MusicItem> Items
        {
            get { return _Items; }
        }

        public int Index
        {
            get { return _Index; }
        }
        private int _Index = -1;

        public MusicItemEventArgs(MusicItem item)
        {
            _Item = item;
        }

        public MusicItemEventArgs(int index, MusicItem item)
        {
            _Index = index;
            _Item = item;
        }

        public MusicItemEventArgs(List<MusicItem> items)
        {
            // Copies the references into a new list, so later changes to the caller's list do not
            // change what handlers see.
            _Items = new List<MusicItem>();
            _Items.AddRange(items);
        }

        public MusicItemEventArgs(int index)
        {
            _Index = index;
        }
    }
}
