using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using WelreTia;

namespace Zenmevio.Client.Pc.ScheduleSmsUI
{
    /// <summary>
    /// The last step of the scheduled-SMS wizard: shows the receivers, the text and the send time
    /// gathered by the steps before, and asks what to do once the message is set
    /// (afterSend: 0 create another, 1 open the schedule-SMS manager, 2 close the wizard).
    /// </summary>
    public class Step3 : StepControlBase
    {
        private readonly Label _lblSummary;
        private readonly TextBox _txtContent;
        private readonly RadioButton _rbAnother;
        private readonly RadioButton _rbManager;
        private readonly RadioButton _rbClose;

        public Step3(IFrameworkWindow framework)
        {
            _framework = framework;
            StepNum = 3;
            EnablePrev = true;
            EnableNext = true;

            _lblSummary = new Label();
            _lblSummary.Location = new Point(18, 10);
            _lblSummary.Size = new Size(400, 60);
            _txtContent = new TextBox();
            _txtContent.Multiline = true;
            _txtContent.ReadOnly = true;
            _txtContent.ScrollBars = ScrollBars.Vertical;
            _txtContent.Location = new Point(18, 74);
            _txtContent.Size = new Size(400, 90);
            _rbAnother = new RadioButton();
            _rbAnother.Text = "发送后继续创建定时短信";
            _rbAnother.Location = new Point(18, 172);
            _rbAnother.AutoSize = true;
            _rbManager = new RadioButton();
            _rbManager.Text = "发送后打开定时短信管理器";
            _rbManager.Location = new Point(18, 196);
            _rbManager.AutoSize = true;
            _rbClose = new RadioButton();
            _rbClose.Text = "发送后退出向导";
            _rbClose.Location = new Point(18, 220);
            _rbClose.AutoSize = true;
            _rbAnother.Checked = true;
            Controls.AddRange(new Control[] { _lblSummary, _txtContent, _rbAnother, _rbManager, _rbClose });
        }

        public override void UpdateControl(List<Contact> receivers, string content, DateTime sendtime, int afterSend)
        {
            StringBuilder names = new StringBuilder();
            if (receivers != null)
            {
                foreach (Contact c in receivers)
                {
                    if (names.Length > 0)
                    {
                        names.Append("; ");
                    }
                    names.Append(c.DisplayName);
                }
            }
            _lblSummary.Text = string.Format("接收人：{0}\r\n发送时间：{1:yyyy-MM-dd HH:mm}", names, sendtime);
            _txtContent.Text = content ?? string.Empty;
            _rbManager.Checked = afterSend == 1;
            _rbClose.Checked = afterSend == 2;
            _rbAnother.Checked = afterSend != 1 && afterSend != 2;
        }

        public override bool GetData(ref List<Contact> receivers, ref string content, ref DateTime sendtime, ref int afterSend)
        {
            afterSend = _rbManager.Checked ? 1 : (_rbClose.Checked ? 2 : 0);
            return true;
        }
    }
}
