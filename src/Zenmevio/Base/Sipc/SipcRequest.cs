namespace Zenmevio.Base.Sipc
{
    /// <summary>
    /// A request, whose start line is "METHOD uri SIPC/4.0". Methods are short: R, S, SUB, M, I,
    /// A, B, C, IN, O, N, BN.
    /// </summary>
    public class SipcRequest : SipcMessage
    {
        private string _method;
        private string _uri;

        public SipcRequest(string method, string uri)
        {
            _method = method;
            _uri = uri;
        }

        public string Method
        {
            get { return _method; }
        }

        public string Uri
        {
            get { return _uri; }
        }

        protected override string StartLine
        {
            get { return _method + " " + _uri + " " + ProtocolVersion; }
        }
    }
}
