/*
 * Builds the SOCKS 5 client messages and reads the proxy's replies. Request classes serialize
 * themselves in ToBinary. Reply classes have private constructors and are made only by a static
 * Parse, which checks length and version byte through CheckReply and throws
 * SocksConnectionException with ReplyError on a mismatch. The handshake uses them in order: method
 * query, optional user name and password, then the connect request. Replies read only the version
 * and status bytes and ignore the rest.
 */
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Zenmevio.Client.CommLayer.SocksSipConnection
{
    /// <summary>
    /// socks5消息基类 (RFC 1928; the user name and password step is RFC 1929)
    /// </summary>
    abstract class Socks5Message : SocksMessage
    {
        public Socks5Message()
            : base(SocksVer.Socks5)
        { }

        /// <summary>
        /// A reply is only ever parsed, never sent.
        /// </summary>
        public override byte[] ToBinary()
        {
            return null;
        }

        protected static void CheckReply(byte[] messageBuffer, int minLength, byte version)
        {
            // Throws for a null buffer, one shorter than minLength, or a first byte other than
            // version; e.g. a two-byte method reply starting with 4 is rejected.
            if (messageBuffer == null || messageBuffer.Length < minLength || messageBuffer[0] != version)
            {
                throw new SocksConnectionException("代理服务器的应答无效", SocksConnectionErrorCode.ReplyError);
            }
        }
    }

    //socks5方法协商请求: VER NMETHODS METHODS
    sealed class QueryMethodSocks5Message : Socks5Message
    {
        private SocksMethod[] _methods;

        public QueryMethodSocks5Message(SocksMethod[] methods)
        {
            if (methods == null || methods.Length == 0)
            {
                throw new ArgumentNullException("methods");
            }
            _methods = methods;
        }

        public SocksMethod[] Methods
        {
            get { return _methods; }
        }

        public override byte[] ToBinary()
        {
            // Two fixed bytes plus one per method, e.g. two methods give four bytes; the second
            // byte holds the method count.
            byte[] buffer = new byte[2 + _methods.Length];
            buffer[0] = (byte)Ver;
            buffer[1] = (byte)_methods.Length;
            for (int i = 0; i < _methods.Length; i++)
            {
                buffer[2 + i] = (byte)_methods[i];
            }
            return buffer;
        }
    }

    //socks5方法协商应答: VER METHOD
    sealed class ReplyQueryMethodSocks5Message : Socks5Message
    {
        private SocksMethod _method;

        private ReplyQueryMethodSocks5Message(SocksMethod method)
        {
            _method = method;
        }

        public SocksMethod Method
        {
            get { return _method; }
        }

        public static ReplyQueryMethodSocks5Message Parse(byte[] messageBuffer)
        {
            CheckReply(messageBuffer, 2, (byte)SocksVer.Socks5);
            return new ReplyQueryMethodSocks5Message((SocksMethod)messageBuffer[1]);
        }
    }

    //用户名密码验证请求: VER(1) ULEN UNAME PLEN PASSWD
    sealed class PasswordMethodSocks5Message : Socks5Message
    {
        private string _userName;
        private string _password;

        public PasswordMethodSocks5Message(string userName, string password)
        {
            // Null becomes empty, which sends a zero length byte.
            _userName = userName ?? string.Empty;
            _password = password ?? string.Empty;
        }

        public override byte[] ToBinary()
        {
            byte[] user = Encoding.UTF8.GetBytes(_userName);
            byte[] pass = Encoding.UTF8.GetBytes(_password);
            // Each length travels in one byte, so a name or password longer than 255 UTF-8 bytes
            // cannot be encoded; the limit counts bytes, so fewer non-ASCII characters reach it.
            if (user.Length > 255 || pass.Length > 255)
            {
                throw new SipConnectionException("产生序列化错误", new ArgumentOutOfRangeException("userName"));
            }
            using (MemoryStream m = new MemoryStream())
            {
                // The user name and password subnegotiation has its own version byte, 1, not the
                // SOCKS version.
                m.WriteByte(0x01);
                m.WriteByte((byte)user.Length);
                m.Write(user, 0, user.Length);
                m.WriteByte((byte)pass.Length);
                m.Write(pass, 0, pass.Length);
                return m.ToArray();
            }
        }
    }

    //用户名密码验证应答: VER(1) STATUS, 0 为成功
    sealed class ReplyPasswordMethodSocks5Message : Socks5Message
    {
        private byte _status;

        private ReplyPasswordMethodSocks5Message(byte status)
        {
            _status = status;
        }

        public bool Succeeded
        {
            get { return _status == 0; }
        }

        public static ReplyPasswordMethodSocks5Message Parse(byte[] messageBuffer)
        {
            // The reply to this step carries version 1 as well, so that is the byte checked.
            CheckReply(messageBuffer, 2, 0x01);
            return new ReplyPasswordMethodSocks5Message(messageBuffer[1]);
        }
    }

    //socks5请求消息: VER CMD RSV ATYP DST.ADDR DST.PORT
    abstract class RequirmentSocks5Message : Socks5Message
    {
        private RequirementType _cmd;
        private string _dstAddr;
        private int _dstPort;

        public RequirmentSocks5Message(RequirementType cmd, string dstAddr, int dstPort)
        {
            if (dstAddr == null)
            {
                throw new ArgumentNullException("DstAddr");
            }
            _cmd = cmd;
            _dstAddr = dstAddr;
            _dstPort = dstPort;
        }

        public RequirementType Cmd { get { return _cmd; } }
        public string DstAddr { get { return _dstAddr; } }
        public int DstPort { get { return _dstPort; } }

        public override byte[] ToBinary()
        {
            using (MemoryStream m = new MemoryStream())
            {
                m.WriteByte((byte)Ver);
                m.WriteByte((byte)_cmd);
                m.WriteByte(0);
                IPAddress ip;
                // An IP literal is sent as raw address bytes: 4 with the Ip4 type for IPv4,
                // otherwise 16 with the Ip6 type.
                if (IPAddress.TryParse(_dstAddr, out ip))
                {
                    byte[] addr = ip.GetAddressBytes();
                    m.WriteByte((byte)(addr.Length == 4 ? HostNameType.Ip4 : HostNameType.Ip6));
                    m.Write(addr, 0, addr.Length);
                }
                else
                {
                    // A host name is resolved by the proxy.
                    byte[] name = Encoding.ASCII.GetBytes(_dstAddr);
                    // The name goes as ASCII with a one-byte length prefix; e.g. a 10-character
                    // host sends length 10, then 10 bytes.
                    m.WriteByte((byte)HostNameType.HostName);
                    m.WriteByte((byte)name.Length);
                    m.Write(name, 0, name.Length);
                }
                // Port in network byte order: 8080 goes out as 0x1F then 0x90; only the low 16
                // bits are written.
                m.WriteByte((byte)(_dstPort >> 8));
                m.WriteByte((byte)_dstPort);
                return m.ToArray();
            }
        }

        public override string ToString()
        {
            return string.Format("VER : {0}\nCMD : {1}\nDST.ADDR : {2}\nDST.PORT : {3}", Ver, Cmd, DstAddr, DstPort);
        }
    }

    //socks5连接请求消息
    sealed class ConnectToServerSocks5Message : RequirmentSocks5Message
    {
        public ConnectToServerSocks5Message(string dstAddr, int dstPort)
            : base(RequirementType.Connect, dstAddr, dstPort)
        { }
    }

    //socks5服务器应答消息: VER REP RSV ATYP BND.ADDR BND.PORT
    sealed class ReplyRequirmentSocks5Message : Socks5Message
    {
        private Socks5RequirmentReplyType _rep;

        private ReplyRequirmentSocks5Message(Socks5RequirmentReplyType rep)
        {
            _rep = rep;
        }

        public Socks5RequirmentReplyType Rep
        {
            get { return _rep; }
        }

        public bool Succeeded
        {
            get { return _rep == Socks5RequirmentReplyType.Succeeded; }
        }

        /// <summary>
        /// The length of a whole reply that starts with these bytes, or -1 while its address
        /// length is not yet known.
        /// </summary>
        public static int GetLength(byte[] buffer, int count)
        {
            // Five bytes are needed because a host-name reply keeps its address length in byte 4.
            if (count < 5)
            {
                return -1;
            }
            // Byte 3 is the address type; the total is four fixed bytes, plus the address, plus
            // two port bytes: IPv4 gives 10, IPv6 gives 22, and a host name of length 11 gives
            // 4+1+11+2 = 18.
            switch ((HostNameType)buffer[3])
            {
                case HostNameType.Ip4: return 4 + 4 + 2;
                case HostNameType.Ip6: return 4 + 16 + 2;
                // Any type byte other than Ip4 or Ip6 is treated as a host name.
                default: return 4 + 1 + buffer[4] + 2;
            }
        }

        public static ReplyRequirmentSocks5Message Parse(byte[] messageBuffer)
        {
            CheckReply(messageBuffer, 2, (byte)SocksVer.Socks5);
            // Needs only VER and REP; the bound address and port are not decoded.
            return new ReplyRequirmentSocks5Message((Socks5RequirmentReplyType)messageBuffer[1]);
        }
    }
}
