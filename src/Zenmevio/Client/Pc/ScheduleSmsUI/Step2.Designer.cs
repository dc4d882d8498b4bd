using Label = System.Windows.Forms.Label;
namespace Zenmevio.Client.Pc.ScheduleSmsUI
{
    partial class Step2
    {
        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this._xlblContentInfo = new Zenmevio.Client.Pc.Controls.XLabel();
            this._xlblReceiversInfo = new Zenmevio.Client.Pc.Controls.XLabel();
            this._xtxtContent = new Zenmevio.Client.Pc.Controls.XTextBox();
            this._xtxtReceivers = new Zenmevio.Client.Pc.Controls.XTextBox();
            this._xlblTimePeriod = new System.Windows.Forms.Label();
            this._xlblTimeInfo = new System.Windows.Forms.Label();
            this._timeSelector = new Zenmevio.Client.Pc.ScheduleSmsUI.TimeSelector();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _xlblContentInfo
            // 
            this._xlblContentInfo.BackColor = System.Drawing.Color.Transparent;
            this._xlblContentInfo.BorderColor = System.Drawing.Color.Empty;
            this._xlblContentInfo.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this._xlblContentInfo.Location = new System.Drawing.Point(15, 75);
            this._xlblContentInfo.Name = "_xlblContentInfo";
            this._xlblContentInfo.Size = new System.Drawing.Size(69, 25);
            this._xlblContentInfo.TabIndex = 9;
            this._xlblContentInfo.Text = "发送内容：";
            this._xlblContentInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _xlblReceiversInfo
            // 
            this._xlblReceiversInfo.BackColor = System.Drawing.Color.Transparent;
            this._xlblReceiversInfo.BorderColor = System.Drawing.Color.Empty;
            this._xlblReceiversInfo.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this._xlblReceiversInfo.Location = new System.Drawing.Point(15, 5);
            this._xlblReceiversInfo.Name = "_xlblReceiversInfo";
            this._xlblReceiversInfo.Size = new System.Drawing.Size(69, 25);
            this._xlblReceiversInfo.TabIndex = 8;
            this._xlblReceiversInfo.Text = "收信人：";
            this._xlblReceiversInfo.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // _xtxtContent
            // 
            this._xtxtContent.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this._xtxtContent.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._xtxtContent.EmptyTextTip = "";
            this._xtxtContent.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this._xtxtContent.Location = new System.Drawing.Point(90, 80);
            this._xtxtContent.Multiline = true;
            this._xtxtContent.Name = "_xtxtContent";
            this._xtxtContent.ReadOnly = true;
            this._xtxtContent.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this._xtxtContent.ShortcutsEnabled = false;
            this._xtxtContent.Size = new System.Drawing.Size(430, 80);
            this._xtxtContent.TabIndex = 6;
            this._xtxtContent.TipText = null;
            // 
            // _xtxtReceivers
            // 
            this._xtxtReceivers.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this._xtxtReceivers.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._xtxtReceivers.EmptyTextTip = "";
            this._xtxtReceivers.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this._xtxtReceivers.Location = new System.Drawing.Point(90, 9);
            this._xtxtReceivers.Multiline = true;
            this._xtxtReceivers.Name = "_xtxtReceivers";
            this._xtxtReceivers.ReadOnly = true;
            this._xtxtReceivers.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this._xtxtReceivers.Size = new System.Drawing.Size(430, 60);
            this._xtxtReceivers.TabIndex = 5;
            this._xtxtReceivers.TipText = null;
            // 
            // _xlblTimePeriod
            // 
            this._xlblTimePeriod.Location = new System.Drawing.Point(90, 167);
            this._xlblTimePeriod.Name = "_xlblTimePeriod";
            this._xlblTimePeriod.Size = new System.Drawing.Size(433, 25);
            this._xlblTimePeriod.TabIndex = 10;
            this._xlblTimePeriod.Text = "xxx-xxx";
            this._xlblTimePeriod.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _xlblTimeInfo
            // 
            this._xlblTimeInfo.Location = new System.Drawing.Point(15, 201);
            this._xlblTimeInfo.Name = "_xlblTimeInfo";
            this._xlblTimeInfo.Size = new System.Drawing.Size(482, 23);
            this._xlblTimeInfo.TabIndex = 11;
            this._xlblTimeInfo.Text = "";
            this._xlblTimeInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _timeSelector
            // 
            this._timeSelector.BackColor = System.Drawing.Color.Transparent;
            this._timeSelector.Location = new System.Drawing.Point(18, 220);
            this._timeSelector.Name = "_timeSelector";
            this._timeSelector.SelectedTime = new System.DateTime(2008, 5, 6, 12, 0, 0, 0);
            this._timeSelector.Size = new System.Drawing.Size(227, 35);
            this._timeSelector.TabIndex = 12;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(15, 167);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(69, 25);
            this.label1.TabIndex = 13;
            this.label1.Text = "时间范围：";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Step2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.label1);
            this.Controls.Add(this._xlblTimeInfo);
            this.Controls.Add(this._xlblTimePeriod);
            this.Controls.Add(this._xlblContentInfo);
            this.Controls.Add(this._xlblReceiversInfo);
            this.Controls.Add(this._xtxtContent);
            this.Controls.Add(this._xtxtReceivers);
            this.Controls.Add(this._timeSelector);
            this.Name = "Step2";
            this.Size = new System.Drawing.Size(535, 267);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Controls.XLabel _xlblContentInfo;
        private Controls.XLabel _xlblReceiversInfo;
        private Controls.XTextBox _xtxtContent;
        private Controls.XTextBox _xtxtReceivers;
        private Label _xlblTimePeriod;
        private Label _xlblTimeInfo;
        private TimeSelector _timeSelector;
        private Label label1;
    }
}
