/*
 * Dialog that asks for a whole number of hours between 1 and 999, read and written through
 * HoursNotBySms.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Asks for how many hours messages are not passed on by SMS after sign-out. The status menu
    /// opens it modally and, on OK, sends HoursNotBySms as the pause.
    /// </summary>
    public class OfflineMsgSettingForm : XIMDialog
    {
        private const int MinHours = 1;
        private const int MaxHours = 999;

        private XLabel lblPrompt;
        private NumericUpDown nudHours;
        private XLabel lblHours;
        private XButton btnOK;
        private XButton btnCancel;

        public OfflineMsgSettingForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The pause in whole hours. Zero (messages go by SMS now) shows as the shortest pause.
        /// </summary>
        public int HoursNotBySms
        {
            get { return (int)nudHours.Value; }
            // Clamps into 1 to 999 because NumericUpDown throws when Value is out of range; for
            // example 1500 becomes 999.
            set { nudHours.Value = Math.Max(MinHours, Math.Min(MaxHours, value)); }
        }

        private void InitializeComponent()
        {
            this.lblPrompt = new XLabel();
            this.nudHours = new NumericUpDown();
            this.lblHours = new XLabel();
            this.btnOK = new XButton();
            this.btnCancel = new XButton();
            ((System.ComponentModel.ISupportInitialize)(this.nudHours)).BeginInit();
            this.SuspendLayout();
            this.lblPrompt.AutoSize = true;
            this.lblPrompt.Location = new Point(16, 20);
            this.lblPrompt.Text = "注销登录后，在以下时间内不通过短信/彩信接收消息：";
            this.nudHours.Location = new Point(16, 48);
            this.nudHours.Size = new Size(72, 21);
            this.nudHours.Minimum = MinHours;
            this.nudHours.Maximum = MaxHours;
            this.nudHours.Value = MinHours;
            this.lblHours.AutoSize = true;
            this.lblHours.Location = new Point(94, 52);
            this.lblHours.Text = "小时";
            this.btnOK.Location = new Point(150, 88);
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.Text = "确定";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnCancel.Location = new Point(232, 88);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "取消";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(324, 126);
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.nudHours);
            this.Controls.Add(this.lblHours);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = StringTable.Presence.MI_MessageNotBySms;
            ((System.ComponentModel.ISupportInitialize)(this.nudHours)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
