/*
 * Credential record: flag byte, four-byte expiry and encrypted payload, serialized in that order.
 */
using System;
namespace Zenmevio.Services.Ssi
{
    [Serializable]
    public struct CredentialStruct
    {
        public byte Flag;
        public int ExpireTime;
        public byte[] EncryptedData;

    }
}
