/*
 * Holds one contact's profile in the base class's keyed property store and keeps it in step with
 * the server. Attribute-by-attribute loaders fill contact-set values and user-set overrides from
 * XML nodes. AsyncSetContactInfo writes the pending proposed values as a SetContactInfoV4 request,
 * and its response handler reloads the returned user-set attributes and group membership. Setting
 * Name or Nickname empties the lazily built spell-code caches, so they are rebuilt on the next
 * read. Presence changes that include "feike" are re-raised here, so the blog members
 * (BlogChanged, GetBlogFinished, AsyncBlogVersion) see version changes that live on the owner's
 * presence.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using Zenmevio.Base;
using Zenmevio.Base.Sipc;
using Zenmevio.Client.Base;
using WelreTia.Blog;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Utils;
using Zenmevio.Common;
using Zenmevio.Common.PersonalInfo;
using Zenmevio.Utils;
using Zenmevio.Client;

namespace WelreTia
{
	/// <summary>
	/// Profile for one contact-list member, readable through typed properties and usable as a blog
	/// provider.
	/// </summary>
	public class ContactInfo : PersonalInfoBase, IBlogProvider
	{
		#region Flub
		/// <summary>
		/// The contact this profile belongs to; every Owner*, URI and presence lookup goes through
		/// it.
		/// </summary>
		private readonly Contact _owner;

		/// <summary>
		/// Subscribes to the owner's presence first, then computes DisplayName right away, so a new
		/// instance already has a name, falling back to text taken from the owner's URI when no
		/// name or nickname is loaded yet.
		/// </summary>
		public ContactInfo(Contact owner)
		{
			_owner = owner;
			_owner.Presence.PropertiesChanged += Presence_PropertiesChanged;
			UpdateDisplayName();
		}

		/// <summary>
		/// Forwards a presence change through this object's OnPropertiesChanged only when "feike"
		/// is among the changed names, because FeikeVersion and BlogChanged read the presence value
		/// rather than this store.
		/// </summary>
		private void Presence_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
		{
			if (e != null && e.ContainsAnyOfProperties(new string[] { "feike" }))
			{
				OnPropertiesChanged(e);
			}
		}

		/// <summary>
		/// 联系列表成员
		/// </summary>
		public Contact Owner { get { return _owner; } }

		/// <summary>
		/// The base class reads the URI and user from the owning contact rather than storing its
		/// own copies.
		/// </summary>
		protected override IicUri OwnerUri { get { return _owner.Uri; } }

		protected override User OwnerUser { get { return _owner.Owner; } }


		/// <summary>
		/// User-set version string, written by the response handlers and by CopyTo, separate from
		/// the base Version that LoadContactSetXmlNode writes.
		/// </summary>
		private string _userSetVersion = string.Empty;
		private string _mobileNoUserSet = string.Empty;

		public string MobileNoUserSet
		{
			get { return _mobileNoUserSet; }
			internal set { _mobileNoUserSet = value; }
		}

		/// <summary>
		/// Internal listeners get each change through FuncDispatcher before the base class's public
		/// notification runs.
		/// </summary>
		internal event EventHandler<PropertiesChangedEventArgs> InnerPropertiesChanged;

		/// <summary>
		/// Order matters to subscribers: InnerPropertiesChanged fires first, then
		/// base.OnPropertiesChanged.
		/// </summary>
		protected override void OnPropertiesChanged(PropertiesChangedEventArgs e)
		{
			FuncDispatcher.OnEventHandler(this, InnerPropertiesChanged, e);
			base.OnPropertiesChanged(e);
		}

		/// <summary>
		/// Lets outside code push a change notification through the same two-stage path used
		/// internally.
		/// </summary>
		public void InnerFirePropertiesChanged(PropertiesChangedEventArgs e)
		{
			OnPropertiesChanged(e);
		}
		#endregion

		#region 个人属性
		/// <summary>
		/// Lazily built spell-code caches for nickname, contact-set name and user-set name, in full
		/// and abbreviated form; an empty string means "not computed yet".
		/// </summary>
		private string _nicknamePYFull = string.Empty;
		private string _namePYFull = string.Empty;
		private string _nameUserSetPYFull = string.Empty;
		private string _nicknamePYAb = string.Empty;
		private string _namePYAb = string.Empty;
		private string _nameUserSetPYAb = string.Empty;

		/// <summary>
		/// The setter empties all four name-derived spell caches before storing, so the next read
		/// of NamePYFull and the others recomputes them from the new value instead of returning the
		/// old name's codes.
		/// </summary>
		public ContactInfoItem<string> Name
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("name"); }
			internal set
			{
				NamePYAb = string.Empty;
				NamePYFull = string.Empty;
				NameUserSetPYAb = string.Empty;
				NameUserSetPYFull = string.Empty;
				InnerSetPropertyValue("name", value);
			}
		}

		/// <summary>
		/// Same as Name: both nickname spell caches are emptied before the new value is stored.
		/// </summary>
		public ContactInfoItem<string> Nickname
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("nickname"); }
			internal set
			{
				NicknamePYFull = string.Empty;
				NicknamePYAb = string.Empty;
				InnerSetPropertyValue("nickname", value);
			}
		}

		public Gender Gender
		{
			get { return InnerGetPropertyValue<Gender>("gender"); }
			internal set { InnerSetPropertyValue("gender", value); }
		}

		/// <summary>
		/// When IsBirthdayValid converts to false, the getter returns a new item holding
		/// NullBirthDate and ignores any stored date; otherwise the stored item is returned, with
		/// the same NullBirthDate item passed as the fallback.
		/// </summary>
		public ContactInfoItem<DateTime> BirthDate
		{
			get { return IsBirthdayValid ? InnerGetPropertyValue("birth-date", new ContactInfoItem<DateTime>(NullBirthDate)) : new ContactInfoItem<DateTime>(NullBirthDate); }
			internal set { InnerSetPropertyValue("birth-date", value); }
		}

		public ContactInfoItem<bool> IsBirthdayValid
		{
			get { return InnerGetPropertyValue<ContactInfoItem<bool>>("birthday-valid"); }
			internal set { InnerSetPropertyValue("birthday-valid", value); }
		}

		/// <summary>
		/// Gives 0 for an invalid birthday, a null item, or a date not later than NullBirthDate;
		/// otherwise the age is computed from the birth date against User.ServerTime rather than
		/// the local clock.
		/// </summary>
		public int Age
		{
			get
			{
				if (IsBirthdayValid == false)
					return 0;

				ContactInfoItem<DateTime> info = BirthDate;
				if (info != null && info.Value > NullBirthDate)
					return ZenmevioHelper.BirthdayToAge(info.Value, User.ServerTime);
				else
					return 0;
			}
		}

		public ContactInfoItem<string> UserNationality
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("nation"); }
			internal set { InnerSetPropertyValue("nation", value); }
		}

		public ContactInfoItem<string> Province
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("province"); }
			internal set { InnerSetPropertyValue("province", value); }
		}

		public ContactInfoItem<int> City
		{
			get { return InnerGetPropertyValue<ContactInfoItem<int>>("city"); }
			internal set { InnerSetPropertyValue("city", value); }
		}
		/// <summary>
		/// Both branches pass a fallback that wraps an empty UserRegionInfo, for use when the key
		/// was never loaded.
		/// </summary>
		public ProposedData<UserRegionInfo> UserRegion
		{
			// For the SELMELIN carrier, the carrier region is shown instead of the user region. The
			// setter always writes the user region.
			get { return (Owner.Carrier == "SELMELIN" ? InnerGetPropertyValue<ProposedData<UserRegionInfo>>("carrier-region", new ProposedData<UserRegionInfo>(new UserRegionInfo(string.Empty))) : InnerGetPropertyValue<ProposedData<UserRegionInfo>>("user-region", new ProposedData<UserRegionInfo>(new UserRegionInfo(string.Empty)))); }
			internal set { InnerSetPropertyValue("user-region", value); }
		}

		public ProposedData<UserRegionInfo> CarrieUserRegion
		{
			get { return InnerGetPropertyValue<ProposedData<UserRegionInfo>>("carrier-region", new ProposedData<UserRegionInfo>(new UserRegionInfo(string.Empty))); }
			internal set { InnerSetPropertyValue("carrier-region", value); }
		}

		/// <summary>
		/// Like Horoscope below, this reports Unspecified whenever the birthday is flagged invalid,
		/// whatever value is stored.
		/// </summary>
		public LunarAnimal LunarAnimal
		{
			get { return IsBirthdayValid ? InnerGetPropertyValue<LunarAnimal>("lunar-animal") : LunarAnimal.Unspecified; }
			internal set { InnerSetPropertyValue("lunar-animal", value); }
		}

		public Horoscope Horoscope
		{
			get { return IsBirthdayValid ? InnerGetPropertyValue<Horoscope>("horoscope") : Horoscope.Unspecified; }
			internal set { InnerSetPropertyValue("horoscope", value); }
		}

		public ContactInfoItem<BloodType> BloodType
		{
			get { return InnerGetPropertyValue<ContactInfoItem<BloodType>>("blood-type"); }
			internal set { InnerSetPropertyValue("blood-type", value); }
		}

		public ContactInfoItem<string> HomePhone
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("home-phone"); }
			internal set { InnerSetPropertyValue("home-phone", value); }
		}

		public ContactInfoItem<string> WorkPhone
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("work-phone"); }
			internal set { InnerSetPropertyValue("work-phone", value); }
		}

		public ContactInfoItem<string> OtherPhone
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("other-phone"); }
			internal set { InnerSetPropertyValue("other-phone", value); }
		}

		public ContactInfoItem<string> PersonalEmail
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("personal-email"); }
			internal set { InnerSetPropertyValue("personal-email", value); }
		}

		public string UserSetVersion
		{
			get { return _userSetVersion; }
			internal set { _userSetVersion = value; }
		}

		public ContactInfoItem<string> WorkEmail
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("work-email"); }
			internal set { InnerSetPropertyValue("work-email", value); }
		}

		public ContactInfoItem<string> OtherEmail
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("other-email"); }
			internal set { InnerSetPropertyValue("other-email", value); }
		}

		/// <summary>
		/// Selector read by PrimaryEmailAddress: 1 means personal, 2 work, 3 other; any other value
		/// falls back to the first non-empty address.
		/// </summary>
		public ContactInfoItem<short> PrimaryEmail
		{
			get { return InnerGetPropertyValue<ContactInfoItem<short>>("primary-email"); }
			internal set { InnerSetPropertyValue("primary-email", value); }
		}

		public ContactInfoItem<string> MobileMailAlias
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("alias"); }
			internal set { InnerSetPropertyValue("alias", value); }
		}

		/// <summary>
		/// A mail alias, when present, takes priority over all stored addresses; only when it is
		/// empty does PrimaryEmail choose between personal, work and other email.
		/// </summary>
		public string PrimaryEmailAddress
		{
			get
			{
				string address = string.Empty;
				if (!String.IsNullOrEmpty(MobileMailAlias))
				{
					string pureEmailName = MobileMailAlias.ToString().Trim();
					// Only the part before '@' is kept and MobileMailInfo.Postfix is appended:
					// "abc" and "abc@x" both give "abc" plus the postfix. An alias starting with
					// '@' matches neither branch, so the result stays empty.
					int atPos = pureEmailName.IndexOf('@');
					if(atPos < 0)
					{
					address = pureEmailName + MobileMailInfo.Postfix;
					}
					else if (atPos > 0)
					{
						pureEmailName = pureEmailName.Substring(0, atPos);
						address = pureEmailName + MobileMailInfo.Postfix;
					}
				}
				else
				{
					// Explicit choices 1, 2 and 3 return that address even when it is empty.
					if (PrimaryEmail.Value == 1)
					{
						address = PersonalEmail.Value;
					}
					else if (PrimaryEmail.Value == 2)
					{
						address = WorkEmail.Value;
					}
					else if (PrimaryEmail.Value == 3)
					{
						address = OtherEmail.Value;
					}
					else
					{
						// With no valid choice: the personal address if non-empty, else the work
						// address if non-empty, else the other address, which may itself be empty.
						if (PersonalEmail.Value.Length != 0)
							address = PersonalEmail.Value;
						else if (WorkEmail.Value.Length != 0)
							address = WorkEmail.Value;
						else
							address = OtherEmail.Value;
					}
				}
				return address;

			}
		}

		public ContactInfoItem<string> Company
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("company"); }
			internal set { InnerSetPropertyValue("company", value); }
		}

		public ContactInfoItem<string> CompanyAddress
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("company-address"); }
			internal set { InnerSetPropertyValue("company-address", value); }
		}

		public ContactInfoItem<string> CompanyWebsite
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("company-website"); }
			internal set { InnerSetPropertyValue("company-website", value); }
		}

		public ContactInfoItem<string> JobTitle
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("job-title"); }
			internal set { InnerSetPropertyValue("job-title", value); }
		}

		public ProposedData<int> FeikeReadVersion
		{
			get { return InnerGetPropertyValue<ProposedData<int>>("feike-read-version"); }
			internal set { InnerSetPropertyValue("feike-read-version", value); }
		}
		/// <summary>
		/// Read live from the owner's presence, not from this profile's store, so it changes when
		/// "space" data updates the presence.
		/// </summary>
		protected override ProposedData<int> FeikeVersion
		{
			get { return Owner.Presence.FeikeVersion; }
		}
		/// <summary>
		/// Example: with the blog opened, a presence version of 5 and a read version of 3 gives
		/// true; equal versions, or a closed blog, give false.
		/// </summary>
		public bool BlogChanged
		{
			get
			{
				if (BlogOpened == false)
					return false;
				else
					return (int)FeikeVersion > (int)FeikeReadVersion;
			}
		}

		#endregion

		#region 飞客信息
		/// <summary>
		/// Sets the active flag that GetBlogFinished checks before syncing the read version, then
		/// subscribes the handler.
		/// </summary>
		public void RegisterGettingBlogEventHandler(EventHandler<FriendBlogGotEventArgs> eventHandler)
		{
			this._blogActived = true;
			GettingBlogEventHandler += eventHandler;
		}
		/// <summary>
		/// Clears the active flag on every call, then removes the handler.
		/// </summary>
		public void UnregisterGettingBlogEventHandler(EventHandler<FriendBlogGotEventArgs> eventHandler)
		{
			this._blogActived = false;
			GettingBlogEventHandler -= eventHandler;
		}
		private event EventHandler<FriendBlogGotEventArgs> GettingBlogEventHandler;

		private FriendBlog m_FriendBlog=null ;
		public FriendBlog FriendBlog
		{
			get { return m_FriendBlog ; }
		}
		/// <summary>
		/// Returns false only when the blog is not a FriendBlog. A failed fetch raises the event
		/// with an error message and keeps the previously cached blog; a good one replaces the
		/// cache and raises the event with an empty message. In both cases the read version is then
		/// synced while the blog is active.
		/// </summary>
		public bool GetBlogFinished(Blog.Blog blog)
		{ 
			FriendBlog friendBlog = blog as FriendBlog ;
			if (friendBlog == null)
				return false;
			string errMsg = "未能获取任何飞客信息";
			if (friendBlog.State == false )
			{
				FireBlogGotEvent(friendBlog, errMsg);
			}
			else
			{
				m_FriendBlog = friendBlog ;
				FireBlogGotEvent(friendBlog, String.Empty);
			}
			if (BlogActived)
			{
				AsyncBlogVersion();
			}

			return true;
		}
		/// <summary>
		/// Proposes the presence's current version as the read version; AsyncSetContactInfo then
		/// writes it as the "feike-read-version" attribute because that item now has a proposed
		/// value.
		/// </summary>
		public void AsyncBlogVersion()
		{
			if (BlogChanged)
			{
				FeikeReadVersion.ProposedValue = FeikeVersion.Value;
				AsyncSetContactInfo(new AsyncBizOperation());
			}
		}
		/// <summary>
		/// Handlers receive a null blog together with the failure text.
		/// </summary>
		public void GetBlogFailed()
		{
			FireBlogGotEvent(null, "飞客载入失败");				
		}
		private void FireBlogGotEvent(FriendBlog blog, string message)
		{
			FuncDispatcher.OnEventHandler(this, GettingBlogEventHandler, new FriendBlogGotEventArgs(blog, message));
		}
		public Blog.Blog ParseBlog(string blogString)
		{
			return BlogHelper.ParseFriendBlogFromXml(blogString);
		}
		/// <summary>
		/// The configured template is formatted with the owner's InternalId as argument {0}.
		/// </summary>
		public string UriBlog
		{
			get { return string.Format(UriBlogConfig, Owner.InternalId); }
		}
		private string UriBlogConfig
		{
			get { return OwnerUser.Configuration.SystemSetting.UriGetFriendFeikeInfo; }
		}
		public string BlogCacheFileName
		{
			get { return Owner.InternalId; }
		}
		/// <summary>
		/// The argument must be a FriendBlog; any other Blog type makes the cast throw
		/// InvalidCastException.
		/// </summary>
		public string GetCacheBlogString(Blog.Blog blog)
		{
			return BlogHelper.FriendBlogToXmlString((FriendBlog)blog);
		}
		/// <summary>
		/// Always true for contacts, so the cached blog file is always consulted.
		/// </summary>
		public bool NeedGetFromCache
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region 扩展属性
		public ContactInfoItem<int> Occupation
		{
			get { return InnerGetPropertyValue<ContactInfoItem<int>>("occupation"); }
			internal set { InnerSetPropertyValue("occupation", value); }
		}

		public ContactInfoItem<int> Interest
		{
			get { return InnerGetPropertyValue<ContactInfoItem<int>>("interest"); }
			internal set { InnerSetPropertyValue("interest", value); }
		}

		public ContactInfoItem<string> Notes
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("profile"); }
			internal set { InnerSetPropertyValue("profile", value); }
		}

		/// <summary>
		/// Lazy cache: computed from the contact-set nickname on the first read after a reset. An
		/// empty result is not cached, so it is recomputed on each read.
		/// </summary>
		internal string NicknamePYFull
		{
			get
			{
				if (_nicknamePYFull.Length == 0)
					_nicknamePYFull = SpellHelper.MakeSpellCode(Nickname.ContactSetData, SpellOptions.Full);
				return _nicknamePYFull; ;
			}
			private set { _nicknamePYFull = value; }
		}

		internal string NamePYFull
		{
			get
			{
				if (_namePYFull.Length == 0)
					_namePYFull = SpellHelper.MakeSpellCode(Name.ContactSetData, SpellOptions.Full); ;
				return _namePYFull;
			}
			private set { _namePYFull = value; }
		}

		/// <summary>
		/// Computed only when Name carries user-set data; otherwise it stays empty and the check
		/// repeats on each read.
		/// </summary>
		internal string NameUserSetPYFull
		{
			get
			{
				if (_nameUserSetPYFull.Length == 0 && Name.HasUserSetData == true)
					_nameUserSetPYFull = SpellHelper.MakeSpellCode(Name.UserSetData, SpellOptions.Full);
				return _nameUserSetPYFull;
			}
			private set { _nameUserSetPYFull = value; }
		}

		internal string NicknamePYAb
		{
			get
			{
				if (_nicknamePYAb.Length == 0)
					_nicknamePYAb = SpellHelper.MakeSpellCode(Nickname.ContactSetData, SpellOptions.Abbreviated);
				return _nicknamePYAb;
			}
			private set { _nicknamePYAb = value; }
		}

		internal string NamePYAb
		{
			get
			{
				if (_namePYAb.Length == 0)
					_namePYAb = SpellHelper.MakeSpellCode(Name.ContactSetData, SpellOptions.Abbreviated);
				return _namePYAb;
			}
			private set { _namePYAb = value; }
		}

		internal string NameUserSetPYAb
		{
			get
			{
				if (_nameUserSetPYAb.Length == 0 && Name.HasUserSetData == true)
					_nameUserSetPYAb = SpellHelper.MakeSpellCode(Name.UserSetData, SpellOptions.Abbreviated);
				return _nameUserSetPYAb;
			}
			private set { _nameUserSetPYAb = value; }
		}

		#endregion

		#region 多号码
		public ContactInfoItem<string> Mobile1
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("mobile-no1"); }
			internal set { InnerSetPropertyValue("mobile-no1", value); }
		}

		public ContactInfoItem<string> Mobile2
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("mobile-no2"); }
			internal set { InnerSetPropertyValue("mobile-no2", value); }
		}

		public ContactInfoItem<string> Mobile3
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("mobile-no3"); }
			internal set { InnerSetPropertyValue("mobile-no3", value); }
		}
		#endregion


		public ContactInfoItem<string> HomeAddress
		{
			get { return InnerGetPropertyValue<ContactInfoItem<string>>("home-address"); }
			internal set { InnerSetPropertyValue("home-address", value); }
		}

		/// <summary>
		/// Mobile-buddy contacts always report level 0, whatever was loaded.
		/// </summary>
		public int ScoreLevel
		{
			get
			{
				if (Owner.Type == ContactType.MobileBuddy)
				{
					return 0;
				}

				return InnerGetPropertyValue<int>("score-level");

			}
			internal set { InnerSetPropertyValue("score-level", value); }
		}

		public String DisplayName
		{
			get { return InnerGetPropertyValue<String>("DisplayName"); }
			internal set { InnerSetPropertyValue("DisplayName", value); }
		}

		public override Gender InnerGender
		{
			get { return Gender; }
		}

		/// <summary>
		/// True only when user-set data exists and its original value differs from defaultVal by
		/// object.Equals; for example, a user-set empty string checked against a default of ""
		/// gives false.
		/// </summary>
		public static bool HasPropertyUserSet<T>(ContactInfoItem<T> property, T defaultVal)
		{
			if (property.HasUserSetData == false)
				return false;

			return object.Equals(property.UserSetData.OriginalValue, defaultVal) == false;
		}

		#region 服务商提供的功能
		/// <summary>
		/// 服务商提供的功能. 其值为服务商的海豚帐户ID。若为-1，则表示未得到此属性值。
		/// </summary>
		public int Provision
		{
			// An unchanged value returns early, so it neither writes the store nor calls
			// Owner.Presence.UpdateValue; a new value is stored first and the presence is
			// refreshed afterwards.
			get { return InnerGetPropertyValue<int>("Provision", -1); }
			internal set
			{
				int old = this.Provision;
				if (old == value)
					return;

				this.InnerSetPropertyValue<int>("Provision", value);
				Owner.Presence.UpdateValue();
			}
		}
		#endregion

		/// <summary>
		/// 提交Owner.Presence中的属性改变以及本类中的属性改变
		/// </summary>
		/// <param name="op"></param>
		internal override void CommitProposedProperties(AsyncBizOperation op)
		{
			// Commits without any group change; the group arguments stay null.
			AsyncSetContactInfo(op);
		}

		#region 修改个人信息
		/// <summary>
		/// Handles the reply to a profile update. Every non-OK status raises the same
		/// UpdateProfileFailed error on the UI thread. An OK reply must hold contacts with either
		/// buddies/buddy or mobile-buddies/mobile-buddy, for this owner's URI, with a non-empty
		/// version, before the user-set attributes are applied.
		/// </summary>
		private void reqCommitChanges_FinalResponseReceived(object sender, SipResponseReceivedEventArgs e)
		{
			SipResponse response = e.Response;
			if (response == null)
				return;

			if (!response.IsOK)
			{
				LogHelper.LogReceivedSipMessage(response);

				switch (response.Message.StatusCode)
				{
					case 400: // Bad Request
						OwnerUser.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.ContactProfile.UpdateProfileFailed));
						return;
					case 404: // Not Found
						OwnerUser.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.ContactProfile.UpdateProfileFailed));
						return;
					case 500: // Internal Server Error
						OwnerUser.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.ContactProfile.UpdateProfileFailed));
						return;
					default:
						OwnerUser.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.ContactProfile.UpdateProfileFailed));
						return;
				}
			}

			XmlDocument doc = new XmlDocument();
			// With no resolver, loading the body does not fetch external resources it refers to.
			doc.XmlResolver = null;
			doc.LoadXml(response.Message.Body);
			// The path is relative to the root element, so the body must have the form root >
			// contacts; an empty or malformed body makes LoadXml throw out of this handler.
			XmlNode contactsNode = doc.DocumentElement.SelectSingleNode("contacts");
			if (contactsNode == null)
			{
				LogHelper.LogReceivedSipMessage(response);
				OwnerUser.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.ContactProfile.UpdateProfileFailed));
				return;
			}

			XmlNode contactNode = null;
			// buddies is tried first; mobile-buddies is checked only when no buddies element
			// exists.
			XmlNode buddiesNode = contactsNode.SelectSingleNode("buddies");
			if (buddiesNode != null)
			{
				contactNode = buddiesNode.SelectSingleNode("buddy");
			}
			else
			{
				XmlNode mobileBuddiesNode = contactsNode.SelectSingleNode("mobile-buddies");
				if (mobileBuddiesNode != null)
				{
					contactNode = mobileBuddiesNode.SelectSingleNode("mobile-buddy");
				}
			}
			if (contactNode == null)
			{
				LogHelper.LogReceivedSipMessage(response);
				OwnerUser.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.ContactProfile.UpdateProfileFailed));
				return;
			}

			string uri = XmlHelper.ReadXmlAttributeString(contactNode, "uri");
			// A non-zero comparison means the reply describes a different contact, so nothing is
			// applied.
			if (OwnerUri.CompareTo(uri) != 0)
			{
				LogHelper.LogReceivedSipMessage(response);
				OwnerUser.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.ContactProfile.UpdateProfileFailed));
				return;
			}
			string userSetVersion = XmlHelper.ReadXmlAttributeString(contactNode, "version");
			if (userSetVersion.Length <= 0)
			{
				LogHelper.LogReceivedSipMessage(response);
				OwnerUser.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.ContactProfile.UpdateProfileFailed));
				return;
			}

			// Attributes are applied before the version is stored and the contact list is saved,
			// so the saved file holds the new values together with their version.
			LoadUserSetXmlNode(contactNode);

			this.UserSetVersion = userSetVersion;
			OwnerUser.ContactList.SaveContactListXml();
		}
		#endregion

		internal void AsyncSetContactInfo(AsyncBizOperation op)
		{
			AsyncSetContactInfo(op, null, null, null);
		}

		/// <summary>
		/// Sends one request carrying every pending proposed value. Group ids and type describe an
		/// add, move or delete of group membership. The lock serializes request building per
		/// instance. The early return below skips sending when nothing is pending and no group
		/// operation is given; a non-null type always sends.
		/// </summary>
		internal void AsyncSetContactInfo(AsyncBizOperation op, int? sourceGroupId, int? targetGroupId, ContactGroup.SetBuddyListsType? type)
		{
			lock (this)
			{
				//本地属性没有改变的话，在这里检查一下
				if (HasProposedProperty() == false
					&& _owner.OnlineNotify.HasProposedValue == false
					&& Owner.HasCustimizedPermissions == false
					&& type == null)  //如果有提交的永久属性或个性化权限才设置本地信息
					return;

				// Creates the request and tags it with the SetContactInfoV4 event header.
				SipRequest reqSetContact = OwnerUser.CreateSipRequest("S");
				reqSetContact.Message.AddHeader(new SipcEventHeader("SetContactInfoV4"));
				// The target group id travels in Int1 of the operation's ContextForBiz; the
				// response handler reads it back from Request.Context to report the move target.
				ParamForBiz p = new ParamForBiz();
				p.Int1 = targetGroupId;
				op.ContextForBiz = p;
				reqSetContact.Context = op;
				StringWriter sw = new StringWriter();
				XmlHelper.CreateXmlWriterForSipRequest(sw, null, (writer, context) =>
					{
						writer.WriteStartElement("contacts");
						writer.WriteStartElement("contact");
						writer.WriteAttributeString("user-id", _owner.InternalId);

						// Each attribute below is written only when it has a pending value, so the
						// server receives just the changed fields; the local name comes from the
						// user-set part of Name.
						if (Name.HasProposedValue)
						{
							writer.WriteAttributeString("local-name", Name.UserSetData.ProposedValue);
						}

						if (Owner.OnlineNotify.HasProposedValue)
						{
							writer.WriteAttributeString("online-notify", _owner.OnlineNotify.ProposedValue ? "1" : "0");
						}
						if (FeikeReadVersion.HasProposedValue)
						{
							writer.WriteAttributeString("feike-read-version", FeikeReadVersion.ProposedValue.ToString());
						}

						string permissionValues = Owner.Permissions.GetProposedValues();
						if (string.IsNullOrEmpty(permissionValues) == false)
							writer.WriteAttributeString("permission", permissionValues);

						// Builds the full new group list from BelongToGroups. Example with groups
						// {1,2,3}: Add 4 gives "1;2;3;4"; Move from 2 to 3 gives "1;3"; Delete 2
						// gives "1;3;".
						if (sourceGroupId.HasValue || targetGroupId.HasValue)
						{
							string buddyLists = string.Empty;
							foreach (int gid in Owner.BelongToGroups)
							{
								// For Add, the target is skipped in the loop because it is
								// appended once at the end; a null target never equals gid.
								if (type == ContactGroup.SetBuddyListsType.Add && targetGroupId == gid)
									continue;
								// Move drops both the source and the target, and the target is
								// re-added once below; Delete drops only the source.
								if (((type == ContactGroup.SetBuddyListsType.Move ) &&
									(targetGroupId == gid || (gid == sourceGroupId)))||
								(( type == ContactGroup.SetBuddyListsType.Delete) && (gid == sourceGroupId)))  
									continue;

								buddyLists += gid + ";";
							}
							// The target id is appended without a trailing ';', unlike the ids
							// from the loop.
							if (targetGroupId.HasValue)
							{
								buddyLists += targetGroupId.ToString();
							}
							// An empty list, such as deleting a contact's only group, leaves out
							// the buddy-lists attribute altogether.
							if (string.IsNullOrEmpty(buddyLists) == false)
								writer.WriteAttributeString("buddy-lists", buddyLists);
						}
						writer.WriteEndElement();
						writer.WriteEndElement();
					});
				reqSetContact.Message.Body = sw.ToString();
				sw.Close();
				// The handler and the error/timeout handling are attached before sending, so they
				// are in place when the final response arrives.
				reqSetContact.FinalResponseReceived += finalResponseReceived_AsyncSetContactInfo;
				ErrorHelper.HandleSendRequestErrorAndTimeout(reqSetContact);
				OwnerUser.SendSipMessage(reqSetContact);
			}
		}

		/// <summary>
		/// Handles the reply to AsyncSetContactInfo. Any exception, including XML parsing errors
		/// and failed group-id conversion, is logged and stops processing. Non-OK statuses are only
		/// logged, with a numeric code per status, and not raised to the UI.
		/// </summary>
		private void finalResponseReceived_AsyncSetContactInfo(object sender, SipResponseReceivedEventArgs e)
		{
			try
			{
				SipResponse response = e.Response;
				if (response == null)
					return;

				if (!response.IsOK)
				{
					LogHelper.LogReceivedSipMessage(response);

					switch (response.Message.StatusCode)
					{
						case 400: // Bad Request
							LogHelper.LogZenmevioError(new ZenmevioErrorEventArgs(StringTable.ContactProfile.UpdateProfileFailed, 152));
							return;
						case 404: // Not Found
							LogHelper.LogZenmevioError(new ZenmevioErrorEventArgs(StringTable.ContactProfile.UpdateProfileFailed, 157));
							return;
						case 500: // Internal Server Error
							LogHelper.LogZenmevioError(new ZenmevioErrorEventArgs(StringTable.ContactProfile.UpdateProfileFailed, 153));
							return;
						default:
							LogHelper.LogZenmevioError(new ZenmevioErrorEventArgs(StringTable.ContactProfile.UpdateProfileFailed, 10));
							return;
					}
				}

				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.LoadXml(response.Message.Body);
				XmlNode contactsNode = doc.DocumentElement.SelectSingleNode("contacts");
				if (contactsNode == null)
				{
					LogHelper.LogReceivedSipMessage(response);
					LogHelper.LogZenmevioError(new ZenmevioErrorEventArgs(StringTable.ContactProfile.UpdateProfileFailed));
					return;
				}
				// This reply needs a non-empty contact-list-version on contacts, which later
				// becomes UserSetVersion; the contact element itself is read directly under
				// contacts.
				string contactListVersion = XmlHelper.ReadXmlAttributeString(contactsNode, "contact-list-version");
				if (contactListVersion.Length <= 0)
				{
					LogHelper.LogReceivedSipMessage(response);
					LogHelper.LogZenmevioError(new ZenmevioErrorEventArgs(StringTable.ContactProfile.UpdateProfileFailed));
					return;
				}
				XmlNode contactNode = contactsNode.SelectSingleNode("contact");
				if (contactNode == null)
				{
					LogHelper.LogReceivedSipMessage(response);
					LogHelper.LogZenmevioError(new ZenmevioErrorEventArgs(StringTable.ContactProfile.UpdateProfileFailed));
					return;
				}
				LoadUserSetXmlNode(contactNode);

				// The permission attribute is handled only when present: present but empty clears
				// the customized permissions, and a non-empty value is applied through the
				// permission manager.
				if (contactNode.Attributes["permission"] != null)
				{
					string permissionValues = XmlHelper.ReadXmlAttributeString(contactNode, "permission");
					if (string.IsNullOrEmpty(permissionValues))
						Owner.ClearCustimizedPermissions();
					else
						Owner.SetUpdatePermissionValues(permissionValues, OwnerUser.PermissionManager);
				}

				string buddyLists = XmlHelper.ReadXmlAttributeString(contactNode, "buddy-lists");
				ParamForBiz op = (e.Response.Request.Context as AsyncBizOperation).ContextForBiz as ParamForBiz;
				if (!String.IsNullOrEmpty(buddyLists) && op !=null )
				{
					// Group membership is rebuilt only when the reply has a buddy list and the
					// request context carried a ParamForBiz. The owner is first removed from every
					// group in BelongToGroups, then added to each listed group; ids missing from
					// Groups are skipped.
					int? target = op.Int1;
					//本地存储一份分组信息
					for (int i = Owner.BelongToGroups.Count - 1; i >= 0; i--)
					{
						int groupId = Owner.BelongToGroups[i];
						ContactGroup group = OwnerUser.ContactList.Groups[groupId] as ContactGroup;
						if (group != null)
							group.Contacts.Remove(Owner);
					}
					// Blank pieces, such as the one after a trailing ';', are skipped; a
					// non-numeric id makes Convert.ToInt32 throw, which the outer catch logs.
					foreach (string groupId in buddyLists.Split(';'))
					{
						if (groupId.Trim().Length == 0)
							continue;
						int gid = Convert.ToInt32(groupId.Trim());
						ContactGroup group = OwnerUser.ContactList.Groups[gid] as ContactGroup;
						if (group != null)
							group.Contacts.Add(Owner);
					}
					ContactChangedEventArgs args = new ContactChangedEventArgs(Owner, ContactEventType.BelongGroupChanged);
					args.TargetGroupId = target;
					OwnerUser.ContactList.InnerOnContactChanged(args);
				}
				// The contact-list version from contacts is stored, not a per-contact version, and
				// the list is saved even when group membership was not touched.
				this.UserSetVersion = contactListVersion;
				OwnerUser.ContactList.SaveContactListXml();
			}
			catch (Exception ex)
			{
				LogHelper.LogException(ex);
			}
		}

		/// <summary>
		/// Handles the reply to a user-set info fetch. Errors are raised on the UI thread together
		/// with the request's operation. Missing contact and URI mismatch use the
		/// UpdateProfileFailed message; the other failures use GetUserSetContactInfoFailed.
		/// </summary>
		internal void finalResponseReceived_GetLocalContactInfo(object sender, SipResponseReceivedEventArgs e)
		{
			SipResponse response = e.Response;
			AsyncBizOperation op = (AsyncBizOperation)e.Response.Request.Context;
			if (response == null)
				return;

			if (!response.IsOK)
			{
				LogHelper.LogReceivedSipMessage(response);

				switch (response.Message.StatusCode)
				{
					case 400: // Bad Request
						OwnerUser.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.ContactProfile.GetUserSetContactInfoFailed), op);
						return;
					case 404: // Not Found
						OwnerUser.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.ContactProfile.GetUserSetContactInfoFailed), op);
						return;
					case 500: // Internal Server Error
						OwnerUser.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.ContactProfile.GetUserSetContactInfoFailed), op);
						return;
					default:
						OwnerUser.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.ContactProfile.GetUserSetContactInfoFailed), op);
						return;
				}
			}


			// Unlike the update handlers, the version is checked here before the URI.
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.LoadXml(response.Message.Body);
			XmlNode contactsNode = doc.DocumentElement.SelectSingleNode("contacts");
			if (contactsNode == null)
			{
				LogHelper.LogReceivedSipMessage(response);
				OwnerUser.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.ContactProfile.GetUserSetContactInfoFailed), op);
				return;
			}
			XmlNode contactNode = contactsNode.SelectSingleNode("contact");
			if (contactNode == null)
			{
				LogHelper.LogReceivedSipMessage(response);
				OwnerUser.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.ContactProfile.UpdateProfileFailed), op);
				return;
			}
			string userSetVersion = XmlHelper.ReadXmlAttributeString(contactNode, "version");
			if (userSetVersion.Length <= 0)
			{
				LogHelper.LogReceivedSipMessage(response);
				OwnerUser.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.ContactProfile.GetUserSetContactInfoFailed), op);
				return;
			}


			string uri = XmlHelper.ReadXmlAttributeString(contactNode, "uri");
			if (OwnerUri.CompareTo(uri) != 0)
			{
				LogHelper.LogReceivedSipMessage(response);
				OwnerUser.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(StringTable.ContactProfile.UpdateProfileFailed), op);
				return;
			}

			LoadUserSetXmlNode(contactNode);

			this.UserSetVersion = userSetVersion;
			OwnerUser.ContactList.SaveContactListXml();
		}

		#region 客户端间传送信息
		/// <summary>
		/// Applies contact-set attributes from a node, all inside a Suspender scope on this object.
		/// requestedProperties lists the properties the node answers for: these are reset first, so
		/// any that the node leaves out end up empty instead of keeping stale values.
		/// </summary>
		internal void LoadContactSetXmlNode(XmlNode personalNode, DownloadPortraitPriority priority, string requestedProperties)
		{
			#region Preparation
			if (personalNode == null)
				return;

			using (new Suspender(this))
			{
				// "all" resets a fixed set of fields, including the mobile mail alias and, for
				// SID-only owners, the mobile number; any other value resets only the fields it
				// names.
				if (!String.IsNullOrEmpty(requestedProperties))
				{
					if (requestedProperties == "all")
					{
						if (OwnerUri.Belongs(IicUriType.SidOnly))
							MobileNo = String.Empty;

						Name = Name.CloneWithContactSetValue(string.Empty);
						BirthDate = BirthDate.CloneWithContactSetValue(NullBirthDate);
						IsBirthdayValid = IsBirthdayValid.CloneWithContactSetValue(false);
						WorkEmail = WorkEmail.CloneWithContactSetValue(string.Empty);
						PersonalEmail = PersonalEmail.CloneWithContactSetValue(string.Empty);
						OtherEmail = OtherEmail.CloneWithContactSetValue(string.Empty);
						PrimaryEmail = PrimaryEmail.CloneWithContactSetValue(0);
						HomePhone = HomePhone.CloneWithContactSetValue(string.Empty);
						WorkPhone = WorkPhone.CloneWithContactSetValue(string.Empty);
						OtherPhone = OtherPhone.CloneWithContactSetValue(string.Empty);
						Company = Company.CloneWithContactSetValue(string.Empty);
						CompanyWebsite = CompanyWebsite.CloneWithContactSetValue(string.Empty);
						JobTitle = JobTitle.CloneWithContactSetValue(string.Empty);

						MobileMailAlias = MobileMailAlias.CloneWithContactSetValue(string.Empty);
					}
					else
					{
						// Wrapping in ';' makes matches exact: "name;job-title" becomes
						// ";name;job-title;", and ";name;" then cannot match ";nickname;".
						if (!requestedProperties.StartsWith(";"))
							requestedProperties = ";" + requestedProperties;
						if (!requestedProperties.EndsWith(";"))
							requestedProperties += ";";

						if (requestedProperties.Contains(";name;"))
							Name = Name.CloneWithContactSetValue(string.Empty);
						if (requestedProperties.Contains(";birth-date;"))
							BirthDate = BirthDate.CloneWithContactSetValue(NullBirthDate);
						if (requestedProperties.Contains(";birthday-valid;"))
							IsBirthdayValid = IsBirthdayValid.CloneWithContactSetValue(false);
						if (requestedProperties.Contains(";work-email;"))
							WorkEmail = WorkEmail.CloneWithContactSetValue(string.Empty);
						if (requestedProperties.Contains(";personal-email;"))
							PersonalEmail = PersonalEmail.CloneWithContactSetValue(string.Empty);
						if (requestedProperties.Contains(";other-email;"))
							OtherEmail = OtherEmail.CloneWithContactSetValue(string.Empty);
						if (requestedProperties.Contains(";primary-email;"))
							PrimaryEmail = PrimaryEmail.CloneWithContactSetValue(0);
						if (requestedProperties.Contains(";home-phone;"))
							HomePhone = HomePhone.CloneWithContactSetValue(string.Empty);
						if (requestedProperties.Contains(";work-phone;"))
							WorkPhone = WorkPhone.CloneWithContactSetValue(string.Empty);
						if (requestedProperties.Contains(";other-phone;"))
							OtherPhone = OtherPhone.CloneWithContactSetValue(string.Empty);
						if (requestedProperties.Contains(";company;"))
							Company = Company.CloneWithContactSetValue(string.Empty);
						if (requestedProperties.Contains(";company-website;"))
							CompanyWebsite = CompanyWebsite.CloneWithContactSetValue(string.Empty);
						if (requestedProperties.Contains(";job-title;"))
							JobTitle = JobTitle.CloneWithContactSetValue(string.Empty);
						// InternalId is cleared because the user-id case below writes it only when
						// it is empty.
						if (requestedProperties.Contains(";user-id;"))
							Owner.InternalId = String.Empty;
					}
				}
				#endregion

				string mobileNoString = string.Empty;
				string name = String.Empty;
				DateTime birthDate = NullBirthDate;
				short eMailChoice = 0;
				int value = 0;

				// Attributes not listed below are ignored. Int fields whose value fails to parse
				// keep their previous value.
				foreach (XmlAttribute attribute in personalNode.Attributes)
				{
					#region 具体赋值

					switch (attribute.Name)
					{
						// Both "provisioning" and "basic-service-status" write Provision; when
						// both appear, the later attribute wins.
						case "score-level":
							if (!int.TryParse(attribute.Value, out value))
								continue;
							ScoreLevel = value;
							continue;
						case "provisioning":
							if (!int.TryParse(attribute.Value, out value))
								continue;
							Provision = value;
							continue;
						// The guest nickname is stored exactly as sent; any other nickname has
						// CR/LF replaced by spaces. DisplayName is recomputed right away, and the
						// same is done for "name".
						case "nickname":
							if (StringTable.PersonalInfo.NicknameGuest.Equals(attribute.Value))
							{
								Nickname = Nickname.CloneWithContactSetValue(StringTable.PersonalInfo.NicknameGuest);
							}
							else
							{
								Nickname = Nickname.CloneWithContactSetValue(StringHelper.ReplaceCrLfToSpace(attribute.Value));
							}
							UpdateDisplayName();
							continue;
						case "name":
							if (StringTable.PersonalInfo.NicknameGuest.Equals(attribute.Value))
							{
								name = StringTable.PersonalInfo.NicknameGuest;
							}
							else
							{
								name = attribute.Value;
							}
							Name = Name.CloneWithContactSetValue(name);
							UpdateDisplayName();
							continue;
						// An empty number for an owner whose URI is mobile-only falls back to the
						// number carried in the URI.
						case "mobile-no":
							mobileNoString = attribute.Value;
							if (string.IsNullOrEmpty(mobileNoString) && OwnerUri.Belongs(IicUriType.OnlyMobilePhone))
								MobileNo = OwnerUri.MobileNo;
							else
								MobileNo = mobileNoString;
							continue;
						case "impresa":
							Owner.Presence.MoodPhrase = StringHelper.ReplaceCrLfToSpace(attribute.Value);
							continue;
						// Each new CRC starts a portrait download at the caller's priority.
						case "portrait-crc":
							PortraitCrc = attribute.Value;
							OwnerUser.PortraitDownloader.AsyncGetPortrait(this, priority);
							continue;
						case "gender":
							Gender = EnumHelper.IntStrToEnum<Gender>(attribute.Value);
							continue;
						// On a parse failure, DateTime.TryParse sets the out value to
						// DateTime.MinValue, and that value is stored.
						case "birth-date":
							try
							{
								DateTime.TryParse(attribute.Value, out birthDate);
								BirthDate = BirthDate.CloneWithContactSetValue(birthDate);
							}
							catch (Exception ex)
							{
							}
							continue;
						case "birthday-valid":
							IsBirthdayValid = IsBirthdayValid.CloneWithContactSetValue(attribute.Value == "1");
							continue;
						case "nation":
							UserNationality = UserNationality.CloneWithContactSetValue(attribute.Value);
							continue;
						case "province":
							Province = Province.CloneWithContactSetValue(attribute.Value);
							continue;
						// A leading "00" is rewritten to "-9" before parsing, and the XML
						// attribute itself is changed: "00123" becomes "-9123", stored as -9123.
						case "city":
							if (attribute.Value.StartsWith("00"))
							{
								attribute.Value = "-9" + attribute.Value.Substring(2);
							}
							if (!int.TryParse(attribute.Value, out value))
								continue;
							City = City.CloneWithContactSetValue(value);
							continue;
						// Regions are replaced with a new ProposedData instead of cloning the
						// existing item.
						case "user-region":
							UserRegion = new ProposedData<UserRegionInfo>(new UserRegionInfo(attribute.Value));
							continue;
						case "carrier-region":
							CarrieUserRegion = new ProposedData<UserRegionInfo>(new UserRegionInfo(attribute.Value));
							continue;

						case "profile":
							Notes = Notes.CloneWithContactSetValue(attribute.Value);
							continue;
						case "lunar-animal":
							LunarAnimal = EnumHelper.IntStrToEnum<LunarAnimal>(attribute.Value);
							continue;
						case "horoscope":
							Horoscope = EnumHelper.IntStrToEnum<Horoscope>(attribute.Value);
							continue;
						case "blood-type":
							BloodType = BloodType.CloneWithContactSetValue(EnumHelper.IntStrToEnum<global::Zenmevio.Common.BloodType>(attribute.Value));
							continue;
						case "occupation":
							if (!int.TryParse(attribute.Value, out value))
								continue;
							Occupation = Occupation.CloneWithContactSetValue(value);
							continue;
						case "home-phone":
							HomePhone = HomePhone.CloneWithContactSetValue(attribute.Value);
							continue;
						case "work-phone":
							WorkPhone = WorkPhone.CloneWithContactSetValue(attribute.Value);
							continue;
						case "other-phone":
							OtherPhone = OtherPhone.CloneWithContactSetValue(attribute.Value);
							continue;
						case "work-email":
							WorkEmail = WorkEmail.CloneWithContactSetValue(attribute.Value);
							continue;
						case "personal-email":
							PersonalEmail = PersonalEmail.CloneWithContactSetValue(attribute.Value);
							continue;
						case "other-email":
							OtherEmail = OtherEmail.CloneWithContactSetValue(attribute.Value);
							continue;
						// A failed parse leaves eMailChoice at 0, which PrimaryEmailAddress treats
						// as "first non-empty address".
						case "primary-email":
							short.TryParse(attribute.Value, out eMailChoice);
							PrimaryEmail = PrimaryEmail.CloneWithContactSetValue(eMailChoice);
							continue;
						case "company":
							Company = Company.CloneWithContactSetValue(attribute.Value);
							continue;
						case "company-website":
							CompanyWebsite = CompanyWebsite.CloneWithContactSetValue(attribute.Value);
							continue;
						case "job-title":
							JobTitle = JobTitle.CloneWithContactSetValue(attribute.Value);
							continue;
						// An existing InternalId is kept; only an empty one, for example one
						// cleared through requestedProperties, is filled in.
						case "user-id":
							if (!String.IsNullOrEmpty(Owner.InternalId))
								continue;
							Owner.InternalId = attribute.Value;
							continue;
						case "register-email":
							Owner.RegisterEmail = attribute.Value;
							continue;
						case "carrier":  // 运营商
							Owner.Carrier = attribute.Value;
							continue;
						case "carrier-status":  // 运营商状态
							Owner.CarrierStatus = EnumHelper.IntStrToEnum<CarrierStatus>(attribute.Value);
							continue;
						case "services":
							Owner.ValueAddedService.LoadServiceString(attribute.Value);
							continue;
						// The value goes onto the presence, whose "feike" change notification is
						// then forwarded by Presence_PropertiesChanged.
						case "space": // feike记录
							if (!int.TryParse(attribute.Value, out value))
								continue;
							Owner.Presence.FeikeVersion = new ProposedData<int>(value);
							continue;
						case "show":
							{
								ContactPresence presence = Owner.Presence;
								presence.Show = new ProposedData<bool>((attribute.Value.Trim() == "1"));
								continue;
							}
						case "basic-service-status": // 基础信息状态
							if (!int.TryParse(attribute.Value, out value))
								continue;
							Provision = value;
							continue;
						case "sms-online-status":
							{
								if (attribute == null)
									continue;
								TimeSpan timeSpan;
								if (!TimeSpan.TryParse(attribute.Value, out timeSpan))
									continue; ;
								Owner.Presence.SmsStatus = new ProposedData<TimeSpan>(timeSpan);
								continue;
							}
						case "email-binding-alias":
							MobileMailAlias = MobileMailAlias.CloneWithContactSetValue(attribute.Value);
							continue;
						// The display name is refreshed only when the nickname is empty, because
						// only then can it come from the name or the owner's URI.
						case "sid":
							OwnerUser.ContactList.UpdateSid(Owner, attribute.Value);

							if (string.IsNullOrEmpty((string)Nickname))
								UpdateDisplayName();
							continue;
					}
					#endregion 赋值结束
				}

				// Read after the loop, so the version is set only once all attributes have been
				// applied.
				Version = XmlHelper.ReadXmlAttributeString(personalNode, "version");
			}
		}
		#endregion

		#region 服务器端传送信息
		/// <summary>
		/// Only score-level is read; a missing or non-integer value leaves ScoreLevel unchanged.
		/// </summary>
		internal void LoadContactSetXmlNode_Extended(XmlNode extendedNode)
		{
			if (extendedNode == null)
				return;

			using (new Suspender(this))
			{
				int? v = XmlHelper.ReadXmlAttributeInt32(extendedNode, "score-level");
				if (v != null)
				{
					ScoreLevel = v.Value;
				}
			}
		}

		/// <summary>
		/// Priority: a non-blank user-set name, then a non-blank nickname, then a non-blank
		/// Name.Value, then text from the URI. Blankness is tested on the trimmed text, but the
		/// untrimmed value is stored.
		/// </summary>
		internal void UpdateDisplayName()
		{
			if (Name.HasUserSetData && String.IsNullOrEmpty(Name.UserSetData.OriginalValue.Trim()) == false)
				DisplayName = Name.UserSetData.OriginalValue;
			else if (Nickname.Value.Trim().Length != 0)
				DisplayName = Nickname.Value;
			else if (Name.Value.Trim().Length != 0)
				DisplayName = Name.Value;
			else
				DisplayName = GetDisplayNameFromUri(Owner.Uri);
		}

		/// <summary>
		/// SID-only URIs show the SID. URIs with any OnlyMobilePhone bit show the mobile number.
		/// Everything else shows the full URI string.
		/// </summary>
		private static String GetDisplayNameFromUri(IicUri uri)
		{
			String displayName;
			if (uri.Belongs(IicUriType.SidOnly))
				displayName = uri.Sid.ToString();
			else if ((uri.Type & IicUriType.OnlyMobilePhone) != 0)
				displayName = uri.MobileNo;
			else
				displayName = uri.ToString();
			return displayName;
		}

		/// <summary>
		/// Applies only local-name, online-notify and mobile-no-userset, with values trimmed
		/// (online-notify compares the raw value to "1"). An empty local name removes the user-set
		/// name. DisplayName is recomputed once, at the end.
		/// </summary>
		internal void LoadUserSetXmlNode_Need(XmlNode node)
		{
			if (node == null)
				return;

			using (new Suspender(this))
			{
				foreach (XmlAttribute attribute in node.Attributes)
				{
					string value = attribute.Value.Trim();
					switch (attribute.Name)
					{
						case "local-name":
							if (value.Length <= 0)
								Name = Name.CloneWithNoUserSetValue();
							else
								Name = Name.CloneWithUserSetValue(value, string.Empty);
							continue;
						case "online-notify":
							Owner.OnlineNotify = new ProposedData<bool>((attribute.Value == "1"));
							continue;
						case "mobile-no-userset":
							MobileNoUserSet = value;
							continue;
					}
				}

				this.UpdateDisplayName();
			}
		}

		/// <summary>
		/// Applies user-set overrides. For date, validity, blood type, occupation, primary email
		/// and local name, an empty value removes the override. String fields always go through
		/// CloneWithUserSetValue with an empty-string second argument. Dates or numbers that fail
		/// to parse keep the previous override.
		/// </summary>
		internal void LoadUserSetXmlNode(XmlNode node)
		{
			if (node == null)
				return;

			using (new Suspender(this))
			{
				int value = 0;
				foreach (XmlAttribute attribute in node.Attributes)
				{
					string attributeValue = attribute.Value.Trim();
					switch (attribute.Name)
					{
						case "local-name":
							if (attributeValue.Length <= 0)
								Name = Name.CloneWithNoUserSetValue();
							else
								Name = Name.CloneWithUserSetValue(attributeValue, string.Empty);
							continue;
						case "online-notify":
							Owner.OnlineNotify = new ProposedData<bool>((attribute.Value == "1"));
							continue;
						// Trimmed text that does not parse as a date skips the assignment, so the
						// old user-set date stays.
						case "birth-date":
							if (attributeValue.Length > 0)
							{
								try
								{
									DateTime birthDate;
									if (DateTime.TryParse(attributeValue, out birthDate))
										BirthDate = BirthDate.CloneWithUserSetValue(birthDate);
								}
								catch (Exception ex)
								{
								}
							}
							else
							{
								BirthDate = BirthDate.CloneWithNoUserSetValue();
							}
							continue;
						case "birthday-valid":
							if (string.IsNullOrEmpty(attributeValue))
								IsBirthdayValid = IsBirthdayValid.CloneWithNoUserSetValue();
							else
								IsBirthdayValid = IsBirthdayValid.CloneWithUserSetValue(attributeValue == "1");

							continue;
						// These string overrides are set even when the trimmed value is empty.
						case "nation":
							UserNationality = UserNationality.CloneWithUserSetValue(attributeValue, string.Empty);
							continue;
						case "profile":
							Notes = Notes.CloneWithUserSetValue(attributeValue, string.Empty);
							continue;
						case "blood-type":
							if (attributeValue.Length > 0)
							{
								BloodType = BloodType.CloneWithUserSetValue(EnumHelper.IntStrToEnum<BloodType>(attributeValue));
							}
							else
							{
								BloodType = BloodType.CloneWithNoUserSetValue();
							}
							continue;
						case "occupation":
							if (attributeValue.Length > 0)
							{
								if (!int.TryParse(attributeValue, out value))
									continue;
								Occupation = Occupation.CloneWithUserSetValue(value);
							}
							else
							{
								Occupation = Occupation.CloneWithNoUserSetValue();
							}
							continue;
						case "job-title":
							JobTitle = JobTitle.CloneWithUserSetValue(attributeValue, string.Empty);
							continue;
						case "home-phone":
							HomePhone = HomePhone.CloneWithUserSetValue(attributeValue, string.Empty);
							continue;
						case "work-phone":
							WorkPhone = WorkPhone.CloneWithUserSetValue(attributeValue, string.Empty);
							continue;
						case "other-phone":
							OtherPhone = OtherPhone.CloneWithUserSetValue(attributeValue, string.Empty);
							continue;
						case "work-email":
							WorkEmail = WorkEmail.CloneWithUserSetValue(attributeValue, string.Empty);
							continue;
						case "personal-email":
							PersonalEmail = PersonalEmail.CloneWithUserSetValue(attributeValue, string.Empty);
							continue;
						case "other-email":
							OtherEmail = OtherEmail.CloneWithUserSetValue(attributeValue, string.Empty);
							continue;
						case "primary-email":
							if (attributeValue.Length > 0)
							{
								if (!int.TryParse(attributeValue, out value))
									continue;
								PrimaryEmail = PrimaryEmail.CloneWithUserSetValue((short)value);
							}
							else
							{
								PrimaryEmail = PrimaryEmail.CloneWithNoUserSetValue();
							}
							continue;
						case "company":
							Company = Company.CloneWithUserSetValue(attributeValue, string.Empty);
							continue;
						case "company-website":
							CompanyWebsite = CompanyWebsite.CloneWithUserSetValue(attributeValue, string.Empty);
							continue;
						case "mobile-no-userset":
							MobileNoUserSet = attributeValue;
							continue;
					}
				}

				this.UpdateDisplayName();
			}
		}
		#endregion

		/// <summary>
		/// Merges this profile into target, locking this profile's SyncRoot and then the target's.
		/// Keys the target already has are kept and only missing ones are added; for example,
		/// target {name} with source {name, nickname} gains only nickname.
		/// </summary>
		public void CopyTo(ContactInfo target)
		{
			using (new Suspender(target))
			{
				bool updated;
				lock (SyncRoot)
					lock (target.SyncRoot)
					{
						updated = false;
						foreach (var pair in InnerData)
						{
							// Entries are added straight to the target's dictionary, so the
							// target's property setters and their spell-cache resets do not run.
							if (target.InnerData.ContainsKey(pair.Key) == false)
							{
								((ICollection<KeyValuePair<string, object>>)target.InnerData).Add(pair);
								updated = true;
							}
						}

						// The portrait and its CRC are copied every time, whether or not anything
						// else changed.
						target.SetPortrait(Portrait, LocalPortraitCrc);

						if ((string.IsNullOrEmpty(target.MobileNoUserSet)) && (!String.IsNullOrEmpty(MobileNoUserSet)))
						{
							target.MobileNoUserSet = MobileNoUserSet;
							updated = true;
						}
						// Both versions are copied only when a key or MobileNoUserSet was actually
						// added.
						if (updated)
						{
							target.Version = this.Version;
							target.UserSetVersion = this.UserSetVersion;
						}
					}
			}
		}
	}
}
