/*
 * Defines string keys grouped into nested classes, plus two int bounds in ScoreInfo. Nothing here
 * runs, holds mutable state or needs calls in a set order; callers read the constants by qualified
 * name, such as PropertyKey.SystemSetting.MaxBuddyNum. The groups do not keep their strings apart.
 * The same text can appear under several classes, and those members then name one entry wherever
 * they are used against one container. Strings that look alike but differ by case, hyphen or
 * suffix name separate entries. The Core alias gives CarrierSetting.Version a qualified path to
 * the outer Version; a bare Version there would name the member being declared, which the compiler
 * rejects as a circular definition.
 */
#region
using System;
using Core = WelreTia;
#endregion

namespace WelreTia
{
    /// <summary>
    /// Every member is a const, so its text is copied at build time into each assembly that uses
    /// it. After changing a value, every assembly that refers to it has to be rebuilt, or it keeps
    /// the old text. A new value also stops matching anything already stored or sent under the old
    /// string.
    /// </summary>
    public static class PropertyKey
    {

        /// <summary>
        /// CarrierSetting.Version is defined from this constant, so changing it changes that key
        /// too.
        /// </summary>
        public const string Version = "version";

        /// <summary>
        /// Most values are hyphenated lower-case names, but SvrUriVer and SipServer are PascalCase.
        /// A key matches only in its exact spelling.
        /// </summary>
        public class SvrUri
        {
            /// <summary>
            /// SvrVersion's key, 'server-version', is not the outer 'version',
            /// CarrierSetting.Version or FixedClientSetting's 'Version'. Reading a version means
            /// picking the member whose string matches the entry wanted.
            /// </summary>
            public const string SvrCaps = "server-caps";
            public const string SvrVersion = "server-version";
            /// <summary>
            /// SvrUriVer is one of several per-group version keys, alongside SvcNo.SvcNoVer and
            /// SystemSetting's ParamsVerion, HttpAppUriVerion, HintsVer and ServicesVersion. Each
            /// has its own string, so no two of them share an entry.
            /// </summary>
            public const string SvrUriVer = "SvrUriVer";
            public const string SipServer = "SipServer";
            /// <summary>
            /// SipProxy and SipSslProxy differ only by the '-ssl' segment. Because a key matches
            /// only as a whole string, neither reaches the other's value.
            /// </summary>
            public const string SipProxy = "sipc-proxy";
            public const string SipSslProxy = "sipc-ssl-proxy";
            public const string UriJ2meAdapter = "j2me-adapter";
            public const string UriHttpTunnel = "http-tunnel";
            /// <summary>
            /// Only UriPortal holds the bare 'portal'. MatchingPortal and CrbtPortal below add a
            /// prefix, so a lookup with 'portal' returns neither of them.
            /// </summary>
            public const string UriPortal = "portal";
            public const string UriGet = "get-uri";
            public const string UriSubSvc = "sub-service";
            /// <summary>
            /// UriApplySubSvc's key is UriSubSvc's with an 'apply-' prefix. The two are separate
            /// entries, not one key and a variant.
            /// </summary>
            public const string UriApplySubSvc = "apply-sub-service";
            public const string UriSsiAppSignIn = "ssi-app-sign-in";
            /// <summary>
            /// The '-v2' suffix lets both sign-in keys exist side by side. Code picks one by
            /// member, and switching members switches the entry it reads.
            /// </summary>
            public const string UriSsiAppSignInV2 = "ssi-app-sign-in-v2";
            public const string UriSsiAppSignOut = "ssi-app-sign-out";
            /// <summary>
            /// The key 'get-pic-code' differs from SystemSetting.UriUserPicCode
            /// ('get-userpic-code'), so the two sit under separate entries.
            /// </summary>
            public const string UriGetPicCode = "get-pic-code";
            /// <summary>
            /// The key is 'get-ad'. Code reaches it through the member name, but only the string
            /// decides which entry is matched, so renaming the member leaves the key unchanged.
            /// </summary>
            public const string UriGetAdd = "get-ad";
            public const string UriGetSystemStatus = "get-system-status";
            /// <summary>
            /// The key starts with 'set-' where the member name says Init. It stands apart from the
            /// 'get-personal-info' and 'get-personal-ext-info' keys of the next two members.
            /// </summary>
            public const string UriInitProfile = "set-personal-info";
            public const string UriGetGeneralInfo = "get-general-info";
            public const string UriGetPersonalInfo = "get-personal-info";
            public const string UriGetPersonalExInfo = "get-personal-ext-info";
            /// <summary>
            /// This hyphenated key is not FileShareSetting.RecordFinishUri, whose string is the
            /// PascalCase 'RecordFinishUri'.
            /// </summary>
            public const string UriRecordShareContentOp = "record-share-content-op";
            public const string MatchingPortal = "matching-portal";
            public const string CrbtPortal = "crbt-portal";
            public const string UriCrbtCommonAccess = "crbt-common-access";
            public const string UriSetToneInfo = "set-tone-info";
            public const string UriGetSvcOrderStatus = "get-svc-order-status";
            public const string UriGetTabInfo = "get-tab-info";
            /// <summary>
            /// This key is 'update-pwd', while UrlUpdatePwd further down holds 'update-pwd-url'.
            /// The '-url' suffix alone keeps them two entries.
            /// </summary>
            public const string UriModifyPassword = "update-pwd";
            public const string UriSendmmsV4 = "send-mms-v4";
            /// <summary>
            /// 'group-category' has a hyphen between the words, while
            /// SystemSetting.GroupCategoryVersion uses 'groupcategory-version' without it, so the
            /// two do not share a stem.
            /// </summary>
            public const string GroupCategory = "group-category";
            public const string GroupWebsite = "group-website";
            /// <summary>
            /// The key is the plural 'stun-urls'. FixedClientSetting.Debug_STUNServerUrl is a
            /// separate PascalCase key, so a value under one is not read through the other.
            /// </summary>
            public const string UriStun = "stun-urls";
            public const string EmailAadapter = "email-adapter";

            /// <summary>
            /// From here to GroupDisk the keys end in '-url', apart from GetAddressBookInfo. Most
            /// keys above have no such suffix, so the suffix must be kept or dropped exactly as
            /// each member has it.
            /// </summary>
            public const string FeikeUserHomeUrl = "feike-user-home-url";
            public const string GetAddressBookInfo = "get-addressbook-info";
            public const string UriInformContact = "inform-xenoim-url";
            public const string UrlUpdatePwd = "update-pwd-url";
            public const string UrlLiteUserRegister = "lite-user-register-url";
            public const string UrlGetPwd = "get-pwd-url";
            /// <summary>
            /// Three distinct keys share these words: 'set-pwd-question-url' here,
            /// PersonalInfo.SetPwdQuestion ('set-pwd-question') and UserSetting.SetPwdQuestion
            /// ('SetPwdQuestion'). None of them matches another.
            /// </summary>
            public const string UrlSetPwdQuestion = "set-pwd-question-url";
            public const string UrlQueryPwdQuestion = "query-pwd-question-url";
            public const string UrlBindMobile = "bind-mobile-url";
            /// <summary>
            /// The key extends UrlBindMobile's 'bind-mobile' stem with 'oremail'. The two are
            /// separate entries, and a lookup for one never returns the other.
            /// </summary>
            public const string UrlBindMobileoremail = "bind-mobileoremail-url";
            public const string UrlWebCMService = "web-cm-service-url";
            /// <summary>
            /// This pairs with SysClientSetting.NN_GroupSearchAdUrl, whose string adds a "-value"
            /// suffix. GroupCreateTpoic and GroupDisk pair the same way, so the two members of a
            /// pair never name the same entry.
            /// </summary>
            public const string GroupSearchAdUrl = "gs-ad-url";
            public const string GroupCreateTpoic = "group-create-topic-url";
            public const string GroupDisk = "group-disk-url";
        }
        /// <summary>
        /// The keys here mix hyphenated lower case and PascalCase. Each string must stay exactly as
        /// written, because changing its style changes the entry it matches.
        /// </summary>
        public class FileShareSetting
        {
            public const string DefaultShareContentSavePath = "DefaultShareContentSavePath";
            public const string RecordFinishUri = "RecordFinishUri";
            /// <summary>
            /// Neither upload key has a '-uri' suffix, although the member names end in Uri.
            /// RelayUploadUri's string is this one with a 'relay-' prefix, and the two stay
            /// separate entries.
            /// </summary>
            public const string BlockUploadUri = "upload-share-content";
            public const string RelayUploadUri = "relay-upload-share-content";
            /// <summary>
            /// Four size-limit keys use the 'share-content-size' wording in two styles.
            /// MaxSizeWhenOffline and MaxSizeWhenMultiConversation put a prefix on this hyphenated
            /// key, while MaxRelaySize is the PascalCase 'MaxRelayShareContentSize'. No two of them
            /// match.
            /// </summary>
            public const string MaxShareContentSize = "max-share-content-size";
            public const string OnceUploadSize = "OnceUploadSize";
            /// <summary>
            /// EveryBlockSizeWhenRelay and EveryBlockSizeWhenBlock differ only in their last word,
            /// so each value is reached only through its own member.
            /// </summary>
            public const string EveryBlockSizeWhenRelay = "EveryBlockSizeWhenRelay";
            public const string EveryBlockSizeWhenBlock = "EveryBlockSizeWhenBlock";
            public const string MaxRelaySize = "MaxRelayShareContentSize";
            public const string MaxSizeWhenOffline = "offline-max-share-content-size";
            /// <summary>
            /// The key opens with 'temp-group-', wording the member name does not use. Only the
            /// string has to match.
            /// </summary>
            public const string MaxSizeWhenMultiConversation = "temp-group-max-share-content-size";
            public const string ForbiddenShareContentType = "forbidden-share-content-type";
            public const string RelayMaxTryTime = "RelayMaxTryTime";
            public const string MaxShareContentCountOnOneDialog = "MaxShareContentCountOnOneDialog";
            public const string BlockWhenLessThan = "BlockWhenLessThan";

        }
        /// <summary>
        /// SvcNoSms holds 'sms', the same string as Presence.SmsStatus. Wherever both are looked up
        /// in one container, they name one entry.
        /// </summary>
        public class SvcNo
        {
            public const string SvcNoVer = "SvcNoVer";
            public const string SvcNoSms = "sms";
            public const string SvcNoMms = "mms";
            /// <summary>
            /// The key is 'rbt'. It is neither the 'crbt-' start used by keys in SvrUri and
            /// Presence nor Presence.ColorRbt's 'ring-back-tone', and none of these match each
            /// other.
            /// </summary>
            public const string SvcNoCrbt = "rbt";
            public const string SvcNoIVR = "ivr";
            public const string SvcNoHelpDesk = "help-desk";
        }

        /// <summary>
        /// Apart from NN_Root, every key here is hyphenated lower case. UserSms is
        /// 'user-sms-status', so it does not meet the plain 'sms' key of SvcNo or Presence.
        /// </summary>
        public class HintsSetting
        {
            /// <summary>
            /// This has the same string as SystemSetting.NN_Hints.
            /// </summary>
            public const string NN_Root = "hints";
            public const string UserBusy = "user-busy";
            public const string UserSms = "user-sms-status";
            public const string UserOffline = "user-offline";
            public const string ParticipantsNotOnline = "participants-not-online";
            public const string UserInBlacklist = "user-in-blacklist";
            public const string INotLogOn = "i-not-log-on";
            public const string INotOnline = "i-not-online";

            /// <summary>
            /// 'addbuddy-phrases' is separate from UserSetting.Phrases ('Phrases'); the two never
            /// name the same entry, whatever container holds them.
            /// </summary>
            public const string AddBuddyPhrases = "addbuddy-phrases";
        }

        public class SysClientSetting
        {
            public const string AN_Key = "key";
            /// <summary>
            /// 'value' is also Presence.Value's string, while UserSetting.Value is 'Value' with a
            /// capital. Under an exact comparison only the lower-case pair coincides.
            /// </summary>
            public const string AN_Value = "value";

            public const string NN_Item = "item";
            /// <summary>
            /// 'client-config-version' extends SystemSetting.NN_ClientConfig's 'client-config' but
            /// is a separate key; a match on one says nothing about the other.
            /// </summary>
            public const string AN_Ver = "client-config-version";
            public const string NN_SmsModeMainDes = "sms-mode-main-desc";
            public const string NN_SmsModeInviteBuddy = "sms-mode-invite-buddy";
            public const string NN_SmsModeNoContactList = "sms-mode-no-contact-list";
            public const string NN_OnlineNoBuddies = "online-no-buddies";
            public const string NN_OnlineGardenDes = "online-garden-desc";

            public const string NN_MobileNoDist = "mobile-no-dist";
            /// <summary>
            /// The string begins 'fee-' where the member name says Free. Only the string counts, so
            /// 'free-charge-desc-url' would not match this entry.
            /// </summary>
            public const string NN_FreeChargeDescUrl = "fee-charge-desc-url";
            public const string NN_InfoRedirectUrl = "info-redirect-url";
            /// <summary>
            /// NN_IvrChargeDesc and NN_IvrChargeUrl further down share the 'ivr-charge-' stem but
            /// end differently, so they are two entries.
            /// </summary>
            public const string NN_IvrChargeDesc = "ivr-charge-desc";
            public const string NN_EnableGameToolbar = "enable-game-toolbar";

            public const string NN_Directsms_FeedescUrl = "directsms-feedesc-url";
            /// <summary>
            /// The key adds a 'sysmsg-' prefix and a 'display' segment that the member name lacks,
            /// and both must stay for the key to match.
            /// </summary>
            public const string NN_DailyMsgCount = "sysmsg-daily-display-count";

            public const string NN_GroupMeaningUrl = "group-meaning-url";
            /// <summary>
            /// The keys of NN_CreateGroupUrl and NN_FindGroupUrl start with 'how-to-', and
            /// NN_ResponsibilityDeclUrl's starts with 'no-'; the member names show none of these
            /// starts.
            /// </summary>
            public const string NN_CreateGroupUrl = "how-to-create-group-url";
            public const string NN_FindGroupUrl = "how-to-find-group-url";
            public const string NN_ResponsibilityDeclUrl = "no-responsibility-declaration-url";
            public const string NN_ScoreFaqUrl = "score-faq-url";

            /// <summary>
            /// This key puts 'enable' first and writes 'minipage' as one word.
            /// NN_MiniPageAutoOpenTime's key starts with 'minipage-', so the two share no prefix.
            /// </summary>
            public const string NN_MiniPageEnable = "enable-minipage";
            public const string NN_MiniPageAutoOpenTime = "minipage-autoopen-time";

            public const string NN_GroupScoreRuleUrl = "group-score-rule-url";
            public const string NN_EnableMyLocation = "enable-my-location";
            public const string NN_MyLocationUrl = "my-location-url";

            public const string NN_GroupHotIntroUrl = "group-hot-intro-url";
            /// <summary>
            /// 'minipage-url' is separate from FixedClientSetting.Debug_MiniPageUrl, which is
            /// PascalCase with a 'Debug_' prefix.
            /// </summary>
            public const string NN_MiniPageUrl = "minipage-url";

            public const string NN_GroupSearchAdUrl = "gs-ad-url-value";
            public const string NN_GroupCreateTpoic = "group-create-topic-url-value";
            public const string NN_GroupDisk = "group-disk-url-value";
            public const string NN_SwitchPwdCacheUrl = "switch-pwd-cache-url";
            public const string NN_AddressListHelpUrl = "addresslist-help-url";

            public const string NN_IvrChargeUrl = "ivr-charge-url";

        }

        public class TipWindowSetting
        {
            public const string NN_Root = "TipWindowSetting";
            /// <summary>
            /// OnlineNotify and NewMessageNotify here hold the same strings as
            /// UserSetting.OnlineNotify and UserSetting.NewMessageNotify. They name one entry
            /// wherever both groups are read from one container.
            /// </summary>
            public const string OnlineNotify = "OnlineNotify";
            public const string NoOnlineNotifyWhenBusy = "NoOnlineNotifyWhenBusy";
            public const string NewMessageNotify = "NewMessageNotify";
            public const string NoMessageNotifyWhenBusy = "NoMessageNotifyWhenBusy";
        }

        /// <summary>
        /// Only NN_Root is defined here, as in UserSystemSetting, so the group names a section but
        /// gives no item keys.
        /// </summary>
        public class NetworkSetting
        {
            public const string NN_Root = "NetworkSetting";
        }

        public class SensorSetting
        {
            public const string NN_Root = "SensorSetting";
            public const string AwayOnIdle = "AwayOnIdle";
            public const string AwayOnIdleMinutes = "AwayOnIdleMinutes";
            public const string AwayOnScreenSaver = "AwayOnScreenSaver";
            public const string OfflineOnIdle = "OfflineOnIdle";
            public const string OfflineOnIdleHours = "OfflineOnIdleHours";
            public const string BusyOnFullScreen = "BusyOnFullScreen";
        }

        public class MainWindowSetting
        {
            public const string NN_Root = "MainWindowSetting";
            /// <summary>
            /// HotKey and HotKeyHide are separate from HotKeyShowMainwindow and
            /// HotKeyHideMainwindow further down; each of the four strings is its own entry.
            /// </summary>
            public const string HotKeyInUse = "HotKeyInUse";
            public const string HotKey = "HotKey";
            public const string HotKeyHide = "HotKeyHide";
            /// <summary>
            /// The string here is "CaptureScreen", while HotKeyCaptureScreen below keeps the HotKey
            /// prefix. They are two distinct entries.
            /// </summary>
            public const string HotKeyCapture = "CaptureScreen";

            public const string GroupByMode = "GroupByMode";
            public const string DisplayMode = "DisplayMode";
            public const string ContactIconMode = "ContactIconMode";

            public const string ShowRealName = "ShowRealName";
            public const string ShowOnlineContactOnly = "ShowOnlineContactOnly";
            public const string ShowDetails = "ShowDetails";
            public const string ShowMoreDetails = "ShowMoreDetails";
            public const string TopMost = "TopMost";

            public const string HotKeyShowMainwindow = "HotKeyShowMainwindow";
            public const string HotKeyHideMainwindow = "HotKeyHideMainwindow";
            public const string HotKeyCaptureScreen = "HotKeyCaptureScreen";
            public const string AutoPopup = "AutoPopup";
            public const string AutoHide = "AutoHide";
            public const string AutoHideSeconds = "AutoHideSeconds";

            public const string LastX = "LastX";
            public const string LastY = "LastY";
            public const string LastWidth = "LastWidth";
            public const string LastHeight = "LastHeight";
            public const string TreeExpandStatus = "TreeExpandStatus";
            public const string ShowMouseTrails = "ShowMouseTrails";
            public const string WindowsAnchor = "WindowsAnchor";
            /// <summary>
            /// 'LiveUpdateTime' is neither FixedClientSetting.Debug_LiveUpdateSwitch nor
            /// Debug_LiveUpdateUrl. The three keys differ in text and never share an entry.
            /// </summary>
            public const string LiveUpdateTime = "LiveUpdateTime";
        }

        public class ConversationSetting
        {
            public const string NN_Root = "ConversationSetting";
            public const string ShowLatestMessages = "ShowLatestMessages";
            /// <summary>
            /// Unlike its PascalCase neighbours, this key is the hyphenated, singular
            /// 'save-message', so a lookup for 'SaveMessages' does not reach it.
            /// UserSetting.AN_SaveMms ('save-mms') is another entry.
            /// </summary>
            public const string SaveMessages = "save-message";
            public const string EnterToSend = "EnterToSend";
            public const string Font = "Font";
            /// <summary>
            /// AutoReplyIndex and AutoReplyEnabled are separate from UserSetting.AutoReplies
            /// ('AutoReplies'); none of the three strings match.
            /// </summary>
            public const string AutoReplyIndex = "AutoReplyIndex";
            public const string AutoReplyEnabled = "AutoReplyEnabled";
            public const string MessageToSMS = "MessageToSMS";
            public const string ShowTimestampEveryMsg = "ShowTimestampEveryMsg";
            public const string NewLineInterval = "NewLineInterval";
            /// <summary>
            /// LastX through LastHeight repeat MainWindowSetting's strings exactly. The main window
            /// and conversation window positions stay apart only if they are stored in separate
            /// containers; in a shared one they would overwrite each other.
            /// </summary>
            public const string LastX = "LastX";
            public const string LastY = "LastY";
            public const string LastWidth = "LastWidth";
            public const string LastHeight = "LastHeight";
            public const string LastInputAreaHeight = "LastInputAreaHeight";
            /// <summary>
            /// The group-window keys put 'Group' after 'Last'. Unlike LastX through LastHeight,
            /// they cannot collide with MainWindowSetting's position keys, even in a shared
            /// container.
            /// </summary>
            public const string LastGroupX = "LastGroupX";
            public const string LastGroupY = "LastGroupY";
            public const string LastGroupWidth = "LastGroupWidth";
            public const string LastGroupHeight = "LastGroupHeight";
            public const string LastGdpMembersIsOpen = "LastGdpMembersIsOpen";
            public const string LastGdpTopicIsOpen = "LastGdpTopicIsOpen";
            /// <summary>
            /// The inserted 'Group' also keeps this key apart from LastInputAreaHeight, so the two
            /// heights stay separate entries.
            /// </summary>
            public const string LastGroupInputAreaHeight = "LastGroupInputAreaHeight";
            public const string ShowPortrait = "ShowPortrait";
            public const string DefaultMsgDir = "DefaultMsgDir";
            public const string PrintScreenType = "PrintScreenType";
            public const string CurrentPortraitFileInfo = "CurrentPortraitFileInfo";
            public const string WindowState = "WindowState";
            /// <summary>
            /// WindowState and GroupWindowState differ by the 'Group' prefix and are two entries.
            /// </summary>
            public const string GroupWindowState = "GroupWindowState";
            public const string ShowPersonalGroupDetail = "ShowPersonalGroupDetail";
            public const string FetionEmotionEnabled = "FetionEmotionEnabled";
            public const string CustomEmotionEnabled = "CustomEmotionEnabled";
            public const string ConversationBackgroundImage = "ConversationBackgroundImage";

            public const string MutiChatProtrialVisible = "MutiChatProtrialVisible";
            public const string SetUnifiedFontEnabled = "SetUnifiedFontEnabled";
            /// <summary>
            /// This has the same string as MainWindowSetting.HotKeyCaptureScreen.
            /// </summary>
            public const string HotKeyCaptureScreen = "HotKeyCaptureScreen";
        }

        public class UserSystemSetting
        {
            public const string NN_Root = "UserSystemSetting";
        }

        public class SoundSetting
        {
            public const string NN_Root = "SoundSetting";
            /// <summary>
            /// Among the Enabled keys, only SoundEnabled has 'Sound' in its string. OnlineEnabled
            /// through LudgeEnabled are unprefixed, unlike the Notify keys below.
            /// </summary>
            public const string SoundEnabled = "SoundEnabled";
            public const string OnlineEnabled = "OnlineEnabled";
            public const string MsgEnabled = "MsgEnabled";
            public const string SysEnabled = "SysEnabled";
            public const string LudgeEnabled = "LudgeEnabled";
            /// <summary>
            /// OnlineNotify through LudgeNotify prefix their strings with 'Sound'. That keeps them
            /// apart from the 'OnlineNotify' keys of TipWindowSetting and UserSetting, even in one
            /// container.
            /// </summary>
            public const string OnlineNotify = "SoundOnlineNotify";
            public const string MsgNotify = "SoundMsgNotify";
            public const string SysNotify = "SoundSysNotify";
            public const string LudgeNotify = "SoundLudgeNotify";
        }

        public class MsgHistorySetting
        {
            /// <summary>
            /// The key spells out 'delete-', whereas SystemSetting.UriDelPortrait uses
            /// 'del-portrait'. The shortened member names do not show which form each key takes.
            /// </summary>
            public const string UriDelMsgHistory = "delete-msg-history";
            public const string UriQueryMsgHistory = "query-msg-history";
            /// <summary>
            /// 'MsgHistoryPageSize' is separate from SystemSetting.SearchGroupPageSize, which is
            /// the hyphenated lower-case 'searchgroup-pagesize'.
            /// </summary>
            public const string MsgHistoryPageSize = "MsgHistoryPageSize";
            public const string MsgHistoryColor = "MsgHistoryColor";
        }

        public class WindowsUserSetting
        {
            public const string AutoStart = "AutoStart";
        }

        public class SmsSetting
        {
            /// <summary>
            /// These three keys are PascalCase and share only the 'NoSms' start. None of them
            /// matches the plain 'sms' keys in SvcNo or Presence.
            /// </summary>
            public const string NoSmsLogedOut = "NoSmsLogedOut";
            public const string NoSmsHours = "NoSmsHours";
            public const string NoSmsSetTime = "NoSmsSetTime";
        }

        public class CarrierSetting
        {
            public const string AdWord = "AdWord";
            public const string CarrierShortName = "CarrierShortName";
            public const string CarrierFullName = "CarrierFullName";
            public const string CarrierEnglishName = "CarrierEnglishName";
            public const string ZenmevioServiceLocalName = "ZenmevioServiceLocalName";
            public const string ZenmevioServiceEnglishName = "ZenmevioServiceEnglishName";
            public const string SupportedLanguages = "SupportedLanguages";
            public const string MatchSubscribeNeeded = "MatchSubscribeNeeded";
            public const string MatchServiceEnabled = "MatchServiceEnabled";
            public const string SupportOtherCarrier = "SupportOtherCarrier";
            public const string SupportFederation = "SupportFederation";
            /// <summary>
            /// This is bound to the outer Version constant, so it always holds that string and
            /// changes with it. FixedClientSetting.Version is a separate key, "Version", with a
            /// capital first letter.
            /// </summary>
            public const string Version = Core.PropertyKey.Version;
        }

        public class FixedClientSetting
        {
            public const string NavigatorServerUri = "Navigator";
            /// <summary>
            /// The key is 'NavigatorCandidateIP', built on NavigatorServerUri's 'Navigator' rather
            /// than on the member name. TestConnectionUrlCandidateIP below, by contrast, matches
            /// its member exactly.
            /// </summary>
            public const string NavigatorServerUriCandidateIP = "NavigatorCandidateIP";
            public const string DefaultLanguage = "DefaultLanguage";
            public const string DebugEdtion = "DebugEdtion";
            public const string SupportVodafone = "SupportVodafone";
            public const string TraceEnabled = "TraceEnabled";
            public const string ShowChatTime = "ShowChatTime";
            /// <summary>
            /// This differs from PropertyKey.Version only in the case of its first letter. Whether
            /// the two keys collide depends on how the store compares names.
            /// </summary>
            public const string Version = "Version";
            public const string BuildDate = "BuildDate";
            public const string SelfServiceUrl = "SelfServiceUrl";
            public const string Debug_ConnectionType = "Debug_ConnectionType";
            public const string Debug_LiveUpdateSwitch = "Debug_LiveUpdateSwitch";
            public const string Debug_LiveUpdateUrl = "Debug_LiveUpdateUrl";
            public const string Debug_RelayOrBlockUrl = "Debug_RelayOrBlockUrl";
            public const string HTKeepAliveInterval = "HTKeepAliveInterval";
            public const string HTMode = "HTMode";
            public const string Debug_STUNServerUrl = "Debug_STUNServerUrl";
            public const string HelpPage = "HelpPage";
            public const string TestConnectionUrl = "TestConnectionUrl";
            public const string TestConnectionUrlCandidateIP = "TestConnectionUrlCandidateIP";
            public const string LoggerArgs = "LoggerArgs";
            public const string ChangePasswordNo = "ChangePasswordNo";
            public const string LinkType = "LinkType";
            public const string Branch = "Branch";
            public const string SingleInstance = "SingleInstance";
            /// <summary>
            /// Unlike the other Debug_ members, this member name has no underscore, but its key
            /// does. Code that writes this key by hand must include 'Debug_'.
            /// </summary>
            public const string DebugMobileEmailCheckInterval = "Debug_MobileEmailCheckInterval";
            /// <summary>
            /// 'ShareContentType' is separate from FileShareSetting.ForbiddenShareContentType
            /// ('forbidden-share-content-type'), and neither key reaches the other's entry.
            /// </summary>
            public const string ShareContentType = "ShareContentType";
            public const string Debug_MiniPageUrl = "Debug_MiniPageUrl";
            public const string EnableFetionShow = "EnableFetionShow";
            public const string PublicKey = "PublicKey";
            public const string IV = "IV";
            /// <summary>
            /// This is PascalCase, so it is a different key from
            /// SysClientSetting.NN_EnableGameToolbar ("enable-game-toolbar").
            /// </summary>
            public const string EnableGameToolbar = "EnableGameToolbar";

        }

        public class SkingSetting
        {
            public const string SkinName = "SkinName";
        }

        public class MiniPageUserSetting
        {
            /// <summary>
            /// AutoShow appears nowhere else in this class. MainWindowSetting's AutoPopup and
            /// SysClientSetting.NN_MiniPageEnable are different keys.
            /// </summary>
            public const string AutoShow = "AutoShow";
        }

        public class UILayoutSetting
        {
            public const string ChanelItemSetting = "ChanelItemSetting";
        }

        public static class ContactInfo
        {
            /// <summary>
            /// AddContactTime, AddBuddyTime and AcceptAddBuddyTime are three separate keys. Because
            /// keys match only whole, 'AddBuddyTime' never finds the entry under
            /// 'AcceptAddBuddyTime'.
            /// </summary>
            public const string AddContactTime = "AddContactTime";
            public const string AddBuddyTime = "AddBuddyTime";
            public const string AcceptAddBuddyTime = "AcceptAddBuddyTime";
            public const string LastChatTime = "LastChatTime";
            /// <summary>
            /// LocalName is the hyphenated 'local-name', while ContactName below is the PascalCase
            /// 'ContactName', so they are separate entries.
            /// </summary>
            public const string LocalName = "local-name";
            public const string TotalChatCount = "TotalChatCount";
            public const string ContactFrequency = "ContactFrequency";
            public const string ContactName = "ContactName";
            /// <summary>
            /// 'ContactNameAbbr' is not PersonalInfo.NameAbbr ('NameAbbr'); the extra 'Contact'
            /// keeps the two entries apart.
            /// </summary>
            public const string ContactNameAbbr = "ContactNameAbbr";
            public const string ContactFlag = "ContactFlag";
            /// <summary>
            /// 'online-notify' is hyphenated, so it is distinct from the PascalCase 'OnlineNotify'
            /// keys in TipWindowSetting and UserSetting.
            /// </summary>
            public const string OnlineNotify = "online-notify";
            /// <summary>
            /// 'Provision' differs from PersonalInfo.Provisioning ('provisioning') in both ending
            /// and case, so they are separate entries.
            /// </summary>
            public const string Provision = "Provision";
            public const string Portrait = "Portrait";
        }

        /// <summary>
        /// Name's 'name' is also PersonalInfo.Name, and Desc's 'desc' is also Presence.Text, so
        /// these coincide wherever both groups use one container. ID's 'id' differs from
        /// PersonalInfo.User_ID's 'user-id'.
        /// </summary>
        public static class ExServiceSetting
        {
            public const string ID = "id";
            public const string Name = "name";
            public const string Fullname = "fullname";
            public const string Fee = "fee";
            public const string Desc = "desc";
        }

        public static class PersonalInfo
        {
            public const string Sid = "sid";
            public const string Uri = "uri";
            /// <summary>
            /// NameAbbr and NicknameAbbr are PascalCase, while Name and Nickname below are 'name'
            /// and 'nickname'. Each abbreviated key and its full key are separate entries in
            /// different styles.
            /// </summary>
            public const string NameAbbr = "NameAbbr";
            public const string NicknameAbbr = "NicknameAbbr";
            public const string MobileNo = "MobileNo";
            public const string MobileType = "MobileType";
            public const string Age = "Age";
            /// <summary>
            /// This has the same string as ContactInfo.Portrait.
            /// </summary>
            public const string Portrait = "Portrait";
            /// <summary>
            /// PortraitMedium and PortraitSmall each add a size word to 'Portrait', giving three
            /// distinct entries. PortraitCrc below is the hyphenated 'portrait-crc'.
            /// </summary>
            public const string PortraitMedium = "PortraitMedium";
            public const string PortraitSmall = "PortraitSmall";	
			public const string DisplayName = "DisplayName";
            /// <summary>
            /// Sid, Uri and User_ID hold three different strings, so none of them stands in for
            /// another.
            /// </summary>
            public const string User_ID = "user-id";
            public const string Name = "name";
            public const string Nickname = "nickname";
            /// <summary>
            /// This has the same string as Impresa below, so MoodPhrase and Impresa name one
            /// profile field. Presence.MoodPhrase is a different key ("MoodPhrase") and is not this
            /// one.
            /// </summary>
            public const string MoodPhrase = "impresa";
            /// <summary>
            /// This is distinct from MobileNo ("MobileNo") above, since the strings differ in case
            /// and hyphen. Mobile_No1 to Mobile_No3 follow this hyphenated form with a digit
            /// suffix.
            /// </summary>
            public const string Mobile_No = "mobile-no";
            public const string Gender = "gender";
            public const string BirthDate = "birth-date";
            /// <summary>
            /// The key is the short 'nation', not the member's full word, and only 'nation'
            /// matches.
            /// </summary>
            public const string Nationality = "nation";
            public const string Province = "province";

            public const string Provisioning = "provisioning";
            public const string City = "city";
            public const string UserRegion = "user-region";
            public const string CarrierRegion = "carrier-region";
            /// <summary>
            /// 'email' is separate from PersonalEmail, WorkEmail, OtherEmail and PrimaryEmail
            /// below; each of the five strings is its own entry.
            /// </summary>
            public const string Email = "email";
            public const string LunarAnimal = "lunar-animal";
            public const string Horoscope = "horoscope";
            public const string BloodType = "blood-type";
            public const string Occupation = "occupation";
            public const string Interest = "interest";
            /// <summary>
            /// This duplicates MoodPhrase's value, so reading through either member gives the same
            /// field.
            /// </summary>
            public const string Impresa = "impresa";
            /// <summary>
            /// The three phone keys share the '-phone' ending but are distinct. The mobile-no keys
            /// hold other entries again.
            /// </summary>
            public const string HomePhone = "home-phone";
            public const string WorkPhone = "work-phone";
            public const string OtherPhone = "other-phone";
            public const string PersonalEmail = "personal-email"; 
            public const string WorkEmail = "work-email"; 
            public const string OtherEmail = "other-email";
            public const string PrimaryEmail = "primary-email";
            /// <summary>
            /// The key is just 'alias', with none of the member name's wording.
            /// </summary>
            public const string MobileMailAlias = "alias";
            public const string Company = "company"; 
            public const string CompanyWebsite = "company-website";
            public const string JobTitle = "job-title";
            public const string PortraitCrc = "portrait-crc";//Hashcode of portrait
            public const string IvrEnabled = "ivr-enabled";
            public const string Notes = "profile";//自我简介
            public const string IsBirthdayValid = "birthday-valid";
            public const string ScoreLevel = "score-level";//积分等级数字
            public const string FeikeReadVersion = "feike-read-version";

            public const string SetPwdQuestion = "set-pwd-question";//是否设置密保

            public const string Mobile_No1 = "mobile-no1";//手机1

            public const string Mobile_No2 = "mobile-no2";//手机2

            public const string Mobile_No3 = "mobile-no3";//手机3

            /// <summary>
            /// 'company-address' is a separate entry from Company's 'company'; the shared start
            /// does not link them.
            /// </summary>
            public const string CompanyAddress = "company-address";//公司地址

            public const string HomeAddress = "home-address";//家庭地址
        }

        public static class Presence
        {
            public const string Value = "value";
            /// <summary>
            /// The member is called Text, but the key is "desc", the same string as
            /// ExServiceSetting.Desc.
            /// </summary>
            public const string Text = "desc";
            public const string MoodPhrase = "MoodPhrase";
            /// <summary>
            /// device-type, device-caps and device-id share the 'device-' start, while
            /// PhoneStatus's 'mobile-device-status' has it in the middle. All four are distinct.
            /// </summary>
            public const string DeviceType = "device-type";
            public const string DeviceCaps = "device-caps";
            public const string DeviceId = "device-id";
            /// <summary>
            /// 'ExtInfo' is the same string as UserSetting.ExtInfo, so the two coincide wherever
            /// both groups read one container.
            /// </summary>
            public const string ExtInfo = "ExtInfo";
            public const string SmsStatus = "sms";
            public const string Show = "show";
            public const string Listening = "listening";
            public const string Meeting = "meeting";
            public const string Location = "location";
            public const string PhoneStatus = "mobile-device-status";
            /// <summary>
            /// The key 'ring-back-tone' spells out words that the member name shortens, and it
            /// matches no 'crbt-' key.
            /// </summary>
            public const string ColorRbt = "ring-back-tone";
            /// <summary>
            /// CrbtToBuddy and ShowCrbtToBuddyText both contain 'crbt-to-buddy' but are separate
            /// entries. CrbtToMe differs in its last word.
            /// </summary>
            public const string CrbtToBuddy = "crbt-to-buddy";
            public const string CrbtToMe = "crbt-to-me";
            public const string ShowCrbtToBuddyText = "show-crbt-to-buddy-text";                  
            public const string Feike = "feike";
        }

        public static class ScoreInfo
        {
            /// <summary>
            /// Together with MinScoreLevel this bounds a span of 82 whole numbers, 0 through 81,
            /// counting both ends.
            /// </summary>
            public const int MaxScoreLevel = 81;
            /// <summary>
            /// A check written as MinScoreLevel &lt;= level &amp;&amp; level &lt;= MaxScoreLevel
            /// admits 0 and 81 and rejects -1 and 82. Using &lt; on the upper side would stop at 80
            /// instead.
            /// </summary>
            public const int MinScoreLevel = 0;
        }

        public static class SystemSetting
        {
            public const string NN_Root = "SystemSetting";
            /// <summary>
            /// 'service-no' is a section name here. The SvcNo group above holds keys such as 'sms',
            /// but none equal to this string.
            /// </summary>
            public const string NN_ServiceNo = "service-no";
            public const string NN_Parameters = "parameters";
            /// <summary>
            /// NN_Servers ('servers') and NN_Services ('services') differ by two letters and are
            /// separate sections, so using one member in place of the other reads the wrong
            /// section.
            /// </summary>
            public const string NN_Servers = "servers";
            public const string NN_HttpApplications = "http-applications";
            public const string NN_Hints = "hints";
            public const string NN_ClientConfig = "client-config";
            public const string NN_Services = "services";

            /// <summary>
            /// This has the same string as FixedClientSetting.NavigatorServerUri.
            /// </summary>
            public const string Navigator = "Navigator";
            public const string Carrier = "carrier";
            public const string ClientVersion = "ClientVersion";
            public const string Domain = "Domain";
            /// <summary>
            /// MaxBuddyNum is 'max-buddies' and MaxGroupNum is 'max-buddy-list'. They are close in
            /// text but separate entries, and the word 'group' appears in neither key.
            /// </summary>
            public const string MaxBuddyNum = "max-buddies";
            public const string MaxBlackList = "max-blacklist";
            public const string MaxChatFriendNum = "max-chat-buddies";
            public const string MaxGroupNum = "max-buddy-list";
            public const string MaxMsgLenOnline = "max-msg-length";
            public const string MaxMsgLenSmsOnline = "max-sms-length";
            /// <summary>
            /// The key is 'max-msg-convert-sms', wording the member name does not follow; only the
            /// string matches.
            /// </summary>
            public const string MaxSmsNumPerMsg = "max-msg-convert-sms";
            public const string MaxUnicodeSmsLen = "max-sms-unicode";
            /// <summary>
            /// BatchSmsMaxReceivers and BatchDirectSmsMaxReceivers differ only by the 'directsms'
            /// wording, which is enough to keep them two entries.
            /// </summary>
            public const string BatchSmsMaxReceivers = "batch-sms-max-receivers";
            public const string BatchDirectSmsMaxReceivers = "batch-directsms-max-receivers";
            public const string MaxEmotionPicSize = "max-emotion-pic-size";
            public const string MaxEmotionPicRect = "max-emotion-pic-rect";
            public const string GroupCategoryVersion = "groupcategory-version";
            public const string MaxSuperadminCount = "max-superadmin-count";
            /// <summary>
            /// 'max-joingroup-count' is the start of MaxJoinGroupInviteCount's
            /// 'max-joingroup-invite-count', but keys match whole, so the two never collide.
            /// </summary>
            public const string MaxJoingroupCount = "max-joingroup-count";
            public const string MaxGroupadminCount = "max-groupadmin-count";
            public const string MaxGroupuserCount = "max-groupuser-count";
            public const string MaxJoinGroupInviteCount = "max-joingroup-invite-count";
            public const string MaxDailySMSTime = "max-daily-sms-time";
            public const string MaxMonthSMSTime = "max-month-sms-time";
            public const string SearchGroupPageSize = "searchgroup-pagesize";
            public const string MaxNumForIVR = "max-ivr-participants";
            public const string TimeoutForIVRInvite = "ivr-invite-timeout";
            public const string XenoImLifeTime = "xeno-im-lifetime";
            public const string PortraitFileType = "portrait-file-type";
            /// <summary>
            /// The three portrait address keys have no '-url' suffix, while the three emotion keys
            /// below all end in '-url'. A key built from one set's pattern will miss the other set.
            /// </summary>
            public const string UriDelPortrait = "del-portrait";
            public const string UriSetPortrait = "set-portrait";
            /// <summary>
            /// The key says 'get-', not the member's Download, and only 'get-portrait' matches.
            /// </summary>
            public const string UriDownloadPortrait = "get-portrait";
            public const string UriCheckEmotion = "check-emotion-pic-url";
            public const string UriSetEmotion = "set-emotion-pic-url";
            public const string UriGetEmotion = "get-emotion-pic-url";
            /// <summary>
            /// This holds the same string as UriSetPortrait, so both members address one entry.
            /// Giving either of them a new value splits them into two separate entries.
            /// </summary>
            public const string UriUploadPortrait = "set-portrait";
            /// <summary>
            /// MaxPortraitUnit and MaxPortraitContentLength are PascalCase, unlike the hyphenated
            /// portrait address keys above, and each is a separate entry.
            /// </summary>
            public const string MaxPortraitUnit = "MaxPortraitUnit";
            public const string MaxPortraitContentLength = "MaxPortraitContentLength";
            /// <summary>
            /// The strings of ParamsVerion and HttpAppUriVerion repeat the member spelling letter
            /// for letter, while ServicesVersion spells 'Version'. Each key must be written exactly
            /// as it stands.
            /// </summary>
            public const string ParamsVerion = "ParamsVerion";
            public const string HttpAppUriVerion = "HttpAppUriVerion";
            public const string HintsVer = "HintsVer";
            public const string ServicesVersion = "ServicesVersion";
            public const string NewBuddyTextDays = "NewBuddyTextDays";
            public const string PasswordStrength = "password-strength";
            public const string ScoreConfig = "score-config";
            /// <summary>
            /// The keys say 'personal' and 'contact' before 'blog-info', where the member names use
            /// other words; only the strings are matched.
            /// </summary>
            public const string UriGetUserFeikeInfo = "get-personal-blog-info";
            public const string UriGetFriendFeikeInfo = "get-contact-blog-info";
            /// <summary>
            /// From UriGetMda through UriRtmConfig, every address key ends in '-url', unlike
            /// UriGetUserFeikeInfo and UriGetFriendFeikeInfo above.
            /// </summary>
            public const string UriGetMda = "mda-mms-url";
            public const string UriWeatherInfo = "weather-info-url";
            public const string UriUploadFeipdata = "upload-feipdata-url";
            public const string UriGetFeiptactic = "get-feiptactic-url";
            public const string UriComplaininfo = "complain-info-url";
            public const string LiteUserFreeSmsCount = "liteuser-freesms-count";
            /// <summary>
            /// UriUserPicCode and UriUserSmsCode differ only by 'pic' versus 'sms' inside one word,
            /// so each entry needs its own member.
            /// </summary>
            public const string UriUserPicCode = "get-userpic-code";
            public const string UriUserSmsCode = "get-usersms-code";
            public const string UriRtmConfig = "get-rtm-config-url";
        }

        public static class UserSetting
        {
            /// <summary>
            /// 'experience' is not JionExperienceImprovement's key, which repeats the full
            /// PascalCase member name; the two never share an entry.
            /// </summary>
            public const string AN_Experience = "experience";
            public const string AN_SaveMms = "save-mms";
            public const string NN_CustomConfig = "custom-config";
            public const string AN_SaveXenoMsg = "save-xeno-msg";
            /// <summary>
            /// AN_WeatherCity and AN_WeatherRegion are separate from WeatherReportSetting,
            /// CustomWeatherSetting and SystemSetting.UriWeatherInfo. All five strings are
            /// distinct.
            /// </summary>
            public const string AN_WeatherCity = "weather-city";
            public const string AN_WeatherRegion = "weather-region";
            /// <summary>
            /// The string is "CfgVersion", while CustomCfgVerion's string keeps the member's own
            /// spelling. Stored keys follow the strings, not the member names.
            /// </summary>
            public const string CfgVerion = "CfgVersion";
            public const string CustomCfgVerion = "CustomCfgVerion";
            public const string Value = "Value";
            /// <summary>
            /// 'MoodPhrases' is one letter longer than Presence.MoodPhrase's 'MoodPhrase', and
            /// neither is PersonalInfo's 'impresa'. All three are separate entries.
            /// </summary>
            public const string MoodPhrases = "MoodPhrases";
            public const string CustomerPresences = "CustomerPresences";
            public const string AutoReplies = "AutoReplies";
            public const string ExtInfo = "ExtInfo";
            public const string Phrases = "Phrases";
            public const string JionExperienceImprovement = "JionExperienceImprovement";
            public const string StoreMsgAtServer = "StoreMsgAtServer";
            public const string MainWindowSetting = "MainWindowSetting";
            /// <summary>
            /// The string is 'TipWinodwSetting', which differs from TipWindowSetting.NN_Root
            /// ('TipWindowSetting') in two letters. Unlike MainWindowSetting, SensorSetting and
            /// ConversationSetting here, this member does not reach its group's NN_Root.
            /// </summary>
            public const string TipWinodwSetting = "TipWinodwSetting";
            /// <summary>
            /// MainWindowSetting, SensorSetting and ConversationSetting here equal the NN_Root of
            /// the nested classes with the same names. Either member reaches the same section name.
            /// </summary>
            public const string SensorSetting = "SensorSetting";
            public const string ConversationSetting = "ConversationSetting";
            /// <summary>
            /// This string differs from LongSMSSetting's "LongSMS", so data stored under one key is
            /// not found through the other.
            /// </summary>
            public const string LongSMSSetting_Old = "LongSMSSetting";
            public const string LongSMSSetting = "LongSMS";
            public const string SOLDETIASetting = "SOLDETIASetting";
            public const string HiddenTab = "HiddenTab";
            public const string HiddenBanner = "HiddenBanner";
            public const string HiddenMsgType = "HiddenMsgType";
            public const string HideNotifyOnClickX = "HideNotifyOnClickX";
            public const string MiniMainWndOnClickX = "MiniMainWndOnClickX";
            public const string ExitOnClickX = "ExitOnClickX";
            public const string ColorSetting = "ColorSetting";
            public const string OpacitySetting = "OpacitySetting";
            /// <summary>
            /// This has the same string as SkingSetting.SkinName, so both members address one
            /// stored skin entry.
            /// </summary>
            public const string SkinSetting = "SkinName";
            public const string WeatherReportSetting = "WeatherReportSetting";
            public const string CustomWeatherSetting = "CustomWeatherSetting";
            public const string LogonScorePop = "LogonScorePop";
            public const string NewMessageNotify = "NewMessageNotify";
            public const string OnlineNotify = "OnlineNotify";
            public const string DirectSMSSign = "DirectSMSSign";
            /// <summary>
            /// This string is hyphenated lower case, unlike DirectSMSSign and DirectSMSResult, and
            /// each key matches only as written.
            /// </summary>
            public const string DirectSMSRec = "directsms-rec";
            public const string DirectSMSResult = "DirectSMSResult";
            public const string SetPwdQuestion = "SetPwdQuestion";
            /// <summary>
            /// The key reads 'ShowMsgIfTelStop', with 'If' where the member says When; only the
            /// string matches.
            /// </summary>
            public const string ShowMsgWhenTelStop = "ShowMsgIfTelStop";
        }
    }
}
