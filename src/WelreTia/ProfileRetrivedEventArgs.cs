/*
 * Carries a retrieved personal profile on top of the shared HTTP result fields. It holds names, a
 * mood phrase, gender, birth date with a validity flag, notes, blood type, job title, three
 * phones, three emails with a primary choice, company details and a portrait CRC. Every string
 * property starts empty rather than null; gender starts as Secrecy and the primary email as
 * PersonalEmail. The birth date is nullable and starts null, and the separate BirthDateValid flag
 * starts false. Because the two are set independently, a consumer needs to check both.
 */
using System;

namespace WelreTia
{
    public class ProfileRetrivedEventArgs : HttpAppEventArgs
    {
        /// <summary>
        /// Does nothing itself; all defaults come from the field initializers.
        /// </summary>
        public ProfileRetrivedEventArgs() { }

        private string _MoodPhrase = string.Empty;
        /// <summary>
        /// 心情短语
        /// </summary>
        public string MoodPhrase
        {
            get
            {
                return _MoodPhrase;
            }
            set
            {
                _MoodPhrase = value;
            }
        }

        private string _Nickname = string.Empty;
        /// <summary>
        /// 昵称
        /// </summary>
        public string Nickname
        {
            get
            {
                return _Nickname;
            }
            set
            {
                _Nickname = value;
            }
        }

        private string _Name = string.Empty;
        /// <summary>
        /// 姓名
        /// </summary>
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        /// <summary>
        /// Starts as Secrecy until a retrieved value is assigned.
        /// </summary>
        private Zenmevio.Common.Gender _Gender = Zenmevio.Common.Gender.Secrecy;
        /// <summary>
        /// 性别
        /// </summary>
        public Zenmevio.Common.Gender Gender
        {
            get
            {
                return _Gender;
            }
            set
            {
                _Gender = value;
            }
        }

        /// <summary>
        /// Null means no date was supplied. This value is not checked against BirthDateValid or
        /// derived from it.
        /// </summary>
        private DateTime? _BirthDate = null;
        /// <summary>
        /// 出生日期
        /// </summary>
        public DateTime? BirthDate
        {
            get
            {
                return _BirthDate;
            }
            set
            {
                _BirthDate = value;
            }
        }

        /// <summary>
        /// Starts false and is not tied to BirthDate, so a date can be present while this flag
        /// still reads false, and the reverse.
        /// </summary>
        private bool _birthDateValid;
        /// <summary>
        /// 出生日期是否有效
        /// </summary>
        public bool BirthDateValid
        {
            get
            {
                return _birthDateValid;
            }
            set
            {
                _birthDateValid = value;
            }
        }

 
        private string _Notes = string.Empty;
        /// <summary>
        /// 备注
        /// </summary>
        public string Notes
        {
            get
            {
                return _Notes;
            }
            set
            {
                _Notes = value;
            }
        }

        /// <summary>
        /// Has no initializer, so it starts at the enum's zero value, unlike Gender, which is set
        /// explicitly.
        /// </summary>
        private Zenmevio.Common.BloodType _BloodType;
        /// <summary>
        /// 血型
        /// </summary>
        public Zenmevio.Common.BloodType BloodType
        {
            get
            {
                return _BloodType;
            }
            set
            {
                _BloodType = value;
            }
        }

        private string _JobTitle = string.Empty;
        /// <summary>
        /// 职位
        /// </summary>
        public string JobTitle
        {
            get
            {
                return _JobTitle;
            }
            set
            {
                _JobTitle = value;
            }
        }

        /// <summary>
        /// The three phone fields are independent strings, and no format check is made here; an
        /// empty string means nothing was assigned.
        /// </summary>
        private string _HomePhone = string.Empty;
        /// <summary>
        /// 住宅电话
        /// </summary>
        public string HomePhone
        {
            get
            {
                return _HomePhone;
            }
            set
            {
                _HomePhone = value;
            }
        }

        private string _WorkPhone = string.Empty;
        /// <summary>
        /// 工作电话
        /// </summary>
        public string WorkPhone
        {
            get
            {
                return _WorkPhone;
            }
            set
            {
                _WorkPhone = value;
            }
        }

        private string _OtherPhone = string.Empty;
        /// <summary>
        /// 其他电话
        /// </summary>
        public string OtherPhone
        {
            get
            {
                return _OtherPhone;
            }
            set
            {
                _OtherPhone = value;
            }
        }

        /// <summary>
        /// The work, personal and other email fields are separate strings with no format check,
        /// each starting empty.
        /// </summary>
        private string _WorkEmail = string.Empty;
        /// <summary>
        /// 工作email
        /// </summary>
        public string WorkEmail
        {
            get
            {
                return _WorkEmail;
            }
            set
            {
                _WorkEmail = value;
            }
        }

        private string _PersonalEmail = string.Empty;
        /// <summary>
        /// 个人email
        /// </summary>
        public string PersonalEmail
        {
            get
            {
                return _PersonalEmail;
            }
            set
            {
                _PersonalEmail = value;
            }
        }

        private string _OtherEmail = string.Empty;
        /// <summary>
        /// 其他email
        /// </summary>
        public string OtherEmail
        {
            get
            {
                return _OtherEmail;
            }
            set
            {
                _OtherEmail = value;
            }
        }

        /// <summary>
        /// Starts as PersonalEmail even while PersonalEmail itself is still empty.
        /// </summary>
        private EmailUseType _PrimaryEmail = EmailUseType.PersonalEmail;
        /// <summary>
        /// 主要EMail
        /// </summary>
        public EmailUseType PrimaryEmail
        {
            get
            {
                return _PrimaryEmail;
            }
            set
            {
                _PrimaryEmail = value;
            }
        }

        private string _Company = string.Empty;
        /// <summary>
        /// 公司
        /// </summary>
        public string Company
        {
            get
            {
                return _Company;
            }
            set
            {
                _Company = value;
            }
        }

        private string _CompanyWebsite = string.Empty;
        /// <summary>
        /// 公司网站
        /// </summary>
        public string CompanyWebsite
        {
            get
            {
                return _CompanyWebsite;
            }
            set
            {
                _CompanyWebsite = value;
            }
        }

        /// <summary>
        /// Kept as a string rather than a number, and it starts empty like the other text fields.
        /// </summary>
        private string _PortraitCrc = string.Empty;
        /// <summary>
        /// 头像Crc
        /// </summary>
        public string PortraitCrc
        {
            get
            {
                return _PortraitCrc;
            }
            set
            {
                _PortraitCrc = value;
            }
        }
    }
}
