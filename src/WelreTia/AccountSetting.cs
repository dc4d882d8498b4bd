/*
 * Holds one account's preferences as nullable fields, where null means the user never chose a
 * value and the getter then supplies a default, mostly read from the owner's fixed client settings
 * each time. Setters compare the new value with the effective getter value, then store it, record
 * it with SetExtendData and raise the owner's change notice; a few also ask open conversation
 * windows to reload. Load fills the fields from a settings XML node, and SaveAllSettings writes
 * back the fields that hold a value. UpdateConfingLock and its Disposer bracket a batch edit,
 * copying defaults into unset fields first and raising one final change at the end.
 */
using System;
using Zenmevio.Common;
using System.Xml;
using Zenmevio.Client.Base;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using System.Xml.XPath;
using Zenmevio.Utils;

namespace WelreTia
{
    /// <summary>
    /// Per-account preferences. Null fields mean "not set by the user", and getters then fall back
    /// to fixed client defaults; only non-null fields are persisted.
    /// </summary>
    public class AccountSetting : UserItemBase
    {
        /// <summary>
        /// Every nullable field below stays null until Load finds its key, a setter stores a value,
        /// or UpdateConfingLock copies the current default into it.
        /// </summary>
        private bool? _showMessageToSMS;
        private bool? _showMessageToNet;
        private MessageOrder? _messageOrder;
        private int? _messageBubbleBackgroundIndex;
        private bool? _autoReplyEnabled;
        private int? _autoReplyIndex;
        private string[] _autoReplies;
        private BlockList _blockList;
        private ColleagueDisplayOption? _colleagueDisplayOption;
        private bool? _showMobileUser;
        private bool? _showeMailUser;
        private string _showAsMyselfPhoneNumber;
        private bool? _notifyWhenLogined;
        private bool? _notifyWhenBuddyWillArrive;
        private bool? _notifyWhenFellowOffLine;
        private bool? _notifyWhenFellowNewSMS;
        private string _defaultFontName;
        private int? _defaultFontStyleIntValue;
        private string _defaultFontSize;
        private string _defaultFontColor;
        private string _defaultImagePath;
        private string _defaultInkImagePath;
        private LongSMSSetting? _longSmsSetting;
        private bool _messageClearedConfined;
        private bool? _enableAnimation;
        /// <summary>
        /// These two are plain bools with no unset state: Load gives CompareEmotionNames true and
        /// CompareEmotionPicChangeNames false when their keys are missing.
        /// </summary>
        private bool _compareEmotionNames;
        private bool _compareEmotionPicChangeNames;
        /// <summary>
        /// Plain bool with no unset state: Load derives it from an integer key through
        /// SafetyVisible.IsEnabled, and SaveAllSettings writes that key only when this is false.
        /// </summary>
        private bool _isVideoEffectVisible;

        private NotifyIndentityOptions? _notifyIndentityOption;
        /// <summary>
        /// Backs PersonalSignature and is persisted under the key "PersonalStatus".
        /// </summary>
        private string _personalStatus;

        /// <summary>
        /// The owner supplies the fixed default settings, the mobile number used as the save key
        /// and the conversation list, and it receives every change notice.
        /// </summary>
        private User _owner;
        private bool? _supportPhoneMusic;


        /// <summary>
        /// 配置文件版本
        /// </summary>
        public Version Version { get; private set; }

        /// <summary>
        /// Internal, so settings are created only inside this assembly, and always bound to one
        /// non-null User.
        /// </summary>
        internal AccountSetting(User owner)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            _owner = owner;
            Version = new Version(0, 0, 0, 0);
        }

        /// <summary>
        /// Returned by UpdateConfingLock. Disposing reassigns every snapshot value through its
        /// setter so that changes persist and notify, then reloads open windows and raises one
        /// final change.
        /// </summary>
        sealed class Disposer : IDisposable
        {
            AccountSetting _parent;

            internal Disposer(AccountSetting parent)
            {
                _parent = parent;
            }

            #region IDisposable 成员

            /// <summary>
            /// The .Value reads below throw InvalidOperationException if UpdateConfingLock did not
            /// run first, because that call is what fills every nullable field.
            /// </summary>
            void IDisposable.Dispose()
            {
                // Each setter compares with its getter, which now returns this same field, so most
                // of these assignments find no difference and return early; a value changed during
                // the batch was already stored, persisted and announced when it was set.
                _parent.MessageOrder = _parent._messageOrder.Value;
                _parent.MessageBubbleBackgroundIndex = _parent._messageBubbleBackgroundIndex.Value;
                _parent.AutoReplyEnabled = _parent._autoReplyEnabled.Value;
                _parent.AutoReplyIndex = _parent._autoReplyIndex.Value;
                _parent.ColleagueDisplayOption = _parent._colleagueDisplayOption.Value;
                _parent.ShowMessageToSMS = _parent._showMessageToSMS.Value;
                _parent.ShowMessageToNet = _parent._showMessageToNet.Value;
                _parent.ShowMobileUser = _parent._showMobileUser.Value;
                _parent.ShowEmailUser = _parent._showeMailUser.Value;
                // String fields are passed as they stand, without .Value.
                _parent.ShowAsMyselfPhoneNumber = _parent._showAsMyselfPhoneNumber;
                _parent.NotifyWhenLogined = _parent._notifyWhenLogined.Value;
                _parent.NotifyWhenBuddyWillArrive = _parent._notifyWhenBuddyWillArrive.Value;
                _parent.NotifyWhenFellowOffLine = _parent._notifyWhenFellowOffLine.Value;
                _parent.NotifyWhenFellowNewSMS = _parent._notifyWhenFellowNewSMS.Value;
                _parent.DefaultFontName = _parent._defaultFontName;
                _parent.DefaultFontSize = _parent._defaultFontSize;
                _parent.DefaultFontStyleIntValue = _parent._defaultFontStyleIntValue.Value;
                _parent.DefaultFontColor = _parent._defaultFontColor;
                _parent.DefaultImagePath = _parent._defaultImagePath;
                _parent.DefaultInkImagePath = _parent._defaultInkImagePath;
                _parent.LongSMSSetting = _parent._longSmsSetting.Value;
                // MessageClearedConfined's setter has no equality check, so this assignment always
                // raises a change notice.
                _parent.MessageClearedConfined = _parent._messageClearedConfined;
                // EnableAnimation defaults to true when never set.
                _parent.EnableAnimation = _parent._enableAnimation == null || (bool)_parent._enableAnimation;
                _parent.NotifyIndentityOption = _parent._notifyIndentityOption.Value;
                _parent.IsVideoEffectVisible = _parent._isVideoEffectVisible;
                _parent.SupportPhoneMusic = _parent._supportPhoneMusic.Value;

                if (_parent._owner.ConversationManager != null)
                {
                    foreach (var conv in _parent._owner.ConversationManager.FindAllConversation())
                    {
                        if (conv.OwnerFormCreated)
                        {
                            // SafeRaiseChanged_ReloadUIConfig itself walks every open window; this
                            // loop only decides whose BizOperation carries the requests, one call
                            // per conversation that has a window.
                            _parent.SafeRaiseChanged_ReloadUIConfig(conv.BizOperation);
                        }
                    }
                }
                // Cleared before the final notice, so listeners that check IsSettingChanging see
                // the batch as finished.
                _parent.IsSettingChanging = false;
                _parent.SafeRaiseChanged(_parent._owner.BizOperation);
            }
            #endregion
        }

        /// <summary>
        /// Starts a batch edit. Each unset field is snapshotted from its current effective value,
        /// so the Disposer's .Value reads cannot hit null, and IsSettingChanging is raised until
        /// dispose.
        /// </summary>
        internal IDisposable UpdateConfingLock()
        {
            // A value the user already set is kept; an unset field receives its current default.
            // After this, every field snapshotted here is non-null, so SaveAllSettings writes all
            // of them, defaults included, from then on. A second call before dispose finds nothing
            // null and changes no value.
            if (_messageOrder == null)
                _messageOrder = MessageOrder;

            if (_messageBubbleBackgroundIndex == null)
                _messageBubbleBackgroundIndex = MessageBubbleBackgroundIndex;

            if (_autoReplyEnabled == null)
                _autoReplyEnabled = AutoReplyEnabled;

            if (_autoReplyIndex == null)
                _autoReplyIndex = AutoReplyIndex;

            if (_colleagueDisplayOption == null)
                _colleagueDisplayOption = ColleagueDisplayOption;

            if (_showMessageToSMS == null)
                _showMessageToSMS = ShowMessageToSMS;

            if (_showMessageToNet == null)
                _showMessageToNet = ShowMessageToNet;

            if (_showMobileUser == null)
                _showMobileUser = ShowMobileUser;

            if (_showeMailUser == null)
                _showeMailUser = ShowEmailUser;

            // For this string the default is the PSTN part of the account's mobile number, so that
            // derived number is frozen into the field as though the user had chosen it.
            if (_showAsMyselfPhoneNumber == null)
                _showAsMyselfPhoneNumber = ShowAsMyselfPhoneNumber;

            if (_notifyWhenLogined == null)
                _notifyWhenLogined = NotifyWhenLogined;

            if (_notifyWhenBuddyWillArrive == null)
                _notifyWhenBuddyWillArrive = NotifyWhenBuddyWillArrive;

            if (_notifyWhenFellowOffLine == null)
                _notifyWhenFellowOffLine = NotifyWhenFellowOffLine;

            if (_notifyWhenFellowNewSMS == null)
                _notifyWhenFellowNewSMS = NotifyWhenFellowNewSMS;

            if (_defaultFontName == null)
                _defaultFontName = DefaultFontName;

            if (_defaultFontSize == null)
                _defaultFontSize = DefaultFontSize;

            if (_defaultFontStyleIntValue == null)
                _defaultFontStyleIntValue = DefaultFontStyleIntValue;

            if (_defaultFontColor == null)
                _defaultFontColor = DefaultFontColor;

            if (_defaultImagePath == null)
                _defaultImagePath = DefaultImagePath;

            if (_defaultInkImagePath == null)
                _defaultInkImagePath = DefaultInkImagePath;

            if (_longSmsSetting == null)
                _longSmsSetting = LongSMSSetting;

            if (_enableAnimation == null)
                _enableAnimation = EnableAnimation;

            if (_notifyIndentityOption == null)
                _notifyIndentityOption = NotifyIndentityOption;

            if (_supportPhoneMusic == null)
                _supportPhoneMusic = SupportPhoneMusic;

            _isVideoEffectVisible = IsVideoEffectVisible;

            // Raised only after the snapshots. Property setters used during the batch still store,
            // persist and notify one by one; the flag stays set until the returned Disposer is
            // disposed.
            IsSettingChanging = true;
            return new Disposer(this);
        }

        #region users

        public MessageOrder MessageOrder
        {
            get
            {
                if (_messageOrder != null) return (MessageOrder)_messageOrder;
                // An unset field reads the fixed default on every access, so a change to the fixed
                // default shows through until the user picks a value.
                return ((FixedSetting)_owner.Configuration.FixedClientSetting).ConversationSetting.DefaultMessageOrder;
            }
            set
            {
                // Comparing with the getter means that setting the default value on an unset field
                // stores nothing.
                if (MessageOrder == value) return;
                _messageOrder = value;
                // The enum is saved as its name text; Load reads the same key back with ReadEnum.
                SetExtendData("MessageOrder", value.ToString());
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        public int MessageBubbleBackgroundIndex
        {
            get
            {
                if (_messageBubbleBackgroundIndex != null) return (int)_messageBubbleBackgroundIndex;
                int index = ((FixedSetting)_owner.Configuration.FixedClientSetting).ConversationSetting.DefaultMessageBubbleBackgroundIndex;
                // Only indexes 0–2 exist; an out-of-range default falls back to 0.
                if (index > 2)
                    return 0;
                return index;
            }
            set
            {
                // Values outside 0–2 are ignored silently rather than throwing.
                if ((value < 0) || (value > 2) || (MessageBubbleBackgroundIndex == value))
                    return;

                _messageBubbleBackgroundIndex = value;
                // Persisted under "MessageBubbleBackground" rather than the property name; Load
                // and SaveAllSettings use the same key.
                SetExtendData("MessageBubbleBackground", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
                // Unlike most setters, this also asks every open conversation window to reload its
                // UI configuration.
                SafeRaiseChanged_ReloadUIConfig(_owner.BizOperation);
            }
        }

        /// <summary>
        /// Asks every open conversation window to reload its UI configuration.
        /// </summary>
        private void SafeRaiseChanged_ReloadUIConfig(AsyncBizOperation op)
        {
            // Every conversation is visited, but only those whose window exists get a reload
            // request, sent through the operation passed in.
            foreach (var conv in _owner.ConversationManager.FindAllConversation())
            {
                if (conv.OwnerFormCreated)
                {
                    op.FireReloadUIConfigInUiThread(new ReloadUIConfigEventArgs(conv.CallId), conv.CalculateCallId);
                }
            }
        }

        /// <summary>
        /// 默认不自动回复
        /// </summary>
        public bool AutoReplyEnabled
        {
            // The default is a fixed false, not taken from the fixed client settings.
            get { return ((_autoReplyEnabled != null) ? (bool)_autoReplyEnabled : false); }
            set
            {
                if (AutoReplyEnabled == value)
                    return;

                _autoReplyEnabled = value;
                // The key is "AutoReplyEnable", matching Load and SaveAllSettings.
                SetExtendData("AutoReplyEnable", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
                // Also asks open windows to reload, like the bubble background setter.
                SafeRaiseChanged_ReloadUIConfig(_owner.BizOperation);
            }
        }

        /// <summary>
        /// 当前使用的是第几个自动回复设置
        /// </summary>   
        public int AutoReplyIndex
        {
            get
            {
                if (_autoReplyIndex != null)
                    return (int)_autoReplyIndex;
                // An unset index reads 0, the first reply slot.
                return 0;
            }
            set
            {
                // Only three auto-reply slots exist, so values outside 0–2 are ignored.
                if (value < 0 || value > 2 || AutoReplyIndex == value)
                    return;

                _autoReplyIndex = value;
                SetExtendData("AutoReplyIndex", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }

        }

        /// <summary>
        /// 自动回复的信息
        /// string[0]是离开
        /// string[1]是忙碌
        /// string[2]是不接电话，我看到后会给你回电话
        /// </summary>   
        public string[] AutoReplies
        {
            get
            {
                // Falls back to the built-in replies until the user saves their own; null is
                // rejected by the setter.
                return _autoReplies ?? StringTable.Conversation.DefaultAutoReplys;
            }
            set
            {
                if (value == null)
                    throw new ArgumentNullException("value");

                // The array is kept by reference, so later changes to the caller's array alter the
                // stored replies without a change notice.
                _autoReplies = value;
                SetExtendData("AutoReplies", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        public ColleagueDisplayOption ColleagueDisplayOption
        {
            get
            {
                if (_colleagueDisplayOption != null)
                    return (ColleagueDisplayOption)_colleagueDisplayOption;
                return ((FixedSetting)_owner.Configuration.FixedClientSetting).ContactSetting.DefaultColleagueDisplayOption;
            }
            set
            {
                if (value == ColleagueDisplayOption)
                    return;

                _colleagueDisplayOption = value;
                SetExtendData("ColleagueDisplayOption", value.ToString());
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        /// <summary>
        /// 控制消息是否记录到系统短信中
        /// </summary>
        public bool SaveToSms
        {
            get
            {
                // Case-insensitive comparison with "True"; any other value, including missing,
                // means false.
                if (string.Compare(((FixedSetting)_owner.Configuration.FixedClientSetting).MessageSetting.SaveToSms, "True", true) == 0)
                    return true;
                return false;
            }
        }

        public bool ShowMessageToNet
        {
            get
            {
                if (_showMessageToNet != null)
                    return (bool)_showMessageToNet;
                return ((FixedSetting)_owner.Configuration.FixedClientSetting).ConversationSetting.DefaultShowMessageToNet;
            }
            set
            {
                if (value == ShowMessageToNet)
                    return;
                _showMessageToNet = value;
                SetExtendData("ShowMessageToNet", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        public bool ShowMessageToSMS
        {
            get
            {
                if (_showMessageToSMS != null)
                    return (bool)_showMessageToSMS;
                return ((FixedSetting)_owner.Configuration.FixedClientSetting).ConversationSetting.DefaultShowMessageToSMS;
            }
            set
            {
                if (value == ShowMessageToSMS)
                    return;
                _showMessageToSMS = value;
                SetExtendData("ShowMessageToSMS", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        /// <summary>
        /// 实名制前的老用户的 ShowMobileUser 值不合法 判断
        /// </summary>
        private bool showMobileUserValid()
        {
            // The first test reads the static User.CurrentUser, while the later ones read this
            // setting's owner.
            if (User.CurrentUser.PersonalInfo.Rigste != PersonalInfo.RealNameRegStatus.Authened) return false;
            if (_showMobileUser == null) return false;
            // Worked cases: not authenticated, or never set, gives false; authenticated with basic
            // service Normal gives true whatever was stored; authenticated with any other service
            // status is valid only when the stored value is true.
            return _owner.PersonalInfo.BasicServiceStatus == ServiceStatus.Normal || (bool)_showMobileUser;
        }

        /// <summary>
        /// 开启的话buddy集合里才有手机用户
        /// </summary>
        public bool ShowMobileUser
        {
            get
            {
                // When the stored value is not valid the fixed default is shown instead, so a
                // stored false can be hidden behind a default of true.
                if (!showMobileUserValid()) return ((FixedSetting)_owner.Configuration.FixedClientSetting).ContactSetting.DefaultShowMobileUser;
                return (bool)_showMobileUser;
            }
            set
            {
                // Compared with the getter, not the field: when the stored value is invalid and
                // the default is true, assigning true returns here and leaves a stored false in
                // place.
                if (ShowMobileUser == value)
                    return;

                _showMobileUser = value;
                SetExtendData("ShowMobileUser", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        /// <summary>
        /// 开启的话buddy集合里才有e信用户
        /// </summary>
        public bool ShowEmailUser
        {
            get
            {
                // With abnormal basic service, an unset or false value falls back to the default.
                // An unset value always falls back to the default; otherwise the stored value is used.
                if (_showeMailUser == null || (_owner.PersonalInfo.BasicServiceStatus != ServiceStatus.Normal && _showeMailUser == false))
                    return ((FixedSetting)_owner.Configuration.FixedClientSetting).ContactSetting.DefaultShoweMailUser;
                return (bool)_showeMailUser;
            }
            set
            {
                if (value == ShowEmailUser)
                    return;
                _showeMailUser = value;
                // The key spelling "ShowEMailUser" is the one Load and SaveAllSettings use.
                SetExtendData("ShowEMailUser", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }


        /// <summary>
        /// 给Buddy显示的自己的号码
        /// </summary>
        public string ShowAsMyselfPhoneNumber
        {
            get
            {
                // Defaults to the PSTN part of the account's own mobile number.
                if (_showAsMyselfPhoneNumber == null)
                    return IicUri.GetPstnPart(_owner.Uri.MobileNo);
                return _showAsMyselfPhoneNumber;
            }
            set
            {
                // Assigning null while the getter gives a number stores null again; the getter
                // then returns to the mobile-derived default and SaveAllSettings skips the key.
                if (value == ShowAsMyselfPhoneNumber)
                    return;
                _showAsMyselfPhoneNumber = value;
                SetExtendData("ShowAsMyselfPhoneNumber", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        /// <summary>
        /// 上线提醒
        /// </summary>
        public bool NotifyWhenLogined
        {
            get
            {
                if (_notifyWhenLogined != null)
                    return (bool)_notifyWhenLogined;
                // The four notify settings share one rule: a stored value wins, otherwise
                // ContactSetting's default is read on each access.
                return ((FixedSetting)_owner.Configuration.FixedClientSetting).ContactSetting.DefaultNotifyWhenLogined;
            }
            set
            {
                if (value == NotifyWhenLogined)
                    return;
                _notifyWhenLogined = value;
                SetExtendData("NotifyWhenLogined", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        /// <summary>
        /// 好友将要上线提醒
        /// </summary>
        public bool NotifyWhenBuddyWillArrive
        {
            get
            {
                if (_notifyWhenBuddyWillArrive != null)
                {
                    return (bool)_notifyWhenBuddyWillArrive;
                }
                else
                    return ((FixedSetting)_owner.Configuration.FixedClientSetting).ContactSetting.DefaultNotifyWhenBuddyWillArrive;
            }
            set
            {
                if (value == NotifyWhenBuddyWillArrive)
                    return;

                _notifyWhenBuddyWillArrive = value;
                SetExtendData("NotifyWhenBuddyWillArrive", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        /// <summary>
        /// 好友下线的时候给予提醒
        /// </summary>
        public bool NotifyWhenFellowOffLine
        {
            get
            {
                if (_notifyWhenFellowOffLine != null)
                    return (bool)_notifyWhenFellowOffLine;
                return ((FixedSetting)_owner.Configuration.FixedClientSetting).ContactSetting.DefaultNotifyWhenFellowOffLine;
            }
            set
            {
                if (value == NotifyWhenFellowOffLine)
                    return;

                _notifyWhenFellowOffLine = value;
                SetExtendData("NotifyWhenFellowOffLine", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        /// <summary>
        /// 好友发来新消息的时候给与提醒
        /// </summary>
        public bool NotifyWhenFellowNewSMS
        {
            get
            {
                if (_notifyWhenFellowNewSMS != null)
                    return (bool)_notifyWhenFellowNewSMS;
                return ((FixedSetting)_owner.Configuration.FixedClientSetting).ContactSetting.DefaultNotifyWhenFellowNewSMS;
            }
            set
            {
                if (value == NotifyWhenFellowNewSMS)
                    return;

                _notifyWhenFellowNewSMS = value;
                SetExtendData("NotifyWhenFellowNewSMS", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        /// <summary>
        /// 信笺字体名称
        /// </summary>
        public string DefaultFontName
        {
            get
            {
                if (_defaultFontName != null)
                    return _defaultFontName;

                // An unset name calls ClientConfig.GetSystemFont on every read; nothing is cached
                // here.
                return ClientConfig.GetSystemFont();
            }

            set
            {
                if (value == DefaultFontName)
                    return;

                _defaultFontName = value;
                SetExtendData("DefaultFontName", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        /// <summary>
        /// 信笺字体大小
        /// </summary>
        public string DefaultFontSize
        {
            get
            {
                if (_defaultFontSize != null)
                    return _defaultFontSize;
                // The size is kept as text, so the setter compares whole strings: "11" and "11.0"
                // count as different values.
                return "11";
            }

            set
            {
                if (value == DefaultFontSize)
                    return;

                _defaultFontSize = value;
                SetExtendData("DefaultFontSize", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        /// <summary>
        /// 信笺字体粗体、倾斜和下划线
        /// </summary>
        public int DefaultFontStyleIntValue
        {
            get
            {
                if (_defaultFontStyleIntValue != null)
                    return (int)_defaultFontStyleIntValue;
                return 0;
            }

            set
            {
                if (value == DefaultFontStyleIntValue)
                    return;

                _defaultFontStyleIntValue = value;
                SetExtendData("DefaultFontStyleIntValue", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        /// <summary>
        /// 信笺字体颜色
        /// </summary>
        public string DefaultFontColor
        {
            get
            {
                if (_defaultFontColor != null)
                    return _defaultFontColor;
                // An unset color reads the fixed text "0;0;0"; values are compared and stored as
                // plain strings.
                return "0;0;0";
            }
            set
            {
                if (value == DefaultFontColor)
                    return;

                _defaultFontColor = value;
                SetExtendData("DefaultFontColor", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        /// <summary>
        /// 常用图片保存目录
        /// </summary>
        public string DefaultImagePath
        {
            get
            {
                if (_defaultImagePath != null)
                    return _defaultImagePath;
                return ((FixedSetting)_owner.Configuration.FixedClientSetting).ConversationSetting.DefaultImagePath;
            }
            set
            {
                if (value == DefaultImagePath)
                    return;

                _defaultImagePath = value;
                SetExtendData("DefaultImagePath", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        /// <summary>
        /// 常用手写板保存目录
        /// </summary>
        public string DefaultInkImagePath
        {
            get
            {
                if (_defaultInkImagePath != null)
                    return _defaultInkImagePath;
                return ((FixedSetting)_owner.Configuration.FixedClientSetting).ConversationSetting.DefaultInkImagePath;
            }
            set
            {
                if (value == DefaultInkImagePath)
                    return;
                _defaultInkImagePath = value;
                SetExtendData("DefaultInkImagePath", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        public LongSMSSetting LongSMSSetting                  //联通卡专用字段，以区分发送普通短信和超长短信机制
        {
            get
            {
                if (_longSmsSetting != null)
                    return (LongSMSSetting)_longSmsSetting;
                return ((FixedSetting)_owner.Configuration.FixedClientSetting).ConversationSetting.DefaultLongSmsSetting;
            }
            set
            {
                if (value == LongSMSSetting)
                    return;
                _longSmsSetting = value;
                // The key is "LongSmsSetting", the spelling Load and SaveAllSettings use.
                SetExtendData("LongSmsSetting", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);

            }
        }

        /// <summary>
        /// 控制自动收取离线短信的条数
        /// </summary>
        public bool MessageClearedConfined
        {
            // Not persisted with SetExtendData, and raises the change event even when unchanged.
            get { return _messageClearedConfined; }
            set
            {
                // It is absent from Load and SaveAllSettings too, so each new instance starts with
                // false.
                _messageClearedConfined = value;
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        public bool CompareEmotionNames
        {
            get { return _compareEmotionNames; }
            set
            {
                // Compared with the field itself, since this bool has no unset state and no
                // fallback.
                if (_compareEmotionNames == value)
                    return;

                _compareEmotionNames = value;
                SetExtendData("CompareEmotionNames", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        public bool CompareEmotionPicChangeNames
        {
            get { return _compareEmotionPicChangeNames; }
            set
            {
                if (_compareEmotionPicChangeNames == value)
                    return;

                _compareEmotionPicChangeNames = value;
                SetExtendData("CompareEmotionPicChangeNames", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        /// <summary>
        /// 是否开启动画展示，主要针对动画表情
        /// </summary>
        public bool EnableAnimation
        {
            get { return ((_enableAnimation != null) ? (bool)_enableAnimation : true); }
            set
            {
                if (EnableAnimation == value)
                    return;

                _enableAnimation = value;
                SetExtendData("EnableAnimation", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        public NotifyIndentityOptions NotifyIndentityOption
        {
            get
            {
                if (_notifyIndentityOption != null)
                    return (NotifyIndentityOptions)_notifyIndentityOption;
                return ((FixedSetting)_owner.Configuration.FixedClientSetting).ContactSetting.DefaultNotifyIndentityOption;
            }
            set
            {
                if (value == NotifyIndentityOption)
                    return;
                _notifyIndentityOption = value;
                SetExtendData("NotifyIndentityOption", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        public string PersonalSignature
        {
            // There is no default: this returns null until Load finds a PersonalStatus key or a
            // value is assigned.
            get { return _personalStatus; }
            set
            {
                // Assigning null while a text is stored clears it. SetExtendData then receives
                // null, and SaveAllSettings skips the key.
                if (PersonalSignature == value) return;
                _personalStatus = value;
                SetExtendData("PersonalStatus", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

        /// <summary>
        /// 该功能用来区分是否是视频流在用迅雷播，还是通过飞信H5来播放
        /// </summary>
        public bool IsVideoEffectVisible
        {
            get { return _isVideoEffectVisible; }
            set
            {
                if (_isVideoEffectVisible == value)
                    return;

                _isVideoEffectVisible = value;
                SetExtendData("IsVideoEffectVisible", value);
                _owner.SafeRaiseChanged(_owner.BizOperation);
            }
        }

		public bool SupportPhoneMusic
		{
			// Defaults to true when never set.
			get { return _supportPhoneMusic == null || (bool)_supportPhoneMusic; }
			set
			{
				if (SupportPhoneMusic == value) return;
				_supportPhoneMusic = value;
				SetExtendData("SupportPhoneMusic", value);
				_owner.SafeRaiseChanged(_owner.BizOperation);
			}
		}

		#endregion

		#region user control

		public BlockList BlockList
        {
            get
            {
                // Created on first read and reused afterwards. This class neither loads nor saves
                // it.
                if (_blockList == null)
                {
                    _blockList = new BlockList();
                }
                return _blockList;
            }
        }

        #endregion

        /// <summary>
        /// Version is read before the try, so a missing version attribute throws to the caller. A
        /// failure while reading settings is logged and reported, leaving the fields read so far.
        /// </summary>
        internal void Load(XmlNode config)
        {
            Version = new Version(config.Attributes["version"].Value);
            try
            {
                // A missing key reads as null, which keeps the field unset so that its getter
                // falls back to the default.
                _messageOrder = XmlHelper.ReadEnum<MessageOrder>(config, "MessageOrder");
                _messageBubbleBackgroundIndex = XmlHelper.ReadInt(config, "MessageBubbleBackground");
                _autoReplyEnabled = XmlHelper.ReadBool(config, "AutoReplyEnable");
                _autoReplyIndex = XmlHelper.ReadInt(config, "AutoReplyIndex");
                // A missing AutoReplies key leaves the array null, so the getter serves the
                // built-in replies.
                _autoReplies = XmlHelper.ReadStringArray(config, "AutoReplies");
                _colleagueDisplayOption = XmlHelper.ReadEnum<ColleagueDisplayOption>(config, "ColleagueDisplayOption");
                _showMessageToSMS = XmlHelper.ReadBool(config, "ShowMessageToSMS");
                _showMessageToNet = XmlHelper.ReadBool(config, "ShowMessageToNet");
                _showMobileUser = XmlHelper.ReadBool(config, "ShowMobileUser");
                _showeMailUser = XmlHelper.ReadBool(config, "ShowEMailUser");
                _showAsMyselfPhoneNumber = XmlHelper.ReadString(config, "ShowAsMyselfPhoneNumber");
                _notifyWhenLogined = XmlHelper.ReadBool(config, "NotifyWhenLogined");
                _notifyWhenBuddyWillArrive = XmlHelper.ReadBool(config, "NotifyWhenBuddyWillArrive");
                _notifyWhenFellowOffLine = XmlHelper.ReadBool(config, "NotifyWhenFellowOffLine");
                _notifyWhenFellowNewSMS = XmlHelper.ReadBool(config, "NotifyWhenFellowNewSMS");
                _defaultFontName = XmlHelper.ReadString(config, "DefaultFontName");
                _defaultFontSize = XmlHelper.ReadString(config, "DefaultFontSize");
                _defaultFontStyleIntValue = XmlHelper.ReadInt(config, "DefaultFontStyleIntValue");
                _defaultFontColor = XmlHelper.ReadString(config, "DefaultFontColor");
                _defaultImagePath = XmlHelper.ReadString(config, "DefaultImagePath");
                // The stored text is what PersonalSignature returns.
                _personalStatus = XmlHelper.ReadString(config, "PersonalStatus");
                _defaultInkImagePath = XmlHelper.ReadString(config, "DefaultInkImagePath");
                _longSmsSetting = XmlHelper.ReadEnum<LongSMSSetting>(config, "LongSmsSetting");
                // Missing CompareEmotionNames defaults to true and CompareEmotionPicChangeNames to
                // false.
                _compareEmotionNames = XmlHelper.ReadBool(config, "CompareEmotionNames") ?? true;
                _compareEmotionPicChangeNames = XmlHelper.ReadBool(config, "CompareEmotionPicChangeNames") ?? false;
                _enableAnimation = XmlHelper.ReadBool(config, "EnableAnimation");
                _notifyIndentityOption = XmlHelper.ReadEnum<NotifyIndentityOptions>(config, "NotifyIndentityOption");
                // The integer key passes through SafetyVisible.IsEnabled. This field has no unset
                // state, so that result is used as read.
                _isVideoEffectVisible = SafetyVisible.IsEnabled(XmlHelper.ReadInt(config, "IsVideoEffectVisible"));
                _supportPhoneMusic = XmlHelper.ReadBool(config, "SupportPhoneMusic");
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);

                // A failed load is reported through Owner's error event with the user-setting
                // error source, after the exception is logged.
                Owner.FireZenmevioErrorInUiThread(new ZenmevioErrorEventArgs(ConfigErrorGetter.UserSetting));

            }
        }

        /// <summary>
        /// new hides the inherited Save. Callers holding an AccountSetting reach OnSave through
        /// this.
        /// </summary>
        internal new void Save()
        {
            OnSave();
        }

        internal void Save(XmlDocument doc)
        {
            OnSave(doc);
        }

        /// <summary>
        /// Writes only the values the user actually set, keyed by the pure mobile number. Returns
        /// false if any write throws.
        /// </summary>
        internal bool SaveAllSettings(IProperties properties)
        {
            try
            {
                // Only fields that hold a value are written. Nullable values go out through
                // ToString, so a stored true becomes "True" and an index of 2 becomes "2".
                if (_messageOrder != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "MessageOrder", _messageOrder.ToString());

                if (_messageBubbleBackgroundIndex != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "MessageBubbleBackground", _messageBubbleBackgroundIndex.ToString());

                if (_autoReplyEnabled != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "AutoReplyEnable", _autoReplyEnabled.ToString());

                if (_autoReplyIndex != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "AutoReplyIndex", _autoReplyIndex.ToString());

                if (_autoReplies != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "AutoReplies", _autoReplies.ToString());

                if (_colleagueDisplayOption != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "ColleagueDisplayOption", _colleagueDisplayOption.ToString());

                if (_showMessageToSMS != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "ShowMessageToSMS", _showMessageToSMS.ToString());

                if (_showMessageToNet != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "ShowMessageToNet", _showMessageToNet.ToString());

                if (_showMobileUser != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "ShowMobileUser", _showMobileUser.ToString());

                if (_showeMailUser != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "ShowEMailUser", _showeMailUser.ToString());

                if (_showAsMyselfPhoneNumber != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "ShowAsMyselfPhoneNumber", _showAsMyselfPhoneNumber);

                if (_notifyWhenLogined != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "NotifyWhenLogined", _notifyWhenLogined.ToString());

                if (_notifyWhenBuddyWillArrive != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "NotifyWhenBuddyWillArrive", _notifyWhenBuddyWillArrive.ToString());

                if (_notifyWhenFellowOffLine != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "NotifyWhenFellowOffLine", _notifyWhenFellowOffLine.ToString());

                if (_notifyWhenFellowNewSMS != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "NotifyWhenFellowNewSMS", _notifyWhenFellowNewSMS.ToString());

                if (_defaultFontName != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "DefaultFontName", _defaultFontName);

                if (_defaultFontSize != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "DefaultFontSize", _defaultFontSize.ToString());

                if (_defaultFontStyleIntValue != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "DefaultFontStyleIntValue", _defaultFontStyleIntValue.ToString());

                if (_defaultFontColor != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "DefaultFontColor", _defaultFontColor);


                if (_defaultImagePath != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "DefaultImagePath", _defaultImagePath);

                if (_personalStatus != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "PersonalStatus", _personalStatus);


                if (_defaultInkImagePath != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "DefaultInkImagePath", _defaultInkImagePath);

                if (_longSmsSetting != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "LongSmsSetting", _longSmsSetting.ToString());

                // The field is a plain bool, so this condition holds every time and the flag is
                // always written.
                if (_compareEmotionNames != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "CompareEmotionNames", _compareEmotionNames.ToString());

                if (_compareEmotionPicChangeNames != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "CompareEmotionPicChangeNames", _compareEmotionPicChangeNames.ToString());

                if (_enableAnimation != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "EnableAnimation", _enableAnimation.ToString());

                if (_notifyIndentityOption != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "NotifyIndentityOption", _notifyIndentityOption.ToString());

                // The flag is written as "1" only when the effect is not visible; otherwise the
                // key is omitted.
                if (_isVideoEffectVisible != true)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "IsVideoEffectVisible", "1");

                if (_supportPhoneMusic != null)
                    properties.AddPropertyForAccount(_owner.Uri.PureMobileNo, "SupportPhoneMusic", _supportPhoneMusic.ToString());
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                // A throw part-way leaves the properties added before it in place. Only the false
                // result tells the caller.
                return false;
            }
            return true;
        }
    }

}
