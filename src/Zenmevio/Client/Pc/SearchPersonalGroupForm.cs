/*
 * Runs a two-step search for personal groups. Step one runs the search through the
 * AsyncBizOperation it shares with the form. Step two shows the results in a grid and opens the
 * apply-to-join form. The constructor hosts step one and subscribes to the shared operation and to
 * the current user's status, and OnClosed removes both subscriptions. Steps are swapped by
 * clearing pnlContent and adding the other control, and the step two control is created once and
 * reused on later visits.
 */
namespace Zenmevio.Client.Pc
{
    using Zenmevio.Client;
    using WelreTia;
    using Zenmevio.Client.Pc.BizControls;
    using Zenmevio.Client.Pc.Controls;
    using Zenmevio.Client.Resource;
    using Zenmevio.Client.Utils;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Two-step dialog. pnlContent hosts either step one or step two, and whichever is hosted
    /// decides what Next and Previous do.
    /// </summary>
    public class SearchPersonalGroupForm : XIMDialog
    {
        private IContainer components = null;
        /// <summary>
        /// Supplies the account manager behind CurrentUser and is passed to both step controls.
        /// </summary>
        private IFrameworkWindow _framework;
        public AsyncBizOperation bz;
        public PGSearchStepOneControl m_ucSearchStepOne;
        /// <summary>
        /// Stays null until the first successful Next; after that it is reused, so xbtnNext_Click
        /// resets its grid and page instead of creating a new one.
        /// </summary>
        public PGSearchStepTwoControl m_ucSearchStepTwo;
        private Panel pnlContent;
        private ToolStripTextBox tsSearchContent;
        private XButton xbtnCancel;
        private XButton xbtnNext;
        private XButton xbtnPrevious;

        public SearchPersonalGroupForm(IFrameworkWindow framework)
        {
            this._framework = framework;
            this.InitializeComponent();
            // Created after InitializeComponent and before step one, because step one's
            // constructor takes it.
            this.bz = new AsyncBizOperation();
            this.m_ucSearchStepOne = new PGSearchStepOneControl(this._framework, this.bz);
            this.m_ucSearchStepOne.TabIndex = 0;
            this.m_ucSearchStepOne.Dock = DockStyle.Fill;
            this.pnlContent.Controls.Add(this.m_ucSearchStepOne);
            this.m_ucSearchStepOne.Focus();
            // bz is shared with step one, so this handler receives step one's search results. Step
            // two gets its own AsyncBizOperation, so its operations never reach this handler.
            this.bz.Successed += new EventHandler(this.bz_Successed);
            // CurrentUser reads through _framework, so _framework must be assigned before this
            // line runs.
            this.CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(this.CurrentUser_StatusChanged);
        }

        private void bz_Successed(object sender, EventArgs e)
        {
            // Expects ContextForBiz to be a PersonalGroupSearchResult, and expects
            // m_ucSearchStepTwo to have been created in xbtnNext_Click after SearchPG succeeded.
            PersonalGroupSearchResult contextForBiz = (sender as AsyncBizOperation).ContextForBiz as PersonalGroupSearchResult;
            // With zero results, the page says so, Next stays disabled and focus goes to Previous
            // so the terms can be edited.
            if (contextForBiz.TotalCount > 0)
            {
                // On step two this button reads as Finish, so enabling it allows a join request.
                this.xbtnNext.Enabled = true;
                this.m_ucSearchStepTwo.updateSearchResultGrid(contextForBiz);
                this.m_ucSearchStepTwo.Focus();
            }
            else
            {
                this.m_ucSearchStepTwo.updateSearchResultGrid(contextForBiz);
                this.xbtnPrevious.Focus();
            }
        }

        private void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            try
            {
                // Any status other than Logon closes the dialog.
                if (e.NewStatus != UserAccountStatus.Logon)
                {
                    base.Close();
                }
            }
            catch (Exception exception)
            {
                ClientLogger.WriteException(exception);
            }
        }

        /// <summary>
        /// Setting the step fields to null after disposing them makes a repeated Dispose call skip
        /// them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // Only one step control is a child of pnlContent at a time, so the other would not be
            // disposed with the form. Both are disposed here explicitly.
            if ((this.m_ucSearchStepOne != null) && !this.m_ucSearchStepOne.IsDisposed)
            {
                this.m_ucSearchStepOne.Dispose();
                this.m_ucSearchStepOne = null;
            }
            if ((this.m_ucSearchStepTwo != null) && !this.m_ucSearchStepTwo.IsDisposed)
            {
                this.m_ucSearchStepTwo.Dispose();
                this.m_ucSearchStepTwo = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Enter triggers xbtnNext_Click on either step because Next is the AcceptButton. Escape
        /// maps to xbtnCancel, and Previous starts hidden until step two is shown. The client size
        /// of 0x247 by 0x1e1 is 583 by 481 pixels and matches BaseWidth, BaseHeight and
        /// DisplaySize.
        /// </summary>
        private void InitializeComponent()
        {
            this.tsSearchContent = new ToolStripTextBox();
            this.pnlContent = new Panel();
            this.xbtnPrevious = new XButton();
            this.xbtnCancel = new XButton();
            this.xbtnNext = new XButton();
            base.SuspendLayout();
            this.tsSearchContent.Name = "tsSearchContent";
            this.tsSearchContent.Size = new Size(120, 0x19);
            this.pnlContent.BackColor = Color.Transparent;
            this.pnlContent.Location = new Point(11, 14);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new Size(0x217, 0x13e);
            this.pnlContent.TabIndex = 2;
            this.xbtnPrevious.AutoArrangementX = false;
            this.xbtnPrevious.AutoSizeToImage = false;
            this.xbtnPrevious.BackColor = Color.Transparent;
            this.xbtnPrevious.BackgroundImageDisable = null;
            this.xbtnPrevious.BackgroundImageDown = null;
            this.xbtnPrevious.BackgroundImageHover = null;
            this.xbtnPrevious.ChangeSkin = true;
            this.xbtnPrevious.Location = new Point(0x12a, 0x152);
            this.xbtnPrevious.Name = "xbtnPrevious";
            this.xbtnPrevious.Size = new Size(0x4b, 0x19);
            this.xbtnPrevious.TabIndex = 5;
            this.xbtnPrevious.Text = "上一步(&B)";
            this.xbtnPrevious.UseVisualStyleBackColor = false;
            this.xbtnPrevious.Visible = false;
            this.xbtnPrevious.Click += new EventHandler(this.xbtnPrevious_Click);
            this.xbtnCancel.AutoArrangementX = false;
            this.xbtnCancel.AutoSizeToImage = false;
            this.xbtnCancel.BackColor = Color.Transparent;
            this.xbtnCancel.BackgroundImageDisable = null;
            this.xbtnCancel.BackgroundImageDown = null;
            this.xbtnCancel.BackgroundImageHover = null;
            this.xbtnCancel.ChangeSkin = true;
            this.xbtnCancel.DialogResult = DialogResult.Cancel;
            this.xbtnCancel.Location = new Point(470, 0x152);
            this.xbtnCancel.Name = "xbtnCancel";
            this.xbtnCancel.Size = new Size(0x4b, 0x19);
            this.xbtnCancel.TabIndex = 4;
            this.xbtnCancel.Text = "取消(&C)";
            this.xbtnCancel.UseVisualStyleBackColor = false;
            this.xbtnCancel.Click += new EventHandler(this.xbtnCancel_Click);
            this.xbtnNext.AutoArrangementX = false;
            this.xbtnNext.AutoSizeToImage = false;
            this.xbtnNext.BackColor = Color.Transparent;
            this.xbtnNext.BackgroundImageDisable = null;
            this.xbtnNext.BackgroundImageDown = null;
            this.xbtnNext.BackgroundImageHover = null;
            this.xbtnNext.ChangeSkin = true;
            this.xbtnNext.Location = new Point(0x180, 0x152);
            this.xbtnNext.Name = "xbtnNext";
            this.xbtnNext.Size = new Size(0x4b, 0x19);
            this.xbtnNext.TabIndex = 3;
            this.xbtnNext.Text = "下一步(&N)";
            this.xbtnNext.UseVisualStyleBackColor = false;
            this.xbtnNext.Click += new EventHandler(this.xbtnNext_Click);
            base.AcceptButton = this.xbtnNext;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.BaseHeight = 0x1e1;
            base.BaseWidth = 0x247;
            base.CancelButton = this.xbtnCancel;
            base.ClientSize = new Size(0x247, 0x1e1);
            base.Controls.Add(this.pnlContent);
            base.Controls.Add(this.xbtnPrevious);
            base.Controls.Add(this.xbtnCancel);
            base.Controls.Add(this.xbtnNext);
            base.DisplayLocation = new Point(0x12, 0x26);
            base.DisplaySize = new Size(0x247, 0x1e1);
            base.Name = "SearchPersonalGroupForm";
            base.Padding = new System.Windows.Forms.Padding(6, 0x22, 0x13, 9);
            base.Text = "搜索群";
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Focus set in the constructor can be lost by the time the form is shown, so step one is
        /// focused again on every activation while it is hosted.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            try
            {
                if (this.pnlContent.Controls.Contains(this.m_ucSearchStepOne))
                {
                    this.m_ucSearchStepOne.Focus();
                }
            }
            catch (Exception exception)
            {
                ClientLogger.WriteException(exception);
            }
            base.OnActivated(e);
        }

        protected override void OnClosed(EventArgs e)
        {
            try
            {
                // Unhooking stops later status changes from calling Close on a form that is
                // already closed.
                this.bz.Successed -= new EventHandler(this.bz_Successed);
                this.CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(this.CurrentUser_StatusChanged);
            }
            catch (Exception exception)
            {
                ClientLogger.WriteException(exception);
            }
            base.OnClosed(e);
        }

        private void xbtnCancel_Click(object sender, EventArgs e)
        {
            // The button's DialogResult.Cancel ends a modal showing, and this explicit Close also
            // covers a form shown without ShowDialog.
            base.Close();
        }

        private void xbtnNext_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.pnlContent.Controls.Contains(this.m_ucSearchStepOne))
                {
                    // When SearchPG(0) returns false, nothing changes and the dialog stays on step
                    // one with its buttons as they were.
                    if (!this.m_ucSearchStepOne.SearchPG(0))
                    {
                        return;
                    }
                    // Clear detaches step one without disposing it, so Previous can add it back.
                    this.pnlContent.Controls.Clear();
                    if (this.m_ucSearchStepTwo == null)
                    {
                        // Step two gets its own AsyncBizOperation plus this form, so its own
                        // operations do not reach bz_Successed.
                        this.m_ucSearchStepTwo = new PGSearchStepTwoControl(this._framework, new AsyncBizOperation(), this);
                    }
                    // Empties the grid so results from an earlier search are not shown before the
                    // new one succeeds.
                    this.m_ucSearchStepTwo.updateSearchResultGrid(null);
                    this.pnlContent.Controls.Add(this.m_ucSearchStepTwo);
                    this.xbtnPrevious.Visible = true;
                    this.xbtnNext.Text = StringTable.SearchPersonalGroup.NextButtonText_Finish;
                    // Finish stays disabled until bz_Successed reports at least one result.
                    this.xbtnNext.Enabled = false;
                    // A reused step two restarts paging at 0 for the new search.
                    this.m_ucSearchStepTwo.PageNo = 0;
                }
                else if (this.pnlContent.Controls.Contains(this.m_ucSearchStepTwo))
                {
                    // On step two, Next acts as Finish and opens the apply-to-join form.
                    this.m_ucSearchStepTwo.ShowApplyJoinForm(false);
                }
            }
            catch (Exception exception)
            {
                ClientLogger.WriteException(exception);
            }
        }

        private void xbtnPrevious_Click(object sender, EventArgs e)
        {
            try
            {
                // On step one this does nothing; Previous is hidden there anyway.
                if (this.pnlContent.Controls.Contains(this.m_ucSearchStepTwo))
                {
                    this.pnlContent.Controls.Clear();
                    this.pnlContent.Controls.Add(this.m_ucSearchStepOne);
                    this.m_ucSearchStepOne.Focus();
                    this.xbtnPrevious.Visible = false;
                    // A search with no results may have left Next disabled.
                    this.xbtnNext.Enabled = true;
                    // Restores the label that xbtnNext_Click changed to Finish.
                    this.xbtnNext.Text = StringTable.SearchPersonalGroup.NextButtonText_Next;
                }
            }
            catch (Exception exception)
            {
                ClientLogger.WriteException(exception);
            }
        }

        private User CurrentUser
        {
            get
            {
                // This is read fresh on every access. The constructor and OnClosed each read it,
                // so the removal in OnClosed matches the handler only if both reads return the
                // same user object.
                return this._framework.AccountManager.CurrentUser;
            }
        }
    }
}
