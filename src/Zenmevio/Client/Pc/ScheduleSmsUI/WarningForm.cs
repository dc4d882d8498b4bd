/*
 * Shows a modal warning about a scheduled text message and turns the user's follow-up choice into
 * a DialogResult. The constructor takes one WarningType and sets the message text. It also chooses
 * which follow-up controls are visible: a checkbox, a pair of radio buttons, or nothing. It sizes
 * the content panel to fit those controls. Closing the form through OK or any other route runs
 * OnClosed, which reads the visible controls to pick the result the caller receives.
 */
namespace Zenmevio.Client.Pc.ScheduleSmsUI
{
    #region Using Directives

    using System;
    using System.Drawing;
    using System.Windows.Forms;

    using Zenmevio.Client.Pc.BizControls;
    using Zenmevio.Client.Pc.Controls;
    using Zenmevio.Client.Resource;
    using Zenmevio.Client.Utils;

    #endregion

    public class WarningForm : XIMDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Panel的Form
        /// </summary>
        private Panel _pMain;

        /// <summary>
        /// 进入定时短信管理器
        /// </summary>
        private RadioButton _rbManager;

        /// <summary>
        /// 确定按钮
        /// </summary>
        private XButton _xbtnOK;

        /// <summary>
        /// 提示框图标
        /// </summary>
        private PictureBox _picIcon;

        /// <summary>
        /// 提示内容
        /// </summary>
        private XLabel _xlblInfo;

        /// <summary>
        /// 重新设置发送时间
        /// </summary>
        private RadioButton _rbReset;

        /// <summary>
        /// 进入定时短信管理器
        /// </summary>
        private CheckBox _cbManager;

        /// <summary>
        /// 报警信息
        /// </summary>
        public enum WarningType
        {
            /// <summary>
            /// 您目前未发送的定时短信已达上限
            /// </summary>
            SMSCountLimit,

            /// <summary>
            /// 在这一时间，已经设有定时短信。
            /// </summary>
            SMSTimeConflict,

            /// <summary>
            /// 定时短信发送失败。
            /// </summary>
            SMSSendFail,

            /// <summary>
            /// 今日您发起定时短信数量已达上限
            /// </summary>
            SMSDailyLimit,

            /// <summary>
            /// 设置时间不在规定时间
            /// </summary>
            SMSTimeOut
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WarningForm"/> class.
        /// </summary>
        /// <param name="type">报警信息类型</param>
        public WarningForm(WarningType type)
        {
            this.InitializeComponent();

            // Child index 0 is the front of the WinForms z-order, so the panel is drawn above the
            // other controls on the dialog, such as the OK button.
            this.Controls.SetChildIndex(this._pMain, 0);

            // No default branch, so an undefined enum value keeps the designer state: placeholder
            // label text, all three option controls visible and a panel height of 150.
            switch (type)
            {
                // Checkbox cases start checked, so a plain OK yields Ignore unless the user clears
                // the box.
                case WarningType.SMSCountLimit:
                    this._xlblInfo.Text = "由于您目前未发送的定时短信已达上限，不能新建定时短信。";
                    this._rbManager.Visible = false;
                    this._rbReset.Visible = false;
                    this._cbManager.Visible = true;
                    this._cbManager.Checked = true;
                    // The checkbox sits at y 95 with height 17, giving a bottom of 112; 125 leaves
                    // a small margin below it.
                    this._pMain.Height = 125;
                    break;
                // Both radio buttons share the panel, so checking one unchecks the other; Reset is
                // preselected, so a plain OK yields Retry.
                case WarningType.SMSTimeConflict:
                    this._xlblInfo.Text = "您在这一时间，已经设有定时短信。";
                    this._cbManager.Visible = false;
                    this._rbManager.Visible = true;
                    this._rbReset.Visible = true;
                    this._rbReset.Checked = true;
                    // The lower radio button sits at y 122 with height 17, giving a bottom of 139,
                    // which 156 clears.
                    this._pMain.Height = 156;
                    break;
                case WarningType.SMSTimeOut:
                    this._xlblInfo.Text = "您设置的定时短信不在规定时间范围之内。";
                    this._cbManager.Visible = false;
                    this._rbManager.Visible = true;
                    this._rbReset.Visible = true;
                    this._rbReset.Checked = true;
                    this._pMain.Height = 156;
                    break;
                // With no option visible, OnClosed falls through to Cancel; 100 covers the label's
                // bottom at 17 + 64 = 81.
                case WarningType.SMSSendFail:
                    this._xlblInfo.Text = "定时短信发送失败，点击“确定”按钮，退出发送向导。";
                    this._cbManager.Visible = false;
                    this._rbReset.Visible = false;
                    this._rbManager.Visible = false;
                    this._pMain.Height = 100;
                    break;
                case WarningType.SMSDailyLimit:
                    this._xlblInfo.Text = "对不起，今日您发起定时短信数量已达上限，请明天再发。";
                    this._rbManager.Visible = false;
                    this._rbReset.Visible = false;
                    this._cbManager.Visible = true;
                    this._cbManager.Checked = true;
                    this._pMain.Height = 125;
                    break;
            }

            // A failure to load the icon is logged and the dialog still opens without an image.
            try
            {
                this._picIcon.Image = ZenmevioIcons.InfoImage;
            }
            catch (Exception e)
            {
                ClientLogger.WriteException(e);
            }
        }
        
        /// <summary>
        /// _xbtnOK按钮事件
        /// </summary>
        /// <param name="sender">sender对象</param>
        /// <param name="e">e对象</param>
        private void _xbtnOK_Click(object sender, EventArgs e)
        {
            // Closing runs OnClosed, which sets the result from the current choice.
            this.Close();
        }

        #region overrides

        /// <summary>
        /// 覆盖OnClosed事件
        /// </summary>
        /// <param name="e">Eventargs类型对象</param>
        protected override void OnClosed(EventArgs e)
        {
            // The checks run in a fixed order and each one tests Visible first, so a hidden
            // control never decides the result. For example, SMSTimeConflict with the manager
            // radio button chosen gives OK.
            if (this._rbManager.Visible && this._rbManager.Checked)
            {
                this.DialogResult = DialogResult.OK;
            }
            else if (this._rbReset.Visible && this._rbReset.Checked)
            {
                this.DialogResult = DialogResult.Retry;
            }
            else if (this._cbManager.Visible && this._cbManager.Checked)
            {
                // If the user clears the checkbox, no branch matches and the result is Cancel.
                this.DialogResult = DialogResult.Ignore;
            }
            else
            {
                this.DialogResult = DialogResult.Cancel;
            }

            // The result is assigned before the base handler runs, so the Closed event already
            // sees it.
            base.OnClosed(e);
        }

        #endregion OnClosed

        #region 协助方法

        /// <summary>
        /// 计算窗体大小
        /// </summary>
        private void CalcuteSize()
        {
            int bottom = this._xlblInfo.Bottom;
            if (this._cbManager.Visible || this._rbReset.Visible)
            {
                bottom = this._rbReset.Bottom;
            }

            if (this._rbManager.Visible)
            {
                bottom = this._rbManager.Bottom;
            }

            this._pMain.Height = bottom + 9;
        }
        #endregion 协助方法

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container exists only when designer-added components need it, so it
            // can be null here.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._pMain = new System.Windows.Forms.Panel();
            this._xlblInfo = new Zenmevio.Client.Pc.Controls.XLabel();
            this._rbManager = new System.Windows.Forms.RadioButton();
            this._picIcon = new System.Windows.Forms.PictureBox();
            this._rbReset = new System.Windows.Forms.RadioButton();
            this._cbManager = new System.Windows.Forms.CheckBox();
            this._xbtnOK = new Zenmevio.Client.Pc.Controls.XButton();
            this._pMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._picIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // _pMain
            // 
            this._pMain.BackColor = System.Drawing.Color.Transparent;
            this._pMain.Controls.Add(this._xlblInfo);
            this._pMain.Controls.Add(this._rbManager);
            this._pMain.Controls.Add(this._picIcon);
            this._pMain.Controls.Add(this._rbReset);
            this._pMain.Controls.Add(this._cbManager);
            this._pMain.Location = new System.Drawing.Point(18, 15);
            this._pMain.Name = "_pMain";
            this._pMain.Size = new System.Drawing.Size(367, 150);
            this._pMain.TabIndex = 1;
            this._pMain.TabStop = true;
            // 
            // _xlblInfo
            // 
            this._xlblInfo.BackColor = System.Drawing.Color.Transparent;
            this._xlblInfo.BorderColor = System.Drawing.Color.Empty;
            this._xlblInfo.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this._xlblInfo.Location = new System.Drawing.Point(92, 17);
            this._xlblInfo.Name = "_xlblInfo";
            this._xlblInfo.Size = new System.Drawing.Size(257, 64);
            this._xlblInfo.TabIndex = 5;
            this._xlblInfo.Text = "提示信息";
            this._xlblInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _rbManager
            // 
            this._rbManager.AutoSize = true;
            this._rbManager.Location = new System.Drawing.Point(92, 122);
            this._rbManager.Name = "_rbManager";
            this._rbManager.Size = new System.Drawing.Size(133, 17);
            this._rbManager.TabIndex = 3;
            this._rbManager.TabStop = true;
            this._rbManager.Text = "进入定时短信管理器";
            this._rbManager.UseVisualStyleBackColor = true;
            // 
            // _picIcon
            // 
            this._picIcon.BackColor = System.Drawing.Color.Transparent;
            this._picIcon.Location = new System.Drawing.Point(18, 17);
            this._picIcon.Name = "_picIcon";
            this._picIcon.Size = new System.Drawing.Size(64, 64);
            this._picIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this._picIcon.TabIndex = 4;
            this._picIcon.TabStop = false;
            // 
            // _rbReset
            // 
            this._rbReset.AutoSize = true;
            this._rbReset.Location = new System.Drawing.Point(91, 94);
            this._rbReset.Name = "_rbReset";
            this._rbReset.Size = new System.Drawing.Size(121, 17);
            this._rbReset.TabIndex = 2;
            this._rbReset.TabStop = true;
            this._rbReset.Text = "重新设置发送时间";
            this._rbReset.UseVisualStyleBackColor = true;
            // 
            // _cbManager
            // 
            this._cbManager.AutoSize = true;
            this._cbManager.Location = new System.Drawing.Point(91, 95);
            this._cbManager.Name = "_cbManager";
            this._cbManager.Size = new System.Drawing.Size(134, 17);
            this._cbManager.TabIndex = 4;
            this._cbManager.Text = "进入定时短信管理器";
            this._cbManager.UseVisualStyleBackColor = true;
            // 
            // _xbtnOK
            // 
            this._xbtnOK.AutoArrangementX = true;
            this._xbtnOK.AutoSizeToImage = false;
            this._xbtnOK.BackColor = System.Drawing.Color.Transparent;
            this._xbtnOK.BackgroundImageDisable = null;
            this._xbtnOK.BackgroundImageDown = null;
            this._xbtnOK.BackgroundImageHover = null;
            this._xbtnOK.ChangeSkin = true;
            this._xbtnOK.Location = new System.Drawing.Point(292, 171);
            this._xbtnOK.Name = "_xbtnOK";
            this._xbtnOK.Size = new System.Drawing.Size(75, 23);
            this._xbtnOK.TabIndex = 0;
            this._xbtnOK.Text = "确定";
            this._xbtnOK.UseVisualStyleBackColor = false;
            this._xbtnOK.Click += new System.EventHandler(this._xbtnOK_Click);
            // 
            // WarningForm
            // 
            this.AcceptButton = this._xbtnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 265;
            this.BaseWidth = 410;
            this.ClientSize = new System.Drawing.Size(404, 239);
            this.Controls.Add(this._pMain);
            this.Controls.Add(this._xbtnOK);
            this.DisplayLocation = new System.Drawing.Point(15, 15);
            this.DisplaySize = new System.Drawing.Size(410, 265);
            this.Name = "WarningForm";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 43);
            this.Text = Zenmevio.Client.Resource.AppDictionary.CurrentClientName;
            this._pMain.ResumeLayout(false);
            this._pMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._picIcon)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
