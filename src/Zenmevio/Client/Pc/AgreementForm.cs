/*
 * Shows the description passed in above a read-only text box and fills that box from an
 * asynchronous request started in the constructor. The constructor runs InitializeComponent first,
 * because it creates the label and text box that are written next. It then stores the window,
 * calls initComponentRegion and starts the fetch through the current user's group manager.
 * op_Successed writes the reply into the box later.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Zenmevio.Client;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc
{
	/// <summary>
	/// Read-only dialog for the group disclaimer. The text box keeps its placeholder text until the
	/// server reply arrives.
	/// </summary>
	public class AgreementForm : Zenmevio.Client.Pc.BizControls.XIMDialog
	{
		/// <summary>
		/// Kept so the constructor can reach the current user's group manager.
		/// </summary>
		private IFrameworkWindow _framework;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlBase;
        private XLabel xlblDescription;
        private System.Windows.Forms.GroupBox gbAgreement;
        private XTextBox xTextBox1;
        private Zenmevio.Client.Pc.Controls.XButton xbtnOK;

        public AgreementForm(IFrameworkWindow wnd, string description)
            :base()
        {
            InitializeComponent();

            xlblDescription.Text = description;
            _framework = wnd;

            this.initComponentRegion();

            // Only success is handled. If the fetch fails, the placeholder text stays and OK still
            // closes the dialog.
            AsyncBizOperation op = new AsyncBizOperation();
            // The handler is attached before the request starts, so a completion raised during the
            // call is not missed.
            op.Successed += new EventHandler(op_Successed);
            _framework.AccountManager.CurrentUser.PersonalGroupManager.AsyncGetGroupResponsibility(op);
        }

        private void op_Successed(object sender, EventArgs e)
        {
            // A null context throws here and is only logged, so the placeholder stays in place.
            try
            {
                xTextBox1.Text = (sender as AsyncBizOperation).ContextForBiz.ToString();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// OK is both AcceptButton and CancelButton, so Enter and Escape also close the dialog
        /// through this handler.
        /// </summary>
        private void xbtnOK_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        #region Designer generated code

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
            this.pnlBase = new System.Windows.Forms.Panel();
            this.xlblDescription = new Zenmevio.Client.Pc.Controls.XLabel();
            this.gbAgreement = new System.Windows.Forms.GroupBox();
            this.xTextBox1 = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.xbtnOK = new Zenmevio.Client.Pc.Controls.XButton();
            this.pnlBase.SuspendLayout();
            this.gbAgreement.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlBase
            // 
            this.pnlBase.BackColor = System.Drawing.Color.Transparent;
            this.pnlBase.Controls.Add(this.xlblDescription);
            this.pnlBase.Controls.Add(this.gbAgreement);
            this.pnlBase.Location = new System.Drawing.Point(6, 26);
            this.pnlBase.Name = "pnlBase";
            this.pnlBase.Size = new System.Drawing.Size(340, 285);
            this.pnlBase.TabIndex = 2;
            // 
            // xlblDescription
            // 
            this.xlblDescription.AutoEllipsis = true;
            this.xlblDescription.BackColor = System.Drawing.Color.Transparent;
            this.xlblDescription.BorderColor = System.Drawing.Color.Empty;
            this.xlblDescription.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xlblDescription.Location = new System.Drawing.Point(25, 8);
            this.xlblDescription.Name = "xlblDescription";
            this.xlblDescription.Size = new System.Drawing.Size(297, 30);
            this.xlblDescription.TabIndex = 4;
            this.xlblDescription.Text = "您已经成为";
            this.xlblDescription.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xlblDescription.UseMnemonic = false;
            // 
            // gbAgreement
            // 
            this.gbAgreement.BackColor = System.Drawing.Color.Transparent;
            this.gbAgreement.Controls.Add(this.xTextBox1);
            this.gbAgreement.Location = new System.Drawing.Point(15, 40);
            this.gbAgreement.Name = "gbAgreement";
            this.gbAgreement.Size = new System.Drawing.Size(310, 235);
            this.gbAgreement.TabIndex = 5;
            this.gbAgreement.TabStop = false;
            this.gbAgreement.Text = "免责声明";
            // 
            // xTextBox1
            // 
            this.xTextBox1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.xTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.xTextBox1.EmptyTextTip = "";
            this.xTextBox1.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xTextBox1.Location = new System.Drawing.Point(3, 16);
            this.xTextBox1.Multiline = true;
            this.xTextBox1.Name = "xTextBox1";
            this.xTextBox1.ReadOnly = true;
            this.xTextBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.xTextBox1.Size = new System.Drawing.Size(304, 166);
            this.xTextBox1.TabIndex = 1;
            this.xTextBox1.TabStop = false;
            this.xTextBox1.Text = "免责声明获取中...";
            this.xTextBox1.TipText = null;
            // 
            // xbtnOK
            // 
            this.xbtnOK.AutoArrangementX = true;
            this.xbtnOK.AutoSizeToImage = false;
            this.xbtnOK.BackColor = System.Drawing.Color.Transparent;
            this.xbtnOK.BackgroundImageDisable = null;
            this.xbtnOK.BackgroundImageDown = null;
            this.xbtnOK.BackgroundImageHover = null;
            this.xbtnOK.ChangeSkin = true;
            this.xbtnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.xbtnOK.Location = new System.Drawing.Point(137, 316);
            this.xbtnOK.Name = "xbtnOK";
            this.xbtnOK.Size = new System.Drawing.Size(75, 25);
            this.xbtnOK.TabIndex = 0;
            this.xbtnOK.Text = "确定";
            this.xbtnOK.UseVisualStyleBackColor = false;
            this.xbtnOK.Click += new System.EventHandler(this.xbtnOK_Click);
            // 
            // AgreementForm
            // 
            this.AcceptButton = this.xbtnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 422;
            this.BaseWidth = 371;
            this.CancelButton = this.xbtnOK;
            this.ClientSize = new System.Drawing.Size(371, 422);
            this.Controls.Add(this.pnlBase);
            this.Controls.Add(this.xbtnOK);
            this.DisplayLocation = new System.Drawing.Point(18, 38);
            this.DisplaySize = new System.Drawing.Size(371, 422);
            this.Name = "AgreementForm";
            this.Padding = new System.Windows.Forms.Padding(6, 34, 19, 9);
            this.Text = "免责声明";
            this.pnlBase.ResumeLayout(false);
            this.gbAgreement.ResumeLayout(false);
            this.gbAgreement.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
