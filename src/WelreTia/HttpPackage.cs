/*
 * Plain holder of a socket, a byte array and a string, named for an HTTP packet; nothing here
 * reads or parses them, and setting one property leaves the others as they were.
 */
using System.Net.Sockets;

namespace WelreTia
{
    public class HttpPackage
    {
        public HttpPackage()
        {
        }

        private Socket _senderSocket;

        public Socket SenderSocket
        {
            get { return _senderSocket; }
            set { _senderSocket = value; }
        }
        private byte[] _httpBinData;
        /// <summary>
        ///  包中二进制数据
        /// </summary>
        public byte[] HttpBinData
        {
            get { return _httpBinData; }
            set { _httpBinData = value; }
        }
        private string httpContent;
        /// <summary>
        ///  包中的文本数据
        /// </summary>
        public string HttpContent
        {
            get
            {
                return httpContent;
            }
            set
            {
                httpContent = value;
            }
        }
    }
}
