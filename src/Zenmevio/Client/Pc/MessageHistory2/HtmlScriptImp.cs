/*
 * Serves as the object that page script calls into for the message-history view. ComVisible makes
 * its public members reachable over COM. It holds the list of MessageView items being shown, turns
 * that list into JSON through UtilHelper whenever asked, and finds messages by ID in order to copy
 * their text to the clipboard or request a jump to them. Deletes and scroll moves go on to the
 * IHtmlComm held in mIHtmlComm, which must be assigned before DeleteHistory or GotoRecord is
 * called. It also copies the display flag into UtilHelper and opens links only after
 * IsOpenableLink accepts them.
 */
using System;
using System.Collections.Generic;
using WelreTia;
using Zenmevio.Client.Pc.Properties;
using Zenmevio.Client.Resource;
using WelreTia.History;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    /// <summary>
    /// 脚本响应事件
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class HtmlScriptImp : IHtmlScript
    {
        private const string CstrExistFile = "请确认文件是否存在？";
        /// <summary>
        /// {0} is filled with an image file name taken from the resources, giving a path relative
        /// to the startup folder.
        /// </summary>
        private const string CstrMessageTypeImgName = @"\MessageTypeImg\{0}";

        #region 变量

        /// <summary>
        /// The setter can swap this list for another or set it to null. GetMessageView handles
        /// null, and lookups always search whichever list is current at that moment.
        /// </summary>
        List<MessageView> mUserIMessageList = new List<MessageView>();        //消息列表
        IHtmlComm objIHtmlComm;
        String strCurrentUserInternalID = string.Empty;
        String strCurrrentMessageID = string.Empty;
        string strJsonString = string.Empty;
        bool blnIsDisplay = false;                      //记录状态是否显示历史记录
        bool blnIsGoto = false;                         //是否为跳转状态

        #endregion

        public HtmlScriptImp()
        {
        }

        #region 公共属性

        /// <summary>
        /// Every read serializes the current list again and overwrites strJsonString, so a change
        /// to the list shows up on the next read.
        /// </summary>
        public string JsonString
        {
            get
            {
                this.strJsonString = IMessageListToJson(this.UserIMessageList);
                return strJsonString;
            }       
        }

        /// <summary>
        /// This reads shared static state from UtilHelper rather than anything held by this
        /// instance.
        /// </summary>
        public bool IsUpOrDownPage
        {
            get
            {
                return UtilHelper.UpOrDownPage;
            }                 
        }

        /// <summary>
        /// 获得向上与向下翻页时所显示图片的路径
        /// </summary>
        public string UpDateTimeFilePath
        {
            get
            {
                // For example, if the resource value is a.png, the result is the startup path
                // followed by \MessageTypeImg\a.png.
                return ZenmevioPathInfo.StartupPath + string.Format(CstrMessageTypeImgName, Resources.UpDateTime);

            }           
        }
        public string DownDateTimeFilePath
        {
            get
            {
                return ZenmevioPathInfo.StartupPath + string.Format(CstrMessageTypeImgName, Resources.DownDateTime);
            }  
        }      

        /// <summary>
        /// 公用历史记录所用的消息列表
        /// </summary>
        public List<MessageView> UserIMessageList
        {
            get
            {
                return mUserIMessageList;
            }
            set
            {
                this.mUserIMessageList = value;
            }
        }

        /// <summary>
        /// 历史记录的引用
        /// </summary>
        public IHtmlComm mIHtmlComm
        {
            get
            {
                return this.objIHtmlComm;
            }
            set
            {
                this.objIHtmlComm = value;
            }
        }

        /// <summary>
        /// 当前用户的UserID
        /// </summary>
        public String CurrentUserInternalID
        {
            get
            {
                return this.strCurrentUserInternalID;
            }
            set
            {
                this.strCurrentUserInternalID = value;
            }
        }

        /// <summary>
        /// 滚动条跳转时所在的消息ID
        /// </summary>
        public String CurrrentMessageID
        {
            get
            {
                return this.strCurrrentMessageID;
            }
            set
            {      
                this.strCurrrentMessageID = value;                       
            }
        }

        /// <summary>
        /// 是否在显示消息记录
        /// </summary>
        public bool IsDisplay
        {
            get
            {
                return this.blnIsDisplay;
            }

            // The flag is copied into the static UtilHelper.IsDisplay, so code that reads
            // UtilHelper sees the value most recently set on any instance.
            set
            {
                this.blnIsDisplay = value;
                UtilHelper.IsDisplay = this.blnIsDisplay;               
            }
        }

        /// <summary>
        /// 是否为定位状态
        /// </summary>
        public bool IsGoto
        {
            get
            {
                return this.blnIsGoto;
            }

            set
            {
                this.blnIsGoto = value;
            }
        }       

        #endregion

        #region 私有的函数

        /// <summary>
        /// 根据消息ID返回响应的消息体
        /// </summary>
        /// <param name="strMsgId"></param>
        /// <returns></returns>
        MessageView GetMessageView(string strMsgId)
        {            
            // A linear search that returns the first item whose ID matches exactly. With duplicate
            // IDs the later items are never found. A null list, an empty list or no match all
            // return null.
            if (UserIMessageList!= null &&UserIMessageList.Count>0)
            {
                for (int i = 0; i < UserIMessageList.Count; i++)
                {
                    if (UserIMessageList[i].ID == strMsgId)
                    {                       
                        return UserIMessageList[i];
                    }
                }
            }   
            return null;
        }
        #endregion

        #region 暴露给脚本的函数        

        /// <summary>
        /// 脚本里删除历史记录(删除历史记录里面存储的消息主要交给源文件去做，由于表里记录的唯一性，在这里没有做业务上的处理就是为了方便源文件处理）
        /// </summary>
        /// <param name="strMsgId"></param>
        /// <returns></returns>
        public bool DeleteHistory(string strMsgId)
        {
            // Passes the ID straight through and returns the manager's result, with no check made
            // here.
            return mIHtmlComm.DeleteHistory(strMsgId); 
        }

        /// <summary>
        /// 脚本里的复制纪录函数
        /// 如果是图片和文件的话，要获得原始的文字信息
        /// </summary>
        /// <param name="strMsgId"></param>
        public void CopyHistoryRecord(string strMsgId)
        {
            // An unknown ID does nothing: nothing is copied and no error is raised.
            MessageView msgView = GetMessageView(strMsgId);
            if (msgView == null)
            {
                return;
            }
            //图片和文件消息
            if (msgView.Type == MessageType.PICTURE || msgView.Type == MessageType.FILE)
            {
                // For pictures and files, Body serves as a format template and Extend fills {0}.
                // Any brace in Body that is not a valid placeholder throws FormatException, and
                // nothing here catches it.
                System.Windows.Forms.Clipboard.SetText(string.Format(msgView.Body, msgView.Extend));
                return;
            }
            System.Windows.Forms.Clipboard.SetText(msgView.MessageBody);            
        }

        /// <summary>
        /// 将UserIMessageList转换成jsonString的类似字符串函数
        /// </summary>
        private string IMessageListToJson(List<MessageView> objIMessage)
        {            
           return UtilHelper.UserMessageListToJson(objIMessage);
        }

        /// <summary>
        /// 脚本里的跳转记录函数
        /// </summary>
        /// <param name="strMsgId"></param>
        /// <returns></returns>
        public bool GotoRecord(string strMsgId)
        {         
            // Both values are set before the lookup, so they stay set even when the ID is not
            // found and false is returned.
            CurrrentMessageID = strMsgId;
            IsGoto = true;
            if (GetMessageView(strMsgId) == null)
            {              
                return false;
            }
            // The list is searched a second time here, and the message found is passed to
            // HtmlComm's goto event.
            mIHtmlComm.GotoRecord(GetMessageView(strMsgId));
            return true;
        }

        /// <summary>
        /// 打开超链接
        /// </summary>
        /// <param name="strLinkPath"></param>
        public void AddLinkOnClick(string strLinkPath)
        {
            try
            {
                // Links that IsOpenableLink rejects are only written to the console; they are
                // never started.
                if (!IsOpenableLink(strLinkPath))
                {
                    Console.WriteLine(strLinkPath + CstrExistFile);
                    return;
                }
                // The check parsed the trimmed text, but Process.Start is given the original
                // untrimmed string.
                System.Diagnostics.Process.Start(strLinkPath);
            }
            catch (System.Exception excetion)
            {
                Console.WriteLine(strLinkPath + CstrExistFile + excetion.Message);
            }
        }

        /// <summary>
        /// 判断链接是否为网页、邮件地址或本机上存在的文件
        /// </summary>
        private static bool IsOpenableLink(string strLinkPath)
        {
            Uri uri;
            // Relative paths fail the absolute parse and are rejected, as are null and empty
            // strings.
            if (string.IsNullOrEmpty(strLinkPath) || !Uri.TryCreate(strLinkPath.Trim(), UriKind.Absolute, out uri))
            {
                return false;
            }
            // Web, FTP and mail links are accepted without any further check.
            if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps
                || uri.Scheme == Uri.UriSchemeFtp || uri.Scheme == Uri.UriSchemeMailto)
            {
                return true;
            }
            // Any other scheme is accepted only as a local, non-UNC file URI whose path exists as
            // a file or folder. A network share path is rejected even when it exists.
            return uri.IsFile && !uri.IsUnc
                && (System.IO.File.Exists(uri.LocalPath) || System.IO.Directory.Exists(uri.LocalPath));
        }
        #endregion

        #region IHtmlScript Members

        /// <summary>
        /// 移动滚动条的高度
        /// </summary>
        /// <param name="intHeight"></param>
        public void MoveScroll(Object intHeight,bool blntag)
        {           
            if(mIHtmlComm!=null)
            {
                // The unboxing cast works only when the boxed value is exactly an int. Any other
                // type throws InvalidCastException to the caller, and nothing here catches it.
                mIHtmlComm.MoveScroll((int)intHeight,blntag);
            }            
        }
        #endregion
    }
}
