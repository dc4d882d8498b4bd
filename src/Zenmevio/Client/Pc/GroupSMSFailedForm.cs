/*
 * Shows a read-only table of messages handed in by the caller: the constructor fills one row per
 * item with the contact's name, raw number and message text, then counts them into the prompt.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The "details" of a group SMS stopped by the server's "sending too often" reply: lists each
    /// message still in the queue, its recipient and its text, as GroupSMSForm hands them over.
    /// </summary>
    public class GroupSMSFailedForm : XIMDialog
    {
        private XLabel lblPrompt;
        private ListView lvItems;
        private XButton btnClose;

        public GroupSMSFailedForm(IEnumerable<SendSMSItem> items)
        {
            InitializeComponent();
            int count = 0;
            foreach (SendSMSItem item in items)
            {
                ListViewItem lvi = new ListViewItem(item.Contact.DisplayName);
                lvi.SubItems.Add(item.Contact.Uri.Raw);
                lvi.SubItems.Add(item.Content);
                lvItems.Items.Add(lvi);
                count++;
            }
            // The count comes from the loop because an IEnumerable has no length; three items give
            // a prompt naming 3 messages, and an empty sequence gives 0 with an empty table.
            lblPrompt.Text = string.Format("您发送短信过于频繁，以下{0}条短信未能发送：", count);
        }

        private void InitializeComponent()
        {
            this.lblPrompt = new XLabel();
            this.lvItems = new ListView();
            this.btnClose = new XButton();
            this.SuspendLayout();
            this.lblPrompt.AutoSize = true;
            this.lblPrompt.Location = new Point(12, 12);
            this.lvItems.Location = new Point(12, 36);
            this.lvItems.Size = new Size(396, 200);
            this.lvItems.View = View.Details;
            this.lvItems.FullRowSelect = true;
            this.lvItems.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            this.lvItems.Columns.Add("接收人", 90);
            this.lvItems.Columns.Add("号码", 110);
            this.lvItems.Columns.Add("短信内容", 190);
            this.btnClose.Location = new Point(333, 246);
            this.btnClose.Size = new Size(75, 23);
            this.btnClose.Text = "关闭(&C)";
            this.btnClose.Click += delegate { this.Close(); };
            this.CancelButton = this.btnClose;
            this.ClientSize = new Size(420, 282);
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.lvItems);
            this.Controls.Add(this.btnClose);
            this.MaximizeBox = false;
            this.Text = "短信发送失败";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
