/*
 * Builds SOCKS4 request messages for a client to send to a proxy. Socks4Message fixes the version
 * to SOCKS4 through its base. RequirmentSocks4Message holds the command, destination address, port
 * and user id, and ToBinary writes them as version, command, port, four address bytes, user id and
 * a closing zero. ConnectToServerSocks4Message fixes the command to Connect. The destination name
 * is resolved through DNS only when ToBinary runs, not when the message is created, so every call
 * repeats the lookup.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.IO;

namespace Zenmevio.Client.CommLayer.SocksSipConnection
{
    /// <summary>
    /// socks4消息基类
    /// </summary>
    abstract class Socks4Message : SocksMessage
    {
        public Socks4Message()
            : base(SocksVer.Socks4)
        { }
    }

    //socks4请求消息，客户端->服务器
    abstract class RequirmentSocks4Message : Socks4Message
    {
        #region fields
        private int _dstPort;
        private RequirementType _cmd;
        /// <summary>
        /// This address is used until the constructor replaces it. Any non-null string is accepted,
        /// because it is only resolved in ToBinary.
        /// </summary>
        private string _dstAddr = "0.0.0.0";
        /// <summary>
        /// With the default empty user id, ToBinary writes only the closing zero byte for that
        /// field.
        /// </summary>
        private string _userId = string.Empty;
        #endregion fields

        #region constructors
        public RequirmentSocks4Message(RequirementType cmd, string dstAddr, int dstPort)
        {
            // Set through the properties so the null check on the address applies.
            Cmd = cmd;
            DstAddr = dstAddr;
            DstPort = dstPort;
        }
        #endregion constructors

        #region properties
        public string DstAddr
        {
            get
            {
                return _dstAddr;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("DstAddr");
                }
                _dstAddr = value;
            }
        }
        public int DstPort
        {
            get
            {
                return _dstPort;
            }
            set
            {
                // The port is not range-checked, and ToBinary keeps only its low 16 bits: 65536 is
                // written as 0x00 0x00.
                _dstPort = value;
            }
        }
        public string UserId
        {
            get
            {
                return _userId;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("UserId");
                }
                _userId = value;
            }
        }
        public RequirementType Cmd
        {
            get
            {
                return _cmd;
            }
            set
            {
                _cmd = value;
            }
        }
        #endregion properties

        #region override method
        public override byte[] ToBinary()
        {
            try
            {
                using (MemoryStream m = new MemoryStream())
                {
                    m.WriteByte((byte)Ver);
                    // The command is written as its numeric enum value, cast to a single byte.
                    m.WriteByte((byte)Cmd);
                    // The port is written big-endian, two bytes: 8080 becomes 0x1F 0x90.
                    m.WriteByte((byte)(DstPort >> 8));
                    m.WriteByte((byte)DstPort);
                    // Uses the first resolved IPv4 address. SOCKS4 carries only 4 address bytes, so
                    // a host without an IPv4 address throws.
                    IPAddress addr = Array.Find(Dns.GetHostAddresses(DstAddr),
                        delegate(IPAddress a) { return a.AddressFamily == AddressFamily.InterNetwork; });
                    // Array.Find gives null when no IPv4 address was found, and the empty array
                    // then fails the length check below.
                    byte[] addrBytes = addr != null ? addr.GetAddressBytes() : new byte[0];
                    if (addrBytes.Length != 4)
                    {
                        throw new NotSupportedException("Socks4仅支持IP4方式登录");
                    }
                    m.Write(addrBytes, 0, addrBytes.Length);
                    byte[] userIdBytes = Encoding.UTF8.GetBytes(UserId);
                    m.Write(userIdBytes, 0, userIdBytes.Length);
                    // The user id field ends with a zero byte.
                    m.WriteByte(0);
                    return m.ToArray();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including DNS errors, is wrapped as a SipConnectionException.
                throw new SipConnectionException("产生序列化错误", ex);
            }
        }
        /// <summary>
        /// Builds the text form for logging, one field per line, and leaves out the user id.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("VER : {0}\n", Ver);
            sb.AppendFormat("CMD : {0}\n", Cmd);
            sb.AppendFormat("DST.ADDR : {0}\n", DstAddr);
            sb.AppendFormat("DST.PORT : {0}", DstPort);
            return sb.ToString();
        }
        #endregion override method
    }

    //socks4连接请求消息
    sealed class ConnectToServerSocks4Message : RequirmentSocks4Message
    {
        /// <summary>
        /// Fixes the command to Connect, so callers supply only the destination address and port.
        /// </summary>
        public ConnectToServerSocks4Message(string dstAddr, int dstPort)
            : base(RequirementType.Connect, dstAddr, dstPort)
        { }
    }
}
