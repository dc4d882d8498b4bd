/*
 * Holds one user's scheduled SMS list: its version, page size, sorted entries and the contacts
 * shared by all entries' receivers. LoadXml rebuilds the entries from a list node when its version
 * changes. It creates stub entries whose details ScheduleSms.LoadXml fills in later. WriteLocalXml
 * writes the list and delegates each entry to ScheduleSms.WriteLocalXml.
 */
using System;

using Zenmevio.Common;
using Zenmevio.Utils;

using System.Xml;



namespace WelreTia
{
    /// <summary>
    /// 节省短信集合
    /// </summary>
    public class ScheduleSmsList 
    {
        private string _version=string.Empty;
        private ScheduleSmsCollection _scheduleSmses;
        private User _user;
        private int _pageSize;
        private ContactCollection _allReceiverContacts;

        public ScheduleSmsList(User user)
        {
            this._user = user;
            this._scheduleSmses = new ScheduleSmsCollection();
            // Keeps entries ordered by send time, then by message text.
            this._scheduleSmses.Sorted = true;
            // Filled through each entry's ReceiverUris setter and read by DisplayReceviersName.
            this._allReceiverContacts = new ContactCollection();
        }

        /// <summary>
        /// 版本
        /// </summary>
        public string Version
        {
            get { return _version; }
            internal set {this._version = value;}
        }

        /// <summary>
        /// 已经群发过的节省短信数量
        /// </summary>
        public int SMSCount
        {
            get{return this._scheduleSmses.Count;}
        }

        /// <summary>
        /// 所有节省短信
        /// </summary>
        public ScheduleSmsCollection ScheduleSmses
        {
            get{return this._scheduleSmses;}
            set{this._scheduleSmses=value;}
        }

        /// <summary>
        /// 每页显示的短信数量
        /// </summary>
        public int PageSize
        {
            get { return this._pageSize; }
            internal set { this._pageSize = value; }
        }

        /// <summary>
        /// 节省短信收件人集合
        /// </summary>
        public ContactCollection AllReceiverContacts
        {
            get { return this._allReceiverContacts; }
        }

        internal User Owner
        {
            get
            {
                return this._user;
            }
        }

        #region 读写xml
        internal void LoadXml(XmlNode node, bool fromLocal)
        {
            string version = XmlHelper.ReadXmlAttributeString(node, "version");
            // A node whose version equals the current one is ignored, leaving existing entries and
            // their loaded details in place.
            if (version == this.Version)
            {
                return;
            }

            // Clear empties the entries, the contacts and the version before rebuilding. After
            // that, the id lookup below only finds entries added earlier in this loop, so
            // duplicate ids in the node share one entry.
            this.Clear();
            this.Version = version;
            this.PageSize = XmlHelper.ReadXmlAttributeInt32(node, "page-size", 0);
            XmlNodeList scheduleSmsNodes = node.SelectNodes("schedule-sms");
            foreach (XmlNode scheduleSmsNode in scheduleSmsNodes)
            {
                string scheduleSmsVersion = XmlHelper.ReadXmlAttributeString(scheduleSmsNode, "version");
                string id = XmlHelper.ReadXmlAttributeString(scheduleSmsNode, "id");
                ScheduleSms scheduleSms = this.ScheduleSmses[id];
                if (scheduleSms == null)
                {
                    scheduleSms = new ScheduleSms(this, string.Empty,id);
                    this.ScheduleSmses.Add(scheduleSms);
                }

                // Server data leaves Version empty and different from NewVersion until
                // ScheduleSms.LoadXml fills the details; local data takes the version as already
                // loaded.
                scheduleSms.NewVersion = scheduleSmsVersion;
                scheduleSms.BeenGetInfo = false;

                if (fromLocal)
                {
                    scheduleSms.Version = scheduleSmsVersion;
                }
            }
        }

        internal void WriteLocalXml(XmlTextWriter writer)
        {
            // version
            writer.WriteStartElement("schedule-sms-list");
            // Page size is written as its Int32 text, which LoadXml reads back with a default of
            // 0.
            writer.WriteAttributeString("version", this.Version);
            writer.WriteAttributeString("page-size", this.PageSize.ToString());

            foreach (ScheduleSms scheduleSms in this._scheduleSmses)
            {
                scheduleSms.WriteLocalXml(writer);
            }

            writer.WriteEndElement();
        }
        #endregion

        /// <summary>
        /// 清除节省短信列表内容
        /// </summary>
        public void Clear()
        {
            this._scheduleSmses.Clear();
            this._allReceiverContacts.Clear();
            // Resetting the version makes the next LoadXml with a non-empty version rebuild the
            // list instead of returning early.
            this._version = string.Empty;
        }
    }
}
