/*
 * Packs text as Base64 of its gzip-compressed UTF-8 bytes and unpacks it again; the two methods
 * are inverses.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Zenmevio.Utils
{
    /// <summary>
    /// Text packed for the configuration and the server: gzip of its UTF-8 bytes, as Base64.
    /// </summary>
    public static class GZipHelper
    {
        public static string CompressString(string text)
        {
            byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            using (MemoryStream output = new MemoryStream())
            {
                // leaveOpen keeps output usable after the gzip stream is disposed. Disposing
                // writes the final block, so ToArray must come after this using.
                using (GZipStream zip = new GZipStream(output, CompressionMode.Compress, true))
                {
                    zip.Write(data, 0, data.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        public static string DecompressString(string packed)
        {
            // Null or empty input gives an empty string. Surrounding whitespace is trimmed, and
            // input that is not valid Base64 or gzip throws.
            if (string.IsNullOrEmpty(packed))
            {
                return string.Empty;
            }
            using (MemoryStream input = new MemoryStream(Convert.FromBase64String(packed.Trim())))
            using (GZipStream zip = new GZipStream(input, CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(zip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
