// Stand-in for NCindy, the network session/buffer/packet library the P2P transports (WelreTia.P2P)
// use (no registry serves it). Written from those callers: only the members they call, doing
// real socket work (see Session.cs and Udt.cs). Not the library's own code.
using System;
using System.Net;

namespace NCindy
{
    /// <summary>A byte array with a read position and a limit (the end of valid data).</summary>
    public interface IBuffer
    {
        byte[] GetInnerByteArray();
        int Position { get; set; }
        int Limit { get; set; }
        int Remaining { get; }
        void Release();
    }

    /// <summary>One datagram or message: its bytes and the end point it came from or goes to.</summary>
    public interface IPacket
    {
        IBuffer Content { get; }
        IPEndPoint EndPoint { get; set; }
    }

    public interface IPacketEncoder
    {
        IPacket Encode(ISession session, object obj);
    }

    /// <summary>Returns the object a packet carries, or null to drop the packet.</summary>
    public interface IPacketDecoder
    {
        object Decode(ISession session, IPacket packet);
    }

    /// <summary>The outcome of an operation that may still be running.</summary>
    public interface IFuture
    {
        /// <summary>Waits for the operation and tells whether it succeeded.</summary>
        bool Complete();
    }

    public enum SessionState
    {
        Created,
        Opened,
        Active,
        Closed
    }

    public interface ISession : IDisposable
    {
        SessionState State { get; }
        IPacketEncoder PacketEncoder { get; set; }
        IPacketDecoder PacketDecoder { get; set; }
        event EventHandler<SessionEventArgs> ObjectReceived;
        event EventHandler<SessionEventArgs> ObjectSent;
        event EventHandler<SessionEventArgs> StateChanged;
        event EventHandler<ExceptionEventArgs> ExceptionCaught;
        IFuture Open();
        IFuture Send(object obj);
        void Close();
    }

    public class SessionEventArgs : EventArgs
    {
        private readonly ISession session;
        private readonly object obj;

        public SessionEventArgs(ISession session, object obj)
        {
            this.session = session;
            this.obj = obj;
        }

        public ISession Session { get { return session; } }
        public object Obj { get { return obj; } }
    }

    public class ExceptionEventArgs : EventArgs
    {
        private readonly Exception cause;

        public ExceptionEventArgs(Exception cause)
        {
            this.cause = cause;
        }

        public Exception Cause { get { return cause; } }
    }
}
