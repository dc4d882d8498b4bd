/*
 * Shows a contact's extended profile (birth date, age, blood type, zodiac signs, company, phone,
 * email) in a panel of controls the user cannot edit. The constructor builds the controls and
 * binds the blood-type list. ControlLoad subscribes to PersonalInfo.PropertiesChanged and
 * ControlUnload removes that subscription. In between, a matching change calls UpdateData(false),
 * which copies values from PersonalInfo into the controls inside UiErrorHelper.HandEventSafely.
 * When the birthday is valid, horoscope and lunar animal are computed by ChineseCalendar from the
 * date held in the birth-date control; otherwise the stored enum descriptions are shown.
 */
using System;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Resource;
using Zenmevio.Common;
using Zenmevio.Utils;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc.UIContactList
{
    /// <summary>
    /// Read-only panel showing a contact's extended profile, refreshed from PersonalInfo whenever a
    /// listed property changes.
    /// </summary>
    public class ExtendInfoControl : ProfileControlBase
    {
        /// <summary>
        /// Window handed to UiErrorHelper.HandEventSafely on both refresh paths, UpdateData and
        /// FormatHoroscopeAndLunarAnimal.
        /// </summary>
        private IFrameworkWindow _iFrameworkWindow;
        /// <summary>
        /// Its PersonalInfo is the only data source for every field and is also the object whose
        /// change event drives refreshes.
        /// </summary>
        private Contact _contact;

        /// <summary>
        /// Fields stay at their designer defaults after construction; real data first appears when
        /// UpdateData(false) runs.
        /// </summary>
        public ExtendInfoControl(IFrameworkWindow frameworkWnd, Contact contact)
        {
            InitializeComponent();
            _iFrameworkWindow = frameworkWnd;
            _contact = contact;
            // Must follow InitializeComponent, which is what creates xcbBloodType.
            InitBloodType();
        }

        public override bool ControlLoad()
        {
            // Subscribed on load and removed on unload, so property changes refresh the panel only
            // while it is loaded.
            _contact.PersonalInfo.PropertiesChanged += PersonalInfo_PropertiesChanged;
            return base.ControlLoad();
        }

        /// <summary>
        /// Pairs with ControlLoad; both pass the same method group, so this removes the handler
        /// that ControlLoad added.
        /// </summary>
        public override bool ControlUnload()
        {
            _contact.PersonalInfo.PropertiesChanged -= PersonalInfo_PropertiesChanged;
            return base.ControlUnload();
        }

        void PersonalInfo_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
        {
            // Any one of these names triggers a full refresh. A field newly shown here needs its
            // property name added to this list.
            if (e.ContainsAnyOfProperties("birth-date",
                                            "birthday-valid",
                                            "Age",
                                            "blood-type",
                                            "lunar-animal",
                                            "horoscope",
                                            "company",
                                            "company-website",
                                            "job-title",
                                            "home-phone",
                                            "work-phone",
                                            "other-phone",
                                            "email",
                                            "personal-email",
                                            "primary-email",
                                            "other-email",
                                            "alias",
                                            "work-email"))
            {
                // The refresh covers every field at once, not just the property that changed.
                UpdateData(false);
            }
        }

        public override bool UpdateData(bool update)
        {
            // Only a call with false refreshes the fields. A call with true changes nothing and
            // still returns true.
            if (!update)
            {
                UiErrorHelper.HandEventSafely(_iFrameworkWindow, delegate
                {
                    // A year at or below the null birth year counts as "year unknown", so the year
                    // box is blanked instead of showing that year.
                    if (_contact.PersonalInfo.BirthDate.Value.Year > PersonalInfoBase.NullBirthDate.Year)
                    {
                        // This sets the full date, year included. Month and day are set again
                        // below from the same BirthDate when the birthday is valid.
                        xctlBirthdate.SelectedDateTime = _contact.PersonalInfo.BirthDate.Value;
                    }
                    else
                    {
                        // Only the year text is cleared here. Month and day are decided separately
                        // by IsBirthdayValid, so a valid birthday with an unknown year still shows
                        // month and day.
                        xctlBirthdate.SelectedYearText = string.Empty;
                    }
                    // With a valid birthday, month and day come from BirthDate and the signs are
                    // derived from it. Otherwise the stored enum values are shown as they are.
                    if (_contact.PersonalInfo.IsBirthdayValid.Value)
                    {
                        xctlBirthdate.SelectedMonth = _contact.PersonalInfo.BirthDate.Value.Month;
                        xctlBirthdate.SelectedDay = _contact.PersonalInfo.BirthDate.Value.Day;

                        // Must run after month and day are set, because it reads the date back
                        // from xctlBirthdate.SelectedDateTime, not from PersonalInfo.
                        FormatHoroscopeAndLunarAnimal();
                    }
                    else
                    {
                        // Zero month and day replace whatever a previous refresh left in the
                        // control.
                        xctlBirthdate.SelectedMonth = 0;
                        xctlBirthdate.SelectedDay = 0;

                        xtbHoroscope.Text = ZENMEVIOEnums.GetEnumDescription(_contact.PersonalInfo.Horoscope);
                        xtbLunarA.Text = ZENMEVIOEnums.GetEnumDescription(_contact.PersonalInfo.LunarAnimal);
                    }
                    xctlBirthdate.SelectedDateTimeChange += ctlDateTime_DateTimeChange;

                    // Age is read from PersonalInfo as stored, not computed from BirthDate.
                    int age = _contact.PersonalInfo.Age;
                    // Ages outside 2 to 99 show as "0". For example, 1 and 100 both show "0",
                    // while 35 shows "35".
                    xtbAge.Text = (age > 99 || age < 2) ? "0" : age.ToString();
                    // Matches an item through the ValueMember "Value" set up in InitBloodType.
                    xcbBloodType.SelectedValue = _contact.PersonalInfo.BloodType.Value;

                    xtbCompany.Text = _contact.PersonalInfo.Company.Value;
                    xtbCompanyWebsite.Text = _contact.PersonalInfo.CompanyWebsite.Value;
                    xtbJobTitle.Text = _contact.PersonalInfo.JobTitle.Value;

                    // Work phone wins over home phone. Other phone is shown last even when it is
                    // empty.
                    if (_contact.PersonalInfo.WorkPhone.Value.Length != 0)
                    {
                        // For example, with work phone empty and home phone "123", the box shows
                        // "123".
                        xtbPhone.Text = _contact.PersonalInfo.WorkPhone.Value;
                    }
                    else if (_contact.PersonalInfo.HomePhone.Value.Length != 0)
                    {
                        xtbPhone.Text = _contact.PersonalInfo.HomePhone.Value;
                    }
                    else
                    {
                        xtbPhone.Text = _contact.PersonalInfo.OtherPhone.Value;
                    }

                    // Only PrimaryEmailAddress is shown, even though several other email property
                    // names also trigger a refresh.
                    xtbEmail.Text = _contact.PersonalInfo.PrimaryEmailAddress;
                });
            }

            // The result does not reflect whether the refresh inside HandEventSafely succeeded.
            return true;
        }

        /// <summary>
        /// Wired to this control's Load event in InitializeComponent, so it runs once the control
        /// is first loaded, not on each refresh.
        /// </summary>
        private void BusinessProfileControl_Load(object sender, EventArgs e)
        {
            // These three controls have no ReadOnly setting in the designer, so they are disabled
            // to keep the panel read-only.
            xctlBirthdate.Enabled = false;
            xcbBloodType.Enabled = false;
            xtbAge.Enabled = false;
        }

        /// <summary>
        /// The list items expose Description and Value members, which the combo box uses for
        /// display and selection.
        /// </summary>
        private void InitBloodType()
        {
            // Bound in the constructor so that setting SelectedValue to a BloodType value in
            // UpdateData selects the matching item.
            xcbBloodType.DataSource = ZENMEVIOEnums.GetEnumDescriptionList<BloodType>();
            xcbBloodType.DisplayMember = "Description";
            xcbBloodType.ValueMember = "Value";
        }

        /// <summary>
        /// Called from UpdateData for a valid birthday and from ctlDateTime_DateTimeChange. It has
        /// its own HandEventSafely wrapper, so it is also covered when reached through the event.
        /// </summary>
        private void FormatHoroscopeAndLunarAnimal()
        {
            UiErrorHelper.HandEventSafely(_iFrameworkWindow,
                delegate
                {
                    DateTime? dt = xctlBirthdate.SelectedDateTime;
                    // With no selected date, nothing can be computed, so the stored horoscope and
                    // lunar animal values are shown instead.
                    if (dt == null)
                    {
                        xtbHoroscope.Text = ZENMEVIOEnums.GetEnumDescription(_contact.PersonalInfo.Horoscope);
                        xtbLunarA.Text = ZENMEVIOEnums.GetEnumDescription(_contact.PersonalInfo.LunarAnimal);
                        return;
                    }
                    //农历
                    ChineseCalendar lunarCalendar = new ChineseCalendar(dt.Value);

                    // Both bounds are strict. A date outside them leaves the lunar animal text
                    // unchanged, while the horoscope below is still recomputed.
                    if (dt.Value < lunarCalendar.MaxSupportedDateTime && dt.Value > lunarCalendar.MinSupportedDateTime)
                    {
                        xtbLunarA.Text = lunarCalendar.LunarAnimal;
                    }

                    //星座
                    string horoscope;
                    // The horoscope text comes back through the out parameter and overwrites the
                    // box whether or not the lunar animal was updated.
                    lunarCalendar.FormatHoroscope(out horoscope);
                    xtbHoroscope.Text = horoscope;
                }
                );
        }

        /// <summary>
        /// Subscribed in UpdateData, so date changes only recompute the signs once a refresh has
        /// run.
        /// </summary>
        private void ctlDateTime_DateTimeChange(object sender, EventArgs e)
        {
            FormatHoroscopeAndLunarAnimal();
        }

        /// <summary>
        /// Only assigned here, so Dispose finds it null and disposes nothing through it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// A disposing call releases the components container first, then the base control. A
        /// finalizer call, with disposing false, goes straight to the base.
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
        /// Builds three group boxes for personal, business and contact details. It sets the text
        /// boxes ReadOnly with a grey background and hooks BusinessProfileControl_Load to Load. The
        /// birth-date control gets a maximum date, a NullYear and a starting selected date here.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCompany = new XLabel();
            this.xtbCompany = new XTextBox();
            this.lblCompanyWebsite = new XLabel();
            this.xtbCompanyWebsite = new XTextBox();
            this.lblJobTitle = new XLabel();
            this.xtbJobTitle = new XTextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.xtbHoroscope = new XTextBox();
            this.xtbLunarA = new XTextBox();
            this.xcbBloodType = new XComboBox();
            this.xtbAge = new XTextBox();
            this.xctlBirthdate = new DateTimeSelectControl();
            this.xLabel5 = new XLabel();
            this.xLabel4 = new XLabel();
            this.xLabel3 = new XLabel();
            this.xLabel1 = new XLabel();
            this.xLabel2 = new XLabel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.xtbPhone = new XTextBox();
            this.xtbEmail = new XTextBox();
            this.xLabel6 = new XLabel();
            this.xLabel7 = new XLabel();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblCompany
            // 
            this.lblCompany.AutoSize = true;
            this.lblCompany.BorderColor = System.Drawing.Color.Empty;
            this.lblCompany.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblCompany.Location = new System.Drawing.Point(30, 28);
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.Size = new System.Drawing.Size(58, 13);
            this.lblCompany.TabIndex = 23;
            this.lblCompany.Text = "公司名称:";
            this.lblCompany.UseMnemonic = false;
            // 
            // xtbCompany
            // 
            this.xtbCompany.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.xtbCompany.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbCompany.EmptyTextTip = string.Empty;
            this.xtbCompany.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbCompany.Location = new System.Drawing.Point(94, 26);
            this.xtbCompany.MaxLength = 128;
            this.xtbCompany.Name = "xtbCompany";
            this.xtbCompany.ReadOnly = true;
            this.xtbCompany.Size = new System.Drawing.Size(238, 20);
            this.xtbCompany.TabIndex = 1;
            // 
            // lblCompanyWebsite
            // 
            this.lblCompanyWebsite.AutoSize = true;
            this.lblCompanyWebsite.BorderColor = System.Drawing.Color.Empty;
            this.lblCompanyWebsite.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblCompanyWebsite.Location = new System.Drawing.Point(30, 58);
            this.lblCompanyWebsite.Name = "lblCompanyWebsite";
            this.lblCompanyWebsite.Size = new System.Drawing.Size(58, 13);
            this.lblCompanyWebsite.TabIndex = 23;
            this.lblCompanyWebsite.Text = "公司主页:";
            this.lblCompanyWebsite.UseMnemonic = false;
            // 
            // xtbCompanyWebsite
            // 
            this.xtbCompanyWebsite.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.xtbCompanyWebsite.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbCompanyWebsite.EmptyTextTip = string.Empty;
            this.xtbCompanyWebsite.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbCompanyWebsite.Location = new System.Drawing.Point(94, 56);
            this.xtbCompanyWebsite.MaxLength = 128;
            this.xtbCompanyWebsite.Name = "xtbCompanyWebsite";
            this.xtbCompanyWebsite.ReadOnly = true;
            this.xtbCompanyWebsite.Size = new System.Drawing.Size(238, 20);
            this.xtbCompanyWebsite.TabIndex = 2;
            // 
            // lblJobTitle
            // 
            this.lblJobTitle.AutoSize = true;
            this.lblJobTitle.BorderColor = System.Drawing.Color.Empty;
            this.lblJobTitle.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.lblJobTitle.Location = new System.Drawing.Point(54, 88);
            this.lblJobTitle.Name = "lblJobTitle";
            this.lblJobTitle.Size = new System.Drawing.Size(34, 13);
            this.lblJobTitle.TabIndex = 23;
            this.lblJobTitle.Text = "职位:";
            this.lblJobTitle.UseMnemonic = false;
            // 
            // xtbJobTitle
            // 
            this.xtbJobTitle.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.xtbJobTitle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbJobTitle.EmptyTextTip = string.Empty;
            this.xtbJobTitle.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbJobTitle.Location = new System.Drawing.Point(94, 86);
            this.xtbJobTitle.MaxLength = 256;
            this.xtbJobTitle.Name = "xtbJobTitle";
            this.xtbJobTitle.ReadOnly = true;
            this.xtbJobTitle.Size = new System.Drawing.Size(238, 20);
            this.xtbJobTitle.TabIndex = 3;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.xtbHoroscope);
            this.groupBox1.Controls.Add(this.xtbLunarA);
            this.groupBox1.Controls.Add(this.xcbBloodType);
            this.groupBox1.Controls.Add(this.xtbAge);
            this.groupBox1.Controls.Add(this.xctlBirthdate);
            this.groupBox1.Controls.Add(this.xLabel5);
            this.groupBox1.Controls.Add(this.xLabel4);
            this.groupBox1.Controls.Add(this.xLabel3);
            this.groupBox1.Controls.Add(this.xLabel1);
            this.groupBox1.Controls.Add(this.xLabel2);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(364, 170);
            this.groupBox1.TabIndex = 24;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "个人信息";
            // 
            // xtbHoroscope
            // 
            this.xtbHoroscope.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.xtbHoroscope.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbHoroscope.EmptyTextTip = string.Empty;
            this.xtbHoroscope.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbHoroscope.Location = new System.Drawing.Point(94, 138);
            this.xtbHoroscope.Name = "xtbHoroscope";
            this.xtbHoroscope.ReadOnly = true;
            this.xtbHoroscope.Size = new System.Drawing.Size(116, 20);
            this.xtbHoroscope.TabIndex = 28;
            // 
            // xtbLunarA
            // 
            this.xtbLunarA.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.xtbLunarA.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbLunarA.EmptyTextTip = string.Empty;
            this.xtbLunarA.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbLunarA.Location = new System.Drawing.Point(94, 110);
            this.xtbLunarA.Name = "xtbLunarA";
            this.xtbLunarA.ReadOnly = true;
            this.xtbLunarA.Size = new System.Drawing.Size(116, 20);
            this.xtbLunarA.TabIndex = 27;
            // 
            // xcbBloodType
            // 
            this.xcbBloodType.BackColor = System.Drawing.Color.White;
            this.xcbBloodType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.xcbBloodType.EmptyTextTip = string.Empty;
            this.xcbBloodType.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xcbBloodType.FormattingEnabled = true;
            this.xcbBloodType.Location = new System.Drawing.Point(94, 80);
            this.xcbBloodType.Name = "xcbBloodType";
            this.xcbBloodType.Size = new System.Drawing.Size(116, 21);
            this.xcbBloodType.TabIndex = 26;
            // 
            // xtbAge
            // 
            this.xtbAge.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.xtbAge.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbAge.EmptyTextTip = string.Empty;
            this.xtbAge.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbAge.Location = new System.Drawing.Point(94, 51);
            this.xtbAge.MaxLength = 32767;
            this.xtbAge.Name = "xtbAge";
            this.xtbAge.ReadOnly = true;
            this.xtbAge.Size = new System.Drawing.Size(116, 20);
            this.xtbAge.TabIndex = 25;
            // 
            // xctlBirthdate
            // 
            this.xctlBirthdate.AutoSize = true;
            this.xctlBirthdate.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.xctlBirthdate.BackColor = System.Drawing.Color.Transparent;
            this.xctlBirthdate.Location = new System.Drawing.Point(94, 19);
            this.xctlBirthdate.MaxDateTime = new System.DateTime(2006, 5, 18, 0, 0, 0, 0);
            this.xctlBirthdate.MinDateTime = new System.DateTime(0L);
            this.xctlBirthdate.Name = "xctlBirthdate";
            this.xctlBirthdate.NullYear = 1900;
            this.xctlBirthdate.SelectedDateTime = new System.DateTime(1900, 1, 1, 0, 0, 0, 0);
            this.xctlBirthdate.SelectedDay = 1;
            this.xctlBirthdate.SelectedMonth = 1;
            this.xctlBirthdate.SelectedYearText = string.Empty;
            this.xctlBirthdate.Size = new System.Drawing.Size(167, 24);
            this.xctlBirthdate.TabIndex = 24;
            // 
            // xLabel5
            // 
            this.xLabel5.AutoSize = true;
            this.xLabel5.BorderColor = System.Drawing.Color.Empty;
            this.xLabel5.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel5.Location = new System.Drawing.Point(54, 110);
            this.xLabel5.Name = "xLabel5";
            this.xLabel5.Size = new System.Drawing.Size(34, 13);
            this.xLabel5.TabIndex = 23;
            this.xLabel5.Text = "生肖:";
            this.xLabel5.UseMnemonic = false;
            // 
            // xLabel4
            // 
            this.xLabel4.AutoSize = true;
            this.xLabel4.BorderColor = System.Drawing.Color.Empty;
            this.xLabel4.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel4.Location = new System.Drawing.Point(54, 140);
            this.xLabel4.Name = "xLabel4";
            this.xLabel4.Size = new System.Drawing.Size(34, 13);
            this.xLabel4.TabIndex = 23;
            this.xLabel4.Text = "星座:";
            this.xLabel4.UseMnemonic = false;
            // 
            // xLabel3
            // 
            this.xLabel3.AutoSize = true;
            this.xLabel3.BorderColor = System.Drawing.Color.Empty;
            this.xLabel3.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel3.Location = new System.Drawing.Point(54, 23);
            this.xLabel3.Name = "xLabel3";
            this.xLabel3.Size = new System.Drawing.Size(34, 13);
            this.xLabel3.TabIndex = 23;
            this.xLabel3.Text = "生日:";
            this.xLabel3.UseMnemonic = false;
            // 
            // xLabel1
            // 
            this.xLabel1.AutoSize = true;
            this.xLabel1.BorderColor = System.Drawing.Color.Empty;
            this.xLabel1.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel1.Location = new System.Drawing.Point(54, 53);
            this.xLabel1.Name = "xLabel1";
            this.xLabel1.Size = new System.Drawing.Size(34, 13);
            this.xLabel1.TabIndex = 23;
            this.xLabel1.Text = "年龄:";
            this.xLabel1.UseMnemonic = false;
            // 
            // xLabel2
            // 
            this.xLabel2.AutoSize = true;
            this.xLabel2.BorderColor = System.Drawing.Color.Empty;
            this.xLabel2.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel2.Location = new System.Drawing.Point(54, 83);
            this.xLabel2.Name = "xLabel2";
            this.xLabel2.Size = new System.Drawing.Size(34, 13);
            this.xLabel2.TabIndex = 23;
            this.xLabel2.Text = "血型:";
            this.xLabel2.UseMnemonic = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.xtbCompany);
            this.groupBox2.Controls.Add(this.xtbCompanyWebsite);
            this.groupBox2.Controls.Add(this.xtbJobTitle);
            this.groupBox2.Controls.Add(this.lblCompany);
            this.groupBox2.Controls.Add(this.lblJobTitle);
            this.groupBox2.Controls.Add(this.lblCompanyWebsite);
            this.groupBox2.Location = new System.Drawing.Point(3, 179);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(364, 123);
            this.groupBox2.TabIndex = 25;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "商务信息";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.xtbPhone);
            this.groupBox3.Controls.Add(this.xtbEmail);
            this.groupBox3.Controls.Add(this.xLabel6);
            this.groupBox3.Controls.Add(this.xLabel7);
            this.groupBox3.Location = new System.Drawing.Point(3, 308);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(364, 85);
            this.groupBox3.TabIndex = 26;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "联系方式";
            // 
            // xtbPhone
            // 
            this.xtbPhone.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.xtbPhone.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbPhone.EmptyTextTip = string.Empty;
            this.xtbPhone.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbPhone.Location = new System.Drawing.Point(94, 24);
            this.xtbPhone.MaxLength = 128;
            this.xtbPhone.Name = "xtbPhone";
            this.xtbPhone.ReadOnly = true;
            this.xtbPhone.Size = new System.Drawing.Size(238, 20);
            this.xtbPhone.TabIndex = 1;
            // 
            // xtbEmail
            // 
            this.xtbEmail.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.xtbEmail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.xtbEmail.EmptyTextTip = string.Empty;
            this.xtbEmail.EmptyTextTipColor = System.Drawing.Color.DarkGray;
            this.xtbEmail.Location = new System.Drawing.Point(94, 53);
            this.xtbEmail.MaxLength = 128;
            this.xtbEmail.Name = "xtbEmail";
            this.xtbEmail.ReadOnly = true;
            this.xtbEmail.Size = new System.Drawing.Size(238, 20);
            this.xtbEmail.TabIndex = 2;
            // 
            // xLabel6
            // 
            this.xLabel6.AutoSize = true;
            this.xLabel6.BorderColor = System.Drawing.Color.Empty;
            this.xLabel6.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel6.Location = new System.Drawing.Point(30, 55);
            this.xLabel6.Name = "xLabel6";
            this.xLabel6.Size = new System.Drawing.Size(58, 13);
            this.xLabel6.TabIndex = 23;
            this.xLabel6.Text = "电子邮件:";
            this.xLabel6.UseMnemonic = false;
            // 
            // xLabel7
            // 
            this.xLabel7.AutoSize = true;
            this.xLabel7.BorderColor = System.Drawing.Color.Empty;
            this.xLabel7.ButtonBorderStyle = System.Windows.Forms.ButtonBorderStyle.None;
            this.xLabel7.Location = new System.Drawing.Point(30, 26);
            this.xLabel7.Name = "xLabel7";
            this.xLabel7.Size = new System.Drawing.Size(58, 13);
            this.xLabel7.TabIndex = 23;
            this.xLabel7.Text = "电话号码:";
            this.xLabel7.UseMnemonic = false;
            // 
            // ExtendInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "ExtendInfoControl";
            this.Size = new System.Drawing.Size(370, 409);
            this.Load += new System.EventHandler(this.BusinessProfileControl_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Designer-created child controls. UpdateData and FormatHoroscopeAndLunarAnimal write to
        /// the x-prefixed value controls, while labels and group boxes are only set up in
        /// InitializeComponent.
        /// </summary>
        private XLabel lblCompany;
        private XTextBox xtbCompany;
        private XLabel lblCompanyWebsite;
        private XTextBox xtbCompanyWebsite;
        private XLabel lblJobTitle;
        private XTextBox xtbJobTitle;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private XLabel xLabel5;
        private XLabel xLabel4;
        private XLabel xLabel3;
        private XLabel xLabel1;
        private XLabel xLabel2;
        private DateTimeSelectControl xctlBirthdate;
        private XTextBox xtbAge;
        private XComboBox xcbBloodType;
        private XTextBox xtbLunarA;
        private XTextBox xtbHoroscope;
        private XTextBox xtbPhone;
        private XTextBox xtbEmail;
        private XLabel xLabel6;
        private XLabel xLabel7;
    }
}
