/*
 * Builds the channel tab of the options manager and writes its edits back to the user's settings.
 * The constructor calls ToDataTable, which loads the channel list from the main form into
 * _ChannelItemSetDataList and turns it into a grid of a visibility checkbox, a logo-and-name cell
 * and the channel item itself. Save walks the grid rows and refills the same list with each item's
 * visible flag taken from the row state. It then stores the serialized list as the proposed
 * channel setting and refreshes the displayed channels.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Utils;
using StringTable = Zenmevio.Client.Resource.StringTable;

namespace Zenmevio.Client.Pc 
{
    /// <summary>
    /// 选项管理中主界面选项卡
    /// </summary>
    class PanelManageChanelItemSetDataList : PanelManageAdapter
    {
        public PanelManageChanelItemSetDataList(IFrameworkWindow ifm, int imageHeight)
            : base(ifm)
        {
            // ToDataTable must run before PanelItemManage is created, since the grid is built from
            // its table; it also fills _ChannelItemSetDataList, which Save relies on.
            MyDataTable = ToDataTable();
            this.TabName = StringTable.PanelManage.TabChannel;
            this.PanelItemManage = new PanelItemManage(MyDataTable, imageHeight);
            this.PanelItemManage.ListName = StringTable.PanelManage.TabChannelListName;
            this.PanelItemManage.isButtonEnable = true;
        }

        /// <summary>
        /// Holds the same ChanelItemSetData objects that the grid rows carry in their MyItem
        /// column; ToDataTable rebuilds it and Save reorders it.
        /// </summary>
        List<ChanelItemSetData> _ChannelItemSetDataList;

        /// <summary>
        /// 保存
        /// </summary>
        protected override void Save(PanelItemManage.DataTable dataTable)
        {
            // The list is cleared and refilled from the rows, so its order follows the row order
            // of the table rather than the order BuildChanelItemList returned.
            _ChannelItemSetDataList.Clear();
            foreach (PanelItemManage.DataRow dr in dataTable.Rows)
            {
                ChanelItemSetData chanelItemSetData = (ChanelItemSetData)dr.MyItem;
                // The row state is the checkbox value, and it becomes the item's visible flag.
                chanelItemSetData.visible = dr.State;
                _ChannelItemSetDataList.Add(chanelItemSetData);
            }

            ((MainForm)_FrameworkWindow).CurrentUser.Configuration.UserSetting.ChanelItemSetting.ChanelItemSettingString.ProposedValue = ChanelItemSetData.ToStrings(_ChannelItemSetDataList);
            ((MainForm)_FrameworkWindow).UpdateDisplayChanel(_ChannelItemSetDataList);
        }

        /// <summary>
        /// 绑定列表
        /// </summary>
        /// <returns></returns>
        protected override PanelItemManage.DataTable ToDataTable()
        {
            _ChannelItemSetDataList = ((MainForm)_FrameworkWindow).BuildChanelItemList();
            PanelItemManage.DataTable dt = new PanelItemManage.DataTable();
            try
            {
                dt.Captions.Add(StringTable.PanelManage.TabChannelDataCol1);
                dt.Captions.Add(StringTable.PanelManage.TabChannelDataCol2);
                // The third column holds the ChanelItemSetData passed as the last argument of
                // dt.Add, which Save reads back through dr.MyItem.
                dt.Captions.Add("MyItem");
                foreach (ChanelItemSetData cis in _ChannelItemSetDataList)
                {
                    // The logo is cloned so the grid gets its own image instead of the channel's.
                    // A channel without a usable logo is still listed, just without an image.
                    Image logo = null;
                    if (cis.ci.Logo != null)
                    {
                        try
                        {
                            logo = (Image)cis.ci.Logo.Clone();
                        }
                        catch
                        {
                        }
                    }
                    dt.Add(cis.visible, new DataGridViewImageText(logo, cis.ci.Text), cis);
                }
            }
            catch
            {
            }

            // If a step throws, the table is returned with whatever rows were added before the
            // failure, possibly none.
            return dt;
        }


        public override void Close()
        {
            base.Close();
            _ChannelItemSetDataList = null;
        }
    }
}
