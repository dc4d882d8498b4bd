using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using WelreTia;
using WelreTia.History;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Resource;
using System.Collections;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    /// <summary>
    /// Form on the XIMChatHistory base that owns two HtmlComm/HtmlScriptImp pairs, one for history
    /// and one for search results. It keeps paging state in fields whose property setters copy the
    /// value into whichever pager control is active.
    /// </summary>
    public class HistoryManageForm : XIMChatHistory
    {
        /// <summary>
        /// Balloon texts for the page box: this one is shown when the typed page parses to zero or
        /// less, the next takes MaxPage as {0} for out-of-range jumps, the third is for non-digit
        /// keys, and the last becomes the window title in InitLoad.
        /// </summary>
        private const string CstrInputError = "只能输入大于0的整数！";
        private const string CstrInputErrorBetweenZeroAndMax = "页码数字必须在 1 到 {0} 之间！";
        private const string CstrInputErrorOnlyNumber = "只能输入数字！";
        private const string CstrFormTitle = "消息管理器";

        private IFrameworkWindow mIFrameworkWindow;
        /// <summary>
        /// History store of the current user: every load and search goes through it, and its
        /// MessagesPerPage sets both pagers and the MaxPage formula.
        /// </summary>
        private IHistoryManager mIHistoryManager;
        //历史记录
        private IHtmlComm objIHtmlCommHistoryRecord;
        /// <summary>
        /// Script object for the history tab; HistoryMessageList hands it the page to render and
        /// SetState toggles its IsDisplay.
        /// </summary>
        private IHtmlScript objIHtmlScriptHistoryRecord;
        //搜索记录
        private IHtmlComm objIHtmlCommSearchRecord;
        /// <summary>
        /// Script object for the search tab; its CurrrentMessageID and IsGoto are copied to the
        /// history script when a search hit is opened.
        /// </summary>
        private IHtmlScript objIHtmlScriptSearchRecord;
        //
        private IList<MessageView> mMessageList;

        /// <summary>
        /// Holds at most one instance of each wizard; a disposed instance is replaced through the
        /// wizard's Instance factory on its next use.
        /// </summary>
        private ImportWizard mImportWizard;
        private ExportWizard mExportWizard;

        /// <summary>
        /// Tree node that SetState last saw selected; when the tree's selection differs from it,
        /// SetState sets BlnTagClear so the view is treated as a fresh selection.
        /// </summary>
        private TreeNode tnNewSelect;
        /// <summary>
        /// Builds the player tree off the UI thread through InitializePlayerList, holds the icons
        /// for its nodes, and finds a player's node through SelectPlayer, which exposes the hit as
        /// TnSelectNode.
        /// </summary>
        private PlayerTreeNode mPlayerTreeNode;

        /// <summary>
        /// Keyword of the search being shown, empty in history mode. Set it through StrSearchString
        /// so that UtilHelper.KeyWord gets the same value.
        /// </summary>
        private String strSearchString = String.Empty;
        /// <summary>
        /// InternalId of the player the form was opened for, or of a player later found by
        /// ShowMessage(string). The selection handler compares against it, and an id that matches
        /// no tree node resets it to empty.
        /// </summary>
        private String strPlayerInternalId = String.Empty;

        /// <summary>
        /// 是否正在搜索
        /// </summary>
        private Boolean blnSearching;

        /// <summary>
        /// 总页数
        /// </summary>
        private int intMaxPage;
        /// <summary>
        /// 总页数
        /// </summary>
        private int MaxPage
        {
            get { return intMaxPage; }
            set { intMaxPage = value; }
        }

        /// <summary>
        /// 当前所在页数
        /// </summary>
        private int intCurrentPage;
        /// <summary>
        /// 当前所在页数
        /// </summary>
        private int CurrentPage
        {
            get { return intCurrentPage; }
            set
            {
                // Values below 1, including the 0 set for an empty view, are stored as 1, so
                // CurrentPage never goes under the first page.
                if (value < 1)
                {
                    intCurrentPage = 1;
                }
                else
                {
                    intCurrentPage = value;
                }

                //只有当前页签为历史记录时，才响应消息（只有搜索结果 true）
                if (userWebBrowserControl.BlnShowOrHideWebBrowserTab)
                {
                    // Only the pager of the active tab gets the value; the hidden pager keeps its
                    // last page.
                    userNavigatePageDisPlayControl.CurrentPage = intCurrentPage;
                }
                else
                {
                    userNavigatePageSearchControl.CurrentPage = intCurrentPage;
                }
            }
        }

        /// <summary>
        /// 消息数目
        /// </summary>
        private int intMsgCount;
        /// <summary>
        /// 消息数目
        /// </summary>
        private int MessageCount
        {
            get { return intMsgCount; }
            set
            {
                intMsgCount = value;
                // The count goes to the active tab's pager, the same way CurrentPage does.
                if (userWebBrowserControl.BlnShowOrHideWebBrowserTab)
                {
                    userNavigatePageDisPlayControl.MessageCount = intMsgCount;
                }
                else
                {
                    userNavigatePageSearchControl.MessageCount = intMsgCount;
                }

                // Pages needed for the count, never fewer than one. With 20 per page: 0 or 1
                // messages give 1, 20 give (19/20)+1 = 1, 21 give 2, and 45 give (44/20)+1 = 3.
                MaxPage = ((intMsgCount - 1 > 0 ? intMsgCount - 1 : 0) / mIHistoryManager.MessagesPerPage) + 1;
                userWebBrowserControl.MessageCount = intMsgCount;
                // Clamps after MaxPage is recomputed, so a smaller count, for example after a
                // delete, pulls a page that no longer exists back to the last one.
                if (CurrentPage > MaxPage)
                {
                    CurrentPage = MaxPage;
                }
                if (CurrentPage < 1)
                {
                    CurrentPage = 1;
                }
            }
        }

        /// <summary>
        /// 定义一个标志，判断个人树节点是否已经加载，如果已经加载，
        /// 就不用再加载了，如果没有就加载
        /// </summary>
        private Boolean blnTagTreeLoad;
        private Boolean blnLock;

        /// <summary>
        /// Read through the account manager on each access rather than stored.
        /// </summary>
        private User CurrentUser
        {
            get { return this.mIFrameworkWindow.AccountManager.CurrentUser; }
        }

        /// <summary>
        /// Page of messages being shown. The setter also hands it to the HTML script of the active
        /// tab, so set it only after BlnShowOrHideWebBrowserTab has chosen the tab.
        /// </summary>
        private IList<MessageView> HistoryMessageList
        {
            get { return mMessageList; }
            set
            {
                mMessageList = value;
                //历史记录
                if (userWebBrowserControl.BlnShowOrHideWebBrowserTab)
                {
                    // The script takes a List, so any other IList implementation reaches it as
                    // null.
                    objIHtmlScriptHistoryRecord.UserIMessageList = mMessageList as List<MessageView>;
                }
                else
                {
                    objIHtmlScriptSearchRecord.UserIMessageList = mMessageList as List<MessageView>;
                }
            }
        }

        /// <summary>
        /// Keyword of the current search result. Setting it also writes the static
        /// UtilHelper.KeyWord, which SearchContext compares with the search box.
        /// </summary>
        public String StrSearchString
        {
            get { return strSearchString; }
            set
            {
                strSearchString = value;
                UtilHelper.KeyWord = strSearchString;
            }
        }

        /// <summary>
        /// Creates the form for the given player id; blnTag decides whether the contact tree panel
        /// starts shown. Loading data waits for the Load event.
        /// </summary>
        public HistoryManageForm(IFrameworkWindow framework, string playerInternalId, bool blnTag)
        {
            // The designer controls must exist before any line below touches them.
            InitializeComponent();
            mIFrameworkWindow = framework;
            // The history manager is fetched once here and kept for the life of the form.
            mIHistoryManager = framework.AccountManager.CurrentUser.HistoryManager;
            strPlayerInternalId = playerInternalId;
            // Assigned before InitNavigateTree, which copies it into the tree control.
            blnTagShowOrHide = blnTag;
            //样式
            this.HemlineStyle = HemlineStyle.Blue;
            pnlMain.Dock = DockStyle.Fill;

            // Created before InitNavigateTree, which asks it for the starting nodes.
            mPlayerTreeNode = new PlayerTreeNode(mIFrameworkWindow, imageList);

            // The HTML objects must exist before InitWebBrowser hands them to the browser control,
            // and they need CurrentUser for their InternalID.
            InitHtmlObject();
            InitToolBar();
            InitNavigatePageDisPlay();
            InitNavigatePageSearch();
            InitNavigateTree();
            InitSearchContext();
            InitWebBrowser();
        }

        /// <summary>
        /// 初始化加载
        /// </summary>
        private void InitLoad()
        {
            // Runs from the Load handler. It sizes and titles the window, links the HTML objects,
            // subscribes to contact and history events, then starts the tree load in the
            // background.
            this.SuspendLayout();
            //防止闪现
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.Size = new System.Drawing.Size(894, 600);
            UtilHelper.UpOrDownPage = false;

            this.Text = CstrFormTitle;

            // Gives both HtmlComm objects the history manager and pairs each script with its comm
            // before any page is shown.
            InitializeContext(mIFrameworkWindow);

            CurrentUser.ContactList.ContactTypeChanged += new EventHandler<ContactTypeChangedEventArgs>(ContactList_ContactTypeChanged);
            mIFrameworkWindow.MessageHistoryManager.HistoryDeleted += new EventHandler(MessageHistoryManager_HistoryDeleted);

            // Called with nulls to apply the SaveMyInfo setting once now; the same handlers run
            // again whenever the toolbar reports an enabled change.
            userToolBarControl_ExportEnabledChanged(null, null);
            userToolBarControl_ImportEnabledChanged(null, null);

            //开启线程
            mPlayerTreeNode.LoadFinish += new LoadTreeFinish(root_eventLoadFinish);
            // LoadFinish is subscribed on the line above first, so a fast worker cannot finish
            // before the form is listening. The worker's result arrives in root_eventLoadFinish.
            ThreadPool.QueueUserWorkItem(mPlayerTreeNode.InitializePlayerList);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// 个人列表加载结束
        /// </summary>
        /// <param name="obj"></param>
        private void root_eventLoadFinish(Object obj)
        {
            // Raised on the worker thread. If the form is disposed or has no window handle yet,
            // there is nothing to invoke onto, so the result is dropped.
            if (this.IsDisposed || !IsHandleCreated)
            {
                return;
            }
            // Invoke runs LoadTree on the UI thread and blocks the worker until it returns, since
            // the tree nodes and the image list belong to the UI thread.
            this.Invoke(new LoadTreeFinish(LoadTree), new object[] { obj });
        }

        /// <summary>
        /// 加载树节点
        /// </summary>
        /// <param name="obj"></param>
        private void LoadTree(Object obj)
        {
            // Icons are copied in by key before the nodes are added, so nodes that refer to those
            // keys find their images.
            foreach (string key in mPlayerTreeNode.MeImageList.Keys)
            {
                imageList.Images.Add(key, mPlayerTreeNode.MeImageList[key]);
            }
            // The worker's result is expected to be a name-to-node dictionary; any other object
            // becomes null here.
            Dictionary<String, TreeNode> dictionary = obj as Dictionary<String, TreeNode>;
            userNavigateTreeControl.AddTreeNode(dictionary);

            // blnTagTreeLoad is shared with the Load handler, so only one of the two makes the
            // initial selection and sets the caption.
            if (!blnTagTreeLoad)
            {
                //树加载完毕后，选中树节点，展示消息记录
                this.ShowMessage(strPlayerInternalId);
                blnTagTreeLoad = true;
            }

            // Selects again, in the freshly loaded tree, the player the form was opened for. If no
            // node matches, the tree is shown with no selection and an empty caption.
            Player sfPlayer = CreateCurrentPlayer(strPlayerInternalId);
            if (sfPlayer != null)
            {
                if (mPlayerTreeNode.SelectPlayer(sfPlayer, userNavigateTreeControl.TnCollection))
                {
                    userNavigateTreeControl.TnSelectNode = mPlayerTreeNode.TnSelectNode;
                }
                else
                {
                    userNavigateTreeControl.BlnShowOrHideNavigateTree = true;
                    userWebBrowserControl.WebName = "";
                    userNavigateTreeControl.TnSelectNode = null;
                    userNavigateTreeControl.TnNewSelectNode = null;
                }
            }
            // Sets the baseline SetState compares against, so the first later change of selection
            // counts as new.
            tnNewSelect = userNavigateTreeControl.TnSelectNode;
            // The window is shown only once the tree is in place.
            this.Show();
        }

        /// <summary>
        /// 初始化工具栏
        /// </summary>
        private void InitToolBar()
        {
            // Routes each toolbar button to its handler; OnDisposeEvent removes the same handlers.
            userToolBarControl.ImportCLick += new EventHandler(userToolBarControl_ImportCLick);
            userToolBarControl.ExportCLick += new EventHandler(userToolBarControl_ExportCLick);
            userToolBarControl.DeleteCLick += new EventHandler(userToolBarControl_DeleteCLick);
            userToolBarControl.RefreshCLick += new EventHandler(userToolBarControl_RefreshCLick);
            userToolBarControl.ExportEnabledChanged += new EventHandler(userToolBarControl_ExportEnabledChanged);
            userToolBarControl.ImportEnabledChanged += new EventHandler(userToolBarControl_ImportEnabledChanged);
        }

        /// <summary>
        /// 导入可用性改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userToolBarControl_ImportEnabledChanged(object sender, EventArgs e)
        {
            // With the SaveMyInfo setting off, import stays disabled whatever the toolbar tried to
            // enable; with it on, this handler leaves the state alone.
            if (!mIFrameworkWindow.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo)
            {
                userToolBarControl.ImportEnable = false;
            }
        }

        /// <summary>
        /// 导出可用性改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userToolBarControl_ExportEnabledChanged(object sender, EventArgs e)
        {
            // The same rule as for import, applied to the export button.
            if (!mIFrameworkWindow.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo)
            {
                userToolBarControl.ExportEnable = false;
            }
        }

        /// <summary>
        /// 刷新消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userToolBarControl_RefreshCLick(object sender, EventArgs e)
        {
            // Null sender and args mark a refresh raised by code (the tree menu or either HTML
            // view), which reloads the page being viewed at index MaxPage - CurrentPage. For
            // example, MaxPage 3 and page 2 give index 1, which shows page 2 again. A real button
            // click takes the else branch and jumps to index 0, the newest page.
            if ((sender == null) && (e == null))
            {
                //不为默认状态
                if (!userWebBrowserControl.BlnShowOrHideWebBrowserTab)
                {
                    //自动刷新
                    SearchContext(MaxPage - CurrentPage);
                }
                else
                {
                    //手动刷新
                    this.SetState();
                    // SetState runs before loading, so blnSearching is false and ShowMessage loads
                    // history instead of searching.
                    ShowMessage(userNavigateTreeControl.TnSelectNode, MaxPage - CurrentPage);
                }
            }
            else
            {
                //不为默认状态
                if (!userWebBrowserControl.BlnShowOrHideWebBrowserTab)
                {
                    //自动刷新
                    SearchContext(0);
                }
                else
                {
                    //手动刷新
                    this.SetState();

                    ShowMessage(userNavigateTreeControl.TnSelectNode, 0);
                }
            }
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userToolBarControl_DeleteCLick(object sender, EventArgs e)
        {
            // Deletes for whatever node the tree has selected; DeleteHistory opens no dialog for a
            // null node.
            TreeNode selectNode = userNavigateTreeControl.TnSelectNode;
            DeleteHistory(selectNode);
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userToolBarControl_ExportCLick(object sender, EventArgs e)
        {
            // If an import wizard is still open, the export button shows that wizard again
            // instead, so the two wizards are not open side by side.
            if (mImportWizard != null && !mImportWizard.IsDisposed)
            {
                mImportWizard.ShowWizard(this);
            }
            else
            {
                if (mExportWizard == null || mExportWizard.IsDisposed)
                {
                    mExportWizard = ExportWizard.Instance(mIFrameworkWindow);
                }

                TreeNode selectNode = userNavigateTreeControl.TnSelectNode;
                if (selectNode != null)
                {
                    if (selectNode.Tag is Player)
                    {
                        // The selected node's player or message type is added to the export
                        // parameters without clearing earlier entries; ExportHistory is the path
                        // that clears them.
                        mExportWizard.exportParam.Players.Add(selectNode.Tag as Player);
                    }
                    else if (selectNode.Tag is MessageType)
                    {
                        mExportWizard.exportParam.MessageTypes.Add((MessageType)selectNode.Tag);
                    }
                }

                mExportWizard.ShowWizard(this);
            }
        }

        /// <summary>
        /// 导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userToolBarControl_ImportCLick(object sender, EventArgs e)
        {
            // The mirror of the export rule: an open export wizard is shown again instead of
            // starting an import.
            if (mExportWizard != null && !mExportWizard.IsDisposed)
            {
                mExportWizard.ShowWizard(this);
            }
            else
            {
                if (mImportWizard == null || mImportWizard.IsDisposed)
                {
                    mImportWizard = ImportWizard.Instance(mIFrameworkWindow);
                }

                mImportWizard.ShowWizard(this);
            }
        }

        /// <summary>
        /// 初始化【消息记录】上分页信息栏
        /// </summary>
        private void InitNavigatePageDisPlay()
        {
            // The page size comes from the history manager, so the pager's numbering matches the
            // pages LoadMessages returns.
            userNavigatePageDisPlayControl.PerPageMessageNumber = mIHistoryManager.MessagesPerPage;

            userNavigatePageDisPlayControl.FirstPageClick += new EventHandler(userNavigatePageControl_FirstPageClick);
            userNavigatePageDisPlayControl.UpPageClick += new EventHandler(userNavigatePageControl_UpPageClick);
            userNavigatePageDisPlayControl.DownPageClick += new EventHandler(userNavigatePageControl_DownPageClick);
            userNavigatePageDisPlayControl.LastPageClick += new EventHandler(userNavigatePageControl_LastPageClick);
            userNavigatePageDisPlayControl.BoxPageKeyDown += new KeyEventHandler(userNavigatePageControl_BoxPageKeyDown);
            userNavigatePageDisPlayControl.BoxPageKeyPress += new KeyPressEventHandler(userNavigatePageControl_BoxPageKeyPress);
            userNavigatePageDisPlayControl.BoxPageTextChanged += new EventHandler(userNavigatePageControl_BoxPageTextChanged);
        }

        /// <summary>
        /// 分页Box文本改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userNavigatePageControl_BoxPageTextChanged(object sender, EventArgs e)
        {
            // Both pagers share these handlers, so the tab flag decides which pager's text box to
            // check.
            if (userWebBrowserControl.BlnShowOrHideWebBrowserTab)
            {
                TextBoxChanged(userNavigatePageDisPlayControl);
            }
            else
            {
                TextBoxChanged(userNavigatePageSearchControl);
            }
        }

        private void TextBoxChanged(UserNavigatePageControl objUserNavigatePageControl)
        {
            // An empty or blank box is left alone, so the user can clear it while typing.
            if (String.IsNullOrEmpty(objUserNavigatePageControl.TboxPageTextValue.Trim()))
            {
                return;
            }
            Int32 intPage;
            // A failed parse leaves 0, so letters, "0", negatives and numbers too large for Int32
            // all end in the error below.
            Int32.TryParse(objUserNavigatePageControl.TboxPageTextValue, out intPage);
            if (intPage <= 0)
            {
                objUserNavigatePageControl.ShowInputErrorBallon(CstrInputError);
                // The box is cleared after the balloon so the bad value is not kept.
                objUserNavigatePageControl.TboxPageTextValue = "";
            }
        }

        /// <summary>
        /// 回车确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userNavigatePageControl_BoxPageKeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter triggers the jump; marking the key handled stops the system beep.
            if (e.KeyChar == '\r' || e.KeyChar == '\n')
            {
                //不发出“咚咚”的声音
                e.Handled = true;

                GotoUserPage();
            }
        }

        /// <summary>
        /// 跳转到某页
        /// </summary>
        private void GotoUserPage()
        {
            // Page jumps go through the pager of the active tab.
            if (userWebBrowserControl.BlnShowOrHideWebBrowserTab)
            {
                GotoUserpage(userNavigatePageDisPlayControl);
            }
            else
            {
                GotoUserpage(userNavigatePageSearchControl);
            }
        }

        private void GotoUserpage(UserNavigatePageControl objUserNavigatePageControl)
        {
            Int32 intPage = 0;
            // A failed parse leaves intPage at 0, which the range check below rejects.
            Int32.TryParse(objUserNavigatePageControl.TboxPageTextValue, out intPage);
            // Accepts 1 to MaxPage only; with MaxPage 3, typing 5 shows the balloon with 3 filled
            // in.
            if (intPage < 1 || intPage > MaxPage)
            {
                objUserNavigatePageControl.ShowInputErrorBallon(String.Format(CstrInputErrorBetweenZeroAndMax, MaxPage));
            }
            else
            {
                // Displayed pages convert to manager indices as MaxPage - page: with MaxPage 3,
                // page 1 is index 2 and page 3 is index 0. ShowMessage(TreeNode) still searches
                // while blnSearching is set, so this line also serves the search pager.
                ShowMessage(userNavigateTreeControl.TnSelectNode, MaxPage - intPage);
            }
        }

        /// <summary>
        /// 键盘按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userNavigatePageControl_BoxPageKeyDown(object sender, KeyEventArgs e)
        {
            // Any key pressed clears the up/down paging flag that the Down and First buttons set.
            UtilHelper.UpOrDownPage = false;
            // Modifier combinations, Enter, Left, Right and Backspace pass through, so editing and
            // the Enter jump keep working.
            if (e.Control || e.Shift ||
                e.KeyCode == Keys.Return || e.KeyCode == Keys.Left ||
                e.KeyCode == Keys.Right || e.KeyCode == Keys.Back)
            {
                return;
            }
            // For the top-row digit keys, the key value equals the digit's character code, so
            // Char.IsNumber accepts them here.
            char charValue = (char)e.KeyValue;
            if (!Char.IsNumber(charValue))
            {
                // Numpad digits have key values that are not digit characters, so the NumPad0 to
                // NumPad9 range is let through separately; every other key is blocked.
                if (e.KeyCode > Keys.NumPad9 || e.KeyCode < Keys.NumPad0)
                {
                    //从而停止窗体或控件上的其他进一步的键盘消息处理（无论窗口的 KeyPress 是否已处理了各个键）
                    e.Handled = true;
                    // SuppressKeyPress also stops the KeyPress event, so the character never
                    // reaches the box.
                    e.SuppressKeyPress = true;

                    if (userWebBrowserControl.BlnShowOrHideWebBrowserTab)
                    {
                        userNavigatePageDisPlayControl.ShowInputErrorBallon(CstrInputErrorOnlyNumber);
                    }
                    else
                    {
                        userNavigatePageSearchControl.ShowInputErrorBallon(CstrInputErrorOnlyNumber);
                    }
                }
            }
        }

        /// <summary>
        /// 最后一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userNavigatePageControl_LastPageClick(object sender, EventArgs e)
        {
            UtilHelper.UpOrDownPage = false;
            // The last page is manager index 0 in either mode.
            if (!userWebBrowserControl.BlnShowOrHideWebBrowserTab)
            {
                SearchContext(0);
            }
            else
            {
                ShowMessage(userNavigateTreeControl.TnSelectNode, 0);
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userNavigatePageControl_DownPageClick(object sender, EventArgs e)
        {
            // Down moves to the next higher displayed page: with MaxPage 3 and page 1 the index is
            // 3 - 1 - 1 = 1, shown as page 2. UtilHelper.UpOrDownPage is set for this button and
            // for First, and cleared for Up and Last.
            UtilHelper.UpOrDownPage = true;
            // CurrentPage is 0 only before any page has been set, since the setter raises lower
            // values to 1; in that case index 1 is requested.
            if (CurrentPage > 0)
            {
                if (!userWebBrowserControl.BlnShowOrHideWebBrowserTab)
                {
                    SearchContext(MaxPage - CurrentPage - 1);
                }
                else
                {
                    ShowMessage(userNavigateTreeControl.TnSelectNode, MaxPage - CurrentPage - 1);
                }
            }
            else
            {
                if (!userWebBrowserControl.BlnShowOrHideWebBrowserTab)
                {
                    SearchContext(1);
                }
                else
                {
                    ShowMessage(userNavigateTreeControl.TnSelectNode, 1);
                }
            }
        }

        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userNavigatePageControl_UpPageClick(object sender, EventArgs e)
        {
            // Up moves to the previous displayed page: with MaxPage 3 and page 3 the index is 3 -
            // 3 + 1 = 1, shown as page 2.
            UtilHelper.UpOrDownPage = false;
            // CurrentPage is set as MaxPage minus a non-negative index, so this branch is the one
            // normally taken; the else branch asks for index MaxPage.
            if (CurrentPage < (MaxPage + 1))
            {
                if (!userWebBrowserControl.BlnShowOrHideWebBrowserTab)
                {
                    SearchContext(MaxPage - CurrentPage + 1);
                }
                else
                {
                    ShowMessage(userNavigateTreeControl.TnSelectNode, MaxPage - CurrentPage + 1);
                }
            }
            else
            {
                if (!userWebBrowserControl.BlnShowOrHideWebBrowserTab)
                {
                    SearchContext(MaxPage);
                }
                else
                {
                    ShowMessage(userNavigateTreeControl.TnSelectNode, MaxPage);
                }
            }
        }

        /// <summary>
        /// 第一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userNavigatePageControl_FirstPageClick(object sender, EventArgs e)
        {
            // The first page is index MaxPage - 1: with MaxPage 3 that is index 2, shown as page
            // 1.
            UtilHelper.UpOrDownPage = true;
            if (!userWebBrowserControl.BlnShowOrHideWebBrowserTab)
            {
                SearchContext(MaxPage - 1);
            }
            else
            {
                ShowMessage(userNavigateTreeControl.TnSelectNode, MaxPage - 1);
            }
        }


        /// <summary>
        /// 搜索页
        /// </summary>
        private void InitNavigatePageSearch()
        {
            // The search pager gets the same page size and shares every handler with the history
            // pager; the handlers tell the two apart by the tab flag.
            userNavigatePageSearchControl.PerPageMessageNumber = mIHistoryManager.MessagesPerPage;

            userNavigatePageSearchControl.FirstPageClick += new EventHandler(userNavigatePageControl_FirstPageClick);
            userNavigatePageSearchControl.UpPageClick += new EventHandler(userNavigatePageControl_UpPageClick);
            userNavigatePageSearchControl.DownPageClick += new EventHandler(userNavigatePageControl_DownPageClick);
            userNavigatePageSearchControl.LastPageClick += new EventHandler(userNavigatePageControl_LastPageClick);
            userNavigatePageSearchControl.BoxPageKeyDown += new KeyEventHandler(userNavigatePageControl_BoxPageKeyDown);
            userNavigatePageSearchControl.BoxPageKeyPress += new KeyPressEventHandler(userNavigatePageControl_BoxPageKeyPress);
            userNavigatePageSearchControl.BoxPageTextChanged += new EventHandler(userNavigatePageControl_BoxPageTextChanged);

        }

        /// <summary>
        /// 联系人树
        /// </summary>
        private void InitNavigateTree()
        {
            // The tree control gets the user, icons, history manager and framework before its
            // starting nodes are added.
            userNavigateTreeControl.CurrentUser = this.CurrentUser;
            userNavigateTreeControl.NavigetTreeImagelist = imageList;
            userNavigateTreeControl.MeIHistoryManager = this.mIHistoryManager;
            userNavigateTreeControl.MeIFrameworkWindow = mIFrameworkWindow;

            // StartTreeNode supplies the nodes shown until the background load adds the full set
            // through LoadTree.
            userNavigateTreeControl.AddTreeNode(mPlayerTreeNode.StartTreeNode());

            userNavigateTreeControl.NavigateTreeAfterSelect += new TreeViewEventHandler(userNavigateTreeControl_NavigateTreeAfterSelect);
            userNavigateTreeControl.NavigateTreeNodeMouseClick += new TreeNodeMouseClickEventHandler(userNavigateTreeControl_NavigateTreeNodeMouseClick);
            userNavigateTreeControl.ShowNavigateTreeClick += new EventHandler(userNavigateTreeControl_ShowNavigateTreeClick);
            userNavigateTreeControl.HideNavigateTreeClick += new EventHandler(userNavigateTreeControl_HideNavigateTreeClick);
            userNavigateTreeControl.NavigateTreeDeleteHistory += new DeleteHistoryEventHandler(userNavigateTreeControl_NavigateTreeDeleteHistory);
            userNavigateTreeControl.NavigateTreeRefresh += new RefreshHistoryEventHandler(userNavigateTreeControl_NavigateTreeRefresh);
            userNavigateTreeControl.NavigateTreeExportHistory += new ExportHistoryEventHandler(userNavigateTreeControl_NavigateTreeExportHistory);
            // Applies the show/hide choice the constructor received for the tree.
            userNavigateTreeControl.BlnShowOrHideNavigateTree = blnTagShowOrHide;
        }

        /// <summary>
        /// 导出该用户的消息记录
        /// </summary>
        /// <param name="tnNode"></param>
        void userNavigateTreeControl_NavigateTreeExportHistory(TreeNode tnNode)
        {
            ExportHistory(tnNode);
        }


        /// <summary>
        /// 刷新该用户的消息记录
        /// </summary>
        void userNavigateTreeControl_NavigateTreeRefresh()
        {
            // Uses the null/null form of refresh, so the current page is kept.
            userToolBarControl_RefreshCLick(null, null);
        }

        /// <summary>
        /// 删除该用户的消息记录
        /// </summary>
        /// <param name="tnNode"></param>
        void userNavigateTreeControl_NavigateTreeDeleteHistory(TreeNode tnNode)
        {
            DeleteHistory(tnNode);
        }

        void userNavigateTreeControl_NavigateTreeNodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
        }

        /// <summary>
        /// 隐藏联系人树
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void userNavigateTreeControl_HideNavigateTreeClick(object sender, EventArgs e)
        {
            // Show and hide both size the panel to the tree control's width plus one, so the panel
            // follows whatever width the control has taken.
            pnlNavigateTree.Width = userNavigateTreeControl.Width + 1;
        }

        /// <summary>
        /// 展示联系人树
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void userNavigateTreeControl_ShowNavigateTreeClick(object sender, EventArgs e)
        {
            pnlNavigateTree.Width = userNavigateTreeControl.Width + 1;
        }

        /// <summary>
        /// 选中节点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void userNavigateTreeControl_NavigateTreeAfterSelect(object sender, TreeViewEventArgs e)
        {
            // Any tree selection returns to the history tab, and SetState then clears blnSearching
            // so the loads below read history, not search results.
            userWebBrowserControl.BlnShowOrHideWebBrowserTab = true;
            SetState();
            //TnSelectNode,TnNewSelectNode 刷新节点
            bool tagSelect = true;
            // tagSelect is true only when the control's current and new selections are the same
            // non-null node; every other case goes to the checks below.
            if (userNavigateTreeControl.TnSelectNode != userNavigateTreeControl.TnNewSelectNode)
            {
                tagSelect = false;
            }
            else
            {
                if (userNavigateTreeControl.TnSelectNode == null)
                {
                    tagSelect = false;
                }
                else
                {
                    tagSelect = true;
                }
            }
            if (tagSelect == false)
            {
                // The casts below read the tag as a Player. A node holding a MessageType makes the
                // InternalID access throw; the empty catch swallows that, and control reaches the
                // normal load after this block.
                try
                {
                    if (userNavigateTreeControl.TnSelectNode != null)
                    {
                        // A node for a player other than the one the form was opened with keeps
                        // the page index: it is loaded at MaxPage - CurrentPage and the rest of
                        // the method is skipped.
                        if ((userNavigateTreeControl.TnSelectNode.Tag as Player).InternalID != strPlayerInternalId)
                        {
                            // Selecting the current user's own node clears the selection and shows
                            // the empty view instead of loading it.
                            if ((userNavigateTreeControl.TnSelectNode.Tag as Player).InternalID != CurrentUser.InternalId)
                            {
                                ShowMessage(userNavigateTreeControl.TnSelectNode, MaxPage - CurrentPage);
                            }
                            else
                            {
                                userNavigateTreeControl.TnSelectNode = null;
                                ShowMessage(userNavigateTreeControl.TnSelectNode, 0);

                            }
                            return;
                        }
                    }
                    else if (userNavigateTreeControl.TnNewSelectNode != null)
                    {
                        // With no current selection but a new one for another player, ShowMessage
                        // receives the null TnSelectNode, which shows the empty view.
                        if ((userNavigateTreeControl.TnNewSelectNode.Tag as Player).InternalID != strPlayerInternalId)
                        {
                            ShowMessage(userNavigateTreeControl.TnSelectNode, MaxPage - CurrentPage);
                            return;
                        }
                    }
                    else
                    {
                        // With nothing selected, the empty view is shown and the method stops.
                        // ShowMessage(string) relies on this path when it calls with null
                        // arguments, since the method returns before e is read.
                        if (userNavigateTreeControl.TnSelectNode == null && userNavigateTreeControl.TnNewSelectNode == null)
                        {
                            userNavigateTreeControl.TnSelectNode = null;
                            ShowMessage(userNavigateTreeControl.TnSelectNode, 0);
                            return;
                        }
                    }

                }
                catch (Exception)
                {
                }
            }
            try
            {
                // Normal path: clears the search box, enables toolbar buttons by what the node
                // holds, then loads the node's newest page.
                UtilHelper.UpOrDownPage = false;
                userSearchContextControl.SearchValue = "";

                if ((e.Node != null) && (e.Node.Tag is Player))
                {
                    userToolBarControl.RefreshEnable = true;
                    Player sfPlayer = e.Node.Tag as Player;
                    // Records of a deleted contact can be refreshed but not deleted from here.
                    if (sfPlayer.Type != PlayerType.DeletedContact)
                    {
                        userToolBarControl.DeleteEnable = true;
                    }
                    else
                    {
                        userToolBarControl.DeleteEnable = false;
                    }
                }
                else if ((e.Node != null) && (e.Node.Tag is MessageType))
                {
                    userToolBarControl.RefreshEnable = true;
                    userToolBarControl.DeleteEnable = true;
                }
                else
                {
                    userToolBarControl.RefreshEnable = false;
                    userToolBarControl.DeleteEnable = false;
                }
                // Index 0, so a new selection opens at its newest page.
                ShowMessage(e.Node, 0);
            }
            catch (Exception ex)
            {
                Console.WriteLine("userNavigateTreeControl_NavigateTreeAfterSelect:" + ex.Message);
            }
        }

        /// <summary>
        /// 初始化搜索上下文
        /// </summary>
        private void InitSearchContext()
        {
            // Both search text boxes and the button start a search; the range combo has its own
            // handler.
            userSearchContextControl.SearchTextBoxKeyPress += new KeyPressEventHandler(userSearchContextControl_SearchTextBoxKeyPress);
            userSearchContextControl.BtnSearchClick += new EventHandler(userSearchContextControl_BtnSearchClick);
            userSearchContextControl.TextboxSearchStringKeyPress += new KeyPressEventHandler(userSearchContextControl_TextboxSearchStringKeyPress);
            userSearchContextControl.ComboBoxSearchSelectedIndexChanged += new EventHandler(userSearchContextControl_ComboBoxSearchSelectedIndexChanged);
        }

        /// <summary>
        /// 搜索范围改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void userSearchContextControl_ComboBoxSearchSelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 回车搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void userSearchContextControl_TextboxSearchStringKeyPress(object sender, KeyPressEventArgs e)
        {
            // Only Enter starts a search; other keys reach the box as usual.
            if (e.KeyChar == '\r')
            {
                SearchContext();
            }
        }

        /// <summary>
        /// 搜索按钮搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void userSearchContextControl_BtnSearchClick(object sender, EventArgs e)
        {
            SearchContext();
        }

        /// <summary>
        /// 回车搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void userSearchContextControl_SearchTextBoxKeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                SearchContext();
            }
        }

        /// <summary>
        /// 搜索
        /// </summary>
        private void SearchContext()
        {
            // A new search starts at index 0, the newest page of hits.
            SearchContext(0);
        }

        /// <summary>
        /// 搜索上下文
        /// </summary>
        /// <param name="nPage"></param>
        private void SearchContext(Int32 nPage)
        {
            // With an empty search box no search runs; only a console line is written.
            if (!String.IsNullOrEmpty(userSearchContextControl.SearchValue))
            {
                //当前的搜索条件与以前的一样，未发生过变化
                if ((userSearchContextControl.SearchValue == UtilHelper.KeyWord) &&
                    (userSearchContextControl.MeSearchRange == userSearchContextControl.OldSearchRange))
                {
                    // Switches to the search tab, then SetState sets blnSearching so
                    // ShowMessage(SearchRange) searches rather than loads, using the range chosen
                    // in the search control.
                    userWebBrowserControl.BlnShowOrHideWebBrowserTab = false;
                    SetState();
                    userWebBrowserControl.ShowSearchResultPageTab();

                    ShowMessage(userSearchContextControl.MeSearchRange, nPage);
                }
                else
                {
                    userWebBrowserControl.BlnShowOrHideWebBrowserTab = false;
                    SetState();
                    userWebBrowserControl.ShowSearchResultPageTab();

                    ShowMessage(userSearchContextControl.MeSearchRange, nPage);
                }
            }
            else
            {
                Console.WriteLine("请输入搜索条件。");
            }
        }

        /// <summary>
        /// 初始化WebBrowser用户控件
        /// </summary>
        private void InitWebBrowser()
        {
            // Hands the browser control the four HTML objects built in InitHtmlObject, which must
            // run first.
            userWebBrowserControl.MeIHtmlCommHistoryRecord = objIHtmlCommHistoryRecord;
            userWebBrowserControl.MeIHtmlScriptHistoryRecord = objIHtmlScriptHistoryRecord;
            userWebBrowserControl.MeIHtmlCommSearchRecord = objIHtmlCommSearchRecord;
            userWebBrowserControl.MeIHtmlScriptSearchRecord = objIHtmlScriptSearchRecord;

            userWebBrowserControl.WebBrowserSelected += new EventHandler(userWebBrowserControl_WebBrowserSelected);
        }

        /// <summary>
        /// webBrowser选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void userWebBrowserControl_WebBrowserSelected(object sender, EventArgs e)
        {
            // Selecting a browser tab brings pager visibility and blnSearching back in line with
            // that tab.
            SetState();
        }

        /// <summary>
        /// 设置状态
        /// </summary>
        private void SetState()
        {
            //对于历史记录
            if (userWebBrowserControl.BlnShowOrHideWebBrowserTab)
            {
                // History tab: IsDisplay is true on both scripts, the history pager is shown and
                // searching is off.
                objIHtmlScriptHistoryRecord.IsDisplay = true;
                objIHtmlScriptSearchRecord.IsDisplay = true;
                userNavigatePageDisPlayControl.Visible = true;
                userNavigatePageSearchControl.Visible = false;
                blnSearching = false;
                // A selection that differs from the last one sets BlnTagClear, which
                // ShowMessage(IList) uses to reset the search pager to page 1 of 1.
                if (tnNewSelect != userNavigateTreeControl.TnSelectNode)
                {
                    tnNewSelect = userNavigateTreeControl.TnSelectNode;
                    userWebBrowserControl.BlnTagClear = true;
                }
            }
            //对于搜索结果
            else
            {
                // Search tab: IsDisplay is false on both scripts, the search pager is shown and
                // searching is on.
                objIHtmlScriptHistoryRecord.IsDisplay = false;
                objIHtmlScriptSearchRecord.IsDisplay = false;
                userNavigatePageSearchControl.Visible = true;
                userNavigatePageDisPlayControl.Visible = false;
                blnSearching = true;
            }
        }

        #region HTML相关
        /// <summary>
        /// 初始化HTML相关对象
        /// </summary>
        private void InitHtmlObject()
        {
            // Two separate comm/script pairs, so history and search results render and raise
            // events separately.
            objIHtmlCommHistoryRecord = new HtmlComm();
            objIHtmlScriptHistoryRecord = new HtmlScriptImp();
            objIHtmlCommSearchRecord = new HtmlComm();
            objIHtmlScriptSearchRecord = new HtmlScriptImp();
            objIHtmlScriptHistoryRecord.IsDisplay = true;
            // Both scripts get the current user's id before anything is rendered.
            objIHtmlScriptHistoryRecord.CurrentUserInternalID = this.CurrentUser.InternalId;
            objIHtmlScriptSearchRecord.CurrentUserInternalID = CurrentUser.InternalId;

            // Refresh requests from either view and goto requests from search hits all come back
            // into this form.
            objIHtmlCommHistoryRecord.RefreshHistoryRecord += new RefreshHistoryRecordEventHandler(objIHtmlComm_RefreshHistoryRecord);
            objIHtmlScriptSearchRecord.IsDisplay = true;
            objIHtmlCommSearchRecord.GotoHistoryRecord += new GotoHistoryRecordEventHandler(objIHtmlCommSearchRecord_GotoHistoryRecord);
            objIHtmlCommSearchRecord.RefreshHistoryRecord += new RefreshHistoryRecordEventHandler(objIHtmlCommSearchRecord_RefreshHistoryRecord);
        }

        /// <summary>
        /// 搜索文件-刷新搜索条
        /// </summary>
        private void objIHtmlCommSearchRecord_RefreshHistoryRecord()
        {
            // Null arguments keep the current page.
            userToolBarControl_RefreshCLick(null, null);
        }

        /// <summary>
        /// 搜索文件-转到该消息
        /// </summary>
        /// <param name="msg"></param>
        private void objIHtmlCommSearchRecord_GotoHistoryRecord(IMessage msg)
        {
            // Copies which message to jump to from the search view into the history view before it
            // renders.
            objIHtmlScriptHistoryRecord.CurrrentMessageID = objIHtmlScriptSearchRecord.CurrrentMessageID;
            objIHtmlScriptHistoryRecord.IsGoto = objIHtmlScriptSearchRecord.IsGoto;
            // Switches to the history tab before loading, so HistoryMessageList hands the page to
            // the history script.
            userWebBrowserControl.BlnShowOrHideWebBrowserTab = true;
            SetState();
            Player fxPlayer;
            Int32 intPage;
            Int32 intMsgCount;
            // The manager finds the page that holds msg and returns its player, page index and
            // total count through the out parameters.
            HistoryMessageList = mIHistoryManager.LoadMessages<MessageView>(msg, out fxPlayer, out intPage, out intMsgCount);
            // The count is set first so MaxPage is current before the index is turned into a
            // displayed page.
            MessageCount = intMsgCount;
            CurrentPage = MaxPage - intPage;

            // Selects the hit's player in the tree and gives the same node to both the search
            // control and the tree control.
            mPlayerTreeNode.SelectPlayer(fxPlayer, userNavigateTreeControl.TnCollection);
            userSearchContextControl.TnSelectNode = mPlayerTreeNode.TnSelectNode;
            userNavigateTreeControl.TnSelectNode = mPlayerTreeNode.TnSelectNode;

            ShowMessage(HistoryMessageList);
            // Clears the search box so the history view no longer carries the keyword.
            userSearchContextControl.SearchValue = string.Empty;
            strSearchString = "";
        }

        /// <summary>
        /// 当前用户状态改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CurrentUser_StatusChanged(object sender, UserSatusChangedEventArgs e)
        {
            // Any status other than Online closes the history window.
            if (e.NewStatus != UserAccountStatus.Online)
                this.Close(); //现在关闭
        }

        /// <summary>
        /// 消息刷新
        /// </summary>
        private void objIHtmlComm_RefreshHistoryRecord()
        {
            // Null arguments keep the page being viewed.
            userToolBarControl_RefreshCLick(null, null);
        }

        private void InitializeContext(IFrameworkWindow framework)
        {
            // Both comm objects get the same history manager, then each script is bound to its own
            // comm object.
            SetHtmlCommHistoryManager(mIHistoryManager);
            //正常历史记录
            objIHtmlScriptHistoryRecord.mIHtmlComm = objIHtmlCommHistoryRecord;
            //搜索结果记录
            objIHtmlScriptSearchRecord.mIHtmlComm = objIHtmlCommSearchRecord;

            // Subscribed here and removed in OnDisposeEvent.
            mIFrameworkWindow.AccountManager.CurrentUser.StatusChanged += new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);
        }

        /// <summary>
        /// SetHtmlCommHistoryManager
        /// </summary>
        /// <param name="objHistoryManager">HistoryManager</param>
        private void SetHtmlCommHistoryManager(IHistoryManager objHistoryManager)
        {
            objIHtmlCommHistoryRecord.SetIHistoryManager(objHistoryManager);
            objIHtmlCommSearchRecord.SetIHistoryManager(objHistoryManager);
        }
        #endregion
        #region ExportHistory   DeleteHsitory
        /// <summary>
        /// 导出历史记录
        /// </summary>
        /// <param name="selectNode">被选中的TreeNode对象</param>
        private void ExportHistory(TreeNode selectNode)
        {
            // As with the toolbar export, an open import wizard is shown instead.
            if (mImportWizard != null && !mImportWizard.IsDisposed)
            {
                mImportWizard.ShowWizard(this);
            }
            else
            {
                if (mExportWizard == null || mExportWizard.IsDisposed)
                {
                    mExportWizard = ExportWizard.Instance(mIFrameworkWindow);
                }
                // Parameters are reset only while the wizard has not gone past the print page
                // setting stage; a wizard further along is just shown again with its state kept.
                if (mExportWizard._exportStage <= IEStage.PrintPageSetting)
                {
                    // A single-target export: earlier players and types are cleared, then only the
                    // given node's player or message type is added.
                    mExportWizard.exportParam.Single = true;  //单个导出
                    mExportWizard.exportParam.Players.Clear();
                    mExportWizard.exportParam.MessageTypes.Clear();

                    if (selectNode != null && selectNode.Tag is Player)
                    {
                        mExportWizard.exportParam.Players.Add(selectNode.Tag as Player);
                    }
                    else if (selectNode != null && selectNode.Tag is MessageType)
                    {
                        mExportWizard.exportParam.MessageTypes.Add((MessageType)selectNode.Tag);
                    }

                    // Moves the wizard straight to folder selection, with text format and partial
                    // content preset.
                    mExportWizard._exportStage = IEStage.ExportSelectFolder;
                    mExportWizard.exportParam.Type = ExportType.Text;
                    mExportWizard.exportParam.Context = ExportContext.Part;
                }
                mExportWizard.ShowWizard(this);
            }
        }

        /// <summary>
        /// 删除历史记录
        /// </summary>
        /// <param name="selectNode">被选中的TreeNode对象</param>
        private void DeleteHistory(TreeNode selectNode)
        {
            // A null node, or a tag that is neither a Player nor a MessageType, opens no dialog.
            if (selectNode != null && selectNode.Tag is Player)
            {
                Player sfPlayer = selectNode.Tag as Player;
                if (sfPlayer != null && sfPlayer.Type != PlayerType.DeletedContact)
                {
                    // An ordinary player gets a delete dialog for its own records; the using block
                    // disposes the modal dialog after it closes.
                    using (DeleteHistoryForm objDeleteHistoryForm = new DeleteHistoryForm(mIFrameworkWindow, sfPlayer))
                    {
                        objDeleteHistoryForm.ShowDialog(this);
                    }
                }
                else if (sfPlayer != null && sfPlayer.Type == PlayerType.DeletedContact)
                {
                    // A deleted contact's records are deleted through the DirectSMS message type
                    // rather than by player.
                    using (DeleteHistoryForm objDeleteHistoryForm = new DeleteHistoryForm(mIFrameworkWindow, MessageType.DirectSMS))
                    {
                        objDeleteHistoryForm.ShowDialog(this);
                    }
                }
            }
            else if (selectNode != null && selectNode.Tag is MessageType)
            {
                // A message-type node deletes by that type.
                using (DeleteHistoryForm objDeleteHistoryForm
                    = new DeleteHistoryForm(mIFrameworkWindow, (MessageType)selectNode.Tag))
                {
                    objDeleteHistoryForm.ShowDialog(this);
                }
            }
        }

        #endregion

        /// <summary>
        /// 注销事件
        /// </summary>
        private void OnDisposeEvent()
        {
            // Removing a freshly built delegate works because delegates with the same target and
            // method compare equal. Each subscription made in the Init methods, InitLoad and
            // InitializeContext is undone here.
            objIHtmlCommSearchRecord.GotoHistoryRecord -= new GotoHistoryRecordEventHandler(objIHtmlCommSearchRecord_GotoHistoryRecord);
            objIHtmlCommSearchRecord.RefreshHistoryRecord -= new RefreshHistoryRecordEventHandler(objIHtmlCommSearchRecord_RefreshHistoryRecord);
            objIHtmlCommHistoryRecord.RefreshHistoryRecord -= new RefreshHistoryRecordEventHandler(objIHtmlComm_RefreshHistoryRecord);

            userToolBarControl.ImportCLick -= new EventHandler(userToolBarControl_ImportCLick);
            userToolBarControl.ExportCLick -= new EventHandler(userToolBarControl_ExportCLick);
            userToolBarControl.DeleteCLick -= new EventHandler(userToolBarControl_DeleteCLick);
            userToolBarControl.RefreshCLick -= new EventHandler(userToolBarControl_RefreshCLick);
            userToolBarControl.ExportEnabledChanged -= new EventHandler(userToolBarControl_ExportEnabledChanged);
            userToolBarControl.ImportEnabledChanged -= new EventHandler(userToolBarControl_ImportEnabledChanged);

            userNavigatePageDisPlayControl.FirstPageClick -= new EventHandler(userNavigatePageControl_FirstPageClick);
            userNavigatePageDisPlayControl.UpPageClick -= new EventHandler(userNavigatePageControl_UpPageClick);
            userNavigatePageDisPlayControl.DownPageClick -= new EventHandler(userNavigatePageControl_DownPageClick);
            userNavigatePageDisPlayControl.LastPageClick -= new EventHandler(userNavigatePageControl_LastPageClick);
            userNavigatePageDisPlayControl.BoxPageKeyDown -= new KeyEventHandler(userNavigatePageControl_BoxPageKeyDown);
            userNavigatePageDisPlayControl.BoxPageKeyPress -= new KeyPressEventHandler(userNavigatePageControl_BoxPageKeyPress);
            userNavigatePageDisPlayControl.BoxPageTextChanged -= new EventHandler(userNavigatePageControl_BoxPageTextChanged);

            userNavigatePageSearchControl.FirstPageClick -= new EventHandler(userNavigatePageControl_FirstPageClick);
            userNavigatePageSearchControl.UpPageClick -= new EventHandler(userNavigatePageControl_UpPageClick);
            userNavigatePageSearchControl.DownPageClick -= new EventHandler(userNavigatePageControl_DownPageClick);
            userNavigatePageSearchControl.LastPageClick -= new EventHandler(userNavigatePageControl_LastPageClick);
            userNavigatePageSearchControl.BoxPageKeyDown -= new KeyEventHandler(userNavigatePageControl_BoxPageKeyDown);
            userNavigatePageSearchControl.BoxPageKeyPress -= new KeyPressEventHandler(userNavigatePageControl_BoxPageKeyPress);
            userNavigatePageSearchControl.BoxPageTextChanged -= new EventHandler(userNavigatePageControl_BoxPageTextChanged);

            userNavigateTreeControl.NavigateTreeAfterSelect -= new TreeViewEventHandler(userNavigateTreeControl_NavigateTreeAfterSelect);
            userNavigateTreeControl.NavigateTreeNodeMouseClick -= new TreeNodeMouseClickEventHandler(userNavigateTreeControl_NavigateTreeNodeMouseClick);
            userNavigateTreeControl.ShowNavigateTreeClick -= new EventHandler(userNavigateTreeControl_ShowNavigateTreeClick);
            userNavigateTreeControl.HideNavigateTreeClick -= new EventHandler(userNavigateTreeControl_HideNavigateTreeClick);
            userNavigateTreeControl.NavigateTreeDeleteHistory -= new DeleteHistoryEventHandler(userNavigateTreeControl_NavigateTreeDeleteHistory);
            userNavigateTreeControl.NavigateTreeRefresh -= new RefreshHistoryEventHandler(userNavigateTreeControl_NavigateTreeRefresh);
            userNavigateTreeControl.NavigateTreeExportHistory -= new ExportHistoryEventHandler(userNavigateTreeControl_NavigateTreeExportHistory);

            userSearchContextControl.SearchTextBoxKeyPress -= new KeyPressEventHandler(userSearchContextControl_SearchTextBoxKeyPress);
            userSearchContextControl.BtnSearchClick -= new EventHandler(userSearchContextControl_BtnSearchClick);
            userSearchContextControl.TextboxSearchStringKeyPress -= new KeyPressEventHandler(userSearchContextControl_TextboxSearchStringKeyPress);
            userSearchContextControl.ComboBoxSearchSelectedIndexChanged -= new EventHandler(userSearchContextControl_ComboBoxSearchSelectedIndexChanged);

            userWebBrowserControl.WebBrowserSelected -= new EventHandler(userWebBrowserControl_WebBrowserSelected);


            // These sources belong to the user and framework rather than to the form; handlers
            // left on them would keep the closed form referenced.
            CurrentUser.ContactList.ContactTypeChanged -= new EventHandler<ContactTypeChangedEventArgs>(ContactList_ContactTypeChanged);
            mIFrameworkWindow.MessageHistoryManager.HistoryDeleted -= new EventHandler(MessageHistoryManager_HistoryDeleted);

            mPlayerTreeNode.LoadFinish -= new LoadTreeFinish(root_eventLoadFinish);
            mIFrameworkWindow.AccountManager.CurrentUser.StatusChanged -= new EventHandler<UserSatusChangedEventArgs>(CurrentUser_StatusChanged);

            // The comm objects and the search control then release their own resources.
            objIHtmlCommSearchRecord.OnDispose();
            objIHtmlCommHistoryRecord.OnDispose();
            userSearchContextControl.OnDispose();
        }

        /// <summary>
        /// Removes every subscription as the form closes.
        /// </summary>
        private void HistoryManageForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            //注销事件
            OnDisposeEvent();
        }
        /// <summary>
        /// Closes any open import or export wizard through their static CloseWizard calls when this
        /// window closes.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            ImportWizard.CloseWizard();
            ExportWizard.CloseWizard();
        }

        /// <summary>
        /// Esc 关闭窗体
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Escape closes the window.
            if (keyData == Keys.Escape)
            {
                // Close is posted with BeginInvoke so it runs after the current key message is
                // processed; returning true marks the key as handled.
                this.BeginInvoke(new CloseControlEventHandler(this.Close));
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// 选中指定联系人并展示其消息记录
        /// </summary>
        /// <param name="playerInternalId">联系人的InternalId</param>
        public void ShowMessage(string playerInternalId)
        {
            // Does nothing while the main panel is disabled.
            if (pnlMain.Enabled)
            {
                if (!string.IsNullOrEmpty(playerInternalId))
                {
                    // A probe player holding just the id; SelectPlayer looks up its node in the
                    // tree.
                    Player player = new Player(playerInternalId, string.Empty, PlayerType.Contact);
                    // Found: remember the id, select the node and use its text as the caption.
                    if (mPlayerTreeNode.SelectPlayer(player, userNavigateTreeControl.TnCollection))
                    {
                        strPlayerInternalId = playerInternalId;
                        userNavigateTreeControl.TnSelectNode = mPlayerTreeNode.TnSelectNode;
                        userWebBrowserControl.WebName = mPlayerTreeNode.TnSelectNode.Text;
                        return;
                    }
                    // Not found: clear the id, selection and caption, switch to the history tab
                    // and run the selection handler with nulls, which with nothing selected shows
                    // the empty view.
                    strPlayerInternalId = "";
                    userNavigateTreeControl.TnSelectNode = null;
                    userNavigateTreeControl.TnNewSelectNode = null;
                    userWebBrowserControl.WebName = "";
                    userWebBrowserControl.BlnShowOrHideWebBrowserTab = true;
                    userWebBrowserControl.WebBrowserTabChanged();
                    userNavigateTreeControl_NavigateTreeAfterSelect(null, null);
                    return;
                }
                Console.Write("asdfdsaf");
            }
        }

        private void HistoryManageForm_Load(object sender, EventArgs e)
        {
            // InitLoad subscribes to events and starts the background tree load before the first
            // page is shown.
            InitLoad();
            this.HemlineStyle = HemlineStyle.Blue;

            Player player = CreateCurrentPlayer(strPlayerInternalId);
            // Shows the opening player's newest page before the tree finishes loading; a null
            // player is passed to LoadMessages as it is.
            ShowMessage(player, 0);
            //展示player的名称
            if (!blnTagTreeLoad)
            {
                // Caption: empty for no player, the contact or group name when known, and the
                // fixed label for the user's own id otherwise. A non-empty id with no name that is
                // not the user keeps the caption ShowMessage took from the tree selection.
                if (null == player)
                {
                    userWebBrowserControl.WebName = "";
                }
                else if (!string.IsNullOrEmpty(player.Name))
                {
                    userWebBrowserControl.WebName = player.Name;
                }
                else if (strPlayerInternalId == CurrentUser.InternalId)
                {
                    userWebBrowserControl.WebName = "我自己";
                }
                blnTagTreeLoad = true;
            }
            blnLock = false;
            // Brings pager visibility and blnSearching in line with the initial history tab.
            SetState();
        }

        /// <summary>
        /// 窗体居中显示
        /// </summary>
        private void DisplayCenter()
        {
            int height;
            int width;
            int x;
            int y;
            // Centres on the primary screen's working area: a 1920x1040 area and this 894x600 form
            // give x = 513 and y = 220.
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            height = workingArea.Height;
            width = Screen.PrimaryScreen.WorkingArea.Width;
            x = (width - this.Width) / 2;
            y = (height - this.Height) / 2;
            this.Location = new Point(x, y);
        }

        /// <summary>
        /// 创建PlayerTypeNode
        /// </summary>
        /// <param name="strID">PlayerType的InternalId</param>
        /// <returns></returns>
        private Player CreateCurrentPlayer(string strID)
        {
            string strName = string.Empty;
            Player player = null;
            Boolean blnTag = false;
            // Looks the id up among contacts first, then among personal groups by raw URI; the
            // loops do not break, so the last match wins.
            for (Int32 i = 0; i < CurrentUser.ContactList.Contacts.Count; i++)
            {
                if (CurrentUser.ContactList.Contacts[i].InternalId == strID)
                {
                    strName = CurrentUser.ContactList.Contacts[i].PersonalInfo.Nickname;
                    player = new Player(strID, strName, PlayerType.Contact);
                    blnTag = true;
                }
            }
            if (!blnTag)
            {
                for (Int32 i = 0; i < CurrentUser.PersonalGroups.Count; i++)
                {
                    if (CurrentUser.PersonalGroups[i].Uri.Raw == strID)
                    {
                        strName = CurrentUser.PersonalGroups[i].GroupInfo.Name;
                        player = new Player(strID, strName, PlayerType.Group);
                        blnTag = true;
                    }
                }
            }

            //但是节点无法查询到，返回默认的值
            if ((!blnTag) && (!string.IsNullOrEmpty(strID)))
            {
                // An id found nowhere still yields a Contact player with an empty name; only a
                // null or empty id with no match returns null.
                player = new Player(strID, strName, PlayerType.Contact);
            }

            return player;
        }

        /// <summary>
        /// 联系人改变类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContactList_ContactTypeChanged(object sender, ContactTypeChangedEventArgs e)
        {
            // The tree control updates the affected node itself.
            userNavigateTreeControl.ChangePlayerType(e);
        }

        /// <summary>
        /// 消息记录删除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MessageHistoryManager_HistoryDeleted(object sender, EventArgs e)
        {
            // Reloads the selected node at the page being viewed; MessageCount clamps the page if
            // the delete removed it.
            ShowMessage(userNavigateTreeControl.TnSelectNode, MaxPage - CurrentPage);
        }

        /// <summary>
        /// 是否显示联系人树
        /// </summary>
        private Boolean blnTagShowOrHide = true;

        /// <summary>
        /// 处理窗体大小发生变化时，使分页控件始终显示在中间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pnlNavigationPage_Resize(object sender, EventArgs e)
        {
            // Centres both pagers: with a 698-wide panel and a 265-wide pager, x = 349 - 132 + 1 =
            // 218 using integer division, and the Y position is kept.
            userNavigatePageSearchControl.SuspendLayout();
            userNavigatePageDisPlayControl.SuspendLayout();
            userNavigatePageSearchControl.Location = new System.Drawing.Point(pnlNavigationPage.Width / 2 - userNavigatePageSearchControl.Width / 2 + 1, userNavigatePageSearchControl.Location.Y);
            userNavigatePageDisPlayControl.Location = new System.Drawing.Point(pnlNavigationPage.Width / 2 - userNavigatePageDisPlayControl.Width / 2 + 1, userNavigatePageDisPlayControl.Location.Y);
            userNavigatePageDisPlayControl.ResumeLayout();
            userNavigatePageSearchControl.ResumeLayout();
        }

        /// <summary>
        /// 通过TreeNode获取Player对象
        /// </summary>
        /// <param name="selectNode"></param>
        /// <returns></returns>
        private Player GetPlayer(TreeNode selectNode)
        {
            // Returns null when the node's tag is not a Player.
            return selectNode.Tag as Player;
        }

        /// <summary>
        /// 按搜索范围展示搜索结果
        /// </summary>
        /// <param name="objSearchRange"></param>
        /// <param name="page"></param>
        private void ShowMessage(SearchRange objSearchRange, Int32 page)
        {
            // The count stays 0 unless a search runs, so outside search mode MessageCount becomes
            // 0 while HistoryMessageList keeps its previous page.
            int intMsgCount = 0;

            if (blnSearching)
            {
                // Writes the box's text to the keyword and to UtilHelper.KeyWord, which later
                // searches compare against.
                StrSearchString = userSearchContextControl.SearchValue;

                switch (objSearchRange)
                {
                    case SearchRange.All:
                        // MessageType.All searches everything; the ranges below narrow the search
                        // by player type.
                        HistoryMessageList = mIHistoryManager.SearchMessages<MessageView>(MessageType.All, strSearchString, page, out intMsgCount);
                        break;
                    case SearchRange.Contact:
                        HistoryMessageList = mIHistoryManager.SearchMessages<MessageView>(PlayerType.Contact, strSearchString, page, out intMsgCount);
                        break;
                    case SearchRange.Group:
                        HistoryMessageList = mIHistoryManager.SearchMessages<MessageView>(PlayerType.Group, strSearchString, page, out intMsgCount);
                        break;
                    case SearchRange.DirectNote:
                        HistoryMessageList = mIHistoryManager.SearchMessages<MessageView>(PlayerType.DirectSMS, strSearchString, page, out intMsgCount);
                        break;
                    case SearchRange.OtherRecord:
                        HistoryMessageList = mIHistoryManager.SearchMessages<MessageView>(PlayerType.DeletedContact, strSearchString, page, out intMsgCount);
                        break;
                    // The current-contact and current-group ranges take the player from the search
                    // control's TnSelectNode, which ShowMessage(TreeNode) and GotoHistoryRecord
                    // set.
                    case SearchRange.CurrentContact:
                        Player fxContactPlayer = userSearchContextControl.TnSelectNode.Tag as Player;
                        HistoryMessageList = mIHistoryManager.SearchMessages<MessageView>((fxContactPlayer).InternalID, PlayerType.Contact, strSearchString, page, out intMsgCount);
                        break;
                    case SearchRange.CurrentGroup:
                        Player fxGroupPlayer = userSearchContextControl.TnSelectNode.Tag as Player;
                        HistoryMessageList = mIHistoryManager.SearchMessages<MessageView>(fxGroupPlayer.InternalID, PlayerType.Group, strSearchString, page, out intMsgCount);
                        break;
                    // Message-type ranges read the search control's node tag as a MessageType.
                    case SearchRange.SystemMessage:
                    case SearchRange.AddFriendsRecord:
                    case SearchRange.SendFileRecord:
                    case SearchRange.InviteFriendsAddGroup:
                        MessageType type = (MessageType)userSearchContextControl.TnSelectNode.Tag;
                        HistoryMessageList = mIHistoryManager.SearchMessages<MessageView>(type, strSearchString, page, out intMsgCount);
                        break;
                    // An unknown range shows nothing.
                    default:
                        HistoryMessageList = null;
                        break;
                }
                // Remembers the range used, for SearchContext's comparison with the range now
                // chosen in the box.
                userSearchContextControl.OldSearchRange = objSearchRange;
            }

            MessageCount = intMsgCount;

            // With MaxPage 3 and page index 0, this shows page 3.
            CurrentPage = MaxPage - page;
            ShowMessage(HistoryMessageList);
        }

        /// <summary>
        /// 根据选择的TreeNode展示消息历史记录
        /// </summary>
        /// <param name="selectNode">选择的TreeNode</param>
        private void ShowMessage(TreeNode selectNode, int page)
        {
            // The search control gets the node first; the range it then reports picks the load
            // below.
            userSearchContextControl.TnSelectNode = selectNode;
            SearchRange objSearchRange = userSearchContextControl.MeSearchRange;
            int intMsgCount = 0;
            // History mode clears the keyword and loads by node.
            if (!blnSearching)
            {
                StrSearchString = string.Empty;
                #region 不是搜索结果
                // No node: an empty view with MessageCount 0 (so MaxPage 1) and CurrentPage 0,
                // which the setter stores as 1.
                if (null == selectNode)
                {
                    MessageCount = 0;
                    CurrentPage = 0;
                    HistoryMessageList = null;
                    ShowMessage(HistoryMessageList);
                    return;
                }

                switch (objSearchRange)
                {
                    case SearchRange.All:
                    case SearchRange.Contact:
                    case SearchRange.Group:
                    case SearchRange.DirectNote:
                    case SearchRange.OtherRecord:
                    case SearchRange.CurrentContact:
                    case SearchRange.CurrentGroup:
                        // Player ranges load every message type for the node's player at the given
                        // index.
                        Player selectPlayer = selectNode.Tag as Player;
                        HistoryMessageList = mIHistoryManager.LoadMessages<MessageView>(selectPlayer,
                            MessageType.All, page, out intMsgCount);
                        break;
                    case SearchRange.SystemMessage:
                    case SearchRange.AddFriendsRecord:
                    case SearchRange.SendFileRecord:
                    case SearchRange.InviteFriendsAddGroup:
                        // Message-type ranges load all records of that type.
                        MessageType type = (MessageType)selectNode.Tag;
                        HistoryMessageList = mIHistoryManager.LoadMessages<MessageView>(type, page, out intMsgCount);
                        break;
                    // Any other range leaves the previous list in place with a count of 0.
                    default:
                        break;
                }
                #endregion
            }
            else
            {
                // Search mode repeats the dispatch of ShowMessage(SearchRange), except that
                // message-type ranges read the tag of the node passed in.
                StrSearchString = userSearchContextControl.SearchValue;
                switch (objSearchRange)
                {
                    case SearchRange.All:
                        HistoryMessageList = mIHistoryManager.SearchMessages<MessageView>(MessageType.All, strSearchString, page, out intMsgCount);
                        break;
                    case SearchRange.Contact:
                        HistoryMessageList = mIHistoryManager.SearchMessages<MessageView>(PlayerType.Contact, strSearchString, page, out intMsgCount);
                        break;
                    case SearchRange.Group:
                        HistoryMessageList = mIHistoryManager.SearchMessages<MessageView>(PlayerType.Group, strSearchString, page, out intMsgCount);
                        break;
                    case SearchRange.DirectNote:
                        HistoryMessageList = mIHistoryManager.SearchMessages<MessageView>(PlayerType.DirectSMS, strSearchString, page, out intMsgCount);
                        break;
                    case SearchRange.OtherRecord:
                        HistoryMessageList = mIHistoryManager.SearchMessages<MessageView>(PlayerType.DeletedContact, strSearchString, page, out intMsgCount);
                        break;
                    case SearchRange.CurrentContact:
                        Player fxContactPlayer = userSearchContextControl.TnSelectNode.Tag as Player;
                        HistoryMessageList = mIHistoryManager.SearchMessages<MessageView>((fxContactPlayer).InternalID, PlayerType.Contact, strSearchString, page, out intMsgCount);
                        break;
                    case SearchRange.CurrentGroup:
                        Player fxGroupPlayer = userSearchContextControl.TnSelectNode.Tag as Player;
                        HistoryMessageList = mIHistoryManager.SearchMessages<MessageView>(fxGroupPlayer.InternalID, PlayerType.Group, strSearchString, page, out intMsgCount);
                        break;
                    case SearchRange.SystemMessage:
                    case SearchRange.AddFriendsRecord:
                    case SearchRange.SendFileRecord:
                    case SearchRange.InviteFriendsAddGroup:
                        MessageType type = (MessageType)selectNode.Tag;
                        HistoryMessageList = mIHistoryManager.SearchMessages<MessageView>(type, strSearchString, page, out intMsgCount);
                        break;
                    default:
                        HistoryMessageList = null;
                        break;
                }
            }


            // Count before page, as in the other overloads: MaxPage must be current before the
            // index is converted.
            MessageCount = intMsgCount;

            CurrentPage = MaxPage - page;
            ShowMessage(HistoryMessageList);
        }

        /// <summary>
        /// 根据选择的Player展示消息历史记录	
        /// </summary>
        /// <param name="selectPlayer">选择的Player</param>
        private void ShowMessage(Player selectPlayer, int page)
        {
            // Loads every message type for the given player at the index; the Load handler uses it
            // for the opening page.
            Int32 intMsgCount = 0;
            HistoryMessageList = mIHistoryManager.LoadMessages<MessageView>(selectPlayer,
                MessageType.All, page, out intMsgCount);
            MessageCount = intMsgCount;
            CurrentPage = MaxPage - page;
            ShowMessage(HistoryMessageList);
        }

        /// <summary>
        /// 通过传入的消息集合和类型来展示历史消息记录
        /// </summary>
        /// <param name="messageList">List<MessageView>集合</param>
        private void ShowMessage(IList<MessageView> messageList)
        {
            // A list that is not a List<MessageView> is treated as empty below.
            List<MessageView> list = messageList as List<MessageView>;
            //非搜索结果
            if (!blnSearching)
            {
                StrSearchString = string.Empty;

                // Delete is enabled only when the history page has messages.
                if (null == list || 0 == list.Count)
                {
                    userToolBarControl.DeleteEnable = false;
                }
                else
                {
                    userToolBarControl.DeleteEnable = true;
                }
            }
            //搜索结果
            else
            {
                StrSearchString = userSearchContextControl.SearchValue;
            }

            if ((null != list) && (0 != list.Count))
            {
                // Sorted in place with MessageView's own ordering before rendering.
                list.Sort();
            }

            // The caption is the selected node's text, or empty when nothing is selected.
            string navigateName = string.Empty;
            if (userNavigateTreeControl.TnSelectNode == null)
            {
                navigateName = "";
            }
            else
            {
                navigateName = userNavigateTreeControl.TnSelectNode.Text;
            }

            userWebBrowserControl.WebName = navigateName;
            //解决树节点选中默认为第一页
            if ((userWebBrowserControl.BlnShowOrHideWebBrowserTab) && (userWebBrowserControl.BlnTagClear))
            {
                // On the history tab after a new selection, the search pager is reset to page 1 of
                // 1.
                userNavigatePageSearchControl.MaxPage = 1;
                userNavigatePageSearchControl.CurrentPage = 1;
            }

            // Tells the browser control to render the active tab with the data handed to it above.
            userWebBrowserControl.WebBrowserTabChanged();
        }

        #region 窗体设计器生成的代码

        /// <summary>
        /// Designer container; it owns imageList and is disposed with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel pnlMain;
        private System.Windows.Forms.Panel pnlOperate;
        private UserToolBarControl userToolBarControl;
        private System.Windows.Forms.Panel pnlDisplay;
        private System.Windows.Forms.Panel pnlWebBrowser;
        private System.Windows.Forms.Panel pnlNavigationPage;
        private UserNavigatePageControl userNavigatePageDisPlayControl;
        private System.Windows.Forms.Panel pnlNavigateTree;
        private UserNavigateTreeControl userNavigateTreeControl;
        private UserSearchContextControl userSearchContextControl;
        private UserWebBrowserControl userWebBrowserControl;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.PictureBox pBoxSplit;
        private UserNavigatePageControl userNavigatePageSearchControl;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container, and imageList with it, before the base form cleans
            // up.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the window: the toolbar and search box sit in the top panel, the tree panel is
        /// docked left, and the browser sits over a bottom strip that holds both pagers at the same
        /// spot, one visible at a time through SetState. The browser starts on the history tab, and
        /// the image keys set at the end name the icons that tree nodes use. Load and FormClosing
        /// are wired here to HistoryManageForm_Load and HistoryManageForm_FormClosing.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HistoryManageForm));
            this.pnlMain = new System.Windows.Forms.Panel();
            this.pnlDisplay = new System.Windows.Forms.Panel();
            this.pnlWebBrowser = new System.Windows.Forms.Panel();
            this.userWebBrowserControl = new UserWebBrowserControl();
            this.pnlNavigationPage = new System.Windows.Forms.Panel();
            this.userNavigatePageSearchControl = new UserNavigatePageControl();
            this.userNavigatePageDisPlayControl = new UserNavigatePageControl();
            this.pnlNavigateTree = new System.Windows.Forms.Panel();
            this.userNavigateTreeControl = new UserNavigateTreeControl();
            this.pnlOperate = new System.Windows.Forms.Panel();
            this.pBoxSplit = new System.Windows.Forms.PictureBox();
            this.userSearchContextControl = new UserSearchContextControl();
            this.userToolBarControl = new UserToolBarControl();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.pnlMain.SuspendLayout();
            this.pnlDisplay.SuspendLayout();
            this.pnlWebBrowser.SuspendLayout();
            this.pnlNavigationPage.SuspendLayout();
            this.pnlNavigateTree.SuspendLayout();
            this.pnlOperate.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pBoxSplit)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlMain
            // 
            this.pnlMain.BackColor = System.Drawing.Color.Transparent;
            this.pnlMain.Controls.Add(this.pnlDisplay);
            this.pnlMain.Controls.Add(this.pnlNavigateTree);
            this.pnlMain.Controls.Add(this.pnlOperate);
            this.pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlMain.Location = new System.Drawing.Point(4, 0);
            this.pnlMain.Margin = new System.Windows.Forms.Padding(0);
            this.pnlMain.Name = "pnlMain";
            this.pnlMain.Size = new System.Drawing.Size(886, 600);
            this.pnlMain.TabIndex = 0;
            // 
            // pnlDisplay
            // 
            this.pnlDisplay.Controls.Add(this.pnlWebBrowser);
            this.pnlDisplay.Controls.Add(this.pnlNavigationPage);
            this.pnlDisplay.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlDisplay.Location = new System.Drawing.Point(188, 65);
            this.pnlDisplay.Margin = new System.Windows.Forms.Padding(0);
            this.pnlDisplay.Name = "pnlDisplay";
            this.pnlDisplay.Size = new System.Drawing.Size(698, 535);
            this.pnlDisplay.TabIndex = 21;
            // 
            // pnlWebBrowser
            // 
            this.pnlWebBrowser.Controls.Add(this.userWebBrowserControl);
            this.pnlWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlWebBrowser.Location = new System.Drawing.Point(0, 0);
            this.pnlWebBrowser.Margin = new System.Windows.Forms.Padding(0);
            this.pnlWebBrowser.Name = "pnlWebBrowser";
            this.pnlWebBrowser.Size = new System.Drawing.Size(698, 502);
            this.pnlWebBrowser.TabIndex = 2;
            // 
            // userWebBrowserControl
            // 
            this.userWebBrowserControl.BackColor = System.Drawing.Color.Transparent;
            this.userWebBrowserControl.BlnShowOrHideWebBrowserTab = true;
            this.userWebBrowserControl.BlnTagClear = false;
            this.userWebBrowserControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userWebBrowserControl.Location = new System.Drawing.Point(0, 0);
            this.userWebBrowserControl.Margin = new System.Windows.Forms.Padding(0);
            this.userWebBrowserControl.MeIHtmlCommHistoryRecord = null;
            this.userWebBrowserControl.MeIHtmlCommSearchRecord = null;
            this.userWebBrowserControl.MeIHtmlScriptHistoryRecord = null;
            this.userWebBrowserControl.MeIHtmlScriptSearchRecord = null;
            this.userWebBrowserControl.MessageCount = 0;
            this.userWebBrowserControl.Name = "userWebBrowserControl";
            this.userWebBrowserControl.Size = new System.Drawing.Size(698, 502);
            this.userWebBrowserControl.TabIndex = 0;
            // 
            // pnlNavigationPage
            // 
            this.pnlNavigationPage.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlNavigationPage.BackgroundImage")));
            this.pnlNavigationPage.Controls.Add(this.userNavigatePageSearchControl);
            this.pnlNavigationPage.Controls.Add(this.userNavigatePageDisPlayControl);
            this.pnlNavigationPage.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlNavigationPage.Location = new System.Drawing.Point(0, 502);
            this.pnlNavigationPage.Name = "pnlNavigationPage";
            this.pnlNavigationPage.Size = new System.Drawing.Size(698, 33);
            this.pnlNavigationPage.TabIndex = 1;
            this.pnlNavigationPage.Resize += new System.EventHandler(this.pnlNavigationPage_Resize);
            // 
            // userNavigatePageSearchControl
            // 
            this.userNavigatePageSearchControl.BackColor = System.Drawing.Color.Transparent;
            this.userNavigatePageSearchControl.CurrentPage = 0;
            this.userNavigatePageSearchControl.LabPageCountValue = null;
            this.userNavigatePageSearchControl.Location = new System.Drawing.Point(180, -13);
            this.userNavigatePageSearchControl.MaxPage = 1;
            this.userNavigatePageSearchControl.MessageCount = 0;
            this.userNavigatePageSearchControl.Name = "userNavigatePageSearchControl";
            this.userNavigatePageSearchControl.PerPageMessageNumber = 0;
            this.userNavigatePageSearchControl.Size = new System.Drawing.Size(265, 62);
            this.userNavigatePageSearchControl.TabIndex = 22;
            this.userNavigatePageSearchControl.TboxPageTextValue = "";
            // 
            // userNavigatePageDisPlayControl
            // 
            this.userNavigatePageDisPlayControl.BackColor = System.Drawing.Color.Transparent;
            this.userNavigatePageDisPlayControl.CurrentPage = 0;
            this.userNavigatePageDisPlayControl.LabPageCountValue = null;
            this.userNavigatePageDisPlayControl.Location = new System.Drawing.Point(180, -13);
            this.userNavigatePageDisPlayControl.MaxPage = 1;
            this.userNavigatePageDisPlayControl.MessageCount = 0;
            this.userNavigatePageDisPlayControl.Name = "userNavigatePageDisPlayControl";
            this.userNavigatePageDisPlayControl.PerPageMessageNumber = 0;
            this.userNavigatePageDisPlayControl.Size = new System.Drawing.Size(265, 57);
            this.userNavigatePageDisPlayControl.TabIndex = 22;
            this.userNavigatePageDisPlayControl.TboxPageTextValue = "";
            // 
            // pnlNavigateTree
            // 
            this.pnlNavigateTree.Controls.Add(this.userNavigateTreeControl);
            this.pnlNavigateTree.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlNavigateTree.Location = new System.Drawing.Point(0, 65);
            this.pnlNavigateTree.Name = "pnlNavigateTree";
            this.pnlNavigateTree.Size = new System.Drawing.Size(188, 535);
            this.pnlNavigateTree.TabIndex = 20;
            // 
            // userNavigateTreeControl
            // 
            this.userNavigateTreeControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.userNavigateTreeControl.BackColor = System.Drawing.Color.Transparent;
            this.userNavigateTreeControl.BlnShowOrHideNavigateTree = false;
            this.userNavigateTreeControl.CurrentUser = null;
            this.userNavigateTreeControl.Location = new System.Drawing.Point(2, 0);
            this.userNavigateTreeControl.MeIFrameworkWindow = null;
            this.userNavigateTreeControl.MeIHistoryManager = null;
            this.userNavigateTreeControl.Name = "userNavigateTreeControl";
            this.userNavigateTreeControl.NavigateTreeContextMenuStrip = null;
            this.userNavigateTreeControl.NavigetTreeImagelist = null;
            this.userNavigateTreeControl.SelectTag = false;
            this.userNavigateTreeControl.Size = new System.Drawing.Size(192, 532);
            this.userNavigateTreeControl.TabIndex = 19;
            this.userNavigateTreeControl.TagRefesh = false;
            this.userNavigateTreeControl.TnNewSelectNode = null;
            this.userNavigateTreeControl.TnSelectNode = null;
            // 
            // pnlOperate
            // 
            this.pnlOperate.BackColor = System.Drawing.Color.DimGray;
            this.pnlOperate.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlOperate.BackgroundImage")));
            this.pnlOperate.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pnlOperate.Controls.Add(this.pBoxSplit);
            this.pnlOperate.Controls.Add(this.userSearchContextControl);
            this.pnlOperate.Controls.Add(this.userToolBarControl);
            this.pnlOperate.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlOperate.Location = new System.Drawing.Point(0, 0);
            this.pnlOperate.Name = "pnlOperate";
            this.pnlOperate.Size = new System.Drawing.Size(886, 65);
            this.pnlOperate.TabIndex = 0;
            // 
            // pBoxSplit
            // 
            this.pBoxSplit.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.pBoxSplit.BackColor = System.Drawing.Color.Transparent;
            this.pBoxSplit.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pBoxSplit.BackgroundImage")));
            this.pBoxSplit.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.pBoxSplit.Location = new System.Drawing.Point(389, 4);
            this.pBoxSplit.Name = "pBoxSplit";
            this.pBoxSplit.Size = new System.Drawing.Size(10, 52);
            this.pBoxSplit.TabIndex = 19;
            this.pBoxSplit.TabStop = false;
            // 
            // userSearchContextControl
            // 
            this.userSearchContextControl.BackColor = System.Drawing.Color.Transparent;
            this.userSearchContextControl.Location = new System.Drawing.Point(397, 13);
            this.userSearchContextControl.MeSearchRange = SearchRange.All;
            this.userSearchContextControl.Name = "userSearchContextControl";
            this.userSearchContextControl.OldSearchRange = SearchRange.All;
            this.userSearchContextControl.SearchValue = "";
            this.userSearchContextControl.Size = new System.Drawing.Size(481, 33);
            this.userSearchContextControl.StrSearchRange = "全部";
            this.userSearchContextControl.TabIndex = 1;
            this.userSearchContextControl.TnSelectNode = null;
            // 
            // userToolBarControl
            // 
            this.userToolBarControl.BackColor = System.Drawing.Color.Transparent;
            this.userToolBarControl.DeleteEnable = true;
            this.userToolBarControl.ExportEnable = true;
            this.userToolBarControl.ImportEnable = true;
            this.userToolBarControl.Location = new System.Drawing.Point(2, -3);
            this.userToolBarControl.Name = "userToolBarControl";
            this.userToolBarControl.RefreshEnable = true;
            this.userToolBarControl.Size = new System.Drawing.Size(383, 66);
            this.userToolBarControl.TabIndex = 18;
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "SendFile");
            this.imageList.Images.SetKeyName(1, "Player");
            this.imageList.Images.SetKeyName(2, "OpenfolderHS");
            this.imageList.Images.SetKeyName(3, "File");
            this.imageList.Images.SetKeyName(4, "FetionTransmitSMS");
            this.imageList.Images.SetKeyName(5, "NewFolderHS");
            this.imageList.Images.SetKeyName(6, "Contact");
            this.imageList.Images.SetKeyName(7, "ChatFriendPlayer");
            this.imageList.Images.SetKeyName(8, "Default");
            this.imageList.Images.SetKeyName(9, "Group");
            this.imageList.Images.SetKeyName(10, "AddBuddy");
            this.imageList.Images.SetKeyName(11, "System");
            this.imageList.Images.SetKeyName(12, "InviteJoinGroup");
            this.imageList.Images.SetKeyName(13, "DirectSMSFolder");
            this.imageList.Images.SetKeyName(14, "Myself");
            this.imageList.Images.SetKeyName(15, "DirectSMS");
            // 
            // HistoryManageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.BaseHeight = 634;
            this.BaseWidth = 902;
            this.ClientSize = new System.Drawing.Size(894, 600);
            this.Controls.Add(this.pnlMain);
            this.DisplayLocation = new System.Drawing.Point(253, 150);
            this.DisplaySize = new System.Drawing.Size(902, 634);
            this.Location = new System.Drawing.Point(253, 150);
            this.MinimumSize = new System.Drawing.Size(894, 600);
            this.Name = "HistoryManageForm";
            this.Padding = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Load += new System.EventHandler(this.HistoryManageForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.HistoryManageForm_FormClosing);
            this.pnlMain.ResumeLayout(false);
            this.pnlDisplay.ResumeLayout(false);
            this.pnlWebBrowser.ResumeLayout(false);
            this.pnlNavigationPage.ResumeLayout(false);
            this.pnlNavigateTree.ResumeLayout(false);
            this.pnlOperate.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pBoxSplit)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
