/*
 * Keeps a single channel-list setting string in a ProposedData wrapper and writes it out as a
 * ChanelItemSetting XML element for both the window and the local user configuration.
 */
using Zenmevio.Utils;

namespace WelreTia
{
    /// <summary>
    /// 频道列表设置
    /// </summary>
    public class ChanelItemSetting : IUserConfig
    {
        private ProposedData<string> _currentChanelItemSettting;

        /// <summary>
        /// Only code in this assembly can create the object, and it starts with an empty-string
        /// value.
        /// </summary>
        internal ChanelItemSetting()
        {
            _currentChanelItemSettting = new ProposedData<string>("");
        }
        public ProposedData<string> ChanelItemSettingString
        {
            get
            {
                return _currentChanelItemSettting;
            }
            internal set
            {
                _currentChanelItemSettting = value;
            }
        }
        #region IUserConfig 成员

        public string ToWndXml()
        {
            // The element body is whatever ProposedData's ToString returns, inserted as-is by
            // string.Format; ToLocalUserCfg produces identical output.
            return string.Format("<{0}>{1}</{0}>", "ChanelItemSetting", ChanelItemSettingString);
        }

        public bool HasProposedProperty
        {
            get
            {
                // Reports whatever the wrapped value says about a pending proposed value.
                return ChanelItemSettingString.HasProposedValue;
            }
        }

        public string RootNode
        {
            get
            {
                // Returns empty text rather than a node name.
                return string.Empty;
            }
        }

        public void LoadXml(System.Xml.XmlNode node)
        {

        }

        public void LoadWndXml(System.Xml.XmlNode node)
        {

        }

        public void LoadLocalUserCfg(System.Xml.XmlNode node)
        {
        }
        public string ToLocalUserCfg()
        {
            return string.Format("<{0}>{1}</{0}>", "ChanelItemSetting", ChanelItemSettingString);
        }

        public void ClearUserCfg()
        {
        }

        public void ClearLocalUserCfg()
        {
        }

        public void ClearWndCfg()
        {
        }

        #endregion
    }
}
