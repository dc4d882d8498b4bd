/*
 * Reads the expiry from a base64 credential string by decoding it through BinarySerializer into
 * the shared Credential instance, which keeps the last decoded record.
 */
using System;

namespace Zenmevio.Services.Ssi
{
    public class PCClientlib
    {
        private Credential _credential = null;

        public PCClientlib()
        {
            _credential = new Credential();
        }

        /// <summary>
        /// Base64 decoding throws FormatException on bad input; the catch rethrows, so errors reach
        /// the caller unchanged.
        /// </summary>
        private void DeserializeCredentialStruct(String credential)
        {
            try
            {
                byte[] credBytes = Convert.FromBase64String(credential);
                _credential.CredSturct = BinarySerializer.Bytes2Struct(credBytes);
            }
            catch (Exception)
            {
                throw;
            }

        }

        private string SerializationCredentialStruct(CredentialStruct cs)
        {
            try
            {
                byte[] credBytes = BinarySerializer.Struct2Bytes(cs);
                return Convert.ToBase64String(credBytes);

            }
            catch (Exception)
            {
                throw;
            }
        }

        public int GetExpirationTime(String credential)
        {
            int expirationtime = -1;

            try
            {
                // Null or empty input returns -1 without touching the stored credential.
                if (String.IsNullOrEmpty(credential))
                    return expirationtime;
                DeserializeCredentialStruct(credential);
                // Reads back the record DeserializeCredentialStruct just stored, so the call order
                // matters.
                expirationtime = _credential.CredSturct.ExpireTime;
            }
            catch (Exception)
            {
                throw;
            }
            return expirationtime;
        }


    }
}
