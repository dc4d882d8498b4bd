using System;
using Zenmevio.Base.Sipc;
using System.Net;

namespace Zenmevio.Client.Base
{
    /// <summary>
    /// IISIS客户端管理器中的连接(只关注于消息的接发)
    /// </summary>
    public interface ISipConnection : IDisposable
    {
        /// <summary>
        /// 获取一个应用层定义的对象，用于在消息接收到后传递相关的应用层上下文
        /// </summary>
        object Context { get; }
        /// <summary>
        /// 当前链路速度, 以bits/s为单位.
        /// </summary>
        /// <remarks>
        /// 只有TCP连接会实现这个属性
        /// </remarks>
        long CurrentAdapterSpeed { get; }
        /// <summary>
        /// 获取当前连接的本地终结点信息
        /// </summary>
        IPEndPoint LocalEndPoint { get; }
        /// <summary>
        /// 获取当前连接的远程终结点信息
        /// </summary>
        IPEndPoint RemoteEndPoint { get; }
        /// <summary>
        /// 获取当前连接的状态
        /// </summary>
        ConnectionState State { get; }

        void ReConnect();
        void Connect(string host, int port);
        void Close();
        /// <summary>
        /// A failed send is reported through the events below rather than by throwing here.
        /// </summary>
        void Send(SipMessageBase msg);
        long NextCallId();

        /// <summary>
        /// 当收到Request时发生
        /// </summary>
        event EventHandler<SipRequestReceivedEventArgs> RequestReceived;
        /// <summary>
        /// Carries a received SipResponse in SipValidateEventArgs for checking.
        /// </summary>
        event EventHandler<SipValidateEventArgs> Validate;
        /// <summary>
        /// 当SipConnection.Send方法处理消息失败时发生
        /// </summary>
        event EventHandler<SendFailedEventArgs> SendFailed;
        /// <summary>
        /// 连接失败
        /// </summary>
        event EventHandler<FailedEventArgs> ConnectFailed;
        /// <summary>
        /// 连接状态改变时发生
        /// </summary>
        event EventHandler<StateChangedEventArgs> StateChanged;

        /// <summary>
        /// The transport kind from Zenmevio.Client.SipConnectionType. This is not the proxy route held
        /// in Zenmevio.Client.Base.ConnectionType.
        /// </summary>
        SipConnectionType ConnectionType { get; }

        bool IsForConversationConnection { get; set; }
    }
}

namespace Zenmevio.Client
{
    /// <summary>
    /// 测试链接终端的连接方式
    /// </summary>
    public enum SipConnectionType
    {
        /// <summary>
        /// None is 0, which is the default value of an unset field.
        /// </summary>
        None,
        /// <summary>
        /// 直接通过tcp连接Sds
        /// </summary>
        Tcp,
        /// <summary>
        /// 通过Sds的http协义进行通讯
        /// </summary>
        Http,
        /// <summary>
        /// 通过Sds的Socket协义（自定义Tcp消息进行连接）进行通讯
        /// </summary>
        Socket,
        /// <summary>
        ///  http+tcp
        /// </summary>
        HttpTunnel,
        /// <summary>
        /// The upper-case names are the same transports: TCP is Tcp, HTTP the HTTP tunnel Http,
        /// Https and TCPHTS the http+tcp tunnel (HTTPS CONNECT), SocksSipConnection the
        /// TCP stream through a SOCKS proxy. No transport here makes TCPSG.
        /// </summary>
        TCP = Tcp,
        HTTP = Http,
        Https = HttpTunnel,
        TCPHTS = HttpTunnel,
        SocksSipConnection = Socket,
        TCPSG
    }
}
