/*
 * Reads the search terms for either a group number or a keyword/category search and sends the
 * request on an operation supplied by the dialog. SearchPG runs a new search for page 0 and
 * records its terms. For any later page it resends those recorded terms, so paging ignores edits
 * made in the boxes since. The radio buttons decide which boxes are enabled. Errors on the
 * operation are shown in a message box until the control is disposed.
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
    /// First step of the group search dialog: the search terms, either a group number or a
    /// keyword and/or a category. SearchPG checks them (a hint at the bad box and false) and sends
    /// the search through the user's group manager on the dialog's shared operation, whose
    /// Successed then carries the PersonalGroupSearchResult. The terms of the last accepted search
    /// are kept, so the result pages of step two are fetched with the same terms.
    /// </summary>
    public class PGSearchStepOneControl : UserControl
    {
        /// <summary>
        /// These bounds drive CheckGroupId and its hint text; MaxGroupIdLength is also
        /// txtGroupId.MaxLength.
        /// </summary>
        private const int MinGroupIdLength = 6;
        private const int MaxGroupIdLength = 12;

        private IFrameworkWindow _framework;
        private AsyncBizOperation _op;
        /// <summary>
        /// After an accepted search, exactly one mode's terms are set: either the id with keyword
        /// and category null, or keyword and category with the id null.
        /// </summary>
        private string _lastGroupId;
        private string _lastKeyword;
        private string _lastCategory;

        private XLabel lblPrompt;
        private RadioButton rbById;
        private TextBox txtGroupId;
        private RadioButton rbByKeyword;
        private XLabel lblKeyword;
        private TextBox txtKeyword;
        private XLabel lblCategory;
        private GroupCategory ucCategory;

        public PGSearchStepOneControl(IFrameworkWindow framework, AsyncBizOperation op)
        {
            _framework = framework;
            _op = op;
            InitializeComponent();
            try
            {
                ucCategory.Categorys = CurrentUser.PersonalGroupManager.GroupCategory.Categorys;
                ucCategory.Unselected = true;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
            // Removed again in Dispose, so the operation stops calling into this control once it
            // is gone.
            _op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
            // Sets the boxes' enabled state for the radio checked at start, which is rbById.
            UpdateEnabled();
        }

        private User CurrentUser
        {
            get { return _framework.AccountManager.CurrentUser; }
        }

        /// <summary>
        /// True when the group number is the search term, false for keyword/category.
        /// </summary>
        public bool SearchById
        {
            get { return rbById.Checked; }
        }

        /// <summary>
        /// Page 0 is a new search with the terms on screen (checked first); another page repeats
        /// the last accepted search. False when a term is bad or no search was accepted yet.
        /// </summary>
        public bool SearchPG(int pageNo)
        {
            // Any page number of 0 or below is a new search and is clamped to 0 before it is sent.
            if (pageNo <= 0)
            {
                pageNo = 0;
                if (rbById.Checked)
                {
                    string id = txtGroupId.Text.Trim();
                    string error = CheckGroupId(id);
                    if (error != null)
                    {
                        BalloonHelper.ShowInputErrorBallon(txtGroupId, error, StringTable.Options.TitleInvalidInput);
                        txtGroupId.Focus();
                        return false;
                    }
                    // The other mode's terms are cleared so later pages send only the group
                    // number.
                    _lastGroupId = id;
                    _lastKeyword = null;
                    _lastCategory = null;
                }
                else
                {
                    string keyword = txtKeyword.Text.Trim();
                    // "-1" from the picker is treated as no category.
                    string category = ucCategory.Value == "-1" ? string.Empty : ucCategory.Value;
                    // For example, an empty keyword with the picker at "-1" is rejected, while an
                    // empty keyword with a chosen category is accepted.
                    if (keyword.Length == 0 && category.Length == 0)
                    {
                        BalloonHelper.ShowInputErrorBallon(txtKeyword, "请输入关键字或选择群分类", StringTable.Options.TitleInvalidInput);
                        txtKeyword.Focus();
                        return false;
                    }
                    _lastGroupId = null;
                    // For a category-only search the keyword is stored as "" rather than null, so
                    // the later-page check below still sees a search as accepted.
                    _lastKeyword = keyword;
                    _lastCategory = category;
                }
            }
            else if (_lastGroupId == null && _lastKeyword == null)
            {
                return false;
            }
            // The page size is read from the user's settings on each call, so a change to it
            // applies from the next request.
            int pageSize = CurrentUser.Configuration.SystemSetting.GroupMsgSetting.SearchGroupPageSize;
            // The request is sent asynchronously; true means it was sent, and results or errors
            // arrive later through _op's events.
            CurrentUser.PersonalGroupManager.AsyncSearchGroup(_lastGroupId, _lastKeyword, _lastCategory, pageNo, pageSize, _op);
            return true;
        }

        /// <summary>
        /// Null for a good group number (6 to 12 digits), else the hint to show.
        /// </summary>
        public static string CheckGroupId(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return StringTable.SearchPersonalGroup.MsgGroupIDCannotEmpty;
            }
            // For example, "12345" (5 characters) is rejected here, while a value of 6 to 12
            // characters goes on to the digit test.
            if (id.Length < MinGroupIdLength || id.Length > MaxGroupIdLength)
            {
                return string.Format(StringTable.SearchPersonalGroup.MsgGroupIDLength, MinGroupIdLength, MaxGroupIdLength);
            }
            foreach (char c in id)
            {
                // Only '0' to '9' pass: "12345a" has a valid length but fails here because of the
                // letter.
                if (c < '0' || c > '9')
                {
                    return StringTable.SearchPersonalGroup.MsgInvalidGroupID;
                }
            }
            return null;
        }

        private void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            try
            {
                // The error box is owned by the containing form, or by the main window when the
                // control is not yet on a form.
                _framework.UnifiedMessageBox.ShowError(FindForm() ?? (IWin32Window)_framework.MainWindow, e.Summary);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (rbById.Checked)
            {
                txtGroupId.Focus();
            }
            else
            {
                txtKeyword.Focus();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _op != null)
            {
                _op.ZenmevioError -= new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
            }
            base.Dispose(disposing);
        }

        private void rb_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabled();
        }

        /// <summary>
        /// Only the active mode's inputs are enabled. Switching radios fires CheckedChanged on
        /// both, and each call reads the final state.
        /// </summary>
        private void UpdateEnabled()
        {
            txtGroupId.Enabled = rbById.Checked;
            txtKeyword.Enabled = rbByKeyword.Checked;
            ucCategory.Enabled = rbByKeyword.Checked;
        }

        private void InitializeComponent()
        {
            this.lblPrompt = new XLabel();
            this.rbById = new RadioButton();
            this.txtGroupId = new TextBox();
            this.rbByKeyword = new RadioButton();
            this.lblKeyword = new XLabel();
            this.txtKeyword = new TextBox();
            this.lblCategory = new XLabel();
            this.ucCategory = new GroupCategory();
            this.SuspendLayout();
            this.lblPrompt.AutoSize = true;
            this.lblPrompt.Location = new Point(8, 10);
            this.lblPrompt.Text = "请选择查找方式：";
            this.rbById.AutoSize = true;
            this.rbById.Checked = true;
            this.rbById.Location = new Point(20, 40);
            this.rbById.TabIndex = 0;
            this.rbById.Text = "按群号码查找";
            this.rbById.CheckedChanged += new EventHandler(this.rb_CheckedChanged);
            this.txtGroupId.Location = new Point(150, 38);
            this.txtGroupId.MaxLength = MaxGroupIdLength;
            this.txtGroupId.Size = new Size(200, 21);
            this.txtGroupId.TabIndex = 1;
            this.rbByKeyword.AutoSize = true;
            this.rbByKeyword.Location = new Point(20, 90);
            this.rbByKeyword.TabIndex = 2;
            this.rbByKeyword.Text = "按关键字或分类查找";
            this.rbByKeyword.CheckedChanged += new EventHandler(this.rb_CheckedChanged);
            this.lblKeyword.AutoSize = true;
            this.lblKeyword.Location = new Point(40, 124);
            this.lblKeyword.Text = "关键字：";
            this.txtKeyword.Location = new Point(150, 120);
            this.txtKeyword.MaxLength = 64;
            this.txtKeyword.Size = new Size(200, 21);
            this.txtKeyword.TabIndex = 3;
            this.lblCategory.AutoSize = true;
            this.lblCategory.Location = new Point(40, 160);
            this.lblCategory.Text = "群分类：";
            this.ucCategory.Location = new Point(150, 154);
            this.ucCategory.Size = new Size(260, 26);
            this.ucCategory.TabIndex = 4;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.lblPrompt);
            this.Controls.Add(this.rbById);
            this.Controls.Add(this.txtGroupId);
            this.Controls.Add(this.rbByKeyword);
            this.Controls.Add(this.lblKeyword);
            this.Controls.Add(this.txtKeyword);
            this.Controls.Add(this.lblCategory);
            this.Controls.Add(this.ucCategory);
            this.Name = "PGSearchStepOneControl";
            this.Size = new Size(0x217, 0x13e);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
