/*
 * Options page for chat history and the send key. Its check boxes and radio buttons all set
 * Modified when changed. UpdateData(true) copies the controls into the current user's
 * ConversationSetting, and UpdateData(false) loads them back. Both directions clear Modified
 * afterwards and return false after logging on any exception.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.Options
{
    /// <summary>
    /// Options page "SsHis" (message settings): keep the chat history on this computer, show the
    /// latest messages when a chat opens, a time stamp on every message, and whether Enter or
    /// Ctrl+Enter sends.
    /// </summary>
    public class PsHistroyControl : OptionsControlBase
    {
        private readonly IFrameworkWindow _framework;
        private readonly CheckBox chkSaveMessages;
        private readonly CheckBox chkShowLatest;
        private readonly CheckBox chkTimestamp;
        private readonly RadioButton rbSendByEnter;
        private readonly RadioButton rbSendByCtrlEnter;

        public PsHistroyControl(IFrameworkWindow framework)
        {
            _framework = framework;
            GroupBox gbHistory = new GroupBox();
            gbHistory.Text = "聊天记录";
            gbHistory.Location = new Point(10, 5);
            gbHistory.Size = new Size(400, 100);
            chkSaveMessages = NewCheckBox("在本机保存聊天记录", 20, gbHistory);
            chkShowLatest = NewCheckBox("打开对话窗口时显示最近的聊天记录", 45, gbHistory);
            chkTimestamp = NewCheckBox("每条消息都显示发送时间", 70, gbHistory);

            GroupBox gbSend = new GroupBox();
            gbSend.Text = "发送消息";
            gbSend.Location = new Point(10, 110);
            gbSend.Size = new Size(400, 75);
            rbSendByEnter = NewRadio("按 Enter 键发送消息", 20, gbSend);
            rbSendByCtrlEnter = NewRadio("按 Ctrl+Enter 键发送消息", 45, gbSend);

            Controls.Add(gbHistory);
            Controls.Add(gbSend);
            Size = new Size(420, 195);
        }

        /// <summary>
        /// Shared builder for this page's check boxes: places one at a fixed x of 15 inside its
        /// group and wires it to set Modified.
        /// </summary>
        private CheckBox NewCheckBox(string text, int y, Control parent)
        {
            CheckBox cb = new CheckBox();
            cb.Text = text;
            cb.Location = new Point(15, y);
            cb.AutoSize = true;
            cb.CheckedChanged += delegate { Modified = true; };
            parent.Controls.Add(cb);
            return cb;
        }

        /// <summary>
        /// Radio buttons in the same group box check each other out, so only one send key can be
        /// chosen.
        /// </summary>
        private RadioButton NewRadio(string text, int y, Control parent)
        {
            RadioButton rb = new RadioButton();
            rb.Text = text;
            rb.Location = new Point(15, y);
            rb.AutoSize = true;
            rb.CheckedChanged += delegate { Modified = true; };
            parent.Controls.Add(rb);
            return rb;
        }

        public override bool UpdateData(bool update)
        {
            try
            {
                ConversationSetting cs = _framework.AccountManager.CurrentUser.Configuration.UserSetting.ConversationSetting;
                if (update)
                {
                    // SaveMessages is set directly, while the two display settings are set as
                    // proposed values.
                    cs.SaveMessages = chkSaveMessages.Checked;
                    cs.ShowLatestMessages.ProposedValue = chkShowLatest.Checked;
                    cs.ShowTimestampEveryMsg.ProposedValue = chkTimestamp.Checked;
                    // Kept on this computer only: a proposal would be dropped by the commit and not come back.
                    cs.SendMessageByEnterKey = new ProposedData<bool>(rbSendByEnter.Checked);
                }
                else
                {
                    chkSaveMessages.Checked = cs.SaveMessages;
                    chkShowLatest.Checked = cs.ShowLatestMessages.Value;
                    chkTimestamp.Checked = cs.ShowTimestampEveryMsg.Value;
                    // Both radio buttons are set from one value, so exactly one of them ends up
                    // checked.
                    rbSendByEnter.Checked = cs.SendMessageByEnterKey.Value;
                    rbSendByCtrlEnter.Checked = !cs.SendMessageByEnterKey.Value;
                }
                // Loading the controls fires CheckedChanged and sets Modified; clearing it here
                // keeps a plain load from looking like a user edit.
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
