using System;

namespace WelreTia
{
    /// <summary>
    /// Progress of a P2P file transfer after a block was sent or received: Current of Total bytes,
    /// after ElapsedMilliseconds of transfer time.
    /// </summary>
    public class BlockTranEventArgs : EventArgs
    {
        private readonly long _current;
        private readonly long _total;
        private readonly long _elapsedMilliseconds;

        public BlockTranEventArgs(long current, long total, long elapsedMilliseconds)
        {
            _current = current;
            _total = total;
            _elapsedMilliseconds = elapsedMilliseconds;
        }

        public long Current
        {
            get { return _current; }
        }

        public long Total
        {
            get { return _total; }
        }

        public long ElapsedMilliseconds
        {
            get { return _elapsedMilliseconds; }
        }
    }
}
