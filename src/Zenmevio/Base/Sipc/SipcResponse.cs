namespace Zenmevio.Base.Sipc
{
    /// <summary>
    /// A response, whose start line is "SIPC/4.0 code reason". A response made for a request
    /// carries that request's F, T, I and Q, so the peer can match it.
    /// </summary>
    public class SipcResponse : SipcMessage
    {
        private int _statusCode;
        private string _reasonPhrase;

        public SipcResponse(int statusCode, string reasonPhrase)
        {
            _statusCode = statusCode;
            _reasonPhrase = reasonPhrase;
        }

        public SipcResponse(int statusCode, string reasonPhrase, SipcRequest request)
            : this(statusCode, reasonPhrase)
        {
            if (request != null)
            {
                CopyHeader(request.From);
                CopyHeader(request.To);
                CopyHeader(request.CallId);
                CopyHeader(request.CSeq);
            }
        }

        private void CopyHeader(SipcHeader header)
        {
            if (header != null)
            {
                AddHeader(SipcHeader.Create(header.WireName, header.Value));
            }
        }

        public int StatusCode
        {
            get { return _statusCode; }
        }

        public string ReasonPhrase
        {
            get { return _reasonPhrase; }
        }

        protected override string StartLine
        {
            get { return ProtocolVersion + " " + _statusCode + " " + _reasonPhrase; }
        }
    }
}
