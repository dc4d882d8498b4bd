using System.Xml;

namespace WelreTia
{
    /// <summary>
    /// Per-user settings split into three parts: the user node, window layout and local user
    /// config, each with its own load, serialize and clear members.
    /// </summary>
    public interface IUserConfig
    {


        /// <summary>
        /// 数据对应的节点名
        /// </summary>
        string RootNode { get; }

        /// <summary>
        /// 载入Xml节点
        /// </summary>
        /// <param name="node"></param>
        void LoadXml(XmlNode node);

        /// <summary>
        /// 载入窗口Xml
        /// </summary>
        /// <param name="node"></param>
        void LoadWndXml(XmlNode node);

        /// <summary>
        /// 载入本地Xml信息
        /// </summary>
        /// <param name="node"></param>
        void LoadLocalUserCfg(XmlNode node);


        /// <summary>
        /// 转化为Xml字符
        /// </summary>
        /// <returns></returns>
        string ToWndXml();

        /// <summary>
        /// 转化为Xml字符
        /// </summary>
        /// <returns></returns>
        string ToLocalUserCfg();

        /// <summary>
        /// 清除数据
        /// </summary>
        void ClearUserCfg();

        /// <summary>
        /// Clears only the local user config, leaving window settings alone.
        /// </summary>
        void ClearLocalUserCfg();

        /// <summary>
        /// Clears only window settings, leaving the local user config alone.
        /// </summary>
        void ClearWndCfg();
    }
}
