/*
 * Models SIPC authorization-style headers as a scheme plus an ordered, case-insensitive list of
 * named parameters. A received value is split by the Value setter and kept verbatim in _raw. The
 * Value getter returns that text until Method or any parameter is changed, and then rebuilds it
 * from the parts. The two subclasses expose typed parameters: the client's answer header is
 * writable, the server's challenge header is read-only. ParseParams and ParamList are public so
 * the same splitting can be used on other parameter text.
 */
using System.Collections.Generic;
using System.Text;

namespace Zenmevio.Base.Sipc
{
    /// <summary>
    /// The common form of the A and W headers: a scheme followed by key="value" pairs separated by
    /// commas, such as Verify algorithm="picc",chid="1",response="abcd". A received value is kept
    /// as it came until one of its parts is changed.
    /// </summary>
    public abstract class SipcAuthHeaderBase : SipcHeader
    {
        /// <summary>
        /// Null when a received value starts with a key=value pair instead of a scheme word.
        /// </summary>
        private string _method;
        private ParamList _params = new ParamList();
        /// <summary>
        /// Verbatim received text. It is non-null only between a Value set and the next change of a
        /// part, and null means Value must be rebuilt.
        /// </summary>
        private string _raw;

        protected SipcAuthHeaderBase(string name, string raw)
            : base(name, null)
        {
            Value = raw;
        }

        /// <summary>
        /// The unused int separates this overload from the (name, raw) one, since both would
        /// otherwise take two strings. It starts with no raw text and no parameters.
        /// </summary>
        protected SipcAuthHeaderBase(string name, string method, int dummy)
            : base(name, null)
        {
            _method = method;
        }

        /// <summary>
        /// The scheme, such as "Digest", "Verify" or "TICKS".
        /// </summary>
        public string Method
        {
            get { return _method; }
            set { _method = value; _raw = null; }
        }

        public override string Value
        {
            get
            {
                if (_raw != null)
                {
                    return _raw;
                }
                StringBuilder sb = new StringBuilder();
                if (!string.IsNullOrEmpty(_method))
                {
                    sb.Append(_method);
                }
                bool first = true;
                foreach (KeyValuePair<string, string> p in _params.Items)
                {
                    // A parameter set to null keeps its place in the list but is left out of the
                    // text. For example, method Verify with algorithm="picc", response=null and
                    // type="GeneralPic" renders Verify algorithm="picc",type="GeneralPic".
                    if (p.Value == null)
                    {
                        continue;
                    }
                    // The first written pair is preceded by a space only if a method was written;
                    // later pairs are joined by commas. Values are always quoted on rebuild, even
                    // if they arrived unquoted.
                    sb.Append(first ? (sb.Length > 0 ? " " : "") : ",");
                    sb.Append(p.Key).Append("=\"").Append(p.Value).Append('"');
                    first = false;
                }
                return sb.ToString();
            }
            set
            {
                // Null is stored as empty text, so the getter returns an empty string rather than
                // rebuilding.
                _raw = value ?? string.Empty;
                string rest = _raw.Trim();
                _method = null;
                int space = rest.IndexOf(' ');
                string first = space < 0 ? rest : rest.Substring(0, space);
                // The first space-delimited token is the scheme only if it has no '='. For
                // example, Verify algorithm="picc" gives method Verify, while nonce="x" leaves the
                // method null and parses the whole text as parameters.
                if (first.IndexOf('=') < 0)
                {
                    _method = first;
                    rest = space < 0 ? string.Empty : rest.Substring(space + 1);
                }
                _params = ParseParams(rest);
            }
        }

        protected string GetParam(string key)
        {
            // Returns null when the key is absent, and an empty string when the key was present
            // without a value.
            return _params.Get(key);
        }

        protected void SetParam(string key, string value)
        {
            _params.Set(key, value);
            // Clearing the raw text makes the next Value read reflect the change.
            _raw = null;
        }

        /// <summary>
        /// Splits key="value",key=value pairs; a quoted value may hold commas.
        /// </summary>
        public static ParamList ParseParams(string text)
        {
            ParamList list = new ParamList();
            int i = 0;
            int n = text == null ? 0 : text.Length;
            while (i < n)
            {
                // Commas and whitespace between pairs are skipped, so stray separators such as ",
                // ," produce no entries.
                while (i < n && (text[i] == ',' || char.IsWhiteSpace(text[i])))
                {
                    i++;
                }
                int keyStart = i;
                while (i < n && text[i] != '=' && text[i] != ',')
                {
                    i++;
                }
                // A key with no '=' is stored with an empty value. For example, a="x,y", b=2,c
                // gives a="x,y", b="2" and c="".
                string key = text.Substring(keyStart, i - keyStart).Trim();
                string value = string.Empty;
                if (i < n && text[i] == '=')
                {
                    i++;
                    if (i < n && text[i] == '"')
                    {
                        // The value ends at the next quote with no escape handling. With no
                        // closing quote, it runs to the end and i passes n, which ends the loop.
                        int end = text.IndexOf('"', i + 1);
                        if (end < 0)
                        {
                            end = n;
                        }
                        value = text.Substring(i + 1, end - i - 1);
                        i = end + 1;
                    }
                    else
                    {
                        // An unquoted value runs up to the next comma and is trimmed; i then rests
                        // on that comma, which the next pass skips.
                        int end = text.IndexOf(',', i);
                        if (end < 0)
                        {
                            end = n;
                        }
                        value = text.Substring(i, end - i).Trim();
                        i = end;
                    }
                }
                if (key.Length > 0)
                {
                    // A repeated key overwrites the earlier value but keeps its first position and
                    // spelling, so the last occurrence wins.
                    list.Set(key, value);
                }
            }
            return list;
        }

        /// <summary>
        /// Ordered key/value pairs; keys compare without case.
        /// </summary>
        public class ParamList
        {
            /// <summary>
            /// A list rather than a dictionary, so rebuilt text keeps parameters in the order they
            /// were first set or parsed. Lookups scan the whole list.
            /// </summary>
            private List<KeyValuePair<string, string>> _items = new List<KeyValuePair<string, string>>();

            public IList<KeyValuePair<string, string>> Items
            {
                get { return _items; }
            }

            public string Get(string key)
            {
                foreach (KeyValuePair<string, string> p in _items)
                {
                    if (string.Compare(p.Key, key, true) == 0)
                    {
                        return p.Value;
                    }
                }
                return null;
            }

            public void Set(string key, string value)
            {
                for (int i = 0; i < _items.Count; i++)
                {
                    if (string.Compare(_items[i].Key, key, true) == 0)
                    {
                        // The stored key keeps its original spelling, so Set("ALGORITHM", v) on an
                        // existing "algorithm" still renders algorithm.
                        _items[i] = new KeyValuePair<string, string>(_items[i].Key, value);
                        return;
                    }
                }
                _items.Add(new KeyValuePair<string, string>(key, value));
            }
        }
    }

    /// <summary>
    /// A: the client's answer to a challenge (Digest), a picture check (Verify), a conversation
    /// server ticket (TICKS), or the conversation server's address in a StartChat reply.
    /// </summary>
    public class SipcAuthorizationHeader : SipcAuthHeaderBase
    {
        public SipcAuthorizationHeader(string value)
            : base(SipcHeaderNames.Authorization, value)
        {
        }

        /// <summary>
        /// Parameters are added in the order algorithm, response, and then cnonce, salt and ssic
        /// from the longer overloads. Any null argument still takes a slot but is omitted from the
        /// rendered value.
        /// </summary>
        public SipcAuthorizationHeader(string method, string algorithm, string response)
            : base(SipcHeaderNames.Authorization, method, 0)
        {
            Algorithm = algorithm;
            Response = response;
        }

        public SipcAuthorizationHeader(string method, string algorithm, string response, string cnonce)
            : this(method, algorithm, response)
        {
            CNonce = cnonce;
        }

        public SipcAuthorizationHeader(string method, string algorithm, string response, string cnonce, string salt, string ssic)
            : this(method, algorithm, response, cnonce)
        {
            SetParam("salt", salt);
            SetParam("ssic", ssic);
        }

        public string Algorithm
        {
            get { return GetParam("algorithm"); }
            set { SetParam("algorithm", value); }
        }

        public string Response
        {
            get { return GetParam("response"); }
            set { SetParam("response", value); }
        }

        public string CNonce
        {
            get { return GetParam("cnonce"); }
            set { SetParam("cnonce", value); }
        }

        public string Type
        {
            get { return GetParam("type"); }
            set { SetParam("type", value); }
        }

        public string ChID
        {
            get { return GetParam("chid"); }
            set { SetParam("chid", value); }
        }
    }

    /// <summary>
    /// W: the server's challenge. For a registration it carries the nonce, the key and the
    /// signature; for a picture check (420/421) the algorithm and type.
    /// </summary>
    public class SipcWWWAuthenticateHeader : SipcAuthHeaderBase
    {
        /// <summary>
        /// Built only from received text; every property reads a parameter and returns null when it
        /// is absent.
        /// </summary>
        public SipcWWWAuthenticateHeader(string value)
            : base(SipcHeaderNames.WWWAuthenticate, value)
        {
        }

        public string Algorithm
        {
            get { return GetParam("algorithm"); }
        }

        public string Nonce
        {
            get { return GetParam("nonce"); }
        }

        public string Key
        {
            get { return GetParam("key"); }
        }

        public string Signature
        {
            get { return GetParam("signature"); }
        }

        public string Type
        {
            get { return GetParam("type"); }
        }
    }
}
