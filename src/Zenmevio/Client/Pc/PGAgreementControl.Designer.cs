using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc
{
    partial class PGAgreementControl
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

        #region 组件设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlBase = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.gbDutyFreeDeclare = new System.Windows.Forms.GroupBox();
            this.xlblPromption = new Zenmevio.Client.Pc.Controls.XLabel1();
            this.xtxtDutyFreeContent = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.pnlBase.SuspendLayout();
            this.panel1.SuspendLayout();
            this.gbDutyFreeDeclare.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBase
            // 
            this.pnlBase.Controls.Add(this.panel1);
            this.pnlBase.Controls.Add(this.gbDutyFreeDeclare);
            this.pnlBase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlBase.Location = new System.Drawing.Point(6, 3);
            this.pnlBase.Name = "pnlBase";
            this.pnlBase.Size = new System.Drawing.Size(380, 364);
            this.pnlBase.TabIndex = 0;
            //
            // panel1
            //
            this.panel1.Controls.Add(this.xlblPromption);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(380, 31);
            this.panel1.TabIndex = 6;
            // 
            // gbDutyFreeDeclare
            // 
            this.gbDutyFreeDeclare.Controls.Add(this.xtxtDutyFreeContent);
            this.gbDutyFreeDeclare.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.gbDutyFreeDeclare.Location = new System.Drawing.Point(0, 36);
            this.gbDutyFreeDeclare.Name = "gbDutyFreeDeclare";
            this.gbDutyFreeDeclare.Size = new System.Drawing.Size(380, 328);
            this.gbDutyFreeDeclare.TabIndex = 5;
            this.gbDutyFreeDeclare.TabStop = false;
            this.gbDutyFreeDeclare.Text = "免责声明";
            // 
            // xlblPromption
            // 
            this.xlblPromption.AutoEllipsis = false;
            this.xlblPromption.BorderColor = System.Drawing.Color.Black;
            this.xlblPromption.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.xlblPromption.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.Solid;
            this.xlblPromption.ForeColor = System.Drawing.Color.Green;
            this.xlblPromption.Location = new System.Drawing.Point(0, 11);
            this.xlblPromption.Name = "xlblPromption";
            this.xlblPromption.Size = new System.Drawing.Size(264, 23);
            this.xlblPromption.TabIndex = 5;
            this.xlblPromption.TabStop = false;
            this.xlblPromption.Text = "创建群前请仔细阅读声明条款";
            this.xlblPromption.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.xlblPromption.UseMnemonic = false;
            // 
            // xtxtDutyFreeContent 
            // 
            this.xtxtDutyFreeContent.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.xtxtDutyFreeContent.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtxtDutyFreeContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xtxtDutyFreeContent.EmptyTextTip = "";
            this.xtxtDutyFreeContent.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtxtDutyFreeContent.Location = new System.Drawing.Point(3, 16);
            this.xtxtDutyFreeContent.Multiline = true;
            this.xtxtDutyFreeContent.Name = "xtxtDutyFreeContent";
            this.xtxtDutyFreeContent.ReadOnly = true;
            this.xtxtDutyFreeContent.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.xtxtDutyFreeContent.Size = new System.Drawing.Size(374, 309);
            this.xtxtDutyFreeContent.TabIndex = 0;
            this.xtxtDutyFreeContent.TabStop = false;
            this.xtxtDutyFreeContent.Text = "免责声明获取中...";
            // 
            // PGAgreementControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;            
            this.Controls.Add(this.pnlBase);
            this.Name = "PGAgreementControl";
            this.Padding = new System.Windows.Forms.Padding(6, 3, 6, 3);
            this.Size = new System.Drawing.Size(392, 370);
            this.pnlBase.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.gbDutyFreeDeclare.ResumeLayout(false);
            this.gbDutyFreeDeclare.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
        private System.Windows.Forms.Panel pnlBase;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox gbDutyFreeDeclare;
        private XTextBox xtxtDutyFreeContent;
        private XLabel1 xlblPromption;
    }
}
