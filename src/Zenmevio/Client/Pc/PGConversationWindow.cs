/*
 * The constructor builds the controls and calls AttachDialog, which subscribes to the group
 * conversation's current dialog once it exists and keeps it in _dialog. Sending calls it again, so
 * a window opened before the conversation started can still attach. The dialog's handlers post
 * their work to the window's thread with BeginInvoke before they touch the history box. Incoming
 * content has its markup stripped and its entities decoded, while outgoing IM text is
 * HTML-encoded. OnFormClosed unsubscribes, so the dialog stops calling a closed window.
 */
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The chat window of one personal group: the group's top bar (settings, invite, history,
    /// web site, SMS switch), the messages of the group dialog, and an input line that sends to
    /// the group by IM, or by SMS while the top bar's SMS switch is on.
    /// </summary>
    public class PGConversationWindow : XIMDialog
    {
        /// <summary>
        /// Matches one tag from "&lt;" to the next "&gt;", so "&lt;b&gt;hi&lt;/b&gt;" leaves "hi".
        /// </summary>
        private static readonly Regex TagPattern = new Regex("<[^>]*>", RegexOptions.Compiled);

        private readonly IFrameworkWindow _framework;
        private readonly PersonalGroup _group;
        private Dialog _dialog;

        private PGConversationTopControl topControl;
        private RichTextBox rtbHistory;
        private TextBox txtInput;
        private XButton btnSend;

        public PGConversationWindow(IFrameworkWindow framework, PersonalGroup group)
        {
            _framework = framework;
            _group = group;
            InitializeComponent();
            this.Text = group.GroupInfo.Name.Value;
            AttachDialog();
        }

        public PersonalGroup Group
        {
            get { return _group; }
        }

        /// <summary>
        /// Switches the window between IM and SMS to the group.
        /// </summary>
        internal bool SendSms
        {
            set { topControl.SendSMS = value; }
        }

        /// <summary>
        /// Hooks the group's dialog once the group conversation exists; the manager calls this
        /// again after starting the conversation.
        /// </summary>
        internal void AttachDialog()
        {
            // Attaches once at most: after a dialog is held, later calls return here.
            if (_dialog != null || _group.GroupConversation == null || _group.GroupConversation.CurrentDialog == null)
            {
                return;
            }
            _dialog = _group.GroupConversation.CurrentDialog;
            // the dialog hands its received messages only to a conversation that has its window
            _group.GroupConversation.OwnerFormCreated = true;
            _dialog.MessageRecieved += new EventHandler<MessageEventArgs>(Dialog_MessageRecieved);
            _dialog.SendMessageFailed += new EventHandler<MessageSendFailedEventArgs>(Dialog_SendMessageFailed);
        }

        private void Dialog_MessageRecieved(object sender, MessageEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            // The same sender and arguments are passed on to ShowMessage, which then runs on the
            // window's thread.
            this.BeginInvoke(new EventHandler<MessageEventArgs>(ShowMessage), sender, e);
        }

        private void Dialog_SendMessageFailed(object sender, MessageSendFailedEventArgs e)
        {
            if (this.IsDisposed)
            {
                return;
            }
            this.BeginInvoke(new MethodInvoker(delegate { AppendLine(null, "消息发送失败。", Color.Red); }));
        }

        private void ShowMessage(object sender, MessageEventArgs e)
        {
            WelreTia.Message msg = e.Message;
            // Without a display name, the sender's URI is shown instead.
            string from = string.IsNullOrEmpty(msg.From) ? msg.FromUri : msg.From;
            AppendLine(from + "  " + msg.Time.ToString("HH:mm:ss"), PlainText(msg.Content), Color.Black);
        }

        private static string PlainText(string content)
        {
            // Null content becomes empty, and tags are removed before decoding, so "a &lt;b&gt;"
            // ends as the text "a <b>" instead of being stripped.
            return System.Net.WebUtility.HtmlDecode(TagPattern.Replace(content ?? string.Empty, string.Empty));
        }

        private void AppendLine(string header, string text, Color color)
        {
            if (!string.IsNullOrEmpty(header))
            {
                // Setting SelectionColor just before AppendText gives the appended text that
                // colour.
                rtbHistory.SelectionColor = Color.Blue;
                rtbHistory.AppendText(header + Environment.NewLine);
            }
            rtbHistory.SelectionColor = color;
            rtbHistory.AppendText(text + Environment.NewLine);
            // Keeps the newest line in view.
            rtbHistory.ScrollToCaret();
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            string text = txtInput.Text.Trim();
            if (text.Length == 0)
            {
                return;
            }
            // Tries again, in case the conversation has started since the window opened.
            AttachDialog();
            if (_dialog == null)
            {
                AppendLine(null, "群会话尚未建立，请稍后再发送。", Color.Red);
                return;
            }
            try
            {
                if (topControl.SendSMS)
                {
                    _dialog.AsyncSendSms(text, new AsyncBizOperation());
                }
                else
                {
                    // IM text is HTML-encoded, the reverse of PlainText on the receiving side; SMS
                    // text is sent as typed.
                    _dialog.AsyncSendIm(System.Net.WebUtility.HtmlEncode(text));
                }
                // The local echo appears only when the send call returned without throwing; a
                // later failure arrives through SendMessageFailed.
                AppendLine(_framework.AccountManager.CurrentUser.Nickname + "  " + DateTime.Now.ToString("HH:mm:ss"), text, Color.Black);
                txtInput.Text = string.Empty;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                AppendLine(null, "消息发送失败。", Color.Red);
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (_dialog != null)
            {
                // A new delegate for the same target and method compares equal to the one added,
                // so this removes the earlier subscription.
                _dialog.MessageRecieved -= new EventHandler<MessageEventArgs>(Dialog_MessageRecieved);
                _dialog.SendMessageFailed -= new EventHandler<MessageSendFailedEventArgs>(Dialog_SendMessageFailed);
                _dialog = null;
            }
            base.OnFormClosed(e);
        }

        /// <summary>
        /// The history box starts 8 pixels below the top bar and its height subtracts the bar's
        /// height, so it always ends at y 308, just above the input box at 318.
        /// </summary>
        private void InitializeComponent()
        {
            this.topControl = new PGConversationTopControl(_framework, _group);
            this.rtbHistory = new RichTextBox();
            this.txtInput = new TextBox();
            this.btnSend = new XButton();
            this.SuspendLayout();
            this.topControl.Dock = DockStyle.Top;
            this.rtbHistory.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.rtbHistory.BackColor = Color.White;
            this.rtbHistory.Location = new Point(8, this.topControl.Height + 8);
            this.rtbHistory.ReadOnly = true;
            this.rtbHistory.Size = new Size(464, 300 - this.topControl.Height);
            this.txtInput.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.txtInput.Location = new Point(8, 318);
            this.txtInput.Multiline = true;
            this.txtInput.Size = new Size(382, 56);
            this.btnSend.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnSend.Location = new Point(397, 350);
            this.btnSend.Size = new Size(75, 23);
            this.btnSend.Text = "发送(&S)";
            this.btnSend.Click += new EventHandler(this.btnSend_Click);
            this.ClientSize = new Size(480, 384);
            this.Controls.Add(this.rtbHistory);
            this.Controls.Add(this.txtInput);
            this.Controls.Add(this.btnSend);
            this.Controls.Add(this.topControl);
            this.MinimizeBox = true;
            this.ShowInTaskbar = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
