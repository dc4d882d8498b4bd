using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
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
    /// (GB2312 level 1, whose codes run in pinyin order) is spelled from the code ranges of the
    /// syllables (the embedded SpellTable.txt: the first GB2312 code of each syllable, in code
    /// order); Full gives the whole syllable, Abbreviated its first letter. Other characters
    /// have no spelling. Letters and digits are kept (in lower case), other characters dropped.
    /// </summary>
    /// <remarks>
    /// SpellTable.txt was derived from Debian's unicode-data (Unihan_Readings.txt, kMandarin,
    /// tones dropped, ü as v): each level 1 character takes its kMandarin reading, and the few
    /// polyphones that GB2312 places by another reading take the one of their Unihan readings
    /// (kHanyuPinyin, kXHC1983, kTGHZ2013) that their place gives them.
    /// </remarks>
    public static class SpellHelper
    {
        // GB2312 level 1 ends before this code.
        private const int Level1End = 0xD7FA;

        private static int[] _starts;
        private static string[] _spells;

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
                string spell = GetSpell(c);
                if (spell != null)
                {
                    sb.Append(options == SpellOptions.Full ? spell : spell.Substring(0, 1));
                }
            }
            return sb.ToString();
        }

        private static string GetSpell(char c)
        {
            byte[] bytes;
            try
            {
                bytes = GB2312.GetBytes(new char[] { c });
            }
            catch (Exception)
            {
                return null;
            }
            if (bytes.Length != 2)
            {
                return null;
            }
            int code = bytes[0] * 256 + bytes[1];
            LoadTable();
            if (code < _starts[0] || code >= Level1End)
            {
                return null;
            }
            int i = Array.BinarySearch(_starts, code);
            return _spells[i >= 0 ? i : ~i - 1];
        }

        private static void LoadTable()
        {
            if (_starts != null)
            {
                return;
            }
            List<int> starts = new List<int>();
            List<string> spells = new List<string>();
            using (StreamReader reader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("Zenmevio.Utils.SpellTable.txt")))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] parts = line.Split(' ');
                    starts.Add(int.Parse(parts[0], NumberStyles.HexNumber));
                    spells.Add(parts[1]);
                }
            }
            _spells = spells.ToArray();
            _starts = starts.ToArray();
        }
    }
}
