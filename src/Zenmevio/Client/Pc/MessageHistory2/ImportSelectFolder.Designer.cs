namespace Zenmevio.Client.Pc.MessageHistory2 {
partial class ImportSelectFolder {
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
    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportSelectFolder));
    label1 = new System.Windows.Forms.Label();
    gbDestFolder = new System.Windows.Forms.GroupBox();
    btSelect = new Zenmevio.Client.Pc.Controls.XButton();
    txtForder = new Zenmevio.Client.Pc.Controls.XTextBox();
    openFileDialog = new System.Windows.Forms.OpenFileDialog();
    label2 = new System.Windows.Forms.Label();
    label3 = new System.Windows.Forms.Label();
    gbDestFolder.SuspendLayout();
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
    // gbDestFolder
    // 
    gbDestFolder.Controls.Add(label3);
    gbDestFolder.Controls.Add(btSelect);
    gbDestFolder.Controls.Add(txtForder);
    gbDestFolder.ForeColor = System.Drawing.Color.Blue;
    gbDestFolder.Location = new System.Drawing.Point(25, 112);
    gbDestFolder.Name = "gbDestFolder";
    gbDestFolder.Size = new System.Drawing.Size(323, 117);
    gbDestFolder.TabIndex = 1;
    gbDestFolder.TabStop = false;
    gbDestFolder.Text = "目标文件";
    // 
    // btSelect
    // 
    btSelect.AutoArrangementX = true;
    btSelect.AutoSizeToImage = false;
    btSelect.BackColor = System.Drawing.Color.Transparent;
    btSelect.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btSelect.BackgroundImage")));
    btSelect.BackgroundImageDisable = ((System.Drawing.Image)(resources.GetObject("btSelect.BackgroundImageDisable")));
    btSelect.BackgroundImageDown = ((System.Drawing.Image)(resources.GetObject("btSelect.BackgroundImageDown")));
    btSelect.BackgroundImageHover = ((System.Drawing.Image)(resources.GetObject("btSelect.BackgroundImageHover")));
    btSelect.ChangeSkin = false;
    btSelect.ForeColor = System.Drawing.SystemColors.ControlText;
    btSelect.Location = new System.Drawing.Point(236, 32);
    btSelect.Name = "btSelect";
    btSelect.Size = new System.Drawing.Size(75, 21);
    btSelect.TabIndex = 3;
    btSelect.Text = "浏览(&B)...";
    btSelect.UseVisualStyleBackColor = false;
    btSelect.Click += new System.EventHandler(btSelect_Click);
    // 
    // txtForder
    // 
    txtForder.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
    txtForder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
    txtForder.EmptyTextTip = "";
    txtForder.EmptyTextTipColor = System.Drawing.Color.DarkGray;
    txtForder.Location = new System.Drawing.Point(13, 33);
    txtForder.Name = "txtForder";
    txtForder.ReadOnly = true;
    txtForder.Size = new System.Drawing.Size(211, 21);
    txtForder.TabIndex = 2;
    txtForder.TabStop = false;
    txtForder.TipText = null;
    // 
    // openFileDialog
    // 
    openFileDialog.Filter = "飞信历史记录文件|*.fdb";
    // 
    // label2
    // 
    label2.AutoSize = true;
    label2.Location = new System.Drawing.Point(25, 69);
    label2.Name = "label2";
    label2.Size = new System.Drawing.Size(197, 12);
    label2.TabIndex = 2;
    label2.Text = "请选择需要导入的历史记录数据文件";
    // 
    // label3
    // 
    label3.AutoSize = true;
    label3.ForeColor = System.Drawing.Color.Red;
    label3.Location = new System.Drawing.Point(13, 80);
    label3.Name = "label3";
    label3.Size = new System.Drawing.Size(173, 12);
    label3.TabIndex = 4;
    label3.Text = "目前暂不支持对文本文件的导入";
    // 
    // ImportSelectFolder
    // 
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
    this.Controls.Add(label2);
    this.Controls.Add(gbDestFolder);
    this.Controls.Add(label1);
    this.Name = "ImportSelectFolder";
    this.Size = new System.Drawing.Size(393, 316);
    gbDestFolder.ResumeLayout(false);
    gbDestFolder.PerformLayout();
    this.ResumeLayout(false);
    this.PerformLayout();
}
private System.Windows.Forms.Label label1;
private System.Windows.Forms.GroupBox gbDestFolder;
private Zenmevio.Client.Pc.Controls.XButton btSelect;
private Zenmevio.Client.Pc.Controls.XTextBox txtForder;
private System.Windows.Forms.OpenFileDialog openFileDialog;
private System.Windows.Forms.Label label2;
private System.Windows.Forms.Label label3;
#endregion
}
}
