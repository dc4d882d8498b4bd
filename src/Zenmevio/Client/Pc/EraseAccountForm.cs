/*
 * The constructor names the id in the prompt and greys out the category boxes, since account-only
 * is checked by default. After OK, the caller reads the chosen radio button and boxes through the
 * read-only properties.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Asks, on the sign-in screen, how much of a stored account to erase. On OK the caller removes
    /// the id from the list and deletes the local data the choice names: everything
    /// (RbAllMaterials), the ticked categories (RbDetailOption), or nothing but the list entry.
    /// </summary>
    public class EraseAccountForm : XIMDialog
    {
        private XLabel lblPrompt;
        private RadioButton rbAccountOnly;
        private RadioButton rbAllMaterials;
        private RadioButton rbDetailOption;
        private CheckBox ckChatHistory;
        private CheckBox ckContactInfo;
        private CheckBox ckCaches;
        private XButton btnOK;
        private XButton btnCancel;

        public EraseAccountForm(string id)
        {
            InitializeComponent();
            lblPrompt.Text = string.Format("确定要从登录列表中删除帐号 {0} 吗？", id);
            FormatOptions();
        }

        /// <summary>
        /// rbAccountOnly has no property; that choice is the case where neither exposed radio
        /// button is checked.
        /// </summary>
        public RadioButton RbAllMaterials
        {
            get { return rbAllMaterials; }
        }

        public RadioButton RbDetailOption
        {
            get { return rbDetailOption; }
        }

        public CheckBox CkChatHistory
        {
            get { return ckChatHistory; }
        }

        public CheckBox CkContactInfo
        {
            get { return ckContactInfo; }
        }

        public CheckBox CkCaches
        {
            get { return ckCaches; }
        }

        /// <summary>
        /// The categories can be ticked only under the detailed option.
        /// </summary>
        private void FormatOptions()
        {
            // Runs at start and whenever the detailed option changes, so the boxes follow that
            // button. Ticks made earlier remain while the boxes are disabled.
            ckChatHistory.Enabled = ckContactInfo.Enabled = ckCaches.Enabled = rbDetailOption.Checked;
        }

        private void InitializeComponent()
        {
            this.lblPrompt = new XLabel();
            this.rbAccountOnly = new RadioButton();
            this.rbAllMaterials = new RadioButton();
            this.rbDetailOption = new RadioButton();
            this.ckChatHistory = new CheckBox();
            this.ckContactInfo = new CheckBox();
            this.ckCaches = new CheckBox();
            this.btnOK = new XButton();
            this.btnCancel = new XButton();
            this.SuspendLayout();
            this.lblPrompt.AutoSize = true;
            this.lblPrompt.Location = new Point(16, 30);
            this.rbAccountOnly.AutoSize = true;
            this.rbAccountOnly.Checked = true;
            this.rbAccountOnly.Location = new Point(20, 44);
            this.rbAccountOnly.Text = "只删除登录记录";
            this.rbAllMaterials.AutoSize = true;
            this.rbAllMaterials.Location = new Point(20, 68);
            this.rbAllMaterials.Text = "同时删除该帐号在本机的全部资料";
            this.rbDetailOption.AutoSize = true;
            this.rbDetailOption.Location = new Point(20, 92);
            this.rbDetailOption.Text = "同时删除以下资料：";
            this.rbDetailOption.CheckedChanged += delegate { FormatOptions(); };
            this.ckChatHistory.AutoSize = true;
            this.ckChatHistory.Location = new Point(40, 116);
            this.ckChatHistory.Text = "聊天记录";
            this.ckContactInfo.AutoSize = true;
            this.ckContactInfo.Location = new Point(40, 140);
            this.ckContactInfo.Text = "联系人资料";
            this.ckCaches.AutoSize = true;
            this.ckCaches.Location = new Point(40, 164);
            this.ckCaches.Text = "个人资料、头像和插件设置";
            this.btnOK.Location = new Point(150, 200);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "确定";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnCancel.Location = new Point(232, 200);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(324, 238);
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.rbAccountOnly);
            this.Controls.Add(this.rbAllMaterials);
            this.Controls.Add(this.rbDetailOption);
            this.Controls.Add(this.ckChatHistory);
            this.Controls.Add(this.ckContactInfo);
            this.Controls.Add(this.ckCaches);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "删除帐号";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
