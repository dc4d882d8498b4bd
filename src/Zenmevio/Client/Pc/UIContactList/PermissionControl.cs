/*
 * Edits one contact's privacy settings in a Windows Forms panel. UpdateData(false) copies the
 * contact's permission points and the user's blacklist into the check boxes and voice-chat radio
 * buttons. UpdateData(true) writes them back as proposed values and sends a blacklist add or
 * remove request when membership differs. HandleUiChanged, run from the constructor, wires control
 * events to UIData_Changed, which sets Modified. The block check box also decides which groups are
 * enabled, and the contact's IsBlockChanged event, subscribed from ControlLoad to ControlUnload,
 * pushes outside block changes back into that box.
 */
using System;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Common.Permission;

namespace Zenmevio.Client.Pc.UIContactList
{
    /// <summary>
    /// Per-contact privacy panel: loads the contact's permission points and blacklist state into
    /// the controls, and writes them back as proposed values.
    /// </summary>
    public class PermissionControl : ProfileControlBase
    {
        private IFrameworkWindow _iFrameworkWindow;
        private Contact _contact;
        /// <summary>
        /// Read once in the constructor from the account manager's current user and never refreshed
        /// afterwards.
        /// </summary>
        private User _user;
        private System.ComponentModel.IContainer components;
        private CheckBox cbShareInfo;
        private CheckBox checkBoxBlock;
        private XLabel label5;
        private CheckBox chkPresence;
        private GroupBox groupBox1;
        private CheckBox cbPhone;
        private CheckBox cbBiz;
        private CheckBox cbEmail;
        private CheckBox cbBirthday;
        private GroupBox groupBox2;
        private RadioButton rbIvr_Deny;
        private RadioButton rbIvr_Aprove;
        private RadioButton rbIvr_Agree;
        private XLabel lbIvr;
        private GroupBox groupBox3;


        public PermissionControl(IFrameworkWindow iFrameworkWnd, Contact contact)
        {
            // Must run first: HandleUiChanged attaches handlers to controls created here, and
            // before this call those fields are null, so it would throw NullReferenceException.
            InitializeComponent();
            _iFrameworkWindow = iFrameworkWnd;
            _user = iFrameworkWnd.AccountManager.CurrentUser;
            _contact = contact;
            // Handlers are attached here once for the control's lifetime, not in ControlLoad, so
            // loading and unloading the panel repeatedly does not stack duplicates.
            HandleUiChanged();
        }

        public override bool ControlLoad()
        {
            // Paired with the unsubscribe in ControlUnload, so the handler stays attached only
            // while the panel is loaded.
            _contact.IsBlockChanged += _contact_IsBlockChanged;
            return base.ControlLoad();
        }

        public override bool ControlUnload()
        {
            // Without this, the contact's event would keep this panel reachable and keep changing
            // its check box after unload.
            _contact.IsBlockChanged -= _contact_IsBlockChanged;
            return base.ControlUnload();
        }


        private void _contact_IsBlockChanged(object sender, BlockEventArgs e)
        {
            // Setting Checked raises CheckedChanged, which marks the panel Modified and re-applies
            // the group enabling.
            this.checkBoxBlock.Checked = _contact.IsBlocked;
        }


        //修改数据
        protected override void UIData_Changed(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_iFrameworkWindow, () =>
                                                             {
                                                                 // Sender and event data are ignored, so any wired
                                                                 // control marks the whole panel modified rather than
                                                                 // a specific field.
                                                                 Modified = true;
                                                             });
        }

        private void PermissionControl_Load(object sender, EventArgs e)
        {
            // A null result from the contact list indexer means the contact is not in the user's
            // list, and that case is handled like a stranger.
            if (_user.ContactList.Contacts[_contact.Uri] == null || _contact.Type == Zenmevio.Common.ContactType.Stranger)
            {
                groupBox1.Enabled = false;
                groupBox2.Enabled = false;
            }
            // Voice-chat options are editable only when the user has the IVR capability and the
            // contact has it enabled.
            groupBox2.Enabled = _user.Capability.C_Ivr && _contact.EnableIvr;
            // Checking the radio button here raises CheckedChanged, so a lite user's panel starts
            // out with Modified set.
            if (_user.IsLiteUser)
            {
                cbShareInfo.Text = "向对方公开我的姓名";
                rbIvr_Agree.Checked = true;
            }
        }

        /// <summary>
        /// With update true, the controls are saved to the contact, and with false, the contact's
        /// state is loaded into the controls. Both paths return true on success and false on
        /// validation failure or exception.
        /// </summary>
        public override bool UpdateData(bool update)
        {
            try
            {
                // One operation is shared by whichever blacklist request is sent below.
                var operation = new AsyncBizOperation();
                if (update)
                {
                    // On failed validation nothing is written and the caller gets false.
                    if (!CheckUserInput())
                    {
                        return false;
                    }
                    // A checked box becomes proposed value 1 and an unchecked box becomes 0.
                    _contact.Permissions[PermissionPointName.MobileNo].SetProposedValueSafely(cbShareInfo.Checked ? 1 : 0);
                    _contact.Permissions[PermissionPointName.Birthday].SetProposedValueSafely(cbBirthday.Checked ? 1 : 0);
                    _contact.Permissions[PermissionPointName.Business].SetProposedValueSafely(cbBiz.Checked ? 1 : 0);
                    _contact.Permissions[PermissionPointName.Email].SetProposedValueSafely(cbEmail.Checked ? 1 : 0);
                    _contact.Permissions[PermissionPointName.LandLine].SetProposedValueSafely(cbPhone.Checked ? 1 : 0);
                    // Presence is written through the same indexer, but loading reads it from
                    // PermissionPointPresence.FinalValue.
                    _contact.Permissions[PermissionPointName.Presence].SetProposedValueSafely(chkPresence.Checked ? 1 : 0);

                    // Always writes 0, 1 or 4. When loading, 4 and 5 both select the "request"
                    // option.
                    if (rbIvr_Agree.Checked)
                    {
                        _contact.Permissions[PermissionPointName.Ivr].SetProposedValueSafely(1);
                    }
                    else if (rbIvr_Aprove.Checked)
                    {
                        _contact.Permissions[PermissionPointName.Ivr].SetProposedValueSafely(4);

                    }
                    else
                    {
                        _contact.Permissions[PermissionPointName.Ivr].SetProposedValueSafely(0);
                    }

                    // Membership is tested by Uri in both branches. For example, a checked box and
                    // a contact already on the list sends nothing, while an unchecked box and a
                    // listed contact sends one remove request.
                    if (checkBoxBlock.Checked)
                    {
                        // A request is sent only when blacklist membership actually changes.
                        // Adding goes by Uri, while removing goes by InternalId.
                        if (!_user.BlackList.Contains(_contact.Uri))
                        {
                            _user.ContactList.AsyncAddToBlackList(_contact.Uri, operation);
                        }

                    }
                    else
                    {
                        if (_user.BlackList.Contains(_contact.Uri))
                        {
                            _user.ContactList.AsyncRemoveFromBlackListV4(_contact.InternalId, operation);
                        }

                    }
                }
                else
                {

                    // Reads the identity point's final value, while saving writes the MobileNo
                    // point.
                    cbShareInfo.Checked = _contact.Permissions.PermissionPointIdentity.FinalValue == 1;
                    if (_contact.Type == Zenmevio.Common.ContactType.Stranger)
                    {
                        // Unknown contacts always show name sharing as checked.
                        cbShareInfo.Checked = true;
                    }
                    // These boxes show a pending proposed value in preference to the final one.
                    cbBirthday.Checked = _contact.Permissions[PermissionPointName.Birthday].ProposedOrFinalValue == 1;
                    cbBiz.Checked = _contact.Permissions[PermissionPointName.Business].ProposedOrFinalValue == 1;
                    cbPhone.Checked = _contact.Permissions[PermissionPointName.LandLine].ProposedOrFinalValue == 1;
                    cbEmail.Checked = _contact.Permissions[PermissionPointName.Email].ProposedOrFinalValue == 1;
                    chkPresence.Checked = _contact.Permissions.PermissionPointPresence.FinalValue == 1;

                    // Mapping: 0 selects deny, 4 or 5 selects request, and any other value selects
                    // auto-accept.
                    if (_contact.Permissions.PermissionPointIvr.FinalValue == 0)
                    {
                        rbIvr_Deny.Checked = true;
                    }
                    else if (_contact.Permissions.PermissionPointIvr.FinalValue == 4 || _contact.Permissions.PermissionPointIvr.FinalValue == 5)
                    {
                       rbIvr_Aprove.Checked = true;
                            
                    }
                    else
                    {
                       rbIvr_Agree.Checked = true;
                    }
                    // CheckedChanged fires only if this differs from the box's current state. When
                    // it does, checkBoxBlock_CheckedChanged runs and the groups' enabled state
                    // follows the loaded block state.
                    checkBoxBlock.Checked = _user.BlackList.Contains(_contact.Uri);
                }
                // Loading fires CheckedChanged handlers that set Modified, so it is cleared here
                // after both load and save.
                Modified = false;
                return true;

            }
            catch (Exception exception)
            {
                // Any exception is logged and reported as false. Some proposed values may already
                // have been set by then.
                ClientLogger.WriteException(exception);
                return false;
            }
        }

        /// <summary>
        /// Each call adds another subscription to every control, so calling it more than once makes
        /// UIData_Changed run several times per change.
        /// </summary>
        protected override void HandleUiChanged()
        {
            cbShareInfo.CheckedChanged += UIData_Changed;
            cbBirthday.CheckedChanged += UIData_Changed;
            cbBiz.CheckedChanged += UIData_Changed;
            cbEmail.CheckedChanged += UIData_Changed;
            cbPhone.CheckedChanged += UIData_Changed;
            // Click rather than CheckedChanged, so setting Checked from code does not mark this
            // box as a user change.
            chkPresence.Click += UIData_Changed;
            rbIvr_Agree.CheckedChanged += UIData_Changed;
            rbIvr_Aprove.CheckedChanged += UIData_Changed;
            rbIvr_Deny.CheckedChanged += UIData_Changed;
            // checkBoxBlock also carries the handler wired in InitializeComponent, so both it and
            // UIData_Changed run on each change.
            checkBoxBlock.CheckedChanged += UIData_Changed;
        }

        /// <summary>
        /// Example: with the box checked, C_Ivr true and EnableIvr true, both groups are disabled,
        /// and unchecking re-enables both. With C_Ivr false, groupBox2 stays disabled either way,
        /// and only groupBox1 follows the box.
        /// </summary>
        private void checkBoxBlock_CheckedChanged(object sender, EventArgs e)
        {
            // Unknown contacts are skipped so the disabling from Load stays in place.
            if (_contact.Type != Zenmevio.Common.ContactType.Stranger)
            {
                groupBox1.Enabled = !(checkBoxBlock.Checked);
                // Without the IVR capability, the voice-chat group stays disabled whatever the
                // block state.
                if (!_user.Capability.C_Ivr || !_contact.EnableIvr)
                {
                    groupBox2.Enabled = false;
                }
                else
                {
                    groupBox2.Enabled = !(checkBoxBlock.Checked);
                }

            }
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // disposing is false on the finalizer path, so the components container is released
            // only through an explicit Dispose call.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cbShareInfo = new System.Windows.Forms.CheckBox();
            this.checkBoxBlock = new System.Windows.Forms.CheckBox();
            this.label5 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.chkPresence = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbPhone = new System.Windows.Forms.CheckBox();
            this.cbBiz = new System.Windows.Forms.CheckBox();
            this.cbEmail = new System.Windows.Forms.CheckBox();
            this.cbBirthday = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbIvr_Deny = new System.Windows.Forms.RadioButton();
            this.rbIvr_Aprove = new System.Windows.Forms.RadioButton();
            this.rbIvr_Agree = new System.Windows.Forms.RadioButton();
            this.lbIvr = new Zenmevio.Client.Pc.Controls.XLabel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbShareInfo
            // 
            this.cbShareInfo.AutoSize = true;
            this.cbShareInfo.Location = new System.Drawing.Point(37, 30);
            this.cbShareInfo.Name = "cbShareInfo";
            this.cbShareInfo.Size = new System.Drawing.Size(194, 17);
            this.cbShareInfo.TabIndex = 2;
            this.cbShareInfo.Text = "向对方公开我的手机号码和姓名";
            this.cbShareInfo.UseVisualStyleBackColor = true;
            // 
            // checkBoxBlock
            // 
            this.checkBoxBlock.AutoSize = true;
            this.checkBoxBlock.Location = new System.Drawing.Point(37, 25);
            this.checkBoxBlock.Name = "checkBoxBlock";
            this.checkBoxBlock.Size = new System.Drawing.Size(146, 17);
            this.checkBoxBlock.TabIndex = 8;
            this.checkBoxBlock.Text = "我要将对方加入黑名单";
            this.checkBoxBlock.UseVisualStyleBackColor = true;
            this.checkBoxBlock.CheckedChanged += new System.EventHandler(this.checkBoxBlock_CheckedChanged);
            // 
            // label5
            // 
            this.label5.BorderColor = System.Drawing.Color.Empty;
            this.label5.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.label5.ForeColor = System.Drawing.Color.Red;
            this.label5.Location = new System.Drawing.Point(34, 49);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(301, 40);
            this.label5.TabIndex = 10;
            this.label5.Text = "将对方加入黑名单后，对方将不能看到您的在线状态，也不能通过飞信直接和您联系。";
            // 
            // chkPresence
            // 
            this.chkPresence.CheckAlign = System.Drawing.ContentAlignment.TopLeft;
            this.chkPresence.Location = new System.Drawing.Point(37, 155);
            this.chkPresence.Name = "chkPresence";
            this.chkPresence.Size = new System.Drawing.Size(275, 30);
            this.chkPresence.TabIndex = 20;
            this.chkPresence.Text = "允许对方看到我的在线状态以及其它状态信息（例如：我的彩铃）";
            this.chkPresence.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbPhone);
            this.groupBox1.Controls.Add(this.cbBiz);
            this.groupBox1.Controls.Add(this.cbEmail);
            this.groupBox1.Controls.Add(this.cbBirthday);
            this.groupBox1.Controls.Add(this.cbShareInfo);
            this.groupBox1.Controls.Add(this.chkPresence);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(364, 197);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "个人信息";
            // 
            // cbPhone
            // 
            this.cbPhone.AutoSize = true;
            this.cbPhone.BackColor = System.Drawing.Color.Transparent;
            this.cbPhone.Location = new System.Drawing.Point(37, 80);
            this.cbPhone.Name = "cbPhone";
            this.cbPhone.Size = new System.Drawing.Size(158, 17);
            this.cbPhone.TabIndex = 16;
            this.cbPhone.Text = "向对方公开我的电话号码";
            this.cbPhone.UseVisualStyleBackColor = false;
            // 
            // cbBiz
            // 
            this.cbBiz.AutoSize = true;
            this.cbBiz.BackColor = System.Drawing.Color.Transparent;
            this.cbBiz.Location = new System.Drawing.Point(37, 130);
            this.cbBiz.Name = "cbBiz";
            this.cbBiz.Size = new System.Drawing.Size(122, 17);
            this.cbBiz.TabIndex = 18;
            this.cbBiz.Text = "公开我的商务信息";
            this.cbBiz.UseVisualStyleBackColor = false;
            // 
            // cbEmail
            // 
            this.cbEmail.AutoSize = true;
            this.cbEmail.BackColor = System.Drawing.Color.Transparent;
            this.cbEmail.Location = new System.Drawing.Point(37, 105);
            this.cbEmail.Name = "cbEmail";
            this.cbEmail.Size = new System.Drawing.Size(158, 17);
            this.cbEmail.TabIndex = 17;
            this.cbEmail.Text = "向对方公开我的电子邮件";
            this.cbEmail.UseVisualStyleBackColor = false;
            // 
            // cbBirthday
            // 
            this.cbBirthday.AutoSize = true;
            this.cbBirthday.BackColor = System.Drawing.Color.Transparent;
            this.cbBirthday.Location = new System.Drawing.Point(37, 55);
            this.cbBirthday.Name = "cbBirthday";
            this.cbBirthday.Size = new System.Drawing.Size(170, 17);
            this.cbBirthday.TabIndex = 15;
            this.cbBirthday.Text = "向对方公开我的年龄和生日";
            this.cbBirthday.UseVisualStyleBackColor = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rbIvr_Deny);
            this.groupBox2.Controls.Add(this.rbIvr_Aprove);
            this.groupBox2.Controls.Add(this.rbIvr_Agree);
            this.groupBox2.Controls.Add(this.lbIvr);
            this.groupBox2.Location = new System.Drawing.Point(3, 206);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(364, 89);
            this.groupBox2.TabIndex = 17;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "飞信语聊";
            // 
            // rbIvr_Deny
            // 
            this.rbIvr_Deny.AutoSize = true;
            this.rbIvr_Deny.Location = new System.Drawing.Point(223, 54);
            this.rbIvr_Deny.Name = "rbIvr_Deny";
            this.rbIvr_Deny.Size = new System.Drawing.Size(49, 17);
            this.rbIvr_Deny.TabIndex = 16;
            this.rbIvr_Deny.TabStop = true;
            this.rbIvr_Deny.Text = "拒绝";
            this.rbIvr_Deny.UseVisualStyleBackColor = true;
            // 
            // rbIvr_Aprove
            // 
            this.rbIvr_Aprove.AutoSize = true;
            this.rbIvr_Aprove.Location = new System.Drawing.Point(122, 54);
            this.rbIvr_Aprove.Name = "rbIvr_Aprove";
            this.rbIvr_Aprove.Size = new System.Drawing.Size(85, 17);
            this.rbIvr_Aprove.TabIndex = 16;
            this.rbIvr_Aprove.TabStop = true;
            this.rbIvr_Aprove.Text = "需向我申请";
            this.rbIvr_Aprove.UseVisualStyleBackColor = true;
            // 
            // rbIvr_Agree
            // 
            this.rbIvr_Agree.AutoSize = true;
            this.rbIvr_Agree.Location = new System.Drawing.Point(37, 54);
            this.rbIvr_Agree.Name = "rbIvr_Agree";
            this.rbIvr_Agree.Size = new System.Drawing.Size(73, 17);
            this.rbIvr_Agree.TabIndex = 16;
            this.rbIvr_Agree.TabStop = true;
            this.rbIvr_Agree.Text = "自动接受";
            this.rbIvr_Agree.UseVisualStyleBackColor = true;
            // 
            // lbIvr
            // 
            this.lbIvr.AutoSize = true;
            this.lbIvr.BorderColor = System.Drawing.Color.Empty;
            this.lbIvr.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lbIvr.Location = new System.Drawing.Point(34, 29);
            this.lbIvr.Name = "lbIvr";
            this.lbIvr.Size = new System.Drawing.Size(139, 13);
            this.lbIvr.TabIndex = 15;
            this.lbIvr.Text = "向我发出飞信语聊邀请时";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.checkBoxBlock);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Location = new System.Drawing.Point(3, 301);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(364, 92);
            this.groupBox3.TabIndex = 18;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "黑名单";
            // 
            // PermissionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "PermissionControl";
            this.Size = new System.Drawing.Size(370, 409);
            this.Load += new System.EventHandler(this.PermissionControl_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
