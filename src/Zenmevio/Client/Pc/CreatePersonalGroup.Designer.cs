using System;

using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc
{
    partial class CreatePersonalGroup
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
            this.pnlContent = new System.Windows.Forms.Panel();
            this.xbtnCancel = new XButton();
            this.xbtnOK = new XButton();
            this.SuspendLayout();
            //
            //pnlContent
            //
            this.pnlContent.BackColor = System.Drawing.Color.Transparent;
            this.pnlContent.Location = new System.Drawing.Point(15, 8);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Padding = new System.Windows.Forms.Padding(3);
            this.pnlContent.Size = new System.Drawing.Size(398, 380);
            this.pnlContent.TabIndex = 2;
            //
            //xbtnCancel
            //
            this.xbtnCancel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.xbtnCancel.AutoArrangementX = true;
            this.xbtnCancel.AutoSizeToImage = false;
            this.xbtnCancel.BackColor = System.Drawing.Color.Transparent;
            this.xbtnCancel.BackgroundImageDisable = null;
            this.xbtnCancel.BackgroundImageDown = null;
            this.xbtnCancel.BackgroundImageHover = null;
            this.xbtnCancel.ChangeSkin = true;
            this.xbtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.xbtnCancel.Location = new System.Drawing.Point(341, 515);
            this.xbtnCancel.Name = "xbtnCancel";
            this.xbtnCancel.Size = new System.Drawing.Size(75, 23);
            this.xbtnCancel.TabIndex = 1;
            this.xbtnCancel.Text = StringTable.CreatePersonalGroup.BtnRefuse;
            this.xbtnCancel.UseVisualStyleBackColor = false;
            this.xbtnCancel.Click += new System.EventHandler(this.xbtnCancel_Click);
            //
            //xbtnOK
            //
            this.xbtnOK.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
            this.xbtnOK.AutoArrangementX = true;
            this.xbtnOK.AutoSizeToImage = false;
            this.xbtnOK.BackColor = System.Drawing.Color.Transparent;
            this.xbtnOK.BackgroundImageDisable = null;
            this.xbtnOK.BackgroundImageDown = null;
            this.xbtnOK.BackgroundImageHover = null;
            this.xbtnOK.ChangeSkin = true;
            this.xbtnOK.Location = new System.Drawing.Point(260, 515);
            this.xbtnOK.Name = "xbtnOK";
            this.xbtnOK.Size = new System.Drawing.Size(75, 23);
            this.xbtnOK.TabIndex = 0;
            this.xbtnOK.Text = StringTable.CreatePersonalGroup.BtnAgree;
            this.xbtnOK.UseVisualStyleBackColor = false;
            this.xbtnOK.Click += new System.EventHandler(this.xbtnOK_Click_1);
            this.AcceptButton = this.xbtnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 581;
            this.BaseWidth = 465;
            this.CancelButton = this.xbtnCancel;
            this.ClientSize = new System.Drawing.Size(465, 581);
            this.Controls.Add(this.xbtnCancel);
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.xbtnOK);
            this.DisplayLocation = new System.Drawing.Point(18, -151);
            this.DisplaySize = new System.Drawing.Size(465, 581);
            this.Name = "CreatePersonalGroup";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 43);
            this.Text = "创建群";
            this.ResumeLayout(false);

        }

        #endregion

        #region 坐标数据对象

        private System.Windows.Forms.Panel pnlContent;

        #endregion

        private XButton xbtnOK;
        private XButton xbtnCancel;
    }
}
