using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Zenmevio.Client.Utils.Cryptography
{
    public static class MD5Helper
    {
        /// <summary>
        /// The MD5 of the file's bytes as 32 upper-case hex digits.
        /// </summary>
        public static string GetFileMD5(string path)
        {
            using (FileStream stream = File.OpenRead(path))
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(stream);
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
        }
    }

    /// <summary>
    /// Keeps a secret (an account's password) encrypted while it is held in memory, under a key
    /// made at random for each instance: only the instance that encrypted a text can decrypt it.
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

        public string Encrypt(string text)
        {
            if (text == null)
            {
                return null;
            }
            using (Aes aes = Aes.Create())
            using (ICryptoTransform encryptor = aes.CreateEncryptor(_key, _iv))
            {
                byte[] data = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public string Decrypt(string cipherText)
        {
            if (cipherText == null)
            {
                return null;
            }
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(_key, _iv))
            {
                byte[] data = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }
    }
}
