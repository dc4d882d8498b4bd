using System;
using System.Security.Cryptography;
using System.Text;

namespace WelreTia
{
    /// <summary>
    /// Keeps a secret (a saved password) encrypted while it sits in memory: AES with a key and IV
    /// made at random for this instance, so only the same instance can decrypt what it encrypted.
    /// </summary>
    public class RandomEncryptor
    {
        private readonly byte[] _key;
        private readonly byte[] _iv;

        public RandomEncryptor()
        {
            using (Aes aes = Aes.Create())
            {
                aes.GenerateKey();
                aes.GenerateIV();
                _key = aes.Key;
                _iv = aes.IV;
            }
        }

        /// <summary>
        /// Base64 of the AES cipher of the UTF-8 text; null or empty stays as it is.
        /// </summary>
        public string Encrypt(string plain)
        {
            if (string.IsNullOrEmpty(plain))
            {
                return plain;
            }
            using (Aes aes = Aes.Create())
            using (ICryptoTransform t = aes.CreateEncryptor(_key, _iv))
            {
                byte[] data = Encoding.UTF8.GetBytes(plain);
                return Convert.ToBase64String(t.TransformFinalBlock(data, 0, data.Length));
            }
        }

        /// <summary>
        /// The reverse of Encrypt; a text made by another instance mostly throws (its padding is
        /// refused), else reads as other text.
        /// </summary>
        public string Decrypt(string cipher)
        {
            if (string.IsNullOrEmpty(cipher))
            {
                return cipher;
            }
            using (Aes aes = Aes.Create())
            using (ICryptoTransform t = aes.CreateDecryptor(_key, _iv))
            {
                byte[] data = Convert.FromBase64String(cipher);
                return Encoding.UTF8.GetString(t.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
