/*
 * Shows a confirmation dialog for deleting one contact of the current user, looked up by URI when
 * the dialog is built. On load, the block checkbox text and starting state come from the black
 * list and the contact's presence permission. On OK, any needed black list change and the delete
 * are all issued asynchronously on one AsyncBizOperation, whose error event shows a message box
 * only while the window handle still exists. Exceptions thrown while issuing those calls are
 * logged and recorded through the user's SoldetiaManager instead of reaching the UI.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using WelreTia;

namespace Zenmevio.Client.Pc.UIContactList
{
    /// <summary>
    /// Confirms deleting one contact and can block or unblock it at the same time.
    /// </summary>
    public class ContactDelete : XIMDialog
    {
        private readonly IFrameworkWindow _iFramework;
        private readonly User _user;
        /// <summary>
        /// Resolved once in the constructor; every later step works on this instance, not on the
        /// URI.
        /// </summary>
        private readonly Contact _contact;
        private IContainer components;
        private XLabel labelAlert;
        private CheckBox checkBoxBlock;
        private Panel panel1;
        private XButton buttonCancel;
        private XButton buttonOK;

        public ContactDelete(IFrameworkWindow iFrameworkWindow, string uri)
        {
            InitializeComponent();
            this._iFramework = iFrameworkWindow;
            this._user = _iFramework.AccountManager.CurrentUser;
            // The lookup runs at construction, before Load, so the dialog keeps this contact
            // object even if the list changes afterwards.
            this._contact = _user.ContactList.Contacts[uri];
        }

        /// <summary>
        /// Read-only access to the contact resolved in the constructor.
        /// </summary>
        public Contact contact
        {
            get
            {
                return _contact;
            }
        }
        /// <summary>
        /// The box starts ticked when the contact is already blocked, so leaving it as is changes
        /// no block state. A refused contact also starts ticked, and OK then adds it to the black
        /// list, as the box's text offers.
        /// </summary>
        private void ContactDelete_Load(object sender, EventArgs e)
        {
            this.Text = StringTable.Contact.DeleteTitleText;
            this.labelAlert.Text = StringTable.Contact.DeleteAlert;
            this.checkBoxBlock.Text = StringTable.Contact.DeleteBlock;

            //如果对方已经被加入黑名单
            if (_user.BlackList.Contains(this._contact.Uri))
            {
                this.checkBoxBlock.Text = StringTable.Contact.DeleteBlock_Blocked;
                this.checkBoxBlock.Checked = true;
                return;
            }
            //如果对方已经拒接接受你
            if (_contact.Permissions[Zenmevio.Common.Permission.PermissionPointName.Presence].FinalValue == 2)
            {
                this.checkBoxBlock.Text = StringTable.Contact.DeleteBlock_Reject;
                this.checkBoxBlock.Checked = true;
                return;
            }
            // Every other contact starts unticked, so OK alone deletes without blocking.
            this.checkBoxBlock.Checked = false;
        }
 
        private void buttonOK_Click(object sender, EventArgs e)
        {
            try
            {
                // With no contact there is nothing to delete, so the click creates no operation
                // and sends no call.
                if (_contact == null) return;

                AsyncBizOperation op = new AsyncBizOperation();

                // Subscribe before the calls are issued so no error raised by them is missed.
                op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);

                // The checkbox sets the wanted block state. A call is only sent when that differs
                // from the current black list. Both calls share the operation that also carries
                // the delete, so any of their errors reaches op_ZenmevioError.
                if (checkBoxBlock.Checked)
                {
                    //如果没有被加入黑名单
                    if (!_user.BlackList.Contains(_contact.Uri))
                    {
                        // Example: box ticked and contact not listed gives an add call and then
                        // the delete; box ticked and already listed gives only the delete.
                        _user.ContactList.AsyncAddToBlackList(_contact.Uri, op);
                    }
                }
                else
                {
                    if (_user.BlackList.Contains(_contact.Uri))
                    {
                        // Unblocking passes the contact's InternalId, while blocking passes its
                        // Uri.
                        _user.ContactList.AsyncRemoveFromBlackListV4(_contact.InternalId, op);                  
                    }
                }

                // The delete is queued after any block call on the same operation; all calls are
                // asynchronous, so this method returns before any of them completes.
                this._contact.AsyncDelete(op);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                // The timestamp in the record comes from User.ServerTime rather than the local
                // clock.
                string msg = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", new object[] { User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "sipc", "重新获取联系人列表或删除黑名单时发生错误" });
                _user.SoldetiaManager.Record(msg);
            }

        }

        void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            try
            {
                // The dialog closes as soon as OK is clicked, so an error can arrive after the
                // window's handle is gone. In that case nothing is shown.
                if (this.IsHandleCreated)
                {
                    _iFramework.UnifiedMessageBox.ShowError(this, e.Summary);
                }
            }
            catch
            { }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Cancel also carries DialogResult.Cancel, so a modal dialog ends with that result.
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both buttons carry DialogResult values, so a modal dialog closes on either click.
        /// ContactDelete_Load later replaces the label, checkbox and title texts set here with
        /// StringTable values.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelAlert = new XLabel();
            this.checkBoxBlock = new CheckBox();
            this.buttonCancel = new XButton();
            this.buttonOK = new XButton();
            this.panel1 = new Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelAlert
            // 
            this.labelAlert.BackColor = Color.Transparent;
            this.labelAlert.BorderColor = Color.Empty;
            this.labelAlert.ButtonBorderStyle = ButtonBorderStyle.None;
            this.labelAlert.Location = new Point(13, 41);
            this.labelAlert.Name = "labelAlert";
            this.labelAlert.Size = new Size(309, 34);
            this.labelAlert.TabIndex = 0;
            this.labelAlert.Text = "\u3000\u3000删除此人会将其从您的联系人名单中移除，但并不能阻止他/她看到您的在线状态或向您发送消息。";
            // 
            // checkBoxBlock
            // 
            this.checkBoxBlock.AutoSize = true;
            this.checkBoxBlock.BackColor = Color.Transparent;
            this.checkBoxBlock.Location = new Point(38, 81);
            this.checkBoxBlock.Name = "checkBoxBlock";
            this.checkBoxBlock.Size = new Size(158, 17);
            this.checkBoxBlock.TabIndex = 5;
            this.checkBoxBlock.Text = "我还想将此人加入黑名单";
            this.checkBoxBlock.UseVisualStyleBackColor = false;
            // 
            // buttonCancel
            // 
            this.buttonCancel.AutoArrangementX = false;
            this.buttonCancel.AutoSizeToImage = false;
            this.buttonCancel.BackColor = Color.Transparent;
            this.buttonCancel.BackgroundImageDisable = null;
            this.buttonCancel.BackgroundImageDown = null;
            this.buttonCancel.BackgroundImageHover = null;
            this.buttonCancel.ChangeSkin = true;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(255, 154);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 15;
            this.buttonCancel.Text = "取消";
            this.buttonCancel.UseVisualStyleBackColor = false;
            this.buttonCancel.Click += new EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.AutoArrangementX = false;
            this.buttonOK.AutoSizeToImage = false;
            this.buttonOK.BackColor = Color.Transparent;
            this.buttonOK.BackgroundImageDisable = null;
            this.buttonOK.BackgroundImageDown = null;
            this.buttonOK.BackgroundImageHover = null;
            this.buttonOK.ChangeSkin = true;
            this.buttonOK.DialogResult = DialogResult.OK;
            this.buttonOK.Location = new Point(174, 154);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.TabIndex = 10;
            this.buttonOK.Text = "确定";
            this.buttonOK.UseVisualStyleBackColor = false;
            this.buttonOK.Click += new EventHandler(this.buttonOK_Click);
            // 
            // panel1
            // 
            this.panel1.BackColor = Color.Transparent;
            this.panel1.Controls.Add(this.labelAlert);
            this.panel1.Controls.Add(this.checkBoxBlock);
            this.panel1.Location = new Point(8, 8);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(336, 140);
            this.panel1.TabIndex = 44;
            // 
            // ContactDelete
            // 
            this.AcceptButton = this.buttonCancel;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BaseHeight = 212;
            this.BaseWidth = 360;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(354, 186);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.DisplayLocation = new Point(18, 38);
            this.MinimizeBox = false;
            this.Name = "ContactDelete";
            this.Padding = new Padding(8);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "删除联系人";
            this.Load += new EventHandler(this.ContactDelete_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
