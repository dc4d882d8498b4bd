/*
 * Supplies the server-configured hint texts and add-buddy phrases by reading keys from the shared
 * SystemSetting on every access. AddBuddyPhrases parses the stored phrase XML into a map from id
 * to text. ToString turns the settings back into a hints XML fragment: it wraps each hint in its
 * own CDATA element, appends the raw phrase XML and then closes the root.
 */
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Zenmevio.Utils;

namespace WelreTia
{
    /// <summary>
    /// 用户状态提示
    /// </summary>
    public class HintsSetting
    {

        private SystemSetting _systemSetting;

        /// <summary>
        /// Only a reference is kept, so every property reflects the current SystemSetting values.
        /// </summary>
        internal HintsSetting(SystemSetting systemSetting)
        {
            _systemSetting = systemSetting;
        }


        ///<summary>
        /// 收到的“用户处于忙碌状态”提示语,空不做提示，否则根据xml重新格式化字符串内容
        /// </summary>    
        [ConfigCategory(ConfigCategory.System)]
        public string UserBusy
        {
            get { return _systemSetting.GetPropertyValue<string>("user-busy"); }
        }

        ///<summary>
        /// 收到的“用户手机在线状态提示”提示语,空不做提示，否则根据xml重新格式化字符串内容
        /// </summary>    
        [ConfigCategory(ConfigCategory.System)]
        public string UserSms
        {
            get { return _systemSetting.GetPropertyValue<string>("user-sms-status"); }
        }

        ///<summary>
        /// 收到的“用户处于离线状态”提示语,空不做提示，否则根据xml重新格式化字符串内容
        /// </summary>    
        [ConfigCategory(ConfigCategory.System)]
        public string UserOffline
        {
            get { return _systemSetting.GetPropertyValue<string>("user-offline"); }
        }

        /// <summary>
        /// 收到的“操作参与者不在线”提示语,空不做提示，否则根据xml重新格式化字符串内容
        /// </summary>    
        public string ParticipantsNotOnline
        {
            get { return _systemSetting.GetPropertyValue<string>("participants-not-online"); }
        }

        /// <summary>
        /// 收到的“用户显示我离线状态”提示语,空不做提示，否则根据xml重新格式化字符串内容
        /// </summary>    
        public string UserInBlacklist
        {
            get { return _systemSetting.GetPropertyValue<string>("user-in-blacklist"); }
        }

        /// <summary>
        /// 收到的“我在登陆中”提示语,空不做提示，否则根据xml重新格式化字符串内容
        /// </summary>    
        public string INotLogOn
        {
            get { return _systemSetting.GetPropertyValue<string>("i-not-log-on"); }
        }

        /// <summary>
        /// 收到的“我手机在线”提示语,空不做提示，否则根据xml重新格式化字符串内容
        /// </summary>    
        public string INotOnline
        {
            get { return _systemSetting.GetPropertyValue<string>("i-not-online"); }
        }

        /// <summary>
        /// 发起添加好友时，可以选择的话术
        /// </summary>
        public string AddBuddyPhrasesString
        {
            get { return _systemSetting.GetPropertyValue<string>("addbuddy-phrases"); }
        }

        public Dictionary<int, string> AddBuddyPhrases
        {
            get
            {
                // A new dictionary is parsed on every read, so changes made to a returned
                // dictionary are not kept.
                Dictionary<int, string> list = new Dictionary<int, string>();
                try
                {
                    XmlDocument doc = new XmlDocument();
                    // The stored string must be a full XML document whose root is
                    // addbuddy-phrases. If that root is missing, root is null and the ChildNodes
                    // access throws, which lands in the catch.
                    doc.LoadXml(AddBuddyPhrasesString);
                    XmlNode root = doc.SelectSingleNode("addbuddy-phrases");
                    foreach (XmlNode node in root.ChildNodes)
                    {
                        // Children without a readable id or with empty text are skipped without
                        // error.
                        int? id = XmlHelper.ReadXmlAttributeInt32(node, "id");
                        string text = node.InnerText;
                        if (id != null && !string.IsNullOrEmpty(text))
                        {
                            // Dictionary.Add throws on a repeated id, so a single duplicate sends
                            // control to the catch and empties the whole result.
                            list.Add(id.Value, text);
                        }
                    }
                }
                catch
                {
                    // Any failure returns an empty map instead of the entries parsed before the
                    // failure.
                    list.Clear();
                }
                return list;
            }
        }

        public override string ToString()
        {
            StringBuilder strBuilder = new StringBuilder();
            // The version attribute comes from HintsVerion on the shared setting.
            strBuilder.Append(string.Format("<{0} version=\"{1}\">", "hints", _systemSetting.HintsVerion));

            #region User Notification
            // string.Format turns a null hint into an empty string, which gives an empty CDATA
            // section rather than a missing element.
            strBuilder.Append(string.Format("<{0}><![CDATA[{1}]]></{0}>", "user-busy", UserBusy));
            strBuilder.Append(string.Format("<{0}><![CDATA[{1}]]></{0}>", "user-sms-status", UserSms));
            strBuilder.Append(string.Format("<{0}><![CDATA[{1}]]></{0}>", "user-offline", UserOffline));
            strBuilder.Append(string.Format("<{0}><![CDATA[{1}]]></{0}>", "participants-not-online", ParticipantsNotOnline));
            strBuilder.Append(string.Format("<{0}><![CDATA[{1}]]></{0}>", "user-in-blacklist", UserInBlacklist));
            strBuilder.Append(string.Format("<{0}><![CDATA[{1}]]></{0}>", "i-not-log-on", INotLogOn));
            strBuilder.Append(string.Format("<{0}><![CDATA[{1}]]></{0}>", "i-not-online", INotOnline));
            #endregion
            // Appended without CDATA because it is already XML with its own addbuddy-phrases root;
            // a null string adds nothing.
            strBuilder.Append(AddBuddyPhrasesString);

            strBuilder.Append("</hints>");

            return strBuilder.ToString();
        }
    }
}
