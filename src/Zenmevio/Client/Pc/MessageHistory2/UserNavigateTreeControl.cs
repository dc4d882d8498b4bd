/*
 * Hosts a collapsible history navigation tree: a TreeView of players and message categories, a
 * narrow panel of show/hide buttons, and a right-click menu whose items are set for each clicked
 * node. A node's Tag decides its handling: a Player or MessageType gets a message count from the
 * history manager and the context menu, while a string Tag gets no menu. Most tree and menu events
 * are re-raised through the public events after local work, and delete, refresh and export are
 * passed out to the host through those events. MeIFrameworkWindow, MeIHistoryManager and
 * CurrentUser must be assigned before a node is clicked or the menu is used, and AddTreeNode also
 * needs the framework window.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using WelreTia;
using Zenmevio.Client.Pc.Controls;
using WelreTia.History;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    /// <summary>
    /// Tracks two nodes: the tree's selected node (TnSelectNode) and the last clicked node
    /// (TnNewSelectNode). The context menu acts on the clicked node, and the Refresh item compares
    /// the two to choose between selecting and refreshing.
    /// </summary>
    public class UserNavigateTreeControl : UserControl
    {
        #region Const Value

        /// <summary>
        /// The closed and open folder keys equal the literals that AfterExpand and AfterCollapse
        /// swap between, so changing one side alone stops the folder icons from toggling.
        /// </summary>
        private const string CStrGroupContactNodeImageKey = "NewFolderHS";
        private const string CStrGroupContactNodeSelectedImageKey = "NewFolderHS";
        private const string CStrDirectNoteNodeTag = "DIRECTNOTE";
        private const string CStrAddNodeParentImageKey = "OpenfolderHS";
        private const string CStrAddNodeParentSelectedImageKey = "OpenfolderHS";
        private const string CstrSendMI = "发送即时消息...";
        private const string CstrSendSelfMI = "给自己发送短信...";
        private const string CstrSendGoupMI = "发送群消息...";
        private const string CstrContact = "CONTACT";
        private const string CstrUser = "USER";
        private const string CstrGroup = "GROUP";
        /// <summary>
        /// Keys that AddTreeNode reads from the caller's dictionary; each one read must be present
        /// or the indexer throws KeyNotFoundException, and the direct-note key is read only when
        /// the user has the direct SMS capability.
        /// </summary>
        private const string CStrTreeNodeCurrentUserKey = "Me";
        private const string CStrTreeNodeContactNodeKey = "ContactNode";
        private const string CStrTreeNodeGroupNodeKey = "GroupNode";
        private const string CStrTreeNodeDirectNoteNodeKey = "DirectNoteNode";
        private const string CStrTreeNodeSystemKey = "System";

        #endregion

        #region Members

        private IFrameworkWindow mIFrameworkWindow;
        private IHistoryManager mIHistoryManager;
        private User currentUser;
        /// <summary>
        /// Holds the direction for the next ShowOrHideNavigationTree call, which inverts it after
        /// acting, so after BlnShowOrHideNavigateTree is set this field holds the opposite of the
        /// value set.
        /// </summary>
        private bool blnShowOrHide = false;
        /// <summary>
        /// Cached copy of the tree's SelectedNode, refreshed each time the TnSelectNode getter
        /// runs.
        /// </summary>
        private TreeNode tnSelectNode;
        /// <summary>
        /// Node most recently clicked with either mouse button; the context menu handlers act on
        /// this node, not on the tree's selection.
        /// </summary>
        private TreeNode tnNewSelectNode;
        private ContextMenuStrip contextMenuStripObj;
        private ImageList imagelist;

        /// <summary>
        /// True when the tree's selection equals the last clicked node, recomputed in
        /// playerNavigation_AfterSelect.
        /// </summary>
        private bool boolSelectTag;//判断否选中

        /// <summary>
        /// Set on a right-click when the delete item's enabled state differs from what it was
        /// before that click; read and reset through TagRefesh.
        /// </summary>
        private bool blnRefesh = false;

        #endregion

        #region Event

        /// <summary>
        /// 菜单打开事件
        /// </summary>
        public event EventHandler ShowNavigateTreeClick;

        public event EventHandler HideNavigateTreeClick;

        public event TreeViewEventHandler NavigateTreeAfterCollapse;

        public event TreeViewEventHandler NavigateTreeAfterSelect;

        public event TreeViewEventHandler NavigateTreeAfterExpand;

        public event TreeNodeMouseClickEventHandler NavigateTreeNodeMouseClick;

        public event DeleteHistoryEventHandler NavigateTreeDeleteHistory;

        public event RefreshHistoryEventHandler NavigateTreeRefresh;

        public event ExportHistoryEventHandler NavigateTreeExportHistory;

        public event ToolStripDropDownClosedEventHandler NavigateTreeMenuClosed;

        public event System.ComponentModel.CancelEventHandler NavigateTreeMenuOpening;

        public event ToolStripItemClickedEventHandler NavigateTreeMenuItemClicked;

        #endregion

        #region Preoperty

        /// <summary>
        /// 主框架
        /// </summary>
        public IFrameworkWindow MeIFrameworkWindow
        {
            get
            {
                return mIFrameworkWindow;
            }
            set
            {
                mIFrameworkWindow = value;
            }
        }

        /// <summary>
        /// 历史接口
        /// </summary>
        public IHistoryManager MeIHistoryManager
        {
            get
            {
                return mIHistoryManager;
            }
            set
            {
                mIHistoryManager = value;
            }
        }

        /// <summary>
        /// 当前选中Node
        /// </summary>
        public TreeNode TnSelectNode
        {
            // Reads straight from the tree, so the value follows selection changes made by the
            // user and not only those made through this setter.
            get
            {
                tnSelectNode = playerNavigation.SelectedNode;
                return tnSelectNode;
            }
            set
            {
                tnSelectNode = value;
                playerNavigation.SelectedNode = tnSelectNode;
            }
        }

        /// <summary>
        /// 右键选择Node
        /// </summary>
        public TreeNode TnNewSelectNode
        {
            get
            {
                return tnNewSelectNode;
            }
            // Selecting the node in the tree raises AfterSelect if the selection changes, and
            // because the field is stored first, the two nodes compare equal there.
            set
            {
                tnNewSelectNode = value;
                playerNavigation.SelectedNode = tnNewSelectNode;
            }
        }

        /// <summary>
        /// 右键菜单
        /// </summary>
        public ContextMenuStrip NavigateTreeContextMenuStrip
        {
            get
            {
                return contextMenuStripObj;
            }
            // Attaching the menu to the tree makes it the one shown on right-click;
            // MouseClickGeneral assigns null for nodes with a string Tag so that no menu opens for
            // them.
            set
            {
                contextMenuStripObj = value;
                playerNavigation.ContextMenuStrip = contextMenuStripObj;
            }
        }

        /// <summary>
        /// 当前用户
        /// </summary>
        public User CurrentUser
        {
            get
            {
                return currentUser;
            }
            set
            {
                currentUser = value;
            }
        }

        /// <summary>
        /// 图片列表
        /// </summary>
        public ImageList NavigetTreeImagelist
        {
            get
            {
                return imagelist;
            }
            set
            {
                imagelist = value;
                playerNavigation.ImageList = imagelist;
            }
        }

        /// <summary>
        /// 获取或设置标识，显示或隐藏菜单树
        /// </summary>
        public bool BlnShowOrHideNavigateTree
        {
            get
            {
                return blnShowOrHide;
            }
            // Setting the flag resizes the control at once, and ShowOrHideNavigationTree then
            // inverts the field.
            set
            {
                blnShowOrHide = value;
                ShowOrHideNavigationTree();
            }
        }

        /// <summary>
        /// 菜单树集合
        /// </summary>
        public TreeNodeCollection TnCollection
        {
            get
            {
                return playerNavigation.Nodes;
            }
        }

        #endregion

        #region Construstors

        public UserNavigateTreeControl()
        {
            InitializeComponent();
        }

        #endregion

        #region Events

        /// <summary>
        /// 隐藏菜单树
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnHide_Click(object sender, EventArgs e)
        {
            BlnShowOrHideNavigateTree = false;
        }

        /// <summary>
        /// 显示菜单树
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnShow_Click(object sender, EventArgs e)
        {
            BlnShowOrHideNavigateTree = true;
        }

        /// <summary>
        /// Raises an event only when it has subscribers; ShowOrHideNavigationTree passes a null
        /// sender and null arguments through here.
        /// </summary>
        private void DoClick(EventHandler eventObj, Object sender, EventArgs e)
        {
            if (null != eventObj)
            {
                eventObj(sender, e);
            }
        }

        private void DoClick(TreeViewEventHandler eventObj, Object sender, TreeViewEventArgs e)
        {
            if (null != eventObj)
            {
                eventObj(sender, e);
            }
        }

        /// <summary>
        /// Disables export up front when the user does not save their info; this reads CurrentUser,
        /// so CurrentUser must be set whenever MeIFrameworkWindow is set before Load.
        /// </summary>
        private void UserNavigateTreeControl_Load(object sender, EventArgs e)
        {
            if (null != mIFrameworkWindow)
            {
                if (!CurrentUser.Configuration.UserSetting.SaveMyInfo)
                {
                    miExport.Enabled = false;
                }
            }
            SetMenuStyle();
        }

        private void SetMenuStyle()
        {
            cmTree.OwnerObject = "History";
        }

        /// <summary>
        /// 返回是否选中
        /// </summary>
        public bool SelectTag
        {
            get { return boolSelectTag; }
            set { boolSelectTag = value; }
        }

        /// <summary>
        /// Gives true only when the tree's selection equals the last clicked node, as after the
        /// menu's Open or Refresh items assign TnSelectNode from it; any selection that leaves the
        /// two nodes different gives false.
        /// </summary>
        private void playerNavigation_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (TnSelectNode != TnNewSelectNode)
            {
                boolSelectTag = false;
            }
            else
            {
                boolSelectTag = true;
            }

            DoClick(NavigateTreeAfterSelect, sender, e);
        }

        /// <summary>
        /// 文件夹变为打开状态OpenfolderHS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void playerNavigation_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // Only folder nodes change icon: Player nodes keep their image, and nodes whose key is
            // anything but the closed-folder key are left alone.
            if (!(e.Node.Tag is WelreTia.Player) && e.Node.ImageKey == "NewFolderHS")
            {
                e.Node.ImageKey = "OpenfolderHS";
                e.Node.SelectedImageKey = "OpenfolderHS";
            }

            DoClick(NavigateTreeAfterExpand, sender, e);
        }

        /// <summary>
        /// 文件夹变为关闭状态NewFolderHS
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void playerNavigation_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            // Mirror of the expand handler: turns an open folder icon back into a closed one,
            // skipping Player nodes.
            if (!(e.Node.Tag is WelreTia.Player) && e.Node.ImageKey == "OpenfolderHS")
            {
                e.Node.ImageKey = "NewFolderHS";
                e.Node.SelectedImageKey = "NewFolderHS";
            }

            DoClick(NavigateTreeAfterCollapse, sender, e);
        }

        /// <summary>
        /// Both buttons record the clicked node and rebuild the menu state, but only a right-click
        /// updates the refresh flag and raises NavigateTreeNodeMouseClick. Example: delete was
        /// enabled for the previous node and the new node has 0 messages, so delete becomes
        /// disabled and blnRefesh becomes true.
        /// </summary>
        private void playerNavigation_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            bool blnTagOldDelEnable, blnTagNewDelEnable;

            if (e.Button == MouseButtons.Right)
            {
                MouseClickGeneral(e, out blnTagOldDelEnable, out blnTagNewDelEnable);
                if (blnTagNewDelEnable != blnTagOldDelEnable)
                {
                    blnRefesh = true;
                }
                else
                {
                    blnRefesh = false;
                }

                if (null != NavigateTreeNodeMouseClick)
                {
                    NavigateTreeNodeMouseClick(sender, e);
                }
            }
            else
            {
                MouseClickGeneral(e, out blnTagOldDelEnable, out blnTagNewDelEnable);
            }
        }

        /// <summary>
        /// Records the clicked node and sets up the shared menu for it, reporting miDelete's
        /// enabled state before and after. A string Tag gets no menu and leaves both outputs equal.
        /// Any other Tag, null included, gets cmTree: a Player has its count loaded from the
        /// history manager, a MessageType is treated as System, and anything else stays a Contact
        /// with zero messages.
        /// </summary>
        private void MouseClickGeneral(TreeNodeMouseClickEventArgs e, out bool blnTagOldDelEnable, out bool blnTagNewDelEnable)
        {
            tnNewSelectNode = e.Node;

            blnTagOldDelEnable = miDelete.Enabled;
            blnTagNewDelEnable = blnTagOldDelEnable;


            if (null != TnNewSelectNode
                && !(TnNewSelectNode.Tag is string))
            {

                NavigateTreeContextMenuStrip = cmTree;

                Player player = null;
                PlayerType type = PlayerType.Contact;
                int intMessagesCount = 0;

                if (TnNewSelectNode.Tag is Player)
                {
                    player = TnNewSelectNode.Tag as Player;
                    type = player.Type;
                    intMessagesCount = mIHistoryManager.LoadMessagesCount(player);
                }
                else if (TnNewSelectNode.Tag is MessageType)
                {
                    type = PlayerType.System;
                    intMessagesCount = mIHistoryManager.LoadMessagesCount((MessageType)TnNewSelectNode.Tag);
                }

                // Defaults for nodes without a Player: the send item is disabled and the separator
                // is shown, unless the System case below hides it.
                bool boolEnableOpenMenuItemDirectly = false;
                bool boolEnableOpenSeparator = true;

                /////////////////*****Enable and Visible for Menu******//////////////////////////
                if (null != player)
                {
                    //Me
                    if (player.InternalID.Equals(currentUser.InternalId))
                    {
                        if (!currentUser.IsLiteUser)
                        {
                            if (currentUser.CarrierStatus == CarrierStatus.Mobile)
                            {
                                boolEnableOpenMenuItemDirectly = false;
                            }
                            else
                            {
                                boolEnableOpenMenuItemDirectly = true;
                            }
                        }
                        else
                        {
                            boolEnableOpenMenuItemDirectly = false;
                        }
                        boolEnableOpenSeparator = true;
                    }
                    else
                    {
                        // For other players, OPS nodes follow the same Mobile rule, and any other
                        // type needs the player in the contact list, which decides the separator
                        // as well.
                        Contact contact = currentUser.ContactList.FindContactByInternalID(player.InternalID);
                        if (player.Type == PlayerType.OPS)
                        {
                            if (currentUser.CarrierStatus == CarrierStatus.Mobile)
                            {
                                boolEnableOpenMenuItemDirectly = false;
                            }
                            else
                            {
                                boolEnableOpenMenuItemDirectly = true;
                            }
                            boolEnableOpenSeparator = true;
                        }
                        else
                        {
                            boolEnableOpenMenuItemDirectly = (contact != null);
                            boolEnableOpenSeparator = (contact != null);
                        }

                    }
                }

                miDelete.Enabled = true;

                miSplit.Visible = boolEnableOpenSeparator;

                // A RetryTimesOut account status disables the send item whatever the node.
                if (currentUser.Status != UserAccountStatus.RetryTimesOut)
                {
                    miOperation.Enabled = boolEnableOpenMenuItemDirectly;
                }
                else
                {
                    miOperation.Enabled = false;
                }

                miOperation.Visible = true;

                // Sets the send item's label and tag by type. Group nodes hide the item, and
                // System nodes hide it too and set delete by Tag kind, though the count check
                // below decides delete's final state.
                switch (type)
                {
                    case PlayerType.Contact: ///////Contact
                        miOperation.Text = CstrSendMI;
                        miOperation.Tag = CstrContact;
                        break;
                    case PlayerType.User: ///////User*
                        miOperation.Text = CstrSendSelfMI;
                        miOperation.Tag = CstrUser;
                        break;
                    case PlayerType.Group: ////Group
                        miOperation.Text = CstrSendGoupMI;
                        miOperation.Tag = CstrGroup;
                        miOperation.Visible = false;
                        break;
                    case PlayerType.OPS://ops
                        miOperation.Text = "发送直接短信";
                        miOperation.Tag = "直接短信";
                        miOperation.Visible = true;
                        break;
                    case PlayerType.System://system
                        if (TnNewSelectNode.Tag is MessageType)
                        {
                            miDelete.Enabled = true;
                            miSplit.Visible = false;
                        }
                        else
                        {
                            miDelete.Enabled = false;
                            miSplit.Visible = false;
                        }
                        miOperation.Visible = false;
                        break;
                    default:
                        break;
                }

                // Delete follows only the message count, overriding the choices above: with 3
                // stored messages it is enabled, with 0 it is disabled. Export follows the count
                // only when SaveMyInfo is on; otherwise it is left as it was, and Load disabled
                // it.
                if (mIFrameworkWindow.AccountManager.CurrentUser.Configuration.UserSetting.SaveMyInfo)
                {
                    miExport.Enabled = (intMessagesCount > 0 ? true : false);
                    miDelete.Enabled = (intMessagesCount > 0 ? true : false);

                    blnTagNewDelEnable = miDelete.Enabled;
                    return;
                }
                else
                {
                    miDelete.Enabled = (intMessagesCount > 0 ? true : false);

                    blnTagNewDelEnable = miDelete.Enabled;
                    return;
                }
            }
            else
            {
                NavigateTreeContextMenuStrip = null;

            }


            return;
        }


        /// <summary>
        /// 获取或设置一个标识，是否刷新
        /// </summary>
        public bool TagRefesh
        {
            get
            {
                return blnRefesh;
            }
            set
            {
                blnRefesh = value;
            }
        }

        #endregion

        #region Operations
        /// <summary>
        /// 显示或隐藏菜单树
        /// </summary>
        private void ShowOrHideNavigationTree()
        {
            // Shown: the tree is 180 wide, so the control is 185 with the 5-pixel panel set in the
            // designer. Hidden: the tree is 1 wide and the control 6. Each branch swaps which
            // button is visible and raises its event after inverting the field.
            if (blnShowOrHide)
            {
                btnShow.Visible = false;
                btnHide.Visible = true;
                playerNavigation.Width = 180;
                Width = pnlShowORHide.Width + playerNavigation.Width;
                blnShowOrHide = false;

                DoClick(ShowNavigateTreeClick, null, null);
            }
            else 
            {
                btnShow.Visible = true;
                btnHide.Visible = false;
                playerNavigation.Width = 1;
                Width = pnlShowORHide.Width + playerNavigation.Width;
                blnShowOrHide = true;

                DoClick(HideNavigateTreeClick, null, null);
            }
        }


        /// <summary>
        /// 改变联系人类型时，更新导航树上面对应节点的联系人
        /// </summary>
        public void ChangePlayerType(ContactTypeChangedEventArgs e)
        {
            // Nothing changes when the raw URI is the same. Otherwise each root is searched for a
            // Player whose InternalID equals the old raw URI, and the first match under each root
            // gets a new Player with the new contact's InternalId and the old name, type and
            // status.
            if (e.NewContactInstance.Uri.Raw.Equals(e.OldContactInstance.Uri.Raw))
            { 
                return ;
            }
            foreach (TreeNode node in playerNavigation.Nodes)
            { 
                TreeNode foundNode=this.FindPlayer(node,e.OldContactInstance.Uri.Raw);
                if (foundNode != null && foundNode.Tag is Player)
                {
                    Player old_player = foundNode.Tag as Player;
                    foundNode.Tag = new Player(e.NewContactInstance.InternalId, old_player.Name, old_player.Type, old_player.Status);
                }
            }

        }

        /// <summary>
        /// Depth-first search that checks a node before its children and returns the first node
        /// whose Player tag has the given InternalID, or null when none matches.
        /// </summary>
        private TreeNode FindPlayer(TreeNode baseNode, string uri)
        {
            try
            {
                if (baseNode.Tag is Player)
                {

                    Player player = baseNode.Tag as Player;
                    if (player.InternalID == uri)
                    {
                        return baseNode;
                    }
                }
            }
            catch { }
            foreach (TreeNode node in baseNode.Nodes)
            {
                TreeNode temp = this.FindPlayer(node, uri);
                if (temp != null)
                {
                    return temp;
                }
            }
            return null;

        }
        /// <summary>
        /// 更改选择节点颜色
        /// </summary>
        public void ChangeSelectNodeColor(bool blnOpenOrClose)
        {
            // Swaps the clicked node's colours against the tree's own while the menu is open and
            // restores them on close; does nothing until a node has been clicked.
            if (tnNewSelectNode != null)
            {
                if (blnOpenOrClose)
                {
                    tnNewSelectNode.ForeColor = playerNavigation.BackColor;
                    tnNewSelectNode.BackColor = playerNavigation.ForeColor;
                }
                else
                {
                    tnNewSelectNode.ForeColor = playerNavigation.ForeColor;
                    tnNewSelectNode.BackColor = playerNavigation.BackColor;
                }
            }
        }

        /// <summary>
        /// 替换所有节点
        /// </summary>
        /// <param name="mDictionary"></param>
        public void AddTreeNode(Dictionary<string, TreeNode> mDictionary)
        {
            // Replaces the roots in a fixed order: current user, contacts, groups, then the
            // direct-note node only when the current user has E_DirectSms, and system last.
            playerNavigation.Nodes.Clear();
            playerNavigation.Nodes.Insert(0, mDictionary[CStrTreeNodeCurrentUserKey]);
            playerNavigation.Nodes.Insert(1, mDictionary[CStrTreeNodeContactNodeKey]);
            playerNavigation.Nodes.Insert(2, mDictionary[CStrTreeNodeGroupNodeKey]);
            if (mIFrameworkWindow.AccountManager.CurrentUser.Capability.E_DirectSms)
            {
                playerNavigation.Nodes.Insert(3, mDictionary[CStrTreeNodeDirectNoteNodeKey]);
            }
            // System goes last, after three nodes when the direct-SMS node is skipped (Mono's
            // Insert does not clamp an index past the end).
            playerNavigation.Nodes.Add(mDictionary[CStrTreeNodeSystemKey]);
        }

        public void InitHide()
        {
        }
        #endregion

        #region Initalization
        public void IniTreeNode()
        {

        }
        #endregion

        #region ContextMenuStip Events
        /// <summary>
        /// 右键菜单关闭事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmTree_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            // Undoes the highlight that cmTree_Opening applied before forwarding the close.
            ChangeSelectNodeColor(false);

            if (null != NavigateTreeMenuClosed)
            {
                NavigateTreeMenuClosed(sender, e);
            }
        }

        /// <summary>
        /// 右键菜单点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmTree_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Each item gets its own check, and NavigateTreeMenuItemClicked is raised afterwards
            // for every clicked item. Open selects the clicked node, which raises AfterSelect.
            if (e.ClickedItem == miOpen)
            {
                TnSelectNode = TnNewSelectNode;
            }

            if (e.ClickedItem == miDelete)
            {
                if (null != NavigateTreeDeleteHistory)
                {
                    NavigateTreeDeleteHistory(tnNewSelectNode);
                }
            }

            // Refresh on the node that is already selected raises NavigateTreeRefresh; on any
            // other node it only selects that node, so AfterSelect and NavigateTreeAfterSelect
            // fire instead.
            if (e.ClickedItem == miRefresh)
            {
                if (TnSelectNode == TnNewSelectNode)
                {
                    if (null != NavigateTreeRefresh)
                    {
                        NavigateTreeRefresh();
                    }
                }
                else
                {
                    TnSelectNode = TnNewSelectNode;
                }
            }

            if (e.ClickedItem == miOperation)
            {
                Player player = TnNewSelectNode.Tag as Player;
                if (null != player)
                {
                    WelreTia.Contact contact;
                    string strSMSNumber;
                    Contact smsContact;
                    PersonalGroup group;
                    switch (player.Type)
                    {
                        case PlayerType.Contact: ///////Contact
                            // With the server limit flag off, the contact must be found in the
                            // contact list and its URI is used, and nothing starts if it is
                            // missing; with the flag on, the player's InternalID goes to
                            // StartConversation directly.
                            if (!FuncLimitedSetting.Server0630Limited)
                            { 
                                contact = this.CurrentUser.ContactList.FindContactByInternalID(player.InternalID);
                                if (null == contact) { break; }
                                mIFrameworkWindow.ConversationManager.StartConversation(this,
                                    ConversationOperation.InstanceChat,
                                    new string[] { contact.Uri.Raw });
                            }
                            else
                            { 
                            mIFrameworkWindow.ConversationManager.StartConversation(this,
                                    ConversationOperation.InstanceChat,
                                    new string[] { player.InternalID });
                            
                            }

                            break;
                        case PlayerType.User: ///////User  
                            mIFrameworkWindow.ConversationManager.StartConversation(this,
                                ConversationOperation.SendMessage, new string[] { currentUser.Uri.Raw });
                            break;
                        // OPS players need an InternalID holding at least one ':', and the text
                        // between the first and second colon is used as the number, so "a:123"
                        // gives "123"; an ID with no colon throws IndexOutOfRangeException.
                        case PlayerType.OPS:
                            //发送直接短信
                            strSMSNumber = player.InternalID.Split(':')[1];
                            smsContact = CurrentUser.ContactList.FindOrCreateStranger(strSMSNumber);
                            mIFrameworkWindow.ConversationManager.StartDirectSms(this, smsContact, strSMSNumber);
                            break;
                        case PlayerType.Group: ////Group
                            // A null group means the user is not in the group, and an error box is
                            // shown instead of a conversation.
                            group = mIFrameworkWindow.AccountManager.CurrentUser.PersonalGroups[player.InternalID];
                            if (null != group)
                            {
                                mIFrameworkWindow.PersonalGroupManager.StartGroupConversation(this, group, ConversationOperation.InstanceChat);
                            }
                            else
                            {
                                mIFrameworkWindow.UnifiedMessageBox.ShowError("您不是该群成员，无法发送群消息。");
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            if (e.ClickedItem == miExport)
            {
                if (null != NavigateTreeExportHistory)
                {
                    NavigateTreeExportHistory(tnNewSelectNode);
                }
            }

            if (null != NavigateTreeMenuItemClicked)
            {
                NavigateTreeMenuItemClicked(sender, e);
            }
        }

        /// <summary>
        /// 右键菜单打开事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmTree_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Highlights the clicked node while the menu is open; handlers of
            // NavigateTreeMenuOpening can cancel the opening through e.
            ChangeSelectNodeColor(true);

            if (null != NavigateTreeMenuOpening)
            {
                NavigateTreeMenuOpening(sender, e);
            }
        }
        #endregion

        #region Component Designer

        private System.ComponentModel.IContainer components = null;
        private TreeView playerNavigation;
        private Panel pnlShowORHide;
        private UButton btnHide;
        private UButton btnShow;
        private menu_widget cmTree;
        private ToolStripMenuItem miOpen;
        private ToolStripMenuItem miRefresh;
        private ToolStripMenuItem miDelete;
        private ToolStripSeparator miSplit;
        private ToolStripMenuItem miOperation;
        private ToolStripMenuItem miExport;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the tree, the toggle panel and the six-item menu. The panel is added before the
        /// tree, so with both docked left the tree takes the left edge and the panel sits to its
        /// right at x=180, matching their Locations. The tree keeps its selection visible without
        /// focus, and its four event handlers feed the public events.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserNavigateTreeControl));
            this.playerNavigation = new System.Windows.Forms.TreeView();
            this.pnlShowORHide = new System.Windows.Forms.Panel();
            this.btnHide = new Zenmevio.Client.Pc.Controls.UButton();
            this.btnShow = new Zenmevio.Client.Pc.Controls.UButton();
            this.cmTree = new Zenmevio.Client.Pc.BizControls.menu_widget(this.components, true);
            this.miOpen = new System.Windows.Forms.ToolStripMenuItem();
            this.miRefresh = new System.Windows.Forms.ToolStripMenuItem();
            this.miDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.miSplit = new System.Windows.Forms.ToolStripSeparator();
            this.miOperation = new System.Windows.Forms.ToolStripMenuItem();
            this.miExport = new System.Windows.Forms.ToolStripMenuItem();
            this.pnlShowORHide.SuspendLayout();
            this.cmTree.SuspendLayout();
            this.SuspendLayout();
            // 
            // playerNavigation
            // 
            this.playerNavigation.BackColor = System.Drawing.Color.White;
            this.playerNavigation.Dock = System.Windows.Forms.DockStyle.Left;
            this.playerNavigation.FullRowSelect = true;
            this.playerNavigation.HideSelection = false;
            this.playerNavigation.ItemHeight = 20;
            this.playerNavigation.Location = new System.Drawing.Point(0, 0);
            this.playerNavigation.Name = "playerNavigation";
            this.playerNavigation.ShowNodeToolTips = true;
            this.playerNavigation.Size = new System.Drawing.Size(180, 578);
            this.playerNavigation.TabIndex = 4;
            this.playerNavigation.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.playerNavigation_AfterCollapse);
            this.playerNavigation.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.playerNavigation_AfterSelect);
            this.playerNavigation.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.playerNavigation_NodeMouseClick);
            this.playerNavigation.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.playerNavigation_AfterExpand);
            // 
            // pnlShowORHide
            // 
            this.pnlShowORHide.BackColor = System.Drawing.Color.Transparent;
            this.pnlShowORHide.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlShowORHide.BackgroundImage")));
            this.pnlShowORHide.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pnlShowORHide.Controls.Add(this.btnHide);
            this.pnlShowORHide.Controls.Add(this.btnShow);
            this.pnlShowORHide.Dock = System.Windows.Forms.DockStyle.Left;
            this.pnlShowORHide.Location = new System.Drawing.Point(180, 0);
            this.pnlShowORHide.Margin = new System.Windows.Forms.Padding(0);
            this.pnlShowORHide.Name = "pnlShowORHide";
            this.pnlShowORHide.Size = new System.Drawing.Size(5, 578);
            this.pnlShowORHide.TabIndex = 5;
            // 
            // btnHide
            // 
            this.btnHide.BackColor = System.Drawing.Color.Transparent;
            this.btnHide.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnHide.BackgroundImage")));
            this.btnHide.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnHide.DisabledBackgroundImage = null;
            this.btnHide.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnHide.FlatAppearance.BorderSize = 0;
            this.btnHide.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnHide.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnHide.HoverBackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnHide.HoverBackgroundImage")));
            this.btnHide.Location = new System.Drawing.Point(0, 0);
            this.btnHide.Margin = new System.Windows.Forms.Padding(0);
            this.btnHide.Name = "btnHide";
            this.btnHide.NormalBackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnHide.NormalBackgroundImage")));
            this.btnHide.PushedBackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnHide.PushedBackgroundImage")));
            this.btnHide.Size = new System.Drawing.Size(5, 578);
            this.btnHide.TabIndex = 2;
            this.btnHide.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnHide.UseVisualStyleBackColor = false;
            this.btnHide.Click += new System.EventHandler(this.btnHide_Click);
            // 
            // btnShow
            // 
            this.btnShow.BackColor = System.Drawing.Color.Transparent;
            this.btnShow.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnShow.BackgroundImage")));
            this.btnShow.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnShow.DisabledBackgroundImage = null;
            this.btnShow.Dock = System.Windows.Forms.DockStyle.Fill;
            this.btnShow.FlatAppearance.BorderSize = 0;
            this.btnShow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnShow.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnShow.HoverBackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnShow.HoverBackgroundImage")));
            this.btnShow.Location = new System.Drawing.Point(0, 0);
            this.btnShow.Name = "btnShow";
            this.btnShow.NormalBackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnShow.NormalBackgroundImage")));
            this.btnShow.PushedBackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnShow.PushedBackgroundImage")));
            this.btnShow.Size = new System.Drawing.Size(5, 578);
            this.btnShow.TabIndex = 2;
            this.btnShow.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnShow.UseVisualStyleBackColor = false;
            this.btnShow.Click += new System.EventHandler(this.btnShow_Click);
            // 
            // cmTree
            // 
            this.cmTree.drop_to_down = true;
            this.cmTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.miOpen,
            this.miRefresh,
            this.miDelete,
            this.miSplit,
            this.miOperation,
            this.miExport});
            this.cmTree.Name = "cmTree";
            this.cmTree.OwnerObject = null;
            this.cmTree.Size = new System.Drawing.Size(161, 120);
            this.cmTree.UseMnemonic = true;
            this.cmTree.Closed += new System.Windows.Forms.ToolStripDropDownClosedEventHandler(this.cmTree_Closed);
            this.cmTree.Opening += new System.ComponentModel.CancelEventHandler(this.cmTree_Opening);
            this.cmTree.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.cmTree_ItemClicked);
            // 
            // miOpen
            // 
            this.miOpen.Name = "miOpen";
            this.miOpen.Size = new System.Drawing.Size(160, 22);
            this.miOpen.Text = "打开";
            // 
            // miRefresh
            // 
            this.miRefresh.Name = "miRefresh";
            this.miRefresh.Size = new System.Drawing.Size(160, 22);
            this.miRefresh.Text = "刷新";
            // 
            // miDelete
            // 
            this.miDelete.Name = "miDelete";
            this.miDelete.Size = new System.Drawing.Size(160, 22);
            this.miDelete.Text = "删除记录...";
            // 
            // miSplit
            // 
            this.miSplit.Name = "miSplit";
            this.miSplit.Size = new System.Drawing.Size(157, 6);
            // 
            // miOperation
            // 
            this.miOperation.Name = "miOperation";
            this.miOperation.Size = new System.Drawing.Size(160, 22);
            // 
            // miExport
            // 
            this.miExport.Name = "miExport";
            this.miExport.Size = new System.Drawing.Size(160, 22);
            this.miExport.Text = "导出历史记录...";
            // 
            // UserNavigateTreeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.pnlShowORHide);
            this.Controls.Add(this.playerNavigation);
            this.Name = "UserNavigateTreeControl";
            this.Size = new System.Drawing.Size(187, 578);
            this.Load += new System.EventHandler(this.UserNavigateTreeControl_Load);
            this.pnlShowORHide.ResumeLayout(false);
            this.cmTree.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
