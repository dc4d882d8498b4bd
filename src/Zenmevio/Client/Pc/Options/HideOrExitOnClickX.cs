/*
 * Dialog with two radio buttons for what the main window's close button does: hide it to the tray
 * or exit the program. Hide is checked at the start, OK and Cancel only set DialogResult, and the
 * caller reads the choice from MinMainWnd or ExitApp after the dialog closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.Options
{
    /// <summary>
    /// Asks what the main window's close button does: hide the window to the tray (MinMainWnd) or
    /// exit the program (ExitApp).
    /// </summary>
    public class HideOrExitOnClickX : Form
    {
        private readonly RadioButton rbMinMainWnd;
        private readonly RadioButton rbExitApp;

        public HideOrExitOnClickX()
        {
            Text = "关闭主窗口";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(300, 130);
            rbMinMainWnd = new RadioButton();
            rbMinMainWnd.Text = "隐藏到任务栏通知区域，不退出程序";
            rbMinMainWnd.Location = new Point(20, 20);
            rbMinMainWnd.AutoSize = true;
            rbMinMainWnd.Checked = true;
            rbExitApp = new RadioButton();
            rbExitApp.Text = "退出程序";
            rbExitApp.Location = new Point(20, 48);
            rbExitApp.AutoSize = true;
            Button btnOk = new Button();
            btnOk.Text = "确定";
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(130, 92);
            Button btnCancel = new Button();
            btnCancel.Text = "取消";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(212, 92);
            Controls.AddRange(new Control[] { rbMinMainWnd, rbExitApp, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        public bool MinMainWnd
        {
            get { return rbMinMainWnd.Checked; }
            // Sets both buttons explicitly, so the two properties stay opposite; MinMainWnd =
            // false checks exit.
            set { rbMinMainWnd.Checked = value; rbExitApp.Checked = !value; }
        }

        public bool ExitApp
        {
            get { return rbExitApp.Checked; }
            // Mirror of MinMainWnd: ExitApp = true unchecks hide, and false checks it.
            set { rbExitApp.Checked = value; rbMinMainWnd.Checked = !value; }
        }
    }
}
