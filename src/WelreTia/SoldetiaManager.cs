using System;
using Zenmevio.Client;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;

namespace WelreTia
{
    /// <summary>
    /// Records environment information only while the user's setting is Permit, keeps collection
    /// and upload policy plus last record and upload times in a per-user XML file, and uploads the
    /// data file in batches from a timer.
    /// </summary>
    public class SoldetiaManager
    {
        private const string root = "<root></root>";
        private const string collectionFrequency = "collectionFrequency";
        private const string uploadSize = "uploadSize";
        private const string lastRecordtime = "lastRecordtime";
        private const string lastUploadtime = "lastUploadtime";
        private const int _uploadInterval = 18000;

        #region var
        private readonly User _currentUser;
        /// <summary>
        /// Batch limit in kilobytes; AsyncUploadSoldetiaData multiplies it by 1024, so 50 means 51200
        /// bytes.
        /// </summary>
        private int _uploadSize = 50;
        /// <summary>
        /// Compared against whole days since the last upload in Start.
        /// </summary>
        private int _collectionFrequency = 7;
        private DateTime _lastRecordtime = DateTime.MinValue;
        private DateTime _lastUploadtime = DateTime.MinValue;

        private readonly object _objLock = new object();
        private bool _isFirst;
        #endregion

        public SoldetiaManager(User user)
        {
            _currentUser = user;
            _currentUser.StatusChanged += CurrentUser_StatusChanged;
            _currentUser.Configuration.UserSetting.PropertiesChanged += UserSetting_PropertiesChanged;
        }

        private void UserSetting_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            // Only reacts while logged in; the status handler covers the moment of login.
            if (_currentUser.Status != UserAccountStatus.Logined) return;

            if (e.ContainsProperty("SOLDETIASetting"))
            {
                // Listeners are told only once the setting is decided, with null sender and
                // arguments.
                if ((SOLDETIASetting)_currentUser.Configuration.UserSetting.SoldetiaSetting != SOLDETIASetting.Unknow)
                    UserSoldetiaSettingChanged(null, null);

                if (UserSOLDETIASetting == SOLDETIASetting.Permit)
                    Start();
                else
                    GlobalTimer.Unregister(UploadTick);
            }
        }

        public event EventHandler UserSoldetiaSettingChanged = delegate { };

        public bool SoldetiaEnabled
        {
            get { return true; }
        }

        private string soldetiaCacheFileDir
        {
            get { return _currentUser.PersistentManager.BaseDirForWindows + _currentUser.InternalId + "\\Soldetia\\"; }
        }

        private string soldetiaConfigPath
        {
            get { return _currentUser.PersistentManager.BaseDirForWindows + _currentUser.InternalId + "\\Soldetia\\" + "SoldetiaConfig" + ".xml"; }
        }

        private string soldetiaDataFilePath
        {
            get { return _currentUser.PersistentManager.BaseDirForWindows + _currentUser.InternalId + "\\Soldetia\\" + "SoldetiaData" + ".dat"; }
        }

        /// <summary>
        /// The users soldetia setting.
        /// </summary>
        public SOLDETIASetting UserSOLDETIASetting
        {
            get { return _currentUser.Configuration.UserSetting.SoldetiaSetting.Value; }
            set
            {
                AsyncBizOperation aa = new AsyncBizOperation();
                _currentUser.Configuration.UserSetting.SoldetiaSetting.ProposedValue = value;
                _currentUser.PersonalInfo.CommitProposedProperties(aa);
            }
        }
      
        /// <summary>
        /// Drops the text silently unless the setting is Permit or when it is null or empty. Writes
        /// under _objLock so a record never interleaves with an upload reading and rewriting the
        /// same file. Write failures are logged, never thrown.
        /// </summary>
        public void Record(string info)
        {
            if (UserSOLDETIASetting != SOLDETIASetting.Permit)
                return;

            try
            {
                if (!string.IsNullOrEmpty(info))
                {
                    lock (_objLock)
                    {
                        SaveSoldetiaData(info);
                    }
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteException("向FEIP文件写入失败", e);
            }
        }

        private void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            // With the setting still Unknow nothing is started or stopped here;
            // UserSetting_PropertiesChanged starts the timer once the user decides.
            if (e.NewStatus == UserAccountStatus.Logined)
            {
                if (UserSOLDETIASetting == SOLDETIASetting.Permit)
                    Start();
                else if (UserSOLDETIASetting != SOLDETIASetting.Unknow)
                    GlobalTimer.Unregister(UploadTick);
            }
            else if (e.NewStatus == UserAccountStatus.Relogining || e.NewStatus == UserAccountStatus.Offline || e.NewStatus == UserAccountStatus.Logouting)
            {
                if (UserSOLDETIASetting == SOLDETIASetting.Permit)
                    GlobalTimer.Unregister(UploadTick);
            }
        }

        private void SaveSoldetiaData(string data)
        {
            _currentUser.PersistentManager.SaveSoldetiaData(data, soldetiaDataFilePath);
        }

        /// <summary>
        /// Takes an object so it can be queued on the thread pool. Missing policy attributes keep
        /// the current values.
        /// </summary>
        private void AsyncHttpGetSoldetiaTactic(object getTacticUrl)
        {
            bool isModifyed = false;
            try
            {
                string url = getTacticUrl + "?c=" + _currentUser.SsicUrlEncoded;
                var req = ConnectionFactory.CreateHttpWebRequest(url, null, true, true);
                req.ContentLength = 0;

                using (var rsp = (HttpWebResponse)req.GetResponse())
                {
                    if (rsp.StatusCode == HttpStatusCode.OK)
                    {
                        using (Stream sm = rsp.GetResponseStream())
                        {
                            var xml = new XmlDocument();
                            xml.Load(sm);
                            XmlNode xmlNode = xml.SelectSingleNode("//EnvironmentInfo");
                            int currentCollectionFrequency =
                                XmlHelper.ReadXmlAttributeInt32(xmlNode, collectionFrequency, _collectionFrequency);
                            if (_collectionFrequency != currentCollectionFrequency)
                            {
                                _collectionFrequency = currentCollectionFrequency;
                                isModifyed = true;
                            }
                            XmlNode uploadSizeNode = xml.SelectSingleNode("//UploadSize");
                            int currentUploadSize = XmlHelper.ReadXmlAttributeInt32(uploadSizeNode, "size", _uploadSize);
                            if (_uploadSize != currentUploadSize)
                            {
                                _uploadSize = currentUploadSize;
                                isModifyed = true;
                            }
                        }
                    }
                    else if (rsp.StatusCode == HttpStatusCode.NotFound)
                        ClientLogger.WriteGeneral("获取最新的FEIP下发策略失败");
                }

                // LoadLocalTactic deletes the config file after reading it, so on the first fetch
                // it is written back even when the policy did not change.
                if (isModifyed)
                {
                    RefreshTimer();
                    UpdateLocalTactic();
                }
                else if (_isFirst)  //保证启动时configration文件被创建
                    UpdateLocalTactic();
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }

        /// <summary>
        /// Takes lines from the front of the data file up to the size limit, sends them
        /// gzip-compressed, and on success keeps only the unread lines. The file is opened with
        /// FileShare.None so nothing else can open it during the upload.
        /// </summary>
        private void AsyncUploadSoldetiaData(string urlUpload)
        {
            FileStream fs = null;
            StreamReader loadFileReader = null;
            try
            {
                fs = new FileStream(soldetiaDataFilePath, FileMode.Open, FileAccess.Read, FileShare.None);
                loadFileReader = new StreamReader(fs);

                HttpWebRequest req = ConnectionFactory.CreateHttpWebRequest(urlUpload, null, true, false);
                using (StreamWriter sw = new StreamWriter(req.GetRequestStream()))
                {
                    StringBuilder sbUploadStr = new StringBuilder();
                    int byteSize = Encoding.UTF8.GetByteCount(sbUploadStr.ToString());
                    // The last line read can push the batch past the limit. For example, with a
                    // limit of 51200 bytes, 51000 bytes read and a 500-byte line, the batch is
                    // 51500 bytes. Lines are joined with no separator.
                    while (byteSize < _uploadSize * 1024)
                    {
                        string aline = loadFileReader.ReadLine();
                        if (aline == null) break;

                        sbUploadStr.Append(aline);
                        byteSize = Encoding.UTF8.GetByteCount(sbUploadStr.ToString());
                    }

                    // An empty data file sends nothing; the finally block still closes the file.
                    if (sbUploadStr.Length == 0)
                    {
                        sw.Close();
                        return;
                    }

                    string uploadstr = AddSoldetiaNode(sbUploadStr.ToString());
                    sw.WriteLine(GZipHelper.CompressString(uploadstr));
                    sw.Flush();
                    sw.Close();
                }

                using (HttpWebResponse rsp = (HttpWebResponse)req.GetResponse())
                {
                    if (rsp.StatusCode == HttpStatusCode.OK)
                    {
                        using (FileStream stream =
                               new FileStream(soldetiaCacheFileDir + "replace" + ".dat", FileMode.Create, FileAccess.Write, FileShare.None))
                        {
                            using (StreamWriter sw = new StreamWriter(stream))
                            {
                                // The reader is positioned just after the uploaded batch, so only
                                // the lines not yet sent are copied.
                                string aline = loadFileReader.ReadLine();
                                while (aline != null)
                                {
                                    sw.WriteLine(aline);
                                    sw.Flush();
                                    aline = loadFileReader.ReadLine();
                                }
                                sw.Close();
                            }
                            stream.Close();
                        }

                        // Closed before the copy because the FileShare.None handle would block
                        // overwriting the data file.
                        loadFileReader.Close();
                        File.Copy(soldetiaCacheFileDir + "replace" + ".dat", soldetiaDataFilePath, true);
                    }
                    else
                        ClientLogger.WriteGeneral("FEIP上传失败", rsp.StatusCode.ToString());
                }
            }
            catch (Exception e)
            {
                ClientLogger.WriteException("FEIP上传失败", e);
            }
            finally
            {
                if (loadFileReader != null)
                    loadFileReader.Close();
                if (fs != null)
                    fs.Close();
            }
        }

        /// <summary>
        /// 向字符串头中添加自定义标记
        /// </summary>
        private string AddSoldetiaNode(string uploadStr)
        {
            long sessionId = _currentUser.Sid;
            string sessionIdStr = sessionId.ToString();
            string phonenumber = _currentUser.MobileNo;
            string versionno = _currentUser.Configuration.SystemSetting.ClientVersion;
            string userid = _currentUser.InternalId;

            string headstr = string.Format("<SOLDETIA sid=\"{0}\" mobile=\"{1}\" version=\"{2}\" userId=\"{3}\">",
                                           sessionIdStr, phonenumber, versionno, userid);

            return headstr + uploadStr + "</SOLDETIA>";
        }

        private void Start()
        {
            // Must run first: the interval checks below use the times it loads.
            LoadLocalTactic();

            DateTime dtCurrent = DateTime.Now;
            TimeSpan curTimeSpan = new TimeSpan(dtCurrent.Ticks);
            TimeSpan lastRecordTimeSpan = new TimeSpan(_lastRecordtime.Ticks);
            // TimeSpan.Days counts whole days, so 7 days and 23 hours gives 7 and does not trigger
            // a record. A never-stored time of DateTime.MinValue always triggers one. Duration
            // makes a time in the future count as well.
            TimeSpan timeSpanOut = curTimeSpan.Subtract(lastRecordTimeSpan).Duration();
            if (timeSpanOut.Days > 7) //超过一周
                ThreadPool.QueueUserWorkItem(TimingRecord);

            GlobalTimer.Register(UploadTick, _uploadInterval);

            TimeSpan lastUploadTimeSpan = new TimeSpan(_lastUploadtime.Ticks);
            TimeSpan timeSpanUpOut = curTimeSpan.Subtract(lastUploadTimeSpan).Duration();
            // UploadTick starts its own thread, so this call does not block the caller.
            if (timeSpanUpOut.Days > _collectionFrequency)
                UploadTick(this, EventArgs.Empty);

            string urlGetTactic = _currentUser.Configuration.SystemSetting.UriGetFeiptactic;
            ThreadPool.QueueUserWorkItem(AsyncHttpGetSoldetiaTactic, urlGetTactic);
        }

        private void UploadTick(object sender, EventArgs e)
        {
            string aUri = _currentUser.Configuration.SystemSetting.UriUploadFeipdata + "?c=" + _currentUser.SsicUrlEncoded;

            // Without a data file there is nothing to send, and no thread is started.
            if (File.Exists(soldetiaDataFilePath) && aUri != string.Empty)
            {
                try
                {
                    // Each tick gets its own background thread; the _objLock in TimingUpload makes
                    // overlapping ticks wait for one another.
                    var t = new Thread(TimingUpload) { Name = "UploadSoldetiaThread", IsBackground = true };
                    t.Start(aUri);
                }
                catch (Exception ee)
                {
                    ClientLogger.WriteException(ee);
                }
            }
        }

        private void TimingUpload(object uploadUrl)
        {
            string urlUpload = uploadUrl.ToString();
            lock (_objLock)
            {
                AsyncUploadSoldetiaData(urlUpload);
            }

            // Stamped after every attempt, including failed ones, because AsyncUploadSoldetiaData logs
            // its errors instead of throwing.
            _lastUploadtime = DateTime.Now;
            // DateTime.ToString uses the current culture; LoadLocalTactic reads the value back
            // with DateTime.TryParse under the same culture.
            StoreConfig(lastUploadtime, _lastUploadtime.ToString());
        }

        private void TimingRecord(object state)
        {
            SOLDETIA.SysInfo sys = new SOLDETIA.SysInfo();
            var sb = sys.ToString();
            Record(sb);

            // Stamped even when Record dropped the text because the setting is not Permit.
            _lastRecordtime = DateTime.Now;
            StoreConfig(lastRecordtime, _lastRecordtime.ToString());
        }

        private void RefreshTimer()
        {
            GlobalTimer.Register(UploadTick, _uploadInterval);
        }

        /// <summary>
        /// Creates the directory and an empty root element when the file is missing, then updates
        /// the named element or appends it. Failures are only logged.
        /// </summary>
        private void StoreConfig(string nodeName, string value)
        {
            try
            {
                if (!File.Exists(soldetiaConfigPath))
                {
                    if (!Directory.Exists(soldetiaCacheFileDir))
                        Directory.CreateDirectory(soldetiaCacheFileDir);

                    using (var sw = new StreamWriter(soldetiaConfigPath))
                    {
                        sw.Write(root);
                        sw.Close();
                    }
                }

                var xmlDoc = new XmlDocument();
                xmlDoc.Load(soldetiaConfigPath);

                if (xmlDoc.SelectSingleNode("//" + nodeName) == null)
                {
                    var e = xmlDoc.CreateElement(nodeName);
                    e.InnerText = value;
                    if (xmlDoc.DocumentElement != null) xmlDoc.DocumentElement.AppendChild(e);
                }
                else
                {
                    var node = xmlDoc.SelectSingleNode("//" + nodeName);
                    if (node != null) node.InnerText = value;
                }

                xmlDoc.Save(soldetiaConfigPath);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("更新FEIP本地配置文件失败 ", ex.Message);
            }
        }

        private void LoadLocalTactic()
        {
            if (File.Exists(soldetiaConfigPath))
            {
                try
                {
                    using (StreamReader input = new StreamReader(soldetiaConfigPath))
                    using (XmlReader reader = new XmlTextReader(input))
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                switch (reader.Name)
                                {
                                    case (collectionFrequency):
                                        {
                                            string freq = reader.ReadElementString();
                                            // Int32.TryParse sets the out value to 0 when parsing
                                            // fails, so the default of 7 holds only for empty
                                            // text; non-numeric text gives 0.
                                            int intFreq = 7;
                                            if (!string.IsNullOrEmpty(freq))
                                                Int32.TryParse(freq, out intFreq);
                                            _collectionFrequency = intFreq;
                                        }
                                        break;

                                    case (uploadSize):
                                        {
                                            string size = reader.ReadElementString();
                                            // The same rule applies here: non-numeric text gives a
                                            // size of 0, and with a limit of 0 bytes the upload
                                            // loop reads no lines.
                                            int intSize = 50;
                                            if (!string.IsNullOrEmpty(size))
                                                Int32.TryParse(size, out intSize);
                                            _uploadSize = intSize;
                                        }
                                        break;

                                    case (lastRecordtime):
                                        {
                                            string time = reader.ReadElementString();
                                            // A time that cannot be parsed comes back as
                                            // DateTime.MinValue, which makes Start record and
                                            // upload at once.
                                            DateTime dateTime = DateTime.MinValue;
                                            if (!string.IsNullOrEmpty(time))
                                                DateTime.TryParse(time, out dateTime);
                                            _lastRecordtime = dateTime;
                                        }
                                        break;

                                    case (lastUploadtime):
                                        {
                                            string time = reader.ReadElementString();
                                            DateTime dateTime = DateTime.MinValue;
                                            if (!string.IsNullOrEmpty(time))
                                                DateTime.TryParse(time, out dateTime);
                                            _lastUploadtime = dateTime;
                                        }
                                        break;
                                }
                            }
                        }
                    }

                    // The file is deleted after reading. The stored times are written back at once,
                    // and _isFirst makes AsyncHttpGetSoldetiaTactic write the policy back.
                    _isFirst = true;
                    File.Delete(soldetiaConfigPath);
                    if (_lastRecordtime != DateTime.MinValue)
                        StoreConfig(lastRecordtime, _lastRecordtime.ToString());
                    if (_lastUploadtime != DateTime.MinValue)
                        StoreConfig(lastUploadtime, _lastUploadtime.ToString());
                }
                catch (Exception ex)
                {
                    ClientLogger.WriteGeneral("加载FEIP本地策略失败 ", ex.Message);
                }
            }
            else //本地下发策略文件不存在
            {
                _isFirst = true;
            }
        }

        /// <summary>
        /// Loads the existing file, so the stored times are kept and only the two policy values are
        /// replaced.
        /// </summary>
        private void UpdateLocalTactic()
        {
            try
            {
                if (!File.Exists(soldetiaConfigPath))
                {
                    if (!Directory.Exists(soldetiaCacheFileDir))
                        Directory.CreateDirectory(soldetiaCacheFileDir);

                    using (var sw = new StreamWriter(soldetiaConfigPath))
                    {
                        sw.Write(root);
                        sw.Close();
                    }
                }

                var xmlDoc = new XmlDocument();
                xmlDoc.Load(soldetiaConfigPath);

                XmlElement e = xmlDoc.DocumentElement;

                var node = xmlDoc.SelectSingleNode("//collectionFrequency");
                if (node != null)
                {
                    node.InnerText = _collectionFrequency.ToString();
                }
                else
                {
                    var n = xmlDoc.CreateElement(collectionFrequency);
                    n.InnerText = _collectionFrequency.ToString();
                    if (e != null) e.AppendChild(n);
                }

                var uploadSizeNode = xmlDoc.SelectSingleNode("//uploadSize");
                if (uploadSizeNode != null)
                {
                    uploadSizeNode.InnerText = _uploadSize.ToString();
                }
                else
                {
                    var n2 = xmlDoc.CreateElement(uploadSize);
                    n2.InnerText = _uploadSize.ToString();
                    if (e != null) e.AppendChild(n2);
                }
                xmlDoc.Save(soldetiaConfigPath);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteGeneral("更新FEIP本地策略失败 ", ex.Message);
                // A file that cannot be updated is removed, so the next LoadLocalTactic takes the
                // branch for a missing file and uses the in-memory defaults.
                File.Delete(soldetiaConfigPath);
            }
        }
    }
}
