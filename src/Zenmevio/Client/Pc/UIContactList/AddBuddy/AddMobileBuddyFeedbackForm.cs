/*
 * A dialog that lets the user give a newly added mobile buddy a local display name and optionally
 * invite that number to open the service. The constructor builds the designer controls, adds a
 * windowless portrait onto panel1, and subscribes to the current user's status and contact-list
 * events. OnFormClosed removes both subscriptions. The form closes itself when the user goes
 * offline, is waiting for a reconnect or has reconnected, or when this buddy is removed from the
 * contact list. On OK, the rename and the invitation share one AsyncBizOperation and are started
 * just before the form closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using WelreTia;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.WndlessControls;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc.UIContactList.AddBuddy
{
    /// <summary>
    /// 添加手机好友反馈窗口：设置显示名称、邀请对方开通飞信服务
    /// </summary>
    public class AddMobileBuddyFeedbackForm : XIMDialog
    {
        /// <summary>
        /// The current user is cached in the constructor, so OnFormClosed unsubscribes from the
        /// same object it subscribed to.
        /// </summary>
        private User _user;
        private MobileBuddy _mobileBuddy;
        private IFrameworkWindow _iFrameworkWindow;

        /// <summary>
        /// Holds the windowless controls drawn on panel1. It is created once, in
        /// InitializeWndlessControl.
        /// </summary>
        private WndlessControlCollection _controlCollection;
        private WndlessPortrait _pictureBoxPortrait;       //头像

        private IContainer components;
        private XLabel labelNickname;
        private XLabel labelIIC;
        private XTextBox textBoxLocalName;
        private XButton buttonOK;
        private CheckBox checkBoxOpenIIC;
        private XButton buttonCancel;
        private Panel panel1;
        private LinkLabel linkLabelDetail;

        #region 构造函数、初始化
        public AddMobileBuddyFeedbackForm(IFrameworkWindow iFrameworkWindow, MobileBuddy mobileBuddy)
        {
            InitializeComponent();
            this.initComponentRegion();
            // Uses panel1, so this call must follow InitializeComponent.
            this.InitializeWndlessControl();

            _iFrameworkWindow = iFrameworkWindow;
            _mobileBuddy = mobileBuddy;
            _user = _iFrameworkWindow.AccountManager.CurrentUser;
            // While these handlers are attached, the user object references this form.
            // OnFormClosed detaches them.
            _user.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(_user_StatusChanged);
            _user.ContactList.ContactsChanged += ContactList_ContactsChanged;
        }

        void ContactList_ContactsChanged(object sender, ContactsChangedEventArgs e)
        {
            try
            {
                // Contact changes are ignored unless the user is logged on, either online or
                // offline.
                if (_user.Status != UserAccountStatus.Logon && _user.Status != UserAccountStatus.OfflineLogon)
                    return;

                Contact contact;
                foreach (ContactChangedEventArgs arg in e.ContactChangedEventArgsCollection)
                {
                    contact = arg.Contact;
                    #region 如果联系人被删除了，自动退出界面
                    if (arg.ContactEventType == ContactEventType.RemoveContact)
                    {
                        // Only the removal of this dialog's own buddy closes it. Removals of other
                        // contacts are skipped.
                        if (contact.Uri.EqualsSmartly(this._mobileBuddy.Uri))
                        {
                            this.Close();
                        }
                    }
                    #endregion
                }
            }
            catch (Exception exc)
            {
                // Any exception while scanning the changes also closes the dialog, and is then
                // logged.
                this.Close();

                ClientLogger.WriteException("删除手机好友时关闭添加评显名称窗口出现问题", exc);
            }
        }

        /// <summary>
        /// 加载wndless控件
        /// </summary>
        private void InitializeWndlessControl()
        {
            _controlCollection = new WndlessControlCollection(this.panel1);
            _pictureBoxPortrait = new WndlessPortrait();
            _pictureBoxPortrait.Cursor = Cursors.Hand;
            _pictureBoxPortrait.Location = new Point(18, 85);
            _pictureBoxPortrait.Size = new Size(64, 64);
            _pictureBoxPortrait.PortraitSize = 48;
            _pictureBoxPortrait.ToolTipText = string.Empty;
            _pictureBoxPortrait.Click += new EventHandler(pictureBoxPortrait_Click);

            this._controlCollection.Add(_pictureBoxPortrait);
        }

        #endregion

        #region 加载、显示
        /// <summary>
        /// Detaches the two handlers added in the constructor, using the cached _user.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            _user.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(_user_StatusChanged);
            _user.ContactList.ContactsChanged -= ContactList_ContactsChanged;
            base.OnFormClosed(e);
        }

        private void _user_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            // Offline, WaitingForReconnect and Reconnected each close the dialog. Any other status
            // leaves it open.
            if (e.NewStatus == UserAccountStatus.Offline || e.NewStatus == UserAccountStatus.WaitingForReconnect || e.NewStatus == UserAccountStatus.Reconnected)
            {
                this.Close();
                return;
            }
        }

        private void AddMobileBuddyFeedbackForm_Load(object sender, EventArgs e)
        {
            _pictureBoxPortrait.Image = ZenmevioPortrait.GetMobilePortrait(48, 48);
            labelIIC.Text = string.Format(Zenmevio.Client.Resource.StringTable.FormAddBuddy.OpenIIC, _mobileBuddy.PersonalInfo.MobileNo);

            string nick = string.Empty;
            // The box is prefilled only with a non-empty user-set name. Otherwise it starts empty.
            if (_mobileBuddy.PersonalInfo.Name.HasUserSetData && !string.IsNullOrEmpty(_mobileBuddy.PersonalInfo.Name.UserSetDataProposedValue))
            {
                nick = _mobileBuddy.PersonalInfo.Name.UserSetDataProposedValue;
            }

            // For example, a 70-character name is cut to its first 64 characters, so the prefill
            // never exceeds what the box accepts.
            this.textBoxLocalName.MaxLength = 64;
            if (nick.Length <= this.textBoxLocalName.MaxLength)
            {
                textBoxLocalName.Text = nick;
            }
            else
            {
                textBoxLocalName.Text = nick.Substring(0, this.textBoxLocalName.MaxLength);
            }
        }
        #endregion

        #region 按钮响应
        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                //异步操作
                AsyncBizOperation op = new AsyncBizOperation();

                //设置对方的显示名称
                if (textBoxLocalName.Text.Trim().Length > 0)
                {
                    _mobileBuddy.PersonalInfo.Name.UserSetDataProposedValue = this.textBoxLocalName.Text;
                    _mobileBuddy.PersonalInfo.CommitChanges(op);
                }

                //邀请对方开通IIC
                if (checkBoxOpenIIC.Checked)
                {
                    List<FetionInviteInfo> infos = new List<FetionInviteInfo>();

                    // A single invitation that targets the buddy's mobile number.
                    FetionInviteInfo info = new FetionInviteInfo();

                    info.blnValidate = true;
                    info.strTarget = this._mobileBuddy.PersonalInfo.MobileNo;    //被邀请方的手机号
                    info.TargetType = FetionInviteType.MobileNo;

                    infos.Add(info);
                    // The typed display name goes with the invitation even when it was blank and
                    // the rename was skipped.
                    _user.ContactList.AsyncInviteMobileOpenZENMEVIOService(this.textBoxLocalName.Text, infos, op);
                }

                // Closes right after starting the operations and does not wait for them. An
                // exception earlier in the block leaves the dialog open after it is logged.
                this.Close();
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Nothing is committed or sent on cancel.
            this.Close();

            //只是取消对话框，设显示名称、邀请开通IIC，都取消
        }

        private void pictureBoxPortrait_Click(object sender, EventArgs e)
        {
            // The portrait and the detail link both open the same contact detail, keyed by the
            // buddy's raw URI.
            this._iFrameworkWindow.ContactManager.ShowContactDetail(this._mobileBuddy.Uri.Raw);
        }
        #endregion

        #region 转到详细资料
        private void linkLabelDetail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this._iFrameworkWindow.ContactManager.ShowContactDetail(this._mobileBuddy.Uri.Raw);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.labelNickname = new XLabel();
            this.labelIIC = new XLabel();
            this.textBoxLocalName = new XTextBox();
            this.checkBoxOpenIIC = new CheckBox();
            this.buttonCancel = new XButton();
            this.buttonOK = new XButton();
            this.panel1 = new Panel();
            this.linkLabelDetail = new LinkLabel();
            XLabel label1 = new XLabel();
            XLabel label2 = new XLabel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.BackColor = Color.Transparent;
            label1.BorderColor = Color.Empty;
            label1.ButtonBorderStyle = ButtonBorderStyle.None;
            label1.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
            label1.ForeColor = Color.RoyalBlue;
            label1.Location = new Point(3, 59);
            label1.Name = "label1";
            label1.Size = new Size(59, 15);
            label1.TabIndex = 3;
            label1.Text = "后续操作";
            label1.UseMnemonic = false;
            // 
            // label2
            // 
            label2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            label2.BorderColor = Color.Empty;
            label2.BorderStyle = BorderStyle.Fixed3D;
            label2.ButtonBorderStyle = ButtonBorderStyle.None;
            label2.Location = new Point(58, 66);
            label2.Name = "label2";
            label2.Size = new Size(267, 2);
            label2.TabIndex = 4;
            label2.Text = "label2";
            label2.UseMnemonic = false;
            // 
            // labelNickname
            // 
            this.labelNickname.AutoSize = true;
            this.labelNickname.BackColor = Color.Transparent;
            this.labelNickname.BorderColor = Color.Empty;
            this.labelNickname.ButtonBorderStyle = ButtonBorderStyle.None;
            this.labelNickname.Location = new Point(107, 95);
            this.labelNickname.Name = "labelNickname";
            this.labelNickname.Size = new Size(115, 13);
            this.labelNickname.TabIndex = 5;
            this.labelNickname.Text = "设置对方的显示名称：";
            this.labelNickname.UseMnemonic = false;
            // 
            // labelIIC
            // 
            this.labelIIC.BackColor = Color.Transparent;
            this.labelIIC.BorderColor = Color.Empty;
            this.labelIIC.ButtonBorderStyle = ButtonBorderStyle.None;
            this.labelIIC.Location = new Point(19, 21);
            this.labelIIC.Name = "labelIIC";
            this.labelIIC.Size = new Size(310, 33);
            this.labelIIC.TabIndex = 2;
            this.labelIIC.Text = "{0}已经同意了添加好友申请，成为您的手机好友。";
            this.labelIIC.UseMnemonic = false;
            // 
            // textBoxLocalName
            // 
            this.textBoxLocalName.BackColor = Color.White;
            this.textBoxLocalName.BorderStyle = BorderStyle.FixedSingle;
            this.textBoxLocalName.EmptyTextTip = "";
            this.textBoxLocalName.EmptyTextTipColor = Color.DarkGray;
            this.textBoxLocalName.Location = new Point(110, 114);
            this.textBoxLocalName.MaxLength = 64;
            this.textBoxLocalName.Name = "textBoxLocalName";
            this.textBoxLocalName.Size = new Size(182, 20);
            this.textBoxLocalName.TabIndex = 6;
            // 
            // checkBoxOpenIIC
            // 
            this.checkBoxOpenIIC.AutoSize = true;
            this.checkBoxOpenIIC.BackColor = Color.Transparent;
            this.checkBoxOpenIIC.Location = new Point(32, 176);
            this.checkBoxOpenIIC.Name = "checkBoxOpenIIC";
            this.checkBoxOpenIIC.Size = new Size(122, 17);
            this.checkBoxOpenIIC.TabIndex = 7;
            this.checkBoxOpenIIC.Text = "邀请对方开通飞信";
            this.checkBoxOpenIIC.UseVisualStyleBackColor = false;
            // 
            // buttonCancel
            // 
            this.buttonCancel.AutoSizeToImage = false;
            this.buttonCancel.BackColor = Color.Transparent;
            this.buttonCancel.BackgroundImageDisable = null;
            this.buttonCancel.BackgroundImageDown = null;
            this.buttonCancel.BackgroundImageHover = null;
            this.buttonCancel.ChangeSkin = true;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(255, 225);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 9;
            this.buttonCancel.Text = "取消";
            this.buttonCancel.UseVisualStyleBackColor = false;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.AutoSizeToImage = false;
            this.buttonOK.BackColor = Color.Transparent;
            this.buttonOK.BackgroundImageDisable = null;
            this.buttonOK.BackgroundImageDown = null;
            this.buttonOK.BackgroundImageHover = null;
            this.buttonOK.ChangeSkin = true;
            this.buttonOK.Location = new Point(174, 225);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.TabIndex = 8;
            this.buttonOK.Text = "确定";
            this.buttonOK.UseVisualStyleBackColor = false;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.Transparent;
            this.panel1.Controls.Add(this.linkLabelDetail);
            this.panel1.Controls.Add(label1);
            this.panel1.Controls.Add(this.checkBoxOpenIIC);
            this.panel1.Controls.Add(this.textBoxLocalName);
            this.panel1.Controls.Add(this.labelIIC);
            this.panel1.Controls.Add(this.labelNickname);
            this.panel1.Controls.Add(label2);
            this.panel1.Location = new Point(2, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(335, 213);
            this.panel1.TabIndex = 0;
            // 
            // linkLabelDetail
            // 
            this.linkLabelDetail.AutoSize = true;
            this.linkLabelDetail.LinkColor = Color.FromArgb(0, 192, 0);
            this.linkLabelDetail.Location = new Point(19, 149);
            this.linkLabelDetail.Name = "linkLabelDetail";
            this.linkLabelDetail.Size = new Size(55, 13);
            this.linkLabelDetail.TabIndex = 8;
            this.linkLabelDetail.TabStop = true;
            this.linkLabelDetail.Text = "查看资料";
            this.linkLabelDetail.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelDetail_LinkClicked);
            // 
            // AddMobileBuddyFeedbackForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BaseHeight = 286;
            this.BaseWidth = 347;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(341, 260);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.DisplayLocation = new Point(18, 38);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MinimizeBox = false;
            this.Name = "AddMobileBuddyFeedbackForm";
            this.Padding = new Padding(8);
            this.Text = "添加手机好友反馈";
            this.Load += new EventHandler(this.AddMobileBuddyFeedbackForm_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
