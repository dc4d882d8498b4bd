/*
 * Builds the name, category, introduction, bulletin, join-rule and search/invite options page as a
 * fixed layout, then turns what the user entered into proposed values on a PersonalGroupInfo. The
 * constructor fills the category picker from the current user's group manager. CollectData is the
 * single step that validates and writes, and it writes nothing unless the name passes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Second page of the create-group dialog: name, category, introduction, bulletin, how join
    /// requests are handled and whether the group can be found by search. CollectData checks the
    /// name as the group settings page does and fills the info the create request sends.
    /// </summary>
    public class PGCreateGroupControl : UserControl
    {
        /// <summary>
        /// Used both as txtName.MaxLength and in CollectData's check, so typed names already stay
        /// within it; the check still runs on the trimmed text.
        /// </summary>
        private const int MaxNameLength = 64;
        /// <summary>
        /// Used only as MaxLength for both the introduction and the bulletin boxes; CollectData
        /// does not check their length.
        /// </summary>
        private const int MaxIntroduceLength = 256;

        private XLabel lblName;
        private TextBox txtName;
        private XLabel lblCategory;
        private GroupCategory ucCategory;
        private XLabel lblIntroduce;
        private TextBox txtIntroduce;
        private XLabel lblBulletin;
        private TextBox txtBulletin;
        private XLabel lblValidate;
        private RadioButton rbNeedValidate;
        private RadioButton rbAllAgree;
        private RadioButton rbAllReject;
        private CheckBox chkEnableSearched;
        private CheckBox chkEnableMemberInvited;

        public PGCreateGroupControl(IFrameworkWindow framework)
        {
            InitializeComponent();
            // If the user or category data cannot be reached, the exception is logged and the page
            // still opens, with the category list left unfilled.
            try
            {
                ucCategory.Categorys = framework.AccountManager.CurrentUser.PersonalGroupManager.GroupCategory.Categorys;
                ucCategory.Unselected = true;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// False, with a hint at the name box, when the name is empty or too long; else the info
        /// holds what the user entered.
        /// </summary>
        public bool CollectData(PersonalGroupInfo group)
        {
            // Trimming makes a name of only spaces count as empty, and the trimmed form is what
            // gets stored: "  abc " is stored as "abc".
            string name = txtName.Text.Trim();
            if (name.Length == 0)
            {
                BalloonHelper.ShowInputErrorBallon(txtName, StringTable.CreatePersonalGroup.MsgGroupNameNotEmpty, StringTable.Options.TitleInvalidInput);
                return false;
            }
            // Length is measured after trimming, so surrounding spaces never count toward the 64.
            if (name.Length > MaxNameLength)
            {
                BalloonHelper.ShowInputErrorBallon(txtName, string.Format(StringTable.CreatePersonalGroup.MsgGroupNameTooLong, MaxNameLength), StringTable.Options.TitleInvalidInput);
                return false;
            }
            // Both checks return before this point, so on false the info object is left exactly as
            // it was passed in.
            group.Name = new ProposedData<string>(name);
            string category = ucCategory.Value;
            // A picker value of "-1" is sent as an empty string, so "no category" reaches the
            // request as empty rather than as "-1".
            group.Category = new ProposedData<string>(category == "-1" ? string.Empty : category);
            group.Introduce = new ProposedData<string>(txtIntroduce.Text.Trim());
            group.Bulletin = new ProposedData<string>(txtBulletin.Text.Trim());
            // NeedValidate is the fallback whenever neither of the other two radios is checked,
            // matching rbNeedValidate being checked by default.
            PersonalGroupValidateType validate = PersonalGroupValidateType.NeedValidate;
            if (rbAllAgree.Checked)
            {
                validate = PersonalGroupValidateType.AllAgree;
            }
            else if (rbAllReject.Checked)
            {
                validate = PersonalGroupValidateType.AllRejct;
            }
            group.ValidateType = new ProposedData<PersonalGroupValidateType>(validate);
            group.EnableSearched = new ProposedData<bool>(chkEnableSearched.Checked);
            // The checkbox maps to the enum: checked gives Enable, unchecked gives Disable.
            group.EnableMemberInvited = new ProposedData<PersonalGroupEnableMemberInvited>(
                chkEnableMemberInvited.Checked ? PersonalGroupEnableMemberInvited.Enable : PersonalGroupEnableMemberInvited.Disable);
            return true;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Focus is forwarded so the page opens ready for typing the name.
            txtName.Focus();
        }

        private void InitializeComponent()
        {
            this.lblName = new XLabel();
            this.txtName = new TextBox();
            this.lblCategory = new XLabel();
            this.ucCategory = new GroupCategory();
            this.lblIntroduce = new XLabel();
            this.txtIntroduce = new TextBox();
            this.lblBulletin = new XLabel();
            this.txtBulletin = new TextBox();
            this.lblValidate = new XLabel();
            this.rbNeedValidate = new RadioButton();
            this.rbAllAgree = new RadioButton();
            this.rbAllReject = new RadioButton();
            this.chkEnableSearched = new CheckBox();
            this.chkEnableMemberInvited = new CheckBox();
            this.SuspendLayout();
            this.lblName.AutoSize = true;
            this.lblName.Location = new Point(8, 12);
            this.lblName.Text = StringTable.CreatePersonalGroup.GroupNamePrompt;
            this.txtName.Location = new Point(90, 8);
            this.txtName.MaxLength = MaxNameLength;
            this.txtName.Size = new Size(260, 21);
            this.lblCategory.AutoSize = true;
            this.lblCategory.Location = new Point(8, 42);
            this.lblCategory.Text = "群分类：";
            this.ucCategory.Location = new Point(90, 36);
            this.ucCategory.Size = new Size(260, 26);
            this.lblIntroduce.AutoSize = true;
            this.lblIntroduce.Location = new Point(8, 74);
            this.lblIntroduce.Text = "群简介：";
            this.txtIntroduce.Location = new Point(90, 70);
            this.txtIntroduce.MaxLength = MaxIntroduceLength;
            this.txtIntroduce.Multiline = true;
            this.txtIntroduce.Size = new Size(260, 56);
            this.lblBulletin.AutoSize = true;
            this.lblBulletin.Location = new Point(8, 138);
            this.lblBulletin.Text = "群公告：";
            this.txtBulletin.Location = new Point(90, 134);
            this.txtBulletin.MaxLength = MaxIntroduceLength;
            this.txtBulletin.Multiline = true;
            this.txtBulletin.Size = new Size(260, 56);
            this.lblValidate.AutoSize = true;
            this.lblValidate.Location = new Point(8, 202);
            this.lblValidate.Text = "加入申请：";
            this.rbNeedValidate.AutoSize = true;
            this.rbNeedValidate.Checked = true;
            this.rbNeedValidate.Location = new Point(90, 200);
            this.rbNeedValidate.Text = "需要验证";
            this.rbAllAgree.AutoSize = true;
            this.rbAllAgree.Location = new Point(170, 200);
            this.rbAllAgree.Text = "全部同意";
            this.rbAllReject.AutoSize = true;
            this.rbAllReject.Location = new Point(250, 200);
            this.rbAllReject.Text = StringTable.SearchPersonalGroup.ValidateType_AllReject;
            this.chkEnableSearched.AutoSize = true;
            this.chkEnableSearched.Checked = true;
            this.chkEnableSearched.Location = new Point(90, 226);
            this.chkEnableSearched.Text = "允许他人搜索到本群";
            this.chkEnableMemberInvited.AutoSize = true;
            this.chkEnableMemberInvited.Checked = true;
            this.chkEnableMemberInvited.Location = new Point(90, 250);
            this.chkEnableMemberInvited.Text = "允许群成员邀请好友加入";
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.lblCategory);
            this.Controls.Add(this.ucCategory);
            this.Controls.Add(this.lblIntroduce);
            this.Controls.Add(this.txtIntroduce);
            this.Controls.Add(this.lblBulletin);
            this.Controls.Add(this.txtBulletin);
            this.Controls.Add(this.lblValidate);
            this.Controls.Add(this.rbNeedValidate);
            this.Controls.Add(this.rbAllAgree);
            this.Controls.Add(this.rbAllReject);
            this.Controls.Add(this.chkEnableSearched);
            this.Controls.Add(this.chkEnableMemberInvited);
            this.Dock = DockStyle.Fill;
            this.Size = new Size(360, 276);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
