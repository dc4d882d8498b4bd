namespace Zenmevio.Client.Pc.MessageHistory2 {
partial class ImportSelect {
private System.ComponentModel.IContainer components = null;

protected override void Dispose(bool disposing)
{
    if (disposing && components != null)
    {
        components.Dispose();
    }
    base.Dispose(disposing);
}

#region Component Designer generated code
/// <summary> 
/// Required method for Designer support - do not modify 
/// the contents of this method with the code editor.
/// </summary>
private void InitializeComponent()
{
    label1 = new System.Windows.Forms.Label();
    pbCheck = new System.Windows.Forms.ProgressBar();
    panelImporting = new System.Windows.Forms.Panel();
    label3 = new System.Windows.Forms.Label();
    label2 = new System.Windows.Forms.Label();
    pbImport = new System.Windows.Forms.ProgressBar();
    panelSuccess = new System.Windows.Forms.Panel();
    label4 = new System.Windows.Forms.Label();
    lbMessage = new System.Windows.Forms.Label();
    panelFail = new System.Windows.Forms.Panel();
    lbMsg = new System.Windows.Forms.Label();
    label5 = new System.Windows.Forms.Label();
    label6 = new System.Windows.Forms.Label();
    panelImporting.SuspendLayout();
    panelSuccess.SuspendLayout();
    panelFail.SuspendLayout();
    this.SuspendLayout();
    // 
    // label1
    // 
    label1.AutoSize = true;
    label1.Font = new System.Drawing.Font("微软雅黑", 10F, System.Drawing.FontStyle.Bold);
    label1.Location = new System.Drawing.Point(7, 14);
    label1.Name = "label1";
    label1.Size = new System.Drawing.Size(173, 19);
    label1.TabIndex = 0;
    label1.Text = "Fetion2010历史记录导入";
    // 
    // pbCheck
    // 
    pbCheck.Location = new System.Drawing.Point(25, 62);
    pbCheck.Name = "pbCheck";
    pbCheck.Size = new System.Drawing.Size(304, 23);
    pbCheck.TabIndex = 1;
    // 
    // panelImporting
    // 
    panelImporting.Controls.Add(label3);
    panelImporting.Controls.Add(label2);
    panelImporting.Controls.Add(pbImport);
    panelImporting.Controls.Add(pbCheck);
    panelImporting.Location = new System.Drawing.Point(0, 40);
    panelImporting.Name = "panelImporting";
    panelImporting.Size = new System.Drawing.Size(390, 166);
    panelImporting.TabIndex = 2;
    // 
    // label3
    // 
    label3.AutoSize = true;
    label3.Location = new System.Drawing.Point(25, 102);
    label3.Name = "label3";
    label3.Size = new System.Drawing.Size(89, 12);
    label3.TabIndex = 4;
    label3.Text = "导入历史记录…";
    // 
    // label2
    // 
    label2.AutoSize = true;
    label2.Location = new System.Drawing.Point(25, 29);
    label2.Name = "label2";
    label2.Size = new System.Drawing.Size(89, 12);
    label2.TabIndex = 2;
    label2.Text = "验证历史记录…";
    // 
    // pbImport
    // 
    pbImport.Location = new System.Drawing.Point(25, 132);
    pbImport.Name = "pbImport";
    pbImport.Size = new System.Drawing.Size(304, 23);
    pbImport.TabIndex = 3;
    // 
    // panelSuccess
    // 
    panelSuccess.Controls.Add(label4);
    panelSuccess.Controls.Add(lbMessage);
    panelSuccess.Location = new System.Drawing.Point(0, 215);
    panelSuccess.Name = "panelSuccess";
    panelSuccess.Size = new System.Drawing.Size(390, 109);
    panelSuccess.TabIndex = 3;
    // 
    // label4
    // 
    label4.AutoSize = true;
    label4.Location = new System.Drawing.Point(25, 64);
    label4.Name = "label4";
    label4.Size = new System.Drawing.Size(227, 12);
    label4.TabIndex = 3;
    label4.Text = "单击“完成(F)”关闭历史记录导入向导。";
    // 
    // lbMessage
    // 
    lbMessage.AutoSize = true;
    lbMessage.Location = new System.Drawing.Point(25, 29);
    lbMessage.Name = "lbMessage";
    lbMessage.Size = new System.Drawing.Size(101, 12);
    lbMessage.TabIndex = 2;
    lbMessage.Text = "历史记录导入成功";
    // 
    // panelFail
    // 
    panelFail.Controls.Add(lbMsg);
    panelFail.Controls.Add(label5);
    panelFail.Controls.Add(label6);
    panelFail.Location = new System.Drawing.Point(0, 330);
    panelFail.Name = "panelFail";
    panelFail.Size = new System.Drawing.Size(390, 179);
    panelFail.TabIndex = 4;
    // 
    // lbMsg
    // 
    lbMsg.Location = new System.Drawing.Point(25, 53);
    lbMsg.Name = "lbMsg";
    lbMsg.Size = new System.Drawing.Size(339, 91);
    lbMsg.TabIndex = 4;
    lbMsg.Text = "失败原因：";
    // 
    // label5
    // 
    label5.AutoSize = true;
    label5.Location = new System.Drawing.Point(25, 156);
    label5.Name = "label5";
    label5.Size = new System.Drawing.Size(227, 12);
    label5.TabIndex = 3;
    label5.Text = "单击“确定(O)”关闭历史记录导入向导。";
    // 
    // label6
    // 
    label6.AutoSize = true;
    label6.Location = new System.Drawing.Point(25, 29);
    label6.Name = "label6";
    label6.Size = new System.Drawing.Size(101, 12);
    label6.TabIndex = 2;
    label6.Text = "历史记录导入失败";
    // 
    // ImportSelect
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
    this.Controls.Add(panelFail);
    this.Controls.Add(panelImporting);
    this.Controls.Add(panelSuccess);
    this.Controls.Add(label1);
    this.Name = "ImportSelect";
    this.Size = new System.Drawing.Size(400, 529);
    panelImporting.ResumeLayout(false);
    panelImporting.PerformLayout();
    panelSuccess.ResumeLayout(false);
    panelSuccess.PerformLayout();
    panelFail.ResumeLayout(false);
    panelFail.PerformLayout();
    this.ResumeLayout(false);
    this.PerformLayout();
}
private System.Windows.Forms.Label label1;
private System.Windows.Forms.ProgressBar pbCheck;
private System.Windows.Forms.Panel panelImporting;
private System.Windows.Forms.Label label2;
private System.Windows.Forms.Panel panelSuccess;
private System.Windows.Forms.Label label4;
private System.Windows.Forms.Label lbMessage;
private System.Windows.Forms.Label label3;
private System.Windows.Forms.ProgressBar pbImport;
private System.Windows.Forms.Panel panelFail;
private System.Windows.Forms.Label label5;
private System.Windows.Forms.Label label6;
private System.Windows.Forms.Label lbMsg;
#endregion
}
}
