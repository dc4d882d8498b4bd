using System;
using System.Text;

namespace Zenmevio.Utils
{
    public enum SpellOptions
    {
        /// <summary>
        /// The whole spelling of each character.
        /// </summary>
        Full,
        /// <summary>
        /// The first letter of each character's spelling.
        /// </summary>
        Abbreviated
    }

    /// <summary>
    /// The spelling (pinyin) of names, by which contacts are found. A common Chinese character
    /// (GB2312 level 1, whose codes run in pinyin order) is spelled by the first letter of its
    /// pinyin, found from the code ranges of the letters; the program holds no table of whole
    /// spellings, so Full spells it the same way. Letters and digits are kept (in lower case),
    /// other characters dropped.
    /// </summary>
    public static class SpellHelper
    {
        // The first GB2312 code of each initial letter, and the end of level 1.
        private static readonly int[] _starts = { 0xB0A1, 0xB0C5, 0xB2C1, 0xB4EE, 0xB6EA, 0xB7A2, 0xB8C1, 0xB9FE, 0xBBF7, 0xBFA6, 0xC0AC, 0xC2E8, 0xC4C3, 0xC5B6, 0xC5BE, 0xC6DA, 0xC8BB, 0xC8F6, 0xCBFA, 0xCDDA, 0xCEF4, 0xD1B9, 0xD4D1, 0xD7FA };
        private const string Initials = "abcdefghjklmnopqrstwxyz";

        private static Encoding _gb2312;

        private static Encoding GB2312
        {
            get
            {
                if (_gb2312 == null)
                {
                    _gb2312 = Encoding.GetEncoding("GB2312");
                }
                return _gb2312;
            }
        }

        public static string MakeSpellCode(string text, SpellOptions options)
        {
            if (string.IsNullOrEmpty(text))
            {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder(text.Length);
            foreach (char c in text)
            {
                if (c < 0x80)
                {
                    if (char.IsLetterOrDigit(c))
                    {
                        sb.Append(char.ToLowerInvariant(c));
                    }
                    continue;
                }
                char initial = GetInitial(c);
                if (initial != '\0')
                {
                    sb.Append(initial);
                }
            }
            return sb.ToString();
        }

        private static char GetInitial(char c)
        {
            byte[] bytes;
            try
            {
                bytes = GB2312.GetBytes(new char[] { c });
            }
            catch (Exception)
            {
                return '\0';
            }
            if (bytes.Length != 2)
            {
                return '\0';
            }
            int code = bytes[0] * 256 + bytes[1];
            for (int i = 0; i < Initials.Length; i++)
            {
                if (code >= _starts[i] && code < _starts[i + 1])
                {
                    return Initials[i];
                }
            }
            return '\0';
        }
    }
}
