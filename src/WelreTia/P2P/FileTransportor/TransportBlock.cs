/*
 * Splits a transported file into 32 KiB chunks and 1 KiB data blocks, and converts them to and
 * from packets. A FileChunk's offset is its short block ID times 32768, and GetNextBlock hands out
 * DataBlocks for successive 1 KiB slices of it. A ControlBlock carries the chunk's ID and MD5
 * string. Both block kinds start with a type byte and the file's transporting ID, and CreateBlock
 * reads that type byte to rebuild the right kind from a received packet.
 */
using System;
using System.Text;
using System.IO;
using System.Reflection;
using WelreTia;
using NCindy;
using NCindy.Buffer;
using NCindy.Packet;
using NCindy.Util;
using NCindy.Util.Logging;

namespace WelreTia.P2P.FileTransportor
{
    public abstract class TransportBlock
    {
        /// <summary>
        /// Byte positions shared by both layouts: the type byte is at 0 and the transporting ID is
        /// at 1.
        /// </summary>
        protected const Byte TypeByteIndex = 0;
        protected const Byte TransportingID_Index = 1;

        /// <summary>
        /// Size of the control header; data packets use an 8-byte header, with the offset in bytes
        /// 4 to 7.
        /// </summary>
        public const int Header_Size = 4;

        /// <summary>
        /// These are type-byte values, not bit masks: 0 marks a data packet and 1 a control packet.
        /// </summary>
        public const byte DataTypeMask = 0;
        public const byte CtrlTypeMask = 1;
        
        protected FileChunk chunk;
        protected byte[] data;
        protected uint typeMask;

        /// <summary>
        /// Reads the type byte at index 0 of the inner array. Returns null for packets under 4
        /// bytes, data packets under 8 bytes, or an unknown type, so callers must check for null.
        /// </summary>
        public static TransportBlock CreateBlock(IPacket packet)
        {
            byte[] inner = packet.Content.GetInnerByteArray();
            int remaining = packet.Content.Remaining;
            if (inner == null || remaining < Header_Size || inner.Length < Header_Size)
            {
                return null;
            }

            byte type = inner[0];

            if (type == DataTypeMask)
            {
                if (remaining < 8 || inner.Length < 8)
                {
                    return null;
                }
                // BitConverter uses the machine's byte order, as FillBlock did when writing; on a
                // little-endian machine, offset 32768 arrives as 00 80 00 00.
                int offset = BitConverter.ToInt32(inner,4);
                return new DataBlock(packet,offset);
            }
            else if (type == CtrlTypeMask)
            {
                return new ControlBlock(packet);
            }
            else
            {
                return null;
            }
        }

        public IPacket GetPacket()
        {
            return FillBlock();
        }
        
        protected abstract IPacket FillBlock();

        public TransportBlock(FileChunk chunk)
        {
            this.chunk = chunk;
        }

        public TransportBlock()
        {

        }
    }

    class ControlBlock : TransportBlock
    {
        private readonly short blockID;

        private string blockMd5;

        public short BlockID
        {
            get { return blockID; }
        }

        public ControlBlock(FileChunk block)
        {
            this.chunk = block;
            this.blockID = chunk.BlockID;
        }

        /// <summary>
        /// Parses header bytes 1 to 3, then decodes everything after the 4-byte header as the UTF-8
        /// MD5 string; its length comes from Remaining, not from a length field.
        /// </summary>
        public ControlBlock(IPacket packet)
        {
            byte[] content = packet.Content.GetInnerByteArray();
            transportingID = content[TransportingID_Index];
            blockID = BitConverter.ToInt16(content, 2);
            blockMd5 = new UTF8Encoding().GetString(content, Header_Size, packet.Content.Remaining - Header_Size);
        }

        public string BlockMD5
        {
            get { return blockMd5; }
        }

        private byte transportingID;
        public byte TransportingID
        {
            get { return transportingID; }
        }

        //type-byte(1),id(1),blockid(2),blockMd5(variable length)
        protected override IPacket FillBlock()
        {
            // The MD5 and transporting ID are read from the chunk when the packet is built, so the
            // hash reflects the file contents at send time.
            blockMd5 = this.chunk.BlockMD5;
            transportingID = this.chunk.FileInfo.TransportingID;

            byte[] md5 = new UTF8Encoding().GetBytes(blockMd5);
            byte[] content = new byte[Header_Size + md5.Length];
            content[TypeByteIndex] = CtrlTypeMask;
            content[TransportingID_Index] = transportingID;
            // Only the two bytes of the short block ID are copied, into bytes 2 and 3.
            Buffer.BlockCopy(BitConverter.GetBytes(this.chunk.BlockID), 0, content, 2, 2);
            Buffer.BlockCopy(md5, 0, content, Header_Size, md5.Length);

            return new DefaultPacket(content);
        }
    }

    /// <summary>
    /// @NOTE block must be access in synchronized manner
    /// </summary>
    public class DataBlock : TransportBlock
    {
        public const int Max_Block_Size = 1024;

        public const Byte OffsetIndex = 4;
        
        /// <summary>
        /// reading file
        /// </summary>
        private readonly TransportingFile fileInfo;

        private readonly byte transportingID;
        public byte TransportingID
        {
            get { return transportingID; }
        }

        /**global offset in file*/
        private readonly long fileOffset;

        private int length;

        /**Combining of Data Block and Header*/
        private IBuffer packetContent;

        /// <summary>
        /// Sub-chunk n starts n KiB into the chunk; e.g. chunk 2, sub-chunk 3 gives 65536 + 3072 =
        /// 68608.
        /// </summary>
        public DataBlock(FileChunk chunk, int subChunkID) : this(chunk.FileInfo,chunk.Offset + Max_Block_Size*subChunkID)
        {
            
        }

        public DataBlock(TransportingFile fileInfo, long offset)
        {
            typeMask = DataTypeMask;
            this.fileOffset = offset;
            this.fileInfo = fileInfo;
            this.transportingID = fileInfo.TransportingID;
        }
        
        /// <summary>
        /// Rebuilds a received block: the payload is everything after the 8-byte header, counted
        /// from the buffer's Position, and the offset comes from CreateBlock.
        /// </summary>
        public DataBlock(IPacket packet, int offset)
        {
            typeMask = DataTypeMask;
            this.fileOffset = offset;
            length = packet.Content.Remaining - 8;
            data = new byte[length];
            transportingID = packet.Content.GetInnerByteArray()[packet.Content.Position+1];
            Buffer.BlockCopy(packet.Content.GetInnerByteArray(), packet.Content.Position + 8, data, 0, data.Length);
        }
        
        public int Length
        {
            get { return length; }
        }
        public long FileOffset
        {
            get { return fileOffset; }
        }

        public byte[] Data
        {
            get { return data; }
        }
        
        /// <summary>
        /// The file slice is read once and the buffer is cached, so later calls wrap that same
        /// buffer in a new packet without touching the stream.
        /// </summary>
        protected override IPacket FillBlock()
        {
            if (packetContent != null)//must test null here again
            {
                return new DefaultPacket(packetContent);
            }

            // The lock is on the stream shared by every block of this file, because another block
            // moving the position between Seek and Read would give wrong bytes. The repeated null
            // test stops two threads from both reading.
            lock (fileInfo.InnerFileStream)
            {
                if (packetContent != null)
                {
                    return new DefaultPacket(packetContent);
                }
                else
                {
                    // The last block of a file is short: with FileSize 70000 and offset 69632, the
                    // length is 368.
                    length = (int)Math.Min(fileInfo.FileSize - fileOffset, Max_Block_Size);
                    
                    packetContent = BufferFactory.GetBuffer(8 + length);

                    byte[] packet = packetContent.GetInnerByteArray();

                    packet[0] = DataTypeMask;
                    packet[1] = transportingID;
                    // Only the first four bytes of the long offset go into bytes 4 to 7; bytes 2
                    // and 3 are not written.
                    Buffer.BlockCopy(BitConverter.GetBytes(fileOffset),0,packet,4,4);

                    fileInfo.InnerFileStream.Seek(fileOffset, SeekOrigin.Begin);
                    int realLength = fileInfo.InnerFileStream.Read(packet, 8, length);

                    // Read may return fewer bytes than requested, so Limit trims the packet to
                    // what was read, while Length keeps the requested size.
                    packetContent.Limit = 8 + realLength;

                    return new DefaultPacket(packetContent);
                }
            }
        }

        // Singleton LOG ILogger
        private static readonly ILogger log = LogFactory.CreateLogger(MethodInfo
                    .GetCurrentMethod().ReflectedType);
    }


    /// <summary>
    /// File Trunk
    /// </summary>
    public class FileChunk
    {
        private const int Header_Size = 4;

        public const int MAX_CHUNK_SIZE = 1024*32;

        private readonly TransportingFile fileInfo;
        public TransportingFile FileInfo{
            get { return fileInfo; }
        }
        private readonly short blockID;
        public short BlockID
        {
            get { return blockID; }
        }

        public string BlockMD5
        {
            get {
                // Each access hashes Length bytes from Offset in the shared stream anew.
                return CryptoHelper.GetMD5(fileInfo.InnerFileStream, Offset, Length);
            }
        }


        public FileChunk(short blockID, TransportingFile fileInfo)
        {
            this.fileInfo = fileInfo;
            this.blockID = blockID;
        }

        public long Offset
        {
            // Chunk n starts at n × 32768; e.g. block ID 2 starts at 65536.
            get { return blockID * (FileChunk.MAX_CHUNK_SIZE); }
        }

        public int Length
        {
            get
            {
                // The final chunk is shorter: with FileSize 70000, chunk 2 holds 70000 − 65536 =
                // 4464 bytes.
                return Math.Min(MAX_CHUNK_SIZE, (int)(fileInfo.FileSize - Offset));
            }
        }

        int currentBlockID = 0;
        /// <summary>
        /// Returns false once the next slice would start at or past Length. A 4464-byte chunk
        /// yields sub-chunks 0 to 4, since 5 × 1024 = 5120 ≥ 4464. The counter only advances, so a
        /// chunk is walked only once.
        /// </summary>
        public bool GetNextBlock(out DataBlock block)
        {
            block = null;

            if (currentBlockID*DataBlock.Max_Block_Size >= this.Length)
            {
                return false;
            }

            if (currentBlockID*DataBlock.Max_Block_Size >= this.Length)
            {
                return false;
            }

            block = new DataBlock(this, currentBlockID++);
            return true;
        }

        // Singleton LOG ILogger
        private static readonly ILogger log = LogFactory.CreateLogger(MethodInfo
                    .GetCurrentMethod().ReflectedType);
    }
}
