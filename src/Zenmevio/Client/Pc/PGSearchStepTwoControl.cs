/*
 * Shows one page of search results in a list, tracks the current page and page count, and offers
 * previous and next links. Those links do not fetch anything themselves: GoToPage asks step one's
 * SearchPG for the page, clears the grid and records the page number. updateSearchResultGrid later
 * fills the grid and recomputes the page count. The selected row's group, kept in the row's Tag,
 * is opened either as a details view or as a join request. That join request runs on the operation
 * given to the constructor, whose success closes the whole dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Second step of the group search dialog: one page of found groups. The pages are fetched
    /// by step one's search (same terms, another page); the dialog's shared operation brings the
    /// page back to updateSearchResultGrid. The join request of the chosen group goes through
    /// this control's own operation, so it never reaches the dialog's search handler.
    /// </summary>
    public class PGSearchStepTwoControl : UserControl
    {
        private IFrameworkWindow _framework;
        private AsyncBizOperation _op;
        private SearchPersonalGroupForm _form;
        /// <summary>
        /// _pageNo counts from 0. A _pageCount of 0 means no page has been received yet, or the
        /// search found nothing.
        /// </summary>
        private int _pageNo;
        private int _pageCount;

        private XLabel lblResult;
        private ListView lvResult;
        private ColumnHeader colGroupId;
        private ColumnHeader colGroupName;
        private ColumnHeader colCategory;
        private ColumnHeader colMemberCount;
        private ColumnHeader colHot;
        private ColumnHeader colVerify;
        private LinkLabel llPrevPage;
        private LinkLabel llNextPage;
        private XLabel lblPage;

        public PGSearchStepTwoControl(IFrameworkWindow framework, AsyncBizOperation op, SearchPersonalGroupForm form)
        {
            _framework = framework;
            _op = op;
            _form = form;
            InitializeComponent();
            // Both handlers stay attached until Dispose, so every success on this operation closes
            // the dialog and every error shows a message box.
            _op.Successed += new EventHandler(op_Successed);
            _op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
            UpdatePaging();
        }

        private User CurrentUser
        {
            get { return _framework.AccountManager.CurrentUser; }
        }

        /// <summary>
        /// The page shown, from 0. Setting it only records it (the dialog sets 0 after a new
        /// search); the paging links fetch other pages through step one.
        /// </summary>
        public int PageNo
        {
            get { return _pageNo; }
            set
            {
                // Negative pages are stored as 0, and the links are recomputed right away.
                _pageNo = value < 0 ? 0 : value;
                UpdatePaging();
            }
        }

        /// <summary>
        /// Fills the grid with the page of groups; null empties it (a new search is under way).
        /// </summary>
        public void updateSearchResultGrid(PersonalGroupSearchResult result)
        {
            lvResult.BeginUpdate();
            try
            {
                lvResult.Items.Clear();
                // A null result resets the page count to 0, so the next link turns off and the
                // page label clears until data arrives.
                if (result == null || result.Result == null)
                {
                    _pageCount = 0;
                    lblResult.Text = "正在搜索，请稍候...";
                    // The return still runs the finally block, so EndUpdate and UpdatePaging
                    // happen on this path too.
                    return;
                }
                foreach (PersonalGroup group in result.Result)
                {
                    PersonalGroupSearchResultView view = GetView(group);
                    ListViewItem item = new ListViewItem(new string[] { view.GroupID, view.GroupName, view.GroupCategory, view.GroupMemberCount, view.GroupHot, view.VerifyMethod });
                    // The group is kept on the row so SelectedGroup can return it without another
                    // lookup.
                    item.Tag = group;
                    lvResult.Items.Add(item);
                }
                // If the server gives no page size, the item count is used, with at least 1 to
                // avoid dividing by zero. For example, TotalCount 45 with PageSize 20 gives
                // (45+19)/20 = 3 pages, and TotalCount 0 with no items gives 0 pages.
                int pageSize = result.PageSize > 0 ? result.PageSize : Math.Max(1, result.Result.Count);
                _pageCount = (result.TotalCount + pageSize - 1) / pageSize;
                lblResult.Text = result.TotalCount > 0 ? string.Format("共找到 {0} 个群：", result.TotalCount) : "没有找到符合条件的群";
                // The first row is preselected so actions work without a click.
                if (lvResult.Items.Count > 0)
                {
                    lvResult.Items[0].Selected = true;
                }
            }
            finally
            {
                lvResult.EndUpdate();
                UpdatePaging();
            }
        }

        /// <summary>
        /// The text the grid shows for a group.
        /// </summary>
        private PersonalGroupSearchResultView GetView(PersonalGroup group)
        {
            PersonalGroupInfo info = group.GroupInfo;
            PersonalGroupSearchResultView view = new PersonalGroupSearchResultView();
            view.GroupID = group.Uri.Id;
            view.GroupName = info.Name.Value;
            view.GroupCategory = GetCategoryString(info.Category.Value);
            // Shows "12/100" when a member limit is set, otherwise just the member count.
            view.GroupMemberCount = info.LimitMemberCount > 0 ? string.Format("{0}/{1}", info.MembersCount, info.LimitMemberCount) : info.MembersCount.ToString();
            view.GroupHot = info.GetHotPercent.Value.ToString() + "%";
            switch (info.ValidateType.Value)
            {
                case PersonalGroupValidateType.AllAgree:
                    view.VerifyMethod = StringTable.SearchPersonalGroup.ValidateType_AllAgree;
                    break;
                case PersonalGroupValidateType.AllRejct:
                    view.VerifyMethod = StringTable.SearchPersonalGroup.ValidateType_AllReject;
                    break;
                // NeedValidate and any other value both show the needs-approval text.
                default:
                    view.VerifyMethod = StringTable.SearchPersonalGroup.ValidateType_NeedApprove;
                    break;
            }
            return view;
        }

        /// <summary>
        /// Looks through the top-level categories and then their subcategories. A top-level match
        /// gives its name, and a subcategory match gives "parent/child". An empty id, no match or
        /// any failure gives an empty string.
        /// </summary>
        private string GetCategoryString(string categoryID)
        {
            if (string.IsNullOrEmpty(categoryID))
            {
                return string.Empty;
            }
            try
            {
                Dictionary<PersonalGroupCategory.Category, List<PersonalGroupCategory.Category>> categorys = CurrentUser.PersonalGroupManager.GroupCategory.Categorys;
                foreach (PersonalGroupCategory.Category category in categorys.Keys)
                {
                    if (category.Id == categoryID)
                        return category.Name;
                    foreach (PersonalGroupCategory.Category subCategory in categorys[category])
                    {
                        if (subCategory.Id == categoryID)
                            return string.Format("{0}/{1}", category.Name, subCategory.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
            return string.Empty;
        }

        private PersonalGroup SelectedGroup
        {
            get
            {
                // Returns null when nothing is selected or the Tag is not a PersonalGroup.
                return lvResult.SelectedItems.Count > 0 ? lvResult.SelectedItems[0].Tag as PersonalGroup : null;
            }
        }

        /// <summary>
        /// Opens the selected group: infoOnly shows its details, else the join request form (sent
        /// on this control's operation). A group that refuses all joins gets a warning instead.
        /// </summary>
        public void ShowApplyJoinForm(bool infoOnly)
        {
            PersonalGroup group = SelectedGroup;
            if (group == null)
            {
                _framework.UnifiedMessageBox.ShowInfo(_form, "请先选择一个群");
                return;
            }
            // The details view is still allowed for groups that reject all join requests; only the
            // join request is blocked.
            if (!infoOnly && group.GroupInfo.ValidateType.Value == PersonalGroupValidateType.AllRejct)
            {
                _framework.UnifiedMessageBox.ShowWarning(_form, string.Format(StringTable.SearchPersonalGroup.MsgGroupJoin_AllReject, group.GroupInfo.Name.Value, group.Uri.Id));
                return;
            }
            // Only the join form receives the operation, so only a join result can trigger
            // op_Successed. The using block disposes the form after its modal run ends.
            using (ApplyForJoinForm form = new ApplyForJoinForm(_framework, group, infoOnly ? ApplyForJoinForm.FormKind.GroupInfo : ApplyForJoinForm.FormKind.ApplyGroup, infoOnly ? null : _op))
            {
                form.ShowDialogCenterOnParent(_form);
            }
        }

        private void GoToPage(int pageNo)
        {
            // Negative pages are refused. Pages past the end are refused only once a page count is
            // known; while it is 0, any non-negative page is requested.
            if (pageNo < 0 || (_pageCount > 0 && pageNo >= _pageCount))
            {
                return;
            }
            // The grid is cleared and the page recorded only if step one actually sent the
            // request, which it does not before any search has been accepted.
            if (_form.m_ucSearchStepOne.SearchPG(pageNo))
            {
                updateSearchResultGrid(null);
                PageNo = pageNo;
            }
        }

        private void UpdatePaging()
        {
            // For example, page 2 (0-based) of 3: prev is enabled, next is disabled because 3 < 3
            // is false, and the label shows 3/3.
            llPrevPage.Enabled = _pageNo > 0;
            llNextPage.Enabled = _pageNo + 1 < _pageCount;
            lblPage.Text = _pageCount > 0 ? string.Format("第 {0}/{1} 页", _pageNo + 1, _pageCount) : string.Empty;
        }

        private void op_Successed(object sender, EventArgs e)
        {
            // The join request was accepted (joined, or waiting for approval): the search is done.
            try
            {
                // The dialog is closed on any success of this operation.
                _form.Close();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            try
            {
                _framework.UnifiedMessageBox.ShowError(_form, e.Summary);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            lvResult.Focus();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Both handlers are detached so the operation no longer closes or messages through
                // a disposed control.
                _op.Successed -= new EventHandler(op_Successed);
                _op.ZenmevioError -= new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.lblResult = new XLabel();
            this.lvResult = new ListView();
            this.colGroupId = new ColumnHeader();
            this.colGroupName = new ColumnHeader();
            this.colCategory = new ColumnHeader();
            this.colMemberCount = new ColumnHeader();
            this.colHot = new ColumnHeader();
            this.colVerify = new ColumnHeader();
            this.llPrevPage = new LinkLabel();
            this.llNextPage = new LinkLabel();
            this.lblPage = new XLabel();
            this.SuspendLayout();
            this.lblResult.AutoSize = true;
            this.lblResult.Location = new Point(4, 6);
            this.colGroupId.Text = "群号码";
            this.colGroupId.Width = 80;
            this.colGroupName.Text = "群名称";
            this.colGroupName.Width = 150;
            this.colCategory.Text = "群分类";
            this.colCategory.Width = 110;
            this.colMemberCount.Text = "成员数";
            this.colMemberCount.Width = 60;
            this.colHot.Text = "活跃度";
            this.colHot.Width = 55;
            this.colVerify.Text = "需要验证";
            this.colVerify.Width = 60;
            this.lvResult.Columns.AddRange(new ColumnHeader[] { this.colGroupId, this.colGroupName, this.colCategory, this.colMemberCount, this.colHot, this.colVerify });
            this.lvResult.FullRowSelect = true;
            this.lvResult.HideSelection = false;
            this.lvResult.MultiSelect = false;
            this.lvResult.View = View.Details;
            this.lvResult.Location = new Point(4, 28);
            this.lvResult.Size = new Size(0x20f, 0x100);
            this.lvResult.TabIndex = 0;
            this.lvResult.DoubleClick += delegate(object sender, EventArgs e) { ShowApplyJoinForm(true); };
            this.llPrevPage.AutoSize = true;
            this.llPrevPage.Location = new Point(360, 0x12c);
            this.llPrevPage.TabIndex = 1;
            this.llPrevPage.Text = "上一页";
            this.llPrevPage.LinkClicked += delegate(object sender, LinkLabelLinkClickedEventArgs e) { GoToPage(_pageNo - 1); };
            this.llNextPage.AutoSize = true;
            this.llNextPage.Location = new Point(420, 0x12c);
            this.llNextPage.TabIndex = 2;
            this.llNextPage.Text = "下一页";
            this.llNextPage.LinkClicked += delegate(object sender, LinkLabelLinkClickedEventArgs e) { GoToPage(_pageNo + 1); };
            this.lblPage.AutoSize = true;
            this.lblPage.Location = new Point(4, 0x12c);
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.lblResult);
            this.Controls.Add(this.lvResult);
            this.Controls.Add(this.llPrevPage);
            this.Controls.Add(this.llNextPage);
            this.Controls.Add(this.lblPage);
            this.Name = "PGSearchStepTwoControl";
            this.Size = new Size(0x217, 0x13e);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
