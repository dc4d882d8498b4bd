using System;
using System.Text;

namespace Zenmevio.Utils
{
    /// <summary>
    /// URL encoding of text put into request addresses and headers, in UTF-8.
    /// </summary>
    public static class HttpWebRequestHelper
    {
        public static string UrlEncode(string text)
        {
            return string.IsNullOrEmpty(text) ? string.Empty : System.Web.HttpUtility.UrlEncode(text, Encoding.UTF8);
        }

        public static string UrlDecode(string text)
        {
            return string.IsNullOrEmpty(text) ? string.Empty : System.Web.HttpUtility.UrlDecode(text, Encoding.UTF8);
        }
    }
}
