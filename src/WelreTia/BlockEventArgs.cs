/*
 * Carries a single read-only flag, set by the constructor, that tells handlers whether the event
 * concerns blocking.
 */
using System;

namespace WelreTia
{
    public class BlockEventArgs : EventArgs
    {
        private bool _isBlock;

        public BlockEventArgs(bool isBlock)
        {
            _isBlock = isBlock;
        }

        public bool IsBlock
        {
            get { return _isBlock; }
        }
    }
}
