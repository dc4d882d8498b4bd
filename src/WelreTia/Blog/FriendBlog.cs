/*
 * Data holder for a friend blog, derived from Blog. It has a boolean State, one TipsText and a
 * list of Photo objects, and both of those are created on first read so callers can fill them
 * without null checks. LastType starts at 1.
 */
using System.Collections.Generic;

namespace WelreTia.Blog
{
    public class FriendBlog:Blog
    {
        private bool _state;

        public bool State
        {
            get { return _state; }
            set { _state = value; }
        }

        private TipsText _text;

        public TipsText Text
        {
            get
            {
                if (_text == null)
                    _text = new TipsText();
                return _text; 
            }
            set { _text = value; }
        }
        private IList<Photo> _photos;

        public IList<Photo> Photos
        {
            get
            {
                if (_photos == null)
                    _photos = new List<Photo>();
                return _photos; 
            }
            // Assigning null is allowed here; the next read of Photos replaces it with a new empty
            // list.
            set { _photos = value; }
        }

        private int _lasttype = 1;
        /// <summary>
        /// 设置发送上一次的blog类型
        /// </summary>
        public int LastType
        {
            get { return _lasttype; }
            set { _lasttype = value; }
        }
    }
}
