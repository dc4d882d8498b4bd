/*
 * A Windows Forms dialog derived from XIMForm, with a 411 by 217 client area and 8-pixel padding;
 * the constructor lays it out, and Dispose frees designer components before the base form.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.UIContactList
{
    public class InviteIICResponseForm : Pc.BizControls.XIMForm
    {
        private System.ComponentModel.IContainer components;

        public InviteIICResponseForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // Components are freed only on an explicit Dispose, not during finalization.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // InviteIICResponseForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(411, 217);
            this.Name = "InviteIICResponseForm";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.Text = "InviteIICResponseForm";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
