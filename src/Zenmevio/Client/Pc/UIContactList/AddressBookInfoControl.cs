/*
 * A WinForms profile page that shows and edits one address-book entry, with the mode chosen by
 * which constructor ran and by whether the chat contact already has a linked entry. The Load
 * handler sets limits, fills or pre-fills the text boxes, and only then attaches the change
 * handlers that set Modified, so loading never counts as an edit. UpdateData is the save path: it
 * validates with CheckUserInput, builds an entry from the boxes with GetAddressContatFromUI, and
 * hands it to the address-book manager as an AsyncBizOperation, either updating the bound entry or
 * adding a new one plus an optional mobile copy. A separate copy button sends the bound entry
 * between the PC and mobile address books. In contact-less mode, edits to the mobile boxes
 * recompute a matching number and report it through the RaiseEnableButton event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Core = WelreTia;
using Zenmevio.Client.Pc.WndlessControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Utils;
using Zenmevio.Utils;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc.UIContactList
{
    /// <summary>
    /// Edits one address-book entry in one of three modes: linked to a chat contact, contact-less
    /// showing an existing entry, or contact-less new entry optionally pre-filled with a mobile
    /// number.
    /// </summary>
    public class AddressBookInfoControl : ProfileControlBase
    {
        /// <summary>
        /// Supplies the current user, the address-book manager and the main window. Every
        /// constructor sets it before anything else can read it, and CurrentUser goes through it on
        /// every access.
        /// </summary>
        private IFrameworkWindow _iFrameworkWindow = null;
        /// <summary>
        /// The chat contact this page is about. Only the contact-less constructors can leave it
        /// null; ControlLoad and ControlUnload dereference it without a check, while
        /// lblContactLink_Click tests it first.
        /// </summary>
        Contact _contact = null;
        /// <summary>
        /// Created only by InitImportInfoToAddressBook to host the import link, icon and close
        /// button on panel1, so it stays null whenever the import bar is not offered.
        /// </summary>
        private WndlessControls.WndlessControlCollection _wndlessCtls;
        private WndlessLinkLabel lblContactLink;
        WndlessPictureBox picContact;
        WndlessButton btnClose;
        /// <summary>
        /// The entry being edited or copied. Load either casts it from the contact or finds it with
        /// BindRelation. It is null for a brand-new entry, in which case btnCopy_Click returns
        /// before sending anything.
        /// </summary>
        private Core.AddressBookContact _addressContact = null;

        /// <summary>
        /// Written by HaveSameContact with the result of each mobile-number lookup.
        /// </summary>
        List<AddressBookContact> tempContactList;
        /// <summary>
        /// Shared by every hover handler on the checkbox icon and the copy button, so it only ever
        /// references the last ToolTip built.
        /// </summary>
        ToolTip tip;

        /// <summary>
        /// Overwritten by IsMatch with the tel URI of the number being checked; it is read again
        /// only within that call.
        /// </summary>
        Zenmevio.Common.IicUri iicUri;
        /// <summary>
        /// Refilled from the three mobile boxes by GetMobileList in each method that uses it, so
        /// its previous contents never matter.
        /// </summary>
        List<string> strMobileList;

        /// <summary>
        /// Contact-linked mode. _IsWithoutContact stays false, so Load asks BindRelation for an
        /// entry already linked to this contact and offers the import bar when there is none.
        /// </summary>
        public AddressBookInfoControl(IFrameworkWindow frameworkWnd, WelreTia.Contact contact)
        {
            InitializeComponent();
            _iFrameworkWindow = frameworkWnd;
            if (contact == null)
            {
                // A null contact leaves Load unhooked, so limits, filters and change handlers are
                // never set up.
                return;
            }
            _contact = contact;
            this.Load += new EventHandler(AddressBookInfoControl_Load);
        }
        /// <summary>
        /// Mobile number used to pre-fill a new entry. It stays null when the constructor receives
        /// null or an empty string, and Load then leaves the first mobile box empty.
        /// </summary>
        private string _strMobileNo;
        private bool _BindWithAddressBook = false;
        /// <summary>
        /// Public flag set during Load when the cast entry comes from the mobile address book; it
        /// selects the locked layout in SetEditControl.
        /// </summary>
        public bool _IsMobileContact = false;
        
        /// <summary>
        /// Set by both contact-less constructors. It routes Load past BindRelation and the import
        /// bar, and makes UIMobile_Changed raise RaiseEnableButton on every mobile edit.
        /// </summary>
        private bool _IsWithoutContact = false;
        /// <summary>
        /// Contact-less mode. A non-null contact is later cast to AddressBookContact in Load and
        /// treated as an existing entry; a null one means a new entry.
        /// </summary>
        public AddressBookInfoControl(IFrameworkWindow frameworkWnd, WelreTia.Contact contact, bool withOutContact)
        {
            InitializeComponent();
            _iFrameworkWindow = frameworkWnd;
            _IsWithoutContact = true;
            if (contact != null)
            {
                _contact = contact;
            } 
            this.Load += new EventHandler(AddressBookInfoControl_Load);
        }
        /// <summary>
        /// Same as the previous constructor, plus a mobile number that Load writes into the first
        /// mobile box, but only when no contact is given.
        /// </summary>
        public AddressBookInfoControl(IFrameworkWindow frameworkWnd, WelreTia.Contact contact, string strMobileNo, bool withOutContact)
        {
            InitializeComponent();
            _iFrameworkWindow = frameworkWnd;
            _IsWithoutContact = true;
            if (contact != null)
            {
                _contact = contact;
            }
            if (!string.IsNullOrEmpty(strMobileNo))
            {
                _strMobileNo = strMobileNo;
            }
            this.Load += new EventHandler(AddressBookInfoControl_Load);

        }
        /// <summary>
        /// Re-evaluated on every read, so the copy button, the checkbox and AddMobileToo follow the
        /// user's current services rather than those at load time.
        /// </summary>
        private bool IsOrderPhoneBook
        {
            get
            {
                // The cast throws InvalidCastException if ValueAddedService is not a
                // ValueAddedService.
                return ((ValueAddedService)CurrentUser.ValueAddedService).HasSubServices(EnumServices.mobilephonebook);
            }
        }
        /// <summary>
        /// Always paired with IsOrderPhoneBook wherever a mobile copy is offered or sent: both must
        /// allow it.
        /// </summary>
        private bool IsLiteUser
        {
            get
            {
                // A user waiting for migration is treated as lite.
                return CurrentUser.IsLiteUser || CurrentUser.CarrierStatus == CarrierStatus.WaitMigrationToMcloud;
            }
        }

        /// <summary>
        /// Showing, enabling and ticking go together, so the copy to the mobile address book is on
        /// by default whenever it is offered. Each call with true adds another MouseEnter handler,
        /// and each hover builds a new ToolTip held in tip.
        /// </summary>
        private void SetPicBox(bool canShow)
        {
            checkBoxCopyToAdr.Visible = canShow;
            checkBoxCopyToAdr.Enabled = canShow;
            checkBoxCopyToAdr.Checked = canShow;
            pictureBox1.Visible = canShow;
            if (canShow)
            {
                pictureBox1.MouseEnter += (a, c) =>
                 {
                     tip = new ToolTip();
                     tip.SetToolTip(pictureBox1, StringTable.AdrsBook.TipCopyToMobile);
                 };
            }
        }
        /// <summary>
        /// Hides and disables the copy button for either argument. Load calls it only for a new
        /// entry, when _addressContact is null and btnCopy_Click would return anyway.
        /// </summary>
        private void SetAddControl(bool isMobileContact)
        {
            if (isMobileContact)
            {
                btnCopy.Visible = false;
                btnCopy.Enabled = false;
            }
            else
            {
                btnCopy.Visible = false;
                btnCopy.Enabled = false;
            }
        }

        /// <summary>
        /// For a mobile address-book entry, only the name and first mobile number stay editable,
        /// and the button copies to the PC. Each call attaches another Click handler, so calling
        /// this twice would start two copies per click.
        /// </summary>
        private void SetEditControl(bool isMobileContact)
        {
            if (isMobileContact)
            {
                this.xtbPhone2.ReadOnly = true;
                this.xtbPhone3.ReadOnly = true;
                this.xtbWorkPhone.ReadOnly = true;
                this.xtbHomePhone.ReadOnly = true;
                this.xtbEmail.ReadOnly = true;
                this.xtbJobTitle.ReadOnly = true;
                this.xtbCompany.ReadOnly = true;
                this.xtbCompanyAddress.ReadOnly = true;
                this.xtbHomeAddress.ReadOnly = true;
                btnCopy.Enabled = true;
                btnCopy.Visible = true;
                btnCopy.Text = StringTable.AdrsBook.CopyToPC;
                btnCopy.MouseEnter += (a, c) =>
                {
                    tip = new ToolTip();
                    tip.SetToolTip(btnCopy, StringTable.AdrsBook.TipCopyToPc);
                };
                btnCopy.Click += new EventHandler(btnCopy_Click);
            }
            else
            {
                // A PC entry gets a copy-to-mobile button only when the phone-book service is
                // ordered and the user is not lite. Otherwise the button is hidden and no Click
                // handler is attached.
                if (IsOrderPhoneBook && !IsLiteUser)
                {
                    btnCopy.Text = StringTable.AdrsBook.CopyToMobile;
                    btnCopy.MouseEnter += (a, c) =>
                    {
                        tip = new ToolTip();
                        tip.SetToolTip(btnCopy, StringTable.AdrsBook.TipCopyToMobile);
                    };
                    btnCopy.Click += new EventHandler(btnCopy_Click);
                }
                else
                {
                    btnCopy.Enabled = false;
                    btnCopy.Visible = false;
                }
            }
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            // Validation runs on the boxes, but the copy sends _addressContact as it stands. Text
            // edited in the boxes is not written into it here.
            if (!CheckUserInput()) return;
            AsyncBizOperation abo = new AsyncBizOperation();
            if (_addressContact == null) return;
            // Copying a PC entry to the mobile address book needs the phone-book service and a
            // non-lite user. Mobile entries can always be copied to the PC.
            if (!this._addressContact.IsMobileAddressBook)
            {
                if (!IsOrderPhoneBook || IsLiteUser)
                    return;
            }
            // The button stays disabled while the copy runs. Either callback below turns it back
            // on, including the error path.
            btnCopy.Enabled = false;
            abo.InviteErrorList += (sender1, args) =>
            {
                btnCopy.Enabled = true;
                // The first error with a non-empty Summary ends the handler without a success box.
                // An empty list, or one with only blank summaries, counts as success.
                foreach (var error in args)
                {
                    if (!string.IsNullOrEmpty(error.Summary))
                    {
                        return;
                    }
                }
               // The success box is built from _addressContact, whose IsMobileAddressBook picks
               // which success message appears.
               ShowSuccessBox(_addressContact);
            };
            // On this error channel the button is re-enabled, but no message is shown from this
            // control.
            abo.ZenmevioError += (a, c) =>
            {
                btnCopy.Enabled = true;
            };
            // Both handlers are attached before the request starts, so they are in place whenever
            // the manager reports back.
            _iFrameworkWindow.AddressBookManager.CopyToAddressBook(abo, _addressContact);
        }

        /// <summary>
        /// The message follows the source: a mobile entry was copied to the PC, and any other entry
        /// was copied to the mobile address book.
        /// </summary>
        private void ShowSuccessBox(AddressBookContact a)
        {
            if (a == null) return;
            // Formatting with "{0}" passes the chosen message through unchanged.
            ZenmevioMessageBox messageBox = new ZenmevioMessageBox(this,
                                            string.Format("{0}",
                                                            a.IsMobileAddressBook ? StringTable.AdrsBook.SucCopyToPC : StringTable.AdrsBook.SucCopyToMobile),
                                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            messageBox.Text = StringTable.AdrsBook.MsgPrompt;

            // Both the owner and the centring parent are this control, unlike Alert, which uses
            // the main window as owner.
            ControlHelper.ShowDialogCenterOnParent(messageBox, this);
        }

        /// <summary>
        /// Narrows the layout to 305 pixels, with the group boxes kept 6 pixels narrower than their
        /// panels. panel1 is resized only while it is visible.
        /// </summary>
        private void SetSmallSize()
        {
            // These five business boxes shrink from 238 to 180 pixels wide. The contact-method
            // boxes keep their designer width and rely on their anchors instead.
            this.xtbEmail.Size = new System.Drawing.Size(180, 20);
            this.xtbJobTitle.Size = new System.Drawing.Size(180, 20);
            this.xtbCompany.Size = new System.Drawing.Size(180, 20);
            this.xtbCompanyAddress.Size = new System.Drawing.Size(180, 20);
            this.xtbHomeAddress.Size = new System.Drawing.Size(180, 20);
            if (panel1.Visible)
            {
                this.panel1.Width = 305;
            }
            this.panel2.Width = 305;
            this.panel3.Width = 305;
            this.Width = 305;
            this.groupBox2.Width = 299;
            this.groupBox3.Width = 299;
        }
        /// <summary>
        /// Called by Load in contact-linked mode. It changes nothing, so the designer layout, 371
        /// pixels wide, stays in effect.
        /// </summary>
        private void SetBigSize()
        {
        }

        private void AddressBookInfoControl_Load(object sender, EventArgs e)
        {
            // MaxLength limits only typing. Text assigned in code, such as by binding or import,
            // is not cut, so lblContactLink_Click truncates its imported values itself.
            this.xtbName.MaxLength = 14;
            xtbPhone.MaxLength = 11;
            xtbPhone2.MaxLength = 11;
            xtbPhone3.MaxLength = 11;
            xtbWorkPhone.MaxLength = 50;
            xtbHomePhone.MaxLength = 50;
            xtbEmail.MaxLength = 100;
            xtbJobTitle.MaxLength = 30;
            xtbCompany.MaxLength = 100;
            xtbCompanyAddress.MaxLength = 100;
            xtbHomeAddress.MaxLength = 100;
            // Starts with the copy-to-mobile checkbox hidden and unticked. Only the new-entry
            // branch and the unlinked contact-linked branch below may offer it again.
            SetPicBox(false);
            if (_IsWithoutContact)
            {
                // Contact-less mode never offers importing from the chat contact, so the import
                // bar is hidden and never built.
                HideImportInfoToAddressBook();

                // Text filled in before the change handlers exist does not mark the panel
                // modified. This flag is what lets a new, pre-filled entry reach the save path in
                // UpdateData.
                Modified = true;
                if (_contact == null)
                {
                    this.SetAddControl(IsOrderPhoneBook);
                    if (!string.IsNullOrEmpty(this._strMobileNo))
                    {
                        this.xtbPhone.Text = this._strMobileNo;
                    }
                    // A new entry offers the mobile-copy checkbox, already ticked, when the
                    // service is ordered and the user is not lite.
                    this.SetPicBox(IsOrderPhoneBook && !IsLiteUser);
                }
                else
                {
                    // The contact must be an AddressBookContact. Otherwise loading stops here,
                    // before the digit-only filters and change handlers below are set up.
                    this._addressContact = _contact as AddressBookContact;
                    if (this._addressContact == null)
                        return;
                    // Only an entry flagged as mobile switches to the locked layout. A PC entry
                    // leaves _IsMobileContact at its current value.
                    if (this._addressContact.IsMobileAddressBook)
                        this._IsMobileContact = true;
                    this.SetEditControl(this._IsMobileContact);
                    // Binding sets Modified back to false, undoing the true set above, so an
                    // unedited existing entry is not saved again.
                    this.BindAddressBookContactInfo(_addressContact);
                }
            }
            else
            {
                this.SetBigSize();
                // Contact-linked mode starts unmodified, so merely opening the page and pressing
                // OK saves nothing.
                Modified = false;
                // Without a linked entry, the import panel is offered and the copy button is
                // hidden. With one, the entry is shown and copying to the mobile address book is
                // set up.
                _addressContact = BindRelation(_contact);

                if (_addressContact == null)
                {
                    // With no linked entry yet, a later save adds a new entry, and UpdateData
                    // links that entry to _contact.
                    InitImportInfoToAddressBook();
                    btnCopy.Visible = false;
                    btnCopy.Enabled = false;
                    this.SetPicBox(IsOrderPhoneBook && !IsLiteUser);

                }
                else
                {
                    BindAddressBookContactInfo(_addressContact);
                    this.HideImportInfoToAddressBook();
                    // Passing false always selects the PC-entry layout for a linked entry,
                    // whatever its IsMobileAddressBook value.
                    this.SetEditControl(false);


                }
            }

            // Only the three mobile boxes are limited to digits. Landlines may hold other ASCII
            // characters, which CheckUserInput enforces.
            ControlHelper.SetAcceptDigitOnly(this.xtbPhone);
            ControlHelper.SetAcceptDigitOnly(this.xtbPhone2);
            ControlHelper.SetAcceptDigitOnly(this.xtbPhone3);

            // Handlers are attached only after every box has been filled, so loading an entry
            // neither sets Modified nor raises RaiseEnableButton. Each call attaches them again,
            // so a second call would make every edit fire twice.
            HandleUiChanged();
            // InitializeComponent subscribes AddressBookInfoControl_Load_1 before the constructors
            // subscribe this handler. Load_1 therefore runs first, and the size set here is the
            // one that stays.
            this.btnCopy.Size = new Size(110, 20);
        }
        /// <summary>
        /// Name and other text boxes only set Modified. The three mobile boxes go to
        /// UIMobile_Changed, which in contact-less mode also raises RaiseEnableButton.
        /// </summary>
        protected override void HandleUiChanged()
        {
            base.HandleUiChanged();
            this.xtbName.TextChanged += new EventHandler(UIData_Changed);
            this.xtbPhone.TextChanged += new EventHandler(UIMobile_Changed);
            this.xtbPhone2.TextChanged += new EventHandler(UIMobile_Changed);
            this.xtbPhone3.TextChanged += new EventHandler(UIMobile_Changed);
            this.xtbWorkPhone.TextChanged += new EventHandler(UIData_Changed);
            this.xtbHomePhone.TextChanged += new EventHandler(UIData_Changed);
            this.xtbEmail.TextChanged += new EventHandler(UIData_Changed);
            this.xtbJobTitle.TextChanged += new EventHandler(UIData_Changed);
            this.xtbCompany.TextChanged += new EventHandler(UIData_Changed);
            this.xtbCompanyAddress.TextChanged += new EventHandler(UIData_Changed);
            this.xtbHomeAddress.TextChanged += new EventHandler(UIData_Changed);
        }
        /// <summary>
        /// Null means the chat contact has no linked address-book entry yet.
        /// </summary>
        Core.AddressBookContact BindRelation(Core.Contact contact)
        {
            Core.AddressBookContact c = CurrentUser.AddressBookList.FindContact(contact);
            if (c != null)
            {
                return c;
            }
            return null;
        }
        /// <summary>
        /// Must stay paired with ControlUnload, which removes the same handler from the same
        /// contact.
        /// </summary>
        public override bool ControlLoad()
        {
            _contact.PersonalInfo.PropertiesChanged += new EventHandler<PropertiesChangedEventArgs>(PersonalInfo_PropertiesChanged);
            return base.ControlLoad();
        }
        /// <summary>
        /// Removing a new delegate instance works because delegates compare equal by target and
        /// method. Both this method and ControlLoad need a non-null _contact.
        /// </summary>
        public override bool ControlUnload()
        {
            _contact.PersonalInfo.PropertiesChanged -= new EventHandler<PropertiesChangedEventArgs>(PersonalInfo_PropertiesChanged);
            return base.ControlUnload();
        }
        void PersonalInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
        }
        /// <summary>
        /// Fills every box from each field's stored Value. GetAddressContatFromUI writes the other
        /// way, into UserSetDataProposedValue.
        /// </summary>
        private void BindAddressBookContactInfo(AddressBookContact a)
        {
            this.xtbName.Text = a.Name.Value;
            this.xtbPhone.Text = a.Mobile1.Value;
            this.xtbPhone2.Text = a.Mobile2.Value;
            this.xtbPhone3.Text = a.Mobile3.Value;
            this.xtbWorkPhone.Text = a.WorkPhone.Value;
            this.xtbHomePhone.Text = a.HomePhone.Value;
            this.xtbEmail.Text = a.Email.Value;
            this.xtbJobTitle.Text = a.JobTitle.Value;
            this.xtbCompany.Text = a.Company.Value;
            this.xtbCompanyAddress.Text = a.CompanyAddress.Value;
            this.xtbHomeAddress.Text = a.HomeAddress.Value;
            this._BindWithAddressBook = true;
            Modified = false;
             
        }

        /// <summary>
        /// Checks stop at the first failure, so only one balloon shows. The name is required.
        /// Email, home phone and work phone are optional, but when non-blank they must be ASCII,
        /// and the email must also pass IsEmail. Mobile numbers are not checked here because their
        /// boxes accept digits only.
        /// </summary>
        public override bool CheckUserInput()
        {
            // A name of only spaces counts as empty. The name box also gets focus, which the other
            // checks do not do.
            if (string.IsNullOrEmpty(this.xtbName.Text.Trim()))
            {
                BalloonHelper.ShowBallon(this.xtbName, StringTable.AdrsBook.MsgWhenNameIsEmpty);
                this.xtbName.Focus();
                return false;
            }

            if (!string.IsNullOrEmpty(xtbEmail.Text.Trim()))
            {
                // Both IsAscii and IsEmail must pass for a non-blank email.
                if (!(StringHelper.IsAscii(xtbEmail.Text) && StringHelper.IsEmail(xtbEmail.Text)))
                {
                    BalloonHelper.ShowBallon(this.xtbEmail, "电子邮件地址不正确", "请注意", ToolTipIcon.Error, 1500);
                    return false;
                }
            }

            if (!string.IsNullOrEmpty(xtbHomePhone.Text.Trim()))
            {
                if (!StringHelper.IsAscii(xtbHomePhone.Text.Trim()))
                {
                    BalloonHelper.ShowBallon(this.xtbHomePhone, StringTable.MsgAsciiOnly, "请注意", ToolTipIcon.Error, 1500);
                    return false;
                }
            }
            if (!string.IsNullOrEmpty(xtbWorkPhone.Text.Trim()))
            {
                if (!StringHelper.IsAscii(xtbWorkPhone.Text.Trim()))
                {
                    BalloonHelper.ShowBallon(this.xtbWorkPhone, StringTable.MsgAsciiOnly, "请注意", ToolTipIcon.Error, 1500);
                    return false;
                }
            }
            return true;
        }
        public override bool UpdateData(bool update)
        {
            // Nothing is sent unless both update and Modified are true. The method returns true as
            // soon as the request is started; the outcome arrives later through the
            // AsyncBizOperation.
            if (update && Modified)
            {
                // Only BindAddressBookContactInfo sets this flag. True means an existing entry is
                // edited in place rather than a new one added.
                if (_BindWithAddressBook)
                {
                    // Validation runs before the bound entry's proposed values are overwritten, so
                    // a failed check leaves _addressContact untouched.
                    if (!CheckUserInput())
                    {
                        return false;
                    }
                    // Writes the boxes into the existing entry in place; the returned reference is
                    // the same object and is ignored.
                    GetAddressContatFromUI(_addressContact);
                    if (_addressContact == null)
                    {
                        return false;
                    }
                    AsyncBizOperation abo = new AsyncBizOperation();
                    // No handlers are attached to this operation, so this control is not told
                    // whether the update succeeded.
                    _iFrameworkWindow.AddressBookManager.UpdateAddresasContact(abo, _addressContact);

                }
                else
                {
                    if (!CheckUserInput())
                    {
                        return false;
                    }
                    // A fresh entry built from the boxes. It is not yet in any list, which is what
                    // ExistSameContact below is checked against.
                    AddressBookContact aContact = GetAddressContatFromUI(null);
                    if (aContact == null)
                    {
                        return false;
                    }
                    // A duplicate aborts the save with an alert and returns false before anything
                    // is sent.
                    if (CurrentUser.AddressBookList.ExistSameContact(aContact) != null)
                    {
                        Alert("您创建的通讯录联系人的信息已经存在，请重新输入");
                        return false;
                    }
                    // A new entry is linked to the chat contact whenever one exists, in either
                    // mode.
                    if (_contact != null)
                    {
                        aContact.Contact = _contact;
                    }
                    AddressBookContact mobileContact;
                    // AddMobileToo is read once here, before any request starts; ticking or
                    // unticking after this point has no effect on this save.
                    if (AddMobileToo)
                    {
                        // This is built as a separate object from aContact, and it is not linked
                        // to _contact.
                        mobileContact = GetAddressContatFromUI(null);
                        mobileContact.IsMobileAddressBook = true;
                    }
                    else
                        mobileContact = null; 
                    AsyncBizOperation abo = new AsyncBizOperation();
                    abo.InviteErrorList += (sender1, list) =>
                    {
                        // The mobile copy is sent only from inside this callback, so it never
                        // starts before the PC add reports back. It is skipped unless the list
                        // holds exactly one entry and that entry's Summary is empty.
                        if (list.Count == 1 && string.IsNullOrEmpty(list[0].Summary) && mobileContact != null)
                        {
                            // Sent with a fresh operation that has no handlers, so the mobile
                            // copy's own outcome is not reported here.
                            _iFrameworkWindow.AddressBookManager.AddAddressContact(new AsyncBizOperation(), mobileContact);
                        }
                    };
                    _iFrameworkWindow.AddressBookManager.AddAddressContact(abo, aContact);
                }
                // Saved, as the other profile pages leave themselves: a later OK does not send
                // the same entry again.
                Modified = false;
            }
            return true;
        }

        private bool AddMobileToo
        {
            get
            {
                // This is re-checked at save time. The box must be shown and ticked, and the user
                // must still have the phone-book service and not be lite. SetPicBox(false) clears
                // Checked, so a hidden box never adds a copy.
                return checkBoxCopyToAdr.Visible && checkBoxCopyToAdr.Checked && IsOrderPhoneBook && !IsLiteUser;
            }
        }

        private void SetUIData(AddressBookContact a)
        {
        }

        /// <summary>
        /// An empty message shows nothing. The box is owned by the main window but centred on this
        /// control.
        /// </summary>
        void Alert(String msg)
        {
            if (string.IsNullOrEmpty(msg))
                return;

            ZenmevioMessageBox messageBox = new ZenmevioMessageBox(_iFrameworkWindow.MainWindow, msg,
                                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
            messageBox.Text = StringTable.AdrsBook.MsgPrompt;
            ControlHelper.ShowDialogCenterOnParent(messageBox, this);
        }

        /// <summary>
        /// Walks the non-empty mobile numbers in box order and looks up the address-book entries
        /// holding each one. It returns the first entry other than currentAddress whose Name.Value
        /// equals that number, or null if there is none.
        /// </summary>
        private AddressBookContact HaveSameContact(AddressBookContact currentAddress)
        {
            strMobileList = GetMobileList();
            foreach (string a in strMobileList)
            {
                if (!string.IsNullOrEmpty(a))
                {
                    tempContactList = CurrentUser.AddressBookList.FindContactListByMobileNo(a);
                    if (tempContactList != null)
                    {
                        foreach (AddressBookContact c in tempContactList)
                        {
                            if (currentAddress == null
                                || c != currentAddress)
                            {
                                if (c != null && c.Name.Value.Equals(a))
                                {
                                    return c;
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// All values are trimmed. A null argument yields a new entry built with a null second
        /// argument; otherwise the given entry's proposed values are overwritten in place.
        /// </summary>
        private AddressBookContact GetAddressContatFromUI(AddressBookContact c)
        {
            if (c == null)
            {
                // A new entry gets the current user and a null second argument, the same way as in
                // GetAddressMobileContatFromUI.
                c = new AddressBookContact(CurrentUser, null);
            }
            c.Name.UserSetDataProposedValue = this.xtbName.Text.Trim();
            c.Mobile1.UserSetDataProposedValue = this.xtbPhone.Text.Trim();
            c.Mobile2.UserSetDataProposedValue = this.xtbPhone2.Text.Trim();
            c.Mobile3.UserSetDataProposedValue = this.xtbPhone3.Text.Trim();
            c.WorkPhone.UserSetDataProposedValue = this.xtbWorkPhone.Text.Trim();
            c.HomePhone.UserSetDataProposedValue = this.xtbHomePhone.Text.Trim();
            c.Email.UserSetDataProposedValue = this.xtbEmail.Text.Trim();
            c.JobTitle.UserSetDataProposedValue = this.xtbJobTitle.Text.Trim();
            c.Company.UserSetDataProposedValue = this.xtbCompany.Text.Trim();
            c.CompanyAddress.UserSetDataProposedValue = xtbCompanyAddress.Text.Trim();
            c.HomeAddress.UserSetDataProposedValue = this.xtbHomeAddress.Text.Trim();
            return c;
        }

        /// <summary>
        /// Only the name and first mobile number are carried over; every other field is set to an
        /// empty string.
        /// </summary>
        private AddressBookContact GetAddressMobileContatFromUI(AddressBookContact c)
        {
            if (c == null)
            {
                c = new AddressBookContact(CurrentUser, null);
            }
            c.Name.UserSetDataProposedValue = this.xtbName.Text.Trim();
            c.Mobile1.UserSetDataProposedValue = this.xtbPhone.Text.Trim();
            c.Mobile2.UserSetDataProposedValue = string.Empty;
            c.Mobile3.UserSetDataProposedValue = string.Empty;
            c.WorkPhone.UserSetDataProposedValue = string.Empty;
            c.HomePhone.UserSetDataProposedValue = string.Empty;
            c.Email.UserSetDataProposedValue = string.Empty;
            c.JobTitle.UserSetDataProposedValue = string.Empty;
            c.Company.UserSetDataProposedValue = string.Empty;
            c.CompanyAddress.UserSetDataProposedValue = string.Empty;
            c.HomeAddress.UserSetDataProposedValue = string.Empty;
            return c;
        }

        /// <summary>
        /// Wrapped in HandEventSafely with the framework window. UIMobile_Changed sets Modified
        /// directly instead.
        /// </summary>
        protected override void UIData_Changed(object sender, EventArgs e)
        {
            UiErrorHelper.HandEventSafely(_iFrameworkWindow, () => { Modified = true; });
        }
        void UIMobile_Changed(object sender, EventArgs e)
        {
            this.Modified = true;
            // Only in contact-less mode do mobile edits re-run the match and notify
            // RaiseEnableButton listeners.
            if (_IsWithoutContact)
            {
                this.CheckRelationAll();
            }
        }

        /// <summary>
        /// Returns the first of the three mobile numbers, in box order, that passes
        /// IsSelmelinMobileNo, or else an empty string. The result is always empty when the entry is
        /// already linked to a chat contact.
        /// </summary>
        public string blnMatch()
        {
            string strMobileNO = string.Empty;
            //判断是否绑定通讯录，并且通讯录中存在
            if ((_addressContact != null) && (_addressContact.Contact != null))
            {
                return strMobileNO;
            }
            // Validity is decided only by IsSelmelinMobileNo. Example: boxes holding an empty
            // string, an invalid number and a valid number return the third box's number.
            strMobileList = GetMobileList();
            foreach (string strMobile in strMobileList)
            {
                if (ZenmevioHelper.IsSelmelinMobileNo(strMobile))
                {
                    return strMobile;
                }
            }
            if (RaiseEnableButton == null)
            {
                return string.Empty;
            }
            return strMobileNO;
        }
        /// <summary>
        /// Listeners receive null as the sender and the one shared userArgs object, whose
        /// strmobileNo is overwritten on each raise. They should copy the value rather than keep
        /// the object.
        /// </summary>
        void CheckRelationAll()
        {
            string strMobileNo = blnMatch();
            if (this.RaiseEnableButton != null)
            {
                userArgs.strmobileNo = strMobileNo;
                RaiseEnableButton(null, userArgs);
            }
        }
        /// <summary>
        /// Always returns three trimmed strings in box order, any of which may be empty. Callers
        /// rely on that order to pick the first match.
        /// </summary>
        private List<string> GetMobileList()
        {
            return new List<string>
            {
                this.xtbPhone.Text.Trim(),xtbPhone2.Text.Trim(),xtbPhone3.Text.Trim()
            };
        }
        /// <summary>
        /// Raises RaiseEnableButton with strValue only when IsMatch holds and someone is listening.
        /// True means the event was raised.
        /// </summary>
        private bool ActiveRaiseEnable(string strValue)
        {
            if (IsMatch(strValue))
            {
                if (RaiseEnableButton != null)
                {
                    userArgs.strmobileNo = strValue;
                    RaiseEnableButton(null, userArgs);
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// True when any of the three mobile numbers passes IsSelmelinMobileNo and belongs to a chat
        /// contact. Unlike IsMatch, this looks up the raw text.
        /// </summary>
        private bool ExitBuddyByAddressMobileNO()
        {
            strMobileList = GetMobileList();
            foreach (string strMobile in strMobileList)
            {

                if (ZenmevioHelper.IsSelmelinMobileNo(strMobile))
                {
                    if (CurrentUser.ContactList.FindContactByMsisdnEx(strMobile) != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// True only for a number that passes IsSelmelinMobileNo and, after normalising through a
        /// tel URI, matches no chat contact.
        /// </summary>
        private bool IsMatch(string mobileNo)
        {
            if (!ZenmevioHelper.IsSelmelinMobileNo(mobileNo))
                return false;
            // Normalises the raw text into a tel URI, so the chat-contact lookup uses the URI's
            // number rather than the typed text.
            iicUri = IicUri.CreateTelUri(mobileNo);
            Contact conatact = CurrentUser.ContactList.FindContactByMsisdnEx(iicUri.MobileNo);
            if (conatact == null)
            {

                return true;
            }
            return false;
        }
        /// <summary>
        /// Hides and undocks panel1 but leaves it in Controls, unlike the close button in the
        /// import bar, which also removes it.
        /// </summary>
        private void HideImportInfoToAddressBook()
        {
            panel1.Visible = false;
            panel1.Dock = DockStyle.None;
        }
        /// <summary>
        /// Builds the import bar: an icon, a link that imports the chat contact's details, and a
        /// close button. Load calls it only in contact-linked mode when no entry is linked yet.
        /// </summary>
        private void InitImportInfoToAddressBook()
        {
            panel1.Visible = true;
            panel1.Dock = DockStyle.Top;
            this.panel1.BorderStyle = BorderStyle.None;
            this.Controls.Add(panel1);
            _wndlessCtls = new WndlessControlCollection(this.panel1);
            picContact = new WndlessPictureBox();
            picContact.Image = ZenmevioIcons.Info_16_add;
            lblContactLink = new WndlessLinkLabel();
            lblContactLink.LinkBehavior = LinkBehavior.AlwaysUnderline;
            lblContactLink.Text = StringTable.AdrsBook.MsgImportFromContactToAddress;
            lblContactLink.Click += new EventHandler(lblContactLink_Click);
            // Places the link 5 pixels right of the icon's right edge and 2 pixels below the
            // control's top padding.
            lblContactLink.SetBounds(picContact.Right + 5,
                        Padding.Top + 2, 0, 0, BoundsSpecified.Location);
            btnClose = new WndlessButton();
            btnClose.Size = new Size(13, 13);
            btnClose.Image = ZenmevioIcons.CloseSOLDETIA;
            // Places the close button at the top right, inside the padding. Example: a 350-pixel
            // panel with no right padding puts it at x = 337.
            btnClose.SetBounds(panel1.Width - panel1.Padding.Right - btnClose.Width,
                panel1.Padding.Top, 13, 13, BoundsSpecified.All);
            _wndlessCtls.Add(lblContactLink);
            _wndlessCtls.Add(picContact);
            _wndlessCtls.Add(btnClose);
            // Closing removes the panel for good and detaches the link's click handler, so the
            // import cannot be triggered afterwards.
            btnClose.Click += (a, c) =>
             {
                 panel1.Visible = false;
                 panel1.Dock = DockStyle.None;
                 this.Controls.Remove(panel1);
                 this.lblContactLink.Click -= new EventHandler(lblContactLink_Click);
             };
        }

        /// <summary>
        /// Read through the framework window on every access and never cached here, so it follows
        /// account changes.
        /// </summary>
        User CurrentUser
        {
            get
            {
                return _iFrameworkWindow.AccountManager.CurrentUser;
            }
        }
        private bool _directSMSIntoAddressBook;
        public bool DirectSMSIntoAddressBook
        {
            get { return _directSMSIntoAddressBook; }
            set { _directSMSIntoAddressBook = value; }
        }
        /// <summary>
        /// Fills the boxes from the chat contact. Mobile1 prefers PersonalInfo.MobileNo and falls
        /// back to the URI's number. For the name, a Name whose Value equals its ContactSetData
        /// gives way to a non-empty nickname. With no name, the order is nickname, then mobile
        /// number, then DisplayName. Work phone is overwritten only when non-empty. The change
        /// handlers are attached by now, so these assignments set Modified.
        /// </summary>
        void lblContactLink_Click(object sender, EventArgs e)
        {
            if (_contact != null)
            {
                if (string.IsNullOrEmpty(_contact.PersonalInfo.MobileNo))
                {
                    if (!string.IsNullOrEmpty(_contact.Uri.MobileNo))
                    {
                        this.xtbPhone.Text = _contact.Uri.MobileNo;
                    }
                }
                else
                {
                    this.xtbPhone.Text = _contact.PersonalInfo.MobileNo;
                }
                if (!string.IsNullOrEmpty(_contact.PersonalInfo.Name))
                {
                    if (_contact.PersonalInfo.Name.Value == _contact.PersonalInfo.Name.ContactSetData)
                    {
                        if (!string.IsNullOrEmpty(_contact.PersonalInfo.Nickname))
                        {
                            this.xtbName.Text = _contact.PersonalInfo.Nickname;
                        }
                        else
                        {
                            this.xtbName.Text = _contact.PersonalInfo.Name.Value;
                        }
                    }
                    else
                    {
                        this.xtbName.Text = _contact.PersonalInfo.Name;
                    }
                }
                else
                {
                    if (!string.IsNullOrEmpty(_contact.PersonalInfo.Nickname))
                    {
                        this.xtbName.Text = _contact.PersonalInfo.Nickname;
                    }
                    else if (!string.IsNullOrEmpty(_contact.PersonalInfo.MobileNo))
                    {
                        this.xtbName.Text = _contact.PersonalInfo.MobileNo;
                    }
                    else
                    {
                        this.xtbName.Text = _contact.DisplayName;
                    }
                }

                // The second and third mobile numbers are always overwritten, even with empty
                // values.
                this.xtbPhone2.Text = _contact.PersonalInfo.Mobile2.Value;
                this.xtbPhone3.Text = _contact.PersonalInfo.Mobile3.Value;

                if (_contact.PersonalInfo.WorkPhone.Value.Length != 0)
                {
                    this.xtbWorkPhone.Text = _contact.PersonalInfo.WorkPhone.Value;
                }

                // Email, company, job title and both addresses are likewise always overwritten,
                // even when the contact's value is empty.
                this.xtbEmail.Text = _contact.PersonalInfo.PrimaryEmailAddress;
                this.xtbCompany.Text = _contact.PersonalInfo.Company.Value;
                this.xtbJobTitle.Text = _contact.PersonalInfo.JobTitle.Value;
                this.xtbCompanyAddress.Text = _contact.PersonalInfo.CompanyAddress.Value;
                this.xtbHomeAddress.Text = _contact.PersonalInfo.HomeAddress.Value;

                //控制xtbPhone的长度

                if (this.xtbPhone.Text.Trim().Length > 11)
                {
                    // Example: a 13-character trimmed number keeps only its first 11 characters.
                    // Each limit here mirrors a MaxLength set in AddressBookInfoControl_Load, so
                    // change them together. Home phone is never filled here and so is not cut.
                    this.xtbPhone.Text = this.xtbPhone.Text.Trim().Substring(0, 11);
                }
                if (this.xtbPhone2.Text.Trim().Length > 11)
                {
                    this.xtbPhone2.Text = this.xtbPhone2.Text.Trim().Substring(0, 11);
                }
                if (this.xtbPhone3.Text.Trim().Length > 11)
                {
                    this.xtbPhone3.Text = this.xtbPhone3.Text.Trim().Substring(0, 11);
                }
                if (this.xtbName.Text.Trim().Length > 14)
                {
                    this.xtbName.Text = this.xtbName.Text.Trim().Substring(0, 14);
                }
                if (this.xtbWorkPhone.Text.Trim().Length > 50)
                {
                    this.xtbWorkPhone.Text = this.xtbWorkPhone.Text.Trim().Substring(0, 50);
                }
                if (this.xtbEmail.Text.Trim().Length > 100)
                {
                    this.xtbEmail.Text = this.xtbEmail.Text.Trim().Substring(0, 100);
                }
                if (this.xtbCompany.Text.Trim().Length > 100)
                {
                    this.xtbCompany.Text = this.xtbCompany.Text.Trim().Substring(0, 100);
                }
                if (this.xtbJobTitle.Text.Trim().Length > 30)
                {
                    this.xtbJobTitle.Text = this.xtbJobTitle.Text.Trim().Substring(0, 30);
                }
                if (this.xtbCompanyAddress.Text.Trim().Length > 100)
                {
                    this.xtbCompanyAddress.Text = this.xtbCompanyAddress.Text.Trim().Substring(0, 100);
                }
                if (this.xtbHomeAddress.Text.Trim().Length > 100)
                {
                    this.xtbHomeAddress.Text = this.xtbHomeAddress.Text.Trim().Substring(0, 100);
                }
            }
        }

        /// <summary>
        /// Raised by CheckRelationAll and ActiveRaiseEnable with a null sender. Subscribers get the
        /// matching mobile number, or an empty string from CheckRelationAll when none matched.
        /// </summary>
        public event PhoneTextChangedEventHandler RaiseEnableButton;
        public delegate void PhoneTextChangedEventHandler(object sender, UserEventArgs e);

        #region PhoneTextChangedEventHandler
        /// <summary>
        /// Carries one public mutable field; see userArgs for how a single instance is shared
        /// between raises.
        /// </summary>
        public class UserEventArgs : EventArgs
        {
            /// <summary>
            /// Set just before each raise. An empty value means none of the three boxes held a
            /// number accepted by IsSelmelinMobileNo.
            /// </summary>
            public string strmobileNo;
        }

        #endregion
        /// <summary>
        /// One instance is shared by every raise of RaiseEnableButton; see CheckRelationAll.
        /// </summary>
        UserEventArgs userArgs = new UserEventArgs();

        /// <summary>
        /// Subscribed by InitializeComponent. It sets the same 110 by 20 size that
        /// AddressBookInfoControl_Load sets again at its end.
        /// </summary>
        private void AddressBookInfoControl_Load_1(object sender, EventArgs e)
        {
            this.btnCopy.Size = new Size(110, 20);
        }

        /// <summary>
        /// InitializeComponent never assigns it, so the guard in Dispose skips it and only the base
        /// disposal runs.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds three stacked areas. panel1 is a bordered import bar docked at the top. panel2
        /// holds the name box, the copy button and the contact-method group. panel3 is docked at
        /// the bottom and holds the business group with the copy-to-mobile checkbox. A read-only
        /// box and a label sit directly on the control, and AddressBookInfoControl_Load_1 is
        /// subscribed to Load. Several sizes and limits set here are overwritten later by
        /// SetSmallSize and the Load handler.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddressBookInfoControl));
            this.panel1 = new System.Windows.Forms.Panel();
            this.xTextBox4 = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.xLabel8 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnCopy = new Zenmevio.Client.Pc.Controls.XButton();
            this.xtbName = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.xLabel9 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.xtbHomePhone = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.xLabel5 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xtbWorkPhone = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.xLabel4 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xtbPhone3 = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.xLabel3 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xtbPhone2 = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.xLabel2 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xtbPhone = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.xtbEmail = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.xLabel6 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.xLabel7 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.xtbHomeAddress = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.xLabel1 = new Zenmevio.Client.Pc.Controls.XLabel();
            this.checkBoxCopyToAdr = new System.Windows.Forms.CheckBox();
            this.xtbCompany = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.xtbCompanyAddress = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.xtbJobTitle = new Zenmevio.Client.Pc.Controls.XTextBox();
            this.lblCompany = new Zenmevio.Client.Pc.Controls.XLabel();
            this.lblJobTitle = new Zenmevio.Client.Pc.Controls.XLabel();
            this.lblCompanyWebsite = new Zenmevio.Client.Pc.Controls.XLabel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(255, 255, 204);
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(350, 19);
            this.panel1.TabIndex = 0;
            // 
            // xTextBox4
            // 
            this.xTextBox4.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.xTextBox4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xTextBox4.EmptyTextTip = "";
            this.xTextBox4.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xTextBox4.Location = new System.Drawing.Point(100, 27);
            this.xTextBox4.MaxLength = 128;
            this.xTextBox4.Name = "xTextBox4";
            this.xTextBox4.ReadOnly = true;
            this.xTextBox4.Size = new System.Drawing.Size(136, 21);
            this.xTextBox4.TabIndex = 0;
            this.xTextBox4.TipText = null;
            // 
            // xLabel8
            // 
            this.xLabel8.AutoSize = true;
            this.xLabel8.BorderColor = System.Drawing.Color.Empty;
            this.xLabel8.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel8.Location = new System.Drawing.Point(20, 29);
            this.xLabel8.Name = "xLabel8";
            this.xLabel8.Size = new System.Drawing.Size(71, 12);
            this.xLabel8.TabIndex = 0;
            this.xLabel8.Text = "联系人姓名:";
            this.xLabel8.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xLabel8.UseMnemonic = false;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnCopy);
            this.panel2.Controls.Add(this.xtbName);
            this.panel2.Controls.Add(this.xLabel9);
            this.panel2.Controls.Add(this.groupBox3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(371, 223);
            this.panel2.TabIndex = 10;
            this.panel2.TabStop = true;
            // 
            // btnCopy
            // 
            this.btnCopy.AutoArrangementX = false;
            this.btnCopy.AutoSizeToImage = false;
            this.btnCopy.BackColor = System.Drawing.Color.Transparent;
            this.btnCopy.BackgroundImageDisable = null;
            this.btnCopy.BackgroundImageDown = null;
            this.btnCopy.BackgroundImageHover = null;
            this.btnCopy.ChangeSkin = true;
            this.btnCopy.Location = new System.Drawing.Point(181, 8);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(110, 20);
            this.btnCopy.TabIndex = 0;
            this.btnCopy.TabStop = false;
            this.btnCopy.UseVisualStyleBackColor = false;
            // 
            // xtbName
            // 
            this.xtbName.BackColor = System.Drawing.Color.White;
            this.xtbName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbName.EmptyTextTip = "";
            this.xtbName.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbName.Location = new System.Drawing.Point(101, 8);
            this.xtbName.MaxLength = 14;
            this.xtbName.Name = "xtbName";
            this.xtbName.Size = new System.Drawing.Size(74, 21);
            this.xtbName.TabIndex = 1;
            this.xtbName.TipText = null;
            // 
            // xLabel9
            // 
            this.xLabel9.AutoSize = true;
            this.xLabel9.BorderColor = System.Drawing.Color.Empty;
            this.xLabel9.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel9.Location = new System.Drawing.Point(18, 10);
            this.xLabel9.Name = "xLabel9";
            this.xLabel9.Size = new System.Drawing.Size(71, 12);
            this.xLabel9.TabIndex = 0;
            this.xLabel9.Text = "联系人姓名:";
            this.xLabel9.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xLabel9.UseMnemonic = false;
            // 
            // groupBox3
            // 
            this.groupBox3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox3.Controls.Add(this.xtbHomePhone);
            this.groupBox3.Controls.Add(this.xLabel5);
            this.groupBox3.Controls.Add(this.xtbWorkPhone);
            this.groupBox3.Controls.Add(this.xLabel4);
            this.groupBox3.Controls.Add(this.xtbPhone3);
            this.groupBox3.Controls.Add(this.xLabel3);
            this.groupBox3.Controls.Add(this.xtbPhone2);
            this.groupBox3.Controls.Add(this.xLabel2);
            this.groupBox3.Controls.Add(this.xtbPhone);
            this.groupBox3.Controls.Add(this.xtbEmail);
            this.groupBox3.Controls.Add(this.xLabel6);
            this.groupBox3.Controls.Add(this.xLabel7);
            this.groupBox3.Location = new System.Drawing.Point(3, 29);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(364, 188);
            this.groupBox3.TabIndex = 2;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "联系方式";
            // 
            // xtbHomePhone
            // 
            this.xtbHomePhone.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.xtbHomePhone.BackColor = System.Drawing.Color.White;
            this.xtbHomePhone.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbHomePhone.EmptyTextTip = "";
            this.xtbHomePhone.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbHomePhone.Location = new System.Drawing.Point(97, 131);
            this.xtbHomePhone.MaxLength = 50;
            this.xtbHomePhone.Name = "xtbHomePhone";
            this.xtbHomePhone.Size = new System.Drawing.Size(238, 21);
            this.xtbHomePhone.TabIndex = 5;
            this.xtbHomePhone.TipText = null;
            // 
            // xLabel5
            // 
            this.xLabel5.AutoSize = true;
            this.xLabel5.BorderColor = System.Drawing.Color.Empty;
            this.xLabel5.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel5.Location = new System.Drawing.Point(18, 133);
            this.xLabel5.Name = "xLabel5";
            this.xLabel5.Size = new System.Drawing.Size(71, 12);
            this.xLabel5.TabIndex = 0;
            this.xLabel5.Text = "固话(家庭):";
            this.xLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xLabel5.UseMnemonic = false;
            // 
            // xtbWorkPhone
            // 
            this.xtbWorkPhone.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.xtbWorkPhone.BackColor = System.Drawing.Color.White;
            this.xtbWorkPhone.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbWorkPhone.EmptyTextTip = "";
            this.xtbWorkPhone.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbWorkPhone.Location = new System.Drawing.Point(97, 101);
            this.xtbWorkPhone.MaxLength = 50;
            this.xtbWorkPhone.Name = "xtbWorkPhone";
            this.xtbWorkPhone.Size = new System.Drawing.Size(238, 21);
            this.xtbWorkPhone.TabIndex = 4;
            this.xtbWorkPhone.TipText = null;
            // 
            // xLabel4
            // 
            this.xLabel4.AutoSize = true;
            this.xLabel4.BorderColor = System.Drawing.Color.Empty;
            this.xLabel4.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel4.Location = new System.Drawing.Point(18, 103);
            this.xLabel4.Name = "xLabel4";
            this.xLabel4.Size = new System.Drawing.Size(71, 12);
            this.xLabel4.TabIndex = 0;
            this.xLabel4.Text = "固话(办公):";
            this.xLabel4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.xLabel4.UseMnemonic = false;
            // 
            // xtbPhone3
            // 
            this.xtbPhone3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.xtbPhone3.BackColor = System.Drawing.Color.White;
            this.xtbPhone3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbPhone3.EmptyTextTip = "";
            this.xtbPhone3.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbPhone3.Location = new System.Drawing.Point(97, 72);
            this.xtbPhone3.MaxLength = 11;
            this.xtbPhone3.Name = "xtbPhone3";
            this.xtbPhone3.Size = new System.Drawing.Size(238, 21);
            this.xtbPhone3.TabIndex = 3;
            this.xtbPhone3.TipText = null;
            // 
            // xLabel3
            // 
            this.xLabel3.AutoSize = true;
            this.xLabel3.BorderColor = System.Drawing.Color.Empty;
            this.xLabel3.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel3.Location = new System.Drawing.Point(48, 74);
            this.xLabel3.Name = "xLabel3";
            this.xLabel3.Size = new System.Drawing.Size(41, 12);
            this.xLabel3.TabIndex = 0;
            this.xLabel3.Text = "手机3:";
            this.xLabel3.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xLabel3.UseMnemonic = false;
            // 
            // xtbPhone2
            // 
            this.xtbPhone2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.xtbPhone2.BackColor = System.Drawing.Color.White;
            this.xtbPhone2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbPhone2.EmptyTextTip = "";
            this.xtbPhone2.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbPhone2.Location = new System.Drawing.Point(97, 43);
            this.xtbPhone2.MaxLength = 11;
            this.xtbPhone2.Name = "xtbPhone2";
            this.xtbPhone2.Size = new System.Drawing.Size(238, 21);
            this.xtbPhone2.TabIndex = 2;
            this.xtbPhone2.TipText = null;
            // 
            // xLabel2
            // 
            this.xLabel2.AutoSize = true;
            this.xLabel2.BorderColor = System.Drawing.Color.Empty;
            this.xLabel2.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel2.Location = new System.Drawing.Point(48, 45);
            this.xLabel2.Name = "xLabel2";
            this.xLabel2.Size = new System.Drawing.Size(41, 12);
            this.xLabel2.TabIndex = 0;
            this.xLabel2.Text = "手机2:";
            this.xLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xLabel2.UseMnemonic = false;
            // 
            // xtbPhone
            // 
            this.xtbPhone.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.xtbPhone.BackColor = System.Drawing.Color.White;
            this.xtbPhone.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbPhone.EmptyTextTip = "";
            this.xtbPhone.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbPhone.Location = new System.Drawing.Point(97, 16);
            this.xtbPhone.MaxLength = 11;
            this.xtbPhone.Name = "xtbPhone";
            this.xtbPhone.Size = new System.Drawing.Size(238, 21);
            this.xtbPhone.TabIndex = 1;
            this.xtbPhone.TipText = null;
            // 
            // xtbEmail
            // 
            this.xtbEmail.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.xtbEmail.BackColor = System.Drawing.Color.White;
            this.xtbEmail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbEmail.EmptyTextTip = "";
            this.xtbEmail.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbEmail.Location = new System.Drawing.Point(97, 162);
            this.xtbEmail.MaxLength = 100;
            this.xtbEmail.Name = "xtbEmail";
            this.xtbEmail.Size = new System.Drawing.Size(238, 21);
            this.xtbEmail.TabIndex = 6;
            this.xtbEmail.TipText = null;
            // 
            // xLabel6
            // 
            this.xLabel6.AutoSize = true;
            this.xLabel6.BorderColor = System.Drawing.Color.Empty;
            this.xLabel6.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel6.Location = new System.Drawing.Point(48, 164);
            this.xLabel6.Name = "xLabel6";
            this.xLabel6.Size = new System.Drawing.Size(41, 12);
            this.xLabel6.TabIndex = 0;
            this.xLabel6.Text = "Email:";
            this.xLabel6.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xLabel6.UseMnemonic = false;
            // 
            // xLabel7
            // 
            this.xLabel7.AutoSize = true;
            this.xLabel7.BorderColor = System.Drawing.Color.Empty;
            this.xLabel7.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel7.Location = new System.Drawing.Point(48, 18);
            this.xLabel7.Name = "xLabel7";
            this.xLabel7.Size = new System.Drawing.Size(41, 12);
            this.xLabel7.TabIndex = 0;
            this.xLabel7.Text = "手机1:";
            this.xLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xLabel7.UseMnemonic = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupBox2.Controls.Add(this.pictureBox1);
            this.groupBox2.Controls.Add(this.xtbHomeAddress);
            this.groupBox2.Controls.Add(this.xLabel1);
            this.groupBox2.Controls.Add(this.checkBoxCopyToAdr);
            this.groupBox2.Controls.Add(this.xtbCompany);
            this.groupBox2.Controls.Add(this.xtbCompanyAddress);
            this.groupBox2.Controls.Add(this.xtbJobTitle);
            this.groupBox2.Controls.Add(this.lblCompany);
            this.groupBox2.Controls.Add(this.lblJobTitle);
            this.groupBox2.Controls.Add(this.lblCompanyWebsite);
            this.groupBox2.Location = new System.Drawing.Point(3, 1);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(364, 149);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "商务信息";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(178, 127);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(18, 18);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // xtbHomeAddress
            // 
            this.xtbHomeAddress.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.xtbHomeAddress.BackColor = System.Drawing.Color.White;
            this.xtbHomeAddress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbHomeAddress.EmptyTextTip = "";
            this.xtbHomeAddress.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbHomeAddress.Location = new System.Drawing.Point(97, 100);
            this.xtbHomeAddress.MaxLength = 100;
            this.xtbHomeAddress.Name = "xtbHomeAddress";
            this.xtbHomeAddress.Size = new System.Drawing.Size(238, 21);
            this.xtbHomeAddress.TabIndex = 4;
            this.xtbHomeAddress.TipText = null;
            // 
            // xLabel1
            // 
            this.xLabel1.AutoSize = true;
            this.xLabel1.BorderColor = System.Drawing.Color.Empty;
            this.xLabel1.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel1.Location = new System.Drawing.Point(30, 102);
            this.xLabel1.Name = "xLabel1";
            this.xLabel1.Size = new System.Drawing.Size(59, 12);
            this.xLabel1.TabIndex = 0;
            this.xLabel1.Text = "居住地址:";
            this.xLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.xLabel1.UseMnemonic = false;
            // 
            // checkBoxCopyToAdr
            // 
            this.checkBoxCopyToAdr.AutoSize = true;
            this.checkBoxCopyToAdr.Location = new System.Drawing.Point(32, 128);
            this.checkBoxCopyToAdr.Name = "checkBoxCopyToAdr";
            this.checkBoxCopyToAdr.Size = new System.Drawing.Size(144, 16);
            this.checkBoxCopyToAdr.TabIndex = 0;
            this.checkBoxCopyToAdr.TabStop = false;
            this.checkBoxCopyToAdr.Text = "同时复制到手机通讯录";
            this.checkBoxCopyToAdr.UseVisualStyleBackColor = true;
            // 
            // xtbCompany
            // 
            this.xtbCompany.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.xtbCompany.BackColor = System.Drawing.Color.White;
            this.xtbCompany.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbCompany.EmptyTextTip = "";
            this.xtbCompany.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbCompany.Location = new System.Drawing.Point(97, 43);
            this.xtbCompany.MaxLength = 100;
            this.xtbCompany.Name = "xtbCompany";
            this.xtbCompany.Size = new System.Drawing.Size(238, 21);
            this.xtbCompany.TabIndex = 2;
            this.xtbCompany.TipText = null;
            // 
            // xtbCompanyAddress
            // 
            this.xtbCompanyAddress.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.xtbCompanyAddress.BackColor = System.Drawing.Color.White;
            this.xtbCompanyAddress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbCompanyAddress.EmptyTextTip = "";
            this.xtbCompanyAddress.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbCompanyAddress.Location = new System.Drawing.Point(97, 71);
            this.xtbCompanyAddress.MaxLength = 100;
            this.xtbCompanyAddress.Name = "xtbCompanyAddress";
            this.xtbCompanyAddress.Size = new System.Drawing.Size(238, 21);
            this.xtbCompanyAddress.TabIndex = 3;
            this.xtbCompanyAddress.TipText = null;
            // 
            // xtbJobTitle
            // 
            this.xtbJobTitle.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.xtbJobTitle.BackColor = System.Drawing.Color.White;
            this.xtbJobTitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbJobTitle.EmptyTextTip = "";
            this.xtbJobTitle.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbJobTitle.Location = new System.Drawing.Point(97, 14);
            this.xtbJobTitle.MaxLength = 30;
            this.xtbJobTitle.Name = "xtbJobTitle";
            this.xtbJobTitle.Size = new System.Drawing.Size(238, 21);
            this.xtbJobTitle.TabIndex = 1;
            this.xtbJobTitle.TipText = null;
            // 
            // lblCompany
            // 
            this.lblCompany.AutoSize = true;
            this.lblCompany.BorderColor = System.Drawing.Color.Empty;
            this.lblCompany.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblCompany.Location = new System.Drawing.Point(54, 45);
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.Size = new System.Drawing.Size(35, 12);
            this.lblCompany.TabIndex = 0;
            this.lblCompany.Text = "公司:";
            this.lblCompany.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCompany.UseMnemonic = false;
            // 
            // lblJobTitle
            // 
            this.lblJobTitle.AutoSize = true;
            this.lblJobTitle.BorderColor = System.Drawing.Color.Empty;
            this.lblJobTitle.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblJobTitle.Location = new System.Drawing.Point(54, 16);
            this.lblJobTitle.Name = "lblJobTitle";
            this.lblJobTitle.Size = new System.Drawing.Size(35, 12);
            this.lblJobTitle.TabIndex = 0;
            this.lblJobTitle.Text = "职位:";
            this.lblJobTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblJobTitle.UseMnemonic = false;
            // 
            // lblCompanyWebsite
            // 
            this.lblCompanyWebsite.AutoSize = true;
            this.lblCompanyWebsite.BorderColor = System.Drawing.Color.Empty;
            this.lblCompanyWebsite.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblCompanyWebsite.Location = new System.Drawing.Point(30, 73);
            this.lblCompanyWebsite.Name = "lblCompanyWebsite";
            this.lblCompanyWebsite.Size = new System.Drawing.Size(59, 12);
            this.lblCompanyWebsite.TabIndex = 0;
            this.lblCompanyWebsite.Text = "公司地址:";
            this.lblCompanyWebsite.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblCompanyWebsite.UseMnemonic = false;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.groupBox2);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(0, 249);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(371, 153);
            this.panel3.TabIndex = 20;
            // 
            // AddressBookInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.xTextBox4);
            this.Controls.Add(this.xLabel8);
            this.Name = "AddressBookInfoControl";
            this.Size = new System.Drawing.Size(371, 402);
            this.Load += new System.EventHandler(this.AddressBookInfoControl_Load_1);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel3.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Hosts the import bar. Load either hides it or fills it through
        /// InitImportInfoToAddressBook, and its close button may remove it from Controls.
        /// </summary>
        private System.Windows.Forms.Panel panel1;
        /// <summary>
        /// Read-only, and placed together with xLabel8 directly on the control rather than inside a
        /// panel.
        /// </summary>
        private Zenmevio.Client.Pc.Controls.XTextBox xTextBox4;
        private Zenmevio.Client.Pc.Controls.XLabel xLabel8;
        /// <summary>
        /// Docked at the top and narrowed to 305 pixels by SetSmallSize.
        /// </summary>
        private System.Windows.Forms.Panel panel2;
        private Zenmevio.Client.Pc.Controls.XTextBox xtbName;
        private Zenmevio.Client.Pc.Controls.XLabel xLabel9;
        /// <summary>
        /// Its text, visibility, tooltip and Click handler are all set at load time by
        /// SetEditControl, SetAddControl or the unlinked branch of Load.
        /// </summary>
        private Zenmevio.Client.Pc.Controls.XButton btnCopy;
        private System.Windows.Forms.GroupBox groupBox3;
        private Zenmevio.Client.Pc.Controls.XTextBox xtbHomePhone;
        private Zenmevio.Client.Pc.Controls.XLabel xLabel5;
        private Zenmevio.Client.Pc.Controls.XTextBox xtbWorkPhone;
        private Zenmevio.Client.Pc.Controls.XLabel xLabel4;
        private Zenmevio.Client.Pc.Controls.XTextBox xtbPhone3;
        private Zenmevio.Client.Pc.Controls.XLabel xLabel3;
        private Zenmevio.Client.Pc.Controls.XTextBox xtbPhone2;
        private Zenmevio.Client.Pc.Controls.XLabel xLabel2;
        /// <summary>
        /// xtbPhone, xtbPhone2 and xtbPhone3 are the three mobile boxes. They are limited to digits
        /// at load and read in this order by GetMobileList.
        /// </summary>
        private Zenmevio.Client.Pc.Controls.XTextBox xtbPhone;
        private Zenmevio.Client.Pc.Controls.XTextBox xtbEmail;
        private Zenmevio.Client.Pc.Controls.XLabel xLabel6;
        private Zenmevio.Client.Pc.Controls.XLabel xLabel7;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.PictureBox pictureBox1;
        private Zenmevio.Client.Pc.Controls.XTextBox xtbHomeAddress;
        private Zenmevio.Client.Pc.Controls.XLabel xLabel1;
        /// <summary>
        /// Shown, enabled and ticked only through SetPicBox, and read at save time by AddMobileToo.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxCopyToAdr;
        private Zenmevio.Client.Pc.Controls.XTextBox xtbCompany;
        private Zenmevio.Client.Pc.Controls.XTextBox xtbCompanyAddress;
        private Zenmevio.Client.Pc.Controls.XTextBox xtbJobTitle;
        private Zenmevio.Client.Pc.Controls.XLabel lblCompany;
        private Zenmevio.Client.Pc.Controls.XLabel lblJobTitle;
        private Zenmevio.Client.Pc.Controls.XLabel lblCompanyWebsite;
        /// <summary>
        /// Docked at the bottom and narrowed to 305 pixels by SetSmallSize along with panel2.
        /// </summary>
        private System.Windows.Forms.Panel panel3;
    
    }
}
