/*
 * Keeps a user's custom emoticons in two places, image files in a per-user folder and an in-memory
 * dictionary, and records them in an XML map file beside the images. A second XML file holds a
 * recently used list of system and custom emoticons. The OwnerEmotions dictionary is filled on
 * first access: the map is read, entries whose image or thumbnail file is gone are pruned, and
 * then the recent list is loaded, since that step needs the dictionary. Adding, updating, clicking
 * and deleting change the dictionary and reread and rewrite the map file on each call. Downloads
 * and uploads run on thread-pool threads over HTTP, and requests for the same id share one
 * download, whose result reaches every waiting operation.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;
using Zenmevio.Client.Base;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;

namespace WelreTia.CustomEmotion
{
    /// <summary>
    /// Built only inside its assembly for one owning user; the constructor runs Init, which fixes
    /// every folder and file path before any other member can use them.
    /// </summary>
    public class CustomEmotionManager : ICustomEmotionManager, IDisposable
    {
        #region Nested types...

        /// <summary>
        /// 最近使用的表情项
        /// </summary>
        private class RecentlyUsedEntity : IComparable<RecentlyUsedEntity>
        {
            private string _id;
            /// <summary>
            /// 表情ID
            /// </summary>
            public string ID
            {
                get { return _id; }
                set { _id = value; }
            }

            private string _shortCut;
            /// <summary>
            /// 快捷键
            /// </summary>
            public string ShortCut
            {
                get { return _shortCut; }
                set { _shortCut = value; }
            }


            private DateTime? _lastClickDatetime;
            /// <summary>
            ///最后使用日期
            /// </summary>
            public DateTime? LastClickDatetime
            {
                get { return _lastClickDatetime; }
                set { _lastClickDatetime = value; }
            }


            private bool _isFetionEmoticon;
            /// <summary>
            /// 是否飞信表情
            /// </summary>
            public bool IsFetionEmoticon
            {
                get { return _isFetionEmoticon; }
                set { _isFetionEmoticon = value; }
            }

            /// <summary>
            /// 比较其它实体，用于排序
            /// </summary>
            /// <param name="other"></param>
            /// <returns></returns>
            public int CompareTo(RecentlyUsedEntity other)
            {
                int retInt;
                // Orders entries newest click first, with the shortcut breaking ties, because the
                // result is negated. Example: an entry clicked at 10:05 against one clicked at
                // 10:00 gives Compare = 1, negated to -1, so the 10:05 entry sorts first. Both
                // entities must have a LastClickDatetime, since .Value on a null one throws
                // InvalidOperationException.
                retInt = DateTime.Compare(this.LastClickDatetime.Value, other.LastClickDatetime.Value);
                if (retInt == 0)
                {
                    // String.Compare here is culture-sensitive, and a null shortcut sorts before a
                    // non-null one.
                    retInt = String.Compare(this.ShortCut, other.ShortCut);
                }
                return -retInt;//倒序比较
            }

            /// <summary>
            /// 重写Eqauls方法用于判断实体是否相等 
            /// </summary>
            /// <remarks>两个实体若ID相等则认为相等</remarks>
            /// <param name="obj"></param>
            /// <returns></returns>
            public override bool Equals(object obj)
            {
                // Equality rests on ID alone. _recentlyUsedList's Contains, IndexOf and Remove
                // therefore match a throwaway entity that carries only the right ID, and the
                // recent-list methods rely on this to find existing entries.
                RecentlyUsedEntity other = obj as RecentlyUsedEntity;
                if (other == null)
                {
                    return false;
                }
                return this.ID == other.ID;
            }
        }

        #endregion
        /// <summary>
        /// One page of the recent grid holds ROWCOUNT * COLUMNCOUNT = 5 * 11 = 55 emoticons.
        /// </summary>
        public const int ROWCOUNT = 5;
        public const int COLUMNCOUNT = 11;

        /// <summary>
        /// With three pages, the recent list is capped at 3 * 55 = 165 entries, both in memory and
        /// in the recent-list file.
        /// </summary>
        public const int RECENTPAGEMAXCOUNT = 3;//常用表情的最大页数

        #region Properties...

        /// <summary>
        /// The owning user supplies the settings, the base folders and the SaveMyInfo flag that
        /// Init and Dispose read. Setting it after construction does not move the folders, because
        /// Init only runs in the constructor.
        /// </summary>
        private User _currentUser;

        /// <summary>
        /// 所属用户信息
        /// </summary>
        public User CurrentUser
        {
            set { _currentUser = value; }
            get { return _currentUser; }
        }

        #endregion

        #region Continue Property  ...

        #region Path string

        #region 路径相关设置项

        private string _customEmotionSavePath;
        private string _customEmotionRecivedPath;
        private string _customEmotionConfigPath;
        private string _recentlyUsedEmotionConfigPath;
        #endregion

        public string CustomEmotionSavePath
        {
            get { return _customEmotionSavePath; }
        }

        public string CustomEmotionRecivedPath
        {
            get { return _customEmotionRecivedPath; }
        }

        /// <summary>
        /// 自定义表情图片路径
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetOwnerEmotionImagePath(string id)
        {
            // Owned images sit directly in the save folder as "<id>.fce". Their "<id>.thumb"
            // thumbnails sit beside them.
            return Path.Combine(_customEmotionSavePath, string.Format("{0}.{1}", id, "fce"));
        }

        /// <summary>
        /// 接收到的自定义表情图片路径
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public string GetReceivedCustomEmotionImagePath(string id)
        {
            // Received images use the same "<id>.fce" name but live in the Received subfolder. An
            // owned image and a received image with the same id can therefore exist side by side.
            return Path.Combine(_customEmotionRecivedPath, string.Format("{0}.{1}", id, "fce"));
        }
        #endregion

        #region  字典 和 影射表
        private CustomEmotionDictionary _ownerEmotions;

        /// <summary>
        /// 自定义表情列表
        /// </summary>
        public CustomEmotionDictionary OwnerEmotions
        {
            get
            {
                // Lazy load: the field is assigned before LoadLocalCustomEmotions runs. Calls that
                // the load makes back into OwnerEmotions therefore get this same dictionary and do
                // not start a second load.
                if (_ownerEmotions == null)
                {
                    _ownerEmotions = new CustomEmotionDictionary();
                    LoadLocalCustomEmotions();
                }
                return _ownerEmotions;
            }
        }
        #endregion

        #region 用户设置项
        private long MaxCustomEmotionLength
        {
            get
            {
                // The size limit is read from system settings on every call and compared in
                // AddOwnerEmotion against FileInfo.Length, so it is a byte count.
                return CurrentUser.Configuration.SystemSetting.SysConversationSetting.MaxEmotionPicSize;
            }
        }

        #region Size

        private Size? _maxSize = null;
        private Size MaxCustomEmotionSize
        {
            get
            {
                // The setting is a "width*height" string, for example "120*120" becomes Size(120,
                // 120). It is parsed once and cached, so later setting changes are not seen. A
                // value without a '*' or with non-numeric parts throws.
                if (!_maxSize.HasValue)
                {
                    int width = Convert.ToInt32(CurrentUser.Configuration.SystemSetting.SysConversationSetting.MaxEmotionPicRect.Split('*')[0]);
                    int height = Convert.ToInt32(CurrentUser.Configuration.SystemSetting.SysConversationSetting.MaxEmotionPicRect.Split('*')[1]);
                    _maxSize = new Size(width, height);
                }
                return _maxSize.Value;
            }
        }
        #endregion

        /// <summary>
        /// Matched exactly, case included, against the codec's FormatDescription in
        /// AddOwnerEmotion. A format whose description is not one of these five strings is
        /// rejected.
        /// </summary>
        private string[] _imageAccpetFormt = new string[] { "JPG", "JPEG", "PNG", "GIF", "BMP" };
        #endregion

        #region 其他设置
        private int MaxCustomEmotionLimit
        {
            get
            {
                // AddOwnerEmotion refuses a new emoticon once the dictionary holds 1000 entries.
                return 1000;
            }
        }


        private int MaxShortCutLength
        {
            // AddOwnerEmotion cuts both the shortcut and the name to this many characters.
            get { return 8; }
        }

        private int ShowCountEveryPage
        {
            // Only thumbnails of the first 20 emoticons in the dictionary's list are kept in the
            // thumbnail cache.
            get { return 20; }
        }

        private int ThumbImageSize
        {
            // Edge length in pixels of the square thumbnail that AddOwnerEmotion writes to
            // "<id>.thumb".
            get { return 25; }
        }

        /// <summary>
        /// Thumbnail cache owned by the manager. Images placed here are disposed in Dispose, while
        /// thumbnails returned without being cached stay the caller's to dispose.
        /// </summary>
        private Dictionary<CustomEmotion, Image> _emotionthumbImages = new Dictionary<CustomEmotion, Image>();

        private Dictionary<CustomEmotion, Image> EmotionthumbImages
        {
            get { return _emotionthumbImages; }
            set { _emotionthumbImages = value; }
        }

        #endregion
        #endregion
        internal CustomEmotionManager(User owner)
        {
            _currentUser = owner;
            Init();
        }

        /// <summary>
        /// 初始化设置
        /// </summary>
        private void Init()
        {
            // With SaveMyInfo on, the folder sits under the persistent base directory and survives
            // sessions. With it off, the folder sits under the temp directory.
            string savePath = _currentUser.Configuration.UserSetting.SaveMyInfo ? _currentUser.PersistentManager.BaseDirForZenmevio : _currentUser.PersistentManager.TempDir;

            //不保留用户资料的话，单独存储使用缓存，不影响当前用户的表情文件加载
            if (!_currentUser.Configuration.UserSetting.SaveMyInfo)
            {
                // A random subfolder keeps this session's files apart from a saved user's files.
                // The backslash matters because the next step appends "CustomEmotion\\" by plain
                // string concatenation. The Delete clears any leftover folder of the same name,
                // and its empty catch absorbs the usual case where the folder does not exist.
                savePath = Path.Combine(savePath, Path.GetRandomFileName()) + "\\";

                try
                {
                    //重新创建Temp的文件夹，为了不影响正常情况下的加载操作，有可能会新生成的路径已经存在，这边进行一次删除操作
                    Directory.Delete(savePath, true);
                }
                catch { }
            }

            // The trailing separator is kept because later code joins paths with Path.Combine.
            // Received images get their own subfolder. The folder is this system's path: native
            // GDI+ (the thumbnails, the pictures) does not see Mono's mapping of backslashes.
            _customEmotionSavePath = (savePath + "CustomEmotion\\").Replace('\\', Path.DirectorySeparatorChar);
            // Received, the map file and the recent-list file all live inside the save folder, so
            // deleting that folder in Dispose removes all of them.
            _customEmotionRecivedPath = Path.Combine(_customEmotionSavePath, "Received");
            _customEmotionConfigPath = Path.Combine(_customEmotionSavePath, "map.dat");
            _recentlyUsedEmotionConfigPath = Path.Combine(_customEmotionSavePath, "recentlyusedemoticons.dat");
            // Directory.CreateDirectory also creates missing parent folders, so the random temp
            // subfolder is made here as well.
            if (!Directory.Exists(_customEmotionSavePath))
            {
                Directory.CreateDirectory(_customEmotionSavePath);
            }
            if (!Directory.Exists(_customEmotionRecivedPath))
            {
                Directory.CreateDirectory(_customEmotionRecivedPath);
            }
        }

        private void AddOwnerEmotionToMemory(CustomEmotion emotion, bool sort)
        {
            try
            {
                // The key is the upper-cased id. Any exception from Add is logged rather than
                // thrown, so a failed entry is skipped and the rest of the load goes on.
                OwnerEmotions.Add(emotion.Id.ToUpper(), emotion);
                // The bulk load passes false and sorts once after its loop instead of after every
                // entry. Single adds pass true so the order is right at once.
                if (sort)
                {
                    OwnerEmotions.Sort();
                    OwnerEmotions.SortShortCuts();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void ManageThumbImages(CustomEmotion emotion, Image image)
        {
            // Caches the image only when the emotion is among the first ShowCountEveryPage entries
            // of LstEmoitons, compared with ==. Thumbnails further down the list are returned to
            // the caller uncached.
            for (int i = 0; i < ShowCountEveryPage; i++)
            {
                if (OwnerEmotions.LstEmoitons[i] == emotion)
                {
                    if (!EmotionthumbImages.ContainsKey(emotion))
                    {
                        EmotionthumbImages.Add(emotion, image);
                    }
                    break;
                }
            }
        }

        private void CreateNewEmotionConfig()
        {
            // Overwrites the map file with an empty <CustomEmotions version="1"/> root. It is used
            // both when the file is missing and when it cannot be parsed.
            using (XmlWriter writer = XmlWriter.Create(_customEmotionConfigPath))
            {
                writer.WriteStartElement("CustomEmotions");
                writer.WriteAttributeString("version", "1");
                writer.WriteEndElement();
            }
        }

        private XmlDocument LoadEmotionConfigXmlDocument()
        {
            XmlDocument doc = new XmlDocument();
            if (!File.Exists(_customEmotionConfigPath))
            {
                // A missing file is created first, so doc.Load below always has a file to read.
                CreateNewEmotionConfig();
            }
            try
            {
                doc.Load(_customEmotionConfigPath);
            }
            catch (Exception ex)
            {
                // On a parse failure the error is logged and the file is replaced with an empty
                // map. Every entry that was in it is lost, and the images stay on disk without a
                // record.
                ClientLogger.WriteGeneral("自定义表情配置读取异常", ex.ToString());
                CreateNewEmotionConfig();
                doc.Load(_customEmotionConfigPath);
            }
            return doc;
        }

        private void SaveEmotionConfigXmlDocument(XmlDocument doc)
        {
            doc.Save(_customEmotionConfigPath);
        }

        /// <summary>
        /// 加载有效的本地自定义的表情
        /// </summary>
        private void LoadLocalCustomEmotions()
        {
            // Called only from the OwnerEmotions getter. It reads the map, drops entries whose
            // files are missing, adds missing adddatetime attributes, clears shortcuts that clash
            // with system emoticons, saves the corrected file and loads the valid entries into
            // memory.
            XmlDocument doc = LoadEmotionConfigXmlDocument();

            // ChildNodes is a live list. Removing a node shifts the later ones down, so the i-- in
            // the removal branch makes the loop revisit the same index. Example: removing index 2
            // moves the old index 3 to 2, i-- makes i 1, and the loop's i++ checks index 2 again.
            for (int i = 0; i < doc.DocumentElement.ChildNodes.Count; i++)
            {
                XmlNode item = doc.DocumentElement.ChildNodes[i];
                if (item is XmlElement && item.Name.Equals("object"))
                {
                    CustomEmotion emotion = CustomEmotion.FromXml(item.OuterXml);

                    string existPath = Path.Combine(_customEmotionSavePath, string.Format("{0}.{1}", emotion.Id, "fce"));
                    string existPath2 = Path.Combine(_customEmotionRecivedPath, string.Format("{0}.{1}", emotion.Id, "fce"));
                    string thumbPath = Path.Combine(_customEmotionSavePath, string.Format("{0}.{1}", emotion.Id, "thumb"));


                    // An entry is kept only if its image exists in the save folder or in Received
                    // and its thumbnail exists in the save folder. Example: with only
                    // Received\X.fce and no X.thumb, the entry is removed.
                    if (!(File.Exists(existPath) || File.Exists(existPath2)) || !File.Exists(thumbPath))
                    {
                        //删除本地表情配置中已经不存在的表情配置
                        doc.DocumentElement.RemoveChild(item);
                        i--;
                    }
                    else
                    {
                        // When the attribute is absent, DateTime.Now is used and then written
                        // back. The saved file keeps that first-seen time, so the next load does
                        // not stamp the entry again.
                        emotion.AddDateTime = XmlHelper.ReadXmlAttributeDateTime(item, "adddatetime", DateTime.Now);
                        if (item.Attributes["adddatetime"] == null)
                        {
                            XmlAttribute attr = doc.CreateAttribute("adddatetime");
                            attr.Value = emotion.AddDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                            item.Attributes.Append(attr);
                        }
                        // A shortcut that shares a prefix with any system shortcut is cleared in
                        // memory and in the file. The emoticon stays but is typed by no shortcut.
                        // If the attribute is absent there is nothing to clear in the file.
                        if (ExistSameStartShortCutInSystemEmotions(emotion.ShortCut))
                        {
                            emotion.ShortCut = string.Empty;
                            if (item.Attributes["shortcut"] != null)
                            {
                                item.Attributes["shortcut"].Value = string.Empty;
                            }
                        }
                        // An entry whose id is blank after trimming stays in the file but is not
                        // added to memory.
                        if (emotion != null && !string.IsNullOrEmpty(emotion.Id.Trim()))
                        {

                            AddOwnerEmotionToMemory(emotion, false);
                        }
                    }
                }
            }

            // The file is saved after the loop, so the removals, the added dates and the cleared
            // shortcuts are all written in one write.
            SaveEmotionConfigXmlDocument(doc);

            if (OwnerEmotions.Count > 0)
            {
                OwnerEmotions.Sort();
                OwnerEmotions.SortShortCuts();
            }

            //加载最近使用的表情配置
            InitRecentlyUsedEmoticon();
        }

        /// <summary>
        /// 添加表情记录到配置文件中
        /// </summary>
        /// <param name="emotion"></param>
        private void AddEmotionConfig(CustomEmotion emotion)
        {
            // Appends one object element holding every field of the emotion. An emotion without an
            // expiry date gets an empty expiredate attribute, and dates use the "yyyy-MM-dd
            // HH:mm:ss" form that the loader reads.
            XmlDocument doc = LoadEmotionConfigXmlDocument();

            XmlNode newNode = doc.CreateElement("object");
            XmlAttribute newAttr;

            newAttr = doc.CreateAttribute("shortcut");
            newAttr.Value = emotion.ShortCut;
            newNode.Attributes.Append(newAttr);


            newAttr = doc.CreateAttribute("name");
            newAttr.Value = emotion.Name;
            newNode.Attributes.Append(newAttr);

            newAttr = doc.CreateAttribute("animated");
            newAttr.Value = emotion.Animated ? "1" : "0";
            newNode.Attributes.Append(newAttr);

            newAttr = doc.CreateAttribute("id");
            newAttr.Value = emotion.Id;
            newNode.Attributes.Append(newAttr);

            newAttr = doc.CreateAttribute("clicks");
            newAttr.Value = emotion.Clicks.ToString();
            newNode.Attributes.Append(newAttr);

            newAttr = doc.CreateAttribute("expiredate");
            newAttr.Value = !emotion.ExpireDate.HasValue ? string.Empty : emotion.ExpireDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
            newNode.Attributes.Append(newAttr);

            newAttr = doc.CreateAttribute("adddatetime");
            newAttr.Value = emotion.AddDateTime.ToString("yyyy-MM-dd HH:mm:ss");
            newNode.Attributes.Append(newAttr);

            doc.DocumentElement.AppendChild(newNode);
            SaveEmotionConfigXmlDocument(doc);
        }

        /// <summary>
        /// 更新配置文件中的记录
        /// </summary>
        /// <param name="emotion"></param>
        private void UpdateEmotionConfig(CustomEmotion emotion)
        {
            XmlDocument doc = LoadEmotionConfigXmlDocument();

            // The id is put straight into the XPath, and every matching node is updated. Each
            // attribute is overwritten only if the node already has it, so missing attributes are
            // not added. expiredate is written only when the emotion has one, so a cleared expiry
            // is not written to the file.
            XmlNodeList nodes = doc.SelectNodes(string.Format("//object[@id='{0}']", emotion.Id));
            foreach (XmlNode item in nodes)
            {
                if (item != null)
                {
                    if (item.Attributes["name"] != null)
                    {
                        item.Attributes["name"].Value = emotion.Name;
                    }
                    if (item.Attributes["clicks"] != null)
                    {
                        item.Attributes["clicks"].Value = emotion.Clicks.ToString();
                    }
                    if (item.Attributes["shortcut"] != null)
                    {
                        item.Attributes["shortcut"].Value = emotion.ShortCut;
                    }
                    if (emotion.ExpireDate.HasValue && item.Attributes["expiredate"] != null)
                    {
                        item.Attributes["expiredate"].Value = emotion.ExpireDate.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                }
            }
            SaveEmotionConfigXmlDocument(doc);
        }

        /// <summary>
        /// 移除表情配置记录
        /// </summary>
        /// <param name="emotion"></param>
        private void RemoveEmotionConfig(CustomEmotion emotion)
        {
            XmlDocument doc = LoadEmotionConfigXmlDocument();

            // Removes every object element with this id from the root and saves the file.
            XmlNodeList nodes = doc.SelectNodes(string.Format("//object[@id='{0}']", emotion.Id));
            foreach (XmlNode item in nodes)
            {
                if (item != null)
                {
                    doc.DocumentElement.RemoveChild(item);
                }
            }

            SaveEmotionConfigXmlDocument(doc);
        }

        private CustomEmoticonPackageManager _packageManager;
        /// <summary>
        /// Maps an emotion id to every operation waiting for that download. The map and its lock
        /// object are created in AsyncDownLoadEmotionImage, which is the only place that starts a
        /// download, so both exist before the worker thread uses them.
        /// </summary>
        private Dictionary<string, List<AsyncBizOperation>> _downloadingEmotions;
        private object _syncDownloadingObject;

        private void DownLoadCustomEmotionInThread(object data)
        {
            //由于目前默认下载表情会在登陆之后获取到，偶发现象登陆时刚获取完窗口抖动之后，文件流还未释放完，导致地址导致无法访问或不能写入的问题
            //现在暂时这边设置下载等待时间，好待之前的操作完成后再进行下载。
            Thread.Sleep(500);

            // The operation comes from AsyncDownLoadEmotionImage, which stores the emotion in
            // ContextForBiz before queueing this method.
            AsyncBizOperation op = data as AsyncBizOperation;
            CustomEmotion emotion = op.ContextForBiz as CustomEmotion;

            try
            {
                string uri = CurrentUser.Configuration.SystemSetting.SysConversationSetting.UriGetEmotion;
                // Without a download URI the waiting operations are failed at once rather than
                // left pending.
                if (string.IsNullOrEmpty(uri))
                {
                    ClientLogger.WriteGeneral("自定义表情下载失败,下载地址为null");
                    FireEventAfterDownLoadEmotion(emotion.Id, false);
                    return;
                }

                // The id becomes part of a file name, so the resolved path must stay inside the
                // Received folder. Example: an id of "..\a" gives Received\..\a.fce, which
                // resolves to the save folder's a.fce. That is outside Received, so the id is
                // refused.
                if (!IsPathInsideFolder(GetReceivedCustomEmotionImagePath(emotion.Id), _customEmotionRecivedPath))
                {
                    ClientLogger.WriteGeneral("自定义表情下载失败,表情ID无效", emotion.Id);
                    FireEventAfterDownLoadEmotion(emotion.Id, false);
                    return;
                }

                // The id is appended to the query string as it is.
                uri = string.Format("{0}?id={1}", uri, emotion.Id);

                int retryNum = 0;//用于记录重试次数
                // The loop repeats only when the server answers 426 or 520, or gives no response
                // at all. Every other outcome leaves by break or by a throw to the outer catch.
                while (true)
                {
                    HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(uri, emotion, false, true);
                    request.Accept = "image/*";
                    try
                    {
                        using (HttpWebResponse zenmevioResp = (HttpWebResponse)request.GetResponse())
                        {
                            if (zenmevioResp.StatusCode == HttpStatusCode.OK)
                            {
                                string savePath = GetReceivedCustomEmotionImagePath(emotion.Id);
                                if (File.Exists(savePath))
                                {
                                    //在多线程环境下 可能有机会path检测通过时，有另外一个线程刚好创建文件创建文件
                                    //这时我们就等待一下文件创建完成
                                    Thread.Sleep(500);
                                }
                                else
                                {
                                    using (Stream stream = zenmevioResp.GetResponseStream())
                                    {
                                        using (FileStream fs = new FileStream(savePath, FileMode.Create))
                                        {
                                            byte[] buff = new byte[10 * 1024]; // 10k的缓冲大小
                                            int len = 0;
                                            int fileLen = 0;
                                            // Copies the response in 10 KB chunks, and fs.Position
                                            // follows the bytes written so far. Example: a
                                            // 25000-byte image is read as 10240, 10240 and 4520
                                            // bytes, written at positions 0, 10240 and 20480.
                                            while ((len = stream.Read(buff, 0, buff.Length)) > 0) // 当 >0 说明读取到数据
                                            {
                                                fs.Position = fileLen;
                                                fs.Write(buff, 0, len);
                                                fileLen += len;
                                            }
                                        }
                                    }
                                }
                                // Success is reported both after writing the file and when the
                                // file already existed, so every waiting operation hears of it
                                // either way.
                                FireEventAfterDownLoadEmotion(emotion.Id, true);
                            }
                            zenmevioResp.Close();
                        }
                        break;
                    }
                    catch (IOException ex)
                    {
                        // An IOException while a file with this id already exists, for example one
                        // another thread wrote, still counts as success. Without a file, the
                        // exception goes to the outer catch, which reports failure.
                        string savePath = GetReceivedCustomEmotionImagePath(emotion.Id);
                        if (File.Exists(savePath))
                        {
                            FireEventAfterDownLoadEmotion(emotion.Id, true);
                        }
                        else
                        {
                            throw ex;
                        }
                        break;
                    }
                    catch (WebException ex)
                    {
                        HttpWebResponse exResp = ex.Response as HttpWebResponse;
                        // A WebException without a response is treated as 426, so it is retried
                        // like a 426 or 520 status. The first failure finds retryNum at 0, and the
                        // throw comes when it is 6, so there are up to seven attempts with 3
                        // seconds of sleep between them.
                        int statusCode = (int)(exResp == null ? HttpStatusCode.UpgradeRequired : exResp.StatusCode);
                        if (statusCode == 426 || statusCode == 520)
                        {
                            if (retryNum > 5)
                            {
                                ClientLogger.WriteGeneral(string.Format("自定义表情下载{0}此后失败!", retryNum), ex.ToString());
                                throw ex;
                            }
                            System.Threading.Thread.Sleep(3 * 1000);
                            retryNum++;
                            continue;
                        }
                        throw ex;
                    }
                    catch (Exception e)
                    {
                        throw e;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure ends here and is reported, so the operations for this id get an
                // error and leave the pending map.
                ClientLogger.WriteGeneral("自定义表情下载失败", ex.ToString());
                FireEventAfterDownLoadEmotion(emotion.Id, false);
            }
        }

        private static bool IsPathInsideFolder(string path, string folder)
        {
            // The folder is given exactly one trailing separator before the prefix test, so a
            // sibling such as "ReceivedX" does not pass as inside "Received". The test ignores
            // case, and GetFullPath resolves any ".." segments in the path first.
            string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
        }

        private void FireEventAfterDownLoadEmotion(string id, bool success)
        {
            // Runs under the same lock that AsyncDownLoadEmotionImage uses, so no operation can
            // join the list while it is being fired.
            lock (_syncDownloadingObject)
            {
                if (_downloadingEmotions.ContainsKey(id))
                {
                    try
                    {
                        foreach (AsyncBizOperation op in _downloadingEmotions[id])
                        {
                            if (success)
                            {
                                op.FireSuccessedInUiThread(EventArgs.Empty);
                            }
                            else
                            {
                                op.FireZenmevioErrorInUiThread(
                                    new ZenmevioErrorEventArgs(string.Empty));
                            }
                        }
                    }
                    finally
                    {
                        // The id is removed in finally, so a handler that throws still clears it,
                        // and a later request for the same id starts a new download.
                        _downloadingEmotions.Remove(id);
                    }
                }
            }
        }



        private void UploadAfterCheckInThread(object data)
        {
            List<CustomEmotion> emotions = data as List<CustomEmotion>;
            string uri = CurrentUser.Configuration.SystemSetting.SysConversationSetting.UriCheckEmotion;
            if (string.IsNullOrEmpty(uri))
            {
                ClientLogger.WriteGeneral("自定义表情检测失败: uri null");
                return;
            }
            try
            {
                HttpWebRequest request = ConnectionFactory.CreateHttpWebRequest(uri, null, true, true);

                using (Stream stream = request.GetRequestStream())
                {
                    using (XmlTextWriter writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8))
                    {
                        writer.WriteStartDocument();
                        writer.WriteStartElement("args");
                        writer.WriteStartElement("files");
                        foreach (CustomEmotion item in emotions)
                        {
                            writer.WriteStartElement("file");
                            writer.WriteAttributeString("id", item.Id);
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                        writer.WriteEndElement();
                    }
                }

                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    using (Stream stream = response.GetResponseStream())
                    {
                        XmlDocument doc = new XmlDocument();
                        // No resolver, so parsing the server's reply fetches no external DTDs or
                        // entities.
                        doc.XmlResolver = null;
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            doc.LoadXml(reader.ReadToEnd());
                        }

                        // The reply is read as the root's first child holding one node per file.
                        // Each node has id, status-code and optional expires attributes.
                        foreach (XmlNode item in doc.DocumentElement.ChildNodes[0].ChildNodes)
                        {
                            if (item.Attributes["status-code"] != null && item.Attributes["status-code"].Value == "200")
                            {
                                // The loop runs backwards, so removing emotions[i] does not shift
                                // an index the loop still has to visit.
                                for (int i = emotions.Count - 1; i >= 0; i--)
                                {
                                    if (emotions[i].Id == item.Attributes["id"].Value)
                                    {
                                        double expiresSeconds;
                                        if (item.Attributes["expires"] != null && double.TryParse(item.Attributes["expires"].Value, out expiresSeconds))
                                        {
                                            // expires counts seconds from now. Example: "86400"
                                            // sets ExpireDate to one day from the time of this
                                            // call.
                                            emotions[i].ExpireDate = DateTime.Now.AddSeconds(expiresSeconds);
                                            UpdateEmotionConfig(emotions[i]);
                                        }
                                        //不需要上传
                                        emotions.Remove(emotions[i]);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }

            //剩下的分中继需要发送
            foreach (CustomEmotion item in emotions)
            {
                // Each remaining emotion is uploaded on its own pool thread, so one failure does
                // not stop the others.
                ThreadPool.QueueUserWorkItem(new WaitCallback(UploadEmotionInThread), item);
            }
        }

        private void UploadEmotionInThread(object context)
        {
            CustomEmotion emotion = context as CustomEmotion;
            try
            {
                string uri = CurrentUser.Configuration.SystemSetting.SysConversationSetting.UriSetEmotion;
                // The image is loaded only to read its RawFormat for the content type, and the
                // finally below disposes it. The upload body is read from the owned image path,
                // not from this Image.
                Image image = GetEmotionImageById(emotion.Id);

                if (string.IsNullOrEmpty(uri))
                {
                    ClientLogger.WriteGeneral("自定义表情上传失败,uri = null");
                    return;
                }
                if (image == null)
                {
                    ClientLogger.WriteGeneral("自定义表情上传失败,image = ull");
                    return;
                }

                HttpWebRequest request = null;
                try
                {
                    uri = string.Format("{0}?id={1}", uri, emotion.Id);

                    request = ConnectionFactory.CreateHttpWebRequest(uri, null, true, true);
                    //采用客户端
                    //请求中指定'content-type'，值为 image/<image-format>
                    ImageCodecInfo codecInfo = ImageHelper.GetImageCodecInfo(image.RawFormat);
                    // The content type comes from the codec's description in lower case, for
                    // example "PNG" gives "image/png". With no codec found it falls back to
                    // "image/jpg".
                    request.ContentType = string.Format("image/{0}", codecInfo == null ? "jpg" : codecInfo.FormatDescription.ToLower());

                    using (Stream stream = request.GetRequestStream())
                    {
                        string path = GetOwnerEmotionImagePath(emotion.Id);
                        using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                        {
                            byte[] jpgBytes = new byte[fs.Length];
                            fs.Read(jpgBytes, 0, jpgBytes.Length);
                            stream.Write(jpgBytes, 0, jpgBytes.Length);
                        }
                    }
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException(ex);
                }
                finally
                {
                    if (image != null)
                    {
                        image.Dispose();
                        image = null;
                    }
                }

                HttpWebResponse response = null;
                try
                {
                    using (response = (HttpWebResponse)request.GetResponse())
                    {
                        string xml = string.Empty;
                        using (Stream stream = response.GetResponseStream())
                        {
                            //StreamReader通过继承 TextReader类提供了扫描字符流的类型化方法。
                            //用 StreamReader 实现的 TextReader 类的派生类还可以用于识别和转换系统中使用的任何其它编码
                            using (StreamReader reader = new StreamReader(stream))
                            {
                                xml = reader.ReadToEnd();
                            }
                        }
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.LoadXml(xml);
                        // A reply whose root has no status attribute counts as success.
                        string status = "200";
                        if (doc.DocumentElement.Attributes["status"] != null)
                        {
                            status = doc.DocumentElement.Attributes["status"].Value;
                        }
                        //不是200失败
                        if (status != "200")
                        {
                            ClientLogger.WriteGeneral("上传自定义表情失败,status=" + status);
                        }
                        else
                        {
                            XmlNode node = doc.DocumentElement.ChildNodes[0];
                            double expiresSeconds;
                            // On success the first child's expires attribute, in seconds, sets the
                            // new expiry and is written to the map, in the same way as in the
                            // check step.
                            if (node.Attributes["expires"] != null && double.TryParse(node.Attributes["expires"].Value, out expiresSeconds))
                            {
                                emotion.ExpireDate = DateTime.Now.AddSeconds(expiresSeconds);
                                UpdateEmotionConfig(emotion);
                            }
                        }
                        response.Close();
                    }
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteException("上传自定义表情失败", ex);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        #region Functions...

        internal static string GetShortCutDictionaryKey(string shortCut)
        {
            // Turns null into an empty string and returns any other shortcut unchanged, so both
            // null and empty give the same key.
            if (string.IsNullOrEmpty(shortCut))
            {
                return string.Empty;
            }
            return shortCut;
        }

        /// <summary>
        /// 初始化系统默认的自定义表情
        /// </summary>
        public void InitSystemCustomEmoticons()
        {
            try
            {
                // Imports each .ffl package from the startup DefaultCustomEmotion folder once per
                // save folder. ImportCompleted leaves an empty marker file with the package's name
                // under the save folder's DefaultCustomEmotion, and a package whose marker exists
                // is skipped. Exceptions are swallowed, so a missing or unreadable folder has no
                // effect.
                string packagePath = System.IO.Path.Combine(ZenmevioPathInfo.StartupPath, "DefaultCustomEmotion");
                string saveFile = System.IO.Path.Combine(_customEmotionSavePath, "DefaultCustomEmotion");
                if (!System.IO.Directory.Exists(packagePath))
                {
                    return;
                }
                if (!System.IO.Directory.Exists(saveFile))
                {
                    System.IO.Directory.CreateDirectory(saveFile);
                }
                System.IO.DirectoryInfo packageDir = new System.IO.DirectoryInfo(packagePath);
                System.IO.FileInfo[] packages = packageDir.GetFiles("*.ffl");
                // Returns before creating the package manager when there is nothing to import.
                if (packages.Length <= 0) return;
                CustomEmoticonPackageManager manager = new CustomEmoticonPackageManager(this._currentUser);
                manager.Completed += new EventHandler<CustomEmotionPackageCompleteEventArgs>(ImportCompleted);
                manager.Failed += new EventHandler<CustomEmotionPackageErrorEventArgs>(ImportFailed);
                string saveTemp;
                foreach (System.IO.FileInfo package in packages)
                {
                    saveTemp = System.IO.Path.Combine(saveFile, package.Name);
                    // No marker is written for a failed import, so that package is tried again the
                    // next time this method runs.
                    if (!System.IO.File.Exists(saveTemp))
                    {
                        Zenmevio.Client.Utils.ClientLogger.WriteGeneral("导入系统自定义表情", string.Format("开始导入文件：{0}", package.FullName));
                        manager.Import(package.FullName);
                    }//如果文件存在，则是导入过的系统表情
                }
            }
            catch
            {

            }
        }


        private void ImportFailed(object sender, CustomEmotionPackageErrorEventArgs e)
        {
            // Only logs. No marker is written, which is what makes the package retried later.
            ClientLogger.WriteGeneral("导入系统自定义表情", string.Format("导入文件失败：{0}\r\n{1}\r\n{2}", e.SrcFile, e.Message, e.InnerException));
        }


        private void ImportCompleted(object sender, CustomEmotionPackageCompleteEventArgs e)
        {
            try
            {
                string saveFile = System.IO.Path.Combine(_customEmotionSavePath, "DefaultCustomEmotion");
                string saveTemp = System.IO.Path.Combine(saveFile, System.IO.Path.GetFileName(e.SrcFile));
                // The empty file is only a marker of a completed import. Its content is never
                // read.
                using (System.IO.File.Create(saveTemp))
                {
                }
                Zenmevio.Client.Utils.ClientLogger.WriteGeneral("导入系统自定义表情", string.Format("完成导入文件：{0}\r\n成功导入表情：{1}\r\n导入表情错误：{2}", e.SrcFile, e.SuccessCount, e.ErrorList.Count));
            }
            catch
            {
            }
        }

        #region Owner CustomEmotion 本地资源操作
        /// <summary>
        /// 查看本地是否存在指定ID的表情图片
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool ExistEmotionImage(string id)
        {
            string ownPath = GetOwnerEmotionImagePath(id);
            string receivedPath = GetReceivedCustomEmotionImagePath(id);
            // True if the image exists as an owned file or as a received one. The thumbnail is not
            // checked.
            return System.IO.File.Exists(ownPath) || System.IO.File.Exists(receivedPath);
        }


        public bool ExistSameStartShortCut(string shortCut)
        {
            // The empty id excludes no loaded emotion, because the loader never adds one with a
            // blank id. The shortcut is checked against all owned shortcuts.
            return ExistSameStartShortCut(shortCut, string.Empty);
        }

        /// <summary>
        /// 检测与系统表情是否存在相同的前几个字符快捷键
        /// </summary>
        /// <param name="shortCut"></param>
        /// <returns></returns>
        public bool ExistSameStartShortCutInSystemEmotions(string shortCut)
        {
            // A conflict means either string is a prefix of the other. Example: a custom "ab"
            // conflicts with a system "abc", and "abcd" does too. StartsWith with a string
            // argument compares culture-sensitively.
            if (string.IsNullOrEmpty(shortCut))
            {
                return false;
            }
            return Array.Exists<string>(SystemEmoticons.SortedKeys, delegate(string s)
            {
                return shortCut.StartsWith(s) || s.StartsWith(shortCut);
            });
        }

        /// <summary>
        /// The ceID emotion is skipped, so an emotion being edited does not clash with its own
        /// shortcut. Blank or null shortcuts never conflict. An empty shortcut returns false at
        /// once, which lets a shortcut be cleared.
        /// </summary>
        public bool ExistSameStartShortCut(string shortCut, string ceID)
        {
            if (string.IsNullOrEmpty(shortCut))
            {
                return false;
            }
            foreach (CustomEmotion item in OwnerEmotions.LstEmoitons)
            {
                string otherShort = item.ShortCut;
                if (otherShort != null && !string.Empty.Equals(otherShort.Trim()) && !item.Id.Equals(ceID))
                {
                    if (otherShort.StartsWith(shortCut) || shortCut.StartsWith(otherShort))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region 获取图片资源
        /// <summary>
        /// 获取图片资源，接收的优先于自己的
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Image GetEmotionImageById(string id)
        {
            // The owned copy in the save folder is tried first, and the received copy only if the
            // owned one is missing. Null is returned when neither exists or the file cannot be
            // decoded. Image.FromFile keeps the file open until the image is disposed, so the
            // caller must dispose the result.
            string path = string.Empty;
            string file = string.Format("{0}.{1}", id, "fce");
            path = Path.Combine(_customEmotionSavePath, file);
            if (!File.Exists(path))
            {
                path = System.IO.Path.Combine(_customEmotionRecivedPath, file);
                if (!File.Exists(path))
                {
                    return null;
                }
            }

            Image image = null;
            try
            {
                image = Image.FromFile(path);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("读取自定义表情图片出错", ex.ToString());
            }

            return image;
        }

        public Image GetThumbnailEmotionImage(CustomEmotion emotion)
        {
            // Only emoticons in the owned dictionary have thumbnails, so any other emotion gets
            // null.
            if (!OwnerEmotions.ContainsKey(emotion.Id))
            {
                return null;
            }
            if (EmotionthumbImages.ContainsKey(emotion))
            {
                return EmotionthumbImages[emotion];
            }

            string path = Path.Combine(_customEmotionSavePath, string.Format("{0}.{1}", emotion.Id, "thumb"));
            try
            {
                // A new image is cached only for the first ShowCountEveryPage emoticons, and a
                // cached one is returned as the same shared instance on later calls. Callers must
                // not dispose a cached image.
                Image image = Image.FromFile(path);
                ManageThumbImages(emotion, image);
                return image;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("读取自定义表情缩略图出错", ex.ToString());
                return null;
            }
        }
        #endregion

        #region 添加更新删除表情

        /// <summary>
        /// Serializes whole AddOwnerEmotion calls, so two adds cannot both pass the limit and
        /// duplicate checks before either records its emotion.
        /// </summary>
        private object _addOwerEmticonLock = new object();

        /// <summary>
        /// 添加表情
        /// </summary>
        /// <param name="shortcut">快捷键</param>
        /// <param name="name">表情名</param>
        /// <param name="filepath">表情文件路径</param>
        /// <param name="status">表情操作状态</param>
        /// <returns></returns>
        public CustomEmotion AddOwnerEmotion(string shortcut, string name, string filepath, out CustomEmotionStatus status)
        {
            lock (_addOwerEmticonLock)
            {
                #region 检测参数是否符合要求
                // shortcut and name must not be null, since .Length is read first. Longer values
                // are cut, for example "abcdefghij" becomes "abcdefgh".
                if (shortcut.Length > MaxShortCutLength)
                {
                    shortcut = shortcut.Substring(0, MaxShortCutLength);
                }

                if (name.Length > MaxShortCutLength)
                {
                    name = name.Substring(0, MaxShortCutLength);
                }

                // The checks run in a fixed order, and the first one that fails sets the status.
                // For example, a shortcut equal to a system shortcut reports
                // ShortCutExistSystemEmotion even when the file is also missing.
                if (OwnerEmotions.Count >= MaxCustomEmotionLimit)
                {
                    //添加自定义表情达到数量限制
                    status = CustomEmotionStatus.LimitExceeded;
                    return null;
                }
                if (SystemEmoticons.ContainsKey(shortcut))
                {
                    //与系统默认表情快捷键冲突
                    status = CustomEmotionStatus.ShortCutExistSystemEmotion;
                    return null;
                }
                if (OwnerEmotions.GetEmotionByShortCut(shortcut) != null)
                {
                    //自定义表情之间快捷键冲突
                    status = CustomEmotionStatus.ShortCutExist;
                    return null;
                }
                if (ExistSameStartShortCutInSystemEmotions(shortcut))
                {
                    //与系统表情的快捷键有相同的前几个字符
                    status = CustomEmotionStatus.ExistSameStartShortInSystemEmotions;
                    return null;
                }
                if (ExistSameStartShortCut(shortcut))
                {
                    status = CustomEmotionStatus.ExistSameStartShort;
                    return null;
                }


                if (!File.Exists(filepath))
                {
                    status = CustomEmotionStatus.FileNotFound;
                    return null;
                }

                FileInfo file = new FileInfo(filepath);

                // The limit is compared with the file's length in bytes before the image is
                // decoded.
                if (file.Length > MaxCustomEmotionLength)
                {
                    //表情文件大小不符合默认
                    status = CustomEmotionStatus.FileLengthError;
                    return null;
                }

                Image bitmap = null;
                try
                {
                    bitmap = Image.FromFile(filepath);
                }
                catch
                {
                    if (bitmap != null)
                    {
                        bitmap.Dispose();
                    }
                    //表情格式错误。可能不是 JPG GIF BMP PNG
                    status = CustomEmotionStatus.FileFormatError;
                    return null;
                }

                ImageCodecInfo codecinfo = ImageHelper.GetImageCodecInfo(bitmap.RawFormat);

                // The decoded format must map to a codec whose description is one of
                // _imageAccpetFormt. An image that decodes but has another format, or no codec, is
                // rejected.
                if (codecinfo == null || Array.IndexOf<string>(_imageAccpetFormt, codecinfo.FormatDescription) == -1)
                {
                    //表情格式错误。可能不是 JPG GIF BMP PNG
                    status = CustomEmotionStatus.FileFormatError;
                    bitmap.Dispose();
                    return null;
                }
                // 图片尺寸大于设置默认尺寸
                if (bitmap.Size.Width > MaxCustomEmotionSize.Width ||
                    bitmap.Size.Height > MaxCustomEmotionSize.Height)
                {
                    status = CustomEmotionStatus.FileSizeError;
                    bitmap.Dispose();
                    return null;
                }

                // 检查是否和持有的表情文件相同
                string md5 = Zenmevio.Client.Utils.Cryptography.MD5Helper.GetFileMD5(filepath);
                if (OwnerEmotions.ContainsKey(md5))
                {
                    //相同的文件不添加
                    status = CustomEmotionStatus.FileExist;
                    bitmap.Dispose();
                    return null;
                }
                #endregion

                #region 处理表情文件

                // Files are named by that MD5. An image or thumbnail already on disk under that
                // name is reused rather than overwritten.
                string destFile = Path.Combine(_customEmotionSavePath, string.Format("{0}.{1}", md5, "fce"));
                string thumbFile = Path.Combine(_customEmotionSavePath, string.Format("{0}.{1}", md5, "thumb"));
                try
                {
                    if (!File.Exists(destFile))
                    {
                        File.Copy(filepath, destFile);
                    }
                    if (!File.Exists(thumbFile))
                    {
                        Image image = ImageHelper.GetSquareThumbnailImage(bitmap, ThumbImageSize);
                        image.Save(thumbFile);
                    }

                    CustomEmotion emotion = new CustomEmotion();

                    emotion.Id = md5;
                    emotion.ShortCut = shortcut;
                    emotion.Name = name;
                    // An image with more than one frame is marked animated.
                    emotion.Animated = ImageHelper.GetImageFrameCount(bitmap) > 1;
                    emotion.AddDateTime = DateTime.Now;

                    //入队
                    AddEmotionConfig(emotion);
                    AddOwnerEmotionToMemory(emotion, true);

                    status = CustomEmotionStatus.OK;
                    return emotion;
                }
                catch (IOException)
                {
                    status = CustomEmotionStatus.SaveError;
                    return null;
                }
                catch (Exception)
                {
                    status = CustomEmotionStatus.UnKonwError;
                    return null;
                }
                finally
                {
                    // Runs on success and on each failure after the image was decoded, so the
                    // source file is released in every case.
                    if (bitmap != null)
                    {
                        bitmap.Dispose();
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// 更新表情快捷键和表情名
        /// </summary>
        /// <param name="emotion"></param>
        /// <param name="shortCut">快捷键</param>
        /// <param name="name">表情名</param>
        /// <returns>更新的状态</returns>
        public CustomEmotionStatus UpdateOwnerEmotion(CustomEmotion emotion, string shortCut, string name)
        {
            // Nothing changes and nothing is written when both values already match.
            if (emotion.ShortCut == shortCut && emotion.Name == name)
            {
                return CustomEmotionStatus.OK;
            }

            if (emotion.ShortCut != shortCut)
            {
                // An empty new shortcut skips every check, so a shortcut can always be cleared.
                // Another emotion owning the exact shortcut, or any prefix clash with system or
                // other owned shortcuts, refuses the change with the matching status.
                if (!string.IsNullOrEmpty(shortCut))
                {
                    CustomEmotion temp = OwnerEmotions.GetEmotionByShortCut(shortCut);
                    if (temp != null && temp.Id != emotion.Id)
                    {
                        return CustomEmotionStatus.ShortCutExist;
                    }

                    if (SystemEmoticons.ContainsKey(shortCut))
                    {
                        return CustomEmotionStatus.ShortCutExistSystemEmotion;
                    }

                    if (ExistSameStartShortCutInSystemEmotions(shortCut))
                    {
                        return CustomEmotionStatus.ExistSameStartShortInSystemEmotions;
                    }

                    if (ExistSameStartShortCut(shortCut, emotion.Id))
                    {
                        return CustomEmotionStatus.ExistSameStartShort;
                    }
                }

                // Called while emotion.ShortCut still holds the old value. The new value is
                // assigned only afterwards, and then both orderings are rebuilt.
                OwnerEmotions.UpdateEmotionsByShortCut(emotion, shortCut);
                emotion.ShortCut = shortCut;
                OwnerEmotions.Sort();
                OwnerEmotions.SortShortCuts();
            }

            if (emotion.Name != name)
            {
                emotion.Name = name;
            }

            // The map is updated even when only the name changed. The file gets new name and
            // shortcut values only if those attributes already exist on the node.
            UpdateEmotionConfig(emotion);
            return CustomEmotionStatus.OK;
        }

        /// <summary>
        /// 删除表情
        /// </summary>
        /// <param name="emotion"></param>
        public void DeleteOwnerEmotion(CustomEmotion emotion)
        {
            // The emotion is removed from memory, from the map and from the recent list before its
            // files are deleted. A failed file delete therefore leaves only the image and
            // thumbnail on disk, with no entry pointing at them. Received copies with the same id
            // are not touched.
            OwnerEmotions.Remove(emotion.Id);
            if (!string.IsNullOrEmpty(emotion.ShortCut))
            {
                OwnerEmotions.SortShortCuts();
            }

            RemoveEmotionConfig(emotion);

            // Removing the recent entry can top the recent list back up with system emoticons
            // through CheckRecentEmoticonCount.
            RemoveRecentlyUsedEmoticon(emotion.Id);

            string file = Path.Combine(_customEmotionSavePath, string.Format("{0}.{1}", emotion.Id, "fce"));
            string thumb = Path.Combine(_customEmotionSavePath, string.Format("{0}.{1}", emotion.Id, "thumb"));
            try
            {
                if (System.IO.File.Exists(file))
                {
                    File.Delete(file);
                }
                if (System.IO.File.Exists(thumb))
                {
                    File.Delete(thumb);
                }
            }
            catch (IOException)
            {
                //文件被使用无法删除。等待下次读取配置表才删除。不在此处理异常
                ClientLogger.WriteGeneral("自定义表情图片删除失败,图片正在被使用!" + emotion.Id);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        #endregion

        #region 表情下载


        /// <summary>
        /// 异步下载自定义表情图片
        /// </summary>
        /// <param name="emotion"></param>
        /// <param name="op">异步操作对象</param>
        public void AsyncDownLoadEmotionImage(CustomEmotion emotion, AsyncBizOperation op)
        {
            // Coalesces downloads by id. Example: three calls for the same id before the first
            // finishes queue one worker thread, and all three operations are notified when it
            // ends. The emotion is stored on the operation because the worker reads it from
            // ContextForBiz.
            op.ContextForBiz = emotion;
            if (_downloadingEmotions == null)
            {
                _downloadingEmotions = new Dictionary<string, List<AsyncBizOperation>>();
            }

            if (_syncDownloadingObject == null)
            {
                _syncDownloadingObject = new object();
            }

            lock (_syncDownloadingObject)
            {
                if (_downloadingEmotions.ContainsKey(emotion.Id))
                {
                    _downloadingEmotions[emotion.Id].Add(op);
                    return;
                }
                else
                {
                    List<AsyncBizOperation> ops = new List<AsyncBizOperation>();
                    ops.Add(op);
                    _downloadingEmotions.Add(emotion.Id, ops);
                }
            }

            ThreadPool.QueueUserWorkItem(new WaitCallback(DownLoadCustomEmotionInThread), op);
        }

        /// <summary>
        /// 异步批量上传默认可用表情不存在的
        /// </summary>
        /// <param name="emotions"></param>
        public void AsyncUploadEmotionImages(List<CustomEmotion> emotions)
        {
            // Null or empty input does nothing and starts no thread.
            if (emotions == null || emotions.Count == 0) return;

            List<CustomEmotion> temp = new List<CustomEmotion>();
            // Builds a working copy without duplicates (by CustomEmotion equality) and without
            // emotions whose expiry is still in the future. Example: an emotion expiring tomorrow
            // is skipped, while one with no expiry or a past one is checked and possibly uploaded.
            // The backward loop leaves the copy in reverse order.
            for (int i = emotions.Count - 1; i >= 0; i--)
            {
                if (temp.Contains(emotions[i]))
                {
                    continue;
                }
                if (emotions[i].ExpireDate.HasValue && emotions[i].ExpireDate.Value >= DateTime.Now)
                {
                    continue;
                }
                temp.Add(emotions[i]);
            }

            if (temp.Count > 0)
            {
                // The copy, not the caller's list, goes to the worker, which removes entries from
                // it while checking.
                ThreadPool.QueueUserWorkItem(new WaitCallback(UploadAfterCheckInThread), temp);
            }
        }
        #endregion

        #region 点击计数

        /// <summary>
        /// 增加表情使用计数
        /// </summary>
        /// <param name="emotion"></param>
        public void AddClicks(CustomEmotion emotion)
        {
            // The click count feeds the dictionary's ordering, so both orderings are rebuilt
            // before the new count is saved to the map.
            emotion.Clicks = emotion.Clicks + 1;
            // 重新对Keys排序
            OwnerEmotions.Sort();
            OwnerEmotions.SortShortCuts();
            UpdateEmotionConfig(emotion);
        }

        /// <summary>
        /// 增加表情使用计数
        /// </summary>
        /// <param name="id"></param>
        public void AddClicks(string id)
        {
            // Looks the emotion up in the dictionary indexer by id and counts the click only when
            // a value is returned.
            CustomEmotion emotion = OwnerEmotions[id];
            if (emotion != null)
            {
                AddClicks(emotion);
            }
        }


        #endregion

        #endregion

        #region 实现IDisposable接口
        /// <summary>
        /// Frees what the manager holds: the dictionary entries, the cached thumbnail images and,
        /// for a user without SaveMyInfo, the whole session folder that Init created. Any exception
        /// is logged rather than thrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this.OwnerEmotions.Clear();
                foreach (Image image in this._emotionthumbImages.Values)
                {
                    image.Dispose();
                }
                this._emotionthumbImages.Clear();
                //删除独自创建的CustomEmotion文件目录
                if ((this._currentUser != null) &&
                    (this._currentUser.Configuration != null) &&
                    (this._currentUser.Configuration.UserSetting != null) &&
                    (!this._currentUser.Configuration.UserSetting.SaveMyInfo))
                {
                    // The save folder holds Received and both XML files, so a recursive delete
                    // removes everything this manager wrote for the session.
                    Directory.Delete(this._customEmotionSavePath, true);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        #endregion

        #region 最近使用表情管理逻辑实现

        /// <summary>
        /// Kept newest first and capped at 165 entries. It doubles as the lock object for the
        /// recent-list methods.
        /// </summary>
        private List<RecentlyUsedEntity> _recentlyUsedList = new List<RecentlyUsedEntity>();
        Dictionary<string, RecentlyUsedEntity> _recentlyUsedFirstPageDict = new Dictionary<string, RecentlyUsedEntity>();
        /// <summary>
        /// 加载最近使用表情的本地配置
        /// </summary>
        /// <returns></returns>
        private XmlDocument LoadResentlyUsedEmoticonConfigXmlDocument()
        {
            // Same pattern as the map loader: a missing file is created with an empty <Emotions
            // version="1"/> root, and an unparseable one is logged and replaced, losing its
            // entries.
            XmlDocument doc = new XmlDocument();
            if (!File.Exists(_recentlyUsedEmotionConfigPath))
            {
                using (XmlWriter writer = XmlWriter.Create(_recentlyUsedEmotionConfigPath))
                {
                    writer.WriteStartElement("Emotions");
                    writer.WriteAttributeString("version", "1");
                    writer.WriteEndElement();
                }
            }
            try
            {
                doc.Load(_recentlyUsedEmotionConfigPath);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("常用表情配置读取异常", ex.ToString());
                using (XmlWriter writer = XmlWriter.Create(_recentlyUsedEmotionConfigPath))
                {
                    writer.WriteStartElement("Emotions");
                    writer.WriteAttributeString("version", "1");
                    writer.WriteEndElement();
                }
                doc.Load(_recentlyUsedEmotionConfigPath);
            }
            return doc;
        }

        /// <summary>
        /// 保存配置
        /// </summary>
        /// <param name="doc"></param>
        private void SaveResentlyUsedEmoticonConfigXmlDocument(XmlDocument doc)
        {
            doc.Save(_recentlyUsedEmotionConfigPath);
        }

        /// <summary>
        /// 初始化常用表情
        /// </summary>
        private void InitRecentlyUsedEmoticon()
        {
            // Rebuilds the in-memory list from the file and saves the file with invalid and
            // over-cap entries removed. Finally it tops the list up to one page.
            _recentlyUsedList.Clear();

            XmlDocument doc = LoadResentlyUsedEmoticonConfigXmlDocument();


            // The file is read from last child to first. New clicks are appended at the end of the
            // file, so this order fills the list newest first. Going backwards also keeps
            // RemoveChild from shifting nodes not yet visited.
            for (int i = doc.DocumentElement.ChildNodes.Count - 1; i >= 0; i--)
            {
                XmlNode item = doc.DocumentElement.ChildNodes[i];
                if (item is XmlElement && item.Name.Equals("object"))
                {
                    // Once 165 entries are kept, every remaining, older object element is removed
                    // from the file without being read.
                    if (RecentlyUsedCount < RECENTPAGEMAXCOUNT * ROWCOUNT * COLUMNCOUNT)
                    {
                        RecentlyUsedEntity entity = new RecentlyUsedEntity();
                        entity.ID = XmlHelper.ReadXmlAttributeString(item, "id");
                        entity.ShortCut = XmlHelper.ReadXmlAttributeString(item, "shortcut");
                        bool? isFetionEmoticon = XmlHelper.ReadXmlAttributeBoolean(item, "fetionemoticon");
                        entity.LastClickDatetime = XmlHelper.ReadXmlAttributeDateTime(item, "lastclickdatetime");

                        // An entry is dropped when it has no id, no readable flag or no readable
                        // date, or when it is a custom emoticon that is no longer owned. It is
                        // also dropped when its id was already seen; since reading is newest
                        // first, the newer record of an id wins.
                        if (string.IsNullOrEmpty(entity.ID) ||         //读取不到自定义表情ID
                            isFetionEmoticon == null ||                 //读取不到是否系统表情标志
                            entity.LastClickDatetime == null ||         //读取不到最后使用日期
                            (!isFetionEmoticon.Value && !OwnerEmotions.ContainsKey(entity.ID)) ||   //该表情不存在且不是飞信表情
                            _recentlyUsedList.Contains(entity))     // 重复的项
                        {
                            doc.DocumentElement.RemoveChild(item);
                        }
                        else
                        {
                            entity.IsFetionEmoticon = isFetionEmoticon.Value;
                            _recentlyUsedList.Add(entity);
                        }
                    }
                    else
                    {
                        doc.DocumentElement.RemoveChild(item);
                    }
                }
            }
            SaveResentlyUsedEmoticonConfigXmlDocument(doc);
            CheckRecentEmoticonCount();
        }

        /// <summary>
        /// 检查常用表情数量是否达到一页（55个），不足时用系统表情补足
        /// </summary>
        private void CheckRecentEmoticonCount()
        {
            // Below one page of 55, system emoticons are added in DistinctList order, skipping
            // those already present by id, until the count reaches 55. Example: with 50 entries,
            // the first 5 absent system emoticons are added.
            if (RecentlyUsedCount < ROWCOUNT * COLUMNCOUNT)
            {
                XmlDocument doc = LoadResentlyUsedEmoticonConfigXmlDocument();
                for (int i = 0; i < SystemEmoticons.DistinctList.Count; i++)
                {
                    Emoticon emoticon = SystemEmoticons.DistinctList[i];
                    if (emoticon == null || string.IsNullOrEmpty(emoticon.Id)) continue;
                    RecentlyUsedEntity entity = new RecentlyUsedEntity();
                    entity.ID = emoticon.Id;
                    entity.ShortCut = emoticon.Shortcut;
                    entity.IsFetionEmoticon = true;
                    entity.LastClickDatetime = DateTime.Now;

                    int index = _recentlyUsedList.IndexOf(entity);

                    if (index < 0)//还不拥有该表情
                    {
                        // Each filler is placed first in the file but last in memory. Because the
                        // loader reads the file backwards, the next load also puts fillers after
                        // the clicked entries.
                        InsertRecentlyUsedEmoticonAtFirst(doc, entity);
                        _recentlyUsedList.Add(entity);
                        if (RecentlyUsedCount >= ROWCOUNT * COLUMNCOUNT)
                        {
                            break;
                        }
                    }
                }

                SaveResentlyUsedEmoticonConfigXmlDocument(doc);
            }
        }



        /// <summary>
        /// 最近使用表情的数量
        /// </summary>
        public int RecentlyUsedCount
        {
            get
            {
                return this._recentlyUsedList.Count;
            }
        }

        /// <summary>
        /// 获取常用表情
        /// </summary>
        /// <param name="start">起始下标</param>
        /// <param name="end">结束下标</param>
        /// <returns></returns>
        public List<Emoticon> GetRecentlyUsedEmoticons(int start, int end)
        {
            List<Emoticon> emoticons = new List<Emoticon>();
            // Returns entries in the half-open range [start, end), with end clamped to the count.
            // Example: with 60 entries, start 55 and end 110 become 55..60 and return 5 items. A
            // negative start, start past end, or start at or beyond the count returns an empty
            // list.
            if (start < 0 || start > end || start >= RecentlyUsedCount)
            {
                return emoticons;
            }

            if (end > RecentlyUsedCount) end = RecentlyUsedCount;

            try
            {

                // Uses the same lock as UpdateClickDatetime and RemoveRecentlyUsedEmoticon, so the
                // list does not change during the read. The bounds checked above are read before
                // the lock.
                lock (_recentlyUsedList)
                {
                    for (int i = start; i < end; i++)
                    {
                        RecentlyUsedEntity entity = _recentlyUsedList[i];
                        if (entity.IsFetionEmoticon)//飞信表情
                        {
                            emoticons.Add(SystemEmoticons.GetEmoticon(entity.ID));
                        }
                        else//自定义表情
                        {
                            string path = Path.Combine(_customEmotionSavePath, string.Format("{0}.{1}", entity.ID, "thumb"));
                            // Each custom thumbnail is loaded from its file on every call and
                            // handed to the CustomEmoticon. An exception, such as a missing
                            // thumbnail, ends the loop, and the items gathered so far are
                            // returned.
                            System.Drawing.Image bitmap = System.Drawing.Image.FromFile(path);
                            if (OwnerEmotions.ContainsKey(entity.ID))
                            {
                                CustomEmotion emoticon = OwnerEmotions[entity.ID];
                                CustomEmoticon customEmoticon = new CustomEmoticon(emoticon.ShortCut, bitmap, emoticon.Name, entity.ID);
                                emoticons.Add(customEmoticon);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
            return emoticons;
        }

        /// <summary>
        /// 更新最近使用表情的单击时间
        /// </summary>
        /// <param name="emoticon"></param>
        public void UpdateClickDatetime(Emoticon emoticon)
        {
            try
            {
                // Monitor locks are reentrant, so RemoveRecentlyUsedEmoticon can take the same
                // lock again when called from inside this block.
                lock (_recentlyUsedList)
                {
                    if (emoticon == null || string.IsNullOrEmpty(emoticon.Id)) return;


                    //加载最近表情实体
                    RecentlyUsedEntity tempEntity = new RecentlyUsedEntity();
                    tempEntity.ID = emoticon.Id;
                    tempEntity.ShortCut = emoticon.Shortcut;
                    // Only an emoticon of type SystemEmoticon is marked as a system entry. Every
                    // other emoticon is treated as custom and must be owned.
                    tempEntity.IsFetionEmoticon = emoticon is SystemEmoticon;
                    tempEntity.LastClickDatetime = DateTime.Now;

                    //检查用户的表情是否属于召唤表情，再检查表情的优先度
                    int index = _recentlyUsedList.IndexOf(tempEntity);
                    // An emoticon already on the first page (index 0 to 54) is left where it is,
                    // and its click time is not updated. Example: one at index 10 stays put, while
                    // one at index 70 moves to index 0.
                    if (index >= 0 && index < ROWCOUNT * COLUMNCOUNT)//常用表情列表中前X个拥有该表情
                    {
                        return;
                    }

                    //判断该项表情是否存在
                    if (!tempEntity.IsFetionEmoticon && !OwnerEmotions.ContainsKey(tempEntity.ID)) return;

                    //把记录写入文档
                    XmlDocument doc = LoadResentlyUsedEmoticonConfigXmlDocument();
                    // The file's old node for this id is replaced by a new one at the end of the
                    // file, which is where the backward loader looks for the newest entry.
                    AddRecentlyUsedEmoticon(doc, tempEntity);
                    SaveResentlyUsedEmoticonConfigXmlDocument(doc);

                    //写入内存中
                    if (_recentlyUsedList.Contains(tempEntity))//如果已经拥有该表情
                    {
                        // Removal matches by ID only, so the old entry goes before the new one is
                        // inserted at the front. The same id is never listed twice.
                        _recentlyUsedList.Remove(tempEntity);//移除该表情原始所在
                    }
                    _recentlyUsedList.Insert(0, tempEntity);//插入到第一项

                    //维持常用表情总队列的数量
                    while (RecentlyUsedCount > RECENTPAGEMAXCOUNT * ROWCOUNT * COLUMNCOUNT)
                    {
                        RemoveRecentlyUsedEmoticon(_recentlyUsedList[(RECENTPAGEMAXCOUNT * ROWCOUNT * COLUMNCOUNT)].ID);
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("常用表情配置更新异常", ex.ToString());
            }
        }

        /// <summary>
        /// 移除常用表情数据
        /// </summary>
        /// <param name="id"></param>
        private void RemoveRecentlyUsedEmoticon(string id)
        {
            try
            {
                lock (_recentlyUsedList)
                {
                    //移除本地配置
                    XmlDocument doc = LoadResentlyUsedEmoticonConfigXmlDocument();
                    // Only the first node with this id is removed from the file, while every
                    // in-memory entry with the id is matched by Equals.
                    XmlNode node = doc.SelectSingleNode(string.Format("//object[@id='{0}']", id));
                    if (node != null)
                    {
                        doc.DocumentElement.RemoveChild(node);
                        SaveResentlyUsedEmoticonConfigXmlDocument(doc);
                    }

                    //移除内存中关于该表情的数据
                    RecentlyUsedEntity entity = new RecentlyUsedEntity();
                    entity.ID = id;
                    if (_recentlyUsedList.Contains(entity))
                    {
                        // After removal the list is topped up to one page with system emoticons
                        // when needed, which is how a deleted custom emoticon is replaced.
                        _recentlyUsedList.Remove(entity);
                        //检查数量，当数量少于召唤数量（通过系统表情补足）
                        CheckRecentEmoticonCount();
                    }

                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("常用表情配置删除异常", ex.ToString());
            }
        }

        /// <summary>
        /// 把最近使用表情写入XML文件
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="entity"></param>
        private void AddRecentlyUsedEmoticon(XmlDocument doc, RecentlyUsedEntity entity)
        {
            // Changes only the in-memory document; the caller saves it. LastClickDatetime must be
            // set, because .Value is read. The flag is written as Boolean.ToString, "True" or
            // "False".
            XmlNode node = doc.SelectSingleNode(string.Format("//object[@id='{0}']", entity.ID));
            if (node != null)
            {
                doc.DocumentElement.RemoveChild(node);
            }
            node = doc.CreateElement("object");

            XmlAttribute attr;
            attr = doc.CreateAttribute("id");
            attr.Value = entity.ID;
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute("shortcut");
            attr.Value = entity.ShortCut;
            node.Attributes.Append(attr);


            attr = doc.CreateAttribute("fetionemoticon");
            attr.Value = entity.IsFetionEmoticon.ToString();
            node.Attributes.Append(attr);

            attr = doc.CreateAttribute("lastclickdatetime");
            attr.Value = entity.LastClickDatetime.Value.ToString("yyyy-MM-dd HH:mm:ss");
            node.Attributes.Append(attr);

            doc.DocumentElement.AppendChild(node);
        }

        /// <summary>
        /// 插入新的常用表情记录到第一行
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="entity"></param>
        private void InsertRecentlyUsedEmoticonAtFirst(XmlDocument doc, RecentlyUsedEntity entity)
        {
            // The new node goes before the first object element found anywhere in the document, or
            // at the end of the root when there is none. The caller saves the document after its
            // loop.
            XmlNode node = doc.SelectSingleNode("//object");
            XmlNode newNode = doc.CreateElement("object");

            XmlAttribute attr;
            attr = doc.CreateAttribute("id");
            attr.Value = entity.ID;
            newNode.Attributes.Append(attr);

            attr = doc.CreateAttribute("shortcut");
            attr.Value = entity.ShortCut;
            newNode.Attributes.Append(attr);

            attr = doc.CreateAttribute("fetionemoticon");
            attr.Value = entity.IsFetionEmoticon.ToString();
            newNode.Attributes.Append(attr);

            attr = doc.CreateAttribute("lastclickdatetime");
            attr.Value = entity.LastClickDatetime.Value.ToString("yyyy-MM-dd HH:mm:ss");
            newNode.Attributes.Append(attr);

            if (node != null)
            {
                doc.DocumentElement.InsertBefore(newNode, node);
            }
            else
            {
                doc.DocumentElement.AppendChild(newNode);
            }
        }
        #endregion
    }
}
