// Stand-in for NCindy (see Core.cs): buffers and packets.
using System;
using System.Net;

namespace NCindy.Buffer
{
    public class ByteBuffer : IBuffer
    {
        private readonly byte[] data;
        private int position;
        private int limit;

        public ByteBuffer(byte[] data, int limit)
        {
            this.data = data;
            this.limit = limit;
        }

        public byte[] GetInnerByteArray() { return data; }

        public int Position
        {
            get { return position; }
            set { position = value; }
        }

        public int Limit
        {
            get { return limit; }
            set
            {
                if (value < 0 || value > data.Length) throw new ArgumentOutOfRangeException("value");
                limit = value;
            }
        }

        public int Remaining { get { return limit - position; } }

        /// <summary>No pool is kept: the array goes to the garbage collector.</summary>
        public void Release() { }
    }

    public static class BufferFactory
    {
        /// <summary>A buffer of the given capacity, with Limit at the capacity.</summary>
        public static IBuffer GetBuffer(int capacity)
        {
            return new ByteBuffer(new byte[capacity], capacity);
        }

        public static IBuffer Wrap(byte[] data, int length)
        {
            return new ByteBuffer(data, length);
        }
    }
}

namespace NCindy.Packet
{
    using NCindy.Buffer;

    public class DefaultPacket : IPacket
    {
        private readonly IBuffer content;
        private IPEndPoint endPoint;

        public DefaultPacket(IBuffer content)
        {
            this.content = content;
        }

        public DefaultPacket(byte[] content)
            : this(BufferFactory.Wrap(content, content.Length))
        {
        }

        public DefaultPacket(IBuffer content, IPEndPoint endPoint)
            : this(content)
        {
            this.endPoint = endPoint;
        }

        public IBuffer Content { get { return content; } }

        public IPEndPoint EndPoint
        {
            get { return endPoint; }
            set { endPoint = value; }
        }
    }
}
