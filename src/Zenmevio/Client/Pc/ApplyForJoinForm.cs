/*
 * Displays one group's details in a dialog and, in apply mode, lets the current user send a join
 * request. The constructor fills the labels through UpdateGroupInfo, then adjusts the layout and
 * buttons for the chosen FormKind, and subscribes to group property changes and user status
 * changes. OnClosed removes both subscriptions. A portrait download started by UpdateGroupInfo
 * reports back through GroupInfo_PropertiesChanged. The OK handler either stores the typed note,
 * or checks the join quota and passes the note and the caller's operation to the group manager
 * before closing.
 */
using System;
using System.Windows.Forms;
using Zenmevio.Client;
using Zenmevio.Client.Pc.Controls;
using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;
using Zenmevio.Client.Pc.BizControls;
using System.ComponentModel;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// Shows a group's details read-only (GroupInfo) or with a join request note (ApplyGroup).
    /// </summary>
    public class ApplyForJoinForm : XIMDialog
    {
        /// <summary>
        /// The constructor uses this value to pick the layout, and OnActivated uses it to pick the
        /// focus target.
        /// </summary>
        public enum FormKind
        {
            GroupInfo = 0,
            ApplyGroup = 1,
        }
        #region private members

        #region instances

        /// <summary>
        /// Supplies the account manager behind CurrentUser, the unified message box and the VIP
        /// manager entry point.
        /// </summary>
        IFrameworkWindow _framework;
        /// <summary>
        /// 需要显示信息的群称为 OwnerGroup
        /// </summary>
        public PersonalGroup _personalgroup;
        /// <summary>
        /// Set once in the constructor and never changed afterward.
        /// </summary>
        FormKind _kind;
        /// <summary>
        /// Within this class it is written only on the no-operation path of xbtnOK_Click, so it
        /// stays null after Cancel or after a request is sent.
        /// </summary>
        String _applyNote;

        /// <summary>
        /// Null when the three-argument constructor is used. Otherwise it is only handed to
        /// AsyncApplyJoinGroup and not touched again here.
        /// </summary>
        AsyncBizOperation _op;
        #endregion

        #region properties

        /// <summary>
        /// This is read fresh on each access, so every handler sees the account manager's current
        /// user at that moment.
        /// </summary>
        User CurrentUser { get { return _framework.AccountManager.CurrentUser; } }

        /// <summary>
        /// 要显示的群信息
        /// </summary>
        internal PersonalGroup OwnedGroup { get { return _personalgroup; } }

        /// <summary>
        /// 修改申请的说明
        /// </summary>
        public String ApplyNote
        {
            get { return _applyNote; }
            internal set { _applyNote = value; }
        }

        #endregion
        #endregion

        /// <summary>
        /// pg: 要申请加入的群，不能用 CurrentUser.personalGroup 的，这个东西需要要求登录
        /// </summary>
        public ApplyForJoinForm(IFrameworkWindow framework, PersonalGroup pg, FormKind kind, AsyncBizOperation op)
        {
            // This must come first, because the manager below wraps ricIntroduce, which only
            // exists after InitializeComponent.
            InitializeComponent();
            m_ManagerIntroduce = new Zenmevio.Client.Pc.BizControls.ChatEditCtrlManager(ricIntroduce, false);
            m_ManagerIntroduce.DefaultTextFont = this.Font;
            m_ManagerIntroduce.UseDefaultFont = true;
            // The conversion and symbol settings must be in place before UpdateGroupInfo appends
            // the introduction text through this manager.
            m_ManagerIntroduce.ConvertString = new DelegateConvert(Zenmevio.Utils.StringHelper.EncodString);
            // Symbols are converted only when the animated GIF control is registered.
            if (EnvHelper.DynamicGifCtlRegistered)
                m_ManagerIntroduce.ConvertSymbol = true;
            m_ManagerIntroduce.SympolSize = new System.Drawing.Size(14, 14);
            #region UI initiliaztion
            _framework = framework;
            _personalgroup = pg;
            _op = op;
            _kind = kind;
            //这个控件要轮流在最顶层显示
            Controls.SetChildIndex(this.pnlContent, 0);
            // This is a placeholder portrait. UpdateGroupInfo may replace it with the joined
            // group's portrait, or start a download that later raises PropertiesChanged.
            this.xpbPortrait.Image = ZenmevioPortrait.GetDefaultGroupPortrait(96, 96);
            // This runs before the switch and before the event subscriptions. A PropertiesChanged
            // event raised during it therefore reaches no handler of this form.
            UpdateGroupInfo();

            switch (_kind)
            {
                case FormKind.ApplyGroup:
                    {
                        // The note input stays visible only for validate types other than AllAgree
                        // and AllReject.
                        if (_personalgroup.GroupInfo.ValidateType.Value == PersonalGroupValidateType.AllAgree ||
                            _personalgroup.GroupInfo.ValidateType.Value == PersonalGroupValidateType.AllRejct)
                        {
                            //隐藏输入区
                            this.pnlApplyNote.Visible = false;
                            // pnlApplyNote starts at y = 212, so a height of 220 cuts it off.
                            this.pnlContent.Height = 220;//设置到足够高度，强迫下部区域不显示
                        }
                        // In apply mode, Enter presses OK, and the designer gives OK the
                        // DialogResult OK.
                        this.AcceptButton = xbtnOK;
                        this.Text = String.Format("申请加入群 - {0}", _personalgroup.GroupInfo.Name.Value);
                        break;
                    }
                case FormKind.GroupInfo:
                    {
                        // In info mode the note panel is hidden whatever the validate type is. OK
                        // is hidden as well, so Enter and Escape both go to the relabelled Cancel
                        // button.
                        this.pnlApplyNote.Visible = false;
                        this.pnlContent.Height = 220;
                        this.xbtnOK.Visible = false;
                        this.xbtnCancel.Text = "关闭";
                        this.AcceptButton = xbtnCancel;
                        this.Text = String.Format("{0}", _personalgroup.GroupInfo.Name.Value);
                        break;
                    }
            }

            // Subscribed after UpdateGroupInfo and removed in OnClosed.
            _personalgroup.GroupInfo.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(GroupInfo_PropertiesChanged);
            // Paired with the removal in OnClosed, so these lines and those must change together.
            CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
            this.MinimizeBox = false;

            #endregion
        }

        /// <summary>
        /// Without an operation, OK only records the note and closes.
        /// </summary>
        public ApplyForJoinForm(IFrameworkWindow framework, PersonalGroup pg, FormKind kind)
            :this(framework,pg,kind,null)
        {
        }

        /// <summary>
        /// Both subscriptions are removed before base.OnClosed runs. A failure while removing them
        /// is logged and does not skip the base call.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            try
            {
                // Unsubscribing with new delegate instances works because delegates compare equal
                // by target and method. Without this, the group and user would keep the closed
                // form alive and keep calling its handlers.
                CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
                _personalgroup.GroupInfo.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(GroupInfo_PropertiesChanged);
            }
            catch(Exception ex){ClientLogger.WriteException(ex);}
            base.OnClosed(e);
        }

        void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            try
            {
                // Any status other than Online closes the dialog. Applying needs a logged-in
                // session.
                if (e.NewStatus != UserAccountStatus.Online)
                    this.Close();
            }
            catch (Exception ex) { ClientLogger.WriteException(ex); }
        }

        /// <summary>
        /// The sender and the event arguments are ignored. The image always comes from the stored
        /// group, not from the event.
        /// </summary>
        void GroupInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            // PropertiesChanged may still arrive after the form is disposed. Touching its controls
            // then would throw.
            if (this.IsDisposed)
                return;
            try
            {
                // Every property change re-reads the portrait, not only portrait changes.
                this.xpbPortrait.Image = _personalgroup.GroupInfo.Portrait;
            }
            catch (Exception ex) { ClientLogger.WriteException(ex); }
        }

        /// <summary>
        /// Created in the constructor right after InitializeComponent. UpdateGroupInfo relies on it
        /// being set.
        /// </summary>
        private ChatEditCtrlManager m_ManagerIntroduce;

        /// <summary>
        /// Called only from the constructor. It copies the group fields into the labels, sets the
        /// validation notice, and chooses between a joined group's portrait and an asynchronous
        /// download.
        /// </summary>
        private void UpdateGroupInfo()
        {
            this.xlblGroupName.Text = StringTable.CreatePersonalGroup.GroupNamePrompt;
            this.lblGroupId.Text = _personalgroup.GroupInfo.Id;
            String name = _personalgroup.GroupInfo.Name.Value;
            lblGroupName.Text = name;
            // An id that matches no known category leaves this label blank, because
            // getCategoryString returns an empty string.
            this.xlblCatagory.Text = this.getCategoryString(_personalgroup.GroupInfo.Category.Value);
            // Shown as current/limit, e.g. "35/100".
            this.xlblMembersCount.Text = String.Format("{0}/{1}", _personalgroup.GroupInfo.MembersCount.ToString(), _personalgroup.GroupInfo.LimitMemberCount.ToString());

            // The text is cleared before appending, because AddRichTextString adds to what is
            // already there. ClearUndo then drops that history from the read-only box.
            this.ricIntroduce.Text = "";
            m_ManagerIntroduce.AddRichTextString(_personalgroup.GroupInfo.Introduce.Value);
            this.ricIntroduce.ClearUndo();
            // Any validate type outside these three cases blanks the notice, which replaces the
            // designer's default "注：" text.
            switch (_personalgroup.GroupInfo.ValidateType.Value)
            {
                case PersonalGroupValidateType.AllAgree:
                    xlblAttention.Text = StringTable.SearchPersonalGroup.Attention_AllAgree;
                    break;
                case PersonalGroupValidateType.AllRejct:
                    xlblAttention.Text = StringTable.SearchPersonalGroup.Attention_AllReject;
                    break;
                case PersonalGroupValidateType.NeedValidate:
                    xlblAttention.Text = StringTable.SearchPersonalGroup.Attention_NeedApprove;
                    break;
                default:
                    xlblAttention.Text = "";
                    break;
            }
            //如果用户已经加入了这个群
            if (CurrentUser.PersonalGroups[_personalgroup.Uri] != null)
            {
                xpbPortrait.Image = CurrentUser.PersonalGroups[_personalgroup.Uri].GroupInfo.Portrait;
            }
            else
            {
                // If starting the download fails, the error is logged and the placeholder portrait
                // stays.
                try { CurrentUser.PersonalGroupManager.AsyncDownLoadGroupPortrait(_personalgroup); }
                catch (Exception ex) { ClientLogger.WriteException(ex); }
            }
        }

        
        /// <summary>
        /// Searches top-level categories first, then each one's subcategories. A subcategory match
        /// gives "Parent/Child". No match gives an empty string.
        /// </summary>
        private string getCategoryString(string categoryID)
        {
            // Categorys maps each top-level category to its subcategories, and the first match in
            // enumeration order wins. For example, an id belonging to child "Football" under
            // parent "Sports" returns "Sports/Football".
            foreach (PersonalGroupCategory.Category category in CurrentUser.PersonalGroupManager.GroupCategory.Categorys.Keys)
            {
                if (category.Id == categoryID)
                    return category.Name;
                foreach (PersonalGroupCategory.Category subCategory in CurrentUser.PersonalGroupManager.GroupCategory.Categorys[category])
                {
                    if (subCategory.Id == categoryID)
                        return String.Format("{0}/{1}", category.Name, subCategory.Name);
                }
            }
            return String.Empty;
        }

        /// <summary>
        /// 申请按钮被按下
        /// 现在由外部提供 AsyncBizOperation 并在这个函数里启动。启动完成后控制权转移，不再处理这个东西
        /// </summary>
        private void xbtnOK_Click(object sender, EventArgs e)
        {
            // Any exception from the quota check, the dialogs or the request is logged and not
            // rethrown.
            try
            {
                // Without an operation, no request is sent. The note is only stored in ApplyNote
                // for the code that opened the form to read after it closes.
                if (_op == null)
                {
                    ApplyNote = xtbApplyNote.Text;
                }
                else
                {
                    // Remaining join quota. CountButNotSuperManager is subtracted, so groups it
                    // leaves out do not use up the limit. With a limit of 20 and 20 counted
                    // groups, i is 0 and the request is blocked.
                    int i = (CurrentUser.ValueAddedService.JoinGroupLimit - CurrentUser.PersonalGroups.CountButNotSuperManager);
                    // The limit only stops a join into a group the user is not already in. VIP
                    // users get an error, others get an upgrade offer. Both paths return without
                    // sending or closing the form.
                    if (i <= 0 && CurrentUser.PersonalGroups[_personalgroup.Uri.Raw] == null)
                    {
                        if (CurrentUser.IsVip)
                        {
                            _framework.UnifiedMessageBox.ShowError(this.Owner,
                                                         StringTable.VipNotify.JoinGroup_UpperLimit,
                                                         VipServiceHelper.GetJoinGroupLimitString(CurrentUser));
                        }
                        else
                        {
                            VipHintDialog dlgVip = new VipHintDialog(CurrentUser);
                            dlgVip.SetHintText(StringTable.VipNotify.JoinGroup_VipSubOnline + "\r\n\r\n" + VipServiceHelper.GetJoinGroupLimitString(CurrentUser));
                            dlgVip.XbtnOK.Text = StringTable.VipNotify.SubVipServer;
                            if (ControlHelper.ShowDialogCenterOnParent(dlgVip, this.Owner) == DialogResult.OK)
                                _framework.AccountManager.VipManager();
                        }
                        return;
                    }
                    // The nickname is cast to string before it is passed.
                    CurrentUser.PersonalGroupManager.AsyncApplyJoinGroup(_personalgroup, xtbApplyNote.Text, (string)CurrentUser.PersonalInfo.Nickname, _op);
                }
                // Reached both after storing the note and after starting the request. Past this
                // point the form does nothing more with _op.
                Close();
            }
            catch (Exception ex) { ClientLogger.WriteException(ex); }
        }

        /// <summary>
        /// Only closes. Nothing is sent and ApplyNote is left unchanged.
        /// </summary>
        private void xbtnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The base call sits inside the try, so an exception from it is logged as well.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            try
            {
                // Focus is set on every activation, not only the first. Info mode focuses Close,
                // apply mode focuses the note box.
                switch (_kind)
                {
                    case FormKind.GroupInfo:
                        this.xbtnCancel.Focus();
                        break;
                    case FormKind.ApplyGroup:
                        this.xtbApplyNote.Focus();
                        break;
                }
                base.OnActivated(e);
            }
            catch (Exception ex) { ClientLogger.WriteException(ex); }
        }

        #region Designer

        /// <summary>
        /// Designer container. It is disposed in Dispose when disposing is true.
        /// </summary>
        private IContainer components;
        private Panel pnlContent;
        private ChatRichTextBox ricIntroduce;
        private XLabel xlblGroupIntroduce;
        private XLabel xlblGroupID;
        private XLabel xlblGroupName;
        private XPictureBox xpbPortrait;
        private Panel pnlApplyNote;
        /// <summary>
        /// Typed input is capped at 128 characters by MaxLength, set in InitializeComponent.
        /// </summary>
        private XTextBox xtbApplyNote;
        private XLabel xlblApplyNote;
        private XLabel xlblAttention;
        /// <summary>
        /// DialogResult OK is set on this button, and it is hidden in GroupInfo mode.
        /// </summary>
        private XButton xbtnOK;
        /// <summary>
        /// Serves as the form's CancelButton, and is relabelled as a close button in GroupInfo
        /// mode.
        /// </summary>
        private XButton xbtnCancel;
        private Panel pnlPortrait;
        private Label lblGroupId;
        private UPanel pnlGroupInfo;
        private Label lblGroupName;
        private XLabel xlblMemberCountTag;
        private XLabel xlblCatagoryTag;
        private XLabel xlblCatagory;
        private XLabel xlblMembersCount;

        /// <summary>
        /// Only the components container is released here. The controls added to the form are left
        /// to the base Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the control tree while layout is suspended, then resumes layout at the end.
        /// pnlApplyNote sits at y = 212 with a height of 90 inside pnlContent, which is 308 high.
        /// The constructor relies on this geometry when it shrinks pnlContent to 220 to hide the
        /// note area.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlContent = new Panel();
            this.pnlApplyNote = new Panel();
            this.xlblApplyNote = new XLabel();
            this.xtbApplyNote = new XTextBox();
            this.xlblAttention = new XLabel();
            this.pnlGroupInfo = new UPanel();
            this.xlblCatagory = new XLabel();
            this.xlblMembersCount = new XLabel();
            this.xlblMemberCountTag = new XLabel();
            this.xlblCatagoryTag = new XLabel();
            this.xlblGroupIntroduce = new XLabel();
            this.xlblGroupName = new XLabel();
            this.lblGroupName = new Label();
            this.ricIntroduce = new ChatRichTextBox();
            this.lblGroupId = new Label();
            this.pnlPortrait = new Panel();
            this.xpbPortrait = new XPictureBox();
            this.xlblGroupID = new XLabel();
            this.xbtnOK = new XButton();
            this.xbtnCancel = new XButton();
            this.pnlContent.SuspendLayout();
            this.pnlApplyNote.SuspendLayout();
            this.pnlGroupInfo.SuspendLayout();
            this.pnlPortrait.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlContent
            // 
            this.pnlContent.BackColor = System.Drawing.Color.Transparent;
            this.pnlContent.Controls.Add(this.pnlApplyNote);
            this.pnlContent.Controls.Add(this.xlblAttention);
            this.pnlContent.Controls.Add(this.pnlGroupInfo);
            this.pnlContent.Location = new System.Drawing.Point(9, 17);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Padding = new Padding(3);
            this.pnlContent.Size = new System.Drawing.Size(365, 308);
            this.pnlContent.TabIndex = 1;
            // 
            // pnlApplyNote
            // 
            this.pnlApplyNote.BackColor = System.Drawing.Color.Transparent;
            this.pnlApplyNote.Controls.Add(this.xlblApplyNote);
            this.pnlApplyNote.Controls.Add(this.xtbApplyNote);
            this.pnlApplyNote.Location = new System.Drawing.Point(1, 212);
            this.pnlApplyNote.Name = "pnlApplyNote";
            this.pnlApplyNote.Size = new System.Drawing.Size(364, 90);
            this.pnlApplyNote.TabIndex = 2;
            // 
            // xlblApplyNote
            // 
            this.xlblApplyNote.AutoSize = true;
            this.xlblApplyNote.BorderColor = System.Drawing.Color.Empty;
            this.xlblApplyNote.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xlblApplyNote.Location = new System.Drawing.Point(7, 9);
            this.xlblApplyNote.Name = "xlblApplyNote";
            this.xlblApplyNote.Size = new System.Drawing.Size(67, 13);
            this.xlblApplyNote.TabIndex = 1;
            this.xlblApplyNote.Text = "申请说明：";
            // 
            // xtbApplyNote
            // 
            this.xtbApplyNote.BackColor = System.Drawing.Color.White;
            this.xtbApplyNote.BorderStyle = BorderStyle.FixedSingle;
            this.xtbApplyNote.EmptyTextTip = "";
            this.xtbApplyNote.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbApplyNote.Location = new System.Drawing.Point(6, 29);
            this.xtbApplyNote.MaxLength = 128;
            this.xtbApplyNote.Multiline = true;
            this.xtbApplyNote.Name = "xtbApplyNote";
            this.xtbApplyNote.ScrollBars = ScrollBars.Vertical;
            this.xtbApplyNote.Size = new System.Drawing.Size(350, 55);
            this.xtbApplyNote.TabIndex = 0;
            this.xtbApplyNote.TipText = null;
            // 
            // xlblAttention
            // 
            this.xlblAttention.AutoSize = true;
            this.xlblAttention.BorderColor = System.Drawing.Color.Empty;
            this.xlblAttention.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xlblAttention.ForeColor = System.Drawing.Color.MidnightBlue;
            this.xlblAttention.Location = new System.Drawing.Point(3, 10);
            this.xlblAttention.Name = "xlblAttention";
            this.xlblAttention.Size = new System.Drawing.Size(31, 13);
            this.xlblAttention.TabIndex = 0;
            this.xlblAttention.Text = "注：";
            // 
            // pnlGroupInfo
            // 
            this.pnlGroupInfo.BorderColor = System.Drawing.Color.Silver;
            this.pnlGroupInfo.BorderInsideColor = System.Drawing.Color.Transparent;
            this.pnlGroupInfo.BorderInsideWidth = 0;
            this.pnlGroupInfo.BorderWidth = 1;
            this.pnlGroupInfo.Controls.Add(this.xlblCatagory);
            this.pnlGroupInfo.Controls.Add(this.xlblMembersCount);
            this.pnlGroupInfo.Controls.Add(this.xlblMemberCountTag);
            this.pnlGroupInfo.Controls.Add(this.xlblCatagoryTag);
            this.pnlGroupInfo.Controls.Add(this.xlblGroupIntroduce);
            this.pnlGroupInfo.Controls.Add(this.xlblGroupName);
            this.pnlGroupInfo.Controls.Add(this.lblGroupName);
            this.pnlGroupInfo.Controls.Add(this.ricIntroduce);
            this.pnlGroupInfo.Controls.Add(this.lblGroupId);
            this.pnlGroupInfo.Controls.Add(this.pnlPortrait);
            this.pnlGroupInfo.Controls.Add(this.xlblGroupID);
            this.pnlGroupInfo.Location = new System.Drawing.Point(6, 31);
            this.pnlGroupInfo.Name = "pnlGroupInfo";
            this.pnlGroupInfo.Size = new System.Drawing.Size(350, 175);
            this.pnlGroupInfo.TabIndex = 1;
            // 
            // xlblCatagory
            // 
            this.xlblCatagory.AutoEllipsis = true;
            this.xlblCatagory.BorderColor = System.Drawing.Color.Empty;
            this.xlblCatagory.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xlblCatagory.Location = new System.Drawing.Point(138, 56);
            this.xlblCatagory.Name = "xlblCatagory";
            this.xlblCatagory.Size = new System.Drawing.Size(199, 13);
            this.xlblCatagory.TabIndex = 11;
            this.xlblCatagory.Text = "默认分类";
            // 
            // xlblMembersCount
            // 
            this.xlblMembersCount.AutoEllipsis = true;
            this.xlblMembersCount.BorderColor = System.Drawing.Color.Empty;
            this.xlblMembersCount.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xlblMembersCount.Location = new System.Drawing.Point(138, 79);
            this.xlblMembersCount.Name = "xlblMembersCount";
            this.xlblMembersCount.Size = new System.Drawing.Size(199, 13);
            this.xlblMembersCount.TabIndex = 10;
            this.xlblMembersCount.Text = "0";
            // 
            // xlblMemberCountTag
            // 
            this.xlblMemberCountTag.AutoSize = true;
            this.xlblMemberCountTag.BorderColor = System.Drawing.Color.Empty;
            this.xlblMemberCountTag.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xlblMemberCountTag.Location = new System.Drawing.Point(85, 79);
            this.xlblMemberCountTag.Name = "xlblMemberCountTag";
            this.xlblMemberCountTag.Size = new System.Drawing.Size(55, 13);
            this.xlblMemberCountTag.TabIndex = 5;
            this.xlblMemberCountTag.Text = "成员数：";
            // 
            // xlblCatagoryTag
            // 
            this.xlblCatagoryTag.AutoSize = true;
            this.xlblCatagoryTag.BorderColor = System.Drawing.Color.Empty;
            this.xlblCatagoryTag.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xlblCatagoryTag.Location = new System.Drawing.Point(85, 56);
            this.xlblCatagoryTag.Name = "xlblCatagoryTag";
            this.xlblCatagoryTag.Size = new System.Drawing.Size(55, 13);
            this.xlblCatagoryTag.TabIndex = 9;
            this.xlblCatagoryTag.Text = "群分类：";
            // 
            // xlblGroupIntroduce
            // 
            this.xlblGroupIntroduce.AutoSize = true;
            this.xlblGroupIntroduce.BorderColor = System.Drawing.Color.Empty;
            this.xlblGroupIntroduce.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xlblGroupIntroduce.Location = new System.Drawing.Point(85, 102);
            this.xlblGroupIntroduce.Name = "xlblGroupIntroduce";
            this.xlblGroupIntroduce.Size = new System.Drawing.Size(55, 13);
            this.xlblGroupIntroduce.TabIndex = 3;
            this.xlblGroupIntroduce.Text = "群简介：";
            // 
            // xlblGroupName
            // 
            this.xlblGroupName.AutoSize = true;
            this.xlblGroupName.BorderColor = System.Drawing.Color.Empty;
            this.xlblGroupName.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xlblGroupName.Location = new System.Drawing.Point(85, 10);
            this.xlblGroupName.Name = "xlblGroupName";
            this.xlblGroupName.Size = new System.Drawing.Size(55, 13);
            this.xlblGroupName.TabIndex = 1;
            this.xlblGroupName.Text = "群名称：";
            // 
            // lblGroupName
            // 
            this.lblGroupName.AutoEllipsis = true;
            this.lblGroupName.Location = new System.Drawing.Point(138, 10);
            this.lblGroupName.Name = "lblGroupName";
            this.lblGroupName.Size = new System.Drawing.Size(199, 16);
            this.lblGroupName.TabIndex = 7;
            this.lblGroupName.Text = "groupName";
            this.lblGroupName.UseMnemonic = false;
            // 
            // ricIntroduce
            // 
            this.ricIntroduce.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.ricIntroduce.BorderColor = System.Drawing.Color.Silver;
            this.ricIntroduce.BorderStyle = BorderStyle.FixedSingle;
            this.ricIntroduce.Location = new System.Drawing.Point(140, 102);
            this.ricIntroduce.MaxLength = 256;
            this.ricIntroduce.Multiline = true;
            this.ricIntroduce.Name = "ricIntroduce";
            this.ricIntroduce.ReadOnly = true;
            this.ricIntroduce.Size = new System.Drawing.Size(197, 67);
            this.ricIntroduce.SupportDualFont = false;
            this.ricIntroduce.Text = string.Empty;
            this.ricIntroduce.TextEx = string.Empty;
            this.ricIntroduce.Transparent = false;
            this.ricIntroduce.VscrollBar = null;
            this.ricIntroduce.Font = this.Font;
            this.ricIntroduce.TabIndex = 0;
            // 
            // lblGroupId
            // 
            this.lblGroupId.AutoEllipsis = true;
            this.lblGroupId.Location = new System.Drawing.Point(138, 33);
            this.lblGroupId.Name = "lblGroupId";
            this.lblGroupId.Size = new System.Drawing.Size(199, 16);
            this.lblGroupId.TabIndex = 6;
            this.lblGroupId.Text = "groupid";
            this.lblGroupId.UseMnemonic = false;
            // 
            // pnlPortrait
            // 
            this.pnlPortrait.BackColor = System.Drawing.Color.Silver;
            this.pnlPortrait.Controls.Add(this.xpbPortrait);
            this.pnlPortrait.Location = new System.Drawing.Point(10, 10);
            this.pnlPortrait.Name = "pnlPortrait";
            this.pnlPortrait.Padding = new Padding(1);
            this.pnlPortrait.Size = new System.Drawing.Size(65, 65);
            this.pnlPortrait.TabIndex = 5;
            // 
            // xpbPortrait
            // 
            this.xpbPortrait.BackColor = System.Drawing.Color.White;
            this.xpbPortrait.BorderColor = System.Drawing.Color.Black;
            this.xpbPortrait.BorderStyle = BorderStyle.None;
            this.xpbPortrait.ButtonBorderStyle = ButtonBorderStyle.Solid;
            this.xpbPortrait.Dock = DockStyle.Fill;
            this.xpbPortrait.Image = null;
            this.xpbPortrait.Location = new System.Drawing.Point(1, 1);
            this.xpbPortrait.Name = "xpbPortrait";
            this.xpbPortrait.Size = new System.Drawing.Size(63, 63);
            this.xpbPortrait.SizeMode = PictureBoxSizeMode.StretchImage;
            this.xpbPortrait.TabIndex = 0;
            this.xpbPortrait.Text = "xPictureBox1";
            // 
            // xlblGroupID
            // 
            this.xlblGroupID.AutoSize = true;
            this.xlblGroupID.BorderColor = System.Drawing.Color.Empty;
            this.xlblGroupID.ButtonBorderStyle = ButtonBorderStyle.None;
            this.xlblGroupID.Location = new System.Drawing.Point(85, 33);
            this.xlblGroupID.Name = "xlblGroupID";
            this.xlblGroupID.Size = new System.Drawing.Size(54, 13);
            this.xlblGroupID.TabIndex = 2;
            this.xlblGroupID.Text = "群    ID：";
            // 
            // xbtnOK
            // 
            this.xbtnOK.AutoArrangementX = true;
            this.xbtnOK.AutoSizeToImage = false;
            this.xbtnOK.BackColor = System.Drawing.Color.Transparent;
            this.xbtnOK.BackgroundImageDisable = null;
            this.xbtnOK.BackgroundImageDown = null;
            this.xbtnOK.BackgroundImageHover = null;
            this.xbtnOK.ChangeSkin = true;
            this.xbtnOK.DialogResult = DialogResult.OK;
            this.xbtnOK.Location = new System.Drawing.Point(221, 342);
            this.xbtnOK.Name = "xbtnOK";
            this.xbtnOK.Size = new System.Drawing.Size(75, 25);
            this.xbtnOK.TabIndex = 2;
            this.xbtnOK.Text = "确定";
            this.xbtnOK.UseVisualStyleBackColor = false;
            this.xbtnOK.Click += new EventHandler(this.xbtnOK_Click);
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
            this.xbtnCancel.DialogResult = DialogResult.Cancel;
            this.xbtnCancel.Location = new System.Drawing.Point(302, 342);
            this.xbtnCancel.Name = "xbtnCancel";
            this.xbtnCancel.Size = new System.Drawing.Size(75, 25);
            this.xbtnCancel.TabIndex = 3;
            this.xbtnCancel.Text = "取消";
            this.xbtnCancel.UseVisualStyleBackColor = false;
            this.xbtnCancel.Click += new EventHandler(this.xbtnCancel_Click);
            // 
            // ApplyForJoinForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BaseHeight = 475;
            this.BaseWidth = 420;
            this.CancelButton = this.xbtnCancel;
            this.ClientSize = new System.Drawing.Size(420, 475);
            this.Controls.Add(this.xbtnOK);
            this.Controls.Add(this.xbtnCancel);
            this.Controls.Add(this.pnlContent);
            this.DisplayLocation = new System.Drawing.Point(18, 22);
            this.DisplaySize = new System.Drawing.Size(420, 475);
            this.Name = "ApplyForJoinForm";
            this.Padding = new Padding(6, 34, 19, 9);
            this.Text = "申请加入";
            this.pnlContent.ResumeLayout(false);
            this.pnlContent.PerformLayout();
            this.pnlApplyNote.ResumeLayout(false);
            this.pnlApplyNote.PerformLayout();
            this.pnlGroupInfo.ResumeLayout(false);
            this.pnlGroupInfo.PerformLayout();
            this.pnlPortrait.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
