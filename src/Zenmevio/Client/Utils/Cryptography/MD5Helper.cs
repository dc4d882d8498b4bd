/*
 * Hashes a whole file with MD5 and returns the digest as text. The hash reads the file as a stream
 * rather than loading it into memory first.
 */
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
            // Errors from opening or reading the file pass to the caller. Both the stream and the
            // hash object are disposed on every path.
            using (FileStream stream = File.OpenRead(path))
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(stream);
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    // "X2" writes each byte as two upper-case hex digits, with a leading zero, so
                    // the 16 hash bytes become 32 characters.
                    sb.Append(b.ToString("X2"));
                }
                return sb.ToString();
            }
        }
    }
}
