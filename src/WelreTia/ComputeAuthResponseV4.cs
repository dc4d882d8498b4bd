using System;
using System.Security.Cryptography;
using System.Text;

namespace WelreTia
{
    /// <summary>
    /// The V4 SIPC registration proofs (algorithm SHA1-sess-v4).
    /// REG1: the client sends a fresh nonce (GenNonce); the server answers 401 with a session key,
    /// a nonce and an RSA-SHA1 signature of "cnonce:key:nonce" made with the key whose public half
    /// is FixedClientSetting.PublicKey (hex modulus followed by hex exponent).
    /// REG2: the response is the session key (an RSA public key in the same hex form) used to
    /// encrypt, PKCS#1 v1.5, the UTF-8 server nonce, the password digest bytes and the client's
    /// AES key bytes; the server decrypts it and checks the nonce and the digest.
    /// </summary>
    public static class ComputeAuthResponseV4
    {
        /// <summary>
        /// Hex length of the exponent at the end of a key ("010001").
        /// </summary>
        private const int ExponentHexLength = 6;

        /// <summary>
        /// 16 random bytes as upper-case hex.
        /// </summary>
        public static string GenNonce()
        {
            return BinaryToHex(RandomBytes(16));
        }

        /// <summary>
        /// A new AES-256 key for the session, as upper-case hex.
        /// </summary>
        public static string GenerateKey()
        {
            return BinaryToHex(RandomBytes(32));
        }

        /// <summary>
        /// A key written as hex modulus followed by the 6 hex digits of the exponent.
        /// </summary>
        public static RSAParameters ParsePublicKey(string hexKey)
        {
            if (string.IsNullOrEmpty(hexKey) || hexKey.Length <= ExponentHexLength)
            {
                throw new ArgumentException("public key is too short", "hexKey");
            }
            RSAParameters p = new RSAParameters();
            p.Modulus = HexToBinary(hexKey.Substring(0, hexKey.Length - ExponentHexLength));
            p.Exponent = HexToBinary(hexKey.Substring(hexKey.Length - ExponentHexLength));
            return p;
        }

        public static byte[] HexToBinary(string hex)
        {
            if (hex == null || hex.Length % 2 != 0)
            {
                throw new FormatException("not a hex string");
            }
            byte[] data = new byte[hex.Length / 2];
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            }
            return data;
        }

        public static string BinaryToHex(byte[] data)
        {
            return BitConverter.ToString(data).Replace("-", string.Empty);
        }

        /// <summary>
        /// The REG2 response: RSA(key) of UTF-8(nonce) + digest + AES key, as upper-case hex. A
        /// password that is not a hex digest is first hashed with SHA-1.
        /// </summary>
        public static string ComputeResponse(string key, string password, string nonce, string aesKey)
        {
            byte[] nonceBytes = Encoding.UTF8.GetBytes(nonce ?? string.Empty);
            byte[] digest = PasswordDigest(password ?? string.Empty);
            byte[] aes = HexToBinary(aesKey ?? string.Empty);
            byte[] plain = new byte[nonceBytes.Length + digest.Length + aes.Length];
            Buffer.BlockCopy(nonceBytes, 0, plain, 0, nonceBytes.Length);
            Buffer.BlockCopy(digest, 0, plain, nonceBytes.Length, digest.Length);
            Buffer.BlockCopy(aes, 0, plain, nonceBytes.Length + digest.Length, aes.Length);
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.ImportParameters(ParsePublicKey(key));
                return BinaryToHex(rsa.Encrypt(plain, false));
            }
        }

        private static byte[] PasswordDigest(string password)
        {
            try
            {
                if (password.Length > 0)
                {
                    return HexToBinary(password);
                }
            }
            catch (FormatException)
            {
            }
            using (SHA1 sha = SHA1.Create())
            {
                return sha.ComputeHash(Encoding.UTF8.GetBytes(password));
            }
        }

        private static byte[] RandomBytes(int count)
        {
            byte[] data = new byte[count];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(data);
            }
            return data;
        }
    }
}
