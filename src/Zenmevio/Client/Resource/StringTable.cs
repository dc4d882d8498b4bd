/*
 * Holds the client's user-visible Chinese text as fields on one static class and its nested static
 * classes, with each nested class gathering the strings of one dialog, menu or feature. There are
 * no methods, so callers read the fields directly. Most fields are static readonly and are set
 * when the type is initialized. The error-key tokens at the top, a few link-command tokens and the
 * colour-menu and mailbox texts are const, so the compiler copies their values into each assembly
 * that reads them. Many values are composite format strings: their {0}, {1} and {2} slots must be
 * filled by string.Format with at least that many arguments, or it throws FormatException. Some
 * values also carry HTML font tags or anchors whose onclick values name actions, so wording edits
 * must leave that markup intact.
 */
using System.Drawing;
using System.IO;
using System.Resources;

namespace Zenmevio.Client.Resource  {
    /// <summary>
    /// 程序中所有的资源常量
    /// </summary>
    public static class StringTable  {
        #region 错误信息提示常量定义
        /// <summary>
        /// Const, unlike the display strings that follow. The compiler copies this value into every
        /// assembly that reads it at compile time, so changing the text also means rebuilding those
        /// callers. The seven constants in this group hold lowercase, hyphenated tokens rather than
        /// text for the user.
        /// </summary>
        public const string MsgStatusCode = "status-code";
        /// <summary>
        /// Because it is const, this token can serve as a switch case label or an attribute
        /// argument. The static readonly fields further down cannot be used in either place.
        /// </summary>
        public const string MsgErrorReason = "error-reason";
        /// <summary>
        /// The hourly, daily and monthly tokens line up by name with the MsgSendRequest*Limit
        /// display texts below, for example hourly-limit with MsgSendRequestHourlyLimit. Nothing in
        /// this class links a token to its message; the pairing exists only in the names.
        /// </summary>
        public const string MsgHourlyLimit = "hourly-limit";
        /// <summary>
        /// Daily counterpart of hourly-limit. By name it pairs with MsgSendRequestDailyLimit, which
        /// tells the user to try again tomorrow.
        /// </summary>
        public const string MsgDailyLimit = "daily-limit";
        /// <summary>
        /// Monthly counterpart of the daily token. By name it pairs with
        /// MsgSendRequestMonthlyLimit, which tells the user to try again next month.
        /// </summary>
        public const string MsgMonthlyLimit = "monthly-limit";
        /// <summary>
        /// The two same-user tokens narrow a limit to repeated requests aimed at one person. Their
        /// display texts are MsgSendRequestSameUserDailyLimit and
        /// MsgSendRequestSameUserMonthlyLimit.
        /// </summary>
        public const string MsgSameUserDailyLimit = "same-user-daily-limit";
        /// <summary>
        /// Pairs by name with MsgSendRequestSameUserMonthlyLimit. That text is word for word the
        /// same as MsgSendRequestMonthlyLimit, so the user sees the same message for the general
        /// monthly limit and the same-user monthly limit.
        /// </summary>
        public const string MsgSameUserMonthlyLimit = "same-user-monthly-limit";
        #region AddBuddy
        /// <summary>
        /// From here on, fields are static readonly rather than const. Callers read them from this
        /// class at run time, so an edit takes effect without rebuilding those callers, but the
        /// fields cannot be switch case labels. This one reports a failed add made by mobile
        /// number.
        /// </summary>
        public static readonly string MsgAddBuddyByMobileFailed
            = "通过手机号添加好友失败。";
        /// <summary>
        /// Generic add-buddy failure text that gives no reason, unlike the more specific messages
        /// around it.
        /// </summary>
        public static readonly string MsgAddBuddyFailed
            = "添加好友失败。";
        /// <summary>
        /// Duplicate message for an ordinary buddy who is already in the list.
        /// MsgAddMobileBuddyAlreadyExist is the mobile-buddy variant with the same structure.
        /// </summary>
        public static readonly string MsgAddBuddyAlreadyExist
            = "您所要添加的好友已在您的好友中。";
        /// <summary>
        /// Tells the user the target is on their black list and cannot be added. Unlike most
        /// neighbouring texts, it ends without a full stop.
        /// </summary>
        public static readonly string MsgAddBuddyInBlackList
            = "您要添加的好友在黑名单中，不能添加";
        /// <summary>
        /// Shown when the other party has not signed up for the service, so they cannot be added.
        /// MsgAddBuddy522 says the same thing in a shorter wording.
        /// </summary>
        public static readonly string MsgAddBuddyNotProvisioning
            = "对方未开通飞信业务，您无法添加为飞信好友。";
        /// <summary>
        /// Mobile-buddy version of the duplicate message: the number being added is already among
        /// the user's mobile buddies.
        /// </summary>
        public static readonly string MsgAddMobileBuddyAlreadyExist
            = "您所要添加的手机好友已在您的手机好友中。";

        /// <summary>
        /// Despite the MobileBuddy part of the name, the text speaks of the whole buddy list
        /// reaching its allowed maximum. MsgAddBuddy520 carries a shorter wording of the same
        /// condition.
        /// </summary>
        public static readonly string MsgAddMobileBuddyLimitExceeded
            = "您好友列表中的好友数已经达到所允许的好友数上限。";
        /// <summary>
        /// Generic "requests too frequent" text that names no time window. The four fields after it
        /// each name their window: hourly, daily, monthly or same user.
        /// </summary>
        public static readonly string MsgSendRequestTooMuch
            = "您的请求过于频繁";
        /// <summary>
        /// Hourly invite limit with no concrete wait time, only "try later". Its value is identical
        /// to MsgAddBuddy503 further down; they are separate fields, so editing one leaves the
        /// other unchanged.
        /// </summary>
        public static readonly string MsgSendRequestHourlyLimit
            = "您邀请开通飞信的操作过于频繁，请稍后再试。";
        /// <summary>
        /// Daily invite limit; the text tells the user to retry tomorrow.
        /// </summary>
        public static readonly string MsgSendRequestDailyLimit
            = "您今日邀请开通飞信的次数已达到上限，请明日再试。";
        /// <summary>
        /// Monthly invite limit; the text tells the user to retry next month.
        /// MsgSendRequestSameUserMonthlyLimit holds the same text.
        /// </summary>
        public static readonly string MsgSendRequestMonthlyLimit
            = "您本月邀请开通飞信的次数已达到上限，请下月再试。";
        /// <summary>
        /// Daily limit on inviting the same person repeatedly. Unlike its monthly counterpart, the
        /// wording explicitly mentions "the same user".
        /// </summary>
        public static readonly string MsgSendRequestSameUserDailyLimit
            = "您本日邀请同一用户开通飞信的次数已达到上限，请明日再试。";
        /// <summary>
        /// Same-user monthly limit. Its text omits the "same user" wording and equals
        /// MsgSendRequestMonthlyLimit exactly.
        /// </summary>
        public static readonly string MsgSendRequestSameUserMonthlyLimit
            = "您本月邀请开通飞信的次数已达到上限，请下月再试。";
        /// <summary>
        /// Two-sentence message split by an embedded \r\n: an apology that the add-friend limit was
        /// exceeded, then the security reason and a "try later". A control showing it needs room
        /// for two lines.
        /// </summary>
        public static readonly string MsgAddBuddyOperationToLimit
            = "抱歉，您的添加好友操作次数超过系统限制。\r\n由于安全因素，您暂时无法添加好友，请稍后再试。";
        /// <summary>
        /// Mobile-buddy add failure. It has no trailing full stop, unlike MsgAddBuddyFailed.
        /// </summary>
        public static readonly string MsgAddMobileBuddyFailed
            = "添加手机好友失败";

        // add buddy SipRespondCode
        /// <summary>您已经处理了对方的添加好友请求。</summary>
        public static readonly string MsgAddBuddy403
            = @"您已经处理了对方的添加好友请求。";
        /// <summary>验证码错误</summary>
        public static readonly string MsgAddBuddy421
            = @"验证码错误。";
        /// <summary>验证码错误</summary>
        public static readonly string MsgAddBuddy420
            = @"验证码错误。";
        /// <summary>对方还没有订购飞信服务！不能添加对方为好友！</summary>
        public static readonly string MsgAddBuddy522
            = @"对方尚未开通Fetion服务。";
        /// <summary>您已经达到最大好友数。如果需要添加更多好友，请删除一些组中的好友！</summary>
        public static readonly string MsgAddBuddy520
            = @"您的好友列表已经达到最大好友数";
        /// <summary>您输入的消息不完整格式不对,SID的范围 1--99999999</summary>
        public static readonly string MsgAddBuddy406
            = @"输入有误，请重新输入！";
        /// <summary>您输入的消息不完整格式不对,SID的范围 1--99999999</summary>
        public static readonly string MsgBadRequest
            = @"请求格式错误。";
        /// <summary>邀请开通飞信的操作过于频繁</summary>
        public static readonly string MsgAddBuddy503
            = @"您邀请开通飞信的操作过于频繁，请稍后再试。";


        /// <summary>
        /// 获取添加好友历史出错
        /// </summary>
        public static readonly string GetAddBuddyHistoryFailed
            = "获取添加好友历史失败";

        #endregion

        #region ContactOperation
        /// <summary>
        /// 通讯录联系人数据已超出建立上限。
        /// </summary>
        public static readonly string MsgAddressBookLimit = "通讯录联系人超过上限";
        /// <summary>
        ///此种类型的联系人不能对所属联系组进行修改
        /// </summary>
        public static readonly string MsgContactTypeCannotModifyContactGroup
            = "此种类型的联系人不能对所属联系组进行修改。";
        /// <summary>
        /// 该联系人已在联系人组中
        /// </summary>
        public static readonly string MsgContactInContactGroup
            = "该联系人已在联系人组中。";
        /// <summary>
        /// 用户或用户组不存在
        /// </summary>
        public static readonly string MsgContactOrGroupNotExist
            = "用户或用户组不存在。";
        /// <summary>
        /// 飞信号不存在
        /// </summary>
        public static readonly string MsgSidNotExist
            = "您所输入的飞信号不存在。";
        /// <summary>
        /// 手机号不存在
        /// </summary>
        public static readonly string MsgMoibleNoNotExist
            = "您所输入的手机号不存在。";
        /// <summary>
        /// 飞信号或手机号不存在
        /// </summary>
        public static readonly string MsgSidOrMoibleNoNotExist
            = "您所输入的飞信号或手机号不存在。";
        /// <summary>
        /// 没有找到该联系人
        /// </summary>
        public static readonly string MsgContactNotFound
            = "没有找到该联系人。";
        /// <summary>
        /// 不存在该用户
        /// </summary>
        public static readonly string MsgContactNotExist
            = "不存在该用户。";
        /// <summary>
        /// 当前联系人不是好友
        /// </summary>
        public static readonly string MesContactIsNotBuddy
            = "当前联系人不是好友";
        /// <summary>
        /// 当前联系人不是手机好友
        /// </summary>
        public static readonly string MesContactIsNotMobileBuddy
            = "当前联系人不是手机好友";

        /// <summary>
        /// Delete failures are split by contact kind: this field is for an ordinary buddy, and the
        /// next two cover a mobile buddy and a chat friend.
        /// </summary>
        public static readonly string MsgDeleteBuddyFailed
            = "删除好友失败！";

        /// <summary>
        /// Delete failure for a mobile buddy, the second of the three delete messages.
        /// </summary>
        public static readonly string MsgDeleteMobileBuddyFailed
            = "删除手机好友失败！";

        /// <summary>
        /// Delete failure for the chat-friend kind (聊友). ChatFriend.AddFailed covers the add side,
        /// and its text calls that kind a stranger (陌生人).
        /// </summary>
        public static readonly string MsgDeleteChatFriendFailed
            = "删除聊友失败！";
        #endregion

        #region EntryPoint

        /// <summary>
        /// 登录超时！
        /// </summary>
        public static readonly string MsgLoginTimeout = "登录超时！";
        /// <summary>
        /// 登录失败！
        /// </summary>
        public static readonly string MsgLoginFailed = "登录失败！";
        /// <summary>
        /// 登录取消！
        /// </summary>
        public static readonly string MsgLoginCancelled = "登录取消！";
        /// <summary>
        /// 登录失败,错误码!
        /// </summary>
        public static readonly string MsgLoginFailedWithCode
            = "很抱歉，您当前无法登录。错误码：{0}";
        /// <summary>
        /// "缓存文件可能已经损坏" 的错误信息。
        /// </summary>
        public static readonly string MsgOfflineLoginException = "本地缓存文件已损坏，无法脱机登录！";
        /// <summary>服务暂停或关闭</summary>
        public static readonly string MsgLoginServiceClosed = "您已经关闭服务或者服务已暂停！";
        /// <summary>尚未开通飞信服务</summary>
        public static readonly string MsgLoginNotIicUser = "您尚未开通服务！";
        /// <summary>连接服务器失败！</summary>
        public static readonly string MsgLoginConnectFailure = "连接服务器失败！";
        /// <summary>请求格式错误！</summary>
        public static readonly string MsgLogin400 = "请求格式错误！";
        /// <summary>服务器内部错误，请稍后重试 SIP-C 500</summary>
        public static readonly string MsgLogin500 = "服务器内部错误，请稍后重试！";
        /// <summary>订购的服务不存在 SIP-C 505</summary>
        public static readonly string MsgServiceNotFound = "您希望订购的服务不存在！";
        /// <summary>暂不支持该版本飞信</summary>
        public static readonly string MsgLoginClientVersionError = "暂不支持该版本";
        /// <summary>认旧版本已经不支持，建议登录网站下载最新版本</summary>
        public static readonly string MsgLoginClientDisable = "客户端版本太旧，已停止提供支持";
        /// <summary>正处于飞信号更换过程中</summary>
        public static readonly string MsgLoginSIDChanging = "用户正在更换飞信号，暂时无法登录";
        /// <summary>用户启用新的飞信号，当前飞信好已停用</summary>
        public static readonly string MsgLoginSIDDisable = "用户已启用新的飞信号，当前飞信号已停止使用";
        /// <summary>用户已经停机了</summary>
        public static readonly string MsgLoginSuspend = "用户已停机";
        /// <summary>用户手机被注销</summary>
        public static readonly string MsgLoginInvalidation = "用户手机已销号";
        /// <summary>错误的用户URI</summary>
        public static readonly string MsgInvalidUri = "错误的用户标识！";
        /// <summary>错误的用户标识</summary>
        public static readonly string MsgInvalidMobileNo = "错误的手机号！";
        /// <summary>服务器内部错误</summary>
        public static readonly string MsgOperationError = "操作失败！";
        /// <summary>SIP回应消息: 服务器内部错误</summary>
        public static readonly string MsgSipRespInternalServerError = "服务器内部错误，请稍后重试！";
        /// <summary>连接服务器超时</summary>
        public static readonly string MsgWaitResponseTimeout = "与服务器联系超时！";
        /// <summary>未知错误</summary>
        public static readonly string MsgUnknownError = "未知错误！";
        // 请求通知消息中包含敏感字
        public static readonly string MsgSensitiveWordsError = "邀请开通飞信签名中包含敏感词！";
        // 请求通知消息中存在非法字符
        public static readonly string MsgAsciiOnly = "只允许输入字母、数字和符号等！";
        // 对方已经定购了飞信服务
        public static readonly string MsgBuddyAlreadyOpenIIC = "对方已经开通飞信服务！";
        /// <summary>
        /// 默认的遇到未知错误时的消息模板。
        /// </summary>
        public static readonly string MsgExceptionPattern = "非常抱歉，Fetion遇到未知错误。\r\n如需帮助请访问www.messenger.example/help。";

        // 订购服务错误消息
		/// <summary>您已经订购过 {0} 服务了！</summary>
        public static readonly string MsgSubscribeServiceError_HasSubscribed = "您已经订购过 {0} 服务了！";
		/// <summary>您还没有订购 {0} 服务了！</summary>
		public static readonly string MsgUnsubscribeServiceError_NotSubscribe = "您还没有订购 {0} 服务了！";
		/// <summary>订购 {0} 服务失败！</summary>
		public static readonly string MsgSubscribeServiceError_Failed = "订购 {0} 服务失败！";
		/// <summary>退订 {0} 服务失败！</summary>
		public static readonly string MsgUnsubscribeServiceError_Failed = "退订 {0} 服务失败！";
        #endregion

        #region MenuItem

        #region MI_ContactList
        /// <summary>
        /// Top-level caption of the contact-list menu. The MI_CL_* fields that follow are its item
        /// captions.
        /// </summary>
        public static readonly string MI_ContactList = "好友";
        /// <summary>
        /// Same text as ContactTip.AddBuddy, Buddy.AddBuddy and Conversation.AddFriend. These are
        /// separate fields, so changing one leaves the others as they are.
        /// </summary>
        public static readonly string MI_CL_AddContact = "添加好友";
        /// <summary>
        /// Edit-buddy caption, next to the add and delete items of the same menu.
        /// </summary>
        public static readonly string MI_CL_EditContact = "编辑好友";
        /// <summary>
        /// Delete-buddy caption. The confirmation dialog texts for this action are in Contact,
        /// starting at DeleteAlert.
        /// </summary>
        public static readonly string MI_CL_DelContact = "删除好友";
        /// <summary>
        /// Add-group caption. ContactGroup.TitleText_New holds the same words for the dialog title.
        /// </summary>
        public static readonly string MI_CL_AddGroup = "添加组";
        /// <summary>
        /// Delete-group caption. ContactGroup.DeleteConfirm and MsgDeleteGroupAlert hold the
        /// confirmation wording.
        /// </summary>
        public static readonly string MI_CL_DelGroup = "删除组";
        /// <summary>
        /// MI_CL_Sort and MI_CL_Type separate how the list is displayed from how it is grouped.
        /// This display-mode caption has the same text as Contact.ContactSearchMenuTip.
        /// </summary>
        public static readonly string MI_CL_Sort = "好友列表显示方式";
        /// <summary>
        /// Grouping-mode caption. FixContactGroup holds the group names that grouping by terminal,
        /// presence or frequency would show.
        /// </summary>
        public static readonly string MI_CL_Type = "好友列表分组方式";
        /// <summary>
        /// Export caption for the buddy list; MI_CL_Import is its counterpart.
        /// </summary>
        public static readonly string MI_CL_Export = "导出好友列表";
        /// <summary>
        /// Import caption for the buddy list. AdrsBook has the separate wording used for importing
        /// address-book contacts.
        /// </summary>
        public static readonly string MI_CL_Import = "导入好友列表";
        /// <summary>
        /// Caption for inviting someone to sign up. ContactTreeContextMenu.Invite describes the
        /// same action with different wording.
        /// </summary>
        public static readonly string MI_CL_InviteIIC = "邀请开通飞信";
        #endregion

        #region MI_Tools
        /// <summary>
        /// Tool-menu captions. Several repeat the text of the toolbar tooltips in User: TipToolIvr,
        /// TipToolSms, TipToolIm and TipToolFile match MI_Ivr_Contacts, MI_SMS_Contacts,
        /// MI_IM_Contacts and MI_File_Contacts.
        /// </summary>
        public static readonly string MI_Ivr_Contacts = "飞信语聊";
        /// <summary>
        /// Group-SMS caption; its text equals User.TipToolSms.
        /// </summary>
        public static readonly string MI_SMS_Contacts = "群发短信";
        /// <summary>
        /// Multi-party chat caption; its text equals User.TipToolIm.
        /// </summary>
        public static readonly string MI_IM_Contacts = "多人会话";
        /// <summary>
        /// Scheduled-SMS caption. The error texts of that feature are in SchduleSms.
        /// </summary>
        public static readonly string MI_ScheduleSms = "定时短信";
        /// <summary>
        /// Group file-send caption; its text equals User.TipToolFile.
        /// </summary>
        public static readonly string MI_File_Contacts = "群发文件";
        /// <summary>
        /// Create-group caption. The dialog texts of that feature are in CreatePersonalGroup, and
        /// the membership limits are in VipNotify.
        /// </summary>
        public static readonly string MI_Group_Create = "创建群";
        /// <summary>
        /// Search-group caption. The texts of the search dialog are in SearchPersonalGroup.
        /// </summary>
        public static readonly string MI_Group_Search = "搜索群";
        /// <summary>
        /// Conditional matching caption. MI_Match_R, the next field, is the random variant.
        /// </summary>
        public static readonly string MI_Match_C = "条件速配";
        /// <summary>
        /// Random matching caption, paired with MI_Match_C.
        /// </summary>
        public static readonly string MI_Match_R = "随机速配";
        /// <summary>
        /// Send-to-self items: an SMS here, a file to the user's own phone next, and an MMS in
        /// MI_SendMmsToMe.
        /// </summary>
        public static readonly string MI_SendSmsToMe = "给自己发送短信";
        /// <summary>
        /// File to the user's own phone, the second of the three send-to-self captions.
        /// </summary>
        public static readonly string MI_SendFileToMe = "给自己手机发送文件";
        #endregion

        #region MI_User
        //需要传入登录名参数的菜单项
        public static readonly string MI_MobileMailBox = "我的139邮箱";
        /// <summary>
        /// Belongs to the group that the comment above says needs the login name as a parameter.
        /// None of these values has a {0} slot, so string.Format cannot put that name into this
        /// text.
        /// </summary>
        public static readonly string MI_Feike = "进入我的空间";
        /// <summary>
        /// Membership caption, in the same login-name group. Vip holds the detailed membership
        /// menu.
        /// </summary>
        public static readonly string MI_Vip = "我的飞信会员";
        /// <summary>
        /// Caption for a special-number item, in the same login-name group.
        /// Framework.MI_UserChangeSID offers a similarly worded action.
        /// </summary>
        public static readonly string MI_FineryID = "飞信靓号";
        /// <summary>
        /// Mini home page caption. MiniPage holds the window title and the auto-open option texts.
        /// </summary>
        public static readonly string MI_Minipage = "迷你首页";
        #endregion

        /// <summary>
        /// Send-to-self MMS caption, alongside MI_SendSmsToMe and MI_SendFileToMe.
        /// </summary>
        public static readonly string MI_SendMmsToMe = "给自己发送彩信";
        /// <summary>
        /// Group-MMS caption. Its text equals User.TipToolMms.
        /// </summary>
        public static readonly string MI_MMS_Contacts = "群发彩信";
        /// <summary>
        /// Direct-SMS caption. DirectSms holds the in-window prompts for that feature.
        /// </summary>
        public static readonly string MI_SMS_Direct = "直接短信";
        /// <summary>
        /// Tooltip for items that cannot be used while the user's own phone service is suspended.
        /// ShutDownUserMessage covers the suspended-contact case.
        /// </summary>
        public static readonly string MI_SuspendToolTip = "您的手机已停机，无法使用此功能。";
        #endregion

        #region Entry Point
        /// <summary>登录窗口“登录”按钮文本。</summary>
        public static readonly string EP_BtnLogin = "登  录";
        /// <summary>登录窗口“取消”按钮文本。</summary>
        public static readonly string EP_BtnCancel = "取  消";

        #endregion

        #region Phone Book
        /// <summary>
        /// A multi-paragraph text built by concatenating constant literals, which the compiler
        /// folds into one string. The doubled \r\n leaves a blank line after the first sentence.
        /// Item 4 uses a tab (\t) after its number, where items 1 to 3 use two spaces, so its
        /// indentation depends on the control's tab stops.
        /// </summary>
        public static readonly string MobilePhoneBookTip
            = "您没有通讯录内容！\r\n\r\n" +
            "手机通讯录是飞信为您提供的一项手机通讯录在线备份服务：\r\n" +
            "1、  将您手机中的通讯录通过飞信手机客户端备份并上传。\r\n" +
            "2、  可以通过PC客户端浏览您上传的通讯录。\r\n" +
            "3、  可以通过PC/手机客户端下载通讯录。\r\n" +
            "4、\t PC客户端不能修改通讯录，但可以将通讯录中的中国移动号码加为飞信好友。";
        #endregion
        #region SocrTip
        /// <summary>
        /// 您当前经验值为{0}，离升级还有{1}
        /// </summary>
        public static readonly string scorcTip = "您当前经验值为{0}，离升级还有{1}";

        /// <summary>
        /// 您当前经验值为{0}
        /// </summary>
        public static readonly string scoreMaxTip = "您当前经验值为{0}";
        /// <summary>
        /// 最小化
        /// </summary>
        public static readonly string minMainWnd = "最小化到系统托盘，不退出程序";
        /// <summary>
        /// 退出
        /// </summary>
        public static readonly string exitApp = "退出程序";
        #endregion

        #endregion


        #region Application

        #region Common

        /// <summary>
        /// Generic button and caption texts shared across dialogs. TitleConfirm equals
        /// DialogButton.btnOk, and btnCancel here duplicates DialogButton.btnCancel, but each is
        /// its own field.
        /// </summary>
        public static class Common {
            public static readonly string TitleConfirm = "确定";

            /// <summary>
            /// Cancel button text; DialogButton.btnCancel holds the same value.
            /// </summary>
            public static readonly string btnCancel = "取消";

            /// <summary>
            /// Previous and next wizard button texts. SearchPersonalGroup.NextButtonText_Next
            /// repeats the "next" wording.
            /// </summary>
            public static readonly string btnPrevious = "上一步";

            /// <summary>
            /// Next-step button text, the counterpart of btnPrevious.
            /// </summary>
            public static readonly string btnNext = "下一步";

            /// <summary>
            /// Apply button text.
            /// </summary>
            public static readonly string btnApply = "应用";

            /// <summary>
            /// Help button text. Framework.MI_Help holds the same word as a menu caption.
            /// </summary>
            public static readonly string btnHelp = "帮助";

            /// <summary>
            /// The ellipsis is part of the value itself, so code showing this text should not add
            /// another.
            /// </summary>
            public static readonly string btnTest = "测试...";

            /// <summary>
            /// Browse button text with its own ellipsis. CustomEmotionAdd.Browse uses a single
            /// ellipsis character instead of three dots.
            /// </summary>
            public static readonly string btnBrowse = "浏览...";

            /// <summary>
            /// Close button text. XFormMenu.Close holds the same word for the window menu.
            /// </summary>
            public static readonly string Button_Close = "关闭";

            /// <summary>
            /// Short title reading "Error".
            /// </summary>
            public static readonly string Error = "错误";

            /// <summary>
            /// Short title reading "Please note".
            /// </summary>
            public static readonly string Notice = "请注意";

            /// <summary>
            /// Delete text; Conversation.MsgDelete holds the same word.
            /// </summary>
            public static readonly string Delete = "删除";

            /// <summary>
            /// Modify text.
            /// </summary>
            public static readonly string Modify = "修改";

            /// <summary>
            /// Short title reading "Tip". AdrsBook.MsgPrompt holds the same word.
            /// </summary>
            public static readonly string Info = "提示";

        }
        #endregion

        #region DialogButton
        /// <summary>
        /// 对话框按钮常量定义
        /// </summary>
        public static class DialogButton {
            /// <summary>
            /// 按钮“是”
            /// </summary>
            public static readonly string btnYes = "是";
            /// <summary>
            /// 按钮“否”
            /// </summary>
            public static readonly string btnNo = "否";
            /// <summary>
            /// 按钮“取消”
            /// </summary>
            public static readonly string btnCancel = "取消";
            /// <summary>
            /// 按钮“重试”
            /// </summary>
            public static readonly string btnRetry = "重试";
            /// <summary>
            /// 按钮“确定”
            /// </summary>
            public static readonly string btnOk = "确定";
            /// <summary>
            /// 按钮“忽略”
            /// </summary>
            public static readonly string btnIgnore = "忽略";
        }
        #endregion

        #region AccountOperation

        /// <summary>
        /// ChatFriend功能界面文本常量
        /// </summary>
        public static class ChatFriend {
            /// <summary>
            /// Add failure for a stranger-type contact. The chat-friend group is named 陌生人
            /// (stranger) in ContactGroup.ChatFriendGroup.
            /// </summary>
            public static readonly string AddFailed = "添加陌生人失败！";
        }
        /// <summary>
        /// 安全操作界面文本常量
        /// </summary>
        public static class AccountOperations {
            /// <summary>
            /// "您确定要删除 {0} 帐号的以下信息吗？"
            /// </summary>
            public static readonly string LbConfirm = "您确定要删除 {0} 帐号的以下信息吗？";
            /// <summary>
            /// "删除所有信息"
            /// </summary>
            public static readonly string RbAllMaterials = "删除所有信息";
            /// <summary>
            /// "仅删除帐号信息"
            /// </summary>
            public static readonly string RbCurrentAccountOnly = "仅删除帐号信息";
            /// <summary>
            /// "删除帐号信息及以下信息"
            /// </summary>
            public static readonly string RbDetailOption = "删除帐号信息及以下信息";
            /// <summary>
            /// "历史记录"
            /// </summary>
            public static readonly string CkChatHistory = "历史记录";
            /// <summary>
            /// "联系人列表"
            /// </summary>
            public static readonly string CkContactInfo = "联系人列表";
            /// <summary>
            /// "其他缓存资料"
            /// </summary>
            public static readonly string CkCaches = "其他缓存资料";
        }
        #endregion

        #region OfflineSmsSetting

        /// <summary>
        /// Texts for choosing how long to stop receiving SMS and MMS. lbConfirm is the prompt, and
        /// the four Rb* values are the choices 24 hours, three days, one week and forever. Only
        /// captions are stored here; no duration value is attached to any choice.
        /// </summary>
        public static class OfflineSmsSetting {

            /// <summary>
            /// "您在这里可以设置不接收短信/彩信，并且能够制定一个时间期限。在这期间，您不会收到来自飞信的短信/彩信，但不影响您登录飞信的客户端接收消息。您希望这段时间是："
            /// </summary>
            public static readonly string lbConfirm = "您在这里可以设置不接收短信/彩信，并且能够制定一个时间期限。在这期间，您不会收到来自飞信的短信/彩信，但不影响您登录飞信的客户端接收消息。您希望这段时间是：";
            /// <summary>
            /// "24小时"
            /// </summary>
            public static readonly string RbOneDay = "24小时";
            /// <summary>
            /// "三天"
            /// </summary>
            public static readonly string RbThreeDays = "三天";
            /// <summary>
            /// "一周"
            /// </summary>
            public static readonly string RbOneWeek = "一周";
            /// <summary>
            /// "永远"
            /// </summary>
            public static readonly string RbForever = "永远";
        }
        #endregion

        #region 组界面文本
        /// <summary>
        /// 组界面文本库
        /// </summary>
        public static class FixContactGroup
        {
            /// <summary>
            /// 离线
            /// </summary>
            public static readonly string Terminal_Offline = "离线";
            /// <summary>
            /// PC
            /// </summary>
            public static readonly string Terminal_Pc = "PC";
            /// <summary>
            /// 智能手机终端
            /// </summary>
            public static readonly string Terminal_Smart = "智能手机终端";
            /// <summary>
            /// WAP
            /// </summary>
            public static readonly string Terminal_Wap = "WAP";
            /// <summary>
            /// 短信在线
            /// </summary>
            public static readonly string Terminal_Sms = "短信在线";
            /// <summary>
            /// 机器人
            /// </summary>
            public static readonly string Terminal_Robot = "机器人";
            /// <summary>
            /// 手机好友
            /// </summary>
            public static readonly string Terminal_MobileBuddy = "手机好友";
            /// <summary>
            /// 未授权
            /// </summary>
            public static readonly string Terminal_Unagree = "未授权";
            /// <summary>
            /// 在线
            /// </summary>
            public static readonly string Presence_Online = "在线";
            /// <summary>
            /// 短信在线
            /// </summary>
            public static readonly string Presence_Sms = "短信在线";
            /// <summary>
            /// 离线
            /// </summary>
            public static readonly string Presence_Offline = "离线";
            /// <summary>
            /// 未授权
            /// </summary>
            public static readonly string Presence_Unagree = "未授权";
            /// <summary>
            /// 经常联系的人
            /// </summary>
            public static readonly string Frequency_Often = "经常联系的人";
            /// <summary>
            /// 不经常联系的人
            /// </summary>
            public static readonly string Frequency_NotOften = "不经常联系的人";
            /// <summary>
            /// 未分组
            /// </summary>
            public static readonly string Frequency_UnGroup = "未分组";
        };
        #endregion

        #region SchduleSms
        /// <summary>
        /// 飞信中定时短信模块的字符串资源
        /// </summary>
        public static class SchduleSms
        {
            /// <summary>
            /// 请求格式错误
            /// </summary>
            public static readonly string Error400 = "请求格式错误。";
            /// <summary>
            /// 服务器错误
            /// </summary>
            public static readonly string Error500 = "服务器内部错误。";

            /// <summary>
            /// 发送定时短信时出现的服务器提示
            /// </summary>
            public static class SetSms 
            {
                /// <summary>
                /// 验证错误
                /// </summary>
                public static readonly string Error486 = "您提交的定时短信未能通过服务器的校验。";
                /// <summary>
                /// 该时间点定时短信数量已经超过上限（100条）
                /// </summary>
                public static readonly string Err_sms_send_time = "您设定的时间上已有定时短信。";
                /// <summary>
                /// 该日的定时短信数量已经超过上限（100条）
                /// </summary>
                public static readonly string Err_sms_daily_limit = "您的定时短信数量已经达到每天的数量上限。";
                /// <summary>
                /// 该月的定时短信数量已经超过上限（100条）
                /// </summary>
                public static readonly string Err_sms_monthly_limit = "您的定时短信数量已经达到每月的数量上限。";
                /// <summary>
                /// 该月的定时短信数量已经超过上限（100条）
                /// </summary>
                public static readonly string Err_sms_non_send_limit = "您未发送的短信数量已经达到数量上限。";

                /// <summary>
                /// 该时间点定时短信数量已经超过上限（100条）
                /// </summary>
                public static readonly string D_Err_sms_send_time = "对不起，信息发送不成功。您在该时间点设置的定时短信条数已达到上限，请重新选择时间。";
                /// <summary>
                /// 该日的定时短信数量已经超过上限（100条）
                /// </summary>
                public static readonly string D_Err_sms_daily_limit = "对不起，您设定于该日发送的短信条数已达到上限，不能再设置该日的定时短信。";
                /// <summary>
                /// 该月的定时短信数量已经超过上限（100条）
                /// </summary>
                public static readonly string D_Err_sms_monthly_limit = "对不起，您设定于该月发送的短信条数已达到上限，不能再设置该月的定时短信。";
                /// <summary>
                /// 您的定时直接短信条数已达上限
                /// </summary>
                public static readonly string D_Err_sms_non_send_limit = "对不起，您设置的未发送定时直接短信已达上限。";

                /// <summary>
                /// 接收者太多
                /// </summary>
                public static readonly string Err_receiver_num_limit = "您设定的接收人数量超过允许范围。";
                /// <summary>
                /// 发送时间超过服务器允许时间范围
                /// </summary>
                public static readonly string Err_sms_send_time_range_out = "您设定的发送时间超过允许时间范围。";
                /// <summary>
                /// 通用的处理方式
                /// </summary>
                public static readonly string Err_Default = "设置定时短信失败。";
            }

            /// <summary>
            /// 在获取定时短信列表时出现的服务器提示
            /// </summary>
            public static class GetSmsList
            {
                /// <summary>
                /// 没有找到定时短信条目
                /// </summary>
                public static readonly string Err_NotFound = "没有找到您的定时短信";
                /// <summary>
                /// 通用的处理方式
                /// </summary>
                public static readonly string Err_Default = "获取定时短信失败。";
            }

            /// <summary>
            /// 删除定时短信时出现的服务器提示
            /// </summary>
            public static class DeleteSms
            {
                /// <summary>
                /// 请求出错
                /// </summary>
                public static readonly string Err_400 = "删除失败:请求格式错误。";
                /// <summary>
                /// 没有找到要删除的定时短信
                /// </summary>
                public static readonly string Err_404 = "删除失败:未找到要删除的定时短信。";
                /// <summary>
                /// 被删除的定时短信数量超出限制（20条）
                /// </summary>
                public static readonly string Err_406 = "一次最多删除20条定时短信。";
                /// <summary>
                /// 请求的资源不存在
                /// </summary>
                public static readonly string Err_409 = "删除失败。";
                /// <summary>
                /// 服务器内部出错
                /// </summary>
                public static readonly string Err_500 = "删除失败:服务器内部错误。";

                /// <summary>
                /// 通用的处理方式
                /// </summary>
                public static readonly string Err_Default = "删除失败。";
            }
        }

        #endregion

        #region VipProvisioning
        /// <summary>
        /// 会员功能菜单栏
        /// </summary>
        public static class Vip
        {
            /// <summary>
            /// 会员
            /// </summary>
            public static readonly string MI_VipMembers = "会员";

            /// <summary>
            /// 会员专区
            /// </summary>
            public static readonly string MI_VipArea = "会员专区";
            /// <summary>
            /// 会员特权
            /// </summary>
            public static readonly string MI_VipCapable = "会员特权";
            /// <summary>
            /// 会员开通
            /// </summary>
            public static readonly string MI_VipSub = "会员开通";
            /// <summary>
            /// 会员管理
            /// </summary>
            public static readonly string MI_VipManager = "会员管理";
            /// <summary>
            /// 普通用户
            /// </summary>
            public static readonly string MI_VipDefault = "会员";
            /// <summary>
            /// 高级会员
            /// </summary>
            public static readonly string MI_VipSenior = "高级会员";
            /// <summary>
            /// 中级会员
            /// </summary>
            public static readonly string MI_VipJunior = "中级会员";
            /// <summary>
            /// 会员标志
            /// </summary>
            public static readonly string MI_VipTicket = "会员标志";

            //特权
            /// <summary>
            /// 会员排名靠前
            /// </summary>
            public static readonly string MI_VipInFront = "排名靠前";
            /// <summary>
            /// 好友扩充器
            /// </summary>
            public static readonly string MI_VipMoreBuddy = "好友扩充器";
            /// <summary>
            /// 经验值加速器
            /// </summary>
            public static readonly string MI_VipScoreAccelerate = "经验值加速器";
            /// <summary>
            /// 创建群
            /// </summary>
            public static readonly string MI_VipCreateGroup = "创建群特权";
            /// <summary>
            /// 加入群
            /// </summary>
            public static readonly string MI_VipJoinGroups = "加入群特权";
            /// <summary>
            /// 会员靓号
            ///
            /// </summary>
            public static readonly string MI_VipSipNo = "会员靓号";
            /// <summary>
            /// 专享内容
            /// </summary>
            public static readonly string MI_VipContent = "专享内容";

        }
        #endregion

        #region Application.Framework

        /// <summary>
        /// 登录、组件注册
        /// </summary>
        public static class Framework {
            #region Error Messages.
            /// <summary>加载配置信息失败</summary>
            public static readonly string MsgFailedToLoadConfiguration = "加载配置信息失败，请重新按照程序！";
            /// <summary>注册显示主窗口热键失败</summary>
            public static readonly string MsgFailedRegisterHotkey = "注册显示主窗口热键（{0}）失败！";
            /// <summary>注册组件失败</summary>
            public static readonly string MsgFailedRegDynamicGifCtl = "注册动画控件失败，请与您的系统管理员联系！";
            /// <summary>注册组件失败</summary>
            public static readonly string MsgFailedRegSensMon = "注册SensMon控件失败，请与您的系统管理员联系！";

            #endregion

            #region System menu.
            /// <summary>TiptextContactList 列表。</summary>
            public static readonly string TipContactList = "好友列表";
            /// <summary>
            /// Ring-back tone caption. MI_ColorRbt is the subscribe menu item for the same feature.
            /// </summary>
            public static readonly string TipColorRbt = "彩铃";

            /// <summary>User</summary>
            public static readonly string MI_User = "用户";
            /// <summary>Tran user</summary>
            public static readonly string MI_TranUser = "切换用户";
            /// <summary>Sign in</summary>
            public static readonly string MI_SignIn = "登录";
            /// <summary>Sign out</summary>
            public static readonly string MI_SignOut = "注销登录";
            /// <summary>My profile</summary>
            public static readonly string MI_PersonalInfo = "我的资料";
            /// <summary>我的手机通讯录</summary>
            public static readonly string MI_PhoneBook = "手机通讯录";
            /// <summary>My status</summary>
            public static readonly string MI_MyStatus = "我的状态";
            /// <summary>My service</summary>
            public static readonly string MI_MyService = "服务";
            /// <summary>My service</summary>
            public static readonly string MI_UserSelfSvc = "自服务网站";
            /// <summary>User Unsubscribe</summary>
            public static readonly string MI_UserUnsubscribe = "关闭飞信服务";
            /// <summary>Change SID</summary>
            public static readonly string MI_UserChangeSID = "选择飞信靓号";
            /// <summary>手机号绑定设置</summary>
            public static readonly string MI_UserMobilebind = "手机号绑定设置";

            /// <summary>注销与沃达丰互通服务</summary>
            public static readonly string MI_UnsubscribeVodafoneFederation = "注销 与沃达丰互通 服务";
            /// <summary>开通 {0} 服务</summary>
            public static readonly string MI_SubscribeVodafoneFederation = "开通 {0} 服务";
            /// <summary>开通 {0} 服务</summary>
            public static readonly string MI_SubscribeVodafoneFormTitle = "开通 {0} 服务";


            /// <summary>开通交友</summary>
            public static readonly string MI_Match = "开通Fetion交友";
            /// <summary>开通彩铃服务</summary>
            public static readonly string MI_ColorRbt = "开通彩铃";
            /// <summary>退出应用程序</summary>
            public static readonly string MI_Exit = "退出{0}";
            /// <summary>显示主窗口</summary>
            public static readonly string MI_ShowMain = "打开主界面";
            /// <summary>RecentBuddies</summary>
            public static readonly string MI_RecentBuddies = "最近聊天好友";
            /// <summary>Tools</summary>
            public static readonly string MI_Tools = "工具";
            /// <summary>工具-&gt;选项</summary>
            public static readonly string MI_ToolsOptions = "选项";
            /// <summary>工具-&gt;总在最前</summary>
            public static readonly string MI_ToolsTopMost = "总在最前";
            /// <summary>Operation</summary>
            public static readonly string MI_Operation = "操作";
            /// <summary>操作-&gt;会话历史管理器</summary>
            public static readonly string MI_MsgHistory = "历史管理器";

            /// <summary>
            /// Short history caption. MI_MsgHistory, just above, names the history manager instead.
            /// </summary>
            public static readonly string MI_LookupMsgHistory = "历史记录";
            /// <summary>Help</summary>
            public static readonly string MI_Help = "帮助";

            /// <summary>帮助主题</summary>
            public static readonly string MI_HelpTopic = "帮助主题";
            /// <summary>进入论坛</summary>
            public static readonly string MI_Forum = "飞信论坛";
            /// <summary>意见反馈</summary>
            public static readonly string MI_Feedback = "意见反馈";
            /// <summary>在线升级</summary>
            public static readonly string MI_LiveUpdateOnLine = "在线升级";
            /// <summary>使用条款</summary>
            public static readonly string MI_HelpAgreement = "使用条款";
            /// <summary>欢迎使用飞信</summary>
            public static readonly string MI_HelpWelcome = "欢迎使用{0}";
            /// <summary>用户自服务</summary>
            public static readonly string MI_HelpSelfSvc = "用户自服务";
            /// <summary>飞信官方网站</summary>
            public static readonly string MI_FetionWebsite = "飞信官方网站";
            /// <summary>关于飞信</summary>
            public static readonly string MI_HelpAbout = "关于{0}";

            #region 使用电子邮箱注册 弹出框
            /// <summary>使用中国移动手机号注册</summary>
            public static readonly string MI_UseCMRegTypeTitle = "使用中国移动手机号注册";
            /// <summary>使用电子邮箱注册</summary>
            public static readonly string MI_UseWebRegTypeTitle = "使用电子邮箱注册";
            /// <summary>使用电子邮箱进行注册</summary>
            public static readonly string MI_UseWebRegType = "填写常用的电子邮箱，立即获取飞信帐号。";
            /// <summary>使用中国移动手机号注册</summary>
            public static readonly string MI_UseCMRegType = "您可以使用手机号注册或发送短信开通。";

            #endregion


            #endregion
        }
        #endregion

        #region Application.User.Login
        /// <summary>
        /// 关于Service的所有字符资源
        /// </summary>
        public static class Services
        {
            /// <summary>
            /// "与沃达丰互通"
            /// </summary>
            public static readonly string ServiceName_Vodafone = "与沃达丰互通";
            /// <summary>
            /// 通用的飞信交友服务名称
            /// </summary>
            public static readonly string ServiceName_FriendMatching = "速配交友";

            /// <summary>
            /// Failure text for subscribing the federation service named in ServiceName_Vodafone.
            /// The success text is User.MsgSubscribeVodafoneSuccess.
            /// </summary>
            public static readonly string VodafoneSubscribeFailed = "开通与沃达丰互通服务失败";

            /// <summary>
            /// Failure text for closing the whole service. User.MsgUnsubscribedSuccess is the
            /// success counterpart, and UnRegister holds the dialog texts.
            /// </summary>
            public static readonly string UnregisterFailed = "关闭飞信服务失败";
        }

        /// <summary>
        /// 关于User的所有文字
        /// </summary>
        public static class User
        {
            /// <summary>
            /// Success text after the user's account data is erased. The choices for what to erase
            /// are in AccountOperations.
            /// </summary>
            public static readonly string MsgUserInfoErased = "已成功删除您的帐号信息。";
            /// <summary>
            /// 当找回密码时，系统提示信息。
            /// </summary>
            public static readonly string MsgForgetPass = "您可以使用短信将新密码发送至{0}设置您的飞信登录密码。\r\n"
                                                       + "1、密码须为6至16个数字、字母和符号组合，且必须同时包含字母和数字。\r\n"
                                                       + "2、密码中不能包含中文字符。";

            /// <summary>已经删除飞信服务</summary>
            public static readonly string MsgUnsubscribedSuccess = "您已经成功关闭飞信服务。";
            /// <summary>
            /// 与沃达丰互通服务成功消息
            /// </summary>
            public static readonly string MsgUnsubscribeVodafoneSuccess = "您已经成功注销与沃达丰互通服务。";
            /// <summary>
            /// Success text for subscribing the federation service, the mirror of
            /// MsgUnsubscribeVodafoneSuccess just above.
            /// </summary>
            public static readonly string MsgSubscribeVodafoneSuccess = "您已经成功开通与沃达丰互通服务。";
            /// <summary>
            /// 用户身份信息失效
            /// </summary>
            public static readonly string SsiCredentialExpired = "用户身份信息失效，请重新登录！";

            /// <summary>点击进入中国移动网上营业厅。</summary>
            public static readonly string HttpChinaMobile = "点击进入中国移动网上营业厅";

            #region EntryPoint
            /// <summary>
            /// Welcome label of the login window. The EP_* fields that follow are the other labels
            /// and links of the same window.
            /// </summary>
            public static readonly string EP_LabelWelcome = "欢迎使用飞信";
            /// <summary>
            /// The ID label says that either a mobile number or a service ID is accepted.
            /// MsgEmptyId is the message shown when this box is left empty.
            /// </summary>
            public static readonly string EP_LabelId = "手机号或飞信号：";
            /// <summary>
            /// Password label. MsgInvalidPassword is the message when the password box is empty.
            /// </summary>
            public static readonly string EP_LabelPass = "密码：";
            /// <summary>
            /// Forgot-password link text. MsgForgetPass holds the explanation, with {0} as the
            /// destination.
            /// </summary>
            public static readonly string EP_LabelForgetPass = "找回密码";
            /// <summary>
            /// Register-new-user link text. Framework.MI_UseCMRegTypeTitle and
            /// MI_UseWebRegTypeTitle name the two registration routes.
            /// </summary>
            public static readonly string EP_LabelProvioning = "注册新用户";
            /// <summary>
            /// Erase link text. AccountOperations holds the confirmation choices this action leads
            /// to.
            /// </summary>
            public static readonly string EP_LabelEraseInfo = "删除";
            /// <summary>
            /// Network settings link text. NetworkSettingOption holds the texts of that dialog.
            /// </summary>
            public static readonly string EP_LabelNetSetting = "网络设置";
            /// <summary>
            /// Connect-now link text, next to the network settings link.
            /// </summary>
            public static readonly string EP_LabelConnectNow = "立即连接";

            /// <summary>
            /// Status texts shown while logging in and out, each ending with "...". StepSigning is
            /// a longer form of the login one.
            /// </summary>
            public static readonly string MsgLoginning = "登录中...";
            /// <summary>
            /// Logout-in-progress status text.
            /// </summary>
            public static readonly string MsgLogouting = "注销中...";

            /// <summary>
            /// Status text for the not-logged-in state.
            /// </summary>
            public static readonly string MsgNotLogedOn = "未登录";
            /// <summary>账号和密码不匹配</summary>
            public static readonly string MsgUnauthorization = "帐号或密码错误！";
            /// <summary>和服务器的连接中断</summary>
            public static readonly string MsgConnectionClosed = "与服务器的连接中断！";
            /// <summary>脱机登录时，用户名或密码不匹配的错误消息。</summary>
            public static readonly string MsgConnectSeverValidate = "脱机登录失败\r\n请联机登录并保存密码后，再尝试脱机登录。";
            /// <summary>被强制下线</summary>
            public static readonly string MsgDeregistered = "您已经从其他终端登录！";
            /// <summary>停止使用</summary>
            public static readonly string MsgUnsubscribed = "服务已关闭或已被暂停！";
            /// <summary>手机号绑定成功</summary>
            public static readonly string MsgBindingSuccess = "恭喜您，手机号绑定成功。\r\n您已成为飞信移动用户，请通过手机号或飞信号重新登录。";
            /// <summary>解除绑定成功</summary>
            public static readonly string MsgUnBindgSuccess ="手机号成功解除绑定，您目前是飞信互联网用户，部分手机相关功能将受到限制。\r\n请通过飞信号重新登录。";
            /// <summary>ID不检查</summary>
            public static readonly string MsgEmptyId = "请输入手机号或飞信号！";

            /// <summary>无效的手机号或用户ID</summary>
            public static readonly string MsgInvalidId = "您输入的手机号是非中国移动手机号。\r\n请注册飞信号后登录，或使用中国移动手机号登录。";
            /// <summary>联通的手机</summary>
            public static readonly string MsgIsUnicomMobileNo = "请输入中国移动的手机号码！";

            /// <summary>
            /// Despite the InvalidPassword name, the text asks the user to enter a password, so it
            /// is the empty-password prompt. MsgErrorTitle gives the matching title.
            /// </summary>
            public static readonly string MsgInvalidPassword = "请输入密码！";

            /// <summary>
            /// Title for login input errors. Options.TitleInvalidInput holds the same words.
            /// </summary>
            public static readonly string MsgErrorTitle = "输入错误";
            #endregion

            #region Login progress
            /// <summary>
            /// Progress captions for the login steps, listed as: sign in, load system
            /// configuration, log on to the single sign-on server, get the user URI, connect to the
            /// communication server, log on to it, then fetch user data. The order of the fields
            /// here sets no order at run time.
            /// </summary>
            public static readonly string StepSigning = "正在登录中...";
            /// <summary>
            /// Caption for the configuration-loading step. Framework.MsgFailedToLoadConfiguration
            /// is the failure text for that stage.
            /// </summary>
            public static readonly string StepLoadSysCfg = "加载系统配置...";
            /// <summary>登录单点登录服务器</summary>
            public static readonly string StepLogonSsi = "登录单点登录服务器...";
            /// <summary>获取用户标识</summary>
            public static readonly string StepGetUri = "获取用户标识...";
            /// <summary>连接服务器</summary>
            public static readonly string StepConnectToSipc = "连接通信服务器...";
            /// <summary>告诉服务器上线</summary>
            public static readonly string StepLogonSipc = "登录通信服务器...";
            /// <summary>
            /// Caption for the step that retrieves user data. The field name is spelled Retreive.
            /// </summary>
            public static readonly string StepRetreiveUserInfo = "获取用户资料...";

            /// <summary>
            /// Reconnect countdown text. string.Format(StepNextReconnect, 5) gives "5 秒后重新连接...".
            /// The caller supplies the number of seconds; nothing here counts down.
            /// </summary>
            public static readonly string StepNextReconnect = "{0} 秒后重新连接...";

            /// <summary>
            /// Shown while waiting for the network to come back. ClientCommLayerString holds the
            /// specific connection error texts.
            /// </summary>
            public static readonly string WaitForNetworkRecover = "等待网络连接恢复...";
            #endregion
            #region TitleBarSmallFrom 重复中已处理一次
            /// <summary>心情短语默认提示信息。</summary>
            public static readonly string UI_MoodPhraseHint = "<请输入心情短语>";
            /// <summary>清除心情短语。</summary>
            public static readonly string UI_EraseMoodPhrase = "清除心情短语";
            /// <summary>我的个人资料。</summary>
            public static readonly string TipPortrait = "我的个人资料...";
            /// <summary>修改昵称。</summary>
            public static readonly string TipNickname = "修改状态";
            /// <summary>修改心情短语。</summary>
            public static readonly string TipMoodPhrase = "修改心情短语";
            /// <summary>IM会话Toolbar提示文字。</summary>
            public static readonly string TipToolIm = "多人会话";
            /// <summary>SMS会话Toolbar提示文字。</summary>
            public static readonly string TipToolSms = "群发短信";
            /// <summary>IVR会话Toolbar提示文字。</summary>
            public static readonly string TipToolIvr = "飞信语聊";
            /// <summary>群发文件Toolbar提示文字。</summary>
            public static readonly string TipToolFile = "群发文件";
            /// <summary>群发彩信Toolbar提示文字。</summary>
            public static readonly string TipToolMms = "群发彩信";
            /// <summary>
            /// Tooltip for the game centre entry, the last of the toolbar tooltips.
            /// </summary>
            public static readonly string TipGame = "飞信游戏中心";
            #endregion
        }
        #endregion

        #region Application.Application.Options.ContactProfile
        /// <summary>
        /// ContactProfile 控件使用的文本
        /// </summary>
        public static class ContactProfile
        {
            /// <summary>更新好友资料出错</summary>
            public static readonly string UpdateProfileFailed
                = "更新资料失败";
            /// <summary>获取用户配置的好友资料出</summary>
            public static readonly string GetUserSetContactInfoFailed
                = "获取给好友设置的个人资料失败";

            #region 属性页标题
            /// <summary>“详细信息”属性页</summary>
            public static readonly string Detail = "好友资料";
            /// <summary>“基本资料”属性页</summary>
            public static readonly string Basic = "基本资料";
            /// <summary>“扩展资料”属性页</summary>
            public static readonly string Extend = "扩展资料";
            /// <summary>“扩展资料”属性页</summary>
            public static readonly string Robot = "机器人资料";
            /// <summary>“联系方式”属性页</summary>
            public static readonly string Relation = "联系方式";
            /// <summary>“商务资料”属性页</summary>
            public static readonly string Business = "商务资料";
            /// <summary>“商务信息”属性页标示Key</summary>
            public static readonly string KeyDetail = "Detail";
            /// <summary>“基本信息”属性页标示Key</summary>
            public static readonly string KeyBasic = "Basic";
            /// <summary>“扩展信息”属性页标示Key</summary>
            public static readonly string KeyExtend = "Extend";
            /// <summary>“联系方式”属性页标示Key</summary>
            public static readonly string KeyRelation = "Relation";
            /// <summary>“商务资料”属性页标示Key</summary>
            public static readonly string KeyBusiness = "Business";
            /// <summary>
            /// 通讯录联系人资料
            /// </summary>
            public static readonly string AddressBook = "通讯录资料";
            /// <summary>
            /// Every property page has a caption and a Key* identifier. This key's value,
            /// "AddressBookInfo", is not the field name minus its Key prefix, unlike KeyDetail,
            /// KeyBasic and the others. Code that looks a page up by key must use the value.
            /// </summary>
            public static readonly string KeyAddressBook = "AddressBookInfo";
            /// <summary>
            /// Caption of the friend-settings page; KeyFriendSetting is its identifier.
            /// </summary>
            public static readonly string FriendSetting = "好友设置";
            /// <summary>
            /// Identifier for the friend-settings page. Its value equals the name without the Key
            /// prefix.
            /// </summary>
            public static readonly string KeyFriendSetting = "FriendSetting";
            /// <summary>
            /// Caption of the permission-settings page. Options.PsPermission holds the same words
            /// for the options dialog.
            /// </summary>
            public static readonly string PermissionSetting = "权限设置";
            /// <summary>
            /// The field name has an extra r ("Settring"), but the value "PermissionSetting" does
            /// not. Any match must use the value, not the name.
            /// </summary>
            public static readonly string KeyPermissionSettring = "PermissionSetting";
            /// <summary>机器人资料</summary>
            public static readonly string KeyRobot = "KeyRobot";
            #endregion

            #region 复用textbox文本
            /// <summary>复用手机耗号的textbox。</summary>
            public static readonly string MobileNo = "手机号码：{0}";
            /// <summary>复用飞信号的textbox。</summary>
            public static readonly string SID = "飞信号：{0}";
            #endregion
        }
        #endregion

        #region Application.Application.Options.BlackList
        /// <summary>
        /// BlackList 控件使用的文本
        /// </summary>
        public static class BlackList
        {
            /// <summary>ZenmevioContact 入黑名单对话框标题</summary>
            public static readonly string ZenmevioContactTitle
                = " (联系人Fetion号：{0})";
            /// <summary>FetionBuddy 入黑名单对话框标题</summary>
            public static readonly string MobileBuddyTitle
                = " (手机好友：{0})";
            /// <summary>FetionBuddy 入黑名单对话框标题</summary>
            public static readonly string VodafoneTitle
                = " (Vodafone好友：{0})";
            /// <summary>CustomizedContact 入黑名单对话框标题</summary>
            public static readonly string ContactTitle
                = " (联系人：{0})";
            /// <summary>Buddy 入黑名单对话框标题</summary>
            public static readonly string BuddyTitle
                = " (好友：{0})";
            /// <summary>MobileUnbuddy 入黑名单对话框标题</summary>
            public static readonly string MobileTitle
                = " (手机用户：{0})";
            /// <summary>FederationContact 入黑名单对话框标题</summary>
            public static readonly string FederationTitle
                = " (联系人：{0})";

            /// <summary>加入黑名单失败提示信息</summary>
            public static readonly string Msg_AddToFailed
                = "将好友加入黑名单失败";
            /// <summary>删除联系人失败提示信息</summary>
            public static readonly string Msg_RemoveFromFailed
                = "将好友从黑名单移除失败";
        }
        #endregion

        #region ContactTree
        /// <summary>
        /// ContactTree 控件使用的文本。
        /// </summary>
        public static class ContactTree
        {
            /// <summary>组中人数提示文本</summary>
            public static readonly string ContactCount = "({0})";
            /// <summary>组中人数提示文本（包含总数）</summary>
            public static readonly string ContactCountIncludeAll = "({0}/{1})";
            /// <summary>好友搜索无结果消息</summary>
            public static readonly string FoundNone = "没有符合您的搜索条件的好友";
            /// <summary>联系人搜索无结果消息</summary>
            public static readonly string FoundNoneContact = "没有符合您的搜索条件的联系人";

            /// <summary>“在线”类型提示</summary>
            public static readonly string StatusText_Online = "在线";
            /// <summary>“离线”类型提示</summary>
            public static readonly string StatusText_Offline = "离线";
        }
        #endregion

        #region 聊天窗口编辑区

        /// <summary>
        /// Two tokens whose values equal their own field names. Because they are static readonly,
        /// they cannot serve as switch case labels.
        /// </summary>
        public static class ChatEditManager
        {
            /// <summary>
            /// Value "OnClick", equal to the field name.
            /// </summary>
            public static readonly string OnClick = "OnClick";
            /// <summary>
            /// Value "Color", equal to the field name. It is unrelated to System.Drawing.Color,
            /// even though that namespace is imported.
            /// </summary>
            public static readonly string Color = "Color";
        }
        #endregion

        #region Application.Application.Options.ContactList
        /// <summary>
        /// Texts for loading the contact list and for adding buddies one by one or in a batch,
        /// including the image-verification replies.
        /// </summary>
        public static class ContactList
        {
            /// <summary>
            /// Failure text for fetching the buddy list. Contact.ContactList_LoadError words a
            /// similar failure differently.
            /// </summary>
            public static readonly string GetContactListFailed
                = "获取好友列表失败";
            /// <summary>
            /// 已选中联系人数
            /// </summary>
            public static readonly string SelectedContactAmountTip
                = "已选中{0}人";
            /// <summary>
            /// Reported when a request to add buddies contains none to add.
            /// </summary>
            public static readonly string AddBuddyNumberIsZero = "添加好友个数为零";
            /// <summary>
            /// Text for a reply saying the request must include an image verification code.
            /// ResponseOfVerifyFailed, next, covers a code that was checked and rejected.
            /// </summary>
            public static readonly string ResponseOfNeedVerify = "请求中需要提交图形验证码";
            /// <summary>
            /// Text for a rejected image verification code. Its meaning matches MsgAddBuddy420 and
            /// MsgAddBuddy421.
            /// </summary>
            public static readonly string ResponseOfVerifyFailed = "图形验证码校验失败";
            /// <summary>
            /// Two captions for the verification prompt: one about frequent add requests, and a
            /// second worded for frequent add operations.
            /// </summary>
            public static readonly string NeedVerifyCaption = "您发送添加好友的申请有些频繁，需要图形验证码验证";
            /// <summary>
            /// Second verification caption, telling the user to enter the image code to continue
            /// adding.
            /// </summary>
            public static readonly string NeedVerifyCaption2 = "您添加好友的操作过于频繁，要继续添加好友请输入图形验证码。";
            /// <summary>
            /// Reported when the contact to add has neither a mobile number nor a SID.
            /// </summary>
            public static readonly string BothMobileNoAndSidAreNull = "要添加的好友的手机号和SID都为空。";
            /// <summary>
            /// Two slots: {0} is the mobile number and {1} the SID.
            /// string.Format(MobileNoOrSidIsInvalid, "123", null) gives "...MoblieNo:123，SID:",
            /// because a null argument formats as empty text.
            /// </summary>
            public static readonly string MobileNoOrSidIsInvalid = "要添加的好友的手机号或SID非法。MoblieNo:{0}，SID:{1}";
            /// <summary>
            /// Failure text for a whole batch add. AdrsBook.BatchAddBuddies is the caption of that
            /// feature.
            /// </summary>
            public static readonly string BatchAddBuddyFailed = "批量添加好友失败";
        }
        #endregion

        #region Application.Application.Options.ContactTreeContextMenu
        /// <summary>
        /// Context-menu captions for a contact: add to or remove from the black list, send the add
        /// request again, and invite to sign up.
        /// </summary>
        public static class ContactTreeContextMenu
        {
            /// <summary>加入黑名单</summary>
            public static readonly string AddToBlackList
                = "加入黑名单";
            /// <summary>移除黑名单</summary>
            public static readonly string RemoveFromBlackList
                = "移出黑名单";
            /// <summary>
            /// Caption for sending a new add-buddy request to an existing contact.
            /// </summary>
            public static readonly string ReAddToBeBuddy
                = "重新发出添加好友申请";
            /// <summary>
            /// Invite caption for the context menu. MI_CL_InviteIIC words the same action
            /// differently.
            /// </summary>
            public static readonly string Invite
                = "邀请对方开通飞信";
        }
        #endregion

        #region Application.Application.Options.Contact
        /// <summary>
        /// Contact 使用的文本
        /// </summary>
        public static class Contact
        {
            /// <summary>
            /// From here down to AddBuddyCMTip, the fields are public static but not readonly. Any
            /// code may reassign them at run time, and every later reader then sees the new text.
            /// From DeleteAlert on, the fields are readonly again.
            /// </summary>
            public static string Nickname = "昵称：";

            /// <summary>在添加好友对话框的呢称提示框上显示的文本。</summary>
            public static string AddBuddy_Nickname = "(昵称：{0})";

            /// <summary>添加好友时，手机号不合法</summary>
            public static string InvalidMobileNo
                = "请输入正确的移动手机号。";

            /// <summary>添加好友时，国际码手机号不合法</summary>
            public static string InvalidInternalMobileNo
                = "错误的国际码手机号码。";

            /// <summary>添加好友时，飞信号不合法</summary>
            public static string InvalidSID
                = "飞信号不合法。";

            /// <summary>添加好友时，飞信号不为空</summary>
            public static string PlsInputSID
                = "请输入对方的飞信号！";

            /// <summary>添加好友时，手机号不为空</summary>
            public static string PlsInputVodafoneMessengerID
                = "请输入Vodafone Messenger ID";

            /// <summary>添加好友时，应用要选择对方所在的组。</summary>
            public static string PlsSelectGroup
                = "请选择要加入的联系人组";

            /// <summary>添加好友时，手机号不为空</summary>
            public static string AddBuddy_MobileNoEmpty
                = "请输入对方的手机号！";

            /// <summary>添加好友时，应用要选择对方所在的组。</summary>
            public static string AddBuddy_MyNameEmptyMobileNo
                = "请输入您的名称！";

            /// <summary>添加好友时，应用要选择对方所在的组。</summary>
            public static string AddBuddy_MyNameEmptySID
                = "请输入您的名称！";

            /// <summary>
            /// The length rule (5 Chinese characters or 10 letters) exists only in this text; the
            /// check itself is not in this class. It is writable like its neighbours.
            /// </summary>
            public static string AddBuddy_MyNameTooLong
                = "您输入的名称过长（限5个汉字或10个字母）";
            /// <summary>
            /// Same kind of message as AddBuddy_MyNameTooLong, for a display name typed when
            /// receiving a request, with the larger limit of 20 Chinese characters or 40 letters.
            /// </summary>
            public static string ReceiveAddBuddy_DisplayNameTooLong
                = "您输入的名称过长（限20个汉字或40个字母）";

            /// <summary>已添加的好友。</summary>
            public static string ContactAlreadyExistInBuddy
                = "{0}已在您的好友列表中";

            /// <summary>
            /// Variant that also names the group.
            /// string.Format(ContactAlreadyExistInBuddy_WithGroup, "A", "G") gives
            /// "A已在您的好友列表中，所在组：G。".
            /// </summary>
            public static string ContactAlreadyExistInBuddy_WithGroup
                = "{0}已在您的好友列表中，所在组：{1}。";
            /// <summary>已添加的好友。</summary>
            public static string CannotAddYouself
                = "不能将自己添加为好友。";
            /// <summary>不允许添加联通的手机用户为联系人。</summary>
            public static string UnicomMobileNo
                = @"不能添加联通的手机用户为好友。";
            /// <summary>如果不是中国移动的手机号码，则提示</summary>
            public static string InvalidCmccMobileNo
                = "您输入的手机号不是中国移动手机号码";
            /// <summary>显示名过长</summary>
            public static string LocalNameTooLong
                = @"您设置的显示名称过长";
            /// <summary>
            /// 添加好友的操作太频繁了
            /// </summary>
            public static string AddBuddyTip
                = "该用户未开通飞信，您无法添加为飞\r信好友。";
            /// <summary>
            /// Counterpart of AddBuddyTip. Instead of saying the contact cannot be added, it says
            /// the contact will be added as a mobile buddy.
            /// </summary>
            public static string AddBuddyCMTip
                = @"该用户未开通飞信，将添加为手机好友。";

            /// <summary>删除联系人问题</summary>
            public static readonly string DeleteAlert
                = "删除此人会将其从您的联系人名单中移除，但并不能阻止他/她看到您的在线状态或向您发送消息。";
            /// <summary>删除联系人确认对话框标题</summary>
            public static readonly string DeleteConfirm
                = "您是否想删除此人";

            /// <summary>将此人加入黑名单</summary>
            public static readonly string DeleteBlock_Blocked
                = "您已经将此人加入了黑名单，并保持不变";
            /// <summary>将此人加入黑名单</summary>
            public static readonly string DeleteBlock_Reject
                = "您已经禁止了此人和您联系，是否将此人加入黑名单";
            /// <summary>
            /// 删除时，是否加入黑名单复选框
            /// </summary>
            public static readonly string DeleteBlock
                = "我还想将此人加入黑名单";
            /// <summary>删除联系人确认对话框标题栏文字。</summary>
            public static readonly string DeleteTitleText
                = "删除联系人";

            /// <summary>删除联系人菜单文字。</summary>
            public static readonly string GroupOptions_Delete
                = "从组中删除...";

            /// <summary>加载列表失败</summary>
            public static readonly string ContactList_LoadError
                = "加载好友列表失败";

            /// <summary>联系人搜索关键字文本框空文本友好提示。</summary>
            public static readonly string ContactSearchEmptyText
                = "查找联系人...";

            /// <summary>联系人搜索关键字文本框友好提示。</summary>
            public static readonly string ContactSearchTip
                = "请输入昵称、姓名、手机号、飞信号等查找联系人";
            /// <summary>联系人搜索关键字文本框清除输入内容提示。</summary>
            public static readonly string ContactSearchClearTip
                = "清除输入内容";

            /// <summary>联系人搜索关键字文本框友好提示。</summary>
            public static readonly string ContactSearchMenuTip
                = "好友列表显示方式";


            /// <summary>联系人搜索关键字文本框友好提示。</summary>
            public static readonly string GroupContactSearchTip
                = "请输入成员昵称、{0}号等查找群成员\r\n其中汉字支持拼音和拼音首字母缩写。";

            /// <summary>
            /// Tooltip for choosing how contact portraits are shown. GroupDisplayModeTip, next,
            /// does the same for group images.
            /// </summary>
            public static readonly string ContactDisplayModeTip
                = "联系人头像显示方式";
            /// <summary>
            /// Tooltip for choosing how group images are shown.
            /// </summary>
            public static readonly string GroupDisplayModeTip
                = "群形象显示方式";

            /// <summary>
            /// The four list display modes: single line, double line, portrait icons, and large
            /// portraits.
            /// </summary>
            public static readonly string ContactDisplayModeTipSingleLine
                = "联系人列表单行显示";
            /// <summary>
            /// Double-line list mode, the second of the four display modes.
            /// </summary>
            public static readonly string ContactDisplayModeTipDoubleLine
                = "联系人列表双行显示";
            /// <summary>
            /// Portrait-icon list mode.
            /// </summary>
            public static readonly string ContactDisplayModeTipIcon
                = "联系人列表头像方式显示";
            /// <summary>
            /// Large-portrait list mode, the last of the four.
            /// </summary>
            public static readonly string ContactDisplayModeTipLargeIcon
                = "联系人列表大头帖方式显示";

            /// <summary>邀请非飞信用户失败</summary>
            public static readonly string InviteOpenZENMEVIOServiceFailed
                = "邀请{0}开通飞信服务失败。";

            /// <summary>
            /// Confirmation before resetting a contact's frequency value to zero.
            /// FixContactGroup.Frequency_* names the groups built from that value.
            /// </summary>
            public static readonly string ConfirmClearContactFrequency = "该联系人频率值确定清零？";
        }
        #endregion

        #region Application.Application.Options.AddBuddy
        /// <summary>
        /// AddBuddy 添加好友对话框使用的文本
        /// </summary>
        public static class FormAddBuddy
        {
            /// <summary>添加好友发送通知消息对话框标题。</summary>
            public static readonly string RequestReceivedFormTextInit
                = "邀请函";
            /// <summary>添加好友发送通知消息对话框标题。</summary>
            public static readonly string RequestReceivedFormText
                = "来自{0}的邀请函";
            /// <summary>
            /// Invitation-letter title for a federation user, where {0} is that user's ID.
            /// RequestReceivedFormText is the ordinary form.
            /// </summary>
            public static readonly string RequestReceivedFormTextVodafone
                = "来自沃达丰用户{0}的邀请函";
            /// <summary>
            /// Full greeting for a federation request, with {0} as the ID. It already ends with the
            /// same wording as RequestReceivedLetterContentDefaultPhrase.
            /// </summary>
            public static readonly string RequestReceivedFormTextVodafone_Hello
                = "你好，我是沃达丰用户（沃达丰ID:{0}），希望添加您为好友，以后联系就更方便了！";

            /// <summary>添加好友发送通知消息对话框内容文本模板。</summary>
            public static readonly string RequestReceivedLetterContentMobileNo
                = "你好，我是{0}（手机号：{1}，昵称：{2}），";
            /// <summary>
            /// The letter openings vary with what is known. The full form takes {0} name, {1}
            /// mobile and {2} nickname; this one drops the nickname.
            /// string.Format(RequestReceivedLetterContentMobileNo_NoNickname, "A", "123") gives
            /// "你好，我是A（手机号:123），". Note the half-width colon here.
            /// </summary>
            public static readonly string RequestReceivedLetterContentMobileNo_NoNickname
                = "你好，我是{0}（手机号:{1}），";
            /// <summary>
            /// Drops the mobile number, so {0} is the name and {1} the nickname. Its text is
            /// identical to RequestReceivedLetterContentSID.
            /// </summary>
            public static readonly string RequestReceivedLetterContentMobileNo_NoMobileNo
                = "你好，我是{0}（昵称：{1}），";
            /// <summary>
            /// Drops both the nickname and the mobile number, leaving only {0}. A space follows 我是
            /// in this variant only.
            /// </summary>
            public static readonly string RequestReceivedLetterContentMobileNo_NoNicknameMobileNo
                = "你好，我是 {0}，";
            /// <summary>
            /// Opening for a request made by SID: {0} is the name and {1} the nickname. Each
            /// opening ends with a full-width comma so that a phrase can follow it.
            /// </summary>
            public static readonly string RequestReceivedLetterContentSID
                = "你好，我是{0}（昵称：{1}），";
            /// <summary>
            /// SID opening without a nickname, with only the {0} name slot.
            /// </summary>
            public static readonly string RequestReceivedLetterContentSID_NoNickname
                = "你好，我是{0}，";
            /// <summary>
            /// Closing phrase that completes a letter opening ("hope to add you as a friend"). It
            /// has no slots.
            /// </summary>
            public static readonly string RequestReceivedLetterContentDefaultPhrase
                = "希望添加您为好友，以后联系就更方便了！";

            /// <summary>添加好友发送通知消息对话框右侧文本。</summary>
            public static readonly string Remind
                = "提醒： 对方是通过您的手机号码添加您，同意后将会公开您的手机号和姓名。";

            /// <summary>添加好友发送通知消息对话框中“同意复选框”文本。</summary>
            public static readonly string Agree
                = "同意， 设置显示名称";

            /// <summary>MobileBuddy拒绝消息框文本</summary>
            public static readonly string Reject
                = "不同意";

            /// <summary>MobileBuddy屏蔽消息框文本</summary>
            public static readonly string Block
                = "拒绝此人再和我联系";

            /// <summary>添加好友发送通知消息对话框中“查看详细信息”链接文本。</summary>
            public static readonly string ViewDetail
                = "查看详细信息";

            /// <summary>接受或拒绝邀请的复选框至少选择一个</summary>
            public static readonly string MustCheckOne
                = "请您选择要进行的操作";

            /// <summary>接受邀请时，所在组必须选择</summary>
            public static readonly string MustSelectGroup
                = "请您选择要加入的组";

            /// <summary>该用户已经打开飞信服务</summary>
            public static readonly string OpenIIC
                = "{0}已经同意了添加好友申请，成为您的手机好友。";

            /// <summary>添加好友请求显示名称</summary>
            public static readonly string Response_Nickname
                = "请输入对方的名称，在好友列表中可以方便地浏览";

            /// <summary>邀请开通飞信邀请文本框默认文本</summary>
            public static readonly string OpenIIC_Intro
                = "我觉得Fetion服务不错，邀请对方也来加入";
        }
        #endregion

        #region ContactGroup

        /// <summary>
        /// Texts for contact groups: the fixed group names, the dialog titles for adding and
        /// renaming, and the error and confirmation messages for creating, renaming and deleting a
        /// group.
        /// </summary>
        public static class ContactGroup
        {
            /// <summary>
            /// 陌生人组
            /// </summary>
            public static readonly string ChatFriendGroup = "陌生人";
            /// <summary>
            /// 允许创建和服务器固有组的名称相同的组名
            /// </summary>
            public static readonly string NotAllowFixedGroupName = "不能添加和系统默认组名称相同的组。";

            /// <summary>删除组失败</summary>
            public static readonly string MsgDeleteFailed = "删除组失败。";
            /// <summary>修改组失败</summary>
            public static readonly string MsgUpdateFailed = "修改组失败。";
            /// <summary>该组不存在</summary>
            public static readonly string MsgNotExist = "该组不存在。";
            /// <summary>未找着该组</summary>
            public static readonly string MsgNotFound = "没有找到该组。";
            /// <summary>有联系人不能删除</summary>
            public static readonly string MsgCannotDelelte_HasContacts = "该组下有联系人，不能删除该组。";
            /// <summary>组最后不能被删除</summary>
            public static readonly string MsgCannotDelelte_OnlyOne = "最后一个组不能被删除。";
            /// <summary>组名不允许为空</summary>
            public static readonly string MsgAddGroupNameEmpty = "请输入组名称。";
            /// <summary>组名不允许过长</summary>
            public static readonly string MsgAddGroupNameTooLong = "组名称的长度过长。";
            /// <summary>创建组失败</summary>
            public static readonly string MsgAddGroupFailed = "创建组失败。";

            /// <summary>已达到最大组数</summary>
            public static readonly string MsgAddGroupFailed_ReachLimit = "已达到最大组数。";
            /// <summary>组名不允许为空</summary>
            public static readonly string MsgNameNotAllowEmpty = "组名称不能为空。";
            /// <summary>不允许有相同名称的组</summary>
            public static readonly string NotAllowSameName = "已有相同名称的组。";
            /// <summary>已达到最大组数</summary>
            public static readonly string MsgDelelteFailed_NotFound = "删除失败，该组不存在。";

            /// <summary>删除组之前的确认信息</summary>
            public static readonly string DeleteConfirm = "删除组的操作将一同删除该组下的好友，您可以先将本组内的好友移动到其他组下再删除本组。您确定要删除本组么？";

            /// <summary>重命名对话框标题 “重命名组”</summary>
            public static readonly string TitleText_New = "添加组";
            /// <summary>重命名对话框标题 “重命名组”</summary>
            public static readonly string TitleText_Rename = "重命名组";
            /// <summary>重命名对话框标题 “重命名组”</summary>
            public static readonly string InputGroupName = "组名称:";
            /// <summary>固有组“未分组”</summary>
            public static readonly string UnGrouped = "未分组";
            /// <summary>提示框“确认删除该组吗”</summary>
            public static readonly string MsgDeleteGroupAlert = "确认删除该组吗？";
            /// <summary>邀请入群</summary>
            public static readonly string InviteAddGroup = "邀请加入群";
            /// <summary>
            /// Menu captions for sending a group SMS and visiting the group space.
            /// </summary>
            public static readonly string GroupSendSMS = "发送群短信";
            /// <summary>
            /// Caption for visiting the group space.
            /// </summary>
            public static readonly string GroupHomepage = "访问群空间";
            /// <summary>群历史记录</summary>
            public static readonly string History = "群历史记录 Alt+H";
            /// <summary>群设置</summary>
            public static readonly string GroupSetting = "群设置";

            /// <summary>
            /// The {0} slot takes the group's heat value, for example 42 gives "群热度:42". There is
            /// no space after the colon.
            /// </summary>
            public static readonly string HotCtrl = "群热度:{0}";
        }

        #endregion
        #region Conversation
        /// <summary>
        /// 会话窗口所有文本。
        /// </summary>
        public static class Conversation {

            /// <summary>
            /// 程序模块内部命令
            /// </summary>
            /// <remarks>
            /// 参考自FeikeBase.GlobeConstants，为了解决依赖问题，将该
            /// 常量定义在此
            /// </remarks>
            public const string MsgCommandBlockStrangers = "BLOCKSTRANGERS";
            /// <summary>
            /// 邀请联系人加入会话内容菜单文字。
            /// </summary>
            public static readonly string Invite = "邀请好友加入会话";
            /// <summary>
            /// 共享文件内容菜单文字。
            /// </summary>
            public static readonly string SendFile = "文件传输";
            /// <summary>
            /// File-transfer sub-items. This text equals MsgSendFileDirect, while SendFileToMobile
            /// ("发送到手机") differs from MsgSendFileToMobie ("直接发送到手机").
            /// </summary>
            public static readonly string SendFileDirect = "直接发送";
            /// <summary>
            /// Send-to-phone sub-item of the file-transfer menu.
            /// </summary>
            public static readonly string SendFileToMobile = "发送到手机";
            /// <summary>
            /// 飞信语聊内容菜单文字。
            /// </summary>
            public static readonly string IVR = "飞信语聊";
            /// <summary>
            /// 邀请联系人加入会话内容菜单文字。
            /// </summary>
            public static readonly string SendSMS = "发送短信";
            /// <summary>
            /// 消息历史内容菜单文字。
            /// </summary>
            public static readonly string MessageHistory = "历史记录 Alt+H";
            /// <summary>
            /// 添加好友内容菜单文字。
            /// </summary>
            public static readonly string AddFriend = "添加好友";

            /// <summary>
            /// Caption for the anti-harassment settings.
            /// </summary>
            public static readonly string BBlock = "防骚扰设置";

            /// <summary>
            /// Caption for reporting a contact.
            /// </summary>
            public static readonly string Report = "举报";

            /// <summary>
            /// 发送彩信内容菜单文字。
            /// </summary>
            public static readonly string SendMMs = "发送彩信";
            /// <summary>
            /// 发送图片
            /// </summary>
            public static readonly string SdPicture = "发送图片";
            /// <summary>
            /// 发送截屏菜单文字
            /// </summary>
            public static readonly string CaptureScreenITB = "发送截屏";
            /// <summary>
            /// 隐藏工具栏菜单文字
            /// </summary>
            public static readonly string pictShowToolHide = "隐藏工具栏";
            /// <summary>
            /// 显示工具栏菜单文字
            /// </summary>
            public static readonly string pictShowToolShow = "显示工具栏";
            /// <summary>
            /// 隐藏头像菜单文字
            /// </summary>
            public static readonly string pictShowRightHide = "隐藏头像";
            /// <summary>
            /// 显示头像菜单文字
            /// </summary>
            public static readonly string pictShowRightShow = "显示头像";

            /// <summary>单对单会话。联系人是Pc座席的提醒框。</summary>
            public static readonly string MsgContactTooltipInfo
                = "{0} 可能无法及时回复您的消息，因为{1}状态为“{2}”。";
            /// <summary>单对单会话。联系人是短信座席的提醒框。</summary>
            public static readonly string MsgContactSMSOnlineTooltipInfo
                = "{0} 不在线或隐身，您的消息将以短信方式发送到对方手机，消息可能会因为内容长度被拆分为2-3条短信。";
            /// <summary>单对单会话。联系人是短信座席的提醒框。</summary>
            public static readonly string MsgContactSMSOnlineTooltipInfo_LongSms
                = "{0} 不在线或隐身，您的消息将以长短信方式发送到对方手机。";
            /// <summary>单对单会话。对方已离线，进入直接短信窗口</summary>
            public static readonly string MsgContactOfflineTooltipInfo
                = "{0}  已离线，不能立即收到您的消息。 您发送的消息会被保存下来并在对方下次登录时发送。";
            /// <summary>单对单会话。用户手机已停机，直接短信窗口。</summary>
            public static readonly string MsgPausedContactOfflineTooltipInfo
                = "{0}  不在线或隐身，不能立即收到您的消息。 您发送的消息会被保存下来并在对方下次登录时发送。";
            /// <summary>单对单会话。机器人已离线。</summary>
            public static readonly string MsgRobotOfflineToolTipInfo
                = "{0} 已离线，不能收到您的消息。您的消息将不能被发送。";
            /// <summary>单对单会话。陌生人在黑名单。</summary>
            public static readonly string MsgContactBlockTooltipInfo
                = "对方在您的黑名单中，您不能和其会话。";
            /// <summary>单对单会话。对方拒绝接收任何陌生人的消息。</summary>
            public static readonly string MsgContactNoPermissionTooltipInfo
                = "您已经设置了拒绝任何陌生人消息，因此不能与其会话。<a onclick=ShowOptionForm>点击此处更改设置</a>";
            /// <summary>单对单会话。</summary>
            public static readonly string MsgContactNotProvision
                = "对方没有开通服务，您不能和其会话。";
            /// <summary>单对单会话。额外的消息。我的状态。</summary>
            public static readonly string MsgMyStatusIsDisconnected
                = "您没有登录，不能发送消息。";
            /// <summary>单对单会话。额外的消息。我的状态。</summary>
            public static readonly string MsgMyToolTipInfo
                = "您当前的状态设置为“{0}”。";

            /// <summary>多对多会话。一些参与者的状态为隐身。</summary>
            public static readonly string MsgContactsTooltipInfo
                = "一些参与者可能无法及时回复您的消息。";
            /// <summary>确认是否发送</summary>
            public static readonly string MsgSendMMS
                = "发送彩信为收费服务，每条彩信收费0.3元。彩信限制大小80K。";

            /// <summary>当用户离线，发送消息时提醒。</summary>
            public static readonly string MsgForceSendSmsInfo
                = "您的消息将以短信方式发送到对方手机，消息可能会因内容长度被拆分为2-3条短信。";
            /// <summary>
            /// Each SMS notice has a _LongSms twin. The plain form warns that the message may be
            /// split into 2 or 3 SMS, and the twin says it goes as one long SMS.
            /// </summary>
            public static readonly string MsgForceSendSmsInfo_LongSms
                = "您的消息将以长短信方式发送到对方手机。";
            //手机好友
            public static readonly string MsgMobileBuddyAgreeInfo
                = "对方是您的手机好友，您的消息将以短信方式发送到对方手机。消息可能会因内容长度被拆分为2-3条短信。";
            /// <summary>
            /// Long-SMS twin of MsgMobileBuddyAgreeInfo for a mobile buddy.
            /// </summary>
            public static readonly string MsgMobileBuddyAgreeInfo_LongSms
                = "对方是您的手机好友，您的消息将以长短信方式发送到对方手机。";
            /// <summary>
            /// The {0} slot is the mobile buddy's name. The text says messages cannot be sent until
            /// that person accepts the add request.
            /// </summary>
            public static readonly string MsgMobileBuddyNoResponseInfo
                = "{0} 是您的手机好友，您只能在对方接受您添加好友的请求之后才能够给其发送短信。";
            /// <summary>
            /// Two slots with different jobs: {0} is shown as text, and {1} lands in the onclick
            /// value after "AddToFriend:". string.Format(MsgStrangerMobileBuddyInfo, "A", "X")
            /// therefore yields onclick="AddToFriend:X". Here the attribute is quoted;
            /// MsgChartFriendInfo and MsgMultiChatFriendInfo leave it unquoted.
            /// </summary>
            public static readonly string MsgStrangerMobileBuddyInfo
                = "您必须将{0}添加为您的手机好友之后才能够给其发送信息。<a onclick=\"AddToFriend:{1}\">点击此处添加为手机好友</a>";

            /// <summary>
            /// Warns that {0}, whose SMS presence is offline, may not receive what is sent.
            /// </summary>
            public static readonly string MsgForceSendSmsWhenSmsOffline
                = "{0}现在短信离线，您发送的短信对方可能接收不到！";
            // 多人会话时要求添加参与着为好友消息
            public static readonly string MsgChartFriendInfo
                = "该用户不在您的好友列表中。<a onclick=AddToFriend:{0}>点击此处添加为好友</a>";
            /// <summary>
            /// {0} is the displayed name and {1} the AddToFriend argument. MsgChartFriendInfo is
            /// the single-slot version, where {0} is that argument.
            /// </summary>
            public static readonly string MsgMultiChatFriendInfo
                = "{0}不在您的好友列表中。<a onclick=AddToFriend:{1}>点击此处添加为好友</a>";

            /// <summary>
            /// Notice that the contact, a federation user, can only receive text messages.
            /// </summary>
            public static readonly string MsgVodafoneInfo
                = "对方为Vodafone的用户，您只能向对方发送文本信息。";

            /// <summary>
            /// 陌生人消息安全提示
            /// </summary>
            public static readonly string msgBlockStrangers = "请勿轻信汇款、中奖等消息。";

            /// <summary>
            /// Link texts placed after the safety tip: one to refuse messages from strangers, and
            /// one, next, to black-list this person.
            /// </summary>
            public static readonly string msgBlockStrangersLink = "点击此处可拒绝陌生人消息。";

            /// <summary>
            /// Link text for adding the current person to the black list.
            /// </summary>
            public static readonly string msgAddBlockLink = "点击此处将此人加入黑名单";

            /// <summary>
            /// Uses bare \n line breaks, where most texts here use \r\n. The blank line before the
            /// bracketed hint comes from \n\n.
            /// </summary>
            public static readonly string MsgBlockStrangersConfirm =
                                                        "屏蔽所有陌生人消息后，您将不能收发任何人的会话消息。\n确认要屏蔽所有陌生人消息么？\n\n（提示：您可进入“选项”->“个人设置”中的“安全选项”重新\n更改该设置）";

            /// <summary>
            /// Shown when blocking strangers is already set. MsgBlockStrangersSetFailed, next,
            /// covers a failed attempt.
            /// </summary>
            public static readonly string MsgBlockStrangersAlreadySet = "您已经设置了屏蔽所有陌生人消息";
            /// <summary>
            /// Failure text for setting the block on strangers.
            /// </summary>
            public static readonly string MsgBlockStrangersSetFailed = "设置阻止陌生人失败";

            /// <summary>
            /// Caption for a federation contact: {0} is the messenger ID and {1} the mobile number,
            /// each placed after its own label.
            /// </summary>
            public static readonly string MsgConversationVodafoneCaption = "Vodafone Messenger ID:{0} <Mobile No:{1}>";
            /// <summary>
            /// Starts with two spaces, so it reads as a suffix after a name.
            /// string.Format(MsgConversationCaption, "SID", "123") gives "  &lt;SID:123&gt;".
            /// </summary>
            public static readonly string MsgConversationCaption = "  <{0}:{1}>";
            /// <summary>会话接收消息前置文本模板。</summary>
            public static readonly string MsgSendIMFormat
                = "<font color=#808080 face=宋体 size=10.5>{0} 说</font>";

            /// <summary>
            /// Holds the same markup and text as MsgSendIMFormat but is a separate field, so
            /// editing one leaves the other as it is. string.Format puts {0} into the font tag as
            /// given.
            /// </summary>
            public static readonly string MsgSendSMSFormat
                = "<font color=#808080 face=宋体 size=10.5>{0} 说</font>";

            /// <summary>会话接收到群topic前置提示文本</summary>
            public static readonly string MsgNewGroupTopic
                = "<font color=#808080 face=宋体 size=10.5>{0}({1}) 创建了群话题({2})</font>";

            /// <summary>
            /// 对方正在输入时的提示文本模板
            /// </summary>
            public static readonly string MsgTyping
                = "{0} 正在输入信息...";

            /// <summary>无法初始化会话 窗口的URI为空</summary>
            public static readonly string MsgCanNotInit
                = "无法初始化会话 窗口的URI为空";
            /// <summary>接收者不存在</summary>
            public static readonly string MsgAcceptContactNotFound
                = "接收者不存在";
            /// <summary>
            /// Shown when the other party blocked the invitation.
            /// </summary>
            public static readonly string MsgReject
                = "对方阻止了邀请";
            public static readonly string MsgWaitAckTimeOut
                = "";
            /// <summary>发起的会话不能超过限制</summary>
            public static readonly string MsgLimitExceeded
                = "发起的多人会话数过多";

            /// <summary>会谈时间提示文本</summary>
            public static readonly string MsgConversationTime
                = "会谈时间:\r\n{0}:{1}:{2}";

            /// <summary>警示框标题</summary>
            public static readonly string MsgWarning
                = "警告";

            /// <summary>
            /// The {0} slot is the maximum number of contacts, for example 10 gives
            /// "选择的联系人数量不能超过10".
            /// </summary>
            public static readonly string MsgSelectContactsLimit
                = "选择的联系人数量不能超过{0}";


            /// <summary>
            /// Empty-text hint for the contact or number search box.
            /// </summary>
            public static readonly string MsgSearchContacts
                = "查找联系人或号码...";

            /// <summary>
            /// Warning before going invisible that all chat windows will close.
            /// </summary>
            public static readonly string MsgWarnWhenHide
                = "您将自己的状态设置为隐身，所有的会话窗口都将会关闭！";

            /// <summary>
            /// Warning before logging out that all windows will close. The \r\n splits it before
            /// the question.
            /// </summary>
            public static readonly string MsgWarnWhenLogOut
                = "注销登录后，所有窗口都将被关闭，\r\n是否注销？";

            /// <summary>
            /// Warning before switching to offline mode: windows close and the login screen
            /// returns. The text has three lines.
            /// </summary>
            public static readonly string MsgWarnSwitchOffLogin
                = "您将切换到脱机状态，\r\n所有已打开的飞信窗口都将被关闭。\r\n并返回到登录界面，是否注销？";

            /// <summary>
            /// Warning before exiting that all windows will close, split into two lines.
            /// </summary>
            public static readonly string MsgWarnWhenExit
                = "退出后，所有飞信窗口都将被关闭，\r\n是否退出？";

            /// <summary>
            /// {0} is shown in 【】 as the error code and {1} is the description, inside a red
            /// (#a31515) font tag. string.Format(MsgMessageSendFailed, 500, "x") yields the red
            /// text "消息发送失败:【500】x".
            /// </summary>
            public static readonly string MsgMessageSendFailed
                = "<font size=10.5 color=#a31515>消息发送失败:【{0}】{1}</font>";


            /// <summary>
            /// Title for the contact picker.
            /// </summary>
            public static readonly string MsgSelectContacts
                = "选择联系人";

            /// <summary>
            /// The {0} slot is the maximum number of online contacts allowed in a multi-party chat.
            /// </summary>
            public static readonly string MsgConversationInvite
                = "在多人聊天中，您只能选择在线的联系人，最多{0}人。";

            /// <summary>
            /// {0} is the number already selected and {1} the number that can still be invited. For
            /// example, 3 and 5 give "已选中[3]人，还能再邀请[5]人". The caller supplies both counts, and
            /// nothing here checks that they add up.
            /// </summary>
            public static readonly string MsgInviteSelectedInfo
                = "已选中[{0}]人，还能再邀请[{1}]人";


            /// <summary>
            /// The {0} slot is the maximum number of contacts that can be selected.
            /// </summary>
            public static readonly string MsgSelectLimit
                = "您最多能选择{0}个联系人。";


            /// <summary>
            /// {0} is the participant's name. MsgParticipantJoin, next, is the join counterpart.
            /// </summary>
            public static readonly string MsgParticipantLeft
                = "{0}离开了会话";
            /// <summary>
            /// Join notice, with {0} as the participant's name.
            /// </summary>
            public static readonly string MsgParticipantJoin
                = "{0}加入了会话";
            /// <summary>
            /// {0} is the person asking to save history. MsgAgree and MsgRefuse, which follow, are
            /// the two answers.
            /// </summary>
            public static readonly string MsgWantToSaveHistory
                = "{0}希望保存历史记录";
            /// <summary>
            /// Agree answer; the text equals CreatePersonalGroup.BtnAgree.
            /// </summary>
            public static readonly string MsgAgree
                = "同意";
            /// <summary>
            /// Refuse answer; the text equals FormAddBuddy.Reject.
            /// </summary>
            public static readonly string MsgRefuse
                = "不同意";
            /// <summary>
            /// The block/unblock history pair: this caption blocks recording, and the next field
            /// cancels that block.
            /// </summary>
            public static readonly string MsgStopSaveHistory
                = "阻止记录";
            /// <summary>
            /// Caption for cancelling the block on recording history.
            /// </summary>
            public static readonly string MsgCancelStopSaveHistory
                = "取消阻止记录";
            /// <summary>
            /// Same text as ContactTreeContextMenu.AddToBlackList, in a separate field.
            /// </summary>
            public static readonly string MsgPreventContact
                = "加入黑名单";
            /// <summary>
            /// Same text as ContactTreeContextMenu.RemoveFromBlackList, in a separate field.
            /// </summary>
            public static readonly string MsgCancelPreventContact
                = "移出黑名单";
            /// <summary>
            /// {0} is the person who blocked history saving.
            /// </summary>
            public static readonly string MsgContactStopSaveMessage
                = "{0}阻止了保存历史记录";

            /// <summary>
            /// {0} is the participant count, for example 4 gives "4个参与者".
            /// </summary>
            public static readonly string MsgParticipantCount
                = "{0}个参与者";

            /// <summary>
            /// Tooltip for the send button.
            /// </summary>
            public static readonly string MsgSendMessageTip
                = "发送消息";

            /// <summary>
            /// Shown when trying to send an SMS to a black-listed user.
            /// </summary>
            public static readonly string MsgCanNotSendSMSToBlockContact
                = "不能给黑名单用户发送短信！";

            /// <summary>
            /// Same case for a shared file. Unlike the SMS text, it has no exclamation mark.
            /// </summary>
            public static readonly string MsgCanNotSendFileToBlockContact
                = "不能给黑名单用户发送共享文件";

            /// <summary>
            /// Shown when this contact cannot receive files or images.
            /// </summary>
            public static readonly string MsgCanNotSendFileToThisContact
                = "不能给此联系人发送文件和图片";

            /// <summary>
            /// Confirmation before closing a chat window. MsgShareContentConfirmCloseForm is the
            /// variant used while a transfer is running.
            /// </summary>
            public static readonly string MsgConfirmCloseForm
                = "确认要关闭会话窗口吗？";


            /// <summary>
            /// Picker prompts that limit the choice to online contacts, for group file sending and
            /// for multi-party chat.
            /// </summary>
            public static readonly string MsgSelectSendFileContacts
                = "请选择联系人，群发文件只能够选择在线的联系人。";
            /// <summary>
            /// Multi-party chat picker prompt.
            /// </summary>
            public static readonly string MsgSelectConversationContacts
                = "请选择联系人，多人会话只能够选择在线的联系人。";
            /// <summary>
            /// Voice chat picker prompt. It allows any contact who is not offline, a looser
            /// condition than the two above.
            /// </summary>
            public static readonly string MsgSelectIVRContacts
                = "请选择联系人，飞信语聊只能够选择非离线状态的联系人。";

            /// <summary>
            /// Prompt for empty input.
            /// </summary>
            public static readonly string MsgPleaseInputContent
                = "请输入内容";
            /// <summary>
            /// The {0} slot is the number of SMS already sent. The text ends with a colon, so a
            /// list is expected after it.
            /// </summary>
            public static readonly string MsgAlreadySends
                = "您已经发送短信{0}条，如下:";

            /// <summary>
            /// The {0} slot is the number of characters still allowed.
            /// </summary>
            public static readonly string MsgCountCanInput
                = "您可以输入[{0}]个字符！";

            /// <summary>
            /// Two privacy checkbox captions: show only the mobile number, or, in the next field,
            /// show the number and the real name.
            /// </summary>
            public static readonly string MsgOpenMobile
                = "公开我的手机号码";

            /// <summary>
            /// Caption for showing both the mobile number and the name to the other party.
            /// </summary>
            public static readonly string MsgOpenMobileAndName
                = "向对方公开我的手机号码和姓名";

            /// <summary>
            /// The {0} slot is the maximum number of SMS recipients.
            /// </summary>
            public static readonly string MsgSelectSmsContacts
                = "最多可以选择{0}人";

            /// <summary>
            /// {0} is the sender's name, followed by "发送文件:" and a \r\n inside the grey font tag.
            /// </summary>
            public static readonly string MsgSendShareContentInfo
                = "<font color=#808080>{0} 发送文件:\r\n</font>";
            /// <summary>
            /// Confirmation before cancelling a file share.
            /// </summary>
            public static readonly string MsgConfirmCancel
                = "确认要取消共享文件吗？";
            /// <summary>
            /// Shown when the chosen file does not exist.
            /// </summary>
            public static readonly string MsgFileNotExist
                = "文件不存在！";

            /// <summary>
            /// {0} is inserted as given, so the caller supplies the size with its unit. For
            /// example, "10M" gives "共享文件最大不能超过10M".
            /// </summary>
            public static readonly string MsgSendFileLimit
                = "共享文件最大不能超过{0}";
            /// <summary>
            /// Refuses an empty file for upload.
            /// </summary>
            public static readonly string MsgCanNotSendBlankFile
                = @"不允许上传空文件。";
            /// <summary>
            /// Size limit for files sent to offline users. As with MsgSendFileLimit, {0} must
            /// include the unit.
            /// </summary>
            public static readonly string MsgOfflineSendFileLimit
                = "给离线用户发送的文件大小不能超过{0}";
            /// <summary>
            /// Here the unit K is in the text, so {0} takes only the number. For example, 512 gives
            /// "对方最多能接收512K大小的文件".
            /// </summary>
            public static readonly string MsgAcceptMaxSize
                = "对方最多能接收{0}K大小的文件";
            /// <summary>
            /// Also has K in the text, so {0} is a bare number.
            /// </summary>
            public static readonly string MsgNotSupportRelay
                = "对方不支持大于{0}K文件的传送方式";
            /// <summary>
            /// Shown when the receiver does not support shared-content transfer.
            /// </summary>
            public static readonly string MsgNotSupportShareContent
                = "接收方不支持共享内容传输";
            /// <summary>
            /// {0} is the sender and {1} the file name.
            /// </summary>
            public static readonly string MsgSendFile
                = "{0}向您传送了文件{1}";
            /// <summary>不允许发送给座席的文件格式列表</summary>
            public static readonly string MsgNotSupportFileFormat
                = "该文件可能存在安全隐患，\r\n\r\n为了保护您和您好友的系统安全，将不会发送！";

            /// <summary>文件名为空，上传数据为空
            /// 等供文件共享传输账号验证内部错误
            /// </summary>
            public static readonly string MsgSendFileError400
                = "{0}上传共享文件名为空，当前上传文件数据为空，上传文件数据块起始位置错误，上传文件数据块结束位置错误等";

            /// <summary>用户授权码，一般消息试图“系统共享传输内容侠会话验证”</summary>
            public static readonly string MsgSendFileError401
                = "{0}用户授权凭证无效";
            /// <summary>请求上传或下载文件资源ID无效</summary>
            public static readonly string MsgSendFileError404
                = "{0}共享内容传输，文件URI无效";
            /// <summary>客户端上传文件类型无法识别</summary>
            public static readonly string MsgSendFileError415
                = "{0}上传了不允许的文件格式";
            /// <summary>服务器内部错误，引起传输异常</summary>
            public static readonly string MsgSendFileError500
                = "{0}未知的服务器内部错误";
            /// <summary>重命名已存在文件提示文本</summary>
            public static readonly string MsgFileExistConfirm
                = "文件已经存在，确认要覆盖吗？";

            /// <summary>
            /// Shown when a file is in use and cannot be deleted.
            /// </summary>
            public static readonly string MsgCanNotDeleteFile
                = @"文件正在被使用，不能被删除！";

            /// <summary>文件传输-直接发送到手机菜单文本内容</summary>
            public static readonly string MsgSendFileToMobie
                = "直接发送到手机";

            /// <summary>文件传输-直接发送菜单文本内容</summary>
            public static readonly string MsgSendFileDirect
                = "直接发送";

            /// <summary>点击关闭窗口 内容更新中.</summary>
            public static readonly string MsgShareContentConfirmCloseForm
                = "共享文件或图片还在传输，关闭后将取消传输的文件！确认要关闭窗口吗？";

            /// <summary>
            /// {0} is the file and {1} the reason, inside a red font tag. There is no space between
            /// the two sentences apart from the full stop.
            /// </summary>
            public static readonly string MsgShareContentFailed
                = "<font color=#a31515>{0}文件传输失败。{1}</font>";

            /// <summary>
            /// {0} is the file name, wrapped in 《》.
            /// </summary>
            public static readonly string MsgShareContentComplete
                = "《{0}》传送完毕";
            /// <summary>
            /// Red-tagged cancel notice. MsgShareContentHasBeCancel holds the same words without
            /// markup.
            /// </summary>
            public static readonly string MsgShareContentCancel
                = "<font color=#a31515>《{0}》已经被取消</font>";
            /// <summary>
            /// Plain-text SMS notice that a file was sent, with {0} as the file name.
            /// </summary>
            public static readonly string MsgShareContentSMSInfo
                = "我给您发送了文件:《{0}》";

            /// <summary>
            /// History line for a file the user sent.
            /// </summary>
            public static readonly string MsgSendShareContent
                = "您发送了文件《{0}》";

            /// <summary>
            /// History line for a file the user received.
            /// </summary>
            public static readonly string MsgAcceptShareContent
                = "您接收了文件《{0}》";

            /// <summary>
            /// {0} is the sender and {1} the file.
            /// </summary>
            public static readonly string MsgReceiveShareContent
                = "{0}给您发送文件《{1}》";

            /// <summary>
            /// The {0} slot caps how many files and images can be transferred at the same time.
            /// </summary>
            public static readonly string MsgMaxSendShareContentCount
                = "同时传送的文件和图片个数不能超过{0}个。";

            /// <summary>
            /// The same wording as MsgShareContentCancel, without the font tag.
            /// </summary>
            public static readonly string MsgShareContentHasBeCancel
                = "《{0}》已经被取消";

            /// <summary>
            /// {0} is the file name and {1} is shown in brackets. The text ends with a double-click
            /// hint.
            /// </summary>
            public static readonly string MsgShareContentInfo
                = "{0} ({1}) 双击打开文件";

            /// <summary>
            /// Failure line for one file, with {0} as its name.
            /// </summary>
            public static readonly string MsgShareContentFailedInfo
                = "《{0}》 发送失败";

            /// <summary>
            /// {0} is the remaining amount and {1} the speed, each formatted with its unit. For
            /// example, "2M" and "100K" give "还剩余2M没有完成 速度:100K/s".
            /// </summary>
            public static readonly string MsgShareContentProgressInfo
                = "还剩余{0}没有完成 速度:{1}/s";

            /// <summary>
            /// The {0} slot is the number of characters left. It sits in a bold tag between blue
            /// fragments, so the markup must stay balanced around it.
            /// </summary>
            public static readonly string MsgSMSInputInfo
                = "<font color=blue size=8 face=Arial>还可输入[</font><font size=8 color=BlueViolet face=Arial><b>{0}</b></font><font color=blue size=8 face=Arial>]个字符</font>";

            /// <summary>
            /// {0} is the receiver and {1} the file, in red.
            /// </summary>
            public static readonly string MsgReceiveFileCancelled
                = "<font color=#a31515>{0} 已取消接收《{1}》</font>";

            /// <summary>
            /// Red receive-failure line: {0} is the receiver and {1} the file.
            /// </summary>
            public static readonly string MsgReceiveFileFailed
                = "<font color=#a31515>{0} 接收《{1}》失败</font>";

            /// <summary>直接短信输入提示文字</summary>
            public static readonly string DirectSmsInputInfo
                = "<font color=black size=8 face=Arial>最多{0}字，已输入</font><font size=8 color=red face=Arial><b>{1}</b></font><font color=black size=8 face=Arial>字，分为</font><font size=8 color=red face=Arial><b>{2}</b></font><font color=black size=8 face=Arial>条短信</font>";

            /// <summary>直接短信输入提示文字</summary>
            public static readonly string MsgSendImageOverSize
                = @"您待发送的图片大小超过1M，是否以文件传输方式传送？";
            /// <summary>
            /// Refusal for images over 1M in multi-party chat. The single-chat case above offers a
            /// file transfer instead.
            /// </summary>
            public static readonly string MsgSendImageNotSupport
                = @"对不起，多人会话不支持发送大小超过1M的图片。";
            /// <summary>
            /// {0} is the user with no bound mobile number, who cannot receive this file.
            /// </summary>
            public static readonly string MsgLiteUsersCanNotAcceptShareContent
                = @"{0}是飞信互联网用户（未绑定手机号），将无法收到此文件。";

            // 游戏等显示时操作的文本
            public static readonly string BtnAccept = "接收";
            /// <summary>
            /// Generic action buttons grouped under the game-display comment. BtnAccept, BtnRefuse
            /// and BtnCancel are the others.
            /// </summary>
            public static readonly string BtnSaveAs = "另存为";
            /// <summary>
            /// Refuse button text.
            /// </summary>
            public static readonly string BtnRefuse = "拒绝";
            /// <summary>
            /// Cancel button text; the same word as Common.btnCancel.
            /// </summary>
            public static readonly string BtnCancel = "取消";
            /// <summary>
            /// Send button text.
            /// </summary>
            public static readonly string BtnSend = "发送";

            /// <summary>文件名太长</summary>
            public static readonly string MsgFileNameTooLong
                = @"文件名太长，请选择一个较短的文件名或目录。";
            /// <summary>文件路径太长</summary>
            public static readonly string MsgFilePathTooLong
                = @"文件目录名太长，请先择其它目录。";
            /// <summary>没有可用的磁盘空间去保存文件</summary>
            public static readonly string MsgFreeDiskNotEnough
                = @"磁盘空间不足，请清理磁盘空间，或者将文件保存到其它磁盘。";

            /// <summary>消息历史删除右键菜单</summary>
            public static readonly string MsgDelete
                = @"删除";

            // {0} 当前联系人昵称
            #region 文本显示
            public static readonly string TitleConversation
                = "{0} - {1}";

            /// <summary>
            /// Single-party and multi-party titles share the value "{0} - {1}". The comment above
            /// names {0} as the current contact's nickname.
            /// </summary>
            public static readonly string TitleMulitConversation
                = "{0} - {1}";

            /// <summary>
            /// Title of the history manager window.
            /// </summary>
            public static readonly string MsgHistoryManage
                = "历史记录管理";

            /// <summary>
            /// Column and label texts of the history view: history, contact, sender, date, time,
            /// content and receiver.
            /// </summary>
            public static readonly string MsgMessageHistory
                = "聊天历史";
            /// <summary>
            /// Contact label in the history view.
            /// </summary>
            public static readonly string MsgContact
                = "联系人";
            /// <summary>
            /// Sender column text.
            /// </summary>
            public static readonly string MsgMessageFrom
                = "发信人";
            /// <summary>
            /// Date column text.
            /// </summary>
            public static readonly string MsgMessageDate
                = "日期";
            /// <summary>
            /// Time column text.
            /// </summary>
            public static readonly string MsgMessageTime
                = "时间";
            /// <summary>
            /// Content column text.
            /// </summary>
            public static readonly string MsgMessageContent
                = "内容";
            /// <summary>
            /// Receiver column text.
            /// </summary>
            public static readonly string MsgMessageTo
                = "收信人";
            /// <summary>
            /// The pager text takes the current and total page. For example, 2 and 7 give
            /// "当前第2/7页".
            /// </summary>
            public static readonly string MsgNavigaePager
                = "当前第{0}/{1}页";
            /// <summary>
            /// Navigation captions: first page, last page, next and previous.
            /// </summary>
            public static readonly string MsgNavigateFirstPage
                = "首页";
            /// <summary>
            /// Last-page caption.
            /// </summary>
            public static readonly string MsgNavigateLastPage
                = "尾页";
            /// <summary>
            /// Next-page caption.
            /// </summary>
            public static readonly string MsgNavigateNextPage
                = "下一页";
            /// <summary>
            /// Previous-page caption.
            /// </summary>
            public static readonly string MsgNavigatePreviousPage
                = "上一页";
            /// <summary>
            /// Four slots in order: date, time, sender and receiver, separated by runs of spaces.
            /// </summary>
            public static readonly string MsgMessageInfo
                = "日期：{0}      时间：{1}      发信人：{2}      收信人：{3}";
            /// <summary>
            /// Plain delete confirmation.
            /// </summary>
            public static readonly string MsgConfirmDelete
                = "确认要删除吗？";
            /// <summary>
            /// {0} is the contact whose whole chat history will be deleted.
            /// </summary>
            public static readonly string MsgConfirmDeleteContact
                = "确认要删除和{0}的所有聊天记录吗？";
            /// <summary>
            /// {0} is the group whose members' history will be deleted.
            /// </summary>
            public static readonly string MsgConfirmDeleteGroup
                = "确认要删除{0}组下所有联系人的聊天记录吗？";
            /// <summary>
            /// Confirmation for deleting the history of all contacts.
            /// </summary>
            public static readonly string MsgConfirmDeleteAll
                = "确认要删除所有联系人的历史记录吗？";

            #endregion

            #region 窗口闪屏
            /// <summary>已发送窗口闪屏。</summary>
            public static readonly string MsgNudgeSend
                = @"您发送了一个窗口闪屏";
            /// <summary>稍后已发送窗口闪屏。</summary>
            public static readonly string MsgNudgeTryAfter
                = @"您现在还不能发送窗口闪屏,请稍后重试";
            /// <summary>已发送窗口闪屏。</summary>
            public static readonly string MsgNudgeCanNotSend
                = @"您现在不能给对方发送窗口闪屏";
            /// <summary>用户不具备闪屏能力。</summary>
            public static readonly string MsgNudgeOtherCanNotReceive
                = @"对方的终端不具备闪屏能力";
            /// <summary>太频繁的向座席发闪屏。</summary>
            public static readonly string MsgNudgeFrequency
                = @"您不能频繁地发送窗口闪屏";
            /// <summary>用户接收消息。</summary>
            public static readonly string MsgNudgeReceive
                = @"{0}发送了一个窗口闪屏";
            #endregion

            #region 图片背景
            /// <summary>无权限向对方发送背景。</summary>
            public static readonly string MsgShareBackgroundCanNotShare
                = "您现在不能和对方共享背景";

            /// <summary>对方应答。</summary>
            public static readonly string MsgShareBackgroundAccept
                = "{0}接受了您共享“{1}”背景的邀请";
            /// <summary>自己作出应答。</summary>
            public static readonly string MsgShareBackgroundAccept1
                = "您接受了共享“{0}”背景的邀请";
            /// <summary>对方拒绝。</summary>
            public static readonly string MsgShareBackgroundDeny
                = "{0}拒绝了您共享“{1}”背景的邀请";
            /// <summary>自己拒绝。</summary>
            public static readonly string MsgShareBackgroundDeny1
                = "您拒绝了共享“{0}”背景的邀请";
            /// <summary>收到共享请求。</summary>
            public static readonly string MsgShareBackgroundShare
                = "{0}希望与您共享其背景图片";
            /// <summary>主动发起共享请求。</summary>
            public static readonly string MsgShareBackgroundShare1
                = "您提出要与{0}共享此背景";
            /// <summary>对方取消共享。</summary>
            public static readonly string MsgShareBackgroundCancel
                = "{0}已取消共享“{1}”背景";
            /// <summary>自己取消共享。</summary>
            public static readonly string MsgShareBackgroundCancel1
                = "您取消了共享“{0}”背景";
            /// <summary>对方客户端不支持。</summary>
            public static readonly string MsgShareBackgroundNotSupport
                = "对方客户端不支持背景共享功能";

            // sbi control command:
            /// <summary>接受共享新背景</summary>
            public static readonly string ShareBackgroundAccept = "接受";
            /// <summary>拒绝共享新背景</summary>
            public static readonly string ShareBackgroundDeny = "拒绝";
            /// <summary>取消共享背景</summary>
            public static readonly string ShareBackgroundCancel = "取消";
            #endregion
            #region 飞信秀

            /// <summary>
            /// Shown when the other party's client version cannot receive the item being sent.
            /// </summary>
            public static readonly string MsgCannotSendShow
                = "对方版本不支持飞信秀，无法接收您发送的道具";
            /// <summary>
            /// Items cannot be sent to strangers.
            /// </summary>
            public static readonly string MsgCannotSendShowToStranger
                = "不能给陌生人发送道具";

            /// <summary>
            /// Failure text for saving an image. It names the two causes: a folder that cannot be
            /// written to, or an image still in use.
            /// </summary>
            public static readonly string MsgSaveImageFailed
                = "保存图片失败，请检查是否对该目录有写权限或者该图片是否正在被使用。";

            #endregion
        }
        #endregion

        #region Application.Application.Options.Ivr
        /// <summary>
        /// Voice chat texts: invitation states, confirmations, the accept button with a countdown,
        /// and the reasons a participant cannot join.
        /// </summary>
        public static class IVR
        {
            /// <summary>
            /// 飞信语聊邀请正在进行
            /// </summary>
            public static readonly string Inviting
                = "邀请中";
            /// <summary>
            /// 接受飞信语聊邀请菜单
            /// </summary>
            public static readonly string Accept
                = "接受邀请";
            /// <summary>
            /// 放弃飞信语聊
            /// </summary>
            public static readonly string CancelInvite
                = "取消邀请";
           /// <summary>
           /// 飞信语聊取消邀请
           /// </summary>
            public static readonly string DeclineInvite
                = "取消邀请";
           /// <summary>
           /// 飞信语聊邀请超时
           /// </summary>
            public static readonly string OverTime
                = "邀请超时";
            /// <summary>
            /// 当前飞信语聊
            /// </summary>
            public static readonly string MsgCurrentIVR
                = "当前会话";
            /// <summary>
            /// xxx的飞信语聊
            /// </summary>
            public static readonly string MsgBeInviteIVR
                = "{0}的邀请";

            /// <summary>
            /// 您已经开始一个飞信语聊
            /// </summary>
            public static readonly string MsgCanNotMuliIVR
                = "不能同时开启多个IVR会话！";

            /// <summary>
            /// 确认要开始语聊!确认
            /// </summary>
            public static readonly string MsgConfirmStartIVR
                = "确认要开始IVR会话吗？";

            /// <summary>
            /// 您已经开始一个飞信语聊，确认要关闭之前的吗？
            /// </summary>
            public static readonly string MsgConfirmExistIVR
                = "您已经开始了一个飞信语聊，确认要关闭之前的吗？";

            /// <summary>
            /// 至少要开始一个IVR会话
            /// </summary>
            public static readonly string MsgCanNotStart
                = "至少有一个参与者才能够开始IVR会话！";

            /// <summary>
            /// IVR接受邀请 菜单
            /// </summary>
            public static readonly string MsgAcceptButton
                = "同意({0}秒后自动取消)";

            /// <summary>
            /// IVR拒绝邀请菜单
            /// </summary>
            public static readonly string MsgDecline
                = "拒绝";

            /// <summary>
            /// The {0} slot is the maximum number of voice chat participants.
            /// </summary>
            public static readonly string MsgSelectIVRContacts
                = "请选择IVR会话的参与者，参与者的个数不能超过{0}个";

            /// <summary>
            /// 飞信语聊-参与者被邀请但没有飞信语聊权限
            /// </summary>
            public static readonly string MsgIvrDisabled
                = "对方目前不具备飞信语聊功能。";

            /// <summary>
            /// 飞信语聊-邀请后等待对方接受邀请
            /// </summary>
            public static readonly string MsgWaitForAccept
                = "您正在发起飞信语聊，请等待对方接受邀请。";

            /// <summary>
            /// 飞信语聊-对方是无手机的飞信互联网用户被邀请出错
            /// </summary>
            public static readonly string MsgLiteUser
                = "对方是飞信互联网用户（未绑定手机号），不能使用该功能。";

            /// <summary>
            /// 飞信语聊-对方已停机
            /// </summary>
            public static readonly string MsgMobilePaused
                = "对方已停机，不能使用该功能。";
        }
        #endregion

        #region 配置信息文本常量定义
        /// <summary>
        /// 配置信息文本常量定义
        /// </summary>
        public static class Configuration
        {
            /// <summary>
            /// 选择热键的错误消息
            /// </summary>
            public static readonly string MsgSelectMainWndHotKey = "请选择主窗体的热键";
            /// <summary>
            /// 选择发送消息热键的错误消息
            /// </summary>
            public static readonly string MsgSelectSendMessage = "请选择发送消息的热键";
            /// <summary>
            /// 声音事件名称："有消息到来时"
            /// </summary>
            public readonly static string Sound_MsgNotify = "新消息到达时";
            /// <summary>
            /// 声音事件名称："联系人上线时"
            /// </summary>
            public readonly static string Sound_OnlineNotify = "好友上线时";
            /// <summary>
            /// 声音事件名称："系统消息到达时"
            /// </summary>
            public readonly static string Sound_SysNotify = "系统消息到达时";
            /// <summary>
            /// 声音事件名称："窗口闪屏时"
            /// </summary>
            public readonly static string Sound_LudgeNotify = "窗口闪屏时";
            /// <summary>
            /// 声音文件不存在
            /// </summary>
            public readonly static string FileNotExist_Sound = "声音文件不存在";
            /// <summary>
            /// 传输文件的目录不存在
            /// </summary>
            public readonly static string DirectoryNotExist_Transfer = "移动文件传输的保存目录不存在";
            /// <summary>
            /// 自动回复内容为空
            /// </summary>
            public readonly static string AutoReplyEmpty = "请填写自动回复的内容。";
            /// <summary>
            /// 自动回复时间为空
            /// </summary>
            public readonly static string NoActionEmpty = "自动切换到“离开”状态的时间不能为空";
        }
        #endregion

        #region Application.Application.Options.AccountInfo.PortraitManager
        /// <summary>
        /// Portrait upload errors: file too large, upload failed, and invalid format.
        /// </summary>
        public static class Portrait
        {
            /// <summary>文件太大了</summary>
            public static readonly string MsgTooBig
                = "您上传的文件大小超过规定限制，请调整后重新上传。";

            /// <summary>上传头像失败</summary>
            public static readonly string UploadFailed
                = "上传头像失败，请稍后重试！";

            /// <summary>文件格式无效</summary>
            public static readonly string UploadIvalidPortrait
                = "头像文件有误，请检查文件格式是否正确！";
        }
        #endregion

        #region Application.Application.Options.BasicSetting.ModifyPassword

        /// <summary>
        /// Permission captions and error texts. The errors come in sets per operation (get global,
        /// get contact, set global, set contact), each with _400, _404 and _500 variants plus a
        /// general field without a code. A caller can pick the text by status code.
        /// </summary>
        public static class Permission
        {
            /// <summary>
            /// Privacy choices: keep secret, or show to everyone.
            /// </summary>
            public static readonly string Keep_Secret = "保密";
            /// <summary>
            /// Caption for showing to everyone.
            /// </summary>
            public static readonly string Open_Everyone = "对所有人公开";
            /// <summary>
            /// Tooltip above the three voice-call permission levels that follow.
            /// </summary>
            public static readonly string Ivr_Tooltip = "友情提示：和您的好友手机聊天，免长途话费";
            /// <summary>
            /// The three voice-call levels: call me directly, ask me first, or reject.
            /// </summary>
            public static readonly string Ivr_Permit = "可直接呼叫我";
            /// <summary>
            /// Middle level: callers must ask first.
            /// </summary>
            public static readonly string Ivr_NeedApply = "需向我申请";
            /// <summary>
            /// Reject level. Its text equals IVR.MsgDecline.
            /// </summary>
            public static readonly string Ivr_Reject = "拒绝";

            /// <summary>
            /// Each code suffix appends its own reason after the colon: 400 is a bad request, 404 a
            /// missing user, 500 a server error.
            /// </summary>
            public static readonly string Msg_GetGlobalPermissionFailed_400 = "获取全局授权失败：请求格式错误";
            /// <summary>
            /// Reason for 404: the user does not exist.
            /// </summary>
            public static readonly string Msg_GetGlobalPermissionFailed_404 = "获取全局授权失败：用户不存在";
            /// <summary>
            /// Reason for 500: an internal server error.
            /// </summary>
            public static readonly string Msg_GetGlobalPermissionFailed_500 = "获取全局授权失败：服务器内部错误";
            /// <summary>
            /// General failure text for getting global permission, with no reason.
            /// </summary>
            public static readonly string Msg_GetGlobalPermissionFailed = "获取全局授权失败";

            /// <summary>
            /// Same pattern as the global set, for a single contact.
            /// </summary>
            public static readonly string Msg_GetContactPermissionFailed_400 = "获取联系人授权失败：请求格式错误";
            /// <summary>
            /// Reason for 404 when getting a contact's permission.
            /// </summary>
            public static readonly string Msg_GetContactPermissionFailed_404 = "获取联系人授权失败：用户不存在";
            /// <summary>
            /// Reason for 500 when getting a contact's permission.
            /// </summary>
            public static readonly string Msg_GetContactPermissionFailed_500 = "获取联系人授权失败：服务器内部错误";
            /// <summary>
            /// General failure for getting a contact's permission.
            /// </summary>
            public static readonly string Msg_GetContactPermissionFailed = "获取联系人授权失败";

            /// <summary>
            /// The text is identical to Msg_SetUserGlobalPermissionFailed. Only the name marks the
            /// empty-object case.
            /// </summary>
            public static readonly string Msg_SetUserGlobalPermissionFailed_EmptyObject = "设置全局授权失败";
            /// <summary>
            /// Reason for 400 when setting global permission.
            /// </summary>
            public static readonly string Msg_SetUserGlobalPermissionFailed_400 = "设置全局授权失败：请求格式错误";
            /// <summary>
            /// Reason for 404 when setting global permission.
            /// </summary>
            public static readonly string Msg_SetUserGlobalPermissionFailed_404 = "设置全局授权失败：用户不存在";
            /// <summary>
            /// Reason for 500 when setting global permission.
            /// </summary>
            public static readonly string Msg_SetUserGlobalPermissionFailed_500 = "设置全局授权失败：服务器内部错误";
            /// <summary>
            /// General failure for setting global permission.
            /// </summary>
            public static readonly string Msg_SetUserGlobalPermissionFailed = "设置全局授权失败";

            /// <summary>
            /// Set-permission texts for a single contact, in the same code pattern.
            /// </summary>
            public static readonly string Msg_SetContactPermissionFailed_400 = "设置联系人授权失败：请求格式错误";
            /// <summary>
            /// Reason for 404 when setting a contact's permission.
            /// </summary>
            public static readonly string Msg_SetContactPermissionFailed_404 = "设置联系人授权失败：用户不存在";
            /// <summary>
            /// Reason for 500 when setting a contact's permission.
            /// </summary>
            public static readonly string Msg_SetContactPermissionFailed_500 = "设置联系人授权失败：服务器内部错误";
            /// <summary>
            /// General failure for setting a contact's permission.
            /// </summary>
            public static readonly string Msg_SetContactPermissionFailed = "设置联系人授权失败";
        }
        #endregion

        #region Application.Application.Options.BasicSetting.Presence
        /// <summary>
        /// Presence texts: change failure, mood phrase length limit, and the captions of each
        /// status.
        /// </summary>
        public static class Presence
        {
            /// <summary>
            /// 修改资料失败
            /// </summary>
            public static readonly string MsgChangeFailed = "修改用户状态失败！";
            /// <summary>
            /// "心情短语不能超过{0}字符！"
            /// </summary>
            public static readonly string MsgMoodPhraseTooLong = "心情短语不能超过{0}字符！";

            /// <summary>联机状态-"在线"</summary>
            public static readonly string MI_Online = "在线";
            /// <summary>联机状态-"忙碌"</summary>
            public static readonly string MI_Busy = "忙碌";
            /// <summary>联机状态-"马上回来"</summary>
            public static readonly string MI_BeRightBack = "马上回来";
            /// <summary>联机状态-"离开"</summary>
            public static readonly string MI_Away = "离开";
            /// <summary>联机状态-"会议中"</summary>
            public static readonly string MI_Meeting = "会议中";
            /// <summary>联机状态-"接听电话"</summary>
            public static readonly string MI_OnThePhone = "接听电话";
            /// <summary>联机状态-"外出就餐"</summary>
            public static readonly string MI_OutToLunch = "外出就餐";
            /// <summary>联机状态-"隐身"</summary>
            public static readonly string MI_Invisible = "隐身";
            /// <summary>联机状态-"脱机"</summary>
            public static readonly string MI_OfflineLogin = "脱机";
            /// <summary>联机状态-"注销登录后通过短信/彩信接收消息"</summary>
            public static readonly string MI_MessageBySms = "注销登录后，通过短信/彩信接收消息";
            /// <summary>联机状态-"不接收短信/彩信"</summary>
            public static readonly string MI_MessageNotBySms = "不接收短信/彩信";

            /// <summary>联机状态-"设置自定义状态"</summary>
            public static readonly string MI_SetCustomizePresence = "设置自定义状态";
        }
        #endregion

        #region Application.Application.Options.BasicSetting.PersonalInfo
        /// <summary>
        /// Personal-info validation texts. They cover email kinds, password change, age range,
        /// nickname and email limits, and the province and city formats.
        /// </summary>
        public static class PersonalInfo
        {
            /// <summary>
            /// Nickname shown for a guest.
            /// </summary>
            public static readonly string NicknameGuest = "游客";
            /// <summary>个人使用的电子邮件</summary>
            public static readonly string PersonalEmail = "个人电子邮件";
            /// <summary>工作使用的电子邮件</summary>
            public static readonly string WorkEmail = "工作电子邮件";
            /// <summary>其它类型的电子邮件</summary>
            public static readonly string ElseEmail = "其他电子邮件";
            /// <summary>"旧密码不能为空"</summary>
            public static readonly string OldPasswordNotEmpty = "请输入旧密码！";
            /// <summary>"旧密码不正确"</summary>
            public static readonly string OldPasswordNotCorrect = "旧密码不正确！";
            /// <summary>新密码长度范围要求在6-16个字符之间。</summary>
            public static readonly string NewPasswordLengthInvalid
                = "密码长度要求在6-16个字符之间";
            /// <summary>"新密码不能为空"</summary>
            public static readonly string NewPasswordNotEmpty = "请输入新密码！";
            /// <summary>新密码中包含不能使用的字符。</summary>
            public static readonly string NewPasswordInvalid = "密码要求使用字母、数字等字符，不允许使用中文、控制字符、空格！";
            /// <summary>新密码与旧密码相同</summary>
            public static readonly string NewPasswordSameAsOld = "新密码与旧密码相同！";
            /// <summary>"新密码不能为空"</summary>
            public static readonly string NewPasswordConfirmNotEmpty = "请再次输入新密码！";
            /// <summary>"两次新密码输入不同"</summary>
            public static readonly string NewPasswordDiff = "新密码两次输入不一致！";
            /// <summary>"修改密码成功"</summary>
            public static readonly string MsgChangePassword_200 = "修改密码成功！";
            /// <summary>"修改密码失败"</summary>
            public static readonly string MsgChangePassword_400 = "修改密码失败！";
            /// <summary>"修改密码失败"</summary>
            public static readonly string MsgChangePassword_404 = "修改密码失败！";
            /// <summary>"修改密码失败"</summary>
            public static readonly string MsgChangePassword_500 = "修改密码失败！";

            /// <summary>
            /// Has the same text as the _400, _404 and _500 variants. Only _200 reports success.
            /// </summary>
            public static readonly string MsgChangePassword_Failed = "修改密码失败！";
            
            /// <summary>年龄不在范围之内</summary>
            public static readonly string MsgInvalidAge = "年龄应该在1-99之间";
            /// <summary>Description field too long.</summary>
            public static readonly string MsgTooLongProfile = "个人简介应该不超过{0}字符！";
            /// <summary>不允许昵称为空</summary>
            public static readonly string MsgNicknameNotEmpty = "昵称不能为空！";
            /// <summary>昵称超长</summary>
            public static readonly string MsgNicknameTooLong = "昵称不能超过{0}字符！";
            /// <summary>昵称只允许空格</summary>
            public static readonly string MsgNicknameReserved = "昵称不能为“{0}”！";
            /// <summary>email格式错误提示信息</summary>
            public static readonly string MsgEmailInvalid = "电子邮件的格式应该是：name@server！";
            /// <summary>email长度错误提示信息</summary>
            public static readonly string MsgEmailLengthInvalid = "电子邮件不能超过{0}字符！";
            /// <summary>注册时长度不足，或者包含空格</summary>
            public static readonly string MsgPleaseInputName = "请输入用户名";

            /// <summary>省份/城市文本模板。“{0}”- 省份文本；“{1}”- 城市文本。</summary>
            public static readonly string MsgProvinceCity
                = "{0}/{1}";

            /// <summary>省份/城市文本模板。“{0}”- 省份或城市文本。</summary>
            public static readonly string MsgProvinceOrCity
                = "{0}";

            /// <summary>个人信息页-时间格式字符串无效</summary>
            public static readonly string MsgDateTimeError
                = "时间格式不正确！";

            /// <summary>使用联系人的资料覆盖【我的个人信息】时的提示内容。</summary>
            public static readonly string MsgConfirmOverride
                = "确认用联系人的资料来覆盖吗？";

            /// <summary>己个人真实资料页面的创建者文本。</summary>
            public static readonly string TipRealName
                = "您的个人身份是保密资料，不会被别人看到";
        }
        #endregion

        #region Application.Application.Options.BasicSetting.UnRegisterDialog
        /// <summary>
        /// Texts for the dialog that closes the service. The *1 prompts keep \n\r breaks, in that
        /// order, inside their sentences.
        /// </summary>
        public static class UnRegister
        {
            /// <summary>
            /// 未登录时注销，错误消息
            /// </summary>
            public static readonly string Msg_UnRegister_NoPassword = "请输入您的登录密码！";
            /// <summary>
            /// 未登录时注销，错误消息
            /// </summary>
            public static readonly string Msg_UnRegister_WrongPassword = "您输入的密码不正确，请检查！";

            /// <summary>关闭服务时提示文字</summary>
            public static readonly string lbConfirm = "请输入飞信密码后，点击“确定”按\n\r钮进行关闭。";
            //以前机器人账号登录客户端时不允许直接注销服务
            /// <summary>关闭服务时提示文字</summary>
            public static readonly string lbConfirm1 = "请先将其关闭，并输入飞信密码关闭飞\n\r信服务。";
            /// <summary>关闭服务时提示文字</summary>
            public static readonly string lbPromot = "您确定要关闭{0}服务吗？";
            //以前机器人账号登录客户端时不允许直接注销服务
            /// <summary>关闭服务时提示文字</summary>
            public static readonly string lbPromot1 = "关闭飞信服务后，所有飞\n\r信窗口都将被关闭，是否\n\r继续？";
            /// <summary>关闭btn文字</summary>
            public static readonly string btnUnRegister = "关闭";

            /// <summary>UnRegisterDlg文字</summary>
            public static readonly string UnRegisterFormTitle = "关闭{0}服务";
        }
        #endregion

        #region Application.Application.Options.ContactOperation
        /// <summary>
        /// 添加好友对话框上的文本变量
        /// </summary>
        public static class AddBuddy
        {
            #region Infomation Display with Nickname
            /// <summary>提示文本“修改昵称”。</summary>
            public static readonly string ModifyNickname
                = "对方的昵称，您也可以自行修改";
            /// <summary>提示文本“添加昵称”。</summary>
            public static readonly string SetNickname
                = "请设置对方的昵称";
            /// <summary>联系人显示文本。使用飞信号添加时。</summary>
            public static readonly string InvitePreviewSID = "(昵称：{0})";
            /// <summary>
            /// {0} is the mobile number and {1} the nickname. InvitePreviewSID, above, has only the
            /// nickname slot.
            /// </summary>
            public static readonly string InvitePreviewMobileNo
                = "(手机号：{0}，昵称：{1})";
            #endregion
        }
        #endregion

        #region Application.Application.Options.ContactOperation.Buddy
        /// <summary>
        /// 添加好友的结果描述文字。
        /// </summary>
        public static class Buddy
        {
            /// <summary>
            /// Caption for adding a buddy. The postfix fields below describe the result.
            /// </summary>
            public static readonly string AddBuddy
                = "添加好友";

            /// <summary>
            /// 添加好友成功的提示。
            /// </summary>
            public static readonly string PostfixAgree
                = @"(新增好友)";

            /// <summary>
            /// 添加好友失败的提示。
            /// </summary>
            public static readonly string PostfixReject
                = @"对方拒绝";

            /// <summary>
            /// 添加好友等待邀请自己的对方回复结果。
            /// </summary>
            public static readonly string PostfixWaiting
                = @"等待对方同意添加为好友";

            /// <summary>
            /// 设置好友资料失败
            /// </summary>
            public static readonly string SetInfoFailed
                = @"设置好友资料失败";

            /// <summary>
            /// 当天添加好友次数过多
            /// </summary>
            public static readonly string AddBuddyDailyLimit
                = "对不起，您本日添加好友的次数已达到上\r限，请明日再试。";

            /// <summary>
            /// 当月添加好友次数过多
            /// </summary>
            public static readonly string AddBuddyMonthlyLimit
                = "对不起，您本月添加好友的次数已达到上\r限，请下月再试。";

            /// <summary>
            /// 当天添加同一个人次数过多
            /// </summary>
            public static readonly string SameUserDailyLimit
                = "对不起，您本日添加该用户为好友的次数已\r达到上限，请明日再试。";
            /// <summary>
            /// 当月添加同一个人次数过多
            /// </summary>
            public static readonly string SameUserMonthlyLimit
                = "对不起，您本月添加该用户为好友的次数已\r达到上限，请下月再试。";
            /// <summary>
            /// 添加操作太频繁
            /// </summary>
            public static readonly string AddBuddyFrequentlyLimit
                = "对不起，您添加好友的操作过于频繁，请稍\r后再试。";
            /// <summary>
            /// 用户邀请开通飞信总数超过月上限
            /// </summary>
            public static readonly string AddBuddyMonthlyLimitToSMS
                = "由于您本月添加次数过多，对方将只能通\r过飞信PC客户端收到此次添加请求。\r\n\n如需继续以短信方式送达添加请求，请短\r信发送“Y”到10000000。";

            /// <summary>
            /// Final refusal text for an add request.
            /// </summary>
            public static readonly string AddBuddyFail
                = "不能添加对方为好友。";
        }
        //手机好友的状态
        #region 手机好友的状态
        /// <summary>
        /// 修改手机好友资料显示字符
        /// </summary>
        public static class MobileBuddy
        {
            /// <summary>
            /// 添加好友成功的提示。
            /// </summary>
            public static readonly string PostfixAgree
                = @"(新增好友)";

            /// <summary>
            /// 添加好友失败的提示。
            /// </summary>
            public static readonly string PostfixReject
                = @"(对方拒绝)";

            /// <summary>
            /// 添加好友等待邀请自己的对方回复结果。
            /// </summary>
            public static readonly string PostfixWaiting
                = @"(等待对方同意添加为好友)";

            /// <summary>
            /// 设置好友资料失败。
            /// </summary>
            public static readonly string SetInfoFailed
                = @"设置手机好友资料失败";
        }
        #endregion

        #endregion

        #region Application.Application.Options

        /// <summary>
        /// 显示选项对话框时的所用到的文本变量。
        /// </summary>
        public static class Options
        {
            /// <summary>
            ///  选项对话框中的“选项”文本。
            /// </summary>
            public static readonly string OptionFormTitle = "设置";
            /// <summary>
            ///  通用的输入错误标题。
            /// </summary>
            public static readonly string TitleInvalidInput = "输入错误";

            /// <summary>
            /// Tooltip for previewing a sound setting.
            /// </summary>
            public static readonly string PreviewSound
                = "点击这里试听您所设定的声音";
            /// <summary>
            /// 超过允许范围
            /// </summary>
            public static readonly string ValueOutOfRange = "输入值应该介于{0}和{1}之间！";

            /// <summary>
            /// 个人设置
            /// </summary>
            public static readonly string PersonalSetting = "个人设置";

            /// <summary>
            /// 系统设置
            /// </summary>
            public static readonly string SystemSetting = "系统设置";

            /// <summary>
            /// 个人设置 基本资料
            /// </summary>
            public static readonly string PsGeneral = "基本资料";

            /// <summary>
            /// 个人设置 扩展资料
            /// </summary>
            public static readonly string PsExInfo = "扩展资料";

            /// <summary>
            /// 个人设置 真实资料
            /// </summary>
            public static readonly string PsPrivacy = "真实资料";

            /// <summary>
            /// 个人设置 黑名单管理
            /// </summary>
            public static readonly string PsBlakList = "黑名单管理";

            /// <summary>
            /// 个人设置 修改头像
            /// </summary>
            public static readonly string PsPortrait = "修改头像";

            /// <summary>
            /// 个人设置 安全选项
            /// </summary>
            public static readonly string PsPassword = "安全选项";

            /// <summary>
            /// 个人设置 权限设置
            /// </summary>
            public static readonly string PsAuthorization = "权限设置";

            /// <summary>
            /// 个人设置 权限设置
            /// </summary>
            public static readonly string PsPermission = "权限设置";
            /// <summary>
            /// 个人设置 扩展设置
            /// </summary>
            public static readonly string PsExtend = "扩展设置";



            /// <summary>
            /// 系统设置 基本资料
            /// </summary>
            public static readonly string SsGeneral = "基本设置";

            /// <summary>
            /// 系統设置 外觀設置
            /// </summary>
            public static readonly string SsApearance = "外观设置";
            /// <summary>
            /// 系统设置 黑名单管理
            /// </summary>
            public static readonly string SsBlackList = "黑名单";

            /// <summary>
            /// 系统设置 热键设置
            /// </summary>
            public static readonly string SsHotkey = "热键设置";

            /// <summary>
            /// 系统设置 状态与回复
            /// </summary>
            public static readonly string SsPresence = "状态与回复";

            /// <summary>
            /// 系統設置 历史设置
            /// </summary>
            public static readonly string SsHistory = "消息设置";

            /// <summary>
            /// 系统设置 短信类型
            /// </summary>
            public static readonly string SsLongSmsSetting = "短信类型";

            /// <summary>
            /// 系统设置 声音和通知
            /// </summary>
            public static readonly string SsSound = "声音和通知";

            /// <summary>
            /// 系统设置 移动文件传输
            /// </summary>
            public static readonly string SsFile = "移动文件传输";

            /// <summary>
            /// 系统设置 网络设置
            /// </summary>
            public static readonly string SsNetwork = "网络设置";

            /// <summary>
            /// 设置窗口-语音视频设置
            /// </summary>
            public static readonly string SsVoiceVideo = "语音视频";

        }
        #endregion

        #region Def App.Application.Options.System.GroupOptions
        /// <summary>
        /// Captions of the group settings dialog. CreateDatePrefix and CreateDateSufix surround a
        /// date, and Day follows a lifetime number.
        /// </summary>
        public static class GroupOptions
        {
            /// <summary>
            ///  选项<br />
            /// </summary>
            public static readonly string OptionFormTitle = "群设置";
            /// <summary>
            /// 基本资料
            /// </summary>
            public static readonly string BasicInfo = "基本资料";
            /// <summary>
            /// 扩展资料
            /// </summary>
            public static readonly string ExtendInfo = "扩展资料";
            /// <summary>
            /// 短信和消息设置
            /// </summary>
            public static readonly string MessegeSetting = "短信和消息设置";
            /// <summary>
            /// “创建于”
            /// </summary>
            public static readonly string CreateDatePrefix = "创建于";
            /// <summary>
            /// 创建于 XX年XX月XX日
            /// </summary>
            public static readonly string CreateDateSufix = ",生命期为";
            /// <summary>
            /// “天”
            /// </summary>
            public static readonly string Day = "天";
        }
        #endregion

        #region Def App.Application.Options.System.CreatePersonalGroup
        /// <summary>
        /// 创建群对话框上的文本变量
        /// </summary>
        public static class CreatePersonalGroup
        {
            /// <summary>
            /// Title prefix for a join request. BtnAgree and BtnRefuse are the two buttons shown
            /// for a received invitation.
            /// </summary>
            public static readonly string JoinTitlePrefix = "申请加入";
            public static readonly string SeeDetailTitlePrefix = "";

            // 收到入群邀请时两个按钮的文本
            public static readonly string BtnAgree = "同意";
            /// <summary>
            /// Refuse button; the same word as Conversation.BtnRefuse.
            /// </summary>
            public static readonly string BtnRefuse = "拒绝";

            /// <summary>
            /// Field labels for the group name and the group ID.
            /// </summary>
            public static readonly string GroupNamePrompt = "群名称：";
            /// <summary>
            /// Group ID label. Two spaces separate 群 from ID in the text.
            /// </summary>
            public static readonly string GroupIDPrompt = "群  ID：";

            /// <summary>
            /// 群名称不能为空。
            /// </summary>
            public static readonly string MsgGroupNameNotEmpty = "群名称不能为空！";

            /// <summary>
            /// 群名称最多字符数。
            /// </summary>
            public static readonly string MsgGroupNameTooLong = "群名称不能超过{0}字符！";

            /// <summary>
            /// 群名称保留字符。
            /// </summary>
            public static readonly string MsgGroupNameReserved = "群名称不能为“{0}”！";

            /// <summary>
            /// 创建群成功提示消息
            /// </summary>
            public static readonly string MsgCreateSuccess = "您已经成功创建群：{0}，您的群号码为{1}！";
        }
        #endregion

        #region Def App.Application.Options.System.GroupArea
        /// <summary>
        /// Holds only the "please select" entry of the group category list.
        /// </summary>
        public static class GroupCategory 
        {
            /// <summary>
            /// First entry of the category list, asking the user to choose.
            /// </summary>
            public static readonly string PleaseSelect = "请选择...";
        }
        #endregion

        #region Def App.Application.Options.System.SearchPersonalGroup
        /// <summary>
        /// Texts for searching and joining a group: ID validation, the three join-validation types
        /// with their captions, and the notes shown for each type.
        /// </summary>
        public static class SearchPersonalGroup
        {
            /// <summary>
            /// 群号码不能为空。
            /// </summary>
            public static readonly string MsgGroupIDCannotEmpty = "群号码不能为空";

            /// <summary>
            /// 群号码长度。
            /// </summary>
            public static readonly string MsgGroupIDLength = "群号码必须为{0}-{1}个字符";

            /// <summary>
            /// 群号码输入错误。
            /// </summary>
            public static readonly string MsgInvalidGroupID = "群号码输入错误";

            /// <summary>
            /// 群已禁止所有人加入。
            /// </summary>
            public static readonly string MsgGroupJoin_AllReject = "{0}（{1}）设置为拒绝所有加入申请，您不能加入！";

            /// <summary>
            /// 加入群验证方式：全部同意
            /// </summary>
            public static readonly string ValidateType_AllAgree = "否";
            /// <summary>
            /// 加入群验证方式：全部拒绝
            /// </summary>
            public static readonly string ValidateType_AllReject = "全部拒绝";
            /// <summary>
            /// 加入群验证方式：需要验证
            /// </summary>
            public static readonly string ValidateType_NeedApprove = "是";

            /// <summary>
            /// The next button reads "join" at the last step and "next step" otherwise.
            /// </summary>
            public static readonly string NextButtonText_Finish = "加入";
            /// <summary>
            /// Wording for the next button when there are further steps.
            /// </summary>
            public static readonly string NextButtonText_Next = "下一步";

            /// <summary>
            /// One note per validation type: join directly, not allowed, or approval needed. They
            /// match ValidateType_AllAgree, ValidateType_AllReject and ValidateType_NeedApprove.
            /// </summary>
            public static readonly string Attention_AllAgree = "注：该群可直接加入";
            /// <summary>
            /// Note shown when the group does not accept joins.
            /// </summary>
            public static readonly string Attention_AllReject = "注：该群目前不允许加入";
            /// <summary>
            /// Note shown when joining requires identity approval.
            /// </summary>
            public static readonly string Attention_NeedApprove = "注：该群需要身份验证后才可以加入";

            /// <summary>
            /// 群成员搜索无结果
            /// </summary>
            public static readonly string FoundNoneMember = "没有搜索到目标群成员";
        }
        #endregion

        #region ClientCommunicationLayer
        /// <summary>
        /// 客户端通讯层
        /// </summary>
        public static class ClientCommLayerString 
        {
            /// <summary>
            /// 默认连接错误文本
            /// </summary>
            public static readonly string DefaultErrorText = "未能与服务器建立连接";

            /// <summary>
            /// 连接被拒
            /// </summary>
            public static readonly string ConnectionRefusedErrorText = "服务器未响应";
            
            /// <summary>
            /// 网络错误
            /// </summary>
            public static readonly string NetworkDownErrorText = "网络不可用";

            /// <summary>
            /// 目标机器关机
            /// </summary>
            public static readonly string HostDownErrorText = "服务器已关闭";

            /// <summary>
            /// 连接关闭
            /// </summary>
            public static readonly string ConnectionClosed = "连接已关闭";

            /// <summary>
            /// 查找主机失败
            /// </summary>
            public static readonly string HostNotFoundErrorText = "未找到服务器";

            /// <summary>
            /// 主机不可达
            /// </summary>
            public static readonly string HostUnreachableErrorText = "没有到指定主机的路由";

            /// <summary>
            /// 网络错误
            /// </summary>
            public static readonly string NetworkDownSendFaildText = "网络不可用";

            /// <summary>
            /// 默认发送消息错误
            /// </summary>
            public static readonly string DefaultSendFaildText = "发送消息过程中出现错误";

            /// <summary>
            /// 连接状态描述-NoConnection
            /// </summary>
            public static readonly string NoConnection = "连接未建立";

            /// <summary>
            /// 连接状态描述-SocksProxy
            /// </summary>
            public static readonly string SocksProxy = "SOCKS 代理连接";

            /// <summary>
            /// 连接状态描述-SocksProxy-V5
            /// </summary>
            public static readonly string Socks5Proxy = "SOCKS5 代理连接";

            /// <summary>
            /// 连接状态描述-SocksProxy-V4
            /// </summary>
            public static readonly string Socks4Proxy = "SOCKS4 代理连接";

            /// <summary>
            /// 连接状态描述-Tcp
            /// </summary>
            public static readonly string Tcp = "TCP 直接连接";

            /// <summary>
            /// 连接状态描述-HttpProxy
            /// </summary>
            public static readonly string HttpProxy = "HTTP 代理连接";

            /// <summary>
            /// 连接状态描述-HttpDirect
            /// </summary>
            public static readonly string HttpDirect = "HTTP 直接连接";

            /// <summary>
            /// Shown when no connection type is selected.
            /// </summary>
            public static readonly string NotSelectConnectionTypeError = "您需要选择一种连接方式";

            /// <summary>
            /// Shown for a SOCKS setting when neither direct connection nor HTTP proxy is also
            /// chosen.
            /// </summary>
            public static readonly string OnSelectSocksConnectionTypeError = "您需要同时在直接连接和 HTTP 代理之间至少选择一种连接方式";
        }
        #endregion

        #region NetworkSetting
        /// <summary>
        /// 网络设置字符
        /// </summary>
        public static class NetworkSettingOption
        {
            #region Control
            /// <summary>
            /// Tab字符串-"当前网络状态":
            /// </summary>
            public static readonly string ConnectionStatus = "网络连接状态";

            /// <summary>
            /// Tab字符串-"保存网络连接日志":
            /// </summary>
            public static readonly string SaveConnectionLog = "保存网络连接日志";

            /// <summary>
            /// Tab字符串-"网络情况诊断":
            /// </summary>
            public static readonly string ConnectionDetect = "网络情况诊断";

            /// <summary>
            /// Tab字符串-"网络连接设置":
            /// </summary>
            public static readonly string ConnectionSetting = "网络连接设置";

            /// <summary>
            /// Tab字符串-建立请求-直接连接
            /// </summary>
            public static readonly string TcpDirectly = "直接连接";

            /// <summary>
            /// Tab字符串-建立请求-直接连接
            /// </summary>
            public static readonly string PromptTcpSetting = "直接连接到服务器，不使用代理。 在网络情况允许时，这是最稳定的连接方式。";

            /// <summary>
            /// Tab字符串-网络设置-建立请求-测试按钮
            /// </summary>
            public static readonly string Test = "测试";

            /// <summary>
            /// Tab字符串-网络设置-建立请求-SOCKS 代理
            /// </summary>
            public static readonly string SocksProxy = "SOCKS 代理";

            /// <summary>
            /// Tab字符串-网络设置-建立请求-http代理服务器
            /// </summary>
            public static readonly string HttpProxy = "HTTP 代理";

            /// <summary>
            /// Tab字符串-网络设置-建立请求-IE代理设置
            /// </summary>
            public static readonly string IEProxy = "使用 Microsoft(R) Internet Explorer 的代理设置";

            /// <summary>
            /// 使用 IE 代理设置提示
            /// </summary>
            public static readonly string PromptUseIeProxySetting = "请在 IE 中设置 HTTP 代理服务器和端口。 如需指定用户名和密码，请在此处填写。" ;

            /// <summary>
            /// 使用手动设置提示文本
            /// </summary>
            public static readonly string PromptUseManualProxySetting = "请在此处填写 HTTP 代理服务器的地址和端口，有的服务器可能会需要身份验证。";

            /// <summary>
            /// 服务器
            /// </summary>
            public static readonly string ServerUrl = "服务器:";

            /// <summary>
            /// 端口
            /// </summary>
            public static readonly string ServerPort = "端口:";

            /// <summary>
            /// 用户名
            /// </summary>
            public static readonly string ServerUserName = "用户名:";

            /// <summary>
            /// 密码
            /// </summary>
            public static readonly string ServerPassword = "密　码:";
            #endregion
            #region Message
            /// <summary>
            /// socks服务器地址为空
            /// </summary>
            public static readonly string SocksProxyHostEmpty = "您尚未设置 SOCKS 服务器地址！";
            /// <summary>
            /// socks服务器地址错误
            /// </summary>
            public static readonly string SocksProxyHostError = "SOCKS 代理服务器地址不正确！";
            /// <summary>
            /// socks服务端口错误
            /// </summary>
            public static readonly string SocksProxyPortError = "SOCKS 代理服务端口号不正确！";

            /// <summary>
            /// 测试Http连接提示：不需要设置代理
            /// </summary>
            public static readonly string TestHttpConnection_Prompt1 = "您不需要使用代理便可以连接成功";

            /// <summary>
            /// 查询导航站
            /// </summary>
            public static readonly string QueryNavigator = "正在测试导航 ...";

            /// <summary>
            /// 查询导航站成功
            /// </summary>
            public static readonly string QueryNavigatorSuccessed = "导航测试成功";

            /// <summary>
            /// 查询导航失败
            /// </summary>
            public static readonly string QueryNatigatorFailed = "导航连接失败";

            /// <summary>
            /// 测试连接时-正在连接服务器
            /// </summary>
            public static readonly string TestConnectServer = "正在连接通信服务器...";

            /// <summary>
            /// 测试连接时-连接服务器失败
            /// </summary>
            public static readonly string TestConnectionFailed = "连接通信服务器失败，请检查各项设置是否正确";

            /// <summary>
            /// 测试连接时-连接服务器成功
            /// </summary>
            public static readonly string TestConnectionSuccessed = "连接通信服务器成功";

            /// <summary>
            /// 提示文字-所有操作成功后
            /// </summary>
            public static readonly string TestConnectionAllSuccessed = "连接测试成功，您可以使用该方式登录";

            /// <summary>
            /// 状态提示-使用 IE 的代理
            /// </summary>
            public static readonly string UseIeProxySetting = "使用 IE 的代理";

            /// <summary>
            /// 状态提示-自定义
            /// </summary>
            public static readonly string UseManualProxySetting = "自定义";

            /// <summary>
            /// 代理服务器不支持安全连接
            /// </summary>
            public static readonly string TestConnectionHttpsNotSupported = "您填写的代理服务器不支持安全连接(HTTPS)，请与系统管理员联系确认您的网络设置";
            #endregion
        }
        #endregion

        #region Application.Application.Options.Password

        /// <summary>
        /// Password dialog labels and rules. ModifyPasswordTipOfPasswordEdit is eight asterisks
        /// shown in the edit box.
        /// </summary>
        public static class Password
        {
            /// <summary>请输入旧密码</summary>
            public static readonly string OldPassword = "旧密码";
            /// <summary>输入新密码的提示文字</summary>
            public static readonly string NewPassword = "新密码";
            /// <summary>输入新密码的提示文字</summary>
            public static readonly string ReNewPassword = "新密码确认";
            /// <summary>复杂度的提示</summary>
            public static readonly string PasswordRules = "注意：密码须为6至16个数字、字母和符号组合字符，且必须同时包括字母和数字；\r\n密码不能为中文或全角字符。";
            /// <summary>密码安全提示</summary>
            public static readonly string GbPasswordSecurity = "密码安全";
            /// <summary>保存按钮</summary>
            public static readonly string BtnChangePassword = "修改密码";
            /// <summary>TextBoxEx控件的EmptyTextTip属性值</summary>
            public static readonly string EmptyPasswordTipText = "请输入密码...";
            /// <summary>TextBoxEx控件的EmptyTextTip属性值</summary>
            public static readonly string ModifyPasswordTipOfPasswordEdit = "********";
        }
        #endregion

        #region Application.Application.Options.Message history and relationships
        /// <summary>
        /// 历史记录设置文本。
        /// </summary>
        public static class MessageHistory
        {
            /// <summary>“历史记录保存设置”文本 </summary>
            public static readonly string MessageSetting = "历史记录保存设置";
            /// <summary>“你是否希望保存所有你收发的信息?”文本 </summary>
            public static readonly string SaveHistoryQuestion = "您是否希望保存所有您收发的信息？";
            /// <summary>“是，保存所有的历史记录”文本 </summary>
            public static readonly string ChkSaveHistory = "是，保存所有的历史记录";
            /// <summary>“新建会话窗口时自动显示最近的历史记录”文本 </summary>
            public static readonly string ChkAutoShowRecentHistory = "新建会话窗口时自动显示最近的历史记录";
            /// <summary>“查看所有的历史记录”文本 </summary>
            public static readonly string BtnViewAllHistory = "查看所有的历史记录";
            /// <summary>“清除历史记录”文本 </summary>
            public static readonly string BtnClearAllHistory = "清除历史记录";
            /// <summary>历史记录清除成功</summary>
            public static readonly string MsgClearSuccessfully = "历史记录已成功清除！";

            /// <summary>搜索栏的提示文字</summary>
            public static readonly string MsgHistorySearchTip = "请输入搜索关键字...";
        }
        #endregion

        #region Application.Application.Options.Privacy.Authorization
        /// <summary>
        /// 授权文字
        /// </summary>
        public static class Authorization
        {
            /// <summary>基本功能文字</summary>
            public static readonly string Gerneral = "基本功能";
            /// <summary>“当添加我为好友时”文字</summary>
            public static readonly string LbWhenSomebodyAddMe = "别人添加我为好友时";
            /// <summary>“自动同意”文字</summary>
            public static readonly string RbAgreeAll = "全部同意";
            /// <summary>“发送消息前询问我” 文字</summary>
            public static readonly string RbApplyNeeded = "需向我申请";
            /// <summary>“阻止该用户向我发送信息” 文字</summary>
            public static readonly string RbRejectAll = "全部拒绝";
            /// <summary>“拒绝任何新用户和我联系” 文字</summary>
            public static readonly string ForbirdStrangers = "拒绝陌生人和我联系";
            /// <summary>“其它”</summary>
            public static readonly string OtherAuthPoints = "其它";
            /// <summary>飞信语聊</summary>
            public static readonly string IVR = "飞信语聊";

        }
        #endregion

        #region Application.Application.Options.BasicSetting.GeneralSetting
        /// <summary>
        /// CkAutoHide and lbAutoHide form one sentence around a seconds input: "主窗口在不使用", then N,
        /// then "秒后自动隐藏".
        /// </summary>
        public static class GerneralSetting
        {

            /// <summary>窗口设置</summary>
            public static readonly string LbWindows = "窗口设置";
            /// <summary>“主窗口总在最前面”字符串</summary>
            public static readonly string CkTopMost = "主窗口总在最前面";
            /// <summary>“自动隐藏”字符串</summary>
            public static readonly string CkAutoHide = "主窗口在不使用";
            /// <summary>“X秒后自动隐藏”字符串</summary>
            public static readonly string lbAutoHide = "秒后自动隐藏";
            /// <summary>“程序启动的时候弹出主窗口”字符串</summary>
            public static readonly string CkPopupMainWnd = "程序启动的时候弹出主窗口";

            /// <summary>登录</summary>
            public static readonly string LbLogin = "登录";
            /// <summary>“登录后自动启动客户端”字符串</summary>
            public static readonly string CkAutoStartup = "登录Windows(R) 时自动启动客户端";
            /// <summary>“自动登录”字符串</summary>
            public static readonly string CkAutoLogin = "自动登录";
            /// <summary>“登录后自动启动积分气泡提示”</summary>
            public static readonly string LogonScore = "登录后弹出经验值等级提示气泡";
        }
        #endregion

        #region Application.Application.Options.BasicSetting.Theme
        /// <summary>
        /// 界面风格
        /// </summary>
        public static class Theme
        {
            /// <summary>界面风格</summary>
            public static readonly string lbTheme = "界面风格";
            /// <summary>界面风格</summary>
            public static readonly string lbThemeTip = "选择您喜欢的界面风格";
        }
        #endregion

        #region Define App.Application.Options.BasicSetting.Hotkey
        /// <summary>
        /// 快捷键设置界面常量
        /// </summary>
        public static class Hotkey
        {
            /// <summary>打开主界面</summary>
            public static readonly string gpShowMw = "打开主界面";
            /// <summary>发送消息</summary>
            public static readonly string gpSendMsg = "发送消息";

            /// <summary>截屏内容</summary>
            public static readonly string gbCaptureScreen = "发送截图";
            /// <summary>使用热键</summary>
            public static readonly string lbUseHotKey = "使用热键";
            /// <summary>默认热键 Alt+.</summary>
            public static readonly string rbDefaultHotkey = "默认热键  Alt + .";
            /// <summary>使用热键</summary>
            public static readonly string rbUseHotkey = "使用热键";
            /// <summary>使用Enter发送消息</summary>
            public static readonly string rbSendByEnter = "按 Enter 键发送消息";
            /// <summary>不使用热键</summary>
            public static readonly string rbNoHotKey = "不使用热键";
            /// <summary>使用Ctrl+Enter发送消息</summary>
            public static readonly string rbSendByCtrlEnter = "按 Ctrl + Enter 键发送消息";

            /// <summary>选择的热键冲突了!</summary>
            public static readonly string MsgInvalidHotKey
                = "您设置的热键({0})可能被系统所使用，请设置其他热键！";
            /// <summary>
            /// 隐藏飞信热键
            /// </summary>
            public static readonly string gbHKBossKey = "隐藏飞信";
            /// <summary>
            /// 隐藏飞信热键提示内容
            /// </summary>
            public static readonly string gbHKBossKeyHint = "该热键可隐藏/显示飞信的主面板、会话窗口、托盘图标等所有窗口";
        }
        #endregion

        #region Application.Application.Options.BasicSetting.Transfer
        /// <summary>
        /// Captions of the file-transfer settings page.
        /// </summary>
        public static class FileShare
        {
            /// <summary>文件共享</summary>
            public static readonly string lbFileShareCfg = "移动文件传输";
            /// <summary>默认保存位置提示</summary>
            public static readonly string lbFileShareCfgTip = "默认将移动文件传输到如下位置";
        }
        #endregion

        #region Application.Application.Options.BasicSetting.AboutMe
        /// <summary>
        /// AboutMe 界面常量
        /// </summary>
        public static class AboutMe
        {
            /// <summary>
            /// 标题栏显示的文本。
            /// </summary>
            public static readonly string formTitle = "关于 {0} ";
            /// <summary>
            /// “版本：{0}” 文本显示
            /// </summary>
            public static readonly string lbVersion = "版本： {0}";
            /// <summary>
            /// 产品名称
            /// </summary>
            public static readonly string lbProductionName = "{0}";
            /// <summary>
            /// “编译日期”文本显示
            /// </summary>
            public static readonly string lbBuildDate = "编译日期： {0}";
            /// <summary>
            /// 版权
            /// </summary>
            public static readonly string lnkCopyright = "中国移动有限公司  版权所有";
        }
        #endregion

        #region Application.Application.NotifyWindow
        /// <summary>
        /// 提示框
        /// </summary>
        public static class NotifyWindow
        {
            /// <summary>
            /// 标题文字
            /// </summary>
            public static readonly string AddBuddyResult_Title = "反馈";
            /// <summary>
            /// 同意标示
            /// </summary>
            public static readonly string AddBuddyResult_Agree = "同意添加为好友";
            /// <summary>
            /// 拒绝标示
            /// </summary>
            public static readonly string AddBuddyResult_Reject = "拒绝成为您的好友";
            /// <summary>
            /// 手机好友描述方式
            /// </summary>
            public static readonly string AddBuddyResult_Main_MobileNo = "手机号";
            /// <summary>
            /// 正常好友描述方式
            /// </summary>
            public static readonly string AddBuddyResult_Main_SID = "{0}\r\n（飞信号：{1}）\r\n{2}";
            /// <summary>
            /// 扩展提示信息
            /// </summary>
            public static readonly string Online_Ex = "{0}上线了，状态为{1}";
            /// <summary>
            /// 提示信息
            /// </summary>
            public static readonly string Online = "{0}上线了";
        }
        #endregion

        #region Application.Application.Options.BasicSetting.XFormMenu
        /// <summary>
        /// Window system-menu captions: minimize, maximize, restore and close.
        /// </summary>
        public static class XFormMenu
        {
            /// <summary>
            /// Minimize caption.
            /// </summary>
            public static readonly string Minimize = "最小化";
            /// <summary>
            /// Maximize caption; the field name is spelled Maxmize.
            /// </summary>
            public static readonly string Maxmize = "最大化";
            /// <summary>
            /// Restore caption.
            /// </summary>
            public static readonly string Restore = "恢复";
            /// <summary>
            /// Close caption; the same word as Common.Button_Close.
            /// </summary>
            public static readonly string Close = "关闭";
        }
        #endregion

        #region Application.UserInterface.TrayTip.ContactTip
        /// <summary>
        /// 联系人Tip的快捷键文本。
        /// </summary>
        public static class ContactTip
        {
            /// <summary>发起会话的快捷键文本。</summary>
            public static readonly string Conversation
                = "发起会话";
            /// <summary>飞信语聊的快捷键文本。</summary>
            public static readonly string IVR
                = "飞信语聊";
            /// <summary>短信聊天的快捷键文本。</summary>
            public static readonly string SMS
                = "短信聊天";
            /// <summary>共享文件或图片的快捷键文本。</summary>
            public static readonly string ShareFile
                = "移动文件传输";
            /// <summary>添加好友的快捷键文本。</summary>
            public static readonly string AddBuddy
                = "添加好友";
        }
        #endregion

        #region LiveUpdate

        /// <summary>
        /// Live-update texts. Each {0} takes the product name.
        /// </summary>
        public static class LiveUpdate
        {

            #region PromptWindow
            /// <summary>
            /// Title of the update prompt, with {0} as the product name.
            /// </summary>
            public static readonly string PromptWindow_TitleFormat = "可以升级您的 {0} 了";
            /// <summary>
            /// The body says the components are downloaded and that a restart of {0} will apply
            /// them.
            /// </summary>
            public static readonly string PromptWindow_TextFormat = "下列需要升级的组件已下载完毕，您重新启动一次 {0} 就会自动升级。";
            /// <summary>
            /// Restart-now option, with {0} as the product name.
            /// </summary>
            public static readonly string PromptWindow_RebootTextFormat = "现在就重新启动 {0}";
            /// <summary>
            /// Option to update at the next start instead.
            /// </summary>
            public static readonly string PromptWindow_CloseText = "下次启动时再升级";
            /// <summary>
            /// Column headers of the component list: component and description.
            /// </summary>
            public static readonly string PromptWindow_ListViewHeaderText_Module = "组件";
            /// <summary>
            /// Description column header.
            /// </summary>
            public static readonly string PromptWindow_ListViewHeaderText_Description = "描述";
            #endregion
            /// <summary>
            /// Title of the update notification, the same text as PromptWindow_TitleFormat.
            /// </summary>
            public static readonly string NotifyWindow_TitleFormat = "可以升级您的 {0} 了";
            /// <summary>
            /// The notification body repeats the title, then a \r\n and a prompt to view the new
            /// components.
            /// </summary>
            public static readonly string NotifyWindow_Description = "可以升级您的 {0} 了\r\n点击查看新组件 ...";

            /// <summary>
            /// Start-up caption while optimizing {0}. DefaultAppStartTitleFormat, next, is the
            /// upgrade variant.
            /// </summary>
            public static readonly string DefaultAppStartTitleFormat_2 = "正在优化您的 {0} ，请稍候 ...";

            /// <summary>
            /// Start-up caption while upgrading {0}.
            /// </summary>
            public static readonly string DefaultAppStartTitleFormat = "正在升级您的 {0} ，请稍候 ...";
        }
        #endregion

        /// <summary>网络设置 - 网络诊断 相关提示信息</summary>
        #region 网络设置 - 网络诊断 相关提示信息
        /// <summary>
        /// 网络诊断信息
        /// </summary>
        public static class NetworkDetect
        {
            //平台不支持
            /// <summary>
            /// OS不支持
            /// </summary>
            public static readonly string PlatformNotSupport = "操作系统不支持，跳过此步！";
            //诊断过程中发生错误
            /// <summary>
            /// 发生错误
            /// </summary>
            public static readonly string ErrorOccour = "诊断过程中发生错误，跳过此步！";
            // 没有可用网卡
            /// <summary>
            /// 无网卡
            /// </summary>
            public static readonly string NoAdapter = "无可用网卡！";
            // 没有网关
            /// <summary>
            /// 无网关
            /// </summary>
            public static readonly string NoGateWay = "没有检测到网关，跳过此步！";
            // IE 设置为脱机工作
            /// <summary>
            /// 脱机工作
            /// </summary>
            public static readonly string IeOffline = "您的Internet Explorer(R)现在设置为脱机，无法进行网络连接！";
            // IE 没有设置为脱机工作
            /// <summary>
            /// 在线工作
            /// </summary>
            public static readonly string IeNotOffline = "没有设置脱机工作！";
            // ACL 权限问题无法读取 IE 的设置
            /// <summary>
            /// IE设置读取错误
            /// </summary>
            public static readonly string AclPermissionDenied = "没有足够的权限获取Internet Explorer(R)的脱机设置，跳过此步！";
            // 主机文件不存在
            /// <summary>
            /// 无主机文件
            /// </summary>
            public static readonly string HostFileNotExist = "主机文件不存在！";
            // 无法读取主机文件
            /// <summary>
            /// 主机文件不可读
            /// </summary>
            public static readonly string CanNotReadHostFile = "没有足够的权限读取本地主机文件！";
            // 没有设置 HTTP 代理服务器
            /// <summary>
            /// 未设置Http代理
            /// </summary>
            public static readonly string NoHttpProxy = "您没有设置HTTP代理";
            // 没有启动代理服务器
            /// <summary>
            /// 未启用代理
            /// </summary>
            public static readonly string HttpProxyNotEnabled = "您没有启用HTTP代理";
            // 没有设置 SOCKS 代理服务器
            /// <summary>
            /// 未设置SOCKS代理
            /// </summary>
            public static readonly string NoSocksProxy = "您没有设置SOCKS代理";
            // 没有启动代理服务器
            /// <summary>
            /// 没有启动代理服务器
            /// </summary>
            public static readonly string SocksProxyNotEnabled = "您没有启用Socks代理服务器";
            /// <summary>
            /// 通过代理服务器连接到互联网
            /// </summary>
            public static readonly string HttpProxyPassed = "HTTP代理服务器连接成功！";
            /// <summary>
            /// 无法通过HTTP代理服务器连接
            /// </summary>
            public static readonly string HttpProxyNotPassed = "无法通过HTTP代理服务器连接到系统应用服务器！";
            /// <summary>
            /// 无法连接 SOCKS 代理服务器
            /// </summary>
            public static readonly string SocksProxyNotPassed = "无法连接SOCKS代理服务器！";
            /// <summary>
            /// 通过SOCKS代理服务器连接成功
            /// </summary>
            public static readonly string SocksProxyWorked = "成功通过SOCKS代理服务器建立与系统应用服务器的连接！";
            /// <summary>
            /// 无法通过SOCKS代理服务器连接
            /// </summary>
            public static readonly string SocksProxyNotWork = "无法通过SOCKS代理服务器连接到系统应用服务器！";
            /// <summary>
            /// 代理服务器验证失败。
            /// </summary>
            public static readonly string WrongPassForSocksProxy = "用户名或密码不正确，无法通过SOCKS代理服务器验证！";
            /// <summary>
            /// 无法验证 SOCKS 代理服务器用户名和密码。
            /// </summary>
            public static readonly string CanNotValiPassword = "无法验证用户名和密码！";
            /// <summary>
            /// 无响应
            /// </summary>
            public static readonly string SocksProxyNoResponse = "SOCKS代理服务无响应！";
            /// <summary>
            /// 无法连接服务器
            /// </summary>
            public static readonly string CanNoConnectSocksProxy = "无法连接到SOCKS代理服务器，请确认代理服务器可用！";
            /// <summary>
            /// 解析Host文件
            /// </summary>
            public static readonly string CanNotParse = "{0}无法解析！";
        }
        #endregion
        /// <summary>彩铃播放状态相关提示</summary>
        #region 彩铃播放状态相关提示
        public static class InfoOfColorRbt
        {
            /// <summary>彩铃播放状态相关错误提示</summary>
            #region 彩铃播放状态相关错误提示
            public static class ErrorInfoOfColorRbt
            {
                /// <summary>
                /// The {0} slot is the error summary for ring-back tone playback. It follows a
                /// \r\n.
                /// </summary>
                public static readonly string EISummaryOfPlay = "播放彩铃错误：\r\n{0}";

                /// <summary>
                /// {0} is the error number and {1} the details, on two lines.
                /// </summary>
                public static readonly string EIDetailOfPlay = "错误号：{0}\r\n详细信息：{1}";

                /// <summary>
                /// 解决方法详细信息提示
                /// </summary>
                public static readonly string EIResolveMethod = "无法播放彩铃：\r\n{0}\r\n如需帮助请访问www.messenger.example/help。";
            }
            #endregion
        }
        #endregion

        #region CustomEmotions
        /// <summary>
        /// Texts of the custom emoticon manager and the add dialog, in two nested classes.
        /// </summary>
        public static class CustomEmotions
        {
            /// <summary>
            /// Captions of the manager window: paging, add, delete, edit, import, export, and the
            /// list headers.
            /// </summary>
            public static class CustomEmotionManager
            {
                /// <summary>
                /// Instruction shown at the top of the manager.
                /// </summary>
                public static readonly string TitleMessage = "点击“添加表情”按钮，添加你喜欢的图片";

                /// <summary>
                /// Paging captions for the emoticon list.
                /// </summary>
                public static readonly string LastPage = "上一页";
                /// <summary>
                /// Next-page caption.
                /// </summary>
                public static readonly string NextPage = "下一页";
                /// <summary>
                /// Add-emoticon button. The instruction above mentions it by the same wording.
                /// </summary>
                public static readonly string Add = "添加表情";
                /// <summary>
                /// Delete-emoticon button.
                /// </summary>
                public static readonly string Delete = "删除表情";
                /// <summary>
                /// Edit button.
                /// </summary>
                public static readonly string Edit = "编辑";
                /// <summary>
                /// Import button.
                /// </summary>
                public static readonly string Import = "导入表情";
                /// <summary>
                /// Export caption, ending with a single ellipsis character.
                /// </summary>
                public static readonly string Export = "导出表情…";
                /// <summary>
                /// OK button of the manager.
                /// </summary>
                public static readonly string OK = "确定";
  
                /// <summary>
                /// List headers: image, shortcut and name.
                /// </summary>
                public static readonly string ImageHeaderText = "表情图片";
                /// <summary>
                /// Shortcut column header; the field name is spelled ShotCut.
                /// </summary>
                public static readonly string ShotCutHeaderText = "快捷方式";
                /// <summary>
                /// Name column header.
                /// </summary>
                public static readonly string NameHeaderText = "表情名称";
                /// <summary>
                /// Export choices: the selected emoticons or all of them.
                /// </summary>
                public static readonly string ExportSelected = "导出选择表情";
                /// <summary>
                /// Export-all choice.
                /// </summary>
                public static readonly string ExportAll = "导出全部表情";
            }

            /// <summary>
            /// Step-by-step texts of the add dialog.
            /// </summary>
            public static class CustomEmotionAdd
            {
                /// <summary>
                /// Title instruction of the add dialog.
                /// </summary>
                public static readonly string Title = "请按提示添加设置您的自定义表情";
                /// <summary>
                /// Browse button with a single ellipsis character, unlike Common.btnBrowse.
                /// </summary>
                public static readonly string Browse = "浏览…";
                /// <summary>
                /// Step 1 states the 50K file size limit and the accepted formats in the text only.
                /// </summary>
                public static readonly string Item1 = "1、请选择表情图片位置（文件不要超过50K）\r\n   支持jpg，gig，png，bmp格式";
                /// <summary>
                /// Step 2 states a shortcut limit of 8 characters, with an example on a second
                /// line.
                /// </summary>
                public static readonly string Item2 = "2、设置表情键盘输入快捷键，8个字符以内\r\n   例如：prz";
                /// <summary>
                /// Step 3 says the name is optional.
                /// </summary>
                public static readonly string Item3 = "3、设置表情名称（可选）";

                /// <summary>
                /// The {0} slot is the number of emoticons added in a batch. The text then lists
                /// that shortcuts are assigned by the system and file names are used as names.
                /// </summary>
                public static readonly string Item4 = "您批量添加了{0}个自定义表情，飞信将\r\n·系统分配键盘输入快捷键\r\n·使用文件名做表情名称";

                /// <summary>
                /// Confirm and cancel buttons of the add dialog.
                /// </summary>
                public static readonly string OK = "确定";
                /// <summary>
                /// Cancel button of the add dialog.
                /// </summary>
                public static readonly string Cancel = "取消";
            }
        }
        #endregion

        #region SOLDETIA
        /// <summary>
        /// Holds a single informational link text.
        /// </summary>
        public static class SOLDETIA
        {
            /// <summary>
            /// Link text for learning more about the experience-improvement programme.
            /// </summary>
            public static readonly string Info = "了解“飞信体验改善计划”的更多信息。";
        }
        #endregion

        #region 迷你首页

        /// <summary>
        /// Mini home page texts: the window title and two auto-open options.
        /// </summary>
        public static class MiniPage
        {
            /// <summary>
            /// Window title of the mini page.
            /// </summary>
            public static readonly string Title = "飞信迷你首页";
            /// <summary>
            /// Auto-open option worded with the page name.
            /// </summary>
            public static readonly string AutoShow = "登录后自动打开“飞信迷你首页”";
            /// <summary>
            /// Auto-open option worded as "this window".
            /// </summary>
            public static readonly string AutoShowInToolBar = "登录后自动打开本窗口";
            
        }

        #endregion

        #region ColorRing
        /// <summary>
        /// Music library captions. Title begins mid-phrase ("的音乐库", "'s music library"), so it
        /// reads correctly only with a name in front of it.
        /// </summary>
        public static class ColorRing
        {
            /// <summary>
            /// Suffix caption that needs a name before it.
            /// </summary>
            public static readonly string Title = "的音乐库";

            /// <summary>
            /// Title used for a friend's library.
            /// </summary>
            public static readonly string TitleBack = "好友音乐库";

            /// <summary>
            /// First-person word 我 ("me").
            /// </summary>
            public static readonly string OwnerTitle = "我";

            /// <summary>
            /// The user's own library and friends' libraries.
            /// </summary>
            public static readonly string MyColorRing = "我的音乐库";
            /// <summary>
            /// Caption for friends' libraries.
            /// </summary>
            public static readonly string MyFriendColorRing = "好友的音乐库";
        }
        #endregion

        #region CaptureForm

        /// <summary>
        /// Screen-capture toolbar tips, the default file name, and the disk-space error.
        /// </summary>
        public static class CaptureForm
        {
            /// <summary>
            /// Save-as tip.
            /// </summary>
            public static readonly string SaveButtonTip = "图片另存为";
            /// <summary>
            /// Send-capture tip. Conversation.CaptureScreenITB holds the same words.
            /// </summary>
            public static readonly string SendButtonTip = "发送截屏";
            /// <summary>
            /// Cancel tip that names the ESC key in its text.
            /// </summary>
            public static readonly string CancelButtonTip = "取消  ESC";
            /// <summary>
            /// Default file name, without an extension.
            /// </summary>
            public static readonly string DefaultSaveFileName = "飞信截屏未命名";
            /// <summary>
            /// The {0} slot is the file that could not be saved for lack of disk space.
            /// </summary>
            public static readonly string DiskFreeSpaceInsufficient = "无法保存{0}：没有足够的可用磁盘空间";
        }

        #endregion

        #region VipNotify

        /// <summary>
        /// 消息提示,会员特权提示
        /// </summary>
        public static class VipNotify
        {
            /// <summary>
            /// 开通会员提示消息头部信息
            /// </summary>
            public static readonly string SubVipServer = @"开通会员";
            /// <summary>
            /// 升级会员提示消息头部信息
            /// </summary>
            public static readonly string VipLevelUp = @"升级会员";
            #region 创建群提示
            /// <summary>
            /// 创建群剩余数量提示
            /// </summary>
            public static readonly string CreateGroup_LimitNum = "您还可以创建{0}个群";

            /// <summary>
            /// 你还可以创建N个群。开通会员可以创建更多的群。
            /// </summary>
            public static readonly string CreateGroup_VipSub = @"开通会员可以创建更多的群。";

            /// <summary>
            /// 群创建数量上限
            /// </summary>
            public static readonly string CreateGroup_UpperLimit = "您所创建的飞信群数量已经达到会员上限。";

            /// <summary>
            /// 如果需要继续创建飞信群，请提升飞信会员等级。
            /// </summary>
            public static readonly string CreateGroup_VipLevelUp = @"如果需要继续创建飞信群，请提升飞信会员等级。";
            /// <summary>
            ///  你所创建飞信群数量已经达到上限。创建更多飞信群，请开通飞信会员。
            /// </summary>
            public static readonly string CreateGroup_VipSubOnline =
                @"对不起，您所创建的飞信群数量已经达到上限。创建更多飞信群，请开通飞信会员。";
            /// <summary>
            ///  会员群数
            /// </summary>
            public static readonly string CreateGroup_VipDescription =
                "说明：\r\n      {0}可以创建{1}个群，\r\n      {2}可以创建{3}个群，\r\n      {4}可以创建{5}个群。";							
            #endregion

            #region 加入群提示
            /// <summary>
            /// 群加入数量上限
            /// </summary>
            public static readonly string JoinGroup_UpperLimit = "您所加入的飞信群数量已经达到会员上限。";

            /// <summary>
            /// 飞信会员可加入群数说明
            /// </summary>
            public static readonly string JoinGroup_VipDescription = @"说明：飞信会员可以加入12个群。";
            /// <summary>
            ///  你所加入飞信群数量已经达到上限。加入更多飞信群，请开通飞信会员。
            /// </summary>
            public static readonly string JoinGroup_VipSubOnline = "对不起，您所加入的飞信群数量已经达到上限。\r\n 加入更多飞信群，请开通飞信会员。";
            /// <summary>
            /// 会员群数
            /// </summary>
            public static readonly string JoinGroup_VipSubDescription =
                "说明：开通会员可以加入更多的群。";

            #endregion

            #region 添加好友提示

            /// <summary>
            ///  你所添加好友数量已经达到上限。添加更多飞信好友，请开通飞信会员。
            /// </summary>
            public static readonly string AddBuddy_VipSubOnline = "您所添加的好友数量已经达到上限，如果需要\r\n扩充好友数量，请您开通飞信会员。";
            /// <summary>
            ///  你所添加好友数量已经达到绑定手机开通会员上限。
            /// </summary>
            public static readonly string AddBuddy_BandOrVipServer = @"您的好友数量已达到上限，绑定手机号并开通会员可增加好友数量上限。";
            /// <summary>
            /// 好友数量上限
            /// </summary>
            public static readonly string AddBuddy_VipLevelUp = "您所添加的好友数量已经达到上限，如果需要扩充\r\n好友数量，请您开通飞信会员。";


            /// <summary>
            /// 会员好友数说明
            /// </summary>
            public static readonly string AddBuddy_VipDescription = "说明：\r\n      {0}：好友数{1}，\r\n      {2}：好友数{3}，\r\n      {4}：好友数{5}。";

            /// <summary>
            /// 操作失败目前已达飞信会员上限无法加个好友
            /// </summary>
            public static readonly string AddBuddy_UpperLimit = "您所添加的好友数量已经达到会员上限。";
            #endregion


            #region 发送图片提示

            /// <summary>
            /// 开通会员后可使用会员头像
            /// </summary>
            public static readonly string UseVipPortraitNotify = "开通{0}后，就可以使用会员头像啦！";
            #endregion
        }
        #endregion

        #region 直接短信
        /// <summary>
        /// Direct-SMS window texts: login state, links whose onclick values name actions, the
        /// success and fee lines, and the setting conflict.
        /// </summary>
        public static class DirectSms
        {
           
            /// <summary>
            /// Shown when the user is not logged in.
            /// </summary>
            public static readonly string MyStatusIsDisconnected = "您没有登录，不能发送直接短信。";
            //首次进入直接短信窗口提示信息
            public static readonly string AddBuddy = "想发送免费短信，<a onclick=AddToFriend>请立即添加对方为飞信好友</a>";
            /// <summary>
            /// Anchor whose onclick value is InviteSubscribeZenmevio, with no {0} slot.
            /// </summary>
            public static readonly string InviteSubscribeZenmevio = "<a onclick=InviteSubscribeZenmevio>邀请对方开通飞信</a>，体验更多精彩服务";
            /// <summary>
            /// Anchor whose onclick value is OpenMobileNo.
            /// </summary>
            public static readonly string OpenMobileNo = "想发送免费短信，请<a onclick=OpenMobileNo>向对方公开手机号</a>";
            /// <summary>
            /// Shown when the recipient is on the user's black list.
            /// </summary>
            public static readonly string ContactBlockTooltipInfo = "对方在您的黑名单中，您不能给其发送直接短信。";
            // 会话中添加联系人按钮
            public static readonly string AddSendeesFromAddressBook = "从通讯录添加收信人";
            // 发送直接短信成功后提示
            public static readonly string SendDirectSMSSuccess = "提示：想免费发送短信，请<a href=''>立即添加对方为飞信好友。</a>";
            //发送成功消息
            public static readonly string SendSuccess = "短信发送成功({0})。";
            /// <summary>
            /// The {0} slot takes the fee description, which the text puts right after "须按条收费，".
            /// </summary>
            public static readonly string FeeInfo = "从本窗口发送短信须按条收费，{0}。";
            //设置了拒绝接收任何来自飞信的直接短信，所以不能发起直接短信，
            public static readonly string ChangeDirectSMSSetting = "由于您设置了拒绝接收任何来自飞信的直接短信，所以不能发起直接短信，<a onclick=ChangeDirectSMSSetting>请点此处更改设置</a>";
            
        }
        #endregion

        #region 直接短信发图片
        /// <summary>
        /// XML-like image objects for direct SMS. {0} is the object ID placed inside the quotes.
        /// </summary>
        public static class DirectSendImage
        {
            /// <summary>
            /// The bare object, with [图片] as its inner text.
            /// </summary>
            public static readonly string ImageXml = "<OBJECT ID= \"{0}\" TYPE = \"IMG\">[图片]</OBJECT>";

            /// <summary>
            /// The same object wrapped in a FONT tag with a fixed face, colour value and size.
            /// </summary>
            public static readonly string WholeImageXml = "<FONT FACE='宋体' COLOR='-16777216' SIZE='10.5'><OBJECT ID= \"{0}\" TYPE = \"IMG\">[图片]</OBJECT></FONT>";
        }
        #endregion
        #region 飞信空间通知

        /// <summary>
        /// Notification type names and window titles, paired by a numeric code in each field name.
        /// The class has no lookup from code to field; UserDynamicsUnknown is the undefined entry.
        /// </summary>
        public static class UserDynamicsInfo
        {
            #region 飞信空间通知类型名称
            /// <summary>
            /// Codes 10001 and 10002 cover opening the space and an invitation to use it.
            /// </summary>
            public static readonly string TypeNameBy10001 = "飞信空间开通";
            public static readonly string WindowNameBy10001 = "飞信空间 - 开通空间";
            /// <summary>
            /// Invitation type for code 10002.
            /// </summary>
            public static readonly string TypeNameBy10002 = "好友邀请开通飞信空间";
            public static readonly string WindowNameBy10002 = "飞信空间 – 使用飞信空间";
            /// <summary>
            /// Codes 10010 and 10011: new blog comment and comment reply.
            /// </summary>
            public static readonly string TypeNameBy10010 = "飞信空间新日志评论";
            public static readonly string WindowNameBy10010 = "飞信空间 - 新的日志评论";
            /// <summary>
            /// Comment-reply type for code 10011.
            /// </summary>
            public static readonly string TypeNameBy10011 = "飞信空间日志评论回复";
            public static readonly string WindowNameBy10011 = "飞信空间 – 日志评论回复";
            /// <summary>
            /// Codes 10020 and 10021: photo comment and reply.
            /// </summary>
            public static readonly string TypeNameBy10020 = "飞信空间新照片评论";
            public static readonly string WindowNameBy10020 = "飞信空间 – 新照片评论";
            public static readonly string TypeNameBy10021 = "飞信空间照片评论回复";
            public static readonly string WindowNameBy10021 = "飞信空间 – 照片评论回复";
            /// <summary>
            /// Codes 10030 and 10031: new message and message reply.
            /// </summary>
            public static readonly string TypeNameBy10030 = "飞信空间新留言";
            public static readonly string WindowNameBy10030 = "飞信空间 – 新留言";
            public static readonly string TypeNameBy10031 = "飞信空间留言回复";
            public static readonly string WindowNameBy10031 = "飞信空间 – 留言回复";
            /// <summary>
            /// Codes 10040 and 10041: mood comment and reply. The type names and window titles use
            /// different wording for these.
            /// </summary>
            public static readonly string TypeNameBy10040 = "飞信空间留言飞语评论";
            public static readonly string WindowNameBy10040 = "飞信空间 – 新的心情评论";
            public static readonly string TypeNameBy10041 = "飞信空间留言飞语评论回复";
            public static readonly string WindowNameBy10041 = "飞信空间 – 心情评论回复";
            /// <summary>
            /// Code 20001: announcement. Type name and window title are identical.
            /// </summary>
            public static readonly string TypeNameBy20001 = "飞信公告";
            public static readonly string WindowNameBy20001 = "飞信公告";
            #endregion

            /// <summary>
            /// Text for a type that is not defined here.
            /// </summary>
            public static readonly string UserDynamicsUnknown = "未定义"; 
        }
        #endregion

        #region 通讯录

        /// <summary>
        /// Address-book texts: field names with and without a trailing colon, the import wizard,
        /// the copy-between-books actions, and the direct-SMS limit prompt.
        /// </summary>
        public static class AdrsBook
        {
            /// <summary>
            /// Address-book caption.
            /// </summary>
            public static readonly string AddressBook = "通讯录";
            public static readonly string Name = "姓名";
            /// <summary>
            /// Three mobile fields numbered 1 to 3. MobileNo1With to MobileNo3With are the label
            /// forms.
            /// </summary>
            public static readonly string MobileNo1 = "手机1";
            public static readonly string MobileNo2 = "手机2";
            public static readonly string MobileNo3 = "手机3";
            public static readonly string JobTitle = "职位";
            public static readonly string Company = "公司";
            public static readonly string CompanyAddress = "公司地址";
            public static readonly string HomeAddress = "居住地址";
            public static readonly string HomePhone = "家庭电话号码";
            public static readonly string WorkPhone = "办公电话号码";
            public static readonly string Email = "电子邮件地址";
            /// <summary>
            /// Name used for an entry without a name.
            /// </summary>
            public static readonly string NoName = "未命名";
            public static readonly string FileTypeError = "导入文件格式不正确。";
            public static readonly string ImportContact = "导入联系人";
            public static readonly string ImportContactsNull = "导入联系人为空。";
			
            /// <summary>
            /// The {0} slot is the number of contacts read.
            /// </summary>
            public static readonly string ReadContactsCount = "已读取{0}位联系人资料。";
            public static readonly string ChooseImportType = "请选择导入方式：";
            public static readonly string ImportFromOutlook = "从Outlook联系人信息导入";
            /// <summary>
            /// Second import route: a file with contact data, with the supported formats named in
            /// the text.
            /// </summary>
            public static readonly string ImportFromCsv = "从包含联系人信息的文件导入（支持csv，vcf文件）";
            public static readonly string OpenFolderView = "浏览(&B)";
            /// <summary>
            /// ImportTipPart1, ImportTipPart2 and ClickHereView read as one sentence when joined in
            /// that order.
            /// </summary>
            public static readonly string ImportTipPart1 = "温馨提示：您可以创建Excel表格整理联系人资料，再将该表格导入到";
            /// <summary>
            /// Middle part of the import tip sentence.
            /// </summary>
            public static readonly string ImportTipPart2 = "通讯录中，详细创建方式请";
            /// <summary>
            /// Link-like ending of the import tip.
            /// </summary>
            public static readonly string ClickHereView = "点击此处查看";
            

            /// <summary>
            /// Progress text while reading contacts.
            /// </summary>
            public static readonly string ReadingContactsInfo = "正在读取联系人信息...";
            /// <summary>
            /// Read and import failures, each telling the user to go back one step.
            /// </summary>
            public static readonly string ReadContactsFileFail = "读取联系人信息失败，请返回上一步重新选择。";
            public static readonly string ReadContactsInfoFail = "导入联系人信息失败，请返回上一步重新选择。";
            public static readonly string ErrorReason = "错误原因：";
            public static readonly string ImportFailContacts = "如下联系人导入失败。";
            /// <summary>
            /// Reason line for entries that exceed the address-book limit.
            /// </summary>
            public static readonly string ImportContactsReachLimit = "失败原因：超出通讯录联系人上限。";
            public static readonly string ImportFinish = "导入完成。";
            public static readonly string ImportFormTitle = "导入通讯录联系人";
            public static readonly string FinishStep = "完成";
            public static readonly string BatchAddBuddies = "批量添加飞信好友";

            public static readonly string AddAddress = "新建联系人";
            public static readonly string EditAddress = "编辑联系人 ";
            public static readonly string DelAddress = "删除联系人";
            /// <summary>
            /// {0} is a single contact. MsgWarnWhenMulDel takes a count instead.
            /// </summary>
            public static readonly string MsgWarnWhenDel = "您确定要删联系人{0}的资料吗？";
            /// <summary>
            /// {0} is the number of contacts to delete.
            /// </summary>
            public static readonly string MsgWarnWhenMulDel = "您确认要删除这{0}个联系人的资料吗？";
            public static readonly string MsgPrompt = "提示";

            /// <summary>
            /// Names of the two address books: PC and mobile.
            /// </summary>
            public static readonly string FetionBuddy = "PC通讯录";
            public static readonly string MobileBuddy = "手机通讯录";
            public static readonly string SendIGM = "发送即时消息";
            public static readonly string SendSMS = "发送手机短信";
            public static readonly string SendMMS = "发送手机彩信";
            public static readonly string SendeMail = "发送电子邮件";
            public static readonly string AddFetionBuddy = "加为飞信好友";
            public static readonly string MobileNoHint = "公开手机号";
            public static readonly string SendCarte = "发送名片";
            public static readonly string ViewAddress = "查看/编辑资料";
            /// <summary>
            /// Short names: CGD starts a multi-party chat, GSM sends group SMS, GSE sends group
            /// email.
            /// </summary>
            public static readonly string CGD = "发起多人会话";
            /// <summary>
            /// Group-SMS caption.
            /// </summary>
            public static readonly string GSM = "群发手机短信";
            /// <summary>
            /// Group-email caption.
            /// </summary>
            public static readonly string GSE = "群发电子邮件";
            public static readonly string MsgWhenNameIsEmpty = "姓名不能为空";
            public static readonly string MsgImportFromContactToAddress = "点击此处将对方的飞信资料导入到通讯录中";
            public static readonly string NameWith = "姓名:";
            public static readonly string MobileNo1With = "手机1:";
            public static readonly string MobileNo2With = "手机2:";
            public static readonly string MobileNo3With = "手机3:";
            public static readonly string JobTitleWith = "职位:";
            public static readonly string CompanyWith = "公司:";
            public static readonly string CompanyAddressWith = "公司地址:";
            public static readonly string HomeAddressWith = "居住地址:";
            public static readonly string HomePhoneWith = "固话(家庭):";
            public static readonly string WorkPhoneWith = "固话(办公):";
            public static readonly string EmailWith = "Email:";
            public static readonly string AddressName = "联系人姓名:";
            public static readonly string AddressMethod = "联系方式";
            public static readonly string BusinessInfo = "商务信息";
            /// <summary>
            /// Duplicate-entry message. It asks the user to check the name or the mobile number.
            /// </summary>
            public static readonly string MsgExitSameAddressContact = "已经建立的此联系人，请检查输入的姓名或者手机号";
            public static readonly string AddToAddress = "添加到通讯录";
            public static readonly string AddSuccessful = "已添加到通讯录";
            public static readonly string ClickToAdd = "点击添加到通讯录";
            public static readonly string ChooseContact = "选择联系人";
            public static readonly string ChooseContactToEdit = "请选择要编辑的通讯联系人：";

            /// <summary>
            /// Success texts for the two copy directions.
            /// </summary>
            public static readonly string SucCopyToMobile = "复制到手机通讯录成功！";
            public static readonly string SucCopyToPC = "复制到PC通讯录成功！";

            /// <summary>
            /// Copy captions, plus the checkbox for also copying to the mobile book.
            /// </summary>
            public static readonly string CopyToMobile = "复制到手机通讯录";
            public static readonly string CopyToPC = "复制到PC通讯录";
            public static readonly string CoptToMobileToo = "同时复制到手机通讯录";
            /// <summary>
            /// Tips explaining each copy direction, broken into three lines by \r\n.
            /// </summary>
            public static readonly string TipCopyToMobile = "复制后，您可方便通过飞信手机客户\r\n端的通讯录恢复功能将该联系人同步\r\n到手机通讯录中。";
            public static readonly string TipCopyToPc = "复制后，该联系人将不会随手机通讯\r\n录的频繁备份操作而移失，且支持添\r\n加更丰富的联系信息。";

            

            
            /// <summary>
            /// {0} appears twice, so one argument fills both. string.Format(SendDirecMsgPro, 10)
            /// gives "最多只允许同时向10个好友…前10个联系人的手机号".
            /// </summary>
            public static readonly string SendDirecMsgPro ="最多只允许同时向{0}个好友发送直接短信，是否重新选择？\r\n点击“是”重新选择，“否”自动获取前{0}个联系人的手机号";


        }
        #endregion

        #region 面板管理器
        /// <summary>
        /// Panel manager texts: the window caption, tab names, column headers, and move up/down
        /// actions.
        /// </summary>
        public static class PanelManage
        {
            /// <summary>
            /// Window caption of the panel manager.
            /// </summary>
            public static readonly string PanelManageText = "面板管理器";

            /// <summary>
            /// Captions of the "other" tab and its list.
            /// </summary>
            public static readonly string TabOther = "其它";
            public static readonly string TabOtherListName = "其它区域";

            /// <summary>
            /// Side-bar tab captions and its two columns: show and panel.
            /// </summary>
            public static readonly string TabChannel = "侧边栏";
            public static readonly string TabChannelListName = "面板列表";
            public static readonly string TabChannelDataCol1 = "显示";
            public static readonly string TabChannelDataCol2 = "面板";

            /// <summary>
            /// Row move buttons.
            /// </summary>
            public static readonly string DataGridViewMoveUp = "上移";
            public static readonly string DataGridViewMoveDown = "下移";

        }
        #endregion

        #region 无手机号用户操作提示

        /// <summary>
        /// Messages for users without a bound mobile number, about themselves or about a contact in
        /// that state, plus the bind button.
        /// </summary>
        public static class LiteUserMessage
        {
            /// <summary>
            /// Shown when the user cannot chat with mobile buddies.
            /// </summary>
            public static readonly string BindPhoneNumMessage = "您未绑定手机号，无法与您的手机好友进行任何会话。";

            /// <summary>
            /// Bind button text.
            /// </summary>
            public static readonly string BtnBindPhoneText = "绑定手机号";

            /// <summary>
            /// Describes a contact with no bound number.
            /// </summary>
            public static readonly string BuddyPhoneNumMessage = "对方是飞信互联网用户（未绑定手机号），无法使用与手机相关的操作。";

            /// <summary>
            /// Short tag for the unbound state.
            /// </summary>
            public static readonly string TipMessage = "未绑定手机号";

            /// <summary>
            /// The user's own unbound state, with a click-to-bind hint.
            /// </summary>
            public static readonly string UserPhoneNumMessage = "您是飞信互联网用户（未绑定手机号），无法使用与手机相关的功能。点击进行绑定。";
        }

        #endregion

        #region 关闭服务用户操作提示
        /// <summary>
        /// Texts for contacts who closed the service or did not reveal their number.
        /// </summary>
        public static class ClosedUserMessage
        {
            //关闭服务提示消息
            public static readonly string CanNotTalk = @"对方已经关闭飞信服务，您将无法与他/她进行任何会话。"; 
            //文件传输或者其他操作时
            public static readonly string TipPhoneText = @"未公开手机号";

            /// <summary>
            /// Tooltip saying the contact has not revealed their number.
            /// </summary>
            public static readonly string ToolTipPhoneText = @"对方未向您公开手机号";
        }
        #endregion

        #region 停饥用户操作
        /// <summary>
        /// Texts for a suspended phone service, either the contact's or the user's own.
        /// </summary>
        public static class ShutDownUserMessage 
        {
            //对方手机欠费的提示消息
            public static readonly string ShutDownWarning = @"对方已停机，与手机相关的功能将受到限制。";
            //对方手机欠费的文件按钮和文件传输提示消息
            public static readonly string ShutDownMess = "停机";
            // 用户手机欠费提示
            public static readonly string UserShutDownWarning = "您的手机已停机，与手机相关的功能将受到限制，点击进入中国移动网上营业厅。";
        }

        #endregion

        #region 免费短信操作提示

        /// <summary>
        /// 免费短信的提示信息
        /// </summary>
        public static class FreeSms
        {

            /// <summary>
            /// Const link-command tokens. Being const, they can serve as switch case labels, and
            /// their values are copied into callers at compile time.
            /// </summary>
            public const string LinkCommandBindMobile = "BindMobile";

            /// <summary>
            /// Token with the value "OfflineMessage", which differs from its field name.
            /// </summary>
            public const string LinkCommandSendOfflineMessage = "OfflineMessage";

            /// <summary>
            /// 您还可以发送N条免费短信
            /// </summary>
            public static readonly string MsgSmsLimit = "您还可发送{0}条免费短信。";

            /// <summary>
            /// 您今天还可以发送N条免费短信
            /// </summary>
            public static readonly string MsgSmsLimitToday = "您今天还可发送{0}条免费短信（每月短信限额{1}条，每天最多可发送{2}条）。";

            /// <summary>
            /// 免费短信用完
            /// </summary>
            public static readonly string MsgNoMoreSms = "您的短信限额已用完。";

            ///<summary>
            /// 免费短信用完
            /// </summary>
            public static readonly string MsgNoMoreSmsToday = "您今天的短信限额已用完（每月短信限额{0}条，每天最多可发送{1}条）。";

            /// <summary>
            /// 如果需要
            /// </summary>
            public static readonly string MsgMoreSms = "如果您想发送更多免费短信，";

            /// <summary>
            /// 您可以给对方
            /// </summary>
            public static readonly string MsgYouCan = "您可以给对方";

            /// <summary>
            /// 您已停机，还可发送N条免费短信。
            /// </summary>
            public static readonly string MsgSuspendUserSmsLimit = "您已停机，还可发送{0}条免费短信。";
            /// <summary>
            /// 您已停机，今天还可发送N条免费短信
            /// </summary>
            public static readonly string MsgSuspendUserSmsLimitToday = "您已停机，今天还可以发送{0}条免费短信（每月免费短信限额{1}条，每天最多可发送{2}条）。";
            /// <summary>
            /// 您已停机，短信限额已用完
            /// </summary>
            public static readonly string MsgSuspendUserNoMoreSms = "您已停机，短信限额已用完。";
            /// <summary>
            /// 您已停机，今天短信限额已用完
            /// </summary>
            public static readonly string MsgSuspendUserNoMoreSmsToday = "您已停机，今天的短信限额已用完（每月短信限额{0}条，每天最多可发送{1}条）。";
            /// <summary>
            /// 使用手机号验证码的发送免费次数提示
            /// </summary>
            public static readonly string MsgVerificationSmsLimit = "您可以发送{0}条免费短信（含本条），免费短信限额：每月{1}条。";
            /// <summary>
            /// 使用手机号验证码的发送免费次数提示
            /// </summary>
            public static readonly string MsgVerificationSmsLimitToday = "您今天还可以发送{0}条免费短信（含本条），免费短信限额：每月{1}条，每日最多{2}条。";
            /// <summary>
            /// 使用手机号验证码的发送短信次数提示
            /// </summary>
            public static readonly string MsgVerificationSuspendUserSms = "您已停机，还可以发送{0}条免费短信（含本条），免费短信限额：每月{1}条。";
            /// <summary>
            /// 使用手机号验证码的发送短信次数提示
            /// </summary>
            public static readonly string MsgVerificationSuspendUserSmsToday = "您已停机，还可以发送{0}条免费短信（含本条），免费短信限额：每月{1}条，每日最多{2}条。";

            /// <summary>
            /// 花费短信手机验证码用户绑定手机号的提示信息。
            /// </summary>
            public static readonly string MsgVerificationLinkBindMobile = "温馨提示：发送更多免费短信，<a href='{0}'>请您绑定手机号，无需输入验证码。</a>";
            /// <summary>
            /// 使用手机号验证码的发送绑定手机号提示信息。
            /// </summary>
            public static readonly string LinkTextBindMobile = "请绑定手机号，成为飞信移动用户。";
            /// <summary>
            /// 使用手机号验证码的发送离线消息提示信息。
            /// </summary>
            public static readonly string LinkTextSendOfflineMessage = "发送离线消息。";
        }
        #endregion
         /// <summary>导入联系人</summary>
        #region 导入联系人
        public static class ImportContacts
        {
            /// <summary>
            /// 验证信息的提示
            /// </summary>
            public static readonly string MsgValidateReasonText = "您确认要导入{0}个联系人吗？";
            /// <summary>
            /// 文本框后面的提示说明
            /// </summary>
            public static readonly string MsgValidateTips = "温馨提示：如果对方未在线或未开通飞信，将通过手机短信收到您的添加邀请。";
        }
        #endregion

        #region 更换字体颜色菜单
        /// <summary>
        /// Const captions of the font-colour menu. The field names are colour words and the values
        /// are themed names; for example, Blue is "海洋之心".
        /// </summary>
        public static class ChangeColorMenu
        {
            /// <summary>
            /// Default-colour caption.
            /// </summary>
            public const string Default = "默认颜色";
            public const string Blue = "海洋之心";
            public const string Red = "玫瑰之吻";
            public const string Pink = "粉可爱";
            public const string Orange = "动感之橙";
            public const string Violet = "紫罗兰";
            public const string Green = "森林探险";
            public const string Blade = "青涩年代";
            public const string Black = "纯黑本色";
            /// <summary>
            /// Last menu entry, which opens theme selection; its text ends with an ellipsis.
            /// </summary>
            public const string ChangeSkin = "更换界面风格...";
        }
        #endregion

        #region 139邮箱
        /// <summary>
        /// Const mailbox messages. Both contain \r\n breaks.
        /// </summary>
        public static class MobileMail
        {
            /// <summary>
            /// Shown when the mailbox status cannot be fetched. It asks the user to retry after the
            /// next login.
            /// </summary>
            public const string CantGetMailStatus = "对不起。目前无法获取139邮箱状态。\r\n请在下次登录客户端后重试。";
            /// <summary>
            /// Shown when the user's province does not support the feature.
            /// </summary>
            public const string ProvinceNotSupport = "对不起。您所在的省份目前无法通过飞信\r\n使用139邮箱业务。";
        }
        #endregion

        #endregion
    }
}
