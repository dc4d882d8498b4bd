using System;
using System.Collections.Generic;
using System.Text;

namespace Zenmevio.Base.Sipc
{
    /// <summary>
    /// A SIPC message: a start line, "Name: value" header lines, an empty line, then the body,
    /// whose length in bytes stands in the L header. Lines end with CRLF and the body is UTF-8.
    /// </summary>
    public abstract class SipcMessage
    {
        /// <summary>
        /// The protocol token of every start line.
        /// </summary>
        public const string ProtocolVersion = "SIPC/4.0";

        private List<SipcHeader> _headers = new List<SipcHeader>();
        private byte[] _bodyBuffer;
        private string _body;

        /// <summary>
        /// All headers in wire order. Adding here is the same as AddHeader.
        /// </summary>
        public List<SipcHeader> Headers
        {
            get { return _headers; }
        }

        public void AddHeader(SipcHeader header)
        {
            if (header == null)
            {
                throw new ArgumentNullException("header");
            }
            _headers.Add(header);
        }

        /// <summary>
        /// Every header of that wire name, in order; an empty array when there is none.
        /// </summary>
        public SipcHeader[] GetHeaders(string name)
        {
            List<SipcHeader> list = new List<SipcHeader>();
            foreach (SipcHeader h in _headers)
            {
                if (h.WireName == name)
                {
                    list.Add(h);
                }
            }
            return list.ToArray();
        }

        private T Find<T>() where T : SipcHeader
        {
            foreach (SipcHeader h in _headers)
            {
                T t = h as T;
                if (t != null)
                {
                    return t;
                }
            }
            return null;
        }

        public SipcFromHeader From { get { return Find<SipcFromHeader>(); } }
        public SipcToHeader To { get { return Find<SipcToHeader>(); } }
        public SipcCallIdHeader CallId { get { return Find<SipcCallIdHeader>(); } }
        public SipcCSeqHeader CSeq { get { return Find<SipcCSeqHeader>(); } }
        public SipcContentTypeHeader ContentType { get { return Find<SipcContentTypeHeader>(); } }
        public SipcContentLengthHeader ContentLength { get { return Find<SipcContentLengthHeader>(); } }
        public SipcExpiresHeader Expires { get { return Find<SipcExpiresHeader>(); } }
        public SipcEventHeader Event { get { return Find<SipcEventHeader>(); } }
        public SipcAuthorizationHeader Authorization { get { return Find<SipcAuthorizationHeader>(); } }
        public SipcWWWAuthenticateHeader WWWAuthenticate { get { return Find<SipcWWWAuthenticateHeader>(); } }
        public SipcMessageIDHeader MessageIDHeader { get { return Find<SipcMessageIDHeader>(); } }
        public SipcDateHeader DateHeader { get { return Find<SipcDateHeader>(); } }
        public SipcSourceHeader SourceHeader { get { return Find<SipcSourceHeader>(); } }
        public SipcSNHeader SNHeader { get { return Find<SipcSNHeader>(); } }
        public SipcSupportedHeader SupportedHeader { get { return Find<SipcSupportedHeader>(); } }
        public SipcRequireHeader RequireHeader { get { return Find<SipcRequireHeader>(); } }

        /// <summary>
        /// The body as text; empty when there is none. Setting it also sets the L header.
        /// </summary>
        public string Body
        {
            get
            {
                if (_body == null)
                {
                    _body = _bodyBuffer == null ? string.Empty : Encoding.UTF8.GetString(_bodyBuffer);
                }
                return _body;
            }
            set
            {
                SetBody(string.IsNullOrEmpty(value) ? null : Encoding.UTF8.GetBytes(value));
                _body = value;
            }
        }

        /// <summary>
        /// The body bytes, or null when there is no body.
        /// </summary>
        public byte[] BodyBuffer
        {
            get { return _bodyBuffer; }
        }

        internal void SetBody(byte[] body)
        {
            _headers.RemoveAll(delegate(SipcHeader h) { return h is SipcContentLengthHeader; });
            _bodyBuffer = (body == null || body.Length == 0) ? null : body;
            _body = null;
            if (_bodyBuffer != null)
            {
                _headers.Add(new SipcContentLengthHeader(_bodyBuffer.Length));
            }
        }

        /// <summary>
        /// The first line, without its CRLF.
        /// </summary>
        protected abstract string StartLine { get; }

        private string HeaderText()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(StartLine).Append("\r\n");
            foreach (SipcHeader h in _headers)
            {
                if (!(h is SipcContentLengthHeader))
                {
                    sb.Append(h.WireName).Append(": ").Append(h.Value).Append("\r\n");
                }
            }
            if (_bodyBuffer != null)
            {
                sb.Append(SipcHeaderNames.ContentLength).Append(": ").Append(_bodyBuffer.Length).Append("\r\n");
            }
            sb.Append("\r\n");
            return sb.ToString();
        }

        /// <summary>
        /// The message as it goes on the wire.
        /// </summary>
        public byte[] ToBinary()
        {
            byte[] head = Encoding.UTF8.GetBytes(HeaderText());
            if (_bodyBuffer == null)
            {
                return head;
            }
            byte[] all = new byte[head.Length + _bodyBuffer.Length];
            Buffer.BlockCopy(head, 0, all, 0, head.Length);
            Buffer.BlockCopy(_bodyBuffer, 0, all, head.Length, _bodyBuffer.Length);
            return all;
        }

        public override string ToString()
        {
            return HeaderText() + Body;
        }
    }
}
