using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace WelreTia
{
    /// <summary>
    /// Splits text into its plain pieces and its links, in order: a string for each piece of plain
    /// text and a rich_string_link for each link, as rich_string draws them. Emoticons are not
    /// looked for.
    /// </summary>
    public static class LinkParser
    {
        public static List<object> ParseString(string text)
        {
            List<object> parts = new List<object>();
            if (string.IsNullOrEmpty(text))
            {
                return parts;
            }

            int last = 0;
            foreach (Match m in EmoticonParser.AllProtocolRegexMatch(text))
            {
                if (m.Index > last)
                {
                    parts.Add(text.Substring(last, m.Index - last));
                }
                parts.Add(new rich_string_link(m.Value));
                last = m.Index + m.Length;
            }
            if (last < text.Length)
            {
                parts.Add(text.Substring(last));
            }
            return parts;
        }
    }
}
