/*
 * Each of the three read-only boxes turns a key press into a packed value through ToHotKeyValue,
 * keeps that value in its Tag and shows HotKey's text for it. UpdateData(false) fills the boxes
 * from the user's MainWindowSetting. UpdateData(true) first rejects two features sharing one
 * nonzero value, then writes the three Tags back. Modified is raised by every accepted key and
 * cleared once a load or save has gone through.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Utils.Win32;

namespace Zenmevio.Client.Pc.Options
{
    /// <summary>
    /// Options page "SsHotkey": the global keys that show the main window, hide all windows (boss
    /// key) and capture the screen. A box takes the key pressed in it; Backspace or Delete clears
    /// it. The values are stored as HotKey values (modifiers in the low word, key in the high word)
    /// and MainForm registers them again when the setting changes.
    /// </summary>
    public class SsHotKeyControl : OptionsControlBase
    {
        /// <summary>
        /// Flag bits for the low word of the packed value; they are the values Win32 RegisterHotKey
        /// uses for its MOD_ALT, MOD_CONTROL and MOD_SHIFT flags.
        /// </summary>
        private const uint MOD_ALT = 0x1;
        private const uint MOD_CONTROL = 0x2;
        private const uint MOD_SHIFT = 0x4;

        private readonly IFrameworkWindow _framework;
        private readonly TextBox txtShow;
        private readonly TextBox txtHide;
        private readonly TextBox txtCapture;

        public SsHotKeyControl(IFrameworkWindow framework)
        {
            _framework = framework;
            GroupBox gb = new GroupBox();
            gb.Text = "全局热键";
            gb.Location = new Point(10, 5);
            gb.Size = new Size(400, 120);
            txtShow = NewKeyBox("显示/隐藏主窗口：", 20, gb);
            txtHide = NewKeyBox("老板键（隐藏所有窗口）：", 52, gb);
            txtCapture = NewKeyBox("截取屏幕：", 84, gb);
            Label tip = new Label();
            tip.Text = "在框中按下组合键（需含 Ctrl 或 Alt），按 Backspace 或 Delete 清除。";
            tip.Location = new Point(10, 132);
            tip.Size = new Size(400, 30);
            Controls.Add(gb);
            Controls.Add(tip);
            Size = new Size(420, 170);
        }

        private TextBox NewKeyBox(string caption, int y, Control parent)
        {
            Label lbl = new Label();
            lbl.Text = caption;
            lbl.Location = new Point(15, y + 3);
            lbl.AutoSize = true;
            TextBox tb = new TextBox();
            tb.Location = new Point(190, y);
            tb.Size = new Size(190, 21);
            // Typing cannot change the text, so the box only ever shows what SetKey wrote.
            tb.ReadOnly = true;
            // Without this the read-only box would take the grey control colour.
            tb.BackColor = SystemColors.Window;
            // With shortcuts off, combinations such as Ctrl+C or Ctrl+V are not acted on as
            // clipboard commands and can be taken as hotkeys.
            tb.ShortcutsEnabled = false;
            tb.KeyDown += keyBox_KeyDown;
            parent.Controls.Add(lbl);
            parent.Controls.Add(tb);
            return tb;
        }

        private void keyBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Every press is consumed here, taken or not, so no key ever reaches the box as input.
            e.Handled = true;
            e.SuppressKeyPress = true;
            TextBox tb = (TextBox)sender;
            uint value = ToHotKeyValue(e.KeyData);
            // Backspace or Delete pressed alone gives 0, which is then stored and clears the box;
            // with Ctrl or Alt held they count as an ordinary combination.
            if (value == 0 && e.KeyCode != Keys.Back && e.KeyCode != Keys.Delete)
            {
                // An incomplete combination (a modifier alone, or no Ctrl/Alt) is not taken.
                return;
            }
            SetKey(tb, value);
            Modified = true;
        }

        /// <summary>
        /// The HotKey value for a key combination: 0 when it has no Ctrl or Alt, or when only
        /// modifier keys are down.
        /// </summary>
        public static uint ToHotKeyValue(Keys keyData)
        {
            // Masking with KeyCode drops the modifier flags and leaves only the key itself.
            Keys key = keyData & Keys.KeyCode;
            // While only a modifier is down, KeyData reports that modifier as the key, so 0 keeps
            // the box waiting for the real key.
            if (key == Keys.ControlKey || key == Keys.ShiftKey || key == Keys.Menu || key == Keys.None
                || key == Keys.LWin || key == Keys.RWin)
            {
                return 0;
            }
            uint mods = 0;
            if ((keyData & Keys.Alt) == Keys.Alt)
            {
                mods |= MOD_ALT;
            }
            if ((keyData & Keys.Control) == Keys.Control)
            {
                mods |= MOD_CONTROL;
            }
            if ((keyData & Keys.Shift) == Keys.Shift)
            {
                mods |= MOD_SHIFT;
            }
            // Shift alone is not enough: Shift+A gives 0, while Ctrl+Shift+A gives mods 0x6.
            if ((mods & (MOD_ALT | MOD_CONTROL)) == 0)
            {
                return 0;
            }
            // The key goes into the high word, for example Ctrl+Shift+A (Keys.A is 0x41) becomes
            // 0x00410006.
            return mods | ((uint)key << 16);
        }

        private static void SetKey(TextBox tb, uint value)
        {
            // The Tag holds the raw value, and GetKey reads it back from there rather than from
            // the text.
            tb.Tag = value;
            HotKey hk = new HotKey(value);
            tb.Text = hk.IsValid ? hk.ToString() : "无";
        }

        private static uint GetKey(TextBox tb)
        {
            // Before SetKey has run the Tag is null, so an unloaded box counts as 0.
            return tb.Tag is uint ? (uint)tb.Tag : 0;
        }

        public override bool CheckUserInput()
        {
            uint show = GetKey(txtShow), hide = GetKey(txtHide), capture = GetKey(txtCapture);
            // Zero means no hotkey, so several empty boxes never clash; only equal nonzero values
            // are refused.
            if ((show != 0 && (show == hide || show == capture)) || (hide != 0 && hide == capture))
            {
                MessageBox.Show(this, "不同的功能不能使用相同的热键。", "热键设置", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            return true;
        }

        public override bool UpdateData(bool update)
        {
            try
            {
                MainWindowSetting mws = _framework.AccountManager.CurrentUser.Configuration.UserSetting.MainWindowSetting;
                if (update)
                {
                    // When the check fails nothing is written, and the setting keeps its three
                    // earlier values.
                    if (!CheckUserInput())
                    {
                        return false;
                    }
                    mws.HotKeyShowMainwindow = GetKey(txtShow);
                    mws.HotKeyHideMainwindow = GetKey(txtHide);
                    mws.HotKeyCaptureScreen = GetKey(txtCapture);
                }
                else
                {
                    SetKey(txtShow, mws.HotKeyShowMainwindowFinal);
                    SetKey(txtHide, mws.HotKeyHideMainwindow);
                    SetKey(txtCapture, mws.HotKeyCaptureScreen);
                }
                // Reached only after a load or save that went through; an exception skips this and
                // returns false.
                Modified = false;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                return false;
            }
            return true;
        }
    }
}
