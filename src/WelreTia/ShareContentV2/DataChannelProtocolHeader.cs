using System;

namespace WelreTia.ShareContentV2
{
    /// <summary>
    /// The head of each frame on a data channel: a mark byte (0x5C), a version byte (1), two
    /// reserved bytes, the data length (4 bytes, little-endian) and the transfer's session ID
    /// (16 bytes); the data follows.
    /// </summary>
    public class DataChannelProtocolHeader
    {
        public const int Size = 24;
        private const byte Mark = 0x5C;
        private const byte Version = 1;

        private readonly Guid _sessionID;
        private readonly int _length;

        public DataChannelProtocolHeader(Guid sessionID, int length)
        {
            _sessionID = sessionID;
            _length = length;
        }

        public Guid SessionID
        {
            get { return _sessionID; }
        }

        public int Length
        {
            get { return _length; }
        }

        public void WriteTo(byte[] buffer, int offset)
        {
            buffer[offset] = Mark;
            buffer[offset + 1] = Version;
            buffer[offset + 2] = 0;
            buffer[offset + 3] = 0;
            Buffer.BlockCopy(BitConverter.GetBytes(_length), 0, buffer, offset + 4, 4);
            Buffer.BlockCopy(_sessionID.ToByteArray(), 0, buffer, offset + 8, 16);
        }

        /// <summary>Reads a header; a wrong mark or version, or a negative length, is a broken stream.</summary>
        public static DataChannelProtocolHeader Parse(byte[] buffer, int offset)
        {
            if (buffer[offset] != Mark || buffer[offset + 1] != Version)
            {
                throw new InvalidOperationException("The data channel is out of step: no frame header here.");
            }
            int length = BitConverter.ToInt32(buffer, offset + 4);
            if (length < 0)
            {
                throw new InvalidOperationException("A data channel frame has a negative length.");
            }
            byte[] id = new byte[16];
            Buffer.BlockCopy(buffer, offset + 8, id, 0, 16);
            return new DataChannelProtocolHeader(new Guid(id), length);
        }
    }
}
