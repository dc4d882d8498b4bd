using System;
using System.Security.Cryptography;
using System.Text;

namespace WelreTia
{
    /// <summary>
    /// The digest of the older SIPC registration (SipCRegAction), in the manner of HTTP digest:
    /// H1 = hash("sid:domain:password"), response = hash("H1:nonce:cnonce"), upper-case hex;
    /// SHA-1 for SHA1-sess, MD5 for MD5-sess.
    /// </summary>
    public class ComputeAuthResponse
    {
        private readonly string _sid;
        private readonly string _password;
        private readonly string _domain;
        private readonly string _nonce;
        private readonly bool _sha1;
        private readonly string _cnonce;

        /// <param name="sha1">true for SHA1-sess, false for MD5-sess</param>
        public ComputeAuthResponse(string sid, string password, string domain, string nonce, bool sha1)
        {
            _sid = sid ?? string.Empty;
            _password = password ?? string.Empty;
            _domain = domain ?? string.Empty;
            _nonce = nonce ?? string.Empty;
            _sha1 = sha1;
            _cnonce = ComputeAuthResponseV4.GenNonce();
        }

        /// <summary>
        /// The client nonce of this calculation, sent along with the response.
        /// </summary>
        public string GetCNonce()
        {
            return _cnonce;
        }

        public string ComputeResponse()
        {
            string h1 = Hash(string.Format("{0}:{1}:{2}", _sid, _domain, _password));
            return Hash(string.Format("{0}:{1}:{2}", h1, _nonce, _cnonce));
        }

        private string Hash(string text)
        {
            using (HashAlgorithm h = _sha1 ? (HashAlgorithm)SHA1.Create() : MD5.Create())
            {
                return ComputeAuthResponseV4.BinaryToHex(h.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }
    }
}
