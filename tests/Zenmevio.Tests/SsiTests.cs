/*
 * Checks how the sign-in record is packed for the sign-on credential. A SignInInfo packed by
 * BinarySerializer must read back field for field through Credential, and a copy must pack to the
 * same bytes. Empty strings must add no bytes. A CredentialStruct must round-trip, and PCClientlib
 * must read its expiry from the base64 text. Uri2Sid must pull the number out of a URI. The tests
 * share no state and each builds its own objects.
 */
using System;
using Xunit;
using Zenmevio.Services.Ssi;

namespace Zenmevio.Tests
{
    public class SsiTests
    {
        [Fact]
        public void SignInInfo_packs_and_unpacks_through_BinarySerializer()
        {
            SignInInfo info = new SignInInfo();
            info.UserType = SSIUserType.AppUser;
            info.UserUri = "sip:100001@zenmevio.test";
            info.Domain = "zenmevio.test";
            info.UserIp = "127.0.0.1";
            info.UserMobileNo = "13800000001";
            info.SignInTime = new DateTime(2026, 12, 13, 8, 0, 0);
            info.SignInTimeOut = info.SignInTime.AddHours(12);
            info.UserSid = "100001";

            byte[] buf = BinarySerializer.GetSignInInfoString(info);
            ushort[] lengths = info.GetSignInInfoLen();
            // The packed buffer is exactly 18 bytes longer than the first length GetSignInInfoLen
            // reports, so that length must cover every variable part; a field packed but left out
            // of the count breaks this equality.
            Assert.Equal(18 + lengths[0], buf.Length);

            // Read back through Credential rather than BinarySerializer, so the credential reader
            // and the packer must agree on the layout.
            ISignInInfo back = new Credential().GetSignInInfoFromCredential(buf);
            Assert.Equal(SSIUserType.AppUser, back.UserType);
            Assert.Equal(info.UserUri, back.UserUri);
            Assert.Equal(info.Domain, back.Domain);
            Assert.Equal(info.UserIp, back.UserIp);
            Assert.Equal(info.UserMobileNo, back.UserMobileNo);
            Assert.Equal(info.SignInTime, back.SignInTime);
            Assert.Equal(info.SignInTimeOut, back.SignInTimeOut);
            // UserSid is checked through the concrete SignInInfo, since the value is returned as
            // ISignInInfo.
            Assert.Equal("100001", ((SignInInfo)back).UserSid);
        }

        [Fact]
        public void A_copied_sign_in_packs_as_the_original()
        {
            SignInInfo info = new SignInInfo();
            info.UserUri = "sip:100001@zenmevio.test";
            info.Domain = "zenmevio.test";
            info.UserMobileNo = "13800000001";
            info.UserSid = "100001";
            byte[] packed = BinarySerializer.GetSignInInfoString(info);

            // The copy constructor and SetSignInInfo must carry every packed field: one left
            // behind changes the bytes and fails these equalities.
            Assert.Equal(packed, BinarySerializer.GetSignInInfoString(new SignInInfo(info)));
            SignInInfo set = new SignInInfo();
            set.SetSignInInfo(info);
            Assert.Equal(packed, BinarySerializer.GetSignInInfoString(set));
        }

        [Fact]
        public void Empty_strings_take_no_room_and_come_back_empty()
        {
            SignInInfo info = new SignInInfo();
            ushort[] lengths = info.GetSignInInfoLen();
            // With every string empty, the count is 20, so by the rule above the whole packed
            // buffer is 18 + 20 = 38 bytes.
            Assert.Equal(4 + 8 + 8, lengths[0]);   // "None" and the two fixed times
            SignInInfo back = BinarySerializer.GetSignInInfoStruct(BinarySerializer.GetSignInInfoString(info));
            Assert.Equal(SSIUserType.None, back.UserType);
            // Empty fields come back as string.Empty, not null.
            Assert.Equal(string.Empty, back.UserUri);
            Assert.Equal(string.Empty, back.UserSid);
        }

        [Fact]
        public void Credential_expiration_is_read_from_the_base64_cookie()
        {
            CredentialStruct cs = new CredentialStruct();
            cs.Flag = 1;
            cs.ExpireTime = 86400;
            cs.EncryptedData = new byte[] { 9, 8, 7, 6, 5 };
            byte[] bytes = BinarySerializer.Struct2Bytes(cs);
            // 1 flag byte, 4 bytes of expiry and the 5 data bytes make 10, with no length in front
            // of the data, so Bytes2Struct must take the rest of the buffer as EncryptedData.
            Assert.Equal(1 + 4 + 5, bytes.Length);

            CredentialStruct back = BinarySerializer.Bytes2Struct(bytes);
            Assert.Equal(cs.Flag, back.Flag);
            Assert.Equal(cs.EncryptedData, back.EncryptedData);
            // The expiry is read from the base64 text of the same bytes and comes back as the
            // 86400 stored.
            Assert.Equal(86400, new PCClientlib().GetExpirationTime(Convert.ToBase64String(bytes)));
        }

        [Fact]
        public void Credential_errors_no_cookie_gives_minus_one_and_bad_base64_throws()
        {
            PCClientlib lib = new PCClientlib();
            // A null or empty cookie gives -1 instead of an exception; text that is not base64
            // gives the FormatException of the base64 decode.
            Assert.Equal(-1, lib.GetExpirationTime(null));
            Assert.Equal(-1, lib.GetExpirationTime(""));
            Assert.Throws<FormatException>(() => lib.GetExpirationTime("not base64!"));
        }

        [Fact]
        public void Uri2Sid_takes_the_number_between_colon_and_at()
        {
            Assert.Equal(100001, HttpHelper.Uri2Sid("sip:100001@zenmevio.test"));
            // A value with no "sip:" part and no "@" gives -1.
            Assert.Equal(-1, HttpHelper.Uri2Sid("100001"));
        }
    }
}
