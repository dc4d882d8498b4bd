namespace Zenmevio.Client.Pc.BizControls
{
    partial class DateTimeSelectControl
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.cboDay = new Zenmevio.Client.Pc.Controls.XComboBox();
            this.txtYear = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.cboMonth = new Zenmevio.Client.Pc.Controls.XComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // cboDay
            // 
            this.cboDay.BackColor = System.Drawing.Color.White;
            this.cboDay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboDay.EmptyTextTip = "";
            this.cboDay.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.cboDay.FormattingEnabled = true;
            this.cboDay.Location = new System.Drawing.Point(167, 0);
            this.cboDay.MaxDropDownItems = 20;
            this.cboDay.Name = "cboDay";
            this.cboDay.Size = new System.Drawing.Size(43, 20);
            this.cboDay.TabIndex = 28;
            this.cboDay.SelectedIndexChanged += new System.EventHandler(this.cboDay_SelectedIndexChanged);
            // 
            // txtYear
            // 
            this.txtYear.BackColor = System.Drawing.Color.White;
            this.txtYear.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtYear.EmptyTextTip = "";
            this.txtYear.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.txtYear.Location = new System.Drawing.Point(0, 0);
            this.txtYear.MaxLength = 4;
            this.txtYear.Name = "txtYear";
            this.txtYear.Size = new System.Drawing.Size(66, 21);
            this.txtYear.TabIndex = 26;
            this.txtYear.TextChanged += new System.EventHandler(this.txtYear_TextChanged);
            // 
            // cboMonth
            // 
            this.cboMonth.BackColor = System.Drawing.Color.White;
            this.cboMonth.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboMonth.EmptyTextTip = "";
            this.cboMonth.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.cboMonth.FormattingEnabled = true;
            this.cboMonth.Location = new System.Drawing.Point(95, 0);
            this.cboMonth.MaxDropDownItems = 12;
            this.cboMonth.Name = "cboMonth";
            this.cboMonth.Size = new System.Drawing.Size(43, 20);
            this.cboMonth.TabIndex = 27;
            this.cboMonth.SelectedIndexChanged += new System.EventHandler(this.cboMonth_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(144, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(17, 12);
            this.label1.TabIndex = 29;
            this.label1.Text = "月";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(72, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(17, 12);
            this.label2.TabIndex = 30;
            this.label2.Text = "年";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(216, 3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(17, 12);
            this.label3.TabIndex = 31;
            this.label3.Text = "日";
            // 
            // DateTimeSelectControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cboDay);
            this.Controls.Add(this.txtYear);
            this.Controls.Add(this.cboMonth);
            this.Name = "DateTimeSelectControl";
            this.Size = new System.Drawing.Size(236, 24);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private Zenmevio.Client.Pc.Controls.XComboBox cboDay;
        private Zenmevio.Client.Pc.Controls.XTextBox txtYear;
        private Zenmevio.Client.Pc.Controls.XComboBox cboMonth;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
    }
}
