/*
 * Bundles a search-scope drop-down, a keyword box and a search button into one control, and keeps
 * a SearchRange value in step with the drop-down text. Setting TnSelectNode rebuilds the drop-down
 * from the node's Tag: a Player, a MessageType, or otherwise the root of its FullPath. It then
 * assigns StrSearchRange, which sets the combo text and maps it back through SetSearchRange.
 * Events from the inner controls are re-raised as this control's public events. OnDispose should
 * be called to detach the handler the constructor adds.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using WelreTia;
using static Zenmevio.Client.Resource.StringTable;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc.MessageHistory2
{
	public partial class UserSearchContextControl : UserControl
	{
		const string CstrSearchAll = "全部";

		const string CstrSearchContact = "联系人";

		const string CstrSearchGroup = "我的群";

		const string CstrSearchDirectNote = "直接短信";

		const string CstrSearchOtherRecord = "其他历史记录";

		const string CstrSearchCurrentContact = "当前联系人";

		const string CstrSearchCurrentGroup = "当前群";

		const string CstrSearchSystemMessage = "系统消息";

		const string CstrSearchAddFriendsRecord = "添加好友记录";

		const string CstrSearchSendFileRecord = "发送文件记录";

		const string CstrSearchInviteFriendsAddGroup = "邀请好友加入群";

		const string CstrSearchTip = "输入搜索关键字";

		const string CstrCurrentContact = "当前联系人";

		const string CstrCurrentGroup = "当前群";

		const char CstrFullPathSplit = '\\';

		string strSearchValue;

		TreeNode tnSelectNode;

		private string strSearchRange;

		private SearchRange mSearchRange;

		private SearchRange oldSearchRange;

		/// <summary>
		/// The setter calls SetSearchRange directly, so MeSearchRange follows the text even if no
		/// selection-change event fires.
		/// </summary>
		public string StrSearchRange
		{
			get
			{
				return strSearchRange;
			}
			set
			{
				strSearchRange = value;
				comboBoxSearch.Text = strSearchRange;
				SetSearchRange( strSearchRange );
			}
		}

		/// <summary>
		/// The getter reads the live text box each time, so the cached field only holds the last
		/// value read or written.
		/// </summary>
		public string SearchValue
		{
			get
			{
				strSearchValue = this.tbSearchString.SearchTextBox.Text;
				return strSearchValue;
			}
			set
			{
				strSearchValue = value;
				this.tbSearchString.SearchTextBox.Text = strSearchValue;
			}
		}

		/// <summary>
		/// DisplayComBoxText runs even when the same node is assigned again, so reassigning always
		/// rebuilds the drop-down.
		/// </summary>
		public TreeNode TnSelectNode
		{
			get
			{
				return tnSelectNode;
			}
			set
			{
				if( tnSelectNode != value )
				{
					tnSelectNode = value;
				}
				DisplayComBoxText();
			}
		}

		/// <summary>
		/// DisplayComBoxText writes the field directly, then its StrSearchRange assignment sets it
		/// again through SetSearchRange.
		/// </summary>
		public SearchRange MeSearchRange
		{
			get
			{
				return mSearchRange;
			}
			set
			{
				if( mSearchRange != value )
				{
					mSearchRange = value;
				}
			}
		}

		public SearchRange OldSearchRange
		{
			get
			{
				return oldSearchRange;
			}
			set
			{
				oldSearchRange = value;
			}
		}

		#region Private Method

		//移除下拉菜单中后来添加的项
		private void RemoveComboxItem()
		{
			// The designer supplies five default items; anything past them was appended by
			// DisplayComBoxText. Removal runs from the end: with 7 items it removes index 6, then
			// 5, leaving 5.
			if( this.comboBoxSearch.Items.Count > 5 )
			{
				for( int i = this.comboBoxSearch.Items.Count ; i > 5 ; i-- )
				{
					this.comboBoxSearch.Items.RemoveAt( i - 1 );
				}
			}
		}

		/// <summary>
		/// Maps scope text to a SearchRange; any unmatched text, including null, falls back to All.
		/// </summary>
		private void SetSearchRange( string strItem )
		{
			switch( strItem )
			{
				case CstrCurrentContact:
					MeSearchRange = SearchRange.CurrentContact;
					break;

				case CstrCurrentGroup:
					MeSearchRange = SearchRange.CurrentGroup;
					break;

				case CstrSearchAddFriendsRecord:
					MeSearchRange = SearchRange.AddFriendsRecord;
					break;

				case CstrSearchSendFileRecord:
					MeSearchRange = SearchRange.SendFileRecord;
					break;

				case CstrSearchSystemMessage:
					MeSearchRange = SearchRange.SystemMessage;
					break;

				case CstrSearchInviteFriendsAddGroup:
					MeSearchRange = SearchRange.InviteFriendsAddGroup;
					break;

				case CstrSearchDirectNote:
					MeSearchRange = SearchRange.DirectNote;
					break;

				case CstrSearchAll:
					MeSearchRange = SearchRange.All;
					break;

				case CstrSearchContact:
					MeSearchRange = SearchRange.Contact;
					break;

				case CstrSearchGroup:
					MeSearchRange = SearchRange.Group;
					break;

				case CstrSearchOtherRecord:
					MeSearchRange = SearchRange.OtherRecord;
					break;

				default:
					MeSearchRange = SearchRange.All;
					break;
			}
		}


		/// <summary>
		/// Trimming first keeps at most one appended item in the list at a time.
		/// </summary>
		private void DisplayComBoxText()
		{
			//移除下拉菜单中后来添加的项
			RemoveComboxItem();

			//如果选中的节点为null，则设定为全部
			if( TnSelectNode == null )
			{
				//搜索范围的类型
				mSearchRange = SearchRange.All;
				//搜索范围的字符串
				StrSearchRange = comboBoxSearch.Items[0].ToString();
				return;
			}

			Player pb;

			// List groups, contacts and school friends scope to the current contact; a Group node
			// scopes to the current group.
			if( TnSelectNode.Tag is Player )
			{
				pb = ( TnSelectNode.Tag as Player );
				//如果选中的节点是联系人组，则选中“当前联系人”
				switch( pb.Type )
				{
					case PlayerType.ListGroup:
					case PlayerType.Contact:
					case PlayerType.SchoolFriend:
						mSearchRange = SearchRange.CurrentContact;
						//因为“当前联系人”这项不是默认要显示的，所以要添加
						this.comboBoxSearch.Items.Add( CstrCurrentContact );
						StrSearchRange = CstrCurrentContact;
						break;

					case PlayerType.Group:
						mSearchRange = SearchRange.CurrentGroup;
						//因为“当前群”这项不是默认要显示的，所以要添加
						this.comboBoxSearch.Items.Add( CstrCurrentGroup );
						StrSearchRange = CstrCurrentGroup;
						break;

					// Other player types fall back to the first default item, which maps to All.
					default:
						mSearchRange = SearchRange.All;
						StrSearchRange = comboBoxSearch.Items[0].ToString();
						break;
				}
			}
			else if( TnSelectNode.Tag is MessageType )
			{
				// The node's own text becomes the scope; SetSearchRange yields a specific range
				// only if that text matches one of the record constants, else All.
				this.comboBoxSearch.Items.Add( this.tnSelectNode.Text );
				StrSearchRange = this.tnSelectNode.Text;
			}
			else
			{
				// Takes the first FullPath segment, e.g. "A\B\C" gives "A". It is selected only if
				// already listed; otherwise the combo keeps its current text after the trim.
				string strRoot = this.tnSelectNode.FullPath.Split( new char[] { CstrFullPathSplit } )[0];
				if( this.comboBoxSearch.Items.Contains( strRoot ) == true )
				{
					this.StrSearchRange = strRoot;
				}
			}
		}

		#endregion

		/// <summary>
		/// The inner text box's KeyPress is hooked here, separately from the toolbar's own KeyPress
		/// wired in the designer. DropDownList stops users typing a scope text that SetSearchRange
		/// cannot map.
		/// </summary>
		public UserSearchContextControl()
		{
			InitializeComponent();
			this.tbSearchString.SearchTextBox.KeyPress += new KeyPressEventHandler(SearchTextBox_KeyPress);
			this.tbSearchString.TipText = CstrSearchTip;
			this.tbSearchString.SearchTextBox.EmptyTextTip = MessageHistory.MsgHistorySearchTip;
			this.comboBoxSearch.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		public void OnDispose()
		{
			this.tbSearchString.SearchTextBox.KeyPress -= new KeyPressEventHandler(SearchTextBox_KeyPress);
		}

		public event EventHandler BtnSearchClick;
		public event EventHandler ComboBoxSearchSelectedIndexChanged;
		public event KeyPressEventHandler SearchTextBoxKeyPress;
		public event KeyPressEventHandler TextboxSearchStringKeyPress;

		/// <summary>
		/// Forwards keys typed in the inner text box; tbSearchString_KeyPress forwards those raised
		/// on the toolbar itself.
		/// </summary>
		private void SearchTextBox_KeyPress(object sender, KeyPressEventArgs e)
		{
			if( this.SearchTextBoxKeyPress != null )
			{
				SearchTextBoxKeyPress(sender, e);
			}
		}

		private void tbSearchString_KeyPress(object sender, KeyPressEventArgs e)
		{
			if( this.TextboxSearchStringKeyPress != null )
			{
				TextboxSearchStringKeyPress(sender, e);
			}
		}

		private void btnSearch_Click( object sender, EventArgs e )
		{
			if( this.BtnSearchClick != null )
			{
				BtnSearchClick( sender, e );
			}
		}

		/// <summary>
		/// The range is updated before forwarding, so subscribers read the new MeSearchRange.
		/// </summary>
		private void comboBoxSearch_SelectedIndexChanged( object sender, EventArgs e )
		{
			SetSearchRange( this.comboBoxSearch.Text );

			if( this.ComboBoxSearchSelectedIndexChanged != null )
			{
				ComboBoxSearchSelectedIndexChanged( sender, e );
			}
		}

		/// <summary>
		/// A right click re-enables the toolbar and gives it focus.
		/// </summary>
		private void tbSearchString_MouseClick( object sender, MouseEventArgs e )
		{
			if( e.Button == MouseButtons.Right )
			{
				this.tbSearchString.Enabled = true;
				this.tbSearchString.Focus();
			}
		}
	}
}
