/*
 * Turns the services XML held in the system settings into a ValueAddedService map of ServiceInfo
 * entries, and passes any VIP entries to VipServiceHelper. The map is filled nowhere else in this
 * class, so ValueAddedService reflects the current settings only after ProcessValueAddedService
 * has run.
 */
using System;
using System.Xml;
using Zenmevio.Utils;
using Client = Zenmevio.Client;

namespace WelreTia
{
    /// <summary>
    /// 增值服务相关设置
    /// </summary>
    public class ExServicesSetting
    {
        private readonly ValueAddedService _vas;
        private readonly SystemSetting _systemSetting;
        internal ExServicesSetting(SystemSetting systemSetting)
        {
            _systemSetting = systemSetting;
            _vas = new ValueAddedService();
        }

        /// <summary>
        /// 处理增值服务的XML
        /// </summary>
        public void ProcessValueAddedService()
        {
            // Both the service map and the shared VipServiceHelper state are cleared first, so
            // each call rebuilds from scratch and a missing services string leaves them empty.
            _vas.Services.Clear();
            VipServiceHelper.Clear();
            if (string.IsNullOrEmpty(ServicesXmlString))
            {
                return;
            }
            try
            {
                XmlDocument xdoc = new XmlDocument();
                xdoc.LoadXml(ServicesXmlString);
                // The services element is looked up at the document root; if it is absent, xnode
                // is null and the loop throws, which is logged below.
                XmlNode xnode = xdoc.SelectSingleNode("services");
                foreach (XmlNode childNode in xnode.ChildNodes)
                {
                    string id = XmlHelper.ReadXmlAttributeString(childNode, "id");
                    string name = XmlHelper.ReadXmlAttributeString(childNode, "name");
                    string fullname = XmlHelper.ReadXmlAttributeString(childNode, "fullname");
                    string fee = XmlHelper.ReadXmlAttributeString(childNode, "fee");
                    string desc = XmlHelper.ReadXmlAttributeString(childNode, "desc");
                    ServiceInfo serviceInfo = new ServiceInfo(id, name, fullname, fee, desc);
                    // A repeated id overwrites the earlier entry, so the last one in document
                    // order wins.
                    _vas.Services[id] = serviceInfo;
                    string type = XmlHelper.ReadXmlAttributeString(childNode, "type");
                    // Only a type attribute exactly equal to lowercase "vip" sends the node on for
                    // quota handling.
                    if ("vip" == type)
                    {
                        VipServiceHelper.SetVipQuota(childNode);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any parse or lookup failure is logged and not rethrown; entries added before the
                // failure stay in the map.
                Client.Utils.ClientLogger.WriteException(ex);
            }
        }
        /// <summary>
        /// 增值服务的会话XML
        /// </summary>
        [ConfigCategory(ConfigCategory.System)]
        public string ServicesXmlString
        {
            get
            {
                return _systemSetting.GetPropertyValue<string>("services");
            }
        }

        public int VipStages()
        {
            return VipServiceHelper.VipStages();
        }

        public ValueAddedService ValueAddedService
        {
            get
            {
                return _vas;
            }
        }
        public override string ToString()
        {
            System.Text.StringBuilder xnBuilder = new System.Text.StringBuilder();
            // Wraps the stored string, unchanged, in a services element whose version attribute
            // comes from SystemSetting.ServicesVersion.
            xnBuilder.Append(string.Format("<{0} version=\"{1}\">", 
                "services",
                _systemSetting.ServicesVersion));
            xnBuilder.Append(ServicesXmlString);
            xnBuilder.Append("</services>");
            return xnBuilder.ToString();
        }
    }
}
