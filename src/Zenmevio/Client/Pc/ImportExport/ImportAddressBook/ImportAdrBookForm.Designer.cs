namespace Zenmevio.Client.Pc.ImportExport.ImportAddressBook
{
    partial class ImportAdrBookForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private Zenmevio.Client.Pc.Controls.XButton xbtnPrev;
        private System.Windows.Forms.Panel panelMain;
        private Zenmevio.Client.Pc.Controls.XButton xbtnNext;
        private Zenmevio.Client.Pc.Controls.XButton xbtnCancel;
        private System.Windows.Forms.PictureBox pbImportExport;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportAdrBookForm));
            this.panel1 = new System.Windows.Forms.Panel();
            this.pbImportExport = new System.Windows.Forms.PictureBox();
            this.panelMain = new System.Windows.Forms.Panel();
            this.xbtnPrev = new Zenmevio.Client.Pc.Controls.XButton();
            this.xbtnNext = new Zenmevio.Client.Pc.Controls.XButton();
            this.xbtnCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbImportExport)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.pbImportExport);
            this.panel1.Controls.Add(this.panelMain);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(4, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(612, 316);
            this.panel1.TabIndex = 0;
            // 
            // pbImportExport
            // 
            this.pbImportExport.BackColor = System.Drawing.Color.Transparent;
            this.pbImportExport.Dock = System.Windows.Forms.DockStyle.Left;
            this.pbImportExport.Image = ((System.Drawing.Image)(resources.GetObject("pbImportExport.Image")));
            this.pbImportExport.Location = new System.Drawing.Point(0, 0);
            this.pbImportExport.Name = "pbImportExport";
            this.pbImportExport.Size = new System.Drawing.Size(153, 316);
            this.pbImportExport.TabIndex = 11;
            this.pbImportExport.TabStop = false;
            // 
            // panelMain
            // 
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelMain.Location = new System.Drawing.Point(160, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(452, 316);
            this.panelMain.TabIndex = 0;
            // 
            // xbtnPrev
            // 
            this.xbtnPrev.AutoArrangementX = true;
            this.xbtnPrev.AutoSizeToImage = false;
            this.xbtnPrev.BackColor = System.Drawing.Color.Transparent;
            this.xbtnPrev.BackgroundImageDisable = null;
            this.xbtnPrev.BackgroundImageDown = null;
            this.xbtnPrev.BackgroundImageHover = null;
            this.xbtnPrev.ChangeSkin = true;
            this.xbtnPrev.Location = new System.Drawing.Point(342, 418);
            this.xbtnPrev.Name = "xbtnPrev";
            this.xbtnPrev.Size = new System.Drawing.Size(75, 23);
            this.xbtnPrev.TabIndex = 1;
            this.xbtnPrev.Text = "上一步";
            this.xbtnPrev.UseVisualStyleBackColor = false;
            this.xbtnPrev.Click += new System.EventHandler(this.xbtnPrev_Click);
            // 
            // xbtnNext
            // 
            this.xbtnNext.AutoArrangementX = true;
            this.xbtnNext.AutoSizeToImage = false;
            this.xbtnNext.BackColor = System.Drawing.Color.Transparent;
            this.xbtnNext.BackgroundImageDisable = null;
            this.xbtnNext.BackgroundImageDown = null;
            this.xbtnNext.BackgroundImageHover = null;
            this.xbtnNext.ChangeSkin = true;
            this.xbtnNext.Location = new System.Drawing.Point(423, 418);
            this.xbtnNext.Name = "xbtnNext";
            this.xbtnNext.Size = new System.Drawing.Size(75, 23);
            this.xbtnNext.TabIndex = 2;
            this.xbtnNext.Text = "下一步";
            this.xbtnNext.UseVisualStyleBackColor = false;
            this.xbtnNext.Click += new System.EventHandler(this.xbtnNext_Click);
            // 
            // xbtnCancel
            // 
            this.xbtnCancel.AutoArrangementX = true;
            this.xbtnCancel.AutoSizeToImage = false;
            this.xbtnCancel.BackColor = System.Drawing.Color.Transparent;
            this.xbtnCancel.BackgroundImageDisable = null;
            this.xbtnCancel.BackgroundImageDown = null;
            this.xbtnCancel.BackgroundImageHover = null;
            this.xbtnCancel.ChangeSkin = true;
            this.xbtnCancel.Location = new System.Drawing.Point(504, 418);
            this.xbtnCancel.Name = "xbtnCancel";
            this.xbtnCancel.Size = new System.Drawing.Size(75, 23);
            this.xbtnCancel.TabIndex = 3;
            this.xbtnCancel.Text = "取消";
            this.xbtnCancel.UseVisualStyleBackColor = false;
            this.xbtnCancel.Click += new System.EventHandler(this.xbtnCancel_Click);
            // 
            // ImportAdrBookForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 641;
            this.BaseWidth = 620;
            this.ClientSize = new System.Drawing.Size(620, 641);
            this.Controls.Add(this.xbtnCancel);
            this.Controls.Add(this.xbtnNext);
            this.Controls.Add(this.xbtnPrev);
            this.Controls.Add(this.panel1);
            this.DisplayLocation = new System.Drawing.Point(15, 15);
            this.DisplaySize = new System.Drawing.Size(620, 641);
            this.Name = "ImportAdrBookForm";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 43);
            this.Text = "WizardForm";
            this.panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pbImportExport)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
