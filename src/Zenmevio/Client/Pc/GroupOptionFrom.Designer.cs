using System.Windows.Forms;
using Zenmevio.Client.Pc.Controls;
namespace Zenmevio.Client.Pc
{
    partial class GroupOptionFrom
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBackground = new System.Windows.Forms.Panel();
            this.pnlContent = new System.Windows.Forms.Panel();
            this.pnlOptionTabs = new UPanel();
            this.xBorderControl1 = new Zenmevio.Client.Pc.Controls.XBorderControl();
            this.btnApply = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnOK = new Zenmevio.Client.Pc.Controls.XButton();
            this.pnlBackground.SuspendLayout();
            this.pnlOptionTabs.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBackground
            // 
            this.pnlBackground.BackColor = System.Drawing.Color.Transparent;
            this.pnlBackground.Controls.Add(this.pnlContent);
            this.pnlBackground.Controls.Add(this.pnlOptionTabs);
            this.pnlBackground.Location = new System.Drawing.Point(5, 18);
            this.pnlBackground.Name = "pnlBackground";
            this.pnlBackground.Padding = new System.Windows.Forms.Padding(3);
            this.pnlBackground.Size = new System.Drawing.Size(447, 326);
            this.pnlBackground.TabIndex = 0;
            // 
            // pnlContent
            // 
            this.pnlContent.BackColor = System.Drawing.Color.Transparent;
            this.pnlContent.Dock = System.Windows.Forms.DockStyle.Right;
            this.pnlContent.Location = new System.Drawing.Point(124, 3);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Padding = new System.Windows.Forms.Padding(3);
            this.pnlContent.Size = new System.Drawing.Size(320, 320);
            this.pnlContent.TabIndex = 5;
            // 
            // pnlOptionTabs
            // 
            this.pnlOptionTabs.BackColor = System.Drawing.Color.Transparent;
            this.pnlOptionTabs.BorderColor = System.Drawing.Color.Transparent;
            this.pnlOptionTabs.BorderInsideColor = System.Drawing.Color.Transparent;
            this.pnlOptionTabs.BorderInsideWidth = 1;
            this.pnlOptionTabs.BorderWidth = 0;
            this.pnlOptionTabs.Controls.Add(this.xBorderControl1);
            this.pnlOptionTabs.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlOptionTabs.Location = new System.Drawing.Point(3, 3);
            this.pnlOptionTabs.Name = "pnlOptionTabs";
            this.pnlOptionTabs.Size = new System.Drawing.Size(120, 320);
            this.pnlOptionTabs.TabIndex = 4;
            // 
            // xBorderControl1
            // 
            this.xBorderControl1.BorderColor = System.Drawing.Color.Silver;
            this.xBorderControl1.Location = new System.Drawing.Point(29, 71);
            this.xBorderControl1.Name = "xBorderControl1";
            this.xBorderControl1.Size = new System.Drawing.Size(86, 159);
            this.xBorderControl1.TabIndex = 0;
            // 
            // btnApply
            // 
            this.btnApply.AutoArrangementX = true;
            this.btnApply.AutoSizeToImage = false;
            this.btnApply.BackColor = System.Drawing.Color.Transparent;
            this.btnApply.BackgroundImageDisable = null;
            this.btnApply.BackgroundImageDown = null;
            this.btnApply.BackgroundImageHover = null;
            this.btnApply.ChangeSkin = true;
            this.btnApply.Location = new System.Drawing.Point(355, 348);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 25);
            this.btnApply.TabIndex = 5;
            this.btnApply.Text = "应用";
            this.btnApply.UseVisualStyleBackColor = false;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AutoArrangementX = true;
            this.btnCancel.AutoSizeToImage = false;
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.BackgroundImageDisable = null;
            this.btnCancel.BackgroundImageDown = null;
            this.btnCancel.BackgroundImageHover = null;
            this.btnCancel.ChangeSkin = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(274, 348);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.AutoArrangementX = true;
            this.btnOK.AutoSizeToImage = false;
            this.btnOK.BackColor = System.Drawing.Color.Transparent;
            this.btnOK.BackgroundImageDisable = null;
            this.btnOK.BackgroundImageDown = null;
            this.btnOK.BackgroundImageHover = null;
            this.btnOK.ChangeSkin = true;
            this.btnOK.Location = new System.Drawing.Point(193, 348);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 25);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = false;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // GroupOptionFrom
            // 
            this.AcceptButton = this.btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 515;
            this.BaseWidth = 504;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(504, 515);
            this.Controls.Add(this.pnlBackground);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.DisplayLocation = new System.Drawing.Point(18, 44);
            this.DisplaySize = new System.Drawing.Size(504, 515);
            this.Name = "GroupOptionFrom";
            this.Padding = new System.Windows.Forms.Padding(6, 34, 19, 9);
            this.Text = "群设置";
            this.Load += new System.EventHandler(this.GroupOptionFrom_Load);
            this.pnlBackground.ResumeLayout(false);
            this.pnlOptionTabs.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private Panel pnlBackground;
        private Panel pnlContent;
        private UPanel pnlOptionTabs;
        private XButton btnApply;
        private XButton btnCancel;
        private XButton btnOK;
        private XBorderControl xBorderControl1;

        private BizControls.listbox_widget_t<BizControls.headicon> m_group_options = new BizControls.listbox_widget_t<BizControls.headicon>();
        private BizControls.headiconlist_drawer m_headicon_list_drawer = new BizControls.headiconlist_drawer();
    }
}
