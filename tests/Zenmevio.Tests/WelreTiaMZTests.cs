using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using WelreTia;
using Xunit;

namespace Zenmevio.Tests
{
    public class WelreTiaMZTests
    {
        // the server's key as FixedClientSetting.PublicKey and the 401's key hold it: hex modulus + "010001"
        private static string HexKey(RSAParameters p)
        {
            return ComputeAuthResponseV4.BinaryToHex(p.Modulus) + ComputeAuthResponseV4.BinaryToHex(p.Exponent);
        }

        [Fact]
        public void Reg1_accepts_the_servers_signature_of_cnonce_key_and_nonce()
        {
            using (RSACryptoServiceProvider server = new RSACryptoServiceProvider(1024))
            {
                string publicKey = HexKey(server.ExportParameters(false));
                string cnonce = ComputeAuthResponseV4.GenNonce();
                byte[] signed = Encoding.UTF8.GetBytes(cnonce + ":KEY:NONCE");
                string signature = ComputeAuthResponseV4.BinaryToHex(server.SignData(signed, SHA1.Create()));

                using (RSACryptoServiceProvider client = new RSACryptoServiceProvider())
                {
                    client.ImportParameters(ComputeAuthResponseV4.ParsePublicKey(publicKey));
                    Assert.True(client.VerifyData(signed, SHA1.Create(), ComputeAuthResponseV4.HexToBinary(signature)));
                    Assert.False(client.VerifyData(Encoding.UTF8.GetBytes(cnonce + ":KEY:OTHER"), SHA1.Create(), ComputeAuthResponseV4.HexToBinary(signature)));
                }
            }
        }

        [Fact]
        public void Reg2_response_decrypts_to_nonce_digest_and_aes_key()
        {
            using (RSACryptoServiceProvider session = new RSACryptoServiceProvider(1024))
            {
                string digest = "0123456789ABCDEF0123456789ABCDEF01234567";
                string aesKey = ComputeAuthResponseV4.GenerateKey();
                string response = ComputeAuthResponseV4.ComputeResponse(HexKey(session.ExportParameters(false)), digest, "N0NCE", aesKey);

                byte[] plain = session.Decrypt(ComputeAuthResponseV4.HexToBinary(response), false);
                Assert.Equal("N0NCE", Encoding.UTF8.GetString(plain, 0, 5));
                Assert.Equal(digest, ComputeAuthResponseV4.BinaryToHex(SubArray(plain, 5, 20)));
                Assert.Equal(aesKey, ComputeAuthResponseV4.BinaryToHex(SubArray(plain, 25, 32)));
            }
        }

        [Fact]
        public void Reg2_response_hashes_a_password_that_is_not_a_digest()
        {
            using (RSACryptoServiceProvider session = new RSACryptoServiceProvider(1024))
            {
                string response = ComputeAuthResponseV4.ComputeResponse(HexKey(session.ExportParameters(false)), "secret", "N", ComputeAuthResponseV4.GenerateKey());
                byte[] plain = session.Decrypt(ComputeAuthResponseV4.HexToBinary(response), false);
                byte[] expected = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes("secret"));
                Assert.Equal(expected, SubArray(plain, 1, 20));
            }
        }

        [Fact]
        public void Keys_and_nonces_are_fresh_hex_and_a_short_key_is_refused()
        {
            Assert.NotEqual(ComputeAuthResponseV4.GenNonce(), ComputeAuthResponseV4.GenNonce());
            Assert.Equal(64, ComputeAuthResponseV4.GenerateKey().Length);
            Assert.Throws<ArgumentException>(() => ComputeAuthResponseV4.ParsePublicKey("010001"));
            Assert.Throws<FormatException>(() => ComputeAuthResponseV4.HexToBinary("ABC"));
        }

        [Fact]
        public void Old_registration_digest_depends_on_password_and_algorithm()
        {
            ComputeAuthResponse sha = new ComputeAuthResponse("123", "pw", "im.example", "n", true);
            ComputeAuthResponse md5 = new ComputeAuthResponse("123", "pw", "im.example", "n", false);
            Assert.Equal(40, sha.ComputeResponse().Length);
            Assert.Equal(32, md5.ComputeResponse().Length);
            Assert.Equal(sha.ComputeResponse(), sha.ComputeResponse());
            Assert.NotEqual(sha.GetCNonce(), md5.GetCNonce());
        }

        [Fact]
        public void Saved_password_is_kept_encrypted_and_only_its_encryptor_reads_it()
        {
            RandomEncryptor enc = new RandomEncryptor();
            string cipher = enc.Encrypt("my password");
            Assert.NotEqual("my password", cipher);
            Assert.Equal("my password", enc.Decrypt(cipher));
            Assert.Equal(string.Empty, enc.Encrypt(string.Empty));
            Assert.ThrowsAny<CryptographicException>(() => new RandomEncryptor().Decrypt(cipher));
        }

        [Fact]
        public void Network_setting_survives_the_window_settings_file()
        {
            NetworkSetting ns = NetworkSetting.Instance;
            ns.UseDirect = false;
            ns.UseHttpProxy = true;
            ns.UseIeProxy = false;
            ns.HttpProxy.ServerUri = "proxy.local";
            ns.HttpProxy.ServerPort = 8080;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(ns.ToWndXml());

            int changes = 0;
            EventHandler counter = delegate { changes++; };
            ns.Changed += counter;
            try
            {
                ns.UseDirect = true;
                ns.HttpProxy.ServerPort = 1;
                ns.LoadXml(doc.DocumentElement);
            }
            finally
            {
                ns.Changed -= counter;
            }
            Assert.True(changes > 0);
            Assert.False(ns.UseDirect);
            Assert.True(ns.UseHttpProxy);
            Assert.False(ns.UseIeProxy);
            Assert.Equal("proxy.local", ns.HttpProxy.ServerUri);
            Assert.Equal(8080, ns.HttpProxy.ServerPort);
            ns.UseDirect = true;
            ns.UseHttpProxy = false;
            ns.UseIeProxy = true;
        }

        private static byte[] SubArray(byte[] data, int offset, int count)
        {
            byte[] r = new byte[count];
            Buffer.BlockCopy(data, offset, r, 0, count);
            return r;
        }

        [Fact]
        public void Registration_reply_gives_versions_presence_result_and_offline_messages()
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<results><user-info personal-info-version=\"3\" contact-version=\"7\" permission-version=\"\"/>"
                + "<presence result=\"204\"/></results>");
            Reg2Result r = new Reg2Result();
            r.LoadFromXml(doc);
            Assert.Equal("3", r.PersonalInfoVer);
            Assert.Equal("7", r.ContactVer);
            Assert.Equal(Reg2Result.INVALID_VALUE, r.PermissionVer);
            Assert.True(r.IsSetPresenceOK);
            Assert.True(r.HasOfflineMessage); // no has-offline-message: fetch anyway

            doc.LoadXml("<results><user-info has-offline-message=\"0\"/><presence result=\"ok\"/></results>");
            r.LoadFromXml(doc);
            Assert.False(r.HasOfflineMessage);
            Assert.False(r.IsSetPresenceOK);
            Assert.Equal(Reg2Result.INVALID_VALUE, r.ContactVer);
        }
    }
}
