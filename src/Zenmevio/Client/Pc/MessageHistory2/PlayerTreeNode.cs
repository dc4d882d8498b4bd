/*
 * Builds the WinForms tree of message-history entries for the current user: the user's own node,
 * contact folders, personal groups, and the direct SMS and system-history folders.
 * InitializePlayerList reads the players stored by the history manager and creates nodes for
 * current contacts and groups. Each player it matches is removed from that list, so the leftovers
 * become stranger or group entries. Portrait thumbnails are collected in MeImageList under the
 * same keys the nodes use as ImageKey. The finished root nodes are delivered through the
 * LoadFinish event, and SelectPlayer later searches the delivered collections to select and expand
 * a player's node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System;
using System.Collections.Generic;
using WelreTia;
using Zenmevio.Client.Utils;
using System.Threading;
using System.Drawing;
using WelreTia.History;
using Zenmevio.Utils;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    //定义树状列表的结构
    public class PlayerTreeNode
    {

        #region "常量及其变量"

        /// <summary>
        /// Separator in a direct SMS internal ID; PraseInternalId returns the second field between
        /// these separators.
        /// </summary>
        private const char CStrSplit = ':'; //常量符号

        private const string CStrUserNodeName = "我自己"; //当前用户的用户名
        private const string CStrContactNodeName = "联系人";//联系人节点名
        private const string CStrContactNodeTag = "CONTACT";    //节点标签
        private const string CStrContactNodeImageKey = "Contact";//图片
        private const string CStrContactNodeSelectedImageKey = "Contact";

        /// <summary>
        /// These five keys index mDictionary, which is the dictionary passed to LoadFinish
        /// handlers, and also the dictionary returned by StartTreeNode, so callers find each root
        /// node by them.
        /// </summary>
        private const string CStrTreeNodeContactNodeKey = "ContactNode"; //联系人节点键值
        private const string CStrTreeNodeGroupNodeKey = "GroupNode";     //群组节点键值
        private const string CStrTreeNodeDirectNoteNodeKey = "DirectNoteNode";//直接短信节点
        private const string CStrTreeNodeCurrentUserKey = "Me";          //当前用户节点键值
        private const string CStrTreeNodeSystemKey = "System";           //系统历史记录节点键值


        /// <summary>
        /// Same text as CStrContactNodeTag, so contact-group folders and the top contact node carry
        /// an identical string tag.
        /// </summary>
        private const string CStrGroupContactNodeTag = "CONTACT"; //分组上的节点标签
        private const string CStrGroupContactNodeImageKey = "NewFolderHS"; //图片
        private const string CStrGroupContactNodeSelectedImageKey = "NewFolderHS";

        private const string CStrGroupNodeName = "我的群";  //群节点名
        private const string CStrGroupNodeTag = "GROUP"; //群节点的标签
        private const string CStrGroupNodeImageKey = "Group";
        private const string CStrGroupNodeSelectedImageKey = "Group";


        private const string CStrChatFriendGroupNodeName = "陌生人"; //陌生人的组名
        private const string CStrChatFriendGroupNodeImageKey = "NewFolderHS";
        private const string CStrChatFriendGroupNodeSelectedImageKey = "NewFolderHS";


        private const string CStrDirectNoteNodeName = "直接短信";//直接短信节点名
        /// <summary>
        /// SelectPlayer recognises the direct SMS folder by comparing a node's Tag string with this
        /// value.
        /// </summary>
        private const string CStrDirectNoteNodeTag = "DIRECTNOTE";//直接短信节点标签
        private const string CStrDirectNoteNodeImageKey = "DirectSMSFolder";
        private const string CStrDirectNoteNodeSelectedImageKey = "DirectSMSFolder";
        private const string CStrDirectNoteNodeChildImageKey = "DirectSMS";
        private const string CStrDirectNoteNodeChildSelectedImageKey = "DirectSMS";


        private const string CStrSystemNodeName = "其他历史记录";//系统历史记录节点名
        /// <summary>
        /// SelectPlayer recognises the system-history folder by comparing a node's Tag string with
        /// this value.
        /// </summary>
        private const string CStrSystemNodeTag = "SYSTEM";
        private const string CStrSystemNodeImageKey = "Default";
        private const string CStrSystemNodeSelectedImageKey = "Default";
        private const string CStrSystemMessageNodeName = "系统消息";
        private const string CStrSystemMessageNodeImageKey = "System";
        private const string CStrSystemMessageNodeSelectedImageKey = "System";
        private const string CStrSystemBuddyNodeName = "添加好友记录";
        private const string CStrSystemBuddyNodeImageKey = "AddBuddy";
        private const string CStrSystemBuddyNodeSelectedImageKey = "AddBuddy";
        private const string CStrSystemSendFileNodeName = "发送文件记录";
        private const string CStrSystemSendFileNodeImageKey = "SendFile";
        private const string CStrSystemSendFileNodeSelectedImageKey = "SendFile";
        private const string CStrSystemInviteJoinGroupNodeName = "邀请好友加入群";
        private const string CStrSystemInviteJoinGroupNodeImageKey = "InviteJoinGroup";
        private const string CStrSystemInviteJoinGroupNodeSelectedImageKey = "InviteJoinGroup";

        //一般对象节点的图片设置
        private const string CStrAddNodeParentImageKey = "OpenfolderHS";
        private const string CStrAddNodeParentSelectedImageKey = "OpenfolderHS";
        private const string CStrAddNodeChatPlayerImageKey = "ChatFriendPlayer";
        private const string CStrAddNodeChatPlayerSelectedImageKey = "ChatFriendPlayer";
        private const string CStrAddNodeImageKey = "Player";
        private const string CStrAddNodeSelectedImageKey = "Player";
        /// <summary>
        /// Source of the stored history players and direct SMS players read by
        /// InitializePlayerList.
        /// </summary>
        private IHistoryManager mIHistoryManager;
        private User currentUser;
        /// <summary>
        /// Last node matched by SelectPlayer; it keeps its old value when a later search finds
        /// nothing.
        /// </summary>
        private TreeNode tnSelectNode;
        /// <summary>
        /// Root nodes built by InitializePlayerList, keyed by the CStrTreeNode...Key constants; the
        /// same instance is cleared and refilled on each run.
        /// </summary>
        private Dictionary<string, TreeNode> mDictionary=new Dictionary<string, TreeNode>(); //数据
        /// <summary>
        /// Thumbnail cache keyed by contact internal ID, current user ID or group URI. The same
        /// string becomes the node's ImageKey. A key is added only once, so a later run keeps the
        /// first thumbnail even if the portrait has changed.
        /// </summary>
        private Dictionary<string, Image> mImageList;
        private IFrameworkWindow mIFrameworkWindow;
        /// <summary>
        /// Serves only as the out target of TryGetValue when checking whether a thumbnail is
        /// already cached.
        /// </summary>
        private Image helpImg;
        /// <summary>
        /// Handlers of LoadFinish, invoked with mDictionary once the tree is built.
        /// </summary>
        private LoadTreeFinish mLoadFinish;

        #endregion

        #region "属性"

       

        //名片夹的图片存储
        public Dictionary<string, Image> MeImageList
        {
            // Returns the cache itself, so thumbnails added by a later InitializePlayerList run
            // appear in the same dictionary.
            get { return mImageList; }
            private set { mImageList = value; }
        }
        
        #endregion

        #region "构造函数"

        /// <summary>
        /// Leaves the user, history manager and image cache unset; the tree-building methods
        /// dereference them, so they need an instance from the two-argument constructor.
        /// </summary>
        public PlayerTreeNode()
        {
            
        }


        /// <summary>
        /// Captures the account's current user and its history manager once, at construction.
        /// </summary>
        public PlayerTreeNode(IFrameworkWindow mIFrameworkWindow, ImageList imageList)
        {
            this.mIFrameworkWindow = mIFrameworkWindow;
            this.currentUser = this.mIFrameworkWindow.AccountManager.CurrentUser;
            mIHistoryManager = this.currentUser.HistoryManager;
            mImageList = new Dictionary<string, Image>();
        }

        #endregion

        public TreeNode TnSelectNode
        {
            get { return tnSelectNode; }
            private set { tnSelectNode = value; }
        }



        /// <summary>
        /// Depth-first search of parent for the node that stands for selectPlayer. On a hit it
        /// stores the node in tnSelectNode and returns true. Each enclosing call then expands its
        /// own node as the result unwinds, so the path down to the hit becomes visible. A null
        /// player returns false without touching tnSelectNode.
        /// </summary>
        private bool SelectPlayer(TreeNodeCollection parent, Player selectPlayer)
        {
            if (selectPlayer == null)
                return false;

            foreach (TreeNode node in parent)
            {
                if (node.Tag is Player)
                {

                    Player cp = node.Tag as Player;
                    // Player nodes match on InternalID alone, so the first node in depth-first
                    // order with that ID wins.
                    if (cp.InternalID == selectPlayer.InternalID)
                    {
                        tnSelectNode = node;
                        return true;
                    }
             
                }
                // A player whose InternalID equals the DirectSms enum name selects the direct SMS
                // folder itself. This folder test runs before the recursion into the folder's
                // children.
                if (node.Tag != null && node.Tag.ToString() == CStrDirectNoteNodeTag)
                {
                    if (selectPlayer.InternalID == PlayerType.DirectSms.ToString())
                    {
                        tnSelectNode = node;
                        node.Expand();
                        return true;
                    }
                }
                // Any player of type SystemMessage selects the system-history folder, whatever its
                // ID.
                if (node.Tag != null && node.Tag.ToString() == CStrSystemNodeTag)
                {
                    if (selectPlayer.Type == PlayerType.SystemMessage)
                    {
                        tnSelectNode = node;
                        node.Expand();
                        return true;
                    }
                }

                // Only nodes on the path to a hit are expanded; branches searched without success
                // stay as they were.
                if (SelectPlayer(node.Nodes, selectPlayer))
                {
                    node.Expand();
                    return true;
                }

            }
            return false;
        }


        //联系人，以“默认好友分组“的情况进行添加
        private void AddPlayer(TreeNode parent, List<Contact> playerList, ref IList<Player> mIList)
        {
            // Adds one node per contact under parent, sorted by display name, with a Player of
            // type Contact as Tag. Each such player is also removed from mIList, so it will not
            // reappear later as a stranger or leftover group. An exception is logged, and the
            // nodes added before it stay under parent.
            try
            {
                // List.Sort reorders playerList in place, so the caller's list is reordered too.
                playerList.Sort(ContactComparer.Instance);
                foreach (Contact onePlayer in playerList)
                {
                    Player cp = new Player(onePlayer.InternalId, onePlayer.DisplayName, PlayerType.Contact);
                    TreeNode tn = new TreeNode(onePlayer.DisplayName);
                    tn.Tag = cp;
                    parent.Nodes.Add(tn);//加入树状结构
                    // cp is a new object, so Contains and Remove depend on Player's equality; the
                    // count test only skips the search for an empty list.
                    if ((mIList != null)
                        && (mIList.Count != 0)
                        && (mIList.Contains(cp)))
                    {
                        mIList.Remove(cp);
                    }
                    if (onePlayer.PersonalInfo.Portrait != null)
                    {
                        // The using block disposes the portrait when it ends, including when the
                        // ID was already cached; only what TryGetSquareThumbnailImage returned
                        // before that is kept.
                        using (Image smallImage = onePlayer.PersonalInfo.Portrait)
                        {
                            if (!mImageList.TryGetValue(onePlayer.InternalId, out helpImg))
                            {

                                mImageList.Add(onePlayer.InternalId, ImageHelper.TryGetSquareThumbnailImage(smallImage, 16));
                            }                           
                        }
                        // The node's image key is the contact ID, which is the key under which its
                        // thumbnail is cached.
                        tn.ImageKey = onePlayer.InternalId;
                        tn.SelectedImageKey = onePlayer.InternalId;
                    }
                    else
                    {
                        // Without a portrait, the node falls back to the generic Player image key.
                        tn.ImageKey = CStrAddNodeImageKey;
                        tn.SelectedImageKey = CStrAddNodeParentSelectedImageKey;
                    }
                }

            }
            catch (Exception ex)
            {

                ClientLogger.WriteException(ex);

            }
        }

        //好友，陌生人，群和系统
        private void AddPlayer(TreeNode parent, IList<Player> playerList, PlayerType playerType)
        {
            // Fills parent in two passes. The first pass runs when parent's Tag holds the stranger
            // group's contact list: it adds one Contact node per contact and removes each matched
            // player from playerList. The second pass adds one node for every player left whose
            // Type equals playerType. ChatFriend and Group nodes get their own image keys, and
            // other types get none. A null parent returns before either pass.
            try
            {
                // Only a List<Player> is sorted, and the sort comes before the null check, so the
                // caller's list is reordered even when nothing is added.
                if (playerList is List<Player>)
                {
                    ((List<Player>)playerList).Sort(PlayerComparer.Instance);
                }
                if (parent == null)
                    return;

                try
                {
                    // This Tag is set by AddContactChildNode for the stranger group; these
                    // contacts are added in list order, not sorted as in the Contact overload.
                    if (parent.Tag is List<Contact>)
                    {
                        List<Contact> mContacts = parent.Tag as List<Contact>;
                        foreach (Contact onePlayer in mContacts)
                        {
                            Player cp = new Player(onePlayer.InternalId, onePlayer.DisplayName, PlayerType.Contact);
                            TreeNode tn = new TreeNode(onePlayer.DisplayName);
                            tn.Tag = cp;
                            parent.Nodes.Add(tn);//加入树状结构
                            if ((playerList != null)
                                 && (playerList.Count != 0)
                                  && (playerList.Contains(cp)))
                            {
                                playerList.Remove(cp);
                            }
                            if (onePlayer.PersonalInfo.Portrait != null)
                            {
                                using (Image smallImage = onePlayer.PersonalInfo.Portrait)
                                {
                                    if (!mImageList.TryGetValue(onePlayer.InternalId, out helpImg))
                                    {

                                        mImageList.Add(onePlayer.InternalId, ImageHelper.TryGetSquareThumbnailImage(smallImage, 16));
                                    }
                                }
                                tn.ImageKey = onePlayer.InternalId;
                                tn.SelectedImageKey = onePlayer.InternalId;
                            }
                            else
                            {
                                tn.ImageKey = CStrAddNodeImageKey;
                                tn.SelectedImageKey = CStrAddNodeParentSelectedImageKey;
                            }

                        }
                    }
                    else
                    {
                        Thread.Sleep(100);
                    }

                }
                catch (Exception)
                {

                }

                // Runs after the removals made here and by earlier steps, so only history players
                // without a contact or group node of their own are added; a null playerList throws
                // here and the outer catch logs it.
                foreach (Player p in playerList)
                {
                    if (p.Type == playerType)
                    {
                        TreeNode node = new TreeNode(p.Name);
                        node.Tag = p;
                        switch (playerType)
                        {
                            case PlayerType.ChatFriend:
                                node.ImageKey = CStrAddNodeChatPlayerImageKey;
                                node.SelectedImageKey = CStrAddNodeChatPlayerSelectedImageKey;
                                break;
                            case PlayerType.Group:
                                node.ImageKey = CStrGroupNodeImageKey;
                                node.SelectedImageKey = CStrGroupNodeSelectedImageKey;
                                break;
                        }
                        parent.Nodes.Add(node);


                    }
                }
            }
            catch (Exception ex)
            {

                ClientLogger.WriteException(ex);

            }

        }


        


        /********************加载树********************/
        private TreeNode AddMe(ref IList<Player> mIList)
        {
            // Builds the current-user node with a CurUser player as Tag and caches the user's
            // thumbnail under the user's internal ID. The matching player is removed from mIList,
            // and StartTreeNode passes a null list, which skips that removal.
            Player cp = new Player(currentUser.InternalId, currentUser.PersonalInfo.DisplayName, PlayerType.CurUser);
            TreeNode tnNode = new TreeNode(CStrUserNodeName);
            tnNode.Tag = cp;

            if (!mImageList.TryGetValue(currentUser.InternalId, out helpImg))
            {

                mImageList.Add(currentUser.InternalId, ImageHelper.TryGetSquareThumbnailImage(currentUser.PersonalInfo.Portrait, 16));
            }
            tnNode.ImageKey = currentUser.InternalId;
            tnNode.SelectedImageKey = currentUser.InternalId;

            if (mIList != null)
            {
                if (mIList.Contains(cp))
                {
                    mIList.Remove(cp);
                }
            }
            return tnNode;
        }


        //加载联系人节点
        private TreeNode AddContactNode()
        {
            TreeNode tnNode = new TreeNode(CStrContactNodeName);
            // Folder nodes carry string tags rather than Player objects, so SelectPlayer's Player
            // test passes over them.
            tnNode.Tag = CStrContactNodeTag;
            tnNode.ImageKey = CStrContactNodeImageKey;
            tnNode.SelectedImageKey = CStrContactNodeSelectedImageKey;
            return tnNode;
        }
        //加载群节点
        private TreeNode AddGroupNode()
        {
            TreeNode tnNode = new TreeNode(CStrGroupNodeName);
            tnNode.Tag = CStrGroupNodeTag;
            tnNode.ImageKey = CStrGroupNodeImageKey;
            tnNode.SelectedImageKey = CStrGroupNodeSelectedImageKey;
            return tnNode;
        }
        //加载直接短信节点
        private TreeNode AddDirectNoteNode()
        {
            TreeNode tnNode = new TreeNode(CStrDirectNoteNodeName);
            tnNode.Tag = CStrDirectNoteNodeTag;
            tnNode.ImageKey = CStrDirectNoteNodeImageKey;
            tnNode.SelectedImageKey = CStrDirectNoteNodeSelectedImageKey;
            return tnNode;
        }
        //加载系统历史记录节点
        private TreeNode AddSystemNode()
        {
            //系统历史记录
            TreeNode tn = new TreeNode(CStrSystemNodeName);
            // The children of this folder carry MessageType values as Tag instead of Player
            // objects, so SelectPlayer never matches them by ID.
            tn.Tag = CStrSystemNodeTag;
            tn.ImageKey = CStrSystemNodeImageKey;
            tn.SelectedImageKey = CStrSystemNodeSelectedImageKey;

            //系统消息
            TreeNode tnSys = new TreeNode(CStrSystemMessageNodeName);
            tnSys.Tag = MessageType.RecievedSystemMessage;
            tnSys.ImageKey = CStrSystemMessageNodeImageKey;
            tnSys.SelectedImageKey = CStrSystemMessageNodeSelectedImageKey;
            tn.Nodes.Add(tnSys);

            //添加好友记录
            tnSys = new TreeNode(CStrSystemBuddyNodeName);
            tnSys.Tag = MessageType.RecieveAddBuddyRequest;
            tnSys.ImageKey = CStrSystemBuddyNodeImageKey;
            tnSys.SelectedImageKey = CStrSystemBuddyNodeSelectedImageKey;
            tn.Nodes.Add(tnSys);

            //发送文件记录（包括成功和失败）
            tnSys = new TreeNode(CStrSystemSendFileNodeName);
            // Only SendFileSuccessFul is stored in the Tag, so code reading the Tag sees one
            // message type for this entry.
            tnSys.Tag = MessageType.SendFileSuccessFul;
            tnSys.ImageKey = CStrSystemSendFileNodeImageKey;
            tnSys.SelectedImageKey = CStrSystemSendFileNodeSelectedImageKey;
            tn.Nodes.Add(tnSys);

            //添加联系人到群
            tnSys = new TreeNode(CStrSystemInviteJoinGroupNodeName);
            tnSys.Tag = MessageType.InviteJoinGroupRequest;
            tnSys.ImageKey = CStrSystemInviteJoinGroupNodeImageKey;
            tnSys.SelectedImageKey = CStrSystemInviteJoinGroupNodeSelectedImageKey;
            tn.Nodes.Add(tnSys);

            return tn;
        }



        //加载与该联系人有关系的联系人群组节点
        private List<TreeNode> AddContactChildNode(ref TreeNode tnNode, ref IList<Player> mIList)
        {
            // Returns one folder per ordinary contact group, with that group's contacts beneath
            // it. The stranger group is not in the returned list. It is handed back through
            // tnNode, tagged with its contact list, so AddPlayer can fill it later. If several
            // groups are stranger groups, the last one wins.
            List<TreeNode> mList = new List<TreeNode>();
            // The groups' SyncRoot is held for the whole walk, so code locking the same object
            // cannot run while the folders are built.
            lock (currentUser.ContactList.Groups.SyncRoot)
            {

                foreach (ContactGroup cg in currentUser.ContactList.Groups)
                {
                    TreeNode node = new TreeNode(cg.Name);
                    if (cg.IsChatFriendGroup)//如果该群组是保存陌生人，则不当成一个组加入哦
                    {
                        tnNode = node;
                        // The contact list is only stored here; it becomes child nodes when
                        // GetChatFriendContact passes this node to AddPlayer.
                        tnNode.Tag = cg.Contacts.ListContacts;
                        tnNode.ImageKey = CStrChatFriendGroupNodeImageKey;
                        tnNode.SelectedImageKey = CStrChatFriendGroupNodeSelectedImageKey;
                    }
                    else
                    {
                        node.Tag = CStrGroupContactNodeTag;//群组上的节点标签
                        node.ImageKey = CStrGroupContactNodeImageKey;//图片
                        node.SelectedImageKey = CStrGroupContactNodeSelectedImageKey;
                        AddPlayer(node, cg.Contacts.ListContacts, ref mIList);//将“群中的联系人”加入就该群组节点之下
                        mList.Add(node);

                    }
                }
            }
            return mList;
        }


        //获取不属于任何组的Contact
        private List<Contact> AddNoGroupContact()
        {
            // Collects contacts whose BelongToGroups is empty; InitializePlayerList puts these
            // straight under the contact root instead of a folder.
            List<Contact> mReturnlist = new List<Contact>();
            // The lock is on Groups.SyncRoot, the same object AddContactChildNode locks, while the
            // walk itself is over ContactList.Contacts.
            lock (currentUser.ContactList.Groups.SyncRoot)
            {
                foreach (Contact contact in currentUser.ContactList.Contacts)
                {
                    if (contact.BelongToGroups.Count == 0)
                    {
                        mReturnlist.Add(contact);
                    }
                }
            }
            return mReturnlist;
        }

        //获取陌生人节点
        private void GetChatFriendContact(ref TreeNode tnNode, ref IList<Player> mIList)
        {
            // Makes sure a stranger folder exists when history players are left over, then lets
            // AddPlayer fill it with the stored contacts and the ChatFriend leftovers. If no
            // stranger group was found and mIList is empty, tnNode stays null and AddPlayer
            // returns at once.
            if (tnNode == null)
            {
                //添加聊天室节点
                if (mIList.Count != 0)
                {
                    // A folder created here has no Tag, so AddPlayer skips its contact pass and
                    // adds only ChatFriend players.
                    tnNode = new TreeNode(CStrChatFriendGroupNodeName);
                    tnNode.ImageKey = @"NewFolderHS";
                    tnNode.SelectedImageKey = @"NewFolderHS";
                }
            }
            else
            {
                if (mIList.Count != 0)
                {
                    tnNode.ImageKey = CStrChatFriendGroupNodeImageKey;
                    tnNode.SelectedImageKey = CStrChatFriendGroupNodeSelectedImageKey;
                }
            }

            AddPlayer(tnNode, mIList, PlayerType.ChatFriend);
        }

        //获取群节点信息
        private List<TreeNode> AddGroupChildNode(ref IList<Player> mIList)
        {
            // Makes one node per personal group, with a Group player keyed by the group URI.
            // Matching players are removed from mIList, so only history groups without a current
            // personal group remain for the final pass in InitializePlayerList.
            List<TreeNode> mList = new List<TreeNode>();

            lock (currentUser.PersonalGroups.SyncRoot)
            {
                // Sorts the user's own collection in place under the lock, which reorders it for
                // every other reader as well.
                currentUser.PersonalGroups.Sort();
                foreach (PersonalGroup pg in currentUser.PersonalGroups)
                {
                    TreeNode node = new TreeNode(pg.GroupInfo.Name);
                    Player p = new Player(pg.Uri.Raw, pg.GroupInfo.Name, PlayerType.Group);
                    node.Tag = p;

                    if ((mIList != null) && (mIList.Contains(p)))
                    {
                        mIList.Remove(p);
                    }
                    if (!mImageList.TryGetValue(pg.Uri.Raw, out helpImg))
                    {

                        mImageList.Add(pg.Uri.Raw, ImageHelper.TryGetSquareThumbnailImage(pg.GroupInfo.Portrait, 16));
                    }
                    node.ImageKey = pg.Uri.Raw;
                    node.SelectedImageKey = pg.Uri.Raw;
                    mList.Add(node);
                }
            }
            return mList;


        }


        //获取直接短信节点
        private List<TreeNode> AddDirectNoteChildNode(IList<Player> List)
        {
            // Builds the direct SMS child nodes in the order the history manager returned them.
            List<TreeNode> mList = new List<TreeNode>();
            for (int i = 0; i < List.Count; i++)
            {

                string strId = List[i].Name;
                // Only an empty Name triggers the fallback; a null Name is passed to the TreeNode
                // unchanged.
                if (strId == "")
                {
                    strId = this.PraseInternalId(List[i].InternalID);
                }
                TreeNode tNode = new TreeNode(strId);
                tNode.Tag = List[i];
                tNode.ImageKey = CStrDirectNoteNodeChildImageKey;
                tNode.SelectedImageKey = CStrDirectNoteNodeChildSelectedImageKey;
                mList.Add(tNode);
            }
            return mList;
        }

        /// <summary>
        /// Returns the second field between ':' separators: for example, x:12345 gives 12345 and
        /// a:b:c gives b. Null or empty input gives an empty string.
        /// </summary>
        private string PraseInternalId(string strInternalId)
        {
            string tempName = "";
            if (!string.IsNullOrEmpty(strInternalId))
            {
                tempName = strInternalId.Split(CStrSplit)[1];
            }
            return tempName;

        }
        /********************end 加载树********************/


         public event LoadTreeFinish LoadFinish
        {
            // The explicit accessors only forward to the mLoadFinish field, which
            // InitializePlayerList invokes directly.
            add
            {
                mLoadFinish += value;
            }
            remove
            {
                mLoadFinish -= value;
            }
        }



        /// <summary>
        /// Runs the same search as the private overload, with the arguments in the other order; on
        /// success, TnSelectNode holds the matched node.
        /// </summary>
        public bool SelectPlayer(  Player selectPlayer, TreeNodeCollection tnCollection)
        {

            return this.SelectPlayer(tnCollection, selectPlayer);
        }

        #region "公共成员"

        public void InitializePlayerList(object state)
        {
            // Rebuilds mDictionary and raises LoadFinish with it. The order of steps matters: the
            // current user, contact groups and personal groups each remove their players from
            // mIList first. The stranger pass and the final group pass therefore see only history
            // players that matched nothing else. An exception is logged, and LoadFinish is then
            // not raised.
            try
            {
                DateTime sTime = DateTime.Now;
                
                // Direct SMS players are loaded even without the capability; their nodes are then
                // built but not attached.
                IList<Player> DirectList = mIHistoryManager.LoadDirectNotePlayer();
       

                IList<Player> mIList = mIHistoryManager.LoadPlayer();
                mDictionary.Clear();
                TreeNode tnNode = null;//聊天分菜单节点
                mDictionary.Add(CStrTreeNodeCurrentUserKey, AddMe(ref mIList));
                mDictionary.Add(CStrTreeNodeContactNodeKey,AddContactNode());
                mDictionary.Add(CStrTreeNodeGroupNodeKey,AddGroupNode());
                // The direct SMS root exists only when the capability flag is set; later steps
                // check for its key before adding children.
                if(mIFrameworkWindow.AccountManager.CurrentUser.Capability.E_DirectSms==true)
                {
                    mDictionary.Add(CStrTreeNodeDirectNoteNodeKey,AddDirectNoteNode());
                }
                mDictionary.Add(CStrTreeNodeSystemKey,AddSystemNode());

                //添加没有分组的联系人
                List<Contact> noGroupContact = AddNoGroupContact();
                if (noGroupContact.Count != 0)
                {
                    AddPlayer(mDictionary[CStrTreeNodeContactNodeKey], noGroupContact, ref mIList);
                }

                // Returns the ordinary group folders and sets tnNode to the stranger group, if the
                // user has one.
                List<TreeNode> listNode = AddContactChildNode(ref tnNode, ref mIList);
               
                for (int i = 0; i < listNode.Count; i++)
                {
                    mDictionary[CStrTreeNodeContactNodeKey].Nodes.Add(listNode[i]);
                }

                GetChatFriendContact(ref tnNode, ref mIList);  //添加陌生人节点
                // tnNode is null when there was no stranger group and no leftover history player.
                if (tnNode != null)
                {
                    mDictionary[CStrTreeNodeContactNodeKey].Nodes.Add(tnNode);
                }

                List<TreeNode> listNodes = AddGroupChildNode(ref mIList); //添加群节点
                for (int i = 0; i < listNodes.Count; i++)
                {
                    mDictionary[CStrTreeNodeGroupNodeKey].Nodes.Add(listNodes[i]);
                }
                // Leftover Group players, from history groups that are not current personal
                // groups, are appended after the real groups instead of being sorted in with them.
                AddPlayer(mDictionary[CStrTreeNodeGroupNodeKey], mIList, PlayerType.Group);

               
                List<TreeNode> listDirects = AddDirectNoteChildNode(DirectList); //添加直接短信节点
                if (mDictionary.ContainsKey(CStrTreeNodeDirectNoteNodeKey))
                {
                    for (int i = 0; i < listDirects.Count; i++)
                    {
                        mDictionary[CStrTreeNodeDirectNoteNodeKey].Nodes.Add(listDirects[i]);
                    }
                }

                DateTime eTime = DateTime.Now;
                // When building took at most 2000 ms, the thread pauses another second before
                // notifying. For example, a 300 ms build reports after about 1300 ms, while a 2500
                // ms build reports at once.
                if ((eTime - sTime).TotalMilliseconds <= 2000) //耗时不超过2000ms时等待1000ms
                {
                    Thread.Sleep(1000);
                }
                // Handlers run on the thread that called InitializePlayerList.
                if (mLoadFinish != null)
                {
                    mLoadFinish(mDictionary);
                }

            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);

            }
        }


        /// <summary>
        /// 进入页面加载树的基本节点
        /// </summary>
        public Dictionary<string, TreeNode> StartTreeNode()
        {
            // Returns only the five root nodes, with no children, in a new dictionary and leaves
            // mDictionary untouched. The null list makes AddMe skip its removal. Unlike
            // InitializePlayerList, it includes the direct SMS root regardless of capability.
            IList<Player> mIList = null;
            return new Dictionary<string, TreeNode>() {
                 { CStrTreeNodeCurrentUserKey, AddMe(ref mIList) },
                { CStrTreeNodeContactNodeKey,AddContactNode()},
                { CStrTreeNodeGroupNodeKey,AddGroupNode()},
                {CStrTreeNodeDirectNoteNodeKey,AddDirectNoteNode()},
                {CStrTreeNodeSystemKey,AddSystemNode()}
                
                };
        }

        #endregion

        #region "List比较器"
        /// <summary>
        /// Orders contacts by DisplayName under the application's current culture, case-sensitive,
        /// with null entries first.
        /// </summary>
        private class ContactComparer : IComparer<Contact>
        {
            private static ContactComparer instance;

            public static ContactComparer Instance
            {
                get
                {
                    // Created on first use and reused after that.
                    if (instance == null)
                    {
                        instance = new ContactComparer();
                    }
                    return instance;
                }
            }

            #region IComparer<Contact> 成员

            public int Compare(Contact x, Contact y)
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                if (x == null && y != null)
                {
                    return -1;
                }
                if (x != null && y == null)
                {
                    return 1;
                }
                // A comparer is created on each call, so a culture change takes effect from the
                // next comparison.
                StringComparer comparer = StringComparer.Create(Application.CurrentCulture, false);
                return comparer.Compare(x.DisplayName, y.DisplayName);
            }

            #endregion
        }

        /// <summary>
        /// Same ordering as ContactComparer, applied to Player.Name.
        /// </summary>
        private class PlayerComparer : IComparer<Player>
        {
            private static PlayerComparer instance;

            public static PlayerComparer Instance
            {
                get
                {
                    if (instance == null)
                    {
                        instance = new PlayerComparer();
                    }
                    return instance;
                }
            }

            public int Compare(Player x, Player y)
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                if (x == null && y != null)
                {
                    return -1;
                }
                if (x != null && y == null)
                {
                    return 1;
                }
                StringComparer comparer = StringComparer.Create(Application.CurrentCulture, false);
                return comparer.Compare(x.Name, y.Name);
            }
        }


        #endregion

    }
}
