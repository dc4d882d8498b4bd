/*
 * Keeps the signed-in user's own profile as proposed-value properties stored under their XML
 * attribute names, and moves it between the server, the local cache and pending edits. At login,
 * AsyncDoLogin loads the cached profile and services and then sends GetPersonalInfo; the reply
 * goes through RetrieveInfo_FinalResponseReceived and parseUserInfodoc into LoadPersonalXmlNode
 * and ParsePersonalXmlNode, and a newer version is written back through SaveToXmlNode. Edits made
 * through the internal setters wait as proposals until CommitProposedProperties serialises them,
 * together with pending presence, permission and setting changes, into a SetUserInfoV4 request and
 * clears them. That request's reply is handled by the same handler as the fetch. Parsing,
 * committing and saving all lock SyncRoot and share Version with the owning User's presence,
 * permission and configuration objects. The class also supplies the blog-provider hooks that build
 * the blog address and raise the blog-loaded event.
 */
using System;
using System.IO;
using System.Xml;
using Zenmevio.Base.Sipc;
using Zenmevio.Client;
using Zenmevio.Client.Base;
using WelreTia.Blog;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
using Zenmevio.Utils;

namespace WelreTia
{
    /// <summary>
    /// 用户基本信息
    /// </summary>
    public class UserInfo : PersonalInfoBase, IBlogProvider
    {
        #region Constructor, base properties.

        /// <summary>
        /// The owning user, set once by the constructor. Owner, OwnerUser and OwnerUri all return
        /// it, and most methods here reach presence, permissions, configuration and score data
        /// through it without a null check, so a null owner fails on first use.
        /// </summary>
        private User _owner;
        
        /// <summary>
        /// Backing store for CurrentPortraitFileName; apart from that property, nothing in this
        /// class reads or writes it.
        /// </summary>
        private string _currentPortraitFileName;

        /// <summary>
        /// Only the owner reference is stored here; the profile fields stay empty until a cached or
        /// server personal node is parsed.
        /// </summary>
        internal UserInfo(User owner)
        {
            _owner = owner;
        }

        public User Owner
        {
            get { return _owner; }
        }

        /// <summary>
        /// Read live from the owner, so once ParsePersonalXmlNode replaces Owner.Uri from a "uri"
        /// attribute, the base class sees the new URI straight away.
        /// </summary>
        protected override IicUri OwnerUri
        {
            get { return _owner.Uri; }
        }

        /// <summary>
        /// Gives the base class and the request-building code the same User object that Owner
        /// returns.
        /// </summary>
        protected override User OwnerUser
        {
            get { return _owner; }
        }

        public string CurrentPortraitFileName
        {
            get
            {
                return _currentPortraitFileName;
            }
            set
            {
                _currentPortraitFileName = value;
            }
        }

        /// <summary>
        /// The cast goes through ProposedData's conversion to a plain Gender, so the base class
        /// works with the enum rather than the wrapper.
        /// </summary>
        public override Gender InnerGender
        {
            get { return (Gender)this.Gender; }
        }

        /// <summary>
        /// 优先获取UserInfo.Name,若Name为空则获取UserInfo.Nickname
        /// </summary>
        public string DisplayName
        {
            get
            {
                // The casts use ProposedData's conversion to string. For example, an empty Name
                // and a Nickname of "abc" give "abc"; when Name is set, Nickname is not read at
                // all.
                string displayName =(string) Name;
                if (string.IsNullOrEmpty(displayName))
                {
                    displayName =(string) Nickname;
                }

                return displayName;
            }
        }
        #endregion

        #region Properties.

        /// <summary>
        /// Each profile property is stored in the base property table under its XML attribute name.
        /// That key must match the one used in the parsers, the commit builders and SaveToXmlNode,
        /// or values will not round-trip. Parser lines such as Name = attr.Value rely on
        /// ProposedData's conversion from the plain value.
        /// </summary>
        public ProposedData<string> Name
        {
            get { return InnerGetPropertyValue<ProposedData<string>>("name"); }
            internal set { InnerSetPropertyValue<ProposedData<string>>("name", value); }
        }

        public ProposedData<string> Nickname
        {
            get { return InnerGetPropertyValue<ProposedData<string>>("nickname"); }
            internal set { InnerSetPropertyValue<ProposedData<string>>("nickname", value); }
        }

        /// <summary>
        /// The key is "impresa" rather than the property name. The key, not the property name, is
        /// what goes on the wire and into the cache.
        /// </summary>
        public ProposedData<string> MoodPhrase
        {
            get { return InnerGetPropertyValue<ProposedData<string>>("impresa"); }
            internal set { InnerSetPropertyValue<ProposedData<string>>("impresa", value); }
        }

        public ProposedData<Gender> Gender
        {
            get { return InnerGetPropertyValue<ProposedData<Gender>>("gender"); }
            internal set { InnerSetPropertyValue<ProposedData<Gender>>("gender", value); }
        }

        public ProposedData<DateTime> BirthDate
        {
            // When nothing is stored, the getter returns a wrapper holding NullBirthDate instead
            // of null. This lets Age and SaveToXmlNode read BirthDate.OriginalValue before any
            // birth date has been parsed.
            get { return this.InnerGetPropertyValue<ProposedData<DateTime>>("birth-date", new ProposedData<DateTime>(NullBirthDate)); }
            internal set { InnerSetPropertyValue<ProposedData<DateTime>>("birth-date", value); }
        }

        public ProposedData<bool> IsBirthdayValid
        {
            get { return InnerGetPropertyValue<ProposedData<bool>>("birthday-valid"); }
            internal set { InnerSetPropertyValue<ProposedData<bool>>("birthday-valid", value); }
        }

        public int Age
        {
            get
            {
                // Age is 0 both when no date is stored and when the date is at or before
                // NullBirthDate. Otherwise the age is computed against User.ServerTime, so the
                // result follows the server clock and not the local one.
                ProposedData<DateTime> birthDate = BirthDate;
                if (birthDate == null || birthDate.Value <= NullBirthDate)
                    return 0;
                return ZenmevioHelper.BirthdayToAge(birthDate.Value, User.ServerTime);
            }
        }

        /// <summary>
        /// Stored under "nation", the same key the parsers read and SaveToXmlNode writes.
        /// </summary>
        public ProposedData<string> UserNationality
        {
            get { return InnerGetPropertyValue<ProposedData<string>>("nation"); }
            internal set { InnerSetPropertyValue<ProposedData<string>>("nation", value); }
        }

        public ProposedData<string> Province
        {
            get { return InnerGetPropertyValue<ProposedData<string>>("province"); }
            internal set { InnerSetPropertyValue<ProposedData<string>>("province", value); }
        }

        /// <summary>
        /// Held as an int. The parsers turn a code with a leading "00" into a negative number, so
        /// negative values here are expected.
        /// </summary>
        public ProposedData<int> City
        {
            get { return InnerGetPropertyValue<ProposedData<int>>("city"); }
            internal set { InnerSetPropertyValue<ProposedData<int>>("city", value); }
        }

        /// <summary>
        /// 用户实际所在地区,个人资料中的居住地.(联通用户)
        /// </summary>
        public ProposedData<string> UserRegion
        {
            get
            {
                // The carrier comparison is case-insensitive through ToUpper and needs
                // Owner.Carrier to be non-null. For the matching carrier the getter returns the
                // carrier-region value, while the setter below writes user-region regardless. For
                // that carrier, the value just set is not the one read back.
                if (Owner.Carrier.ToUpper() == "SELMELIN")
                    return InnerGetPropertyValue<ProposedData<string>>("carrier-region");
                else
                    return InnerGetPropertyValue<ProposedData<string>>("user-region");
            }

            set { InnerSetPropertyValue<ProposedData<string>>("user-region", value); }
        }

        /// <summary>
        /// 联通用户真实所在地区,个人资料中的当前所在地.
        /// </summary>
        public ProposedData<string> CarrieUserRegion
        {
            // Filled from the "carrier-region" attribute and cached under the same name.
            // UserRegion also reads this key for the matching carrier.
            get { return InnerGetPropertyValue<ProposedData<string>>("carrier-region"); }
            internal set { InnerSetPropertyValue<ProposedData<string>>("carrier-region", value); }
        }

        public ProposedData<LunarAnimal> LunarAnimal
        {
            get { return InnerGetPropertyValue<ProposedData<LunarAnimal>>("lunar-animal"); }
            internal set { InnerSetPropertyValue<ProposedData<LunarAnimal>>("lunar-animal", value); }
        }

        public ProposedData<Horoscope> Horoscope
        {
            get { return InnerGetPropertyValue<ProposedData<Horoscope>>("horoscope"); }
            internal set { InnerSetPropertyValue<ProposedData<Horoscope>>("horoscope", value); }
        }

        public ProposedData<BloodType> BloodType
        {
            get { return InnerGetPropertyValue<ProposedData<BloodType>>("blood-type"); }
            internal set { InnerSetPropertyValue<ProposedData<BloodType>>("blood-type", value); }
        }

        public ProposedData<string> HomePhone
        {
            get { return InnerGetPropertyValue<ProposedData<string>>("home-phone"); }
            internal set { InnerSetPropertyValue<ProposedData<string>>("home-phone", value); }
        }

        public ProposedData<string> WorkPhone
        {
            get { return InnerGetPropertyValue<ProposedData<string>>("work-phone"); }
            internal set { InnerSetPropertyValue<ProposedData<string>>("work-phone", value); }
        }

        public ProposedData<string> OtherPhone
        {
            get { return InnerGetPropertyValue<ProposedData<string>>("other-phone"); }
            internal set { InnerSetPropertyValue<ProposedData<string>>("other-phone", value); }
        }

        public ProposedData<string> PersonalEmail
        {
            get { return InnerGetPropertyValue<ProposedData<string>>("personal-email"); }
            internal set { InnerSetPropertyValue<ProposedData<string>>("personal-email", value); }
        }

        public ProposedData<string> WorkEmail
        {
            get { return InnerGetPropertyValue<ProposedData<string>>("work-email"); }
            internal set { InnerSetPropertyValue<ProposedData<string>>("work-email", value); }
        }

        public ProposedData<string> OtherEmail
        {
            get { return InnerGetPropertyValue<ProposedData<string>>("other-email"); }
            internal set { InnerSetPropertyValue<ProposedData<string>>("other-email", value); }
        }

        /// <summary>
        /// A short holding the chosen mailbox index. The parsers fill it from an int with a
        /// narrowing cast.
        /// </summary>
        public ProposedData<short> PrimaryEmail
        {
            get { return InnerGetPropertyValue<ProposedData<short>>("primary-email"); }
            internal set { InnerSetPropertyValue<ProposedData<short>>("primary-email", value); }
        }

        public ProposedData<string> Company
        {
            get { return InnerGetPropertyValue<ProposedData<string>>("company"); }
            internal set { InnerSetPropertyValue<ProposedData<string>>("company", value); }
        }

        public ProposedData<string> CompanyWebsite
        {
            get { return InnerGetPropertyValue<ProposedData<string>>("company-website"); }
            internal set { InnerSetPropertyValue<ProposedData<string>>("company-website", value); }
        }

        public ProposedData<string> JobTitle
        {
            get { return InnerGetPropertyValue<ProposedData<string>>("job-title"); }
            internal set { InnerSetPropertyValue<ProposedData<string>>("job-title", value); }
        }

        public ProposedData<int> Occupation
        {
            get { return InnerGetPropertyValue<ProposedData<int>>("occupation"); }
            internal set { InnerSetPropertyValue<ProposedData<int>>("occupation", value); }
        }

        public ProposedData<int> Interest
        {
            get { return InnerGetPropertyValue<ProposedData<int>>("interest"); }
            internal set { InnerSetPropertyValue<ProposedData<int>>("interest", value); }
        }

        /// <summary>
        /// Stored under "profile". That is the attribute the parsers and SaveToXmlNode use for this
        /// text.
        /// </summary>
        public ProposedData<string> Notes
        {
            get { return InnerGetPropertyValue<ProposedData<string>>("profile"); }
            internal set { InnerSetPropertyValue<ProposedData<string>>("profile", value); }
        }

        // Set password protect.
        public ProposedData<bool> SetPwdQuestion
        {
            get
            {
                // ParsePersonalXmlNode writes the "set-pwd-question" attribute to the user
                // settings' SetPwdQuestion, not to this property.
                return this.InnerGetPropertyValue<ProposedData<bool>>("set-pwd-question");
            }
            internal set
            {
                this.InnerSetPropertyValue<ProposedData<bool>>("set-pwd-question", value);
            }

        }
        #endregion


        internal override void CommitProposedProperties(AsyncBizOperation op)
        {
            // Declared outside the lock so the request can be finished and sent after SyncRoot is
            // released.
            SipRequest request;
            // The early-return check covers five sources of pending change: presence show flag,
            // profile properties, user settings, global permissions and SMS status. When none is
            // pending, no request is sent and op receives no reply from this call.
            lock (SyncRoot)
            {
                // 无需提交
                if (!Owner.Presence.Show.HasProposedValue
                    && !HasProposedProperty()
                    && !_owner.Configuration.UserSetting.HasProposedProperty()
                    && Owner.PermissionManager.UserGlobalPermission.GetProposedValues().Length == 0
                    && !Owner.Presence.SmsStatus.HasProposedValue)
                {
                    return;
                }
                // A non-empty proposed mood phrase is recorded in the user's mood phrase history
                // before it is sent, so the history grows even if the server later rejects the
                // change.
                if (MoodPhrase.HasProposedValue && !string.IsNullOrEmpty(MoodPhrase.ProposedValue))
                {
                    this.OwnerUser.Configuration.UserSetting.MoodPhrases.Add(MoodPhrase.ProposedValue);
                }
                // The request is built and the proposed values are cleared while SyncRoot is held,
                // so a change proposed after this point stays pending for the next commit instead
                // of being lost.
                request = OwnerUser.CreateSipRequest("S");
                // The event header selects the server operation, and the body must match what it
                // expects: the V4 builder below, not the V3 ones.
                request.Message.AddHeader(new SipcEventHeader("SetUserInfoV4"));
                // The operation travels on the request so RetrieveInfo_FinalResponseReceived can
                // recover it from e.Response.Request.Context and complete it.
                request.Context = op;

                // The body has to be built before InnerResetProposedProperties runs, because the
                // builder reads the proposed values. Reversing the two would send a personal
                // element with no changed fields. The builder also clears pending user settings
                // itself.
                request.Message.Body = this.CommitUserInfoandConfigProposedString();

                // Proposed values are reset before the response arrives; the reply handler then
                // reloads the profile from the server's answer.
                InnerResetProposedProperties();
            }
            // The handler is attached outside the lock because sending and its callbacks should
            // not run while SyncRoot is held.
            request.FinalResponseReceived += RetrieveInfo_FinalResponseReceived;
            // Error and timeout handling is registered before the send so a failure on the send
            // path is still reported.
            ErrorHelper.HandleSendRequestErrorAndTimeout(request);
            OwnerUser.SendSipMessage(request);
        }

        /// <summary>
        /// Builds a bare personal element with only the changed fields, each as an attribute named
        /// by its property key. Enums go out as their integer, bools as "1" or "0", and dates as
        /// "yyyy-MM-dd", for example 1990-05-07.
        /// </summary>
        internal string CommitProposedStringV3()
        {
            // The writer fills this StringWriter through the callback, and its text becomes the
            // returned body.
            StringWriter sw = new StringWriter();

            XmlHelper.CreateXmlWriterForSipRequest(sw, null, (writer, context) =>
            {
                writer.WriteStartElement("personal");
                // Every stored key is visited, but only wrappers that carry a pending proposal
                // produce an attribute. A profile with no pending changes gives an empty personal
                // element.
                foreach (string column in this.InnerData.Keys)
                {
                    //首字母大写的key，在V3中，无需提交
                    if (char.IsUpper(column[0]))
                        continue;

                    // The indexer returns the stored object for the key. Values that are not
                    // IDataCanProposed are skipped by the type test.
                    object columnData = this[column];
                    if (columnData is IDataCanProposed && ((IDataCanProposed)columnData).HasProposedValue)
                    {
                        string value;
                        object dataValue = ((IDataCanProposed)columnData).ProposedValue;
                        // Unboxing an enum to int requires the enum's underlying type to be int;
                        // any other underlying type raises InvalidCastException. For example, a
                        // pending Gender whose value is 2 is written as "2".
                        if (dataValue is Enum)
                            value = ((int)dataValue).ToString();
                        else if (dataValue is bool)
                            value = ((bool)dataValue) ? "1" : "0";
                        else if (dataValue is DateTime)
                            value = ((DateTime)dataValue).ToString("yyyy-MM-dd");
                        else
                            value = dataValue.ToString();

                        // XmlWriter escapes the value, so quotes or angle brackets in names and
                        // notes do not break the body.
                        writer.WriteAttributeString(column, value);

                    }
                }
                writer.WriteEndElement();//personal

            });

            return sw.ToString();
        }
        /// <summary>
        /// Same encoding as CommitProposedStringV3, but the personal element is wrapped in a
        /// userinfo element.
        /// </summary>
        internal string CommitProposedString()
        {
            StringWriter sw = new StringWriter();

            // Identical field encoding to CommitProposedStringV3. Only the extra userinfo wrapper
            // differs, so a change to the value rules has to be made in both builders and in the
            // V4 builder below.
            XmlHelper.CreateXmlWriterForSipRequest(sw, null, (writer, context) =>
            {
                // The outer element is closed after personal, so the result is userinfo containing
                // one personal element.
                writer.WriteStartElement("userinfo");
                writer.WriteStartElement("personal");
                foreach (string column in this.InnerData.Keys)
                {
                    //首字母大写的key，在V3中，无需提交
                    if (char.IsUpper(column[0]))
                        continue;

                    object columnData = this[column];
                    if (columnData is IDataCanProposed && ((IDataCanProposed)columnData).HasProposedValue)
                    {
                        string value;
                        object dataValue = ((IDataCanProposed)columnData).ProposedValue;
                        if (dataValue is Enum)
                            value = ((int)dataValue).ToString();
                        else if (dataValue is bool)
                            value = ((bool)dataValue) ? "1" : "0";
                        else if (dataValue is DateTime)
                            value = ((DateTime)dataValue).ToString("yyyy-MM-dd");
                        else
                            value = dataValue.ToString();

                        writer.WriteAttributeString(column, value);

                    }
                }
                writer.WriteEndElement();//personal
                writer.WriteEndElement();//userinfo
            });

            return sw.ToString();
        }

        /// <summary>
        /// Builds the SetUserInfoV4 body. It holds changed profile fields, global permission,
        /// presence show flag, SMS online status and offline-message storage mode on the personal
        /// element, followed by the raw user settings XML.
        /// </summary>
        internal string CommitUserInfoandConfigProposedString()
        {
            StringWriter sw = new StringWriter();

            XmlHelper.CreateXmlWriterForSipRequest(sw, null, (writer, context) =>
            {
                // Both userinfo and personal are opened here. The personal element is closed
                // before the raw settings XML is appended, so the settings end up as a sibling of
                // personal inside userinfo.
                writer.WriteStartElement("userinfo");
                writer.WriteStartElement("personal");
                foreach (string column in this.InnerData.Keys)
                {
                    //这两个字段保持和v4保持一致
                    if (column == "lunar-animal")
                        continue;

                    if (column == "horoscope")
                        continue;
                    if (column == "city") continue;
                    if (column == "province") continue;

                    //首字母大写的key，在V3中，无需提交
                    if (char.IsUpper(column[0]))
                        continue;

                    object columnData = this[column];
                    if (columnData is IDataCanProposed && ((IDataCanProposed)columnData).HasProposedValue)
                    {
                        string value;
                        object dataValue = ((IDataCanProposed)columnData).ProposedValue;
                        // Same encoding as the V3 builders: enums as integers, bools as "1"/"0",
                        // dates as yyyy-MM-dd, and anything else through ToString.
                        if (dataValue is Enum)
                            value = ((int)dataValue).ToString();
                        else if (dataValue is bool)
                            value = ((bool)dataValue) ? "1" : "0";
                        else if (dataValue is DateTime)
                            value = ((DateTime)dataValue).ToString("yyyy-MM-dd");
                        else
                            value = dataValue.ToString();

                        writer.WriteAttributeString(column, value);
                    }

                }
                // Pending permissions and the show flag share one semicolon-separated attribute.
                // For example, pending "a=1" plus show true gives "a=1;show=1", and show false
                // with no permissions gives "show=0".
                string permission = Owner.PermissionManager.UserGlobalPermission.GetProposedValues();
                if (Owner.Presence.Show.HasProposedValue)
                {
                    if (permission.Trim().Length > 0)
                        permission += ";";
                    if (Owner.Presence.Show.ProposedValue)
                    {
                        permission += "show=1";
                    }
                    else
                    {
                        permission += "show=0";
                    }
                }
                // The attribute is written only when there is something to send, so an empty value
                // never overwrites the server's permissions.
                if (permission.Trim().Length > 0)
                    writer.WriteAttributeString("global-permission", permission);

                // ParsePersonalXmlNode reads this attribute back with TimeSpan.TryParse, so it is
                // sent in TimeSpan text form, for example 01:30:00.
                if (Owner.Presence.SmsStatus.HasProposedValue)
                {
                    writer.WriteAttributeString("sms-online-status", Owner.Presence.SmsStatus.ProposedValue.ToString());
                }

                // Only a pending storage-mode change is sent. An unchanged mode adds no attribute.
                if (_owner.Configuration.UserSetting.SaveXenoMessage.HasProposedValue)
                {
                    writer.WriteAttributeString("save-xeno-msg", _owner.Configuration.UserSetting.SaveXenoMessage.ToString());
                }
                writer.WriteEndElement();//personal
                // Read after personal is closed, because its XML belongs outside the personal
                // element.
                UserSetting setting = _owner.Configuration.UserSetting;
                // Settings are sent only while signed in, either online or offline-with-login. The
                // proposed settings are cleared as soon as they are serialised, so they are not
                // sent twice.
                if (setting.HasProposedProperty())
                {
                    // Returning here ends the callback without writing the settings and without
                    // clearing them, so pending settings stay in place for a later commit.
                    if (_owner.Status != UserAccountStatus.OfflineWithLogin && _owner.Status != UserAccountStatus.Online)
                    {
                        return;
                    }
                    // The settings text is written raw and is not escaped or checked, so
                    // UserSetting.ToString must produce well-formed XML or the request body
                    // becomes malformed.
                    string setXML = setting.ToString();
                    if (setXML.Length > 0)
                        writer.WriteRaw(setXML);
                    setting.ResetAllProposedValue();
                    setting.RemoveAllProposedValue();
                }
                // Closes the userinfo element opened at the start.
                writer.WriteEndElement();

            });

            return sw.ToString();
        }

        /// <summary>
        /// Cached profile and subscribed services are loaded first so the UI has data and a version
        /// to compare. The server fetch then only replaces them when its version differs.
        /// </summary>
        internal bool AsyncDoLogin(AsyncBizOperation op)
        {
            //载入用户配置
            OwnerUser.PersistentManager.LoadUserInfo(LoadPersonalXmlNode);
            // Cached service data is loaded through the owner's services parser before the fetch.
            // That way the owner's service version is available when CreateSipmsgGetPersonalInfo
            // builds the request.
            OwnerUser.PersistentManager.LoadSubscribedServiceInfos(OwnerUser.LoadServicesNode);
            // Only starts the fetch; the result arrives later in
            // RetrieveInfo_FinalResponseReceived.
            AsyncRetrieve(op);
            // The only return is true, so callers learn of failures through op and not through
            // this value.
            return true;
        }

        /// <summary>
        /// Returns "0" when a forced refresh is requested, when reading the cache fails, or when no
        /// version is cached. Each case makes the server treat the local copy as absent.
        /// </summary>
        internal string LoadUserInfoVersion()
        {
            // If the cache callback is never invoked, version stays empty and the Length check
            // below turns it into "0". For example, a cached version of "17" is returned as "17".
            string version = string.Empty;
            try
            {
                if (Owner.ForceGetIgnoreLocalVersion)
                {
                    return "0";
                }
                // The callback runs inside the try, so an exception from reading or parsing the
                // cache is caught below.
                Owner.PersistentManager.LoadUserInfo(node =>
                {
                    version = XmlHelper.ReadXmlAttributeString(node, "version");
                });
            }
            catch(Exception e)
            {
                // The exception is only logged. The caller gets "0", as if there were no cache.
                LogHelper.LogException(e);
                return "0";
            }
            if (version.Length == 0) version = "0";
            return version;
        }

        /// <summary>
        /// A node that carries only a version attribute, as after registration, holds no profile
        /// data. In that case the cached file is parsed instead, except in the OfflineWithLogin
        /// state.
        /// </summary>
        internal void LoadPersonalXmlNode(XmlNode personalNode)
        {
            // 如果在Register时调用此方法, personalNode的属性只有version,
            // 需分不同情况来处理.
            if (personalNode != null && personalNode.Attributes.Count == 1 && personalNode.Attributes[0].Name != "version")
            {
                ParsePersonalXmlNode(personalNode);
            }
            else if (personalNode == null || personalNode.Attributes.Count <= 1)
            {
                // In OfflineWithLogin a version-only node leaves the current values untouched and
                // the cache is not read.
                if (Owner.Status == UserAccountStatus.OfflineWithLogin) return;
                // 是默认的，从文件中载入
                Owner.PersistentManager.LoadUserInfo(ParsePersonalXmlNode);
            }
            else
            {
                ParsePersonalXmlNode(personalNode);
            }
        }

        /// <summary>
        /// Parses the V3 personal node. Unlike ParsePersonalXmlNode it ignores uri, carrier,
        /// permission and status attributes. Missing or unparsable numbers become 0.
        /// </summary>
        internal void LoadPersonalXmlNodeV3(XmlNode personalNode)
        {
            // A null or attribute-less node changes nothing, and Version keeps its old value.
            if (personalNode == null || personalNode.Attributes.Count == 0) return;

            // Suspender batches the change notifications raised by the many property sets below
            // into one.
            using (new Suspender(this))
            {
                // The lock keeps commit builders and SaveToXmlNode from seeing a half-applied
                // profile while attributes are being set.
                lock (SyncRoot)
                {
                    // tempInt is shared by every numeric case. int.TryParse sets it to 0 on
                    // failure, which is why unreadable numbers end up as 0.
                    int tempInt;
                    DateTime birthDate;
                    foreach (XmlAttribute attr in personalNode.Attributes)
                    {
                        switch (attr.Name)
                        {
                            case "user-id":
                                // The internal id set here is also what UriBlog substitutes into
                                // the blog address.
                                Owner.InternalId = attr.Value;
                                break;
                            case "mobile-no":
                                // A mobile number already known locally is kept, and the server
                                // value only fills an empty one.
                                if (string.IsNullOrEmpty(this.MobileNo))
                                    MobileNo = attr.Value;
                                break;
                            case "impresa":
                                // Line breaks in the mood phrase are turned into spaces, so the
                                // stored phrase stays on one line.
                                MoodPhrase = StringHelper.ReplaceCrLfToSpace(attr.Value);
                                break;
                            case "nickname":
                                Nickname = attr.Value;
                                break;
                            case "name":
                                Name = attr.Value;
                                break;
                            case "gender":
                                // The portrait check reads PortraitCrc as it stands at this point.
                                // If "portrait-crc" comes later in the same node, the reset below
                                // can still run on the old, empty CRC.
                                Gender = EnumHelper.IntStrToEnum<Gender>(attr.Value);
                                // When no portrait CRC is known, the portrait is reset so the
                                // default picture for the new gender is shown.
                                if (!PortraitHelper.IsCrcEmpty(this.PortraitCrc))
                                    break;
                                SetPortrait(null, string.Empty);
                                break;
                            case "birth-date":
                                try
                                {
                                    // A missing or unreadable birth date becomes NullBirthDate,
                                    // which Age reports as 0.
                                    if (!DateTime.TryParse(attr.Value, out birthDate))
                                        birthDate = NullBirthDate;
                                }
                                catch
                                {
                                    birthDate = NullBirthDate;
                                }
                                BirthDate = birthDate;
                                break;
                            case "birthday-valid":
                                // Only the exact text "1" counts as true. Any other value,
                                // including "true", gives false.
                                IsBirthdayValid = attr.Value == "1";
                                break;
                            case "nation":
                                UserNationality = attr.Value;
                                break;
                            case "province":
                                Province = attr.Value;
                                break;
                            case "city":
                                // A city code with a leading "00" is stored as negative: "0012"
                                // becomes "-912" and parses to -912. A code that fails to parse
                                // becomes 0.
                                if (attr.Value.StartsWith("00"))
                                {
                                    // The attribute in the source node is changed in place, so the
                                    // caller's XmlNode now holds "-912". Parsing the same node
                                    // again gives -912 directly, because the value no longer
                                    // starts with "00".
                                    attr.Value = "-9" + attr.Value.Substring(2);
                                }
                                int.TryParse(attr.Value, out tempInt);
                                City = tempInt;
                                break;
                            case "carrier-region":
                                // Wrapped explicitly in a new ProposedData, unlike the plain-value
                                // assignments around it. The stored wrapper is replaced, not
                                // merely updated.
                                CarrieUserRegion = new ProposedData<string>(attr.Value);
                                break;
                            case "profile":
                                Notes = attr.Value;
                                break;
                            case "lunar-animal":
                                LunarAnimal = EnumHelper.IntStrToEnum<LunarAnimal>(attr.Value);
                                break;
                            case "horoscope":
                                Horoscope = EnumHelper.IntStrToEnum<Horoscope>(attr.Value);
                                break;
                            case "blood-type":
                                BloodType = EnumHelper.IntStrToEnum<BloodType>(attr.Value);
                                break;
                            case "occupation":
                                int.TryParse(attr.Value, out tempInt);
                                Occupation = tempInt;
                                break;
                            case "portrait-crc":
                                // The CRC is stored before the download is queued so the
                                // downloader works with the new value.
                                PortraitCrc = attr.Value;
                                // A new CRC triggers a portrait download at top priority.
                                OwnerUser.PortraitDownloader.AsyncGetPortrait(this, DownloadPortraitPriority.Max);
                                break;
                            case "job-title":
                                JobTitle = attr.Value;
                                break;
                            case "home-phone":
                                HomePhone = attr.Value;
                                break;
                            case "work-phone":
                                WorkPhone = attr.Value;
                                break;
                            case "other-phone":
                                OtherPhone = attr.Value;
                                break;
                            case "work-email":
                                WorkEmail = attr.Value;
                                break;
                            case "personal-email":
                                PersonalEmail = attr.Value;
                                break;
                            case "other-email":
                                OtherEmail = attr.Value;
                                break;
                            case "primary-email":
                                // On an unreadable value tempInt is 0, so the primary mailbox
                                // falls back to index 0.
                                int.TryParse(attr.Value, out tempInt);
                                // The cast to short keeps only the low 16 bits of an out-of-range
                                // number.
                                PrimaryEmail = (short)tempInt;
                                break;
                            case "company":
                                Company = attr.Value;
                                break;
                            case "company-website":
                                CompanyWebsite = attr.Value;
                                break;
                            #region 等级信息
                            case "score-save-date":       //分数 更新日期
                                try
                                {
                                    DateTime saveDate;
                                    if (!DateTime.TryParse(attr.Value, out saveDate))
                                    {
                                        // An unreadable score date falls back to 1900-01-01 as the
                                        // earliest value.
                                        saveDate = new DateTime(1900, 1, 1); //默认的最小时间
                                    }
                                    // The score fields are written directly on ScoreInfo rather
                                    // than through properties. SaveToXmlNode later reads them back
                                    // through ScoreValue, ScoreLevel, LevelScore and
                                    // CacheSaveDate.
                                    Owner.ScoreInfo._saveDate = saveDate;
                                }
                                catch
                                {
                                    Owner.ScoreInfo._saveDate = new DateTime(1900, 1, 1); //默认的最小时间
                                }
                                break;
                            case "level-score": //当前 等级分
                                int.TryParse(attr.Value, out tempInt);
                                // An unreadable level score is stored as 0, and SaveToXmlNode then
                                // leaves it out of the cache.
                                Owner.ScoreInfo._levelScore = tempInt;
                                break;
                            case "level":       //账户 等级
                                int.TryParse(attr.Value, out tempInt);
                                Owner.ScoreInfo._scoreLevel = tempInt;
                                break;
                            case "value":       //账户 总分数
                                int.TryParse(attr.Value, out tempInt);
                                Owner.ScoreInfo._scoreVale = tempInt;
                                break;
                            #endregion
                            default:
                                break;
                        }

                    }
                    // The version is read last so that it only advances after all fields have been
                    // applied.
                    Version = XmlHelper.ReadXmlAttributeString(personalNode, "version", true);

                }

            }
        }

        /// <summary>
        /// Parses the full personal node from the server or the local cache. Unknown attributes are
        /// ignored, so new server fields do not break parsing.
        /// </summary>
        private void ParsePersonalXmlNode(XmlNode personalNode)
        {
            // A null or attribute-less node leaves the profile and Version unchanged.
            if (personalNode == null || personalNode.Attributes.Count == 0) return;
            #region 中文解释

            // 解析属性
            // Attribute名						类型		是否可编辑			描述
            // uri						String		true		用户的Uri
            // role						Integer		false		用户对于该个人资料的权限.
            //											0表示查看自己的信息
            //											3表示可以修改该信息的部分项目
            //											4表示可以修改该信息的全部项目
            //											5表示无该个人资料的查看权限
            // name						String		true		用户的真实姓名.小于或等于20个字,显示时为全部;
            // nickname					String		true		用户昵称.小于或等于30个字,大于4个字则显示	省略号;
            // gender					Integer		true		性别, 0-unknown, 1-male, 2-female
            // birthday					Str			true		出生日期,不知道则为空
            // age					Integer		false		年龄(冗余的属性, 不存储入数据库)
            // lunar-animal			Integer		true		属相,0-unknwon, 1-mouse, 2-ox,...12-pig
            // zodiac					Integer		true		
            // horoscope			Integer		true		星座
            // nationality				String		true		国家代码. 例如: CN, TW, HK
            // identity-card			String		true		身份证号
            // blood-type				Integer	    true		血型：
            //											1表示A型、
            //											2表示B型、
            //											3表示AB型、
            //											4表示O型
            // occupation				Integer		true		职业. 
            //											1表示IT/通讯/电子/互联网	2表示金融/投资/证券/保险、
            //											3表示生产/工艺/制造/管理层	4表示商贸/采购/财会/税务
            //											5表示广告/市场/快消品		6表示媒体/出版/艺术/设计/影视
            //											7表示专业服务		    8表示餐饮/酒店
            //											9表示医疗/美容/保健		10表示交通/物流/运输
            //											11表示建筑工程/测绘/房地产		12表示学校/科研/政法/军队
            //											13表示农/林/牧/渔		14表示政府机关/非营利组织/自由职业者
            //											15表示家织/家教/征婚/交友		16表示娱乐/休闲、
            //											17表示其它
            // portrait-crc				String		true		头像的crc值
            // job-title					String		true		职位名称
            // company					String		true		所在企业名
            // province					String		true	    用户所在省
            // city						Integer		true		用户所在城市, 用编码来记录
            // impresa					String		true		签名档
            // profile					String		true		个性签名. 小于或等于100个字, 显示时为全部
            // home-phone				String		true		住宅电话
            // work-phone				String		true		工作电话
            // other-phone				String		true		其它电话
            // personal-email			String		true		个人邮箱
            // work-email				String		true		工作邮箱
            // other-email				String		true		其它邮箱号
            // primary-email			Integer		true		主邮箱地址
            //											0表示个人邮箱
            //											1表示工作邮箱
            //											2表示其它邮箱
            // interest					Integer		true		兴趣爱好. 
            //											1表示互联网/动漫/游戏/收藏
            //											2表示体育运动/户外旅游
            //											3表示音乐/影视/文学/艺术	4表示商务/财会/股票/外语
            //											5表示养宠物/花草园艺/家具家饰
            //											6表示看书学习
            //											7表示其他
            // registered-email		String		false		注册邮箱
            // mobile-no				String		true		手机号
            // space					Integer		false		飞客版本
            // conf-order				String		false		用户配置版本
            // version					String		false		版本
            // global-permission		string		false		布势许状态

            #endregion
            using (new Suspender(this))
            {
                // The lock keeps readers and commit builders from seeing a partly updated profile.
                // The Suspender around it groups the notifications raised by these sets.
                lock (SyncRoot)
                {
                    int tempInt;
                    DateTime birthDate;
                    string[] per;
                    foreach (XmlAttribute attr in personalNode.Attributes)
                    {
                        string strTemp;
                        switch (attr.Name)
                        {
                            case "uri":
                                // Replacing Owner.Uri also changes what OwnerUri returns to the
                                // base class.
                                Owner.Uri = new IicUri(attr.Value);
                                break;
                            case "user-id":
                                Owner.InternalId = attr.Value;
                                break;
                            case "mobile-no":
                                if (string.IsNullOrEmpty(this.MobileNo))
                                    MobileNo = attr.Value;
                                break;
                            case "impresa":
                                MoodPhrase = StringHelper.ReplaceCrLfToSpace(attr.Value);
                                break;
                            case "nickname":
                                Nickname = attr.Value;
                                break;
                            case "name":
                                Name = attr.Value;
                                break;
                            case "gender":
                                Gender = EnumHelper.IntStrToEnum<Gender>(attr.Value);
                                if (!PortraitHelper.IsCrcEmpty(this.PortraitCrc))
                                    break;
                                SetPortrait(null, string.Empty);
                                break;
                            case "register-email":
                                Owner.RegisterEmail = attr.Value;
                                break;
                            case "carrier":
                                // The carrier decides which key the UserRegion getter reads, so
                                // this attribute changes how region values are resolved.
                                Owner.Carrier = attr.Value;
                                break;
                            case "carrier-status":
                                Owner.CarrierStatus = EnumHelper.IntStrToEnum<CarrierStatus>(attr.Value);
                                break;
                            case "space":
                                // A space value that cannot be parsed leaves FeikeVersion as it
                                // was instead of setting 0.
                                if (!int.TryParse(attr.Value, out tempInt))
                                    break;
                                Owner.Presence.FeikeVersion = tempInt;
                                break;
                            case "birth-date":
                                try
                                {
                                    if (!DateTime.TryParse(attr.Value, out birthDate))
                                        birthDate = NullBirthDate;
                                }
                                catch
                                {
                                    birthDate = NullBirthDate;
                                }
                                BirthDate = birthDate;
                                break;
                            case "birthday-valid":
                                IsBirthdayValid = attr.Value == "1";
                                break;
                            case "nation":
                                UserNationality = attr.Value;
                                break;
                            case "province":
                                Province = attr.Value;
                                break;
                            case "city":
                                if (attr.Value.StartsWith("00"))
                                {
                                    attr.Value = "-9" + attr.Value.Substring(2);
                                }
                                int.TryParse(attr.Value, out tempInt);
                                City = tempInt;
                                break;
                            case "user-region":
                                // Goes through UserRegion's setter, which always writes the
                                // user-region key, whatever the carrier.
                                UserRegion = new ProposedData<string>(attr.Value);
                                break;
                            case "carrier-region":
                                CarrieUserRegion = new ProposedData<string>(attr.Value);
                                break;
                            case "profile":
                                Notes = attr.Value;
                                break;
                            case "lunar-animal":
                                LunarAnimal = EnumHelper.IntStrToEnum<LunarAnimal>(attr.Value);
                                break;
                            case "horoscope":
                                Horoscope = EnumHelper.IntStrToEnum<Horoscope>(attr.Value);
                                break;
                            case "blood-type":
                                BloodType = EnumHelper.IntStrToEnum<BloodType>(attr.Value);
                                break;
                            case "occupation":
                                int.TryParse(attr.Value, out tempInt);
                                Occupation = tempInt;
                                break;
                            case "portrait-crc":
                                PortraitCrc = attr.Value;
                                OwnerUser.PortraitDownloader.AsyncGetPortrait(this, DownloadPortraitPriority.Max);
                                break;
                            case "job-title":
                                JobTitle = attr.Value;
                                break;
                            case "home-phone":
                                HomePhone = attr.Value;
                                break;
                            case "work-phone":
                                WorkPhone = attr.Value;
                                break;
                            case "other-phone":
                                OtherPhone = attr.Value;
                                break;
                            case "work-email":
                                WorkEmail = attr.Value;
                                break;
                            case "personal-email":
                                PersonalEmail = attr.Value;
                                break;
                            case "other-email":
                                OtherEmail = attr.Value;
                                break;
                            case "primary-email":
                                int.TryParse(attr.Value, out tempInt);
                                PrimaryEmail = (short)tempInt;
                                break;
                            case "company":
                                Company = attr.Value;
                                break;
                            case "company-website":
                                CompanyWebsite = attr.Value;
                                break;
                            #region 等级信息
                            case "score-save-date":       //分数 更新日期
                                // DateTime.TryParse does not throw on bad text, so failures are
                                // handled here by the 1900-01-01 fallback alone.
                                DateTime saveDate;
                                if (!DateTime.TryParse(attr.Value, out saveDate))
                                {
                                    saveDate = new DateTime(1900, 1, 1); //默认的最小时间
                                }
                                Owner.ScoreInfo._saveDate = saveDate;
                                break;
                            case "level-score": //当前 等级分
                                int.TryParse(attr.Value, out tempInt);
                                Owner.ScoreInfo._levelScore = tempInt;
                                break;
                            case "level":       //账户 等级
                                int.TryParse(attr.Value, out tempInt);
                                Owner.ScoreInfo._scoreLevel = tempInt;
                                break;
                            case "value":       //账户 总分数
                                int.TryParse(attr.Value, out tempInt);
                                Owner.ScoreInfo._scoreVale = tempInt;
                                break;
                            #endregion

                            case "global-permission":
                                // Only the "show=" entry sets the presence show flag. An entry
                                // with no "=" makes Split('=')[1] throw, which aborts parsing of
                                // the remaining attributes.
                                if (attr.Value.ToLower().Contains("show"))
                                {
                                    // Entries are split on ";" and any entry containing "show"
                                    // sets the flag. For example, "a=1;show=1" sets Show to true,
                                    // and "show=0" or "show=2" sets it to false.
                                    per = attr.Value.Split(';');
                                    for (int i = 0; i < per.Length; i++)
                                    {
                                        strTemp = per[i];
                                        if (strTemp.ToLower().Contains("show"))
                                        {
                                            if (strTemp.Split('=')[1] == "1")
                                            {
                                                Owner.Presence.Show = true;
                                            }
                                            else
                                            {
                                                Owner.Presence.Show = false;
                                            }
                                        }
                                    }
                                }
                                // The whole string, including "show=", is handed to the permission
                                // manager. Contact permissions are then recomputed before
                                // listeners are told.
                                Owner.PermissionManager.UserGlobalPermission.UpdateValues(attr.Value, Owner.PermissionManager);
                                // Recomputed after the new global values are applied, so contact
                                // permissions are based on the updated settings.
                                Owner.PermissionManager.UpdateAllContactPermissions();
                                // The change event fires last, after both the global and the
                                // contact permissions are up to date.
                                Owner.PermissionManager.InnerFireUserGlobalPermissionChanged();
                                break;
                            case "sms-online-status":
                                TimeSpan span;
                                // An unparsable SMS status leaves the previous value unchanged.
                                if (!TimeSpan.TryParse(attr.Value, out span))
                                    break;
                                Owner.Presence.SmsStatus = span;
                                break;
                            case "save-xeno-msg":
                                int savettemp = 0;
                                // An unreadable storage mode becomes 0, because TryParse sets its
                                // out value to 0 on failure.
                                int.TryParse(attr.Value, out savettemp);
                                Owner.Configuration.UserSetting.SaveXenoMessage = savettemp;
                                break;

                            case "email-binding-status":    //是否已经绑定邮箱
                                // Any value other than "0" counts as bound.
                                Owner.MobileMailInfo.Binding_Status = (attr.Value == "0") ? 0 : 1;
                                break;
                            case "email-binding-alias":     //已经绑定的电子邮箱账号
                                Owner.MobileMailInfo.Alias = attr.Value;
                                break;
                            case "set-pwd-question":
                                UserSetting setting = Owner.Configuration.UserSetting;
                                // Any value other than "0", including an empty string, is stored
                                // as true.
                                int intValue = (attr.Value == "0" ? 0 : 1);
                                setting.SetPwdQuestion = new ProposedData<bool>(intValue != 0);
                                break;
                            default:
                                break;
                        }
                    }
                    Version = XmlHelper.ReadXmlAttributeString(personalNode, "version", true);
                    // Logged only after Version has been updated, so the log line marks a finished
                    // parse.
                    ClientLogger.WriteGeneral("解析个人资料完成");
                }
            }
        }

        /// <summary>
        /// Writes the confirmed (original) values to the cache node, never pending proposals.
        /// Nothing is written until a version is known, so a cache without a version is never
        /// produced.
        /// </summary>
        internal void SaveToXmlNode(XmlNode node)
        {
            if (node == null) return;
            // The lock keeps a parse or commit from changing values while they are being copied to
            // the node.
            lock (SyncRoot)
            {
                if (string.IsNullOrEmpty(Version))
                {
                    return;
                }
                // Version is written first. LoadUserInfoVersion and LoadPersonalXmlNode rely on
                // this attribute to judge the cache.
                XmlHelper.SetNodeAttribute(node, "version", Version);
                XmlHelper.SetNodeAttribute(node, "user-id", Owner.InternalId);

                // MobileNo is written as a plain value. The parsers only fill it from this
                // attribute while it is still empty.
                XmlHelper.SetNodeAttribute(node, "mobile-no", MobileNo);

                XmlHelper.SetNodeAttribute(node, "nickname", Nickname.OriginalValue);
                XmlHelper.SetNodeAttribute(node, "name", Name.OriginalValue);
                XmlHelper.SetNodeAttributeInt32(node, "gender", (int)Gender.OriginalValue);

                // yyyy-MM-dd round-trips through the parsers' DateTime.TryParse. A missing date is
                // saved as NullBirthDate, so Age stays 0 after reload.
                XmlHelper.SetNodeAttribute(node, "birth-date", BirthDate.OriginalValue.ToString("yyyy-MM-dd"));
                XmlHelper.SetNodeAttributeBool(node, "birthday-valid", IsBirthdayValid.OriginalValue);

                XmlHelper.SetNodeAttribute(node, "carrier", Owner.Carrier);
                XmlHelper.SetNodeAttributeInt32(node, "carrier-status", (int)Owner.CarrierStatus);
                XmlHelper.SetNodeAttribute(node, "register-email", Owner.RegisterEmail);

                XmlHelper.SetNodeAttribute(node, "nation", UserNationality.OriginalValue);
                XmlHelper.SetNodeAttribute(node, "province", Province.OriginalValue);
                // Negative city codes are saved as they are, for example -912. On reload the value
                // does not start with "00", so it parses straight back to -912.
                XmlHelper.SetNodeAttributeInt32(node, "city", City.OriginalValue);
                // This goes through the UserRegion getter. For the matching carrier, the cached
                // user-region therefore holds the carrier-region value.
                XmlHelper.SetNodeAttribute(node, "user-region", UserRegion.OriginalValue.ToString());
                XmlHelper.SetNodeAttribute(node, "carrier-region", CarrieUserRegion.OriginalValue);
                XmlHelper.SetNodeAttributeInt32(node, "space", (int)Owner.Presence.FeikeVersion);
                XmlHelper.SetNodeAttribute(node, "impresa", MoodPhrase.OriginalValue);
                XmlHelper.SetNodeAttribute(node, "profile", Notes.OriginalValue);
                XmlHelper.SetNodeAttributeInt32(node, "lunar-animal", (int)LunarAnimal.OriginalValue);
                XmlHelper.SetNodeAttributeInt32(node, "horoscope", (int)Horoscope.OriginalValue);
                XmlHelper.SetNodeAttributeInt32(node, "blood-type", (int)BloodType.OriginalValue);
                XmlHelper.SetNodeAttributeInt32(node, "occupation", Occupation.OriginalValue);
                // PortraitCrc is a plain value. When the cache is loaded, it triggers a portrait
                // download through the parsers' "portrait-crc" case.
                XmlHelper.SetNodeAttribute(node, "portrait-crc", this.PortraitCrc);
                XmlHelper.SetNodeAttribute(node, "job-title", JobTitle.OriginalValue);
                XmlHelper.SetNodeAttribute(node, "home-phone", HomePhone.OriginalValue);
                XmlHelper.SetNodeAttribute(node, "work-phone", WorkPhone.OriginalValue);
                XmlHelper.SetNodeAttribute(node, "other-phone", OtherPhone.OriginalValue);
                XmlHelper.SetNodeAttribute(node, "personal-email", PersonalEmail.OriginalValue);
                XmlHelper.SetNodeAttribute(node, "work-email", WorkEmail.OriginalValue);
                XmlHelper.SetNodeAttribute(node, "other-email", OtherEmail.OriginalValue);
                XmlHelper.SetNodeAttributeInt32(node, "primary-email", (int)PrimaryEmail.OriginalValue);
                XmlHelper.SetNodeAttribute(node, "company", Company.OriginalValue);
                XmlHelper.SetNodeAttribute(node, "company-website", CompanyWebsite.OriginalValue);

                // The binding status is saved only when it has a value. The alias below is saved
                // only when non-empty, so unknown values leave no attribute.
                if (Owner.MobileMailInfo.Binding_Status != null)   //增加对邮箱绑定状态的保存
                {
                    XmlHelper.SetNodeAttributeInt32(node, "email-binding-status", (int)Owner.MobileMailInfo.Binding_Status);
                }
                if (!string.IsNullOrEmpty(Owner.MobileMailInfo.Alias))  //增加对邮箱账号的保存
                {
                    XmlHelper.SetNodeAttribute(node, "email-binding-alias", Owner.MobileMailInfo.Alias);
                }

                //手机上线状态
                XmlHelper.SetNodeAttribute(node, "sms-online-status", Owner.Presence.SmsStatus.OriginalValue.ToString());

                //当离线消息保存到server端时的存储方式
                XmlHelper.SetNodeAttribute(node, "save-xeno-msg", this._owner.Configuration.UserSetting.SaveXenoMessage.ToString());

                // The show flag is appended to the stored permissions in the same "a;show=1" form
                // the parser expects. Since show is always appended, the attribute is always
                // written.
                string permission=Owner.PermissionManager.UserGlobalPermission.ToString();
                if (permission.Trim().Length > 0)
                    permission += ";";
                if (Owner.Presence.Show.OriginalValue)
                {
                    permission += "show=1";
                }
                else
                {
                    permission += "show=0";
                }
                if (permission.Trim().Length > 0)
                    XmlHelper.SetNodeAttribute(node, "global-permission", permission);

                //保存积分信息
                if (_owner.ScoreInfo.ScoreValue != 0)
                {
                    XmlHelper.SetNodeAttribute(node, "value", _owner.ScoreInfo.ScoreValue.ToString());
                }
                if (_owner.ScoreInfo.ScoreLevel != 0)
                {
                    XmlHelper.SetNodeAttribute(node, "level", _owner.ScoreInfo.ScoreLevel.ToString());
                }
                if (_owner.ScoreInfo.LevelScore != 0)
                {
                    XmlHelper.SetNodeAttribute(node, "level-score", _owner.ScoreInfo.LevelScore.ToString());

                }
                // Written with default DateTime formatting and read back with DateTime.TryParse.
                // Text that cannot be read becomes 1900-01-01 on reload.
                XmlHelper.SetNodeAttribute(node, "score-save-date", _owner.ScoreInfo.CacheSaveDate.ToString());
            }
        }

        public void AsyncGetUserInfo(AsyncBizOperation op)
        {

            // Unlike AsyncDoLogin, this does not load the cache first. It sends the request with
            // whatever Version is currently held.
            AsyncRetrieve(op);

        }

        /// <summary>
        /// Asks for all personal, service, config and quota data; the reply is handled by
        /// RetrieveInfo_FinalResponseReceived.
        /// </summary>
        private void AsyncRetrieve(AsyncBizOperation op)
        {
            // The "S" request type and the GetPersonalInfo header pair the body from
            // CreateSipmsgGetPersonalInfo with the server operation that returns it.
            SipRequest request = OwnerUser.CreateSipRequest("S");
            request.Message.AddHeader(new SipcEventHeader("GetPersonalInfo"));
            request.Message.Body = this.CreateSipmsgGetPersonalInfo();
            ErrorHelper.HandleSendRequestErrorAndTimeout(request);
            // The operation is attached so the reply handler can complete it after parsing.
            request.Context = op;
            request.FinalResponseReceived += RetrieveInfo_FinalResponseReceived;
            OwnerUser.SendSipMessage(request);
        }


        /// <summary>
        /// 创建sipmsg消息体
        /// </summary>
        public string CreateSipmsgGetPersonalInfo()
        {
            string body;
            using (StringWriter sw = new StringWriter())
            {
                // The body holds four sibling elements: personal, services, config and quota. The
                // reply handler processes the userinfo and services parts of the answer.
                XmlHelper.CreateXmlWriterForSipRequest(sw, null,
                    (writer, context) =>
                    {
                        //此处加入Attributes all 才能返回所有属性
                        writer.WriteStartElement("personal");
                        // The cached version lets the server answer with only what changed. An
                        // empty version asks for everything.
                        if (Version.Length > 0)
                            writer.WriteAttributeString("version", Version);
                        writer.WriteAttributeString("attributes", "all");
                        writer.WriteEndElement();
                        writer.WriteStartElement("services");
                        // The services version comes from the owner. When a newer services version
                        // comes back, parseUserInfodoc updates it.
                        writer.WriteAttributeString("version", OwnerUser.ServiceVersion);
                        writer.WriteAttributeString("attributes", "all");
                        writer.WriteEndElement();
                        // Config and quota carry no version, so they are requested in full each
                        // time.
                        writer.WriteStartElement("config");
                        writer.WriteAttributeString("attributes", "all");
                        writer.WriteEndElement();
                        //配额信息
                        writer.WriteStartElement("quota");
                        writer.WriteAttributeString("attributes", "all");
                        writer.WriteEndElement();
                    }
                );
                body = sw.ToString();
            }
            return body;
        }

        internal void RetrieveInfo_FinalResponseReceived(object sender, SipResponseReceivedEventArgs e)
        {
            // The operation is the one stored in request.Context by AsyncRetrieve or
            // CommitProposedProperties.
            AsyncBizOperation op = e.Response.Request.Context as AsyncBizOperation;
            try
            {
                // The body is trimmed, so a body of only whitespace counts as empty below.
                string body = e.Response.Message.Body.Trim();
                string errorText = string.Empty;

                // Status 406 is reported to the UI as bad input. Any body in the response is still
                // parsed afterwards.
                if (e.Response.Message.StatusCode == 406)
                {
                    errorText = "输入有误，请重新输入。";
                    op.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(errorText));
                }
                else
                {
                    errorText = "操作失败！";
                }


                // An empty body means nothing changed and no parse is attempted. Malformed XML is
                // handled by the catch below.
                if (body.Length > 0)
                {
                    // LoadXml throws on malformed text. The catch at the end then handles it, and
                    // the operation is not completed.
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(body);
                    this.parseUserInfodoc(doc);
                }

                //尝试将正确的Op返回
                Owner.TryCallReceiveMessageOnOp(op);
            }
            catch (Exception exp)
            {
                // Any exception from the 406 report, the XML load or the parse ends up here.
                ErrorHelper.HandleException(exp);
            }
        }

        /// <summary>
        /// 解析服务器获取个人资料的回复
        /// </summary>
        /// <param name="doc"></param>
        public void parseUserInfodoc(XmlDocument doc)
        {
            if (doc.DocumentElement != null)
            {
                // Only top-level userinfo and services children are acted on; other elements are
                // passed over.
                foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "userinfo":
                            #region V4下的userinfo
                            // Settings are saved at most once per userinfo node, and only after a
                            // configs or custom-config child has been applied.
                            bool userSettingChanged = false;

                            foreach (XmlNode childNode in node.ChildNodes)
                            {
                                switch (childNode.Name)
                                {
                                    // Settings are saved once after the whole userinfo node is
                                    // processed, and only if a configs or custom-config child was
                                    // applied.
                                    case "configs":
                                        //更新用户设置
                                        try
                                        {
                                            // If loading throws, the error is logged and the flag
                                            // stays as it was, so a failed configs child does not
                                            // by itself cause a save.
                                            _owner.Configuration.LoadUserSetting(childNode);
                                            userSettingChanged = true;
                                        }
                                        catch (Exception e)
                                        {
                                            ClientLogger.WriteException("加载用户配置出现错误!", e);
                                        }
                                        break;
                                    case "custom-config":
                                        //用户配置
                                        if (childNode.Attributes["version"] != null)
                                        {
                                            int curCfgVersion = 0;
                                            // An unreadable version gives 0 for the custom config
                                            // version.
                                            int.TryParse(childNode.Attributes["version"].Value, out curCfgVersion);
                                            _owner.Configuration.UserSetting.CustomerCfgVersion = curCfgVersion;
                                        }

                                        // The custom config arrives GZip-compressed inside the
                                        // element and is expanded in place before use.
                                        childNode.InnerXml = GZipHelper.DecompressString(childNode.InnerXml);

                                        // The node is passed on after its contents have been
                                        // decompressed in place, so InitCustomerCfgNode works on
                                        // plain XML.
                                        _owner.Configuration.InitCustomerCfgNode(childNode);

                                        userSettingChanged = true;
                                        break;
                                    case "personal":
                                        //个人资料
                                        if (childNode.Attributes.Count <= 0) break;
                                        string version = XmlHelper.ReadXmlAttributeString(childNode, "version", true);
                                        // The profile is reloaded and re-cached only when the
                                        // server version differs from the local one.
                                        if (version != this.Version)
                                        {
                                            this.LoadPersonalXmlNode(childNode);
                                            OwnerUser.PersistentManager.SaveUserInfo(this.SaveToXmlNode);
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }

                            if (userSettingChanged)
                            {
                                //保存用户设置
                                _owner.Configuration.SaveUserCfg();
                            }
                            #endregion
                            break;
                        case "services":
                            #region v3下的Services

                            // A services node with no attributes is skipped, since there is no
                            // version to compare.
                            if (node.Attributes.Count <= 0) break;
                            string serviceVersion = XmlHelper.ReadXmlAttributeString(node, "version", true);
                            // Services are reloaded and persisted with their new version only when
                            // the version changed, keeping the cache and ServiceVersion in step.
                            if (serviceVersion != OwnerUser.ServiceVersion)
                            {
                                OwnerUser.LoadServicesNode(node);
                                // ServiceVersion is updated before the save callback runs, so the
                                // cached node is stamped with the new version.
                                OwnerUser.ServiceVersion = serviceVersion;
                                OwnerUser.ValueAddedService.LoadUserServiceXmlNode(node.SelectNodes("service"));
                                // The cache gets the version attribute and the owner's full
                                // service XML, matching what AsyncDoLogin loads at the next login.
                                OwnerUser.PersistentManager.SaveSubscribedServiceInfos(serviceNode =>
                                {
                                    XmlHelper.SetNodeAttribute(serviceNode, "version", OwnerUser.ServiceVersion);
                                    serviceNode.InnerXml = OwnerUser.ToServiceNodeXml();
                                });
                            }


                            #endregion
                            break;
                        default:
                            break;
                    }
                }
            }
        }


        /// <summary>
        /// The base class gets the owner's presence value directly, so it matches what
        /// ParsePersonalXmlNode set from "space".
        /// </summary>
        protected override ProposedData<int> FeikeVersion
        {
            get { return Owner.Presence.FeikeVersion; }
        }

        public bool BlogChanged
        {
            // Reports the base class's BlogOpened state under the provider's BlogChanged name.
            get { return this.BlogOpened; }
        }

        /// <summary>
        /// Handlers added here receive the result of each blog load through FireBlogGotEvent.
        /// </summary>
        private event EventHandler<UserBlogGotEventArgs> GettingBlogEventHandler;
        public void RegisterGettingBlogEventHandler(EventHandler<UserBlogGotEventArgs> eventHandler)
        {
            // The flag is set before the handler is added, marking the blog as active while
            // someone is listening.
            _blogActived = true;
            GettingBlogEventHandler += eventHandler;
        }

        public void UnregisterGettingBlogEventHandler(EventHandler<UserBlogGotEventArgs> eventHandler)
        {
            // The flag is cleared on every unregister call, and the handler is then removed.
            _blogActived = false;
            GettingBlogEventHandler -= eventHandler;
        }

        /// <summary>
        /// Returns false for anything but a UserBlog. A blog with no comments still fires the
        /// event, but with a message instead of an empty string.
        /// </summary>
        public bool GetBlogFinished(Blog.Blog blog)
        {
            // Any blog that is not a UserBlog, including null, gives false and no event is fired.
            UserBlog _userBlog = blog as UserBlog;
            if (_userBlog == null)
            {
                return false;
            }
            if (_userBlog.Commentaries.Count > 0)
            {
                FireBlogGotEvent(_userBlog, string.Empty);
            }
            else
            {
                FireBlogGotEvent(_userBlog, "当前无任何评论");
            }
            return true;
        }

        public void GetBlogFailed()
        {
            // The event carries a null blog here, so handlers must accept a null UserBlog
            // alongside the failure message.
            FireBlogGotEvent(null, "飞客载入失败");
        }

        void FireBlogGotEvent(UserBlog userBlog, string message)
        {
            // Raising the event goes through FuncDispatcher, with this object as sender.
            FuncDispatcher.OnEventHandler<UserBlogGotEventArgs>(this, GettingBlogEventHandler, new UserBlogGotEventArgs(userBlog, message));
        }

        public Blog.Blog ParseBlog(string blogString)
        {
            // Parsing of the blog string is left to BlogHelper; this provider adds no steps of its
            // own.
            return BlogHelper.ParseUserBlogFromXml(blogString);
        }

        public string UriBlog
        {
            get
            {
                // The configured address is a format string whose {0} is replaced by the user's
                // internal id.
                return string.Format(UriBlogConfig, Owner.InternalId);
            }
        }

        private string UriBlogConfig
        {
            get
            {
                // The format string comes from the system settings, so the blog address changes
                // with that configuration.
                return Owner.Configuration.SystemSetting.UriGetUserFeikeInfo;
            }
        }

        public string BlogCacheFileName
        {
            // The cache file name is the fixed text "0" for every user.
            get { return "0"; }
        }

        public string GetCacheBlogString(Blog.Blog blog)
        {
            // The direct cast throws InvalidCastException for any blog that is not a UserBlog.
            return BlogHelper.UserBlogToXmlString((UserBlog)blog);
        }


        public override bool BlogActived
        {
            get
            {
                // The getter returns true whatever the base flag holds.
                return true;
            }
            set
            {
                ;
            }
        }


        public bool NeedGetFromCache
        {
            // Returns false for every call.
            get { return false; }
        }
    }
}
