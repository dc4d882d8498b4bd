using System;
using System.Net;

namespace Zenmevio.Utils
{
    public static class HttpUtility
    {
        /// <summary>
        /// Turns the character references of HTML text (&amp;lt; &amp;amp; &amp;#39; ...) into
        /// the characters they stand for.
        /// </summary>
        public static string HtmlDecode(string text)
        {
            return string.IsNullOrEmpty(text) ? text : WebUtility.HtmlDecode(text.Replace("&apos;", "'"));
        }
    }
}
