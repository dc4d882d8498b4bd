/*
 * Hosts the six-page address book import wizard in a dialog. It creates every step control once,
 * swaps the current one into panelMain, and keeps the Prev, Next and Cancel buttons in line with
 * that step's EnablePrev and EnableNext flags. Next never changes the page itself: it asks the
 * current step for GetData(true), and a page changes only when a step raises FireStep with a
 * target number, which reaches ChangeToStep. Steps share results through static fields of
 * ImportAdrBookStepBase, which the form resets on return to step 0 and on close.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Resource;
using WelreTia;

namespace Zenmevio.Client.Pc.ImportExport.ImportAddressBook
{
    public partial class ImportAdrBookForm : XIMDialog
    {
        /// <summary>
        /// Gives access to the account manager, whose current user this dialog watches so it can
        /// close when that user's status changes.
        /// </summary>
        private readonly IFrameworkWindow _framework;
        //导入步骤
        List<ImportAdrBookStepBase> _stepControls;
        private User CurrentUser
        {
            get
            {
                return _framework.AccountManager.CurrentUser;
            }
        }


        /// <summary>
        /// 导入通讯录绑定FrameworkWindow类
        /// </summary>
        /// <param name="framework"></param>
        public ImportAdrBookForm(IFrameworkWindow framework, ImportExportManager manager)
        {
            InitializeComponent();
            InitUIControls();
            this.Controls.SetChildIndex(panel1, 0);

            _framework = framework;

            this._stepControls = new List<ImportAdrBookStepBase>();

            // A step's position in this list must match its number, because ChangeToStep indexes
            // the list with FireStep's StepNo and Prev uses StepNum - 1.
            this._stepControls.Add(new AdrBookStep0(framework, manager));   // step 0                        
            this._stepControls.Add(new AdrBookStep1());        // step 1
            this._stepControls.Add(new AdrBookStep2(framework));        // step 2
            this._stepControls.Add(new AdrBookStep3());        // step 3
            this._stepControls.Add(new AdrBookStep4());        // step 4
            this._stepControls.Add(new AdrBookStep5());        // step 5
            this.xbtnPrev.Visible = false;

            // Steps are subscribed once here and unsubscribed in OnFormClosed, because switching
            // pages only detaches a step and never recreates it.
            foreach (ImportAdrBookStepBase step in this._stepControls)
            {
                step.StepStatusChanged += new EventHandler(_stepControl_StepStatusChanged);
                step.FireStep += new EventHandler<ImportAdrBookStepBase.StepEventArgs>(step_FireStep);
            }

            // Step 0 is attached directly, without the UpdateControl and reset calls that
            // ChangeToStep makes.
            this.panelMain.Controls.Add(this._stepControls[0]);
            this._stepControls[0].Dock = DockStyle.Fill;
            EnableChanged(this._stepControls[0]);

            CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
        }

        private void step_FireStep(object sender, ImportAdrBookStepBase.StepEventArgs e)
        {
            int step = e.StepNo;
            ChangeToStep(step);//改变单步骤
        }

        private void InitUIControls()
        {
            this.Text = StringTable.AdrsBook.ImportFormTitle;
            this.xbtnPrev.Text = StringTable.Common.btnPrevious;
            this.xbtnCancel.Text = StringTable.Common.btnCancel;
        }

        private ImportAdrBookStepBase CurrentStepControl
        {
            get
            {
                // The panel holds at most one step at a time, so its first child is the current
                // page.
                return this.panelMain.Controls[0] as ImportAdrBookStepBase;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            foreach (ImportAdrBookStepBase step in this._stepControls)
            {
                step.StepStatusChanged -= new EventHandler(_stepControl_StepStatusChanged);
                step.FireStep -= new EventHandler<ImportAdrBookStepBase.StepEventArgs>(step_FireStep);
            }
            CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
            // Shared static results are emptied so that the next import dialog starts without data
            // left from this one.
            ClearStaticValue();
        }

        /// <summary>
        /// Before the base closing logic runs, step 2 is told to stop submitting to the server,
        /// whether the close comes from Cancel, Finish or a status change.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            (_stepControls[2] as AdrBookStep2).StopSubmintToServer(true);
            base.OnFormClosing(e);
        }

        private void ChangeToStep(int stepNum)
        {
            // Step numbers outside 0 to 5 coming from FireStep are ignored rather than indexing
            // past the list.
            if (stepNum < 0 || stepNum >= this._stepControls.Count) return;

            ImportAdrBookStepBase stepControl = this._stepControls[stepNum];
            if (stepControl == null) return;

            // Returning to step 0 restarts the import: the shared results and that step's own
            // state are both cleared before it is refreshed.
            if (stepNum == 0)
            {
                ClearStaticValue();
                stepControl.Clear();
            }
            // UpdateControl runs before the step is attached, so the page fills from the current
            // shared values; for example, step 5 reads AddCount and ImportErrorList here.
            stepControl.UpdateControl();

            this.panelMain.SuspendLayout();
            // Controls.Clear detaches the previous step without disposing it, so the same instance
            // can be shown again later.
            this.panelMain.Controls.Clear();
            this.panelMain.Controls.Add(stepControl);
            stepControl.Dock = DockStyle.Fill;
            this.panelMain.ResumeLayout();

            EnableChanged(CurrentStepControl);

            // On the last step (index 5), Next is relabelled as the finish button and is also
            // wired to close the dialog.
            if (stepNum == this._stepControls.Count - 1)
            {
                this.xbtnNext.Text = StringTable.AdrsBook.FinishStep;
                this.xbtnNext.Click += new EventHandler(xbtnCancel_Click);
            }
            else
            {
                // Only step 0 hides Prev; the middle steps show it and put back the normal Next
                // caption.
                if (stepNum == 0)
                {
                    this.xbtnPrev.Visible = false;
                }
                else
                {
                    this.xbtnPrev.Visible = true;
                    this.xbtnNext.Text = StringTable.Common.btnNext;
                }
            }
        }

        private void ClearStaticValue()
        {
            try
            {
                // These are static fields, shared by every step instance, so they outlive any
                // single page switch.
                ImportAdrBookStepBase.detail = null;
                ImportAdrBookStepBase.imports.Clear();
                ImportAdrBookStepBase.info = null;
                ImportAdrBookStepBase.ImportErrorList.Clear();
                ImportAdrBookStepBase.AddCount = 0;
                ImportAdrBookStepBase.UpdateCount = 0;
            }
            catch { }
        }

        private void EnableChanged(ImportAdrBookStepBase currentStepControl)
        {
            if (currentStepControl == null) return;

            this.xbtnNext.Enabled = currentStepControl.EnableNext;
            this.xbtnPrev.Enabled = currentStepControl.EnablePrev;

            // Enter goes to Next when it is enabled; otherwise to Prev if it is visible and
            // enabled; otherwise to Cancel.
            if (this.xbtnNext.Enabled)
            {
                this.AcceptButton = this.xbtnNext;
            }
            else
            {
                this.AcceptButton = (this.xbtnPrev.Visible && this.xbtnPrev.Enabled) ? this.xbtnPrev : this.xbtnCancel;
            }
        }

        /// <summary>
        /// The sender's flags are applied even when the sender is not the page now on screen.
        /// </summary>
        private void _stepControl_StepStatusChanged(object sender, EventArgs e)
        {
            try
            {
                EnableChanged(sender as ImportAdrBookStepBase);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// 用户信息改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            // Any status other than Online closes the wizard, which runs the same cleanup as
            // Cancel.
            if (e.NewStatus != UserAccountStatus.Online)
            {
                this.Close();
            }
        }
        private void xbtnPrev_Click(object sender, EventArgs e)
        {
            try
            {
                if (CurrentStepControl == null) return;
                // The step collects its data with false, for moving back, before the page changes.
                CurrentStepControl.GetData(false);
                if (CurrentStepControl.StepNum >= 1)
                {
                    // Prev from step 2 jumps to step 0, skipping step 1, and that jump also clears
                    // the shared results. Other steps go back one page, so step 4 returns to step
                    // 3.
                    if (CurrentStepControl.StepNum == 2)
                    {
                        ChangeToStep(0);
                    }
                    else
                    {
                        ChangeToStep(CurrentStepControl.StepNum - 1);
                    }                    
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void xbtnNext_Click(object sender, EventArgs e)
        {
            try
            {
                if (CurrentStepControl == null) return;
                // If a step's GetData throws, the exception is logged and the wizard stays on the
                // current page.
                CurrentStepControl.GetData(true);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
        private void xbtnCancel_Click(object sender, EventArgs e)
        {
            // Close raises OnFormClosing and OnFormClosed, which stop step 2's submission and drop
            // all handlers and shared values.
            this.Close();
        }
    }
}
