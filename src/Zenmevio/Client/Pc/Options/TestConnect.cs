/*
 * Shows a dialog with a read-only rich text box that collects connection-test messages in color,
 * plus a close button. ShowMsg picks a color from the status and AppendText runs the write on the
 * UI thread through Invoke. Messages that arrive before the window handle exists are dropped.
 * Closing the form, whether by the button or by Escape (KeyPreview is on), removes ShowMsg from
 * the callback field.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Zenmevio.Client.Base;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc.Options
{
    public class TestConnect : XIMDialog
    {
        private TestConnectionCallBack callback;

        public TestConnect()
        {
            InitializeComponent();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void TestConnect_FormClosing(object sender, FormClosingEventArgs e)
        {
            DetachEventHandler();
        }

        /// <summary>
        /// Escape closes the form and returns. If Close throws, the exception is logged and the key
        /// still goes on to the base handler.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                try
                {
                    this.Close();
                    return;
                }
                catch (Exception ex)
                {
                    Zenmevio.Client.Utils.ClientLogger.WriteException(ex);
                }
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Removing a delegate that was never added leaves the callback unchanged, so this is
        /// harmless when the handler was never attached.
        /// </summary>
        private void DetachEventHandler()
        {
            callback -= new TestConnectionCallBack(ShowMsg);
        }

        private void AttachEventHandler()
        {
            callback += new TestConnectionCallBack(ShowMsg);
        }

        /// <summary>
        /// Info and Warning both append in blue and Exception in red; any other status value
        /// appends nothing.
        /// </summary>
        public void ShowMsg(TestConnectionStatus status, string msg)
        {
            switch (status)
            {
                case TestConnectionStatus.Info:
                    AppendText(msg, System.Drawing.Color.Blue);
                    break;
                case TestConnectionStatus.Warning:
                    AppendText(msg, System.Drawing.Color.Blue);
                    break;
                case TestConnectionStatus.Exception:
                    AppendText(msg, System.Drawing.Color.Red);
                    break;
            }
        }

        private delegate void MyDelegate();

        /// <summary>
        /// Invoke blocks the calling thread until the UI thread runs the append. Moving the caret
        /// to the end first makes SelectionColor apply only to the newly added line.
        /// </summary>
        private void AppendText(string text, Color color)
        {
            MyDelegate csBack = null;
            //线程安全的访问操作
            if (this.Created)
            {
                if (csBack == null)
                {
                    csBack = () =>
                    {
                        this.ctlMessage.Select(this.ctlMessage.Text.Length, 0);
                        this.ctlMessage.SelectionColor = color;
                        this.ctlMessage.AppendText(text + "\r\n");
                    };
                }
                this.Invoke(csBack);
            }
        }

        private IContainer components;
        private Panel pnlContainer;
        private RichTextBox ctlMessage;
        private XButton btnClose;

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
            this.pnlContainer = new Panel();
            this.ctlMessage = new RichTextBox();
            this.btnClose = new XButton();
            this.pnlContainer.SuspendLayout();
            this.SuspendLayout();

            this.pnlContainer.BackColor = Color.Transparent;
            this.pnlContainer.Controls.Add(this.ctlMessage);
            this.pnlContainer.Location = new Point(0, 0);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new Size(267, 191);
            this.pnlContainer.TabIndex = 0;

            this.ctlMessage.BorderStyle = BorderStyle.FixedSingle;
            this.ctlMessage.Dock = DockStyle.Fill;
            this.ctlMessage.Font = new Font("SimSun", 9F);
            this.ctlMessage.Location = new Point(0, 0);
            this.ctlMessage.Name = "ctlMessage";
            this.ctlMessage.ReadOnly = true;
            this.ctlMessage.Size = new Size(267, 191);
            this.ctlMessage.TabIndex = 0;
            this.ctlMessage.Text = "";

            this.btnClose.AutoArrangementX = true;
            this.btnClose.AutoSizeToImage = false;
            this.btnClose.BackColor = Color.Transparent;
            this.btnClose.BackgroundImageDisable = null;
            this.btnClose.BackgroundImageDown = null;
            this.btnClose.BackgroundImageHover = null;
            this.btnClose.ChangeSkin = true;
            this.btnClose.DialogResult = DialogResult.Cancel;
            this.btnClose.Location = new Point(192, 197);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new Size(75, 25);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new EventHandler(this.btnClose_Click);

            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BaseHeight = 337;
            this.BaseWidth = 292;
            this.ClientSize = new Size(292, 337);
            this.Controls.Add(this.pnlContainer);
            this.Controls.Add(this.btnClose);
            this.DisplayLocation = new Point(18, 38);
            this.DisplaySize = new Size(292, 337);
            this.KeyPreview = true;
            this.MinimizeBox = false;
            this.Name = "TestConnect";
            this.Padding = new Padding(6, 34, 19, 9);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "连接测试";
            this.FormClosing += new FormClosingEventHandler(this.TestConnect_FormClosing);
            this.pnlContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
