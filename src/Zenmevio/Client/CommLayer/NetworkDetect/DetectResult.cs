/*
 * Holds one check entry: a DetectStatus and a text. The constructor sets both once, and they are
 * then read-only through Status and Desscription. The parameterless constructor gives a Passed
 * entry with an empty text.
 */
using System.Net.NetworkInformation;

namespace Zenmevio.Client.CommLayer.NetworkDetect
{
    /// <summary>
    /// 一次检查的结果
    /// </summary>
    public  class DetectResult
    {
        #region field
        private DetectStatus _status;
        #endregion field
        #region constructors
        /// <summary>
        /// 创建默认的对象
        /// </summary>
        public DetectResult()
            : this(DetectStatus.Passed, string.Empty)
        { }
        private string _description = string.Empty;
        /// <summary>
        /// 创建对象
        /// </summary>
        /// <param name="status">状态</param>
        /// <param name="description">描述</param>
        public DetectResult(DetectStatus status, string description)
        {
            _status = status;
            _description = description;
        }
        #endregion constructors
        #region public props
        public DetectStatus Status
        {
            get { return _status; }
        }
        /// <summary>
        /// Returns whatever text the constructor received: a message from StringTable, or, for
        /// per-item entries, an IP address or host name.
        /// </summary>
        public string Desscription
        {
            get { return _description; }
        }
        #endregion public props
    }
}
