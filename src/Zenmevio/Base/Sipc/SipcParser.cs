/*
 * Turns a TCP byte stream into SIPC request and response objects. Parse appends each read to one
 * MemoryStream, then loops: it skips leading CRLF pairs, finds the empty line that ends the head
 * and parses the head with ParseHead. It then waits for as many body bytes as the L header names
 * and hands each whole message to an event. Leftover bytes stay buffered between calls. Parse,
 * Consume and GetUnderlyContent share that buffer, and nothing locks it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Zenmevio.Base.Sipc
{
    public delegate void SipcRequestReceivedEventHandler(object sender, SipcRequest request);

    public delegate void SipcResponseReceivedEventHandler(object sender, SipcResponse response);

    /// <summary>
    /// Cuts a received byte stream into SIPC messages. Bytes may come in any pieces: a message
    /// split over several reads waits for the rest, and several messages in one read are all
    /// raised, in order. Bare CRLFs between messages (heartbeats) are skipped. A start line or
    /// header line that is not SIPC raises MessageParsingFailed and drops what was buffered.
    /// </summary>
    public class SipcParser
    {
        /// <summary>
        /// CR LF CR LF, the empty line between head and body.
        /// </summary>
        private static readonly byte[] HeaderEnd = new byte[] { 13, 10, 13, 10 };

        private MemoryStream _buffer = new MemoryStream();
        /// <summary>
        /// Set only on failure, and cleared at the start of every Parse call and by Clear, so the
        /// failed text is readable only until more bytes arrive.
        /// </summary>
        private string _failedContent = string.Empty;

        public event SipcRequestReceivedEventHandler RequestReceived;
        public event SipcResponseReceivedEventHandler ResponseReceived;
        public event EventHandler MessageParsingFailed;

        public void Parse(byte[] buffer, int offset, int count)
        {
            _failedContent = string.Empty;
            _buffer.Write(buffer, offset, count);
            while (true)
            {
                byte[] data = _buffer.GetBuffer();
                int length = (int)_buffer.Length;
                int start = 0;
                // Skips heartbeat pairs only at the buffer start; e.g. a buffer of exactly CR LF
                // CR LF moves start to 4, finds no head end, and Consume(4) empties it.
                while (start + 1 < length && data[start] == 13 && data[start + 1] == 10)
                {
                    start += 2;
                }
                int headerEnd = IndexOf(data, start, length, HeaderEnd);
                SipcMessage msg = null;
                int used;
                if (headerEnd < 0)
                {
                    // No complete head yet: drop only the skipped heartbeats and keep the partial
                    // head for the next read.
                    Consume(start);
                    return;
                }
                try
                {
                    string head = Encoding.UTF8.GetString(data, start, headerEnd - start);
                    msg = ParseHead(head);
                    SipcContentLengthHeader len = msg.ContentLength;
                    int bodyLength = len == null ? 0 : len.Length;
                    int bodyStart = headerEnd + HeaderEnd.Length;
                    // Body incomplete: keep the head bytes so the whole message is parsed again,
                    // head included, once more bytes arrive; e.g. L: 10 with 6 body bytes buffered
                    // waits.
                    if (length - bodyStart < bodyLength)
                    {
                        Consume(start);
                        return;
                    }
                    if (bodyLength > 0)
                    {
                        byte[] body = new byte[bodyLength];
                        Buffer.BlockCopy(data, bodyStart, body, 0, bodyLength);
                        msg.SetBody(body);
                    }
                    used = bodyStart + bodyLength;
                }
                catch (Exception)
                {
                    // Captures the whole buffer, including skipped CR LF pairs and any messages
                    // after the bad one, then discards it all so the next read starts fresh.
                    _failedContent = Encoding.UTF8.GetString(data, 0, length);
                    _buffer.SetLength(0);
                    EventHandler failed = MessageParsingFailed;
                    if (failed != null)
                    {
                        failed(this, EventArgs.Empty);
                    }
                    return;
                }
                // Consume runs before Raise, so a handler calling GetUnderlyContent sees only what
                // follows this message; an exception thrown by a handler leaves Parse, since Raise
                // is outside the try.
                Consume(used);
                Raise(msg);
            }
        }

        /// <summary>
        /// What is buffered and not yet a whole message, or, after a failure, the content that
        /// failed.
        /// </summary>
        public string GetUnderlyContent()
        {
            if (_buffer.Length > 0)
            {
                return Encoding.UTF8.GetString(_buffer.GetBuffer(), 0, (int)_buffer.Length);
            }
            return _failedContent;
        }

        /// <summary>
        /// Drops whatever is buffered.
        /// </summary>
        public void Clear()
        {
            _buffer.SetLength(0);
            _failedContent = string.Empty;
        }

        private void Raise(SipcMessage msg)
        {
            // Anything that is not a request is cast to SipcResponse, which holds because
            // ParseHead builds only these two kinds.
            SipcRequest request = msg as SipcRequest;
            if (request != null)
            {
                SipcRequestReceivedEventHandler handler = RequestReceived;
                if (handler != null)
                {
                    handler(this, request);
                }
            }
            else
            {
                SipcResponseReceivedEventHandler handler = ResponseReceived;
                if (handler != null)
                {
                    handler(this, (SipcResponse)msg);
                }
            }
        }

        private void Consume(int count)
        {
            if (count <= 0)
            {
                return;
            }
            int rest = (int)_buffer.Length - count;
            byte[] data = _buffer.GetBuffer();
            // Shifts the unread tail to the front of the stream's own array; Buffer.BlockCopy
            // handles the overlapping ranges.
            Buffer.BlockCopy(data, count, data, 0, rest);
            _buffer.SetLength(rest);
        }

        private static int IndexOf(byte[] data, int start, int end, byte[] pattern)
        {
            for (int i = start; i <= end - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Reads the start line and the headers; throws FormatException when they are not SIPC.
        /// </summary>
        public static SipcMessage ParseHead(string head)
        {
            string[] lines = head.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            // At most three parts, so a reason phrase may contain spaces; e.g. "SIP/2.0 404 Not
            // Found" gives code 404 and reason "Not Found".
            string[] start = lines[0].Split(new char[] { ' ' }, 3);
            SipcMessage msg;
            if (start.Length < 2)
            {
                throw new FormatException("start line: " + lines[0]);
            }
            if (start[0].StartsWith("SIP", StringComparison.Ordinal) && start[0].IndexOf('/') > 0)
            {
                int code;
                if (!int.TryParse(start[1], NumberStyles.None, CultureInfo.InvariantCulture, out code))
                {
                    throw new FormatException("status code: " + lines[0]);
                }
                msg = new SipcResponse(code, start.Length > 2 ? start[2] : string.Empty);
            }
            else
            {
                if (start.Length < 3 || !start[2].StartsWith("SIP", StringComparison.Ordinal))
                {
                    throw new FormatException("request line: " + lines[0]);
                }
                msg = new SipcRequest(start[0], start[1]);
            }
            for (int i = 1; i < lines.Length; i++)
            {
                int colon = lines[i].IndexOf(':');
                // Every line after the start line needs a non-empty name before its first colon,
                // so an empty line inside the head fails; any later colons stay in the value.
                if (colon <= 0)
                {
                    throw new FormatException("header line: " + lines[i]);
                }
                string name = lines[i].Substring(0, colon).Trim();
                string value = lines[i].Substring(colon + 1).Trim();
                msg.AddHeader(SipcHeader.Create(name, value));
            }
            return msg;
        }
    }
}
