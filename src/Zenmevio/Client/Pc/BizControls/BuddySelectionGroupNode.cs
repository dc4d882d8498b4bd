/*
 * Represents a group row in the buddy-selection tree: a checkbox column followed by the group name
 * and its trailing count, which initClass splits out of a title such as "Name(12)". The check
 * state passed to the constructor is stored without notifying the tree. Later CheckState
 * assignments call back into the owning BuddySelectionTree when Owner is set.
 */
#region Using directives

using System;
using System.Windows.Forms;
#endregion

namespace Zenmevio.Client.Pc.BizControls
{
    /// <summary>
    /// 好友选择列表分组
    /// </summary>
    public class BuddySelectionGroupNode : ContactGroupNode
    {
        private BuddySelectionTree _tree;
        public BuddySelectionTree Owner
        {
            get { return _tree; }
            set { _tree = value; }
        }
        private CheckState _checkState;
        public BuddySelectionGroupNode(string sGroupName, CheckState checkState)
            : base()
        {
            // The base constructor used here builds no columns, so initClass must be called
            // explicitly. GroupName then writes column 0, which in this layout is the checkbox
            // column.
            this.initClass(sGroupName);
            GroupName = sGroupName;
            this._checkState = checkState;
        }
        protected override void initClass(string groupName)
        {
            PaintTreeColumn col = new PaintTreeColumn();
            col.bDrawRectangle = true;
            col.bHoverRectangle = false;//禁止热点
            col.Column = 0;//列号
            col.ColumnText = groupName;//列文本
            col.ColumnType = PaintTreeColumnType.CHECKBOX;
            this.Columns.Add(col);//添加到列集合
            
            //解析组名(组名(在线人数))
            int iNameLen = groupName.LastIndexOf('(');
            int iNumLen = groupName.LastIndexOf(')');
            string sName = groupName;
            string sNum = "";
            // For "Friends(3)", '(' is at 7 and ')' at 9, which equals length-1, so "3" is tested;
            // it is all digits, giving name "Friends" and count "(3)". Without a final ')', or
            // with non-digits as in "A(b)", the whole title stays as the name and the count is
            // empty. groupName must not be null.
            if (iNumLen == groupName.Length - 1 && iNumLen > iNameLen)
            {
                sNum = groupName.Substring(iNameLen + 1, iNumLen - iNameLen - 1);
                System.Text.RegularExpressions.Regex regEx = new System.Text.RegularExpressions.Regex("^\\d+$");
                if (regEx.IsMatch(sNum))
                {
                    sName = groupName.Substring(0, iNameLen);
                    sNum = groupName.Substring(iNameLen, iNumLen - iNameLen + 1); 
                }
                else
                {
                    sNum = "";
                }
            }

            //组名列
            col = new PaintTreeColumn();
            col.bDrawRectangle = true;
            col.bHoverRectangle = false;//禁止热点
            col.Column = 1;//列号
            col.ColumnText = sName;//列文本
            col.ColumnType = PaintTreeColumnType.TEXT;
            this.Columns.Add(col);//添加到列集合



            //静态列
            col = new PaintTreeColumn();
            col.bDrawRectangle = true;
            col.bHoverRectangle = false;//禁止热点
            col.Column = 2;//列号
            col.ColumnText = sNum;//列文本
            col.ColumnType = PaintTreeColumnType.TEXT;
            this.Columns.Add(col);//添加到列集合
            
        }
        public CheckState CheckState
        {
            get { return _checkState; }
            set
            {
                _checkState = value;
                if (_tree != null)
                {
                    _tree.CheckNodebox(this);
                }
            }
        }


    }
}
