// Stand-in for NCindy (see Core.cs): UDP and UDT sessions that encode sent objects into packets
// and decode received packets into objects, raising events on worker threads.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NCindy.Buffer;
using NCindy.Packet;

namespace NCindy.Session
{
    /// <summary>A future that is already done, or is set once by the worker that does the job.</summary>
    public class SimpleFuture : IFuture
    {
        private readonly ManualResetEvent done = new ManualResetEvent(false);
        private bool succeeded;

        public SimpleFuture() { }

        public SimpleFuture(bool succeeded)
        {
            Set(succeeded);
        }

        public void Set(bool result)
        {
            succeeded = result;
            done.Set();
        }

        public bool Complete()
        {
            done.WaitOne();
            return succeeded;
        }
    }

    public abstract class AbstractSession : ISession
    {
        private SessionState state = SessionState.Created;

        public SessionState State { get { return state; } }
        public IPacketEncoder PacketEncoder { get; set; }
        public IPacketDecoder PacketDecoder { get; set; }

        public event EventHandler<SessionEventArgs> ObjectReceived;
        public event EventHandler<SessionEventArgs> ObjectSent;
        public event EventHandler<SessionEventArgs> StateChanged;
        public event EventHandler<ExceptionEventArgs> ExceptionCaught;

        public abstract IFuture Open();
        public abstract IFuture Send(object obj);
        public abstract void Close();

        public void Dispose()
        {
            Close();
        }

        protected void SetState(SessionState value)
        {
            if (state == value) return;
            state = value;
            Raise(StateChanged, null);
        }

        /// <summary>Without an encoder, a buffer, byte array or packet is sent as it is.</summary>
        protected IPacket Encode(object obj)
        {
            IPacketEncoder encoder = PacketEncoder;
            if (encoder != null) return encoder.Encode(this, obj);
            if (obj is IPacket) return (IPacket)obj;
            if (obj is IBuffer) return new DefaultPacket((IBuffer)obj);
            if (obj is byte[]) return new DefaultPacket((byte[])obj);
            return null;
        }

        /// <summary>Without a decoder the packet's buffer is handed on; a null result drops the packet.</summary>
        protected void Deliver(IPacket packet)
        {
            object obj;
            try
            {
                IPacketDecoder decoder = PacketDecoder;
                obj = decoder == null ? packet.Content : decoder.Decode(this, packet);
            }
            catch (Exception ex)
            {
                RaiseException(ex);
                return;
            }
            if (obj != null) Raise(ObjectReceived, obj);
        }

        /// <summary>Whether anyone listens for received objects yet.</summary>
        protected bool HasReceiver
        {
            get { return ObjectReceived != null; }
        }

        protected void RaiseSent(object obj)
        {
            Raise(ObjectSent, obj);
        }

        protected void RaiseException(Exception ex)
        {
            EventHandler<ExceptionEventArgs> h = ExceptionCaught;
            if (h != null) h(this, new ExceptionEventArgs(ex));
        }

        private void Raise(EventHandler<SessionEventArgs> handler, object obj)
        {
            if (handler == null) return;
            try
            {
                handler(this, new SessionEventArgs(this, obj));
            }
            catch (Exception ex)
            {
                RaiseException(ex);
            }
        }

        protected static void Start(ThreadStart work)
        {
            Thread t = new Thread(work);
            t.IsBackground = true;
            t.Start();
        }
    }
}

namespace NCindy.Session.AIO
{
    using NCindy.Protocol.UDT;

    /// <summary>Plain UDP: each packet is one datagram to RemoteEndPoint (or the packet's own end point).</summary>
    public class AsyncUdpSession : NCindy.Session.AbstractSession
    {
        private Socket socket;
        private IPEndPoint remoteEndPoint;

        /// <summary>Over a bound socket; receiving starts at once.</summary>
        public AsyncUdpSession(Socket socket)
        {
            this.socket = socket;
            SetState(SessionState.Opened);
            Start(ReceiveLoop);
        }

        /// <summary>To a remote end point; Open binds a local port and starts receiving.</summary>
        public AsyncUdpSession(IPEndPoint remoteEndPoint)
        {
            this.remoteEndPoint = remoteEndPoint;
        }

        public IPEndPoint RemoteEndPoint
        {
            get { return remoteEndPoint; }
            set { remoteEndPoint = value; }
        }

        public IPEndPoint LocalEndPoint { get { return (IPEndPoint)socket.LocalEndPoint; } }

        public int LocalPort { get { return LocalEndPoint.Port; } }

        public override IFuture Open()
        {
            try
            {
                if (socket == null)
                {
                    socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                    socket.Bind(new IPEndPoint(IPAddress.Any, 0));
                    SetState(SessionState.Opened);
                    Start(ReceiveLoop);
                }
                return new NCindy.Session.SimpleFuture(true);
            }
            catch (SocketException ex)
            {
                RaiseException(ex);
                return new NCindy.Session.SimpleFuture(false);
            }
        }

        public override IFuture Send(object obj)
        {
            try
            {
                IPacket packet = Encode(obj);
                IPEndPoint to = remoteEndPoint ?? (packet == null ? null : packet.EndPoint);
                if (packet == null || to == null || socket == null) return new NCindy.Session.SimpleFuture(false);
                IBuffer content = packet.Content;
                socket.SendTo(content.GetInnerByteArray(), content.Position, content.Remaining, SocketFlags.None, to);
                RaiseSent(obj);
                return new NCindy.Session.SimpleFuture(true);
            }
            catch (Exception ex)
            {
                RaiseException(ex);
                return new NCindy.Session.SimpleFuture(false);
            }
        }

        public override void Close()
        {
            if (State == SessionState.Closed) return;
            if (socket != null) socket.Close();
            SetState(SessionState.Closed);
        }

        private void ReceiveLoop()
        {
            byte[] buf = new byte[65536];
            while (State != SessionState.Closed)
            {
                EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                int n;
                try
                {
                    n = socket.ReceiveFrom(buf, ref from);
                }
                catch (SocketException)
                {
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                byte[] data = new byte[n];
                System.Buffer.BlockCopy(buf, 0, data, 0, n);
                Deliver(new DefaultPacket(BufferFactory.Wrap(data, n), (IPEndPoint)from));
            }
        }
    }

    /// <summary>
    /// A reliable, ordered session over a UDTSocket between a local and a remote end point.
    /// Sends are queued and done one by one on a worker, which raises ObjectSent after each.
    /// </summary>
    public class AsyncUDTSession : NCindy.Session.AbstractSession
    {
        private readonly IPEndPoint localEndPoint;
        private readonly IPEndPoint remoteEndPoint;
        private readonly bool isInitiator;
        private readonly UDTSocket innerSocket = new UDTSocket();
        private readonly Queue<KeyValuePair<object, NCindy.Session.SimpleFuture>> sendQueue = new Queue<KeyValuePair<object, NCindy.Session.SimpleFuture>>();

        public AsyncUDTSession(IPEndPoint localEndPoint, IPEndPoint remoteEndPoint, bool isInitiator)
        {
            this.localEndPoint = localEndPoint;
            this.remoteEndPoint = remoteEndPoint;
            this.isInitiator = isInitiator;
        }

        public UDTSocket InnerSocket { get { return innerSocket; } }

        public bool IsInitiator { get { return isInitiator; } }

        public IPEndPoint RemoteEndPoint { get { return remoteEndPoint; } }

        public override IFuture Open()
        {
            try
            {
                innerSocket.Bind(localEndPoint);
                innerSocket.Connect(remoteEndPoint);
            }
            catch (SocketException ex)
            {
                RaiseException(ex);
                return new NCindy.Session.SimpleFuture(false);
            }
            SetState(SessionState.Opened);
            SetState(SessionState.Active);
            Start(ReceiveLoop);
            Start(SendLoop);
            return new NCindy.Session.SimpleFuture(true);
        }

        public override IFuture Send(object obj)
        {
            NCindy.Session.SimpleFuture future = new NCindy.Session.SimpleFuture();
            lock (sendQueue)
            {
                if (State == SessionState.Closed)
                {
                    future.Set(false);
                    return future;
                }
                sendQueue.Enqueue(new KeyValuePair<object, NCindy.Session.SimpleFuture>(obj, future));
                System.Threading.Monitor.PulseAll(sendQueue);
            }
            return future;
        }

        public override void Close()
        {
            lock (sendQueue)
            {
                if (State == SessionState.Closed) return;
            }
            innerSocket.Close();
            lock (sendQueue)
            {
                foreach (KeyValuePair<object, NCindy.Session.SimpleFuture> p in sendQueue) p.Value.Set(false);
                sendQueue.Clear();
                SetState(SessionState.Closed);
                System.Threading.Monitor.PulseAll(sendQueue);
            }
        }

        private void SendLoop()
        {
            while (true)
            {
                KeyValuePair<object, NCindy.Session.SimpleFuture> item;
                lock (sendQueue)
                {
                    while (sendQueue.Count == 0 && State != SessionState.Closed)
                    {
                        System.Threading.Monitor.Wait(sendQueue);
                    }
                    if (State == SessionState.Closed) return;
                    item = sendQueue.Dequeue();
                }
                try
                {
                    IPacket packet = Encode(item.Key);
                    if (packet == null)
                    {
                        item.Value.Set(false);
                        continue;
                    }
                    IBuffer content = packet.Content;
                    innerSocket.Send(content.GetInnerByteArray(), content.Position, content.Remaining);
                    item.Value.Set(true);
                }
                catch (Exception ex)
                {
                    item.Value.Set(false);
                    RaiseException(ex);
                    continue;
                }
                RaiseSent(item.Key);
            }
        }

        private void ReceiveLoop()
        {
            while (State != SessionState.Closed)
            {
                // messages wait in the socket until a listener is attached, so none is lost
                if (!HasReceiver)
                {
                    System.Threading.Thread.Sleep(10);
                    continue;
                }
                byte[] msg;
                if (!innerSocket.TryReceive(500, out msg)) continue;
                if (msg == null) break;
                Deliver(new DefaultPacket(BufferFactory.Wrap(msg, msg.Length), remoteEndPoint));
            }
            Close();
        }
    }
}
