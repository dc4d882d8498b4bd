/*
 * Keeps a client's local cache of settings, accounts data, contacts, groups, permissions, plugin
 * data and portraits as files under a folder in the roaming AppData directory. The constructor
 * fixes that shared folder and two files that all users share, while LoadById points the per-user
 * paths at one user's subfolder; the per-user load and save methods depend on it having been
 * called. Most load and save methods pass a PersistentDelegate, a file, an XPath and a lock object
 * to DoLoadData or DoSaveData. Those two read the file through GetXmlNodeFromFile and hand the
 * node at that XPath to the delegate; saving then stamps a "verify/info" time, compresses the
 * document and writes it back. Portraits are stored apart as a 4-byte CRC followed by JPEG data,
 * and SaveSoldetiaData appends text lines to a file with a size cap.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Text;
using System.Threading;

using Zenmevio.Utils;
using Zenmevio.Common;
using Zenmevio.Client;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using ImsResource = Zenmevio.Client.Resource;
using WelreTia;
using Timer = System.Windows.Forms.Timer;
namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// One instance serves one host window, and its per-user state (_userId and every path built
    /// from it) is replaced whenever LoadById is called with a different id.
    /// </summary>
    public class PersistentManager : IPersistentManager
    {
        #region 构造
        public PersistentManager(IFrameworkWindow host)
        {
            _host = host;
            // The trailing backslash matters: every later path is built by plain concatenation
            // onto _dirWin, with no separator added.
            string envPath = "%AppData%\\" + AppDictionary.ShortEnglishName + "\\";
            _dirWin = FilePathHelper.GetPathWithEnvVar(envPath);

            // These two files sit directly in the shared folder, not in a user subfolder, so they
            // are common to every account on the machine, unlike the files set up by LoadById.
            _pathCfgWnd = _dirWin + "configuration.dat";
            _pathPGroupCategorys = _dirWin + "PGCategorys.dat";            
        }
        #endregion
        #region 成员变量
        /// <summary>
        /// Gives access to AccountManager.CurrentUser, whose SaveMyInfo setting decides whether
        /// most save methods write and which folder portraits use; DoLoadData also writes the
        /// cached timestamp back into that user.
        /// </summary>
        private IFrameworkWindow _host;

        /// <summary>
        /// Element names used to build XPaths such as "ZenmevioConfiguration/UserConfiguration", so
        /// one file can hold several independent sections side by side.
        /// </summary>
        private const string XN_RootConfig = "ZenmevioConfiguration";
        private const string XN_SystemConfig = "SystemConfiguration";
        private const string XN_UserConfig = "UserConfiguration";

        /// <summary>
        /// Root attribute set by DoSaveData; the value 1 tells GetXmlNodeFromFile that the root's
        /// content is compressed text, and any other value makes it throw the content away.
        /// </summary>
        private const string XA_StoreMode = "StoreMode";
        /// <summary>
        /// Size cap used by SaveSoldetiaData: 50 * 1024 * 1024 = 52,428,800 bytes.
        /// </summary>
        private const long _soldetiaDataMaxSize = 50 * 1024 * 1024;//50mb

        /// <summary>
        /// _pathCfgWnd is fixed by the constructor, while _pathCfgZenmevio is a per-user file set
        /// by LoadById.
        /// </summary>
        private string _pathCfgWnd;
        private string _pathCfgZenmevio;

        /// <summary>
        /// All per-user paths stay null until LoadById runs; methods that pass them straight to
        /// DoLoadData or DoSaveData then do nothing, because both return early on a null or empty
        /// filename.
        /// </summary>
        private string _pathUserInfo;           //个人信息文件路径
        private string _pathContacts;           //联系人文件路径		
        private string _pathRecentBuddies;      //重要联系人文件路径,包括那些有过回话记录的联系人等
        private string _pathPermissions;        //权限文件路径
        private string _pathPlugins;            //Plugins路径
        private string _pathPGroupCategorys;    //个人定制群组分类
        private string _pathAddressBook;      

        private string _pathScheduleSms;

        /// <summary>
        /// _dirWin is the shared root; _dirZenmevio is _dirWin plus the current user id and a
        /// backslash.
        /// </summary>
        private string _dirWin;
        private string _dirZenmevio;
        private string _dirMyContactPortrait;
        private string _dirMyUsedPortrait;
        private string _dirHistory;
        private string _dirMyUsedGroupPortrait;
        private string _pathPersonalGroups;
        private string _userId;

        /// <summary>
        /// One lock per file group, passed for every section of that file, so reads and writes of
        /// one file within this process are serialized. _syncObjPhoneBook covers both
        /// AddressBook.dat and MobilePhoneBook.dat, and _syncPgroups covers both PGCategorys.dat
        /// and PersonalGroups.dat.
        /// </summary>
        private object _syncObjCfgWnd = new object();
        private object _syncObjCfgZenmevio = new object();
        private object _syncObjUserInfo = new object();
        private object _syncObjContacts = new object();
        private object _syncObjPermissions = new object();
        private object _syncObjPlugins = new object();
        private object _syncObjPortraits = new object();
        private object _syncObjRecentBuddies = new object();
        private object _syncPgroups = new object();
        private object _syncScheduleSms = new object();
        private object _syncObjPhoneBook = new object();
        #endregion
        #region IPersistentManager 成员
        /// <summary>
        /// Null until the first LoadById call.
        /// </summary>
        public string UserId
        {
            get { return _userId; }
        }

        public string TempDir
        {
            get
            {
                // Built on each read from the shared root, so it does not depend on the current
                // user.
                return _dirWin + "Temp\\";
            }
        }

        public string BaseDirForPortrait
        {
            get { return _dirMyContactPortrait; }
        }

        public string BaseDirForCurrentPortrait
        {
            // Needs LoadById to have run, since UserId.ToString() on a null id throws; for user
            // "A1" this gives _dirWin + "A1\Portraits\A1.dat".
            get { return BaseDirForPortrait + UserId.ToString() + ".dat"; }
        }

        public string BaseDirForHistory
        {
            get { return _dirHistory; }
            // A value set here lasts only until LoadById switches to another id, which rebuilds
            // the history path.
            set { _dirHistory = value; }
        }

        public string BaseDirForZenmevio
        {
            get { return _dirZenmevio; }
        }

        public string BaseDirForWindows
        {
            get { return _dirWin; }
        }

        public string BaseDirForMyUsedPortrait
        {
            get { return _dirMyUsedPortrait; }
            // Like BaseDirForHistory, a value set here is overwritten by the next LoadById with a
            // different id.
            set { _dirMyUsedPortrait = value; }
        }

        public string BaseDirForGroupPortrait
        {            
           get { return _dirMyUsedGroupPortrait; }
           set { _dirMyUsedGroupPortrait = value; }
        }

        /// <summary>
        /// 转移旧的用户数据文件夹至此手机号以内部ID存储的新文件夹，同时删除旧文件夹
        /// </summary>
        /// <param name="sid">手机号或服务号ID</param>
        /// <param name="internalID">私聊或群聊内部独立ID</param>
        public void TransferToInternalID(long sid, string internalID)
        {
            // Runs before the guard below, so the manager switches to internalID even when nothing
            // is transferred.
            LoadById(internalID);

            ClientLogger.WriteGeneral("TransferToInternalID",
                string.Format("Begin \r\nfrom {0} to {1}", sid, internalID));

            // No move is needed when the sid is not positive, the internal id is empty, or both
            // name the same folder, for example sid 42 with internalID "42".
            if (sid <= 0 || string.IsNullOrEmpty(internalID) || internalID == sid.ToString())
            {
                return;
            }

            try
            {
                //
                //From
                //
                string @fromDir = _dirWin + sid.ToString() + "\\";

                //
                //To
                //
                string @toDir = _dirWin + internalID + "\\";

                // When the old sid folder does not exist, nothing is moved and only the end of the
                // transfer is logged.
                if (Directory.Exists(@fromDir))
                {
                    try
                    {
                        // An existing folder for the internal id is discarded in favour of the old
                        // sid folder's contents.
                        if (Directory.Exists(@toDir))
                        {
                            ClientLogger.WriteGeneral("TransferToInternalID", "Both of old directories and new directories exist, delete new directories first.");
                            Directory.Delete(@toDir, true);
                        }
                    }
                    catch (Exception ex)
                    {
                        ClientLogger.WriteGeneral("TransferToInternalID", "delete new path error" + ex.Message);
                    }

                    // Each step has its own handler so a failed delete of the target does not stop
                    // the copy, and the old folder is deleted only after the copy succeeds.
                    try
                    {
                        ClientLogger.WriteGeneral("TransferToInternalID", "Copy old directories to new directories.");
                        DirectoryHelper.Copy(@fromDir, @toDir);

                    }
                    catch (Exception ex)
                    {
                        ClientLogger.WriteGeneral("TransferToInternalID", "copy old path error" + ex.Message);
                        // Returning here leaves the old folder in place and skips both its
                        // deletion and the closing log entry.
                        return;
                    }

                    try
                    {
                        ClientLogger.WriteGeneral("TransferToInternalID", "Delete old directories.");
                        // A failed delete is only logged, which leaves both the old and the new
                        // folder on disk.
                        Directory.Delete(@fromDir, true);
                    }
                    catch (Exception ex)
                    {
                        ClientLogger.WriteGeneral("TransferToInternalID", "delete old path error" + ex.Message);
                    }


                }

                ClientLogger.WriteGeneral("TransferToInternalID",
                    string.Format("from {0} to {1}", @fromDir, @toDir) + "\r\nEnd");
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("TransferToInternalID", "Error" + ex.Message);
            }
        }

        /// <summary>
        /// Calling again with the current id returns at once, so paths changed through the property
        /// setters are kept; any new id rebuilds every per-user path from _dirWin.
        /// </summary>
        public void LoadById(string userId)
        {
            // The comparison is ordinal, so ids that differ only in case count as different users.
            if (_userId == userId)
                return;

            _userId = userId;
            // For id "A1" this gives _dirWin + "A1\", and the folders and files below hang off it,
            // e.g. _dirWin + "A1\contacts.dat".
            _dirZenmevio = _dirWin + userId + "\\";
            _dirHistory = _dirZenmevio + "History\\";
            _dirMyContactPortrait = _dirZenmevio + "Portraits\\";
            _pathPlugins = _dirZenmevio + "Plugins\\";
            // This system's path: the portraits added in PortraitForm and GroupPortraitForm are
            // written by native GDI+, which does not see Mono's mapping of backslashes.
            _dirMyUsedPortrait = (_dirZenmevio + "MyPortraits\\").Replace('\\', Path.DirectorySeparatorChar);
            _dirMyUsedGroupPortrait = (_dirZenmevio + "GroupPortraits\\").Replace('\\', Path.DirectorySeparatorChar);

            // These file names match the ones the Del*ById methods delete, so deleting by id
            // reaches the same files that loading uses.
            _pathCfgZenmevio = _dirZenmevio + "configuration.dat";
            _pathUserInfo = _dirZenmevio + "userinfo.dat";
            _pathContacts = _dirZenmevio + "contacts.dat";
            _pathPermissions = _dirZenmevio + "permissions.dat";
            _pathPersonalGroups = _dirZenmevio + "PersonalGroups.dat";
            _pathScheduleSms = _dirZenmevio + "scheduleSms.dat";
            _pathRecentBuddies = _dirZenmevio + "recentBuddies.dat";
            _pathAddressBook = _dirZenmevio + "AddressBook.dat";
        }

        /// <summary>
        /// Builds the path from the given userId rather than the current one, so it works on any
        /// user's folder without calling LoadById first; a missing file is simply skipped.
        /// </summary>
        private void InnerDelSingleFileById(string userId, string filename)
        {
            string filePath = _dirWin + userId + "\\" + filename;

            if (System.IO.File.Exists(filePath))
            {
                try
                {
                    System.IO.File.Delete(filePath);
                }
                catch
                {	// 外部程序读取，删除失败无所谓			

                }
            }
        }

        /// <summary>
        /// Deletes recursively; a missing folder is a no-op and any failure is ignored, so callers
        /// get no signal that files remain.
        /// </summary>
        private void InnerDelSingleDir(string dir)
        {
            if (System.IO.Directory.Exists(dir))
            {
                try
                {
                    System.IO.Directory.Delete(dir, true);
                }
                catch
                {
                }
            }
        }

        public void DelById(string userId)
        {
            // Removes the user's whole folder, including every file and subfolder the other Del*
            // methods target one by one.
            InnerDelSingleDir(System.IO.Path.Combine(_dirWin, userId));
        }

        public void DelPermissionById(string userId)
        {
            InnerDelSingleFileById(userId, "permissions.dat");
        }

        public void DelUserInfoById(string userId)
        {
            InnerDelSingleFileById(userId, "userinfo.dat");
        }

        public void DelUserCfgById(string userId)
        {
            InnerDelSingleFileById(userId, "configuration.dat");
        }

        public void DelContactsInfoById(string userId)
        {
            InnerDelSingleFileById(userId, "contacts.dat");
        }

        public void DelChatHistoryById(string userId)
        {
            InnerDelSingleFileById(userId, "history.dat");
        }

        public void DelPortraitsById(string userId)
        {
            // When userId is the current user, this is the same folder BaseDirForPortrait returns.
            InnerDelSingleDir(_dirWin + userId + "\\Portraits");
        }
        public void DelPluginsCfgById(string userId)
        {
            InnerDelSingleDir(_dirWin + userId + "\\Plugins");
        }
 

        /// <summary>
        /// Tries to decompress; if that throws or yields an empty string, the input is returned
        /// unchanged, so content that was never compressed is read as it stands, e.g. "&lt;a/&gt;"
        /// comes back as "&lt;a/&gt;".
        /// </summary>
        private static string DecodeMode1(string text)
        {
            string result = string.Empty;
            try
            {
                result = GZipHelper.DecompressString(text);
            }
            catch
            {
                result = string.Empty;
            }

            if (!string.IsNullOrEmpty(result))
                return result;

            return text;
        }

        /// <summary>
        /// Returns the compressed text, or an empty string if compression fails; DoSaveData then
        /// writes an empty root marked StoreMode 1, and the next load finds no sections.
        /// </summary>
        private static string EncodeMode1(string text)
        {
            try
            {
                return GZipHelper.CompressString(text);
            }
            catch
            {
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads the whole existing file first so the other sections sharing it are kept, lets the
        /// delegate change the section at xpath, stamps it, compresses and writes. Any exception is
        /// logged and swallowed, so callers never see a failed save.
        /// </summary>
        private void DoSaveData(PersistentDelegate save, string filename, string xpath, object syncObj)
        {
            try
            {
                if (string.IsNullOrEmpty(filename))
                    return;

                XmlNode root = GetXmlNodeFromFile(filename, xpath, syncObj);
                save(root);

                //保存时修改验证节点
                XmlNode verifyNode = root.SelectSingleNode("verify/info");
                if (verifyNode != null)
                {
                    XmlAttribute attribute = verifyNode.Attributes["datetime"];
                    attribute.Value = User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    // On the first save of a section the verify element is created with its info
                    // child, and the time is taken from User.ServerTime rather than the local
                    // clock.
                    verifyNode = root.OwnerDocument.CreateNode(XmlNodeType.Element, "verify", null);
                    verifyNode.InnerXml = "<info datetime='" + User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss") + "' />";
                    root.AppendChild(verifyNode);
                }

                // 本地缓存压缩存储
                XmlWriterSettings setting = new XmlWriterSettings();
                setting.Encoding = Encoding.UTF8;
                setting.CloseOutput = true;
                setting.Indent = true;
                setting.OmitXmlDeclaration = false;

                // Compression covers the whole document element, not just the xpath section, so
                // every section of the file ends up inside one compressed text node.
                XmlNode docRoot = root.OwnerDocument.DocumentElement;
                string innerXml = docRoot.InnerXml;
                docRoot.InnerXml = EncodeMode1(innerXml);
                // This marker is what makes GetXmlNodeFromFile decompress the content on the next
                // read.
                XmlHelper.SetNodeAttributeInt32(docRoot, XA_StoreMode, 1);

                // Creates the missing folders for a first save, e.g. the user subfolder right
                // after LoadById.
                if (!File.Exists(filename))
                {
                    FilePathHelper.MakeSureFilePathExists(filename);
                }
                // Uses the same lock as the read in GetXmlNodeFromFile, so within this process the
                // write cannot overlap another read or write of the file.
                lock (syncObj)
                {
                    // CloseOutput makes disposing the writer also close the file; output is
                    // indented UTF-8 with an XML declaration.
                    using (XmlWriter writer = XmlWriter.Create(filename, setting))
                    {
                        root.OwnerDocument.Save(writer);
                        writer.Flush();
                        writer.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("保存本地缓存失败",
                    string.Format("{0}\r\n{1}", filename, ex.Message),
                    ClientLogLevel.Error);
            }
        }

        /// <summary>
        /// Per-user data is loaded with the timestamp check on; only the window configuration and
        /// accounts data pass false.
        /// </summary>
        private void DoLoadData(PersistentDelegate load, string filename, string xpath, object syncObj)
        {
            // 本地缓存
            DoLoadData(load, filename, xpath, syncObj, true);
        }

        /// <summary>
        /// With verify on, a section that has no verify/info node is never handed to load, so a
        /// missing file yields nothing: GetXmlNodeFromFile returns a fresh empty section with no
        /// stamp. With verify off, load receives that empty node.
        /// </summary>
        private void DoLoadData(PersistentDelegate load, string filename, string xpath, object syncObj, bool verify)
        {
            try
            {
                if (string.IsNullOrEmpty(filename))
                    return;

                XmlNode root = GetXmlNodeFromFile(filename, xpath, syncObj);
                if (verify)
                {
                    XmlNode verifyNode = root.SelectSingleNode("verify/info");
                    if (verifyNode == null)
                        return;

                    // A missing or unreadable datetime gives DateTime.MinValue, which is always
                    // older than 30 days, so the section is skipped.
                    DateTime cachedTime = XmlHelper.ReadXmlAttributeDateTime(verifyNode, "datetime", DateTime.MinValue);
                    // The cached time is recorded on the current user before the age check, so it
                    // is set even for data too old to load; a null AccountManager or CurrentUser
                    // throws here and the catch below logs it.
                    _host.AccountManager.CurrentUser.LastestLoginTime = cachedTime;
                    // A section stamped 31 days before the current server time is skipped, while
                    // one stamped 29 days before is loaded.
                    if (cachedTime.AddDays(30).CompareTo(User.ServerTime) < 0)
                        return;
                }
                load(root);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("加载本地缓存失败",
                    string.Format("{0}\r\n{1}", filename, ex.Message),
                    ClientLogLevel.Error);
            }
        }

        /// <summary>
        /// The finally block picks the node to return whether or not the file loaded: the document
        /// itself for an empty xpath, else the node at xpath, created if absent. A missing or
        /// unreadable file therefore yields an empty document with just that path.
        /// </summary>
        private XmlNode GetXmlNodeFromFile(string filename, string xpath, object syncObj)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode node = null;
            try
            {
                if (File.Exists(filename))
                {
                    lock (syncObj)
                    {
                        // 文件被外部程序访问时，等待后重试一次
                        try
                        {
                            // If the second attempt below also fails, the outer catch logs it and
                            // the caller gets an empty document.
                            doc.Load(filename);
                        }
                        catch (IOException)
                        {
                            System.Threading.Thread.Sleep(1000);
                            doc.Load(filename);
                        }
                    }

                    XmlNode root = doc.DocumentElement;
                    if (root != null)
                    {
                        XmlAttribute att = root.Attributes[XA_StoreMode];
                        if (att != null)
                        {
                            // The decompressed text replaces the root's content; a leading text
                            // node, such as compressed text left in place when DecodeMode1 fell
                            // back to its input, is removed so only element sections remain.
                            if (att.Value == "1")
                            {
                                string innerXml = root.InnerXml;
                                root.InnerXml = DecodeMode1(innerXml);
                                if (root.FirstChild is XmlText)
                                {
                                    root.RemoveChild(root.FirstChild);
                                }
                            }
                            else
                            {
                                // Any other StoreMode value clears the content, so such a file is
                                // treated as empty; a file with no StoreMode attribute keeps its
                                // plain XML as it stands.
                                root.InnerXml = string.Empty;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteGeneral("GetXmlNodeFromFile Error", "filename:" + filename + " xpath:" + xpath + " message:" + ex.Message + "\r\n" + ex.ToString());
            }
            finally
            {
                if (string.IsNullOrEmpty(xpath))
                    node = doc;
                else
                    node = XmlHelper.MakeSureChildPathExists(doc, xpath);
            }
            return node;
        }
        #endregion
        #region WindowsUserCfg (客户端窗口配置 用户部分)
        /// <summary>
        /// 从本地加载 用户设置
        /// </summary>
        /// <param name="load"></param>
        public void LoadWindowsUserCfg(PersistentDelegate load)
        {
            // Loaded without the timestamp check, so it is read however old the stamp is and does
            // not update the user's login time; the file is shared by all users.
            DoLoadData(load, _pathCfgWnd, XN_RootConfig + "/" + XN_UserConfig, _syncObjCfgWnd, false);
        }
        public void SaveWindowsUserCfg(PersistentDelegate save)
        {
            DoSaveData(save, _pathCfgWnd, XN_RootConfig + "/" + XN_UserConfig, _syncObjCfgWnd);
        }
        #endregion
        #region UDBCfg (UDB的相关数据)
        public void LoadAccountsData(PersistentDelegate load)
        {
            // Shares configuration.dat and its lock with the window user configuration, under its
            // own AccountsData section.
            DoLoadData(load, _pathCfgWnd, XN_RootConfig + "/" + "AccountsData", _syncObjCfgWnd, false);
        }
        public void SaveLocalAccountsData(PersistentDelegate save)
        {
            DoSaveData(save, _pathCfgWnd, XN_RootConfig + "/" + "AccountsData", _syncObjCfgWnd);
        }
        #endregion
        #region ZenmevioCfg (ZENMEVIO 客户端配置)
        public void SaveSystemConfig(PersistentDelegate save)
        {
            // Saves are skipped while SaveMyInfo is off, but loads are not gated, so a file
            // written earlier is still read.
            if (!_host.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo)
                return;
            DoSaveData(save, _pathCfgZenmevio, XN_RootConfig + "/" + XN_SystemConfig, _syncObjCfgZenmevio);
        }
        public void LoadSystemConfig(PersistentDelegate load)
        {
            DoLoadData(load, _pathCfgZenmevio, XN_RootConfig + "/" + XN_SystemConfig, _syncObjCfgZenmevio);
        }
        public void SaveZenmevioUserConfig(PersistentDelegate save)
        {
            if (!_host.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo)
                return;
            DoSaveData(save, _pathCfgZenmevio, XN_RootConfig + "/" + XN_UserConfig, _syncObjCfgZenmevio);
        }
        public void LoadZenmevioUserConfig(PersistentDelegate load)
        {
            DoLoadData(load, _pathCfgZenmevio, XN_RootConfig + "/" + XN_UserConfig, _syncObjCfgZenmevio);
        }
        #endregion
        #region userINfo (个人信息)
        public void SaveUserInfo(PersistentDelegate save)
        {
            if (!_host.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo)
                return;
            // userinfo.dat holds two sections, UserInfo/personal and UserInfo/services, saved
            // independently under the same lock.
            DoSaveData(save, _pathUserInfo, "UserInfo/personal", _syncObjUserInfo);
        }

        public void LoadUserInfo(PersistentDelegate load)
        {
            DoLoadData(load, _pathUserInfo, "UserInfo/personal", _syncObjUserInfo);
        }
        /// <summary>
        /// 服务的相关信息
        /// 在用户退出之后，就会清理相应的服务信息
        /// 所以，必须保存下来
        /// </summary>
        /// <param name="load"></param>
        public void LoadSubscribedServiceInfos(PersistentDelegate load)
        {
            // Shares userinfo.dat with the personal section and is subject to the same 30-day
            // timestamp check.
            DoLoadData(load, _pathUserInfo, "UserInfo/services", _syncObjUserInfo);
        }
        #endregion
        #region Contacts (联系人)
        public void SaveContacts(PersistentDelegate save)
        {
            if (!_host.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo)
                return;
            // contacts.dat holds a single ContactList section.
            DoSaveData(save, _pathContacts, "ContactList", _syncObjContacts);
        }

        public void LoadContacts(PersistentDelegate load)
        {
            DoLoadData(load, _pathContacts, "ContactList", _syncObjContacts);
        }

        // 重要联系人，包括，发起过回话，或者发送过邮件
        public void SaveRecentBuddies(PersistentDelegate save)
        {
            if (!_host.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo)
                return;
            // recentBuddies.dat has its own file and lock, separate from contacts.dat.
            DoSaveData(save, _pathRecentBuddies, "RecentBuddies", _syncObjRecentBuddies);
        }

        public void LoadRecentBuddies(PersistentDelegate load)
        {
            DoLoadData(load, _pathRecentBuddies, "RecentBuddies", _syncObjRecentBuddies);
        }

        /// <summary>
        /// 保存定时短信
        /// </summary>
        /// <param name="save"></param>
        public void SaveScheduleSmses(PersistentDelegate save)
        {
            if (!_host.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo)
                return;
            // scheduleSms.dat holds a single ScheduleSms section under its own lock.
            DoSaveData(save, _pathScheduleSms, "ScheduleSms", _syncScheduleSms);
        }
        public void LoadScheduleSmses(PersistentDelegate load)
        {
            DoLoadData(load, _pathScheduleSms, "ScheduleSms", _syncScheduleSms);
        }
        /// <summary>
        /// 已订阅的服务信息
        /// </summary>
        /// <param name="save"></param>
        public void SaveSubscribedServiceInfos(PersistentDelegate save)
        {
            if (!_host.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo)
                return;
            DoSaveData(save, _pathUserInfo, "UserInfo/services", _syncObjUserInfo);
        }
        #endregion
        #region Permission 权限信息保存
        public void SavePermissions(PersistentDelegate save)
        {
            if (!_host.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo)
                return;
            // permissions.dat holds a single permissions section under its own lock.
            DoSaveData(save, _pathPermissions, "permissions", _syncObjPermissions);
        }

        public void LoadPermissions(PersistentDelegate load)
        {
            DoLoadData(load, _pathPermissions, "permissions", _syncObjPermissions);
        }
        #endregion

        #region Plugins - 缓存格式
        /// <summary>
        /// 将插件数据写到对应的文件中，每个插件一个文件
        /// </summary>
        public void SavePluginData(string pluginName, PersistentDelegate save)
        {
            if (!_host.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo)
                return;
            // Each plugin gets its own file named after pluginName, and the empty xpath hands the
            // delegate the whole XmlDocument rather than a section node.
            string filePath = _pathPlugins + pluginName + ".dat";
            DoSaveData(save, filePath, string.Empty, _syncObjPlugins);
        }

        /// <summary>
        /// 获取插件数据
        /// </summary>
        public void LoadPluginData(string pluginName, PersistentDelegate load)
        {
            // The path is built by concatenation, so it is never null even before LoadById, and
            // the early return on an empty filename does not apply.
            string filePath = _pathPlugins + pluginName + ".dat";
            DoLoadData(load, filePath, string.Empty, _syncObjPlugins);
        }
        #endregion

        //---------------------------通讯簿------------------------------------
        /// <summary>
        /// 保存通讯簿
        /// </summary>
        /// <param name="save"></param>
        public void SaveAddressBookData(PersistentDelegate save)
        {
            if (!_host.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo)
                return;
            // AddressBook.dat holds a single AddressBook section.
            DoSaveData(save, _pathAddressBook, "AddressBook", _syncObjPhoneBook);
        }

        /// <summary>
        /// 加载通讯簿
        /// </summary>
        /// <param name="load"></param>
        public void LoadAddressBookData(PersistentDelegate load)
        {
            DoLoadData(load, _pathAddressBook, "AddressBook", _syncObjPhoneBook);
        }

        /// <summary>
        /// The mobile phone book, beside the address book in its own file.
        /// </summary>
        public void SavePhonebookData(PersistentDelegate save)
        {
            if (!_host.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo)
                return;
            // The path is built from _dirZenmevio at call time; it shares _syncObjPhoneBook with
            // the address book even though it is a separate file.
            DoSaveData(save, _dirZenmevio + "MobilePhoneBook.dat", "MobilePhoneBook", _syncObjPhoneBook);
        }

        public void LoadPhonebookData(PersistentDelegate load)
        {
            DoLoadData(load, _dirZenmevio + "MobilePhoneBook.dat", "MobilePhoneBook", _syncObjPhoneBook);
        }
        #region Portrait - 缓存格式
        public bool SavePortrait(IicUri uri, Image portrait, Int32 crc)
        {
            bool result = false;

            try
            {
                // With SaveMyInfo off, portraits still get saved, but under TempDir + "Portraits\"
                // in the shared folder instead of the user's Portraits folder.
                string path = _host.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo ? BaseDirForPortrait : TempDir + "Portraits\\";

                // A null portrait or uri writes nothing and returns false; any exception also
                // returns false.
                if ((portrait != null) && (uri != null))
                {
                    // The CRC is written first as its 4 bytes in machine byte order, e.g. 1
                    // becomes 01 00 00 00 on a little-endian machine, and LoadPortrait reads it
                    // back the same way.
                    byte[] temp = BitConverter.GetBytes(crc);

                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }

                    // The file name comes from uri.ToUniqueString(), the same key
                    // LoadPortrait(IicUri) uses to find it.
                    string filename = path + uri.ToUniqueString() + ".dat";
                    lock (_syncObjPortraits)
                    {
                        // FileMode.Create truncates an existing portrait, so the CRC and JPEG
                        // always replace the old ones entirely.
                        using (FileStream fs = File.Open(filename, FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
                        {
                            fs.Write(temp, 0, temp.Length);
                            portrait.Save(fs, ImageFormat.Jpeg);
                            fs.Flush();
                            fs.Close();
                        }
                    }

                    result = true;
                }
            }
            catch
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Picks its folder by the same SaveMyInfo check as SavePortrait, so a portrait is found
        /// only while that setting matches the one in force when it was saved.
        /// </summary>
        public Image LoadPortrait(IicUri uri, out Int32 crc)
        {
            crc = 0;
            if (uri == null || !uri.IsValid)
            {
                return null;
            }

            if (_host.AccountManager == null || _host.AccountManager.CurrentUser == null)
            {
                return null;
            }

            string path = _host.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo ? BaseDirForPortrait : TempDir + "Portraits\\";
            string filename = path + uri.ToUniqueString() + ".dat";
           
            try
            {
                if (!File.Exists(filename))
                {                    
                    return null;
                }

                byte[] buf = null;

                lock (_syncObjPortraits)
                {
                    using (FileStream fs = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        // An empty file returns null with crc 0; a file of 1 to 3 bytes makes the
                        // buffer size negative, which throws and is logged by the catch below.
                        if (fs.Length == 0)
                        {
                            return null;
                        }
                        byte[] temp = new byte[4];
                        fs.Read(temp, 0, 4);
                        crc = BitConverter.ToInt32(temp, 0);
                        // Everything after the 4-byte CRC is the image, e.g. a 1,204-byte file
                        // gives 1,200 bytes of JPEG data.
                        buf = new byte[fs.Length - 4];
                        fs.Read(buf, 0, buf.Length);
                        fs.Close();
                    }
                }

                // The MemoryStream is left open because Image.FromStream needs its stream for as
                // long as the image is used.
                MemoryStream ms = new MemoryStream(buf);
                return Image.FromStream(ms);
            }
            catch (Exception e)
            {
                ClientLogger.WriteGeneral("加载本地头像失败",string.Format("{0}\r\n{1}", filename, e.Message), ClientLogLevel.Error);
                crc = 0;
                return null;
            }
        }

        /// <summary>
        /// Same layout and folder choice as the IicUri overload, but the file is named after
        /// internalID directly instead of uri.ToUniqueString().
        /// </summary>
        public Image LoadPortrait(string internalID, out Int32 crc)
        {
            crc = 0;
            if (string.IsNullOrEmpty(internalID))
            {
                return null;
            }

            if (_host.AccountManager == null || _host.AccountManager.CurrentUser == null)
            {
                return null;
            }

            string path = _host.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo ? BaseDirForPortrait : TempDir + "Portraits\\";
            string filename = path + internalID + ".dat";
          
            try
            {
                if (!File.Exists(filename))
                {
                    return null;
                }

                MemoryStream ms = null;
                lock (_syncObjPortraits)
                {
                    using (FileStream fs = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        if (fs.Length == 0)
                        {
                            return null;
                        }
                        byte[] temp = new byte[4];
                        fs.Read(temp, 0, 4);
                        crc = BitConverter.ToInt32(temp, 0);
                        byte[] buf = new byte[fs.Length - 4];
                        fs.Read(buf, 0, buf.Length);
                        fs.Close();
                        ms = new MemoryStream(buf);
                    }
                }
                return Image.FromStream(ms);
            }
            catch (Exception e)
            {
                ClientLogger.WriteGeneral("加载本地头像失败",
                    string.Format("{0}\r\n{1}", filename, e.Message),
                    ClientLogLevel.Error);
                crc = 0;
                return null;
            }
        }
        #endregion

        #region PersonalGroup

        public void LoadPersonalGroupCategorys(PersistentDelegate load)
        {
            // The categories file sits in the shared folder, and neither its load nor its save is
            // gated by SaveMyInfo, unlike SavePersonalGroups.
            DoLoadData(load, _pathPGroupCategorys, "PersonalGroups", _syncPgroups);
        }

        public void SavePersonalGroupCategorys(PersistentDelegate save)
        {
            DoSaveData(save, _pathPGroupCategorys, "PersonalGroups", _syncPgroups);
        }

        public void LoadPersonalGroups(PersistentDelegate load)
        {
            // PersonalGroups.dat is per user but uses the same lock and section name as the shared
            // categories file.
            DoLoadData(load, _pathPersonalGroups, "PersonalGroups", _syncPgroups);
        }

        public void SavePersonalGroups(PersistentDelegate save)
        {
            if (!_host.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo)
                return;
            DoSaveData(save, _pathPersonalGroups, "PersonalGroups", _syncPgroups);
        }
        #endregion

        #region Soldetia

        /// <summary>
        /// Appends the trimmed info as one line, creating the folder and an empty file first if
        /// needed. When the file's length plus the new text would pass the 50 MB cap, the file is
        /// first rewritten without its oldest lines. Failures are logged and never thrown to the
        /// caller.
        /// </summary>
        public void SaveSoldetiaData(string info, string filePath)
        {
            try
            {
                string _filepath = filePath;
                string _info = info.Trim();
                long _infoLength = Encoding.UTF8.GetByteCount(info);

                if (!File.Exists(_filepath))
                {
                    FileInfo _fileUserData = new FileInfo(_filepath);
                    string _directory = _fileUserData.DirectoryName;
                    if (!Directory.Exists(_directory))
                    {
                        Directory.CreateDirectory(_directory);
                    }
                    FileStream fs = File.Create(_filepath);
                    fs.Close();
                }
                FileInfo fi = new FileInfo(_filepath);
                long fileLength = fi.Length;
                // For example, a file of 52,428,000 bytes and a 1,000-byte line give 52,429,000,
                // which is over 52,428,800, so the file is trimmed before the append.
                if (fileLength + _infoLength > _soldetiaDataMaxSize)
                {
                    string _fileContext = string.Empty;
                    using (StreamReader sr1 = new StreamReader(_filepath, Encoding.UTF8))
                    {
                        int lineRow = 0;
                        StringBuilder contexts = new StringBuilder();
                        while (!sr1.EndOfStream)
                        {
                            string line = sr1.ReadLine();
                            // The lines read while lineRow is 0 through 1000 are dropped and the
                            // rest are kept in order; a file with no more lines than that ends up
                            // empty.
                            if (lineRow > 1000)//前1000条不要
                            {
                                contexts.AppendLine(line);
                            }
                            lineRow++;
                        }
                        _fileContext = contexts.ToString();
                        sr1.Close();
                    }
                    // Overwrites the file with the kept lines before the new line is appended
                    // below.
                    using (StreamWriter sw = new StreamWriter(_filepath, false))
                    {
                        sw.Write(_fileContext);
                        sw.Close();
                    }

                }

                // Opens in append mode, so the new line goes after whatever content is left once
                // any trim is done.
                using (StreamWriter sw = new StreamWriter(_filepath, true))
                {
                    sw.WriteLine(_info);
                    sw.Flush();
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteException("Soldetia 保存数据失败", ex);
            }
        }

        #endregion //Soldetia
    }
}
