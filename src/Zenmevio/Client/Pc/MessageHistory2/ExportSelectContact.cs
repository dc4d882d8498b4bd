/*
 * Builds the wizard page where the user ticks which history to export, shown as a check-box tree
 * of self, contacts, personal groups, direct-SMS numbers and other message types.
 * InitializePlayerList fills the tree once, from the constructor. It takes the chat partners from
 * the host or from HistoryManager and removes each one as it gets a node under a known parent, so
 * whatever is left goes under the group or stranger folders. Nodes that match the host's
 * exportParam are collected while building and checked afterwards, so the AfterCheck handler
 * cascades each tick. GetValidData walks the ticked leaves back into exportParam.Players and
 * exportParam.MessageTypes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Utils;
using Zenmevio.Utils;

namespace Zenmevio.Client.Pc.MessageHistory2
{
    public partial class ExportSelectContact : ExportControlBase
    {
        #region 局部变量

        /// <summary>
        /// Signed-in user taken from the host window's AccountManager; it supplies the contact
        /// list, personal groups, portrait and history loaders used to build the tree.
        /// </summary>
        private User _currentUser;

        /// <summary>
        /// Chat partners found in history; entries are removed as they get a node elsewhere, so
        /// what remains after building is placed under the group or stranger folders.
        /// </summary>
        private IList<Player> _chatFriendCollection;

        /// <summary>
        /// Nodes whose Tag matches the host's export parameters; they are checked only after the
        /// tree is built, so each check cascades through AfterCheck.
        /// </summary>
        private IList<TreeNode> _selectedTreeNodeCollection;

        /// <summary>
        /// Separator used by PraseInternalId to split a direct-SMS internal id.
        /// </summary>
        private const Char CStrSplit = ':';

        #endregion

        #region 构造
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="host"></param>
        public ExportSelectContact(ExportWizard host)
            :
            base(host)
        {
            // The designer must run first so that treeContacts and imageList exist before the
            // handler, the scroll bar and the nodes are attached.
            InitializeComponent();
            _currentUser = host.frmWnd.AccountManager.CurrentUser;
            treeContacts.AfterCheck += new TreeViewEventHandler(treeContacts_AfterCheck);

            // A vscroll_widget from scroll_maker.instance is hosted on treeContacts and added to
            // the same parent control as the tree.
            vscroll_widget vscroll = scroll_maker.instance.vscroll();
            vscroll.host = treeContacts;
            treeContacts.Parent.Controls.Add(vscroll);

            // The tree is built only after the AfterCheck handler is attached, so the restoring
            // checks at the end of InitializePlayerList already propagate through
            // treeContacts_AfterCheck.
            InitializePlayerList();
        }

        /// <summary>
        /// Re-entry guard: setting Checked inside SetChildNode or SetParentNode raises AfterCheck
        /// again, and this flag makes those nested events return at once.
        /// </summary>
        private bool checking = false;

        private void treeContacts_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (checking)
            {
                return;
            }
            // Children are updated first, then ancestors. For example, checking the last unchecked
            // child of a group ticks the group, and then the group's parent as well if all of its
            // children are now ticked.
            UiErrorHelper.HandEventSafely(_host.frmWnd, delegate
            {
                checking = true;
                SetChildNode(e.Node);
                SetParentNode(e.Node);
                checking = false;
            });
        }

        /// <summary>
        /// Copies the parent's checked state to every descendant, depth first.
        /// </summary>
        private void SetChildNode(TreeNode parent)
        {
            foreach (TreeNode item in parent.Nodes)
            {
                item.Checked = parent.Checked;
                SetChildNode(item);
            }
        }

        /// <summary>
        /// Recomputes each ancestor up to the root: an ancestor is checked only if all its direct
        /// children are checked, and any unchecked child unchecks it. With children A, B and C
        /// where only A and B are checked, checking C checks the parent; unchecking A then unchecks
        /// the parent and every node above it.
        /// </summary>
        private void SetParentNode(TreeNode child)
        {
            TreeNode node = child.Parent;
            if (node == null)
            {
                return;
            }
            if (child.Checked)
            {
                Boolean allChecked = true;
                foreach (TreeNode item in node.Nodes)
                {
                    if (!item.Checked)
                    {
                        allChecked = false;
                        break;
                    }
                }
                node.Checked = allChecked;
            }
            else
            {
                node.Checked = false;
            }
            // Recursing on the parent carries the change up to the top-level node.
            SetParentNode(node);
        }
        #endregion


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        #region 继承
        /// <summary>
        /// Going back from this page returns to the page where the user chose all or part of the
        /// history.
        /// </summary>
        public override IEStage LastStage
        {
            get
            {
                return IEStage.ExportSelectContext;
            }
        }

        public override IEStage NextStage
        {
            get
            {
                return IEStage.ExportSelectFolder;
            }
        }

        /// <summary>
        /// Raises the base class move-next event with a fresh HttpAppEventArgs.
        /// </summary>
        public override void MoveToNextStage()
        {
            FireMoveNextEvent(this, new HttpAppEventArgs());
        }

        /// <summary>
        /// 获取用户输入的数据是否有效
        /// </summary>
        /// <returns></returns>
        public override bool GetValidData()
        {
            // Both lists are cleared and rebuilt from the tree, so unticking a node drops it from
            // any earlier selection.
            _host.exportParam.Players.Clear();
            _host.exportParam.MessageTypes.Clear();

            CheckNodes(treeContacts.Nodes);

            // Fails only when no leaf is ticked at all; a ticked folder with no children
            // contributes nothing, so it also fails here.
            if (_host.exportParam.Players.Count == 0 && _host.exportParam.MessageTypes.Count == 0)
            {
                TipMessage = "请选择您要导出的历史记录。";
                return false;
            }
            return true;
        }
        #endregion


        #region
        /// <summary>
        /// 分析字符串拼接，取冒号后的部分
        /// </summary>
        /// <param name="strInternalId">字符串拼接</param>
        /// <returns></returns>
        private String PraseInternalId(String strInternalId)
        {
            // Returns the text after the first ':' and before any next one, e.g. "x:y:z" gives
            // "y"; null or empty input gives String.Empty.
            String strReturn = String.Empty;
            if (!String.IsNullOrEmpty(strInternalId))
            {
                strReturn = strInternalId.Split(CStrSplit)[1];
            }
            return strReturn;
        }

        /// <summary>
        /// 初始化联系人列表
        /// </summary>
        private void InitializePlayerList()
        {
            try
            {
                treeContacts.SuspendLayout();

                // Hide the tree view until we're done populating the data,
                treeContacts.BeginUpdate();

                _selectedTreeNodeCollection = new List<TreeNode>();

                // Uses the host's player list when it has one, otherwise loads the players from
                // history.
                if (_host.PlayerCollection == null)
                {
                    _chatFriendCollection = _currentUser.HistoryManager.LoadPlayer();
                }
                else
                {
                    _chatFriendCollection = _host.PlayerCollection;
                }

                // Direct-SMS players come from a separate history load and go under their own
                // top-level node.
                IList<Player> listDirectNotePlayer = _currentUser.HistoryManager.LoadDirectNotePlayer();

                treeContacts.Nodes.Clear();

                // The signed-in user as a User-type Player; removing it from the chat partners
                // keeps self from appearing again among the leftover partners.
                Player player = new Player(_currentUser.InternalId, _currentUser.Nickname, PlayerType.User);
                if (_chatFriendCollection.Contains(player))
                {
                    _chatFriendCollection.Remove(player);
                }

                TreeNode currentUserNode = new TreeNode("我自己");
                currentUserNode.Tag = player;
                // The user's portrait is stored in imageList under the internal id as a 16-pixel
                // square thumbnail, so the node's ImageKey resolves to it.
                this.imageList.Images.Add(_currentUser.InternalId, ImageHelper.TryGetSquareThumbnailImage(_currentUser.PersonalInfo.Portrait, 16));
                currentUserNode.ImageKey = _currentUser.InternalId;
                currentUserNode.SelectedImageKey = _currentUser.InternalId;
                // Same restore rule as for every other node: if exportParam already holds this
                // player, the node is queued for checking.
                if (_host.exportParam.Players.Contains(player))
                {
                    _selectedTreeNodeCollection.Add(currentUserNode);
                }
                // Top-level nodes are inserted at fixed indices 0 to 4: self, contacts, my groups,
                // direct SMS, other history.
                treeContacts.Nodes.Insert(0, currentUserNode);

                if (_chatFriendCollection.Contains(player))
                {
                    _chatFriendCollection.Remove(player);
                }

                TreeNode allContactNode = new TreeNode("联系人");
                // String tags mark folders; CheckNodes ignores them and reads only Player or
                // MessageType tags on leaves.
                allContactNode.Tag = "CONTACT";
                allContactNode.ImageKey = "Contact";
                allContactNode.SelectedImageKey = "Contact";
                treeContacts.Nodes.Insert(1, allContactNode);


                TreeNode strangerNode = null;

                // The groups and the contact list are iterated while holding the groups' SyncRoot.
                lock (_currentUser.ContactList.Groups.SyncRoot)
                {
                    foreach (ContactGroup contactGroup in _currentUser.ContactList.Groups)
                    {
                        TreeNode groupNode = new TreeNode(contactGroup.Name);

                        // A chat-friend group is remembered as the stranger node whether or not it
                        // is added to the tree. Once it is set, the separate stranger folder below
                        // is not built.
                        if (contactGroup.IsChatFriendGroup)
                        {
                            strangerNode = groupNode;
                        }

                        // Groups without contacts get no node.
                        if (contactGroup.Contacts.ListContacts.Count > 0)
                        {
                            allContactNode.Nodes.Add(groupNode);
                            groupNode.Tag = "CONTACT";
                            groupNode.ImageKey = "NewFolderHS";
                            groupNode.SelectedImageKey = "NewFolderHS";
                            AddPlayer(groupNode, contactGroup.Contacts.ListContacts);
                        }
                    }

                    //添加未分组的联系人
                    List<Contact> noneGroupContacts = new List<Contact>();
                    // Contacts that belong to no group are listed directly under the contacts
                    // node, after the group folders.
                    foreach (Contact item in _currentUser.ContactList.Contacts)
                    {
                        if (item.BelongToGroups.Count == 0)
                        {
                            noneGroupContacts.Add(item);
                        }
                    }
                    if (noneGroupContacts.Count != 0)
                    {
                        AddPlayer(allContactNode, noneGroupContacts);
                    }

                }


                {
                    TreeNode myGroupNode = new TreeNode("我的群");
                    myGroupNode.Tag = "GROUP";
                    myGroupNode.ImageKey = "Group";
                    myGroupNode.SelectedImageKey = "Group";
                    treeContacts.Nodes.Insert(2, myGroupNode);

                    lock (_currentUser.PersonalGroups.SyncRoot)
                    {
                        // Sorts the personal groups in place, inside the lock, before listing
                        // them.
                        _currentUser.PersonalGroups.Sort();
                        foreach (PersonalGroup pg in _currentUser.PersonalGroups)
                        {
                            TreeNode pgNode = new TreeNode((String)pg.GroupInfo.Name);
                            // Each personal group is keyed by its raw Uri, and its history entry
                            // is removed from the chat partners so it is not listed twice.
                            Player groupplayer = new Player(pg.Uri.Raw, (String)pg.GroupInfo.Name, PlayerType.Group);
                            pgNode.Tag = groupplayer;
                            if (_chatFriendCollection.Contains(groupplayer))
                            {
                                _chatFriendCollection.Remove(groupplayer);
                            }

                            // The group portrait thumbnail is stored under the raw Uri, which the
                            // node then uses as its image key.
                            imageList.Images.Add(pg.Uri.Raw, ImageHelper.TryGetSquareThumbnailImage((Image)pg.GroupInfo.Portrait, 16));

                            pgNode.ImageKey = pg.Uri.Raw;
                            pgNode.SelectedImageKey = pg.Uri.Raw;
                            myGroupNode.Nodes.Add(pgNode);
                            if (_host.exportParam.Players.Contains(groupplayer))
                            {
                                _selectedTreeNodeCollection.Add(pgNode);
                            }
                        }
                    }

                    // Group-type partners still left in history, meaning they are not current
                    // personal groups, go under the same folder with the generic group icon.
                    AddPlayer(myGroupNode, _chatFriendCollection, PlayerType.Group);

                    // A stranger folder is created only when no chat-friend group was seen and
                    // partners remain. It is attached only if at least one User-type partner was
                    // added to it.
                    if (strangerNode == null && _chatFriendCollection.Count != 0)
                    {
                        strangerNode = new TreeNode("陌生人");
                        strangerNode.ImageKey = "NewFolderHS";
                        strangerNode.SelectedImageKey = "NewFolderHS";

                        AddPlayer(strangerNode, _chatFriendCollection, PlayerType.User);
                        if (strangerNode.Nodes.Count > 0)
                        {
                            allContactNode.Nodes.Add(strangerNode);
                        }
                    }

                    TreeNode lstDirectNoteNode = new TreeNode("直接短信");
                    lstDirectNoteNode.Tag = "DIRECTNOTE";
                    lstDirectNoteNode.ImageKey = "DirectSMSFolder";
                    lstDirectNoteNode.SelectedImageKey = "DirectSMSFolder";
                    treeContacts.Nodes.Insert(3, lstDirectNoteNode);

                    for (int i = 0; i < listDirectNotePlayer.Count; i++)
                    {
                        // A direct-SMS entry with an empty name is shown by the part of its
                        // internal id after ':'.
                        if (listDirectNotePlayer[i].Name == String.Empty)
                        {
                            listDirectNotePlayer[i].Name = PraseInternalId(listDirectNotePlayer[i].InternalID);
                        }
                        TreeNode pgNode = new TreeNode(listDirectNotePlayer[i].Name);
                        pgNode.Tag = listDirectNotePlayer[i];
                        pgNode.ImageKey = "PhoneBookContact";
                        pgNode.SelectedImageKey = "PhoneBookContact";
                        lstDirectNoteNode.Nodes.Add(pgNode);
                    }
                    TreeNode otherHistoryNode = new TreeNode("其他历史记录");
                    otherHistoryNode.Tag = "SYSTEM";
                    otherHistoryNode.ImageKey = "Default";
                    otherHistoryNode.SelectedImageKey = "Default";
                    treeContacts.Nodes.Insert(4, otherHistoryNode);
                    // Each leaf under other history carries a MessageType tag, which CheckNodes
                    // adds to exportParam.MessageTypes when the leaf is ticked.
                    TreeNode systemNode = new TreeNode("系统消息");
                    systemNode.Tag = MessageType.SystemMessage;
                    systemNode.ImageKey = "System";
                    systemNode.SelectedImageKey = "System";
                    otherHistoryNode.Nodes.Add(systemNode);
                    // Queues the node for checking when this type was already selected.
                    CheckSelect(systemNode, MessageType.SystemMessage);

                    systemNode = new TreeNode("添加好友记录");
                    systemNode.Tag = MessageType.AddBuddyMessage;
                    systemNode.ImageKey = "AddBuddy";
                    systemNode.SelectedImageKey = "AddBuddy";
                    otherHistoryNode.Nodes.Add(systemNode);
                    CheckSelect(systemNode, MessageType.AddBuddyMessage);

                    systemNode = new TreeNode("发送文件记录");
                    systemNode.Tag = MessageType.FileHistory;
                    systemNode.ImageKey = "SendFile";
                    systemNode.SelectedImageKey = "SendFile";
                    otherHistoryNode.Nodes.Add(systemNode);
                    CheckSelect(systemNode, MessageType.FileHistory);

                    systemNode = new TreeNode("邀请好友加入群");
                    systemNode.Tag = MessageType.InviteJoinGroup;
                    systemNode.ImageKey = "InviteJoinGroup";
                    systemNode.SelectedImageKey = "InviteJoinGroup";
                    otherHistoryNode.Nodes.Add(systemNode);
                    CheckSelect(systemNode, MessageType.InviteJoinGroup);

                    // Painting and layout resume before the queued nodes are checked.
                    treeContacts.EndUpdate();

                    treeContacts.ResumeLayout();
                    
                    // Each check fires AfterCheck, so descendants and ancestors follow; the
                    // parents are then expanded so the restored selections are visible.
                    foreach (var node in _selectedTreeNodeCollection)
                    {
                        node.Checked = true;
                        ExpandParentNodes(node);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while building is logged, and the tree is left as far as it got.
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Queues a message-type node for checking when exportParam already lists that type.
        /// </summary>
        private void CheckSelect(TreeNode node, MessageType type)
        {
            if (_host.exportParam.MessageTypes.Contains(type))
            {
                _selectedTreeNodeCollection.Add(node);
            }
        }

        /// <summary>
        /// Adds one Contact-type leaf per contact, sorted by display name, and removes each of
        /// these players from the remaining chat partners.
        /// </summary>
        private void AddPlayer(TreeNode parent, List<Contact> playerList)
        {
            try
            {
                // The list passed in is sorted in place.
                playerList.Sort(ContactComparer.Instance);
                foreach (Contact item in playerList)
                {
                    // A buddy is a Contact, as the history stores it: the text export skips a User
                    // (Self) player that is not the signed-in user.
                    Player player = new Player(item.InternalId, item.DisplayName, PlayerType.Contact);
                    if (_chatFriendCollection.Contains(player))
                    {
                        _chatFriendCollection.Remove(player);
                    }
                    TreeNode tn = new TreeNode(item.DisplayName);
                    tn.Tag = player;
                    parent.Nodes.Add(tn);
                    // Portrait thumbnails go into imageList under the contact's internal id;
                    // contacts without a portrait use the shared Player icon.
                    if (item.PersonalInfo.Portrait != null)
                    {
                        // The portrait image is disposed once its 16-pixel thumbnail has been
                        // added.
                        using (Image image = item.PersonalInfo.Portrait)
                        {
                            imageList.Images.Add(item.InternalId, ImageHelper.TryGetSquareThumbnailImage(image, 16));
                        }
                        tn.ImageKey = item.InternalId;
                        tn.SelectedImageKey = item.InternalId;
                    }
                    else
                    {
                        tn.ImageKey = "Player";
                        tn.SelectedImageKey = "Player";
                    }
                    if (_host.exportParam.Players.Contains(player))
                    {
                        _selectedTreeNodeCollection.Add(tn);
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// Adds only the players of the given type, each with the Player or Group icon; players of
        /// other types are skipped.
        /// </summary>
        private void AddPlayer(TreeNode parent, IList<Player> playerList, PlayerType playerType)
        {
            try
            {
                // Only a concrete List<Player> is sorted by name, in place; any other IList keeps
                // its order.
                if (playerList is List<Player>)
                {
                    (playerList as List<Player>).Sort(PlayerComparer.Instance);
                }

                foreach (Player item in playerList)
                {
                    if (item.Type == playerType)
                    {
                        TreeNode tn = new TreeNode(item.Name);
                        tn.Tag = item;
                        switch (playerType)
                        {
                            case PlayerType.User:
                                tn.ImageKey = "Player";
                                tn.SelectedImageKey = "Player";
                                break;
                            case PlayerType.Group:
                                tn.ImageKey = "Group";
                                tn.SelectedImageKey = "Group";
                                break;
                            default:
                                break;
                        }

                        parent.Nodes.Add(tn);
                        if (_host.exportParam.Players.Contains(item))
                        {
                            _selectedTreeNodeCollection.Add(tn);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        /// <summary>
        /// 展开该节点的所有父节点。
        /// </summary>
        /// <param name="node"></param>
        private void ExpandParentNodes(TreeNode node)
        {
            // Expands every ancestor of the node up to the root, nearest first.
            if (node != null && node.Parent != null && node.Parent != null)
            {
                node.Parent.Expand();
                ExpandParentNodes(node.Parent);
            }
        }

        /// <summary>
        /// Depth-first walk that records only ticked leaf nodes, so folders count only through
        /// their leaves. The Contains checks keep each player and each type in the lists once.
        /// </summary>
        private void CheckNodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Nodes.Count == 0)
                {
                    if (node.Checked)
                    {
                        Object item = node.Tag;
                        if (item is Player)
                        {
                            if (!_host.exportParam.Players.Contains(item as Player))
                            {
                                _host.exportParam.Players.Add(item as Player);
                            }
                        }
                        else if (item is MessageType)
                        {
                            if (!_host.exportParam.MessageTypes.Contains((MessageType)item))
                            {
                                _host.exportParam.MessageTypes.Add((MessageType)item);
                            }
                        }
                    }
                }
                else
                {
                    CheckNodes(node.Nodes);
                }
            }
        }
        #endregion

        #region 内部类
        /// <summary>
        /// Orders contacts by DisplayName using the application's current culture, case-sensitive;
        /// null sorts before any contact. Its single instance is created on first use.
        /// </summary>
        private class ContactComparer : IComparer<Contact>
        {
            private static ContactComparer instance;

            public static ContactComparer Instance { get { if (instance == null) { instance = new ContactComparer(); } return ContactComparer.instance; } }

            public int Compare(Contact x, Contact y)
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                else if (x == null && y != null)
                {
                    return -1;
                }
                else if (x != null && y == null)
                {
                    return 1;
                }
                StringComparer comparator = StringComparer.Create(Application.CurrentCulture, false);
                return comparator.Compare(x.DisplayName, y.DisplayName);
            }
        }


        /// <summary>
        /// Same ordering as ContactComparer, applied to Player.Name.
        /// </summary>
        private class PlayerComparer : IComparer<Player>
        {
            private static PlayerComparer instance;

            public static PlayerComparer Instance { get { if (instance == null) { instance = new PlayerComparer(); } return PlayerComparer.instance; } }

            public int Compare(Player x, Player y)
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                else if (x == null && y != null)
                {
                    return -1;
                }
                else if (x != null && y == null)
                {
                    return 1;
                }
                StringComparer comparator = StringComparer.Create(Application.CurrentCulture, false);
                return comparator.Compare(x.Name, y.Name);
            }
        }
        #endregion
    }
}
