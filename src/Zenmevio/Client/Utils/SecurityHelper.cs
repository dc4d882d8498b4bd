using System;
using System.Security.Cryptography;
using System.Text;

namespace Zenmevio.Client.Utils
{
    /// <summary>
    /// Protects the passwords of the accounts the client remembers, for the account file: the
    /// system's data protection for the current user, so only this user on this machine can
    /// read them back.
    /// </summary>
    public static class SecurityHelper
    {
        /// <summary>
        /// Base64 of the protected UTF-8 password; null or empty stays as it is.
        /// </summary>
        public static string EncryptPassword(string plain)
        {
            if (string.IsNullOrEmpty(plain))
            {
                return plain;
            }
            byte[] data = ProtectedData.Protect(Encoding.UTF8.GetBytes(plain), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(data);
        }

        /// <summary>
        /// The reverse of EncryptPassword; throws when text was not protected for this user.
        /// </summary>
        public static string DecryptPassword(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(text), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(data);
        }
    }
}
