/*
 * An abstract base that links a settings panel to its data. Subclasses set PanelItemManage and
 * MyDataTable, rebuild a table from the current panel state in ToDataTable, and write a table back
 * in Save(table). CheckIsChangeDate compares a fresh table with the stored one. Save writes the
 * data and then saves the user configuration. Close releases the rows' resources and the panel.
 */
using System;
using System.Drawing;
using Zenmevio.Client;


namespace Zenmevio.Client.Pc
{
    internal abstract class PanelManageAdapter
    {
        protected IFrameworkWindow _FrameworkWindow;

        public string TabName;
        public Font TabFont;

        private PanelItemManage _PanelItemManage;
        /// <summary>
        /// 提供显示数据的界面
        /// </summary>
        public PanelItemManage PanelItemManage
        {
            get { return _PanelItemManage; }
            protected set { _PanelItemManage = value; }
        }
        private PanelItemManage.DataTable _dataTable;
        protected PanelManageAdapter(IFrameworkWindow ifm) {
            _FrameworkWindow = ifm;
            TabFont = new Font("宋体", 10);
        }

        /// <summary>
        /// 提供数据,绑定界面
        /// </summary>
        public PanelItemManage.DataTable MyDataTable {
            get { return _dataTable; }
            protected set { _dataTable = value; }
        }

        /// <summary>
        /// 保存设置
        /// </summary>
        public void Save(){
            // The subclass writes its changes before the configuration is saved. _FrameworkWindow
            // must be a MainForm, or the cast throws InvalidCastException.
            Save(_dataTable);
            // The settings are written to the account's configuration at once, so they are kept after a restart.
            ((MainForm)_FrameworkWindow).CurrentUser.Configuration.SaveUserCfg();
        }

        /// <summary>
        /// 子类实现该方法来保存修改结果
        /// </summary>
        /// <param name="dataTable"></param>
        protected abstract void Save(PanelItemManage.DataTable dataTable);

        /// <summary>
        /// 检查是否数据被改变
        /// </summary>
        public bool CheckIsChangeDate {
            get {
                PanelItemManage.DataTable newData = ToDataTable();
                // Whether the data counts as changed depends on how PanelItemManage.DataTable
                // defines Equals: any result other than equal is reported as a change.
                if (newData.Equals(_dataTable))
                    return false;
                else
                    return true;
            }
        }

        protected abstract PanelItemManage.DataTable ToDataTable();

        #region 关闭

        /// <summary>
        /// Each row's image-text object is disposed, along with its image, font and brush. Then the
        /// rows and captions are cleared and the panel is disposed. Both fields are set to null, so
        /// a second Close does nothing.
        /// </summary>
        public virtual void Close() {
            if (_dataTable != null) {
                foreach (PanelItemManage.DataRow row in _dataTable.Rows) {
                    row.MyItem = null;
                    row.DataGridViewImageText.Dispose();
                }
            }
            if (_dataTable != null) {
                _dataTable.Rows.Clear();
                _dataTable.Captions.Clear();
                _dataTable = null;
            }
            if (_PanelItemManage != null) {
                _PanelItemManage.Dispose();
                _PanelItemManage = null;
            }
        }

        #endregion
    }
}
