/*
 * Drives a configuration refresh through the SoldetiaClient singleton. GetupdateConfig subscribes
 * this object's handlers, compares the date from CheckBySos with the cached expiry, and asks the
 * client for the configuration, forcing an update when the server date is later. Replies arrive as
 * packets: a LOGIN packet in state INITED stores the new expiry and version stamp and asks for
 * login data. A GETCONFIG packet is checked for its namespace, loaded as XML and searched for the
 * signed-in number. Client errors end up in FirstStepCheck.NetError.
 */
using System;
using System.Xml;
using System.IO;

using Zenmevio.Utils;
using Zenmevio.Client.Data;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Utils.Base;

namespace WelreTia
{
    /// <summary>
    /// 启动配置文件，进行更新操作
    /// </summary>
    public class StartConfigUpdate
    {
        /// <summary>
        /// 默认获取配置文件地址
        /// </summary>
        public string Domain
        {
            get
            {

				return ClientConfig.GetSosWebSite();
 
            }
        }

        #region Start Config update

        public void GetupdateConfig()
        {
            CacheXMLManager cacheXmlConfig = CacheXMLManager.CreateInstance();

            //消息，异常订阅事件
            SoldetiaClient.Instance.GetMessageFrom += new SoldetiaClient.EventHandler_GetMessageFrom(SoldetiaClientInstance_GetMessageFrom);
            SoldetiaClient.Instance.SoldetiaException += new EventHandler<ZenmevioErrorEventArgs>(Instance_SoldetiaException);
            
            //根据更新时间判断是否需要更新
            DateTime serverDate = CheckBySos();
            // Example: a server date later than the cached ExpireTime gives true and forces the
            // update.
            bool updateStatus = serverDate > cacheXmlConfig.ExpireTime ? true : false;
            

            //发出获取配置请求
            SoldetiaClient.Instance.ConfigUpdate(updateStatus);
            
        }
       
        #region 消息
        void SoldetiaClientInstance_GetMessageFrom(Packet packet)
        {
            CacheXMLManager cacheXmlConfig = CacheXMLManager.CreateInstance();

            if (packet.Type == "LOGIN")
            {
                // Only the INITED state updates the cache and requests login data; other LOGIN
                // states are ignored.
                if (packet.InfoSet["state"] == "INITED")
                {
                    cacheXmlConfig.ExpireTime = Convert.ToDateTime(packet.InfoSet["expireTime"]);
                    cacheXmlConfig.VerDataCache = new VerDataCache(cacheXmlConfig.VerDataCache.Tag, packet.InfoSet["versionStamp"]);
                    SoldetiaClient.Instance.GetLoginData();
                }
            }
            
            if (packet.Type == "GETCONFIG")
            {
                // "noConfig" ends handling without marking the update completed.
                if(packet.Body.ToString() == "noConfig")
                {
                    return;
                }

                SoldetiaClient.Instance.ConfigUpdateCompleted = true;

                string xml = SoldetiaDocument.Create(packet.Body).Xml;
                string nameSpace = SoldetiaDocument.Create(packet.Body).GetAttribute("xmlns", "http://soldetia.example/xmlns");
                XmlTextReader xmlTexReader = null;
                // A different namespace writes the error to NetError and then throws out of the
                // packet handler.
                if(nameSpace != "http://soldetia.example/xmlns")//错误数据进入
                {
                    ApplicationException ae = new ApplicationException("配置文件名称空间错误,加载程序异常!");
                    this.Config_ExceptionException(null, new ZenmevioErrorEventArgs(ae));
                    throw ae;
                }
                xmlTexReader = new XmlTextReader(xml, XmlNodeType.Element, null);
                xmlTexReader.XmlResolver = null;

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(xmlTexReader);

                string mobileNo = FormUtility.GetUri();
                // Polls every 10 ms until FormUtility.GetUri returns a value; while it stays empty
                // this handler never returns.
                while (string.IsNullOrEmpty(mobileNo))
                {
                    System.Threading.Thread.Sleep(10);
                    mobileNo = FormUtility.GetUri();
                }
                // Selects a mobileNo element whose MobileNo attribute equals the signed-in number
                // without its +86 prefix; a match needs no further action here.
                XmlNode mobilelot = xmlDoc.SelectSingleNode("/root/mobileNos/mobileNo[@MobileNo=\"" + GetClearMobileNo(mobileNo) + "\"]");

                if (mobilelot == null)
                {
                    SoldetiaClient.Instance.ConfigUpdateCompleted = true;
                    return;
                }
            }
        }

        /// <summary>
        /// Removes a leading "+86" only; any other number is returned unchanged.
        /// </summary>
        private string GetClearMobileNo(string mobileNo)
        {
            if (mobileNo.StartsWith("+86"))
            {
                mobileNo = mobileNo.Substring(3);
            }
            return mobileNo;
        }
        #endregion       

        void Instance_SoldetiaException(object sender, ZenmevioErrorEventArgs e)
        {
            this.Config_ExceptionException(sender, e);
        }

        /// <summary>
        /// Takes the exception's message when there is one, else the error's content.
        /// </summary>
        void Config_ExceptionException(object sender, ZenmevioErrorEventArgs e)
        {
            WelreTia.FirstStepCheck.NetError =  e.Exception != null ? e.Exception.Message : e.FetionError.Content ;
        }
        #endregion
    }
}
