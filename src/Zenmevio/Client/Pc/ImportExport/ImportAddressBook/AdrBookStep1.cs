/*
 * Error page shown as step 1 of the address book import: it shows a fixed failure heading, an
 * error-reason caption and the inherited detail message, and it lets the user go back but not
 * forward.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc.ImportExport.ImportAddressBook
{
    public class AdrBookStep1:ImportAdrBookStepBase
    {
        private IContainer components = null;
        private XLabel xlbError;
        private XLabel xLabel1;
        private XLabel xlabDetail;
        private PictureBox pictureBox1;

        public AdrBookStep1()
	    {
            this.StepNum = 1;

            InitializeComponent();

            this.xlbError.Text  = StringTable.AdrsBook.ReadContactsFileFail;
            this.xLabel1.Text = StringTable.AdrsBook.ErrorReason;

            this.EnablePrev = true;
            this.EnableNext = false;
        }

        public override void UpdateControl()
        {
            // Copies the inherited detail message into the label each time the page is updated; a
            // null detail leaves the label empty.
            this.xlabDetail.Text = detail;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AdrBookStep1));
            this.xlbError = new XLabel();
            this.xLabel1 = new XLabel();
            this.xlabDetail = new XLabel();
            this.pictureBox1 = new PictureBox();
            ((ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // xlbError
            // 
            this.xlbError.AutoSize = true;
            this.xlbError.BorderColor = Color.Empty;
            this.xlbError.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xlbError.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(134)));
            this.xlbError.Location = new Point(69, 39);
            this.xlbError.Name = "xlbError";
            this.xlbError.Size = new Size(280, 13);
            this.xlbError.TabIndex = 0;
            this.xlbError.Text = "读取联系人信息失败，请返回上一步重新选择。";
            this.xlbError.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // xLabel1
            // 
            this.xLabel1.AutoSize = true;
            this.xLabel1.BorderColor = Color.Empty;
            this.xLabel1.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xLabel1.Location = new Point(69, 72);
            this.xLabel1.Name = "xLabel1";
            this.xLabel1.Size = new Size(65, 12);
            this.xLabel1.TabIndex = 1;
            this.xLabel1.Text = "错误原因：";
            this.xLabel1.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // xlabDetail
            // 
            this.xlabDetail.AutoSize = true;
            this.xlabDetail.BorderColor = Color.Empty;
            this.xlabDetail.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xlabDetail.Location = new Point(135, 72);
            this.xlabDetail.Name = "xlabDetail";
            this.xlabDetail.Size = new Size(77, 12);
            this.xlabDetail.TabIndex = 2;
            this.xlabDetail.Text = "详细错误原因";
            this.xlabDetail.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new Point(13, 24);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new Size(42, 55);
            this.pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureBox1.TabIndex = 3;
            this.pictureBox1.TabStop = false;
            // 
            // AdrBookStep1
            // 
            this.AutoScaleDimensions = new SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.xlabDetail);
            this.Controls.Add(this.xLabel1);
            this.Controls.Add(this.xlbError);
            this.Name = "AdrBookStep1";
            this.Size = new Size(452, 293);
            ((ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
