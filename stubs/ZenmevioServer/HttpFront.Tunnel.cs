// ZenmevioServer, a local stand-in for the navigator, sign-in and SIPC servers, for tests and tries.
// The HTTP tunnel (the navigator's http-tunnel, /ht/s.aspx), the client's SIPC transport when an
// HTTP proxy is set: each POST names the tunnel by its Pragma, t=i opens it, t=s carries the
// client's SIPC messages and is answered with what the server had for it until then, t=d closes
// it. Both bodies end in the trailer SIPP. One Session a tunnel runs the same SIPC as on the TCP port.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Threading;

namespace ZenmevioServer
{
    public partial class Server
    {
        /// <summary>What ends each tunnel body, both ways (HttpSipConnection._EndOfMessage).</summary>
        private static readonly byte[] TunnelTrailer = Encoding.UTF8.GetBytes("SIPP");
        /// <summary>A tunnel not polled for this long is closed, as a TCP connection the client left.</summary>
        private static readonly TimeSpan TunnelIdle = TimeSpan.FromSeconds(60);
        private readonly Dictionary<string, TunnelStream> _tunnels = new Dictionary<string, TunnelStream>();
        private Timer _tunnelSweep;

        private HttpAnswer HttpTunnel(NameValueCollection query, string pragma, byte[] body)
        {
            string kind = query["t"];
            TunnelStream tunnel;
            lock (_tunnels)
            {
                if (kind == "i" && !string.IsNullOrEmpty(pragma) && !_tunnels.ContainsKey(pragma))
                {
                    tunnel = new TunnelStream();
                    tunnel.Session = new Session(this, tunnel);
                    _tunnels[pragma] = tunnel;
                    lock (_sessions)
                    {
                        _sessions.Add(tunnel.Session);
                    }
                    if (_tunnelSweep == null)
                    {
                        _tunnelSweep = new Timer(SweepTunnels, null, TunnelIdle, TunnelIdle);
                    }
                    Log("HTTP tunnel " + pragma + " opened");
                }
                else if (pragma == null || !_tunnels.TryGetValue(pragma, out tunnel))
                {
                    // the client reads 405 as a reset connection
                    return new HttpAnswer(405, "Method Not Allowed", string.Empty);
                }
                tunnel.LastPoll = DateTime.UtcNow;
            }
            if (kind == "d")
            {
                Log("HTTP tunnel " + pragma + " closed by the client");
                CloseTunnel(pragma, tunnel);
                return TunnelAnswer(new byte[0]);
            }
            // what waited for this poll goes back; the replies to the messages it brings wait for
            // the next one (the client pairs a request with its reply only once the POST is done)
            byte[] pending = tunnel.Take();
            if (kind == "s" && pending != null)
            {
                int length = body.Length;
                if (length >= TunnelTrailer.Length && Encoding.ASCII.GetString(body, length - TunnelTrailer.Length, TunnelTrailer.Length) == "SIPP")
                {
                    length -= TunnelTrailer.Length;
                }
                lock (tunnel)
                {
                    tunnel.Session.Receive(body, length);
                }
            }
            if (pending == null)
            {
                // closed by the server (signed in elsewhere, not SIPC) and its last words taken
                CloseTunnel(pragma, tunnel);
                return new HttpAnswer(405, "Method Not Allowed", string.Empty);
            }
            return TunnelAnswer(pending);
        }

        private static HttpAnswer TunnelAnswer(byte[] messages)
        {
            HttpAnswer answer = new HttpAnswer(200, "OK", null);
            answer.Data = new byte[messages.Length + TunnelTrailer.Length];
            Buffer.BlockCopy(messages, 0, answer.Data, 0, messages.Length);
            Buffer.BlockCopy(TunnelTrailer, 0, answer.Data, messages.Length, TunnelTrailer.Length);
            return answer;
        }

        private void CloseTunnel(string pragma, TunnelStream tunnel)
        {
            lock (_tunnels)
            {
                _tunnels.Remove(pragma);
            }
            tunnel.Session.Close();
        }

        private void SweepTunnels(object state)
        {
            List<KeyValuePair<string, TunnelStream>> idle = new List<KeyValuePair<string, TunnelStream>>();
            lock (_tunnels)
            {
                foreach (KeyValuePair<string, TunnelStream> kv in _tunnels)
                {
                    if (DateTime.UtcNow - kv.Value.LastPoll > TunnelIdle)
                    {
                        idle.Add(kv);
                    }
                }
                if (idle.Count == _tunnels.Count && _tunnelSweep != null)
                {
                    // none left open: the next tunnel starts the sweep again
                    _tunnelSweep.Dispose();
                    _tunnelSweep = null;
                }
            }
            foreach (KeyValuePair<string, TunnelStream> kv in idle)
            {
                Log("HTTP tunnel " + kv.Key + " not polled for " + TunnelIdle.TotalSeconds + " s, closed");
                CloseTunnel(kv.Key, kv.Value);
            }
        }

        /// <summary>
        /// A tunnel's side of its Session: what the session writes waits here for the client's
        /// next poll; closed, it has nothing more to give once that is taken.
        /// </summary>
        private class TunnelStream : Stream
        {
            public Session Session;
            public DateTime LastPoll;
            private readonly MemoryStream _pending = new MemoryStream();
            private bool _closed;

            /// <summary>What the session wrote since the last poll; null once closed and taken.</summary>
            public byte[] Take()
            {
                lock (_pending)
                {
                    if (_closed && _pending.Length == 0)
                    {
                        return null;
                    }
                    byte[] data = _pending.ToArray();
                    _pending.SetLength(0);
                    return data;
                }
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                lock (_pending)
                {
                    if (_closed)
                    {
                        throw new ObjectDisposedException("HTTP tunnel");
                    }
                    _pending.Write(buffer, offset, count);
                }
            }

            public override void Close()
            {
                lock (_pending)
                {
                    _closed = true;
                }
            }

            public override bool CanRead { get { return false; } }
            public override bool CanSeek { get { return false; } }
            public override bool CanWrite { get { return true; } }
            public override long Length { get { throw new NotSupportedException(); } }
            public override long Position { get { throw new NotSupportedException(); } set { throw new NotSupportedException(); } }
            public override void Flush() { }
            public override int Read(byte[] buffer, int offset, int count) { throw new NotSupportedException(); }
            public override long Seek(long offset, SeekOrigin origin) { throw new NotSupportedException(); }
            public override void SetLength(long value) { throw new NotSupportedException(); }
        }
    }

    public partial class Session
    {
        /// <summary>The client's bytes from one tunnel POST, read as Run reads the TCP stream's.</summary>
        internal void Receive(byte[] data, int count)
        {
            _parser.Parse(data, 0, count);
        }
    }
}
