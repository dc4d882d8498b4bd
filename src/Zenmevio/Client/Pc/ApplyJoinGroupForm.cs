/*
 * Shows who asked to join which group, with portrait, names and note, and sends the chosen answer
 * to the server. The constructor fills the controls and builds an HTML announcement whose links
 * carry raw URIs. Clicks on those links, on the name label and on the portrait all open detail
 * views through the framework. xbtnOK_Click sends one request at a time, guarded by the op field.
 * Load and FormClosing add and remove the portrait subscription, so they must stay paired.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Drawing;
using System.Text.RegularExpressions;

using Zenmevio.Common;
using WelreTia;
using Zenmevio.Client;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Dialog where an administrator answers a request to join a group. The reply goes through
    /// AsyncHandleGroupJoin and the form closes on success.
    /// </summary>
    public class ApplyJoinGroupForm : Zenmevio.Client.Pc.BizControls.XIMDialog
    {
		/// <summary>
		/// Supplies the account manager, contact manager, group manager and message box that the
		/// handlers use.
		/// </summary>
		private IFrameworkWindow _framework;

		/// <summary>
		/// The requesting contact; its raw URI names the member in the reply and is the target of
		/// every detail link.
		/// </summary>
		private Contact _contact;
		private string _description;
		/// <summary>
		/// The group being joined; it goes into PersonalGroupMember together with the contact's raw
		/// URI.
		/// </summary>
		private PersonalGroup _group;

        private Zenmevio.Client.Pc.Controls.XButton xbtnCancel;
        private Zenmevio.Client.Pc.Controls.XButton xbtnOK;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel pnlContent;
        private Zenmevio.Client.Pc.Controls.XTextBox xtbApplyNote;
        private Zenmevio.Client.Pc.Controls.XLinkLabel xlblUserNameText;
        private Zenmevio.Client.Pc.Controls.XLabel xlblUserName;
        private System.Windows.Forms.PictureBox pbPortrait;
        private AsyncBizOperation op;
        private System.Windows.Forms.GroupBox gbReply;
        private System.Windows.Forms.RadioButton rbReject;
        private System.Windows.Forms.RadioButton rbAgree;
        /// <summary>
        /// HTML label whose links are built in the constructor and handled in
        /// xlblAnouce_LabelLinkClick.
        /// </summary>
        private HtmlLabel xlblAnouce;

        /// <summary>
        /// Read on every access, so it returns whichever user the account manager holds at that
        /// moment.
        /// </summary>
        private User CurrentUser
        {
            get { return _framework.AccountManager.CurrentUser; }
        } 


        /// <summary>
        /// The fields are stored before InitializeComponent, and the controls are written only
        /// after it creates them. contact, its PersonalInfo and group are dereferenced here, so
        /// none of them may be null.
        /// </summary>
        public ApplyJoinGroupForm(IFrameworkWindow wnd, Contact contact, string contactNickname, PersonalGroup group, string description)
        {
			_framework = wnd;

			_contact = contact;
			_description = description;
			_group = group;

            InitializeComponent();

            pbPortrait.Image = _contact.PersonalInfo.Portrait;
            xtbApplyNote.Text = _description;
            string userName = string.Empty;

            // For a stranger, the nickname passed in is shown instead of PersonalInfo.DisplayName.
            // The link label shows the full name and the announcement shows the shortened one.
            if (contact is Stranger)
            {
                userName = Zenmevio.Utils.StringHelper.GetPaddingStringEndEllipsis(contactNickname, 11);
                xlblUserNameText.Text = contactNickname;
            }
            else
            {
                userName = Zenmevio.Utils.StringHelper.GetPaddingStringEndEllipsis(_contact.PersonalInfo.DisplayName, 11);
                xlblUserNameText.Text = _contact.DisplayName;
            }

            // The group name gets the same 11-character limit as the user name.
            string groupsubject = Zenmevio.Utils.StringHelper.GetPaddingStringEndEllipsis(_group.GroupInfo.Name.Value, 11);

            // Names are cut to 11 characters before encoding, so the limit applies to the raw text
            // and the encoded result is never cut afterwards.
            userName = Zenmevio.Utils.StringHelper.EncodString(userName);
            groupsubject = Zenmevio.Utils.StringHelper.EncodString(groupsubject);

            // The href holds the raw URI because xlblAnouce_LabelLinkClick parses it back with
            // IicUri. The id in brackets is for display only.
            string sUesr = string.Format("<a href='{0}'>{1}（{2}）</a>",
                _contact.Uri.Raw,
                userName,
                _contact.Uri.Id);

            string sGroup = string.Format("<a href='{0}'>{1}（{2}）</a>",
                _group.Uri.Raw,
                groupsubject,
                _group.Uri.Id);

            // Replaces the placeholder sentence set by the designer, inserting the user link as
            // {0} and the group link as {1}.
            xlblAnouce.Text = string.Format("飞信用户{0}申请加入群{1}，请求您通过身份验证。", sUesr, sGroup);

            // Subscribed here and removed again in FormClosing.
            xlblAnouce.LabelLinkClick += new EventHandler<LabelLinkClickEventArgs>(xlblAnouce_LabelLinkClick);

            this.initComponentRegion();
        }

        private void xllSeeUserDetails_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
				_framework.ContactManager.ShowContactDetail(this, _contact.Uri.Raw);
			}
			catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
      
        private void xbtnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // A non-null op means a reply is still pending. Only the error handler clears it,
                // and success closes the form, so each attempt sends at most one request.
                if (op != null)
                {
                    return;
                }

                string groupState;
                // Agree is checked by default, so "1" is sent unless reject is chosen. Any other
                // state sends "2".
                if (rbAgree.Checked)
                {
                    groupState = "1";
                }
                else
                {
                    groupState = "2";
                }

                // The reply names the member by the contact's raw URI within the group, on behalf
                // of the current user.
                PersonalGroupMember g2 = new PersonalGroupMember(this.CurrentUser, _contact.Uri.Raw, _group);
                this.op = new AsyncBizOperation();
                // Both handlers are attached before AsyncHandleGroupJoin, so a completion raised
                // during the call still reaches them.
                this.op.Successed += new EventHandler(op_Successed);
                this.op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
                this.CurrentUser.PersonalGroupManager.AsyncHandleGroupJoin(g2, groupState, "", this.op);
                // Disabling both buttons stops a second click while the reply is outstanding; only
                // the 409 path enables them again.
                this.xbtnOK.Enabled = false;
                this.xbtnCancel.Enabled = false;
            }
            catch(Exception ex)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteException(ex);
                // A local exception is logged and recorded with the server time. If it is thrown
                // before the buttons are disabled, they stay enabled.
                string raa = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                                    WelreTia.User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "",
                                    "sipc", "审批用户加入群申请发生错误");
                CurrentUser.SoldetiaManager.Record(raa);
            }
        }

        /// <summary>
        /// Shows the error summary as an info box and sets IsZenmevioErrorHandled on the operation
        /// before deciding whether to close. For example, code 409 keeps the dialog open, while
        /// code 500 closes it.
        /// </summary>
        void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            try
            {
                _framework.UnifiedMessageBox.ShowInfo(this, e.Summary);
                (sender as AsyncBizOperation).IsZenmevioErrorHandled = true;
                // Clearing op lets xbtnOK_Click send a new request.
                this.op = null;
                // On 409 the dialog stays open with both buttons enabled, so the choice can be
                // sent again. Any other error closes the dialog after showing the message.
                if (e.ErrorCode != 409)
                {// 如果不是409错误,则关闭窗口
                    this.Close();
                }
                else
                {
                    this.xbtnOK.Enabled = true;
                    this.xbtnCancel.Enabled = true;
                }
            }
            catch(Exception ex)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Closing raises FormClosing, which removes both event subscriptions.
        /// </summary>
        void op_Successed(object sender, EventArgs e)
        {
            this.Close();

        }

        private void ApplyJoinGroupForm_Load(object sender, EventArgs e)
        {
            // Paired with the removal in FormClosing. While subscribed, the portrait follows
            // changes to the contact's picture.
            this._contact.PersonalInfo.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(PersonalInfo_PropertiesChanged);

        }

        /// <summary>
        /// Only a change set that includes Portrait refreshes the picture; changes to other
        /// properties are ignored.
        /// </summary>
        void PersonalInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            try
            {
                if (e.ContainsProperty("Portrait"))
                {
                    this.pbPortrait.Image = this._contact.PersonalInfo.Portrait;
                }
            }
            catch(Exception ex)
            {
                Zenmevio.Client.Utils.ClientLogger.WriteException(ex);
            }

        }

        /// <summary>
        /// Closes without sending a reply. Because this button is CancelButton, Escape also reaches
        /// this handler.
        /// </summary>
        private void xbtnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ApplyJoinGroupForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Removing a new delegate instance works because delegates compare equal by target and
            // method.
            this._contact.PersonalInfo.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(PersonalInfo_PropertiesChanged);
            this.xlblAnouce.LabelLinkClick -= new EventHandler<LabelLinkClickEventArgs>(xlblAnouce_LabelLinkClick);
        }

        /// <summary>
        /// Opens the same detail view as a click on the portrait, using the contact's raw URI.
        /// </summary>
        private void xlblUserNameText_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
				_framework.ContactManager.ShowContactDetail(this, _contact.Uri.Raw);
			}
			catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }

        }

        private void xlblAnouce_LabelLinkClick(object sender, LabelLinkClickEventArgs e)
        {
            try
            {
                // A link without a URL is ignored.
                if (string.IsNullOrEmpty(e.Url))
                {
                    return;
                }

                // The URL comes from an href written in the constructor, so it holds either the
                // contact's or the group's raw URI.
                IicUri uri = new IicUri(e.Url);
                // Contact URIs open the detail view and group URIs look up the group; a URI of any
                // other type does nothing.
                if (uri.IsContact)
                {
                    _framework.ContactManager.ShowContactDetail(this, uri.Raw);
                }
                else if (uri.Type == IicUriType.Group)
                {
                    // Only groups held by the current user can be opened. An unknown group URI
                    // does nothing.
                    PersonalGroup pGroup = this.CurrentUser.PersonalGroups[uri];
                    if (pGroup != null)
                        _framework.PersonalGroupManager.ShowGroupSetting(this, pGroup, GroupOption.Manage);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }

        }

        private void pbPortrait_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
				_framework.ContactManager.ShowContactDetail(this, _contact.Uri.Raw);
			}
			catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        #region Designer generated code

        /// <summary>
        /// The designer container is disposed only on an explicit Dispose call, not from a
        /// finalizer; the base class then releases the rest.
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
        /// Builds the controls and wires the Click, LinkClicked, MouseClick, Load and FormClosing
        /// handlers. The announcement text set here is replaced in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.xbtnCancel = new Zenmevio.Client.Pc.Controls.XButton();
            this.xbtnOK = new Zenmevio.Client.Pc.Controls.XButton();
            this.pnlContent = new System.Windows.Forms.Panel();
            this.xlblAnouce = new Zenmevio.Client.Pc.BizControls.HtmlLabel();
            this.gbReply = new System.Windows.Forms.GroupBox();
            this.rbReject = new System.Windows.Forms.RadioButton();
            this.rbAgree = new System.Windows.Forms.RadioButton();
            this.xtbApplyNote = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.xlblUserNameText = new Zenmevio.Client.Pc.Controls.XLinkLabel();
            this.xlblUserName = new Zenmevio.Client.Pc.Controls.XLabel();
            this.pbPortrait = new System.Windows.Forms.PictureBox();
            this.pnlContent.SuspendLayout();
            this.gbReply.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbPortrait)).BeginInit();
            this.SuspendLayout();
            // 
            // xbtnCancel
            // 
            this.xbtnCancel.AutoArrangementX = false;
            this.xbtnCancel.AutoSizeToImage = false;
            this.xbtnCancel.BackColor = System.Drawing.Color.Transparent;
            this.xbtnCancel.BackgroundImageDisable = null;
            this.xbtnCancel.BackgroundImageDown = null;
            this.xbtnCancel.BackgroundImageHover = null;
            this.xbtnCancel.ChangeSkin = true;
            this.xbtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.xbtnCancel.Location = new System.Drawing.Point(262, 253);
            this.xbtnCancel.Name = "xbtnCancel";
            this.xbtnCancel.Size = new System.Drawing.Size(75, 25);
            this.xbtnCancel.TabIndex = 1;
            this.xbtnCancel.Text = "取消";
            this.xbtnCancel.UseVisualStyleBackColor = false;
            this.xbtnCancel.Click += new System.EventHandler(this.xbtnCancel_Click);
            // 
            // xbtnOK
            // 
            this.xbtnOK.AutoArrangementX = false;
            this.xbtnOK.AutoSizeToImage = false;
            this.xbtnOK.BackColor = System.Drawing.Color.Transparent;
            this.xbtnOK.BackgroundImageDisable = null;
            this.xbtnOK.BackgroundImageDown = null;
            this.xbtnOK.BackgroundImageHover = null;
            this.xbtnOK.ChangeSkin = true;
            this.xbtnOK.Location = new System.Drawing.Point(181, 253);
            this.xbtnOK.Name = "xbtnOK";
            this.xbtnOK.Size = new System.Drawing.Size(75, 25);
            this.xbtnOK.TabIndex = 0;
            this.xbtnOK.Text = "确定";
            this.xbtnOK.UseVisualStyleBackColor = false;
            this.xbtnOK.Click += new System.EventHandler(this.xbtnOK_Click);
            // 
            // pnlContent
            // 
            this.pnlContent.BackColor = System.Drawing.Color.Transparent;
            this.pnlContent.Controls.Add(this.xlblAnouce);
            this.pnlContent.Controls.Add(this.gbReply);
            this.pnlContent.Controls.Add(this.xtbApplyNote);
            this.pnlContent.Controls.Add(this.xlblUserNameText);
            this.pnlContent.Controls.Add(this.xlblUserName);
            this.pnlContent.Controls.Add(this.pbPortrait);
            this.pnlContent.ForeColor = System.Drawing.SystemColors.ControlText;
            this.pnlContent.Location = new System.Drawing.Point(18, 11);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new System.Drawing.Size(333, 222);
            this.pnlContent.TabIndex = 2;
            // 
            // xlblAnouce
            // 
            this.xlblAnouce.AutoEllipsis = true;
            this.xlblAnouce.LinkColor = System.Drawing.Color.Blue;
            this.xlblAnouce.Location = new System.Drawing.Point(9, 6);
            this.xlblAnouce.Name = "xlblAnouce";
            this.xlblAnouce.ShowBackgroundImage = false;
            this.xlblAnouce.Size = new System.Drawing.Size(307, 39);
            this.xlblAnouce.SpaceDistance = 5;
            this.xlblAnouce.TabIndex = 11;
            this.xlblAnouce.Text = "飞信用户xxxx昵称（12345678）申请加入群xxxx群名（12345678），请求您通过身份验证。";
            this.xlblAnouce.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xlblAnouce.UseMnemonic = false;
            // 
            // gbReply
            // 
            this.gbReply.Controls.Add(this.rbReject);
            this.gbReply.Controls.Add(this.rbAgree);
            this.gbReply.Location = new System.Drawing.Point(12, 140);
            this.gbReply.Name = "gbReply";
            this.gbReply.Size = new System.Drawing.Size(307, 69);
            this.gbReply.TabIndex = 10;
            this.gbReply.TabStop = false;
            this.gbReply.Text = "回应";
            // 
            // rbReject
            // 
            this.rbReject.AutoSize = true;
            this.rbReject.Location = new System.Drawing.Point(16, 42);
            this.rbReject.Name = "rbReject";
            this.rbReject.Size = new System.Drawing.Size(49, 17);
            this.rbReject.TabIndex = 1;
            this.rbReject.Text = "拒绝";
            this.rbReject.UseVisualStyleBackColor = true;
            // 
            // rbAgree
            // 
            this.rbAgree.AutoSize = true;
            this.rbAgree.Checked = true;
            this.rbAgree.Location = new System.Drawing.Point(16, 19);
            this.rbAgree.Name = "rbAgree";
            this.rbAgree.Size = new System.Drawing.Size(49, 17);
            this.rbAgree.TabIndex = 0;
            this.rbAgree.TabStop = true;
            this.rbAgree.Text = "同意";
            this.rbAgree.UseVisualStyleBackColor = true;
            // 
            // xtbApplyNote
            // 
            this.xtbApplyNote.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.xtbApplyNote.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.xtbApplyNote.EmptyTextTip = "";
            this.xtbApplyNote.EmptyTextTipColor = System.Drawing.Color.LightGray;
            this.xtbApplyNote.Location = new System.Drawing.Point(108, 76);
            this.xtbApplyNote.Multiline = true;
            this.xtbApplyNote.Name = "xtbApplyNote";
            this.xtbApplyNote.ReadOnly = true;
            this.xtbApplyNote.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.xtbApplyNote.Size = new System.Drawing.Size(211, 57);
            this.xtbApplyNote.TabIndex = 9;
            this.xtbApplyNote.TipText = null;
            // 
            // xlblUserNameText
            // 
            this.xlblUserNameText.AutoEllipsis = true;
            this.xlblUserNameText.BorderColor = System.Drawing.Color.Empty;
            this.xlblUserNameText.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.xlblUserNameText.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xlblUserNameText.Cursor = System.Windows.Forms.Cursors.Hand;
            this.xlblUserNameText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline);
            this.xlblUserNameText.ForeColor = System.Drawing.Color.Blue;
            this.xlblUserNameText.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.xlblUserNameText.LinkColor = System.Drawing.Color.Blue;
            this.xlblUserNameText.Location = new System.Drawing.Point(141, 54);
            this.xlblUserNameText.Name = "xlblUserNameText";
            this.xlblUserNameText.Size = new System.Drawing.Size(167, 13);
            this.xlblUserNameText.TabIndex = 7;
            this.xlblUserNameText.Text = "user";
            this.xlblUserNameText.TextAlign = System.Drawing.ContentAlignment.TopLeft;
            this.xlblUserNameText.UseMnemonic = false;
            this.xlblUserNameText.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.xlblUserNameText_LinkClicked);
            // 
            // xlblUserName
            // 
            this.xlblUserName.AutoSize = true;
            this.xlblUserName.BorderColor = System.Drawing.Color.Empty;
            this.xlblUserName.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xlblUserName.Location = new System.Drawing.Point(105, 54);
            this.xlblUserName.Name = "xlblUserName";
            this.xlblUserName.Size = new System.Drawing.Size(43, 13);
            this.xlblUserName.TabIndex = 6;
            this.xlblUserName.Text = "昵称：";
            this.xlblUserName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // pbPortrait
            // 
            this.pbPortrait.BackColor = System.Drawing.Color.Silver;
            this.pbPortrait.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pbPortrait.Location = new System.Drawing.Point(12, 54);
            this.pbPortrait.Name = "pbPortrait";
            this.pbPortrait.Padding = new System.Windows.Forms.Padding(1);
            this.pbPortrait.Size = new System.Drawing.Size(80, 79);
            this.pbPortrait.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pbPortrait.TabIndex = 5;
            this.pbPortrait.TabStop = false;
            this.pbPortrait.MouseClick += new System.Windows.Forms.MouseEventHandler(this.pbPortrait_MouseClick);
            // 
            // ApplyJoinGroupForm
            // 
            this.AcceptButton = this.xbtnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BaseHeight = 437;
            this.BaseWidth = 397;
            this.CancelButton = this.xbtnCancel;
            this.ClientSize = new System.Drawing.Size(397, 437);
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.xbtnCancel);
            this.Controls.Add(this.xbtnOK);
            this.DisplayLocation = new System.Drawing.Point(18, 38);
            this.DisplaySize = new System.Drawing.Size(397, 437);
            this.Name = "ApplyJoinGroupForm";
            this.Padding = new System.Windows.Forms.Padding(1, 22, 13, 4);
            this.Text = "申请加入群";
            this.Load += new System.EventHandler(this.ApplyJoinGroupForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ApplyJoinGroupForm_FormClosing);
            this.pnlContent.ResumeLayout(false);
            this.pnlContent.PerformLayout();
            this.gbReply.ResumeLayout(false);
            this.gbReply.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbPortrait)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
