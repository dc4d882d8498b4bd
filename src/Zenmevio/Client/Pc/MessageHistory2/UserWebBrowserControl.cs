/*
 * A user control that shows chat history and search results in two WebBrowser tabs. Each tab pairs
 * an IHtmlScript, exposed to page script as ObjectForScripting, with an IHtmlComm that supplies
 * the HTML and carries out copy, delete, search and scroll requests. Callers assign the four
 * script and comm properties before the control loads. WebBrowserTabChanged then writes the comm's
 * HTML into the browser chosen by blnShowOrHideWebBrowserTab, and each finished load flows through
 * DocumentCompleted, the outer events and SetScrollPosition. The search tab starts detached and
 * appears only after ShowSearchResultPageTab.
 */
namespace Zenmevio.Client.Pc.MessageHistory2
{
	using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Zenmevio.Client.Pc.BizControls;
	using Zenmevio.Client.Utils;

	public class UserWebBrowserControl : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Format for the history tab caption; WebName supplies the {0} argument.
		/// </summary>
		private const String strHistroyRecordText = "聊天记录—{0}";
		/// <summary>
		/// Prompt shown in the confirmation dialog before either delete menu action runs.
		/// </summary>
		private const String CstrDelete = "您是否删除该历史记录？";
		/// <summary>
		/// True while the history tab is the active one. It decides which browser and comm
		/// WebBrowserTabChanged and DocumentCompleted work with, and both the property setter and
		/// the tab change handler keep it in step.
		/// </summary>
		private bool blnShowOrHideWebBrowserTab;
		private IHtmlScript objIHtmlScriptHistoryRecord;
		private IHtmlComm objIHtmlCommHistoryRecord;
		private IHtmlScript objIHtmlScriptSearchRecord;
		private IHtmlComm objIHtmlCommSearchRecord;
		/// <summary>
		/// Last value given to MessageCount, which is also the text shown in labRecordCount.
		/// </summary>
		private int intMsgCount = 0;
		/// <summary>
		/// When true and the history tab is active, WebBrowserTabChanged empties the search
		/// browser, clears the search message list and resets the count to zero.
		/// </summary>
		private bool blnTagClear = false;
		/// <summary>
		/// Caption text for both delete confirmation dialogs.
		/// </summary>
		private const String CstrMessageTitle = "Fetion 2010";
		/// <summary>
		/// Created in the constructor and invoked directly with null arguments by DocumentCompleted
		/// to refresh menu item states. Ondispose sets both to null.
		/// </summary>
		private System.Windows.Forms.HtmlElementEventHandler mHistoryHtmlElementEventHandler;
		private System.Windows.Forms.HtmlElementEventHandler mSearchHtmlElementEventHandler;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.TabControl tabControlHistory;
		private System.Windows.Forms.TabPage tabPageHistoryRecord;
		private System.Windows.Forms.WebBrowser webBrowserHistoryRecord;
		private System.Windows.Forms.TabPage tabPageSearchResult;
		private System.Windows.Forms.WebBrowser webBrowserSearchResult;
		private System.Windows.Forms.Panel pnlDisplayRocordCount;
		private System.Windows.Forms.Label labLast;
		private System.Windows.Forms.Label labFirst;
		private System.Windows.Forms.Label labRecordCount;
		private Zenmevio.Client.Pc.BizControls.menu_widget SearchMenu;
		private Zenmevio.Client.Pc.BizControls.menu_widget DisplayMenu;
		private System.Windows.Forms.ToolStripMenuItem Copy;
		private System.Windows.Forms.ToolStripMenuItem Delete;
		private System.Windows.Forms.ToolStripMenuItem Search;
		private System.Windows.Forms.ToolStripMenuItem CopyRecord;
		private System.Windows.Forms.ToolStripMenuItem DeleteRecord;
		private Zenmevio.Client.Pc.BizControls.menu_widget DisplayMultSelectMenu;
		private System.Windows.Forms.ToolStripMenuItem SelectCopy;

		public UserWebBrowserControl()
		{			
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			this.mHistoryHtmlElementEventHandler = new System.Windows.Forms.HtmlElementEventHandler(HistoryRecordDocument_ContextMenuShowing);			
			this.mSearchHtmlElementEventHandler = new System.Windows.Forms.HtmlElementEventHandler(SearchResultDocument_ContextMenuShowing);
		}

		/// <summary>
		/// Detaches the handlers added by the designer code and by the two comm setters. It
		/// dereferences both comm fields, so both comm properties must have been assigned.
		/// </summary>
		private void Ondispose()
		{
			this.mSearchHtmlElementEventHandler = null;
			this.mHistoryHtmlElementEventHandler = null;

			// unreg event to avoid memory leak
			objIHtmlCommHistoryRecord.MoveScrollPosition -= new MoveScrollEventHandler(objIHtmlCommHistoryRecord_MoveScrollPosition);
			objIHtmlCommSearchRecord.MoveScrollPosition -= new MoveScrollEventHandler(objIHtmlCommSearchRecord_MoveScrollPosition);
			webBrowserHistoryRecord.DocumentCompleted -= new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(webBrowserHistoryRecord_DocumentCompleted);
			webBrowserSearchResult.DocumentCompleted -= new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(webBrowserSearchResult_DocumentCompleted);
			webBrowserHistoryRecord.NewWindow -= new System.ComponentModel.CancelEventHandler(webBrowserHistoryRecord_NewWindow);
			webBrowserSearchResult.NewWindow -= new System.ComponentModel.CancelEventHandler(webBrowserSearchResult_NewWindow);
			webBrowserHistoryRecord.PreviewKeyDown -= new PreviewKeyDownEventHandler(webBrowserHistoryRecord_PreviewKeyDown);
			webBrowserSearchResult.PreviewKeyDown -= new PreviewKeyDownEventHandler(webBrowserSearchResult_PreviewKeyDown);
		}

		/// <summary>
		/// 是否清空
		/// </summary>
		public bool BlnTagClear
		{
			get
			{
				return this.blnTagClear;
			}

			set
			{
				this.blnTagClear = value;
			}
		}

		/// <summary> 
		/// 是否显示历史记录
		/// </summary>
		public bool BlnShowOrHideWebBrowserTab
		{
			get
			{
				return this.blnShowOrHideWebBrowserTab;
			}

			// Besides storing the flag, this switches the visible tab. That raises
			// SelectedIndexChanged, which sets the flag again from the tab actually selected and
			// raises WebBrowserSelected.
			set
			{
				this.blnShowOrHideWebBrowserTab = value;
				if(this.blnShowOrHideWebBrowserTab)
				{
					this.tabControlHistory.SelectedTab=this.tabPageHistoryRecord;
				}
				else
				{
					this.tabControlHistory.SelectedTab=this.tabPageSearchResult;
				}
			}
		}

		/// <summary>
		/// 历史脚本
		/// </summary>
		public IHtmlScript MeIHtmlScriptHistoryRecord
		{
			set
			{
				this.objIHtmlScriptHistoryRecord=value;
			}
			get
			{
				return this.objIHtmlScriptHistoryRecord;
			}
		}

		/// <summary>
		/// 历史通信器
		/// </summary>
		public IHtmlComm MeIHtmlCommHistoryRecord
		{
			set
			{
				// Each non-null assignment adds another MoveScrollPosition subscription, so
				// assigning the same comm twice subscribes it twice. A previously assigned comm
				// keeps its subscription.
				this.objIHtmlCommHistoryRecord=value;
				if(this.objIHtmlCommHistoryRecord!=null)
				{
					this.objIHtmlCommHistoryRecord.MoveScrollPosition+=new MoveScrollEventHandler(objIHtmlCommHistoryRecord_MoveScrollPosition);
				}
			}
			get
			{
				return this.objIHtmlCommHistoryRecord;
			}
		}

		/// <summary>
		/// Scrolls the history view so that Height ends up 20 pixels from the top, whatever blntag
		/// is. For example, Height 500 gives ScrollTo(0, 480). A failure, such as a missing
		/// document, is only written to the console.
		/// </summary>
		private void objIHtmlCommHistoryRecord_MoveScrollPosition(int Height,bool blntag)
		{
			try
			{
				if(blntag!=true)
				{
					this.webBrowserHistoryRecord.Document.Window.ScrollTo(0,Height-20);
				}
				else
				{
					this.webBrowserHistoryRecord.Document.Window.ScrollTo(0,Height-20);
				}
			}
			catch(Exception exp)
			{
				Console.WriteLine("objIHtmlCommHistoryRecord_MoveScrollPosition:"+exp.Message);
			}
		}
		/// <summary>
		/// 搜素脚本
		/// </summary>
		public IHtmlScript MeIHtmlScriptSearchRecord
		{
			set
			{
				this.objIHtmlScriptSearchRecord=value;
			}
			get
			{
				return this.objIHtmlScriptSearchRecord;
			}
		}

		/// <summary>
		/// 搜索通信器
		/// </summary>
		public IHtmlComm MeIHtmlCommSearchRecord
		{
			set
			{
				// As with the history comm, every non-null assignment adds a further
				// MoveScrollPosition subscription.
				this.objIHtmlCommSearchRecord=value;
				if(this.objIHtmlCommSearchRecord!=null)
				{
					this.objIHtmlCommSearchRecord.MoveScrollPosition+=new MoveScrollEventHandler(objIHtmlCommSearchRecord_MoveScrollPosition);
				}
			}
			get
			{
				return this.objIHtmlCommSearchRecord;
			}
		}

		/// <summary>
		/// Offsets the search view by 120 pixels in a direction set by blntag. With Height 500,
		/// false scrolls to 620 and true scrolls to 380.
		/// </summary>
		private void objIHtmlCommSearchRecord_MoveScrollPosition(int Height,bool blntag)
		{
			try
			{
				if(blntag!=true)
				{
					this.webBrowserSearchResult.Document.Window.ScrollTo(0,Height+120);
				}
				else
				{
					this.webBrowserSearchResult.Document.Window.ScrollTo(0,Height-120);
				}
			}
			catch(Exception exp)
			{
				Console.WriteLine("objIHtmlCommSearchRecord_MoveScrollPosition:"+exp.Message);
			}
			
		}
		/// <summary>
		/// 消息总数
		/// </summary>
		public int MessageCount
		{
			// labRecordCount auto-sizes to the new digits, so labLast is moved to its right edge
			// to keep the sentence joined. A label at X 54 that is 18 wide puts labLast at X 72.
			set
			{
				this.intMsgCount=value;
				this.labRecordCount.Text=intMsgCount.ToString();
				this.labRecordCount.ForeColor=Color.Red;
				this.labLast.Location=new Point(this.labRecordCount.Location.X+this.labRecordCount.Width,this.labRecordCount.Location.Y);
			}
			get
			{
				return this.intMsgCount;
			}
		}

		/// <summary>
		/// 历史记录名称
		/// </summary>
		public string WebName
		{
			set
			{
				// A null or empty name gives the plain caption; any other value is formatted into
				// strHistroyRecordText. The property has no getter.
				if(string.IsNullOrEmpty(value))
				{
					this.tabPageHistoryRecord.Text="聊天记录";
				}
				else
				{
					this.tabPageHistoryRecord.Text=String.Format(strHistroyRecordText,value);
				}
			}
		}

		/// <summary>
		/// 选中Tab事件
		/// </summary>
		public event EventHandler WebBrowserSelected;
		/// <summary>
		/// Syncs the flag with the tab that is now selected before forwarding the event, so
		/// listeners already see the updated BlnShowOrHideWebBrowserTab.
		/// </summary>
		private void tabControlHistory_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this.tabControlHistory.SelectedTab==this.tabPageHistoryRecord)
			{
				this.blnShowOrHideWebBrowserTab=true;
			}

			if(this.tabControlHistory.SelectedTab==this.tabPageSearchResult)
			{
				this.blnShowOrHideWebBrowserTab=false;
			}

			if(this.WebBrowserSelected!=null)
			{
				this.WebBrowserSelected(sender,e);
			}
		}

		/// <summary>
		/// 历史记录加载完成事件
		/// </summary>
		public event WebBrowserDocumentCompletedEventHandler WebBrowserHistoryRecordDocumentCompleted;

		/// <summary>
		/// 搜索结果加载完成事件
		/// </summary>
		public event WebBrowserDocumentCompletedEventHandler WebBrowserSearchResultDocumentCompleted;
		/// <summary>
		/// Shared completion logic for both browsers. With the history flag set, the history comm
		/// receives whichever browser finished. A finished history browser also resets IsGoto on
		/// both scripts. With the flag clear, the search comm receives the browser. The comm and
		/// script properties used by the active branch must be assigned.
		/// </summary>
		private void DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
		{
			if(this.blnShowOrHideWebBrowserTab)
			{
				if(this.webBrowserHistoryRecord==(sender as System.Windows.Forms.WebBrowser))
				{
					this.objIHtmlCommHistoryRecord.AddHtmlMessage(sender as System.Windows.Forms.WebBrowser);
					this.objIHtmlScriptHistoryRecord.IsGoto=false;
					this.objIHtmlScriptSearchRecord.IsGoto=false;
				}
				if(this.webBrowserSearchResult==(sender as System.Windows.Forms.WebBrowser))
				{
					this.objIHtmlCommHistoryRecord.AddHtmlMessage(sender as System.Windows.Forms.WebBrowser);
				}
			}
			else
			{
				{
					this.objIHtmlCommSearchRecord.AddHtmlMessage(sender as System.Windows.Forms.WebBrowser);
				}
			}

			// Runs only while the history browser is alive. Invoking the stored delegates
			// recomputes menu item states and reattaches the context menus for each browser that
			// has a document. A delegate that has been set to null is rebuilt instead and not
			// invoked on that pass.
			try
			{
				if(!webBrowserHistoryRecord.IsDisposed)
				{
					if(webBrowserHistoryRecord.Document!=null)
					{
						if (this.mHistoryHtmlElementEventHandler != null)
						{
							this.mHistoryHtmlElementEventHandler(null,null);
						}
						else
						{
							this.mHistoryHtmlElementEventHandler=new HtmlElementEventHandler(HistoryRecordDocument_ContextMenuShowing);
						}
					}
					if(webBrowserSearchResult.Document!=null)
					{
						if (this.mSearchHtmlElementEventHandler != null)
						{
							this.mSearchHtmlElementEventHandler(null,null);
						}
						else
						{
							this.mSearchHtmlElementEventHandler=new HtmlElementEventHandler(SearchResultDocument_ContextMenuShowing);
						}
					}

				}
			}
			catch(Exception)
			{
				Console.WriteLine("出现异常");
			}
		}		

		/// <summary>
		/// Internal handling runs first so comms and menus are up to date before outside listeners
		/// run. Scrolling comes last, after the listeners.
		/// </summary>
		private void webBrowserHistoryRecord_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			DocumentCompleted(sender,e);
			if(WebBrowserHistoryRecordDocumentCompleted!=null)
			{
				WebBrowserHistoryRecordDocumentCompleted(sender,e);
			}
			SetScrollPosition(this.webBrowserHistoryRecord);	
		}

		/// <summary>
		/// When UtilHelper.UpOrDownPage is true the view goes to the top. Otherwise it goes to the
		/// bottom, using the body's full scroll height as the target.
		/// </summary>
		private void SetScrollPosition(WebBrowser objWebBrowser)
		{
			try
			{							
				if(UtilHelper.UpOrDownPage)
				{
					objWebBrowser.Document.Window.ScrollTo(0,0);
				}
				else
				{
					objWebBrowser.Document.Window.ScrollTo(0,objWebBrowser.Document.Body.ScrollRectangle.Size.Height);
				}
			}
			catch(Exception exp)
			{
				Console.WriteLine("SetScrollPosition:"+exp.Message);
			}
		}


		private void webBrowserSearchResult_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
		{
			DocumentCompleted(sender,e);
			if(WebBrowserSearchResultDocumentCompleted!=null)
			{
				WebBrowserSearchResultDocumentCompleted(sender,e);
			}			
			SetScrollPosition(this.webBrowserSearchResult);			
		}

		/// <summary>
		/// The search tab is removed from the tab control until ShowSearchResultPageTab adds it
		/// back. The scripts are bound to the browsers here, so the script properties must be set
		/// before the control loads.
		/// </summary>
		private void UserWebBrowserControl_Load(object sender, System.EventArgs e)
		{
			this.tabPageSearchResult.Parent=null;

			this.InitSetWebBrowser(this.webBrowserHistoryRecord,this.objIHtmlScriptHistoryRecord);
			this.InitSetWebBrowser(this.webBrowserSearchResult,this.objIHtmlScriptSearchRecord);
			this.SetMenuStyle();
		}

		/// <summary>
		/// Copy and Delete are enabled only when the history script's message list holds at least
		/// one entry. A null list or a count of 0 disables both. The history browser's
		/// ContextMenuStrip is then set to DisplayMenu.
		/// </summary>
		private void HistoryRecordDocument_ContextMenuShowing(object sender,HtmlElementEventArgs e)
		{
			if(this.MeIHtmlScriptHistoryRecord.UserIMessageList!=null)
			{
				if(this.MeIHtmlScriptHistoryRecord.UserIMessageList.Count<1)
				{
					this.Delete.Enabled=false;
					this.Copy.Enabled=false;
				}
				else
				{
					this.Delete.Enabled=true;
					this.Copy.Enabled=true;
				}
			}
			else
			{
				this.Delete.Enabled=false;
				this.Copy.Enabled=false;
			}
			
			try
			{
				this.webBrowserHistoryRecord.ContextMenuStrip=(System.Windows.Forms.ContextMenuStrip)this.DisplayMenu;
			}
			catch(Exception exp)
			{
				Console.WriteLine("HistoryRecordDocument_ContextMenuShowing:"+exp.Message);
			}
		}

		/// <summary>
		/// Same rule for the search menu. All three items are enabled only when the search script's
		/// list has one or more entries.
		/// </summary>
		private void SearchResultDocument_ContextMenuShowing(object sender,HtmlElementEventArgs e)
		{
			if(this.MeIHtmlScriptSearchRecord.UserIMessageList!=null)
			{
				if(this.MeIHtmlScriptSearchRecord.UserIMessageList.Count<1)
				{
					this.Search.Enabled=false;
					this.CopyRecord.Enabled=false;
					this.DeleteRecord.Enabled=false;
				}
				else
				{
					this.Search.Enabled=true;
					this.CopyRecord.Enabled=true;
					this.DeleteRecord.Enabled=true;
				}
			}
			else
			{
				this.Search.Enabled=false;
				this.CopyRecord.Enabled=false;
				this.DeleteRecord.Enabled=false;
			}
			
			try
			{
				this.webBrowserSearchResult.ContextMenuStrip=(System.Windows.Forms.ContextMenuStrip)this.SearchMenu;
			}
			catch(Exception exp)
			{
				Console.WriteLine("SearchResultDocument_ContextMenuShowing:"+exp.Message);
			}
		}

		/// <summary>
		/// Sets the OwnerObject of both context menus to the same tag string.
		/// </summary>
		private void SetMenuStyle()
		{
			this.DisplayMenu.OwnerObject="History";
			this.SearchMenu.OwnerObject="History";
		}

		/// <summary>
		/// Binds the script object for page script and suppresses script error dialogs. It turns
		/// off the built-in context menu so the control's own menus are used, and disables browser
		/// shortcuts, which ShortCutsEnabled re-enables key by key. Navigation stays allowed and
		/// drag-and-drop is blocked.
		/// </summary>
		private void InitSetWebBrowser(System.Windows.Forms.WebBrowser objWebBrowser,IHtmlScript objIHtmlScript)
		{
			try
			{
				objWebBrowser.ObjectForScripting=objIHtmlScript;
				objWebBrowser.ScriptErrorsSuppressed=true;
				objWebBrowser.IsWebBrowserContextMenuEnabled=false;
				objWebBrowser.WebBrowserShortcutsEnabled=false;
				objWebBrowser.AllowNavigation=true;
				objWebBrowser.AllowWebBrowserDrop=false;
			}
			catch(Exception exp)
			{
				Console.WriteLine("InitSetWebBrowser:"+exp.Message);
			}
		}

		/// <summary>
		/// Returns true even when the browser is disposed and nothing was written. It returns false
		/// only when an exception occurs, for example from GetHtmlDocument. Assigning DocumentText
		/// starts a new load that ends in DocumentCompleted.
		/// </summary>
		private bool AddHtmlMessage(System.Windows.Forms.WebBrowser objWebBrowser,IHtmlComm objHtmlComm)
		{
			try
			{
				if(!objWebBrowser.IsDisposed)
				{
					objWebBrowser.DocumentText=objHtmlComm.GetHtmlDocument();
				}
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// 更新新新新窗口的历史记录弹出
		/// </summary>
		public event System.ComponentModel.CancelEventHandler WebBrowserHistoryRecordNewWindow;
		/// <summary>
		/// New windows are allowed by default, and a listener of WebBrowserHistoryRecordNewWindow
		/// can still cancel one by setting e.Cancel.
		/// </summary>
		private void webBrowserHistoryRecord_NewWindow(object sender,System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel=false;	
			if(WebBrowserHistoryRecordNewWindow!=null)
			{
				WebBrowserHistoryRecordNewWindow(sender,e);
			}
		}

		/// <summary>
		/// 更新新新新窗口的搜索记录弹出
		/// </summary>
		public event System.ComponentModel.CancelEventHandler WebBrowserSearchResultNewWindow;
		/// <summary>
		/// Same default as the history browser: the popup proceeds unless a listener of
		/// WebBrowserSearchResultNewWindow cancels it.
		/// </summary>
		private void webBrowserSearchResult_NewWindow(object sender,System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel=false;	
			if(WebBrowserSearchResultNewWindow!=null)
			{
				WebBrowserSearchResultNewWindow(sender,e);
			}
		}

		/// <summary>
		/// SelectCopy in DisplayMultSelectMenu is wired to this handler as well, so both copy the
		/// current history record.
		/// </summary>
		private void Copy_Click(object sender, System.EventArgs e)
		{
			this.objIHtmlCommHistoryRecord.DoCopy(this.webBrowserHistoryRecord);
		}

		/// <summary>
		/// The record is deleted only when the dialog returns OK; Cancel or closing the dialog
		/// leaves it untouched.
		/// </summary>
		private void Delete_Click(object sender, System.EventArgs e)
		{
			ZenmevioMessageBox frm = new ZenmevioMessageBox(this, CstrDelete, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
			frm.Text=CstrMessageTitle;
			if (DialogResult.OK == ControlHelper.ShowDialogCenterOnParent(frm,this))
			{
				this.objIHtmlCommHistoryRecord.DoDelete(this.webBrowserHistoryRecord);
			}
		}

		/// <summary>
		/// Hands the search browser to the search comm to show the messages around the chosen
		/// result.
		/// </summary>
		private void Search_Click(object sender, System.EventArgs e)
		{			
			this.objIHtmlCommSearchRecord.DoSearch(this.webBrowserSearchResult);
		}

		private void CopyRecord_Click(object sender, System.EventArgs e)
		{
			this.objIHtmlCommSearchRecord.DoCopy(this.webBrowserSearchResult);
		}

		/// <summary>
		/// Same confirmation flow as Delete_Click, applied to the search comm and browser.
		/// </summary>
		private void DeleteRecord_Click(object sender, System.EventArgs e)
		{
			ZenmevioMessageBox frm = new ZenmevioMessageBox(this, CstrDelete, MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);
			frm.Text=CstrMessageTitle;
			if (DialogResult.OK == ControlHelper.ShowDialogCenterOnParent(frm,this))
			{
				this.objIHtmlCommSearchRecord.DoDelete(this.webBrowserSearchResult);
			}
		}

		private void webBrowserHistoryRecord_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			ShortCutsEnabled(this.webBrowserHistoryRecord,e);
		}

		private void webBrowserSearchResult_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			ShortCutsEnabled(this.webBrowserSearchResult,e);
		}

		/// <summary>
		/// Browser shortcuts are switched on only when Control is held with C or A, so copy and
		/// select-all work. Any other key, with or without Control, switches them off again, so for
		/// example Ctrl+V or F5 is not passed to the browser.
		/// </summary>
		private void ShortCutsEnabled(WebBrowser objWebBrowser, PreviewKeyDownEventArgs e)
		{									
			try
			{
				if(e.Control)
				{
					if(e.KeyCode==Keys.C || e.KeyCode==Keys.A)
					{
						objWebBrowser.WebBrowserShortcutsEnabled=true;
					}
					else
					{
						objWebBrowser.WebBrowserShortcutsEnabled=false;
					}
				}
				else
				{
					objWebBrowser.WebBrowserShortcutsEnabled=false;
				}
			}	
			catch(Exception exp)
			{
				Console.WriteLine("ShortCutsEnabled:"+exp.Message);
			}
		}

		/// <summary>
		/// 点击联系人/消息Reset界面
		/// </summary>		
		public void WebBrowserTabChanged()
		{
			// Reloads the active tab's browser from its comm. When clearing is requested on the
			// history tab, the search page, its message list and the count are reset first. The
			// new load flows back through DocumentCompleted.
			try
			{
				if(this.blnShowOrHideWebBrowserTab)
				{
					if(this.BlnTagClear)
					{
						this.webBrowserSearchResult.DocumentText="";
						this.MeIHtmlScriptSearchRecord.UserIMessageList.Clear();
						this.MessageCount=0;
					}
					this.AddHtmlMessage(this.webBrowserHistoryRecord,this.objIHtmlCommHistoryRecord);
				}
				else
				{
					this.AddHtmlMessage(this.webBrowserSearchResult,this.objIHtmlCommSearchRecord);
				}
			}	
			catch(Exception exp)
			{
				Console.WriteLine("WebBrowserTabChanged:"+exp.Message);
			}				
		}

		/// <summary>
		/// 显示搜索TAB页
		/// </summary>
		public void ShowSearchResultPageTab()
		{
			// Adds the search tab only when it is not already attached, so repeated calls create
			// no duplicate tab.
			if(this.tabPageSearchResult.Parent!=this.tabControlHistory)
			{
				this.tabPageSearchResult.Parent=this.tabControlHistory;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are disposed only on the disposing path. The base control is
			// then disposed, and Ondispose runs last on both paths.
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );

			Ondispose();
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tabControlHistory = new System.Windows.Forms.TabControl();
			this.tabPageHistoryRecord = new System.Windows.Forms.TabPage();
			this.webBrowserHistoryRecord = new System.Windows.Forms.WebBrowser();
			this.DisplayMenu = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components,true);
			this.Copy = new System.Windows.Forms.ToolStripMenuItem();
			this.Delete = new System.Windows.Forms.ToolStripMenuItem();
			this.tabPageSearchResult = new System.Windows.Forms.TabPage();
			this.webBrowserSearchResult = new System.Windows.Forms.WebBrowser();
			this.SearchMenu = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components,true);
			this.Search = new System.Windows.Forms.ToolStripMenuItem();
			this.CopyRecord = new System.Windows.Forms.ToolStripMenuItem();
			this.DeleteRecord = new System.Windows.Forms.ToolStripMenuItem();
			this.pnlDisplayRocordCount = new System.Windows.Forms.Panel();
			this.labLast = new System.Windows.Forms.Label();
			this.labFirst = new System.Windows.Forms.Label();
			this.labRecordCount = new System.Windows.Forms.Label();
			this.DisplayMultSelectMenu = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components);
			this.SelectCopy = new System.Windows.Forms.ToolStripMenuItem();
			this.tabControlHistory.SuspendLayout();
			this.tabPageHistoryRecord.SuspendLayout();
			this.DisplayMenu.SuspendLayout();
			this.tabPageSearchResult.SuspendLayout();
			this.SearchMenu.SuspendLayout();
			this.pnlDisplayRocordCount.SuspendLayout();
			this.DisplayMultSelectMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabControlHistory
			// 
			this.tabControlHistory.Controls.Add(this.tabPageHistoryRecord);
			this.tabControlHistory.Controls.Add(this.tabPageSearchResult);
			this.tabControlHistory.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControlHistory.Location = new System.Drawing.Point(0, 0);
			this.tabControlHistory.Margin = new System.Windows.Forms.Padding(0);
			this.tabControlHistory.Name = "tabControlHistory";
			this.tabControlHistory.Padding = new System.Drawing.Point(0, 0);
			this.tabControlHistory.SelectedIndex = 0;
			this.tabControlHistory.Size = new System.Drawing.Size(729, 566);
			this.tabControlHistory.TabIndex = 3;
			this.tabControlHistory.SelectedIndexChanged += new System.EventHandler(this.tabControlHistory_SelectedIndexChanged);
			// 
			// tabPageHistoryRecord
			// 
			this.tabPageHistoryRecord.BackColor = System.Drawing.Color.White;
			this.tabPageHistoryRecord.Controls.Add(this.webBrowserHistoryRecord);
			this.tabPageHistoryRecord.Location = new System.Drawing.Point(4, 21);
			this.tabPageHistoryRecord.Margin = new System.Windows.Forms.Padding(0);
			this.tabPageHistoryRecord.Name = "tabPageHistoryRecord";
			this.tabPageHistoryRecord.Size = new System.Drawing.Size(721, 541);
			this.tabPageHistoryRecord.TabIndex = 0;
			this.tabPageHistoryRecord.Text = "聊天记录";
			this.tabPageHistoryRecord.UseVisualStyleBackColor = true;
			// 
			// webBrowserHistoryRecord
			// 
			this.webBrowserHistoryRecord.ContextMenuStrip = this.DisplayMenu;
			this.webBrowserHistoryRecord.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowserHistoryRecord.Location = new System.Drawing.Point(0, 0);
			this.webBrowserHistoryRecord.Margin = new System.Windows.Forms.Padding(1);
			this.webBrowserHistoryRecord.Name = "webBrowserHistoryRecord";
			this.webBrowserHistoryRecord.Size = new System.Drawing.Size(721, 541);
			this.webBrowserHistoryRecord.TabIndex = 0;
			this.webBrowserHistoryRecord.NewWindow += new System.ComponentModel.CancelEventHandler(this.webBrowserHistoryRecord_NewWindow);
			this.webBrowserHistoryRecord.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.webBrowserHistoryRecord_PreviewKeyDown);
			this.webBrowserHistoryRecord.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowserHistoryRecord_DocumentCompleted);
			// 
			// DisplayMenu
			// 
			this.DisplayMenu.BackColor = System.Drawing.Color.White;
			this.DisplayMenu.drop_to_down = true;
			this.DisplayMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Copy,
            this.Delete});
			this.DisplayMenu.Name = "cmTree";
			this.DisplayMenu.OwnerObject = null;
			this.DisplayMenu.Size = new System.Drawing.Size(143, 48);
			this.DisplayMenu.UseMnemonic = true;
			// 
			// Copy
			// 
			this.Copy.Name = "Copy";
			this.Copy.Size = new System.Drawing.Size(142, 22);
			this.Copy.Text = "复制该条记录";
			this.Copy.Click += new System.EventHandler(this.Copy_Click);
			// 
			// Delete
			// 
			this.Delete.Name = "Delete";
			this.Delete.Size = new System.Drawing.Size(142, 22);
			this.Delete.Text = "删除该条记录";
			this.Delete.Click += new System.EventHandler(this.Delete_Click);
			// 
			// tabPageSearchResult
			// 
			this.tabPageSearchResult.BackColor = System.Drawing.Color.White;
			this.tabPageSearchResult.Controls.Add(this.webBrowserSearchResult);
			this.tabPageSearchResult.Controls.Add(this.pnlDisplayRocordCount);
			this.tabPageSearchResult.Location = new System.Drawing.Point(4, 21);
			this.tabPageSearchResult.Margin = new System.Windows.Forms.Padding(0);
			this.tabPageSearchResult.Name = "tabPageSearchResult";
			this.tabPageSearchResult.Size = new System.Drawing.Size(721, 541);
			this.tabPageSearchResult.TabIndex = 1;
			this.tabPageSearchResult.Text = "搜索结果";
			this.tabPageSearchResult.UseVisualStyleBackColor = true;
			// 
			// webBrowserSearchResult
			// 
			this.webBrowserSearchResult.ContextMenuStrip = this.SearchMenu;
			this.webBrowserSearchResult.Dock = System.Windows.Forms.DockStyle.Fill;
			this.webBrowserSearchResult.Location = new System.Drawing.Point(0, 22);
			this.webBrowserSearchResult.Margin = new System.Windows.Forms.Padding(1);
			this.webBrowserSearchResult.MinimumSize = new System.Drawing.Size(20, 20);
			this.webBrowserSearchResult.Name = "webBrowserSearchResult";
			this.webBrowserSearchResult.Size = new System.Drawing.Size(721, 519);
			this.webBrowserSearchResult.TabIndex = 2;
			this.webBrowserSearchResult.NewWindow += new System.ComponentModel.CancelEventHandler(this.webBrowserSearchResult_NewWindow);
			this.webBrowserSearchResult.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.webBrowserSearchResult_PreviewKeyDown);
			this.webBrowserSearchResult.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowserSearchResult_DocumentCompleted);
			// 
			// SearchMenu
			// 
			this.SearchMenu.BackColor = System.Drawing.Color.White;
			this.SearchMenu.drop_to_down = true;
			this.SearchMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.Search,
            this.CopyRecord,
            this.DeleteRecord});
			this.SearchMenu.Name = "cmTree";
			this.SearchMenu.OwnerObject = null;
			this.SearchMenu.Size = new System.Drawing.Size(143, 70);
			this.SearchMenu.UseMnemonic = true;
			// 
			// Search
			// 
			this.Search.Name = "Search";
			this.Search.Size = new System.Drawing.Size(142, 22);
			this.Search.Text = "查看前后消息";
			this.Search.Click += new System.EventHandler(this.Search_Click);
			// 
			// CopyRecord
			// 
			this.CopyRecord.Name = "CopyRecord";
			this.CopyRecord.Size = new System.Drawing.Size(142, 22);
			this.CopyRecord.Text = "复制该条记录";
			this.CopyRecord.Click += new System.EventHandler(this.CopyRecord_Click);
			// 
			// DeleteRecord
			// 
			this.DeleteRecord.Name = "DeleteRecord";
			this.DeleteRecord.Size = new System.Drawing.Size(142, 22);
			this.DeleteRecord.Text = "删除该条记录";
			this.DeleteRecord.Click += new System.EventHandler(this.DeleteRecord_Click);
			// 
			// pnlDisplayRocordCount
			// 
			this.pnlDisplayRocordCount.Controls.Add(this.labLast);
			this.pnlDisplayRocordCount.Controls.Add(this.labFirst);
			this.pnlDisplayRocordCount.Controls.Add(this.labRecordCount);
			this.pnlDisplayRocordCount.Dock = System.Windows.Forms.DockStyle.Top;
			this.pnlDisplayRocordCount.Location = new System.Drawing.Point(0, 0);
			this.pnlDisplayRocordCount.Margin = new System.Windows.Forms.Padding(0);
			this.pnlDisplayRocordCount.Name = "pnlDisplayRocordCount";
			this.pnlDisplayRocordCount.Size = new System.Drawing.Size(721, 22);
			this.pnlDisplayRocordCount.TabIndex = 1;
			// 
			// labLast
			// 
			this.labLast.AutoSize = true;
			this.labLast.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labLast.ForeColor = System.Drawing.SystemColors.GradientActiveCaption;
			this.labLast.Location = new System.Drawing.Point(73, 5);
			this.labLast.Name = "labLast";
			this.labLast.Size = new System.Drawing.Size(47, 12);
			this.labLast.TabIndex = 0;
			this.labLast.Text = "条结果:";
			// 
			// labFirst
			// 
			this.labFirst.AutoSize = true;
			this.labFirst.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labFirst.ForeColor = System.Drawing.SystemColors.GradientActiveCaption;
			this.labFirst.Location = new System.Drawing.Point(12, 5);
			this.labFirst.Name = "labFirst";
			this.labFirst.Size = new System.Drawing.Size(41, 12);
			this.labFirst.TabIndex = 0;
			this.labFirst.Text = "搜索到";
			// 
			// labRecordCount
			// 
			this.labRecordCount.AutoSize = true;
			this.labRecordCount.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labRecordCount.ForeColor = System.Drawing.SystemColors.GradientActiveCaption;
			this.labRecordCount.Location = new System.Drawing.Point(54, 5);
			this.labRecordCount.Name = "labRecordCount";
			this.labRecordCount.Size = new System.Drawing.Size(0, 12);
			this.labRecordCount.TabIndex = 0;
			// 
			// DisplayMultSelectMenu
			// 
			this.DisplayMultSelectMenu.BackColor = System.Drawing.Color.White;
			this.DisplayMultSelectMenu.drop_to_down = true;
			this.DisplayMultSelectMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SelectCopy});
			this.DisplayMultSelectMenu.Name = "cmTree";
			this.DisplayMultSelectMenu.OwnerObject = null;
			this.DisplayMultSelectMenu.Size = new System.Drawing.Size(95, 26);
			this.DisplayMultSelectMenu.UseMnemonic = true;
			// 
			// SelectCopy
			// 
			this.SelectCopy.BackColor = System.Drawing.Color.White;
			this.SelectCopy.Name = "SelectCopy";
			this.SelectCopy.Size = new System.Drawing.Size(94, 22);
			this.SelectCopy.Text = "复制";
			this.SelectCopy.Click += new System.EventHandler(this.Copy_Click);
			// 
			// UserWebBrowserControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.tabControlHistory);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "UserWebBrowserControl";
			this.Size = new System.Drawing.Size(729, 566);
			this.Load += new System.EventHandler(this.UserWebBrowserControl_Load);
			this.tabControlHistory.ResumeLayout(false);
			this.tabPageHistoryRecord.ResumeLayout(false);
			this.DisplayMenu.ResumeLayout(false);
			this.tabPageSearchResult.ResumeLayout(false);
			this.SearchMenu.ResumeLayout(false);
			this.pnlDisplayRocordCount.ResumeLayout(false);
			this.pnlDisplayRocordCount.PerformLayout();
			this.DisplayMultSelectMenu.ResumeLayout(false);
			this.ResumeLayout(false);

        }
        #endregion

    }
}
