/*
 * Parses the configuration XML for one mobile number. LoadFromXml finds that number's mobileNo
 * block and copies its version, stamp and expiry text into this object. It also writes avatar URLs
 * and notice and vote settings into SharedAttribute, and the parsed service lists into the static
 * StartServices, GlobalServices and PersonalizedServices holders, so other code reads them without
 * holding this object. A failure raises the ExceptionException delegate and returns false.
 */
using System;
using System.Collections.Generic;
using System.Xml;
namespace WelreTia
{
    /// <summary>
    /// 配置文件Config
    /// </summary>
    public class Config
    {
        #region Properties

        /// <summary>
        /// Every string setting starts empty rather than null, so readers can use it before any
        /// load.
        /// </summary>
        private string _cacheTime = string.Empty;
        /// <summary>
        /// 缓存时间,用于更新CacheXml.xml
        /// </summary>
        public string CacheTime
        {
            get { return _cacheTime; }
            set { _cacheTime = value; }
        }

        private string _clientMsVersion = string.Empty;
        /// <summary>
        /// 客户端MS版本
        /// </summary>
        public string ClientMsVersion
        {
            get { return _clientMsVersion; }
            set { _clientMsVersion = value; }
        }

        private string _serverMsVersion = string.Empty;
        /// <summary>
        /// 服务端MS版本
        /// </summary>
        public string ServerMsVersion
        {
            get { return _serverMsVersion; }
            set { _serverMsVersion = value; }
        }

        private string _versionStamp = string.Empty;
        /// <summary>
        /// 版本戳,用于检查是否为最新配置文件
        /// </summary>
        public string VersionStamp
        {
            get { return _versionStamp; }
            set { _versionStamp = value; }
        }

        /// <summary>
        /// Kept as the raw text from the XML. Nothing here converts it to a number of seconds.
        /// </summary>
        private string _expireTime = string.Empty;
        /// <summary>
        /// 超时时长, 缓存的失效时间，单位: 秒
        /// 请求时间间隔应当小于ExpireTime,否则请求无效
        /// </summary>
        public string ExpireTime
        {
            get { return _expireTime; }
            set { _expireTime = value; }
        }

        /// <summary>
        /// The node objects are created eagerly, so LoadFromXml can set Value without a null check.
        /// </summary>
        private CDosAttackTime _cDosAttackTimeNode = new CDosAttackTime();
        /// <summary>
        /// 当前用户请求时间间隔.(如：3分钟之内只允许请求一次)
        /// </summary>
        public CDosAttackTime CDosAttackTimeNode
        {
            get { return _cDosAttackTimeNode; }
            set { _cDosAttackTimeNode = value; }
        }

        private OtherUrl _otherUrlNode = new OtherUrl();
        /// <summary>
        /// 获取公告或其他的url地址
        /// </summary>
        public OtherUrl OtherUrlNode
        {
            get { return _otherUrlNode; }
            set { _otherUrlNode = value; }
        }

        private ObtainMobileServicesUrl _obtainMobileServicesUrlNode = new ObtainMobileServicesUrl();
        /// <summary>
        /// 获取移动业务配置的url地址
        /// </summary>
        public ObtainMobileServicesUrl ObtainMobileServicesUrlNode
        {
            get { return _obtainMobileServicesUrlNode; }
            set { _obtainMobileServicesUrlNode = value; }
        }

        private string _otherUrl = string.Empty;
        /// <summary>
        /// 公告url地址
        /// </summary>
        public string OtherUrl
        {
            get { return _otherUrl; }
            set { _otherUrl = value; }
        }

        private string _obtainMobileServices = string.Empty;
        /// <summary>
        /// 移动业务配置url地址
        /// </summary>
        public string ObtainMobileServices
        {
            get { return _obtainMobileServices; }
            set { _obtainMobileServices = value; }
        }

        #endregion

        #region Load
        /// <summary>
        /// Feip通道无效，从默认的缓存cacheXML.xml读取数据[Options and Config]
        /// </summary>
        /// <param name="defaultCacheXMLPath"></param>
        public void LoadConfigXML(string defaultCacheXMLPath)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(defaultCacheXMLPath);
        }
        #endregion

        #region Feip通道，转化为Config对象
        /// <summary>
        /// Feip通道有效，Xml转化为Config对象
        /// </summary>
        /// <param name="xml"></param>
        ///  <returns>Config</returns>  
        public bool LoadFromXml(string xml, string userMobileNo)
        {
            // Reads the config block for one mobile number. Any missing node throws, is caught,
            // raises ExceptionException and returns false; static service lists already assigned
            // before the failure keep their new values.
            try
            {
                // The text is parsed as an element fragment, so it needs no XML declaration.
                XmlTextReader xmlTexReader = new XmlTextReader(xml, XmlNodeType.Element, null);
                // With no resolver, external entities and DTDs referenced by the text are not
                // fetched.
                xmlTexReader.XmlResolver = null;
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(xmlTexReader);
                XmlElement subRoot = xmlDoc.DocumentElement;

                // The number is placed inside double quotes in the XPath, and only an exact
                // MobileNo match is selected. If none matches, mobilelot is null and the first
                // lookup on it throws NullReferenceException into the catch.
                XmlNode mobilelot = xmlDoc.SelectSingleNode("/root/mobileNos/mobileNo[@MobileNo=\"" + userMobileNo + "\"]");
                // Today's date at midnight in the current culture's format. It is set before any
                // node is read, so it changes even when the load then fails.
                this._cacheTime = DateTime.Now.Date.ToString();
                //第一级节点
                this._clientMsVersion = mobilelot.SelectSingleNode("ClientMsVersion").InnerText;
                this._serverMsVersion = mobilelot.SelectSingleNode("ServerMsVersion").InnerText;
                this._versionStamp = mobilelot.SelectSingleNode("VersionStamp").InnerText;
                this._expireTime = mobilelot.SelectSingleNode("ExpireTime").InnerText;
                // The value attribute is required here: a missing CDosAttackTime node or attribute
                // throws.
                this._cDosAttackTimeNode.Value = mobilelot.SelectSingleNode("CDosAttackTime").Attributes["value"].InnerText;

                //第二级节点[全局Global,global Type=""] InnerText
                XmlElement lotAvatarsUrl = (XmlElement)mobilelot.SelectSingleNode("ServicesAvatarUrls");
                // GetElementsByTagName searches all descendants, not only the direct children.
                XmlNodeList lotAvatarsUrlList = lotAvatarsUrl.GetElementsByTagName("ServicesAvatarUrl");
                for (int i = 0; i < lotAvatarsUrlList.Count; i++)
                {
                    // GetAttribute returns an empty string for a missing attribute, so such an
                    // entry matches no type and is skipped.
                    string type = ((XmlElement)lotAvatarsUrlList[i]).GetAttribute("type").ToString();
                    string uri = ((XmlElement)lotAvatarsUrlList[i]).GetAttribute("uri").ToString();
                    // Matching is ordinal and case-sensitive. If a type repeats, the last entry's
                    // URI wins.
                    if (string.CompareOrdinal(type, "normal") == 0)
                    {
                        SharedAttribute.NormalAvatarUrl = uri;
                    }

                    else if (string.CompareOrdinal(type, "current") == 0)
                    {
                        SharedAttribute.CurrentAvatarUrl = uri;
                    }
                    else if (string.CompareOrdinal(type, "default") == 0)
                    {
                        SharedAttribute.DefaultAvatarUrl = uri;
                    }

                    else if (string.CompareOrdinal(type, "normalUtc") == 0)
                    {
                        SharedAttribute.NormalAvatarUrlUTC = uri;
                    }
                    else if (string.CompareOrdinal(type, "detail") == 0)
                    {
                        SharedAttribute.DetailAvatarUrl = uri;
                    }
                }

                XmlNode notice = mobilelot.SelectSingleNode("NoticeManage");
                SharedAttribute.NoticeUrl = notice.Attributes["notice"].Value;
                SharedAttribute.NoticeIntervalTime = notice.Attributes["interval"].Value;
                // int.Parse throws FormatException on a non-numeric value, and the load then ends
                // as failed.
                SharedAttribute.DevicesRandomCodeLifeMinutes = int.Parse(notice.Attributes["devicesRandomCodeLifeMinutes"].Value);

                // The path is relative to the mobileNo element: the getadd child of its CONFIG
                // child.
                XmlNode vote = mobilelot.SelectSingleNode("CONFIG/getadd");
                SharedAttribute.VoteUrl = vote.Attributes["url"].Value;

                //第二级节点
                XmlElement lot = (XmlElement)mobilelot.SelectSingleNode("ServicesDetails");
                // The same detail list is scanned three times below, once for each type value. A
                // detail without a type attribute throws during the first scan.
                XmlNodeList lotServicesDetailsList = lot.GetElementsByTagName("ServicesDetail");

                //第二级节点[启动Start，startServices Type=""]
                List<KeyValuePair<struStartServices, List<XmlNode>>> pairList = new List<KeyValuePair<struStartServices, List<XmlNode>>>();
                // Both are replaced for every start detail, so each pair holds its own object and
                // list.
                struStartServices ss = null;
                List<XmlNode> xnList = null;

                for (int i = 0; i < lotServicesDetailsList.Count; i++)
                {
                    if (lotServicesDetailsList[i].Attributes["type"].Value == "start")
                    {
                        ss = new struStartServices();//必须
                        xnList = new List<XmlNode>();
                        // Only the first AppMinVersion under AppMinVersions is taken.
                        ss.AppMinVersions = lotServicesDetailsList[i].SelectSingleNode("AppMinVersions").SelectSingleNode("AppMinVersion").InnerText;
                        ss.VersionStamp = lotServicesDetailsList[i].SelectSingleNode("VersionStamp").InnerText;
                        ss.ID = lotServicesDetailsList[i].SelectSingleNode("ID").InnerText;
                        ss.IP = lotServicesDetailsList[i].SelectSingleNode("IP").InnerText;
                        ss.Port = lotServicesDetailsList[i].SelectSingleNode("Port").InnerText;
                        ss.Desc = lotServicesDetailsList[i].SelectSingleNode("Desc").InnerText;

                        XmlNodeList xnList2 = lotServicesDetailsList[i].SelectSingleNode("ServicesNeedReLoad").ChildNodes;
                        // Keeps every child of the reload list, in document order.
                        for (int j = 0; j < xnList2.Count; j++)
                        {
                            xnList.Add(xnList2[j]);
                        }
                        pairList.Add(new KeyValuePair<struStartServices, List<XmlNode>>(ss, xnList));
                    }
                }
                // Replaces the whole static list, so start services from an earlier load do not
                // survive.
                StartServices.StartServicesList = pairList;


                //第二级节点[全局Global,global Type=""]
                List<KeyValuePair<string, List<XmlNode>>> pairList2 = new List<KeyValuePair<string, List<XmlNode>>>();
                for (int i = 0; i < lotServicesDetailsList.Count; i++)
                {
                    if (lotServicesDetailsList[i].Attributes["type"].Value == "global")
                    {
                        // Every global detail adds a pair under the fixed key "UM". Two global
                        // details give two "UM" pairs, and a missing ContactManagement adds a null
                        // node.
                        List<XmlNode> xnList2 = new List<XmlNode>();
                        XmlNode xn = lotServicesDetailsList[i].SelectSingleNode("ContactManagement");
                        xnList2.Add(xn);
                        pairList2.Add(new KeyValuePair<string, List<XmlNode>>("UM", xnList2));
                    }
                }
                GlobalServices.GlobalServicesList = pairList2;

                //第二级节点[个性化Personalized，personalizedService Type=""]
                List<KeyValuePair<string, string>> pairList3 = new List<KeyValuePair<string, string>>();
                for (int i = 0; i < lotServicesDetailsList.Count; i++)
                {
                    if (lotServicesDetailsList[i].Attributes["type"].Value == "personalized")
                    {
                        // A personalized detail without ServicesProtocarya makes procaryon null,
                        // and the next lookup throws.
                        XmlElement procaryon = (XmlElement)lotServicesDetailsList[i].SelectSingleNode("ServicesProtocarya");
                        XmlNodeList procaryonList = procaryon.GetElementsByTagName("ServicesProtocaryon");
                        foreach (XmlNode xns in procaryonList)
                        {
                            // An absent name attribute gives an empty key. Keys are not checked
                            // for duplicates.
                            string key = ((XmlElement)xns).GetAttribute("name");
                            // The ServiceList text is kept as a raw JSON string; it is not parsed
                            // here.
                            string jsonvalue = xns.SelectSingleNode("ServiceList").InnerText;
                            pairList3.Add(new KeyValuePair<string, string>(key, jsonvalue));
                        }
                    }
                }
                PersonalizedServices.ServicesJsonList = pairList3;
            }
            catch (Exception ex)
            {
                // Copied to a local first, so the handler cannot change between the null check and
                // the call.
                EventHandler<ZenmevioErrorEventArgs> ie = this.ExceptionException;
                if (ie != null)
                {
                    FuncDispatcher.InvokeEventHandler(this, ie, new ZenmevioErrorEventArgs("配置文件出错，请到官方站点下载并删除已有配置文件后重启！请问必须再加一个退出并结束前面那个启动服务的进程！"));
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// A public delegate field rather than an event, so outside code can replace or invoke it
        /// directly. LoadFromXml's catch raises it with a fixed message.
        /// </summary>
        public EventHandler<ZenmevioErrorEventArgs> ExceptionException;
        #endregion
    }
}
