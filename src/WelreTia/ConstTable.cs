/*
 * Collects the constants, enums and the one delegate type that the rest of the program shares.
 * They cover XML element, attribute and value names, XPath queries, protocol command texts, SIP
 * and HTTP status codes, field length limits, format patterns and file names. Everything is a
 * compile-time constant, so there is no state, no setup and no call order. A const is copied into
 * each calling assembly when it is compiled, so changing a value means rebuilding every project
 * that reads it. Several groups give the same text or number more than one name, and several enums
 * give one value more than one member name.
 */
using System.Collections.Generic;

namespace WelreTia
{
	/// <summary>
	/// Summary description for ConstTable.
	/// </summary>
	public static class ConstTable
	{
		#region Const XmlItems

		/// <summary>
		/// Holds XML names and values grouped by the NN_, AN_ and AV_ prefixes. XML names are
		/// case-sensitive, so each value must match the received text exactly, including the
		/// mixed-case ones such as ContactFrequency and LastChatTime. Some constants share one
		/// value, so a lookup by either name finds the same nodes.
		/// </summary>
		public static class XmlItems
		{
			/// <summary>
			/// The Root element here declares a default namespace, so elements parsed inside it
			/// inherit that namespace. An unprefixed XPath name test, as used in XmlXpath, matches
			/// only elements that have no namespace.
			/// </summary>
			public const string TemptyContent =
				"<Root xmlns=\"http://tempuri.org/DateExchange.xsd\" />";

			public const string NN_Action = "action";
			public const string NN_Activity = "activity";
			public const string NN_Application = "application";
			public const string NN_Args = "args";
			public const string NN_AutoShow = "AutoShow";
			public const string NN_Basic = "basic";
			public const string NN_BlackList = "blacklist";
			public const string NN_Blocked = "blocked";
			public const string NN_Buddies = "buddies";
			public const string NN_Buddy_Lists = "buddy-lists";
			public const string NN_Buddy_List = "buddy-list";
			public const string NN_Buddy = "buddy";
			public const string NN_Client = "client";
			public const string NN_Caps = "caps";
			public const string NN_Config = "config";
			public const string NN_Configs = "configs";
			public const string NN_CustomConfig = "custom-config";
			public const string NN_LocalConfig = "local-config";
			public const string NN_Contact = "contact";
			public const string NN_Contact_List = "contact-list";
			public const string NN_Contacts = "contacts";
			/// <summary>
			/// Mixed case, unlike most node names, and the same text as AN_ContactFrequency below,
			/// so one string serves as both an element name and an attribute name.
			/// </summary>
			public const string NN_ContactFrequency = "ContactFrequency";
			public const string NN_ContactsLocalInfo = "contacts-local";
			public const string NN_Chat_Friend = "chat-friend";
			public const string NN_Chat_Friends = "chat-friends";
			public const string NN_Device = "device";
			public const string NN_Display = "display";
			public const string NN_Download_Times = "download-times";
			public const string NN_Global = "global";
			/// <summary>
			/// Same text as NN_Buddy_Lists, and NN_Group on the next line matches NN_Buddy_List, so
			/// group lookups and buddy-list lookups select the same elements. Editing one constant
			/// of a pair without the other makes them select different nodes.
			/// </summary>
			public const string NN_Groups = "buddy-lists";
			public const string NN_Group = "buddy-list";
			public const string NN_Extendeds = "extendeds";
			public const string NN_Extended = "extended";
			public const string NN_Event = "event";
			public const string NN_Events = "events";
			public const string NN_End_Time = "end-time";
			public const string NN_Error = "error";
			public const string NN_File = "file";
			public const string NN_FileInfo = "fileinfo";
			public const string NN_Frequency = "frequency";
			public const string NN_Hints = "hints";
			public const string NN_History = "history";
			public const string NN_Http_Applications = "http-applications";
			public const string NN_Location = "location";
			public const string NN_Method_Id = "method-id";
			public const string NN_Message = "message";
			public const string NN_Type = "type";
			public const string NN_MiniPageAutoShow = "minipage-autoshow";
			public const string NN_Mobile_Buddies = "mobile-buddies";
			public const string NN_Mobile_Buddy = "mobile-buddy";
			public const string NN_Mobile_Decive = "mobile-device";
			public const string NN_Mobile_Decive_Status = "mobile-device-status";
			public const string NN_Parameters = "parameters";
			public const string NN_Participants = "participants";
			public const string NN_Participant = "participant";
			public const string NN_Password = "password";
			public const string NN_SetUserInfo = "userinfo";
			public const string NN_Personal = "personal";
			public const string NN_Permission = "permission";
			public const string NN_Permissions = "permissions";
			public const string NN_Prelisten_Url = "prelisten-url";
			public const string NN_Presence = "presence";
			public const string NN_Price = "price";
			public const string NN_PreviewImage = "preview-image";
			public const string NN_OemTag = "oem-tag";
			public const string NN_Quota = "quota";
			public const string NN_QuotaFrequency = "quota-frequency";
			public const string NN_Id = "id";
			public const string NN_Info = "info";
			public const string NN_IsComposing = "is-composing";
			public const string NN_Resource = "resource";
			public const string NN_Results = "results";
			public const string NN_Region = "region";
			public const string NN_Receivers = "receivers";
			public const string NN_Receiver = "receiver";
			public const string NN_Recent_Buddies = "recent-buddies";
			public const string NN_Query = "query";
			public const string NN_Schedule_Sms = "schedule-sms";
			public const string NN_Schedule_Sms_List = "schedule-sms-list";
			public const string NN_Score = "score";
			public const string NN_ShareContent = "share-content";
			public const string NN_Shared = "shared";
			public const string NN_Setup_Type = "setup-type";
			public const string NN_Servers = "servers";
			public const string NN_Service_No = "service-no";
			public const string NN_Services = "services";
			public const string NN_Service = "service";
			public const string NN_State = "state";
			public const string NN_Start_Time = "start-time";
			public const string NN_Singer = "singer";
			public const string NN_Source_Id = "source-id";
			public const string NN_Settings = "settings";
			public const string NN_Setting = "setting";
			public const string NN_Sp_Name = "sp-name";
			public const string NN_Subscription = "subscription";
			public const string NN_Target = "target";
			public const string NN_Time_Type = "time-type";
			public const string NN_Target_Type = "target-type";
			public const string NN_TemporaryGroup = "temporary-group";
			public const string NN_Tone = "tone";
			public const string NN_Tones = "tones";
			public const string NN_Tone_Name = "tone-name";
			public const string NN_Tone_Valid_Day = "tone-valid-day";
			public const string NN_Tone_Info = "tone-info";
			public const string NN_Tone_Code = "tone-code";
			public const string NN_Tone_Valid = "tone-valid";
			public const string NN_Transmit = "transmit";
			public const string NN_Destination = "destination";
			public const string NN_Update_Time = "update-time";
			public const string NN_UpgradeSession = "upgrade-session";
			public const string NN_Users = "users";
			public const string NN_User = "user";
			public const string NN_Verification = "verification";
			public const string NN_VerificationPictureId = "picture-id";
			public const string NN_UserInfo = "user-info";
			public const string NN_UserSetInfo = "usersetinfo";
			public const string NN_Credentials = "credentials";
			public const string NN_Credential = "credential";
			public const string NN_Domain = "domain";
			public const string NN_DomainCredential = "c";
			public const string NN_VoiceChat = "voice-chat";
			public const string NN_Verify ="verify";
			public const string NN_Verify_Contact = "verify-contact";
			public const string NN_WeatherInfo = "weather-info";
			public const string NN_Weather = "weather";

			/// <summary>
			/// Attribute names start here. An attribute read such as XmlElement.GetAttribute
			/// returns an empty string, not null, when the name is absent, so a misspelt constant
			/// fails quietly rather than throwing.
			/// </summary>
			public const string AN_Aggregate = "aggregate";
			public const string AN_Address = "address";
			public const string AN_Added_Time = "added-time";
			public const string AN_AddbuddyPhraseId = "addbuddy-phrase-id";
			public const string AN_Attributes = "attributes";
			public const string AN_Accept_Instant_Message = "accept-instant-message";
			public const string AN_Action = "action";
			public const string AN_All = "all";
			public const string AN_Buddy = "buddy";
			public const string AN_Buddy_Lists = "buddy-lists";
			/// <summary>
			/// The value has no surrounding spaces, and a lookup by this name matches only that
			/// exact text.
			/// </summary>
			public const string AN_Buddy_Attributes = "buddy-attributes";
			public const string AN_Birth_Date = "birth-date";
			public const string AN_Birthday = "birthday";
			public const string AN_Birthday_Valid = "birthday-valid";
			public const string AN_Blood_Type = "blood-type";
			public const string AN_BeginDate = "begin-date";
			public const string AN_ClientVersion = "client-version";
			public const string AN_ContactFrequency = "ContactFrequency";
			/// <summary>
			/// Holds the same text as AN_Local_Name further down, so both constants read and write
			/// one attribute.
			/// </summary>
			public const string AN_ContactLocalName = "local-name";
			public const string AN_ContactsCount = "contacts-count";
			public const string AN_City = "city";
			public const string AN_Code = "code";
			public const string AN_Company = "company";
			public const string AN_Company_Website = "company-website";
			/// <summary>
			/// Holds companyaddress with no hyphen, unlike company-website above, and
			/// AN_Home_Address is written the same way; the text must be typed exactly as shown to
			/// match.
			/// </summary>
			public const string AN_Company_Address = "companyaddress";
			public const string AN_User_Region = "user-region";
			public const string AN_Carrier_Region = "carrier-region";
			public const string AN_Description = "description";
			public const string AN_Desc = "desc";
			public const string AN_Invite_Desc = "invite-desc";
			public const string AN_Distance = "distance";
			public const string AN_Download = "download";
			public const string AN_Device_Id = "device-id";
			public const string AN_Device_Caps = "device-caps";
			public const string AN_Device_Type = "device-type";
			public const string AN_DateTime = "datetime";
			public const string AN_Date = "date";
			public const string AN_Domains = "domains";
			public const string AN_DayCount = "day-count";
			public const string AN_DayLimit = "day-limit";
			public const string AN_Email = "email";
			public const string AN_Extended_Attributes = "extended-attributes";
			public const string AN_Extended = "extended";
			public const string AN_Expose_Mobile_No = "expose-mobile-no";
			public const string AN_Expose_Name = "expose-name";
			public const string AN_Expose_Basic_Presence = "expose-basic-presence";
			public const string AN_Encrypted_Value = "encrypted-value";
			public const string AN_End_Time = "end-time";
			public const string AN_Feike_Read_Version = "feike-read-version";
			public const string AN_Fee = "fee";
			public const string AN_Fullname = "fullname";
			public const string AN_FileType = "file-type";
			public const string AN_FreeSmsMonthlySendCount = "freesms-monthly-sendcount";
			public const string AN_Gender = "gender";
			public const string AN_Groups = "groups";
			public const string AN_Horoscope = "horoscope";
			public const string AN_Hobby = "hobby";
			public const string AN_Home_Phone = "home-phone";
			public const string AN_Home_Address = "homeaddress";
			public const string AN_Id = "id";
			public const string AN_Invite = "invite";
			public const string AN_Impresa = "impresa";
			public const string AN_Ivr_Enabled = "ivr-enabled";
			public const string AN_InnerIp = "inner-ip";
			public const string AN_Job_Title = "job-title";
			/// <summary>
			/// Mixed case, unlike the hyphenated lowercase attribute names around it, so a
			/// lowercase comparison would miss it.
			/// </summary>
			public const string AN_LastChatTime = "LastChatTime";
			public const string AN_Local_Name = "local-name";
			public const string AN_Lunar_Animal = "lunar-animal";
			public const string AN_MaxSize = "max-size";
			public const string AN_Maxbuddies = "max-buddies";
			public const string AN_MaxGroupAdminCount = "max-groupadmin-count";
			public const string AN_MaxJoinGroupCount = "max-joingroup-count";
			public const string AN_Match_Enabled = "match-enabled";
			/// <summary>
			/// AN_MobileBuddy and AN_Mobile_Buddy on the next line both hold mobile-buddy, so
			/// either name reads the same attribute.
			/// </summary>
			public const string AN_MobileBuddy = "mobile-buddy";
			public const string AN_Mobile_Buddy = "mobile-buddy";
			public const string AN_MoodPhrase = "moodphrase";
			public const string AN_Mobile_No = "mobile-no";
			public const string AN_Mobile_No_UserSet = "mobile-no-userset";
			public const string AN_Mobile_Device_Attrs = "mobile-device-attrs";
			public const string AN_Mobile1 = "mobile1";
			public const string AN_Mobile2 = "mobile2";
			public const string AN_Mobile3 = "mobile3";
			public const string AN_Method = "method";
			public const string AN_Modes = "modes";
			public const string AN_MonthCount = "month-count";
			public const string AN_MonthLimit = "month-limit";
			public const string AN_Token = "token";
			public const string AN_Temperature = "temperature";
			public const string AN_User_ID = "user-id";
			public const string AN_Name = "name";
			public const string AN_Nickname = "nickname";
			public const string AN_Nation = "nation";
			public const string AN_NextStartPosition = "next-start-position";
			public const string AN_Next_Uri = "next-uri";
			public const string AN_Other_Email = "other-email";
			public const string AN_Other_Phone = "other-phone";
			public const string AN_OuterIp = "outer-ip";
			public const string AN_Online_Notify = "online-notify";
			public const string AN_Occupation = "occupation";
			public const string AN_Old_Value = "old-value";
			public const string AN_Object = "object";
			public const string AN_Objects = "objects";
			public const string AN_Page_No = "page-no";
			public const string AN_Page_Size = "page-size";
			public const string AN_Phrase = "phrase";
			public const string AN_Personal_Email = "personal-email";
			public const string AN_Primary_Email = "primary-email";
			public const string AN_Province = "province";
			public const string AN_Portrait_Crc = "portrait-crc";
			public const string AN_Provisioning = "provisioning";
			public const string AN_Permission = "permission";
			public const string AN_Port = "port";
			public const string AN_Profile = "profile";
			public const string AN_Prev_Uri = "prev-uri";
			public const string AN_PresenceVersion = "presenceversion";
			public const string AN_Quota = "quota";
			public const string AN_Relation_Status = "relation-status";
			public const string AN_Result = "result";
			public const string AN_RecordLog = "record-log";
			public const string AN_Reason = "reason";
			/// <summary>
			/// Holds the same text as AN_Value, so on one element the score value and a general
			/// value attribute are the same attribute. AN_ScoreLevel (level) and AN_Score_Level
			/// (score-level) differ and name two separate attributes.
			/// </summary>
			public const string AN_ScoreValue = "value";
			public const string AN_ScoreLevel = "level";
			public const string AN_Score_Level = "score-level";
			public const string AN_Score_LevelScore = "level-score";
			public const string AN_Score_SaveDate = "score-save-date";
			public const string AN_Score_Speed = "score-speed";
			public const string AN_Send_Time = "send-time";
			public const string AN_Shared_BackgroundImage = "shared-background-image";
			public const string AN_Sms_Count = "sms-count";
			public const string AN_Status = "status";
			public const string AN_Status_code = "status-code";
			public const string AN_Size = "size";
			public const string AN_Sip_Uri = "sip-uri";
			public const string AN_Sid = "sid";
			public const string AN_SessionID = "session-id";
			public const string AN_Start_Time = "start-time";
			public const string AN_Services = "services";
			public const string AN_Show = "show";
			public const string AN_Time = "time";
			/// <summary>
			/// Holds the same text as AN_City, so both names refer to one attribute.
			/// </summary>
			public const string AN_City_Weather = "city";
			public const string AN_Type = "type";
			public const string AN_Types = "types";
			public const string AN_Tel_Uri = "tel-uri";
			public const string AN_Tel_Business = "telbusiness";
			public const string AN_Tel_Home = "telhome";
			public const string AN_Upload = "upload";
			public const string AN_Uri = "uri";
			public const string AN_Url = "url";
			public const string AN_User = "user";
			public const string AN_User_Status = "user-status";
			public const string AN_Version = "version";
			public const string AN_Value = "value";
			public const string AN_Values = "values";
			public const string AN_Work_Email = "work-email";
			public const string AN_Work_Phone = "work-phone";
			public const string AN_Wind_Direction = "wind-direction";
			public const string AN_Wind_Power = "wind-power";
			public const string AN_Hash = "hash";
			public const string AN_Accept_Language = "accept-language";
			public const string AN_Machine_Code = "machine-code";
			public const string AN_Basic_Service_Status = "basic-service-status";
			public const string AN_Carrier = "carrier";
			public const string AN_Carrier_Status = "carrier-status";
			public const string AN_Register_Email = "register-email";
			public const string AN_Global_Permission = "global-permission";
			public const string AN_Sms_Online_Status = "sms-online-status";
			public const string AN_Save_Xeno_Msg = "save-xeno-msg";
			public const string AN_Email_Binding_Status = "email-binding-status";
			public const string AN_Email_Binding_Alias = "email-binding-alias";
			public const string AN_SetPwdQuestion = "set-pwd-question";
			public const string AN_Contact_List_Version = "contact-list-version";
			public const string AN_Permission_Values = "permission-values";
			public const string AN_Space = "space";

			/// <summary>
			/// Attribute values start here. AV_All and AV_Score_Level hold the same text as AN_All
			/// and AN_Score_Level, so one string can appear as both an attribute name and an
			/// attribute value.
			/// </summary>
			public const string AV_All = "all";
			public const string AV_Score_Level = "score-level";
			public const string AV_Deregistered = "deregistered";
			public const string AV_Binding_Success = "binding-success";
			public const string AV_Unbinding_Success = "unbinding-success";
			public const string AV_Sid_Changed = "sid-changed";
			public const string AV_Listening = "listening";
			public const string AV_Location = "location";
			public const string AV_Mobile_Device_Status = "mobile-device-status";
			public const string AV_Sms = "sms";
			public const string AV_Ring_Back_Tone = "ring-back-tone";
			public const string AV_Unsubscribed = "unsubscribed";
			/// <summary>
			/// A semicolon-separated list. Splitting it on ';', the same character as
			/// Separator.PermissionPointName_Separator, yields eight names, from brand through
			/// client-area.
			/// </summary>
			public const string AV_Mobile_Device_All_Replace = "brand;type-mode;os-version;screen-size;sms;mms;gprs;client-area";
			public const string AV_Feike = "feike";
			public const string AV_Failed = "failed";
			public const string AV_Vip = "vip";
			public const string AV_ImageExist = "image-exist";
			/// <summary>
			/// Holds the full word unknown, although the constant's name is shorter.
			/// </summary>
			public const string AV_Unknow = "unknown";
			public const string AV_DirectSendImage = "direct-send-image";
			public const string AV_SendSms = "send-sms";

			/// <summary>
			/// These three are PascalCase, unlike the hyphenated values above. AV_SubscribeResult
			/// holds the same text as XmlAttrValue.SubscribeResult and the type quoted in
			/// XmlXpath.Event_Type_SubscribeResult.
			/// </summary>
			public const string AV_MobileMailBoxChanged = "MobileMailBoxChanged";
			public const string AV_SubscribeResult = "SubscribeResult";
			public const string AV_UnSubscribeResult = "UnsubscribeResult";
		}

		/// <summary>
		/// Each path that starts with // searches the whole document for the named element and then
		/// filters on its type or uri attribute. The quoted text in each Event_Type_ path equals an
		/// XmlAttrValue constant, so renaming an event type means editing both places.
		/// </summary>
		public static class XmlXpath
		{
			/// <summary>
			/// Run against a document holding events of type AddBuddy and DeleteBuddy, this path
			/// selects only the first. The comparison is exact and case-sensitive, so an event
			/// typed addbuddy would not match.
			/// </summary>
			public const string Event_Type_AddBuddy = "//event[@type='AddBuddy']";
			public const string Event_Type_UpdateBuddy = "//event[@type='UpdateBuddy']";
			public const string Event_Type_DeleteBuddy = "//event[@type='DeleteBuddy']";
			public const string Event_Type_AddMobileBuddy = "//event[@type='AddMobileBuddy']";
			public const string Event_Type_UpdateMobileBuddy = "//event[@type='UpdateMobileBuddy']";
			public const string Event_Type_DeleteMobileBuddy = "//event[@type='DeleteMobileBuddy']";
			public const string Event_Type_DeleteChatFriend = "//event[@type='DeleteChatFriend']";
			public const string Event_Type_AddToBlacklist = "//event[@type='AddToBlacklist']";
			public const string Event_Type_RemoveFromBlacklist = "//event[@type='RemoveFromBlacklist']";
			public const string Event_Type_AddBuddyApplication = "//event[@type='AddBuddyApplication']";
			public const string Event_Type_SmsInviteSucceeded = "//event[@type='SmsInviteSucceeded']";
			public const string Event_Type_PresenceChanged = "//event[@type='PresenceChanged']";
			public const string Event_Type_ServiceResult = "//event[@type='ServiceResult']";
			public const string Event_Type_SubscribeResult = "//event[@type='SubscribeResult']";

			public const string Event_Type_GlobalPermissionChanged =
				"//event[@type='GlobalPermissionChanged']";

			public const string Event_Type_BuddyPermissionChanged =
				"//event[@type='BuddyPermissionChanged']";

			/// <summary>
			/// The quoted types equal AV_Sms, AV_Listening, AV_Location, AV_Mobile_Device_Status
			/// and AV_Ring_Back_Tone, so a value written through those constants is found by these
			/// paths.
			/// </summary>
			public const string Extened_Type_Sms = "//extended[@type='sms']";
			public const string Extened_Type_Listening = "//extended[@type='listening']";
			public const string Extened_Type_Location = "//extended[@type='location']";
			public const string Extened_Type_Mobile_Device_Status = "//extended[@type='mobile-device-status']";
			public const string Extened_Type_Ring_Back_Tone = "//extended[@type='ring-back-tone']";

			public const string Permission_Uri = "//permission[@uri='{0}']";

			public const string Contact_Uri_Front = "//contact[@uri='";
			public const string Contact_Uri_Back = "']";

			/// <summary>
			/// A relative path with no leading //, so it is evaluated from a context node. It
			/// selects blocked children of that node's blacklist children, not blacklist elements
			/// anywhere in the document.
			/// </summary>
			public const string BlackList_Blocked = "blacklist/blocked";
		}

		/// <summary>
		/// Event type texts. CRBT, AddChatFriend and OrderTone have no XPath in XmlXpath.
		/// GlobalPermissionChanged and BuddyPermissionChanged have an XPath there but no constant
		/// here. Many of these values also appear verbatim in SipCommand.
		/// </summary>
		public static class XmlAttrValue
		{
			public const string AddBuddy = "AddBuddy";
			public const string CRBT = "CRBT";
			public const string UpdateBuddy = "UpdateBuddy";
			public const string DeleteBuddy = "DeleteBuddy";
			public const string AddMobileBuddy = "AddMobileBuddy";
			public const string UpdateMobileBuddy = "UpdateMobileBuddy";
			public const string DeleteMobileBuddy = "DeleteMobileBuddy";
			public const string AddChatFriend = "AddChatFriend";
			public const string DeleteChatFriend = "DeleteChatFriend";
			public const string AddToBlacklist = "AddToBlacklist";
			public const string RemoveFromBlacklist = "RemoveFromBlacklist";
			public const string AddBuddyApplication = "AddBuddyApplication";
			public const string SmsInviteSucceeded = "SmsInviteSucceeded";
			public const string ServiceResult = "ServiceResult";
			public const string SubscribeResult = "SubscribeResult";
			public const string OrderTone = "OrderTone";
			public const string PresenceChanged = "PresenceChanged";
		}

		#endregion Const XmlItems

		#region Const SipCommand

		/// <summary>
		/// Summary description for SipCommand.
		/// </summary>
		public static class SipCommand
		{
			/// <summary>
			/// Command texts are sent or compared as exact strings. Most are PascalCase, but some
			/// are lowercase or hyphenated (be-matched, getsystemconfig, keep-alive), and a few
			/// further down are content types rather than command names.
			/// </summary>
			public const string AddToBlacklist = "AddToBlacklist";
			public const string AddParticipant = "AddParticipant";
			public const string AddBuddy = "AddBuddy";
			public const string AddMobileBuddy = "AddMobileBuddy";
			public const string AddChatFriend = "AddChatFriend";
			public const string BeMatched = "be-matched";
			public const string BatchAddBuddy = "BatchAddBuddy";
			public const string CreateBuddyList = "CreateBuddyList";
			public const string Contact = "contact";
			public const string CreateTemporaryGroup = "CreateTemporaryGroup";
			public const string DeleteBuddy = "DeleteBuddy";
			public const string DeleteBuddyList = "DeleteBuddyList";
			public const string DeleteMobileBuddy = "DeleteMobileBuddy";
			public const string DeleteChatFriend = "DeleteChatFriend";
			public const string GetContactList = "GetContactList";
			public const string GetPersonalInfo = "GetPersonalInfo";
			public const string GetGlobalPermission = "GetGlobalPermission";
			public const string GetContactPermission = "GetContactPermission";
			public const string GetFinalPermission = "GetFinalPermission";
			public const string GetContactsInfo = "GetContactsInfo";
			public const string GetPresence = "GetPresence";
			public const string GetAddBuddyHistory = "GetAddBuddyHistory";
			public const string GetLocalContactsInfo = "GetLocalContactsInfo";
			public const string GetOfflineMessages = "GetOfflineMessages";
			public const string GetScore = "GetScore";
			/// <summary>
			/// The text is all lowercase even though the constant's name is PascalCase, so a
			/// case-sensitive match needs getsystemconfig exactly.
			/// </summary>
			public const string GetSystemConfig = "getsystemconfig";
			public const string HandleContactRequest = "HandleContactRequest";
			public const string InviteMobileUser = "InviteMobileUser";
			public const string UserDynamics = "UserDynamics";
			public const string Presence = "presence";
			public const string Permission = "permission";
			public const string Registration = "registration";
			public const string RemoveFromBlacklist = "RemoveFromBlacklist";
			public const string SendOfflineMessage = "SendOfflineMessage";
			public const string SetPersonalInfo = "SetPersonalInfo";
			public const string SetPersonalConfig = "SetPersonalConfig";
			public const string SetUserInfo = "SetUserInfo";
			public const string SetPassword = "SetPassword";
			public const string SetBuddyLists = "SetBuddyLists";
			public const string SetBuddyListInfo = "SetBuddyListInfo";
			public const string SetBuddyInfo = "SetBuddyInfo";
			public const string SetMobileBuddyInfo = "SetMobileBuddyInfo";
			public const string SetContactInfo = "SetContactInfo";
			public const string SendSMS = "SendSMS";
			public const string SendDirectSMS = "SendDirectSMS";
			public const string SendDirectCatSMS = "SendDirectCatSMS";
			public const string SetGlobalPermission = "SetGlobalPermission";
			public const string SetContactPermission = "SetContactPermission";
			public const string SSSetScheduleSms = "SSSetScheduleSms";
			public const string SSSetScheduleCatSms = "SSSetScheduleCatSms";
			public const string SSGetScheduleSmsList = "SSGetScheduleSmsList";
			public const string SSGetScheduleSms = "SSGetScheduleSms";
			public const string SSDeleteScheduleSms = "SSDeleteScheduleSms";
			public const string SSUpdateScheduleSms = "SSUpdateScheduleSms";
			public const string SSQueryScheduleSmsQuota = "SSQueryScheduleSmsQuota";
            public const string SystemMessage = "system-message";
			public const string SystemNotifyV4 = "SystemNotifyV4";
			public const string AutoReply = "auto-reply";
			public const string SendCatSMS = "SendCatSMS";
			public const string SendMMS = "SendMMS";
			public const string CatMsg = "CatMsg";
			public const string SaveHistory = "SaveHistory";
			public const string DisableSaveHistory = "DisableSaveHistory";
			public const string ShareContent = "ShareContent";
			public const string SubscribeService = "SubscribeService";
			public const string UnsubscribeIIC = "UnsubscribeIIC";
			public const string UnsubscribeService = "UnsubscribeService";
			/// <summary>
			/// These three hold content-type strings in type/subtype form rather than command
			/// names, though they sit in the same class.
			/// </summary>
			public const string Htmlfragment = "text/html-fragment";
			public const string TextXml = "text/xml";
			public const string TextPlain = "text/plain";
			public const string Multiparty = "multiparty";
			public const string Nudge = "nudge";
			public const string KeepAlive = "keep-alive";
			public const string ShareBackground = "share-background";
			public const string FetionShow = "fetion-show";
			public const string CCToSms = "CCToSms";
			/// <summary>
			/// A String.Format template with two placeholders. Formatting it with 7 and ab gives
			/// Verify algorithm="picc",chid="7",response="ab", with the double quotes around each
			/// value kept.
			/// </summary>
			public const string Verify = "Verify algorithm=\"picc\",chid=\"{0}\",response=\"{1}\"";
			public const string ForceSubscribe = "ForceSubscribe";

			#region Added For Fetion4.0

			/// <summary>
			/// The V4 commands reuse older names with a V4 suffix, as in AddBuddy and AddBuddyV4,
			/// or DeleteBuddy and DeleteBuddyV4. Each pair is distinct text, so a handler keyed on
			/// one never receives the other. CompactList is not suffixed.
			/// </summary>
			public const string CompactList = "compact";
			public const string GetAddressListV4 = "GetAddressListV4";
			public const string SetAddressListV4 = "SetAddressListV4";
			public const string AddBuddyV4 = "AddBuddyV4";
			public const string PresenceV4 = "PresenceV4";
			public const string GetContactInfoV4 = "GetContactInfoV4";
			public const string SetContactInfoV4 = "SetContactInfoV4";
			public const string HandleContactRequestV4 = "HandleContactRequestV4";
			public const string SyncUserInfoV4 = "SyncUserInfoV4";
			public const string SetPresenceV4 = "SetPresenceV4";
			public const string SetUserInfoV4 = "SetUserInfoV4";
			public const string DeleteBuddyV4 = "DeleteBuddyV4";
			public const string DeleteChatFriendV4 = "DeleteChatFriendV4";
			public const string RemoveFromBlacklistV4 = "RemoveFromBlacklistV4";
			public const string InviteUserV4 = "InviteUserV4";
			#endregion Added For Fetion4.0
		}

		#endregion Const SipCommand

		#region Const SipReasonPhrase

		/// <summary>
		/// Summary description for SipReasonPhrase.
		/// </summary>
		public static class SipReasonPhrase
		{
			/// <summary>
			/// The three numbered phrases pair with equal SipResponseCode values: 421 with SC_421,
			/// 202 with SC_Accepted and 420 with SC_420. OK pairs with SC_OK (200).
			/// </summary>
			public const string OK = "OK";
			public const string ReasonPhrase421 = "Extension Required";
			public const string ReasonPhrase202 = "Accepted";
			public const string ReasonPhrase420 = "Bad Extension";
		}

		#endregion Const SipReasonPhrase


		#region Const SipResponseCode

		/// <summary>
		/// Summary description for SipResponseCode.
		/// </summary>
		public static class SipResponseCode
		{
			/// <summary>
			/// Codes 100 to 199 are provisional, 200 to 299 report success, and 400 and up report
			/// failure. Integer division by 100 gives the class, so 183 / 100 is 1 and 486 / 100 is
			/// 4. The user-defined 900 and 901 lie outside the 100 to 699 range that SIP status
			/// codes use, so they cannot match a received code, and that division puts them in
			/// class 9.
			/// </summary>
			public const int SC_OK = 200;
			public const int SC_Accepted = 202;
			public const int SC_Trying = 100;
			public const int SC_Ringing = 180;
			public const int SC_Queued = 182;
			public const int SC_SessionProgress = 183;
			public const int SC_BadRequest = 400;
			public const int SC_Unauthorized = 401;
			public const int SC_Forbidden = 403;
			/// <summary>
			/// Shares 403 with SC_Forbidden. Two case labels with one constant value do not
			/// compile, so a switch can name only one of them.
			/// </summary>
			public const int SC_403 = 403;
			public const int SC_409 = 409;
			/// <summary>
			/// Shares 421 with SC_NotPicCertificate, and 420 on the next line is shared by SC_420,
			/// SC_BadExtension and SC_InvalidPicCertificate. A received code alone cannot tell
			/// these meanings apart.
			/// </summary>
			public const int SC_421 = 421;
			public const int SC_420 = 420;
			public const int SC_NotFound = 404;
			public const int SC_MethodNotAllowed = 405;
			public const int SC_NotAcceptable =  406;
			/// <summary>
			/// Shares 406 with SC_NotAcceptable and SC_406, so a received 406 is reported under all
			/// three names.
			/// </summary>
			public const int SC_DeleteTooMuchOnce = 406;
			public const int SC_ProxyAuthenticationRequired = 407;
			public const int SC_RequestTimeout = 408;
			/// <summary>
			/// Shares 409 with SC_409 and SC_ClientDisable, and SC_ServiceUnavailable shares 503
			/// with SC_503. The single-case-label rule for a switch applies to each group.
			/// </summary>
			public const int SC_Conflict = 409;
			public const int SC_BadExtension = 420;
			public const int SC_460 = 460;// No Session Info
			public const int SC_EmptyNotAllowed = 461;
			public const int SC_486 = 486;
			public const int SC_406 = 406;
			public const int SC_503 = 503;
			public const int SC_495 = 495; //消息内容出现被屏蔽关键词
			public const int SC_InternalServerError = 500;
			public const int SC_NotImplemented = 501;
			public const int SC_BadGateway = 502;
			public const int SC_ServiceUnavailable = 503;
			public const int SC_ServerTimeout = 504;
			public const int SC_VersionNotSupported = 505;
			/// <summary>
			/// 发送短信超长
			/// </summary>
			public const int SC_MessageTooLarge = 513;
			/// <summary>
			/// Codes 520 to 522 fall in the 5xx class under division by 100, the same class as
			/// SC_InternalServerError.
			/// </summary>
			public const int SC_LimitExceeded = 520;
			public const int SC_DataDuplicated = 521;
			public const int SC_NotProvisioning = 522;
			/// <summary>
			/// Client disable. Client is disable or no permission to login from the ip.
			/// </summary>
			public const int SC_ClientDisable = 409;


			/// <summary>
			/// User not in service area
			/// </summary>
			public const int SC_UserNotInServiceArea = 410;

			/// <summary>
			/// The picc information error
			/// </summary>
			public const int SC_InvalidPicCertificate = 420;

			/// <summary>
			/// No certificate for update buddylist
			/// </summary>
			public const int SC_NotPicCertificate = 421;

			/// <summary>
			/// Server Updating
			/// </summary>
			public const int SC_ServerUpdating = 530;

			// user-define
			/// <summary>
			/// SipeRegClient.SendRequest return fail : SEND_FAIL;
			/// </summary>
			public const int SC_SendFailed = 900;

			/// <summary>
			/// WaitResponse timeout
			/// </summary>
			public const int SC_WaitResponseTimeout = 901;
		}

		#endregion Const SipResponseCode


		#region Const SipXmlContent

		/// <summary>
		/// Summary description for SipXmlContent.
		/// </summary>
		public static class SipXmlContent
		{
			/// <summary>
			/// The field name is spelt Accpet, but the value is accept. The values accept and
			/// cancel are also held by ShareBackgroundAction.Accept and Cancel, so comparing text
			/// alone cannot tell which group a value came from.
			/// </summary>
			public const string Accpet = "accept";
			public const string Cancel = "cancel";
			public const string Request = "request";
			public const string ReConnect = "reconnect";
			public const string Complete = "complete";
		}

		#endregion Const SipXmlContent

		#region Const XenoConversation

		public static class XenoConversation
		{
			public const string XenoIM = "XenoIM";
			/// <summary>
			/// Starts with the XenoIM text from the line above, followed by comma-separated
			/// key="value" parameters. It has no placeholders, so it is used as is, unlike
			/// SipCommand.Verify, which goes through String.Format.
			/// </summary>
			public const string Auth = "XenoIM algorithm=\"picc\",auth=\"server\"";
		}

		#endregion Const XenoConversation

		#region Const ShareBackgroundAction

		public static class ShareBackgroundAction
		{
			/// <summary>
			/// Four lowercase action tokens, compared as exact text.
			/// </summary>
			public const string Share = "share";
			public const string Accept = "accept";
			public const string Deny = "deny";
			public const string Cancel = "cancel";
		}

		#endregion Const ShareBackgroundAction

		#region Const LengthLimit
		/// <summary>
		/// 某些字段的长度限制
		/// </summary>
		public static class LengthLimit
		{
			/// <summary>
			/// Plain integer bounds with no unit fixed here. OldPass allows 32 while Pass allows
			/// 16, so an existing password is checked against a wider bound than a new one.
			/// CustomerCfg, at 4096, is sixteen times Profile's 256.
			/// </summary>
			public const int Email = 64;

			public const int NickName = 64;

			public const int Name = 64;

			public const int OldPass = 32;

			public const int Pass = 16;

			public const int Profile = 256;

			public const int PresenceDesc = 64;

			public const int Impresa = 256;

			public const int Note = 256;

			public const int Occupation = 64;

			public const int JobTitle = 64;

			public const int Phone = 32;

			public const int Company = 128;

			public const int CompanyWebsite = 128;

			public const int ContactGroupName = 64;

			public const int GroupName = 64;

			public const int LocalName = 64;

			public const int CustomerCfg = 4096;
		}

		public static class AddressContactLengthLimit
		{
			/// <summary>
			/// Separate, mostly tighter bounds for address-book entries than LengthLimit gives:
			/// Name is 14 here against 64 there, and Email is 100 against 64. A check must use the
			/// class that matches the record it validates. All three mobile fields share 11.
			/// </summary>
			public const int Name = 14;

			public const int Mobile1 = 11;

			public const int Mobile2 = 11;

			public const int Mobile3 = 11;

			public const int JobTitle = 30;

			public const int Company = 100;

			public const int CompanyAddress = 100;

			public const int HomeAddress = 100;

			public const int Email = 100;

			public const int PhoneHome = 50;

			public const int PhoneWork = 50;
		}

		#endregion Const LengthLimit

		public static class Conversation
		{
			public const int CountOfSmsNeedsTip = 3;
            /// <summary>
            /// Windows允许的最大文件路径长度
            /// </summary>
            public const int MaxPathLength = 248;
            /// <summary>
            /// Twelve more than MaxPathLength, so a 250-character string passes this limit but
            /// fails the 248 one. A check that should respect both must test the smaller one.
            /// </summary>
            public const int MaxFileNameLength = 260;
        }

        #region Const Separator
        /// <summary>
        /// 分隔符
        /// </summary>
        public static class Separator
        {
            /// <summary>
            /// Splitting a=1;b=0 on the name separator gives a=1 and b=0. Splitting each piece on
            /// the value separator then gives the pairs (a, 1) and (b, 0).
            /// </summary>
            public const char PermissionPointName_Separator = ';';
            public const char PermissionPointValue_Separator = '=';
        }
        #endregion

        #region FormatPattern

        public static class FormatPattern
        {
            /// <summary>
            /// yyyy gives a four-digit year, HH a 24-hour hour and fff three-digit milliseconds, so
            /// a time of 14:05:09.007 prints as 14:05:09 with Time and ends in .007 with
            /// DatetimeFull. In DateTime custom formats ':' stands for the culture's time
            /// separator, so formatting with CultureInfo.InvariantCulture keeps a literal colon.
            /// </summary>
            public const string Date = "yyyy-MM-dd";
            public const string Time = "HH:mm:ss";
            public const string Datetime = "yyyy-MM-dd HH:mm:ss";
            public const string DatetimeFull = "yyyy-MM-dd HH:mm:ss.fff";
            /// <summary>
            /// A TimeSpan custom format, in which every literal character must be escaped, as done
            /// here. Custom TimeSpan formats print no sign, so the escaped '-' is always printed.
            /// One day, 2 hours, 3 minutes and 4 seconds prints as -1.02:03:04, with d unpadded and
            /// hh, mm and ss two digits each.
            /// </summary>
            public const string Timespan = @"\-d\.hh\:mm\:ss";
        }

        #endregion FormatPattern

        public static class Services
		{
			/// <summary>
			/// Service identifiers compared as exact text. A constant's value need not equal its
			/// field name: the second one here holds a longer text than its name.
			/// </summary>
			public const string Zenmevio = "Zenmevio";
			public const string Vodafone = "VodafoneFederation";
			public const string FriendMatching = "FriendMatching";
		}

		public static class CustomEmotion
		{
			/// <summary>
			/// Holds no leading dot, so a file name is built as name + "." + FileExtension, for
			/// example smile.fce. ThumbFileExtension is written the same way.
			/// </summary>
			public const string FileExtension = "fce";
			public const string ThumbFileExtension = "thumb";
			/// <summary>
			/// A bare folder name with no separator, so Path.Combine with a base directory yields a
			/// subfolder of that directory.
			/// </summary>
			public const string ReceiveDictory = "Received";
			/// <summary>
			/// Unlike FileExtension, both file names here already include their .dat extension and
			/// need nothing appended.
			/// </summary>
			public const string ConfigFileName = "map.dat";
			public const string RecentlyUsedEmoticonsConfigFileName = "recentlyusedemoticons.dat";
		}

		public static class ErrorMatchString
		{
			/// <summary>
			/// Lowercase hyphenated tokens matched against error text. A case-sensitive comparison
			/// finds only this exact casing.
			/// </summary>
			public const string sms_send_time = "sms-send-time";
			public const string sms_daily_limit = "sms-daily-limit";
			public const string sms_monthly_limit = "sms-monthly-limit";
			public const string sms_non_send_limit = "sms-non-send-limit";
			public const string receiver_num_limit = "receiver-num-limit";
			public const string sms_send_time_range_out = "sms-send-time-range-out";
		}

		public static class ProvsionCode
		{
			/// <summary>
			/// Negative, so it cannot coincide with any of the positive status codes in
			/// SipResponseCode or HttpResponseCodeEx.
			/// </summary>
			public const int ZenmevioAlreadySubscribed = -312;
		}

        /// <summary>
        /// Http请求响应代码
        /// </summary>
        public static class HttpResponseCodeEx
        {
            /// <summary>
            /// HTTP codes, kept apart from the SIP codes above even where the numbers match. HC_520
            /// and HC_SuggestRetry share 520, and HC_UserForbidden equals 403, so only one of each
            /// pair can be a switch case label.
            /// </summary>
            public const int HC_200 = 200;

            public const int HC_400 = 400;

            public const int HC_401 = 401;

            /// <summary>
            /// 不支持的http请求媒体类型
            /// </summary>
            public const int HC_415 = 415;

            public const int HC_500 = 500;

            public const int HC_520 = 520;

            /// <summary>
            /// 由核心网IAA防火墙返回的状态码：由于用户安全问题被禁封（403）
            /// </summary>
            public const int HC_UserForbidden = 403;

            /// <summary>
            /// 手机号错误
            /// </summary>
            public const int HC_WrongMobileNo = 420;

            /// <summary>
            /// 当前用户已订购该服务
            /// </summary>
            public const int HC_ServiceSubscribed = 425;

            /// <summary>
            /// 短信重试超过三次
            /// </summary>
            public const int HC_TooManyRetries = 423;

            /// <summary>
            /// 短信验证码错误
            /// </summary>
            public const int HC_WrongSmsValiCode = 427;

            /// <summary>
            /// 密码不符合安全策略
            /// </summary>
            public const int HC_DisobeyPasswordPolicy = 428;

            /// <summary>
            /// 推荐客户端使用的流程
            /// </summary>
            public const int HC_SuggestRetry = 520;
        }

        /// <summary>
        /// The prefix is a single non-ASCII character, so this file must stay saved in an encoding
        /// that keeps it. String.StartsWith(string) compares culture-sensitively by default, while
        /// StringComparison.Ordinal matches that exact character. The two 0x command codes are
        /// strings, not numbers, so "0x0002" does not equal "0x2".
        /// </summary>
        public static class FetionShow
        {
            /// <summary>
            /// Avata命令的文本起始符
            /// </summary>
            public const string AvataCommandPrefix = @"囧";
            /// <summary>
            /// 当类型为表情时的Avata命令码
            /// </summary>
            public const string AvataCommandEmotion = @"0x0002";

            /// <summary>
            /// 当类型为砸时的Avata命令码
            /// </summary>
            public const string AvataCommandThrowToy = @"0x0004";

            /// <summary>
            /// 当类型为切换头像时的Avata命令码
            /// </summary>
            public const string AvataCommandSwithFetion = @"AVACMD_SWITCH_FETION";

            /// <summary>
            /// 当类型为显示浮动小名片详细信息时的Avata命令码
            /// </summary>
            public const string AvataCommandUserDetail = @"AVACMD_INFO_DETAIL";
        }
    }

	#region Enum

	/// <summary>
	/// Backed by short, and numbering starts at 1, so default(EmailUseType) is 0, which no member
	/// names. Each Description holds a resource key, read through reflection as
	/// DescriptionAttribute on the member's field.
	/// </summary>
	public enum EmailUseType : short
	{
        [System.ComponentModel.Description("Zenmevio.Client.Resource.StringTable.PersonalInfo.PersonalEmail")]
        PersonalEmail = 1,

        [System.ComponentModel.Description("Zenmevio.Client.Resource.StringTable.PersonalInfo.WorkEmail")]
        WorkEmail = 2,

        [System.ComponentModel.Description("Zenmevio.Client.Resource.StringTable.PersonalInfo.ElseEmail")]
        ElseEmail = 3,

        /// <summary>
        /// An alias for 2 with no Description attribute, so reflection on the WORK field finds no
        /// key. ToString on the value 2 may return either WorkEmail or WORK.
        /// </summary>
        WORK = WorkEmail,
	}

	/// <summary>
	/// Only three distinct values exist, 0, 1 and 2, so the later names are aliases. Comparisons
	/// such as status &gt;= Inviting order them numerically, and a switch may list only one name
	/// per value.
	/// </summary>
	public enum DialogStatus
	{
		None,
		Inviting,
		Invited,
		// The names the conversation window uses for the same three states.
		Unknown = None,
		Inited = None,
		Closed = None,
		Opening = Inviting,
		Initializing = Inviting,
		Initialized = Inviting,
		Joined = Invited
	}

	/// <summary>
	/// Ordered from -10 up to 100, so comparing numbers orders them the same way as the names. The
	/// values have gaps: casting 3 compiles, but Enum.IsDefined reports it as not a member.
	/// </summary>
	public enum DownloadPortraitPriority
	{
		Min = -10,
		Normal = 0,
		Medium = 5,
		High = 10,
		Max = 100
	}

	/// <summary>
	/// Its single member is 0, which is also the default value of this type.
	/// </summary>
	public enum ContactListEvent
	{
		Initialized
	}

	public enum ContactRelationStatus
	{
		/// <summary>
		/// Aliases below share these three numbers. Enum.Parse of any alias name returns the same
		/// value, but ToString on that value may return a different name than the one parsed.
		/// </summary>
		NoResponse,
		Agree,
		Reject,
		// The contact-list relation-status values share these numbers: 0 waiting for the other
		// side, 1 friends on both sides, 2 declined.
		Unconfirmed = NoResponse,
		IRequesting = NoResponse,
		Bothway = Agree,
		MutualFriend = Agree,
		RequestingYou = Reject
	}

	//联系人组事件类型
	public enum ContactGroupEventType
	{
		//联系人组被添加
		Added,
		//联系人组被删除
		Deleted,
		//联系人组名变更
		NameChanged,
		//联系人组变更
		ContactCountChanged,
		/// <summary>
		/// RENAMED equals NameChanged (2) and Removed equals Deleted (1), so handlers test either
		/// name against the same number.
		/// </summary>
		RENAMED = NameChanged,
		Removed = Deleted,
	}

	//联系人事件类型
	public enum ContactEventType
	{
		//联系人被添加
		Added,
		//联系人被删除
		Deleted,
		//联系人属性变更
		PropertiesChanged,
		//联系人状态变更
		PresenceChanged,
		//联系人所属组变更
		BelongGroupChanged,
		//联系人黑名单状态变更
		BlockChanged,
		//联系人详细信息变更
		InfoChanged,
		//联系人频率变更
		FrequencyChanged,
		//联系人类型变更
		TypeChanged,
		// Kinds the contact tree raises itself: a full redraw and the pointer resting on a contact.
		Full,
		/// <summary>
		/// Full is 9 and MouseHover is 10 because they follow the eight implicit members. Inserting
		/// a member before them shifts both numbers. The aliases below refer to members by name and
		/// move along with them.
		/// </summary>
		MouseHover,
		// The names the contact list views use for the kinds above.
		Removed = Deleted,
		/// <summary>
		/// Removed and RemoveContact both equal Deleted (1), and Membership equals BlockChanged
		/// (5), so these pairs cannot both appear as case labels.
		/// </summary>
		RemoveContact = Deleted,
		Updated = PropertiesChanged,
		Presence = PresenceChanged,
		Groups = BelongGroupChanged,
		Membership = BlockChanged,
		PersonalInfo = InfoChanged,
		ContactFrequencyChanged = FrequencyChanged
	}

	/// <summary>
	/// OK is 0 and UnKonwError is 12, counting up in declaration order, and Success is an alias for
	/// 0. A status variable that was never assigned therefore reads as OK.
	/// </summary>
	public enum CustomEmotionStatus
	{
		OK,			//任务完成
		ExistSameStartShortInSystemEmotions, //存在与默认表情相同的简写
		ExistSameStartShort,	//存在相同的简写
		LimitExceeded,	//超出限制
		ShortCutExist,	//当前组里的快捷键冲突
		ShortCutExistSystemEmotion,	//系统表情里的快捷键冲突
		FileNotFound,	//没有该文件
		FileFormatError,//文件内容格式不对
		FileLengthError,	//文件名长度不符合
		FileSizeError,	//文件大小超出限制
		FileExist,	//文件已经存在
		SaveError,	//保存文件出错
		UnKonwError,//没有被指定的错误
		Success = OK
	}

    /// <summary>
    /// 发送或接收一组错误事件的处理委托
    /// </summary>
    /// <param name="sender">事件的拥有类</param>
    /// <param name="args">被发送的一组错误事件的事件参数</param>
    public delegate void DelegateInviteErrorListEventHandler(object sender, List<ZenmevioErrorEventArgs> args);
	#endregion Enum
}
