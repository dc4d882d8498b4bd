/*
 * Shared base for Zenmevio contacts such as Buddy and ChatFriend. On top of NonFederationContact
 * it adds a display name backed by PersonalInfo, a Sid derived lazily from the uri, an IVR flag,
 * VIP status taken from ValueAddedService, and a PortraitChanged event dispatched to the UI
 * thread. WriteContactSetInfoXml writes the contact as a contact element with personal and
 * extended children. ParseInfoNode reads the ivr-enabled attribute back after the base parse, so
 * the flag written as "1" or "0" round-trips.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

using Zenmevio.Client.Resource;

using Zenmevio.Client.Base;
using Zenmevio.Base;
using Zenmevio.Base.Sipc;
using Zenmevio.Common;
using Zenmevio.Utils;
using Zenmevio.Client.Utils;

namespace WelreTia
{
    /// <summary>
    /// Contact
    /// </summary>
    public abstract class ZenmevioContact : NonFederationContact
    {
        /// <summary>
        /// 虽名为Sid但这只是IicUri的Id的转换,并无实际意义。
        /// </summary>
        private long _sid;
        
        /// <summary>
        /// true为开通，false为未开通，默认开通
        /// </summary>
        private bool _ivrEnabled = true;

        protected ZenmevioContact(User owner, string uri)
            : base(owner, uri)
        {
        }

        protected ZenmevioContact(User owner, string uri, bool getInfo)
            : base(owner, uri, getInfo)
        {
        }

        public override string DisplayName
        {
            get
            {
                return PersonalInfo.DisplayName;
            }
            internal set
            {
                // Setting stores the value as the user-set part of Name with an empty second
                // value. UpdateDisplayName then recomputes the value the getter returns.
                PersonalInfo.Name = PersonalInfo.Name.CloneWithUserSetValue(value,String.Empty);
                PersonalInfo.UpdateDisplayName(); //修改 呼叫器 显示名 文字还原按钮 显示
            }
        }

        public long Sid
        {
            get
            {
                // Zero means not yet computed: the value is parsed from Uri.Raw on first read and
                // cached. A uri that yields 0 is parsed again on every read.
                if (_sid == 0)
                {
                    _sid = IicUri.GetSidFromUri(Uri.Raw);
                }
                return _sid;
            }
            internal set
            {
                // The internal setter overrides the cached value; setting 0 makes the next read
                // parse the uri again.
                _sid = value;
            }
        }


        /// <summary>
        /// 是否开通IVR，默认开通
        /// </summary>
        public bool IvrEnabled
        {
            get { return _ivrEnabled; }
            set { _ivrEnabled = value; }
        }

        public override bool IsVip
        {
            get
            {
                return ValueAddedService.IsVip;
            }
        }

        event EventHandler _portraitChanged;
        public event EventHandler PortraitChanged
        {
            // Synchronized accessors lock on this instance, so subscribing and unsubscribing from
            // different threads are serialised.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                _portraitChanged += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                _portraitChanged -= value;
            }
        }

        internal void InnerOnPortaitChanged(EventArgs e)
        {
            // Passes the stored delegate, which is null when nobody has subscribed, to
            // FuncDispatcher with this contact as sender.
            FuncDispatcher.InvokeEventHandlerInUiThread(this, _portraitChanged, e);
        }

        internal override void WriteContactSetInfoXml(XmlTextWriter writer)
        {
            writer.WriteStartElement("contact");

            writer.WriteAttributeString("uri", Uri.Raw);
            // The contact element gets user-id only when InternalId is non-empty, whereas the
            // personal element below always writes it.
            if (!String.IsNullOrEmpty(InternalId))
                writer.WriteAttributeString("user-id", InternalId);

            writer.WriteStartElement("personal");
            // The personal version is written only when non-empty.
            if (!String.IsNullOrEmpty(PersonalInfo.Version))
                writer.WriteAttributeString("version", PersonalInfo.Version);

            writer.WriteAttributeString("user-id", InternalId);
            writer.WriteAttributeString("name", PersonalInfo.Name.ContactSetData);
            if (!String.IsNullOrEmpty(MobileNo))
                writer.WriteAttributeString("mobile-no", MobileNo);
            writer.WriteAttributeString("nickname", PersonalInfo.Nickname.ContactSetData);
            // Enums such as gender, lunar animal, horoscope and blood type are written as their
            // integer values, so a member with value 2 becomes "2".
            writer.WriteAttributeString("gender", ((int)PersonalInfo.Gender).ToString());
            // ToShortDateString follows the current culture, so the birth-date text depends on the
            // machine's date format.
            writer.WriteAttributeString("birth-date", PersonalInfo.BirthDate.ContactSetData.ToShortDateString());
            if (PersonalInfo.IsBirthdayValid.ContactSetData)//如果false，不用写
                writer.WriteAttributeString("birthday-valid", "1");
            writer.WriteAttributeString("nation", PersonalInfo.UserNationality.ContactSetData);
            writer.WriteAttributeString("province", PersonalInfo.Province.ContactSetData);
            writer.WriteAttributeString("city", PersonalInfo.City.ContactSetData.ToString());
            writer.WriteAttributeString("user-region", PersonalInfo.UserRegion.ToString());
            writer.WriteAttributeString("impresa", Presence.MoodPhrase);
            writer.WriteAttributeString("job-title", PersonalInfo.JobTitle.ContactSetData);
            writer.WriteAttributeString("lunar-animal", ((int)PersonalInfo.LunarAnimal).ToString());
            writer.WriteAttributeString("horoscope", ((int)PersonalInfo.Horoscope).ToString());
            writer.WriteAttributeString("blood-type", ((int)PersonalInfo.BloodType.ContactSetData).ToString());
            writer.WriteAttributeString("portrait-crc", PersonalInfo.PortraitCrc);
            // Written as "1" or "0", the same form ParseInfoNode reads back.
            writer.WriteAttributeString("ivr-enabled", IvrEnabled ? "1" : "0");
            writer.WriteAttributeString("provisioning", PersonalInfo.Provision.ToString());

            writer.WriteAttributeString("carrier", Carrier);
            XmlHelper.WriteAttributeStringNotEmpty(writer,"carrier-status",((int)CarrierStatus).ToString());

            XmlHelper.WriteAttributeStringNotEmpty(writer, "register-email", RegisterEmail);

            XmlHelper.WriteAttributeStringNotEmpty(writer, "services", ValueAddedService.ToServiceString());

            XmlHelper.WriteAttributeStringNotEmpty(writer, "space", Presence.FeikeVersion.ToString());
            XmlHelper.WriteAttributeStringNotEmpty(writer, "show", Presence.Show ? "1" : "0");
            XmlHelper.WriteAttributeStringNotEmpty(writer, "sms-online-status", Presence.SmsStatus.ToString());
            XmlHelper.WriteAttributeStringNotEmpty(writer, "email-binding-alias", PersonalInfo.MobileMailAlias);

            XmlHelper.WriteAttributeStringNotEmpty(writer, "home-phone", PersonalInfo.HomePhone.ContactSetData);
            XmlHelper.WriteAttributeStringNotEmpty(writer, "work-phone", PersonalInfo.WorkPhone.ContactSetData);
            XmlHelper.WriteAttributeStringNotEmpty(writer, "other-phone", PersonalInfo.OtherPhone.ContactSetData);
            XmlHelper.WriteAttributeStringNotEmpty(writer, "personal-email", PersonalInfo.PersonalEmail.ContactSetData);
            XmlHelper.WriteAttributeStringNotEmpty(writer, "work-email", PersonalInfo.WorkEmail.ContactSetData);
            XmlHelper.WriteAttributeStringNotEmpty(writer, "other-email", PersonalInfo.OtherEmail.ContactSetData);
            XmlHelper.WriteAttributeStringNotEmpty(writer, "primary-email", PersonalInfo.PrimaryEmail.ContactSetData.ToString());
            XmlHelper.WriteAttributeStringNotEmpty(writer, "company", PersonalInfo.Company.ContactSetData);
            XmlHelper.WriteAttributeStringNotEmpty(writer, "company-website", PersonalInfo.CompanyWebsite.ContactSetData);
            writer.WriteEndElement();

            //自定义的一些信息
			writer.WriteStartElement("extended");
			// The extended element holds only the score level, kept apart from the personal
			// attributes.
			writer.WriteAttributeString("score-level", PersonalInfo.ScoreLevel.ToString());
			writer.WriteEndElement();
            

            writer.WriteEndElement();
        }

        internal override void ParseInfoNode(XmlNode node, DownloadPortraitPriority priority, string requestedProperties)
        {
            // The base parse runs first, so the IVR flag read here is applied after whatever the
            // base sets.
            base.ParseInfoNode(node, priority, requestedProperties);
            XmlReader reader = new XmlNodeReader(node);
            // ReadToFollowing moves to the next element named personal in document order. If there
            // is none, IvrEnabled is left unchanged.
            if (reader.ReadToFollowing("personal"))
            {
                PersonalInfo.SuspendUpdate();
                // Any value other than "1" turns IVR off. A missing attribute keeps the current
                // value, which defaults to true.
                if (reader.MoveToAttribute("ivr-enabled"))
                    IvrEnabled =  reader.Value == "1";
                PersonalInfo.ResumeUpdate();
            } 
        }

    }
}
