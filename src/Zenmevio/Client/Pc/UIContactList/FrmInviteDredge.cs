/*
 * Runs a modal dialog that sends one invitation to a single target, chosen as an SMS number or an
 * e-mail address, together with a short signature for the sender. The constructor reads the
 * current user from the framework window and subscribes to its status. Load fills the signature
 * and enables the input box that matches the checked radio button. Clicking OK validates the
 * fields, then passes a one-entry invite list and an AsyncBizOperation to the contact list. The
 * operation's three events report the outcome back to handlers that show a message, close the
 * dialog on success, or offer to add the target as a friend.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Common;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.Utils;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.UIContactList.AddBuddy;
using Zenmevio.Utils;
using System.Text.RegularExpressions;

namespace Zenmevio.Client.Pc.UIContactList
{
    /// <summary>
    /// 移动用
    /// 邀请对方开通飞信对话框
    /// </summary>
    public class FrmInviteDredge : XIMDialog, IHandleUserStatusSelf
    {
        /// <summary>
        /// Always returns true for IHandleUserStatusSelf. The dialog reacts to status changes
        /// itself through currentUser_StatusChanged.
        /// </summary>
        public bool Handled
        {
            get { return true; }
        }

        #region Fields

        /// <summary>
        /// frmWnd provides the account manager, every message box shown here, and a fallback parent
        /// in mInviteAddFriendMessageBox_OkClick.
        /// </summary>
        private IFrameworkWindow frmWnd;
        private User currentUser;

        /// <summary>
        /// These flags change only through the MessageInvite and EmailInvite setters. btnSure_Click
        /// and the OK handler read radioBtnMessageInvite.Checked directly instead.
        /// </summary>
        private bool blnMessageInvite;
        private bool blnEmailInvite;
        /// <summary>
        /// Set on the first Enter into the signature box, so the length hint balloon is shown once
        /// per dialog.
        /// </summary>
        private bool blnHasDisplayTip = false;

        /// <summary>
        /// Holds the signature as last read through Idiograph or last assigned to it.
        /// </summary>
        private string strName = string.Empty;
        private string strMobileNumber = string.Empty;
        /// <summary>
        /// Holds the last signature that fitted the byte limit. GetStringIdiograph writes it back
        /// when new text is too long. It stays empty until the first TextChanged.
        /// </summary>
        private string strIdiograph = "";
       
        private const string CStrDredgeFetion_Friend = "对方已经开通飞信服务。";
        private const string CStrDredgeFetion_NoFriend = "对方已经开通飞信服务，但不是您的好友。是否立即添加为你的好友？";

        private const string CStrInviteInformation = "邀请朋友开通飞信，随时随地畅快沟通！";
        private const string CStrError = "错误！";
        private const string CStrNotiy = "请注意！";
        private const string CStrDredgeFlase = "邀请好友开通失败，请稍后重试。";
        private const string CStrSuccess = "邀请已成功发出。";
        private const string CStrLimitNumber = "限5个中文字符或10个英文字符";

        private System.ComponentModel.IContainer components = null;
        private Panel pnlContainer;
        private XButton btnSure;
        private XButton btnCancel;
        private Label labInfo;
        private Label labIdiograph;
        private TextBox txtIdiograph;
        private Label labMobileNum;
        private TextBox txtMobileNum;
        private TextBox txtEmail;
        private Label labEmail;
        private RadioButton radioBtnMessageInvite;
        private RadioButton radioBtnEmailInvite;
        #endregion

        #region Public Properties

        public string Idiograph
        {
            // Assigning txtIdiograph.Text raises TextChanged, so every set runs GetStringIdiograph
            // on the new value.
            set
            {
                strName = value;
                txtIdiograph.Text = strName;
            }
            get
            {
                // The getter trims the box text and caches it in strName on every read.
                strName = txtIdiograph.Text.Trim();

                return strName;
            }
        }

        public string MobileNo
        {
            set
            {
                // A null number is treated as empty. A non-empty number arrives fixed and is shown
                // read-only; an empty one lets the user type it.
                strMobileNumber = value ?? "";
                if (string.IsNullOrEmpty(strMobileNumber))
                {
                    txtMobileNum.Text = "";
                    txtMobileNum.ReadOnly = false;
                }
                else
                {
                    txtMobileNum.Text = Convert.ToString(strMobileNumber);
                    txtMobileNum.ReadOnly = true;
                }
            }
            get
            {
                return strMobileNumber;
            }
        }

        /// <summary>
        /// Setting Checked to true lets WinForms clear the other radio button in the same panel.
        /// Enabled then follows the chosen method.
        /// </summary>
        public bool MessageInvite
        {
            set
            {
                blnMessageInvite = value;
                radioBtnMessageInvite.Checked = blnMessageInvite;

                txtMobileNum.Enabled = blnMessageInvite;    
            }
            get
            {
                return blnMessageInvite;
            }
        }

        public bool EmailInvite
        {
            set
            {
                blnEmailInvite = value;

                radioBtnEmailInvite.Checked = blnEmailInvite;
                
                txtEmail.Enabled = blnEmailInvite;
            }
            get
            {
                return blnEmailInvite;
            }
        }
      
        #endregion

        #region Constructor
        
        /// <summary>
        /// InitializeComponent has to run first because the MobileNo setter writes to txtMobileNum.
        /// The user object is read once here and used for the whole life of the dialog.
        /// </summary>
        public FrmInviteDredge(IFrameworkWindow mIFrameworWindow, string mobileNo)
        {
            InitializeComponent();
            
            this.frmWnd = mIFrameworWindow;
            this.currentUser = mIFrameworWindow.AccountManager.CurrentUser;
            // This subscription is removed in OnFormClosed.
            currentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(currentUser_StatusChanged);
            this.MobileNo = mobileNo ?? string.Empty;
                        
            // This replaces the designer's CenterParent.
            this.StartPosition = FormStartPosition.CenterScreen;
        }

        #endregion

        #region Event Handlers

        public static bool IsValidEmail(string strValid)
        {
            string emailPattern = @"\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*";
            
            Regex reg = new Regex(emailPattern);

            if (!reg.IsMatch(strValid))
            {
                return false;
            }

            return true;
        }

        private void currentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            // The dialog stays open only while the account is in some other status. Going offline,
            // hidden or connecting closes it.
            if (e.NewStatus == UserAccountStatus.Offline ||
                e.NewStatus == UserAccountStatus.Hidden ||
                e.NewStatus == UserAccountStatus.Connecting)
            {
                this.Close();
            }
        }

        private static string InvalidSelmelinMobileNo = "您输入的手机号不是中国移动手机号。请重新输入手机号，或选择对方邮箱邀请开通。";
        private static string AddBuddy_EmailNoEmpty = "请输入对方的邮箱地址！";
        private static string InvalidSelmelinEmail = "您输入的邮箱地址无效。请重新输入邮箱地址，或选择对方短信邀请开通。";

        /// <summary>
        /// Checks run in a fixed order: target fields for the checked method, then the signature.
        /// Each failure shows a balloon or message box and returns, so nothing is sent and the
        /// dialog stays open.
        /// </summary>
        void btnSure_Click(object sender, EventArgs e)
        {
            if (radioBtnMessageInvite.Checked)
            {
                if (txtMobileNum.Text.Trim().Length == 0)
                {
                    BalloonHelper.ShowBallon(txtMobileNum, StringTable.Contact.AddBuddy_MobileNoEmpty, CStrError, ToolTipIcon.Error, 2000);
                    return;
                }

                // The number is parsed to a long for the carrier check. A rejected number keeps
                // the dialog open so the user can switch to e-mail.
                if (!ZenmevioHelper.IsSelmelinMobileNo(Convert.ToInt64(txtMobileNum.Text)))
                {
                    BalloonHelper.ShowBallon(txtMobileNum, InvalidSelmelinMobileNo, CStrError, ToolTipIcon.Error, 2000);
                    return;
                }

                // The self-check runs after the carrier check. Typing one's own number shows the
                // "already opened" message instead of sending.
                if (txtMobileNum.Text.Trim() == currentUser.MobileNo.ToString())
                {
                    this.frmWnd.UnifiedMessageBox.ShowError(this, CStrDredgeFetion_Friend);
                    return;
                }
            }
            else
            {
                if (txtEmail.Text.Trim().Length == 0)
                {
                    BalloonHelper.ShowBallon(txtEmail, AddBuddy_EmailNoEmpty, CStrError, ToolTipIcon.Error, 2000);
                    return;
                }
                if (!IsValidEmail(txtEmail.Text))
                {
                    BalloonHelper.ShowBallon(txtEmail, InvalidSelmelinEmail, CStrError, ToolTipIcon.Error, 2000);
                    return;
                }
            }
            

            // The signature is checked for both methods, and only after the target passed.
            if (txtIdiograph.Text.Trim().Length == 0)
            {
                frmWnd.UnifiedMessageBox.ShowInfo(StringTable.Contact.AddBuddy_MyNameEmptyMobileNo);
                return;
            }
            else if (Encoding.GetEncoding(936).GetByteCount(txtIdiograph.Text) > 10)
            {
                BalloonHelper.ShowBallon(txtIdiograph, Zenmevio.Client.Resource.StringTable.Contact.AddBuddy_MyNameTooLong, CStrNotiy, ToolTipIcon.Info, 3000);
                txtIdiograph.Focus();
                return;
            }

            // The handlers are attached before the asynchronous call starts, so no reply is
            // missed.
            AsyncBizOperation op = new AsyncBizOperation();
            op.InviteErrorList += new DelegateInviteErrorListEventHandler(op_InviteErrorList);
            op.ZenmevioError += new EventHandler<ZenmevioErrorEventArgs>(op_ZenmevioError);
            op.Successed += new EventHandler(op_Successed);

            // The service call takes a list, but this dialog always sends a single target.
            List<FetionInviteInfo> invitelist = new List<FetionInviteInfo>();
            FetionInviteInfo memberbase;
            memberbase = new FetionInviteInfo();

            if (radioBtnMessageInvite.Checked)
            {
                memberbase.blnValidate = true;
                memberbase.strTarget = txtMobileNum.Text.Trim();
                memberbase.TargetType = FetionInviteType.MobileNo;
            }
            else
            {
                memberbase.blnValidate = true;
                memberbase.strTarget = txtEmail.Text.Trim();
                memberbase.TargetType = FetionInviteType.Email;
            }

            invitelist.Add(memberbase);

            // The untrimmed signature text goes with the list. The outcome arrives later through
            // the three handlers above, not as a return value.
            currentUser.ContactList.AsyncInviteMobileOpenZENMEVIOService(txtIdiograph.Text, invitelist, op);
        }

        /// <summary>
        /// Handles per-target results. An empty summary closes the dialog as a success. The
        /// already-opened summary leads either to a message or to the add-friend offer. Error codes
        /// 486 and 503 show the server summary. Anything else shows a generic failure text, and
        /// every path except success and the add-friend box leaves the dialog open.
        /// </summary>
        void op_InviteErrorList(object sender, List<ZenmevioErrorEventArgs> args)
        {
            // Only the first entry is examined. The invite list built in btnSure_Click always
            // holds exactly one target.
            if (args[0] == null)
            {
                return;
            }

            // An entry with an empty summary counts as a successful invitation.
            if (string.IsNullOrEmpty(args[0].Summary))
            {
                this.frmWnd.UnifiedMessageBox.ShowError(this, CStrSuccess);
                this.Close();
                return;
            }

            //该用户已开通飞信服务，sid保存于上下文中      
            if (args[0].Summary == StringTable.MsgBuddyAlreadyOpenIIC)
            {
                Contact contactInfo = null;
                bool isLocalContact = true;

                // A context equal to the user's own sid or mobile number means the user invited
                // himself. This is reported as "already opened" and nothing else runs.
                if (args[0].Context.ToString() == currentUser.Sid.ToString() || args[0].Context.ToString() == currentUser.MobileNo.ToString())
                {
                    isLocalContact = false;
                }

                if (isLocalContact)
                {
                    //设中国移动号
                    if (args[0].Context.ToString().Length == 11)
                    {
                        contactInfo  = currentUser.ContactList.FindContactByMsisdnEx(args[0].Context.ToString());
                    }
                    else
                    {
                        contactInfo = currentUser.ContactList.FindContactBySid(int.Parse(args[0].Context.ToString()));
                    }
                }
                else
                {
                    this.frmWnd.UnifiedMessageBox.ShowError(this, CStrDredgeFetion_Friend);
                    return;
                }

                //没有对应的联系人对象 （说明不是自己的好友）
                if (contactInfo == null)
                {
                    // No contact was found, but the context equals the user's own profile number,
                    // so the server summary is shown instead of the add-friend offer.
                    if (args[0].Context.ToString() == currentUser.PersonalInfo.MobileNo)
                    {
                        frmWnd.UnifiedMessageBox.ShowError(this, args[0].Summary);
                        return;
                    }

                    //提示加其为好友
                    InviteAddFriendMessageBox msgBox = new InviteAddFriendMessageBox("Fetion 2010", currentUser);

                    msgBox.InitText(CStrDredgeFetion_NoFriend, "立即添加", "取消");

                    msgBox.OkClick += new EventHandler(mInviteAddFriendMessageBox_OkClick);
                    msgBox.InitIcon(MessageBoxIcon.Error);
                    msgBox.ShowDialogCenterOnParent(this);

                    // ShowDialogCenterOnParent blocks, so this dialog closes only after the
                    // add-friend box is dismissed, whichever button was pressed.
                    this.Close();
                }
                else
                {
                    this.frmWnd.UnifiedMessageBox.ShowError(this, CStrDredgeFetion_Friend);
                    return;
                }
            }
            else if (args[0].ErrorCode == 486)
            {
                frmWnd.UnifiedMessageBox.ShowError(this, args[0].Summary);
            }
            else if (args[0].ErrorCode ==503)
            {
                frmWnd.UnifiedMessageBox.ShowError(this, args[0].Summary);
            }
            else
            {
                frmWnd.UnifiedMessageBox.ShowError(this, "邀请开通飞信失败！");          
            }            
        }

        /// <summary>
        /// Shows the same CStrSuccess text as the empty-summary path in op_InviteErrorList, then
        /// closes the dialog.
        /// </summary>
        void op_Successed(object sender, EventArgs e)
        {
            frmWnd.UnifiedMessageBox.ShowError(this, CStrSuccess);
            this.Close();
        }

        void op_ZenmevioError(object sender, ZenmevioErrorEventArgs e)
        {
            // The error can arrive after the dialog has closed, for example after a status change.
            // Nothing is shown once the window handle is gone.
            if (this.IsHandleCreated)
            {
                //手机号错误
                if (e.ErrorCode == 406)
                {
                    frmWnd.UnifiedMessageBox.ShowError(this, "输入有误，请重新输入。");
                }
                else if (e.ErrorCode == 503)
                {
                    frmWnd.UnifiedMessageBox.ShowError(this, e.Summary);   
                }
                else if (e.ErrorCode == 421 || e.ErrorCode == 420)
                {
                }
                else
                {
                    frmWnd.UnifiedMessageBox.ShowError(this, "邀请开通飞信失败！");                    
                }
            }
        }

        /// <summary>
        /// Runs while the add-friend box is still modal over this dialog, before op_InviteErrorList
        /// closes it. It still reads the current values of this dialog's text boxes.
        /// </summary>
        void mInviteAddFriendMessageBox_OkClick(object sender, EventArgs e)
        {
            SendRequestForm frm;
            if (radioBtnMessageInvite.Checked)
            {
                // For SMS the request form is prefilled with the number and signature. For e-mail
                // it opens empty.
                frm = new SendRequestForm(frmWnd, txtMobileNum.Text, null, txtIdiograph.Text, null, ContactType.All);
            }
            else
            {
                frm = new SendRequestForm(frmWnd);
            }
            
            // Without an owner, the framework window is used as parent through a Form cast.
            Form parent = this.Owner ?? (Form)frmWnd;
            frm.ShowFormCenterOnParent(parent);
        }

        void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// true selects SMS. Only the box for the chosen method is enabled, and it gets focus.
        /// </summary>
        private void CheckChanged(bool blnTag)
        {
            // Setting both properties keeps the radio buttons, the flags and the enabled boxes in
            // step. Focus then moves to the only enabled input.
            if (blnTag)
            {
                MessageInvite = true;
                EmailInvite = false;

                txtMobileNum.Focus();
            }
            else
            {
                MessageInvite = false;
                EmailInvite = true;

                txtEmail.Focus();
            }
        }

        /// <summary>
        /// Both radio handlers read radioBtnMessageInvite.Checked, so they produce the same result
        /// whichever button fired.
        /// </summary>
        private void radioBtnEmailInvite_CheckedChanged(object sender, EventArgs e)
        {
            // Switching methods fires CheckedChanged on both buttons, one unchecking and one
            // checking. CheckChanged therefore runs twice with the same argument, which is
            // harmless because the second run only repeats the first.
            CheckChanged(radioBtnMessageInvite.Checked);
        }

        private void radioBtnMessageInvite_CheckedChanged(object sender, EventArgs e)
        {
            CheckChanged(radioBtnMessageInvite.Checked);
        }
        #endregion
      
        #region Public Methods

        /// <summary>
        /// Runs when the form loads, after the constructor has set MobileNo. The Idiograph
        /// assignments below raise TextChanged, which seeds strIdiograph with the loaded name.
        /// </summary>
        private void FrmInviteDredge_Load(object sender, EventArgs e)
        {
            try
            {
                // Name is preferred and Nickname is the fallback. Either is passed to getStr with
                // 10. An exception is only logged, so the dialog still opens with whatever the box
                // holds.
                if (string.IsNullOrEmpty(currentUser.PersonalInfo.Name))
                {
                    this.Idiograph = Zenmevio.Utils.StringHelper.getStr(currentUser.PersonalInfo.Nickname.ToString(), 10);
                }
                else
                {
                    this.Idiograph = Zenmevio.Utils.StringHelper.getStr(currentUser.PersonalInfo.Name.ToString(), 10);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("签名获取出异常:" +ex.Message);
            }

            // The designer leaves both input boxes disabled with SMS checked, so this call enables
            // the matching box on load.
            CheckChanged(radioBtnMessageInvite.Checked);
            
            // Sets the same text the designer already set. The digit-only helper is applied to the
            // number box only, not to the e-mail box.
            this.labInfo.Text = CStrInviteInformation;
            ControlHelper.SetAcceptDigitOnly(this.txtMobileNum, true);

            txtMobileNum.Focus();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Removing the handler stops the longer-lived user object from keeping this closed
            // form reachable and calling Close on it again.
            this.currentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(currentUser_StatusChanged);
            base.OnFormClosed(e);
        }
        #endregion

        #region Private Methods
        private void txtIdiograph_Enter(object sender, EventArgs e)
        {
            // The length hint is shown only on the first entry into the signature box.
            if (!blnHasDisplayTip)
            {
               BalloonHelper.ShowBallon(this.txtIdiograph, CStrLimitNumber,3000);
            }
            // The flag is set after every entry, but it only matters the first time.
            blnHasDisplayTip = true;
        }

        private void txtIdiograph_TextChanged(object sender, EventArgs e)
        {
            // Passing true means strIdiograph is only overwritten on the branch where the current
            // text fits.
            GetStringIdiograph(Idiograph, true);
        }

        /// <summary>
        /// Uses Encoding.Default, the system ANSI code page, while btnSure_Click counts bytes with
        /// code page 936. On a code page 936 system, five CJK characters give 10 bytes and are
        /// kept. Typing a sixth gives 12 bytes, so the text reverts to the saved five characters
        /// with the caret at 10. ASCII input is capped earlier by the box's MaxLength of 10
        /// characters.
        /// </summary>
        private void GetStringIdiograph(string strObj,bool blntag)
        {
            if (!blntag)
            {
                strIdiograph = strObj;
            }

            // strIdiograph holds the last signature that fitted in 10 bytes. Text over the limit
            // is replaced by that value and the caret is moved to 10. Setting Idiograph raises
            // TextChanged again, but the restored text fits, so the second pass stops.
            if (Encoding.Default.GetBytes(strObj).Length < 11)
            {
                strIdiograph = Idiograph;
            }
            else if (Encoding.Default.GetBytes(strObj).Length > 10)
            {
                Idiograph = strIdiograph;

                txtIdiograph.SelectionStart = 10;
            }
        }
        #endregion

        #region Designer

        /// <summary>
        /// Disposes the designer component container when it exists, then lets the base dialog
        /// release its own resources.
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
        /// Builds the controls. Both input boxes start disabled with the SMS radio button checked,
        /// and the Load handler's CheckChanged call then enables the matching box. MaxLength is 11
        /// for the number, 64 for the e-mail and 10 for the signature. AcceptButton and
        /// CancelButton make Enter run btnSure_Click and Escape run btnCancel_Click.
        /// </summary>
        private void InitializeComponent()
        {
            this.pnlContainer = new Panel();
            this.labMobileNum = new Label();
            this.txtMobileNum = new TextBox();
            this.txtIdiograph = new TextBox();
            this.txtEmail = new TextBox();
            this.labIdiograph = new Label();
            this.labEmail = new Label();
            this.labInfo = new Label();
            this.radioBtnMessageInvite = new RadioButton();
            this.radioBtnEmailInvite = new RadioButton();
            this.btnSure = new XButton();
            this.btnCancel = new XButton();
            this.pnlContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlContainer
            // 
            this.pnlContainer.BackColor = Color.Transparent;
            this.pnlContainer.Controls.Add(this.labMobileNum);
            this.pnlContainer.Controls.Add(this.txtMobileNum);
            this.pnlContainer.Controls.Add(this.txtIdiograph);
            this.pnlContainer.Controls.Add(this.txtEmail);
            this.pnlContainer.Controls.Add(this.labIdiograph);
            this.pnlContainer.Controls.Add(this.labEmail);
            this.pnlContainer.Controls.Add(this.labInfo);
            this.pnlContainer.Controls.Add(this.radioBtnMessageInvite);
            this.pnlContainer.Controls.Add(this.radioBtnEmailInvite);
            this.pnlContainer.Location = new Point(4, 22);
            this.pnlContainer.Name = "pnlContainer";
            this.pnlContainer.Size = new Size(433, 209);
            this.pnlContainer.TabIndex = 1;
            // 
            // labMobileNum
            // 
            this.labMobileNum.AutoSize = true;
            this.labMobileNum.Location = new Point(51, 78);
            this.labMobileNum.Name = "labMobileNum";
            this.labMobileNum.Size = new Size(79, 13);
            this.labMobileNum.TabIndex = 0;
            this.labMobileNum.Text = "对方手机号：";
            // 
            // txtMobileNum
            // 
            this.txtMobileNum.BorderStyle = BorderStyle.FixedSingle;
            this.txtMobileNum.Enabled = false;
            this.txtMobileNum.Location = new Point(148, 71);
            this.txtMobileNum.MaxLength = 11;
            this.txtMobileNum.Name = "txtMobileNum";
            this.txtMobileNum.Size = new Size(279, 20);
            this.txtMobileNum.TabIndex = 5;
            // 
            // txtIdiograph
            // 
            this.txtIdiograph.Location = new Point(76, 179);
            this.txtIdiograph.MaxLength = 10;
            this.txtIdiograph.Name = "txtIdiograph";
            this.txtIdiograph.Size = new Size(91, 20);
            this.txtIdiograph.TabIndex = 20;
            this.txtIdiograph.TextChanged += new EventHandler(this.txtIdiograph_TextChanged);
            this.txtIdiograph.Enter += new EventHandler(this.txtIdiograph_Enter);
            // 
            // txtEmail
            // 
            this.txtEmail.BorderStyle = BorderStyle.FixedSingle;
            this.txtEmail.Enabled = false;
            this.txtEmail.Location = new Point(148, 133);
            this.txtEmail.MaxLength = 64;
            this.txtEmail.Name = "txtEmail";
            this.txtEmail.Size = new Size(279, 20);
            this.txtEmail.TabIndex = 15;
            // 
            // labIdiograph
            // 
            this.labIdiograph.AutoSize = true;
            this.labIdiograph.Location = new Point(27, 183);
            this.labIdiograph.Name = "labIdiograph";
            this.labIdiograph.Size = new Size(43, 13);
            this.labIdiograph.TabIndex = 0;
            this.labIdiograph.Text = "签名：";
            // 
            // labEmail
            // 
            this.labEmail.AutoSize = true;
            this.labEmail.Location = new Point(51, 137);
            this.labEmail.Name = "labEmail";
            this.labEmail.Size = new Size(91, 13);
            this.labEmail.TabIndex = 0;
            this.labEmail.Text = "对方电子邮箱：";
            // 
            // labInfo
            // 
            this.labInfo.AutoSize = true;
            this.labInfo.Location = new Point(27, 21);
            this.labInfo.Name = "labInfo";
            this.labInfo.Size = new Size(223, 13);
            this.labInfo.TabIndex = 0;
            this.labInfo.Text = CStrInviteInformation;
            // 
            // radioBtnMessageInvite
            // 
            this.radioBtnMessageInvite.AutoSize = true;
            this.radioBtnMessageInvite.Checked = true;
            this.radioBtnMessageInvite.Location = new Point(30, 51);
            this.radioBtnMessageInvite.Name = "radioBtnMessageInvite";
            this.radioBtnMessageInvite.Size = new Size(97, 17);
            this.radioBtnMessageInvite.TabIndex = 1;
            this.radioBtnMessageInvite.TabStop = true;
            this.radioBtnMessageInvite.Text = "通过短信邀请";
            this.radioBtnMessageInvite.UseVisualStyleBackColor = true;
            this.radioBtnMessageInvite.CheckedChanged += new EventHandler(this.radioBtnMessageInvite_CheckedChanged);
            // 
            // radioBtnEmailInvite
            // 
            this.radioBtnEmailInvite.AutoSize = true;
            this.radioBtnEmailInvite.Location = new Point(30, 107);
            this.radioBtnEmailInvite.Name = "radioBtnEmailInvite";
            this.radioBtnEmailInvite.Size = new Size(121, 17);
            this.radioBtnEmailInvite.TabIndex = 10;
            this.radioBtnEmailInvite.TabStop = true;
            this.radioBtnEmailInvite.Text = "通过电子邮箱邀请";
            this.radioBtnEmailInvite.UseVisualStyleBackColor = true;
            this.radioBtnEmailInvite.CheckedChanged += new EventHandler(this.radioBtnEmailInvite_CheckedChanged);
            // 
            // btnSure
            // 
            this.btnSure.AutoArrangementX = true;
            this.btnSure.AutoSizeToImage = false;
            this.btnSure.BackColor = Color.Transparent;
            this.btnSure.BackgroundImageDisable = null;
            this.btnSure.BackgroundImageDown = null;
            this.btnSure.BackgroundImageHover = null;
            this.btnSure.ChangeSkin = true;
            this.btnSure.Location = new Point(140, 237);
            this.btnSure.Name = "btnSure";
            this.btnSure.Size = new Size(70, 25);
            this.btnSure.TabIndex = 21;
            this.btnSure.Text = "确定";
            this.btnSure.UseVisualStyleBackColor = false;
            this.btnSure.Click += new EventHandler(this.btnSure_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AutoArrangementX = true;
            this.btnCancel.AutoSizeToImage = false;
            this.btnCancel.BackColor = Color.Transparent;
            this.btnCancel.BackgroundImageDisable = null;
            this.btnCancel.BackgroundImageDown = null;
            this.btnCancel.BackgroundImageHover = null;
            this.btnCancel.ChangeSkin = true;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(230, 237);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(70, 25);
            this.btnCancel.TabIndex = 22;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // FrmInviteDredge
            // 
            this.AcceptButton = this.btnSure;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BaseHeight = 265;
            this.BaseWidth = 441;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(441, 265);
            this.Controls.Add(this.pnlContainer);
            this.Controls.Add(this.btnSure);
            this.Controls.Add(this.btnCancel);
            this.DisplayLocation = new Point(18, 0);
            this.DisplaySize = new Size(441, 265);
            this.Name = "FrmInviteDredge";
            this.Padding = new Padding(4, 22, 10, 4);
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "邀请开通飞信";
            this.Load += new EventHandler(this.FrmInviteDredge_Load);
            this.pnlContainer.ResumeLayout(false);
            this.pnlContainer.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
