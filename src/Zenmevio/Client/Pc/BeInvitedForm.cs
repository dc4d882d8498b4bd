/*
 * Shows who invited the user to which group, with links and the group portrait, and sends the
 * accept request when Join is clicked. The constructor stores the framework window, group and
 * inviter, builds the controls, fills the label, and subscribes to the group's property changes
 * and the current user's status changes. BeInvitedForm_FormClosed removes those two subscriptions.
 * Join first checks the join limit locally. If the limit blocks it, Join shows an error or a VIP
 * hint and stops. Otherwise it disables itself and starts an AsyncBizOperation whose Successed
 * closes the form and whose ZenmevioError reports the failure.
 */
using System;
using System.Windows.Forms;
using Zenmevio.Client.Resource;
using WelreTia;
using System.Drawing;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.BizControls;
using Core = WelreTia;
using Zenmevio.Utils;
using Zenmevio.Common;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Dialog that accepts or declines a group invitation. It checks the join limit before sending
    /// the accept request.
    /// </summary>
    public class BeInvitedForm : XIMDialog
    {
        /// <summary>
        /// Null when no framework window was given.
        /// </summary>
        private Core.User CurrentUser
        {
            get
            {
                if (this._framework != null)
                    return _framework.AccountManager.CurrentUser;
                return null;
            }
        }

        /// <summary>
        /// Supplies the account manager, contact manager and message box used by the handlers, so
        /// nearly every member reads it.
        /// </summary>
        IFrameworkWindow _framework;
        /// <summary>
        /// The offered group. Its raw URI is both the key sent with the request and the key for the
        /// existing-membership lookup in xbtnJoin_Click.
        /// </summary>
        Core.PersonalGroup _inviteGroup;
        /// <summary>
        /// Passed unchanged to AsyncHandleGroupInvite as the inviter of the reply.
        /// </summary>
        Core.Contact _inviter;
        /// <summary>
        /// Holds the operation of the latest join request. Each click that passes the limit check
        /// replaces it with a new one.
        /// </summary>
        AsyncBizOperation op;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlMain;
        private HtmlLabel lblInviteInfo;
        private System.Windows.Forms.Panel pnlPortrait;
        private System.Windows.Forms.PictureBox picPortrait;
        private XButton xbtnJoin;
        private XButton xbtnCancel;

        /// <summary>
        /// group and inviter are dereferenced right away, in UpdateInfo and in the event hookups,
        /// so neither may be null.
        /// </summary>
        public BeInvitedForm(IFrameworkWindow wnd, Core.PersonalGroup group, Core.Contact inviter)
        {
            this._framework = wnd;
            this._inviteGroup = group;
            this._inviter = inviter;

            // Must run before the lines below, which all use controls it creates.
            InitializeComponent();

            // Index 0 puts pnlMain at the top of the z-order, above the buttons.
            this.Controls.SetChildIndex(this.pnlMain, 0);

            // The default portrait shows until GroupInfo raises PropertiesChanged with the real
            // one.
            this.picPortrait.Image = Resource.ZenmevioPortrait.GetDefaultGroupPortrait(96, 96);
            this.UpdateInfo(group, inviter);

            this.lblInviteInfo.LabelLinkClick += new EventHandler<LabelLinkClickEventArgs>(lblInviteInfo_LabelLinkClick);
            this._inviteGroup.GroupInfo.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(GroupInfo_PropertiesChanged);
            // This dereferences _framework directly, so a null window fails here in the
            // constructor even though CurrentUser tolerates null.
            this._framework.AccountManager.CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
        }

        /// <summary>
        /// Reloads the portrait on every group property change, not only when the portrait itself
        /// changed.
        /// </summary>
        void GroupInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            // A property change can arrive after the form is disposed, and assigning the image
            // then would fail.
            if (this.IsDisposed) return;
            try
            {
                this.picPortrait.Image = this._inviteGroup.GroupInfo.Portrait;
            }
            catch (Exception ex)
            {
                Client.Utils.ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Events for any status change arrive here. Only the new status decides whether to close.
        /// </summary>
        void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            try
            {
                // Any status other than Online closes the dialog. Closing also runs FormClosed,
                // which unhooks both external events.
                if (e.NewStatus != UserAccountStatus.Online)
                {
                    this.Close();
                }
            }
            catch (Exception ex)
            {
                Client.Utils.ClientLogger.WriteException(ex);
            }
        }


        /// <summary>
        /// Both names go through the same truncate-then-encode steps. The result reads as the
        /// inviter link, then the fixed text, then the group link, then a full-width exclamation
        /// mark.
        /// </summary>
        private void UpdateInfo(Core.PersonalGroup group, Core.Contact inviteContact)
        {
            // Truncate to 11 characters before HTML-encoding. Encoding first could let the
            // ellipsis cut an entity in half.
            string groupName = StringHelper.GetPaddingStringEndEllipsis(group.GroupInfo.Name.Value, 11);
            groupName = StringHelper.EncodString(groupName);
            string inviteName = StringHelper.GetPaddingStringEndEllipsis(inviteContact.DisplayName, 11);
            inviteName = StringHelper.EncodString(inviteName);
            // The href carries the raw URI. The link-click handler parses it back with IicUri to
            // decide between contact and group.
            string groupLink = string.Format("<a href='{0}'>{1}（{2}）</a>", group.Uri.Raw, groupName, group.Uri.Id);
            string inviteLink = string.Format("<a href='{0}'>{1}（{2}）</a>", inviteContact.Uri.Raw, inviteName, inviteContact.Uri.Id);
            this.lblInviteInfo.Text = string.Format("{0}"
                + "邀请您加入群 {1}！", inviteLink, groupLink);
        }

        void lblInviteInfo_LabelLinkClick(object sender, LabelLinkClickEventArgs e)
        {
            try
            {
                // A click without a URL does nothing.
                if (string.IsNullOrEmpty(e.Url))
                    return;
                IicUri uri = new IicUri(e.Url);
                // Contact URIs are tested first. A URI that is neither a contact nor of type Group
                // is ignored.
                if (uri.IsContact)
                {
                    this._framework.ContactManager.ShowContactDetail(this, uri.Raw);
                }
                else if (uri.Type == IicUriType.Group && this._inviteGroup != null)
                {
                    // Opens the info view of the stored invited group rather than one parsed from
                    // the URL. The label only holds the two links UpdateInfo wrote.
                    ApplyForJoinForm frm = new ApplyForJoinForm(this._framework, this._inviteGroup, ApplyForJoinForm.FormKind.GroupInfo);
                    Client.Utils.ControlHelper.ShowDialogCenterOnParent(frm, this);
                }
            }
            catch (Exception ex)
            {
                Client.Utils.ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Validates the join limit locally before any request is sent. A blocked check never
        /// reaches the server.
        /// </summary>
        private void xbtnJoin_Click(object sender, EventArgs e)
        {
            try
            {
                // Free slots left: the join limit minus groups counted by CountButNotSuperManager.
                // E.g. limit 20 with 20 counted gives 0, which blocks the join; limit 20 with 18
                // counted gives 2, which allows it.
                int countlimit=this.CurrentUser.ValueAddedService.JoinGroupLimit - this.CurrentUser.PersonalGroups.CountButNotSuperManager;
                // The indexer returns null when the user is not yet in this group. If the user is
                // already a member, the limit is skipped because joining adds no new group.
                if (countlimit <= 0 && this.CurrentUser.PersonalGroups[this._inviteGroup.Uri.Raw] == null)
                {
                    if (this.CurrentUser.IsVip)
                    {
                        // A VIP is already at the highest tier, so only an error is shown, with no
                        // upgrade offer.
                        this._framework.UnifiedMessageBox.ShowError(this.Owner, StringTable.VipNotify.JoinGroup_UpperLimit, VipServiceHelper.GetJoinGroupLimitString(this.CurrentUser));
                    }
                    else
                    {

                        // Unlike the server-side "vip" error path, this hint also appends the
                        // current limit text.
                        VipHintDialog dlg = new VipHintDialog(CurrentUser);
                        dlg.SetHintText(StringTable.VipNotify.JoinGroup_VipSubOnline + "\r\n\r\n" + VipServiceHelper.GetJoinGroupLimitString(CurrentUser));
                        dlg.XbtnOK.Text = StringTable.VipNotify.SubVipServer;
                        // OK opens VIP management and leaves this dialog open. Any other result
                        // closes the invite dialog.
                        if (Client.Utils.ControlHelper.ShowDialogCenterOnParent(dlg, this.Owner) == DialogResult.OK)
                        {
                            this._framework.AccountManager.VipManager();
                        }
                        else
                        {
                            this.Close();
                        }

                    }
                    // Both branches stop here, so the button stays enabled and no request goes
                    // out.
                    return;
                }

                // Disabled so a second click cannot start a second request. It is re-enabled only
                // on the error path.
                this.xbtnJoin.Enabled = false;
                // A fresh operation per request, so events from an earlier attempt are not tied to
                // this one.
                this.op = new AsyncBizOperation();

                // The request is keyed by the group's raw URI and carries the stored inviter.
                this._framework.AccountManager.CurrentUser.PersonalGroupManager.AsyncHandleGroupInvite(
                    this._inviteGroup.Uri.Raw, this._inviter, true, this.op);

                this.op.Successed += new EventHandler(op_Successed);
                this.op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
            }
            catch (Exception ex)
            {
                Client.Utils.ClientLogger.WriteException(ex);
                // Logs the failure to SoldetiaManager with the server time. The b attribute is left
                // empty.
                string record = string.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>",
                   Core.User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"), "", "sipc", "处理邀请结果发生错误");
                _framework.AccountManager.CurrentUser.SoldetiaManager.Record(record);
            }
        }

        /// <summary>
        /// Closing also runs BeInvitedForm_FormClosed, which unhooks the group and status events.
        /// </summary>
        void op_Successed(object sender, EventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                Client.Utils.ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Reached when the server rejects the request started by xbtnJoin_Click.
        /// </summary>
        void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            try
            {
                // The error description "vip" marks the server-side group limit, as opposed to
                // other failures that show e.Summary.
                if (e.Description == "vip")
                {
                    // A VIP sees only the limit error and then falls through to re-enable the join
                    // button.
                    if (this._framework.AccountManager.CurrentUser.IsVip)
                    {
                        this._framework.UnifiedMessageBox.ShowError(this, StringTable.VipNotify.JoinGroup_UpperLimit,
                            VipServiceHelper.GetJoinGroupLimitString(this._framework.AccountManager.CurrentUser));
                    }
                    else
                    {
                        VipHintDialog dlg = new VipHintDialog(this._framework.AccountManager.CurrentUser);
                        dlg.SetHintText(StringTable.VipNotify.JoinGroup_VipSubOnline);
                        dlg.XbtnOK.Text = StringTable.VipNotify.SubVipServer;
                        if (Client.Utils.ControlHelper.ShowDialogCenterOnParent(dlg, this) == DialogResult.OK)
                        {
                            this._framework.AccountManager.VipManager();
                        }
                        // Returning here skips re-enabling the join button, so after this hint the
                        // button stays disabled.
                        return;
                    }
                }
                else
                {
                    // Any other failure shows the server's summary and lets the user try again.
                    this._framework.UnifiedMessageBox.ShowError(this, e.Summary);
                }
                this.xbtnJoin.Enabled = true;
            }
            catch (Exception ex)
            {
                Client.Utils.ClientLogger.WriteException(ex);
            }
        }


        /// <summary>
        /// The button is also the form's CancelButton with DialogResult.Cancel, so pressing Escape
        /// runs this handler too.
        /// </summary>
        private void xbtnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Runs on every close path: Cancel, success, and going offline.
        /// </summary>
        private void BeInvitedForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // A freshly built delegate still removes the earlier subscription, because
                // delegate equality compares the target and the method.
                this._inviteGroup.GroupInfo.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(GroupInfo_PropertiesChanged);
                this._framework.AccountManager.CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
            }
            catch (Exception ex)
            {
                Client.Utils.ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Worked example: the portrait panel has Top 34 and Height 64, so its center is 66. A
        /// 13-pixel label gets Top 34 + 32 - 6 = 60, using integer division. A label at its
        /// 60-pixel maximum gets Top 34 + 32 - 30 = 36.
        /// </summary>
        private void lblInviteInfo_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Centers the label vertically on the portrait panel. This is re-run whenever
                // AutoResizeHeight changes the label's height.
                this.lblInviteInfo.Top = this.pnlPortrait.Top + this.pnlPortrait.Height / 2 - this.lblInviteInfo.Height / 2;
            }
            catch (Exception ex)
            {
                Client.Utils.ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Same target as the group link in the label: the info view of the invited group.
        /// </summary>
        private void picPortrait_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (this._inviteGroup != null)
                {
                    ApplyForJoinForm frm = new ApplyForJoinForm(this._framework, this._inviteGroup, ApplyForJoinForm.FormKind.GroupInfo);
                    Client.Utils.ControlHelper.ShowDialogCenterOnParent(frm, this);
                }
            }
            catch (Exception ex)
            {
                Client.Utils.ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Disposes the designer container when present, then lets the base dialog release the
        /// controls.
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
        /// Lays out a 64x64 silver panel whose 1-pixel padding frames the stretched portrait. The
        /// label sits to its right and grows from 13 to 60 pixels high. Join and Cancel sit below.
        /// Join is the AcceptButton, so Enter triggers it. pnlMain is added after the buttons and
        /// so lands at the back, which is why the constructor moves it to index 0.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlMain = new System.Windows.Forms.Panel();
            this.lblInviteInfo = new HtmlLabel();
            this.pnlPortrait = new System.Windows.Forms.Panel();
            this.picPortrait = new System.Windows.Forms.PictureBox();
            this.xbtnJoin = new XButton();
            this.xbtnCancel = new XButton();
            this.pnlMain.SuspendLayout();
            this.pnlPortrait.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picPortrait)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.Transparent;
            this.pnlMain.Controls.Add(this.lblInviteInfo);
            this.pnlMain.Controls.Add(this.pnlPortrait);
            this.pnlMain.Location = new System.Drawing.Point(5, 3);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(427, 139);
            this.pnlMain.TabIndex = 3;
            // 
            // lblInviteInfo
            // 
            this.lblInviteInfo.AutoResizeHeight = true;
            this.lblInviteInfo.LinkColor = System.Drawing.Color.Blue;
            this.lblInviteInfo.Location = new System.Drawing.Point(90, 58);
            this.lblInviteInfo.MaximumSize = new System.Drawing.Size(327, 60);
            this.lblInviteInfo.MinimumSize = new System.Drawing.Size(100, 13);
            this.lblInviteInfo.Name = "lblInviteInfo";
            this.lblInviteInfo.ShowBackgroundImage = false;
            this.lblInviteInfo.Size = new System.Drawing.Size(327, 13);
            this.lblInviteInfo.TabIndex = 1;
            this.lblInviteInfo.Text = "邀请加入群";
            this.lblInviteInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblInviteInfo.UseMnemonic = false;
            this.lblInviteInfo.SizeChanged += new System.EventHandler(this.lblInviteInfo_SizeChanged);
            // 
            // pnlPortrait
            // 
            this.pnlPortrait.BackColor = System.Drawing.Color.Silver;
            this.pnlPortrait.Controls.Add(this.picPortrait);
            this.pnlPortrait.Location = new System.Drawing.Point(15, 34);
            this.pnlPortrait.Name = "pnlPortrait";
            this.pnlPortrait.Padding = new System.Windows.Forms.Padding(1);
            this.pnlPortrait.Size = new System.Drawing.Size(64, 64);
            this.pnlPortrait.TabIndex = 0;
            // 
            // picPortrait
            // 
            this.picPortrait.BackColor = System.Drawing.Color.White;
            this.picPortrait.Dock = System.Windows.Forms.DockStyle.Fill;
            this.picPortrait.Location = new System.Drawing.Point(1, 1);
            this.picPortrait.Name = "picPortrait";
            this.picPortrait.Size = new System.Drawing.Size(62, 62);
            this.picPortrait.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.picPortrait.TabIndex = 1;
            this.picPortrait.TabStop = false;
            this.picPortrait.MouseClick += new System.Windows.Forms.MouseEventHandler(this.picPortrait_MouseClick);
            // 
            // xbtnJoin
            // 
            this.xbtnJoin.AutoArrangementX = true;
            this.xbtnJoin.AutoSizeToImage = false;
            this.xbtnJoin.BackColor = System.Drawing.Color.Transparent;
            this.xbtnJoin.BackgroundImageDisable = null;
            this.xbtnJoin.BackgroundImageDown = null;
            this.xbtnJoin.BackgroundImageHover = null;
            this.xbtnJoin.ChangeSkin = true;
            this.xbtnJoin.Location = new System.Drawing.Point(266, 148);
            this.xbtnJoin.Name = "xbtnJoin";
            this.xbtnJoin.Size = new System.Drawing.Size(75, 23);
            this.xbtnJoin.TabIndex = 0;
            this.xbtnJoin.Text = "加入";
            this.xbtnJoin.UseVisualStyleBackColor = false;
            this.xbtnJoin.Click += new System.EventHandler(this.xbtnJoin_Click);
            // 
            // xbtnCancel
            // 
            this.xbtnCancel.AutoArrangementX = true;
            this.xbtnCancel.AutoSizeToImage = false;
            this.xbtnCancel.BackColor = System.Drawing.Color.Transparent;
            this.xbtnCancel.BackgroundImageDisable = null;
            this.xbtnCancel.BackgroundImageDown = null;
            this.xbtnCancel.BackgroundImageHover = null;
            this.xbtnCancel.ChangeSkin = true;
            this.xbtnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.xbtnCancel.Location = new System.Drawing.Point(347, 148);
            this.xbtnCancel.Name = "xbtnCancel";
            this.xbtnCancel.Size = new System.Drawing.Size(75, 23);
            this.xbtnCancel.TabIndex = 2;
            this.xbtnCancel.Text = "取消";
            this.xbtnCancel.UseVisualStyleBackColor = false;
            this.xbtnCancel.Click += new System.EventHandler(this.xbtnCancel_Click);
            // 
            // BeInvitedForm
            // 
            this.AcceptButton = this.xbtnJoin;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BaseHeight = 252;
            this.BaseWidth = 469;
            this.CancelButton = this.xbtnCancel;
            this.ClientSize = new System.Drawing.Size(469, 252);
            this.Controls.Add(this.xbtnCancel);
            this.Controls.Add(this.xbtnJoin);
            this.Controls.Add(this.pnlMain);
            this.DisplayLocation = new System.Drawing.Point(15, 15);
            this.DisplaySize = new System.Drawing.Size(469, 252);
            this.Name = "BeInvitedForm";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 43);
            this.Text = "邀请加入群";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BeInvitedForm_FormClosed);
            this.pnlMain.ResumeLayout(false);
            this.pnlPortrait.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picPortrait)).EndInit();
            this.ResumeLayout(false);
        }
    }

}
