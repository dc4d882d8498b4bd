/*
 * Decodes a SOCKS4 server reply into a read-only message holding the reply code and, for a granted
 * request, the port and dotted IPv4 address. Parse is the entry point: it checks the version byte
 * and reads fields from a MemoryStream over the buffer. Every failure is turned into a
 * SocksConnectionException with the ReplyError code. ToBinary returns null instead of bytes.
 */
using System;
using System.IO;
using Zenmevio.Utils;
using Zenmevio.Client.CommLayer.SocksSipConnection;

namespace Zenmevio.Client.CommLayer.SocksSipConnection
{
    //socks4服务器应答消息，服务器->客户端
    sealed  class ReplyRequirmentSocks4Message : Socks4Message
    {
        #region constructors
        public ReplyRequirmentSocks4Message(
            Socks4RequirmentReplyType rep,
            string dstHost,
            int dstPort
            ):base()
        {
            Rep = rep;
            DstHost = dstHost;
            DstPort = dstPort;
        }
        #endregion constructors
        #region override method
        public override byte[] ToBinary()
        {
            return null;
        }
        public static ReplyRequirmentSocks4Message Parse(byte[] messageBuffer)
        {
            try
            {
                // A null buffer throws here and is rewrapped by the outer catch, so callers see a
                // SocksConnectionException rather than an ArgumentException.
                if (messageBuffer == null) throw new ArgumentException("messageBuffer");
                // SOCKS4 replies carry 0 in their first byte; any other value is rejected before
                // the rest is read.
                if (messageBuffer[0] != 0)
                {
                    throw new ArgumentException("messageBuffer");
                }
                //SOCKS4
                //+----+----+----+----+----+----+----+----+
                //| VN | CD | DSTPORT |      DSTIP        |
                //+----+----+----+----+----+----+----+----+
                // 1    1      2              4

                //Reply Field:
                //90
                //request granted
                //91
                //request rejected or failed
                //92
                //request rejected because SOCKS server cannot connect to identd on the client
                //93
                //request rejected because the client program and identd report different user-ids
                Socks4RequirmentReplyType rep;
                int dstPort;
                string dstHost;
                try
                {
                    using (MemoryStream m = new MemoryStream(messageBuffer))
                    {
                        m.Seek(1, SeekOrigin.Begin);
                        rep = (Socks4RequirmentReplyType)(byte)m.ReadByte();
                        dstHost = "";
                        dstPort = 0;
                        // Port and address are decoded only for a granted reply; other replies
                        // keep port 0 and an empty host.
                        if (rep == Socks4RequirmentReplyType.Granted)
                        {
                            // The port is big-endian: bytes 0x1F then 0x90 give (31 << 8) | 144 =
                            // 8080.
                            dstPort = m.ReadByte() << 8;
                            dstPort |= m.ReadByte();
                            for (int i = 0; i < 4; i++)
                            {
                                if (dstHost != "")
                                    dstHost += ".";
                                dstHost += m.ReadByte();
                            }
                        }
                        return new ReplyRequirmentSocks4Message(rep, dstHost, dstPort);
                    }
                }
                catch (Exception ex)
                {
                    // This wrap is caught again by the outer catch, so the original exception ends
                    // up two levels down in InnerException.
                    throw new ArgumentException("转换过程中出现错误", ex);
                }
            }
            catch (Exception replyEx)
            {
                throw new SocksConnectionException("代理服务器对连接请求的应答无效", replyEx, SocksConnectionErrorCode.ReplyError);
            }
        }
        #endregion override method
        #region properties
        private Socks4RequirmentReplyType _rep = Socks4RequirmentReplyType.Granted;
        public Socks4RequirmentReplyType Rep
        {
            get
            {
                return _rep;
            }
            private set
            {
                _rep = value;
            }
        }
        /// <summary>
        /// True only for the Granted reply code; every rejection code gives false.
        /// </summary>
        public bool Succeeded
        {
            get
            {
                return Rep == Socks4RequirmentReplyType.Granted;
            }
        }
        private string _dstHost = string.Empty;
        /// <summary>
        /// 地址
        /// </summary>
        public string DstHost
        {
            get
            {
                return _dstHost;
            }
            private set
            {
                _dstHost = value;
            }
        }
        private int _dstPort = 0;
        public int DstPort
        {
            get
            {
                return _dstPort;
            }

            private set
            {
                _dstPort = value;
            }
        }
        #endregion properties
    }
}
