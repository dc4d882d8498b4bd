/*
 * Represents a group heading in the contact tree as two bold text columns, one for the group name
 * and one for a member count. It also stores per-group Enable and Show flags, all of which start
 * true. The public constructor builds the columns through the virtual initClass; the protected one
 * builds nothing and leaves that to a subclass. GroupName and StaticCol keep their field and their
 * column text in step.
 */
#region Using directives

using System.Drawing;
#endregion

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// 好友列表分组
    /// </summary>
    public class ContactGroupNode : PaintTreeNode
    {
        public bool ModifyColumnRectTopOnly = false;
        private string _name;//组名
        private string _staticCol;//组成员数

        /// <summary>
        /// Unlike ContactBuddyNode, every flag here, the Show flags included, starts true through
        /// its initializer.
        /// </summary>
        private bool _enableConversation = true;
        private bool _enableIVR = true;
        private bool _enableSms = true;
        private bool _enableFileShare = true;
        private bool _enableAddContact = true;

        private bool _showConversation = true;
        private bool _showIVR = true;
        private bool _showSms = true;
        private bool _showFileShare = true;
        private bool _showAddContact = true;

        /// <summary>
        /// Leaves Columns empty. A subclass using it must call initClass, or build its own columns,
        /// before GroupName or StaticCol is set, since those index columns 0 and 1.
        /// </summary>
        protected ContactGroupNode() : base()
        {

        }
        public ContactGroupNode(string groupName)
            : base()
        {
            this.initClass(groupName);
        }
        /// <summary>
        /// Column 0 shows the group name and column 1 starts empty, both in the shared bold font.
        /// _name is set here so GroupName reads the title without a separate assignment; an
        /// override that skips this version also skips setting _name.
        /// </summary>
        protected virtual void initClass(string groupName)
        {
            PaintTreeColumn col = new PaintTreeColumn();
            col.bDrawRectangle = true;
            col.bHoverRectangle = false;//禁止热点
            col.Column = 0;//列号
            col.ColumnText = groupName;//列文本
            _name = groupName;
            col.ColumnType = PaintTreeColumnType.TEXT;
            col.ColumnFont = _staticGroupFont;
            this.Columns.Add(col);//添加到列集合

            //静态列
            col = new PaintTreeColumn();
            col.bDrawRectangle = true;
            col.bHoverRectangle = false;//禁止热点
            col.Column = 1;//列号
            col.ColumnText = "";//列文本
            col.ColumnType = PaintTreeColumnType.TEXT;
            col.ColumnFont = _staticGroupFont;
            this.Columns.Add(col);//添加到列集合
        }
        public string GroupName
        {
            get { return _name; }
            set
            {
                this.Columns[0].ColumnText = value;
                _name = value;
            }
        }
        /// <summary>
        /// Written into column 1. This class never fills it itself, so a count shows only once a
        /// caller sets it.
        /// </summary>
        public string StaticCol
        {
            get { return _staticCol; }
            set
            {
                _staticCol = value;
                this.Columns[1].ColumnText = value;
            }
        }

        internal bool EnableConversation
        {
            get { return _enableConversation; }
            set { _enableConversation = value; }
        }
        internal bool EnableIVR
        {
            get { return _enableIVR; }
            set { _enableIVR = value; }
        }
        internal bool EnableSms
        {
            get { return _enableSms; }
            set { _enableSms = value; }
        }
        internal bool EnableFileShare
        {
            get { return _enableFileShare; }
            set { _enableFileShare = value; }
        }
        internal bool EnableAddContact
        {
            get { return _enableAddContact; }
            set { _enableAddContact = value; }
        }

        internal bool ShowConversation
        {
            get { return _showConversation; }
            set { _showConversation = value; }
        }
        internal bool ShowIVR
        {
            get { return _showIVR; }
            set { _showIVR = value; }
        }
        internal bool ShowSms
        {
            get { return _showSms; }
            set { _showSms = value; }
        }
        internal bool ShowFileShare
        {
            get { return _showFileShare; }
            set { _showFileShare = value; }
        }
        internal bool ShowAddContact
        {
            get { return _showAddContact; }
            set { _showAddContact = value; }
        }
        /// <summary>
        /// Private, so subclasses cannot use it; one bold 10-point 宋体 font is shared by all group
        /// nodes.
        /// </summary>
        private static Font _staticGroupFont = new Font("宋体", 10, FontStyle.Bold);
    }
}
