/*
 * Holds what the second registration step's XML response reports: version strings for personal
 * info, contacts, permissions, config and services, an offline-message flag, and whether setting
 * presence succeeded. LoadFromXml fills these from the user-info and presence children of the
 * document element. Missing or empty attributes come back as INVALID_VALUE.
 */
using System.Xml;

namespace WelreTia
{
    /// <summary>
    /// 注册第二步的结果
    /// </summary>
    public sealed class Reg2Result
    {
        /// <summary>
        /// GetAttributeValue returns this for an attribute that is missing or has an empty value.
        /// </summary>
        public static readonly string INVALID_VALUE = string.Empty;
        public Reg2Result()
        {
            // Starts cleared, so every version reads as INVALID_VALUE and both flags read as false
            // before any load.
            Clear();
        }

        string _personalInfoVer;
        string _contactVer;
        string _permissionVer;

        bool _isSetPresenceOK;

        string _servicesVersion;
        string _configVersion;

        /// <summary>
        /// 设置在线状态是否成功
        /// </summary>
        public bool IsSetPresenceOK
        {
            get { return _isSetPresenceOK; }
        }

        /// <summary>
        /// 个人信息的版本号
        /// </summary>
        public string PersonalInfoVer
        {
            get { return _personalInfoVer; }
        }

        /// <summary>
        /// 通讯录的版本号
        /// </summary>
        public string ContactVer
        {
            get { return _contactVer; }
        }

        /// <summary>
        /// 权限的版本号
        /// </summary>
        public string PermissionVer
        {
            get { return _permissionVer; }
        }

        public string ServicesVersion
        {
            get { return _servicesVersion; }
        }

        public string ConfigVersion
        {
            get { return _configVersion; }
        }

        bool _hasOfflineMessage;
        /// <summary>
        /// 是否存在离线消息
        /// </summary>
        public bool HasOfflineMessage
        {
            get { return _hasOfflineMessage; }
            set { _hasOfflineMessage = value; }
        }

        private void GetVersions(XmlDocument xmlDoc)
        {
            // Versions are reset first, so a response without user-info leaves them invalid; in
            // that case the offline-message flag keeps its previous value.
            ClearUserInfoResult();

            XmlNode userInfoNode = xmlDoc.DocumentElement.SelectSingleNode("user-info");
            if (userInfoNode == null)
            {
                return;
            }

            _personalInfoVer = GetAttributeValue(userInfoNode, "personal-info-version");
            _permissionVer = GetAttributeValue(userInfoNode, "permission-version");
            _contactVer = GetAttributeValue(userInfoNode, "contact-version");
            _configVersion = GetAttributeValue(userInfoNode, "config-version");
            _servicesVersion = GetAttributeValue(userInfoNode, "services-version");

            // An absent has-offline-message counts as messages being present. Otherwise only the
            // text 1 means yes; e.g. 0 or true give false.
            string ret = GetAttributeValue(userInfoNode, "has-offline-message");
            if (ret == INVALID_VALUE)
            {
                _hasOfflineMessage = true;
            }
            else
            {
                _hasOfflineMessage = (ret == "1");
            }
        }

        private void CheckPresenceResult(XmlDocument xmlDoc)
        {
            _isSetPresenceOK = false;

            XmlNode presenceNode = xmlDoc.DocumentElement.SelectSingleNode("presence");
            if (presenceNode == null)
            {
                return;
            }

            string result = GetAttributeValue(presenceNode, "result");
            if (INVALID_VALUE == result)
            {
                _isSetPresenceOK = false;
            }

            int resultValue;
            // Only a 2xx result counts as success; e.g. 200 gives true, while 486 or a missing or
            // non-numeric value gives false.
            if (int.TryParse(result, out resultValue))
            {
                _isSetPresenceOK = (200 <= resultValue && resultValue < 300);
            }
            else
            {
                _isSetPresenceOK = false;
            }
        }

        /// <summary>
        /// Versions are read before the presence result; the two parts read separate child nodes
        /// and do not depend on each other.
        /// </summary>
        public void LoadFromXml(XmlDocument xmlDoc)
        {
            GetVersions(xmlDoc);
            CheckPresenceResult(xmlDoc);
        }

        public void Clear()
        {
            ClearUserInfoResult();
            ClearPresenceResult();
        }

        private static string GetAttributeValue(XmlNode node, string attrName)
        {
            XmlNode n = node.Attributes[attrName];
            if (n == null)
            {
                return INVALID_VALUE;
            }
            if (!string.IsNullOrEmpty(n.Value))
            {
                return n.Value;
            }

            return INVALID_VALUE;
        }

        private void ClearUserInfoResult()
        {
            _personalInfoVer = INVALID_VALUE;
            _permissionVer = INVALID_VALUE;
            _contactVer = INVALID_VALUE;
            _configVersion = INVALID_VALUE;
            _servicesVersion = INVALID_VALUE;
        }

        /// <summary>
        /// Clear resets the offline-message flag here, while GetVersions sets it only when
        /// user-info is present.
        /// </summary>
        private void ClearPresenceResult()
        {
            _isSetPresenceOK = false;
            _hasOfflineMessage = false;
        }

        public override string ToString()
        {
            return string.Format("Personal info version:{0}, Contact version:{1}, Premission version:{2}, Set presence {3}.",
                _personalInfoVer, _contactVer, _permissionVer, _isSetPresenceOK ? "OK" : "failed");
        }
    }
}
