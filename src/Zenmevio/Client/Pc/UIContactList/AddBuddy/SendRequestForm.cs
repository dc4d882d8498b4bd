using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc.UIContactList.AddBuddy
{
    /// <summary>
    /// Adds a buddy: by mobile number or by service id, with the words the other side reads
    /// ("I am ..."), the name shown in my list and the group to put them in. The request goes out
    /// through ContactList.AsyncAddBuddyV4; the form closes when the server accepts it. The
    /// callers may fill it beforehand (MobileNo, Sid, Desc, DisplayName, TargetGroupId,
    /// ContactType).
    /// </summary>
    public class SendRequestForm : XIMDialog
    {
        private readonly IFrameworkWindow _framework;
        private readonly RadioButton rbMobile;
        private readonly RadioButton rbSid;
        private readonly TextBox txtId;
        private readonly TextBox txtDesc;
        private readonly TextBox txtLocalName;
        private readonly ComboBox cmbGroup;
        private readonly Button btnOk;
        private int? _targetGroupId;
        private ContactType _contactType = ContactType.All;

        public SendRequestForm(IFrameworkWindow framework)
        {
            _framework = framework;
            Text = "添加好友";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(360, 235);

            rbMobile = new RadioButton();
            rbMobile.Text = "按手机号码添加";
            rbMobile.Location = new Point(20, 15);
            rbMobile.AutoSize = true;
            rbMobile.Checked = true;
            rbSid = new RadioButton();
            rbSid.Text = "按帐号添加";
            rbSid.Location = new Point(180, 15);
            rbSid.AutoSize = true;
            txtId = NewField("号码：", 45, 20);
            txtDesc = NewField("我是：", 75, 10);
            txtLocalName = NewField("显示名称：", 105, 64);
            Label lblGroup = new Label();
            lblGroup.Text = "添加到分组：";
            lblGroup.Location = new Point(20, 138);
            lblGroup.AutoSize = true;
            cmbGroup = new ComboBox();
            cmbGroup.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbGroup.Location = new Point(100, 135);
            cmbGroup.Size = new Size(230, 21);
            cmbGroup.DisplayMember = "Name";
            cmbGroup.ValueMember = "Value";
            btnOk = new Button();
            btnOk.Text = "确定";
            btnOk.Location = new Point(180, 195);
            btnOk.Click += btnOk_Click;
            Button btnCancel = new Button();
            btnCancel.Text = "取消";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(265, 195);
            btnCancel.Click += delegate { Close(); };
            Controls.AddRange(new Control[] { rbMobile, rbSid, lblGroup, cmbGroup, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }

        public SendRequestForm(IFrameworkWindow framework, string mobileNo, long? sid, string desc, int? targetGroupId, ContactType contactType)
            : this(framework)
        {
            MobileNo = mobileNo;
            Sid = sid;
            Desc = desc;
            TargetGroupId = targetGroupId;
            ContactType = contactType;
        }

        private TextBox NewField(string caption, int y, int maxLength)
        {
            Label lbl = new Label();
            lbl.Text = caption;
            lbl.Location = new Point(20, y + 3);
            lbl.AutoSize = true;
            TextBox tb = new TextBox();
            tb.Location = new Point(100, y);
            tb.Size = new Size(230, 21);
            tb.MaxLength = maxLength;
            Controls.Add(lbl);
            Controls.Add(tb);
            return tb;
        }

        private User CurrentUser
        {
            get { return _framework.AccountManager.CurrentUser; }
        }

        public string MobileNo
        {
            get { return rbMobile.Checked ? txtId.Text.Trim() : string.Empty; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    rbMobile.Checked = true;
                    txtId.Text = value;
                }
            }
        }

        public long? Sid
        {
            get
            {
                long sid;
                return rbSid.Checked && long.TryParse(txtId.Text.Trim(), out sid) ? sid : (long?)null;
            }
            set
            {
                if (value.HasValue)
                {
                    rbSid.Checked = true;
                    txtId.Text = value.Value.ToString();
                }
            }
        }

        public string Desc
        {
            get { return txtDesc.Text; }
            set { txtDesc.Text = value ?? string.Empty; }
        }

        public string DisplayName
        {
            get { return txtLocalName.Text; }
            set { txtLocalName.Text = value ?? string.Empty; }
        }

        public int? TargetGroupId
        {
            get { return _targetGroupId; }
            set { _targetGroupId = value; }
        }

        /// <summary>
        /// Mobile allows only a mobile number, Zenmevio only a service id; other values allow both.
        /// </summary>
        public ContactType ContactType
        {
            get { return _contactType; }
            set
            {
                _contactType = value;
                rbMobile.Enabled = value != ContactType.Fetion;
                rbSid.Enabled = value != ContactType.Mobile;
                if (value == ContactType.Fetion)
                {
                    rbSid.Checked = true;
                }
                else if (value == ContactType.Mobile)
                {
                    rbMobile.Checked = true;
                }
            }
        }

        public void ShowFormCenterOnParent(IWin32Window parent)
        {
            ControlHelper.ShowFormCenterOnParent(this, parent);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (string.IsNullOrEmpty(txtDesc.Text))
            {
                txtDesc.Text = CurrentUser.PersonalInfo.Nickname;
            }
            List<ValueNameDesc<int?>> groups = new List<ValueNameDesc<int?>>();
            groups.Add(new ValueNameDesc<int?>(null, "未分组"));
            int selected = 0;
            foreach (ContactGroupBase g in CurrentUser.ContactList.Groups)
            {
                ContactGroup group = g as ContactGroup;
                if (group != null && !group.IsChatFriendGroup)
                {
                    if (_targetGroupId.HasValue && group.Id == _targetGroupId.Value)
                    {
                        selected = groups.Count;
                    }
                    groups.Add(new ValueNameDesc<int?>(group.Id, group.Name));
                }
            }
            cmbGroup.DataSource = groups;
            cmbGroup.SelectedIndex = selected;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string id = txtId.Text.Trim();
            if (id.Length == 0)
            {
                Zenmevio.Client.Pc.Utils.BalloonHelper.ShowInputErrorBallon(txtId, rbMobile.Checked ? StringTable.Contact.AddBuddy_MobileNoEmpty : StringTable.Contact.PlsInputSID);
                return;
            }
            if (rbSid.Checked && Sid == null)
            {
                Zenmevio.Client.Pc.Utils.BalloonHelper.ShowInputErrorBallon(txtId, StringTable.Contact.InvalidSID);
                return;
            }
            int? groupId = cmbGroup.SelectedItem == null ? null : ((ValueNameDesc<int?>)cmbGroup.SelectedItem).Value;
            btnOk.Enabled = false;
            AsyncBizOperation op = new AsyncBizOperation();
            op.Successed += delegate
            {
                _framework.UnifiedMessageBox.ShowInfo(this, "添加好友请求已发送，请等待对方确认。");
                Close();
            };
            op.ZenmevioError += delegate(object s, ZenmevioErrorEventArgs args)
            {
                btnOk.Enabled = true;
                _framework.UnifiedMessageBox.ShowError(this, args.Summary);
            };
            try
            {
                if (!CurrentUser.ContactList.AsyncAddBuddyV4(rbMobile.Checked, id, txtLocalName.Text.Trim(), groupId,
                    txtDesc.Text.Trim(), null, op, false))
                {
                    btnOk.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                btnOk.Enabled = true;
            }
        }
    }
}
