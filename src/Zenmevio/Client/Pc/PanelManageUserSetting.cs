/*
 * Builds the "other" tab of the options manager as a grid of on/off rows for the left tab bar, the
 * banner, the message type icons and contact portraits in multi-person conversations. Each row is
 * keyed by a string in its MyItem column. Whether the tab-bar and banner rows appear depends on
 * the skin name, which is read at construction and updated by the ThemeChange event; that event
 * also rebuilds the table and rebinds the grid. Save maps each key back to a user-setting flag,
 * inverting the state for the three Hidden settings, and then applies tab and banner visibility
 * through ThemeManagerTemp.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Utils;
using StringTable = Zenmevio.Client.Resource.StringTable;
using System.ComponentModel;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// 选项管理中用户设置选项卡
    /// </summary>
    class PanelManageUserSetting : PanelManageAdapter
    {
        /// <summary>
        /// Skin name that ToDataTable checks to decide whether to offer the tab-bar and banner
        /// rows.
        /// </summary>
        string _skinname;
        /// <summary>
        /// Kept so the grid can be rebound with the same image height after a theme change.
        /// </summary>
        int _imageHeight;
        public PanelManageUserSetting(IFrameworkWindow ifm, int imageHeight)
            : base(ifm)
        {
            this.TabName = StringTable.PanelManage.TabOther;
            this._imageHeight = imageHeight;

            // Set before ToDataTable because that method reads the skin name.
            _skinname = (string)((MainForm)_FrameworkWindow).CurrentUser.Configuration.UserSetting.SkinSetting.CurrentSkinName;
            MyDataTable = ToDataTable();
            this.PanelItemManage = new PanelItemManage(MyDataTable, imageHeight);

            this.PanelItemManage.ListName = StringTable.PanelManage.TabOtherListName;
            this.PanelItemManage.isButtonEnable = false;
            // Paired with the removal in Close; a new delegate over the same method and instance
            // removes this one because delegate equality compares target and method.
            ThemeManagerTemp.ThemeChange += new ThemeManagerTemp.ThemeChangeHandle(ThemeManagerTemp_ThemeChange);
        }


        /// <summary>
        /// Stores the new skin name first, then rebuilds and rebinds the grid, so the tab and
        /// banner rows appear or disappear to match the new skin.
        /// </summary>
        void ThemeManagerTemp_ThemeChange(string skinname)
        {
            this._skinname = skinname;

            MyDataTable = ToDataTable();
            PanelItemManage.BindingData(MyDataTable,_imageHeight);
        }

        /// <summary>
        /// 保存
        /// </summary>
        protected override void Save(PanelItemManage.DataTable dataTable)
        {

            UserSetting _us = ((MainForm)_FrameworkWindow).CurrentUser.Configuration.UserSetting;
            foreach (PanelItemManage.DataRow dr in dataTable.Rows)
            {
                // Rows are identified by the key string in MyItem, and keys not listed here are
                // ignored.
                switch (dr.MyItem.ToString())
                {
                    case "HiddenTab":
                        // A checked row means shown, so the Hidden flags take the inverse; for
                        // example, a checked HiddenTab row stores HiddenTab = false.
                        _us.HiddenTab = !dr.State;
                        break;
                    case "HiddenBanner":
                        _us.HiddenBanner = !dr.State;
                        break;
                    case "HiddenMsgType":
                        _us.HiddenMsgType = !dr.State;
                        break;
                    case "MutiChatPortialVisible":
                        // Stored as is, because this setting names visibility rather than hiding.
                        _us.ConversationSetting.MutiChatPortialVisible = dr.State;
                        break;
                }
            }

            // Uses the stored flags, so when a row is absent for the current skin, its previous
            // value is still applied.
            ThemeManagerTemp.HideChanelAndAdvertisement(_us.HiddenTab, _us.HiddenBanner);
        }

        /// <summary>
        /// 绑定列表
        /// </summary>
        /// <returns></returns>
        protected override PanelItemManage.DataTable ToDataTable()
        {
            UserSetting _us = ((MainForm)_FrameworkWindow).CurrentUser.Configuration.UserSetting;
            PanelItemManage.DataTable dt = new PanelItemManage.DataTable();
            try
            {
                dt.Captions.Add(StringTable.PanelManage.TabChannelDataCol1);
                dt.Captions.Add(StringTable.PanelManage.TabOtherListName);
                dt.Captions.Add("MyItem");
                // Row images are taken from the resources of PanelManageController.
                ComponentResourceManager resources = new ComponentResourceManager(typeof(PanelManageController));
                if (ThemeManagerTemp.CanHideChanel(this._skinname))
                {
                    // The shown state is the negated flag, matching the inversion in Save.
                    dt.Add(!_us.HiddenTab, new DataGridViewImageText
                        ((Image)resources.GetObject("PanelMange_Tab"), "主界面左侧标签栏"), 
                    "HiddenTab");
                }
                if (ThemeManagerTemp.CanHideAdv(this._skinname))
                {
                    dt.Add(!_us.HiddenBanner, new DataGridViewImageText
                        ((Image)resources.GetObject("PanelMange_Banner"), "主界面广告栏"),
                     "HiddenBanner");
                }
                dt.Add(!_us.HiddenMsgType, new DataGridViewImageText
                    ((Image)resources.GetObject("PanelMange_ConversationImg"), "会话窗口消息类型图标"),
                 "HiddenMsgType");
                dt.Add(_us.ConversationSetting.MutiChatPortialVisible, new DataGridViewImageText
                    ((Image)resources.GetObject("PanelMange_MutliConversationImg"), "多人会话中联系人的头像"),
                 "MutiChatPortialVisible");
            }
            catch
            {
            }

            // If a step throws, only the rows added before the failure are returned.
            return dt;
        }

        public override void Close()
        {
            base.Close();
            // Unsubscribing stops a closed panel from rebuilding its table on later theme changes.
            ThemeManagerTemp.ThemeChange -= new ThemeManagerTemp.ThemeChangeHandle(ThemeManagerTemp_ThemeChange);
        }
    }
}
