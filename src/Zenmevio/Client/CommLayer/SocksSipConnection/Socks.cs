/*
 * Byte values for SOCKS protocol fields: versions, authentication methods, request commands,
 * address types, and the SOCKS4 and SOCKS5 reply codes. It also lists the error kinds a SOCKS
 * connection can report. The byte-backed enums cast straight to and from protocol bytes, while
 * SocksConnectionErrorCode is an int enum with no wire value.
 */
using System.Net.Sockets;
using System.Threading;
using Zenmevio.Client.CommLayer;
using static Zenmevio.Client.Resource.StringTable;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.CommLayer.SocksSipConnection
{
    /// <summary>
    /// 版本号
    /// </summary>
    enum SocksVer : byte
    {
        Socks4 = 0x04,
        Socks5 = 0x05

    }


    /// <summary>
    /// 方法定义
    /// </summary>
    enum SocksMethod : byte
    {
        NoAuth = 0x00,
        GssApi = 0x01,
        Password = 0x02,
        NoAcceptable = 0xFF,
        /// <summary>
        /// Alias of NoAuth, so both names map to 0x00.
        /// </summary>
        None = NoAuth
    }


    enum RequirementType : byte
    {
        Connect = 0x01,
        Bind = 0x02,
        UdpAssociate = 0x03
    }

    enum HostNameType : byte
    {
        Ip4 = 0x01,
        Ip6 = 0x04,
        /// <summary>
        /// Values follow the SOCKS5 address type codes, so HostName is 3 while IPv6 is 4.
        /// </summary>
        HostName = 0x03
    }


    enum Socks4RequirmentReplyType : byte
    {
        /// <summary>
        /// SOCKS4 reply codes are decimal, with 90 meaning the request was granted.
        /// </summary>
        Granted = 90,

        RejectedOrFailed = 91,

        ServerError = 92,

        UserIdError = 93
    }

    /// <summary>
    /// 应答类型
    /// </summary>
    enum Socks5RequirmentReplyType : byte
    {
        /// <summary>
        /// 成功
        /// </summary>
        Succeeded = 0x00,
        ServerFailure = 0x01,
        ConnectionNotAllowed = 0x02,
        NetworkUnreachable = 0x03,
        HostUnreachable = 0x04,
        ConnectionRefused = 0x05,
        TtlExpired = 0x06,
        CommandNotSupported = 0x07,
        AddressTypeNotSupported = 0x08
    }


    /// <summary>
    /// Socks连接时错误类型
    /// </summary>
    enum SocksConnectionErrorCode
    {
        ServerFailure,
        ProxyConnectionError,
        NoAuthNotSupported,
        PasswordAuthNotSupported,
        PasswordError,
        ConnectToServerError,
        ReplyError,
        Timeout
    }
}
