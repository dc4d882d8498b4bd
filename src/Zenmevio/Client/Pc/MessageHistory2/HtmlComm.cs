/*
 * Builds the HTML page for a message-history browser view and carries calls both ways between C#
 * and that page's script. GetHtmlDocument assembles the page from markup fragments held in a
 * dictionary, embedded style and script resources, a fallback notice, and an empty wrapper div.
 * AddHtmlMessage, DoDelete, DoCopy, DoSearch and MultSelect call named script functions through
 * the hosted WebBrowser document, and they get those names from the same dictionary.
 * DeleteHistory, GotoRecord and MoveScroll go the other way: they pass work to the history manager
 * or raise the refresh, goto and scroll events. SetIHistoryManager must be called before
 * DeleteHistory, and the constructor must fill the dictionary before any page is built or any
 * script is called.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using WelreTia.History;
using WelreTia;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.Properties;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    public class HtmlComm : IHtmlComm
    {
        #region 脚本函数名
        /// <summary>
        /// Callers look up script names by the key, never by the value, so the page function can
        /// have a different name from its key. This one is the only pair where they differ: the
        /// "AddItem" key runs the "AddItemMessage" function.
        /// </summary>
        private const string CStr_Script_AddItem_Funtion_Name = "AddItemMessage";                
        private const string CStr_Script_Key_AddItem_Funtion_Name = "AddItem";

        private const string CStr_Script_DoDelete_Funtion_Name = "DoDelete";
        private const string CStr_Script_Key_DoDelete_Funtion_Name = "DoDelete";

        private const string CStr_Script_DoSearch_Funtion_Name = "DoSearch";
        private const string CStr_Script_Key_DoSearch_Funtion_Name = "DoSearch";

        private const string CStr_Script_DoCopy_Funtion_Name = "DoCopy";
        private const string CStr_Script_Key_DoCopy_Funtion_Name = "DoCopy";

        private const string CStr_Script_MultSelect_Funtion_Name = "MultSelect";
        private const string CStr_Script_Key_MultSelect_Funtion_Name = "MultSelect";
        #endregion

        #region 文档属性

        /// <summary>
        /// SetHtmlDocument reads these fragments back from the dictionary by key and joins them in
        /// a fixed order, so a tag's text and its key must change together.
        /// </summary>
        private const string CStr_Label_Start_Html = "<html xmlns=\"http://www.w3.org/1999/xhtml\">";
        private const string CStr_Label_End_Html = "</html>";
        private const string CStr_Label_Start_Head = "<head>";
        private const string CStr_Label_End_Head = "</head>";
        private const string Cstr_Lable_Start_Body = "<body>";
        private const string Cstr_Lable_End_Body = "</body>";
        /// <summary>
        /// The wrapper div is written out with nothing inside it, directly after the fallback
        /// notice.
        /// </summary>
        private const string Cstr_ManegeWrap_Start_Div = "<div id='manegeWrap'>";
        private const string Cstr_ManegeWrap_End_Div = "</div>";
        private const string Cstr_Lable_Start_Style = "<style type =\"text/css\">";
        private const string Cstr_Lable_End_Style = "</style>";

        private const string CStr_Key_Start_Html = "StartHtml";
        private const string CStr_Key_End_Html = "EndHtml";
        private const string CStr_Key_Start_Head = "StartHead";
        private const string CStr_Key_End_Head = "EndHead";
        private const string Cstr_Key_Start_Body = "StartBody";
        private const string Cstr_Key_End_Body = "EndBody";
        private const string Cstr_Key_ManegeWrap_Start_Div = "StartManegeWrapDiv";
        private const string Cstr_Key_ManegeWrap_End_Div = "EndManegeWrapDiv";
        private const string Cstr_Key_Start_Style = "StartStyle";
        private const string Cstr_Key_End_Style = "EndStyle";

        #endregion   

        #region 事件处理函数

        /// <summary>
        /// These are the backing delegates for the three custom event accessors below. The class
        /// invokes them directly when raising an event, which a field-like event would also allow,
        /// but here the add and remove logic stays in one visible place.
        /// </summary>
        private RefreshHistoryRecordEventHandler refreshHistoryRecordHandler;    
        private GotoHistoryRecordEventHandler gotoHistoryRecordHandler;                          
        private MoveScrollEventHandler moveScrollPositionHandler;

        #endregion

        #region 变量申明

        //脚本事件响应类
        private IHtmlScript mIHtmlScript = null;
        //历史记录的引用          
        private IHistoryManager mIHistoryManager = null;
        //字符串列表
        private Dictionary<string, string> objDictionaryList = new Dictionary<string, string>();
        //html文档
        private string strHtmlDocument = string.Empty;

        #endregion

        #region 构造函数
        /// <summary>
        /// InitStringList must run first, because every later lookup throws KeyNotFoundException
        /// for a missing key. Each Add also throws ArgumentException on a duplicate key, so a new
        /// fragment needs a key not used elsewhere. Subscribing the no-op handlers keeps all three
        /// delegates non-null from construction until OnDispose. Outside subscribers are added
        /// after them and so run after them.
        /// </summary>
        public HtmlComm()
        {
            InitStringList();
            this.gotoHistoryRecordHandler += new GotoHistoryRecordEventHandler(HtmlComm_GotoHistoryRecord);                                   
            this.refreshHistoryRecordHandler += new RefreshHistoryRecordEventHandler(HtmlComm_RefreshHistoryRecord);            
            this.moveScrollPositionHandler += new MoveScrollEventHandler(HtmlComm_MoveScrollPosition);
        }
        /// <summary>
        /// Removing with new delegate instances still works, because delegate equality compares the
        /// target and the method. Only the built-in no-op handlers are removed here; outside
        /// subscribers stay attached, and once these go a delegate can become null again, which the
        /// null checks in the raising methods allow for.
        /// </summary>
        public void OnDispose()
        {
            this.gotoHistoryRecordHandler -= new GotoHistoryRecordEventHandler(HtmlComm_GotoHistoryRecord);                       
            this.refreshHistoryRecordHandler -= new RefreshHistoryRecordEventHandler(HtmlComm_RefreshHistoryRecord);
            this.moveScrollPositionHandler -= new MoveScrollEventHandler(HtmlComm_MoveScrollPosition);
        }
        void HtmlComm_MoveScrollPosition(int height, bool blntag)
        {
        }

        /// <summary>
        /// C#端的刷新历史记录函数
        /// </summary>
        void HtmlComm_RefreshHistoryRecord()
        {
        }

        void HtmlComm_GotoHistoryRecord(IMessage msg)
        {
        }

        #endregion

        #region 函数的包装
        /// <summary>
        /// Adding or removing here changes the private field directly, so DeleteHistory can invoke
        /// refreshHistoryRecordHandler itself.
        /// </summary>
        public event RefreshHistoryRecordEventHandler RefreshHistoryRecord
        {
            add
            {
                refreshHistoryRecordHandler += value;
            }
            remove
            {
                refreshHistoryRecordHandler -= value;
            }
        }

        public event GotoHistoryRecordEventHandler GotoHistoryRecord
        {
            add
            {
                gotoHistoryRecordHandler += value;
            }
            remove
            {
                gotoHistoryRecordHandler -= value;
            }
        }

        public event MoveScrollEventHandler MoveScrollPosition
        {
            add
            {
                moveScrollPositionHandler += value;
            }
            remove
            {
                moveScrollPositionHandler -= value;
            }
        }
        #endregion

        #region 属性封装
        /// <summary>
        /// 历史会话记录的属性
        /// </summary>
        public string StrHtmlDocument
        {
            get
            {
                return strHtmlDocument;
            }
            // Only SetHtmlDocument writes this value, so it stays empty until GetHtmlDocument is
            // first called.
            private set
            {
                strHtmlDocument = value;
            }
        }

        /// <summary>
        /// 脚本响应函数
        /// </summary>
        public IHtmlScript ObjIIHtmlScript
        {
            get
            {
                return mIHtmlScript;
            }
            set
            {
                mIHtmlScript = value;
            }
        }
        #endregion

        #region 函数实现

        /// <summary>
        /// Fifteen distinct keys are added, and every dictionary read in this class uses one of
        /// them.
        /// </summary>
        private void InitStringList()
        {
            objDictionaryList.Add(CStr_Key_Start_Html, CStr_Label_Start_Html);
            objDictionaryList.Add(CStr_Key_End_Html, CStr_Label_End_Html);
            objDictionaryList.Add(CStr_Key_Start_Head, CStr_Label_Start_Head);
            objDictionaryList.Add(CStr_Key_End_Head, CStr_Label_End_Head);
            objDictionaryList.Add(Cstr_Key_Start_Body,Cstr_Lable_Start_Body);
            objDictionaryList.Add(Cstr_Key_End_Body,Cstr_Lable_End_Body);
            objDictionaryList.Add(Cstr_Key_ManegeWrap_Start_Div, Cstr_ManegeWrap_Start_Div);
            objDictionaryList.Add(Cstr_Key_ManegeWrap_End_Div, Cstr_ManegeWrap_End_Div);

            objDictionaryList.Add(CStr_Script_Key_AddItem_Funtion_Name, CStr_Script_AddItem_Funtion_Name);
            objDictionaryList.Add(CStr_Script_Key_DoCopy_Funtion_Name, CStr_Script_DoCopy_Funtion_Name);
            objDictionaryList.Add(CStr_Script_Key_DoDelete_Funtion_Name, CStr_Script_DoDelete_Funtion_Name);
            objDictionaryList.Add(CStr_Script_Key_DoSearch_Funtion_Name, CStr_Script_DoSearch_Funtion_Name);
            objDictionaryList.Add(CStr_Script_Key_MultSelect_Funtion_Name, CStr_Script_MultSelect_Funtion_Name);
            objDictionaryList.Add(Cstr_Key_Start_Style, Cstr_Lable_Start_Style);
            objDictionaryList.Add(Cstr_Key_End_Style, Cstr_Lable_End_Style);
        }

        /// <summary>
        /// 读取javasrcipt字符串
        /// </summary>
        /// <param name="strPathName"></param>
        /// <returns></returns>
        private string GetScriptString(string strPathName)
        {
            string strScriptString = string.Empty;
            try
            {
                if (File.Exists(strPathName))
                {
                    strScriptString = File.ReadAllText(strPathName);
                }
                else
                {
                    MessageBox.Show(strPathName + ":脚本不存在");
                }
                return strScriptString;
            }
            catch (System.Exception)
            {
                MessageBox.Show(strPathName + "脚本读取异常，查看是否被占用");
                return strScriptString;
            }           
        }

        /// <summary>
        /// 生成显示历史记录所用的html文档
        /// </summary>
        private void SetHtmlDocument()
        {
            //当无法显示历史会话时的内容
            string strImagesFolderPath = ZenmevioPathInfo.StartupPath;            
            
            // The whole notice sits inside the div with id tip, and the inline script at its end
            // hides that div. The notice therefore stays visible only when the browser does not
            // run script. Image paths are the startup folder joined to fixed relative names with a
            // backslash.
            string strHtmlDocumentDiv =
            @"
                    <style type =""text/css"">
                    @charset ""utf-8"";
                    /* CSS Document */
                    #top1{
	                    height:80px;}
                    #Header1{
	                    font:Verdana, Geneva, sans-serif;
	                    font-size:12px;
	                    color:#000;
	                    width:500px;
	                    height:450px;
	                    padding:20px;
	                    margin:auto}
                    #left1{
	                    width:110px;
	                    height:127PX;
	                    float:left;}
                    #up1{
	                    margin-left:5px;
	                    font-size:14px;
	                    font-weight:600;
	                    width:320px;
	                    height:220px;
	                    float:left;
	                    padding-left:20px;
	                    font-family: Verdana, Geneva, sans-serif;
	                    color: #454545;
                    }
                    #menu1{
	                    padding-top:10px;
	                    width:340px;
	                    text-align:left;
	                    height:180px;
	                    float:left;
	                    font-size:12px;
	                    font-weight: normal;
	                    font-variant: normal;
	                    line-height: 25px;
	                    }
                    #menu ul {list-style:none;margin:0;}
                    </style>
                    <div id=""tip"">
                    <div id=""Header1"">
	                    <div id=""top1"">
                            </div>
    	                    <div id=""left1""><img src=""" + strImagesFolderPath + @"\MessageTypeImg\warning.jpg"" width=""110"" height=""127"" /></div>
 	                        <div id=""up1"">无法显示历史记录！
                             <div id=""menu1""><ul>
            	                       <li>请将JavaScript设置为可运行状态，设置方法：</li>
            	                       <li><a><img src=""" + strImagesFolderPath + @"\MessageTypeImg\1.jpg"" width=""11"" height=""11"" /> 打开一个IE窗口；</a></li>
       		                           <li><a><img src=""" + strImagesFolderPath + @"\MessageTypeImg\2.jpg"" width=""11"" height=""11"" /> 点击菜单栏中的“工具”；</a> </li>
       		                           <li><a><img src=""" + strImagesFolderPath + @"\MessageTypeImg\3.jpg"" width=""11"" height=""11"" /> 选择“Internet选项”；</a> </li>      		     
       		                           <li><a><img src=""" + strImagesFolderPath + @"\MessageTypeImg\4.jpg"" width=""11"" height=""11"" /> 在“安全”页面中点击“自定义级别”；</a></li>
       		                           <li><a><img src=""" + strImagesFolderPath + @"\MessageTypeImg\5.jpg"" width=""11"" height=""11"" /> 在“重置自定义设置”中，选择“安全级别-中”；</a></li>
       		                           <li><a><img src=""" + strImagesFolderPath + @"\MessageTypeImg\6.jpg"" width=""11"" height=""11"" /> 点击“重置”按钮，再点击确定即可。</a></li>
     			                       </ul>
                            </div>
                           </div>                    	    
                        </div>
                    </div>
                    </div>
                    <script type=""text/javascript"">document.getElementById(""tip"").style.display=""none"";</script>";   

            // Order: html open, head open, style open, style resource, style close, script
            // resource, head close, body open, fallback notice, empty wrapper div, body close,
            // html close. The script resource goes in without a surrounding script element of its
            // own.
            string strHtmlDocumentWhole = objDictionaryList[CStr_Key_Start_Html] +  
                objDictionaryList[CStr_Key_Start_Head] +
                objDictionaryList[Cstr_Key_Start_Style] +
                Resources.StyleString +
                objDictionaryList[Cstr_Key_End_Style] +
                Resources.JavaScriptString +                                             
                objDictionaryList[CStr_Key_End_Head] +
                objDictionaryList[Cstr_Key_Start_Body] +
                strHtmlDocumentDiv+
                objDictionaryList[Cstr_Key_ManegeWrap_Start_Div] +
                objDictionaryList[Cstr_Key_ManegeWrap_End_Div] +
                objDictionaryList[Cstr_Key_End_Body] +
                objDictionaryList[CStr_Key_End_Html];

            // The next GetHtmlDocument call overwrites this; nothing appends to it.
            this.strHtmlDocument = strHtmlDocumentWhole;
        }

        /// <summary>
        /// 设置历史记录管理器
        /// </summary>
        /// <param name="objIHistoryManager"></param>
        public void SetIHistoryManager(IHistoryManager objIHistoryManager)
        {
            // DeleteHistory calls this reference without a null check, so it must be set before
            // any deletion.
            this.mIHistoryManager = objIHistoryManager;
        }
        #endregion

        #region IHtmlComm Members

        /// <summary>
        /// C#调用脚本：向脚本里添加HTML语句
        /// </summary>
        /// <param name="objWebBrowser"></param>
        public void AddHtmlMessage(WebBrowser objWebBrowser)
        {
            // Calls the AddItemMessage function with no arguments. Any exception, including a
            // KeyNotFoundException from the lookup, is written to the console and the method
            // returns normally.
            try
            {
                System.Windows.Forms.HtmlDocument objHtmlDocument = objWebBrowser.Document;                
                // Document is null until the browser has loaded a page, and in that case nothing
                // is called and nothing is reported.
                if (objHtmlDocument != null && !string.IsNullOrEmpty(objDictionaryList[CStr_Script_Key_AddItem_Funtion_Name]))
                {
                    objHtmlDocument.InvokeScript(objDictionaryList[CStr_Script_Key_AddItem_Funtion_Name]);                
                }
            }
            catch (Exception excetion)
            {
                Console.WriteLine("AddHtmlMessage:" + excetion.Message);
            }
        }


        /// <summary>
        ///  C#端的删除历史记录函数
        /// </summary>
        /// <param name="strMsgId"></param>
        /// <returns></returns>
        public bool DeleteHistory(string strMsgId)
        {
            // DeleteMessage is called once and its result is returned. The refresh runs only when
            // that call returns true.
            bool blnDeleted = this.mIHistoryManager.DeleteMessage(strMsgId);
            // Subscribers are notified only after a successful delete, so a refresh never follows
            // a delete that failed.
            if (blnDeleted&&this.refreshHistoryRecordHandler!=null)
            {
                this.refreshHistoryRecordHandler();
            }
            return blnDeleted;
        }

        /// <summary>
        /// 获得原始的html
        /// </summary>
        /// <returns></returns>
        public string GetHtmlDocument()
        {
            // The page is rebuilt on every call, so the startup folder and resources are read
            // again each time and no copy is cached.
            SetHtmlDocument();
            return this.StrHtmlDocument;
        }

        /// <summary>
        /// C#端的跳转函数
        /// </summary>
        /// <param name="msg"></param>
        public void GotoRecord(IMessage msg)
        {

            // msg is passed to subscribers as it is, null included; this class does not look it up
            // or check it.
            if (this.gotoHistoryRecordHandler != null)
            {
                this.gotoHistoryRecordHandler(msg);
            }
        }

        /// <summary>
        /// 删除选中的历史记录
        /// </summary>
        /// <param name="objWebBrowser"></param>
        public void DoDelete(WebBrowser objWebBrowser)
        {
            // Uses the same guarded InvokeScript pattern as AddHtmlMessage, here with the DoDelete
            // function.
            try
            {
                System.Windows.Forms.HtmlDocument objHtmlDocument = objWebBrowser.Document;
                if (objHtmlDocument != null && !string.IsNullOrEmpty(objDictionaryList[CStr_Script_Key_DoDelete_Funtion_Name]))
                {
                    objHtmlDocument.InvokeScript(objDictionaryList[CStr_Script_Key_DoDelete_Funtion_Name]);
                }
            }
            catch (Exception excetion)
            {
                Console.WriteLine("DoDelete:" + excetion.Message);
            }
        }

        /// <summary>
        /// 复制选中
        /// </summary>
        /// <param name="objWebBrowser"></param>
        public void DoCopy(WebBrowser objWebBrowser)
        {
            // Uses the same guarded pattern, with the DoCopy function.
            try
            {
                System.Windows.Forms.HtmlDocument objHtmlDocument = objWebBrowser.Document;
                if (objHtmlDocument != null && !string.IsNullOrEmpty(objDictionaryList[CStr_Script_Key_DoCopy_Funtion_Name]))
                {
                    objHtmlDocument.InvokeScript(objDictionaryList[CStr_Script_Key_DoCopy_Funtion_Name]);
                }
            }
            catch (Exception excetion)
            {
                Console.WriteLine("DoCopy:" + excetion.Message);
            }
        }

        /// <summary>
        /// 打开查询历史
        /// </summary>
        /// <param name="objWebBrowser"></param>
        public void DoSearch(WebBrowser objWebBrowser)
        {
            // Uses the same guarded pattern, with the DoSearch function.
            try
            {
                System.Windows.Forms.HtmlDocument objHtmlDocument = objWebBrowser.Document;
                if (objHtmlDocument != null && !string.IsNullOrEmpty(objDictionaryList[CStr_Script_Key_DoSearch_Funtion_Name]))
                {
                    objHtmlDocument.InvokeScript(objDictionaryList[CStr_Script_Key_DoSearch_Funtion_Name]);
                }
            }
            catch (Exception excetion)
            {
                Console.WriteLine("DoSearch:" + excetion.Message);
            }
        }

        /// <summary>
        /// 当前是否为多选状态
        /// </summary>
        /// <param name="objWebBrowser"></param>
        /// <returns></returns>
        public bool MultSelect(WebBrowser objWebBrowser)
        {
            // Returns the script's answer only when InvokeScript gives back a boxed bool. Every
            // other outcome comes back as false.
            try
            {
                System.Windows.Forms.HtmlDocument objHtmlDocument = objWebBrowser.Document;                
                // result starts as a non-null placeholder. If the script is not invoked, the cast to
                // bool throws InvalidCastException, the catch handles it, and the method returns
                // false. A non-bool script result also lands in the catch and returns false.
                object result = new object();
                if (objHtmlDocument != null && !string.IsNullOrEmpty(objDictionaryList[CStr_Script_Key_MultSelect_Funtion_Name]))
                {
                    result = objHtmlDocument.InvokeScript(objDictionaryList[CStr_Script_Key_MultSelect_Funtion_Name]);                
                }
                if (result != null)
                {
                    return (bool)result;
                }                
            }
            catch (Exception excetion)
            {
                Console.WriteLine("MultSelect:" + excetion.Message);
            }
            return false;
        }

        /// <summary>
        /// 移动滚动条至某一高度
        /// </summary>
        /// <param name="height"></param>
        /// <param name="blntag">是否窗口尺寸发生变化</param>
        public void MoveScroll(int height, bool blntag)
        {
            // Both arguments are passed on unchanged. With only the built-in handler attached, the
            // call has no effect.
            if (moveScrollPositionHandler != null)
            {
                moveScrollPositionHandler(height,blntag);
            }
        }
 
        #endregion
    }
}
