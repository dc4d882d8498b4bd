using System.Xml;

namespace Zenmevio.Client
{ 
    /// <summary>
    /// 根据ShortCode加载配置信息
    /// </summary>
    public delegate void LoadByIdDelegate(long sid);

    /// <summary>
    /// XmlNodeDocument保存委托
    /// </summary>
    /// <param name="section">XmlNode中一个根对象（如，configuration的子节点startup）</param>
    public delegate void PersistentDelegate(XmlNode section);
}
