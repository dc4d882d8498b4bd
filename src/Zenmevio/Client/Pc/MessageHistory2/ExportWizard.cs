/*
 * Hosts the export wizard dialog, which shows one page control at a time in a panel and swaps it
 * as the stage changes. Next calls the page's GetValidData and MoveToNextStage. The page's
 * OnMoveNext event brings control back here, where the wizard reads the page's NextStage, builds
 * the matching page in LoadControl and sets the buttons from its properties; Previous reads
 * LastStage the same way. All pages share exportParam, which each writes as the user moves on.
 * Closing asks for confirmation unless CloseWizard forced it, and any change in the signed-in
 * user's status closes the wizard.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using WelreTia;

using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;

using Zenmevio.Client.Utils;
namespace Zenmevio.Client.Pc.MessageHistory2
{
    /// <summary>
    /// Export向导框
    /// </summary>
    public class ExportWizard : XIMDialog, IHandleUserStatusSelf
    {
        internal IList<Player> PlayerCollection;
        internal Configuration Config;
        internal IUnifiedMessageBox MsgBox;
        internal IFrameworkWindow frmWnd;


        /// <summary>
        /// The page currently shown. LoadControl replaces it on each stage change, and it is null
        /// until the first ShowWizard.
        /// </summary>
        private ExportControlBase _exportControl;

        private static ExportWizard _ew;
        /// <summary>
        /// Set by CloseWizard so that OnClosing skips the confirmation prompt; Instance clears it
        /// again.
        /// </summary>
        private static bool _forcedClose = false;
        /// <summary>
        /// Singleton pattern
        /// </summary>
        public static ExportWizard Instance(IFrameworkWindow wnd)
        {
            lock (lockObj)
            {
                // A disposed instance is replaced with a new one, which starts again at the
                // type-selection stage with new export parameters.
                if (_ew == null || _ew.IsDisposed)//线程安全的单例模式
                {
                    _ew = new ExportWizard(wnd);
                }
                _forcedClose = false;
                return _ew;
            }
        }

        private static object lockObj = new object();

        #region Designed Code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlPage;
        private System.Windows.Forms.PictureBox pbProvision;
        private XButton btnCancel;
        private XButton btnNext;
        private XButton btnPrevious;
        private System.Windows.Forms.Panel pnlContainer;
        #endregion
        //导出参数
        internal ExportParameter exportParam = new ExportParameter();
        //当前导出阶段
        internal IEStage _exportStage = IEStage.ExportSelectType;

        #region Constructors
        /// <summary>
        /// 构造函数
        /// </summary>
        private ExportWizard(IFrameworkWindow wnd)
        {
            InitializeComponent();
            // Init needs the framework window's current user to exist, because it reads that
            // user's configuration and subscribes to its status changes.
            Init(wnd);
            LoadResource();

        }
        #endregion
        #region 接口实现

        /// <summary>
        /// 实现IHandleUserStatusSelf结构方法是否由主窗体关闭
        /// 若是，所有打开的IM相关窗体都将关闭
        /// 这里返回True.因为重新登陆后就不能导出历史
        /// </summary>
        public bool Handled
        {
            get { return true; }
        }
        #endregion

        //初始化
        private void Init(IFrameworkWindow wnd)
        {
            frmWnd = wnd;
            MsgBox = wnd.UnifiedMessageBox;
            Config = wnd.AccountManager.CurrentUser.Configuration;
            // This subscription is removed again in DetachEventHandler during closing.
            frmWnd.AccountManager.CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
        }
        //展示提示信息
        private void ExportControl_OnTipMessageChanged(object sender, TipMessageEventArgs e)
        {
            // Null or empty tips are ignored, so a page can clear its tip without a box appearing.
            if (!string.IsNullOrEmpty(e.Tip))///当提示信息有内容时显示提示窗体
            {
                MsgBox.ShowInfo(this, e.Tip);
            }
        }
        //状态改变响应事件
        private void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            // Any status change closes the wizard; the Handled property tells the main window that
            // this dialog closes itself.
            this.Close();
        }
        //加载界面元素
        void LoadResource()
        {
            this.Text = "历史记录导出";
            pbProvision.Image = ZenmevioResources.GetImage("Images.provsion.png");
        }

        //加载控件，实质是创建不同的控件添加到页容器上
        private void LoadControl()
        {
            // Handlers are removed from the outgoing page so it stops driving the wizard once it
            // is taken off the panel. Delegate removal matches on target and method, so these new
            // delegate instances still remove the earlier ones.
            if (this._exportControl != null)///当控件存在时将控件的事件一一销毁
            {
                this._exportControl.DetachEventHandler();
                this._exportControl.OnMoveNext -= new EventHandler<HttpAppEventArgs>(ExportControl_OnMoveNext);
                this._exportControl.OnTipMessageChanged -= new EventHandler<TipMessageEventArgs>(this.ExportControl_OnTipMessageChanged);
            }
            switch (_exportStage)///根据当前导出阶段创建不同的导出控件
            {
                case IEStage.ExportSelectType:///导出类型选择页
                    this._exportControl = new ExportSelectType(this);
                    break;
                case IEStage.ExportSelectContext:///导出范围选择页
                    this._exportControl = new ExportSelectContext(this);
                    break;
                case IEStage.ExportSelectContact:///导出联系人选择页
                    this._exportControl = new ExportSelectContact(this);
                    break;
                case IEStage.ExportSelectFolder:///目录选择页
                    this._exportControl = new ExportSelectFolder(this);
                    break;
                case IEStage.ExportForm:///导出进度页
                    this._exportControl = new ExportSelect(this);
                    break;
                default:
                    // Unknown stages get the base class, a blank page whose Next click does
                    // nothing.
                    this._exportControl = new ExportControlBase(this);//空白页
                    break;
            }
            this.SuspendLayout();
            // The old page is removed before the new one is added and docked to fill the panel.
            pnlPage.Controls.Clear();
            pnlPage.Controls.Add(this._exportControl);///将控件放在页容器
            _exportControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ResumeLayout();
            // Events are hooked once the page is in place. SetButtonStatus runs last so the
            // buttons match the new page's properties.
            this._exportControl.OnMoveNext += new EventHandler<HttpAppEventArgs>(ExportControl_OnMoveNext);
            this._exportControl.OnTipMessageChanged += new EventHandler<TipMessageEventArgs>(this.ExportControl_OnTipMessageChanged);
            SetButtonStatus(this._exportControl);//设置控件属性状态
        }

        //移到下阶段响应事件
        private void ExportControl_OnMoveNext(object sender, HttpAppEventArgs e)
        {
            // Example: on the type page with the database option chosen, Next writes Type and
            // fires the event. With no error, GetNextStage reads NextStage, which sets Context to
            // All and returns the folder stage for LoadControl.
            if (string.IsNullOrEmpty(e.ErrorMessage))//判断是否存在错误，如果错误的话根据实际情况进行判断
            {
                GetNextStage();
            }
            else
            {
                MsgBox.ShowError(this, e.ErrorMessage);
            }
        }

        /// <summary>
        /// 设置按钮状态
        /// </summary>
        /// <param name="control">Export控件</param>
        internal void SetButtonStatus(ExportControlBase control)
        {
            this.btnPrevious.Enabled = control.CanMovePrivious;//根据控件对各种按钮状态进行设置
            this.btnNext.Enabled = control.CanMoveNext;
            this.btnCancel.Enabled = control.CanCancel;
            this.btnNext.Text = control.NextStepText;
            // When the page cannot be cancelled, Escape is mapped to Next rather than Cancel.
            // ControlBox is turned on for cancellable pages and is not turned back off here.
            if (!control.CanCancel)
            {
                this.CancelButton = btnNext;
            }
            else
            {
                this.CancelButton = btnCancel;
                this.ControlBox = true;
            }
        }

        #region Wizard
        /// <summary>
        /// 重写关闭方法，关闭向导
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (this._exportControl != null)
            {
                // With a non-empty confirmation message, the page is suspended around the prompt
                // and resumed in the finally block, whether the user confirms or declines.
                if (this._exportControl.CancelConfirmMsg.Length > 0)///判断控件是否可取消
                {
                    this._exportControl.Suspend();
                    try
                    {
                        if (!_forcedClose)
                        {
                            ///弹出取消窗口
                            DialogResult result = MsgBox.Show(this, this._exportControl.CancelConfirmMsg,
                                String.Empty, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);

                            if (result != DialogResult.OK)
                            {
                                // Declining cancels the close and returns before base.OnClosing,
                                // so _ew stays set and the same instance keeps running.
                                e.Cancel = true;
                                return;
                            }
                        }
                        this._exportControl.Cancel();///关闭窗口
                        this._exportControl.DetachEventHandler();
                        this.DetachEventHandler();
                    }
                    finally
                    {
                        this._exportControl.Resume();
                    }
                }
                else///否则直接解除事件
                {
                    this._exportControl.DetachEventHandler();
                    this.DetachEventHandler();
                }
            }
            base.OnClosing(e);
            // Clearing _ew makes the next Instance call build a new wizard.
            _ew = null;
        }

        //点击上一步
        private void btnPrevious_Click(object sender, EventArgs e)
        {
            GetPreStage();
        }
        //获取上个阶段
        internal void GetPreStage()
        {
            this._exportStage = this._exportControl.LastStage;
            LoadControl();
        }
        //点击下一步
        private void btnNext_Click(object sender, EventArgs e)
        {
            // Next advances only when the page's validation returns true; GetValidData also stores
            // the page's choices.
            if (this._exportControl.GetValidData())
            {
                this._exportControl.MoveToNextStage();
            }
        }

        //获取下一阶段并且加载更新控件
        private void GetNextStage()
        {
            this._exportStage = this._exportControl.NextStage;
            LoadControl();
        }

        //点击取消
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (_exportControl.CanCancel)
            {
                this.Close();
            }
        }


        //取消事件借口
        private void DetachEventHandler()
        {
            // Unsubscribes from the user status event so a closed wizard is no longer called on
            // status changes.
            frmWnd.AccountManager.CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
            this._exportControl.DetachEventHandler();
        }

        //使能下一步
        internal void EnableNextStep(bool enable)
        {
            // Lets a page switch Next on or off after SetButtonStatus has run.
            this.btnNext.Enabled = enable;
        }

        /// <summary>
        /// 展示窗体
        /// </summary>
        /// <param name="owner">父窗体</param>
        public void ShowWizard(Form owner)
        {
            // The current page is rebuilt when the stage's numeric value is 4 or less, or when no
            // page exists yet; otherwise the existing page is shown as it is.
            if ((int)this._exportStage <= 4 || this._exportControl == null)
            {
                LoadControl();
            }
            ControlHelper.ShowFormCenterOnParent(this, owner);
        }

        /// <summary>
        /// 关闭窗体
        /// </summary>
        public static void CloseWizard()
        {
            try
            {
                if (_ew != null && !_ew.IsDisposed)
                {
                    // With this flag set, OnClosing skips the prompt but still cancels the page
                    // and detaches its handlers.
                    _forcedClose = true;
                    _ew.Close();
                }
                // _ew is cleared even when the wizard was already disposed, and any exception
                // thrown while closing is swallowed.
                _ew = null;
            }
            catch
            {
            }
        }
        #endregion

        #region 重写方法
        /// <summary>
        /// 重写方法 释放资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region designed Code
        /// <summary>
        /// 窗体初始化
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlPage = new System.Windows.Forms.Panel();
            this.btnCancel = new XButton();
            this.btnNext = new XButton();
            this.btnPrevious = new XButton();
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
            // ExportWizard
            // 
            this.AcceptButton = this.btnNext;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 516;
            this.BaseWidth = 556;
            this.ClientSize = new System.Drawing.Size(556, 516);
            this.ControlBox = false;
            this.Controls.Add(this.pnlContainer);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnPrevious);
            this.Controls.Add(this.btnNext);
            this.DisplayLocation = new System.Drawing.Point(18, -114);
            this.DisplaySize = new System.Drawing.Size(556, 516);
            this.MinimizeBox = false;
            this.Name = "ExportWizard";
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
