using System.Collections.Generic;
using WelreTia;
using WelreTia.History;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    /// <summary>
    /// The values are explicit integers, so any stored or compared numbers depend on them staying
    /// fixed.
    /// </summary>
    public enum SearchRange
    {
        /// <summary>
        /// 所有记录
        /// </summary>
        All = 0,

        /// <summary>
        /// 联系人聊天记录
        /// </summary>
        Contact = 1,

        /// <summary>
        /// 群组聊天记录
        /// </summary>
        Group = 2,

        /// <summary>
        /// 便签记录
        /// </summary>
        DirectNote = 3,

        /// <summary>
        /// 其他
        /// </summary>
        OtherRecord = 4,

        /// <summary>
        /// 当前打开的联系人窗口的聊天消息
        /// </summary>
        CurrentContact = 5,

        /// <summary>
        /// 当前打开的群组窗口的聊天消息
        /// </summary>
        CurrentGroup = 6,

        /// <summary>
        /// 系统消息记录
        /// </summary>
        SystemMessage = 7,

        /// <summary>
        /// 好友请求记录
        /// </summary>
        AddFriendsRecord = 8,

        /// <summary>
        /// 文件传输记录
        /// </summary>
        SendFileRecord = 9,

        /// <summary>
        /// 邀请好友加群记录
        /// </summary>
        InviteFriendsAddGroup = 10
    }

    // 转到具体记录位置
    public delegate void GotoHistoryRecordEventHandler(IMessage msg);

    // 历史记录树加载完成
    public delegate void LoadTreeFinish(object obj);

    // 跳转滚动条
    public delegate void MoveScrollEventHandler(int Height, bool blntag);

    //聊天记录浏览者
    public interface IHtmlComm
    {
        /// <summary>
        /// 聊天记录脚本接口
        /// </summary>
        IHtmlScript ObjIIHtmlScript { get; set; }

        /// <summary>
        /// 设置历史记录管理器
        /// </summary>
        /// <param name="objIHistoryManager">历史记录管理器</param>
        void SetIHistoryManager(IHistoryManager objIHistoryManager);

        /// <summary>
        /// Raised to move the view to a specific record.
        /// </summary>
        event GotoHistoryRecordEventHandler GotoHistoryRecord;

        /// <summary>
        /// Raised when the record count needs refreshing.
        /// </summary>
        event RefreshHistoryRecordEventHandler RefreshHistoryRecord;

        /// <summary>
        /// Raised to move the scroll bar to a given height.
        /// </summary>
        event MoveScrollEventHandler MoveScrollPosition;

        /// <summary>
        /// 聊天记录HTML字符串
        /// </summary>
        string StrHtmlDocument { get; }

        /// <summary>
        /// Returns the history as an HTML string.
        /// </summary>
        string GetHtmlDocument();

        /// <summary>
        /// 添加聊天记录内容
        /// </summary>
        /// <param name="objWebBrowser">聊天记录浏览器</param>
        void AddHtmlMessage(System.Windows.Forms.WebBrowser objWebBrowser);

        /// <summary>
        /// 删除聊天记录
        /// </summary>
        /// <param name="strMsgId">聊天记录Id</param>
        /// <returns>是否成功删除聊天记录</returns>
        bool DeleteHistory(string strMsgId);

        /// <summary>
        /// 转到具体记录位置
        /// </summary>
        void GotoRecord(IMessage msg);

        /// <summary>
        /// 删除记录
        /// </summary>
        void DoDelete(System.Windows.Forms.WebBrowser objWebBrowser);
        /// <summary>
        /// 复制记录
        /// </summary>
        void DoCopy(System.Windows.Forms.WebBrowser objWebBrowser);
        /// <summary>
        /// 搜索记录
        /// </summary>
        void DoSearch(System.Windows.Forms.WebBrowser objWebBrowser);

        /// <summary>
        /// Reports whether more than one record is selected in the browser.
        /// </summary>
        bool MultSelect(System.Windows.Forms.WebBrowser objWebBrowser);

        /// <summary>
        /// 跳转滚动条
        /// </summary>
        /// <param name="height">滚动条高度</param>
        void MoveScroll(int height, bool blntag);

        /// <summary>
        /// Called when the viewer is torn down.
        /// </summary>
        void OnDispose();
    }


    //聊天记录脚本接口
    [System.Runtime.InteropServices.ComVisible(true)]
    public interface IHtmlScript
    {
        /// <summary>
        /// 消息列表
        /// </summary>
        List<MessageView> UserIMessageList { get; set; }

        /// <summary>
        /// Back reference to the viewer that owns this script object.
        /// </summary>
        IHtmlComm mIHtmlComm { get; set; }

        /// <summary>
        /// 当前记录相关联系人的用户ID
        /// 当前用户ID集合区分多标签，若当前用户ID不存在于已打开的聊天记录窗口，则打开聊天记录窗口并显示记录
        /// 若已存在则在已打开的某一个聊天记录窗口显示记录
        /// </summary>
        string CurrentUserInternalID { get; set; }

        /// <summary>
        /// 第一次显示，还是刷新显示
        /// </summary>
        bool IsDisplay { get; set; }

        /// <summary>
        /// Tells whether the current display comes from jumping to a specific record.
        /// </summary>
        bool IsGoto { get; set; }

        /// <summary>
        /// 当前消息记录所向时候的关键词ID
        /// </summary>
        string CurrrentMessageID { get; set; }

        /// <summary>
        /// 是上翻页还是下翻页，上翻页实场为FALSE，下翻页时为TRUE
        /// </summary>
        bool IsUpOrDownPage { get; }

        /// <summary>
        /// josn记录
        /// </summary>
        string JsonString { get; }

        /// <summary>
        /// 下翻页的时间临时文件，已下翻页方式打开聊天记录时有用
        /// </summary>
        string DownDateTimeFilePath { get; }

        /// <summary>
        /// 上翻页的时间临时文件
        /// </summary>
        string UpDateTimeFilePath { get; }

        /// <summary>
        /// 根据Html的Message唯一标示删除聊天记录
        /// </summary>
        /// <param name="strMsgId">聊天记录Id</param>
        bool DeleteHistory(string strMsgId);

        /// <summary>
        /// Moves the view to the record with this HTML message ID and reports success.
        /// </summary>
        bool GotoRecord(string strMsgId);

        /// <summary>
        /// Copies the record with this HTML message ID.
        /// </summary>
        void CopyHistoryRecord(string strMsgId);

        /// <summary>
        /// Handles a click on a link in a record.
        /// </summary>
        void AddLinkOnClick(string strLinkPath);

        /// <summary>
        /// 滚动滚动条到指定高度
        /// </summary>
        /// <param name="intHeight">高度值</param>
        void MoveScroll(object intHeight, bool blntag);
    }
}
