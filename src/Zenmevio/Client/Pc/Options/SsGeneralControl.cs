/*
 * Options page for start-up, main window behaviour and the close button. Like the other pages,
 * UpdateData(true) saves the controls and UpdateData(false) loads them, then clears Modified and
 * returns false after logging any exception. The main window settings go into the current user's
 * MainWindowSetting, but start-up with Windows lives only in the current user's Run registry key,
 * written and read by SetAutoStart and IsAutoStart.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using WelreTia;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.Options
{
    /// <summary>
    /// Options page "SsGeneral": start with Windows, pop up the main window after sign-in, keep it
    /// on top, dock it at the screen edge, and what the close button does (hide or exit).
    /// </summary>
    public class SsGeneralControl : OptionsControlBase
    {
        /// <summary>
        /// Registry path under HKEY_CURRENT_USER; internal, so other code in this assembly can use
        /// the same key and value name.
        /// </summary>
        internal const string RunKeyPath = @"Software\Microsoft\Windows\CurrentVersion\Run";
        internal const string RunValueName = "Zenmevio";

        private readonly IFrameworkWindow _framework;
        private readonly CheckBox chkAutoStart;
        private readonly CheckBox chkAutoPopup;
        private readonly CheckBox chkTopMost;
        private readonly CheckBox chkWindowsAnchor;
        private readonly RadioButton rbHideOnClose;
        private readonly RadioButton rbExitOnClose;

        public SsGeneralControl(IFrameworkWindow framework)
        {
            _framework = framework;
            GroupBox gbStart = new GroupBox();
            gbStart.Text = "启动与登录";
            gbStart.Location = new Point(10, 5);
            gbStart.Size = new Size(400, 75);
            chkAutoStart = NewCheckBox("开机时自动启动", 15, 20, gbStart);
            chkAutoPopup = NewCheckBox("登录后自动弹出主窗口", 15, 45, gbStart);

            GroupBox gbWindow = new GroupBox();
            gbWindow.Text = "主窗口";
            gbWindow.Location = new Point(10, 85);
            gbWindow.Size = new Size(400, 75);
            chkTopMost = NewCheckBox("主窗口总在最前", 15, 20, gbWindow);
            chkWindowsAnchor = NewCheckBox("主窗口停靠在屏幕边缘时自动隐藏", 15, 45, gbWindow);

            GroupBox gbClose = new GroupBox();
            gbClose.Text = "关闭主窗口时";
            gbClose.Location = new Point(10, 165);
            gbClose.Size = new Size(400, 75);
            rbHideOnClose = new RadioButton();
            rbHideOnClose.Text = "隐藏到任务栏通知区域，不退出程序";
            rbHideOnClose.Location = new Point(15, 20);
            rbHideOnClose.AutoSize = true;
            rbExitOnClose = new RadioButton();
            rbExitOnClose.Text = "退出程序";
            rbExitOnClose.Location = new Point(15, 45);
            rbExitOnClose.AutoSize = true;
            gbClose.Controls.Add(rbHideOnClose);
            gbClose.Controls.Add(rbExitOnClose);
            // The close choice uses the same change handler as the check boxes, so switching it
            // also marks the page modified.
            rbHideOnClose.CheckedChanged += uiData_Changed;
            rbExitOnClose.CheckedChanged += uiData_Changed;

            Controls.Add(gbStart);
            Controls.Add(gbWindow);
            Controls.Add(gbClose);
            Size = new Size(420, 250);
        }

        private CheckBox NewCheckBox(string text, int x, int y, Control parent)
        {
            CheckBox cb = new CheckBox();
            cb.Text = text;
            cb.Location = new Point(x, y);
            cb.AutoSize = true;
            cb.CheckedChanged += uiData_Changed;
            parent.Controls.Add(cb);
            return cb;
        }

        /// <summary>
        /// Every control on this page reports changes here; the options framework reads Modified to
        /// see that the page has unsaved edits.
        /// </summary>
        private void uiData_Changed(object sender, EventArgs e)
        {
            Modified = true;
        }

        private UserSetting Setting
        {
            get { return _framework.AccountManager.CurrentUser.Configuration.UserSetting; }
        }

        public override bool UpdateData(bool update)
        {
            try
            {
                MainWindowSetting mws = Setting.MainWindowSetting;
                if (update)
                {
                    // Writes to the registry at once, unlike the other settings, which are stored
                    // in the user's configuration objects.
                    SetAutoStart(chkAutoStart.Checked);
                    mws.AutoPopup = chkAutoPopup.Checked;
                    mws.TopMost = chkTopMost.Checked;
                    mws.WindowsAnchor = chkWindowsAnchor.Checked;
                    // The two close flags are always written as opposites, so exactly one of them
                    // is true after a save.
                    Setting.ExitOnClickX = rbExitOnClose.Checked;
                    Setting.MiniMainWndOnClickX = !rbExitOnClose.Checked;
                }
                else
                {
                    chkAutoStart.Checked = IsAutoStart();
                    chkAutoPopup.Checked = mws.AutoPopup;
                    chkTopMost.Checked = mws.TopMost;
                    chkWindowsAnchor.Checked = mws.WindowsAnchor;
                    rbExitOnClose.Checked = Setting.ExitOnClickX;
                    // Only ExitOnClickX is read back; MiniMainWndOnClickX is taken to be its
                    // opposite.
                    rbHideOnClose.Checked = !Setting.ExitOnClickX;
                }
                // Reset last, because the loads above fire CheckedChanged and would otherwise
                // leave the page marked as modified.
                Modified = false;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Start-up with Windows is the program's entry under the current user's Run key.
        /// </summary>
        private static bool IsAutoStart()
        {
            // OpenSubKey opens the key read-only and returns null when the key is missing; any
            // value under the name counts as on, whatever it holds.
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(RunKeyPath))
            {
                return key != null && key.GetValue(RunValueName) != null;
            }
        }

        private static void SetAutoStart(bool autoStart)
        {
            // CreateSubKey opens the key for writing and creates it if it is missing.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(RunKeyPath))
            {
                if (autoStart)
                {
                    // The path is quoted so that a path with spaces still starts the program, and
                    // -t is passed after it.
                    key.SetValue(RunValueName, "\"" + Application.ExecutablePath + "\" -t");
                }
                else if (key.GetValue(RunValueName) != null)
                {
                    key.DeleteValue(RunValueName);
                }
            }
        }
    }
}
