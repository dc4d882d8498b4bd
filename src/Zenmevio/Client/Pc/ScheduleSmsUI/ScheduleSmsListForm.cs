/*
 * Lists the current user's scheduled SMS and lets the user cancel them or start a new one. On
 * load, the list held by the user's schedule manager is shown at once. A server refresh is then
 * started. Every server operation ends in Done, which re-enables Refresh and redraws the list from
 * the manager's copy, whether the operation succeeded or failed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.ScheduleSmsUI
{
    /// <summary>
    /// The scheduled SMS not yet sent: send time, receivers and text, from the list kept for the
    /// user (scheduleSms.dat), refreshed from the server when the form opens and on "Refresh".
    /// "New" opens the schedule-SMS wizard; "Cancel SMS" takes the selected ones off the server.
    /// </summary>
    public class ScheduleSmsListForm : XIMDialog
    {
        private readonly IFrameworkWindow _framework;
        private readonly ListView lvSms;
        private readonly Label lblCount;
        private readonly Button btnRefresh;

        public ScheduleSmsListForm(IFrameworkWindow framework)
        {
            _framework = framework;
            Text = "定时短信管理";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            ClientSize = new Size(560, 388);
            lvSms = new ListView();
            lvSms.View = View.Details;
            lvSms.FullRowSelect = true;
            lvSms.Location = new Point(10, 38);
            lvSms.Size = new Size(540, 300);
            lvSms.Columns.Add("发送时间", 130);
            lvSms.Columns.Add("接收人", 150);
            lvSms.Columns.Add("短信内容", 250);
            lblCount = new Label();
            lblCount.Location = new Point(10, 353);
            lblCount.AutoSize = true;
            Button btnNew = new Button();
            btnNew.Text = "新建...";
            btnNew.Location = new Point(310, 348);
            btnNew.Click += delegate
            {
                // The wizard is shown without blocking, owned by the main window, and this form
                // then closes.
                new WizardForm(_framework).Show(_framework.MainWindow);
                Close();
            };
            Button btnDelete = new Button();
            btnDelete.Text = "取消短信";
            btnDelete.Location = new Point(228, 348);
            btnDelete.Click += delegate { DeleteSelected(); };
            btnRefresh = new Button();
            btnRefresh.Text = "刷新";
            btnRefresh.Location = new Point(392, 348);
            btnRefresh.Click += delegate { Refresh_List(); };
            Button btnClose = new Button();
            btnClose.Text = "关闭";
            btnClose.Location = new Point(474, 348);
            btnClose.Click += delegate { Close(); };
            Controls.AddRange(new Control[] { lvSms, lblCount, btnDelete, btnNew, btnRefresh, btnClose });
            CancelButton = btnClose;
        }

        private User CurrentUser
        {
            get { return _framework.AccountManager.CurrentUser; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Shows what is held locally first, so the list is never blank while the server is
            // asked.
            FillList();
            Refresh_List();
        }

        private void FillList()
        {
            ScheduleSmsList list = CurrentUser.ScheduleSmsMgr.ScheduleSmsList;
            lvSms.BeginUpdate();
            lvSms.Items.Clear();
            foreach (ScheduleSms sms in list.ScheduleSmses)
            {
                ListViewItem item = new ListViewItem(sms.DisplaySendTime);
                item.SubItems.Add(sms.DisplayReceviersName);
                item.SubItems.Add(sms.DisplayMessage);
                // The row keeps its ScheduleSms so DeleteSelected can read the id.
                item.Tag = sms;
                lvSms.Items.Add(item);
            }
            lvSms.EndUpdate();
            // The count is the number of rows just added, for example "共 3 条定时短信" for three
            // messages.
            lblCount.Text = string.Format("共 {0} 条定时短信", lvSms.Items.Count);
        }

        /// <summary>
        /// Asks for the list and then for the messages it names; the list is shown again when the
        /// messages have come.
        /// </summary>
        private void Refresh_List()
        {
            // Refresh stays off until Done runs, which keeps a second refresh from starting over a
            // running one.
            btnRefresh.Enabled = false;
            AsyncBizOperation op = new AsyncBizOperation();
            // The message fetch starts only after the list request succeeds; an error in either
            // step still reaches Done.
            op.Successed += delegate
            {
                AsyncBizOperation op2 = new AsyncBizOperation();
                op2.Successed += delegate { Done(); };
                op2.ZenmevioError += delegate { Done(); };
                CurrentUser.ScheduleSmsMgr.AsyncGetScheduleSmsBatch(op2);
            };
            op.ZenmevioError += delegate { Done(); };
            try
            {
                // The version held locally is sent with the request. If starting the request
                // throws, the error is logged and Done still runs, so Refresh does not stay
                // disabled.
                CurrentUser.ScheduleSmsMgr.AsyncGetScheduleSmsList(CurrentUser.ScheduleSmsMgr.ScheduleSmsList.Version, null, op);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                Done();
            }
        }

        /// <summary>
        /// Cancels the selected messages; the list is shown again when the server has answered.
        /// </summary>
        private void DeleteSelected()
        {
            // With nothing selected no request is made.
            if (lvSms.SelectedItems.Count == 0)
            {
                return;
            }
            string[] ids = new string[lvSms.SelectedItems.Count];
            for (int i = 0; i < ids.Length; i++)
            {
                ids[i] = ((ScheduleSms)lvSms.SelectedItems[i].Tag).Id;
            }
            // Refresh is disabled here too, until the server answers.
            btnRefresh.Enabled = false;
            AsyncBizOperation op = new AsyncBizOperation();
            op.Successed += delegate { Done(); };
            op.ZenmevioError += delegate { Done(); };
            CurrentUser.ScheduleSmsMgr.AsyncDeleteScheduleSms(ids, op);
        }

        private void Done()
        {
            // A result can arrive after the form has closed, for instance after New; then nothing
            // on the form is touched.
            if (IsDisposed)
            {
                return;
            }
            btnRefresh.Enabled = true;
            FillList();
        }
    }
}
