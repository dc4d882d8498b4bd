using System;

namespace Zenmevio.Common
{
    /// <summary>
    /// The kinds of address an IicUri holds. Each plain kind is one bit; the upper-case and
    /// grouping names (SidOnly, MOBILE_USER, Msm, AnyType, ...) combine them for Belongs.
    /// </summary>
    [Flags]
    public enum IicUriType
    {
        None = 0,
        /// <summary>sip:&lt;sid&gt;@&lt;domain&gt;, a user of this service.</summary>
        Sid = 0x0001,
        /// <summary>sip:&lt;sid&gt;@&lt;domain&gt;;p=&lt;n&gt;, a user reached through a point of presence.</summary>
        Smcid = 0x0002,
        /// <summary>tel:&lt;mobile number&gt;.</summary>
        Mobile = 0x0004,
        /// <summary>sip:robot&lt;id&gt;@&lt;domain&gt;.</summary>
        Robot = 0x0008,
        /// <summary>sip:PG&lt;id&gt;@&lt;domain&gt;, a personal group.</summary>
        PGroup = 0x0010,
        /// <summary>sip:TG&lt;id&gt;@&lt;domain&gt;, a temporary group.</summary>
        Group = 0x0020,
        /// <summary>sip:&lt;id&gt;@ads.&lt;domain&gt;, an advertising (msm) sender.</summary>
        Ads = 0x0040,
        /// <summary>sip:&lt;id&gt;@vodafone.&lt;domain&gt;.</summary>
        VodafoneMessenger = 0x0080,
        /// <summary>sip:&lt;id&gt;@vodafone-overseas.&lt;domain&gt;.</summary>
        VODAFONE_USER_OVERSEAS = 0x0100,
        /// <summary>sip:&lt;id&gt;@imutms.&lt;domain&gt;.</summary>
        ImUtmsSip = 0x0200,

        Fetion = Sid,
        NORMAL_USER = Sid,
        IIC = Sid,
        TEL_USER = Mobile,
        ROBOT_USER = Robot,
        VODAFONE_USER = VodafoneMessenger,

        SidOnly = Sid | Smcid,
        OnlyMobilePhone = Mobile,
        MOBILE_USER = Mobile,
        AnyDetectMobile = Mobile,
        Msm = Ads | VodafoneMessenger | VODAFONE_USER_OVERSEAS,
        SIP_USER = Sid | Smcid | Robot | Ads | VodafoneMessenger | VODAFONE_USER_OVERSEAS | ImUtmsSip,
        USER = SIP_USER | Mobile,
        AnyType = USER | PGroup | Group,
    }

    /// <summary>
    /// An address of the messaging service as the protocol writes it: "sip:&lt;id&gt;@&lt;domain&gt;[;p=n]"
    /// for users, robots and groups, "tel:&lt;mobile number&gt;" for mobile phones. The text is kept as
    /// given in Raw; the parts are read from it. A text that is none of these is not valid.
    /// </summary>
    public class IicUri : IComparable
    {
        private const string SipPrefix = "sip:";
        private const string TelPrefix = "tel:";

        private string _raw;
        private IicUriType _type;
        private string _id;
        private string _domain;
        private long _sid;

        public IicUri(string uri)
        {
            Parse(uri == null ? string.Empty : uri.Trim());
        }

        private void Parse(string raw)
        {
            _raw = raw;
            _type = IicUriType.None;
            _id = string.Empty;
            _domain = string.Empty;
            _sid = 0;

            if (raw.StartsWith(TelPrefix, StringComparison.OrdinalIgnoreCase))
            {
                string number = raw.Substring(TelPrefix.Length);
                if (IsPhoneNumber(number))
                {
                    _id = number;
                    _type = IicUriType.Mobile;
                }
                return;
            }
            if (!raw.StartsWith(SipPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            string rest = raw.Substring(SipPrefix.Length);
            string parameters = string.Empty;
            int semi = rest.IndexOf(';');
            if (semi >= 0)
            {
                parameters = rest.Substring(semi + 1);
                rest = rest.Substring(0, semi);
            }
            int at = rest.IndexOf('@');
            string user = at >= 0 ? rest.Substring(0, at) : rest;
            _domain = at >= 0 ? rest.Substring(at + 1) : string.Empty;
            if (user.Length == 0)
            {
                return;
            }
            _id = user;

            string domain = _domain.ToLowerInvariant();
            if (user.StartsWith("PG", StringComparison.OrdinalIgnoreCase))
            {
                _type = IicUriType.PGroup;
                // a group's number is what follows "PG"
                _id = user.Substring(2);
                long.TryParse(_id, out _sid);
            }
            else if (user.StartsWith("TG", StringComparison.OrdinalIgnoreCase))
            {
                _type = IicUriType.Group;
            }
            else if (user.StartsWith("robot", StringComparison.OrdinalIgnoreCase))
            {
                _type = IicUriType.Robot;
            }
            else if (domain.StartsWith("vodafone-overseas."))
            {
                _type = IicUriType.VODAFONE_USER_OVERSEAS;
            }
            else if (domain.StartsWith("vodafone."))
            {
                _type = IicUriType.VodafoneMessenger;
            }
            else if (domain.StartsWith("ads."))
            {
                _type = IicUriType.Ads;
            }
            else if (domain.StartsWith("imutms."))
            {
                _type = IicUriType.ImUtmsSip;
            }
            else if (long.TryParse(user, out _sid) && _sid > 0)
            {
                _type = parameters.StartsWith("p=", StringComparison.OrdinalIgnoreCase) ? IicUriType.Smcid : IicUriType.Sid;
            }
            else
            {
                _sid = 0;
            }
        }

        private static bool IsPhoneNumber(string number)
        {
            string digits = number.StartsWith("+") ? number.Substring(1) : number;
            if (digits.Length == 0)
            {
                return false;
            }
            foreach (char c in digits)
            {
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }

        #region 创建

        public static IicUri CreateSidUri(long sid)
        {
            return new IicUri(SipPrefix + sid.ToString());
        }

        public static IicUri CreateSidUri(string sid)
        {
            return new IicUri(SipPrefix + (sid == null ? string.Empty : sid.Trim()));
        }

        public static IicUri CreateTelUri(string mobileNo)
        {
            return new IicUri(TelPrefix + (mobileNo == null ? string.Empty : mobileNo.Trim()));
        }

        /// <summary>
        /// The sid of a sip uri text, 0 when the text holds none.
        /// </summary>
        public static long GetSidFromUri(string uri)
        {
            return new IicUri(uri).Sid;
        }

        /// <summary>
        /// The national part of a mobile number: a leading "+86" or "86" (on a 13-digit number) is
        /// taken off.
        /// </summary>
        public static string GetPstnPart(string mobileNo)
        {
            if (string.IsNullOrEmpty(mobileNo))
            {
                return string.Empty;
            }
            if (mobileNo.StartsWith("+86"))
            {
                return mobileNo.Substring(3);
            }
            if (mobileNo.StartsWith("+"))
            {
                return mobileNo.Substring(1);
            }
            if (mobileNo.Length == 13 && mobileNo.StartsWith("86"))
            {
                return mobileNo.Substring(2);
            }
            return mobileNo;
        }

        #endregion

        #region 属性

        public string Raw
        {
            get { return _raw; }
        }

        public IicUriType Type
        {
            get { return _type; }
        }

        public bool IsValid
        {
            get { return _type != IicUriType.None; }
        }

        /// <summary>
        /// The user part: the sid or the mobile number; for a personal group, its number (without "PG").
        /// </summary>
        public string Id
        {
            get { return _id; }
        }

        public long Sid
        {
            get { return _sid; }
        }

        public string Domain
        {
            get { return _domain; }
        }

        /// <summary>
        /// The mobile number of a tel uri as written; empty for any other kind.
        /// </summary>
        public string MobileNo
        {
            get { return _type == IicUriType.Mobile ? _id : string.Empty; }
        }

        public string PureMobileNo
        {
            get { return GetPstnPart(MobileNo); }
        }

        public string ImpiPureMobileNo
        {
            get { return PureMobileNo; }
        }

        public string Pstn
        {
            get { return PureMobileNo; }
        }

        public string RawMobile
        {
            get { return _type == IicUriType.Mobile ? TelPrefix + _id : string.Empty; }
        }

        public string RawEmail
        {
            get { return _raw.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) ? _raw : string.Empty; }
        }

        /// <summary>
        /// Whether the uri names a person or robot (not a group).
        /// </summary>
        public bool IsContact
        {
            get { return Belongs(IicUriType.USER); }
        }

        public bool IsZenmevioContactUri
        {
            get { return Belongs(IicUriType.SidOnly); }
        }

        public bool IsRobotUri
        {
            get { return _type == IicUriType.Robot; }
        }

        public bool IsVodafoneUri
        {
            get { return Belongs(IicUriType.VODAFONE_USER | IicUriType.VODAFONE_USER_OVERSEAS); }
        }

        #endregion

        #region 方法

        public bool Belongs(IicUriType type)
        {
            return (_type & type) != 0;
        }

        /// <summary>
        /// A sip uri learns its sid: the text is written again with the new id, keeping the domain.
        /// Only a user of this service (Sid or Smcid) changes.
        /// </summary>
        public void UpdateSid(string sid)
        {
            if (!Belongs(IicUriType.SidOnly) || string.IsNullOrEmpty(sid) || sid == _id)
            {
                return;
            }
            string raw = SipPrefix + sid;
            if (_domain.Length > 0)
            {
                raw += "@" + _domain;
            }
            int semi = _raw.IndexOf(';');
            if (semi >= 0)
            {
                raw += _raw.Substring(semi);
            }
            Parse(raw);
        }

        /// <summary>
        /// Two uris name the same party when both have a sid and the sids agree, or when they are of
        /// one kind with the same id (a mobile number compared without its country code), whatever
        /// the domain and parameters.
        /// </summary>
        public bool EqualsSmartly(IicUri other)
        {
            if (other == null)
            {
                return false;
            }
            if (_sid > 0 && other._sid > 0)
            {
                return _sid == other._sid;
            }
            if (_type == IicUriType.Mobile && other._type == IicUriType.Mobile)
            {
                return PureMobileNo == other.PureMobileNo;
            }
            if (_type != other._type)
            {
                return false;
            }
            return IsValid ? string.Equals(_id, other._id, StringComparison.OrdinalIgnoreCase)
                : string.Equals(_raw, other._raw, StringComparison.OrdinalIgnoreCase);
        }

        public bool EqualsSmartly(string other)
        {
            return other != null && EqualsSmartly(new IicUri(other));
        }

        /// <summary>
        /// A name that fits in a file name and stays the same for one party.
        /// </summary>
        public string ToUniqueString()
        {
            string s = _sid > 0 ? _sid.ToString() : (IsValid ? _type.ToString() + "_" + _id : _raw);
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                s = s.Replace(c, '_');
            }
            return s;
        }

        /// <summary>
        /// Orders by the raw text, ignoring case; takes another IicUri or a uri string.
        /// </summary>
        public int CompareTo(object obj)
        {
            IicUri other = obj as IicUri;
            string text = other != null ? other._raw : obj as string;
            return string.Compare(_raw, text, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            IicUri other = obj as IicUri;
            return other != null && string.Equals(_raw, other._raw, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            return _raw.ToLowerInvariant().GetHashCode();
        }

        public override string ToString()
        {
            return _raw;
        }

        #endregion
    }
}
