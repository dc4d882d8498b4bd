/*
 * A form that collects a mobile number and the inviting user's name, then sends an asynchronous
 * invitation for that number through the current user's contact list. The constructor captures the
 * framework window and its current user and subscribes to that user's status, so the form closes
 * on logout; OnFormClosed removes that subscription. Load fills in the number, read-only when one
 * was supplied, and a default name taken from the user's profile. The OK button checks the number
 * and the name in turn before it starts the operation. Its success handler shows a message and
 * closes the form, while its error handler only reports the failure.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using WelreTia;

namespace Zenmevio.Client.Pc.UIContactList
{
    /// <summary>
    /// 邀请开通飞信页面
    /// </summary>
    public class InviteIICForm : Pc.BizControls.XIMDialog
    {
        /// <summary>
        /// The window, its AccountManager and its CurrentUser must all be non-null, because the
        /// user is dereferenced at once to subscribe.
        /// </summary>
        public InviteIICForm(IFrameworkWindow iFrameworWindow, string mobileNo)
        {
            InitializeComponent();
            // The current user is taken once here, and the same instance is unsubscribed in
            // OnFormClosed.
            this._iFrameworkWindow = iFrameworWindow;
            this._user = this._iFrameworkWindow.AccountManager.CurrentUser;
            _user.StatusChanged += user_StatusChanged;
            // A null number is stored as empty, which leaves the number box editable.
            this._mobileNo = mobileNo ?? string.Empty;
            // Runs after InitializeComponent, because it configures the number box that the
            // designer creates.
            Init();
        }

        /// <summary>
        /// Closes the form when the account is logged out or removed, since the invitation can no
        /// longer be sent.
        /// </summary>
        void user_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            if (((e.NewStatus == UserAccountStatus.ServerForceRemove)
                || (e.NewStatus == UserAccountStatus.ClientLogout))
                || (e.NewStatus == UserAccountStatus.ClientForceLogout))
            {
                this.Close();
            }
        }
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // The user outlives this form; without this, logging out later would call Close on a
            // form that is already closed.
            _user.StatusChanged -= user_StatusChanged;
            base.OnFormClosed(e);
        }
        #region fields
        private IFrameworkWindow _iFrameworkWindow;
        private User _user;
        /// <summary>
        /// Never null, because both the constructor and the MobileNo setter turn null into an empty
        /// string.
        /// </summary>
        private string _mobileNo = String.Empty;
        /// <summary>
        /// Set the first time the name box gets focus, so the length hint balloon appears once for
        /// each form.
        /// </summary>
        private bool _hasDisplayTip;
        private System.ComponentModel.IContainer components;
        private Zenmevio.Client.Pc.Controls.XLabel labelMobileNo;
        private Zenmevio.Client.Pc.Controls.XTextBox textBoxMobileNo;
        private Zenmevio.Client.Pc.Controls.XLabel labelMyName;
        private Zenmevio.Client.Pc.Controls.XTextBox textBoxMyName;
        private Zenmevio.Client.Pc.Controls.XButton buttonCancel;
        private Zenmevio.Client.Pc.Controls.XButton buttonOK;
        private System.Windows.Forms.Panel panel1;
        #endregion

        #region properties
        public string MobileNo
        {
            // After a successful OK click, this returns the number the user typed and not the
            // constructor's value.
            get { return _mobileNo; }
            set
            {
                // A non-empty number locks the box, so a number supplied by the caller cannot be
                // edited; an empty one lets the user type it.
                _mobileNo = value ?? string.Empty;
                this.textBoxMobileNo.Text = _mobileNo;
                if (string.IsNullOrEmpty(_mobileNo))
                {
                    this.textBoxMobileNo.Text = string.Empty;
                    this.textBoxMobileNo.ReadOnly = false;
                }
                else
                {
                    this.textBoxMobileNo.Text = Convert.ToString(_mobileNo);
                    this.textBoxMobileNo.ReadOnly = true;
                }
            }
        }
        #endregion

        protected override void OnShown(EventArgs e)
        {
            // Focus set during Load happens before the form is visible, so it is set again once
            // the form is shown.
            this.textBoxMobileNo.Focus();
        }

        #region private methods
        private void Init()
        {
            Client.Utils.ControlHelper.SetAcceptDigitOnly(this.textBoxMobileNo, true);
        }
        #endregion

        #region event handlers
        /// <summary>
        /// Load applies the same lock rule as the MobileNo setter, so a number given to the
        /// constructor or set before the form is shown is reflected here.
        /// </summary>
        private void InviteIICForm_Load(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(_mobileNo))
            {
                this.textBoxMobileNo.Text = String.Empty;
                this.textBoxMobileNo.ReadOnly = false;
            }
            else
            {
                this.textBoxMobileNo.Text = Convert.ToString(_mobileNo);
                this.textBoxMobileNo.ReadOnly = true;
            }

            // The configured limit replaces the designer's MaxLength of 10.
            this.textBoxMyName.MaxLength = FixedClientSetting.Instance.MaxInviteIICNameLength;
            this.textBoxMyName.Text = String.Empty;
            // The real name is preferred; the nickname is used only when the trimmed real name is
            // empty.
            String myName = _user.PersonalInfo.Name.Value.Trim().Length != 0 ?
               _user.PersonalInfo.Name.Value.Trim() : _user.PersonalInfo.Nickname.Value.Trim();
            if (myName.Length > 0)
            {
                // The default name is passed together with the same configured length limit as the
                // box.
                this.textBoxMyName.Text = Zenmevio.Utils.StringHelper.getStr(myName,
                   FixedClientSetting.Instance.MaxInviteIICNameLength);
            }
            this.textBoxMobileNo.Focus();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// The checks run in a fixed order: empty number, a number rejected by the helper, empty
        /// name, then a name over 10 bytes. Each failure shows its message and returns. The OK
        /// button has no DialogResult, so the form stays open for correction.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // This check must come before Convert.ToInt64, which throws FormatException on an
            // empty string.
            if (this.textBoxMobileNo.Text.Trim().Length == 0)
            {
                Pc.Utils.BalloonHelper.ShowBallon(this.textBoxMobileNo,
                    Client.Resource.StringTable.Contact.AddBuddy_MobileNoEmpty
                    , "错误！", ToolTipIcon.Error, 2000);
                return;
            }
            // 号码校验
            if (!Zenmevio.Utils.ZenmevioHelper.IsSelmelinMobileNo(Convert.ToInt64(textBoxMobileNo.Text)))
            {
                Pc.Utils.BalloonHelper.ShowBallon(this.textBoxMobileNo,
                    Client.Resource.StringTable.Contact.InvalidCmccMobileNo
                    , "错误！", ToolTipIcon.Error, 2000);
                return;
            }
            if (this.textBoxMyName.Text.Trim().Length == 0)
            {
                this._iFrameworkWindow.UnifiedMessageBox.ShowInfo(Client.Resource.StringTable.Contact.AddBuddy_MyNameEmptyMobileNo);
                return;
            }
            // In code page 936, a Chinese character takes 2 bytes and an ASCII character takes 1.
            // This gives the limit of 5 Chinese or 10 English characters shown in the tip.
            // Example: "张三abc" is 4 + 3 = 7 bytes, which is accepted.
            if (System.Text.Encoding.GetEncoding(936).GetByteCount(textBoxMyName.Text) > 10)
            {
                Pc.Utils.BalloonHelper.ShowBallon(this.textBoxMyName,
                    Client.Resource.StringTable.Contact.AddBuddy_MyNameTooLong
                    , "请注意！", ToolTipIcon.Info, 3000);
                this.textBoxMyName.Focus();
                return;
            }
            // The typed number replaces the constructor value, because the box may have been
            // editable.
            this._mobileNo = this.textBoxMobileNo.Text;
            // The handlers are attached before the request starts, so a result that arrives at
            // once still reaches them.
            AsyncBizOperation operation = new AsyncBizOperation();
            operation.ZenmevioError += op_ZenmevioError;
            operation.Successed += op_Successed;
            ((ContactList)this._user.ContactList).AsyncInviteMobileOpenZENMEVIOService(_mobileNo, this.textBoxMyName.Text.Trim(), operation);
        }

        /// <summary>
        /// The form stays open after an error, so the user can retry. Any exception thrown while
        /// the message is shown is swallowed.
        /// </summary>
        void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            try
            {
                // The error can arrive after the form's window is gone; in that case nothing is
                // shown.
                if (this.IsHandleCreated)
                {
                    // An empty summary falls back to a generic failure message.
                    if (e.Summary.Length == 0)
                    {
                        this._iFrameworkWindow.UnifiedMessageBox.ShowError(this, "邀请好友开通失败，请稍后重试。");
                    }
                    else
                    {
                        this._iFrameworkWindow.UnifiedMessageBox.ShowError(this, e.Summary);
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// The message is shown with this form as owner before Close, which also removes the status
        /// subscription in OnFormClosed.
        /// </summary>
        void op_Successed(object sender, EventArgs e)
        {
            this._iFrameworkWindow.UnifiedMessageBox.ShowError(this, "邀请已成功发出。");
            this.Close();
        }
        private void textBoxMyName_Enter(object sender, EventArgs e)
        {
            // The hint is shown only the first time the name box gets focus.
            if (!this._hasDisplayTip)
            {
                Pc.Utils.BalloonHelper.ShowBallon(this.textBoxMyName, "限5个中文字符或10个英文字符", 3000);
            }
            this._hasDisplayTip = true;
        }
        #endregion



        /// <summary>
        /// The name box and the same limit of 10 used in KeyPress and in the byte check are passed
        /// to the helper. Keys it does not claim go on to the base handling.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, Keys keyData)
        {
            // A true result marks the key as handled and stops further processing.
            if (Client.Utils.ControlHelper.ProcessCmdKey(this.textBoxMyName, 10, keyData))
            {
                return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void textBoxMyName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // If the helper throws, the exception is swallowed and Handled stays false, so the key
            // is accepted.
            try
            {
                // Control characters, such as Backspace, are always let through; any other key is
                // dropped unless the helper accepts it.
                if (char.IsControl(e.KeyChar))
                {
                    return;
                }
                if (Client.Utils.ControlHelper.CheckKeyPressValid(this.textBoxMyName, e.KeyChar, 10))
                {
                    return;
                }
                e.Handled = true;
            }
            catch
            {
            }
        }

        /// <summary>
        /// components holds the designer's non-control components; the child controls are disposed
        /// by the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// CancelButton makes Esc click Cancel, and AcceptButton makes Enter click OK, which runs
        /// the checks. The number box allows at most 11 characters.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelMobileNo = new Zenmevio.Client.Pc.Controls.XLabel();
            this.textBoxMobileNo = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.labelMyName = new Zenmevio.Client.Pc.Controls.XLabel();
            this.textBoxMyName = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.buttonCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.buttonOK = new Zenmevio.Client.Pc.Controls.XButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelMobileNo
            // 
            this.labelMobileNo.AutoSize = true;
            this.labelMobileNo.BackColor = System.Drawing.Color.Transparent;
            this.labelMobileNo.BorderColor = System.Drawing.Color.Empty;
            this.labelMobileNo.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.labelMobileNo.Location = new System.Drawing.Point(34, 48);
            this.labelMobileNo.Name = "labelMobileNo";
            this.labelMobileNo.Size = new System.Drawing.Size(70, 13);
            this.labelMobileNo.TabIndex = 1;
            this.labelMobileNo.Text = "对方手机号:";
            // 
            // textBoxMobileNo
            // 
            this.textBoxMobileNo.BackColor = System.Drawing.Color.White;
            this.textBoxMobileNo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxMobileNo.EmptyTextTip = "";
            this.textBoxMobileNo.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.textBoxMobileNo.Location = new System.Drawing.Point(110, 46);
            this.textBoxMobileNo.MaxLength = 11;
            this.textBoxMobileNo.Name = "textBoxMobileNo";
            this.textBoxMobileNo.Size = new System.Drawing.Size(157, 20);
            this.textBoxMobileNo.TabIndex = 0;
            // 
            // labelMyName
            // 
            this.labelMyName.AutoSize = true;
            this.labelMyName.BorderColor = System.Drawing.Color.Empty;
            this.labelMyName.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.labelMyName.Location = new System.Drawing.Point(46, 83);
            this.labelMyName.Name = "labelMyName";
            this.labelMyName.Size = new System.Drawing.Size(58, 13);
            this.labelMyName.TabIndex = 3;
            this.labelMyName.Text = "您的姓名:";
            // 
            // textBoxMyName
            // 
            this.textBoxMyName.BackColor = System.Drawing.Color.White;
            this.textBoxMyName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.textBoxMyName.EmptyTextTip = "";
            this.textBoxMyName.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.textBoxMyName.Location = new System.Drawing.Point(110, 81);
            this.textBoxMyName.MaxLength = 10;
            this.textBoxMyName.Name = "textBoxMyName";
            this.textBoxMyName.Size = new System.Drawing.Size(157, 20);
            this.textBoxMyName.TabIndex = 2;
            this.textBoxMyName.Enter += new System.EventHandler(this.textBoxMyName_Enter);
            this.textBoxMyName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxMyName_KeyPress);
            // 
            // buttonCancel
            // 
            this.buttonCancel.AutoArrangementX = false;
            this.buttonCancel.AutoSizeToImage = false;
            this.buttonCancel.BackColor = System.Drawing.Color.Transparent;
            this.buttonCancel.BackgroundImageDisable = null;
            this.buttonCancel.BackgroundImageDown = null;
            this.buttonCancel.BackgroundImageHover = null;
            this.buttonCancel.ChangeSkin = true;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(214, 164);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "取消";
            this.buttonCancel.UseVisualStyleBackColor = false;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.AutoArrangementX = false;
            this.buttonOK.AutoSizeToImage = false;
            this.buttonOK.BackColor = System.Drawing.Color.Transparent;
            this.buttonOK.BackgroundImageDisable = null;
            this.buttonOK.BackgroundImageDown = null;
            this.buttonOK.BackgroundImageHover = null;
            this.buttonOK.ChangeSkin = true;
            this.buttonOK.Location = new System.Drawing.Point(133, 164);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 4;
            this.buttonOK.Text = "确定";
            this.buttonOK.UseVisualStyleBackColor = false;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.labelMobileNo);
            this.panel1.Controls.Add(this.textBoxMobileNo);
            this.panel1.Controls.Add(this.labelMyName);
            this.panel1.Controls.Add(this.textBoxMyName);
            this.panel1.Location = new System.Drawing.Point(8, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(317, 150);
            this.panel1.TabIndex = 0;
            // 
            // InviteIICForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 217;
            this.BaseWidth = 354;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(348, 191);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.DisplayLocation = new System.Drawing.Point(18, 38);
            this.MinimizeBox = false;
            this.Name = "InviteIICForm";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "邀请开通飞信";
            this.Load += new System.EventHandler(this.InviteIICForm_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
