using System;
using System.Text;

namespace Zenmevio.Base.Sipc
{
    /// <summary>
    /// Gathers the text of the SIPC messages in a byte stream for the connection log. Bytes that
    /// are not SIPC are logged as they came.
    /// </summary>
    public class SipcLogHelper
    {
        private SipcParser _parser = new SipcParser();
        private StringBuilder _text = new StringBuilder();

        public SipcLogHelper()
        {
            _parser.RequestReceived += delegate(object sender, SipcRequest request) { _text.Append(request.ToString()); };
            _parser.ResponseReceived += delegate(object sender, SipcResponse response) { _text.Append(response.ToString()); };
            _parser.MessageParsingFailed += delegate(object sender, EventArgs e) { _text.Append(_parser.GetUnderlyContent()); _parser.Clear(); };
        }

        public void Parse(byte[] buffer, int offset, int count)
        {
            _parser.Parse(buffer, offset, count);
        }

        public void Clear()
        {
            _text.Length = 0;
            _parser.Clear();
        }

        /// <summary>
        /// The messages read so far, followed by any unfinished rest.
        /// </summary>
        public override string ToString()
        {
            return _text.ToString() + _parser.GetUnderlyContent();
        }
    }
}
