using System;
using System.Collections.Generic;
using System.Text;
using Xunit;
using Zenmevio.Base.Sipc;

namespace Zenmevio.Tests
{
    public class SipcTests
    {
        /// <summary>
        /// Feeds data to the parser in slices of pieceSize bytes, so a test can show that message
        /// boundaries do not depend on how the bytes arrive. The handlers are attached before the
        /// first Parse, so every completed message lands in the list in the order it was raised.
        /// </summary>
        static List<SipcMessage> Feed(SipcParser parser, byte[] data, int pieceSize)
        {
            List<SipcMessage> got = new List<SipcMessage>();
            parser.RequestReceived += (s, r) => got.Add(r);
            parser.ResponseReceived += (s, r) => got.Add(r);
            // The last slice is shorter. For example, 10 bytes in pieces of 7 give the slices (0,
            // 7) and (7, 3).
            for (int i = 0; i < data.Length; i += pieceSize)
            {
                parser.Parse(data, i, Math.Min(pieceSize, data.Length - i));
            }
            return got;
        }

        static byte[] Concat(params byte[][] parts)
        {
            List<byte> all = new List<byte>();
            foreach (byte[] p in parts) all.AddRange(p);
            return all.ToArray();
        }

        static SipcRequest MakeRequest(string method, long callId, int cseq, string body)
        {
            SipcRequest req = new SipcRequest(method, "im.example");
            req.AddHeader(new SipcFromHeader("100001"));
            req.AddHeader(new SipcCallIdHeader(callId));
            req.AddHeader(new SipcCSeqHeader(cseq, method));
            req.Body = body;
            return req;
        }

        [Fact]
        public void Request_round_trips_through_the_wire_form()
        {
            // The body holds multibyte characters, so its length in bytes differs from its length
            // in characters.
            SipcRequest req = MakeRequest("S", 7, 1, "<args><contact uri=\"sip:1@im.example\" n=\"好友\"/></args>");
            req.AddHeader(new SipcEventHeader("GetContactInfoV4"));
            req.AddHeader(new SipcSupportedHeader("SaveHistory"));
            req.AddHeader(new SipcSupportedHeader("nudge"));

            byte[] wire = req.ToBinary();
            string text = Encoding.UTF8.GetString(wire);
            // Headers are written in the order they were added, each under its short name.
            Assert.StartsWith("S im.example SIPC/4.0\r\nF: 100001\r\nI: 7\r\nQ: 1 S\r\n", text);
            // L must be the UTF-8 byte count of the body, not its character count.
            Assert.Contains("\r\nL: " + Encoding.UTF8.GetByteCount(req.Body) + "\r\n\r\n<args>", text);

            List<SipcMessage> got = Feed(new SipcParser(), wire, wire.Length);
            SipcRequest back = Assert.IsType<SipcRequest>(Assert.Single(got));
            Assert.Equal("S", back.Method);
            Assert.Equal("im.example", back.Uri);
            Assert.Equal("100001", back.From.Value);
            Assert.Equal(7u, back.CallId.CallId);
            Assert.Equal(1, back.CSeq.Number);
            Assert.Equal("S", back.CSeq.Method);
            Assert.Equal("GetContactInfoV4", back.Event.Value);
            // Two headers under the same name K stay separate and keep their order.
            Assert.Equal(new[] { "SaveHistory", "nudge" }, Array.ConvertAll(back.GetHeaders("K"), h => h.Value));
            Assert.Equal(req.Body, back.Body);
            // Writing the parsed message again must give identical bytes, so parsing keeps both
            // the header order and the body.
            Assert.Equal(wire, back.ToBinary());
        }

        [Fact]
        public void Response_to_a_request_echoes_its_ids_and_round_trips()
        {
            SipcRequest req = MakeRequest("M", 12, 3, "hi");
            req.AddHeader(new SipcToHeader("sip:200002@im.example"));

            SipcResponse resp = new SipcResponse(200, "OK", req);
            Assert.Equal("100001", resp.From.Value);
            Assert.Equal("sip:200002@im.example", resp.To.Value);
            Assert.Equal(12u, resp.CallId.CallId);
            Assert.Equal(new SipcCSeqHeader(3, "M"), resp.CSeq);
            Assert.Null(resp.ContentLength);

            byte[] wire = resp.ToBinary();
            Assert.Equal("SIPC/4.0 200 OK\r\nF: 100001\r\nT: sip:200002@im.example\r\nI: 12\r\nQ: 3 M\r\n\r\n", Encoding.UTF8.GetString(wire));
            SipcResponse back = Assert.IsType<SipcResponse>(Assert.Single(Feed(new SipcParser(), wire, wire.Length)));
            Assert.Equal(200, back.StatusCode);
            Assert.Equal("OK", back.ReasonPhrase);
            // With no L header, Body reads as empty text while BodyBuffer stays null.
            Assert.Equal(string.Empty, back.Body);
            Assert.Null(back.BodyBuffer);
        }

        [Fact]
        public void Stream_with_heartbeats_and_split_bodies_gives_each_message_once_in_order()
        {
            SipcRequest first = MakeRequest("BN", 1, 1, "<events><event type=\"PresenceChanged\"/></events>");
            SipcResponse second = new SipcResponse(401, "Unauthoried", MakeRequest("R", 2, 1, null));
            second.AddHeader(new SipcWWWAuthenticateHeader("Digest algorithm=\"SHA1-sess-v4\",nonce=\"N1\",key=\"K1\",signature=\"S1\""));
            SipcRequest third = MakeRequest("M", 3, 1, "中文消息");
            byte[] crlf = Encoding.ASCII.GetBytes("\r\n");
            // The bare CRLFs before and between messages are heartbeats. The parser must skip them
            // and raise nothing for them.
            byte[] stream = Concat(crlf, first.ToBinary(), crlf, crlf, second.ToBinary(), third.ToBinary());

            // Pieces of 1 and 7 bytes cut through headers and through the multibyte body. The
            // whole stream at once checks several messages in one buffer.
            foreach (int piece in new[] { 1, 7, stream.Length })
            {
                List<SipcMessage> got = Feed(new SipcParser(), stream, piece);
                Assert.Equal(3, got.Count);
                Assert.Equal(first.Body, got[0].Body);
                Assert.Equal(401, ((SipcResponse)got[1]).StatusCode);
                Assert.Equal("K1", got[1].WWWAuthenticate.Key);
                Assert.Equal("N1", got[1].WWWAuthenticate.Nonce);
                Assert.Equal("S1", got[1].WWWAuthenticate.Signature);
                Assert.Equal("中文消息", got[2].Body);
            }
        }

        [Fact]
        public void Message_waits_until_its_whole_body_has_come()
        {
            byte[] wire = MakeRequest("M", 5, 1, "0123456789").ToBinary();
            SipcParser partial = new SipcParser();
            int raised = 0;
            partial.RequestReceived += (s, r) => raised++;
            // The last 3 bytes ("789") are held back, so the body is incomplete and no event may
            // be raised yet.
            partial.Parse(wire, 0, wire.Length - 3);
            Assert.Equal(0, raised);
            Assert.EndsWith("0123456", partial.GetUnderlyContent());
            partial.Parse(wire, wire.Length - 3, 3);
            Assert.Equal(1, raised);
            // Once the message is complete, nothing of it stays buffered.
            Assert.Equal(string.Empty, partial.GetUnderlyContent());
        }

        /// <summary>
        /// The cases are an unknown start line, a header without a colon, a non-numeric status, a
        /// negative length and a non-numeric Q.
        /// </summary>
        [Theory]
        [InlineData("HELLO\r\n\r\n")]
        [InlineData("M im.example SIPC/4.0\r\nno colon here\r\n\r\n")]
        [InlineData("SIPC/4.0 abc OK\r\n\r\n")]
        [InlineData("M im.example SIPC/4.0\r\nL: -4\r\n\r\n")]
        [InlineData("M im.example SIPC/4.0\r\nQ: one M\r\n\r\n")]
        public void Malformed_input_fails_and_keeps_the_bad_content(string bad)
        {
            SipcParser parser = new SipcParser();
            int failed = 0, received = 0;
            parser.MessageParsingFailed += (s, e) => failed++;
            parser.RequestReceived += (s, r) => received++;
            parser.ResponseReceived += (s, r) => received++;
            byte[] data = Encoding.UTF8.GetBytes(bad);
            parser.Parse(data, 0, data.Length);
            Assert.Equal(1, failed);
            Assert.Equal(0, received);
            // The failed text is kept whole as the unconsumed content.
            Assert.Equal(bad, parser.GetUnderlyContent());

            byte[] good = MakeRequest("M", 1, 1, "x").ToBinary();
            // A failure must not block the parser, so a good message sent afterwards is still
            // raised.
            parser.Parse(good, 0, good.Length);
            Assert.Equal(1, received);
        }

        [Fact]
        public void Authorization_keeps_a_received_value_and_builds_a_sent_one()
        {
            // A commas inside the quotes must not split the received value, which is kept
            // verbatim. The method is the first word.
            string cs = "CS address=\"127.0.0.1:9100;127.0.0.1:9101\",credential=\"abc,def\"";
            SipcAuthorizationHeader received = (SipcAuthorizationHeader)SipcHeader.Create("A", cs);
            Assert.Equal(cs, received.Value);
            Assert.Equal("CS", received.Method);

            SipcAuthorizationHeader verify = new SipcAuthorizationHeader("Verify", "picc", "answer");
            verify.Type = "GeneralPic";
            verify.ChID = "42";
            // Parameters are written in a fixed order (algorithm, response, type, chid), each one
            // quoted.
            Assert.Equal("Verify algorithm=\"picc\",response=\"answer\",type=\"GeneralPic\",chid=\"42\"", verify.Value);

            SipcAuthorizationHeader back = new SipcAuthorizationHeader(verify.Value);
            Assert.Equal("Verify", back.Method);
            Assert.Equal("picc", back.Algorithm);
            Assert.Equal("42", back.ChID);
            back.Response = "other";
            // Changing one field after parsing rebuilds the value with the same parameter order.
            Assert.Equal("Verify algorithm=\"picc\",response=\"other\",type=\"GeneralPic\",chid=\"42\"", back.Value);
        }

        [Fact]
        public void Log_helper_gives_the_text_of_a_byte_stream()
        {
            SipcRequest req = MakeRequest("S", 9, 1, "<args/>");
            byte[] wire = req.ToBinary();
            SipcLogHelper log = new SipcLogHelper();
            // The bytes are split at offset 10 across two calls, and the log helper still joins
            // them into the message's text.
            log.Parse(wire, 0, 10);
            log.Parse(wire, 10, wire.Length - 10);
            Assert.Equal(req.ToString(), log.ToString());
            log.Clear();
            Assert.Equal(string.Empty, log.ToString());
        }
    }
}
