/*
 * Builds and reads STUN messages over byte arrays, with all numbers big-endian. Parse checks the
 * header and the declared length, then walks the attributes, keeping the address, change-request
 * and error fields it knows. ToByteData writes the same fields into a 512-byte scratch buffer,
 * fills in the length last, and trims the result. A parsed message keeps the transaction ID it was
 * read with, so a reply can be matched to its request.
 */
using System;
using System.Net;
using System.Text;

namespace WelreTia.P2P.ICE.Message
{
    /// <summary>
    /// A STUN message (RFC 3489): a 20-byte header (type, attribute length, 16-byte transaction
    /// ID) followed by type-length-value attributes. ToByteData writes it; Parse reads it back.
    /// </summary>
    public class StunMessage
    {
        /// <summary>
        /// 2 bytes of type, 2 bytes of length and a 16-byte transaction ID.
        /// </summary>
        private const int HeaderSize = 20;

        private enum AttributeType
        {
            MappedAddress = 0x0001,
            ChangeRequest = 0x0003,
            ChangedAddress = 0x0005,
            ErrorCode = 0x0009,
            XorMappedAddress = 0x0020,
            XorMappedAddressOld = 0x8020
        }

        private StunMessageType type = StunMessageType.BindingRequest;
        /// <summary>
        /// Each new message gets a random ID; Parse replaces it with the one read.
        /// </summary>
        private Guid transactionID = Guid.NewGuid();

        public StunMessageType Type
        {
            get { return type; }
            set { type = value; }
        }

        public Guid TransactionID
        {
            get { return transactionID; }
        }

        public IPEndPoint MappedAddress { get; set; }
        public StunChangeRequestParams ChangeRequest { get; set; }
        public IPEndPoint ChangedAddress { get; set; }
        public StunErrorCode ErrorCode { get; set; }

        /// <summary>
        /// Reads a message from the start of data; bytes past the header's length are ignored.
        /// Unknown attributes are skipped.
        /// </summary>
        public void Parse(byte[] data)
        {
            if (data == null || data.Length < HeaderSize)
            {
                throw new ArgumentException("A STUN message has at least 20 bytes.");
            }
            // Only types defined in StunMessageType are accepted.
            int messageType = ReadUInt16(data, 0);
            if (!Enum.IsDefined(typeof(StunMessageType), messageType))
            {
                throw new ArgumentException("Not a STUN message type: " + messageType);
            }
            type = (StunMessageType)messageType;
            // The length counts only the attribute bytes after the header.
            int length = ReadUInt16(data, 2);
            if (HeaderSize + length > data.Length)
            {
                throw new ArgumentException("The STUN message is cut short.");
            }
            byte[] id = new byte[16];
            Buffer.BlockCopy(data, 4, id, 0, 16);
            // ToByteData writes Guid.ToByteArray, and new Guid(byte[]) reads the same layout, so a
            // message round-trips to the same ID.
            transactionID = new Guid(id);

            int offset = HeaderSize;
            int end = HeaderSize + length;
            // Stops once fewer than 4 bytes remain, which is too few for an attribute header.
            while (offset + 4 <= end)
            {
                AttributeType attribute = (AttributeType)ReadUInt16(data, offset);
                int attributeLength = ReadUInt16(data, offset + 2);
                offset += 4;
                // The check uses the unpadded length, so a last attribute whose padding is missing
                // is still accepted.
                if (offset + attributeLength > end)
                {
                    throw new ArgumentException("A STUN attribute runs past the message.");
                }
                switch (attribute)
                {
                    case AttributeType.MappedAddress:
                        MappedAddress = ReadEndPoint(data, offset);
                        break;
                    case AttributeType.XorMappedAddress:
                    case AttributeType.XorMappedAddressOld:
                        // An XOR address is used only if no plain mapped address has been read
                        // yet; a plain one that comes later still overwrites it.
                        if (MappedAddress == null)
                        {
                            MappedAddress = ReadXorEndPoint(data, offset);
                        }
                        break;
                    case AttributeType.ChangeRequest:
                        // The flags sit in the last byte of the 4-byte value: 4 means change the
                        // IP, and 2 means change the port.
                        ChangeRequest = new StunChangeRequestParams((data[offset + 3] & 4) != 0, (data[offset + 3] & 2) != 0);
                        break;
                    case AttributeType.ChangedAddress:
                        ChangedAddress = ReadEndPoint(data, offset);
                        break;
                    case AttributeType.ErrorCode:
                        // The class is in the low 3 bits of byte 2 and the number is in byte 3, so
                        // bytes 4 and 1 give 401. The reason text starts after these 4 bytes.
                        ErrorCode = new StunErrorCode((data[offset + 2] & 7) * 100 + data[offset + 3],
                            Encoding.Default.GetString(data, offset + 4, attributeLength - 4));
                        break;
                }
                // values are padded to a multiple of four bytes
                offset += (attributeLength + 3) & ~3;
            }
        }

        /// <summary>Writes the header and every attribute that is set.</summary>
        public byte[] ToByteData()
        {
            // All attributes must fit in these 512 bytes, and the array starts zeroed, so the
            // reserved bytes are zero.
            byte[] msg = new byte[512];
            WriteUInt16(msg, 0, (int)type);
            Buffer.BlockCopy(transactionID.ToByteArray(), 0, msg, 4, 16);
            int offset = HeaderSize;
            // Attributes are written in a fixed order: mapped address, change request, changed
            // address, error code.
            offset = WriteEndPoint(msg, offset, AttributeType.MappedAddress, MappedAddress);
            if (ChangeRequest != null)
            {
                WriteUInt16(msg, offset, (int)AttributeType.ChangeRequest);
                WriteUInt16(msg, offset + 2, 4);
                // The value is 4 bytes, with the flags in the last one; the other three are left
                // zero.
                msg[offset + 7] = (byte)((ChangeRequest.ChangeIP ? 4 : 0) | (ChangeRequest.ChangePort ? 2 : 0));
                offset += 8;
            }
            offset = WriteEndPoint(msg, offset, AttributeType.ChangedAddress, ChangedAddress);
            if (ErrorCode != null)
            {
                byte[] reason = Encoding.Default.GetBytes(ErrorCode.ReasonText ?? "");
                WriteUInt16(msg, offset, (int)AttributeType.ErrorCode);
                // The declared length omits the padding, and the offset below adds it.
                WriteUInt16(msg, offset + 2, 4 + reason.Length);
                // Code 401 is written as bytes 4 and 1, the reverse of Parse.
                msg[offset + 6] = (byte)(ErrorCode.Code / 100);
                msg[offset + 7] = (byte)(ErrorCode.Code % 100);
                Buffer.BlockCopy(reason, 0, msg, offset + 8, reason.Length);
                offset += 8 + ((reason.Length + 3) & ~3);
            }

            // The length can be known only after every attribute is written.
            WriteUInt16(msg, 2, offset - HeaderSize);
            byte[] result = new byte[offset];
            Buffer.BlockCopy(msg, 0, result, 0, offset);
            return result;
        }

        private static int ReadUInt16(byte[] data, int offset)
        {
            // Big-endian: the bytes 0x01 and 0x02 read as 258.
            return (data[offset] << 8) | data[offset + 1];
        }

        private static void WriteUInt16(byte[] data, int offset, int value)
        {
            data[offset] = (byte)(value >> 8);
            data[offset + 1] = (byte)value;
        }

        // value: one zero byte, family 1 (IPv4), port, four address bytes
        private static IPEndPoint ReadEndPoint(byte[] data, int offset)
        {
            int port = ReadUInt16(data, offset + 2);
            byte[] ip = new byte[4];
            Buffer.BlockCopy(data, offset + 4, ip, 0, 4);
            return new IPEndPoint(new IPAddress(ip), port);
        }

        // the port is XORed with the first two bytes of the transaction ID, the address with its first four
        private IPEndPoint ReadXorEndPoint(byte[] data, int offset)
        {
            // Bytes 4 to 7 of the header are the start of the transaction ID. The port is XORed
            // with bytes 4 and 5, and each address byte with the matching byte from 4 to 7.
            int port = ReadUInt16(data, offset + 2) ^ ReadUInt16(data, 4);
            byte[] ip = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                ip[i] = (byte)(data[offset + 4 + i] ^ data[4 + i]);
            }
            return new IPEndPoint(new IPAddress(ip), port);
        }

        private static int WriteEndPoint(byte[] msg, int offset, AttributeType attribute, IPEndPoint endPoint)
        {
            if (endPoint == null)
            {
                return offset;
            }
            WriteUInt16(msg, offset, (int)attribute);
            WriteUInt16(msg, offset + 2, 8);
            // The family byte is 1 for IPv4; the byte before it stays zero.
            msg[offset + 5] = 1;
            WriteUInt16(msg, offset + 6, endPoint.Port);
            Buffer.BlockCopy(endPoint.Address.GetAddressBytes(), 0, msg, offset + 8, 4);
            // Each address attribute takes 12 bytes: a 4-byte header and an 8-byte value.
            return offset + 12;
        }

    }
}
