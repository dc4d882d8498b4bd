using System;
using System.IO;

namespace WelreTia.ShareContentV2
{
    /// <summary>
    /// Writes one transfer's file data onto a data channel: data is gathered up to the frame size
    /// and sent as a frame of that session; Flush sends what is gathered.
    /// </summary>
    internal class FileSenderStream : Stream
    {
        private readonly IDataChannel _channel;
        private readonly Guid _session;
        private readonly byte[] _frame;
        private int _count;

        public FileSenderStream(IDataChannel channel, int frameSize, Guid session)
        {
            _channel = channel;
            _session = session;
            _frame = new byte[DataChannelProtocolHeader.Size + frameSize];
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            while (count > 0)
            {
                int n = Math.Min(count, _frame.Length - DataChannelProtocolHeader.Size - _count);
                Buffer.BlockCopy(buffer, offset, _frame, DataChannelProtocolHeader.Size + _count, n);
                _count += n;
                offset += n;
                count -= n;
                if (DataChannelProtocolHeader.Size + _count == _frame.Length)
                {
                    Flush();
                }
            }
        }

        public override void Flush()
        {
            if (_count == 0)
            {
                return;
            }
            new DataChannelProtocolHeader(_session, _count).WriteTo(_frame, 0);
            int total = DataChannelProtocolHeader.Size + _count;
            int sent = 0;
            while (sent < total)
            {
                int n = _channel.Send(_frame, sent, total - sent);
                if (n <= 0)
                {
                    throw new IOException("The data channel closed while sending.");
                }
                sent += n;
            }
            _count = 0;
        }

        public override bool CanRead { get { return false; } }
        public override bool CanSeek { get { return false; } }
        public override bool CanWrite { get { return true; } }
        public override long Length { get { throw new NotSupportedException(); } }
        public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
        public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
        public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
        public override void SetLength(long value) { throw new NotSupportedException(); }
    }
}
