using System;
using System.Collections.Generic;

namespace WelreTia.ShareContentV2
{
    /// <summary>
    /// Splits the frames arriving on a data channel by transfer: Read returns the data of one
    /// session, keeping the frames of other sessions for their readers unless the channel's
    /// NeedToDiscardDataPackage says to drop them.
    /// </summary>
    internal class ChannelReceiver
    {
        private readonly IDataChannel _channel;
        private readonly Dictionary<Guid, Queue<byte[]>> _pending = new Dictionary<Guid, Queue<byte[]>>();
        private readonly Dictionary<Guid, int> _firstOffset = new Dictionary<Guid, int>();
        private readonly byte[] _header = new byte[DataChannelProtocolHeader.Size];

        public ChannelReceiver(IDataChannel channel)
        {
            _channel = channel;
        }

        public int Read(Guid session, byte[] buffer, int offset, int size)
        {
            lock (this)
            {
                while (true)
                {
                    Queue<byte[]> queue;
                    if (_pending.TryGetValue(session, out queue) && queue.Count > 0)
                    {
                        return TakeFrom(session, queue, buffer, offset, size);
                    }
                    DataChannelProtocolHeader header;
                    byte[] data;
                    if (!ReadFrame(out header, out data))
                    {
                        return 0;
                    }
                    if (header.SessionID != session)
                    {
                        CheckDataChannelProtocolHeaderDelegate discard = _channel.NeedToDiscardDataPackage;
                        if (discard != null && discard(header))
                        {
                            continue;
                        }
                    }
                    if (!_pending.TryGetValue(header.SessionID, out queue))
                    {
                        queue = new Queue<byte[]>();
                        _pending.Add(header.SessionID, queue);
                    }
                    queue.Enqueue(data);
                }
            }
        }

        private int TakeFrom(Guid session, Queue<byte[]> queue, byte[] buffer, int offset, int size)
        {
            byte[] data = queue.Peek();
            int start;
            _firstOffset.TryGetValue(session, out start);
            int n = Math.Min(size, data.Length - start);
            Buffer.BlockCopy(data, start, buffer, offset, n);
            if (start + n >= data.Length)
            {
                queue.Dequeue();
                _firstOffset.Remove(session);
            }
            else
            {
                _firstOffset[session] = start + n;
            }
            return n;
        }

        private bool ReadFrame(out DataChannelProtocolHeader header, out byte[] data)
        {
            header = null;
            data = null;
            if (!ReadExactly(_header, _header.Length))
            {
                return false;
            }
            header = DataChannelProtocolHeader.Parse(_header, 0);
            data = new byte[header.Length];
            return ReadExactly(data, data.Length);
        }

        private bool ReadExactly(byte[] buffer, int count)
        {
            int read = 0;
            while (read < count)
            {
                int n = _channel.Receive(buffer, read, count - read);
                if (n <= 0)
                {
                    return false;
                }
                read += n;
            }
            return true;
        }
    }
}
