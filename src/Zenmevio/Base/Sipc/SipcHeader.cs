/*
 * Holds one header as a wire name plus a string value, and turns received name/value pairs into
 * header objects. Create picks a typed subclass by exact, case-sensitive wire name from
 * SipcHeaderNames. Any other name falls back to a plain SipcHeader. Typed numeric headers override
 * Value, so RawValue and ToString always read through the subclass's own formatting rather than
 * the stored string. The Parse-based cases can throw on a malformed value, and SipcParser turns
 * that into a parsing failure.
 */
using System;

namespace Zenmevio.Base.Sipc
{
    /// <summary>
    /// One SIPC header line, "Name: Value". The typed headers below fix the short wire name; any
    /// other name is kept as a plain SipcHeader.
    /// </summary>
    public class SipcHeader
    {
        private string _name;
        private string _value;

        public SipcHeader(string name, string value)
        {
            // An empty name is rejected as well as null, both with ArgumentNullException; a null
            // value is allowed.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            _name = name;
            _value = value;
        }

        /// <summary>
        /// The wire name, such as "F" or "K".
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        internal string WireName
        {
            get { return _name; }
        }

        /// <summary>
        /// Virtual so typed headers can keep a parsed form and rebuild the string on read;
        /// subclasses that pass null to the base constructor and override both accessors never use
        /// _value.
        /// </summary>
        public virtual string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// The value as it stands on the wire, without any decoding.
        /// </summary>
        public string RawValue
        {
            get { return Value; }
        }

        public override string ToString()
        {
            // Goes through Value, so a typed header prints its current typed fields; e.g. a CSeq
            // of 1 and "R" prints "Q: 1 R".
            return _name + ": " + Value;
        }

        /// <summary>
        /// Makes the typed header for a received "name: value" line.
        /// </summary>
        public static SipcHeader Create(string name, string value)
        {
            // The number and client-type headers go through their Parse methods, which trim and
            // validate the value and throw on bad input; the other typed headers take the value as
            // given.
            switch (name)
            {
                case SipcHeaderNames.From: return new SipcFromHeader(value);
                case SipcHeaderNames.To: return new SipcToHeader(value);
                case SipcHeaderNames.CallId: return SipcCallIdHeader.Parse(value);
                case SipcHeaderNames.CSeq: return SipcCSeqHeader.Parse(value);
                case SipcHeaderNames.ContentType: return new SipcContentTypeHeader(value);
                case SipcHeaderNames.ContentLength: return SipcContentLengthHeader.Parse(value);
                case SipcHeaderNames.Expires: return SipcExpiresHeader.Parse(value);
                case SipcHeaderNames.Event: return new SipcEventHeader(value);
                case SipcHeaderNames.Supported: return new SipcSupportedHeader(value);
                case SipcHeaderNames.Require: return new SipcRequireHeader(value);
                case SipcHeaderNames.Authorization: return new SipcAuthorizationHeader(value);
                case SipcHeaderNames.WWWAuthenticate: return new SipcWWWAuthenticateHeader(value);
                case SipcHeaderNames.Date: return new SipcDateHeader(value);
                case SipcHeaderNames.MessageID: return new SipcMessageIDHeader(value);
                case SipcHeaderNames.Source: return new SipcSourceHeader(value);
                case SipcHeaderNames.SN: return new SipcSNHeader(value);
                case SipcHeaderNames.CN: return new SipcCNHeader(value);
                case SipcHeaderNames.CL: return SipcCLHeader.Parse(value);
                case SipcHeaderNames.AK: return new SipcAKHeader(value);
                // Unknown names, and known names in another letter case such as "f", keep the name
                // exactly as received.
                default: return new SipcHeader(name, value);
            }
        }
    }

    /// <summary>
    /// The short wire names of the SIPC headers.
    /// </summary>
    public static class SipcHeaderNames
    {
        public const string From = "F";
        public const string To = "T";
        public const string CallId = "I";
        public const string CSeq = "Q";
        public const string ContentType = "C";
        public const string ContentLength = "L";
        public const string Expires = "X";
        public const string Event = "N";
        public const string Supported = "K";
        public const string Require = "RQ";
        public const string Authorization = "A";
        public const string WWWAuthenticate = "W";
        public const string Date = "D";
        public const string MessageID = "XI";
        public const string Source = "SO";
        public const string SN = "SN";
        public const string CN = "CN";
        public const string CL = "CL";
        public const string AK = "AK";
    }
}
