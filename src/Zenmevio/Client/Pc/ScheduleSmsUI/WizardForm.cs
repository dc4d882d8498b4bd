/*
 * Runs a four-step wizard for creating one scheduled SMS. Each step control collects part of the
 * message: receivers, content, send time and what to do after sending. On Next, the current step
 * writes its values into the form's shared fields by reference. Before a step is shown, those
 * fields are pushed back into it. The last step's Next sends the request asynchronously, and
 * success or error handlers decide whether to reset the wizard, open the schedule manager or
 * close. The form also closes itself as soon as the current user goes offline.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.Properties;
using Zenmevio.Client.Utils;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc.ScheduleSmsUI
{
    public class WizardForm : XIMDialog
    {
        private IFrameworkWindow _framework;
        /// <summary>
        /// Navigation indexes this list by each step's StepNum, so every control's StepNum must
        /// equal its position here.
        /// </summary>
        private List<StepControlBase> _stepControls; //向导控制的所有步骤控件
        private List<Contact> _smsReceivers;  //短信接收人
        private string _smsContent;
        private DateTime _smsSendTime;
        /// <summary>
        /// Chosen by the steps: 0 resets the wizard for another message, 1 opens the manager and
        /// closes, and 2 or any other value just closes.
        /// </summary>
        private int _afterSend = 0;

        private IContainer components = null;
        private Panel _pMain;
        private XButton _xbtnPre;
        private XButton _xbtnNext;
        private XButton _xbtnCancel;
        private Panel _pContainer;
        private PictureBox _picStepInfo;
        private XButton _xbtnManager;

        public WizardForm(IFrameworkWindow framework):this(framework, null)
        {
        }
        public WizardForm(IFrameworkWindow framework, List<Contact> receivers)
        {
            InitializeComponent();
            // Moves the container to the front of the z-order so it is drawn above the buttons it
            // overlaps.
            Controls.SetChildIndex(_pContainer, 0);
            _framework = framework;
            _stepControls = new List<StepControlBase>();
            // Only Step0 gets the preselected receivers; _smsReceivers starts empty and fills when
            // Step0's GetData runs on Next.
            _stepControls.Add(new Step0(_framework, receivers));
            _stepControls.Add(new Step1(_framework));
            _stepControls.Add(new Step2(_framework));
            _stepControls.Add(new Step3(_framework));
            foreach (var s in _stepControls)
            {
                s.StepStatusChanged += _stepControl_StepStatusChanged;
            }
            _pMain.Controls.Add(_stepControls[0]);
            _stepControls[0].Dock = DockStyle.Fill;
            // Sets the initial Next/Prev state from step 0, since no StepStatusChanged event has
            // fired yet.
            EnableChanged(_stepControls[0]);
            _smsReceivers = new List<Contact>();
            _smsContent = string.Empty;
            _smsSendTime = DateTime.Now;
            _afterSend = 0;
            // Detached in OnFormClosed; without that, the user object would keep calling into a
            // closed form.
            CurrentUser.StatusChanged += CurrentUser_StatusChanged;

            //增加拉取定时短信本地列表操作
            getSmsData();
        }
        protected override void OnLoad(EventArgs e)
        {
            // Overrides any AcceptButton set by EnableChanged in the constructor, so Enter maps to
            // Cancel until a step status change reassigns it.
            AcceptButton = _xbtnCancel;
            CheckSMSLimit();
            base.OnLoad(e);
        }

        /// <summary>
        /// Refreshes the local schedule list from its current version, and only after that succeeds
        /// requests the batch data; failures are not handled here.
        /// </summary>
        void getSmsData()
        {
            var op = new AsyncBizOperation();
            CurrentUser.ScheduleSmsMgr.AsyncGetScheduleSmsList(CurrentUser.ScheduleSmsMgr.ScheduleSmsList.Version, null, op);
            op.Successed += (a, c) =>
            {
                var op2 = new AsyncBizOperation();
                CurrentUser.ScheduleSmsMgr.AsyncGetScheduleSmsBatch(op2);
            };
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Unhooks and disposes each step, including those not currently in _pMain, which the
            // panel would not dispose. The list is nulled so a second close skips this block.
            if (_stepControls != null)
            {
                foreach (var s in _stepControls)
                {
                    s.StepStatusChanged -= _stepControl_StepStatusChanged;
                    s.Dispose();
                }
                _stepControls.Clear();
                _stepControls = null;
            }

            CurrentUser.StatusChanged -= CurrentUser_StatusChanged;
            base.OnFormClosed(e);
        }

        private User CurrentUser
        {
            get { return _framework.AccountManager.CurrentUser; }
        }
        private StepControlBase CurrentScheduleSMSStepControl
        {
            get { return _pMain.Controls[0] as StepControlBase; }
        }

        /// <summary>
        /// Going back does not call GetData, so edits made on the current step are not saved into
        /// the shared fields.
        /// </summary>
        private void _xbtnPre_Click(object sender, EventArgs e)
        {
            try
            {
                if (CurrentScheduleSMSStepControl == null) return;
                if (CurrentScheduleSMSStepControl.StepNum >= 1)
                {
                    ChangeToStep(CurrentScheduleSMSStepControl.StepNum - 1);
                }
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }
        private void _xbtnNext_Click(object sender, EventArgs e)
        {
            try
            {
                if (CurrentScheduleSMSStepControl == null) return;
                // GetData fills the shared fields from the current step by ref; a false return
                // keeps the wizard on this step. For example, with 4 steps, Next on StepNum 3
                // calls FinishSend instead of advancing.
                if(CurrentScheduleSMSStepControl.GetData(ref _smsReceivers, ref _smsContent, ref _smsSendTime, ref _afterSend))
                { 
                    if (CurrentScheduleSMSStepControl.StepNum < _stepControls.Count - 1)
                    {
                        ChangeToStep(CurrentScheduleSMSStepControl.StepNum + 1);
                    }
                    else
                    {
                        FinishSend();
                    }
                }
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }

        private void _stepControl_StepStatusChanged(object sender, EventArgs e)
        {
            try
            {
                EnableChanged(sender as StepControlBase);
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }
        private void _xbtnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
        private void _xbtnManager_Click(object sender, EventArgs e)
        {
            try
            {
                _framework.ConversationManager.ShowScheduleSmsForm(this);
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }

        /// <summary>
        /// Out-of-range targets are ignored. The target step is refreshed with the shared data
        /// before it replaces the panel's only child. The image and buttons are then updated from
        /// the newly shown control.
        /// </summary>
        private void ChangeToStep(int stepNum)
        {
            if (stepNum < 0 || stepNum >= _stepControls.Count) return;
            if (stepNum == _stepControls.Count - 1) //发送
            {
                _xbtnNext.Text = "发送";
            }
            else
            {
                _xbtnNext.Text = "下一步";
            }
            StepControlBase ctrl = _stepControls[stepNum];
            if (ctrl == null) return;
            ctrl.UpdateControl(_smsReceivers, _smsContent, _smsSendTime, _afterSend);
            _pMain.SuspendLayout();
            _pMain.Controls.Clear();
            _pMain.Controls.Add(ctrl);
            ctrl.Dock = DockStyle.Fill;
            _pMain.ResumeLayout();
            ChangeStepImage(CurrentScheduleSMSStepControl);
            EnableChanged(CurrentScheduleSMSStepControl);
        }
        /// <summary>
        /// Enter activates the AcceptButton, so while Next is disabled Enter falls to Cancel and
        /// closes the wizard. Prev is hidden rather than disabled.
        /// </summary>
        private void EnableChanged(StepControlBase currentScheduleSMSStepControl)
        {
            if (currentScheduleSMSStepControl == null) return;

            _xbtnNext.Enabled = currentScheduleSMSStepControl.EnableNext;
            if (_xbtnNext.Enabled)
            {
                AcceptButton = _xbtnNext;
            }
            else
            {
                AcceptButton = _xbtnCancel;
            }

            _xbtnPre.Visible = currentScheduleSMSStepControl.EnablePrev;
        }
        private void ChangeStepImage(StepControlBase currentScheduleSMSStepControl)
        {
            // StepNum values outside 0–3 leave the current image unchanged.
            switch (currentScheduleSMSStepControl.StepNum)
            {
                case 0:
                    _picStepInfo.Image = Resources.SMSStep0;
                    break;
                case 1:
                    _picStepInfo.Image = Resources.SMSStep1;
                    break;
                case 2:
                    _picStepInfo.Image = Resources.SMSStep2;
                    break;
                case 3:
                    _picStepInfo.Image = Resources.SMSStep3;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Resets receivers and content in the form and in every step; the send time and _afterSend
        /// keep their last values.
        /// </summary>
        private void Clear()
        {
            _smsReceivers.Clear();
            _smsContent = string.Empty;
            foreach (var wizardStep in _stepControls)
            {
                wizardStep.Clear();
            }
        }
        private void FinishSend()
        {
            try
            {
                // Returns silently without content or receivers, leaving Next enabled.
                if (string.IsNullOrEmpty(_smsContent) || _smsReceivers == null || _smsReceivers.Count <= 0) return;

                // Send times one year or more past server time are rejected locally with a warning
                // instead of being sent.
                if (_smsSendTime >= User.ServerTime.AddYears(1))
                {
                    var warning = new WarningForm(WarningForm.WarningType.SMSTimeOut);
                    var result = ControlHelper.ShowDialogCenterOnParent(warning, this);
                    DoAfterWarning(result);
                    return;
                }

                // Next stays disabled while the request is pending; the success handler and the OK
                // path of DoAfterWarning re-enable it.
                _xbtnNext.Enabled = false;
                var receiverList = new IicUri[_smsReceivers.Count];
                for (var i = 0; i < _smsReceivers.Count; i++)
                {
                    receiverList[i] = _smsReceivers[i].Uri;
                }

                var op = new AsyncBizOperation();
                // The handlers are attached after the call is started, relying on completion being
                // reported later.
                CurrentUser.ScheduleSmsMgr.AsyncSetScheduleSms(_smsSendTime, _smsContent,false, receiverList, op);  //单条发送(此处imsession设置为false)
                op.Successed += _opSender_Successed;
                op.ZenmevioError += _opSender_ZenmevioError;
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
                RecordErrorToSoldetia("", "发送定时短信出错");
            }
        }
        private void _opSender_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            // The summary is logged before the dialog, so it is recorded even if showing the
            // warning throws.
            RecordErrorToSoldetia("", e.Summary);
            try
            {
                Form warning;
                // The warning type is chosen by matching the error summary exactly against
                // resource strings; any other text gives the generic send-failure warning.
                if (e.Summary == Resource.StringTable.SchduleSms.SetSms.Err_sms_send_time)
                {
                    warning = new WarningForm(WarningForm.WarningType.SMSTimeConflict);
                }
                else if (e.Summary == Resource.StringTable.SchduleSms.SetSms.Err_sms_daily_limit)
                {
                    warning = new WarningForm(WarningForm.WarningType.SMSDailyLimit); 
                }
                else
                {
                    warning = new WarningForm(WarningForm.WarningType.SMSSendFail);
                }
                var result = ControlHelper.ShowDialogCenterOnParent(warning, this);
                DoAfterWarning(result);
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }
        private void _opSender_Successed(object sender, EventArgs e)
        {
            try
            {
                // On success, Next is re-enabled, and _afterSend then decides whether to reset the
                // wizard or close it.
                _xbtnNext.Enabled = true;
                switch (_afterSend)
                { 
                    case 0: //不打开管理器, 清理界面
                        Clear();
                        // Returns to step 0 with cleared data and rechecks the quota for the next
                        // message.
                        ChangeToStep(0);
                        CheckSMSLimit();
                        break;
                    case 1: //打开管理器
                        _framework.ConversationManager.ShowScheduleSmsForm(this);
                        Close();
                        break;
                    case 2://发送后退出向导
                        Close();
                        break;
                    default:
                        Close();
                        break;
                }
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }

        /// <summary>
        /// Any error from the quota query is shown as the count-limit warning, whatever its
        /// summary.
        /// </summary>
        private void _op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            try
            {
                var warning = new WarningForm(WarningForm.WarningType.SMSCountLimit);
                var result = ControlHelper.ShowDialogCenterOnParent(warning, this);
                DoAfterWarning(result);
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }
        /// <summary>
        /// Shared by every warning dialog: OK opens the manager and keeps the wizard usable, and
        /// Ignore opens it and closes. Retry returns to the second-to-last step, which is step 2
        /// with four steps. Cancel and any other result close the wizard.
        /// </summary>
        private void DoAfterWarning(DialogResult result)
        {
            switch (result)
            {
                case DialogResult.OK:         //确定后, 打开定时短信管理器
                    _framework.ConversationManager.ShowScheduleSmsForm(this);
                    _xbtnNext.Enabled = true;
                    break;
                case DialogResult.Ignore:      //确定后, 且关闭向导
                    _framework.ConversationManager.ShowScheduleSmsForm(this);
                    Close();
                    break;
                case DialogResult.Retry:       //继续编辑
                    ChangeToStep(_stepControls.Count - 2);
                    break;
                case DialogResult.Cancel:      //关闭向导
                    Close();
                    break;
                default:
                    Close();
                    break;
            }
        }

        private void CheckSMSLimit()
        {
            // When this setting is true the quota query is skipped; otherwise only its error path
            // is handled, and success does nothing.
            if (FuncLimitedSetting.QueryScheduleSmsQuotaLimited)
            {
                return;
            }
            var op = new AsyncBizOperation();
            CurrentUser.ScheduleSmsMgr.AsyncQueryScheduleSmsQuota(op);
            op.ZenmevioError += _op_ZenmevioError;
        }

        private void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            try
            {
                // Any status other than Online closes the wizard, including transitional states.
                if (e.NewStatus != UserAccountStatus.Online)
                {
                    Close();
                }
            }
            catch (Exception exp)
            {
                ClientLogger.WriteException(exp);
            }
        }
        private void RecordErrorToSoldetia(string code, string summary)
        {
            // Builds one element whose attributes hold server time, the code, the literal
            // "exception" and the summary, in that order.
            var record = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                        User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), code, "exception", summary);
            _framework.AccountManager.CurrentUser.SoldetiaManager.Record(record);
        }

        /// <summary>
        /// Disposes designer components only when disposing; the step controls are already disposed
        /// in OnFormClosed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Inside _pContainer, _picStepInfo docks to the top and _pMain to the bottom, so the step
        /// image sits above the step control. The form's bottom padding of 43 reserves room for the
        /// button row at y 360. CancelButton makes Escape close the wizard.
        /// </summary>
        private void InitializeComponent()
        {
            this._pMain = new Panel();
            this._xbtnPre = new XButton();
            this._xbtnNext = new XButton();
            this._xbtnCancel = new XButton();
            this._pContainer = new Panel();
            this._picStepInfo = new PictureBox();
            this._xbtnManager = new XButton();
            this._pContainer.SuspendLayout();
            ((ISupportInitialize)(this._picStepInfo)).BeginInit();
            this.SuspendLayout();
            // 
            // _pMain
            // 
            this._pMain.Dock = DockStyle.Bottom;
            this._pMain.Location = new Point(0, 69);
            this._pMain.Name = "_pMain";
            this._pMain.Size = new Size(535, 267);
            this._pMain.TabIndex = 3;
            // 
            // _xbtnPre
            // 
            this._xbtnPre.AutoArrangementX = true;
            this._xbtnPre.AutoSizeToImage = false;
            this._xbtnPre.BackColor = Color.Transparent;
            this._xbtnPre.BackgroundImageDisable = null;
            this._xbtnPre.BackgroundImageDown = null;
            this._xbtnPre.BackgroundImageHover = null;
            this._xbtnPre.ChangeSkin = true;
            this._xbtnPre.Location = new Point(305, 360);
            this._xbtnPre.Name = "_xbtnPre";
            this._xbtnPre.Size = new Size(75, 23);
            this._xbtnPre.TabIndex = 1;
            this._xbtnPre.Text = "上一步";
            this._xbtnPre.UseVisualStyleBackColor = false;
            this._xbtnPre.Click += new EventHandler(this._xbtnPre_Click);
            // 
            // _xbtnNext
            // 
            this._xbtnNext.AutoArrangementX = true;
            this._xbtnNext.AutoSizeToImage = false;
            this._xbtnNext.BackColor = Color.Transparent;
            this._xbtnNext.BackgroundImageDisable = null;
            this._xbtnNext.BackgroundImageDown = null;
            this._xbtnNext.BackgroundImageHover = null;
            this._xbtnNext.ChangeSkin = true;
            this._xbtnNext.Location = new Point(386, 360);
            this._xbtnNext.Name = "_xbtnNext";
            this._xbtnNext.Size = new Size(75, 23);
            this._xbtnNext.TabIndex = 0;
            this._xbtnNext.Text = "下一步";
            this._xbtnNext.UseVisualStyleBackColor = false;
            this._xbtnNext.Click += new EventHandler(this._xbtnNext_Click);
            // 
            // _xbtnCancel
            // 
            this._xbtnCancel.AutoArrangementX = true;
            this._xbtnCancel.AutoSizeToImage = false;
            this._xbtnCancel.BackColor = Color.Transparent;
            this._xbtnCancel.BackgroundImageDisable = null;
            this._xbtnCancel.BackgroundImageDown = null;
            this._xbtnCancel.BackgroundImageHover = null;
            this._xbtnCancel.ChangeSkin = true;
            this._xbtnCancel.DialogResult = DialogResult.Cancel;
            this._xbtnCancel.Location = new Point(467, 360);
            this._xbtnCancel.Name = "_xbtnCancel";
            this._xbtnCancel.Size = new Size(75, 23);
            this._xbtnCancel.TabIndex = 2;
            this._xbtnCancel.Text = "取消";
            this._xbtnCancel.UseVisualStyleBackColor = false;
            this._xbtnCancel.Click += new EventHandler(this._xbtnCancel_Click);
            // 
            // _pContainer
            // 
            this._pContainer.BackColor = Color.Transparent;
            this._pContainer.Controls.Add(this._picStepInfo);
            this._pContainer.Controls.Add(this._pMain);
            this._pContainer.Location = new Point(7, 12);
            this._pContainer.Name = "_pContainer";
            this._pContainer.Size = new Size(535, 336);
            this._pContainer.TabIndex = 0;
            // 
            // _picStepInfo
            // 
            this._picStepInfo.Dock = DockStyle.Top;
            this._picStepInfo.Image = Resources.SMSStep0;
            this._picStepInfo.Location = new Point(0, 0);
            this._picStepInfo.Margin = new Padding(0);
            this._picStepInfo.Name = "_picStepInfo";
            this._picStepInfo.Padding = new Padding(3);
            this._picStepInfo.Size = new Size(535, 67);
            this._picStepInfo.TabIndex = 1;
            this._picStepInfo.TabStop = false;
            // 
            // _xbtnManager
            // 
            this._xbtnManager.Anchor = AnchorStyles.Top;
            this._xbtnManager.AutoArrangementX = true;
            this._xbtnManager.AutoSizeToImage = false;
            this._xbtnManager.BackColor = Color.Transparent;
            this._xbtnManager.BackgroundImageDisable = null;
            this._xbtnManager.BackgroundImageDown = null;
            this._xbtnManager.BackgroundImageHover = null;
            this._xbtnManager.ChangeSkin = true;
            this._xbtnManager.Location = new Point(20, 360);
            this._xbtnManager.Name = "_xbtnManager";
            this._xbtnManager.Size = new Size(110, 23);
            this._xbtnManager.TabIndex = 3;
            this._xbtnManager.Text = "定时短信管理器";
            this._xbtnManager.UseVisualStyleBackColor = false;
            this._xbtnManager.Click += new EventHandler(this._xbtnManager_Click);
            // 
            // WizardForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BaseHeight = 414;
            this.BaseWidth = 569;
            this.CancelButton = this._xbtnCancel;
            this.ClientSize = new Size(569, 414);
            this.Controls.Add(this._xbtnManager);
            this.Controls.Add(this._pContainer);
            this.Controls.Add(this._xbtnCancel);
            this.Controls.Add(this._xbtnNext);
            this.Controls.Add(this._xbtnPre);
            this.DisplayLocation = new Point(15, 15);
            this.DisplaySize = new Size(569, 414);
            this.Name = "WizardForm";
            this.Padding = new Padding(4, 0, 4, 43);
            this.Text = "定时短信";
            this._pContainer.ResumeLayout(false);
            ((ISupportInitialize)(this._picStepInfo)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
