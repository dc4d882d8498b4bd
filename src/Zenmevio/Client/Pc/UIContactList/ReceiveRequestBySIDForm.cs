using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.UIContactList
{
    /// <summary>
    /// Answers another user's request to add me as a buddy (the request came by my service id):
    /// shows who asks and what they wrote; "Agree" adds them with a local name to the chosen group,
    /// "Refuse" declines, optionally refusing their messages too. The answer goes to the server
    /// through ContactList.AsyncHandleContactRequestV4; the form closes when it succeeds.
    /// </summary>
    public class ReceiveRequestBySIDForm : XIMDialog
    {
        private readonly IFrameworkWindow _framework;
        private readonly Contact _contact;
        private readonly bool _requestByMobile;
        private readonly TextBox txtLocalName;
        private readonly ComboBox cmbGroup;
        private readonly CheckBox chkBlock;
        private readonly Button btnAgree;
        private readonly Button btnRefuse;

        public ReceiveRequestBySIDForm(IFrameworkWindow framework, Contact contact, string desc, int? invitePhrase)
            : this(framework, contact, desc, invitePhrase, false)
        {
        }

        protected ReceiveRequestBySIDForm(IFrameworkWindow framework, Contact contact, string desc, int? invitePhrase, bool requestByMobile)
        {
            _framework = framework;
            _contact = contact;
            _requestByMobile = requestByMobile;
            Text = "添加好友请求";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            ShowInTaskbar = true;
            ClientSize = new Size(360, 230);

            Label lblWho = new Label();
            lblWho.Location = new Point(20, 15);
            lblWho.Size = new Size(320, 36);
            lblWho.Text = string.Format("{0} 请求添加您为好友。", DescribeRequester(contact));
            Label lblDesc = new Label();
            lblDesc.Location = new Point(20, 52);
            lblDesc.Size = new Size(320, 36);
            lblDesc.Text = RequestText(desc, invitePhrase);

            Label lblName = new Label();
            lblName.Text = "显示名称：";
            lblName.Location = new Point(20, 98);
            lblName.AutoSize = true;
            txtLocalName = new TextBox();
            txtLocalName.Location = new Point(100, 95);
            txtLocalName.Size = new Size(230, 21);
            txtLocalName.MaxLength = 64;
            txtLocalName.Text = contact.DisplayName;
            Label lblGroup = new Label();
            lblGroup.Text = "添加到分组：";
            lblGroup.Location = new Point(20, 128);
            lblGroup.AutoSize = true;
            cmbGroup = new ComboBox();
            cmbGroup.DropDownStyle = ComboBoxStyle.DropDownList;
            cmbGroup.Location = new Point(100, 125);
            cmbGroup.Size = new Size(230, 21);
            cmbGroup.DisplayMember = "Name";
            cmbGroup.ValueMember = "Value";
            chkBlock = new CheckBox();
            chkBlock.Text = "拒绝后不再接收对方的消息";
            chkBlock.Location = new Point(20, 158);
            chkBlock.AutoSize = true;

            btnAgree = new Button();
            btnAgree.Text = "同意";
            btnAgree.Location = new Point(180, 192);
            btnAgree.Click += delegate { Answer(true); };
            btnRefuse = new Button();
            btnRefuse.Text = "拒绝";
            btnRefuse.Location = new Point(265, 192);
            btnRefuse.Click += delegate { Answer(false); };
            Controls.AddRange(new Control[] { lblWho, lblDesc, lblName, txtLocalName, lblGroup, cmbGroup, chkBlock, btnAgree, btnRefuse });
            AcceptButton = btnAgree;
            FillGroups();
        }

        private User CurrentUser
        {
            get { return _framework.AccountManager.CurrentUser; }
        }

        private static string DescribeRequester(Contact contact)
        {
            string name = contact.DisplayName;
            string number = contact.Uri == null ? null : (!string.IsNullOrEmpty(contact.Uri.MobileNo) ? contact.Uri.MobileNo : (contact.Uri.Sid > 0 ? contact.Uri.Sid.ToString() : null));
            return string.IsNullOrEmpty(number) || name == number ? name : string.Format("{0}({1})", name, number);
        }

        /// <summary>
        /// The requester's own words, else the server's phrase that the request names.
        /// </summary>
        private string RequestText(string desc, int? invitePhrase)
        {
            if (!string.IsNullOrEmpty(desc))
            {
                return "附言：" + desc;
            }
            if (invitePhrase.HasValue)
            {
                Dictionary<int, string> phrases = CurrentUser.Configuration.SystemSetting.HintsSetting.AddBuddyPhrases;
                string phrase;
                if (phrases != null && phrases.TryGetValue(invitePhrase.Value, out phrase))
                {
                    return "附言：" + phrase;
                }
            }
            return string.Empty;
        }

        private void FillGroups()
        {
            List<ValueNameDesc<int?>> groups = new List<ValueNameDesc<int?>>();
            groups.Add(new ValueNameDesc<int?>(null, "未分组"));
            foreach (ContactGroupBase g in CurrentUser.ContactList.Groups)
            {
                ContactGroup group = g as ContactGroup;
                if (group != null && !group.IsChatFriendGroup)
                {
                    groups.Add(new ValueNameDesc<int?>(group.Id, group.Name));
                }
            }
            cmbGroup.DataSource = groups;
        }

        private void Answer(bool agree)
        {
            btnAgree.Enabled = btnRefuse.Enabled = false;
            int? groupId = cmbGroup.SelectedItem == null ? null : ((ValueNameDesc<int?>)cmbGroup.SelectedItem).Value;
            AsyncBizOperation op = new AsyncBizOperation();
            op.Successed += delegate { Close(); };
            op.ZenmevioError += delegate(object sender, ZenmevioErrorEventArgs e)
            {
                btnAgree.Enabled = btnRefuse.Enabled = true;
                _framework.UnifiedMessageBox.ShowError(this, e.Summary);
            };
            try
            {
                if (!CurrentUser.ContactList.AsyncHandleContactRequestV4(_contact,
                    (int)(agree ? ContactRelationStatus.Agree : ContactRelationStatus.Reject),
                    agree ? (bool?)null : chkBlock.Checked,
                    agree ? groupId : null, _requestByMobile, agree ? txtLocalName.Text : string.Empty, op))
                {
                    btnAgree.Enabled = btnRefuse.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                btnAgree.Enabled = btnRefuse.Enabled = true;
            }
        }
    }
}
