/*
 * Splits chat text into an ordered list of plain string pieces, URLObject entries and emoticon
 * objects. With link support, a regex first cuts the text at URLs, www hosts, mailto addresses,
 * UNC paths and dotted IPv4 addresses. Each gap between links then goes through the emoticon scan.
 * At each position the scan looks for the longest matching shortcut, checking the user's custom
 * emotions before the system emoticons, using a binary search over shortcut arrays. The pieces
 * keep the order of the input.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Client.Resource;
using System.Text.RegularExpressions;
using Zenmevio.Client.Utils;

namespace WelreTia {
    public class EmoticonParser {
        /// <summary>
        /// Public entry that parses links as well as emoticons; the emoticon count is computed but
        /// discarded.
        /// </summary>
        public static List<object> ParseString(User user, string strInput) {
            int emoticonCount = 0;
            return ParseString(user, strInput, out emoticonCount);
        }

        private static List<object> ParseString(User user, string strInput, out int emoticonCount) {
            List<object> objList = new List<object>();
            emoticonCount = 0;

            MatchCollection mc = EmoticonParser.AllProtocolRegexMatch(strInput);
            ProtocolProcess(user, strInput, mc, ref emoticonCount, objList);

            return objList;
        }

        /// <summary>
        /// 冻结超链接解析服务添加接口
        /// </summary>
        /// <param name="strInput">输入的文本</param>
        /// <param name="supportLink">是否启用超链解析标识,调用支持整字超链解析的ParseString需要替换;默认false：不启用超链解析</param>

        public static List<object> ParseString(User user, string strInput, bool supportLink) {
            // When links are not wanted, the whole input goes through the emoticon scan as a
            // single piece, so URL text stays plain text.
            if (supportLink) {
                return ParseString(user, strInput);
            }

            List<object> objList = new List<object>();
            int emoticonCount;

            objList.AddRange(InnerParseString(user, strInput.Substring(0), out emoticonCount));
            return objList;
        }

        /// <summary>
        /// 冻结超链接解析服务添加接口支持
        /// </summary>
        /// <param name="strInput">输入的文本</param>
        /// <param name="mc">超链解析regex</param>
        private static void ProtocolProcess(User user, string strInput, MatchCollection mc, ref int emoticonCount, List<object> objList) {
            int TempCount = 0;

            // With no link matches, the whole string is handled as one emoticon-scanned piece.
            if (mc.Count == 0) {
                objList.AddRange(InnerParseString(user, strInput, out TempCount));
                emoticonCount += TempCount;
                return;
            }

            int lastPos = 0;//协议处理的最近一个位置                           
            for (int i = 0; i < mc.Count; i++) {
                objList.AddRange(InnerParseString(user, strInput.Substring(lastPos, mc[i].Index - lastPos), out TempCount));
                emoticonCount += TempCount;
                objList.Add(new URLObject(mc[i].Value));
                lastPos = mc[i].Index + mc[i].Length;
            }

            // Text after the last link is scanned too; nothing is added when a link ends the
            // string.
            if (lastPos < strInput.Length) {
                objList.AddRange(InnerParseString(user, strInput.Substring(lastPos), out TempCount));
                emoticonCount += TempCount;
            }
        }


        /// <summary>
        /// Each found emoticon adds the plain text before it (if any), then the emoticon, and moves
        /// offset past the matched shortcut. For "ab:)c" with ":)" as a shortcut, the output is
        /// "ab", the emoticon, "c", with a count of 1.
        /// </summary>
        private static List<object> InnerParseString(User user, string strInput, out int emoticonCount) {
            emoticonCount = 0;
            List<object> objList = new List<object>();

            if (string.IsNullOrEmpty(strInput)) {
                return objList;
            }

            int offset = 0;
            int start = 0;
            int end = 0;
            // An empty shortcut never compares as equal, so every match covers at least one
            // character, offset strictly grows, and the loop ends when no further emoticon is
            // found.
            while (true) {
                object emoticon = InnerPeekEmoticon(user, strInput, offset, ref start, ref end);
                if (emoticon == null) {
                    break;
                }

                if (start > offset) {
                    objList.Add(strInput.Substring(offset, start - offset));
                }
                objList.Add(emoticon);
                emoticonCount++;
                offset = end;
            }

            if (offset < strInput.Length) {
                objList.Add(strInput.Substring(offset));
            }

            return objList;
        }

        /// <summary>
        /// 这个写的有点复杂是为了实现自动编码功能，在编码的编程过程中要继续寻找更好的匹配
        /// </summary>
        private static int BinaryBestMatch(string[] array, int index, int length, int firstToCompare, string text, int offset, ref int end) {
            // firstToCompare is the first position to compare

            int result = -1; // the result index

            // The search runs over array[index..index+length-1], which must be sorted by character
            // code, for an entry that is a prefix of text starting at offset. res is the first
            // character difference. When text runs out before the entry ends, res is 1, so the
            // entry counts as greater. On a full match it records the index, sets end, and steps
            // linearly upward to find a longer entry sharing that prefix, stopping at the first
            // failure. Example: ["/a","/ab","/b"] with "/abc" probes "/ab" (match, end=offset+3),
            // then "/b" fails, so the result is 1.
            int i = index;
            int j = index + length - 1;

            // firstToCompare is used as the first probe only when it lies inside the range;
            // callers here pass -1, so the search starts at the midpoint.
            int h = firstToCompare;
            if (h < i || h > j) {
                h = i + ((j - i) >> 1);
            }

            while (i <= j) {
                int res = -1;
                string s = array[h];
                for (int n = 0; n < s.Length; ++n) {
                    int offsetIndex = offset + n;
                    if (offsetIndex >= text.Length) {
                        res = 1;
                        break;
                    }
                    res = s[n] - text[offsetIndex];
                    if (res != 0) {
                        break;
                    }
                }

                if (res == 0) {
                    // we found a full match.
                    // update the resulting end (in text) position
                    end = offset + s.Length;

                    result = h;
                    i = h + 1;
                    // continue to the next position if there is one
                    // (we dont need to examine smaller h's as they failed to satisfy 
                    // the whole string match)
                } else {
                    // compare not yet successful: we are finished if we already
                    // have found a best match:
                    if (result >= 0) {
                        break;
                    }

                    // ok, we have to proceed searching
                    if (res < 0) {
                        i = h + 1;
                    } else {
                        j = h - 1;
                    }
                }

                // After a match, the next probe is the element directly after it rather than a
                // bisection point.
                h = result >= 0 ? i : i + ((j - i) >> 1);
            }

            return result;
        }

        /// <summary>
        /// Checks only the exact position offset. The user's custom emotions take precedence over
        /// system emoticons. end is written only when a match is found.
        /// </summary>
        private static object InnerPeekEmoticon(User user, string input, int offset, ref int end) {
            if (string.IsNullOrEmpty(input)) {
                return null;
            }

            // 先查找用户表情
            int bestMatch;
            string[] sortedShortCuts;
            if (user != null) {
                sortedShortCuts = user.CustomEmotionManager.OwnerEmotions.SortedShortCuts;

                if (sortedShortCuts != null && sortedShortCuts.Length > 0) {
                    bestMatch = BinaryBestMatch(sortedShortCuts, 0, sortedShortCuts.Length, -1, input, offset, ref end);
                    if (bestMatch >= 0) {
                        return user.CustomEmotionManager.OwnerEmotions.GetEmotionByShortCut(sortedShortCuts[bestMatch]);
                    }
                }
            }

            // 没有找到用户表情，则查找系统表情
            string[] SortedKeys = SystemEmoticons.SortedKeys;

            // System keys are searched only when no custom shortcut matched at this position.
            bestMatch = BinaryBestMatch(SortedKeys, 0, SortedKeys.Length, -1, input, offset, ref end);
            if (bestMatch >= 0) {
                // 此表情无法修改短语，短语直接使用前面查找的短语
                string shortCut = SortedKeys[bestMatch];
                SystemEmoticon emoticon = SystemEmoticons.GetEmoticon(shortCut);

                // When the stored emoticon's Shortcut differs from the key that matched, a new
                // object reusing the image and name is returned, so it carries exactly the text it
                // replaced.
                if (emoticon.Shortcut != shortCut) {
                    emoticon = new SystemEmoticon(shortCut, emoticon.PreviewImage, emoticon.Name);
                }

                return emoticon;
            }

            return null;
        }

        /// <summary>
        /// 从输入文字中匹配表情
        /// </summary>
        private static object InnerPeekEmoticon(User user, string strInput, int offset, ref int start, ref int end) {
            // When DynamicGifCtlRegistered is false, no emoticon is ever found, so all text stays
            // plain.
            if (!EnvHelper.DynamicGifCtlRegistered) {
                return null;
            }

            // Tries every position from offset onward; start ends at the first position where a
            // shortcut matches.
            start = offset;
            while (start < strInput.Length) {
                object emoticon = InnerPeekEmoticon(user, strInput, start, ref end);
                if (emoticon != null) {
                    return emoticon;
                }
                start++;
            }

            return null;
        }


        /// <summary>
        /// 说明:匹配所有协议字符(匹配冻结不支持超链解析功能)
        /// </summary>

        public static MatchCollection AllProtocolRegexMatch(string sourceStr) {
            string strProtocol = @"((((http|https|ftp)\://)|(\\\\))[a-zA-Z0-9\-]+(:[a-zA-Z0-9]*)?/?([a-zA-Z0-9\-\._\?\,\'/\\\+&amp;%\$#\=~])*)";
            strProtocol += @"|((www)\.[a-zA-Z0-9\-]+(:[a-zA-Z0-9]*)?/?([a-zA-Z0-9\-\._\?\,\'/\\\+&amp;%\$#\=~])*)";
            strProtocol += @"|((mailto)\:[a-zA-Z0-9\-]+(:[a-zA-Z0-9]*)?/?([a-zA-Z0-9\-\._\?\,\'/\\\+&amp;%\$#\=~@\*])*)";
            strProtocol += @"|((\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])/([a-zA-Z0-9\-]+(:[a-zA-Z0-9]*)?/?([a-zA-Z0-9\-\._\?\,\'/\\\+&amp;%\$#\=~])*)?)";//ip

            Regex r = new Regex(strProtocol, RegexOptions.IgnoreCase | RegexOptions.Multiline);
            return r.Matches(sourceStr);
        }
    }
}
