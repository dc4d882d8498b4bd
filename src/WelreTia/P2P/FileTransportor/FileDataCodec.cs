using NCindy;
using NCindy.Packet;

namespace WelreTia.P2P.FileTransportor
{
    /// <summary>
    /// The codec of the asynchronous file transfer: commands and data chunks travel as raw
    /// buffers, so a received packet is handed on as its buffer and a sent buffer becomes the
    /// packet.
    /// </summary>
    public class FileDataCodec : IPacketDecoder, IPacketEncoder
    {
        public object Decode(ISession session, IPacket packet)
        {
            return packet.Content.Remaining > 0 ? packet.Content : null;
        }

        public IPacket Encode(ISession session, object obj)
        {
            IBuffer buffer = obj as IBuffer;
            return buffer == null ? null : new DefaultPacket(buffer);
        }
    }
}
