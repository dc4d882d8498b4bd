/*
 * Passes one Stream to handlers through argStream; the stream is neither copied nor disposed here,
 * so its owner manages its lifetime.
 */
using System;
using System.IO;

namespace WelreTia
{
    public class TipsEventArgs : EventArgs
    {
        private Stream _stream = null;

        public Stream argStream
        {
            get { return _stream; }
        }

        public TipsEventArgs(Stream stream)
        {
            _stream = stream;
        }
    }
}
