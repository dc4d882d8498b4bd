/*
 * Runs a single-instance wizard dialog that imports message history one page at a time, each page
 * a control hosted in pnlPage. Instance hands out the shared dialog, and the constructor builds
 * the layout, wires the framework window's message box and configuration, and closes the wizard on
 * any change of the current user's status. LoadControl swaps in the page for the current stage and
 * syncs the buttons from it. Next asks the page to validate and advance, and when the page raises
 * OnMoveNext without an error the wizard moves to the page's NextStage. Closing may ask the page's
 * confirmation question, unless CloseWizard forced it, then unhooks handlers and clears the shared
 * instance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Zenmevio.Client;
using WelreTia;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.MessageHistory2;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    public class ImportWizard : XIMDialog, IHandleUserStatusSelf
    {
        #region 构造函数和初始化

        /// <summary>
        /// Set by CloseWizard so OnClosing skips the confirmation prompt; Instance resets it each
        /// time the dialog is handed out.
        /// </summary>
        private static bool _forcedClose = false;
        internal ImportParameter importParam = new ImportParameter();
        internal Configuration Config = null;
        internal IUnifiedMessageBox MsgBox = null;
        internal IFrameworkWindow frmWnd = null;
        private static object lockObj = new object();
        private ImportControlBase _importControl;
        /// <summary>
        /// Drives which page LoadControl builds; it starts at file selection and follows the page's
        /// NextStage or LastStage.
        /// </summary>
        private IEStage _importStage = IEStage.ImportSelectFile;
        /// <summary>
        /// Shared dialog; Instance reads it under lockObj, and OnClosing and CloseWizard set it to
        /// null so the next Instance call builds a fresh one.
        /// </summary>
        private static ImportWizard _iw = null;

        /// <summary>
        /// Reuses the dialog unless it is null or disposed, and clears any earlier forced-close
        /// flag so a later user close prompts again.
        /// </summary>
        public static ImportWizard Instance(IFrameworkWindow wnd)
        {
            lock (lockObj)
            {
                if (_iw == null || _iw.IsDisposed)
                {
                    _iw = new ImportWizard(wnd);
                }
                _forcedClose = false;
                return _iw;
            }
        }

        private ImportWizard(IFrameworkWindow wnd)
        {
            // Must run first, because LoadResource sets pbProvision and LoadControl fills pnlPage.
            InitializeComponent();

            Init(wnd);
            LoadResource();
            LoadControl();
        }

        public bool Handled
        {
            get { return true; }
        }

        private void Init(IFrameworkWindow wnd)
        {
            frmWnd = wnd;
            MsgBox = wnd.UnifiedMessageBox;
            Config = wnd.AccountManager.CurrentUser.Configuration;

            // Removed again in DetachEventHandler while closing.
            frmWnd.AccountManager.CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
        }

        /// <summary>
        /// Null or empty tips are ignored; any other tip is shown as an info box over the wizard.
        /// </summary>
        private void ExportControl_OnTipMessageChanged(object sender, TipMessageEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Tip))
            {
                MsgBox.ShowInfo(this, e.Tip);
            }
        }

        private void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            // Goes through OnClosing, so the page's confirmation may still appear and the user may
            // keep the dialog open.
            this.Close();
        }

        private void LoadResource()
        {
            this.Text = "历史记录导入";
            pbProvision.Image = ZenmevioResources.GetImage("Images.provsion.png");
        }

        private void LoadControl()
        {

            // Unhooks the outgoing page first so its late events cannot advance or message this
            // wizard.
            if (_importControl != null)
            {
                _importControl.DetachEventHandler();
                _importControl.OnMoveNext -= new EventHandler<HttpAppEventArgs>(ExportControl_OnMoveNext);
                _importControl.OnTipMessageChanged -= new EventHandler<TipMessageEventArgs>(ExportControl_OnTipMessageChanged);
            }

            // ImportForm gets ImportSelect; file selection and any other stage get
            // ImportSelectFolder, whose own AcceptButton is adopted if it has one.
            switch (_importStage)
            {
                case IEStage.ImportSelectFile:
                    _importControl = new ImportSelectFolder(this);
                    if (_importControl.AcceptButton != null)
                        this.AcceptButton = _importControl.AcceptButton;
                    break;
                case IEStage.ImportForm:
                    _importControl = new ImportSelect(this);
                    break;
                default:
                    _importControl = new ImportSelectFolder(this);
                    if (_importControl.AcceptButton != null)
                        this.AcceptButton = _importControl.AcceptButton;
                    break;
            }

            // Clearing the panel drops the old page, and layout is suspended so the swap is drawn
            // once.
            this.SuspendLayout();
            pnlPage.Controls.Clear();
            pnlPage.Controls.Add(_importControl);
            _importControl.Dock = DockStyle.Fill;
            this.ResumeLayout();

            _importControl.OnMoveNext += new EventHandler<HttpAppEventArgs>(ExportControl_OnMoveNext);
            _importControl.OnTipMessageChanged += new EventHandler<TipMessageEventArgs>(ExportControl_OnTipMessageChanged);
            // May replace the page's AcceptButton with btnNext when the page can move next.
            SetButtonStatus(_importControl);

        }

        private void ExportControl_OnMoveNext(object sender, HttpAppEventArgs e)
        {
            // On an error the message is shown and the stage stays unchanged.
            if (string.IsNullOrEmpty(e.ErrorMessage))
            {
                GetNextStage();
            }
            else
            {
                MsgBox.ShowError(this, e.ErrorMessage);
            }
        }

        internal void SetButtonStatus(ImportControlBase control)
        {
            this.btnPrevious.Enabled = control.CanMovePrivious;
            this.btnNext.Enabled = control.CanMoveNext;
            this.btnCancel.Enabled = control.CanCancel;
            this.btnNext.Text = control.NextStepText;
            // With no cancel allowed, Escape is mapped to btnNext; otherwise it maps to btnCancel
            // and the control box, off in the designer, is shown.
            if (!control.CanCancel)
            {
                this.CancelButton = btnNext;
            }
            else
            {
                this.CancelButton = btnCancel;
                this.ControlBox = true;
            }

            if (control.CanMoveNext)
                this.AcceptButton = btnNext;
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            if (_importControl != null)
            {
                // A non-empty confirmation text means the page has work that closing would
                // abandon.
                if (_importControl.CancelConfirmMsg.Length > 0)
                {
                    // The page is paused while the question is open and resumed in finally,
                    // whether the user confirms, declines or an exception occurs.
                    _importControl.Suspend();
                    try
                    {
                        if (!ImportWizard._forcedClose)
                        {
                            DialogResult dr = MsgBox.Show(this, _importControl.CancelConfirmMsg
                                                                , string.Empty
                                                                , MessageBoxButtons.OKCancel
                                                                , MessageBoxIcon.Question);
                            if (dr != DialogResult.OK)
                            {
                                // Returning here skips base.OnClosing and leaves _iw set, so the
                                // same dialog stays in use.
                                e.Cancel = true;
                                return;
                            }
                        }

                        _importControl.Cancel();
                        _importControl.DetachEventHandler();
                        this.DetachEventHandler();
                    }
                    finally
                    {
                        _importControl.Resume();
                    }
                }
                else
                {
                    _importControl.DetachEventHandler();
                    this.DetachEventHandler();
                }
            }

            base.OnClosing(e);
            // Cleared so a later Instance call creates a new dialog.
            _iw = null;

        }

        private void btnPrevious_Click(object sender, EventArgs e)
        {
            GetPreStage();
        }

        internal void GetPreStage()
        {
            // The page decides which stage lies behind it.
            _importStage = _importControl.LastStage;
            LoadControl();
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            // Moving on needs both valid page data and the page's later OnMoveNext event; the
            // stage changes only in GetNextStage.
            if (_importControl.GetValidData())
                _importControl.MoveToNextStage();
        }

        private void GetNextStage()
        {
            _importStage = _importControl.NextStage;
            LoadControl();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Ignores the click while the page forbids cancelling.
            if (_importControl.CanCancel)
                this.Close();
        }

        /// <summary>
        /// Unhooks the user status handler and the current page's own handlers.
        /// </summary>
        private void DetachEventHandler()
        {
            frmWnd.AccountManager.CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
            _importControl.DetachEventHandler();
        }

        internal void EnableNextStep(bool enable)
        {
            // Lets a page toggle Next on its own after SetButtonStatus ran.
            btnNext.Enabled = enable;
        }

        public void ShowWizard(Form owner)
        {
            ControlHelper.ShowFormCenterOnParent(this, owner);
        }

        /// <summary>
        /// Marks the close as forced so no prompt appears, then closes; any exception is swallowed
        /// and _iw is cleared either way.
        /// </summary>
        public static void CloseWizard()
        {
            try
            {
                if (_iw != null && !_iw.IsDisposed)
                {
                    ImportWizard._forcedClose = true;
                    _iw.Close();
                }
                _iw = null;
            }
            catch
            { }
        }

        #endregion

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Host for the current stage's page; LoadControl replaces its content on each stage
        /// change.
        /// </summary>
        private Panel pnlPage;
        private PictureBox pbProvision;
        private XButton btnCancel;
        private XButton btnNext;
        private XButton btnPrevious;
        private Panel pnlContainer;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlPage = new System.Windows.Forms.Panel();
            this.btnCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnNext = new Zenmevio.Client.Pc.Controls.XButton();
            this.btnPrevious = new Zenmevio.Client.Pc.Controls.XButton();
            this.pbProvision = new System.Windows.Forms.PictureBox();
            this.pnlContainer = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pbProvision)).BeginInit();
            this.pnlContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlPage
            // 
            this.pnlPage.Location = new System.Drawing.Point(157, 5);
            this.pnlPage.Name = "pnlPage";
            this.pnlPage.Size = new System.Drawing.Size(382, 302);
            this.pnlPage.TabIndex = 0;
            // 
            // btnCancel
            // 
            this.btnCancel.AutoArrangementX = true;
            this.btnCancel.AutoSizeToImage = false;
            this.btnCancel.BackColor = System.Drawing.Color.Transparent;
            this.btnCancel.BackgroundImageDisable = null;
            this.btnCancel.BackgroundImageDown = null;
            this.btnCancel.BackgroundImageHover = null;
            this.btnCancel.ChangeSkin = true;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(472, 484);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消(&C)";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnNext
            // 
            this.btnNext.AutoArrangementX = true;
            this.btnNext.AutoSizeToImage = false;
            this.btnNext.BackColor = System.Drawing.Color.Transparent;
            this.btnNext.BackgroundImageDisable = null;
            this.btnNext.BackgroundImageDown = null;
            this.btnNext.BackgroundImageHover = null;
            this.btnNext.ChangeSkin = true;
            this.btnNext.Location = new System.Drawing.Point(391, 484);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(75, 25);
            this.btnNext.TabIndex = 3;
            this.btnNext.Text = "下一步(&N)";
            this.btnNext.UseVisualStyleBackColor = false;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnPrevious
            // 
            this.btnPrevious.AutoArrangementX = true;
            this.btnPrevious.AutoSizeToImage = false;
            this.btnPrevious.BackColor = System.Drawing.Color.Transparent;
            this.btnPrevious.BackgroundImageDisable = null;
            this.btnPrevious.BackgroundImageDown = null;
            this.btnPrevious.BackgroundImageHover = null;
            this.btnPrevious.ChangeSkin = true;
            this.btnPrevious.Location = new System.Drawing.Point(310, 484);
            this.btnPrevious.Name = "btnPrevious";
            this.btnPrevious.Size = new System.Drawing.Size(75, 25);
            this.btnPrevious.TabIndex = 2;
            this.btnPrevious.Text = "上一步(&P)";
            this.btnPrevious.UseVisualStyleBackColor = false;
            this.btnPrevious.Click += new System.EventHandler(this.btnPrevious_Click);
            // 
            // pbProvision
            // 
            this.pbProvision.Dock = System.Windows.Forms.DockStyle.Left;
            this.pbProvision.ErrorImage = null;
            this.pbProvision.InitialImage = null;
            this.pbProvision.Location = new System.Drawing.Point(0, 0);
            this.pbProvision.Name = "pbProvision";
            this.pbProvision.Size = new System.Drawing.Size(151, 316);
            this.pbProvision.TabIndex = 0;
            this.pbProvision.TabStop = false;
            // 
            // pnlContainer
            // 
            this.pnlContainer.BackColor = System.Drawing.Color.Transparent;
            this.pnlContainer.Controls.Add(this.pnlPage);
            this.pnlContainer.Controls.Add(this.pbProvision);
            this.pnlContainer.Location = new System.Drawing.Point(6, 132);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new System.Drawing.Size(546, 316);
            this.pnlContainer.TabIndex = 0;
            // 
            // ImportWizard
            // 
            this.AcceptButton = this.btnNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 516;
            this.BaseWidth = 557;
            this.ClientSize = new System.Drawing.Size(557, 516);
            this.ControlBox = false;
            this.Controls.Add(this.pnlContainer);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnPrevious);
            this.Controls.Add(this.btnNext);
            this.DisplayLocation = new System.Drawing.Point(18, -114);
            this.DisplaySize = new System.Drawing.Size(557, 516);
            this.MinimizeBox = false;
            this.Name = "ImportWizard";
            this.Padding = new System.Windows.Forms.Padding(6, 31, 19, 8);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "{0}注册向导";
            ((System.ComponentModel.ISupportInitialize)(this.pbProvision)).EndInit();
            this.pnlContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
