/*
 * Packs sign-in records and credential records into byte arrays and reads them back. Sign-in data
 * starts with an 18-byte header of nine ushort lengths: the first is the body size and the next
 * eight are field byte lengths. The fields follow in a fixed order that GetSignInInfoString and
 * GetSignInInfoStruct must share. Credential data is one flag byte, a four-byte expiry, then the
 * encrypted bytes. Numbers are copied byte by byte in the machine's own byte order, so writer and
 * reader must share it.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Zenmevio.Services.Ssi
{
    public class BinarySerializer
    {
        #region Private
        /// <summary>
        /// Copies the int's bytes in memory order, so the result follows host byte order; on a
        /// little-endian machine 1 becomes {1,0,0,0}. The ushort and long overloads work the same
        /// way.
        /// </summary>
        private static unsafe byte[] ToByte(int data)
        {
            byte* transit = (byte*)&data;
            byte[] leecher = new byte[sizeof(int)];
            for (int index = 0; index < sizeof(int); ++index)
                leecher[index] = *transit++;
            return leecher;
        }

        private static unsafe byte[] ToByte(ushort data)
        {
            byte* transit = (byte*)&data;
            byte[] leecher = new byte[sizeof(ushort)];
            for (int index = 0; index < sizeof(ushort); ++index)
                leecher[index] = *transit++;

            return leecher;
        }

        private static unsafe byte[] ToByte(long data)
        {
            byte* transit = (byte*)&data;
            byte[] leecher = new byte[sizeof(long)];
            for (int index = 0; index < sizeof(long); ++index)
                leecher[index] = *transit++;
            return leecher;
        }
        /// <summary>
        /// Fills the int from the start of the array in memory order. Bytes past the fourth are
        /// ignored, and a shorter array leaves the rest zero, so on a little-endian machine {1,2}
        /// gives 513.
        /// </summary>
        private static unsafe int ToInt(byte[] data)
        {
            int leecher = 0;
            byte* inject = (byte*)&leecher;
            int len = Math.Min(data.Length, sizeof(int));
            for (int index = 0; index < len; ++index)
                *inject++ = data[index];
            return leecher;
        }

        private static unsafe ushort ToUshort(byte[] data)
        {
            ushort leecher = 0;
            byte* inject = (byte*)&leecher;
            int len = Math.Min(data.Length, sizeof(ushort));
            for (int index = 0; index < len; ++index)
                *inject++ = data[index];
            return leecher;
        }

        private static unsafe long ToLong(byte[] data)
        {
            long leecher = 0;
            byte* inject = (byte*)&leecher;
            int len = Math.Min(data.Length, sizeof(long));
            for (int index = 0; index < len; ++index)
                *inject++ = data[index];
            return leecher;
        }
        /// <summary>
        /// Writes the string's UTF-8 bytes at statpos and returns the next free index; null or
        /// empty writes nothing. The buffer must already be large enough. The matching header
        /// length must be the UTF-8 byte count, since a character such as é takes two bytes.
        /// </summary>
        private static int CopyString(byte[] buf, int statpos, string data)
        {
            if (data == null) return statpos;
            if (data.Length == 0) return statpos;
            byte[] datatemp = Encoding.UTF8.GetBytes(data);
            for (int i = 0; i < datatemp.Length; i++)
            {
                buf[statpos++] = datatemp[i];
            }
            return statpos;
        }

        private static int CopyLong(byte[] buf, int statpos, long data)
        {
            byte[] datatemp = ToByte(data);
            for (int i = 0; i < datatemp.Length; i++)
            {
                buf[statpos++] = datatemp[i];
            }
            return statpos;
        }
        private static int CopyUshort(byte[] buf, int statpos, ushort data)
        {
            byte[] datatemp = ToByte(data);
            for (int i = 0; i < datatemp.Length; i++)
            {
                buf[statpos++] = datatemp[i];
            }
            return statpos;
        }
        private static int CopyInt(byte[] buf, int statpos, int data)
        {
            byte[] datatemp = ToByte(data);
            for (int i = 0; i < datatemp.Length; i++)
            {
                buf[statpos++] = datatemp[i];
            }
            return statpos;
        }
        #region Deserialize

        /// <summary>
        /// Reads size bytes from startPos as UTF-8 and moves startPos past them. For example,
        /// startPos 18 with size 5 reads bytes 18 to 22 and leaves startPos at 23. A size of zero
        /// returns an empty string without moving.
        /// </summary>
        private static string GetStrItems(byte[] buf, ushort size, ref int startPos)
        {
            if (size < 1) return string.Empty;

            byte[] datatemp = new byte[size];
            for (ushort i = 0; i < size; i++)
            {
                datatemp[i] = buf[startPos + i];
            }
            startPos = startPos + size;
            return Encoding.UTF8.GetString(datatemp);
        }

        private static long GetLongItems(byte[] buf, ushort size, ref int startPos)
        {
            if (size < 1) return 0;
            byte[] datatemp = new byte[size];
            for (ushort i = 0; i < size; i++)
            {
                datatemp[i] = buf[startPos + i];
            }
            startPos = startPos + size;
            return ToLong(datatemp);
        }
        //byte[]转换为9小节ushort
        private static ushort[] GetLengthHead(byte[] buf)
        {
            // Reads the header as nine two-byte lengths from the start of buf; a buffer shorter
            // than 18 bytes throws IndexOutOfRangeException.
            ushort[] bufheadarr = new ushort[9];
            int posindex = 0;
            int lenLenth = 0;
            byte[] templen = new byte[2];
            for (lenLenth = 0; lenLenth < 9; lenLenth++)
            {
                templen[0] = buf[posindex++];
                templen[1] = buf[posindex++];
                bufheadarr[lenLenth] = ToUshort(templen);
            }
            return bufheadarr;
        }




        #endregion
        #endregion
        #region SignInInfo

        /// <summary>
        /// Rebuilds a SignInInfo by walking the header lengths and the body together, each length
        /// telling how far to step before the next field.
        /// </summary>
        public static SignInInfo GetSignInInfoStruct(byte[] buf)
        {
            SignInInfo signIn = new SignInInfo();
            ushort[] buflenoffset = GetLengthHead(buf);

            // The body starts after the 18 header bytes, and length index 1 is read first because
            // entry 0 holds the body size, not a field.
            int statpos = 18;
            int buflenlen = 1;
            string tempvalue = string.Empty;
            long templonvalue = 0;
            #region SIGNINFO
            tempvalue = GetStrItems(buf, buflenoffset[buflenlen++], ref statpos);
            // UserType travels as its enum name, so Enum.Parse throws when the field is empty or
            // names no member.
            signIn.UserType = (SSIUserType)Enum.Parse(typeof(SSIUserType), tempvalue);
            tempvalue = GetStrItems(buf, buflenoffset[buflenlen++], ref statpos);
            signIn.UserUri = tempvalue;
            tempvalue = GetStrItems(buf, buflenoffset[buflenlen++], ref statpos);
            signIn.Domain = tempvalue;
            tempvalue = GetStrItems(buf, buflenoffset[buflenlen++], ref statpos);
            signIn.UserIp = tempvalue;
            tempvalue = GetStrItems(buf, buflenoffset[buflenlen++], ref statpos);
            signIn.UserMobileNo = tempvalue;
            templonvalue = GetLongItems(buf, buflenoffset[buflenlen++], ref statpos);
            // Times travel as DateTime.Ticks; the rebuilt value keeps the instant, but its Kind
            // becomes Unspecified.
            signIn.SignInTime = new DateTime(templonvalue);
            templonvalue = GetLongItems(buf, buflenoffset[buflenlen++], ref statpos);
            signIn.SignInTimeOut = new DateTime(templonvalue);
            tempvalue = GetStrItems(buf, buflenoffset[buflenlen++], ref statpos);
            signIn.UserSid = tempvalue;
            #endregion
            return signIn;
        }
        /// <summary>
        /// 将_signInInfo到buf byte[]数据中序列化过程
        /// </summary>
        /// <param name="signIn"></param>
        public static byte[] GetSignInInfoString(SignInInfo signIn)
        {
            int tlvLength = 0;
            int posindex = 0;
            ushort[] SI_headlen = signIn.GetSignInInfoLen();

            // Total length is entry 0 plus the 18 header bytes. GetSignInInfoLen must therefore
            // return nine entries, and the first must equal the sum of the field lengths, or the
            // copies below will not fit the buffer.
            byte[] buf = new byte[SI_headlen[0] + 18];
            for (tlvLength = 0; tlvLength < SI_headlen.Length; tlvLength++)
            {
                posindex = CopyUshort(buf, posindex, SI_headlen[tlvLength]);
            }

            // Fields are written in the same order GetSignInInfoStruct reads them; changing the
            // order on one side alone breaks decoding.
            posindex = CopyString(buf, posindex, signIn.UserType.ToString());
            posindex = CopyString(buf, posindex, signIn.UserUri);
            posindex = CopyString(buf, posindex, signIn.Domain);
            posindex = CopyString(buf, posindex, signIn.UserIp);
            posindex = CopyString(buf, posindex, signIn.UserMobileNo);
            posindex = CopyLong(buf, posindex, signIn.SignInTime.Ticks);
            posindex = CopyLong(buf, posindex, signIn.SignInTimeOut.Ticks);
            posindex = CopyString(buf, posindex, signIn.UserSid);

            return buf;
        }

        #endregion
        #region Credential

        #region Serialize and Deserialize
        /// <summary>
        /// Lays out Flag at byte 0, ExpireTime in bytes 1 to 4 and EncryptedData from byte 5, so
        /// three encrypted bytes give an eight-byte array. EncryptedData must not be null.
        /// </summary>
        public static byte[] Struct2Bytes(CredentialStruct cs)
        {
            int bytelength = Marshal.SizeOf((object)cs.Flag) + Marshal.SizeOf((object)cs.ExpireTime) + cs.EncryptedData.Length;
            if (bytelength < 1)
            {
                return null;
            }
            int j = 0;
            int length = 0;
            byte[] buff = new byte[bytelength];
            buff[j] = cs.Flag;
            byte[] tempByte = ToByte(cs.ExpireTime);
            for (length = 0; length < tempByte.Length; length++)
            {
                buff[++j] = tempByte[length];
            }
            j++;
            Array.Copy(cs.EncryptedData, 0, buff, j, cs.EncryptedData.Length);
            j += cs.EncryptedData.Length;
            return buff;
        }

        /// <summary>
        /// Reverses Struct2Bytes: byte 0 is the flag, bytes 1 to 4 the expiry, and everything from
        /// index 5 the encrypted data.
        /// </summary>
        public static CredentialStruct Bytes2Struct(byte[] bytes)
        {
            CredentialStruct cs = new CredentialStruct();
            int bytelength = bytes.Length;
            int j = 0;
            int length = 0;
            int hasedCount = 0;


            //|1字节标志位|4字节过期时间|数据|
            cs.Flag = bytes[0];
            cs.ExpireTime = 0;
            length = Marshal.SizeOf((object)cs.ExpireTime);
            byte[] tempByte = new byte[length];

            for (j = 1; j <= length; j++)
            {
                tempByte[j - 1] = bytes[j];
            }
         
            cs.ExpireTime = ToInt(tempByte);
            // Data length is the total minus the four expiry bytes and the flag byte, so an 8-byte
            // input yields 3 data bytes copied from indexes 5 to 7; inputs under 5 bytes throw.
            hasedCount = bytelength - length - 1;
            byte[] encrypted = new byte[hasedCount];

            for (j = 5; j < hasedCount + 5; j++)
            {
                encrypted[j - 5] = bytes[j];
            }

            cs.EncryptedData = encrypted;
            return cs;
        }
        #endregion Serialize and Deserialize

        #endregion Credential
    }
}
