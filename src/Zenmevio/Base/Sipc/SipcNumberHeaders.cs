/*
 * Typed headers whose values are numbers or a small parameter list. Each keeps its parsed fields
 * and passes null as the base value. Each overrides Value: reading formats the fields with the
 * invariant culture, and writing re-parses the string through the class's own Parse. CallId, CSeq
 * and ContentLength throw on text that does not fit. Expires keeps the trimmed raw string and
 * reads it leniently.
 */
using System;
using System.Globalization;

namespace Zenmevio.Base.Sipc
{
    /// <summary>I: the call id, a per-connection number.</summary>
    public class SipcCallIdHeader : SipcHeader
    {
        private uint _callId;

        public SipcCallIdHeader(long callId)
            : base(SipcHeaderNames.CallId, null)
        {
            // The long is cast to uint; Parse always passes a value it has already parsed as uint.
            _callId = (uint)callId;
        }

        public uint CallId
        {
            get { return _callId; }
        }

        public override string Value
        {
            get { return _callId.ToString(CultureInfo.InvariantCulture); }
            // Surrounding whitespace is trimmed; a negative number, non-digits or a value above
            // uint.MaxValue throws.
            set { _callId = uint.Parse(value.Trim(), CultureInfo.InvariantCulture); }
        }

        public static SipcCallIdHeader Parse(string value)
        {
            return new SipcCallIdHeader(uint.Parse(value.Trim(), CultureInfo.InvariantCulture));
        }
    }

    /// <summary>Q: "number method", such as "1 R".</summary>
    public class SipcCSeqHeader : SipcHeader
    {
        private int _number;
        private string _method;

        public SipcCSeqHeader(int number, string method)
            : base(SipcHeaderNames.CSeq, null)
        {
            _number = number;
            _method = method;
        }

        public int Number
        {
            get { return _number; }
        }

        public string Method
        {
            get { return _method; }
        }

        public override string Value
        {
            get { return _number.ToString(CultureInfo.InvariantCulture) + " " + _method; }
            set
            {
                SipcCSeqHeader h = Parse(value);
                _number = h._number;
                _method = h._method;
            }
        }

        public static SipcCSeqHeader Parse(string value)
        {
            // At most two parts, so everything after the first space is the method; e.g. "12 R"
            // gives 12 and "R", while "12" alone fails the length check below.
            string[] parts = value.Trim().Split(new char[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2)
            {
                throw new FormatException("CSeq: " + value);
            }
            return new SipcCSeqHeader(int.Parse(parts[0], CultureInfo.InvariantCulture), parts[1].Trim());
        }

        public override bool Equals(object obj)
        {
            SipcCSeqHeader that = obj as SipcCSeqHeader;
            // Number and method must both match, the method compared ordinally and
            // case-sensitively; hashing only the number stays consistent because equal headers
            // share it.
            return that != null && that._number == _number && that._method == _method;
        }

        public override int GetHashCode()
        {
            return _number;
        }
    }

    /// <summary>L: the body length in bytes. SipcMessage keeps it in step with the body.</summary>
    public class SipcContentLengthHeader : SipcHeader
    {
        private int _length;

        public SipcContentLengthHeader(int length)
            : base(SipcHeaderNames.ContentLength, null)
        {
            // Zero is allowed, for a message without a body.
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            _length = length;
        }

        public int Length
        {
            get { return _length; }
        }

        public override string Value
        {
            get { return _length.ToString(CultureInfo.InvariantCulture); }
            set { _length = Parse(value)._length; }
        }

        public static SipcContentLengthHeader Parse(string value)
        {
            // NumberStyles.None accepts digits only, so "+5" or "-1" throw FormatException before
            // the range check is reached; inner spaces throw too, while outer ones are trimmed
            // first.
            return new SipcContentLengthHeader(int.Parse(value.Trim(), NumberStyles.None, CultureInfo.InvariantCulture));
        }
    }

    /// <summary>X: the expiry in seconds.</summary>
    public class SipcExpiresHeader : SipcHeader
    {
        public SipcExpiresHeader(int seconds)
            : base(SipcHeaderNames.Expires, seconds.ToString(CultureInfo.InvariantCulture))
        {
        }

        private SipcExpiresHeader(string value)
            : base(SipcHeaderNames.Expires, value)
        {
        }

        /// <summary>
        /// The seconds, or 0 when the value is no number.
        /// </summary>
        public int Seconds
        {
            get
            {
                int seconds;
                // TryParse sets seconds to 0 on failure, which gives the documented 0; e.g. "600"
                // gives 600, while "abc" or an empty value gives 0. A sign is accepted, so "-5"
                // gives -5.
                int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out seconds);
                return seconds;
            }
        }

        public static SipcExpiresHeader Parse(string value)
        {
            // The value is kept as text after trimming, so a non-numeric expiry is never rejected
            // here.
            return new SipcExpiresHeader(value.Trim());
        }
    }

    /// <summary>CL: the client type and version, type="pc",version="x".</summary>
    public class SipcCLHeader : SipcHeader
    {
        private string _type;
        private string _version;

        public SipcCLHeader(string type, string version)
            : base(SipcHeaderNames.CL, null)
        {
            _type = type;
            _version = version;
        }

        public string Type
        {
            get { return _type; }
        }

        public string Version
        {
            get { return _version; }
        }

        public override string Value
        {
            // Writes both parts in double quotes; e.g. type "pc" and version "x" give
            // type="pc",version="x".
            get { return string.Format("type=\"{0}\",version=\"{1}\"", _type, _version); }
            set
            {
                SipcCLHeader h = Parse(value);
                _type = h._type;
                _version = h._version;
            }
        }

        public static SipcCLHeader Parse(string value)
        {
            SipcAuthHeaderBase.ParamList p = SipcAuthHeaderBase.ParseParams(value);
            return new SipcCLHeader(p.Get("type"), p.Get("version"));
        }
    }
}
