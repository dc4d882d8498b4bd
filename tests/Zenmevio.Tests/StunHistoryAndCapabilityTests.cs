/*
 * Tests the STUN message codec and client, the SQLite-backed history and file-receipt stores,
 * capability masks, blog tip XML, the system record and custom emoticon XML, each on its own. STUN
 * messages are built byte by byte with BindingResponse and Address, which lay out the 20-byte
 * header and 12-byte IPv4 address attributes, and are then fed to StunMessage.Parse. The same
 * helpers let LocalStunServer answer real binding requests over loopback UDP for StunClient.
 * Database tests write to a temporary file named by a new GUID, reopen it to show that the data
 * outlives the object, and delete it in finally. Each test creates everything it uses and shares
 * no state with the others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using WelreTia;
using WelreTia.Blog;
using WelreTia.Caps;
using WelreTia.CustomEmotion;
using WelreTia.DataBase;
using WelreTia.History;
using WelreTia.P2P;
using WelreTia.P2P.ICE;
using WelreTia.SOLDETIA;
using Zenmevio.Client.Data;
using WelreTia.P2P.ICE.Message;
using Xunit;

namespace Zenmevio.Tests
{
    public class StunHistoryAndCapabilityTests
    {
        // a STUN binding response as a server sends it: header, MAPPED-ADDRESS, CHANGED-ADDRESS
        private static byte[] BindingResponse(byte[] transactionId, params byte[][] attributes)
        {
            // The header's length field counts only attribute bytes, not the 20-byte header: two
            // address attributes give 24, in a message of 44 bytes.
            int length = 0;
            foreach (byte[] a in attributes) length += a.Length;
            byte[] msg = new byte[20 + length];
            // Type 0x0101 is a Binding Response. The length goes big-endian into bytes 2 and 3,
            // and the 16-byte transaction id follows from byte 4.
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

        /// <summary>
        /// Builds an IPv4 address attribute of 12 bytes: type, length 8, a zero byte, family 1,
        /// then port and address in network order. For example, port 40000 becomes 0x9C, 0x40.
        /// </summary>
        private static byte[] Address(int type, byte[] ip, int port)
        {
            return new byte[] { 0, (byte)type, 0, 8, 0, 1, (byte)(port >> 8), (byte)port, ip[0], ip[1], ip[2], ip[3] };
        }

        [Fact]
        public void Stun_binding_response_gives_the_mapped_and_changed_addresses()
        {
            byte[] id = Guid.NewGuid().ToByteArray();
            // The response sits at the start of a zeroed 512-byte buffer, as if received into one;
            // Parse is expected to take the length from the header and ignore the trailing zeros.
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

            // 28 bytes is the 20-byte header (type 0x0001, Binding Request, length 8) plus one
            // CHANGE-REQUEST attribute of type 3 and length 4, whose value 4 is the change-IP
            // flag.
            Assert.Equal(28, bytes.Length);
            Assert.Equal(new byte[] { 0x00, 0x01, 0x00, 0x08 }, new[] { bytes[0], bytes[1], bytes[2], bytes[3] });
            Assert.Equal(new byte[] { 0x00, 0x03, 0x00, 0x04, 0, 0, 0, 0x04 }, new ArraySegment<byte>(bytes, 20, 8));

            StunMessage back = new StunMessage();
            back.Parse(bytes);
            // The request's own transaction id comes back, and no MAPPED-ADDRESS was written, so
            // none is read.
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
            // The ERROR-CODE attribute has length 11: four bytes, of which class 4 and number 20
            // give 420, plus the seven letters of the reason. One zero byte pads it to 12, a
            // multiple of four.
            byte[] error = { 0x00, 0x09, 0x00, 0x0B, 0, 0, 4, 20, (byte)'U', (byte)'n', (byte)'k', (byte)'n', (byte)'o', (byte)'w', (byte)'n', 0 };
            byte[] msg = BindingResponse(id, error);
            // Changing the second type byte turns 0x0101 into 0x0111, the error response type.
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
            // Ten bytes cannot hold the 20-byte header.
            Assert.Throws<ArgumentException>(() => new StunMessage().Parse(new byte[10]));

            byte[] cut = BindingResponse(Guid.NewGuid().ToByteArray(), Address(0x0001, new byte[] { 1, 2, 3, 4 }, 5));
            // Four bytes short, the header still claims 12 attribute bytes while only 8 follow.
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
                    // Values are taken in the order their names first appear. The apostrophe in
                    // O'Neil is stored as it is, because it travels as a parameter value, not
                    // inside the SQL text.
                    db.ExecuteNonQuery("INSERT INTO [Player] VALUES (@Uri, @Name, @Time)", "sip:1", "O'Neil", time);

                    // one value serves a name that stands twice
                    Assert.Equal(1, db.ExecuteScalar("SELECT COUNT(*) FROM [Player] WHERE [Uri] = @Uri OR [Name] = @Uri", "sip:1"));
                    using (SQLiteDataReader reader = db.ExecuteReader("SELECT * FROM [Player]", null))
                    {
                        Assert.True(reader.Read());
                        Assert.Equal("O'Neil", reader["Name"]);
                        // The DATETIME column reads back as the same DateTime.
                        Assert.Equal(time, (DateTime)reader["Time"]);
                    }
                    Assert.Contains("Player", db.Objects);

                    // Inside the joined transaction the delete is rolled back, so the one row is
                    // still there.
                    db.JoinTransaction();
                    db.ExecuteNonQuery("DELETE FROM [Player]", null);
                    db.RollbackTransaction();
                    Assert.Equal(1, db.ExecuteScalar("SELECT COUNT(*) FROM [Player]", null));
                    // Two parameter names with only one value is refused with ArgumentException.
                    Assert.Throws<ArgumentException>(() => db.ExecuteScalar("SELECT @A, @B", 1));
                }
                Assert.True(File.Exists(file));

                // the program's paths are Windows paths; the file lands where they point
                string dir = Path.GetDirectoryName(file);
                // Built with a backslash on any platform; the check below expects the file where
                // Path.Combine puts it.
                string windowsPath = dir + "\\" + Path.GetFileName(file) + "-win.db";
                using (DbHelper db = DbHelper.CreateInstance(windowsPath, null))
                {
                    Assert.NotNull(db);
                }
                Assert.True(File.Exists(Path.Combine(dir, Path.GetFileName(file) + "-win.db")));
                File.Delete(Path.Combine(dir, Path.GetFileName(file) + "-win.db"));

                // Overwriting the file with 4096 'x' characters makes it unreadable as a database,
                // and CreateInstance then returns null instead of throwing.
                File.WriteAllText(file, new string('x', 4096));
                Assert.Null(DbHelper.CreateInstance(file, "100001"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Adds nothing; the tests use it as the TransFileInfo they store.
        /// </summary>
        private class ReceivedFile : TransFileInfo
        {
        }

        [Fact]
        public void Interrupted_file_receipt_is_found_again_with_its_progress()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            try
            {
                string id;
                // The store is disposed and a second one opened on the same file, so what the
                // second finds was read back from disk.
                using (TransportManager store = new TransportManager(file))
                {
                    ReceivedFile first = new ReceivedFile { SourceSID = 100001, SourceFileName = "a.zip", FileSize = 5000, First100MMd5 = "0123", LocalFilePath = "/tmp/a.zip" };
                    // False means no earlier receipt matched and a new one was recorded; its Id is
                    // kept for the checks below.
                    Assert.False(store.GetFileInfo(first));
                    id = first.Id;
                    Assert.True(store.UpdateCompletedSize(id, 2048));
                    Assert.True(store.UpdateLocalFilePath(id, "/tmp/b.zip"));
                }
                using (TransportManager store = new TransportManager(file))
                {
                    // Matched without a LocalFilePath; the store fills in Id, progress 2048 and
                    // the updated path. A different First100MMd5 below makes a new receipt
                    // instead.
                    ReceivedFile again = new ReceivedFile { SourceSID = 100001, SourceFileName = "a.zip", FileSize = 5000, First100MMd5 = "0123" };
                    Assert.True(store.GetFileInfo(again));
                    Assert.Equal(id, again.Id);
                    Assert.Equal(2048, again.CompletedSize);
                    Assert.Equal("/tmp/b.zip", again.LocalFilePath);

                    // another file of the same name (other content) is a new receipt
                    ReceivedFile other = new ReceivedFile { SourceSID = 100001, SourceFileName = "a.zip", FileSize = 5000, First100MMd5 = "4567" };
                    Assert.False(store.GetFileInfo(other));
                    Assert.NotEqual(id, other.Id);

                    // Once the receipt is deleted, an update for that Id returns false.
                    Assert.True(store.DeleteCompletedFile(id));
                    Assert.False(store.UpdateCompletedSize(id, 4096));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void Capability_masks_turn_into_the_flags_features_check()
        {
            CapabilityList caps = new CapabilityList();
            // Masks are hex text: "21" is 0x21, bits 0 and 5 set. "0x1001" is accepted with its
            // prefix and kept without it, as the last check shows.
            caps.BasicCapsMask = "21";
            caps.ContactCapsMask = "0x1001";
            caps.ExtendedCapsMask = "2";

            Assert.True(caps.B_PCClient);
            Assert.True(caps.B_ReceiveSms);
            Assert.False(caps.B_WebClient);
            Assert.True(caps.C_RouteSms);
            Assert.True(caps.C_IM);
            Assert.False(caps.C_ForceSms);
            Assert.True(caps.E_DirectSms);
            Assert.False(caps.E_Vip);
            Assert.Equal("1001", caps.ContactCapsMask);

            // a mask that is not hex throws and leaves the flags as they were
            Assert.Throws<FormatException>(() => caps.BasicCapsMask = "zz");
            Assert.True(caps.B_PCClient);
            // Null clears the mask, so every flag it drives reads false.
            caps.BasicCapsMask = null;
            Assert.False(caps.B_PCClient);
        }

        [Fact]
        public void Carrier_caps_fall_back_to_the_account_wide_list()
        {
            CapabilityList caps = new CapabilityList();
            caps.ContactCapsMask = "1";
            // Carrier names match without regard to case. The carrier's list reads only its own
            // mask, so C_RouteSms is false there, and an unknown carrier gets the account-wide
            // list object itself.
            caps.SetCarrierCaps("CarrierX", "2");

            Assert.True(caps.GetCarrierCaps("carrierx").C_ForceSms);
            Assert.False(caps.GetCarrierCaps("carrierx").C_RouteSms);
            Assert.Same(caps, caps.GetCarrierCaps("other"));
        }

        [Fact]
        public void Friend_blog_tips_are_read_with_their_embedded_photos()
        {
            // State code 1 reads as true. The imgstream is Base64-decoded to bytes, and the second
            // photo item, which has none, is left out.
            string xml = "<friendtips><state code=\"1\"/><result lasttype=\"2\">"
                + "<text><type>post</type><url>http://blog.test/p/1</url><title>Trip</title><summary>Sea and sun</summary></text>"
                + "<version>7</version><photos>"
                + "<item><title>Beach</title><url>http://blog.test/a/1</url><imgstream>" + Convert.ToBase64String(new byte[] { 1, 2, 3 }) + "</imgstream></item>"
                + "<item><title>No picture</title></item>"
                + "</photos></result></friendtips>";

            FriendBlog blog = BlogHelper.ParseFriendBlogFromXml(xml);

            Assert.True(blog.State);
            Assert.Equal(2, blog.LastType);
            Assert.Equal(7, blog.Version);
            Assert.Equal("Trip", blog.Text.Title);
            Assert.Equal("http://blog.test/p/1", blog.Text.Url);
            Assert.Single(blog.Photos);
            Assert.Equal("Beach", blog.Photos[0].Title);
            Assert.Equal(new byte[] { 1, 2, 3 }, blog.Photos[0].ImgStream.ToArray());

            // A root other than friendtips, or text that is not XML, gives null rather than an
            // exception.
            Assert.Null(BlogHelper.ParseFriendBlogFromXml("<usertips/>"));
            Assert.Null(BlogHelper.ParseFriendBlogFromXml("not xml"));
        }

        [Fact]
        public void User_blog_comments_survive_the_cache_round_trip()
        {
            string xml = "<usertips><state code=\"true\"/><result><version>3</version><commentaries>"
                + "<item><type>reply</type><username>Ann</username><summary>Nice &amp; short</summary><url>http://blog.test/c/9</url></item>"
                + "</commentaries></result></usertips>";

            UserBlog blog = BlogHelper.ParseUserBlogFromXml(xml);
            // The parsed blog is written back with UserBlogToXmlString and parsed again; both
            // copies must hold the same values, with '&' unescaped.
            UserBlog cached = BlogHelper.ParseUserBlogFromXml(BlogHelper.UserBlogToXmlString(blog));

            foreach (UserBlog b in new[] { blog, cached })
            {
                Assert.True(b.State);
                Assert.Equal(3, b.Version);
                Assert.Single(b.Commentaries);
                Assert.Equal("Ann", b.Commentaries[0].UserNickName);
                Assert.Equal("Nice & short", b.Commentaries[0].Summary);
                Assert.Equal("http://blog.test/c/9", b.Commentaries[0].Url);
            }
            Assert.Null(BlogHelper.ParseUserBlogFromXml("<friendtips/>"));
        }

        // A STUN server on this machine: it answers each binding request with the address it came
        // from; a request to change address or port is answered from its second socket.
        private sealed class LocalStunServer : IDisposable
        {
            /// <summary>
            /// Two UDP sockets on loopback, with ports picked by the system. _main receives every
            /// request; _other only sends the answers to change requests and is named as
            /// CHANGED-ADDRESS.
            /// </summary>
            private readonly Socket _main = Bound();
            private readonly Socket _other = Bound();
            private readonly Thread _thread;
            /// <summary>
            /// Volatile because Dispose sets it on a different thread from the serving loop.
            /// </summary>
            private volatile bool _stopped;

            public LocalStunServer()
            {
                _thread = new Thread(Serve) { IsBackground = true };
                _thread.Start();
            }

            public int Port { get { return ((IPEndPoint)_main.LocalEndPoint).Port; } }

            private static Socket Bound()
            {
                Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                s.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                return s;
            }

            private void Serve()
            {
                byte[] buffer = new byte[512];
                while (!_stopped)
                {
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    int n;
                    try
                    {
                        // Poll waits at most 100000 microseconds, so the loop checks _stopped ten
                        // times a second instead of blocking in ReceiveFrom.
                        if (!_main.Poll(100000, SelectMode.SelectRead)) continue;
                        n = _main.ReceiveFrom(buffer, ref from);
                    }
                    catch (ObjectDisposedException) { return; }
                    catch (SocketException) { continue; }
                    // A change request is recognised only as the first attribute: byte 21 is the
                    // low byte of its type (3), and byte 27 is the last value byte, where 0x04
                    // asks for another IP and 0x02 for another port.
                    bool change = n >= 28 && buffer[21] == 0x03 && (buffer[27] & 0x06) != 0;
                    byte[] id = new byte[16];
                    Buffer.BlockCopy(buffer, 4, id, 0, 16);
                    IPEndPoint client = (IPEndPoint)from;
                    IPEndPoint changed = (IPEndPoint)_other.LocalEndPoint;
                    // MAPPED-ADDRESS is where the request came from, so on loopback it equals the
                    // client's own endpoint; CHANGED-ADDRESS names _other.
                    byte[] response = BindingResponse(id,
                        Address(0x0001, client.Address.GetAddressBytes(), client.Port),
                        Address(0x0005, changed.Address.GetAddressBytes(), changed.Port));
                    (change ? _other : _main).SendTo(response, client);
                }
            }

            /// <summary>
            /// Stops the loop, waits up to two seconds for it, then closes both sockets; if a
            /// receive is interrupted by the close, the thread ends through
            /// ObjectDisposedException.
            /// </summary>
            public void Dispose()
            {
                _stopped = true;
                _thread.Join(2000);
                _main.Close();
                _other.Close();
            }
        }

        [Fact]
        public void Public_endpoint_is_asked_of_the_stun_server()
        {
            using (LocalStunServer server = new LocalStunServer())
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));

                // With no NAT between loopback sockets, the mapped endpoint is the socket's own.
                IPEndPoint mapped = StunClient.GetPublicEndpoint(socket, "127.0.0.1", server.Port);

                Assert.Equal(socket.LocalEndPoint, mapped);
            }
        }

        [Fact]
        public void Nat_type_query_walks_the_stun_tests()
        {
            using (LocalStunServer server = new LocalStunServer())
            {
                // Runs off the test thread, so a query that never ends fails after ten seconds
                // instead of hanging the test.
                Task<StunResult> query = Task.Run(() => StunClient.Query("127.0.0.1", server.Port));

                Assert.True(query.Wait(10000));
                // the server answered the change request, so any host may reach this port
                Assert.Equal(StunNetType.FullCone, query.Result.NetType);
                Assert.Equal(IPAddress.Loopback, query.Result.PublicEndPoint.Address);
                Assert.Equal(query.Result.LocalEndPoint.Port, query.Result.PublicEndPoint.Port);
            }
        }

        [Fact]
        public void No_public_endpoint_without_an_answer()
        {
            using (Socket silent = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
            {
                silent.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                socket.Bind(new IPEndPoint(IPAddress.Loopback, 0));

                // The silent socket is bound but never reads, so no answer comes and the call
                // returns null. A null server name throws ArgumentNullException.
                Assert.Null(StunClient.GetPublicEndpoint(socket, "127.0.0.1", ((IPEndPoint)silent.LocalEndPoint).Port));
                Assert.Throws<ArgumentNullException>(() => StunClient.GetPublicEndpoint(socket, null, 3478));
            }
        }

        [Fact]
        public void System_record_is_one_element_with_the_machine_details()
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // ToString gives a single XML element, SysInfo, with the OS version string and a CPU
            // text that starts with the processor count and a space.
            doc.LoadXml(new SysInfo().ToString());

            Assert.Equal("SysInfo", doc.DocumentElement.Name);
            Assert.Equal(Environment.OSVersion.VersionString, doc.DocumentElement.GetAttribute("OS"));
            Assert.StartsWith(Environment.ProcessorCount + " ", doc.DocumentElement.GetAttribute("CPU"));
        }

        /// <summary>
        /// Time is set after construction, so messages sit at known minutes.
        /// </summary>
        private static InstantMessage Im(string id, Player from, Player to, DateTime time, string body)
        {
            InstantMessage m = new InstantMessage(id, from, body, MessageType.IM, to);
            m.Time = time;
            return m;
        }

        [Fact]
        public void History_is_stored_and_paged_from_the_newest_end()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dat");
            Player me = new Player("me", "Me", PlayerType.User);
            Player bob = new Player("bob", "Bob", PlayerType.Contact);
            DateTime start = new DateTime(2026, 1, 1, 10, 0, 0);
            try
            {
                using (HistoryManager history = new HistoryManager(null, file, "100001"))
                {
                    // The 45 messages alternate, one minute apart: even i go from me to bob, odd i
                    // from bob to me. Message 8 carries the '50%_off' text searched for below.
                    for (int i = 0; i < 45; i++)
                    {
                        Assert.True(history.SaveMessage(i % 2 == 0
                            ? Im("m" + i, me, new Player("bob", "Bob", PlayerType.Contact, MessageStatus.Successed), start.AddMinutes(i), "hello " + i + (i == 8 ? " 50%_off" : ""))
                            : Im("m" + i, bob, new Player("me", "Me", PlayerType.User, MessageStatus.Successed), start.AddMinutes(i), "hello " + i)));
                    }
                    // An ID already stored, m3, is refused.
                    Assert.False(history.SaveMessage(Im("m3", bob, me, start, "again")));

                    int count;
                    // Pages of 20 are counted from the newest end, each in time order: page 0
                    // holds 25 to 44, page 1 holds 5 to 24, and page 2 the last five, 0 to 4.
                    // Count is all 45.
                    IList<InstantMessage> newest = history.LoadMessages<InstantMessage>(bob, MessageType.All, 0, out count);
                    Assert.Equal(45, count);
                    Assert.Equal(20, newest.Count);
                    Assert.Equal("hello 25", newest[0].Body);
                    Assert.Equal("hello 44", newest[19].Body);
                    Assert.Equal(start.AddMinutes(25), newest[0].Time);

                    IList<InstantMessage> oldest = history.LoadMessages<InstantMessage>(bob, MessageType.All, 2, out count);
                    Assert.Equal(5, oldest.Count);
                    Assert.Equal("hello 0", oldest[0].Body);
                    // Message 0 went from me to bob, so bob is its receiver.
                    Assert.Equal("bob", oldest[0].Receivers[0].InternalID);

                    // '%' and '_' are searched for as they are
                    IList<InstantMessage> found = history.SearchMessages<InstantMessage>(MessageType.All, "50%_", 0, out count);
                    Assert.Equal(1, count);
                    Assert.Equal("m8", found[0].ID);

                    Player selected;
                    int page;
                    // Message 1 is located in bob's conversation on page 2, where the paging above
                    // puts it.
                    history.LoadMessages<InstantMessage>(oldest[1], out selected, out page, out count);
                    Assert.Equal("bob", selected.InternalID);
                    Assert.Equal(2, page);

                    // Recent messages come newest first, unlike pages.
                    Assert.Equal(new[] { "hello 44", "hello 43" }, history.LoadRecentMessages<InstantMessage>(bob, 2).Select(m => m.Body));
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void Exported_history_file_is_read_and_pruned_through_DbManager()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dat");
            Player me = new Player("me", "Me", PlayerType.User);
            Player bob = new Player("bob", "Bob", PlayerType.Contact);
            Player ann = new Player("ann", "Ann", PlayerType.Contact);
            try
            {
                using (HistoryManager history = new HistoryManager(null, file, "100001"))
                {
                    history.SaveMessage(Im("b1", bob, me, new DateTime(2026, 1, 1), "from bob"));
                    history.SaveMessage(Im("a1", me, ann, new DateTime(2026, 1, 2), "to ann"));
                }

                DbManager db = new DbManager(null);
                // Opened with the same 100001 that HistoryManager was given when the file was
                // written.
                Assert.True(db.Open(file, "100001"));
                Assert.True(db.CheckDB());
                // Messages load in time order, bob's first.
                Assert.Equal(new[] { "b1", "a1" }, db.LoadMessages<InstantMessage>().Select(m => m.ID));

                // keep only bob's history, as an export for bob does
                Assert.True(db.DeleteMessage(new List<Player> { bob }));
                Assert.Equal(new[] { "b1" }, db.LoadMessages<InstantMessage>().Select(m => m.ID));
                // Ann's message is gone, and so is ann as a player.
                Assert.False(db.ExistPlayer("ann"));
                Assert.True(db.DeleteMessage("b1"));
                Assert.Empty(db.LoadMessages<InstantMessage>());
                db.Close();

                // The same 4096-character overwrite makes Open return false.
                File.WriteAllText(file, new string('x', 4096));
                Assert.False(db.Open(file, "100001"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void Stored_custom_emoticon_is_read_and_sent_with_name_and_id_only()
        {
            string stored = "<object type=\"CE\" id=\"9f3ab2\" name=\"smile\" shortcut=\"/s\" animated=\"1\" clicks=\"3\" "
                + "expiredate=\"2026-12-31 08:00:00\">/s</object>";

            // FromXml turns the id to upper case, reads animated 1 as true and parses the expiry
            // text as a DateTime.
            CustomEmotion emoticon = CustomEmotion.FromXml(stored);

            Assert.Equal("9F3AB2", emoticon.Id);
            Assert.Equal("smile", emoticon.Name);
            Assert.Equal("/s", emoticon.ShortCut);
            Assert.True(emoticon.Animated);
            Assert.Equal(3, emoticon.Clicks);
            Assert.Equal(new DateTime(2026, 12, 31, 8, 0, 0), emoticon.ExpireDate);

            System.Xml.XmlDocument sent = new System.Xml.XmlDocument();
            // The message form writes ID in lower case and NAME, leaves CLICKS out, and keeps the
            // shortcut as the element text.
            sent.LoadXml(emoticon.ToMessageXML());
            Assert.Equal("9f3ab2", sent.DocumentElement.GetAttribute("ID"));
            Assert.Equal("smile", sent.DocumentElement.GetAttribute("NAME"));
            Assert.Equal("", sent.DocumentElement.GetAttribute("CLICKS"));
            Assert.Equal("/s", sent.DocumentElement.InnerText);

            // ToXML keeps the full record, so the shortcut and clicks come back.
            CustomEmotion again = CustomEmotion.FromXml(emoticon.ToXML());
            Assert.Equal(emoticon.ShortCut, again.ShortCut);
            Assert.Equal(3, again.Clicks);
        }
    }
}
