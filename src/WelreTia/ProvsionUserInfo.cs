/*
 * Holds one user's profile as a plain Sid string plus a set of ProposedData wrappers, one per
 * editable field, each built with a starting value. Callers read or replace the wrappers through
 * the properties, and CancelChanges walks every wrapper and calls RemoveProposedValue on it, so
 * one cancel reaches all eighteen wrapped fields at once. Sid is not wrapped and a cancel leaves
 * it untouched.
 */
using System;

namespace WelreTia
{
	public class ProvsionUserInfo
	{
        /// <summary>
        /// Sid is a bare string, so no proposed change to it is tracked and CancelChanges never
        /// resets it; it starts empty rather than null.
        /// </summary>
        private string _Sid = string.Empty;
	    public string Sid 
	    {
	        get { return _Sid;}
	        set { _Sid = value;}
	    }

        /// <summary>
        /// Each wrapper's constructor argument is the field's starting value: empty strings for
        /// text, UNKNOWN or Unknown for the Gender and BloodType enums, WORK for PrimaryEmail and
        /// false for the birth date flag.
        /// </summary>
        private ProposedData<string> _name = new ProposedData<string>(string.Empty);
        public ProposedData<string> Name
        {
            get { return _name; }
            set { _name = value; }
        }

        private ProposedData<string> _nickName = new ProposedData<string>(string.Empty);
        public ProposedData<string> NickName
        {
            get { return _nickName; }
            set { _nickName = value; }
        }

        private ProposedData<Zenmevio.Common.Gender> _gender = new ProposedData<Zenmevio.Common.Gender>(Zenmevio.Common.Gender.UNKNOWN);
        public ProposedData<Zenmevio.Common.Gender> Gender
        {
            get { return _gender; }
            set { _gender = value; }
        }

        private ProposedData<string> _notes = new ProposedData<string>(string.Empty);
        public ProposedData<string> Notes
        {
            get { return _notes; }
            set { _notes = value; }
        }

        /// <summary>
        /// This property sits ahead of its backing field, which is declared after BloodType; field
        /// initialisers still run before the object can be used, so the order has no effect on its
        /// starting value of false.
        /// </summary>
        public ProposedData<bool> BirthDateValid
        {
            get { return _birthDateValid; }
            set { _birthDateValid = value; }
        }

        /// <summary>
        /// The type allows null, yet the date starts as 1 January 1900; BirthDateValid is a
        /// separate wrapper that starts at false, and nothing in this class keeps the two in step.
        /// </summary>
        private ProposedData<DateTime?> _birthDate = new ProposedData<DateTime?>(new DateTime(1900, 1, 1));
        public ProposedData<DateTime?> BirthDate
        {
            get { return _birthDate; }
            set { _birthDate = value; }
        }

        private ProposedData<string> _homePhone = new ProposedData<string>(string.Empty);
        public ProposedData<string> HomePhone
        {
            get { return _homePhone; }
            set { _homePhone = value; }
        }

        private ProposedData<string> _workPhone = new ProposedData<string>(string.Empty);
        public ProposedData<string> WorkPhone
        {
            get { return _workPhone; }
            set { _workPhone = value; }
        }

        private ProposedData<string> _otherPhone = new ProposedData<string>(string.Empty);
        public ProposedData<string> OtherPhone
        {
            get { return _otherPhone; }
            set { _otherPhone = value; }
        }

        private ProposedData<string> _personalEmail = new ProposedData<string>(string.Empty);
        public ProposedData<string> PersonalEmail
        {
            get { return _personalEmail; }
            set { _personalEmail = value; }
        }

        private ProposedData<string> _workEmail = new ProposedData<string>(string.Empty);
        public ProposedData<string> WorkEmail
        {
            get { return _workEmail; }
            set { _workEmail = value; }
        }

        private ProposedData<string> _otherEmail = new ProposedData<string>(string.Empty);
        public ProposedData<string> OtherEmail
        {
            get { return _otherEmail; }
            set { _otherEmail = value; }
        }

        /// <summary>
        /// Starts at WORK; nothing here checks that the email field it selects holds a value, so
        /// with all defaults it points at an empty WorkEmail.
        /// </summary>
        private ProposedData<EmailUseType> primaryEmail = new ProposedData<EmailUseType>(EmailUseType.WORK);

        public ProposedData<EmailUseType> PrimaryEmail
        {
            get { return primaryEmail; }
            set { primaryEmail = value; }
        }

        private ProposedData<string> _company = new ProposedData<string>(string.Empty);
        public ProposedData<string> Company
        {
            get { return _company; }
            set { _company = value; }
        }
        private ProposedData<string> _companyWebsite = new ProposedData<string>(string.Empty);
        public ProposedData<string> CompanyWebsite
        {
            get { return _companyWebsite; }
            set { _companyWebsite = value; }
        }

        private ProposedData<string> _jobTitle = new ProposedData<string>(string.Empty);
        public ProposedData<string> JobTitle
        {
            get { return _jobTitle; }
            set { _jobTitle = value; }
        }

        private ProposedData<string> _lunarAnimal = new ProposedData<string>(string.Empty);
        public ProposedData<string> LunarAnimal
        {
            get { return _lunarAnimal; }
            set { _lunarAnimal = value; }
        }

        private ProposedData<Zenmevio.Common.BloodType> _bloodType = new ProposedData<Zenmevio.Common.BloodType>(Zenmevio.Common.BloodType.Unknown);
        public ProposedData<Zenmevio.Common.BloodType> BloodType
        {
            get { return _bloodType; }
            set { _bloodType = value; }
        }
        
        private ProposedData<bool> _birthDateValid = new ProposedData<bool>(false);
		
        /// <summary>
        /// Calls RemoveProposedValue on whichever wrapper each field currently holds, so a wrapper
        /// swapped in through a setter is the one affected, not the initial one. Any new
        /// ProposedData field must be added here too, or a cancel would leave its change in place.
        /// </summary>
        public void CancelChanges()
        {
            this._name.RemoveProposedValue();
            this._nickName.RemoveProposedValue();
            this._gender.RemoveProposedValue();
            this._notes.RemoveProposedValue();
            this._birthDate.RemoveProposedValue();
            this._homePhone.RemoveProposedValue();
            this._workPhone.RemoveProposedValue();
            this._otherPhone.RemoveProposedValue();
            this._personalEmail.RemoveProposedValue();
            this._workEmail.RemoveProposedValue();
            this._otherEmail.RemoveProposedValue();
            this.primaryEmail.RemoveProposedValue();
            this._company.RemoveProposedValue();
            this._companyWebsite.RemoveProposedValue();
            this._jobTitle.RemoveProposedValue();
            this._lunarAnimal.RemoveProposedValue();
            this._bloodType.RemoveProposedValue();
            this._birthDateValid.RemoveProposedValue();
        }
	}
}
