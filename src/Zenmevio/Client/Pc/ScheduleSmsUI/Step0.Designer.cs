namespace Zenmevio.Client.Pc.ScheduleSmsUI
{
    partial class Step0
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this._pInvite = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // _pInvite
            // 
            this._pInvite.BackColor = System.Drawing.Color.Transparent;
            this._pInvite.Dock = System.Windows.Forms.DockStyle.Fill;
            this._pInvite.Location = new System.Drawing.Point(0, 0);
            this._pInvite.Name = "_pInvite";
            this._pInvite.Padding = new System.Windows.Forms.Padding(9);
            this._pInvite.Size = new System.Drawing.Size(535, 267);
            this._pInvite.TabIndex = 1;
            // 
            // Step0
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this._pInvite);
            this.Name = "Step0";
            this.Size = new System.Drawing.Size(535, 267);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Panel _pInvite;
    }
}
