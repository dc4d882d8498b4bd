using System;
using System.Data.SQLite;
using System.IO;
using System.Net;
using Zenmevio.Client.Data;
using WelreTia.P2P.ICE.Message;
using Xunit;

namespace Zenmevio.Tests
{
    public class WelreTiaSubTests
    {
        // a STUN binding response as a server sends it: header, MAPPED-ADDRESS, CHANGED-ADDRESS
        private static byte[] BindingResponse(byte[] transactionId, params byte[][] attributes)
        {
            int length = 0;
            foreach (byte[] a in attributes) length += a.Length;
            byte[] msg = new byte[20 + length];
            msg[0] = 0x01; msg[1] = 0x01;
            msg[2] = (byte)(length >> 8); msg[3] = (byte)length;
            Buffer.BlockCopy(transactionId, 0, msg, 4, 16);
            int offset = 20;
            foreach (byte[] a in attributes)
            {
                Buffer.BlockCopy(a, 0, msg, offset, a.Length);
                offset += a.Length;
            }
            return msg;
        }

        private static byte[] Address(int type, byte[] ip, int port)
        {
            return new byte[] { 0, (byte)type, 0, 8, 0, 1, (byte)(port >> 8), (byte)port, ip[0], ip[1], ip[2], ip[3] };
        }

        [Fact]
        public void Stun_binding_response_gives_the_mapped_and_changed_addresses()
        {
            byte[] id = Guid.NewGuid().ToByteArray();
            byte[] data = new byte[512];
            byte[] response = BindingResponse(id,
                Address(0x0001, new byte[] { 203, 0, 113, 7 }, 40000),
                Address(0x0005, new byte[] { 198, 51, 100, 2 }, 3479));
            Buffer.BlockCopy(response, 0, data, 0, response.Length);

            StunMessage message = new StunMessage();
            message.Parse(data);

            Assert.Equal(StunMessageType.BindingResponse, message.Type);
            Assert.Equal(new Guid(id), message.TransactionID);
            Assert.Equal(new IPEndPoint(IPAddress.Parse("203.0.113.7"), 40000), message.MappedAddress);
            Assert.Equal(new IPEndPoint(IPAddress.Parse("198.51.100.2"), 3479), message.ChangedAddress);
        }

        [Fact]
        public void Stun_request_with_change_request_is_written_and_read_back()
        {
            StunMessage request = new StunMessage();
            request.Type = StunMessageType.BindingRequest;
            request.ChangeRequest = new StunChangeRequestParams(true, false);

            byte[] bytes = request.ToByteData();

            Assert.Equal(28, bytes.Length);
            Assert.Equal(new byte[] { 0x00, 0x01, 0x00, 0x08 }, new[] { bytes[0], bytes[1], bytes[2], bytes[3] });
            Assert.Equal(new byte[] { 0x00, 0x03, 0x00, 0x04, 0, 0, 0, 0x04 }, new ArraySegment<byte>(bytes, 20, 8));

            StunMessage back = new StunMessage();
            back.Parse(bytes);
            Assert.Equal(request.TransactionID, back.TransactionID);
            Assert.True(back.ChangeRequest.ChangeIP);
            Assert.False(back.ChangeRequest.ChangePort);
            Assert.Null(back.MappedAddress);
        }

        [Fact]
        public void Stun_xor_mapped_address_is_used_when_no_mapped_address_comes()
        {
            byte[] id = Guid.NewGuid().ToByteArray();
            byte[] ip = { 203, 0, 113, 7 };
            int port = 40000;
            byte[] xor = Address(0x0020, new byte[] { (byte)(ip[0] ^ id[0]), (byte)(ip[1] ^ id[1]), (byte)(ip[2] ^ id[2]), (byte)(ip[3] ^ id[3]) },
                port ^ ((id[0] << 8) | id[1]));

            StunMessage message = new StunMessage();
            message.Parse(BindingResponse(id, xor));

            Assert.Equal(new IPEndPoint(new IPAddress(ip), port), message.MappedAddress);
        }

        [Fact]
        public void Stun_error_response_carries_code_and_reason()
        {
            byte[] id = Guid.NewGuid().ToByteArray();
            byte[] error = { 0x00, 0x09, 0x00, 0x0B, 0, 0, 4, 20, (byte)'U', (byte)'n', (byte)'k', (byte)'n', (byte)'o', (byte)'w', (byte)'n', 0 };
            byte[] msg = BindingResponse(id, error);
            msg[1] = 0x11;

            StunMessage message = new StunMessage();
            message.Parse(msg);

            Assert.Equal(StunMessageType.BindingErrorResponse, message.Type);
            Assert.Equal(420, message.ErrorCode.Code);
            Assert.Equal("Unknown", message.ErrorCode.ReasonText);
        }

        [Fact]
        public void Stun_parse_rejects_short_cut_and_foreign_data()
        {
            Assert.Throws<ArgumentException>(() => new StunMessage().Parse(new byte[10]));

            byte[] cut = BindingResponse(Guid.NewGuid().ToByteArray(), Address(0x0001, new byte[] { 1, 2, 3, 4 }, 5));
            Array.Resize(ref cut, cut.Length - 4);
            Assert.Throws<ArgumentException>(() => new StunMessage().Parse(cut));

            byte[] foreign = new byte[20];
            foreign[0] = 0x47; foreign[1] = 0x45; // "GE" of an HTTP request
            Assert.Throws<ArgumentException>(() => new StunMessage().Parse(foreign));
        }

        [Fact]
        public void History_database_file_is_written_and_read_with_native_sqlite()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            try
            {
                using (DbHelper db = DbHelper.CreateInstance(file, "100001"))
                {
                    db.ExecuteNonQuery("CREATE TABLE [Player] ([Uri] TEXT, [Name] TEXT, [Time] DATETIME)", null);
                    DateTime time = new DateTime(2026, 12, 13, 8, 30, 0);
                    db.ExecuteNonQuery("INSERT INTO [Player] VALUES (@Uri, @Name, @Time)", "sip:1", "O'Neil", time);

                    // one value serves a name that stands twice
                    Assert.Equal(1, db.ExecuteScalar("SELECT COUNT(*) FROM [Player] WHERE [Uri] = @Uri OR [Name] = @Uri", "sip:1"));
                    using (SQLiteDataReader reader = db.ExecuteReader("SELECT * FROM [Player]", null))
                    {
                        Assert.True(reader.Read());
                        Assert.Equal("O'Neil", reader["Name"]);
                        Assert.Equal(time, (DateTime)reader["Time"]);
                    }
                    Assert.Contains("Player", db.Objects);

                    db.JoinTransaction();
                    db.ExecuteNonQuery("DELETE FROM [Player]", null);
                    db.RollbackTransaction();
                    Assert.Equal(1, db.ExecuteScalar("SELECT COUNT(*) FROM [Player]", null));
                    Assert.Throws<ArgumentException>(() => db.ExecuteScalar("SELECT @A, @B", 1));
                }
                Assert.True(File.Exists(file));

                File.WriteAllText(file, new string('x', 4096));
                Assert.Null(DbHelper.CreateInstance(file, "100001"));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
