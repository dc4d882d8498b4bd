/*
 * Keeps locally saved login accounts in an in-memory XML tree: an Accounts list of Account
 * elements keyed by id, a Mappings list linking a mobile number, a sid and an internal user id,
 * and a LatestAccount element naming the last used id. An IPersistentManager supplied through
 * SetPersistentManager loads the tree (LoadFromLocal) and stores it (SaveToLocal), so it must be
 * set before either runs. Mutating methods edit the tree and set a shared _modified flag without
 * saving, so SaveToLocal must follow for changes to persist. AccountData carries one account's
 * values between the tree and callers, and UserLastPresence records a user's presence with a
 * priority.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Zenmevio.Utils;
using Zenmevio.Client.Utils.Cryptography;
using Zenmevio.Common;
using Client = Zenmevio.Client;
using Zenmevio.Client;

namespace WelreTia
{
    /// <summary>
    /// 操作本地 ~.Imp配置文件 里Account节点内容
    /// </summary>
    public static class UserAccounts
    {
        public const String NN_UserConfig = "ZenmevioConfiguration";
        public const String NN_UserConfig_Startup = "Startup";

        public const String NN_UserConfig_Accounts = "Accounts";
        public const String NN_UserConfig_Accounts_Item = "Account";
        public const String NN_UserConfig_LatestAccount = "LatestAccount";

        public const String NN_UserConfig_Mappings = "Mappings";
        public const String NN_UserConfig_Mappings_Item = "Mapping";

        public const String AN_Id = "id";
        public const String AN_Password = "password";
        public const String AN_EncryptPassword = "EncryptPassword";
        public const String AN_EncryptPasswordV4 = "EncryptPasswordV4";

        public const String AN_AutoStartup = "auto-start";
        public const String AN_AutoLogin = "auto-login";
        public const String AN_MobileNo = "mobile-no";
        public const String AN_Sid = "sid";
        public const String AN_InternalID = "user-id";
        public const String AN_Presence = "presence";


        /// <summary>
        /// Root of the whole tree, either the loaded section or a fresh AccountsData element; null
        /// means nothing has been loaded or built yet.
        /// </summary>
        private static XmlNode _acccountsNode;
        private static IPersistentManager _persistentMgr;
        /// <summary>
        /// Set by edits that change the tree; SaveToLocal writes only while it is true and then
        /// clears it.
        /// </summary>
        private static bool _modified;

        #region last

        private static AccountData _lastestAccount;
        public static AccountData LastestAccount
        {
            get { return _lastestAccount; }
            set { _lastestAccount = value; }
        }
        public static void TrySaveLastestAccount(bool success)
        {
            if (_lastestAccount != null)
            {
                // When success is false, _lastestAccount itself loses its password and auto-login
                // flag before being stored; in both cases it then becomes the latest id and the
                // tree is saved.
                if (!success)
                {
                    _lastestAccount.AutoLogin = false;
                    _lastestAccount.Password = String.Empty;
                }

                AddUpdateAccountElement(_lastestAccount);

                LatestId = _lastestAccount.Id;
                SaveToLocal();
            }
        }
        #endregion

        #region init
        public static void SetPersistentManager(IPersistentManager mgr)
        {
            _persistentMgr = mgr;
        }

        private static XmlNode XmlNodeRoot
        {
            get
            {
                // Built lazily, so lookups and edits work on an empty tree when nothing has been
                // loaded.
                if (_acccountsNode == null)
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    _acccountsNode = XmlHelper.AppendChildElement(xmlDoc, "AccountsData");
                }
                return _acccountsNode;
            }
        }

        private static XmlNode XmlNodeAccounts
        {
            get
            {
                XmlNode root = XmlNodeRoot;
                XmlNode node = root.SelectSingleNode(NN_UserConfig_Accounts);
                // A missing Accounts element is added on first access without setting _modified,
                // so its creation alone does not trigger a save.
                if (node == null)
                {
                    node = XmlHelper.AppendChildElement(root, NN_UserConfig_Accounts);
                }
                return node;
            }
        }

        private static XmlNode XmlNodeMappings
        {
            get
            {
                XmlNode root = XmlNodeRoot;
                XmlNode node = root.SelectSingleNode(NN_UserConfig_Mappings);
                if (node == null)
                {
                    node = XmlHelper.AppendChildElement(root, NN_UserConfig_Mappings);
                }
                return node;
            }
        }

        private static XmlNode XmlNodeLatest
        {
            get
            {
                XmlNode root = XmlNodeRoot;
                XmlNode node = root.SelectSingleNode(NN_UserConfig_LatestAccount);
                if (node == null)
                {
                    node = XmlHelper.AppendChildElement(root, NN_UserConfig_LatestAccount);
                }
                return node;
            }
        }

        #endregion

        #region 读取配置文件

        public static void LoadFromLocal()
        {
            // LoadAccountData is passed as the callback that receives the stored section and
            // replaces the tree; _modified is left as it was.
            _persistentMgr.LoadAccountsData(LoadAccountData);
        }

        public static void SaveToLocal()
        {
            if (!_modified) return;

            _persistentMgr.SaveLocalAccountsData(delegate(XmlNode section)
            {
                // Only the root's children are copied, so the root element's own name, loaded or
                // AccountsData, never reaches the stored section.
                section.InnerXml = _acccountsNode == null ? String.Empty : _acccountsNode.InnerXml;
            });

            _modified = false;
        }

        private static void LoadAccountData(XmlNode node)
        {
            // A null section leaves the tree empty, and XmlNodeRoot rebuilds it on next use.
            _acccountsNode = null;

            if (node != null)
            {
                // The section is copied into a document of its own, so later edits do not touch
                // the manager's XML.
                XmlDocument tempDoc = new XmlDocument();
                tempDoc.LoadXml(node.OuterXml);
                _acccountsNode = tempDoc.DocumentElement;
            }
        }

        #endregion

        #region Find

        private static XmlElement FindAccountElement(String id)
        {
            XmlNode node = XmlNodeAccounts;
            if (node == null) return null;
            // Selects the first Account child whose id attribute equals id exactly, e.g.
            // Account[@id='12345'] for id "12345"; null when none matches.
            String expr = String.Format("{0}[@{1}='{2}']",NN_UserConfig_Accounts_Item,AN_Id,id);
            return node.SelectSingleNode(expr) as XmlElement;
        }
        private static XmlElement FindMappingElement(String mobileNo)
        {
            // An empty mobile number never matches any mapping.
            if (String.IsNullOrEmpty(mobileNo)) return null;

            XmlNode node = XmlNodeMappings;
            if (node == null) return null;
            String expr = String.Format("{0}[@{1}='{2}']", NN_UserConfig_Mappings_Item, AN_MobileNo, mobileNo);

            return node.SelectSingleNode(expr) as XmlElement;
        }
        private static XmlElement FindMappingElementBySid(String sid)
        {
            if (String.IsNullOrEmpty(sid)) return null;

            XmlNode node = XmlNodeMappings;
            if (node == null) return null;
            String expr = String.Format("{0}[@{1}='{2}']", NN_UserConfig_Mappings_Item, AN_Sid, sid);

            return node.SelectSingleNode(expr) as XmlElement;
        }
        #endregion


        public static bool EraseMappedSid(String mobileNo)
        {
            // Returns false, changing nothing, when there is no mobile number, no mapping for it,
            // or no sid on that mapping.
            if (String.IsNullOrEmpty(mobileNo)) return false;

            XmlElement element = FindMappingElement(mobileNo);
            if (element == null) return false;

            XmlAttribute theAttr = element.Attributes[AN_Sid];
            if (theAttr == null) return false;

            element.Attributes.Remove(theAttr);
            _modified = true;
            return true;
        }

        #region Account Functions

        /// <summary>
        /// App启动时调用一次即可,删除Accounts里记录、却未在Mappings里出现的账号
        /// </summary>
        public static void EraseInvalidAccountElement()
        {
            // An account is kept when its id appears as either the mobile-no or the sid of some
            // mapping. Ids that EnumAccounts skips are never examined, so their elements stay.
            String[] ids = UserAccounts.EnumAccounts();
            for (int i = 0; i < ids.Length; i++)
            {
                if (FindMappingElement(ids[i]) == null && FindMappingElementBySid(ids[i]) == null)
                {
                    UserAccounts.EraseAccountElement(ids[i]);
                }
            }
        }

        public static bool EraseAccountElement(String id)
        {
            // Returns false without changes when no account has this id.
            XmlElement element = FindAccountElement(id);
            if (element == null) return false;

            XmlNode node = XmlNodeAccounts;
            node.RemoveChild(element);

            XmlNode latest = XmlNodeLatest;
            if (latest != null)
            {
                String lastId = XmlHelper.ReadXmlAttributeString(latest, UserAccounts.AN_Id);

                // Clearing the latest id keeps LatestAccount from naming an account that is gone.
                if (id == lastId)
                {
                    XmlHelper.SetNodeAttribute(latest, UserAccounts.AN_Id, String.Empty);
                }
            }

            _modified = true;

            // The matching mapping is removed too, looked up first by mobile number and then by
            // sid.
            EraseMappingElement(id);

            return true;
        }

        public static bool EraseMappingElement(String id)
        {
            // At most one mapping is removed; the result is true even when none was found, and
            // _modified is set only after a removal.
            XmlElement element = FindMappingElement(id);
            if (element != null)
            {
                XmlNodeMappings.RemoveChild(element);
            }
            else
            {
                element = FindMappingElementBySid(id);
                if (element != null)
                {
                    XmlNodeMappings.RemoveChild(element);
                }
            }
            if (element != null) _modified = true;
            return true;
        }

        public static void EraseLatestAccountPassword()
        {
            // Saves only when a password was actually removed, though the save also writes any
            // other pending edits.
            if (EraseAccountPassword(LatestId))
            {
                SaveToLocal();
            }
        }
        public static bool EraseAccountPassword(String id)
        {
            XmlElement element = FindAccountElement(id);
            if (element == null) return false;

            // Only the EncryptPasswordV4 attribute is removed; the attribute GetPasswordV3 reads
            // is left in place.
            XmlAttribute theAttr = element.Attributes[AN_EncryptPasswordV4];
            if (theAttr == null) return false;

            // An empty attribute counts as no password, so the result is false and nothing is
            // marked modified.
            if (theAttr.Value.Length <= 0) return false;

            element.Attributes.Remove(theAttr);
            _modified = true;
            return true;
        }

        public static bool SetAccountAutoLogin(String id, bool autoLogin)
        {
            XmlElement element = FindAccountElement(id);
            if (element == null) return false;

            XmlAttribute autoLoginAttr = element.Attributes[AN_AutoLogin];

            // Enabling always writes "1" and reports a change; disabling returns false when the
            // attribute is already absent.
            if (autoLogin)
            {
                XmlHelper.SetNodeAttribute(element, AN_AutoLogin, "1");
            }
            else
            {
                if (autoLoginAttr == null) return false;

                element.Attributes.Remove(autoLoginAttr);
            }

            _modified = true;
            return true;
        }

        public static bool AddUpdateAccountElement(AccountData ad)
        {
            // ad must not be null. A new element gets its id attribute once; an existing one loses
            // its EncryptPassword attribute, so after an update only EncryptPasswordV4 can hold a
            // password.
            XmlElement element = FindAccountElement(ad.Id);
            if (element == null)
            {
                XmlNode node = XmlNodeAccounts;
                element = XmlHelper.AppendChildElement(node, NN_UserConfig_Accounts_Item);

                XmlHelper.SetNodeAttribute(element, AN_Id, ad.Id);
            }
            else
            {
                element.RemoveAttribute(AN_EncryptPassword);
            }

            // The stored value is whatever AccountData.Password returns after that object's own
            // decoding; an empty or null password removes the attribute.
            String encryptPassword = ad.Password ?? String.Empty;
            if (!String.IsNullOrEmpty(encryptPassword))
            {
                XmlHelper.SetNodeAttribute(element, AN_EncryptPasswordV4, encryptPassword);
            }
            else
            {
                element.RemoveAttribute(AN_EncryptPasswordV4);
            }

            if (ad.AutoLogin)
            {
                XmlHelper.SetNodeAttribute(element, AN_AutoLogin, "1");
            }
            else
            {
                element.RemoveAttribute(AN_AutoLogin);
            }

            // Online is stored as no attribute, which GetAccount reads back as Online. A value of
            // -100 leaves any existing presence attribute as it is, and any other value is written
            // as an integer.
            if (ad.PresenceValue != (int)MainPresence.Online)
            {
                if (ad.PresenceValue != -100)
                {
                    XmlHelper.SetNodeAttributeInt32(element, AN_Presence, ad.PresenceValue);
                }
            }
            else
            {
                element.RemoveAttribute(AN_Presence);
            }

            // Always reports a change, even when the element already held these values.
            _modified = true;
            return true;
        }

        public static bool AddUpdateAccountMappingElement(String mobileNo, long sid, String internalID)
        {
            String strSid = sid.ToString();

            // An existing mapping is found by mobile number first, then by sid, and reused; only
            // when both fail is a new Mapping element appended.
            XmlElement element = FindMappingElement(mobileNo);
            if (element == null)
            {
                element = FindMappingElementBySid(strSid);
            }

            if (element == null)
            {
                XmlNode node = XmlNodeMappings;
                element = XmlHelper.AppendChildElement(node, NN_UserConfig_Mappings_Item);
            }

            String strMobile = XmlHelper.ReadXmlAttributeString(element, AN_MobileNo);
            String savedSid = XmlHelper.ReadXmlAttributeString(element, AN_Sid);
            String sinternaID = XmlHelper.ReadXmlAttributeString(element, AN_InternalID);

            // When all three attributes already hold these values nothing is written and false is
            // returned, leaving _modified as it was.
            if (mobileNo == strMobile && strSid == savedSid && sinternaID == internalID)
            {
                return false;
            }

            // All three attributes are overwritten together; the sid is stored in decimal, e.g.
            // 12345 as "12345".
            XmlHelper.SetNodeAttribute(element, AN_MobileNo, mobileNo);
            XmlHelper.SetNodeAttribute(element, AN_Sid, strSid);
            XmlHelper.SetNodeAttribute(element, AN_InternalID, internalID);

            _modified = true;
            return true;
        }

        public static bool UpdateLatestAccountElement(String id)
        {
            // The id is written without validation; the LatestId getter filters it when read.
            XmlHelper.SetNodeAttribute(XmlNodeLatest, AN_Id, id);
            _modified = true;
            return true;
        }

        public static long GetMappedSid(String mobileNo)
        {
            XmlNode node = FindMappingElement(mobileNo);
            // No mapping gives 0, and any exception while reading the sid also gives 0.
            if (node == null) return 0;

            long sid = 0;
            try
            {
                sid = XmlHelper.ReadXmlAttributeInt64(node, AN_Sid, 0);
            }
            catch { }

            return sid;
        }

        public static String GetMappedInternalID(String id)
        {
            XmlNode node;
            // id must not be null. Ids of 11 or more characters are looked up as mobile numbers
            // and shorter ones as sids, e.g. a 9-character id is searched under sid.
            if (id.Length >= 11)
            {
                node = FindMappingElement(id);
            }
            else
            {
                node = FindMappingElementBySid(id);
            }

            if (node == null) return String.Empty;

            String internalID = String.Empty;
            try
            {
                internalID = XmlHelper.ReadXmlAttributeString(node, AN_InternalID);
                // When no internal user id is stored, the sid is returned in its place.
                if (String.IsNullOrEmpty(internalID))
                {
                    internalID = XmlHelper.ReadXmlAttributeString(node, AN_Sid);
                }
            }
            catch { }

            return internalID;
        }

        public static String GetPasswordV3(String id)
        {
            String v3Password = String.Empty;

            XmlNode node = FindAccountElement(id);
            if (node != null)
            {
                // Reads the EncryptPassword attribute, which AddUpdateAccountElement removes
                // whenever it updates an existing account.
                v3Password = XmlHelper.ReadXmlAttributeString(node, AN_EncryptPassword);
            }

            return v3Password;
        }

        public static AccountData GetAccount(String id)
        {
            AccountData account = null;
            XmlNode node = FindAccountElement(id);
            // No matching element gives null; otherwise a missing auto-login attribute reads as
            // false and a missing presence as Online.
            if (node != null)
            {
                account = new AccountData(id);
                account.Password = XmlHelper.ReadXmlAttributeString(node, AN_EncryptPasswordV4);
                account.AutoLogin = XmlHelper.ReadXmlAttributeBoolean(node, AN_AutoLogin, /*defaultValue=*/ false);

                account.PresenceValue = XmlHelper.ReadXmlAttributeInt32(node, AN_Presence,
                    (int)MainPresence.Online);
            }

            return account;
        }

        public static String[] EnumAccounts()
        {
            // Elements whose id ZenmevioHelper.TryParseSidOrSelmelinMobileNo rejects are skipped. They
            // stay in the tree but are never listed.
            XmlNodeList nodes = XmlNodeAccounts.SelectNodes(NN_UserConfig_Accounts_Item);

            List<String> ids = new List<String>(nodes.Count);
            for (int i = 0; i < nodes.Count; ++i)
            {
                String id = XmlHelper.ReadXmlAttributeString(nodes[i], AN_Id);
                long sidOrMobile;

                if (ZenmevioHelper.TryParseSidOrSelmelinMobileNo(id, out sidOrMobile))
                    ids.Add(id);
            }

            return ids.ToArray();
        }

        #endregion

        #region account auto login

        public static String LatestId
        {
            get
            {
                String id = XmlHelper.ReadXmlAttributeString(XmlNodeLatest, AN_Id);

                long sidOrMobile;
                // An id that TryParseSidOrSelmelinMobileNo rejects reads as an empty string.
                if (ZenmevioHelper.TryParseSidOrSelmelinMobileNo(id, out sidOrMobile))
                    return id;

                return String.Empty;
            }
            set
            {
                // Writes the value unvalidated and marks the tree modified, but does not save.
                UpdateLatestAccountElement(value);
            }
        }

        public static bool AutoLoginEnabled
        {
            get
            {
                String id = LatestId;
                if (id.Length <= 0) return false;

                AccountData account = GetAccount(id);
                // Depends only on a non-empty stored password, not on the auto-login attribute.
                return account != null && account.Password.Length > 0;
            }
        }

        public static String LaststAccountNewPassword
        {
            set
            {
                String id = LatestId;
                // Does nothing when there is no latest account, no element for it, or an unchanged
                // password; otherwise the element is rewritten but not saved.
                if (id.Length <= 0) return;

                AccountData account = GetAccount(id);
                if (account == null) return;

                if (account.Password == value) return;

                account.Password = value;
                AddUpdateAccountElement(account);
            }
        }

        public static bool LatestAccountAutoLogin
        {
            get
            {
                String id = LatestId;
                if (id.Length <= 0) return false;

                AccountData account = GetAccount(id);
                return account != null && account.AutoLogin;
            }
            set
            {
                // Same guards as LaststAccountNewPassword: no latest id, no element or an
                // unchanged value leaves the tree untouched.
                String id = LatestId;
                if (id.Length <= 0) return;

                AccountData account = GetAccount(id);
                if (account == null) return;

                if (account.AutoLogin == value) return;

                account.AutoLogin = value;
                AddUpdateAccountElement(account);
            }
        }
        #endregion

        #region password

        private static String EncryptPassword(String plain)
        {
            return Client.Utils.SecurityHelper.EncryptPassword(plain);
        }

        private static String DecryptPassword(String text)
        {
            try
            {
                // A value that cannot be decrypted yields an empty string instead of an exception.
                return Client.Utils.SecurityHelper.DecryptPassword(text);
            }
            catch
            {
                return String.Empty;
            }
        }
        #endregion

        #region Account类

        public enum AccountType
        {
            SID = 0,
            MobileNo,
            Unknown
        }

        public class AccountData
        {
            private String _id;
            private String _password;
            private bool _autoLogin;
            private bool _savepass;
            /// <summary>
            /// The in-memory password is kept in the form this encryptor produces and is decoded on
            /// every read of Password.
            /// </summary>
            private readonly RandomEncryptor _encryptor;
            private int _presence = (int)MainPresence.Online;
            private AccountType _accountType = AccountType.Unknown;

            public AccountType AccountType
            {
                get { return _accountType; }
            }

            public AccountData(String id)
                : this(id, String.Empty, false)
            {
            }

            public AccountData(String id, String pass, bool autoLogin)
                : this(id, pass, autoLogin, MainPresence.Online)
            {
            }

            public AccountData(String id, String pass, bool autoLogin, MainPresence mp)
            {
                // The encryptor must exist before Password is assigned, because EncodePassword
                // uses it; if it did not, encoding would fail and the plain text would be stored.
                _encryptor = new RandomEncryptor();
                _id = id;
                this.Password = pass;
                _autoLogin = autoLogin;
                // SavePassword reflects only the constructor's pass and does not follow later
                // changes to Password.
                _savepass = !String.IsNullOrEmpty(pass);
                _presence = (int) mp;

                try
                {
                    Int64 sid = 0;
                        
                    // A non-numeric id leaves sid at 0, which is then classified like any number;
                    // AccountType stays Unknown only if the classification throws.
                    Int64.TryParse(id, out sid);

                    if (ZenmevioHelper.IsSelmelinMobileNo(sid))
                        _accountType = AccountType.MobileNo;
                    else
                        _accountType = AccountType.SID;
                    
                }

                catch {  }
            }

            public String Id
            {
                get { return _id; }
                internal set { _id = value; }
            }

            private void EncodePassword(String password)
            {
                try
                {
                    // If encryption throws, the plain text is kept; DecodePassword likewise
                    // returns the stored text when decryption throws.
                    _password = _encryptor.Encrypt(password);
                }
                catch
                {
                    _password = password;
                }
            }

            private String DecodePassword()
            {
                try
                {
                    return _encryptor.Decrypt(_password);
                }
                catch
                {
                    return _password;
                }
            }

            public String Password
            {
                get { return this.DecodePassword(); }
                internal set { this.EncodePassword(value); }
            }

            public bool SavePassword
            {
                get { return _savepass; }
            }

            public bool AutoLogin
            {
                get { return _autoLogin; }
                internal set { _autoLogin = value; }
            }

            public int PresenceValue
            {
                get { return _presence; }
                internal set { _presence = value; }
            }
        }

        #endregion
    }

    class UserLastPresence
    {
        internal String _mobileNo;
        internal long _userSID;
        internal MainPresence _presence;
        internal readonly int _priority; // 优先级越低，现在级别越高

        /// <summary>
        /// Snapshots the user's current presence with priority 0.
        /// </summary>
        public UserLastPresence(User currentUser)
            : this(currentUser, currentUser.Presence.MainPresence, 0)
        {
        }

        public UserLastPresence(User currentUser, MainPresence newPresence, int priority)
        {
            _mobileNo = currentUser.MobileNo;
            _userSID = currentUser.Sid;
            _presence = newPresence;
            _priority = priority;
        }

        public bool IsForCurrentUser(User user)
        {
            // An empty mobile number or a zero sid never counts as a match, so two users both
            // lacking that value are not taken for the same user.
            return (String.Equals(user.MobileNo, _mobileNo) && !String.IsNullOrEmpty(user.MobileNo))
                || (user.Sid == _userSID && _userSID != 0);
        }
    }

}
