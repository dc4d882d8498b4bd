using System;
using System.Xml;


namespace WelreTia
{
    /// <summary>
    /// 联想铃音 
    /// </summary>
    public class CrbtToMePresence
    {
        /// <summary>
        /// 信息更新时间
        /// </summary>
        private DateTime _updateTime;

        /// <summary>
        /// 信息更新时间
        /// </summary>
        public DateTime UpdateTime
        {
            get
            {
                return _updateTime;
            }
            set
            {
                _updateTime = value;
            }
        }
        /// <summary>
        /// Xml解析
        /// </summary>
        /// <param name="node"></param>
        public virtual void LoadXmlNode(XmlNode node)
        {
        }

    }
}
