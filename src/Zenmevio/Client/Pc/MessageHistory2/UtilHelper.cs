/*
 * Holds search state shared by every MessageView and joins their records into a JSON-like array.
 * KeyWord and IsDisplay are static, so setting them changes how every later ToJson call highlights
 * text and labels URLs; they must be set before UserMessageListToJson runs.
 */
using System.Collections.Generic;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    public class UtilHelper
    {
        #region 静态变量

        /// <summary>
        /// 关键词
        /// </summary>
        private static string strKeyWord;

        /// <summary>
        /// 是否正常显示
        /// </summary>
        private static bool blnIsDisplay;

        /// <summary>
        /// 上下翻页
        /// </summary>
        private static bool blnUpOrDownPage = false;

        #endregion

        /// <summary>
        /// 解析用户聊天数据生成JSON数据
        /// </summary>
        /// <param name="objIMessageList"></param>
        /// <returns></returns>
        public static string UserMessageListToJson(List<MessageView> objIMessageList)
        {
            // A null or empty list gives an empty string rather than "[]".
            if (null == objIMessageList || objIMessageList.Count == 0)
            {
                return string.Empty;
            }
            // Records are separated by commas with none after the last, so two messages give
            // "[{...},{...}]".
            string strResult = "[";
            for (int intIndex = 0; intIndex < objIMessageList.Count; intIndex++)
            {
                strResult += objIMessageList[intIndex].ToJson();
                if (intIndex < objIMessageList.Count - 1)
                {
                    strResult += ",";
                }
            }
            strResult += "]";
            return strResult;
        }

        #region 静态变量的set ,get方法

        /// <summary>
        /// 关键词
        /// </summary>
        public static string KeyWord
        {
            get { return strKeyWord; }
            set
            {
                // Empty input is stored as null, so KeyWord is always either null or non-empty.
                if (!string.IsNullOrEmpty(value))
                {
                    strKeyWord = value;
                }
                else
                {
                    strKeyWord = null;
                }

            }
        }

        /// <summary>
        /// 是否正常显示
        /// </summary>
        public static bool IsDisplay
        {
            // False means search mode, in which MessageView highlights KeyWord.
            get { return blnIsDisplay; }
            set { blnIsDisplay = value; }
        }

        /// <summary>
        /// 查看历史上下页
        /// </summary>
        public static bool UpOrDownPage
        {
            get { return blnUpOrDownPage; }
            set { blnUpOrDownPage = value; }
        }

        #endregion
    }
}
