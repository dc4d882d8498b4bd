/*
 * Holds the parsed results of two registration steps. Reg1ResultV4 only stores an authenticate
 * header that callers assign. Reg2ResultV4 keeps references to named child nodes of one reply XML
 * node. Both classes start empty because their constructors call Clear. Reg2ResultV4's read-only
 * properties stay null until LoadReg2ResultV4 is given a non-null node.
 */
using System.Xml;

namespace WelreTia
{
    /// <summary>
    /// 第一阶段请求在没有填写用户名密码后发送第二个包的请求结果
    /// </summary>
    public sealed class Reg1ResultV4
    {
        /// <summary>
        /// Nothing in this class parses a reply; the value is whatever a caller last assigned, or
        /// null after Clear.
        /// </summary>
        private Zenmevio.Base.Sipc.SipcWWWAuthenticateHeader _AuthenticateHeader;

        /// <summary>
        /// 构造
        /// </summary>
        public Reg1ResultV4()
        {
            // Calling Clear here means a new instance and a cleared one are in the same state.
            Clear();
        }

        /// <summary>
        /// 获取AuthenticationHeader
        /// </summary>
        public Zenmevio.Base.Sipc.SipcWWWAuthenticateHeader AuthenticateHeader
        {
            get { return _AuthenticateHeader; }
            set { _AuthenticateHeader = value; }
        }

        /// <summary>
        /// Clear
        /// </summary>
        public void Clear()
        {
            _AuthenticateHeader = null;
        }
    }

    /// <summary>
    /// 第一阶段请求填写用户名密码后的结果
    /// </summary>
    public sealed class Reg2ResultV4
    {
        /// <summary>
        /// 构造
        /// </summary>
        public Reg2ResultV4()
        {
            // Each node property reads null until LoadReg2ResultV4 runs with a non-null node.
            Clear();
        }

        /// <summary>
        /// 客户端设置节点
        /// </summary>
        public XmlNode ClientInfo
        {
            get { return _client; }
        }

        /// <summary>
        /// 网关设置的个人信息节点
        /// </summary>
        public XmlNode PersonalInfo
        {
            get { return _personalInfo; }
        }

        /// <summary>
        /// 网关设置的服务器配置节点
        /// </summary>
        public XmlNode Configs
        {
            get { return _configs; }
        }

        /// <summary>
        /// 网关设置的自定义内容节点
        /// </summary>
        public XmlNode CustomConfig
        {
            get { return _customConfig; }
        }

        /// <summary>
        /// 网关设置的联系人列表节点
        /// </summary>
        public XmlNode ContactList
        {
            get { return _contactList; }
        }

        /// <summary>
        /// 信用记录节点
        /// </summary>
        public XmlNode Score
        {
            get { return _score; }
        }

        /// <summary>
        /// 业务列表节点
        /// </summary>
        public XmlNode Services
        {
            get { return _services; }
        }

        /// <summary>
        /// 配额列表节点
        /// </summary>
        public XmlNode Quotas
        {
            get { return _quotas; }
        }

        /// <summary>
        /// 能力集列表节点
        /// </summary>
        public XmlNode CapabilityList
        {
            get { return _capabilityList; }
        }

        /// <summary>
        /// 认证凭证节点
        /// </summary>
        public XmlNode Credentials
        {
            get { return _credentials; }
        }

        /// <summary>
        /// Clear
        /// </summary>
        public void Clear()
        {
            // Resets all ten fields, for example to reuse one instance for a new reply without
            // older nodes showing through.
            _client = null;
            _personalInfo = null;
            _configs = null;
            _customConfig = null;
            _contactList = null;
            _score = null;
            _services = null;
            _quotas = null;
            _capabilityList = null;
            _credentials = null;
        }

        /// <summary>
        /// LoadReg2ResultV4
        /// </summary>
        public void LoadReg2ResultV4(XmlNode xmlNode)
        {
            // A null node returns early and leaves every field as it was, so results from an
            // earlier load stay visible unless Clear is called first.
            if (xmlNode == null)
            {
                return;
            }

            // Paths are relative to xmlNode: client and credentials are direct children, and the
            // others sit under user-info. SelectSingleNode returns the first match or null, so a
            // missing element sets its field to null and replaces any earlier value.
            _client = xmlNode.SelectSingleNode("client");
            _personalInfo = xmlNode.SelectSingleNode("user-info/personal");
            _configs = xmlNode.SelectSingleNode("user-info/configs");
            _customConfig = xmlNode.SelectSingleNode("user-info/custom-config");
            _contactList = xmlNode.SelectSingleNode("user-info/contact-list");
            _score = xmlNode.SelectSingleNode("user-info/score");
            _services = xmlNode.SelectSingleNode("user-info/services");
            _quotas = xmlNode.SelectSingleNode("user-info/quotas");
            _capabilityList = xmlNode.SelectSingleNode("user-info/capability-list");
            _credentials = xmlNode.SelectSingleNode("credentials");
        }

        /// <summary>
        /// These hold the nodes of the caller's document itself, so later edits to that document
        /// show through the properties.
        /// </summary>
        private XmlNode _client;
        private XmlNode _personalInfo;
        private XmlNode _configs;
        private XmlNode _customConfig;
        private XmlNode _contactList;
        private XmlNode _score;
        private XmlNode _services;
        private XmlNode _quotas;
        private XmlNode _capabilityList;
        private XmlNode _credentials;
    }
}
