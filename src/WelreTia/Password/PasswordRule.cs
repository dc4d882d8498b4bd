/*
 * Validates a password against a rule string of ';'-separated entries, each a type letter, one
 * separator character and its arguments, in the formats listed in the comment below.
 * CheckPasswordStrength first rejects an empty password and any character refused by
 * ControlHelper.IsPasswordChar. It then walks the entries in order and hands each to one of the
 * static checks, stopping at the first failure with a Chinese message in errDesc. The repeat, kind
 * and sequence checks share GetCharType, which sorts a character into digit, lower, upper or
 * symbol. The methods keep no state between calls.
 */
using System;
using System.Text.RegularExpressions;
using Zenmevio.Client.Utils;
namespace WelreTia.Password
{
    /*
     * 长度：L:5,12
     * 字符种类：T:4,4
     * 相同字符:P:3
     * 连续字符:C:DLU,3
     * 中文规则:W:
     * 历史密码:H:10
     * 其他正则规则:R:正则表达式
     */
    public static class PasswordRule
    {
        /// <summary>
        /// 检查一个密码是否符合规则
        /// </summary>
        /// <param name="pwd">密码</param>
        /// <param name="regular">规则</param>
        /// <param name="errDesc">不符合规则的描述</param>
        /// <returns>是否符合规则</returns>
        public static bool CheckPasswordStrength(string pwd, string regular, out string errDesc)
        {
            if (string.IsNullOrEmpty(pwd))
            {
                errDesc = "密码输入为空；";
                return false;
            }
            // An empty rule string counts as a pass, yet errDesc still carries a non-empty
            // message, so callers must go by the return value rather than by errDesc.
            if (string.IsNullOrEmpty(regular))
            {
                errDesc = "规则为空";
                return true;
            }
            // Every character must pass ControlHelper.IsPasswordChar before any rule is read; one
            // rejected character fails the whole password with a generic message.
            foreach (char c in pwd)
            {
                if (!ControlHelper.IsPasswordChar(c))
                {
                    errDesc = "密码不符合规则！";
                    return false;
                }
            }
            bool rulResule = false;
            // Empty segments, such as the one after a trailing ';', are skipped below. Because the
            // split is on ';', an R pattern cannot itself contain a ';'.
            string[] ruls = regular.Split(';');
            foreach (string rul in ruls)
            {
                if (!string.IsNullOrEmpty(rul))
                {
                    // The type letter matches in either case, and letters with no case below are
                    // ignored. Substring(2) then drops the letter and the character after it, so
                    // "L:5,12" yields "5,12"; an entry shorter than two characters throws
                    // ArgumentOutOfRangeException there.
                    char aflag = char.ToUpper(rul[0]);
                    switch (aflag)
                    {
                        case 'L':
                            // A missing comma throws IndexOutOfRangeException and a non-numeric
                            // bound throws FormatException from int.Parse; neither is caught here.
                            string[] strarr = rul.Substring(2).Split(',');
                            rulResule = LengthRul(pwd, int.Parse(strarr[0]), int.Parse(strarr[1]));
                            if (!rulResule)
                            {
                                errDesc = string.Format("密码长度有误，应大于{0}位小于{1}位！", strarr[0], strarr[1]);
                                return false;
                            }
                            break;
                        case 'T':
                            // For "T:4,4" CharacterRul must find four distinct kinds among digit,
                            // lower, upper and symbol.
                            strarr = rul.Substring(2).Split(',');
                            rulResule = CharacterRul(pwd, strarr[0], int.Parse(strarr[1]));
                            if (!rulResule)
                            {
                                errDesc = "密码过于简单，请同时包括字母和数字。";
                                return false;
                            }
                            break;
                        case 'P':
                            string str = rul.Substring(2);
                            rulResule = SamenessCharRul(pwd, int.Parse(str));
                            if (!rulResule)
                            {
                                errDesc = "密码中不能出现连续重复的字符。";
                                return false;
                            }
                            break;
                        case 'C':
                            strarr = rul.Substring(2).Split(',');
                            rulResule = SequenceCharRul(pwd, strarr[0], int.Parse(strarr[1]));
                            if (!rulResule)
                            {
                                errDesc = "密码中不能出现连续字符，如abc, 4321等！";
                                return false;
                            }
                            break;
                        // W and H entries both pass without calling WordRul or HistoryPwdRul.
                        case 'W':
                            rulResule = true;
                            break;
                        case 'H':
                            rulResule = true;
                            break;
                        // The pattern is everything after the first two characters, so "R:^\d+$"
                        // passes "^\d+$" to RegularRul.
                        case 'R':
                            str = rul.Substring(2);
                            rulResule = RegularRul(pwd, str);
                            if (!rulResule)
                            {
                                errDesc = "密码不符合规则";
                                return false;
                            }
                            break;
                    }
                }
            }
            // Reached only when every recognised entry passed; errDesc is cleared to string.Empty.
            errDesc = string.Empty;
            return true;
        }

        /// <summary>
        /// 长度规则，所有类型的字符，不能小于minLenth且不能大于maxLength
        /// </summary>
        /// <param name="pwd"></param>
        /// <param name="minLenth"></param>
        /// <param name="maxLength"></param>
        /// <returns></returns>
        public static bool LengthRul(string pwd, int minLenth, int maxLength)
        {
            if (string.IsNullOrEmpty(pwd))
            {
                return false;
            }
            // Both bounds are inclusive: with 5 and 12, passwords of 5 through 12 characters pass
            // and 4 or 13 fail.
            if (pwd.Length < minLenth || pwd.Length > maxLength)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 字符种类规则
        /// </summary>
        /// <param name="pwd"></param>
        /// <param name="character">DLUS</param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static bool CharacterRul(string pwd, string character, int count)
        {
            // charInPwd collects each kind letter the first time it is seen, so charTypeInPwd
            // counts distinct kinds, not characters.
            string charInPwd = string.Empty;
            int charTypeInPwd = 0;
            foreach (char c in pwd)
            {
                char ch = GetCharType(c);
                if (charInPwd.IndexOf(ch) < 0)
                {
                    charInPwd += ch;
                    charTypeInPwd++;
                    // Returns as soon as the threshold is reached; e.g. "aB1" with count 3
                    // succeeds at '1'. With a count of 0 or less any non-empty password passes,
                    // and an empty one returns false.
                    if (charTypeInPwd >= count)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 相同字符的个数，如aaa,11,22
        /// </summary>
        /// <param name="pwd"></param>
        /// <param name="sameCount">不能输入连续的相同字符的个数</param>
        /// <returns></returns>
        public static bool SamenessCharRul(string pwd, int sameCount)
        {
            if (string.IsNullOrEmpty(pwd))
            {
                return false;
            }
            // sameCharCount is the number of repeats of lastChar just seen, one less than the
            // length of the current run.
            int sameCharCount = 0; //相同字符数量
            char lastChar = pwd[0];
            for (int i = 1; i < pwd.Length; i++)
            {
                char c = pwd[i];
                if (c == lastChar)
                {
                    sameCharCount ++;
                }
                else
                {
                    sameCharCount = 0;
                }
                lastChar = c;
                // A run of sameCount equal characters fails: with 3, "aab" passes but "aaa"
                // reaches a count of 2 at the third 'a' and returns false. With sameCount 1 or
                // less, any password of two or more characters fails at the second character.
                if (sameCharCount >= sameCount - 1)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 连续的字符，如abc,xyz,123,987
        /// </summary>
        /// <param name="pwd"></param>
        /// <param name="sameCount">不能输入连续的升序／降序 字符的个数</param>
        /// <returns></returns>
        public static bool SequenceCharRul(string pwd, string type, int sameCount)
        {
            if (string.IsNullOrEmpty(pwd))
            {
                return false;
            }
            // Counts steps of +1 or -1 between neighbouring characters of the same kind, where the
            // kind must appear in type; it resets when the kind changes, when the kind is not
            // listed, or when the step is neither +1 nor -1.
            int sequenceCharCount = 0; //连续字符数量

            char lastChar = pwd[0];
            char c;
            char t;
            int direction = 0;  //direction:1 升序, -1 降序， 0，既非升序也非降序

            // t holds the kind of lastChar; both move forward at the end of each pass.
            t = GetCharType(lastChar);
            for (int i = 1; i < pwd.Length; i++)
            {
                c = GetCharType(pwd[i]);
                if (type.IndexOf(c) >= 0)
                {
                    if (t == c)
                    {
                        if (pwd[i] == lastChar + 1 || pwd[i] == lastChar - 1)
                        {
                            // On the first step after a reset (direction 0) either +1 or -1
                            // counts; after that only a step in the same direction counts, and a
                            // turn keeps the count without adding to it.
                            if (direction == 0)
                            {
                                sequenceCharCount++;
                            }
                            if (pwd[i] == lastChar + 1 && direction == 1)
                            {
                                sequenceCharCount++;
                            }
                            if (pwd[i] == lastChar - 1 && direction == -1)
                            {
                                sequenceCharCount++;
                            }
                        }
                        else
                        {
                            sequenceCharCount =0;
                        }

                        if (pwd[i] == lastChar + 1)
                        {
                            direction = 1;
                        }
                        if (pwd[i] == lastChar - 1)
                        {
                            direction = -1;
                        }
                        if (pwd[i] != lastChar + 1 && pwd[i] != lastChar - 1)
                        {
                            direction = 0;
                        }

                    }
                    else
                    {
                        direction = 0;
                        sequenceCharCount = 0;
                    }
                }
                else
                {
                    direction = 0;
                    sequenceCharCount = 0;
                }
                // With type "DLU" and 3, "abc" counts 1 at 'b' and 2 at 'c' and fails, as does
                // "321". Because a turn does not reset the count, "abcba" with 4 reaches 3 at the
                // last 'a' and fails.
                if (sequenceCharCount >= sameCount -1)
                {
                    return false;
                }
                lastChar = pwd[i];
                t = c;
            }

            return true;
        }

        /// <summary>
        /// 字典规则
        /// </summary>
        /// <param name="pwd"></param>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        public static bool WordRul(string pwd, string dictionary)
        {
            // Returns true for every input.
            return true;
        }

        /// <summary>
        /// 历史密码规则
        /// </summary>
        /// <param name="pwd"></param>
        /// <param name="dictionary"></param>
        /// <returns></returns>
        public static bool HistoryPwdRul(string pwd, string dictionary)
        {
            return true;
        }

        /// <summary>
        /// 正则表达式规则
        /// </summary>
        /// <param name="pwd"></param>
        /// <param name="regular"></param>
        /// <returns></returns>
        public static bool RegularRul(string pwd, string regular)
        {
            if (string.IsNullOrEmpty(pwd))
            {
                return false;
            }

            // Match looks for the pattern anywhere in the password unless it is anchored, so "\d"
            // passes "abc1"; an invalid pattern throws ArgumentException from the Regex
            // constructor.
            Regex reg = new Regex(regular);
            Match match = reg.Match(pwd);

            if (match.Success)
                return true;
            return false;


        }

        /// <summary>
        /// 对字符的分类
        /// </summary>
        /// <param name="c"></param>
        /// <returns>
        /// D = digit,
        /// L = lower,
        /// U = upper,
        /// S = symbol 
        /// </returns>
        private static char GetCharType(char c)
        {
            // char.IsDigit, IsLower and IsUpper follow Unicode categories, so full-width digits
            // count as 'D' and characters with no case, such as Chinese ones, fall through to 'S'.
            if (char.IsDigit(c))
            {
                return 'D';
            }
            if (char.IsLower(c))
            {
                return 'L';
            }
            if (char.IsUpper(c))
            {
                return 'U';
            }
            return 'S';
        }


        /// <summary>
        /// 获取密码规则描述
        /// </summary>
        /// <param name="rule"></param>
        /// <returns></returns>
        private static string GetRulDescrption(string rule)
        {
            // Names are joined with "、" in the fixed order upper, lower, digit, symbol whatever
            // the order of the input; e.g. "DLU" gives "大写字母、小写字母、数字", and a string with none of
            // the four letters gives an empty string.
            string desc = string.Empty;

            if (rule.IndexOf('U') >= 0)
            {
                desc = "大写字母";
            }
            if (rule.IndexOf('L') >= 0)
            {

                if (!string.IsNullOrEmpty(desc))
                {
                    desc += "、小写字母";
                }
                else
                    desc += "小写字母";
            }
            if (rule.IndexOf('D') >= 0)
            {
                if (!string.IsNullOrEmpty(desc))
                {
                    desc += "、数字";
                }
                else
                    desc += "数字";
            }
            if (rule.IndexOf('S') >= 0)
            {
                if (!string.IsNullOrEmpty(desc))
                {
                    desc += "、符号";
                }
                else
                    desc += "符号";
            }

            return desc;
        }
    }
}
