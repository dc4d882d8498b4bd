/*
 * Builds the header strip of a group conversation window: a windowless group portrait with a
 * drop-down menu, a heat bar painted into its own panel, a bulletin label that managers can edit
 * in place, and a column of picture buttons for settings, inviting, the SMS toggle and the group
 * website. The constructor lays out the designer controls, then loads group data, applies the
 * user's permissions and subscribes to property-change events on the group and user info; those
 * handlers keep the portrait, bulletin and buttons in step and are removed on Disposed or moved by
 * SetGroup. Editing runs from a double-click that shows a lazily created text box, through Enter
 * or Ctrl+Enter or focus loss, into UpdateBulletin, which writes the model and label and starts an
 * asynchronous server update. SendSMS is a toggle that raises SendSMSChanged and picks the SMS
 * button image, and DoDisconect switches all actions on or off with the connection.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using Zenmevio;
using Zenmevio.Utils;
using Zenmevio.Client;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.WndlessControls;
using Microsoft.Win32;
using System.Drawing.Drawing2D;
using Zenmevio.Client.Pc.Controls;



namespace Zenmevio.Client.Pc
{
    public partial class PGConversationTopControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Not a child control: it holds the three heat-bar images and is only drawn onto
        /// pnlHotCtrl inside HotCtrlPaint.
        /// </summary>
        private BizControls.grouptree_hotctrl m_hotCtrl;
        /// <summary>
        /// Backing delegate for SendSMSChanged; only touched through the synchronized add and
        /// remove accessors and the SendSMS setter.
        /// </summary>
        private EventHandler _sendSMSChanged;
        private IFrameworkWindow _framework;
        private PersonalGroup _group;
        /// <summary>
        /// Starts false, so the SMS button first shows its normal image.
        /// </summary>
        private bool _sendSMS;
        /// <summary>
        /// Shared by all picture buttons, the bulletin editor and the heat panel; bulletinToolTip
        /// is kept separate for the label's edit hint.
        /// </summary>
        private ToolTip myToolTip = new ToolTip();
        private ToolTip bulletinToolTip = new ToolTip();
        /// <summary>
        /// Windowless, so it has no handle of its own; _wndlessControls hosts it on pnlPortrait.
        /// </summary>
        private WndlessPortrait imgPortrait;
        private Zenmevio.Client.Pc.WndlessControls.WndlessControlCollection _wndlessControls;
        /// <summary>
        /// Created on the first double-click and then reused, shown and hidden rather than rebuilt.
        /// </summary>
        private Controls.XTextBox _xtxtBulletin;
        private string tip = "双击鼠标左键可修改群公告";
        private string hottip = "群热度:{0}";
        /// <summary>
        /// Last heat value read while connected; while offline the hover tooltip shows this cached
        /// value, which is 0 if it was never read.
        /// </summary>
        private int groupRank = 0;
        /// <summary>
        /// Colour of the dotted bottom line drawn in OnPaint.
        /// </summary>
        Color borderColor = Color.FromArgb(164, 170, 220);

        public PGConversationTopControl(IFrameworkWindow framework, PersonalGroup group)
        {

            // Must run first because every Init method below uses designer controls;
            // InitImageControl also has to precede InitGroupInfo, which writes to imgPortrait.
            InitializeComponent();
            _framework = framework;
            _group = group;
            InitImageControl();
            InitGroupInfo();
            InitPopedom();
            InitEvents();

            this.DoubleBuffered = true;

            //Double Buffered for image panel  and operating panel
            ControlHelper.SetDoubleBuffered(pnlPortrait);
            ControlHelper.SetDoubleBuffered(pnlOperate);
            ControlHelper.SetDoubleBuffered(pnlContainer);
            ControlHelper.SetDoubleBuffered(pnlBulletin);
            ControlHelper.SetDoubleBuffered(pnlHotCtrl);

            // The heat bar has no control of its own, so it is redrawn each time pnlHotCtrl
            // paints.
            pnlHotCtrl.Paint += new PaintEventHandler(HotCtrlPaint);
        }

        public event EventHandler SendSMSChanged
        {
            // Synchronized accessors lock on the instance, so concurrent subscribe and unsubscribe
            // calls cannot lose a handler from the combined delegate.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _sendSMSChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _sendSMSChanged -= value;
            }
        }

        public bool SendSMS
        {
            get
            {
                return _sendSMS;
            }
            set
            {
                // Setting the same value again is silent: no event, no image refresh.
                if (_sendSMS == value)
                {
                    // no effect
                    return;
                }
                _sendSMS = value;
                // The event fires before the image refresh, and handlers already see the new
                // value; with no subscribers the delegate is null and the call is skipped.
                if (_sendSMSChanged != null)
                    _sendSMSChanged(this, EventArgs.Empty);

                InitSMSButton();
            }
        }
        private void InitEvents()
        {
            // Both subscriptions are undone in the Disposed handler and moved by SetGroup;
            // otherwise the group objects would keep this control reachable and keep calling its
            // handlers.
            _group.GroupInfo.PropertiesChanged += GroupInfo_PropertiesChanged;
            _group.UserInfo.PropertiesChanged += UserInfo_PropertiesChanged;
            this.Disposed += new EventHandler(PGConversationTopControl_Disposed);
            this.pnlOperate.Paint += pnlOperate_Paint;
        }

        private void InitImageControl()
        {
            m_hotCtrl = new Zenmevio.Client.Pc.BizControls.grouptree_hotctrl();
            // The bar is assembled from a head, a repeated middle and an end image, laid out
            // horizontally.
            m_hotCtrl.ImageHeader = Zenmevio.Client.Resource.ZenmevioIcons.GroupHotHead;
            m_hotCtrl.ImageMiddle = Zenmevio.Client.Resource.ZenmevioIcons.GroupHotMiddle;
            m_hotCtrl.ImageEnd = Zenmevio.Client.Resource.ZenmevioIcons.GroupHotEnd;
            m_hotCtrl.IsHorz = true;
            // The collection is bound to pnlPortrait, which is where imgPortrait is drawn and
            // receives input.
            _wndlessControls = new WndlessControlCollection(this.pnlPortrait);
            imgPortrait = new WndlessPortrait();
            imgPortrait.AutoSize = false;
            imgPortrait.Portrait = _group.GroupInfo.Portrait.Value;
            imgPortrait.BackgroundImage = Pc.Properties.Resources.portrait;
            imgPortrait.Location = new Point(0, 0);
            imgPortrait.Size = new Size(79, 60);
            // The picture is drawn at 48 pixels inside the 79 by 60 area, with a single
            // rectangular border.
            imgPortrait.PortraitSize = 48;
            imgPortrait.Style = WndlessPortrait.PortraitStyle.RectBorderSingle;
            // Attaches the group menu to the portrait, so the same menu items are reachable from
            // the picture.
            imgPortrait.DropDown = menuDropdown;
            imgPortrait.PortraitCursor = Cursors.Hand;
            // A portrait click opens group settings, the same call as tsGroupSetup and
            // picGroupSetting.
            imgPortrait.PortraitClicked += new EventHandler(imgPortrait_PortraitClicked);
            _wndlessControls.Add(imgPortrait);
        }

        private void imgPortrait_PortraitClicked(object sender, EventArgs e)
        {
            _framework.PersonalGroupManager.ShowGroupSetting(this.FindForm(), _group, GroupOption.Normal);
        }


        private void InitGroupInfo()
        {
            imgPortrait.Portrait = _group.GroupInfo.Portrait.Value;
            // The label shows the bulletin after EncodString, while the editor is filled with the
            // raw model value.
            lblBulletin.Text = _group.GroupInfo.Bulletin.Value.EncodString();
        }



        private void UserInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            // Events may still arrive once the control is disposed; touching its child controls
            // then must be avoided.
            if (IsDisposed) return;

            if (e.ContainsProperty("GroupUserIdentity"))
            {
                // Only a SuperManager may keep SMS on; for anyone else an active toggle is
                // switched off through the setter, so SendSMSChanged still fires, and then the
                // button visibility is reapplied.
                if (_group.UserInfo.GroupUserIdentity.Value != UserIdentity.SuperManager && SendSMS)
                    SendSMS = !SendSMS;
                InitPopedom();
            }
        }

        private void GroupInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            if (IsDisposed) return;

            // One event can carry several properties, so each is checked on its own and both may
            // update together.
            if (e.ContainsProperty("Portrait"))
            {
                imgPortrait.Portrait = _group.GroupInfo.Portrait.Value;
            }
            if (e.ContainsProperty("Bulletin"))
            {
                lblBulletin.Text = _group.GroupInfo.Bulletin.Value.EncodString();
            }
        }

        private void tsGroupSetup_Click(object sender, EventArgs e)
        {
            _framework.PersonalGroupManager.ShowGroupSetting(this.FindForm(), _group, GroupOption.Normal);
        }

        private void HotCtrlPaint(object sender, PaintEventArgs e)
        {
            // The bar is inset 4 pixels top and bottom: for the 60-pixel panel it spans y 4 to 56,
            // a height of 52.
            m_hotCtrl.Bound = new Rectangle(pnlHotCtrl.ClientRectangle.Left,
                pnlHotCtrl.ClientRectangle.Top + 4,
                pnlHotCtrl.ClientRectangle.Width,
                pnlHotCtrl.ClientRectangle.Height - 8);
            // Percent is refreshed only while connected; offline the bar keeps the last value it
            // drew.
            if (_framework.AccountManager.CurrentUser.Status == UserAccountStatus.Connected)
                m_hotCtrl.Percent = (int)_group.GroupInfo.GetHotPercent;
            m_hotCtrl.Draw(e.Graphics);
        }

        /// <summary>
        /// 绘制虚线
        /// </summary>
        /// <param name="paintEventArgs"></param>
        protected override void OnPaint(PaintEventArgs paintEventArgs)
        {
            base.OnPaint(paintEventArgs);

            using (Pen pen = new Pen(borderColor, 1))
            {

                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                // With the designer size 445 by 68 the dots run from (2, 66) to (443, 66); the
                // bottom padding of 5 keeps pnlContainer, which ends at y 63, from covering them.
                paintEventArgs.Graphics.DrawLine(pen, new Point(2, this.Height - 2), new Point(this.Width - 2, this.Height - 2));
            }
        }

        private void pnlOperate_Paint(object sender, PaintEventArgs e)
        {
            using (Pen pen = new Pen(Color.FromArgb(105, 118, 137)))
            {
                // A dark line at x 2 and a light one at x 3 form a two-tone separator on the left
                // edge of the button column, from y 4 to Height minus 4.
                e.Graphics.DrawLine(pen, 2, 4, 2, pnlOperate.Height - 4);
            }

            using (Pen pen = new Pen(Color.FromArgb(182, 191, 206)))
            {
                e.Graphics.DrawLine(pen, 3, 4, 3, pnlOperate.Height - 4);
            }
        }

        /// <summary>
        /// clean resource
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PGConversationTopControl_Disposed(object sender, EventArgs e)
        {
            // Mirrors the two subscriptions made in InitEvents.
            _group.UserInfo.PropertiesChanged -= UserInfo_PropertiesChanged;
            _group.GroupInfo.PropertiesChanged -= GroupInfo_PropertiesChanged;
        }

        private void tsGroupWebSite_Click(object sender, EventArgs e)
        {
            _framework.PersonalGroupManager.VisitGroupWebSite(_group);
        }

        private void tsHistory_Click(object sender, EventArgs e)
        {
            _framework.PersonalGroupManager.ShowGroupMessageHistory(_group);
        }

        private void tsInviteFriends_Click(object sender, EventArgs e)
        {
            _framework.PersonalGroupManager.ShowInviteForm(this.FindForm(), null, _group);
        }

        private void tsClose_Click(object sender, EventArgs e)
        {
            this.FindForm().Close();
        }

        private void InitPopedom()
        {
            if (_group.UserInfo.GroupUserIdentity.Value == UserIdentity.SuperManager || _group.UserInfo.GroupUserIdentity.Value == UserIdentity.Manager || _group.GroupInfo.EnableMemberInvited.Value == PersonalGroupEnableMemberInvited.Enable)
            {
                pnlOperate.Width = 64;
            }
            else
            {
                pnlOperate.Width = 32;
            }
            pnlOperate.Width = 64;

            // Each button's visibility follows its own user flag; picVisitGroupWebsite has no flag
            // here and stays as the designer left it.
            picInviteFriend.Visible = _group.UserInfo.EnableInviteFriends;
            picSendSMS.Visible = _group.UserInfo.EnableGroupSendSMS;
            picGroupSetting.Visible = _group.UserInfo.EnableModifyMyInfo;
            InitSMSButton();
        }

        private void InitSMSButton()
        {
            // Down image while the toggle is on, normal otherwise; this is also the resting image
            // after hover or press.
            if (SendSMS)
            {
                picSendSMS.Image = Pc.Properties.Resources.PG_SMS_Down;
            }
            else
            {
                picSendSMS.Image = Pc.Properties.Resources.PG_SMS;
            }
        }

        private void picSendSMS_MouseHover(object sender, EventArgs e)
        {
            // The Enabled checks keep a disabled button showing the Disable image set by Disable.
            if (picSendSMS.Enabled)
            {
                myToolTip.SetToolTip(picSendSMS, "发送群短信");
                picSendSMS.Image = Pc.Properties.Resources.PG_SMS_Hover;
            }
        }

        private void picSendSMS_MouseUp(object sender, MouseEventArgs e)
        {
            if (picSendSMS.Enabled)
            {
                // On release the image returns to the toggle state rather than a hover image, so a
                // pressed-looking button means SMS is on.
                InitSMSButton();
            }
        }

        private void picSendSMS_MouseDown(object sender, MouseEventArgs e)
        {
            if (picSendSMS.Enabled)
            {
                picSendSMS.Image = Pc.Properties.Resources.PG_SMS_Down;
            }
        }

        private void picSendSMS_MouseLeave(object sender, EventArgs e)
        {
            InitSMSButton();
        }

        private void picSendSMS_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // Only the left button toggles; an exception from a SendSMSChanged handler is
                // caught and logged here.
                if (e.Button == MouseButtons.Left)
                {
                    SendSMS = !SendSMS;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void picGroupSetting_MouseLeave(object sender, EventArgs e)
        {
            picGroupSetting.Image = Pc.Properties.Resources.PG_Setup;
        }

        private void picGroupSetting_MouseHover(object sender, EventArgs e)
        {
            if (picGroupSetting.Enabled)
            {
                myToolTip.SetToolTip(picGroupSetting, "群设置");
                picGroupSetting.Image = Pc.Properties.Resources.PG_Setup_Hover;
            }
        }

        private void picGroupSetting_MouseUp(object sender, MouseEventArgs e)
        {
            if (picGroupSetting.Enabled)
            {
                // After a release the pointer is still over the button, so the hover image comes
                // back rather than the normal one.
                picGroupSetting.Image = Pc.Properties.Resources.PG_Setup_Hover;
            }
        }

        private void picGroupSetting_MouseDown(object sender, MouseEventArgs e)
        {
            picGroupSetting.Image = Pc.Properties.Resources.PG_Setup_Down;
        }

        private void picGroupSetting_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    _framework.PersonalGroupManager.ShowGroupSetting(this.FindForm(), _group, GroupOption.Normal);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void picInviteFriend_MouseDown(object sender, MouseEventArgs e)
        {
            if (picInviteFriend.Enabled)
            {
                picInviteFriend.Image = Pc.Properties.Resources.PG_Invite_Down;
            }
        }

        private void picInviteFriend_MouseLeave(object sender, EventArgs e)
        {
            if (picInviteFriend.Enabled)
            {
                picInviteFriend.Image = Pc.Properties.Resources.PG_Invite;
            }
        }

        private void picInviteFriend_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // A disabled invite button ignores clicks even though the control still raises
                // them.
                if (picInviteFriend.Enabled)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        _framework.PersonalGroupManager.ShowInviteForm(this.FindForm(), null, _group);
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void picInviteFriend_MouseHover(object sender, EventArgs e)
        {
            if (picInviteFriend.Enabled)
            {
                myToolTip.SetToolTip(picInviteFriend, "邀请加入群");
                picInviteFriend.Image = Pc.Properties.Resources.PG_Invite_Hover;
            }
        }

        private void picInviteFriend_MouseUp(object sender, MouseEventArgs e)
        {
            if (picInviteFriend.Enabled)
            {
                picInviteFriend.Image = Pc.Properties.Resources.PG_Invite_Hover;
            }
        }

        private void picVisitGroupWebsite_MouseDown(object sender, MouseEventArgs e)
        {
            if (picVisitGroupWebsite.Enabled)
            {
                picVisitGroupWebsite.Image = Pc.Properties.Resources.PG_Website_Down;
            }
        }

        private void picVisitGroupWebsite_MouseHover(object sender, EventArgs e)
        {
            if (picVisitGroupWebsite.Enabled)
            {
                myToolTip.SetToolTip(picVisitGroupWebsite, "访问群空间");
                picVisitGroupWebsite.Image = Pc.Properties.Resources.PG_Website_Hover;
            }
        }

        private void picVisitGroupWebsite_MouseUp(object sender, MouseEventArgs e)
        {
            if (picVisitGroupWebsite.Enabled)
            {
                picVisitGroupWebsite.Image = Pc.Properties.Resources.PG_Website_Hover;
            }
        }

        private void picVisitGroupWebsite_MouseLeave(object sender, EventArgs e)
        {
            if (picVisitGroupWebsite.Enabled)
            {
                picVisitGroupWebsite.Image = Pc.Properties.Resources.PG_Website;
            }
        }

        private void picVisitGroupWebsite_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (picVisitGroupWebsite.Enabled)
                {
                    if (e.Button == MouseButtons.Left)
                    {
                        _framework.PersonalGroupManager.VisitGroupWebSite(_group);
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        public void Disable()
        {
            // Each button gets its Disable image and is disabled, along with the portrait panel;
            // Enable puts back the normal images and reverses every flag.
            picGroupSetting.Image = Pc.Properties.Resources.PG_Setup_Disable;
            picGroupSetting.Enabled = false;
            picSendSMS.Image = Pc.Properties.Resources.PG_SMS_Disable;
            picSendSMS.Enabled = false;
            picInviteFriend.Image = Pc.Properties.Resources.PG_Invite_Disable;
            picInviteFriend.Enabled = false;
            picVisitGroupWebsite.Image = Pc.Properties.Resources.PG_Website_Disable;
            picVisitGroupWebsite.Enabled = false;
            pnlPortrait.Enabled = false;
        }

        public void Enable()
        {
            picGroupSetting.Image = Pc.Properties.Resources.PG_Setup;
            picGroupSetting.Enabled = true;
            picSendSMS.Image = Pc.Properties.Resources.PG_SMS;
            picSendSMS.Enabled = true;
            picInviteFriend.Image = Pc.Properties.Resources.PG_Invite;
            picInviteFriend.Enabled = true;
            picVisitGroupWebsite.Image = Pc.Properties.Resources.PG_Website;
            picVisitGroupWebsite.Enabled = true;
            pnlPortrait.Enabled = true;
        }

        public void SetGroup(PersonalGroup group)
        {
            // Unsubscribing from the old group first means it no longer calls into this control
            // once the new group is set.
            _group.GroupInfo.PropertiesChanged -= GroupInfo_PropertiesChanged;
            _group.UserInfo.PropertiesChanged -= UserInfo_PropertiesChanged;
            _group = group;
            _group.GroupInfo.PropertiesChanged += GroupInfo_PropertiesChanged;
            _group.UserInfo.PropertiesChanged += UserInfo_PropertiesChanged;
        }

        private void lblBulletin_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // Only managers and super managers may edit; for anyone else the double-click does
                // nothing.
                if (!_group.UserInfo.IsManagerOrSuperManager)
                {
                    return;
                }
                lblBulletin.Visible = false;
                if (null == _xtxtBulletin)
                {
                    _xtxtBulletin = new Zenmevio.Client.Pc.Controls.XTextBox();
                    pnlBulletinEx.Controls.Add(_xtxtBulletin);
                    _xtxtBulletin.BackColor = Color.White;
                    _xtxtBulletin.ForeColor = Color.Black;
                    _xtxtBulletin.ScrollBars = ScrollBars.Vertical;
                    // The box covers the label's area minus its padding; with zero padding and the
                    // designer size it sits at (0, 0) and measures 262 by 60.
                    _xtxtBulletin.Location = new Point(lblBulletin.Left, lblBulletin.Top + lblBulletin.Padding.Top);
                    _xtxtBulletin.Size = new Size(lblBulletin.Width - lblBulletin.Padding.Left - lblBulletin.Padding.Right, lblBulletin.Height - lblBulletin.Padding.Top - lblBulletin.Padding.Bottom);
                    _xtxtBulletin.Multiline = true;
                    _xtxtBulletin.BorderStyle = BorderStyle.FixedSingle;
                    _xtxtBulletin.Name = "xtxtBulletin";
                    _xtxtBulletin.MaxLength = 256;
                    _xtxtBulletin.AcceptsReturn = true;
                    // Attached only once, at creation, because the same box is reused for later
                    // edits.
                    _xtxtBulletin.LostFocus += _xtxtBulletin_LostFocus;
                    _xtxtBulletin.KeyPress += _xtxtBulletin_KeyPress;
                    _xtxtBulletin.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                }
                else if (!_xtxtBulletin.Visible)
                {
                    _xtxtBulletin.Visible = true;
                }
                // The editor is filled with the raw bulletin from the model, not the encoded text
                // shown in the label.
                _xtxtBulletin.Focus();
                _xtxtBulletin.Text = _group.GroupInfo.Bulletin.Value;
                string toolTip;
                // The hint follows the same setting that the KeyPress handler uses to decide which
                // key commits.
                bool sendEnter = _framework.AccountManager.CurrentUser.Configuration.UserSetting.ConversationSetting.SendMessageByEnterKey.Value;
                if (sendEnter)
                {
                    toolTip = "Ctrl+Enter键换行，Enter键提交修改。";
                }
                else
                {
                    toolTip = "Enter键换行，Ctrl+Enter键提交修改。";
                }
                myToolTip.SetToolTip(_xtxtBulletin, toolTip);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void _xtxtBulletin_LostFocus(object sender, EventArgs e)
        {
            // UpdateBulletin hides the box before anything else, so a focus loss caused by that
            // hiding returns here instead of saving a second time.
            if (!_xtxtBulletin.Visible)
            {
                return;
            }

            UpdateBulletin();
        }

        private void _xtxtBulletin_KeyPress(object sender, KeyPressEventArgs e)
        {
            myToolTip.Hide(this.ParentForm);
            bool sendEnter = _framework.AccountManager.CurrentUser.Configuration.UserSetting.ConversationSetting.SendMessageByEnterKey.Value;
            // Space, carriage return or line feed typed with the caret at position 0 is swallowed,
            // so the bulletin cannot begin with blank space or an empty line.
            if (e.KeyChar == ' ' || e.KeyChar == '\r' || e.KeyChar == '\n')
            {
                if (_xtxtBulletin.SelectionStart == 0)
                {
                    e.Handled = true;
                }
            }
            if (e.KeyChar == '\r' || e.KeyChar == '\n')
            {
                // Commits when the Ctrl state differs from the setting: with Enter-to-send on,
                // plain Enter gives false XOR true and commits, while Ctrl+Enter gives true XOR
                // true and inserts a line break; with the setting off it is the reverse.
                if (((ModifierKeys & Keys.Control) == Keys.Control) ^ sendEnter)
                {
                    UpdateBulletin();
                    e.Handled = true;
                    return;
                }
                else
                {
                    // On the line-break path an empty box refuses the break, and a box already
                    // holding ten line feeds splits into 11 parts, so further breaks are refused.
                    if (_xtxtBulletin.Text == "")
                    {
                        e.Handled = true;
                    }
                    string[] arr = _xtxtBulletin.Text.Split("\n".ToCharArray());
                    int count = arr.Length;
                    if (count > 10)
                    {
                        e.Handled = true;
                    }
                }
            }
        }

        private bool CheckBulletin()
        {
            return true;
        }

        private void UpdateBulletin()
        {
            // The editor closes and the label returns first, so even an unchanged edit ends
            // editing.
            _xtxtBulletin.Visible = false;
            lblBulletin.Visible = true;
            // The comparison uses the untrimmed text, so text differing from the stored bulletin
            // only in surrounding whitespace still goes on to be trimmed and sent.
            if (_group.GroupInfo.Bulletin.Value == _xtxtBulletin.Text)
            {
                // no changed
                return;
            }
            _xtxtBulletin.Text = _xtxtBulletin.Text.Trim();
            // The model and label take the new text before the server call is made.
            _group.GroupInfo.Bulletin.Value = _xtxtBulletin.Text;
            lblBulletin.Text = _xtxtBulletin.Text.EncodString();
            var op = new AsyncBizOperation();
            op.ZenmevioError += op_ZenmevioError;
            // The model and label are already updated before the server replies; failures arrive
            // through op_ZenmevioError.
            _framework.AccountManager.CurrentUser.PersonalGroupManager.AsyncUpdateGroupInfo(_group, op);
        }

        void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            try
            {
                // Reloads the label from the model's current bulletin and shows the error summary
                // with this control as owner; failures here are only logged.
                lblBulletin.Text = _group.GroupInfo.Bulletin.Value.EncodString();
                _framework.UnifiedMessageBox.ShowError(this, e.Summary);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void lblBulletin_MouseEnter(object sender, EventArgs e)
        {
        }

        public void DoDisconect(bool isConected)
        {
            // True calls Enable and false calls Disable; the menu and the whole button column are
            // then switched too, so buttons are also blocked through their parent panel.
            if (isConected)
            {
                Enable();
            }
            else
            {
                Disable();
            }
            menuDropdown.Enabled = isConected;
            pnlOperate.Enabled = isConected;
        }

        private void lblBulletin_MouseHover(object sender, EventArgs e)
        {
            try
            {
                if (!_group.UserInfo.IsManagerOrSuperManager)
                {
                    return;
                }
                // The edit hint is shown only to users who may edit, the same rule as the
                // double-click.
                bulletinToolTip.SetToolTip(lblBulletin, tip);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }

        }

        private void pnlHotCtrl_MouseHover(object sender, EventArgs e)
        {
            // Offline, the cached groupRank is used; for example a cached 35 turns the format's
            // {0} into 35.
            if (_framework.AccountManager.CurrentUser.Status == UserAccountStatus.Connected)
                groupRank = (int)_group.GroupInfo.GetHotPercent;
            string tip = string.Format(hottip, groupRank);
            myToolTip.SetToolTip(pnlHotCtrl, tip);
        }

        private void pnlHotCtrl_MouseLeave(object sender, EventArgs e)
        {
            myToolTip.Hide(pnlHotCtrl);
        }

        private void pnlHotCtrl_MouseClick(object sender, MouseEventArgs e)
        {
            String clsSetting = _framework.AccountManager.CurrentUser.Configuration.SystemSetting.SysClientSetting.NN_GroupScoreRuleUrl;
            // A null or empty URL in the system settings makes the click do nothing.
            if (clsSetting != null && clsSetting != string.Empty)
                ShellHelper.StartUrl(
                    clsSetting,
                    null);
        }

        private void menuDropdown_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                // Re-read on every opening, so a change of invite permission since the last
                // opening applies; the other items are not adjusted here.
                tsInviteFriends.Enabled = _group.UserInfo.EnableInviteFriends;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }
    }
}
