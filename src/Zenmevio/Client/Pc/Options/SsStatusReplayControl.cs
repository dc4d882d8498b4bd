/*
 * Each list item carries its presence name and base state in its Tag as a ValueNameDesc, and
 * UpdateData(true) rebuilds the user's CustomPresences from those Tags in list order.
 * StatusEditForm is given the list itself; this page reads nothing else back from it. The
 * automatic-status checks and the reply choices are written as ProposedValue on the user's setting
 * objects, while loading reads their Value. The three reply texts are paired with three radio
 * buttons that pick which text is used, and UpdateButtons keeps Add, Edit and Delete in step with
 * the selection and the item count.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc.Options
{
    /// <summary>
    /// Options page "SsPresence": the user's own presence entries (a name on top of online, busy or
    /// away, edited in StatusEditForm) and when the client turns the presence to away or busy by
    /// itself (idle for some minutes, screen saver, another program full screen); while away, the
    /// reply Dialog sends by itself and whether messages go on to the phone.
    /// </summary>
    public class SsStatusReplayControl : OptionsControlBase
    {
        /// <summary>
        /// The status menu offers at most this many custom entries.
        /// </summary>
        public const int MaxCustomPresences = 5;

        private readonly IFrameworkWindow _framework;
        private readonly ListView lstCustomizedPresence;
        private readonly Button btnAdd;
        private readonly Button btnEdit;
        private readonly Button btnDelete;
        private readonly CheckBox chkAwayOnIdle;
        private readonly NumericUpDown nudIdleMinutes;
        private readonly CheckBox chkAwayOnScreenSaver;
        private readonly CheckBox chkBusyOnFullScreen;
        private readonly CheckBox chkAutoReply;
        /// <summary>
        /// There are three fixed reply slots; loading reads AutoReplies[0] to [2] and clamps the
        /// stored index to this length.
        /// </summary>
        private readonly RadioButton[] rbReplies = new RadioButton[3];
        private readonly TextBox[] txtReplies = new TextBox[3];
        private readonly CheckBox chkMessageToSms;

        public SsStatusReplayControl(IFrameworkWindow framework)
        {
            _framework = framework;
            GroupBox gbCustom = new GroupBox();
            gbCustom.Text = "自定义状态";
            gbCustom.Location = new Point(10, 5);
            gbCustom.Size = new Size(400, 140);
            // These image keys are the strings ImageKey returns, which is how each item gets its
            // icon.
            ImageList images = new ImageList();
            images.Images.Add("Online", ZenmevioResources.GetImage("Images.online_16.png"));
            images.Images.Add("Busy", ZenmevioResources.GetImage("Images.busy_16.png"));
            images.Images.Add("Leave", ZenmevioResources.GetImage("Images.away_16.png"));
            lstCustomizedPresence = new ListView();
            lstCustomizedPresence.View = View.List;
            lstCustomizedPresence.MultiSelect = false;
            lstCustomizedPresence.HideSelection = false;
            lstCustomizedPresence.SmallImageList = images;
            lstCustomizedPresence.Location = new Point(15, 20);
            lstCustomizedPresence.Size = new Size(280, 110);
            lstCustomizedPresence.SelectedIndexChanged += delegate { UpdateButtons(); };
            // Double-click uses the Edit handler, which does nothing when no item is selected.
            lstCustomizedPresence.DoubleClick += btnEdit_Click;
            btnAdd = NewButton("添加...", 20, gbCustom);
            btnEdit = NewButton("修改...", 52, gbCustom);
            btnDelete = NewButton("删除", 84, gbCustom);
            btnAdd.Click += btnAdd_Click;
            btnEdit.Click += btnEdit_Click;
            btnDelete.Click += btnDelete_Click;
            gbCustom.Controls.Add(lstCustomizedPresence);

            GroupBox gbAuto = new GroupBox();
            gbAuto.Text = "自动切换状态";
            gbAuto.Location = new Point(10, 150);
            gbAuto.Size = new Size(400, 100);
            chkAwayOnIdle = NewCheckBox("计算机闲置", 15, 20, gbAuto);
            nudIdleMinutes = new NumericUpDown();
            nudIdleMinutes.Minimum = 1;
            nudIdleMinutes.Maximum = 60;
            nudIdleMinutes.Location = new Point(110, 18);
            nudIdleMinutes.Size = new Size(50, 21);
            nudIdleMinutes.ValueChanged += delegate { Modified = true; };
            Label lblMinutes = new Label();
            lblMinutes.Text = "分钟后显示为“离开”";
            lblMinutes.Location = new Point(165, 21);
            lblMinutes.AutoSize = true;
            gbAuto.Controls.Add(nudIdleMinutes);
            gbAuto.Controls.Add(lblMinutes);
            chkAwayOnScreenSaver = NewCheckBox("运行屏幕保护程序时显示为“离开”", 15, 46, gbAuto);
            chkBusyOnFullScreen = NewCheckBox("全屏运行其他程序时显示为“忙碌”", 15, 72, gbAuto);
            // The minutes box is usable only while its check is on; loading sets the same state
            // directly.
            chkAwayOnIdle.CheckedChanged += delegate { nudIdleMinutes.Enabled = chkAwayOnIdle.Checked; };

            GroupBox gbReply = new GroupBox();
            gbReply.Text = "离开时";
            gbReply.Location = new Point(10, 255);
            gbReply.Size = new Size(400, 160);
            chkAutoReply = NewCheckBox("自动回复：", 15, 20, gbReply);
            for (int i = 0; i < rbReplies.Length; i++)
            {
                rbReplies[i] = new RadioButton();
                rbReplies[i].Location = new Point(35, 46 + i * 27);
                rbReplies[i].Size = new Size(16, 16);
                // The three radio buttons share gbReply with no other radio button, so Windows
                // Forms keeps at most one of them checked.
                rbReplies[i].CheckedChanged += delegate { Modified = true; };
                txtReplies[i] = new TextBox();
                txtReplies[i].Location = new Point(55, 44 + i * 27);
                txtReplies[i].Size = new Size(330, 21);
                txtReplies[i].TextChanged += delegate { Modified = true; };
                gbReply.Controls.Add(rbReplies[i]);
                gbReply.Controls.Add(txtReplies[i]);
            }
            chkMessageToSms = NewCheckBox("将收到的消息转发到我的手机", 15, 130, gbReply);

            Controls.Add(gbCustom);
            Controls.Add(gbAuto);
            Controls.Add(gbReply);
            Size = new Size(420, 425);
        }

        private static Button NewButton(string text, int y, Control parent)
        {
            Button b = new Button();
            b.Text = text;
            b.Location = new Point(305, y);
            b.Size = new Size(80, 25);
            parent.Controls.Add(b);
            return b;
        }

        private CheckBox NewCheckBox(string text, int x, int y, Control parent)
        {
            CheckBox cb = new CheckBox();
            cb.Text = text;
            cb.Location = new Point(x, y);
            cb.AutoSize = true;
            cb.CheckedChanged += delegate { Modified = true; };
            parent.Controls.Add(cb);
            return cb;
        }

        private void UpdateButtons()
        {
            bool selected = lstCustomizedPresence.SelectedItems.Count > 0;
            btnEdit.Enabled = selected;
            btnDelete.Enabled = selected;
            // Add turns off at five items, while existing items can still be edited or deleted.
            btnAdd.Enabled = lstCustomizedPresence.Items.Count < MaxCustomPresences;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            ShowEditForm(false);
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (lstCustomizedPresence.SelectedItems.Count > 0)
            {
                ShowEditForm(true);
            }
        }

        private void ShowEditForm(bool modify)
        {
            // Whatever the form changes is in the list that UpdateData later saves; here an OK
            // result only marks the page as modified.
            using (StatusEditForm form = new StatusEditForm(lstCustomizedPresence))
            {
                // modify is true only when the selected item is being edited.
                if (form.ShowDialog(modify) == DialogResult.OK)
                {
                    Modified = true;
                }
            }
            // Runs after either result, since the item count or the selection may have changed.
            UpdateButtons();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (lstCustomizedPresence.SelectedItems.Count > 0)
            {
                // MultiSelect is off, so SelectedItems[0] is the only selected item.
                lstCustomizedPresence.Items.Remove(lstCustomizedPresence.SelectedItems[0]);
                Modified = true;
                UpdateButtons();
            }
        }

        private int CheckedReply
        {
            // FindIndex gives -1 when no radio button is checked, and Max turns that into 0: with
            // none checked, the first reply is used.
            get { return Math.Max(0, Array.FindIndex(rbReplies, rb => rb.Checked)); }
        }

        public override bool CheckUserInput()
        {
            // Only the chosen reply has to be non-blank, and only while auto reply is on; the
            // other two may stay empty.
            if (chkAutoReply.Checked && txtReplies[CheckedReply].Text.Trim().Length == 0)
            {
                Zenmevio.Client.Pc.Utils.BalloonHelper.ShowInputErrorBallon(txtReplies[CheckedReply], Zenmevio.Client.Resource.StringTable.Configuration.AutoReplyEmpty);
                return false;
            }
            return true;
        }

        private static string ImageKey(MainPresence presence)
        {
            // Any presence other than busy or away shows the online icon.
            switch (presence)
            {
                case MainPresence.BUSY:
                    return "Busy";
                case MainPresence.LEAVE:
                    return "Leave";
                default:
                    return "Online";
            }
        }

        public override bool UpdateData(bool update)
        {
            try
            {
                UserSetting setting = _framework.AccountManager.CurrentUser.Configuration.UserSetting;
                SensorSetting sensor = setting.SensorSetting;
                if (update)
                {
                    CustomPresenceCollection presences = setting.CustomPresences;
                    // The collection is emptied and refilled from the list in display order.
                    presences.Clear();
                    foreach (ListViewItem item in lstCustomizedPresence.Items)
                    {
                        // Every item is expected to carry a ValueNameDesc<MainPresence> Tag, as
                        // items built by loading do.
                        ValueNameDesc<MainPresence> vnd = (ValueNameDesc<MainPresence>)item.Tag;
                        presences.TryAdd(vnd.Name, vnd.Value);
                    }
                    sensor.AwayOnIdle.ProposedValue = chkAwayOnIdle.Checked;
                    sensor.AwayOnIdleMinutes.ProposedValue = (int)nudIdleMinutes.Value;
                    sensor.AwayOnScreenSaver.ProposedValue = chkAwayOnScreenSaver.Checked;
                    sensor.BusyOnFullScreen.ProposedValue = chkBusyOnFullScreen.Checked;
                    // The copy is filled and assigned back as a whole; slots past the third keep
                    // their stored text, and AutoReplies needs at least three entries.
                    string[] replies = (string[])setting.AutoReplies.Clone();
                    for (int i = 0; i < txtReplies.Length; i++)
                    {
                        replies[i] = txtReplies[i].Text;
                    }
                    setting.AutoReplies = replies;
                    ConversationSetting conversation = setting.ConversationSetting;
                    conversation.AutoReplyEnabled.ProposedValue = chkAutoReply.Checked;
                    // The chosen index is saved even while auto reply is off.
                    conversation.AutoReplyIndex.ProposedValue = CheckedReply;
                    conversation.MessageToSMS.ProposedValue = chkMessageToSms.Checked;
                }
                else
                {
                    lstCustomizedPresence.Items.Clear();
                    foreach (CustomPresence cp in setting.CustomPresences)
                    {
                        ListViewItem item = new ListViewItem(cp.Desccription, ImageKey(cp.BasicPresence));
                        item.Tag = new ValueNameDesc<MainPresence>(cp.BasicPresence, cp.Desccription);
                        lstCustomizedPresence.Items.Add(item);
                    }
                    chkAwayOnIdle.Checked = sensor.AwayOnIdle.Value;
                    // NumericUpDown throws for a value outside 1 to 60, so the stored minutes are
                    // clamped first: 0 becomes 1 and 90 becomes 60.
                    nudIdleMinutes.Value = Math.Max(nudIdleMinutes.Minimum, Math.Min(nudIdleMinutes.Maximum, sensor.AwayOnIdleMinutes.Value));
                    nudIdleMinutes.Enabled = chkAwayOnIdle.Checked;
                    chkAwayOnScreenSaver.Checked = sensor.AwayOnScreenSaver.Value;
                    chkBusyOnFullScreen.Checked = sensor.BusyOnFullScreen.Value;
                    for (int i = 0; i < txtReplies.Length; i++)
                    {
                        txtReplies[i].Text = setting.AutoReplies[i];
                    }
                    // A stored index above 2 selects the third reply.
                    rbReplies[Math.Min(setting.ConversationSetting.AutoReplyIndex.Value, rbReplies.Length - 1)].Checked = true;
                    chkAutoReply.Checked = setting.ConversationSetting.AutoReplyEnabled.Value;
                    chkMessageToSms.Checked = setting.ConversationSetting.MessageToSMS.Value;
                    // Brings the buttons in line with the freshly loaded list.
                    UpdateButtons();
                }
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
