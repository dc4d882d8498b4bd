/*
 * Splits a string into a list of plain-text runs and emoticon keys, and counts the emoticons it
 * finds. ParseString repeatedly asks the four-argument InnerPeekEmoticon for the next emoticon at
 * or after its offset. That method slides a start position forward and calls the three-argument
 * overload, which tries the keys from ZenmevioEmoticons.Instance.SortedKeys in order and returns
 * the first match. Characters are matched by InnerCompareCharIgnoreCaseAndHangul, which maps
 * full-width input characters to their half-width counterparts by table position and then compares
 * in lowercase. EmoticonKeysComparer orders keys by length, longest first, and no emoticons are
 * found while EnvHelper.DynamicGifCtlRegistered is false.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Resource
{
    public class EmoticonParser
    {

        /// <summary>
        /// Each character here maps to the character at the same index in Table_HalfAngle, so both
        /// tables must keep the same length and order.
        /// </summary>
        private const string Table_FullAngle = "\uff41\uff42\uff43\uff44\uff45\uff46\uff47\uff48\uff49\uff4a\uff4b\uff4c\uff4d\uff4e\uff4f\uff50\uff51\uff52\uff53\uff54\uff55\uff56\uff57\uff58\uff59\uff5a" +
                                              "\uff21\uff22\uff23\uff24\uff25\uff26\uff27\uff28\uff29\uff2a\uff2b\uff2c\uff2d\uff2e\uff2f\uff30\uff31\uff32\uff33\uff34\uff35\uff36\uff37\uff38\uff39\uff3a" +
                                              "\uff5e" +
                                              "\uff01\uff20\uff03\uff04\uff05\ufe3f\uff06\uff0a\uff08\uff09" +
                                              "\uff3f" +
                                              "\uff0d" +
                                              "\uff0b" +
                                              "\uff5c" +
                                              "\uff3c" +
                                              "\uff5b\uff5d" +
                                              "\uff3b\uff3d" +
                                              "\uff1a" +
                                              "\uff02" +
                                              "\uff1b" +
                                              "\uff07" +
                                              "\uff1c\uff1e" +
                                              "\uff0c\uff0e" +
                                              "\uff1f" +
                                              "\uff0f"+
                                              "\uff10\uff11\uff12\uff13\uff14\uff15\uff16\uff17\uff18\uff19";

        /// <summary>
        /// InnerCompareCharIgnoreCaseAndHangul indexes this table with a position found in
        /// Table_FullAngle, so a shorter table here would make that lookup throw.
        /// </summary>
        private const string Table_HalfAngle = "abcdefghijklmnopqrstuvwxyz" +
                                              "ABCDEFGHIJKLMNOPQRSTUVWXYZ" +
                                              "~" +
                                              "!@#$%^&*()" +
                                              "_" +
                                              "-" +
                                              "+" +
                                              "|" +
                                              "\\" +
                                              "{}" +
                                              "[]" +
                                              ":" +
                                              "\"" +
                                              ";" +
                                              "'" +
                                              "<>" +
                                              ",." +
                                              "?" +
                                              "/" +
                                              "0123456789";

        /// <summary>
        /// This overload runs the same parse and discards the emoticon count.
        /// </summary>
        public static List<string> ParseString(string strInput)
        {
            int dummy = 0;
            
            return ParseString(strInput, out dummy);
        }
       
        /// <summary>
        /// Parse string to parts, each of them is an emoticon or plain text.
        /// </summary>
        /// <param name="strInput">text to parse</param>
        /// <param name="emoticonCount">emoticon count</param>
        /// <returns>parts which are emoticons or plain text.</returns>
        public static List<String> ParseString(string strInput, out int emoticonCount)
        {
            emoticonCount = 0;
            List<String> parts = new List<string>();
            int searchOffset = 0;
            int emoticonStart = 0, emoticonEnd = 0;

            string emoticon;
            // Each call searches from searchOffset onward and returns the matched key, with the
            // match start and exclusive end in strInput.
            while ((emoticon = InnerPeekEmoticon(strInput, searchOffset, out emoticonStart, out emoticonEnd)) != null)
            {
                // Text between the previous match and this one becomes its own part, and
                // back-to-back emoticons add no empty part.
                if (emoticonStart > searchOffset)
                {
                    parts.Add(strInput.Substring(searchOffset, emoticonStart - searchOffset));
                }
                // The dictionary key is added rather than the input slice, so this part can differ
                // in case or width from the typed text.
                parts.Add(emoticon);
                emoticonCount++;

                // Resuming at the match end keeps matches from overlapping. For example, input
                // "ab:)c" with key ":)" gives the parts "ab", ":)", "c" and a count of 1.
                searchOffset = emoticonEnd;
            }
           
            // Text after the last match becomes the final part, and so does the whole input when
            // nothing matched. An empty input gives an empty list.
            if (searchOffset < strInput.Length)
            {
                parts.Add(strInput.Substring(searchOffset)); 
            }

            return parts;
        }

        /// <summary>
        /// 比较两个字符（忽略大小写，忽略半角全角）
        /// 如果一致，返回true，如果不一致，返回false
        /// </summary>
        /// <param name="chBase">用于比较的基准字符（一般为字典中的词条）</param>
        /// <param name="chVar">被比较的可变量（一般为输入的字符串）</param>
        private static bool InnerCompareCharIgnoreCaseAndHangul(char chBase, char chVar)
        {
            // Only chVar is mapped, so a full-width character inside a dictionary key can only
            // match that same full-width character, apart from case folding.
            int pos = Table_FullAngle.IndexOf(chVar);
            if (pos >= 0)
            {
                chVar = Table_HalfAngle[pos];
            }

            return Char.ToLower(chBase) == Char.ToLower(chVar);
        }

        /// <summary>
        /// 用于判断从input字符串的offset位置开始的子串，是否为一个emoticon
        /// </summary>
        private static bool InnerCompareEmoticonString(string emoticon, string input, int offset)
        {
            for (int j = 0; j < emoticon.Length; j++)
            {
                int k = offset + j;
                // When the key runs past the end of the input, it cannot match at this offset.
                if( k >= input.Length )
                {
                    return false;
                }

                if (! InnerCompareCharIgnoreCaseAndHangul(emoticon[j], input[k]) )
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 判断input中offset位置是否以emoticon开头。
        /// </summary>
        private static string InnerPeekEmoticon(string input, int offset, out int end)
        {
            string[] sortedEmoticons = ZenmevioEmoticons.Instance.SortedKeys;
            end = 0;

            if (sortedEmoticons == null || sortedEmoticons.Length == 0 || String.IsNullOrEmpty(input))
            {
                return null;
            }

            // The first matching key wins, so key order decides between overlapping keys. With the
            // longest-first order from EmoticonKeysComparer, a longer key such as ":-)" is chosen
            // over its prefix ":-".
            for (int i = 0; i < sortedEmoticons.Length; i++)
            {
                if (InnerCompareEmoticonString(sortedEmoticons[i], input, offset))
                {
                    // end is exclusive, one past the last matched character.
                    end = offset + sortedEmoticons[i].Length;
                    return sortedEmoticons[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Advances start one character at a time until a key matches there, so the cost grows with
        /// input length times key count times key length.
        /// </summary>
        private static string InnerPeekEmoticon(string strInput, int offset, out int start, out int end)
        {
            // 如果DynamicGif不可用，useless
            if (!EnvHelper.DynamicGifCtlRegistered)
            {
                // When the guard fails, the caller gets null and keeps the whole remaining text as
                // plain text.
                start = end = 0;
                return null;
            }

            start = offset;
            end = 0;

            while (start < strInput.Length)
            {
                string emoticon = InnerPeekEmoticon(strInput, start, out end);
                if (!String.IsNullOrEmpty(emoticon))
                {
                    return emoticon;
                }
                start++;
            }

            // No key matched at any remaining position, and start is left at strInput.Length.
            return null;
        }
    }

    #region EmoticonKeysComparer IComparer<string>接口
    /// <summary>
    /// 表情的key值比较器，用于对key排序
    /// </summary>
    class EmoticonKeysComparer : IComparer<string>
    {
        /// <summary>
        /// Only length is compared, and longer strings sort first. Equal lengths return 0, so the
        /// relative order of same-length keys after sorting is not fixed.
        /// </summary>
        public int Compare(string x, string y)
        {
            if (x.Length == y.Length)
            {
                return 0;
            }
            if (x.Length > y.Length)
            {
                return -1; //小，表示靠前
            }
            else return 1; //大，表示靠后
        }
    }
    #endregion
}
