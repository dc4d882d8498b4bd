namespace Zenmevio.Base.Sipc
{
    /// <summary>F: the sender, a numeric sid or a uri.</summary>
    public class SipcFromHeader : SipcHeader
    {
        public SipcFromHeader(string value) : base(SipcHeaderNames.From, value) { }
    }

    /// <summary>T: the receiver uri.</summary>
    public class SipcToHeader : SipcHeader
    {
        public SipcToHeader(string value) : base(SipcHeaderNames.To, value) { }
    }

    /// <summary>C: the body's content type.</summary>
    public class SipcContentTypeHeader : SipcHeader
    {
        public SipcContentTypeHeader(string value) : base(SipcHeaderNames.ContentType, value) { }
    }

    /// <summary>N: the event name of an S/SUB/BN request.</summary>
    public class SipcEventHeader : SipcHeader
    {
        public SipcEventHeader(string eventName) : base(SipcHeaderNames.Event, eventName) { }

        /// <summary>
        /// The event name; null or empty when the header carries none.
        /// </summary>
        public new string Name
        {
            get { return Value; }
        }
    }

    /// <summary>K: one supported feature.</summary>
    public class SipcSupportedHeader : SipcHeader
    {
        public SipcSupportedHeader(string value) : base(SipcHeaderNames.Supported, value) { }
    }

    /// <summary>RQ: one required feature.</summary>
    public class SipcRequireHeader : SipcHeader
    {
        public SipcRequireHeader(string value) : base(SipcHeaderNames.Require, value) { }
    }

    /// <summary>D: the server's date of a message.</summary>
    public class SipcDateHeader : SipcHeader
    {
        public SipcDateHeader(string value) : base(SipcHeaderNames.Date, value) { }
    }

    /// <summary>XI: the message id the server gives a message.</summary>
    public class SipcMessageIDHeader : SipcHeader
    {
        public SipcMessageIDHeader(string value) : base(SipcHeaderNames.MessageID, value) { }
    }

    /// <summary>SO: the source of a relayed message, such as the member of a group.</summary>
    public class SipcSourceHeader : SipcHeader
    {
        public SipcSourceHeader(string value) : base(SipcHeaderNames.Source, value) { }
    }

    /// <summary>SN: the sender's url-encoded nickname.</summary>
    public class SipcSNHeader : SipcHeader
    {
        public SipcSNHeader(string value) : base(SipcHeaderNames.SN, value) { }
    }

    /// <summary>CN: the client nonce of a registration.</summary>
    public class SipcCNHeader : SipcHeader
    {
        public SipcCNHeader(string value) : base(SipcHeaderNames.CN, value) { }
    }

    /// <summary>AK: the registration's ak value.</summary>
    public class SipcAKHeader : SipcHeader
    {
        public SipcAKHeader(string value) : base(SipcHeaderNames.AK, value) { }
    }
}
