/*
 * Lets the current user pick one contact by mobile number or by SID, shows that contact's portrait
 * and nickname, and on OK asks the user's contact list to add it to the blacklist asynchronously.
 * A mobile entry is looked up as soon as its text changes. A SID entry only records a pending flag
 * and a timestamp; the checkSID callback, registered with GlobalTimer while the SID option is
 * chosen, runs the lookup once the text has been unchanged for 400 ms. The LastContact setter is
 * where the displayed contact is swapped and its PropertiesChanged subscription is moved. The
 * dialog closes itself when the user is kicked off or closing, and OnClosed resets the inputs and
 * detaches handlers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Resource;
using Zenmevio.Utils;
using Zenmevio.Client.Pc.WndlessControls;
using Zenmevio.Client.Utils;
using System.Text.RegularExpressions;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Pc.Utils;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc.Options
{
    public partial class BlackListAddForm : XIMDialog
    {
        /// <summary>
        /// Taken from AccountManager.CurrentUser in the constructor; its StatusChanged subscription
        /// is removed in OnClosed.
        /// </summary>
        private User _user = null;
        private IFrameworkWindow _frameworkWindow;
        /// <summary>
        /// Windowless control hosted in groupBox2 through _controlCollection, so it does not appear
        /// in the designer's control list.
        /// </summary>
        private WndlessPortrait pictureBoxPortrait;
        WndlessControlCollection _controlCollection = null;
        /// <summary>
        /// Static, so it is shared by every instance of this dialog; it guards _checkSID and
        /// _textCheckedTime between the SID text handler, the radio handler and the timer callback.
        /// </summary>
        private static object locker = new object();
        /// <summary>
        /// Created in BlackListAddForm_Load; the same delegate instance is passed to
        /// GlobalTimer.Register and Unregister.
        /// </summary>
        private EventHandler checkEventHandler = null; 
        /// <summary>
        /// True while a SID edit is waiting for the debounced lookup in checkSID.
        /// </summary>
        private bool _checkSID = false;
        private Contact _lastContact;

        internal Contact LastContact
        {
            get
            {
                return _lastContact;
            }

            // Order matters: detach from the old contact, clear the display, then show and
            // subscribe to the new one. Assigning the same contact again unsubscribes before
            // resubscribing, so the handler is never attached twice; assigning null just clears
            // the display.
            set
            {
                if (this._lastContact != null)
                    this._lastContact.PersonalInfo.PropertiesChanged -= contactInfo_PropertiesChanged;

                this.clearContactInfo();
                this._lastContact = value;

                if (this._lastContact != null)
                {
                    this.showContactInfo(this._lastContact.PersonalInfo);
                    this._lastContact.PersonalInfo.PropertiesChanged += contactInfo_PropertiesChanged;
                }
                
            }
        }

        private void showContactInfo(ContactInfo personalInfo)
        {
            // TelOnly contacts get the generic mobile portrait at 120x120 instead of their own
            // Portrait.
            bool showPortrait = (personalInfo.Provision != ContactInfoProvision.TelOnly);

            //显示查看资料
            this.linkLabelDetail.Visible = true;
            //显示头像
            this.pictureBoxPortrait.Visible = true;
            this.pictureBoxPortrait.Cursor = Cursors.Hand;
            if (showPortrait)
            {
                this.pictureBoxPortrait.Image = personalInfo.Portrait;
            }
            else
            {
                //显示默认头像
                this.pictureBoxPortrait.Image = ZenmevioPortrait.GetMobilePortrait(120, 120);
            }

            // With an empty nickname the label keeps its current text, which is empty after
            // clearContactInfo.
            if (string.IsNullOrEmpty(personalInfo.Nickname.Value))
                return;

            //显示昵称
            this.lNickName.Text = String.Format("昵称：{0}", personalInfo.DisplayName);
        }

        private void clearContactInfo()
        {
            //隐藏昵称
            this.lNickName.Text = string.Empty;

            //隐藏头像
            this.pictureBoxPortrait.Visible = false;
            //显示默认头像
            this.pictureBoxPortrait.Image = ZenmevioPortrait.GetDefaultPortrait(24, 24); 

            //隐藏查看资料
            this.linkLabelDetail.Visible = false;
        }

        /// <summary>
        /// 联系人属性改变事件
        /// </summary>
        private void contactInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            // Only these three property names trigger a refresh; other changes are ignored.
            if (e.ContainsAnyOfProperties(new string[] { "nickname", "Provision", "Portrait" }))
            {
                ContactInfo CI = sender as ContactInfo;
                // Refreshes from the owner's PersonalInfo rather than from the sender itself.
                this.showContactInfo(CI.Owner.PersonalInfo);
            }
        }


        /// <summary>
        /// Time of the last accepted SID edit; checkSID waits until 400 ms have passed since it.
        /// </summary>
        private DateTime _textCheckedTime = DateTime.Now;

        public BlackListAddForm(IFrameworkWindow frameworkWindow)
        {
            // InitializeComponent must run first because InitializeWndlessControl attaches to
            // groupBox2, and clearContactInfo needs pictureBoxPortrait to exist.
            InitializeComponent();
            InitializeWndlessControl();
           
            this._frameworkWindow = frameworkWindow;
            this._user = this._frameworkWindow.AccountManager.CurrentUser;
            this._user.StatusChanged += _user_StatusChanged;
            this.clearContactInfo();
        }

        private void InitializeWndlessControl()
        {
            this._controlCollection = new WndlessControlCollection(this.groupBox2);
            this.pictureBoxPortrait = new WndlessPortrait();
            this.pictureBoxPortrait.BackColor = Color.White;
            this.pictureBoxPortrait.BorderColor = Color.FromArgb(164, 170, 220);
            this.pictureBoxPortrait.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pictureBoxPortrait.Location = new System.Drawing.Point(7, 19);
            this.pictureBoxPortrait.Size = new System.Drawing.Size(50, 50);
            this.pictureBoxPortrait.PortraitSize = 40;
            this.pictureBoxPortrait.ToolTipText = "";
            this.pictureBoxPortrait.Click += new EventHandler(pictureBoxPortrait_Click);


            this._controlCollection.Add(pictureBoxPortrait);
        }

        private void pictureBoxPortrait_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from opening the detail view, including when no contact is
                // selected, is swallowed.
                this._frameworkWindow.ContactManager.ShowContactDetail(this, this.LastContact.Uri.Raw);
            }
            catch { }
        }
      

        private void tbMobile_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(tbMobile.Text))
                {
                    this.LastContact = null;
                    return;
                }

                // Accepts an optional plus sign with one digit followed by any digits; "+86138"
                // and "138" match, "13a" does not and leaves the current contact in place.
                if (!Regex.IsMatch(tbMobile.Text, "^((\\+)\\d)?\\d*$"))
                    return;

                // Looks the contact up right away on every matching edit; there is no debounce on
                // this path.
                this.findContactByMobileOrSid(true);
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                // Besides logging, records an RAA entry with the server time and an error message
                // through SoldetiaManager.
                String content = String.Format("<RAA a=\"{0}\" b=\"{1}\" c=\"{2}\" d=\"{3}\"/>", User.ServerTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    "", "http", "通过手机号查找联系人发生错误");
                _user.SoldetiaManager.Record(content);
            }
        }

        private void tbSid_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(tbSid.Text))
                {
                    this.LastContact = null;
                    return;
                }

                if (!Regex.IsMatch(tbSid.Text, "^((\\+)\\d)?\\d*$"))
                    return;

                // No lookup here; only marks the edit so checkSID runs it after the typing pause.
                lock (locker)
                {
                    _checkSID = true;
                    _textCheckedTime = DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        private void findContactByMobileOrSid(bool isMobileNo)
        {
            // Clears the selection first, so every early return below leaves no contact selected.
            this.LastContact = null;

            Zenmevio.Common.IicUri contactUri;
            Contact contact;
            AsyncBizOperation asyncOp = new AsyncBizOperation();
            asyncOp.IsZenmevioErrorHandled = true;
            if (isMobileNo)
            {
                // Numbers rejected by IsSelmelinMobileNo are ignored silently; partial numbers
                // while typing end here.
                if (!ZenmevioHelper.IsSelmelinMobileNo(tbMobile.Text))
                    return;

                if (tbMobile.Text.Trim() == _user.MobileNo)
                {
                    BalloonHelper.ShowInputErrorBallon(this.tbMobile, "不能添加自己！");
                    return;
                }

                contactUri = Zenmevio.Common.IicUri.CreateTelUri(tbMobile.Text.Trim());
                // Prefers an existing contact matched by MSISDN and only falls back to
                // FindOrCreateContact when none is found.
                contact = _user.ContactList.FindContactByMsisdnEx(contactUri.MobileNo);
                if (contact == null)
                    contact = _user.ContactList.FindOrCreateContact(contactUri.Raw, asyncOp);
            }
            else
            {
                // Fewer than three characters does no lookup: "12" is ignored, "123" proceeds.
                if (this.tbSid.Text.Length < 3)
                    return;

                if (this.tbSid.Text.Trim() == _user.Uri.Sid.ToString())
                {
                    BalloonHelper.ShowInputErrorBallon(this.tbSid, "不能添加自己！");
                    return;
                }

                // The box holds at most nine digits, so the value fits in a long.
                long searchValue = Convert.ToInt64(this.tbSid.Text.Trim());
                contactUri = Zenmevio.Common.IicUri.CreateSidUri(searchValue);
                contact = _user.ContactList.FindOrCreateContact(contactUri.Raw, asyncOp);
            }

            if (contact == null)
                return;
            else
            {
                // Holds the blacklist's SyncRoot while iterating; a matching raw URI means the
                // contact is already blacklisted, so a balloon is shown on the active box and
                // nothing is selected.
                lock (_user.BlackList.SyncRoot)
                {
                    foreach (BlackListContact BLC in _user.BlackList)
                    {
                        if (contact.Uri.Raw == BLC.Uri.Raw)
                        {
                            if (isMobileNo)
                                BalloonHelper.ShowInputErrorBallon(this.tbMobile, "此联系人已经在黑名单中，无法再次添加联系人！");
                            else
                                BalloonHelper.ShowInputErrorBallon(this.tbSid, "此联系人已经在黑名单中，无法再次添加联系人！");
                            return;
                        }
                    }
                }
            }
            this.LastContact = contact;

        }

        /// <summary>
        /// 用户状态改变
        /// </summary>
        private void _user_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            //用户状态不在线则直接关闭
            if (e.NewStatus == Zenmevio.Client.UserAccountStatus.Kickoff ||
                    e.NewStatus == Zenmevio.Client.UserAccountStatus.Closing ||
                    e.NewStatus == Zenmevio.Client.UserAccountStatus.Closed)
            {
                // Kickoff, Closing and Closed all close the dialog immediately.
                this.Close();
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            try
            {
                this.clearContactInfo();

                // Restores the initial state: setting rbMobile may run its handler, which
                // unregisters the SID timer callback, and emptying the boxes clears LastContact
                // through their TextChanged handlers.
                this.rbMobile.Checked = true;

                this.tbMobile.Text = string.Empty;
                this.tbSid.Text = string.Empty;

                _user.StatusChanged -= _user_StatusChanged;
                // Detaches directly rather than through the LastContact setter.
                if (this._lastContact != null)
                    this._lastContact.PersonalInfo.PropertiesChanged -= contactInfo_PropertiesChanged;
            }
            catch { }
            // Exceptions above are swallowed so the base close logic still runs.
            base.OnClosed(e);
        }

        private void linkLabelDetail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            pictureBoxPortrait_Click(sender, e);
        }

        private void xbCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.tbMobile.Text = string.Empty;
            this.tbSid.Text = string.Empty;
            this.Close();
        }

        private void xbOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.LastContact != null)
                {
                    AsyncBizOperation asyncOp = new AsyncBizOperation();
                    // Starts the add without waiting for its result; setting DialogResult then
                    // closes the modal dialog.
                    _user.ContactList.AsyncAddToBlackList(this.LastContact.Uri, asyncOp);
                    this.DialogResult = DialogResult.OK;
                    this.tbMobile.Text = string.Empty;
                    this.tbSid.Text = string.Empty;
                }
                else
                {
                    // Without a selected contact, the error balloon goes to whichever input is
                    // active.
                    if (this.rbMobile.Checked)
                        BalloonHelper.ShowInputErrorBallon(this.tbMobile, "无效的手机号，请重新输入！");
                    if (this.rbSID.Checked)
                        BalloonHelper.ShowInputErrorBallon(this.tbSid, "无效的飞信号，请重新输入！");
                }
            }
            catch { }
        }

        private void rbMobile_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio handlers fire on a switch, and each clears the selection.
            this.LastContact = null;
            if (!this.rbMobile.Checked)
            {
                this.tbMobile.Text = String.Empty;
                this.tbMobile.Enabled = false;

                // Switching to SID starts the periodic checkSID callback; switching back to mobile
                // below drops any pending SID check and unregisters it.
                GlobalTimer.Register(checkEventHandler, this, 4);
            }
            else
            {
                lock (locker)
                {
                    _checkSID = false;
                }
                GlobalTimer.Unregister(checkEventHandler);
                this.tbMobile.Enabled = true;
                this.tbMobile.Focus();
            }
        }

        private void rbSID_CheckedChanged(object sender, EventArgs e)
        {
            this.LastContact = null;
            if (!this.rbSID.Checked)
            {
                // Timer registration is handled only in rbMobile_CheckedChanged; this handler just
                // clears and toggles the SID box.
                this.tbSid.Text = string.Empty;
                this.tbSid.Enabled = false;
            }
            else
            {
                this.tbSid.Enabled = true;
                this.tbSid.Focus();
            }

        }

        private void BlackListAddForm_Load(object sender, EventArgs e)
        {
            // Both boxes are restricted to digit input.
            ControlHelper.SetAcceptDigitOnly(this.tbMobile);
            ControlHelper.SetAcceptDigitOnly(this.tbSid);

            rbMobile.Checked = true;
            tbMobile.Enabled = true;
            this.tbMobile.Focus();

            // Created here so it exists before any radio change can register it with GlobalTimer.
            checkEventHandler = new EventHandler(checkSID); 
        }

        private void checkSID(object sender, EventArgs e)
        {
            lock (locker)
            {
                // Debounce: returns while nothing is pending or the last edit is under 400 ms old.
                // An edit at 0 ms is skipped by a tick at 300 ms and looked up by a tick at 500
                // ms.
                if (!_checkSID)
                    return;

                if (DateTime.Now.Subtract(_textCheckedTime).TotalMilliseconds < 400)
                    return;
                _checkSID = false;
                _textCheckedTime = DateTime.Now;
            }
            // Runs outside the lock so the lock is not held during contact list calls and UI
            // updates.
            this.findContactByMobileOrSid(false);
        }
    }
}
